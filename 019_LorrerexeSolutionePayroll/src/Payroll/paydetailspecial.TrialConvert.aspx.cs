/*
 * Recalculates one employee's payroll for the current period and cycle, then refreshes the page's
 * totals, grids and session tables from the result. A button handler first checks that a
 * restricted user is not editing their own record. It then configures a payroll engine from
 * session settings, converts trial bonus data, clears trial transactions and runs the calculation.
 * It then closes the engine's connection, reloads the page data and calls the display routine with
 * zero totals and no tables. The display routine rounds and formats the rate and amount columns of
 * the NPL, overtime, shift and rest-day tables, stores copies in session and writes masked totals
 * into the text boxes. Two further routines run the same cycle dispatch with a Singapore engine
 * and an Indonesia engine. A selection handler copies a chosen code into the active allowance grid
 * row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollScript.Core;


namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailspecial : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        #region Functions
        /// <summary>
        /// Formats the four detail tables in place and fills the summary text boxes. Each value
        /// shown passes through GetHideWageChars, so hidden-wage employees see masked text. A null
        /// table clears its session key, and any non-null table is stored as a copy after
        /// formatting. When sMultiCurrency is "MULTI", the FWL, SDF, CPF, allowance and deduction
        /// boxes show the class's dF_ fields rather than the matching parameters.
        /// </summary>
        protected void RefreshDisplay(
                double dTotalAllowance,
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
                DataTable dtAllowance)
        {
            // Read from session with a cast, so any value that is not a DataTable throws here; a
            // missing key gives null.
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];

            RunObj = new PayrollRunAdapter();
            RunObj.OpenDB();
            // The decimal-place settings are looked up by employee code and the country from the
            // session token. Only the exact string "6" selects six-place rates, and any other
            // value gives two places.
            string sDecimalPlaces = RunObj.GetDecimalPlaces(EMPCODE, ((EPayrollToken)(Session["EPayrollToken"])).Country).Trim();
            string sDecimalPlacesOT = RunObj.GetDecimalPlacesOT(EMPCODE, ((EPayrollToken)(Session["EPayrollToken"])).Country).Trim();

            RunObj.CloseDB();
            // The nett wage is stored in session as passed, with no rounding.
            Session["NETT_WAGE"] = dNettWage;

            #region "NPL RATE"
            if (dtNPLAbsent != null)
            {
                for (int i = 0; i < dtNPLAbsent.Rows.Count; i++)
                {
                    if (sDecimalPlaces == "6")
                    {
                        // In six-place mode a rate of 12.5 is written as "12.500000". The amount
                        // is rounded twice: first to 3 places away from zero, then to 2 places to
                        // even. For example, 0.1251 becomes 0.125 and then 0.12, whereas a single
                        // 2-place rounding would give 0.13.
                        dtNPLAbsent.Rows[i]["RATE"] = string.Format("{0:n6}", Convert.ToDouble(dtNPLAbsent.Rows[i]["RATE"].ToString().Trim()));
                        dtNPLAbsent.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtNPLAbsent.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                    }
                    else
                    {
                        // In two-place mode, rate and amount are both shown to 2 places, and the
                        // amount uses banker's rounding.
                        dtNPLAbsent.Rows[i]["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtNPLAbsent.Rows[i]["RATE"].ToString().Trim()));
                        dtNPLAbsent.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Convert.ToDouble(dtNPLAbsent.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
                    }
                }

                // The copy is taken after formatting, so the session table holds the display
                // strings, not the raw figures.
                Session["tblNPL"] = dtNPLAbsent.Copy();
            }

            #endregion

            else
            {
                Session["tblNPL"] = null;
            }

            #region "OT RATE"
            if (dtOvertime != null)
            {
                for (int i = 0; i < dtOvertime.Rows.Count; i++)
                {
                    if (sDecimalPlacesOT == "6")
                    {
                        // Overtime is the only table governed by the separate OT decimal-place
                        // setting. NPL, shift and rest day use the general one.
                        dtOvertime.Rows[i]["RATE"] = string.Format("{0:n6}", Convert.ToDouble(dtOvertime.Rows[i]["RATE"].ToString().Trim()));
                        dtOvertime.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtOvertime.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                    }
                    else
                    {
                        dtOvertime.Rows[i]["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtOvertime.Rows[i]["RATE"].ToString().Trim()));
                        dtOvertime.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Convert.ToDouble(dtOvertime.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
                    }
                }

                // Storing a copy means later edits to the bound grid table do not change the
                // session table.
                Session["tblOT"] = dtOvertime.Copy();
            }
            #endregion
            else
            {
                Session["tblOT"] = null;
            }

            #region "SHIFT RATE"
            if (dtShift != null)
            {
                for (int i = 0; i < dtShift.Rows.Count; i++)
                {
                    if (sDecimalPlaces == "6")
                    {
                        dtShift.Rows[i]["RATE"] = string.Format("{0:n6}", Convert.ToDouble(dtShift.Rows[i]["RATE"].ToString().Trim()));
                        dtShift.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtShift.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                    }
                    else
                    {
                        dtShift.Rows[i]["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtShift.Rows[i]["RATE"].ToString().Trim()));
                        dtShift.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Convert.ToDouble(dtShift.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
                    }
                }

                Session["tblShift"] = dtShift.Copy();
            }

            #endregion

            #region "RD RATE"

            else
            {
                Session["tblShift"] = null;
            }

            // Rest-day rows follow the general setting, but the six-place branch is skipped when
            // Customize_Company is "TPL". That company always gets two-place rates here.
            if (dtRestday != null)
            {
                for (int i = 0; i < dtRestday.Rows.Count; i++)
                {
                    if (sDecimalPlaces == "6" && EPayrollSession.Customize_Company != "TPL")
                    {
                        dtRestday.Rows[i]["RATE"] = string.Format("{0:n6}", Convert.ToDouble(dtRestday.Rows[i]["RATE"].ToString().Trim()));
                        dtRestday.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Math.Round(Convert.ToDouble(dtRestday.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven));
                    }
                    else
                    {
                        dtRestday.Rows[i]["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtRestday.Rows[i]["RATE"].ToString().Trim()));
                        dtRestday.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Convert.ToDouble(dtRestday.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven));
                    }
                }

                Session["tblRD"] = dtRestday.Copy();
            }
            #endregion
            else
            {
                Session["tblRD"] = null;
            }
            #region "NPL & OT"
            // Each total is formatted with "n2", which adds group separators, before masking. For
            // example, 1234.5 becomes "1,234.50" in cultures that use a comma separator.
            txtTotalNPLABS.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                                 GetTotalNPL()));
            txtTotalOT1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                              GetTotalOT()));
            #endregion

            #region "REST DAY AND SHIFT"
            txtRestdayTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                       GetTotalRD()));
            txtShiftTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                      GetTotalShift()));
            // The second pair of rest-day and shift boxes takes the already-masked text from the
            // first pair and passes it through the masking call once more.
            txtTotalRestday1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, txtRestdayTotal.Text);
            txtTotalShift1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, txtShiftTotal.Text);
            #endregion

            #region "WAGES"
            txtGrossWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
              dGrossWage));
            txtCPFWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                              dCPFWage));
            txtNettWage.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
              dNettWage));
            #endregion

            #region "FGN"
            // Only the exact value "MULTI" selects the multi-currency fields; any other value,
            // including null, uses the parameters.
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                txtFWL2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                        dF_FWL));
                txtSDF2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                       dF_SDF));
                txtCPFEmployee2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                        dF_CPFEE));
                txtCPFEmployer2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                      dF_CPFER));
                txtTotalAllowance.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                     dF_TOTALALW));
                txtTotalDeduction.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                    dF_TOTALDED));
            }
            #endregion

            #region "DOMESTIC"
            else
            {
                txtFWL2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                       dFWL));
                txtSDF2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                       dSDF));
                txtCPFEmployee2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                        dCPFEmployee));
                txtCPFEmployer2.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                     dCPFEmployer));
                txtTotalAllowance.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                     dTotalAllowance));
                txtTotalDeduction.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}",
                       dTotalDeduction));
            }
            #endregion

            #region "GRDIVIEW NPL AND OT"
            // A grid is rebound only when its table has rows and the boolean overload reports that
            // wages are not hidden. Otherwise no DataBind happens and the grid keeps whatever it
            // last showed.
            if (dtOvertime != null && dtOvertime.Rows.Count > 0)
            {
                if (!RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
                {
                    gridviewovertime.DataSource = dtOvertime;
                    gridviewovertime.DataBind();
                }
            }

            if (dtNPLAbsent != null && dtNPLAbsent.Rows.Count > 0)
            {
                if (!RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
                {
                    gridviewnpl.DataSource = dtNPLAbsent;
                    gridviewnpl.DataBind();
                }
            }
            #endregion

            RunObj = null;
        }

        /// <summary>
        /// Requires a selected row in the active allowance grid; with SelectedIndex at -1, the Rows
        /// lookup throws. The allowance grid is gridviewallow in multi-currency mode and
        /// gridviewallowsingle otherwise. Cells 2 and 4 of the chosen code row are copied into
        /// cells 1 and 2 of the allowance row, and the code value goes into its txtCode box.
        /// </summary>
        protected void gvCodes_SelectedIndexChanged(object sender, EventArgs e)
        {
            System.Web.UI.WebControls.GridView gvCodes = (System.Web.UI.WebControls.GridView)sender;
            System.Web.UI.WebControls.GridView gridview = null;

            string sCode = gvCodes.SelectedValue.ToString();

            if (_bMultiCur)
                gridview = gridviewallow;
            else
                gridview = gridviewallowsingle;

            TextBox txtCode = (TextBox)gridview.Rows[gridview.SelectedIndex].FindControl("txtCode");
            gridview.Rows[gridview.SelectedIndex].Cells[1].Text = gvCodes.Rows[gvCodes.SelectedIndex].Cells[2].Text;
            gridview.Rows[gridview.SelectedIndex].Cells[2].Text = gvCodes.Rows[gvCodes.SelectedIndex].Cells[4].Text;
            txtCode.Text = sCode;

            // Clears the code list's selection once its values have been copied.
            gvCodes.SelectedIndex = -1;
        }

        /// <summary>
        /// Reruns payroll for the single employee in EMPCODE, then reloads the page. Returns at
        /// once, with nothing changed, when RestrictedUser denies access.
        /// </summary>
        protected void btnTrialConvert_Click(object sender, EventArgs e)
        {

            if (!RestrictedUser()) return;

            DataTable tblAllowance = (DataTable)Session["tblAllowance"];
            // The engine opens its own connections from the database, user and server values.
            // These are closed through CONNECTIONS once processing ends.
            PAYROLL_MAIN payrollmain = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            payrollmain.ISENCRYPT = EPayrollSession.IsEncrypt;
            payrollmain.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            payrollmain.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            payrollmain.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            payrollmain.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            payrollmain.RELOADBASIC = false;

            payrollmain.RECALC = false;
            payrollmain.IS_PROCESS = false;

            // CTYPE starts as "CASUAL" when the casual labour system flag is "1", otherwise as "".
            // It keeps that value only for cycles other than "B" and "S", which overwrite it
            // below.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                payrollmain.CTYPE = "CASUAL";
            }
            else
            {
                payrollmain.CTYPE = "";
            }

            payrollmain.TRIAL_RUN = false;
            payrollmain.BATCH_GROUP = txtBatch.Text;

            // The country comes from the session token when the token exists and its Country is
            // neither empty nor null; otherwise it falls back to "SINGAPORE".
            if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country != "" && ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country != null)
            {
                payrollmain.COUNTRY = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country;
            }
            else
            {
                payrollmain.COUNTRY = "SINGAPORE";
            }

            #region "SOLREVEL"
            payrollmain.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            payrollmain.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            payrollmain.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            #endregion

            #region "Convert bonus to normal payment"
            // Bonus conversion and clearing of the employee's trial transactions for this period
            // and cycle both happen before the cycle dispatch.
            payrollmain.ConvertTrialBonus(EMPCODE);
            #endregion

            payrollmain.Clear_AllTrxTrial(EMPCODE, PERIOD, CYCLE);

            // TRIALMODE is set to 'F' just before the dispatch, so a "B" cycle here goes to the
            // BONUS branch. Cycle "B" calls ProcessBonus, "S" calls Process with CTYPE "SPECIAL",
            // and any other cycle calls Process with the casual-labour CTYPE.
            TRIALMODE = 'F';
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                payrollmain.CTYPE = "BONUSTRIAL";
                payrollmain.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                payrollmain.CTYPE = "BONUS";
                payrollmain.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                payrollmain.CTYPE = "SPECIAL";
                payrollmain.Process(EMPCODE);
            }
            else
            {
                payrollmain.Process(EMPCODE);
            }

            // When the engine sets SCRIPT_RUN after the first pass, the same dispatch runs a
            // second time for the employee.
            if (payrollmain.SCRIPT_RUN)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    payrollmain.CTYPE = "BONUSTRIAL";
                    payrollmain.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    payrollmain.CTYPE = "BONUS";
                    payrollmain.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    payrollmain.CTYPE = "SPECIAL";
                    payrollmain.Process(EMPCODE);
                }
                else
                {
                    payrollmain.Process(EMPCODE);
                }
            }

            payrollmain.CONNECTIONS.Close();

            // Refresh runs between NewConnection and EndConnection, so it has the page connection
            // open. The allowance grid is then emptied.
            InitializeGrid();
            NewConnection(false);
            Refresh();
            EndConnection();
            gridviewallow.DataSource = null;
            gridviewallow.DataBind();

            // Called with zero values and null tables, so every detail session table is set to
            // null and NETT_WAGE becomes 0. In domestic mode every summary box shows masked
            // "0.00"; in multi-currency mode the six foreign boxes show the dF_ fields.
            RefreshDisplay(0, 0, 0, 0, 0, 0, 0, 0, 0, null, null, null, null, null);

            payrollmain = null;
        }

        /// <summary>
        /// Runs the same cycle dispatch as the trial-convert handler with the Singapore engine and
        /// CTYPE starting at "". It does not convert bonuses, clear trial transactions or set the
        /// casual-labour and Solrevel options. TRIALMODE is left as it is, so a "B" cycle uses
        /// BONUSTRIAL when it is 'T'.
        /// </summary>
        protected void SingaporePayrollMain()
        {
            PAYROLL_MAIN payrollmain = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            payrollmain.RELOADBASIC = false;
            payrollmain.RECALC = false;
            payrollmain.CTYPE = "";
            payrollmain.TRIAL_RUN = false;
            payrollmain.ISENCRYPT = EPayrollSession.IsEncrypt;
            payrollmain.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            payrollmain.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            payrollmain.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            payrollmain.IS_PROCESS = false;
            payrollmain.BATCH_GROUP = txtBatch.Text;

            if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country != "" && ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country != null)
            {
                payrollmain.COUNTRY = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country;
            }
            else
            {
                payrollmain.COUNTRY = "SINGAPORE";
            }

            payrollmain.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;

            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                payrollmain.CTYPE = "BONUSTRIAL";
                payrollmain.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                payrollmain.CTYPE = "BONUS";
                payrollmain.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                payrollmain.CTYPE = "SPECIAL";
                payrollmain.Process(EMPCODE);
            }
            else
            {
                payrollmain.Process(EMPCODE);
            }

            // Unlike the trial-convert handler, the second pass here also needs SCRIPT_EMP_RUN to
            // be true.
            if (payrollmain.SCRIPT_RUN && SCRIPT_EMP_RUN)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    payrollmain.CTYPE = "BONUSTRIAL";
                    payrollmain.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    payrollmain.CTYPE = "BONUS";
                    payrollmain.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    payrollmain.CTYPE = "SPECIAL";
                    payrollmain.Process(EMPCODE);
                }
                else
                {
                    payrollmain.Process(EMPCODE);
                }

            }
            payrollmain.CONNECTIONS.Close();
            payrollmain = null;
        }

        /// <summary>
        /// Same flow as the Singapore routine but with the Indonesia engine. It sets the NPL
        /// hourly-rate option and does not set IsCurrencyPO or CUSTOMIZE_COMPANY. The country
        /// fallback is still "SINGAPORE".
        /// </summary>
        protected void IndonesiaPayrollMain()
        {
            INDO_MAIN payrollmain = new INDO_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            payrollmain.RELOADBASIC = false;
            payrollmain.RECALC = false;
            payrollmain.CTYPE = "";
            payrollmain.TRIAL_RUN = false;
            payrollmain.ISENCRYPT = EPayrollSession.IsEncrypt;
            payrollmain.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            payrollmain.BATCH_GROUP = txtBatch.Text;
            payrollmain.IS_PROCESS = false;
            payrollmain.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

            if (HttpContext.Current.Session["EPayrollToken"] != null && ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country != "" && ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country != null)
            {
                payrollmain.COUNTRY = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Country;
            }
            else
            {
                payrollmain.COUNTRY = "SINGAPORE";
            }

            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                payrollmain.CTYPE = "BONUSTRIAL";
                payrollmain.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                payrollmain.CTYPE = "BONUS";
                payrollmain.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                payrollmain.CTYPE = "SPECIAL";
                payrollmain.Process(EMPCODE);
            }
            else
            {
                payrollmain.Process(EMPCODE);
            }

            // A second pass runs only when both the engine's SCRIPT_RUN and SCRIPT_EMP_RUN are
            // true.
            if (payrollmain.SCRIPT_RUN && SCRIPT_EMP_RUN)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    payrollmain.CTYPE = "BONUSTRIAL";
                    payrollmain.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    payrollmain.CTYPE = "BONUS";
                    payrollmain.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    payrollmain.CTYPE = "SPECIAL";
                    payrollmain.Process(EMPCODE);
                }
                else
                {
                    payrollmain.Process(EMPCODE);
                }
            }

            payrollmain.CONNECTIONS.Close();
            payrollmain = null;
        }
        /// <summary>
        /// Returns true when the edit may proceed. It returns false, after showing a warning box,
        /// when sIsResUser is exactly "Y" and the trimmed profile employee number equals the
        /// trimmed EMPCODE. For example, profile " e001 " against EMPCODE "E001" is denied.
        /// </summary>
        protected bool RestrictedUser()
        {
            // Both sides are upper-cased, so the match ignores case.
            if (EPayrollSession.sIsResUser == "Y" && EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == EMPCODE.ToString().Trim().ToUpper())
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Modify Record is denied by access control.", false, null);
                return false;
            }
            return true;
        }
        #endregion

    }
}
