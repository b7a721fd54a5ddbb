/*
 * Handles the Recalculate button for one employee's pay detail. It writes the grid edits held in
 * session tables back to the stored transaction rows, runs a country recalculation, then reloads
 * those rows, rebuilds the grids from them and writes them back a second time. Both write phases
 * use the page's CONNECTIONS and TRANSACTIONS, which the code rebinds to every adapter and DB
 * helper after each NewConnection call. The first phase reports its errors and stops; the second
 * rolls back silently. The handler ends by padding the allowance grid with blank lines and, when
 * the employee's change-fund flag is "T", opening the change-fund popup.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Utility;
using Lorrerex.Solution.Shared;

#endregion Using directives

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Runs in a fixed order: read settings on a short connection, write the edited grids in
        /// one transaction, recalculate by country, refresh the totals, then reload, reformat and
        /// write everything back in a second transaction before rebuilding the allowance grid. The
        /// reloads read what the first phase saved, and the first phase returns early on failure,
        /// so the later steps only ever see committed edits.
        /// </summary>
        protected void btnRecalculate_Click(object sender, EventArgs e)
        {
            // A false result from RestrictedUser ends the click before any connection is opened,
            // so nothing is read or written.
            if (!RestrictedUser()) return;

            Dictionary<string, object> sessionCode;

            // This first connection is opened with false and serves only the lookups below; it is
            // ended before any write starts.
            NewConnection(false);

            // RunObj is reused when already set, otherwise a new PayrollRunAdapter is created.
            // Both the adapter and its DB helper are pointed at the current connection and
            // transaction, because their later calls read these fields.
            RunObj = RunObj == null ? new PayrollRunAdapter() : RunObj;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;

            // The decimal-place setting comes back as a string and is trimmed so the later
            // comparisons with "6" are not upset by padding; any other value, including empty,
            // selects plain two-place rounding. Session["EPayrollToken"] must hold an
            // EPayrollToken, since its Country is read without a null check.
            var decPlaces = RunObj.GetDecimalPlaces(EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country).Trim();
            // A separate setting governs only the overtime rows, so overtime can round differently
            // from the no-pay, absence and shift rows.
            var decPlacesOT = RunObj.GetDecimalPlacesOT(EMPCODE, ((EPayrollToken)Session["EPayrollToken"]).Country).Trim();
            // This change-fund flag decides how the handler ends: "T" after trimming opens the
            // change-fund popup, while any other value, null or empty refreshes the totals display
            // instead.
            string permission = RunObj.GetEmployeeChangeFund(EMPCODE);

            //Get session variable
            sessionCode = Session["SESSION_CODE"] != null ? (Dictionary<string, object>)Session["SESSION_CODE"] : null;
            // When SESSION_CODE is missing from session every code falls back to an empty string.
            // When it is present it must contain all five keys, because the dictionary indexer is
            // used directly and throws on a missing key; a key whose value is null also gives an
            // empty string.
            COMPANY_CODE = (sessionCode != null && sessionCode["COMPANY_CODE"] != null) ? sessionCode["COMPANY_CODE"].ToString() : "";
            DEPARTMENT_CODE = (sessionCode != null && sessionCode["DEPARTMENT_CODE"] != null) ? sessionCode["DEPARTMENT_CODE"].ToString() : "";
            CATEGORY_CODE = (sessionCode != null && sessionCode["CATEGORY_CODE"] != null) ? sessionCode["CATEGORY_CODE"].ToString() : "";
            COST_CENTER_CODE = (sessionCode != null && sessionCode["COST_CENTER_CODE"] != null) ? sessionCode["COST_CENTER_CODE"].ToString() : "";
            // An empty EMPLOYER_CPF_REF makes the allowance inserts keep the new row's own
            // CPFREFERENCE instead of this value.
            EMPLOYER_CPF_REF = (sessionCode != null && sessionCode["EMPLOYER_CPF_REF"] != null) ? sessionCode["EMPLOYER_CPF_REF"].ToString() : "";
            // The adapter's DB handle is closed and the read connection ended before a new
            // connection is opened for the writes.
            RunObj.CloseDB();
            EndConnection();

            // This connection carries the first write transaction; everything up to the first
            // Commit runs on it, and the adapter is rebound to it field by field.
            NewConnection(true);
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;

            // The optional step runs only when the TriggerTurboProcess setting is exactly "1"; a
            // missing key or any other value skips it. The same test guards the matching call
            // after the second phase.
            if (System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null
                && System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                // This call and SaveAllowance run on the write connection but outside the try
                // block, so an exception from either is not caught by the rollback handler below.
                RunObj.SetDataToP_HtrxTrax(PERIOD, EMPCODE, true);
            }

            SaveAllowance();

            // Clears the bRowEditing flag in session before the grids are saved and rebuilt.
            this.Session["bRowEditing"] = false;
            var objLib = new Lorrerex.PayrollCore.Lib.Library();
            // These grid tables hold the values the user edited; the page must have put each of
            // them in session, since every one is dereferenced below without a null check. tblNPL
            // holds three kinds of rows told apart by its TABLETYPE column.
            System.Data.DataTable tblNPL = (System.Data.DataTable)Session["tblNPL"];
            System.Data.DataTable tblOT = (System.Data.DataTable)Session["tblOT"];
            System.Data.DataTable tblAllowance = (System.Data.DataTable)Session["tblAllowance"];
            // Allowances the user removed are listed here by PAYCODE and NO; each is deleted on
            // its own after the allowance rows are rewritten.
            System.Data.DataTable toDeleteAllowance = (System.Data.DataTable)Session["tbldeletedallow"];
            System.Data.DataTable tblRD = (System.Data.DataTable)Session["tblRD"];
            System.Data.DataTable tblShift = (System.Data.DataTable)Session["tblShift"];

            // These tables start empty so that a key with no stored rows leaves an empty table
            // rather than null; each is filled only when its LoadByKey succeeds.
            System.Data.DataTable tblND = new System.Data.DataTable();
            System.Data.DataTable tblNH = new System.Data.DataTable();
            System.Data.DataTable tblAS = new System.Data.DataTable();
            System.Data.DataTable tblOTd = new System.Data.DataTable();
            System.Data.DataTable tblAT = new System.Data.DataTable();
            System.Data.DataTable tblRDd = new System.Data.DataTable();
            System.Data.DataTable tblSHD = new System.Data.DataTable();
            System.Data.DataTable tblhSAL = new System.Data.DataTable();
            // Every data-access object is built on the write connection and transaction, so its
            // loads and saves belong to the transaction committed at the end of the first try
            // block.
            var _P_DTRXAS = new Lorrerex.PayrollCore.DataAccess._P_DTRXAS(CONNECTIONS, TRANSACTIONS);
            var _P_DTRXND = new Lorrerex.PayrollCore.DataAccess._P_DTRXND(CONNECTIONS, TRANSACTIONS);
            var _P_DTRXNH = new Lorrerex.PayrollCore.DataAccess._P_DTRXNH(CONNECTIONS, TRANSACTIONS);
            var _P_DTRXOT = new Lorrerex.PayrollCore.DataAccess._P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            var _P_DTRXAW = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            var _P_DTRXRD = new Lorrerex.PayrollCore.DataAccess._P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            var _P_DTRXSF = new Lorrerex.PayrollCore.DataAccess._P_DTRXSF(CONNECTIONS, TRANSACTIONS);
            var _P_HTRX = new Lorrerex.PayrollCore.DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);

            // Snapshot of the stored rows before any edit is written. Each table is copied before
            // ClearDataSet so the copy survives the clear; the allowance snapshot tblAT is the one
            // later handed to RefreshRecalc with the recalculated allowances.
            if (_P_DTRXND.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                tblND = _P_DTRXND.GetDataSet.Tables[0].Copy();
                _P_DTRXND.ClearDataSet();
            }
            if (_P_DTRXNH.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                tblNH = _P_DTRXNH.GetDataSet.Tables[0].Copy();
                _P_DTRXNH.ClearDataSet();
            }
            if (_P_DTRXAS.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                tblAS = _P_DTRXAS.GetDataSet.Tables[0].Copy();
                _P_DTRXAS.ClearDataSet();
            }
            if (_P_DTRXOT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                tblOTd = _P_DTRXOT.GetDataSet.Tables[0].Copy();
                _P_DTRXOT.ClearDataSet();
            }
            if (_P_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                tblAT = _P_DTRXAW.GetDataSet.Tables[0].Copy();
                _P_DTRXAW.ClearDataSet();
            }
            // The salary load adds the BASIC key, so tblhSAL holds only that pay code's row.
            if (_P_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE.Trim(), "BASIC", TRIALMODE))
            {
                tblhSAL = _P_HTRX.GetDataSet.Tables[0].Copy();
                _P_HTRX.ClearDataSet();
            }
            // The rest-day and shift loads pass the trimmed EMPCODE, while the other detail loads
            // pass it as it is.
            if (_P_DTRXRD.LoadByKey(PERIOD, CYCLE, EMPCODE.Trim(), TRIALMODE))
            {
                tblRDd = _P_DTRXRD.GetDataSet.Tables[0].Copy();
                _P_DTRXRD.ClearDataSet();
            }
            if (_P_DTRXSF.LoadByKey(PERIOD, CYCLE, EMPCODE.Trim(), TRIALMODE))
            {
                tblSHD = _P_DTRXSF.GetDataSet.Tables[0].Copy();
                _P_DTRXSF.ClearDataSet();
            }
            // dr is shared by all the rebuild loops of the second phase.
            DataRow dr;
            // update changes in p_dtrxnd
            try
            {
                // Each stored daily no-pay row is matched to the first grid row tagged NPLDAILY
                // with the same trimmed PAYCODE. A stored row with no match is left as it is, and
                // a later grid row with the same code is never used. Only AMT_EE, FREQUENCY, RATE
                // and TRIAL_RUN take new values; the other fields are assigned from themselves and
                // keep what was loaded.
                if (_P_DTRXND.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // Rewind puts the cursor on the first loaded row; MoveNext then runs once per
                    // row whether or not it was saved, so the counter and the cursor stay in step.
                    _P_DTRXND.Rewind();
                    for (int i = 0; i < _P_DTRXND.RowCount; i++)
                    {
                        int index = -1;
                        for (int j = 0; j < tblNPL.Rows.Count; j++)
                        {
                            if (tblNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLDAILY"
                                && tblNPL.Rows[j]["PAYCODE"].ToString().Trim() == _P_DTRXND.PAYCODE.Trim())
                            {
                                index = j;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            _P_DTRXND.ID = _P_DTRXND.ID;
                            _P_DTRXND.PERIOD = _P_DTRXND.PERIOD;
                            _P_DTRXND.CYCLE = _P_DTRXND.CYCLE;
                            _P_DTRXND.EMPCODE = _P_DTRXND.EMPCODE;
                            _P_DTRXND.PAYCODE = _P_DTRXND.PAYCODE;
                            // With six decimal places the amount is rounded first to three places
                            // away from zero and then to two places to even: 0.3746 becomes 0.375
                            // and then 0.38, whereas the single rounding in the other branch turns
                            // 0.3746 into 0.37. Both branches store two places.
                            if (decPlaces == "6")
                            {
                                _P_DTRXND.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[index]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                // Two-place rounding to even: an exact midpoint such as 0.125
                                // gives 0.12 and 0.375 gives 0.38.
                                _P_DTRXND.AMT_EE = Math.Round(Convert.ToDouble(tblNPL.Rows[index]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }
                            // FREQUENCY and RATE are parsed from the grid cells; an empty, null or
                            // non-numeric cell throws, and the catch below rolls back the whole
                            // first phase.
                            _P_DTRXND.FREQUENCY = Convert.ToDouble(tblNPL.Rows[index]["FREQUENCY"]);
                            _P_DTRXND.RATE = Convert.ToDouble(tblNPL.Rows[index]["RATE"]);
                            _P_DTRXND.BATCH_GROUP = _P_DTRXND.BATCH_GROUP;
                            // TRIAL_RUN is overwritten with the current TRIALMODE as a string on
                            // every updated row.
                            _P_DTRXND.TRIAL_RUN = TRIALMODE.ToString();
                            _P_DTRXND.CPFREFERENCE = _P_DTRXND.CPFREFERENCE;
                            // Update loops save with argument 1, while the allowance inserts and
                            // deletes use 0.
                            _P_DTRXND.Save(1);
                        }
                        _P_DTRXND.MoveNext();
                    }
                }

                // update changes in p_dtrxnh
                if (_P_DTRXNH.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // Same matching as for the daily rows, but against grid rows tagged NPLHOUR,
                    // so an hourly and a daily entry can share a pay code without being confused.
                    _P_DTRXNH.Rewind();
                    for (int i = 0; i < _P_DTRXNH.RowCount; i++)
                    {
                        int index = -1;
                        for (int j = 0; j < tblNPL.Rows.Count; j++)
                        {
                            if (tblNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLHOUR"
                                && tblNPL.Rows[j]["PAYCODE"].ToString().Trim() == _P_DTRXNH.PAYCODE.Trim())
                            {
                                index = j;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            _P_DTRXNH.ID = _P_DTRXNH.ID;
                            _P_DTRXNH.PERIOD = _P_DTRXNH.PERIOD;
                            _P_DTRXNH.CYCLE = _P_DTRXNH.CYCLE;
                            _P_DTRXNH.EMPCODE = _P_DTRXNH.EMPCODE;
                            _P_DTRXNH.PAYCODE = _P_DTRXNH.PAYCODE;
                            if (decPlaces == "6")
                            {
                                _P_DTRXNH.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[index]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                _P_DTRXNH.AMT_EE = Math.Round(Convert.ToDouble(tblNPL.Rows[index]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }
                            _P_DTRXNH.FREQUENCY = Convert.ToDouble(tblNPL.Rows[index]["FREQUENCY"]);
                            _P_DTRXNH.RATE = Convert.ToDouble(tblNPL.Rows[index]["RATE"]);
                            _P_DTRXNH.BATCH_GROUP = _P_DTRXNH.BATCH_GROUP;
                            _P_DTRXNH.TRIAL_RUN = TRIALMODE.ToString();
                            _P_DTRXNH.CPFREFERENCE = _P_DTRXNH.CPFREFERENCE;
                            _P_DTRXNH.Save(1);
                        }
                        _P_DTRXNH.MoveNext();
                    }
                }

                // update changes in p_dtrxas
                if (_P_DTRXAS.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // Absence rows match grid rows tagged ABSENT; all three no-pay kinds share
                    // tblNPL and the decPlaces setting.
                    _P_DTRXAS.Rewind();
                    for (int i = 0; i < _P_DTRXAS.RowCount; i++)
                    {
                        int index = -1;
                        for (int j = 0; j < tblNPL.Rows.Count; j++)
                        {
                            if (tblNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "ABSENT"
                                && tblNPL.Rows[j]["PAYCODE"].ToString().Trim() == _P_DTRXAS.PAYCODE.Trim())
                            {
                                index = j;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            _P_DTRXAS.ID = _P_DTRXAS.ID;
                            _P_DTRXAS.PERIOD = _P_DTRXAS.PERIOD;
                            _P_DTRXAS.CYCLE = _P_DTRXAS.CYCLE;
                            _P_DTRXAS.EMPCODE = _P_DTRXAS.EMPCODE;
                            _P_DTRXAS.PAYCODE = _P_DTRXAS.PAYCODE;
                            if (decPlaces == "6")
                            {
                                _P_DTRXAS.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[index]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                _P_DTRXAS.AMT_EE = Math.Round(Convert.ToDouble(tblNPL.Rows[index]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }
                            _P_DTRXAS.FREQUENCY = Convert.ToDouble(tblNPL.Rows[index]["FREQUENCY"]);
                            _P_DTRXAS.RATE = Convert.ToDouble(tblNPL.Rows[index]["RATE"]);
                            _P_DTRXAS.BATCH_GROUP = _P_DTRXAS.BATCH_GROUP;
                            _P_DTRXAS.TRIAL_RUN = TRIALMODE.ToString();
                            _P_DTRXAS.CPFREFERENCE = _P_DTRXAS.CPFREFERENCE;
                            _P_DTRXAS.Save(1);
                        }
                        _P_DTRXAS.MoveNext();
                    }
                }

                // update changes in p_dtrxot
                if (_P_DTRXOT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // Overtime rows are matched by PAYCODE alone because tblOT holds only
                    // overtime; if two stored rows share a pay code, both take the values of the
                    // first grid row with that code.
                    _P_DTRXOT.Rewind();
                    for (int i = 0; i < _P_DTRXOT.RowCount; i++)
                    {
                        int index = -1;
                        for (int j = 0; j < tblOT.Rows.Count; j++)
                        {
                            if (tblOT.Rows[j]["PAYCODE"].ToString().Trim() == _P_DTRXOT.PAYCODE.Trim())
                            {
                                index = j;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            _P_DTRXOT.ID = _P_DTRXOT.ID;
                            _P_DTRXOT.PERIOD = _P_DTRXOT.PERIOD;
                            _P_DTRXOT.CYCLE = _P_DTRXOT.CYCLE;
                            _P_DTRXOT.EMPCODE = _P_DTRXOT.EMPCODE;
                            _P_DTRXOT.NO = _P_DTRXOT.NO;
                            _P_DTRXOT.PAYCODE = _P_DTRXOT.PAYCODE;
                            // Overtime uses decPlacesOT rather than decPlaces to choose between
                            // the same two rounding schemes.
                            if (decPlacesOT == "6")
                            {
                                _P_DTRXOT.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblOT.Rows[index]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                _P_DTRXOT.AMT_EE = Math.Round(Convert.ToDouble(tblOT.Rows[index]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }
                            _P_DTRXOT.FREQUENCY = Convert.ToDouble(tblOT.Rows[index]["FREQUENCY"]);
                            _P_DTRXOT.RATE = Convert.ToDouble(tblOT.Rows[index]["RATE"]);
                            _P_DTRXOT.FACTOR = _P_DTRXOT.FACTOR;
                            _P_DTRXOT.OT_TYPE = _P_DTRXOT.OT_TYPE;
                            _P_DTRXOT.DESCR = _P_DTRXOT.DESCR;
                            _P_DTRXOT.BATCH_GROUP = _P_DTRXOT.BATCH_GROUP;
                            _P_DTRXOT.TRIAL_RUN = TRIALMODE.ToString();
                            _P_DTRXOT.CPFREFERENCE = _P_DTRXOT.CPFREFERENCE;
                            _P_DTRXOT.Save(1);
                        }
                        _P_DTRXOT.MoveNext();
                    }
                }

                // update changes in p_dtrxaw
                if (_P_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // Every stored allowance row for this key is deleted, so after this phase the
                    // stored allowances are the non-BASIC grid lines inserted next, less any
                    // removed ones deleted after. The counter starts at RowCount as read before
                    // the first delete and only sets how many times DeleteCurrentRow, Save(0) and
                    // MoveNext run.
                    _P_DTRXAW.Rewind();
                    for (int i = _P_DTRXAW.RowCount; i > 0; i--)
                    {
                        _P_DTRXAW.ID = _P_DTRXAW.ID;
                        _P_DTRXAW.DeleteCurrentRow();
                        _P_DTRXAW.Save(0);
                        _P_DTRXAW.MoveNext();
                    }
                }

                // insert changes amount of allowance into p_dtrxaw
                for (int i = 0; i < tblAllowance.Rows.Count; i++)
                {
                    if (tblAllowance.Rows[i]["PAYCODE"].ToString().Trim() != "BASIC")
                    {
                        _P_DTRXAW.AddNew();
                        _P_DTRXAW.PERIOD = PERIOD;
                        _P_DTRXAW.CYCLE = CYCLE;
                        _P_DTRXAW.EMPCODE = EMPCODE;
                        _P_DTRXAW.NO = Convert.ToInt32((tblAllowance.Rows[i]["NO"]));
                        _P_DTRXAW.PAYCODE = tblAllowance.Rows[i]["PAYCODE"].ToString().Trim();
                        // SCURR_CODE keeps the value the new row was given by AddNew, trimmed.
                        _P_DTRXAW.SCURR_CODE = _P_DTRXAW.SCURR_CODE.Trim();
                        _P_DTRXAW.AMT_EE = Convert.ToDouble((tblAllowance.Rows[i]["AMT_EE"]));
                        _P_DTRXAW.AMT_ER = _P_DTRXAW.AMT_ER;
                        _P_DTRXAW.DEPARTMENT = DEPARTMENT_CODE;
                        _P_DTRXAW.COSTCENTER = COST_CENTER_CODE;
                        _P_DTRXAW.CATEGORY = CATEGORY_CODE;
                        _P_DTRXAW.COMPANY = COMPANY_CODE;
                        // A non-empty employer reference from SESSION_CODE overrides the new row's
                        // own value.
                        _P_DTRXAW.CPFREFERENCE = !string.IsNullOrEmpty(EMPLOYER_CPF_REF) ? EMPLOYER_CPF_REF : _P_DTRXAW.CPFREFERENCE;
                        _P_DTRXAW.CPFTYPE = _P_DTRXAW.CPFTYPE;
                        _P_DTRXAW.FCURR_CODE = tblAllowance.Rows[i]["FCURR_CODE"].ToString().Trim();
                        _P_DTRXAW.EXCHANGE_RATE = Convert.ToDouble((tblAllowance.Rows[i]["EXCHANGE_RATE"]));
                        _P_DTRXAW.FAMOUNT_EE = Convert.ToDouble((tblAllowance.Rows[i]["FAMOUNT_EE"]));
                        _P_DTRXAW.FAMOUNT_ER = _P_DTRXAW.FAMOUNT_ER;
                        _P_DTRXAW.FREQUENCY = Convert.ToDouble((tblAllowance.Rows[i]["FREQUENCY"]));
                        _P_DTRXAW.RATE = Convert.ToDouble((tblAllowance.Rows[i]["RATE"]));
                        _P_DTRXAW.FACTOR = _P_DTRXAW.FACTOR;
                        _P_DTRXAW.OT_TYPE = tblAllowance.Rows[i]["OT_TYPE"].ToString().Trim();
                        _P_DTRXAW.DESCR = tblAllowance.Rows[i]["DESC"].ToString().Trim();
                        _P_DTRXAW.DAY = _P_DTRXAW.DAY;
                        _P_DTRXAW.HOUR = _P_DTRXAW.HOUR;
                        _P_DTRXAW.HOURLYRATE = _P_DTRXAW.HOURLYRATE;
                        _P_DTRXAW.DAILYRATE = _P_DTRXAW.DAILYRATE;
                        _P_DTRXAW.DAILYAMT = _P_DTRXAW.DAILYAMT;
                        _P_DTRXAW.HOURLYAMT = _P_DTRXAW.HOURLYAMT;
                        _P_DTRXAW.CV_AMT_EE = _P_DTRXAW.CV_AMT_EE;
                        _P_DTRXAW.CV_AMT_ER = _P_DTRXAW.CV_AMT_ER;
                        // The batch group comes from the page's txtBatch box, not from the grid
                        // line.
                        _P_DTRXAW.BATCH_GROUP = txtBatch.Text.Trim();
                        _P_DTRXAW.TRIAL_RUN = TRIALMODE.ToString();
                        _P_DTRXAW.SPLIT_AMT = tblAllowance.Rows[i]["SPLIT_AMT"].ToString().Trim();
                        _P_DTRXAW.Save(0);
                    }
                    else if (tblAllowance.Rows[i]["PAYCODE"].ToString().Trim() == "BASIC")
                    {
                        double monthRate = Convert.ToDouble(tblAllowance.Rows[i]["AMT_EE"]);
                        double frequency = Convert.ToDouble(tblAllowance.Rows[i]["FREQUENCY"]);

                        Dictionary<string, object> parameters = new Dictionary<string, object>();
                        parameters.Add("EMPCODE", EMPCODE.Trim());
                        parameters.Add("PERIOD", PERIOD.Trim());
                        parameters.Add("CYCLE", CYCLE.Trim());
                        parameters.Add("AMT_EE", monthRate);
                        parameters.Add("FREQUENCY", frequency);
                        parameters.Add("TRIAL_RUN", TRIALMODE);
                        // A separate DB helper is bound to the same connection and transaction so
                        // the update commits or rolls back with the adapter saves.
                        var db = new DbUtil.DbConnect();
                        db.dbConn = CONNECTIONS;
                        db.dbTrans = TRANSACTIONS;
                        db.DbSource = 1;
                        try
                        {
                            // Only the row with PAYCODE BASIC and TRANSTYPE WAGES for this period,
                            // cycle, employee and trial flag is updated. FREQUENCY and the keys
                            // are bound as parameters named with the prefix from GetParamSyntax,
                            // while AMT_EE goes into the statement text as the string
                            // DoEncryptDecrypt returns when called with false.
                            db.ExecuteNonQuery($"UPDATE P_HTRX SET  AMT_EE ={DoEncryptDecrypt(parameters["AMT_EE"].ToString(), false)},FREQUENCY={db.GetParamSyntax()}FREQUENCY WHERE " +
                                                $" PERIOD={db.GetParamSyntax()}PERIOD AND CYCLE={db.GetParamSyntax()}CYCLE AND EMPCODE={db.GetParamSyntax()}EMPCODE AND PAYCODE='BASIC' AND TRANSTYPE='WAGES' AND TRIAL_RUN={db.GetParamSyntax()}TRIAL_RUN"
                                                , true, parameters);
                        }
                        catch (Exception ex)
                        {
                            // The exception is rethrown, so a failed salary update reaches the
                            // outer catch and rolls back every change of this phase.
                            ex.Message.ToString();
                            throw;
                        }
                    }
                }

                // delete removed allowances from p_dtrxaw
                for (int i = 0; i < toDeleteAllowance.Rows.Count; i++)
                {
                    // The adapter's previous rows are cleared first so that the load for this pair
                    // starts from an empty set and DeleteCurrentRow acts on the row just loaded.
                    if (_P_DTRXAW != null && _P_DTRXAW.RowCount > 0)
                    {
                        _P_DTRXAW.ClearDataSet();
                    }

                    if (_P_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, toDeleteAllowance.Rows[i]["PAYCODE"].ToString(), Convert.ToInt32(toDeleteAllowance.Rows[i]["NO"].ToString()), TRIALMODE))
                    {
                        _P_DTRXAW.ID = _P_DTRXAW.ID;
                        _P_DTRXAW.DeleteCurrentRow();
                        _P_DTRXAW.Save(0);
                    }
                }

                // update changes in p_dtrxrd
                if (_P_DTRXRD.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // Rest-day rows are matched by PAYCODE in tblRD and take its amount, frequency
                    // and rate with no rounding in this phase.
                    _P_DTRXRD.Rewind();
                    for (int i = 0; i < _P_DTRXRD.RowCount; i++)
                    {
                        int index = -1;
                        for (int j = 0; j < tblRD.Rows.Count; j++)
                        {
                            if (tblRD.Rows[j]["PAYCODE"].ToString().Trim() == _P_DTRXRD.PAYCODE.Trim())
                            {
                                index = j;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            _P_DTRXRD.ID = _P_DTRXRD.ID;
                            _P_DTRXRD.PERIOD = _P_DTRXRD.PERIOD;
                            _P_DTRXRD.CYCLE = _P_DTRXRD.CYCLE;
                            _P_DTRXRD.EMPCODE = _P_DTRXRD.EMPCODE;
                            _P_DTRXRD.NO = _P_DTRXRD.NO;
                            _P_DTRXRD.PAYCODE = _P_DTRXRD.PAYCODE;
                            _P_DTRXRD.AMT_EE = Convert.ToDouble(tblRD.Rows[index]["AMT_EE"]);
                            _P_DTRXRD.FREQUENCY = Convert.ToDouble(tblRD.Rows[index]["FREQUENCY"]);
                            _P_DTRXRD.RATE = Convert.ToDouble(tblRD.Rows[index]["RATE"]);
                            _P_DTRXRD.FACTOR = _P_DTRXRD.FACTOR;
                            _P_DTRXRD.OT_TYPE = _P_DTRXRD.OT_TYPE;
                            _P_DTRXRD.DESCR = _P_DTRXRD.DESCR;
                            _P_DTRXRD.CATEGORY = _P_DTRXRD.CATEGORY;
                            _P_DTRXRD.COMPANY = _P_DTRXRD.COMPANY;
                            _P_DTRXRD.COSTCENTER = _P_DTRXRD.COSTCENTER;
                            _P_DTRXRD.DEPARTMENT = _P_DTRXRD.DEPARTMENT;
                            _P_DTRXRD.BATCH_GROUP = _P_DTRXRD.BATCH_GROUP;
                            _P_DTRXRD.TRIAL_RUN = TRIALMODE.ToString();
                            _P_DTRXRD.CPFREFERENCE = _P_DTRXRD.CPFREFERENCE;
                            _P_DTRXRD.FCURR_CODE = _P_DTRXRD.FCURR_CODE;
                            _P_DTRXRD.EXCHANGE_RATE = _P_DTRXRD.EXCHANGE_RATE;
                            _P_DTRXRD.Save(1);
                        }
                        _P_DTRXRD.MoveNext();
                    }
                }

                // P_DTRXSF update starts here
                if (_P_DTRXSF.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    // Shift rows follow the same pattern against tblShift and, like rest days, are
                    // saved unrounded in this phase.
                    _P_DTRXSF.Rewind();
                    for (int i = 0; i < _P_DTRXSF.RowCount; i++)
                    {
                        int index = -1;
                        for (int j = 0; j < tblShift.Rows.Count; j++)
                        {
                            if (tblShift.Rows[j]["PAYCODE"].ToString().Trim() == _P_DTRXSF.PAYCODE.Trim())
                            {
                                index = j;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            _P_DTRXSF.ID = _P_DTRXSF.ID;
                            _P_DTRXSF.PERIOD = _P_DTRXSF.PERIOD;
                            _P_DTRXSF.CYCLE = _P_DTRXSF.CYCLE;
                            _P_DTRXSF.EMPCODE = _P_DTRXSF.EMPCODE;
                            _P_DTRXSF.NO = _P_DTRXSF.NO;
                            _P_DTRXSF.PAYCODE = _P_DTRXSF.PAYCODE;
                            _P_DTRXSF.AMT_EE = Convert.ToDouble(tblShift.Rows[index]["AMT_EE"]);
                            _P_DTRXSF.FREQUENCY = Convert.ToDouble(tblShift.Rows[index]["FREQUENCY"]);
                            _P_DTRXSF.RATE = Convert.ToDouble(tblShift.Rows[index]["RATE"]);
                            _P_DTRXSF.FACTOR = _P_DTRXSF.FACTOR;
                            _P_DTRXSF.OT_TYPE = _P_DTRXSF.OT_TYPE;
                            _P_DTRXSF.DESCR = _P_DTRXSF.DESCR;
                            _P_DTRXSF.CATEGORY = _P_DTRXSF.CATEGORY;
                            _P_DTRXSF.COMPANY = _P_DTRXSF.COMPANY;
                            _P_DTRXSF.COSTCENTER = _P_DTRXSF.COSTCENTER;
                            _P_DTRXSF.DEPARTMENT = _P_DTRXSF.DEPARTMENT;
                            _P_DTRXSF.SCURR_CODE = _P_DTRXSF.SCURR_CODE;
                            _P_DTRXSF.AMT_ER = _P_DTRXSF.AMT_ER;
                            _P_DTRXSF.FCURR_CODE = _P_DTRXSF.FCURR_CODE;
                            _P_DTRXSF.EXCHANGE_RATE = _P_DTRXSF.EXCHANGE_RATE;
                            _P_DTRXSF.BATCH_GROUP = _P_DTRXSF.BATCH_GROUP;
                            _P_DTRXSF.ID = _P_DTRXSF.ID;
                            _P_DTRXSF.TRIAL_RUN = TRIALMODE.ToString();
                            _P_DTRXSF.CPFREFERENCE = _P_DTRXSF.CPFREFERENCE;
                            _P_DTRXSF.Save(1);
                        }
                        _P_DTRXSF.MoveNext();
                    }
                }
                // The commit is reached only when every step above succeeded, so the grid edits
                // are saved all together or not at all.
                TRANSACTIONS.Commit();
            }
            catch (Exception ex1)
            {
                // Any failure in the first phase rolls back, ends the connection and shows the
                // message with newlines removed, then returns; no recalculation, refresh or second
                // phase takes place.
                ex1.Message.ToString();
                TRANSACTIONS.Rollback();
                EndConnection();
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex1.Message.ToString().Replace("\n", ""), false);
                return;
            }
            // The write connection is ended before the country recalculation, so it is not open
            // when those methods are called from here.
            EndConnection();

            // _sCountry picks the recalculation, SINGAPORE or INDONESIA; any other value runs
            // none, and the rest of the handler still reloads and rewrites the rows.
            if (_sCountry == "SINGAPORE")
            {
                SingaporePayrollRecalculate();
            }
            if (_sCountry == "INDONESIA")
            {
                IndonesiaPayrollRecalculate();
            }

            // \\DON'T DELETE!!! //
            Session.Add("tblAllowance", tblAllowance.Copy());
            // Copies go back into session because the original tables are cleared and rebuilt in
            // the second phase; Session.Add replaces an existing entry of the same name.
            Session.Add("tblRD", tblRD.Copy());     // Rest Day
            Session.Add("tblShift", tblShift.Copy());     // Shift
            // The display refresh runs only when the change-fund flag is not "T"; the condition
            // reduces to that test on the trimmed value, with null and empty counted as not "T".
            if (string.IsNullOrEmpty(permission) || (!string.IsNullOrEmpty(permission) && permission.Trim() != "T"))
            {
                // When dtResults has at least one row, its first row supplies the nine totals,
                // each converted to double; a missing or DBNull column throws here, outside any
                // try block.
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
                        dtResults_OT, dtResults_NPLABSENT, dtResults_Shift, dtResults_Restday, dtResults_Allowance);
                }
                else
                {
                    // With no results the totals show as zero and copies of the session grids, as
                    // saved in the first phase, are shown in place of result tables.
                    RefreshDisplay(
                         0d, 0d, 0d, 0d, 0d, 0d
                       , 0d, 0d, 0d
                       , tblNPL.Copy(), tblOT.Copy(), tblShift.Copy(), tblRD.Copy(), tblAllowance.Copy());
                }
            }
            // RefreshRecalc is called on both paths, with the allowance snapshot taken before the
            // edits were written.
            RefreshRecalc(dtResults_Allowance, tblAT);

            //Update Temporary Tbale for time Triger Process.
            NewConnection(true);

            // A new connection was opened just above; the optional step and the whole second phase
            // run on it, and its transaction is committed after the rows are written back again.
            if (System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null
                && System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1")
            {
                // The adapter's DB handle, closed after the first lookups, is reopened and rebound
                // only when the setting is on.
                RunObj.OpenDB();

                RunObj.DB.dbConn = CONNECTIONS;
                RunObj.DB.dbTrans = TRANSACTIONS;
                RunObj.DB.TRANSACTIONS = TRANSACTIONS;

                RunObj.SetDataToP_Htrx(EMPCODE, PERIOD, true);
            }
            // End!

            // Reset the command to load the specified recordset.
            _P_DTRXAS = new Lorrerex.PayrollCore.DataAccess._P_DTRXAS(CONNECTIONS, TRANSACTIONS);
            // New adapters replace those of the first phase, which were bound to the connection
            // ended above.
            _P_DTRXND = new Lorrerex.PayrollCore.DataAccess._P_DTRXND(CONNECTIONS, TRANSACTIONS);
            _P_DTRXNH = new Lorrerex.PayrollCore.DataAccess._P_DTRXNH(CONNECTIONS, TRANSACTIONS);
            _P_DTRXOT = new Lorrerex.PayrollCore.DataAccess._P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _P_DTRXRD = new Lorrerex.PayrollCore.DataAccess._P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            _P_DTRXSF = new Lorrerex.PayrollCore.DataAccess._P_DTRXSF(CONNECTIONS, TRANSACTIONS);
            _P_HTRX = new Lorrerex.PayrollCore.DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);

            // The grids are rebuilt from the rows as stored after the first phase and the
            // recalculation.
            tblND = new System.Data.DataTable();
            // The reload reads the rows as left by the first phase and the recalculation; these
            // copies replace the earlier snapshots, whose only remaining use, RefreshRecalc, has
            // already run.
            if (_P_DTRXND.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                tblND = _P_DTRXND.GetDataSet.Tables[0].Copy();
                _P_DTRXND.ClearDataSet();
            }
            tblNH = new System.Data.DataTable();
            if (_P_DTRXNH.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                tblNH = _P_DTRXNH.GetDataSet.Tables[0].Copy();
                _P_DTRXNH.ClearDataSet();
            }
            tblAS = new System.Data.DataTable();
            if (_P_DTRXAS.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                tblAS = _P_DTRXAS.GetDataSet.Tables[0].Copy();
                _P_DTRXAS.ClearDataSet();
            }
            tblOTd = new System.Data.DataTable();
            if (_P_DTRXOT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                tblOTd = _P_DTRXOT.GetDataSet.Tables[0].Copy();
                _P_DTRXOT.ClearDataSet();
            }
            tblAT = new System.Data.DataTable();
            if (_P_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                tblAT = _P_DTRXAW.GetDataSet.Tables[0].Copy();
                _P_DTRXAW.ClearDataSet();
            }
            tblhSAL = new System.Data.DataTable();
            // If no BASIC salary row is stored, tblhSAL stays empty and no BASIC line is added to
            // the allowance grid.
            if (_P_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE.Trim(), "BASIC", TRIALMODE))
            {
                tblhSAL = _P_HTRX.GetDataSet.Tables[0].Copy();
                _P_HTRX.ClearDataSet();
            }
            tblRDd = new System.Data.DataTable();
            if (_P_DTRXRD.LoadByKey(PERIOD, CYCLE, EMPCODE.Trim(), TRIALMODE))
            {
                tblRDd = _P_DTRXRD.GetDataSet.Tables[0].Copy();
                _P_DTRXRD.ClearDataSet();
            }
            tblSHD = new System.Data.DataTable();
            if (_P_DTRXSF.LoadByKey(PERIOD, CYCLE, EMPCODE.Trim(), TRIALMODE))
            {
                tblSHD = _P_DTRXSF.GetDataSet.Tables[0].Copy();
                _P_DTRXSF.ClearDataSet();
            }

            // Everything up to the second commit belongs to the second transaction; a failure
            // anywhere in it rolls back without a message.
            try
            {
                // tblNPL is emptied in place, keeping its columns, and refilled from the three
                // stored no-pay kinds in the order daily, hourly, absence, each tagged with the
                // TABLETYPE the matching loops below look for.
                tblNPL.Clear();

                for (int i = 0; i < tblND.Rows.Count; i++)
                {
                    dr = tblNPL.NewRow();
                    dr["ID"] = tblND.Rows[i]["ID"].ToString().Trim();
                    dr["PAYCODE"] = tblND.Rows[i]["PAYCODE"].ToString().Trim();
                    dr["FREQUENCY"] = tblND.Rows[i]["FREQUENCY"].ToString().Trim();
                    if (decPlaces == "6")
                    {
                        // In six-place mode RATE becomes a string with six decimals and group
                        // separators, for example 1234.5 as "1,234.500000" under comma grouping,
                        // and AMT_EE takes the two-step rounding.
                        dr["RATE"] = string.Format("{0:n6}", Convert.ToDouble(tblND.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = (Math.Round(Math.Round(Convert.ToDouble(tblND.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven)).ToString();
                    }
                    else
                    {
                        // Otherwise RATE has two decimals, so 12.3456 shows as "12.35"; the
                        // write-back below parses that string, so the stored RATE becomes 12.35.
                        dr["RATE"] = string.Format("{0:n2}", Convert.ToDouble(tblND.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = (Math.Round(Convert.ToDouble(tblND.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven)).ToString();
                    }
                    dr["TABLETYPE"] = "NPLDAILY";
                    tblNPL.Rows.Add(dr);
                }

                for (int i = 0; i < tblNH.Rows.Count; i++)
                {
                    dr = tblNPL.NewRow();
                    dr["ID"] = tblNH.Rows[i]["ID"].ToString().Trim();
                    dr["PAYCODE"] = tblNH.Rows[i]["PAYCODE"].ToString().Trim();
                    dr["FREQUENCY"] = tblNH.Rows[i]["FREQUENCY"].ToString().Trim();
                    if (decPlaces == "6")
                    {
                        dr["RATE"] = string.Format("{0:n6}", Convert.ToDouble(tblNH.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = (Math.Round(Math.Round(Convert.ToDouble(tblNH.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven)).ToString();
                    }
                    else
                    {
                        dr["RATE"] = string.Format("{0:n2}", Convert.ToDouble(tblNH.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = (Math.Round(Convert.ToDouble(tblNH.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven)).ToString();
                    }
                    dr["TABLETYPE"] = "NPLHOUR";
                    tblNPL.Rows.Add(dr);
                }

                for (int i = 0; i < tblAS.Rows.Count; i++)
                {
                    dr = tblNPL.NewRow();
                    dr["ID"] = tblAS.Rows[i]["ID"].ToString().Trim();
                    dr["PAYCODE"] = tblAS.Rows[i]["PAYCODE"].ToString().Trim();
                    dr["FREQUENCY"] = tblAS.Rows[i]["FREQUENCY"].ToString().Trim();
                    if (decPlaces == "6")
                    {
                        dr["RATE"] = string.Format("{0:n6}", Convert.ToDouble(tblAS.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = (Math.Round(Math.Round(Convert.ToDouble(tblAS.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven)).ToString();
                    }
                    else
                    {
                        dr["RATE"] = string.Format("{0:n2}", Convert.ToDouble(tblAS.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = (Math.Round(Convert.ToDouble(tblAS.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven)).ToString();
                    }
                    dr["TABLETYPE"] = "ABSENT";
                    tblNPL.Rows.Add(dr);
                }

                // Overtime lines are rebuilt with the decPlacesOT setting and carry no TABLETYPE,
                // since tblOT is searched by PAYCODE only.
                tblOT.Clear();

                for (int i = 0; i < tblOTd.Rows.Count; i++)
                {
                    dr = tblOT.NewRow();
                    dr["ID"] = tblOTd.Rows[i]["ID"].ToString().Trim();
                    dr["PAYCODE"] = tblOTd.Rows[i]["PAYCODE"].ToString().Trim();
                    dr["FREQUENCY"] = tblOTd.Rows[i]["FREQUENCY"].ToString().Trim();
                    if (decPlacesOT == "6")
                    {
                        dr["RATE"] = string.Format("{0:n6}", Convert.ToDouble(tblOTd.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = (Math.Round(Math.Round(Convert.ToDouble(tblOTd.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven)).ToString();
                    }
                    else
                    {
                        dr["RATE"] = string.Format("{0:n2}", Convert.ToDouble(tblOTd.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = (Math.Round(Convert.ToDouble(tblOTd.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven)).ToString();
                    }
                    tblOT.Rows.Add(dr);
                }

                // The allowance grid is cleared and rebuilt: first the BASIC salary line when one
                // applies, then one line per stored allowance row.
                tblAllowance.Clear();

                // A BASIC line is added only when CYCLE is neither "S" nor "B" and a BASIC salary
                // row was found; its amount and frequency come from that row, and the remaining
                // cells get fixed values or empty strings.
                if (CYCLE != "S" && CYCLE != "B" && tblhSAL != null && tblhSAL.Rows.Count > 0)
                {
                    dr = tblAllowance.NewRow();
                    dr["ID"] = "-100000";
                    dr["PAYCODE"] = "BASIC";
                    dr["DESC"] = "BASIC SALARY";
                    dr["IS_FUND"] = "O";
                    dr["FCURR_CODE"] = "";
                    dr["EXCHANGE_RATE"] = "";
                    dr["FREQUENCY"] = tblhSAL.Rows[0]["FREQUENCY"].ToString();
                    dr["RATE"] = "";
                    dr["AMT_EE"] = tblhSAL.Rows[0]["AMT_EE"].ToString();
                    dr["FAMOUNT_EE"] = "";
                    dr["SPLIT_AMT"] = "F";
                    dr["ROWSTATE"] = "NORMAL";
                    dr["NO"] = "0";
                    dr["OT_TYPE"] = "";
                    tblAllowance.Rows.Add(dr);
                }

                var parameters = new Dictionary<string, object>();
                var db = new DbUtil.DbConnect();
                db.dbConn = CONNECTIONS;
                db.dbTrans = TRANSACTIONS;
                db.DbSource = 1;
                // YEAR is the first four characters of PERIOD, so PERIOD must be at least four
                // characters long or Substring throws inside the try block. PAYCODE starts as a
                // single space and is replaced for each allowance before the lookup.
                parameters.Add("YEAR", PERIOD.Substring(0, 4));
                parameters.Add("PAYCODE", " ");
                string strQuery = "";

                for (int i = 0; i < tblAT.Rows.Count; i++)
                {
                    dr = tblAllowance.NewRow();       // create new row in rate allowance table

                    dr["ID"] = tblAT.Rows[i]["ID"].ToString().Trim();     // assign "id" into allowance table
                    dr["PAYCODE"] = tblAT.Rows[i]["PAYCODE"].ToString().Trim();      // assign "code" into allowance table
                    parameters["PAYCODE"] = tblAT.Rows[i]["PAYCODE"].ToString().Trim();    // assign "code" into sql parameter
                    // The description lookup runs for every line, even when the stored DESCR is
                    // used; the scalar comes back through strQuery by reference.
                    db.ExecuteScalar("SELECT [DESC] FROM ALLOWNCE WHERE PAYCODE=" + db.GetParamSyntax() + "PAYCODE AND [YEAR]=" + db.GetParamSyntax() + "YEAR", true, ref strQuery, parameters);    // select allowance description
                    // A non-blank stored DESCR wins; a blank one falls back to the description
                    // found for this pay code and year.
                    if (tblAT.Rows[i]["DESCR"] != null && tblAT.Rows[i]["DESCR"].ToString().Trim() != "")
                    {
                        dr["DESC"] = tblAT.Rows[i]["DESCR"].ToString().Trim();      // assign "description" into allowance table
                    }
                    else
                    {
                        dr["DESC"] = strQuery;      // assign "description" into allowance table
                    }
                    dr["IS_FUND"] = tblAT.Rows[i]["IS_FUND"].ToString().Trim();     // assign "is_fund" into allowance table
                    dr["FCURR_CODE"] = tblAT.Rows[i]["FCURR_CODE"].ToString().Trim();
                    // EXCHANGE_RATE is reformatted with six decimals, while the other numeric
                    // cells keep the stored values' default string form.
                    dr["EXCHANGE_RATE"] = string.Format("{0:n6}", Convert.ToDouble(tblAT.Rows[i]["EXCHANGE_RATE"].ToString().Trim()));
                    dr["FREQUENCY"] = tblAT.Rows[i]["FREQUENCY"].ToString().Trim();
                    dr["RATE"] = tblAT.Rows[i]["RATE"].ToString().Trim();
                    dr["AMT_EE"] = tblAT.Rows[i]["AMT_EE"].ToString().Trim();
                    dr["FAMOUNT_EE"] = tblAT.Rows[i]["FAMOUNT_EE"].ToString().Trim();
                    dr["ROWSTATE"] = "NORMAL";
                    dr["SPLIT_AMT"] = tblAT.Rows[i]["SPLIT_AMT"].ToString().Trim();
                    dr["NO"] = tblAT.Rows[i]["NO"].ToString().Trim();
                    dr["OT_TYPE"] = tblAT.Rows[i]["OT_TYPE"].ToString().Trim();

                    // Lines are added in stored order after the BASIC line, so the BASIC line,
                    // when present, comes first.
                    tblAllowance.Rows.Add(dr);     // add back into allowance table

                }

                tblRD.Clear();
                for (int i = 0; i < tblRDd.Rows.Count; i++)
                {
                    dr = tblRD.NewRow();
                    dr["ID"] = tblRDd.Rows[i]["ID"].ToString().Trim();
                    dr["PAYCODE"] = tblRDd.Rows[i]["PAYCODE"].ToString().Trim();
                    dr["FREQUENCY"] = tblRDd.Rows[i]["FREQUENCY"].ToString().Trim();
                    // Rest-day lines use the six-place display only when decPlaces is "6" and
                    // Customize_Company is not "TPL"; every other case gets two places.
                    if (decPlaces == "6" && EPayrollSession.Customize_Company != "TPL")
                    {
                        dr["RATE"] = string.Format("{0:n6}", Convert.ToDouble(tblRDd.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = (Math.Round(Math.Round(Convert.ToDouble(tblRDd.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven)).ToString();
                    }
                    else
                    {
                        dr["RATE"] = string.Format("{0:n2}", Convert.ToDouble(tblRDd.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = (Math.Round(Convert.ToDouble(tblRDd.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven)).ToString();
                    }
                    tblRD.Rows.Add(dr);
                }

                tblShift.Clear();
                for (int i = 0; i < tblSHD.Rows.Count; i++)
                {
                    dr = tblShift.NewRow();
                    dr["ID"] = tblSHD.Rows[i]["ID"].ToString().Trim();
                    dr["PAYCODE"] = tblSHD.Rows[i]["PAYCODE"].ToString().Trim();
                    dr["FREQUENCY"] = tblSHD.Rows[i]["FREQUENCY"].ToString().Trim();
                    if (decPlaces == "6")
                    {
                        dr["RATE"] = string.Format("{0:n6}", Convert.ToDouble(tblSHD.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = (Math.Round(Math.Round(Convert.ToDouble(tblSHD.Rows[i]["AMT_EE"].ToString().Trim()), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven)).ToString();
                    }
                    else
                    {
                        dr["RATE"] = string.Format("{0:n2}", Convert.ToDouble(tblSHD.Rows[i]["RATE"].ToString().Trim()));
                        dr["AMT_EE"] = (Math.Round(Convert.ToDouble(tblSHD.Rows[i]["AMT_EE"].ToString().Trim()), 2, MidpointRounding.ToEven)).ToString();
                    }
                    tblShift.Rows.Add(dr);
                }

                // The rebuilt grids are written back through the same matching loops as in the
                // first phase. Because the grid values now come from the stored rows themselves,
                // the effect is that AMT_EE and RATE are stored again after being rounded and
                // reparsed from the display strings.
                if (_P_DTRXND.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXND.Rewind();
                    for (int i = 0; i < _P_DTRXND.RowCount; i++)
                    {
                        int index = -1;
                        for (int j = 0; j < tblNPL.Rows.Count; j++)
                        {
                            if (tblNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLDAILY"
                                && tblNPL.Rows[j]["PAYCODE"].ToString().Trim() == _P_DTRXND.PAYCODE.Trim())
                            {
                                index = j;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            _P_DTRXND.ID = _P_DTRXND.ID;
                            _P_DTRXND.PERIOD = _P_DTRXND.PERIOD;
                            _P_DTRXND.CYCLE = _P_DTRXND.CYCLE;
                            _P_DTRXND.EMPCODE = _P_DTRXND.EMPCODE;
                            _P_DTRXND.PAYCODE = _P_DTRXND.PAYCODE;
                            if (decPlaces == "6")
                            {
                                _P_DTRXND.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[index]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                _P_DTRXND.AMT_EE = Math.Round(Convert.ToDouble(tblNPL.Rows[index]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }
                            _P_DTRXND.FREQUENCY = Convert.ToDouble(tblNPL.Rows[index]["FREQUENCY"]);
                            _P_DTRXND.RATE = Convert.ToDouble(tblNPL.Rows[index]["RATE"]);
                            _P_DTRXND.BATCH_GROUP = _P_DTRXND.BATCH_GROUP;
                            _P_DTRXND.TRIAL_RUN = TRIALMODE.ToString();
                            _P_DTRXND.CPFREFERENCE = _P_DTRXND.CPFREFERENCE;
                            _P_DTRXND.Save(1);
                        }
                        _P_DTRXND.MoveNext();
                    }
                }

                // Hourly rows again match the NPLHOUR lines of the rebuilt tblNPL.
                if (_P_DTRXNH.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXNH.Rewind();
                    for (int i = 0; i < _P_DTRXNH.RowCount; i++)
                    {
                        int index = -1;
                        for (int j = 0; j < tblNPL.Rows.Count; j++)
                        {
                            if (tblNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "NPLHOUR"
                                && tblNPL.Rows[j]["PAYCODE"].ToString().Trim() == _P_DTRXNH.PAYCODE.Trim())
                            {
                                index = j;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            _P_DTRXNH.ID = _P_DTRXNH.ID;
                            _P_DTRXNH.PERIOD = _P_DTRXNH.PERIOD;
                            _P_DTRXNH.CYCLE = _P_DTRXNH.CYCLE;
                            _P_DTRXNH.EMPCODE = _P_DTRXNH.EMPCODE;
                            _P_DTRXNH.PAYCODE = _P_DTRXNH.PAYCODE;
                            if (decPlaces == "6")
                            {
                                _P_DTRXNH.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[index]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                _P_DTRXNH.AMT_EE = Math.Round(Convert.ToDouble(tblNPL.Rows[index]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }
                            _P_DTRXNH.FREQUENCY = Convert.ToDouble(tblNPL.Rows[index]["FREQUENCY"]);
                            _P_DTRXNH.RATE = Convert.ToDouble(tblNPL.Rows[index]["RATE"]);
                            _P_DTRXNH.BATCH_GROUP = _P_DTRXNH.BATCH_GROUP;
                            _P_DTRXNH.TRIAL_RUN = TRIALMODE.ToString();
                            _P_DTRXNH.CPFREFERENCE = _P_DTRXNH.CPFREFERENCE;
                            _P_DTRXNH.Save(1);
                        }
                        _P_DTRXNH.MoveNext();
                    }
                }

                // update changes in p_dtrxas
                if (_P_DTRXAS.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXAS.Rewind();
                    for (int i = 0; i < _P_DTRXAS.RowCount; i++)
                    {
                        int index = -1;
                        for (int j = 0; j < tblNPL.Rows.Count; j++)
                        {
                            if (tblNPL.Rows[j]["TABLETYPE"].ToString().Trim() == "ABSENT"
                                && tblNPL.Rows[j]["PAYCODE"].ToString().Trim() == _P_DTRXAS.PAYCODE.Trim())
                            {
                                index = j;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            _P_DTRXAS.ID = _P_DTRXAS.ID;
                            _P_DTRXAS.PERIOD = _P_DTRXAS.PERIOD;
                            _P_DTRXAS.CYCLE = _P_DTRXAS.CYCLE;
                            _P_DTRXAS.EMPCODE = _P_DTRXAS.EMPCODE;
                            _P_DTRXAS.PAYCODE = _P_DTRXAS.PAYCODE;
                            if (decPlaces == "6")
                            {
                                _P_DTRXAS.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblNPL.Rows[index]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                _P_DTRXAS.AMT_EE = Math.Round(Convert.ToDouble(tblNPL.Rows[index]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }
                            _P_DTRXAS.FREQUENCY = Convert.ToDouble(tblNPL.Rows[index]["FREQUENCY"]);
                            _P_DTRXAS.RATE = Convert.ToDouble(tblNPL.Rows[index]["RATE"]);
                            _P_DTRXAS.BATCH_GROUP = _P_DTRXAS.BATCH_GROUP;
                            _P_DTRXAS.TRIAL_RUN = TRIALMODE.ToString();
                            _P_DTRXAS.CPFREFERENCE = _P_DTRXAS.CPFREFERENCE;
                            _P_DTRXAS.Save(1);
                        }
                        _P_DTRXAS.MoveNext();
                    }
                }

                // Overtime write-back, choosing the rounding by decPlacesOT as before.
                if (_P_DTRXOT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXOT.Rewind();
                    for (int i = 0; i < _P_DTRXOT.RowCount; i++)
                    {
                        int index = -1;
                        for (int j = 0; j < tblOT.Rows.Count; j++)
                        {
                            if (tblOT.Rows[j]["PAYCODE"].ToString().Trim() == _P_DTRXOT.PAYCODE.Trim())
                            {
                                index = j;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            _P_DTRXOT.ID = _P_DTRXOT.ID;
                            _P_DTRXOT.PERIOD = _P_DTRXOT.PERIOD;
                            _P_DTRXOT.CYCLE = _P_DTRXOT.CYCLE;
                            _P_DTRXOT.EMPCODE = _P_DTRXOT.EMPCODE;
                            _P_DTRXOT.NO = _P_DTRXOT.NO;
                            _P_DTRXOT.PAYCODE = _P_DTRXOT.PAYCODE;
                            if (decPlacesOT == "6")
                            {
                                _P_DTRXOT.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblOT.Rows[index]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                _P_DTRXOT.AMT_EE = Math.Round(Convert.ToDouble(tblOT.Rows[index]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }
                            _P_DTRXOT.FREQUENCY = Convert.ToDouble(tblOT.Rows[index]["FREQUENCY"]);
                            _P_DTRXOT.RATE = Convert.ToDouble(tblOT.Rows[index]["RATE"]);
                            _P_DTRXOT.FACTOR = _P_DTRXOT.FACTOR;
                            _P_DTRXOT.OT_TYPE = _P_DTRXOT.OT_TYPE;
                            _P_DTRXOT.DESCR = _P_DTRXOT.DESCR;
                            _P_DTRXOT.BATCH_GROUP = _P_DTRXOT.BATCH_GROUP;
                            _P_DTRXOT.TRIAL_RUN = TRIALMODE.ToString();
                            _P_DTRXOT.CPFREFERENCE = _P_DTRXOT.CPFREFERENCE;
                            _P_DTRXOT.Save(1);
                        }
                        _P_DTRXOT.MoveNext();
                    }
                }
                // done update P_DTRXOT

                db = new DbUtil.DbConnect();
                // A fresh DB helper on the second connection and transaction runs the delete
                // below.
                db.dbConn = CONNECTIONS;
                db.dbTrans = TRANSACTIONS;
                db.DbSource = 1;

                var paramHTRX = new Dictionary<string, object>();
                paramHTRX.Add("PERIOD", this.PERIOD);
                paramHTRX.Add("CYCLE", this.CYCLE);
                paramHTRX.Add("EMPCODE", this.EMPCODE);
                paramHTRX.Add("TRIAL_RUN", TRIALMODE);
                // All P_HTRX rows of TRANSTYPE ALLOW for this period, cycle, employee and trial
                // flag are deleted, with every key bound as a parameter.
                db.ExecuteNonQuery($"DELETE FROM P_HTRX WHERE " +
                                    $" PERIOD={db.GetParamSyntax()}PERIOD AND CYCLE={db.GetParamSyntax()}CYCLE AND EMPCODE={db.GetParamSyntax()}EMPCODE AND TRANSTYPE='ALLOW' AND TRIAL_RUN={db.GetParamSyntax()}TRIAL_RUN;"
                                    , true, paramHTRX);

                // The rebuilt allowance grid is written back: non-BASIC lines are added as new
                // allowance rows and the BASIC line updates the salary row. Unlike the first-phase
                // loop, this one turns blank AMT_EE, EXCHANGE_RATE, FAMOUNT_EE, FREQUENCY and RATE
                // into 0.0, because rebuilt lines can hold empty strings; NO is still parsed
                // directly.
                for (int i = 0; i < tblAllowance.Rows.Count; i++)
                {
                    if (tblAllowance.Rows[i]["PAYCODE"].ToString().Trim() != "BASIC")
                    {
                        _P_DTRXAW.AddNew();
                        _P_DTRXAW.PERIOD = PERIOD;
                        _P_DTRXAW.CYCLE = CYCLE;
                        _P_DTRXAW.EMPCODE = EMPCODE;
                        _P_DTRXAW.NO = Convert.ToInt32((tblAllowance.Rows[i]["NO"]));
                        _P_DTRXAW.PAYCODE = tblAllowance.Rows[i]["PAYCODE"].ToString().Trim();
                        _P_DTRXAW.SCURR_CODE = _P_DTRXAW.SCURR_CODE;
                        // A DBNull cell gives an empty string from ToString, so it also takes the
                        // 0.0 branch, while a value such as "12.50" parses to 12.5.
                        if (tblAllowance.Rows[i]["AMT_EE"] != null && tblAllowance.Rows[i]["AMT_EE"].ToString().Trim() != "")
                        {
                            _P_DTRXAW.AMT_EE = Convert.ToDouble(tblAllowance.Rows[i]["AMT_EE"]);
                        }
                        else
                        {
                            _P_DTRXAW.AMT_EE = 0.0;
                        }
                        _P_DTRXAW.AMT_ER = _P_DTRXAW.AMT_ER;
                        _P_DTRXAW.DEPARTMENT = DEPARTMENT_CODE;
                        _P_DTRXAW.COSTCENTER = COST_CENTER_CODE;
                        _P_DTRXAW.CATEGORY = CATEGORY_CODE;
                        _P_DTRXAW.COMPANY = COMPANY_CODE;
                        _P_DTRXAW.CPFREFERENCE = !string.IsNullOrEmpty(EMPLOYER_CPF_REF) ? EMPLOYER_CPF_REF : _P_DTRXAW.CPFREFERENCE;
                        _P_DTRXAW.CPFTYPE = _P_DTRXAW.CPFTYPE;
                        _P_DTRXAW.FCURR_CODE = tblAllowance.Rows[i]["FCURR_CODE"].ToString().Trim();
                        if (tblAllowance.Rows[i]["EXCHANGE_RATE"] != null && tblAllowance.Rows[i]["EXCHANGE_RATE"].ToString().Trim() != "")
                        {
                            _P_DTRXAW.EXCHANGE_RATE = Convert.ToDouble(tblAllowance.Rows[i]["EXCHANGE_RATE"]);
                        }
                        else
                        {
                            _P_DTRXAW.EXCHANGE_RATE = 0.0;
                        }
                        if (tblAllowance.Rows[i]["FAMOUNT_EE"] != null && tblAllowance.Rows[i]["FAMOUNT_EE"].ToString().Trim() != "")
                        {
                            _P_DTRXAW.FAMOUNT_EE = Convert.ToDouble(tblAllowance.Rows[i]["FAMOUNT_EE"]);
                        }
                        else
                        {
                            _P_DTRXAW.FAMOUNT_EE = 0.0;
                        }
                        _P_DTRXAW.FAMOUNT_ER = _P_DTRXAW.FAMOUNT_ER;
                        if (tblAllowance.Rows[i]["FREQUENCY"] != null && tblAllowance.Rows[i]["FREQUENCY"].ToString().Trim() != "")
                        {
                            _P_DTRXAW.FREQUENCY = Convert.ToDouble(tblAllowance.Rows[i]["FREQUENCY"]);
                        }
                        else
                        {
                            _P_DTRXAW.FREQUENCY = 0.0;
                        }
                        if (tblAllowance.Rows[i]["RATE"] != null && tblAllowance.Rows[i]["RATE"].ToString().Trim() != "")
                        {
                            _P_DTRXAW.RATE = Convert.ToDouble(tblAllowance.Rows[i]["RATE"]);
                        }
                        else
                        {
                            _P_DTRXAW.RATE = 0.0;
                        }
                        _P_DTRXAW.FACTOR = _P_DTRXAW.FACTOR;
                        // OT_TYPE falls back to an empty string; a DBNull cell already gives one
                        // through ToString.
                        _P_DTRXAW.OT_TYPE = (tblAllowance.Rows[i]["OT_TYPE"] != null) ? tblAllowance.Rows[i]["OT_TYPE"].ToString().Trim() : "";
                        _P_DTRXAW.DESCR = tblAllowance.Rows[i]["DESC"].ToString().Trim();
                        _P_DTRXAW.DAY = _P_DTRXAW.DAY;
                        _P_DTRXAW.HOUR = _P_DTRXAW.HOUR;
                        _P_DTRXAW.HOURLYRATE = _P_DTRXAW.HOURLYRATE;
                        _P_DTRXAW.DAILYRATE = _P_DTRXAW.DAILYRATE;
                        _P_DTRXAW.DAILYAMT = _P_DTRXAW.DAILYAMT;
                        _P_DTRXAW.HOURLYAMT = _P_DTRXAW.HOURLYAMT;
                        _P_DTRXAW.CV_AMT_EE = _P_DTRXAW.CV_AMT_EE;
                        _P_DTRXAW.SPLIT_AMT = tblAllowance.Rows[i]["SPLIT_AMT"].ToString().Trim();
                        _P_DTRXAW.CV_AMT_ER = _P_DTRXAW.CV_AMT_ER;
                        _P_DTRXAW.BATCH_GROUP = txtBatch.Text.Trim();
                        _P_DTRXAW.TRIAL_RUN = TRIALMODE.ToString();
                        _P_DTRXAW.Save(0);
                    }
                    else if (tblAllowance.Rows[i]["PAYCODE"].ToString().Trim() == "BASIC")
                    {
                        // The BASIC line built above carries the salary row's AMT_EE and FREQUENCY
                        // as strings, which are parsed here and written back to the same salary
                        // row.
                        double monthRate = Convert.ToDouble(tblAllowance.Rows[i]["AMT_EE"]);
                        double frequency = Convert.ToDouble(tblAllowance.Rows[i]["FREQUENCY"]);

                        Dictionary<string, object> basicParameters = new Dictionary<string, object>();
                        basicParameters.Add("EMPCODE", EMPCODE.Trim());
                        basicParameters.Add("PERIOD", PERIOD.Trim());
                        basicParameters.Add("CYCLE", CYCLE.Trim());
                        basicParameters.Add("AMT_EE", monthRate);
                        basicParameters.Add("FREQUENCY", frequency);
                        basicParameters.Add("TRIAL_RUN", TRIALMODE);
                        db = new DbUtil.DbConnect();
                        db.dbConn = CONNECTIONS;
                        db.dbTrans = TRANSACTIONS;
                        db.DbSource = 1;
                        try
                        {
                            db.ExecuteNonQuery($"UPDATE P_HTRX SET  AMT_EE ={DoEncryptDecrypt(basicParameters["AMT_EE"].ToString(), false)},FREQUENCY={db.GetParamSyntax()}FREQUENCY WHERE " +
                                                $" PERIOD={db.GetParamSyntax()}PERIOD AND CYCLE={db.GetParamSyntax()}CYCLE AND EMPCODE={db.GetParamSyntax()}EMPCODE AND PAYCODE='BASIC' AND TRANSTYPE='WAGES' AND TRIAL_RUN={db.GetParamSyntax()}TRIAL_RUN;"
                                                , true, basicParameters);
                        }
                        catch (Exception ex)
                        {
                            // Here the exception is swallowed, so a failed salary update lets the
                            // rest of the second phase continue and commit.
                            ex.Message.ToString();
                        }
                    }
                }

                // The shift adapter's previous rows are cleared before reloading so the loop sees
                // only the freshly loaded ones.
                if (_P_DTRXSF != null && _P_DTRXSF.RowCount > 0)
                {
                    _P_DTRXSF.ClearDataSet();
                }

                if (_P_DTRXSF.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXSF.Rewind();
                    for (int i = 0; i < _P_DTRXSF.RowCount; i++)
                    {
                        int index = -1;
                        for (int j = 0; j < tblShift.Rows.Count; j++)
                        {
                            if (tblShift.Rows[j]["PAYCODE"].ToString().Trim() == _P_DTRXSF.PAYCODE.Trim())
                            {
                                index = j;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            _P_DTRXSF.ID = _P_DTRXSF.ID;
                            _P_DTRXSF.PERIOD = _P_DTRXSF.PERIOD;
                            _P_DTRXSF.CYCLE = _P_DTRXSF.CYCLE;
                            _P_DTRXSF.EMPCODE = _P_DTRXSF.EMPCODE;
                            _P_DTRXSF.NO = _P_DTRXSF.NO;
                            _P_DTRXSF.PAYCODE = _P_DTRXSF.PAYCODE;
                            // Unlike the first phase, shift amounts are rounded here with the
                            // decPlaces scheme.
                            if (decPlaces == "6")
                            {
                                _P_DTRXSF.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblShift.Rows[index]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                _P_DTRXSF.AMT_EE = Math.Round(Convert.ToDouble(tblShift.Rows[index]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }
                            _P_DTRXSF.FREQUENCY = Convert.ToDouble(tblShift.Rows[index]["FREQUENCY"]);
                            _P_DTRXSF.RATE = Convert.ToDouble(tblShift.Rows[index]["RATE"]);
                            _P_DTRXSF.FACTOR = _P_DTRXSF.FACTOR;
                            _P_DTRXSF.OT_TYPE = _P_DTRXSF.OT_TYPE;
                            _P_DTRXSF.DESCR = _P_DTRXSF.DESCR;
                            _P_DTRXSF.CATEGORY = _P_DTRXSF.CATEGORY;
                            _P_DTRXSF.COMPANY = _P_DTRXSF.COMPANY;
                            _P_DTRXSF.COSTCENTER = _P_DTRXSF.COSTCENTER;
                            _P_DTRXSF.DEPARTMENT = _P_DTRXSF.DEPARTMENT;
                            _P_DTRXSF.SCURR_CODE = _P_DTRXSF.SCURR_CODE;
                            _P_DTRXSF.AMT_ER = _P_DTRXSF.AMT_ER;
                            _P_DTRXSF.FCURR_CODE = _P_DTRXSF.FCURR_CODE;
                            _P_DTRXSF.EXCHANGE_RATE = _P_DTRXSF.EXCHANGE_RATE;
                            _P_DTRXSF.BATCH_GROUP = _P_DTRXSF.BATCH_GROUP;
                            _P_DTRXSF.ID = _P_DTRXSF.ID;
                            _P_DTRXSF.TRIAL_RUN = TRIALMODE.ToString();
                            _P_DTRXSF.CPFREFERENCE = _P_DTRXSF.CPFREFERENCE;
                            _P_DTRXSF.Save(1);
                        }
                        _P_DTRXSF.MoveNext();
                    }
                }

                // Rest-day rows are written back by PAYCODE match against the rebuilt tblRD.
                if (_P_DTRXRD.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
                {
                    _P_DTRXRD.Rewind();
                    for (int i = 0; i < _P_DTRXRD.RowCount; i++)
                    {
                        int index = -1;
                        for (int j = 0; j < tblRD.Rows.Count; j++)
                        {
                            if (tblRD.Rows[j]["PAYCODE"].ToString().Trim() == _P_DTRXRD.PAYCODE.Trim())
                            {
                                index = j;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            _P_DTRXRD.ID = _P_DTRXRD.ID;
                            _P_DTRXRD.PERIOD = _P_DTRXRD.PERIOD;
                            _P_DTRXRD.CYCLE = _P_DTRXRD.CYCLE;
                            _P_DTRXRD.EMPCODE = _P_DTRXRD.EMPCODE;
                            _P_DTRXRD.NO = _P_DTRXRD.NO;
                            _P_DTRXRD.PAYCODE = _P_DTRXRD.PAYCODE;
                            if (decPlaces == "6" && EPayrollSession.Customize_Company != "TPL")
                            {
                                _P_DTRXRD.AMT_EE = Math.Round(Math.Round(Convert.ToDouble(tblRD.Rows[index]["AMT_EE"]), 3, MidpointRounding.AwayFromZero), 2, MidpointRounding.ToEven);
                            }
                            else
                            {
                                _P_DTRXRD.AMT_EE = Math.Round(Convert.ToDouble(tblRD.Rows[index]["AMT_EE"]), 2, MidpointRounding.ToEven);
                            }
                            _P_DTRXRD.AMT_EE = Convert.ToDouble(tblRD.Rows[index]["AMT_EE"]);
                            _P_DTRXRD.FREQUENCY = Convert.ToDouble(tblRD.Rows[index]["FREQUENCY"]);
                            _P_DTRXRD.RATE = Convert.ToDouble(tblRD.Rows[index]["RATE"]);
                            _P_DTRXRD.FACTOR = _P_DTRXRD.FACTOR;
                            _P_DTRXRD.OT_TYPE = _P_DTRXRD.OT_TYPE;
                            _P_DTRXRD.DESCR = _P_DTRXRD.DESCR;
                            _P_DTRXRD.CATEGORY = _P_DTRXRD.CATEGORY;
                            _P_DTRXRD.COMPANY = _P_DTRXRD.COMPANY;
                            _P_DTRXRD.COSTCENTER = _P_DTRXRD.COSTCENTER;
                            _P_DTRXRD.DEPARTMENT = _P_DTRXRD.DEPARTMENT;
                            _P_DTRXRD.BATCH_GROUP = _P_DTRXRD.BATCH_GROUP;
                            _P_DTRXRD.TRIAL_RUN = TRIALMODE.ToString();
                            _P_DTRXRD.CPFREFERENCE = _P_DTRXRD.CPFREFERENCE;
                            _P_DTRXRD.FCURR_CODE = _P_DTRXRD.FCURR_CODE;
                            _P_DTRXRD.EXCHANGE_RATE = _P_DTRXRD.EXCHANGE_RATE;
                            _P_DTRXRD.Save(1);
                        }
                        _P_DTRXRD.MoveNext();
                    }
                }

                // Committing here makes the reformatted values and the rebuilt allowance rows
                // permanent.
                TRANSACTIONS.Commit();
            }
            catch (Exception ex2)
            {
                // A failure in the second phase is rolled back without any message, leaving the
                // first phase's committed edits and the recalculation in place.
                ex2.Message.ToString();
                TRANSACTIONS.Rollback();
            }
            // The connection is ended whether the second phase committed or rolled back.
            EndConnection();

            // dtCodes refers to the same table object as tblAllowance, so the blank lines added
            // below go into the rebuilt allowance grid itself.
            System.Data.DataTable dtCodes = tblAllowance;
            // this datatable is used for the summary of allowance (temp)
            //Construct temp table for savind Allowance details
            System.Data.DataTable dtTemp = new System.Data.DataTable();
            // Columns of a temporary allowance summary table; the variable is replaced by the
            // session's dtCodes table inside the loop below.
            dtTemp.Columns.Add("ALLOW_CODE", Type.GetType("System.String"));
            dtTemp.Columns.Add("DESC", Type.GetType("System.String"));
            dtTemp.Columns.Add("IS_TAX", Type.GetType("System.String"));
            dtTemp.Columns.Add("IS_FUND", Type.GetType("System.String"));
            dtTemp.Columns.Add("IS_OT", Type.GetType("System.String"));
            dtTemp.Columns.Add("IS_NPL", Type.GetType("System.String"));
            dtTemp.Columns.Add("IS_GRP", Type.GetType("System.String"));
            dtTemp.Columns.Add("IS_PRORATE", Type.GetType("System.String"));
            dtTemp.Columns.Add("IS_FORMULA", Type.GetType("System.String"));


            //Default rows for Allowances 
            for (int i = 0; i < 14; i++)
            {
                // Fourteen blank lines are appended, each marked INSERT in ROWSTATE and LASTOP,
                // with SPLIT_AMT "F" and NO "0"; the table must have a LASTOP column or the
                // assignment throws.
                DataRow row = dtCodes.NewRow();
                row["ID"] = "0";
                row["PAYCODE"] = "";
                row["DESC"] = "";
                row["FCURR_CODE"] = "";
                row["EXCHANGE_RATE"] = "";
                row["FREQUENCY"] = "";
                row["SPLIT_AMT"] = "F";
                row["RATE"] = "";
                row["AMT_EE"] = "";
                row["FAMOUNT_EE"] = "";
                row["ROWSTATE"] = "INSERT";
                row["LASTOP"] = "INSERT";
                row["NO"] = "0";
                row["OT_TYPE"] = "";
                dtCodes.Rows.Add(row);
                if (row != null)
                {
                    // On each pass the allowance-code grid is bound to the session's dtCodes
                    // table, not to the local dtCodes, and the summary label is rewritten;
                    // Session["dtCodes"] must be present or reading its Rows throws.
                    dtTemp = (System.Data.DataTable)Session["dtCodes"];

                    if (gvAllowanceCodes != null)
                    {
                        gvAllowanceCodes.DataSource = dtTemp;
                        gvAllowanceCodes.DataBind();
                    }

                    //Summary Details
                    if (dtTemp.Rows.Count > 1)
                    {
                        // The plural form is used only above one row, so a count of 0 shows "0
                        // record found!" and 2 shows "2 records found!".
                        lblSummaryCodeText.Text = dtTemp.Rows.Count.ToString() + " records found!";
                    }
                    else
                    {
                        lblSummaryCodeText.Text = dtTemp.Rows.Count.ToString() + " record found!";
                    }

                    // The currency grid falls back to an empty table when tblcurrency is not in
                    // session, which then shows "0 record found!".
                    System.Data.DataTable dcurrency = Session["tblcurrency"] != null ? (System.Data.DataTable)Session["tblcurrency"] : new System.Data.DataTable();

                    if (gvForeignCodes != null)
                    {
                        gvForeignCodes.DataSource = dcurrency;
                        gvForeignCodes.DataBind();
                    }

                    if (dcurrency.Rows.Count > 1)
                    {
                        lblSummaryForeignText.Text = dcurrency.Rows.Count.ToString() + " records found!";
                    }
                    else
                    {
                        lblSummaryForeignText.Text = dcurrency.Rows.Count.ToString() + " record found!";
                    }



                }
            }

            // The padded table is stored as tblAllowance, replacing the copy saved earlier in this
            // handler.
            Session.Add("tblAllowance", dtCodes);

            // Adapters and RunObj are released; with RunObj null, the check at the top of this
            // handler builds a new PayrollRunAdapter the next time it runs.
            _P_DTRXND = null;
            _P_DTRXNH = null;
            _P_DTRXAS = null;
            _P_DTRXOT = null;
            _P_DTRXAW = null;
            RunObj = null;

            // When the flag is "T", the current fund values are fetched and shown in the popup,
            // both as text formatted to two places and as raw strings in hidden fields, and then
            // the popup is opened; this path takes the place of the RefreshDisplay call skipped
            // earlier.
            if (!string.IsNullOrEmpty(permission) && permission.Trim() == "T")
            {
                // These four values are read once here and reused for both the text boxes and the
                // hidden fields below.
                _ORIGINAL_FWL = this.GetFWL();
                _ORIGINAL_SDF = this.GetSDF();
                _ORIGINAL_CPFEE = this.GetCPFEmployee();
                _ORIGINAL_CPFER = this.GetCPFEmployer();

                // Indonesia also fills the four extra employee and employer contribution fields.
                if (_sCountry == "INDONESIA")
                {
                    _ORI_JKN_EE = this.GetJKNEmployee();
                    _ORI_JKN_ER = this.GetJKNEmployer();
                    _ORI_JP_EE = this.GetJPEmployee();
                    _ORI_JP_ER = this.GetJPEmployer();
                    hfJKNEmployeeChangeFund.Value = _ORI_JKN_EE.ToString();
                    hfJKNEmployerChangeFund.Value = ORI_JKN_ER.ToString();
                    hfJPEmployeeChnageFund.Value = ORI_JP_EE.ToString();
                    hfJPEmployerChangeFund.Value = ORI_JP_ER.ToString();

                    txtJKNEmployeeChangeFund.Text = string.Format("{0:n2}", _ORI_JKN_EE);
                    txtJKNEmployerChangeFund.Text = string.Format("{0:n2}", ORI_JKN_ER);
                    txtJPEmployeeChangeFund.Text = string.Format("{0:n2}", ORI_JP_EE);
                    txtJPEmployerChangeFund.Text = string.Format("{0:n2}", ORI_JP_ER);
                }

                // n2 shows two decimals with group separators, for example 1234.5 as "1,234.50"
                // under comma grouping.
                txtChangeFundFWL.Text = string.Format("{0:n2}", _ORIGINAL_FWL);
                txtChangeFundSDF.Text = string.Format("{0:n2}", _ORIGINAL_SDF);
                txtChangeFundCPFEE.Text = string.Format("{0:n2}", _ORIGINAL_CPFEE);
                txtChangeFundCPFER.Text = string.Format("{0:n2}", _ORIGINAL_CPFER);

                // The hidden fields keep the plain double text, so 1234.5 stays "1234.5" rather
                // than the grouped display form.
                hfChagneFundCpfER.Value = _ORIGINAL_CPFER.ToString();
                hfChangeFundCpfEE.Value = _ORIGINAL_CPFEE.ToString();
                hfChangeFundFWL.Value = _ORIGINAL_FWL.ToString();
                hfChangeFundSDF.Value = _ORIGINAL_SDF.ToString();


                // The popup is opened only on this path.
                ModalPopupChangeFund.Show();
            }

            // For Indonesia the change-fund labels are renamed whether or not the popup was shown.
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
