/*
 * Code-behind for the allowance grid of a pay-detail page: the handlers add, edit, cancel and save
 * allowance rows held in the DataTable at Session["tblAllowance"], shown in either a
 * multi-currency or a single-currency GridView depending on _bMultiCur. Row state travels in the
 * ROWSTATE column: btnNewAllow_Click adds rows as INSERT, the Edit row command marks EDIT,
 * SaveAllowance sets processed rows to NORMAL, and both cancel paths delete INSERT rows. The
 * grid's SelectedIndex is shared state too: row commands set it before opening a popup, and
 * gvForeignCodes_SelectedIndexChanged writes the chosen currency and rate back into that row.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.Payroll
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using Lorrerex.PayrollCore.DataAccess;
    using Lorrerex.DbUtil;
    using Lorrerex.PayrollCore.Connection;
    using Lorrerex.PayrollCore.Lib;
    using System.Globalization;
    using System.Data.SqlClient;
    using Lorrerex.eSolution.Class;
    using System.Data.OracleClient;
    using Lorrerex.eSolution.ePayroll.Adapter;

    public partial class paydetailspecial : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage,ICallbackEventHandler
    {
        #region Control Events & Procedures
        /// <summary>
        /// save all allowances
        /// </summary>
        protected void SaveAllowance()
        {
            GridView gridviewallow = null;
            // tblAllowance is the same object as the session table, so every edit made in the loop
            // below changes the session table directly.
            DataTable tblAllowance = (DataTable)Session["tblAllowance"];
            // Detached snapshot of the table as it was before this save; it is put back into
            // session when a code turns out to be unknown.
            DataTable tblTempAllowance = ((DataTable)Session["tblAllowance"]).Copy();
            TextBox txtCode;
            TextBox txtFrequency;
            Label lblPayCodeDesc = new Label();
            Label lblISFUNDDesc = new Label();
            TextBox txtRate;
            TextBox txtAllowAmount;
            TextBox textboxforeign;
            TextBox txtAllowance_Hidden;
            Label lblAllowance_Hidden = new Label();
            DataTable tbl;
            CheckBox chkSplitAmt;
            DataTable hideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
            String ID = "";
            String PAYCODE = "";
            String DESC = "";
            String IS_FUND = "";
            // Edit mode is cleared before any row is validated, so it stays cleared even if the
            // save throws.
            _ALLOWInEditMode = false;
            Library myLib = new Library();
            bool bOwnConnection = false;
            // The grid read from must be the one that was bound, because grid rows are matched to
            // table rows by the same index.
            if (_bMultiCur)
                gridviewallow = this.gridviewallow;
            else
                gridviewallow = gridviewallowsingle;
            RunObj = new PayrollRunAdapter();
            // With an open page connection the adapter joins it and its transaction; otherwise it
            // opens its own, and bOwnConnection records that it must be closed on failure.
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
                bOwnConnection = true;
            }

            // Decimal places for formatting RATE, looked up per employee and the token's country;
            // for example "4" gives the format {0:F4}, so a rate of 12.5 is stored as 12.5000.
            string DECIMALPL = RunObj.GetDecimalPlaces(EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country, true).Trim();

            // In multi-currency mode the local currency comes from the company profile; if the
            // profile does not load, LOCAL_CURR_CODE keeps the value it already had.
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                _PAYPARA1 paypara0 = new _PAYPARA1(CONNECTIONS, TRANSACTIONS);
                if (paypara0.LoadByKey(EPayrollSession.sCompanyProfileCode))
                    LOCAL_CURR_CODE = paypara0.LOCAL_CURR_CODE;
                paypara0 = null;
            }
            try
            {
                for (int rowIdx = 0; rowIdx < tblAllowance.Rows.Count; rowIdx++)
                {
                    try
                    {
                        // Rate from the row's currency to the local currency; it stays 0 when
                        // FCURR_CODE is empty, the row currency is blank, or the row currency
                        // already is local.
                        double exchangeRate = 0.0;
                        // OLDVALUE keeps the amount as it was before this save.
                        tblAllowance.Rows[rowIdx]["OLDVALUE"] = tblAllowance.Rows[rowIdx]["AMT_EE"];
                        // A row is skipped only when both the code box and the code label are
                        // missing or empty. Otherwise it goes on to be validated.
                        if
                           (((TextBox)gridviewallow.Rows[rowIdx].FindControl("txtCode") == null ||
                                String.IsNullOrEmpty(((TextBox)gridviewallow.Rows[rowIdx].FindControl("txtCode")).Text)) &&
                                ((Label)gridviewallow.Rows[rowIdx].FindControl("lblAllowanceCode1") == null ||
                                String.IsNullOrEmpty(((Label)gridviewallow.Rows[rowIdx].FindControl("lblAllowanceCode1")).Text)))
                            continue;

                        // Controls are found by ID in each row's template, so both grids must use
                        // the same control IDs.
                        txtCode = (TextBox)gridviewallow.Rows[rowIdx].FindControl("txtCode");
                        textboxforeign = (TextBox)gridviewallow.Rows[rowIdx].FindControl("txtForeign");
                        txtAllowance_Hidden = (TextBox)gridviewallow.Rows[rowIdx].FindControl("txtallowexchange");
                        // Description and fund flag are read from bound cells 1 and 2,
                        // HTML-decoded because bound cell text is HTML-encoded.
                        lblPayCodeDesc.Text = HttpUtility.HtmlDecode(gridviewallow.Rows[rowIdx].Cells[1].Text.Trim());
                        lblISFUNDDesc.Text = HttpUtility.HtmlDecode(gridviewallow.Rows[rowIdx].Cells[2].Text.Trim());

                        // A newly typed code has no description in the grid yet, so description
                        // and fund flag are fetched for the code and the first four characters of
                        // PERIOD; no match leaves both empty.
                        if (lblPayCodeDesc.Text.Trim() == "" && txtCode != null && !string.IsNullOrEmpty(txtCode.Text))
                        {
                            DataTable dt = new DataTable();
                            RunObj.GetTRXAllowanceData(true, txtCode.Text.Trim(), PERIOD.Substring(0, 4), ref dt);
                            lblPayCodeDesc.Text = (dt.Rows.Count > 0 && !string.IsNullOrEmpty(dt.Rows[0]["DESC"].ToString())) ? dt.Rows[0]["DESC"].ToString() : "";
                            lblISFUNDDesc.Text = (dt.Rows.Count > 0 && !string.IsNullOrEmpty(dt.Rows[0]["IS_FUND"].ToString())) ? dt.Rows[0]["IS_FUND"].ToString() : "";
                        }

                        // An empty description means the code was not found: the session table is
                        // reset to the pre-save snapshot, discarding edits already applied to
                        // earlier rows in this pass, and the save is aborted.
                        if (string.IsNullOrEmpty(lblPayCodeDesc.Text))
                        {
                            tblAllowance = tblTempAllowance;
                            Session["tblAllowance"] = tblTempAllowance;
                            throw new Exception("Code " + txtCode.Text + " does not exist in allowance table!");
                        }

                        // With a foreign currency set, a row currency equal to it gets rate 1; a
                        // different one gets a looked-up rate only when the hidden box is empty,
                        // so a rate already in the box is kept.
                        if (!string.IsNullOrEmpty(FCURR_CODE))
                        {
                            if (textboxforeign.Text.Trim() != "")
                            {
                                if (textboxforeign.Text.Trim().ToUpper() == FCURR_CODE.Trim().ToUpper())
                                {
                                    txtAllowance_Hidden.Text = "1";
                                }
                                else
                                {
                                    if (txtAllowance_Hidden.Text == string.Empty)
                                        txtAllowance_Hidden.Text = string.Format("{0:F6}", RunObj.GetExchangeRate(textboxforeign.Text.Trim(), FCURR_CODE, PERIOD));
                                }
                                // Apart from the hidden rate, exchangeRate converts into
                                // LOCAL_CURR_CODE and feeds CV_AMT_EE below.
                                if (textboxforeign.Text.Trim() != LOCAL_CURR_CODE.Trim())
                                    exchangeRate = RunObj.GetExchangeRate(textboxforeign.Text.Trim(), LOCAL_CURR_CODE, PERIOD);
                            }
                        }
                        else
                        {
                            // Without a foreign currency the hidden box is only normalised, e.g.
                            // "1.5" becomes "1.500000", and blank or non-numeric text becomes
                            // "0.000000".
                            if (!string.IsNullOrEmpty(txtAllowance_Hidden.Text) && myLib.isNumeric(txtAllowance_Hidden.Text.Trim(), NumberStyles.Float))
                                txtAllowance_Hidden.Text = string.Format("{0:F6}", Convert.ToDouble(txtAllowance_Hidden.Text.Trim()));
                            else
                                txtAllowance_Hidden.Text = string.Format("{0:F6}", 0);
                        }

                        txtFrequency = (TextBox)gridviewallow.Rows[rowIdx].FindControl("txtFrequency");
                        chkSplitAmt = (CheckBox)gridviewallow.Rows[rowIdx].FindControl("chkSplitAmt");

                        // Both branches find the same controls; when wages are hidden for this
                        // employee, the rate and amount boxes are also forced to single-line text
                        // mode.
                        if (!RunObj.GetHideWageChars(HIDEWAGE, hideWageEmployees, EMPCODE))
                        {
                            txtRate = (TextBox)gridviewallow.Rows[rowIdx].FindControl("txtRate");
                            txtAllowAmount = (TextBox)gridviewallow.Rows[rowIdx].FindControl("txtallowamount");
                            textboxforeign = (TextBox)gridviewallow.Rows[rowIdx].FindControl("txtForeign");
                        }
                        else
                        {
                            txtRate = (TextBox)gridviewallow.Rows[rowIdx].FindControl("txtRate");
                            txtAllowAmount = (TextBox)gridviewallow.Rows[rowIdx].FindControl("txtallowamount");

                            txtRate.TextMode = TextBoxMode.SingleLine;
                            txtAllowAmount.TextMode = TextBoxMode.SingleLine;

                            textboxforeign = (TextBox)gridviewallow.Rows[rowIdx].FindControl("txtForeign");
                        }

                        // The original key values are captured before the row is overwritten
                        // below; they are what gets recorded in tbldeletedallow if the code
                        // changes.
                        ID = tblAllowance.Rows[rowIdx]["ID"].ToString();
                        PAYCODE = tblAllowance.Rows[rowIdx]["PAYCODE"].ToString();
                        DESC = tblAllowance.Rows[rowIdx]["DESC"].ToString();
                        IS_FUND = tblAllowance.Rows[rowIdx]["IS_FUND"].ToString();

                        // NO is refreshed from the single-currency grid's data keys, matched by
                        // row index, whenever that grid has rows.
                        if(gridviewallowsingle.Rows.Count > 0)
                            tblAllowance.Rows[rowIdx]["NO"] = gridviewallowsingle.DataKeys[rowIdx].Values["NO"];

                        tblAllowance.Rows[rowIdx]["PAYCODE"] = txtCode.Text.Trim().ToUpper();
                        tblAllowance.Rows[rowIdx]["DESC"] = lblPayCodeDesc.Text.Trim();

                        tblAllowance.Rows[rowIdx]["IS_FUND"] = lblISFUNDDesc.Text.Trim().ToUpper();

                        // BASIC always takes the foreign currency as its source currency; any
                        // other code takes the currency typed in the row.
                        if ((string)tblAllowance.Rows[rowIdx]["PAYCODE"] == "BASIC")
                            tblAllowance.Rows[rowIdx]["SCURR_CODE"] = FCURR_CODE;
                        else
                            tblAllowance.Rows[rowIdx]["SCURR_CODE"] = textboxforeign.Text.Trim().ToUpper();
                        tblAllowance.Rows[rowIdx]["FCURR_CODE"] = FCURR_CODE;
                        // SPLIT_AMT is stored as the flag "T" or "F".
                        tblAllowance.Rows[rowIdx]["SPLIT_AMT"] = chkSplitAmt.Checked ? "T" : "F";
                        // A numeric hidden rate is stored with six decimals; anything else stores
                        // "0.00".
                        if (txtAllowance_Hidden.Text.Trim() != "" && myLib.isNumeric(txtAllowance_Hidden.Text, System.Globalization.NumberStyles.Float))
                            tblAllowance.Rows[rowIdx]["EXCHANGE_RATE"] = string.Format("{0:F6}", Convert.ToDouble(txtAllowance_Hidden.Text));
                        else
                            tblAllowance.Rows[rowIdx]["EXCHANGE_RATE"] = "0.00";

                        // Frequency is stored with two decimals, e.g. "2.5" becomes "2.50", and
                        // blank stores "0.00"; it is converted without a numeric check, so
                        // non-numeric text throws and ends the save through the catch blocks.
                        if (txtFrequency.Text.Trim() != "")
                            tblAllowance.Rows[rowIdx]["FREQUENCY"] = string.Format("{0:F2}", Convert.ToDouble(txtFrequency.Text.Trim()));
                        else
                            tblAllowance.Rows[rowIdx]["FREQUENCY"] = string.Format("{0:F2}", 0);

                        // A non-blank but non-numeric rate leaves RATE as it was; blank stores
                        // zero at the configured decimals.
                        if (txtRate.Text.Trim() != "")
                        {
                            if (myLib.isNumeric(txtRate.Text, System.Globalization.NumberStyles.Float))
                                tblAllowance.Rows[rowIdx]["RATE"] = string.Format("{0:F" + DECIMALPL + "}", Convert.ToDouble(txtRate.Text.Trim()));

                        }
                        else
                            tblAllowance.Rows[rowIdx]["RATE"] = string.Format("{0:F" + DECIMALPL + "}", 0);

                        // nonMultiply is true unless frequency and rate are both nonzero numbers;
                        // then, and always for BASIC, the typed amount is used, otherwise the
                        // amount is frequency times rate. E.g. frequency 2 and rate 150 give
                        // 300.00, while blank frequency keeps the typed amount.
                        if (nonMultiply(txtFrequency.Text, txtRate.Text) || ((string)tblAllowance.Rows[rowIdx]["PAYCODE"] == "BASIC"))
                        {
                            tblAllowance.Rows[rowIdx]["OLDVALUE"] = tblAllowance.Rows[rowIdx]["AMT_EE"].ToString();
                            // A blank amount stores 0.00 and non-numeric text leaves AMT_EE
                            // unchanged; the "n2" format adds group separators, e.g. 1234.5
                            // becomes 1,234.50 in a culture using commas.
                            if (txtAllowAmount == null || txtAllowAmount.Text.Trim() == "")
                                tblAllowance.Rows[rowIdx]["AMT_EE"] = "0.00";
                            else if (myLib.isNumeric(txtAllowAmount.Text, System.Globalization.NumberStyles.Float))
                                tblAllowance.Rows[rowIdx]["AMT_EE"] = string.Format("{0:n2}", Convert.ToDouble(txtAllowAmount.Text.Trim()));

                            // When PAY_TYPE starts with "D", the BASIC amount is replaced by
                            // frequency times the daily rate, e.g. 20 at 100.00 gives 2,000.00;
                            // frequency is converted here without a numeric check.
                            if (txtCode.Text == "BASIC" && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "D")
                            {
                                double dDailyRate = Convert.ToDouble(GetDailyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans));
                                tblAllowance.Rows[rowIdx]["AMT_EE"] = string.Format("{0:n2}", Convert.ToDouble(txtFrequency.Text) * dDailyRate);
                            }

                            // When PAY_TYPE starts with "H" the hourly rate is used instead, and a
                            // non-numeric frequency counts as 0, giving 0.00.
                            if (txtCode.Text == "BASIC" && PAY_TYPE.Length > 0 && PAY_TYPE.Substring(0, 1) == "H")
                            {
                                double dHourlyRate = Convert.ToDouble(GetHourlyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans));
                                double freqValue = myLib.isNumeric(txtFrequency.Text, NumberStyles.Float) ? Convert.ToDouble(txtFrequency.Text) : 0;
                                tblAllowance.Rows[rowIdx]["AMT_EE"] = string.Format("{0:n2}", freqValue * dHourlyRate);
                            }

                        }
                        else
                        {
                            // Frequency times rate is applied only when both are numeric and
                            // greater than zero; a negative value, which nonMultiply still treats
                            // as multipliable, leaves AMT_EE unchanged.
                            if (myLib.isNumeric(tblAllowance.Rows[rowIdx]["FREQUENCY"].ToString(), System.Globalization.NumberStyles.Float) && Convert.ToDouble(tblAllowance.Rows[rowIdx]["FREQUENCY"]) > 0 && myLib.isNumeric(tblAllowance.Rows[rowIdx]["RATE"].ToString(), System.Globalization.NumberStyles.Float) && Convert.ToDouble(tblAllowance.Rows[rowIdx]["RATE"]) > 0)
                                tblAllowance.Rows[rowIdx]["AMT_EE"] = string.Format("{0:n2}", (Convert.ToDouble(tblAllowance.Rows[rowIdx]["FREQUENCY"]) * Convert.ToDouble(tblAllowance.Rows[rowIdx]["RATE"])));
                        }

                        // The foreign amount is the stored amount times the stored rate, e.g.
                        // 100.00 at 1.350000 gives 135.000000; a blank hidden rate or non-numeric
                        // amount gives 0.00.
                        if (txtAllowance_Hidden.Text.Trim() != "" && myLib.isNumeric(tblAllowance.Rows[rowIdx]["AMT_EE"].ToString(), System.Globalization.NumberStyles.Float))
                            tblAllowance.Rows[rowIdx]["FAMOUNT_EE"] = string.Format("{0:n6}", Convert.ToDouble(tblAllowance.Rows[rowIdx]["AMT_EE"]) * Convert.ToDouble(tblAllowance.Rows[rowIdx]["EXCHANGE_RATE"]));
                        else
                            tblAllowance.Rows[rowIdx]["FAMOUNT_EE"] = string.Format("{0:n2}", 0);

                        // CV_AMT_EE is set only for non-BASIC rows with both a local and a row
                        // currency: equal currencies copy AMT_EE, others multiply by exchangeRate,
                        // which is 0 when no foreign currency is set, so the converted amount
                        // becomes 0.
                        if (LOCAL_CURR_CODE.Trim() != string.Empty && textboxforeign.Text.Trim().ToUpper() != string.Empty && txtCode.Text.Trim() != "BASIC")
                        {
                            if (LOCAL_CURR_CODE.Trim() == textboxforeign.Text.Trim())
                            {
                                tblAllowance.Rows[rowIdx]["CV_AMT_EE"] = tblAllowance.Rows[rowIdx]["AMT_EE"];
                            }
                            else
                            {
                                tblAllowance.Rows[rowIdx]["CV_AMT_EE"] = (tblAllowance.Rows[rowIdx]["AMT_EE"].ToString().Trim() != string.Empty) ? Convert.ToDouble(tblAllowance.Rows[rowIdx]["AMT_EE"]) * exchangeRate : 0.0;
                            }
                        }
                        if (txtCode.Text != "BASIC")
                        {
                            // When a row that was not newly inserted has had its code changed, a
                            // row with its original ID, code, description and fund flag is
                            // appended to tbldeletedallow, with the new values for the other
                            // columns; nothing is recorded unless that session table already
                            // exists.
                            if (Session["tbldeletedallow"] != null && rowIdx <= ((DataTable)Session["tblAllowance"]).Rows.Count - 1 && PAYCODE.ToUpper().Trim() != txtCode.Text.ToUpper().Trim() && ((DataTable)Session["tblAllowance"]).Rows[rowIdx]["ROWSTATE"].ToString().Trim() != "INSERT")
                            {
                                if (Session["tbldeletedallow"] != null)
                                {
                                    tbldeletedallow = (DataTable)Session["tbldeletedallow"];
                                    DataRow dr = tbldeletedallow.NewRow();
                                    dr["ID"] = ID;
                                    dr["PAYCODE"] = PAYCODE;
                                    dr["DESC"] = DESC;
                                    dr["IS_FUND"] = IS_FUND;
                                    dr["FCURR_CODE"] = tblAllowance.Rows[rowIdx]["FCURR_CODE"];
                                    dr["SCURR_CODE"] = tblAllowance.Rows[rowIdx]["SCURR_CODE"];
                                    dr["SPLIT_AMT"] = tblAllowance.Rows[rowIdx]["SPLIT_AMT"];
                                    dr["EXCHANGE_RATE"] = tblAllowance.Rows[rowIdx]["EXCHANGE_RATE"];
                                    dr["FREQUENCY"] = tblAllowance.Rows[rowIdx]["FREQUENCY"];
                                    dr["RATE"] = tblAllowance.Rows[rowIdx]["RATE"];
                                    dr["AMT_EE"] = tblAllowance.Rows[rowIdx]["AMT_EE"];
                                    dr["OLDVALUE"] = tblAllowance.Rows[rowIdx]["AMT_EE"];
                                    dr["FAMOUNT_EE"] = tblAllowance.Rows[rowIdx]["FAMOUNT_EE"];
                                    dr["NO"] = tblAllowance.Rows[rowIdx]["NO"];
                                    dr["OT_TYPE"] = tblAllowance.Rows[rowIdx]["OT_TYPE"];
                                    dr["CV_AMT_EE"] = tblAllowance.Rows[rowIdx]["CV_AMT_EE"];
                                    dr["CV_AMT_ER"] = tblAllowance.Rows[rowIdx]["CV_AMT_ER"];
                                    dr["SCURR_CODE"] = tblAllowance.Rows[rowIdx]["SCURR_CODE"];
                                    tbldeletedallow.Rows.Add(dr);
                                    Session["tbldeletedallow"] = tbldeletedallow;
                                }
                            }
                        }

                        // The $DEDNPL, $DEDABS and $DEDHRS codes are left out of the numbering
                        // step.
                        if (txtCode.Text.Trim() != "$DEDNPL" && txtCode.Text.Trim() != "$DEDABS" && txtCode.Text.Trim() != "$DEDHRS")
                        {
                            if(rowIdx <= ((DataTable)Session["tblAllowance"]).Rows.Count - 1)
                            {
                                // A row that already has a nonzero NO keeps it; an INSERT row
                                // whose ID is 0 or blank gets a new number from GetSpecialAllowNo,
                                // which also becomes its ID.
                                if (tblAllowance.Rows[rowIdx]["NO"] != null && !string.IsNullOrEmpty(tblAllowance.Rows[rowIdx]["NO"].ToString()) && tblAllowance.Rows[rowIdx]["NO"].ToString().Trim() != "0")
                                {
                                    tblAllowance.Rows[rowIdx]["NO"] = tblAllowance.Rows[rowIdx]["NO"].ToString();
                                }
                                else if (tblAllowance.Rows[rowIdx]["ROWSTATE"].ToString().Trim() == "INSERT"
                                && !string.IsNullOrEmpty(txtCode.Text))
                                {
                                    if ((tblAllowance.Rows[rowIdx]["ID"].ToString() == "0" || string.IsNullOrEmpty(tblAllowance.Rows[rowIdx]["ID"].ToString().Trim())))
                                    {
                                        tblAllowance.Rows[rowIdx]["NO"] = GetSpecialAllowNo().ToString();
                                        tblAllowance.Rows[rowIdx]["ID"] = tblAllowance.Rows[rowIdx]["NO"];
                                    }
                                }
                            }
                        }

                        // Each processed row ends as NORMAL, so a later cancel no longer deletes
                        // it; blank rows skipped by the loop keep their state.
                        if(rowIdx <= ((DataTable)Session["tblAllowance"]).Rows.Count - 1)
                            tblAllowance.Rows[rowIdx]["ROWSTATE"] = "NORMAL";
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                }

                int allowanceTableRows = tblAllowance.Rows.Count;
                string excodelist = string.Empty;
                // The table is rebuilt with only the rows that have a code, dropping blank rows
                // the loop skipped; Clone gives the same schema with no rows, and only the listed
                // columns are copied across.
                DataTable dtTempDataTable = tblAllowance.Clone();
                foreach (DataRow allowance_drv in tblAllowance.Select("PAYCODE IS NOT NULL AND PAYCODE <> ''"))
                {
                    DataRow drTempRow = dtTempDataTable.NewRow();
                    drTempRow["ID"] = allowance_drv["ID"]; 
                    drTempRow["PAYCODE"] = allowance_drv["PAYCODE"];
                    drTempRow["DESC"] = allowance_drv["DESC"];
                    drTempRow["IS_FUND"] = allowance_drv["IS_FUND"];
                    drTempRow["SPLIT_AMT"] = allowance_drv["SPLIT_AMT"]; 
                    drTempRow["FCURR_CODE"] = allowance_drv["FCURR_CODE"];
                    drTempRow["SCURR_CODE"] = allowance_drv["SCURR_CODE"];
                    drTempRow["EXCHANGE_RATE"] = allowance_drv["EXCHANGE_RATE"];
                    drTempRow["FREQUENCY"] = allowance_drv["FREQUENCY"]; 
                    drTempRow["RATE"] = allowance_drv["RATE"]; 
                    drTempRow["AMT_EE"] = allowance_drv["AMT_EE"]; 
                    drTempRow["FAMOUNT_EE"] = allowance_drv["FAMOUNT_EE"];
                    drTempRow["OLDVALUE"] = allowance_drv["OLDVALUE"]; 
                    drTempRow["LASTOP"] = allowance_drv["LASTOP"]; 
                    drTempRow["ROWSTATE"] = allowance_drv["ROWSTATE"]; 
                    drTempRow["NO"] = allowance_drv["NO"];
                    drTempRow["OT_TYPE"] = allowance_drv["OT_TYPE"]; 
                    drTempRow["CV_AMT_EE"] = allowance_drv["CV_AMT_EE"]; 
                    drTempRow["CV_AMT_ER"] = allowance_drv["CV_AMT_ER"]; 
                    drTempRow["SCURR_CODE"] = allowance_drv["SCURR_CODE"];
                    dtTempDataTable.Rows.Add(drTempRow);
                }
                tblAllowance = dtTempDataTable.Copy();
                tbl = tblAllowance.Copy();
                // Session holds the copy in tbl; when wages are hidden, tbl is then replaced by
                // what GetHideWageTable returns for the three wage columns.
                Session["tblAllowance"] = tbl;
                if (RunObj.GetHideWageChars(HIDEWAGE, hideWageEmployees, EMPCODE))
                {
                    List<string> columnstohide = new List<string>();
                    columnstohide.Add("RATE");
                    columnstohide.Add("AMT_EE");
                    columnstohide.Add("FAMOUNT_EE");
                    tbl = RunObj.GetHideWageTable(columnstohide, tbl);
                }

                bool bHasTransaction = false;
                if (RunObj.TRANSACTIONS != null)
                    bHasTransaction = true;
                // The CPF reference is refreshed into CPFREFERENCE, passing whether the adapter
                // currently has a transaction.
                RunObj.GetEmployeeCPFReference(ref CPFREFERENCE, EMPCODE, bHasTransaction);

                RunObj.CloseDB();
                // After a successful save the new-row button is enabled again and the prorated
                // cell styling is reapplied.
                btnNewAllow.Enabled = true;
                UpdateProratedBackgroundCell();

            }
            catch (Exception e)
            {
                // On failure the connection is closed only if this method opened it, leaving a
                // shared connection to its owner; the error is rethrown carrying its message only.
                if (bOwnConnection)
                    RunObj.CloseDB();
                UpdateProratedBackgroundCell();
                e.Message.ToString();
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// cancel all changes made to allowances
        /// </summary>
        protected void CancelAllowance()
        {
            DataTable tbl = ((DataTable)Session["tblAllowance"]);
            DataTable hwtbl = (DataTable)Session["dtHideWageEmployees"];
            DataTable tblWage = null;
            GridView gv = _bMultiCur ? gridviewallow : gridviewallowsingle;
            RunObj = new PayrollRunAdapter();
            _ALLOWInEditMode = false;
            // Walking backwards keeps indices valid, since deleting a row that was added but never
            // accepted removes it from the collection at once; AcceptChanges then removes deleted
            // rows that had been committed.
            for (int rowIdx = tbl.Rows.Count - 1; rowIdx >= 0; rowIdx--)
            {
                if (tbl.Rows[rowIdx] != null && tbl.Rows[rowIdx]["ROWSTATE"].ToString().Trim() == "INSERT")
                    tbl.Rows[rowIdx].Delete();
            }
            tbl.AcceptChanges();
            tblWage = tbl.Copy();
            Session["tblAllowance"] = tbl;
            tblWage = tbl.Copy();
            // When wages are hidden for this employee, the grid is bound to a masked copy while
            // session keeps the full table.
            if (RunObj.GetHideWageChars(HIDEWAGE, hwtbl, EMPCODE))
            {
                List<string> columnstohide = new List<string>();
                columnstohide.Add("RATE");
                columnstohide.Add("AMT_EE");
                columnstohide.Add("FAMOUNT_EE");
                tblWage = RunObj.GetHideWageTable(columnstohide, tblWage);
            }
            // Clearing both indexes takes the grid out of edit mode before rebinding.
            gv.SelectedIndex = -1;
            gv.EditIndex = -1;
            gv.DataSource = tblWage;
            gv.DataBind();
            btnNewAllow.Enabled = true;
            lblMessages.Text = "";
            UpdateProratedBackgroundCell();
            RunObj = null;
        }
        /// <summary>
        /// common text change event procedure
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void txt_TextChanged(Object sender, EventArgs e)
        {
            // Any edit in a bound text box marks the page dirty.
            base.Dirty = true;
        }

        /// <summary>
        /// add new blank row to allowances data and bind to gridview(allowance)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnNewAllow_Click(object sender, System.EventArgs e)
        {
            GridView gv = _bMultiCur ? gridviewallow : gridviewallowsingle;
            // A row is added only when an employee table with rows is in session; otherwise only
            // the prorated styling is refreshed.
            if (Session["tblEmployee"] != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0)
            {
                lblMessages.Text = "";
                DataRow drNew;
                DataTable tbl = (DataTable)Session["tblAllowance"];
                drNew = tbl.NewRow();
                DataTable dtEmptyColumns = new DataTable();
                // The new row starts with ID and NO "0" and ROWSTATE INSERT; SaveAllowance later
                // numbers such rows, and either cancel path deletes them.
                drNew["ID"] = "0";
                drNew["PAYCODE"] = "";
                drNew["DESC"] = "";
                drNew["FCURR_CODE"] = "";
                drNew["EXCHANGE_RATE"] = "";
                drNew["SPLIT_AMT"] = "";
                drNew["FREQUENCY"] = "";
                drNew["RATE"] = "";
                drNew["AMT_EE"] = "";
                drNew["FAMOUNT_EE"] = "";
                drNew["ROWSTATE"] = "INSERT";
                drNew["LASTOP"] = "INSERT";
                drNew["NO"] = "0";
                drNew["OT_TYPE"] = "";
                tbl.Rows.Add(drNew);

                Session["tblAllowance"] = tbl;
                // The new row is last, so its index opens it in edit mode and selects it for the
                // popups.
                gv.EditIndex = tbl.Rows.Count - 1;
                gv.SelectedIndex = tbl.Rows.Count - 1;
                gv.DataSource = tbl;
                gv.DataBind();
                dtEmptyColumns.Columns.Add("ALLOW_CODE", System.Type.GetType("System.String"));
                dtEmptyColumns.Columns.Add("DESC", System.Type.GetType("System.String"));
                dtEmptyColumns.Columns.Add("IS_TAX", System.Type.GetType("System.String"));
                dtEmptyColumns.Columns.Add("IS_FUND", System.Type.GetType("System.String"));
                dtEmptyColumns.Columns.Add("IS_OT", System.Type.GetType("System.String"));
                dtEmptyColumns.Columns.Add("IS_NPL", System.Type.GetType("System.String"));
                dtEmptyColumns.Columns.Add("IS_GRP", System.Type.GetType("System.String"));
                dtEmptyColumns.Columns.Add("IS_PRORATE", System.Type.GetType("System.String"));
                dtEmptyColumns.Columns.Add("IS_FORMULA", System.Type.GetType("System.String"));

                Session["tblAllowance"] = tbl;
                GridView gd = gv;
                if (gd != null && gd.Rows.Count > 0)
                {
                    try
                    {
                        GridViewRow tmpobj = gd.Rows[gv.SelectedIndex];
                    }
                    catch
                    {
                        GridViewRow firstrow = (GridViewRow)gd.Rows[gv.Rows.Count - 1];
                    }
                }

                if (drNew != null)
                {
                    // The code popup is bound to the list in Session["dtCodes"], replacing the
                    // empty column set; the count label uses the plural only above one row, e.g.
                    // "1 record found!".
                    dtEmptyColumns = (DataTable)Session["dtCodes"];
                    if (gvAllowanceCodes != null)
                    {
                        gvAllowanceCodes.DataSource = dtEmptyColumns;
                        gvAllowanceCodes.DataBind();
                    }
                    if (dtEmptyColumns.Rows.Count > 1)
                        lblSummaryCodeText.Text = dtEmptyColumns.Rows.Count.ToString() + " records found!";
                    else
                        lblSummaryCodeText.Text = dtEmptyColumns.Rows.Count.ToString() + " record found!";

                    DataTable dtCurrency;
                    // A missing currency list binds the popup to nothing and reports "0 record
                    // found!".
                    if (Session["tblcurrency"] != null)
                        dtCurrency = (DataTable)Session["tblcurrency"];
                    else
                        dtCurrency = null;

                    if (gvForeignCodes != null)
                    {
                        gvForeignCodes.DataSource = dtCurrency;
                        gvForeignCodes.DataBind();
                    }
                    if (dtCurrency != null && dtCurrency.Rows.Count > 1)
                        lblSummaryForeignText.Text = dtCurrency.Rows.Count.ToString() + " records found!";
                    else
                        lblSummaryForeignText.Text = (dtCurrency == null ? 0 : dtCurrency.Rows.Count).ToString() + " record found!";
                }
            }
            UpdateProratedBackgroundCell();

        }
        /// <summary>
        /// get the highest allowance id
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        protected int GetHighestID(DataTable dt)
        {
            // Scans every row for the largest integer ID, skipping non-integer IDs; e.g. IDs "3",
            // "x", "10" give 10, and an empty table gives 0.
            int intResult = 0;

            for (int x = 0; x < dt.Rows.Count; x++)
            {
                if (isNumeric(dt.Rows[x]["ID"].ToString(), System.Globalization.NumberStyles.Integer))
                {
                    if (Convert.ToInt32(dt.Rows[x]["ID"]) > intResult)
                        intResult = Convert.ToInt32(dt.Rows[x]["ID"]);
                }
            }

            return intResult;
        }
        /// <summary>
        /// validate if value is numeric
        /// </summary>
        /// <param name="val"></param>
        /// <param name="NumberStyle"></param>
        /// <returns></returns>
        protected bool isNumeric(string val, System.Globalization.NumberStyles NumberStyle)
        {
            Double result;
            // Parsing uses the thread's current culture, so decimal and group separators follow
            // that culture.
            return Double.TryParse(val, NumberStyle, System.Globalization.CultureInfo.CurrentCulture, out result);
        }
        /// <summary>
        /// validate if 2 values can be multiply
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        /// <returns></returns>
        protected bool nonMultiply(string val1, string val2)
        {
            bool val1_state = false;
            bool val2_state = false;
            // Commas are stripped first so formatted values such as "1,000" parse as 1000.
            val1 = val1.Replace(",", "");
            val2 = val2.Replace(",", "");
            // A value counts only when it is non-blank, numeric and nonzero; the result is false
            // only when both count, e.g. ("2","150") gives false and ("2","0") gives true.
            if (val1 != null && val1.Trim() != "" && isNumeric(val1, System.Globalization.NumberStyles.Float) && Convert.ToDouble(val1) != 0)
            {
                val1_state = true;
            }
            if (val2 != null && val2.Trim() != "" && isNumeric(val2, System.Globalization.NumberStyles.Float) && Convert.ToDouble(val2) != 0)
            {
                val2_state = true;
            }

            if (val1_state && val2_state)
            {
                return false;
            }


            return true;
        }
        /// <summary>
        /// get selected data rows from popup grid view (foreign currency) and then reset popup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvForeignCodes_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // sender is the currency popup grid; the target is the allowance grid's row at
            // SelectedIndex, set by the SelectPopupForeign row command.
            GridView mygvforeign = (GridView)sender;
            GridView gv = (GridView)sender;
            string sel_curr_code = "";
            if (_bMultiCur)
                gv = gridviewallow;
            else
                gv = gridviewallowsingle;
            if (mygvforeign != null)
            {
                if (mygvforeign.SelectedValue != null)
                {
                    sel_curr_code = mygvforeign.SelectedValue.ToString();
                }
            }

            ((TextBox)gv.Rows[gv.SelectedIndex].FindControl("txtForeign")).Text = sel_curr_code.Trim();

            TextBox txtAllowanceExchange = (TextBox)gv.Rows[gv.SelectedIndex].FindControl("txtallowexchange");
            TextBox txtFamount = (TextBox)gv.Rows[gv.SelectedIndex].FindControl("txtallowamount");
            Label lblAmount = (Label)gv.Rows[gv.SelectedIndex].FindControl("lblallowforeign");
            if (FCURR_CODE == null)
                FCURR_CODE = "";
            if (sel_curr_code == null)
                sel_curr_code = "";
            // The rate from the chosen currency to FCURR_CODE for PERIOD is read on a connection
            // opened just for this lookup; no rate found gives 0.
            NewConnection(false);
            _EXRATE obj1 = new _EXRATE(CONNECTIONS, TRANSACTIONS);
            Double exchange;
            if (obj1.LoadByKey(sel_curr_code.Trim(), FCURR_CODE, PERIOD))
            {
                obj1.Rewind();
                exchange = obj1.EX_RATE;
            }else
                exchange = 0.00;
            EndConnection();
            // The rate is shown with six decimals and the converted amount is the row amount times
            // that rate, e.g. 200 at 1.5 shows 300.00; a non-numeric amount counts as 0.
            txtAllowanceExchange.Text = string.Format("{0:n6}", exchange);
            Double famount, lAmount, amount;
            try
            {
                famount = Convert.ToDouble(txtFamount.Text);
            }
            catch
            {
                famount = 0.00;
            }
            try
            {
                amount = famount * exchange;
            }
            catch
            {
                amount = 0;
            }

            lAmount = amount;
            lblAmount.Text = string.Format("{0:n2}", lAmount);

            // Clearing the popup selection lets the same currency be picked again, since
            // SelectedIndexChanged fires only when the selection changes.
            mygvforeign.SelectedIndex = -1;

            mpeForeign.Hide();

        }
        /// <summary>
        /// process row commands in allowances grid view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gridviewallow_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            RunObj = new PayrollRunAdapter();
            GridView gvSelected;

            // sender is the allowance grid that raised the command, and CommandArgument holds the
            // row index for each command handled here.
            gvSelected = (GridView)sender;

            if (e.CommandName == "Edit")
            {
                // Edit marks the session row as EDIT but binds a copy taken before that marking,
                // then selects the edit row so the popups target it.
                int intIndex = System.Convert.ToInt32(e.CommandArgument);
                DataTable allowtable = (DataTable)Session["tblAllowance"];
                DataTable allowtableformatpercent = allowtable.Copy();
                DataTable hideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
                GridViewRow editRow = gvSelected.Rows[intIndex];

                if (allowtable != null & allowtable.Rows.Count > 0)
                {
                    allowtable.Rows[intIndex]["ROWSTATE"] = "EDIT";
                    allowtable.Rows[intIndex]["LASTOP"] = "EDIT";
                }
                gvSelected.Columns[2].ItemStyle.Wrap = true;
                gvSelected.EditIndex = intIndex;
                gvSelected.DataSource = allowtableformatpercent;
                gvSelected.DataBind();
                gvSelected.SelectedIndex = gvSelected.EditIndex;
            }
            else if (e.CommandName == "Delete")
            {
                // Delete here only selects the row.
                int intIndex = System.Convert.ToInt32(e.CommandArgument);
                gvSelected.SelectedIndex = intIndex;
            }
            else if (e.CommandName == "SelectPopupAllowance")
            {

                // Both popup commands select the row before showing the popup; for currencies,
                // gvForeignCodes_SelectedIndexChanged then writes into the row at that index.
                int intIndex = System.Convert.ToInt32(e.CommandArgument);
                gvSelected.SelectedIndex = intIndex;
                MPE.Show();
            }
            else if (e.CommandName == "SelectPopupForeign")
            {
                int intIndex = System.Convert.ToInt32(e.CommandArgument);
                gvSelected.SelectedIndex = intIndex;
                mpeForeign.Show();
            }

            RunObj = null;
        }
        /// <summary>
        /// cancel editing in the allowances grid view and drop rows not yet saved
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gridviewallow_RowCancelingEdit(object sender, System.Web.UI.WebControls.GridViewCancelEditEventArgs e)
        {
            btnNewAllow.Enabled = true;
            DataTable tbl = (DataTable)Session["tblAllowance"];
            GridView gv=null;
            if (_bMultiCur)
                gv = gridviewallow;
            else
                gv = gridviewallowsingle;


            // Same removal of INSERT rows as CancelAllowance, but the grid is rebound to the
            // session table itself, without masking hidden wage columns.
            for (int rowIdx = tbl.Rows.Count - 1; rowIdx >= 0; rowIdx--)
            {
                if (tbl.Rows[rowIdx] != null && tbl.Rows[rowIdx]["ROWSTATE"].ToString().Trim() == "INSERT")
                    tbl.Rows[rowIdx].Delete();
            }
            tbl.AcceptChanges();
            Session["tblAllowance"] = tbl;
            gv.SelectedIndex = -1;
            gv.EditIndex = -1;
            gv.DataSource = tbl;
            gv.DataBind();
            lblMessages.Text = "";
            UpdateProratedBackgroundCell();

        }

        #endregion
    }
}
