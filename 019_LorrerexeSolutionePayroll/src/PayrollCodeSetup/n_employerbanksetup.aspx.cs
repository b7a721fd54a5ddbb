/*
 * Code-behind for a grid page that lists employer bank records, lets the user add rows, save the
 * whole grid and delete single rows through a bank service client. Page_Load reads the access
 * token into a shared field that later handlers pass to the service. Button handlers run next, and
 * Page_PreRender then rebinds the grid from the service unless btnNew_Click set IsPageRefresh.
 * After binding, PreRender locks rows that already have a code, applies user rights to the buttons
 * and clears the client dirty flag, so these steps always act on the final grid rows.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public class N_EmployerBankSetup : EPayrollBasePage
    {
        /// <summary>
        /// Filled in Page_Load and reassigned by flagCountry; the save and delete calls send it to
        /// the service.
        /// </summary>
        private AccessToken accesstoken;
        /// <summary>
        /// Starts false on every request; only btnNew_Click sets it, so PreRender skips reloading
        /// and the appended blank row and unsaved edits survive.
        /// </summary>
        bool IsPageRefresh = false;
        /// <summary>
        /// Matched against NODE_ID in the session's user-access table to find this page's rights.
        /// </summary>
        private const string PageAccess = "2045";

        protected HtmlForm form1;
        protected ScriptManager sm;
        protected HtmlGenericControl css3menu1;
        protected HtmlTable tblNew;
        protected Button btnNew;
        protected Button btnSave;
        protected Button btnCancel;
        protected GridView gvEmployerBank;

        /// <summary>
        /// Reassigns the shared accesstoken field on each read before returning its country.
        /// </summary>
        public string flagCountry
        {
            get
            {
                accesstoken = GetAccessToken();
                return accesstoken.Country;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.accesstoken = this.GetAccessToken();

            if (!IsPostBack)
            {
                // Only on first load: header text of the sixth grid column (index 5) depends on
                // the token's country.
                if (this.accesstoken.Country == "MALAYSIA")
                {
                    this.gvEmployerBank.Columns[5].HeaderText = "COMPANY NAME";
                }
                else
                {
                    this.gvEmployerBank.Columns[5].HeaderText = "BANK NAME";
                }
            }
        }

        public void SetDirtyOff()
        {
            // Builds a startup script that sets the hidden BP_bIsDirty field to 'false' when it
            // exists, so a freshly rendered page starts out not dirty.
            string strScript = "";
            strScript = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            strScript += "if (dty != null) { dty.value='false';isClean=false; }\r\n";
            ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", strScript, true);
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Runs after the click handlers, so save and delete results show up in the reloaded
            // grid.
            if (!IsPageRefresh)
                LoadData();

            // Rows that already carry a bank code become read-only and greyed, so existing codes
            // can't be edited; the blank row added by New stays editable.
            for (int i = 0; i < gvEmployerBank.Rows.Count; i++)
            {
                TextBox txt = (TextBox)gvEmployerBank.Rows[i].FindControl("txtEmployerBankCode");
                if (txt.Text.Trim() != string.Empty)
                {
                    txt.ReadOnly = true;
                    txt.Attributes.Add("style", "background-color:#EBEBE4; width: 90% !important;");
                }
            }

            // Must follow the rebind, because it disables delete buttons on the rows that are
            // bound now.
            this.UserAccess();
            SetDirtyOff();
        }

        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                DataTable dtUser = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dvUser = new DataView(dtUser);

                // Both buttons are hidden first and only shown again by matching rights; with no
                // matching row they stay hidden. With no session token nothing here changes.
                if (PageAccess != string.Empty)
                {
                    btnNew.Visible = false;
                    btnSave.Visible = false;

                    dvUser.RowFilter = "NODE_ID = '" + PageAccess + "'";

                    if (dvUser != null)
                    {
                        if (dvUser.Count > 0)
                        {
                            // Add rights also expose Save, since new rows are only stored through
                            // Save.
                            if (dvUser[0]["ALLOW_ADD"].ToString() == "T")
                            {
                                btnNew.Visible = true;
                                btnSave.Visible = true;
                            }

                            if (dvUser[0]["ALLOW_EDIT"].ToString() == "T")
                            {
                                btnSave.Visible = true;
                            }

                            // Any value other than "T" disables every row's delete button and
                            // gives it the disabled style.
                            if (dvUser[0]["ALLOW_DELETE"].ToString() != "T")
                            {
                                for (int i = 0; i < gvEmployerBank.Rows.Count; i++)
                                {
                                    Button imgBtn = (Button)gvEmployerBank.Rows[i].FindControl("imgDelete");
                                    imgBtn.Enabled = false;
                                    imgBtn.CssClass = "deleteImgDisabled";
                                }
                            }
                        }
                    }
                }
            }
        }

        protected void LoadData()
        {
            try
            {
                // show all employer_bank records
                EmployerBankSetup empBank = new EmployerBankSetup();
                List<EmployerBankSetup> empBankList = new List<EmployerBankSetup>();
                Lorrerex.eSolution.ePayroll.BankService.BankBALClient objBank = new Lorrerex.eSolution.ePayroll.BankService.BankBALClient();

                // The session country filters which records the service returns; any error is
                // shown as a prompt instead of being thrown.
                empBank.COUNTRY = EPayrollSession.Country;
                empBankList = objBank.LoadDataForEmployerBank(empBank, this.accesstoken);

                gvEmployerBank.DataSource = empBankList;
                gvEmployerBank.DataBind();
            }
            catch (Exception ex)
            {
                MsgBox.ErrPrompt(Page, ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds one object per grid row from its text boxes, taking ID from the row's DataKeys
        /// and stamping the session country, period and cycle on each.
        /// </summary>
        protected List<EmployerBankSetup> GetValueFromGridview()
        {
            EmployerBankSetup empBank = new EmployerBankSetup();
            List<EmployerBankSetup> empBankList = new List<EmployerBankSetup>();
            for (int i = 0; i < gvEmployerBank.Rows.Count; i++)
            {
                empBank = new EmployerBankSetup();

                TextBox txtBankCode = (TextBox)gvEmployerBank.Rows[i].FindControl("txtEmployerBankCode");
                TextBox txtBankID = (TextBox)gvEmployerBank.Rows[i].FindControl("txtBankID");
                TextBox txtBankBranch = (TextBox)gvEmployerBank.Rows[i].FindControl("txtBankBranch");
                TextBox txtAccountNo = (TextBox)gvEmployerBank.Rows[i].FindControl("txtAccountNo");
                TextBox txtBankName = (TextBox)gvEmployerBank.Rows[i].FindControl("txtBankName");
                TextBox txtCompanyName = (TextBox)gvEmployerBank.Rows[i].FindControl("txtCompanyName");

                empBank.ID = Convert.ToInt32(gvEmployerBank.DataKeys[i].Values["ID"]);
                empBank.ER_BANK_CODE = txtBankCode.Text;
                empBank.BANK_ID = txtBankID.Text;
                empBank.BANK_BRANCH = txtBankBranch.Text;
                empBank.ACCOUNT_NO = txtAccountNo.Text;
                empBank.BANK_NAME = txtBankName.Text;
                empBank.CompanyName = txtCompanyName.Text;
                empBank.COUNTRY = EPayrollSession.Country;
                empBank.Period.Value = LoginSession.Period;
                empBank.Cycle.Code = LoginSession.Cycle;

                empBankList.Add(empBank);
            }

            return empBankList;
        }

        /// <summary>
        /// Posts back the current grid contents plus one new empty object and binds them directly;
        /// IsPageRefresh stops PreRender from replacing this with stored data.
        /// </summary>
        protected void btnNew_Click(object sender, EventArgs e)
        {
            IsPageRefresh = true;
            EmployerBankSetup empBank = new EmployerBankSetup();
            List<EmployerBankSetup> empBankList = new List<EmployerBankSetup>();
            empBankList = GetValueFromGridview();
            empBank = new EmployerBankSetup();
            empBankList.Add(empBank);

            gvEmployerBank.DataSource = empBankList;
            gvEmployerBank.DataBind();
        }

        /// <summary>
        /// Sends every row, new and existing, to the service in one call.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            List<EmployerBankSetup> empBankList = new List<EmployerBankSetup>();
            Lorrerex.eSolution.ePayroll.BankService.BankBALClient objBank = new Lorrerex.eSolution.ePayroll.BankService.BankBALClient();

            empBankList = GetValueFromGridview();

            try
            {
                string result = objBank.SaveEmployerBank(empBankList, this.accesstoken);

                // A non-empty result is treated as a message for the user and ends the handler
                // before the success message.
                if (result.Trim() != string.Empty)
                {
                    MsgBox.MsgPrompt(Page, result);
                    return;
                }

                JqueryMsgBox(Page, true, MsgBoxMessageType.Save, "EMPLOYER BANK CODE", false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The clicked button's naming container is its grid row, whose index picks the ID and bank
        /// code from DataKeys for the delete request.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            EmployerBankSetup empBank = new EmployerBankSetup();
            Lorrerex.eSolution.ePayroll.BankService.BankBALClient objBank = new Lorrerex.eSolution.ePayroll.BankService.BankBALClient();
            Button imgBtn = sender as Button;
            GridViewRow gvr = (GridViewRow)imgBtn.NamingContainer;

            empBank.Period.Value = LoginSession.Period;
            empBank.Cycle.Code = LoginSession.Cycle;
            empBank.ID = Convert.ToInt32(gvEmployerBank.DataKeys[gvr.RowIndex].Values["ID"]);
            empBank.ER_BANK_CODE = gvEmployerBank.DataKeys[gvr.RowIndex].Values["ER_BANK_CODE"].ToString().Trim();

            try
            {
                string result = objBank.DeleteEmployerBank(empBank, this.accesstoken);

                // As with save, a non-empty result is shown and no delete confirmation follows;
                // PreRender then reloads the grid either way.
                if (result.Trim() != string.Empty)
                {
                    MsgBox.MsgPrompt(Page, result);
                    return;
                }

                JqueryMsgBox(Page, true, MsgBoxMessageType.Delete, "EMPLOYER BANK CODE", false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
