/*
 * Edits a grid of mid-month pay rules, each holding a department code, a benefit scheme, a basic
 * salary min/max range and a mid-month amount, loaded through EmployeeBALClient. Rows whose data
 * key ID is 0 are unsaved: they show department and benefit dropdowns filled from the code
 * service, while saved rows show labels instead. AddNewRowToGrid copies the current grid controls
 * into a fresh DataTable before appending a blank row, so unsaved edits survive adding rows. Save
 * and Process both go through UpdateRecord, which validates every row before saving any, and
 * Process then runs the mid-month update for the login period. The accesstoken field is set at the
 * start of each request and used by the grid and dropdown loaders.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_GlobalUpdateMidMonthPay : EPayrollBasePage
    {
     
        #region "Declaration"
        /// <summary>
        /// Assigned at the top of every Page_Load; GridViewBind and BindDropdown pass it to the
        /// service clients, so they rely on Page_Load having run first.
        /// </summary>
        AccessToken accesstoken;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            // On postback the grid is restored from view state, so rebinding here would wipe the
            // user's unsaved edits and new rows.
            if (!IsPostBack)
            {
                gvCodeTable.SelectedIndex = -1;
                GridViewBind();
              
            }
            JqueryConfirmDialog(85);
            // Re-enabled on every request; btnAddNew_Click runs after Page_Load and disables them
            // again only for the response that shows the new blank row.
            btnProcess.Enabled = true;
            btnDelete.Enabled = true;

            JqueryConfirmDialog(85);
            #region "Control Right"
            if (Session["EPayrollToken"] != null)
            {
                DataTable user = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(user);
                // All four buttons start hidden and are shown only by the access flags of the
                // NODE_ID 2800 row; with no such row they stay hidden, and with no session token
                // they keep their markup settings.
                btnAddNew.Visible = false;
                btnSave.Visible = false;
                btnDeleteClient.Visible = false;
                btnCancel.Visible = false;
                //check add access right
                dv.RowFilter = "NODE_ID = '2800'";
                // Only the first matching access row is consulted.
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnAddNew.Visible = true;
                        btnSave.Visible = true;
                        btnCancel.Visible = true;
                    }
                    // With ALLOW_ADD "T" but ALLOW_EDIT not "T", Save stays visible from the add
                    // check but is disabled by the else branch.
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        btnSave.Visible = true;
                        btnCancel.Visible = true;
                    }
                    else
                    {
                        btnSave.Enabled = false;
                    }
                    if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        btnDeleteClient.Visible = true;
                        btnCancel.Visible = true;
                    }
                }
            }
            #endregion
           // The select-all box is cleared on every request, including postbacks.
           chkAll.Checked =false;
        }
       
        protected void Page_Init(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Loads saved rows through an empty MidMonthPayroll filter and hides each row's dropdowns
        /// so the code labels show; when nothing is saved it adds one blank row so the user always
        /// has an entry line.
        /// </summary>
        private void GridViewBind()
        {
            EmployeeBALClient objBAL = new EmployeeBALClient();
            MidMonthPayroll objMidMonthPayroll = new MidMonthPayroll();
            DataSet objGetAll = objBAL.GetAllMidMonthDepartment(objMidMonthPayroll,accesstoken);
            DataTable objst = objGetAll.Tables[0];
            gvCodeTable.DataSource = objst;
            gvCodeTable.DataBind();
            for (int i = 0; i < gvCodeTable.Rows.Count; i++)
            {                
                DropDownList ddl = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlDepartment");
                ddl.Visible = false;
                DropDownList ddlbenefitscheme = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlBenefitScheme");
                ddlbenefitscheme.Visible = false;
            }
            // AddNewRowToGrid reads the grid just bound, which is empty here, so the result is a
            // grid with only the blank row.
            if (objst.Rows.Count == 0)
                AddNewRowToGrid();
        }

        /// <summary>
        /// Fills a dropdown with active codes of the given category and puts a leading item first:
        /// "ALL" for the benefit category, an empty entry for others, which UpdateRecord treats as
        /// no selection. The leading item is added even when the service returns no codes.
        /// </summary>
        protected void BindDropdown(DropDownList ddl, string Category)
        {
            Code objCode = new Code();
            objCode.Category.Code = Category;
            objCode.IsActive = 1;
            CodeBALClient objCodeBal = new CodeBALClient();
            DataTable dtDropdownList = objCodeBal.LoadCodeandDescriptionbyCategoryandIsActive(objCode, accesstoken).Tables[0];

            if (dtDropdownList.Rows.Count > 0)
            {
                DataColumn objColumn1 = dtDropdownList.Columns.Add("DESC_CODE");
                // Builds a computed column from the second column followed by the first in
                // brackets; for code "D01" with description "Sales" the expression gives "Sales
                // [D01]".
                objColumn1.Expression = dtDropdownList.Columns[1].ColumnName + @"+' ['+" + dtDropdownList.Columns[0].ColumnName + "+']'";
               // The sort is set on the DefaultView, which is the view a bound DataTable supplies,
               // so items appear in description order.
               dtDropdownList.DefaultView.Sort = dtDropdownList.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dtDropdownList;
                ddl.DataBind();
            }
            if (Category== "BEN")
                ddl.Items.Insert(0, new ListItem("ALL", "ALL"));
            else
                ddl.Items.Insert(0, new ListItem("", ""));
        }


        /// <summary>
        /// Process and Delete are disabled while an unsaved row is on screen; the next request
        /// re-enables them in Page_Load.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            AddNewRowToGrid();
            btnProcess.Enabled = false;
            btnDelete.Enabled = false;
        }

        /// <summary>
        /// Empty table whose columns match what AddNewRowToGrid copies out of the grid and what the
        /// grid binds back in.
        /// </summary>
        private DataTable SetInitialRow()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("ID", typeof(int)));
            dt.Columns.Add(new DataColumn("BENEFIT", typeof(string)));
            dt.Columns.Add(new DataColumn("DESC_BEN", typeof(string)));
            dt.Columns.Add(new DataColumn("CODE", typeof(string)));
            dt.Columns.Add(new DataColumn("DESC_CODE", typeof(string)));
            dt.Columns.Add(new DataColumn("BS_MIN", typeof(decimal)));
            dt.Columns.Add(new DataColumn("BS_MAX", typeof(decimal)));
            dt.Columns.Add(new DataColumn("MID_MONTH_AMT", typeof(decimal)));
            dt.Columns.Add(new DataColumn("CHECKED", typeof(string)));
            return dt;
        }

        /// <summary>
        /// Rebuilds the grid with one extra blank row: each existing row is read back from its
        /// controls into a DataTable, a row with ID 0 is appended, the table is rebound, and then
        /// each row is switched between label and dropdown display.
        /// </summary>
        private void AddNewRowToGrid()
        {            
            DataTable dt = SetInitialRow();
            DataRow drCurrentRow = null;
            for (int i = 0; i < gvCodeTable.Rows.Count; i++)
            {
                drCurrentRow = dt.NewRow();

                String ID = gvCodeTable.DataKeys[i].Values["ID"].ToString();
                Label lblCode = (Label)gvCodeTable.Rows[i].FindControl("lblCode");
                Label lblDesc = (Label)gvCodeTable.Rows[i].FindControl("lblDesc");
                TextBox txtMin = (TextBox)gvCodeTable.Rows[i].FindControl("txtMinSalary");
                TextBox txtMax = (TextBox)gvCodeTable.Rows[i].FindControl("txtMaxSalary");
                TextBox txtMidMonthAmount = (TextBox)gvCodeTable.Rows[i].FindControl("txtMidMonthAmount");
                CheckBox chkChecked = (CheckBox)gvCodeTable.Rows[i].FindControl("chkChecked");
                Label lblBenefitScheme = (Label)gvCodeTable.Rows[i].FindControl("lblBenefitScheme");
                Label lblBenefitDesc = (Label)gvCodeTable.Rows[i].FindControl("lblBenefitDesc");

                // An empty data key becomes 0, marking the row as unsaved.
                drCurrentRow["ID"] = ID == string.Empty ? 0 : Convert.ToInt16(ID);
                // Unsaved rows keep their choice only in the dropdowns, because their labels are
                // hidden, so the code and benefit are read from the selections.
                if (Convert.ToInt32(drCurrentRow["ID"]) == 0)
                {
                    DropDownList ddlDepartment = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlDepartment");
                    drCurrentRow["CODE"] = ddlDepartment.SelectedValue;

                    DropDownList ddlBenefitScheme = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlBenefitScheme");
                    drCurrentRow["BENEFIT"] = ddlBenefitScheme.SelectedValue;
                }
                else
                {
                    drCurrentRow["CODE"] = lblCode.Text;
                    drCurrentRow["BENEFIT"] = lblBenefitScheme.Text;
                }

                drCurrentRow["DESC_CODE"] = lblDesc.Text;
                drCurrentRow["DESC_BEN"] = lblBenefitDesc.Text;

                // Blank text is stored as 0; text that is not a number makes Convert.ToDecimal
                // throw.
                drCurrentRow["BS_MIN"] = txtMin.Text == string.Empty ? 0 : Convert.ToDecimal(txtMin.Text);
                drCurrentRow["BS_MAX"] = txtMax.Text == string.Empty ? 0 : Convert.ToDecimal(txtMax.Text);
                drCurrentRow["MID_MONTH_AMT"] = txtMidMonthAmount.Text == string.Empty ? 0 : Convert.ToDecimal(txtMidMonthAmount.Text);
                drCurrentRow["CHECKED"] = chkChecked.Checked == true ? "1" : "0";

                dt.Rows.Add(drCurrentRow);
            }

            // The appended entry line: ID 0 with empty codes and zero amounts.
            drCurrentRow = dt.NewRow();
            drCurrentRow["ID"] = 0;
            drCurrentRow["BENEFIT"] = "";
            drCurrentRow["DESC_BEN"] = "";
            drCurrentRow["CODE"] = "";
            drCurrentRow["DESC_CODE"] = "";
            drCurrentRow["BS_MIN"] = 0;
            drCurrentRow["BS_MAX"] = 0;
            drCurrentRow["MID_MONTH_AMT"] = 0;
            drCurrentRow["CHECKED"] = "0";
           
            dt.Rows.Add(drCurrentRow);

            gvCodeTable.DataSource = dt;
            gvCodeTable.DataBind();

            // DataBind recreated every row's controls, so visibility and dropdown contents must be
            // set again for each row.
            for (int i = 0; i < gvCodeTable.Rows.Count; i++)
            {
                int ID = System.Convert.ToInt32(gvCodeTable.DataKeys[i].Values["ID"]);
                DropDownList ddl = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlDepartment");
                Label lblCode = (Label)gvCodeTable.Rows[i].FindControl("lblCode");
                DropDownList ddlBenefit = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlBenefitScheme");
                Label lblBenefitScheme = (Label)gvCodeTable.Rows[i].FindControl("lblBenefitScheme");
                if(ID>0)
                {
                    ddl.Visible = false;
                    ddlBenefit.Visible = false;
                }
                else
                {
                    lblCode.Visible = false;
                    BindDropdown(ddl, "DEP");
                    lblBenefitScheme.Visible = false;
                    BindDropdown(ddlBenefit, "BEN");
                    // Brackets and spaces are stripped from the label text, so "[D01]" becomes
                    // "D01"; the value is selected only if the list contains it, otherwise the
                    // empty value is requested.
                    string lblCodes = lblCode.Text.Replace("[", string.Empty).Replace("]", string.Empty).Trim();
                    string lblBenefitSchemes = lblBenefitScheme.Text.Replace("[", string.Empty).Replace("]", string.Empty).Trim();
                    ddl.SelectedValue = ddl.Items.FindByValue(lblCodes) != null ? lblCodes : "";
                    ddlBenefit.SelectedValue = ddlBenefit.Items.FindByValue(lblBenefitSchemes) != null ? lblBenefitSchemes : "";

                }
                
            }
         }

        /// <summary>
        /// Reads every grid row into a MidMonthPayroll and checks it; if any row fails, nothing is
        /// saved and the message of the last failing row is shown. Otherwise rows are saved one at
        /// a time, and the method returns true only when every save succeeded. It builds its own
        /// client and token rather than using the ones passed in.
        /// </summary>
        protected bool UpdateRecord(EmployeeBALClient bal, AccessTokenDB token)
        {
            EmployeeBALClient objBAL = new EmployeeBALClient();
            AccessTokenDB objToken = GetAccessTokenDB();
            // Holds the pending error text; empty means every row passed validation.
            string blankAllowDaily = string.Empty;
            List<MidMonthPayroll> List = new List<MidMonthPayroll>();
            for (int i = 0; i < gvCodeTable.Rows.Count; i++)
            {
                CheckBox chkChecked = (CheckBox)gvCodeTable.Rows[i].FindControl("chkChecked");
                String ID = gvCodeTable.DataKeys[i].Values["ID"].ToString();
                Label lblCode = (Label)gvCodeTable.Rows[i].FindControl("lblCode");
                TextBox txtMinSalary = (TextBox)gvCodeTable.Rows[i].FindControl("txtMinSalary");
                TextBox txtMaxSalary = (TextBox)gvCodeTable.Rows[i].FindControl("txtMaxSalary");
                TextBox txtMidMonthAmount = (TextBox)gvCodeTable.Rows[i].FindControl("txtMidMonthAmount");
                DropDownList ddlDepartment = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlDepartment");
                DropDownList ddlBenefitScheme = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlBenefitScheme");
                Label lblBenefitScheme = (Label)gvCodeTable.Rows[i].FindControl("lblBenefitScheme");
                MidMonthPayroll midpayroll = new MidMonthPayroll();
                // An empty key gives 0, the marker for a row not yet in the database.
                midpayroll.ID = ID == string.Empty ? 0 : Convert.ToInt32(ID);
                if (midpayroll.ID == 0)
                {
                    midpayroll.DEPARTMENT_CODE = ddlDepartment.SelectedValue;
                    midpayroll.BENEFIT = ddlBenefitScheme.SelectedValue;
                }
                else
                {
                    // Saved rows take their codes from the labels with brackets and spaces
                    // removed, the same cleanup used when reselecting dropdown values.
                    midpayroll.DEPARTMENT_CODE = lblCode.Text.Replace("[", string.Empty).Replace("]", string.Empty).Trim();
                    midpayroll.BENEFIT = lblBenefitScheme.Text.Replace("[", string.Empty).Replace("]", string.Empty).Trim();
                }
                // Blank salary and amount boxes count as 0.
                midpayroll.BS_MIN = txtMinSalary.Text == string.Empty ? 0 : Convert.ToDecimal(txtMinSalary.Text);                
                midpayroll.BS_MAX = txtMaxSalary.Text == string.Empty ? 0 : Convert.ToDecimal(txtMaxSalary.Text);
                midpayroll.MID_MONTH_AMT = txtMidMonthAmount.Text == string.Empty ? 0 : Convert.ToDecimal(txtMidMonthAmount.Text);
                midpayroll.CHECKED = chkChecked.Checked == true ? "1" : "0";

                // The range check comes first for every row. Example: min 5000 with a blank max
                // gives BS_MAX 0, so 5000 > 0 fails and the min box is highlighted.
                if (midpayroll.BS_MIN > midpayroll.BS_MAX)
                {
                    txtMinSalary.BackColor = System.Drawing.Color.MistyRose;
                    blankAllowDaily = "Min salary cannot be more than max salary.\r\n";
                }
                else if (midpayroll.ID == 0 && midpayroll.DEPARTMENT_CODE == string.Empty)
                {
                    ddlDepartment.BackColor = System.Drawing.Color.MistyRose;
                    blankAllowDaily = "Department code cannot be blank.\r\n";
                }
                else if (midpayroll.ID == 0 && midpayroll.BENEFIT == string.Empty)
                {
                    ddlDepartment.BackColor = System.Drawing.Color.MistyRose;
                    blankAllowDaily = "Benefit Scheme code cannot be blank.\r\n";
                }
                else
                    List.Add(midpayroll);
            }
            // One invalid row blocks the whole batch: the collected rows are dropped and false is
            // returned before any save call.
            if (blankAllowDaily != string.Empty)
            {
                List.Clear();
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, blankAllowDaily, false, null);
                return false;
            }
            else
            {
                // Saves stop at the first exception; rows saved before it are not undone here.
                for (int i = 0; i < List.Count; i++)
                {
                    try
                    {
                        objBAL.SaveMidMonthDepartment(List[i], objToken);
                    }
                    catch (Exception ex)
                    {
                        // A failure is reported as a duplicate only for a new row whose exception
                        // message is exactly "duplicate"; any other failure shows its own message.
                        if (List[i].ID == 0 && ex.Message == "duplicate")
                        {
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Duplicate record.", false, null);
                            blankAllowDaily = "F";
                            return false;
                        }
                        MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
                        return false;
                    }
                }
                // Reaching here means every save succeeded, so the success message is shown before
                // returning true.
                if (blankAllowDaily != "F")
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, MsgBoxMessageType.Save);
                return true;
            }
        }
        /// <summary>
        /// On a successful save the grid is reloaded from the database, so new rows come back with
        /// their IDs and show as labels; on failure the grid is left as entered so highlighted
        /// fields can be corrected.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                EmployeeBALClient objBAL = new EmployeeBALClient();
                AccessTokenDB objToken = GetAccessTokenDB();
                if (UpdateRecord(objBAL, objToken))
                {
                    if (this.Page.IsValid) //validate the input before Posting to DB.
                    {
                        GridViewBind();

                    }
                }
            }
            catch (Exception)
            { throw; }
        }


        /// <summary>
        /// True for a non-null value whose text is neither empty nor "0"; for example an ID of 12
        /// gives true and an ID of 0 gives false.
        /// </summary>
        public bool ProcessMyDataItem(object myValue)
        {
            if (myValue != null && myValue.ToString() != "" && myValue.ToString() != "0")
            {
                return true;
            }
            else return false;
        }



        /// <summary>
        /// Deletes every checked row that has a saved ID, then reloads the grid and shows the
        /// delete message.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                
                EmployeeBALClient objBAL = new EmployeeBALClient();
                AccessTokenDB objToken = GetAccessTokenDB();
                for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                {
                    CheckBox chkChecked = (CheckBox)gvCodeTable.Rows[i].FindControl("chkChecked");
                    int ID = System.Convert.ToInt32(gvCodeTable.DataKeys[i].Values["ID"]);
                    Label lblCode = (Label)gvCodeTable.Rows[i].FindControl("lblCode");
                    TextBox txtMinSalary = (TextBox)gvCodeTable.Rows[i].FindControl("txtMinSalary");
                    TextBox txtMaxSalary = (TextBox)gvCodeTable.Rows[i].FindControl("txtMaxSalary");
                    TextBox txtMidMonthAmount = (TextBox)gvCodeTable.Rows[i].FindControl("txtMidMonthAmount");
                    Label lblBenefitScheme = (Label)gvCodeTable.Rows[i].FindControl("lblBenefitScheme");
                    if (chkChecked.Checked)
                    {
                        // Checked rows need numeric text in the min, max and amount boxes, because
                        // blank text makes Convert.ToDecimal throw and the catch rethrows, ending
                        // the loop.
                        MidMonthPayroll midpayroll = new MidMonthPayroll
                        {
                            ID = ID,
                            DEPARTMENT_CODE = lblCode.Text.Replace("[", string.Empty).Replace("]", string.Empty).Trim(),   
                            BS_MIN = Convert.ToDecimal(txtMinSalary.Text),
                            BS_MAX = Convert.ToDecimal(txtMaxSalary.Text),
                            MID_MONTH_AMT = Convert.ToDecimal(txtMidMonthAmount.Text),
                            BENEFIT = lblBenefitScheme.Text.Replace("[", string.Empty).Replace("]", string.Empty).Trim()
                        };
                        // Checked rows that were never saved have ID 0 and are skipped; they
                        // disappear only because the grid is reloaded afterwards.
                        if (midpayroll.ID > 0)
                            objBAL.DeleteMidMonthPayrollByID(midpayroll, objToken);


                    }
                }
                // Reload from the database so deleted rows vanish and any unsaved rows are
                // dropped.
                if (this.Page.IsValid)
                {
                    GridViewBind();
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                }
            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// Saves the grid first and runs ProcessMidMonthUpdate only if every row saved. The request
        /// carries the session queries, the user ID and the period, cycle and year from the login
        /// session.
        /// </summary>
        protected void btnProcess_Click(object sender, EventArgs e)
        {

            try
            {
                EmployeeBALClient objBAL = new EmployeeBALClient();
                AccessTokenDB objToken = GetAccessTokenDB();
                if (UpdateRecord(objBAL, objToken))
                {
                    MidMonthPayroll objMidMonthPayrolls = new MidMonthPayroll();
                    objMidMonthPayrolls.Query.XQuery = EPayrollSession.XQuery;
                    objMidMonthPayrolls.USERID = EPayrollSession.sUserId;
                    objMidMonthPayrolls.Query.UQuery = EMSGlobal.UserQuery();
                    objMidMonthPayrolls.Period.Value = LoginSession.Period;
                    objMidMonthPayrolls.Period.sCycle = LoginSession.Cycle;
                    objMidMonthPayrolls.Period.Year = LoginSession.Year;
                    objBAL.ProcessMidMonthUpdate(objMidMonthPayrolls, objToken);
                    if (this.Page.IsValid) //validate the input before Posting to DB.
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike Save and Delete, errors here are shown in a message box instead of being
                // rethrown.
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message, false, null);
            }
        }

        /// <summary>
        /// Discards unsaved edits and new rows by reloading the saved rows.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            GridViewBind();
        }
    }
}
