/*
 * Builds an audit report of changes to user, access and group profile tables and sends it to the
 * browser as an Excel or PDF download. Page_Load reads connection and company settings through
 * PayrollRunAdapter on every request. On the first request only, Refresh fills the user and
 * employee range lists and the default dates. An export button runs ExportReport, which calls
 * CreateReport, which calls LoadData to build and run the filtered SQL, tidy the values and return
 * them as table DTAUDIT for the FlexCel template. The user and employee tables are kept in Session
 * so btnReset can restore the default ranges on later postbacks.
 */
using System;
using System.Data;
using AjaxControlToolkit;
using System.Web;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using DbConn = Lorrerex.PayrollCore.Connection.myDBConnect;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.IO;
using FlexCel.Render;
using System.Text;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;


    public partial class auditreport_up : EPayrollBasePage
    {

        #region MyRegion
        /// <summary>
        /// Filled by reference from InitializeData in Page_Load. Refresh and LoadData declare
        /// locals named XQUERY and BQUERY that shadow these fields, so those methods never read the
        /// field values.
        /// </summary>
        private string XQUERY;
        private string UQUERY;
        private string BQUERY;
        private string CYCLE;
        private string PERIOD;
        /// <summary>
        /// Together with _sUserId, _sServer and _sDBName, these are copied into the connection by
        /// NewConnection, so NewConnection gives a usable connection only after Page_Load has run
        /// InitializeData.
        /// </summary>
        private string _sUser;
        private string _sUserId;
        private string _sServer;
        private string _sDBName;
        private string _sCompanyCode;
        private string _sCompanyName;
        private string _sCountry;
        /// <summary>
        /// Set to "DEFAULT" in Page_Load just before it is passed to InitializeData.
        /// </summary>
        private string _BATCH_GROUP;

        public string sDBName
        {
            get { return _sDBName; }
            set { _sDBName = value; }
        }

        public string BATCH_GROUP
        {
            get { return _BATCH_GROUP; }
            set { _BATCH_GROUP = value; }
        }

        //c# variable
        private DbConn DB;
        /// <summary>
        /// Holds the active connection of DB after NewConnection opens it.
        /// </summary>
        private IDbConnection CONNECTIONS;
        /// <summary>
        /// Created at the start of Page_Load and set to null at its end, so it is usable only
        /// inside Page_Load.
        /// </summary>
        private Adapters.PayrollRunAdapter Run_Obj;
        CompanynameAdapter adpCompanyname = new CompanynameAdapter();
        FlexReportAdapter adpFlexReport = new FlexReportAdapter();
        /// <summary>
        /// Page fields are rebuilt on each request, so Refresh also stores these tables in Session
        /// under TBLUSERS and TBLEMPLOYEES, where btnReset reads them back.
        /// </summary>
        private DataTable tblUsers;
        private DataTable tblEmployees;


        /// <summary>
        /// Copied from the date text boxes in CreateReport and printed in the report header as the
        /// period.
        /// </summary>
        protected string sPeriodFrom = string.Empty;
        protected string sPeriodTo = string.Empty;

        #endregion

        #region Page Events

        /// <summary>
        /// Runs on every request. It checks the session, loads the connection settings, fills the
        /// lists on the first load only, and shows or hides buttons from session flags.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Run_Obj = new Adapters.PayrollRunAdapter();
            // All three session tokens must be present, otherwise the user is sent to the
            // solution's timeout page.
            if (Session["LoginToken"] == null || Session["DbToken"] == null || Session["EPayrollToken"] == null)//detect whether it is time out
                Response.Redirect("/" + DataUtil.PathUtil.GetSolutionName() + "/timeout.html");

            Run_Obj.OpenDB();
            BATCH_GROUP = "DEFAULT";
            // On failure the adapter's ErrMsg is shown, but the page keeps loading with whatever
            // values the ref fields hold.
            if (!Run_Obj.InitializeData("E", BATCH_GROUP, ref CYCLE, ref PERIOD, ref XQUERY, ref UQUERY, ref BQUERY, ref _sCountry, ref _sDBName, ref _sCompanyCode,ref _sCompanyName, ref _sUser, ref _sUserId, ref _sServer))
                MsgBox.ErrPrompt(Page, "INITIALIZE DATA FAILED: " + Run_Obj.ErrMsg);
            Run_Obj.CloseDB();

            // Lists are bound only on the first request, so the user's posted-back selections are
            // not overwritten before an export reads them.
            if (!IsPostBack)
            {
                Refresh();
            }
            Run_Obj = null;
            // The Excel button appears only when the session flag is exactly "1".
            if (EPayrollSession.audit_exp_excel == "1")
                btnExcelExport.Visible = true;
            // When wage hiding is "Y" the reset button is hidden. Both export handlers also refuse
            // to run in that case.
            if (EPayrollSession.sIsWageHIde == "Y")
                btnReset.Visible = false;
        }

        #endregion

        #region Refresh Data Set
        /// <summary>
        /// Loads the user and employee lists and binds them to the from/to drop-downs. It selects
        /// the widest range by default and sets the start date from the login period or today.
        /// </summary>
        protected void Refresh()
        {
            Library lib = new Library();
            NewConnection();

            tblEmployees = new DataTable();
            tblUsers = new DataTable();
            // Distinct upper-cased user IDs, sorted. The sort order defines the item indices that
            // LoadData treats as a range.
            DB.FillTable("SELECT DISTINCT UPPER(USERID) AS 'USERID' FROM USER_PROFILE ORDER BY USERID;", true, ref tblUsers);
            string XQUERY = EPayrollSession.XQuery;
            string BQUERY = EMSGlobal.UserQuery();
            string HideWage = ReportEngine.HideWage();

            // The session query, user query and HideWage fragments are appended straight after the
            // WHERE condition. Each must therefore be empty or begin with its own connector for
            // the SQL to stay valid.
            DB.FillTable("SELECT DISTINCT LTRIM(RTRIM(UPPER(EMP_NO))) AS 'EMP_NO' FROM EMPLOYEE WHERE EMP_NO <> '' " + XQUERY + BQUERY + HideWage + " ORDER BY EMP_NO;", true, ref tblEmployees);

            // Saved so btnReset can read the row counts on a later postback, when these fields are
            // empty again.
            Session["TBLUSERS"] = tblUsers;
            Session["TBLEMPLOYEES"] = tblEmployees;

            // Both user lists are bound to the same table, so the same index means the same user
            // in each. LoadData relies on this when it reads range items from ddlFromUserID only.
            ddlFromUserID.DataSource = tblUsers;
            ddlFromUserID.DataValueField = "USERID";
            ddlFromUserID.DataTextField = "USERID";
            ddlFromUserID.DataBind();

            ddlToUserID.DataSource = tblUsers;
            ddlToUserID.DataValueField = "USERID";
            ddlToUserID.DataTextField = "USERID";
            ddlToUserID.DataBind();
            // Selecting the last row makes the default range run from the first user to the last.
            if (tblUsers != null && tblUsers.Rows.Count > 0)
                ddlToUserID.SelectedIndex = tblUsers.Rows.Count - 1;


            // As with the users, both employee lists share one table, so their indices line up.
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

            if (tblEmployees != null && tblEmployees.Rows.Count > 0)
                ddlToEmployee.SelectedIndex = tblEmployees.Rows.Count - 1;

            // The login token's Period is used only when it is present and non-blank. Otherwise
            // today is the start date.
            if (HttpContext.Current.Session["LoginToken"] != null && ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Period != null && ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Period.ToString().Trim() != string.Empty)
            {
                string temp = ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Period.ToString().Trim();
                // The period is read positionally. For a value of the form yyyyMM, characters 5–6
                // and characters 1–4 are passed to ResetDateTime with "01". The value needs at
                // least six characters or Substring throws.
                txtStartDate.Text = lib.ResetDateTimeString(lib.ResetDateTime(temp.Substring(4, 2), "01", temp.Substring(0, 4)));
            }
            else
            {
                txtStartDate.Text = lib.ResetDateTimeString(System.DateTime.Now.Date);
            }

            // The end date always defaults to today.
            txtEndDate.Text = lib.ResetDateTimeString(System.DateTime.Now.Date);
            // VIEW operations are left out of the report by default.
            chkExcludeView.Checked = true;
            EndConnection();
            lib = null;
        }

        #endregion

        #region Protected Functions

        /// <summary>
        /// Opens a new DbConn with the credentials filled by InitializeData. Each call replaces DB,
        /// so it must be paired with EndConnection.
        /// </summary>
        protected void NewConnection()
        {
            DB = new DbConn();
            DB.SDATABASE = this._sDBName;
            DB.SUSER = this._sUser;
            DB.SUSERID = this._sUserId;
            DB.SSERVER = this._sServer;
            DB.OpenDB();
            CONNECTIONS = DB.ActiveConnection;
        }

        /// <summary>
        /// A forced collection is run only when CloseDB reports success.
        /// </summary>
        protected void EndConnection()
        {
            if (DB.CloseDB())
                GC.Collect();
        }


        /// <summary>
        /// Restores the default dates and the full user and employee ranges without querying the
        /// database again.
        /// </summary>
        protected void btnReset_Click(object sender, EventArgs e)
        {
            Library lib = new Library();


            DataTable tblUsers = null;
            DataTable tblEmployee = null;

            // The tables come from Session because the page fields are not kept across postbacks.
            // When they are missing, the "to" lists fall back to index 0.
            if (Session["TBLUSERS"] != null)
                tblUsers = (DataTable)Session["TBLUSERS"];
            if (Session["TBLEMPLOYEES"] != null)
                tblEmployee = (DataTable)Session["TBLEMPLOYEES"];


            if (HttpContext.Current.Session["LoginToken"] != null && ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Period != null && ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Period.ToString().Trim() != string.Empty)
            {
                string temp = ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Period.ToString().Trim();
                // Same period-to-start-date rule as Refresh.
                txtStartDate.Text = lib.ResetDateTimeString(lib.ResetDateTime(temp.Substring(4, 2), "01", temp.Substring(0, 4)));
            }
            else
            {
                txtStartDate.Text = lib.ResetDateTimeString(System.DateTime.Now.Date);
            }
            txtEndDate.Text = lib.ResetDateTimeString(System.DateTime.Now.Date);

            // The from lists go to the first item and the to lists to the last row, giving the
            // widest range again.
            ddlFromUserID.SelectedIndex = 0;
            if (tblUsers != null && tblUsers.Rows.Count > 0)
                ddlToUserID.SelectedIndex = tblUsers.Rows.Count - 1;
            else
                ddlToUserID.SelectedIndex = 0;

            ddlFromEmployees.SelectedIndex = 0;
            if (tblEmployee != null && tblEmployee.Rows.Count > 0)
                ddlToEmployee.SelectedIndex = tblEmployee.Rows.Count - 1;
            else
                ddlToEmployee.SelectedIndex = 0;
            lib = null;
        }

        /// <summary>
        /// Builds the audit SQL from the dates, the VIEW checkbox and the user and employee ranges,
        /// runs it, and reformats and shortens values for the printed layout. It returns null when
        /// a date cannot be parsed.
        /// </summary>
        public DataSet LoadData()
        {
            auditreport_up report = new auditreport_up();

            report.sPeriodFrom = sPeriodFrom;
            report.sPeriodTo = sPeriodTo;
            report._sCompanyName = report._sCompanyName = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;

            // base.OpenDB and base.CloseDB bracket the method. The audit query itself runs on the
            // separate DB connection opened by NewConnection.
            base.OpenDB();

            DataTable DTTemp = new DataTable("DTAUDIT");
            DTTemp.Rows.Clear();
            Library cn = new Library();
            DateTime dtFrom;
            DateTime dtTo;
            // Only rows for the six user, group and access profile tables are selected. CONVERT
            // style 103 gives the date as dd/mm/yyyy. ATIME takes the time part of style 109,
            // drops milliseconds, appends AM/PM and left-pads with zeros to 11 characters, so a
            // space-padded hour like " 9:05:03" becomes "09:05:03 PM". Field names containing DATE
            // have both values cut to 11 characters and wrapped in single quotes.
            // Query.Decrypt_Audit chooses the value expression from the session's IsEncrypt flag.
            string XQUERY = "SELECT CONVERT(VARCHAR(15),A.TRANSTAMP,103) AS ADATE, RIGHT('000' + LTRIM(LEFT(RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),14),8) + ' ' + RIGHT(CONVERT(VARCHAR, A.TRANSTAMP, 109),2)),11) AS ATIME, UPPER(A.TABLENAME) AS TABLENAME, UPPER(A.FIELDNAME) AS FIELDNAME, (CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN (''''+LEFT(" + Query.Decrypt_Audit("A.NEW_VALUE", EPayrollSession.IsEncrypt) + ", 11)+'''') ELSE (" + Query.Decrypt_Audit("A.NEW_VALUE", EPayrollSession.IsEncrypt) + ") END) NEW_VALUE, (CASE WHEN A.FIELDNAME LIKE '%%DATE%%' THEN (''''+LEFT(" + Query.Decrypt_Audit("A.OLD_VALUE", EPayrollSession.IsEncrypt) + ", 11)+'''') ELSE (" + Query.Decrypt_Audit("A.OLD_VALUE", EPayrollSession.IsEncrypt) + ") END) OLD_VALUE, UPPER(A.USERID) AS USERID, A.TRANSTAMP, UPPER(A.EMP_NO) AS EMP_NO, (SELECT EMP.EMP_NAME FROM EMPLOYEE EMP WHERE A.EMP_NO = EMP.EMP_NO) AS EMP_NAME,A.OP, (CASE WHEN A.OTHER_DESC <>'' THEN A.OP_DESC+'('+A.OTHER_DESC+')' ELSE A.OP_DESC END) AS OP_DESC,A.FIELDNAME,A.PERIOD, A.CYCLE " +
                                " FROM AUDITMAIN A WHERE A.ID IS NOT NULL AND " +
                                " (A.TABLENAME='USER_PROFILE' OR A.TABLENAME='USER_ACCESS_PROFILE' OR A.TABLENAME='GROUP_PROFILE' OR A.TABLENAME='GROUP_PROFILE_DETAILS' OR A.TABLENAME='GROUP_PROFILE_MASTER' OR A.TABLENAME='GROUP_USER_PROFILE')";


            try
            {
                // DateTime.Parse uses the server's current culture, so the text box format must
                // match it.
                dtFrom = DateTime.Parse(txtStartDate.Text);
            }
            catch (Exception e)
            {
                // Returning null makes CreateReport skip the template fill and return null, so
                // ExportReport sends nothing.
                MsgBoxPayroll(Page, MessageIcon.Error, "Date format invalid, preview aborted.", false, null);
                return null;
            }

            DataTable DTReport;
            DateTime dtTemp;
            try
            {
                dtTo = DateTime.Parse(txtEndDate.Text);
                // One day is added so the BETWEEN upper bound is midnight after the chosen end
                // date, which takes in changes made during the end day itself.
                dtTo = dtTo.AddDays(1);
            }
            catch (Exception e)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Date format invalid, preview aborted.", false, null);
                return null;
            }

            // The check runs against the already advanced end bound, so it throws only when the
            // start lies beyond the day after the end date. CreateReport catches the exception and
            // shows its message.
            if (dtFrom > dtTo)
            {
                throw new InvalidOperationException(" StartDate is not before EndDate!");
            }

            // Dates are written as MM-dd-yyyy. For example, a start of the 1st and an end of the
            // 31st of one month give a bound from the 1st of that month to the 1st of the next.
            XQUERY += " AND A.TRANSTAMP BETWEEN '" + dtFrom.ToString("MM-dd-yyyy") + "' AND '" + dtTo.ToString("MM-dd-yyyy") + "'";
            if (chkExcludeView.Checked)
                XQUERY += " AND A.OP <> 'VIEW' ";


            // When both users are chosen, every user whose list index lies between the two
            // selections, in either order, is put in an IN list.
            if (ddlFromUserID.SelectedItem.Text.Trim() != "" && ddlToUserID.SelectedItem.Text.Trim() != "")
            {
                XQUERY += " AND A.USERID IN (";
                int tempFrom = 0;
                int tempTo = 0;
                if (ddlFromUserID.SelectedIndex > ddlToUserID.SelectedIndex)
                {
                    tempFrom = ddlToUserID.SelectedIndex;
                    tempTo = ddlFromUserID.SelectedIndex;
                }
                else
                {
                    tempFrom = ddlFromUserID.SelectedIndex;
                    tempTo = ddlToUserID.SelectedIndex;
                }

                // Items are taken from ddlFromUserID by index. With selections 2 and 4 this yields
                // IN ('u2', 'u3', 'u4', 'ADMIN'), and quotes inside names are doubled.
                for (int i = tempFrom; i <= tempTo; i++)
                {
                    XQUERY += "'" + ddlFromUserID.Items[i].Text.Trim().Replace("'", "''") + "'";
                    if (i != tempTo)
                        XQUERY += ", ";
                }
                // ADMIN is always added, so its audit rows appear whatever range is picked.
                XQUERY += ", 'ADMIN')";
            }
            else
            {
                // When one side is blank, only the other user plus ADMIN is matched.
                if (ddlFromUserID.SelectedItem.Text.Trim() == "" || ddlFromUserID.SelectedItem.Text.Trim() == null)
                    XQUERY += " AND (A.USERID = '" + ddlToUserID.SelectedItem.Text.Trim().Replace("'", "''") + "' OR A.USERID = 'ADMIN') ";
                else if (ddlToUserID.SelectedItem.Text.Trim() == "" || ddlToUserID.SelectedItem.Text.Trim() == null)
                    XQUERY += " AND (A.USERID = '" + ddlFromUserID.SelectedItem.Text.Trim().Replace("'", "''") + "' OR A.USERID = 'ADMIN') ";
            }

            // Employee ranges are built in the same index-based way as user ranges.
            if (ddlFromEmployees.SelectedItem.Text.Trim() != "" && ddlToEmployee.SelectedItem.Text.Trim() != "")
            {
                // This opens a parenthesis that stays open. The OR clauses appended after the
                // branches close it.
                XQUERY += " AND (A.EMP_NO IN (";
                int tempFrom = 0;
                int tempTo = 0;
                if (ddlFromEmployees.SelectedIndex > ddlToEmployee.SelectedIndex)
                {
                    tempFrom = ddlToEmployee.SelectedIndex;
                    tempTo = ddlFromEmployees.SelectedIndex;
                }
                else
                {
                    tempFrom = ddlFromEmployees.SelectedIndex;
                    tempTo = ddlToEmployee.SelectedIndex;
                }

                for (int i = tempFrom; i <= tempTo; i++)
                {
                    XQUERY += "'" + ddlFromEmployees.Items[i].Text.Trim().Replace("'", "''") + "'";
                    if (i != tempTo)
                        XQUERY += ", ";
                }
                XQUERY += ")";
            }
            else
            {
                // The single-employee forms also leave the outer parenthesis open for the OR
                // clauses that follow.
                if (ddlFromEmployees.SelectedItem.Text.Trim() == "")
                    XQUERY += " AND (A.EMP_NO = '" + ddlToEmployee.SelectedItem.Text.Trim().Replace("'", "''") + "'";
                else if (ddlToEmployee.SelectedItem.Text.Trim() == "")
                    XQUERY += " AND (A.EMP_NO = '" + ddlFromEmployees.SelectedItem.Text.Trim().Replace("'", "''") + "'";
            }
            // Because these ORs sit inside the employee group, rows with empty, null or ADMIN
            // EMP_NO are kept whatever the employee range. So are rows whose EMP_NO is a user ID
            // in USER_ACCESS_PROFILE and that belong to one of the six profile tables. Newest
            // changes come first.
            XQUERY += " OR A.EMP_NO = '' OR A.EMP_NO IS NULL OR A.EMP_NO = 'ADMIN' OR (A.EMP_NO IN (SELECT DISTINCT USERID FROM USER_ACCESS_PROFILE) AND (A.TABLENAME IN ('USER_PROFILE', 'USER_ACCESS_PROFILE', 'GROUP_PROFILE', 'GROUP_PROFILE_DETAILS', 'GROUP_PROFILE_MASTER', 'GROUP_USER_PROFILE')))) ORDER BY A.TRANSTAMP DESC;";
            NewConnection();
            DTReport = new DataTable();
            this.DB.FillTable(XQUERY, true, ref DTReport);
            EndConnection();

            // Each value is tried as a date and then as a number. A failed conversion is silently
            // skipped, leaving the text unchanged.
            for (int i = 0; i < DTReport.Rows.Count; i++)
            {
                //for payroll_date
                try
                {
                    // A value that converts to DateTime is rewritten through ResetDateTime. The
                    // later numeric attempt then runs on this rewritten text.
                    DateTime dt3 = Convert.ToDateTime(DTReport.Rows[i]["NEW_VALUE"].ToString());
                    DTReport.Rows[i]["NEW_VALUE"] = cn.ResetDateTime(dt3).ToString();
                }
                catch { }

                try
                {
                    DateTime dt3 = Convert.ToDateTime(DTReport.Rows[i]["OLD_VALUE"].ToString());
                    DTReport.Rows[i]["OLD_VALUE"] = cn.ResetDateTime(dt3).ToString();
                }
                catch { }

                //for number
                try
                {
                    // Values that parse as double are reformatted with the "N" format through
                    // FormatString.
                    double doubleTmp;
                    doubleTmp = double.Parse(DTReport.Rows[i]["NEW_VALUE"].ToString());
                    string strTmp = cn.FormatString(doubleTmp, "N");
                    DTReport.Rows[i]["NEW_VALUE"] = strTmp;

                }
                catch { }

                try
                {
                    double doubleTmp;
                    doubleTmp = double.Parse(DTReport.Rows[i]["OLD_VALUE"].ToString());
                    string strTmp = cn.FormatString(doubleTmp, "N");
                    DTReport.Rows[i]["OLD_VALUE"] = strTmp;
                }
                catch { }

                // NEW_VALUE is first cut to 15 characters, so the 17-character limit below does
                // not change it further.
                if (DTReport.Rows[i]["NEW_VALUE"].ToString().Length > 15)
                    DTReport.Rows[i]["NEW_VALUE"] = DTReport.Rows[i]["NEW_VALUE"].ToString().Substring(0, 15);
            }

            dtTemp = dtTo.AddDays(-1);

            // The limits are EMP_NAME 18 characters and OLD_VALUE/NEW_VALUE 17 characters, applied
            // after trimming.
            if (DTReport != null && DTReport.Rows.Count > 0)
            {
                for (int j = 0; j < DTReport.Rows.Count; j++)
                {
                    if (DTReport.Rows[j]["EMP_NAME"] != null && DTReport.Rows[j]["EMP_NAME"].ToString().Trim().Length > 18)
                        DTReport.Rows[j]["EMP_NAME"] = DTReport.Rows[j]["EMP_NAME"].ToString().Trim().Substring(0, 18);
                    if (DTReport.Rows[j]["OLD_VALUE"] != null && DTReport.Rows[j]["OLD_VALUE"].ToString().Trim().Length > 17)
                        DTReport.Rows[j]["OLD_VALUE"] = DTReport.Rows[j]["OLD_VALUE"].ToString().Trim().Substring(0, 17);
                    if (DTReport.Rows[j]["NEW_VALUE"] != null && DTReport.Rows[j]["NEW_VALUE"].ToString().Trim().Length > 17)
                        DTReport.Rows[j]["NEW_VALUE"] = DTReport.Rows[j]["NEW_VALUE"].ToString().Trim().Substring(0, 17);
                }
            }
            if (DTReport != null && DTReport.Rows.Count > 0)
            {
                for (int j = 0; j < DTReport.Rows.Count; j++)
                {
                    if (DTReport.Rows[j]["EMP_NAME"] != null && DTReport.Rows[j]["EMP_NAME"].ToString().Trim().Length > 18)
                        DTReport.Rows[j]["EMP_NAME"] = DTReport.Rows[j]["EMP_NAME"].ToString().Trim().Substring(0, 18);
                    if (DTReport.Rows[j]["OLD_VALUE"] != null && DTReport.Rows[j]["OLD_VALUE"].ToString().Trim().Length > 17)
                        DTReport.Rows[j]["OLD_VALUE"] = DTReport.Rows[j]["OLD_VALUE"].ToString().Trim().Substring(0, 17);
                    if (DTReport.Rows[j]["NEW_VALUE"] != null && DTReport.Rows[j]["NEW_VALUE"].ToString().Trim().Length > 17)
                        DTReport.Rows[j]["NEW_VALUE"] = DTReport.Rows[j]["NEW_VALUE"].ToString().Trim().Substring(0, 17);
                }
            }




            // The data set returned holds DTReport under the name DTAUDIT. The template's
            // named ranges refer to that name.
            DTReport.TableName = "DTAUDIT";
            // This is the set FlexCelReport receives. A null from this method stops the export.
            DataSet dsReport = new DataSet();
            dsReport.Tables.Add(DTReport);
            base.CloseDB();
            return dsReport;
        }


        /// <summary>
        /// Returns the COMPANY column of the first company profile row, or an empty string when the
        /// adapter reports no company table.
        /// </summary>
        protected string GetCompanyName()
        {
            base.OpenDB();
            string strCompany = string.Empty;
            // The adapter fills DbConn's dataset under CompanynameAdapter.CompanyTableName, and
            // the next lines read that table from it.
            bool isCompanyAvailabe = this.adpCompanyname.OpenTableCompanyProfile(ref DbConn, false, CompanynameAdapter.CompanyTableName);
            if (!isCompanyAvailabe)
            {
                return "";
            }
            else
            {
                // Only the first row is used, so the table must hold at least one row when the
                // adapter reports success.
                DataRow rowCompany = DbConn.dbDataSet.Tables[CompanynameAdapter.CompanyTableName].Rows[0];
                strCompany = rowCompany["COMPANY"].ToString().Trim();
                base.CloseDB();
                return strCompany;
            }
        }

        /// <summary>
        /// Opens the audit template, fills it with LoadData's DTAUDIT table and header values, and
        /// returns the workbook. It returns null when the data or template step fails, after
        /// showing a message.
        /// </summary>
        private ExcelFile CreateReport()
        {
            try
            {
                // Load the template

                XlsFile xls = new XlsFile(true);
                // The relative path is resolved against the page through MapPath.
                string _templatePath = "../upload/reportflex/auditReport_UP.xls";
                // The period strings are set before LoadData so the header shows exactly what the
                // user typed.
                sPeriodFrom = txtStartDate.Text;
                sPeriodTo = txtEndDate.Text;
                DataSet dsGen = null;


                dsGen = new DataSet();
                dsGen = LoadData();

                //Open the file using our template
                if (!string.IsNullOrEmpty(_templatePath))
                {
                    xls.Open(base.Page.MapPath(_templatePath));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        if (dsGen != null)
                        {
                            // The whole data set is added, so the template's named ranges find the
                            // rows by the table name DTAUDIT.
                            fr.AddTable(dsGen);

                            // CompanyName, UserID and PeriodFromAndTo are the value names the
                            // template's tags must use.
                            fr.SetValue("CompanyName", GetCompanyName());
                            fr.SetValue("UserID", EPayrollSession.sUserId);
                            fr.SetValue("PeriodFromAndTo", " From " + sPeriodFrom + " To " + sPeriodTo);
                            // Run writes the report into xls in memory. The template file on disk
                            // is not saved over.
                            fr.Run(xls);

                            return xls;
                        }

                        else
                            return null;

                    }

                }
                else
                {
                    MsgBox.MsgPrompt(this.Page, "Invalid file path for template!");

                    return null;
                }

            }
            catch (Exception ex)
            {
                // Out-of-memory failures are detected from the message text and get a
                // shorter-range hint. Any other exception's message is shown as is.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(Page, ex.Message);
                    return null;
                }

            }
        }

        /// <summary>
        /// Output format chosen by the button handlers.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }

        /// <summary>
        /// Builds the workbook and streams it as an attachment in the chosen format. It does
        /// nothing when CreateReport returns null, and it shows any error raised while writing.
        /// </summary>
        public void ExportReport(ReportFormat reportFormat)
        {
            ExcelFile xls = null;
            xls = CreateReport();



            try
            {

                if (xls != null)
                {

                    using (MemoryStream stream = new MemoryStream())
                    {
                        switch (reportFormat)
                        {
                            case ReportFormat.Excel:

                                // Row heights are autofitted across the workbook before saving.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                                // Saved as .xlsx into memory and then rewound, so the whole buffer
                                // can be sent with an exact Content-Length.
                                xls.Save(stream, FlexCel.Core.TFileFormats.Xlsx);
                                stream.Position = 0;
                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=UserPasswordAudit.xlsx");
                                Response.AddHeader("Content-Length", stream.Length.ToString());
                                Response.ContentEncoding = Encoding.UTF8;
                                Response.ContentType = "application/ms-excel";
                                Response.BinaryWrite(stream.ToArray());
                                // A cookie named fileDownloadToken carries the value of the
                                // TokenValue hidden field back with the file.
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));


                                // Ending this way stops the normal page output after the file
                                // without Response.End. Otherwise the page's HTML would be
                                // appended to the download.
                                HttpContext.Current.Response.Flush(); // Sends all currently buffered output to the client.
                                HttpContext.Current.Response.SuppressContent = true;  // Gets or sets a value indicating whether to send HTTP content to the client.
                                HttpContext.Current.ApplicationInstance.CompleteRequest(); // Causes ASP.NET to bypass all events and filtering in the HTTP pipeline chain of execution and directly execute the EndRequest event.
                                break;

                            case ReportFormat.PDF:
                                // The PDF is laid out on landscape A4.
                                TPaperSize PSize = TPaperSize.A4_Rotated;



                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    pdf.PageSize = new FlexCel.Core.TPaperDimensions(PSize);
                                    // All fonts are replaced during PDF rendering.
                                    pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                                    // Export to pdf
                                    xls.ActiveSheet = 1;
                                    // Sheet 1 is exported; FlexCel numbers sheets from 1.
                                    pdf.Workbook = xls;


                                    pdf.BeginExport(stream);
                                    pdf.ExportSheet();
                                    pdf.EndExport();
                                    stream.Position = 0;

                                    Response.Clear();
                                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                                    Response.AddHeader("Content-Disposition", "attachment; filename=UserPasswordAudit.pdf");
                                    Response.AddHeader("Content-Length", stream.Length.ToString());
                                    Response.ContentEncoding = Encoding.UTF8;
                                    Response.ContentType = "application/pdf";
                                    Response.BinaryWrite(stream.ToArray());
                                    Response.Flush();
                                    // Response.End stops the request here, after the PDF bytes
                                    // have been flushed.
                                    Response.End();


                                }
                                break;



                        }
                    }


                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false);

            }
        }
        #endregion


        #region Button Events

        /// <summary>
        /// The PDF export is refused when wage hiding is on or when no employees were loaded into
        /// the range list.
        /// </summary>
        protected void btnPDF_Click(object sender, EventArgs e)
        {
            if (EPayrollSession.sIsWageHIde == "Y")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "You do not have the access right to view.\\nDue to Hide Wage=YES", false);
                return;
            }
            // An empty employee list means no range can be built, so the export stops with a
            // warning.
            if (ddlFromEmployees.Items.Count == 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Employee number not found.", false);
                return;
            }
            ExportReport(ReportFormat.PDF);
        }

        /// <summary>
        /// Runs the same checks as the PDF handler, then exports to Excel.
        /// </summary>
        protected void btnExcelExport_Click(object sender, EventArgs e)
        {
            if (EPayrollSession.sIsWageHIde == "Y")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "You do not have the access right to view.\\nDue to Hide Wage=YES", false);
                return;
            }
            if (ddlFromEmployees.Items.Count == 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Employee number not found.", false);
                return;
            }
            ExportReport(ReportFormat.Excel);
        }
        #endregion

    }
}
