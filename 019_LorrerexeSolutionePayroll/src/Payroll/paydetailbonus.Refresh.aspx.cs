/*
 * Rebuilds the payroll detail page for one employee, period and cycle. It copies the employee
 * record into page fields and session, fills the header text boxes, then loads the non-payroll
 * day, hour and absent rows, overtime, allowances, rest days and shifts into DataTables bound to
 * grids. The three-argument RunObj.GetHideWageChars result chooses between two paths. On the false
 * path the grids bind the loaded tables directly. On the other path each section also builds a
 * display copy whose money columns pass through the four-argument GetHideWageChars, and the grids
 * bind those copies. Each stage's elapsed time goes to dTimedResults, and the unmasked tables are
 * saved to session at the end.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.UltraWebChart;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.Web.Misc;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Payroll;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Refresh takes no parameters and returns nothing. It reads EMPCODE, PERIOD, CYCLE,
        /// TRIALMODE, HIDEWAGE and _sCountry from page state and writes its results into controls,
        /// page fields and Session. It runs strictly top to bottom. Employee values are set and
        /// stored in session before the header helpers run. The grid sections come next, and the
        /// session tables are written last, after UpdateProratedBackgroundCell, so any reorder
        /// changes what those steps see.
        /// </summary>
        protected void Refresh()
        {
            // REFRESHTIME marks the start of a timed stage and REFRESHING holds its elapsed span.
            // Each stage follows the same pattern: reset, work, subtract, then append to
            // dTimedResults. Only the Minutes, Seconds and Milliseconds components are printed. A
            // stage that took 1.25 seconds is logged as 0 min(s) 1 sec(s) 250 milli(s), and any
            // whole hours are not shown.
            REFRESHTIME = DateTime.Now;
            // The employee data object is built on the page's current connection and transaction,
            // the same pair later given to the row objects of each grid section.
            _EMPLOYEE objEmployee = new _EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            // _LIBRARY is only used on the path where wages are shown, for its FltRound(value, 2)
            // calls on non-payroll, overtime, rest day and shift amounts.
            Library _LIBRARY = new Library();
            // RunObj is a page field and is only created when it is still null, so an adapter left
            // from an earlier call is reused together with whatever state it holds.
            RunObj = RunObj == null ? new PayrollRunAdapter() : RunObj;
            // The next assignments push the page's connection and transaction into the adapter and
            // into its DB object, partly through a cast to DbUtil.DbConnect. The reconnect blocks
            // further down read the connection back through the same cast. RunObj.DB must
            // therefore really be a DbUtil.DbConnect, or these lines throw an
            // InvalidCastException.
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            ((DbUtil.DbConnect)RunObj.DB).dbConn = CONNECTIONS;
            ((DbUtil.DbConnect)RunObj.DB).dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            // dtHideEmpWage is null if the session key was never set. It is never read here, only
            // passed on, together with HIDEWAGE and EMPCODE, to every GetHideWageChars call below.
            DataTable dtHideEmpWage = (DataTable)Session["dtHideWageEmployees"];

            // Decimal places come from the adapter for this employee and the country in the
            // session token, falling back to SINGAPORE when no token is stored. The result is
            // text. Only a value that trims to 6 selects six-decimal rate formatting below; any
            // other value, empty included, takes the two-decimal branch.
            string strDecimalPlaces = RunObj.GetDecimalPlaces(EMPCODE,
                (EPayrollToken)Session["EPayrollToken"] != null
                    ? ((EPayrollToken)Session["EPayrollToken"]).Country
                    : "SINGAPORE");
            // Overtime has its own decimal-places setting, read the same way. strOTDecimalPlaces
            // is only consulted in the two overtime sections, while all other sections check
            // strDecimalPlaces.
            string strOTDecimalPlaces = RunObj.GetDecimalPlacesOT(EMPCODE,
                (EPayrollToken)Session["EPayrollToken"] != null
                    ? ((EPayrollToken)Session["EPayrollToken"]).Country
                    : "SINGAPORE");
            REFRESHING = (DateTime.Now - REFRESHTIME);
            // Each log entry ends with a newline followed by a carriage return, so the stages
            // appear one per line when dTimedResults is printed.
            dTimedResults.Append("REFRESH INITIALIZATION GETDECIMALPLACES DATA: " + REFRESHING.Minutes.ToString() 
                + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " 
                +REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;
            // Clears any rows already held by the object so the keyed load that follows starts
            // from an empty set.
            if (objEmployee.RowCount > 0)
                objEmployee.ClearDataSet();
            // LoadByKey returns false when EMPCODE matches no employee. The else branch then gives
            // the fields neutral values so the rest of the method can still run and build empty
            // grids.
            if (objEmployee.LoadByKey(EMPCODE))
            {
                // Text fields are trimmed so later exact comparisons and the text boxes see no
                // surrounding spaces. Trim on a null value throws, so only FCURR_CODE gets an
                // explicit null check among these trimmed fields.
                IS_SEMI_MTH = objEmployee.IS_SEMI_MTH.Trim();
                PAY_TYPE = objEmployee.PAY_TYPE.Trim();
                DOB = objEmployee.DOB;
                FUND_LEVY = objEmployee.FUND_LEVY.Trim();
                PR_APPROVE_DATE = objEmployee.PR_APPROVE_DATE;
                PAYGROUP = objEmployee.PAY_GROUP.Trim();
                // A null hire, termination or last payment date becomes the sentinel 01/01/1900.
                // With day and month both 01, the string parses the same whichever order the
                // culture uses. Later lines compare against this same sentinel to leave the
                // termination and last payment boxes empty, but the hire date box shows it as a
                // date.
                HIREDATE = objEmployee.HIRED_DATE == null ? Convert.ToDateTime("01/01/1900") : objEmployee.HIRED_DATE;
                TERMINATIONDATE = objEmployee.TERMINATION_DATE == null ? Convert.ToDateTime("01/01/1900") : objEmployee.TERMINATION_DATE;
                LASTPAYMENTDATE = objEmployee.LAST_PAYMENT_DATE == null ? Convert.ToDateTime("01/01/1900") : objEmployee.LAST_PAYMENT_DATE;
                // A null contract currency becomes empty text instead, because Trim cannot run on
                // null. Later IsNullOrEmpty checks on FCURR_CODE decide whether the statutory
                // totals and contract currency are displayed.
                if (objEmployee.FCURR_CODE != null)
                    FCURR_CODE = objEmployee.FCURR_CODE.Trim();
                else
                    FCURR_CODE = "";
                // The five organisation codes are turned into empty text when null or empty, so
                // they can go into dStorage and be compared later without null checks.
                EMPLOYER_CPF_REF = string.IsNullOrEmpty(objEmployee.EMPLOYER_CPF_REF)
                            ? "" : objEmployee.EMPLOYER_CPF_REF;
                CATEGORY_CODE = string.IsNullOrEmpty(objEmployee.CATEGORY_CODE)
                            ? "" : objEmployee.CATEGORY_CODE;
                DEPARTMENT_CODE = string.IsNullOrEmpty(objEmployee.DEPARTMENT_CODE)
                            ? "" : objEmployee.DEPARTMENT_CODE;
                COST_CENTER_CODE = string.IsNullOrEmpty(objEmployee.COST_CENTRE_CODE)
                            ? "" : objEmployee.COST_CENTRE_CODE;
                COMPANY_CODE = string.IsNullOrEmpty(objEmployee.COMPANYCODE)
                            ? "" : objEmployee.COMPANYCODE;
            }
            else
            {
                // Fallback values when no employee is found. PAYGROUP defaults to STD rather than
                // empty text, and DOB and PR_APPROVE_DATE take the 1900 sentinel. LOCAL_CURR_CODE
                // is only assigned in this branch. The hire, termination and last payment fields
                // are not assigned here and keep the values they already had.
                IS_SEMI_MTH = "";
                PAY_TYPE = "";
                DOB = Convert.ToDateTime("01/01/1900");
                FUND_LEVY = "";
                PR_APPROVE_DATE = Convert.ToDateTime("01/01/1900");
                PAYGROUP = "STD";
                LOCAL_CURR_CODE = "";
                FCURR_CODE = "";
                EMPLOYER_CPF_REF = "";
                CATEGORY_CODE = "";
                DEPARTMENT_CODE = "";
                COST_CENTER_CODE = "";
                COMPANY_CODE = "";
            }
            // The employee object is released once its values have been copied into page fields;
            // nothing below reads it again.
            objEmployee = null;
            REFRESHING = (DateTime.Now - REFRESHTIME);
            dTimedResults.Append("REFRESH INITIALIZATION EMPLOYEE DATA: " + REFRESHING.Minutes.ToString()
                + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;
            // dStorage is rebuilt on every refresh and saved whole under SESSION_CODE.
            // Dictionary.Add throws on a duplicate key, so each of these five keys may appear only
            // once in this list.
            dStorage = new Dictionary<string, object>();
            dStorage.Add("EMPLOYER_CPF_REF", EMPLOYER_CPF_REF);
            dStorage.Add("DEPARTMENT_CODE", DEPARTMENT_CODE);
            dStorage.Add("COST_CENTER_CODE", COST_CENTER_CODE);
            dStorage.Add("CATEGORY_CODE", CATEGORY_CODE);
            dStorage.Add("COMPANY_CODE", COMPANY_CODE);
            // The employee attributes are written to session one key each, so other code can read
            // them without loading the employee row again.
            Session["IS_SEMI_MTH"] = IS_SEMI_MTH;
            Session["PAY_TYPE"] = PAY_TYPE;
            Session["DOB"] = DOB;
            Session["FUND_LEVY"] = FUND_LEVY;
            Session["PR_APPROVE_DATE"] = PR_APPROVE_DATE;
            Session["PAYGROUP"] = PAYGROUP;
            Session["LOCAL_CURR_CODE"] = LOCAL_CURR_CODE;
            Session["FCURR_CODE"] = FCURR_CODE;
            // currencycodes keeps its current field value unless the session holds a currencycodes
            // table. The end of this method writes it back under the different key tblcurrency.
            currencycodes = (Session["currencycodes"] != null)
                ? (DataTable)Session["currencycodes"]
                : currencycodes;
            Session["SESSION_CODE"] = dStorage;

            // The pay group box shows the trimmed value, or STD when no employee was found.
            txtPaygroup.Text = PAYGROUP;
            // The header boxes are filled from helper methods one at a time, each call timed as
            // its own stage so slow helpers show up separately in dTimedResults.
            txtCycleRun.Text = GetOtherCycle();
            REFRESHING = (DateTime.Now - REFRESHTIME);
            dTimedResults.Append("REFRESH INITIALIZATION OTHER CYCLE: " + REFRESHING.Minutes.ToString() 
                + " min(s) " + REFRESHING.Seconds.ToString() 
                + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;
            // The paid type is shown upper-cased, whatever case GetPaidType returns.
            txtPaid.Text = GetPaidType().ToUpper();
            REFRESHING = (DateTime.Now - REFRESHTIME);
            dTimedResults.Append("REFRESH INITIALIZATION PAID TYPE: " + REFRESHING.Minutes.ToString() 
                + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " 
                + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;
            txtPeriod2.Text = GetOtherPeriod();
            REFRESHING = (DateTime.Now - REFRESHTIME);
            dTimedResults.Append("REFRESH INITIALIZATION OTHER PERIOD: " + REFRESHING.Minutes.ToString()
                + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " 
                + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;
            txtType.Text = GetWorkType();
            REFRESHING = (DateTime.Now - REFRESHTIME);
            dTimedResults.Append("REFRESH INITIALIZATION WORK TYPE: " + REFRESHING.Minutes.ToString() 
                + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " 
                + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;
            // ToShortDateString follows the current thread culture, so the same hire date can
            // appear day-first or month-first depending on server settings.
            txtHireDate.Text = HIREDATE.ToShortDateString();
            // The fund levy box shows GetClassType's result, not the FUND_LEVY field read from the
            // employee.
            txtFundLevy.Text = GetClassType();
            REFRESHING = (DateTime.Now - REFRESHTIME);
            dTimedResults.Append("REFRESH INITIALIZATION CLASS TYPE: "
                + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() 
                + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;
            txtBatch.Text = GetBatchGroup();
            REFRESHING = (DateTime.Now - REFRESHTIME);
            dTimedResults.Append("REFRESH INITIALIZATION BATCH GROUP: " + REFRESHING.Minutes.ToString() 
                + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " 
                + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;
            txtAge.Text = GetAge();
            REFRESHING = (DateTime.Now - REFRESHTIME);
            dTimedResults.Append("REFRESH INITIALIZATION AGE: " + REFRESHING.Minutes.ToString() 
                + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " 
                + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;
            // The daily rate is converted to decimal and formatted with exactly two decimals, so
            // 123.456 becomes 123.46. The four-argument GetHideWageChars then receives that text
            // and returns the string actually put in the box.
            txtDailyRate.Text = RunObj.GetHideWageChars(
                HIDEWAGE, dtHideEmpWage, EMPCODE, (Convert.ToDecimal(GetDailyRate(CONNECTIONS,
                    TRANSACTIONS)).ToString("0.00")));
            // The hourly rate goes through the same decimal conversion, two-decimal format and
            // GetHideWageChars call as the daily rate.
            txtHourlyRate.Text = RunObj.GetHideWageChars(
                HIDEWAGE, dtHideEmpWage, EMPCODE, (Convert.ToDecimal(GetHourlyRate(CONNECTIONS,
                    TRANSACTIONS)).ToString("0.00")));
            REFRESHING = (DateTime.Now - REFRESHTIME);
            dTimedResults.Append("REFRESH INITIALIZATION HOURLY RATES: " + REFRESHING.Minutes.ToString()
                + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " 
                + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;
            // Dates equal to the 1900 sentinel show as empty boxes; any other date uses the short
            // date format.
            txtTerminationDate.Text = TERMINATIONDATE != Convert.ToDateTime("01/01/1900") ? TERMINATIONDATE.ToShortDateString() : "";
            txtLastPaymentDate.Text = LASTPAYMENTDATE != Convert.ToDateTime("01/01/1900") ? LASTPAYMENTDATE.ToShortDateString() : "";
            // The department is trimmed only for display; dStorage keeps the value as loaded.
            txtDepartment.Text = !string.IsNullOrEmpty(DEPARTMENT_CODE) ? DEPARTMENT_CODE.Trim() : "";
            txtContractCurrency.Text = !string.IsNullOrEmpty(FCURR_CODE) ? FCURR_CODE : "";
            REFRESHING = (DateTime.Now - REFRESHTIME);
            dTimedResults.Append("REFRESH INITIALIZATION END: " + REFRESHING.Minutes.ToString() 
                + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " 
                + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;
            // This three-argument GetHideWageChars overload returns a bool. When it is false the
            // real statutory totals are displayed; when it is true the summary boxes are filled
            // with asterisks. The same call is made again before the grid sections to choose
            // between the two grid paths.
            if (!RunObj.GetHideWageChars(HIDEWAGE, dtHideEmpWage, EMPCODE))
            {
                // GetAllWages must return at least one row, and only row 0 is read. Each column is
                // unboxed straight to double, which only succeeds when the stored value is exactly
                // a double. A decimal or DBNull in any of these columns throws an
                // InvalidCastException.
                DataTable dtTotal = GetAllWages();
                double dEmployee, dEmployer, dFWL, dSDF, dMSO, dCPFW, dCV_CPFW;
                dEmployee = (double)dtTotal.Rows[0]["CPFEMPLOYEE"];
                dEmployer = (double)dtTotal.Rows[0]["CPFEMPLOYER"];
                dFWL = (double)dtTotal.Rows[0]["FWL"];
                dSDF = (double)dtTotal.Rows[0]["SDF"];
                dMSO = (double)dtTotal.Rows[0]["MSO"];
                dCPFW = (double)dtTotal.Rows[0]["CPFWAGE"];
                dCV_CPFW = (double)dtTotal.Rows[0]["CV_CPFWAGE"];

                // The summary boxes are filled only when the employee has a contract currency;
                // otherwise they are set empty even though the totals were read. With a currency
                // set and a comma-grouping culture, a CV_CPFWAGE of 3456.7 shows as 3,456.70. The
                // wage box uses CV_CPFWAGE rather than CPFWAGE.
                txtCPFWage1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", dCV_CPFW) : "";
                txtCPFEmployee1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", dEmployee) : "";
                txtCPFEmployer1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", dEmployer) : "";
                txtSDFSummary1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", dSDF) : "";
                txtFWLSummary1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", dFWL) : "";
                // The employee, employer and the three other totals each go to their own box with
                // the same n2 format and the same currency condition.
                txtMSOSummary1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", dMSO) : "";
            }
            else
            {
                // In the masked case the two Jkn boxes also get asterisks. The visible branch
                // leaves those two boxes unchanged.
                txtCPFWage1.Text = "*****";
                txtCPFEmployee1.Text = "*****";
                txtCPFEmployer1.Text = "*****";
                txtSDFSummary1.Text = "*****";
                txtFWLSummary1.Text = "*****";
                txtMSOSummary1.Text = "*****";
                txtJknEmployer.Text = "*****";
                txtJknEmployee.Text = "*****";
            }

            REFRESHING = (DateTime.Now - REFRESHTIME);
            dTimedResults.Append("REFRESH MULTI-CURRENCY CHECK : " + REFRESHING.Minutes.ToString() 
                + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " 
                + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;

            // The two message boxes are loaded only when the session's Customize_Company equals
            // this one code. For any other code they keep whatever text they already had.
            if (EPayrollSession.Customize_Company == "LORVEBEX")
            {
                // The access token from GetAccessTokenDB goes along with the request to the remote
                // pay engine client created next.
                BO.AccessTokenDB tokendb = GetAccessTokenDB();
                SingaporePayEngineService.SingaporePayEngineBALClient eng = new SingaporePayEngineService.SingaporePayEngineBALClient();
                // The request message carries only EMPCODE and the period value. LoadRemark
                // returns a message whose REMARK1 and REMARK2 fill the two boxes. A failure in the
                // remote call is not caught here and ends the refresh.
                BO.PayMessage pm = new BO.PayMessage();
                pm.EMPCODE = EMPCODE;
                pm.Period.Value = PERIOD;
                pm = eng.LoadRemark(pm, tokendb);

                txtMessage1.Text = pm.REMARK1;
                txtMessage2.Text = pm.REMARK2;
            }

            // Path where wages are shown. Each section loads rows straight into the tables later
            // saved to session, and the grids bind those same tables. The help button is made
            // visible only on this path.
            if (!RunObj.GetHideWageChars(HIDEWAGE, dtHideEmpWage, EMPCODE))
            {
                // VISIBLED
                btnHelpAllInfo.Visible = true;

                //===========================================================================================
                //  NON-PAYROLL DAY/HOUR/ABSENT
                //===========================================================================================
                npltable.Rows.Clear();
                // If the shared connection is not open, RunObj.OpenDB reopens it through the
                // adapter, and the page fields are pointed at the adapter's connection and
                // transaction. This way the row object built next gets a live connection. The same
                // check comes before every later data object on both paths.
                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = ((DbUtil.DbConnect)RunObj.DB).dbConn;
                    TRANSACTIONS = ((DbUtil.DbConnect)RunObj.DB).dbTrans;
                }
                // The row object works like a cursor. LoadByKey fills it for the period, cycle,
                // employee and trial mode and returns false when nothing matches. Rewind moves to
                // the first row and MoveNext advances, while properties such as RATE and FREQUENCY
                // read the current row.
                _P_DTRXND _POBJ_NPLD = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
                if (_POBJ_NPLD.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {

                    _POBJ_NPLD.Rewind();
                    for (int i = 0; i < _POBJ_NPLD.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        // ID and PAYCODE are stored as trimmed text. FREQUENCY gets two decimals
                        // and thousands grouping, so 1234.5 becomes 1,234.50 under a
                        // comma-grouping culture.
                        payrow["ID"] = _POBJ_NPLD.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_NPLD.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_NPLD.FREQUENCY);
                        // For INDONESIA the amount is rate times frequency, negated, then rounded
                        // to a whole number with halves away from zero. A rate of 45.50 and
                        // frequency 3 give -136.5, which becomes -137 and is shown as -137.00.
                        if (this._sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(-1 * _POBJ_NPLD.RATE * _POBJ_NPLD.FREQUENCY, 0, MidpointRounding.AwayFromZero));
                            payrow["RATE"] = string.Format("{0:n2}", _POBJ_NPLD.RATE);
                        }
                        else
                        {
                            // For other countries the amount is also negated. With six-decimal
                            // settings the rate is shown to six places and the product first goes
                            // through FltRound to two places. Otherwise both rate and amount rely
                            // only on the n2 format's rounding.
                            if (strDecimalPlaces.Trim() == "6")
                            {
                                payrow["RATE"] = string.Format("{0:n6}", _POBJ_NPLD.RATE);
                                payrow["AMT_EE"] = string.Format("{0:n2}", -1 * _LIBRARY.FltRound((_POBJ_NPLD.RATE * _POBJ_NPLD.FREQUENCY), 2));
                            }
                            else
                            {
                                payrow["RATE"] = string.Format("{0:n2}", _POBJ_NPLD.RATE);
                                payrow["AMT_EE"] = string.Format("{0:n2}", -1 * _POBJ_NPLD.RATE * _POBJ_NPLD.FREQUENCY);
                            }
                        }
                        // TABLETYPE records which source each row came from, since daily, hourly
                        // and absent rows share npltable. ROWSTATE NORMAL marks a row loaded from
                        // the database.
                        payrow["TABLETYPE"] = "NPLDAILY";
                        payrow["ROWSTATE"] = "NORMAL";

                        npltable.Rows.Add(payrow);
                        _POBJ_NPLD.MoveNext();
                    }

                    // The grid is bound after each of the three loads, but the binding after
                    // sorting further down is the one that stays.
                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();

                }
                // The reference is cleared once its rows are copied; the hourly data uses a new
                // object of its own type.
                _POBJ_NPLD = null;


                // Hourly rows are appended after the daily rows under the same country and decimal
                // rules and are tagged NPLHOUR.
                _P_DTRXNH _POBJ_NPLH = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
                if (_POBJ_NPLH.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {

                    _POBJ_NPLH.Rewind();
                    for (int i = 0; i < _POBJ_NPLH.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        payrow["ID"] = _POBJ_NPLH.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_NPLH.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_NPLH.FREQUENCY);
                        if (this._sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(-1 * _POBJ_NPLH.RATE * _POBJ_NPLH.FREQUENCY, 0, MidpointRounding.AwayFromZero));
                            payrow["RATE"] = string.Format("{0:n2}", _POBJ_NPLH.RATE);
                        }
                        else
                        {
                            if (strDecimalPlaces.Trim() == "6")
                            {
                                payrow["RATE"] = string.Format("{0:n6}", _POBJ_NPLH.RATE);
                                payrow["AMT_EE"] = string.Format("{0:n2}", -1 * _LIBRARY.FltRound((_POBJ_NPLH.RATE * _POBJ_NPLH.FREQUENCY), 2));
                            }
                            else
                            {
                                payrow["RATE"] = string.Format("{0:n2}", _POBJ_NPLH.RATE);
                                payrow["AMT_EE"] = string.Format("{0:n2}", -1 * _POBJ_NPLH.RATE * _POBJ_NPLH.FREQUENCY);
                            }
                        }
                        payrow["TABLETYPE"] = "NPLHOUR";
                        payrow["ROWSTATE"] = "NORMAL";

                        npltable.Rows.Add(payrow);
                        _POBJ_NPLH.MoveNext();
                    }
                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();
                }
                _POBJ_NPLH = null;


                // Absent rows follow in the same way and are tagged ABSENT. Before sorting,
                // npltable therefore holds daily rows, then hourly rows, then absent rows.
                _P_DTRXAS _POBJ_ABSNT = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
                if (_POBJ_ABSNT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {

                    _POBJ_ABSNT.Rewind();
                    for (int i = 0; i < _POBJ_ABSNT.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        payrow["ID"] = _POBJ_ABSNT.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_ABSNT.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_ABSNT.FREQUENCY);
                        if (this._sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(-1 * _POBJ_ABSNT.RATE * _POBJ_ABSNT.FREQUENCY, 0, MidpointRounding.AwayFromZero));
                            payrow["RATE"] = string.Format("{0:n2}", _POBJ_ABSNT.RATE);
                        }
                        else
                        {
                            if (strDecimalPlaces.Trim() == "6")
                            {
                                payrow["RATE"] = string.Format("{0:n6}", _POBJ_ABSNT.RATE);
                                payrow["AMT_EE"] = string.Format("{0:n2}", -1 * _LIBRARY.FltRound((_POBJ_ABSNT.RATE * _POBJ_ABSNT.FREQUENCY), 2));
                            }
                            else
                            {
                                payrow["RATE"] = string.Format("{0:n2}", _POBJ_ABSNT.RATE);
                                payrow["AMT_EE"] = string.Format("{0:n2}", -1 * _POBJ_ABSNT.RATE * _POBJ_ABSNT.FREQUENCY);
                            }
                        }
                        payrow["TABLETYPE"] = "ABSENT";
                        payrow["ROWSTATE"] = "NORMAL";

                        npltable.Rows.Add(payrow);
                        _POBJ_ABSNT.MoveNext();
                    }
                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();
                }
                _POBJ_ABSNT = null;

                // sorttable starts as an empty copy with npltable's columns. Four passes then copy
                // rows whose PAYCODE ends in C, then L, then N, then O, so the result is grouped
                // by that last letter and keeps load order within each group. For codes X2L, X1C
                // and X3Z the result is X1C then X2L, and X3Z is left out.
                DataTable sorttable = npltable.Copy();
                sorttable.Rows.Clear();
                sorttable.AcceptChanges();
                for (int i = 0; i < npltable.Rows.Count; i++)
                {
                    if (npltable.Rows[i] != null &&
                        npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(
                        npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == "C")
                    {
                        payrow = sorttable.NewRow();
                        payrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        payrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        // RATE and FREQUENCY are formatted again, while AMT_EE is copied as the
                        // text already built during loading. ROWSTATE is set to NORMAL on the
                        // copy.
                        payrow["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        payrow["AMT_EE"] = npltable.Rows[i]["AMT_EE"];
                        payrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        payrow["ROWSTATE"] = "NORMAL";

                        sorttable.Rows.Add(payrow);
                    }
                }

                // Second pass: only codes whose last character is L, added after all the C rows.
                for (int i = 0; i < npltable.Rows.Count; i++)
                {
                    if (npltable.Rows[i] != null &&
                        npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(
                        npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == "L")
                    {
                        payrow = sorttable.NewRow();
                        payrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        payrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        payrow["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        payrow["AMT_EE"] = npltable.Rows[i]["AMT_EE"];
                        payrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        payrow["ROWSTATE"] = "NORMAL";

                        sorttable.Rows.Add(payrow);
                    }
                }

                // Third pass: codes ending in N.
                for (int i = 0; i < npltable.Rows.Count; i++)
                {
                    if (npltable.Rows[i] != null &&
                        npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(
                        npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == "N")
                    {
                        payrow = sorttable.NewRow();
                        payrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        payrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        payrow["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        payrow["AMT_EE"] = npltable.Rows[i]["AMT_EE"];
                        payrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        payrow["ROWSTATE"] = "NORMAL";

                        sorttable.Rows.Add(payrow);
                    }
                }

                // Fourth pass: codes ending in O. Rows whose code ends in any other letter are not
                // copied.
                for (int i = 0; i < npltable.Rows.Count; i++)
                {
                    if (npltable.Rows[i] != null &&
                        npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(
                        npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == "O")
                    {
                        payrow = sorttable.NewRow();
                        payrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        payrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        payrow["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        payrow["AMT_EE"] = npltable.Rows[i]["AMT_EE"];
                        payrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        payrow["ROWSTATE"] = "NORMAL";

                        sorttable.Rows.Add(payrow);
                    }
                }

                // npltable is replaced by the sorted copy only when at least one row matched one
                // of the four letters. If none matched, the loaded order is kept and no row is
                // dropped.
                if (sorttable != null && sorttable.Rows.Count > 0)
                {
                    npltable.Rows.Clear();
                    npltable = sorttable.Copy();
                }

                // This final binding replaces the grid content set inside the three load blocks.
                gridviewnpl.DataSource = npltable;
                gridviewnpl.DataBind();
                REFRESHING = (DateTime.Now - REFRESHTIME);
                dTimedResults.Append("REFRESH NPL DAY/HOUR/ABSENT RUN : "
                    + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() 
                    + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;


                //===========================================================================================
                //  OVERTIME
                //===========================================================================================
                overtimetable.Clear();
                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = ((DbUtil.DbConnect)RunObj.DB).dbConn;
                    TRANSACTIONS = ((DbUtil.DbConnect)RunObj.DB).dbTrans;
                }
                // Overtime rows fill overtimetable. Unlike the other sections, the amount is the
                // stored AMT_EE rather than rate times frequency, and it is not negated.
                _P_DTRXOT _POBJ_OT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
                if (_POBJ_OT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _POBJ_OT.Rewind();
                    for (int i = 0; i < _POBJ_OT.RowCount; i++)
                    {
                        payrow = overtimetable.NewRow();
                        payrow["ID"] = _POBJ_OT.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_OT.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_OT.FREQUENCY);
                        // For INDONESIA the stored amount is rounded to whole units with halves
                        // away from zero, so 210.5 becomes 211 and shows as 211.00.
                        if (this._sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(_POBJ_OT.AMT_EE, 0, MidpointRounding.AwayFromZero));
                            payrow["RATE"] = string.Format("{0:n2}", _POBJ_OT.RATE);
                        }
                        else
                        {
                            // strOTDecimalPlaces only changes the rate's precision here; both
                            // branches pass the amount through FltRound to two places.
                            if (strOTDecimalPlaces.Trim() == "6")
                            {
                                payrow["RATE"] = string.Format("{0:n6}", _POBJ_OT.RATE);
                                payrow["AMT_EE"] = string.Format("{0:n2}", _LIBRARY.FltRound(_POBJ_OT.AMT_EE, 2));
                            }
                            else
                            {
                                payrow["RATE"] = string.Format("{0:n2}", _POBJ_OT.RATE);
                                payrow["AMT_EE"] = string.Format("{0:n2}", _LIBRARY.FltRound(_POBJ_OT.AMT_EE, 2));
                            }
                        }
                        payrow["ROWSTATE"] = "NORMAL";

                        overtimetable.Rows.Add(payrow);
                        _POBJ_OT.MoveNext();
                    }

                }
                _POBJ_OT = null;

                // The grid is bound even when no overtime row was loaded, so an empty table
                // replaces any earlier grid content.
                gridviewovertime.DataSource = overtimetable;
                gridviewovertime.DataBind();
                REFRESHING = (DateTime.Now - REFRESHTIME);
                dTimedResults.Append("REFRESH OVERTIME RUN: " + REFRESHING.Minutes.ToString()
                    + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " 
                    + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;

                //===========================================================================================
                //  ALLOWANCE
                //===========================================================================================
                allowtable.Clear();
                // For any cycle other than S or B, a BASIC row is put first with the fixed ID
                // -100000 and exchange rate text 1.000000. Its frequency comes from GetDaysWorked,
                // and GetBasicSalary is called once for the amount and again for the foreign
                // amount.
                if (CYCLE != "S" && CYCLE != "B")
                {
                    payrow = allowtable.NewRow();
                    payrow["ID"] = "-100000";
                    payrow["PAYCODE"] = "BASIC";
                    payrow["DESC"] = "BASIC SALARY";
                    payrow["IS_FUND"] = "O";
                    payrow["SPLIT_AMT"] = "F";
                    payrow["FCURR_CODE"] = FCURR_CODE;
                    payrow["EXCHANGE_RATE"] = "1.000000";
                    payrow["FREQUENCY"] = string.Format("{0:n2}", GetDaysWorked());
                    payrow["RATE"] = "";
                    payrow["AMT_EE"] = string.Format("{0:n2}", GetBasicSalary());
                    payrow["FAMOUNT_EE"] = string.Format("{0:n2}", GetBasicSalary());
                    payrow["ROWSTATE"] = "NORMAL";
                    payrow["NO"] = "0";
                    payrow["OT_TYPE"] = "";

                    // The BASIC row is added before any stored allowance, so it always heads the
                    // allowance grid when present.
                    allowtable.Rows.Add(payrow);
                }

                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = ((DbUtil.DbConnect)RunObj.DB).dbConn;
                    TRANSACTIONS = ((DbUtil.DbConnect)RunObj.DB).dbTrans;
                }
                // Allowances are loaded in two passes on one object, LoadByKeyExFund first and
                // then LoadByKeyInFund, so the first set always appears above the second. Both
                // calls on this path pass an extra false argument.
                _P_DTRXAW _POBJ_ALLOW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                if (_POBJ_ALLOW.LoadByKeyExFund(PERIOD, CYCLE, EMPCODE, TRIALMODE, false))
                {
                    _POBJ_ALLOW.Rewind();
                    for (int i = 0; i < _POBJ_ALLOW.RowCount; i++)
                    {
                        payrow = allowtable.NewRow();
                        payrow["ID"] = _POBJ_ALLOW.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_ALLOW.PAYCODE.Trim();
                        payrow["DESC"] = _POBJ_ALLOW.DESCR.Trim();
                        payrow["IS_FUND"] = _POBJ_ALLOW.IS_FUND.Trim();
                        payrow["SPLIT_AMT"] = _POBJ_ALLOW.SPLIT_AMT.Trim();
                        payrow["FCURR_CODE"] = _POBJ_ALLOW.FCURR_CODE.Trim();
                        // The exchange rate is shown to six places here. FAMOUNT_EE and FAMOUNT_ER
                        // multiply it by the employee and employer amounts, so a rate of 1.35 on
                        // 1000 gives 1,350.00.
                        payrow["EXCHANGE_RATE"] = string.Format("{0:n6}", _POBJ_ALLOW.EXCHANGE_RATE);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_ALLOW.FREQUENCY);
                        // Only the rate's precision follows strDecimalPlaces; the amounts are
                        // always formatted with two decimals.
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _POBJ_ALLOW.RATE);
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _POBJ_ALLOW.RATE);
                        }
                        payrow["AMT_EE"] = string.Format("{0:n2}", _POBJ_ALLOW.AMT_EE);
                        payrow["FAMOUNT_EE"] = string.Format("{0:n2}", _POBJ_ALLOW.EXCHANGE_RATE * _POBJ_ALLOW.AMT_EE);
                        payrow["FAMOUNT_ER"] = string.Format("{0:n2}", _POBJ_ALLOW.EXCHANGE_RATE * _POBJ_ALLOW.AMT_ER);
                        payrow["ROWSTATE"] = "NORMAL";
                        payrow["NO"] = _POBJ_ALLOW.NO.ToString().Trim();
                        // A null or empty OT_TYPE is stored as empty text, because Trim on null
                        // throws.
                        payrow["OT_TYPE"] = !string.IsNullOrEmpty(_POBJ_ALLOW.OT_TYPE) ? _POBJ_ALLOW.OT_TYPE.Trim() : "";
                        // SCURR_CODE and the two CV amounts are stored unformatted, and only for
                        // rows from the first load. Rows from LoadByKeyInFund leave these columns
                        // and FAMOUNT_ER unset.
                        payrow["SCURR_CODE"] = _POBJ_ALLOW.SCURR_CODE;
                        payrow["CV_AMT_EE"] = _POBJ_ALLOW.CV_AMT_EE;
                        payrow["CV_AMT_ER"] = _POBJ_ALLOW.CV_AMT_ER;

                        allowtable.Rows.Add(payrow);
                        _POBJ_ALLOW.MoveNext();
                    }

                }

                // ClearDataSet empties the object before it is reused, so the second loop only
                // walks rows returned by LoadByKeyInFund.
                if (_POBJ_ALLOW != null && _POBJ_ALLOW.RowCount > 0)
                    _POBJ_ALLOW.ClearDataSet();

                if (_POBJ_ALLOW.LoadByKeyInFund(PERIOD, CYCLE, EMPCODE, TRIALMODE, false))
                {
                    _POBJ_ALLOW.Rewind();
                    for (int i = 0; i < _POBJ_ALLOW.RowCount; i++)
                    {
                        payrow = allowtable.NewRow();
                        payrow["ID"] = _POBJ_ALLOW.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_ALLOW.PAYCODE.Trim();
                        payrow["DESC"] = _POBJ_ALLOW.DESCR.Trim();
                        payrow["IS_FUND"] = _POBJ_ALLOW.IS_FUND.Trim();
                        payrow["SPLIT_AMT"] = _POBJ_ALLOW.SPLIT_AMT.Trim();
                        payrow["FCURR_CODE"] = _POBJ_ALLOW.FCURR_CODE.Trim();
                        payrow["EXCHANGE_RATE"] = string.Format("{0:n6}", _POBJ_ALLOW.EXCHANGE_RATE);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_ALLOW.FREQUENCY);
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _POBJ_ALLOW.RATE);
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _POBJ_ALLOW.RATE);
                        }
                        payrow["AMT_EE"] = string.Format("{0:n2}", _POBJ_ALLOW.AMT_EE);
                        payrow["FAMOUNT_EE"] = string.Format("{0:n2}", _POBJ_ALLOW.EXCHANGE_RATE * _POBJ_ALLOW.AMT_EE);
                        payrow["ROWSTATE"] = "NORMAL";
                        payrow["NO"] = _POBJ_ALLOW.NO.ToString().Trim();
                        payrow["OT_TYPE"] = !string.IsNullOrEmpty(_POBJ_ALLOW.OT_TYPE) ? _POBJ_ALLOW.OT_TYPE.Trim() : "";

                        allowtable.Rows.Add(payrow);
                        _POBJ_ALLOW.MoveNext();
                    }
                }
                REFRESHING = (DateTime.Now - REFRESHTIME);
                dTimedResults.Append("REFRESH ALLOWANCE RUN: " + REFRESHING.Minutes.ToString() 
                    + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " 
                    + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;
                // Adding allowances through btnNewAllow is switched off on every refresh of this
                // path.
                btnNewAllow.Enabled = false;
                // sorttable1 is the same DataTable instance as allowtable, not a copy. The blank
                // rows added below therefore land in allowtable and in the session copy saved at
                // the end.
                DataTable sorttable1 = allowtable;
                DataTable dummytick = new DataTable();

                #region BLANK ROW ALLOWANCE OPERATION

                dummytick.Columns.Add("ALLOW_CODE", System.Type.GetType("System.String"));
                dummytick.Columns.Add("DESC", System.Type.GetType("System.String"));
                dummytick.Columns.Add("IS_TAX", System.Type.GetType("System.String"));
                dummytick.Columns.Add("IS_FUND", System.Type.GetType("System.String"));
                dummytick.Columns.Add("IS_OT", System.Type.GetType("System.String"));
                dummytick.Columns.Add("IS_NPL", System.Type.GetType("System.String"));
                dummytick.Columns.Add("IS_GRP", System.Type.GetType("System.String"));
                dummytick.Columns.Add("IS_PRORATE", System.Type.GetType("System.String"));
                dummytick.Columns.Add("IS_FORMULA", System.Type.GetType("System.String"));
                TimeSpan add = new TimeSpan();

                DateTime abc = DateTime.Now;

                DataTable dummycopy = ((DataTable)Session["dtCodes"]).Copy();
                DataTable dttblcurrency = Session["tblcurrency"] != null
                                              ? (DataTable)Session["tblcurrency"]
                                              : new DataTable();
                // Fourteen blank rows, for i from 0 through 13, are appended when EMPCODE is set,
                // giving editable slots at the bottom of the grid. Each has ID 0, an empty PAYCODE
                // and SPLIT_AMT F. Both ROWSTATE and LASTOP are INSERT, which sets them apart from
                // the NORMAL rows loaded from the database.
                for (int i = 0; i <= 13; i++)
                {
                    #region FOR BLANK

                    if (!string.IsNullOrEmpty(EMPCODE))
                    {
                        payrow = sorttable1.NewRow();
                        payrow["ID"] = "0";
                        payrow["PAYCODE"] = "";
                        payrow["DESC"] = "";
                        payrow["FCURR_CODE"] = "";
                        payrow["SPLIT_AMT"] = "F";
                        payrow["EXCHANGE_RATE"] = "";
                        payrow["FREQUENCY"] = "";
                        payrow["RATE"] = "";
                        payrow["AMT_EE"] = "";
                        payrow["FAMOUNT_EE"] = "";
                        payrow["ROWSTATE"] = "INSERT";
                        payrow["LASTOP"] = "INSERT";
                        payrow["NO"] = "0";
                        payrow["OT_TYPE"] = "";

                        sorttable1.Rows.Add(payrow);
                    }
                    #endregion
                }
                dTimedResults.Append("REFRESH ALLOWANCE BLANK ROW: " + add.Minutes.ToString()
                    + " min(s) " + add.Seconds.ToString() + " sec(s) "
                    + add.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHING = (DateTime.Now - REFRESHTIME);
                // This entry times the whole allowance stage after the load timing, blank rows
                // included.
                dTimedResults.Append("REFRESH ALLOWANCE BLANK ROW: " + REFRESHING.Minutes.ToString()
                    + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) "
                    + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;
                // Both allowance grids are bound to the same table, blank rows included.
                gridviewallow.DataSource = allowtable;
                gridviewallow.DataBind();
                gridviewallowsingle.DataSource = allowtable;
                gridviewallowsingle.DataBind();
                #endregion
                REFRESHING = (DateTime.Now - REFRESHTIME);
                dTimedResults.Append("REFRESH ASSIGN DATA: " + REFRESHING.Minutes.ToString()
                    + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " 
                    + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;

                //===========================================================================================
                // RESTDAY
                //===========================================================================================
                restdaytable.Clear();
                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = ((DbUtil.DbConnect)RunObj.DB).dbConn;
                    TRANSACTIONS = ((DbUtil.DbConnect)RunObj.DB).dbTrans;
                }
                // Rest day rows are loaded like the non-payroll rows, except that the amount stays
                // positive.
                _P_DTRXRD _POBJ_RD = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
                if (_POBJ_RD.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _POBJ_RD.Rewind();
                    for (int i = 0; i < _POBJ_RD.RowCount; i++)
                    {
                        payrow = restdaytable.NewRow();
                        payrow["ID"] = _POBJ_RD.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_RD.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_RD.FREQUENCY);
                        if (this._sCountry == "INDONESIA")
                        {
                            // For INDONESIA, rate times frequency is rounded to whole units with
                            // halves away from zero, as in the other sections, without negation.
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(_POBJ_RD.RATE * _POBJ_RD.FREQUENCY, 0, MidpointRounding.AwayFromZero));
                            payrow["RATE"] = string.Format("{0:n2}", _POBJ_RD.RATE);
                        }
                        else
                        {
                            if (strDecimalPlaces.Trim() == "6")
                            {
                                payrow["RATE"] = string.Format("{0:n6}", _POBJ_RD.RATE);
                                // With six decimals, the FltRound result is rounded again to two
                                // places with MidpointRounding.ToEven, where a midpoint such as
                                // 7.625 goes to the even 7.62.
                                payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(_LIBRARY.FltRound((_POBJ_RD.RATE * _POBJ_RD.FREQUENCY), 2), 2, MidpointRounding.ToEven));
                            }
                            else
                            {
                                payrow["RATE"] = string.Format("{0:n2}", _POBJ_RD.RATE);
                                payrow["AMT_EE"] = string.Format("{0:n2}", _POBJ_RD.RATE * _POBJ_RD.FREQUENCY);
                            }
                        }
                        payrow["ROWSTATE"] = "NORMAL";

                        restdaytable.Rows.Add(payrow);
                        _POBJ_RD.MoveNext();
                    }

                }
                _POBJ_RD = null;
                // The rest day grid binds restdaytable directly, with no display copy on this
                // path.
                gridviewrestday.DataSource = restdaytable;
                gridviewrestday.DataBind();
                REFRESHING = (DateTime.Now - REFRESHTIME);
                dTimedResults.Append("REFRESH RESTDAY RUN: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;

                //===========================================================================================
                // SHIFT
                //===========================================================================================
                shifttable.Clear();
                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = ((DbUtil.DbConnect)RunObj.DB).dbConn;
                    TRANSACTIONS = ((DbUtil.DbConnect)RunObj.DB).dbTrans;
                }
                // Shift rows follow the rest day rules exactly, including the second ToEven
                // rounding, and go into shifttable.
                _P_DTRXSF _POBJ_SF = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
                if (_POBJ_SF.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _POBJ_SF.Rewind();
                    for (int i = 0; i < _POBJ_SF.RowCount; i++)
                    {
                        payrow = shifttable.NewRow();
                        payrow["ID"] = _POBJ_SF.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_SF.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_SF.FREQUENCY);
                        if (this._sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(_POBJ_SF.RATE * _POBJ_SF.FREQUENCY, 0, MidpointRounding.AwayFromZero));
                            payrow["RATE"] = string.Format("{0:n2}", _POBJ_SF.RATE);
                        }
                        else
                        {
                            if (strDecimalPlaces.Trim() == "6")
                            {
                                payrow["RATE"] = string.Format("{0:n6}", _POBJ_SF.RATE);
                                payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(_LIBRARY.FltRound((_POBJ_SF.RATE * _POBJ_SF.FREQUENCY), 2), 2, MidpointRounding.ToEven));
                            }
                            else
                            {
                                payrow["RATE"] = string.Format("{0:n2}", _POBJ_SF.RATE);
                                payrow["AMT_EE"] = string.Format("{0:n2}", _POBJ_SF.RATE * _POBJ_SF.FREQUENCY);
                            }
                        }
                        payrow["ROWSTATE"] = "NORMAL";

                        shifttable.Rows.Add(payrow);
                        _POBJ_SF.MoveNext();
                    }
                }
                _POBJ_SF = null;
                gridviewshift.DataSource = shifttable;
                gridviewshift.DataBind();
                REFRESHING = (DateTime.Now - REFRESHTIME);
                dTimedResults.Append("REFRESH SHIFT RUN: " + REFRESHING.Minutes.ToString() 
                    + " min(s) " + REFRESHING.Seconds.ToString() 
                    + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;
            }
            else
            {
                //===========================================================================================
                //  NON-PAYROLL DAY/HOUR/ABSENT
                //===========================================================================================
                npltable.Rows.Clear();
                // Masked path. Real values still go into the session tables, but each section also
                // builds a display table whose money columns come from the four-argument
                // GetHideWageChars, and the grids bind those display tables. The help button is
                // hidden on this path.
                btnHelpAllInfo.Visible = false;

                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = ((DbUtil.DbConnect)RunObj.DB).dbConn;
                    TRANSACTIONS = ((DbUtil.DbConnect)RunObj.DB).dbTrans;
                }
                _P_DTRXND _POBJ_NPLD = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
                if (_POBJ_NPLD.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {

                    _POBJ_NPLD.Rewind();
                    for (int i = 0; i < _POBJ_NPLD.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        payrow["ID"] = _POBJ_NPLD.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_NPLD.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_NPLD.FREQUENCY);

                        // This path has no INDONESIA case. With six decimals the product is
                        // rounded to three places away from zero, then to two places to even, and
                        // then negated. 7.6251 becomes 7.625, then 7.62, shown as -7.62; rounding
                        // 7.6251 straight to two places would give 7.63.
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _POBJ_NPLD.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * (Math.Round((Math.Round((_POBJ_NPLD.RATE * _POBJ_NPLD.FREQUENCY), 3, MidpointRounding.AwayFromZero)), 2, MidpointRounding.ToEven)));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _POBJ_NPLD.RATE);
                            // With other settings the negated product relies only on the n2 format
                            // for rounding.
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * _POBJ_NPLD.RATE * _POBJ_NPLD.FREQUENCY);
                        }
                        payrow["TABLETYPE"] = "NPLDAILY";
                        payrow["ROWSTATE"] = "NORMAL";

                        npltable.Rows.Add(payrow);
                        _POBJ_NPLD.MoveNext();
                    }

                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();

                }
                _POBJ_NPLD = null;


                // On this path the connection check is repeated before the hourly and absent loads
                // as well.
                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = ((DbUtil.DbConnect)RunObj.DB).dbConn;
                    TRANSACTIONS = ((DbUtil.DbConnect)RunObj.DB).dbTrans;
                }
                // Hourly rows use the same two-step rounding and are tagged NPLHOUR.
                _P_DTRXNH _POBJ_NPLH = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
                if (_POBJ_NPLH.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {

                    _POBJ_NPLH.Rewind();
                    for (int i = 0; i < _POBJ_NPLH.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        payrow["ID"] = _POBJ_NPLH.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_NPLH.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_NPLH.FREQUENCY);
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _POBJ_NPLH.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * (Math.Round((Math.Round((_POBJ_NPLH.RATE * _POBJ_NPLH.FREQUENCY), 3, MidpointRounding.AwayFromZero)), 2, MidpointRounding.ToEven)));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _POBJ_NPLH.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * _POBJ_NPLH.RATE * _POBJ_NPLH.FREQUENCY);
                        }
                        payrow["TABLETYPE"] = "NPLHOUR";
                        payrow["ROWSTATE"] = "NORMAL";

                        npltable.Rows.Add(payrow);
                        _POBJ_NPLH.MoveNext();
                    }
                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();
                }
                _POBJ_NPLH = null;


                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = ((DbUtil.DbConnect)RunObj.DB).dbConn;
                    TRANSACTIONS = ((DbUtil.DbConnect)RunObj.DB).dbTrans;
                }
                // Absent rows use the same rules again, tagged ABSENT, so npltable ends with
                // daily, hourly and absent rows in that order.
                _P_DTRXAS _POBJ_ABSNT = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
                if (_POBJ_ABSNT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {

                    _POBJ_ABSNT.Rewind();
                    for (int i = 0; i < _POBJ_ABSNT.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        payrow["ID"] = _POBJ_ABSNT.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_ABSNT.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_ABSNT.FREQUENCY);
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _POBJ_ABSNT.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * (Math.Round((Math.Round((_POBJ_ABSNT.RATE * _POBJ_ABSNT.FREQUENCY), 3, MidpointRounding.AwayFromZero)), 2, MidpointRounding.ToEven)));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _POBJ_ABSNT.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * _POBJ_ABSNT.RATE * _POBJ_ABSNT.FREQUENCY);
                        }
                        payrow["TABLETYPE"] = "ABSENT";
                        payrow["ROWSTATE"] = "NORMAL";

                        npltable.Rows.Add(payrow);
                        _POBJ_ABSNT.MoveNext();
                    }
                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();
                }
                _POBJ_ABSNT = null;

                //== Payroll day/hour/absent
                DataTable equipment;
                // equipment and sorttable both start as empty copies of npltable's columns. Each
                // suffix pass adds a row with plain values to sorttable and a matching row to
                // equipment. The equipment row's RATE and AMT_EE come from GetHideWageChars, so
                // both tables keep the same order.
                DataTable sorttable = npltable.Copy();
                equipment = npltable.Copy();
                sorttable.Rows.Clear();
                equipment.Rows.Clear();
                equipment.AcceptChanges();
                sorttable.AcceptChanges();
                for (int i = 0; i < npltable.Rows.Count; i++)
                {
                    if (npltable.Rows[i] != null &&
                        npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(
                        npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == "C")
                    {
                        payrow = sorttable.NewRow();
                        payrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        payrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        payrow["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        payrow["AMT_EE"] = npltable.Rows[i]["AMT_EE"];
                        payrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        payrow["ROWSTATE"] = "NORMAL";

                        sorttable.Rows.Add(payrow);

                        payrow = equipment.NewRow();
                        payrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        payrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        // The display row passes the formatted rate and the stored amount text
                        // through the four-argument GetHideWageChars. ID, PAYCODE, FREQUENCY and
                        // TABLETYPE are copied unmasked.
                        payrow["RATE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE, (string.Format("{0:n}",
                                npltable.Rows[i]["RATE"])));
                        payrow["FREQUENCY"] = string.Format("{0:n2}",
                            npltable.Rows[i]["FREQUENCY"]);
                        payrow["AMT_EE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE, (npltable.Rows[i]["AMT_EE"].ToString()));
                        payrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        payrow["ROWSTATE"] = "NORMAL";

                        equipment.Rows.Add(payrow);
                    }
                }

                // The L pass builds the same pair of rows, placed after every C row in both
                // tables.
                for (int i = 0; i < npltable.Rows.Count; i++)
                {
                    if (npltable.Rows[i] != null &&
                        npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(
                        npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == "L")
                    {
                        payrow = sorttable.NewRow();
                        payrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        payrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        payrow["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        payrow["AMT_EE"] = npltable.Rows[i]["AMT_EE"];
                        payrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        payrow["ROWSTATE"] = "NORMAL";

                        sorttable.Rows.Add(payrow);

                        payrow = equipment.NewRow();
                        payrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        payrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        payrow["RATE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE,
                            (string.Format("{0:n}", npltable.Rows[i]["RATE"])));
                        payrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        payrow["AMT_EE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE,
                            (npltable.Rows[i]["AMT_EE"].ToString()));
                        payrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        payrow["ROWSTATE"] = "NORMAL";

                        equipment.Rows.Add(payrow);
                    }
                }

                // The N pass follows the same pattern.
                for (int i = 0; i < npltable.Rows.Count; i++)
                {
                    if (npltable.Rows[i] != null &&
                        npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(
                        npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == "N")
                    {
                        payrow = sorttable.NewRow();
                        payrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        payrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        payrow["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        payrow["AMT_EE"] = npltable.Rows[i]["AMT_EE"];
                        payrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        payrow["ROWSTATE"] = "NORMAL";

                        sorttable.Rows.Add(payrow);

                        payrow = equipment.NewRow();
                        payrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        payrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        payrow["RATE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE, (string.Format("{0:n}", 
                            npltable.Rows[i]["RATE"])));
                        payrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        payrow["AMT_EE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE, (npltable.Rows[i]["AMT_EE"].ToString()));
                        payrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        payrow["ROWSTATE"] = "NORMAL";

                        equipment.Rows.Add(payrow);
                    }
                }

                // The O pass completes the grouping. Rows ending in other letters reach neither
                // table while at least one row matched.
                for (int i = 0; i < npltable.Rows.Count; i++)
                {
                    if (npltable.Rows[i] != null &&
                        npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(
                        npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == "O")
                    {
                        payrow = sorttable.NewRow();
                        payrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        payrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        payrow["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        payrow["AMT_EE"] = npltable.Rows[i]["AMT_EE"];
                        payrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        payrow["ROWSTATE"] = "NORMAL";

                        sorttable.Rows.Add(payrow);

                        payrow = equipment.NewRow();
                        payrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        payrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        payrow["RATE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE, (string.Format("{0:n}", 
                            npltable.Rows[i]["RATE"])));
                        payrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        payrow["AMT_EE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE, (npltable.Rows[i]["AMT_EE"].ToString()));
                        payrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        payrow["ROWSTATE"] = "NORMAL";

                        equipment.Rows.Add(payrow);
                    }
                }

                // When some codes matched, npltable becomes the sorted copy and equipment already
                // holds the matching display rows.
                if (sorttable != null && sorttable.Rows.Count > 0)
                {
                    npltable.Rows.Clear();
                    npltable = sorttable.Copy();
                }
                else
                {
                    // When no code matched, equipment is still empty here. Every loaded row is
                    // copied into it with ItemArray, then its RATE and AMT_EE are replaced by
                    // masked text, keeping load order.
                    foreach (DataRow nplrow in npltable.Rows)
                    {
                        payrow = equipment.NewRow();
                        payrow.ItemArray = nplrow.ItemArray;
                        payrow["RATE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE, nplrow["RATE"].ToString());
                        payrow["AMT_EE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE, nplrow["AMT_EE"].ToString());
                        equipment.Rows.Add(payrow);
                    }
                }

                // The grid shows the display table; npltable keeps the unmasked values that go to
                // session.
                gridviewnpl.DataSource = equipment;
                gridviewnpl.DataBind();

                //===========================================================================================
                //  OVERTIME
                //===========================================================================================
                overtimetable.Clear();
                // tblequipOT is copied after the clear, so it has overtimetable's columns and no
                // rows.
                DataTable tblequipOT = overtimetable.Copy();
                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = ((DbUtil.DbConnect)RunObj.DB).dbConn;
                    TRANSACTIONS = ((DbUtil.DbConnect)RunObj.DB).dbTrans;
                }
                _P_DTRXOT _POBJ_OT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
                if (_POBJ_OT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _POBJ_OT.Rewind();
                    for (int i = 0; i < _POBJ_OT.RowCount; i++)
                    {
                        payrow = overtimetable.NewRow();
                        payrow["ID"] = _POBJ_OT.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_OT.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_OT.FREQUENCY);
                        // The stored overtime amount is rounded to two places with banker's
                        // rounding under both decimal settings, so 12.345 would give 12.34. Only
                        // the rate's precision depends on strOTDecimalPlaces.
                        if (strOTDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _POBJ_OT.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(_POBJ_OT.AMT_EE, 2, MidpointRounding.ToEven));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _POBJ_OT.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(_POBJ_OT.AMT_EE, 2, MidpointRounding.ToEven));
                        }
                        payrow["ROWSTATE"] = "NORMAL";

                        overtimetable.Rows.Add(payrow);

                        payrow = tblequipOT.NewRow();
                        payrow["ID"] = _POBJ_OT.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_OT.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_OT.FREQUENCY);
                        // The display row rounds differently. In the six-decimal case the amount
                        // is rounded to three places to even and then given to the n2 format;
                        // otherwise the stored amount is formatted without explicit rounding.
                        // Either text then goes through GetHideWageChars.
                        if (strOTDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = RunObj.GetHideWageChars(
                                HIDEWAGE, dtHideEmpWage, EMPCODE,
                                (string.Format("{0:n6}", _POBJ_OT.RATE)));
                            payrow["AMT_EE"] = RunObj.GetHideWageChars(
                                HIDEWAGE, dtHideEmpWage, EMPCODE,
                                (string.Format("{0:n2}", Math.Round(_POBJ_OT.AMT_EE, 3, MidpointRounding.ToEven))));
                        }
                        else
                        {
                            payrow["RATE"] = RunObj.GetHideWageChars(
                                HIDEWAGE, dtHideEmpWage, EMPCODE,
                                (string.Format("{0:n2}", _POBJ_OT.RATE)));
                            payrow["AMT_EE"] = RunObj.GetHideWageChars(
                                HIDEWAGE, dtHideEmpWage, EMPCODE,
                                (string.Format("{0:n2}", _POBJ_OT.AMT_EE)));
                        }
                        payrow["ROWSTATE"] = "NORMAL";

                        tblequipOT.Rows.Add(payrow);
                        _POBJ_OT.MoveNext();
                    }

                }
                _POBJ_OT = null;
                // The overtime grid binds the display copy; overtimetable keeps the values for
                // session.
                gridviewovertime.DataSource = tblequipOT;
                gridviewovertime.DataBind();

                //===========================================================================================
                //  ALLOWANCE
                //===========================================================================================
                DataTable equipAWS;

                allowtable.Clear();
                // equipAWS is copied right after the clear, giving an empty table with
                // allowtable's columns for the display rows.
                equipAWS = allowtable.Copy();
                // For cycles other than S and B, the BASIC row is added to both tables with
                // exchange rate text 1.00, and only the display row's amounts are masked. For this
                // one row, GetBasicSalary is called four times and GetDaysWorked twice.
                if (CYCLE != "S" && CYCLE != "B")
                {
                    payrow = allowtable.NewRow();
                    payrow["ID"] = "-100000";
                    payrow["PAYCODE"] = "BASIC";
                    payrow["DESC"] = "BASIC SALARY";
                    payrow["IS_FUND"] = "O";
                    payrow["FCURR_CODE"] = FCURR_CODE;
                    payrow["SPLIT_AMT"] = "F";
                    payrow["EXCHANGE_RATE"] = "1.00";
                    payrow["FREQUENCY"] = string.Format("{0:n2}", GetDaysWorked());
                    payrow["RATE"] = "";
                    payrow["AMT_EE"] = string.Format("{0:n2}", GetBasicSalary());
                    payrow["FAMOUNT_EE"] = string.Format("{0:n2}", GetBasicSalary());
                    payrow["ROWSTATE"] = "NORMAL";
                    payrow["NO"] = "0";
                    payrow["OT_TYPE"] = "";

                    allowtable.Rows.Add(payrow);

                    payrow = equipAWS.NewRow();
                    payrow["ID"] = "-100000";
                    payrow["PAYCODE"] = "BASIC";
                    payrow["DESC"] = "BASIC SALARY";
                    payrow["IS_FUND"] = "O";
                    payrow["FCURR_CODE"] = FCURR_CODE;
                    payrow["SPLIT_AMT"] = "F";
                    payrow["EXCHANGE_RATE"] = "1.00";
                    payrow["FREQUENCY"] = string.Format("{0:n2}", GetDaysWorked());
                    payrow["RATE"] = "";
                    payrow["AMT_EE"] = RunObj.GetHideWageChars(
                        HIDEWAGE, dtHideEmpWage, EMPCODE, (string.Format("{0:n2}", GetBasicSalary())));
                    payrow["FAMOUNT_EE"] = RunObj.GetHideWageChars(
                        HIDEWAGE, dtHideEmpWage, EMPCODE, (string.Format("{0:n2}", GetBasicSalary())));
                    payrow["ROWSTATE"] = "NORMAL";
                    payrow["NO"] = "0";
                    payrow["OT_TYPE"] = "";

                    equipAWS.Rows.Add(payrow);
                }

                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = ((DbUtil.DbConnect)RunObj.DB).dbConn;
                    TRANSACTIONS = ((DbUtil.DbConnect)RunObj.DB).dbTrans;
                }
                _P_DTRXAW _POBJ_ALLOW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                // On this path both allowance loads are called without the extra false argument
                // used on the visible path. Exchange rate, rate and amounts are all shown to two
                // places regardless of strDecimalPlaces, and FAMOUNT_ER, SCURR_CODE and the CV
                // amounts are never filled.
                if (_POBJ_ALLOW.LoadByKeyExFund(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _POBJ_ALLOW.Rewind();
                    for (int i = 0; i < _POBJ_ALLOW.RowCount; i++)
                    {
                        payrow = allowtable.NewRow();
                        payrow["ID"] = _POBJ_ALLOW.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_ALLOW.PAYCODE.Trim();
                        payrow["DESC"] = _POBJ_ALLOW.DESCR.Trim();
                        payrow["IS_FUND"] = _POBJ_ALLOW.IS_FUND.Trim();
                        payrow["FCURR_CODE"] = _POBJ_ALLOW.FCURR_CODE.Trim();
                        payrow["SPLIT_AMT"] = _POBJ_ALLOW.SPLIT_AMT.Trim();
                        payrow["EXCHANGE_RATE"] = string.Format("{0:n2}", _POBJ_ALLOW.EXCHANGE_RATE);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_ALLOW.FREQUENCY);
                        payrow["RATE"] = string.Format("{0:n2}", _POBJ_ALLOW.RATE);
                        payrow["AMT_EE"] = string.Format("{0:n2}", _POBJ_ALLOW.AMT_EE);
                        payrow["FAMOUNT_EE"] = string.Format("{0:n2}", _POBJ_ALLOW.EXCHANGE_RATE * _POBJ_ALLOW.AMT_EE);
                        payrow["ROWSTATE"] = "NORMAL";
                        payrow["NO"] = _POBJ_ALLOW.NO.ToString().Trim();
                        payrow["OT_TYPE"] = !string.IsNullOrEmpty(_POBJ_ALLOW.OT_TYPE) ? _POBJ_ALLOW.OT_TYPE.Trim() : "";

                        allowtable.Rows.Add(payrow);

                        payrow = equipAWS.NewRow();
                        payrow["ID"] = _POBJ_ALLOW.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_ALLOW.PAYCODE.Trim();
                        payrow["DESC"] = _POBJ_ALLOW.DESCR.Trim();
                        payrow["IS_FUND"] = _POBJ_ALLOW.IS_FUND.Trim();
                        payrow["SPLIT_AMT"] = _POBJ_ALLOW.SPLIT_AMT.Trim();
                        payrow["FCURR_CODE"] = _POBJ_ALLOW.FCURR_CODE.Trim();
                        payrow["EXCHANGE_RATE"] = string.Format("{0:n2}", _POBJ_ALLOW.EXCHANGE_RATE);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_ALLOW.FREQUENCY);
                        // The display row masks the rate, the employee amount and the foreign
                        // amount. Description, codes, exchange rate and frequency stay readable.
                        payrow["RATE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE, (string.Format("{0:n2}", _POBJ_ALLOW.RATE)));
                        payrow["AMT_EE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE,
                            (string.Format("{0:n2}", _POBJ_ALLOW.AMT_EE)));
                        payrow["FAMOUNT_EE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE,
                            (string.Format("{0:n2}", (_POBJ_ALLOW.EXCHANGE_RATE * _POBJ_ALLOW.AMT_EE))));
                        payrow["ROWSTATE"] = "NORMAL";
                        payrow["NO"] = _POBJ_ALLOW.NO.ToString().Trim();
                        payrow["OT_TYPE"] = !string.IsNullOrEmpty(_POBJ_ALLOW.OT_TYPE) ? _POBJ_ALLOW.OT_TYPE.Trim() : "";

                        equipAWS.Rows.Add(payrow);
                        _POBJ_ALLOW.MoveNext();
                    }
                }

                // As on the visible path, the object is emptied before the second load reuses it.
                if (_POBJ_ALLOW != null && _POBJ_ALLOW.RowCount > 0)
                    _POBJ_ALLOW.ClearDataSet();

                // In-fund rows are appended after the first set in both tables, with the same
                // masking on the display row.
                if (_POBJ_ALLOW.LoadByKeyInFund(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _POBJ_ALLOW.Rewind();
                    for (int i = 0; i < _POBJ_ALLOW.RowCount; i++)
                    {
                        payrow = allowtable.NewRow();
                        payrow["ID"] = _POBJ_ALLOW.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_ALLOW.PAYCODE.Trim();
                        payrow["DESC"] = _POBJ_ALLOW.DESCR.Trim();
                        payrow["IS_FUND"] = _POBJ_ALLOW.IS_FUND.Trim();
                        payrow["FCURR_CODE"] = _POBJ_ALLOW.FCURR_CODE.Trim();
                        payrow["SPLIT_AMT"] = _POBJ_ALLOW.SPLIT_AMT.Trim();
                        payrow["EXCHANGE_RATE"] = string.Format("{0:n2}", _POBJ_ALLOW.EXCHANGE_RATE);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_ALLOW.FREQUENCY);
                        payrow["RATE"] = string.Format("{0:n2}", _POBJ_ALLOW.RATE);
                        payrow["AMT_EE"] = string.Format("{0:n2}", _POBJ_ALLOW.AMT_EE);
                        payrow["FAMOUNT_EE"] = string.Format("{0:n2}", _POBJ_ALLOW.EXCHANGE_RATE * _POBJ_ALLOW.AMT_EE);
                        payrow["ROWSTATE"] = "NORMAL";
                        payrow["NO"] = _POBJ_ALLOW.NO.ToString().Trim();
                        payrow["OT_TYPE"] = !string.IsNullOrEmpty(_POBJ_ALLOW.OT_TYPE) ? _POBJ_ALLOW.OT_TYPE.Trim() : "";

                        allowtable.Rows.Add(payrow);

                        payrow = equipAWS.NewRow();
                        payrow["ID"] = _POBJ_ALLOW.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_ALLOW.PAYCODE.Trim();
                        payrow["DESC"] = _POBJ_ALLOW.DESCR.Trim();
                        payrow["IS_FUND"] = _POBJ_ALLOW.IS_FUND.Trim();
                        payrow["SPLIT_AMT"] = _POBJ_ALLOW.SPLIT_AMT.Trim();
                        payrow["FCURR_CODE"] = _POBJ_ALLOW.FCURR_CODE.Trim();
                        payrow["EXCHANGE_RATE"] = string.Format("{0:n2}", _POBJ_ALLOW.EXCHANGE_RATE);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_ALLOW.FREQUENCY);
                        payrow["RATE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE,
                            (string.Format("{0:n2}", _POBJ_ALLOW.RATE)));
                        payrow["AMT_EE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE,
                            (string.Format("{0:n2}", _POBJ_ALLOW.AMT_EE)));
                        payrow["FAMOUNT_EE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE,
                            (string.Format("{0:n2}", (_POBJ_ALLOW.EXCHANGE_RATE * _POBJ_ALLOW.AMT_EE))));
                        payrow["ROWSTATE"] = "NORMAL";
                        payrow["NO"] = _POBJ_ALLOW.NO.ToString().Trim();
                        payrow["OT_TYPE"] = !string.IsNullOrEmpty(_POBJ_ALLOW.OT_TYPE) ? _POBJ_ALLOW.OT_TYPE.Trim() : "";

                        equipAWS.Rows.Add(payrow);
                        _POBJ_ALLOW.MoveNext();
                    }
                }

                // New allowances are disabled on this path as well.
                btnNewAllow.Enabled = false;
                // sorttable1 and equipment1 are aliases of allowtable and equipAWS. Rows added
                // through them go into the table saved to session and the table bound to the grid.
                DataTable sorttable1 = allowtable;
                DataTable equipment1 = equipAWS;

                #region BLANK ROW ALLOWANCE OPERATION

                DataTable dummycopy = new DataTable();

                dummycopy.Columns.Add("ALLOW_CODE", System.Type.GetType("System.String"));
                dummycopy.Columns.Add("DESC", System.Type.GetType("System.String"));
                dummycopy.Columns.Add("IS_TAX", System.Type.GetType("System.String"));
                dummycopy.Columns.Add("IS_FUND", System.Type.GetType("System.String"));
                dummycopy.Columns.Add("IS_OT", System.Type.GetType("System.String"));
                dummycopy.Columns.Add("IS_NPL", System.Type.GetType("System.String"));
                dummycopy.Columns.Add("IS_GRP", System.Type.GetType("System.String"));
                dummycopy.Columns.Add("IS_PRORATE", System.Type.GetType("System.String"));
                dummycopy.Columns.Add("IS_FORMULA", System.Type.GetType("System.String"));

                // Fourteen passes each add one blank INSERT row to allowtable and one to equipAWS,
                // but only when that table already has a row. Because of the aliasing, the count
                // grows with every blank row. A table that is non-empty on the first pass ends
                // with fourteen blanks; one that starts empty, as when the cycle is S or B and
                // nothing was loaded, gets none.
                for (int i = 0; i <= 13; i++)
                {
                    #region FOR BLANK

                    if (allowtable.Rows.Count > 0)
                    {
                        payrow = sorttable1.NewRow();
                        payrow["ID"] = "0";
                        payrow["PAYCODE"] = "";
                        payrow["DESC"] = "";
                        payrow["FCURR_CODE"] = "";
                        payrow["EXCHANGE_RATE"] = "";
                        payrow["FREQUENCY"] = "";
                        payrow["SPLIT_AMT"] = "F";
                        payrow["RATE"] = "";
                        payrow["AMT_EE"] = "";
                        payrow["FAMOUNT_EE"] = "";
                        payrow["ROWSTATE"] = "INSERT";
                        payrow["LASTOP"] = "INSERT";
                        payrow["NO"] = "0";
                        payrow["OT_TYPE"] = "";

                        sorttable1.Rows.Add(payrow);

                        #region FOR BLANK ROW
                        if (payrow != null)
                        {
                            // Each pass rebinds gvAllowanceCodes to the dtCodes table from session
                            // and rewrites its label. The plural is used only above one, so 0
                            // gives 0 record found! and 5 gives 5 records found!
                            dummycopy = (DataTable)Session["dtCodes"];
                            if (gvAllowanceCodes != null)
                            {
                                gvAllowanceCodes.DataSource = dummycopy;
                                gvAllowanceCodes.DataBind();
                            }
                            if (dummycopy.Rows.Count > 1)
                                lblSummaryCodeText.Text = dummycopy.Rows.Count +
                                                          " records found!";
                            else
                                lblSummaryCodeText.Text = dummycopy.Rows.Count +
                                                          " record found!";

                            DataTable dttblcurrency;
                            // The foreign code grid binds the tblcurrency table from session, or
                            // an empty table when none is stored. This read happens before the end
                            // of the method overwrites that key with currencycodes.
                            if (Session["tblcurrency"] != null)
                                dttblcurrency = (DataTable)Session["tblcurrency"];
                            else
                                dttblcurrency = new DataTable();
                            if (gvForeignCodes != null)
                            {
                                gvForeignCodes.DataSource = dttblcurrency;
                                gvForeignCodes.DataBind();
                            }
                            if (dttblcurrency.Rows.Count > 1)
                                lblSummaryForeignText.Text = dttblcurrency.Rows.Count +
                                                             " records found!";
                            else
                                lblSummaryForeignText.Text = dttblcurrency.Rows.Count +
                                                             " record found!";
                        }
                        #endregion
                    }
                    #endregion

                    #region FOR BLANK NON FUND

                    // The display table gets its own blank row with the same values, so both
                    // tables grow by the same count. The code and currency grids are bound once
                    // more inside this block.
                    if (equipAWS.Rows.Count > 0)
                    {
                        payrow = equipment1.NewRow();
                        payrow["ID"] = "0";
                        payrow["PAYCODE"] = "";
                        payrow["DESC"] = "";
                        payrow["SPLIT_AMT"] = "F";
                        payrow["FCURR_CODE"] = "";
                        payrow["EXCHANGE_RATE"] = "";
                        payrow["FREQUENCY"] = "";
                        payrow["RATE"] = "";
                        payrow["AMT_EE"] = "";
                        payrow["FAMOUNT_EE"] = "";
                        payrow["ROWSTATE"] = "INSERT";
                        payrow["LASTOP"] = "INSERT";
                        payrow["NO"] = "0";
                        payrow["OT_TYPE"] = "";

                        equipment1.Rows.Add(payrow);

                        #region FOR BLANK ROW
                        if (payrow != null)
                        {
                            dummycopy = (DataTable)Session["dtCodes"];
                            if (gvAllowanceCodes != null)
                            {
                                gvAllowanceCodes.DataSource = dummycopy;
                                gvAllowanceCodes.DataBind();
                            }
                            if (dummycopy.Rows.Count > 1)
                                lblSummaryCodeText.Text = dummycopy.Rows.Count +
                                                          " records found!";
                            else
                                lblSummaryCodeText.Text = dummycopy.Rows.Count +
                                                          " record found!";
                            DataTable dttblcurrency;
                            if (Session["tblcurrency"] != null)
                                dttblcurrency = (DataTable)Session["tblcurrency"];
                            else
                                dttblcurrency = new DataTable();
                            if (gvForeignCodes != null)
                            {
                                gvForeignCodes.DataSource = dttblcurrency;
                                gvForeignCodes.DataBind();
                            }
                            if (dttblcurrency.Rows.Count > 1)
                                lblSummaryForeignText.Text = dttblcurrency.Rows.Count +
                                                             " records found!";
                            else
                                lblSummaryForeignText.Text = dttblcurrency.Rows.Count +
                                                             " record found!";
                        }
                        #endregion
                    }
                    #endregion
                }
                #endregion

                // Both allowance grids bind the display table, blank rows included, while
                // allowtable keeps the unmasked rows for session.
                gridviewallow.DataSource = equipAWS;
                gridviewallow.DataBind();
                gridviewallowsingle.DataSource = equipAWS;
                gridviewallowsingle.DataBind();

                //===========================================================================================
                // RESTDAY
                //===========================================================================================
                restdaytable.Clear();
                // Rest day rows go unmasked into restdaytable and, with masked rate and amount,
                // into tblequipRD, which the grid shows.
                DataTable tblequipRD = restdaytable.Copy();
                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = ((DbUtil.DbConnect)RunObj.DB).dbConn;
                    TRANSACTIONS = ((DbUtil.DbConnect)RunObj.DB).dbTrans;
                }
                _P_DTRXRD _POBJ_RD = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
                if (_POBJ_RD.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _POBJ_RD.Rewind();
                    for (int i = 0; i < _POBJ_RD.RowCount; i++)
                    {
                        payrow = restdaytable.NewRow();
                        payrow["ID"] = _POBJ_RD.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_RD.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_RD.FREQUENCY);
                        // With six decimals, the stored amount uses the three-then-two rounding
                        // shown for the non-payroll rows, positive here. With other settings the
                        // product relies on the n2 format alone.
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _POBJ_RD.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(
                                Math.Round((_POBJ_RD.RATE * _POBJ_RD.FREQUENCY), 3, MidpointRounding.AwayFromZero),
                                2, MidpointRounding.ToEven));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _POBJ_RD.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", (_POBJ_RD.RATE * _POBJ_RD.FREQUENCY));
                        }
                        payrow["ROWSTATE"] = "NORMAL";

                        restdaytable.Rows.Add(payrow);

                        payrow = tblequipRD.NewRow();
                        payrow["ID"] = _POBJ_RD.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_RD.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_RD.FREQUENCY);
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE,
                                (string.Format("{0:n6}", _POBJ_RD.RATE)));
                            // The display amount is rounded only to three places with ToEven
                            // before the n2 format and masking, so it does not follow the same
                            // steps as the stored amount.
                            payrow["AMT_EE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE,
                                (string.Format("{0:n2}", Math.Round((_POBJ_RD.RATE * _POBJ_RD.FREQUENCY), 3,
                                                                 MidpointRounding.ToEven))));
                        }
                        else
                        {
                            payrow["RATE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE,
                                (string.Format("{0:n2}", _POBJ_RD.RATE)));
                            payrow["AMT_EE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE,
                                (string.Format("{0:n2}", (_POBJ_RD.RATE * _POBJ_RD.FREQUENCY))));
                        }
                        payrow["ROWSTATE"] = "NORMAL";

                        tblequipRD.Rows.Add(payrow);
                        _POBJ_RD.MoveNext();
                    }

                }
                _POBJ_RD = null;

                gridviewrestday.DataSource = tblequipRD;
                gridviewrestday.DataBind();

                //===========================================================================================
                // SHIFT
                //===========================================================================================
                shifttable.Clear();
                // Shifts follow the rest day pattern: shifttable keeps real values and
                // tblequipment, with masked rate and amount, is what the grid shows.
                DataTable tblequipment = shifttable.Copy();
                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = ((DbUtil.DbConnect)RunObj.DB).dbConn;
                    TRANSACTIONS = ((DbUtil.DbConnect)RunObj.DB).dbTrans;
                }
                _P_DTRXSF _POBJ_SF = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
                if (_POBJ_SF.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _POBJ_SF.Rewind();
                    for (int i = 0; i < _POBJ_SF.RowCount; i++)
                    {
                        payrow = shifttable.NewRow();
                        payrow["ID"] = _POBJ_SF.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_SF.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_SF.FREQUENCY);
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _POBJ_SF.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(
                                Math.Round((_POBJ_SF.RATE * _POBJ_SF.FREQUENCY), 3, MidpointRounding.AwayFromZero),
                                2, MidpointRounding.ToEven));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _POBJ_SF.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", (_POBJ_SF.RATE * _POBJ_SF.FREQUENCY));
                        }
                        payrow["ROWSTATE"] = "NORMAL";

                        shifttable.Rows.Add(payrow);

                        payrow = tblequipment.NewRow();
                        payrow["ID"] = _POBJ_SF.ID.ToString().Trim();
                        payrow["PAYCODE"] = _POBJ_SF.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _POBJ_SF.FREQUENCY);
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE,
                                (string.Format("{0:n6}", _POBJ_SF.RATE)));
                            payrow["AMT_EE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE,
                                (string.Format("{0:n2}", Math.Round((_POBJ_SF.RATE * _POBJ_SF.FREQUENCY), 3,
                                                                 MidpointRounding.ToEven))));
                        }
                        else
                        {
                            payrow["RATE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE,
                                (string.Format("{0:n2}", _POBJ_SF.RATE)));
                            payrow["AMT_EE"] = RunObj.GetHideWageChars(
                            HIDEWAGE, dtHideEmpWage, EMPCODE,
                                (string.Format("{0:n2}", (_POBJ_SF.RATE * _POBJ_SF.FREQUENCY))));
                        }
                        payrow["ROWSTATE"] = "NORMAL";

                        tblequipment.Rows.Add(payrow);
                        _POBJ_SF.MoveNext();
                    }
                }
                _POBJ_SF = null;

                gridviewshift.DataSource = tblequipment;
                gridviewshift.DataBind();
            }

            REFRESHING = (DateTime.Now - REFRESHTIME);
            dTimedResults.Append("REFRESH GRID POPULATE : " + REFRESHING.Minutes.ToString() 
                + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " 
                + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;
            // UpdateProratedBackgroundCell runs after every grid on either path has been bound and
            // before the tables are written to session.
            UpdateProratedBackgroundCell();

            // Session receives the unmasked tables from whichever path ran, including allowtable
            // with its blank INSERT rows. On the masked path the grids only hold the display
            // copies, so session is where the real values remain. tbldeletedallow is saved as this
            // method found it.
            Session["tblNPL"] = npltable;
            Session["tblOT"] = overtimetable;
            Session["tblAllowance"] = allowtable;
            Session["tblRD"] = restdaytable;
            Session["tblShift"] = shifttable;
            Session["tbldeletedallow"] = tbldeletedallow;
            // currencycodes is saved under tblcurrency, the key the code and currency grids read
            // from above, although it was read earlier from the currencycodes key.
            Session["tblcurrency"] = currencycodes;

            // The last timing entry covers only the post-processing step and the session writes.
            REFRESHING = (DateTime.Now - REFRESHTIME);
            dTimedResults.Append("REFRESH POST PROCESS : " + REFRESHING.Minutes.ToString() 
                + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " 
                + REFRESHING.Milliseconds.ToString() 
                + " milli(s) \n\r");
        }
    }
}
