/*
 * Rebuilds the pay detail view for one employee, period and cycle. It loads employee master fields
 * into page fields and Session, then fills the header boxes and footer totals. It then fills the
 * non-paid leave, overtime, allowance, rest day and shift grids from loaders keyed by PERIOD,
 * CYCLE, EMPCODE and TRIALMODE. When wages are hidden, each grid shows a parallel copy whose money
 * cells go through GetHideWageChars, while the page tables keep the real figures. Each stage
 * appends its elapsed time to dTimedResults, and the full-value tables end up in Session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Payroll;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailspecial : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {

        /// <summary>
        /// Runs in a fixed order: header values and Session first, then footer and remarks, then
        /// the grids, then UpdateProratedBackgroundCell, and last the Session write-back. It reads
        /// PERIOD, CYCLE, EMPCODE, TRIALMODE, HIDEWAGE and the connection pair from page state, so
        /// those must be set before the call. It may replace CONNECTIONS and TRANSACTIONS with a
        /// pair newly opened by RunObj.
        /// </summary>
        protected void Refresh()
        {
            #region Initialization          
            // Each timed stage works the same way: stamp REFRESHTIME, do the work, subtract into
            // REFRESHING, and append its Minutes, Seconds and Milliseconds. These are components,
            // not totals, so a stage taking 1.25 seconds logs 0 min(s) 1 sec(s) 250 milli(s), and
            // any whole hours are left out of the line.
            REFRESHTIME = DateTime.Now;

            // The employee reader is handed the page's connection and transaction pair rather than
            // being given its own.
            Lorrerex.PayrollCore.DataAccess._EMPLOYEE _Employee =
                new Lorrerex.PayrollCore.DataAccess._EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            // Util supplies FltRound, which is used below for two-place amounts when six decimal
            // places are configured on the visible-wage path.
            Lorrerex.PayrollCore.Lib.Library Util = new Lorrerex.PayrollCore.Lib.Library();

            // An existing RunObj is reused; a new adapter is made only when the field is null.
            // Either way it is pointed at the current connection and transaction, on the adapter
            // and on its DB object, so its lookups below share the page's pair.
            RunObj = RunObj == null ? new PayrollRunAdapter() : RunObj;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
           
            // The table of hidden-wage employees comes from Session and may be null. It is never
            // read directly here, only handed to GetHideWageChars together with HIDEWAGE and
            // EMPCODE.
            DataTable dtHidewage = (DataTable)Session["dtHideWageEmployees"];
            // The token's country selects the decimal-place setting, with SINGAPORE as the
            // fallback when no token is stored. The result is compared with "6" further down: six
            // selects six-place rate display and extra rounding steps, and any other value falls
            // back to two places. The OT variant governs only the overtime grid.
            string strDecimalPlaces = RunObj.GetDecimalPlaces(EMPCODE, Session["EPayrollToken"] != null ? ((EPayrollToken)Session["EPayrollToken"]).Country : "SINGAPORE");
            string strDecimalPlacesOT = RunObj.GetDecimalPlacesOT(EMPCODE, Session["EPayrollToken"] != null ? ((EPayrollToken)Session["EPayrollToken"]).Country : "SINGAPORE");
            // This first timing line covers only the RunObj set-up and the two decimal-place
            // lookups.
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION GETDECIMALPLACES DATA: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            
            REFRESHTIME = DateTime.Now;

            if (_Employee.RowCount > 0)
            {
                _Employee.ClearDataSet();
            }
            // LoadByKey returns false when no employee row matches EMPCODE, which leads to the
            // defaults in the else branch. In the true branch Trim is called directly on
            // IS_SEMI_MTH, PAY_TYPE, FUND_LEVY and PAY_GROUP, so those must be non-null.
            // FCURR_CODE is the only field checked for null first.
            if (_Employee.LoadByKey(EMPCODE))
            { 
                IS_SEMI_MTH = _Employee.IS_SEMI_MTH.Trim();
                PAY_TYPE = _Employee.PAY_TYPE.Trim();
                DOB = _Employee.DOB;
                FUND_LEVY = _Employee.FUND_LEVY.Trim();
                PR_APPROVE_DATE = _Employee.PR_APPROVE_DATE;
                PAYGROUP = _Employee.PAY_GROUP.Trim();
                HIREDATE = _Employee.HIRED_DATE;
                TERMINATIONDATE = _Employee.TERMINATION_DATE;
                LASTPAYMENTDATE = _Employee.LAST_PAYMENT_DATE;
                // A null contract currency becomes an empty string. The footer totals and the
                // contract currency box below treat an empty FCURR_CODE as no foreign currency and
                // leave their boxes blank.
                if (_Employee.FCURR_CODE != null)
                {
                    FCURR_CODE = _Employee.FCURR_CODE.Trim();
                }
                else
                {
                    FCURR_CODE = "";
                }

                //Limit employer's cpf reference to employee
                EMPLOYER_CPF_REF = !string.IsNullOrEmpty(_Employee.EMPLOYER_CPF_REF) ? _Employee.EMPLOYER_CPF_REF : "";
                // These codes are normalized so that null and empty both become empty. This way
                // dStorage and its Session copy always hold strings for them.
                CATEGORY_CODE = !string.IsNullOrEmpty(_Employee.CATEGORY_CODE) ? _Employee.CATEGORY_CODE : "";
                DEPARTMENT_CODE = !string.IsNullOrEmpty(_Employee.DEPARTMENT_CODE) ? _Employee.DEPARTMENT_CODE : "";
                COST_CENTER_CODE = !string.IsNullOrEmpty(_Employee.COST_CENTRE_CODE) ? _Employee.COST_CENTRE_CODE : "";
                COMPANY_CODE = !string.IsNullOrEmpty(_Employee.COMPANYCODE) ? _Employee.COMPANYCODE : "";
            }
            else
            {
                // Defaults for an unknown employee: 1900-01-01 stands for no date, and the pay
                // group falls back to STD. HIREDATE, TERMINATIONDATE and LASTPAYMENTDATE are not
                // set on this path, so they keep whatever the page fields already held.
                // LOCAL_CURR_CODE is assigned only here and is otherwise left as it was.
                IS_SEMI_MTH = "";
                PAY_TYPE = "";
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
            _Employee = null;

            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION EMPLOYEE DATA: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            REFRESHTIME = DateTime.Now;

            // A new dictionary is built on every refresh, so the five Add calls never meet an
            // existing key and cannot throw for duplicates. It is stored under SESSION_CODE so
            // later requests in the same session can read the codes without reloading the
            // employee.
            dStorage = new Dictionary<string, object>();
            dStorage.Add("EMPLOYER_CPF_REF", EMPLOYER_CPF_REF);
            dStorage.Add("DEPARTMENT_CODE", DEPARTMENT_CODE);
            dStorage.Add("COST_CENTER_CODE", COST_CENTER_CODE);
            dStorage.Add("CATEGORY_CODE", CATEGORY_CODE);
            dStorage.Add("COMPANY_CODE", COMPANY_CODE);

            // The scalar fields are mirrored into Session one by one. DOB and PR_APPROVE_DATE go
            // in as DateTime values, which hold the 1900 sentinel when the employee was not found.
            Session["IS_SEMI_MTH"] = IS_SEMI_MTH;
            Session["PAY_TYPE"] = PAY_TYPE;
            Session["DOB"] = DOB;
            Session["FUND_LEVY"] = FUND_LEVY;
            Session["PR_APPROVE_DATE"] = PR_APPROVE_DATE;
            Session["PAYGROUP"] = PAYGROUP;
            Session["LOCAL_CURR_CODE"] = LOCAL_CURR_CODE;
            Session["FCURR_CODE"] = FCURR_CODE;
            // The currency table comes from Session when present; otherwise the field keeps its
            // current value. It is written back under tblcurrency at the end of the method.
            currencycodes = Session["currencycodes"] != null ? (DataTable)Session["currencycodes"] : currencycodes;
            Session["SESSION_CODE"] = dStorage;

            //get paygroup and currency
            txtPaygroup.Text = PAYGROUP;
            txtCycleRun.Text = GetOtherCycle();
            // When GetOtherCycle returns nothing, the login cycle is shown instead, but only with
            // the Payroll_Custom_Solrevel setting at "1". Otherwise the box stays empty.
            if (txtCycleRun.Text.Trim() == string.Empty)
            {
                if (Lorrerex.eSolution.ePayroll.EPayrollSession.Payroll_Custom_Solrevel == "1")
                {
                    txtCycleRun.Text = LoginSession.Cycle;
                }
            }
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION OTHER CYCLE: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            
            REFRESHTIME = DateTime.Now;
            // The paid type is upper-cased only for display; nothing later in this method reads
            // txtPaid.
            txtPaid.Text = GetPaidType().ToUpper();
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION PAID TYPE: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
           
            REFRESHTIME = DateTime.Now;
            // Each header lookup is timed on its own, so a slow helper shows up as its own line in
            // dTimedResults.
            txtPeriod2.Text = GetOtherPeriod();
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION OTHER PERIOD: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            
            REFRESHTIME = DateTime.Now;
            txtType.Text = GetWorkType();
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION WORK TYPE: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            
            REFRESHTIME = DateTime.Now;
            // ToShortDateString follows the current culture, so the same hire date reads day-first
            // or month-first depending on the server setting.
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
            // Both rates are converted to decimal and formatted with 0.00, which rounds to two
            // places without group separators: 1234.5 shows as 1234.50, not 1,234.50. The text
            // then passes through GetHideWageChars, and its return value is what the box displays.
            txtDailyRate.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, Convert.ToDecimal(GetDailyRate(CONNECTIONS, TRANSACTIONS)).ToString("0.00"));
            txtHourlyRate.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, Convert.ToDecimal(GetHourlyRate(CONNECTIONS, TRANSACTIONS)).ToString("0.00"));
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION HOURLY RATES: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            
            REFRESHTIME = DateTime.Now;
            // The 1900-01-01 sentinel means no date and leaves the box empty. The string
            // 01/01/1900 is January 1 whether read day-first or month-first, so the comparison
            // does not depend on culture.
            txtTerminationDate.Text = (TERMINATIONDATE != DateTime.Parse("01/01/1900")) ? TERMINATIONDATE.ToShortDateString() : "";
            txtLastPaymentDate.Text = (LASTPAYMENTDATE != DateTime.Parse("01/01/1900")) ? LASTPAYMENTDATE.ToShortDateString() : "";
            txtDepartment.Text = !string.IsNullOrEmpty(DEPARTMENT_CODE) ? DEPARTMENT_CODE.Trim() : "";
            txtContractCurrency.Text = !string.IsNullOrEmpty(FCURR_CODE) ? FCURR_CODE : "";
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH INITIALIZATION END: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            
            REFRESHTIME = DateTime.Now;
            #endregion Initialization
            //GET the AMOUNT for footer table - multicurrencies
            if (!RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE))
            {

                // Reached only when the three-argument GetHideWageChars returns false; when it
                // returns true, the else branch masks every footer box. GetAllWages must return at
                // least one row, and each column read here must hold a Double. The unboxing casts
                // throw InvalidCastException on DBNull or any other type, and Rows[0] throws
                // IndexOutOfRangeException on an empty table.
                DataTable dt = GetAllWages();
                

                Double CpfEmployee = (Double)dt.Rows[0]["CPFEMPLOYEE"];
                Double CpfEmployer = (Double)dt.Rows[0]["CPFEMPLOYER"];
                Double Fwl = (Double)dt.Rows[0]["FWL"];
                Double SDL = (Double)dt.Rows[0]["SDF"];
                Double MSO = (Double)dt.Rows[0]["MSO"];
                Double TotalWage = (Double)dt.Rows[0]["CPFWAGE"];
                Double TotalForeignWage = (Double)dt.Rows[0]["CV_CPFWAGE"];
               
                    // The figures appear only when the employee has a contract currency; with an
                    // empty FCURR_CODE every box is cleared. The wage box shows CV_CPFWAGE rather
                    // than CPFWAGE. The n2 format rounds to two places and adds culture group
                    // separators, so 12345.678 shows as 12,345.68 under an English culture.
                    txtCPFWage1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", TotalForeignWage) : "";
                    txtCPFEmployee1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", CpfEmployee) : "";
                    txtCPFEmployer1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", CpfEmployer) : "";
                    txtSDFSummary1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", SDL) : "";
                    txtFWLSummary1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", Fwl) : "";
                    txtMSOSummary1.Text = !string.IsNullOrEmpty(FCURR_CODE) ? string.Format("{0:n2}", MSO) : "";
                    
                
            }
            else
            {

                // The mask also covers the two JKN boxes, which the visible branch above does not
                // set.
                txtCPFWage1.Text = "*****";
                txtCPFEmployee1.Text = "*****";
                txtCPFEmployer1.Text = "*****";
                txtSDFSummary1.Text = "*****";
                txtFWLSummary1.Text = "*****";
                txtJknEmployer.Text = "*****";
                txtJknEmployee.Text = "*****";
                txtMSOSummary1.Text = "*****";
            }
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH MULTI-CURRENCY CHECK : " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
            
            REFRESHTIME = DateTime.Now;
            //get the messages
            if (Lorrerex.eSolution.ePayroll.EPayrollSession.Customize_Company == "LORVEBEX")
            {
                // Remarks are fetched for one customized company only. A pay-engine service client
                // takes the employee code and period and returns a message whose REMARK1 and
                // REMARK2 fill the two boxes. For any other company this method leaves the message
                // boxes untouched.
                AccessTokenDB token = GetAccessTokenDB();

                SingaporePayEngineService.SingaporePayEngineBALClient sbal = new SingaporePayEngineService.SingaporePayEngineBALClient();
                PayMessage message = new PayMessage();
                message.EMPCODE = EMPCODE;
                message.Period.Value = PERIOD;
                message = sbal.LoadRemark(message, token);
                txtMessage1.Text = message.REMARK1;
                txtMessage2.Text = message.REMARK2;
            }
            // Second use of the hide-wage test. The true branch binds each grid to its page table
            // directly and shows btnHelpAllInfo. The else branch binds masked copies and hides
            // that button.
            if (!RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE))
            {
            	btnHelpAllInfo.Visible = true;
                #region NPL
                // npltable collects three sources in order: daily, hourly and absence rows, each
                // tagged in TABLETYPE. The DataBind calls inside each source are overridden by the
                // final bind after the rows are regrouped.
                npltable.Rows.Clear();
                
                // If the connection is not open at this point, RunObj opens one and the page
                // adopts its connection and transaction. The loader created next, and every later
                // loader, then runs on that pair. The same check comes before each loader in both
                // branches.
                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = RunObj.DB.dbConn;
                    TRANSACTIONS = RunObj.DB.dbTrans;
                }

                Lorrerex.PayrollCore.DataAccess._P_DTRXND _P_DTRXND = new Lorrerex.PayrollCore.DataAccess._P_DTRXND(CONNECTIONS, TRANSACTIONS);
                // Each loader works the same way. LoadByKey filters by period, cycle, employee and
                // trial mode and returns false when nothing matches. Rewind moves to the first
                // row, and the loop reads the current row's properties and calls MoveNext exactly
                // RowCount times.
                if (_P_DTRXND.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXND.Rewind();
                    for (int i = 0; i < _P_DTRXND.RowCount; i++)
                    {
                        // payrow is a page field reused as scratch for every row built in this
                        // method. Each NewRow takes the schema of the table it is called on.
                        payrow = npltable.NewRow();
                        payrow["ID"] = _P_DTRXND.ID.ToString().Trim();
                        payrow["PAYCODE"] = _P_DTRXND.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXND.FREQUENCY);
                        
                        // Three amount rules. For Indonesia the negated product of rate and
                        // frequency is rounded to a whole unit away from zero, so 2.5 becomes -3
                        // and prints as -3.00. With six decimal places the product goes through
                        // FltRound to two places and is then negated. Otherwise the raw product is
                        // negated, and only the n2 format rounds it. Leave amounts are always
                        // stored as negatives.
                        if (_sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round((-1 * _P_DTRXND.RATE) * _P_DTRXND.FREQUENCY, 0,System.MidpointRounding.AwayFromZero));
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXND.RATE);
                        }
                        else if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _P_DTRXND.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", ((-1 * Util.FltRound((_P_DTRXND.RATE * _P_DTRXND.FREQUENCY), 2))));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXND.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", ((_P_DTRXND.RATE * _P_DTRXND.FREQUENCY) * -1));
                        }
                        payrow["TABLETYPE"] = "NPLDAILY";
                        payrow["ROWSTATE"] = "NORMAL";
                        npltable.Rows.Add(payrow);
                        _P_DTRXND.MoveNext();
                    }
                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();
                }
                _P_DTRXND = null;

                // Hourly leave rows follow the daily rules exactly and differ only in the loader
                // and the NPLHOUR tag.
                Lorrerex.PayrollCore.DataAccess._P_DTRXNH _P_DTRXNH = new Lorrerex.PayrollCore.DataAccess._P_DTRXNH(CONNECTIONS, TRANSACTIONS);
                if (_P_DTRXNH.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXNH.Rewind();
                    for (int i = 0; i < _P_DTRXNH.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        payrow["ID"] = _P_DTRXNH.ID.ToString().Trim();
                        payrow["PAYCODE"] = _P_DTRXNH.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXNH.FREQUENCY);

                        if (_sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", (Math.Round(((-1 * _P_DTRXNH.RATE) * _P_DTRXNH.FREQUENCY), 0, System.MidpointRounding.AwayFromZero)));
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXNH.RATE);
                        }
                        else if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _P_DTRXNH.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", ((-1 * Util.FltRound((_P_DTRXNH.RATE * _P_DTRXNH.FREQUENCY), 2))));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXNH.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", ((_P_DTRXNH.RATE * _P_DTRXNH.FREQUENCY) * -1));
                        }
                        payrow["TABLETYPE"] = "NPLHOUR";
                        payrow["ROWSTATE"] = "NORMAL";
                        npltable.Rows.Add(payrow);
                        _P_DTRXNH.MoveNext();
                    }
                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();
                }
                _P_DTRXNH = null;

                // Absence rows use the same rules again and are tagged ABSENT.
                Lorrerex.PayrollCore.DataAccess._P_DTRXAS _P_DTRXAS = new Lorrerex.PayrollCore.DataAccess._P_DTRXAS(CONNECTIONS, TRANSACTIONS);
                if (_P_DTRXAS.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXAS.Rewind();
                    for (int i = 0; i < _P_DTRXAS.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        payrow["ID"] = _P_DTRXAS.ID.ToString().Trim();
                        payrow["PAYCODE"] = _P_DTRXAS.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXAS.FREQUENCY);
                        if (_sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", (Math.Round((-1 * _P_DTRXAS.RATE) * _P_DTRXAS.FREQUENCY, 0, System.MidpointRounding.AwayFromZero)));
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXAS.RATE);
                        }
                        else if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _P_DTRXAS.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", ((-1 * Util.FltRound((_P_DTRXAS.RATE * _P_DTRXAS.FREQUENCY), 2))));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXAS.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", ((_P_DTRXAS.RATE * _P_DTRXAS.FREQUENCY) * -1));
                        }
                        payrow["TABLETYPE"] = "ABSENT";
                        payrow["ROWSTATE"] = "NORMAL";
                        npltable.Rows.Add(payrow);
                        _P_DTRXAS.MoveNext();
                    }
                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();
                }
                _P_DTRXAS = null;

                // Copy followed by Rows.Clear keeps npltable's columns but no rows. AcceptChanges
                // leaves the empty copy with no pending row changes before it is refilled.
                DataTable dtWithTypeNPLC = npltable.Copy();
                dtWithTypeNPLC.Rows.Clear();
                dtWithTypeNPLC.AcceptChanges();

                // The four passes regroup the rows by the last character of PAYCODE, in the order
                // C, L, N, O, keeping load order within each group. PAYCODE was trimmed when
                // stored, so trimmed and untrimmed lengths match and Substring picks the last
                // character; an empty PAYCODE would make Substring throw. Example: codes AL, BC,
                // XZ, CL give BC, AL, CL, and XZ is dropped.
                for (int i = 0; i < npltable.Rows.Count; i++)
                {
                    if (npltable.Rows[i] != null && npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == "C")
                    {
                        DataRow dr1 = dtWithTypeNPLC.NewRow();
                        dr1["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        dr1["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        dr1["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                        dr1["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        dr1["AMT_EE"] = (npltable.Rows[i]["AMT_EE"]);
                        dr1["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        dr1["ROWSTATE"] = "NORMAL";
                        dtWithTypeNPLC.Rows.Add(dr1);
                    }
                }

                for (int i = 0; i < npltable.Rows.Count; i++)
                {
                    if (npltable.Rows[i] != null && npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == "L")
                    {
                        DataRow dr1 = dtWithTypeNPLC.NewRow();
                        dr1["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        dr1["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        dr1["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                        dr1["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        dr1["AMT_EE"] = (npltable.Rows[i]["AMT_EE"]);
                        dr1["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        dr1["ROWSTATE"] = "NORMAL";
                        dtWithTypeNPLC.Rows.Add(dr1);
                    }
                }

                for (int i = 0; i < npltable.Rows.Count; i++)
                {
                    if (npltable.Rows[i] != null && npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == "N")
                    {
                        DataRow dr1 = dtWithTypeNPLC.NewRow();
                        dr1["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        dr1["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        dr1["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                        dr1["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        dr1["AMT_EE"] = (npltable.Rows[i]["AMT_EE"]);
                        dr1["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        dr1["ROWSTATE"] = "NORMAL";
                        dtWithTypeNPLC.Rows.Add(dr1);
                    }
                }

                for (int i = 0; i < npltable.Rows.Count; i++)
                {
                    if (npltable.Rows[i] != null && npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == "O")
                    {
                        DataRow dr1 = dtWithTypeNPLC.NewRow();
                        dr1["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                        dr1["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                        dr1["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                        dr1["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                        dr1["AMT_EE"] = (npltable.Rows[i]["AMT_EE"]);
                        dr1["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                        dr1["ROWSTATE"] = "NORMAL";
                        dtWithTypeNPLC.Rows.Add(dr1);
                    }
                }

                // The regrouped table replaces npltable only when at least one row matched. If no
                // code ends in C, L, N or O, npltable keeps every row in load order. Copy returns
                // a new table, so after this npltable refers to a different object than before.
                if (dtWithTypeNPLC != null && dtWithTypeNPLC.Rows.Count > 0)
                {
                    npltable.Rows.Clear();
                    npltable = dtWithTypeNPLC.Copy();
                }

                // The table bound here is the one stored under tblNPL at the end of the method.
                gridviewnpl.DataSource = npltable;
                gridviewnpl.DataBind();

                REFRESHING = DateTime.Now - REFRESHTIME;
                dTimedResults.Append("REFRESH NPL DAY/HOUR/ABSENT RUN : " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                #endregion NPL

                REFRESHTIME = DateTime.Now;

                #region OVERTIME
                // Overtime amounts come from the stored AMT_EE, not from rate times frequency, and
                // stay positive. The OT decimal setting changes only how RATE is shown: the
                // six-place and default branches both round AMT_EE with FltRound to two places.
                // Indonesia rounds it to a whole unit away from zero.
                overtimetable.Clear();
                
                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = RunObj.DB.dbConn;
                    TRANSACTIONS = RunObj.DB.dbTrans;
                }

                Lorrerex.PayrollCore.DataAccess._P_DTRXOT _P_DTRXOT = new Lorrerex.PayrollCore.DataAccess._P_DTRXOT(CONNECTIONS,TRANSACTIONS);
                if (_P_DTRXOT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXOT.Rewind();
                    for (int i = 0; i < _P_DTRXOT.RowCount; i++)
                    {
                        payrow = overtimetable.NewRow();
                        payrow["ID"] = _P_DTRXOT.ID.ToString().Trim();
                        payrow["PAYCODE"] = _P_DTRXOT.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXOT.FREQUENCY);
                        if (_sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", (Math.Round(_P_DTRXOT.AMT_EE, 0, System.MidpointRounding.AwayFromZero)));
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXOT.RATE);
                        }
                        else if (strDecimalPlacesOT.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _P_DTRXOT.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", (Util.FltRound(_P_DTRXOT.AMT_EE, 2)));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXOT.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", (Util.FltRound(_P_DTRXOT.AMT_EE, 2)));
                        }
                        payrow["ROWSTATE"] = "NORMAL";
                        overtimetable.Rows.Add(payrow);
                        _P_DTRXOT.MoveNext();
                    }
                }
                _P_DTRXOT = null;
                gridviewovertime.DataSource = overtimetable;
                gridviewovertime.DataBind();
                REFRESHING = DateTime.Now - REFRESHTIME;
                dTimedResults.Append("REFRESH OVERTIME RUN: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                #endregion


                REFRESHTIME = DateTime.Now;

                #region ALLOWANCE & DEDUCTION & EMPLOYER CPF CONTRIBUTION
                // allowtable is filled in this order: an optional BASIC row, out-of-fund rows,
                // in-fund rows, and then 14 blank entry rows.
                allowtable.Clear();
                
                //FOR SALARY ONLY BY SEMI MONTHLY PAY
                if (CYCLE != "S" && CYCLE != "B")
                {
                    // The BASIC row is added for every cycle except S and B. Its ID of -100000
                    // keeps it apart from loaded rows; its frequency comes from GetDaysWorked and
                    // both amounts from GetBasicSalary. EXCHANGE_RATE is written as 1.000000 to
                    // match the six-place format used for loaded rows on this path.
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

                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = RunObj.DB.dbConn;
                    TRANSACTIONS = RunObj.DB.dbTrans;
                }

                // One reader serves two queries: LoadByKeyExFund for out-of-fund rows, then
                // LoadByKeyInFund for in-fund rows after ClearDataSet. Out-of-fund rows therefore
                // always come before in-fund rows in the grid.
                Lorrerex.PayrollCore.DataAccess._P_DTRXAW _P_DTRXAW = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                
                //for outfund
                if (_P_DTRXAW.LoadByKeyExFund(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXAW.Rewind();
                    for (int i = 0; i < _P_DTRXAW.RowCount; i++)
                    {
                        payrow = allowtable.NewRow();
                        payrow["ID"] = _P_DTRXAW.ID.ToString().Trim();
                        payrow["PAYCODE"] = _P_DTRXAW.PAYCODE.Trim();
                        payrow["DESC"] = _P_DTRXAW.DESCR.Trim();
                        payrow["IS_FUND"] = _P_DTRXAW.IS_FUND.Trim();
                        payrow["SPLIT_AMT"] = _P_DTRXAW.SPLIT_AMT.Trim();
                        payrow["FCURR_CODE"] = _P_DTRXAW.FCURR_CODE.Trim();
                        payrow["SCURR_CODE"] = _P_DTRXAW.SCURR_CODE.Trim();
                        // On this path the exchange rate is shown to six places, the rate to six
                        // or two depending on the decimal setting, and amounts always to two.
                        payrow["EXCHANGE_RATE"] = string.Format("{0:n6}", _P_DTRXAW.EXCHANGE_RATE);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXAW.FREQUENCY);
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _P_DTRXAW.RATE);
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXAW.RATE);
                        }
                        payrow["AMT_EE"] = string.Format("{0:n2}", _P_DTRXAW.AMT_EE);
                        // The foreign amount is the exchange rate times the employee amount:
                        // 1.350000 times 200.00 gives 270.00. Out-of-fund rows also get FAMOUNT_ER
                        // from the employer amount; the in-fund rows below leave it unset.
                        payrow["FAMOUNT_EE"] = string.Format("{0:n2}", _P_DTRXAW.EXCHANGE_RATE * _P_DTRXAW.AMT_EE);
                        payrow["FAMOUNT_ER"] = string.Format("{0:n2}", _P_DTRXAW.EXCHANGE_RATE * _P_DTRXAW.AMT_ER);
                        payrow["ROWSTATE"] = "NORMAL";
                        // An empty NO becomes 0, so every row carries a sequence value. A null or
                        // empty OT_TYPE becomes an empty string in the same way.
                        payrow["NO"] = (_P_DTRXAW.NO.ToString().Trim()==string.Empty?"0":_P_DTRXAW.NO.ToString().Trim());
                        payrow["OT_TYPE"] =  !string.IsNullOrEmpty(_P_DTRXAW.OT_TYPE) ? _P_DTRXAW.OT_TYPE.Trim():"" ;
                        payrow["SCURR_CODE"] = _P_DTRXAW.SCURR_CODE;
                        payrow["CV_AMT_EE"] = _P_DTRXAW.CV_AMT_EE;
                        payrow["CV_AMT_ER"] = _P_DTRXAW.CV_AMT_ER;

                        allowtable.Rows.Add(payrow);
                        _P_DTRXAW.MoveNext();
                    }
                }
                
                // The out-of-fund result is cleared before the same reader is reused.
                // LoadByKeyInFund runs whether or not the first query found anything.
                if (_P_DTRXAW != null && _P_DTRXAW.RowCount > 0)
                {
                    _P_DTRXAW.ClearDataSet();
                }
                //for infund
                if (_P_DTRXAW.LoadByKeyInFund(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXAW.Rewind();
                    for (int i = 0; i < _P_DTRXAW.RowCount; i++)
                    {
                        payrow = allowtable.NewRow();
                        payrow["ID"] = _P_DTRXAW.ID.ToString().Trim();
                        payrow["PAYCODE"] = _P_DTRXAW.PAYCODE.Trim();
                        payrow["DESC"] = _P_DTRXAW.DESCR.Trim();
                        payrow["IS_FUND"] = _P_DTRXAW.IS_FUND.Trim();
                        payrow["FCURR_CODE"] = _P_DTRXAW.FCURR_CODE.Trim();
                        payrow["SPLIT_AMT"] = _P_DTRXAW.SPLIT_AMT.Trim();
                        payrow["EXCHANGE_RATE"] = string.Format("{0:n6}", _P_DTRXAW.EXCHANGE_RATE);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXAW.FREQUENCY);
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _P_DTRXAW.RATE);
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXAW.RATE);
                        }
                        payrow["AMT_EE"] = string.Format("{0:n2}", _P_DTRXAW.AMT_EE);
                        payrow["FAMOUNT_EE"] = string.Format("{0:n2}", _P_DTRXAW.EXCHANGE_RATE * _P_DTRXAW.AMT_EE);
                        payrow["ROWSTATE"] = "NORMAL";
                        payrow["NO"] = (_P_DTRXAW.NO.ToString().Trim()==string.Empty?"0":_P_DTRXAW.NO.ToString().Trim());
                        payrow["OT_TYPE"] = !string.IsNullOrEmpty(_P_DTRXAW.OT_TYPE) ? _P_DTRXAW.OT_TYPE.Trim():"" ;

                        payrow["SCURR_CODE"] = _P_DTRXAW.SCURR_CODE;
                        payrow["CV_AMT_EE"] = _P_DTRXAW.CV_AMT_EE;
                        payrow["CV_AMT_ER"] = _P_DTRXAW.CV_AMT_ER;
                        
                        allowtable.Rows.Add(payrow);
                        _P_DTRXAW.MoveNext();
                    }
                }

                REFRESHING = DateTime.Now - REFRESHTIME;
                dTimedResults.Append("REFRESH ALLOWANCE RUN: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;
                // The new-allowance button is disabled on both paths. The blank rows added next
                // carry ROWSTATE INSERT instead.
                btnNewAllow.Enabled = false;
                // dtcloseallow is a second name for allowtable, not a copy. The blank rows below
                // land in allowtable itself, so both allowance grids show them and they are saved
                // under tblAllowance.
                DataTable dtcloseallow = allowtable;
                DataTable dtNoRowAllowTable = new DataTable();

                dtNoRowAllowTable.Columns.Add("ALLOW_CODE", System.Type.GetType("System.String"));
                dtNoRowAllowTable.Columns.Add("DESC", System.Type.GetType("System.String"));
                dtNoRowAllowTable.Columns.Add("IS_TAX", System.Type.GetType("System.String"));
                dtNoRowAllowTable.Columns.Add("IS_FUND", System.Type.GetType("System.String"));
                dtNoRowAllowTable.Columns.Add("IS_OT", System.Type.GetType("System.String"));
                dtNoRowAllowTable.Columns.Add("IS_NPL", System.Type.GetType("System.String"));
                dtNoRowAllowTable.Columns.Add("IS_GRP", System.Type.GetType("System.String"));
                dtNoRowAllowTable.Columns.Add("IS_PRORATE", System.Type.GetType("System.String"));
                dtNoRowAllowTable.Columns.Add("IS_FORMULA", System.Type.GetType("System.String"));

                TimeSpan ts = new TimeSpan();
                DateTime sttime = DateTime.Now;

                DataTable dtCodes = ((DataTable)Session["dtCodes"]).Copy();
                DataTable dtOtherCurrency1 = Session["tblcurrency"] == null ? new DataTable() : (DataTable)Session["tblcurrency"];

                // Fourteen blank rows are appended whenever EMPCODE is set. Each has ID 0,
                // SPLIT_AMT F, and ROWSTATE and LASTOP set to INSERT, which sets it apart from the
                // NORMAL loaded rows. With three loaded rows the table ends at 17 rows; with an
                // empty EMPCODE no blanks are added.
                for (int ii = 0; ii < 14; ii++)
                {
                    if (!string.IsNullOrEmpty(EMPCODE))
                    {
                        DataRow dr = dtcloseallow.NewRow();
                        dr["ID"] = "0";
                        dr["PAYCODE"] = "";
                        dr["DESC"] = "";
                        dr["FCURR_CODE"] = "";
                        dr["SCURR_CODE"] = "";
                        dr["SPLIT_AMT"] = "F";
                        dr["EXCHANGE_RATE"] = "";
                        dr["FREQUENCY"] = "";
                        dr["RATE"] = "";
                        dr["AMT_EE"] = "";
                        dr["FAMOUNT_EE"] = "";
                        dr["CV_AMT_EE"]="";
                        dr["SCURR_CODE"] = "";
                        dr["CV_AMT_ER"]="";
                        dr["ROWSTATE"] = "INSERT";
                        dr["LASTOP"] = "INSERT";
                        dr["NO"] = "0";
                        dr["OT_TYPE"] = "";
                        dtcloseallow.Rows.Add(dr);
                    }
                }
                dTimedResults.Append("REFRESH ALLOWANCE BLANK ROW: " + ts.Minutes.ToString() + " min(s) " + ts.Seconds.ToString() + " sec(s) " + ts.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHING = DateTime.Now - REFRESHTIME;
                dTimedResults.Append("REFRESH ALLOWANCE BLANK ROW: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");

                REFRESHTIME = DateTime.Now;

                // Both allowance grids are bound to the same table, so they show identical rows,
                // blanks included.
                gridviewallow.DataSource = allowtable;
                gridviewallow.DataBind();

                gridviewallowsingle.DataSource = allowtable;
                gridviewallowsingle.DataBind();

                REFRESHING = DateTime.Now - REFRESHTIME;
                dTimedResults.Append("REFRESH ASSIGN DATA: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;
                #endregion

                #region RESTDAY
                // Rest day amounts are rate times frequency and stay positive. For Indonesia the
                // product is rounded to a whole unit away from zero. The six-place test here
                // compares strDecimalPlaces without Trim and excludes one customized company,
                // which takes the two-place path instead.
                restdaytable.Clear();

                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = RunObj.DB.dbConn;
                    TRANSACTIONS = RunObj.DB.dbTrans;
                }

                Lorrerex.PayrollCore.DataAccess._P_DTRXRD _P_DTRXRD = new Lorrerex.PayrollCore.DataAccess._P_DTRXRD(CONNECTIONS, TRANSACTIONS);
                if (_P_DTRXRD.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                     _P_DTRXRD.Rewind();
                    for (int i = 0; i < _P_DTRXRD.RowCount; i++)
                    {
                        payrow = restdaytable.NewRow();
                        payrow["ID"] = _P_DTRXRD.ID.ToString().Trim();
                        payrow["PAYCODE"] = _P_DTRXRD.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXRD.FREQUENCY);
                        if (_sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(_P_DTRXRD.RATE * _P_DTRXRD.FREQUENCY, 0, System.MidpointRounding.AwayFromZero));
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXRD.RATE);
                        }
                        else if (strDecimalPlaces == "6" && EPayrollSession.Customize_Company != "TPL")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _P_DTRXRD.RATE);
                            // Six-place path: FltRound to two places, then Math.Round to two
                            // places with ToEven, so any remaining midpoint goes to the even
                            // digit.
                            payrow["AMT_EE"] = string.Format("{0:n2}", (Math.Round(Util.FltRound(_P_DTRXRD.RATE * _P_DTRXRD.FREQUENCY, 2), 2, System.MidpointRounding.ToEven)));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXRD.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", (_P_DTRXRD.RATE * _P_DTRXRD.FREQUENCY));
                        }
                        payrow["ROWSTATE"] = "NORMAL";
                        restdaytable.Rows.Add(payrow);

                        _P_DTRXRD.MoveNext();
                    }
                }
                _P_DTRXRD = null;
                gridviewrestday.DataSource = restdaytable;
                gridviewrestday.DataBind();
                REFRESHING = DateTime.Now - REFRESHTIME;
                dTimedResults.Append("REFRESH RESTDAY RUN: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;
                #endregion

                #region SHIFT
                // Shift rows follow the rest day rules with two differences: the six-place test
                // trims the setting, and there is no company exception.
                shifttable.Clear();

                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = RunObj.DB.dbConn;
                    TRANSACTIONS = RunObj.DB.dbTrans;
                }

                Lorrerex.PayrollCore.DataAccess._P_DTRXSF _P_DTRXSF = new Lorrerex.PayrollCore.DataAccess._P_DTRXSF(CONNECTIONS, TRANSACTIONS);
                if (_P_DTRXSF.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXSF.Rewind();
                    for (int i = 0; i < _P_DTRXSF.RowCount; i++)
                    {
                        payrow = shifttable.NewRow();
                        payrow["ID"] = _P_DTRXSF.ID.ToString().Trim();
                        payrow["PAYCODE"] = _P_DTRXSF.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXSF.FREQUENCY);
                        if (_sCountry == "INDONESIA")
                        {
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(_P_DTRXSF.RATE * _P_DTRXSF.FREQUENCY, 0, System.MidpointRounding.AwayFromZero));
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXSF.RATE);
                        }
                        else if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _P_DTRXSF.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", (Math.Round(Util.FltRound(_P_DTRXSF.RATE * _P_DTRXSF.FREQUENCY, 2), 2, System.MidpointRounding.ToEven)));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXSF.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", (_P_DTRXSF.RATE * _P_DTRXSF.FREQUENCY));
                        }
                        payrow["ROWSTATE"] = "NORMAL";
                        shifttable.Rows.Add(payrow);

                        _P_DTRXSF.MoveNext();
                    }
                }
                _P_DTRXSF = null;

                gridviewshift.DataSource = shifttable;
                gridviewshift.DataBind();
                REFRESHING = DateTime.Now - REFRESHTIME;
                dTimedResults.Append("REFRESH SHIFT RUN: " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
                REFRESHTIME = DateTime.Now;
                #endregion

              
            }
            else
            {
                // Masked path: for each grid the real figures go into the page table, which is
                // later saved to Session. A parallel copy, with RATE and amounts passed through
                // GetHideWageChars, is what the grid shows.
                btnHelpAllInfo.Visible = false;
                #region NPL
                npltable.Rows.Clear();

                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = RunObj.DB.dbConn;
                    TRANSACTIONS = RunObj.DB.dbTrans;
                }

                // On this path the six-place amount is rounded twice with Math.Round, first to
                // three places away from zero, then to two places to even, and then negated. A
                // product of 2.125 stays 2.125, becomes 2.12, and is stored as -2.12, where
                // rounding away from zero would give -2.13. There is no Indonesia rule on this
                // path.
                Lorrerex.PayrollCore.DataAccess._P_DTRXND _P_DTRXND = new Lorrerex.PayrollCore.DataAccess._P_DTRXND(CONNECTIONS, TRANSACTIONS);
                if (_P_DTRXND.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXND.Rewind();
                    for (int i = 0; i < _P_DTRXND.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        payrow["ID"] = _P_DTRXND.ID.ToString().Trim();
                        payrow["PAYCODE"] = _P_DTRXND.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXND.FREQUENCY);
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _P_DTRXND.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", (-1 * Math.Round(Math.Round(_P_DTRXND.RATE * _P_DTRXND.FREQUENCY, 3, System.MidpointRounding.AwayFromZero), 2, System.MidpointRounding.ToEven)));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXND.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", ((_P_DTRXND.RATE * _P_DTRXND.FREQUENCY) * -1));
                        }
                        payrow["TABLETYPE"] = "NPLDAILY";
                        payrow["ROWSTATE"] = "NORMAL";
                        npltable.Rows.Add(payrow);
                        _P_DTRXND.MoveNext();
                    }
                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();
                }
                _P_DTRXND = null;

                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = RunObj.DB.dbConn;
                    TRANSACTIONS = RunObj.DB.dbTrans;
                }

                Lorrerex.PayrollCore.DataAccess._P_DTRXNH _P_DTRXNH = new Lorrerex.PayrollCore.DataAccess._P_DTRXNH(CONNECTIONS, TRANSACTIONS);
                if (_P_DTRXNH.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXNH.Rewind();
                    for (int i = 0; i < _P_DTRXNH.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        payrow["ID"] = _P_DTRXNH.ID.ToString().Trim();
                        payrow["PAYCODE"] = _P_DTRXNH.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXNH.FREQUENCY);
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _P_DTRXNH.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", (-1 * Math.Round(Math.Round(_P_DTRXNH.RATE * _P_DTRXNH.FREQUENCY, 3, System.MidpointRounding.AwayFromZero), 2, System.MidpointRounding.ToEven)));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXNH.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", ((_P_DTRXNH.RATE * _P_DTRXNH.FREQUENCY) * -1));
                        }
                        payrow["TABLETYPE"] = "NPLHOUR";
                        payrow["ROWSTATE"] = "NORMAL";
                        npltable.Rows.Add(payrow);
                        _P_DTRXNH.MoveNext();
                    }
                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();
                }
                _P_DTRXNH = null;

                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = RunObj.DB.dbConn;
                    TRANSACTIONS = RunObj.DB.dbTrans;
                }

                Lorrerex.PayrollCore.DataAccess._P_DTRXAS _P_DTRXAS = new Lorrerex.PayrollCore.DataAccess._P_DTRXAS(CONNECTIONS, TRANSACTIONS);
                if (_P_DTRXAS.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXAS.Rewind();
                    for (int i = 0; i < _P_DTRXAS.RowCount; i++)
                    {
                        payrow = npltable.NewRow();
                        payrow["ID"] = _P_DTRXAS.ID.ToString().Trim();
                        payrow["PAYCODE"] = _P_DTRXAS.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXAS.FREQUENCY);
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _P_DTRXAS.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", (-1 * Math.Round(Math.Round(_P_DTRXAS.RATE * _P_DTRXAS.FREQUENCY, 3, System.MidpointRounding.AwayFromZero), 2, System.MidpointRounding.ToEven)));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXAS.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", ((_P_DTRXAS.RATE * _P_DTRXAS.FREQUENCY) * -1));
                        }
                        payrow["TABLETYPE"] = "ABSENT";
                        payrow["ROWSTATE"] = "NORMAL";
                        npltable.Rows.Add(payrow);
                        _P_DTRXAS.MoveNext();
                    }
                    gridviewnpl.DataSource = npltable;
                    gridviewnpl.DataBind();
                }
                _P_DTRXAS = null;

                // Two empty clones of npltable are prepared. dtWithTypeNPLC takes the real values
                // and becomes npltable. dtWithTypeNPLCHide takes masked RATE and AMT_EE and is
                // what the grid shows.
                DataTable dtWithTypeNPLC = npltable.Copy();
                DataTable dtWithTypeNPLCHide = npltable.Copy();
                dtWithTypeNPLC.Rows.Clear();
                dtWithTypeNPLCHide.Rows.Clear();
                dtWithTypeNPLCHide.AcceptChanges();
                dtWithTypeNPLC.AcceptChanges();

                // Same regrouping as the visible path, by the last PAYCODE character in the order
                // C, L, N, O, but written as one loop over the suffixes. Each matching row goes
                // into both clones in the same pass, so the two keep identical row order.
                foreach (string sTypeSuffix in new string[] { "C", "L", "N", "O" })
                {
                    for (int i = 0; i < npltable.Rows.Count; i++)
                    {
                        if (npltable.Rows[i] != null && npltable.Rows[i]["PAYCODE"].ToString().Trim().Substring(npltable.Rows[i]["PAYCODE"].ToString().Length - 1, 1) == sTypeSuffix)
                        {
                            DataRow dr1 = dtWithTypeNPLC.NewRow();
                            dr1["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                            dr1["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                            dr1["RATE"] = string.Format("{0:n}", npltable.Rows[i]["RATE"]);
                            dr1["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                            dr1["AMT_EE"] = (npltable.Rows[i]["AMT_EE"]);
                            dr1["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                            dr1["ROWSTATE"] = "NORMAL";
                            dtWithTypeNPLC.Rows.Add(dr1);

                            DataRow dr2 = dtWithTypeNPLCHide.NewRow();
                            dr2["ID"] = npltable.Rows[i]["ID"].ToString().Trim();
                            dr2["PAYCODE"] = npltable.Rows[i]["PAYCODE"].ToString().Trim();
                            // RATE is formatted before it is handed to GetHideWageChars, and
                            // AMT_EE is passed as the text already stored in npltable.
                            dr2["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n}", npltable.Rows[i]["RATE"]));
                            dr2["FREQUENCY"] = string.Format("{0:n2}", npltable.Rows[i]["FREQUENCY"]);
                            dr2["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, npltable.Rows[i]["AMT_EE"].ToString());
                            dr2["TABLETYPE"] = npltable.Rows[i]["TABLETYPE"].ToString().Trim();
                            dr2["ROWSTATE"] = "NORMAL";
                            dtWithTypeNPLCHide.Rows.Add(dr2);
                        }
                    }
                }

                if (dtWithTypeNPLC != null && dtWithTypeNPLC.Rows.Count > 0)
                {
                    npltable.Rows.Clear();
                    npltable = dtWithTypeNPLC.Copy();
                }

                // The grid shows the masked clone even when no code matched a suffix. In that case
                // the clone is empty, while npltable keeps all the loaded rows.
                gridviewnpl.DataSource = dtWithTypeNPLCHide;
                gridviewnpl.DataBind();
                #endregion NPL

                #region OVERTIME
                // Clear followed by Copy gives an empty table with the overtime schema to hold the
                // masked rows.
                overtimetable.Clear();
                DataTable dtOvertimeHide = overtimetable.Copy();

                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = RunObj.DB.dbConn;
                    TRANSACTIONS = RunObj.DB.dbTrans;
                }

                Lorrerex.PayrollCore.DataAccess._P_DTRXOT _P_DTRXOT = new Lorrerex.PayrollCore.DataAccess._P_DTRXOT(CONNECTIONS, TRANSACTIONS);
                if (_P_DTRXOT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXOT.Rewind();
                    for (int i = 0; i < _P_DTRXOT.RowCount; i++)
                    {
                        payrow = overtimetable.NewRow();
                        payrow["ID"] = _P_DTRXOT.ID.ToString().Trim();
                        payrow["PAYCODE"] = _P_DTRXOT.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXOT.FREQUENCY);
                        // Both branches round AMT_EE to two places with ToEven, so 10.125 becomes
                        // 10.12; only RATE precision depends on the OT setting. The masked copy
                        // instead rounds to three places before n2 formatting in the six-place
                        // case, and formats the raw amount otherwise.
                        if (strDecimalPlacesOT.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _P_DTRXOT.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(_P_DTRXOT.AMT_EE, 2, System.MidpointRounding.ToEven));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXOT.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", Math.Round(_P_DTRXOT.AMT_EE, 2, System.MidpointRounding.ToEven));
                        }
                        payrow["ROWSTATE"] = "NORMAL";
                        overtimetable.Rows.Add(payrow);

                        DataRow dr = dtOvertimeHide.NewRow();
                        dr["ID"] = _P_DTRXOT.ID.ToString().Trim();
                        dr["PAYCODE"] = _P_DTRXOT.PAYCODE.Trim();
                        dr["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXOT.FREQUENCY);
                        if (strDecimalPlacesOT.Trim() == "6")
                        {
                            dr["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n6}", _P_DTRXOT.RATE));
                            dr["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", Math.Round(_P_DTRXOT.AMT_EE, 3, System.MidpointRounding.ToEven)));
                        }
                        else
                        {
                            dr["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", _P_DTRXOT.RATE));
                            dr["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", _P_DTRXOT.AMT_EE));
                        }
                        dr["ROWSTATE"] = "NORMAL";
                        dtOvertimeHide.Rows.Add(dr);

                        _P_DTRXOT.MoveNext();
                    }
                }
                _P_DTRXOT = null;
                gridviewovertime.DataSource = dtOvertimeHide;
                gridviewovertime.DataBind();
                #endregion

                #region SALARY
                // As with overtime, dtAllow starts as an empty clone and receives a masked version
                // of every row added to allowtable.
                allowtable.Clear();
                DataTable dtAllow = allowtable.Copy();

                //FOR SALARY ONLY BY SEMI MONTHLY PAY
                if (CYCLE != "S" && CYCLE != "B")
                {
                    // The BASIC row matches the visible path except that EXCHANGE_RATE is 1.00,
                    // matching the two-place exchange rate format used for every row on this path.
                    // The masked copy passes both amounts through GetHideWageChars and keeps the
                    // day count as it is, so GetBasicSalary is called four times.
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

                    DataRow dr = dtAllow.NewRow();
                    dr["ID"] = "-100000";
                    dr["PAYCODE"] = "BASIC";
                    dr["DESC"] = "BASIC SALARY";
                    dr["IS_FUND"] = "O";
                    dr["FCURR_CODE"] = FCURR_CODE;
                    dr["SCURR_CODE"] = FCURR_CODE;
                    dr["SPLIT_AMT"] = "F";
                    dr["EXCHANGE_RATE"] = "1.00";
                    dr["FREQUENCY"] = string.Format("{0:n2}", GetDaysWorked());
                    dr["RATE"] = "";
                    dr["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", GetBasicSalary()));
                    dr["FAMOUNT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", GetBasicSalary()));
                    dr["ROWSTATE"] = "NORMAL";
                    dr["NO"] = "0";
                    dr["OT_TYPE"] = "";
                    dtAllow.Rows.Add(dr);
                }
                #endregion SALARY

                #region ALLOWANCE & DEDUCTION
                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = RunObj.DB.dbConn;
                    TRANSACTIONS = RunObj.DB.dbTrans;
                }

                Lorrerex.PayrollCore.DataAccess._P_DTRXAW _P_DTRXAW = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);

                //for outfund
                if (_P_DTRXAW.LoadByKeyExFund(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXAW.Rewind();

                    for (int i = 0; i < _P_DTRXAW.RowCount; i++)
                    {
                        payrow = allowtable.NewRow();
                        payrow["ID"] = _P_DTRXAW.ID.ToString().Trim();
                        payrow["PAYCODE"] = _P_DTRXAW.PAYCODE.Trim();
                        payrow["DESC"] = _P_DTRXAW.DESCR.Trim();
                        payrow["IS_FUND"] = _P_DTRXAW.IS_FUND.Trim();
                        payrow["FCURR_CODE"] = _P_DTRXAW.FCURR_CODE.Trim();
                        payrow["SCURR_CODE"] = _P_DTRXAW.SCURR_CODE.Trim();
                        payrow["SPLIT_AMT"] = _P_DTRXAW.SPLIT_AMT.Trim();
                        // On this path the exchange rate and rate are always shown to two places,
                        // whatever the decimal setting. NO is copied as it is, without the 0
                        // default, and no row gets FAMOUNT_ER.
                        payrow["EXCHANGE_RATE"] = string.Format("{0:n2}", _P_DTRXAW.EXCHANGE_RATE);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXAW.FREQUENCY);
                        payrow["RATE"] = string.Format("{0:n2}", _P_DTRXAW.RATE);
                        payrow["AMT_EE"] = string.Format("{0:n2}", _P_DTRXAW.AMT_EE);
                        payrow["FAMOUNT_EE"] = string.Format("{0:n2}", _P_DTRXAW.EXCHANGE_RATE * _P_DTRXAW.AMT_EE);
                        payrow["ROWSTATE"] = "NORMAL";
                        payrow["NO"] = _P_DTRXAW.NO.ToString().Trim();
                        payrow["OT_TYPE"] =  !string.IsNullOrEmpty(_P_DTRXAW.OT_TYPE) ? _P_DTRXAW.OT_TYPE.Trim():"" ;
                        payrow["CV_AMT_EE"] = _P_DTRXAW.CV_AMT_EE;
                        payrow["CV_AMT_ER"] = _P_DTRXAW.CV_AMT_ER;
                        payrow["SCURR_CODE"] = _P_DTRXAW.SCURR_CODE;
                        allowtable.Rows.Add(payrow);

                        DataRow dr = dtAllow.NewRow();
                        dr["ID"] = _P_DTRXAW.ID.ToString().Trim();
                        dr["PAYCODE"] = _P_DTRXAW.PAYCODE.Trim();
                        dr["DESC"] = _P_DTRXAW.DESCR.Trim();
                        dr["IS_FUND"] = _P_DTRXAW.IS_FUND.Trim();
                        dr["SPLIT_AMT"] = _P_DTRXAW.SPLIT_AMT.Trim();
                        dr["FCURR_CODE"] = _P_DTRXAW.FCURR_CODE.Trim();
                        dr["SCURR_CODE"] = _P_DTRXAW.SCURR_CODE.Trim();
                        dr["EXCHANGE_RATE"] = string.Format("{0:n2}", _P_DTRXAW.EXCHANGE_RATE);
                        dr["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXAW.FREQUENCY);
                        dr["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", _P_DTRXAW.RATE));
                        dr["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", _P_DTRXAW.AMT_EE));
                        dr["FAMOUNT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", _P_DTRXAW.EXCHANGE_RATE * _P_DTRXAW.AMT_EE));
                        dr["ROWSTATE"] = "NORMAL";
                        dr["NO"] = _P_DTRXAW.NO.ToString().Trim();
                        dr["OT_TYPE"] = !string.IsNullOrEmpty(_P_DTRXAW.OT_TYPE) ? _P_DTRXAW.OT_TYPE.Trim() : "";
                        dr["CV_AMT_EE"] = _P_DTRXAW.CV_AMT_EE;
                        dr["CV_AMT_ER"] = _P_DTRXAW.CV_AMT_ER;
                        dr["SCURR_CODE"] = _P_DTRXAW.SCURR_CODE;
                        dtAllow.Rows.Add(dr);

                        _P_DTRXAW.MoveNext();
                    }
                }

                // The reader is cleared between the out-of-fund and in-fund queries, as on the
                // visible path.
                if (_P_DTRXAW != null && _P_DTRXAW.RowCount > 0)
                {
                    _P_DTRXAW.ClearDataSet();
                }

                //for infund
                if (_P_DTRXAW.LoadByKeyInFund(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXAW.Rewind();
                    for (int i = 0; i < _P_DTRXAW.RowCount; i++)
                    {
                        payrow = allowtable.NewRow();
                        payrow["ID"] = _P_DTRXAW.ID.ToString().Trim();
                        payrow["PAYCODE"] = _P_DTRXAW.PAYCODE.Trim();
                        payrow["DESC"] = _P_DTRXAW.DESCR.Trim();
                        payrow["IS_FUND"] = _P_DTRXAW.IS_FUND.Trim();
                        payrow["FCURR_CODE"] = _P_DTRXAW.FCURR_CODE.Trim();
                        payrow["SCURR_CODE"] = _P_DTRXAW.SCURR_CODE.Trim();
                        payrow["SPLIT_AMT"] = _P_DTRXAW.SPLIT_AMT.Trim();
                        payrow["EXCHANGE_RATE"] = string.Format("{0:n2}", _P_DTRXAW.EXCHANGE_RATE);
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXAW.FREQUENCY);
                        payrow["RATE"] = string.Format("{0:n2}", _P_DTRXAW.RATE);
                        payrow["AMT_EE"] = string.Format("{0:n2}", _P_DTRXAW.AMT_EE);
                        payrow["FAMOUNT_EE"] = string.Format("{0:n2}", _P_DTRXAW.EXCHANGE_RATE * _P_DTRXAW.AMT_EE);
                        payrow["ROWSTATE"] = "NORMAL";
                        payrow["NO"] = _P_DTRXAW.NO.ToString().Trim();
                        payrow["OT_TYPE"] =!string.IsNullOrEmpty( _P_DTRXAW.OT_TYPE )?_P_DTRXAW.OT_TYPE.Trim():"" ;
                        payrow["CV_AMT_EE"] = _P_DTRXAW.CV_AMT_EE;
                        payrow["CV_AMT_ER"] = _P_DTRXAW.CV_AMT_ER;
                        payrow["SCURR_CODE"] = _P_DTRXAW.SCURR_CODE;
                        allowtable.Rows.Add(payrow);

                        DataRow dr = dtAllow.NewRow();
                        dr["ID"] = _P_DTRXAW.ID.ToString().Trim();
                        dr["PAYCODE"] = _P_DTRXAW.PAYCODE.Trim();
                        dr["DESC"] = _P_DTRXAW.DESCR.Trim();
                        dr["IS_FUND"] = _P_DTRXAW.IS_FUND.Trim();
                        dr["SPLIT_AMT"] = _P_DTRXAW.SPLIT_AMT.Trim();
                        dr["FCURR_CODE"] = _P_DTRXAW.FCURR_CODE.Trim();
                        dr["SCURR_CODE"] = _P_DTRXAW.SCURR_CODE.Trim();
                        dr["EXCHANGE_RATE"] = string.Format("{0:n2}", _P_DTRXAW.EXCHANGE_RATE);
                        dr["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXAW.FREQUENCY);
                        dr["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", _P_DTRXAW.RATE));
                        dr["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", _P_DTRXAW.AMT_EE));
                        dr["FAMOUNT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", _P_DTRXAW.EXCHANGE_RATE * _P_DTRXAW.AMT_EE));
                        dr["ROWSTATE"] = "NORMAL";
                        dr["NO"] = _P_DTRXAW.NO.ToString().Trim();
                        dr["OT_TYPE"] = !string.IsNullOrEmpty(_P_DTRXAW.OT_TYPE) ? _P_DTRXAW.OT_TYPE.Trim() : "";
                        dr["CV_AMT_EE"] = _P_DTRXAW.CV_AMT_EE;
                        dr["CV_AMT_ER"] = _P_DTRXAW.CV_AMT_ER;
                        dr["SCURR_CODE"] = _P_DTRXAW.SCURR_CODE;
                        dtAllow.Rows.Add(dr);

                        _P_DTRXAW.MoveNext();
                    }
                }

                // dtcloseallowtable and dtcloseallowtableHide are other names for allowtable and
                // dtAllow, so the blank rows below are added to those two tables directly.
                btnNewAllow.Enabled = false;
                DataTable dtcloseallowtable = allowtable;
                DataTable dtcloseallowtableHide = dtAllow;
                DataTable dtNoRowAllowTable2 = new DataTable();

                dtNoRowAllowTable2.Columns.Add("ALLOW_CODE", System.Type.GetType("System.String"));
                dtNoRowAllowTable2.Columns.Add("DESC", System.Type.GetType("System.String"));
                dtNoRowAllowTable2.Columns.Add("IS_TAX", System.Type.GetType("System.String"));
                dtNoRowAllowTable2.Columns.Add("IS_FUND", System.Type.GetType("System.String"));
                dtNoRowAllowTable2.Columns.Add("IS_OT", System.Type.GetType("System.String"));
                dtNoRowAllowTable2.Columns.Add("IS_NPL", System.Type.GetType("System.String"));
                dtNoRowAllowTable2.Columns.Add("IS_GRP", System.Type.GetType("System.String"));
                dtNoRowAllowTable2.Columns.Add("IS_PRORATE", System.Type.GetType("System.String"));
                dtNoRowAllowTable2.Columns.Add("IS_FORMULA", System.Type.GetType("System.String"));

                DataTable dtCodes;

                // Each of the 14 passes adds one blank INSERT row to allowtable and one to
                // dtAllow, but only to a table that already has rows. After the first pass that
                // test is always true, so in effect it asks whether anything was loaded. A cycle
                // of S or B with no allowance rows gets no blank rows at all.
                for (int jj = 0; jj < 14; jj++)
                {
                    if (allowtable.Rows.Count > 0)
                    {
                        DataRow dr = dtcloseallowtable.NewRow();

                        dr["ID"] = "0";
                        dr["PAYCODE"] = "";
                        dr["DESC"] = "";
                        dr["FCURR_CODE"] = "";
                        dr["SCURR_CODE"] = "";
                        dr["EXCHANGE_RATE"] = "";
                        dr["FREQUENCY"] = "";
                        dr["SPLIT_AMT"] = "F";
                        dr["RATE"] = "";
                        dr["AMT_EE"] = "";
                        dr["FAMOUNT_EE"] = "";
                        dr["ROWSTATE"] = "INSERT";
                        dr["LASTOP"] = "INSERT";
                        dr["NO"] = "0";
                        dr["OT_TYPE"] = "";
                        dr["CV_AMT_EE"]="";
                        dr["CV_AMT_ER"]="";
                        dr["SCURR_CODE"] = "";
                        dtcloseallowtable.Rows.Add(dr);

                        // dr is never null after NewRow, so this block runs on every pass. It
                        // rebinds the allowance code list from Session dtCodes and the currency
                        // list from tblcurrency and sets their count labels, with the same result
                        // each time. Session dtCodes must be present, or reading its Rows throws
                        // NullReferenceException.
                        if (dr != null)
                        {
                            dtCodes = ((DataTable)Session["dtCodes"]);

                            if (gvAllowanceCodes != null)
                            {
                                gvAllowanceCodes.DataSource = dtCodes;
                                gvAllowanceCodes.DataBind();
                            }

                            // The plural wording is used only above one row, so zero and one rows
                            // both read in the singular, for example 0 record found!.
                            if (dtCodes.Rows.Count > 1)
                            {
                                lblSummaryCodeText.Text = dtCodes.Rows.Count + " records found!";
                            }
                            else
                            {
                                lblSummaryCodeText.Text = dtCodes.Rows.Count + " record found!";
                            }


                            DataTable dtOtherCurrency;

                            // A missing currency table is replaced by an empty one, so its label
                            // reads 0 record found!.
                            if (Session["tblcurrency"] != null)
                            {
                                dtOtherCurrency = (DataTable)Session["tblcurrency"];
                            }
                            else
                            {
                                dtOtherCurrency = new DataTable();
                            }

                            if (gvForeignCodes != null)
                            {
                                gvForeignCodes.DataSource = dtOtherCurrency;
                                gvForeignCodes.DataBind();
                            }

                            if (dtOtherCurrency.Rows.Count > 1)
                            {
                                lblSummaryForeignText.Text = dtOtherCurrency.Rows.Count + " records found!";
                            }
                            else
                            {
                                lblSummaryForeignText.Text = dtOtherCurrency.Rows.Count + " record found!";
                            }

                        }
                    }

                    // The masked table gets the same blank row and list rebinding as allowtable
                    // above.
                    if (dtAllow.Rows.Count > 0)
                    {
                        DataRow dr = dtcloseallowtableHide.NewRow();

                        dr["ID"] = "0";
                        dr["PAYCODE"] = "";
                        dr["DESC"] = "";
                        dr["SPLIT_AMT"] = "F";
                        dr["FCURR_CODE"] = "";
                        dr["SCURR_CODE"] = "";
                        dr["EXCHANGE_RATE"] = "";
                        dr["FREQUENCY"] = "";
                        dr["RATE"] = "";
                        dr["AMT_EE"] = "";
                        dr["FAMOUNT_EE"] = "";
                        dr["ROWSTATE"] = "INSERT";
                        dr["LASTOP"] = "INSERT";
                        dr["NO"] = "0";
                        dr["OT_TYPE"] = "";
                        dr["CV_AMT_EE"] = "";
                        dr["CV_AMT_ER"] = "";
                        dr["SCURR_CODE"] = "";
                        dtcloseallowtableHide.Rows.Add(dr);

                        if (dr != null)
                        {
                            dtCodes = ((DataTable)Session["dtCodes"]);

                            if (gvAllowanceCodes != null)
                            {
                                gvAllowanceCodes.DataSource = dtCodes;
                                gvAllowanceCodes.DataBind();
                            }

                            if (dtCodes.Rows.Count > 1)
                            {
                                lblSummaryCodeText.Text = dtCodes.Rows.Count + " records found!";
                            }
                            else
                            {
                                lblSummaryCodeText.Text = dtCodes.Rows.Count + " record found!";
                            }


                            DataTable dtOtherCurrency;

                            if (Session["tblcurrency"] != null)
                            {
                                dtOtherCurrency = (DataTable)Session["tblcurrency"];
                            }
                            else
                            {
                                dtOtherCurrency = new DataTable();
                            }

                            if (gvForeignCodes != null)
                            {
                                gvForeignCodes.DataSource = dtOtherCurrency;
                                gvForeignCodes.DataBind();
                            }

                            if (dtOtherCurrency.Rows.Count > 1)
                            {
                                lblSummaryForeignText.Text = dtOtherCurrency.Rows.Count + " records found!";
                            }
                            else
                            {
                                lblSummaryForeignText.Text = dtOtherCurrency.Rows.Count + " record found!";
                            }

                        }
                    }
                }

                // Both allowance grids show the masked table. allowtable, with real values and its
                // own blank rows, is what goes to Session.
                gridviewallow.DataSource = dtcloseallowtableHide;
                gridviewallow.DataBind();

                gridviewallowsingle.DataSource = dtcloseallowtableHide;
                gridviewallowsingle.DataBind();

                #endregion ALLOWANCE & DEDUCTION

                #region RESTDAY
                // On this path the page table uses the same six-place test as the visible path,
                // but with three-then-two-place rounding instead of FltRound, and has no Indonesia
                // rule. The masked copy tests the trimmed setting without the company exception,
                // so for that company the two can differ in rate precision.
                restdaytable.Clear();
                DataTable dtRestDayHide = restdaytable.Copy();

                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = RunObj.DB.dbConn;
                    TRANSACTIONS = RunObj.DB.dbTrans;
                }

                Lorrerex.PayrollCore.DataAccess._P_DTRXRD _P_DTRXRD = new Lorrerex.PayrollCore.DataAccess._P_DTRXRD(CONNECTIONS, TRANSACTIONS);
                if (_P_DTRXRD.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                     _P_DTRXRD.Rewind();
                    for (int i = 0; i < _P_DTRXRD.RowCount; i++)
                    {
                        payrow = restdaytable.NewRow();
                        payrow["ID"] = _P_DTRXRD.ID.ToString().Trim();
                        payrow["PAYCODE"] = _P_DTRXRD.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXRD.FREQUENCY);
                        if (strDecimalPlaces == "6" && EPayrollSession.Customize_Company != "TPL")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _P_DTRXRD.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", (Math.Round(Math.Round(_P_DTRXRD.RATE * _P_DTRXRD.FREQUENCY, 3, System.MidpointRounding.AwayFromZero), 2, System.MidpointRounding.ToEven)));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXRD.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", (_P_DTRXRD.RATE * _P_DTRXRD.FREQUENCY));
                        }
                        payrow["ROWSTATE"] = "NORMAL";
                        restdaytable.Rows.Add(payrow);

                        DataRow dr = dtRestDayHide.NewRow();
                        dr["ID"] = _P_DTRXRD.ID.ToString().Trim();
                        dr["PAYCODE"] = _P_DTRXRD.PAYCODE.Trim();
                        dr["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXRD.FREQUENCY);
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            dr["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n6}", _P_DTRXRD.RATE));
                            // The masked amount is rounded once, to three places with ToEven, and
                            // the n2 format takes it down to two.
                            dr["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", Math.Round(_P_DTRXRD.RATE * _P_DTRXRD.FREQUENCY, 3, System.MidpointRounding.ToEven)));
                        }
                        else
                        {
                            dr["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", _P_DTRXRD.RATE));
                            dr["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", (_P_DTRXRD.RATE * _P_DTRXRD.FREQUENCY)));
                        }
                        dr["ROWSTATE"] = "NORMAL";
                        dtRestDayHide.Rows.Add(dr);

                        _P_DTRXRD.MoveNext();
                    }
                }
                _P_DTRXRD = null;
                gridviewrestday.DataSource = dtRestDayHide;
                gridviewrestday.DataBind();
                #endregion

                #region SHIFT
                // Shift follows the same pattern. Here the page table and the masked copy both
                // test the trimmed setting, with no company exception.
                shifttable.Clear();
                DataTable dtShiftHide = shifttable.Copy();

                if (CONNECTIONS.State != ConnectionState.Open)
                {
                    RunObj.OpenDB();
                    CONNECTIONS = RunObj.DB.dbConn;
                    TRANSACTIONS = RunObj.DB.dbTrans;
                }

                Lorrerex.PayrollCore.DataAccess._P_DTRXSF _P_DTRXSF = new Lorrerex.PayrollCore.DataAccess._P_DTRXSF(CONNECTIONS, TRANSACTIONS);
                if (_P_DTRXSF.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXSF.Rewind();
                    for (int i = 0; i < _P_DTRXSF.RowCount; i++)
                    {
                        payrow = shifttable.NewRow();
                        payrow["ID"] = _P_DTRXSF.ID.ToString().Trim();
                        payrow["PAYCODE"] = _P_DTRXSF.PAYCODE.Trim();
                        payrow["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXSF.FREQUENCY);
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            payrow["RATE"] = string.Format("{0:n6}", _P_DTRXSF.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", (Math.Round(Math.Round(_P_DTRXSF.RATE * _P_DTRXSF.FREQUENCY, 3, System.MidpointRounding.AwayFromZero), 2, System.MidpointRounding.ToEven)));
                        }
                        else
                        {
                            payrow["RATE"] = string.Format("{0:n2}", _P_DTRXSF.RATE);
                            payrow["AMT_EE"] = string.Format("{0:n2}", (_P_DTRXSF.RATE * _P_DTRXSF.FREQUENCY));
                        }
                        payrow["ROWSTATE"] = "NORMAL";
                        shifttable.Rows.Add(payrow);

                        DataRow dr = dtShiftHide.NewRow();
                        dr["ID"] = _P_DTRXSF.ID.ToString().Trim();
                        dr["PAYCODE"] = _P_DTRXSF.PAYCODE.Trim();
                        dr["FREQUENCY"] = string.Format("{0:n2}", _P_DTRXSF.FREQUENCY);
                        if (strDecimalPlaces.Trim() == "6")
                        {
                            dr["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n6}", _P_DTRXSF.RATE));
                            dr["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", Math.Round(_P_DTRXSF.RATE * _P_DTRXSF.FREQUENCY, 3, System.MidpointRounding.ToEven)));
                        }
                        else
                        {
                            dr["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", _P_DTRXSF.RATE));
                            dr["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHidewage, EMPCODE, string.Format("{0:n2}", (_P_DTRXSF.RATE * _P_DTRXSF.FREQUENCY)));
                        }
                        dr["ROWSTATE"] = "NORMAL";
                        dtShiftHide.Rows.Add(dr);

                        _P_DTRXSF.MoveNext();
                    }
                }
                _P_DTRXSF = null;

                gridviewshift.DataSource = dtShiftHide;
                gridviewshift.DataBind();
                #endregion
            }
            // On the masked path no stage resets REFRESHTIME after the remarks stamp, so this line
            // covers the remarks call and every grid. On the visible path it covers only the time
            // since the shift stage.
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH GRID POPULATE : " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");

            REFRESHTIME = DateTime.Now;
            #region PRO-RATE
            // Runs after every grid has been bound, on both paths.
            UpdateProratedBackgroundCell();
            #endregion

            #region POST PROCESS
            // The full-value page tables are saved to Session, not the masked grid copies; on both
            // paths npltable may be the regrouped copy made above. tbldeletedallow is passed
            // through from page state and is not changed in this method.
            Session["tblNPL"] = npltable;
            Session["tblOT"] = overtimetable;
            Session["tblAllowance"] = allowtable;
            Session["tblRD"] = restdaytable;
            Session["tblShift"] = shifttable;
            Session["tbldeletedallow"] = tbldeletedallow;
            Session["tblcurrency"] = currencycodes;
            #endregion
            REFRESHING = DateTime.Now - REFRESHTIME;
            dTimedResults.Append("REFRESH POST PROCESS : " + REFRESHING.Minutes.ToString() + " min(s) " + REFRESHING.Seconds.ToString() + " sec(s) " + REFRESHING.Milliseconds.ToString() + " milli(s) \n\r");
        }
    }
}
