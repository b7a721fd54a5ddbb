/*
 * Handles the cancel action on the special pay detail page and re-formats and recalculates the
 * allowance grid. Cancelling does three things in order. It first abandons any grid row still in
 * edit mode. It then moves the rows held in the session's deleted-allowance table back into the
 * session's allowance table. Finally it rebuilds and redisplays the grid within a fresh
 * connection. RefreshRecalc walks every row of whichever grid is active and puts the typed values
 * into fixed decimal formats. It then works out each allowance amount from frequency and a rate
 * chosen by pay code, converts it by the exchange rate, and looks up the description and fund flag
 * for the code.
 */
using Aspose.Cells;
using System;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailspecial : EPayrollBasePage, ICallbackEventHandler
    {
        #region <Button Click>

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // The active grid depends on _bMultiCur, and an EditIndex of -1 means no row is open,
            // so CancelAllowance runs only when a row is being edited.
            if ((_bMultiCur ? gridviewallow : gridviewallowsingle).EditIndex > -1)
            {
                this.CancelAllowance();
            }

            // The editing flag and message are cleared whether or not a row was open.
            Session["bRowEditing"] = false;
            lblMessages.Text = "";
            // Rows are restored only when a deleted-allowance table exists in the session.
            if (Session["tbldeletedallow"] != null)
            {
                DataTable tbldeletedallowance = (DataTable)Session["tbldeletedallow"];
                DataTable tblAllowance = (DataTable)Session["tblAllowance"];

                for (int i = 0; i < tbldeletedallowance.Rows.Count; i++)
                {
                    // Each deleted row is copied column by column into a new allowance row.
                    // ROWSTATE is set to NORMAL so the row counts as an ordinary row again, and
                    // any column not listed takes the table's default.
                    DataRow newrow = tblAllowance.NewRow();
                    newrow["ID"] = tbldeletedallowance.Rows[i]["ID"];
                    newrow["PAYCODE"] = tbldeletedallowance.Rows[i]["PAYCODE"];
                    newrow["DESC"] = tbldeletedallowance.Rows[i]["DESC"];
                    newrow["IS_FUND"] = tbldeletedallowance.Rows[i]["IS_FUND"];
                    newrow["SPLIT_AMT"] = tbldeletedallowance.Rows[i]["SPLIT_AMT"];
                    newrow["FCURR_CODE"] = tbldeletedallowance.Rows[i]["FCURR_CODE"];
                    newrow["EXCHANGE_RATE"] = tbldeletedallowance.Rows[i]["EXCHANGE_RATE"];
                    newrow["FREQUENCY"] = tbldeletedallowance.Rows[i]["FREQUENCY"];
                    newrow["RATE"] = tbldeletedallowance.Rows[i]["RATE"];
                    newrow["AMT_EE"] = tbldeletedallowance.Rows[i]["AMT_EE"];
                    newrow["FAMOUNT_EE"] = tbldeletedallowance.Rows[i]["FAMOUNT_EE"];
                    newrow["ROWSTATE"] = "NORMAL";
                    newrow["OT_TYPE"] = tbldeletedallowance.Rows[i]["OT_TYPE"];
                    tblAllowance.Rows.Add(newrow);
                }
                // The deleted list is emptied once its rows have been restored, so they are not
                // restored a second time.
                tbldeletedallowance.Rows.Clear();

                // Both tables are written back so that later postbacks see the restored and
                // emptied lists.
                Session["tblAllowance"] = tblAllowance;
                Session["tbldeletedallow"] = tbldeletedallowance;
            }

            // Grid initialisation, refresh and display all run between NewConnection and
            // EndConnection, inside one connection session.
            NewConnection(false);
            InitializeGrid();
            Refresh();
            RefreshDisplay();
            EndConnection();
        }

        #endregion

        /// <summary>
        /// Reformats and recalculates every row of the active grid in place. dt supplies the
        /// per-paycode rows with AMT_EE, HOURLY, HOURLYRATE and DAILYRATE used for special codes.
        /// RunObj is created if missing and opened before the loop, because the decimal-places
        /// lookup, the rate queries and the description lookups all go through it.
        /// </summary>
        protected void RefreshRecalc(DataTable dt, DataTable dtOld)
        {
            Library library = new Library();
            TextBox txtAllowInExchange, txtFrequency, txtRate, txtAllowAmt, txtCode;
            Label lblAllowForeign;
            GridView gridview = _bMultiCur ? gridviewallow : gridviewallowsingle;

            if (RunObj == null) RunObj = new PayrollRunAdapter();

            RunObj.OpenDB();
            // The decimal-places setting for this employee and the token's country decides whether
            // rates show six places or two.
            string decimalplaces = RunObj.GetDecimalPlaces(this.EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country).Trim();

            // Every grid row is recalculated.
            for (int i = 0; i < gridview.Rows.Count; i++)
            {
                txtCode = (TextBox)gridview.Rows[i].FindControl("txtCode");
                txtAllowInExchange = (TextBox)gridview.Rows[i].FindControl("txtallowexchange");
                txtFrequency = (TextBox)gridview.Rows[i].FindControl("txtFrequency");
                txtRate = (TextBox)gridview.Rows[i].FindControl("txtRate");
                txtAllowAmt = (TextBox)gridview.Rows[i].FindControl("txtallowamount");
                lblAllowForeign = (Label)gridview.Rows[i].FindControl("lblallowforeign");

                // Rows with no pay code are skipped and keep whatever text they hold.
                if (txtCode != null && !string.IsNullOrEmpty(txtCode.Text))
                {
                    txtCode.Text = txtCode.Text.ToUpper();
                    // The exchange rate is shown to six decimals and the frequency to two, and an
                    // empty box becomes zero in that format; a frequency of 3, for example,
                    // becomes 3.00.
                    txtAllowInExchange.Text = txtAllowInExchange != null && !string.IsNullOrEmpty(txtAllowInExchange.Text) ? string.Format("{0:n6}", Convert.ToDouble(txtAllowInExchange.Text)) : "0.000000";
                    txtFrequency.Text = txtFrequency != null && !string.IsNullOrEmpty(txtFrequency.Text) ? string.Format("{0:n2}", Convert.ToDouble(txtFrequency.Text)) : "0.00";

                    if (decimalplaces == "6")
                    {
                        // A numeric rate is formatted to six places here, so 12.5 becomes
                        // 12.500000. Non-numeric text is kept as typed, and an empty rate becomes
                        // 0.00.
                        txtRate.Text = txtRate != null && !string.IsNullOrEmpty(txtRate.Text) ? library.isNumeric(txtRate.Text, NumberStyles.Float) ? string.Format("{0:n6}", Convert.ToDouble(txtRate.Text)) : txtRate.Text : "0.00";
                    }
                    else
                    {
                        txtRate.Text = txtRate != null && !string.IsNullOrEmpty(txtRate.Text) ? library.isNumeric(txtRate.Text, NumberStyles.Float) ? string.Format("{0:n2}", Convert.ToDouble(txtRate.Text)) : txtRate.Text : "0.00";
                    }

                    txtAllowAmt.Text = txtAllowAmt != null && !string.IsNullOrEmpty(txtAllowAmt.Text) ? library.isNumeric(txtAllowAmt.Text, NumberStyles.Float) ? string.Format("{0:n2}", Convert.ToDouble(txtAllowAmt.Text)) : txtAllowAmt.Text : "0.00";

                    if (txtCode.Text.Trim() == "BASIC")
                    {
                        // Daily and hourly rates are read on the current connection and
                        // transaction, and a result whose text is not numeric counts as 0.
                        double dDaily = library.isNumeric(GetDailyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans, this.EMPCODE).ToString(), NumberStyles.Float) ? GetDailyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans, this.EMPCODE) : 0;
                        double dHourly = library.isNumeric(GetHourlyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans, this.EMPCODE).ToString(), NumberStyles.Float) ? GetHourlyRate(RunObj.DB.dbConn, RunObj.DB.dbTrans, this.EMPCODE) : 0;

                        // For types 1-SE and 2-SN the BASIC rate and amount keep their formatted
                        // values. For other types, an H as the first letter picks the hourly rate
                        // and anything else picks the daily rate, and the rate box is cleared.
                        if (txtType.Text == "1-SE" || txtType.Text == "2-SN")
                        {
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(txtType.Text) && txtType.Text.Substring(0, 1).ToUpper() != "H")
                            {
                                txtRate.Text = "";
                                library = library == null ? new Library() : library;
                                // The amount is frequency times the daily rate, rounded to two
                                // places; frequency 2.00 at a daily rate of 150.555 gives 301.11.
                                txtAllowAmt.Text = string.Format("{0:n2}", library.FltRound(Convert.ToDouble(txtFrequency.Text) * dDaily, 2));
                            }
                            else if (!string.IsNullOrEmpty(txtType.Text) && txtType.Text.Substring(0, 1).ToUpper() == "H")
                            {
                                txtRate.Text = "";
                                library = library == null ? new Library() : library;
                                txtAllowAmt.Text = string.Format("{0:n2}", library.FltRound(Convert.ToDouble(txtFrequency.Text) * dHourly, 2));
                            }
                        }
                    }
                    else if (txtCode.Text.Trim() == "INCO" && _sCountry == "INDONESIA")
                    {
                        // For INCO in Indonesia the amount is taken from AMT_EE of the matching
                        // row in dt instead of being computed, and an empty AMT_EE gives 0.00.
                        // Quotes in the code are doubled so the Select filter stays well formed.
                        DataRow[] dr = dt.Select("PAYCODE='" + txtCode.Text.Trim().Replace("'", "''") + "'");
                        double amt_ee = !string.IsNullOrEmpty(dr[0]["AMT_EE"].ToString().Trim()) ? Convert.ToDouble(dr[0]["AMT_EE"]) : 0;
                        txtAllowAmt.Text = string.Format("{0:n2}", amt_ee);
                    }
                    else
                    {
                        // Codes starting with % or & with a positive frequency use the rate stored
                        // in dt for that code: HOURLYRATE when HOURLY is T, otherwise DAILYRATE,
                        // and 0 when no row matches.
                        if (Convert.ToDouble(txtFrequency.Text) > 0 && !string.IsNullOrEmpty(txtCode.Text) && (txtCode.Text.Substring(0, 1) == "%" || txtCode.Text.Substring(0, 1) == "&"))
                        {
                            if (dt != null && txtCode != null && txtCode.Text != null && !string.IsNullOrEmpty(txtCode.Text) && (txtCode.Text.Trim().Substring(0, 1) == "&" || txtCode.Text.Trim().Substring(0, 1) == "%"))
                            {
                                DataRow[] dr = dt.Select("PAYCODE='" + txtCode.Text.Trim().Replace("'", "''") + "'");
                                double DailyHourly = dr != null && dr.GetUpperBound(0) >= 0 ? dr[0]["HOURLY"] != null && dr[0]["HOURLY"].ToString() == "T" ? Convert.ToDouble(dr[0]["HOURLYRATE"].ToString()) : Convert.ToDouble(dr[0]["DAILYRATE"].ToString()) : 0;

                                // The rate is rounded to the configured decimal places with
                                // banker's rounding before it is multiplied. With 2 places, 10.125
                                // becomes 10.12, and frequency 3 then gives 30.36.
                                DailyHourly = Math.Round(DailyHourly, (int)Convert.ToInt16(decimalplaces), MidpointRounding.ToEven);

                                double freq = txtFrequency != null && !string.IsNullOrEmpty(txtFrequency.Text) ? Convert.ToDouble(txtFrequency.Text.Trim()) : 0;
                                txtAllowAmt.Text = string.Format("{0:n2}", library.FltRound(DailyHourly * freq, 2));
                            }
                        }
                        else if (Convert.ToDouble(txtFrequency.Text) > 0 && library.isNumeric(txtRate.Text, NumberStyles.Float))
                        {
                            // Other codes use frequency times a positive rate, so 4.00 at 25.50
                            // gives 102.00; a zero or negative rate leaves the amount as already
                            // formatted.
                            if (Convert.ToDouble(txtRate.Text) > 0 && txtCode.Text.Trim() != "BASIC")
                            {
                                library = library == null ? new Library() : library;
                                txtAllowAmt.Text = string.Format("{0:n2}", library.FltRound(Convert.ToDouble(txtFrequency.Text) * Convert.ToDouble(txtRate.Text), 2));
                            }
                        }
                    }

                    // The foreign amount is the local amount times the exchange rate, to six
                    // places, so 102.00 at 0.250000 gives 25.500000. A non-numeric amount leaves
                    // the label unchanged.
                    lblAllowForeign.Text = library.isNumeric(txtAllowAmt.Text, NumberStyles.Float) ? string.Format("{0:n6}", library.FltRound(Convert.ToDouble(txtAllowAmt.Text) * Convert.ToDouble(txtAllowInExchange.Text), 6)) : lblAllowForeign.Text;

                    DataTable getdescfund = new DataTable();
                    // The description and fund flag are looked up by code and the first four
                    // characters of PERIOD. With no match the cells become empty and N.
                    RunObj.GetTRXAllowanceData(false, txtCode.Text, PERIOD.Substring(0, 4), ref getdescfund);
                    gridview.Rows[i].Cells[1].Text = getdescfund.Rows.Count > 0 && getdescfund.Rows[0]["DESC"] != null ? getdescfund.Rows[0]["DESC"].ToString() : "";
                    gridview.Rows[i].Cells[2].Text = getdescfund.Rows.Count > 0 && getdescfund.Rows[0]["IS_FUND"] != null ? getdescfund.Rows[0]["IS_FUND"].ToString() : "N";

                    // BASIC replaces the looked-up values with a fixed description and fund flag
                    // O.
                    if (txtCode.Text.Trim().ToUpper() == "BASIC")
                    {
                        gridview.Rows[i].Cells[1].Text = "BASIC SALARY";
                        gridview.Rows[i].Cells[2].Text = "O";
                    }

                    if (txtCode.Text.Trim() == "BASIC")
                    {
                        // A BASIC rate that parses to zero is shown blank rather than as 0.00.
                        if (txtRate.Text != string.Empty && Convert.ToDouble(txtRate.Text) == 0) txtRate.Text = "";
                    }
                }
            }
        }
    }
}
