/*
 * Serves an audit-trail report page that turns the user's filter choices into a SQL query over
 * AUDITMAIN and sends the result as an XLSX or PDF file. On the first request it fills the user
 * and employee range lists, the date boxes and a country-dependent option list; on an export click
 * it builds the query, reshapes the rows and renders them through an Excel template. Page_Load
 * runs InitializeData on every request to fill the connection fields that NewConnection later
 * copies into DB, so NewConnection depends on it having run first. The user and employee tables
 * are cached in Session so btnReset_Click can restore the range ends without querying again.
 * Export runs ExportReport, then CreateReport, then LoadData; a null from either of the last two
 * means no file is sent.
 */
#region USING_DIRECTIVES

using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text;
using System.Web.Security;
using System.Web.Caching;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Pdf;
using FlexCel.Render;

using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;

#endregion

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// Summary description for auditReport.
    /// </summary>
    public partial class auditreport_bbc : EPayrollBasePage
    {

        #region Enums

        /// <summary>
        /// Enumerate the file format of report.
        /// </summary>
        public enum ReportFormat
        {
            /// <summary>
            /// Convert report to excel format
            /// </summary>
            Excel = 1,
            /// <summary>
            /// Convert report to pdf format
            /// </summary>
            PDF = 2
        }
        #endregion      

        #region Fields/ Properties
        
        /// <summary>
        /// Connection wrapper created fresh by each NewConnection call and closed by EndConnection;
        /// Refresh and LoadData each use it only between those two calls.
        /// </summary>
        private myDBConnect DB;
        /// <summary>
        /// Holds the wrapper's ActiveConnection, taken right after NewConnection opens it.
        /// </summary>
        private IDbConnection CONNECTIONS;
        /// <summary>
        /// These query fragments, cycle and period are filled by reference through InitializeData
        /// in Page_Load on every request.
        /// </summary>
        private string XQUERY;
        private string UQUERY;
        private string BQUERY;
        private string CYCLE;
        private string PERIOD;
        /// <summary>
        /// Single ITEMS column; Refresh adds one row for SINGAPORE or MALAYSIA and none for any
        /// other country, and the table becomes ddlOption's list.
        /// </summary>
        private DataTable tblOptions;
        /// <summary>
        /// Distinct upper-cased user ids, also stored in Session under TBLUSERS so btnReset_Click
        /// can find the last index without a query.
        /// </summary>
        private DataTable tblUsers;
        /// <summary>
        /// Distinct trimmed, upper-cased employee numbers, also stored in Session under
        /// TBLEMPLOYEES for btnReset_Click.
        /// </summary>
        private DataTable tblEmployees;
        private PayrollRunAdapter Run_Obj;
        /// <summary>
        /// _sUser, _sUserId, _sServer and _sDBName are filled by InitializeData and copied into
        /// each new myDBConnect by NewConnection.
        /// </summary>
        private string _sUser;
        private string _sUserId;
        private string _sServer;
        private string _sDBName;
        private string _sCompanyCode;
        private string _sCompanyName;
        private string _sCountry;
        /// <summary>
        /// Set to DEFAULT in Page_Load just before InitializeData receives it.
        /// </summary>
        private string _BATCH_GROUP;
        /// <summary>
        /// Used by GetCompanyName to load the company profile table into DbConn's data set.
        /// </summary>
        private CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        private FlexReportAdapter adpFlexReport = new FlexReportAdapter();

        /// <summary>
        /// Get/Set the EpayrollDB Name
        /// </summary>
        public string sDBName
        {
            get { return _sDBName; }
            set { _sDBName = value; }
        }

        /// <summary>
        /// Get/Set the period from.
        /// </summary>
        protected string sPeriodFrom = string.Empty;

        /// <summary>
        /// Get/Set the period to.
        /// </summary>
        protected string sPeriodTo = string.Empty;



        #endregion  
      
        #region Public Utility
        
        /// <summary>
        /// To hold the selected company.
        /// </summary>
        public string BATCH_GROUP
        {
            set { _BATCH_GROUP = value; }
            get { return _BATCH_GROUP; }
        }
        #endregion

        #region Event Handlers

        protected void Page_Load(object sender, System.EventArgs e)
        {
            Run_Obj = new PayrollRunAdapter();
            // When any of the three session tokens is missing the user is sent to the timeout
            // page; Response.Redirect(string) ends the response, so the rest of the method runs
            // only when all three are present.
            if (Session["LoginToken"] == null || Session["DbToken"] == null || Session["EPayrollToken"] == null)
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }
            // The adapter's connection is open only around InitializeData, which fills cycle,
            // period, the query fragments, country and the connection and company fields by
            // reference.
            Run_Obj.OpenDB();
            BATCH_GROUP = "DEFAULT";
            if (!Run_Obj.InitializeData("E", BATCH_GROUP, ref CYCLE, ref PERIOD, ref XQUERY, ref UQUERY, ref BQUERY, ref _sCountry, ref _sDBName, ref _sCompanyCode, ref _sCompanyName, ref _sUser, ref _sUserId, ref _sServer))
            {
                // On failure an error prompt is queued and loading carries on.
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "INITIALIZE DATA FAILED: " + Run_Obj.ErrMsg);
            }
            Run_Obj.CloseDB();
            // Lists and defaults are built only on the first request; on postbacks view state
            // keeps the user's selections, which a fresh DataBind would reset.
            if (!Page.IsPostBack)
            {
                Refresh();
            }
            // The Excel export button is shown only when this session flag is 1; any other value
            // leaves the markup's setting in place.
            if (EPayrollSession.audit_exp_excel == "1")
                btnExcelExport.Visible = true;
            // With the hide-wage flag Y the reset button is hidden; both export handlers also
            // refuse in that case.
            if (EPayrollSession.sIsWageHIde == "Y")
                btnReset.Visible = false;

        }

        /// <summary>
        /// To refresh parameters for Report filtering.
        /// </summary>
        protected void Refresh()
        {
            Library lib = new Library();
            NewConnection();
            tblEmployees = new DataTable();
            tblUsers = new DataTable();
            tblOptions = new DataTable();
            tblOptions.Columns.Add("ITEMS", Type.GetType("System.String"));
            // Sorted by id so that a run of list indexes maps to an alphabetical run of user ids,
            // which the range logic in LoadData relies on.
            DB.FillTable("SELECT DISTINCT UPPER(USERID) AS 'USERID' FROM USER_PROFILE ORDER BY USERID;", true, ref tblUsers);
            string sXQuery = EPayrollSession.XQuery;
            string sUserQuery = EMSGlobal.UserQuery();
            string sHideWageQuery = ReportEngine.HideWage();
            // The session XQuery, the user query and the hide-wage fragment are appended straight
            // after the WHERE condition, so each must be empty or begin with its own connective
            // such as AND for the statement to parse.
            DB.FillTable("SELECT DISTINCT LTRIM(RTRIM(UPPER(EMP_NO))) AS 'EMP_NO' FROM EMPLOYEE WHERE EMP_NO <> '' " + sXQuery + sUserQuery + sHideWageQuery + " ORDER BY EMP_NO;", true, ref tblEmployees);
            // Cached so btnReset_Click can size the ranges on a postback without reading the
            // database.
            Session["TBLUSERS"] = tblUsers;
            Session["TBLEMPLOYEES"] = tblEmployees;
            DataRow tblRow;
            // The option text chosen here must match the strings LoadData compares against to pick
            // its query.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                tblRow = tblOptions.NewRow();
                tblRow["ITEMS"] = "BASIC PAY/BANK ACT/CPF NO";
                tblOptions.Rows.Add(tblRow);
            }
            if (EPayrollSession.Country == "MALAYSIA")
            {
                tblRow = tblOptions.NewRow();
                tblRow["ITEMS"] = "BASIC PAY/BANK ACT/EPF NO";
                tblOptions.Rows.Add(tblRow);
            }
            // Both user lists bind to the same table, so an index means the same id in either
            // list; From stays on the first id and To is moved to the last, making the default
            // range cover every user.
            ddlFromUserID.DataSource = tblUsers;
            ddlFromUserID.DataValueField = "USERID";
            ddlFromUserID.DataTextField = "USERID";
            ddlFromUserID.DataBind();
            ddlToUserID.DataSource = tblUsers;
            ddlToUserID.DataValueField = "USERID";
            ddlToUserID.DataTextField = "USERID";
            ddlToUserID.DataBind();
            if (tblUsers != null && tblUsers.Rows.Count > 0)
                ddlToUserID.SelectedIndex = tblUsers.Rows.Count - 1;
            // Employee lists follow the same scheme: shared table, From on the first row, To on
            // the last.
            ddlFromEmployees.DataSource = tblEmployees;
            ddlFromEmployees.DataValueField = "EMP_NO";
            ddlFromEmployees.DataTextField = "EMP_NO";
            ddlFromEmployees.DataBind();
            ddlToEmployee.DataSource = tblEmployees;
            ddlToEmployee.DataValueField = "EMP_NO";
            ddlToEmployee.DataTextField = "EMP_NO";
            ddlToEmployee.DataBind();
            if (tblEmployees != null && tblEmployees.Rows.Count > 0)
                ddlToEmployee.SelectedIndex = tblEmployees.Rows.Count - 1;
            // The login period needs at least six characters: the first four are passed as the
            // year and those at index 4 and 5 as the month, with day fixed at 01, so the start
            // date defaults to the first day of the login period's month.
            if (HttpContext.Current.Session["LoginToken"] != null && ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period != null && ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim() != "")
            {
                string sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                txtStartDate.Text = lib.ResetDateTime(sPeriod.Substring(4, 2), "01", sPeriod.Substring(0, 4)).ToString();
            }
            else
                txtStartDate.Text = lib.ResetDateTime(DateTime.Now.Date).ToString();
            // The end date always starts as today; LoadData adds a day to it before querying.
            txtEndDate.Text = lib.ResetDateTime(DateTime.Now.Date).ToString();
            ddlOption.DataSource = tblOptions;
            ddlOption.DataValueField = "ITEMS";
            ddlOption.DataTextField = "ITEMS";
            ddlOption.DataBind();
            // Defaults: VIEW operations excluded, entries with no employee included, and entries
            // by users missing from USER_PROFILE included.
            chkExcludeView.Checked = true;
            chkAuditEmployee.Checked = false;
            chkIncludeDeleted.Checked = true;
            // Closes the connection opened by NewConnection at the top of this method.
            EndConnection();
            lib = null;
        }

        /// <summary>
        /// Builds a fresh myDBConnect from the fields InitializeData filled and opens it; every
        /// call here is paired with EndConnection.
        /// </summary>
        protected void NewConnection()
        {
            DB = new myDBConnect();
            DB.SDATABASE = _sDBName;
            DB.SUSER = _sUser;
            DB.SUSERID = _sUserId;
            DB.SSERVER = _sServer;
            DB.OpenDB();
            CONNECTIONS = DB.ActiveConnection;
        }

        /// <summary>
        /// Closes DB and forces a garbage collection only when CloseDB reports success.
        /// </summary>
        protected void EndConnection()
        {
            bool bClosedDB;
            bClosedDB = DB.CloseDB();

            //Calling Garbage collector because the DB objects were causing heavy memory leaks
            if (bClosedDB == true)
            {
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Applies an employee picked in the search popup: hfFromEmployee carries 'From=number' or
        /// 'To=number', and the matching list is moved to the item whose trimmed text equals the
        /// number; if no item matches the selection stays as it was, and if several match the last
        /// one wins.
        /// </summary>
        protected void btnHidden_Click(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(hfFromEmployee.Value))
            {
                string[] aEmpNo = hfFromEmployee.Value.Split(new char[] { '=' });
                // Fewer than two parts means the value had no '=' and is ignored.
                if (aEmpNo.GetLength(0) < 2)
                    return;
                // Only the text after the first '=' is used, so 'From=E1=X' selects E1.
                if (!string.IsNullOrEmpty(aEmpNo[0].ToString()) && aEmpNo[0].ToString().Trim() == "From")
                {
                    for (int i = 0; i < ddlFromEmployees.Items.Count; i++)
                    {
                        if (aEmpNo[1].ToString().Trim() == ddlFromEmployees.Items[i].Text.Trim())
                            ddlFromEmployees.SelectedIndex = i;
                    }
                }
                else if (!string.IsNullOrEmpty(aEmpNo[0].ToString()) && aEmpNo[0].ToString().Trim() == "To")
                {
                    for (int i = 0; i < ddlToEmployee.Items.Count; i++)
                    {
                        if (aEmpNo[1].ToString().Trim() == ddlToEmployee.Items[i].Text.Trim())
                            ddlToEmployee.SelectedIndex = i;
                    }
                }
            }
        }

        /// <summary>
        /// Restores the date boxes and range selections to the defaults Refresh sets, without
        /// reading the database, using the Session tables to find the last index.
        /// </summary>
        protected void btnReset_Click(object sender, System.EventArgs e)
        {
            Library lib = new Library();
            DataTable lstTblUsers = null;
            DataTable lstTblEmployees = null;
            if (Session["TBLUSERS"] != null)
                lstTblUsers = (DataTable)Session["TBLUSERS"];
            if (Session["TBLEMPLOYEES"] != null)
                lstTblEmployees = (DataTable)Session["TBLEMPLOYEES"];
            if (HttpContext.Current.Session["LoginToken"] != null && ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period != null && ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim() != "")
            {
                string sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToString().Trim();
                // Same start-date rule as Refresh, but written through ResetDateTimeString.
                txtStartDate.Text = lib.ResetDateTimeString(lib.ResetDateTime(sPeriod.Substring(4, 2), "01", sPeriod.Substring(0, 4)));
            }
            else
                txtStartDate.Text = lib.ResetDateTimeString(DateTime.Now.Date);
            txtEndDate.Text = lib.ResetDateTimeString(DateTime.Now.Date);
            // From user goes to the first item and To user to the last cached row; without a
            // cached table To falls back to index 0.
            ddlFromUserID.SelectedIndex = 0;
            if (lstTblUsers != null && lstTblUsers.Rows.Count > 0)
                ddlToUserID.SelectedIndex = lstTblUsers.Rows.Count - 1;
            else
                ddlToUserID.SelectedIndex = 0;
            ddlFromEmployees.SelectedIndex = 0;
            // To employee goes to the last cached row, or to index 0 when the cached table is
            // empty.
            if (lstTblEmployees.Rows.Count > 0)
                ddlToEmployee.SelectedIndex = lstTblEmployees.Rows.Count - 1;
            else
                ddlToEmployee.SelectedIndex = 0;
            lib = null;

        }

        /// <summary>
        /// Opens the base page connection, loads the company profile into DbConn's data set as
        /// CompanyTable and returns the trimmed COMPANY value of its first row; a failed load
        /// returns an empty string.
        /// </summary>
        protected string GetCompanyName()
        {

            base.OpenDB();
            string sCompany = string.Empty;
            bool bOk;
            bOk = adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable");

            if (bOk == false)
            {
                return "";
            }
            else
            {
                DataRow tblCompanyRow = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
                sCompany = tblCompanyRow["COMPANY"].ToString().Trim();
                base.CloseDB();
                return sCompany;
            }
        }

        /// <summary>
        /// To load data for report
        /// </summary>
        /// <returns></returns>
        public DataSet LoadData()
        {
            auditreport_bbc frmAudit = new auditreport_bbc();
            frmAudit.sPeriodFrom = sPeriodFrom;
            frmAudit.sPeriodTo = sPeriodTo;
            frmAudit._sCompanyName = frmAudit._sCompanyName = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
            base.OpenDB();
            // The rows finally returned come from tblAuditSelect, copied and renamed at the end,
            // not from this table.
            DataTable tblAudit = new DataTable("DTAUDIT");
            tblAudit.Rows.Clear();
            Library lib = new Library();
            DateTime dtFrom = new DateTime(2013, 11, 01);
            DateTime dtTo = new DateTime(2013, 11, 01);
            string sQArray;
            string sQuery;
            // The option text picks the base query. All four share the same columns: ADATE as
            // dd/mm/yyyy (style 103), ATIME cut from style 109, and old and new values passed
            // through Query.Decrypt_Audit and wrapped in single quotes, with values of fields
            // whose name contains DATE first cut to 11 characters.
            if (ddlOption.SelectedItem.Text.Trim() == "BASIC PAY/BANK ACT/CPF NO" || ddlOption.SelectedItem.Text.Trim() == "BASIC PAY/BANK ACT/EPF NO")
            {
                // ATIME worked: style 109 ends in 'hh:mi:ss:mmmAM'; RIGHT 14 gives '
                // 9:05:03:123PM', LEFT 8 gives ' 9:05:03', adding ' PM' and LTRIM gives '9:05:03
                // PM', and '000' plus RIGHT 11 gives '09:05:03 PM'.
                sQArray = "SELECT CONVERT(VARCHAR(15), A.TRANSTAMP,103) AS ADATE, " +
                    "RIGHT('000' + LTRIM(LEFT(RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),14),8) + ' ' +  RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),2)),11) AS ATIME, UPPER(A.TABLENAME) AS TABLENAME, UPPER(A.FIELDNAME) AS FIELDNAME, " +
                    "(CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN ('''' + LEFT(" + Query.Decrypt_Audit("A.NEW_VALUE", EPayrollSession.IsEncrypt) + ", 11) + '''') " +
                    "ELSE ('''' + " + Query.Decrypt_Audit("A.NEW_VALUE", EPayrollSession.IsEncrypt) + " + '''') END) NEW_VALUE, " +
                    "(CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN ('''' + LEFT(" + Query.Decrypt_Audit("A.OLD_VALUE", EPayrollSession.IsEncrypt) + ", 11) + '''') " +
                    "ELSE ('''' + " + Query.Decrypt_Audit("A.OLD_VALUE", EPayrollSession.IsEncrypt) + " + '''') END) OLD_VALUE, " +
                    "UPPER(A.USERID) AS USERID, A.TRANSTAMP, UPPER(A.EMP_NO) AS EMP_NO, A.OP, A.OP_DESC, A.PERIOD, A.CYCLE, UPPER(E.EMP_NAME) AS EMP_NAME FROM [AUDITMAIN] A LEFT OUTER JOIN " +
                    "EMPLOYEE E ON A.EMP_NO = E.EMP_NO WHERE CASE WHEN CHARINDEX('[',A.FIELDNAME) > 0 AND  CHARINDEX(']', A.FIELDNAME) > 0 THEN SUBSTRING(A.FIELDNAME,0,CHARINDEX('[',A.FIELDNAME) -1) " +
                    "ELSE A.FIELDNAME END IN (SELECT B.FIELDNAME FROM AUDITTEMPLATE B WHERE B.TABLENAME = A.TABLENAME " +
                    "AND B.AUDITNAME='" + ddlOption.SelectedItem.Text.Trim().Replace("'", "''") + "') ";
            }
            else if (ddlOption.SelectedItem.Text.Trim() == "LEAVE TRANSACTION")
            {
                // Leave entries match template rows for LEAVE TRANSACTION by exact field name,
                // with no bracket handling.
                sQArray = "SELECT CONVERT(VARCHAR(15), A.TRANSTAMP,103) AS ADATE, " +
                    "RIGHT('000' + LTRIM(LEFT(RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),14),8) + ' ' +  RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),2)),11) AS ATIME, UPPER(A.TABLENAME) AS TABLENAME, UPPER(A.FIELDNAME) AS FIELDNAME, " +
                    "(CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN ('''' + LEFT(" + Query.Decrypt_Audit("A.NEW_VALUE", EPayrollSession.IsEncrypt) + ", 11) + '''') " +
                    "ELSE ('''' + " + Query.Decrypt_Audit("A.NEW_VALUE", EPayrollSession.IsEncrypt) + " + '''') END) NEW_VALUE, " +
                    "(CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN ('''' + LEFT(" + Query.Decrypt_Audit("A.OLD_VALUE", EPayrollSession.IsEncrypt) + ", 11) + '''') " +
                    "ELSE ('''' + " + Query.Decrypt_Audit("A.OLD_VALUE", EPayrollSession.IsEncrypt) + " + '''') END) OLD_VALUE, " +
                    "UPPER(A.USERID) AS USERID, A.TRANSTAMP, UPPER(A.EMP_NO) AS EMP_NO, A.OP, A.OP_DESC, A.PERIOD, A.CYCLE, UPPER(E.EMP_NAME) AS EMP_NAME FROM AUDITMAIN A LEFT OUTER JOIN EMPLOYEE E ON A.EMP_NO = E.EMP_NO WHERE " +
                    "A.FIELDNAME IN (SELECT B.FIELDNAME FROM AUDITTEMPLATE B WHERE B.TABLENAME = A.TABLENAME AND B.AUDITNAME='LEAVE TRANSACTION') ";
            }
            else if (ddlOption.SelectedItem.Text.Trim() == "ALLOWANCE SETUP")
            {
                // Allowance entries match template rows for ALLOWANCE SETUP by exact field name.
                sQArray = "SELECT CONVERT(VARCHAR(15), A.TRANSTAMP,103) AS ADATE, " +
                    "RIGHT('000' + LTRIM(LEFT(RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),14),8) + ' ' +  RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),2)),11) AS ATIME, UPPER(A.TABLENAME) AS TABLENAME, UPPER(A.FIELDNAME) AS FIELDNAME, " +
                    "(CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN ('''' + LEFT(" + Query.Decrypt_Audit("A.NEW_VALUE", EPayrollSession.IsEncrypt) + ", 11) + '''') " +
                    "ELSE ('''' + " + Query.Decrypt_Audit("A.NEW_VALUE", EPayrollSession.IsEncrypt) + " + '''') END) NEW_VALUE, " +
                    "(CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN ('''' + LEFT(" + Query.Decrypt_Audit("A.OLD_VALUE", EPayrollSession.IsEncrypt) + ", 11) + '''') " +
                    "ELSE ('''' + " + Query.Decrypt_Audit("A.OLD_VALUE", EPayrollSession.IsEncrypt) + " + '''') END) OLD_VALUE, " +
                    "UPPER(A.USERID) AS USERID, A.TRANSTAMP, UPPER(A.EMP_NO) AS EMP_NO, A.OP, A.OP_DESC, A.PERIOD, A.CYCLE, UPPER(E.EMP_NAME) AS EMP_NAME FROM AUDITMAIN A LEFT OUTER JOIN EMPLOYEE E ON A.EMP_NO = E.EMP_NO WHERE FIELDNAME IN " +
                    "(SELECT B.FIELDNAME FROM AUDITTEMPLATE B WHERE B.TABLENAME = A.TABLENAME AND B.AUDITNAME='ALLOWANCE SETUP') ";
            }
            else
            {
                // Any other option applies no template filter; A.ID IS NOT NULL serves as the
                // WHERE that the AND clauses below extend, and only this branch also returns A.ID.
                sQArray = "SELECT A.ID, CONVERT(VARCHAR(15),A.TRANSTAMP,103) AS ADATE, " +
                    "RIGHT('000' + LTRIM(LEFT(RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),14),8) + ' ' +  RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),2)),11) AS ATIME, UPPER(A.TABLENAME) AS TABLENAME, UPPER(A.FIELDNAME) AS FIELDNAME, " +
                    "(CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN ('''' + LEFT(" + Query.Decrypt_Audit("A.NEW_VALUE", EPayrollSession.IsEncrypt) + " , 11) + '''') " +
                    "ELSE ('''' + " + Query.Decrypt_Audit("A.NEW_VALUE", EPayrollSession.IsEncrypt) + " + '''') END) NEW_VALUE, " +
                    "(CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN ('''' + LEFT(" + Query.Decrypt_Audit("A.OLD_VALUE", EPayrollSession.IsEncrypt) + " , 11) + '''') " +
                    "ELSE ('''' + " + Query.Decrypt_Audit("A.OLD_VALUE", EPayrollSession.IsEncrypt) + " + '''') END) OLD_VALUE, " +
                    "UPPER(A.USERID) AS USERID, A.TRANSTAMP, UPPER(A.EMP_NO) AS EMP_NO, A.OP, A.OP_DESC, A.PERIOD, A.CYCLE, UPPER(E.EMP_NAME) AS EMP_NAME FROM AUDITMAIN A LEFT OUTER JOIN EMPLOYEE E ON A.EMP_NO = E.EMP_NO WHERE " +
                    "A.ID IS NOT NULL ";
            }
            try
            {
                // An unparsable start or end date shows a message and returns null, which
                // CreateReport passes on as no report.
                dtFrom = DateTime.Parse(txtStartDate.Text);
            }
            catch (Exception)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Date format invalid, preview aborted.", false, null);
                return null;
            }
            try
            {
                dtTo = DateTime.Parse(txtEndDate.Text);
                // One day is added so the inclusive BETWEEN below takes in entries stamped at any
                // time on the end day: an end day D becomes D+1 at 00:00.
                dtTo = dtTo.AddDays(1);
            }
            catch (Exception)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Date format invalid, preview aborted.", false, null);
                return null;
            }
            // Equal start and end pass because dtTo has already moved a day on; this exception is
            // caught by CreateReport and shown as an error prompt.
            if (dtFrom > dtTo)
            {
                throw new InvalidOperationException(" StartDate is not before EndDate!");
            }
            // Both bounds are written as MM-dd-yyyy strings with no time part.
            sQuery = sQArray + " AND A.TRANSTAMP BETWEEN " + "'" + dtFrom.ToString("MM-dd-yyyy") + "'" + " AND " + "'" + dtTo.ToString("MM-dd-yyyy") + "'";
            if (chkExcludeView.Checked)
                sQuery += " AND A.OP <> 'VIEW' ";
            // When both ends have text, every id between the two selected indexes (swapped if From
            // is after To) is listed, plus ADMIN; with ids A to E and indexes 2 and 4 this gives
            // IN ('C', 'D', 'E', 'ADMIN').
            if (ddlFromUserID.SelectedItem.Text.Trim() != "" && ddlToUserID.SelectedItem.Text.Trim() != "")
            {
                // With deleted users included an extra parenthesis is opened so the id list can be
                // ORed with ids absent from USER_PROFILE.
                if (!chkIncludeDeleted.Checked)
                    sQuery = sQuery + " AND A.USERID IN (";
                else
                    sQuery = sQuery + " AND (A.USERID IN (";
                int iFrom = 0;
                int iTo = 0;
                if (ddlFromUserID.SelectedIndex > ddlToUserID.SelectedIndex)
                {
                    iFrom = ddlToUserID.SelectedIndex;
                    iTo = ddlFromUserID.SelectedIndex;
                }
                else
                {
                    iFrom = ddlFromUserID.SelectedIndex;
                    iTo = ddlToUserID.SelectedIndex;
                }

                for (int i = iFrom; i <= iTo; i++)
                {
                    // Ids are read from ddlFromUserID for both ends, which works because both
                    // lists bind to the same table.
                    sQuery = sQuery + "'" + ddlFromUserID.Items[i].Text.Trim().Replace("'", "''") + "'";
                    if (i != iTo)
                        sQuery += ", ";
                }
                if (!chkIncludeDeleted.Checked)
                    sQuery += ", 'ADMIN')";
                else
                    sQuery += ", 'ADMIN') OR (A.USERID NOT IN (SELECT DISTINCT U.USERID FROM USER_PROFILE U) AND A.USERID IS NOT NULL AND A.USERID <> '') ) ";
            }
            else if (ddlFromUserID.SelectedItem.Text.Trim() == "" || ddlFromUserID.SelectedItem.Text.Trim() == null)
                sQuery = sQuery + " AND (A.USERID = '" + ddlToUserID.SelectedItem.Text.Trim().Replace("'", "''") + "' OR A.USERID = 'ADMIN') ";
            else if (ddlToUserID.SelectedItem.Text.Trim() == "" || ddlToUserID.SelectedItem.Text.Trim() == null)
                sQuery = sQuery + " AND (A.USERID = '" + ddlFromUserID.SelectedItem.Text.Trim().Replace("'", "''") + "' OR A.USERID = 'ADMIN') ";
            // Employee range built like the user range, but the outer parenthesis opened here is
            // closed only by the tail below, so the OR terms join it; with both boxes unchecked it
            // reads AND (A.EMP_NO IN ('E1', 'E2') OR A.EMP_NO = '' OR A.EMP_NO IS NULL OR
            // A.EMP_NO='ADMIN' ).
            if (ddlFromEmployees.SelectedItem.Text.Trim() != "" && ddlToEmployee.SelectedItem.Text.Trim() != "")
            {
                sQuery += " AND (A.EMP_NO IN (";
                int iFrom = 0;
                int iTo = 0;
                if (ddlFromEmployees.SelectedIndex > ddlToEmployee.SelectedIndex)
                {
                    iFrom = ddlToEmployee.SelectedIndex;
                    iTo = ddlFromEmployees.SelectedIndex;
                }
                else
                {
                    iFrom = ddlFromEmployees.SelectedIndex;
                    iTo = ddlToEmployee.SelectedIndex;
                }
                for (int i = iFrom; i <= iTo; i++)
                {
                    sQuery = sQuery + "'" + ddlFromEmployees.Items[i].Text.Trim().Replace("'", "''") + "'";
                    if (i != iTo)
                        sQuery += ", ";
                }
                sQuery += ")";
            }
            else if (ddlFromEmployees.SelectedItem.Text.Trim() == "")
                sQuery = sQuery + " AND (A.EMP_NO = '" + ddlToEmployee.SelectedItem.Text.Trim().Replace("'", "''") + "'";
            else if (ddlToEmployee.SelectedItem.Text.Trim() == "")
                sQuery = sQuery + " AND (A.EMP_NO = '" + ddlFromEmployees.SelectedItem.Text.Trim().Replace("'", "''") + "'";
            // Appended inside the open parenthesis ahead of the OR terms, so by SQL precedence it
            // narrows only the employee match and not the rows the ORs let in.
            if (EPayrollSession.sIsWageHIde == "Q")
                sQuery = sQuery + " and A.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + EPayrollSession.WQuery + ") ";
            // Unchecked lets in entries with no employee as well as ADMIN; checked lets in ADMIN
            // only.
            if (!chkAuditEmployee.Checked)
                sQuery += " OR A.EMP_NO = '' OR A.EMP_NO IS NULL OR A.EMP_NO='ADMIN' ";
            else
                sQuery += " OR A.EMP_NO='ADMIN' ";
            // Checked also lets in employee numbers no longer in EMPLOYEE; either branch closes
            // the outer parenthesis.
            if (chkIncludeDeletedEmployees.Checked)
                sQuery += " OR (A.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE))) ";
            else
                sQuery += " )";
            // Newest entries first.
            sQuery += " ORDER BY A.TRANSTAMP DESC; ";

            NewConnection();
            DataTable tblAuditSelect = new DataTable();

            DB.FillTable(sQuery, true, ref tblAuditSelect);
            EndConnection();

            

            // Each old and new value is tried as a date and then as a number, each conversion
            // replacing the cell when it succeeds; a failure is swallowed and the cell keeps its
            // current text.
            for (int i = 0; i < tblAuditSelect.Rows.Count; i++)
            {
                try
                {
                    DateTime dt = Convert.ToDateTime(tblAuditSelect.Rows[i]["NEW_VALUE"].ToString());
                    tblAuditSelect.Rows[i]["NEW_VALUE"] = lib.ResetDateTime(dt).ToString();
                }
                catch (Exception exp) { }
                try
                {
                    DateTime dt1 = Convert.ToDateTime(tblAuditSelect.Rows[i]["OLD_VALUE"].ToString());
                    tblAuditSelect.Rows[i]["OLD_VALUE"] = lib.ResetDateTime(dt1).ToString();
                }
                catch (Exception exp) { }
                try
                {
                    double dAmt = Convert.ToDouble(tblAuditSelect.Rows[i]["NEW_VALUE"].ToString());
                    string sAmt = lib.FormatString(dAmt, "N");
                    tblAuditSelect.Rows[i]["NEW_VALUE"] = sAmt;
                }
                catch (Exception exp) { }
                try
                {
                    double dAmt = Convert.ToDouble(tblAuditSelect.Rows[i]["OLD_VALUE"].ToString());
                    string sAmt = lib.FormatString(dAmt, "N");
                    tblAuditSelect.Rows[i]["OLD_VALUE"] = sAmt;
                }
                catch (Exception exp) { }
                // New values are cut to 15 characters here and again to 14 after trimming below.
                if (tblAuditSelect.Rows[i]["NEW_VALUE"].ToString().Length > 15)
                    tblAuditSelect.Rows[i]["NEW_VALUE"] = tblAuditSelect.Rows[i]["NEW_VALUE"].ToString().Substring(0, 15);
            }
            DateTime dtToMinus = dtTo.AddDays(-1);
            if (tblAuditSelect != null && tblAuditSelect.Rows.Count > 0)
            {
                for (int i = 0; i < tblAuditSelect.Rows.Count; i++)
                {
                    // Fitted to the report columns: names cut to 18 characters and old and new
                    // values to 14, each after trimming; a 20-character name keeps its first 18.
                    if (tblAuditSelect.Rows[i]["EMP_NAME"] != null && tblAuditSelect.Rows[i]["EMP_NAME"].ToString().Trim().Length > 18)
                        tblAuditSelect.Rows[i]["EMP_NAME"] = tblAuditSelect.Rows[i]["EMP_NAME"].ToString().Trim().Substring(0, 18);
                    if (tblAuditSelect.Rows[i]["OLD_VALUE"] != null && tblAuditSelect.Rows[i]["OLD_VALUE"].ToString().Trim().Length > 14)
                        tblAuditSelect.Rows[i]["OLD_VALUE"] = tblAuditSelect.Rows[i]["OLD_VALUE"].ToString().Trim().Substring(0, 14);
                    if (tblAuditSelect.Rows[i]["NEW_VALUE"] != null && tblAuditSelect.Rows[i]["NEW_VALUE"].ToString().Trim().Length > 14)
                        tblAuditSelect.Rows[i]["NEW_VALUE"] = tblAuditSelect.Rows[i]["NEW_VALUE"].ToString().Trim().Substring(0, 14);
                }
            }
            // The data set returned holds the processed table under the table name DTAUDIT,
            // which is the name the report template binds to.
            DataTable tblAuditResult = tblAuditSelect.Copy();
            tblAuditResult.TableName = "DTAUDIT";
            DataSet dsAudit = new DataSet();
            dsAudit.Tables.Add(tblAuditResult);
            // Closes the base page connection opened near the top of this method.
            base.CloseDB();
            return dsAudit;
        }

        /// <summary>
        /// To create the audit report file
        /// </summary>       
        private ExcelFile CreateReport()
        {
            // Every failure, including a null data set from LoadData, ends in a null return, and
            // ExportReport then sends nothing.
            try
            {
                XlsFile _xls = new XlsFile(true);
                String sTemplate = "../upload/reportflex/auditReport_BBC.xls";
                // The raw texts of the date boxes are kept for the PeriodFromAndTo heading, not
                // the parsed dates.
                sPeriodFrom = txtStartDate.Text;
                sPeriodTo = txtEndDate.Text;
                DataSet ds = null;
               
                ds = new DataSet();
                ds = LoadData();
                if (!string.IsNullOrEmpty(sTemplate))
                {
                    // The template path is relative to the page and mapped to a disk path before
                    // opening.
                    _xls.Open(Page.MapPath(sTemplate));
                    using (FlexCelReport report = new FlexCelReport())
                    {
                        if (ds != null)
                        {
                            // AddTable exposes the DTAUDIT table to the template, and SetValue
                            // fills the named title, company, user and period values before Run
                            // writes into _xls.
                            report.AddTable(ds);
                            // MALAYSIA gets the EPF title; every other country gets the CPF title.
                            if(EPayrollSession.Country == "MALAYSIA")
                                report.SetValue("ReportTitle", "AUDIT TRAIL REPORT (BASIC PAY / BANK ACT/ EPF NO)");
                            else
                                report.SetValue("ReportTitle", "AUDIT TRAIL REPORT (BASIC PAY / BANK ACT/ CPF NO)");
                            report.SetValue("CompanyName", GetCompanyName());
                            report.SetValue("UserID", EPayrollSession.sUserId);
                            report.SetValue("PeriodFromAndTo", " From " + sPeriodFrom + " To " + sPeriodTo);
                            report.Run(_xls);
                            return _xls;
                        }
                        else
                            return null;
                    }
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception exp)
            {

                // Out-of-memory failures are recognised by their message text and answered with a
                // request to narrow the date range; any other error shows its own message.
                if (exp.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, exp.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// To exporting the report to specified file format.
        /// </summary>
        /// <param name="reportFormat">Enum reportFormat</param>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = null;
            // CreateReport runs outside this try because it handles its own errors and returns
            // null on them.
            xls = CreateReport();
            try
            {
                if (xls != null)
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // The rotated A4 size is used only by the PDF branch.
                        TPaperSize paperSize = TPaperSize.A4Rotated;
                        switch (reportFormat)
                        {
                            case ReportFormat.Excel:
                                // Rows are autofitted across the whole workbook before it is saved
                                // as XLSX into the memory stream.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(stream, TFileFormats.Xlsx);
                                // Rewound so the byte count and copy below cover the whole file.
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + "Audit.xlsx");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(stream.ToArray());
                                // The fileDownloadToken cookie carries the hidden TokenValue
                                // field's value back to the browser along with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                // Flush, SuppressContent and CompleteRequest finish the request
                                // after the file without the page markup being appended and
                                // without calling Response.End.
                                HttpContext.Current.Response.Flush();
                                HttpContext.Current.Response.SuppressContent = true;
                                HttpContext.Current.ApplicationInstance.CompleteRequest();
                                break;
                            case ReportFormat.PDF:
                                // Only sheet 1 is exported, on the rotated A4 size, with every
                                // font replaced as ReplaceAllFonts sets.
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    pdf.PageSize = new TPaperDimensions(paperSize);
                                    pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                    xls.ActiveSheet = 1;
                                    pdf.Workbook = xls;
                                    pdf.BeginExport(stream);
                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    stream.Position = 0;
                                    Response.Clear();
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + "Audit.pdf");
                                    Response.AddHeader("Content-Length", stream.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(stream.ToArray());                                    
                                    Response.Flush();
                                    Response.End();

                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Errors raised while writing the file are shown as a message box.
                MsgBoxPayroll(this.Page, MessageIcon.Error, exp.Message);
            }
        }

        #endregion
        #region "Button_Click"

        /// <summary>
        /// Refused with a warning when hide-wage is Y or the employee list is empty; otherwise the
        /// PDF is streamed.
        /// </summary>
        protected void btnExportToPDF_Click(object sender, EventArgs e)
        {
            if (EPayrollSession.sIsWageHIde == "Y")
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "You do not have the access right to view.\\nDue to Hide Wage=YES");
            else if (ddlFromEmployees.Items.Count == 0)
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee number not found.");
            else
                ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Same checks as the PDF button, then streams the XLSX file.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            if (EPayrollSession.sIsWageHIde == "Y")
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "You do not have the access right to view.\\nDue to Hide Wage=YES");
            else if (ddlFromEmployees.Items.Count == 0)
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Employee number not found.");
            else
                ExportReport(ReportFormat.Excel);
        }

        protected void btnExportToExcel_Click(object sender, EventArgs e)
        {
        }
        #endregion

    }
}
