/*
 * Formats and shows one employee's payroll results on a page, lets a code picked from a lookup
 * grid fill a row of the allowance grid, and converts trial results by rerunning payroll.
 * RefreshDisplay rewrites the rate and amount cells of four detail tables as formatted strings,
 * using decimal-place settings from a PayrollRunAdapter. It then keeps copies of those tables in
 * session and fills the total boxes, passing each value through GetHideWageChars.
 * btnTrialConvert_Click configures a PAYROLL_MAIN from session settings, converts and clears the
 * employee's trial data, reprocesses by cycle and then rebuilds the grid and display.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using System.Web.Security;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage,ICallbackEventHandler
    {
        protected void RefreshDisplay(double dTotalAllowance, double dTotalDeduction, double dCPFEmployee, double dCPFEmployer,
            double dFWL, double dSDF, double dGrossWage, double dCPFWage, double dNettWage, DataTable dtOvertime, DataTable dtNPLAbsent,
            DataTable dtShift, DataTable dtRestday, DataTable dtAllowance)
        {
            // May be null if the session entry was never set; it is passed unchanged to every
            // GetHideWageChars call below.
            DataTable dtHideWageEmployeesNew = (DataTable)Session["dtHideWageEmployees"];
            RunObj = new PayrollRunAdapter();
            // The connection is opened only around the two decimal-place lookups, and the later
            // GetHideWageChars calls reuse the same adapter object after CloseDB.
            RunObj.OpenDB();
            // Only the trimmed value "6" selects six-decimal rates; any other value, including
            // empty, falls to the two-decimal branch.
            string sHideRateDecimal = RunObj.GetDecimalPlaces(EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country).Trim();
            string sHideRateDecimal_OT = RunObj.GetDecimalPlacesOT(EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country).Trim();
            RunObj.CloseDB();

            // Stored as the raw double, before any formatting or GetHideWageChars processing.
            Session["NETT_WAGE"] = dNettWage;

            if (dtNPLAbsent != null)
            {
                for (int i = 0; i < dtNPLAbsent.Rows.Count; i++)
                {
                    // The six-decimal branch rounds the amount twice. For 10.12549 it first rounds
                    // to 10.125 at three places (away from zero), then to 10.12 at two places (to
                    // even). The else branch rounds 10.12549 straight to 10.13, so the two
                    // settings can differ by a cent.
                    if (sHideRateDecimal == "6")
                    {
                        // The cells are overwritten in place with formatted strings, so the
                        // caller's table holds text afterwards and the column must accept string
                        // values.
                        dtNPLAbsent.Rows[i]["RATE"] = String.Format("{0:n6}", Convert.ToDouble(dtNPLAbsent.Rows[i]["RATE"].ToString().Trim()));
                        dtNPLAbsent.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtNPLAbsent.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                    }
                    else
                    {
                        dtNPLAbsent.Rows[i]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtNPLAbsent.Rows[i]["RATE"].ToString().Trim()));
                        dtNPLAbsent.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtNPLAbsent.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
                    }
                }
                // The session keeps a copy taken after formatting; these session entries are all
                // written before the totals further down are computed.
                Session["tblNPL"] = dtNPLAbsent.Copy();
            }
            else
            {
                // Clearing the entry stops a table from an earlier refresh from staying in session
                // when no table is given.
                Session["tblNPL"] = null;
            }

            if (dtOvertime != null)
            {
                for (int i = 0; i < dtOvertime.Rows.Count; i++)
                {
                    // Overtime follows its own decimal-place setting, read from
                    // GetDecimalPlacesOT, rather than the one the other three tables use.
                    if (sHideRateDecimal_OT == "6")
                    {
                        dtOvertime.Rows[i]["RATE"] = String.Format("{0:n6}", Convert.ToDouble(dtOvertime.Rows[i]["RATE"].ToString().Trim()));
                        dtOvertime.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtOvertime.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                    }
                    else
                    {
                        dtOvertime.Rows[i]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtOvertime.Rows[i]["RATE"].ToString().Trim()));
                        dtOvertime.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtOvertime.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
                    }
                }

                // As with the other tables, the session copy is made after formatting, so it holds
                // the string values.
                Session["tblOT"] = dtOvertime.Copy();
            }
            else
            {
                Session["tblOT"] = null;
            }

            if (dtShift != null)
            {
                for (int i = 0; i < dtShift.Rows.Count; i++)
                {
                    if (sHideRateDecimal == "6")
                    {
                        dtShift.Rows[i]["RATE"] = String.Format("{0:n6}", Convert.ToDouble(dtShift.Rows[i]["RATE"].ToString().Trim()));
                        dtShift.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtShift.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                    }
                    else
                    {
                        dtShift.Rows[i]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtShift.Rows[i]["RATE"].ToString().Trim()));
                        dtShift.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtShift.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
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
                for (int i = 0; i < dtRestday.Rows.Count; i++)
                {
                    if (sHideRateDecimal == "6")
                    {
                        dtRestday.Rows[i]["RATE"] = String.Format("{0:n6}", Convert.ToDouble(dtRestday.Rows[i]["RATE"].ToString().Trim()));
                        dtRestday.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtRestday.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                    }
                    else
                    {
                        dtRestday.Rows[i]["RATE"] = String.Format("{0:n2}", Convert.ToDouble(dtRestday.Rows[i]["RATE"].ToString().Trim()));
                        dtRestday.Rows[i]["AMT_EE"] = String.Format("{0:n2}", Math.Round(Convert.ToDouble(dtRestday.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
                    }
                }
                Session["tblRD"] = dtRestday.Copy();
            }
            else
            {
                Session["tblRD"] = null;
            }


            // Each total is formatted with two decimals and group separators, then handed to
            // GetHideWageChars with the wage-hiding inputs for this employee.
            txtTotalNPLABS.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE,
                String.Format("{0:n2}", GetTotalNPL()));
            txtTotalOT1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE,
                    String.Format("{0:n2}", GetTotalOT()));
            txtRestdayTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE,
                String.Format("{0:n2}", GetTotalRD()));
            txtShiftTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE,
                String.Format("{0:n2}", GetTotalShift()));

            // These take the text of boxes that were already passed through GetHideWageChars, so
            // the value goes through it a second time.
            txtTotalRestday1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, txtRestdayTotal.Text);
            txtTotalShift1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, txtShiftTotal.Text);



            txtGrossWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, String.Format("{0:n2}", dGrossWage));
            txtCPFWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, String.Format("{0:n2}", dCPFWage));
            txtNettWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, String.Format("{0:n2}", dNettWage));

            // In multi-currency mode the values come from the class's dF_ fields, so the matching
            // parameters (dFWL, dSDF, dCPFEmployee and the rest) are not used on that path.
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                txtFWL2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, String.Format("{0:n2}", dF_FWL));
                txtSDF2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, String.Format("{0:n2}", dF_SDF));
                txtCPFEmployee2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, String.Format("{0:n2}", dF_CPFEE));
                txtCPFEmployer2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, String.Format("{0:n2}", dF_CPFER));
                txtTotalAllowance.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, String.Format("{0:n2}", dF_TOTALALW));
                txtTotalDeduction.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, String.Format("{0:n2}", dF_TOTALDED));
            }
            else
            {
                txtFWL2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, String.Format("{0:n2}", dFWL));
                txtSDF2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, String.Format("{0:n2}", dSDF));
                txtCPFEmployee2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, String.Format("{0:n2}", dCPFEmployee));
                txtCPFEmployer2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, String.Format("{0:n2}", dCPFEmployer));
                txtTotalAllowance.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, String.Format("{0:n2}", dTotalAllowance));
                txtTotalDeduction.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE, String.Format("{0:n2}", dTotalDeduction));
            }

            // This overload returns a bool. A grid is bound only when its table has rows and that
            // check is false; otherwise this method leaves the grid without new data. Shift and
            // rest-day tables are never bound to a grid here.
            if (dtOvertime != null && dtOvertime.Rows.Count > 0 && !RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE))
            {
                gridviewovertime.DataSource = dtOvertime;
                gridviewovertime.DataBind();
            }

            if (dtNPLAbsent != null && dtNPLAbsent.Rows.Count > 0 && !RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployeesNew, EMPCODE))
            {
                gridviewnpl.DataSource = dtNPLAbsent;
                gridviewnpl.DataBind();
            }
            // The adapter reference is dropped so it is not reused on a later request.
            RunObj = null;
        }

        /// <summary>
        /// The sender is the lookup grid whose SelectedValue is the chosen code. The target is the
        /// allowance grid for the current currency mode, and it must already have a selected row,
        /// because its SelectedIndex is used directly as a row index.
        /// </summary>
        protected void gvCodes_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridView gv = (GridView)sender;
            GridView gv2 = null;
            string sSelectedCode = gv.SelectedValue.ToString();
            if (_bMultiCur)
            {
                gv2 = gridviewallow;
            }
            else
            {
                gv2 = gridviewallowsingle;
            }

            // txtCode is a template control in the target row, so it is found by ID rather than
            // read from a cell.
            TextBox tbCode = (TextBox)gv2.Rows[gv2.SelectedIndex].FindControl("txtCode");

            // Column mapping: lookup cell 2 goes to target cell 1, and lookup cell 4 goes to
            // target cell 2.
            gv2.Rows[gv2.SelectedIndex].Cells[1].Text = gv.Rows[gv.SelectedIndex].Cells[2].Text;
            gv2.Rows[gv2.SelectedIndex].Cells[2].Text = gv.Rows[gv.SelectedIndex].Cells[4].Text;
            tbCode.Text = sSelectedCode;

            // The lookup grid's selection is cleared after the copy, so it shows nothing selected
            // on the next render.
            gv.SelectedIndex = -1;
        }

        protected void btnTrialConvert_Click(object sender, System.EventArgs e)
        {
            // Processing stops here when RestrictedUser returns false.
            if (!RestrictedUser()) return;
            DataTable tblALW = (DataTable)Session["tblAllowance"];
            // The settings assigned below are read from session or from page state at the moment
            // of the click.
            PAYROLL_MAIN clsPayInfo = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            clsPayInfo.ISENCRYPT = EPayrollSession.IsEncrypt;
            clsPayInfo.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            clsPayInfo.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            clsPayInfo.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            clsPayInfo.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            // Reload, recalculation, processing and trial-run flags are all set to false for this
            // conversion pass.
            clsPayInfo.RELOADBASIC = false;
            clsPayInfo.RECALC = false;
            clsPayInfo.IS_PROCESS = false;
            // This CTYPE applies only to cycles other than "B" and "S"; those two cycles overwrite
            // it before processing.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                clsPayInfo.CTYPE = "CASUAL";
            }
            else
            {
                clsPayInfo.CTYPE = "";
            }
            clsPayInfo.TRIAL_RUN = false;
            clsPayInfo.BATCH_GROUP = txtBatch.Text;
            // The country falls back to "SINGAPORE" when the token is missing or its Country is
            // null or empty.
            if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country != null)
            {
                clsPayInfo.COUNTRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country;
            }
            else
            {
                clsPayInfo.COUNTRY = "SINGAPORE";
            }
            clsPayInfo.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            clsPayInfo.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            clsPayInfo.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;

            // Order matters here: the trial bonus is converted first, then the employee's trial
            // transactions for this period and cycle are cleared, and only after that is payroll
            // run again.
            clsPayInfo.ConvertTrialBonus(EMPCODE);
            clsPayInfo.Clear_AllTrxTrial(EMPCODE, PERIOD, CYCLE);
            // Since TRIALMODE is set to 'F' just before the test, the BONUSTRIAL branch is not
            // taken in this method, and cycle "B" runs with CTYPE "BONUS". The cycle is trimmed
            // first, so a padded value such as "B " still matches.
            TRIALMODE = 'F';
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                clsPayInfo.CTYPE = "BONUSTRIAL";
                clsPayInfo.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                clsPayInfo.CTYPE = "BONUS";
                clsPayInfo.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                clsPayInfo.CTYPE = "SPECIAL";
                clsPayInfo.Process(EMPCODE);
            }
            else
            {
                clsPayInfo.Process(EMPCODE);
            }

            // When processing sets SCRIPT_RUN, the same cycle dispatch runs once more, with the
            // same CTYPE choice.
            if (clsPayInfo.SCRIPT_RUN)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    clsPayInfo.CTYPE = "BONUSTRIAL";
                    clsPayInfo.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    clsPayInfo.CTYPE = "BONUS";
                    clsPayInfo.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    clsPayInfo.CTYPE = "SPECIAL";
                    clsPayInfo.Process(EMPCODE);
                }
                else
                {
                    clsPayInfo.Process(EMPCODE);
                }
            }

            // The PAYROLL_MAIN connection is closed before the page opens its own connection to
            // refresh.
            clsPayInfo.CONNECTIONS.Close();

            // The grid is reinitialised first, then Refresh runs between NewConnection and
            // EndConnection, so the display reflects the data just reprocessed.
            InitializeGrid();
            NewConnection(false);
            Refresh();
            EndConnection();
            clsPayInfo = null;
        }
    }
}
