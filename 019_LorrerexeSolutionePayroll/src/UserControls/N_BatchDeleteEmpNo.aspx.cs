/*
 * Lists employees for the mode chosen in ddlPeriod and deletes the ticked ones in one batch, after
 * checking the user's password again. Page_Load and btnLoad_Click fill gvMain through
 * GetAllEmployee. The progress bar's RunTask handler checks the password, then calls
 * DeleteEmployee once for each checked row while reporting progress, and leaves its outcome under
 * three session keys. btnLoadAfterProcess_Click reads those keys to show the log or the error,
 * clears them and reloads the grid. The session keys are the only link between the task and the
 * follow-up click, so each entry point resets them before use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Text;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.UserControls
{
    public partial class N_BatchDeleteEmpNo : EPayrollBasePage
    {
        /// <summary>
        /// Instance fields of a Page do not survive between requests, so this token is read again
        /// in Page_Load, RunTask and btnLoadAfterProcess_Click before it is used.
        /// </summary>
        private BO.AccessToken accesstoken;
        DataTable dt = new DataTable();

        /// <summary>
        /// Holds the "param" query string value when the request has one; otherwise it stays empty.
        /// </summary>
        String title = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            // An empty query code is shown as "ALL" in lblQuery rather than as a blank.
            if (EPayrollSession.QueryCode == "") EPayrollSession.QueryCode = "ALL";
            if (Request.QueryString["param"] != null)
            {
                title = Request.QueryString["param"];
            }

            // On the first load the grid is filled and any result left over from an earlier run is
            // cleared. On postbacks the grid is not reloaded here, so the checkbox states that
            // were posted back stay available to the event handlers.
            if (!IsPostBack)
            {
                GetAllEmployee();
                Session["deleted_empNo"] = null;
                Session["delete_empNo_error"] = null;
                Session["invalid_pw_error"] = null;
            }

            txtStatus.Text = string.Empty;
            // Counts every bound row, not just the checked ones.
            txtStatus.Text = "* Total Employee Count : " + gvMain.Rows.Count.ToString();
            lblQuery.Text = EPayrollSession.QueryCode.Trim();
            JqueryConfirmDialog(85);

            // RunTask scales the progress it reports against this Maximum.
            pbProgress.Maximum = 100;
            pbProgress.Minimum = 1;

            // Only mode "2" uses a last payment date, so its label, hint and textbox are shown
            // only then; ddlPeriod_SelectedIndexChanged repeats this toggle.
            if (ddlPeriod.SelectedValue != "2")
            {
                lblLastPaymentDate.Visible = false;
                lblvalidate.Visible = false;
                txtStartDate.Visible = false;
            }
            else
            {
                lblLastPaymentDate.Visible = true;
                lblvalidate.Visible = true;
                txtStartDate.Visible = true;
            }
        }

        /// <summary>
        /// Searches the whole login year and picks the service query by ddlPeriod: "0" empties the
        /// grid and disables Load; "1" adds the user query; "2" searches by the last payment date
        /// in txtStartDate; "3" marks the token "retention" and adds the current period. Any other
        /// value binds an empty DataSet.
        /// </summary>
        protected void GetAllEmployee()
        {
            try
            {
                BO.AccessTokenDB accesstokendb = GetAccessTokenDB();
                EmployeeService.EmployeeBALClient employeeBAL = new EmployeeService.EmployeeBALClient();
                BO.EmployeeSearchParam param = new BO.EmployeeSearchParam();

                param.Year = LoginSession.Year;
                param.XQuery = EPayrollSession.XQuery;

                if (ddlPeriod.SelectedValue == "1") param.UQuery = EMSGlobal.UserQuery();

                // With Year "Y", StartDate is 1 January of Y, and EndDate is 1 December plus one
                // month minus one day, which is 31 December. int.Parse throws if Year is not
                // numeric.
                param.StartDate = new DateTime(int.Parse(param.Year), int.Parse("01"), 1);
                param.EndDate = new DateTime(int.Parse(param.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1);

                DataSet ds = new DataSet();
                if (ddlPeriod.SelectedValue == "0")
                {
                    gvMain.DataSource = null;
                    gvMain.DataBind();
                    btnLoad.Enabled = false;
                }
                else
                {
                    // btnLoad_Click gets here only after PreValidationCheck has rejected an empty
                    // date, but text that is not a date still makes Convert.ToDateTime throw.
                    if (ddlPeriod.SelectedValue == "2") ds = employeeBAL.GetAllEmpNoAndNameByPassYear(param, Convert.ToDateTime(txtStartDate.Text), accesstokendb);
                    else if (ddlPeriod.SelectedValue == "1") ds = employeeBAL.GetAllEmpNoAndNameByQuery(param, accesstokendb);
                    else if (ddlPeriod.SelectedValue == "3")
                    {
                        // The "retention" key is set only on this local token, which is used only
                        // in this branch.
                        accesstokendb.CustomKey = "retention";
                        param.Period.Value = LoginSession.Period;
                        ds = employeeBAL.GetAllEmpNoAndNameByQuery(param, accesstokendb);
                    }

                    // When a GridView is bound to a DataSet with no DataMember, it shows the first
                    // table.
                    gvMain.DataSource = ds;
                    gvMain.DataBind();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Loads employees by a category code for the session company and the login year, filtered
        /// by the user query, and binds the result list directly to gvMain.
        /// </summary>
        protected void GetAllByCode(String searchtype)
        {
            try
            {

                DataTable dtOutput = new System.Data.DataTable();

                BO.Category category = new BO.Category();
                BO.Company company = new BO.Company();
                BO.Period period = new BO.Period();
                BO.Query query = new BO.Query();

                category.Code = searchtype;
                company.Code = EPayrollSession.sCompanyCode;
                period.Year = LoginSession.Year;

                query.UQuery = EMSGlobal.UserQuery();

                EmployeeService.EmployeeBALClient employeeBAL = new EmployeeService.EmployeeBALClient();

                List<BO.EmpNoAndEmpName> lisEmp = employeeBAL.GetAllEmployeeByCodeForAddHoqQUery(category, company, period, query, accesstoken, false);

                gvMain.DataSource = lisEmp;
                gvMain.DataBind();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region GridView Event Handling
        /// <summary>
        /// Makes the whole row clickable. The row and its checkbox both pass the row index to
        /// OnRowSelectCheckMain, which uses it to pick the entry in the client array registered in
        /// gvMain_PreRender.
        /// </summary>
        protected void gvMain_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox cbxSelected = e.Row.FindControl("chkSelectMain") as CheckBox;
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';");
                e.Row.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex + ")");

                cbxSelected.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex + ")");
            }


        }
        /// <summary>
        /// Registers one array entry for each row in row order, so index i in the client array is
        /// row i's checkbox ClientID.
        /// </summary>
        protected void gvMain_PreRender(object sender, EventArgs e)
        {
            //Register chkSelecteds for client-side 
            ClientScriptManager cs = Page.ClientScript;
            foreach (GridViewRow row in gvMain.Rows)
            {
                CheckBox chkSelected = (CheckBox)row.FindControl("chkSelectMain");
                cs.RegisterArrayDeclaration("chkSelectMain", "'" + chkSelected.ClientID + "'");
            }
        }
        #endregion

        #region "Batch Delete"
        /// <summary>
        /// Returns the trimmed lblCode text of each checked row in grid order, or an empty list
        /// when none are checked.
        /// </summary>
        protected List<BO.Code> GetCode()
        {
            var ListCode = new List<BO.Code>();
            for (int i = 0; i < gvMain.Rows.Count; i++)
            {
                BO.Code code = new BO.Code();
                CheckBox cb = (CheckBox)gvMain.Rows[i].FindControl("chkSelectMain");
                if (cb.Checked)
                {
                    Label lblCode = (Label)gvMain.Rows[i].FindControl("lblCode");
                    code.Value = lblCode.Text.Trim();
                    ListCode.Add(code);
                }
            }
            return ListCode;
        }
        /// <summary>
        /// Mode "2" needs a last payment date; if the date is missing, a warning is shown and false
        /// is returned.
        /// </summary>
        private bool PreValidationCheck()
        {
            bool isValid = true;

            if (ddlPeriod.SelectedValue == "2" && txtStartDate.Text == string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please choose Last Payment Date.", false, null);
                isValid = false;
            }

            return isValid;
        }

        #endregion

        #region "Progress Bar Event"
        /// <summary>
        /// Runs as the progress bar's task. It clears the three result keys, so
        /// btnLoadAfterProcess_Click sees only this run's outcome: invalid_pw_error,
        /// delete_empNo_error, or the log in deleted_empNo.
        /// </summary>
        protected void pbProgress_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            String strTemp = string.Empty;
            StringBuilder stb = new StringBuilder();
            Session["deleted_empNo"] = null;
            Session["delete_empNo_error"] = null;
            Session["invalid_pw_error"] = null;

            // An empty password is stored as a delete error, and nothing is deleted.
            if(txtPassword.Text.Trim() == string.Empty)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Password is required.", false, null);
                stb.Append("Password is required.");
                e.UpdateProgress(0, "Password is required.");
                Session["delete_empNo_error"] = stb.ToString();
            }
            else
            {
                // Check Invalid Password
                UserAccessService.UserAccessBALClient userAccessBAL = new UserAccessService.UserAccessBALClient();
                BO.User user = new BO.User();

                String systemPassword = "";
                String inputPassword = "";

                accesstoken = GetAccessToken();

                // For users other than ADMIN and ADMINISTRATOR (any letter case), the stored
                // password for the user ID must equal CryptorEngine.Encrypt of the trimmed input.
                // If it does not, invalid_pw_error is set and the method returns before any
                // deletion.
                if (EPayrollSession.sUserId.ToUpper() != "ADMIN" && EPayrollSession.sUserId.ToUpper() != "ADMINISTRATOR")
                {
                    user.UserID = EPayrollSession.sUserId;
                    user.Profile.Code = "";

                    systemPassword = userAccessBAL.GetUserPassword(user, accesstoken);
                    inputPassword = CryptorEngine.Encrypt(txtPassword.Text.Trim(), true);

                    if (systemPassword != inputPassword)
                    {
                        stb.Append("Invalid Password!");
                        e.UpdateProgress(0, "Invalid Password!");
                        Session["invalid_pw_error"] = stb.ToString();
                        return;
                    }
                }

                // For admin IDs, the stored password is looked up by company profile code instead
                // of user ID. The input is accepted if either its RijndaelEncrypt result or the
                // trimmed text itself equals the stored value.
                if (EPayrollSession.sUserId.ToUpper() == "ADMIN" || EPayrollSession.sUserId.ToUpper() == "ADMINISTRATOR")
                {
                    user.UserID = "";
                    user.Profile.Code = EPayrollSession.sCompanyProfileCode;

                    systemPassword = userAccessBAL.GetUserPassword(user, accesstoken);
                    WebUtil.RijndaelEncrypt rijndaelDecrypt = new WebUtil.RijndaelEncrypt();

                    inputPassword = rijndaelDecrypt.Encrypting(txtPassword.Text.Trim());

                    if ((inputPassword != systemPassword) && (systemPassword != txtPassword.Text.Trim()))
                    {
                        stb.Append("Invalid Password!");
                        e.UpdateProgress(0, "Invalid Password!");
                        Session["invalid_pw_error"] = stb.ToString();
                        return;
                    }
                }

                // Becomes true once any checked row is processed; the catch block uses it to
                // decide whether to reload the grid.
                bool itemval = false;
                try
                {
                    EmployeeService.EmployeeBALClient employeeBAL = new EmployeeService.EmployeeBALClient();
                    int checkedcount = 0;

                    // A first pass counts the checked rows so that each deletion's share of the
                    // progress is known.
                    for (int i = 0; i < gvMain.Rows.Count; i++)
                    {
                        CheckBox cb = (CheckBox)gvMain.Rows[i].FindControl("chkSelectMain");
                        if (cb.Checked)
                        {
                            checkedcount++;
                        }
                    }
                    double percent = 0;
                    int Increment = 0;

                    stb.Append("Process start...\r\n------------------\r\n"); //seperator
                    e.UpdateProgress(0, "Deleting process start...");

                    int boolcheck = 0;
                    for (int i = 0; i < gvMain.Rows.Count; i++)
                    {
                        CheckBox cb = (CheckBox)gvMain.Rows[i].FindControl("chkSelectMain");
                        if (cb.Checked)
                        {
                            boolcheck++;
                            // With 3 checked rows, the first gives 1/3*100 = 33.33, which
                            // Convert.ToInt32 rounds to 33, and the increment below makes it 34;
                            // the third gives 100, then 101.
                            percent = Convert.ToDouble(boolcheck) / Convert.ToDouble(checkedcount) * pbProgress.Maximum;

                            Increment = Convert.ToInt32(percent);
                            Increment++;
                            itemval = true;

                            BO.Employee emp = new BO.Employee();
                            // EMP_NO is read from DataKeys at the same index as the row, so
                            // gvMain's data keys must include EMP_NO.
                            emp.No = ((DataKey)this.gvMain.DataKeys[i]).Values["EMP_NO"].ToString().Trim();
                            emp.Period.Value = LoginSession.Period;
                            emp.Cycle.Code = LoginSession.Cycle;

                            // Only mode "2" sends a last payment date with the employee.
                            if (ddlPeriod.SelectedValue == "2")
                            {
                                emp.LastPaymentDate = Convert.ToDateTime(txtStartDate.Text);
                            }

                            emp.Tax_status = "Batch Delete";

                            strTemp = "@" + boolcheck.ToString() + " : Employee Code [" + emp.No + "]";
                            stb.Append(strTemp);
                            stb.Append("\r\n");

                            // Progress is reported before the service call, so the message names
                            // the employee about to be deleted.
                            e.UpdateProgress(Increment, strTemp);

                            // If this call throws, the loop stops. Rows already deleted stay
                            // deleted, and the log built so far is not saved, because
                            // deleted_empNo is set only after the loop.
                            employeeBAL.DeleteEmployee(emp, accesstoken);
                        }
                    }

                    // When nothing was checked, a warning is shown, but deleted_empNo still
                    // receives the "Process start" header.
                    if (itemval)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Success, "Delete successful.", false, null);
                        stb.Append("Delete successful.");
                        e.UpdateProgress(100, "Delete successful.");

                        stb.Append("\r\n---------------------------");
                        stb.Append("\r\nTotal deleted employee: " + boolcheck.ToString());
                        // The grid is reloaded so the deleted employees drop out of it.
                        GetAllEmployee(); 
                    }
                    else
                    {
                        MsgBoxPayroll(Page, MessageIcon.Warning, "Please select at least one.", false, null);
                    }



                    Session["deleted_empNo"] = stb.ToString();
                }
                catch (Exception ex)
                {
                    // The grid is reloaded only if at least one deletion was attempted before the
                    // failure.
                    if (itemval)
                    {
                        GetAllEmployee();
                    }

                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                    Session["delete_empNo_error"] = ex.Message;

                }
            }
        }
        #endregion

        #region "Other events"
        /// <summary>
        /// Null or empty input gives "", as does any date in year 1900 or earlier; otherwise it
        /// returns the short date in the current culture. A value that is not a date makes
        /// Convert.ToDateTime throw.
        /// </summary>
        public string DateFormat(object obj)
        {
            if (obj == null || obj.ToString() == string.Empty)
                return "";
            else if (Convert.ToDateTime(obj).Year <= 1900)
                return "";
            else
                return Convert.ToDateTime(obj).ToShortDateString();
        }

        /// <summary>
        /// HeaderRow is changed only when rows exist, which is the case this check covers.
        /// </summary>
        protected void gvMain_DataBound(object sender, EventArgs e)
        {
            if (gvMain.Rows.Count > 0)
            {
                // This replaces <td> with <th> and adds the scope attribute
                gvMain.UseAccessibleHeader = true;

                // This will add the <thead> and <tbody> elements
                gvMain.HeaderRow.TableSection = TableRowSection.TableHeader;
            }
        }
        #endregion


        /// <summary>
        /// Reads RunTask's outcome in priority order: password error, then delete error, then the
        /// success log. Each error branch clears only its own key and leaves the grid as it is.
        /// </summary>
        protected void btnLoadAfterProcess_Click(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            if (Session["invalid_pw_error"] != null)
            {
                txtStatus.Text = Session["invalid_pw_error"].ToString();
                MsgBoxPayroll(Page, MessageIcon.Error, txtStatus.Text, false, null);
                Session["invalid_pw_error"] = null;
            }
            else if (Session["delete_empNo_error"] != null)
            {
                txtStatus.Text = Session["delete_empNo_error"].ToString();
                MsgBoxPayroll(Page, MessageIcon.Error, "Error found.", false, null);
                Session["delete_empNo_error"] = null;
            }
            else
            {
                if (Session["deleted_empNo"] != null)
                {
                    txtStatus.Text = Session["deleted_empNo"].ToString();
                    lblProcessStatus.Text = "Batch employee(s) delete is completed.";
                    MsgBoxPayroll(Page, MessageIcon.Success, "Batch employee(s) delete is completed.", false, null);
                }

                // This repeats Page_Load's setup because this branch reloads the grid.
                if (EPayrollSession.QueryCode == "") EPayrollSession.QueryCode = "ALL";
                if (Request.QueryString["param"] != null)
                {
                    title = Request.QueryString["param"];
                }

                GetAllEmployee();


                lblQuery.Text = EPayrollSession.QueryCode.Trim();
                JqueryConfirmDialog(85);

                pbProgress.Maximum = 100;
                pbProgress.Minimum = 1;

                // invalid_pw_error is not cleared here because it is already null in this branch.
                Session["deleted_empNo"] = null;
                Session["delete_empNo_error"] = null;

                // Clears the select-all box to match the freshly bound rows, which start
                // unchecked.
                chkCheckAll.Checked = false;
            }
        }

        /// <summary>
        /// Reloads only after PreValidationCheck passes, and clears any earlier batch result so the
        /// status box shows the new row count.
        /// </summary>
        protected void btnLoad_Click(object sender, EventArgs e)
        {
            if (PreValidationCheck()) { 
                GetAllEmployee();
                Session["deleted_empNo"] = null;
                Session["delete_empNo_error"] = null;
                Session["invalid_pw_error"] = null;

                txtStatus.Text = string.Empty;
                txtStatus.Text = "* Total Employee Count : " + gvMain.Rows.Count.ToString();
                lblQuery.Text = EPayrollSession.QueryCode.Trim();
            }
        }

        /// <summary>
        /// Mode "0" has no query, so Load is disabled for it. The date controls follow the same
        /// rule as in Page_Load, and the grid is filled only when Load is clicked.
        /// </summary>
        protected void ddlPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlPeriod.SelectedValue == "0") btnLoad.Enabled = false;
            else btnLoad.Enabled = true;

            if (ddlPeriod.SelectedValue != "2")
            {
                lblLastPaymentDate.Visible = false;
                lblvalidate.Visible = false;
                txtStartDate.Visible = false;
            }
            else
            {
                lblLastPaymentDate.Visible = true;
                lblvalidate.Visible = true;
                txtStartDate.Visible = true;
            }

            gvMain.DataBind();
        }
    }
}
