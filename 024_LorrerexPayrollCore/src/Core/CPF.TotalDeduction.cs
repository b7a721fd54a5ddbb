/*
 * Totals an employee's no-pay leave and absence deductions for one period and cycle from payroll
 * transaction rows, then feeds them into CPF wage figures. CalPayTrxTotalDeduction runs one SUM
 * query per total. CalPayTrxTotalDeductionNew loads all matching rows once, totals them in memory,
 * and also splits amounts into NPL_OW and NegativeAWWage by paycode. CalPayTrxTotalAllowance and
 * MultiCurrencyCpfWage then add those totals to the wage members, so their results depend on the
 * deduction totals computed beforehand. Both deduction methods choose trial-run or final rows from
 * TRIAL_RAN, and they share the connection and transaction already open on this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    public partial class CPF
    {
        /// <summary>
        /// Runs seven scalar SUM queries against tablename for the current EMPCODE, PERIOD and
        /// CYCLE. It then combines the amount sums into NTOTAL_NPL, rounded to two decimals.
        /// </summary>
        protected void CalPayTrxTotalDeduction()
        {
            // Resets every output first, so totals from a previous employee or cycle cannot carry
            // over into this one.
            NNPLFWL = 0;
            NTOTAL_NPL = 0;
            NTOTAL_NPLDAY = 0;
            NTOTAL_NPLHOUR = 0;
            NTOTAL_ABSENT = 0;
            NNPLDAY = 0;
            NABSENTDAY = 0;

            // Holds the ABSENT frequency total until it is folded into _NNPLFWL.
            double P_FREQ_TOTAL_ABSENT = 0.00;

            Lorrerex.DbUtil.DbConnect dbq = new Lorrerex.DbUtil.DbConnect();
            Dictionary<string, object> Params = new Dictionary<string, object>();
            Params.Add("PERIOD", PERIOD);
            Params.Add("CYCLE", CYCLE);
            Params.Add("EMPCODE", EMPCODE);
            Params.Add("TRIAL_RUN", TRIAL_RAN);

            // Reuses the caller's open connection and transaction, so the reads see rows written
            // earlier in the same transaction.
            dbq.dbConn = CONNECTIONS;
            dbq.dbTrans = TRANSACTIONS;
            dbq.DbSource = 1;


            // A trial run reads only rows flagged TRIAL_RUN='T'. Any other run reads rows whose
            // flag is anything else or NULL, so trial and final rows are never mixed.
            if (TRIAL_RAN != 'T')
            {
                // AMT_EE is wrapped by DoSumDecrypt before summing. The result is passed by ref,
                // which needs a field or local rather than a property, so it lands in the
                // underscore-prefixed member.
                dbq.ExecuteScalar("SELECT SUM(" + DoSumDecrypt($"{tablename}.AMT_EE") + ")AMT_EE FROM " + tablename +
                                 " WHERE TRANSTYPE='NPL_DAY' AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() + "EMPCODE AND AMT_EE IS NOT NULL AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", true, ref _NTOTAL_NPLDAY, Params);
                dbq.ExecuteScalar("SELECT SUM(FREQUENCY) FROM " + tablename + " WHERE TRANSTYPE='NPL_DAY' AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() + "EMPCODE AND FREQUENCY IS NOT NULL AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", true, ref _NNPLFWL, Params);

                // The same frequency sum as above, restricted to paycode 'NPL Day-C'.
                dbq.ExecuteScalar("SELECT SUM(FREQUENCY) FROM " + tablename + " WHERE TRANSTYPE='NPL_DAY' AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() + "EMPCODE AND FREQUENCY IS NOT NULL AND PAYCODE='NPL Day-C' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", true, ref _NNPLDAY, Params);

                dbq.ExecuteScalar("SELECT SUM(" + DoSumDecrypt($"{tablename}.AMT_EE") + ")AMT_EE FROM " + tablename +
                                 " WHERE TRANSTYPE='NPL_HOUR' AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() + "EMPCODE AND AMT_EE IS NOT NULL AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", true, ref _NTOTAL_NPLHOUR, Params);
                dbq.ExecuteScalar("SELECT SUM(" + DoSumDecrypt($"{tablename}.AMT_EE") + ")AMT_EE FROM " + tablename +
                                 " WHERE TRANSTYPE='ABSENT' AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() + "EMPCODE AND AMT_EE IS NOT NULL AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", true, ref _NTOTAL_ABSENT, Params);


                // The ABSENT frequency goes into a local, not a member, because it only matters as
                // an addend to _NNPLFWL.
                dbq.ExecuteScalar("SELECT SUM(FREQUENCY) FROM " + tablename + " WHERE TRANSTYPE='ABSENT' AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() + "EMPCODE AND FREQUENCY IS NOT NULL AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", true, ref P_FREQ_TOTAL_ABSENT, Params);

                // Sums FREQUENCY for ABSENT rows with paycode 'Absent-C' into _NABSENTDAY.
                dbq.ExecuteScalar("SELECT SUM(FREQUENCY) FROM " + tablename + " WHERE TRANSTYPE='ABSENT' AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() + "EMPCODE AND FREQUENCY IS NOT NULL AND PAYCODE='Absent-C' AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", true, ref _NABSENTDAY, Params);

                // Example: NPL_DAY frequencies totalling 2 plus ABSENT frequencies totalling 1.5
                // leave _NNPLFWL at 3.5.
                _NNPLFWL += P_FREQ_TOTAL_ABSENT;
            }
            else
            {

                // Mirrors the queries above with TRIAL_RUN='T' in place of the non-trial filter.
                dbq.ExecuteScalar("SELECT SUM(" + DoSumDecrypt($"{tablename}.AMT_EE") + ")AMT_EE FROM " + tablename +
                                 " WHERE TRANSTYPE='NPL_DAY' AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() + "EMPCODE AND AMT_EE IS NOT NULL AND TRIAL_RUN='T';", true, ref _NTOTAL_NPLDAY, Params);
                dbq.ExecuteScalar("SELECT SUM(FREQUENCY) FROM " + tablename + " WHERE TRANSTYPE='NPL_DAY' AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() + "EMPCODE AND FREQUENCY IS NOT NULL AND TRIAL_RUN='T';", true, ref _NNPLFWL, Params);

                dbq.ExecuteScalar("SELECT SUM(FREQUENCY) FROM " + tablename + " WHERE TRANSTYPE='NPL_DAY' AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() + "EMPCODE AND FREQUENCY IS NOT NULL AND PAYCODE='NPL Day-C' AND TRIAL_RUN='T';", true, ref _NNPLDAY, Params);

                dbq.ExecuteScalar("SELECT SUM(" + DoSumDecrypt($"{tablename}.AMT_EE") + ")AMT_EE FROM " + tablename +
                                  " WHERE TRANSTYPE='NPL_HOUR' AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() + "EMPCODE AND AMT_EE IS NOT NULL AND TRIAL_RUN='T';", true, ref _NTOTAL_NPLHOUR, Params);

                dbq.ExecuteScalar("SELECT SUM(" + DoSumDecrypt($"{tablename}.AMT_EE") + ")AMT_EE FROM " + tablename +
                                  " WHERE TRANSTYPE='ABSENT' AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() + "EMPCODE AND AMT_EE IS NOT NULL AND TRIAL_RUN='T';", true, ref _NTOTAL_ABSENT, Params);

                dbq.ExecuteScalar("SELECT SUM(FREQUENCY) FROM " + tablename + " WHERE TRANSTYPE='ABSENT' AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() + "EMPCODE AND FREQUENCY IS NOT NULL AND TRIAL_RUN='T';", true, ref P_FREQ_TOTAL_ABSENT, Params);

                // Here the addition comes before the Absent-C query. The order has no effect,
                // because that query writes _NABSENTDAY, not _NNPLFWL.
                _NNPLFWL += P_FREQ_TOTAL_ABSENT;

                dbq.ExecuteScalar("SELECT SUM(FREQUENCY) FROM " + tablename + " WHERE TRANSTYPE='ABSENT' AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() + "EMPCODE AND FREQUENCY IS NOT NULL AND PAYCODE='Absent-C' AND TRIAL_RUN='T';", true, ref _NABSENTDAY, Params);
            }
            dbq = null;

            // NTOTAL_NPL combines the three amount sums only; frequencies are not part of it.
            // Example: 100 + 20.5 + (-150) gives -29.5.
            NTOTAL_NPL = NTOTAL_NPLDAY + NTOTAL_NPLHOUR + NTOTAL_ABSENT;
            // Creates lib here. CalPayTrxTotalDeductionNew uses lib without creating it.
            lib = new Library();
            // A negative total is rounded by magnitude and the sign is put back afterwards, so x
            // and -x round to mirror values. The first pass to 8 places happens before the pass to
            // 2.
            if (NTOTAL_NPL < 0)
            {
                NTOTAL_NPL = (lib.FltRound(lib.FltRound(Math.Abs(NTOTAL_NPL), 8), 2) * -1);
            }
            else
            {
                NTOTAL_NPL = lib.FltRound(lib.FltRound(NTOTAL_NPL, 8), 2);
            }
        }

        /// <summary>
        /// Computes the same totals as CalPayTrxTotalDeduction from one row fetch instead of seven
        /// queries. It also builds NPL_OW and adds to NegativeAWWage, using either profile rows
        /// from PPARA_LV or a fixed paycode list.
        /// </summary>
        protected void CalPayTrxTotalDeductionNew()
        {
            // NPL_OW is reset here, but NegativeAWWage is not, so the amounts below add onto
            // whatever NegativeAWWage already holds.
            NPL_OW = 0.00;
            NPL_AW = 0.00;
            NNPLFWL = 0;
            NTOTAL_NPL = 0;
            NTOTAL_NPLDAY = 0;
            NTOTAL_NPLHOUR = 0;
            NTOTAL_ABSENT = 0;
            NNPLDAY = 0;
            NABSENTDAY = 0;

            double P_FREQ_TOTAL_ABSENT = 0.00;

            Lorrerex.DbUtil.DbConnect dbq = new Lorrerex.DbUtil.DbConnect();
            Dictionary<string, object> Params = new Dictionary<string, object>();
            Params.Add("PERIOD", PERIOD);
            Params.Add("CYCLE", CYCLE);
            Params.Add("EMPCODE", EMPCODE);
            Params.Add("TRIAL_RUN", TRIAL_RAN);

            dbq.dbConn = CONNECTIONS;
            dbq.dbTrans = TRANSACTIONS;
            dbq.DbSource = 1;
            // Receives the decrypted AMT_EE column together with FREQUENCY, PAYCODE and TRANSTYPE
            // for all three transaction types.
            DataTable DbTableQry = new DataTable();
            DataRow[] drw_amt = null;

            // Uses the same trial/final split as the other method. The fetch also requires AMT_EE
            // to be non-null, so the frequency totals below cover only rows that carry an amount.
            if (TRIAL_RAN != 'T')
            {
                dbq.FillTable("SELECT " + DoEncryptDecrypt("AMT_EE", true) + ",FREQUENCY,PAYCODE,TRANSTYPE FROM " + tablename +
                                 " WHERE TRANSTYPE IN('NPL_DAY','NPL_HOUR','ABSENT') AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() +
                                 "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() + "EMPCODE AND AMT_EE IS NOT NULL AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", true, ref DbTableQry, Params);
            }
            else
            {
                dbq.FillTable("SELECT " + DoEncryptDecrypt("AMT_EE", true) + ",FREQUENCY,PAYCODE,TRANSTYPE FROM " + tablename +
                                 " WHERE TRANSTYPE IN('NPL_DAY','NPL_HOUR','ABSENT') AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() +
                                 "EMPCODE AND AMT_EE IS NOT NULL AND TRIAL_RUN='T';", true, ref DbTableQry, Params);
            }

            // PROFILECODE is coalesced to an empty string so the parameter always has a value.
            Dictionary<string, object> ProfileParams = new Dictionary<string, object>();
            ProfileParams.Add("PROFILECODE", PROFILECODE ?? string.Empty);
            // In T-SQL, IF EXISTS against INFORMATION_SCHEMA runs the PPARA_LV select only when
            // that table exists. When no profile rows come back, the fixed paycode list below is
            // used instead.
            string SQL2 = @"IF (EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'PPARA_LV')) 
 BEGIN 
 SELECT* FROM PPARA_LV WHERE PROFILECODE = " + dbq.GetParamSyntax() + @"PROFILECODE
 END";
            DataTable _Dt2 = new DataTable();
            dbq.FillTable(SQL2, true, ref _Dt2, ProfileParams);

            // With no fetched rows, every total stays at its reset value of 0, and the profile
            // split is skipped as well.
            if (DbTableQry != null && DbTableQry.Rows.Count > 0)
            {

                // DataTable.Select filters the fetched rows in memory. Each total is written only
                // when at least one row matches.
                drw_amt = DbTableQry.Select("TRANSTYPE='NPL_DAY'");
                if ((drw_amt != null) && (drw_amt.Length > 0)) _NTOTAL_NPLDAY = drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"]));

                drw_amt = DbTableQry.Select("TRANSTYPE='NPL_DAY'");
                if ((drw_amt != null) && (drw_amt.Length > 0)) _NNPLFWL = drw_amt.Sum(x => x.IsNull("FREQUENCY") ? 0 : Convert.ToDouble(x["FREQUENCY"]));

                drw_amt = DbTableQry.Select("TRANSTYPE='NPL_DAY' AND PAYCODE='NPL Day-C'");
                if ((drw_amt != null) && (drw_amt.Length > 0)) _NNPLDAY = drw_amt.Sum(x => x.IsNull("FREQUENCY") ? 0 : Convert.ToDouble(x["FREQUENCY"]));

                drw_amt = DbTableQry.Select("TRANSTYPE='NPL_HOUR'");
                if ((drw_amt != null) && (drw_amt.Length > 0)) _NTOTAL_NPLHOUR = drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"]));

                drw_amt = DbTableQry.Select("TRANSTYPE='ABSENT'");
                if ((drw_amt != null) && (drw_amt.Length > 0)) _NTOTAL_ABSENT = drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"]));

                drw_amt = DbTableQry.Select("TRANSTYPE='ABSENT'");
                if ((drw_amt != null) && (drw_amt.Length > 0)) P_FREQ_TOTAL_ABSENT = drw_amt.Sum(x => x.IsNull("FREQUENCY") ? 0 : Convert.ToDouble(x["FREQUENCY"]));

                drw_amt = DbTableQry.Select("TRANSTYPE='ABSENT' AND PAYCODE='Absent-C'");
                if ((drw_amt != null) && (drw_amt.Length > 0)) _NABSENTDAY = drw_amt.Sum(x => x.IsNull("FREQUENCY") ? 0 : Convert.ToDouble(x["FREQUENCY"]));


                // Profile rows decide which paycodes feed NPL_OW and which feed NegativeAWWage,
                // based on their IS_FUND value.
                if (_Dt2 != null && _Dt2.Rows.Count > 0)
                {
                    // Each profile row maps one NPLCODE. Rows whose IS_FUND is neither "O" nor "A"
                    // add nothing.
                    for (int i = 0; i < _Dt2.Rows.Count; i++)
                    {
                        string P_PAYCODE = _Dt2.Rows[i]["NPLCODE"].ToString().Trim();
                        string P_ISFUND = _Dt2.Rows[i]["IS_FUND"].ToString().Trim();

                        // Rows with "O" add into NPL_OW.
                        if (P_ISFUND == "O")
                        {
                            drw_amt = DbTableQry.Select("TRANSTYPE='NPL_DAY' AND PAYCODE='" + P_PAYCODE + "'");
                            // continue stops at the first transaction type that has rows for this
                            // paycode. Example: if the code matches both NPL_DAY and ABSENT rows,
                            // only the NPL_DAY amounts are added.
                            if ((drw_amt != null) && (drw_amt.Length > 0)) { NPL_OW += drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"])); continue; }

                            drw_amt = DbTableQry.Select("TRANSTYPE='NPL_HOUR' AND PAYCODE='" + P_PAYCODE + "'");
                            if ((drw_amt != null) && (drw_amt.Length > 0)) { NPL_OW += drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"])); continue; }

                            drw_amt = DbTableQry.Select("TRANSTYPE='ABSENT' AND PAYCODE='" + P_PAYCODE + "'");
                            if ((drw_amt != null) && (drw_amt.Length > 0)) { NPL_OW += drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"])); continue; }

                            continue;
                        }
                        // Rows with "A" add into NegativeAWWage, checking transaction types in the
                        // same first-match order.
                        if (P_ISFUND == "A")
                        {
                            drw_amt = DbTableQry.Select("TRANSTYPE='NPL_DAY' AND PAYCODE='" + P_PAYCODE + "'");
                            if ((drw_amt != null) && (drw_amt.Length > 0)) { NegativeAWWage += drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"])); continue; }

                            drw_amt = DbTableQry.Select("TRANSTYPE='NPL_HOUR' AND PAYCODE='" + P_PAYCODE + "'");
                            if ((drw_amt != null) && (drw_amt.Length > 0)) { NegativeAWWage += drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"])); continue; }

                            drw_amt = DbTableQry.Select("TRANSTYPE='ABSENT' AND PAYCODE='" + P_PAYCODE + "'");
                            if ((drw_amt != null) && (drw_amt.Length > 0)) { NegativeAWWage += drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"])); continue; }
                        }
                    }
                }
                else
                {

                    //NPL_OW
                    drw_amt = DbTableQry.Select("TRANSTYPE='NPL_DAY' AND PAYCODE='NPL Day-C'");
                    // Without profile rows, five fixed paycodes feed NPL_OW and five others feed
                    // NegativeAWWage. Each paycode's amounts are added independently, with no
                    // first-match stop.
                    if ((drw_amt != null) && (drw_amt.Length > 0)) NPL_OW += drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"]));

                    drw_amt = DbTableQry.Select("TRANSTYPE='NPL_HOUR' AND PAYCODE='NPL Hr-C'");
                    if ((drw_amt != null) && (drw_amt.Length > 0)) NPL_OW += drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"]));

                    drw_amt = DbTableQry.Select("TRANSTYPE='ABSENT' AND PAYCODE='Absent-C'");
                    if ((drw_amt != null) && (drw_amt.Length > 0)) NPL_OW += drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"]));

                    drw_amt = DbTableQry.Select("TRANSTYPE='ABSENT' AND PAYCODE='Absent-N'");
                    if ((drw_amt != null) && (drw_amt.Length > 0)) NPL_OW += drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"]));

                    drw_amt = DbTableQry.Select("TRANSTYPE='NPL_DAY' AND PAYCODE='NPL Day-N'");
                    if ((drw_amt != null) && (drw_amt.Length > 0)) NPL_OW += drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"]));

                    //NegativeAWWage
                    drw_amt = DbTableQry.Select("TRANSTYPE='NPL_DAY' AND PAYCODE='NPL Day-L'");
                    if ((drw_amt != null) && (drw_amt.Length > 0)) NegativeAWWage += drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"]));

                    drw_amt = DbTableQry.Select("TRANSTYPE='NPL_HOUR' AND PAYCODE='NPL Hr-L'");
                    if ((drw_amt != null) && (drw_amt.Length > 0)) NegativeAWWage += drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"]));

                    drw_amt = DbTableQry.Select("TRANSTYPE='ABSENT' AND PAYCODE='Absent-L'");
                    if ((drw_amt != null) && (drw_amt.Length > 0)) NegativeAWWage += drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"]));

                    drw_amt = DbTableQry.Select("TRANSTYPE='ABSENT' AND PAYCODE='Absent-O'");
                    if ((drw_amt != null) && (drw_amt.Length > 0)) NegativeAWWage += drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"]));

                    drw_amt = DbTableQry.Select("TRANSTYPE='NPL_DAY' AND PAYCODE='NPL Day-O'");
                    if ((drw_amt != null) && (drw_amt.Length > 0)) NegativeAWWage += drw_amt.Sum(x => Convert.ToDouble(x["AMT_EE"]));

                }




            }

            // Runs even when no rows were fetched. In that case both addends are 0.
            _NNPLFWL += P_FREQ_TOTAL_ABSENT;

            dbq = null;

            drw_amt = null;
            // Releases the fetched rows once every total has been taken from them.
            DbTableQry.Dispose();



            // The same combination and sign-symmetric rounding as in CalPayTrxTotalDeduction.
            NTOTAL_NPL = NTOTAL_NPLDAY + NTOTAL_NPLHOUR + NTOTAL_ABSENT;

            // lib is not created in this method, so it must already hold a Library instance.
            if (NTOTAL_NPL < 0)
            {
                NTOTAL_NPL = (lib.FltRound(lib.FltRound(Math.Abs(NTOTAL_NPL), 8), 2) * -1);
            }
            else
            {
                NTOTAL_NPL = lib.FltRound(lib.FltRound(NTOTAL_NPL, 8), 2);
            }

            // NPL_OW is rounded the same way. NegativeAWWage is left unrounded.
            if (NPL_OW < 0)
            {
                NPL_OW = (lib.FltRound(lib.FltRound(Math.Abs(NPL_OW), 8), 2) * -1);
            }
            else
            {
                NPL_OW = lib.FltRound(lib.FltRound(NPL_OW, 8), 2);
            }
        }

        /// <summary>
        /// Adds NPL_OW into the ordinary, total CPF and MSO wages. It adds again on every call, so
        /// calling it twice counts NPL_OW twice.
        /// </summary>
        protected void CalPayTrxTotalAllowance()
        {
            NCPFORDWAGE += NPL_OW;
            NCPFWAGE += NPL_OW;
            NMSOWAGE += NPL_OW;



        }

        /// <summary>
        /// Adds NTOTAL_NPL to FCPFWAGE and NPL_OW to FCPFOWWAGE, and copies the adjusted figures
        /// into the contract_ members before any conversion.
        /// </summary>
        protected void MultiCurrencyCpfWage()
        {
            FCPFWAGE += NTOTAL_NPL;
            FCPFOWWAGE += NPL_OW;
            contract_cpfwage = FCPFWAGE;
            contract_aw = FCPFAWWAGE;
            contract_ow = FCPFOWWAGE;
            // Trim throws if IS_MULTI_CURRENCY is null. When the value is not "MULTI", the
            // N-prefixed wages are left untouched.
            if (IS_MULTI_CURRENCY.Trim() == "MULTI")
            {
                // When the currency differs from the local one, each wage is multiplied by
                // NEXRATE_LOCAL and rounded with Math.Round, which defaults to round-half-to-even.
                // Example: 1234.56 × 1.35 = 1666.656, which becomes 1666.66.
                if (FCURR_CODE != LOCAL_CURR_CODE)
                {
                    NCPFWAGE = FCPFWAGE * NEXRATE_LOCAL;
                    NCPFORDWAGE = FCPFOWWAGE * NEXRATE_LOCAL;
                    NCPFAWWAGE = FCPFAWWAGE * NEXRATE_LOCAL;
                    NCPFWAGE = Math.Round(NCPFWAGE, 2);
                    NCPFORDWAGE = Math.Round(NCPFORDWAGE, 2);
                    NCPFAWWAGE = Math.Round(NCPFAWWAGE, 2);
                }
                else
                {
                    // When the currency is already local, the values are copied as they are, with
                    // no rounding.
                    NCPFWAGE = FCPFWAGE;
                    NCPFORDWAGE = FCPFOWWAGE;
                    NCPFAWWAGE = FCPFAWWAGE;
                }
            }
        }

        /// <summary>
        /// Returns a working-day count for the period.
        /// </summary>
        protected double GetWorkingDay_EndMonth()
        {
            double XWORKDAY = 0;
            _P_HTRX P_HTRX = new _P_HTRX(this.CONNECTIONS, TRANSACTIONS);
            // For CYCLE "B" or "S", the count is the FREQUENCY of the record keyed by EMPCODE,
            // PERIOD, "E" and TRIAL_RAN. If that record does not load, the result stays 0.
            if ((CYCLE == "B") || (CYCLE == "S"))
            {
                if (P_HTRX.LoadByKey(EMPCODE, PERIOD, "E", TRIAL_RAN)) XWORKDAY = P_HTRX.FREQUENCY;


            }
            else
            {
                // For any other cycle, the count is the sum of the first-half and second-half
                // working days.
                XWORKDAY = WORKDAYFHALF + WORKDAYSHALF;
            }
            return XWORKDAY;
        }

        /// <summary>
        /// Divides V1 by NEXRATE and rounds to two places. Example: 135 with a rate of 1.35 gives
        /// 100.
        /// </summary>
        protected double RevertConvertAmount(double V1)
        {
            double REVERTCONVERTAMOUNT = 0;
            // A rate of zero or below returns 0 rather than dividing.
            if (NEXRATE > 0)
                REVERTCONVERTAMOUNT = this.lib.FltRound((V1 / NEXRATE), 2);
            return REVERTCONVERTAMOUNT;
        }


    }
}
