/*
 * Lets a user view and edit how one employee's net wage for the session's period and cycle is
 * split across bank transaction rows, and then save that split. Page_Load reads connection
 * settings and the currency mode from PayrollRunAdapter and the session token, then shows either
 * the multicurrency grid or the single-currency grid. On first load the employee's rows go into a
 * string-typed DataTable kept in Session["dtBank"], and each later request rebinds the grid from
 * that table. Clicking a row raises RowEditing, which turns on edit mode, and Session["ROWEDIT"]
 * then stops Page_Load from rebinding over the open row. btnSave_Click rebuilds the rows from the
 * grid, settles which row carries the adjust indicator and writes audit entries. It replaces the
 * stored rows only when the rounded total equals the net wage and the hide-wage check is false.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Data.SqlClient;
using System.Data.OleDb;
using System.Drawing;
using System.Globalization;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Report;
using System.Security.Policy;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;

using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_BankTrax : EPayrollBasePage
    {
        private myDBConnect DB;
        /// <summary>
        /// Connection opened by NewConnection. Only the exchange-rate lookup in
        /// gvCodes_SelectedIndexChanged uses it, and EndConnection closes it.
        /// </summary>
        private IDbConnection CONNECTIONS;
        /// <summary>
        /// Stays null unless NewConnection is called with true. The only caller here passes false,
        /// so the rate lookup runs without a transaction.
        /// </summary>
        private IDbTransaction TRANSACTIONS;
        /// <summary>
        /// Recomputed from the session token on every Page_Load before any event handler runs.
        /// Every handler uses it to pick gvBankTRX (multicurrency) or gvBankTRXSingle.
        /// </summary>
        private bool _bMultiCur;

        private DataTable dtBank;
        /// <summary>
        /// Scratch row that RefreshEmployeeBanks reuses for each record before adding it to dtBank.
        /// </summary>
        DataRow drBank;

        
        /// <summary>
        /// Created and discarded many times per request. Page_Load sets it to null at the end, so
        /// event handlers and RowDataBound create a new adapter when they find it null.
        /// </summary>
        PayrollRunAdapter Run_Obj;

        /// <summary>
        /// XQUERY, UQUERY and BQUERY are filled by reference from InitializeData. WQUERY is set
        /// only when HIDEWAGE is "Q" and is passed to GetHideWageEmployees. HIDEWAGE is passed to
        /// every GetHideWageChars call.
        /// </summary>
        private string XQUERY, UQUERY, BQUERY, HIDEWAGE, WQUERY;
        string USERID;
        /// <summary>
        /// Filled on first load only and cached in Session["dtHideWageEmployees"], which the
        /// display and RowDataBound code read back on later postbacks.
        /// </summary>
        System.Data.DataTable _dtHideWageEmployees;
        /// <summary>
        /// InitializeData fills sCYCLE and sPERIOD by reference, but CheckGlobals later overwrites
        /// them with the session values. Period, cycle and employee code therefore always come from
        /// the session.
        /// </summary>
        string sPERIOD, sCYCLE, sEMPCODE;
        /// <summary>
        /// Filled by InitializeData in every Page_Load. NewConnection copies the database, user,
        /// user id and server from here when it opens its own connection.
        /// </summary>
        string _sUser, _sUserId, _sServer, _sDBName, _sCompanyCode, _sCompanyName, _sCountry;
        /// <summary>
        /// Page_Load always sets this to "DEFAULT" before it is passed to InitializeData.
        /// </summary>
        string _BATCH_GROUP;
        /// <summary>
        /// A plain field, not kept in ViewState or session, so it goes back to false on every new
        /// request.
        /// </summary>
        bool _IsEditMode; // for checking if in edit mode

        /// <summary>
        /// Set to true only inside btnCancel_Click for that postback. RefreshGrid and
        /// RefreshDisplay use it to reload the remark even while hiddenEditValue holds "T".
        /// </summary>
        public bool isCancel;

        public bool bMultiCur { get { return _bMultiCur; } set { _bMultiCur = value; } }
        public System.Data.DataTable dtHideWageEmployees { get { return _dtHideWageEmployees; } set { _dtHideWageEmployees = value; } }
        public string sDBName { get { return _sDBName; } set { _sDBName = value; } }
        public string BATCH_GROUP { get { return _BATCH_GROUP; } set { _BATCH_GROUP = value; } }
        public bool bIsEditMode { get { return _IsEditMode; } set { _IsEditMode = value; } }

        /// <summary>
        /// The coloured text box is a legend. RowDataBound paints the bank ID cell of rows whose
        /// MULTI_CURR_FLAG is "-1" with the same ARGB values.
        /// </summary>
        protected void InitializeControls()
        {
            txtMultiIndicator.BackColor = System.Drawing.Color.FromArgb(253, 207, 108);
            lblMultiIndicator.Text = "- Multicurrency Indicator";
        }

        /// <summary>
        /// The order matters. Session tokens are checked, then settings are loaded, then the
        /// first-load or postback refresh runs. Event handlers run after this method, so they see a
        /// grid already rebound from Session["dtBank"], unless a row is in edit.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Run_Obj = new PayrollRunAdapter();
            // All three session tokens must be present, or the user is sent to the timeout page.
            // Response.Redirect ends the response, so nothing below runs in that case.
            if (Session["LoginToken"] == null || Session["DbToken"] == null || Session["EPayrollToken"] == null)
                Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/timeout.html");

            USERID = EPayrollSession.sUserId;

            bool refreshOnly = false;
            // TOTAL_WAGE is reset on every request. RefreshDisplay writes the real sum back only
            // when it runs, and it is skipped while a row is in edit.
            Session["TOTAL_WAGE"] = 0;

            // RowEditing sets ROWEDIT to true, and RowUpdating and btnCancel_Click set it to
            // false. While it is true, postbacks skip the refresh below, so the edit row's text
            // boxes are not rebound over before btnSave_Click reads them.
            if (Session["ROWEDIT"] != null)
                refreshOnly = (bool)Session["ROWEDIT"];

            // we have to rebounce the database to give define! path - BATCH_GROUP LOADED HERE
            Run_Obj.OpenDB();
            BATCH_GROUP = "DEFAULT";
            // A failed initialization only shows a message. The rest of Page_Load still runs with
            // whatever values the reference parameters hold.
            if (!Run_Obj.InitializeData("E", BATCH_GROUP, ref sCYCLE, ref sPERIOD, ref XQUERY, ref UQUERY, ref BQUERY, ref _sCountry, ref _sDBName, ref _sCompanyCode, ref _sCompanyName, ref _sUser, ref _sUserId, ref _sServer))
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Initialize Data Failed: " + Run_Obj.ErrMsg);
            Run_Obj.CloseDB();

            // Multicurrency mode is on only when the token's sMultiCurrency is exactly "MULTI".
            // Any other value, or a missing token, gives single-currency mode.
            if (Session["EPayrollToken"] != null)
                _bMultiCur = ((((EPayrollToken)Session["EPayrollToken"]).sMultiCurrency == "MULTI") ? true : false);
            else
                _bMultiCur = false;

            HIDEWAGE = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;    // Y or Q or N

            // Only "Q" (trimmed and compared in upper case) takes the token's WQUERY. "Y", "N" and
            // anything else pass an empty query to GetHideWageEmployees.
            if (HIDEWAGE != null && HIDEWAGE.ToUpper().Trim() == "Q")
                WQUERY = ((Lorrerex.eSolution.ePayroll.EPayrollToken)Session["EPayrollToken"]).WQUERY;
            else
                WQUERY = "";

            // CheckGlobals must run before the audit entry and the header label, because both use
            // sEMPCODE, sPERIOD and sCYCLE.
            if (!Page.IsPostBack)
            {
                // -1 means no row has been edited yet. RowEditing and btnSave_Click overwrite it,
                // and btnSave_Click reads it back to choose the adjust row.
                this.ViewState["LASTEDITIDX"] = -1;
                CurrencyCheck();
                CheckGlobals();

                // HIDE WAGES RELATED FUNCTIONS - 
                Run_Obj = new PayrollRunAdapter();
                Run_Obj.OpenDB();
                // If the lookup fails, Session["dtHideWageEmployees"] keeps whatever an earlier
                // request stored there, or stays null.
                if (!Run_Obj.GetHideWageEmployees(WQUERY, ref _dtHideWageEmployees))
                    MsgBoxPayroll(this.Page, MessageIcon.Error, "An error occured! Please try again.");
                
                else
                    Session["dtHideWageEmployees"] = _dtHideWageEmployees;

                // The view audit entry uses the adapter's open connection, so it must be written
                // before CloseDB below.
                AUDIT eAudit = new AUDIT(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                eAudit.Generate("BANKTRX", "VIEW BANKTRX", "", "", USERID, DateTime.Now, sEMPCODE, "VIEW", "VIEW OPERATION PERFORMED ON BANKTRX", "BANKTRX", sPERIOD, sCYCLE);
                eAudit = null;
                Run_Obj.CloseDB();

                // The order matters. InitializeGrid creates the schema that RefreshEmployeeBanks
                // fills and stores in session. RefreshCurrency must put the currency list in
                // ViewState before RefreshGrid binds, because each row's RowDataBound binds its
                // nested gvCodes from ViewState["CURRENCY"].
                InitializeGrid();
                InitializeControls();
                RefreshEmployeeBanks();
                RefreshCurrency();
                RefreshGrid();
                RefreshDisplay();

                // CheckGlobals has already set sEMPCODE to at least an empty string, so Trim here
                // does not meet a null.
                lblBnkTransact.Text = " Bank Transaction - Employee: " + sEMPCODE.Trim();
                // Save and Cancel stay disabled until RowEditing puts a row into edit mode.
                _IsEditMode = false;
                btnSave.Enabled = _IsEditMode;
                btnCancel.Enabled = _IsEditMode;
            }
            else
            {
                // Normal postbacks reload period, cycle and employee, then rebind and recompute
                // the totals from the session copy of the rows.
                if (!refreshOnly)
                {
                    CheckGlobals();
                    RefreshGrid();
                    RefreshDisplay();
                }
            }

            // Later handlers in the same request create their own adapter when they find Run_Obj
            // null.
            Run_Obj = null;
        }

        /// <summary>
        /// Each value is cleared to an empty string first, so a missing session key gives "" rather
        /// than a value left from before. Only EMPCODE is trimmed.
        /// </summary>
        protected void CheckGlobals()
        {
            sPERIOD = ""; sCYCLE = "";
            sEMPCODE = "";

            if (Session["PERIOD"] != null) sPERIOD = (string)Session["PERIOD"];
            if (Session["CYCLE"] != null) sCYCLE = (string)Session["CYCLE"];
            if (Session["EMPCODE"] != null) sEMPCODE = ((string)Session["EMPCODE"]).Trim();
        }

        /// <summary>
        /// Shows exactly one header panel and one grid for the current mode. The display style is
        /// set through the indexer when the key already holds a value, and added otherwise.
        /// </summary>
        protected void CurrencyCheck()
        {
            if (_bMultiCur)
            {
                // True when the panel already has a non-empty display style.
                bool mutliPanelStyle = ((pnlHeaderMulti.Style["display"] != null && !string.IsNullOrEmpty(pnlHeaderMulti.Style["display"].ToString())) ? true : false);
                bool singlePanelStyle = ((pnlHeaderSingle.Style["display"] != null && !string.IsNullOrEmpty(pnlHeaderSingle.Style["display"].ToString())) ? true : false);

                if (mutliPanelStyle)
                    pnlHeaderMulti.Style["display"] = "block";
                else
                    pnlHeaderMulti.Style.Add("display", "block");

                if (singlePanelStyle)
                    pnlHeaderSingle.Style["display"] = "none";
                else
                    pnlHeaderSingle.Style.Add("display", "none");

                
                txtMultiIndicator.Visible = true;
                lblMultiIndicator.Visible = true;

                // The source code box appears only in multicurrency mode. Its text is the first
                // key of the exchange-rate lookup in gvCodes_SelectedIndexChanged.
                lblSourceCode.Visible = true;
                txtSourceCode.Visible = true;

                gvBankTRX.Visible = true;
                gvBankTRXSingle.Visible = false;
            }
            else
            {
                bool mutliPanelStyle = ((pnlHeaderMulti.Style["display"] != null && !string.IsNullOrEmpty(pnlHeaderMulti.Style["display"].ToString())) ? true : false);
                bool singlePanelStyle = ((pnlHeaderSingle.Style["display"] != null && !string.IsNullOrEmpty(pnlHeaderSingle.Style["display"].ToString())) ? true : false);

                if (mutliPanelStyle)
                    pnlHeaderMulti.Style["display"] = "none";
                else
                    pnlHeaderMulti.Style.Add("display", "none");

                if (singlePanelStyle)
                    pnlHeaderSingle.Style["display"] = "block";
                else
                    pnlHeaderSingle.Style.Add("display", "block");
                
                txtMultiIndicator.Visible = false;
                lblMultiIndicator.Visible = false;
                
                lblSourceCode.Visible = false;
                txtSourceCode.Visible = false;

                gvBankTRXSingle.Visible = true;
                gvBankTRX.Visible = false;
            }
        }

        /// <summary>
        /// The column names must match the fields read from GetBankTRXData and written by
        /// btnSave_Click. btnSave_Click copies this schema through dtBank.Copy().
        /// </summary>
        protected void InitializeGrid()
        {
            dtBank = new System.Data.DataTable();
            dtBank.Columns.Add("TRXID", System.Type.GetType("System.String"));
            dtBank.Columns.Add("ADJ_INDICATOR", System.Type.GetType("System.String"));
            dtBank.Columns.Add("BANK_ID", System.Type.GetType("System.String"));
            dtBank.Columns.Add("BANK_AC_NO", System.Type.GetType("System.String"));
            dtBank.Columns.Add("FIXED_AMT_INDICATOR", System.Type.GetType("System.String"));
            dtBank.Columns.Add("CURR_CODE", System.Type.GetType("System.String"));
            dtBank.Columns.Add("TRAN_AMT", System.Type.GetType("System.String"));
            dtBank.Columns.Add("EX_RATE", System.Type.GetType("System.String"));
            dtBank.Columns.Add("BANK_AMT", System.Type.GetType("System.String"));
            dtBank.Columns.Add("BANK_NAME", System.Type.GetType("System.String"));
            dtBank.Columns.Add("IS_DEFAULT", System.Type.GetType("System.String"));
            dtBank.Columns.Add("MULTI_CURR_FLAG", System.Type.GetType("System.String"));
            dtBank.Columns.Add("REMARKS", System.Type.GetType("System.String"));
        }

        /// <summary>
        /// Each stored row becomes a display row. Bank ID and account number are HTML-decoded and
        /// trimmed. Amounts are formatted with N2 and the rate with N10, so under a culture with
        /// comma grouping 1234.5 becomes "1,234.50" and 0.25 becomes "0.2500000000".
        /// </summary>
        protected void RefreshEmployeeBanks()
        {
            Run_Obj = new PayrollRunAdapter();
            System.Data.DataTable dt = new System.Data.DataTable();
            Run_Obj.OpenDB();
            
            // GET THE DETAILS FROM Bank_trx
            if (Run_Obj.GetBankTRXData(sPERIOD, sCYCLE, sEMPCODE, ref dt))
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    drBank = dtBank.NewRow();
                    drBank["TRXID"] = dt.Rows[i]["TRXID"].ToString();
                    // Decoding here means the grid receives plain text.
                    drBank["BANK_ID"] = HttpUtility.HtmlDecode(dt.Rows[i]["BANK_ID"].ToString().Trim());
                    drBank["BANK_AC_NO"] = HttpUtility.HtmlDecode(dt.Rows[i]["BANK_AC_NO"].ToString().Trim());
                    drBank["FIXED_AMT_INDICATOR"] = dt.Rows[i]["FIXED_AMT_INDICATOR"].ToString().Trim();
                    drBank["ADJ_INDICATOR"] = dt.Rows[i]["ADJ_INDICATOR"].ToString().Trim();
                    drBank["CURR_CODE"] = dt.Rows[i]["CURR_CODE"].ToString().Trim();
                    drBank["TRAN_AMT"] = string.Format("{0:N2}", Convert.ToDouble(dt.Rows[i]["TRAN_AMT"]));
                    drBank["EX_RATE"] = string.Format("{0:N10}", Convert.ToDouble(dt.Rows[i]["EX_RATE"]));
                    drBank["BANK_AMT"] = string.Format("{0:N2}", Convert.ToDouble(dt.Rows[i]["BANK_AMT"]));

                    // The bank name is looked up per row from the employee, bank ID and account
                    // number held on the new row.
                    drBank["BANK_NAME"] = ((drBank["BANK_ID"] != null && drBank["BANK_AC_NO"] != null) ? Run_Obj.GetBankName(sEMPCODE, drBank["BANK_ID"].ToString(), drBank["BANK_AC_NO"].ToString()) : "");
                    // An empty or missing name is shown as "-->NONE".
                    drBank["BANK_NAME"] = ((!string.IsNullOrEmpty(drBank["BANK_NAME"].ToString())) ? drBank["BANK_NAME"].ToString().Trim() : "-->NONE");

                    drBank["IS_DEFAULT"] = dt.Rows[i]["IS_DEFAULT"].ToString();
                    drBank["MULTI_CURR_FLAG"] = dt.Rows[i]["MULTI_CURR_FLAG"].ToString();
                    drBank["REMARKS"] = dt.Rows[i]["REMARKS"].ToString();

                    dtBank.Rows.Add(drBank);
                }
            }
            // The table is stored in session even when GetBankTRXData returns false. In that case
            // it has the schema but no rows, and the grid binds empty.
            Run_Obj.CloseDB();
            Run_Obj = null;
            GC.Collect();
            Session["dtBank"] = dtBank;
        }

        /// <summary>
        /// Binds the session table to the grid for the current mode. The remark box is then set
        /// from the row whose IS_DEFAULT is "T"; if several rows match, the last one wins.
        /// </summary>
        protected void RefreshGrid()
        {
            GridView gvBTRX = null;

            if (_bMultiCur)
                gvBTRX = gvBankTRX;
            else
                gvBTRX = gvBankTRXSingle;

            // dt is null when the session has no dtBank. The remark loop below checks for that.
            DataTable dt = (DataTable)Session["dtBank"];
            gvBTRX.DataSource = dt;
            gvBTRX.DataBind();
            
            // While hiddenEditValue is "T", the remark keeps whatever the user typed. The one
            // exception is a cancel postback, where it is reloaded from the stored default row.
            if (hiddenEditValue.Value != "T")
            { 
                if (dt != null)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // A row that lacks the columns or values is skipped silently.
                        try
                        {
                            if ((dt.Rows[i]["IS_DEFAULT"]).ToString().Trim() == "T")
                                txtRemark.Text = dt.Rows[i]["REMARKS"].ToString().Trim();
                        }
                        catch { }
                    }
                }
            }else{
                if (isCancel)
                {
                    if (dt != null)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            try
                            {
                                if ((dt.Rows[i]["IS_DEFAULT"]).ToString().Trim() == "T")
                                    txtRemark.Text = dt.Rows[i]["REMARKS"].ToString().Trim();
                            }
                            catch { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The currency list is loaded once on first load and kept in ViewState, so later postbacks
        /// rebind each row's nested gvCodes without querying again.
        /// </summary>
        protected void RefreshCurrency()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // On first load RefreshEmployeeBanks has just set Run_Obj to null, so a new adapter is
            // created here. This method leaves it set for RefreshDisplay to replace.
            if (Run_Obj == null)
                Run_Obj = new PayrollRunAdapter();

            Run_Obj.OpenDB();
            Run_Obj.GetCurrency(ref dt);
            ViewState["CURRENCY"] = dt;
            Run_Obj.CloseDB();
        }

        /// <summary>
        /// Fills the header figures: local currency name, net wage from Session["NETT_WAGE"], and
        /// the sum of TRAN_AMT over rows whose TRXID parses to zero or more. For example, rows
        /// "1,000.00" (TRXID 3) and "250.50" (TRXID 0) give 1250.5. The sum is also stored in
        /// Session["TOTAL_WAGE"].
        /// </summary>
        protected void RefreshDisplay()
        {
            double netWage = 0.0d;
            double localWage = 0.0d;
            string sCurrencyName = "";

            // Read untrimmed from session. The same value is passed to every GetHideWageChars call
            // below.
            string sEmpNo = (string)Session["EMPCODE"];
            System.Data.DataTable dt = (System.Data.DataTable)Session["dtHideWageEmployees"];

            Run_Obj = new PayrollRunAdapter();
            Run_Obj.OpenDB();
            
            if (Session["EMPCODE"] != null)
                sCurrencyName = Run_Obj.GetEmployeeLocalCurrency(sEmpNo);

            // NETT_WAGE must be stored as a boxed double, because the unboxing cast accepts no
            // other type.
            if (Session["NETT_WAGE"] != null)
                netWage = (double)Session["NETT_WAGE"];

            // fixed 29-03-2011 -- getting wrong amount -- changed to session

            if (Session["dtBank"] != null)
            {
                DataTable dtBank = (DataTable)Session["dtBank"];

                for (int i = 0; i < dtBank.Rows.Count; i++)
                {
                    try
                    {
                        // A TRXID that is not an integer, or an amount that cannot be parsed,
                        // throws. The empty catch then leaves that row out of the sum.
                        if (Convert.ToInt32(dtBank.Rows[i]["TRXID"].ToString().Trim()) >= 0)
                        {
                            localWage += Convert.ToDouble(dtBank.Rows[i]["TRAN_AMT"]);
                        }
                    }
                    catch { }
                }
            }

            Session["TOTAL_WAGE"] = localWage;

            // GetHideWageChars takes the hide flag, the hidden-employee table and the employee,
            // and returns the text to display for each figure.
            txtSourceCode.Text = Run_Obj.GetHideWageChars(HIDEWAGE, dt, sEmpNo, string.Format("{0:n2}", sCurrencyName));
            txtNettWages.Text = Run_Obj.GetHideWageChars(HIDEWAGE, dt, sEmpNo, string.Format("{0:n2}", netWage.ToString()));
            txtTotalLocalNett.Text = Run_Obj.GetHideWageChars(HIDEWAGE, dt, sEmpNo, string.Format("{0:n2}", localWage.ToString()));

            
            // Same remark rule as RefreshGrid: reload the default row's remark unless the hidden
            // field holds "T" and this postback is not a cancel.
            if (hiddenEditValue.Value != "T")
            {
                if (Session["dtBank"] != null)
                {
                    DataTable dtBank = (DataTable)Session["dtBank"];

                    for (int i = 0; i < dtBank.Rows.Count; i++)
                    {
                        try
                        {
                            if ((dtBank.Rows[i]["IS_DEFAULT"]).ToString().Trim() == "T")
                                txtRemark.Text = dtBank.Rows[i]["REMARKS"].ToString().Trim();
                        }
                        catch { }
                    }
                }
            }
            else
            {
                if (isCancel)
                {
                    if (Session["dtBank"] != null)
                    {
                        DataTable dtBank = (DataTable)Session["dtBank"];

                        for (int i = 0; i < dtBank.Rows.Count; i++)
                        {
                            try
                            {
                                if ((dtBank.Rows[i]["IS_DEFAULT"]).ToString().Trim() == "T")
                                    txtRemark.Text = dtBank.Rows[i]["REMARKS"].ToString().Trim();
                            }
                            catch { }
                        }
                    }
                }
            }

            Run_Obj.CloseDB();
            Run_Obj = null;
        }

        /// <summary>
        /// Opens a connection from the settings that InitializeData stored, and begins a
        /// transaction only when bWithTrans is true. Every call must be paired with EndConnection.
        /// </summary>
        protected void NewConnection(bool bWithTrans)
        {
            DB = new myDBConnect();

            DB.SDATABASE = _sDBName;
            DB.SUSER = _sUser;
            DB.SUSERID = _sUserId;
            DB.SSERVER = _sServer;
            DB.OpenDB();

            CONNECTIONS = this.DB.ActiveConnection;
            TRANSACTIONS = null;
            ((DbConnect)DB).dbConn = CONNECTIONS;
            ((DbConnect)DB).dbTrans = TRANSACTIONS;

            if (bWithTrans)
            {
                TRANSACTIONS = CONNECTIONS.BeginTransaction();
                ((DbConnect)DB).dbTrans = TRANSACTIONS;
                this.DB.TRANSACTIONS = TRANSACTIONS;
            }
        }

        protected void EndConnection()
        {
            DB.CloseDB();
        }

        // TO CHECK RESTRICTED USER CAN USE THIS FUNCTION
        protected bool RestrictedUser()
        {
            // Update Edit and New Fonction of each page 
            sEMPCODE = (string)Session["EMPCODE"];
            // Only users flagged "Y" are checked. Such a user may not modify the record whose
            // employee number matches their own profile. Everyone else gets true.
            if (EPayrollSession.sIsResUser == "Y")
            {
                // Both the profile number and sEMPCODE are upper-cased, so the match ignores case.
                if (EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == sEMPCODE.ToString().Trim().ToUpper())
                {
                    // Returning false stops btnSave_Click before anything is read or written.
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Modify Record is denied by access control.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Rebuilds every grid row into dtWorking, settles which row carries the adjust indicator,
        /// and audits changes against the stored rows. It replaces the stored rows only if the
        /// rounded total equals the rounded net wage and wages are not hidden. Every rejection
        /// leaves the database rows and Session["dtBank"] as they were.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
                return;

            double tranTotal = 0.00d;
            double totalWages = 0.00d;
            double tranAmt = 0.0d;
            // Defaults to a rate of 1 for rows whose exchange-rate box is empty or not numeric.
            double exRate = 1.00d;
            string sBankID = string.Empty;
            string sAccNo = string.Empty;
            string sRemarks = string.Empty;
            Library lib = new Library();
            bool blnAdjInd = false;

            // Reloaded from session untrimmed. The audit calls and the delete use these values as
            // they are, and only the insert trims the employee code.
            sEMPCODE = (string)Session["EMPCODE"];
            sPERIOD = (string)Session["PERIOD"];
            sCYCLE = (string)Session["CYCLE"];
            GridView gvBTRX = null;

            if (_bMultiCur)
                gvBTRX = gvBankTRX;
            else
                gvBTRX = gvBankTRXSingle;

            if (Run_Obj == null)
                Run_Obj = new PayrollRunAdapter();

            // count adjind count first.
            int adjIndCount = 0;

            // Counts checked adjust boxes and stops at the second one. For example, boxes checked
            // on rows 0 and 2 give a count of 2 at i = 2, and the save is refused with a warning.
            for (int i = 0; i < gvBTRX.Rows.Count; i++)
            {

                GridViewRow gWRow = gvBTRX.Rows[i];
                CheckBox ckBox = (CheckBox)gWRow.FindControl("chkAdjInd2");

                if (ckBox != null)
                {
                    adjIndCount = ((ckBox != null) && (ckBox.Checked) ? adjIndCount += 1 : adjIndCount);
                }

                if (adjIndCount > 1)
                {
                    break;
                }
            }

            if (adjIndCount > 1)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Can't select two adjust indicator! Select only one.");
                return;
            }

            System.Data.DataTable dtWorking = null;
            DataRow myRow;
            
            // Copy and then Clear keep dtBank's column layout with no rows, so dtWorking accepts
            // rows with the same columns.
            if (Session["dtBank"] != null)
            {
                dtWorking = ((System.Data.DataTable)Session["dtBank"]).Copy();
                dtWorking.Rows.Clear();
                dtWorking.AcceptChanges();
            }

            // FIND OUT WHICH ROW IS ALL 0 and SET IT TO 1 LATER
            for (int i = 0; i < gvBTRX.Rows.Count; i++)
            {
                // One working row per grid row, in grid order. Because the grid was bound from
                // dtBank, index i here matches index i of the stored table used by the audit loop
                // below.
                myRow = dtWorking.NewRow();

                if (gvBTRX.Rows[i].Cells[1].Text != null)
                    myRow["BANK_ID"] = gvBTRX.Rows[i].Cells[1].Text.Trim();
                else
                    myRow["BANK_ID"] = "";

                // The account number comes from the txtBANKACCTNO box (HTML-decoded) when the row
                // has one, and from the lblBANKACCTNO label otherwise.
                if (gvBTRX.Rows[i].FindControl("txtBANKACCTNO") != null)
                    myRow["BANK_AC_NO"] = HttpUtility.HtmlDecode(((TextBox)gvBTRX.Rows[i].FindControl("txtBANKACCTNO")).Text.Trim());
                else
                    myRow["BANK_AC_NO"] = ((Label)gvBTRX.Rows[i].FindControl("lblBANKACCTNO")).Text;

                GridViewRow gvBTRXRow = gvBTRX.Rows[i];
                CheckBox chkAdjInd = (CheckBox)gvBTRXRow.FindControl("chkAdjInd2");

                if (chkAdjInd != null)
                    blnAdjInd = chkAdjInd.Checked;
                else
                    blnAdjInd = false;

                // At most one box can be checked at this point, so sBankID and sAccNo identify
                // that single adjust row.
                if (blnAdjInd)
                {
                    myRow["ADJ_INDICATOR"] = "1";
                    sBankID = myRow["BANK_ID"].ToString();
                    sAccNo = myRow["BANK_AC_NO"].ToString();
                }
                else
                    myRow["ADJ_INDICATOR"] = "0";

                // blnAdjInd is reused here to hold the fixed-amount checkbox state.
                CheckBox chkFixed = (CheckBox)gvBTRXRow.FindControl("chkFixed2");

                if (chkFixed != null)
                    blnAdjInd = chkFixed.Checked;
                else
                    blnAdjInd = false;

                if (blnAdjInd)
                    myRow["FIXED_AMT_INDICATOR"] = "1";
                else
                    myRow["FIXED_AMT_INDICATOR"] = "0";

                if (gvBTRX.Rows[i].FindControl("txtCurrency") != null)
                    myRow["CURR_CODE"] = ((TextBox)(gvBTRX.Rows[i].FindControl("txtCurrency"))).Text.Trim();
                else
                    myRow["CURR_CODE"] = "";

                // ADJ_INDICATOR is set again from the adjust checkbox, matching the value set from
                // chkAdjInd2 above; sBankID/sAccNo also come from the adjust checkbox.
                CheckBox chkFixBox = (CheckBox)gvBTRXRow.FindControl("chkFixed2");

                blnAdjInd = (chkAdjInd != null) && chkAdjInd.Checked;
                
                if (blnAdjInd)
                    myRow["ADJ_INDICATOR"] = "1";
                else
                    myRow["ADJ_INDICATOR"] = "0";

                // The amount must be non-empty and pass lib.isNumeric with NumberStyles.Number. It
                // is then reformatted to two decimals, so "1500" is stored as "1,500.00" and
                // tranAmt becomes 1500. Anything else is stored as "0.00".
                if ((gvBTRX.Rows[i].FindControl("txtAMOUNT") != null) && (((TextBox)gvBTRX.Rows[i].FindControl("txtAMOUNT")).Text.Trim() != "") && (lib.isNumeric(((TextBox)gvBTRX.Rows[i].FindControl("txtAMOUNT")).Text.Trim(), NumberStyles.Number)))
                {
                    myRow["TRAN_AMT"] = string.Format("{0:n2}", Convert.ToDouble(((TextBox)gvBTRX.Rows[i].FindControl("txtAMOUNT")).Text.Trim()));
                    tranAmt = Convert.ToDouble(myRow["TRAN_AMT"]);
                }
                else
                {
                    myRow["TRAN_AMT"] = "0.00";
                    tranAmt = 0.0d;
                }

                if (gvBTRX.Rows[i].FindControl("hidDefaultAccount") != null)
                {
                    // If the row has no hidden default field, the cell stays DBNull. Its ToString
                    // is "", so the next check turns it into "F".
                    myRow["IS_DEFAULT"] = ((HtmlInputHidden)gvBTRX.Rows[i].FindControl("hidDefaultAccount")).Value.Trim();
                }
                if (myRow["IS_DEFAULT"].ToString() == "")
                    myRow["IS_DEFAULT"] = "F";

                // A valid rate is stored with ten decimals and read back from that formatted text.
                // An empty or non-numeric rate falls back to "1.00".
                if ((gvBTRX.Rows[i].FindControl("txtEXRATE") != null) && (((TextBox)gvBTRX.Rows[i].FindControl("txtEXRATE")).Text.Trim() != "") && (lib.isNumeric(((TextBox)gvBTRX.Rows[i].FindControl("txtEXRATE")).Text.Trim(), NumberStyles.Number)))
                {
                    myRow["EX_RATE"] = string.Format("{0:N10}", Convert.ToDouble(((TextBox)gvBTRX.Rows[i].FindControl("txtEXRATE")).Text.Trim()));
                    exRate = Convert.ToDouble(myRow["EX_RATE"]);
                }
                else
                {
                    myRow["EX_RATE"] = "1.00";
                    exRate = 1.00;
                }

                // For example, 1500 at a rate of 0.25 gives a bank amount of "375.00".
                myRow["BANK_AMT"] = string.Format("{0:n2}", (exRate * tranAmt));

                // Cell index 8 depends on the grid's column layout in the markup.
                if (gvBTRX.Rows[i].Cells[8] != null)
                    myRow["BANK_NAME"] = Page.Server.HtmlDecode(gvBTRX.Rows[i].Cells[8].Text.Trim());
                else
                    myRow["BANK_NAME"] = "";

                // TRXID and MULTI_CURR_FLAG come from the grid's DataKeys. A TRXID that is not an
                // integer becomes "0".
                if (lib.isNumeric(gvBTRX.DataKeys[i]["TRXID"].ToString().Trim(), NumberStyles.Integer))
                    myRow["TRXID"] = Convert.ToInt32(gvBTRX.DataKeys[i]["TRXID"]);
                else
                    myRow["TRXID"] = "0";


                myRow["MULTI_CURR_FLAG"] = gvBTRX.DataKeys[i]["MULTI_CURR_FLAG"].ToString();
                sRemarks = txtRemark.Text;

                // Only rows whose IS_DEFAULT is "T" get the remark. Other rows leave REMARKS as
                // DBNull, which is saved as an empty string.
                if (Session["dtBank"] != null)
                    if (myRow["IS_DEFAULT"].ToString() == "T")
                        myRow["REMARKS"] = (txtRemark.Text).ToString().Trim();

                dtWorking.Rows.Add(myRow);
            }

            bool isAllOthersNotZero = false;
            int eachAllZeroCount = 0;

            // Counts rows with a non-zero amount, and leaves LASTEDITIDX pointing at the last such
            // row. For example, amounts 0, 800 and 0 give a count of 1 and LASTEDITIDX 1.
            for (int i = 0; i < dtWorking.Rows.Count; i++)
            {
                double tranAm = ((dtWorking.Rows[i]["TRAN_AMT"] != null && !string.IsNullOrEmpty(dtWorking.Rows[i]["TRAN_AMT"].ToString())) ? Convert.ToDouble(dtWorking.Rows[i]["TRAN_AMT"].ToString()) : 0.0);
                eachAllZeroCount = ((tranAm != 0.00) ? ++eachAllZeroCount : eachAllZeroCount);
                // this one is edited value
                this.ViewState["LASTEDITIDX"] = ((tranAm != 0.00) ? i : this.ViewState["LASTEDITIDX"]);
            }

            isAllOthersNotZero = ((eachAllZeroCount>1) ? true : false);

            // ONLY IF YE 1 IS THEIR MEANS THIS IS NEW 
            if (!isAllOthersNotZero)
            {
                // With at most one non-zero row, that row is marked as the adjust row. If every
                // amount is zero, the index left by RowEditing is used instead, and -1 marks
                // nothing.
                int lastEditedValue = ((this.ViewState["LASTEDITIDX"] != null) && (!string.IsNullOrEmpty(this.ViewState["LASTEDITIDX"].ToString())) ? Convert.ToInt32(this.ViewState["LASTEDITIDX"].ToString()) : -1);
                // ADJ_IND ="1"
                if (!(lastEditedValue == -1))
                    dtWorking.Rows[lastEditedValue]["ADJ_INDICATOR"] = "1";
            }
            else
            {
                // With two or more non-zero rows, every adjust flag is cleared, including a
                // checked one. The block below puts the flag back when a box was checked.
                for (int i = 0; i < dtWorking.Rows.Count; i++)
                {
                    DataRow row = dtWorking.Rows[i];

                    if ((row["ADJ_INDICATOR"] != null && (!string.IsNullOrEmpty(row["ADJ_INDICATOR"].ToString())) && ((row["ADJ_INDICATOR"].ToString().Trim() == "1"))))
                        dtWorking.Rows[i]["ADJ_INDICATOR"] = "0";
                }
            }

            // UPDATE ADJ Row BANK ID
            if (!string.IsNullOrEmpty(sBankID)){
                // When an adjust box was checked, rows are matched by BANK_ID alone, ignoring
                // case. Each matching row gets the whole net wage and every other row is zeroed.
                // Net 2000 at a rate of 1 gives TRAN_AMT 2000 (stored as the text "2000") and
                // BANK_AMT "2,000.00".
                double dNetWages = Convert.ToDouble(Session["NETT_WAGE"].ToString());
                double rowExRate = 0.0;
                                    
                for (int i = 0; i < dtWorking.Rows.Count; i++)
                {
                    rowExRate = ((!string.IsNullOrEmpty(dtWorking.Rows[i]["EX_RATE"].ToString())) ? (Convert.ToDouble(dtWorking.Rows[i]["EX_RATE"].ToString())) : 0.0);
                
                    if (dtWorking.Rows[i]["BANK_ID"] != null && (!string.IsNullOrEmpty((dtWorking.Rows[i]["BANK_ID"].ToString()))) && (dtWorking.Rows[i]["BANK_ID"].ToString().Trim().ToUpper()==sBankID.ToUpper().Trim()))
                    {
                        dtWorking.Rows[i]["TRAN_AMT"] = dNetWages;
                        dtWorking.Rows[i]["EX_RATE"] = string.Format("{0:N10}", rowExRate);
                        dtWorking.Rows[i]["BANK_AMT"] = string.Format("{0:n2}", (rowExRate * dNetWages));
                        dtWorking.Rows[i]["ADJ_INDICATOR"] = "1";
                    }
                    else
                    {
                        dtWorking.Rows[i]["TRAN_AMT"] = "0.00";
                        dtWorking.Rows[i]["EX_RATE"] = string.Format("{0:N10}", rowExRate);
                        dtWorking.Rows[i]["BANK_AMT"] = "0.00";
                    }
                }
                dtWorking.AcceptChanges();
            }

            tranTotal = 0.00d;
            // The stored rows from before the edit, compared to dtWorking position by position for
            // the audit entries.
            System.Data.DataTable dtBankSaved = (System.Data.DataTable)Session["dtBank"];
            lib = lib ?? new Library();
            Run_Obj = Run_Obj ?? new PayrollRunAdapter();

            Run_Obj.OpenDB();

            // Audit entries use the adapter's open connection, so they must be written before
            // CloseDB below.
            AUDIT eAudit = new AUDIT(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
            
            for (int i = 0; i < dtWorking.Rows.Count; i++)
            {
                // Only rows whose TRXID is zero or more, and whose amount is numeric, count toward
                // the total that is compared with the net wage.
                if (Convert.ToInt32(dtWorking.Rows[i]["TRXID"].ToString().Trim()) >= 0)
                {
                    if (dtWorking.Rows[i]["TRAN_AMT"] != null && (dtWorking.Rows[i]["TRAN_AMT"].ToString().Trim() != "") && (lib.isNumeric(dtWorking.Rows[i]["TRAN_AMT"].ToString().Trim(), NumberStyles.Number)))
                    tranTotal += Convert.ToDouble(dtWorking.Rows[i]["TRAN_AMT"].ToString().Trim());
                }

                // Only rows whose bank ID is the same in both tables at this index are audited.
                // One entry is written if the upper-cased account number changed, and another if
                // the amount changed, each holding the old and new value.
                if (dtWorking.Rows[i]["BANK_ID"] != null &&  dtBankSaved.Rows[i]["BANK_ID"] != null && (!string.IsNullOrEmpty(dtWorking.Rows[i]["BANK_ID"].ToString())) && (!string.IsNullOrEmpty(dtBankSaved.Rows[i]["BANK_ID"].ToString())) && (dtWorking.Rows[i]["BANK_ID"].ToString().Trim() == dtBankSaved.Rows[i]["BANK_ID"].ToString().Trim()))
                {
                    string sAccBankO = ((dtBankSaved.Rows[i]["BANK_AC_NO"] != null && (!string.IsNullOrEmpty(dtBankSaved.Rows[i]["BANK_AC_NO"].ToString()))) ? dtBankSaved.Rows[i]["BANK_AC_NO"].ToString().Trim().ToUpper() : "");
                    string sAccBankN = ((dtWorking.Rows[i]["BANK_AC_NO"] != null && (!string.IsNullOrEmpty(dtWorking.Rows[i]["BANK_AC_NO"].ToString()))) ? dtWorking.Rows[i]["BANK_AC_NO"].ToString().Trim().ToUpper() : "");

                    double tranAmtO = ((dtBankSaved.Rows[i]["TRAN_AMT"] != null && (!string.IsNullOrEmpty(dtBankSaved.Rows[i]["TRAN_AMT"].ToString())) && (lib.isNumeric(dtBankSaved.Rows[i]["TRAN_AMT"].ToString().Trim(), NumberStyles.Number))) ? Convert.ToDouble(dtBankSaved.Rows[i]["TRAN_AMT"].ToString().Trim()) : 0.00);
                    double tranAmtN = ((dtWorking.Rows[i]["TRAN_AMT"] != null && (!string.IsNullOrEmpty(dtWorking.Rows[i]["TRAN_AMT"].ToString())) && (lib.isNumeric(dtWorking.Rows[i]["TRAN_AMT"].ToString().Trim(), NumberStyles.Number))) ? Convert.ToDouble(dtWorking.Rows[i]["TRAN_AMT"].ToString().Trim()) : 0.00);

                    if (sAccBankO != sAccBankN)
                        eAudit.Generate("BANKTRX", "BANK_AC_NO", sAccBankO, sAccBankN, USERID, DateTime.Now, sEMPCODE, "UPDATE", "UPDATE ON BANKTRX", "BANKTRX", sPERIOD, sCYCLE);

                    if (tranAmtO != tranAmtN)
                        eAudit.Generate("BANKTRX", "AMOUNT", lib.FormatString(tranAmtO, "0.00"), lib.FormatString(tranAmtN, "0.00"), USERID, DateTime.Now, sEMPCODE, "UPDATE", "UPDATE ON BANKTRX", "BANKTRX", sPERIOD, sCYCLE);
                }

            }

            // The audit entries above are already written, even if the save is refused below.
            Run_Obj.CloseDB();
            eAudit = null;

            // Both figures go through lib.FltRound to two places before the exact inequality test.
            tranTotal = lib.FltRound(tranTotal, 2);

            if (Session["NETT_WAGE"] != null)
                totalWages = lib.FltRound((double)Session["NETT_WAGE"], 2);
            else
                totalWages = 0.00;

            System.Data.DataTable hideWages = (System.Data.DataTable)Session["dtHideWageEmployees"];

            // The three-argument GetHideWageChars returns a flag. When it is true the save is
            // refused and the total shown is recomputed from the stored rows.
            if (Run_Obj.GetHideWageChars(HIDEWAGE, hideWages, sEMPCODE))
            {
                lblStatus.Text = "Hide wages enabled, save aborted!";
                txtTotalLocalNett.Text = string.Format("{0:n2}", ComputeLocal());
            }
            else if (tranTotal != totalWages)
            {
                lblStatus.Text = "Local Wages <> Nett Wages, save aborted!";
                txtTotalLocalNett.Text = string.Format("{0:n2}", ComputeLocal());
            }
            else
            {
                // Every stored row for this period, cycle and employee is deleted, then every
                // dtWorking row is inserted. The saved set is therefore exactly the grid's rows.
                // The entering user is the login token's EmpNo, or "" when that is null.
                Run_Obj.OpenDB();
                Run_Obj.DeleteBankTRXData(sPERIOD, sCYCLE, sEMPCODE);
                try
                {
                    for (int i = 0; i < dtWorking.Rows.Count; i++)
                    {
                        // SAVE DATA INTO THE BANKTRX
                        Run_Obj.InsertBankTrxRecord(sPERIOD, sCYCLE, sEMPCODE.Trim(), dtWorking.Rows[i]["BANK_ID"].ToString().Trim(), dtWorking.Rows[i]["BANK_AC_NO"].ToString().Trim(), dtWorking.Rows[i]["CURR_CODE"].ToString().Trim(), Convert.ToDouble(dtWorking.Rows[i]["TRAN_AMT"].ToString()), Convert.ToDouble(dtWorking.Rows[i]["BANK_AMT"].ToString()), Convert.ToDouble(dtWorking.Rows[i]["EX_RATE"].ToString()), ((LoginToken)Page.Session["LoginToken"]).EmpNo != null ? ((LoginToken)Page.Session["LoginToken"]).EmpNo : "", DateTime.Now, dtWorking.Rows[i]["FIXED_AMT_INDICATOR"].ToString(), dtWorking.Rows[i]["BANK_NAME"].ToString(), Convert.ToInt32(dtWorking.Rows[i]["TRXID"].ToString()), dtWorking.Rows[i]["IS_DEFAULT"].ToString(), dtWorking.Rows[i]["ADJ_INDICATOR"].ToString(), dtWorking.Rows[i]["MULTI_CURR_FLAG"].ToString(), dtWorking.Rows[i]["REMARKS"].ToString());
                    }

                    lblStatus.Text = "";
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                }
                catch (Exception xs)
                {
                    // Any insert failure is rethrown as a new Exception holding only the message,
                    // so the session update and rebinding below do not run.
                    throw new Exception(xs.Message);
                }

                // The saved table becomes the new session copy, so later refreshes and the next
                // save's audit compare against it. The grid leaves edit mode and is rebound.
                Session["dtBank"] = dtWorking;
                gvBTRX.EditIndex = -1;
                gvBTRX.DataSource = dtWorking;
                gvBTRX.DataBind();
                gvBTRX.SelectedIndex = -1;

                btnSave.Enabled = false;
                btnCancel.Enabled = false;
                Run_Obj.CloseDB();
            }
        }


        /// <summary>
        /// Goes back to the pay record page. The cycle is URL-encoded and passed as the Page query
        /// value when the session has one.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            if (Page.Session["CYCLE"] != null)
            {
                Response.Redirect("N_ModifyPayrecord.aspx?Page=" + HttpContext.Current.Server.UrlEncode((string)Session["CYCLE"]).Trim());
            }
            else
            {
                Response.Redirect("N_ModifyPayrecord.aspx");
            }
        }

        /// <summary>
        /// The button sits inside a grid row, so its NamingContainer is that row. The row's popup
        /// is shown, and the row becomes the selected and edit row. gvCodes_SelectedIndexChanged
        /// relies on that SelectedIndex to find the text boxes to update.
        /// </summary>
        protected void btnCode_Click(object sender, EventArgs e)
        {
            GridView gvBTRX = null;

            if (_bMultiCur)
                gvBTRX = gvBankTRX;
            else
                gvBTRX = gvBankTRXSingle;

            Button myButton = (Button)sender;
            GridViewRow myGridViewRow = (GridViewRow)myButton.NamingContainer;
            AjaxControlToolkit.ModalPopupExtender MPEE = (AjaxControlToolkit.ModalPopupExtender)gvBTRX.Rows[myGridViewRow.RowIndex].FindControl("MPE");
            MPEE.Show();
            gvBTRX.SelectedIndex = myGridViewRow.RowIndex;
            gvBTRX.EditIndex = myGridViewRow.RowIndex;
        }

        /// <summary>
        /// Leaves edit mode and binds dtBankOld. RowEditing stored the same DataTable reference
        /// there as dtBank, so this shows the rows as last loaded or saved. isCancel lets
        /// RefreshGrid reload the default row's remark.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            isCancel = true;

            GridView gvBTRX = null;

            if (_bMultiCur)
                gvBTRX = gvBankTRX;
            else
                gvBTRX = gvBankTRXSingle;

            gvBTRX.SelectedIndex = -1;
            gvBTRX.EditIndex = -1;
            

            if (Session["dtBankOld"] != null)
                gvBTRX.DataSource = (DataTable)Session["dtBankOld"];
            else
                gvBTRX.DataSource = null;

            gvBTRX.DataBind();

            // Clearing ROWEDIT lets the next postback's Page_Load rebind and refresh the totals
            // again.
            Session["ROWEDIT"] = false;

            btnCancel.Enabled = false;
            btnSave.Enabled = false;

            sEMPCODE = (Session["EMPCODE"] != null) ? Session["EMPCODE"].ToString() : "";
            _IsEditMode = false;
            RefreshGrid();
        }

        /// <summary>
        /// The built-in update is cancelled, and the grid is rebound from Session["dtBank"] outside
        /// edit mode. Values typed in the row are not copied into the table here, so only
        /// btnSave_Click keeps them.
        /// </summary>
        protected void gvBankTRX_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridView gvBTRX = null;

            if (_bMultiCur)
                gvBTRX = gvBankTRX;
            else
                gvBTRX = gvBankTRXSingle;

            //Indicate that we are no longer in edit mode
            Session["ROWEDIT"] = false;
            e.Cancel = true;

            gvBTRX.EditIndex = -1;
            gvBTRX.DataSource = (DataTable)Session["dtBank"];
            gvBTRX.DataBind();
            gvBTRX.SelectedIndex = -1;
            txtTotalLocalNett.Text = string.Format("{0:n2}", ComputeLocal());
            btnCancel.Enabled = false;
            btnSave.Enabled = false;
        }

        /// <summary>
        /// The built-in edit is cancelled and done by hand. The current table is saved as dtBankOld
        /// for Cancel, ROWEDIT is set so Page_Load stops rebinding, the row is opened for edit and
        /// Save and Cancel are enabled.
        /// </summary>
        protected void gvBankTRX_RowEditing(object sender, GridViewEditEventArgs e)
        {
            System.Data.DataTable dt;
            GridView gvBTRX = null;

            if (_bMultiCur)
                gvBTRX = gvBankTRX;
            else
                gvBTRX = gvBankTRXSingle;

            //Indicate that we are now in edit mode
            Session["ROWEDIT"] = true;


            if (Session["dtBank"] != null)
                Session["dtBankOld"] = Session["dtBank"];

            _IsEditMode = true;

            if (Session["dtBank"] != null)
            {
                dt = (System.Data.DataTable)Session["dtBank"];
                // Column index 3 is BANK_AC_NO in the InitializeGrid schema. NewEditIndex is used
                // directly as a table row index, which relies on grid rows matching table rows one
                // to one.
                Session["SELECTEDCODE"] = dt.Rows[e.NewEditIndex][3].ToString();
            }

            e.Cancel = true;
            gvBTRX.EditIndex = e.NewEditIndex;
            gvBTRX.DataSource = (DataTable)Session["dtBank"];
            gvBTRX.DataBind();
            gvBTRX.SelectedIndex = e.NewEditIndex;
            btnCancel.Enabled = true;
            btnSave.Enabled = true;

            // The edited row's index is kept in ViewState so btnSave_Click can fall back to it
            // when every amount is zero.
            this.ViewState["LASTEDITIDX"] = e.NewEditIndex;
        }

        /// <summary>
        /// Handles a pick in a row's nested currency grid. The chosen code is written into the
        /// selected row's currency box, and the rate is looked up by source code, currency and
        /// period. The bank amount is then amount times rate. For example, 1,000 at 0.2500000000
        /// shows "250.00".
        /// </summary>
        protected void gvCodes_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridView gvBTRX = null;

            if (_bMultiCur)
                gvBTRX = gvBankTRX;
            else
                gvBTRX = gvBankTRXSingle;

            // A fixed fallback period is used when the session has none.
            if (Session["PERIOD"] != null)
                sPERIOD = (string)Session["PERIOD"];
            else
                sPERIOD = "200901";

            double dRate, dTranAmt, dBankAmt;


            GridView myGridView = (GridView)sender;
            // SelectedValue is the data key of the clicked row in the nested currency grid.
            string newValue = myGridView.SelectedValue.ToString();

            // Uses the outer grid's SelectedIndex, which btnCode_Click set when the popup opened
            // and which survives the postback through the grid's state.
            TextBox txtCurr = (TextBox)gvBTRX.Rows[gvBTRX.SelectedIndex].FindControl("txtCurrency");
            txtCurr.Text = newValue;

            TextBox txtTran = (TextBox)gvBTRX.Rows[gvBTRX.SelectedIndex].FindControl("txtAMOUNT");
            TextBox txtBank = (TextBox)gvBTRX.Rows[gvBTRX.SelectedIndex].FindControl("txtBANKAMT");
            TextBox txtExRate = (TextBox)gvBTRX.Rows[gvBTRX.SelectedIndex].FindControl("txtEXRATE");

            NewConnection(false);
            _EXRATE myExRate = new _EXRATE(CONNECTIONS, TRANSACTIONS);

            // If no rate matches, the rate is 0, so the bank amount also shows as "0.00".
            if (myExRate.LoadByKey(txtSourceCode.Text.Trim(), txtCurr.Text.Trim(), sPERIOD))
            {
                myExRate.Rewind();
                dRate = myExRate.EX_RATE;
            }
            else
            {
                dRate = 0.00;
            }

            EndConnection();
            txtExRate.Text = string.Format("{0:N10}", dRate);

            // An amount that will not parse, for example one with letters, is treated as 0.
            try
            {
                dTranAmt = Convert.ToDouble(txtTran.Text);
            }
            catch
            {
                dTranAmt = 0.00;
            }
            try
            {
                dBankAmt = dTranAmt * dRate;
            }
            catch
            {
                dBankAmt = 0.00;
            }
            txtBank.Text = string.Format("{0:n2}", dBankAmt);
        }

        protected void gvCodes_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }

        /// <summary>
        /// Runs for each row bound in the multicurrency grid. For data rows it binds the nested
        /// currency list, tints multicurrency rows, passes amounts through the hide-wage text and
        /// sets the boxes read-only when wages are hidden. It then makes rows clickable for edit,
        /// or shows the account box for CHEQ rows while a row is in edit.
        /// </summary>
        protected void gvBankTRX_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            GridViewRow row = e.Row;
            System.Data.DataTable dt = (System.Data.DataTable)Session["dtBank"];
            System.Data.DataTable hideWages = (System.Data.DataTable)Session["dtHideWageEmployees"];

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Every data row needs the currency list that RefreshCurrency stored in ViewState.
                // If that list is missing, the nested grid binds empty.
                GridView gvCurrency = ((GridView)row.FindControl("gvCodes") as GridView);

                gvCurrency.DataSource = (DataTable)ViewState["CURRENCY"];
                gvCurrency.DataBind();

                #region CLICK GRID AND SELECTED SOME VALUE
                // Each row of the nested grid gets hover styling and a click that posts
                // "Select$n", which raises gvCodes_SelectedIndexChanged for that currency.
                for (int i = 0; i < gvCurrency.Rows.Count; i++)
                {
                    if (gvCurrency.Rows[i].RowType == DataControlRowType.DataRow && gvCurrency.EditIndex < 0)
                    {
                        gvCurrency.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                        gvCurrency.Rows[i].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                        gvCurrency.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvCurrency, "Select$" + gvCurrency.Rows[i].RowIndex.ToString());
                    }
                }

                for (int i = 0; i < gvCurrency.Rows.Count; i++)
                {
                    if (gvCurrency.Rows[i].RowType == DataControlRowType.DataRow && gvCurrency.EditIndex < 0)
                    {
                        gvCurrency.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                        gvCurrency.Rows[i].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                        gvCurrency.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvCurrency, "Select$" + gvCurrency.Rows[i].RowIndex.ToString());
                    }
                }

                #endregion

                #region BANK CASH AMOUNT WITH OTHERS LOOK LIKE?

                // Rows with MULTI_CURR_FLAG "-1" get the legend colour on the bank ID cell. The
                // lookup uses the grid row index as the table row index.
                if (dt != null && dt.Rows[e.Row.RowIndex] != null && dt.Rows.Count > 0 && dt.Rows[e.Row.RowIndex]["MULTI_CURR_FLAG"] != null && dt.Rows[e.Row.RowIndex]["MULTI_CURR_FLAG"].ToString().Trim() == "-1") 
                {
                    // Find Multiple Currency Value = -1 update
                    e.Row.Cells[1].BackColor = System.Drawing.Color.FromArgb(253, 207, 108);
                }

                #endregion

                #region HIDE WAGES

                Label lblTran_Amt, lblBank_Amt;
                TextBox txtTran_Amt, txtBank_Amt;

                lblTran_Amt = (Label)e.Row.FindControl("lblAMOUNT");
                lblBank_Amt = (Label)e.Row.FindControl("lblBANKAMT");

                txtTran_Amt = (TextBox)e.Row.FindControl("txtAMOUNT");
                txtBank_Amt = (TextBox)e.Row.FindControl("txtBANKAMT");
                
                // Run_Obj is null after Page_Load, so the first row bound in an event handler
                // creates an adapter here and later rows reuse it.
                if (Run_Obj == null)
                Run_Obj = new PayrollRunAdapter();

                lblTran_Amt.Text = Run_Obj.GetHideWageChars(HIDEWAGE, hideWages, sEMPCODE, string.Format("{0:n2}", lblTran_Amt.Text));
                lblBank_Amt.Text = Run_Obj.GetHideWageChars(HIDEWAGE, hideWages, sEMPCODE, string.Format("{0:n2}", lblBank_Amt.Text));
                txtTran_Amt.Text = Run_Obj.GetHideWageChars(HIDEWAGE, hideWages, sEMPCODE, string.Format("{0:n2}", txtTran_Amt.Text));
                txtBank_Amt.Text = Run_Obj.GetHideWageChars(HIDEWAGE, hideWages, sEMPCODE, string.Format("{0:n2}", txtBank_Amt.Text));

                // When the three-argument check is true, the amount boxes become read-only, so
                // hidden figures cannot be edited.
                if (Run_Obj.GetHideWageChars(HIDEWAGE, hideWages, sEMPCODE))
                {
                    txtTran_Amt.ReadOnly = true;
                    txtBank_Amt.ReadOnly = true;
                }
                else
                {
                    txtTran_Amt.ReadOnly = false;
                    txtBank_Amt.ReadOnly = false;
                }

            }

            #endregion

            #region CLICK GRID AND SELECTED SOME VALUE
            // While no row is in edit, clicking anywhere on a row posts "Edit$n", which raises
            // gvBankTRX_RowEditing for that row.
            if (e.Row.RowType == DataControlRowType.DataRow && gvBankTRX.EditIndex < 0)
            {
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                e.Row.Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvBankTRX, "Edit$" + e.Row.RowIndex.ToString());
            }

            if (e.Row.RowType == DataControlRowType.DataRow && gvBankTRX.EditIndex >= 0)
            {
                // Only rows whose bank ID cell reads exactly "CHEQ" after trimming show an
                // editable account number box. All other rows keep the label.
                if (e.Row.Cells[1] != null && e.Row.Cells[1].Text.Trim() != "" && e.Row.Cells[1].Text.Trim() == "CHEQ")
                {
                    ((Label)e.Row.FindControl("lblBANKACCTNO")).Visible = false;
                    ((TextBox)e.Row.FindControl("txtBANKACCTNO")).Visible = true;
                }
                else
                {
                    ((Label)e.Row.FindControl("lblBANKACCTNO")).Visible = true;
                    ((TextBox)e.Row.FindControl("txtBANKACCTNO")).Visible = false;
                }


            }
        }


            #endregion

        // SINGLE -->Duplicate

        protected void gvBankTRXSingle_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Same per-row handling as gvBankTRX_RowDataBound, for the single-currency grid. It
            // also hides three columns by index on each call, for header and data rows alike.
            GridViewRow row = e.Row;
            System.Data.DataTable dt = (System.Data.DataTable)Session["dtBank"];
            System.Data.DataTable hideWages = (System.Data.DataTable)Session["dtHideWageEmployees"];

            if (gvBankTRXSingle != null)
            {
                // The column indexes depend on the single grid's markup order.
                gvBankTRXSingle.Columns[4].Visible = false;
                gvBankTRXSingle.Columns[6].Visible = false;
                gvBankTRXSingle.Columns[7].Visible = false;
            }
            
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
               

                GridView gvCurrency = ((GridView)row.FindControl("gvCodes") as GridView);

                gvCurrency.DataSource = (DataTable)ViewState["CURRENCY"];
                gvCurrency.DataBind();

                #region CLICK GRID AND SELECTED SOME VALUE
                for (int i = 0; i < gvCurrency.Rows.Count; i++)
                {
                    if (gvCurrency.Rows[i].RowType == DataControlRowType.DataRow && gvCurrency.EditIndex < 0)
                    {
                        gvCurrency.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                        gvCurrency.Rows[i].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                        gvCurrency.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvCurrency, "Select$" + gvCurrency.Rows[i].RowIndex.ToString());
                    }
                }

                for (int i = 0; i < gvCurrency.Rows.Count; i++)
                {
                    if (gvCurrency.Rows[i].RowType == DataControlRowType.DataRow && gvCurrency.EditIndex < 0)
                    {
                        gvCurrency.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                        gvCurrency.Rows[i].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                        gvCurrency.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvCurrency, "Select$" + gvCurrency.Rows[i].RowIndex.ToString());
                    }
                }

                #endregion

                #region BANK CASH AMOUNT WITH OTHERS LOOK LIKE?

                if (dt != null && dt.Rows[e.Row.RowIndex] != null && dt.Rows.Count > 0 && dt.Rows[e.Row.RowIndex]["MULTI_CURR_FLAG"] != null && dt.Rows[e.Row.RowIndex]["MULTI_CURR_FLAG"].ToString().Trim() == "-1")
                {
                    // Find Multiple Currency Value = -1 update
                    e.Row.Cells[1].BackColor = System.Drawing.Color.FromArgb(253, 207, 108);
                }   

                #endregion

                #region HIDE WAGES

                Label lblTran_Amt, lblBank_Amt;
                TextBox txtTran_Amt, txtBank_Amt;

                lblTran_Amt = (Label)e.Row.FindControl("lblAMOUNT");
                lblBank_Amt = (Label)e.Row.FindControl("lblBANKAMT");

                txtTran_Amt = (TextBox)e.Row.FindControl("txtAMOUNT");
                txtBank_Amt = (TextBox)e.Row.FindControl("txtBANKAMT");

                if (Run_Obj == null)
                    Run_Obj = new PayrollRunAdapter();

                lblTran_Amt.Text = Run_Obj.GetHideWageChars(HIDEWAGE, hideWages, sEMPCODE, string.Format("{0:n2}", lblTran_Amt.Text));
                lblBank_Amt.Text = Run_Obj.GetHideWageChars(HIDEWAGE, hideWages, sEMPCODE, string.Format("{0:n2}", lblBank_Amt.Text));
                txtTran_Amt.Text = Run_Obj.GetHideWageChars(HIDEWAGE, hideWages, sEMPCODE, string.Format("{0:n2}", txtTran_Amt.Text));
                txtBank_Amt.Text = Run_Obj.GetHideWageChars(HIDEWAGE, hideWages, sEMPCODE, string.Format("{0:n2}", txtBank_Amt.Text));

                //HIDE

                if (Run_Obj.GetHideWageChars(HIDEWAGE, hideWages, sEMPCODE))
                {
                    txtTran_Amt.ReadOnly = true;
                    txtBank_Amt.ReadOnly = true;
                }
                else
                {
                    txtTran_Amt.ReadOnly = false;
                    txtBank_Amt.ReadOnly = false;
                }

            }

            #endregion

            #region CLICK GRID AND SELECTED SOME VALUE
            // The click-to-edit postback targets gvBankTRXSingle, so RowEditing is raised on the
            // grid that is shown in single-currency mode.
            if (e.Row.RowType == DataControlRowType.DataRow && gvBankTRXSingle.EditIndex < 0)
            {
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                e.Row.Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvBankTRXSingle, "Edit$" + e.Row.RowIndex.ToString());
            }

            if (e.Row.RowType == DataControlRowType.DataRow && gvBankTRXSingle.EditIndex >= 0)
            {
                if (e.Row.Cells[1] != null && e.Row.Cells[1].Text.Trim() != "" && e.Row.Cells[1].Text.Trim() == "CHEQ")
                {
                    ((Label)e.Row.FindControl("lblBANKACCTNO")).Visible = false;
                    ((TextBox)e.Row.FindControl("txtBANKACCTNO")).Visible = true;
                }
                else
                {
                    ((Label)e.Row.FindControl("lblBANKACCTNO")).Visible = true;
                    ((TextBox)e.Row.FindControl("txtBANKACCTNO")).Visible = false;
                }


            }
            #endregion
        
        }


        /// <summary>
        /// Sums TRAN_AMT from the stored session rows, not from the grid. Unlike RefreshDisplay,
        /// which counts TRXID of zero or more, it counts only rows with TRXID above zero. For
        /// example, rows (TRXID 0, "500.00") and (TRXID 4, "1,500.00") give 1500.
        /// </summary>
        protected double ComputeLocal()
        {
            double dRet = 0.0;
            DataTable dt = null; Library lib = new Library();

            if (Session["dtBank"] != null)
            {
                dt = (DataTable)Session["dtBank"];
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (Convert.ToInt32(dt.Rows[i]["TRXID"].ToString().Trim()) > 0)
                {
                    // Amounts that fail lib.isNumeric with NumberStyles.Number are left out of the
                    // sum.
                    if ((lib.isNumeric(dt.Rows[i]["TRAN_AMT"].ToString(), NumberStyles.Number)))
                        dRet += Convert.ToDouble(dt.Rows[i]["TRAN_AMT"]);
                }
            }

            return dRet;
        }

    }
}
