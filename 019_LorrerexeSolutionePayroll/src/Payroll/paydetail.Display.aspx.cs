/*
 * Fills one employee's payroll detail page, for the current PERIOD, CYCLE, EMPCODE and TRIALMODE,
 * with wage summary boxes and detail grids. Small getters each open a connection, load one _P_HTRX
 * row by its code and return its AMT_EE or AMT_ER, or 0 when no row matches. The parameterless
 * RefreshDisplay reads a one-row summary from GetAllWages, stores the dF_/df_ fields and
 * Session["NETT_WAGE"], and fills the boxes only while Session["bRowEditing"] is unset or false.
 * The overload that takes figures and tables turns their RATE and AMT_EE columns into formatted
 * strings, keeps copies in Session and refreshes the boxes; under MULTI it shows the dF_ fields,
 * so these must already be current. Every shown figure first passes through
 * RunObj.GetHideWageChars with HIDEWAGE and the hidden-employee table from Session.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;


namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Returns the employee-side amount of the "FWL" row for this period, cycle, employee and
        /// trial mode, or 0 when LoadByKey finds nothing; the connection is opened and closed
        /// around the single lookup.
        /// </summary>
        protected double GetFWL()
        {
            double res = 0;
            NewConnection(false);
            _P_HTRX objHTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (objHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "FWL", TRIALMODE))
            {
                res = objHTRX.AMT_EE;
            }
            EndConnection();
            return res;
        }

        /// <summary>
        /// Unlike GetFWL, reads the employer-side AMT_ER of the "SDF" row, again defaulting to 0
        /// when no row is found.
        /// </summary>
        protected double GetSDF()
        {
            double res = 0;
            NewConnection(false);
            _P_HTRX objHTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (objHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "SDF", TRIALMODE))
            {
                res = objHTRX.AMT_ER;
            }
            EndConnection();
            return res;
        }

        /// <summary>
        /// Reads AMT_EE from the "GROSS_WAGE" row with the same connect, load, close pattern; 0
        /// means the row was not found, or was stored as 0.
        /// </summary>
        protected double GetGrossWage()
        {
            double res = 0;
            NewConnection(false);
            _P_HTRX objHTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (objHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "GROSS_WAGE", TRIALMODE))
            {
                res = objHTRX.AMT_EE;
            }
            EndConnection();
            return res;
        }

        /// <summary>
        /// Same lookup for the "CPF_WAGE" row, returning its employee-side amount or 0.
        /// </summary>
        protected double GetCPFWage()
        {
            double res = 0;
            NewConnection(false);
            _P_HTRX objHTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (objHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPF_WAGE", TRIALMODE))
            {
                res = objHTRX.AMT_EE;
            }
            EndConnection();
            return res;
        }

        /// <summary>
        /// Same lookup for the "NETT_WAGE" row, returning its AMT_EE or 0.
        /// </summary>
        protected double GetNettWage()
        {
            double res = 0;
            NewConnection(false);
            _P_HTRX objHTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            if (objHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "NETT_WAGE", TRIALMODE))
            {
                res = objHTRX.AMT_EE;
            }

            objHTRX = null;

            EndConnection();
            return res;
        }

        /// <summary>
        /// Employee-side amount of the "JKN" row; GetJKNEmployer reads the same row but returns its
        /// employer side.
        /// </summary>
        protected double GetJKNEmployee()
        {
            double res = 0;
            NewConnection(false);
            _P_HTRX objHTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (objHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "JKN", TRIALMODE))
            {
                res = objHTRX.AMT_EE;
            }
            EndConnection();
            return res;
        }

        /// <summary>
        /// Reads AMT_ER of the same "JKN" row that GetJKNEmployee loads, so both calls open their
        /// own connection for one record.
        /// </summary>
        protected double GetJKNEmployer()
        {
            double res = 0;
            NewConnection(false);
            _P_HTRX objHTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (objHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "JKN", TRIALMODE))
            {
                res = objHTRX.AMT_ER;
            }
            EndConnection();
            return res;
        }

        /// <summary>
        /// Loads the row keyed "JMP" and returns its employee-side amount, or 0 when absent.
        /// </summary>
        protected double GetJPEmployee()
        {
            double res = 0;
            NewConnection(false);
            _P_HTRX objHTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (objHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "JMP", TRIALMODE))
            {
                res = objHTRX.AMT_EE;
            }
            EndConnection();
            return res;
        }

        /// <summary>
        /// Loads the same "JMP" row as GetJPEmployee but returns the employer-side AMT_ER.
        /// </summary>
        protected double GetJPEmployer()
        {
            double res = 0;
            NewConnection(false);
            _P_HTRX objHTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (objHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "JMP", TRIALMODE))
            {
                res = objHTRX.AMT_ER;
            }
            EndConnection();
            return res;
        }

        /// <summary>
        /// Refreshes the summary from GetAllWages; the wage boxes are filled on the first call and
        /// skipped afterwards because it sets Session["bRowEditing"] to true, while the NPL, OT,
        /// restday and shift totals are refreshed on every call.
        /// </summary>
        protected void RefreshDisplay()
        {
            #region empty display

            // Table of hidden-wage employees kept in Session; it is passed unchanged to every
            // GetHideWageChars call below.
            DataTable dtHideEmployees = (System.Data.DataTable)(Session["dtHideWageEmployees"]);
            // RunObj is created only when missing, so an adapter already on the page is reused.
            this.RunObj = this.RunObj == null ? new PayrollRunAdapter() : this.RunObj;

            DataTable dtWages;
            double TotalAllowance;
            double TotalDeduction;
            double dCPFEmployee;
            double dCPFEmployer;
            double FWL;
            double SDF;
            double GrossWage;
            double CPFWage;
            double NettWage;
            double MSO;
            double dVOLEE;
            double dVOLER;
            double dCV_CPFWAGE;
            double Pensione = 0;
            double Pensioner = 0;

            // GetAllWages must return at least one row, and each column read here must hold a
            // double, because unboxing a DBNull or another numeric type with a (double) cast
            // throws.
            dtWages = GetAllWages();
            TotalAllowance = (double)dtWages.Rows[0]["TOTALALLOWANCE"];
            TotalDeduction = (double)dtWages.Rows[0]["TOTALDEDUCTION"];
            dCPFEmployee = (double)dtWages.Rows[0]["CPFEMPLOYEE"];
            dCPFEmployer = (double)dtWages.Rows[0]["CPFEMPLOYER"];
            FWL = (double)dtWages.Rows[0]["FWL"];
            SDF = (double)dtWages.Rows[0]["SDF"];
            GrossWage = (double)dtWages.Rows[0]["GROSSWAGE"];
            CPFWage = (double)dtWages.Rows[0]["CPFWAGE"];
            NettWage = (double)dtWages.Rows[0]["NETTWAGE"];
            MSO = (double)dtWages.Rows[0]["MSO"];
            double JKNEmployee = 0;
            double JKNEmployer = 0;
            dVOLEE = (double)dtWages.Rows[0]["VOLEE"];
            dVOLER = (double)dtWages.Rows[0]["VOLER"];
            dCV_CPFWAGE = (double)dtWages.Rows[0]["CV_CPFWAGE"];

            // The JKN and JP columns are read only for INDONESIA; elsewhere these four figures
            // stay 0 and their boxes are not written further down.
            if (EPayrollSession.Country == "INDONESIA")
            {
                JKNEmployee = (double)dtWages.Rows[0]["JKN_EE"];
                JKNEmployer = (double)dtWages.Rows[0]["JKN_ER"];
                Pensione = (double)dtWages.Rows[0]["JPEE"];
                Pensioner = (double)dtWages.Rows[0]["JPER"];
            }

            // These F_ values go into instance fields rather than locals, so they outlive this
            // call; the MULTI branch of the other RefreshDisplay overload shows them.
            dF_CPFEE = (double)dtWages.Rows[0]["F_CPFEE"];
            dF_CPFER = (double)dtWages.Rows[0]["F_CPFER"];
            dF_FWL = (double)dtWages.Rows[0]["F_FWL"];
            dF_SDF = (double)dtWages.Rows[0]["F_SDF"];
            dF_TOTALALW = (double)dtWages.Rows[0]["F_TOTALALW"];
            dF_TOTALDED = (double)dtWages.Rows[0]["F_TOTALDED"];
            dF_MSO = (double)dtWages.Rows[0]["F_MSO"];
            df_VOLEE = (double)dtWages.Rows[0]["F_VOLEE"];
            df_VOLER = (double)dtWages.Rows[0]["F_VOLER"];

            //this variable is used for validating Allowance/Deduction
            Session["NETT_WAGE"] = NettWage;
            dtWages = null;

            // The totals are formatted to two decimals with the current culture (for example
            // 1234.5 becomes "1,234.50") before the hide check decides what text is shown.
            txtTotalNPLABS.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", GetTotalNPL()));
            txtTotalOT1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", GetTotalOT()));
            txtRestdayTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", GetTotalRD()));
            txtShiftTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", GetTotalShift()));
            // The second restday and shift boxes reuse the text already produced for the first
            // boxes, running it through the hide check a second time.
            txtTotalRestday1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, txtRestdayTotal.Text);
            txtTotalShift1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, txtShiftTotal.Text);

            // The guard means the wage boxes are written once; later calls leave whatever those
            // boxes already hold until something resets Session["bRowEditing"].
            if (Session["bRowEditing"] == null || ((bool)Session["bRowEditing"]) == false)
            {
                txtGrossWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", GrossWage));
                txtCPFWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", CPFWage));
                txtNettWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", NettWage));

                #region DYNAMIC
                // Under MULTI the boxes show the F_ columns read above instead of the plain
                // amounts, and the JKN and pension boxes are not written.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    txtFWL2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dF_FWL));
                    txtMSO2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dF_MSO));
                    txtSDF2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dF_SDF));
                    txtCPFEmployee2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dF_CPFEE));
                    txtCPFEmployer2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dF_CPFER));
                    txtTotalAllowance.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dF_TOTALALW));
                    txtTotalDeduction.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dF_TOTALDED));
                    txtvolcpfee.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", df_VOLEE));
                    txtvolcpfer.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", df_VOLER));

                    hfVolCpfEe.Value = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", df_VOLEE));
                    hfVolCpfEr.Value = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", df_VOLER));
                }
                #endregion

                #region TPL
                else
                {
                    txtFWL2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", FWL));
                    txtMSO2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", MSO));
                    txtSDF2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", SDF));
                    txtCPFEmployee2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dCPFEmployee));
                    txtCPFEmployer2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dCPFEmployer));
                    txtTotalAllowance.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", TotalAllowance));
                    txtTotalDeduction.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", TotalDeduction));
                    txtvolcpfee.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dVOLEE));
                    txtvolcpfer.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dVOLER));

                    hfVolCpfEe.Value = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dVOLEE));
                    hfVolCpfEr.Value = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dVOLER));

                    // Only the non-MULTI branch fills the JKN and pension boxes, and only for
                    // INDONESIA, matching the values read earlier.
                    if (EPayrollSession.Country == "INDONESIA")
                    {
                        txtJknEmployee.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", JKNEmployee));
                        txtJknEmployer.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", JKNEmployer));
                        txtPensionEe.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", Pensione));
                        txtPensionEr.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", Pensioner));
                    }
                }
                #endregion

                // Set after the boxes are filled, so the next call skips this whole block.
                Session["bRowEditing"] = true;
            }

            //Get value CPFSal
            txtcpfEr.Text = txtCPFEmployer2.Text;
            // These copies run even when the guard skipped the block, so they repeat whatever text
            // the CPF boxes currently hold.
            txtcpfEe.Text = txtCPFEmployee2.Text;
            #endregion
        }
        /// <summary>
        /// Shows figures supplied by the caller: reformats the NPL, overtime, shift and restday
        /// tables in place, stores copies of them in Session, recomputes AMT_EE for allowance rows
        /// whose PAYCODE starts with "&amp;" or "%" in dtAllowanceOrig, refreshes the boxes and
        /// binds the overtime and NPL grids.
        /// </summary>
        protected void RefreshDisplay(double dTotalAllowance,
                                        double dTotalDeduction,
                                        double dCPFEmployee,
                                        double dCPFEmployer,
                                        double dFWL,
                                        double dSDF,
                                        double dGrossWage,
                                        double dCPFWage,
                                        double dNettWage,
                                        DataTable dtOvertime,
                                        DataTable dtNPLAbsent,
                                        DataTable dtShift,
                                        DataTable dtRestday,
                                        DataTable dtAllowance,
                                        ref DataTable dtAllowanceOrig)
        {
            #region RefreshDisplay
            Library objLibrary;
            DataTable dtHideEmployees = (System.Data.DataTable)(Session["dtHideWageEmployees"]);
            // A fresh adapter is opened only to read the decimal-place settings, then closed; the
            // later GetHideWageChars calls use it after CloseDB, and it is set to null at the end.
            RunObj = new Adapters.PayrollRunAdapter();
            RunObj.OpenDB();
            // The settings come back as trimmed strings; only the value "6" switches a table to
            // six-decimal rates, with amounts and overtime using separate settings.
            string DecPlacesAmt = RunObj.GetDecimalPlaces(this.EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country).Trim();
            string DecPlacesOT = RunObj.GetDecimalPlacesOT(this.EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country).Trim();
            RunObj.CloseDB();

            //this variable is used for validating Allowance/Deduction
            Session["NETT_WAGE"] = dNettWage;

            // A null table clears its Session copy; otherwise each row's RATE and AMT_EE are
            // overwritten with formatted strings, which the columns must be able to hold.
            if (dtNPLAbsent != null)
            {
                for (int iNPLRow = 0; iNPLRow < dtNPLAbsent.Rows.Count; iNPLRow++)
                {
                    if (_sCountry == "INDONESIA")
                    {
                        // INDONESIA rounds the amount to whole units away from zero before showing
                        // two decimals, so 1234.5 shows as "1,235.00".
                        dtNPLAbsent.Rows[iNPLRow]["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtNPLAbsent.Rows[iNPLRow]["RATE"].ToString().Trim()));
                        dtNPLAbsent.Rows[iNPLRow]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Convert.ToDouble(dtNPLAbsent.Rows[iNPLRow]["AMT_EE"].ToString().Trim()), 0, MidpointRounding.AwayFromZero));
                    }
                    else if (DecPlacesAmt == "6")
                    {
                        dtNPLAbsent.Rows[iNPLRow]["RATE"] = string.Format("{0:n6}", Convert.ToDouble(dtNPLAbsent.Rows[iNPLRow]["RATE"].ToString().Trim()));
                        // Rounding happens twice: first to three decimals away from zero, then to
                        // two to even; 1.1251 becomes 1.125 and then 1.12, where a single
                        // two-decimal rounding would give 1.13.
                        dtNPLAbsent.Rows[iNPLRow]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtNPLAbsent.Rows[iNPLRow]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                    }
                    else
                    {
                        dtNPLAbsent.Rows[iNPLRow]["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtNPLAbsent.Rows[iNPLRow]["RATE"].ToString().Trim()));
                        // Plain two-decimal rounding to even, so 0.125 is shown as "0.13"? No: it
                        // becomes 0.12, because the tie goes to the even digit.
                        dtNPLAbsent.Rows[iNPLRow]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Convert.ToDouble(dtNPLAbsent.Rows[iNPLRow]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
                    }
                }
                // Session gets a copy, so later changes to dtNPLAbsent, such as grid binding, do
                // not alter the stored table.
                Session["tblNPL"] = dtNPLAbsent.Copy();
            }
            else
            {
                Session["tblNPL"] = null;
            }
            objLibrary = new Library();
            // Only rows with a non-empty PAYCODE are looked at; the IsNullOrEmpty check also keeps
            // Substring(0, 1) from running on an empty code.
            if (dtAllowanceOrig != null)
            {
                for (int iRow = 0; iRow < dtAllowanceOrig.Rows.Count; iRow++)
                {
                    if (dtAllowanceOrig.Rows[iRow]["PAYCODE"] != null && !string.IsNullOrEmpty(dtAllowanceOrig.Rows[iRow]["PAYCODE"].ToString()))
                    {
                        if (dtAllowanceOrig.Rows[iRow]["PAYCODE"].ToString().Substring(0, 1) == "&" || dtAllowanceOrig.Rows[iRow]["PAYCODE"].ToString().Substring(0, 1) == "%")
                        {
                            // Single quotes in PAYCODE are doubled so the filter expression stays
                            // valid; NO is inserted as it stands and must read as a value the
                            // filter accepts, and dtAllowance must not be null.
                            DataRow[] resultsAlw = dtAllowance.Select("PAYCODE='" + dtAllowanceOrig.Rows[iRow]["PAYCODE"].ToString().Replace("'", "''") + "' AND NO=" + dtAllowanceOrig.Rows[iRow]["NO"].ToString());

                            // When a matching row exists, its HOURLYRATE is used if HOURLY is "T",
                            // else its DAILYRATE (a DBNull HOURLY converts to "" and takes the
                            // daily rate); with no match the rate is 0.
                            double dailyAmt = resultsAlw != null && resultsAlw.GetUpperBound(0) >= 0 ? resultsAlw[0]["HOURLY"] != null && resultsAlw[0]["HOURLY"].ToString() == "T" ? Convert.ToDouble(resultsAlw[0]["HOURLYRATE"].ToString()) : Convert.ToDouble(resultsAlw[0]["DAILYRATE"].ToString()) : 0;
                            // A DBNull FREQUENCY converts to an empty string, so a missing
                            // frequency gives 0, just like a missing matching row.
                            double dFrequency = resultsAlw != null && resultsAlw.GetUpperBound(0) >= 0 && resultsAlw[0]["FREQUENCY"] != null && !string.IsNullOrEmpty(resultsAlw[0]["FREQUENCY"].ToString()) ? Convert.ToDouble(resultsAlw[0]["FREQUENCY"].ToString()) : 0;

                            //To discard Display rounding its value 
                            dtAllowanceOrig.Rows[iRow]["FREQUENCY"] = string.Format("{0:n2}", dFrequency);
                            // AMT_EE becomes the rate times the frequency, rounded by FltRound to
                            // two places; for example a daily rate of 45.5 with frequency 3 gives
                            // "136.50", and a code with no match gives "0.00".
                            dtAllowanceOrig.Rows[iRow]["AMT_EE"] = string.Format("{0:n2}", objLibrary.FltRound(dailyAmt * dFrequency, 2));
                        }
                    }

                }
            }

            // Overtime follows the same three rounding branches, but its six-decimal branch is
            // chosen by DecPlacesOT instead of DecPlacesAmt.
            if (dtOvertime != null)
            {
                for (int iPayRow = 0; iPayRow < dtOvertime.Rows.Count; iPayRow++)
                {
                    if (_sCountry == "INDONESIA")
                    {
                        dtOvertime.Rows[iPayRow]["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtOvertime.Rows[iPayRow]["RATE"].ToString().Trim()));
                        dtOvertime.Rows[iPayRow]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Convert.ToDouble(dtOvertime.Rows[iPayRow]["AMT_EE"].ToString().Trim()), 0, MidpointRounding.AwayFromZero));
                    }
                    else if (DecPlacesOT == "6")
                    {
                        dtOvertime.Rows[iPayRow]["RATE"] = string.Format("{0:n6}", Convert.ToDouble(dtOvertime.Rows[iPayRow]["RATE"].ToString().Trim()));
                        dtOvertime.Rows[iPayRow]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtOvertime.Rows[iPayRow]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                    }
                    else
                    {
                        dtOvertime.Rows[iPayRow]["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtOvertime.Rows[iPayRow]["RATE"].ToString().Trim()));
                        dtOvertime.Rows[iPayRow]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Convert.ToDouble(dtOvertime.Rows[iPayRow]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
                    }
                }
                // The reformatted overtime table is copied into Session["tblOT"]; a null table
                // clears that entry below.
                Session["tblOT"] = dtOvertime.Copy();
            }
            else
            {
                Session["tblOT"] = null;
            }

            if (dtShift != null)
            {
                // Shift rows use the amount decimal setting, exactly like the NPL rows.
                for (int iShiftRow = 0; iShiftRow < dtShift.Rows.Count; iShiftRow++)
                {
                    if (_sCountry == "INDONESIA")
                    {
                        dtShift.Rows[iShiftRow]["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtShift.Rows[iShiftRow]["RATE"].ToString().Trim()));
                        dtShift.Rows[iShiftRow]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Convert.ToDouble(dtShift.Rows[iShiftRow]["AMT_EE"].ToString().Trim()), 0, MidpointRounding.AwayFromZero));
                    }
                    else if (DecPlacesAmt == "6")
                    {
                        dtShift.Rows[iShiftRow]["RATE"] = string.Format("{0:n6}", Convert.ToDouble(dtShift.Rows[iShiftRow]["RATE"].ToString().Trim()));
                        dtShift.Rows[iShiftRow]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtShift.Rows[iShiftRow]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                    }
                    else
                    {
                        dtShift.Rows[iShiftRow]["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtShift.Rows[iShiftRow]["RATE"].ToString().Trim()));
                        dtShift.Rows[iShiftRow]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Convert.ToDouble(dtShift.Rows[iShiftRow]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
                    }
                }
                Session["tblShift"] = dtShift.Copy();
            }
            else
            {
                Session["tblShift"] = null;
            }

            if (dtRestday != null)
            {
                for (int iRDRow = 0; iRDRow < dtRestday.Rows.Count; iRDRow++)
                {
                    if (_sCountry == "INDONESIA")
                    {
                        dtRestday.Rows[iRDRow]["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtRestday.Rows[iRDRow]["RATE"].ToString().Trim()));
                        dtRestday.Rows[iRDRow]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Convert.ToDouble(dtRestday.Rows[iRDRow]["AMT_EE"].ToString().Trim()), 0, MidpointRounding.AwayFromZero));
                    }
                    else if (DecPlacesAmt == "6" && EPayrollSession.Customize_Company != "TPL")
                    {
                        // Restday rows take the six-decimal branch only when Customize_Company is
                        // not "TPL"; TPL falls through to the two-decimal rounding even when the
                        // setting is "6".
                        dtRestday.Rows[iRDRow]["RATE"] = string.Format("{0:n6}", Convert.ToDouble(dtRestday.Rows[iRDRow]["RATE"].ToString().Trim()));
                        dtRestday.Rows[iRDRow]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtRestday.Rows[iRDRow]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                    }
                    else
                    {
                        dtRestday.Rows[iRDRow]["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtRestday.Rows[iRDRow]["RATE"].ToString().Trim()));
                        dtRestday.Rows[iRDRow]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Convert.ToDouble(dtRestday.Rows[iRDRow]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
                    }
                }
                // Copy of the reformatted restday table; the restday rows are not bound to a grid
                // here.
                Session["tblRD"] = dtRestday.Copy();
            }
            else
            {
                Session["tblRD"] = null;
            }
            // These totals are computed only after the four tables are reformatted and stored in
            // Session.
            txtTotalNPLABS.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", GetTotalNPL()));
            txtTotalOT1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", GetTotalOT()));
            txtRestdayTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", GetTotalRD()));
            txtShiftTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", GetTotalShift()));
            txtTotalRestday1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, txtRestdayTotal.Text);
            txtTotalShift1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, txtShiftTotal.Text);

            // Gross, CPF and nett wage always come from the arguments, whatever the currency mode.
            txtGrossWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dGrossWage));
            txtCPFWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dCPFWage));
            txtNettWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dNettWage));
            #region DYNAMIC
            // Under MULTI the FWL, SDF, CPF and total boxes show the dF_ fields and ignore the
            // matching arguments; the MSO, voluntary CPF and JKN boxes are not touched by this
            // overload.
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                txtFWL2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dF_FWL));
                txtSDF2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dF_SDF));
                txtCPFEmployee2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dF_CPFEE));
                txtCPFEmployer2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dF_CPFER));
                txtTotalAllowance.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dF_TOTALALW));
                txtTotalDeduction.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dF_TOTALDED));
            }
            #endregion
            #region TPL
            else
            {
                // Outside MULTI the caller's figures are shown directly.
                txtFWL2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dFWL));
                txtSDF2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dSDF));
                txtCPFEmployee2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dCPFEmployee));
                txtCPFEmployer2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dCPFEmployer));
                txtTotalAllowance.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dTotalAllowance));
                txtTotalDeduction.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE, string.Format("{0:n2}", dTotalDeduction));
            }
            #endregion


            // The three-argument GetHideWageChars returns a flag; a grid is bound only when its
            // table has rows and the flag is false, so otherwise the grid keeps its previous
            // binding.
            if (dtOvertime != null && dtOvertime.Rows.Count > 0 && !(RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE)))
            {
                gridviewovertime.DataSource = dtOvertime;
                gridviewovertime.DataBind();
            }
            // The NPL grid follows the same rule as the overtime grid; the shift and restday
            // tables are not bound to a grid in this method.
            if (dtNPLAbsent != null && dtNPLAbsent.Rows.Count > 0 && !(RunObj.GetHideWageChars(HIDEWAGE, dtHideEmployees, EMPCODE)))
            {
                gridviewnpl.DataSource = dtNPLAbsent;
                gridviewnpl.DataBind();
            }

            //Get value CPFSal
            txtcpfEr.Text = txtCPFEmployer2.Text;
            txtcpfEe.Text = txtCPFEmployee2.Text;
            // RunObj is released here, so the next parameterless RefreshDisplay call creates a new
            // adapter.
            RunObj = null;
            #endregion
        }
    }
}
