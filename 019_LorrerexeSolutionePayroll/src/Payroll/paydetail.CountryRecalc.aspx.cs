/*
 * Recalculates one employee's payroll from the paydetail page and refreshes the allowance grid
 * that shows the results. The two country methods set up a payroll engine from session and page
 * values. Each picks bonus, special or regular processing from CYCLE and TRIALMODE and runs it a
 * second time if SCRIPT_RUN is set. It then closes the engine's connections and assigns its
 * temporary result tables to the page's dtResults fields. btnCancel_Click puts session-held
 * deleted allowance rows back into the session allowance table and rebuilds the grid between
 * NewConnection and EndConnection. RefreshRecalc walks the grid rows, normalises number formats,
 * derives amounts from hours and rates, and fills the description and fund cells.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using System.Globalization;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : EPayrollBasePage, ICallbackEventHandler
    {
        #region Custom Added Function
        /// <summary>
        /// Runs a recalculation, not a full process: RELOADBASIC is false, RECALC is true,
        /// TRIAL_RUN is false and IS_PROCESS is false. Results come back through the dtResults
        /// fields, so callers read those fields after this method returns.
        /// </summary>
        protected void SingaporePayrollRecalculate()
        {
            PAYROLL_MAIN oPayrollMain = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            oPayrollMain.ISENCRYPT = EPayrollSession.IsEncrypt;
            oPayrollMain.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            oPayrollMain.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            oPayrollMain.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            oPayrollMain.RELOADBASIC = false;
            oPayrollMain.RECALC = true;
            oPayrollMain.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            // Only the casual-labour setting "1" presets CTYPE to "CASUAL". For bonus and special
            // cycles, the CTYPE set below overwrites this value.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                oPayrollMain.CTYPE = "CASUAL";
            }
            else
            {
                oPayrollMain.CTYPE = "";
            }

            oPayrollMain.TRIAL_RUN = false;
            oPayrollMain.BATCH_GROUP = txtBatch.Text;
            // The country comes from the session token and falls back to "SINGAPORE" when the
            // token's Country is null or empty.
            oPayrollMain.COUNTRY = !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            oPayrollMain.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            oPayrollMain.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            oPayrollMain.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            // The adjust-basic checkbox is passed to the engine as the text flag "T" or "F".
            oPayrollMain.IS_ADJ_BASIC = chkIsAdjustBasic.Checked ? "T" : "F";
            oPayrollMain.IS_PROCESS = false;
            // CYCLE is trimmed before comparing, so "B " counts as a bonus cycle. With TRIALMODE
            // 'T' it runs ProcessBonus as BONUSTRIAL, otherwise ProcessBonus as BONUS. "S" runs
            // Process as SPECIAL. Any other cycle runs Process with CTYPE left as "CASUAL" or
            // empty.
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                oPayrollMain.CTYPE = "BONUSTRIAL";
                oPayrollMain.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                oPayrollMain.CTYPE = "BONUS";
                oPayrollMain.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                oPayrollMain.CTYPE = "SPECIAL";
                oPayrollMain.Process(EMPCODE);
            }
            else
            {
                oPayrollMain.Process(EMPCODE);

            }
            // When the first pass leaves SCRIPT_RUN true, the same branch runs once more with the
            // same CTYPE and employee.
            if (oPayrollMain.SCRIPT_RUN)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    oPayrollMain.CTYPE = "BONUSTRIAL";
                    oPayrollMain.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    oPayrollMain.CTYPE = "BONUS";
                    oPayrollMain.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    oPayrollMain.CTYPE = "SPECIAL";
                    oPayrollMain.Process(EMPCODE);
                }
                else
                {
                    oPayrollMain.Process(EMPCODE);
                }

            }
            // The connection is closed before the result tables are read from the engine.
            oPayrollMain.CONNECTIONS.Close();
            dtResults = oPayrollMain.TEMP_RESULTS;
            dtResults_OT = oPayrollMain.TEMP_RESULTS_OT;
            dtResults_Allowance = oPayrollMain.TEMP_RESULTS_ALLOWANCE;
            dtResults_NPLABSENT = oPayrollMain.TEMP_RESULTS_NPLABSENT;
            dtResults_Shift = oPayrollMain.TEMP_RESULTS_SHIFT;
            dtResults_Restday = oPayrollMain.TEMP_RESULTS_RESTDAY;
            oPayrollMain = null;
        }
        /// <summary>
        /// Follows the same flow as the Singapore method with INDO_MAIN. CTYPE always starts empty
        /// here, with no casual-labour case. The engine also receives the login user and the NPL
        /// hourly-rate flag, and none of the Singapore customisation settings.
        /// </summary>
        protected void IndonesiaPayrollRecalculate()
        {
            INDO_MAIN oPayrollMain = new INDO_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            oPayrollMain.ISENCRYPT = EPayrollSession.IsEncrypt;
            oPayrollMain.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;

            // login user recorded as the receiver of the payroll transaction
            oPayrollMain.LOGIN_USER = UserID;

            oPayrollMain.RELOADBASIC = false;
            oPayrollMain.RECALC = true;
            oPayrollMain.CTYPE = "";
            oPayrollMain.TRIAL_RUN = false;
            oPayrollMain.BATCH_GROUP = txtBatch.Text;
            // The fallback country is "SINGAPORE" here as well when the token's Country is empty.
            oPayrollMain.COUNTRY = !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            oPayrollMain.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

            oPayrollMain.IS_ADJ_BASIC = chkIsAdjustBasic.Checked ? "T" : "F";
            oPayrollMain.IS_PROCESS = false;
            // Branch choice matches the Singapore method: trimmed "B" with trial mode gives
            // BONUSTRIAL, "B" gives BONUS, "S" gives SPECIAL, anything else gives a plain Process.
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                oPayrollMain.CTYPE = "BONUSTRIAL";
                oPayrollMain.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                oPayrollMain.CTYPE = "BONUS";
                oPayrollMain.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                oPayrollMain.CTYPE = "SPECIAL";
                oPayrollMain.Process(EMPCODE);
            }
            else
            {
                oPayrollMain.Process(EMPCODE);
            }
            // A set SCRIPT_RUN repeats the chosen branch one time.
            if (oPayrollMain.SCRIPT_RUN)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    oPayrollMain.CTYPE = "BONUSTRIAL";
                    oPayrollMain.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    oPayrollMain.CTYPE = "BONUS";
                    oPayrollMain.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    oPayrollMain.CTYPE = "SPECIAL";
                    oPayrollMain.Process(EMPCODE);
                }
                else
                {
                    oPayrollMain.Process(EMPCODE);
                }

            }
            oPayrollMain.CONNECTIONS.Close();
            dtResults = oPayrollMain.TEMP_RESULTS;
            dtResults_OT = oPayrollMain.TEMP_RESULTS_OT;
            dtResults_Allowance = oPayrollMain.TEMP_RESULTS_ALLOWANCE;
            dtResults_NPLABSENT = oPayrollMain.TEMP_RESULTS_NPLABSENT;
            dtResults_Shift = oPayrollMain.TEMP_RESULTS_SHIFT;
            dtResults_Restday = oPayrollMain.TEMP_RESULTS_RESTDAY;
            oPayrollMain = null;
        }
        #endregion

        /// <summary>
        /// Abandons the current allowance edits and redraws the page from session data.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // The grid in use depends on _bMultiCur. An EditIndex above -1 means a row is still in
            // edit mode, so that edit is cancelled first.
            if ((_bMultiCur ? gridviewallow : gridviewallowsingle).EditIndex > -1)
            {
                CancelAllowance();
            }

            Session["bRowEditing"] = false;
            // Each deleted row is copied back into the session allowance table column by column,
            // with ROWSTATE reset to "NORMAL". The session must also hold "tblAllowance", because
            // its NewRow is called for every copied row.
            if (Session["tbldeletedallow"] != null)
            {
                DataTable tbl = (DataTable)Session["tbldeletedallow"];
                DataTable tblallowance = (DataTable)Session["tblAllowance"];
                DataRow row;
                for (int i = 0; i < tbl.Rows.Count; i++)
                {
                    row = tblallowance.NewRow();
                    row["ID"] = tbl.Rows[i]["ID"];
                    row["PAYCODE"] = tbl.Rows[i]["PAYCODE"];
                    row["DESC"] = tbl.Rows[i]["DESC"];
                    row["IS_FUND"] = tbl.Rows[i]["IS_FUND"];
                    row["SPLIT_AMT"] = tbl.Rows[i]["SPLIT_AMT"];
                    row["FCURR_CODE"] = tbl.Rows[i]["FCURR_CODE"];
                    row["EXCHANGE_RATE"] = tbl.Rows[i]["EXCHANGE_RATE"];
                    row["FREQUENCY"] = tbl.Rows[i]["FREQUENCY"];
                    row["RATE"] = tbl.Rows[i]["RATE"];
                    row["AMT_EE"] = tbl.Rows[i]["AMT_EE"];
                    row["FAMOUNT_EE"] = tbl.Rows[i]["FAMOUNT_EE"];
                    row["ROWSTATE"] = "NORMAL";
                    row["OT_TYPE"] = tbl.Rows[i]["OT_TYPE"];
                    tblallowance.Rows.Add(row);
                }
                // The rows re-added from the deleted-rows table above are kept in the session
                // allowance table after a cancel.
                // Session["tbldeletedallow"] is stored back emptied.
                tbl.Rows.Clear();
                Session["tblAllowance"] = tblallowance;
                Session["tbldeletedallow"] = tbl;
            }

            // The grid is rebuilt and refreshed between NewConnection and EndConnection, so those
            // calls have a connection open while they run.
            NewConnection(false);

            InitializeGrid();
            Refresh();
            RefreshDisplay();

            EndConnection();
        }

        /// <summary>
        /// Rewrites the allowance grid's text boxes in place, using dt as the per-paycode source
        /// for INCO and attendance-code rates.
        /// </summary>
        protected void RefreshRecalc(DataTable dt, DataTable dtOld)
        {
            Library oLibrary = new Library();
            TextBox objCodeTb;
            TextBox objFacTb;
            TextBox objHourTb;
            TextBox objRateTb;
            TextBox objAmtTb;
            Label objForeignLb;

            GridView obj = _bMultiCur ? gridviewallow : gridviewallowsingle;

            // The adapter is created only when it doesn't exist yet, then opened for the rate,
            // decimal-place and description lookups below.
            if (RunObj == null)
            {
                RunObj = new PayrollRunAdapter();                
            }

            RunObj.OpenDB();
            // A value of "6" gives six-decimal rate display, and any other value gives two. The
            // same value is also the rounding digit count for attendance codes, where it is
            // converted with Convert.ToInt16.
            string sDecimalPlaces = RunObj.GetDecimalPlaces(EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country).Trim();

            // Every grid row is visited. Only rows with a non-empty code are reformatted or
            // recalculated.
            for (int i = 0; i < obj.Rows.Count; i++)
            {
                objCodeTb = (TextBox)obj.Rows[i].FindControl("txtCode");
                objFacTb = (TextBox)obj.Rows[i].FindControl("txtallowexchange");
                objHourTb = (TextBox)obj.Rows[i].FindControl("txtFrequency");
                objRateTb = (TextBox)obj.Rows[i].FindControl("txtRate");
                objAmtTb = (TextBox)obj.Rows[i].FindControl("txtallowamount");
                objForeignLb = (Label)obj.Rows[i].FindControl("lblallowforeign");

                // Rows whose code box is missing or empty are skipped entirely.
                if (objCodeTb != null && !string.IsNullOrEmpty(objCodeTb.Text))
                {
                    objCodeTb.Text = objCodeTb.Text.ToUpper();
                    objFacTb.Text = ((objFacTb != null && !string.IsNullOrEmpty(objFacTb.Text)) ? string.Format("{0:n6}", Convert.ToDouble(objFacTb.Text)) : "0.000000");
                    objHourTb.Text = ((objHourTb != null && !string.IsNullOrEmpty(objHourTb.Text)) ? string.Format("{0:n2}", Convert.ToDouble(objHourTb.Text)) : "0.00");
                    if (sDecimalPlaces == "6")
                    {
                        // A non-numeric rate is left exactly as typed, and an empty one becomes
                        // zero.
                        objRateTb.Text = ((objRateTb != null && !string.IsNullOrEmpty(objRateTb.Text)) ? (oLibrary.isNumeric(objRateTb.Text, NumberStyles.Float) ? string.Format("{0:n6}", Convert.ToDouble(objRateTb.Text)) : objRateTb.Text) : "0.000000");
                    }
                    else
                    {
                        objRateTb.Text = ((objRateTb != null && !string.IsNullOrEmpty(objRateTb.Text)) ? (oLibrary.isNumeric(objRateTb.Text, NumberStyles.Float) ? string.Format("{0:n2}", Convert.ToDouble(objRateTb.Text)) : objRateTb.Text) : "0.00");
                    }
                    // The amount follows the same rule: numeric text becomes two decimals, other
                    // text is kept, and empty becomes "0.00".
                    objAmtTb.Text = ((objAmtTb != null && !string.IsNullOrEmpty(objAmtTb.Text)) ? (oLibrary.isNumeric(objAmtTb.Text, NumberStyles.Float) ? string.Format("{0:n2}", Convert.ToDouble(objAmtTb.Text)) : objAmtTb.Text) : "0.00");
                    // For BASIC, the rate box is cleared and amount = frequency × rate, rounded to
                    // 2 places. Types starting with "H" use the hourly rate, and other non-empty
                    // types use the daily rate. Types "1-SE" and "2-SN", or an empty type, leave
                    // the amount as formatted above. Example: frequency 10 with a daily rate of 80
                    // gives 800.00.
                    if (objCodeTb.Text.Trim() == "BASIC")
                    {

                        // Each rate getter is called twice, once for the numeric check and once
                        // for the value. If the check fails, 0.00 is used.
                        double dDailyRate = oLibrary.isNumeric(GetDailyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans, EMPCODE).ToString(), NumberStyles.Float) ? GetDailyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans, EMPCODE) : 0.00;
                        double dHourlyRate = oLibrary.isNumeric(GetHourlyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans, EMPCODE).ToString(), NumberStyles.Float) ? GetHourlyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans, EMPCODE) : 0.00;
                        if (!(this.txtType.Text == "1-SE" || this.txtType.Text == "2-SN"))
                        {
                            if (!string.IsNullOrEmpty(this.txtType.Text) && this.txtType.Text.Substring(0, 1).ToUpper() != "H")
                            {
                                objRateTb.Text = "";
                                oLibrary = oLibrary == null ? new Library() : oLibrary;
                                objAmtTb.Text = string.Format("{0:n2}", oLibrary.FltRound(Convert.ToDouble(objHourTb.Text) * dDailyRate, 2));
                            }
                            else if (!string.IsNullOrEmpty(this.txtType.Text) && this.txtType.Text.Substring(0, 1).ToUpper() == "H")
                            {
                                objRateTb.Text = "";
                                oLibrary = oLibrary == null ? new Library() : oLibrary;
                                objAmtTb.Text = string.Format("{0:n2}", oLibrary.FltRound(Convert.ToDouble(objHourTb.Text) * dHourlyRate, 2));
                            }
                        }
                    }
                    else if (objCodeTb.Text.Trim() == "INCO" && _sCountry == "INDONESIA")
                    {

                        // If dt holds no INCO row, the amount becomes 0.00.
                        DataRow[] DtInco = dt.Select("PAYCODE='" + objCodeTb.Text.Trim() + "'");
                        double dIncoAmt = (DtInco.Length > 0 && !string.IsNullOrEmpty(DtInco[0]["AMT_EE"].ToString().Trim()) ? Convert.ToDouble(DtInco[0]["AMT_EE"]) : 0.00);
                        objAmtTb.Text = string.Format("{0:n2}", dIncoAmt);
                    }
                    else
                    {
                        // attendance calculation for allowance codes
                        if (Convert.ToDouble(objHourTb.Text) > 0 && !String.IsNullOrEmpty(objCodeTb.Text) && (objCodeTb.Text.Substring(0, 1) == "%" || objCodeTb.Text.Substring(0, 1) == "&"))
                        {
                            if (dt != null && objCodeTb != null && !string.IsNullOrEmpty(objCodeTb.Text) && ((objCodeTb.Text.Trim().Substring(0, 1) == "&") || (objCodeTb.Text.Trim().Substring(0, 1) == "%")))
                            {
                                DataRow[] dr = dt.Select("PAYCODE='" + objCodeTb.Text.Trim() + "'");
                                // If dt has no row for the code, the rate is 0.00 and the amount
                                // becomes 0.00.
                                double dAmt = dr != null && dr.GetUpperBound(0) >= 0 ? (dr[0]["HOURLY"] != null && dr[0]["HOURLY"].ToString() == "T" ? Convert.ToDouble(dr[0]["HOURLYRATE"].ToString()) : Convert.ToDouble(dr[0]["DAILYRATE"].ToString())) : 0.00;
                                // The rate is rounded to the configured decimal places with
                                // banker's rounding. The amount is then rate × hours rounded to 2
                                // places. Example: DAILYRATE 100 with frequency 2.5 gives 250.00.
                                dAmt = Math.Round(dAmt, Convert.ToInt16(sDecimalPlaces), MidpointRounding.ToEven);
                                double dHour = objHourTb != null && !string.IsNullOrEmpty(objHourTb.Text) ? Convert.ToDouble(objHourTb.Text.Trim()) : 0;
                                objAmtTb.Text = string.Format("{0:n2}", oLibrary.FltRound(dAmt * dHour, 2));
                                // The rate box shows the looked-up rate only when it already held
                                // a number. Non-numeric text is kept, and an empty box becomes
                                // zero.
                                if (sDecimalPlaces == "6")
                                {
                                    objRateTb.Text = ((objRateTb != null && !string.IsNullOrEmpty(objRateTb.Text)) ? (oLibrary.isNumeric(objRateTb.Text, NumberStyles.Float) ? string.Format("{0:n6}", dAmt) : objRateTb.Text) : "0.000000");
                                }
                                else
                                {
                                    objRateTb.Text = ((objRateTb != null && !string.IsNullOrEmpty(objRateTb.Text)) ? (oLibrary.isNumeric(objRateTb.Text, NumberStyles.Float) ? string.Format("{0:n2}", dAmt) : objRateTb.Text) : "0.00");
                                }
                            }
                        }
                        //------ HOUR*RATE --> AMOUNT ------
                        else if (Convert.ToDouble(objHourTb.Text) > 0 && oLibrary.isNumeric(objRateTb.Text, NumberStyles.Float) && Convert.ToDouble(objRateTb.Text) > 0 && objCodeTb.Text.Trim() != "BASIC")
                        {
                            oLibrary = (oLibrary == null) ? new Library() : oLibrary;
                            objAmtTb.Text = string.Format("{0:n2}", oLibrary.FltRound(Convert.ToDouble(objHourTb.Text) * Convert.ToDouble(objRateTb.Text), 2));
                        }
                    }

                    // Foreign amount = amount × exchange factor, rounded to 6 places. If the
                    // amount text is not numeric, the label keeps its previous text.
                    objForeignLb.Text = oLibrary.isNumeric(objAmtTb.Text, NumberStyles.Float) ? string.Format("{0:n6}", oLibrary.FltRound((Convert.ToDouble(objAmtTb.Text) * Convert.ToDouble(objFacTb.Text)), 6)) : (objForeignLb.Text);

                    DataTable dtDesc;
                    dtDesc = new DataTable();
                    // The description and fund flag are looked up for the code using the first
                    // four characters of PERIOD. With no matching row, they show "" and "N".
                    RunObj.GetTRXAllowanceData(false, objCodeTb.Text, this.PERIOD.Substring(0, 4), ref dtDesc);
                    obj.Rows[i].Cells[1].Text = dtDesc.Rows.Count > 0 && dtDesc.Rows[0]["DESC"] != null ? dtDesc.Rows[0]["DESC"].ToString() : "";
                    obj.Rows[i].Cells[2].Text = dtDesc.Rows.Count > 0 && dtDesc.Rows[0]["IS_FUND"] != null ? dtDesc.Rows[0]["IS_FUND"].ToString() : "N";

                    // BASIC always shows "BASIC SALARY" with fund flag "O", replacing whatever the
                    // lookup returned.
                    if (objCodeTb.Text.Trim().ToUpper() == "BASIC")
                    {
                        obj.Rows[i].Cells[1].Text = "BASIC SALARY";
                        obj.Rows[i].Cells[2].Text = "O";
                    }

                    // A BASIC rate of exactly zero is shown as a blank box rather than "0.00".
                    if (objCodeTb.Text.Trim() == "BASIC" && objRateTb.Text != string.Empty && Convert.ToDouble(objRateTb.Text) == 0)
                        objRateTb.Text = "";
                }
            }
        }
    }
}
