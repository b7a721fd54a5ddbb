/*
 * Runs a payroll transfer for one period, cycle and batch group over the employees queued in
 * TABLE_REF, and reports the results on this page. Page_Load loads settings, session period and
 * cycle, the queued employees and any reconcile employees, then fills the dropdowns and sets up
 * the progress bar. When the EO.Web progress bar fires RunTask, one of three country engines
 * validates data, calls TransferStart for each employee, writes audit rows and clears TABLE_REF.
 * It leaves its results in Session keys such as PROCESSED, procesingEmp, PERFORMANCE, EMPSTATS and
 * ERRORMSG. A later postback (Page_Load, then btnHiddenPostBack_Click) reads those keys to show
 * the status text, error log, performance grid and popups. The other handlers build check-sum
 * grids, FlexCel Excel and PDF reports, and per-user text log files.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.Payroll
{
    #region Using Directives
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;
    using EO.Web;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Xml.Linq;
    using System.IO;
    using System.Text;
    using FlexCel.Core;
    using FlexCel.XlsAdapter;
    using FlexCel.Report;
    using FlexCel.Render;

    using Lorrerex.PayrollCore.DataAccess;
    using Lorrerex.PayrollCore.BusinessLogic;
    using Lorrerex.PayrollCore.Core;
    using Lorrerex.PayrollCore.Connection;
    using Lib = Lorrerex.PayrollCore.Lib;
    using System.Threading;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.eSolution.ePayroll.Core;
    using EWSoftware.Web;
    using Lorrerex.WebUtil;
    using Lorrerex.DbUtil;
    using BO = Lorrerex.eSolution.ePayroll.BO;
    using DataAccess;
    using System.ServiceModel;
    using System.Globalization;
    using System.Diagnostics;
   

    #endregion

    public class payrolltransfer : EPayrollBasePage
    {
        #region Class Level Variables
        /// <summary>
        /// Four-digit year followed by a two-digit month: the code takes the year with Substring(0,
        /// 4) and the month with Substring(4, 2). Set by InitializeData, then replaced by the
        /// session value or the login period.
        /// </summary>
        private string PERIOD;
        /// <summary>
        /// Single-character cycle code from the ddlCycle list (E, S, M, B or 1 to 5). E turns on
        /// reconcile employees, S and B save the fund deduction choice, and B turns on bonus-code
        /// checks.
        /// </summary>
        private string CYCLE;
        /// <summary>
        /// Filter fragment filled by InitializeData. Its text is appended after other conditions,
        /// and it is also written to audit rows.
        /// </summary>
        private string XQUERY;
        /// <summary>
        /// Second filter fragment filled by InitializeData. It is concatenated with XQUERY for the
        /// reconcile, head-count and clear-period queries.
        /// </summary>
        private string UQUERY;
        /// <summary>
        /// Database name handed to the payroll engines. Each engine method takes it from the
        /// session DbToken, or from the SqlDatabase app setting when there is no token.
        /// </summary>
        private string DBNAME;
        /// <summary>
        /// Year parsed from the selected period. Falls back to 1950 when the text cannot be parsed.
        /// </summary>
        private int iYEAR;
        /// <summary>
        /// Month parsed from the selected period. Falls back to 1 when the text cannot be parsed.
        /// </summary>
        private int iMONTH;
        /// <summary>
        /// True when the selected cycle is one of the weekly codes 1 to 5. Decides whether the
        /// month-based reconcile load runs.
        /// </summary>
        private bool IsWeekly = false;
        /// <summary>
        /// Connection wrapper owned by NewConnection and EndConnection. Each NewConnection call
        /// replaces it with a new instance.
        /// </summary>
        private myDBConnect DB;
        /// <summary>
        /// Live connection taken from DB after OpenDB. Handed to the _BATCH and _TABLE_REF data
        /// objects.
        /// </summary>
        private IDbConnection CONNECTIONS;
        /// <summary>
        /// Only ever set to null, by NewConnection, so data objects built from CONNECTIONS work
        /// without an explicit transaction.
        /// </summary>
        private IDbTransaction TRANSACTIONS;
        /// <summary>
        /// Setup value. Unless it is "1", the fund contribution dropdown is forced to YES and
        /// locked once end-cycle transactions exist for the period.
        /// </summary>
        private string Enabled_fundContributionDropdown = "";
        /// <summary>
        /// Normalised in Page_Load to "2" or empty. "2" adds the user query to the employee load
        /// and the check sums, and keeps TABLE_REF rows after a run.
        /// </summary>
        private string TranferEmployeeFollowUserQuery = "";
        /// <summary>
        /// Setup value. When it is "1", the Singapore engine runs with RELOADBASIC turned off.
        /// </summary>
        private string ImportOnlyNoReprocess = "";
        /// <summary>
        /// Employees queued for transfer, loaded on every request in Page_Load. The engines iterate
        /// it row by row, by EMP_NO and, for the bonus-due call, by department, type, workgroup,
        /// hire date and occupation.
        /// </summary>
        private DataTable tblEmployee;
        /// <summary>
        /// Allowance rows used by the allowance-code validation. Loaded for the current period and
        /// cycle, or unfiltered when the company is not LORREVEX.
        /// </summary>
        private DataTable tblAlow;
        /// <summary>
        /// Batch filter fragment from InitializeData. It is only appended to the clear-period query
        /// that runs after a failed TransferStart.
        /// </summary>
        private string BQUERY;
        /// <summary>
        /// Batch group for this request: the dropdown selection on postback, else "DEFAULT". Copied
        /// to each engine's BATCH_GROUP.
        /// </summary>
        private string BATCH_GROUP;
        /// <summary>
        /// Batch rows for the period and cycle that feed ddlBatchGroup. It is reordered so that
        /// DEFAULT is the first row.
        /// </summary>
        private DataTable tblBatch;
        /// <summary>
        /// TABLE_REF access object for the employee load. Released once the counts are known.
        /// </summary>
        private _TABLE_REF tableRef;
        /// <summary>
        /// Second TABLE_REF object used only for the allowance validation load. Set to null right
        /// after use.
        /// </summary>
        private _TABLE_REF tableRefAlw;
        /// <summary>
        /// Running counters passed by ref into each TransferStart call. They are reset to zero at
        /// the start of every engine method.
        /// </summary>
        private int iProcessCount;
        private int iNotProcessed;
        /// <summary>
        /// Payroll run adapter shared by most methods. Many methods replace it or null it, so each
        /// user reopens it with OpenDB before use.
        /// </summary>
        private PayrollRunAdapter Run_Obj;
        /// <summary>
        /// Per-employee status rows collected by the engines and stored in Session["EMPSTATS"] for
        /// the stats popup. Only the Singapore engine adds a STATUS_TYPE column.
        /// </summary>
        private DataTable dtEmpStatus;
        /// <summary>
        /// Employees not in TABLE_REF that still need processing. After Page_Load it is kept in
        /// Session["RECONCILE_EMP"] and read back from there by the engines.
        /// </summary>
        private DataTable dtReconcileEmployees;
        /// <summary>
        /// Connection and company values returned by InitializeData. NewConnection needs the
        /// database, server and user values, and the engines' constructors need them too.
        /// </summary>
        private string _sDBName;
        private string _sCountry;
        private string _sCompanyCode;
        private string _sCompanyName;
        private string _sUser;
        private string _sUserId;
        private string _sServer;
        /// <summary>
        /// Customization flag read from the session token. Only "1" shows the CPF maximum checkbox.
        /// </summary>
        private string sCustomizedTORMENEX;
        /// <summary>
        /// Accumulates the text shown in txtStatus. The Singapore engine swaps in a fresh builder
        /// after validation passes, so the final log holds only processing lines.
        /// </summary>
        private StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Last message-log id seen before processing. Stored in Session["MESSAGELOGIDTRX"] so the
        /// hidden postback can tell which log rows are new.
        /// </summary>
        private int iMessageLogID = 0;
        /// <summary>
        /// Last message-log id read after processing. btnHiddenPostBack_Click compares it with
        /// iMessageLogID.
        /// </summary>
        private int iNewMessageLogID;
        /// <summary>
        /// Backing field for ShowDialog, reset to 0 at the start of every Page_Load.
        /// </summary>
        private int _ShowDialog;
        #endregion

        #region Controls
        protected System.Web.UI.HtmlControls.HtmlForm formPayrollTransfer;
        protected System.Web.UI.ScriptManager scriptManager;
        /// <summary>
        /// Value written back to the client as the fileDownloadToken cookie when the check-sum
        /// Excel file is sent.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        /// <summary>
        /// Client-filled elapsed time. Shown as the actual processing time when the ShowTimer
        /// setting is "1".
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfClock;
        protected System.Web.UI.WebControls.HiddenField hfSelectQuery;
        /// <summary>
        /// Combined count of queued and reconcile employees, written for the client side.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfTotalEmpNO;
        /// <summary>
        /// Button that posts back after processing so btnHiddenPostBack_Click can show the session
        /// results.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnHiddenPostBack;
        /// <summary>
        /// When the client sets it to "1", pending or disapproved approvals are only skipped per
        /// employee and no longer stop the run at validation.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfSkipApproval;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnPayrollTransferProcess;
        protected System.Web.UI.WebControls.Button btnCheckSum;
        protected System.Web.UI.WebControls.Button btnLoadFromApi;
        protected System.Web.UI.WebControls.Button btnCheckHeadCount;
        /// <summary>
        /// EO.Web progress bar. Its RunTask event drives the whole transfer, and each
        /// UpdateProgress call moves the bar and appends text.
        /// </summary>
        protected EO.Web.ProgressBar pbProcessStatus;
        protected System.Web.UI.WebControls.DropDownList ddlBatchGroup;
        protected System.Web.UI.WebControls.Label lblContribute;
        protected System.Web.UI.WebControls.DropDownList ddlContribute;
        protected System.Web.UI.WebControls.Label lblPeirod;
        protected System.Web.UI.WebControls.DropDownList ddlPeriod1;
        protected System.Web.UI.WebControls.DropDownList ddlCycle;
        protected System.Web.UI.WebControls.CheckBox chkTransferCPFMax;
        protected System.Web.UI.WebControls.Label lblTranferEmp;
        protected System.Web.UI.WebControls.Label lblExcludeEmp;
        protected System.Web.UI.WebControls.Label lblQuery;
        protected System.Web.UI.WebControls.Button btnDownloadProcessingLog;
        protected System.Web.UI.WebControls.Label lblCompletedTime;
        protected System.Web.UI.WebControls.Button btnExportToPDF;
        protected System.Web.UI.WebControls.TextBox txtStatus;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divPerformance;
        protected System.Web.UI.WebControls.GridView gvPerformance;
        protected System.Web.UI.WebControls.GridView gvErrorLog;
        protected System.Web.UI.UpdatePanel upSumCheck;
        protected System.Web.UI.WebControls.Button btnExportToClear;
        protected System.Web.UI.WebControls.Label lblTotalEmployeeCount;
        protected System.Web.UI.WebControls.Button btnExportToExcelCheckSum;
        protected System.Web.UI.WebControls.GridView gvCheckSum;
        /// <summary>
        /// Period and cycle echoed to hidden fields on every request for use on the client side.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfPeriod;
        protected System.Web.UI.WebControls.HiddenField hfCycle;
        #endregion

        #region Properties

        /// <summary>
        /// Dialog flag exposed to the page. Page_Load resets it to 0 on each request.
        /// </summary>
        public int ShowDialog
        {
            get { return _ShowDialog; }
            set { _ShowDialog = value; }
        }

        #endregion Properties

        /// <summary>
        /// Escapes a value for a single-quoted SQL literal by doubling each quote, so ab'c becomes
        /// ab''c. A null value gives an empty string.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        #region Form Events

        /// <summary>
        /// Prepares the page on every request. It resolves period, cycle and batch group, loads the
        /// queued and reconcile employees, and fills the dropdowns on the first request. Then it
        /// sets the progress maximum, checks the period lock, and shows the results, popups and
        /// status text that an earlier RunTask left in session. The order matters: InitializeData
        /// must fill the connection fields before NewConnection, and the dropdowns must be bound
        /// before the weekly check and the lock check read them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ShowDialog = 0;
            GC.Collect();
            EO.Web.Runtime.DebugLevel = 0;

            #region Initialize Global Variables

            // Opened here and closed again after the contribution count. Most of the queries below
            // depend on it being open.
            Run_Obj = new PayrollRunAdapter();
            _EMP_PROS.CustomizeCompany = EPayrollSession.Customize_Company;
            Run_Obj.OpenDB();
            // On the first request the batch dropdown is not bound yet, so the group falls back to
            // DEFAULT. After that the posted selection is used.
            if (ddlBatchGroup != null && ddlBatchGroup.SelectedIndex >= 0)
                BATCH_GROUP = ddlBatchGroup.SelectedValue.ToString().Trim();
            else
                BATCH_GROUP = "DEFAULT";
            // Fills period, cycle, filters, country and connection values by reference. A failure
            // shows an error prompt, but the page goes on with whatever values were filled.
            if (!Run_Obj.InitializeData("E", BATCH_GROUP, ref CYCLE, ref PERIOD, ref XQUERY, ref UQUERY, ref BQUERY, ref _sCountry, ref _sDBName, ref _sCompanyCode, ref _sCompanyName, ref _sUser, ref _sUserId, ref _sServer))
                MsgBox.ErrPrompt(this.Page, "INITIALIZE DATA FAILED: " + Run_Obj.ErrMsg);
            // Only the first request seeds the session period and cycle and clears the processed
            // flag. Later requests keep the values that RunTask stored from the dropdowns.
            if (!IsPostBack)
            {
                Session["PERIODIMPORTPROC"] = PERIOD;
                Session["CYCLEIMPORTPROC"] = CYCLE;
                Session["PROCESSED"] = null;
            }

            

            // A non-empty session value wins over InitializeData. This keeps a period or cycle
            // chosen before a run after the postback that follows.
            PERIOD = Session["PERIODIMPORTPROC"] != null && !string.IsNullOrEmpty(Session["PERIODIMPORTPROC"].ToString()) ? Session["PERIODIMPORTPROC"].ToString() : PERIOD;
            CYCLE = Session["CYCLEIMPORTPROC"] != null && !string.IsNullOrEmpty(Session["CYCLEIMPORTPROC"].ToString()) ? Session["CYCLEIMPORTPROC"].ToString() : CYCLE;

            
            // LORREVEX always follows the login period and cycle and the cycle cannot be changed, so
            // the dashboard and the transfer stay on the same run.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                //To set same for process always in case of reporting officer personalized the query with his period and cycle from dashboard.
                PERIOD = LoginSession.Period;
                CYCLE = LoginSession.Cycle;

                ddlCycle.Enabled = false;
            }
            else
            {
                btnCheckHeadCount.Visible = false;
                btnDownloadProcessingLog.Visible = false;
            }

            // For end-of-month cycles with the TORMENEX option, employees still in the transaction
            // table but missing from the transfer are kept in the session to be processed as
            // reconcile rows.
            if (CYCLE == "E" && !Page.IsPostBack && EPayrollSession.Payroll_Custom_TORMENEX == "1") //payroll_custom_tormenex must be enable, If it disable means no need processs
            {
                // Loads transaction-table employees that are not in the transfer and stores them
                // as the reconcile list. For LORREVEX non-weekly runs the load further down
                // replaces it.
                dtReconcileEmployees = new DataTable();
                Run_Obj.GetTRXTableAllEmployeeNotEndInTransfer(PERIOD, ref dtReconcileEmployees);
                Session["RECONCILE_EMP"] = dtReconcileEmployees;
                
            }
            // A new visit drops any approval table left from an earlier run, so its report popup
            // is not shown again.
            if (!Page.IsPostBack)
                Session["invalid_audit_approval_lorrevex"] = null;

            Dictionary<string, object> exData = new Dictionary<string, object>();
            exData.Add("PERIOD", PERIOD);
            exData.Add("CYCLE", CYCLE);
            exData.Add("BATCH_GROUP", BATCH_GROUP);

            // Reads the customization flag straight from the token. It stays null when no token is
            // in session.
            if ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"] != null)
                sCustomizedTORMENEX = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX;

            // Opens the page's own connection, used by the batch load on the first request.
            NewConnection();
            BaseAdapter tBase = new BaseAdapter();
            // Loads the four setup parameters that switch optional behaviour on this page.
            Enabled_fundContributionDropdown = tBase.LoadSetupParam("enabled_fund_selection", "ePayroll");
            TranferEmployeeFollowUserQuery = tBase.LoadSetupParam("transfer_payroll_with_uquery", "ePayroll");
            ImportOnlyNoReprocess = tBase.LoadSetupParam("import_only_no_reprocess", "ePayroll");
            string sUseApiTable = tBase.LoadSetupParam("table_ref_api", "ePayroll");
            // The API load button is shown only when the table_ref_api parameter is "1".
            if (sUseApiTable == "1")
                btnLoadFromApi.Visible = true;
            else
                btnLoadFromApi.Visible = false;

            // Any value other than "2" is cleared, so the later checks only need to test for "2".
            if(TranferEmployeeFollowUserQuery != "2")
                TranferEmployeeFollowUserQuery = "";

            

            #endregion

            #region Get Payroll Date and Embedded Dropdown
            // First request only: reset the progress display and bind the period, cycle, batch
            // group and contribution dropdowns.
            if (!IsPostBack)
            {

                lblCompletedTime.Text = string.Empty;
                var libObj = new Lib.Library();
                iNotProcessed = 0;
                pbProcessStatus.Value = 0;
                // The CPF maximum option appears only when the customization flag is exactly "1".
                // Otherwise it is hidden and unchecked, so the engine gets false.
                if (string.IsNullOrEmpty(sCustomizedTORMENEX) || sCustomizedTORMENEX.Trim() != "1")
                {
                    chkTransferCPFMax.Visible = false;
                    chkTransferCPFMax.Checked = false;
                }
                else
                {
                    chkTransferCPFMax.Visible = true;
                }
                
                // Lists the periods of the year taken from the first four characters of PERIOD,
                // then selects the item whose text equals PERIOD. If none matches, the default
                // selection stays.
                ddlPeriod1.DataSource = libObj.PeriodInAYear(Convert.ToInt32(PERIOD.Substring(0, 4)));                
                ddlPeriod1.DataBind();
                if (ddlPeriod1.Items != null && ddlPeriod1.Items.Count > 0)
                {
                    for (int i = 0; i < ddlPeriod1.Items.Count; i++)
                    {
                        if (ddlPeriod1.Items[i].Text.Trim() == PERIOD.Trim())
                        {
                            ddlPeriod1.SelectedIndex = i;
                            break;
                        }
                    }
                }
                // Fixed cycle codes, ordered so that index 0 is E. A CYCLE that is not in this
                // list leaves the first item selected.
                List<string> items = new List<string>();
                items.Add("E");
                items.Add("S");
                items.Add("M");
                items.Add("B");
                items.Add("1");
                items.Add("2");
                items.Add("3");
                items.Add("4");
                items.Add("5");
                ddlCycle.DataSource = items;
                ddlCycle.DataBind();
               
                if (ddlCycle.Items != null && ddlCycle.Items.Count > 0)
                {
                    for (int i = 0; i < ddlCycle.Items.Count; i++)
                    {
                        if (ddlCycle.Items[i].Text.Trim() == CYCLE.Trim())
                        {
                            ddlCycle.SelectedIndex = i;
                            break;
                        }
                    }
                }

                // Loads the batch rows for the period and cycle. If nothing is found, a clone of
                // the DataSet gives an empty table with the same columns, so the code below can
                // still add rows.
                _BATCH batch = new _BATCH(CONNECTIONS, TRANSACTIONS);
                if (batch.LoadByKey(PERIOD, CYCLE))
                    tblBatch = batch.GetDataSet.Tables[0];
                else
                    tblBatch = batch.GetDataSet.Clone().Tables[0];

                // Finds the first row whose BATCH_GROUP is DEFAULT.
                var blnDefaultExist = false;
                var defIdx = -1;
                if (tblBatch != null)
                {
                    for (int b = 0; b < tblBatch.Rows.Count; ++b)
                    {
                        if (tblBatch.Rows[b]["BATCH_GROUP"].ToString().Trim() == "DEFAULT")
                        {
                            blnDefaultExist = true;
                            defIdx = b;
                            break;
                        }
                    }
                }
                if (blnDefaultExist)
                {
                    // Moves DEFAULT to the top when it is not already first. For rows [A, DEFAULT,
                    // B], a copy is made, the original is deleted and committed, and the copy is
                    // inserted at 0, giving [DEFAULT, A, B].
                    if (defIdx > 0)
                    {
                        var bGroup = tblBatch.Rows[defIdx]["BATCH_GROUP"].ToString().Trim();
                        var ePeriod = tblBatch.Rows[defIdx]["PERIOD"].ToString().Trim();
                        var eCycle = tblBatch.Rows[defIdx]["CYCLE"].ToString().Trim();
                        DataRow newRow = tblBatch.NewRow();
                        newRow["BATCH_GROUP"] = bGroup;
                        newRow["PERIOD"] = ePeriod;
                        newRow["CYCLE"] = eCycle;
                        tblBatch.Rows[defIdx].Delete();
                        tblBatch.AcceptChanges();
                        tblBatch.Rows.InsertAt(newRow, 0);
                        tblBatch.AcceptChanges();
                    }
                }
                else
                {
                    // With no DEFAULT row, a synthetic one for the current period and cycle is
                    // inserted at the top, so the dropdown always offers DEFAULT.
                    DataRow newRow = tblBatch.NewRow();
                    newRow["BATCH_GROUP"] = "DEFAULT";
                    newRow["CYCLE"] = CYCLE.ToString();
                    newRow["PERIOD"] = PERIOD.ToString();
                    tblBatch.Rows.InsertAt(newRow, 0);
                    tblBatch.AcceptChanges();
                }

                // Binds text and value to BATCH_GROUP and selects index 0, which is DEFAULT after
                // the reordering above.
                ddlBatchGroup.DataSource = tblBatch;
                ddlBatchGroup.DataTextField = "BATCH_GROUP";
                ddlBatchGroup.DataValueField = "BATCH_GROUP";
                ddlBatchGroup.DataBind();
                ddlBatchGroup.SelectedIndex = 0;


                // Clears leftovers of an earlier run: the message-log id, the error marker and the
                // status text.
                Session["MESSAGELOGIDTRX"] = null;
                Session["ERRORMSG"] = null;
                Session["procesingEmp"] = null;

                // Index 0 is YES. The Singapore engine reads SelectedIndex 0 as DEDUCT_FUND "T"
                // for S and B cycles.
                List<string> itemsContribute = new List<string>();
                itemsContribute.Add("YES");
                itemsContribute.Add("NO");

                ddlContribute.DataSource = itemsContribute;
                ddlContribute.DataBind();
            }

            #endregion
            // hfCycle takes the dropdown value, which on postback can differ from CYCLE until the
            // next RunTask stores it in session.
            hfPeriod.Value = PERIOD;
            hfCycle.Value = ddlCycle.SelectedValue;
            #region Check Lock Status
            // Closes and reopens the page connection before the TABLE_REF loads. The data objects
            // below are bound to the new CONNECTIONS.
            EndConnection();
            NewConnection();
            tblEmployee = new DataTable();
            tblAlow = new DataTable();

            // Cycles 1 to 5 are weekly runs. LORREVEX skips the reconcile load for them.
            if (ddlCycle.SelectedValue == "1" ||
                ddlCycle.SelectedValue == "2" ||
                ddlCycle.SelectedValue == "3" ||
                ddlCycle.SelectedValue == "4" ||
                ddlCycle.SelectedValue == "5")
                IsWeekly = true;
            else
                IsWeekly = false;

            int iTotalEmp = 0;
            int iTotalReconcileEmp = 0;

            #endregion

            #region Show tranfer employee

            // Label text for the active query code. Without a code it shows ALL.
            string sUser = !string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).QueryCode) ? ((EPayrollToken)Session["EPayrollToken"]).QueryCode : "ALL";

            tableRef = new _TABLE_REF(CONNECTIONS, TRANSACTIONS);
            tableRefAlw = new _TABLE_REF(CONNECTIONS, TRANSACTIONS);

            
            //To tranfer the employee with User Query
            string nQUERY = XQUERY;            


            // In user-query mode only TABLE_REF rows owned by the signed-in user are transferred,
            // and the user query is added. Setting "2" adds the user query alone.
            if (EPayrollSession.IsTranferEmployeeFollowUserQuery)
            {
                nQUERY = nQUERY + " AND TABLE_REF.USERID = " + "'" + SqlQuote(EPayrollSession.sUserId) + "'";
                nQUERY += EMSGlobal.UserQuery();
            }
            else if (TranferEmployeeFollowUserQuery == "2")
                nQUERY += EMSGlobal.UserQuery();

            

            // LORREVEX loads by period, cycle and company, and validates allowances for that
            // period and cycle. Other companies load by query only and validate allowances with an
            // empty period and cycle.
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                if (tableRef.LoadAllByEmployees(nQUERY, PERIOD, CYCLE, EPayrollSession.Customize_Company))
                {
                    tblEmployee = tableRef.GetDataSet.Tables[0];
                }
                
                // The last argument is true only for the bonus cycle B, which changes the
                // allowance fields that are loaded.
                if (tableRefAlw.LoadFieldForAllowanceValidation(PERIOD, CYCLE, ((ddlCycle.SelectedValue == "B") ? true : false)))
                {
                    tblAlow = tableRefAlw.GetDataSet.Tables[0];
                }
            }
            else
            {
                if (tableRef.LoadAllByEmployees(nQUERY))
                {
                    tblEmployee = tableRef.GetDataSet.Tables[0];
                }
                
                if (tableRefAlw.LoadFieldForAllowanceValidation("", "", ((ddlCycle.SelectedValue == "B") ? true : false)))
                {
                    tblAlow = tableRefAlw.GetDataSet.Tables[0];
                }
            }

            // Counts the queued employees. The count stays 0 if the load failed and tblEmployee is
            // still the empty table from above.
            if (tblEmployee != null && tblEmployee.Rows.Count >= 0)
            {
                iTotalEmp = tblEmployee.Rows.Count;
            }
            tableRefAlw = null;

            #endregion
            
            #region Autocomplete Employees and load employees from customized with no addnew and edit
            // For LORREVEX monthly-style cycles, employees eligible for the month but absent from
            // TABLE_REF are loaded as reconcile employees.
            if (EPayrollSession.Customize_Company == "LORREVEX" && !IsWeekly)
            {
                // Month bounds from PERIOD: the first day of the month, and one month on minus a
                // day for the last day. A February period in a non-leap year ends on the 28th.
                DateTime tStartDate = Convert.ToDateTime(PERIOD.Substring(0, 4).ToString() + "-" + PERIOD.Substring(4, 2) + "-01");
                DateTime tEndDate = tStartDate.AddMonths(1).AddDays(-1);
                // Keeps employees hired by month end, in the selected batch group, and whose last
                // payment is on or after month start, missing, or the 01/01/1900 placeholder. The
                // batch value is quote-escaped.
                string sCondition = " AND EMPLOYEE.HIRED_DATE <= '" + tEndDate.ToString("yyyy-MM-dd") + "'  AND EMPLOYEE.BATCH_GROUP='" + SqlQuote(ddlBatchGroup.SelectedValue) + "' AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + tStartDate.ToString("yyyy-MM-dd") + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";
                dtReconcileEmployees = new DataTable();
                // The XQUERY and UQUERY filters come before the month condition. A successful load
                // replaces any reconcile list stored earlier in session.
                if (Run_Obj.LoadAllByEmployeesNotInTableRef(XQUERY + UQUERY + sCondition, PERIOD, CYCLE,false, ref dtReconcileEmployees))
                {
                    Session["RECONCILE_EMP"] = dtReconcileEmployees;
                }

                if (dtReconcileEmployees != null && dtReconcileEmployees.Rows.Count > 0)
                    iTotalReconcileEmp = dtReconcileEmployees.Rows.Count;
                lblTranferEmp.Text = "Total Transfer Employee(s) : " + iTotalEmp.ToString();
                lblExcludeEmp.Text = "Total Employee(s) exclude from Transfer Employee(s) : " + iTotalReconcileEmp.ToString();
            }
            else
            {
                lblTranferEmp.Text = "Total Transfer Employee(s) : " + iTotalEmp.ToString();
            }
            #endregion

            //cpf contribution
            lblQuery.Text = "Query : " + sUser;
            // Receives the end-cycle transaction row count for the period.
            double iContribute = 0;

            // When fund selection is not enabled and end-cycle transactions already exist, the
            // choice is fixed to YES and the dropdown is locked. With no transactions the user may
            // choose.
            if (Enabled_fundContributionDropdown != "1")
            {
                if (Run_Obj.GetTRXTableDataCount(PERIOD, "E", ref iContribute))
                {
                    if (iContribute > 0)
                    {
                        ddlContribute.SelectedIndex = 0;
                        ddlContribute.Enabled = false;
                    }
                    else
                        ddlContribute.Enabled = true;
                }
            }

            // Closes the adapter opened at the start. CheckLockPeriod and the engines open their
            // own.
            Run_Obj.CloseDB();

            // With nothing queued and nothing to reconcile, the process button is disabled and the
            // rest of the setup is skipped.
            if ((tblEmployee == null || tblEmployee.Rows.Count == 0) && (dtReconcileEmployees == null || dtReconcileEmployees.Rows.Count == 0))
            {
                btnPayrollTransferProcess.Disabled = true;
                EndConnection();
            }
            else
            {
                // Total number of employees the run will visit, for the client.
                hfTotalEmpNO.Value = (iTotalEmp + iTotalReconcileEmp).ToString();

                tableRef = null;
                // The reconcile list is used only for end-of-month cycle E. For any other cycle it
                // is dropped, even if the session still holds one.
                if (CYCLE == "E" && Session["RECONCILE_EMP"] != null && ((DataTable)Session["RECONCILE_EMP"]).Rows.Count > 0)
                    dtReconcileEmployees = (DataTable)Session["RECONCILE_EMP"];
                else
                    dtReconcileEmployees = null;


                // Maximum is one step per queued employee plus reconcile employees, so
                // per-employee progress fills the bar.
                if (tblEmployee != null && tblEmployee.Rows.Count >= 0 && pbProcessStatus.Visible)
                {
                    if (dtReconcileEmployees != null && dtReconcileEmployees.Rows.Count > 0)
                        pbProcessStatus.Maximum = tblEmployee.Rows.Count + dtReconcileEmployees.Rows.Count;
                    else
                        pbProcessStatus.Maximum = tblEmployee.Rows.Count;
                }                

                #region If customize setting change the maximum value back to 100

                // LORREVEX reports progress as a percentage, so this overrides the employee-count
                // maximum set just above.
                if (EPayrollSession.Customize_Company == "LORREVEX")
                    pbProcessStatus.Maximum = 100;

                #endregion
                tableRef = null;
                EndConnection();
                #region Make Query Case Senstive
                // Query code shown in upper case with the QUERY: prefix.
                string XQ = !string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).QueryCode) ? ((EPayrollToken)Session["EPayrollToken"]).QueryCode : "ALL";
                hfSelectQuery.Value = "QUERY: " + XQ.ToUpper().Trim();

                #endregion


                // A non-zero not-processed count from a previous run resets both counters.
                if (Session["INOTPROCESSED"] != null)
                {
                    if ((int)Session["INOTPROCESSED"] > 0)
                    {
                        Session["INOTPROCESSED"] = 0;
                        Session["IPROCESSCOUNT"] = 0;
                    }

                }
                // True only when period, cycle and batch group all have a selection. It is passed
                // to the lock check.
                bool enableButton = false;
                if (!string.IsNullOrEmpty(ddlPeriod1.SelectedValue) && 
                    !string.IsNullOrEmpty(ddlCycle.SelectedValue) &&
                    !string.IsNullOrEmpty(ddlBatchGroup.SelectedValue))
                {
                    enableButton = true;
                }
                // Disables processing when the period is locked. This runs after Run_Obj was
                // closed, and the method creates its own adapter.
                CheckLockPeriod(enableButton);                
                JqueryConfirmDialog(85);


                // Drops the adapter and the reconcile table. The engines rebuild the adapter and
                // read the reconcile list from session.
                Run_Obj = null;
                dtReconcileEmployees = null;

                // After a completed run the process and check-sum buttons stay disabled until the
                // hidden postback clears the flag.
                if (Session["PROCESSED"] != null && ((bool)Session["PROCESSED"] == true))
                {
                    btnPayrollTransferProcess.Disabled = true;
                    btnCheckSum.Enabled = false;
                }                
                // Same name and folder pattern that LogFile uses, so the download button is
                // enabled only when a detail log exists for this user, period and cycle.
                string fileName = "ProcessDetailsLog_" + EPayrollSession.sUserId + "_" + PERIOD + "_" + CYCLE + ".txt";
                string filePath = Server.MapPath("../Upload/Log/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/");
                if (File.Exists(filePath + fileName))
                    btnDownloadProcessingLog.Enabled = true;
                else
                    btnDownloadProcessingLog.Enabled = false;


                bool blInvalidAudit = false;


                // The engine stores the pending-approval table in session during validation. Here
                // it is consumed once: turned into a report for the popup, then cleared.
                if (EPayrollSession.Customize_Company == "LORREVEX" || EPayrollSession.EmsApproval == "Y")
                {
                    if (Session["invalid_audit_approval_lorrevex"] != null)
                    {
                        DataTable dtApproval = (DataTable)Session["invalid_audit_approval_lorrevex"];
                        Session["invalid_audit_approval_lorrevex"] = null;
                        // Builds the FlexCel workbook that the AuditInvalidData popup page reads
                        // from session.
                        Session["InvalidAuditProcessReport"] = CreateReportInvalidAudit(dtApproval);
                        Session["dtProStatus"] = null;

                        // Opens the audit report popup, 500 by 200.
                        ShowDialogPopup(this.Page, "../Reports/AuditInvalidData.aspx", true, false, true, true, false, 500, 200);
                        blInvalidAudit = true;
                        // The wording matches the approval scheme: EMS approval reports Pending or
                        // Rejected, otherwise Pending or Disapproved.
                        if (EPayrollSession.EmsApproval == "Y")
                            ConfirmationBoxForProcessPayroll(this.Page, MessageIcon.Warning, "Warning.!<br>Employee(s) with status ‘Pending’ or ‘Rejected’ is found and excluded from payroll processing.<br>Refer to EmsReportApproval.pdf Report for more details.<br><br><b><span style=\"float:right\">Do you want to continue Process Payroll?</span></b>", 700, true);
                        else
                            ConfirmationBoxForProcessPayroll(this.Page, MessageIcon.Warning, "Warning.!<br>Employee(s) with status ‘Pending’ or ‘Disapproved’ is found and excluded from payroll processing.<br>Refer to EmsReportApproval.pdf Report for more details.<br><br><b><span style=\"float:right\">Do you want to continue Process Payroll?</span></b>", 700, true);

                    }
                }



                // The error report export stays off until btnHiddenPostBack_Click finds log rows.
                btnExportToPDF.Enabled = false;


                // Page_Load runs before the hidden postback handler, so PROCESSED is still true
                // here after a run. The performance table is bound once and then removed from
                // session.
                if (Session["PROCESSED"] != null && ((bool)Session["PROCESSED"] == true))
                {
                    gvPerformance.DataSource = (DataTable)Session["PERFORMANCE"];
                    gvPerformance.DataBind();
                    Session["PERFORMANCE"] = null;

                    if (blInvalidAudit)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Success, "Processing Finished!<br><br>Employee(s) with status ‘Pending’ or ‘Disapproved’ is found and excluded from payroll processing.Refer to EmsReportApproval.pdf Report for more details.", 700, false);
                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Success, "Processing Finished!");
                    }

                }


                // The stats popup opens only when the engine left a status table, which the error
                // branches of the engines set to null.
                if (Session["PROCESSED"] != null && ((bool)Session["PROCESSED"] == true) &&
                        Session["EMPSTATS"] != null)
                {
                    ShowDialogPopup(this.Page, "processtats.aspx", true, false, true , true,false, 500, 420);
                }

                // Shows status text left by a run. Red means the Singapore engine stopped at
                // validation and set Is_error_process to "T". The text is cleared after it is
                // shown once.
                if (Session["ProcessStatus"] != null)
                {
                    txtStatus.Text = Session["ProcessStatus"].ToString();
                    if (Session["Is_error_process"] != null)
                    {
                        if (Session["Is_error_process"].ToString() == "T")
                            txtStatus.ForeColor = Color.Red;
                        else
                            txtStatus.ForeColor = Color.Black;
                    }
                    else
                    {
                        txtStatus.ForeColor = Color.Black;
                    }
                    Session["ProcessStatus"] = null;

                }
                else
                {
                    txtStatus.ForeColor = Color.Black;
                    txtStatus.Text = string.Empty;
                }

            }
        }
       

        /// <summary>
        /// Disables the process button and runs the client DisableBtnColor script when the period
        /// lock value for the token's company and country is above 0. Otherwise it enables the
        /// button and runs EnableBtnColor. The warning for a locked period is shown on every
        /// request when the company code is ALL, and only on the first request otherwise.
        /// </summary>
        protected void CheckLockPeriod(bool bCondition)
        {
            Run_Obj = new PayrollRunAdapter();
            Run_Obj.OpenDB();
            var jsToRunDisable = "<script language=JavaScript>\n" + "DisableBtnColor();\n" + "</script>";
            var jsToRunEnable = "<script language=JavaScript>\n" + "EnableBtnColor();\n" + "</script>";

            if (Run_Obj.GetLockPeriodValue(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode,
                ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country, PERIOD) > 0)
            {
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToUpper().Trim() == "ALL")
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Pay Period is locked!");
                else if (!Page.IsPostBack)
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Pay Period is locked!");

                btnPayrollTransferProcess.Disabled = true;
                Page.ClientScript.RegisterStartupScript(GetType(), "Enabled_Locking", jsToRunDisable);
            }
            else
            {                
                if (bCondition == false)
                {
                    btnPayrollTransferProcess.Disabled = false;
                    Page.ClientScript.RegisterStartupScript(GetType(), "Disabled_Locking", jsToRunEnable);
                }
                else
                {
                    btnPayrollTransferProcess.Disabled = false;
                    Page.ClientScript.RegisterStartupScript(GetType(), "Disabled_Locking", jsToRunEnable);
                }
                    
            }
            Run_Obj.CloseDB();
        }

        #endregion Form Events

        #region New DB Connection

        /// <summary>
        /// Opens a new connection from the values InitializeData filled, so it must not run before
        /// that call. Timeout 0 is set after opening.
        /// </summary>
        protected void NewConnection()
        {
            DB = new myDBConnect();
            DB.SDATABASE = _sDBName;
            DB.SSERVER = _sServer;
            DB.SUSER = _sUser;
            DB.SUSERID = _sUserId;
            DB.OpenDB();
            CONNECTIONS = DB.ActiveConnection;
            TRANSACTIONS = null;
            DB.Timeout = 0;
        }

        /// <summary>
        /// Closes the connection that NewConnection opened.
        /// </summary>
        protected void EndConnection()
        {
            DB.CloseDB();
        }
        #endregion


        #region Panel Event
        /// <summary>
        /// Copies the current dropdown selections into PERIOD and CYCLE when the panel loads.
        /// </summary>
        protected void pnlPayrollTransfer_Load(object sender, EventArgs e)
        {
            NewConnection();
            PERIOD = ddlPeriod1.SelectedItem.Value.ToString().Trim();
            CYCLE = ddlCycle.SelectedItem.Value.ToString().Trim();
            EndConnection();
        }
        #endregion

        #region Progress Bar

        

        /// <summary>
        /// Stores the chosen period and cycle in session so the next Page_Load keeps them, then
        /// runs the engine for the country that InitializeData returned. A country other than the
        /// three listed does nothing.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {
            Session["PERIODIMPORTPROC"] = ddlPeriod1.SelectedValue;
            Session["CYCLEIMPORTPROC"] = ddlCycle.SelectedValue;
            CYCLE = ddlCycle.SelectedValue;
            if (_sCountry == "SINGAPORE")
            {
                ExecuteEngine(e);
            }
            if (_sCountry == "INDONESIA")
            {
                ExecuteEngineIndonesia(e);
            }
            if (_sCountry == "MALAYSIA")
            {
                ExecuteEngineMalaysia(e);
            }
        }

            /// <summary>
            /// Singapore engine. It validates queued and reconcile employees first and stops, with
            /// a red status, if any check fails. Otherwise it configures PAYROLL_MAIN and transfers
            /// each employee, skipping locked ones and those pending approval. Then it writes audit
            /// rows, clears TABLE_REF, records phase timings and runs leave recalculation. Its
            /// results go into session for the next request. Any exception is written to the
            /// message log with the last employee number and the stage trail.
            /// </summary>
            protected void ExecuteEngine(ProgressTaskEventArgs e)
            {
                var reconT = string.Empty;
                DataTable dtPerformance = new DataTable();
                dtPerformance = new DataTable("PERFORMANCE1");
                dtPerformance.Columns.Add("PERFTITLE", Type.GetType("System.String"));
                dtPerformance.Columns.Add("PERFVALUE", Type.GetType("System.String"));
                var libObj = new Lib.Library();
                iNotProcessed = 0;
                iProcessCount = 0;
                // The CPF maximum checkbox is passed to the engine as CPF_20_PERCENT.
                bool bIsCpfFullMaxSalary = chkTransferCPFMax.Checked;

                #region AUDIT - PayrollTransferProcess START
                // Start of the whole run. The validation time is measured from here.
                DateTime dStartTimeProcess = DateTime.Now;
                Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;
                Run_Obj.OpenDB();
                // Records the last PROCESS message-log id for this period and cycle. The hidden
                // postback treats any newer id as an error raised by this run.
                iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", ddlPeriod1.SelectedItem.Text.Trim(), ddlCycle.SelectedItem.Text.Trim());
                Session["MESSAGELOGIDTRX"] = iMessageLogID;
                Run_Obj.CloseDB();
                // This fix is added to skip running trx table tojump the server working memory as a hot fix for TORMENEX when submit a run payroll
                // The functionality will only active if the sepecific value is set to 1 value in the web.config settings
                #region SKIP RUN TRX TABLE
                bool bSkipTransactionInProcess = (ConfigurationManager.AppSettings["SkipTransactionInProcess"] != null && ConfigurationManager.AppSettings["SkipTransactionInProcess"] == "1") ? true : false;
                #endregion

                #endregion

                DataRow dr;
                DataTable dtErrorLog = new DataTable();
                // Reconcile employees take part only in cycle E and only when Page_Load left a
                // non-empty list in session.
                DataTable dtReconciLog = (CYCLE == "E" && Session["RECONCILE_EMP"] != null && ((DataTable)Session["RECONCILE_EMP"]).Rows.Count > 0) ? (DataTable)Session["RECONCILE_EMP"] : null;

                #region ReportLog
                // Column layout for an error table that this method builds but does not fill.
                dtErrorLog.Columns.Add("EMP_NO", Type.GetType("System.String"));
                dtErrorLog.Columns.Add("FIELD", Type.GetType("System.String"));
                dtErrorLog.Columns.Add("STATUS", Type.GetType("System.String"));
                dtErrorLog.Columns.Add("MESSAGE", Type.GetType("System.String"));

                // Status rows for each visited employee. STATUS_TYPE drives the summary counts in
                // the detail log.
                dtEmpStatus = new DataTable();
                dtEmpStatus.Columns.Add("STATUS", Type.GetType("System.String"));
                dtEmpStatus.Columns.Add("STATUS_TYPE", Type.GetType("System.String"));
                #endregion

                #region Period Breakup
                // Year from the selected period value. A value too short or not numeric falls back
                // to 1950.
                try
                {
                    iYEAR = Convert.ToInt32(ddlPeriod1.SelectedItem.Value.ToString().Substring(0, 4));
                }
                catch
                {
                    iYEAR = 1950;
                }
                try
                {
                    // Month from characters 5 and 6 of the period value. Falls back to 1.
                    iMONTH = Convert.ToInt32(ddlPeriod1.SelectedItem.Value.ToString().Substring(4, 2));
                }
                catch
                {
                    iMONTH = 1;
                }
                #endregion

                #region CS Connection String

                if ((DbToken)Session["DbToken"] != null)
                    DBNAME = ((DbToken)Session["DbToken"]).Database;
                else
                    DBNAME = ConfigurationManager.AppSettings["SqlDatabase"].ToString();

                #endregion

                #region Error Checking Variables
                // sDebug holds the employee being handled and sDebug1 a trail of stage markers.
                // The catch block writes both, which shows where a failure happened.
                string sDebug = "";
                string sDebug1 = "";
                #endregion

                try
                {
                    int iError = 0;

                    #region DATA VALIDATION
                    if (Run_Obj == null)
                        Run_Obj = new PayrollRunAdapter();

                    Run_Obj.OpenDB();
                    _TABLE_REF tableRef = new _TABLE_REF(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                    // Clears earlier IMPORT messages for TABLE_REF in this period and cycle, so
                    // the error log only shows this run's invalid employees.
                    Run_Obj.DeleteMessageLog(ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(), "IMPORT", "TABLE_REF");
                    #region Employee
                    // Finds TABLE_REF employees that are not in the employee master.
                    if (tableRef.LoadNonExistentEmployees())
                    {

                        DataTable dtEmpNotExist = tableRef.GetDataSet.Tables[0];

                            // For MAP the unknown employees are only listed in the final log and
                            // do not stop the run. Every other company counts them in iError,
                            // which skips the transfer.
                            if (EPayrollSession.Customize_Company == "MAP")
                            {
                                for (int idx = 0; idx < dtEmpNotExist.Rows.Count; ++idx)
                                {
                                    var empNo = dtEmpNotExist.Rows[idx]["EMP_NO"].ToString().Trim();
                                    reconT = reconT + " Employee Code[" + empNo + "] : not found in update employee (Invalid number).\r\n";
                                }
                            }
                            else
                            {
                                iError = dtEmpNotExist.Rows.Count;
                                MESSAGELOG logObj = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                                for (int i = 0; i < dtEmpNotExist.Rows.Count; i++)
                                {
                                    tableRef.EMP_NO = dtEmpNotExist.Rows[i]["EMP_NO"].ToString().Trim();
                                    logObj.LogThis("INVALID EMP_NO: " + (!string.IsNullOrEmpty(tableRef.EMP_NO) ? tableRef.EMP_NO.Trim() : "") + " IN TABLE REFERENCE!",
                                                                        0, "PAYROLLTRANSFER.ASPX", ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(), "TABLE_REF", "IMPORT");
                                }
                            // This marker makes the hidden postback show the IMPORT messages and
                            // the aborted prompt.
                            Session["ERRORMSG"] = "INVALID EMPLOYEE";

                        }
                    }
                    #endregion
                    if (tableRef != null && tableRef.RowCount > 0)
                        tableRef.ClearDataSet();

                    // Empty unless transfers follow the user's own rows. In that mode
                    // TransferStart gets the user id.
                    string sTableRefUserId = string.Empty;
                    if (EPayrollSession.IsTranferEmployeeFollowUserQuery)
                        sTableRefUserId = EPayrollSession.sUserId;
                    

                    #region Variables For Transfer

                    DataTable dtEmployees = new DataTable();
                    DataSet ds = new DataSet();

                    DataSet dsDept = new DataSet();

                    // Set by every failed check, so all problem categories are reported in one
                    // pass before the run stops.
                    bool bError = false;



                    #endregion

                    // LOAD EMPLOYEE Validation


                    e.UpdateProgress(0, "Data validation in progress..\r\n----------------------------------------");
                    sb.Append("Payroll Engine Data Validation Check/ Error log.\r\n===============================\r\n");
                    // Fills ds with one table per problem category (calendar, fund, bank,
                    // currency, exchange rate, department, termination, allowance) for the queued
                    // employees. A call failure aborts the run.
                    if (!Run_Obj.ValidateEmployeeBeforeProcess(tblEmployee, ref ds, PERIOD, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, CYCLE))
                    {
                        Run_Obj.CloseDB();
                        throw new Exception(Run_Obj.ErrMsg);
                    }

                    if (dtReconciLog != null && dtReconciLog.Rows.Count > 0)
                    {
                        // Reconcile employees are validated into a separate DataSet and merged, so
                        // same-named tables combine their rows with the queued employees' rows.
                        if (!Run_Obj.ValidateEmployeeBeforeProcess(dtReconciLog, ref dsDept, PERIOD, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, CYCLE))
                        {
                            Run_Obj.CloseDB();
                            throw new Exception(Run_Obj.ErrMsg);
                        }
                        ds.Merge(dsDept);
                        dsDept.Dispose();
                    }

                    // CHEERS only: any pay group without an OT date adds one line to the log and
                    // fails validation.
                    if (EPayrollSession.Customize_Company == "CHEERS")
                    {
                        DataTable dtOTDateIsNull = new DataTable();
                        if (!Run_Obj.VaildateOTDate(ref dtOTDateIsNull, PERIOD, false))
                        {
                            Run_Obj.CloseDB();
                            throw new Exception(Run_Obj.ErrMsg);
                        }
                        if (dtOTDateIsNull != null && dtOTDateIsNull.Rows.Count > 0)
                        {
                            e.UpdateProgress(0, "\r\n\r\nOT Date is empty in Pay Group setup.\r\n--------------------------------------------\r\n");
                            sb.Append("\r\n\r\nOT Date is empty in Pay Group setup.\r\n--------------------------------------------\r\n");
                            for (int i = 0; i < dtOTDateIsNull.Rows.Count; ++i)
                            {
                                sb.Append("@" + (i + 1).ToString() + " : Pay Group [STD] : OT Date Missing\r\n");
                                bError = true;
                            }
                        }
                        dtOTDateIsNull.Dispose();
                    }


                    #region VALIDATION FROM WORKING CALENDAR AND FUND
                    sDebug1 = "calendar-start";
                    if (ds.Tables.Count > 0)
                    {
                        #region CHECK WORKING CALENDAR MANDATORY
                        // Keeps one row per EMP_NO by taking the first of each group, so an
                        // employee with several calendar problems is listed once.
                        dtEmployees = ds.Tables["dt_calendar"];
                        if (dtEmployees.Rows.Count > 0)
                        {
                            dtEmployees = dtEmployees.AsEnumerable().GroupBy(x => x.Field<string>("EMP_NO")).Select(y => y.First()).CopyToDataTable();
                            sb.Append("Employee working calendar missing.\r\n--------------------------------------------\r\n");
                            e.UpdateProgress(0, "Employee working calendar missing.\r\n--------------------------------------------\r\n");
                            for (int i = 0; i < dtEmployees.Rows.Count; ++i)
                            {
                                // Progress for the nth listed employee is n times Maximum over the
                                // row count, using integer division. With Maximum 100 and 4 rows
                                // the steps are 25, 50, 75 and 100.
                                int iCalcProgress = Convert.ToInt32(((i + 1) * pbProcessStatus.Maximum) / dtEmployees.Rows.Count);
                                e.UpdateProgress(iCalcProgress, "@" + (i + 1).ToString() + " : Employee Code [" + dtEmployees.Rows[i]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.\r\n");
                                sb.Append("@" + (i + 1).ToString() + " : Employee Code [" + dtEmployees.Rows[i]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.\r\n\r\n");
                                bError = true;
                            }
                        }

                        #endregion
                        sDebug1 += "\r\ncalendar-end\r\n---\r\nfund start";
                        #region CHECK FUND MANDATORY
                        dtEmployees = new DataTable();
                        // Employees with a blank CPF or levy setup. Deduplicated the same way.
                        dtEmployees = ds.Tables["dt_fund"];
                        if (dtEmployees.Rows.Count > 0)
                        {
                            dtEmployees = dtEmployees.AsEnumerable().GroupBy(x => x.Field<string>("EMP_NO")).Select(y => y.First()).CopyToDataTable();
                            e.UpdateProgress(0, "\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                            sb.Append("\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                            for (int i = 0; i < dtEmployees.Rows.Count; ++i)
                            {
                                int iCalcProgress = Convert.ToInt32(((i + 1) * pbProcessStatus.Maximum) / dtEmployees.Rows.Count);
                                e.UpdateProgress(iCalcProgress, "@" + (i + 1).ToString() + " : Employee Code [" + dtEmployees.Rows[i]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n");
                                sb.Append("@" + (i + 1).ToString() + " : Employee Code [" + dtEmployees.Rows[i]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n\r\n");
                                bError = true;
                            }
                        }
                        #endregion
                        sDebug1 += "\r\nfund end\r\n---\r\nbank start";
                        #region CHECK BANKING
                        dtEmployees = new DataTable();
                        // Employees whose bank allocation does not add up to 100 percent.
                        dtEmployees = ds.Tables["dt_bank"];
                        if (dtEmployees.Rows.Count > 0)
                        {
                            dtEmployees = dtEmployees.AsEnumerable().GroupBy(x => x.Field<string>("EMP_NO")).Select(y => y.First()).CopyToDataTable();
                            e.UpdateProgress(0, "\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                            sb.Append("\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                            for (int i = 0; i < dtEmployees.Rows.Count; ++i)
                            {
                                int iCalcProgress = Convert.ToInt32(((i + 1) * pbProcessStatus.Maximum) / dtEmployees.Rows.Count);
                                e.UpdateProgress(iCalcProgress, "@" + (i + 1).ToString() + " : Employee Code [" + dtEmployees.Rows[i]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n");
                                sb.Append("@" + (i + 1).ToString() + " : Employee Code [" + dtEmployees.Rows[i]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n\r\n");
                                bError = true;
                            }
                        }
                        #endregion

                        #region Validation Import Invalid Currency Code
                        // Multi-currency companies also need each employee's currency code and an
                        // exchange rate for the period.
                        if (EPayrollSession.sMultiCurrency == "MULTI")
                        {
                            dtEmployees = new DataTable();
                            dtEmployees = ds.Tables["dt_Currency"];
                            if (dtEmployees.Rows.Count > 0)
                            {
                                e.UpdateProgress(0, "\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                                sb.Append("\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                                for (int i = 0; i < dtEmployees.Rows.Count; ++i)
                                {
                                    int iCalcProgress = Convert.ToInt32(((i + 1) * pbProcessStatus.Maximum) / dtEmployees.Rows.Count);
                                    e.UpdateProgress(iCalcProgress, "@" + (i + 1).ToString() + " : Employee Code [" + dtEmployees.Rows[i]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n");
                                    sb.Append("@" + (i + 1).ToString() + " : Employee Code [" + dtEmployees.Rows[i]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n\r\n");
                                    bError = true;
                                }
                            }

                            dtEmployees = new DataTable();
                            dtEmployees = ds.Tables["dt_ExRate"];
                            // A missing table counts as missing rates, the same as an empty one.
                            if (dtEmployees== null || dtEmployees.Rows.Count == 0)
                            {
                                e.UpdateProgress(0, "\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                                sb.Append("\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                                bError = true;
                            }
                        }
                        #endregion

                        #region CHECK EMP DEPT CODE IS NULL
                        dtEmployees = new DataTable();
                        // Employees whose department code is blank in the service table.
                        dtEmployees = ds.Tables["dt_EmpServ"];
                        if (dtEmployees.Rows.Count > 0)
                        {
                            dtEmployees = dtEmployees.AsEnumerable().GroupBy(x => x.Field<string>("EMP_NO")).Select(y => y.First()).CopyToDataTable();
                            e.UpdateProgress(0, "\r\n\r\nEmployee department code is blank in Empserv table.\r\n--------------------------------------------\r\n");
                            sb.Append("\r\n\r\nEmployee department code is blank in Empserv table.\r\n--------------------------------------------\r\n");
                            for (int i = 0; i < dtEmployees.Rows.Count; ++i)
                            {
                                int iCalcProgress = Convert.ToInt32(((i + 1) * pbProcessStatus.Maximum) / dtEmployees.Rows.Count);
                                e.UpdateProgress(iCalcProgress, "@" + (i + 1).ToString() + " : Employee Code [" + dtEmployees.Rows[i]["EMP_NO"].ToString().Trim() + "] : department code is blank.\r\n");
                                sb.Append("@" + (i + 1).ToString() + " : Employee Code [" + dtEmployees.Rows[i]["EMP_NO"].ToString().Trim() + "] : department code is blank.\r\n\r\n");
                                bError = true;
                            }
                        }
                        #endregion
                        #region CHECK EMPLOYE TERMINATION
                        dtEmployees = new DataTable();
                        // The termination table may be absent from the DataSet. The check then
                        // sees an empty table.
                        if (ds.Tables["Termination"] != null)
                            dtEmployees = ds.Tables["Termination"];

                        if (dtEmployees != null && dtEmployees.Rows.Count > 0)
                        {
                            dtEmployees = dtEmployees.AsEnumerable().GroupBy(x => x.Field<string>("EMP_NO")).Select(y => y.First()).CopyToDataTable();
                            e.UpdateProgress(0, "\r\n\r\nEmployee(s) already resigned.\r\n--------------------------------------------\r\n");
                            sb.Append("\r\n\r\nEmployee(s) already resigned.\r\n--------------------------------------------\r\n");
                            for (int i = 0; i < dtEmployees.Rows.Count; ++i)
                            {
                                int iCalcProgress = Convert.ToInt32(((i + 1) * pbProcessStatus.Maximum) / dtEmployees.Rows.Count);
                                e.UpdateProgress(iCalcProgress, "@" + (i + 1).ToString() + " : " + dtEmployees.Rows[i]["MESSAGE"].ToString().Trim() + "\r\n");
                                sb.Append("@" + (i + 1).ToString() + " : " + dtEmployees.Rows[i]["MESSAGE"].ToString().Trim() + "\r\n\r\n");
                                bError = true;
                            }
                        }
                        #endregion

                        #region Alert Stop Payment If Allowance Found
                        dtEmployees = new DataTable();
                        // Resigned employees who still have active recurring deductions. Each
                        // row's MESSAGE is listed as is, without deduplication.
                        dtEmployees = ds.Tables["EmpAlw"];
                        if (dtEmployees != null && dtEmployees.Rows.Count > 0)
                        {
                            e.UpdateProgress(0, "\r\n\r\nSystem detected the resign employee(s) below still have active recurring deduction, pls. double check.\r\n--------------------------------------------\r\n");
                            sb.Append("\r\n\r\nSystem detected the resign employee(s) below still have active recurring deduction, pls. double check.\r\n--------------------------------------------\r\n");
                            for (int i = 0; i < dtEmployees.Rows.Count; ++i)
                            {
                                int iCalcProgress = Convert.ToInt32(((i + 1) * pbProcessStatus.Maximum) / dtEmployees.Rows.Count);
                                e.UpdateProgress(iCalcProgress, "@" + (i + 1).ToString() + " : " + dtEmployees.Rows[i]["MESSAGE"].ToString().Trim() + "\r\n");
                                sb.Append("@" + (i + 1).ToString() + " : " + dtEmployees.Rows[i]["MESSAGE"].ToString().Trim() + "\r\n\r\n");
                                bError = true;
                            }
                        }
                        #endregion
                    }




                    #endregion
                    sDebug1 += "\r\nbank end\r\n---\r\nallowance code start";
                    #region Allowance Code Duplicates & Invalid
                    var invalidAlwCode = string.Empty;
                    var invalidBonusCode = string.Empty;
                    var invalidAlwCode2 = string.Empty;


                    // Allowance codes are checked only when allowance rows were loaded. Three
                    // result strings come back: general invalid codes, bonus-cycle codes and a
                    // second invalid list.
                    if (tblAlow != null && tblAlow.Rows.Count > 0)
                    {
                        if (!Run_Obj.IsValidAllowanceCodeByBatch(tblAlow, ref invalidAlwCode, ref invalidBonusCode, ref invalidAlwCode2, PERIOD, CYCLE, EPayrollSession.sProfileID,false))
                        {
                            Run_Obj.CloseDB();
                            throw new Exception(Run_Obj.ErrMsg);
                        }
                    }

                    if (invalidAlwCode != string.Empty)
                    {
                        e.UpdateProgress(0, "\r\n\r\nInvalid Allownce Code found.\r\n--------------------------------------------\r\n" + invalidAlwCode + "\r\n");
                        sb.Append("\r\n\r\nInvalid Allownce Code found.\r\n--------------------------------------------\r\n" + invalidAlwCode + "\r\n");
                        bError = true;
                    }

                    // Codes that are invalid for the bonus cycle only count when the cycle is B.
                    if (CYCLE == "B")
                    {
                        if (invalidBonusCode != string.Empty)
                        {
                            e.UpdateProgress(0, "\r\n\r\nInvalid Code found for Bonus Cycle.\r\n--------------------------------------------\r\n" + invalidBonusCode + "\r\n");
                            sb.Append("\r\n\r\nInvalid Allownce Code found for Bonus Cycle.\r\n--------------------------------------------\r\n" + invalidBonusCode + "\r\n");
                            bError = true;
                        }
                    }
                    if (invalidAlwCode2 != string.Empty)
                    {
                        e.UpdateProgress(0, "\r\n\r\nInvalid Allownce Code found.\r\n--------------------------------------------\r\n" + invalidAlwCode2 + "\r\n");
                        sb.Append("\r\n\r\nInvalid Allownce Code found.\r\n--------------------------------------------\r\n" + invalidAlwCode2 + "\r\n");
                        bError = true;
                    }
                    #endregion
                    #region VALIDATION FOR APPROVAL
                    sDebug1 += "\r\nallownace code end\r\n---\r\napproval start";
                    DataTable dtAuditPending = new DataTable();
                    // Approval check for LORREVEX or EMS approval. It gathers the queued and
                    // reconcile employees still pending or refused and merges both lists into
                    // dtAuditPending.
                    if (EPayrollSession.Customize_Company == "LORREVEX" || EPayrollSession.EmsApproval == "Y")
                    {
                        DataTable dtInvalidAudit_nr = new DataTable();
                        Session["invalid_audit_approval_lorrevex"] = null;
                        if (!Run_Obj.GetValidForProcessEmployeeFromAuditMain(tblEmployee, ref dtAuditPending, false, EPayrollSession.EmsApproval == "Y" ? true : false))
                        {
                            Run_Obj.CloseDB();
                            throw new Exception(Run_Obj.ErrMsg);
                        }
                        if (!Run_Obj.GetValidForProcessEmployeeFromAuditMain(dtReconciLog, ref dtInvalidAudit_nr, false, EPayrollSession.EmsApproval == "Y" ? true : false))
                        {
                            Run_Obj.CloseDB();
                            throw new Exception(Run_Obj.ErrMsg);
                        }
                        dtAuditPending.Merge(dtInvalidAudit_nr);

                        if (dtAuditPending != null && dtAuditPending.Rows.Count > 0)
                        {
                            // Left in session so the next Page_Load can build the report and ask
                            // whether to continue.
                            Session["invalid_audit_approval_lorrevex"] = dtAuditPending;
                            // Lists each pending employee unless the client chose to skip
                            // approval.
                            if (hfSkipApproval.Value != "1")
                            {
                                for (int i = 0; i < dtAuditPending.Rows.Count; ++i)
                                {
                                    string PROCESS_NO = dtAuditPending.Rows[i]["EMP_NO"].ToString();
                                    // Looks the employee up case-insensitively and with trimming.
                                    // Row i itself always matches, so the first matching row gives
                                    // the status.
                                    DataRow[] foundRows = dtAuditPending.AsEnumerable().Where(x => (x["EMP_NO"].ToString().Trim().ToUpper() == PROCESS_NO.Trim().ToUpper())).ToArray();
                                    if (foundRows.Length > 0)
                                    {
                                        string dec = foundRows[0]["STATUS"].ToString().Trim();
                                        dr = dtEmpStatus.NewRow();

                                        int iCalcProgress = Convert.ToInt32(((i + 1) * pbProcessStatus.Maximum) / dtAuditPending.Rows.Count);

                                        // EMS approval uses P and R. Otherwise P and D, and any
                                        // other letter is reported as audit.
                                        if (EPayrollSession.EmsApproval == "Y")
                                        {
                                            if (dec == "P")
                                            {
                                                e.UpdateProgress(iCalcProgress, "@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - EMS Approval (Pending)\r\n");
                                                sb.Append("@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - EMS Approval (Pending)\r\n");
                                            }
                                            else if (dec == "R")
                                            {
                                                e.UpdateProgress(iCalcProgress, "@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - EMS Approval (Rejected)\r\n");
                                                sb.Append("@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + "  - EMS Approval (Rejected)\r\n");
                                            }
                                        }
                                        else
                                        {
                                            if (dec == "P")
                                            {
                                                e.UpdateProgress(iCalcProgress, "@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - Approval Pending\r\n");
                                                sb.Append("@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - Approval Pending\r\n");
                                            }
                                            else if (dec == "D")
                                            {
                                                e.UpdateProgress(iCalcProgress, "@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - Approval Disapprove)\r\n");
                                                sb.Append("@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - Approval Disapprove)\r\n");
                                            }
                                            else
                                            {
                                                e.UpdateProgress(iCalcProgress, "@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - Approval (Audit)\r\n");
                                                sb.Append("@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - Approval (Audit)\r\n");
                                            }
                                        }
                                    }
                                }

                            }

                            // When skipping, the report is dropped and validation is not failed.
                            // The employees are still skipped one by one in the loop, because
                            // dtAuditPending keeps them.
                            if (hfSkipApproval.Value == "1")
                            {
                                Session["invalid_audit_approval_lorrevex"] = null;
                            }
                            else
                            { bError = true; }

                        }
                        dtInvalidAudit_nr.Dispose();
                    }
                    #endregion
                    #endregion
                    // A failed validation stores the log as red status text and returns before
                    // PROCESSED is set, so the next Page_Load shows the text and no popups.
                    if (bError)
                    {
                        sb.Append("\r\n*Please update employee data accordingly and re-process the payroll. Remember to double check the affected employee’s payroll");
                        Session["ProcessStatus"] = sb;
                        Run_Obj.CloseDB();
                        Session["Is_error_process"] = "T";
                        return;
                    }

                    e.UpdateProgress(0, "...");
                    e.UpdateProgress(0, "\r\nData validation process completed...\r\n");
                    e.UpdateProgress(0, "Payroll processing start...\r\n");
                    Session["Is_error_process"] = null;
                    // Validation passed. A fresh builder keeps the header out of the processing
                    // log.
                    sb = new StringBuilder();
                    sDebug1 += "\r\napproval end.";

                    tableRef = null;

                    // End of validation. Its difference from dStartTimeProcess becomes the Data
                    // Validation Time row.
                    DateTime dStartTime = DateTime.Now;
                    // Collects leave encashment rows produced during the transfer. They are
                    // recalculated after the loops.
                    DataTable dtLeaveRecalculateTmp = new DataTable();
                    dtLeaveRecalculateTmp.Columns.Add("EMP_NO", typeof(string));
                    dtLeaveRecalculateTmp.Columns.Add("PERIOD", typeof(string));
                    dtLeaveRecalculateTmp.Columns.Add("CYCLE", typeof(string));
                    dtLeaveRecalculateTmp.Columns.Add("EMPLIEU_ID", typeof(int));

                    // Reached only when no unknown employees were counted. MAP never raises this
                    // count.
                    if (iError == 0)
                    {

                        sDebug1 += "\r\nprocess start...";

                        // The engine takes the dropdown period and cycle text, not the PERIOD
                        // field, together with the connection values from InitializeData.
                        PAYROLL_MAIN prm = new PAYROLL_MAIN(ddlPeriod1.SelectedItem.Text.Trim(), ddlCycle.SelectedItem.Text.Trim(), DBNAME, _sUser, _sUserId, _sServer);
                        prm.IsTimesSolution = (EPayrollSession.IsTimesSolution) ? "1" : "0";
                        prm.CPF_20_PERCENT = bIsCpfFullMaxSalary;
                        // Real transfer settings: the basic salary is reloaded, and this is
                        // neither a recalculation nor a trial run.
                        prm.CTYPE = "";
                        prm.RELOADBASIC = true;
                        prm.RECALC = false;
                        prm.TRIAL_RUN = false;
                        prm.BATCH_GROUP = BATCH_GROUP;
                        prm.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                        prm.ISENCRYPT = EPayrollSession.IsEncrypt;
                        prm.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
                        // Uses the token's country when set, otherwise SINGAPORE.
                        if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
                            prm.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                        else
                            prm.COUNTRY = "SINGAPORE";
                        string scomp = EPayrollSession.sCompanyCode;
                        prm.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                        // Overrides the RELOADBASIC value set above: import-only mode keeps basic
                        // salaries as they are.
                        if (ImportOnlyNoReprocess == "1")
                            prm.RELOADBASIC = false;
                        else
                            prm.RELOADBASIC = true;
                        prm.IsSkipTransactionInProcess = bSkipTransactionInProcess;
                        prm.OTHER_USERID = EPayrollSession.sUserId;

                        int iProgress = 0;
                        int iCnt = 1;
                        // Total employees for progress: queued plus reconcile.
                        int tTotal = tblEmployee.Rows.Count;
                        int iNo = 0;
                        int nProgress = 0;
                        string PROCESS_NO = string.Empty;
                        bool bProcessState = false;
                        string sEMS_APPROVAL = string.Empty;
                        string sEmpStatus = string.Empty;
                        string sEmpStatusText = string.Empty;
                        StringBuilder sbErrLog = new StringBuilder();

                        if (dtReconciLog != null && dtReconciLog.Rows.Count > 0)
                            tTotal = tTotal + dtReconciLog.Rows.Count;

                        // Every non-LORREVEX run bases the bar on one step per employee. Page_Load set
                        // the same Maximum, but it is reset here because this handler can run on a
                        // request where Page_Load took other branches.
                        if (EPayrollSession.Customize_Company == "LORREVEX")
                            pbProcessStatus.Maximum = 100;
                        else
                            pbProcessStatus.Maximum = tTotal;

                        // For special and bonus cycles the fund deduction choice is saved on the
                        // cycle row. A missing row is created, and for B it is flagged C.
                        if (CYCLE == "S" || CYCLE == "B")
                        {
                            prm.DEDUCT_FUND = ddlContribute.SelectedIndex == 0 ? "T" : "F";
                            _CYCLE tCYCLE = new _CYCLE(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                            if (!tCYCLE.LoadByKey(PERIOD, CYCLE))
                            {
                                tCYCLE.AddNew();
                                tCYCLE.PERIOD = PERIOD;
                                tCYCLE.CYCLE = CYCLE;
                                tCYCLE.FLAG = (CYCLE == "B") ? "C" : "";
                            }
                            else
                            {
                                // An existing row keeps its own period, id and flag. Only the
                                // cycle and deduction fields change before Save.
                                tCYCLE.PERIOD = tCYCLE.PERIOD;
                                tCYCLE.CYCLE = CYCLE;
                                tCYCLE.ID = tCYCLE.ID;
                                tCYCLE.FLAG = tCYCLE.FLAG;
                            }
                            tCYCLE.DEDUCT_FUND = prm.DEDUCT_FUND;
                            tCYCLE.Save();
                            tCYCLE = null;
                        }

                        #region LOOP EMPLOYEES


                        // One-based counter. Row iCnt - 1 is the current employee, and iCnt is
                        // also the number shown in the messages.
                        for (iCnt = 1; iCnt <= tblEmployee.Rows.Count; iCnt++)
                        {
                            nProgress++;
                            PROCESS_NO = tblEmployee.Rows[iCnt - 1]["EMP_NO"].ToString().Trim();
                            sDebug = PROCESS_NO;
                            // A user stop clears the pending performance data, closes both
                            // connections and leaves the loop. The reconcile loop also checks the
                            // stop flag, and the audit steps reopen the adapter if needed.
                            if (e.IsStopped)
                            {
                                Session["PERFORMANCE"] = null;
                                prm.CONNECTIONS.Close();
                                Run_Obj.CloseDB();
                                break;
                            }
                            // Check Lock Status
                            bool periodLock = false;
                            // With company code ALL, the lock is checked per employee across
                            // companies. Otherwise only the cycle-level lock for this employee
                            // applies.
                            if (!string.IsNullOrEmpty(scomp) && scomp.Trim().ToUpper() == "ALL")
                            {
                                if (Run_Obj.GetLockPeriodValue(scomp, prm.COUNTRY, PERIOD, PROCESS_NO))
                                    periodLock = true;
                            }

                            if (!periodLock)
                            {
                                    if (Run_Obj.GetLockPeriodValueByEmpNo(ddlCycle.SelectedItem.Text.Trim(), PERIOD, PROCESS_NO))
                                        periodLock = true;
                            }
                            // Employees in the pending-approval table are skipped. sEMS_APPROVAL
                            // keeps their status letter for the message.
                            bProcessState = true;
                            if (EPayrollSession.Customize_Company == "LORREVEX" || EPayrollSession.EmsApproval == "Y")
                            {
                                DataRow[] foundRows = dtAuditPending.AsEnumerable().Where(x => (x["EMP_NO"].ToString().Trim().ToUpper() == PROCESS_NO.Trim().ToUpper())).ToArray();
                                if (foundRows.Length > 0)
                                {
                                    sEMS_APPROVAL = foundRows[0]["STATUS"].ToString().Trim();
                                    bProcessState = false;
                                }
                            }                            

                            // LORREVEX uses a percentage on a bar of 100: employee 3 of 8 gives
                            // 37.5, which Convert.ToInt32 rounds to 38. Others use integer steps:
                            // 3 times Maximum 8, divided by 8, is 3.
                            if (EPayrollSession.Customize_Company == "LORREVEX")
                                iProgress = Convert.ToInt32(((Convert.ToDecimal(nProgress)) / Convert.ToDecimal(tTotal)) * pbProcessStatus.Maximum);
                            else
                                iProgress = Convert.ToInt32(((nProgress * pbProcessStatus.Maximum) / tTotal));

                            #region Calculate bonus due for LORREVEX Coordinator or assistant InValidForProcessEmployee


                            // For LORREVEX end or mid cycles, bonus due is generated through the
                            // employee service before each unlocked, approved transfer.
                            if (!periodLock && bProcessState && EPayrollSession.Customize_Company == "LORREVEX" && (CYCLE == "E" || CYCLE == "M"))
                            {
                                Lorrerex.eSolution.ePayroll.BO.AccessToken oAccToken = GetAccessToken();
                                Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient proxy = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
                                Lorrerex.eSolution.ePayroll.BO.FilterBy XFilter = new Lorrerex.eSolution.ePayroll.BO.FilterBy();
                                XFilter.Department = tblEmployee.Rows[iCnt - 1]["DEPARTMENT_CODE"].ToString().Trim();
                                String sEmpType = tblEmployee.Rows[iCnt - 1]["EMP_TYPE"].ToString().Trim();
                                String sWorkGrp = tblEmployee.Rows[iCnt - 1]["WORKGROUP"].ToString().Trim();
                                String sHiredDate = tblEmployee.Rows[iCnt - 1]["HIRED_DATE"].ToString().Trim();
                                // Check employee eligibility for Retention Bonus
                                // Query on retension list was eliminated thus direct check will be done on Rentensio Due
                                DateTime RetensioDueDate = DateTime.Now;
                                // The due date is the last day of December of the current year,
                                // moved back three months to the end of September. The cut-off is
                                // the next day, the first of October.
                                RetensioDueDate = new DateTime(RetensioDueDate.Year, 12, 31);
                                RetensioDueDate = RetensioDueDate.AddMonths(-3);
                                DateTime RatensionCutOff = RetensioDueDate.AddDays(1);

                                
                                XFilter.RetensionBonus = "F";

                                
                                // Maps the employee type code to the filter's employment group.
                                // Codes not listed leave EmploymentType unset.
                                if (sEmpType == "HRRT" || sEmpType == "HRCO")
                                {
                                    XFilter.EmploymentType = "HR";

                                }
                                else if (sEmpType == "MRRT" || sEmpType == "MRPE" || sEmpType == "MRPO" ||
                                        sEmpType == "HRFM" || sEmpType == "MRGE" || sEmpType == "HRGE")
                                {
                                    XFilter.EmploymentType = "ME";

                                    // Only MRRT in workgroup ML becomes ML, and it gets the
                                    // retention bonus flag when hired before the cut-off.
                                    if (sEmpType == "MRRT")
                                    {
                                        if (sWorkGrp == "ML")
                                        {
                                            XFilter.EmploymentType = "ML";
                                            if (Convert.ToDateTime(sHiredDate) < RatensionCutOff)
                                                XFilter.RetensionBonus = "T";
                                        }
                                    }

                                }
                                else if (sEmpType == "SAEE" || sEmpType == "SATM" || sEmpType == "SAGA")
                                {
                                    XFilter.EmploymentType = "SE";

                                }
                                else if (sEmpType == "HRIC")
                                {
                                    XFilter.EmploymentType = "IC";
                                }

                                // The filter uses the login period and cycle, and the session
                                // query plus the user query.
                                XFilter.Period.Value = LoginSession.Period;
                                XFilter.Period.sCycle = LoginSession.Cycle;
                                XFilter.Code = "";
                                XFilter.FixedAmount = Decimal.Zero;
                                XFilter.Query.XQuery = EPayrollSession.XQuery;
                                XFilter.Query.UQuery = EMSGlobal.UserQuery();
                                XFilter.UnconfirmedStaff = true;
                                XFilter.PROCESS_EMPNO = PROCESS_NO;
                                XFilter.OccupationCode = tblEmployee.Rows[iCnt - 1]["OCCUPATION_CODE"].ToString().Trim();
                                sDebug1 += "\r\nBonus Due Start";
                                sDebug = PROCESS_NO;
                                // Types HRCA and HRNC, and an empty type, get no bonus-due
                                // generation.
                                if (sEmpType.Trim() != "HRCA" && sEmpType != "HRNC" && sEmpType != string.Empty)
                                    proxy.GenerateBonusDue(PERIOD, XFilter, oAccToken);
                                sDebug1 += "\r\nBonus Due End.";
                            }
                            #endregion

                            // Validation
                            if (periodLock)
                            {
                                // A locked employee is logged as skipped with status LOCK, and the
                                // engine's processed count drops by one when it is above zero.
                                if (prm.ProcessedEmployees > 0)
                                    prm.ProcessedEmployees -= 1;

                                dr = dtEmpStatus.NewRow();
                                e.UpdateProgress(iProgress, "Processing @" + iCnt.ToString() + " Employee Code : " + PROCESS_NO.Trim() + " - Skipped (LOCKED)\r\n");
                                sb.Append("Processing @" + iCnt.ToString() + " Employee Code : " + PROCESS_NO.Trim() + " - Skipped (LOCKED)\r\n");

                                dr["STATUS"] = "Processing @" + iCnt.ToString() + " Employee Code : " + PROCESS_NO.Trim() + " - Skipped (LOCKED)\r\n";
                                dr["STATUS_TYPE"] = "LOCK";
                                dtEmpStatus.Rows.Add(dr);
                            }
                            else if (!bProcessState)
                            {
                                // Approval skips are logged with status DISAPPROVE, which the
                                // detail log reports under Pending Approval.
                                dr = dtEmpStatus.NewRow();
                                if (EPayrollSession.EmsApproval == "Y")
                                {
                                    if (sEMS_APPROVAL == "P")
                                    {
                                        e.UpdateProgress(iProgress, "@" + iCnt.ToString() + " EMPLOYEE# : " + PROCESS_NO.Trim() + " - Skipped - EMS Approval (Pending)\r\n");
                                        sb.Append("@" + iCnt.ToString() + " EMPLOYEE# : " + PROCESS_NO.Trim() + " -- Skipped - EMS Approval (Pending)\r\n\r\n");
                                    }
                                    else if (sEMS_APPROVAL == "R")
                                    {
                                        e.UpdateProgress(iProgress, "@" + iCnt.ToString() + " EMPLOYEE# : " + PROCESS_NO.Trim() + " - Skipped - EMS Approval (Rejected)\r\n");
                                        sb.Append("@" + iCnt.ToString() + " EMPLOYEE# : " + PROCESS_NO.Trim() + " -- Skipped - EMS Approval (Rejected)\r\n\r\n");
                                    }
                                }
                                else
                                {
                                    if (sEMS_APPROVAL == "P")
                                    {
                                        sEmpStatus = "Processing @" + iCnt.ToString() + " : Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Approval - Pending)";
                                        sEmpStatusText = "Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Approval - Pending)";

                                    }
                                    else if (sEMS_APPROVAL == "D")
                                    {
                                        sEmpStatus = "Processing @" + iCnt.ToString() + " : Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Approval - Disapprove)";
                                        sEmpStatusText = "Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Approval - Disapprove)";
                                    }
                                    else
                                    {
                                        sEmpStatus = "Processing @" + iCnt.ToString() + " : Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Audit)";
                                        sEmpStatusText = "Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Audit)";
                                    }
                                }
                                e.UpdateProgress(iProgress, sEmpStatus);
                                dr["STATUS"] = sEmpStatusText; 

                                dr["STATUS_TYPE"] = "DISAPPROVE";
                                dtEmpStatus.Rows.Add(dr);
                                sb.Append(sEmpStatus + "\r\n");
                                
                            }
                            else
                            {
                                // Transfers one employee. On failure the processed count drops, an
                                // error row is added, and progress is recalculated the same way.
                                if (!prm.TransferStart(ref iProcessCount, ref iNotProcessed, tblEmployee.Rows[iCnt - 1]["EMP_NO"].ToString(), sTableRefUserId))
                                {
                                    if (prm.ProcessedEmployees > 0)
                                        prm.ProcessedEmployees -= 1;

                                    dr = dtEmpStatus.NewRow();
                                    dr["STATUS"] = PROCESS_NO + " Error occured! ";
                                    dtEmpStatus.Rows.Add(dr);
                                    if (EPayrollSession.Customize_Company == "LORREVEX")
                                        iProgress = Convert.ToInt32(((Convert.ToDecimal(nProgress)) / Convert.ToDecimal(tTotal)) * pbProcessStatus.Maximum);
                                    else
                                        iProgress = Convert.ToInt32(((nProgress * pbProcessStatus.Maximum) / tTotal));


                                    e.UpdateProgress(iProgress, "Error occurred @" + iCnt.ToString() + ":" + PROCESS_NO);
                                    sb.Append("Error occurred @" + iCnt.ToString() + ":" + PROCESS_NO + "\r\n\r\n");
                                }
                                else
                                {
                                    // On success the engine's own status text and type are
                                    // recorded, and that type decides the summary category.
                                    dr = dtEmpStatus.NewRow();
                                    dr["STATUS"] = prm.sEmpStatus;
                                    dr["STATUS_TYPE"] = prm.sEmpStatusType;
                                    dtEmpStatus.Rows.Add(dr);
                                    e.UpdateProgress(iProgress, "Processing @" + iCnt.ToString() + " : " + prm.sEmpStatus);
                                    sb.Append(prm.sEmpStatus + "\r\n");

                                    // Employees with stop payment get an audit row saying their
                                    // normal run was cleared.
                                    if (prm.sEmpStatusType == "STOPPAY")
                                    {
                                        Run_Obj.InsertAudit(prm.EMPCODE, "P_HTRX", "CLEAR NORMAL RUN", EPayrollSession.sUserId, DateTime.Now, "PROCESS", prm.sEmpStatus, prm.PERIOD, prm.CYCLE, 0);
                                    }

                                    // With the Times solution and the leave module on, an employee
                                    // with leave encashment is queued for recalculation after the
                                    // loops.
                                    if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                                    {
                                        if (prm.ENCASH_EMP_NO.Trim() != "")
                                        {
                                            DataRow drL = dtLeaveRecalculateTmp.NewRow();
                                            drL["EMP_NO"] = prm.ENCASH_EMP_NO;
                                            drL["PERIOD"] = prm.PERIOD;
                                            drL["CYCLE"] = prm.CYCLE;
                                            drL["EMPLIEU_ID"] = prm.ENCASH_ID;
                                            dtLeaveRecalculateTmp.Rows.Add(drL);
                                        }
                                    }
                                }
                            }


                            // WUP updates the worker payroll master for each employee, after any
                            // outcome.
                            if (EPayrollSession.Customize_Company == "WUP")
                            {
                                Run_Obj.UpdateWorkerPayrollMaster(PROCESS_NO.Trim(), PERIOD, CYCLE, DateTime.Now);
                            }
                            iNo++;
                            iProgress = 0;
                        }
                        #endregion

                        #region Non-Resign Employee
                        int icntEmpRecon = 1;
                        iProgress = 0;
                        // Reconcile employees continue the numbering after the queued ones.
                        // icntEmpRecon indexes dtReconciLog from 1. No lock check runs here.
                        for (iCnt = (tblEmployee.Rows.Count + 1); iCnt <= tTotal; iCnt++)
                        {
                            if (e.IsStopped)
                                break;
                            iNo++;
                            nProgress++;
                            PROCESS_NO = dtReconciLog.Rows[icntEmpRecon - 1]["EMP_NO"].ToString().Trim();
                            bProcessState = true;
                            sEMS_APPROVAL = string.Empty;
                            if (EPayrollSession.Customize_Company == "LORREVEX" || EPayrollSession.EmsApproval == "Y")
                            {
                                DataRow[] foundRows = dtAuditPending.AsEnumerable().Where(x => (x["EMP_NO"].ToString().Trim().ToUpper() == PROCESS_NO.Trim().ToUpper())).ToArray();
                                if (foundRows.Length > 0)
                                {
                                    sEMS_APPROVAL = foundRows[0]["STATUS"].ToString().Trim();
                                    bProcessState = false;
                                }
                            }
                            if (EPayrollSession.Customize_Company == "LORREVEX")
                                iProgress = Convert.ToInt32(((Convert.ToDecimal(nProgress)) / Convert.ToDecimal(tTotal)) * pbProcessStatus.Maximum);
                            else
                                iProgress = Convert.ToInt32(((nProgress * pbProcessStatus.Maximum) / tTotal));

                            #region Calculate bonus due for LORREVEX Coordinator or assistant InValidForProcessEmployee

                            // Bonus due for reconcile employees uses the same type mapping, but
                            // without the workgroup or retention rules.
                            if (bProcessState && EPayrollSession.Customize_Company == "LORREVEX" && (CYCLE == "E" || CYCLE == "M"))
                            {
                                Lorrerex.eSolution.ePayroll.BO.AccessToken oAccToken = GetAccessToken();
                                Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient proxy = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
                                Lorrerex.eSolution.ePayroll.BO.FilterBy XFilter = new Lorrerex.eSolution.ePayroll.BO.FilterBy();
                                XFilter.Department = dtReconciLog.Rows[icntEmpRecon - 1]["DEPARTMENT_CODE"].ToString().Trim();
                                String sEmpType = dtReconciLog.Rows[icntEmpRecon - 1]["EMP_TYPE"].ToString().Trim();

                                if (sEmpType == "HRRT" || sEmpType == "HRCO")
                                {
                                    XFilter.EmploymentType = "HR";
                                }
                                else if (sEmpType == "MRRT" || sEmpType == "MRPE" || sEmpType == "MRPO" || 
                                        sEmpType == "HRFM" || sEmpType == "MRGE" || sEmpType == "HRGE")
                                {
                                    XFilter.EmploymentType = "ME";

                                }
                                else if (sEmpType == "SAEE" || sEmpType == "SATM" || sEmpType == "SAGA")
                                {
                                    XFilter.EmploymentType = "SE";

                                }
                                else if (sEmpType == "HRIC")
                                {
                                    XFilter.EmploymentType = "IC";
                                }

                                XFilter.Period.Value = LoginSession.Period;
                                XFilter.Period.sCycle = LoginSession.Cycle;
                                XFilter.Code = "";
                                XFilter.FixedAmount = Decimal.Zero;
                                XFilter.Query.XQuery = EPayrollSession.XQuery;
                                XFilter.Query.UQuery = EMSGlobal.UserQuery();
                                XFilter.UnconfirmedStaff = true;
                                XFilter.PROCESS_EMPNO = PROCESS_NO;
                                XFilter.OccupationCode = dtReconciLog.Rows[icntEmpRecon - 1]["OCCUPATION_CODE"].ToString().Trim();
                                sDebug1 += "\r\nBonus Due Start";
                                sDebug = PROCESS_NO;
                                if (sEmpType.Trim() != "HRCA" && sEmpType != "HRNC" && sEmpType != string.Empty)
                                    proxy.GenerateBonusDue(PERIOD, XFilter, oAccToken);

                                sDebug1 += "\r\nBonus Due End.";
                            }
                            #endregion


                            if (!bProcessState)
                            {
                                dr = dtEmpStatus.NewRow();
                                if (EPayrollSession.EmsApproval == "Y")
                                {
                                    if (sEMS_APPROVAL == "P")
                                    {
                                        e.UpdateProgress(iProgress, "@" + iCnt.ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - EMS Approval (Pending)\r\n");
                                        sb.Append("@" + iCnt.ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - EMS Approval (Pending)\r\n");
                                    }
                                    else if (sEMS_APPROVAL == "R")
                                    {
                                        e.UpdateProgress(iProgress, "@" + iCnt.ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - EMS Approval (Rejected)\r\n");
                                        sb.Append("@" + iCnt.ToString() + " Employee Code: " + PROCESS_NO.Trim() + "  - EMS Approval (Rejected)\r\n");
                                    }
                                }
                                else
                                {
                                    if (sEMS_APPROVAL == "P")
                                    {
                                        sEmpStatus = "Processing @" + iCnt.ToString() + " : Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Approval - Pending)";
                                        sEmpStatusText = "Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Approval - Pending)";
                                    }
                                    else if (sEMS_APPROVAL == "D")
                                    {
                                        sEmpStatus = "Processing @" + iCnt.ToString() + " : Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Approval - Disapprove)";
                                        sEmpStatusText = "Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Approval - Disapprove)";
                                    }
                                    else
                                    {
                                        sEmpStatus = "Processing @" + iCnt.ToString() + " : Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Audit)";
                                        sEmpStatusText = "Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Audit)";
                                    }
                                }
                                e.UpdateProgress(iProgress, sEmpStatus);
                                dr["STATUS_TYPE"] = "DISAPPROVE";
                                dr["STATUS"] = sEmpStatusText;
                                dtEmpStatus.Rows.Add(dr);
                                sb.Append(sEmpStatus + "\r\n");
                                
                            }
                            else
                            {
                                if (!prm.TransferStart(ref iProcessCount, ref iNotProcessed, dtReconciLog.Rows[icntEmpRecon - 1]["EMP_NO"].ToString(), sTableRefUserId))
                                {

                                    if (prm.ProcessedEmployees > 0)
                                        prm.ProcessedEmployees -= 1;

                                    dr = dtEmpStatus.NewRow();
                                    dr["STATUS"] = PROCESS_NO + " Error occured! ";
                                    dtEmpStatus.Rows.Add(dr);
                                    if (EPayrollSession.Customize_Company == "LORREVEX")
                                        iProgress = Convert.ToInt32(((Convert.ToDecimal(nProgress)) / Convert.ToDecimal(tTotal)) * pbProcessStatus.Maximum);
                                    else
                                        iProgress = Convert.ToInt32(((nProgress * pbProcessStatus.Maximum) / tTotal));
                                    e.UpdateProgress(iProgress, "Error occurred @" + iCnt.ToString() + ":" + PROCESS_NO);
                                    sb.Append("Error occurred @" + iCnt.ToString() + ":" + PROCESS_NO + "\r\n\r\n");
                                }
                                else
                                {
                                    dr = dtEmpStatus.NewRow();
                                    dr["STATUS_TYPE"] = prm.sEmpStatusType;
                                    dr["STATUS"] = prm.sEmpStatus;
                                    dtEmpStatus.Rows.Add(dr);
                                    e.UpdateProgress(iProgress, "Processing @" + iCnt.ToString() + " : " + prm.sEmpStatus);

                                    if (prm.sEmpStatusType == "STOPPAY")
                                    {
                                        Run_Obj.InsertAudit(prm.EMPCODE, "P_HTRX", "CLEAR NORMAL RUN", EPayrollSession.sUserId, DateTime.Now, "PROCESS", prm.sEmpStatus, prm.PERIOD, prm.CYCLE, 0);
                                    }

                                    if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                                    {
                                        if (prm.ENCASH_EMP_NO.Trim() != "")
                                        {
                                            DataRow drL = dtLeaveRecalculateTmp.NewRow();
                                            drL["EMP_NO"] = prm.ENCASH_EMP_NO;
                                            drL["PERIOD"] = prm.PERIOD;
                                            drL["CYCLE"] = prm.CYCLE;
                                            drL["EMPLIEU_ID"] = prm.ENCASH_ID;
                                            dtLeaveRecalculateTmp.Rows.Add(drL);
                                        }
                                    }
                                }
                            }

                            // WH updates the worker payroll master for each reconcile employee.
                            if (EPayrollSession.Customize_Company == "WH")
                            {
                                Run_Obj.UpdateWorkerPayrollMaster(PROCESS_NO.Trim(), PERIOD, CYCLE, DateTime.Now);
                            }
                            icntEmpRecon++;
                            iProgress = 0;
                        }

                        // The closing total uses tTotal, which counts every visited employee,
                        // skipped ones included.
                        sb.Append("\r\n");
                        sb.Append("Total [ " + tTotal.ToString() + " ] process done.!");

                        // Appends the MAP list of unknown employees that did not stop the run.
                        if (reconT != string.Empty)
                        {
                            sb.Append("\r\n\r\n===================\r\nInvalid Employee(s) found from import.\r\n----------------------------------\r\n" + reconT);
                            reconT = string.Empty;
                        }

                        // Marks the run complete. Page_Load and btnHiddenPostBack_Click use this
                        // flag to show results on the next postback.
                        Session["PROCESSED"] = true;
                        Session["procesingEmp"] = sb.ToString();


                        #endregion

                        #region AUDIT
                        // Reopens the adapter in case the stop path closed it.
                        if (Run_Obj.DB.CONNECTIONS == null)
                            Run_Obj.OpenDB();

                        // Audit row with the number of employees visited (iNo) as the new value.
                        _AUDIT auo = new _AUDIT(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                        auo.AddNew();

                        auo.TABLENAME = "P_HTRX";
                        auo.FIELDNAME = "PROCESS TRANSFER RUN (" + ddlCycle.SelectedItem.Text.Trim() + ")";
                        auo.OLD_VALUE = "";
                        auo.NEW_VALUE = iNo.ToString();
                        auo.USERID = (HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId)) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId : "";
                        auo.TRANSTAMP = DateTime.Now;
                        auo.EMP_NO = (HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno)) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno : "";
                        auo.OP = "PROCESS";
                        auo.OP_DESC = "PROCESS TRANSFER RUN";
                        auo.OTHER_DESC = "PROCESS TRANSFER RUN";
                        auo.PERIOD = ddlPeriod1.SelectedItem.Text;
                        auo.CYCLE = ddlCycle.SelectedItem.Text.Trim();
                        auo.Save();

                        // A second audit row, written only when both filters are present. It
                        // records which filters were used and their text, and its description
                        // follows the cycle.
                        if (!string.IsNullOrEmpty(XQUERY) && !string.IsNullOrEmpty(UQUERY))
                        {
                            auo.AddNew();

                            auo.TABLENAME = "P_HTRX";
                            auo.FIELDNAME = "QUERY FILTERED.";
                            auo.OLD_VALUE = (!string.IsNullOrEmpty(UQUERY) && UQUERY.Trim() != "") ? "UQUERY" : "";
                            auo.NEW_VALUE = (!string.IsNullOrEmpty(XQUERY) && XQUERY.Trim() != "") ? "XQUERY" : "";
                            auo.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                            auo.TRANSTAMP = DateTime.Now;
                            auo.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                            auo.OP = "PROCESS";
                            if (ddlCycle.SelectedValue.Trim() == "M")
                                auo.OP_DESC = "PROCESS TRANSFER MID RUN";
                            else if (ddlCycle.SelectedValue.Trim() == "E")
                                auo.OP_DESC = "PROCESS TRANSFER END RUN";
                            else
                                auo.OP_DESC = "PROCESS TRANSFER SPE RUN";

                            auo.OTHER_DESC = XQUERY + UQUERY;
                            auo.PERIOD = PERIOD;
                            auo.CYCLE = CYCLE;
                            auo.Save();
                        }

                        auo = null;
                        #endregion

                        #region TABLE_REF.DELETEALL
                        // Reference rows are cleared only after a completed run. With setting "2"
                        // (transfer follows the query) they are kept. LORREVEX always clears
                        // everything, and user-query mode clears only this user's rows.
                        if ((bool)Session["PROCESSED"] == true)
                        {
                            try
                            {
                                // Built on the adapter's connection so the deletion runs on the
                                // same database as the audit rows.
                                tableRef = new _TABLE_REF(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                                if (TranferEmployeeFollowUserQuery != "2")
                                {
                                    sbErrLog.Append(EPayrollSession.Customize_Company + "\r\n");
                                    if (EPayrollSession.Customize_Company == "LORREVEX")
                                        tableRef.DeleteAll();
                                    else if (EPayrollSession.IsTranferEmployeeFollowUserQuery)
                                        tableRef.DeleteAll(EPayrollSession.sUserId);
                                    else
                                        tableRef.DeleteAll();
                                }
                            }
                            catch (Exception Ex)
                            {
                                // A deletion failure is written to the message log and does not
                                // stop the summary steps below.
                                sbErrLog.Append(Ex.Message + "\r\n");
                                MESSAGELOG logObj = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                                logObj.LogThis(Ex.Message, 0, "PAYROLLTRANSFER.ASPX", PERIOD, CYCLE, "TABLE_REF", "PROCESS");
                            }
                        }
                        #endregion


                        // Validation time plus the phase timings that the engine collected during
                        // the transfer.
                        TimeSpan tp = dStartTime - dStartTimeProcess;
                        TimeSpan ta = prm.TOTALEXECUTIONTIME;
                        TimeSpan ti = prm.TOTALINITIALIZATION;
                        TimeSpan tb = prm.TOTALBASIC;
                        TimeSpan to = prm.CALCNPLOTGRP;
                        TimeSpan tt = prm.B4PAYTRX;
                        TimeSpan tc = prm.TOTALCPF;
                        TimeSpan tg = prm.TOTALGRP;
                        TimeSpan tw = prm.TOTALALLOW;
                        TimeSpan tl = prm.TOTALLEAVE;
                        TimeSpan te = prm.TEST;
                        TimeSpan ty = prm.CLEANUP;
                        TimeSpan tr = prm.TOTALRESTDAY;
                        TimeSpan ts = prm.TOTALSHIFT;
                        int tn = tTotal;



                        #region DATATABLE FOR PERFORMANCE TABLE
                        DataRow drP;
                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Total Data Validation Time: ";
                        // Only the minute, second and millisecond parts are formatted, so a span
                        // of 1 h 2 min 3 s shows as 2 min(s) 3 sec(s). Only the total execution
                        // row includes hours.
                        drP["PERFVALUE"] = " " + tp.Minutes.ToString() + " min(s) " + tp.Seconds.ToString() + " sec(s) " + tp.Milliseconds.ToString() + " milli(s)";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Total Initialization Time: ";
                        drP["PERFVALUE"] = " " + ti.Minutes.ToString() + " min(s) " + ti.Seconds.ToString() + " sec(s) " + ti.Milliseconds.ToString() + " milli(s)";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Total Basic Salary Time: ";
                        drP["PERFVALUE"] = " " + tb.Minutes.ToString() + " min(s) " + tb.Seconds.ToString() + " sec(s) " + tb.Milliseconds.ToString() + " milli(s)";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Total Cal Pre OT Time: ";
                        drP["PERFVALUE"] = " " + prm.TOTALCAL_OT.Minutes.ToString() + " min(s) " + prm.TOTALCAL_OT.Seconds.ToString() + " sec(s) " + prm.TOTALCAL_OT.Milliseconds.ToString() + " milli(s)";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Total Process OT Time: ";
                        drP["PERFVALUE"] = " " + prm.TOTALPRO_OT.Minutes.ToString() + " min(s) " + prm.TOTALPRO_OT.Seconds.ToString() + " sec(s) " + prm.TOTALPRO_OT.Milliseconds.ToString() + " milli(s)";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Total OT Time: ";
                        drP["PERFVALUE"] = " " + to.Minutes.ToString() + " min(s) " + to.Seconds.ToString() + " sec(s) " + to.Milliseconds.ToString() + " milli(s)";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Total Pay Transaction Time: ";
                        drP["PERFVALUE"] = " " + tt.Minutes.ToString() + " min(s) " + tt.Seconds.ToString() + " sec(s) " + tt.Milliseconds.ToString() + " milli(s)";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Total CPF Time: ";
                        drP["PERFVALUE"] = " " + tc.Minutes.ToString() + " min(s) " + tc.Seconds.ToString() + " sec(s) " + tc.Milliseconds.ToString() + " milli(s)";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Total GRP Time: ";
                        drP["PERFVALUE"] = " " + tg.Minutes.ToString() + " min(s) " + tg.Seconds.ToString() + " sec(s) " + tg.Milliseconds.ToString() + " milli(s)";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Total Allowance Time: ";
                        drP["PERFVALUE"] = " " + tw.Minutes.ToString() + " min(s) " + tw.Seconds.ToString() + " sec(s) " + tw.Milliseconds.ToString() + " milli(s)";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Total Restday Time: ";
                        drP["PERFVALUE"] = " " + tr.Minutes.ToString() + " min(s) " + tr.Seconds.ToString() + " sec(s) " + tr.Milliseconds.ToString() + " milli(s)";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Total Shift Time: ";
                        drP["PERFVALUE"] = " " + ts.Minutes.ToString() + " min(s) " + ts.Seconds.ToString() + " sec(s) " + ts.Milliseconds.ToString() + " milli(s)";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Total Leave Time: ";
                        drP["PERFVALUE"] = " " + tl.Minutes.ToString() + " min(s) " + tl.Seconds.ToString() + " sec(s) " + tl.Milliseconds.ToString() + " milli(s)";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Total Test Time: ";
                        // With no employees the test time is shown as 0 sec(s).
                        if (tn > 0)
                            drP["PERFVALUE"] = te.Minutes.ToString() + " min(s) " + te.Seconds.ToString() + " sec(s) " + te.Milliseconds.ToString() + " milli(s) ";
                        else
                            drP["PERFVALUE"] = "0 sec(s)";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Number of Employees: ";
                        drP["PERFVALUE"] = tn.ToString() + " record(s) ";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Total Execution Time: ";
                        drP["PERFVALUE"] = " " + ta.Hours.ToString() + " hr(s)  " + ta.Minutes.ToString() + " min(s) " + ta.Seconds.ToString() + " sec(s)" + ta.Milliseconds.ToString() + " milli(s)";
                        dtPerformance.Rows.Add(drP);


                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Unaccounted Time: ";
                        // Total execution seconds minus initialization, basic, OT, pay
                        // transaction, CPF, GRP, allowance, leave and rest-day seconds. If the
                        // total is 100 s and those add up to 90 s, it shows 10 sec(s).
                        drP["PERFVALUE"] = " " + (ta.TotalSeconds - (ti.TotalSeconds + (tb.TotalSeconds + to.TotalSeconds + tt.TotalSeconds + tc.TotalSeconds + tg.TotalSeconds + tw.TotalSeconds + tl.TotalSeconds + tr.TotalSeconds))).ToString() + " sec(s) ";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Clean-up Time: ";
                        drP["PERFVALUE"] = " " + ty.Minutes.ToString() + "min(s) " + ty.Seconds.ToString() + " sec(s) " + ty.Milliseconds.ToString() + " milli(s) ";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Average Processing Time: ";
                        // Total execution seconds per employee to two decimals: 50 s over 8
                        // employees gives 6.25.
                        if (tn > 0)
                            drP["PERFVALUE"] = string.Format("{0:n2}", Convert.ToDouble(ta.TotalSeconds / tn)) + " sec(s) ";
                        else
                            drP["PERFVALUE"] = "0 sec(s)";
                        dtPerformance.Rows.Add(drP);

                        drP = dtPerformance.NewRow();
                        drP["PERFTITLE"] = "Error Count: ";
                        drP["PERFVALUE"] = prm.ERRORCOUNT.ToString();
                        dtPerformance.Rows.Add(drP);

                        if (prm.ERRORCOUNT > 0)
                        {
                            // Engine error messages are read from index 1 up to ERRORCOUNT.
                            for (int k = 1; k <= prm.ERRORCOUNT; k++)
                            {
                                drP = dtPerformance.NewRow();
                                drP["PERFTITLE"] = "Error #" + k.ToString();
                                drP["PERFVALUE"] = prm.ErrMsg[k];
                                dtPerformance.Rows.Add(drP);
                            }
                        }
                        // Picked up and cleared by the next Page_Load while PROCESSED is true.
                        Session["PERFORMANCE"] = dtPerformance;
                        #endregion

                        #region KILL CS
                        // Makes sure the adapter exists and points it at the engine's connection
                        // and transaction, then closes that connection and drops the engine.
                        Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;
                        if (prm.CONNECTIONS.State != ConnectionState.Open) prm.CONNECTIONS.Open();
                        Run_Obj.DB.dbConn = (IDbConnection)prm.CONNECTIONS;
                        Run_Obj.DB.dbTrans = (IDbTransaction)prm.TRANSACTIONS;
                        prm.CONNECTIONS.Close();
                        prm = null;
                        #endregion

                        #region New Leave Trigger
                        // The bar is reused for leave recalculation, with one step per queued
                        // encashment row.
                        if (dtLeaveRecalculateTmp != null && dtLeaveRecalculateTmp.Rows.Count > 0)
                        {
                            pbProcessStatus.Minimum = 0;
                            pbProcessStatus.Maximum = dtLeaveRecalculateTmp.Rows.Count;
                            sb.Append("\r\nLeave Recalculate Start\r\n.................................\r\n");
                            e.UpdateProgress(0, "\r\nLeave Recalculate Start\r\n.................................\r\n");
                            for (int t = 0; t < dtLeaveRecalculateTmp.Rows.Count; ++t)
                            {
                                string EMP_NO = dtLeaveRecalculateTmp.Rows[t]["EMP_NO"].ToString().Trim();
                                // These locals hide the PERIOD and CYCLE fields inside the loop
                                // and take each row's own values.
                                string PERIOD = dtLeaveRecalculateTmp.Rows[t]["PERIOD"].ToString().Trim();
                                string CYCLE = dtLeaveRecalculateTmp.Rows[t]["CYCLE"].ToString().Trim();
                                // A blank id becomes 0, which skips the annual encashment insert.
                                int EMPLIEU_ID = (dtLeaveRecalculateTmp.Rows[t]["EMPLIEU_ID"].ToString() == string.Empty) ? 0 : Convert.ToInt32(dtLeaveRecalculateTmp.Rows[t]["EMPLIEU_ID"]);

                                iProgress = Convert.ToInt32(((t + 1) * pbProcessStatus.Maximum) / dtLeaveRecalculateTmp.Rows.Count);

                                if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                                {
                                    if (EPayrollSession.Customize_Company == "LORREVEX")
                                    {
                                        // LORREVEX only inserts the annual encashment. Other
                                        // companies first run the leave calculation through
                                        // reflection, and insert encashment only when that
                                        // calculation did not return false.
                                        if (EMPLIEU_ID != 0)
                                        {
                                            Run_Obj.OpenDB();
                                            if (!Run_Obj.InsertAnnualEncash(EMP_NO, PERIOD, CYCLE, EMPLIEU_ID, false))
                                            {
                                                e.UpdateProgress(iProgress, "@" + t.ToString() + " : Employee Code [" + EMP_NO + "] - Error " + Run_Obj.ErrMsg + ".\r\n\r\n");
                                            }
                                            Run_Obj.CloseDB();
                                        }
                                    }
                                    else
                                    {
                                        object recalResult = Lorrerex.WebUtil.ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute", new Object[]
                                                                                   {Lorrerex.WebUtil.LoginSession.Company, EMP_NO, Lorrerex.WebUtil.LoginSession.Year });
                                        // A null result counts as success. Only an explicit false
                                        // reports a failed entitlement calculation.
                                        if (recalResult != null && (bool)recalResult == false)
                                        {
                                            sb.Append("@" + (t + 1).ToString() + " : Employee Code [" + EMP_NO + "] - Leave entitlement calculation fail.\r\n\r\n");
                                            e.UpdateProgress(iProgress, "@" + t.ToString() + " : Employee Code " + EMP_NO + " - Leave entitlement calculation fail.\r\n\r\n");
                                        }
                                        else
                                        {
                                            sb.Append("@" + (t + 1).ToString() + " : Employee Code [" + EMP_NO + "] - Success.\r\n\r\n");
                                            e.UpdateProgress(iProgress, "@" + t.ToString() + " : Employee Code [" + EMP_NO + "] - Success.\r\n\r\n");
                                            if (EMPLIEU_ID != 0)
                                            {
                                                Run_Obj.OpenDB();
                                                if (!Run_Obj.InsertAnnualEncash(EMP_NO, PERIOD, CYCLE, EMPLIEU_ID, false))
                                                {
                                                    e.UpdateProgress(iProgress, "@" + t.ToString() + " : Employee Code [" + EMP_NO + "] - Error " + Run_Obj.ErrMsg + ".\r\n\r\n");
                                                }
                                                Run_Obj.CloseDB();
                                            }

                                        }
                                    }

                                }
                            }
                            sb.Append("\r\nLeave Recalculate End\r\n.................................\r\n\r\n");
                        }
                        dtLeaveRecalculateTmp = null;
                        #endregion




                        // Status rows and the visited count for the stats popup that Page_Load
                        // opens.
                        Session["EMPSTATS"] = dtEmpStatus;
                        Session["EMPSTATSCOUNT"] = iNo;

                        if (EPayrollSession.Customize_Company == "LORREVEX")
                        {
                            // Counts status rows per category. These counts feed the summary and
                            // detail sections of the LORREVEX process log.
                            object rowNotHired = dtEmpStatus.Compute("COUNT(STATUS_TYPE)", "STATUS_TYPE='NOTHIRED'");
                            object rowPayTypeSkip = dtEmpStatus.Compute("COUNT(STATUS_TYPE)", "STATUS_TYPE='SKIPPED'");
                            object rowStopPay = dtEmpStatus.Compute("COUNT(STATUS_TYPE)", "STATUS_TYPE='STOPPAY'");
                            object rowResign = dtEmpStatus.Compute("COUNT(STATUS_TYPE)", "STATUS_TYPE='TERMINATED'");
                            object rowSemiSkip = dtEmpStatus.Compute("COUNT(STATUS_TYPE)", "STATUS_TYPE='SEMISKIP'");
                            object rowConfirm = dtEmpStatus.Compute("COUNT(STATUS_TYPE)", "STATUS_TYPE='NOTCONFIRMED'");
                            object rowSpCode = dtEmpStatus.Compute("COUNT(STATUS_TYPE)", "STATUS_TYPE='SKIPSPECIALCODE'");
                            object rowEms = dtEmpStatus.Compute("COUNT(STATUS_TYPE)", "STATUS_TYPE='DISAPPROVE'");
                            object rowOk = dtEmpStatus.Compute("COUNT(STATUS_TYPE)", "STATUS_TYPE='OK'");
                            object rowUnknown = dtEmpStatus.Compute("COUNT(STATUS_TYPE)", "STATUS_TYPE=''");

                            int ProNotHired = rowNotHired == null ? 0 : Convert.ToInt32(rowNotHired);
                            int ProPaySkip = rowPayTypeSkip == null ? 0 : Convert.ToInt32(rowPayTypeSkip);
                            int ProStopPay = rowStopPay == null ? 0 : Convert.ToInt32(rowStopPay);
                            int ProResign = rowResign == null ? 0 : Convert.ToInt32(rowResign);
                            int ProSemi = rowSemiSkip == null ? 0 : Convert.ToInt32(rowSemiSkip);
                            int ProConfirm = rowConfirm == null ? 0 : Convert.ToInt32(rowConfirm);
                            int ProSpCode = rowSpCode == null ? 0 : Convert.ToInt32(rowSpCode);
                            int ProEms = rowEms == null ? 0 : Convert.ToInt32(rowEms);
                            int ProOk = rowOk == null ? 0 : Convert.ToInt32(rowOk);
                            int ProUnknown = rowUnknown == null ? 0 : Convert.ToInt32(rowUnknown);

                            sbErrLog.Append("\r\n=================== Summary ====================\r\n");
                            sbErrLog.Append(lblTranferEmp.Text + "\r\n");
                            sbErrLog.Append(lblExcludeEmp.Text + "\r\n");
                            sbErrLog.Append("------------------------------------------\r\n");
                            sbErrLog.Append("Total process employee(s) count: " + tTotal.ToString() + "\r\n");
                            sbErrLog.Append("Total process employee(s) status OK count: " + rowOk + "\r\n");
                            // The skip total adds every category except OK.
                            sbErrLog.Append("Total process employee(s) status Skip count: " + (ProNotHired + ProPaySkip + ProStopPay + ProResign + ProSemi + ProConfirm + ProSpCode + ProEms + ProUnknown).ToString());
                            if (ProNotHired > 0)
                                sbErrLog.Append("\r\n\tNot Hired: " + ProNotHired.ToString());
                            if (ProPaySkip > 0)
                                sbErrLog.Append("\r\n\tPay Type Skipped: " + ProPaySkip.ToString());
                            if (ProStopPay > 0)
                                sbErrLog.Append("\r\n\tStop Payment: " + ProStopPay.ToString());
                            if (ProResign > 0)
                                sbErrLog.Append("\r\n\tTerminated: " + ProResign.ToString());
                            if (ProSemi > 0)
                                sbErrLog.Append("\r\n\tSemi Month Skipped: " + ProSemi.ToString());
                            if (ProConfirm > 0)
                                sbErrLog.Append("\r\n\tNot Confirmed: " + ProConfirm.ToString());
                            if (ProSpCode > 0)
                                sbErrLog.Append("\r\n\tSpecial Code Skipped: " + ProSpCode.ToString());
                            if (ProEms > 0)
                                sbErrLog.Append("\r\n\tPending Approval: " + ProEms.ToString());
                            if (ProUnknown > 0)
                                sbErrLog.Append("\r\n\tUnknown Status: " + ProUnknown.ToString());


                            sbErrLog.Append("\r\n===================== END ======================");
                            sbErrLog.Append("\r\n");


                            sbErrLog.Append("\r\n=================== Details Start ====================\r\n");
                            // Each category with rows gets a heading with its count, followed by
                            // the STATUS text of each row.
                            DataRow[] foundRowsProcess = null;
                            if (ProOk > 0)
                            {
                                sbErrLog.Append("Total number of Employee(s) status OK: " + rowOk + "\r\n------------------------------------------\r\n");
                                foundRowsProcess = dtEmpStatus.Select("STATUS_TYPE = 'OK'");
                                for (int rowIndex = 0; rowIndex < foundRowsProcess.Count(); rowIndex++)
                                {
                                    sbErrLog.Append(foundRowsProcess[rowIndex]["STATUS"].ToString() + "\r\n");
                                }
                            }

                            if (ProNotHired > 0)
                            {
                                sbErrLog.Append("\r\n\r\n");
                                sbErrLog.Append("Total number of Employee(s) status skip (Not Hired): " + ProNotHired.ToString() + "\r\n------------------------------------------\r\n");
                                foundRowsProcess = dtEmpStatus.Select("STATUS_TYPE = 'NOTHIRED'");
                                for (int rowIndex = 0; rowIndex < foundRowsProcess.Count(); rowIndex++)
                                {
                                    sbErrLog.Append(foundRowsProcess[rowIndex]["STATUS"].ToString() + "\r\n");
                                }
                            }

                            if (ProPaySkip > 0)
                            {
                                sbErrLog.Append("\r\n\r\n");
                                sbErrLog.Append("Total number of Employee(s) status skip (Pay Type): " + rowPayTypeSkip + "\r\n------------------------------------------\r\n");
                                foundRowsProcess = dtEmpStatus.Select("STATUS_TYPE = 'SKIPPED'");
                                for (int rowIndex = 0; rowIndex < foundRowsProcess.Count(); rowIndex++)
                                {
                                    sbErrLog.Append(foundRowsProcess[rowIndex]["STATUS"].ToString() + "\r\n");
                                }
                            }

                            if (ProStopPay > 0)
                            {
                                sbErrLog.Append("\r\n\r\n");
                                sbErrLog.Append("Total number of Employee(s) status skip (Stop Pay): " + rowStopPay + "\r\n------------------------------------------\r\n");
                                foundRowsProcess = dtEmpStatus.Select("STATUS_TYPE = 'STOPPAY'");
                                for (int rowIndex = 0; rowIndex < foundRowsProcess.Count(); rowIndex++)
                                {
                                    sbErrLog.Append(foundRowsProcess[rowIndex]["STATUS"].ToString() + "\r\n");
                                }
                            }

                            if (ProResign > 0)
                            {
                                sbErrLog.Append("\r\n\r\n");
                                sbErrLog.Append("Total number of Employee(s) status skip (Terminated): " + rowResign + "\r\n------------------------------------------\r\n");
                                foundRowsProcess = dtEmpStatus.Select("STATUS_TYPE = 'TERMINATED'");
                                for (int rowIndex = 0; rowIndex < foundRowsProcess.Count(); rowIndex++)
                                {
                                    sbErrLog.Append(foundRowsProcess[rowIndex]["STATUS"].ToString() + "\r\n");
                                }
                            }

                            if (ProSemi > 0)
                            {
                                sbErrLog.Append("\r\n\r\n");
                                sbErrLog.Append("Total number of Employee(s) status skip (Semi Skip): " + rowSemiSkip + "\r\n------------------------------------------\r\n");
                                foundRowsProcess = dtEmpStatus.Select("STATUS_TYPE = 'SEMISKIP'");
                                for (int rowIndex = 0; rowIndex < foundRowsProcess.Count(); rowIndex++)
                                {
                                    sbErrLog.Append(foundRowsProcess[rowIndex]["STATUS"].ToString() + "\r\n");
                                }
                            }

                            if (ProConfirm > 0)
                            {
                                sbErrLog.Append("\r\n\r\n");
                                sbErrLog.Append("Total number of Employee(s) status skip (Not confirmed): " + rowConfirm + "\r\n------------------------------------------\r\n");
                                foundRowsProcess = dtEmpStatus.Select("STATUS_TYPE = 'NOTCONFIRMED'");
                                for (int rowIndex = 0; rowIndex < foundRowsProcess.Count(); rowIndex++)
                                {
                                    sbErrLog.Append(foundRowsProcess[rowIndex]["STATUS"].ToString() + "\r\n");
                                }
                            }

                            if (ProSpCode > 0)
                            {
                                sbErrLog.Append("\r\n\r\n");
                                sbErrLog.Append("Total number of Employee(s) status skip (Special code): " + rowSpCode + "\r\n------------------------------------------\r\n");
                                foundRowsProcess = dtEmpStatus.Select("STATUS_TYPE = 'SKIPSPECIALCODE'");
                                for (int rowIndex = 0; rowIndex < foundRowsProcess.Count(); rowIndex++)
                                {
                                    sbErrLog.Append(foundRowsProcess[rowIndex]["STATUS"].ToString() + "\r\n");
                                }
                            }

                            if (ProEms > 0)
                            {
                                sbErrLog.Append("\r\n\r\n");
                                sbErrLog.Append("Total number of Employee(s) status skip (Pending Approval): " + rowEms + "\r\n------------------------------------------\r\n");
                                foundRowsProcess = dtEmpStatus.Select("STATUS_TYPE = 'DISAPPROVE'");
                                for (int rowIndex = 0; rowIndex < foundRowsProcess.Count(); rowIndex++)
                                {
                                    sbErrLog.Append(foundRowsProcess[rowIndex]["STATUS"].ToString() + "\r\n");
                                }
                            }

                            if (ProUnknown > 0)
                            {
                                sbErrLog.Append("\r\n\r\n");
                                sbErrLog.Append("Total number of Employee(s) status skip (Unknown): " + rowUnknown + "\r\n------------------------------------------\r\n");
                                foundRowsProcess = dtEmpStatus.Select("STATUS_TYPE = ''");
                                for (int rowIndex = 0; rowIndex < foundRowsProcess.Count(); rowIndex++)
                                {
                                    sbErrLog.Append(foundRowsProcess[rowIndex]["STATUS"].ToString() + "\r\n");
                                }
                            }

                            sbErrLog.Append("\r\n=================== Details End ====================");
                            // Only LORREVEX writes the detailed process log. Page_Load enables the
                            // download button when this file exists.
                            LogFile(sbErrLog.ToString(), "ProcessDetailsLog_");
                        }

                        // Closes the adapter after the detail log is written.
                        Run_Obj.CloseDB();
                    }
                    else
                    {
                        // When unknown employees stopped the transfer, the run is still marked
                        // complete, with empty stats, so the hidden postback shows the IMPORT
                        // error log.
                        Session["EMPSTATS"] = null;
                        Session["EMPSTATSCOUNT"] = 0;
                        Session["INOTPROCESSED"] = 0;
                        Session["IPROCESSCOUNT"] = 0;
                        Session["PROCESSED"] = true;
                    }
                }
                catch (Exception ex)
                {
                    // Writes the last employee number, the stage trail and the exception message
                    // to the IMPORT message log for TABLE_REF.
                    Log("Failed to process payroll tranfer", ex);
                    Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;
                    Run_Obj.OpenDB();
                    MESSAGELOG logObj = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                    logObj.LogThis("INVALID EMP_NO: " + sDebug + sDebug1 + ex.Message, 0, "PAYROLLTRANSFER.ASPX", ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(), "TABLE_REF", "IMPORT");
                    Run_Obj.CloseDB();
                }
            }

            /// <summary>
            /// Indonesia engine. It skips the Singapore data validation and rejects the run only
            /// for TABLE_REF employees that are unknown or already terminated. Then it transfers
            /// queued and reconcile employees with INDO_MAIN. A failed employee makes it clear the
            /// period and cycle in a committed transaction on the engine's connection. It then
            /// writes one audit row, clears TABLE_REF, flags errors from the bank message check and
            /// runs leave recalculation.
            /// </summary>
            protected void ExecuteEngineIndonesia(ProgressTaskEventArgs e)
            {
                var libObj = new Lib.Library();
                iNotProcessed = 0;
                iProcessCount = 0;
                bool bIsCpfFullMaxSalary = chkTransferCPFMax.Checked;

                #region AUDIT - PayrollTransferProcess START
                Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;
                Run_Obj.OpenDB();
                iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", ddlPeriod1.SelectedItem.Text.Trim(), ddlCycle.SelectedItem.Text.Trim());
                Session["MESSAGELOGIDTRX"] = iMessageLogID;
                Run_Obj.CloseDB();
                // This fix is added to skip running trx table tojump the server working memory as a hot fix for TORMENEX when submit a run payroll
                // The functionality will only active if the sepecific value is set to 1 value in the web.config settings
                #region SKIP RUN TRX TABLE
                bool bSkipTransactionInProcess = (ConfigurationManager.AppSettings["SkipTransactionInProcess"] != null && ConfigurationManager.AppSettings["SkipTransactionInProcess"] == "1") ? true : false;
                #endregion

                #endregion

                DataRow dr;

                DataTable dtErrorLog = new DataTable();
                // As in the other engines, reconcile employees are used only for cycle E with a
                // non-empty session list.
                DataTable dtReconciLog = (CYCLE == "E" && Session["RECONCILE_EMP"] != null && ((DataTable)Session["RECONCILE_EMP"]).Rows.Count > 0) ? (DataTable)Session["RECONCILE_EMP"] : null;

                #region ReportLog
                dtErrorLog.Columns.Add("EMP_NO", Type.GetType("System.String"));
                dtErrorLog.Columns.Add("FIELD", Type.GetType("System.String"));
                dtErrorLog.Columns.Add("STATUS", Type.GetType("System.String"));
                dtErrorLog.Columns.Add("MESSAGE", Type.GetType("System.String"));

                // Status rows here have only a STATUS column.
                dtEmpStatus = new DataTable();
                dtEmpStatus.Columns.Add("STATUS", Type.GetType("System.String"));
                #endregion

                #region Period Breakup
                try
                {
                    iYEAR = Convert.ToInt32(ddlPeriod1.SelectedItem.Value.ToString().Substring(0, 4));
                }
                catch
                {
                    iYEAR = 1950;
                }
                try
                {
                    iMONTH = Convert.ToInt32(ddlPeriod1.SelectedItem.Value.ToString().Substring(4, 2));
                }
                catch
                {
                    iMONTH = 1;
                }
                #endregion

                #region CS Connection String

                if ((DbToken)Session["DbToken"] != null)
                    DBNAME = ((DbToken)Session["DbToken"]).Database;
                else
                    DBNAME = ConfigurationManager.AppSettings["SqlDatabase"].ToString();

                #endregion

                int iError = 0;

                #region DATA VALIDATION
                if (Run_Obj == null)
                    Run_Obj = new PayrollRunAdapter();

                Run_Obj.OpenDB();
                _TABLE_REF tableRef = new _TABLE_REF(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                // Clears the IMPORT messages for TABLE_REF before logging this run's invalid
                // employees.
                Run_Obj.DeleteMessageLog(ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(), "IMPORT", "TABLE_REF");
                #region Employee
                if (tableRef.LoadNonExistentEmployees())
                {

                    DataTable dtEmpNotExist = tableRef.GetDataSet.Tables[0];
                    // Each unknown employee is logged, and the count keeps the transfer from
                    // starting.
                    iError = dtEmpNotExist.Rows.Count;
                    MESSAGELOG logObj = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                    for (int i = 0; i < dtEmpNotExist.Rows.Count; i++)
                    {
                        tableRef.EMP_NO = dtEmpNotExist.Rows[i]["EMP_NO"].ToString().Trim();
                        logObj.LogThis("INVALID EMP_NO: " + (!string.IsNullOrEmpty(tableRef.EMP_NO) ? tableRef.EMP_NO.Trim() : "") + " IN TABLE REFERENCE!",
                                                            0, "PAYROLLTRANSFER.ASPX", ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(), "TABLE_REF", "IMPORT");
                    }
                    Session["ERRORMSG"] = "INVALID EMPLOYEE";
                }
                if (tableRef != null && tableRef.RowCount > 0)
                    tableRef.ClearDataSet();
                // To check for Termiated Employee before transfer
                string strCondition = ddlPeriod1.SelectedItem.Text.Trim();
                // The terminated check starts from the first day of the selected month, built from
                // the month, day "01" and year parts of the period text. Text shorter than six
                // characters falls back to the 1900 placeholder.
                DateTime _processDate = (string.IsNullOrEmpty(strCondition) || strCondition.Length < 6) ? Convert.ToDateTime("01/01/1900") : libObj.ResetDateTime(strCondition.Substring(4, 2), "01", strCondition.Substring(0, 4));

                // Employees no longer active at that date are logged as already terminated, and
                // the count keeps the transfer from starting.
                if (tableRef.LoadNonActiveEmployees(_processDate, ""))
                {
                    DataTable dtEmpNotExist = tableRef.GetDataSet.Tables[0];
                    iError = dtEmpNotExist.Rows.Count;
                    MESSAGELOG logObj = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                    for (int i = 0; i < tableRef.RowCount; i++)
                    {
                        tableRef.EMP_NO = dtEmpNotExist.Rows[i]["EMP_NO"].ToString().Trim();
                        logObj.LogThis("EMP_NO: " + (!string.IsNullOrEmpty(tableRef.EMP_NO) ? tableRef.EMP_NO.Trim() : "") + " ALREADY TERMINATED!",
                                                            0, "PAYROLLTRANSFER.ASPX", ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(), "TABLE_REF", "IMPORT");
                    }
                    Session["ERRORMSG"] = "INVALID EMPLOYEE";
                }
                #endregion

                tableRef = null;
                Run_Obj.CloseDB();
                #endregion


                DataTable dtLeaveRecalculateTmp = new DataTable();
                dtLeaveRecalculateTmp.Columns.Add("EMP_NO", typeof(string));
                dtLeaveRecalculateTmp.Columns.Add("PERIOD", typeof(string));
                dtLeaveRecalculateTmp.Columns.Add("CYCLE", typeof(string));
                dtLeaveRecalculateTmp.Columns.Add("EMPLIEU_ID", typeof(int));

                if (iError == 0)
                {
                    #region TRANSFER PART
                    // Engine configured like the Singapore one, with the skip-transaction setting
                    // and the Times flag. The country falls back to SINGAPORE.
                    INDO_MAIN prm = new INDO_MAIN(ddlPeriod1.SelectedItem.Text.Trim(), ddlCycle.SelectedItem.Text.Trim(), DBNAME, _sUser, _sUserId, _sServer);
                    prm.CPF_20_PERCENT = bIsCpfFullMaxSalary;
                    prm.CTYPE = "";
                    prm.RELOADBASIC = true;
                    prm.RECALC = false;
                    prm.TRIAL_RUN = false;
                    prm.BATCH_GROUP = BATCH_GROUP;
                    prm.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                    prm.ISENCRYPT = EPayrollSession.IsEncrypt;
                    prm.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
                    prm.IsSkipTransactionInProcess = bSkipTransactionInProcess;
                    prm.IsTimesSolution = (EPayrollSession.IsTimesSolution) ? "1" : "0";
                    if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
                        prm.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                    else
                        prm.COUNTRY = "SINGAPORE";

                    int iNo = 0;
                    int iProgress = 0;
                    int i = 1;
                    int tTotal = tblEmployee.Rows.Count;
                    if (dtReconciLog != null && dtReconciLog.Rows.Count > 0)
                        tTotal = tTotal + dtReconciLog.Rows.Count;

                    i = 1;

                    // RELOADBASIC is set again before each employee, then TransferStart runs for
                    // the employee's EMP_NO.
                    for (i = 1; i <= tblEmployee.Rows.Count; i++)
                    {
                        prm.RELOADBASIC = true;
                        // Integer progress: with Maximum 10 and 10 employees, employee 3 gives 3.
                        iProgress = Convert.ToInt32(((i * pbProcessStatus.Maximum) / tTotal));
                        if (!prm.TransferStart(ref iProcessCount, ref iNotProcessed, tblEmployee.Rows[i - 1]["EMP_NO"].ToString()))
                        {
                            // After a failed transfer, the period and cycle are cleared under the
                            // combined filter and batch fragments, in a transaction opened and
                            // committed on the engine's connection.
                            if (Run_Obj == null)
                                Run_Obj = new PayrollRunAdapter();
                            Run_Obj.DB.dbConn = prm.CONNECTIONS;
                            Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();
                            Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY, Run_Obj.DB.dbTrans);
                            Run_Obj.DB.dbTrans.Commit();
                        }
                        iNo++;

                        dr = dtEmpStatus.NewRow();
                        dr["STATUS"] = prm.sEmpStatus;
                        dtEmpStatus.Rows.Add(dr);

                        // Stop-payment audits also run in their own committed transaction on the
                        // engine's connection.
                        if (prm.sEmpStatusType == "STOPPAY")
                        {
                            Run_Obj.DB.dbConn = prm.CONNECTIONS;
                            Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();
                            Run_Obj.InsertAudit(prm.EMPCODE, "P_HTRX", "CLEAR NORMAL RUN", EPayrollSession.sUserId, DateTime.Now, "PROCESS", prm.sEmpStatus, prm.PERIOD, prm.CYCLE, 0);
                            Run_Obj.DB.dbTrans.Commit();
                        }

                        if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                        {
                            if (prm.ENCASH_EMP_NO.Trim() != "")
                            {
                                DataRow drL = dtLeaveRecalculateTmp.NewRow();
                                drL["EMP_NO"] = prm.ENCASH_EMP_NO;
                                drL["PERIOD"] = prm.PERIOD;
                                drL["CYCLE"] = prm.CYCLE;
                                drL["EMPLIEU_ID"] = prm.ENCASH_ID;
                                dtLeaveRecalculateTmp.Rows.Add(drL);
                            }
                        }

                        // The message shows the progress value after the @, not the employee
                        // number.
                        e.UpdateProgress(iProgress, "Processing @" + iProgress.ToString() + " : " + prm.sEmpStatus);
                        sb.Append(prm.sEmpStatus + "\r\n");
                    }
                    sb.Append("\r\n");
                    // Only the queued employees are counted in this total, before the reconcile
                    // pass.
                    sb.Append("Total [ " + tblEmployee.Rows.Count.ToString() + " ] process done.!");
                    Session["procesingEmp"] = sb.ToString();

                    #region Non-Resign Employee
                    int icntEmpRecon = 1;
                    iProgress = 0;
                    // Reconcile employees follow the queued ones, with the same failure clearing
                    // and stop-payment audit.
                    for (i = (tblEmployee.Rows.Count + 1); i <= tTotal; i++)
                    {
                        prm.RELOADBASIC = true;
                        iProgress = Convert.ToInt32(((i * pbProcessStatus.Maximum) / tTotal));

                        if (!prm.TransferStart(ref iProcessCount, ref iNotProcessed, dtReconciLog.Rows[icntEmpRecon - 1]["EMP_NO"].ToString()))
                        {
                            if (Run_Obj == null)
                                Run_Obj = new PayrollRunAdapter();
                            Run_Obj.DB.dbConn = prm.CONNECTIONS;
                            Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();
                            Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY, Run_Obj.DB.dbTrans);
                            Run_Obj.DB.dbTrans.Commit();
                        }

                        dr = dtEmpStatus.NewRow();
                        dr["STATUS"] = prm.sEmpStatus;
                        dtEmpStatus.Rows.Add(dr);


                        icntEmpRecon++;
                        iNo++;

                        if (prm.sEmpStatusType == "STOPPAY")
                        {
                            Run_Obj.DB.dbConn = prm.CONNECTIONS;
                            Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();
                            Run_Obj.InsertAudit(prm.EMPCODE, "P_HTRX", "CLEAR NORMAL RUN", EPayrollSession.sUserId, DateTime.Now, "PROCESS", prm.sEmpStatus, prm.PERIOD, prm.CYCLE, 0);
                            Run_Obj.DB.dbTrans.Commit();
                        }

                        if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                        {
                            if (prm.ENCASH_EMP_NO.Trim() != "")
                            {
                                DataRow drL = dtLeaveRecalculateTmp.NewRow();
                                drL["EMP_NO"] = prm.ENCASH_EMP_NO;
                                drL["PERIOD"] = prm.PERIOD;
                                drL["CYCLE"] = prm.CYCLE;
                                drL["EMPLIEU_ID"] = prm.ENCASH_ID;
                                dtLeaveRecalculateTmp.Rows.Add(drL);
                            }
                        }

                        e.UpdateProgress(iProgress, "Processing @" + iProgress.ToString() + " : " + prm.sEmpStatus);

                    }

                    Session["PROCESSED"] = true;


                    #endregion

                    #region AUDIT
                    // The audit row uses the engine's connection, reopened if it was closed.
                    if (!(prm.CONNECTIONS.State == ConnectionState.Open)) prm.CONNECTIONS.Open();
                    _AUDIT auo = new _AUDIT(prm.CONNECTIONS, prm.TRANSACTIONS);
                    auo.AddNew();

                    auo.TABLENAME = "P_HTRX";
                    auo.FIELDNAME = "PROCESS TRANSFER RUN (" + ddlCycle.SelectedItem.Text.Trim() + ")";
                    auo.OLD_VALUE = " ";
                    auo.NEW_VALUE = iNo.ToString();
                    auo.USERID = (HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId)) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId : ""; ;
                    auo.TRANSTAMP = DateTime.Now;
                    auo.EMP_NO = (HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno)) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno : "";
                    auo.OP = "PROCESS";
                    auo.OP_DESC = "PROCESS TRANSFER RUN";
                    auo.OTHER_DESC = "PROCESS TRANSFER RUN";
                    auo.PERIOD = ddlPeriod1.SelectedItem.Text;
                    auo.CYCLE = ddlCycle.SelectedItem.Text.Trim();
                    auo.Save();
                    auo = null;

                    if (!(prm.CONNECTIONS.State == ConnectionState.Open)) prm.CONNECTIONS.Open();

                    #endregion

                    #region TABLE_REF.DELETEALL
                    if ((bool)Session["PROCESSED"] == true)
                    {
                        try
                        {
                            // All TABLE_REF rows are removed, with no user-query or setting "2"
                            // distinction. A failure is only logged.
                            _TABLE_REF Tr = new _TABLE_REF(prm.CONNECTIONS, prm.TRANSACTIONS);
                            Tr.DeleteAll();
                        }
                        catch (Exception Ex)
                        {
                            MESSAGELOG Mg = new MESSAGELOG(prm.CONNECTIONS, prm.TRANSACTIONS);
                            Mg.LogThis(Ex.Message, 0, "PAYROLLTRANSFER.ASPX", PERIOD, CYCLE, "TABLE_REF", "PROCESS");
                        }
                    }
                    #endregion
                    Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj; ;
                    if (!(prm.CONNECTIONS.State == ConnectionState.Open)) prm.CONNECTIONS.Open();
                    Run_Obj.DB.dbConn = (IDbConnection)prm.CONNECTIONS;
                    Run_Obj.DB.dbTrans = (IDbTransaction)prm.TRANSACTIONS;

                    #region DEBUG PART
                    // Any bank-check message for this period, cycle and page sets ERRORMSG to "1",
                    // so the hidden postback lists the PROCESS messages.
                    int _errorFlag = Run_Obj.GetMessageLogBankCheck(ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(),"PROCESS", "PAYROLLTRANSFER.ASPX") > 0 ? 1 : 0;
                    Session["ERRORMSG"] = _errorFlag == 0 ? null : "1";
                    prm.CONNECTIONS.Close();
                    prm = null;

                    #endregion

                    #region New Leave Trigger
                    // Same leave recalculation as the Singapore engine.
                    if (dtLeaveRecalculateTmp != null && dtLeaveRecalculateTmp.Rows.Count > 0)
                    {
                        pbProcessStatus.Minimum = 0;
                        pbProcessStatus.Maximum = dtLeaveRecalculateTmp.Rows.Count;
                        sb.Append("\r\nLeave Recalculate Start\r\n.................................\r\n");
                        e.UpdateProgress(0, "\r\nLeave Recalculate Start\r\n.................................\r\n");
                        for (int t = 0; t < dtLeaveRecalculateTmp.Rows.Count; ++t)
                        {
                            string EMP_NO = dtLeaveRecalculateTmp.Rows[t]["EMP_NO"].ToString().Trim();
                            string PERIOD = dtLeaveRecalculateTmp.Rows[t]["PERIOD"].ToString().Trim();
                            string CYCLE = dtLeaveRecalculateTmp.Rows[t]["CYCLE"].ToString().Trim();
                            int EMPLIEU_ID = (dtLeaveRecalculateTmp.Rows[t]["EMPLIEU_ID"].ToString() == string.Empty) ? 0 : Convert.ToInt32(dtLeaveRecalculateTmp.Rows[t]["EMPLIEU_ID"]);

                            iProgress = Convert.ToInt32(((t + 1) * pbProcessStatus.Maximum) / dtLeaveRecalculateTmp.Rows.Count);

                            if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                            {
                                if (EPayrollSession.Customize_Company == "LORREVEX")
                                {
                                    if (EMPLIEU_ID != 0)
                                    {
                                        Run_Obj.OpenDB();
                                        if (!Run_Obj.InsertAnnualEncash(EMP_NO, PERIOD, CYCLE, EMPLIEU_ID, false))
                                        {
                                            e.UpdateProgress(iProgress, "@" + t.ToString() + " : Employee Code [" + EMP_NO + "] - Error " + Run_Obj.ErrMsg + ".\r\n\r\n");
                                        }
                                        Run_Obj.CloseDB();
                                    }
                                }
                                else
                                {
                                    object recalResult = Lorrerex.WebUtil.ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute", new Object[]
                                                                               {Lorrerex.WebUtil.LoginSession.Company, EMP_NO, Lorrerex.WebUtil.LoginSession.Year  });
                                    if (recalResult != null && (bool)recalResult == false)
                                    {
                                        sb.Append("@" + (t + 1).ToString() + " : Employee Code [" + EMP_NO + "] - Leave entitlement calculation fail.\r\n\r\n");
                                        e.UpdateProgress(iProgress, "@" + t.ToString() + " : Employee Code " + EMP_NO + " - Leave entitlement calculation fail.\r\n\r\n");
                                    }
                                    else
                                    {
                                        sb.Append("@" + (t + 1).ToString() + " : Employee Code [" + EMP_NO + "] - Success.\r\n\r\n");
                                        e.UpdateProgress(iProgress, "@" + t.ToString() + " : Employee Code [" + EMP_NO + "] - Success.\r\n\r\n");
                                        if (EMPLIEU_ID != 0)
                                        {
                                            Run_Obj.OpenDB();
                                            if (!Run_Obj.InsertAnnualEncash(EMP_NO, PERIOD, CYCLE, EMPLIEU_ID, false))
                                            {
                                                e.UpdateProgress(iProgress, "@" + t.ToString() + " : Employee Code [" + EMP_NO + "] - Error " + Run_Obj.ErrMsg + ".\r\n\r\n");
                                            }
                                            Run_Obj.CloseDB();
                                        }
                                    }
                                }

                            }
                        }
                        sb.Append("\r\nLeave Recalculate End\r\n.................................\r\n\r\n");
                    }
                    dtLeaveRecalculateTmp = null;
                    #endregion

                    #endregion

                }
                else
                {
                    Session["EMPSTATS"] = null;
                    Session["EMPSTATSCOUNT"] = 0;
                    Session["INOTPROCESSED"] = 0;
                    Session["IPROCESSCOUNT"] = 0;
                    Session["PROCESSED"] = true;
                }
            }

        /// <summary>
        /// Malaysia engine. It has the same shape as the Indonesia one: unknown and terminated
        /// employees block the run, then queued and reconcile employees go through MAL_MAIN with
        /// clearing on failure and audits for stop payment. After that come one audit row, a full
        /// TABLE_REF clear and the bank-check error flag. It sets no skip-transaction, encryption
        /// or multi-currency options and runs no leave recalculation.
        /// </summary>
        protected void ExecuteEngineMalaysia(ProgressTaskEventArgs e)
        {
            var libObj = new Lib.Library();
            iNotProcessed = 0;
            iProcessCount = 0;
            bool bIsCpfFullMaxSalary = chkTransferCPFMax.Checked;

            #region AUDIT - PayrollTransferProcess START
            Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;
            Run_Obj.OpenDB();
            iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", ddlPeriod1.SelectedItem.Text.Trim(), ddlCycle.SelectedItem.Text.Trim());
            Session["MESSAGELOGIDTRX"] = iMessageLogID;
            Run_Obj.CloseDB();
            #endregion

            DataRow dr;

            DataTable dtErrorLog = new DataTable();
            DataTable dtReconciLog = (CYCLE == "E" && Session["RECONCILE_EMP"] != null && ((DataTable)Session["RECONCILE_EMP"]).Rows.Count > 0) ? (DataTable)Session["RECONCILE_EMP"] : null;

            #region ReportLog
            dtErrorLog.Columns.Add("EMP_NO", Type.GetType("System.String"));
            dtErrorLog.Columns.Add("FIELD", Type.GetType("System.String"));
            dtErrorLog.Columns.Add("STATUS", Type.GetType("System.String"));
            dtErrorLog.Columns.Add("MESSAGE", Type.GetType("System.String"));

            dtEmpStatus = new DataTable();
            dtEmpStatus.Columns.Add("STATUS", Type.GetType("System.String"));
            #endregion

            #region Period Breakup
            try
            {
                iYEAR = Convert.ToInt32(ddlPeriod1.SelectedItem.Value.ToString().Substring(0, 4));
            }
            catch
            {
                iYEAR = 1950;
            }
            try
            {
                iMONTH = Convert.ToInt32(ddlPeriod1.SelectedItem.Value.ToString().Substring(4, 2));
            }
            catch
            {
                iMONTH = 1;
            }
            #endregion

            #region CS Connection String

            if ((DbToken)Session["DbToken"] != null)
                DBNAME = ((DbToken)Session["DbToken"]).Database;
            else
                DBNAME = ConfigurationManager.AppSettings["SqlDatabase"].ToString();

            #endregion

            int iError = 0;

            #region DATA VALIDATION
            if (Run_Obj == null)
                Run_Obj = new PayrollRunAdapter();

            Run_Obj.OpenDB();
            _TABLE_REF tableRef = new _TABLE_REF(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
            Run_Obj.DeleteMessageLog(ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(), "IMPORT", "TABLE_REF");
            #region Employee
            if (tableRef.LoadNonExistentEmployees())
            {

                DataTable dtEmpNotExist = tableRef.GetDataSet.Tables[0];
                iError = dtEmpNotExist.Rows.Count;
                MESSAGELOG logObj = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                for (int i = 0; i < dtEmpNotExist.Rows.Count; i++)
                {
                    tableRef.EMP_NO = dtEmpNotExist.Rows[i]["EMP_NO"].ToString().Trim();
                    logObj.LogThis("INVALID EMP_NO: " + (!string.IsNullOrEmpty(tableRef.EMP_NO) ? tableRef.EMP_NO.Trim() : "") + " IN TABLE REFERENCE!",
                                                        0, "PAYROLLTRANSFER.ASPX", ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(), "TABLE_REF", "IMPORT");
                }
                Session["ERRORMSG"] = "INVALID EMPLOYEE";
            }
            if (tableRef != null && tableRef.RowCount > 0)
                tableRef.ClearDataSet();
            //To check for Termiated Employee before transfer
            string strCondition = ddlPeriod1.SelectedItem.Text.Trim();
            // Start date for the terminated-employee check, built the same way as in the Indonesia
            // engine.
            DateTime _processDate = (string.IsNullOrEmpty(strCondition) || strCondition.Length < 6) ? Convert.ToDateTime("01/01/1900") : libObj.ResetDateTime(strCondition.Substring(4, 2), "01", strCondition.Substring(0, 4));

            if (tableRef.LoadNonActiveEmployees(_processDate, ""))
            {
                DataTable dtEmpNotExist = tableRef.GetDataSet.Tables[0];
                iError = dtEmpNotExist.Rows.Count;
                MESSAGELOG logObj = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                for (int i = 0; i < tableRef.RowCount; i++)
                {
                    tableRef.EMP_NO = dtEmpNotExist.Rows[i]["EMP_NO"].ToString().Trim();
                    logObj.LogThis("EMP_NO: " + (!string.IsNullOrEmpty(tableRef.EMP_NO) ? tableRef.EMP_NO.Trim() : "") + " ALREADY TERMINATED!",
                                                        0, "PAYROLLTRANSFER.ASPX", ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(), "TABLE_REF", "IMPORT");
                }
                Session["ERRORMSG"] = "INVALID EMPLOYEE";
            }
            #endregion

            tableRef = null;
            Run_Obj.CloseDB();
            #endregion

            if (iError == 0)
            {
                #region TRANSFER PART
                // Same settings as the other engines, under this engine's property names.
                MAL_MAIN prm = new MAL_MAIN(ddlPeriod1.SelectedItem.Text.Trim(), ddlCycle.SelectedItem.Text.Trim(), DBNAME, _sUser, _sUserId, _sServer);
                prm.CPF_20_PERCENT = bIsCpfFullMaxSalary;
                prm.cType = "";
                prm.ReloadBasic = true;
                prm.ReCalc = false;
                prm.TRIAL_RUN = false;
                prm.BATCH_GROUP = BATCH_GROUP;
                prm.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                prm.IsTimesSolution = (EPayrollSession.IsTimesSolution) ? "1" : "0";
                if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
                    prm.Country = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                else
                    prm.Country = "SINGAPORE";

                int iNo = 0;
                int iProgress = 0;
                int i = 1;
                int tTotal = tblEmployee.Rows.Count;
                if (dtReconciLog != null && dtReconciLog.Rows.Count > 0)
                    tTotal = tTotal + dtReconciLog.Rows.Count;

                i = 1;

                for (i = 1; i <= tblEmployee.Rows.Count; i++)
                {
                    prm.ReloadBasic = true;
                    // Same integer progress formula as the Indonesia engine.
                    iProgress = Convert.ToInt32(((i * pbProcessStatus.Maximum) / tTotal));
                    if (!prm.TransferStart(ref iProcessCount, ref iNotProcessed, tblEmployee.Rows[i - 1]["EMP_NO"].ToString()))
                    {
                        if (Run_Obj == null)
                            Run_Obj = new PayrollRunAdapter();
                        Run_Obj.DB.dbConn = prm.CONNECTIONS;
                        Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();
                        Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY, Run_Obj.DB.dbTrans);
                        Run_Obj.DB.dbTrans.Commit();
                    }
                    iNo++;

                    dr = dtEmpStatus.NewRow();
                    dr["STATUS"] = prm.sEmpStatus;
                    dtEmpStatus.Rows.Add(dr);
                    e.UpdateProgress(iProgress, "Processing @" + iProgress.ToString() + " : " + prm.sEmpStatus);
                    // Each status line here is followed by a blank line in the status text.
                    sb.Append(prm.sEmpStatus + "\r\n\r\n");

                    if (prm.sEmpStatusType == "STOPPAY")
                    {
                        Run_Obj.DB.dbConn = prm.CONNECTIONS;
                        Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();
                        Run_Obj.InsertAudit(prm.EMPCODE, "P_HTRX", "CLEAR NORMAL RUN", EPayrollSession.sUserId, DateTime.Now, "PROCESS", prm.sEmpStatus, prm.PERIOD, prm.CYCLE, 0);
                        Run_Obj.DB.dbTrans.Commit();
                    }
                }
                sb.Append("\r\n");
                sb.Append("Total [ " + tblEmployee.Rows.Count.ToString() + " ] process done.!");
                Session["procesingEmp"] = sb.ToString();

                #region Non-Resign Employee
                int icntEmpRecon = 1;
                iProgress = 0;
                // Reconcile pass with the same clearing and stop-payment handling. Status rows are
                // added, but no log text.
                for (i = (tblEmployee.Rows.Count + 1); i <= tTotal; i++)
                {
                    prm.ReloadBasic = true;
                    iProgress = Convert.ToInt32(((i * pbProcessStatus.Maximum) / tTotal));

                    if (!prm.TransferStart(ref iProcessCount, ref iNotProcessed, dtReconciLog.Rows[icntEmpRecon - 1]["EMP_NO"].ToString()))
                    {
                        if (Run_Obj == null)
                            Run_Obj = new PayrollRunAdapter();
                        Run_Obj.DB.dbConn = prm.CONNECTIONS;
                        Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();
                        Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY, Run_Obj.DB.dbTrans);
                        Run_Obj.DB.dbTrans.Commit();
                    }

                    dr = dtEmpStatus.NewRow();
                    dr["STATUS"] = prm.sEmpStatus;
                    dtEmpStatus.Rows.Add(dr);

                    if (prm.sEmpStatusType == "STOPPAY")
                    {
                        Run_Obj.DB.dbConn = prm.CONNECTIONS;
                        Run_Obj.DB.dbTrans = Run_Obj.DB.dbConn.BeginTransaction();
                        Run_Obj.InsertAudit(prm.EMPCODE, "P_HTRX", "CLEAR NORMAL RUN", EPayrollSession.sUserId, DateTime.Now, "PROCESS", prm.sEmpStatus, prm.PERIOD, prm.CYCLE, 0);
                        Run_Obj.DB.dbTrans.Commit();
                    }

                    icntEmpRecon++;
                    iNo++;
                    e.UpdateProgress(iProgress, "Processing @" + iProgress.ToString() + " : " + prm.sEmpStatus);

                }

                Session["PROCESSED"] = true;


                #endregion

                #region AUDIT
                if (!(prm.CONNECTIONS.State == ConnectionState.Open)) prm.CONNECTIONS.Open();
                _AUDIT auo = new _AUDIT(prm.CONNECTIONS, prm.TRANSACTIONS);
                auo.AddNew();

                auo.TABLENAME = "P_HTRX";
                auo.FIELDNAME = "PROCESS TRANSFER RUN (" + ddlCycle.SelectedItem.Text.Trim() + ")";
                auo.OLD_VALUE = " ";
                auo.NEW_VALUE = iNo.ToString();
                auo.USERID = (HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId)) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId : ""; ;
                auo.TRANSTAMP = DateTime.Now;
                auo.EMP_NO = (HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno)) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno : "";
                auo.OP = "PROCESS";
                auo.OP_DESC = "PROCESS TRANSFER RUN";
                auo.OTHER_DESC = "PROCESS TRANSFER RUN";
                auo.PERIOD = ddlPeriod1.SelectedItem.Text;
                auo.CYCLE = ddlCycle.SelectedItem.Text.Trim();
                auo.Save();
                auo = null;

                if (!(prm.CONNECTIONS.State == ConnectionState.Open)) prm.CONNECTIONS.Open();

                #endregion

                #region TABLE_REF.DELETEALL
                // Clears all TABLE_REF rows once PROCESSED is set. A failure is only written to
                // the message log.
                if ((bool)Session["PROCESSED"] == true)
                {
                    try
                    {
                        _TABLE_REF Tr = new _TABLE_REF(prm.CONNECTIONS, prm.TRANSACTIONS);
                        Tr.DeleteAll();
                    }
                    catch (Exception Ex)
                    {
                        MESSAGELOG Mg = new MESSAGELOG(prm.CONNECTIONS, prm.TRANSACTIONS);
                        Mg.LogThis(Ex.Message, 0, "PAYROLLTRANSFER.ASPX", PERIOD, CYCLE, "TABLE_REF", "PROCESS");
                    }
                }
                #endregion
                Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj; ;
                if (!(prm.CONNECTIONS.State == ConnectionState.Open)) prm.CONNECTIONS.Open();
                Run_Obj.DB.dbConn = (IDbConnection)prm.CONNECTIONS;
                Run_Obj.DB.dbTrans = (IDbTransaction)prm.TRANSACTIONS;

                #region DEBUG PART
                // The bank-check message count decides whether the hidden postback shows the
                // PROCESS error log.
                int _errorFlag = Run_Obj.GetMessageLogBankCheck(ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(), "PROCESS", "PAYROLLTRANSFER.ASPX") > 0 ? 1 : 0;
                Session["ERRORMSG"] = _errorFlag == 0 ? null : "1";
                prm.CONNECTIONS.Close();
                prm = null;


                #endregion

                #endregion

            }
            else
            {
                Session["EMPSTATS"] = null;
                Session["EMPSTATSCOUNT"] = 0;
                Session["INOTPROCESSED"] = 0;
                Session["IPROCESSCOUNT"] = 0;
                Session["PROCESSED"] = true;
            }
        }
        #endregion
        #region MsgBox Functions and Events	

        /// <summary>
        /// Runs on the postback after a run, and only while PROCESSED is true. It flips the flag to
        /// false so the results show once. Page_Load has already run and shown the performance
        /// grid. This handler decides whether to list error messages and fills the status text from
        /// procesingEmp.
        /// </summary>
        protected void btnHiddenPostBack_Click(object sender, EventArgs e)
        {
            Session["errorDT"] = null;
            Session["errorCount"] = null;
            DataTable dtErrorLog = null;
            if (Session["PROCESSED"] != null && (bool)Session["PROCESSED"] == true)
            {
                Session["PROCESSED"] = false;
                int countErr = 0;

                    #region AUDIT - PayrollTransferProcess 
                    Run_Obj = Run_Obj == null ? new PayrollRunAdapter() : Run_Obj;
                    Run_Obj.OpenDB();

                    // Prefers the id captured before processing. Without it, it reads the current
                    // last id, so no row counts as new unless ERRORMSG is set.
                    if (Session["MESSAGELOGIDTRX"] != null && !string.IsNullOrEmpty(Session["MESSAGELOGIDTRX"].ToString()))
                        iMessageLogID = (Session["MESSAGELOGIDTRX"] != null && !string.IsNullOrEmpty(Session["MESSAGELOGIDTRX"].ToString())) ? Convert.ToInt32(Session["MESSAGELOGIDTRX"].ToString()) : 0;
                    else
                        iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
                    //PayrollProcess Log   
                    iNewMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
                    Run_Obj.CloseDB();
                    
                    #endregion

                    // Errors are shown when newer log rows exist than the captured id, or when an
                    // engine set ERRORMSG.
                    if ((iNewMessageLogID > iMessageLogID || Session["ERRORMSG"] != null) && Page.IsPostBack)
                    {
                        #region Display Error Log
                        if (Run_Obj == null)
                            Run_Obj = new PayrollRunAdapter();
                        Run_Obj.OpenDB();
                        // INVALID EMPLOYEE means the run stopped on unknown or terminated
                        // employees, so the IMPORT messages are listed and an aborted prompt is
                        // shown. Otherwise only PROCESS messages after the captured id are listed.
                        if (Session["ERRORMSG"] != null && !string.IsNullOrEmpty(Session["ERRORMSG"].ToString()) && Session["ERRORMSG"].ToString().Trim().ToUpper() == "INVALID EMPLOYEE")
                        {
                            dtErrorLog = Run_Obj.GetMessageLog(PERIOD, CYCLE, "IMPORT", "TABLE_REF");
                            countErr = Run_Obj.GetMessageLogCount(PERIOD, CYCLE, "IMPORT", "TABLE_REF");
                            MsgBox.MsgPrompt(this.Page, "Error(s) found, process transfer aborted!");
                        }
                        else
                        {
                            dtErrorLog = Run_Obj.GetMessageLog(PERIOD, CYCLE, "PROCESS", iMessageLogID, false);
                            countErr = Run_Obj.GetMessageLogCount(PERIOD, CYCLE, "PROCESS", iMessageLogID);
                        }

                        if (dtErrorLog != null && dtErrorLog.Rows.Count > 0)
                        {
                            gvErrorLog.DataSource = dtErrorLog;
                            gvErrorLog.DataBind();
                            // Kept in session for CreateReport, which the PDF export button calls.
                            Session["errorDT"] = dtErrorLog;
                            Session["errorCount"] = countErr;
                            btnExportToPDF.Enabled = true;

                        }
                        Run_Obj.CloseDB();
                        #endregion
                    }
                
                if (Session["procesingEmp"] != null)
                {
                    txtStatus.Text = (string)Session["procesingEmp"];
                }
                Session["procesingEmp"] = null;
                // Shows the client-measured time when the ShowTimer setting is "1".
                if (EPayrollSession.ShowTimer == "1")
                    lblCompletedTime.Text = "Actual Processing Time: " + hfClock.Value;
            }
        }

        /// <summary>
        /// Fills the ErrorReport.xls FlexCel template with the session error table, company name,
        /// user, error count and period/cycle, and returns the workbook. It expects errorDT and
        /// errorCount in session, which the PDF handler checks first.
        /// </summary>
        public ExcelFile CreateReport()
        {
            ExcelFile xls = new XlsFile(true);
            string path = "Reports/ErrorReport.xls";
            DataSet dataset = new DataSet();

            DataTable dtErrorLog = (DataTable)Session["errorDT"];
            int i = (int)Session["errorCount"];

            const string defaultName = "EXAMPLE COMPANY ";
            // The company code falls back to a fixed placeholder, and the name falls back to the
            // code.
            string companyCode = Session["COMPANYCODE"] != null ? ((string)Session["COMPANYCODE"]) : defaultName;
            string companyName = Session["COMPANYNAME"] != null ? ((string)Session["COMPANYNAME"]) : companyCode;

            dtErrorLog.TableName = "dtErrorLog";
            dataset.Tables.Add(dtErrorLog);
            dataset.AcceptChanges();

            if (path != "")
            {
                xls.Open(MapPath(path));
                using (FlexCelReport fr = new FlexCelReport())
                {
                    if (dataset != null)
                    {
                        fr.AddTable(dataset);
                        fr.SetValue("CompanyName", companyName);
                        fr.SetValue("UserID", EPayrollSession.sUserId);
                        fr.SetValue("ErrorCount", i);
                        fr.SetValue("Period", PERIOD + "/" + CYCLE);
                        fr.Run(xls);

                        // The table stays in session, so it is detached from this DataSet after
                        // the run. A DataTable can belong to only one DataSet, so a later export
                        // could not add it again otherwise.
                        dataset.Tables.Remove(dtErrorLog);

                        return xls;
                    }
                    else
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
        /// Exports the error report as a landscape A4 PDF. Nothing happens when the session error
        /// table or count is missing.
        /// </summary>
        protected void btnExportToPDF_Click(object sender, EventArgs e)
        {
            if (Session["errorDT"] == null)
                return;
            if (Session["errorCount"] == null)
                return;
            ExcelFile eFile = CreateReport();
            if (eFile != null)
            {
                using (MemoryStream pdfStream = new MemoryStream())
                {

                    TPaperSize ps = TPaperSize.A4_Rotated;

                    using (FlexCelPdfExport PdfExport = new FlexCelPdfExport())
                    {
                        PdfExport.PageSize = new TPaperDimensions(ps);
                        // Replaces all fonts during export. The first sheet is made active before
                        // rendering.
                        PdfExport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                        eFile.ActiveSheet = 1;
                        PdfExport.Workbook = eFile;
                        PdfExport.BeginExport(pdfStream);
                        PdfExport.ExportSheet();
                        PdfExport.EndExport();
                        pdfStream.Position = 0;

                        // Replaces the page output with the PDF bytes and ends the response.
                        Response.Clear();
                        Response.AddHeader("Content-Disposition",
                        "attachment; filename=TransferPayrollErrorReport.pdf");
                        Response.AddHeader("Content-Length",
                        pdfStream.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/pdf";
                        Response.BinaryWrite(pdfStream.ToArray());
                        Response.Flush();
                        Response.End();

                    }
                }
            }
        }

        /// <summary>
        /// Looks up the company name through the company service, using the token's company code in
        /// upper case.
        /// </summary>
        protected string GetCompanyName()
        {
            CompanyService.CompanyBALClient proxyComp = new CompanyService.CompanyBALClient();
            BO.Company oComp = new global::Lorrerex.eSolution.ePayroll.BO.Company();
            oComp.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return proxyComp.LoadNamebyCode(oComp, GetAccessToken());
        }


        /// <summary>
        /// Builds the check-sum detail workbook from TABLE_REF, for the signed-in user's rows in
        /// user-query mode or for all rows otherwise. Returns null when no data table was loaded.
        /// </summary>
        public ExcelFile CreateCheckSumDetails()
        {
            ExcelFile xls = new XlsFile(true);
            string path = "Reports/CheckSumReports.xls";
            DataSet dataset = new DataSet();
            NewConnection();
            tableRef = new _TABLE_REF(CONNECTIONS, TRANSACTIONS);
            tableRef.ClearDataSet();
            bool success = false;

            if (EPayrollSession.IsTranferEmployeeFollowUserQuery)
            {
                success = tableRef.GetCheckSumDetailsByUserID(EPayrollSession.sUserId);
            }
            else
                success = tableRef.GetCheckSumDetails();

            if (success)
            {
                // The loaded DataSet is used directly. Its first table is renamed to match the
                // template's named range.
                dataset = tableRef.GetDataSet;
                dataset.Tables[0].TableName = "CheckSumDetail_Tbl";
            }
            tableRef = null;
            EndConnection();

            if (dataset.Tables.Count == 0)
                return null;


            if (path != "")
            {
                xls.Open(MapPath(path));
                using (FlexCelReport fr = new FlexCelReport())
                {
                    if (dataset != null)
                    {
                        fr.AddTable(dataset);
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("UserID", EPayrollSession.sUserId);
                        fr.SetValue("Period", ddlPeriod1.SelectedValue + "/" + ddlCycle.SelectedValue);
                        fr.SetValue("dt_Date", DateTime.Now.ToLongDateString());
                        fr.Run(xls);
                        dataset.Clear();
                        return xls;
                    }
                    else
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
        /// Shows the TABLE_REF employee count and the check-sum grid. The scope follows the
        /// transfer mode: the user's own rows, the session query plus the user query when the
        /// setting is "2", or all rows.
        /// </summary>
        protected void btnCheckSum_Click(object sender, EventArgs e)
        {
            NewConnection();
            tableRef = new _TABLE_REF(CONNECTIONS, TRANSACTIONS);
            tableRef.ClearDataSet();
            string whereCon = EPayrollSession.XQuery + EMSGlobal.UserQuery();
            bool success = false;

            if (EPayrollSession.IsTranferEmployeeFollowUserQuery)
                success = tableRef.GetEmpCoutInTableRefByUserID(EPayrollSession.sUserId);
            else if (TranferEmployeeFollowUserQuery == "2")
            {
                success = tableRef.GetEmpCoutInTableRefWithQuery(whereCon);
            }
            else
                success = tableRef.GetEmpCoutInTableRef();

            if (success)
            {

                // The count comes from the EMPCOUNT column of the first row. With no rows the
                // label is cleared.
                if (tableRef.RowCount > 0)
                {
                    lblTotalEmployeeCount.Text = tableRef.GetDataSet.Tables[0].Rows[0]["EMPCOUNT"].ToString();
                }
                else
                {
                    lblTotalEmployeeCount.Text = "";
                }
            }

            // Empties the data object so the check-sum query fills it afresh.
            tableRef.ClearDataSet();

            if (EPayrollSession.IsTranferEmployeeFollowUserQuery)
                success = tableRef.GetCheckSumByUserID(EPayrollSession.sUserId);
            else if (TranferEmployeeFollowUserQuery == "2")
                success = tableRef.GetCheckSumByQuery(whereCon);
            else
                success = tableRef.GetCheckSum();

            if (success)
            {
                gvCheckSum.DataSource = tableRef.GetDataSet.Tables[0];
                gvCheckSum.DataBind();
            }

            tableRef = null;
            EndConnection();

        }

        /// <summary>
        /// Sends the check-sum details as an Excel file, or warns that no record was found.
        /// </summary>
        protected void btnExportToExcelCheckSum_Click(object sender, EventArgs e)
        {
            ExcelFile eFile = CreateCheckSumDetails();
            if (eFile != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {

                    // Autofits rows across the workbook before saving it as xlsx into memory.
                    eFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    eFile.Save(ms, TFileFormats.Xlsx);
                    ms.Position = 0;

                    Response.Clear();
                    Response.AddHeader("Content-Disposition",
                    "attachment; filename=CheckSumDetails.xlsx");
                    Response.AddHeader("Content-Length",
                    ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    // Returns the posted TokenValue in the fileDownloadToken cookie along with the
                    // file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    Response.End();

                }
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Record not found.");
            }
        }

        /// <summary>
        /// Clears the check-sum grid.
        /// </summary>
        protected void btnExportToClear_Click(object sender, EventArgs e)
        {
            gvCheckSum.DataSource = null;
            gvCheckSum.DataBind();


        }

        /// <summary>
        /// Fills the AuditInvalidData.xls template with the pending-approval table renamed to
        /// dt_audit_pending, and returns the workbook. Page_Load calls it with the table it has
        /// just removed from session, so adding it to this new DataSet works.
        /// </summary>
        public ExcelFile CreateReportInvalidAudit(DataTable dt)
        {
            ExcelFile xls = new XlsFile(true);
            string path = "Reports/AuditInvalidData.xls";
            DataSet dataset = new DataSet();

            dt.TableName = "dt_audit_pending";
            dataset.Tables.Add(dt);
            dataset.AcceptChanges();

            if (path != "")
            {
                xls.Open(MapPath(path));
                using (FlexCelReport fr = new FlexCelReport())
                {
                    if (dataset != null)
                    {
                        fr.AddTable(dataset);
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("UserID", EPayrollSession.sUserId);
                        fr.SetValue("ErrorCount", dt.Rows.Count);
                        fr.SetValue("Period", PERIOD + "/" + CYCLE);
                        // Companies other than LORREVEX without EMS approval get no ReportName value.
                        if (EPayrollSession.Customize_Company == "LORREVEX")
                            fr.SetValue("ReportName", "Pending & Disapprove Employee(s) Listing.");
                        else if (EPayrollSession.EmsApproval == "Y")
                            fr.SetValue("ReportName", "EMS Pending / Rejected Listings.");
                        fr.Run(xls);

                        return xls;
                    }
                    else
                        return null;
                }
            }
            else
            {
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
        }
        #endregion

        #region Processing Log File
        /// <summary>
        /// Writes text to the user's log folder as a file named after the prefix, user, period and
        /// cycle. An existing file is first copied into the Temp subfolder with a yyyyMMddHHmmss
        /// suffix and deleted, so each call leaves only the newest text in the main file. Any
        /// exception is thrown again to the caller.
        /// </summary>
        public void LogFile(string text, string fn)
        {
            try
            {
                string fileName = fn + EPayrollSession.sUserId + "_" + PERIOD + "_" + CYCLE + ".txt";                
                string filePath = Server.MapPath("../Upload/Log/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/");
                string tempFilePath = Server.MapPath("../Upload/Log/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/Temp/");
                string tempFileName = fn + EPayrollSession.sUserId + "_" + PERIOD + "_" + CYCLE + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt";
                // Creates the user folder and its Temp subfolder on first use.
                if (!Directory.Exists(filePath)) {
                    Directory.CreateDirectory(filePath);
                }
                if (!Directory.Exists(tempFilePath))
                {
                    Directory.CreateDirectory(tempFilePath);
                }

                if (File.Exists(filePath + fileName))
                {
                    File.Copy(filePath + fileName, tempFilePath + Path.GetFileName(filePath + tempFileName));
                    File.Delete(filePath + fileName);
                }
                
                // Opened in append mode, but any earlier file was deleted just above, so the file
                // holds only this text.
                StreamWriter sw = new StreamWriter(filePath + "\\" + fileName, true);
                sw.WriteLine(text);
                sw.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Streams the log file with the given prefix for the current user, period and cycle, or
        /// reports that it was not found.
        /// </summary>
        private void DownloadProcessDetails(string fn)
        {
            string filePath = Server.MapPath("../Upload/Log/" + GetAccessToken().CompanyKey + "/" + EPayrollSession.sUserId + "/");
            string fileName = fn + EPayrollSession.sUserId + "_" + PERIOD + "_" + CYCLE + ".txt";

            if (File.Exists(filePath + fileName))
            {
                Response.ContentType = "application/octet-stream";
                Response.AppendHeader("Content-Disposition",
                "attachment; filename=" + fileName);
                Response.TransmitFile(filePath + "" + fileName);
                Response.End();
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "File not found.");
            }
        }
        #endregion

        /// <summary>
        /// Downloads the detailed process log that the Singapore engine writes for LORREVEX.
        /// </summary>
        protected void btnDownloadProcessingLog_Click(object sender, EventArgs e)
        {
            DownloadProcessDetails("ProcessDetailsLog_");
        }

        /// <summary>
        /// Compares employees eligible for the selected month and batch group with those that have
        /// transaction rows. It writes a head-count log listing the missing and the processed
        /// employees, then downloads it.
        /// </summary>
        protected void btnCheckHeadCount_Click(object sender, EventArgs e)
        {
            // First day of the period month. One month on minus a day gives the last day, so a
            // February period in a non-leap year ends on the 28th.
            DateTime StartDate = Convert.ToDateTime(PERIOD.Substring(0, 4).ToString() + "-" + PERIOD.Substring(4, 2) + "-01");
            DateTime EndDate;
            string sCondition;
            DataSet dsResult;
            DateTime tStartDate = DateTime.ParseExact(PERIOD + "01", @"yyyyMMdd", CultureInfo.InvariantCulture);
            tStartDate = tStartDate.AddMonths(1);
            EndDate = tStartDate.AddDays(-1);
            sCondition = " AND EMPLOYEE.HIRED_DATE <= '" + EndDate.ToString("yyyy-MM-dd") + "' AND EMPLOYEE.BATCH_GROUP='" + SqlQuote(ddlBatchGroup.SelectedValue) + "' AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + StartDate.ToString("yyyy-MM-dd") + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') " + XQUERY + UQUERY;
            Run_Obj = new PayrollRunAdapter();
            Run_Obj.OpenDB();


            dsResult = new DataSet();
            // Expects an EMP table of eligible employees and a TRX table of processed rows in the
            // returned DataSet.
            if (Run_Obj.LoadAllByEmployee(sCondition, PERIOD, CYCLE, false, ref dsResult))
            {
                if (dsResult != null && dsResult.Tables.Count > 0)
                {
                    DataTable dtProfile = dsResult.Tables["EMP"];
                    DataTable dtProcesse = dsResult.Tables["TRX"];

                    DataTable dtFound = new DataTable("dtFound");
                    DataTable dtNotFound = new DataTable("dtNotFound");

                    dtFound = dtProfile.Clone();
                    dtNotFound = dtProfile.Clone();
                    
                    int totalEmployees = dtProfile.Rows.Count;
                    int processedEmployee = dtProcesse.Rows.Count;
                    // The missing count is the difference between the two row counts. With 120
                    // eligible employees and 115 transaction rows it reports 5.
                    int data2Check = dtProfile.Rows.Count - dtProcesse.Rows.Count;

                    if (dtProfile != null && dtProfile.Rows.Count > 0)
                    {
                        foreach (DataRow row1 in dtProfile.Rows)
                        {
                            // Matches by EMP_NO with quotes doubled, so each eligible employee
                            // goes to the found table or the not-found table.
                            DataRow[] foundEmpProcess = dtProcesse.Select(string.Format("EMP_NO='{0}'", row1["EMP_NO"].ToString().Replace("'", "''")));

                            if (foundEmpProcess.Length != 0)
                            {
                                dtFound.ImportRow(row1);
                            }                            
                            else
                            {
                                dtNotFound.ImportRow(row1);
                            }
                        }
                    }

                    StringBuilder sbHdCount = new StringBuilder();
                    sbHdCount.Append("\r\n******************** Processed Count Checking (All) ********************\r\n");
                    sbHdCount.Append("Total employee(s) count: " + totalEmployees.ToString() + "\r\n");
                    sbHdCount.Append("Total Processed employee(s) count: " + processedEmployee.ToString() + "\r\n");
                    sbHdCount.Append("\r\n");
                    sbHdCount.Append("Total Missing employee(s) for process: " + data2Check.ToString() + "\r\n");
                    sbHdCount.Append("\r\n===============================\r\n\r\n");

                    sbHdCount.Append("-------------------Detail Missing Employee(s) Start-----------------------\r\n");
                    if (dtNotFound != null && dtNotFound.Rows.Count > 0)
                    {
                        foreach (DataRow drow in dtNotFound.Rows)
                        {
                            sbHdCount.Append(drow["EMP_NO"].ToString() + "\t - " + drow["EMP_NAME"].ToString().Trim() + "\r\n");
                        }
                    }
                    sbHdCount.Append("-------------------Detail Missing Employee(s) End -----------------------\r\n");

                    sbHdCount.Append("\r\n===============================\r\n\r\n");
                    sbHdCount.Append("-------------------Detail Employee(s) Start-----------------------\r\n");
                    if (dtFound != null && dtFound.Rows.Count > 0)
                    {
                        foreach (DataRow drow in dtFound.Rows)
                        {
                            sbHdCount.Append(drow["EMP_NO"].ToString() + "\t - " + drow["EMP_NAME"].ToString().Trim() + "\r\n");
                        }
                    }
                    sbHdCount.Append("-------------------Detail Employee(s) End-----------------------\r\n");

                    // Rotates any earlier head-count log and writes this one, then streams it back
                    // at once.
                    LogFile(sbHdCount.ToString(), "ProcessedChecking_");
                    DownloadProcessDetails("ProcessedChecking_");
                }

            }
            Run_Obj.CloseDB();
        }

        /// <summary>
        /// Loads TABLE_REF from the API table for the session query, period and cycle. On success
        /// it writes audit rows and reloads the page so the counts refresh. On failure it logs the
        /// error message and shows it.
        /// </summary>
        protected void btnLoadFromApi_Click(object sender, EventArgs e)
        {
            NewConnection();
            _TABLE_REF tableRef = new _TABLE_REF(DB.CONNECTIONS, DB.TRANSACTIONS);
            tableRef.ClearDataSet();
            string whereCon = EPayrollSession.XQuery + EMSGlobal.UserQuery();
            Dictionary<string, object> exData = new Dictionary<string, object>();
            exData.Add("period", PERIOD);
            exData.Add("cycle", CYCLE);
            

            string lastError = "";
            lastError = tableRef.LoadTableRefFromApiTable(whereCon, exData);
            tableRef = null;
            EndConnection();
            // An empty error string means the load succeeded.
            if (lastError == "")
            {
                NewConnection();
                _AUDIT aud = new _AUDIT(DB.CONNECTIONS, DB.TRANSACTIONS);
                aud.AddNew();

                aud.TABLENAME = "TABLE_REF";
                aud.FIELDNAME = "LOAD FROM API";
                aud.OLD_VALUE = "";
                aud.NEW_VALUE = "";
                aud.USERID = (HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId)) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId : "";
                aud.TRANSTAMP = DateTime.Now;
                aud.EMP_NO = (HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno)) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno : "";
                aud.OP = "PROCESS";
                aud.OP_DESC = "LOAD FROM API";
                aud.OTHER_DESC = "SUCCESS";
                aud.PERIOD = ddlPeriod1.SelectedItem.Text;
                aud.CYCLE = ddlCycle.SelectedItem.Text.Trim();
                aud.Save();


                // The filter audit row is written only when both filters are present.
                if (!string.IsNullOrEmpty(XQUERY) && !string.IsNullOrEmpty(UQUERY))
                {
                    aud.AddNew();
                    aud.TABLENAME = "TABLE_REF";
                    aud.FIELDNAME = "QUERY FILTERED.";
                    aud.OLD_VALUE = (!string.IsNullOrEmpty(UQUERY) && UQUERY.Trim() != "") ? "UQUERY" : "";
                    aud.NEW_VALUE = (!string.IsNullOrEmpty(XQUERY) && XQUERY.Trim() != "") ? "XQUERY" : "";
                    aud.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    aud.TRANSTAMP = DateTime.Now;
                    aud.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                    aud.OP = "PROCESSS";
                    aud.OP_DESC = "LOAD FROM API";
                    aud.OTHER_DESC = XQUERY + UQUERY;
                    aud.PERIOD = ddlPeriod1.SelectedItem.Text;
                    aud.CYCLE = ddlCycle.SelectedItem.Text.Trim();
                    aud.Save();
                }

                aud = null;
                EndConnection();
                // Redirects to the same URL without ending the response, so Page_Load reloads the
                // new TABLE_REF rows.
                Response.Redirect(Request.RawUrl, false);
            }
            else
            {
                MESSAGELOG Mg = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                Mg.LogThis("Failed to load data: " + lastError, 0, "payrolltransfer", PERIOD, CYCLE, "TABLE_REF", "LoadFromApi");
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Failed to load data!" + lastError);

            }

        }
    }
}
