/*
 * Loads a payroll detail page for one employee and period, then adjusts its panels before
 * rendering, and offers static helpers for client calls and column encryption. Page_Load first
 * turns away users whose wage-hide flag is "Y". Otherwise it opens the database through RunObj and
 * copies filters and state out of session into page fields. On a first load it binds grids,
 * dropdowns and allowance codes, refreshes the display and writes an audit entry. Every path that
 * opens RunObj ends by writing hidden fields and session keys and then closing RunObj, so all
 * database work sits between OpenDB and CloseDB. Page_PreRender later shows or hides panels by
 * CYCLE, country and currency mode.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Drawing;
using System.Web.Services;
using System.Web.Configuration;
using System.Data.OleDb;
using AjaxControlToolkit;
using Newtonsoft.Json;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Payroll;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.BusinessLogic;
using TABLECONSTANT = Lorrerex.PayrollCore.DataAccess;


namespace Lorrerex.eSolution.ePayroll.Payroll
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class paydetailspecial : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // A wage-hide value of "Y" ends the load at once, before RunObj is opened, so nothing
            // needs closing on this path; CYCLE is taken from LoginSession so CheckNavButtons
            // still has a cycle to work with.
            if (EPayrollSession.sIsWageHIde == "Y")
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "You are not authorized to see this page.");

                CYCLE = LoginSession.Cycle;
                CheckNavButtons();

                return;
            }

            STARTTIME = DateTime.Now;
            // RunObj is set to null at the end of each load, so a new adapter is normally created
            // here for each request.
            RunObj = RunObj != null ? RunObj : new PayrollRunAdapter();
            // This is set on the type through the namespace alias, before any data is loaded in
            // this request.
            TABLECONSTANT._EMP_PROS.CustomizeCompany = EPayrollSession.Customize_Company;
            // Builds client script that defines CallServer(arg, context); calling it starts an
            // ASP.NET callback to this page, and the client function ReceiveServerData receives
            // the reply.
            string cbReference = Page.ClientScript.GetCallbackEventReference(this,"arg", "ReceiveServerData", "context");
            String callbackScript;
            callbackScript = "function CallServer(arg, context){ " + cbReference + "; }";
            Page.ClientScript.RegisterClientScriptBlock(GetType(),"CallServer", callbackScript, true);
            // Flagged true for the length of the load; the first-load branch sets it back to false
            // once the codes are in session.
            Session["bRowEditing"] = true;
            _sNPLToolTip = GetNoPayLegend();
            _sAbsentToolTip = GetAbsentLegend();
            InitializeHeaders();
            // The connection opened here stays open until CloseDB near the end of Page_Load;
            // CONNECTIONS and TRANSACTIONS below are captured from it.
            RunObj.OpenDB();

            // The batch group comes from txtBatch, and "DEFAULT" is used when it is blank.
            if (!string.IsNullOrEmpty(txtBatch.Text))
            {
                _BATCH_GROUP = txtBatch.Text.Trim();
            }
            else
            {
                _BATCH_GROUP = "DEFAULT";
            }

            // InitializeData fills CYCLE, PERIOD, the query strings and company details by
            // reference. On failure it shows the adapter's ErrMsg and the load carries on. PERIOD,
            // CYCLE, XQUERY and UQUERY are set again further down.
            if (!RunObj.InitializeData("E", _BATCH_GROUP, ref CYCLE, ref PERIOD, ref XQUERY, ref UQUERY, ref _BQUERY, ref _sCountry, ref _sDBName, ref _sCompanyCode, ref _sCompanyName, ref _sUser, ref _sUserId, ref _sServer))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Initialize Data Failed: " + RunObj.ErrMsg);
            }

            // Kept so the same connection and transaction can be put back onto every holder inside
            // RunObj in the first-load branch.
            CONNECTIONS = RunObj.DB.dbConn;
            TRANSACTIONS = RunObj.DB.dbTrans;

            // Check if Multicurrency
            if (Session["EPayrollToken"] != null)
            {
                _bMultiCur = ((EPayrollToken)Session["EPayrollToken"]).sMultiCurrency == "MULTI" ? true : false;
            }
            else
            {
                _bMultiCur = false;
            }

            if (Session["LoginToken"] != null)
            {
                // UserID is "-1" when there is no login token; it is the user recorded in the
                // audit entry.
                UserID = ((LoginToken)Session["LoginToken"]).EmpNo;
            }
            else
            {
                UserID = "-1";
            }

            // EMPCODE is looked up in order: the session key, then EMP_NO of the first cached
            // employee row, then "-1". A blank or DBNull EMP_NO gives "" through ToString, and ""
            // is replaced later by txtEmployee1.Text, while "-1" is kept.
            if (Session["EMPCODE"] != null)
            {
                EMPCODE = (string)Session["EMPCODE"];
            }
            else if (Session["tblEmployee"] != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0)
            {
                EMPCODE = ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"] != null && !string.IsNullOrEmpty(((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString()) ? ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString() : "";
            }
            else
            {
                EMPCODE = "-1";
            }

            // PERIOD falls back to the first dropdown item and then to the current year and month.
            // The month is padded to two digits, so month 7 becomes "07" and the value has six
            // characters; later Substring(0, 4) and Substring(4, 2) depend on that length.
            if (Session["PERIOD"] != null)
            {
                PERIOD = (string)Session["PERIOD"];
            }
            else if (ddlPeriod1.Items.Count > 0)
            {
                PERIOD = ddlPeriod1.Items[0].Text;
            }
            else
            {
                PERIOD = System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString().PadLeft(2, '0');
            }

            if (PERIOD != null && PERIOD != "")
            {
                PERIOD = PERIOD.ToUpper().Trim();
            }

            // CYCLE is forced to "S" whatever InitializeData returned, so Page_PreRender takes its
            // non-"B" branch for this load.
            CYCLE = "S";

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

            // 1900-01-01 is the "no date" value. Day and month are both 1, so the culture's date
            // order does not change what this string parses to.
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

            // GetEmployeeScriptCount is skipped only for an empty code; the "-1" placeholder is
            // still passed to it.
            SCRIPT_EMP_RUN = !string.IsNullOrEmpty(EMPCODE) ? GetEmployeeScriptCount(EMPCODE) : false;

            try
            {
                // Employee filters come from the EPayrollToken. WQUERY is used only when the
                // wage-hide mode is "Q", and a company code other than blank or "ALL" (compared
                // trimmed and case-insensitive) adds an EMPLOYEE.COMPANYCODE condition to XQUERY.
                // If an exception is thrown, it is discarded and the fields keep whatever values
                // they already had.
                if (HttpContext.Current.Session["EPayrollToken"] != null)
                {
                    XQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                    LOCKBASICSALARY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).IsLockBasicSalary;
                    HIDEWAGE = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                    if (HIDEWAGE != null && HIDEWAGE.ToUpper().Trim() == "Q")
                    {
                        WQUERY = ((EPayrollToken)Session["EPayrollToken"]).WQUERY;
                    }
                    else
                    {
                        WQUERY = "";
                    }

                    XQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

                    // ** CR100604 : Company Code Setup in Employee Tab [Start]                    
                    if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != null &&
                        ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" &&
                        ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Trim().ToUpper() != "ALL")
                    {
                        XQUERY = XQUERY + " AND EMPLOYEE.COMPANYCODE='" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "' ";
                    }
                    // ** CR100604 : Company Code Setup in Employee Tab [End]
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }

            try
            {
                // UQUERY becomes "" when UserQuery throws; it is appended after XQUERY in hfQuery.
                UQUERY = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            }
            catch (Exception ex)
            {
                UQUERY = "";
                ex.Message.ToString();
            }

            // Runs on the first GET, and also on any postback after the cached employee table has
            // gone from session, so a lost session rebuilds the whole page state.
            if (!Page.IsPostBack || Session["tblEmployee"] == null)
            {
                System.GC.Collect();

                if (IFrameEmpSearch.Attributes["src"] == null)
                {
                    // The search frame URL carries the period, cycle and trial mode as they stand
                    // at this point; the assignments to PERIOD and TRIALMODE just below come after
                    // it.
                    IFrameEmpSearch.Attributes.Add("src", "../PayrollSetup/EmployeeSearch.aspx?param=PR" + "&period=" + PERIOD + "&cycle=" + CYCLE + "&Istrial=" + TRIALMODE);
                }
                else
                {
                    IFrameEmpSearch.Attributes["src"] = "../PayrollSetup/EmployeeSearch.aspx?param=PR" + "&period=" + PERIOD + "&cycle=" + CYCLE + "&Istrial=" + TRIALMODE;
                }

                // A non-blank period on the login token takes over PERIOD from here on, for the
                // period dropdown, the codes year, the audit entry and the hidden fields.
                if (HttpContext.Current.Session["LoginToken"] != null && ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period != null && ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim() != "")
                {
                    PERIOD = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim();
                }

                // RunObj is still open from the start of the load. The captured connection and
                // transaction are assigned to the adapter, its DB object and that object's
                // TRANSACTIONS, so every call below uses the same ones.
                RunObj = RunObj != null ? RunObj : new PayrollRunAdapter();
                RunObj.DB.dbConn = CONNECTIONS;
                RunObj.DB.dbTrans = TRANSACTIONS;
                RunObj.CONNECTIONS = CONNECTIONS;
                RunObj.TRANSACTIONS = TRANSACTIONS;
                RunObj.DB.TRANSACTIONS = TRANSACTIONS;

                // Get Hide Wage Employees
                if (!RunObj.GetHideWageEmployees(WQUERY, ref _dtHideWageEmployees))
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "An error occured! Please try again.");
                }
                else
                {
                    Session["dtHideWageEmployees"] = _dtHideWageEmployees;
                }

                // 'F' matches the first ddlTrialMode entry selected below; postbacks read the mode
                // back from that dropdown.
                TRIALMODE = 'F';

                // The summary text boxes are given a light grey background.
                txtCPFEmployer1.BackColor = Color.FromArgb(236, 236, 236);
                txtCPFEmployee1.BackColor = Color.FromArgb(236, 236, 236);
                txtCPFWage1.BackColor = Color.FromArgb(236, 236, 236);
                txtSDFSummary1.BackColor = Color.FromArgb(236, 236, 236);
                txtFWLSummary1.BackColor = Color.FromArgb(236, 236, 236);
                txtMSOSummary1.BackColor = Color.FromArgb(236, 236, 236);

                // Editing and deleting call SetDivPosition, while updating and cancelling call
                // RetrieveDivPosition. gridviewnpl is given no delete hook.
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

                // InitializeGrid runs before FillEmployees.
                InitializeGrid();

                FillEmployees();

                // Get Employee Name only from Server-side (for javascript set focus)
                if (txtName.Value != null && !string.IsNullOrEmpty(txtName.Value))
                {
                    EMPNAME = txtName.Value.Trim();
                }
                else
                {
                    EMPNAME = "";
                }

                Library library = new Library();
                // Assumes PERIOD starts with a four-digit year; unlike the year parse a few lines
                // below, this call has no fallback.
                ddlPeriod1.DataSource = library.PeriodInAYear(Convert.ToInt32(PERIOD.Substring(0, 4)));
                ddlPeriod1.DataBind();
                ddlPeriod1.Text = PERIOD;
                library = null;

                TABLECONSTANT._CURRENCY tableCurrency = new TABLECONSTANT._CURRENCY(CONNECTIONS, TRANSACTIONS);
                // currencycodes and its session copy are updated only when LoadAll succeeds.
                if (tableCurrency.LoadAll())
                {
                    currencycodes = tableCurrency.GetDataSet.Tables[0];
                    Session["currencycodes"] = currencycodes;
                }

                int iYear;

                // A PERIOD shorter than four characters falls back to the current year for the
                // allowance codes.
                if (PERIOD != null && PERIOD.Length >= 4)
                {
                    iYear = Convert.ToInt32(PERIOD.Substring(0, 4));
                }
                else
                {
                    iYear = DateTime.Now.Year;
                }

                dtCodes.Clear();
                dtCodes = RunObj.GetAllowanceCodes(iYear.ToString());
                // STARTTIME was last set at the top of Page_Load, so this timing covers everything
                // up to the allowance code fetch.
                TIMING = DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP (ALLOWANCE CODES INITIALIZING): " + TIMING.Minutes.ToString() + " min(s) " + TIMING.Seconds.ToString() + " sec(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n\r");

                STARTTIME = DateTime.Now;

                // bRowEditing is cleared here, ending the true value set at the top of the load.
                Session["dtCodes"] = dtCodes;
                Session["bRowEditing"] = false;
                TIMING = DateTime.Now - STARTTIME;
                dTimedResults.Append("SECOND TIMED GROUP : " + TIMING.Minutes.ToString() + " minute(s) " + TIMING.Seconds.ToString() + " second(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n\r");

                STARTTIME = DateTime.Now;
                Refresh();
                TIMING = DateTime.Now - STARTTIME;
                dTimedResults.Append("REFRESH() FUNCTION : " + TIMING.Minutes.ToString() + " minute(s) " + TIMING.Seconds.ToString() + " second(s) " + TIMING.Milliseconds.ToString() + " milli(s) \n\r");
                STARTTIME = DateTime.Now;

                // Records a VIEW entry for the P_HTRX area with the user, employee, period and
                // cycle.
                auditmain = new Lorrerex.PayrollCore.BusinessLogic.AUDIT(CONNECTIONS, TRANSACTIONS);
                auditmain.Generate("P_HTRX", "VIEW MODIFY PAY SPECIAL", "", "", UserID, System.DateTime.Now, EMPCODE, "VIEW", "VIEW OPERATION PERFORMED ON MODIFY SPECIAL", "MODIFY PAY SPECIAL", PERIOD, CYCLE);
                auditmain = null;

                if (Session["dtCodes"] != null)
                {
                    // The table read back from session is the same object stored there a few lines
                    // above.
                    dtCodes = (DataTable)Session["dtCodes"];
                }

                if (gvAllowanceCodes != null)
                {
                    gvAllowanceCodes.DataSource = dtCodes;
                    gvAllowanceCodes.DataBind();
                }

                DataTable dt4;

                // When "tblcurrency" is missing, null is bound and gvForeignCodes shows no rows.
                if (Session["tblcurrency"] != null)
                {
                    dt4 = (DataTable)Session["tblcurrency"];
                }
                else
                {
                    dt4 = null;
                }

                if (gvForeignCodes != null)
                {
                    gvForeignCodes.DataSource = dt4;
                    gvForeignCodes.DataBind();
                }

                // The char values 'F' and 'T' go into untyped string columns as "F" and "T"; the
                // postback branch takes the first character of the selected value.
                DataTable dt5 = new DataTable();
                dt5.Columns.Add("ID");
                dt5.Columns.Add("DESC");

                DataRow NewRow = dt5.NewRow();
                NewRow["ID"] = 'F';
                NewRow["DESC"] = "NO";
                dt5.Rows.Add(NewRow);

                NewRow = dt5.NewRow();
                NewRow["ID"] = 'T';
                NewRow["DESC"] = "YES";
                dt5.Rows.Add(NewRow);

                ddlTrialMode.DataValueField = "ID";
                ddlTrialMode.DataTextField = "DESC";
                ddlTrialMode.DataSource = dt5;
                ddlTrialMode.DataBind();
                ddlTrialMode.SelectedIndex = 0;

                RefreshDisplay();

                // The base page gets the IDs of the buttons and dropdowns listed here; a new
                // control that should behave like them must be added to this array.
                CheckForDataChanges = false;
                BypassPromptIds = new string[]{"btnBank1","btnProrate","btnCancel",
                    "btnCancelCode1","btnDeleteCancel","btnDeleteOK","btnHelpAllInfo",
                    "btnNewAllow","btnNext","btnNPLABS","btnOK", "btnOvertime","btnPrevious","btnRecalculate","btnRestday",
                    "btnRestdayCancel","btnRestdayOK","btnSaveNPL","btnSaveOT","btnShift","btnShiftCancel",
                    "btnShiftOK","btnTrialConvert","btnTrialConvertOK","btnTrialConvertCancel","ddlPeriod1","ddlTrialMode"
                    ,"btnChangeFundSave", "btnChangeFundClose"
                };

                // All five edit-mode flags start false on a first load.
                _OTInEditMode = false;
                _NPLInEditMode = false;
                _RDInEditMode = false;
                _SFInEditMode = false;
                _ALLOWInEditMode = false;

                // Page script is registered that hooks confirmExit to window.onbeforeunload and
                // sets the client isClean flag to false.
                ScriptManager.RegisterStartupScript(this.Page, typeof(string), "JavascriptUnload", "window.onbeforeunload = confirmExit;isClean=false;", true);

                // Index 1 makes "CODE" the default search mode for both lookups. Items are added
                // only on a first load.
                ddlSearchAllwType.Items.Add("DESC");
                ddlSearchAllwType.Items.Add("CODE");
                ddlSearchAllwType.SelectedIndex = 1;

                ddlForeignCodeSelect.Items.Add("DESC");
                ddlForeignCodeSelect.Items.Add("CODE");
                ddlForeignCodeSelect.SelectedIndex = 1;

                library = new Library();

                // Catches the "" left by a blank EMP_NO; "-1" is not replaced.
                if (EMPCODE == "")
                {
                    EMPCODE = txtEmployee1.Text;
                }

                // Gives the first day of PERIOD's month, using characters 5–6 for the month and
                // 1–4 for the year.
                DateTime resetDateTime = library.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));

                // Both dates must be real values (not 1900-01-01) and earlier than the first day
                // of the period. For example, termination and last payment both in a month before
                // the period's month open the clear-employee popup showing the last payment date
                // as dd/MM/yyyy.
                if (!string.IsNullOrEmpty(EMPCODE)
                && TERMINATIONDATE != DateTime.Parse("1900-01-01")
                && LASTPAYMENTDATE != DateTime.Parse("1900-01-01")
                && TERMINATIONDATE < resetDateTime
                && LASTPAYMENTDATE < resetDateTime)
                {
                    ((Label)mpePopupDeleteEmployeeTrx.FindControl("lblDetailConfirmMessageEmployee1")).Text = "Clear employee record [" + EMPCODE + "] " +
                        txtPaid.Text + " staff " + LASTPAYMENTDATE.ToString("dd/MM/yyyy");
                    mpePopupDeleteEmployeeTrx.Show();
                }

                // An empty or missing employee table is reported as a period that has not been
                // processed.
                if (Session["tblEmployee"] == null || ((DataTable)Session["tblEmployee"]).Rows.Count <= 0)
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Pay Period Not Processed Yet!");
                }

                // In txtCloseCode1, Enter (key code 13) clicks btnCloseCode1 and returns false so
                // the default form submit does not also happen.
                txtCloseCode1.Attributes.Add("onkeydown", "if(event.which || event.keyCode){" +
                    "if ((event.which == 13) || (event.keyCode == 13)) {" +
                    "document.getElementById('" + btnCloseCode1.ClientID + "').click();" +
                    "return false;}} else {return true}; ");
            }
            else
            {
                // On ordinary postbacks the trial mode is the first character of the dropdown
                // value, 'F' or 'T'.
                TRIALMODE = ddlTrialMode.SelectedValue[0];
                RefreshDisplay();
            }

            // Navigation and lock-period checks run on both the first-load and the postback paths.
            CheckNavButtons();
            CheckLockPeriod(false);

            if (gvForeignCodes != null)
            {
                // Each data row gets hover styling and a click that posts "Select$<row index>"
                // back to its grid, which raises the GridView select command. An exception on one
                // row is discarded, and the loop moves on to the next row.
                for (int i = 0; (gvForeignCodes.Rows.Count > 0) && (i < gvForeignCodes.Rows.Count); i++)
                {
                    try
                    {
                        if (gvForeignCodes.Rows[i].RowType == DataControlRowType.DataRow)
                        {
                            gvForeignCodes.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                            gvForeignCodes.Rows[i].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                            gvForeignCodes.Rows[i].Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(this.gvForeignCodes, "Select$" + gvForeignCodes.Rows[i].RowIndex);
                        }
                    }
                    catch (Exception ex)
                    {
                        string strEx = ex.Message;
                    }
                }
            }

            if (gvAllowanceCodes != null)
            {
                for (int i = 0; (gvAllowanceCodes.Rows.Count > 0) && (i < gvAllowanceCodes.Rows.Count); i++)
                {
                    try
                    {
                        if (gvAllowanceCodes.Rows[i].RowType == DataControlRowType.DataRow)
                        {
                            gvAllowanceCodes.Rows[i].Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                            gvAllowanceCodes.Rows[i].Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                            gvAllowanceCodes.Rows[i].Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(this.gvAllowanceCodes, "Select$" + gvAllowanceCodes.Rows[i].RowIndex);
                            // The allowance grid also runs UpdateProratedBackgroundCellCodes on
                            // each data row.
                            UpdateProratedBackgroundCellCodes(gvAllowanceCodes.Rows[i]);
                        }
                    }
                    catch (Exception ex)
                    {
                        string strEx = ex.Message;
                    }
                }
            }

            // Hidden fields pass the cycle, period, trial mode and filters to page script. The
            // queries are padded with spaces, so XQUERY " AND X" with an empty UQUERY becomes "
            // AND X ". This is the same shape GetEmployeeSearchID builds.
            hfCycle.Value = CYCLE;
            hfPeriod.Value = PERIOD;
            hfTrial.Value = TRIALMODE.ToString();
            hfQuery.Value = " " + XQUERY + UQUERY + " ";
            hfWageQuery.Value = " " + WQUERY + " ";

            if (EMPCODE == "")
            {
                EMPCODE = txtEmployee1.Text;
            }

            // PERIOD falls back to the dropdown text when it is empty.
            if (PERIOD == "")
            {
                PERIOD = ddlPeriod1.Text;
            }

            // The session values come from the controls rather than the fields, so the next load
            // starts from what the page is showing.
            Session["EMPCODE"] = txtEmployee1.Text;
            Session["PERIOD"] = ddlPeriod1.Text;
            Session["CYCLE"] = CYCLE;
            // The index is 0 both for the first employee and when the employee is not found.
            Session["currentIDX"] = GetEmployeeSelectedIndex(txtEmployee1.Text);

            // Close and dispose database connection.
            RunObj.CloseDB();
            // Cleared so the next request builds a new adapter at the top of Page_Load.
            RunObj = null;

            // On the first-load path STARTTIME was reset after Refresh; on postbacks it still
            // holds the value set at the top of Page_Load.
            TIMING = DateTime.Now - STARTTIME;
            dTimedResults.Append("THIRD TIMED GROUP : " + TIMING.Minutes.ToString() + " minute(s) " + TIMING.Seconds.ToString() + " second(s) " + TIMING.Milliseconds.ToString() + " milli(s) ");

            // btnPopupMessage is enabled exactly when btnOK is.
            this.btnPopupMessage.Enabled = this.btnOK.Enabled;
        }

        /// <summary>
        /// Cycle "B" hides the leave, overtime, rest-day and shift panels and enables trial mode,
        /// and any other cycle does the reverse. The tblJKN and tblChangeFundJKN tables start
        /// hidden. The INDONESIA branch shows both and relabels the fund fields, and multi-currency
        /// then hides tblJKN again, so the order of these checks decides what is shown.
        /// CurrencyCheck runs only on a true first GET, even when Page_Load rebuilt state after the
        /// session was lost.
        /// </summary>
        protected void Page_PreRender(object sender, System.EventArgs e)
        {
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

            tblJKN.Visible = false;
            tblChangeFundJKN.Visible = false;


            if (EPayrollSession.Country == "INDONESIA")
            {
                lblCPFEmployer2.Text = "JHT Employer";
                lblCPFEmployee2.Text = "JHT Employee";
                lblSDF2.Text = "JST";
                lblFWL.Text = "Function";
                lblCPFWage3.Text = "Taxable Income";
                btnProrate.Visible = false;

                tblChangeFundJKN.Visible = true;

                lblFundLevy.Visible = false;
                txtFundLevy.Visible = false;

                lblCPFContribution.Text = "JKN & JAMSOSTEK Contribution";

                lblAllowSCurCPFType.Text = "JST";
                lblCodeCPF.Text = "JST";

                txtMSO2.Visible = false;
                txtFWL2.Width = System.Web.UI.WebControls.Unit.Percentage(90);

                tblJKN.Visible = true;
            }

            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                tblJKN.Visible = false;
            }

            if (EPayrollSession.Customize_Company != "LORVEBEX")
            {
                btnPopupMessage.Visible = false;
            }

            // Check if Multicurrency
            if (Session["EPayrollToken"] != null)
            {
                _bMultiCur = ((EPayrollToken)Session["EPayrollToken"]).sMultiCurrency == "MULTI" ? true : false;
            }
            else
            {
                _bMultiCur = false;
            }

            if (!Page.IsPostBack)
            {
                CurrencyCheck();
            }
        }
        
        /// <summary>
        /// Builds the employee filters from the session token in the same way as Page_Load,
        /// including the company code condition and a "" fallback when UserQuery throws. It then
        /// pads them the same way as hfQuery and asks PayrollRunAdapter for the search ID for the
        /// given trial flag, period and cycle. An empty filter still arrives as two spaces.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string GetEmployeeSearchID(string TrialRun, string Period, string Cycle, string Query, string WageQuery)
        {
            string id = string.Empty;
            string xQuery = "";
            string uQuery = "";
            string wQuery = "";

            // Employee filters are built from the user's session, as in Page_Load.
            if (HttpContext.Current != null && HttpContext.Current.Session != null && HttpContext.Current.Session["EPayrollToken"] != null)
            {
                EPayrollToken token = (EPayrollToken)HttpContext.Current.Session["EPayrollToken"];
                xQuery = token.XQuery;
                if (token.SIsWageHIde != null && token.SIsWageHIde.ToUpper().Trim() == "Q")
                {
                    wQuery = token.WQUERY;
                }
                if (token.SCompanyCode != null && token.SCompanyCode != "" && token.SCompanyCode.Trim().ToUpper() != "ALL")
                {
                    xQuery = xQuery + " AND EMPLOYEE.COMPANYCODE='" + token.SCompanyCode + "' ";
                }
            }

            try
            {
                uQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery();
            }
            catch (Exception)
            {
                uQuery = "";
            }

            id = Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter.GetEmployeeSearchID(TrialRun, Period, Cycle, " " + xQuery + uQuery + " ", " " + wQuery + " ");

            return id;
        }

        //Function to get the selected index of the employee  CR210413_2(2013.06.01) - Employee dropdown and dropdownselection.
        public int GetEmployeeSelectedIndex(string EMPCODE)
        {
            int index = 0;
            DataTable dtSelect;
            if (Session["tblEmployee"] != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0)
            {
                dtSelect = (DataTable)Session["tblEmployee"];
            }
            else
            {
                dtSelect = new DataTable();
            }

            if (dtSelect != null && dtSelect.Rows.Count > 0 && !string.IsNullOrEmpty(EMPCODE))
            {
                for (int i = 0; i < dtSelect.Rows.Count; i++)
                {
                    if (dtSelect.Rows[i]["EMP_NO"] != null && dtSelect.Rows[i]["EMP_NO"].ToString().Trim() == EMPCODE.Trim())
                    {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Returns column unchanged unless EPayrollSession.IsEncrypt is "T". In that case IsSelect
        /// true goes through Query.Decrypt and false through Query.Encrypt, and both are given the
        /// IsEncrypt flag.
        /// </summary>
        public static string DoEncryptDecrypt(string column, bool IsSelect)
        {
            string outEncrypt = column;
            if (EPayrollSession.IsEncrypt == "T")
            {
                if (IsSelect == true)
                {
                    //Decrypt
                    column = Query.Decrypt(column, EPayrollSession.IsEncrypt) + column;
                    outEncrypt = column;
                }
                else
                {
                    column = Query.Encrypt(column, EPayrollSession.IsEncrypt);
                    outEncrypt = column;
                }
            }

            return outEncrypt;
        }

        /// <summary>
        /// Returns column unchanged unless IsEncrypt is "T", and otherwise returns only
        /// Query.Decrypt's result.
        /// </summary>
        public static string DoEncryptDecryptWithAlias(string column)
        {
            string outEncrypt = column;
            if (EPayrollSession.IsEncrypt == "T")
            {
                //Decrypt
                column = Query.Decrypt(column, EPayrollSession.IsEncrypt);
                outEncrypt = column;
            }

            return outEncrypt;
        }

        /// <summary>
        /// Behaves the same as DoEncryptDecryptWithAlias: Query.Decrypt's result when IsEncrypt is
        /// "T", otherwise column unchanged.
        /// </summary>
        public static string DoSumDecrypt(string column)
        {
            string outEncrypt = column;
            if (EPayrollSession.IsEncrypt == "T")
            {
                //Decrypt
                column = Query.Decrypt(column, EPayrollSession.IsEncrypt);
                outEncrypt = column;
            }

            return outEncrypt;
        }

        /// <summary>
        /// An instance version of the encrypt or decrypt choice. Here the decrypt branch returns
        /// only Query.Decrypt's result.
        /// </summary>
        public string DoEncryptDecryptForOperator(string column, bool IsSelect)
        {
            string outEncrypt = column;
            if (EPayrollSession.IsEncrypt == "T")
            {
                if (IsSelect == true)
                {
                    //Decrypt
                    column = Query.Decrypt(column, EPayrollSession.IsEncrypt);
                    outEncrypt = column;
                }
                else
                {
                    column = Query.Encrypt(column, EPayrollSession.IsEncrypt);
                    outEncrypt = column;
                }
            }

            return outEncrypt;
        }

        /// <summary>
        /// Called with the arg the client passes to the CallServer function registered in
        /// Page_Load.
        /// </summary>
        public void RaiseCallbackEvent(String eventArgument)
        {
        }
    }
}
