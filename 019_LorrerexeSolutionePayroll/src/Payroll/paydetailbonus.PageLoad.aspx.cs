/*
 * Loads and prepares the bonus pay detail screen and gives it helpers for encrypted columns and
 * employee lookup. Page_Load opens a database through a payroll run adapter. It works out the
 * employee, period and filter clauses from session values, with fallbacks, and forces the cycle to
 * "B". On the first request it binds dropdowns, grids and allowance codes and writes a view audit
 * record. On every request it wires row scripts, writes the current selection back to session and
 * closes the adapter. Page_PreRender then sets which panels and labels show, by cycle, country and
 * currency mode.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.WebUtil;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.WebSchedule;


using CrystalDecisions.Shared;
using CrystalDecisions.Web;
using CrystalDecisions.CrystalReports;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;

using Lorrerex.DbUtil;
using System.Drawing;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class paydetailbonus : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Steps run in a fixed order. RunObj must be opened before InitializeData, its connection
        /// and transaction are copied into the page before anything uses them, and it is closed and
        /// set to null at the very end.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // When the wage-hide flag is "Y" the page only shows a warning, takes the cycle from
            // the login session and sets the nav buttons. It returns before any database or
            // session work.
            if (EPayrollSession.sIsWageHIde == "Y")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "You are not authorized to see this page." , false, null);                
                CYCLE = Lorrerex.WebUtil.LoginSession.Cycle;
                CheckNavButtons();

                return;
            }

            // STARTTIME marks the start of each timed group. The elapsed time of each group is
            // appended to dTimedResults.
            STARTTIME = DateTime.Now;

            // RunObj is set to null at the end of every full load, so it is normally created fresh
            // here on each request.
            if (RunObj == null)
                RunObj = new PayrollRunAdapter();

            // Emits a client function CallServer(arg, context) that calls back into this page
            // through ICallbackEventHandler and hands the result to the client function
            // ReceiveServerData.
            String cbReference = Page.ClientScript.GetCallbackEventReference(this, "arg", "ReceiveServerData", "context");

            String callbackScript = "function CallServer(arg, context){ " + cbReference + "; }";
            Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CallServer", callbackScript, true);
         
            // bRowEditing stays true while loading and is set back to false on the first-request
            // path once the allowance codes are stored.
            Session["bRowEditing"] = true;
            _sNPLToolTip = GetNoPayLegend();
            _sAbsentToolTip = GetAbsentLegend();

            _EMP_PROS.CustomizeCompany = EPayrollSession.Customize_Company;

            InitializeHeaders();

            RunObj.OpenDB();

            //Assign batch number here
            if (!string.IsNullOrEmpty(txtBatch.Text))
            {
                // An empty batch box falls back to the "DEFAULT" group, which is what
                // InitializeData receives.
                _BATCH_GROUP = txtBatch.Text.Trim();
            }
            else
            {
                _BATCH_GROUP = "DEFAULT";
            }

            // InitializeData fills cycle, period, queries and company and user details through ref
            // parameters. On failure it only shows an error box, and loading carries on with
            // whatever values those fields hold.
            if (!RunObj.InitializeData("E", _BATCH_GROUP, ref CYCLE, ref PERIOD, ref XQUERY, ref UQUERY, ref _BQUERY,
                                       ref _sCountry, ref _sDBName, ref _sCompanyCode, ref _sCompanyName, ref _sUser, ref _sUserId, ref _sServer))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "INITIALIZE DATA FAILED: " + RunObj.ErrMsg,false,null);
            }


            // The page keeps the adapter's connection and transaction so it can hand them back to
            // the adapter later and pass them to _CURRENCY and AUDIT.
            CONNECTIONS = RunObj.DB.dbConn;
            TRANSACTIONS = RunObj.DB.dbTrans;

            //Control multicurrency or not
            if (Session["EPayrollToken"] != null)
            {
                // Multi-currency is on only when the token's sMultiCurrency is exactly "MULTI".
                // Page_PreRender works it out again the same way.
                _bMultiCur = ((EPayrollToken)(Session["EPayrollToken"])).sMultiCurrency == "MULTI" ? true : false;
            }
            else
            {
                _bMultiCur = false;
            }

            if (Session["LoginToken"] != null)
            {
                // UserID becomes the login token's EmpNo, or "-1" when there is no token. It is
                // the user recorded in the view audit.
                UserID = ((Lorrerex.WebUtil.LoginToken)(Session["LoginToken"])).EmpNo;
            }
            else
            {
                UserID = "-1";
            }

            // EMPCODE comes first from the session EMPCODE. Next it takes EMP_NO of the first row
            // of tblEmployee, which gives "" when that value is blank. Otherwise it is "-1". A ""
            // result later falls back to the employee textbox.
            if (Session["EMPCODE"] != null)
            {
                EMPCODE = ((string)Session["EMPCODE"]);
            }
            else if (Session["tblEmployee"] != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0)
            {
                EMPCODE = ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"] != null && !string.IsNullOrEmpty(((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString()) ? ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString() : "";
            }
            else
            {
                EMPCODE = "-1";
            }

            // This overwrites the period from InitializeData. The order is session PERIOD, then
            // the first period dropdown item, then the current year and month. Month 3 is padded
            // to "03" and placed after the four-digit year, giving a six-character period. Later
            // code relies on that year-then-month layout through Substring(0, 4) and Substring(4,
            // 2).
            if (Session["PERIOD"] != null)
            {
                PERIOD = ((string)Session["PERIOD"]);
            }
            else if (ddlPeriod1.Items.Count > 0)
            {
                PERIOD = ddlPeriod1.Items[0].Text;
            }
            else
            {
                PERIOD = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
            }

            if (PERIOD != null && PERIOD != "")
            {
                PERIOD = PERIOD.ToUpper().Trim();
            }

            // The cycle is forced to "B" whatever InitializeData returned. Page_PreRender hides
            // the no-pay, overtime, restday and shift panels for this cycle.
            CYCLE = "B";

            // Each missing session value gets a default: an empty string for text, or a fixed
            // sentinel date for the two dates.
            IS_SEMI_MTH = Session["IS_SEMI_MTH"] != null ? (string)Session["IS_SEMI_MTH"] : "";
            PAY_TYPE = Session["PAY_TYPE"] != null ? (string)Session["PAY_TYPE"] : "";
            DOB = Session["DOB"] != null ? (DateTime)Session["DOB"] : DateTime.Parse("01/01/1900");
            FUND_LEVY = Session["FUND_LEVY"] != null ? (string)(Session["FUND_LEVY"]) : "";
            PR_APPROVE_DATE = Session["PR_APPROVE_DATE"] != null ? (DateTime)Session["PR_APPROVE_DATE"] : DateTime.Parse("01/01/1900");
            PAYGROUP = Session["PAYGROUP"] != null ? (string)(Session["PAYGROUP"]) : "";
            LOCAL_CURR_CODE = Session["LOCAL_CURR_CODE"] != null ? (string)(Session["LOCAL_CURR_CODE"]) : "";
            FCURR_CODE = Session["FCURR_CODE"] != null ? (string)(Session["FCURR_CODE"]) : "";

            // The script count is looked up for any non-empty code, which includes the "-1"
            // fallback.
            SCRIPT_EMP_RUN = !string.IsNullOrEmpty(EMPCODE) ? GetEmployeeScriptCount(EMPCODE): false;

            //Control multicompany
            try
            {
                // Builds the employee filter from the token. A company clause, with single quotes
                // doubled, is added unless the company code is blank or "ALL". WQUERY is filled
                // only when the hide flag is "Q". An exception keeps whatever values were set
                // before it.
                if (HttpContext.Current.Session["EPayrollToken"] != null)
                {
                    XQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                    LOCKBASICSALARY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).IsLockBasicSalary;
                    HIDEWAGE = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

                    if (HIDEWAGE != null && HIDEWAGE.ToUpper().Trim() == "Q") //Selective Employees Hidden Wages
                    {
                        WQUERY = ((EPayrollToken)Session["EPayrollToken"]).WQUERY;
                    }
                    else
                    {
                        WQUERY = "";
                    }

                    // XQUERY is reset to the token's base query just before the company clause is
                    // appended, so that clause appears only once.
                    XQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery; 
                    if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != null &&
                      ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" &&
                      ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim().ToUpper() != "ALL")
                    {
                        XQUERY = XQUERY + " AND EMPLOYEE.COMPANYCODE='" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' ";
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }

            try
            {
                // UQUERY holds the user-level filter and is empty if building it throws. It is
                // joined after XQUERY in hfQuery.
                UQUERY = EMSGlobal.UserQuery();
            }
            catch (Exception ex)
            {
                UQUERY = "";
                ex.Message.ToString();
            }

            // This setup runs on the first request, and also on any postback where the session
            // employee table has been lost.
            if (!Page.IsPostBack || (DataTable)Session["tblEmployee"] == null)
            {
                GC.Collect();

                // The search iframe's URL carries the period, cycle and trial flag. TRIALMODE here
                // still holds its value from before the reset to 'F' below.
                if (IFrameEmpSearch.Attributes["src"] == null)
                    IFrameEmpSearch.Attributes.Add("src", "../PayrollSetup/EmployeeSearch.aspx?param=PR&period=" + PERIOD + "&cycle=" + CYCLE + "&Istrial=" + TRIALMODE.ToString());
                else
                    IFrameEmpSearch.Attributes["src"] = "../PayrollSetup/EmployeeSearch.aspx?param=PR&period=" + PERIOD + "&cycle=" + CYCLE + "&Istrial=" + TRIALMODE.ToString();

                // A non-blank period on the login token replaces PERIOD. The iframe URL above was
                // built before this, so it keeps the earlier period.
                LoginToken DataInfo = (Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"];

                if (DataInfo != null)      //If token found, assign to period          
                    if (DataInfo.Period != null && DataInfo.Period.Trim() != "")
                        PERIOD = DataInfo.Period.Trim();

                // The page's connection and transaction are pushed into the adapter, its DB object
                // and that object's TRANSACTIONS, so every later adapter call uses the same ones.
                if (RunObj == null) RunObj = new PayrollRunAdapter();
                RunObj.DB.dbConn = this.CONNECTIONS;
                RunObj.DB.dbTrans = this.TRANSACTIONS;


                RunObj.CONNECTIONS = this.CONNECTIONS;
                RunObj.TRANSACTIONS = this.TRANSACTIONS;

                RunObj.DB.TRANSACTIONS = this.TRANSACTIONS;

                // Employees with hidden wages are loaded with WQUERY. They are cached in session
                // only when the load succeeds.
                if (!RunObj.GetHideWageEmployees(WQUERY, ref _dtHideWageEmployees))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "An error occured! Please try again.", false, null);
                    
                }
                else
                {
                    Session["dtHideWageEmployees"] = _dtHideWageEmployees;
                }

                // Trial mode starts as 'F', which matches index 0 of the trial-mode dropdown bound
                // below.
                TRIALMODE = 'F';

                // The CPF, SDF, FWL and MSO summary boxes get the same light grey background.
                txtCPFEmployer1.BackColor = Color.FromArgb(236, 236, 236);
                txtCPFEmployee1.BackColor = Color.FromArgb(236, 236, 236);
                txtCPFWage1.BackColor = Color.FromArgb(236, 236, 236);
                txtSDFSummary1.BackColor = Color.FromArgb(236, 236, 236);
                txtFWLSummary1.BackColor = Color.FromArgb(236, 236, 236);
                txtMSOSummary1.BackColor = Color.FromArgb(236, 236, 236);

                // Client scripts save the scroll position of a div before a row is edited or
                // deleted, or a new allowance is added. They restore it on update or cancel.
                btnNewAllow.Attributes.Add("onclick", "return SetDivPositionPlus();");

                gridviewallow.Attributes.Add("onrowupdating", "return RetrieveDivPosition();");
                gridviewallow.Attributes.Add("onrowcancelingedit", "return RetrieveDivPosition();");
                gridviewallow.Attributes.Add("onrowediting", "return SetDivPosition();");
                gridviewallow.Attributes.Add("onrowdeleting", "return SetDivPosition();");

                gridviewallowsingle.Attributes.Add("onrowupdating", "return RetrieveDivPosition();");
                gridviewallowsingle.Attributes.Add("onrowcancelingedit", "return RetrieveDivPosition();");
                gridviewallowsingle.Attributes.Add("onrowediting", "return SetDivPosition();");
                gridviewallowsingle.Attributes.Add("onrowdeleting", "return SetDivPosition();");

                gridviewnpl.Attributes.Add("onrowupdating", "return RetrieveDivPosition();");
                gridviewnpl.Attributes.Add("onrowcancelingedit", "return RetrieveDivPosition();");
                gridviewnpl.Attributes.Add("onrowediting", "return SetDivPosition();");

                // The grids and employee list are set up before the name box is read, and the name
                // is taken from that box.
                InitializeGrid();

                FillEmployees();

                if (txtName.Value != null && !string.IsNullOrEmpty(txtName.Value))
                {
                    EMPNAME = txtName.Value.Trim();
                }
                else
                {
                    EMPNAME = "";
                }

                var aTimeSlot = new Library();


                // The period dropdown lists the periods of PERIOD's year. Setting Text afterwards
                // selects the current period.
                ddlPeriod1.DataSource = aTimeSlot.PeriodInAYear(Convert.ToInt32(PERIOD.Substring(0, 4)));
                ddlPeriod1.DataBind();
                ddlPeriod1.Text = PERIOD;

                aTimeSlot = null;

                // The currency code table is cached in session only when LoadAll succeeds.
                _CURRENCY aCurr = new _CURRENCY(CONNECTIONS, TRANSACTIONS);
                if (aCurr.LoadAll())
                {
                    currencycodes = aCurr.GetDataSet.Tables[0];
                    Session["currencycodes"] = currencycodes;
                }

      

                int nPeriodYear;

                // The allowance code year is the first four characters of PERIOD, or the current
                // year when PERIOD is shorter than four.
                if (PERIOD != null && PERIOD.Length >= 4)
                {
                    nPeriodYear = Convert.ToInt32(PERIOD.Substring(0, 4));
                }
                else
                {
                    nPeriodYear = DateTime.Now.Year;
                }
   
                // The allowance codes for that year are cached in session, and the time taken is
                // logged as its own group.
                dtCodes.Clear();
                dtCodes = RunObj.GetAllowanceCodes(nPeriodYear.ToString());
                TIMING = DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (ALLOWANCE CODES INITIALIZING): " + TIMING.Minutes.ToString() + " min(s) "
                                    + TIMING.Seconds.ToString() + " sec(s) "
                                    + TIMING.Milliseconds.ToString() + " milli(s) \n\r");
                 
                STARTTIME = DateTime.Now;

                Session["dtCodes"] = dtCodes;

                Session["bRowEditing"] = false;

                TIMING = DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP : " + TIMING.Minutes.ToString() + " minute(s) "
                                    + TIMING.Seconds.ToString() + " second(s) "
                                    + TIMING.Milliseconds.ToString() + " milli(s) \n\r");

                STARTTIME = DateTime.Now;

                //this may takes a while
                Refresh();

                // Refresh is timed separately because it is the slowest step of the first load.
                TIMING = DateTime.Now - STARTTIME;
                dTimedResults.Append("REFRESH() FUNCTION : " + TIMING.Minutes.ToString() + " minute(s) "
                                    + TIMING.Seconds.ToString() + " second(s) "
                                    + TIMING.Milliseconds.ToString() + " milli(s) \n\r");

                STARTTIME = DateTime.Now;

                // Records a VIEW audit entry for this employee, period and cycle. The AUDIT object
                // is dropped once the entry is generated.
                auditmain = new AUDIT(CONNECTIONS, TRANSACTIONS);
                auditmain.Generate("P_HTRX", "VIEW MODIFY PAY BONUS", "", "", UserID, System.DateTime.Now, EMPCODE, "VIEW", "VIEW OPERATION PERFORMED ON MODIFY BONUS", "MODIFY PAY BONUS", PERIOD, CYCLE);
                auditmain = null;

                //Bind lst
                if (Session["dtCodes"] != null)
                {
                    // Reads back the same table that was just stored in session and binds it to
                    // the allowance code grid.
                    dtCodes = ((DataTable)Session["dtCodes"]);
                }

                if (gvAllowanceCodes != null)
                {
                    gvAllowanceCodes.DataSource = dtCodes;
                    gvAllowanceCodes.DataBind();
                }

               DataTable dtForeignEarningsCodes;
                

                // The foreign code grid binds to the session currency table, or to null when that
                // table is absent.
                if (Session["tblcurrency"] != null)
                {
                    dtForeignEarningsCodes = (DataTable)Session["tblcurrency"];
                }
                else
                {
                    dtForeignEarningsCodes = null;
                }

                if (gvForeignCodes != null)
                {
                    gvForeignCodes.DataSource = dtForeignEarningsCodes;
                    gvForeignCodes.DataBind();
                }

                // Builds a two-row table: 'F' shows as NO and 'T' as YES. The value field is ID,
                // so on postback SelectedValue[0] gives the trial-mode character.
                DataTable tblTrialModeTemporary = new DataTable();

                tblTrialModeTemporary.Columns.Add("ID");
                tblTrialModeTemporary.Columns.Add("DESC");

                DataRow tblTrialModeTemporaryRow = tblTrialModeTemporary.NewRow();
                tblTrialModeTemporaryRow["ID"] = 'F';
                tblTrialModeTemporaryRow["DESC"] = "NO";

                tblTrialModeTemporary.Rows.Add(tblTrialModeTemporaryRow);

                tblTrialModeTemporaryRow = tblTrialModeTemporary.NewRow();
                tblTrialModeTemporaryRow["ID"] = 'T';
                tblTrialModeTemporaryRow["DESC"] = "YES";
                tblTrialModeTemporary.Rows.Add(tblTrialModeTemporaryRow);

                ddlTrialMode.DataValueField = "ID";
                ddlTrialMode.DataTextField = "DESC";
                ddlTrialMode.DataSource = tblTrialModeTemporary;
                ddlTrialMode.DataBind();

                ddlTrialMode.SelectedIndex = 0;

                RefreshDisplay();

                // Both base-page properties are set only on the first request.
                base.CheckForDataChanges = false;

                base.BypassPromptIds = new string[] { "btnBank1", "btnProrate", "btnCancel", "btnCancelCode1", "btnDeleteCancel", "btnDeleteOK", 
                                                      "btnHelpAllInfo", "btnNewAllow", "btnNext", "btnNPLABS", "btnOK", "btnOvertime", 
                                                      "btnPrevious", "btnRecalculate", "btnRestday", "btnRestdayCancel", "btnRestdayOK", "btnSaveNPL", "btnSaveOT",
                                                      "btnShift", "btnShiftCancel", "btnShiftOK", "btnTrialConvert", "btnTrialConvertOK", "btnTrialConvertCancel","ddlPeriod1", 
                                                      "ddlTrialMode","btnChangeFundSave", "btnChangeFundClose" };

                _OTInEditMode = false;
                _NPLInEditMode = false;
                _RDInEditMode = false;
                _SFInEditMode = false;
                _ALLOWInEditMode = false;

                // On the client, window.onbeforeunload is set to confirmExit and isClean is set to
                // false.
                ScriptManager.RegisterStartupScript(this.Page, typeof(string),
                           "JavascriptUnload", "window.onbeforeunload = confirmExit;isClean=false;", true);

                //Forcing to view employees by code number
                ddlSearchAllwType.Items.Add("DESC");
                // The list holds DESC and CODE. Index 1 selects CODE.
                ddlSearchAllwType.Items.Add("CODE");
                ddlSearchAllwType.SelectedIndex = 1;

                // The foreign code search uses the same two items and also defaults to CODE.
                ddlForeignCodeSelect.Items.Add("DESC");
                ddlForeignCodeSelect.Items.Add("CODE");
                ddlForeignCodeSelect.SelectedIndex = 1;

                var aTimeAdminSetup = new Library();

                // An empty employee code falls back to the employee textbox.
                if (EMPCODE == "")
                {
                    EMPCODE = txtEmployee1.Text;
                }

                // left is the first day of the period's month, built from the month and year parts
                // of PERIOD.
                DateTime left = aTimeAdminSetup.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));

                if (!(string.IsNullOrEmpty(EMPCODE)))
                {
                    // The clear-record popup appears only when both the termination date and the
                    // last payment date are set to something other than the sentinel, and both
                    // fall before the first day of the period. For example, with a May period,
                    // termination and last payment in April show the popup, while a last payment
                    // in May does not.
                    if (TERMINATIONDATE != DateTime.Parse("1900-01-01") &&
                        LASTPAYMENTDATE != DateTime.Parse("1900-01-01") &&
                        TERMINATIONDATE < left &&
                        LASTPAYMENTDATE < left)
                    {
                        ((Label)mpePopupDeleteEmployeeTrx.FindControl("lblDetailConfirmMessageEmployee1")).Text = "Clear employee record [" + EMPCODE + "] " + txtPaid.Text + " staff " + LASTPAYMENTDATE.ToString("dd/MM/yyyy");
                        mpePopupDeleteEmployeeTrx.Show();
                    }
                }

                // An empty or missing session employee table means the period has not been
                // processed, so a warning is shown.
                if (Session["tblEmployee"] == null || ((DataTable)Session["tblEmployee"]).Rows.Count <= 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Pay Period Not Processed Yet!", false, null);
                }

                // Pressing Enter in the close code box clicks the close code button and stops the
                // default submit.
                txtCloseCode1.Attributes.Add("onkeydown",

                                         "if(event.which || event.keyCode){" +

                                         "if ((event.which == 13) || (event.keyCode == 13)) {" +

                                         "document.getElementById('" + btnCloseCode1.ClientID + "').click();" +

                                         "return false;}} else {" +

                                         "return true}; ");
            }
            else
            {
                // On postback the trial mode is the first character of the dropdown's value, 'F'
                // or 'T'.
                TRIALMODE = ddlTrialMode.SelectedValue[0];
                RefreshDisplay();
            }

            // These checks run on every request, first load or postback.
            CheckNavButtons();
            CheckLockPeriod(false);

            // Each data row gets hover highlighting, and clicking it posts back "Select$" plus the
            // row index to the grid, which selects that row. An error on one row is swallowed and
            // the loop moves on to the next row.
            for (int nDC = 0; (gvForeignCodes != null) && (gvForeignCodes.Rows.Count > 0) && (nDC < gvForeignCodes.Rows.Count); nDC++)
            {
                try
                {
                    if (gvForeignCodes.Rows[nDC].RowType == DataControlRowType.DataRow)
                    {
                        gvForeignCodes.Rows[nDC].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                        gvForeignCodes.Rows[nDC].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                        gvForeignCodes.Rows[nDC].Attributes["onclick"] = this.Page.ClientScript.GetPostBackClientHyperlink(this.gvForeignCodes, "Select$" + gvForeignCodes.Rows[nDC].RowIndex);
                    }
                }
                catch (Exception ex)
                {
                    String s = ex.Message;
                }
            }

            for (int nDC = 0; (gvAllowanceCodes != null) && (gvAllowanceCodes.Rows.Count > 0) && (nDC < gvAllowanceCodes.Rows.Count); nDC++)
            {
                try
                {
                    if (gvAllowanceCodes.Rows[nDC].RowType == DataControlRowType.DataRow)
                    {
                        gvAllowanceCodes.Rows[nDC].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                        gvAllowanceCodes.Rows[nDC].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                        gvAllowanceCodes.Rows[nDC].Attributes["onclick"] = this.Page.ClientScript.GetPostBackClientHyperlink(this.gvAllowanceCodes, "Select$" + gvAllowanceCodes.Rows[nDC].RowIndex);

                        // Allowance code rows also get the background for prorated codes.
                        UpdateProratedBackgroundCellCodes(gvAllowanceCodes.Rows[nDC]);

                    }
                }
                catch (Exception ex)
                {
                    String s = ex.Message;
                }
            }
            // Hidden fields pass the cycle, period, trial flag and filter strings to the client.
            // The filters are padded with spaces so they can be joined with other text.
            hfCycle.Value = CYCLE;
            hfPeriod.Value = PERIOD;
            hfTrial.Value = TRIALMODE.ToString();
            hfQuery.Value = " " + this.XQUERY + this.UQUERY + " ";
            hfWageQuery.Value = " " + this.WQUERY + " ";

            // A second fallback covers an employee code that is still empty after the
            // first-request path.
            if (EMPCODE == "")
            {
                EMPCODE = txtEmployee1.Text;
            }

            if (PERIOD == "")
            {
                PERIOD = ddlPeriod1.Text;
            }

            // Session EMPCODE and PERIOD are taken from the controls rather than from the
            // variables, so the next request starts from what the screen shows.
            Session["EMPCODE"] = txtEmployee1.Text;
            Session["PERIOD"] = ddlPeriod1.Text;
            Session["CYCLE"] = CYCLE;

            // currentIDX is the row of the textbox employee in the session employee table, with 0
            // when it is not found.
            Session["currentIDX"] = GetEmployeeSelectedIndex(txtEmployee1.Text);

            // Closing and dropping the adapter here ends its use for this request. The next load
            // creates a new one.
            RunObj.CloseDB();
            RunObj = null;

            TIMING = DateTime.Now - STARTTIME;
            dTimedResults.Append("THIRD TIMED GROUP : " + TIMING.Minutes.ToString() + " minute(s) "
                                + TIMING.Seconds.ToString() + " second(s) "
                                + TIMING.Milliseconds.ToString() + " milli(s) ");

            // The JKN tables start hidden, and Page_PreRender makes the final choice.
            tblJKN.Visible = false;
            tblChangeFundJKN.Visible = false;
            // The message button's enabled state follows btnOK.
            btnPopupMessage.Enabled = btnOK.Enabled;
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Cycle "B" hides the no-pay, overtime, restday and shift panels and enables the
            // trial-mode dropdown. Any other cycle does the reverse.
            if (CYCLE == "B")
            {
                pnlNPLMain.Visible = false;
                pnlOvertimeMain.Visible = false;
                pnlRestdayMain.Visible = false;
                pnlShiftMain.Visible = false;
                celRestday.Visible = false;
                celShift.Visible = false;
                ddlTrialMode.Enabled = true;
            }
            else
            {
                pnlNPLMain.Visible = true;
                pnlOvertimeMain.Visible = true;
                pnlRestdayMain.Visible = true;
                pnlShiftMain.Visible = true;
                celRestday.Visible = true;
                celShift.Visible = true;
                ddlTrialMode.Enabled = false;
            }

            //0000000315 -Indonesia requirement
            tblJKN.Visible = false;
            tblChangeFundJKN.Visible = false;

            // For Indonesia the fund labels are renamed, prorate and fund levy are hidden and both
            // JKN tables are shown. The multi-currency check below runs afterwards and can hide
            // tblJKN again, so these two blocks must stay in this order.
            if (EPayrollSession.Country == "INDONESIA")
            {
                lblCPFEmployer2.Text = "JHT Employer";
                lblCPFEmployee2.Text = "JHT Employee"; ;
                lblSDF2.Text = "JST";
                lblFWL.Text = "Function";
                lblCPFWage3.Text = "Taxable Income";
                btnProrate.Visible = false;
                lblFundLevy.Visible = false;
                txtFundLevy.Visible = false;
                lblCPFContribution.Text = "JKN & JAMSOSTEK Contribution";
                lblAllowSCurCPFType.Text = "JST";
                lblCodeCPF.Text = "JST";

                tblJKN.Visible = true;

                //0000000626
                txtMSO2.Visible = false;
                //0000000646
                txtFWL2.Width = Unit.Percentage(90);

                //0000000313
                tblChangeFundJKN.Visible = true;
            }

            //0000000315
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                // In multi-currency mode tblJKN is hidden whatever the country block set.
                tblJKN.Visible = false;
            }

            //0000000316 -Customize Company message button

            if (EPayrollSession.Customize_Company != "LORVEBEX")
            {
                // The popup message button shows only for one fixed Customize_Company code.
                this.btnPopupMessage.Visible = false;
            }

            //Control multicurrency or not
            if (Session["EPayrollToken"] != null)
            {
                // The multi-currency flag is worked out again from the token, or false when there
                // is no token.
                _bMultiCur = ((EPayrollToken)(Session["EPayrollToken"])).sMultiCurrency == "MULTI" ? true : false;
            }
            else
            {
                _bMultiCur = false;
            }

            if (Page.IsPostBack == false)
            {
                // The currency check runs only on the first request.
                CurrencyCheck();
            }
        }

        /// <summary>
        /// Returns the column unchanged unless the session encryption flag is "T". When the flag is
        /// on and IsSelect is false, it returns Query.Encrypt of the column.
        /// </summary>
        public static string DoEncryptDecrypt(string column, bool IsSelect)
        {
            if (EPayrollSession.IsEncrypt == "T")
            {
                if (IsSelect)
                    column = Query.Decrypt(column, EPayrollSession.IsEncrypt) + column;
                else
                    column = Query.Encrypt(column, EPayrollSession.IsEncrypt);

                return column;
            }
            else
            {
                return column;
            }
        }

        /// <summary>
        /// Only decrypts, and only when the session encryption flag is "T". Otherwise the column
        /// comes back as given.
        /// </summary>
        public static string DoEncryptDecryptWithAlias(string column)
        {
            if (EPayrollSession.IsEncrypt == "T")
                column = Query.Decrypt(column, EPayrollSession.IsEncrypt);

            return column;
        }

        /// <summary>
        /// Works like the alias variant: decrypts when the flag is "T" and otherwise returns the
        /// input.
        /// </summary>
        public static string DoSumDecrypt(string column)
        {
            if (EPayrollSession.IsEncrypt == "T")
                column = Query.Decrypt(column, EPayrollSession.IsEncrypt);

            return column;
        }

        /// <summary>
        /// This instance version decrypts when IsSelect is true and encrypts when it is false, but
        /// only while the flag is "T".
        /// </summary>
        public string DoEncryptDecryptForOperator(string column, bool IsSelect)
        {
            if (EPayrollSession.IsEncrypt == "T")
            {
                if (IsSelect)
                    column = Query.Decrypt(column, EPayrollSession.IsEncrypt);
                else
                    column = Query.Encrypt(column, EPayrollSession.IsEncrypt);

                return column;
            }
            else
            {
                return column;
            }
        }

        /// <summary>
        /// The Query and WageQuery arguments are not read. TrialRun, Period and Cycle pass straight
        /// through. With no session token, only the user-level filter applies, and the wage filter
        /// is empty.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string GetEmployeeSearchID(string TrialRun, string Period, string Cycle, string Query, string WageQuery)
        {
            string sEmpNo = string.Empty;
            string sQuery = "";
            string sWageQuery = "";

            //Filters are rebuilt from the session token rather than taken from the page
            if (HttpContext.Current.Session != null && HttpContext.Current.Session["EPayrollToken"] != null)
            {
                EPayrollToken token = (EPayrollToken)HttpContext.Current.Session["EPayrollToken"];

                sQuery = token.XQuery;
                if (token.SCompanyCode != null &&
                    token.SCompanyCode != "" &&
                    token.SCompanyCode.Trim().ToUpper() != "ALL")
                {
                    sQuery = sQuery + " AND EMPLOYEE.COMPANYCODE='" + token.SCompanyCode.Replace("'", "''") + "' ";
                }

                if (token.SIsWageHIde != null && token.SIsWageHIde.ToUpper().Trim() == "Q")
                {
                    sWageQuery = token.WQUERY;
                }
            }

            try
            {
                // A failure in UserQuery leaves sQuery as it was, either the token filter or "".
                sQuery = sQuery + EMSGlobal.UserQuery();
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }

            // Both filters are padded with spaces before being passed to the adapter's static
            // lookup.
            sEmpNo = PayrollRunAdapter.GetEmployeeSearchID(TrialRun, Period, Cycle, " " + sQuery + " ", " " + sWageQuery + " ");

            return sEmpNo;
        }

        /// <summary>
        /// Searches the session employee table for the first row whose trimmed EMP_NO equals the
        /// trimmed code. For rows E1, E2, E3 and the code "E2 ", it returns 1. A missing table, an
        /// empty table, an empty code or no match all return 0, which looks the same as a match on
        /// the first row.
        /// </summary>
        public int GetEmployeeSelectedIndex(string EMPCODE)
        {
            int a = 0;

            DataTable dt = new DataTable();

            dt = Session["tblEmployee"] != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0 ? (DataTable)Session["tblEmployee"] : new DataTable();

            if (dt != null && dt.Rows.Count > 0 && !string.IsNullOrEmpty(EMPCODE))
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["EMP_NO"] != null && dt.Rows[i]["EMP_NO"].ToString().Trim() == EMPCODE.Trim())
                    {
                        a = i;
                        break;
                    }
                }
            }

            return a;
        }

        public void RaiseCallbackEvent(string eventArgument)
        {

        }
    }
}
