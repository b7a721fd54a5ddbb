/*
 * Recalculates one employee's payroll (EMPCODE) for the current PERIOD and CYCLE, and recomputes
 * the amounts shown in the page's allowance grid. SingaporePayrollReCalculate and
 * IndonesiaPayrollReCalculate each configure a country-specific run object from session settings.
 * Each then dispatches on the cycle code, repeats that dispatch when the run reports SCRIPT_RUN,
 * and copies the run's result tables into the page's dtResults fields. RefreshRecalc walks the
 * rows of whichever allowance grid is active, reformats their text boxes and reprices them, using
 * the work-code table passed as dt. btnCancel_Click undoes pending grid edits by restoring rows
 * held in Session["tbldeletedallow"] and then redraws the page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Builds a PAYROLL_MAIN run in recalculation mode (RECALC true, RELOADBASIC false,
        /// TRIAL_RUN false) and runs it for EMPCODE only. Its results end up in dtResults,
        /// dtResults_OT and the other dtResults_* fields of the page.
        /// </summary>
        protected void SingaporePayrollReCalculate()
        {
            PAYROLL_MAIN RUN = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            RUN.ISENCRYPT = EPayrollSession.IsEncrypt;
            RUN.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            RUN.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            RUN.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            RUN.RELOADBASIC = false;
            RUN.RECALC = true;
            RUN.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            // The CTYPE chosen here only survives for cycles other than "B" and "S". Those
            // branches below overwrite it, so a casual-labour bonus run still uses BONUS or
            // BONUSTRIAL.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                RUN.CTYPE = "CASUAL";
            }
            else
            {
                RUN.CTYPE = "";
            }

            RUN.TRIAL_RUN = false;
            RUN.BATCH_GROUP = txtBatch.Text;

            // Takes the country from the session token, falling back to "SINGAPORE" when it is
            // null or empty.
            RUN.COUNTRY = (!String.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE");

            RUN.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            RUN.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;

            RUN.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;

            RUN.IS_PROCESS = false;
            // Dispatch on the trimmed cycle code. "B" goes to ProcessBonus with CTYPE BONUSTRIAL
            // when TRIALMODE is 'T', otherwise BONUS. "S" goes to Process with CTYPE SPECIAL. Any
            // other cycle calls Process with the CTYPE chosen above.
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                RUN.CTYPE = "BONUSTRIAL";
                RUN.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                RUN.CTYPE = "BONUS";
                RUN.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                RUN.CTYPE = "SPECIAL";
                RUN.Process(EMPCODE);
            }
            else
            {
                RUN.Process(EMPCODE);
            }
            // When the first pass leaves SCRIPT_RUN true, the same dispatch runs a second time on
            // the same object, so the tables read below come from that second pass.
            if (RUN.SCRIPT_RUN == true)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    RUN.CTYPE = "BONUSTRIAL";
                    RUN.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    RUN.CTYPE = "BONUS";
                    RUN.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    RUN.CTYPE = "SPECIAL";
                    RUN.Process(EMPCODE);
                }
                else
                {
                    RUN.Process(EMPCODE);
                }
            }
            // Connections are closed before the result tables are copied off the run object's
            // TEMP_RESULTS* properties, and the run reference is then dropped.
            RUN.CONNECTIONS.Close();
            dtResults = RUN.TEMP_RESULTS;
            dtResults_OT = RUN.TEMP_RESULTS_OT;
            dtResults_Allowance = RUN.TEMP_RESULTS_ALLOWANCE;
            dtResults_NPLABSENT = RUN.TEMP_RESULTS_NPLABSENT;
            dtResults_Shift = RUN.TEMP_RESULTS_SHIFT;
            dtResults_Restday = RUN.TEMP_RESULTS_RESTDAY;
            RUN = null;
        }

        /// <summary>
        /// Indonesian counterpart of the Singapore recalculation, using INDO_MAIN. It also passes
        /// UserID as LOGIN_USER and the NPL hourly-rate flag. CTYPE starts empty, so cycles other
        /// than "B" and "S" run with no type.
        /// </summary>
        protected void IndonesiaPayrollReCalculate()
        {
            INDO_MAIN RUN = new INDO_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            RUN.ISENCRYPT = EPayrollSession.IsEncrypt;
            RUN.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            RUN.LOGIN_USER = UserID;
            RUN.RELOADBASIC = false;
            RUN.RECALC = true;
            RUN.CTYPE = "";

            RUN.TRIAL_RUN = false;
            RUN.BATCH_GROUP = txtBatch.Text;
            // Same fallback as the Singapore path: an empty token country becomes "SINGAPORE".
            RUN.COUNTRY = (!String.IsNullOrEmpty(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE");

            //split NPL if pay % but hourly rate not follow work code formula
            RUN.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            RUN.IS_PROCESS = false;
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                RUN.CTYPE = "BONUSTRIAL";
                RUN.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                RUN.CTYPE = "BONUS";
                RUN.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                RUN.CTYPE = "SPECIAL";
                RUN.Process(EMPCODE);
            }
            else
            {
                RUN.Process(EMPCODE);
            }
            // Second pass mirrors the Singapore path and happens only when SCRIPT_RUN is true
            // after the first.
            if (RUN.SCRIPT_RUN == true)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    RUN.CTYPE = "BONUSTRIAL";
                    RUN.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    RUN.CTYPE = "BONUS";
                    RUN.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    RUN.CTYPE = "SPECIAL";
                    RUN.Process(EMPCODE);
                }
                else
                {
                    RUN.Process(EMPCODE);
                }
            }
            RUN.CONNECTIONS.Close();
            dtResults = RUN.TEMP_RESULTS;
            dtResults_OT = RUN.TEMP_RESULTS_OT;
            dtResults_Allowance = RUN.TEMP_RESULTS_ALLOWANCE;
            dtResults_NPLABSENT = RUN.TEMP_RESULTS_NPLABSENT;
            dtResults_Shift = RUN.TEMP_RESULTS_SHIFT;
            dtResults_Restday = RUN.TEMP_RESULTS_RESTDAY;
            RUN = null;
        }

        /// <summary>
        /// Abandons allowance edits. It cancels an in-progress row edit in the grid that matches
        /// _bMultiCur, clears the bRowEditing flag and the message label, restores deleted rows,
        /// then rebuilds the grid.
        /// </summary>
        protected void btnCancel_Click(System.Object sender, System.EventArgs e)
        {
            if (this._bMultiCur ? gridviewallow.EditIndex > -1 : gridviewallowsingle.EditIndex > -1)
            {
                CancelAllowance();
            }
            Session["bRowEditing"] = false;

            lblMessages.Text = "";

            // Rows the user deleted are parked in Session["tbldeletedallow"]. Each is copied field
            // by field back into Session["tblAllowance"], then the parking table is emptied so a
            // later cancel does not add them a second time.
            if (Session["tbldeletedallow"] != null)
            {
                DataTable tblAllowanceDeleted;
                DataTable tblAllowAll;
                DataRow newRow;

                tblAllowanceDeleted = (DataTable)Session["tbldeletedallow"];
                tblAllowAll = (DataTable)Session["tblAllowance"];

                for (int intRow = 0, loopTo = tblAllowanceDeleted.Rows.Count - 1; intRow <= loopTo; intRow++)
                {
                    newRow = tblAllowAll.NewRow();
                    newRow["ID"] = tblAllowanceDeleted.Rows[intRow]["ID"];
                    newRow["PAYCODE"] = tblAllowanceDeleted.Rows[intRow]["PAYCODE"];
                    newRow["DESC"] = tblAllowanceDeleted.Rows[intRow]["DESC"];
                    newRow["IS_FUND"] = tblAllowanceDeleted.Rows[intRow]["IS_FUND"];
                    newRow["SPLIT_AMT"] = tblAllowanceDeleted.Rows[intRow]["SPLIT_AMT"];
                    newRow["FCURR_CODE"] = tblAllowanceDeleted.Rows[intRow]["FCURR_CODE"];
                    newRow["EXCHANGE_RATE"] = tblAllowanceDeleted.Rows[intRow]["EXCHANGE_RATE"];
                    newRow["FREQUENCY"] = tblAllowanceDeleted.Rows[intRow]["FREQUENCY"];
                    newRow["RATE"] = tblAllowanceDeleted.Rows[intRow]["RATE"];
                    newRow["AMT_EE"] = tblAllowanceDeleted.Rows[intRow]["AMT_EE"];
                    newRow["FAMOUNT_EE"] = tblAllowanceDeleted.Rows[intRow]["FAMOUNT_EE"];
                    // Restored rows get ROWSTATE NORMAL regardless of the state they held before
                    // deletion.
                    newRow["ROWSTATE"] = "NORMAL";

                    newRow["OT_TYPE"] = tblAllowanceDeleted.Rows[intRow]["OT_TYPE"];

                    tblAllowAll.Rows.Add(newRow);
                }

                tblAllowanceDeleted.Rows.Clear();
                Session["tblAllowance"] = tblAllowAll;
                Session["tbldeletedallow"] = tblAllowanceDeleted;
            }

            // The grid rebuild and display refresh run between NewConnection and EndConnection;
            // keep that bracket when adding calls here.
            NewConnection(false);
            InitializeGrid();
            Refresh();
            RefreshDisplay();
            EndConnection();
        }

        /// <summary>
        /// Normalises and reprices every row of the active allowance grid in place. dt is the
        /// work-code table, searched by PAYCODE for INCO and for formula codes beginning with % or
        /// &amp;. Rows with an empty pay code are left untouched.
        /// </summary>
        protected void RefreshRecalc(DataTable dt, DataTable dtOld)
        {
            Library DBLIB = new Library();
            TextBox txtallowexchange;
            TextBox txtFrequency;
            TextBox txtRate;
            TextBox txtallowamount;
            Label lblallowforeign;

            GridView gv = (_bMultiCur == true ? gridviewallow : gridviewallowsingle);

            if (RunObj == null)
                RunObj = new PayrollRunAdapter();
            // RunObj is created on first use and opened here. Its DB connection and transaction
            // are reused by GetDailyRate, GetHourlyRate and GetTRXAllowanceData below.
            RunObj.OpenDB();

            // The employee's decimal places: "6" switches the rate display to six decimals, and
            // the value also sets the rounding of formula rates below.
            string sDecimalPlaces = RunObj.GetDecimalPlaces(EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country).Trim();

            for (int j = 0; j < gv.Rows.Count; j++)
            {
                TextBox txtPayCode = (TextBox)gv.Rows[j].FindControl("txtCode");
                txtallowexchange = (TextBox)gv.Rows[j].FindControl("txtallowexchange");
                txtFrequency = (TextBox)gv.Rows[j].FindControl("txtFrequency");
                txtRate = (TextBox)gv.Rows[j].FindControl("txtRate");
                txtallowamount = (TextBox)gv.Rows[j].FindControl("txtallowamount");
                lblallowforeign = (Label)gv.Rows[j].FindControl("lblallowforeign");

                if (txtPayCode != null && !String.IsNullOrEmpty(txtPayCode.Text))
                {
                    txtPayCode.Text = txtPayCode.Text.ToUpper();

                    txtallowexchange.Text = (txtallowexchange != null && !String.IsNullOrEmpty(txtallowexchange.Text) ? String.Format("{0:n6}", Convert.ToDouble(txtallowexchange.Text)) : "0.000000");

                    txtFrequency.Text = (txtFrequency != null && !String.IsNullOrEmpty(txtFrequency.Text) ? String.Format("{0:n2}", Convert.ToDouble(txtFrequency.Text)) : "0.00");

                    if (sDecimalPlaces == "6")
                    {
                        // Non-numeric rate text is kept as typed rather than zeroed. Empty text
                        // becomes "0.00" even in six-decimal mode.
                        txtRate.Text = txtRate != null && !String.IsNullOrEmpty(txtRate.Text) ? (DBLIB.isNumeric(txtRate.Text, System.Globalization.NumberStyles.Float) ? String.Format("{0:n6}", Convert.ToDouble(txtRate.Text)) : txtRate.Text) : "0.00";
                    }
                    else
                    {
                        txtRate.Text = txtRate != null && !String.IsNullOrEmpty(txtRate.Text) ? (DBLIB.isNumeric(txtRate.Text, System.Globalization.NumberStyles.Float) ? String.Format("{0:n2}", Convert.ToDouble(txtRate.Text)) : txtRate.Text) : "0.00";
                    }

                    txtallowamount.Text = txtallowamount != null && !String.IsNullOrEmpty(txtallowamount.Text) ? (DBLIB.isNumeric(txtallowamount.Text, System.Globalization.NumberStyles.Float) ? String.Format("{0:n2}", Convert.ToDouble(txtallowamount.Text)) : txtallowamount.Text) : "0.00";

                    //--By default--
                    if (txtPayCode.Text.Trim() == "BASIC")
                    {
                        // Rates come over the open RunObj connection, and a value whose string
                        // form is not numeric counts as 0. Each helper is called twice: once to
                        // test the value and once to use it.
                        double DailyRate = Convert.ToDouble((DBLIB.isNumeric(GetDailyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans, EMPCODE).ToString(), System.Globalization.NumberStyles.Float) == true ? GetDailyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans, EMPCODE) : 0));
                        double HourlyRate = Convert.ToDouble((DBLIB.isNumeric(GetHourlyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans, EMPCODE).ToString(), System.Globalization.NumberStyles.Float) == true ? GetHourlyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans, EMPCODE) : 0));

                        // BASIC is recomputed unless the type is 1-SE or 2-SN, which keep the
                        // entered amount. A type starting with H uses the hourly rate and any
                        // other non-empty type the daily rate; e.g. frequency 22.00 at a daily
                        // rate of 150 gives 3,300.00. The rate box is blanked. An empty type
                        // leaves the amount as entered.
                        if (!(txtType.Text == "1-SE") && !(txtType.Text == "2-SN"))
                        {
                            if (!String.IsNullOrEmpty(txtType.Text) && txtType.Text.Substring(0, 1).ToUpper() != "H")
                            {
                                txtRate.Text = "";
                                DBLIB = DBLIB == null ? new Library() : DBLIB;
                                txtallowamount.Text = string.Format("{0:n2}", DBLIB.FltRound(Convert.ToDouble(txtFrequency.Text) * DailyRate, 2));
                            }
                            else if (!String.IsNullOrEmpty(txtType.Text) && txtType.Text.Substring(0, 1).ToUpper() == "H")
                            {
                                txtRate.Text = "";
                                DBLIB = DBLIB == null ? new Library() : DBLIB;
                                txtallowamount.Text = string.Format("{0:n2}", DBLIB.FltRound(Convert.ToDouble(txtFrequency.Text) * HourlyRate, 2));
                            }
                        }
                    }
                    else if (txtPayCode.Text.Trim() == "INCO" && _sCountry == "INDONESIA")
                    {
                        DataRow[] drINCO;
                        double dAmtPayINCO;
                        // For Indonesia, INCO takes AMT_EE from the first matching dt row, and a
                        // blank AMT_EE shows as 0.00. Single quotes in the code are doubled so the
                        // Select filter stays a valid string literal.
                        drINCO = dt.Select("PAYCODE='" + txtPayCode.Text.Trim().Replace("'", "''") + "'");
                        dAmtPayINCO = (!String.IsNullOrEmpty(drINCO[0]["AMT_EE"].ToString().Trim()) ? Convert.ToDouble(drINCO[0]["AMT_EE"]) : 0);
                        txtallowamount.Text = String.Format("{0:n2}", dAmtPayINCO);
                    }
                    else
                    {
                        // Formula codes (first character % or &) with a positive frequency are
                        // priced from the matching dt row: HOURLYRATE when HOURLY is "T",
                        // otherwise DAILYRATE.
                        if (Convert.ToDouble(txtFrequency.Text) > 0 && !String.IsNullOrEmpty(txtPayCode.Text))
                        {
                            if (txtPayCode.Text.Substring(0, 1) == "%" || txtPayCode.Text.Substring(0, 1) == "&")
                            {    //get formula type '&' or '%'
                                if (dt != null && txtPayCode != null && !String.IsNullOrEmpty(txtPayCode.Text) && (txtPayCode.Text.Trim().Substring(0, 1) == "&" || txtPayCode.Text.Trim().Substring(0, 1) == "%"))
                                {
                                    DataRow[] drStep;
                                    double dDlyHrePay = 0;
                                    double dFreqPay;
                                    drStep = dt.Select("PAYCODE='" + txtPayCode.Text.Trim().Replace("'", "''") + "'"); //get paycode in work code
                                    if (drStep != null && drStep.GetUpperBound(0) >= 0)
                                    {
                                        //'For coding / non coding % calculation--
                                        //'Use hourly rate if this formula is hourly or daily rate if this formula is daily
                                        if (drStep[0]["HOURLY"] != null && drStep[0]["HOURLY"].ToString() == "T")
                                        {
                                            dDlyHrePay = Convert.ToDouble(drStep[0]["HOURLYRATE"].ToString()); // 'use hourly rate
                                        }
                                        else
                                        {
                                            dDlyHrePay = Convert.ToDouble(drStep[0]["DAILYRATE"].ToString()); // 'use daily rate
                                        }
                                        // Uses banker's rounding to the employee's decimal places;
                                        // e.g. 12.125 at 2 places becomes 12.12, and frequency 3
                                        // then gives 36.36. With no matching row the rate stays 0
                                        // and the amount becomes 0.00.
                                        dDlyHrePay = Math.Round(dDlyHrePay, (int)Convert.ToInt16(sDecimalPlaces), MidpointRounding.ToEven); // 'round hourly/daily rate to the employee's decimal places
                                    }
                                    dFreqPay = txtFrequency != null && !String.IsNullOrEmpty(txtFrequency.Text) ? Convert.ToDouble(txtFrequency.Text.Trim()) : 0;
                                    txtallowamount.Text = String.Format("{0:n2}", DBLIB.FltRound(dDlyHrePay * dFreqPay, 2));
                                }
                            }
                        }

                        // Plain codes with a positive frequency and a numeric, positive rate are
                        // priced as frequency times rate rounded to 2 places; e.g. 2.50 × 40.00
                        // gives 100.00. BASIC and formula codes are excluded, so their amounts
                        // computed above stand. A zero or non-numeric rate keeps the typed amount.
                        if (Convert.ToDouble(txtFrequency.Text) > 0 && DBLIB.isNumeric(txtRate.Text, System.Globalization.NumberStyles.Float) && Convert.ToDouble(txtRate.Text) > 0 && txtPayCode.Text.Trim() != "BASIC" && !(txtPayCode.Text.Substring(0, 1) == "%" || txtPayCode.Text.Substring(0, 1) == "&") )
                        {
                            DBLIB = DBLIB == null ? new Library() : DBLIB;
                            txtallowamount.Text = String.Format("{0:n2}", DBLIB.FltRound(Convert.ToDouble(txtFrequency.Text) * Convert.ToDouble(txtRate.Text), 2));
                        }
                    }

                    // The foreign amount is the local amount times the exchange rate at six
                    // decimals; e.g. 100.00 × 0.735000 gives 73.500000. A non-numeric amount
                    // leaves the label unchanged.
                    lblallowforeign.Text = (DBLIB.isNumeric(txtallowamount.Text, System.Globalization.NumberStyles.Float) ? String.Format("{0:n6}", DBLIB.FltRound(Convert.ToDouble(txtallowamount.Text) * Convert.ToDouble(txtallowexchange.Text), 6)) : lblallowforeign.Text);

                    DataTable dtTmp = new DataTable();
                    // Description and fund flag are looked up by pay code and the first four
                    // characters of PERIOD. When no row is found, the cells show an empty
                    // description and "N".
                    RunObj.GetTRXAllowanceData(false, txtPayCode.Text, PERIOD.Substring(0, 4), ref dtTmp);
                    gv.Rows[j].Cells[1].Text = ((dtTmp.Rows.Count > 0) && (dtTmp.Rows[0]["DESC"] != null)) ? (dtTmp.Rows[0]["DESC"].ToString()) : "";
                    gv.Rows[j].Cells[2].Text = ((dtTmp.Rows.Count > 0) && (dtTmp.Rows[0]["IS_FUND"] != null)) ? (dtTmp.Rows[0]["IS_FUND"].ToString()) : "N";

                    // BASIC overrides the lookup with a fixed description and fund flag "O". The
                    // text was upper-cased above, so this check and the exact-match check below
                    // select the same rows.
                    if (txtPayCode.Text.Trim().ToUpper() == "BASIC")
                    {
                        gv.Rows[j].Cells[1].Text = "BASIC SALARY";
                        gv.Rows[j].Cells[2].Text = "O";
                    }

                    // A zero BASIC rate is shown blank rather than 0.00, matching the blank rate
                    // set when BASIC is recomputed.
                    if (txtPayCode.Text.Trim() == "BASIC")
                    {
                        if (txtRate.Text != string.Empty && Convert.ToDouble(txtRate.Text) == 0)
                        {
                            txtRate.Text = "";
                        }
                    }
                }
            }

        }

    }
}
