/*
 * Lets a user view and edit the IBG routing codes for one bank selected from a dropdown, through
 * BankBALClient service calls. The chosen bank is kept in view state so Cancel, Save and dropdown
 * changes reload the same bank's rows. Save sends every grid row's ID and routing code in one
 * update call, then rebinds. Each load also hides the first grid column and applies the user's
 * edit rights, taken from the session's access table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class IBGRouting_Setup : EPayrollBasePage
    {
        /// <summary>
        /// Kept in view state, so each page keeps its own value across postbacks.
        /// </summary>
        string bankname
        {
            get { return (string)ViewState["bankname"] ?? ""; }
            set { ViewState["bankname"] = value; }
        }
        /// <summary>
        /// Fetched again on every load, because instance fields do not survive postbacks.
        /// </summary>
        AccessToken accesstoken;
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            if (!IsPostBack)
            {
                DropdownDataBindIBG();
                // Stores whichever bank the dropdown reports as selected right after it is filled.
                bankname = ddlBank.SelectedValue;
                BindGridView(bankname);
            }
            // Runs on every request, so the first column stays hidden after each rebind.
            gvCodeTable.Columns[0].Visible = false;
            JqueryConfirmDialog(85);
            BlockUI("divMain", "Please wait. Page is being processed...", "Loading");
            UserAccess();
        }
        /// <summary>
        /// Does nothing when there is no session token or no access row for this node.
        /// </summary>
        private void UserAccess()
        {
            DataTable dtl_bank = null;
            if (Session["EPayrollToken"] != null)
            {
                dtl_bank = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                DataView dv = new DataView(dtl_bank);
                dv.RowFilter = "NODE_ID = '2055'";    // to access Bank  - IBG Routing
                if (dv != null && dv.Count > 0)
                {
                    // Only "T" grants editing: the buttons are shown and cell 3 is enabled in
                    // every row. Any other value hides the buttons and disables that cell.
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        btnSave.Visible = true;
                        btnCancel.Visible = true;

                        for (int rows = 0; rows < gvCodeTable.Rows.Count; rows++)
                        {
                            gvCodeTable.Rows[rows].Cells[3].Enabled = true;
                        }
                    }
                    else
                    {
                        btnSave.Visible = false;
                        btnCancel.Visible = false;

                        for (int rows = 0; rows < gvCodeTable.Rows.Count; rows++)
                        {
                            gvCodeTable.Rows[rows].Cells[3].Enabled = false;
                        }
                    }
                }
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            BindGridView(bankname);
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {          
            try 
            { 
                List<BankIBGRout> ibgroutblist = new List<BankIBGRout>();
                Lorrerex.eSolution.ePayroll.BankService.BankBALClient BB = new Lorrerex.eSolution.ePayroll.BankService.BankBALClient();

                foreach (GridViewRow gvrow in gvCodeTable.Rows)
                {
                    TextBox txtRoutCode = gvrow.FindControl("txtRoutingCode") as TextBox;
                    Label lblID = gvrow.FindControl("lblID") as Label;

                    BankIBGRout ibgrout = new BankIBGRout();
                    // The ID comes from a label in the row; text that is not a number throws, and
                    // the catch below shows the error message.
                    ibgrout.ID = Int32.Parse(lblID.Text);
                    ibgrout.IBG_ROUTE_CODE = txtRoutCode.Text.ToString();
                    ibgroutblist.Add(ibgrout);
                }

                // All rows are sent in one call, including rows whose code was not changed.
                BB.UpdateRouteCodeTable(ibgroutblist, accesstoken);

                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                BindGridView(bankname);
            }
            catch(Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message);
            }                   
        }

        protected void ddlBank_SelectedIndexChanged(object sender, EventArgs e)
        {               
                bankname = ddlBank.SelectedValue;
                BindGridView(bankname);               
        }

        protected void DropdownDataBindIBG()
        {
            Lorrerex.eSolution.ePayroll.BankService.BankBALClient BB = new Lorrerex.eSolution.ePayroll.BankService.BankBALClient();
            List<Lorrerex.eSolution.ePayroll.BO.BankIBGRout> ibglist = new List<Lorrerex.eSolution.ePayroll.BO.BankIBGRout>();
            ibglist = BB.LoadBankDDL(accesstoken);
            // The placeholder has an empty value, so selecting it passes "" as the bank to
            // BindGridView.
            ddlBank.Items.Add(new ListItem("-PLEASE SELECT-", ""));

            if (ibglist.Count > 0)
            {
                for(int i = 0; i < ibglist.Count; i++)
                {
                    // Item text is code followed by description: code "B01" with description "Bank
                    // X" gives "B01 [Bank X]". The value is the code alone.
                    string combineIBG = string.Format("{0} [{1}]", ibglist[i].IBG_CODE.ToString(), ibglist[i].IBG_DESC.ToString());
                    ddlBank.Items.Add(new ListItem(combineIBG, ibglist[i].IBG_CODE.ToString()));
                }
            }
        }

        protected void BindGridView(string bankname)
        {
            Lorrerex.eSolution.ePayroll.BankService.BankBALClient BB = new Lorrerex.eSolution.ePayroll.BankService.BankBALClient();
            List<BankIBGRout> ibgroutelist = new List<BankIBGRout>();

            ibgroutelist = BB.LoadGridViewRouteTable(accesstoken, bankname);

            // Only an empty list hides the grid and disables Save; a null list goes to the binding
            // branch.
            if (ibgroutelist != null && !ibgroutelist.Any())
            {
                divGridHeader.Visible = false;
                divGridView.Visible = false;
                btnSave.Enabled = false;
                lblTotalCount.Text = "Total Record(s) Count: 0";
            }
            else
            {
                divGridHeader.Visible = true;
                divGridView.Visible = true;
                btnSave.Enabled = true;
                gvCodeTable.DataSource = ibgroutelist;
                gvCodeTable.DataBind();

                // Counted from the bound rows: 4 records give "Total Record(s) Count: 4".
                lblTotalCount.Text = "Total Record(s) Count: " + gvCodeTable.Rows.Count.ToString();
            }
        }
    }
}
