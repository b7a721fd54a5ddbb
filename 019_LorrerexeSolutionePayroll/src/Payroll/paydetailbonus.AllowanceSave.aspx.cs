/*
 * Backs the allowance grid of the payroll detail page, in either its multi-currency or
 * single-currency form, and keeps all edits in the session table "tblAllowance" until they are
 * saved. A new-row click appends an INSERT row in edit mode, and the Edit row command marks an
 * existing row EDIT. The save routine reads every grid row's controls back into that table,
 * recomputes frequency, rate, amount and currency columns, marks rows NORMAL and drops rows with
 * no pay code. The cancel paths delete rows still in INSERT state instead. The foreign-currency
 * popup writes a chosen currency and its rate into whichever allowance row the row command last
 * selected.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using System.Collections.Generic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.Solution.Shared;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage, ICallbackEventHandler
    {
        #region Func/Proc

        #region Allowance
        /// <summary>
        /// Writes the edited grid back into Session["tblAllowance"], row by row and by grid index,
        /// so grid row i must match table row i. It then strips blank rows and refreshes the CPF
        /// reference. Any failure in a row ends the whole save, and the exception is rethrown
        /// carrying only its message.
        /// </summary>
        protected void SaveAllowance()
        {
            GridView gvAllow = null;
            // dt_Allow is the same object held in session, so every change in the loop lands in
            // the session table directly; the copy on the next line is the only way back.
            DataTable dt_Allow = (DataTable)Session["tblAllowance"];
            DataTable dt_AllowOri = ((DataTable)Session["tblAllowance"]).Copy();//do a back up before logic
            TextBox txtPayCode = null;
            TextBox txtFrequency = null;
            TextBox txtRate = null;
            TextBox txtAmount = null;
            Label lblAllowDesc = new Label();
            Label lblAllowIsFund = new Label();
            TextBox txtForeignCode = null;
            TextBox txtForeignAmt = null;
            TextBox txtExRate = null;
            Label lblForeignAmt = new Label();
            DataTable dt_AllowNew = null;
            CheckBox chkSplitAmt = null;
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];

            //declaration to loop 
            string ID = "";
            string strAllowancePayCode = "";
            string strAllowanceDesc = "";
            string strAllowanceIsFund = "";
            // Clearing the edit flag here means the page leaves allowance edit mode even when the
            // save later throws.
            _ALLOWInEditMode = false;
            Library objLib = new Library();

            // The multi-currency page shows gridviewallow and the single-currency page shows
            // gridviewallowsingle; the rest of the method reads controls only from the grid picked
            // here.
            if (_bMultiCur)
            {
                gvAllow = this.gridviewallow;
            }
            else
            {
                gvAllow = this.gridviewallowsingle;
            }

            // When the page already holds an open connection, the adapter is given that connection
            // and transaction so its lookups run inside the page's transaction; otherwise it opens
            // its own.
            RunObj = new PayrollRunAdapter();
            if (CONNECTIONS != null && CONNECTIONS.State == ConnectionState.Open)
            {
                RunObj.CONNECTIONS = CONNECTIONS;
                RunObj.TRANSACTIONS = TRANSACTIONS;
                RunObj.DB.dbConn = CONNECTIONS;
                RunObj.DB.dbTrans = TRANSACTIONS;
                RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            }
            else
            {
                RunObj.OpenDB(true);
            }

            // dp is spliced into a format string below, so a value of "2" turns "{0:F" + dp + "}"
            // into "{0:F2}" and rounds RATE to two places.
            string dp = RunObj.GetDecimalPlaces(EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country, true).Trim();
            // In multi-currency mode the local currency code is reloaded from the company profile;
            // if the profile does not load, LOCAL_CURR_CODE keeps whatever value it already had.
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                _PAYPARA1 objpay = new _PAYPARA1(CONNECTIONS, TRANSACTIONS);
                if (objpay.LoadByKey(EPayrollSession.sCompanyProfileCode))
                {
                    LOCAL_CURR_CODE = objpay.LOCAL_CURR_CODE;
                }
                objpay = null;
            }

            try
            {
                for (int i = 0; i < dt_Allow.Rows.Count; i++)
                {
                    try
                    {
                        // LEXCH stays 0 unless a foreign currency other than the local one is
                        // found below, and a 0 here makes the converted amount CV_AMT_EE come out
                        // as 0.
                        double LEXCH = 0; //Local Exchange Rate

                        // The current amount is kept in OLDVALUE before any recalculation, so
                        // later gross calculations can compare against it.
                        dt_Allow.Rows[i]["OLDVALUE"] = dt_Allow.Rows[i]["AMT_EE"];
                        //
                        if (null == (TextBox)gvAllow.Rows[i].FindControl("txtCode") && string.IsNullOrEmpty(((TextBox)gvAllow.Rows[i].FindControl("txtCode")).Text))
                        {
                            // just in case this function been call without having anything at the changes, skipped to save unwanted data
                            if (null == (Label)gvAllow.Rows[i].FindControl("lblAllowanceCode1")
                                && string.IsNullOrEmpty(((Label)gvAllow.Rows[i].FindControl("lblAllowanceCode1")).Text))
                            {
                                continue;
                            }
                        }

                        // txtForeignCode is the row's "txtForeign" box, and the same box is read
                        // again as txtForeignAmt further down, so both names hold the currency
                        // code.
                        txtPayCode = (TextBox)gvAllow.Rows[i].FindControl("txtCode");
                        txtForeignCode = (TextBox)gvAllow.Rows[i].FindControl("txtForeign");
                        txtExRate = (TextBox)gvAllow.Rows[i].FindControl("txtallowexchange");
                        // Description and fund flag come from bound cells 1 and 2, whose text is
                        // HTML-encoded, so it is decoded before being compared or stored.
                        lblAllowDesc.Text = HttpUtility.HtmlDecode(gvAllow.Rows[i].Cells[1].Text.Trim());
                        lblAllowIsFund.Text = HttpUtility.HtmlDecode(gvAllow.Rows[i].Cells[2].Text.Trim());
                        // A freshly typed code has no description in the grid yet, so the
                        // allowance master is queried by that code and by the first four
                        // characters of PERIOD; if no row comes back, both labels stay empty.
                        if (lblAllowDesc.Text.Trim() == string.Empty && txtPayCode != null && !string.IsNullOrEmpty(txtPayCode.Text))
                        {
                            //the desc is empty, but valid in database
                            var dtTRXAllow = new DataTable();
                            RunObj.GetTRXAllowanceData(true, txtPayCode.Text.Trim(), PERIOD.Substring(0, 4), ref dtTRXAllow);
                            lblAllowDesc.Text = dtTRXAllow.Rows.Count > 0 && !string.IsNullOrEmpty(dtTRXAllow.Rows[0]["DESC"].ToString()) ? dtTRXAllow.Rows[0]["DESC"].ToString() : "";
                            lblAllowIsFund.Text = dtTRXAllow.Rows.Count > 0 && !string.IsNullOrEmpty(dtTRXAllow.Rows[0]["IS_FUND"].ToString()) ? dtTRXAllow.Rows[0]["IS_FUND"].ToString() : "";
                        }
                        if (string.IsNullOrEmpty(lblAllowDesc.Text))
                        {
                            // This puts the backup back into session. The exception
                            // that follows stops the save for every remaining row.
                            dt_Allow = dt_AllowOri;//return to previous state, throw an exception
                            Session["tblAllowance"] = dt_AllowOri;
                            throw new Exception($"Code {txtPayCode.Text} does not exist in allowance table!");
                        }

                        
                        // With a page foreign currency (FCURR_CODE), the row's rate is forced to 1
                        // for the same currency, or reloaded when blank. Without one, any numeric
                        // rate typed in is just normalised to six decimals, and anything else
                        // becomes zero.
                        if (!string.IsNullOrEmpty(FCURR_CODE))
                        {
                            // Import special : for existing import to temp file, will using current exchange rate
                            if (txtForeignCode.Text.Trim() != string.Empty)
                            {
                                // HR-1864 : Exchange gain/loss calc based on 2nd currency to local
                                if (txtForeignCode.Text.Trim().ToUpper() == FCURR_CODE.Trim().ToUpper())
                                {
                                    // no exchange where same currency
                                    txtExRate.Text = "1";
                                }
                                else if (txtExRate.Text == String.Empty)
                                {
                                    //Exchange rate may have been clear, hence load it again
                                    txtExRate.Text = string.Format("{0:F6}", RunObj.GetExchangeRate(txtForeignCode.Text.Trim(), FCURR_CODE, PERIOD));
                                }
                                // LEXCH converts the row's currency into the local currency and is
                                // used only for CV_AMT_EE further down.
                                if (txtForeignCode.Text.Trim() != LOCAL_CURR_CODE.Trim())
                                {
                                    LEXCH = RunObj.GetExchangeRate(txtForeignCode.Text.Trim(), LOCAL_CURR_CODE, PERIOD);
                                }
                            }
                        }
                        else if (!string.IsNullOrEmpty(txtExRate.Text) && objLib.isNumeric(txtExRate.Text.Trim(), System.Globalization.NumberStyles.Float))
                        {
                            txtExRate.Text = string.Format("{0:F6}", Convert.ToDouble(txtExRate.Text.Trim()));
                        }
                        else
                        {
                            txtExRate.Text = string.Format("{0:F6}", 0);
                        }
                        txtFrequency = (TextBox)gvAllow.Rows[i].FindControl("txtFrequency");
                        chkSplitAmt = ((CheckBox)gvAllow.Rows[i].FindControl("chkSplitAmt"));
                        // Both branches find the same controls; under hide-wage the rate and
                        // amount boxes are also switched to single-line text mode.
                        if (!RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
                        {
                            txtRate = ((TextBox)gvAllow.Rows[i].FindControl("txtRate"));
                            txtAmount = ((TextBox)gvAllow.Rows[i].FindControl("txtallowamount"));
                            txtForeignAmt = (TextBox)gvAllow.Rows[i].FindControl("txtForeign");
                        }
                        else
                        {
                            txtRate = ((TextBox)gvAllow.Rows[i].FindControl("txtRate"));
                            txtAmount = ((TextBox)gvAllow.Rows[i].FindControl("txtallowamount"));
                            txtRate.TextMode = TextBoxMode.SingleLine;
                            txtAmount.TextMode = TextBoxMode.SingleLine;
                            txtForeignAmt = (TextBox)gvAllow.Rows[i].FindControl("txtForeign");
                        }

                        // ID, pay code, description and fund flag are captured before the row is
                        // overwritten, because the deleted-allowance record below must carry the
                        // old pay code's identity.
                        ID = dt_Allow.Rows[i]["ID"].ToString();
                        strAllowancePayCode = dt_Allow.Rows[i]["PAYCODE"].ToString();
                        strAllowanceDesc = dt_Allow.Rows[i]["DESC"].ToString();
                        strAllowanceIsFund = dt_Allow.Rows[i]["IS_FUND"].ToString();

                        // The NO key is read from the single-currency grid's DataKeys at the same
                        // index i.
                        if (gridviewallowsingle.Rows.Count > 0)
                        {
                            dt_Allow.Rows[i]["NO"] = gridviewallowsingle.DataKeys[i].Values["NO"];
                        }

                        dt_Allow.Rows[i]["PAYCODE"] = txtPayCode.Text.Trim().ToUpper();
                        dt_Allow.Rows[i]["DESC"] = lblAllowDesc.Text.Trim();
                        dt_Allow.Rows[i]["IS_FUND"] = lblAllowIsFund.Text.Trim().ToUpper();
                        dt_Allow.Rows[i]["FCURR_CODE"] = txtForeignCode.Text.Trim().ToUpper();
                        // SPLIT_AMT is stored as "T" or "F" from the checkbox.
                        dt_Allow.Rows[i]["SPLIT_AMT"] = chkSplitAmt.Checked ? "T" : "F";

                        // EXCHANGE_RATE is kept to six decimals, so "1.35" becomes "1.350000"; a
                        // blank or non-numeric rate is stored as "0.00".
                        if (txtExRate.Text.Trim() != "" && objLib.isNumeric(txtExRate.Text, System.Globalization.NumberStyles.Float))
                        {
                            dt_Allow.Rows[i]["EXCHANGE_RATE"] = string.Format("{0:F6}", Convert.ToDouble(txtExRate.Text));
                        }
                        else
                        {
                            dt_Allow.Rows[i]["EXCHANGE_RATE"] = "0.00";
                        }

                        if (txtFrequency.Text.Trim() != "")
                        {
                            dt_Allow.Rows[i]["FREQUENCY"] = string.Format("{0:F2}", Convert.ToDouble(txtFrequency.Text.Trim()));
                        }
                        else
                        {
                            dt_Allow.Rows[i]["FREQUENCY"] = string.Format("{0:F2}", 0);
                        }

                        // A non-blank rate that is not numeric leaves the row's previous RATE
                        // value in place; only blank input is reset to zero.
                        if (txtRate.Text.Trim() != "")
                        {
                            if (objLib.isNumeric(txtRate.Text, System.Globalization.NumberStyles.Float))
                            {
                                dt_Allow.Rows[i]["RATE"] = string.Format("{0:F" + dp + "}", Convert.ToDouble(txtRate.Text.Trim()));
                            }
                        }
                        else
                        {
                            dt_Allow.Rows[i]["RATE"] = string.Format("{0:F" + dp + "}", 0);
                        }

                        // nonMultiply is true when frequency or rate is blank, non-numeric or
                        // zero. In that case, and always for BASIC, the amount comes from the
                        // amount box instead of frequency times rate.
                        if (nonMultiply(txtFrequency.Text, txtRate.Text) || (string)dt_Allow.Rows[i]["PAYCODE"] == "BASIC")
                        {
                            //default to old value before calculation has been added, so later will not to calculate the GROSS base on 0 amount	
                            dt_Allow.Rows[i]["OLDVALUE"] = dt_Allow.Rows[i]["AMT_EE"].ToString();
                            // A missing or blank amount box stores "0.00"; a non-numeric amount
                            // leaves AMT_EE as it was.
                            if (null == txtAmount || txtAmount.Text.Trim() == "")
                            {
                                dt_Allow.Rows[i]["AMT_EE"] = "0.00";
                            }
                            else if (objLib.isNumeric(txtAmount.Text, System.Globalization.NumberStyles.Float))
                            {
                                dt_Allow.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Convert.ToDouble(txtAmount.Text.Trim()));
                            }

                            // For BASIC on a pay type starting with "D", the typed amount is
                            // replaced by frequency times the daily rate; for example, 20 days at
                            // 80.00 gives "1,600.00". A non-numeric frequency counts as 0.
                            if (txtPayCode.Text == "BASIC" && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "D")
                            {
                                double dailyrate = Convert.ToDouble(GetDailyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans));
                                dt_Allow.Rows[i]["AMT_EE"] = string.Format("{0:n2}", (objLib.isNumeric(txtFrequency.Text, System.Globalization.NumberStyles.Float) ? Convert.ToDouble(txtFrequency.Text) : 0) * dailyrate);
                            }
                            // The hourly case works the same way for pay types starting with "H":
                            // 160 hours at 12.50 gives "2,000.00".
                            if (txtPayCode.Text == "BASIC" && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "H")
                            {
                                double hourlyrate = Convert.ToDouble(GetHourlyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans));
                                double frequency = objLib.isNumeric(txtFrequency.Text, System.Globalization.NumberStyles.Float) ? Convert.ToDouble(txtFrequency.Text) : 0;
                                dt_Allow.Rows[i]["AMT_EE"] = string.Format("{0:n2}", frequency * hourlyrate);
                            }
                        }
                        else if (objLib.isNumeric(dt_Allow.Rows[i]["FREQUENCY"].ToString(), System.Globalization.NumberStyles.Float) && Convert.ToDouble(dt_Allow.Rows[i]["FREQUENCY"]) > 0 && objLib.isNumeric(dt_Allow.Rows[i]["RATE"].ToString(), System.Globalization.NumberStyles.Float) && Convert.ToDouble(dt_Allow.Rows[i]["RATE"]) > 0)
                        {
                            // Both values are positive here, so frequency "2.00" times rate
                            // "150.00" stores AMT_EE "300.00"; the n2 format adds group
                            // separators, so 1000 times 2.5 gives "2,500.00".
                            dt_Allow.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Convert.ToDouble(dt_Allow.Rows[i]["FREQUENCY"]) * Convert.ToDouble(dt_Allow.Rows[i]["RATE"]));
                        }

                        // FAMOUNT_EE is the amount times the stored exchange rate, kept to six
                        // decimals: 300.00 at 1.350000 gives "405.000000". With a blank rate box
                        // it is set to "0.00".
                        if (txtExRate.Text.Trim() != "" && objLib.isNumeric(dt_Allow.Rows[i]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float))
                        {
                            dt_Allow.Rows[i]["FAMOUNT_EE"] = string.Format("{0:n6}", Convert.ToDouble(dt_Allow.Rows[i]["AMT_EE"]) * Convert.ToDouble(dt_Allow.Rows[i]["EXCHANGE_RATE"]));
                        }
                        else
                        {
                            dt_Allow.Rows[i]["FAMOUNT_EE"] = string.Format("{0:n2}", 0);
                        }
                        // The converted amount is set only when a local currency is known, the row
                        // has a currency code and the code is not BASIC; otherwise CV_AMT_EE keeps
                        // its earlier value.
                        if (LOCAL_CURR_CODE.Trim() != string.Empty && txtForeignAmt.Text.Trim().ToUpper() != string.Empty && txtPayCode.Text.Trim() != "BASIC")
                        {
                            // A row already in local currency copies AMT_EE unchanged; any other
                            // currency multiplies by LEXCH, and a blank amount gives 0.
                            if (LOCAL_CURR_CODE.Trim() == txtForeignAmt.Text.Trim())
                            {
                                dt_Allow.Rows[i]["CV_AMT_EE"] = dt_Allow.Rows[i]["AMT_EE"];
                            }
                            else
                            {
                                dt_Allow.Rows[i]["CV_AMT_EE"] = dt_Allow.Rows[i]["AMT_EE"].ToString().Trim() != string.Empty ? Convert.ToDouble(dt_Allow.Rows[i]["AMT_EE"]) * LEXCH : 0;
                            }
                        }

                        // This branch runs only when the deleted-allowance table already exists in
                        // session, for a code other than BASIC.
                        if (txtPayCode.Text != "BASIC" && Session["tbldeletedallow"] != null)
                        {
                            if (i <= ((DataTable)Session["tblAllowance"]).Rows.Count - 1)
                            {
                                // The deleted-allowance table gets a row when a saved (non-INSERT)
                                // row's pay code has been changed. That row carries the old code,
                                // ID, description and fund flag, but every other column is copied
                                // from the row as just recomputed.
                                if (strAllowancePayCode.ToUpper().Trim() != txtPayCode.Text.ToUpper().Trim() && ((DataTable)Session["tblAllowance"]).Rows[i]["ROWSTATE"].ToString().Trim() != "INSERT" &&
                                    Session["tbldeletedallow"] != null)
                                {
                                    tbldeletedallow = (DataTable)Session["tbldeletedallow"];
                                    DataRow dr = tbldeletedallow.NewRow();
                                    dr["ID"] = ID;
                                    dr["PAYCODE"] = strAllowancePayCode;
                                    dr["DESC"] = strAllowanceDesc;
                                    dr["IS_FUND"] = strAllowanceIsFund;
                                    dr["FCURR_CODE"] = dt_Allow.Rows[i]["FCURR_CODE"];
                                    dr["SCURR_CODE"] = dt_Allow.Rows[i]["SCURR_CODE"];
                                    dr["SPLIT_AMT"] = dt_Allow.Rows[i]["SPLIT_AMT"];
                                    dr["EXCHANGE_RATE"] = dt_Allow.Rows[i]["EXCHANGE_RATE"];
                                    dr["FREQUENCY"] = dt_Allow.Rows[i]["FREQUENCY"];
                                    dr["RATE"] = dt_Allow.Rows[i]["RATE"];
                                    dr["AMT_EE"] = dt_Allow.Rows[i]["AMT_EE"];
                                    dr["OLDVALUE"] = dt_Allow.Rows[i]["AMT_EE"];
                                    dr["FAMOUNT_EE"] = dt_Allow.Rows[i]["FAMOUNT_EE"];
                                    dr["CV_AMT_EE"] = dt_Allow.Rows[i]["CV_AMT_EE"];
                                    dr["NO"] = dt_Allow.Rows[i]["NO"];
                                    dr["OT_TYPE"] = dt_Allow.Rows[i]["OT_TYPE"];
                                    tbldeletedallow.Rows.Add(dr);
                                    Session["tbldeletedallow"] = tbldeletedallow;
                                }
                            }
                        }//end if allow update

                        // The three deduction codes $DEDNPL, $DEDABS and $DEDHRS are never given a
                        // NO here.
                        if (txtPayCode.Text.Trim() != "$DEDNPL" && txtPayCode.Text.Trim() != "$DEDABS" && txtPayCode.Text.Trim() != "$DEDHRS")
                        {
                            if (i <= ((DataTable)Session["tblAllowance"]).Rows.Count - 1)
                            {
                                // A row that already has a non-zero NO keeps it. A new row with a
                                // pay code and an ID of "0" or blank gets a NO from
                                // GetSpecialAllowNo, and that value is also copied into ID.
                                if (dt_Allow.Rows[i]["NO"] != null && !string.IsNullOrEmpty(dt_Allow.Rows[i]["NO"].ToString()) && dt_Allow.Rows[i]["NO"].ToString().Trim() != "0")
                                {
                                    dt_Allow.Rows[i]["NO"] = dt_Allow.Rows[i]["NO"].ToString();
                                }
                                else if (dt_Allow.Rows[i]["ROWSTATE"].ToString().Trim() == "INSERT" && !string.IsNullOrEmpty(txtPayCode.Text))
                                {
                                    if (dt_Allow.Rows[i]["ID"].ToString() == "0" || String.IsNullOrEmpty(dt_Allow.Rows[i]["ID"].ToString().Trim()))
                                    {
                                        dt_Allow.Rows[i]["NO"] = GetSpecialAllowNo().ToString();
                                        dt_Allow.Rows[i]["ID"] = dt_Allow.Rows[i]["NO"];
                                    }
                                }
                            }
                        }

                        // Marking the row NORMAL means a later cancel, which removes only INSERT
                        // rows, will keep this row.
                        if (i <= ((DataTable)Session["tblAllowance"]).Rows.Count - 1)
                        {
                            dt_Allow.Rows[i]["ROWSTATE"] = "NORMAL";
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                }// end looping Row
                //Remove blank rows 
                DataTable mydt = dt_Allow.Clone();
                // Only rows with a non-null, non-empty PAYCODE are copied into a table with the
                // same schema, so blank new rows are dropped and the remaining rows keep their
                // order.
                foreach (DataRow r in dt_Allow.Select("PAYCODE IS NOT NULL AND PAYCODE <> ''"))
                {
                    DataRow row = mydt.NewRow();
                    row["ID"] = r["ID"];
                    row["PAYCODE"] = r["PAYCODE"];
                    row["DESC"] = r["DESC"];
                    row["IS_FUND"] = r["IS_FUND"];
                    row["SPLIT_AMT"] = r["SPLIT_AMT"];
                    row["FCURR_CODE"] = r["FCURR_CODE"];
                    row["SCURR_CODE"] = r["SCURR_CODE"];
                    row["EXCHANGE_RATE"] = r["EXCHANGE_RATE"];
                    row["FREQUENCY"] = r["FREQUENCY"];
                    row["RATE"] = r["RATE"];
                    row["AMT_EE"] = r["AMT_EE"];
                    row["FAMOUNT_EE"] = r["FAMOUNT_EE"];
                    row["CV_AMT_EE"] = r["CV_AMT_EE"];
                    row["OLDVALUE"] = r["OLDVALUE"];
                    row["LASTOP"] = r["LASTOP"];
                    row["ROWSTATE"] = r["ROWSTATE"];
                    row["NO"] = r["NO"];
                    row["OT_TYPE"] = r["OT_TYPE"];
                    mydt.Rows.Add(row);
                }
                dt_Allow = mydt.Copy();
                dt_AllowNew = dt_Allow.Copy();
                // The session keeps the real figures; only the copy dt_AllowNew has RATE, AMT_EE
                // and FAMOUNT_EE masked when hide-wage applies to this employee.
                Session["tblAllowance"] = dt_AllowNew;
                if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
                {
                    var lsColumn = new List<string>();
                    lsColumn.Add("RATE");
                    lsColumn.Add("AMT_EE");
                    lsColumn.Add("FAMOUNT_EE");
                    dt_AllowNew = RunObj.GetHideWageTable(lsColumn, dt_AllowNew);
                }
                // connFlag tells the CPF lookup whether the adapter is running inside a
                // transaction.
                bool connFlag = false;
                if (RunObj.TRANSACTIONS != null)
                {
                    connFlag = true;
                }
                // CPFREFERENCE is refreshed by reference for the current employee after the
                // allowances change.
                RunObj.GetEmployeeCPFReference(ref CPFREFERENCE, EMPCODE, connFlag);
                RunObj.CloseDB();
                // Re-enabling the add button and refreshing the prorated cell styling happen on
                // success here and again in the catch block.
                btnNewAllow.Enabled = true;
                UpdateProratedBackgroundCell();
            }
            catch (Exception ex)
            {
                // On failure, the adapter's connection is closed and the cell styling refreshed
                // before the message is rethrown as a new exception.
                RunObj.CloseDB();
                UpdateProratedBackgroundCell();
                ex.Message.ToString();
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Throws away unsaved new rows and rebinds the grid out of edit mode. Rows that were only
        /// edited keep their current values in the session table.
        /// </summary>
        protected void CancelAllowance()
        {
            DataTable dt_Allow = (DataTable)Session["tblAllowance"];
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
            DataTable dt_AllowCancelled = null;
            GridView gvAllow = (_bMultiCur) ? gridviewallow : gridviewallowsingle;
            //connect the database
            RunObj = new PayrollRunAdapter();
            _ALLOWInEditMode = false;

            //handle insert row - remove before cancel
            for (int i = dt_Allow.Rows.Count - 1; i >= 0; i--)
            {
                // The loop runs from the last row to the first, so deleting a row never skips or
                // shifts a row that has not been checked yet.
                if (dt_Allow.Rows[i] != null && dt_Allow.Rows[i]["ROWSTATE"].ToString().Trim() == "INSERT")
                {
                    dt_Allow.Rows[i].Delete();
                }
            }
            // AcceptChanges removes the rows marked deleted from the table, so the session table
            // and the bound copy no longer contain them.
            dt_Allow.AcceptChanges();
            dt_AllowCancelled = dt_Allow.Copy();
            Session["tblAllowance"] = dt_Allow;

            //Show the dummy figures instead of the actual figures (if ishidewage = T)
            dt_AllowCancelled = dt_Allow.Copy();
            // With hide-wage in effect, the grid is bound to a copy whose RATE, AMT_EE and
            // FAMOUNT_EE are masked, while the session table keeps the real figures.
            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {
                List<string> lsColumn = new List<string>();
                lsColumn.Add("RATE");
                lsColumn.Add("AMT_EE");
                lsColumn.Add("FAMOUNT_EE");
                dt_AllowCancelled = RunObj.GetHideWageTable(lsColumn, dt_AllowCancelled);
            }

            // reset highlight
            gvAllow.SelectedIndex = -1;

            // EditIndex -1 takes the grid out of edit mode, and SelectedIndex -1 above clears the
            // row highlight.
            gvAllow.EditIndex = -1;
            gvAllow.DataSource = dt_AllowCancelled;
            gvAllow.DataBind();
            btnNewAllow.Enabled = true;
            lblMessages.Text = string.Empty;
            UpdateProratedBackgroundCell();
            RunObj = null;

        }
        #endregion

        #endregion

        #region Ctl

        /// <summary>
        /// Any text change in the bound boxes sets the base page's Dirty flag.
        /// </summary>
        protected void txt_TextChanged(object sender, EventArgs e)
        {
            base.Dirty = true;

        }

        /// <summary>
        /// Appends one blank allowance row in INSERT state, puts it in edit mode and fills both
        /// lookup popups. Nothing happens when no employee is loaded in session.
        /// </summary>
        protected void btnNewAllow_Click(object sender, EventArgs e)
        {
            GridView gvAllow = (_bMultiCur) ? gridviewallow : gridviewallowsingle;
            if (Session["tblEmployee"] == null || ((DataTable)Session["tblEmployee"]).Rows.Count <= 0)
            {
                UpdateProratedBackgroundCell();
                return;
            }

            lblMessages.Text = "";
            DataTable dt = (DataTable)Session["tblAllowance"];
            DataRow dr = dt.NewRow();
            DataTable dtColumn = new DataTable();
            // ID and NO start as "0", and ROWSTATE is INSERT. A save later gives the row a NO and
            // ID; a cancel before that deletes it.
            dr["ID"] = "0";
            dr["PAYCODE"] = "";
            dr["DESC"] = "";
            dr["FCURR_CODE"] = "";
            dr["EXCHANGE_RATE"] = "";
            dr["SPLIT_AMT"] = "";
            dr["FREQUENCY"] = "";
            dr["RATE"] = "";
            dr["AMT_EE"] = "";
            dr["FAMOUNT_EE"] = "";
            dr["ROWSTATE"] = "INSERT";
            dr["LASTOP"] = "INSERT";
            dr["NO"] = "0";
            dr["OT_TYPE"] = "";
            // The session table is the same object as dt, so the new row is already in session
            // before the reassignment below.
            dt.Rows.Add(dr);
            Session["tblAllowance"] = dt;

            //edit index to highlight the newly added row
            gvAllow.EditIndex = dt.Rows.Count - 1;
            gvAllow.SelectedIndex = dt.Rows.Count - 1;
            gvAllow.DataSource = dt;
            gvAllow.DataBind();
            dtColumn.Columns.Add("ALLOW_CODE", Type.GetType("System.String"));
            dtColumn.Columns.Add("DESC", Type.GetType("System.String"));
            dtColumn.Columns.Add("IS_TAX", Type.GetType("System.String"));
            dtColumn.Columns.Add("IS_FUND", Type.GetType("System.String"));
            dtColumn.Columns.Add("IS_OT", Type.GetType("System.String"));
            dtColumn.Columns.Add("IS_NPL", Type.GetType("System.String"));
            dtColumn.Columns.Add("IS_GRP", Type.GetType("System.String"));
            dtColumn.Columns.Add("IS_PRORATE", Type.GetType("System.String"));
            dtColumn.Columns.Add("IS_FORMULA", Type.GetType("System.String"));
            Session["tblAllowance"] = dt;

            GridView grv = gvAllow;
            if (grv != null)
            {
                if (grv.Rows.Count > 0)
                {
                    GridViewRow row;

                    try
                    {
                        row = grv.Rows[gvAllow.SelectedIndex];
                    }
                    catch
                    {
                        row = grv.Rows[gvAllow.Rows.Count - 1];
                    }
                }
            }


            if (dr != null)
            {
                // The allowance-code popup is bound to the codes table held in session, replacing
                // the table built just above.
                dtColumn = (DataTable)Session["dtCodes"];
                if (gvAllowanceCodes != null)
                {
                    gvAllowanceCodes.DataSource = dtColumn;
                    gvAllowanceCodes.DataBind();
                }
                // The label uses "records" only for more than one row, so both 0 and 1 read
                // "record found!".
                if (dtColumn.Rows.Count > 1)
                {
                    lblSummaryCodeText.Text = dtColumn.Rows.Count.ToString() + " records found!";
                }
                else
                {
                    lblSummaryCodeText.Text = dtColumn.Rows.Count.ToString() + " record found!";
                }


                DataTable dtcurrency;
                if (Session["tblcurrency"] != null)
                {
                    dtcurrency = (DataTable)Session["tblcurrency"];
                }
                else
                {
                    dtcurrency = new DataTable();
                }
                if (gvForeignCodes != null)
                {
                    gvForeignCodes.DataSource = dtcurrency;
                    gvForeignCodes.DataBind();
                }
                // With no currency table in session, an empty table gives a count of 0.
                if (dtcurrency.Rows.Count > 1)
                {
                    lblSummaryForeignText.Text = dtcurrency.Rows.Count.ToString() + " records found!";
                }
                else
                {
                    lblSummaryForeignText.Text = dtcurrency.Rows.Count.ToString() + " record found!";
                }
            }

            UpdateProratedBackgroundCell();
        }

        #region Allowance

        /// <summary>
        /// Returns the largest integer ID in the table, skipping IDs that are not integers; IDs
        /// "3", "x" and "7" give 7. An empty table, or one where no ID is above zero, gives 0.
        /// </summary>
        protected int GetHighestID(DataTable dt)
        {
            int Count = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (isNumeric(dt.Rows[i]["ID"].ToString(), System.Globalization.NumberStyles.Integer))
                {
                    if (Convert.ToInt32(dt.Rows[i]["ID"]) > Count)
                    {
                        Count = Convert.ToInt32(dt.Rows[i]["ID"]);
                    }
                }
            }
            return Count;
        }

        /// <summary>
        /// Tests whether the text parses as a double under the current culture and the given number
        /// style, without throwing.
        /// </summary>
        protected bool isNumeric(string val, System.Globalization.NumberStyles NumberStyle)
        {
            Double result;
            return Double.TryParse(val, NumberStyle,
                System.Globalization.CultureInfo.CurrentCulture, out result);
        }

        /// <summary>
        /// Returns false only when both values, after removing commas, are numeric and non-zero;
        /// "1,000" and "2.5" give false, so the caller multiplies them. A blank, non-numeric or
        /// zero value on either side gives true.
        /// </summary>
        protected bool nonMultiply(string val1, string val2)
        {
            bool Chck1 = false;
            bool Chck2 = false;
            val1 = val1.Replace(",", "");
            val2 = val2.Replace(",", "");
            if (val1 != null && val1.Trim() != "")
            {
                if (isNumeric(val1, System.Globalization.NumberStyles.Float) == true)
                {
                    if (Convert.ToDouble(val1) != 0)
                        Chck1 = true;
                }
            }
            if (val2 != null && val2.Trim() != "")
            {
                if (isNumeric(val2, System.Globalization.NumberStyles.Float) == true)
                {
                    if (Convert.ToDouble(val2) != 0)
                        Chck2 = true;
                }
            }
            if (Chck1 && Chck2)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Handles a pick in the foreign-currency popup. It writes the chosen code into the
        /// allowance row selected by the SelectPopupForeign row command, then fills that row's
        /// exchange rate and shows the foreign amount.
        /// </summary>
        protected void gvForeignCodes_SelectedIndexChanged(object sender, EventArgs e)
        {
            double Rate, Amount, FAmt;
            GridView gvForeignCodes = (GridView)sender;
            // gvAllow starts as the sender only to have a value, and is then replaced by the
            // allowance grid that matches the currency mode.
            GridView gvAllow = (GridView)sender;
            string strForeignCode = "";
            if (_bMultiCur)
            {
                gvAllow = this.gridviewallow;
            }
            else
            {
                gvAllow = this.gridviewallowsingle;
            }
            if (gvForeignCodes != null)
            {
                if (gvForeignCodes.SelectedValue != null)
                {
                    strForeignCode = gvForeignCodes.SelectedValue.ToString();
                }
            }

            ((TextBox)gvAllow.Rows[gvAllow.SelectedIndex].FindControl("txtForeign")).Text = strForeignCode.Trim();
            TextBox txtExRate = ((TextBox)gvAllow.Rows[gvAllow.SelectedIndex].FindControl("txtallowexchange"));
            TextBox txtAllowAmt = ((TextBox)gvAllow.Rows[gvAllow.SelectedIndex].FindControl("txtallowamount"));
            Label lblForeignAmt = ((Label)gvAllow.Rows[gvAllow.SelectedIndex].FindControl("lblallowforeign"));

            if (FCURR_CODE == null) FCURR_CODE = "";
            if (strForeignCode == null) strForeignCode = "";

            // The rate is read through a connection opened for this lookup alone and closed right
            // after, keyed by the chosen code, the page currency and PERIOD; if no rate exists, 0
            // is used.
            NewConnection(false);
            _EXRATE EXrate = new _EXRATE(CONNECTIONS, TRANSACTIONS);
            if (EXrate.LoadByKey(strForeignCode.Trim(), FCURR_CODE, PERIOD))
            {
                EXrate.Rewind();
                Rate = EXrate.EX_RATE;
            }
            else
            {
                Rate = 0;
            }
            EndConnection();
            txtExRate.Text = string.Format("{0:n6}", Rate);
            try
            {
                // A blank or non-numeric amount counts as 0, so with an amount of 500 and a rate
                // of 1.2 the label shows "600.00", but with no amount it shows "0.00".
                Amount = Convert.ToDouble(txtAllowAmt.Text);
            }
            catch
            {
                Amount = 0;
            }
            try
            {
                FAmt = Amount * Rate;
            }
            catch
            {
                FAmt = 0;
            }
            lblForeignAmt.Text = string.Format("{0:n2}", FAmt);
            // Clearing the popup's selection lets the same currency be picked again next time, and
            // the popup is closed.
            gvForeignCodes.SelectedIndex = -1;
            mpeForeign.Hide();
        }

        /// <summary>
        /// Handles the allowance grid's row buttons; each command's argument is the row index it
        /// works on.
        /// </summary>
        protected void gridviewallow_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            RunObj = new PayrollRunAdapter();
            GridView gvAllow = (GridView)sender;


            if (e.CommandName == "Edit")
            {
                // Edit marks the underlying row, reached through the table's default view, as EDIT
                // in the session table. The grid is then bound to a copy made before that mark, so
                // the copy shows the previous ROWSTATE.
                int nCurrentPage = Convert.ToInt32((string)e.CommandArgument);
                DataTable dt_Allow = (DataTable)Session["tblAllowance"];
                DataTable dt_AllowNew = dt_Allow.Copy();

                GridViewRow myGridViewRow = gvAllow.Rows[nCurrentPage];
                if ((dt_Allow != null) & (dt_Allow.Rows.Count > 0))
                {
                    dt_Allow.DefaultView[nCurrentPage].Row["ROWSTATE"] = "EDIT";
                    dt_Allow.DefaultView[nCurrentPage].Row["LASTOP"] = "EDIT";
                }
                gvAllow.Columns[2].ItemStyle.Wrap = true;
                gvAllow.EditIndex = nCurrentPage;
                gvAllow.DataSource = dt_AllowNew;
                gvAllow.DataBind();
                gvAllow.SelectedIndex = gvAllow.EditIndex;
            }
            else if (e.CommandName == "Delete")
            {
                // Delete only selects the row here.
                int nCurrentPage = Convert.ToInt32((string)e.CommandArgument);
                gvAllow.SelectedIndex = nCurrentPage;
            }
            else if (e.CommandName == "SelectPopupAllowance")
            {
                // Both popup commands first select the row, because the popup handlers later write
                // into the grid's selected row.
                int SelectID = Convert.ToInt32((string)e.CommandArgument);
                gvAllow.SelectedIndex = SelectID;
                this.MPE.Show();
            }

            else if (e.CommandName == "SelectPopupForeign")
            {
                int SelectID = Convert.ToInt32((string)e.CommandArgument);
                gvAllow.SelectedIndex = SelectID;
                this.mpeForeign.Show();
            }
            RunObj = null;
        }

        /// <summary>
        /// Leaves edit mode and deletes unsaved INSERT rows in the same way as CancelAllowance, but
        /// binds the session table itself, without hide-wage masking.
        /// </summary>
        protected void gridviewallow_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            btnNewAllow.Enabled = true;
            DataTable dt_Allow = (DataTable)Session["tblAllowance"];
            GridView gvAllow = null;

            if (_bMultiCur)
            {
                gvAllow = this.gridviewallow;
            }
            else
            {
                gvAllow = this.gridviewallowsingle;
            }

            // The loop runs backwards so that deleting rows does not shift the rows still to be
            // checked, and AcceptChanges then removes the deleted rows from the table.
            for (int i = dt_Allow.Rows.Count - 1; i >= 0; i--)
            {
                if (dt_Allow.Rows[i] != null && dt_Allow.Rows[i]["ROWSTATE"].ToString().Trim() == "INSERT")
                {
                    dt_Allow.Rows[i].Delete();
                }
            }
            dt_Allow.AcceptChanges();
            Session["tblAllowance"] = dt_Allow;

            //Reset highlight
            gvAllow.SelectedIndex = -1;

            gvAllow.EditIndex = -1;
            gvAllow.DataSource = dt_Allow;
            gvAllow.DataBind();
            lblMessages.Text = string.Empty;
            UpdateProratedBackgroundCell();
        }
        #endregion

        #endregion
    }
}
