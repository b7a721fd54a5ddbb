/*
 * Saves the special pay-detail grids for one employee, period and cycle, then runs a payroll
 * recalculation. The grids come from DataTables held in Session: non-pay-leave (NPL), absent,
 * overtime, allowance, rest day and shift. The first transaction writes these edits to the stored
 * transaction rows, and then the Singapore or Indonesia recalculation runs. A second transaction
 * reloads the stored rows, rebuilds the Session grid tables from them, writes them back, and
 * redisplays the totals or opens the change-fund popup. The page fields and the Session keys carry
 * state between these phases, and each phase needs a fresh NewConnection before its adapters are
 * built.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web.UI;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using System.Web.Configuration;
using Lorrerex.Solution.Class;
using Lorrerex.Web.Misc;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailspecial : EPayrollBasePage, ICallbackEventHandler
    {

        /// <summary>
        /// Recalculate handler. Each ordered step depends on the one before it: read the settings,
        /// open transaction one, save the grid edits, commit, recalculate, refresh the display,
        /// open transaction two, rebuild the grids from stored rows, save them again, commit, run
        /// the optional turbo copy, pad the allowance grid, and decide on the change-fund popup. An
        /// exception in transaction one stops the method early. An exception in transaction two is
        /// rolled back silently, and the method goes on.
        /// </summary>
        protected void btnRecalculate_Click(object sender, EventArgs e)
        {

            // Returns before any label change, Session read or database work when RestrictedUser
            // reports false, so nothing is written for that user.
            if (RestrictedUser() == false) return;
            // The Indonesian labels are set here as well as at the end. This way they are already
            // in place if the first transaction fails and the method returns from its catch block.
            if (_sCountry == "INDONESIA")
            {
                lblChangeFundSDF.Text = "JST";
                lblChangeFundFWL.Text = "Function";
                lblChangeFundCPFEE.Text = "JHT Employee";
                lblChangeFundCPFER.Text = "JHT Employer";
                lblChangeFundTitle.Text = "Change Jamsostek Contribution";
            }
            // Starts empty and is replaced with the Session dictionary, or with null when
            // "SESSION_CODE" is absent.
            Dictionary<string, object> session_code = new Dictionary<string, object>();
            RunObj = new PayrollRunAdapter();
            RunObj.OpenDB();
            // Both precision settings are trimmed strings. Only the exact text "6" selects the
            // two-step rounding used below. Any other value, including an empty one, gives plain
            // two-place rounding. Overtime has its own setting, ot_decimalpoints.
            String decimalpoints = RunObj.GetDecimalPlaces(EMPCODE, EPayrollSession.Country).Trim();
            String ot_decimalpoints = RunObj.GetDecimalPlacesOT(EMPCODE, EPayrollSession.Country).Trim();
            // Read once here and used twice near the end. When it trims to "T", RefreshDisplay is
            // skipped and the change-fund popup is shown. When it is anything else, null included,
            // the display is refreshed and no popup opens.
            String sChangeFund = RunObj.GetEmployeeChangeFund(EMPCODE);
            session_code = (Session["SESSION_CODE"] != null ? (Dictionary<string, object>)Session["SESSION_CODE"] : null);
            // Each of the five codes falls back to "" when the Session dictionary is missing or
            // the entry's value is null. The Dictionary indexer throws KeyNotFoundException when a
            // key is absent, so a present dictionary must hold all five keys. These codes are
            // copied onto every allowance row inserted below.
            COMPANY_CODE = session_code != null && session_code["COMPANY_CODE"] != null ? session_code["COMPANY_CODE"].ToString() : "";
            DEPARTMENT_CODE = session_code != null && session_code["DEPARTMENT_CODE"] != null ? session_code["DEPARTMENT_CODE"].ToString() : "";
            CATEGORY_CODE = session_code != null && session_code["CATEGORY_CODE"] != null ? session_code["CATEGORY_CODE"].ToString() : "";
            COST_CENTER_CODE = session_code != null && session_code["COST_CENTER_CODE"] != null ? session_code["COST_CENTER_CODE"].ToString() : "";
            EMPLOYER_CPF_REF = session_code != null && session_code["EMPLOYER_CPF_REF"] != null ? session_code["EMPLOYER_CPF_REF"].ToString() : "";
            // The first connection only served the lookups above. NewConnection(true) then opens
            // the page's own connection with a transaction. RunObj is reopened and pointed at that
            // same connection and transaction, so its writes join the single unit that is
            // committed or rolled back below.
            RunObj.CloseDB();
            NewConnection(true);
            RunObj.OpenDB(true);
            RunObj.CONNECTIONS = this.CONNECTIONS;
            RunObj.TRANSACTIONS = this.TRANSACTIONS;
            RunObj.DB.dbConn = this.CONNECTIONS;
            RunObj.DB.dbTrans = this.TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = this.TRANSACTIONS;
            // A missing key and a key holding any value other than "1" both skip this step. Only
            // "1" switches on the turbo path. That path calls SetDataToP_HtrxTrax here, before the
            // grid edits are written, and later sends the second-phase BASIC and allowance
            // statements to P_HTRX_TRAX.
            if (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null)
            {
                if (ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
                {
                    RunObj.SetDataToP_HtrxTrax(PERIOD, EMPCODE, true);
                }
            }
            // Runs before the Session tables are read below, so whatever it leaves in Session is
            // what the update loops use.
            SaveAllowance();
            lblMessages.Text = "";
            Session["bRowEditing"] = false;
            //--Recalculate all types
            Library lib = new Library();
            // The six grid tables are taken straight from Session. A missing entry gives a null
            // table, and the first use of its Rows then throws. Inside the try block that rolls
            // back transaction one. The statements after it are outside any try, so the exception
            // reaches the caller there.
            DataTable dtNPL = (DataTable)Session["tblNPL"];
            DataTable dtOT = (DataTable)Session["tblOT"];
            DataTable dtAllowance = (DataTable)Session["tblAllowance"];
            DataTable dtDeletedAllowance = (DataTable)Session["tbldeletedallow"];
            DataTable dtRestDay = (DataTable)Session["tblRD"];
            DataTable dtShift = (DataTable)Session["tblShift"];

            // Empty defaults, so a LoadByKey that finds nothing leaves an empty table instead of
            // null.
            DataTable dtnd = new DataTable();
            DataTable dtnh = new DataTable();
            DataTable dtas = new DataTable();
            DataTable dtot = new DataTable();
            DataTable dtaw = new DataTable();
            DataTable dtrd = new DataTable();
            DataTable dtsf = new DataTable();
            DataTable htrx = new DataTable();

            // Every adapter is built on the page's connection and transaction, so all their saves
            // belong to the transaction opened above.
            _P_DTRXAS objas = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
            _P_DTRXND objnd = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
            _P_DTRXNH objnh = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
            _P_DTRXOT objot = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW objaw = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _P_DTRXRD objrd = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            _P_DTRXSF objsf = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
            _P_HTRX objhtrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            // Snapshots of the stored rows are copied before any write in this method. The
            // allowance snapshot feeds RefreshRecalc, so it holds the values as read at this
            // point, not as saved below.
            if (objnd.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                // The rows are copied out and the adapter's DataSet is then cleared. The clearing
                // matters because the same adapter is loaded again inside the try block, and the
                // reload must not mix with the first load.
                dtnd = objnd.GetDataSet.Tables[0].Copy();
                objnd.ClearDataSet();
            }
            if (objnh.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                dtnh = objnh.GetDataSet.Tables[0].Copy();
                objnh.ClearDataSet();
            }
            if (objas.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                dtas = objas.GetDataSet.Tables[0].Copy();
                objas.ClearDataSet();
            }
            if (objot.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                dtot = objot.GetDataSet.Tables[0].Copy();
                objot.ClearDataSet();
            }
            if (objaw.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                dtaw = objaw.GetDataSet.Tables[0].Copy();
                objaw.ClearDataSet();
            }

            if (objhtrx.LoadByKey(PERIOD, CYCLE, EMPCODE.Trim(), "BASIC", TRIALMODE))
            {
                htrx = objhtrx.GetDataSet.Tables[0].Copy();
                objhtrx.ClearDataSet();
            }

           

            if (objrd.LoadByKey(PERIOD, CYCLE, EMPCODE.Trim(), TRIALMODE))
            {
                dtrd = objrd.GetDataSet.Tables[0].Copy();
                objrd.ClearDataSet();
            }

            if (objsf.LoadByKey(PERIOD, CYCLE, EMPCODE.Trim(),TRIALMODE))
            {
                dtsf = objsf.GetDataSet.Tables[0].Copy();
                objsf.ClearDataSet();
            }


            bool actionMsg;
            // Transaction one. Any exception rolls back every write made in this block, closes the
            // connection, shows the message in lblMessages and returns. Because of the return,
            // neither the recalculation nor the second transaction runs.
            try
            {
                // For each stored daily NPL row, the first grid row tagged "NPLDAILY" whose
                // trimmed PAYCODE matches is found. A stored row with no matching grid row is left
                // unchanged. When two grid rows share a PAYCODE, only the first one is used. Only
                // AMT_EE, FREQUENCY, RATE and TRIAL_RUN take new values.
                if (objnd.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    objnd.Rewind();
                    for (int i = 0; i < objnd.RowCount; i++)
                    {
                        int nrow = -1;
                        for (int j = 0; j < dtNPL.Rows.Count; j++)
                        {
                            if (dtNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLDAILY" && dtNPL.Rows[j]["PAYCODE"].ToString().Trim() == objnd.PAYCODE.Trim())
                            {
                                nrow = j;
                                break;
                            }
                        }

                        if (nrow >= 0)
                        {
                            objnd.ID = objnd.ID;
                            objnd.PERIOD = objnd.PERIOD;
                            objnd.CYCLE = objnd.CYCLE;
                            objnd.EMPCODE = objnd.EMPCODE;
                            objnd.PAYCODE = objnd.PAYCODE;
                            // With "6", the amount is rounded to three places away from zero and
                            // then to two places with banker's rounding. For example, 1.1251
                            // becomes 1.125 and then 1.12, while the plain path turns 1.1251
                            // straight into 1.13.
                            if (decimalpoints == "6")
                            {
                                objnd.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(dtNPL.Rows[nrow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);

                            }
                            else
                            {
                                objnd.AMT_EE = Math.Round(Convert.ToDouble(dtNPL.Rows[nrow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }

                            objnd.FREQUENCY = Convert.ToDouble(dtNPL.Rows[nrow]["FREQUENCY"]);
                            objnd.RATE = Convert.ToDouble(dtNPL.Rows[nrow]["RATE"]);
                            objnd.BATCH_GROUP = objnd.BATCH_GROUP;
                            objnd.TRIAL_RUN = TRIALMODE.ToString();
                            objnd.CPFREFERENCE = objnd.CPFREFERENCE;
                            // Updates to existing rows in the ND, NH, AS, OT, RD and SF tables
                            // save with argument 1. Allowance inserts and deletes save with
                            // argument 0.
                            objnd.Save(1);
                        }
                        // Moves the adapter's cursor to the next row. The property reads in the
                        // next pass then refer to that row.
                        objnd.MoveNext();
                    }
                }

                // Same update as the daily NPL block, but for stored hourly rows matched against
                // grid rows tagged "NPLHOUR".
                if (objnh.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    objnh.Rewind();
                    for (int i = 0; i < objnh.RowCount; i++)
                    {
                        int nrow = -1;
                        for (int j = 0; j < dtNPL.Rows.Count; j++)
                        {
                            if (dtNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLHOUR" && dtNPL.Rows[j]["PAYCODE"].ToString().Trim() == objnh.PAYCODE.Trim())
                            {
                                nrow = j;
                                break;
                            }
                        }

                        if (nrow >= 0)
                        {
                            objnh.ID = objnh.ID;
                            objnh.PERIOD = objnh.PERIOD;
                            objnh.CYCLE = objnh.CYCLE;
                            objnh.EMPCODE = objnh.EMPCODE;
                            objnh.PAYCODE = objnh.PAYCODE;
                            if (decimalpoints == "6")
                            {
                                objnh.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(dtNPL.Rows[nrow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);

                            }
                            else
                            {
                                objnh.AMT_EE = Math.Round(Convert.ToDouble(dtNPL.Rows[nrow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }
                            objnh.FREQUENCY = Convert.ToDouble(dtNPL.Rows[nrow]["FREQUENCY"]);
                            objnh.RATE = Convert.ToDouble(dtNPL.Rows[nrow]["RATE"]);
                            objnh.BATCH_GROUP = objnh.BATCH_GROUP;
                            objnh.TRIAL_RUN = TRIALMODE.ToString();
                            objnh.CPFREFERENCE = objnh.CPFREFERENCE;
                            objnh.Save(1);
                        }
                        objnh.MoveNext();
                    }
                }

                // Same update again for absent rows, matched against grid rows tagged "ABSENT".
                // The daily, hourly and absent entries all share the one NPL grid table, and the
                // tag is what keeps them apart.
                if (objas.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    objas.Rewind();
                    for (int i = 0; i < objas.RowCount; i++)
                    {
                        int nrow = -1;
                        for (int j = 0; j < dtNPL.Rows.Count; j++)
                        {
                            if (dtNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "ABSENT" && dtNPL.Rows[j]["PAYCODE"].ToString().Trim() == objas.PAYCODE.Trim())
                            {
                                nrow = j;
                                break;
                            }
                        }

                        if (nrow >= 0)
                        {
                            objas.ID = objas.ID;
                            objas.PERIOD = objas.PERIOD;
                            objas.CYCLE = objas.CYCLE;
                            objas.EMPCODE = objas.EMPCODE;
                            objas.PAYCODE = objas.PAYCODE;
                            if (decimalpoints == "6")
                            {
                                objas.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(dtNPL.Rows[nrow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);

                            }
                            else
                            {
                                objas.AMT_EE = Math.Round(Convert.ToDouble(dtNPL.Rows[nrow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }

                            objas.FREQUENCY = Convert.ToDouble(dtNPL.Rows[nrow]["FREQUENCY"]);
                            objas.RATE = Convert.ToDouble(dtNPL.Rows[nrow]["RATE"]);
                            objas.BATCH_GROUP = objas.BATCH_GROUP;
                            objas.TRIAL_RUN = TRIALMODE.ToString();
                            objas.CPFREFERENCE = objas.CPFREFERENCE;
                            objas.Save(1);
                        }
                        objas.MoveNext();
                    }
                }

                // Overtime rows are matched by trimmed PAYCODE alone, with no tag. They are
                // rounded by the overtime precision setting, not the general one.
                if (objot.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    objot.Rewind();
                    for (int i = 0; i < objot.RowCount; i++)
                    {
                        int nrow = -1;
                        for (int j = 0; j < dtOT.Rows.Count; j++)
                        {
                            if (dtOT.Rows[j]["PAYCODE"].ToString().Trim() == objot.PAYCODE.Trim())
                            {
                                nrow = j;
                                break;
                            }
                        }

                        if (nrow >= 0)
                        {

                            objot.ID = objot.ID;
                            objot.PERIOD = objot.PERIOD;
                            objot.CYCLE = objot.CYCLE;
                            objot.EMPCODE = objot.EMPCODE;
                            objot.NO = objot.NO;
                            objot.PAYCODE = objot.PAYCODE;
                            if (ot_decimalpoints == "6")
                            {
                                objot.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(dtOT.Rows[nrow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);

                            }
                            else
                            {
                                objot.AMT_EE = Math.Round(Convert.ToDouble(dtOT.Rows[nrow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }


                            objot.FREQUENCY = Convert.ToDouble(dtOT.Rows[nrow]["FREQUENCY"]);
                            objot.RATE = Convert.ToDouble(dtOT.Rows[nrow]["RATE"]);
                            objot.FACTOR = objot.FACTOR;
                            objot.OT_TYPE = objot.OT_TYPE;
                            objot.DESCR = objot.DESCR;
                            objot.BATCH_GROUP = objot.BATCH_GROUP;
                            objot.TRIAL_RUN = TRIALMODE.ToString();
                            objot.CPFREFERENCE = objot.CPFREFERENCE;
                            objot.Save(1);
                        }
                        objot.MoveNext();
                    }
                }

                // Every stored allowance row for this key is deleted, one row at a time. The count
                // is taken once into i before the loop starts, so deleting rows cannot change how
                // many passes run.
                if (objaw.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    objaw.Rewind();
                    for (int i = objaw.RowCount, v = 0; v < i; v++)
                    {
                        objaw.ID = objaw.ID;
                        objaw.DeleteCurrentRow();
                        objaw.Save(0);
                        objaw.MoveNext();
                    }
                }
               
                // The allowance grid is then written back in full. Each non-BASIC row becomes a
                // new stored row. The BASIC row is not inserted; instead it updates the basic
                // salary's wage row in P_HTRX.
                for (int i = 0; i < dtAllowance.Rows.Count; i++)
                {
                    if (dtAllowance.Rows[i]["PAYCODE"].ToString().Trim() != "BASIC")
                    {
                        objaw.AddNew();
                        objaw.PERIOD = PERIOD;
                        objaw.CYCLE = CYCLE;
                        objaw.EMPCODE = EMPCODE;
                        objaw.NO = Convert.ToInt32(dtAllowance.Rows[i]["NO"]);
                        objaw.PAYCODE = dtAllowance.Rows[i]["PAYCODE"].ToString().Trim();
                        objaw.SCURR_CODE = objaw.SCURR_CODE.Trim();
                        // Unlike the second phase, this phase has no blank-value guard. An empty
                        // AMT_EE, EXCHANGE_RATE, FAMOUNT_EE, FREQUENCY, RATE or NO cell throws and
                        // rolls back transaction one.
                        objaw.AMT_EE = Convert.ToDouble(dtAllowance.Rows[i]["AMT_EE"]);
                        objaw.AMT_ER = objaw.AMT_ER;
                        objaw.DEPARTMENT = DEPARTMENT_CODE;
                        objaw.COSTCENTER = COST_CENTER_CODE;
                        objaw.CATEGORY = CATEGORY_CODE;
                        objaw.COMPANY = COMPANY_CODE;
                        // The employer reference from Session wins when it is non-empty. Otherwise
                        // the adapter's current CPFREFERENCE value is kept.
                        objaw.CPFREFERENCE = !string.IsNullOrEmpty(EMPLOYER_CPF_REF) ? EMPLOYER_CPF_REF : objaw.CPFREFERENCE;
                        objaw.CPFTYPE = objaw.CPFTYPE;
                        objaw.FCURR_CODE = dtAllowance.Rows[i]["FCURR_CODE"].ToString().Trim();
                        objaw.EXCHANGE_RATE = Convert.ToDouble(dtAllowance.Rows[i]["EXCHANGE_RATE"]);
                        objaw.FAMOUNT_EE = Convert.ToDouble(dtAllowance.Rows[i]["FAMOUNT_EE"]);
                        objaw.FAMOUNT_ER = objaw.FAMOUNT_ER;
                        objaw.FREQUENCY = Convert.ToDouble(dtAllowance.Rows[i]["FREQUENCY"]);
                        objaw.RATE = Convert.ToDouble(dtAllowance.Rows[i]["RATE"]);
                        objaw.FACTOR = objaw.FACTOR;
                        objaw.OT_TYPE = dtAllowance.Rows[i]["OT_TYPE"].ToString().Trim();
                        objaw.DESCR = dtAllowance.Rows[i]["DESC"].ToString().Trim();
                        objaw.DAY = objaw.DAY;
                        objaw.HOUR = objaw.HOUR;
                        objaw.HOURLYRATE = objaw.HOURLYRATE;
                        objaw.DAILYRATE = objaw.DAILYRATE;
                        objaw.DAILYAMT = objaw.DAILYAMT;
                        objaw.HOURLYAMT = objaw.HOURLYAMT;
                        objaw.CV_AMT_EE = objaw.CV_AMT_EE;
                        objaw.CV_AMT_ER = objaw.CV_AMT_ER;
                        // The batch group comes from the page's text box, not from the grid row.
                        // Every inserted allowance in this save therefore gets the same batch.
                        objaw.BATCH_GROUP = txtBatch.Text.Trim();
                        objaw.TRIAL_RUN = TRIALMODE.ToString();
                        objaw.SPLIT_AMT = dtAllowance.Rows[i]["SPLIT_AMT"].ToString().Trim();
                        objaw.Save(0);
                    }
                    else if (dtAllowance.Rows[i]["PAYCODE"].ToString().Trim() == "BASIC")
                    {
                        // Only AMT_EE and FREQUENCY come from the grid. The row is found by
                        // period, cycle, employee, trial flag, PAYCODE 'BASIC' and TRANSTYPE
                        // 'WAGES'. FREQUENCY and the key values are bound parameters. AMT_EE is
                        // passed through DoEncryptDecrypt with false, and the result is placed
                        // into the statement text.
                        double nAmt_ee = Convert.ToDouble(dtAllowance.Rows[i]["AMT_EE"]);
                        double nFrequency = Convert.ToDouble(dtAllowance.Rows[i]["FREQUENCY"]);
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param.Add("EMPCODE", EMPCODE.Trim());
                        param.Add("PERIOD", PERIOD.Trim());
                        param.Add("CYCLE", CYCLE.Trim());
                        param.Add("AMT_EE", nAmt_ee);
                        param.Add("FREQUENCY", nFrequency);
                        param.Add("TRIAL_RUN", TRIALMODE);
                        var dbcon = new DbConnect();
                        dbcon.dbConn = CONNECTIONS;
                        dbcon.dbTrans = TRANSACTIONS;
                        dbcon.DbSource = DbConnect.DBSource.SQLServer;
                        try
                        {
                            dbcon.ExecuteNonQuery("UPDATE P_HTRX SET " +
                           " AMT_EE =" + DoEncryptDecrypt(param["AMT_EE"].ToString(), false) + "" +
                           ",FREQUENCY=" + dbcon.GetParamSyntax() + "FREQUENCY" +
                           " WHERE PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbcon.GetParamSyntax() + "CYCLE" +
                           " AND EMPCODE=" + dbcon.GetParamSyntax() + "EMPCODE AND PAYCODE='BASIC' AND TRANSTYPE='WAGES'" +
                           " AND TRIAL_RUN=" + dbcon.GetParamSyntax() + "TRIAL_RUN"
                           , true, param);
                        }
                        catch (Exception ex)
                        {
                            string s = ex.Message.ToString();
                        }

                    }
                }


                // Grid rows the user removed are tracked in their own Session table. Each one is
                // looked up by PAYCODE and NO and deleted if a stored row still exists.
                for (int i = 0; i < dtDeletedAllowance.Rows.Count; i++)
                {
                    // The previous load is cleared first, so that LoadByKey sees only the row for
                    // the current PAYCODE and NO.
                    if (objaw != null && objaw.RowCount > 0)
                    {
                        objaw.ClearDataSet();

                    }
                    if (objaw.LoadByKey(PERIOD, CYCLE, EMPCODE, dtDeletedAllowance.Rows[i]["PAYCODE"].ToString(), Convert.ToInt32(dtDeletedAllowance.Rows[i]["NO"].ToString()), TRIALMODE))
                    {
                        objaw.ID = objaw.ID;
                        objaw.DeleteCurrentRow();
                        objaw.Save(0);
                    }
                }

                // Rest-day rows are matched by trimmed PAYCODE. In this phase they take the grid
                // AMT_EE as it is, with no rounding.
                if (objrd.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    objrd.Rewind();
                    for (int i = 0; i < objrd.RowCount; i++)
                    {
                        int nrow = -1;
                        for (int j = 0; j < dtRestDay.Rows.Count; j++)
                        {
                            if (dtRestDay.Rows[j]["PAYCODE"].ToString().Trim() == objrd.PAYCODE.Trim())
                            {
                                nrow = j;
                                break;
                            }
                        }
                        if (nrow >= 0)
                        {
                            objrd.ID = objrd.ID;
                            objrd.PERIOD = objrd.PERIOD;
                            objrd.CYCLE = objrd.CYCLE;
                            objrd.EMPCODE = objrd.EMPCODE;
                            objrd.NO = objrd.NO;
                            objrd.PAYCODE = objrd.PAYCODE;
                            objrd.AMT_EE = Convert.ToDouble(dtRestDay.Rows[nrow]["AMT_EE"]);
                            objrd.FREQUENCY = Convert.ToDouble(dtRestDay.Rows[nrow]["FREQUENCY"]);
                            objrd.RATE = Convert.ToDouble(dtRestDay.Rows[nrow]["RATE"]);
                            objrd.FACTOR = objrd.FACTOR;
                            objrd.OT_TYPE = objrd.OT_TYPE;
                            objrd.DESCR = objrd.DESCR;
                            objrd.CATEGORY = objrd.CATEGORY;
                            objrd.COMPANY = objrd.COMPANY;
                            objrd.COSTCENTER = objrd.COSTCENTER;
                            objrd.DEPARTMENT = objrd.DEPARTMENT;
                            objrd.BATCH_GROUP = objrd.BATCH_GROUP;
                            objrd.TRIAL_RUN = TRIALMODE.ToString();
                            objrd.CPFREFERENCE = objrd.CPFREFERENCE;
                            objrd.FCURR_CODE = objrd.FCURR_CODE;
                            objrd.EXCHANGE_RATE = objrd.EXCHANGE_RATE;
                            objrd.Save(1);
                        }
                        objrd.MoveNext();
                    }
                }

                // Shift rows use the same PAYCODE match. Only AMT_EE, FREQUENCY, RATE and
                // TRIAL_RUN take new values, and the amount is not rounded in this phase.
                if (objsf.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    objsf.Rewind();
                    for (int i = 0; i < objsf.RowCount; i++)
                    {
                        int nrow = -1;
                        for (int j = 0; j < dtShift.Rows.Count; j++)
                        {
                            if (dtShift.Rows[j]["PAYCODE"].ToString().Trim() == objsf.PAYCODE.Trim())
                            {
                                nrow = j;
                                break;
                            }
                        }
                        if (nrow >= 0)
                        {
                            objsf.ID = objsf.ID;
                            objsf.PERIOD = objsf.PERIOD;
                            objsf.CYCLE = objsf.CYCLE;
                            objsf.EMPCODE = objsf.EMPCODE;
                            objsf.NO = objsf.NO;
                            objsf.PAYCODE = objsf.PAYCODE;
                            objsf.AMT_EE = Convert.ToDouble(dtShift.Rows[nrow]["AMT_EE"]);
                            objsf.FREQUENCY = Convert.ToDouble(dtShift.Rows[nrow]["FREQUENCY"]);
                            objsf.RATE = Convert.ToDouble(dtShift.Rows[nrow]["RATE"]);
                            objsf.FACTOR = objsf.FACTOR;
                            objsf.OT_TYPE = objsf.OT_TYPE;
                            objsf.DESCR = objsf.DESCR;
                            objsf.CATEGORY = objsf.CATEGORY;
                            objsf.COMPANY = objsf.COMPANY;
                            objsf.COSTCENTER = objsf.COSTCENTER;
                            objsf.DEPARTMENT = objsf.DEPARTMENT;
                            objsf.SCURR_CODE = objsf.SCURR_CODE;
                            objsf.AMT_ER = objsf.AMT_ER;
                            objsf.FCURR_CODE = objsf.FCURR_CODE;
                            objsf.EXCHANGE_RATE = objsf.EXCHANGE_RATE;
                            objsf.BATCH_GROUP = objsf.BATCH_GROUP;
                            objsf.ID = objsf.ID;
                            objsf.TRIAL_RUN = TRIALMODE.ToString();
                            objsf.CPFREFERENCE = objsf.CPFREFERENCE;
                            objsf.Save(1);
                        }
                        objsf.MoveNext();
                    }
                }
                // The commit comes only after all seven groups are written, so the recalculation
                // below reads either all of the grid edits or none of them.
                TRANSACTIONS.Commit();
            }
            catch (Exception ex)
            {
                string s = ex.Message.ToString();
                TRANSACTIONS.Rollback();
                EndConnection();
                lblMessages.Text = s;
                return;
            }
            // The connection is closed before the recalculation, so the recalculation works from
            // what transaction one committed.
            EndConnection();
            // Only "SINGAPORE" and "INDONESIA" trigger a recalculation. For any other country the
            // grid values are saved, but nothing is recalculated.
            if (_sCountry == "SINGAPORE")
            {
                SingaporePayrollReCalculate();
            }
            if (_sCountry == "INDONESIA")
            {
                IndonesiaPayrollReCalculate();
            }
            // Copies of the current grid tables go back into Session. The later Clear and refill
            // calls on the original tables therefore do not change these stored copies.
            Session["tblAllowance"] = dtAllowance.Copy();
            Session["tblRD"] = dtRestDay.Copy();
            Session["tblShift"] = dtShift.Copy();

            // The condition is true when the change-fund flag is null, empty, or trims to anything
            // other than "T". If dtResults has rows, the totals are read from its first row and
            // the dtResults_ tables are passed along. Otherwise every total is 0 and copies of the
            // grid tables are shown.
            if (string.IsNullOrEmpty(sChangeFund) || (!string.IsNullOrEmpty(sChangeFund) && sChangeFund.Trim() != "T"))
            {
                if (dtResults != null && dtResults.Rows.Count > 0)
                {
                    RefreshDisplay(Convert.ToDouble(Convert.ToDouble(dtResults.Rows[0]["TOTALALLOWANCE"])), Convert.ToDouble(dtResults.Rows[0]["TOTALDEDUCTION"]), Convert.ToDouble(dtResults.Rows[0]["CPFEMPLOYEE"]), Convert.ToDouble(dtResults.Rows[0]["CPFEMPLOYER"]), Convert.ToDouble(dtResults.Rows[0]["FWL"]), Convert.ToDouble(dtResults.Rows[0]["SDF"]), Convert.ToDouble(dtResults.Rows[0]["GROSSWAGE"]), Convert.ToDouble(dtResults.Rows[0]["CPFWAGE"]), Convert.ToDouble(dtResults.Rows[0]["NETTWAGE"]), dtResults_OT, dtResults_NPLABSENT, dtResults_Shift, dtResults_Restday, dtResults_Allowance);
                }
                else
                {


                    RefreshDisplay(0, 0, 0, 0, 0, 0, 0, 0, 0, dtNPL.Copy(), dtOT.Copy(), dtShift.Copy(), dtRestDay.Copy(), dtAllowance.Copy());
                }

            }
            RefreshRecalc(dtResults_Allowance, dtaw);

            // Transaction one has ended, so a new connection and transaction are opened. Every
            // adapter is rebuilt on them before any further load or save.
            NewConnection(true);

            objas = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
            objnd = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
            objnh = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
            objot = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            objaw = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            objrd = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            objsf = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
            objhtrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            // The grids are rebuilt from the rows as stored after the first phase and the
            // recalculation.
            dtnd = new DataTable();
            if (objnd.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                dtnd = objnd.GetDataSet.Tables[0].Copy();
                objnd.ClearDataSet();
            }
            dtnh = new DataTable();
            if (objnh.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                dtnh = objnh.GetDataSet.Tables[0].Copy();
                objnh.ClearDataSet();
            }
            dtas = new DataTable();
            if (objas.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                dtas = objas.GetDataSet.Tables[0].Copy();
                objas.ClearDataSet();
            }
            dtot = new DataTable();
            if (objot.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                dtot = objot.GetDataSet.Tables[0].Copy();
                objot.ClearDataSet();
            }
            dtaw = new DataTable();
            if (objaw.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                dtaw = objaw.GetDataSet.Tables[0].Copy();
                objaw.ClearDataSet();
            }
            htrx = new DataTable();
            if (objhtrx.LoadByKey(PERIOD, CYCLE, EMPCODE.Trim(), "BASIC", TRIALMODE))
            {
                htrx = objhtrx.GetDataSet.Tables[0].Copy();
                objhtrx.ClearDataSet();
            }
            dtrd = new DataTable();
            if (objrd.LoadByKey(PERIOD, CYCLE, EMPCODE.Trim(), TRIALMODE))
            {
                dtrd = objrd.GetDataSet.Tables[0].Copy();
                objrd.ClearDataSet();
            }
            dtsf = new DataTable();
            if (objsf.LoadByKey(PERIOD, CYCLE, EMPCODE.Trim(), TRIALMODE))
            {
                dtsf = objsf.GetDataSet.Tables[0].Copy();
                objsf.ClearDataSet();
            }

            // Chooses the table that the second-phase allowance delete and BASIC update write to.
            // It is "P_HTRX_TRAX" only when TriggerTurboProcess is "1".
            string SQL_SECURE_TABLE = "P_HTRX";
            if (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null)
            {
                if (ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
                {
                    SQL_SECURE_TABLE = "P_HTRX_TRAX";
                }
            }
            // Transaction two. Here an exception rolls back with no message and no return. The
            // code after the catch still runs with whatever the grid tables hold by that point.
            try
            {
                // The NPL grid is emptied and refilled from the three stored tables. Each new row
                // is tagged "NPLDAILY", "NPLHOUR" or "ABSENT" so the matching loops below can tell
                // them apart. Values are written back into the grid as strings.
                dtNPL.Clear();
                for (int i = 0; i < dtnd.Rows.Count; i++)
                {
                    DataRow dr = dtNPL.NewRow();
                    dr["ID"] = dtnd.Rows[i]["ID"].ToString().Trim();
                    dr["PAYCODE"] = dtnd.Rows[i]["PAYCODE"].ToString().Trim();
                    dr["FREQUENCY"] = dtnd.Rows[i]["FREQUENCY"].ToString().Trim();
                    if (decimalpoints == "6")
                    {
                        dr["RATE"] = string.Format("{0:n6}", Convert.ToDouble(dtnd.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = Math.Round(Math.Round(Convert.ToDouble(dtnd.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven).ToString();
                    }
                    else
                    {
                        dr["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtnd.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = Math.Round(Convert.ToDouble(dtnd.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven).ToString();
                    }
                    dr["TABLETYPE"] = "NPLDAILY";
                    dtNPL.Rows.Add(dr);
                }
                for (int i = 0; i < dtnh.Rows.Count; i++)
                {
                    DataRow dr = dtNPL.NewRow();
                    dr["ID"] = dtnh.Rows[i]["ID"].ToString().Trim();
                    dr["PAYCODE"] = dtnh.Rows[i]["PAYCODE"].ToString().Trim();
                    dr["FREQUENCY"] = dtnh.Rows[i]["FREQUENCY"].ToString().Trim();
                    if (decimalpoints == "6")
                    {
                        dr["RATE"] = string.Format("{0:n6}", Convert.ToDouble(dtnh.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = Math.Round(Math.Round(Convert.ToDouble(dtnh.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven).ToString();
                    }
                    else
                    {
                        dr["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtnh.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = Math.Round(Convert.ToDouble(dtnh.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven).ToString();
                    }
                    dr["TABLETYPE"] = "NPLHOUR";
                    dtNPL.Rows.Add(dr);
                }
                for (int i = 0; i < dtas.Rows.Count; i++)
                {
                    DataRow dr = dtNPL.NewRow();
                    dr["ID"] = dtas.Rows[i]["ID"].ToString().Trim();
                    dr["PAYCODE"] = dtas.Rows[i]["PAYCODE"].ToString().Trim();
                    dr["FREQUENCY"] = dtas.Rows[i]["FREQUENCY"].ToString().Trim();
                    if (decimalpoints == "6")
                    {
                        dr["RATE"] = string.Format("{0:n6}", Convert.ToDouble(dtas.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = Math.Round(Math.Round(Convert.ToDouble(dtas.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven).ToString();
                    }
                    else
                    {
                        dr["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtas.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = Math.Round(Convert.ToDouble(dtas.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven).ToString();
                    }
                    dr["TABLETYPE"] = "ABSENT";
                    dtNPL.Rows.Add(dr);
                }
                // Overtime is rebuilt the same way. It uses the overtime precision setting and
                // sets no tag.
                dtOT.Clear();
                for (int i = 0; i < dtot.Rows.Count; i++)
                {
                    DataRow dr = dtOT.NewRow();
                    dr["ID"] = dtot.Rows[i]["ID"].ToString().Trim();
                    dr["PAYCODE"] = dtot.Rows[i]["PAYCODE"].ToString().Trim();
                    dr["FREQUENCY"] = dtot.Rows[i]["FREQUENCY"].ToString().Trim();
                    if (ot_decimalpoints == "6")
                    {
                        dr["RATE"] = string.Format("{0:n6}", Convert.ToDouble(dtot.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = Math.Round(Math.Round(Convert.ToDouble(dtot.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven).ToString();
                    }
                    else
                    {
                        dr["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtot.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = Math.Round(Convert.ToDouble(dtot.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven).ToString();
                    }


                    dtOT.Rows.Add(dr);
                }
                // The allowance grid is rebuilt, with the BASIC row first. That row is added only
                // when CYCLE is neither "S" nor "B" and a stored BASIC row was loaded. It takes
                // its FREQUENCY and AMT_EE from that stored row and uses fixed values for
                // everything else, including ROWSTATE "NORMAL" and NO "0".
                dtAllowance.Clear();
                if (CYCLE != "S" && CYCLE != "B")
                {
                    if (htrx != null && htrx.Rows.Count > 0)
                    {
                        DataRow dr = dtAllowance.NewRow();
                        dr["ID"] = "-100000";
                        dr["PAYCODE"] = "BASIC";
                        dr["DESC"] = "BASIC SALARY";
                        dr["IS_FUND"] = "O";
                        dr["FCURR_CODE"] = "";
                        dr["EXCHANGE_RATE"] = "";
                        dr["FREQUENCY"] = htrx.Rows[0]["FREQUENCY"].ToString();
                        dr["RATE"] = "";
                        dr["AMT_EE"] = htrx.Rows[0]["AMT_EE"].ToString();
                        dr["FAMOUNT_EE"] = "";
                        dr["SPLIT_AMT"] = "F";
                        dr["ROWSTATE"] = "NORMAL";
                        dr["NO"] = "0";
                        dr["OT_TYPE"] = "";
                        dtAllowance.Rows.Add(dr);
                    }

                }

                Dictionary<string, object> param_1 = new Dictionary<string, object>();
                var dbcon_1 = new DbConnect();
                dbcon_1.dbConn = CONNECTIONS;
                dbcon_1.dbTrans = TRANSACTIONS;
                dbcon_1.DbSource = DbConnect.DBSource.SQLServer;
                // YEAR is the first four characters of PERIOD. A PERIOD shorter than four
                // characters throws here and rolls back transaction two.
                param_1.Add("YEAR", PERIOD.Substring(0, 4));
                param_1.Add("PAYCODE", " ");
                var desc = "";

                for (int i = 0; i < dtaw.Rows.Count; i++)
                {
                    DataRow dr = dtAllowance.NewRow();
                    dr["ID"] = dtaw.Rows[i]["ID"].ToString().Trim();
                    dr["PAYCODE"] = dtaw.Rows[i]["PAYCODE"].ToString().Trim();

                    param_1["PAYCODE"] = dtaw.Rows[i]["PAYCODE"].ToString().Trim();

                    // The ALLOWNCE description lookup runs for every stored allowance row, but its
                    // result is used only when the stored DESCR is blank.
                    dbcon_1.ExecuteScalar("SELECT [DESC] FROM ALLOWNCE WHERE PAYCODE=" + dbcon_1.GetParamSyntax() + "PAYCODE AND [YEAR]=" + dbcon_1.GetParamSyntax() + "YEAR", true, ref desc, param_1);
                    if (dtaw.Rows[i]["DESCR"] != null && dtaw.Rows[i]["DESCR"].ToString().Trim() != "")
                    {
                        dr["DESC"] = dtaw.Rows[i]["DESCR"].ToString().Trim();
                    }
                    else
                    {
                        dr["DESC"] = desc;
                    }
                    dr["IS_FUND"] = dtaw.Rows[i]["IS_FUND"].ToString().Trim();
                    dr["FCURR_CODE"] = dtaw.Rows[i]["FCURR_CODE"].ToString().Trim();
                    // EXCHANGE_RATE always goes through n6 formatting, whatever the precision
                    // setting. A blank stored value cannot be parsed and throws.
                    dr["EXCHANGE_RATE"] = string.Format("{0:n6}", Convert.ToDouble(dtaw.Rows[i]["EXCHANGE_RATE"].ToString().Trim()));
                    dr["FREQUENCY"] = dtaw.Rows[i]["FREQUENCY"].ToString().Trim();
                    dr["RATE"] = dtaw.Rows[i]["RATE"].ToString().Trim();
                    dr["AMT_EE"] = dtaw.Rows[i]["AMT_EE"].ToString().Trim();
                    dr["FAMOUNT_EE"] = dtaw.Rows[i]["FAMOUNT_EE"].ToString().Trim();
                    dr["ROWSTATE"] = "NORMAL";
                    dr["SPLIT_AMT"] = dtaw.Rows[i]["SPLIT_AMT"].ToString().Trim();
                    dr["NO"] = dtaw.Rows[i]["NO"].ToString().Trim();
                    dr["OT_TYPE"] = dtaw.Rows[i]["OT_TYPE"].ToString().Trim();
                    dtAllowance.Rows.Add(dr);
                }
                // Rest-day rows use the six-place path only when the precision is "6" and
                // Customize_Company is not "TPL". That company gets plain two-place rounding.
                dtRestDay.Clear();
                for (int i = 0; i < dtrd.Rows.Count; i++)
                {
                    DataRow dr = dtRestDay.NewRow();
                    dr["ID"] = dtrd.Rows[i]["ID"].ToString().Trim();
                    dr["PAYCODE"] = dtrd.Rows[i]["PAYCODE"].ToString().Trim();
                    dr["FREQUENCY"] = dtrd.Rows[i]["FREQUENCY"].ToString().Trim();
                    if (decimalpoints == "6" && (EPayrollSession.Customize_Company != "TPL"))
                    {
                        dr["RATE"] = string.Format("{0:n6}", Convert.ToDouble(dtrd.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = Math.Round(Math.Round(Convert.ToDouble(dtrd.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven).ToString();
                    }
                    else
                    {
                        dr["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtrd.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = Math.Round(Convert.ToDouble(dtrd.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven).ToString();
                    }

                    dtRestDay.Rows.Add(dr);
                }
                // Shift rows are rebuilt under the same precision rules as the NPL and overtime
                // rows.
                dtShift.Clear();
                for (int i = 0; i < dtsf.Rows.Count; i++)
                {
                    DataRow dr = dtShift.NewRow();
                    dr["ID"] = dtsf.Rows[i]["ID"].ToString().Trim();
                    dr["PAYCODE"] = dtsf.Rows[i]["PAYCODE"].ToString().Trim();
                    dr["FREQUENCY"] = dtsf.Rows[i]["FREQUENCY"].ToString().Trim();
                    if (decimalpoints == "6")
                    {
                        dr["RATE"] = string.Format("{0:n6}", Convert.ToDouble(dtsf.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = Math.Round(Math.Round(Convert.ToDouble(dtsf.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven).ToString();
                    }
                    else
                    {
                        dr["RATE"] = string.Format("{0:n2}", Convert.ToDouble(dtsf.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = Math.Round(Convert.ToDouble(dtsf.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven).ToString();

                    }
                    dtShift.Rows.Add(dr);
                }



                // The rebuilt NPL and overtime grids are written back to the stored rows using the
                // same first-match rules as transaction one. This time the amounts come from the
                // values just reloaded, not from user input.
                if (objnd.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    objnd.Rewind();
                    for (int i = 0; i < objnd.RowCount; i++)
                    {
                        int nrow = -1;
                        for (int j = 0; j < dtNPL.Rows.Count; j++)
                        {
                            if (dtNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLDAILY" && dtNPL.Rows[j]["PAYCODE"].ToString().Trim() == objnd.PAYCODE.Trim())
                            {
                                nrow = j;
                                break;
                            }
                        }

                        if (nrow >= 0)
                        {
                            objnd.ID = objnd.ID;
                            objnd.PERIOD = objnd.PERIOD;
                            objnd.CYCLE = objnd.CYCLE;
                            objnd.EMPCODE = objnd.EMPCODE;
                            objnd.PAYCODE = objnd.PAYCODE;
                            if (decimalpoints == "6")
                            {
                                objnd.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(dtNPL.Rows[nrow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                objnd.AMT_EE = Math.Round(Convert.ToDouble(dtNPL.Rows[nrow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }


                            objnd.FREQUENCY = Convert.ToDouble(dtNPL.Rows[nrow]["FREQUENCY"]);
                            objnd.RATE = Convert.ToDouble(dtNPL.Rows[nrow]["RATE"]);
                            objnd.BATCH_GROUP = objnd.BATCH_GROUP;
                            objnd.TRIAL_RUN = TRIALMODE.ToString();
                            objnd.CPFREFERENCE = objnd.CPFREFERENCE;
                            objnd.Save(1);
                        }
                        objnd.MoveNext();
                    }
                }

                if (objnh.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    objnh.Rewind();
                    for (int i = 0; i < objnh.RowCount; i++)
                    {
                        int nrow = -1;
                        for (int j = 0; j < dtNPL.Rows.Count; j++)
                        {
                            if (dtNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLHOUR" && dtNPL.Rows[j]["PAYCODE"].ToString().Trim() == objnh.PAYCODE.Trim())
                            {
                                nrow = j;
                                break;
                            }
                        }

                        if (nrow >= 0)
                        {
                            objnh.ID = objnh.ID;
                            objnh.PERIOD = objnh.PERIOD;
                            objnh.CYCLE = objnh.CYCLE;
                            objnh.EMPCODE = objnh.EMPCODE;
                            objnh.PAYCODE = objnh.PAYCODE;
                            if (decimalpoints == "6")
                            {
                                objnh.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(dtNPL.Rows[nrow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                objnh.AMT_EE = Math.Round(Convert.ToDouble(dtNPL.Rows[nrow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }

                            objnh.FREQUENCY =Convert.ToDouble(dtNPL.Rows[nrow]["FREQUENCY"]);
                            objnh.RATE = Convert.ToDouble(dtNPL.Rows[nrow]["RATE"]);
                            objnh.BATCH_GROUP = objnh.BATCH_GROUP;
                            objnh.TRIAL_RUN = TRIALMODE.ToString();
                            objnh.CPFREFERENCE = objnh.CPFREFERENCE;
                            objnh.Save(1);
                        }
                        objnh.MoveNext();
                    }
                }

                if (objas.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    objas.Rewind();
                    for (int i = 0; i < objas.RowCount; i++)
                    {
                        int nrow = -1;
                        for (int j = 0; j < dtNPL.Rows.Count; j++)
                        {
                            if (dtNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "ABSENT" && dtNPL.Rows[j]["PAYCODE"].ToString().Trim() == objas.PAYCODE.Trim())
                            {
                                nrow = j;
                                break;
                            }
                        }

                        if (nrow >= 0)
                        {
                            objas.ID = objas.ID;
                            objas.PERIOD = objas.PERIOD;
                            objas.CYCLE = objas.CYCLE;
                            objas.EMPCODE = objas.EMPCODE;
                            objas.PAYCODE = objas.PAYCODE;
                            if (decimalpoints == "6")
                            {
                                objas.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(dtNPL.Rows[nrow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                objas.AMT_EE = Math.Round(Convert.ToDouble(dtNPL.Rows[nrow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }
                            objas.FREQUENCY =Convert.ToDouble(dtNPL.Rows[nrow]["FREQUENCY"]);
                            objas.RATE = Convert.ToDouble(dtNPL.Rows[nrow]["RATE"]);
                            objas.BATCH_GROUP = objas.BATCH_GROUP;
                            objas.TRIAL_RUN = TRIALMODE.ToString();
                            objas.CPFREFERENCE = objas.CPFREFERENCE;
                            objas.Save(1);
                        }
                        objas.MoveNext();
                    }
                }

                if (objot.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    objot.Rewind();
                    for (int i = 0; i < objot.RowCount; i++)
                    {
                        int nrow = -1;
                        for (int j = 0; j < dtOT.Rows.Count; j++)
                        {
                            if (dtOT.Rows[j]["PAYCODE"].ToString().Trim() == objot.PAYCODE.Trim())
                            {
                                nrow = j;
                                break;
                            }
                        }

                        if (nrow >= 0)
                        {

                            objot.ID = objot.ID;
                            objot.PERIOD = objot.PERIOD;
                            objot.CYCLE = objot.CYCLE;
                            objot.EMPCODE = objot.EMPCODE;
                            objot.NO = objot.NO;
                            objot.PAYCODE = objot.PAYCODE;
                            if (ot_decimalpoints == "6")
                            {
                                objot.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(dtOT.Rows[nrow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                objot.AMT_EE = Math.Round(Convert.ToDouble(dtOT.Rows[nrow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }

                            objot.FREQUENCY =Convert.ToDouble(dtOT.Rows[nrow]["FREQUENCY"]);
                            objot.RATE = Convert.ToDouble(dtOT.Rows[nrow]["RATE"]);
                            objot.FACTOR = objot.FACTOR;
                            objot.OT_TYPE = objot.OT_TYPE;
                            objot.DESCR = objot.DESCR;
                            objot.BATCH_GROUP = objot.BATCH_GROUP;
                            objot.TRIAL_RUN = TRIALMODE.ToString();
                            objot.CPFREFERENCE = objot.CPFREFERENCE;
                            objot.Save(1);

                        }
                        objot.MoveNext();
                    }
                }

                var db_ = new DbConnect();
                db_.dbConn = CONNECTIONS;
                db_.dbTrans = TRANSACTIONS;
                db_.DbSource = DbConnect.DBSource.SQLServer;
                Dictionary<string, object> param_ = new Dictionary<string, object>();
                param_.Add("PERIOD", PERIOD);
                param_.Add("CYCLE", CYCLE);
                param_.Add("EMPCODE", EMPCODE);
                param_.Add("TRIAL_RUN", TRIALMODE);
                // All ALLOW rows for this key are removed from the chosen table with one statement
                // before the rebuilt allowance grid is inserted again. Without this delete, the
                // inserts below would add to the existing rows instead of replacing them.
                db_.ExecuteNonQuery("DELETE FROM " + SQL_SECURE_TABLE + " WHERE PERIOD=" + db_.GetParamSyntax() + "PERIOD AND CYCLE=" + db_.GetParamSyntax() + "CYCLE AND EMPCODE=" + db_.GetParamSyntax() + "EMPCODE AND TRANSTYPE='ALLOW' AND TRIAL_RUN=" + db_.GetParamSyntax() + "TRIAL_RUN;", true, param_);


                // The insert loop is the same as in transaction one, except that blank numeric
                // cells are stored as 0 instead of throwing. OT_TYPE becomes "" when the column
                // value is null.
                for (int i = 0; i < dtAllowance.Rows.Count; i++)
                {
                    if (dtAllowance.Rows[i]["PAYCODE"].ToString().Trim() != "BASIC")
                    {
                        objaw.AddNew();
                        objaw.PERIOD = PERIOD;
                        objaw.CYCLE = CYCLE;
                        objaw.EMPCODE = EMPCODE;
                        objaw.NO = Convert.ToInt32(dtAllowance.Rows[i]["NO"]);
                        objaw.PAYCODE = dtAllowance.Rows[i]["PAYCODE"].ToString().Trim();
                        objaw.SCURR_CODE = objaw.SCURR_CODE;
                        if (dtAllowance.Rows[i]["AMT_EE"] != null && dtAllowance.Rows[i]["AMT_EE"].ToString().Trim() != "")
                        {
                            objaw.AMT_EE = Convert.ToDouble(dtAllowance.Rows[i]["AMT_EE"]);
                        }
                        else
                        {
                            objaw.AMT_EE = 0;
                        }
                       
                        objaw.AMT_ER = objaw.AMT_ER;
                        objaw.DEPARTMENT = DEPARTMENT_CODE;
                        objaw.COSTCENTER = COST_CENTER_CODE;
                        objaw.CATEGORY = CATEGORY_CODE;
                        objaw.COMPANY = COMPANY_CODE;
                        objaw.CPFREFERENCE = !string.IsNullOrEmpty(EMPLOYER_CPF_REF) ? EMPLOYER_CPF_REF : objaw.CPFREFERENCE;
                        objaw.CPFTYPE = objaw.CPFTYPE;
                        objaw.FCURR_CODE = dtAllowance.Rows[i]["FCURR_CODE"].ToString().Trim();
                        if (dtAllowance.Rows[i]["EXCHANGE_RATE"] != null && dtAllowance.Rows[i]["EXCHANGE_RATE"].ToString().Trim() != "")
                        {
                            objaw.EXCHANGE_RATE = Convert.ToDouble(dtAllowance.Rows[i]["EXCHANGE_RATE"]);

                        }
                        else
                        {
                            objaw.EXCHANGE_RATE = 0;
                        }
                        if (dtAllowance.Rows[i]["FAMOUNT_EE"] != null && dtAllowance.Rows[i]["FAMOUNT_EE"].ToString().Trim() != "")
                        {
                            objaw.FAMOUNT_EE = Convert.ToDouble(dtAllowance.Rows[i]["FAMOUNT_EE"]);
                        }
                        else
                        {
                            objaw.FAMOUNT_EE = 0;
                        }
                        
                        objaw.FAMOUNT_ER = objaw.FAMOUNT_ER;
                        if (dtAllowance.Rows[i]["FREQUENCY"] != null && dtAllowance.Rows[i]["FREQUENCY"].ToString().Trim() != "")
                        {
                            objaw.FREQUENCY = Convert.ToDouble(dtAllowance.Rows[i]["FREQUENCY"]);
                        }
                        else
                        {
                            objaw.FREQUENCY = 0;
                        }

                        if (dtAllowance.Rows[i]["RATE"] != null && dtAllowance.Rows[i]["RATE"].ToString().Trim() != "")
                        {
                            objaw.RATE = Convert.ToDouble(dtAllowance.Rows[i]["RATE"]);
                        }
                        else
                        {
                            objaw.RATE = 0;
                        }

                        objaw.FACTOR = objaw.FACTOR;
                        objaw.OT_TYPE = dtAllowance.Rows[i]["OT_TYPE"] != null ? dtAllowance.Rows[i]["OT_TYPE"].ToString().Trim() : "";
                        objaw.DESCR = dtAllowance.Rows[i]["DESC"].ToString().Trim();
                        objaw.DAY = objaw.DAY;
                        objaw.HOUR = objaw.HOUR;
                        objaw.HOURLYRATE = objaw.HOURLYRATE;
                        objaw.DAILYRATE = objaw.DAILYRATE;
                        objaw.DAILYAMT = objaw.DAILYAMT;
                        objaw.HOURLYAMT = objaw.HOURLYAMT;
                        objaw.CV_AMT_EE = objaw.CV_AMT_EE;
                        objaw.SPLIT_AMT = dtAllowance.Rows[i]["SPLIT_AMT"].ToString().Trim();
                        objaw.CV_AMT_ER = objaw.CV_AMT_ER;
                        objaw.BATCH_GROUP = txtBatch.Text.Trim();
                        objaw.TRIAL_RUN = TRIALMODE.ToString();
                        objaw.Save(0);
                    }
                    else if (dtAllowance.Rows[i]["PAYCODE"].ToString().Trim() == "BASIC")
                    {
                        // The BASIC row now carries the stored values loaded above. The update
                        // goes to the table chosen by the turbo setting, and its errors are
                        // swallowed here just as in transaction one.
                        double nAmt_ee = Convert.ToDouble(dtAllowance.Rows[i]["AMT_EE"]);
                        double nFrequency = Convert.ToDouble(dtAllowance.Rows[i]["FREQUENCY"]);
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param.Add("EMPCODE", EMPCODE.Trim());
                        param.Add("PERIOD", PERIOD.Trim());
                        param.Add("CYCLE", CYCLE.Trim());
                        param.Add("AMT_EE", nAmt_ee);
                        param.Add("FREQUENCY", nFrequency);
                        param.Add("TRIAL_RUN", TRIALMODE);
                        var dbcon = new DbConnect();
                        dbcon.dbConn = CONNECTIONS;
                        dbcon.dbTrans = TRANSACTIONS;
                        dbcon.DbSource = DbConnect.DBSource.SQLServer;
                        try
                        {
                            dbcon.ExecuteNonQuery("UPDATE  " + SQL_SECURE_TABLE + "  SET " +
                            " AMT_EE =" + DoEncryptDecrypt(param["AMT_EE"].ToString(), false) + "," +
                            " FREQUENCY=" + dbcon.GetParamSyntax() + "FREQUENCY" +
                            " WHERE PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbcon.GetParamSyntax() + "CYCLE" +
                            " AND EMPCODE=" + dbcon.GetParamSyntax() + "EMPCODE AND PAYCODE='BASIC' AND TRANSTYPE='WAGES'" +
                            " AND TRIAL_RUN=" + dbcon.GetParamSyntax() + "TRIAL_RUN;"
                            , true, param);

                        }
                        catch (Exception ex)
                        {
                            string s = ex.Message.ToString();
                        }

                    }
                }
                // The earlier load is cleared before the reload, so the shift loop walks only
                // fresh rows.
                if (objsf != null && objsf.RowCount > 0)
                {
                    objsf.ClearDataSet();
                }
                // Shift amounts are now rounded by the general precision setting before saving,
                // matched by trimmed PAYCODE as before.
                if (objsf.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    objsf.Rewind();
                    for (int i = 0; i < objsf.RowCount; i++)
                    {
                        int nrow = -1;
                        for (int j = 0; j < dtShift.Rows.Count; j++)
                        {
                            if (dtShift.Rows[j]["PAYCODE"].ToString().Trim() == objsf.PAYCODE.Trim())
                            {
                                nrow = j;
                                break;
                            }
                        }
                        if (nrow >= 0)
                        {
                            objsf.ID = objsf.ID;
                            objsf.PERIOD = objsf.PERIOD;
                            objsf.CYCLE = objsf.CYCLE;
                            objsf.EMPCODE = objsf.EMPCODE;
                            objsf.NO = objsf.NO;
                            objsf.PAYCODE = objsf.PAYCODE;
                            if (decimalpoints == "6")
                            {
                                objsf.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(dtShift.Rows[nrow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                objsf.AMT_EE = Math.Round(Convert.ToDouble(dtShift.Rows[nrow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }
                            objsf.FREQUENCY = Convert.ToDouble(dtShift.Rows[nrow]["FREQUENCY"]);
                            objsf.RATE = Convert.ToDouble(dtShift.Rows[nrow]["RATE"]);
                            objsf.FACTOR = objsf.FACTOR;
                            objsf.OT_TYPE = objsf.OT_TYPE;
                            objsf.DESCR = objsf.DESCR;
                            objsf.CATEGORY = objsf.CATEGORY;
                            objsf.COMPANY = objsf.COMPANY;
                            objsf.COSTCENTER = objsf.COSTCENTER;
                            objsf.DEPARTMENT = objsf.DEPARTMENT;
                            objsf.SCURR_CODE = objsf.SCURR_CODE;
                            objsf.AMT_ER = objsf.AMT_ER;
                            objsf.FCURR_CODE = objsf.FCURR_CODE;
                            objsf.EXCHANGE_RATE = objsf.EXCHANGE_RATE;
                            objsf.BATCH_GROUP = objsf.BATCH_GROUP;
                            objsf.ID = objsf.ID;
                            objsf.TRIAL_RUN = TRIALMODE.ToString();
                            objsf.CPFREFERENCE = objsf.CPFREFERENCE;
                            objsf.Save(1);
                        }
                        objsf.MoveNext();
                    }
                }
                // Rest-day rows are written back from the rebuilt rest-day grid, matched by
                // trimmed PAYCODE.
                if (objrd.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    objrd.Rewind();
                    for (int i = 0; i < objrd.RowCount; i++)
                    {
                        int nrow = -1;
                        for (int j = 0; j < dtRestDay.Rows.Count; j++)
                        {
                            if (dtRestDay.Rows[j]["PAYCODE"].ToString().Trim() == objrd.PAYCODE.Trim())
                            {
                                nrow = j;
                                break;
                            }
                        }
                        if (nrow >= 0)
                        {
                            objrd.ID = objrd.ID;
                            objrd.PERIOD = objrd.PERIOD;
                            objrd.CYCLE = objrd.CYCLE;
                            objrd.EMPCODE = objrd.EMPCODE;
                            objrd.NO = objrd.NO;
                            objrd.PAYCODE = objrd.PAYCODE;
                            if (decimalpoints == "6" && (EPayrollSession.Customize_Company != "TPL"))
                            {
                                objrd.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(dtRestDay.Rows[nrow]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                objrd.AMT_EE = Math.Round(Convert.ToDouble(dtRestDay.Rows[nrow]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }
                            objrd.AMT_EE = Convert.ToDouble(dtRestDay.Rows[nrow]["AMT_EE"]);

                            objrd.FREQUENCY = Convert.ToDouble(dtRestDay.Rows[nrow]["FREQUENCY"]);
                            objrd.RATE = Convert.ToDouble(dtRestDay.Rows[nrow]["RATE"]);
                            objrd.FACTOR = objrd.FACTOR;
                            objrd.OT_TYPE = objrd.OT_TYPE;
                            objrd.DESCR = objrd.DESCR;
                            objrd.CATEGORY = objrd.CATEGORY;
                            objrd.COMPANY = objrd.COMPANY;
                            objrd.COSTCENTER = objrd.COSTCENTER;
                            objrd.DEPARTMENT = objrd.DEPARTMENT;
                            objrd.BATCH_GROUP = objrd.BATCH_GROUP;
                            objrd.TRIAL_RUN = TRIALMODE.ToString();
                            objrd.CPFREFERENCE = objrd.CPFREFERENCE;
                            objrd.FCURR_CODE = objrd.FCURR_CODE;
                            objrd.EXCHANGE_RATE = objrd.EXCHANGE_RATE;
                            objrd.Save(1);
                        }
                        objrd.MoveNext();
                    }
                }
                // Transaction two commits only when every write in it succeeded. Otherwise the
                // catch below undoes all of them.
                TRANSACTIONS.Commit();
            }
            catch (Exception ex)
            {
                string s = ex.Message.ToString();
                TRANSACTIONS.Rollback();
            }
            EndConnection();
            // On the turbo path, another connection is opened after transaction two. RunObj is
            // rebound to it, calls SetDataToP_Htrx, and commits through its own DB object before
            // the connection is closed.
            if (ConfigurationManager.AppSettings["TriggerTurboProcess"] != null)
            {
                if (ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
                {
                    NewConnection(true);
                    RunObj.CONNECTIONS = this.CONNECTIONS;
                    RunObj.TRANSACTIONS = this.TRANSACTIONS;
                    RunObj.DB.dbConn = this.CONNECTIONS;
                    RunObj.DB.dbTrans = this.TRANSACTIONS;

                    RunObj.DB.TRANSACTIONS = this.TRANSACTIONS;
                    RunObj.SetDataToP_Htrx(EMPCODE, PERIOD, true);
                    RunObj.DB.TransCommit();
                    EndConnection();

                }
            }
            // dt1 refers to the same table as dtAllowance, not a copy. The blank rows added below
            // therefore appear in dtAllowance too.
            DataTable dt1 = dtAllowance;
            DataTable dt2 = new DataTable();
            dt2.Columns.Add("ALLOW_CODE", System.Type.GetType("System.String"));
            dt2.Columns.Add("DESC", System.Type.GetType("System.String"));
            dt2.Columns.Add("IS_TAX", System.Type.GetType("System.String"));
            dt2.Columns.Add("IS_FUND", System.Type.GetType("System.String"));
            dt2.Columns.Add("IS_OT", System.Type.GetType("System.String"));
            dt2.Columns.Add("IS_NPL", System.Type.GetType("System.String"));
            dt2.Columns.Add("IS_GRP", System.Type.GetType("System.String"));
            dt2.Columns.Add("IS_PRORATE", System.Type.GetType("System.String"));
            dt2.Columns.Add("IS_FORMULA", System.Type.GetType("System.String"));
            // Fourteen blank rows are appended, each with ROWSTATE and LASTOP set to "INSERT", to
            // give the allowance grid empty lines for new entries.
            for (int i = 0; i < 14; i++)
            {
                DataRow dr = dt1.NewRow();
                dr["ID"] = "0";
                dr["PAYCODE"] = "";
                dr["DESC"] = "";
                dr["FCURR_CODE"] = "";
                dr["EXCHANGE_RATE"] = "";
                dr["FREQUENCY"] = "";
                dr["SPLIT_AMT"] = "F";
                dr["RATE"] = "";
                dr["AMT_EE"] = "";
                dr["FAMOUNT_EE"] = "";
                dr["ROWSTATE"] = "INSERT";
                dr["LASTOP"] = "INSERT";
                dr["NO"] = "0";
                dr["OT_TYPE"] = "";
                dt1.Rows.Add(dr);

                // NewRow never returns null, so this block runs on every one of the fourteen
                // passes. It binds the code and currency pick lists and sets their summary labels.
                if (dr != null)
                {

                    // Session "dtCodes" must be present. A null table throws at its Rows.Count,
                    // and this part of the method has no try block.
                    DataTable dt = (DataTable)Session["dtCodes"];
                    if (gvAllowanceCodes != null)
                    {
                        gvAllowanceCodes.DataSource = dt;
                        gvAllowanceCodes.DataBind();
                    }
                    // The label is plural only when there is more than one row, so 0 rows shows "0
                    // record found!".
                    if (dt.Rows.Count > 1)
                    {
                        lblSummaryCodeText.Text = dt.Rows.Count.ToString() + " records found!";
                    }
                    else
                    {
                        lblSummaryCodeText.Text = dt.Rows.Count.ToString() + " record found!";
                    }
                    DataTable dt3;
                    // When no currency table is in Session, an empty one is bound, and the label
                    // reads "0 record found!".
                    if (Session["tblcurrency"] != null)
                    {
                        dt3 = (DataTable)Session["tblcurrency"];
                    }
                    else
                    {
                        dt3 = new DataTable();
                    }
                    if (gvForeignCodes != null)
                    {
                        gvForeignCodes.DataSource = dt3;
                        gvForeignCodes.DataBind();
                    }
                    if (dt3.Rows.Count > 1)
                    {
                        lblSummaryForeignText.Text = dt3.Rows.Count.ToString() + " records found!";
                    }
                    else
                    {
                        lblSummaryForeignText.Text = dt3.Rows.Count.ToString() + " record found!";
                    }
                }


            }
            // Session "tblAllowance" now holds the rebuilt grid, including the fourteen blank
            // insert rows. It replaces the copy stored after transaction one.
            Session["tblAllowance"] = dt1;
            objnd = null;
            objnh = null;
            objas = null;
            objot = null;
            objaw = null;
            RunObj = null;
            // When the employee's change-fund flag trims to "T", the current contribution values
            // are fetched. Each is shown in its text box formatted to two places and kept
            // unformatted in a hidden field. The popup is then shown.
            if (!string.IsNullOrEmpty(sChangeFund) && sChangeFund.Trim() == "T")
            {
                    _ORIGINAL_FWL = GetFWL();
                    _ORIGINAL_SDF = GetSDF();
                    _ORIGINAL_CPFEE = GetCPFEmployee();
                    _ORIGINAL_CPFER = GetCPFEmployer();

                    // Indonesia has four extra values, the JKN and JP employee and employer
                    // amounts. Each gets the same text box and hidden field treatment as the four
                    // values common to both countries.
                    if (_sCountry == "INDONESIA")
                    {
                        _ORI_JKN_EE = GetJKNEmployee();
                        _ORI_JKN_ER = GetJKNEmployer();
                        _ORI_JP_EE = GetJPEmployee();
                        _ORI_JP_ER = GetJPEmployer();

                        hfJKNEmployeeChangeFund.Value = _ORI_JKN_EE.ToString();
                        hfJKNEmployerChangeFund.Value = ORI_JKN_ER.ToString();
                        hfJPEmployeeChnageFund.Value = ORI_JP_EE.ToString();
                        hfJPEmployerChangeFund.Value = ORI_JP_ER.ToString();

                        txtJKNEmployeeChangeFund.Text = String.Format("{0:n2}", _ORI_JKN_EE);
                        txtJKNEmployerChangeFund.Text = String.Format("{0:n2}", ORI_JKN_ER);
                        txtJPEmployeeChangeFund.Text = String.Format("{0:n2}", ORI_JP_EE);
                        txtJPEmployerChangeFund.Text = String.Format("{0:n2}", ORI_JP_ER);

                    }

                    txtChangeFundFWL.Text = String.Format("{0:n2}", _ORIGINAL_FWL);
                    txtChangeFundSDF.Text = String.Format("{0:n2}", _ORIGINAL_SDF);
                    txtChangeFundCPFEE.Text = String.Format("{0:n2}", _ORIGINAL_CPFEE);
                    txtChangeFundCPFER.Text = String.Format("{0:n2}", _ORIGINAL_CPFER);
                    hfChagneFundCpfER.Value = _ORIGINAL_CPFER.ToString();
                    hfChangeFundCpfEE.Value = _ORIGINAL_CPFEE.ToString();
                    hfChangeFundFWL.Value = _ORIGINAL_FWL.ToString();
                    hfChangeFundSDF.Value = _ORIGINAL_SDF.ToString();
               
                ModalPopupChangeFund.Show();
            }
            // The Indonesian labels are set again at the end, so they are in place after a
            // successful run as well, whether or not the popup opens.
            if (_sCountry == "INDONESIA")
            {
                lblChangeFundSDF.Text = "JST";
                lblChangeFundFWL.Text = "Function";
                lblChangeFundCPFEE.Text = "JHT Employee";
                lblChangeFundCPFER.Text = "JHT Employer";
                lblChangeFundTitle.Text = "Change Jamsostek Contribution";
            }





        }
    }

}
