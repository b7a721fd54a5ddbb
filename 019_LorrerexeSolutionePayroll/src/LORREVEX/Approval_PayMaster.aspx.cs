/*
 * Code-behind for an approval screen over audit records. On first load it fills the employee and
 * department range lists, the status filter and the date range, then binds gvMaster from
 * AuditBALClient.GetAuditHeader. The Save, Approve, Disapprove and Exclusion handlers read the
 * grid rows' controls into Audit objects, send them in one UpdateAuditDetailsLORREVEX call and
 * rebind the grid. The Page query-string value, kept in _page, sets the default status and which
 * action buttons show. GetDetailsAudit is a static page method that returns one record's detail
 * rows as XML, with a link added per row. The query and access token are rebuilt at the start of
 * every request, before anything uses them.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Controls;
using System.Data.OleDb;
using CrystalDecisions.Shared;
using Lorrerex.eSolution.ePayroll.Core;
using AjaxControlToolkit;
using System.Web.Services;
using Lorrerex.eSolution.ePayroll.AuditService;
using Lorrerex.eSolution.ePayroll.CodeService;
using System.ServiceModel;
using RestSharp;
using Aspose.Cells;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class Approval_PayMaster: EPayrollBasePage
    {
        #region ============================= Global Variables ============================

        /// <summary>
        /// Shared service client for the Save, Approve, Disapprove and Exclusion handlers;
        /// BindGridMaster and GetDetailsAudit create their own clients.
        /// </summary>
        AuditBALClient auditBAL = new AuditBALClient();
        /// <summary>
        /// Rows sent in one update call; each handler replaces it with a new list before filling
        /// it, so nothing carries over between clicks.
        /// </summary>
        List<Audit> listobj = new List<Audit>();

        /// <summary>
        /// First comma-separated part of the Page query-string value, URL-decoded; it stays empty
        /// when the parameter is absent, which leads to the else branches below.
        /// </summary>
        string _page = string.Empty;

        #endregion ============================= Global Variables ============================

        #region ============================= Method =============================

        protected void Page_Load(object sender, EventArgs e)
        {
            // Fetched on every request, postbacks included, because the bind methods below pass it
            // to their service calls.
            accesstoken = GetAccessToken();

            query = new Query();
            // The wage-hiding clause is appended to the session filter text, and BindGridMaster
            // copies the combined text into its query.
            query.XQuery = EPayrollSession.XQuery + ReportEngine.HideWage();
            query.UQuery = ReportEngine.UQuery();
            query.Period = LoginSession.Period;

            // For example Page=PM,1 leaves _page as "PM".
            if (Request.QueryString["Page"] != null)
            {
                string[] arrRequest = Request.QueryString["Page"].ToString().Trim().Split(',');
                _page = Server.UrlDecode(arrRequest[0]);
            }
            

            if (!Page.IsPostBack)
            {
                // Both lists must be filled before BindGridMaster, which reads their selected
                // values as the query range.
                BindEmployee();
                BindDepartment();

                // PM users start on status D and everyone else on P, the status that Approve and
                // Disapprove accept.
                if (_page == "PM") ddlStatus.SelectedValue = "D"; else ddlStatus.SelectedValue = "P";
                // Sets the action buttons from the user's edit right; BindGridMaster below then
                // sets the same buttons from the row count, replacing these values.
                UserAccess();

                // Empty boxes default to the whole login month as day/month/year text; for April,
                // DaysInMonth returns 30, so the range ends on day 30.
                if (txtDateFrom.Text == "") txtDateFrom.Text = "01/" + LoginSession.Month.ToString() + "/" + LoginSession.Year.ToString();
                if (txtDateTo.Text == "") txtDateTo.Text = DateTime.DaysInMonth(LoginSession.Year.ToInt(), LoginSession.Month.ToInt()).ToString() + "/" + LoginSession.Month.ToString() + "/" + LoginSession.Year.ToString();

                BindGridMaster();
            }

            // Call Jquery Confirm Delete Dialog
            JqueryConfirmDialog(85);

            //For PM role user no need self approved PayMaster
            if (_page == "PM")
            {
                // This block runs on every request, so it overrides the visibility left by the
                // markup or by an earlier request.
                btnApproved.Visible = false;
                btnDisApproved.Visible = false;
                btnExclusion.Visible = false;
            }
                //BC role cannot show exclude button
            else if (_page == "RGM" || _page == "BC" || _page == "BM")
            {
                // On these three pages only group ADM keeps the Exclusion button; Approve and
                // Disapprove visibility is not changed here.
                if (EPayrollSession.sGroupId != "ADM") btnExclusion.Visible = false; else btnExclusion.Visible = true;
            }
            else
            {
                // Any other or missing Page value shows all three action buttons.
                btnApproved.Visible = true;
                btnDisApproved.Visible = true;
                btnExclusion.Visible = true;
            }            
        }

        /// <summary>
        /// Static so the static GetDetailsAudit method can use it; it copies the server, company,
        /// user and option settings from the session into the object that every audit service call
        /// takes.
        /// </summary>
        protected static AccessTokenDB GetTokenDB()
        {
            AccessTokenDB accessTokenDB = new AccessTokenDB();

            accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            accessTokenDB.CompanyKey = LoginSession.Company;
            accessTokenDB.User = EPayrollSession.Empno;
            accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            accessTokenDB.Customize_Company = EPayrollSession.Customize_Company;
            accessTokenDB.Country = EPayrollSession.Country;
            accessTokenDB.IsLargeEmpCount = EPayrollSession.IsLargeEmpCount;
            accessTokenDB.IsTimesSolution = EPayrollSession.IsTimesSolution;

            return accessTokenDB;
        }

        /// <summary>
        /// Filters the user-access table cached in the session token to rows with PARENT_ID 650000.
        /// Each row overwrites the enabled state of the four buttons, so the last matching row
        /// decides: F disables them and any other value enables them. With no token or no matching
        /// rows, the buttons keep their current state.
        /// </summary>
        private void UserAccess()
        {
            DataTable dt;
            string sNodeID = string.Empty;
            string sViewRight = string.Empty;
            string sEditRight = string.Empty;

            if (Session["EPayrollToken"] != null)
            {
                dt = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;

                DataView dv = new DataView(dt);
                dv.RowFilter = "PARENT_ID = '650000'";

                if (dv != null && dv.Count > 0)
                {
                    for (int i = 0; i < dv.Count; i++)
                    {
                        sNodeID = dv[i]["NODE_ID"].ToString();
                        sViewRight = dv[i]["ALLOW_VIEW"].ToString();
                        sEditRight = dv[i]["ALLOW_EDIT"].ToString();

                        if (sEditRight == "F")
                        {
                            btnSave.Enabled = false;
                            btnApproved.Enabled = false;
                            btnDisApproved.Enabled = false;
                            btnExclusion.Enabled = false;
                        }
                        else
                        {
                            btnSave.Enabled = true;
                            btnApproved.Enabled = true;
                            btnDisApproved.Enabled = true;
                            btnExclusion.Enabled = true;
                        }
                    }
                }
            }
        }

        private void BindEmployee()
        {
            EmpServService.EmpServBALClient empservBAL = new EmpServService.EmpServBALClient();
            // Replaces the UQuery set in Page_Load with one that maps EMPLOYEE.COMPANYCODE to
            // EMPSERV.COMPANY for this employee lookup.
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            query.Page = _page;

            DataTable dt = new DataTable();
            dt = empservBAL.LoadEmployeeForDropdownList(query, accesstoken).ToTable();

            if (dt.Rows.Count > 0)
            {
                DataColumn column = dt.Columns.Add("DESC_CODE");

                // DESC_CODE is a computed column. With first column X and second column Y,
                // sequence 1 shows "Y [X]", sequence 2 shows "Y", and any other value shows "X
                // [Y]".
                if (EPayrollSession.EmployeeDisplaySequence == "1") column.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                else if (EPayrollSession.EmployeeDisplaySequence == "2") column.Expression = dt.Columns[1].ColumnName;
                else column.Expression = dt.Columns[0].ColumnName + "+' ['+" + dt.Columns[1].ColumnName + "+']'";

                // Binding to a DataTable uses its DefaultView, so this sort on the first column
                // orders both lists.
                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";

                // Both lists are bound to one table, so their indexes match between From and To.
                ddlFromEmployee.DataSource = dt;
                ddlFromEmployee.DataTextField = "DESC_CODE";
                ddlFromEmployee.DataValueField = "NO";
                ddlFromEmployee.DataBind();

                ddlToEmployee.DataSource = dt;
                ddlToEmployee.DataTextField = "DESC_CODE";
                ddlToEmployee.DataValueField = "NO";
                ddlToEmployee.DataBind();
            }
            else
            {
                // With no employees, a blank item is added so each list still has an item and the
                // query sends empty values.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }

            // Selecting the first and last items makes the default range cover every listed
            // employee.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
        }

        /// <summary>
        /// Fills both department lists from active codes of category DEP; unlike BindEmployee there
        /// is no blank fallback, so with no rows the lists are left as they were.
        /// </summary>
        private void BindDepartment()
        {
            Code oCode = new Code();
            oCode.Category.Code = "DEP";
            oCode.IsActive = 1;

            CodeBALClient codeBal = new CodeBALClient();
            // Only the first table of the returned set is used.
            DataTable dt = codeBal.LoadCodeandDescriptionbyCategoryandIsActive(oCode, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                DataColumn column = dt.Columns.Add("DESC_CODE");
                // Each item shows the second column followed by the first column in brackets.
                column.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";

                ddlDeptFrom.DataSource = dt;
                ddlDeptFrom.DataBind();
                column.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";
                ddlDeptTo.DataSource = dt;
                ddlDeptTo.DataBind();

                // Selecting the first and last items makes the default department range cover
                // every listed department.
                ddlDeptFrom.SelectedIndex = 0;
                ddlDeptTo.SelectedIndex = ddlDeptTo.Items.Count - 1;
            }
        }

        /// <summary>
        /// Builds the department range from the two lists' indexes, which relies on both lists
        /// holding the same items in the same order; values are joined by the text ','. For
        /// example, From at index 1 with value A, index 2 holding B and To at index 3 with value C
        /// give A','B','C, while equal indexes give just A.
        /// </summary>
        private string GetDEPTList()
        {
            string sDeptList = string.Empty;

            if (ddlDeptFrom.SelectedIndex > ddlDeptTo.SelectedIndex)
            {
                // A reversed range shows a warning and returns an empty string, which
                // BindGridMaster still sends with its query.
                MsgBoxPayroll(Page, MessageIcon.Warning, "Department From can not over Department To.", false);
                return sDeptList;
            }
            else
            {
                for (int d = ddlDeptFrom.SelectedIndex; d <= ddlDeptTo.SelectedIndex; d++)
                {
                    // Values for the middle indexes are read from the From list.
                    if (ddlDeptFrom.SelectedIndex == d) sDeptList = sDeptList + ddlDeptFrom.SelectedValue;
                    else if (ddlDeptTo.SelectedIndex == d) sDeptList = sDeptList + "','" + ddlDeptTo.SelectedValue;
                    else if (d < ddlDeptTo.SelectedIndex) sDeptList = sDeptList + "','" + ddlDeptFrom.Items[d].Value;
                }
            }
            return sDeptList;
        }

        /// <summary>
        /// Rebuilds the header grid from the current filter controls; it runs on first load, on
        /// Query, and after each update so the grid shows the saved statuses.
        /// </summary>
        protected void BindGridMaster()
        {
            // A local client, separate from the auditBAL field.
            AuditBALClient auditBAL = new AuditBALClient();
            AuditMainHeader obj = new AuditMainHeader();
            obj.ReportUtil.EmpFrom = ddlFromEmployee.SelectedValue;
            obj.ReportUtil.EmpTo = ddlToEmployee.SelectedValue;
            obj.ReportUtil.DEPFROMTO = GetDEPTList();
            obj.ReportUtil.PeriodFrom = LoginSession.Period;
            obj.ReportUtil.startDate = txtDateFrom.Text.ToDateTime();
            obj.ReportUtil.endDate = txtDateTo.Text.ToDateTime();
            obj.ReportUtil.Status = ddlStatus.SelectedValue;
            // query.XQuery is set in Page_Load on the same request, so this method must run after
            // Page_Load.
            obj.XQuery = query.XQuery.ToString().Trim();
            // Uses a different company-column mapping from the one BindEmployee uses.
            obj.UQuery = ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANYCODE", "EMPLOYEE.COMPANY_CODE" } });
            obj.Page = _page;

            AccessTokenDB accessTokenDB = GetTokenDB();

            DataSet dsHeader = auditBAL.GetAuditHeader(accessTokenDB, obj);
            gvMaster.DataSource = dsHeader;
            gvMaster.DataBind();

            // With no rows every action button, Cancel included, is disabled; otherwise all are
            // enabled, replacing what UserAccess set.
            if (gvMaster.Rows.Count == 0)
            {
                btnSave.Enabled = false;
                btnApproved.Enabled = false;
                btnDisApproved.Enabled = false;
                btnExclusion.Enabled = false;
                btnCancel.Enabled = false;
            }
            else
            {
                btnSave.Enabled = true;
                btnApproved.Enabled = true;
                btnDisApproved.Enabled = true;
                btnExclusion.Enabled = true;
                btnCancel.Enabled = true;
            }
        }

        #region Web Method

        /// <summary>
        /// Static page method called from client script with a dictionary holding ID, strEmpNo and
        /// strDate. A missing key throws KeyNotFoundException, and a non-numeric ID makes
        /// Convert.ToInt32 throw.
        /// </summary>
        [WebMethod]
        public static string GetDetailsAudit(Dictionary<string, object> param)
        {
            int sID = Convert.ToInt32(param["ID"]);
            string strEmpNo = param["strEmpNo"].ToString().Trim();

            AuditBALClient auditBAL = new AuditBALClient();
            AuditMainHeader obj = new AuditMainHeader();

            AccessTokenDB accessTokenDB = GetTokenDB();

            obj.ID = sID;
            obj.EMP_NO = strEmpNo;
            obj.DATECREATED = param["strDate"].ToDateTime();

            // Only the first table of the returned set is rewritten, but the whole set is
            // returned.
            DataSet ds = auditBAL.GetAuditDetail(accessTokenDB, obj);
            DataTable dtDetail = ds.Tables[0];

            if (dtDetail != null && dtDetail.Rows.Count > 0)
            {
                for (int i = 0; i < dtDetail.Rows.Count; i++)
                {
                    // TYPE is compared lower-cased and trimmed, so "Bank " and "BANK" both match.
                    string type = dtDetail.Rows[i]["TYPE"].ToString().ToLower().Trim();
                    // The employee number is lower-cased before it goes into the link's query
                    // string.
                    string empno = dtDetail.Rows[i]["EMP_NO"].ToString().ToLower().Trim();

                    // Each TYPE maps to the page that shows that kind of change, and several
                    // career-related types share one page. A type not listed leaves DETAIL as the
                    // service returned it.
                    if (type == "detail")
                        dtDetail.Rows[i]["DETAIL"] = "<a href='../PayrollSetup/N_EMSDetails.aspx?approval_emp_no=" + empno + "'>Details</a>";
                    else if (type == "career" || type == "promotion" || type == "demotion" || type == "redesignation"
                        || type == "conversion" || type == "transfer" || type == "bonus due" || type == "annual increment")
                        dtDetail.Rows[i]["DETAIL"] = "<a href='N_Career_LORREVEX.aspx?approval_emp_no=" + empno + "'>Details</a>";
                    else if (type == "bank")
                        dtDetail.Rows[i]["DETAIL"] = "<a href='../PayrollSetup/N_EMSBank.aspx?approval_emp_no=" + empno + "'>Details</a>";
                    else if (type == "employment")
                        dtDetail.Rows[i]["DETAIL"] = "<a href='../PayrollSetup/N_EMSEmployment.aspx?approval_emp_no=" + empno + "'>Details</a>";
                    else if (type == "address")
                        dtDetail.Rows[i]["DETAIL"] = "<a href='../PayrollSetup/N_AddressNew.aspx?approval_emp_no=" + empno + "'>Details</a>";
                    else if (type == "leavebenefit")
                        dtDetail.Rows[i]["DETAIL"] = "<a href='../PayrollSetup/N_EMSLeaveBenefit.aspx?approval_emp_no=" + empno + "'>Details</a>";
                    else if (type == "calendar")
                        dtDetail.Rows[i]["DETAIL"] = "<a href='../PayrollSetup/N_EMSCalendar.aspx?approval_emp_no=" + empno + "'>Details</a>";
                    else if (type == "misc")
                        dtDetail.Rows[i]["DETAIL"] = "<a href='../PayrollSetup/N_EMSMisc.aspx?approval_emp_no=" + empno + "'>Details</a>";
                    else if (type == "freefield")
                        dtDetail.Rows[i]["DETAIL"] = "<a href='../PayrollSetup/N_EMSFreeField.aspx?approval_emp_no=" + empno + "'>Details</a>";
                    else if (type == "exitrecord")
                        dtDetail.Rows[i]["DETAIL"] = "<a href='../PayrollSetup/N_EMSExitRecord.aspx?approval_emp_no=" + empno + "'>Details</a>";
                    else if (type == "epayroll")
                        dtDetail.Rows[i]["DETAIL"] = "<a href='../PayrollSetup/N_E_Payroll.aspx?approval_emp_no=" + empno + "'>Details</a>";
                    else if (type == "statutory")
                        dtDetail.Rows[i]["DETAIL"] = "<a href='../PayrollSetup/N_PayrollStatutoryReq.aspx?approval_emp_no=" + empno + "'>Details</a>";
                    else if (type == "allowance")
                        dtDetail.Rows[i]["DETAIL"] = "<a href='../PayrollSetup/N_PayrollAllowanceDeduction.aspx?approval_emp_no=" + empno + "'>Details</a>";
                    else if (type == "stoppayment")
                        dtDetail.Rows[i]["DETAIL"] = "<a href='../PayrollSetup/N_PayrollNoticePeriod.aspx?approval_emp_no=" + empno + "'>Details</a>";
                }
            }

            // Marks the rewritten rows as unchanged before serialising.
            dtDetail.AcceptChanges();

            // GetXml writes the data as XML without a schema.
            return ds.GetXml();
        }
        #endregion

        #endregion ============================= Method =============================

        #region ============================= Event ============================

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            BindGridMaster();
        }

        /// <summary>
        /// Saves remarks for every grid row, checked or not, and resends each row's current status,
        /// approver and approval date with Type 1.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            listobj = new List<Audit>();
            try
            {
                Audit obj = new Audit();
                for (int i = 0; i < gvMaster.Rows.Count; i++)
                {
                    obj = new Audit();
                    TextBox txtRemarks = (TextBox)gvMaster.Rows[i].FindControl("txtRemarks");
                    Label lblStatus = (Label)gvMaster.Rows[i].FindControl("lblStatus");
                    Label lblApprovedBy = (Label)gvMaster.Rows[i].FindControl("lblApprovedBy");
                    Label lblApprovedDate = (Label)gvMaster.Rows[i].FindControl("lblApprovedDate");

                    // The ID comes from the grid's DataKeys, so ID must be one of the grid's key
                    // names.
                    obj.RowID = gvMaster.DataKeys[i].Values["ID"].ToString();
                    obj.Remarks = txtRemarks.Text;
                    // The label's date is rewritten in yyyy-MM-dd HH:mm:ss form; rows without one
                    // leave ApprovedDate unset.
                    if (lblApprovedDate.Text != "") obj.ApprovedDate = lblApprovedDate.Text.ToDateTime().ToString("yyyy-MM-dd HH:mm:ss");
                    obj.User.UserID = lblApprovedBy.Text;
                    obj.Status = lblStatus.Text;
                    obj.Type = 1;
                    listobj.Add(obj);
                }

                AccessTokenDB accessTokenDB = GetTokenDB();

                auditBAL.UpdateAuditDetailsLORREVEX(accessTokenDB, listobj);

                MsgBoxPayroll(Page, MessageIcon.Success, "Save Successfully.", false);

                // Rebinds so the grid shows what was stored.
                BindGridMaster();
            }
            catch (Exception e2)
            {
                throw e2;
            }
        }

        /// <summary>
        /// Approves only checked rows in status P, using the session user and Type 2. A checked row
        /// in another status shows a warning, but the loop goes on, so valid rows are still
        /// approved.
        /// </summary>
        protected void btnApproved_Click(object sender, EventArgs e)
        {
            listobj = new List<Audit>();
            Audit obj = new Audit();
            try
            {
                for (int i = 0; i < gvMaster.Rows.Count; i++)
                {
                    obj = new Audit();
                    DateTime sDate = new DateTime();
                    CheckBox cbSelected = (CheckBox)gvMaster.Rows[i].FindControl("cbSelectAll_item");

                    if (cbSelected.Checked)
                    {
                        TextBox txtRemarks = (TextBox)gvMaster.Rows[i].FindControl("txtRemarks");
                        Label lblStatus = (Label)gvMaster.Rows[i].FindControl("lblStatus");

                        if (lblStatus.Text == "P")
                        {
                            // Each approved row gets its own timestamp, taken when the loop
                            // reaches it.
                            sDate = DateTime.Now;

                            obj.RowID = gvMaster.DataKeys[i].Values["ID"].ToString();
                            obj.Remarks = txtRemarks.Text;
                            obj.ApprovedDate = sDate.ToString("yyyy-MM-dd HH:mm:ss");
                            obj.User.UserID = EPayrollSession.sUserId.ToString().Trim();
                            obj.Status = "A";
                            obj.Type = 2;
                            listobj.Add(obj);
                        }
                        else
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, "Please select record with Pending status.", false);
                        }
                    }
                }

                // If no row qualified, a different warning is shown and no service call is made;
                // the grid is rebound either way.
                if (listobj.Count > 0)
                {
                    AccessTokenDB accessTokenDB = GetTokenDB();

                    auditBAL.UpdateAuditDetailsLORREVEX(accessTokenDB, listobj);
                    MsgBoxPayroll(Page, MessageIcon.Success, "Update Successfully.", false);
                }
                else MsgBoxPayroll(Page, MessageIcon.Warning, "Please choose record.", false);

                BindGridMaster();
            }
            catch (Exception ex)
            {
                // Errors from the controls or the service are shown as a warning rather than
                // thrown.
                MsgBoxPayroll(Page, MessageIcon.Warning, ex.Message.ToString().Trim(), false);
            }
        }

        /// <summary>
        /// Marks checked rows in status P as D with Type 3, keeping each row's approver label value
        /// and sending no approval date.
        /// </summary>
        protected void btnDisapproved_Click(object sender, EventArgs e)
        {
            listobj = new List<Audit>();
            Audit obj = new Audit();
            try
            {
                for (int i = 0; i < gvMaster.Rows.Count; i++)
                {
                    obj = new Audit();

                    CheckBox cbSelected = (CheckBox)gvMaster.Rows[i].FindControl("cbSelectAll_item");

                    if (cbSelected.Checked)
                    {
                        TextBox txtRemarks = (TextBox)gvMaster.Rows[i].FindControl("txtRemarks");
                        Label lblApprovedBy = (Label)gvMaster.Rows[i].FindControl("lblApprovedBy");
                        Label lblApprovedDate = (Label)gvMaster.Rows[i].FindControl("lblApprovedDate");
                        Label lblStatus = (Label)gvMaster.Rows[i].FindControl("lblStatus");

                        if (lblStatus.Text == "P")
                        {

                            obj.RowID = gvMaster.DataKeys[i].Values["ID"].ToString();
                            obj.Remarks = txtRemarks.Text;
                            obj.User.UserID = lblApprovedBy.Text;
                            obj.Status = "D";
                            obj.Type = 3;
                            listobj.Add(obj);
                        }
                        else
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, "Please select record with Pending status.", false);
                        }
                    }
                }

                if (listobj.Count > 0)
                {
                    AccessTokenDB accessTokenDB = GetTokenDB();

                    auditBAL.UpdateAuditDetailsLORREVEX(accessTokenDB, listobj);

                    MsgBoxPayroll(Page, MessageIcon.Success, "Update Successfully.", false);
                }
                else MsgBoxPayroll(Page, MessageIcon.Warning, "Please choose record.", false);

                BindGridMaster();
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, ex.Message.ToString().Trim(), false);
            }
        }

        /// <summary>
        /// Marks checked rows in status P or D as E, with the same Type 3 as disapproval, so rows
        /// already disapproved can still be excluded.
        /// </summary>
        protected void btnExclusion_Click(object sender, EventArgs e)
        {
            listobj = new List<Audit>();
            Audit obj = new Audit();
            try
            {
                for (int i = 0; i < gvMaster.Rows.Count; i++)
                {
                    obj = new Audit();

                    CheckBox cbSelected = (CheckBox)gvMaster.Rows[i].FindControl("cbSelectAll_item");

                    if (cbSelected.Checked)
                    {
                        TextBox txtRemarks = (TextBox)gvMaster.Rows[i].FindControl("txtRemarks");
                        Label lblApprovedBy = (Label)gvMaster.Rows[i].FindControl("lblApprovedBy");
                        Label lblApprovedDate = (Label)gvMaster.Rows[i].FindControl("lblApprovedDate");
                        Label lblStatus = (Label)gvMaster.Rows[i].FindControl("lblStatus");

                        if (lblStatus.Text == "P" || lblStatus.Text == "D")
                        {
                            obj.RowID = gvMaster.DataKeys[i].Values["ID"].ToString();
                            obj.Remarks = txtRemarks.Text;
                            obj.User.UserID = lblApprovedBy.Text;
                            obj.Status = "E";
                            obj.Type = 3;
                            listobj.Add(obj);
                        }
                        else
                        {
                            MsgBoxPayroll(Page, MessageIcon.Warning, "Please select record with Pending/ Disapproved status.", false);
                        }
                    }
                }

                if (listobj.Count > 0)
                {
                    AccessTokenDB accessTokenDB = GetTokenDB();

                    auditBAL.UpdateAuditDetailsLORREVEX(accessTokenDB, listobj);
                    
                    MsgBoxPayroll(Page, MessageIcon.Success, "Update Successfully.", false);
                }
                else MsgBoxPayroll(Page, MessageIcon.Warning, "Please choose record.", false);

                BindGridMaster();
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, ex.Message.ToString().Trim(), false);
            }
        }

        #endregion ============================= Event ============================
    }
}
