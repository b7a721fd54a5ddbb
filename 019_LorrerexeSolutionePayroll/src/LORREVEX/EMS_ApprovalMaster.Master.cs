/*
 * Drives an approval screen for audit records of employee changes. The screen filters rows by
 * employee range, department range, date range and status, lists them in a grid, and posts status
 * changes back through AuditBALClient. Page_Load rebuilds the access token and query on every
 * request. The filter lists, default dates and button permissions are set up only on the first
 * request, and GridViewBind then fills the grid. The Save handler sends every grid row with its
 * remarks as type 1 entries. The approve, disapprove and exclusion handlers send only the checked
 * rows with status "A", "D" or "E" as type 2, then rebind the grid. MsgBoxPayroll and
 * JqueryConfirmDialog emit jQuery UI dialog scripts through ScriptManager so that results reach
 * the user as modal messages.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.AuditService;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.EmpServService;
using Lorrerex.eSolution.ePayroll.CodeService;
namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class EMS_ApprovalMaster : System.Web.UI.MasterPage
    {
        /// <summary>
        /// Shared client that the save and status handlers use to post entries; GridViewBind
        /// creates its own local client instead of using this one.
        /// </summary>
        AuditBALClient auditBAL = new AuditBALClient();
        /// <summary>
        /// Entries collected by the most recent button handler; each handler replaces it with a new
        /// list before filling it, so nothing carries over between postbacks.
        /// </summary>
        private List<ReportUtility> listobj = new List<ReportUtility>();
        /// <summary>
        /// Rebuilt in Page_Load on every request, postbacks included, and passed to every service
        /// call here; it is not kept in view state, so handlers rely on Page_Load having run first.
        /// </summary>
        Query query;
        /// <summary>
        /// Built from session values at the start of each Page_Load and passed with every service
        /// call in this class.
        /// </summary>
        AccessToken accesstoken;

        #region Controls
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel upMapping;
        protected HtmlGenericControl divMaster;
        protected Button btnSave;
        protected Button btnCancel;
        protected Label lblTotalCount;

        protected Label lblDateFrom;
        protected TextBox txtDateFrom;
        protected Label lblDateTo;
        protected TextBox txtDateTo;
        protected Label lblStatus;
        protected DropDownList ddlStatus;
        protected Label lblFromEmp;
        protected DropDownList ddlFromEmployee;
        protected HtmlInputButton btnFromEmployee;
        protected Label lblToEmp;
        protected DropDownList ddlToEmployee;
        protected HtmlInputButton btnToEmployee;
        protected Label lblDeptFrom;
        protected DropDownList ddlDeptFrom;
        protected Label lblDeptTo;
        protected DropDownList ddlDeptTo;
        protected Button btnQuery;
        protected CheckBox cbSelectAll;
        /// <summary>
        /// Handlers find row controls by ID through FindControl: cbSelectAll_item, lblEmpNo,
        /// lblDate, lblStatus and txtRemarks; the header row holds cbSelectAll.
        /// </summary>
        protected GridView gvApproval;

        protected ContentPlaceHolder cpApproval;
        protected HtmlGenericControl lblActionButton;
        protected Button btnApproved;
        protected Button btnDisApproved;
        protected Button btnExclusion;
        #endregion Controls

        /// <summary>
        /// Per-request state comes first because the binding methods below read query and
        /// accesstoken; on postbacks the filter controls keep their view-state values and only the
        /// token, query and confirm script are rebuilt.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            Code code = new Code();
            query = new Query();
            // The fragment returned by ReportEngine.HideWage() is appended to the session XQuery,
            // so every query from this page carries it.
            query.XQuery = EPayrollSession.XQuery + ePayroll.Adapters.ReportEngine.HideWage();
            // UQuery is built from a single pairing of EMPLOYEE.COMPANYCODE with EMPSERV.COMPANY.
            query.UQuery = ePayroll.Adapters.ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            query.Period = LoginSession.Period;

            if (!this.Page.IsPostBack)
            {
                BindEmployee();
                // Departments are requested by category "DEP" with IsActive set to 1.
                code.Category.Code = "DEP";
                code.IsActive = 1;
                BindDepartment(code);
                // The first bind passes "P" as the status filter, because GridViewBind reads
                // ddlStatus.SelectedValue.
                ddlStatus.SelectedValue = "P";
                // Runs only on first load; the Enabled values it sets are set after view-state
                // tracking starts, so they persist across postbacks.
                UserAccess();

                // Defaults the range to the session month in day/month/year order, with month and
                // year inserted as their ToString() text; a date already typed is kept.
                if (txtDateFrom.Text == "")
                    txtDateFrom.Text = "01/" + LoginSession.Month.ToString() + "/" + LoginSession.Year.ToString();
                // DaysInMonth covers leap years, so February 2024 gives day 29 and February 2023
                // gives day 28.
                if (txtDateTo.Text == "")
                    txtDateTo.Text = DateTime.DaysInMonth(LoginSession.Year.ToInt(), LoginSession.Month.ToInt()).ToString() + "/" + LoginSession.Month.ToString() + "/" + LoginSession.Year.ToString();
                GridViewBind(ddlStatus.SelectedValue);
            }
            // Called on every request, not only the first, so the confirm function is registered
            // again on each render of the page.
            JqueryConfirmDialog();
        }

        #region Common
        /// <summary>
        /// Emits the client function myConfirm(dialogText, okFunc, cancelFunc, dialogTitle,
        /// dialogwidth, appendHtml), which opens a modal jQuery UI dialog; the fixed key
        /// "key_confirm" means repeated registration in one request yields one script block.
        /// </summary>
        public void JqueryConfirmDialog()
        {

            string imgClass = "helpImg";
            System.Text.StringBuilder strImg = new System.Text.StringBuilder();
            strImg.Append("function myConfirm(dialogText, okFunc, cancelFunc, dialogTitle, dialogwidth, appendHtml) {");
            // A width of 0, empty or null falls back to 350 px; the same value also caps the inner
            // div through max-width.
            strImg.Append("if (dialogwidth == 0 || dialogwidth == '' || dialogwidth == null) dialogwidth = 350;");
            strImg.Append("$('<div style=\\'padding: 10px; max-width:' + dialogwidth + 'px; word-wrap: break-word;\\'>");
            strImg.Append("<span style =\"float: left; margin:0 10px 0 0; width:50px; height:50px;\" class= \"" + imgClass + "\"></span><span style=\"position:absolute; margin-top:10px !important;\">' + dialogText + '</span></div>').dialog({");
            strImg.Append("draggable: false,");
            strImg.Append("modal: true,");
            strImg.Append("resizable: false,");
            strImg.Append("width: dialogwidth,");
            strImg.Append("title: dialogTitle || 'Confirm',");
            strImg.Append("minHeight: 85,");
            // On open the dialog wrapper moves into the first form, so any inputs it holds are
            // submitted with that form; the content is then set to appendHtml, and when appendHtml
            // is undefined jQuery's html() acts as a getter and the icon and text spans stay.
            strImg.Append("open: function(event, ui){$(this).parent().appendTo($(\"form:first\")); $('body').css('overflow','auto');$('.ui-widget-overlay').css('width','100%');   $(this).html(appendHtml); },");
            strImg.Append("close: function(){$('body').css('overflow','auto'); }, ");
            strImg.Append("buttons: {");
            strImg.Append("OK: function () {");
            // OK calls okFunc first, and a return of exactly false keeps the dialog open, which
            // lets the caller validate before it closes.
            strImg.Append("if (typeof (okFunc) == 'function') { var isvalid = okFunc(); if (isvalid == false) return false; }");
            strImg.Append("$(this).dialog('destroy');");
            strImg.Append("},");
            strImg.Append("Cancel: function () {");
            // cancelFunc is deferred by 50 ms through setTimeout, so it runs after the destroy on
            // the next line has completed.
            strImg.Append("if (typeof (cancelFunc) == 'function') { setTimeout(cancelFunc, 50); $('body').css('overflow','auto'); }");
            strImg.Append("$(this).dialog('destroy');");
            strImg.Append("}");
            strImg.Append("}");
            strImg.Append("});");
            strImg.Append("}");
            // The final true makes ScriptManager wrap the text in script tags.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "key_confirm", strImg.ToString(), true);

        }

        /// <summary>
        /// Builds a document-ready script that opens a modal jQuery UI dialog; its title and icon
        /// CSS class come from IconType, and it is registered on the given page.
        /// </summary>
        public void MsgBoxPayroll(Page page, MessageIcon IconType, string CustomMessage)
        {
            string imgClass = "";
            string Msgtitle = string.Empty;
            switch (IconType)
            {
                case MessageIcon.Info:
                    Msgtitle = "Info";
                    imgClass = "infoImg";
                    break;
                case MessageIcon.Error:
                    Msgtitle = "Error";
                    imgClass = "errorImg";
                    break;
                case MessageIcon.Success:
                    Msgtitle = "Success";
                    imgClass = "successImg";
                    break;
                case MessageIcon.Warning:
                    Msgtitle = "Warning";
                    imgClass = "warningImg";
                    break;
            }

            // CRLF, a lone CR or a lone LF each become <br>, and single quotes are escaped because
            // the text sits inside a single-quoted JavaScript string; for example "Line1\r\nIt's"
            // becomes "Line1<br>It\'s".
            CustomMessage = System.Text.RegularExpressions.Regex.Replace(CustomMessage, @"\r\n?|\n", "<br>");
            CustomMessage = CustomMessage.Replace("'", @"\'");

            //the string to register that would hold our alert statement
            String cstext = "$(document).ready(function() {\r\n" +
                " $('<div style=\"padding-top:10px !important; padding-left:10px !important;\" ID=\"" + System.Guid.NewGuid().ToString().Replace('-', '_') + "\"></div>').dialog({\r\n" +
                " autoOpen: true,";
            // Error dialogs get a minimum width of 480 and all other types get 400.
            if (Msgtitle == "Error")
            {
                cstext += "\r\n" +
                " minWidth: 480,";
            }
            else
            {
                cstext += "\r\n" +
                " minWidth: 400,";
            }

            cstext += "\r\n" +
                " show: 'fade',\r\n" +
                " hide: 'fade',\r\n" +
                " resizable: false,\r\n" +
                " open: function(event, ui){$('body').css('overflow','auto');$(this).dialog('option', 'title', '" + @Msgtitle + "');\r\n" +
                " $('.ui-widget-overlay').css('width','100%');\r\n" +
                " $(this).append('<span style =\"float: left; margin:0 10px 0 0; width:50px; height:50px;\" class= \"" + imgClass + "\"></span>');\r\n" +

                " $(this).append('<span style=\"position:none; margin-top:5px !important;\">" + CustomMessage + "</span>');\r\n" +
                " },\r\n" +
                " close: function(event, ui){$('body').css('overflow','auto'); },\r\n" +
                " modal: true,buttons: {\"OK\": function () {$(this).dialog(\"close\"); return false;}} });});";

            // The key ends with the title, and ScriptManager ignores a second block with the same
            // type and key; so within one response only the first message of each icon type is
            // shown.
            ScriptManager.RegisterClientScriptBlock(page, this.GetType(), "epayroll_new_message_box_with_Icon_" + Msgtitle, cstext, true);
        }

        /// <summary>
        /// Reads the user's access rows from the session token and keeps only those with PARENT_ID
        /// '650000'. For each row, ALLOW_EDIT "F" disables buttons and any other value enables
        /// them. Node "653100" sets only Save, node "653500" sets only Exclusion, and any other
        /// child node sets Save, Approve and Disapprove together. Rows are applied in view order,
        /// so a later row overwrites an earlier one: a "653100" row with "T" followed by another
        /// node with "F" leaves Save disabled. With no token or no matching rows, the buttons keep
        /// their markup state.
        /// </summary>
        private void UserAccess()
        {
            DataTable dtAccess;
            string strnode = string.Empty;
            string strallowEdit = string.Empty;
            string straccess = string.Empty;

            if (Session["EPayrollToken"] != null)
            {
                dtAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dvUserAccess = new DataView(dtAccess);
                dvUserAccess.RowFilter = "PARENT_ID = '650000'";
                if (dvUserAccess != null && dvUserAccess.Count > 0)
                {
                    for (int i = 0; i < dvUserAccess.Count; i++)
                    {


                        // Values are compared as exact strings, so "F" in any other case or with
                        // spaces counts as allowed.
                        strnode = dvUserAccess[i]["NODE_ID"].ToString();
                        strallowEdit = dvUserAccess[i]["ALLOW_EDIT"].ToString();
                        if (strnode == "653100")
                        {
                            if (strallowEdit == "F")
                                btnSave.Enabled = false;
                            else
                                btnSave.Enabled = true;
                        }
                        else if (strnode == "653500")
                        {
                            if (strallowEdit == "F")
                                btnExclusion.Enabled = false;
                            else
                                btnExclusion.Enabled = true;
                        }
                        else
                        {
                            if (strallowEdit == "F")
                            {
                                btnSave.Enabled = false;
                                btnApproved.Enabled = false;
                                btnDisApproved.Enabled = false;
                            }
                            else
                            {
                                btnSave.Enabled = true;
                                btnApproved.Enabled = true;
                                btnDisApproved.Enabled = true;
                            }
                        }
                    }
                }
            }

        }
        #endregion Common

        /// <summary>
        /// Copies the session's server, company, user, encryption, country and feature flags into a
        /// new token; Page_Load calls it before any service call.
        /// </summary>
        protected AccessToken GetAccessToken()
        {
            var accesstoken = new AccessToken();
            accesstoken.SqlServer = EPayrollSession.SqlServerName;
            accesstoken.CompanyKey = LoginSession.Company;
            accesstoken.User.UserID = EPayrollSession.Empno;
            accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;
            accesstoken.Customize_Company = EPayrollSession.Customize_Company;
            accesstoken.Country = EPayrollSession.Country;
            accesstoken.IsLargeEmpCount = EPayrollSession.IsLargeEmpCount;
            accesstoken.IsTimesSolution = EPayrollSession.IsTimesSolution;
            return accesstoken;
        }

        /// <summary>
        /// Snapshot of the current filter controls for BindAuditDetail; value becomes the status
        /// filter and the period comes from the login session.
        /// </summary>
        private ReportUtility GetValue(string value)
        {
            ReportUtility _reportUtility = new ReportUtility();
            _reportUtility.EmpFrom = ddlFromEmployee.SelectedValue;
            _reportUtility.EmpTo = ddlToEmployee.SelectedValue;
            _reportUtility.DepFrom = ddlDeptFrom.SelectedValue;
            _reportUtility.DEPFROMTO = ddlDeptTo.SelectedValue;
            _reportUtility.PeriodFrom = LoginSession.Period;
            // Both date boxes go through the ToDateTime extension, so the text must be in a form
            // it accepts.
            _reportUtility.startDate = txtDateFrom.Text.ToDateTime();
            _reportUtility.endDate = txtDateTo.Text.ToDateTime();
            _reportUtility.Status = value;
            return _reportUtility;
        }

        /// <summary>
        /// Loads the employee list for both range dropdowns; their value field is the NO column.
        /// </summary>
        private void BindEmployee()
        {
            var empBAl = new EmpServBALClient();
            DataTable dtEmployee = new DataTable();
            dtEmployee = empBAl.LoadEmployeeForDropdownList(query, accesstoken).ToTable();

            if (dtEmployee.Rows.Count > 0)
            {
                // DESC_CODE is a computed DataColumn.Expression column. For sequence "1" it is
                // column 1 followed by column 0 in brackets, for "2" it is column 1 alone, and
                // otherwise column 0 followed by column 1 in brackets; with column 0 "E01" and
                // column 1 "ABC", sequence "1" shows "ABC [E01]".
                DataColumn dc = dtEmployee.Columns.Add("DESC_CODE");
                if (EPayrollSession.EmployeeDisplaySequence == "1")
                    dc.Expression = dtEmployee.Columns[1].ColumnName + "+' ['" + "+" + dtEmployee.Columns[0].ColumnName + "+']'";
                else if (EPayrollSession.EmployeeDisplaySequence == "2")
                    dc.Expression = dtEmployee.Columns[1].ColumnName;
                else
                    dc.Expression = dtEmployee.Columns[0].ColumnName + "+' ['" + "+" + dtEmployee.Columns[1].ColumnName + "+']'";
                // Binding a DataTable uses its DefaultView, so both lists appear sorted by the
                // first column.
                dtEmployee.DefaultView.Sort = dtEmployee.Columns[0].ColumnName + " ASC";

                ddlFromEmployee.DataSource = dtEmployee;
                ddlFromEmployee.DataTextField = "DESC_CODE";
                ddlFromEmployee.DataValueField = "NO";
                ddlFromEmployee.DataBind();

                ddlToEmployee.DataSource = dtEmployee;
                ddlToEmployee.DataTextField = "DESC_CODE";
                ddlToEmployee.DataValueField = "NO";
                ddlToEmployee.DataBind();


            }
            else
            {
                // With no employees, each list gets one blank item, so the selection below still
                // has an item to select and the range stays blank.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
            // From defaults to the first item and To to the last one, so the starting range spans
            // the whole sorted list.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
        }


        /// <summary>
        /// Loads the department codes for both range dropdowns and builds DESC_CODE as column 1
        /// followed by column 0 in brackets, sorted by column 1; DataTextField and DataValueField
        /// are not set here.
        /// </summary>
        private void BindDepartment(Code code)
        {
            CodeBALClient codeClient = new CodeBALClient();
            DataTable dt = codeClient.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                DataColumn dc = dt.Columns.Add("DESC_CODE");
                dc.Expression = dt.Columns[1].ColumnName + "+' ['" + "+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddlDeptFrom.DataSource = dt;
                ddlDeptFrom.DataBind();

                dc.Expression = dt.Columns[1].ColumnName + "+' ['" + "+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddlDeptTo.DataSource = dt;
                ddlDeptTo.DataBind();

                // From defaults to the first department and To to the last; when no rows come
                // back, nothing is bound or selected.
                ddlDeptFrom.SelectedIndex = 0;
                ddlDeptTo.SelectedIndex = ddlDeptTo.Items.Count - 1;
            }


        }

        /// <summary>
        /// Fetches audit rows for the current filters and the given status, writes a detail link
        /// into each row, shows the count and binds the grid. ddlStatus is set back to value, so
        /// the list matches what was queried.
        /// </summary>
        private void GridViewBind(string value)
        {
            AuditBALClient auditBAL = new AuditBALClient();
            ReportUtility _reportUtility = new ReportUtility();
            _reportUtility = GetValue(value);

            DataSet ds = auditBAL.BindAuditDetail(accesstoken, query, _reportUtility);
            string str = string.Empty;
            if (ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow item in ds.Tables[0].Rows)
                {
                    // The trimmed Type loses its first 7 characters and the rest chooses the link;
                    // for example, "ABCDEFGEMS-BANK" gives "EMS-BANK". A trimmed Type shorter than
                    // 7 characters makes Substring throw ArgumentOutOfRangeException.
                    str = item["Type"].ToString().Trim().Substring(7, item["Type"].ToString().Trim().Length - 7);
                    // Each match stores a relative URL with approval_emp_no set to the trimmed
                    // EMP_NO. The career link is relative to this folder and the others point
                    // under ../PayrollSetup; an unmatched type keeps whatever Details the service
                    // returned.
                    if (str == "EMS-DETAILS")
                        item["Details"] = "../PayrollSetup/N_EMSDetails.aspx?approval_emp_no=" + item["EMP_NO"].ToString().Trim();
                    else if (str == "EMS-CAREER")
                        item["Details"] = "N_Career_LORREVEX.aspx?approval_emp_no=" + item["EMP_NO"].ToString().Trim();
                    else if (str == "EMS-BANK")
                        item["Details"] = "../PayrollSetup/N_EMSBank.aspx?approval_emp_no=" + item["EMP_NO"].ToString().Trim();
                    else if (str == "EMS-EMPLOYMENT")
                        item["Details"] = "../PayrollSetup/N_EMSEmployment.aspx?approval_emp_no=" + item["EMP_NO"].ToString().Trim();
                    else if (str == "EMS-ADDRESS")
                        item["Details"] = "../PayrollSetup/N_AddressNew.aspx?approval_emp_no=" + item["EMP_NO"].ToString().Trim();
                    else if (str == "LEAVE-BENEFIT")
                        item["Details"] = "../PayrollSetup/N_EMSLeaveBenefit.aspx?approval_emp_no=" + item["EMP_NO"].ToString().Trim();
                    else if (str == "EMS-CALENDAR")
                        item["Details"] = "../PayrollSetup/N_EMSCalendar.aspx?approval_emp_no=" + item["EMP_NO"].ToString().Trim();
                    else if (str == "MISC")
                        item["Details"] = "../PayrollSetup/N_EMSMisc.aspx?approval_emp_no=" + item["EMP_NO"].ToString().Trim();
                    else if (str == "FREE FIELD")
                        item["Details"] = "../PayrollSetup/N_EMSFreeField.aspx?approval_emp_no=" + item["EMP_NO"].ToString().Trim();
                    else if (str == "EXIT RECORD")
                        item["Details"] = "../PayrollSetup/N_EMSExitRecord.aspx?approval_emp_no=" + item["EMP_NO"].ToString().Trim();
                    else if (str == "EPAYROLL")
                        item["Details"] = "../PayrollSetup/N_E_Payroll.aspx?approval_emp_no=" + item["EMP_NO"].ToString().Trim();
                    else if (str == "EMS-STATUTORY")
                        item["Details"] = "../PayrollSetup/N_PayrollStatutoryReq.aspx?approval_emp_no=" + item["EMP_NO"].ToString().Trim();
                    else if (str == "EMP ALLOWANCE")
                        item["Details"] = "../PayrollSetup/N_PayrollAllowanceDeduction.aspx?approval_emp_no=" + item["EMP_NO"].ToString().Trim();
                    else if (str == "STOP PAYMENT")
                        item["Details"] = "../PayrollSetup/N_PayrollNoticePeriod.aspx?approval_emp_no=" + item["EMP_NO"].ToString().Trim();
                }

            }
            // The count is shown even when it is zero, so an empty result still reports "0".
            lblTotalCount.Text = "Total Record(s) Count: " + ds.Tables[0].Rows.Count.ToString();
            gvApproval.DataSource = ds.Tables[0];
            gvApproval.DataBind();
            // Selecting value again keeps the status list consistent with the rows just bound.
            ddlStatus.SelectedValue = value;
        }


        /// <summary>
        /// Gathers every grid row, checked or not, with the status shown in its label and the
        /// remarks typed in it, all as type 1 entries. The whole list is posted in one call. An
        /// exception is rethrown, so a failure surfaces as an error page rather than a dialog.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            listobj = new List<ReportUtility>();
            try
            {
                ReportUtility _reportUtility = new ReportUtility();
                for (int i = 0; i < gvApproval.Rows.Count; i++)
                {
                    _reportUtility = new ReportUtility();
                    DateTime dt;
                    dt = new DateTime();
                    TextBox lblremarks = (TextBox)gvApproval.Rows[i].FindControl("txtRemarks");
                    System.Web.UI.WebControls.Label lblEmpNo = (System.Web.UI.WebControls.Label)gvApproval.Rows[i].FindControl("lblEmpNo");
                    System.Web.UI.WebControls.Label lblDate = (System.Web.UI.WebControls.Label)gvApproval.Rows[i].FindControl("lblDate");
                    System.Web.UI.WebControls.Label lblStatus = (System.Web.UI.WebControls.Label)gvApproval.Rows[i].FindControl("lblStatus");
                    // The label date is parsed and then rewritten as "yyyy-MM-dd HH:mm:ss"; a
                    // label that parses to 5 March 2024 at midnight gives "2024-03-05 00:00:00".
                    dt = lblDate.Text.ToDateTime();
                    _reportUtility.Status = lblStatus.Text;
                    _reportUtility.Remarks = lblremarks.Text;
                    _reportUtility.SValueDate = dt.ToString("yyyy-MM-dd HH:mm:ss");
                    _reportUtility.EmpNo = lblEmpNo.Text;
                    _reportUtility.Type = 1;
                    listobj.Add(_reportUtility);
                }
                // An empty grid still results in a call, with an empty list.
                auditBAL.InsertAuditDetailsLORREVEX(accesstoken, listobj);
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Save Successfully.");
                // Rebinding reloads the rows with the current filters, so the grid shows the saved
                // remarks as the service returns them.
                GridViewBind(ddlStatus.SelectedValue);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Applies the current filter controls and status to a fresh bind.
        /// </summary>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            GridViewBind(ddlStatus.SelectedValue);
        }

        /// <summary>
        /// Drops remarks typed but not saved by reloading the grid from the service; a failure
        /// appears as a warning dialog instead of an error page.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                GridViewBind(ddlStatus.SelectedValue);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, ex.Message);
            }
        }

        /// <summary>
        /// Sends only the checked rows with status "A" and type 2. With no rows checked it warns
        /// "No selection." and makes no call. Errors appear as a warning dialog, and the grid is
        /// rebound in every case because the bind follows the try block.
        /// </summary>
        protected void btnApproved_Click(object sender, EventArgs e)
        {
            listobj = new List<ReportUtility>();
            ReportUtility _reportUtility = new ReportUtility();
            try
            {
                for (int i = 0; i < gvApproval.Rows.Count; i++)
                {
                    _reportUtility = new ReportUtility();
                    DateTime dt;
                    dt = new DateTime();
                    CheckBox chkitemSelected = (CheckBox)gvApproval.Rows[i].FindControl("cbSelectAll_item");

                    if (chkitemSelected.Checked)
                    {
                        System.Web.UI.WebControls.Label lblEmpNo = (System.Web.UI.WebControls.Label)gvApproval.Rows[i].FindControl("lblEmpNo");
                        TextBox lblremarks = (TextBox)gvApproval.Rows[i].FindControl("txtRemarks");
                        System.Web.UI.WebControls.Label lblDate = (System.Web.UI.WebControls.Label)gvApproval.Rows[i].FindControl("lblDate");
                        dt = lblDate.Text.ToDateTime();
                        _reportUtility.SValueDate = dt.ToString("yyyy-MM-dd HH:mm:ss");
                        _reportUtility.EmpNo = lblEmpNo.Text;
                        _reportUtility.Remarks = lblremarks.Text;
                        _reportUtility.Status = "A";
                        _reportUtility.Type = 2;
                        listobj.Add(_reportUtility);
                    }
                }
                if (listobj.Count > 0)
                {
                    auditBAL.InsertAuditDetailsLORREVEX(accesstoken, listobj);
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Update Successfully.");
                }
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "No selection.");
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, ex.Message.ToString().Trim());
            }
            GridViewBind(ddlStatus.SelectedValue);
        }

        /// <summary>
        /// Same as the approve handler except that the status is "D" and exceptions are rethrown,
        /// so after a failure the bind at the end does not run.
        /// </summary>
        protected void btnDisapproved_Click(object sender, EventArgs e)
        {
            listobj = new List<ReportUtility>();
            ReportUtility _reportUtility = new ReportUtility();
            try
            {
                for (int i = 0; i < gvApproval.Rows.Count; i++)
                {
                    _reportUtility = new ReportUtility();
                    DateTime dt;
                    dt = new DateTime();
                    CheckBox chkitemSelected = (CheckBox)gvApproval.Rows[i].FindControl("cbSelectAll_item");


                    if (chkitemSelected.Checked)
                    {
                        System.Web.UI.WebControls.Label lblEmpNo = (System.Web.UI.WebControls.Label)gvApproval.Rows[i].FindControl("lblEmpNo");
                        TextBox lblremarks = (TextBox)gvApproval.Rows[i].FindControl("txtRemarks");
                        System.Web.UI.WebControls.Label lblDate = (System.Web.UI.WebControls.Label)gvApproval.Rows[i].FindControl("lblDate");
                        dt = lblDate.Text.ToDateTime();
                        _reportUtility.SValueDate = dt.ToString("yyyy-MM-dd HH:mm:ss");
                        _reportUtility.EmpNo = lblEmpNo.Text;
                        _reportUtility.Remarks = lblremarks.Text;
                        _reportUtility.Status = "D";
                        _reportUtility.Type = 2;
                        listobj.Add(_reportUtility);
                    }
                }
                if (listobj.Count > 0)
                {
                    auditBAL.InsertAuditDetailsLORREVEX(accesstoken, listobj);
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Update Successfully.");
                }
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "No selection.");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Reached only when the try block completes, so only a successful or empty pass leads
            // to a refreshed grid.
            GridViewBind(ddlStatus.SelectedValue);
        }

        /// <summary>
        /// Same row gathering as the approve handler with status "E"; errors appear as a warning
        /// dialog and the grid is always rebound afterwards.
        /// </summary>
        protected void btnExclusion_Click(object sender, EventArgs e)
        {
            listobj = new List<ReportUtility>();
            ReportUtility _reportUtility = new ReportUtility();
            try
            {
                for (int i = 0; i < gvApproval.Rows.Count; i++)
                {
                    _reportUtility = new ReportUtility();
                    DateTime dt;
                    dt = new DateTime();
                    CheckBox chkitemSelected = (CheckBox)gvApproval.Rows[i].FindControl("cbSelectAll_item");

                    if (chkitemSelected.Checked)
                    {
                        System.Web.UI.WebControls.Label lblEmpNo = (System.Web.UI.WebControls.Label)gvApproval.Rows[i].FindControl("lblEmpNo");
                        TextBox lblremarks = (TextBox)gvApproval.Rows[i].FindControl("txtRemarks");
                        System.Web.UI.WebControls.Label lblDate = (System.Web.UI.WebControls.Label)gvApproval.Rows[i].FindControl("lblDate");
                        dt = lblDate.Text.ToDateTime();
                        _reportUtility.SValueDate = dt.ToString("yyyy-MM-dd HH:mm:ss");
                        _reportUtility.EmpNo = lblEmpNo.Text;
                        _reportUtility.Remarks = lblremarks.Text;
                        _reportUtility.Status = "E";
                        _reportUtility.Type = 2;
                        listobj.Add(_reportUtility);
                    }
                }
                if (listobj.Count > 0)
                {
                    auditBAL.InsertAuditDetailsLORREVEX(accesstoken, listobj);
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Update Successfully.");
                }
                else
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "No selection.");
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, ex.Message.ToString().Trim());
            }
            GridViewBind(ddlStatus.SelectedValue);
        }


        #region Gridview Event
        /// <summary>
        /// Only the header row is handled: its cbSelectAll checkbox gets an onclick that calls the
        /// client-side SelectAll with the checkbox's rendered ClientID.
        /// </summary>
        protected void gvApproval_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.Header)
            {
                CheckBox cbSelectAllItem = (CheckBox)e.Row.FindControl("cbSelectAll");

                cbSelectAllItem.Attributes.Add("onclick", "javascript:SelectAll('" +
                    cbSelectAllItem.ClientID + "')");

            }
        }
        #endregion Gridview Event

        #region Message icon
        /// <summary>
        /// Chooses the dialog title and icon CSS class in MsgBoxPayroll; a value outside these four
        /// leaves both empty.
        /// </summary>
        public enum MessageIcon
        {
            Success,
            Error,
            Info,
            Warning,
        }
        #endregion Message icon


    }
}
