/*
 * Lets a user view and edit how one employee's net wage for the session's period and cycle is
 * split across bank transactions. On first load it reads setup values through PayrollRunAdapter,
 * loads the employee's bank rows into a string-typed DataTable kept in Session["dtBank"], and
 * binds it to one of two grids chosen by the multicurrency setting. Clicking a row posts an Edit
 * command; RowEditing puts a reference to the table in Session["dtBankOld"] and sets
 * Session["ROWEDIT"], and Page_Load reads that flag to stop rebinding while a row is being edited.
 * Save rebuilds the table from the grid, applies the adjustment-indicator rules and writes audit
 * entries. It replaces the stored rows only when wages are not hidden and the transaction amounts
 * total the net wage.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using Microsoft.SqlServer.Server;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class banktrx : EPayrollBasePage
    {
        /// <summary>
        /// Connection wrapper built by NewConnection for the exchange-rate lookup and closed by
        /// EndConnection; it is null until NewConnection runs in the current request.
        /// </summary>
        private myDBConnect DB;
        /// <summary>
        /// Active connection taken from DB by NewConnection and handed to the _EXRATE lookup.
        /// </summary>
        private IDbConnection CONNECTIONS;
        /// <summary>
        /// Stays null unless NewConnection is called with bWithTrans true;
        /// gvCodes_SelectedIndexChanged passes false.
        /// </summary>
        private IDbTransaction TRANSACTIONS;
        /// <summary>
        /// Working table built by InitializeGrid and filled by RefreshEmployeeBanks. Page fields
        /// are recreated on every request, so the copy stored in Session["dtBank"] is what carries
        /// the rows across postbacks.
        /// </summary>
        private DataTable dtBank;
        private DataRow drBank;
        /// <summary>
        /// Page_Load sets this to null at its end, and postback event handlers run after Load, so
        /// each handler creates a new adapter when it finds null.
        /// </summary>
        private PayrollRunAdapter Run_Obj;
        private string XQUERY, UQUERY, BQUERY;
        /// <summary>
        /// Hide-wage mode from the EPayrollToken. The value Q (trimmed, any case) makes Page_Load
        /// take WQUERY from the token, and this value is passed to every GetHideWageChars call.
        /// </summary>
        private string HIDEWAGE;
        /// <summary>
        /// Query text passed to GetHideWageEmployees; empty unless HIDEWAGE is Q.
        /// </summary>
        private string WQUERY;
        /// <summary>
        /// Employee number of the logged-in user, written into every audit entry; empty when the
        /// login token has none.
        /// </summary>
        private string USERID;
        /// <summary>
        /// True only when the token's sMultiCurrency is exactly MULTI; every handler uses it to
        /// pick gvBankTRX over gvBankTRXSingle.
        /// </summary>
        private bool _bMultiCur = false;
        /// <summary>
        /// Employees whose wages are hidden. Loaded once on first load and cached in
        /// Session["dtHideWageEmployees"], because this field does not survive postbacks.
        /// </summary>
        private DataTable _dtHideWageEmployees;

        /// <summary>
        /// Period, cycle and employee code copied from Session by CheckGlobals and several
        /// handlers; CheckGlobals leaves them as empty strings when a key is missing.
        /// </summary>
        private string sPERIOD;
        private string sCYCLE;
        private string sEMPCODE;

        /// <summary>
        /// Connection and company settings filled by InitializeData on every request, so
        /// NewConnection can use them in any postback handler.
        /// </summary>
        private string _sUser;
        private string _sUserId;
        private string _sServer;
        private string _sDBName;
        private string _sCompanyCode;
        private string _sCompanyName;
        private string _sCountry;
        /// <summary>
        /// Batch group passed to InitializeData; Page_Load always sets it to DEFAULT.
        /// </summary>
        private string _BATCH_GROUP;
        /// <summary>
        /// As a page field this lasts only for the current request; between requests the Enabled
        /// state of Save and Cancel carries the edit state.
        /// </summary>
        private bool _IsEditMode;//edit mode validation

        public bool bMultiCur
        {
            get { return _bMultiCur; }
            set { _bMultiCur = value; }
        }

        public DataTable dtHideWageEmployees
        {
            get { return _dtHideWageEmployees; }
            set { _dtHideWageEmployees = value; }
        }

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

        public bool bIsEditMode
        {
            get { return _IsEditMode; }
            set { _IsEditMode = value; }
        }

        /// <summary>
        /// Colors the indicator box with the same color the RowDataBound handlers give to rows
        /// whose MULTI_CURR_FLAG is -1, so the box and its label act as a legend.
        /// </summary>
        protected void InitializeControls()
        {
            txtMultiIndicator.BackColor = System.Drawing.Color.FromArgb(253, 207, 108);
            lblMultiIndicator.Text = "- Multicurrency Indicator";
        }

        /// <summary>
        /// Runs on every request. It checks the session tokens, loads setup values, and resolves
        /// the currency mode and hide-wage query. It then either builds the page on first load, or
        /// on postback rebinds the grid from session unless a row is being edited.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Run_Obj = new PayrollRunAdapter();
            // If any of the three tokens is missing, the user goes to the timeout page;
            // Response.Redirect ends the request, so nothing below runs in that case.
            if ((Session["LoginToken"] == null) || (Session["DbToken"] == null) || (Session["EPayrollToken"] == null))
                Response.Redirect("/" + DataUtil.PathUtil.GetSolutionName() + "/timeout.html");

            USERID = ((Session["LoginToken"] != null) && (!string.IsNullOrEmpty(((LoginToken)Session["LoginToken"]).EmpNo))) ? ((LoginToken)Session["LoginToken"]).EmpNo : "";

            bool bRowEdit = false;
            // Reset on every request; RefreshDisplay writes the freshly computed total back.
            Session["TOTAL_WAGE"] = 0;
            // RowEditing sets this to true, and Cancel and RowUpdating set it to false. While it
            // is true, a postback skips rebinding, because DataBind would recreate the edit row
            // and drop the values the user typed.
            if (Session["ROWEDIT"] != null)
                bRowEdit = (bool)Session["ROWEDIT"];

            Run_Obj.OpenDB();

            BATCH_GROUP = "DEFAULT";
            // InitializeData returns the cycle, period, connection and company values through ref
            // parameters. On failure the page only shows an error and carries on with whatever
            // those fields hold.
            if (!Run_Obj.InitializeData("E", BATCH_GROUP, ref sCYCLE, ref sPERIOD, ref XQUERY, ref UQUERY, ref BQUERY, ref _sCountry, ref _sDBName, ref _sCompanyCode, ref _sCompanyName, ref _sUser, ref _sUserId, ref _sServer))
                MsgBoxPayroll(Page, MessageIcon.Error, "Initialize Data Failed: " + Run_Obj.ErrMsg);

            Run_Obj.CloseDB();

            if (Session["EPayrollToken"] != null)
                _bMultiCur = ((EPayrollToken)Session["EPayrollToken"]).sMultiCurrency == "MULTI" ? true : false;
            else
                _bMultiCur = false;

            // The redirect above ends the request when this token is missing, so the cast here
            // always has a token to read.
            HIDEWAGE = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            if ((HIDEWAGE != null) && (HIDEWAGE.ToUpper().Trim() == "Q"))
                WQUERY = ((EPayrollToken)Session["EPayrollToken"]).WQUERY;
            else
                WQUERY = "";

            if (!Page.IsPostBack)
            {
                // -1 means no row has been chosen. btnSave_Click uses LASTEDITIDX to decide which
                // row gets the adjustment indicator when at most one row has an amount.
                ViewState["LASTEDITIDX"] = -1;
                // Runs before any binding so that only the grid and header for the current mode
                // are visible.
                CurrencyCheck();
                // Fills sPERIOD, sCYCLE and sEMPCODE, which the audit entry, RefreshEmployeeBanks
                // and the title label below all need.
                CheckGlobals();
                // A fresh adapter is needed because the one used above was closed.
                Run_Obj = new PayrollRunAdapter();
                Run_Obj.OpenDB();

                // The hidden-wage list goes into Session so postbacks and the RowDataBound
                // handlers can read it without querying again.
                if (!Run_Obj.GetHideWageEmployees(WQUERY, ref _dtHideWageEmployees))
                    MsgBoxPayroll(Page, MessageIcon.Error, "An error occured! Please try again.");
                else
                    Session["dtHideWageEmployees"] = _dtHideWageEmployees;

                // Records that this employee's bank transactions were viewed, using the adapter's
                // open connection and transaction.
                AUDIT ADT = new AUDIT(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
                ADT.Generate("BANKTRX", "VIEW BANKTRX", "", "", USERID, System.DateTime.Now, sEMPCODE, "VIEW", "VIEW OPERATION PERFORMED ON BANKTRX", "BANKTRX", sPERIOD, sCYCLE);
                ADT = null;

                Run_Obj.CloseDB();
                // The order matters. InitializeGrid creates dtBank before RefreshEmployeeBanks
                // fills it and stores it in Session. RefreshCurrency stores the currency list the
                // row-bound handlers read. Only then does RefreshGrid bind, and RefreshDisplay
                // total from Session.
                InitializeGrid();
                InitializeControls();
                RefreshEmployeeBanks();
                RefreshCurrency();
                RefreshGrid();
                RefreshDisplay();
                // CheckGlobals leaves sEMPCODE as an empty string, not null, when the session has
                // no employee code.
                lblBnkTransact.Text = " Bank Transaction - Employee: " + sEMPCODE.Trim();

                // Save and Cancel stay disabled until gvBankTRX_RowEditing enables them.
                _IsEditMode = false;//Set edit mode = false on form load
                btnSave.Enabled = _IsEditMode;
                btnCancel.Enabled = _IsEditMode;
            }
            else
            {
                // During a row edit the grid is left as posted, so the edited values are still in
                // its controls when btnSave_Click reads them.
                if (!bRowEdit)
                {
                    CheckGlobals();
                    RefreshGrid();
                    RefreshDisplay();
                }
            }
            Run_Obj = null;
        }


        /// <summary>
        /// Clears the three keys and then copies each one that exists in Session; only the employee
        /// code is trimmed.
        /// </summary>
        protected void CheckGlobals()
        {
            sPERIOD = "";
            sCYCLE = "";
            sEMPCODE = "";

            if (Session["PERIOD"] != null)
                sPERIOD = (string)Session["PERIOD"];

            if (Session["CYCLE"] != null)
                sCYCLE = (string)Session["CYCLE"];

            if (Session["EMPCODE"] != null)
                sEMPCODE = ((string)Session["EMPCODE"]).Trim();
        }

        /// <summary>
        /// Shows the header panel, grid and source-currency controls for one mode and hides those
        /// of the other. For each panel, both branches assign the display style if one is already
        /// set, and otherwise add it.
        /// </summary>
        protected void CurrencyCheck()
        {
            if (_bMultiCur)
            {
                #region Multi-currency
                // bMP and bSP are true when the panel already carries a non-empty display style.
                bool bMP = ((pnlHeaderMulti.Style["display"] != null) && (pnlHeaderMulti.Style["display"].ToString() != "")) ? true : false;
                bool bSP = ((pnlHeaderSingle.Style["display"] != null) && (pnlHeaderSingle.Style["display"].ToString() != "")) ? true : false;
                if (bMP)
                    pnlHeaderMulti.Style["display"] = "block";
                else
                    pnlHeaderMulti.Style.Add("display", "block");

                if (bSP)
                    pnlHeaderSingle.Style["display"] = "none";
                else
                    pnlHeaderSingle.Style.Add("display", "none");

                txtMultiIndicator.Visible = true;
                lblMultiIndicator.Visible = true;
                lblSourceCode.Visible = true;
                txtSourceCode.Visible = true;

                // gvBankTRX is the multicurrency grid. Every handler below picks between it and
                // gvBankTRXSingle with the same _bMultiCur test.
                gvBankTRX.Visible = true;
                gvBankTRXSingle.Visible = false;
                #endregion
            }
            else
            {
                #region Single-currency
                bool bMP = ((pnlHeaderMulti.Style["display"] != null) && (pnlHeaderMulti.Style["display"].ToString() != "")) ? true : false;
                bool bSP = ((pnlHeaderSingle.Style["display"] != null) && (pnlHeaderSingle.Style["display"].ToString() != "")) ? true : false;
                if (bMP)
                    pnlHeaderMulti.Style["display"] = "none";
                else
                    pnlHeaderMulti.Style.Add("display", "none");

                if (bSP)
                    pnlHeaderSingle.Style["display"] = "block";
                else
                    pnlHeaderSingle.Style.Add("display", "block");

                txtMultiIndicator.Visible = false;
                lblMultiIndicator.Visible = false;
                lblSourceCode.Visible = false;
                txtSourceCode.Visible = false;

                gvBankTRXSingle.Visible = true;
                gvBankTRX.Visible = false;
                #endregion
            }
        }

        /// <summary>
        /// Defines the working table. Every column is a string, so amounts are held as N2 text and
        /// rates as N5 text, and they are converted back to double wherever totals are computed.
        /// RowEditing reads column index 3, which is BANK_AC_NO, so the column order matters.
        /// </summary>
        protected void InitializeGrid()
        {
            dtBank = new DataTable();
            dtBank.Columns.Add("TRXID", Type.GetType("System.String"));
            dtBank.Columns.Add("ADJ_INDICATOR", Type.GetType("System.String"));
            dtBank.Columns.Add("BANK_ID", Type.GetType("System.String"));
            dtBank.Columns.Add("BANK_AC_NO", Type.GetType("System.String"));
            dtBank.Columns.Add("FIXED_AMT_INDICATOR", Type.GetType("System.String"));
            dtBank.Columns.Add("CURR_CODE", Type.GetType("System.String"));
            dtBank.Columns.Add("TRAN_AMT", Type.GetType("System.String"));
            dtBank.Columns.Add("EX_RATE", Type.GetType("System.String"));
            dtBank.Columns.Add("BANK_AMT", Type.GetType("System.String"));
            dtBank.Columns.Add("BANK_NAME", Type.GetType("System.String"));
            dtBank.Columns.Add("IS_DEFAULT", Type.GetType("System.String"));
            dtBank.Columns.Add("MULTI_CURR_FLAG", Type.GetType("System.String"));
        }


        /// <summary>
        /// Copies the employee's stored rows for the period and cycle into dtBank, looking up each
        /// bank name with a separate GetBankName call on the same open connection. If
        /// GetBankTRXData returns false, dtBank stays empty and that empty table is still stored in
        /// Session.
        /// </summary>
        protected void RefreshEmployeeBanks()
        {
            Run_Obj = new PayrollRunAdapter();
            DataTable dtBankData = new DataTable();

            Run_Obj.OpenDB();
            if (Run_Obj.GetBankTRXData(sPERIOD, sCYCLE, sEMPCODE, ref dtBankData))
            {
                for (int i = 0; i < dtBankData.Rows.Count; i++)
                {
                    drBank = dtBank.NewRow();
                    drBank["TRXID"] = dtBankData.Rows[i]["TRXID"].ToString();
                    // Bank ID and account number are HTML-decoded here, and btnSave_Click decodes
                    // the account number again when it reads it back from the grid.
                    drBank["BANK_ID"] = HttpUtility.HtmlDecode(dtBankData.Rows[i]["BANK_ID"].ToString().Trim());
                    drBank["BANK_AC_NO"] = HttpUtility.HtmlDecode(dtBankData.Rows[i]["BANK_AC_NO"].ToString().Trim());
                    drBank["FIXED_AMT_INDICATOR"] = dtBankData.Rows[i]["FIXED_AMT_INDICATOR"].ToString().Trim();
                    drBank["ADJ_INDICATOR"] = dtBankData.Rows[i]["ADJ_INDICATOR"].ToString().Trim();
                    drBank["CURR_CODE"] = dtBankData.Rows[i]["CURR_CODE"].ToString().Trim();
                    // Example: a TRAN_AMT of 1234.5 becomes 1,234.50 and an EX_RATE of 1.2 becomes
                    // 1.20000 under a culture that groups with commas.
                    drBank["TRAN_AMT"] = String.Format("{0:N2}", Convert.ToDouble(dtBankData.Rows[i]["TRAN_AMT"]));
                    drBank["EX_RATE"] = String.Format("{0:N5}", Convert.ToDouble(dtBankData.Rows[i]["EX_RATE"]));
                    drBank["BANK_AMT"] = String.Format("{0:N2}", Convert.ToDouble(dtBankData.Rows[i]["BANK_AMT"]));
                    drBank["BANK_NAME"] = (drBank["BANK_ID"] != null) && (drBank["BANK_AC_NO"] != null) ? Run_Obj.GetBankName(sEMPCODE, drBank["BANK_ID"].ToString(), drBank["BANK_AC_NO"].ToString()) : "";
                    // An empty bank name from the lookup is shown as the text -->NONE; that text
                    // then travels back into BANK_NAME on save through grid cell 8.
                    drBank["BANK_NAME"] = !String.IsNullOrEmpty(drBank["BANK_NAME"].ToString()) ? drBank["BANK_NAME"].ToString().Trim() : "-->NONE";
                    drBank["IS_DEFAULT"] = dtBankData.Rows[i]["IS_DEFAULT"].ToString();
                    drBank["MULTI_CURR_FLAG"] = dtBankData.Rows[i]["MULTI_CURR_FLAG"].ToString();
                    dtBank.Rows.Add(drBank);
                }
            }
            Run_Obj.CloseDB();
            Run_Obj = null;
            GC.Collect();
            // The single shared copy that RefreshGrid, RefreshDisplay, ComputeLocal, the row
            // handlers and the save audit all read.
            Session["dtBank"] = dtBank;
        }

        /// <summary>
        /// Binds the grid for the current mode to whatever Session["dtBank"] holds. Each bind fires
        /// that grid's RowDataBound handler once per row.
        /// </summary>
        protected void RefreshGrid()
        {
            GridView gv = null;
            if (_bMultiCur)
                gv = gvBankTRX;
            else
                gv = gvBankTRXSingle;

            DataTable dtBank1 = (DataTable)Session["dtBank"];
            gv.DataSource = dtBank1;
            gv.DataBind();
        }

        /// <summary>
        /// Loads the currency list into view state so it survives postbacks. Each data row's
        /// gvCodes picker is bound from it in the RowDataBound handlers. Reuses Run_Obj if one
        /// exists.
        /// </summary>
        protected void RefreshCurrency()
        {
            DataTable dtCurrency = new DataTable();
            if (Run_Obj == null)
                Run_Obj = new PayrollRunAdapter();

            Run_Obj.OpenDB();
            Run_Obj.GetCurrency(ref dtCurrency);
            ViewState["CURRENCY"] = dtCurrency;
            Run_Obj.CloseDB();
        }

        /// <summary>
        /// Fills the header boxes with the employee's local currency, the net wage, and the sum of
        /// TRAN_AMT over rows whose TRXID is zero or above. Each value passes through
        /// GetHideWageChars, together with the hide mode and the hidden-employee list, before it is
        /// shown.
        /// </summary>
        protected void RefreshDisplay()
        {
            double dNettLocal = 0;
            double dLocalWages = 0;
            string sLocalCurrency = "";
            string sEmployeeCode = (string)Session["EMPCODE"];
            DataTable dt = (DataTable)Session["dtHideWageEmployees"];

            Run_Obj = new PayrollRunAdapter();
            Run_Obj.OpenDB();

            if (Session["EMPCODE"] != null)
                sLocalCurrency = Run_Obj.GetEmployeeLocalCurrency(sEmployeeCode);

            // NETT_WAGE must hold a boxed double; the cast throws for any other type.
            if (Session["NETT_WAGE"] != null)
                dNettLocal = (double)Session["NETT_WAGE"];

            if (Session["dtBank"] != null)
            {
                DataTable dtBnk1 = (DataTable)Session["dtBank"];
                for (int i = 0; i < dtBnk1.Rows.Count; i++)
                {
                    // The empty catch skips any row whose TRXID or TRAN_AMT fails to convert.
                    // Example: rows with TRXID 3, 0 and -1 and amounts 1,000.00, 500.00 and 200.00
                    // give 1500, because -1 is excluded.
                    try
                    {
                        if (Convert.ToInt32(dtBnk1.Rows[i]["TRXID"].ToString().Trim()) >= 0)
                            dLocalWages = dLocalWages + Convert.ToDouble(dtBnk1.Rows[i]["TRAN_AMT"]);
                    }
                    catch { }
                }
            }

            Session["TOTAL_WAGE"] = dLocalWages;
            // String.Format with {0:n2} leaves a string argument as it is, so these boxes receive
            // the plain ToString text of each value, such as 1500 for a wage of 1500.0.
            txtSourceCode.Text = Run_Obj.GetHideWageChars(HIDEWAGE, dt, sEmployeeCode, String.Format("{0:n2}", sLocalCurrency));
            txtNettWages.Text = Run_Obj.GetHideWageChars(HIDEWAGE, dt, sEmployeeCode, String.Format("{0:n2}", dNettLocal.ToString()));
            txtTotalLocalNett.Text = Run_Obj.GetHideWageChars(HIDEWAGE, dt, sEmployeeCode, String.Format("{0:n2}", dLocalWages.ToString()));

            Run_Obj.CloseDB();
            Run_Obj = null;
        }

        /// <summary>
        /// Opens a direct connection with the settings InitializeData filled and copies it into
        /// dbConn. When bWithTrans is true, it starts a transaction and stores it in dbTrans and
        /// TRANSACTIONS. Callers pair it with EndConnection.
        /// </summary>
        protected void NewConnection(bool bWithTrans)
        {
            DB = new myDBConnect();
            DB.SDATABASE = _sDBName;
            DB.SUSER = _sUser;
            DB.SUSERID = _sUserId;
            DB.SSERVER = _sServer;

            DB.OpenDB();

            CONNECTIONS = DB.ActiveConnection;
            // Cleared first, so a transaction from an earlier call never carries over when
            // bWithTrans is false.
            TRANSACTIONS = null;
            DB.dbConn = CONNECTIONS; // to be set active connection
            DB.dbTrans = TRANSACTIONS; // to be set active transaction (if any)

            if (bWithTrans)
            {
                TRANSACTIONS = CONNECTIONS.BeginTransaction();
                DB.dbTrans = TRANSACTIONS; // to be set active transaction (if any)
                DB.TRANSACTIONS = TRANSACTIONS;
            }
        }

        /// <summary>
        /// Closes the connection opened by NewConnection; DB is null unless NewConnection ran
        /// earlier in the same request.
        /// </summary>
        protected void EndConnection()
        {
            DB.CloseDB();
        }

        /// <summary>
        /// Also refreshes sEMPCODE from Session. Returns false after a warning only when the
        /// current user is restricted (sIsResUser is Y) and the employee on this page is that
        /// user's own profile employee number, compared trimmed and case-insensitively. Every other
        /// case returns true.
        /// </summary>
        protected bool RestrictedUser()
        {
            sEMPCODE = (string)Session["EMPCODE"];

            if (Lorrerex.eSolution.ePayroll.EPayrollSession.sIsResUser == "Y")
            {
                if (Lorrerex.eSolution.ePayroll.EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == sEMPCODE.ToString().Trim().ToUpper())
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Modify Record is denied by access control.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Validates the input and rebuilds the rows from the grid, applies the adjustment rules,
        /// and audits the differences against the session copy. Only when wages are not hidden and
        /// the transaction total equals the net wage does it delete and reinsert all of the
        /// employee's rows.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (!RestrictedUser())
                return;

            double dTotalLocal = 0;
            double dNettLocal = 0;
            double dAmount = 0;
            // Starts at 1, so a row without a valid rate keeps its amount as its bank amount.
            double dExchRate = 1;
            string sBankID = string.Empty;
            string sAcctNo = string.Empty;
            Library Lib = new Library();
            bool chkAdjInd = false;
            sEMPCODE = (string)Session["EMPCODE"];
            sPERIOD = (string)Session["PERIOD"];
            sCYCLE = (string)Session["CYCLE"];

            GridView gv = null;
            if (_bMultiCur)
                gv = gvBankTRX;
            else
                gv = gvBankTRXSingle;

            if (Run_Obj == null)
                Run_Obj = new PayrollRunAdapter();

            // Counts ticked adjust-indicator boxes and stops at the second one; more than one
            // aborts the save with a warning before anything is read or written.
            int i = 0;
            for (int j = 0; j < gv.Rows.Count; j++)
            {
                GridViewRow row = gv.Rows[j];

                CheckBox chkAdj = (CheckBox)row.FindControl("chkAdjInd2");
                if (chkAdj != null)
                {
                    if (chkAdj != null && chkAdj.Checked)
                        i = i + 1;
                }
                if (i > 1)
                    break;
            }
            if (i > 1)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Can't select two adjust indicator! Select only one.");
                return;
            }

            #region UI to DataTable
            // Copying the session table keeps its column schema; its rows are then cleared and
            // rebuilt from the grid.
            DataTable dt = null;
            if (Session["dtBank"] != null)
            {
                dt = ((DataTable)Session["dtBank"]).Copy();
                dt.Rows.Clear();
                dt.AcceptChanges();
            }

            for (int i2 = 0; i2 < gv.Rows.Count; i2++)
            {
                DataRow dr = dt.NewRow();
                #region Bank ID
                // Cell 1 holds the bank ID text; the CHEQ test in RowDataBound reads the same
                // cell.
                if ((gv.Rows[i2].Cells[1].Text != null))
                    dr["BANK_ID"] = gv.Rows[i2].Cells[1].Text.Trim();
                else
                    dr["BANK_ID"] = "";
                #endregion

                #region Bank A/C No
                // The text box is used wherever the row contains one, otherwise the label text is
                // taken.
                if (gv.Rows[i2].FindControl("txtBANKACCTNO") != null)
                    dr["BANK_AC_NO"] = HttpUtility.HtmlDecode(((TextBox)gv.Rows[i2].FindControl("txtBANKACCTNO")).Text.Trim());
                else
                    dr["BANK_AC_NO"] = ((Label)gv.Rows[i2].FindControl("lblBANKACCTNO")).Text;
                #endregion

                #region Adjust Indicator
                GridViewRow row = gv.Rows[i2];

                CheckBox chkAdj = (CheckBox)row.FindControl("chkAdjInd2");
                if (chkAdj != null)
                    chkAdjInd = chkAdj.Checked;
                else
                    chkAdjInd = false;

                // Remembers the ticked row's bank ID and account; the count above allows at most
                // one such row.
                if (chkAdjInd)
                {
                    dr["ADJ_INDICATOR"] = "1";
                    sBankID = dr["BANK_ID"].ToString();
                    sAcctNo = dr["BANK_AC_NO"].ToString();
                }
                else
                    dr["ADJ_INDICATOR"] = "0";
                #endregion

                #region Fixed
                // chkAdjInd is reused here to hold the fixed-amount checkbox state.
                CheckBox chkFixed = (CheckBox)row.FindControl("chkFixed2");
                if (chkFixed != null)
                    chkAdjInd = chkFixed.Checked;
                else
                    chkAdjInd = false;

                if (chkAdjInd)
                    dr["FIXED_AMT_INDICATOR"] = "1";
                else
                    dr["FIXED_AMT_INDICATOR"] = "0";
                #endregion

                #region Currency
                if (gv.Rows[i2].FindControl("txtCurrency") != null)
                    dr["CURR_CODE"] = ((TextBox)gv.Rows[i2].FindControl("txtCurrency")).Text.Trim();
                else
                    dr["CURR_CODE"] = "";
                #endregion

                #region ADJ_INDICATOR
                // Sets ADJ_INDICATOR again from chkAdj, the adjust checkbox, giving the same value
                // as the Adjust Indicator block above.
                CheckBox chkAdj1 = (CheckBox)row.FindControl("chkFixed2");
                chkAdjInd = chkAdj != null && chkAdj.Checked;
                if (chkAdjInd)
                    dr["ADJ_INDICATOR"] = "1";
                else
                    dr["ADJ_INDICATOR"] = "0";
                #endregion

                #region Tran Amt
                // A blank or non-numeric amount is stored as 0.00. Example: input 1500 is stored
                // as 1,500.00 with dAmount 1500.
                if ((gv.Rows[i2].FindControl("txtAMOUNT") != null) && (((TextBox)gv.Rows[i2].FindControl("txtAMOUNT")).Text.Trim() != "") &&
                    (Lib.isNumeric(((TextBox)gv.Rows[i2].FindControl("txtAMOUNT")).Text.Trim(), System.Globalization.NumberStyles.Number)))
                {
                    dr["TRAN_AMT"] = String.Format("{0:n2}", Convert.ToDouble(((TextBox)gv.Rows[i2].FindControl("txtAMOUNT")).Text.Trim()));
                    dAmount = Convert.ToDouble(dr["TRAN_AMT"]);
                }
                else
                {
                    dr["TRAN_AMT"] = "0.00";
                    dAmount = 0;
                }
                #endregion

                #region Default Account
                // A missing or blank hidden default-account value is stored as F.
                if ((gv.Rows[i2].FindControl("hidDefaultAccount") != null))
                {
                    dr["IS_DEFAULT"] = ((HtmlInputHidden)gv.Rows[i2].FindControl("hidDefaultAccount")).Value.Trim();
                }
                if (dr["IS_DEFAULT"].ToString() == "")
                    dr["IS_DEFAULT"] = "F";
                #endregion
                #region Exchange Rate
                // A blank or non-numeric rate becomes 1.00 with dExchRate 1, so the bank amount
                // equals the amount.
                if ((gv.Rows[i2].FindControl("txtEXRATE") != null) && (((TextBox)gv.Rows[i2].FindControl("txtEXRATE")).Text.Trim() != "") &&
                     (Lib.isNumeric(((TextBox)gv.Rows[i2].FindControl("txtEXRATE")).Text.Trim(), System.Globalization.NumberStyles.Number)))
                {
                    dr["EX_RATE"] = String.Format("{0:n5}", Convert.ToDouble(((TextBox)gv.Rows[i2].FindControl("txtEXRATE")).Text.Trim()));
                    dExchRate = Convert.ToDouble(dr["EX_RATE"]);
                }
                else
                {
                    dr["EX_RATE"] = "1.00";
                    dExchRate = 1;
                }
                #endregion

                // Example: an amount of 1,000.00 at rate 1.25000 gives a bank amount of 1,250.00.
                dr["BANK_AMT"] = string.Format("{0:n2}", dExchRate * dAmount);

                #region Bank Name Accessing
                if (gv.Rows[i2].Cells[8] != null)
                    dr["BANK_NAME"] = gv.Rows[i2].Cells[8].Text.Trim();
                else
                    dr["BANK_NAME"] = "";
                #endregion

                #region TrxID Key
                // A data key that is not an integer becomes TRXID 0.
                if (Lib.isNumeric(gv.DataKeys[i2]["TRXID"].ToString().Trim(), System.Globalization.NumberStyles.Integer))
                    dr["TRXID"] = Convert.ToInt32(gv.DataKeys[i2]["TRXID"]);
                else
                    dr["TRXID"] = "0";
                #endregion

                #region Multi Currency Indicator
                // Comes from the grid's data keys, so the grid must key its rows on both TRXID and
                // MULTI_CURR_FLAG.
                dr["MULTI_CURR_FLAG"] = gv.DataKeys[i2]["MULTI_CURR_FLAG"].ToString();
                #endregion

                dt.Rows.Add(dr);
            }
            #endregion

            #region Final Checks
            bool bIsMulti = false;
            int iEditCount = 0;

            // Counts rows with a non-zero amount and records the index of the last one in
            // LASTEDITIDX. Example: amounts 0.00, 800.00 and 0.00 give a count of 1 and index 1.
            for (int i3 = 0; i3 < dt.Rows.Count; i3++)
            {
                double dAmountCheck = dt.Rows[i3]["TRAN_AMT"] != null && !String.IsNullOrEmpty(dt.Rows[i3]["TRAN_AMT"].ToString()) ? Convert.ToDouble(dt.Rows[i3]["TRAN_AMT"].ToString()) : 0;
                iEditCount = dAmountCheck == 0 ? iEditCount : iEditCount + 1;
                ViewState["LASTEDITIDX"] = dAmountCheck == 0 ? ViewState["LASTEDITIDX"] : i3;
            }
            bIsMulti = iEditCount > 1 ? true : false;

            #region 1. If single entry, flag adjustment indicator on it
            // With at most one non-zero row, the row at LASTEDITIDX gets the indicator. If no row
            // has an amount, LASTEDITIDX still holds the row last opened by RowEditing, or -1 from
            // first load, and -1 leaves every row unchanged.
            if (!bIsMulti)
            {
                int iLastEditIdx = !(ViewState["LASTEDITIDX"] == null || string.IsNullOrEmpty(ViewState["LASTEDITIDX"].ToString())) ? Convert.ToInt32(ViewState["LASTEDITIDX"].ToString()) : -1;
                if (iLastEditIdx != -1)
                    dt.Rows[iLastEditIdx]["ADJ_INDICATOR"] = "1";
            }
            else
            {
                // With two or more non-zero rows, every indicator is cleared here; the next block
                // sets it again only for rows that match a ticked bank.
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    DataRow dr = dt.Rows[j];
                    if ((dr["ADJ_INDICATOR"] != null) && (!string.IsNullOrEmpty(dr["ADJ_INDICATOR"].ToString())) && (dr["ADJ_INDICATOR"].ToString().Trim() == "1"))
                        dt.Rows[j]["ADJ_INDICATOR"] = "0";
                }
            }
            #endregion

            #region 2. If adj ind exists, set its values to nett, zero off others
            // Runs only when a row had its adjust box ticked. Each row with the same bank ID,
            // compared trimmed and case-insensitively, gets the whole net wage and the indicator,
            // and every other row is zeroed. Matching uses the bank ID only, not the account.
            // Example: net 3,000, with BANKA at rate 1 and BANKB ticked at rate 0.5, gives BANKB
            // 3000 and a bank amount of 1,500.00, and gives BANKA 0.00.
            if (!string.IsNullOrEmpty(sBankID))
            {
                dNettLocal = Convert.ToDouble(Session["NETT_WAGE"].ToString());
                double dExchangeRate = 0;
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    dExchangeRate = !string.IsNullOrEmpty(dt.Rows[j]["EX_RATE"].ToString()) ? Convert.ToDouble(dt.Rows[j]["EX_RATE"].ToString()) : 0;

                    if (dt.Rows[j]["BANK_ID"] != null && !String.IsNullOrEmpty(dt.Rows[j]["BANK_ID"].ToString()) && dt.Rows[j]["BANK_ID"].ToString().Trim().ToUpper() == sBankID.ToUpper().Trim())
                    {
                        // Stored as the double's plain text, without the n2 formatting used in the
                        // other rows.
                        dt.Rows[j]["TRAN_AMT"] = dNettLocal;
                        dt.Rows[j]["EX_RATE"] = string.Format("{0:n5}", dExchangeRate);
                        dt.Rows[j]["BANK_AMT"] = string.Format("{0:n2}", dExchangeRate * dNettLocal);
                        dt.Rows[j]["ADJ_INDICATOR"] = "1";
                    }
                    else
                    {
                        dt.Rows[j]["TRAN_AMT"] = "0.00";
                        dt.Rows[j]["EX_RATE"] = string.Format("{0:n5}", dExchangeRate);
                        dt.Rows[j]["BANK_AMT"] = "0.00";
                    }
                }
                dt.AcceptChanges();
            }
            #endregion
            #endregion

            #region Save to DB + Audit Trail
            // Sum of TRAN_AMT over rows whose TRXID is zero or above; this is the figure compared
            // with the net wage below.
            double dTotalPay = 0;
            // The table as it stood before this edit, compared with dt row by row by position.
            DataTable ds2 = (DataTable)Session["dtBank"];

            Lib = Lib ?? new Library();

            Run_Obj = Run_Obj ?? new PayrollRunAdapter();
            Run_Obj.OpenDB();
            AUDIT ADT = new AUDIT(Run_Obj.DB.CONNECTIONS, Run_Obj.DB.TRANSACTIONS);
            for (int j = 0; j < dt.Rows.Count; j++)
            {
                if (Convert.ToInt32(dt.Rows[j]["TRXID"].ToString().Trim()) >= 0)
                {
                    if (dt.Rows[j]["TRAN_AMT"] != null && dt.Rows[j]["TRAN_AMT"].ToString().Trim() != "" && Lib.isNumeric(dt.Rows[j]["TRAN_AMT"].ToString().Trim(), System.Globalization.NumberStyles.Number))
                        dTotalPay += Convert.ToDouble(dt.Rows[j]["TRAN_AMT"].ToString().Trim());
                }
                // Audits only when both rows at this position have the same non-empty bank ID.
                // Account numbers are compared trimmed and upper-cased, and amounts as doubles;
                // each difference writes its own UPDATE entry.
                if (dt.Rows[j]["BANK_ID"] != null && ds2.Rows[j]["BANK_ID"] != null && !string.IsNullOrEmpty(dt.Rows[j]["BANK_ID"].ToString())
                    && !string.IsNullOrEmpty(ds2.Rows[j]["BANK_ID"].ToString())
                    && dt.Rows[j]["BANK_ID"].ToString().Trim() == ds2.Rows[j]["BANK_ID"].ToString().Trim())
                {
                    string strOldAccountNo = (ds2.Rows[j]["BANK_AC_NO"] != null && !string.IsNullOrEmpty(ds2.Rows[j]["BANK_AC_NO"].ToString())) ? ds2.Rows[j]["BANK_AC_NO"].ToString().Trim().ToUpper() : "";
                    string strNewAccountNo = (dt.Rows[j]["BANK_AC_NO"] != null && !string.IsNullOrEmpty(dt.Rows[j]["BANK_AC_NO"].ToString())) ? dt.Rows[j]["BANK_AC_NO"].ToString().Trim().ToUpper() : "";
                    double dblOldAmount = (ds2.Rows[j]["TRAN_AMT"] != null && !string.IsNullOrEmpty(ds2.Rows[j]["TRAN_AMT"].ToString())
                        && Lib.isNumeric(ds2.Rows[j]["TRAN_AMT"].ToString().Trim(), System.Globalization.NumberStyles.Number))
                        ? Convert.ToDouble(ds2.Rows[j]["TRAN_AMT"].ToString().Trim()) : 0;
                    double dblNewAmount = (dt.Rows[j]["TRAN_AMT"] != null && !string.IsNullOrEmpty(dt.Rows[j]["TRAN_AMT"].ToString())
                        && Lib.isNumeric(dt.Rows[j]["TRAN_AMT"].ToString().Trim(), System.Globalization.NumberStyles.Number))
                        ? Convert.ToDouble(dt.Rows[j]["TRAN_AMT"].ToString().Trim()) : 0;

                    if (strOldAccountNo != strNewAccountNo)
                        ADT.Generate("BANKTRX", "BANK_AC_NO", strOldAccountNo, strNewAccountNo, USERID, System.DateTime.Now,
                    sEMPCODE, "UPDATE", "UPDATE ON BANKTRX", "BANKTRX", sPERIOD, sCYCLE);

                    if (dblOldAmount != dblNewAmount)
                        ADT.Generate("BANKTRX", "AMOUNT", Lib.FormatString(dblOldAmount, "0.00"), Lib.FormatString(dblNewAmount, "0.00"), USERID, DateTime.Now,
                    sEMPCODE, "UPDATE", "UPDATE ON BANKTRX", "BANKTRX", sPERIOD, sCYCLE);
                }
            }
            // The audit entries are written before the hide-wage and total checks, so they are
            // recorded even when the save is then aborted.
            Run_Obj.CloseDB();
            ADT = null;
            #endregion

            // Both totals pass through Lib.FltRound with 2 places before the exact comparison
            // below. Example: rows totalling 2,900.00 against a net wage of 3000 abort with the
            // mismatch status.
            dTotalLocal = Lib.FltRound(dTotalPay, 2);

            if (Session["NETT_WAGE"] != null)
                dNettLocal = Lib.FltRound((double)Session["NETT_WAGE"], 2);
            else
                dNettLocal = 0;

            DataTable dtHideWage = (DataTable)Session["dtHideWageEmployees"];

            // The three-argument GetHideWageChars returns a bool. When it is true for this
            // employee, the save is refused and the total box shows ComputeLocal of the unchanged
            // session table.
            if (Run_Obj.GetHideWageChars(HIDEWAGE, dtHideWage, sEMPCODE))
            {
                lblStatus.Text = "Hide wages enabled, save aborted!";
                txtTotalLocalNett.Text = string.Format("{0:n2}", ComputeLocal());
            }
            else
            {
                // Any difference between the rounded totals aborts the save; nothing is deleted or
                // inserted.
                if (dTotalLocal != dNettLocal)
                {
                    lblStatus.Text = "Local Wages <> Nett Wages, save aborted!";
                    txtTotalLocalNett.Text = string.Format("{0:n2}", ComputeLocal());
                }
                else
                {
                    Run_Obj.OpenDB();
                    // Deletes every stored row for the period, cycle and employee. It then inserts
                    // each row of dt, including rows zeroed above, stamped with the current user
                    // and time.
                    Run_Obj.DeleteBankTRXData(sPERIOD, sCYCLE, sEMPCODE);
                    try
                    {
                        for (int i4 = 0; i4 < dt.Rows.Count; i4++)
                        {
                            // REMARKS is passed only when the table has such a column;
                            // InitializeGrid defines none, so an empty string is sent.
                            Run_Obj.InsertBankTrxRecord(sPERIOD, sCYCLE, sEMPCODE.Trim(), dt.Rows[i4]["BANK_ID"].ToString().Trim(),
                                dt.Rows[i4]["BANK_AC_NO"].ToString().Trim(), dt.Rows[i4]["CURR_CODE"].ToString().Trim(), Convert.ToDouble(dt.Rows[i4]["TRAN_AMT"].ToString()),
                                Convert.ToDouble(dt.Rows[i4]["BANK_AMT"].ToString()), Convert.ToDouble(dt.Rows[i4]["EX_RATE"].ToString()),
                                ((LoginToken)Session["LoginToken"]).EmpNo != null ? ((LoginToken)Session["LoginToken"]).EmpNo : "", System.DateTime.Now, dt.Rows[i4]["FIXED_AMT_INDICATOR"].ToString(),
                                dt.Rows[i4]["BANK_NAME"].ToString(), Convert.ToInt32(dt.Rows[i4]["TRXID"].ToString()), dt.Rows[i4]["IS_DEFAULT"].ToString(), dt.Rows[i4]["ADJ_INDICATOR"].ToString(), dt.Rows[i4]["MULTI_CURR_FLAG"].ToString()
                                , dt.Columns.Contains("REMARKS") ? dt.Rows[i4]["REMARKS"].ToString() : "");
                        }
                        lblStatus.Text = "";
                        MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    }
                    catch (Exception ex)
                    {
                        // Rethrows with the message only, so the original exception type and stack
                        // trace are not kept.
                        throw new Exception(ex.Message);
                    }
                    // After the inserts, the rebuilt table replaces Session["dtBank"] and the grid
                    // leaves edit and selection state.
                    Session["dtBank"] = dt;
                    gv.EditIndex = -1;
                    gv.DataSource = dt;
                    gv.DataBind();
                    gv.SelectedIndex = -1;
                    btnSave.Enabled = false;
                    btnCancel.Enabled = false;
                    Run_Obj.CloseDB();
                }
            }
        }

        /// <summary>
        /// Returns to the pay-detail page that matches the session cycle: B goes to the bonus page,
        /// S to the special page, and any other value or no cycle to the regular page.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            if (Session["CYCLE"] != null)
            {
                if (((string)Session["CYCLE"]).Trim() == "B")
                    Response.Redirect("paydetailbonus.aspx");
                else if (((string)Session["CYCLE"]).Trim() == "S")
                    Response.Redirect("paydetailspecial.aspx");
                else
                    Response.Redirect("paydetail.aspx");
            }
            else
            {
                Response.Redirect("paydetail.aspx");
            }
        }

        /// <summary>
        /// Opens the row's currency picker popup and puts that row into selected and edit state.
        /// gvCodes_SelectedIndexChanged finds the row's text boxes through gv.SelectedIndex. The
        /// button's NamingContainer is its GridViewRow.
        /// </summary>
        protected void btnCode_Click(object sender, EventArgs e)
        {
            GridView gv = null;
            if (_bMultiCur)
                gv = gvBankTRX;
            else
                gv = gvBankTRXSingle;

            Button btn = (Button)sender;
            GridViewRow currentrow = (GridViewRow)btn.NamingContainer;
            ModalPopupExtender MPE = (ModalPopupExtender)gv.Rows[currentrow.RowIndex].FindControl("MPE");
            MPE.Show();
            gv.SelectedIndex = currentrow.RowIndex;
            gv.EditIndex = currentrow.RowIndex;
        }

        /// <summary>
        /// Binds the grid to the table RowEditing saved in dtBankOld and clears ROWEDIT so later
        /// postbacks rebind again. It also disables Save and Cancel. The closing RefreshGrid binds
        /// Session["dtBank"] over that, so that table is what the grid finally shows.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            GridView gv = null;

            if (_bMultiCur)
                gv = gvBankTRX;
            else
                gv = gvBankTRXSingle;

            gv.SelectedIndex = -1;
            gv.EditIndex = -1;

            if (Session["dtBankOld"] != null)
                gv.DataSource = (DataTable)Session["dtBankOld"];
            else
                gv.DataSource = null;

            gv.DataBind();

            Session["ROWEDIT"] = false;
            btnCancel.Enabled = false;
            btnSave.Enabled = false;
            sEMPCODE = Session["EMPCODE"] != null ? Session["EMPCODE"].ToString() : "";
            _IsEditMode = false;
            RefreshGrid();
        }

        /// <summary>
        /// Cancels the grid's own update, because the rows live only in the session table. It
        /// leaves edit mode, rebinds from Session["dtBank"] and refreshes the total with
        /// ComputeLocal. Typed values are not copied into the table here; only btnSave_Click reads
        /// them from the grid.
        /// </summary>
        protected void gvBankTRX_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridView gv = null;
            if (_bMultiCur)
                gv = gvBankTRX;
            else
                gv = gvBankTRXSingle;

            Session["ROWEDIT"] = false;
            e.Cancel = true;
            gv.EditIndex = -1;
            gv.DataSource = (DataTable)Session["dtBank"];
            gv.DataBind();
            gv.SelectedIndex = -1;
            txtTotalLocalNett.Text = string.Format("{0:n2}", ComputeLocal());
            btnCancel.Enabled = false;
            btnSave.Enabled = false;
        }

        /// <summary>
        /// Puts the clicked row into edit mode. It stores the row's BANK_AC_NO (column 3) as
        /// SELECTEDCODE and records the row in LASTEDITIDX for btnSave_Click. The event is
        /// cancelled and EditIndex set by hand, because the grid is bound manually from session
        /// rather than through a data source control.
        /// </summary>
        protected void gvBankTRX_RowEditing(object sender, GridViewEditEventArgs e)
        {
            DataTable ds;

            GridView gv = null;
            if (_bMultiCur)
                gv = gvBankTRX;
            else
                gv = gvBankTRXSingle;

            Session["ROWEDIT"] = true;
            // dtBankOld receives the same table object held in dtBank.
            if (Session["dtBank"] != null) Session["dtBankOld"] = Session["dtBank"];
            _IsEditMode = true;//To check edit mode. If edit mode then save else cancel
            if (Session["dtBank"] != null)
            {
                ds = (DataTable)Session["dtBank"];
                Session["SELECTEDCODE"] = ds.Rows[e.NewEditIndex][3].ToString();
            }
            e.Cancel = true;
            gv.EditIndex = e.NewEditIndex;

            gv.DataSource = (DataTable)Session["dtBank"];
            gv.DataBind();
            gv.SelectedIndex = e.NewEditIndex;
            btnCancel.Enabled = true;
            btnSave.Enabled = true;
            ViewState["LASTEDITIDX"] = e.NewEditIndex;
        }

        /// <summary>
        /// Handles a click in a row's currency picker. It writes the chosen currency into the
        /// selected row and looks up the rate for that period from the source currency in
        /// txtSourceCode to the chosen one, then recomputes the bank amount. It depends on
        /// gv.SelectedIndex having been set by btnCode_Click or RowEditing.
        /// </summary>
        protected void gvCodes_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridView gv = null;
            if (_bMultiCur)
                gv = gvBankTRX;
            else
                gv = gvBankTRXSingle;

            if (Session["PERIOD"] != null) sPERIOD = (string)Session["PERIOD"]; else sPERIOD = "200901";

            GridView gvChild = (GridView)sender;
            // The picker's selected data key is taken as the currency code.
            String strResult = (String)gvChild.SelectedValue.ToString();
            TextBox txtCurrency = (TextBox)gv.Rows[gv.SelectedIndex].FindControl("txtCurrency");
            txtCurrency.Text = strResult;

            TextBox txtAmount = (TextBox)gv.Rows[gv.SelectedIndex].FindControl("txtAMOUNT");
            TextBox txtBankamt = (TextBox)gv.Rows[gv.SelectedIndex].FindControl("txtBANKAMT");
            TextBox txtExrate = (TextBox)gv.Rows[gv.SelectedIndex].FindControl("txtEXRATE");

            double dExrate;
            // Uses its own connection instead of the adapter; no transaction is requested, so
            // TRANSACTIONS stays null.
            NewConnection(false);

            _EXRATE ER = new _EXRATE(CONNECTIONS, TRANSACTIONS);
            // When no rate is found the rate becomes 0, so the bank amount below becomes 0.00.
            if (ER.LoadByKey(txtSourceCode.Text.Trim(), txtCurrency.Text.Trim(), sPERIOD))
            {
                ER.Rewind();
                dExrate = ER.EX_RATE;
            }
            else
            {
                dExrate = 0;
            }
            EndConnection();


            txtExrate.Text = String.Format("{0:n5}", dExrate);

            double dAmount;
            try
            {
                // An amount that does not parse counts as 0.
                dAmount = Convert.ToDouble(txtAmount.Text);
            }
            catch
            {
                dAmount = 0;
            }
            double dBankamt;
            try
            {
                dBankamt = (dAmount * dExrate);
            }
            catch
            {
                dBankamt = 0;
            }
            // Example: an amount of 1,000.00 at rate 0.75000 shows 750.00.
            txtBankamt.Text = String.Format("{0:n2}", dBankamt);
        }

        protected void gvCodes_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }

        /// <summary>
        /// Runs for every row on each bind of the multicurrency grid. For data rows it binds the
        /// currency picker, highlights rows flagged -1, and passes the amounts through the
        /// hide-wage masking, making them read-only when wages are hidden. It then adds
        /// click-to-edit script while no row is in edit, or switches the account-number control
        /// while one is.
        /// </summary>
        protected void gvBankTRX_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            GridViewRow row = e.Row;
            DataTable ds = (DataTable)Session["dtBank"];
            DataTable dt = (DataTable)Session["dtHideWageEmployees"];

            if (row.RowType == DataControlRowType.DataRow)
            {
                GridView gvChild = row.FindControl("gvCodes") as GridView;
                // The picker is rebound from the view-state currency list on every row bind, so
                // RefreshCurrency must have run on first load.
                gvChild.DataSource = (DataTable)ViewState["CURRENCY"];
                gvChild.DataBind();

                // Each picker row gets hover colors and an onclick that posts a Select command,
                // which raises gvCodes_SelectedIndexChanged.
                for (int i = 0; i < gvChild.Rows.Count; i++)
                {
                    if ((gvChild.Rows[i].RowType == DataControlRowType.DataRow) && (gvChild.EditIndex < 0))
                    {
                        gvChild.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                        gvChild.Rows[i].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                        gvChild.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvChild, "Select$" + gvChild.Rows[i].RowIndex.ToString());
                    }
                }
                for (int i = 0; i < gvChild.Rows.Count; i++)
                {
                    if ((gvChild.Rows[i].RowType == DataControlRowType.DataRow) && (gvChild.EditIndex < 0))
                    {
                        gvChild.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                        gvChild.Rows[i].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                        gvChild.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvChild, "Select$" + gvChild.Rows[i].RowIndex.ToString());
                    }
                }
                #region changes to highlight the bank row
                // The session table is indexed by the grid row index, so the grid must be bound to
                // that same table for the rows to line up.
                if (ds != null && ds.Rows[e.Row.RowIndex] != null)
                {
                    if (ds.Rows.Count > 0 && ds.Rows[e.Row.RowIndex]["MULTI_CURR_FLAG"] != null && ds.Rows[e.Row.RowIndex]["MULTI_CURR_FLAG"].ToString().Trim() == "-1")
                    {
                        // Same color as the legend box set in InitializeControls.
                        e.Row.Cells[1].BackColor = System.Drawing.Color.FromArgb(253, 207, 108);
                    }
                }
                #endregion

                Label lblAmt = (Label)e.Row.FindControl("lblAMOUNT");
                Label lblBankamt = (Label)e.Row.FindControl("lblBANKAMT");
                TextBox txtAmt = (TextBox)e.Row.FindControl("txtAMOUNT");
                TextBox txtBankamt = (TextBox)e.Row.FindControl("txtBANKAMT");

                // Reuses an adapter left by an earlier step or creates one; GetHideWageChars is
                // called here without opening the database.
                if (Run_Obj == null)
                    Run_Obj = new PayrollRunAdapter();

                lblAmt.Text = Run_Obj.GetHideWageChars(HIDEWAGE, dt, sEMPCODE, String.Format("{0:n2}", lblAmt.Text));
                lblBankamt.Text = Run_Obj.GetHideWageChars(HIDEWAGE, dt, sEMPCODE, String.Format("{0:n2}", lblBankamt.Text));
                txtAmt.Text = Run_Obj.GetHideWageChars(HIDEWAGE, dt, sEMPCODE, String.Format("{0:n2}", txtAmt.Text));
                txtBankamt.Text = Run_Obj.GetHideWageChars(HIDEWAGE, dt, sEMPCODE, String.Format("{0:n2}", txtBankamt.Text));
                // The bool overload says whether this employee's wages are hidden; if so, the
                // amount boxes cannot be typed over.
                if (Run_Obj.GetHideWageChars(HIDEWAGE, dt, sEMPCODE))
                {
                    txtAmt.ReadOnly = true;
                    txtBankamt.ReadOnly = true;
                }
                else
                {
                    txtAmt.ReadOnly = false;
                    txtBankamt.ReadOnly = false;
                }
            }

            // Only while no row is in edit does each data row post an Edit command on click,
            // raising the RowEditing handler. The test reads gvBankTRX's own EditIndex.
            if (e.Row.RowType == DataControlRowType.DataRow && gvBankTRX.EditIndex < 0)
            {
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                e.Row.Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvBankTRX, "Edit$" + e.Row.RowIndex.ToString());
            }
            #region Cheque account number editing
            // While any row is in edit, every data row whose bank ID in cell 1 is CHEQ shows an
            // editable account-number box, and the others show the label.
            if ((e.Row.RowType == DataControlRowType.DataRow) && (gvBankTRX.EditIndex >= 0))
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
        /// Does the same work as the multicurrency handler for gvBankTRXSingle. It also hides grid
        /// columns 4, 6 and 7 each time a row is bound. The single-currency header panel has six
        /// labels against the multicurrency panel's nine.
        /// </summary>
        protected void gvBankTRXSingle_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            GridViewRow row = e.Row;
            DataTable ds = (DataTable)Session["dtBank"];
            DataTable dt = (DataTable)Session["dtHideWageEmployees"];
            if (gvBankTRXSingle != null)
            {
                gvBankTRXSingle.Columns[4].Visible = false;
                gvBankTRXSingle.Columns[6].Visible = false;
                gvBankTRXSingle.Columns[7].Visible = false;
            }

            if (row.RowType == DataControlRowType.DataRow)
            {
                GridView gvChild = row.FindControl("gvCodes") as GridView;
                gvChild.DataSource = (DataTable)ViewState["CURRENCY"];
                gvChild.DataBind();

                for (int i = 0; i < gvChild.Rows.Count; i++)
                {
                    if ((gvChild.Rows[i].RowType == DataControlRowType.DataRow) && (gvChild.EditIndex < 0))
                    {
                        gvChild.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                        gvChild.Rows[i].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                        gvChild.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvChild, "Select$" + gvChild.Rows[i].RowIndex.ToString());
                    }
                }
                for (int i = 0; i < gvChild.Rows.Count; i++)
                {
                    if ((gvChild.Rows[i].RowType == DataControlRowType.DataRow) && (gvChild.EditIndex < 0))
                    {
                        gvChild.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                        gvChild.Rows[i].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                        gvChild.Rows[i].Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvChild, "Select$" + gvChild.Rows[i].RowIndex.ToString());
                    }
                }
                #region changes to highlight the bank row
                if (ds != null && ds.Rows[e.Row.RowIndex] != null)
                {
                    if (ds.Rows.Count > 0 && ds.Rows[e.Row.RowIndex]["MULTI_CURR_FLAG"] != null && ds.Rows[e.Row.RowIndex]["MULTI_CURR_FLAG"].ToString().Trim() == "-1")
                    {
                        e.Row.Cells[1].BackColor = System.Drawing.Color.FromArgb(253, 207, 108);
                    }
                }
                #endregion

                Label lblAmt = (Label)e.Row.FindControl("lblAMOUNT");
                Label lblBankamt = (Label)e.Row.FindControl("lblBANKAMT");
                TextBox txtAmt = (TextBox)e.Row.FindControl("txtAMOUNT");
                TextBox txtBankamt = (TextBox)e.Row.FindControl("txtBANKAMT");

                if (Run_Obj == null)
                    Run_Obj = new PayrollRunAdapter();

                lblAmt.Text = Run_Obj.GetHideWageChars(HIDEWAGE, dt, sEMPCODE, String.Format("{0:n2}", lblAmt.Text));
                lblBankamt.Text = Run_Obj.GetHideWageChars(HIDEWAGE, dt, sEMPCODE, String.Format("{0:n2}", lblBankamt.Text));
                txtAmt.Text = Run_Obj.GetHideWageChars(HIDEWAGE, dt, sEMPCODE, String.Format("{0:n2}", txtAmt.Text));
                txtBankamt.Text = Run_Obj.GetHideWageChars(HIDEWAGE, dt, sEMPCODE, String.Format("{0:n2}", txtBankamt.Text));
                if (Run_Obj.GetHideWageChars(HIDEWAGE, dt, sEMPCODE))
                {
                    txtAmt.ReadOnly = true;
                    txtBankamt.ReadOnly = true;
                }
                else
                {
                    txtAmt.ReadOnly = false;
                    txtBankamt.ReadOnly = false;
                }
            }

            // The click script here posts an Edit command for gvBankTRXSingle, tested against that
            // grid's own EditIndex.
            if (e.Row.RowType == DataControlRowType.DataRow && gvBankTRXSingle.EditIndex < 0)
            {
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                e.Row.Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gvBankTRXSingle, "Edit$" + e.Row.RowIndex.ToString());
            }
            #region Cheque account number editing
            // While any row of the single grid is in edit, CHEQ rows get the editable
            // account-number box.
            if ((e.Row.RowType == DataControlRowType.DataRow) && (gvBankTRXSingle.EditIndex >= 0))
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
        /// Sums TRAN_AMT from the session table, not the grid, over rows with TRXID strictly above
        /// zero whose amount parses as a number. Unlike the zero-or-above test in RefreshDisplay
        /// and btnSave_Click, a row with TRXID 0 is left out. Example: TRXID 0, 4 and 5 with
        /// 500.00, 1,000.00 and 2,000.00 give 3000.
        /// </summary>
        protected double ComputeLocal()
        {
            double dProp = 0;
            DataTable dt = null;
            Library Lib = new Library();
            if (Session["dtBank"] != null)
            {
                dt = (DataTable)Session["dtBank"];
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (Convert.ToInt32(dt.Rows[i]["TRXID"].ToString().Trim()) > 0)
                    if (Lib.isNumeric(dt.Rows[i]["TRAN_AMT"].ToString(),
                        System.Globalization.NumberStyles.Number))
                        dProp = dProp + Convert.ToDouble(dt.Rows[i]["TRAN_AMT"]);
            }
            return dProp;
        }


    }

}
