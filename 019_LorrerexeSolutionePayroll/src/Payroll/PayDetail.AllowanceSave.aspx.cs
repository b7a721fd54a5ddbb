/*
 * Saves, cancels and adds rows in the pay detail allowance grid, keeping the allowance table in
 * Session["tblAllowance"] in step with whichever of the two grids _bMultiCur selects. Each handler
 * reads that table, changes rows tagged by ROWSTATE (INSERT, EDIT, NORMAL), stores it back and
 * rebinds the grid. A new row goes in as INSERT and opens for editing. Cancelling removes INSERT
 * rows. Saving reads each grid row's controls by index, works out currency, rates and amounts,
 * records replaced codes in Session["tbldeletedallow"] and drops rows that have no code.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;
using System.Collections.Generic;

using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.InterfaceReport;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollScript;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : EPayrollBasePage, ICallbackEventHandler
    {
        /// <summary>
        /// Copies what was typed in each grid row into the matching session row, works out the
        /// amounts, then keeps only rows that have a code. If any row fails, the whole save stops:
        /// the message is shown in a message box and the exception is rethrown, so callers must
        /// expect an exception.
        /// </summary>
        protected void SaveAllowance()
        {

            GridView gvAllowance = null;

            // This is the session table itself, not a copy, so every change below alters session
            // state directly.
            DataTable dtAllowance = (DataTable)Session["tblAllowance"];
            // Untouched snapshot taken before any edits. It supplies the earlier AMT_EE for
            // OLDVALUE and is put back into session when a code turns out to be unknown.
            DataTable dtTempAllowance = ((DataTable)Session["tblAllowance"]).Copy();
            TextBox tbCode = null;
            TextBox tbFrequency = null;
            // These labels only hold the current row's description and fund flag as text; they are
            // never added to the page.
            Label lblAllowDesc = new Label();
            Label lblAllowIsFund = new Label();

            TextBox tbRate = null;
            TextBox tbAmount = null;
            TextBox tbForeign = null;
            TextBox tbExchange = null;
            DataTable tblBlankAllow = null;

            CheckBox chkSplitAmt = null;
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];

            // These hold the row's code, description and fund flag as they were before this save
            // overwrites them, so a replaced code can be recorded as deleted.
            string ID = "", PAYCODE = "", ALLOWDESC = "", IS_FUND = "";

            // The edit-mode flag is cleared first, so it stays cleared even when the save later
            // fails.
            _ALLOWInEditMode = false;

            Library L = new Library();



            // Both grids expose the same row controls, so the rest of the method works on
            // whichever one is active.
            if (_bMultiCur == true)
            {
                gvAllowance = (GridView)gridviewallow;
            }
            else
            {
                gvAllowance = (GridView)gridviewallowsingle;
            }

            RunObj = new PayrollRunAdapter();
            // Reuses the page's open connection and transaction so the reads share them; otherwise
            // the adapter opens its own. Both the success path and the catch close it.
            if (CONNECTIONS != null && CONNECTIONS.State == ConnectionState.Open)
            {
                RunObj.CONNECTIONS = CONNECTIONS;
                RunObj.TRANSACTIONS = TRANSACTIONS;
                RunObj.DB.dbConn = CONNECTIONS;
                RunObj.DB.dbTrans = TRANSACTIONS;
                RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            }
            else
                RunObj.OpenDB(true);

            // Number of decimals for RATE, inserted into a format string below; for example "4"
            // makes the format {0:F4}.
            string d_dp_2_no = RunObj.GetDecimalPlaces(EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country, true).Trim();

            // The local currency code is loaded from the company profile only in multi-currency
            // mode. Otherwise LOCAL_CURR_CODE keeps whatever value it already had, which decides
            // the CV_AMT_EE step.
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                _PAYPARA1 _Payarar = new _PAYPARA1(CONNECTIONS, TRANSACTIONS);

                if (_Payarar.LoadByKey(EPayrollSession.sCompanyProfileCode))
                {
                    LOCAL_CURR_CODE = _Payarar.LOCAL_CURR_CODE;
                }

                _Payarar = null;
            }

            try
            {
                // Grid row i is read for table row i. This lines up only while the grid is bound
                // to this same table in the same order, as the handlers in this class bind it.
                for (int i = 0; i < dtAllowance.Rows.Count; i++)
                {
                    try
                    {
                        double currencyrate = 0;
                        // OLDVALUE first takes the amount stored before this save. Rows that take
                        // the typed-amount path below set it again from the untouched copy.
                        dtAllowance.Rows[i]["OLDVALUE"] = dtAllowance.Rows[i]["AMT_EE"];
                        // A row is skipped only when both the edit textbox and the display label
                        // show no code. Such blank rows are dropped later by the PAYCODE filter.
                        if (((TextBox)gvAllowance.Rows[i].FindControl("txtCode")) == null || string.IsNullOrEmpty(((TextBox)gvAllowance.Rows[i].FindControl("txtCode")).Text))
                        {
                            if (((Label)gvAllowance.Rows[i].FindControl("lblAllowanceCode1")) == null || string.IsNullOrEmpty(((Label)gvAllowance.Rows[i].FindControl("lblAllowanceCode1")).Text))
                            {
                                continue;
                            }
                        }
                        tbCode = (TextBox)gvAllowance.Rows[i].FindControl("txtCode");
                        tbForeign = (TextBox)gvAllowance.Rows[i].FindControl("txtForeign");
                        tbExchange = (TextBox)gvAllowance.Rows[i].FindControl("txtallowexchange");

                        // Description and fund flag come from grid cells 1 and 2 and are
                        // HTML-decoded, because bound cell text is encoded.
                        lblAllowDesc.Text = HttpUtility.HtmlDecode(gvAllowance.Rows[i].Cells[1].Text.Trim());
                        lblAllowIsFund.Text = HttpUtility.HtmlDecode(gvAllowance.Rows[i].Cells[2].Text.Trim());

                        // When a code was typed but no description is shown, the allowance is
                        // looked up by that code and the first four characters of PERIOD.
                        if (lblAllowDesc.Text.Trim() == "" && tbCode != null && !string.IsNullOrEmpty(tbCode.Text))
                        {
                            DataTable dt = new DataTable();

                            RunObj.GetTRXAllowanceData(true, tbCode.Text.Trim(), PERIOD.Substring(0, 4), ref dt);

                            lblAllowDesc.Text = dt.Rows.Count > 0 && !string.IsNullOrEmpty(dt.Rows[0]["DESC"].ToString()) ? dt.Rows[0]["DESC"].ToString() : "";
                            lblAllowIsFund.Text = dt.Rows.Count > 0 && !string.IsNullOrEmpty(dt.Rows[0]["IS_FUND"].ToString()) ? dt.Rows[0]["IS_FUND"].ToString() : "";
                        }

                        // No description means the code is unknown. Session gets the untouched
                        // copy back, which discards changes already made to earlier rows, and the
                        // throw ends the save.
                        if (string.IsNullOrEmpty(lblAllowDesc.Text))
                        {
                            dtAllowance = (DataTable)dtTempAllowance;
                            Session["tblAllowance"] = dtTempAllowance;
                            throw new Exception("Code " + tbCode.Text + " does not exist in allowance table!");
                        }

                        #region Foreign currency and exchange rate
                        // With a base currency set, a foreign code equal to it gets rate 1.
                        // Otherwise the rate is looked up only if the exchange box was left blank,
                        // so a typed rate is kept. A separate rate to the local currency feeds
                        // CV_AMT_EE below.
                        if (!string.IsNullOrEmpty(FCURR_CODE))
                        {
                            if (tbForeign.Text.Trim() != "")
                            {
                                if (tbForeign.Text.Trim().ToUpper() == FCURR_CODE.Trim().ToUpper())
                                {
                                    tbExchange.Text = "1";
                                }
                                else if (tbExchange.Text == string.Empty)
                                {
                                    tbExchange.Text = string.Format("{0:F6}", RunObj.GetExchangeRate(tbForeign.Text.Trim(), FCURR_CODE, PERIOD));
                                }
                                if (tbForeign.Text.Trim() != LOCAL_CURR_CODE.Trim())
                                {
                                    // currencyrate stays 0 when the foreign code is blank or
                                    // equals the local currency.
                                    currencyrate = RunObj.GetExchangeRate(tbForeign.Text.Trim(), LOCAL_CURR_CODE, PERIOD);
                                }
                            }

                        }
                        else if (!string.IsNullOrEmpty(tbExchange.Text) && L.isNumeric(tbExchange.Text.Trim(), System.Globalization.NumberStyles.Float))
                        {
                            // With no base currency, a numeric rate is normalised to six decimals,
                            // e.g. "1.5" becomes "1.500000"; anything else becomes zero.
                            tbExchange.Text = string.Format("{0:F6}", Convert.ToDouble(tbExchange.Text.Trim()));
                        }
                        else
                        {
                            tbExchange.Text = string.Format("{0:F6}", 0);
                        }
                        #endregion

                        tbFrequency = (TextBox)gvAllowance.Rows[i].FindControl("txtFrequency");
                        chkSplitAmt = (CheckBox)gvAllowance.Rows[i].FindControl("chkSplitAmt");

                        // Both branches find the same controls. When wages are hidden for this
                        // employee, the rate and amount boxes are also switched to single-line
                        // text mode.
                        if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE) == false)
                        {
                            tbRate = (TextBox)gvAllowance.Rows[i].FindControl("txtRate");
                            tbAmount = (TextBox)gvAllowance.Rows[i].FindControl("txtallowamount");
                            tbForeign = (TextBox)gvAllowance.Rows[i].FindControl("txtForeign");
                        }
                        else
                        {

                            tbRate = (TextBox)gvAllowance.Rows[i].FindControl("txtRate");
                            tbAmount = (TextBox)gvAllowance.Rows[i].FindControl("txtallowamount");
                            tbRate.TextMode = TextBoxMode.SingleLine;
                            tbAmount.TextMode = TextBoxMode.SingleLine;


                            tbForeign = (TextBox)gvAllowance.Rows[i].FindControl("txtForeign");
                        }

                        ID = dtAllowance.Rows[i]["ID"].ToString();
                        PAYCODE = dtAllowance.Rows[i]["PAYCODE"].ToString();
                        ALLOWDESC = dtAllowance.Rows[i]["DESC"].ToString();
                        IS_FUND = dtAllowance.Rows[i]["IS_FUND"].ToString();

                        // NO is read from the single-currency grid's data keys at the same index,
                        // whichever grid is active.
                        if (gridviewallowsingle.Rows.Count > 0)
                        {
                            dtAllowance.Rows[i]["NO"] = gridviewallowsingle.DataKeys[i].Values["NO"];
                        }

                        // Code and fund flag are stored in upper case, so the "BASIC" check just
                        // below reads the upper-cased stored value.
                        dtAllowance.Rows[i]["PAYCODE"] = tbCode.Text.Trim().ToUpper();
                        dtAllowance.Rows[i]["DESC"] = lblAllowDesc.Text.Trim();
                        dtAllowance.Rows[i]["IS_FUND"] = lblAllowIsFund.Text.Trim().ToUpper();

                        // An empty amount becomes "0.00". A number is formatted with two decimals
                        // and group separators, e.g. 1234.5 gives "1,234.50". Non-numeric text
                        // leaves the stored amount unchanged.
                        if (tbAmount == null || tbAmount.Text.Trim() == "")
                        {
                            dtAllowance.Rows[i]["AMT_EE"] = "0.00";
                        }
                        else if (L.isNumeric(tbAmount.Text, System.Globalization.NumberStyles.Float))
                        {
                            dtAllowance.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Convert.ToDouble(tbAmount.Text.Trim()));
                        }

                        // BASIC is stored in the base currency and ignores any foreign code typed
                        // for it.
                        if ((string)dtAllowance.Rows[i]["PAYCODE"] == "BASIC")
                        {
                            dtAllowance.Rows[i]["SCURR_CODE"] = FCURR_CODE;
                        }
                        else
                        {
                            dtAllowance.Rows[i]["SCURR_CODE"] = tbForeign.Text.Trim().ToUpper();
                        }

                        dtAllowance.Rows[i]["FCURR_CODE"] = FCURR_CODE;
                        dtAllowance.Rows[i]["SPLIT_AMT"] = chkSplitAmt.Checked ? "T" : "F";

                        // EXCHANGE_RATE is kept as six-decimal text so that the FAMOUNT_EE step
                        // below can multiply by it.
                        if (tbExchange.Text.Trim() != "" && L.isNumeric(tbExchange.Text, System.Globalization.NumberStyles.Float))
                        {
                            dtAllowance.Rows[i]["EXCHANGE_RATE"] = string.Format("{0:F6}", Convert.ToDouble(tbExchange.Text));
                        }
                        else
                        {
                            dtAllowance.Rows[i]["EXCHANGE_RATE"] = "0.00";
                        }

                        // Frequency is converted without a numeric check. Non-numeric text throws
                        // here and ends the save through the catch blocks.
                        if (tbFrequency.Text.Trim() != "")
                        {
                            dtAllowance.Rows[i]["FREQUENCY"] = string.Format("{0:F2}", Convert.ToDouble(tbFrequency.Text.Trim()));
                        }
                        else
                        {
                            dtAllowance.Rows[i]["FREQUENCY"] = string.Format("{0:F2}", 0);
                        }


                        // A blank rate becomes zero with d_dp_2_no decimals. Non-numeric text
                        // leaves the stored rate as it was.
                        if (tbRate.Text.Trim() != "")
                        {
                            if (L.isNumeric(tbRate.Text, System.Globalization.NumberStyles.Float))
                                dtAllowance.Rows[i]["RATE"] = string.Format("{0:F" + d_dp_2_no + "}", Convert.ToDouble(tbRate.Text.Trim()));

                        }
                        else
                        {
                            dtAllowance.Rows[i]["RATE"] = string.Format("{0:F" + d_dp_2_no + "}", 0);
                        }

                        // The amount comes from the textbox unless frequency and rate are both
                        // non-zero numbers; BASIC always takes this path. For example, frequency
                        // "2" with a blank rate keeps the typed amount, while "3" and "25.5" go to
                        // the multiply branch.
                        if (nonMultiply(tbFrequency.Text, tbRate.Text) || (string)dtAllowance.Rows[i]["PAYCODE"] == "BASIC")
                        {
                            // OLDVALUE is taken from the snapshot made before any edits.
                            dtAllowance.Rows[i]["OLDVALUE"] = dtTempAllowance.Rows[i]["AMT_EE"].ToString();

                            if (tbAmount == null || tbAmount.Text.Trim() == "")
                            {
                                dtAllowance.Rows[i]["AMT_EE"] = "0.00";
                            }
                            else if (L.isNumeric(tbAmount.Text, System.Globalization.NumberStyles.Float))
                            {
                                dtAllowance.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Convert.ToDouble(tbAmount.Text.Trim()));
                            }

                            // For a BASIC row whose PAY_TYPE starts with D, the amount is the
                            // frequency in days times the daily rate, e.g. 10 × 80 gives "800.00".
                            // A non-numeric frequency counts as zero days.
                            if (tbCode.Text == "BASIC" && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "D")
                            {
                                double daily_rate = Convert.ToDouble(GetDailyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans));
                                double days = L.isNumeric(tbFrequency.Text, System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tbFrequency.Text) : 0;
                                dtAllowance.Rows[i]["AMT_EE"] = string.Format("{0:n2}", days * daily_rate);
                            }

                            // The same rule for a PAY_TYPE starting with H, in hours: 7.5 hours at
                            // an hourly rate of 20 gives "150.00".
                            if (tbCode.Text == "BASIC" && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "H")
                            {
                                double hourly_rate = Convert.ToDouble(GetHourlyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans));
                                double hours = L.isNumeric(tbFrequency.Text, System.Globalization.NumberStyles.Float) ? Convert.ToDouble(tbFrequency.Text) : 0;
                                dtAllowance.Rows[i]["AMT_EE"] = string.Format("{0:n2}", hours * hourly_rate);
                            }
                        }
                        else if (L.isNumeric(dtAllowance.Rows[i]["FREQUENCY"].ToString(), System.Globalization.NumberStyles.Float))
                        {
                            // When both values are positive, AMT_EE is frequency × rate, e.g. 3.00
                            // × 25.50 gives "76.50". If either is negative, the amount taken from
                            // the textbox above stays.
                            if (Convert.ToDouble(dtAllowance.Rows[i]["FREQUENCY"]) > 0 && L.isNumeric(dtAllowance.Rows[i]["RATE"].ToString(), System.Globalization.NumberStyles.Float))
                            {
                                if (Convert.ToDouble(dtAllowance.Rows[i]["RATE"]) > 0)
                                    dtAllowance.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Convert.ToDouble(dtAllowance.Rows[i]["FREQUENCY"]) * Convert.ToDouble(dtAllowance.Rows[i]["RATE"]));
                            }
                        }

                        // The foreign amount is AMT_EE × EXCHANGE_RATE in six decimals.
                        // AllowThousands lets an amount like "1,234.50" pass the check, so
                        // 1,234.50 × 1.500000 gives "1,851.750000".
                        if (tbExchange.Text.Trim() != "" && L.isNumeric(dtAllowance.Rows[i]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands))
                        {
                            dtAllowance.Rows[i]["FAMOUNT_EE"] = string.Format("{0:n6}", Convert.ToDouble(dtAllowance.Rows[i]["AMT_EE"]) * Convert.ToDouble(dtAllowance.Rows[i]["EXCHANGE_RATE"]));
                        }
                        else
                        {
                            dtAllowance.Rows[i]["FAMOUNT_EE"] = string.Format("{0:n2}", 0);
                        }

                        // For non-BASIC rows where both codes are set, the converted amount copies
                        // AMT_EE when the currency is the local one, and otherwise uses AMT_EE ×
                        // currencyrate. Rows that fail the condition keep their earlier CV_AMT_EE.
                        if (LOCAL_CURR_CODE.Trim() != string.Empty && tbForeign.Text.Trim().ToUpper() != string.Empty && tbCode.Text.Trim() != "BASIC")
                        {
                            if (LOCAL_CURR_CODE.Trim() == tbForeign.Text.Trim())
                            {
                                dtAllowance.Rows[i]["CV_AMT_EE"] = dtAllowance.Rows[i]["AMT_EE"];
                            }
                            else
                            {
                                dtAllowance.Rows[i]["CV_AMT_EE"] = dtAllowance.Rows[i]["AMT_EE"].ToString().Trim() != string.Empty ? Convert.ToDouble(dtAllowance.Rows[i]["AMT_EE"]) * currencyrate : 0;
                            }
                        }

                        // When a saved (non-INSERT) row's code was changed, the old code is
                        // appended to the deleted list and the new code stays on the row. This
                        // happens only if that list already exists in session.
                        if (tbCode.Text != "BASIC" && Session["tbldeletedallow"] != null)
                        {
                            // Session["tblAllowance"] is dtAllowance at this point, so i is within
                            // range for each row of the loop.
                            if (i <= ((DataTable)Session["tblAllowance"]).Rows.Count - 1)
                            {
                                if (PAYCODE.ToUpper().Trim() != tbCode.Text.ToUpper().Trim())
                                {
                                    if (((DataTable)Session["tblAllowance"]).Rows[i]["ROWSTATE"].ToString().Trim() != "INSERT")
                                    {
                                        if (Session["tbldeletedallow"] != null)
                                        {
                                            tbldeletedallow = (DataTable)Session["tbldeletedallow"];
                                            DataRow rowdeleted = tbldeletedallow.NewRow();
                                            rowdeleted["ID"] = ID;
                                            rowdeleted["PAYCODE"] = PAYCODE;
                                            // ID, code, description and fund flag are the old
                                            // values captured before the overwrite. The other
                                            // fields carry this save's new values.
                                            rowdeleted["DESC"] = ALLOWDESC;
                                            rowdeleted["IS_FUND"] = IS_FUND;
                                            rowdeleted["FCURR_CODE"] = dtAllowance.Rows[i]["FCURR_CODE"];
                                            rowdeleted["SCURR_CODE"] = dtAllowance.Rows[i]["SCURR_CODE"];
                                            rowdeleted["SPLIT_AMT"] = dtAllowance.Rows[i]["SPLIT_AMT"];
                                            rowdeleted["EXCHANGE_RATE"] = dtAllowance.Rows[i]["EXCHANGE_RATE"];
                                            rowdeleted["FREQUENCY"] = dtAllowance.Rows[i]["FREQUENCY"];
                                            rowdeleted["RATE"] = dtAllowance.Rows[i]["RATE"];
                                            rowdeleted["AMT_EE"] = dtAllowance.Rows[i]["AMT_EE"];
                                            rowdeleted["OLDVALUE"] = dtAllowance.Rows[i]["AMT_EE"];
                                            rowdeleted["FAMOUNT_EE"] = dtAllowance.Rows[i]["FAMOUNT_EE"];
                                            rowdeleted["CV_AMT_EE"] = dtAllowance.Rows[i]["CV_AMT_EE"];
                                            rowdeleted["NO"] = dtAllowance.Rows[i]["NO"];
                                            rowdeleted["OT_TYPE"] = dtAllowance.Rows[i]["OT_TYPE"];
                                            tbldeletedallow.Rows.Add(rowdeleted);
                                            Session["tbldeletedallow"] = tbldeletedallow;
                                        }
                                    }
                                }
                            }
                        }

                        // The $DEDNPL, $DEDABS and $DEDHRS codes are never numbered. A row with a
                        // non-zero NO keeps it. A new row with no ID gets a number from
                        // GetSpecialAllowNo, which also becomes its ID.
                        if (tbCode.Text.Trim() != "$DEDNPL" && tbCode.Text.Trim() != "$DEDABS" && tbCode.Text.Trim() != "$DEDHRS")
                        {
                            if (i <= ((DataTable)Session["tblAllowance"]).Rows.Count - 1)
                            {
                                if (dtAllowance.Rows[i]["NO"] != null && !string.IsNullOrEmpty(dtAllowance.Rows[i]["NO"].ToString()) && dtAllowance.Rows[i]["NO"].ToString().Trim() != "0")
                                {
                                    dtAllowance.Rows[i]["NO"] = dtAllowance.Rows[i]["NO"].ToString();
                                }
                                else if (dtAllowance.Rows[i]["ROWSTATE"].ToString().Trim() == "INSERT")
                                {
                                    if (!string.IsNullOrEmpty(tbCode.Text))
                                    {
                                        if (dtAllowance.Rows[i]["ID"].ToString().Equals("0") || dtAllowance.Rows[i]["ID"].ToString().Trim() == "")
                                        {
                                            dtAllowance.Rows[i]["NO"] = GetSpecialAllowNo().ToString();
                                            dtAllowance.Rows[i]["ID"] = dtAllowance.Rows[i]["NO"];
                                        }
                                    }
                                }
                            }
                        }

                        if (i <= ((DataTable)Session["tblAllowance"]).Rows.Count - 1)
                        {
                            // Marks the processed row as saved, so a later cancel no longer
                            // removes it as an INSERT.
                            dtAllowance.Rows[i]["ROWSTATE"] = "NORMAL";
                        }

                    }
                    catch (Exception ex)
                    {
                        // Only the message is carried on; the outer catch shows it and rethrows.
                        throw new Exception(ex.Message);
                    }


                }

                // Rebuilds the table from rows that have a code, which drops blank rows that were
                // added but never filled.
                DataTable dt0 = dtAllowance.Clone();
                foreach (DataRow dr in dtAllowance.Select("PAYCODE IS NOT NULL AND PAYCODE <> ''"))
                {

                    DataRow dr0 = dt0.NewRow();
                    dr0["ID"] = dr["ID"];
                    dr0["PAYCODE"] = dr["PAYCODE"];
                    dr0["DESC"] = dr["DESC"];
                    dr0["IS_FUND"] = dr["IS_FUND"];
                    dr0["SPLIT_AMT"] = dr["SPLIT_AMT"];
                    dr0["FCURR_CODE"] = dr["FCURR_CODE"];
                    dr0["SCURR_CODE"] = dr["SCURR_CODE"];
                    dr0["EXCHANGE_RATE"] = dr["EXCHANGE_RATE"];
                    dr0["FREQUENCY"] = dr["FREQUENCY"];
                    dr0["RATE"] = dr["RATE"];
                    dr0["AMT_EE"] = dr["AMT_EE"];
                    dr0["FAMOUNT_EE"] = dr["FAMOUNT_EE"];
                    dr0["CV_AMT_EE"] = dr["CV_AMT_EE"];
                    dr0["OLDVALUE"] = dr["OLDVALUE"];
                    dr0["LASTOP"] = dr["LASTOP"];
                    dr0["ROWSTATE"] = dr["ROWSTATE"];
                    dr0["NO"] = dr["NO"];
                    dr0["OT_TYPE"] = dr["OT_TYPE"];
                    dt0.Rows.Add(dr0);

                }
                dtAllowance = dt0.Copy(); ///replacing the main table with this. 
                tblBlankAllow = dtAllowance.Copy();
                // Session receives the unmasked values; the hidden-wage masking below works on its
                // own copy.
                Session["tblAllowance"] = tblBlankAllow;


                if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
                {
                    List<string> ListName = new List<string>();
                    ListName.Add("RATE");
                    ListName.Add("AMT_EE");
                    ListName.Add("FAMOUNT_EE");
                    tblBlankAllow = RunObj.GetHideWageTable(ListName, tblBlankAllow);
                }


                // blnUse tells GetEmployeeCPFReference whether a transaction is attached; the
                // result goes into CPFREFERENCE.
                bool blnUse = false;
                if (RunObj.TRANSACTIONS != null)
                {
                    blnUse = true;
                }
                RunObj.GetEmployeeCPFReference(ref CPFREFERENCE, EMPCODE, blnUse);
                RunObj.CloseDB();

                btnNewAllow.Enabled = true;
                UpdateProratedBackgroundCell();
            }
            catch (Exception ex)
            {
                RunObj.CloseDB();
                UpdateProratedBackgroundCell();
                string message = ex.Message.ToString();
                // The error is shown on the page and then rethrown, so the caller also sees the
                // failure.
                MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, message);
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Leaves edit mode and discards rows added since the last save. Only rows still marked
        /// INSERT are removed; a row marked EDIT stays with that state.
        /// </summary>
        protected void CancelAllowance()
        {
            DataTable dtAllowance = (DataTable)Session["tblAllowance"];
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
            DataTable dtTempTable = null;
            GridView gvAllowance = _bMultiCur ? gridviewallow : gridviewallowsingle;

            RunObj = new PayrollRunAdapter();

            _ALLOWInEditMode = false;

            for (int i = dtAllowance.Rows.Count - 1; i >= 0; i--)
            {
                if (dtAllowance.Rows[i] != null)
                {
                    if (dtAllowance.Rows[i]["ROWSTATE"].ToString().Trim() == "INSERT")
                    {
                        // Delete marks the row, or removes a newly added one at once. The loop
                        // runs backwards, so the indexes still to visit stay valid.
                        dtAllowance.Rows[i].Delete();
                    }
                }
            }
            // AcceptChanges makes the deletions final, so Rows.Count and the row indexes match the
            // rebound grid.
            dtAllowance.AcceptChanges();
            dtTempTable = dtAllowance.Copy();
            Session["tblAllowance"] = dtAllowance;

            // The grid is bound to a copy, so hidden-wage masking of RATE, AMT_EE and FAMOUNT_EE
            // never reaches the session table.
            dtTempTable = dtAllowance.Copy();
            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE) == true)
            {
                List<string> ListName = new List<string>();
                ListName.Add("RATE");
                ListName.Add("AMT_EE");
                ListName.Add("FAMOUNT_EE");
                dtTempTable = RunObj.GetHideWageTable(ListName, dtTempTable);
            }

            // Resetting both indexes takes the grid out of edit and selection mode.
            gvAllowance.SelectedIndex = -1;
            gvAllowance.EditIndex = -1;
            gvAllowance.DataSource = dtTempTable;
            gvAllowance.DataBind();

            btnNewAllow.Enabled = true;
            UpdateProratedBackgroundCell();
            RunObj = null;
        }

        /// <summary>
        /// Any change in a bound textbox marks the page as having unsaved changes.
        /// </summary>
        protected void txt_TextChanged(object sender, EventArgs e)
        {
            base.Dirty = true;
        }

        /// <summary>
        /// Appends a blank INSERT row to the session table, opens it for editing, then fills the
        /// code and currency picker grids. When no employee rows are loaded, only the final refresh
        /// runs.
        /// </summary>
        protected void btnNewAllow_Click(object sender, EventArgs e)
        {
            GridView gvAllowance = _bMultiCur ? gridviewallow : gridviewallowsingle;
            if (Session["tblEmployee"] != null)
            {
                if (((DataTable)Session["tblEmployee"]).Rows.Count > 0)
                {
                    DataTable dsAllowance = (DataTable)Session["tblAllowance"];
                    DataRow brAllow = dsAllowance.NewRow();
                    DataTable tblBlankAllow = new DataTable();

                    // ID and NO of "0" mark the row as unnumbered; SaveAllowance later assigns
                    // both through GetSpecialAllowNo. ROWSTATE INSERT lets a cancel remove the
                    // row.
                    brAllow["ID"] = "0";
                    brAllow["PAYCODE"] = "";
                    brAllow["DESC"] = "";
                    brAllow["FCURR_CODE"] = "";
                    brAllow["EXCHANGE_RATE"] = "";
                    brAllow["SPLIT_AMT"] = "";
                    brAllow["FREQUENCY"] = "";
                    brAllow["RATE"] = "";
                    brAllow["AMT_EE"] = "";
                    brAllow["FAMOUNT_EE"] = "";
                    brAllow["ROWSTATE"] = "INSERT";
                    brAllow["LASTOP"] = "INSERT";
                    brAllow["NO"] = "0";
                    brAllow["OT_TYPE"] = "";

                    dsAllowance.Rows.Add(brAllow);
                    Session["tblAllowance"] = dsAllowance;
                    // The new row is last, so its index is Count - 1. SelectedIndex is also what
                    // the currency popup handler uses to find the row.
                    gvAllowance.EditIndex = dsAllowance.Rows.Count - 1;
                    gvAllowance.SelectedIndex = dsAllowance.Rows.Count - 1;
                    gvAllowance.DataSource = dsAllowance;
                    gvAllowance.DataBind();

                    tblBlankAllow.Columns.Add("ALLOW_CODE", Type.GetType("System.String"));
                    tblBlankAllow.Columns.Add("DESC", Type.GetType("System.String"));
                    tblBlankAllow.Columns.Add("IS_TAX", Type.GetType("System.String"));
                    tblBlankAllow.Columns.Add("IS_FUND", Type.GetType("System.String"));
                    tblBlankAllow.Columns.Add("IS_OT", Type.GetType("System.String"));
                    tblBlankAllow.Columns.Add("IS_NPL", Type.GetType("System.String"));
                    tblBlankAllow.Columns.Add("IS_GRP", Type.GetType("System.String"));
                    tblBlankAllow.Columns.Add("IS_PRORATE", Type.GetType("System.String"));
                    tblBlankAllow.Columns.Add("IS_FORMULA", Type.GetType("System.String"));


                    Session["tblAllowance"] = dsAllowance;
                    GridView gvActiveAllowance = gvAllowance;

                    if (gvActiveAllowance != null && gvActiveAllowance.Rows.Count > 0)
                    {
                        try
                        {
                            GridViewRow gvActiveRow = gvActiveAllowance.Rows[gvAllowance.SelectedIndex];
                        }
                        catch
                        {
                            GridViewRow gvActiveRow = gvActiveAllowance.Rows[gvAllowance.Rows.Count - 1];
                        }
                    }

                    if (brAllow != null)
                    {
                        // The code picker lists whatever table is held in Session["dtCodes"].
                        tblBlankAllow = (DataTable)Session["dtCodes"];
                        if (this.gvAllowanceCodes != null)
                        {
                            this.gvAllowanceCodes.DataSource = tblBlankAllow;
                            this.gvAllowanceCodes.DataBind();
                        }

                        // A count of 0 or 1 uses the singular wording, e.g. "0 record found!"; 2
                        // or more gives "2 records found!".
                        if (tblBlankAllow.Rows.Count > 1)
                        {
                            this.lblSummaryCodeText.Text = tblBlankAllow.Rows.Count.ToString() + " records found!";
                        }
                        else
                        {
                            this.lblSummaryCodeText.Text = tblBlankAllow.Rows.Count.ToString() + " record found!";
                        }


                        DataTable tblBlankForeign;
                        // Without a currency list in session, the picker is bound to an empty
                        // table and the summary reports 0.
                        if (Session["tblcurrency"] != null)
                        {
                            tblBlankForeign = (DataTable)Session["tblcurrency"];
                        }
                        else
                        {
                            tblBlankForeign = new DataTable();
                        }
                        if (this.gvForeignCodes != null)
                        {
                            this.gvForeignCodes.DataSource = tblBlankForeign;
                            this.gvForeignCodes.DataBind();
                        }

                        if (tblBlankForeign.Rows.Count > 1)
                        {
                            this.lblSummaryForeignText.Text = tblBlankForeign.Rows.Count.ToString() + " records found!";
                        }
                        else
                        {
                            this.lblSummaryForeignText.Text = tblBlankForeign.Rows.Count.ToString() + " record found!";
                        }
                    }
                }
            }

            UpdateProratedBackgroundCell();
        }

        /// <summary>
        /// Returns the largest integer ID and ignores IDs that are not integers. It returns 0 when
        /// there are none or none is positive; for example, IDs "3", "x" and "12" give 12.
        /// </summary>
        protected int GetHighestID(DataTable dt)
        {
            int rRet = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (isNumeric(dt.Rows[i]["ID"].ToString(), System.Globalization.NumberStyles.Integer))
                {
                    if (Convert.ToInt32(dt.Rows[i]["ID"]) > rRet)
                        rRet = Convert.ToInt32(dt.Rows[i]["ID"]);
                }
            }
            return rRet;
        }

        /// <summary>
        /// Returns true when the text parses as a double under the current culture with the given
        /// styles; the parsed value is thrown away.
        /// </summary>
        protected bool isNumeric(string val, System.Globalization.NumberStyles NumberStyle)
        {
            double result;
            return Double.TryParse(val, NumberStyle,
                System.Globalization.CultureInfo.CurrentCulture, out result);
        }

        /// <summary>
        /// Returns false only when both values are non-zero numbers after commas are removed; any
        /// blank, non-numeric or zero value gives true. For example, ("2", "0") gives true and
        /// ("1,000", "3") gives false.
        /// </summary>
        protected bool nonMultiply(string val1, string val2)
        {
            bool number1 = false, number2 = false;
            val1 = val1.Replace(",", "");
            val2 = val2.Replace(",", "");
            if (val1 != null && val1.Trim() != "" && isNumeric(val1, System.Globalization.NumberStyles.Float) && Convert.ToDouble(val1) != 0)
                number1 = true;
            if (val2 != null && val2.Trim() != "" && isNumeric(val2, System.Globalization.NumberStyles.Float) && Convert.ToDouble(val2) != 0)
                number2 = true;
            if (number1 == true && number2 == true)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Runs when a currency is picked in the popup. It writes the code into the selected
        /// allowance row, looks up that code's rate to the base currency for PERIOD, and shows the
        /// converted amount. It depends on the allowance grid's SelectedIndex, set earlier by the
        /// SelectPopupForeign command.
        /// </summary>
        protected void gvForeignCodes_SelectedIndexChanged(object sender, EventArgs e)
        {
            double exrate, amt, total;
            GridView _gridview = (GridView)sender;
            GridView gvAllowance = ((GridView)sender);
            string currcode = "";

            if (_bMultiCur == true)
            {
                gvAllowance = gridviewallow;
            }
            else
            {
                gvAllowance = gridviewallowsingle;
            }

            if (_gridview != null)
            {
                if (_gridview.SelectedValue != null)
                {
                    currcode = _gridview.SelectedValue.ToString();
                }
            }

            ((TextBox)gvAllowance.Rows[gvAllowance.SelectedIndex].FindControl("txtForeign")).Text = currcode.Trim();

            TextBox txtallowexchange = (TextBox)gvAllowance.Rows[gvAllowance.SelectedIndex].FindControl("txtallowexchange");
            TextBox tballowamount = (TextBox)gvAllowance.Rows[gvAllowance.SelectedIndex].FindControl("txtallowamount");
            Label lblallowforeign = (Label)gvAllowance.Rows[gvAllowance.SelectedIndex].FindControl("lblallowforeign");

            if (FCURR_CODE == null)
            {
                FCURR_CODE = "";
            }
            if (currcode == null)
            {
                currcode = "";
            }
            // A connection is opened just for the rate lookup and ended before the row is updated.
            NewConnection(false);
            _EXRATE _exrate = new _EXRATE(CONNECTIONS, TRANSACTIONS);
            // If no rate is on file, exrate is 0, so the shown exchange rate and converted amount
            // both become zero.
            if (_exrate.LoadByKey(currcode.Trim(), FCURR_CODE, PERIOD))
            {
                _exrate.Rewind();
                exrate = _exrate.EX_RATE;
            }
            else
            {
                exrate = 0;
            }
            EndConnection();
            txtallowexchange.Text = string.Format("{0:n6}", exrate);
            // A non-numeric amount counts as 0. For example, an amount of 200 at rate 1.25 shows
            // "250.00".
            try
            {
                amt = Convert.ToDouble(tballowamount.Text);
            }
            catch
            {
                amt = 0;
            }
            try
            {
                total = amt * exrate;
            }
            catch
            {
                total = 0;
            }
            lblallowforeign.Text = string.Format("{0:n2}", total);
            _gridview.SelectedIndex = -1;
            mpeForeign.Hide();
        }
        /// <summary>
        /// Handles row buttons in the allowance grid. Edit marks the session row EDIT and rebinds
        /// the grid with that row open. Delete and the two popup commands only select the row, and
        /// the popups then act on SelectedIndex.
        /// </summary>
        protected void gridviewallow_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            RunObj = new PayrollRunAdapter();
            GridView _gridview = (GridView)sender;
            if (e.CommandName == "Edit")
            {
                // Retrieve the row index stored in the 
                // CommandArgument property.
                int index = Convert.ToInt32(e.CommandArgument);

                DataTable dtAllow = (DataTable)Session["tblAllowance"];
                // The copy is taken before the row is marked EDIT, so the bound data keeps the
                // earlier state while the session table carries EDIT.
                DataTable dtCopyAllow = dtAllow.Copy();
                DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];

                GridViewRow row = _gridview.Rows[index];

                if (dtAllow != null & dtAllow.Rows.Count > 0)
                {
                    dtAllow.Rows[index]["ROWSTATE"] = "EDIT";
                    dtAllow.Rows[index]["LASTOP"] = "EDIT";
                }

                _gridview.Columns[2].ItemStyle.Wrap = true;

                _gridview.EditIndex = index;
                _gridview.DataSource = dtCopyAllow;
                _gridview.DataBind();

                _gridview.SelectedIndex = _gridview.EditIndex;

            }
            if (e.CommandName == "Delete")
            {
                // Retrieve the row index stored in the 
                // CommandArgument property.
                int index = Convert.ToInt32(e.CommandArgument);
                _gridview.SelectedIndex = index;
            }
            if (e.CommandName == "SelectPopupAllowance")
            {
                int index = Convert.ToInt32(e.CommandArgument);
                _gridview.SelectedIndex = index;
                // Shows the allowance-code popup for the row just selected.
                MPE.Show();
            }
            if (e.CommandName == "SelectPopupForeign")
            {
                int index = Convert.ToInt32(e.CommandArgument);
                _gridview.SelectedIndex = index;
                // The row selected here is the one gvForeignCodes_SelectedIndexChanged later
                // writes the currency into.
                mpeForeign.Show();
            }

            RunObj = null;
        }

        /// <summary>
        /// Removes INSERT rows in the same way as CancelAllowance, but binds the grid straight to
        /// the session table with no hidden-wage masking.
        /// </summary>
        protected void gridviewallow_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            this.btnNewAllow.Enabled = true;
            DataTable dtAllowance = (DataTable)Session["tblAllowance"];

            GridView gvAllowance = null;
            if (_bMultiCur == true)
            {
                gvAllowance = gridviewallow;
            }
            else
            {
                gvAllowance = gridviewallowsingle;
            }

            // Runs backwards so that deleting a row does not shift the indexes still to be
            // visited.
            for (int i = dtAllowance.Rows.Count - 1; i >= 0; i--)
            {
                if (dtAllowance.Rows[i] != null)
                {
                    if (dtAllowance.Rows[i]["ROWSTATE"].ToString().Trim() == "INSERT")
                    {
                        dtAllowance.Rows[i].Delete();
                    }
                }
            }
            dtAllowance.AcceptChanges();
            Session["tblAllowance"] = dtAllowance;
            gvAllowance.SelectedIndex = -1;
            gvAllowance.EditIndex = -1;
            gvAllowance.DataSource = dtAllowance;
            gvAllowance.DataBind();

            UpdateProratedBackgroundCell();
        }
    }
}
