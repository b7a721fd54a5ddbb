/*
 * Clears an employee's payroll rows for one PERIOD and CYCLE, and looks up numeric parameters by
 * code and period. Every database step uses a DbConnect or helper bound to the shared CONNECTIONS
 * and TRANSACTIONS, so the work joins the caller's open transaction and does not commit on its
 * own. Clear_AllTrx first reads the adjustment bank id and account number from BANKTRX and hands
 * them to Cpf. Only after that does it run the delete and update helpers. The Clear_* methods each
 * remove rows of one TRANSTYPE from the table chosen by tablename. The two GetCPFParameter
 * overloads map a code and a six-digit year-and-month period to a fixed amount, and return 0 for
 * unknown codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_MAIN
    {

        /// <summary>
        /// Receives the adjustment bank id and account number that Clear_AllTrx finds. They are
        /// copied here before the delete steps run.
        /// </summary>
        private INDO_COMPUTATION Cpf;
        /// <summary>
        /// Chosen once, when the instance is created. It is "P_HTRX_TRAX" when the
        /// TriggerTurboProcess app setting is exactly "1", and "P_HTRX" otherwise, including when
        /// the setting is absent. Clear_AllTrxTrial and the single-type Clear_* methods delete from
        /// this table. Clear_AllTrx goes through _P_HTRX instead and does not read it.
        /// </summary>
        private string tablename = (System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] != null && System.Configuration.ConfigurationManager.AppSettings["TriggerTurboProcess"] == "1") ? "P_HTRX_TRAX" : "P_HTRX";

        /// <summary>
        /// Read by the OWAW branch of the second GetCPFParameter overload. There, a value equal to
        /// the sentinel date that the overload parses is handled apart from any real termination
        /// date. The setter stores into _TERMINATION_DATE with no checks.
        /// </summary>
        public DateTime TERMINATION_DATE
        {
            get { return _TERMINATION_DATE; }
            set { _TERMINATION_DATE = value; }
        }

        /// <summary>
        /// Resets one employee's results for the current PERIOD, CYCLE and EMPCODE fields. The
        /// order matters: the BANKTRX adjustment row is read and passed to Cpf before the _BANKTRX
        /// delete step runs. This captures the values before the bank transaction rows they come
        /// from are cleared.
        /// </summary>
        protected void Clear_AllTrx()
        {
            try
            {
                DbConnect dbcon = new DbConnect();
                dbcon.dbConn = CONNECTIONS;
                dbcon.dbTrans = TRANSACTIONS;
                dbcon.DbSource = 1;

                // Both values are reset first. When no matching row exists or the query fails,
                // they end up empty instead of keeping values from an earlier call.
                GLOBAL_ADJ_INDICATOR_BANK_ID = string.Empty;
                GLOBAL_ADJ_INDICATOR_BANK_AC_NO = string.Empty;

                // adj indicator bank_id and account number
                Dictionary<string, object> dbparams = new Dictionary<string, object>();
                // The keys match the placeholder names built with GetParamSyntax below. The
                // EMPCODE value binds to the EMP_NO column.
                dbparams.Add("PERIOD", PERIOD);
                dbparams.Add("CYCLE", CYCLE);
                dbparams.Add("EMPCODE", EMPCODE);

                DataTable dt = new DataTable();
                string strsql = "SELECT ADJ_INDICATOR, BANK_ID, BANK_AC_NO FROM BANKTRX " +
                                "WHERE EMP_NO=" + dbcon.GetParamSyntax() + "EMPCODE " +
                                "AND PERIOD=" + dbcon.GetParamSyntax() + "PERIOD " +
                                "AND CYCLE=" + dbcon.GetParamSyntax() + "CYCLE " +
                                "AND ADJ_INDICATOR='1' ";

                // FillTable reports success as a bool. On false the loop is skipped and both
                // values stay empty.
                var result = dbcon.FillTable(strsql, true, ref dt, dbparams);
                if (result)
                {
                    // Each matching row overwrites the two values, so when several rows match, the
                    // last row returned wins.
                    for (int ctr = 0; ctr < dt.Rows.Count; ctr++)
                    {
                        // The SQL filter is checked again in code after trimming, so a row counts
                        // only when ADJ_INDICATOR reads "1". A DBNull column turns into "" through
                        // ToString and so leaves the value empty; non-empty values are trimmed.
                        if (!string.IsNullOrEmpty(dt.Rows[ctr]["ADJ_INDICATOR"].ToString()) &&
                            dt.Rows[ctr]["ADJ_INDICATOR"].ToString().Trim() == "1")
                        {
                            GLOBAL_ADJ_INDICATOR_BANK_ID =
                                (!string.IsNullOrEmpty(dt.Rows[ctr]["BANK_ID"].ToString())
                                    ? dt.Rows[ctr]["BANK_ID"].ToString().Trim()
                                    : string.Empty);
                            GLOBAL_ADJ_INDICATOR_BANK_AC_NO =
                                (!string.IsNullOrEmpty(dt.Rows[ctr]["BANK_AC_NO"].ToString())
                                    ? dt.Rows[ctr]["BANK_AC_NO"].ToString().Trim()
                                    : string.Empty);
                        }
                    }
                }
                dbcon = null;

                // Assigned even when empty, which overwrites whatever Cpf held from a previous
                // employee.
                Cpf.GLOBAL_ADJ_INDICATOR_BANK_ID = GLOBAL_ADJ_INDICATOR_BANK_ID;
                Cpf.GLOBAL_ADJ_INDICATOR_BANK_AC_NO = GLOBAL_ADJ_INDICATOR_BANK_AC_NO;

                // Delete payroll transaction
                _P_HTRX p_htrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                // Each helper gets the same connection and transaction, so every step runs inside
                // the caller's transaction. The argument orders differ: _BANKTRX takes PERIOD,
                // CYCLE, EMPCODE; the others start with EMPCODE; and _P_HTRX also takes
                // BATCH_GROUP.
                p_htrx.DeleteDirect1(EMPCODE, CYCLE, PERIOD, BATCH_GROUP);

                // Delete bank transaction
                _BANKTRX banktrx = new _BANKTRX(CONNECTIONS, TRANSACTIONS);
                banktrx.DeleteDirect1(PERIOD, CYCLE, EMPCODE);

                // Delete ytdempl transaction
                _YTDEMPL ytdempl = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
                ytdempl.DeleteDirect1(EMPCODE, CYCLE, PERIOD);

                // update leavetrx transaction
                _LEAV_TRX leav_trx = new _LEAV_TRX(CONNECTIONS, TRANSACTIONS);
                leav_trx.UpdateDirect1(EMPCODE, CYCLE, PERIOD);
            }
            catch (Exception ex)
            {
                // Any failure is logged and passed on to the caller. Steps that
                // finished before the failure stay inside TRANSACTIONS, and committing or rolling
                // back is left to the owner of that transaction.
                MESSAGELOG messlog = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                // Logged under the fixed source and module tags shown, together with the current
                // PERIOD and CYCLE, before rethrowing.
                messlog.LogThis(ex.Message, 0, "PAYROLLMAIN.CS", PERIOD, CYCLE, "SYSTEM-YTDEMPL", "CLEAR");
                messlog = null;
                // The bare throw keeps the original exception and its stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Removes one employee's trial-run rows, where TRIAL_RUN is "T", from tablename. The
        /// parameters hide the instance fields of the same names, so the values passed in are used,
        /// not the current PERIOD, CYCLE and EMPCODE. There is no catch here, so unlike in
        /// Clear_AllTrx a failure reaches the caller without being logged.
        /// </summary>
        public void Clear_AllTrxTrial(string EMPCODE, string PERIOD, string CYCLE)
        {
            DbConnect dbcon = new DbConnect();
            Dictionary<string, object> dbparams = new Dictionary<string, object>();

            dbparams = new Dictionary<string, object>();
            dbparams.Add("PERIOD", PERIOD);
            dbparams.Add("CYCLE", CYCLE);
            dbparams.Add("EMPCODE", EMPCODE);
            dbparams.Add("TRIAL_RUN", "T");

            // Bound to the shared connection and transaction, so the delete joins whatever
            // transaction the caller has open.
            dbcon.dbConn = CONNECTIONS;
            dbcon.dbTrans = TRANSACTIONS;
            dbcon.DbSource = 1;

            // Only the table name is concatenated into the SQL. Every filter value goes through a
            // named parameter, using the placeholder prefix returned by GetParamSyntax.
            dbcon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbcon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbcon.GetParamSyntax() + "EMPCODE AND TRIAL_RUN=" + dbcon.GetParamSyntax() + "TRIAL_RUN ", true, dbparams);

            dbcon = null;
        }

        /// <summary>
        /// Deletes this employee's ALLOW rows for the current PERIOD and CYCLE from tablename. Rows
        /// of other types for the same period stay. The Clear_* methods below follow the same
        /// pattern, each with its own TRANSTYPE literal.
        /// </summary>
        protected void Clear_Allowance()
        {
            DbConnect dbcon = new DbConnect();
            Dictionary<string, object> dbparams = new Dictionary<string, object>();

            dbparams = new Dictionary<string, object>();
            dbparams.Add("PERIOD", PERIOD);
            dbparams.Add("CYCLE", CYCLE);
            dbparams.Add("EMPCODE", EMPCODE);

            dbcon.dbConn = CONNECTIONS;
            dbcon.dbTrans = TRANSACTIONS;
            dbcon.DbSource = 1;

            dbcon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='ALLOW' AND PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbcon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbcon.GetParamSyntax() + "EMPCODE", true, dbparams);

            dbcon = null;
        }

        /// <summary>
        /// Same pattern as Clear_Allowance, limited to TRANSTYPE 'OVERTIME'.
        /// </summary>
        protected void Clear_OT()
        {
            DbConnect dbcon = new DbConnect();
            Dictionary<string, object> dbparams = new Dictionary<string, object>();

            dbparams.Add("PERIOD", PERIOD);
            dbparams.Add("CYCLE", CYCLE);
            dbparams.Add("EMPCODE", EMPCODE);

            dbcon.dbConn = CONNECTIONS;
            dbcon.dbTrans = TRANSACTIONS;
            dbcon.DbSource = 1;

            dbcon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='OVERTIME' AND PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbcon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbcon.GetParamSyntax() + "EMPCODE", true, dbparams);

            dbcon = null;
        }

        /// <summary>
        /// Same pattern, limited to TRANSTYPE 'SHIFT'.
        /// </summary>
        protected void Clear_SHF()
        {
            DbConnect dbcon = new DbConnect();
            Dictionary<string, object> dbparams = new Dictionary<string, object>();

            dbparams.Add("PERIOD", PERIOD);
            dbparams.Add("CYCLE", CYCLE);
            dbparams.Add("EMPCODE", EMPCODE);

            dbcon.dbConn = CONNECTIONS;
            dbcon.dbTrans = TRANSACTIONS;
            dbcon.DbSource = 1;

            dbcon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='SHIFT' AND PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbcon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbcon.GetParamSyntax() + "EMPCODE", true, dbparams);

            dbcon = null;
        }

        /// <summary>
        /// Same pattern, limited to TRANSTYPE 'RESTDAY'.
        /// </summary>
        protected void Clear_RD()
        {
            DbConnect dbcon = new DbConnect();
            Dictionary<string, object> dbparams = new Dictionary<string, object>();

            dbparams.Add("PERIOD", PERIOD);
            dbparams.Add("CYCLE", CYCLE);
            dbparams.Add("EMPCODE", EMPCODE);

            dbcon.dbConn = CONNECTIONS;
            dbcon.dbTrans = TRANSACTIONS;
            dbcon.DbSource = 1;

            dbcon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='RESTDAY' AND PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbcon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbcon.GetParamSyntax() + "EMPCODE", true, dbparams);

            dbcon = null;
        }

        /// <summary>
        /// Same pattern, limited to TRANSTYPE 'NPL_DAY'; 'NPL_HOUR' rows are left for
        /// Clear_NPLHOUR.
        /// </summary>
        protected void Clear_NPLDAY()
        {
            DbConnect dbcon = new DbConnect();
            Dictionary<string, object> dbparams = new Dictionary<string, object>();

            dbparams.Add("PERIOD", PERIOD);
            dbparams.Add("CYCLE", CYCLE);
            dbparams.Add("EMPCODE", EMPCODE);

            dbcon.dbConn = CONNECTIONS;
            dbcon.dbTrans = TRANSACTIONS;
            dbcon.DbSource = 1;

            dbcon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='NPL_DAY' AND PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbcon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbcon.GetParamSyntax() + "EMPCODE", true, dbparams);

            dbcon = null;
        }

        protected void Clear_NPLHOUR()
        {
            DbConnect dbcon = new DbConnect();
            Dictionary<string, object> dbparams = new Dictionary<string, object>();

            dbparams.Add("PERIOD", PERIOD);
            dbparams.Add("CYCLE", CYCLE);
            dbparams.Add("EMPCODE", EMPCODE);

            dbcon.dbConn = CONNECTIONS;
            dbcon.dbTrans = TRANSACTIONS;
            dbcon.DbSource = 1;

            dbcon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='NPL_HOUR' AND PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbcon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbcon.GetParamSyntax() + "EMPCODE", true, dbparams);

            dbcon = null;
        }

        /// <summary>
        /// Same pattern, limited to TRANSTYPE 'ABSENT'.
        /// </summary>
        protected void Clear_Absent()
        {
            DbConnect dbcon = new DbConnect();
            Dictionary<string, object> dbparams = new Dictionary<string, object>();

            dbparams.Add("PERIOD", PERIOD);
            dbparams.Add("CYCLE", CYCLE);
            dbparams.Add("EMPCODE", EMPCODE);

            dbcon.dbConn = CONNECTIONS;
            dbcon.dbTrans = TRANSACTIONS;
            dbcon.DbSource = 1;

            dbcon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='ABSENT' AND PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbcon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbcon.GetParamSyntax() + "EMPCODE", true, dbparams);

            dbcon = null;
        }

        /// <summary>
        /// Deletes the WAGES rows, then every BANKTRX row for the employee, period and cycle,
        /// whatever its ADJ_INDICATOR.
        /// </summary>
        protected void Clear_Wages()
        {
            DbConnect dbcon = new DbConnect();
            Dictionary<string, object> dbparams = new Dictionary<string, object>();

            dbparams.Add("PERIOD", PERIOD);
            dbparams.Add("CYCLE", CYCLE);
            dbparams.Add("EMPCODE", EMPCODE);

            dbcon.dbConn = CONNECTIONS;
            dbcon.dbTrans = TRANSACTIONS;
            dbcon.DbSource = 1;

            dbcon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='WAGES' AND PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbcon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbcon.GetParamSyntax() + "EMPCODE", true, dbparams);
            // Reuses the same parameter set as the statement above; here EMPCODE binds to the
            // EMP_NO column.
            dbcon.ExecuteNonQuery("DELETE FROM BANKTRX WHERE PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbcon.GetParamSyntax() + "CYCLE AND EMP_NO=" + dbcon.GetParamSyntax() + "EMPCODE", true, dbparams);

            dbcon = null;
        }

        /// <summary>
        /// Deletes, in this order, the employee's YTDEMPL rows, the LEAVE rows in tablename, and
        /// all BANKTRX rows for the period and cycle. If a later statement fails, the earlier ones
        /// are not undone here; that is left to whoever owns TRANSACTIONS.
        /// </summary>
        protected void Clear_YTDEMPL()
        {
            DbConnect dbcon = new DbConnect();
            Dictionary<string, object> dbparams = new Dictionary<string, object>();

            dbparams.Add("PERIOD", PERIOD);
            dbparams.Add("CYCLE", CYCLE);
            dbparams.Add("EMPCODE", EMPCODE);

            dbcon.dbConn = CONNECTIONS;
            dbcon.dbTrans = TRANSACTIONS;
            dbcon.DbSource = 1;

            dbcon.ExecuteNonQuery("DELETE FROM YTDEMPL WHERE PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbcon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbcon.GetParamSyntax() + "EMPCODE", true, dbparams);
            dbcon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='LEAVE' AND PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbcon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbcon.GetParamSyntax() + "EMPCODE", true, dbparams);
            dbcon.ExecuteNonQuery("DELETE FROM BANKTRX WHERE PERIOD=" + dbcon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbcon.GetParamSyntax() + "CYCLE AND EMP_NO=" + dbcon.GetParamSyntax() + "EMPCODE", true, dbparams);

            dbcon = null;
        }

        /// <summary>
        /// Returns the amount for a parameter code at the PERIOD field. PERIOD must parse as an
        /// integer, and its first four characters are read as the year. Within each code the tests
        /// run top to bottom and the first match wins, so the whole-period test against 200312
        /// comes before the year tests.
        /// </summary>
        protected double GetCPFParameter(string cParam)
        {
            double wAmount = 0.00;

            // Parses PERIOD only to validate it and discards the result. A non-numeric PERIOD is
            // rethrown as a plain Exception whose message includes the original error text.
            try
            {
                int nPERIOD = Convert.ToInt32(PERIOD);
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:9858). " + ex.Message);
            }

            // Example: PERIOD "200405" is above 200312 and its year is "2004", so the result is
            // 6000. Every year from 2006 on shares the last value.
            if (cParam == "OWLIMITGOV")
            {
                if (Convert.ToInt32(PERIOD) <= Convert.ToInt32("200312"))
                {
                    wAmount = 7000.00;
                }
                else if (PERIOD.Substring(0, 4) == "2004")
                {
                    wAmount = 6000.00;
                }
                else if (PERIOD.Substring(0, 4) == "2005")
                {
                    wAmount = 5500.00;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) >= Convert.ToInt32("2006"))
                {
                    wAmount = 5000.00;
                }
            }
            else if (cParam == "OWLIMIT")
            {
                if (Convert.ToInt32(PERIOD) <= Convert.ToInt32("200312"))
                {
                    wAmount = 6000.00;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) == Convert.ToInt32("2004"))
                {
                    wAmount = 5500.00;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) == Convert.ToInt32("2005"))
                {
                    wAmount = 5000.00;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) >= Convert.ToInt32("2006"))
                {
                    wAmount = 4500.00;
                }
            }
            else if (cParam == "OWAW")
            {
                // Example: PERIOD "200507" fails the first test, matches year 2005, and returns
                // 85000.
                if (Convert.ToInt32(PERIOD) <= Convert.ToInt32("200312"))
                {
                    wAmount = 100000.00;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) == Convert.ToInt32("2004"))
                {
                    wAmount = 93500.00;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) == Convert.ToInt32("2005"))
                {
                    wAmount = 85000.00;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) >= Convert.ToInt32("2006"))
                {
                    wAmount = 76500.00;
                }
            }
            else if (cParam == "OW")
            {
                if (Convert.ToInt32(PERIOD) <= Convert.ToInt32("200312"))
                {
                    wAmount = 72000.00;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) == Convert.ToInt32("2004"))
                {
                    wAmount = 66000.00;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) == Convert.ToInt32("2005"))
                {
                    wAmount = 60000.00;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) >= Convert.ToInt32("2006"))
                {
                    wAmount = 54000.00;
                }
            }
            else if (cParam == "PERCENT")
            {
                // Only three bands apply here: up to 200312, year 2004, and any year from 2005 on.
                if (Convert.ToInt32(PERIOD) <= Convert.ToInt32("200312"))
                {
                    wAmount = 40.00;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) == Convert.ToInt32("2004"))
                {
                    wAmount = 33.00;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) >= Convert.ToInt32("2005"))
                {
                    wAmount = 30.00;
                }
            }
            else
            {
                // An unknown code is logged, not thrown, so the caller receives 0 and carries on.
                MESSAGELOG messlog = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                messlog.LogThis("INVALID CPF PARAMETER: " + cParam + " @ GETCPFPARAMETER() - PAYROLLMAIN.CS");
                messlog = null;
            }

            return wAmount;
        }

        /// <summary>
        /// Takes the same codes as the other overload, but for an explicit period string and with
        /// later bands added. OWLIMITGOV and OWLIMIT test 201109 and later first. OWAW and OW give
        /// 201109 to 201112, and 201201 onwards, their own amounts before falling back to the older
        /// year bands. Nothing is validated up front, so int.Parse throws FormatException on a
        /// non-numeric period.
        /// </summary>
        protected double GetCPFParameter(string CPFPERIOD, string CPARAM)
        {
            double wAmount = 0.00;

            if (CPARAM == "OWLIMITGOV")
            {
                // This test has to stay ahead of the year-2006 band. Otherwise 201110 would match
                // "2006 or later" and return 5000 instead of 5500.
                if (int.Parse(CPFPERIOD) >= int.Parse("201109"))
                {
                    wAmount = 5500.00;
                }
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                {
                    wAmount = 7000.00;
                }
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                {
                    wAmount = 6000.00;
                }
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                {
                    wAmount = 5500.00;
                }
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                {
                    wAmount = 5000.00;
                }
            }
            else if (CPARAM == "OWLIMIT")
            {
                if (int.Parse(CPFPERIOD) >= int.Parse("201109"))
                {
                    wAmount = 5000.00;
                }
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                {
                    wAmount = 6000.00;
                }
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                {
                    wAmount = 5500.00;
                }
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                {
                    wAmount = 5000.00;
                }
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                {
                    wAmount = 4500.00;
                }
            }
            else if (CPARAM == "OWAW")
            {
                // For periods 201109 to 201112 the amount depends on the termination and last
                // payment dates. From 201201 on, a fixed 85000 applies.
                if (int.Parse(CPFPERIOD) >= int.Parse("201109") && int.Parse(CPFPERIOD) <= int.Parse("201112"))
                {
                    #region calculation of last payment period
                    // Builds the last payment period as a four-digit year followed by a two-digit
                    // month. For example, a LAST_PAYMENT_DATE with Year 2011 and Month 3 gives
                    // "201103".
                    String LPP = Com.LAST_PAYMENT_DATE.Year.ToString() + Com.LAST_PAYMENT_DATE.Month.ToString().PadLeft(2, '0');

                    // Validates LPP as an integer and discards the result. On failure it rethrows
                    // with the original message appended.
                    try
                    {
                        int n_PERIOD = Convert.ToInt32(LPP);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("LAST_PAYMENT_PERIOD variable data error. Payrollmain.cs(ln:9968). " + ex.Message);
                    }
                    #endregion

                    // An employee whose TERMINATION_DATE still equals the sentinel parsed here
                    // gets 79333.
                    if (TERMINATION_DATE == DateTime.Parse("01/01/1900"))
                        wAmount = 79333.00;
                    else
                    {
                        // When a termination date is set, 76500 applies only if the last payment
                        // date is also set and its period is before 201109. For example, LPP
                        // "201105" gives 76500, while "201110" or an unset last payment date gives
                        // 79333.
                        if (Com.LAST_PAYMENT_DATE != DateTime.Parse("01/01/1900") && Convert.ToInt32(LPP) < Convert.ToInt32("201109"))
                            wAmount = 76500.00;
                        else
                            wAmount = 79333.00;
                    }
                }
                else if (int.Parse(CPFPERIOD) >= int.Parse("201201"))
                {
                    wAmount = 85000.00;
                }
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                {
                    wAmount = 100000.00;
                }
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                {
                    wAmount = 93500.00;
                }
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                {
                    wAmount = 85000.00;
                }
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                {
                    wAmount = 76500.00;
                }
            }
            else if (CPARAM == "OW")
            {
                // Example: CPFPERIOD "201111" returns 23333 and "201203" returns 60000. "200906"
                // falls through to the 2006-and-later band and returns 54000.
                if (int.Parse(CPFPERIOD) >= int.Parse("201109") && int.Parse(CPFPERIOD) <= int.Parse("201112"))
                {
                    wAmount = 23333.00;
                }
                else if (int.Parse(CPFPERIOD) >= int.Parse("201201"))
                {
                    wAmount = 60000.00;
                }
                else if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                {
                    wAmount = 72000.00;
                }
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                {
                    wAmount = 66000.00;
                }
                else if (CPFPERIOD.Substring(0, 4) == "2005")
                {
                    wAmount = 60000.00;
                }
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2006"))
                {
                    wAmount = 54000.00;
                }
            }
            else if (CPARAM == "PERCENT")
            {
                // PERCENT has no 201109 or 201201 bands, so every year from 2005 on returns 30.
                if (int.Parse(CPFPERIOD) <= int.Parse("200312"))
                {
                    wAmount = 40.00;
                }
                else if (CPFPERIOD.Substring(0, 4) == "2004")
                {
                    wAmount = 33.00;
                }
                else if (int.Parse(CPFPERIOD.Substring(0, 4)) >= int.Parse("2005"))
                {
                    wAmount = 30.00;
                }
            }
            else
            {
                // As in the other overload, an unknown code is only logged and the method returns
                // 0.
                MESSAGELOG messlog = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                messlog.LogThis("INVALID CPF PARAMETER: " + CPARAM + " @ GETCPFPARAMETER()");
                messlog = null;
            }

            return wAmount;
        }
    }
}
