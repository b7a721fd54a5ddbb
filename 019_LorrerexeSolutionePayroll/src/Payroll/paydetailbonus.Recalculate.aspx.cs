/*
 * Recalculates one employee's pay for the current PERIOD, CYCLE and TRIALMODE from values edited
 * on the page, then writes the stored detail rows back. Before any write, it copies the stored
 * daily, hourly, absence, overtime, allowance, basic, rest-day and shift rows into local tables. A
 * first transaction writes the session-held edits into the detail tables and commits. Then the
 * Singapore or Indonesia recalculation runs and the totals are shown. A second transaction
 * rebuilds the session tables from the copies, writes those values back and re-inserts allowances.
 * Both transactions use the page's CONNECTIONS and TRANSACTIONS, so each NewConnection call must
 * come before the adapters built on it.
 */
using Aspose.Cells;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.DataAccess;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage, ICallbackEventHandler
    {

        /// <summary>
        /// Runs on the recalculate button. The steps run in a fixed order: snapshot loads, the
        /// first write transaction, recalculation and display, the second write transaction, grid
        /// rebinding and the optional change-fund popup. A failure in the first transaction shows
        /// its message and ends the handler. A failure in the second is rolled back without a
        /// message, and the handler still rebinds the grids and may open the popup.
        /// </summary>
        protected void btnRecalculate_Click(object sender, EventArgs e)
        {
            // When RestrictedUser returns false nothing below runs: no label change, no database
            // access and no session update.
            if (!RestrictedUser())
                return;

            
            // Exact, case-sensitive comparison, so a country value with other casing or
            // surrounding spaces keeps the default labels. The same five labels are assigned again
            // at the very end of the handler.
            if (_sCountry == "INDONESIA")
            {
                this.lblChangeFundSDF.Text = "JST";
                this.lblChangeFundFWL.Text = "Function"; 
                this.lblChangeFundCPFEE.Text = "JHT Employee"; 
                this.lblChangeFundCPFER.Text = "JHT Employer";
                this.lblChangeFundTitle.Text = "Change Jamsostek Contribution";
            }

            Dictionary<String, object> dicParam = new Dictionary<String, object>();
            // RunObj is a page member. Here it is opened only to read settings and, under the
            // turbo setting, to run one sync call, and it is closed again before the page
            // transaction exists. It is reopened inside the second transaction near the end.
            RunObj = new PayrollRunAdapter();
            RunObj.OpenDB();
            // Decimal-place settings are looked up for this employee and the country in the
            // session token. Only the exact trimmed text "6" selects the two-step rounding used
            // throughout. sPlacesOT governs overtime rows alone. Any other value, including an
            // empty one, rounds straight to two places.
            string sPlaces = RunObj.GetDecimalPlaces(EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country).Trim();
            string sPlacesOT = RunObj.GetDecimalPlacesOT(EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country).Trim();

            // Read while RunObj is open and checked only after the recalculation. The trimmed
            // value "T" replaces the normal totals refresh with the change-fund popup; null, empty
            // or any other value keeps the refresh.
            string sChangeFund = RunObj.GetEmployeeChangeFund(EMPCODE);

            // When the session entry is absent, all five codes below become empty strings. When it
            // is present, the dictionary must contain all five keys, because the Dictionary
            // indexer throws on a missing key, and this happens before any transaction is opened.
            dicParam = Session["SESSION_CODE"] != null ? (Dictionary<String, object>)Session["SESSION_CODE"] : null;

            COMPANY_CODE = dicParam != null && dicParam["COMPANY_CODE"] != null ? dicParam["COMPANY_CODE"].ToString() : "";
            DEPARTMENT_CODE = dicParam != null && dicParam["DEPARTMENT_CODE"] != null ? dicParam["DEPARTMENT_CODE"].ToString() : "";
            CATEGORY_CODE = dicParam != null && dicParam["CATEGORY_CODE"] != null ? dicParam["CATEGORY_CODE"].ToString() : "";
            COST_CENTER_CODE = dicParam != null && dicParam["COST_CENTER_CODE"] != null ? dicParam["COST_CENTER_CODE"].ToString() : "";
            // An empty EMPLOYER_CPF_REF means each inserted allowance row keeps the CPF reference
            // the adapter already holds instead of taking this one.
            EMPLOYER_CPF_REF = dicParam != null && dicParam["EMPLOYER_CPF_REF"] != null ? dicParam["EMPLOYER_CPF_REF"].ToString() : "";

            // Only the exact setting "1" turns the turbo step on, here and again in the second
            // transaction; a missing key or any other text skips it. This call runs before
            // NewConnection creates the page transaction, so a later rollback of either phase does
            // not undo it.
            if (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                RunObj.SetDataToP_HtrxTrax(PERIOD, EMPCODE, true, true);
            }

            // The run adapter's connection is closed before SaveAllowance and before the page
            // connection is created, so the two connections are not open at the same time here.
            RunObj.CloseDB();

            // Called after RunObj is closed and before the session tables are read below, so the
            // writes that follow see the session contents as they stand after this call.
            SaveAllowance();

            lblMessages.Text = "";

            Session["bRowEditing"] = false;

            Lorrerex.PayrollCore.Lib.Library libZ = new Lorrerex.PayrollCore.Lib.Library();

            // These are the very objects held in session, not copies, because a cast does not copy
            // a DataTable. The later Clear and refill of tblNPLNew and tblOTNew therefore changes
            // what the session holds. A null entry that is read inside the first try block raises
            // an exception there, which rolls that transaction back and shows the message.
            System.Data.DataTable tblNPLNew = (DataTable)Session["tblNPL"];
            System.Data.DataTable tblOTNew = (DataTable)Session["tblOT"];
            System.Data.DataTable tblAllowanceNew = (DataTable)Session["tblAllowance"];
            System.Data.DataTable tblDeletedAllow = (DataTable)Session["tbldeletedallow"];
            System.Data.DataTable tblRDNew = (DataTable)Session["tblRD"];
            System.Data.DataTable tblShiftNew = (DataTable)Session["tblShift"];

            // Local snapshots of the stored rows. They start as empty tables, so a LoadByKey that
            // finds nothing leaves an empty table, and the rebuild loops in the second phase then
            // add no rows of that kind.
            System.Data.DataTable tblNPLDaily = new DataTable();
            System.Data.DataTable tblNPLHour = new DataTable();
            System.Data.DataTable tblAbsent = new DataTable();
            System.Data.DataTable tblOT = new DataTable();
            System.Data.DataTable tblAllowance = new DataTable();
            System.Data.DataTable tblBasic = new DataTable();
            System.Data.DataTable tblShiftRestday = new DataTable();
            System.Data.DataTable tblShiftShift = new DataTable();

            // Creates the connection and transaction the adapters below are bound to. The snapshot
            // loads, and every update, delete and insert of the first phase, run in this single
            // transaction.
            NewConnection(true);

            _P_DTRXAS utResultAS = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
            _P_DTRXND utResultND = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
            _P_DTRXNH utResultNH = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
            _P_DTRXOT utResultOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW utResultAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _P_DTRXRD utResultRD = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            _P_DTRXSF utResultSF = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
            // The P_HTRX adapter is used only for the BASIC snapshot; it is not rebuilt for the
            // second phase.
            _P_HTRX utResultHTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            //Rerieve Data in p_dtrx_a*=========================
            if (utResultND.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                // Copy() gives an independent table, so the snapshot survives ClearDataSet and the
                // updates that follow. These copied values are what the second transaction writes
                // back.
                tblNPLDaily = utResultND.GetDataSet.Tables[0].Copy();
                // Cleared after copying. The same adapter is loaded again by key at the start of
                // the matching update inside the try block.
                utResultND.ClearDataSet();
            }

            if (utResultNH.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                tblNPLHour = utResultNH.GetDataSet.Tables[0].Copy();
                utResultNH.ClearDataSet();
            }

            if (utResultAS.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                tblAbsent = utResultAS.GetDataSet.Tables[0].Copy();
                utResultAS.ClearDataSet();
            }

            if (utResultOT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                tblOT = utResultOT.GetDataSet.Tables[0].Copy();
                utResultOT.ClearDataSet();
            }

            if (utResultAW.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                tblAllowance = utResultAW.GetDataSet.Tables[0].Copy();
                utResultAW.ClearDataSet();
            }
            //get basic from htrx
            if (utResultHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE.Trim(), "BASIC", TRIALMODE))
            {
                // Only the BASIC pay code is loaded here. Its first row later supplies FREQUENCY
                // and AMT_EE to the BASIC line in the rebuilt allowance table.
                tblBasic = utResultHTRX.GetDataSet.Tables[0].Copy();
                utResultHTRX.ClearDataSet();
            }
            if (utResultRD.LoadByKey(PERIOD, CYCLE, EMPCODE.Trim(), TRIALMODE))
            {
                // Rest-day and shift snapshots are keyed with a trimmed EMPCODE, as the BASIC load
                // is, while the updates below use EMPCODE as it stands.
                tblShiftRestday = utResultRD.GetDataSet.Tables[0].Copy();
                utResultRD.ClearDataSet();
            }
            if (utResultSF.LoadByKey(PERIOD, CYCLE, EMPCODE.Trim(), TRIALMODE))
            {
                tblShiftShift = utResultSF.GetDataSet.Tables[0].Copy();
                utResultSF.ClearDataSet();
            }
            // Update p_dtrx_a*====================================================

            try
            {
                // For each stored daily row, scans the session table for the first row tagged
                // NPLDAILY with the same trimmed PAYCODE. Stored rows with no match are left as
                // they are, and session rows with no stored row are ignored, because this loop
                // only updates and never inserts. If two stored rows share a PAYCODE, both take
                // the values of the first matching session row.
                if (utResultND.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // The loop relies on Rewind and MoveNext to step through the loaded rows, one
                    // per iteration, RowCount times. MoveNext sits outside the match test, so
                    // unmatched rows still advance the cursor.
                    utResultND.Rewind();

                    for (int i = 0; i < utResultND.RowCount; i++)
                    {
                        int matchRow = -1;

                        for (int j = 0; j < tblNPLNew.Rows.Count; j++)
                        {
                            if (tblNPLNew.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLDAILY")
                            {
                                if (tblNPLNew.Rows[j]["PAYCODE"].ToString().Trim() == utResultND.PAYCODE.Trim())
                                {
                                    matchRow = j;

                                    break;
                                }
                            }
                        }

                        // A negative index means no session row matched, so nothing on this stored
                        // row is changed.
                        if (matchRow >= 0)
                        {
                            // These self-assignments set each key column to the value already on
                            // the current row. The key stays as loaded, while only the amount,
                            // frequency, rate and trial flag take new values.
                            utResultND.ID = utResultND.ID;
                            utResultND.PERIOD = utResultND.PERIOD;
                            utResultND.CYCLE = utResultND.CYCLE;
                            utResultND.EMPCODE = utResultND.EMPCODE;
                            utResultND.PAYCODE = utResultND.PAYCODE;
                            // With six decimal places, the amount is first rounded to three places
                            // away from zero and then to two places with ties to even. For 2.3451,
                            // three places gives 2.345 and two places then gives 2.34, whereas
                            // rounding 2.3451 straight to two places gives 2.35.
                            if (sPlaces == "6")
                            {
                                utResultND.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblNPLNew.Rows[matchRow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                // Otherwise the amount is rounded once to two places with ties to
                                // even, so 2.125 becomes 2.12 rather than 2.13.
                                utResultND.AMT_EE = Math.Round(Convert.ToDouble(tblNPLNew.Rows[matchRow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }


                            utResultND.FREQUENCY = Convert.ToDouble(tblNPLNew.Rows[matchRow]["FREQUENCY"]);

                            utResultND.RATE = Convert.ToDouble(tblNPLNew.Rows[matchRow]["RATE"]);

                            utResultND.BATCH_GROUP = utResultND.BATCH_GROUP;
                            // TRIAL_RUN is stored as the text of TRIALMODE, the same flag passed
                            // to every LoadByKey, so the updated rows stay under the key they were
                            // loaded with.
                            utResultND.TRIAL_RUN = TRIALMODE.ToString();
                            utResultND.CPFREFERENCE = utResultND.CPFREFERENCE;
                            utResultND.Save(1);
                        }

                        utResultND.MoveNext();

                    }

                }

                // Same update as the daily loop, restricted to session rows tagged NPLHOUR and
                // rounded by the same sPlaces setting.
                if (utResultNH.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    utResultNH.Rewind();

                    for (int i = 0; i < utResultNH.RowCount; i++)
                    {
                        int matchRow = -1;

                        for (int j = 0; j < tblNPLNew.Rows.Count; j++)
                        {
                            if (tblNPLNew.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLHOUR")
                            {
                                if (tblNPLNew.Rows[j]["PAYCODE"].ToString().Trim() == utResultNH.PAYCODE.Trim())
                                {
                                    matchRow = j;

                                    break;
                                }
                            }
                        }

                        if (matchRow >= 0)
                        {
                            utResultNH.ID = utResultNH.ID;
                            utResultNH.PERIOD = utResultNH.PERIOD;
                            utResultNH.CYCLE = utResultNH.CYCLE;
                            utResultNH.EMPCODE = utResultNH.EMPCODE;
                            utResultNH.PAYCODE = utResultNH.PAYCODE;

                            if (sPlaces == "6")
                            {
                                utResultNH.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblNPLNew.Rows[matchRow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                utResultNH.AMT_EE = Math.Round(Convert.ToDouble(tblNPLNew.Rows[matchRow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }

                            utResultNH.FREQUENCY = Convert.ToDouble(tblNPLNew.Rows[matchRow]["FREQUENCY"]);
                            utResultNH.RATE = Convert.ToDouble(tblNPLNew.Rows[matchRow]["RATE"]);

                            utResultNH.BATCH_GROUP = utResultNH.BATCH_GROUP;
                            utResultNH.TRIAL_RUN = TRIALMODE.ToString();
                            utResultNH.CPFREFERENCE = utResultNH.CPFREFERENCE;
                            utResultNH.Save(1);
                        }

                        utResultNH.MoveNext();

                    }
                }


                // Absence rows are matched against session rows tagged ABSENT. All three kinds
                // share tblNPLNew and are told apart only by TABLETYPE, so a row with the wrong
                // tag is never picked up by any of the three loops.
                if (utResultAS.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    utResultAS.Rewind();

                    for (int i = 0; i < utResultAS.RowCount; i++)
                    {
                        int matchRow = -1;

                        for (int j = 0; j < tblNPLNew.Rows.Count; j++)
                        {
                            if (tblNPLNew.Rows[j]["TABLETYPE"].ToString().Trim() == "ABSENT")
                            {
                                if (tblNPLNew.Rows[j]["PAYCODE"].ToString().Trim() == utResultAS.PAYCODE.Trim())
                                {
                                    matchRow = j;

                                    break;
                                }
                            }
                        }

                        if (matchRow >= 0)
                        {
                            utResultAS.ID = utResultAS.ID;
                            utResultAS.PERIOD = utResultAS.PERIOD;
                            utResultAS.CYCLE = utResultAS.CYCLE;
                            utResultAS.EMPCODE = utResultAS.EMPCODE;
                            utResultAS.PAYCODE = utResultAS.PAYCODE;

                            if (sPlaces == "6")
                            {
                                utResultAS.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblNPLNew.Rows[matchRow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                utResultAS.AMT_EE = Math.Round(Convert.ToDouble(tblNPLNew.Rows[matchRow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }

                            utResultAS.FREQUENCY = Convert.ToDouble(tblNPLNew.Rows[matchRow]["FREQUENCY"]);
                            utResultAS.RATE = Convert.ToDouble(tblNPLNew.Rows[matchRow]["RATE"]);

                            utResultAS.BATCH_GROUP = utResultAS.BATCH_GROUP;
                            utResultAS.TRIAL_RUN = TRIALMODE.ToString();
                            utResultAS.CPFREFERENCE = utResultAS.CPFREFERENCE;
                            utResultAS.Save(1);
                        }

                        utResultAS.MoveNext();

                    }
                }

                //update ot


                if (utResultOT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    utResultOT.Rewind();

                    // Overtime rows are matched on PAYCODE alone, with no TABLETYPE test, and use
                    // sPlacesOT rather than sPlaces for rounding.
                    for (int i = 0; i < utResultOT.RowCount; i++)
                    {
                        int matchRow1 = -1;

                        for (int j = 0; j < tblOTNew.Rows.Count; j++)
                        {
                            if (tblOTNew.Rows[j]["PAYCODE"].ToString().Trim() == utResultOT.PAYCODE.Trim())
                            {
                                matchRow1 = j;

                                break;
                            }
                        }

                        if (matchRow1 >= 0)
                        {

                            utResultOT.ID = utResultOT.ID;
                            utResultOT.PERIOD = utResultOT.PERIOD;
                            utResultOT.CYCLE = utResultOT.CYCLE;
                            utResultOT.EMPCODE = utResultOT.EMPCODE;
                            utResultOT.NO = utResultOT.NO;
                            utResultOT.PAYCODE = utResultOT.PAYCODE;
                            if (sPlacesOT == "6")
                            {
                                utResultOT.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblOTNew.Rows[matchRow1]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                utResultOT.AMT_EE = Math.Round(Convert.ToDouble(tblOTNew.Rows[matchRow1]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }
                            utResultOT.FREQUENCY = Convert.ToDouble(tblOTNew.Rows[matchRow1]["FREQUENCY"]);
                            utResultOT.RATE = Convert.ToDouble(tblOTNew.Rows[matchRow1]["RATE"]);

                            // FACTOR, OT_TYPE and DESCR keep their loaded values. Only the amount,
                            // frequency, rate and trial flag come from the page.
                            utResultOT.FACTOR = utResultOT.FACTOR;
                            utResultOT.OT_TYPE = utResultOT.OT_TYPE;
                            utResultOT.DESCR = utResultOT.DESCR;
                            utResultOT.BATCH_GROUP = utResultOT.BATCH_GROUP;
                            utResultOT.TRIAL_RUN = TRIALMODE.ToString();
                            utResultOT.CPFREFERENCE = utResultOT.CPFREFERENCE;
                            utResultOT.Save(1);
                        }


                        utResultOT.MoveNext();

                    }
                }

                // Every stored allowance row for the key is deleted here. The session table below
                // is then inserted in full, so the stored allowance set is replaced rather than
                // merged.
                if (utResultAW.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    utResultAW.Rewind();

                    // RowCount is read once before the loop, so the loop runs exactly once per
                    // loaded row, whatever RowCount reports while rows are being deleted.
                    int countRes = utResultAW.RowCount;

                    for (int i = 0; i < countRes; i++)
                    {

                        utResultAW.ID = utResultAW.ID;

                        utResultAW.DeleteCurrentRow();
                        // Each deletion is saved at once, inside the page transaction, before the
                        // cursor moves on.
                        utResultAW.Save(0);
                        utResultAW.MoveNext();

                    }
                }

                // Rebuilds allowances from the session table. Each non-BASIC row becomes a new
                // detail row, while a BASIC row updates the WAGES line in P_HTRX directly. For
                // example, a session table holding BASIC and two other pay codes gives two inserts
                // and one P_HTRX update.
                for (int k = 0; k < tblAllowanceNew.Rows.Count; k++)
                {
                    if (tblAllowanceNew.Rows[k]["PAYCODE"].ToString().Trim() != "BASIC")
                    {

                        // AddNew starts a new row on the adapter. Columns assigned from the
                        // adapter itself, such as SCURR_CODE, AMT_ER, CPFTYPE and the rate and
                        // amount breakdowns, take the adapter's current value for that column.
                        utResultAW.AddNew();

                        utResultAW.PERIOD = PERIOD;

                        utResultAW.CYCLE = CYCLE;

                        utResultAW.EMPCODE = EMPCODE;

                        // NO comes from the session row. Together with PAYCODE, it is the key used
                        // below to find rows listed as deleted.
                        utResultAW.NO = Convert.ToInt32(tblAllowanceNew.Rows[k]["NO"]);

                        utResultAW.PAYCODE = tblAllowanceNew.Rows[k]["PAYCODE"].ToString().Trim();

                        utResultAW.SCURR_CODE = utResultAW.SCURR_CODE.Trim();
                        // No empty check is made in this phase. An empty or DBNull AMT_EE,
                        // EXCHANGE_RATE, FAMOUNT_EE, FREQUENCY or RATE throws, and the whole first
                        // transaction is rolled back with the message shown.
                        utResultAW.AMT_EE = Convert.ToDouble(tblAllowanceNew.Rows[k]["AMT_EE"]);
                        utResultAW.AMT_ER = utResultAW.AMT_ER;

                        // Organisation codes come from the session dictionary read at the start;
                        // when that dictionary was absent they are empty strings.
                        utResultAW.DEPARTMENT = DEPARTMENT_CODE;
                        utResultAW.COSTCENTER = COST_CENTER_CODE;
                        utResultAW.CATEGORY = CATEGORY_CODE;
                        utResultAW.COMPANY = COMPANY_CODE;
                        utResultAW.CPFREFERENCE = (!string.IsNullOrEmpty(EMPLOYER_CPF_REF)) ? EMPLOYER_CPF_REF : utResultAW.CPFREFERENCE;
                        utResultAW.CPFTYPE = utResultAW.CPFTYPE;

                        // Currency code, exchange rate and foreign amount come from the session
                        // row, while the employer-side foreign amount keeps the adapter's value.
                        utResultAW.FCURR_CODE = tblAllowanceNew.Rows[k]["FCURR_CODE"].ToString().Trim();
                        utResultAW.EXCHANGE_RATE = Convert.ToDouble(tblAllowanceNew.Rows[k]["EXCHANGE_RATE"]);
                        utResultAW.FAMOUNT_EE = Convert.ToDouble(tblAllowanceNew.Rows[k]["FAMOUNT_EE"]);
                        utResultAW.FAMOUNT_ER = utResultAW.FAMOUNT_ER;
                        utResultAW.FREQUENCY = Convert.ToDouble(tblAllowanceNew.Rows[k]["FREQUENCY"]);
                        utResultAW.RATE = Convert.ToDouble(tblAllowanceNew.Rows[k]["RATE"]);

                        utResultAW.FACTOR = utResultAW.FACTOR;
                        utResultAW.OT_TYPE = tblAllowanceNew.Rows[k]["OT_TYPE"].ToString().Trim();

                        utResultAW.DESCR = tblAllowanceNew.Rows[k]["DESC"].ToString().Trim();

                        utResultAW.DAY = utResultAW.DAY;
                        utResultAW.HOUR = utResultAW.HOUR;
                        utResultAW.HOURLYRATE = utResultAW.HOURLYRATE;
                        utResultAW.DAILYRATE = utResultAW.DAILYRATE;
                        utResultAW.DAILYAMT = utResultAW.DAILYAMT;
                        utResultAW.HOURLYAMT = utResultAW.HOURLYAMT;
                        utResultAW.CV_AMT_EE = utResultAW.CV_AMT_EE;
                        utResultAW.CV_AMT_ER = utResultAW.CV_AMT_ER;
                        // The batch group is taken from the page text box, trimmed, for every
                        // inserted row.
                        utResultAW.BATCH_GROUP = txtBatch.Text.Trim();
                        utResultAW.TRIAL_RUN = TRIALMODE.ToString();

                        // SPLIT_AMT is written as the trimmed text of the session cell, with no
                        // conversion.
                        utResultAW.SPLIT_AMT = tblAllowanceNew.Rows[k]["SPLIT_AMT"].ToString().Trim();
                        

                        utResultAW.Save(0);

                    }
                    else if (tblAllowanceNew.Rows[k]["PAYCODE"].ToString().Trim() == "BASIC")
                    {
                        // BASIC amounts are converted without an empty check. An empty cell throws
                        // here, outside the inner try, and rolls back the whole first transaction.
                        double amt_ee = Convert.ToDouble(tblAllowanceNew.Rows[k]["AMT_EE"]);
                        double freq = Convert.ToDouble(tblAllowanceNew.Rows[k]["FREQUENCY"]);

                        Dictionary<String, object> dicBasicData = new Dictionary<string, object>();

                        dicBasicData.Add("EMPCODE", EMPCODE.Trim());
                        dicBasicData.Add("PERIOD", PERIOD.Trim());
                        dicBasicData.Add("CYCLE", CYCLE.Trim());
                        dicBasicData.Add("AMT_EE", amt_ee);
                        dicBasicData.Add("FREQUENCY", freq);
                        dicBasicData.Add("TRIAL_RUN", TRIALMODE);

                        // A separate DbConnect is pointed at the page connection and transaction,
                        // so this update commits or rolls back together with the adapter writes.
                        DbConnect dbutilBasic = new DbConnect();

                        dbutilBasic.dbConn = CONNECTIONS;
                        dbutilBasic.dbTrans = TRANSACTIONS;
                        dbutilBasic.DbSource = 1;

                        try
                        {
                            // Updates the BASIC wages line for the key. FREQUENCY, PERIOD, CYCLE,
                            // EMPCODE and TRIAL_RUN are bound as parameters using the prefix
                            // GetParamSyntax returns, while the amount is placed into the
                            // statement text exactly as DoEncryptDecrypt returns it when called
                            // with false.
                            dbutilBasic.ExecuteNonQuery("UPDATE P_HTRX " +
                                  "SET  AMT_EE =" + DoEncryptDecrypt(dicBasicData["AMT_EE"].ToString(), false) + ",FREQUENCY=" + dbutilBasic.GetParamSyntax() + "FREQUENCY " +
                                  "WHERE PERIOD=" + dbutilBasic.GetParamSyntax() + "PERIOD " +
                                      "AND CYCLE=" + dbutilBasic.GetParamSyntax() + "CYCLE " +
                                      "AND EMPCODE=" + dbutilBasic.GetParamSyntax() + "EMPCODE " +
                                      "AND PAYCODE='BASIC' " +
                                      "AND TRANSTYPE='WAGES' " +
                                      "AND TRIAL_RUN=" + dbutilBasic.GetParamSyntax() + "TRIAL_RUN", true, dicBasicData);

                        }
                        catch (Exception ex1)
                        {
                            // A failure of this one update is caught and dropped. The loop goes on
                            // with the next row, and the transaction can still commit without the
                            // BASIC change.
                            ex1.Message.ToString();

                        }
                    }

                }

                // Removes each allowance listed in the deleted-rows session table, looked up by
                // PAYCODE and NO. A NO value that is not an integer throws and rolls the
                // transaction back. When LoadByKey returns false for a pair, nothing is deleted
                // for it.
                for (int l = 0; l < tblDeletedAllow.Rows.Count; l++)
                {
                    // Clears the adapter's data set, when it holds rows, before each keyed load,
                    // so the row deleted below is the one just loaded.
                    if (utResultAW != null && utResultAW.RowCount > 0)
                    {
                        utResultAW.ClearDataSet();
                    }

                    if (utResultAW.LoadByKey(PERIOD, CYCLE, EMPCODE, tblDeletedAllow.Rows[l]["PAYCODE"].ToString(), Convert.ToInt32(tblDeletedAllow.Rows[l]["NO"].ToString()), TRIALMODE))
                    {
                        utResultAW.ID = utResultAW.ID;

                        utResultAW.DeleteCurrentRow();
                        utResultAW.Save(0);
                    }
                }

                // Rest-day rows are matched on PAYCODE. In this phase their amounts are copied
                // without rounding, unlike the daily, hourly, absence and overtime rows.
                if (utResultRD.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    utResultRD.Rewind();

                    for (int i = 0; i < utResultRD.RowCount; i++)
                    {
                        int matchRow = -1;

                        for (int j = 0; j < tblRDNew.Rows.Count; j++)
                        {
                            if (tblRDNew.Rows[j]["PAYCODE"].ToString().Trim() == utResultRD.PAYCODE.Trim())
                            {
                                matchRow = j;

                                break;
                            }
                        }

                        if (matchRow >= 0)
                        {
                            utResultRD.ID = utResultRD.ID;
                            utResultRD.PERIOD = utResultRD.PERIOD;
                            utResultRD.CYCLE = utResultRD.CYCLE;
                            utResultRD.EMPCODE = utResultRD.EMPCODE;
                            utResultRD.NO = utResultRD.NO;
                            utResultRD.PAYCODE = utResultRD.PAYCODE;

                            utResultRD.AMT_EE = Convert.ToDouble(tblRDNew.Rows[matchRow]["AMT_EE"]);
                            utResultRD.FREQUENCY = Convert.ToDouble(tblRDNew.Rows[matchRow]["FREQUENCY"]);
                            utResultRD.RATE = Convert.ToDouble(tblRDNew.Rows[matchRow]["RATE"]);
                            utResultRD.FACTOR = utResultRD.FACTOR;
                            utResultRD.OT_TYPE = utResultRD.OT_TYPE;

                            utResultRD.DESCR = utResultRD.DESCR;
                            utResultRD.CATEGORY = utResultRD.CATEGORY;
                            utResultRD.COMPANY = utResultRD.COMPANY;
                            utResultRD.COSTCENTER = utResultRD.COSTCENTER;
                            utResultRD.DEPARTMENT = utResultRD.DEPARTMENT;
                            utResultRD.BATCH_GROUP = utResultRD.BATCH_GROUP;
                            utResultRD.TRIAL_RUN = TRIALMODE.ToString();
                            utResultRD.CPFREFERENCE = utResultRD.CPFREFERENCE;
                            utResultRD.Save(1);
                        }

                        utResultRD.MoveNext();

                    }

                }

                // Shift rows use the same match, also without rounding in this phase. Currency,
                // employer amount and organisation columns keep their loaded values.
                if (utResultSF.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    utResultSF.Rewind();

                    for (int i = 0; i < utResultSF.RowCount; i++)
                    {
                        int matchRow = -1;

                        for (int j = 0; j < tblShiftNew.Rows.Count; j++)
                        {
                            if (tblShiftNew.Rows[j]["PAYCODE"].ToString().Trim() == utResultSF.PAYCODE.Trim())
                            {
                                matchRow = j;

                                break;
                            }
                        }

                        if (matchRow >= 0)
                        {
                            utResultSF.ID = utResultSF.ID;
                            utResultSF.PERIOD = utResultSF.PERIOD;
                            utResultSF.CYCLE = utResultSF.CYCLE;
                            utResultSF.EMPCODE = utResultSF.EMPCODE;
                            utResultSF.NO = utResultSF.NO;
                            utResultSF.PAYCODE = utResultSF.PAYCODE;

                            utResultSF.AMT_EE = Convert.ToDouble(tblShiftNew.Rows[matchRow]["AMT_EE"]);
                            utResultSF.FREQUENCY = Convert.ToDouble(tblShiftNew.Rows[matchRow]["FREQUENCY"]);
                            utResultSF.RATE = Convert.ToDouble(tblShiftNew.Rows[matchRow]["RATE"]);
                            utResultSF.FACTOR = utResultSF.FACTOR;
                            utResultSF.OT_TYPE = utResultSF.OT_TYPE;

                            utResultSF.DESCR = utResultSF.DESCR;
                            utResultSF.CATEGORY = utResultSF.CATEGORY;
                            utResultSF.COMPANY = utResultSF.COMPANY;
                            utResultSF.COSTCENTER = utResultSF.COSTCENTER;
                            utResultSF.DEPARTMENT = utResultSF.DEPARTMENT;
                            utResultSF.SCURR_CODE = utResultSF.SCURR_CODE;
                            utResultSF.AMT_ER = utResultSF.AMT_ER;
                            utResultSF.FCURR_CODE = utResultSF.FCURR_CODE;
                            utResultSF.EXCHANGE_RATE = utResultSF.EXCHANGE_RATE;
                            utResultSF.BATCH_GROUP = utResultSF.BATCH_GROUP;
                            utResultSF.ID = utResultSF.ID;
                            utResultSF.TRIAL_RUN = TRIALMODE.ToString();
                            utResultSF.CPFREFERENCE = utResultSF.CPFREFERENCE;
                            utResultSF.Save(1);
                        }

                        utResultSF.MoveNext();

                    }

                }

                // Commits every update, delete and insert above together. Any exception rolls all
                // of them back, and the method then shows the error and stops.
                TRANSACTIONS.Commit();

            }
            catch (Exception ex)
            {
                // Any exception in the first phase rolls back every write, releases the
                // connection, shows the message and leaves the handler. No recalculation, display
                // refresh or second transaction happens after that.
                ex.Message.ToString();
                TRANSACTIONS.Rollback();
                EndConnection();
                lblMessages.Text = ex.Message;
                return;
            }

            // The first phase has committed at this point. The connection is released before the
            // recalculation, which therefore runs after the edits are stored.
            EndConnection();



            // Only these two exact country values trigger a recalculation. For any other country,
            // the display below uses whatever dtResults already holds.
            if (_sCountry == "SINGAPORE")
            {
                SingaporePayrollReCalculate();
            }

            if (_sCountry == "INDONESIA")
            {
                IndonesiaPayrollReCalculate();
            }


            // Copies are stored, so the session keeps the edited allowance, rest-day and shift
            // tables even though the locals are cleared and refilled below. The allowance entry is
            // replaced again at the end of the handler.
            Session["tblAllowance"] = tblAllowanceNew.Copy();
            Session["tblRD"] = tblRDNew.Copy();
            Session["tblShift"] = tblShiftNew.Copy();

            // Row variables reused by the rebuild loops. drAllowanceNew is also tested after the
            // blank-row loop.
            System.Data.DataRow drOTNew = null;
            System.Data.DataRow drNPLNew = null;
            System.Data.DataRow drRestShiftNew = null;
            System.Data.DataRow drAllowanceNew = null;
            System.Data.DataRow drRDNew = null;

            // The totals are refreshed unless the change-fund flag is "T"; a null or empty flag
            // counts as not set. With "T", the popup at the end shows the fund values instead.
            if (String.IsNullOrEmpty(sChangeFund) || (!String.IsNullOrEmpty(sChangeFund) && sChangeFund.Trim() != "T"))
            {
                // The first row of dtResults supplies the nine totals. When dtResults is null or
                // has no rows, every total is shown as zero and copies of the page's own tables
                // are passed as the detail lists.
                if (dtResults != null && dtResults.Rows.Count > 0)
                {
                    RefreshDisplay(
                  Convert.ToDouble(Convert.ToDouble(dtResults.Rows[0]["TOTALALLOWANCE"])),
                  Convert.ToDouble(dtResults.Rows[0]["TOTALDEDUCTION"]),
                  Convert.ToDouble(dtResults.Rows[0]["CPFEMPLOYEE"]),
                  Convert.ToDouble(dtResults.Rows[0]["CPFEMPLOYER"]),
                  Convert.ToDouble(dtResults.Rows[0]["FWL"]),
                  Convert.ToDouble(dtResults.Rows[0]["SDF"]),
                  Convert.ToDouble(dtResults.Rows[0]["GROSSWAGE"]),
                  Convert.ToDouble(dtResults.Rows[0]["CPFWAGE"]),
                  Convert.ToDouble(dtResults.Rows[0]["NETTWAGE"]),
                  dtResults_OT,
                  dtResults_NPLABSENT,
                  dtResults_Shift,
                  dtResults_Restday,
                 dtResults_Allowance);
                }
                else
                {
                    RefreshDisplay(0, 0, 0, 0, 0, 0, 0, 0, 0, tblNPLNew.Copy(), tblOTNew.Copy(), tblShiftNew.Copy(), tblRDNew.Copy(), tblAllowanceNew.Copy());
                }
            }       

            // Called whatever the change-fund flag is, with the allowance snapshot taken before
            // the first phase.
            RefreshRecalc(dtResults_Allowance, tblAllowance);

            // Second phase: a fresh connection and transaction, with new adapters bound to them,
            // because the first ones ended with EndConnection.
            NewConnection(true);

            utResultAS = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
            utResultND = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
            utResultNH = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
            utResultOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            utResultAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            utResultRD = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            utResultSF = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
            //insert===================================================

            try
            {

                // Empties the session-held table and refills it from the snapshots taken before
                // the first phase. Each row is tagged NPLDAILY, NPLHOUR or ABSENT so that the
                // matching loops below find it again.
                tblNPLNew.Clear();

                for (int i = 0; i < tblNPLDaily.Rows.Count; i++)
                {
                    drNPLNew = tblNPLNew.NewRow();
                    drNPLNew["ID"] = tblNPLDaily.Rows[i]["ID"].ToString().Trim();
                    drNPLNew["PAYCODE"] = tblNPLDaily.Rows[i]["PAYCODE"].ToString().Trim();
                    drNPLNew["FREQUENCY"] = tblNPLDaily.Rows[i]["FREQUENCY"].ToString().Trim();
                    if (sPlaces == "6")
                    {
                        drNPLNew["RATE"] = String.Format("{0:n6}", Convert.ToDouble(tblNPLDaily.Rows[i]["RATE"].ToString().Trim()));
                        // AMT_EE gets the same two-step or one-step rounding as in the first phase
                        // and is then kept as its ToString text.
                        drNPLNew["AMT_EE"] = Math.Round(Math.Round(Convert.ToDouble(tblNPLDaily.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven).ToString();
                    }
                    else
                    {
                        drNPLNew["RATE"] = String.Format("{0:n2}", Convert.ToDouble(tblNPLDaily.Rows[i]["RATE"].ToString().Trim()));
                        drNPLNew["AMT_EE"] = Math.Round(Convert.ToDouble(tblNPLDaily.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven).ToString();
                    }
                   
                    drNPLNew["TABLETYPE"] = "NPLDAILY";


                    tblNPLNew.Rows.Add(drNPLNew);

                }

                for (int i = 0; i < tblNPLHour.Rows.Count; i++)
                {
                    drNPLNew = tblNPLNew.NewRow();
                    drNPLNew["ID"] = tblNPLHour.Rows[i]["ID"].ToString().Trim();
                    drNPLNew["PAYCODE"] = tblNPLHour.Rows[i]["PAYCODE"].ToString().Trim();
                    drNPLNew["FREQUENCY"] = tblNPLHour.Rows[i]["FREQUENCY"].ToString().Trim();
                    if (sPlaces == "6")
                    {
                        drNPLNew["RATE"] = String.Format("{0:n6}", Convert.ToDouble(tblNPLHour.Rows[i]["RATE"].ToString().Trim()));
                        drNPLNew["AMT_EE"] = Math.Round(Math.Round(Convert.ToDouble(tblNPLHour.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven).ToString();
                    }
                    else
                    {
                        drNPLNew["RATE"] = String.Format("{0:n2}", Convert.ToDouble(tblNPLHour.Rows[i]["RATE"].ToString().Trim()));
                        drNPLNew["AMT_EE"] = Math.Round(Convert.ToDouble(tblNPLHour.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven).ToString();
                    }
                       
                    drNPLNew["TABLETYPE"] = "NPLHOUR";


                    tblNPLNew.Rows.Add(drNPLNew);


                }

                for (int i = 0; i < tblAbsent.Rows.Count; i++)
                {
                    drNPLNew = tblNPLNew.NewRow();
                    drNPLNew["ID"] = tblAbsent.Rows[i]["ID"].ToString().Trim();
                    drNPLNew["PAYCODE"] = tblAbsent.Rows[i]["PAYCODE"].ToString().Trim();
                    drNPLNew["FREQUENCY"] = tblAbsent.Rows[i]["FREQUENCY"].ToString().Trim();
                    if (sPlaces == "6")
                    {
                        drNPLNew["RATE"] = String.Format("{0:n6}", Convert.ToDouble(tblAbsent.Rows[i]["RATE"].ToString().Trim()));
                        drNPLNew["AMT_EE"] = Math.Round(Math.Round(Convert.ToDouble(tblAbsent.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven).ToString();
                    }
                    else
                    {
                        drNPLNew["RATE"] = String.Format("{0:n2}", Convert.ToDouble(tblAbsent.Rows[i]["RATE"].ToString().Trim()));
                        drNPLNew["AMT_EE"] = Math.Round(Convert.ToDouble(tblAbsent.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven).ToString();
                    }
                        
                    drNPLNew["TABLETYPE"] = "ABSENT";


                    tblNPLNew.Rows.Add(drNPLNew);


                }




                tblOTNew.Clear();

                // Overtime rows are rebuilt the same way, but sPlacesOT decides the rounding and
                // no TABLETYPE is set.
                for (int j = 0; j < tblOT.Rows.Count; j++)
                {
                    drOTNew = tblOTNew.NewRow();

                    drOTNew["ID"] = tblOT.Rows[j]["ID"].ToString().Trim();
                    drOTNew["PAYCODE"] = tblOT.Rows[j]["PAYCODE"].ToString().Trim();
                    drOTNew["FREQUENCY"] = tblOT.Rows[j]["FREQUENCY"].ToString().Trim();
                   
                    if (sPlacesOT == "6")
                    {
                        drOTNew["RATE"] = String.Format("{0:n6}", Convert.ToDouble(tblOT.Rows[j]["RATE"].ToString().Trim()));
                        drOTNew["AMT_EE"] = Math.Round(Math.Round(Convert.ToDouble(tblOT.Rows[j]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven).ToString();
                    }
                    else
                    {
                        drOTNew["RATE"] = String.Format("{0:n2}", Convert.ToDouble(tblOT.Rows[j]["RATE"].ToString().Trim()));
                        drOTNew["AMT_EE"] = Math.Round(Convert.ToDouble(tblOT.Rows[j]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven).ToString();
                    }
                        

                    tblOTNew.Rows.Add(drOTNew);

                }

                // The allowance table is rebuilt from scratch: an optional BASIC line first, then
                // one line per row of the allowance snapshot.
                tblAllowanceNew.Clear();

                // The BASIC line is added only when CYCLE is neither "S" nor "B" and a BASIC row
                // was loaded. It takes FREQUENCY and AMT_EE from the first loaded BASIC row. Its
                // PAYCODE "BASIC" sends it to the P_HTRX update rather than an insert in the loop
                // further down.
                if (CYCLE != "S" && CYCLE != "B" && tblBasic != null && tblBasic.Rows.Count > 0)
                {
                    drAllowanceNew = tblAllowanceNew.NewRow();

                    drAllowanceNew["ID"] = "-100000";
                    drAllowanceNew["PAYCODE"] = "BASIC";
                    drAllowanceNew["DESC"] = "BASIC SALARY";
                    drAllowanceNew["IS_FUND"] = "O";
                    drAllowanceNew["FCURR_CODE"] = "";
                    drAllowanceNew["EXCHANGE_RATE"] = "";
                    drAllowanceNew["FREQUENCY"] = tblBasic.Rows[0]["FREQUENCY"].ToString();
                    drAllowanceNew["RATE"] = "";
                    drAllowanceNew["AMT_EE"] = tblBasic.Rows[0]["AMT_EE"].ToString();
                    drAllowanceNew["FAMOUNT_EE"] = "";
                    drAllowanceNew["SPLIT_AMT"] = "F";
                    drAllowanceNew["ROWSTATE"] = "NORMAL";
                    drAllowanceNew["NO"] = "0";
                    drAllowanceNew["OT_TYPE"] = "";
                    tblAllowanceNew.Rows.Add(drAllowanceNew);
                }

                // One parameter dictionary is reused for every description lookup. YEAR is the
                // first four characters of PERIOD, and PAYCODE is overwritten on each pass. A
                // PERIOD shorter than four characters throws here and rolls the second phase back.
                Dictionary<string, object> param = new Dictionary<string, object>();
                DbConnect restdbutil = new DbConnect();
                restdbutil.dbConn = CONNECTIONS;
                restdbutil.dbTrans = TRANSACTIONS;
                restdbutil.DbSource = 1;
                param.Add("YEAR", PERIOD.Substring(0, 4));
                param.Add("PAYCODE", " ");
                string strdesc = "";

                for (int i = 0; i < tblAllowance.Rows.Count; i++)
                {
                    drAllowanceNew = tblAllowanceNew.NewRow();
                    drAllowanceNew["ID"] = tblAllowance.Rows[i]["ID"].ToString().Trim();
                    drAllowanceNew["PAYCODE"] = tblAllowance.Rows[i]["PAYCODE"].ToString().Trim();
                    param["PAYCODE"] = tblAllowance.Rows[i]["PAYCODE"].ToString().Trim();
                    // Looks up the pay code's description for that year on the second-phase
                    // transaction. The result is used only when the stored DESCR is empty.
                    restdbutil.ExecuteScalar("SELECT [DESC] FROM ALLOWNCE WHERE PAYCODE=" + restdbutil.GetParamSyntax() + "PAYCODE AND [YEAR]=" + restdbutil.GetParamSyntax() + "YEAR", true, ref strdesc, param);
                    // A stored DESCR that is not blank after trimming wins over the looked-up
                    // description. A DBNull cell reads as an empty string and so falls to the
                    // lookup.
                    if (tblAllowance.Rows[i]["DESCR"] != null && tblAllowance.Rows[i]["DESCR"].ToString().Trim() != "")
                    {
                        drAllowanceNew["DESC"] = tblAllowance.Rows[i]["DESCR"].ToString().Trim();
                    }
                    else
                    {
                        drAllowanceNew["DESC"] = strdesc;
                    }
                    drAllowanceNew["IS_FUND"] = tblAllowance.Rows[i]["IS_FUND"].ToString().Trim();
                    drAllowanceNew["FCURR_CODE"] = tblAllowance.Rows[i]["FCURR_CODE"].ToString().Trim();
                    // EXCHANGE_RATE is reformatted to six places. An empty stored value throws
                    // here and rolls back the whole second phase.
                    drAllowanceNew["EXCHANGE_RATE"] = String.Format("{0:n6}", Convert.ToDouble(tblAllowance.Rows[i]["EXCHANGE_RATE"].ToString().Trim()));
                    drAllowanceNew["FREQUENCY"] = tblAllowance.Rows[i]["FREQUENCY"].ToString().Trim();
                    drAllowanceNew["RATE"] = tblAllowance.Rows[i]["RATE"].ToString().Trim();
                    drAllowanceNew["AMT_EE"] = tblAllowance.Rows[i]["AMT_EE"].ToString().Trim();
                    drAllowanceNew["FAMOUNT_EE"] = tblAllowance.Rows[i]["FAMOUNT_EE"].ToString().Trim();
                    // Rebuilt rows are marked NORMAL, unlike the blank rows appended after the
                    // transaction, which are marked INSERT.
                    drAllowanceNew["ROWSTATE"] = "NORMAL";
                    drAllowanceNew["SPLIT_AMT"] = tblAllowance.Rows[i]["SPLIT_AMT"].ToString().Trim();
                    drAllowanceNew["NO"] = tblAllowance.Rows[i]["NO"].ToString().Trim();
                    drAllowanceNew["OT_TYPE"] = tblAllowance.Rows[i]["OT_TYPE"].ToString().Trim();
                    tblAllowanceNew.Rows.Add(drAllowanceNew);
                }

                tblRDNew.Clear();

                for (int j = 0; j < tblShiftRestday.Rows.Count; j++)
                {
                    // Rest-day rows are rebuilt with rounding controlled by sPlaces, so in this
                    // phase they are rounded, unlike the first-phase rest-day update.
                    drRDNew = tblRDNew.NewRow();
                    drRDNew["ID"] = tblShiftRestday.Rows[j]["ID"].ToString().Trim();
                    drRDNew["PAYCODE"] = tblShiftRestday.Rows[j]["PAYCODE"].ToString().Trim();
                    drRDNew["FREQUENCY"] = tblShiftRestday.Rows[j]["FREQUENCY"].ToString().Trim();
                    if (sPlaces == "6")
                    {
                        drRDNew["RATE"] = String.Format("{0:n6}", Convert.ToDouble(tblShiftRestday.Rows[j]["RATE"].ToString().Trim()));
                        drRDNew["AMT_EE"] = Math.Round(Math.Round(Convert.ToDouble(tblShiftRestday.Rows[j]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven).ToString();
                    }
                    else
                    {
                        drRDNew["RATE"] = String.Format("{0:n2}", Convert.ToDouble(tblShiftRestday.Rows[j]["RATE"].ToString().Trim()));
                        drRDNew["AMT_EE"] = Math.Round(Convert.ToDouble(tblShiftRestday.Rows[j]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven).ToString();
                    }

                    tblRDNew.Rows.Add(drRDNew);

                }

                tblShiftNew.Clear();

                for (int j = 0; j < tblShiftShift.Rows.Count; j++)
                {
                    // Shift rows are rebuilt the same way, also rounded under sPlaces.
                    drRestShiftNew = tblShiftNew.NewRow();
                    drRestShiftNew["ID"] = tblShiftShift.Rows[j]["ID"].ToString().Trim();
                    drRestShiftNew["PAYCODE"] = tblShiftShift.Rows[j]["PAYCODE"].ToString().Trim();
                    drRestShiftNew["FREQUENCY"] = tblShiftShift.Rows[j]["FREQUENCY"].ToString().Trim();
                    if (sPlaces == "6")
                    {
                        drRestShiftNew["RATE"] = String.Format("{0:n6}", Convert.ToDouble(tblShiftShift.Rows[j]["RATE"].ToString().Trim()));
                        drRestShiftNew["AMT_EE"] = Math.Round(Math.Round(Convert.ToDouble(tblShiftShift.Rows[j]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven).ToString();
                    }
                    else
                    {
                        drRestShiftNew["RATE"] = String.Format("{0:n2}", Convert.ToDouble(tblShiftShift.Rows[j]["RATE"].ToString().Trim()));
                        drRestShiftNew["AMT_EE"] = Math.Round(Convert.ToDouble(tblShiftShift.Rows[j]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven).ToString();
                    }

                    tblShiftNew.Rows.Add(drRestShiftNew);

                }

                // The second-phase updates repeat the first phase's matching, now against tables
                // rebuilt from the snapshots. Each matched detail row therefore receives the value
                // it held before the first phase, rounded as above.
                if (utResultND.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    utResultND.Rewind();

                    for (int i = 0; i < utResultND.RowCount; i++)
                    {
                        int matchRow = -1;

                        for (int j = 0; j < tblNPLNew.Rows.Count; j++)
                        {
                            if (tblNPLNew.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLDAILY")
                            {
                                if (tblNPLNew.Rows[j]["PAYCODE"].ToString().Trim() == utResultND.PAYCODE.Trim())
                                {
                                    matchRow = j;

                                    break;
                                }
                            }
                        }

                        if (matchRow >= 0)
                        {
                            utResultND.ID = utResultND.ID;
                            utResultND.PERIOD = utResultND.PERIOD;
                            utResultND.CYCLE = utResultND.CYCLE;
                            utResultND.EMPCODE = utResultND.EMPCODE;
                            utResultND.PAYCODE = utResultND.PAYCODE;
                            if (sPlaces == "6")
                            {
                                utResultND.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblNPLNew.Rows[matchRow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                utResultND.AMT_EE = Math.Round(Convert.ToDouble(tblNPLNew.Rows[matchRow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }

                            utResultND.FREQUENCY = Convert.ToDouble(tblNPLNew.Rows[matchRow]["FREQUENCY"]);

                            utResultND.RATE = Convert.ToDouble(tblNPLNew.Rows[matchRow]["RATE"]);

                            utResultND.BATCH_GROUP = utResultND.BATCH_GROUP;
                            utResultND.TRIAL_RUN = TRIALMODE.ToString();
                            utResultND.CPFREFERENCE = utResultND.CPFREFERENCE;
                            utResultND.Save(1);
                        }

                        utResultND.MoveNext();

                    }

                }

                if (utResultNH.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    utResultNH.Rewind();

                    for (int i = 0; i < utResultNH.RowCount; i++)
                    {
                        int matchRow = -1;

                        for (int j = 0; j < tblNPLNew.Rows.Count; j++)
                        {
                            if (tblNPLNew.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLHOUR")
                            {
                                if (tblNPLNew.Rows[j]["PAYCODE"].ToString().Trim() == utResultNH.PAYCODE.Trim())
                                {
                                    matchRow = j;

                                    break;
                                }
                            }
                        }

                        if (matchRow >= 0)
                        {
                            utResultNH.ID = utResultNH.ID;
                            utResultNH.PERIOD = utResultNH.PERIOD;
                            utResultNH.CYCLE = utResultNH.CYCLE;
                            utResultNH.EMPCODE = utResultNH.EMPCODE;
                            utResultNH.PAYCODE = utResultNH.PAYCODE;
                            if (sPlaces == "6")
                            {
                                utResultNH.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblNPLNew.Rows[matchRow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                utResultNH.AMT_EE = Math.Round(Convert.ToDouble(tblNPLNew.Rows[matchRow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }

                            utResultNH.FREQUENCY = Convert.ToDouble(tblNPLNew.Rows[matchRow]["FREQUENCY"]);
                            utResultNH.RATE = Convert.ToDouble(tblNPLNew.Rows[matchRow]["RATE"]);

                            utResultNH.BATCH_GROUP = utResultNH.BATCH_GROUP;
                            utResultNH.TRIAL_RUN = TRIALMODE.ToString();
                            utResultNH.CPFREFERENCE = utResultNH.CPFREFERENCE;

                            utResultNH.Save(1);
                        }

                        utResultNH.MoveNext();

                    }
                }




                if (utResultAS.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    utResultAS.Rewind();

                    for (int i = 0; i < utResultAS.RowCount; i++)
                    {
                        int matchRow = -1;

                        for (int j = 0; j < tblNPLNew.Rows.Count; j++)
                        {
                            if (tblNPLNew.Rows[j]["TABLETYPE"].ToString().Trim() == "ABSENT")
                            {
                                if (tblNPLNew.Rows[j]["PAYCODE"].ToString().Trim() == utResultAS.PAYCODE.Trim())
                                {
                                    matchRow = j;

                                    break;
                                }
                            }
                        }

                        if (matchRow >= 0)
                        {
                            utResultAS.ID = utResultAS.ID;
                            utResultAS.PERIOD = utResultAS.PERIOD;
                            utResultAS.CYCLE = utResultAS.CYCLE;
                            utResultAS.EMPCODE = utResultAS.EMPCODE;
                            utResultAS.PAYCODE = utResultAS.PAYCODE;
                            if (sPlaces == "6")
                            {
                                utResultAS.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblNPLNew.Rows[matchRow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                utResultAS.AMT_EE = Math.Round(Convert.ToDouble(tblNPLNew.Rows[matchRow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }

                            utResultAS.FREQUENCY = Convert.ToDouble(tblNPLNew.Rows[matchRow]["FREQUENCY"]);
                            utResultAS.RATE = Convert.ToDouble(tblNPLNew.Rows[matchRow]["RATE"]);

                            utResultAS.BATCH_GROUP = utResultAS.BATCH_GROUP;
                            utResultAS.TRIAL_RUN = TRIALMODE.ToString();
                            utResultAS.CPFREFERENCE = utResultAS.CPFREFERENCE;
                            utResultAS.Save(1);
                        }

                        utResultAS.MoveNext();

                    }
                }

                //update ot


                if (utResultOT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // Overtime is matched on PAYCODE against the rebuilt tblOTNew and rounded
                    // under sPlacesOT, as in the first phase.
                    utResultOT.Rewind();

                    for (int i = 0; i < utResultOT.RowCount; i++)
                    {
                        int matchRow1 = -1;

                        for (int j = 0; j < tblOTNew.Rows.Count; j++)
                        {
                            if (tblOTNew.Rows[j]["PAYCODE"].ToString().Trim() == utResultOT.PAYCODE.Trim())
                            {
                                matchRow1 = j;

                                break;
                            }
                        }

                        if (matchRow1 >= 0)
                        {

                            utResultOT.ID = utResultOT.ID;
                            utResultOT.PERIOD = utResultOT.PERIOD;
                            utResultOT.CYCLE = utResultOT.CYCLE;
                            utResultOT.EMPCODE = utResultOT.EMPCODE;
                            utResultOT.NO = utResultOT.NO;
                            utResultOT.PAYCODE = utResultOT.PAYCODE;
                            if (sPlacesOT == "6")
                            {
                                utResultOT.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblOTNew.Rows[matchRow1]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                utResultOT.AMT_EE = Math.Round(Convert.ToDouble(tblOTNew.Rows[matchRow1]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }

                            utResultOT.FREQUENCY = Convert.ToDouble(tblOTNew.Rows[matchRow1]["FREQUENCY"]);
                            utResultOT.RATE = Convert.ToDouble(tblOTNew.Rows[matchRow1]["RATE"]);

                            utResultOT.FACTOR = utResultOT.FACTOR;
                            utResultOT.OT_TYPE = utResultOT.OT_TYPE;
                            utResultOT.DESCR = utResultOT.DESCR;
                            utResultOT.BATCH_GROUP = utResultOT.BATCH_GROUP;
                            utResultOT.TRIAL_RUN = TRIALMODE.ToString();
                            utResultOT.CPFREFERENCE = utResultOT.CPFREFERENCE;
                            utResultOT.Save(1);
                        }


                        utResultOT.MoveNext();

                    }
                }

                // Removes every ALLOW line for the key from P_HTRX inside the second transaction.
                // This method itself writes no ALLOW lines back to P_HTRX; the only later P_HTRX
                // call is the turbo sync.
                DbConnect dbutil = new DbConnect();

                dbutil.dbConn = CONNECTIONS;
                dbutil.dbTrans = TRANSACTIONS;
                dbutil.DbSource = 1;

                Dictionary<String, object> dicData = new Dictionary<string, object>();

                dicData.Add("PERIOD", PERIOD);
                dicData.Add("CYCLE", CYCLE);
                dicData.Add("EMPCODE", EMPCODE);
                dicData.Add("TRIAL_RUN", TRIALMODE);

                dbutil.ExecuteNonQuery("DELETE FROM P_HTRX " +
                                         "WHERE PERIOD=" + dbutil.GetParamSyntax() + "PERIOD " +
                                           "AND CYCLE=" + dbutil.GetParamSyntax() + "CYCLE " +
                                           "AND EMPCODE=" + dbutil.GetParamSyntax() + "EMPCODE " +
                                           "AND TRANSTYPE='ALLOW'" +
                                           " AND TRIAL_RUN=" + dbutil.GetParamSyntax() + "TRIAL_RUN;", true, dicData);

                // Re-inserts the allowance lines from the rebuilt table. Unlike the first phase,
                // an empty AMT_EE, EXCHANGE_RATE, FAMOUNT_EE, FREQUENCY or RATE falls back to 0. A
                // DBNull cell also counts as empty, because its ToString is an empty string.
                for (int k = 0; k < tblAllowanceNew.Rows.Count; k++)
                {
                    if (tblAllowanceNew.Rows[k]["PAYCODE"].ToString().Trim() != "BASIC")
                    {
                        utResultAW.AddNew();

                        utResultAW.PERIOD = PERIOD;

                        utResultAW.CYCLE = CYCLE;

                        utResultAW.EMPCODE = EMPCODE;

                        utResultAW.NO = Convert.ToInt32(tblAllowanceNew.Rows[k]["NO"]);

                        utResultAW.PAYCODE = tblAllowanceNew.Rows[k]["PAYCODE"].ToString().Trim();

                        utResultAW.SCURR_CODE = utResultAW.SCURR_CODE;

                        if (tblAllowanceNew.Rows[k]["AMT_EE"] != null && tblAllowanceNew.Rows[k]["AMT_EE"].ToString().Trim() != "")
                        {
                            utResultAW.AMT_EE = Convert.ToDouble(tblAllowanceNew.Rows[k]["AMT_EE"]);
                        }
                        else
                        {
                            utResultAW.AMT_EE = 0;
                        }

                        utResultAW.AMT_ER = utResultAW.AMT_ER;

                        utResultAW.DEPARTMENT = DEPARTMENT_CODE;
                        utResultAW.COSTCENTER = COST_CENTER_CODE;
                        utResultAW.CATEGORY = CATEGORY_CODE;
                        utResultAW.COMPANY = COMPANY_CODE;
                        // As in the first phase, a non-empty EMPLOYER_CPF_REF from the session
                        // dictionary overrides the adapter's CPF reference.
                        utResultAW.CPFREFERENCE = (!string.IsNullOrEmpty(EMPLOYER_CPF_REF)) ? EMPLOYER_CPF_REF : utResultAW.CPFREFERENCE;
                        utResultAW.CPFTYPE = utResultAW.CPFTYPE;

                        utResultAW.FCURR_CODE = tblAllowanceNew.Rows[k]["FCURR_CODE"].ToString().Trim();



                        if (tblAllowanceNew.Rows[k]["EXCHANGE_RATE"] != null && tblAllowanceNew.Rows[k]["EXCHANGE_RATE"].ToString().Trim() != "")
                        {
                            utResultAW.EXCHANGE_RATE = Convert.ToDouble(tblAllowanceNew.Rows[k]["EXCHANGE_RATE"]);
                        }
                        else
                        {
                            utResultAW.EXCHANGE_RATE = 0;
                        }

                        if (tblAllowanceNew.Rows[k]["FAMOUNT_EE"] != null && tblAllowanceNew.Rows[k]["FAMOUNT_EE"].ToString().Trim() != "")
                        {
                            utResultAW.FAMOUNT_EE = Convert.ToDouble(tblAllowanceNew.Rows[k]["FAMOUNT_EE"]);
                        }
                        else
                        {
                            utResultAW.FAMOUNT_EE = 0;
                        }
                        utResultAW.FAMOUNT_ER = utResultAW.FAMOUNT_ER;


                        if (tblAllowanceNew.Rows[k]["FREQUENCY"] != null && tblAllowanceNew.Rows[k]["FREQUENCY"].ToString().Trim() != "")
                        {
                            utResultAW.FREQUENCY = Convert.ToDouble(tblAllowanceNew.Rows[k]["FREQUENCY"]);
                        }
                        else
                        {
                            utResultAW.FREQUENCY = 0;
                        }

                        if (tblAllowanceNew.Rows[k]["RATE"] != null && tblAllowanceNew.Rows[k]["RATE"].ToString().Trim() != "")
                        {
                            utResultAW.RATE = Convert.ToDouble(tblAllowanceNew.Rows[k]["RATE"]);
                        }
                        else
                        {
                            utResultAW.RATE = 0;
                        }

                        utResultAW.FACTOR = utResultAW.FACTOR;

                        // OT_TYPE and DESCR come from the rebuilt row as trimmed text; a DBNull
                        // cell gives an empty string.
                        utResultAW.OT_TYPE = tblAllowanceNew.Rows[k]["OT_TYPE"] != null ? tblAllowanceNew.Rows[k]["OT_TYPE"].ToString().Trim() : "";

                        utResultAW.DESCR = tblAllowanceNew.Rows[k]["DESC"].ToString().Trim();

                        utResultAW.DAY = utResultAW.DAY;
                        utResultAW.HOUR = utResultAW.HOUR;
                        utResultAW.HOURLYRATE = utResultAW.HOURLYRATE;
                        utResultAW.DAILYRATE = utResultAW.DAILYRATE;
                        utResultAW.DAILYAMT = utResultAW.DAILYAMT;
                        utResultAW.HOURLYAMT = utResultAW.HOURLYAMT;
                        utResultAW.CV_AMT_EE = utResultAW.CV_AMT_EE;

                        utResultAW.SPLIT_AMT = tblAllowanceNew.Rows[k]["SPLIT_AMT"].ToString().Trim();

                        utResultAW.CV_AMT_ER = utResultAW.CV_AMT_ER;
                        // The batch group is again read from the page text box, so both phases
                        // stamp the same value.
                        utResultAW.BATCH_GROUP = txtBatch.Text.Trim();
                        utResultAW.TRIAL_RUN = TRIALMODE.ToString();

                        utResultAW.Save(0);
                    }
                    else if (tblAllowanceNew.Rows[k]["PAYCODE"].ToString().Trim() == "BASIC")
                    {

                        // When this row is the BASIC line built above, the update writes the
                        // loaded BASIC amount and frequency back to P_HTRX. A failure is dropped,
                        // as in the first phase, and the loop continues.
                        double amt_ee = Convert.ToDouble(tblAllowanceNew.Rows[k]["AMT_EE"]);
                        double freq = Convert.ToDouble(tblAllowanceNew.Rows[k]["FREQUENCY"]);

                        Dictionary<String, object> dicBasicData = new Dictionary<string, object>();

                        dicBasicData.Add("EMPCODE", EMPCODE.Trim());
                        dicBasicData.Add("PERIOD", PERIOD.Trim());
                        dicBasicData.Add("CYCLE", CYCLE.Trim());
                        dicBasicData.Add("AMT_EE", amt_ee);
                        dicBasicData.Add("FREQUENCY", freq);
                        dicBasicData.Add("TRIAL_RUN", TRIALMODE);

                        DbConnect dbutilBasic = new DbConnect();

                        dbutilBasic.dbConn = CONNECTIONS;
                        dbutilBasic.dbTrans = TRANSACTIONS;
                        dbutilBasic.DbSource = 1;

                        try
                        {
                            dbutilBasic.ExecuteNonQuery("UPDATE P_HTRX " +
                                  "SET AMT_EE =" + DoEncryptDecrypt(dicBasicData["AMT_EE"].ToString(), false) + ",FREQUENCY=" + dbutilBasic.GetParamSyntax() + "FREQUENCY " +
                                  "WHERE PERIOD=" + dbutilBasic.GetParamSyntax() + "PERIOD " +
                                      "AND CYCLE=" + dbutilBasic.GetParamSyntax() + "CYCLE " +
                                      "AND EMPCODE=" + dbutilBasic.GetParamSyntax() + "EMPCODE " +
                                      "AND PAYCODE='BASIC' " +
                                      "AND TRANSTYPE='WAGES' " +
                                      "AND TRIAL_RUN=" + dbutilBasic.GetParamSyntax() + "TRIAL_RUN;", true, dicBasicData);
                        }
                        catch (Exception exBasic)
                        {
                            exBasic.Message.ToString();
                        }
                    }

                }

                // Clears the shift adapter when it holds rows, before loading it for the key.
                if (utResultSF != null && utResultSF.RowCount > 0)
                {
                    utResultSF.ClearDataSet();
                }

                // Shift rows in this phase are rounded under sPlaces before saving.
                if (utResultSF.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    utResultSF.Rewind();

                    for (int i = 0; i < utResultSF.RowCount; i++)
                    {
                        int matchRow = -1;

                        for (int j = 0; j < tblShiftNew.Rows.Count; j++)
                        {
                            if (tblShiftNew.Rows[j]["PAYCODE"].ToString().Trim() == utResultSF.PAYCODE.Trim())
                            {
                                matchRow = j;

                                break;
                            }
                        }

                        if (matchRow >= 0)
                        {
                            utResultSF.ID = utResultSF.ID;
                            utResultSF.PERIOD = utResultSF.PERIOD;
                            utResultSF.CYCLE = utResultSF.CYCLE;
                            utResultSF.EMPCODE = utResultSF.EMPCODE;
                            utResultSF.NO = utResultSF.NO;
                            utResultSF.PAYCODE = utResultSF.PAYCODE;
                            if (sPlaces == "6")
                            {
                                utResultSF.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblShiftNew.Rows[matchRow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                utResultSF.AMT_EE = Math.Round(Convert.ToDouble(tblShiftNew.Rows[matchRow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }

                            utResultSF.FREQUENCY = Convert.ToDouble(tblShiftNew.Rows[matchRow]["FREQUENCY"]);
                            utResultSF.RATE = Convert.ToDouble(tblShiftNew.Rows[matchRow]["RATE"]);

                            utResultSF.FACTOR = utResultSF.FACTOR;
                            utResultSF.OT_TYPE = utResultSF.OT_TYPE;
                            utResultSF.DESCR = utResultSF.DESCR;
                            utResultSF.CATEGORY = utResultSF.CATEGORY;
                            utResultSF.COMPANY = utResultSF.COMPANY;
                            utResultSF.COSTCENTER = utResultSF.COSTCENTER;
                            utResultSF.DEPARTMENT = utResultSF.DEPARTMENT;
                            utResultSF.SCURR_CODE = utResultSF.SCURR_CODE;
                            utResultSF.AMT_ER = utResultSF.AMT_ER;
                            utResultSF.FCURR_CODE = utResultSF.FCURR_CODE;
                            utResultSF.EXCHANGE_RATE = utResultSF.EXCHANGE_RATE;
                            utResultSF.BATCH_GROUP = utResultSF.BATCH_GROUP;
                            utResultSF.ID = utResultSF.ID;
                            utResultSF.TRIAL_RUN = TRIALMODE.ToString();
                            utResultSF.CPFREFERENCE = utResultSF.CPFREFERENCE;
                            utResultSF.Save(1);
                        }

                        utResultSF.MoveNext();

                    }

                }

                // Second-phase rest-day update, matched on PAYCODE against the rebuilt tblRDNew.
                if (utResultRD.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    utResultRD.Rewind();

                    for (int i = 0; i < utResultRD.RowCount; i++)
                    {
                        int matchRow = -1;

                        for (int j = 0; j < tblRDNew.Rows.Count; j++)
                        {
                            if (tblRDNew.Rows[j]["PAYCODE"].ToString().Trim() == utResultRD.PAYCODE.Trim())
                            {
                                matchRow = j;

                                break;
                            }
                        }

                        if (matchRow >= 0)
                        {
                            utResultRD.ID = utResultRD.ID;
                            utResultRD.PERIOD = utResultRD.PERIOD;
                            utResultRD.CYCLE = utResultRD.CYCLE;
                            utResultRD.EMPCODE = utResultRD.EMPCODE;
                            utResultRD.NO = utResultRD.NO;
                            utResultRD.PAYCODE = utResultRD.PAYCODE;
                            if (sPlaces == "6")
                            {
                                utResultRD.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblRDNew.Rows[matchRow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                utResultRD.AMT_EE = Math.Round(Convert.ToDouble(tblRDNew.Rows[matchRow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }
                            utResultRD.AMT_EE = Convert.ToDouble(tblRDNew.Rows[matchRow]["AMT_EE"]);
                            utResultRD.FREQUENCY = Convert.ToDouble(tblRDNew.Rows[matchRow]["FREQUENCY"]);
                            utResultRD.RATE = Convert.ToDouble(tblRDNew.Rows[matchRow]["RATE"]);
                            utResultRD.FACTOR = utResultRD.FACTOR;
                            utResultRD.OT_TYPE = utResultRD.OT_TYPE;
                            utResultRD.DESCR = utResultRD.DESCR;
                            utResultRD.CATEGORY = utResultRD.CATEGORY;
                            utResultRD.COMPANY = utResultRD.COMPANY;
                            utResultRD.COSTCENTER = utResultRD.COSTCENTER;
                            utResultRD.DEPARTMENT = utResultRD.DEPARTMENT;
                            utResultRD.BATCH_GROUP = utResultRD.BATCH_GROUP;
                            utResultRD.TRIAL_RUN = TRIALMODE.ToString();
                            utResultRD.CPFREFERENCE = utResultRD.CPFREFERENCE;
                            utResultRD.Save(1);
                        }

                        utResultRD.MoveNext();

                    }
                }

                // With turbo on, RunObj is reopened and its DbConnect is pointed at this page's
                // connection and transaction. SetDataToP_Htrx therefore writes inside the second
                // transaction and commits or rolls back with it.
                if (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
                {
                    RunObj.OpenDB();
                    ((DbConnect)RunObj.DB).dbConn = CONNECTIONS;
                    ((DbConnect)RunObj.DB).dbTrans = TRANSACTIONS;
                    RunObj.DB.TRANSACTIONS = TRANSACTIONS;
                    RunObj.SetDataToP_Htrx(EMPCODE, PERIOD, true, true);
                }

                // Commits the second phase. Only after this do the rewritten detail rows and the
                // P_HTRX changes become visible outside the transaction.
                TRANSACTIONS.Commit();

            }
            catch (Exception ex) //delete-insert transaction
            {
                // A failure rolls back the whole second phase without setting a message. The
                // handler continues and rebinds the grids with the tables as they stand.
                ex.Message.ToString();
                TRANSACTIONS.Rollback();
            }

            EndConnection();

            // Appends 14 blank rows marked INSERT after the rebuilt lines. With one BASIC line and
            // three allowances, the table ends with 18 rows. Each blank row has ID and NO "0" and
            // SPLIT_AMT "F".
            for (int i = 0; i < 14; i++)
            {
                drAllowanceNew = tblAllowanceNew.NewRow();

                drAllowanceNew["ID"] = "0";
                drAllowanceNew["PAYCODE"] = "";
                drAllowanceNew["DESC"] = "";
                drAllowanceNew["FCURR_CODE"] = "";
                drAllowanceNew["EXCHANGE_RATE"] = "";
                drAllowanceNew["FREQUENCY"] = "";
                drAllowanceNew["SPLIT_AMT"] = "F";
                drAllowanceNew["RATE"] = "";
                drAllowanceNew["AMT_EE"] = "";
                drAllowanceNew["FAMOUNT_EE"] = "";
                drAllowanceNew["ROWSTATE"] = "INSERT";

                drAllowanceNew["LASTOP"] = "INSERT";
                drAllowanceNew["NO"] = "0";
                drAllowanceNew["OT_TYPE"] = "";
                tblAllowanceNew.Rows.Add(drAllowanceNew);
            }

            // drAllowanceNew always holds the last blank row after the loop above, so this block
            // runs every time.
            if (drAllowanceNew != null)
            {
                // Session["dtCodes"] must be set, because a null table throws at the row count
                // below, outside any try block. When the grid control is absent, only the summary
                // label is updated.
                System.Data.DataTable tbl = (DataTable)Session["dtCodes"];
                if (this.gvAllowanceCodes != null)
                {
                    this.gvAllowanceCodes.DataSource = tbl;
                    this.gvAllowanceCodes.DataBind();
                }
                // The plural is used only above one: 2 rows read "2 records found!", while 1 or 0
                // read "1 record found!" and "0 record found!".
                if (tbl.Rows.Count > 1)
                {
                    lblSummaryCodeText.Text = tbl.Rows.Count + " records found!";
                }
                else
                {
                    lblSummaryCodeText.Text = tbl.Rows.Count + " record found!";
                }

                // Without a session currency table, an empty table is bound, so the label reads "0
                // record found!".
                if (Session["tblcurrency"] != null)
                {
                    System.Data.DataTable tblforeign = (DataTable)Session["tblcurrency"];
                    if (this.gvForeignCodes != null)
                    { this.gvForeignCodes.DataSource = tblforeign; this.gvForeignCodes.DataBind(); }
                    if (tblforeign.Rows.Count > 1)
                    {
                        lblSummaryForeignText.Text = tblforeign.Rows.Count + " records found!";
                    }
                    else
                    {
                        lblSummaryForeignText.Text = tblforeign.Rows.Count + " record found!";
                    }
                }
                else
                {
                    System.Data.DataTable tblforeign = new System.Data.DataTable();
                    if (this.gvForeignCodes != null)
                    { this.gvForeignCodes.DataSource = tblforeign; this.gvForeignCodes.DataBind(); }
                    if (tblforeign.Rows.Count > 1)
                    {
                        lblSummaryForeignText.Text = tblforeign.Rows.Count + " records found!";
                    }
                    else
                    {
                        lblSummaryForeignText.Text = tblforeign.Rows.Count + " record found!";
                    }
                }
            }

            // The session now holds the table rebuilt from the snapshot plus the blank rows,
            // replacing the edited copy stored after the first phase.
            Session["tblAllowance"] = tblAllowanceNew;

            // Drops the page's references to the adapters and the run object once both phases are
            // over.
            utResultND = null;
            utResultNH = null;
            utResultAS = null;
            utResultOT = null;
            utResultAW = null;
            RunObj = null;


            // With the change-fund flag "T", the fund amounts are fetched, shown with two decimals
            // in the text boxes, kept unformatted in the hidden fields, and the popup is opened.
            // For example, under a culture with comma grouping and point decimals, 1234.5 shows as
            // "1,234.50", while its hidden field holds "1234.5".
            if (!String.IsNullOrEmpty(sChangeFund) && sChangeFund.Trim() == "T")
            {
                _ORIGINAL_FWL = GetFWL();
                _ORIGINAL_SDF = GetSDF();
                _ORIGINAL_CPFEE = GetCPFEmployee();
                _ORIGINAL_CPFER = GetCPFEmployer();

                // Indonesia adds four more contribution values, fetched and written to hidden
                // fields and text boxes in the same two forms.
                if(this._sCountry == "INDONESIA")
                {
                    this._ORI_JKN_EE = GetJKNEmployee();
                    this._ORI_JKN_ER = GetJKNEmployer();
                    this._ORI_JP_EE = GetJPEmployee();
                    this._ORI_JP_ER = GetJPEmployer();
                    this.hfJKNEmployeeChangeFund.Value = this._ORI_JKN_EE.ToString();
                    this.hfJKNEmployerChangeFund.Value = this.ORI_JKN_ER.ToString();
                    this.hfJPEmployeeChnageFund.Value = this.ORI_JP_EE.ToString();
                    this.hfJPEmployerChangeFund.Value = this.ORI_JP_ER.ToString();
                    this.txtJKNEmployeeChangeFund.Text = string.Format("{0:n2}", this._ORI_JKN_EE);
                    this.txtJKNEmployerChangeFund.Text = string.Format("{0:n2}", this.ORI_JKN_ER);
                    this.txtJPEmployeeChangeFund.Text = string.Format("{0:n2}", this.ORI_JP_EE);
                    this.txtJPEmployerChangeFund.Text = string.Format("{0:n2}", this.ORI_JP_ER);
                }

                txtChangeFundFWL.Text = String.Format("{0:n2}", _ORIGINAL_FWL);
                txtChangeFundSDF.Text = String.Format("{0:n2}", _ORIGINAL_SDF);
                txtChangeFundCPFEE.Text = String.Format("{0:n2}", _ORIGINAL_CPFEE);
                txtChangeFundCPFER.Text = String.Format("{0:n2}", _ORIGINAL_CPFER);

                hfChagneFundCpfER.Value = _ORIGINAL_CPFER.ToString();
                hfChangeFundCpfEE.Value = _ORIGINAL_CPFEE.ToString();
                hfChangeFundFWL.Value = _ORIGINAL_FWL.ToString();
                hfChangeFundSDF.Value = _ORIGINAL_SDF.ToString();
                // The popup is shown only on this path. When the flag is not "T", the totals
                // refresh above is the only result display.
                ModalPopupChangeFund.Show();
            }

            // The labels are set again here. A run that left through the first catch keeps only
            // the assignment at the top of the handler.
            if (_sCountry == "INDONESIA")
            {
                this.lblChangeFundSDF.Text = "JST";
                this.lblChangeFundFWL.Text = "Function";
                this.lblChangeFundCPFEE.Text = "JHT Employee";
                this.lblChangeFundCPFER.Text = "JHT Employer";
                this.lblChangeFundTitle.Text = "Change Jamsostek Contribution";
            }

        }
    }

}
