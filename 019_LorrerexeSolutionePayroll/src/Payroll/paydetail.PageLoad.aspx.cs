/*
 * Drives the payroll detail page for one employee, period and cycle. Page_Load resolves that
 * context from the session, the login token and the page's controls, with defaults at each step,
 * opens the database through a PayrollRunAdapter, and builds the employee filters. On first load,
 * or when the session has lost its employee table, it fills grids and dropdowns and writes an
 * audit entry; on later postbacks it only re-reads the trial mode. At the end it writes employee,
 * period and cycle back to the session for the next request and closes the connection.
 * Page_PreRender runs last and sets control visibility by country, company, user group and
 * casual-labour mode, overriding anything set earlier. The static web method rebuilds its filters
 * from the session, using the same text Page_Load puts into hidden fields.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using Lorrerex.PayrollCore;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data.SqlClient;
using System.Web.Services;
using Lorrerex.WebUtil;
using System.Drawing;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : EPayrollBasePage, ICallbackEventHandler
    {
        /// <summary>
        /// Runs after Page_Load and the control event handlers, so the visibility and enabled
        /// states set here are what the browser finally receives.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (base.Session["EPayrollToken"] != null)
            {
                // Worked out again here rather than reused from Page_Load, so the flag holds even
                // when Page_Load returned early at the hide-wage check.
                _bMultiCur = ((EPayrollToken)base.Session["EPayrollToken"]).sMultiCurrency == "MULTI" ? true : false;
            }
            else
            {
                _bMultiCur = false;
            }

            tblJKN.Visible = false;
            tblChangeFundJKN.Visible = false;
            chkComputeInco.Visible = false;

            // For an INDONESIA country setting, relabels the adjustment checkbox and shows the two
            // JKN tables and the INCO checkbox that were hidden just above.
            if (EPayrollSession.Country == "INDONESIA")
            {
                chkIsAdjustBasic.Text = "Adjustmet?";
                chkIsAdjustBasic.ToolTip  = "Adjust Basic Salary, Income Tax (INCO) and Tax Refund (TFUND)";

                tblJKN.Visible = true;
                tblChangeFundJKN.Visible = true;
                chkComputeInco.Visible = true;
            }

            // Must follow the country block: for multi-currency sessions tblJKN stays hidden even
            // in Indonesia, because this reverses the earlier line that showed it.
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                tblJKN.Visible = false;
            }

            // The calculation-text button stays visible only when both conditions hold, group
            // "ADM" and country INDONESIA; failing either one hides it.
            if (EPayrollSession.sGroupId != "ADM" || EPayrollSession.Country != "INDONESIA")
            {
                btnGenerateCalcText.Visible = false;
            }

            if (EPayrollSession.Customize_Company != "LORVEBEX")
            {
                btnPopupMessage.Visible = false;
                // Copies the enabled state of btnOK onto the popup button even though the button
                // is hidden here.
                btnPopupMessage.Enabled = btnOK.Enabled;
            }

            if (EPayrollSession.Customize_Company != "BS")
            {
                btnPopupVol.Visible = false;
            }

            // Casual-labour mode disables every editing and recalculation button, so the page
            // becomes view-only.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                btnCancel.Enabled = false;
                btnRecalculate.Enabled = false;
                btnOK.Enabled = false;
                btnProrate.Enabled = false;
                btnTrialConvert.Enabled = false;
                btnSaveRemark.Enabled = false;
            }

            // Indonesian labels replace the default contribution captions, and the prorate button
            // and fund-levy fields are hidden; txtFWL2 widens to 90% to fill the space left by the
            // hidden txtMSO2.
            if (EPayrollSession.Country == "INDONESIA")
            {
                lblCPFEmployer2.Text = "JHT Employer";
                lblCPFEmployee2.Text = "JHT Employee";
                lblSDF2.Text = "JST";
                lblFWL.Text = "Function";
                lblCPFWage3.Text = "Taxable Income";
                btnProrate.Visible = false;
                lblFundLevy.Visible = false;
                txtFundLevy.Visible = false;
                lblCPFContribution.Text = "JKN & JAMSOSTEK Contribution";
                lblAllowSCurCPFType.Text = "JST";
                lblCodeCPF.Text = "JST";
                txtMSO2.Visible = false;
                txtFWL2.Width = Unit.Percentage(90);
            }

            // Clears the adjustment checkbox as well as hiding it, so a hidden box can never post
            // back as checked.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                chkIsAdjustBasic.Visible = false;
                chkIsAdjustBasic.Checked = false;
                btnProrate.Enabled = false;
                btnTrialConvert.Enabled = false;
            }

            if (!IsPostBack)
            {
                CurrencyCheck();
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            #region Hide Wage
            // A session flagged "Y" for hidden wages is refused unless modify-page entry is
            // allowed; the method returns before the database is opened, so none of the state
            // below is set up.
            if (EPayrollSession.sIsWageHIde == "Y")
            {
                if(!EPayrollSession.IsEnabledEntryInModifyPageWithHideWage)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "You are not authorized to see this page.", false);
                    CYCLE = LoginSession.Cycle;
                    CheckNavButtons();
                    btnGenerateCalcText.Visible = false;
                    return;
                }
            }
            #endregion

            STARTTIME = System.DateTime.Now;
            // RunObj is set to null at the end of every Page_Load, so this normally builds a new
            // adapter on each request.
            RunObj = (RunObj == null) ? new PayrollRunAdapter() : RunObj;
            // Registers a client function CallServer(arg, context) that starts an ASP.NET callback
            // to this page and hands the answer to the client-side ReceiveServerData.
            string cbReference = Page.ClientScript.GetCallbackEventReference(this, "arg", "ReceiveServerData", "context");            string callbackScript;
            callbackScript = "function CallServer(arg, context){ " + cbReference + "; }";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "CallServer", callbackScript, true);

            Session["bRowEditing"] = true;

            _sNPLToolTip = GetNoPayLegend();
            _sAbsentToolTip = GetAbsentLegend();
            Lorrerex.PayrollCore.DataAccess._EMP_PROS.CustomizeCompany = EPayrollSession.Customize_Company;

            #region INITIALIZE HEADERS FOR GRIDS AND CONTROLS
            InitializeHeaders();
            #endregion

            // Everything from here until CloseDB at the end works on this single open connection.
            RunObj.OpenDB();

            #region VARIABLES' INITIALIZATION, CONNGRABBING

            #region BATCH INITIALIZATION
            // An empty batch box falls back to "DEFAULT", and that value is written back into the
            // box so the next postback reads it directly.
            if (!string.IsNullOrEmpty(txtBatch.Text))
            {
                _BATCH_GROUP = txtBatch.Text.Trim();
            }
            else
            {
                _BATCH_GROUP = "DEFAULT";
                txtBatch.Text = _BATCH_GROUP;
            }

            #endregion

            // Fills CYCLE, PERIOD, the query strings and the company and user fields through ref
            // parameters. On failure an error message is shown but loading continues; several of
            // these values are replaced by session and token values further down.
            if (!RunObj.InitializeData("E", _BATCH_GROUP, ref CYCLE, ref PERIOD, ref XQUERY, ref UQUERY, ref _BQUERY, ref _sCountry, ref _sDBName,
                ref _sCompanyCode, ref _sCompanyName, ref _sUser, ref _sUserId, ref _sServer))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "INITIALIZE DATA FAILED: " + RunObj.ErrMsg, false);
            }

            // Keeps the adapter's connection and transaction so they can be put back onto RunObj
            // and passed to the data-access objects during first-load setup.
            CONNECTIONS = RunObj.DB.dbConn;
            TRANSACTIONS = RunObj.DB.dbTrans;

            if (base.Session["EPayrollToken"] != null)
            {
                _bMultiCur = ((EPayrollToken)base.Session["EPayrollToken"]).sMultiCurrency == "MULTI" ? true : false;
            }
            else
            {
                _bMultiCur = false;
            }

            if (Session["LoginToken"] != null)
            {
                UserID = ((LoginToken)Session["LoginToken"]).EmpNo;
            }
            else
            {
                UserID = "-1";
            }

            // Employee resolution order: the session's EMPCODE, then EMP_NO of the first row in
            // the session employee table (empty string if blank), then "-1" when there is no
            // table. An empty result is replaced near the end by the employee textbox.
            if (Session["EMPCODE"] != null)
            {
                EMPCODE = (string)Session["EMPCODE"];
            }
            else
            {
                if (Session["tblEmployee"] != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0)
                {
                    EMPCODE = (((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"] != null
                        && !string.IsNullOrEmpty(((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString()))
                        ? ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString() : "";
                }
                else
                {
                    EMPCODE = "-1";
                }
            }

            // Period resolution order: the session value, then the first period in the dropdown,
            // then the current year plus a two-digit month (month 7 becomes "07"), for example a
            // four-digit year followed by "07".
            if (Session["PERIOD"] != null)
            {
                PERIOD = (string)Session["PERIOD"];
            }
            else
            {
                if (ddlPeriod1.Items.Count > 0)
                {
                    PERIOD = ddlPeriod1.Items[0].Text;
                }
                else
                {
                    PERIOD = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
                }
            }
            if(PERIOD != null && PERIOD != "")
            {
                PERIOD = PERIOD.ToUpper().Trim();
            }
            // The login token's cycle wins over the value from InitializeData; with no usable
            // token cycle the page falls back to "E".
            if (((LoginToken)HttpContext.Current.Session["LoginToken"]) != null &&
               ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle != null &&
               ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.Trim() != "")
            {
                CYCLE = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.Trim();
            }
            else
            {
                CYCLE = "E";
            }
            if (CYCLE != null && CYCLE != "")
            {
                CYCLE = CYCLE.ToUpper().Trim();
            }
            if (Session["IS_SEMI_MTH"] != null)
            {
                IS_SEMI_MTH = (string)Session["IS_SEMI_MTH"];
            }
            else
            {
                IS_SEMI_MTH = "";
            }
            if (Session["PAY_TYPE"] != null)
            {
                PAY_TYPE = (string)Session["PAY_TYPE"];
            }
            else
            {
                PAY_TYPE = "";
            }
            // The 1900-01-01 fallback dates parse the same in any culture, because day and month
            // are both 01.
            if (Session["DOB"] != null)
            {
                DOB = (DateTime)Session["DOB"];
            }
            else
            {
                DOB = DateTime.Parse("01/01/1900");
            }
            if (Session["FUND_LEVY"] != null)
            {
                FUND_LEVY = (string)Session["FUND_LEVY"];
            }
            else
            {
                FUND_LEVY = "";
            }
            if (Session["PR_APPROVE_DATE"] != null)
            {
                PR_APPROVE_DATE = (DateTime)Session["PR_APPROVE_DATE"];
            }
            else
            {
                PR_APPROVE_DATE = DateTime.Parse("01/01/1900");
            }
            if (Session["PAYGROUP"] != null)
            {
                PAYGROUP = (string)Session["PAYGROUP"];
            }
            else
            {
                PAYGROUP = "";
            }
            if (Session["LOCAL_CURR_CODE"] != null)
            {
                LOCAL_CURR_CODE = (string)Session["LOCAL_CURR_CODE"];
            }
            else
            {
                LOCAL_CURR_CODE = "";
            }
            if (Session["FCURR_CODE"] != null)
            {
                FCURR_CODE = (string)Session["FCURR_CODE"];
            }
            else
            {
                FCURR_CODE = "";
            }
            #endregion

            // Called for any non-empty EMPCODE, including the "-1" placeholder.
            SCRIPT_EMP_RUN = !string.IsNullOrEmpty(EMPCODE) ? GetEmployeeScriptCount(EMPCODE) : false;

            #region SECURITY QUERIES
            try
            {
                if (HttpContext.Current.Session["EPayrollToken"] != null)
                {
                    // The employee filter comes from the token's XQuery. A company code other than
                    // empty or "ALL" adds an EMPLOYEE.COMPANYCODE condition, with single quotes
                    // doubled inside the literal, so A'B becomes 'A''B'.
                    XQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                    LOCKBASICSALARY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).IsLockBasicSalary;
                    HIDEWAGE = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                    // A wage filter applies only when the hide-wage setting is "Q". Any other
                    // value, "Y" included, leaves WQUERY empty.
                    if (HIDEWAGE != null && HIDEWAGE.ToUpper().Trim() == "Q")
                    {
                        WQUERY = ((EPayrollToken)Session["EPayrollToken"]).WQUERY;
                    }
                    else
                    {
                        WQUERY = "";
                    }
                    XQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                    if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != null &&
                        ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" &&
                        ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim().ToUpper() != "ALL")
                    {
                        XQUERY = XQUERY + " AND EMPLOYEE.COMPANYCODE='" +
                                 ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' ";
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            // A failure in UserQuery turns into an empty user filter, so the page loads without
            // that condition.
            try
            {
                UQUERY = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            }
            catch (Exception ex)
            {
                UQUERY = "";
                ex.Message.ToString();
            }
            #endregion

            #region CYCLE-BASED SETTINGS
            // Cycle "B" hides the no-pay, overtime, rest-day and shift sections and is the only
            // cycle where the trial-mode dropdown can be changed.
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
            #endregion

            #region FILL IN DROPDOWNS AND INITIALIZE GRIDS
            // Full setup runs on the first request, and also on a postback whose session has lost
            // tblEmployee, so an expired session gets rebuilt instead of failing.
            if (!Page.IsPostBack || Session["tblEmployee"] == null)
            {
                GC.Collect();
                #region INITIALIZE SEARCH FRAME

                // Points the employee search frame at EmployeeSearch.aspx with the current period,
                // cycle and trial flag; the attribute is added if it is missing, otherwise
                // overwritten.
                if (IFrameEmpSearch.Attributes["src"] == null)
                {
                    IFrameEmpSearch.Attributes.Add("src", "../PayrollSetup/EmployeeSearch.aspx?param=PR&period="
                        + PERIOD + "&cycle=" + CYCLE + "&Istrial=" + TRIALMODE.ToString());
                }
                else
                {
                    IFrameEmpSearch.Attributes["src"] = "../PayrollSetup/EmployeeSearch.aspx?param=PR&period="
                        + PERIOD + "&cycle=" + CYCLE + "&Istrial=" + TRIALMODE.ToString();
                }
                #endregion

                // On a full setup a non-empty period on the login token overrides the session or
                // dropdown period chosen above.
                if (((LoginToken)HttpContext.Current.Session["LoginToken"]) != null &&
                    ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period != null &&
                    ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim() != "")
                {
                    PERIOD = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim();
                }

                RunObj = (RunObj == null) ? new PayrollRunAdapter() : RunObj;
                // Puts the connection and transaction captured after InitializeData back onto
                // every field of the adapter, so the calls below share them.
                RunObj.DB.dbConn = CONNECTIONS;
                RunObj.DB.dbTrans = TRANSACTIONS;
                RunObj.CONNECTIONS = CONNECTIONS;
                RunObj.TRANSACTIONS = TRANSACTIONS;
                RunObj.DB.TRANSACTIONS = TRANSACTIONS;

                // Fetches the employees covered by the wage filter into the session. On failure
                // only a message is shown, and the session keeps whatever it held before.
                if (!RunObj.GetHideWageEmployees(WQUERY, ref _dtHideWageEmployees))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "An error occured! Please try again.", false);
                }
                else
                {
                    Session["dtHideWageEmployees"] = _dtHideWageEmployees;
                }

                // Each full setup starts in non-trial mode, matching the "NO" entry selected in
                // ddlTrialMode below.
                TRIALMODE = 'F';

                #region ADD COLORS TO LIST BOXES
                txtCPFEmployer1.BackColor = Color.FromArgb(236, 236, 236);
                txtCPFEmployee1.BackColor = Color.FromArgb(236, 236, 236);
                txtCPFWage1.BackColor = Color.FromArgb(236, 236, 236);
                txtSDFSummary1.BackColor = Color.FromArgb(236, 236, 236);
                txtFWLSummary1.BackColor = Color.FromArgb(236, 236, 236);
                txtMSOSummary1.BackColor = Color.FromArgb(236, 236, 236);

                // These client hooks call SetDivPosition or RetrieveDivPosition around grid edits,
                // which by their names save and restore the scroll position of the grid
                // containers.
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
                #endregion

                InitializeGrid();

                #region INITIALIZE MAIN TABLE AND FILL IN DROPDOWNS
                FillEmployees();

                if (txtName.Value != null && !String.IsNullOrEmpty(txtName.Value))
                {
                    EMPNAME = txtName.Value.Trim();
                }
                else
                {
                    EMPNAME = "";
                }

                Library objLibrary = new Library();
                // Takes the year from the first four characters of PERIOD, so PERIOD must be at
                // least four characters long here; "202403" gives 2024, and the dropdown lists
                // Library's periods for that year before the current period is selected.
                ddlPeriod1.DataSource = objLibrary.PeriodInAYear(Convert.ToInt32(PERIOD.Substring(0, 4)));
                ddlPeriod1.DataBind();

                ddlPeriod1.Text = PERIOD;

                objLibrary = null;

                #endregion

                #region GET CURRENCY CODE
                // Currency codes reach the session only when LoadAll succeeds; otherwise the
                // session keeps its earlier table, if it has one.
                Lorrerex.PayrollCore.DataAccess._CURRENCY currencyobj = new Lorrerex.PayrollCore.DataAccess._CURRENCY(CONNECTIONS, TRANSACTIONS);
                if (currencyobj.LoadAll())
                {
                    currencycodes = currencyobj.GetDataSet.Tables[0];
                    Session["currencycodes"] = currencycodes;
                }
                #endregion

                #region INITIALIZE ALLOWANCE AND PAY CODES

                int CALENDARYEAR;
                // Uses the same four-character year rule, but falls back to the current year when
                // PERIOD is too short.
                if (PERIOD != null && PERIOD.Length >= 4)
                {
                    CALENDARYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
                }
                else
                {
                    CALENDARYEAR = DateTime.Now.Year;
                }

                dtCodes.Clear();
                dtCodes = RunObj.GetAllowanceCodes(CALENDARYEAR.ToString());

                // dTimedResults collects elapsed-time lines. STARTTIME is reset after each group
                // so every entry measures only the work since the previous reset.
                TIMING = System.DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (ALLOWANCE CODES INITIALIZING): " + TIMING.Minutes.ToString() + " min(s) " +
                                         TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n\r");

                STARTTIME = System.DateTime.Now;

                // Row editing is switched off again after being set true at the top of the method,
                // but only on the full-setup path.
                Session["dtCodes"] = dtCodes;
                Session["bRowEditing"] = false;
                #endregion


                #region SET SECOND TIMER               

                TIMING = System.DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP : " + TIMING.Minutes.ToString() + " minute(s) " +
                                         TIMING.Seconds.ToString() + " second(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n\r");

                STARTTIME = System.DateTime.Now;

                #endregion

                #region FETCH NEW DATA INTO DATATABLE AND GRIDVIEWS

                // Loads the selected employee's pay data into the page's tables and grids.
                Refresh();

                TIMING = System.DateTime.Now - STARTTIME;
                dTimedResults.Append("REFRESH() FUNCTION : " + TIMING.Minutes.ToString() + " minute(s) " +
                                         TIMING.Seconds.ToString() + " second(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n\r");

                #endregion

                #region GENERATE AUDIT LOG
                STARTTIME = System.DateTime.Now;

                // Writes a VIEW audit record for this employee, period and cycle on each full
                // setup, not on ordinary postbacks.
                auditmain = new Lorrerex.PayrollCore.BusinessLogic.AUDIT(CONNECTIONS, TRANSACTIONS);
                auditmain.Generate("P_HTRX", "VIEW MODIFY PAY RECORD", "", "",
                    UserID, System.DateTime.Now, EMPCODE, "VIEW",
                    "VIEW OPERATION PERFORMED ON MODIFY PAY", "MODIFY PAY RECORD", PERIOD, CYCLE);
                auditmain = null;

                #endregion

                #region ALLOWANCE CODES DATASET

                // Reads the codes table back from the session, which at this point holds the same
                // table stored just above.
                if (Session["dtCodes"] != null)
                {
                    dtCodes = (DataTable)Session["dtCodes"];
                }

                if (gvAllowanceCodes != null)
                {
                    gvAllowanceCodes.DataSource = dtCodes;
                    gvAllowanceCodes.DataBind();
                }

                #endregion

                DataTable dtValues;
                // With no "tblcurrency" in the session the grid is bound to null and shows no
                // rows.
                if (Session["tblcurrency"] != null)
                {
                    dtValues = (DataTable)Session["tblcurrency"];
                }
                else
                {
                    dtValues = null;
                }

                if (gvForeignCodes != null)
                {
                    gvForeignCodes.DataSource = dtValues;
                    gvForeignCodes.DataBind();
                }

                // A two-row table gives the trial-mode dropdown the values 'F' (NO) and 'T' (YES);
                // index 0 selects 'F', matching TRIALMODE above.
                DataTable dt = new DataTable();
                dt.Columns.Add("ID");
                dt.Columns.Add("DESC");
                DataRow dr = dt.NewRow();
                dr["ID"] = 'F';
                dr["DESC"] = "NO";
                dt.Rows.Add(dr);
                dr = dt.NewRow();
                dr["ID"] = 'T';
                dr["DESC"] = "YES";
                dt.Rows.Add(dr);
                ddlTrialMode.DataValueField = "ID";
                ddlTrialMode.DataTextField = "DESC";
                ddlTrialMode.DataSource = dt;
                ddlTrialMode.DataBind();
                ddlTrialMode.SelectedIndex = 0;

                #region INITIALIZE CONTROLS

                RefreshDisplay();

                #endregion

                #region BYPASS CLIENT PROMPT

                // Turns data-change checking off and lists the control IDs to exempt, alongside
                // the onbeforeunload confirmExit hook registered below.
                CheckForDataChanges = false;
                BypassPromptIds = new string[]
				{
					"btnBank1",
					"btnProrate",
                    "btnCancel",
					"btnCancelCode1",
                    "btnDeleteCancel",
					"btnDeleteOK",
					"btnHelpAllInfo",
					"btnNewAllow",
					"btnNext",
					"btnNPLABS",
					"btnOK",
					"btnOvertime",
					"btnPrevious",
					"btnRecalculate",
                    "btnRestday",
                    "btnRestdayCancel",
                    "btnRestdayOK",
					"btnSaveNPL",
                    "btnSaveOT",
                    "btnShift",
                    "btnShiftCancel",
                    "btnShiftOK",
                    "btnTrialConvert",
                    "btnTrialConvertOK",
                    "btnTrialConvertCancel",
					"ddlPeriod1",
					"ddlTrialMode",
                    "btnChangeFundSave",
                    "btnChangeFundClose"
				};

                _OTInEditMode = false;
                _NPLInEditMode = false;
                _RDInEditMode = false;
                _SFInEditMode = false;
                _ALLOWInEditMode = false;

                // Registered through ScriptManager, so the unload prompt hook is also emitted
                // during partial-page updates.
                System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, typeof(string), "JavascriptUnload", "window.onbeforeunload = confirmExit;isClean=false;", true);

                #endregion

                #region DROPDOWN LIST SEARCH BOX INITIALIZATION
                // Items are added in the order DESC then CODE, so index 1 makes CODE the default
                // search field.
                ddlSearchAllwType.Items.Add("DESC");
                ddlSearchAllwType.Items.Add("CODE");

                ddlSearchAllwType.SelectedIndex = 1;

                ddlForeignCodeSelect.Items.Add("DESC");
                ddlForeignCodeSelect.Items.Add("CODE");

                ddlForeignCodeSelect.SelectedIndex = 1;
                #endregion

                DoCheckExpiredEmployee();
                // When the employee table is still empty after setup, the page warns that the
                // period has not been processed.
                if (Session["tblEmployee"] == null || ((DataTable)Session["tblEmployee"]).Rows.Count <= 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Pay Period Not Processed Yet!", false);
                }
            }
            else
            {
                // On an ordinary postback the trial flag is the first character of the selected
                // value, 'F' or 'T'.
                TRIALMODE = ddlTrialMode.SelectedValue[0];
                RefreshDisplay();
            }
            #endregion

            CheckNavButtons();
            CheckLockPeriod(false);

            // Runs on every request because row attributes are not kept between postbacks. Each
            // data row gets hover styling and a click that posts "Select$index" back to the grid;
            // a row that throws is skipped without stopping the loop.
            for (int i = 0; gvForeignCodes != null && gvForeignCodes.Rows.Count > 0 && i < gvForeignCodes.Rows.Count; i++)
            {
                try
                {
                    if (gvForeignCodes.Rows[i].RowType == DataControlRowType.DataRow)
                    {
                        gvForeignCodes.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                        gvForeignCodes.Rows[i].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                        gvForeignCodes.Rows[i].Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(this.gvForeignCodes,
                            "Select$" + gvForeignCodes.Rows[i].RowIndex);
                    }
                }
                catch(Exception ex) { string foo = ex.Message; }
            }

            for (int i = 0; gvAllowanceCodes != null && gvAllowanceCodes.Rows.Count > 0 && i < gvAllowanceCodes.Rows.Count; i++)
            {
                try
                {
                    if (gvAllowanceCodes.Rows[i].RowType == DataControlRowType.DataRow)
                    {
                        gvAllowanceCodes.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                        gvAllowanceCodes.Rows[i].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                        gvAllowanceCodes.Rows[i].Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(this.gvAllowanceCodes,
                            "Select$" + gvAllowanceCodes.Rows[i].RowIndex);
                        // Also recolours prorated allowance codes in each row.
                        UpdateProratedBackgroundCellCodes(gvAllowanceCodes.Rows[i]);
                    }
                }
                catch(Exception ex) { string foo = ex.Message; }
            }

            hfCycle.Value = CYCLE;
            hfPeriod.Value = PERIOD;
            hfTrial.Value = TRIALMODE.ToString();
            // The hidden fields carry the filters to client script, padded with spaces in the same
            // " filter " form that GetSessionSearchQuery and GetSessionWageQuery produce.
            hfQuery.Value = " " + XQUERY + UQUERY + " ";
            hfWageQuery.Value = " " + WQUERY + " ";

            // Fallbacks for context left empty, taken from the controls as they stand after setup.
            if (EMPCODE == "")
            {
                EMPCODE = txtEmployee1.Text;
            }

            if (PERIOD == "")
            {
                PERIOD = ddlPeriod1.Text;
            }

            // These session values are what the next request reads first at the top of Page_Load,
            // so the page reopens on the same employee and period.
            Session["EMPCODE"] = txtEmployee1.Text;
            Session["PERIOD"] = ddlPeriod1.Text;
            Session["CYCLE"] = CYCLE;
            // Index of the shown employee in the session employee table; 0 when no row matches.
            Session["currentIDX"] = GetEmployeeSelectedIndex(txtEmployee1.Text);

            // Closes the connection opened at the start and drops the adapter; the next request
            // creates a new one.
            RunObj.CloseDB();
            RunObj = null;

            TIMING = System.DateTime.Now - STARTTIME;
            dTimedResults.Append("THIRD TIMED GROUP : " + TIMING.Minutes.ToString() + " minute(s) " +
                                     TIMING.Seconds.ToString() + " second(s) " + TIMING.Milliseconds.ToString() + " milli(s) ");
        }

        /// <summary>
        /// Loads the allowance and deduction codes for the login year through the allowance
        /// service, using the page's access token, and binds them to the popup grid. When the
        /// service returns null the grid keeps its old data but is still coloured.
        /// </summary>
        private void AllowDeducDataBindingPopup()
        {
            Allowance myAllowance = new Allowance();            AllowanceService.AllowanceBALClient myService = new AllowanceService.AllowanceBALClient();
            DataSet ds = new DataSet();
            DataTable dtAllowance;
            AccessToken token = GetAccessToken();

            myAllowance.Period.Year = LoginSession.Year;

            ds = myService.LoadByYear(myAllowance.Period, token);

            if (ds == null)
            {

                dtAllowance = null;
            }
            else
            {

                dtAllowance = ds.Tables[0];
                gvAllowDeducPopup.DataSource = dtAllowance;
                gvAllowDeducPopup.DataBind();
                // Columns are hidden after DataBind, so the loop below can still read the text
                // already bound into cells 8 and 9.
                if (gvAllowDeducPopup.Columns.Count > 0)
                {
                    gvAllowDeducPopup.Columns[0].Visible = false;
                }
                if (gvAllowDeducPopup.Columns.Count > 0)
                {
                    gvAllowDeducPopup.Columns[8].Visible = false;
                }
                if (gvAllowDeducPopup.Columns.Count > 0)
                {
                    gvAllowDeducPopup.Columns[9].Visible = false;
                }
            }
            // Cell 1 turns yellow when cell 8 is "T" and sky blue when cell 9 is "T"; when both
            // are "T" the later check wins and the cell is sky blue.
            for (int i = 0; i < gvAllowDeducPopup.Rows.Count; i++)
            {
                if (gvAllowDeducPopup.Rows[i].Cells[8].Text == "T")
                {

                    gvAllowDeducPopup.Rows[i].Cells[1].BackColor = Color.Yellow;
                }
                if (gvAllowDeducPopup.Rows[i].Cells[9].Text == "T")
                {
                    gvAllowDeducPopup.Rows[i].Cells[1].BackColor = Color.SkyBlue;
                }
            }

        }
        /// <summary>
        /// Makes each popup row clickable. The click handler is set twice, and the second
        /// assignment replaces the postback, so a click calls the client function GetValue with the
        /// code and description instead of posting back.
        /// </summary>
        protected void gvAllowDeducPopup_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {

                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                e.Row.Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(this.gvAllowDeducPopup, "Select$" + e.Row.RowIndex);

                string field1_value = e.Row.Cells[1].Text.ToString().Trim();
                string field2_value = e.Row.Cells[2].Text.ToString().Trim();
                // Only the first cell is HTML-decoded, so entities such as &amp; reach GetValue as
                // real characters; the second cell is passed as rendered.
                field1_value = HttpUtility.HtmlDecode(field1_value);


                // Backslashes are doubled before quotes are escaped so the added escapes are not
                // doubled again; a value A'B\C is emitted as 'A\'B\\C' inside the JavaScript
                // string.
                e.Row.Attributes["onclick"] = string.Format("javascript:GetValue('{0}','{1}');", field1_value.Replace("\\", "\\\\").Replace("'", "\\'"), field2_value.Replace("\\", "\\\\").Replace("'", "\\'"));


            }

            if (e.Row.RowType == DataControlRowType.DataRow)
            {

                // The first four cells of every data row get the "locked" CSS class.
                e.Row.Cells[0].CssClass = "locked";
                e.Row.Cells[1].CssClass = "locked";
                e.Row.Cells[2].CssClass = "locked";
                e.Row.Cells[3].CssClass = "locked";

            }
        }

        /// <summary>
        /// The Query and WageQuery sent by the client are ignored and rebuilt from the session.
        /// When modify-page entry with hidden wages is enabled, the wage filter is dropped entirely
        /// before the adapter searches.
        /// </summary>
        [WebMethod]
        public static string GetEmployeeSearchID(string TrialRun, string Period, string Cycle, string Query, string WageQuery)
        {
            Query = GetSessionSearchQuery();
            WageQuery = GetSessionWageQuery();
            if(EPayrollSession.IsEnabledEntryInModifyPageWithHideWage)
                WageQuery= string.Empty;
            return Adapters.PayrollRunAdapter.GetEmployeeSearchID(TrialRun, Period, Cycle, Query, WageQuery);
        }

        /// <summary>
        /// Rebuilds the same filter Page_Load puts into hfQuery: the token's XQuery plus the
        /// company condition, then the user query, padded with spaces. Any failure leaves that part
        /// empty, so the result can be just two spaces.
        /// </summary>
        private static string GetSessionSearchQuery()
        {
            string query = "";
            try
            {
                if (HttpContext.Current.Session != null && HttpContext.Current.Session["EPayrollToken"] != null)
                {
                    EPayrollToken token = (EPayrollToken)HttpContext.Current.Session["EPayrollToken"];
                    query = token.XQuery;
                    if (token.SCompanyCode != null && token.SCompanyCode != "" &&
                        token.SCompanyCode.Trim().ToUpper() != "ALL")
                    {
                        query = query + " AND EMPLOYEE.COMPANYCODE='" + token.SCompanyCode.Replace("'", "''") + "' ";
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            string userQuery;
            try
            {
                userQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            }
            catch (Exception ex)
            {
                userQuery = "";
                ex.Message.ToString();
            }
            return " " + query + userQuery + " ";
        }

        /// <summary>
        /// Returns the token's WQUERY only for hide-wage setting "Q"; in every other case it
        /// returns two spaces.
        /// </summary>
        private static string GetSessionWageQuery()
        {
            string wageQuery = "";
            try
            {
                if (HttpContext.Current.Session != null && HttpContext.Current.Session["EPayrollToken"] != null)
                {
                    EPayrollToken token = (EPayrollToken)HttpContext.Current.Session["EPayrollToken"];
                    if (token.SIsWageHIde != null && token.SIsWageHIde.ToUpper().Trim() == "Q")
                    {
                        wageQuery = token.WQUERY;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return " " + wageQuery + " ";
        }

        /// <summary>
        /// Linear search of the session employee table for the first row whose trimmed EMP_NO
        /// equals the trimmed code. Rows "100" and "200 " with code "200" give 1; no match, an
        /// empty code or an empty table gives 0.
        /// </summary>
        public int GetEmployeeSelectedIndex(string EMPCODE)
        {
            int selectedIndex = 0;
            DataTable dtEmployees = (Session["tblEmployee"] != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0) ?
                                     (DataTable)Session["tblEmployee"] : new DataTable();

            if (dtEmployees != null && dtEmployees.Rows.Count > 0 && !String.IsNullOrEmpty(EMPCODE))
            {
                for (int i = 0; i < dtEmployees.Rows.Count; i++)
                {
                    if (dtEmployees.Rows[i]["EMP_NO"] != null &&
                        dtEmployees.Rows[i]["EMP_NO"].ToString().Trim() == EMPCODE.Trim())
                    {
                        selectedIndex = i;
                        break;
                    }
                }
            }

            return selectedIndex;
        }
        #region AJAX FUNCTIONS
        public void RaiseCallbackEvent(string eventArgument)
        {

        }
        #endregion
    }
}
