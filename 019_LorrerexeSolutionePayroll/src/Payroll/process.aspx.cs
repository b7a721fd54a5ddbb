/*
 * An ASP.NET page that runs payroll processing for one period and cycle. Each request follows the
 * same order. Page_Load opens a new PayrollRunAdapter, and RetrieveSessionData fills the period,
 * cycle, batch group and queries. InitializeControls then runs on first load only, followed by
 * ReInitiliazeControls. Finally the employee list is loaded into Session. ReInitiliazeControls
 * reads results left in Session by a run: the performance grid, the latest message log ID, a table
 * of pending audit rows and a bank/nett flag. It turns them into FlexCel Excel reports, popups and
 * warnings, then clears most of those keys so each shows once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlexCel.Core;
using FlexCel.Report;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json.Linq;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript;
using Lorrerex.WebUtil;
using Newtonsoft.Json;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class process : EPayrollBasePage
    {
        /// <summary>
        /// These flags are set back to false after CreateReport or CreateReportInvalidAudit builds
        /// a workbook. ReInitiliazeControls copies them into Session next to the error report.
        /// </summary>
        private bool bonusError;
        private bool specialError;
        private bool festError;

        #region Variable Declaration

        /// <summary>
        /// These are server controls matched by ID to the page markup. They are only usable from
        /// Page_Load onward, so InitializeControls and ReInitiliazeControls must not run earlier.
        /// </summary>
        protected HtmlForm form1;
        protected ScriptManager scriptManager;
        protected HtmlTable password_table_body;
        protected HtmlTableRow row_password;
        protected HtmlInputPassword inputpassword;
        protected HiddenField hfSkipApproval;
        protected Button Button1;
        protected CheckBox chkCheckAll;
        protected HtmlGenericControl divGrid;
        protected GridView gvIncorrect;
        protected Button btnProcessTest;
        protected HtmlInputButton btnProcess;
        protected HtmlInputButton btnStop;
        protected Button btnClear;
        protected Button btnAdHoc;
        protected Label lblHeader;
        protected EO.Web.ProgressBar pbProcessStatus;
        protected RadioButtonList rblist1;
        protected HtmlTable tblImportantNote;
        protected Label lblIm;
        protected Label lblImportantNote;
        protected Label lblBatchGroup;
        protected DropDownList ddlBatchGroup;
        protected Label lblCompanySelect;
        protected Label lblQueryTypeandName;
        protected Label lblEmpCountText;
        protected Label lblempcount;
        protected HtmlTableRow trnote;
        protected Label lbl1;
        protected Label lbl2;
        protected Label lblHead;
        protected HtmlGenericControl divPerformance;
        protected GridView gvPerformance;
        protected TextBox txtLogMessageBox;
        protected Label lblProcessStatus;
        protected HiddenField hfSelectQuery;
        protected HiddenField hfPeriod;
        protected HiddenField hfCycle;
        protected Button btnClearByEmpNo;

        public string sSQLFilterPastYear
        {
            get { return _sSQLFilterPastYear; }
            set { _sSQLFilterPastYear = value; }
        }
        /// <summary>
        /// RetrieveSessionData fills these by ref through the adapter on every request. PERIOD and
        /// CYCLE are joined as PERIOD/CYCLE in the page header and in both report titles.
        /// </summary>
        private string PERIOD;
        private string CYCLE;
        private string XQUERY;
        private string UQUERY;
        private string BQUERY;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected Panel pnlBlockUI;
        protected Label Label2;
        /// <summary>
        /// This holds the trimmed value of the selected batch group, or DEFAULT when no dropdown
        /// item is selected. It is recomputed in both RetrieveSessionData and ReInitiliazeControls.
        /// </summary>
        private string BATCH_GROUP;
        private DataTable dtEmpStatus;

        /// <summary>
        /// iMessageLogID is the baseline log ID and iNewMessageLogID is the latest one. When the
        /// latest exceeds the baseline on a postback, new PROCESS log entries exist and the error
        /// report is shown.
        /// </summary>
        int iMessageLogID = 0;
        int iNewMessageLogID = 0;


        /// <summary>
        /// InitializeControls zeroes these timing totals on first load only.
        /// </summary>
        private TimeSpan TOTALEXECUTIONTIME;
        private TimeSpan TOTALINITIALIZATION;
        private TimeSpan TOTALBASIC;
        private TimeSpan CALCNPLOTGRP;
        private TimeSpan B4PAYTRX;
        private TimeSpan TOTALCPF;
        private TimeSpan TOTALGRP;
        private TimeSpan TOTALALLOW;
        private TimeSpan TOTALLEAVE;
        private TimeSpan TOTALSHIFT;
        private TimeSpan TEST;
        private TimeSpan CLEANUP;
        private TimeSpan TOTALRESTDAY;

        myDBConnect DB;
    private System.Data.IDbConnection CONNECTIONS;
    private DataTable _PERFORMANCE;

        /// <summary>
        /// tblRight and tblLeft get the same columns, in the same order, in InitializeControls.
        /// tblBatch is created there with no columns.
        /// </summary>
        private DataTable tblLeft;
        private DataTable tblRight;
        private DataTable tblBatch;

        /// <summary>
        /// Page_Load sets this to the employee row count on each request.
        /// </summary>
        private int iTotalCntr;
        private int iCntr;
        private Dictionary<string, string> RESULTLIST = new Dictionary<string, string>();
        private string _sUser;
        private string _sUserId;
        private string _sServer;

        Library lib = null;
        private string _sSQLFilterPastYear;
        /// <summary>
        /// A new adapter is created per request. Page_Load opens its connection first and closes it
        /// last, so ReInitiliazeControls and CreateReport run while it is open.
        /// </summary>
        private PayrollRunAdapter _RunObj;

        public PayrollRunAdapter RunObj
        {
            get { return _RunObj; }
            set { _RunObj = value; }
        }

        private string _sCountry;

        public string sCountry
        {
            get { return _sCountry; }
            set { _sCountry = value; }
        }
        private string _sDBName;

        public string sDBName
        {
            get { return _sDBName; }
            set { _sDBName = value; }
        }
        private string _sCompanyCode;

        public string sCompanyCode
        {
            get { return _sCompanyCode; }
            set { _sCompanyCode = value; }
        }
        private string _sCompanyName;

        public string sCompanyName
        {
            get { return _sCompanyName; }
            set { _sCompanyName = value; }
        }

        /// <summary>
        /// ReInitiliazeControls rebuilds this at its end with PERIOD, CYCLE and BATCH_GROUP.
        /// Page_Load then passes it to GetEmployeeTable, so it must be built before that call.
        /// </summary>
        private Dictionary<string, Object> _dic;

        public Dictionary<string, Object> dic
        {
            get { return _dic; }
            set { _dic = value; }
        }

        private int _ShowDialog = 0;

        public int ShowDialog
        {
            get { return _ShowDialog; }
            set { _ShowDialog = value; }
        }

        private string _ShowURL;

        public string ShowURL
        {
            get { return _ShowURL; }
            set { _ShowURL = value; }
        }

        private int _ShowLORREVEXReport = 0;

        public int ShowLORREVEXReport
        {
            get { return _ShowLORREVEXReport; }
            set { _ShowLORREVEXReport = value; }
        }

        /// <summary>
        /// tblEmployee is rebuilt on every request and stored in Session["dtEmployee"].
        /// </summary>
        DataTable tblEmployee;
        DataTable tblTransactions;
        #endregion
        /// <summary>
        /// PERIOD and CYCLE must already be set by RetrieveSessionData, because ToString on a null
        /// PERIOD would throw. For example, PERIOD X and CYCLE Y give the header Process Payroll
        /// [X/Y].
        /// </summary>
        protected void InitializeControls()
        {
            EO.Web.Runtime.DebugLevel = 0;

            lblHeader.Text = "Process Payroll [" + PERIOD.ToString() + "/" + CYCLE.ToString() +"]";

            
            // The two tables below take identical column lists. A column added to one list is not
            // added to the other automatically.
            tblRight = new DataTable();
            tblLeft = new DataTable();
            tblRight.Columns.Add("EMP_NO", System.Type.GetType("System.String"));
            tblRight.Columns.Add("EMP_NAME", System.Type.GetType("System.String"));
            tblRight.Columns.Add("DOB", System.Type.GetType("System.DateTime"));
            tblRight.Columns.Add("HIRED_DATE", System.Type.GetType("System.DateTime"));
            tblRight.Columns.Add("IS_SEMI_MTH", System.Type.GetType("System.String"));
            tblRight.Columns.Add("PR_APPROVE_DATE", System.Type.GetType("System.String"));
            tblRight.Columns.Add("FUND_LEVY", System.Type.GetType("System.String"));
            tblRight.Columns.Add("FWL_TO_PR_DATE", System.Type.GetType("System.DateTime"));
            tblRight.Columns.Add("CLASSIFICATION_CODE", System.Type.GetType("System.String"));
            tblRight.Columns.Add("DAY_WORK_PERWEEK", System.Type.GetType("System.Double"));
            tblRight.Columns.Add("DAYRATE_FMLR_CODE", System.Type.GetType("System.String"));
            tblRight.Columns.Add("EE_VOLNTRY_FUND", System.Type.GetType("System.Double"));
            tblRight.Columns.Add("EMP_PASS_CANCEL", System.Type.GetType("System.DateTime"));
            tblRight.Columns.Add("EMP_PASS_EXPIRY", System.Type.GetType("System.DateTime"));
            tblRight.Columns.Add("EMP_PASS_ISSUE_DATE", System.Type.GetType("System.DateTime"));
            tblRight.Columns.Add("ER_VOLNTRY_FUND", System.Type.GetType("System.Double"));
            tblRight.Columns.Add("FUND_CLASS", System.Type.GetType("System.String"));
            tblRight.Columns.Add("FCURR_CODE", System.Type.GetType("System.String"));
            tblRight.Columns.Add("FUND_INITIAL", System.Type.GetType("System.String"));
            tblRight.Columns.Add("HRS_WORK_PERYEAR", System.Type.GetType("System.Double"));
            tblRight.Columns.Add("IS_CP22A_OLD", System.Type.GetType("System.String"));
            tblRight.Columns.Add("MID_MTH_AMT", System.Type.GetType("System.Double"));
            tblRight.Columns.Add("MID_MTH_PERCENT", System.Type.GetType("System.Double"));
            tblRight.Columns.Add("NK_NO", System.Type.GetType("System.String"));
            tblRight.Columns.Add("NPLRATE_FMLR_CODE", System.Type.GetType("System.String"));
            tblRight.Columns.Add("PAY_GROUP", System.Type.GetType("System.String"));
            tblRight.Columns.Add("PAY_TYPE", System.Type.GetType("System.String"));
            tblRight.Columns.Add("POINT_AMT", System.Type.GetType("System.Double"));
            tblRight.Columns.Add("RFUND_CODE1", System.Type.GetType("System.String"));
            tblRight.Columns.Add("RFUND_CODE2", System.Type.GetType("System.String"));
            tblRight.Columns.Add("SERVICE_CODE", System.Type.GetType("System.String"));
            tblRight.Columns.Add("SERVICE_POINT", System.Type.GetType("System.Double"));
            tblRight.Columns.Add("SVS_PERIOD", System.Type.GetType("System.String"));
            tblRight.Columns.Add("SVS_PERCENT", System.Type.GetType("System.Double"));
            tblRight.Columns.Add("TERMINATION_DATE", System.Type.GetType("System.DateTime"));
            tblRight.Columns.Add("VOLNTRY_DESC", System.Type.GetType("System.String"));
            tblRight.Columns.Add("TOTAL_SERVAMT", System.Type.GetType("System.Double"));
            tblRight.Columns.Add("BONUS_FACTOR", System.Type.GetType("System.Double"));
            tblRight.Columns.Add("JOB_GRADE_CODE", System.Type.GetType("System.String"));
            tblRight.Columns.Add("CATEGORY", System.Type.GetType("System.String"));
            tblRight.Columns.Add("CONFIRM_ON_DATE", System.Type.GetType("System.DateTime"));
            tblRight.Columns.Add("CONFIRM_DUE_DATE", System.Type.GetType("System.DateTime"));
            tblRight.Columns.Add("SECTION_CODE", System.Type.GetType("System.String"));
            tblRight.Columns.Add("GENERATEDB4", System.Type.GetType("System.Double"));
            tblRight.Columns.Add("FWL1TOFWL2", System.Type.GetType("System.String"));
            tblRight.Columns.Add("FWLCHGDATE", System.Type.GetType("System.DateTime"));
            tblRight.Columns.Add("BENEFIT_SCHEME", System.Type.GetType("System.String"));
            tblRight.Columns.Add("LOCAL_CURR_CODE", System.Type.GetType("System.String"));
            tblRight.Columns.Add("RENEWAL", System.Type.GetType("System.String"));
            tblRight.Columns.Add("STOP_STDATE", System.Type.GetType("System.DateTime"));
            tblRight.Columns.Add("STOP_ENDDATE", System.Type.GetType("System.DateTime"));
            tblRight.Columns.Add("EMPLOYER_CPF_REF", System.Type.GetType("System.String"));
            tblRight.Columns.Add("CATEGORY_CODE", System.Type.GetType("System.String"));
            tblRight.Columns.Add("IS_CHG_FUND", System.Type.GetType("System.String"));

            tblLeft.Columns.Add("EMP_NO", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("EMP_NAME", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("DOB", System.Type.GetType("System.DateTime"));
            tblLeft.Columns.Add("HIRED_DATE", System.Type.GetType("System.DateTime"));
            tblLeft.Columns.Add("IS_SEMI_MTH", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("PR_APPROVE_DATE", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("FUND_LEVY", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("FWL_TO_PR_DATE", System.Type.GetType("System.DateTime"));
            tblLeft.Columns.Add("CLASSIFICATION_CODE", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("DAY_WORK_PERWEEK", System.Type.GetType("System.Double"));
            tblLeft.Columns.Add("DAYRATE_FMLR_CODE", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("EE_VOLNTRY_FUND", System.Type.GetType("System.Double"));
            tblLeft.Columns.Add("EMP_PASS_CANCEL", System.Type.GetType("System.DateTime"));
            tblLeft.Columns.Add("EMP_PASS_EXPIRY", System.Type.GetType("System.DateTime"));
            tblLeft.Columns.Add("EMP_PASS_ISSUE_DATE", System.Type.GetType("System.DateTime"));
            tblLeft.Columns.Add("ER_VOLNTRY_FUND", System.Type.GetType("System.Double"));
            tblLeft.Columns.Add("FUND_CLASS", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("FCURR_CODE", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("FUND_INITIAL", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("HRS_WORK_PERYEAR", System.Type.GetType("System.Double"));
            tblLeft.Columns.Add("IS_CP22A_OLD", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("MID_MTH_AMT", System.Type.GetType("System.Double"));
            tblLeft.Columns.Add("MID_MTH_PERCENT", System.Type.GetType("System.Double"));
            tblLeft.Columns.Add("NK_NO", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("NPLRATE_FMLR_CODE", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("PAY_GROUP", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("PAY_TYPE", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("POINT_AMT", System.Type.GetType("System.Double"));
            tblLeft.Columns.Add("RFUND_CODE1", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("RFUND_CODE2", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("SERVICE_CODE", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("SERVICE_POINT", System.Type.GetType("System.Double"));
            tblLeft.Columns.Add("SVS_PERIOD", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("SVS_PERCENT", System.Type.GetType("System.Double"));
            tblLeft.Columns.Add("TERMINATION_DATE", System.Type.GetType("System.DateTime"));
            tblLeft.Columns.Add("VOLNTRY_DESC", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("TOTAL_SERVAMT", System.Type.GetType("System.Double"));
            tblLeft.Columns.Add("BONUS_FACTOR", System.Type.GetType("System.Double"));
            tblLeft.Columns.Add("JOB_GRADE_CODE", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("CATEGORY", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("CONFIRM_ON_DATE", System.Type.GetType("System.DateTime"));
            tblLeft.Columns.Add("CONFIRM_DUE_DATE", System.Type.GetType("System.DateTime"));
            tblLeft.Columns.Add("SECTION_CODE", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("GENERATEDB4", System.Type.GetType("System.Double"));
            tblLeft.Columns.Add("FWL1TOFWL2", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("FWLCHGDATE", System.Type.GetType("System.DateTime"));
            tblLeft.Columns.Add("BENEFIT_SCHEME", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("LOCAL_CURR_CODE", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("RENEWAL", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("STOP_STDATE", System.Type.GetType("System.DateTime"));
            tblLeft.Columns.Add("STOP_ENDDATE", System.Type.GetType("System.DateTime"));
            tblLeft.Columns.Add("EMPLOYER_CPF_REF", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("CATEGORY_CODE", System.Type.GetType("System.String"));
            tblLeft.Columns.Add("IS_CHG_FUND", System.Type.GetType("System.String"));

            tblBatch = new DataTable();

            // This preselects the third option. ReInitiliazeControls may move the selection to the
            // first option when the transaction table has no data.
            rblist1.SelectedIndex = 2;

            TOTALEXECUTIONTIME = new TimeSpan();
            TOTALINITIALIZATION = new TimeSpan();
            TOTALBASIC = new TimeSpan();
            CALCNPLOTGRP = new TimeSpan();
            B4PAYTRX = new TimeSpan();
            TOTALCPF = new TimeSpan();
            TOTALGRP = new TimeSpan();
            TOTALALLOW = new TimeSpan();
            TOTALLEAVE = new TimeSpan();
            TOTALRESTDAY = new TimeSpan();
            TOTALSHIFT = new TimeSpan();
            TEST = new TimeSpan();
            CLEANUP = new TimeSpan();            

            // Clearing the saved baseline makes ReInitiliazeControls take the latest log ID as the
            // baseline. On first load the popup also cannot open, because IsPostBack is false.
            Session["MESSAGELOGIDNORMAL"] = null;
        }

        /// <summary>
        /// This opens the base page connection and loads the company profile into CompanyTable. It
        /// returns the trimmed COMPANY value of the first row, or an empty string when the table
        /// cannot be opened.
        /// </summary>
        public string GetCompanyName()
        {
            base.OpenDB();
            string sCompanyName = string.Empty;
            CompanynameAdapter CompanyNameObj = new CompanynameAdapter();
            bool b = CompanyNameObj.OpenTableCompanyProfile(ref this.DbConn, false, "CompanyTable");
            if (!b)
            {
                return "";
            }

            // Only the first row is read. A table with no rows would make Rows[0] throw.
            DataRow dRow = this.DbConn.dbDataSet.Tables["CompanyTable"].Rows[0];
            sCompanyName = dRow["COMPANY"].ToString().Trim();

            base.CloseDB();
            return sCompanyName;

        }

        /// <summary>
        /// This builds the error-log workbook for ErrorReport.aspx from the PROCESS message log of
        /// this period and cycle, taken from the baseline iMessageLogID. It fills the
        /// ErrorReport.xls template and returns the workbook. It returns null only when the
        /// template path is empty.
        /// </summary>
        public ExcelFile CreateReport()
        {
            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);

            // ErrorCount comes from this separate count call, not from the row count of the table
            // fetched below.
            int iCount = RunObj.GetMessageLogCount(PERIOD, CYCLE, "PROCESS", iMessageLogID);
            string sTemplate = "Reports/ErrorReport.xls";

            DataSet dsData = new DataSet();

            DataTable dt = RunObj.GetMessageLog(PERIOD, CYCLE, "PROCESS", iMessageLogID, false);
            // FlexCelReport binds a table to the template by name, so this name must match the
            // range the template uses.
            dt.TableName = "dtErrorLog";
            dsData.Tables.Add(dt);
            dsData.AcceptChanges();

            if (!string.IsNullOrEmpty(sTemplate))
            {
                // MapPath resolves the relative template path against this page's folder.
                xls.Open(MapPath(sTemplate));

                using (FlexCelReport fr = new FlexCelReport())
                {
                    if (dsData != null)
                    {
                        fr.AddTable(dsData);                        

                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("UserID", (string)EPayrollSession.sUserId);
                        fr.SetValue("ErrorCount", iCount);
                        fr.SetValue("Period", PERIOD + "/" + CYCLE);

                        fr.Run(xls);

                        bonusError = false;
                        specialError = false;
                        festError = false;

                        return xls;
                    }

                    return null;
                }
            }
            else
            {
                MsgBox.MsgPrompt(this,"Invalid file path for template!");
                return null;
            }
        }

        /// <summary>
        /// This builds the pending or rejected employee workbook from a table the caller supplies.
        /// ErrorCount is that table's row count. The caller's table is renamed and attached to a
        /// new DataSet, so it must not already belong to another DataSet.
        /// </summary>
        public ExcelFile CreateReportInvalidAudit(DataTable dt)
        {
            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);

            string sTemplate = "Reports/AuditInvalidData.xls";

            DataSet dsData = new DataSet();

            dt.TableName = "dt_audit_pending";
            dsData.Tables.Add(dt);
            dsData.AcceptChanges();

            if (!string.IsNullOrEmpty(sTemplate))
            {
                xls.Open(MapPath(sTemplate));

                using (FlexCelReport fr = new FlexCelReport())
                {
                    if (dsData != null)
                    {
                        fr.AddTable(dsData);

                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("UserID", (string)EPayrollSession.sUserId);
                        fr.SetValue("ErrorCount", dt.Rows.Count);
                        fr.SetValue("Period", PERIOD + "/" + CYCLE);
                        // The customized-company setting is checked first and EmsApproval == Y
                        // second. When neither matches, no ReportName value is set.
                        if (EPayrollSession.Customize_Company == "LORREVEX")
                        {
                            fr.SetValue("ReportName", "Pending & Disapprove Employee(s) Listing.");
                        }
                        else if(EPayrollSession.EmsApproval == "Y")
                        {
                            fr.SetValue("ReportName", "EMS Pending / Rejected Listings.");
                        }
                        fr.Run(xls);

                        bonusError = false;
                        specialError = false;
                        festError = false;

                    return xls;
                    }

                    return null;
                }
            }
            else
            {
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
        }

        /// <summary>
        /// This runs on every request after RetrieveSessionData. It shows the outcome of the
        /// previous run and rebuilds dic for the employee query.
        /// </summary>
        protected void ReInitiliazeControls()
        {
            lblProcessStatus.Text = "";

            // This repeats the batch group choice of RetrieveSessionData, so both methods agree on
            // the dropdown value.
            if (ddlBatchGroup != null && ddlBatchGroup.SelectedIndex >= 0)
                BATCH_GROUP = ddlBatchGroup.SelectedValue.ToString().Trim();
            else
                BATCH_GROUP = "DEFAULT";

            pbProcessStatus.Value = 0;

            gvPerformance.DataSource = null;
            gvPerformance.DataBind();

            Session["AQUERY"] = null;

            // AQUERY is cleared just above, so this block runs whenever PERFORMANCE is in Session
            // and redisplays the last run's timings.
            if (Session["PERFORMANCE"] != null && (Session["AQUERY"] == null))
            {
                // When the transaction table holds data for this period and cycle, all three
                // options are enabled. Otherwise they are disabled and the first is selected.
                if (RunObj.GetTRXTableHasDataNew(PERIOD, CYCLE))
                {
                    rblist1.Items[0].Enabled = true;
                    rblist1.Items[1].Enabled = true;
                    rblist1.Items[2].Enabled = true;
                }
                else
                {
                    rblist1.Items[0].Enabled = false;
                    rblist1.Items[1].Enabled = false;
                    rblist1.Items[2].Enabled = false;
                    rblist1.SelectedIndex = 0;
                }

                gvPerformance.DataSource = (DataTable)Session["PERFORMANCE"];
                gvPerformance.DataBind();

                lblProcessStatus.Text = "Processing Finished!";
            }

            // A baseline saved in Session is used when present. Otherwise the latest log ID at
            // this moment becomes the baseline.
            if (Session["MESSAGELOGIDNORMAL"] != null && !string.IsNullOrEmpty(Session["MESSAGELOGIDNORMAL"].ToString()))
            {
                if (Session["MESSAGELOGIDNORMAL"] != null && !string.IsNullOrEmpty(Session["MESSAGELOGIDNORMAL"].ToString()))
                {
                    iMessageLogID = System.Convert.ToInt32(Session["MESSAGELOGIDNORMAL"].ToString());
                }
                else
                    iMessageLogID = 0;
            }
            else
            {
                iMessageLogID = RunObj.GetLastMessageLogID(false,"PROCESS", PERIOD, CYCLE);
            }

            // For example, a saved baseline of 40 and a latest ID of 42 on a postback open the
            // report. When no baseline was saved, both values come from the same lookup, so they
            // match unless an entry is written in between.
            iNewMessageLogID = RunObj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);

            if ((iNewMessageLogID > iMessageLogID) && (Page.IsPostBack))
            {
                // The workbook and flags are handed to ErrorReport.aspx through Session. The
                // baseline is cleared so the next request takes a fresh one.
                Session["MESSAGELOGIDNORMAL2"] = CreateReport();
                Session["bonusError"] = bonusError;
                Session["specialError"] = specialError;
                Session["festError"] = festError;
                Session["MESSAGELOGIDNORMAL"] = null;

                ShowDialogPopup(Page, "../Reports/ErrorReport.aspx", true, false, true, true, false, 1100, 600);
            }

            if ((EPayrollSession.Customize_Company == "LORREVEX") || (EPayrollSession.EmsApproval == "Y"))
            {
                // The table of excluded employees is read once and the key is cleared at once, so
                // the audit report and the confirmation appear a single time.
                if (Session["invalid_audit_approval_lorrevex"] != null)
                {
                    DataTable dt_audit_pending = (DataTable)Session["invalid_audit_approval_lorrevex"];
                    Session["invalid_audit_approval_lorrevex"] = null;

                    Session["InvalidAuditProcessReport"] = CreateReportInvalidAudit(dt_audit_pending);
                    Session["dtProStatus"] = null;

                    Windowpopup wmdl = new Windowpopup(Page);
                    wmdl.sPath = "../Reports/AuditInvalidData.aspx";
                    wmdl.sHeight = "200";
                    wmdl.sWidth = "500";
                    wmdl.bScriptManager = true;
                    wmdl.Show();

                    if (EPayrollSession.EmsApproval == "Y")
                    {
                        // The two branches differ only in the wording of the status: Rejected for
                        // the EmsApproval mode, Disapproved otherwise.
                        ConfirmationBoxForProcessPayroll(Page, MessageIcon.Warning, "Warning.!<br>Employee(s) with status ‘Pending’ or ‘Rejected’ is found and excluded from payroll processing.<br>Refer to EmsReportApproval.pdf Report for more details.<br><br><b><span style=\"float:right\">Do you want to continue Process Payroll?</span></b>", 700, true); 
                    }
                    else
                    {
                        ConfirmationBoxForProcessPayroll(Page, MessageIcon.Warning, "Warning.!<br>Employee(s) with status ‘Pending’ or ‘Disapproved’ is found and excluded from payroll processing.<br>Refer to EmsReportApproval.pdf Report for more details.<br><br><b><span style=\"float:right\">Do you want to continue Process Payroll?</span></b>", 700, true); 
                    }
                }
            }

            // The warning shows only on a postback when the flag equals T. The flag is then
            // cleared, so it appears once per run.
            if (Session["BankAndNettNotTally"] != null && Session["BankAndNettNotTally"].ToString().Trim() == "T" && Page.IsPostBack)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Process done!<br>Bank amount not tally with Nett Wage.<br>Please check at status section.", false, null);
                Session["BankAndNettNotTally"] = null;
            }

            dic = new Dictionary<string, Object>();

            dic.Add("PERIOD", PERIOD);
            dic.Add("CYCLE", CYCLE);
            dic.Add("BATCH_GROUP", BATCH_GROUP);
        }

        /// <summary>
        /// Every request: the run adapter, the period, cycle and queries of the session, the
        /// controls (first load only), the last run's results and the lock; then the employees of
        /// the period's batch group, kept in Session["dtEmployee"] for the run task.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A setting turns on only when its value is exactly 1. A missing setting or any other
            // value leaves it false.
            IsSkipTransactionInProcess = System.Configuration.ConfigurationManager.AppSettings["SkipTransactionInProcess"] == "1";
            DO_SPEED_UP_CPF = System.Configuration.ConfigurationManager.AppSettings["do_speed_up_cpf"] == "1";
            // This is assigned through the type name, so it is a static member shared by every
            // request in the process.
            Lorrerex.PayrollCore.DataAccess._EMP_PROS.CustomizeCompany = EPayrollSession.Customize_Company;

            // The order matters. The adapter must be open before RetrieveSessionData. PERIOD and
            // CYCLE must be set before InitializeControls. ReInitiliazeControls must build dic
            // before GetEmployeeTable uses it.
            RunObj = new PayrollRunAdapter();
            RunObj.OpenDB();
            RetrieveSessionData();
            if (!IsPostBack)
                InitializeControls();
            ReInitiliazeControls();
            CheckLockPeriod();

            tblEmployee = new DataTable();
            RunObj.GetEmployeeTable(XQUERY, UQUERY, BQUERY, ref tblEmployee, dic);
            Session["dtEmployee"] = tblEmployee;
            iTotalCntr = tblEmployee.Rows.Count;
            hfPeriod.Value = PERIOD;
            hfCycle.Value = CYCLE;
            // With a maximum of 100 and the value reset to 0 in ReInitiliazeControls, the bar runs
            // from 0 to 100.
            pbProcessStatus.Maximum = 100;
            RunObj.CloseDB();
        }

        /// <summary>
        /// The batch group is chosen first and passed to InitializeData, which fills the period,
        /// cycle, queries, company and user fields by ref. GetQueryDetails then may overwrite
        /// XQUERY, UQUERY, PERIOD and CYCLE.
        /// </summary>
        protected void RetrieveSessionData()
        {
            if (ddlBatchGroup != null && ddlBatchGroup.SelectedIndex >= 0)
                BATCH_GROUP = ddlBatchGroup.SelectedValue.ToString().Trim();
            else
                BATCH_GROUP = "DEFAULT";
            RunObj.InitializeData("E", BATCH_GROUP, ref CYCLE, ref PERIOD, ref XQUERY, ref UQUERY, ref BQUERY, ref _sCountry, ref _sDBName, ref _sCompanyCode, ref _sCompanyName, ref _sUser, ref _sUserId, ref _sServer);
            RunObj.GetQueryDetails(ref XQUERY, ref UQUERY, ref PERIOD, ref CYCLE);
        }
    }
}
