/*
 * Runs the payroll transfer for the employees picked out by the user's query, pay period, cycle
 * and batch group, and reports the outcome on the next request. Page_Load fills the period, cycle
 * and batch dropdowns on first load and calls GetEmployee, which builds the query condition and
 * loads the main transfer list plus an optional reconcile list. The progress bar's RunTask handler
 * dispatches on country to one of three engines. Each engine checks the table reference, calls the
 * calculation object's TransferStart once per employee, writes audit rows and leaves its results
 * in Session keys (PROCESSED, PERFORMANCE, EMPSTATS, procesingEmp, ERRORMSG). Page_Load and the
 * hidden postback button read those keys back to show popups, timings and the message log, which
 * the PDF export turns into a report. Separate buttons show and export check-sum figures for the
 * current user, period and cycle.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.IO;
using System.Web.SessionState;

using EO.Web;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.XlsAdapter;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.WebUtil;
using Lorrerex.WebUtil.DatePicker;

using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    /// <summary>
    /// ASP.NET builds a new instance of this page for each request, so the private fields below
    /// carry values only within one request. Anything a later request needs, such as run results,
    /// counts and the chosen period, is passed through Session keys, and every handler rebuilds its
    /// state from the dropdowns and those keys.
    /// </summary>
    public class PayrollTrasferByQuery : EPayrollBasePage
    {
        #region private objects
        //report
        private StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Pay period as yyyyMM text: the first four characters are read as the year and the next
        /// two as the month, so "202403" gives year 2024 and month 3.
        /// </summary>
        private string PERIOD;
        /// <summary>
        /// Cycle code. It holds one of the values bound into ddlCycle on first load: E, S, M, B or
        /// 1 to 5.
        /// </summary>
        private string CYCLE;
        /// <summary>
        /// Query fragments from the session. XQUERY starts the WHERE text used by GetEmployee and
        /// the reconcile queries, and UQUERY, the user query, is appended after it.
        /// </summary>
        private string XQUERY;
        private string UQUERY;
        private string DBNAME;
        private int iYEAR;
        private int iMONTH;
        private myDBConnect DB = null;
        private IDbConnection CONNECTIONS;
        private IDbTransaction TRANSACTIONS;
        private DataTable tblEmployee = null;
        /// <summary>
        /// Batch-group condition filled by GetBQueryByBatchID through a ref argument and appended
        /// last to the employee condition. It starts null in every request, so on postbacks
        /// GetEmployee fetches it for the group selected in ddlBatchGroup.
        /// </summary>
        private string BQUERY;
        private string BATCH_GROUP;
        private DataTable tblBatch = null;
        /// <summary>
        /// Table-reference access object shared by GetEmployee and the check-sum handlers. Each
        /// user sets it to a new instance on the current page connection and clears it when done.
        /// </summary>
        private _TABLE_REF tableRef = null;
        /// <summary>
        /// Counters passed by ref into every TransferStart call; the calculation object updates
        /// them. Each engine resets both to zero before it starts.
        /// </summary>
        private int iProcessCount;
        private int iNotProcessed;
        private PayrollRunAdapter Run_Obj = null;
        /// <summary>
        /// Single STATUS column with one row per employee handled in a run, whether transferred,
        /// skipped or failed. The Singapore engine stores it as Session EMPSTATS for the status
        /// popup that Page_Load opens.
        /// </summary>
        private DataTable dtEmpStatus = null;

        /// <summary>
        /// Employees processed after the main query list. They come from GetEmployee, or from
        /// Session["RECONCILE_EMP"] when the cycle is "E".
        /// </summary>
        private DataTable dtReconcileEmployees = null;
        /// <summary>
        /// Connection settings that NewConnection copies into myDBConnect before opening it.
        /// </summary>
        private string _sDBName;
        private string _sCountry;
        private string _sCompanyCode;
        private string _sCompanyName;
        private string _sUser;
        private string _sUserId;
        private string _sServer;
        /// <summary>
        /// Custom flag from the session. Only the value "1", after trimming, shows the CPF maximum
        /// checkbox, and with the E cycle it switches GetEmployee to its end-of-transfer reconcile
        /// query.
        /// </summary>
        private string sCustomizedTORMENEX;
        /// <summary>
        /// Message log ID read at the start of a run and saved as Session MESSAGELOGIDTRX.
        /// btnHiddenPostBack_Click compares it with iNewMessageLogID, read after the run, to tell
        /// whether the run wrote new log entries.
        /// </summary>
        private int iMessageLogID;
        private int iNewMessageLogID;
        /// <summary>
        /// Backing field for ShowDialog. Page_Load resets it to 0 on every request.
        /// </summary>
        int _ShowDialog = 0;
        #endregion

        #region controls
        protected System.Web.UI.HtmlControls.HtmlForm formPayrollTransfer;
        protected System.Web.UI.ScriptManager scriptManager;
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected System.Web.UI.WebControls.HiddenField hfSelectQuery;
        protected System.Web.UI.WebControls.Button btnHiddenPostBack;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnPayrollTransferProcess;
        protected System.Web.UI.WebControls.Button btnCheckSum;
        /// <summary>
        /// Progress bar for the run. Page_Load and the Singapore engine set its Maximum to the
        /// number of employees to process, and the engines scale every progress value against that
        /// Maximum.
        /// </summary>
        protected EO.Web.ProgressBar pbProcessStatus;
        protected System.Web.UI.WebControls.DropDownList ddlBatchGroup;
        protected System.Web.UI.WebControls.CheckBox chkTransferCPFMax;
        protected System.Web.UI.WebControls.Label lblPeirod;
        protected System.Web.UI.WebControls.DropDownList ddlPeriod1;
        protected System.Web.UI.WebControls.DropDownList ddlCycle;
        protected System.Web.UI.WebControls.Label lblTranferEmp;
        protected System.Web.UI.WebControls.Label lblExcludeEmp;
        protected System.Web.UI.WebControls.Label lblQuery;
        /// <summary>
        /// Stays disabled until btnHiddenPostBack_Click binds a non-empty error log and stores it
        /// in Session for the export.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnExportToPDF;
        protected System.Web.UI.WebControls.TextBox txtStatus;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divPerformance;
        protected System.Web.UI.WebControls.GridView gvPerformance;
        protected System.Web.UI.WebControls.GridView gvErrorLog;
        protected System.Web.UI.WebControls.TextBox txtProcessMessage;
        protected System.Web.UI.UpdatePanel upSumCheck;
        protected System.Web.UI.WebControls.Button btnExportToClear;
        protected System.Web.UI.WebControls.Label lblTotalEmployeeCount;
        protected System.Web.UI.WebControls.Button btnExportToExcelCheckSum;
        protected System.Web.UI.WebControls.Label lbPeriod;
        protected System.Web.UI.WebControls.GridView gvCheckSum;
        /// <summary>
        /// Hidden copies of the period and cycle, written by GetEmployee and RunTask so that the
        /// update panel can post them back.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfPeriod;
        protected System.Web.UI.WebControls.HiddenField hfCycle;
        #endregion

        /// <summary>
        /// PayrollTrasferByQuery Parameter
        /// </summary>
        public int ShowDialog
        {
            // Plain accessor for _ShowDialog; no other code shown here reads the value.
            get { return _ShowDialog; }
            set { _ShowDialog = value; }
        }

        #region page load
        /// <summary>
        /// Creates and opens the run adapter for this request and closes it near the end, so any
        /// handler that needs the database later in the same request must open it again. On first
        /// load it chooses the period, cycle and batch group, checks the period lock and loads the
        /// employees. On every load it reads the Session keys left by a finished or failed run to
        /// show popups, timings and status text.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ShowDialog = 0;
            // Forces a full garbage collection at the start of every request, before this request
            // builds its data tables.
            System.GC.Collect();
            Runtime.DebugLevel = 0;
            Run_Obj = new PayrollRunAdapter();
            _EMP_PROS.CustomizeCompany = EPayrollSession.Customize_Company;

            // Disabled on every request. Only btnHiddenPostBack_Click enables it, when it finds
            // log rows to export.
            btnExportToPDF.Enabled = false;
            Run_Obj.OpenDB();
            // Copies the adapter's connection and transaction into the page fields, so that
            // _BATCH, _TABLE_REF and CheckLockPeriod below work on the same open connection.
            CONNECTIONS = Run_Obj.DB.CONNECTIONS;
            TRANSACTIONS = Run_Obj.DB.TRANSACTIONS;

            if (!IsPostBack)
            {
                iNotProcessed = 0;
                pbProcessStatus.Value = 0;

                // Cleared on first load so that an audit table left by an earlier run does not
                // trigger the audit report popup further down.
                Session["invalid_audit_approval_lorrevex"] = null;

                PERIOD = LoginSession.Period;
                CYCLE = LoginSession.Cycle;
                // For the customized company the cycle dropdown is locked, and the period and
                // cycle always come from the login session. Session overrides are ignored.
                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    ddlCycle.Enabled = false;
                }
                else
                {
                    // Other companies reopen on the period and cycle last processed, which RunTask
                    // saves in these Session keys. A missing or empty value keeps the login value.
                    PERIOD = Session["PERIODIMPORTPROC"] != null && !string.IsNullOrEmpty(Session["PERIODIMPORTPROC"].ToString()) ? Session["PERIODIMPORTPROC"].ToString() : PERIOD;
                    CYCLE = Session["CYCLEIMPORTPROC"] != null && !string.IsNullOrEmpty(Session["CYCLEIMPORTPROC"].ToString()) ? Session["CYCLEIMPORTPROC"].ToString() : CYCLE;
                }

                Library lib_period = new Library();
                // Lists the periods of the year taken from the first four characters of PERIOD;
                // for example "202403" lists the periods of 2024.
                ddlPeriod1.DataSource = lib_period.PeriodInAYear(Convert.ToInt32(PERIOD.Substring(0, 4)));
                ddlPeriod1.DataBind();
                
                //select current period
                if (ddlPeriod1.Items != null && ddlPeriod1.Items.Count > 0)
                {
                    // Selects the first item whose trimmed text equals the trimmed period. With no
                    // match, the dropdown keeps its default selection.
                    for (int i = 0; i < ddlPeriod1.Items.Count; i++)
                    {
                        if (ddlPeriod1.Items[i].Text.Trim() == PERIOD.Trim())
                        {
                            ddlPeriod1.SelectedIndex = i;
                            break;
                        }
                    }
                }

                //CYCLE
                List<string> list = new List<string>();
                // Fixed cycle list, bound in this order, so a cycle without a match is left on the
                // first item, E.
                list.Add("E");
                list.Add("S");
                list.Add("M");
                list.Add("B");
                list.Add("1");//Cycle 1
                list.Add("2");//Cycle 2
                list.Add("3");//Cycle 3
                list.Add("4");//Cycle 4
                list.Add("5");//Cycle 5
                ddlCycle.DataSource = list;
                ddlCycle.DataBind();

                //select current cycle
                if (ddlCycle.Items != null && ddlCycle.Items.Count > 0)
                {
                    // Selects the current cycle by trimmed text, in the same way as the period
                    // above.
                    for (int i = 0; i < ddlCycle.Items.Count; i++)
                    {
                        if (ddlCycle.Items[i].Text.Trim() == CYCLE.Trim())
                        {
                            ddlCycle.SelectedIndex = i;
                            break;
                        }
                    }
                }

                // Loads the batch groups stored for the period and cycle. When none load, Clone
                // copies only the schema, which gives an empty table that still has the
                // BATCH_GROUP, PERIOD and CYCLE columns the DEFAULT row needs.
                _BATCH batch = new _BATCH(CONNECTIONS, TRANSACTIONS);
                if (batch.LoadByKey(PERIOD, CYCLE))
                    tblBatch = batch.GetDataSet.Tables[0];
                else
                    tblBatch = batch.GetDataSet.Clone().Tables[0];
                //check default
                bool bDefaultExsit = false;
                int iDefaultIndex = -1;
                if (tblBatch != null)
                {
                    // Finds the first row whose trimmed BATCH_GROUP is DEFAULT and remembers its
                    // index.
                    for (int i = 0; i < tblBatch.Rows.Count; i++)
                    {
                        if (tblBatch.Rows[i]["BATCH_GROUP"].ToString().Trim() == "DEFAULT")
                        {
                            bDefaultExsit = true;
                            iDefaultIndex = i;
                            break;
                        }
                    }
                }

                // DEFAULT always ends up at index 0. For groups A, DEFAULT, B the row at index 1
                // is copied, deleted and re-inserted at 0, giving DEFAULT, A, B. If DEFAULT is
                // already first, nothing moves.
                if (bDefaultExsit)
                {
                    //MOVE DEFAULT TO TOP
                    if (iDefaultIndex > 0)
                    {
                        // These locals hide the page fields of the same names inside this block.
                        // They only carry the row's values into the new row and leave the fields
                        // unchanged.
                        string BATCH_GROUP = tblBatch.Rows[iDefaultIndex]["BATCH_GROUP"].ToString().Trim();
                        string PERIOD = tblBatch.Rows[iDefaultIndex]["PERIOD"].ToString().Trim();
                        string CYCLE = tblBatch.Rows[iDefaultIndex]["CYCLE"].ToString().Trim();

                        DataRow dr = tblBatch.NewRow();
                        dr["BATCH_GROUP"] = BATCH_GROUP;
                        dr["PERIOD"] = PERIOD;
                        dr["CYCLE"] = CYCLE;

                        // AcceptChanges after Delete removes the row from the collection, so the
                        // insert at index 0 shifts the remaining rows without leaving a
                        // deleted-state row in the list.
                        tblBatch.Rows[iDefaultIndex].Delete();
                        tblBatch.AcceptChanges();

                        tblBatch.Rows.InsertAt(dr, 0);
                        tblBatch.AcceptChanges();
                    }
                }
                else
                {
                    // add default to top

                    DataRow dr = tblBatch.NewRow();
                    // No DEFAULT group is stored, so one is added for the current period and
                    // cycle. The list is never empty, and index 0 is always DEFAULT.
                    dr["BATCH_GROUP"] = "DEFAULT";
                    dr["CYCLE"] = CYCLE.ToString();
                    dr["PERIOD"] = PERIOD.ToString();

                    tblBatch.Rows.InsertAt(dr, 0);
                    tblBatch.AcceptChanges();

                }

                //Bind dropdown
                ddlBatchGroup.DataSource = tblBatch;
                ddlBatchGroup.DataTextField = "BATCH_GROUP";
                ddlBatchGroup.DataValueField = "BATCH_GROUP";
                ddlBatchGroup.DataBind();
                // Index 0 is DEFAULT after the steps above, so a first load always starts on the
                // DEFAULT batch group.
                ddlBatchGroup.SelectedIndex = 0;
                
                if (ddlBatchGroup != null && ddlBatchGroup.SelectedIndex >= 0)
                    BATCH_GROUP = ddlBatchGroup.SelectedValue.ToString().Trim();
                else
                    BATCH_GROUP = "DEFAULT";


                // Fills BQUERY for the chosen group through the ref argument. If the adapter
                // reports failure, its error text is shown and the page still carries on.
                if (!Run_Obj.GetBQueryByBatchID(ref BQUERY, BATCH_GROUP, PERIOD, CYCLE))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, Run_Obj.ErrMsg, false);
                }

                sCustomizedTORMENEX = EPayrollSession.Payroll_Custom_TORMENEX;
                // The CPF maximum checkbox is shown only when the custom flag is exactly "1" after
                // trimming. Otherwise it is hidden and unchecked, so the engines read false from
                // it.
                if (string.IsNullOrEmpty(sCustomizedTORMENEX)
                    || sCustomizedTORMENEX.Trim() != "1"
                    )
                {
                    chkTransferCPFMax.Visible = false;
                    chkTransferCPFMax.Checked = false;
                }
                else
                {
                    chkTransferCPFMax.Visible = true;
                }

                // Clears the run-tracking keys on first load, so the hidden postback does not
                // compare against a message log ID or error marker from an earlier visit.
                Session["MESSAGELOGIDTRX"] = null;
                Session["ERRORMSG"] = null;
                Session["procesingEmp"] = null;
            }

            // These are read on every request, because GetEmployee and the engines build their
            // conditions from them on postbacks too.
            XQUERY = EPayrollSession.XQuery;
            UQUERY = EMSGlobal.UserQuery();

            // An empty session country falls back to SINGAPORE, which makes RunTask dispatch to
            // the Singapore engine.
            _sCountry = EPayrollSession.Country.Trim().ToUpper();
            if (_sCountry == string.Empty)
                _sCountry = "SINGAPORE";

            

            _sCompanyCode = EPayrollSession.sCompanyCode;
          

            _sCompanyName = EPayrollSession.sCompanyDesc;

            sCustomizedTORMENEX = EPayrollSession.Payroll_Custom_TORMENEX;
            // A finished run, with PROCESSED true and status rows in EMPSTATS, opens the
            // processing status popup on the next load.
            if (Session["PROCESSED"] != null && (bool)Session["PROCESSED"] && Session["EMPSTATS"] != null)
            {
                ShowDialogPopup(this.Page, "processtats.aspx", true, false, true, true, false, 500, 420);
            }
            // ProcessStatus holds the validation log when a run stopped on data errors.
            // Is_error_process set to "T" shows it in red, and any other value shows it in black.
            // The key is cleared after one display, so a reload shows an empty box.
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
            bool isHsaveReport = false;
            // For the customized company, the Singapore engine leaves the employees held back by
            // audit in this key. The table is turned into the audit report and stored for the
            // report page that the popup opens, then cleared so that it shows only once.
            if(EPayrollSession.Customize_Company=="LORREVEX")
            {
                if (Session["invalid_audit_approval_lorrevex"] != null)
                {

                    DataTable dt = (DataTable)Session["invalid_audit_approval_lorrevex"];
                    Session["invalid_audit_approval_lorrevex"] = null;
                    Session["InvalidAuditProcessReport"] = CreateReportInvalidAudit(dt);
                    Session["dtProStatus"] = null;
                    ShowDialogPopup(this.Page, "../Reports/AuditInvalidData.aspx", true, false, true, true, false, 500, 200);
                    isHsaveReport = true;
                }
            }

            // While PROCESSED is true, the timings table from the run is shown once and then
            // dropped from Session, and the status box is hidden. The success message mentions the
            // audit report only when that report was built above.
            if (Session["PROCESSED"] != null && (bool)Session["PROCESSED"])
            {
                divPerformance.Visible = true;
                gvPerformance.DataSource = (DataTable)Session["PERFORMANCE"];
                gvPerformance.DataBind();
                Session["PERFORMANCE"] = null;

                txtStatus.Visible = false;
                if (isHsaveReport)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Processing Finished!<br><br>Employee(s) with status ‘Pending’ or ‘Disapproved’ is found and excluded from payroll processing." +
                        "Refer to EmsReportApproval.pdf Report for more details.", 700, false);

                           
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, "Processing Finished!", false);
                }
            }
            else
            {
                divPerformance.Visible = false;
                txtStatus.Visible = true;
            }


            // First load only: checks whether the period is locked and loads the employee lists.
            // Postbacks reload employees in their own handlers.
            if (!Page.IsPostBack)
            {
                // bCondition is true only when period, cycle and batch group are all non-empty.
                // When the period is not locked, CheckLockPeriod gives both values the same
                // result.
                bool bCondition = false;
                if (!string.IsNullOrEmpty(PERIOD)
                    && !string.IsNullOrEmpty(CYCLE)
                    && !string.IsNullOrEmpty(BATCH_GROUP)
                    )
                    bCondition = true;

                CheckLockPeriod(bCondition, Run_Obj);

                GetEmployee();

            }

            tableRef = null;
            // The reconcile list is taken from Session RECONCILE_EMP only in the E cycle and only
            // when it has rows. Otherwise it is null, which replaces whatever GetEmployee loaded
            // above.
            if (CYCLE == "E" && Session["RECONCILE_EMP"] != null && ((DataTable)Session["RECONCILE_EMP"]).Rows.Count>0)
                this.dtReconcileEmployees = (DataTable)Session["RECONCILE_EMP"];
            else
                this.dtReconcileEmployees = null;

            // Sets the progress bar range to the main list plus any reconcile rows; for example,
            // 40 main and 5 reconcile rows give a Maximum of 45.
            if (tblEmployee!= null && tblEmployee.Rows.Count >= 0 && pbProcessStatus.Visible)
            {
                if (dtReconcileEmployees != null && dtReconcileEmployees.Rows.Count > 0)
                    pbProcessStatus.Maximum = tblEmployee.Rows.Count + dtReconcileEmployees.Rows.Count;
                else
                    pbProcessStatus.Maximum = tblEmployee.Rows.Count;
            }
            tableRef = null;

            // Session EPayrollToken must be present, because the cast and member access run on
            // every request. An empty query code is shown as ALL.
            string sQryCode =string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).QueryCode) ? 
                                        "ALL" : ((EPayrollToken)Session["EPayrollToken"]).QueryCode;

            hfSelectQuery.Value = "QUERY: " + sQryCode.ToUpper().Trim(); //Selected Query
            
            // A non-zero not-processed count from the last run is reset to zero, together with the
            // processed count.
            if (Session["INOTPROCESSED"] != null && (int)Session["INOTPROCESSED"] > 0)
            {
                Session["INOTPROCESSED"] = 0;
                Session["IPROCESSCOUNT"] = 0;
            }
            
            // Layouts for countries other than Singapore get a taller performance panel. This test
            // reads EPayrollSession.Country as stored, not the trimmed and upper-cased _sCountry.
            if (EPayrollSession.Country != "SINGAPORE")
            {
                divPerformance.Style.Add("height", "260px !important;");
            }

            JqueryConfirmDialog(85);

            // Closes the adapter opened at the top of Page_Load. Handlers that run later reopen
            // it.
            Run_Obj.CloseDB();

            // Cleared here, so any handler that runs after Page_Load in this request starts with
            // no reconcile list until it calls GetEmployee.
            dtReconcileEmployees = null;
            // While a finished run is still marked PROCESSED, the process and check-sum buttons
            // stay disabled. btnHiddenPostBack_Click sets PROCESSED back to false.
            if (Session["PROCESSED"] != null && (bool)Session["PROCESSED"])
            {
                btnPayrollTransferProcess.Disabled = true;
                this.btnCheckSum.Enabled = false;
            }
        }
        #endregion

        /// <summary>
        /// Loads tblEmployee, the main transfer list, and sometimes dtReconcileEmployees, updates
        /// the count labels and enables the process button only when at least one list has rows.
        /// The caller must first set CONNECTIONS, TRANSACTIONS, PERIOD, CYCLE, XQUERY and UQUERY,
        /// since every query here runs on those fields.
        /// </summary>
        private void GetEmployee()
        {
            // Written on every call, so the update panel posts back the period and cycle the lists
            // were loaded for.
            hfPeriod.Value = PERIOD; // used in update panel
            hfCycle.Value = CYCLE; // needed by update panel
            tblEmployee = new DataTable();

            //Temp calculating the total count.
            int iTranfferEmpCount = 0;
            int iExcludeEmpCount = 0;
            // Label text only; an empty session query code is shown as ALL.
            string sQryCode = string.IsNullOrEmpty(EPayrollSession.QueryCode) ?
                                      "ALL" : EPayrollSession.QueryCode;
            
            // Built on the page's CONNECTIONS and TRANSACTIONS, which must refer to an open
            // connection at this point.
            tableRef = new _TABLE_REF(CONNECTIONS, TRANSACTIONS);
            string sQueryCondition = XQUERY;

            // Limits the list to table-reference rows owned by the current user. Single quotes are
            // doubled, so a user ID A'B becomes 'A''B', and a null user ID becomes an empty
            // string.
            sQueryCondition += " AND TABLE_REF.USERID = '" + (EPayrollSession.sUserId ?? "").Replace("'", "''") + "'";

            // BQUERY is null on postbacks, so it is fetched for the batch group currently selected
            // in the dropdown.
            if (BQUERY == null)
                Run_Obj.GetBQueryByBatchID(ref BQUERY, ddlBatchGroup.SelectedValue.Trim(), PERIOD, CYCLE);
            // The final condition is XQUERY, then the user filter, then UQUERY, then the batch
            // condition, and the order of the fragments must match their leading AND clauses.
            sQueryCondition += UQUERY + BQUERY;
            // If the load fails, tblEmployee stays the empty table created above, so the counts
            // below read 0 rather than failing on null.
            if (tableRef.LoadAllByEmployees(sQueryCondition, PERIOD, CYCLE, ""))
            {
                tblEmployee = tableRef.GetDataSet.Tables[0];                
            }

            if (tblEmployee != null && tblEmployee.Rows.Count >= 0)
            {
                iTranfferEmpCount = tblEmployee.Rows.Count;
            }
          
            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                // Year bounds come from the period's first four characters. For "202405" the range
                // is 2024-01-01 to 2024-12-31.
                DateTime fromdate = Convert.ToDateTime(PERIOD.Substring(0, 4).ToString() + "-01-01");
                DateTime todate = Convert.ToDateTime(PERIOD.Substring(0, 4).ToString() + "-12-31");
                // Reconcile candidates are employees hired by the end of the year who belong to
                // the selected batch group and whose last payment date is on or after the year
                // start, empty, or the 01/01/1900 value.
                string condition = " AND EMPLOYEE.HIRED_DATE <= '" + todate.ToString("yyyy-MM-dd") + "' "
                    + " AND EMPLOYEE.BATCH_GROUP='" + ddlBatchGroup.SelectedValue.Replace("'", "''") + "'"
                    + " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + fromdate.ToString("yyyy-MM-dd") + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";

                dtReconcileEmployees = new DataTable();
                // Loads matching employees that are not in the table reference into
                // dtReconcileEmployees through the ref argument. A failed load leaves the exclude
                // count at 0.
                if (Run_Obj.LoadAllByEmployeesNotInTableRef(XQUERY + UQUERY + condition, PERIOD, CYCLE,false, ref dtReconcileEmployees))
                {
                    if (dtReconcileEmployees != null && dtReconcileEmployees.Rows.Count > 0)
                        iExcludeEmpCount = dtReconcileEmployees.Rows.Count;
                }

                // The count labels are set only on first load, so later calls from the engines and
                // postback handlers leave the displayed counts unchanged.
                if (!IsPostBack)
                {
                    lblTranferEmp.Text = "Total Transfer Employee(s) : " + iTranfferEmpCount.ToString();
                    lblExcludeEmp.Text = "Total Employee(s) exclude from Transfer Employee(s) : " + iExcludeEmpCount.ToString();                    
                }

            }
            else if (CYCLE == "E" && EPayrollSession.Payroll_Custom_TORMENEX == "1")
            {
                dtReconcileEmployees = new DataTable();
                if (Run_Obj.GetTRXTableAllEmployeeNotEndInTransfer(PERIOD, ref dtReconcileEmployees))
                {
                    if (dtReconcileEmployees != null && dtReconcileEmployees.Rows.Count > 0)
                        iExcludeEmpCount = dtReconcileEmployees.Rows.Count;

                    lblExcludeEmp.Text = "Total Employee(s) exclude from Transfer Employee(s) : " + iExcludeEmpCount.ToString();
                }
            }
            else
            {
                // Any other case sets only the transfer count. dtReconcileEmployees keeps whatever
                // value it had before this call.
                lblTranferEmp.Text = "Total Transfer Employee(s) : " + iTranfferEmpCount.ToString();
            }
            lblQuery.Text = "Query : " + sQryCode;

            // The process button is disabled only when both lists are missing or empty. One row in
            // either list enables it.
            if ((tblEmployee == null || tblEmployee.Rows.Count == 0)
                && (dtReconcileEmployees == null || dtReconcileEmployees.Rows.Count == 0))
                btnPayrollTransferProcess.Disabled = true;
            else
                btnPayrollTransferProcess.Disabled = false;
        }

        /// <summary>
        /// Check Lock Period
        /// </summary>
        /// <param name="bCondition"></param>
        protected void CheckLockPeriod(bool bCondition, PayrollRunAdapter Run_Obj)
        {
            // Script blocks that call client functions to recolour the buttons. Which one is
            // registered depends on the lock result below, and each is registered under its own
            // key.
            string globalEnabledString = "<script language=JavaScript>\n" + "DisableBtnColor();\n" + "</script>";
            string globalDisabledString = "<script language=JavaScript>\n" + "EnableBtnColor();\n" + "</script>";


            // A positive lock value for the company, the token's country and the period means the
            // period is locked. The token must be in Session for this cast.
            if (Run_Obj.GetLockPeriodValue(EPayrollSession.sCompanyCode, ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country, PERIOD) > 0)
            {
                // With company code ALL the warning shows on every request. For a single company
                // it shows only on first load.
                if (EPayrollSession.sCompanyCode.ToUpper().Trim() == "ALL")
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Pay Period is locked!", false);
                else if (!Page.IsPostBack)
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Pay Period is locked!", false);
                // A locked period always disables the process button, whatever bCondition is.
                btnPayrollTransferProcess.Disabled = true;
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Enabled_Locking", globalEnabledString);
            }
            else if (!bCondition)
            {
                // Not locked: the button is enabled. The same script is registered whether
                // bCondition is true or false.
                btnPayrollTransferProcess.Disabled = false;
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Disabled_Locking", globalDisabledString);
            }
            else
            {
                btnPayrollTransferProcess.Disabled = false;
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Disabled_Locking", globalDisabledString);
            }
        }

        /// <summary>
        /// Opens a separate connection from the _s* fields and points CONNECTIONS at it with no
        /// transaction. This replaces whatever connection the page fields held, so callers must
        /// call EndConnection to close it.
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
            // Timeout is set on the connection object after OpenDB, so it applies to the work done
            // on this connection after opening.
            DB.Timeout = 0;
        }

        protected void EndConnection()
        {
            DB.CloseDB();
        }

        /// <summary>
        /// Opens a connection, reads the selected period and cycle into the fields and closes it
        /// again. Nothing else runs on the connection in between.
        /// </summary>
        protected void pnlPayrollTransfer_Load(object sender, EventArgs e)
        {
            NewConnection();
            PERIOD = ddlPeriod1.SelectedItem.Value.ToString().Trim();
            CYCLE = ddlCycle.SelectedItem.Value.ToString().Trim();
            EndConnection();
        }

        #region EO Process Bar
        /// <summary>
        /// Runs the payroll transfer when the progress bar starts its task. The selected period,
        /// cycle and batch group are copied into the fields before dispatching, so the engines and
        /// GetEmployee work on what the user chose rather than the login values.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
        {
            PERIOD = ddlPeriod1.SelectedValue;
            CYCLE = ddlCycle.SelectedValue;

            // Saved so that the next first load of the page, for companies other than the
            // customized one, reopens on this period and cycle.
            Session["PERIODIMPORTPROC"] = PERIOD;
            Session["CYCLEIMPORTPROC"] = CYCLE;

            hfPeriod.Value = PERIOD; // used in update panel
            hfCycle.Value = CYCLE; // needed by update panel

            BATCH_GROUP = ddlBatchGroup.SelectedValue;

            // Each country test is separate and compares against the trimmed, upper-cased
            // _sCountry. A country other than these three runs no engine, and the task ends with
            // nothing processed.
            if (this._sCountry == "SINGAPORE")
            {
                ExecuteEngine(e);
            }
            //customized process of indonesia
            if (this._sCountry == "INDONESIA")
            {
                ExecuteEngineIndonesia(e);
            }
            if (this._sCountry == "MALAYSIA")
            {
                ExecuteEngineMalaysia(e);
            }
        }
        //SINGAPORE
        protected void ExecuteEngine(ProgressTaskEventArgs e)
        {
            // Singapore engine. It clears old import messages, blocks the run if the table
            // reference holds unknown employees, validates employee data, then transfers the main
            // list followed by the reconcile list. Afterwards it writes audit rows and timings and
            // hands results to the next request through Session. PERFORMANCE collects title and
            // value rows for gvPerformance.
            DataTable PERFORMANCE = new DataTable();
            PERFORMANCE = new DataTable("PERFORMANCE1");
            PERFORMANCE.Columns.Add("PERFTITLE", Type.GetType("System.String"));
            PERFORMANCE.Columns.Add("PERFVALUE", Type.GetType("System.String"));
            PERIOD = ddlPeriod1.SelectedValue;
            CYCLE = ddlCycle.SelectedValue;
            Library lib = new Library();
            iNotProcessed = 0;
            iProcessCount = 0;
            // Read once before the loops, so changing the checkbox during a run has no effect on
            // it.
            bool _CPF_20_PERCENT = chkTransferCPFMax.Checked; 
            Run_Obj = (Run_Obj == null) ? new PayrollRunAdapter() : Run_Obj;
            Run_Obj.OpenDB();

            // The latest PROCESS log ID for this period and cycle, taken before processing.
            // btnHiddenPostBack_Click uses it to tell whether this run added log entries.
            iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", ddlPeriod1.SelectedItem.Text.Trim(),
                                                                              ddlCycle.SelectedItem.Text.Trim());
            Session["MESSAGELOGIDTRX"] = iMessageLogID;

            bool IsSkipTransactionInProcess;
            // The SkipTransactionInProcess app setting turns the flag on only when it is exactly
            // "1". It is passed to the calculation object below.
            if (ConfigurationManager.AppSettings["SkipTransactionInProcess"] != null && ConfigurationManager.AppSettings["SkipTransactionInProcess"] == "1")
                IsSkipTransactionInProcess = true;
            else
                IsSkipTransactionInProcess = false;

            DataRow dr;

            DataTable tblProcessStatus = new DataTable();
            tblProcessStatus.Columns.Add("EMP_NO", Type.GetType("System.String"));
            tblProcessStatus.Columns.Add("FIELD", Type.GetType("System.String"));
            tblProcessStatus.Columns.Add("STATUS", Type.GetType("System.String"));
            tblProcessStatus.Columns.Add("MESSAGE", Type.GetType("System.String"));

            // One row per employee is added below. Only the STATUS column is used.
            dtEmpStatus = new DataTable();
            dtEmpStatus.Columns.Add("STATUS", Type.GetType("System.String"));
            // Period values are yyyyMM text. A value that is too short or not numeric falls back
            // to year 1950 and month 1 instead of throwing.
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
            // Uses the database from the DbToken in Session when there is one. Otherwise it reads
            // the SqlDatabase app setting, which must exist or ToString throws.
            if ((DbToken)Session["DbToken"] != null) DBNAME = ((DbToken)Session["DbToken"]).Database;
            else DBNAME = ConfigurationManager.AppSettings["SqlDatabase"].ToString();

            //+++++++++++++++++++++++++++++++++++++++++++++++
            int iIMPORT_COUNT = 0;

            //+++++++++++++++++++++++++++++++++++++++++++++++
            _TABLE_REF tableRef = new _TABLE_REF(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
            // Removes earlier IMPORT messages for this period and cycle, so the import log holds
            // only this run's entries.
            Run_Obj.DeleteMessageLog(ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(),
                                                    "IMPORT", "TABLE_REF");
            // Each employee returned here is logged as an invalid EMP_NO. Any returned row makes
            // iIMPORT_COUNT non-zero, which skips the whole transfer further down, and sets
            // ERRORMSG so that the hidden postback shows the import log.
            if (tableRef.LoadNonExistentEmployees())
            {
                DataTable dtEmp = tableRef.GetDataSet.Tables[0];
                iIMPORT_COUNT = dtEmp.Rows.Count;
                //log message
                MESSAGELOG message = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                for (int i = 0; i < dtEmp.Rows.Count; i++)
                {


                    tableRef.EMP_NO = dtEmp.Rows[i]["EMP_NO"].ToString().Trim();

                    message.LogThis("INVALID EMP_NO: " + (!string.IsNullOrEmpty(tableRef.EMP_NO) ? tableRef.EMP_NO.Trim() : "") + " IN TABLE REFERENCE!"
                                                , 0, "PAYROLLTRANSFER.ASPX", ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(), "TABLE_REF", "IMPORT");

                }
                Session["ERRORMSG"] = "INVALID EMPLOYEE";

            }
            //+++++++++++++++++++++++++++++++++++++++++++++++

            if (tableRef != null && tableRef.RowCount > 0) tableRef.ClearDataSet();
            string sPeriod = ddlPeriod1.SelectedItem.Text.Trim();
            DateTime dtPeriod = string.IsNullOrEmpty(sPeriod) || sPeriod.Length < 6
                                                    ? Convert.ToDateTime("01/01/1900")
                                                    : lib.ResetDateTime(sPeriod.Substring(4, 2), "01", sPeriod.Substring(0, 4));
            // Points the page fields at the adapter's open connection, so the GetEmployee call
            // below runs its queries on it.
            this.CONNECTIONS = (IDbConnection)Run_Obj.DB.CONNECTIONS;
            this.TRANSACTIONS = (IDbTransaction)Run_Obj.DB.TRANSACTIONS;
            // Reloads the lists for the period and cycle chosen in the dropdowns, because the
            // lists loaded by Page_Load may have used other values.
            GetEmployee();
            DataTable dt = new DataTable();
            DataSet ds = new DataSet();
            DataSet ds1 = new DataSet();
            bool bolerror = false;
            #region #region Payroll Engine Data validation
            e.UpdateProgress(0, "Data validation in progress..\r\n----------------------------------------");
            sb.Append("Payroll Engine Data Validation Check/ Error log.\r\n===============================\r\n\r\n");
            // The validation call fills ds with one table per kind of problem, such as
            // dt_calendar, dt_fund, dt_bank and, for multi-currency, dt_Currency and dt_ExRate. A
            // false return closes the adapter and throws the adapter's error text.
            if (!Run_Obj.ValidateEmployeeBeforeProcess(tblEmployee, ref ds, PERIOD, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, CYCLE))
            {
                Run_Obj.CloseDB();
                throw new Exception(Run_Obj.ErrMsg);
            }
            if (!Run_Obj.ValidateEmployeeBeforeProcess(tblEmployee, ref ds1, PERIOD, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, CYCLE))
            {
                Run_Obj.CloseDB();
                throw new Exception(Run_Obj.ErrMsg);
            }
            
                // Combines the tables from both validation calls into ds before the checks below.
                ds.Merge(ds1);
                ds1.Dispose();

            if (ds.Tables.Count > 0)
            {
                //Check Calendar.
                dt = new DataTable();
                dt = ds.Tables["dt_calendar"];
                if (dt.Rows.Count > 0)
                {
                    // Grouping by EMP_NO and keeping the first row gives one message per employee;
                    // for example, three calendar rows for one employee produce one line.
                    dt = (from x in dt.AsEnumerable()
                          group x by x.Field<string>("EMP_NO") into y
                          select y.First()).CopyToDataTable();
                    sb.Append("Employee working calendar missing.\r\n--------------------------------------------\r\n");
                    e.UpdateProgress(0, "Employee working calendar missing.\r\n--------------------------------------------\r\n");
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        sb.Append("@" + (j + 1).ToString() + " : Employee Code [" + dt.Rows[j]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.\r\n\r\n");
                        // Progress moves across the full bar for each problem list. With Maximum
                        // 60 and 3 rows the values are 20, 40 and 60, using integer arithmetic.
                        int iVal = Convert.ToInt32((j + 1) * pbProcessStatus.Maximum / dt.Rows.Count);
                        e.UpdateProgress(iVal, "@" + (j + 1).ToString() + " : Employee Code [" + dt.Rows[j]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.\r\n");
                        bolerror = true;
                    }
                }

                dt = new DataTable();
                dt = ds.Tables["dt_fund"];
                if (dt.Rows.Count > 0)
                {
                    dt = (from x in dt.AsEnumerable()
                          group x by x.Field<string>("EMP_NO") into y
                          select y.First()).CopyToDataTable();
                    e.UpdateProgress(0, "\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                    sb.Append("\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        sb.Append("@" + (j + 1).ToString() + " : Employee Code [" + dt.Rows[j]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n\r\n");
                        int iVal = Convert.ToInt32((j + 1) * pbProcessStatus.Maximum / dt.Rows.Count);
                        e.UpdateProgress(iVal, "@" + (j + 1).ToString() + " : Employee Code [" + dt.Rows[j]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n");
                        bolerror = true;
                    }
                }

                dt = new DataTable();
                dt = ds.Tables["dt_bank"];
                if (dt.Rows.Count > 0)
                {
                    dt = (from x in dt.AsEnumerable()
                          group x by x.Field<string>("EMP_NO") into y
                          select y.First()).CopyToDataTable();
                    e.UpdateProgress(0, "\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                    sb.Append("\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        sb.Append("@" + (j + 1).ToString() + " : Employee Code [" + dt.Rows[j]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n\r\n");
                        int iVal = Convert.ToInt32((j + 1) * pbProcessStatus.Maximum / dt.Rows.Count);
                        e.UpdateProgress(iVal, "@" + (j + 1).ToString() + " : Employee Code [" + dt.Rows[j]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n");
                        bolerror = true;
                    }
                }
                // The currency checks run only in multi-currency mode. Missing exchange rates are
                // reported once for the whole period, not per employee.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    dt = new DataTable();
                    dt = ds.Tables["dt_Currency"];
                    if (dt.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                        sb.Append("\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            sb.Append("@" + (j + 1).ToString() + " : Employee Code [" + dt.Rows[j]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n\r\n");
                            int iVal = Convert.ToInt32((j + 1) * pbProcessStatus.Maximum / dt.Rows.Count);
                            e.UpdateProgress(iVal, "@" + (j + 1).ToString() + " : Employee Code [" + dt.Rows[j]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n");
                            bolerror = true;
                        }
                    }
                    dt = new DataTable();
                    dt = ds.Tables["dt_ExRate"];
                    // A missing dt_ExRate table counts the same as an empty one, so the run stops
                    // on data errors either way.
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                        sb.Append("\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                        bolerror = true;
                    }
                }
            }
            // On data errors nothing is transferred. The StringBuilder itself goes into
            // ProcessStatus, and Page_Load shows it through ToString in red. PROCESSED is not set
            // on this path, so no finished message or status popup follows.
            if (bolerror == true)
            {
                sb.Append("\r\n*Please update employee data accordingly and re-process the payroll. Remember to double check the affected employee’s payroll");
                Session["ProcessStatus"] = sb;
                Run_Obj.CloseDB();
                Session["Is_error_process"] = "T";
            }
            else
            {
                e.UpdateProgress(0, "...");
                e.UpdateProgress(0, "\r\nData validation process completed...\r\n");
                e.UpdateProgress(0, "Payroll processing start...\r\n");
                Session["Is_error_process"] = null;
                // Starts a new log for the processing messages, so the validation text is not
                // carried into the result shown after the run.
                sb = new StringBuilder();
                #region #region customized audit process
                DataTable dtValidForProcessEmployee = new DataTable();
                // For the customized company, any employee returned by this audit query for either
                // list is skipped by the loops below. The merged table is kept in Session so that
                // the next Page_Load builds the audit report from it.
                if (EPayrollSession.Customize_Company == "LORREVEX")
                {
                    DataTable dtDtansferEmp = new DataTable();
                    Session["invalid_audit_approval_lorrevex"] = null;
                    // A false return from either audit call closes the adapter and throws, so no
                    // employee is processed.
                    if (!Run_Obj.GetValidForProcessEmployeeFromAuditMain(tblEmployee, ref dtValidForProcessEmployee, false, false))
                    {
                        Run_Obj.CloseDB();
                        throw new Exception(Run_Obj.ErrMsg);
                    }
                    if (!Run_Obj.GetValidForProcessEmployeeFromAuditMain(dtReconcileEmployees, ref dtDtansferEmp, false, false))
                    {
                        Run_Obj.CloseDB();
                        throw new Exception(Run_Obj.ErrMsg);
                    }
                    dtValidForProcessEmployee.Merge(dtDtansferEmp);

                    if (dtValidForProcessEmployee != null && dtValidForProcessEmployee.Rows.Count > 0)
                    {
                        Session["invalid_audit_approval_lorrevex"] = dtValidForProcessEmployee;
                    }
                    dtDtansferEmp.Dispose();
                }
                #endregion
                tableRef = null;
                // The transfer runs only when the table reference check above found no unknown
                // employees.
                if (iIMPORT_COUNT == 0)
                {
                    // The calculation object is built on the adapter's connection. Its flags are
                    // all set before the first TransferStart, and BATCH_GROUP comes from the
                    // dropdown value read in RunTask.
                    PAYROLL_MAIN hsCCalc = new PAYROLL_MAIN(PERIOD, CYCLE, (DbConnect)Run_Obj.DB);
                    hsCCalc.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";
                    hsCCalc.TransferByPeriodAndCycle = "1";
                    hsCCalc.CPF_20_PERCENT = _CPF_20_PERCENT;
                    hsCCalc.CTYPE = "";
                    hsCCalc.RELOADBASIC = true;
                    hsCCalc.RECALC = false;
                    hsCCalc.TRIAL_RUN = false;
                    hsCCalc.BATCH_GROUP = BATCH_GROUP;
                    hsCCalc.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                    hsCCalc.ISENCRYPT = EPayrollSession.IsEncrypt;
                    hsCCalc.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
                    // Uses the token's country when it is non-empty. Otherwise it falls back to
                    // SINGAPORE.
                    if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
                        hsCCalc.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                    else
                        hsCCalc.COUNTRY = "SINGAPORE";
                    string sCompanycode = EPayrollSession.sCompanyCode;
                    hsCCalc.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                    hsCCalc.RELOADBASIC = true;
                    hsCCalc.IsSkipTransactionInProcess = IsSkipTransactionInProcess;
                    int i = 0; //count
                    int processCount = 1;
                    // The total counts the main list plus any reconcile rows. It is both the
                    // progress bar Maximum and the upper bound of the second loop.
                    int iProcessMaxCount = tblEmployee.Rows.Count;
                    int iInt = 0;
                    string PROCESS_NO = string.Empty;
                    bool IsProcess = false;
                    string stype = string.Empty;
                    string sProcessMessage = string.Empty;
                    string sScreenMessage = string.Empty;
                    if (dtReconcileEmployees != null && dtReconcileEmployees.Rows.Count > 0)
                        iProcessMaxCount += dtReconcileEmployees.Rows.Count;
                    //PB Max
                    pbProcessStatus.Maximum = iProcessMaxCount;

                    for (processCount = 1; processCount <= tblEmployee.Rows.Count; processCount++)
                    {
                        // Employees are addressed by 1-based processCount, so processCount 1 reads
                        // row 0 of tblEmployee.
                        PROCESS_NO = tblEmployee.Rows[processCount - 1]["EMP_NO"].ToString().Trim();

                        // Stopping closes both connections and ends the run, before the
                        // reconcile loop and the audit code below.
                        if (e.IsStopped)
                        {

                            //order to stop abruptly, User has stop this task...
                            Session["PERFORMANCE"] = null;
                            hsCCalc.CONNECTIONS.Close();
                            Run_Obj.CloseDB();
                            return;
                        }
                        bool bIsLocked = false;
                        // With company code ALL, each employee's own lock is checked for the
                        // country and period. In every case a lock by employee number for this
                        // cycle and period is checked as well, if the first check found none.
                        if (!string.IsNullOrEmpty(sCompanycode) && sCompanycode.Trim().ToUpper() == "ALL")
                        {
                            //skip employees whose pay period is locked
                            if (Run_Obj.GetLockPeriodValue(sCompanycode, hsCCalc.COUNTRY, PERIOD, PROCESS_NO))
                                bIsLocked = true;
                        }
                        if (!bIsLocked)
                        {
                            //skip employees locked by employee number
                            if (Run_Obj.GetLockPeriodValueByEmpNo(CYCLE, PERIOD, PROCESS_NO))
                                bIsLocked = true;
                        }
                        IsProcess = true;
                        // Audit lookup compares trimmed, upper-cased EMP_NO values. A match keeps
                        // its STATUS in stype and marks the employee to be skipped.
                        if (EPayrollSession.Customize_Company == "LORREVEX")
                        {
                            DataRow dr_Audit = dtValidForProcessEmployee.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim().ToUpper() == PROCESS_NO.Trim().ToUpper());
                            if (dr_Audit != null)
                            {
                                stype = dr_Audit["STATUS"].ToString().Trim();
                                IsProcess = false;
                            }
                        }
                        // Progress for this employee scaled to the bar. With Maximum 45 and 45
                        // employees, processCount 10 gives 10, and with Maximum 100 it gives 22,
                        // using integer arithmetic.
                        iInt = Convert.ToInt32(processCount * pbProcessStatus.Maximum / iProcessMaxCount);
                        // Start Process
                        if (!bIsLocked && IsProcess)
                        {
                            #region LORREVEX Bonus
                            // For the customized company, the bonus-due service is called before
                            // TransferStart for every employee that is neither locked nor held
                            // back by audit. Its filter uses the login session's period and cycle,
                            // not the dropdowns.
                            if (EPayrollSession.Customize_Company == "LORREVEX")
                            {
                                AccessToken token = this.GetAccessToken();

                                EmployeeBALClient client = new EmployeeBALClient();

                                FilterBy filter = new FilterBy();

                                filter.Department = tblEmployee.Rows[processCount - 1]["DEPARTMENT_CODE"].ToString().Trim();

                                // Employee types are grouped into four employment types for the
                                // filter. A type outside these lists leaves EmploymentType as
                                // FilterBy sets it.
                                string empType = tblEmployee.Rows[processCount - 1]["EMP_TYPE"].ToString().Trim();
                                if (empType == "HRRT" || empType == "HRCO")
                                {
                                    filter.EmploymentType = "HR";
                                }
                                else if
                                    (empType == "MRRT" ||
                                    empType == "MRPE" ||
                                    empType == "MRPO" ||
                                    empType == "HRFM")
                                { filter.EmploymentType = "ME"; }
                                else if
                                    (empType == "SAEE" ||
                                    empType == "SATM" ||
                                    empType == "SAGA")
                                { filter.EmploymentType = "SE"; }

                                else if (empType == "HRIC")
                                { filter.EmploymentType = "IC"; }
                                filter.Period.Value = LoginSession.Period;
                                filter.Period.sCycle = LoginSession.Cycle;
                                filter.Code = "";
                                filter.FixedAmount = 0;
                                filter.Query.XQuery = EPayrollSession.XQuery;
                                filter.Query.UQuery = EMSGlobal.UserQuery();
                                filter.UnconfirmedStaff = true;
                                filter.PROCESS_EMPNO = PROCESS_NO;
                                filter.OccupationCode = tblEmployee.Rows[processCount - 1]["OCCUPATION_CODE"].ToString().Trim();
                                // The bonus call is skipped for the two listed types and for an
                                // empty type.
                                if (
                                        empType.Trim() != "HRCA"
                                        && empType != "HRNC" //HNC
                                    && empType != string.Empty
                                    )
                                    client.GenerateBonusDue(PERIOD, filter, token);
                            }
                            #endregion
                        }

                        // Locked employees are logged as skipped. ProcessedEmployees is lowered by
                        // one but never below zero.
                        if (bIsLocked)
                        {
                            //record employees that cannot be processed
                            if (hsCCalc.ProcessedEmployees > 0)
                                hsCCalc.ProcessedEmployees = hsCCalc.ProcessedEmployees - 1;
                            dr = dtEmpStatus.NewRow();
                            e.UpdateProgress(iInt, "Processing @" + processCount.ToString() + " " + "Employee Code : " + PROCESS_NO.Trim() + " - Skipped (LOCKED)\r\n");
                            sb.Append("Processing @" + processCount.ToString() + " " + "Employee Code : " + PROCESS_NO.Trim() + " - Skipped (LOCKED)\r\n");
                            dr["STATUS"] = "Processing @" + processCount.ToString() + " " + "Employee Code : " + PROCESS_NO.Trim() + " - Skipped (LOCKED)\r\n";
                            dtEmpStatus.Rows.Add(dr);
                        }
                        else if (!IsProcess)
                        {
                            dr = dtEmpStatus.NewRow();
                            // Audit status P and D get their own messages. Any other status is
                            // reported as an audit skip. The grid row uses the shorter screen
                            // text.
                            if (stype == "P")
                            {
                                sProcessMessage = "Processing @" + processCount.ToString() + " : Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Approval - Pending)";
                                sScreenMessage = "Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Approval - Pending)";
                            }
                            else if (stype == "D")
                            {
                                sProcessMessage = "Processing @" + processCount.ToString() + " : Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Approval - Disapprove)";
                                sScreenMessage = "Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Approval - Disapprove)";
                            }
                            else
                            {
                                sProcessMessage = "Processing @" + processCount.ToString() + " : Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Audit)";
                                sScreenMessage = "Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Audit)";
                            }
                            e.UpdateProgress(iInt, sProcessMessage);
                            dr["STATUS"] = sScreenMessage;
                            dtEmpStatus.Rows.Add(dr);
                        }
                        else
                        {
                            // Runs the transfer for one employee and updates the ref counters. A
                            // false return is logged as an error for that employee, and the loop
                            // goes on with the next one.
                            if (!hsCCalc.TransferStart(ref iProcessCount, ref iNotProcessed, tblEmployee.Rows[processCount - 1]["EMP_NO"].ToString(), EPayrollSession.sUserId))
                            {
                                #region error
                                if (hsCCalc.ProcessedEmployees > 0)
                                    hsCCalc.ProcessedEmployees = hsCCalc.ProcessedEmployees - 1;
                                dr = dtEmpStatus.NewRow();
                                dr["STATUS"] = PROCESS_NO + " Error occured! ";
                                dtEmpStatus.Rows.Add(dr);

                                iInt = Convert.ToInt32(processCount * pbProcessStatus.Maximum / iProcessMaxCount);

                                e.UpdateProgress(iInt, "Error occurred @" + processCount.ToString() + ":" + PROCESS_NO);
                                sb.Append("Error occurred @" + processCount.ToString() + ":" + PROCESS_NO + "\r\n\r\n");
                                #endregion
                            }
                            else
                            {
                                #region Display Status
                                dr = dtEmpStatus.NewRow();
                                dr["STATUS"] = hsCCalc.sEmpStatus;
                                dtEmpStatus.Rows.Add(dr); // display in the grid as progress performed

                                // On success the calculation object's status text is shown, stored
                                // in the grid table and appended to the log.
                                e.UpdateProgress(iInt, "Processing @" + processCount.ToString() + " : " + hsCCalc.sEmpStatus);
                                sb.Append(hsCCalc.sEmpStatus + "\r\n");
                                #endregion
                            }
                        }
                        // i counts every employee the loop reaches, including skipped and failed
                        // ones. It becomes the audit NEW_VALUE and EMPSTATSCOUNT.
                        i++;
                    }

                    //transfer in-to reconcile employees
                    int iReconcileProcessed = hsCCalc.ProcessedEmployees ;

                    int reconcileCount = 1;
                    iInt = 0;
                    processCount = tblEmployee.Rows.Count + 1;
                    // Numbering continues after the main list. With 40 main and 5 reconcile rows,
                    // processCount runs from 41 to 45 while reconcileCount runs from 1 to 5. The
                    // body runs only when reconcile rows were added to iProcessMaxCount, so
                    // dtReconcileEmployees is non-null inside it.
                    for (processCount = tblEmployee.Rows.Count + 1; processCount <= iProcessMaxCount; processCount++)
                    {
                        PROCESS_NO = dtReconcileEmployees.Rows[reconcileCount - 1]["EMP_NO"].ToString().Trim();

                        if (e.IsStopped)
                        {
                            //order to stop abruptly, User has stop this task...
                            Session["PERFORMANCE"] = null;
                            hsCCalc.CONNECTIONS.Close();
                            Run_Obj.CloseDB();
                            return;
                        }
                        bool bIsLocked = false;
                        if (!string.IsNullOrEmpty(sCompanycode) && sCompanycode.Trim().ToUpper() == "ALL")
                        {
                            //skip employees whose pay period is locked
                            if (Run_Obj.GetLockPeriodValue(sCompanycode, hsCCalc.COUNTRY, PERIOD, PROCESS_NO))
                                bIsLocked = true;
                        }
                        if (!bIsLocked)
                        {
                            //skip employees locked by employee number
                            if (Run_Obj.GetLockPeriodValueByEmpNo(CYCLE, PERIOD, PROCESS_NO))
                                bIsLocked = true;
                        }

                        IsProcess = true;
                        // stype is cleared for each reconcile employee, so a status from an
                        // earlier employee cannot carry over into the skip message.
                        stype = string.Empty;
                        if (EPayrollSession.Customize_Company == "LORREVEX")
                        {
                            DataRow dr_Audit = dtValidForProcessEmployee.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim().ToUpper() == PROCESS_NO.Trim().ToUpper());
                            if (dr_Audit != null)
                            {
                                stype = dr_Audit["STATUS"].ToString().Trim();
                                IsProcess = false;
                            }
                        }
                        iInt = Convert.ToInt32(processCount * pbProcessStatus.Maximum / iProcessMaxCount);
                        // Start Process
                        if (!bIsLocked && IsProcess && EPayrollSession.Customize_Company == "LORREVEX")
                        {
                            #region LORREVEX Bonus
                            {
                                AccessToken token = this.GetAccessToken();

                                EmployeeBALClient client = new EmployeeBALClient();

                                FilterBy filter = new FilterBy();

                                filter.Department = dtReconcileEmployees.Rows[reconcileCount - 1]["DEPARTMENT_CODE"].ToString().Trim();

                                string empType = dtReconcileEmployees.Rows[reconcileCount - 1]["EMP_TYPE"].ToString().Trim();
                                if (empType == "HRRT" || empType == "HRCO")
                                {
                                    filter.EmploymentType = "HR";
                                }
                                else if
                                    (empType == "MRRT" ||
                                    empType == "MRPE" ||
                                    empType == "MRPO" ||
                                    empType == "HRFM")
                                { filter.EmploymentType = "ME"; }
                                else if
                                    (empType == "SAEE" ||
                                    empType == "SATM" ||
                                    empType == "SAGA")
                                { filter.EmploymentType = "SE"; }

                                else if (empType == "HRIC")
                                { filter.EmploymentType = "IC"; }
                                filter.Period.Value = LoginSession.Period;
                                filter.Period.sCycle = LoginSession.Cycle;
                                filter.Code = "";
                                filter.FixedAmount = 0;
                                filter.Query.XQuery = EPayrollSession.XQuery;
                                filter.Query.UQuery = EMSGlobal.UserQuery();
                                filter.UnconfirmedStaff = true;
                                filter.PROCESS_EMPNO = PROCESS_NO;
                                filter.OccupationCode = dtReconcileEmployees.Rows[reconcileCount - 1]["OCCUPATION_CODE"].ToString().Trim();
                                if (
                                        empType.Trim() != "HRCA"
                                        && empType != "HRNC" //HNC
                                        && empType != string.Empty
                                        )
                                    client.GenerateBonusDue(PERIOD, filter, token);
                            }
                            #endregion

                        }
                        if (bIsLocked)
                        {
                            //record employees that cannot be processed
                            if (hsCCalc.ProcessedEmployees > 0)
                                hsCCalc.ProcessedEmployees = hsCCalc.ProcessedEmployees - 1;
                            dr = dtEmpStatus.NewRow();
                            e.UpdateProgress(iInt, "Processing @" + processCount.ToString() + " " + "Employee Code : " + PROCESS_NO.Trim() + " - Skipped (LOCKED)\r\n");
                            sb.Append("Processing @" + processCount.ToString() + " " + "Employee Code : " + PROCESS_NO.Trim() + " - Skipped (LOCKED)\r\n");
                            dr["STATUS"] = "Processing @" + processCount.ToString() + " " + "Employee Code : " + PROCESS_NO.Trim() + " - Skipped (LOCKED)\r\n";
                            dtEmpStatus.Rows.Add(dr);
                        }
                        else if (!IsProcess)
                        {
                            dr = dtEmpStatus.NewRow();
                            if (stype == "P")
                            {
                                sProcessMessage = "Processing @" + processCount.ToString() + " : Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Approval - Pending)";
                                sScreenMessage = "Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Approval - Pending)";
                            }
                            else if (stype == "D")
                            {
                                sProcessMessage = "Processing @" + processCount.ToString() + " : Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Approval - Disapprove)";
                                sScreenMessage = "Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Approval - Disapprove)";
                            }
                            else
                            {
                                sProcessMessage = "Processing @" + processCount.ToString() + " : Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Audit)";
                                sScreenMessage = "Employee Code [" + PROCESS_NO.Trim() + "] - Skipped (Audit)";
                            }
                            e.UpdateProgress(iInt, sProcessMessage);
                            dr["STATUS"] = sScreenMessage;
                            dtEmpStatus.Rows.Add(dr);
                        }
                        else
                        {
                            // Transfers a reconcile employee by its EMP_NO. Success and failure
                            // are reported in the same way as in the main loop, but successes are
                            // not appended to the log text.
                            if (!hsCCalc.TransferStart(ref iProcessCount, ref iNotProcessed, dtReconcileEmployees.Rows[reconcileCount - 1]["EMP_NO"].ToString(), EPayrollSession.sUserId))
                            {
                                #region error
                                if (hsCCalc.ProcessedEmployees > 0)
                                    hsCCalc.ProcessedEmployees = hsCCalc.ProcessedEmployees - 1;
                                dr = dtEmpStatus.NewRow();
                                dr["STATUS"] = PROCESS_NO + " Error occured! ";
                                dtEmpStatus.Rows.Add(dr);

                                iInt = Convert.ToInt32(processCount * pbProcessStatus.Maximum / iProcessMaxCount);

                                e.UpdateProgress(iInt, "Error occurred @" + processCount.ToString() + ":" + PROCESS_NO);
                                sb.Append("Error occurred @" + processCount.ToString() + ":" + PROCESS_NO + "\r\n\r\n");

                                #endregion
                            }
                            else
                            {
                                #region Display Status
                                dr = dtEmpStatus.NewRow();
                                dr["STATUS"] = hsCCalc.sEmpStatus;
                                dtEmpStatus.Rows.Add(dr); // display in the grid as progress performed

                                e.UpdateProgress(iInt, "Processing @" + processCount.ToString() + " : " + hsCCalc.sEmpStatus);

                                #endregion

                            }
                        }

                        reconcileCount++;

                        i++;
                    }

                    sb.Append("\r\n");

                    // The closing total is iProcessMaxCount, so it counts skipped and failed
                    // employees as well.
                    sb.Append("Total [ " + iProcessMaxCount + " ] process done.!");
                    // PROCESSED true makes the next Page_Load show the finished message and
                    // timings and disable the buttons, until btnHiddenPostBack_Click resets it.
                    HttpContext.Current.Session["PROCESSED"] = true;
                    Session["procesingEmp"] = sb.ToString();
                    // The calculation object's connection may be closed after the loops, so it is
                    // reopened before the audit rows are saved on it.
                    if (hsCCalc.CONNECTIONS.State != ConnectionState.Open)
                        hsCCalc.CONNECTIONS.Open();

                    //LOG TO AUDIT- TRANSACTION RUN [START]
                    _AUDIT Audit_Obj = new _AUDIT(hsCCalc.CONNECTIONS, hsCCalc.TRANSACTIONS);
                    Audit_Obj.AddNew();
                    Audit_Obj.TABLENAME = "P_HTRX";
                    Audit_Obj.FIELDNAME = "PROCESS TRANSFER RUN (" + ddlCycle.SelectedItem.Text.Trim() + ")";
                    Audit_Obj.OLD_VALUE = "";
                    Audit_Obj.NEW_VALUE = i.ToString(); //PROCESSED COUNT
                    Audit_Obj.USERID = HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId : "";
                    Audit_Obj.TRANSTAMP = DateTime.Now;
                    Audit_Obj.EMP_NO = HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno : "";
                    Audit_Obj.OP = "PROCESS";
                    Audit_Obj.OP_DESC = "PROCESS TRANSFER RUN";
                    Audit_Obj.OTHER_DESC = "PROCESS TRANSFER RUN";
                    Audit_Obj.PERIOD = ddlPeriod1.SelectedItem.Text;
                    Audit_Obj.CYCLE = ddlCycle.SelectedItem.Text.Trim();
                    Audit_Obj.Save();
                    //if query was filtered
                    if (!string.IsNullOrEmpty(XQUERY) && !string.IsNullOrEmpty(UQUERY))
                    {
                        Audit_Obj.AddNew();
                        Audit_Obj.TABLENAME = "P_HTRX";
                        Audit_Obj.FIELDNAME = "QUERY FILTERED.";
                        Audit_Obj.OLD_VALUE = (!string.IsNullOrEmpty(UQUERY) && UQUERY.Trim() != "") ? "UQUERY" : "";
                        Audit_Obj.NEW_VALUE = (!string.IsNullOrEmpty(XQUERY) && XQUERY.Trim() != "") ? "XQUERY" : "";
                        Audit_Obj.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                        Audit_Obj.TRANSTAMP = DateTime.Now;
                        Audit_Obj.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                        Audit_Obj.OP = "PROCESS";
                        // Cycle M and cycle E get their own descriptions. Every other cycle is
                        // described as a special run.
                        if (ddlCycle.SelectedValue.Trim() == "M") Audit_Obj.OP_DESC = "PROCESS TRANSFER MID RUN";
                        else if (ddlCycle.SelectedValue.Trim() == "E") Audit_Obj.OP_DESC = "PROCESS TRANSFER END RUN";
                        else Audit_Obj.OP_DESC = "PROCESS TRANSFER SPE RUN";
                        Audit_Obj.OTHER_DESC = XQUERY + UQUERY;
                        Audit_Obj.PERIOD = PERIOD;
                        Audit_Obj.CYCLE = CYCLE;
                        Audit_Obj.Save();
                    }
                    Audit_Obj = null;
                    //LOG TO AUDIT- TRANSACTION RUN [END]
                    if (hsCCalc.CONNECTIONS.State != ConnectionState.Open)
                        hsCCalc.CONNECTIONS.Open();


                    // Timing totals collected by the calculation object during the run, turned
                    // into display rows below.
                    TimeSpan executiontime = hsCCalc.TOTALEXECUTIONTIME;
                    TimeSpan inittime = hsCCalc.TOTALINITIALIZATION;
                    TimeSpan caltime = hsCCalc.TOTALBASIC;
                    TimeSpan otcaltime = hsCCalc.CALCNPLOTGRP;
                    TimeSpan paytrxtime = hsCCalc.B4PAYTRX;
                    TimeSpan cpftime = hsCCalc.TOTALCPF;
                    TimeSpan grptime = hsCCalc.TOTALGRP;
                    TimeSpan alwtime = hsCCalc.TOTALALLOW;
                    TimeSpan leavetime = hsCCalc.TOTALLEAVE;
                    TimeSpan testtime = hsCCalc.TEST;
                    TimeSpan cleantime = hsCCalc.CLEANUP;
                    TimeSpan reststime = hsCCalc.TOTALRESTDAY;
                    TimeSpan shifttime = hsCCalc.TOTALSHIFT;
                    int icount = iProcessMaxCount;
                    DataRow drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Total Initialization Time: ";
                    // Only the minute, second and millisecond components of each span are shown;
                    // for example, 1 h 2 min 3 s reads as 2 min(s) 3 sec(s).
                    drN["PERFVALUE"] = " " + inittime.Minutes.ToString() + " min(s) " + inittime.Seconds.ToString() + " sec(s) " + inittime.Milliseconds.ToString() + " milli(s)";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Total Basic Salary Time: ";
                    drN["PERFVALUE"] = " " + caltime.Minutes.ToString() + " min(s) " + caltime.Seconds.ToString() + " sec(s) " + caltime.Milliseconds.ToString() + " milli(s)";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Total Cal Pre OT Time: ";
                    drN["PERFVALUE"] = " " + hsCCalc.TOTALCAL_OT.Minutes.ToString() + " min(s) " + hsCCalc.TOTALCAL_OT.Seconds.ToString() + " sec(s) " + hsCCalc.TOTALCAL_OT.Milliseconds.ToString() + " milli(s)";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Total Process OT Time: ";
                    drN["PERFVALUE"] = " " + hsCCalc.TOTALPRO_OT.Minutes.ToString() + " min(s) " + hsCCalc.TOTALPRO_OT.Seconds.ToString() + " sec(s) " + hsCCalc.TOTALPRO_OT.Milliseconds.ToString() + " milli(s)";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Total OT Time: ";
                    drN["PERFVALUE"] = " " + otcaltime.Minutes.ToString() + " min(s) " + otcaltime.Seconds.ToString() + " sec(s) " + otcaltime.Milliseconds.ToString() + " milli(s)";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Total Pay Transaction Time: ";
                    drN["PERFVALUE"] = " " + paytrxtime.Minutes.ToString() + " min(s) " + paytrxtime.Seconds.ToString() + " sec(s) " + paytrxtime.Milliseconds.ToString() + " milli(s)";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Total CPF Time: ";
                    drN["PERFVALUE"] = " " + cpftime.Minutes.ToString() + " min(s) " + cpftime.Seconds.ToString() + " sec(s) " + cpftime.Milliseconds.ToString() + " milli(s)";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Total GRP Time: ";
                    drN["PERFVALUE"] = " " + grptime.Minutes.ToString() + " min(s) " + grptime.Seconds.ToString() + " sec(s) " + grptime.Milliseconds.ToString() + " milli(s)";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Total Allowance Time: ";
                    drN["PERFVALUE"] = " " + alwtime.Minutes.ToString() + " min(s) " + alwtime.Seconds.ToString() + " sec(s) " + alwtime.Milliseconds.ToString() + " milli(s)";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Total Restday Time: ";
                    drN["PERFVALUE"] = " " + reststime.Minutes.ToString() + " min(s) " + reststime.Seconds.ToString() + " sec(s) " + reststime.Milliseconds.ToString() + " milli(s)";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Total Shift Time: ";
                    drN["PERFVALUE"] = " " + shifttime.Minutes.ToString() + " min(s) " + shifttime.Seconds.ToString() + " sec(s) " + shifttime.Milliseconds.ToString() + " milli(s)";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Total Leave Time: ";
                    drN["PERFVALUE"] = " " + leavetime.Minutes.ToString() + " min(s) " + leavetime.Seconds.ToString() + " sec(s) " + leavetime.Milliseconds.ToString() + " milli(s)";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Total Test Time: ";
                    if (icount > 0)
                        drN["PERFVALUE"] = testtime.Minutes.ToString() + " min(s) " + testtime.Seconds.ToString() + " sec(s) " + testtime.Milliseconds.ToString() + " milli(s) ";
                    else
                        drN["PERFVALUE"] = "0 sec(s)";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Number of Employees: ";
                    drN["PERFVALUE"] = icount.ToString() + " record(s) ";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Total Execution Time: ";
                    drN["PERFVALUE"] = " " + executiontime.Hours.ToString() + " hr(s)  "
                                        + executiontime.Minutes.ToString() + " min(s) " + executiontime.Seconds.ToString() + " sec(s)"
                                        + executiontime.Milliseconds.ToString() + " milli(s)";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Unaccounted Time: ";
                    // The total minus nine of the phase totals; for example, 120 s of execution
                    // with phases adding up to 100 s shows 20 sec(s). The test time, clean-up time
                    // and the two OT phase totals are not subtracted.
                    drN["PERFVALUE"] = " " +
                                       (executiontime.TotalSeconds - (inittime.TotalSeconds + caltime.TotalSeconds + otcaltime.TotalSeconds + paytrxtime.TotalSeconds+ cpftime.TotalSeconds + grptime.TotalSeconds + alwtime.TotalSeconds + leavetime.TotalSeconds+reststime.TotalSeconds)).ToString() +
                                       " sec(s) ";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Clean-up Time: ";
                    drN["PERFVALUE"] = " " + cleantime.Minutes.ToString() + "min(s) " + cleantime.Seconds.ToString() + " sec(s) " + cleantime.Milliseconds.ToString() + " milli(s) ";
                    PERFORMANCE.Rows.Add(drN);
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Average Processing Time: ";
                    // Execution seconds divided by the employee count, formatted to two decimals;
                    // for example, 120 s over 40 employees gives 3.00. A count of 0 shows 0 sec(s)
                    // instead.
                    if (icount > 0)
                        drN["PERFVALUE"] = string.Format("{0:n2}", Convert.ToDouble(executiontime.TotalSeconds / icount)) + " sec(s) ";
                    else
                        drN["PERFVALUE"] = "0 sec(s)";
                    PERFORMANCE.Rows.Add(drN);
                    //NUMBER OF ERROR
                    drN = PERFORMANCE.NewRow();
                    drN["PERFTITLE"] = "Error Count: ";
                    drN["PERFVALUE"] = hsCCalc.ERRORCOUNT.ToString();
                    PERFORMANCE.Rows.Add(drN);
                    // Error texts are read from ErrMsg at indexes 1 to ERRORCOUNT, one row for
                    // each.
                    if (hsCCalc.ERRORCOUNT > 0)
                    {
                        int error = 1;
                        for (; error <= hsCCalc.ERRORCOUNT; error++)
                        {
                            drN = PERFORMANCE.NewRow();
                            drN["PERFTITLE"] = "Error #" + error.ToString();
                            drN["PERFVALUE"] = hsCCalc.ErrMsg[error];
                            PERFORMANCE.Rows.Add(drN);
                        }
                    }
                    Session["PERFORMANCE"] = PERFORMANCE;

                    // Points the adapter at the calculation object's connection and transaction,
                    // so the bank-check query below runs on that connection.
                    Run_Obj = (Run_Obj == null) ? new PayrollRunAdapter() : Run_Obj;
                    if (hsCCalc.CONNECTIONS.State != ConnectionState.Open)
                        hsCCalc.CONNECTIONS.Open();
                    ((DbConnect)Run_Obj.DB).dbConn = hsCCalc.CONNECTIONS;
                    ((DbConnect)Run_Obj.DB).dbTrans = hsCCalc.TRANSACTIONS;

                    // ERRORMSG becomes "1" when the bank check finds PROCESS log entries for this
                    // page, and null otherwise. This drives the log lookup in
                    // btnHiddenPostBack_Click.
                    Session["ERRORMSG"] = (Run_Obj.GetMessageLogBankCheck(ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(),
                                                    "PROCESS", "PAYROLLTRANSFER.ASPX") > 0) ? "1" : null;
                    hsCCalc.CONNECTIONS.Close();
                    hsCCalc = null;

                    // Status rows and the number of employees reached, read by the status popup
                    // that Page_Load opens.
                    Session["EMPSTATS"] = dtEmpStatus;
                    Session["EMPSTATSCOUNT"] = i;
                    Run_Obj.CloseDB();
                }
                else
                {
                    // The import check blocked the transfer. The counters are zeroed but PROCESSED
                    // is still set, so the next load reports the run as finished, and the hidden
                    // postback then shows the import log because ERRORMSG is INVALID EMPLOYEE.
                    Session["EMPSTATS"] = null;
                    Session["EMPSTATSCOUNT"] = 0;
                    Session["INOTPROCESSED"] = 0;
                    Session["IPROCESSCOUNT"] = 0;
                    Session["PROCESSED"] = true;
                }
            }

            
            #endregion
        }
        //INDONESIA
        protected void ExecuteEngineIndonesia(ProgressTaskEventArgs e)
        {
            
            // Indonesia engine. It follows the Singapore start-up steps, but has no data
            // validation, audit filter or lock check. It also blocks the run when the table
            // reference holds terminated employees, takes the reconcile list from Session only,
            // and deletes all table reference rows after a run.
            Library lib = new Library();
            iNotProcessed = 0;
            iProcessCount = 0;
            bool _CPF_20_PERCENT = chkTransferCPFMax.Checked; 
            Run_Obj = (Run_Obj == null) ? new PayrollRunAdapter() : Run_Obj;
            Run_Obj.OpenDB();
            iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", ddlPeriod1.SelectedItem.Text.Trim(),
                                                               ddlCycle.SelectedItem.Text.Trim());
            Session["MESSAGELOGIDTRX"] = iMessageLogID;

            DataRow dr;

            DataTable tblProcessStatus = new DataTable();
            tblProcessStatus.Columns.Add("EMP_NO", Type.GetType("System.String"));
            tblProcessStatus.Columns.Add("FIELD", Type.GetType("System.String"));
            tblProcessStatus.Columns.Add("STATUS", Type.GetType("System.String"));
            tblProcessStatus.Columns.Add("MESSAGE", Type.GetType("System.String"));
            DataTable RECONCILE_EMP = null;
            // As in the Singapore run, the reconcile list comes from Session["RECONCILE_EMP"] in
            // E cycles only.
            if (CYCLE == "E" && Session["RECONCILE_EMP"] != null && ((DataTable)Session["RECONCILE_EMP"]).Rows.Count > 0)
                RECONCILE_EMP = (DataTable)Session["RECONCILE_EMP"];

            // One STATUS row per employee reached in either loop.
            dtEmpStatus = new DataTable();
            dtEmpStatus.Columns.Add("STATUS", Type.GetType("System.String"));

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
            if ((DbToken)Session["DbToken"] != null) DBNAME = ((DbToken)Session["DbToken"]).Database;
            else DBNAME = ConfigurationManager.AppSettings["SqlDatabase"].ToString();

            //+++++++++++++++++++++++++++++++++++++++++++++++
            int iIMPORT_COUNT = 0;

            //+++++++++++++++++++++++++++++++++++++++++++++++
            if (Run_Obj == null) Run_Obj = new PayrollRunAdapter();
            _TABLE_REF tableRef = new _TABLE_REF(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);

            Run_Obj.DeleteMessageLog(ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(),
                                                    "IMPORT", "TABLE_REF");
            if (tableRef.LoadNonExistentEmployees())
            {
                DataTable dtEmp = tableRef.GetDataSet.Tables[0];
                iIMPORT_COUNT = dtEmp.Rows.Count;
                //log message
                MESSAGELOG message = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                for (int i = 0; i < dtEmp.Rows.Count; i++)
                {
                    tableRef.EMP_NO = dtEmp.Rows[i]["EMP_NO"].ToString().Trim();

                    message.LogThis("INVALID EMP_NO: " + (!string.IsNullOrEmpty(tableRef.EMP_NO) ? tableRef.EMP_NO.Trim() : "") + " IN TABLE REFERENCE!"
                                                , 0, "PAYROLLTRANSFER.ASPX", ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(), "TABLE_REF", "IMPORT");

                }
                Session["ERRORMSG"] = "INVALID EMPLOYEE";

            }
            //+++++++++++++++++++++++++++++++++++++++++++++++

            if (tableRef != null && tableRef.RowCount > 0) tableRef.ClearDataSet();
            string sPeriod = ddlPeriod1.SelectedItem.Text.Trim();
            DateTime dtPeriod = string.IsNullOrEmpty(sPeriod) || sPeriod.Length < 6
                                                    ? Convert.ToDateTime("01/01/1900")
                                                    : lib.ResetDateTime(sPeriod.Substring(4, 2), "01", sPeriod.Substring(0, 4));
            this.CONNECTIONS = (IDbConnection)Run_Obj.DB.CONNECTIONS;
            this.TRANSACTIONS = (IDbTransaction)Run_Obj.DB.TRANSACTIONS;
            GetEmployee();

            // Terminated employees are looked up as of dtPeriod, which is built from the month,
            // "01" and the year of the period text. Each one is logged, and ERRORMSG is set so the
            // import log is shown.
            if (tableRef.LoadNonActiveEmployees(dtPeriod, ""))
            {
                DataTable dtEmp = tableRef.GetDataSet.Tables[0];
                // The count is set from this query's rows, and any row here blocks the transfer
                // below.
                iIMPORT_COUNT = dtEmp.Rows.Count;
                //log message
                MESSAGELOG message = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                for (int i = 0; i < tableRef.RowCount; i++)
                {
                    tableRef.EMP_NO = dtEmp.Rows[i]["EMP_NO"].ToString().Trim();
                    message.LogThis("EMP_NO: " + (!string.IsNullOrEmpty(tableRef.EMP_NO) ? tableRef.EMP_NO.Trim() : "") + " ALREADY TERMINATED!"
                                                , 0, "PAYROLLTRANSFER.ASPX", ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(), "TABLE_REF", "IMPORT");
                }
                Session["ERRORMSG"] = "INVALID EMPLOYEE";
            }

            tableRef = null;
            if (iIMPORT_COUNT == 0)
            {
                // Configured like the Singapore object, except that it has no
                // encryption-independent run flags beyond those set here. The CPF checkbox value
                // and the app-setting skip flag are passed in the same way.
                INDO_MAIN hsCCalc = new INDO_MAIN(PERIOD, CYCLE, (DbConnect)Run_Obj.DB);
                hsCCalc.TransferByPeriodAndCycle = "1";
                hsCCalc.CPF_20_PERCENT = _CPF_20_PERCENT;
                hsCCalc.CTYPE = "";
                hsCCalc.RELOADBASIC = true;
                hsCCalc.RECALC = false;
                hsCCalc.TRIAL_RUN = false;
                hsCCalc.BATCH_GROUP = BATCH_GROUP;
                hsCCalc.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                hsCCalc.ISENCRYPT = EPayrollSession.IsEncrypt;
                hsCCalc.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;

                bool IsSkipTransactionInProcess;
                if (ConfigurationManager.AppSettings["SkipTransactionInProcess"] != null && ConfigurationManager.AppSettings["SkipTransactionInProcess"] == "1")
                    IsSkipTransactionInProcess = true;
                else
                    IsSkipTransactionInProcess = false;

                hsCCalc.IsSkipTransactionInProcess = IsSkipTransactionInProcess;
                if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
                    hsCCalc.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                else
                    hsCCalc.COUNTRY = "SINGAPORE";
                int i = 0; //count
                int processCount = 1;
                // Main list plus the session reconcile rows. The progress bar Maximum is not set
                // in this method, so it keeps the value Page_Load gave it.
                int iProcessMaxCount = tblEmployee.Rows.Count;
                if (RECONCILE_EMP != null && RECONCILE_EMP.Rows.Count > 0)
                    iProcessMaxCount += RECONCILE_EMP.Rows.Count;

                for (processCount = 1; processCount <= tblEmployee.Rows.Count; processCount++)
                {
                    // Set before every employee, so each transfer reloads basic pay.
                    hsCCalc.RELOADBASIC = true;

                    int iInt = Convert.ToInt32(processCount * pbProcessStatus.Maximum / iProcessMaxCount);
                    // When a transfer fails, the period and cycle are cleared for the current
                    // query and batch in a transaction begun and committed on the calculation
                    // object's connection. The loop then continues with the next employee.
                    if (!hsCCalc.TransferStart(ref iProcessCount, ref iNotProcessed, tblEmployee.Rows[processCount - 1]["EMP_NO"].ToString()))
                    {
                        #region INSERT INTO TABLE REFERENCE
                        if (Run_Obj == null) Run_Obj = new PayrollRunAdapter();
                        ((DbConnect)Run_Obj.DB).dbConn = hsCCalc.CONNECTIONS;
                        ((DbConnect)Run_Obj.DB).dbTrans = ((DbConnect)Run_Obj.DB).dbConn.BeginTransaction();

                        Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY, ((DbConnect)Run_Obj.DB).dbTrans);
                        ((DbConnect)Run_Obj.DB).dbTrans.Commit();
                        #endregion

                    }

                    i++;
                    dr = dtEmpStatus.NewRow();
                    dr["STATUS"] = hsCCalc.sEmpStatus;
                    dtEmpStatus.Rows.Add(dr); // display in the grid as progress performed

                    // The number after @ is the progress value, not the row position; with Maximum
                    // 100 and 50 rows, row 10 shows @20.
                    e.UpdateProgress(iInt, "Processing @" + iInt.ToString() + " : " + hsCCalc.sEmpStatus);
                    sb.Append(hsCCalc.sEmpStatus + "\r\n");


                }

                sb.Append("\r\n");

                // The total written here counts only the main list. Reconcile rows are processed
                // after this text is stored.
                sb.Append("Total [ " + tblEmployee.Rows.Count + " ] process done.!");
                Session["procesingEmp"] = sb.ToString();

                //process transfer in reconcile
                int iReconcileProcessed = hsCCalc.ProcessedEmployees;

                int reconcileCount = 1;
                processCount = tblEmployee.Rows.Count + 1;
                // Runs only when session reconcile rows were added to iProcessMaxCount, so
                // RECONCILE_EMP is non-null in the body, and reconcileCount walks it from row 0.
                for (processCount = tblEmployee.Rows.Count + 1; processCount <= iProcessMaxCount; processCount++)
                {
                    hsCCalc.RELOADBASIC = true;

                    int iInt1 = Convert.ToInt32(processCount * pbProcessStatus.Maximum / iProcessMaxCount);

                    //process transfer for reconcile
                    if (!hsCCalc.TransferStart(ref iProcessCount, ref iNotProcessed, RECONCILE_EMP.Rows[reconcileCount - 1]["EMP_NO"].ToString()))
                    {

                        #region INSERT INTO TABLE REFERENCE
                        if (Run_Obj == null) Run_Obj = new PayrollRunAdapter();
                        ((DbConnect)Run_Obj.DB).dbConn = hsCCalc.CONNECTIONS;
                        ((DbConnect)Run_Obj.DB).dbTrans = ((DbConnect)Run_Obj.DB).dbConn.BeginTransaction();

                        Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY, ((DbConnect)Run_Obj.DB).dbTrans);
                        ((DbConnect)Run_Obj.DB).dbTrans.Commit();
                        #endregion
                    }

                    dr = dtEmpStatus.NewRow();
                    dr["STATUS"] = hsCCalc.sEmpStatus;
                    dtEmpStatus.Rows.Add(dr); // display in the grid as progress performed

                    reconcileCount++;

                    i++;
                    e.UpdateProgress(iInt1, "Processing @" + iInt1.ToString() + " : " + hsCCalc.sEmpStatus);
                }
                // Set before the audit row. The table reference deletion below runs only while
                // this flag is true.
                HttpContext.Current.Session["PROCESSED"] = true;
                //LOG TO AUDIT- TRANSACTION RUN [START]
                if (hsCCalc.CONNECTIONS.State != ConnectionState.Open)
                    hsCCalc.CONNECTIONS.Open();
                
                // A single audit row records the run, with the number of employees reached as
                // NEW_VALUE.
                _AUDIT Audit_Obj = new _AUDIT(hsCCalc.CONNECTIONS, hsCCalc.TRANSACTIONS);
                Audit_Obj.AddNew();
                Audit_Obj.TABLENAME = "P_HTRX";
                Audit_Obj.FIELDNAME = "PROCESS TRANSFER RUN (" + ddlCycle.SelectedItem.Text.Trim() + ")";
                Audit_Obj.OLD_VALUE = " ";
                Audit_Obj.NEW_VALUE = "" + i.ToString() + "";
                Audit_Obj.USERID = HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId : "";
                Audit_Obj.TRANSTAMP = DateTime.Now;
                Audit_Obj.EMP_NO = HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno : "";
                Audit_Obj.OP = "PROCESS";
                Audit_Obj.OP_DESC = "PROCESS TRANSFER RUN";
                Audit_Obj.OTHER_DESC = "PROCESS TRANSFER RUN";
                Audit_Obj.PERIOD = ddlPeriod1.SelectedItem.Text;
                Audit_Obj.CYCLE = ddlCycle.SelectedItem.Text.Trim();
                Audit_Obj.Save();
                Audit_Obj = null;
                //LOG TO AUDIT- TRANSACTION RUN [END]

                //LIBERATE EMS_TABLE_REFERENCE [START]
                if (hsCCalc.CONNECTIONS.State != ConnectionState.Open)
                    hsCCalc.CONNECTIONS.Open();

                // After a run, all table reference rows are deleted. A failure is written to the
                // message log instead of being thrown, so the rest of the method still runs.
                if ((bool)Session["PROCESSED"])
                {
                    try
                    {
                        _TABLE_REF tableRef_Obj = new _TABLE_REF(hsCCalc.CONNECTIONS, hsCCalc.TRANSACTIONS);
                        tableRef_Obj.DeleteAll();
                    }
                    catch (Exception ex)
                    {
                        MESSAGELOG message = new MESSAGELOG(hsCCalc.CONNECTIONS, hsCCalc.TRANSACTIONS);
                        message.LogThis(ex.Message
                                              , 0, "PAYROLLTRANSFER.ASPX", PERIOD, CYCLE, "TABLE_REF", "PROCESS");
                    }
                }
                
                //LIBERATE EMS_TABLE_REFERENCE [END]
                Run_Obj = (Run_Obj == null) ? new PayrollRunAdapter() : Run_Obj;
                if (hsCCalc.CONNECTIONS.State != ConnectionState.Open)
                    hsCCalc.CONNECTIONS.Open();
                ((DbConnect)Run_Obj.DB).dbConn = hsCCalc.CONNECTIONS;
                ((DbConnect)Run_Obj.DB).dbTrans = hsCCalc.TRANSACTIONS;

                // The same bank-check rule as in the Singapore engine sets ERRORMSG to "1" or
                // null.
                Session["ERRORMSG"] = (Run_Obj.GetMessageLogBankCheck(ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(),
                                                "PROCESS", "PAYROLLTRANSFER.ASPX") > 0) ? "1" : null;
                hsCCalc.CONNECTIONS.Close();
                hsCCalc = null;
            }
            else
            {
                // The import checks blocked the transfer, and the same Session values are set as
                // in the Singapore engine's blocked path.
                Session["EMPSTATS"] = null;
                Session["EMPSTATSCOUNT"] = 0;
                Session["INOTPROCESSED"] = 0;
                Session["IPROCESSCOUNT"] = 0;
                Session["PROCESSED"] = true;
            }
        }

        //MALAYSIA
        protected void ExecuteEngineMalaysia(ProgressTaskEventArgs e)
        {
            
            // Malaysia engine. It follows the Indonesia steps with MAL_MAIN, whose properties use
            // different names for the same settings, and it closes the run adapter at the end.
            Library lib = new Library();
            iNotProcessed = 0;
            iProcessCount = 0;
            bool _CPF_20_PERCENT = chkTransferCPFMax.Checked; 
            Run_Obj = (Run_Obj == null) ? new PayrollRunAdapter() : Run_Obj;
            Run_Obj.OpenDB();
            iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", ddlPeriod1.SelectedItem.Text.Trim(),
                                                               ddlCycle.SelectedItem.Text.Trim());
            Session["MESSAGELOGIDTRX"] = iMessageLogID;


            DataRow dr;

            DataTable tblProcessStatus = new DataTable();
            tblProcessStatus.Columns.Add("EMP_NO", Type.GetType("System.String"));
            tblProcessStatus.Columns.Add("FIELD", Type.GetType("System.String"));
            tblProcessStatus.Columns.Add("STATUS", Type.GetType("System.String"));
            tblProcessStatus.Columns.Add("MESSAGE", Type.GetType("System.String"));
            DataTable RECONCILE_EMP = null;
            // The reconcile list comes from Session RECONCILE_EMP in the E cycle only, and only
            // when it has rows.
            if (CYCLE == "E" && Session["RECONCILE_EMP"] != null && ((DataTable)Session["RECONCILE_EMP"]).Rows.Count > 0)
                RECONCILE_EMP = (DataTable)Session["RECONCILE_EMP"];

            dtEmpStatus = new DataTable();
            dtEmpStatus.Columns.Add("STATUS", Type.GetType("System.String"));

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
            if ((DbToken)Session["DbToken"] != null) DBNAME = ((DbToken)Session["DbToken"]).Database;
            else DBNAME = ConfigurationManager.AppSettings["SqlDatabase"].ToString();

            //+++++++++++++++++++++++++++++++++++++++++++++++
            int iIMPORT_COUNT = 0;

            //+++++++++++++++++++++++++++++++++++++++++++++++
            if (Run_Obj == null) Run_Obj = new PayrollRunAdapter();
            _TABLE_REF tableRef = new _TABLE_REF(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);

            Run_Obj.DeleteMessageLog(ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(),
                                                    "IMPORT", "TABLE_REF");
            if (tableRef.LoadNonExistentEmployees())
            {
                DataTable dtEmp = tableRef.GetDataSet.Tables[0];
                iIMPORT_COUNT = dtEmp.Rows.Count;
                //log message
                MESSAGELOG message = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                for (int i = 0; i < dtEmp.Rows.Count; i++)
                {


                    tableRef.EMP_NO = dtEmp.Rows[i]["EMP_NO"].ToString().Trim();

                    message.LogThis("INVALID EMP_NO: " + (!string.IsNullOrEmpty(tableRef.EMP_NO) ? tableRef.EMP_NO.Trim() : "") + " IN TABLE REFERENCE!"
                                                , 0, "PAYROLLTRANSFER.ASPX", ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(), "TABLE_REF", "IMPORT");

                }
                Session["ERRORMSG"] = "INVALID EMPLOYEE";

            }
            //+++++++++++++++++++++++++++++++++++++++++++++++

            if (tableRef != null && tableRef.RowCount > 0) tableRef.ClearDataSet();
            string sPeriod = ddlPeriod1.SelectedItem.Text.Trim();
            DateTime dtPeriod = string.IsNullOrEmpty(sPeriod) || sPeriod.Length < 6
                                                    ? Convert.ToDateTime("01/01/1900")
                                                    : lib.ResetDateTime(sPeriod.Substring(4, 2), "01", sPeriod.Substring(0, 4));
            this.CONNECTIONS = (IDbConnection)Run_Obj.DB.CONNECTIONS;
            this.TRANSACTIONS = (IDbTransaction)Run_Obj.DB.TRANSACTIONS;
            GetEmployee();

            // Terminated employees as of dtPeriod block the transfer and are logged, as in the
            // Indonesia engine.
            if (tableRef.LoadNonActiveEmployees(dtPeriod, ""))
            {
                DataTable dtEmp = tableRef.GetDataSet.Tables[0];
                iIMPORT_COUNT = dtEmp.Rows.Count;
                //log message
                MESSAGELOG message = new MESSAGELOG(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                for (int i = 0; i < tableRef.RowCount; i++)
                {
                    tableRef.EMP_NO = dtEmp.Rows[i]["EMP_NO"].ToString().Trim();
                    message.LogThis("EMP_NO: " + (!string.IsNullOrEmpty(tableRef.EMP_NO) ? tableRef.EMP_NO.Trim() : "") + " ALREADY TERMINATED!"
                                                , 0, "PAYROLLTRANSFER.ASPX", ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(), "TABLE_REF", "IMPORT");
                }
                Session["ERRORMSG"] = "INVALID EMPLOYEE";
            }
            tableRef = null;
            if (iIMPORT_COUNT == 0)
            {
                // Built on the adapter's connection. cType, ReloadBasic and ReCalc here hold the
                // same settings that the other engines set through upper-case names.
                MAL_MAIN hsCCalc = new MAL_MAIN(PERIOD, CYCLE, (DbConnect)Run_Obj.DB);
                hsCCalc.TransferByPeriodAndCycle = "1";
                hsCCalc.CPF_20_PERCENT = _CPF_20_PERCENT;
                hsCCalc.cType = "";
                hsCCalc.ReloadBasic = true;
                hsCCalc.ReCalc = false;
                hsCCalc.TRIAL_RUN = false;
                hsCCalc.BATCH_GROUP = BATCH_GROUP;
                hsCCalc.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
                if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
                    hsCCalc.Country = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
                else
                    hsCCalc.Country = "SINGAPORE";

                int i = 0; //count
                int processCount = 1;
                int iProcessMaxCount = tblEmployee.Rows.Count;
                if (RECONCILE_EMP != null && RECONCILE_EMP.Rows.Count > 0)
                    iProcessMaxCount += RECONCILE_EMP.Rows.Count;

                for (processCount = 1; processCount <= tblEmployee.Rows.Count; processCount++)
                {

                    hsCCalc.ReloadBasic = true;

                    // Progress value scaled to the bar with integer arithmetic, as in the other
                    // engines.
                    int iInt = Convert.ToInt32(processCount * pbProcessStatus.Maximum / iProcessMaxCount);
                    // On failure, the period and cycle are cleared in their own committed
                    // transaction, and the loop continues.
                    if (!hsCCalc.TransferStart(ref iProcessCount, ref iNotProcessed, tblEmployee.Rows[processCount - 1]["EMP_NO"].ToString()))
                    {
                        #region INSERT INTO TABLE REFERENCE
                        if (Run_Obj == null) Run_Obj = new PayrollRunAdapter();
                        ((DbConnect)Run_Obj.DB).dbConn = hsCCalc.CONNECTIONS;
                        ((DbConnect)Run_Obj.DB).dbTrans = ((DbConnect)Run_Obj.DB).dbConn.BeginTransaction();

                        Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY, ((DbConnect)Run_Obj.DB).dbTrans);
                        ((DbConnect)Run_Obj.DB).dbTrans.Commit();


                        #endregion
                    }
                    i++;
                    dr = dtEmpStatus.NewRow();
                    dr["STATUS"] = hsCCalc.sEmpStatus;
                    dtEmpStatus.Rows.Add(dr); // display in the grid as progress performed

                    e.UpdateProgress(iInt, "Processing @" + iInt.ToString() + " : " + hsCCalc.sEmpStatus);
                    // Each status is followed by a blank line in the log text.
                    sb.Append(hsCCalc.sEmpStatus + "\r\n\r\n");
                }
                sb.Append("\r\n");

                sb.Append("Total [ " + tblEmployee.Rows.Count + " ] process done.!");
                Session["procesingEmp"] = sb.ToString();

                //process transfer in reconcile
                int iReconcileProcessed = hsCCalc.ProcessedEmployees;

                int reconcileCount = 1;
                processCount = tblEmployee.Rows.Count + 1;
                // Reconcile rows continue the numbering after the main list. The body runs only
                // when session reconcile rows exist.
                for (processCount = tblEmployee.Rows.Count + 1; processCount <= iProcessMaxCount; processCount++)
                {
                    hsCCalc.ReloadBasic = true;

                    int iInt1 = Convert.ToInt32(processCount * pbProcessStatus.Maximum / iProcessMaxCount);

                    //process transfer for reconcile
                    if (!hsCCalc.TransferStart(ref iProcessCount, ref iNotProcessed, RECONCILE_EMP.Rows[reconcileCount - 1]["EMP_NO"].ToString()))
                    {
                        #region INSERT INTO TABLE REFERENCE
                        if (Run_Obj == null) Run_Obj = new PayrollRunAdapter();
                        ((DbConnect)Run_Obj.DB).dbConn = hsCCalc.CONNECTIONS;
                        ((DbConnect)Run_Obj.DB).dbTrans = ((DbConnect)Run_Obj.DB).dbConn.BeginTransaction();

                        Run_Obj.ExecuteClearPeriodCyle(PERIOD, CYCLE, ((EPayrollToken)Session["EPayrollToken"]).Country, BATCH_GROUP, XQUERY + UQUERY + BQUERY, ((DbConnect)Run_Obj.DB).dbTrans);
                        ((DbConnect)Run_Obj.DB).dbTrans.Commit();
                        #endregion
                    }

                    dr = dtEmpStatus.NewRow();
                    dr["STATUS"] = hsCCalc.sEmpStatus;
                    dtEmpStatus.Rows.Add(dr); // display in the grid as progress performed

                    reconcileCount++;

                    i++;
                    e.UpdateProgress(iInt1, "Processing @" + iInt1.ToString() + " : " + hsCCalc.sEmpStatus);
                }

                HttpContext.Current.Session["PROCESSED"] = true;


                //LOG TO AUDIT- TRANSACTION RUN [START]
                if (hsCCalc.CONNECTIONS.State != ConnectionState.Open)
                    hsCCalc.CONNECTIONS.Open();

                _AUDIT Audit_Obj = new _AUDIT(hsCCalc.CONNECTIONS, hsCCalc.TRANSACTIONS);
                Audit_Obj.AddNew();
                Audit_Obj.TABLENAME = "P_HTRX";
                Audit_Obj.FIELDNAME = "PROCESS TRANSFER RUN (" + ddlCycle.SelectedItem.Text.Trim() + ")";
                Audit_Obj.OLD_VALUE = " ";
                Audit_Obj.NEW_VALUE = "" + i.ToString() + "";
                Audit_Obj.USERID = HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId : "";
                Audit_Obj.TRANSTAMP = DateTime.Now;
                Audit_Obj.EMP_NO = HttpContext.Current.Session["EPayrollToken"] != null && !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno : "";
                Audit_Obj.OP = "PROCESS";
                Audit_Obj.OP_DESC = "PROCESS TRANSFER RUN";
                Audit_Obj.OTHER_DESC = "PROCESS TRANSFER RUN";
                Audit_Obj.PERIOD = ddlPeriod1.SelectedItem.Text;
                Audit_Obj.CYCLE = ddlCycle.SelectedItem.Text.Trim();
                Audit_Obj.Save();
                Audit_Obj = null;
                //LOG TO AUDIT- TRANSACTION RUN [END]

                //LIBERATE EMS_TABLE_REFERENCE [START]
                if (hsCCalc.CONNECTIONS.State != ConnectionState.Open)
                    hsCCalc.CONNECTIONS.Open();
                
                // Deletes all table reference rows after a run, and logs a failure instead of
                // throwing it.
                if ((bool)Session["PROCESSED"])
                {
                    try
                    {
                        _TABLE_REF tableRef_Obj = new _TABLE_REF(hsCCalc.CONNECTIONS, hsCCalc.TRANSACTIONS);
                        tableRef_Obj.DeleteAll();
                    }
                    catch (Exception ex)
                    {
                        MESSAGELOG message = new MESSAGELOG(hsCCalc.CONNECTIONS, hsCCalc.TRANSACTIONS);
                        message.LogThis(ex.Message
                                              , 0, "PAYROLLTRANSFER.ASPX", PERIOD, CYCLE, "TABLE_REF", "PROCESS");
                    }
                }
                //LIBERATE EMS_TABLE_REFERENCE [END]

                Run_Obj = (Run_Obj == null) ? new PayrollRunAdapter() : Run_Obj;
                if (hsCCalc.CONNECTIONS.State != ConnectionState.Open)
                    hsCCalc.CONNECTIONS.Open();
                ((DbConnect)Run_Obj.DB).dbConn = hsCCalc.CONNECTIONS;
                ((DbConnect)Run_Obj.DB).dbTrans = hsCCalc.TRANSACTIONS;

                Session["ERRORMSG"] = (Run_Obj.GetMessageLogBankCheck(ddlPeriod1.SelectedItem.Text, ddlCycle.SelectedItem.Text.Trim(),
                                                "PROCESS", "PAYROLLTRANSFER.ASPX") > 0) ? "1" : null;
                hsCCalc.CONNECTIONS.Close();
                
                // Unlike the Indonesia engine, this closes the run adapter before releasing the
                // calculation object.
                Run_Obj.CloseDB();
                hsCCalc = null;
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

        /// <summary>
        /// Runs on the postback that follows a run. It loads the message log for the period and
        /// cycle into the error grid, shows the processing text and reloads the employee lists.
        /// Session PROCESSED is reset here, which re-enables the buttons on the next load.
        /// </summary>
        protected void btnHiddenPostBack_Click(object sender, EventArgs e)
        {
            Run_Obj = (Run_Obj == null) ? new PayrollRunAdapter() : Run_Obj;
            Run_Obj.OpenDB();
            CONNECTIONS = Run_Obj.DB.CONNECTIONS;
            TRANSACTIONS = Run_Obj.DB.TRANSACTIONS;
            PERIOD = ddlPeriod1.SelectedValue;
            CYCLE = ddlCycle.SelectedValue;
            BATCH_GROUP = ddlBatchGroup.SelectedValue;

            // The exported log and its count are cleared first, so the PDF button only exports
            // what this postback finds.
            Session["errorDT"] = null;
            Session["errorCount"] = null;

            if (Session["PROCESSED"] != null && (bool)Session["PROCESSED"])
            {
                Session["PROCESSED"] = false;
                DataTable dt = null;
                int iErrorCount = 0;
                object objMessageLogId = Session["MESSAGELOGIDTRX"];
                // Uses the log ID saved when the run started. Without one, it takes the current
                // last ID, which makes the comparison below depend on ERRORMSG alone.
                if (Session["MESSAGELOGIDTRX"] != null && !string.IsNullOrEmpty(Session["MESSAGELOGIDTRX"].ToString()))
                    iMessageLogID = Session["MESSAGELOGIDTRX"] != null && !string.IsNullOrEmpty(Session["MESSAGELOGIDTRX"].ToString()) ? Convert.ToInt32(Session["MESSAGELOGIDTRX"].ToString()) : 0;

                else iMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
                iNewMessageLogID = Run_Obj.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
                // The log is loaded only when the latest ID has moved past the start ID or
                // ERRORMSG is set; for example, a start ID of 120 and a current ID of 125 mean the
                // run logged entries.
                if ((iNewMessageLogID > iMessageLogID || Session["ERRORMSG"] != null) && Page.IsPostBack)
                {
                    // INVALID EMPLOYEE comes from the import checks. In that case the IMPORT log
                    // for the table reference is shown and the user is told the transfer was
                    // aborted.
                    if (Session["ERRORMSG"] != null && !string.IsNullOrEmpty(Session["ERRORMSG"].ToString()) && Session["ERRORMSG"].ToString().Trim().ToUpper() == "INVALID EMPLOYEE")
                    {
                        dt = Run_Obj.GetMessageLog(PERIOD, CYCLE, "IMPORT", "TABLE_REF");
                        iErrorCount = Run_Obj.GetMessageLogCount(PERIOD, CYCLE, "IMPORT", "TABLE_REF");

                        MsgBox.MsgPrompt(this.Page, "Error(s) found, process transfer aborted!");
                    }
                    else
                    {
                        // Any other case, including the bank-check marker "1", loads the PROCESS
                        // log using the saved start ID.
                        dt = Run_Obj.GetMessageLog(PERIOD, CYCLE, "PROCESS", iMessageLogID, false);
                        iErrorCount = Run_Obj.GetMessageLogCount(PERIOD, CYCLE, "PROCESS", iMessageLogID);
                    }
                    // Only a non-empty log is bound and kept in Session, and only then is the PDF
                    // export enabled.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        gvErrorLog.DataSource = dt;
                        gvErrorLog.DataBind();
                        Session["errorDT"] = dt;
                        Session["errorCount"] = iErrorCount;
                        btnExportToPDF.Enabled = true;
                    }
                }
                //result display
                if (Session["procesingEmp"] != null)
                {
                    // The text stored by the engine after processing is shown once and then
                    // cleared from Session.
                    txtStatus.Text = (string)Session["procesingEmp"];
                }

                Session["procesingEmp"] = null;

            }

            // Reloads the lists with the dropdown values, so the counts and the process button
            // state reflect the run just finished.
            GetEmployee();
            Run_Obj.CloseDB();
            Run_Obj = null;
        }


        /// <summary>
        /// Fills the error report template with the log table and count from Session, which
        /// btnHiddenPostBack_Click stored. btnExportToPDF_Click checks both keys before calling it,
        /// since the cast of errorCount fails on null.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateReport()
        {
            XlsFile xls = new XlsFile(true);
            string templateName = "Reports/ErrorReport.xls";

            DataSet ds = new DataSet();

            DataTable dt = (DataTable)Session["errorDT"];
            DataTable dtReport = (DataTable)Session["errorDT"];

            int iErrorCount = (int)Session["errorCount"];

            //COMPANY
            string user = "EXAMPLE CORPORATION ";
            // The company text falls back from COMPANYNAME to COMPANYCODE to a fixed default
            // string.
            string sCodeName = Session["COMPANYCODE"] != null ? (string)Session["COMPANYCODE"] : user;
            string sCoyCode = Session["COMPANYNAME"] != null ? (string)Session["COMPANYNAME"] : sCodeName;


            // The table name must match the name the template's ranges refer to.
            dt.TableName = "dtErrorLog";

            ds.Tables.Add(dt);
            ds.AcceptChanges();

            if (!string.IsNullOrEmpty(templateName))
            {
                xls.Open(MapPath(templateName));
                using (FlexCelReport Result_Report = new FlexCelReport())
                {
                    if (ds != null)
                    {
                        Result_Report.AddTable(ds);
                        Result_Report.SetValue("CompanyName", sCoyCode);
                        Result_Report.SetValue("UserID", EPayrollSession.sUserId);
                        Result_Report.SetValue("ErrorCount", iErrorCount);
                        Result_Report.SetValue("Period", (PERIOD + "/" + CYCLE));
                        Result_Report.Run(xls);


                        // The Session table is removed from the local DataSet after the report
                        // runs. A DataTable can belong to only one DataSet, and leaving it
                        // attached would make a later export fail when it adds the same table
                        // again.
                        ds.Tables.Remove(dt);

                        return xls;
                    }
                    else return null;
                }
            }
            else
            {
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
        }

        /// <summary>
        /// Exports the error report as a PDF download. It returns without output when either
        /// Session key is missing.
        /// </summary>
        protected void btnExportToPDF_Click(object sender, EventArgs e)
        {
            if (Session["errorDT"] == null)
                return;
            if (Session["errorCount"] == null)
                return;

            FlexCel.Core.ExcelFile xlsFile = CreateReport();
            if (xlsFile != null)
            {


                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                {
                    FlexCel.Core.TPaperSize paperSize; //Paper Size
                    // Landscape A4, with standard fonts replaced, and only the first sheet is
                    // exported.
                    paperSize = FlexCel.Core.TPaperSize.A4_rotated;
                    using (FlexCelPdfExport pdfExport = new FlexCelPdfExport())
                    {
                        pdfExport.PageSize = new FlexCel.Core.TPaperDimensions(paperSize);
                        pdfExport.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceStandardFonts;
                        xlsFile.ActiveSheet = 1;
                        pdfExport.Workbook = xlsFile;
                        pdfExport.BeginExport(memoryStream);
                        pdfExport.ExportSheet();
                        pdfExport.EndExport();
                        // The stream is rewound after export so that its full length and contents
                        // go into the response.
                        memoryStream.Position = 0;
                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + "TransferPayrollErrorReport.pdf");
                        Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                        Response.ContentType = "application/pdf";
                        Response.BinaryWrite(memoryStream.ToArray());
                        Response.Flush();
                        // Response.End stops the request after the file is sent, so no page markup
                        // follows the PDF.
                        Response.End();
                    }
                }
            }

        }

        //COMPANY NAME
        protected string GetCompanyName()
        {
            // Looks up the company name by the token's upper-cased company code through the
            // company service, using this page's access token.
            Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient client = new Lorrerex.eSolution.ePayroll.CompanyService.CompanyBALClient();
            Lorrerex.eSolution.ePayroll.BO.Company company = new Lorrerex.eSolution.ePayroll.BO.Company();
            company.Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            return client.LoadNamebyCode(company, GetAccessToken());
        }

        #region CheckSumReport
        /// <summary>
        /// Loads the check-sum detail rows for the current user, period and cycle on the base
        /// page's connection, closes it, and fills the check-sum template. It returns null when
        /// nothing was loaded.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateCheckSumDetails()
        {
            XlsFile xls = new XlsFile(true);
            string templateName = "Reports/CheckSumReports.xls";

            DataSet ds = new DataSet();

            // Uses the base page's OpenDB and DbConn, not the run adapter, and closes them again
            // before the report is built.
            OpenDB();

            CONNECTIONS = DbConn.dbConn;
            TRANSACTIONS = DbConn.dbTrans;
            PERIOD = ddlPeriod1.SelectedValue;
            CYCLE = ddlCycle.SelectedValue;

            this.tableRef = new _TABLE_REF(CONNECTIONS, TRANSACTIONS);

            tableRef.ClearDataSet();

            bool flag = tableRef.GetCheckSumDetailsByUserIDAndPeriodAndCycle(EPayrollSession.sUserId, PERIOD, CYCLE);

            if (flag)
            {
                ds = tableRef.GetDataSet;

                // The table is renamed to match the name the template uses for its detail rows.
                ds.Tables[0].TableName = "CheckSumDetail_Tbl";
            }

            tableRef = null;
            CloseDB();            

            // When the query fails, the DataSet has no tables and null is returned, so the caller
            // shows its record-not-found message.
            if (ds.Tables.Count == 0)
                return null;


            if (!string.IsNullOrEmpty(templateName))
            {
                xls.Open(MapPath(templateName));
                using (FlexCelReport Result_Report = new FlexCelReport())
                {
                    if (ds != null)
                    {
                        Result_Report.AddTable(ds);
                        Result_Report.SetValue("CompanyName", GetCompanyName());
                        Result_Report.SetValue("UserID", EPayrollSession.sUserId);
                        Result_Report.SetValue("Period", (ddlPeriod1.SelectedValue + "/" + ddlCycle.SelectedValue));
                        Result_Report.SetValue("dt_Date", DateTime.Now.ToLongDateString());
                        Result_Report.Run(xls);

                        ds.Clear();

                        return xls;
                    }
                    else return null;
                }
            }
            else
            {
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
        }

        /// <summary>
        /// Fills the employee count label and the check-sum grid for the current user and the
        /// selected period and cycle, running both queries on one tableRef instance.
        /// </summary>
        protected void btnCheckSum_Click(object sender, EventArgs e)
        {
            
            OpenDB();

            CONNECTIONS = DbConn.dbConn;
            TRANSACTIONS = DbConn.dbTrans;
            PERIOD = ddlPeriod1.SelectedValue;
            CYCLE = ddlCycle.SelectedValue;

            this.tableRef = new _TABLE_REF(CONNECTIONS, TRANSACTIONS);

            tableRef.ClearDataSet();

            DataSet ds = new DataSet();

            bool flag = false;
            
            lbPeriod.Text = PERIOD;
                        
            flag = tableRef.GetEmpCoutInTableRefByUserIDAndPeriodCycle(EPayrollSession.sUserId, PERIOD, CYCLE);

            if (flag)
            {
                if (tableRef.RowCount > 0)
                {
                    // The count query returns one row, and its EMPCOUNT column is shown as the
                    // total.
                    lblTotalEmployeeCount.Text = tableRef.GetDataSet.Tables[0].Rows[0]["EMPCOUNT"].ToString();
                }
                else
                {
                    lblTotalEmployeeCount.Text = "";
                }                               
            }

            // Clears the first result set so that the check-sum query below fills a fresh one on
            // the same instance.
            tableRef.ClearDataSet();

            flag = tableRef.GetCheckSumByUserIDAndPeriodCycle(EPayrollSession.sUserId, PERIOD, CYCLE);

            if (flag)
            {
                gvCheckSum.DataSource = tableRef.GetDataSet.Tables[0];
                gvCheckSum.DataBind();                
            }

            tableRef = null;
            CloseDB();
            
        }

        /// <summary>
        /// Sends the check-sum details as an xlsx download, or shows a warning when no details were
        /// found.
        /// </summary>
        protected void btnExportToExcelCheckSum_Click(object sender, EventArgs e)
        {
            FlexCel.Core.ExcelFile xlsFile = CreateCheckSumDetails();
            if (xlsFile != null)
            {
                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                {
                    // Rows are auto-fitted across the workbook before saving.
                    xlsFile.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                    xlsFile.Save(memoryStream, FlexCel.Core.TFileFormats.Xlsx);
                    memoryStream.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + "CheckSumDetails" + ".xlsx");
                    Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(memoryStream.ToArray());

                    // The hidden TokenValue is returned in a fileDownloadToken cookie together
                    // with the file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                    Response.Flush();
                    Response.End();
                }
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning,
                    "Record not found.", false);
            }
        }

        /// <summary>
        /// Empties the check-sum grid without touching the database.
        /// </summary>
        protected void btnExportToClear_Click(object sender, EventArgs e)
        {
            gvCheckSum.DataSource = null;
            gvCheckSum.DataBind();
        }

        #endregion

        #region Audit Pending Report

        /// <summary>
        /// Builds the audit report from the table of employees held back by audit. Page_Load stores
        /// the result in Session for the report page it opens.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateReportInvalidAudit(DataTable dt)
        {
            XlsFile xls = new XlsFile(true);
            string templateName = "Reports/AuditInvalidData.xls";

            DataSet ds = new DataSet();            

            // The table is renamed in place to the name the template expects. The caller has
            // already removed it from Session.
            dt.TableName = "dt_audit_pending";

            ds.Tables.Add(dt);
            ds.AcceptChanges();

            if (!string.IsNullOrEmpty(templateName))
            {
                xls.Open(MapPath(templateName));
                using (FlexCelReport Result_Report = new FlexCelReport())
                {
                    if (ds != null)
                    {
                        Result_Report.AddTable(ds);
                        Result_Report.SetValue("CompanyName", GetCompanyName());
                        Result_Report.SetValue("UserID", EPayrollSession.sUserId);
                        // The report's count is the number of held-back employees.
                        Result_Report.SetValue("ErrorCount", dt.Rows.Count);
                        Result_Report.SetValue("Period", (PERIOD + "/" + CYCLE));
                        Result_Report.Run(xls);

                        return xls;
                    }
                    else return null;
                }
            }
            else
            {
                MsgBox.MsgPrompt(this, "Invalid file path for template!");
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the batch group list for the newly selected cycle, keeping DEFAULT first as
        /// Page_Load does, and reloads the employees. Page_Load closed the adapter, so it is
        /// reopened here and closed at the end.
        /// </summary>
        protected void ddlCycle_SelectedIndexChanged(object sender, EventArgs e)
        {
            Run_Obj.OpenDB();
            CONNECTIONS = Run_Obj.DB.CONNECTIONS;
            TRANSACTIONS = Run_Obj.DB.TRANSACTIONS;
            //if temporary table has data
            PERIOD = ddlPeriod1.SelectedValue;
            CYCLE = ddlCycle.SelectedValue;
            // Old items are removed before rebinding, so groups from the previous cycle do not
            // remain in the list.
            ddlBatchGroup.Items.Clear();

            _BATCH batch = new _BATCH(CONNECTIONS, TRANSACTIONS);

            if (batch.LoadByKey(PERIOD, CYCLE))
                tblBatch = batch.GetDataSet.Tables[0];
            else
                tblBatch = batch.GetDataSet.Clone().Tables[0];
            //check default
            bool bDefaultExsit = false;
            int iDefaultIndex = -1;
            if (tblBatch != null)
            {
                for (int i = 0; i < tblBatch.Rows.Count; i++)
                {
                    if (tblBatch.Rows[i]["BATCH_GROUP"].ToString().Trim() == "DEFAULT")
                    {
                        bDefaultExsit = true;
                        iDefaultIndex = i;
                        break;
                    }
                }
            }

            if (bDefaultExsit)
            {
                //MOVE DEFAULT TO TOP
                if (iDefaultIndex > 0)
                {
                    string BATCH_GROUP = tblBatch.Rows[iDefaultIndex]["BATCH_GROUP"].ToString().Trim();
                    string PERIOD = tblBatch.Rows[iDefaultIndex]["PERIOD"].ToString().Trim();
                    string CYCLE = tblBatch.Rows[iDefaultIndex]["CYCLE"].ToString().Trim();

                    DataRow dr = tblBatch.NewRow();
                    dr["BATCH_GROUP"] = BATCH_GROUP;
                    dr["PERIOD"] = PERIOD;
                    dr["CYCLE"] = CYCLE;

                    tblBatch.Rows[iDefaultIndex].Delete();
                    tblBatch.AcceptChanges();

                    tblBatch.Rows.InsertAt(dr, 0);
                    tblBatch.AcceptChanges();
                }
            }
            else
            {
                // add default to top

                DataRow dr = tblBatch.NewRow();
                dr["BATCH_GROUP"] = "DEFAULT";
                dr["CYCLE"] = CYCLE.ToString();
                dr["PERIOD"] = PERIOD.ToString();

                tblBatch.Rows.InsertAt(dr, 0);
                tblBatch.AcceptChanges();

            }

            //Bind dropdown
            ddlBatchGroup.DataSource = tblBatch;
            ddlBatchGroup.DataTextField = "BATCH_GROUP";
            ddlBatchGroup.DataValueField = "BATCH_GROUP";
            ddlBatchGroup.DataBind();
            ddlBatchGroup.SelectedIndex = 0;

            if (ddlBatchGroup != null && ddlBatchGroup.SelectedIndex >= 0)
                BATCH_GROUP = ddlBatchGroup.SelectedValue.ToString().Trim();
            else
                BATCH_GROUP = "DEFAULT";

            // The final value is the untrimmed DEFAULT selection. BQUERY is still null in this
            // request, so GetEmployee fetches the batch condition for the group selected in the
            // dropdown.
            BATCH_GROUP = ddlBatchGroup.SelectedValue;
            GetEmployee();
            Run_Obj.CloseDB();

        }


    }
}
