/*
 * Rebuilds the pay detail page for one employee and one pay period. It loads the employee master
 * record, copies its fields into page fields and session, and fills the header boxes. It then
 * fills the NPL, overtime, allowance, rest-day and shift grids from per-period transaction
 * readers. A single wage-hiding test chooses between two grid paths: one binds the working tables
 * directly, the other builds parallel display tables whose money fields pass through
 * GetHideWageChars. The working tables are then stored in session, and each stage appends its
 * elapsed time to dTimedResults.
 */
using System;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{

    public partial class paydetail : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {

        /// <summary>
        /// Relies on page state set before the call: EMPCODE, PERIOD, CYCLE, TRIALMODE, HIDEWAGE
        /// and _sCountry pick the rows and the formatting, and Session must already hold "dtCodes".
        /// The steps run in a fixed order because later ones read fields set earlier. The employee
        /// fields must exist before the header boxes are filled, FCURR_CODE before the summary and
        /// BASIC rows, and decimalPlaces before any rate is formatted.
        /// </summary>
        protected void Refresh()
        {
            // REFRESHTIME marks the start of the current stage. Each stage ends by storing the
            // elapsed span in REFRESHING, appending its Minutes, Seconds and Milliseconds
            // components to dTimedResults, and resetting REFRESHTIME. These are components, not
            // totals: a stage of 65.25 seconds logs "1 min(s) 5 sec(s) 250 milli(s)".
            REFRESHTIME = DateTime.Now;
            // The employee reader is bound to the page's current connection and transaction before
            // any reopen check runs; RunObj is given the same pair just below.
            Lorrerex.PayrollCore.DataAccess._EMPLOYEE EMPLOYEE = new Lorrerex.PayrollCore.DataAccess._EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            Lorrerex.PayrollCore.Lib.Library oLib = new Lorrerex.PayrollCore.Lib.Library();
            // An existing RunObj is reused and a new adapter is created only when none exists.
            // Either way it receives the page's connection and transaction, both on itself and on
            // its DB holder, so its own queries run on the same pair as the page's readers.
            RunObj = RunObj == null ? new Adapters.PayrollRunAdapter() : RunObj;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            // The cast yields null when the session has no such entry. The table is only handed to
            // GetHideWageChars, together with HIDEWAGE and EMPCODE, wherever wages are shown or
            // tested.
            System.Data.DataTable dtEmployeeHideWageList = (System.Data.DataTable)Session["dtHideWageEmployees"];
            // Both decimal-place settings are looked up by employee and country; without an
            // EPayrollToken in session the country falls back to "SINGAPORE". The grids below
            // compare the result with "6": six selects six-place rate formatting and any other
            // value gives two. decimalPlacesOT is read only by the overtime grids.
            string decimalPlaces = RunObj.GetDecimalPlaces(EMPCODE, (EPayrollToken)Session["EPayrollToken"] != null ? ((EPayrollToken)Session["EPayrollToken"]).Country : "SINGAPORE");
            string decimalPlacesOT = RunObj.GetDecimalPlacesOT(EMPCODE, (EPayrollToken)Session["EPayrollToken"] != null ? ((EPayrollToken)Session["EPayrollToken"]).Country : "SINGAPORE");
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION GETDECIMALPLACES DATA: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;

            // ClearDataSet runs only when the reader already reports rows, so LoadByKey starts
            // from an empty set.
            if (EMPLOYEE.RowCount > 0)
            {
                EMPLOYEE.ClearDataSet();
            }
            
            // When the employee is found, the master fields are copied into page fields.
            // IS_SEMI_MTH, PAY_TYPE, FUND_LEVY and PAY_GROUP are trimmed directly, so those
            // columns are expected to be non-null; the nullable codes are guarded below.
            if (EMPLOYEE.LoadByKey(EMPCODE))
            {
                IS_SEMI_MTH = EMPLOYEE.IS_SEMI_MTH.Trim();
                PAY_TYPE = EMPLOYEE.PAY_TYPE.Trim();
                DOB = EMPLOYEE.DOB;
                FUND_LEVY = EMPLOYEE.FUND_LEVY.Trim();
                PR_APPROVE_DATE = EMPLOYEE.PR_APPROVE_DATE;
                PAYGROUP = EMPLOYEE.PAY_GROUP.Trim();
                HIREDATE = EMPLOYEE.HIRED_DATE;
                TERMINATIONDATE = EMPLOYEE.TERMINATION_DATE;
                LASTPAYMENTDATE = EMPLOYEE.LAST_PAYMENT_DATE;
                // An employee without a contract currency gets an empty FCURR_CODE. That later
                // leaves the multi-currency summary boxes and the contract currency box blank.
                if (EMPLOYEE.FCURR_CODE != null)
                {
                    FCURR_CODE = EMPLOYEE.FCURR_CODE.Trim();
                } 
                else
                {
                    FCURR_CODE = "";
                }
                // The IsNullOrEmpty guards leave each of these five codes at least an empty
                // string, which is also what goes into the SESSION_CODE dictionary.
                EMPLOYER_CPF_REF = !string.IsNullOrEmpty(EMPLOYEE.EMPLOYER_CPF_REF) ? EMPLOYEE.EMPLOYER_CPF_REF : "";
                CATEGORY_CODE = !string.IsNullOrEmpty(EMPLOYEE.CATEGORY_CODE) ? EMPLOYEE.CATEGORY_CODE : "";
                DEPARTMENT_CODE = !string.IsNullOrEmpty(EMPLOYEE.DEPARTMENT_CODE) ? EMPLOYEE.DEPARTMENT_CODE : "";
                COST_CENTER_CODE = !string.IsNullOrEmpty(EMPLOYEE.COST_CENTRE_CODE) ? EMPLOYEE.COST_CENTRE_CODE : "";
                COMPANY_CODE = !string.IsNullOrEmpty(EMPLOYEE.COMPANYCODE) ? EMPLOYEE.COMPANYCODE : "";
            }   
            else
            {
                // With no employee row for EMPCODE, the page fields get neutral values: empty
                // codes, the 1900 date for the two dates the page treats as unset, and "STD" as
                // the pay group shown in txtPaygroup.
                IS_SEMI_MTH = "";
                PAY_TYPE = "";
                // The string reads the same in day-first and month-first cultures, so
                // DateTime.Parse yields 1 January 1900 whatever the server culture is.
                DOB = DateTime.Parse("01/01/1900");
                FUND_LEVY = "";
                PR_APPROVE_DATE = DateTime.Parse("01/01/1900");
                PAYGROUP = "STD";
                LOCAL_CURR_CODE = "";
                FCURR_CODE = "";
                EMPLOYER_CPF_REF = "";
                CATEGORY_CODE = "";
                DEPARTMENT_CODE = "";
                COST_CENTER_CODE = "";
                COMPANY_CODE = "";
            }

            // All values needed later are now in page fields, so the reader reference is dropped
            // here.
            EMPLOYEE = null;
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION EMPLOYEE DATA: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;

            // A new dictionary is created on every refresh, so its five distinct keys can be added
            // without Add throwing for a duplicate key. It carries the organisational codes to
            // session under "SESSION_CODE".
            dStorage = new System.Collections.Generic.Dictionary<string, object>();
            dStorage.Add("EMPLOYER_CPF_REF", EMPLOYER_CPF_REF);
            dStorage.Add("DEPARTMENT_CODE", DEPARTMENT_CODE);
            dStorage.Add("COST_CENTER_CODE", COST_CENTER_CODE);
            dStorage.Add("CATEGORY_CODE", CATEGORY_CODE);
            dStorage.Add("COMPANY_CODE", COMPANY_CODE);

            // Session copies of the employee fields under their own names. LOCAL_CURR_CODE is
            // written with whatever value the page field holds at this point.
            Session["IS_SEMI_MTH"] = IS_SEMI_MTH;
            Session["PAY_TYPE"] = PAY_TYPE;
            Session["DOB"] = DOB;
            Session["FUND_LEVY"] = FUND_LEVY;
            Session["PR_APPROVE_DATE"] = PR_APPROVE_DATE;
            Session["PAYGROUP"] = PAYGROUP;
            Session["LOCAL_CURR_CODE"] = LOCAL_CURR_CODE;
            Session["FCURR_CODE"] = FCURR_CODE;
            // currencycodes is replaced by the session table when one exists and otherwise keeps
            // its current value. At the end of Refresh it is written back under "tblcurrency", a
            // different key from the one read here.
            currencycodes = Session["currencycodes"] != null ? (System.Data.DataTable)Session["currencycodes"] : currencycodes;
            Session["SESSION_CODE"] = dStorage;

            txtPaygroup.Text = PAYGROUP;
            // The cycle box is filled from GetOtherCycle. Only when that result is blank and the
            // Solrevel customisation flag is "1" does it fall back to the cycle saved in the login
            // session.
            txtCycleRun.Text = GetOtherCycle();
            if (txtCycleRun.Text.Trim() == string.Empty && EPayrollSession.Payroll_Custom_Solrevel == "1")
            {
                txtCycleRun.Text = Lorrerex.WebUtil.LoginSession.Cycle;
            }
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION OTHER CYCLE: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;

            // Each Get call below fills one header box and is timed as its own stage, so a slow
            // lookup appears under its own label in dTimedResults.
            txtPaid.Text = GetPaidType().ToUpper();
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION PAID TYPE: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;

            txtPeriod2.Text = GetOtherPeriod();
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION OTHER PERIOD: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;

            txtType.Text = GetWorkType();
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION WORK TYPE: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;

            // HIREDATE is shown as it stands. The termination and last payment dates below are
            // blanked when they hold the 1900 sentinel.
            txtHireDate.Text = HIREDATE.ToShortDateString();
            txtFundLevy.Text = GetClassType();
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION CLASS TYPE: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;
            
            txtBatch.Text = GetBatchGroup();
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION BATCH GROUP: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;

            txtAge.Text = GetAge();
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION AGE: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;

            // The rate is converted to decimal and fixed to two places with "0.00", so 12.345
            // becomes "12.35". That string is passed to GetHideWageChars with HIDEWAGE, the hide
            // list and EMPCODE, and the method's result fills the box.
            txtDailyRate.Text = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, Convert.ToDecimal(GetDailyRate(CONNECTIONS, TRANSACTIONS)).ToString("0.00"));
            txtHourlyRate.Text = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, Convert.ToDecimal(GetHourlyRate(CONNECTIONS,TRANSACTIONS)).ToString("0.00"));
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION HOURLY RATES: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;

            // An equality test against the sentinel keeps unset dates out of view. An employee
            // never terminated still holds 01/01/1900 and gets an empty box; any other date is
            // shown in the server's short date format.
            txtTerminationDate.Text = TERMINATIONDATE != DateTime.Parse("01/01/1900") ? TERMINATIONDATE.ToShortDateString() : "";
            txtLastPaymentDate.Text = LASTPAYMENTDATE != DateTime.Parse("01/01/1900") ? LASTPAYMENTDATE.ToShortDateString() : "";
            txtDepartment.Text = !string.IsNullOrEmpty(DEPARTMENT_CODE) ? DEPARTMENT_CODE.Trim() : "";
            txtContractCurrency.Text = !string.IsNullOrEmpty(FCURR_CODE) ? FCURR_CODE : "";
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION END: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;
    
            // The three-argument GetHideWageChars overload returns a bool. False selects the
            // branch that fills the statutory summaries, and true selects the branch that replaces
            // them with asterisks. The same test is repeated further down to choose between the
            // two grid-filling paths.
            if (!RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE))
            {
                // Expects GetAllWages to return at least one row whose columns hold non-null
                // double values. The direct (Double) unboxing casts on row 0 throw for a missing
                // row, for DBNull, or for any other numeric type.
                System.Data.DataTable dt = GetAllWages();
                double cpfEmployee = (Double)dt.Rows[0]["CPFEMPLOYEE"];
                double cpfEmployer = (Double)dt.Rows[0]["CPFEMPLOYER"];
                double fwlCurrentMonth = (Double)dt.Rows[0]["FWL"];
                double msoCurrentMonth = (Double)dt.Rows[0]["MSO"];
                double sdfCurrentMonth = (Double)dt.Rows[0]["SDF"];
                double cpfWage = (Double)dt.Rows[0]["CPFWAGE"];
                double cpfWageCV = (Double)dt.Rows[0]["CV_CPFWAGE"];

                // The summary boxes are filled only for a contract-currency employee; with an
                // empty FCURR_CODE they are set to "". Otherwise the values use n2 format, so
                // 1234.5 shows as 1,234.50 in a culture with comma grouping. The wage box reads
                // the CV_CPFWAGE column.
                txtCPFWage1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", cpfWageCV) : "";
                txtCPFEmployee1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", cpfEmployee) : "";
                txtCPFEmployer1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", cpfEmployer) : "";
                txtSDFSummary1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", sdfCurrentMonth) : "";
                txtFWLSummary1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", fwlCurrentMonth) : "";
                txtMSOSummary1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", msoCurrentMonth) : "";

                // The calculation text button is turned on only for the ADM group in Indonesia.
                // This branch only ever turns it on; the masking branch below always hides it.
                if (EPayrollSession.sGroupId == "ADM" && EPayrollSession.Country == "INDONESIA")
                {
                    btnGenerateCalcText.Visible = true;
                }
            }
            else
            {
                // Every wage summary is replaced by a run of asterisks, including the JKN and
                // pension boxes, which the unmasked branch does not set.
                txtCPFWage1.Text = "*****";
                txtCPFEmployee1.Text = "*****";
                txtCPFEmployer1.Text = "*****";
                txtSDFSummary1.Text = "*****";
                txtFWLSummary1.Text = "*****";
                txtMSOSummary1.Text = "*****";
                txtJknEmployer.Text = "*****";
                txtJknEmployee.Text = "*****";
                txtPensionEr.Text = "******";
                txtPensionEe.Text = "******";
                btnGenerateCalcText.Visible = false;
            }
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH MULTI-CURRENCY CHECK : " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;
            // Only the LORVEBEX customisation loads the two remark lines, through the WCF pay engine
            // client, for this employee and period.
            if (EPayrollSession.Customize_Company == "LORVEBEX")
            {
                // The access token and the service client are created on each refresh. LoadRemark
                // returns a message that replaces msg, and its two remark fields fill the message
                // boxes. A failure of the remote call propagates out of Refresh, because nothing
                // here catches it.
                Lorrerex.eSolution.ePayroll.BO.AccessTokenDB objAccessToken = GetAccessTokenDB();
                Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient service = new Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient();
                Lorrerex.eSolution.ePayroll.BO.PayMessage msg = new Lorrerex.eSolution.ePayroll.BO.PayMessage();
                msg.EMPCODE = EMPCODE;
                msg.Period.Value = PERIOD;
                msg = service.LoadRemark(msg, objAccessToken);
                txtMessage1.Text = msg.REMARK1;
                txtMessage2.Text = msg.REMARK2;
            }

            // The second wage-hiding test picks the grid path. Here, with wages visible, each grid
            // is bound straight to its working table, which is also the table stored in session at
            // the end.
            if (!RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE))
            {
                btnHelpAllInfo.Visible = true;
                // npltable collects three sources in turn: daily, hourly and absence rows.
                // Clearing it first keeps rows from an earlier refresh out of the rebuilt table.
                npltable.Rows.Clear();

                // If the shared connection has been closed, RunObj opens its database and the page
                // takes over RunObj's new connection and transaction. Every reader created
                // afterwards is then bound to that pair. The same check comes before most of the
                // later loads.
                if (CONNECTIONS.State != System.Data.ConnectionState.Open) { RunObj.OpenDB(); CONNECTIONS = RunObj.DB.dbConn; TRANSACTIONS = RunObj.DB.dbTrans; }
                Lorrerex.PayrollCore.DataAccess._P_DTRXND P_DTRXND = new Lorrerex.PayrollCore.DataAccess._P_DTRXND(CONNECTIONS, TRANSACTIONS);
                // When LoadByKey returns false, no rows are added and the grid is not bound here;
                // the final bind after the regrouping below still runs.
                if (P_DTRXND.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE, false))
                {
                    // Rewind positions the reader on its first row. The loop then reads the
                    // current row's fields and advances with MoveNext, RowCount times.
                    P_DTRXND.Rewind();
                    for (int i = 0; i < P_DTRXND.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        payrow["ID"] = P_DTRXND.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXND.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXND.FREQUENCY);
                        // Amounts are rate times frequency, negated, and formatted n2; for
                        // example, rate 100 and frequency 2 give -200.00. Indonesia first rounds
                        // the product to whole units away from zero, so rate 12345.5 and frequency
                        // 1 become 12346, shown as -12,346.00. With six decimal places the rate
                        // shows six places and the product goes through oLib.FltRound to two
                        // places. In the remaining case both values are plain n2.
                        if (_sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * Math.Round(P_DTRXND.RATE * P_DTRXND.FREQUENCY, 0, MidpointRounding.AwayFromZero));
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXND.RATE);
                        }
                        else if (decimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", P_DTRXND.RATE); ;
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * oLib.FltRound(P_DTRXND.RATE * P_DTRXND.FREQUENCY, 2));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXND.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * P_DTRXND.RATE * P_DTRXND.FREQUENCY);
                        }
                        // TABLETYPE records which reader a row came from, because all three
                        // sources share npltable: NPLDAILY here, NPLHOUR and ABSENT below.
                        payrow["TABLETYPE"] = "NPLDAILY";
                        payrow["ROWSTATE"] = "NORMAL";
                        npltable.Rows.Add(payrow);
                        P_DTRXND.MoveNext();
                    }

                    // The grid is rebound after each source. Only the bind after the suffix
                    // regrouping below decides what is finally shown.
                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();
                }
                P_DTRXND = null;

                // Hourly rows follow the daily ones in npltable and use the same sign and rounding
                // rules. This load has no connection check of its own and relies on the check made
                // before the daily load.
                Lorrerex.PayrollCore.DataAccess._P_DTRXNH P_DTRXNH = new Lorrerex.PayrollCore.DataAccess._P_DTRXNH(CONNECTIONS, TRANSACTIONS);
                if (P_DTRXNH.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE, false))
                {
                    P_DTRXNH.Rewind();
                    for (int i = 0; i < P_DTRXNH.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        payrow["ID"] = P_DTRXNH.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXNH.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXNH.FREQUENCY);
                        if (_sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * Math.Round(P_DTRXNH.RATE * P_DTRXNH.FREQUENCY, 0, MidpointRounding.AwayFromZero));
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXNH.RATE);
                        }
                        else if (decimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", P_DTRXNH.RATE); ;
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * oLib.FltRound(P_DTRXNH.RATE * P_DTRXNH.FREQUENCY, 2));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXNH.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * P_DTRXNH.RATE * P_DTRXNH.FREQUENCY);
                        }
                        payrow["TABLETYPE"] = "NPLHOUR";
                        payrow["ROWSTATE"] = "NORMAL";
                        npltable.Rows.Add(payrow);
                        P_DTRXNH.MoveNext();
                    }

                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();
                }
                P_DTRXNH = null;

                // Absence rows are appended last, with the same sign and rounding as the two
                // sources above.
                Lorrerex.PayrollCore.DataAccess._P_DTRXAS P_DTRXAS = new Lorrerex.PayrollCore.DataAccess._P_DTRXAS(CONNECTIONS, TRANSACTIONS);
                if (P_DTRXAS.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE, false))
                {
                    P_DTRXAS.Rewind();
                    for (int i = 0; i < P_DTRXAS.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        payrow["ID"] = P_DTRXAS.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXAS.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXAS.FREQUENCY);
                        if (_sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * Math.Round(P_DTRXAS.RATE * P_DTRXAS.FREQUENCY, 0, MidpointRounding.AwayFromZero));
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXAS.RATE);
                        }
                        else if (decimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", P_DTRXAS.RATE); ;
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * oLib.FltRound(P_DTRXAS.RATE * P_DTRXAS.FREQUENCY, 2));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXAS.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * P_DTRXAS.RATE * P_DTRXAS.FREQUENCY);
                        }
                        payrow["TABLETYPE"] = "ABSENT";
                        payrow["ROWSTATE"] = "NORMAL";
                        npltable.Rows.Add(payrow);
                        P_DTRXAS.MoveNext();
                    }
                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();
                }

                P_DTRXAS = null;

                // Copy followed by Rows.Clear and AcceptChanges gives an empty table with
                // npltable's columns. The four passes below copy rows grouped by the last
                // character of PAYCODE, in the order C, L, N, O; codes ending in any other
                // character are left out. For example, paycodes NPLN, CPC and ABSX become CPC,
                // then NPLN.
                System.Data.DataTable dtNPLDeleteCopy = npltable.Copy();
                dtNPLDeleteCopy.Rows.Clear();
                dtNPLDeleteCopy.AcceptChanges();
                // Each pass scans the whole of npltable and keeps the scan order inside its group.
                // Within each suffix group, daily rows therefore still come before hourly and
                // absence rows.
                for (int i = 0; i < npltable.Rows.Count; i++) // PAYCODES ENDING IN C
                    if (npltable.Rows[i] != null && npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == "C") // CPC/PAYCODES ending in C
                    {
                        payrow = dtNPLDeleteCopy.NewRow();
                        payrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        payrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        payrow["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        payrow["AMT_EE"] = npltable.Rows[i]["AMT_EE"];
                        payrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        payrow["ROWSTATE"] = "NORMAL";
                        dtNPLDeleteCopy.Rows.Add(payrow);
                    }
                for (int i = 0; i < npltable.Rows.Count; i++) // PAYCODES ENDING IN L
                    if (npltable.Rows[i] != null && npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == "L") // LOP/PAYCODES ending in L
                    {
                        payrow = dtNPLDeleteCopy.NewRow();
                        payrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        payrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        payrow["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        payrow["AMT_EE"] = npltable.Rows[i]["AMT_EE"];
                        payrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        payrow["ROWSTATE"] = "NORMAL";
                        dtNPLDeleteCopy.Rows.Add(payrow);
                    }
                for (int i = 0; i < npltable.Rows.Count; i++) // PAYCODES ENDING IN N
                    if (npltable.Rows[i] != null && npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == "N") // NPL/PAYCODES ending in N
                    {
                        payrow = dtNPLDeleteCopy.NewRow();
                        payrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        payrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        payrow["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        payrow["AMT_EE"] = npltable.Rows[i]["AMT_EE"];
                        payrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        payrow["ROWSTATE"] = "NORMAL";
                        dtNPLDeleteCopy.Rows.Add(payrow);
                    }
                for (int i = 0; i < npltable.Rows.Count; i++) // PAYCODES ENDING IN O
                    if (npltable.Rows[i] != null && npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == "O") // OTO/PAYCODES ending in O
                    {
                        payrow = dtNPLDeleteCopy.NewRow();
                        payrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        payrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        payrow["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        payrow["AMT_EE"] = npltable.Rows[i]["AMT_EE"];
                        payrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        payrow["ROWSTATE"] = "NORMAL";
                        dtNPLDeleteCopy.Rows.Add(payrow);
                    }
                // The regrouped table replaces npltable only when at least one row matched a
                // suffix. If none matched, npltable keeps all its rows in load order, so a set
                // with no C, L, N or O codes is shown as loaded.
                if (dtNPLDeleteCopy != null && dtNPLDeleteCopy.Rows.Count > 0)
                {
                    npltable.Rows.Clear();
                    npltable = dtNPLDeleteCopy.Copy();
                }
                gridviewnpl.DataSource = npltable;
                gridviewnpl.DataBind();

                REFRESHING = DateTime.Now - REFRESHTIME;
                dTimedResults.Append("REFRESH NPL DAY/HOUR/ABSENT RUN : " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;

                // Overtime rows take AMT_EE from the stored amount rather than from rate times
                // frequency, keep its sign, and use decimalPlacesOT to choose the rate format.
                overtimetable.Clear();
                if (CONNECTIONS.State != System.Data.ConnectionState.Open) { RunObj.OpenDB(); CONNECTIONS = RunObj.DB.dbConn; TRANSACTIONS = RunObj.DB.dbTrans; }
                Lorrerex.PayrollCore.DataAccess._P_DTRXOT P_DTRXOT = new Lorrerex.PayrollCore.DataAccess._P_DTRXOT(CONNECTIONS, TRANSACTIONS);
                if (P_DTRXOT.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE, false))
                {
                    P_DTRXOT.Rewind();
                    for (int i = 0; i < P_DTRXOT.RowCount; i++)
                    {
                        payrow = overtimetable.NewRow();
                        payrow["ID"] = P_DTRXOT.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXOT.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXOT.FREQUENCY);

                        // Indonesia rounds the stored amount to whole units away from zero. The
                        // other two cases differ only in the number of rate places, and both pass
                        // the amount through oLib.FltRound to two places.
                        if (_sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(P_DTRXOT.AMT_EE, 0, MidpointRounding.AwayFromZero));
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXOT.RATE);
                        }
                        else if (decimalPlacesOT.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", P_DTRXOT.RATE); ;
                            payrow["AMT_EE"] = string.Format("{0:n2}", oLib.FltRound(P_DTRXOT.AMT_EE, 2));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXOT.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", oLib.FltRound(P_DTRXOT.AMT_EE, 2));
                        }
                        payrow["ROWSTATE"] = "NORMAL";
                        overtimetable.Rows.Add(payrow);
                        P_DTRXOT.MoveNext();
                    }
                }
                P_DTRXOT = null;
                gridviewovertime.DataSource = overtimetable;
                gridviewovertime.DataBind();
                REFRESHING = DateTime.Now - REFRESHTIME;
                dTimedResults.Append("REFRESH OVERTIME RUN: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;

                allowtable.Clear();
                // Unless CYCLE is "S" or "B", a BASIC row is placed first. It has ID -100000,
                // frequency from GetDaysWorked, and GetBasicSalary as both AMT_EE and FAMOUNT_EE.
                // Its exchange rate is one because both currency columns hold the employee's
                // FCURR_CODE.
                if (CYCLE != "S" && CYCLE != "B")
                {
                    payrow = allowtable.NewRow();
                    payrow["ID"] = "-100000";
                    payrow["PAYCODE"] = "BASIC";
                    payrow["DESC"] = "BASIC SALARY";
                    payrow["IS_FUND"] = "O";
                    payrow["FCURR_CODE"] = FCURR_CODE;
                    payrow["SCURR_CODE"] = FCURR_CODE;
                    payrow["SPLIT_AMT"] = "F";
                    payrow["EXCHANGE_RATE"] = "1.000000";
                    payrow["FREQUENCY"] = string.Format("{0:n2}", GetDaysWorked());
                    payrow["RATE"] = "";
                    payrow["AMT_EE"] = string.Format("{0:n2}", GetBasicSalary());
                    payrow["FAMOUNT_EE"] = string.Format("{0:n2}", GetBasicSalary());
                    payrow["ROWSTATE"] = "NORMAL";
                    payrow["NO"] = "0";
                    payrow["OT_TYPE"] = "";
                    allowtable.Rows.Add(payrow);
                }
                if (CONNECTIONS.State != System.Data.ConnectionState.Open) { RunObj.OpenDB(); CONNECTIONS = RunObj.DB.dbConn; TRANSACTIONS = RunObj.DB.dbTrans; }
                Lorrerex.PayrollCore.DataAccess._P_DTRXAW P_DTRXAW = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                // Allowances load in two passes on one reader: LoadByKeyExFund first, then
                // LoadByKeyInFund after clearing. The table therefore lists the BASIC row, then
                // the first set, then the second.
                if (P_DTRXAW.LoadByKeyExFund(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE, false))
                {
                    P_DTRXAW.Rewind();
                    for (int i = 0; i < P_DTRXAW.RowCount; i++)
                    {
                        payrow = allowtable.NewRow();
                        payrow["ID"] = P_DTRXAW.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXAW.PAYCODE.Trim();
                        payrow["DESC"] = P_DTRXAW.DESCR.Trim();
                        payrow["IS_FUND"] = P_DTRXAW.IS_FUND.Trim();
                        payrow["SPLIT_AMT"] = P_DTRXAW.SPLIT_AMT.Trim();
                        payrow["FCURR_CODE"] = P_DTRXAW.FCURR_CODE.Trim();
                        payrow["SCURR_CODE"] = P_DTRXAW.SCURR_CODE.Trim();
                        // The exchange rate is kept to six places, and the allowance rate to six
                        // or two places depending on decimalPlaces. FAMOUNT_EE is the exchange
                        // rate times AMT_EE, so rate 1.5 on an amount of 200 gives 300.00.
                        payrow["EXCHANGE_RATE"] = string.Format("{0:n6}", P_DTRXAW.EXCHANGE_RATE);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXAW.FREQUENCY);
                        if (decimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", P_DTRXAW.RATE);
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXAW.RATE);
                        }
                        payrow["AMT_EE"] = string.Format("{0:n2}", P_DTRXAW.AMT_EE);
                        payrow["FAMOUNT_EE"] = string.Format("{0:n2}", P_DTRXAW.EXCHANGE_RATE*P_DTRXAW.AMT_EE);
                        payrow["ROWSTATE"] = "NORMAL";
                        payrow["NO"] = P_DTRXAW.NO.ToString().Trim();
                        payrow["OT_TYPE"] = !string.IsNullOrEmpty(P_DTRXAW.OT_TYPE) ? P_DTRXAW.OT_TYPE.Trim() : "";
                        allowtable.Rows.Add(payrow);
                        P_DTRXAW.MoveNext();
                    }
                }
                // ClearDataSet runs only when rows are held, so the reader is empty before the
                // second load.
                if (P_DTRXAW != null && P_DTRXAW.RowCount > 0)
                {
                    P_DTRXAW.ClearDataSet();
                }
                // These rows are built the same way as the first set's rows, so a change to one
                // layout has to be matched in the other.
                if (P_DTRXAW.LoadByKeyInFund(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE, false))
                {
                    P_DTRXAW.Rewind();
                    for (int i = 0; i < P_DTRXAW.RowCount; i++)
                    {
                        payrow = allowtable.NewRow();
                        payrow["ID"] = P_DTRXAW.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXAW.PAYCODE.Trim();
                        payrow["DESC"] = P_DTRXAW.DESCR.Trim();
                        payrow["IS_FUND"] = P_DTRXAW.IS_FUND.Trim();
                        payrow["SPLIT_AMT"] = P_DTRXAW.SPLIT_AMT.Trim();
                        payrow["FCURR_CODE"] = P_DTRXAW.FCURR_CODE.Trim();
                        payrow["SCURR_CODE"] = P_DTRXAW.SCURR_CODE.Trim();
                        payrow["EXCHANGE_RATE"] = string.Format("{0:n6}", P_DTRXAW.EXCHANGE_RATE);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXAW.FREQUENCY);
                        if (decimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", P_DTRXAW.RATE);
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXAW.RATE);
                        }
                        payrow["AMT_EE"] = string.Format("{0:n2}", P_DTRXAW.AMT_EE);
                        payrow["FAMOUNT_EE"] = string.Format("{0:n2}", P_DTRXAW.EXCHANGE_RATE * P_DTRXAW.AMT_EE);
                        payrow["ROWSTATE"] = "NORMAL";
                        payrow["NO"] = P_DTRXAW.NO.ToString().Trim();
                        payrow["OT_TYPE"] = !string.IsNullOrEmpty(P_DTRXAW.OT_TYPE) ? P_DTRXAW.OT_TYPE.Trim() : "";
                        allowtable.Rows.Add(payrow);
                        P_DTRXAW.MoveNext();
                    }
                }
                REFRESHING = DateTime.Now - REFRESHTIME;
                dTimedResults.Append("REFRESH ALLOWANCE RUN: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;

                // btnNewAllow is disabled, and fourteen blank rows are appended below.
                btnNewAllow.Enabled = false;
                // dt_maincopy is a second reference to allowtable, not a copy. The blank rows
                // added below therefore land in allowtable and reach both the grids and session.
                System.Data.DataTable dt_maincopy = allowtable;
                TimeSpan dtsubtrac = new TimeSpan();
                // Needs Session["dtCodes"] to hold a DataTable; if the entry is missing, the Copy
                // call throws.
                System.Data.DataTable dt_Allowcodecopy = ((System.Data.DataTable)Session["dtCodes"]).Copy();
                // Fourteen blank rows are appended only when EMPCODE is set. They have ID 0, and
                // ROWSTATE and LASTOP of "INSERT", which sets them apart from loaded rows carrying
                // ROWSTATE "NORMAL".
                for (int i = 0; i < 14; i++)
                {
                    if (!string.IsNullOrEmpty(EMPCODE))
                    {
                        payrow = dt_maincopy.NewRow();
                        payrow["ID"] = "0";
                        payrow["PAYCODE"] = "";
                        payrow["DESC"] = "";
                        payrow["FCURR_CODE"] = "";
                        payrow["SCURR_CODE"] = "";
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
                        dt_maincopy.Rows.Add(payrow);
                    }
                }
                dTimedResults.Append("REFRESH ALLOWANCE BLANK ROW: " + dtsubtrac.Minutes.ToString() + " min(s) " + dtsubtrac.Seconds.ToString() + " sec(s) " + dtsubtrac.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHING = DateTime.Now - REFRESHTIME;
                dTimedResults.Append("REFRESH ALLOWANCE BLANK ROW: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;

                // Both allowance grids show the same table, blank rows included.
                gridviewallow.DataSource = allowtable;
                gridviewallow.DataBind();
                gridviewallowsingle.DataSource = allowtable;
                gridviewallowsingle.DataBind();
                REFRESHING = DateTime.Now - REFRESHTIME;
                dTimedResults.Append("REFRESH ASSIGN DATA: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;

                // Rest-day amounts are rate times frequency and are not negated. Indonesia rounds
                // them to whole units away from zero. The six-place case applies unless the
                // customised company is "TPL"; it rounds the FltRound result to two places again,
                // using banker's rounding. In the remaining case rate and product are plain n2.
                restdaytable.Clear();
                if (CONNECTIONS.State != System.Data.ConnectionState.Open) { RunObj.OpenDB(); CONNECTIONS = RunObj.DB.dbConn; TRANSACTIONS = RunObj.DB.dbTrans; }
                Lorrerex.PayrollCore.DataAccess._P_DTRXRD P_DTRXRD = new Lorrerex.PayrollCore.DataAccess._P_DTRXRD(CONNECTIONS, TRANSACTIONS);
                if (P_DTRXRD.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE, false))
                {
                    P_DTRXRD.Rewind();
                    for (int i = 0; i < P_DTRXRD.RowCount; i++)
                    {
                        payrow = restdaytable.NewRow();
                        payrow["ID"] = P_DTRXRD.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXRD.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXRD.FREQUENCY);
                        if (_sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(P_DTRXRD.RATE * P_DTRXRD.FREQUENCY, 0, MidpointRounding.AwayFromZero));
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXRD.RATE);
                        }
                        else if (decimalPlaces == "6" && EPayrollSession.Customize_Company != "TPL")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", P_DTRXRD.RATE); ;
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(oLib.FltRound(P_DTRXRD.RATE * P_DTRXRD.FREQUENCY, 2), 2, MidpointRounding.ToEven));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXRD.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", P_DTRXRD.RATE * P_DTRXRD.FREQUENCY);
                        }
                        payrow["ROWSTATE"] = "NORMAL";
                        restdaytable.Rows.Add(payrow);
                        P_DTRXRD.MoveNext();
                    }
                }
                P_DTRXRD = null;
                gridviewrestday.DataSource = restdaytable;
                gridviewrestday.DataBind();
                REFRESHING = DateTime.Now - REFRESHTIME;
                dTimedResults.Append("REFRESH RESTDAY RUN: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;

                // Shift rows follow the rest-day rules, except that the six-place case has no TPL
                // exception.
                shifttable.Clear();
                if (CONNECTIONS.State != System.Data.ConnectionState.Open) { RunObj.OpenDB(); CONNECTIONS = RunObj.DB.dbConn; TRANSACTIONS = RunObj.DB.dbTrans; }
                Lorrerex.PayrollCore.DataAccess._P_DTRXSF P_DTRXSF = new Lorrerex.PayrollCore.DataAccess._P_DTRXSF(CONNECTIONS, TRANSACTIONS);
                if (P_DTRXSF.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE, false))
                {
                    P_DTRXSF.Rewind();
                    for (int i = 0; i < P_DTRXSF.RowCount; i++)
                    {
                        payrow = shifttable.NewRow();
                        payrow["ID"] = P_DTRXSF.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXSF.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXSF.FREQUENCY);
                        if (_sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(P_DTRXSF.RATE * P_DTRXSF.FREQUENCY, 0, MidpointRounding.AwayFromZero));
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXSF.RATE);
                        }
                        else if (decimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", P_DTRXSF.RATE); ;
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(oLib.FltRound(P_DTRXSF.RATE * P_DTRXSF.FREQUENCY, 2), 2, MidpointRounding.ToEven));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXSF.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", P_DTRXSF.RATE * P_DTRXSF.FREQUENCY);
                        }
                        payrow["ROWSTATE"] = "NORMAL";
                        shifttable.Rows.Add(payrow);
                        P_DTRXSF.MoveNext();
                    }
                }
                P_DTRXSF = null;
                gridviewshift.DataSource = shifttable;
                gridviewshift.DataBind();
                REFRESHING = DateTime.Now - REFRESHTIME;
                dTimedResults.Append("REFRESH SHIFT RUN: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;
            }
            else
            {
                // With wages hidden, every grid gets a separate display table. Working rows keep
                // plain formatted numbers for session, while display rows pass each rate and
                // amount through the four-argument GetHideWageChars. This path has no Indonesia
                // case, so rounding follows decimalPlaces alone.
                btnHelpAllInfo.Visible = false;
                npltable.Rows.Clear();

                if (CONNECTIONS.State != System.Data.ConnectionState.Open) { RunObj.OpenDB(); CONNECTIONS = RunObj.DB.dbConn; TRANSACTIONS = RunObj.DB.dbTrans; }
                Lorrerex.PayrollCore.DataAccess._P_DTRXND P_DTRXND = new Lorrerex.PayrollCore.DataAccess._P_DTRXND(CONNECTIONS, TRANSACTIONS);
                if (P_DTRXND.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE, false))
                {
                    P_DTRXND.Rewind();
                    for (int i = 0; i < P_DTRXND.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        payrow["ID"] = P_DTRXND.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXND.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXND.FREQUENCY);
                        if (decimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", P_DTRXND.RATE);
                            // With six places, the product is rounded to three places away from
                            // zero, then to two places to even. For example, rate 4.5 and
                            // frequency 0.25 give 1.125, which stays 1.125 and then becomes 1.12,
                            // shown as -1.12. A single away-from-zero step would give -1.13.
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * Math.Round(Math.Round(P_DTRXND.RATE * P_DTRXND.FREQUENCY, 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXND.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * P_DTRXND.RATE * P_DTRXND.FREQUENCY);
                        }
                        payrow["TABLETYPE"] = "NPLDAILY";
                        payrow["ROWSTATE"] = "NORMAL";
                        npltable.Rows.Add(payrow);
                        P_DTRXND.MoveNext();
                    }

                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();
                }
                P_DTRXND = null;

                if (CONNECTIONS.State != System.Data.ConnectionState.Open) { RunObj.OpenDB(); CONNECTIONS = RunObj.DB.dbConn; TRANSACTIONS = RunObj.DB.dbTrans; }
                Lorrerex.PayrollCore.DataAccess._P_DTRXNH P_DTRXNH = new Lorrerex.PayrollCore.DataAccess._P_DTRXNH(CONNECTIONS, TRANSACTIONS);
                if (P_DTRXNH.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE, false))
                {
                    P_DTRXNH.Rewind();
                    for (int i = 0; i < P_DTRXNH.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        payrow["ID"] = P_DTRXNH.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXNH.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXNH.FREQUENCY);
                        if (decimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", P_DTRXNH.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * Math.Round(Math.Round(P_DTRXNH.RATE * P_DTRXNH.FREQUENCY, 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXNH.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * P_DTRXNH.RATE * P_DTRXNH.FREQUENCY);
                        }
                        payrow["TABLETYPE"] = "NPLHOUR";
                        payrow["ROWSTATE"] = "NORMAL";
                        npltable.Rows.Add(payrow);
                        P_DTRXNH.MoveNext();
                    }

                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();
                }
                P_DTRXNH = null;

                if (CONNECTIONS.State != System.Data.ConnectionState.Open) { RunObj.OpenDB(); CONNECTIONS = RunObj.DB.dbConn; TRANSACTIONS = RunObj.DB.dbTrans; }
                Lorrerex.PayrollCore.DataAccess._P_DTRXAS P_DTRXAS = new Lorrerex.PayrollCore.DataAccess._P_DTRXAS(CONNECTIONS, TRANSACTIONS);
                if (P_DTRXAS.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE, false))
                {
                    P_DTRXAS.Rewind();
                    for (int i = 0; i < P_DTRXAS.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        payrow["ID"] = P_DTRXAS.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXAS.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXAS.FREQUENCY);
                        if (decimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", P_DTRXAS.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * Math.Round(Math.Round(P_DTRXAS.RATE * P_DTRXAS.FREQUENCY, 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXAS.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", -1 * P_DTRXAS.RATE * P_DTRXAS.FREQUENCY);
                        }
                        payrow["TABLETYPE"] = "ABSENT";
                        payrow["ROWSTATE"] = "NORMAL";
                        npltable.Rows.Add(payrow);
                        P_DTRXAS.MoveNext();
                    }
                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();
                }
                P_DTRXAS = null;

                // Two empty tables with npltable's columns receive the regrouped rows. dtNPLCopy
                // holds plain values and may replace npltable; dtNPLDisplay holds the values
                // passed through GetHideWageChars and is bound to the grid.
                System.Data.DataTable dtNPLCopy = npltable.Copy();
                System.Data.DataTable dtNPLDisplay = npltable.Copy();
                dtNPLCopy.Rows.Clear();
                dtNPLDisplay.Rows.Clear();
                dtNPLDisplay.AcceptChanges();
                dtNPLCopy.AcceptChanges();
                // One loop over the suffixes C, L, N and O does the same grouping as the four
                // passes in the other branch, writing each matching row to both tables.
                foreach (string suffix in new string[] { "C", "L", "N", "O" })
                {
                    for (int i = 0; i < npltable.Rows.Count; i++)
                    {
                        if (npltable.Rows[i] != null && npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == suffix)
                        {
                            System.Data.DataRow nplrow = dtNPLCopy.NewRow();
                            nplrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                            nplrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                            nplrow["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                            nplrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                            nplrow["AMT_EE"] = npltable.Rows[i]["AMT_EE"];
                            nplrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                            nplrow["ROWSTATE"] = "NORMAL";
                            dtNPLCopy.Rows.Add(nplrow);

                            nplrow = dtNPLDisplay.NewRow();
                            nplrow["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                            nplrow["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                            // Only RATE and AMT_EE go through GetHideWageChars. ID, paycode,
                            // frequency and table type are copied unchanged.
                            nplrow["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n}", npltable.Rows[i]["RATE"]));
                            nplrow["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                            nplrow["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, npltable.Rows[i]["AMT_EE"].ToString());
                            nplrow["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                            nplrow["ROWSTATE"] = "NORMAL";
                            dtNPLDisplay.Rows.Add(nplrow);
                        }
                    }
                }
                // As in the other branch, npltable is replaced only when some row matched. The
                // grid, however, is bound to dtNPLDisplay, which holds only matched rows. When no
                // paycode ends in C, L, N or O, the grid therefore shows no rows while npltable
                // keeps every row.
                if (dtNPLCopy != null && dtNPLCopy.Rows.Count > 0)
                {
                    npltable.Rows.Clear();
                    npltable = dtNPLCopy.Copy();
                }
                gridviewnpl.DataSource = dtNPLDisplay;
                gridviewnpl.DataBind();

                // Clear empties the working table first, so the copy taken next is an empty table
                // with the same columns, ready to receive the display rows.
                overtimetable.Clear();
                System.Data.DataTable dtOvertimeDisplay = overtimetable.Copy();
                if (CONNECTIONS.State != System.Data.ConnectionState.Open) { RunObj.OpenDB(); CONNECTIONS = RunObj.DB.dbConn; TRANSACTIONS = RunObj.DB.dbTrans; }
                Lorrerex.PayrollCore.DataAccess._P_DTRXOT P_DTRXOT = new Lorrerex.PayrollCore.DataAccess._P_DTRXOT(CONNECTIONS, TRANSACTIONS);
                if (P_DTRXOT.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE, false))
                {
                    P_DTRXOT.Rewind();
                    for (int i = 0; i < P_DTRXOT.RowCount; i++)
                    {
                        payrow = overtimetable.NewRow();
                        payrow["ID"] = P_DTRXOT.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXOT.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXOT.FREQUENCY);
                        // Working overtime amounts are rounded to two places to even in both
                        // cases, so 10.125 becomes 10.12. The display row rounds to three places
                        // in the six-place case and otherwise leaves the amount to n2 formatting.
                        if (decimalPlacesOT.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", P_DTRXOT.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(P_DTRXOT.AMT_EE, 2, MidpointRounding.ToEven));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXOT.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(P_DTRXOT.AMT_EE, 2, MidpointRounding.ToEven));
                        }
                        payrow["ROWSTATE"] = "NORMAL";
                        overtimetable.Rows.Add(payrow);

                        payrow = dtOvertimeDisplay.NewRow();
                        payrow["ID"] = P_DTRXOT.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXOT.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXOT.FREQUENCY);
                        if (decimalPlacesOT.Trim() == "6")
                        {
                            payrow["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n6}", P_DTRXOT.RATE));
                            payrow["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n2}", Math.Round(P_DTRXOT.AMT_EE, 3, MidpointRounding.ToEven)));
                        }
                        else
                        {
                            payrow["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n2}", P_DTRXOT.RATE));
                            payrow["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n2}", P_DTRXOT.AMT_EE));
                        }
                        payrow["ROWSTATE"] = "NORMAL";
                        dtOvertimeDisplay.Rows.Add(payrow);
                        P_DTRXOT.MoveNext();
                    }
                }
                P_DTRXOT = null;
                gridviewovertime.DataSource = dtOvertimeDisplay;
                gridviewovertime.DataBind();

                // The allowance tables follow the same working and display split. The BASIC row
                // goes into both, and its display amounts are passed through GetHideWageChars.
                allowtable.Clear();
                System.Data.DataTable dtAllowDisplay = allowtable.Copy();
                if (CYCLE != "S" && CYCLE != "B")
                {
                    payrow = allowtable.NewRow();
                    payrow["ID"] = "-100000";
                    payrow["PAYCODE"] = "BASIC";
                    payrow["DESC"] = "BASIC SALARY";
                    payrow["IS_FUND"] = "O";
                    payrow["FCURR_CODE"] = FCURR_CODE;
                    payrow["SCURR_CODE"] = FCURR_CODE;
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

                    payrow = dtAllowDisplay.NewRow();
                    payrow["ID"] = "-100000";
                    payrow["PAYCODE"] = "BASIC";
                    payrow["DESC"] = "BASIC SALARY";
                    payrow["IS_FUND"] = "O";
                    payrow["FCURR_CODE"] = FCURR_CODE;
                    payrow["SCURR_CODE"] = FCURR_CODE;
                    payrow["SPLIT_AMT"] = "F";
                    payrow["EXCHANGE_RATE"] = "1.00";
                    payrow["FREQUENCY"] = string.Format("{0:n2}", GetDaysWorked());
                    payrow["RATE"] = "";
                    payrow["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n2}", GetBasicSalary()));
                    payrow["FAMOUNT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n2}", GetBasicSalary()));
                    payrow["ROWSTATE"] = "NORMAL";
                    payrow["NO"] = "0";
                    payrow["OT_TYPE"] = "";
                    dtAllowDisplay.Rows.Add(payrow);
                }
                if (CONNECTIONS.State != System.Data.ConnectionState.Open) { RunObj.OpenDB(); CONNECTIONS = RunObj.DB.dbConn; TRANSACTIONS = RunObj.DB.dbTrans; }
                Lorrerex.PayrollCore.DataAccess._P_DTRXAW P_DTRXAW = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                // Pass 0 loads the first allowance set; pass 1 clears the reader and loads the
                // second. A single loop body builds the working row and the display row for either
                // pass, so both sets are formatted identically.
                for (int pass = 0; pass < 2; pass++)
                {
                    bool loaded;
                    if (pass == 0)
                    {
                        loaded = P_DTRXAW.LoadByKeyExFund(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE, false);
                    }
                    else
                    {
                        if (P_DTRXAW != null && P_DTRXAW.RowCount > 0)
                        {
                            P_DTRXAW.ClearDataSet();
                        }
                        loaded = P_DTRXAW.LoadByKeyInFund(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE, false);
                    }
                    if (loaded)
                    {
                        P_DTRXAW.Rewind();
                        for (int i = 0; i < P_DTRXAW.RowCount; i++)
                        {
                            payrow = allowtable.NewRow();
                            payrow["ID"] = P_DTRXAW.ID.ToString().Trim();
                            payrow["PAYCODE"] = P_DTRXAW.PAYCODE.Trim();
                            payrow["DESC"] = P_DTRXAW.DESCR.Trim();
                            payrow["IS_FUND"] = P_DTRXAW.IS_FUND.Trim();
                            payrow["FCURR_CODE"] = P_DTRXAW.FCURR_CODE.Trim();
                            payrow["SCURR_CODE"] = P_DTRXAW.SCURR_CODE.Trim();
                            payrow["SPLIT_AMT"] = P_DTRXAW.SPLIT_AMT.Trim();
                            // The display row below formats allowance rates and exchange rates to
                            // two places, whatever decimalPlaces says.
                            payrow["EXCHANGE_RATE"] = string.Format("{0:n6}", P_DTRXAW.EXCHANGE_RATE);
                            payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXAW.FREQUENCY);
                            payrow["RATE"] = decimalPlaces.Trim() == "6" ? string.Format("{0:n6}", P_DTRXAW.RATE) : string.Format("{0:n2}", P_DTRXAW.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", P_DTRXAW.AMT_EE);
                            payrow["FAMOUNT_EE"] = string.Format("{0:n2}", P_DTRXAW.EXCHANGE_RATE * P_DTRXAW.AMT_EE);
                            payrow["ROWSTATE"] = "NORMAL";
                            payrow["NO"] = P_DTRXAW.NO.ToString().Trim();
                            payrow["OT_TYPE"] = !string.IsNullOrEmpty(P_DTRXAW.OT_TYPE) ? P_DTRXAW.OT_TYPE.Trim() : "";
                            allowtable.Rows.Add(payrow);

                            payrow = dtAllowDisplay.NewRow();
                            payrow["ID"] = P_DTRXAW.ID.ToString().Trim();
                            payrow["PAYCODE"] = P_DTRXAW.PAYCODE.Trim();
                            payrow["DESC"] = P_DTRXAW.DESCR.Trim();
                            payrow["IS_FUND"] = P_DTRXAW.IS_FUND.Trim();
                            payrow["SPLIT_AMT"] = P_DTRXAW.SPLIT_AMT.Trim();
                            payrow["FCURR_CODE"] = P_DTRXAW.FCURR_CODE.Trim();
                            payrow["SCURR_CODE"] = P_DTRXAW.SCURR_CODE.Trim();
                            payrow["EXCHANGE_RATE"] = string.Format("{0:n2}", P_DTRXAW.EXCHANGE_RATE);
                            payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXAW.FREQUENCY);
                            payrow["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n2}", P_DTRXAW.RATE));
                            payrow["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n2}", P_DTRXAW.AMT_EE));
                            payrow["FAMOUNT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n2}", P_DTRXAW.EXCHANGE_RATE * P_DTRXAW.AMT_EE));
                            payrow["ROWSTATE"] = "NORMAL";
                            payrow["NO"] = P_DTRXAW.NO.ToString().Trim();
                            payrow["OT_TYPE"] = !string.IsNullOrEmpty(P_DTRXAW.OT_TYPE) ? P_DTRXAW.OT_TYPE.Trim() : "";
                            dtAllowDisplay.Rows.Add(payrow);
                            P_DTRXAW.MoveNext();
                        }
                    }
                }

                btnNewAllow.Enabled = false;
                // Blank entry rows are added to a table only if it already has rows, either the
                // BASIC row or a loaded allowance, rather than on EMPCODE as in the other branch.
                // With CYCLE "S" and no allowances, neither table gets blanks and the lookup grids
                // below are not bound.
                bool addBlankAllow = allowtable.Rows.Count > 0;
                bool addBlankDisplay = dtAllowDisplay.Rows.Count > 0;
                for (int i = 0; i < 14; i++)
                {
                    System.Data.DataRow blankrow;
                    if (addBlankAllow)
                    {
                        blankrow = allowtable.NewRow();
                        blankrow["ID"] = "0";
                        blankrow["PAYCODE"] = "";
                        blankrow["DESC"] = "";
                        blankrow["FCURR_CODE"] = "";
                        blankrow["SCURR_CODE"] = "";
                        blankrow["EXCHANGE_RATE"] = "";
                        blankrow["FREQUENCY"] = "";
                        blankrow["SPLIT_AMT"] = "F";
                        blankrow["RATE"] = "";
                        blankrow["AMT_EE"] = "";
                        blankrow["FAMOUNT_EE"] = "";
                        blankrow["ROWSTATE"] = "INSERT";
                        blankrow["LASTOP"] = "INSERT";
                        blankrow["NO"] = "0";
                        blankrow["OT_TYPE"] = "";
                        allowtable.Rows.Add(blankrow);
                    }
                    if (addBlankDisplay)
                    {
                        blankrow = dtAllowDisplay.NewRow();
                        blankrow["ID"] = "0";
                        blankrow["PAYCODE"] = "";
                        blankrow["DESC"] = "";
                        blankrow["SPLIT_AMT"] = "F";
                        blankrow["FCURR_CODE"] = "";
                        blankrow["SCURR_CODE"] = "";
                        blankrow["EXCHANGE_RATE"] = "";
                        blankrow["FREQUENCY"] = "";
                        blankrow["RATE"] = "";
                        blankrow["AMT_EE"] = "";
                        blankrow["FAMOUNT_EE"] = "";
                        blankrow["ROWSTATE"] = "INSERT";
                        blankrow["LASTOP"] = "INSERT";
                        blankrow["NO"] = "0";
                        blankrow["OT_TYPE"] = "";
                        dtAllowDisplay.Rows.Add(blankrow);
                    }
                }
                if (addBlankAllow || addBlankDisplay)
                {
                    // dtCodes feeds the allowance code lookup grid. Its Rows are read without a
                    // null check, so the session entry must exist here.
                    System.Data.DataTable dtCodes = (System.Data.DataTable)Session["dtCodes"];
                    if (gvAllowanceCodes != null)
                    {
                        gvAllowanceCodes.DataSource = dtCodes;
                        gvAllowanceCodes.DataBind();
                    }
                    // The label wording follows the count: 0 or 1 gives, for example, "1 record
                    // found!", while 2 or more gives "2 records found!".
                    if (dtCodes.Rows.Count > 1)
                    {
                        lblSummaryCodeText.Text = dtCodes.Rows.Count.ToString() + " records found!";
                    }
                    else
                    {
                        lblSummaryCodeText.Text = dtCodes.Rows.Count.ToString() + " record found!";
                    }
                    // Without a "tblcurrency" session entry, the currency lookup grid is bound to
                    // a new empty table and its label reads "0 record found!".
                    System.Data.DataTable dtCurrency = Session["tblcurrency"] != null ? (System.Data.DataTable)Session["tblcurrency"] : new System.Data.DataTable();
                    if (gvForeignCodes != null)
                    {
                        gvForeignCodes.DataSource = dtCurrency;
                        gvForeignCodes.DataBind();
                    }
                    if (dtCurrency.Rows.Count > 1)
                    {
                        lblSummaryForeignText.Text = dtCurrency.Rows.Count.ToString() + " records found!";
                    }
                    else
                    {
                        lblSummaryForeignText.Text = dtCurrency.Rows.Count.ToString() + " record found!";
                    }
                }
                // Both allowance grids show the display table. allowtable, with its own blank
                // rows, is what goes to session.
                gridviewallow.DataSource = dtAllowDisplay;
                gridviewallow.DataBind();
                gridviewallowsingle.DataSource = dtAllowDisplay;
                gridviewallowsingle.DataBind();

                restdaytable.Clear();
                System.Data.DataTable dtRestDayDisplay = restdaytable.Copy();
                if (CONNECTIONS.State != System.Data.ConnectionState.Open) { RunObj.OpenDB(); CONNECTIONS = RunObj.DB.dbConn; TRANSACTIONS = RunObj.DB.dbTrans; }
                Lorrerex.PayrollCore.DataAccess._P_DTRXRD P_DTRXRD = new Lorrerex.PayrollCore.DataAccess._P_DTRXRD(CONNECTIONS, TRANSACTIONS);
                if (P_DTRXRD.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE, false))
                {
                    P_DTRXRD.Rewind();
                    for (int i = 0; i < P_DTRXRD.RowCount; i++)
                    {
                        payrow = restdaytable.NewRow();
                        payrow["ID"] = P_DTRXRD.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXRD.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXRD.FREQUENCY);
                        // The working row keeps the TPL exception and the three-then-two rounding.
                        // The display row below chooses its format from decimalPlaces alone and
                        // rounds only to three places, to even, before n2 formatting.
                        if (decimalPlaces == "6" && EPayrollSession.Customize_Company != "TPL")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", P_DTRXRD.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(Math.Round(P_DTRXRD.RATE * P_DTRXRD.FREQUENCY, 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXRD.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", P_DTRXRD.RATE * P_DTRXRD.FREQUENCY);
                        }
                        payrow["ROWSTATE"] = "NORMAL";
                        restdaytable.Rows.Add(payrow);

                        payrow = dtRestDayDisplay.NewRow();
                        payrow["ID"] = P_DTRXRD.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXRD.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXRD.FREQUENCY);
                        if (decimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n6}", P_DTRXRD.RATE));
                            payrow["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n2}", Math.Round(P_DTRXRD.RATE * P_DTRXRD.FREQUENCY, 3, MidpointRounding.ToEven)));
                        }
                        else
                        {
                            payrow["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n2}", P_DTRXRD.RATE));
                            payrow["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n2}", P_DTRXRD.RATE * P_DTRXRD.FREQUENCY));
                        }
                        payrow["ROWSTATE"] = "NORMAL";
                        dtRestDayDisplay.Rows.Add(payrow);
                        P_DTRXRD.MoveNext();
                    }
                }
                P_DTRXRD = null;
                gridviewrestday.DataSource = dtRestDayDisplay;
                gridviewrestday.DataBind();

                shifttable.Clear();
                System.Data.DataTable dtShiftDisplay = shifttable.Copy();
                if (CONNECTIONS.State != System.Data.ConnectionState.Open) { RunObj.OpenDB(); CONNECTIONS = RunObj.DB.dbConn; TRANSACTIONS = RunObj.DB.dbTrans; }
                Lorrerex.PayrollCore.DataAccess._P_DTRXSF P_DTRXSF = new Lorrerex.PayrollCore.DataAccess._P_DTRXSF(CONNECTIONS, TRANSACTIONS);
                if (P_DTRXSF.LoadByKey(this.PERIOD, this.CYCLE, this.EMPCODE, this.TRIALMODE, false))
                {
                    P_DTRXSF.Rewind();
                    for (int i = 0; i < P_DTRXSF.RowCount; i++)
                    {
                        payrow = shifttable.NewRow();
                        payrow["ID"] = P_DTRXSF.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXSF.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXSF.FREQUENCY);
                        if (decimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", P_DTRXSF.RATE);
                            // Same three-then-two rounding as the NPL rows: a product of 1.125 is
                            // stored as 1.12.
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(Math.Round(P_DTRXSF.RATE * P_DTRXSF.FREQUENCY, 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", P_DTRXSF.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", P_DTRXSF.RATE * P_DTRXSF.FREQUENCY);
                        }
                        payrow["ROWSTATE"] = "NORMAL";
                        shifttable.Rows.Add(payrow);

                        payrow = dtShiftDisplay.NewRow();
                        payrow["ID"] = P_DTRXSF.ID.ToString().Trim();
                        payrow["PAYCODE"] = P_DTRXSF.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", P_DTRXSF.FREQUENCY);
                        if (decimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n6}", P_DTRXSF.RATE));
                            payrow["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n2}", Math.Round(P_DTRXSF.RATE * P_DTRXSF.FREQUENCY, 3, MidpointRounding.ToEven)));
                        }
                        else
                        {
                            payrow["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n2}", P_DTRXSF.RATE));
                            payrow["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtEmployeeHideWageList, EMPCODE, string.Format("{0:n2}", P_DTRXSF.RATE * P_DTRXSF.FREQUENCY));
                        }
                        payrow["ROWSTATE"] = "NORMAL";
                        dtShiftDisplay.Rows.Add(payrow);
                        P_DTRXSF.MoveNext();
                    }
                }
                P_DTRXSF = null;
                gridviewshift.DataSource = dtShiftDisplay;
                gridviewshift.DataBind();
            }

            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH GRID POPULATE : " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;

            // UpdateProratedBackgroundCell runs once every grid is bound. The working tables, not
            // the display copies, are then stored in session. tbldeletedallow is stored as it
            // stands, since Refresh does not change it.
            UpdateProratedBackgroundCell();
            Session["tblNPL"] = npltable;
            Session["tblOT"] = overtimetable;
            Session["tblAllowance"] = allowtable;
            Session["tblRD"] = restdaytable;
            Session["tblShift"] = shifttable;
            Session["tbldeletedallow"] = tbldeletedallow;
            Session["tblcurrency"] = currencycodes;
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH POST PROCESS : " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
        }
    }
}
