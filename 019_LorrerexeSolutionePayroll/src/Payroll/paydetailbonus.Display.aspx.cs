/*
 * Fills the bonus pay-detail page's wage boxes and detail grids for one employee, period and
 * cycle. The parameterless RefreshDisplay reads one summary row from GetAllWages, keeps the
 * F_-prefixed figures in fields and the net wage in session, and fills the wage boxes only while
 * the bRowEditing session flag is unset or false. The second RefreshDisplay takes figures and
 * detail tables from its caller, rewrites each rate and amount as formatted text by country and
 * decimal setting, copies the tables into session, and binds the overtime and no-pay grids.
 * Displayed amounts pass through RunObj.GetHideWageChars, which gets HIDEWAGE, the hidden-wage
 * session table and EMPCODE with each value. GetJPEmployer and GetNettWage each read one stored
 * transaction amount inside their own connection.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Adapter;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        #region "Variables"

        /// <summary>
        /// Compared with "INDONESIA" by the second RefreshDisplay to choose whole-number rounding;
        /// the first overload checks EPayrollSession.Country instead.
        /// </summary>
        string  _sCountry;
        /// <summary>
        /// Connection and transaction handed to _P_HTRX, used between NewConnection and
        /// EndConnection.
        /// </summary>
        System.Data.IDbConnection CONNECTIONS;
        System.Data.IDbTransaction TRANSACTIONS;
        /// <summary>
        /// Passed to GetHideWageChars with the session table and EMPCODE for every value put on
        /// screen.
        /// </summary>
        string HIDEWAGE;
        string EMPCODE;
        /// <summary>
        /// PERIOD, CYCLE, EMPCODE and TRIALMODE together form the key under which _P_HTRX looks up
        /// a transaction code.
        /// </summary>
        string PERIOD;
        string CYCLE;
        char TRIALMODE ;
        #endregion

        #region "Methods"
        /// <summary>
        /// Returns AMT_ER of the "JMP" transaction for the current key, or 0 when no record loads;
        /// the connection is opened before the adapter is built and ended after the read, so the
        /// adapter is used only inside this call.
        /// </summary>
        protected double GetJPEmployer()
        {
            double dJP = 0;

            NewConnection(false);
            _P_HTRX HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "JMP", TRIALMODE))
            {
                dJP = HTRX.AMT_ER;
            }

            EndConnection();
            return dJP;
        }

        /// <summary>
        /// Returns AMT_EE of the "NETT_WAGE" transaction for the current key, or 0 when no record
        /// loads, within its own connection just as GetJPEmployer does.
        /// </summary>
        protected double GetNettWage()
        {
            double dNett = 0;

            NewConnection(false);
            _P_HTRX HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            if (HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "NETT_WAGE", TRIALMODE))
            {
                dNett = HTRX.AMT_EE;
            }
            HTRX = null;

            EndConnection();
            return dNett;
        }
        #endregion

        #region "Display"
        protected void RefreshDisplay()
        {
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];

            // Reuses an adapter that is still set and creates one only when it is null, which is
            // how the second overload leaves it when it finishes.
            RunObj = RunObj == null ? new PayrollRunAdapter() : RunObj;
            lblMessages.Text = "";

            // Only row 0 is read, so the summary must hold at least one row, and each cast below
            // needs the column to hold a boxed double; DBNull or another numeric type makes the
            // cast throw.
            DataTable g_dtSummary = GetAllWages();

            double dTotalAllowance = (double)g_dtSummary.Rows[0]["TOTALALLOWANCE"];
            double dTotalDeduction = (double)g_dtSummary.Rows[0]["TOTALDEDUCTION"];
            double dCPFEmployee = (double)g_dtSummary.Rows[0]["CPFEMPLOYEE"];
            double dCPFEmployer = (double)g_dtSummary.Rows[0]["CPFEMPLOYER"];
            double dFWL = (double)g_dtSummary.Rows[0]["FWL"];
            double dSDF = (double)g_dtSummary.Rows[0]["SDF"];
            double dGrossWage = (double)g_dtSummary.Rows[0]["GROSSWAGE"];
            double dCPFWage = (double)g_dtSummary.Rows[0]["CPFWAGE"];
            double dNettWage = (double)g_dtSummary.Rows[0]["NETTWAGE"];
            double dMSO = (double)g_dtSummary.Rows[0]["MSO"];
            double dF_MSO = (double)g_dtSummary.Rows[0]["F_MSO"];

            double dJKNEE = 0d; double dJKNER = 0d;
            double dJPEE = 0d; double dJPER = 0d;
            double dCVCPFWage = (double)g_dtSummary.Rows[0]["CV_CPFWAGE"];
            // The JKN and pension columns are read only for Indonesia; elsewhere these four values
            // stay 0 and are never shown.
            if (EPayrollSession.Country == "INDONESIA")
            {
                dJKNEE = (double)g_dtSummary.Rows[0]["JKN_EE"];
                dJKNER = (double)g_dtSummary.Rows[0]["JKN_ER"];
                dJPEE = (double)g_dtSummary.Rows[0]["JPEE"];
                dJPER = (double)g_dtSummary.Rows[0]["JPER"];
            }

            // These fields outlive this call: in MULTI mode the second overload shows them instead
            // of its own parameters.
            dF_CPFEE = (double)g_dtSummary.Rows[0]["F_CPFEE"];
            dF_CPFER = (double)g_dtSummary.Rows[0]["F_CPFER"];
            dF_FWL = (double)g_dtSummary.Rows[0]["F_FWL"];
            dF_SDF = (double)g_dtSummary.Rows[0]["F_SDF"];
            dF_TOTALALW = (double)g_dtSummary.Rows[0]["F_TOTALALW"];
            dF_TOTALDED = (double)g_dtSummary.Rows[0]["F_TOTALDED"];
            Session["NETT_WAGE"] = dNettWage;
            g_dtSummary = null;

            txtTotalNPLABS.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", GetTotalNPL()));
            txtTotalOT1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", GetTotalOT()));
            txtRestdayTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", GetTotalRD()));
            txtShiftTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", GetTotalShift()));
            // The rest-day and shift copies are built from the already formatted, possibly masked,
            // total text rather than from the numbers.
            txtTotalRestday1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, txtRestdayTotal.Text);
            txtTotalShift1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, txtShiftTotal.Text);

            if (Session["bRowEditing"] == null || (bool)Session["bRowEditing"] == false)
            {
                txtGrossWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dGrossWage));
                txtCPFWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dCPFWage));
                txtNettWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dNettWage));

                // MULTI mode shows the F_-prefixed figures; any other value shows the plain ones.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    txtFWL2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dF_FWL));
                    txtMSO2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dF_MSO));
                    txtSDF2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dF_SDF));
                    txtCPFEmployee2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dF_CPFEE));
                    txtCPFEmployer2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dF_CPFER));
                    txtTotalAllowance.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dF_TOTALALW));
                    txtTotalDeduction.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dF_TOTALDED));
                }
                else
                {
                    txtFWL2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dFWL));
                    txtMSO2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dMSO));
                    txtSDF2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dSDF));
                    txtCPFEmployee2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dCPFEmployee));
                    txtCPFEmployer2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dCPFEmployer));
                    txtTotalAllowance.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dTotalAllowance));
                    txtTotalDeduction.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dTotalDeduction));
                    // JKN and pension boxes are filled only in the non-MULTI branch, so a MULTI
                    // Indonesia setup leaves them untouched.
                    if (EPayrollSession.Country == "INDONESIA")
                    {
                        txtJknEmployee.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dJKNEE));
                        txtJknEmployer.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dJKNER));
                        txtPensionEe.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dJPEE));
                        txtPensionEr.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dJPER));
                    }
                }
                Session["bRowEditing"] = true;
            }
        }
        /// <summary>
        /// Unlike the first overload, this one ignores bRowEditing and always overwrites the wage
        /// boxes, and it rewrites the RATE, AMT_EE and FREQUENCY cells of the passed tables in
        /// place.
        /// </summary>
        protected void RefreshDisplay(double dTotalAllowance, double dTotalDeduction, double dCPFEmployee, double dCPFEmployer
                , double dFWL, double dSDF, double dGrossWage, double dCPFWage, double dNettWage
                , DataTable dtOvertime, DataTable dtNPLAbsent, DataTable dtShift, DataTable dtRestday, DataTable dtAllowance, ref DataTable dtAllowanceOrig)
        {
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
            // A fresh adapter is created each call; the database is open only around the two
            // decimal-place lookups.
            RunObj = new PayrollRunAdapter();
            RunObj.OpenDB();
            // Both settings are trimmed because they are compared with the exact string "6" below;
            // any other value takes the two-place branch.
            string sDecimal = RunObj.GetDecimalPlaces(EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country).Trim();
            string sDecimalOT = RunObj.GetDecimalPlacesOT(EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country).Trim();
            RunObj.CloseDB();

            Session["NETT_WAGE"] = dNettWage;
            DataRow[] dr;
            Library library;

            if (dtNPLAbsent != null)
            {
                // Each row's RATE and AMT_EE are read back as text, converted to double, rounded
                // by one of three rules and written back as formatted text, so the cells hold
                // strings after this loop.
                for (int a = 0; a < dtNPLAbsent.Rows.Count; a++)
                {
                    if (_sCountry == "INDONESIA")
                    {
                        // Indonesia rounds the amount to a whole number away from zero: AMT_EE
                        // 1234.5 becomes 1235 and is written as "1,235.00", the n2 format adding
                        // the group separator.
                        dtNPLAbsent.Rows[a]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtNPLAbsent.Rows[a]["RATE"].ToString().Trim()));
                        dtNPLAbsent.Rows[a]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtNPLAbsent.Rows[a]["AMT_EE"].ToString().Trim()), 0, MidpointRounding.AwayFromZero));
                    }
                    else if (sDecimal == "6")
                    {
                        // With six-place settings the rate keeps six decimals and the amount is
                        // rounded twice: 10.1249 becomes 10.125 at three places away from zero,
                        // then 10.12 at two places to even.
                        dtNPLAbsent.Rows[a]["RATE"] = String.Format("{0:n6}", Convert.ToDouble(dtNPLAbsent.Rows[a]["RATE"].ToString().Trim()));
                        dtNPLAbsent.Rows[a]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtNPLAbsent.Rows[a]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                    }
                    else
                    {
                        dtNPLAbsent.Rows[a]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtNPLAbsent.Rows[a]["RATE"].ToString().Trim()));
                        // The default rounds to two places to even, so 0.125 becomes 0.12, not
                        // 0.13.
                        dtNPLAbsent.Rows[a]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtNPLAbsent.Rows[a]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
                    }
                }
                // A copy is stored, so later edits to the table bound to the grid do not change
                // the session copy; a null table clears any earlier copy.
                Session["tblNPL"] = dtNPLAbsent.Copy();
            }
            else
            {
                Session["tblNPL"] = null;
            }

            library = new Library();
            if (dtAllowanceOrig != null)
            {
                for (int a = 0; a < dtAllowanceOrig.Rows.Count; a++)
                {
                    // Rows with an empty or null PAYCODE are skipped, which also keeps
                    // Substring(0, 1) from running on an empty string.
                    if (dtAllowanceOrig.Rows[a]["PAYCODE"] != null &&
                       !String.IsNullOrEmpty(dtAllowanceOrig.Rows[a]["PAYCODE"].ToString()))
                    {
                        // Only pay codes beginning with & or % are recomputed; all other rows keep
                        // their stored FREQUENCY and AMT_EE.
                        if (dtAllowanceOrig.Rows[a]["PAYCODE"].ToString().Substring(0, 1) == "&"
                         || dtAllowanceOrig.Rows[a]["PAYCODE"].ToString().Substring(0, 1) == "%")
                        {
                            // Finds the dtAllowance row with the same PAYCODE and NO, with NO
                            // inserted unquoted as a number; dtAllowance must be non-null whenever
                            // such a code exists, and only the first match is used.
                            dr = dtAllowance.Select("PAYCODE='" + dtAllowanceOrig.Rows[a]["PAYCODE"].ToString() + "' AND NO=" + dtAllowanceOrig.Rows[a]["NO"].ToString());
                            // The rate is HOURLYRATE when HOURLY is "T" and DAILYRATE otherwise;
                            // with no matching row it is 0.
                            double dRATE = (dr != null && dr.GetUpperBound(0) >= 0) ?
                                (dr[0]["HOURLY"] != null && dr[0]["HOURLY"].ToString() == "T" ?
                                Convert.ToDouble(dr[0]["HOURLYRATE"].ToString()) : Convert.ToDouble(dr[0]["DAILYRATE"].ToString())) : 0.0d;

                            // A missing or empty FREQUENCY counts as 0, so the amount becomes
                            // 0.00.
                            double dFREQ = (dr != null && dr.GetUpperBound(0) >= 0 && dr[0]["FREQUENCY"] != null && !String.IsNullOrEmpty(dr[0]["FREQUENCY"].ToString())) ? Convert.ToDouble(dr[0]["FREQUENCY"].ToString()) : 0.0d;
                            dtAllowanceOrig.Rows[a]["FREQUENCY"] = String.Format("{0:n2}", dFREQ);
                            // Amount is rate times frequency rounded to two places: an hourly rate
                            // of 12.5 at frequency 3 gives "37.50". The ref table is never
                            // replaced, only its rows are changed.
                            dtAllowanceOrig.Rows[a]["AMT_EE"] = String.Format("{0:n2}", library.FltRound((dRATE * dFREQ), 2));
                        }
                    }
                }
            }
            // Overtime follows the same three rounding rules as the no-pay rows but checks
            // sDecimalOT instead of sDecimal.
            if (dtOvertime != null)
            {
                for (int a = 0; a < dtOvertime.Rows.Count; a++)
                {
                    if (_sCountry == "INDONESIA")
                    {
                        dtOvertime.Rows[a]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtOvertime.Rows[a]["RATE"].ToString().Trim()));
                        dtOvertime.Rows[a]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtOvertime.Rows[a]["AMT_EE"].ToString().Trim()), 0, MidpointRounding.AwayFromZero));
                    }
                    else if (sDecimalOT == "6")
                    {
                        dtOvertime.Rows[a]["RATE"] = String.Format("{0:n6}", Convert.ToDouble(dtOvertime.Rows[a]["RATE"].ToString().Trim()));
                        dtOvertime.Rows[a]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtOvertime.Rows[a]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                    }
                    else
                    {
                        dtOvertime.Rows[a]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtOvertime.Rows[a]["RATE"].ToString().Trim()));
                        dtOvertime.Rows[a]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtOvertime.Rows[a]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
                    }
                }
                Session["tblOT"] = dtOvertime.Copy();
            }
            else
            {
                Session["tblOT"] = null;
            }
            // Shift rows use the same rules and the general sDecimal setting.
            if (dtShift != null)
            {
                for (int a = 0; a < dtShift.Rows.Count; a++)
                {
                    if (_sCountry == "INDONESIA")
                    {
                        dtShift.Rows[a]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtShift.Rows[a]["RATE"].ToString().Trim()));
                        dtShift.Rows[a]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtShift.Rows[a]["AMT_EE"].ToString().Trim()), 0, MidpointRounding.AwayFromZero));
                    }
                    else if (sDecimal == "6")
                    {
                        dtShift.Rows[a]["RATE"] = String.Format("{0:n6}", Convert.ToDouble(dtShift.Rows[a]["RATE"].ToString().Trim()));
                        dtShift.Rows[a]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtShift.Rows[a]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                    }
                    else
                    {
                        dtShift.Rows[a]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtShift.Rows[a]["RATE"].ToString().Trim()));
                        dtShift.Rows[a]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtShift.Rows[a]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
                    }
                }
                Session["tblShift"] = dtShift.Copy();
            }
            else
            {
                Session["tblShift"] = null;
            }

            // Rest-day rows use the same rules and sDecimal, and their copy goes to
            // Session["tblRD"].
            if (dtRestday != null)
            {
                for (int a = 0; a < dtRestday.Rows.Count; a++)
                {
                    if (_sCountry == "INDONESIA")
                    {
                        dtRestday.Rows[a]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtRestday.Rows[a]["RATE"].ToString().Trim()));
                        dtRestday.Rows[a]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtRestday.Rows[a]["AMT_EE"].ToString().Trim()), 0, MidpointRounding.AwayFromZero));
                    }
                    else if (sDecimal == "6")
                    {
                        dtRestday.Rows[a]["RATE"] = String.Format("{0:n6}", Convert.ToDouble(dtRestday.Rows[a]["RATE"].ToString().Trim()));
                        dtRestday.Rows[a]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtRestday.Rows[a]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                    }
                    else
                    {
                        dtRestday.Rows[a]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtRestday.Rows[a]["RATE"].ToString().Trim()));
                        dtRestday.Rows[a]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtRestday.Rows[a]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
                    }
                }
                Session["tblRD"] = dtRestday.Copy();
            }
            else
            {
                Session["tblRD"] = null;
            }


            // Totals are computed after all four session tables have been replaced.
            txtTotalNPLABS.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", GetTotalNPL()));
            txtTotalOT1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", GetTotalOT()));
            txtRestdayTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", GetTotalRD()));
            txtShiftTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", GetTotalShift()));
            txtTotalRestday1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, txtRestdayTotal.Text);
            txtTotalShift1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, txtShiftTotal.Text);
            txtGrossWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dGrossWage));
            txtCPFWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dCPFWage));
            txtNettWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dNettWage));

            // In MULTI mode the F_-prefixed fields are shown and the dFWL, dSDF, CPF and total
            // parameters are not used. Neither branch here sets txtMSO2 or the JKN and pension
            // boxes.
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                txtFWL2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dF_FWL));
                txtSDF2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dF_SDF));
                txtCPFEmployee2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dF_CPFEE));
                txtCPFEmployer2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dF_CPFER));
                txtTotalAllowance.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dF_TOTALALW));
                txtTotalDeduction.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dF_TOTALDED));
            }
            else
            {
                txtFWL2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dFWL));
                txtSDF2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dSDF));
                txtCPFEmployee2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dCPFEmployee));
                txtCPFEmployer2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dCPFEmployer));
                txtTotalAllowance.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dTotalAllowance));
                txtTotalDeduction.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, String.Format("{0:n2}", dTotalDeduction));
            }

            // The overtime grid is bound only when there are rows and the three-argument
            // GetHideWageChars returns false; otherwise the grid keeps whatever it last showed.
            // Shift, rest-day and allowance tables are not bound here.
            if (dtOvertime != null && dtOvertime.Rows.Count > 0 && !RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {
                gridviewovertime.DataSource = dtOvertime;
                gridviewovertime.DataBind();
            }

            if (dtNPLAbsent != null && dtNPLAbsent.Rows.Count > 0 && !RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {
                gridviewnpl.DataSource = dtNPLAbsent;
                gridviewnpl.DataBind();
            }

            // Cleared so the next parameterless RefreshDisplay creates its own adapter.
            RunObj = null;
        }
        #endregion
    }
}
