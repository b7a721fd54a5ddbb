/*
 * Computes one employee's pay summary for a given period, cycle and trial-run mode, mostly by
 * reading totals and single wage lines from the P_HTRX transaction table. GetAllWages gathers
 * everything in one pass over the page's existing CONNECTIONS and TRANSACTIONS and returns a
 * one-row DataTable. That table gains foreign-currency figures and Indonesia-only columns
 * depending on session settings. The smaller Get* helpers each fetch one figure through the
 * data-access classes, bracketing a single load between NewConnection(false) and EndConnection.
 * All of them key on the page's EMPCODE, PERIOD, CYCLE and TRIALMODE members, so those must be set
 * before any call.
 */
#region Using Directives

using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.eSolution.ePayroll.Core;
#endregion

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailspecial : EPayrollBasePage, ICallbackEventHandler
    {
        /// <summary>
        /// Builds a single-row table of pay figures. Each figure starts as 0 in a local double, is
        /// passed by ref to an ExecuteScalar call, and is copied into the row at the end. So a
        /// figure whose query is skipped by a branch, or never reached after an error, reads 0. It
        /// uses CONNECTIONS and TRANSACTIONS as they stand and neither opens nor closes them, so
        /// the caller must have them in place.
        /// </summary>
        protected DataTable GetAllWages()
        {
            DataTable dTable = new DataTable();
            DataRow row;
            // The F-prefixed totals are read from the FAMOUNT_* columns and are only queried when
            // the session's multi-currency setting is MULTI; otherwise they stay 0.
            double dTOTALALLOW = 0;
            double dTOTALDED = 0;
            double dCPFEE = 0;
            double dCPFER = 0;
            double dFWL = 0;
            double dSDF = 0;
            double dGROSSWAGE = 0;
            double dCPFWAGE = 0;
            double dNETTWAGE = 0;
            double dFCPFEE = 0;
            double dFCPFER = 0;
            double dFFWL = 0;
            double dFSDF = 0;
            double dFTOTALALW = 0;
            double dFTOTALDED = 0;
            double dCVCPFWAGE = 0;
            double dMSO = 0;
            double dFMSO = 0;

            // Indonesia-only figures, queried and written only when the session country is
            // INDONESIA, in step with the optional columns added below.
            double dJKNER = 0;
            double dJKNEE = 0;
            double dJPEE = 0;
            double dJPER = 0;

            // Every column is typed Double, so each value assigned later must convert to double.
            // TOTALBONUS is declared here, but no query in this method fills it.
            dTable.Columns.Add("TOTALALLOWANCE", System.Type.GetType("System.Double"));
            dTable.Columns.Add("TOTALDEDUCTION", System.Type.GetType("System.Double"));
            dTable.Columns.Add("CPFEMPLOYEE", System.Type.GetType("System.Double"));
            dTable.Columns.Add("CPFEMPLOYER", System.Type.GetType("System.Double"));
            dTable.Columns.Add("FWL", System.Type.GetType("System.Double"));
            dTable.Columns.Add("SDF", System.Type.GetType("System.Double"));
            dTable.Columns.Add("GROSSWAGE", System.Type.GetType("System.Double"));
            dTable.Columns.Add("CPFWAGE", System.Type.GetType("System.Double"));
            dTable.Columns.Add("NETTWAGE", System.Type.GetType("System.Double"));
            dTable.Columns.Add("TOTALBONUS", System.Type.GetType("System.Double"));
            dTable.Columns.Add("F_CPFEE", System.Type.GetType("System.Double"));
            dTable.Columns.Add("F_CPFER", System.Type.GetType("System.Double"));
            dTable.Columns.Add("F_FWL", System.Type.GetType("System.Double"));
            dTable.Columns.Add("F_SDF", System.Type.GetType("System.Double"));
            dTable.Columns.Add("F_TOTALALW", System.Type.GetType("System.Double"));
            dTable.Columns.Add("F_TOTALDED", System.Type.GetType("System.Double"));
            dTable.Columns.Add("CV_CPFWAGE", System.Type.GetType("System.Double"));
            dTable.Columns.Add("MSO", System.Type.GetType("System.Double"));
            dTable.Columns.Add("F_MSO", System.Type.GetType("System.Double"));

            // These four columns exist only for Indonesia. Code reading JKN_ER, JKN_EE, JPEE or
            // JPER from the returned table must check the country first, because indexing a
            // DataRow by a missing column name throws.
            if (EPayrollSession.Country == "INDONESIA")
            {
                dTable.Columns.Add("JKN_ER", System.Type.GetType("System.Double"));
                dTable.Columns.Add("JKN_EE", System.Type.GetType("System.Double"));
                dTable.Columns.Add("JPEE", System.Type.GetType("System.Double"));
                dTable.Columns.Add("JPER", System.Type.GetType("System.Double"));
            }

            // The row takes its schema from the table but is only added after all values are set.
            // Until then its columns hold DBNull, which the bonus step below relies on.
            row = dTable.NewRow();

            // Named parameters shared by every query; each query refers to them as
            // GetParamSyntax() plus the key name. The Trim calls throw if EMPCODE, PERIOD or CYCLE
            // is null, before any query runs.
            System.Collections.Generic.Dictionary<string, object> sqlparam = new System.Collections.Generic.Dictionary<string, object>();
            sqlparam.Add("EMPCODE", EMPCODE.Trim());
            sqlparam.Add("PERIOD", PERIOD.Trim());
            sqlparam.Add("CYCLE", CYCLE.Trim());
            sqlparam.Add("TRIAL_RUN", TRIALMODE);

            // YEAR is the first four characters of PERIOD converted to an integer. If PERIOD is
            // shorter than four characters, or those characters are not digits, the try throws and
            // the current year is used instead. Because the conversion runs before Add, YEAR is
            // never added twice.
            try
            {
                sqlparam.Add("YEAR", System.Convert.ToInt32(PERIOD.Substring(0, 4).Trim()));
            }
            catch
            {
                sqlparam.Add("YEAR", System.Convert.ToInt32(System.DateTime.Now.Year.ToString().Substring(0, 4).Trim()));
            }


            DbConnect dbconn = new DbConnect();
            dbconn.dbConn = CONNECTIONS;
            dbconn.dbTrans = TRANSACTIONS;
            dbconn.DbSource = 1; // To ensure that the sql statements are generated for the right datasource

            // Any exception here stops the remaining queries: figures already read keep their
            // values and the rest stay 0.
            try
            {
                // Trial mode sums only rows with TRIAL_RUN='T'. The else branch sums rows whose
                // TRIAL_RUN is any other value or NULL. Apart from that test, both branches use
                // the same filters.
                if (TRIALMODE == 'T')
                {
                    // Sums non-negative allowance amounts, leaving out paycodes starting with
                    // BONU, allowances flagged IS_NPITEM='T', and allowances of another YEAR.
                    // Because of the LEFT OUTER JOIN, a transaction with no matching ALLOWNCE
                    // record has NULL YEAR and IS_NPITEM and is still counted. The amount column
                    // goes through DoSumDecrypt for the sum and DoEncryptDecryptForOperator for
                    // the comparisons rather than being used raw.
                    dbconn.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("P_HTRX.AMT_EE") + ")AMT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE WHERE "
                        + "P_HTRX.PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND P_HTRX.TRANSTYPE='ALLOW' AND "
                        + this.DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " >= 0 "
                        + "AND " + this.DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " IS NOT NULL AND P_HTRX.TRIAL_RUN='T' AND P_HTRX.PAYCODE NOT LIKE 'BONU%' AND (ALLOWNCE.YEAR=" + dbconn.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) "
                        + " AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);", false, ref dTOTALALLOW, sqlparam);
                    // Same filters with the sign reversed, so the deduction total is zero or
                    // negative and a zero amount counts only under the allowance query. Example:
                    // amounts 100, -30 and 0 give TOTALALLOW 100 and TOTALDED -30.
                    dbconn.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("P_HTRX.AMT_EE") + ")AMT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE WHERE "
                        + "P_HTRX.PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND P_HTRX.TRANSTYPE='ALLOW' AND "
                        + this.DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " < 0 "
                        + "AND " + this.DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " IS NOT NULL AND P_HTRX.TRIAL_RUN='T' AND P_HTRX.PAYCODE NOT LIKE 'BONU%' "
                        + "AND (ALLOWNCE.YEAR=" + dbconn.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);"
                        , false, ref dTOTALDED, sqlparam);

                    // Repeats the allowance and deduction sums over FAMOUNT_EE to fill the
                    // foreign-currency totals.
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        dbconn.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("P_HTRX.FAMOUNT_EE") + ")FAMOUNT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE WHERE "
                           + "P_HTRX.PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND P_HTRX.TRANSTYPE='ALLOW' AND "
                           + this.DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " >= 0 "
                           + "AND " + this.DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " IS NOT NULL AND P_HTRX.TRIAL_RUN='T' AND P_HTRX.PAYCODE NOT LIKE 'BONU%' AND (ALLOWNCE.YEAR=" + dbconn.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) "
                           + " AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);", false, ref dFTOTALALW, sqlparam);
                        dbconn.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("P_HTRX.FAMOUNT_EE") + ")FAMOUNT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE WHERE "
                           + "P_HTRX.PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND P_HTRX.TRANSTYPE='ALLOW' AND "
                           + this.DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " < 0 "
                           + "AND " + this.DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " IS NOT NULL AND P_HTRX.TRIAL_RUN='T' AND P_HTRX.PAYCODE NOT LIKE 'BONU%' "
                           + "AND (ALLOWNCE.YEAR=" + dbconn.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);"
                           , false, ref dFTOTALDED, sqlparam);
                    }
                }
                else
                {
                    // Non-trial allowance sum; its TRIAL_RUN test accepts NULL as well as any
                    // value other than 'T'.
                    dbconn.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("P_HTRX.AMT_EE") + ")AMT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE WHERE "
                        + "P_HTRX.PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND P_HTRX.TRANSTYPE='ALLOW' AND "
                        + this.DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " >= 0 "
                        + "AND " + this.DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " IS NOT NULL AND (P_HTRX.TRIAL_RUN<>'T' OR P_HTRX.TRIAL_RUN IS NULL) "
                        + "AND P_HTRX.PAYCODE NOT LIKE 'BONU%' AND (ALLOWNCE.YEAR=" + dbconn.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) "
                        + " AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);", false, ref dTOTALALLOW, sqlparam);
                    dbconn.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("P_HTRX.AMT_EE") + ")AMT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE WHERE "
                        + "P_HTRX.PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND P_HTRX.TRANSTYPE='ALLOW' AND "
                        + this.DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " < 0 "
                        + "AND " + this.DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " IS NOT NULL "                        
                        + "AND (P_HTRX.TRIAL_RUN<>'T' OR P_HTRX.TRIAL_RUN IS NULL) "
                        + "AND P_HTRX.PAYCODE NOT LIKE 'BONU%' AND (ALLOWNCE.YEAR=" + dbconn.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) "
                        + " AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);", false, ref dTOTALDED, sqlparam);

                    // Foreign-currency sums for the non-trial case, with the same filters as the
                    // local-currency ones above.
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        dbconn.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("P_HTRX.FAMOUNT_EE") + ")FAMOUNT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE WHERE "
                           + "P_HTRX.PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND P_HTRX.TRANSTYPE='ALLOW' AND "
                           + this.DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " >= 0 "
                           + "AND " + this.DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " IS NOT NULL AND (P_HTRX.TRIAL_RUN<>'T' OR P_HTRX.TRIAL_RUN IS NULL) AND P_HTRX.PAYCODE NOT LIKE 'BONU%' "
                           + "AND (ALLOWNCE.YEAR=" + dbconn.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) "
                           + " AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);", false, ref dFTOTALALW, sqlparam);

                        dbconn.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("P_HTRX.FAMOUNT_EE") + ") FAMOUNT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE WHERE "
                           + "P_HTRX.PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND P_HTRX.TRANSTYPE='ALLOW' AND "
                           + this.DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " < 0 "
                           + "AND " + this.DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " IS NOT NULL "
                           + "AND (P_HTRX.TRIAL_RUN<>'T' OR P_HTRX.TRIAL_RUN IS NULL) AND P_HTRX.PAYCODE NOT LIKE 'BONU%' "
                           + "AND (ALLOWNCE.YEAR=" + dbconn.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) "
                           + " AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);", false, ref dFTOTALDED, sqlparam);
                    }
                }

                // Single-value reads of WAGES lines, each chosen by PAYCODE. Unlike the sums
                // above, these match TRIAL_RUN by equality with TRIALMODE, so under SQL comparison
                // rules a row whose TRIAL_RUN is NULL is not matched. Employer CPF and SDF come
                // from FAMOUNT_ER, the others from FAMOUNT_EE, and CV_CPFWAGE from CV_AMT_EE of
                // the CPF_WAGE line.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("FAMOUNT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPFEMP' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dFCPFEE, sqlparam);
                    dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("FAMOUNT_ER", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPFEMP' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dFCPFER, sqlparam);
                    dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("FAMOUNT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='FWL' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dFFWL, sqlparam);
                    dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("FAMOUNT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='ANLV_BAL' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dFMSO, sqlparam);
                    dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("FAMOUNT_ER", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='SDF' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dFSDF, sqlparam);
                    dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("CV_AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPF_WAGE' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dCVCPFWAGE, sqlparam);
                }

                // Local-currency reads. The CPFEMP line gives both employee (AMT_EE) and employer
                // (AMT_ER) CPF, SDF is taken from AMT_ER, and the ANLV_BAL line fills MSO.
                dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPFEMP' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dCPFEE, sqlparam);
                dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPFEMP' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dCPFER, sqlparam);
                dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='FWL' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dFWL, sqlparam);
                dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='ANLV_BAL' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dMSO, sqlparam);
                dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='SDF' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dSDF, sqlparam);
                // Only this query passes true as the second ExecuteScalar argument; every other
                // query here passes false.
                dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='GROSS_WAGE' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", true, ref dGROSSWAGE, sqlparam);

                // CPFWAGE comes from FAMOUNT_EE when multi-currency is on and from AMT_EE
                // otherwise, so its currency follows the session setting.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("FAMOUNT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPF_WAGE' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dCPFWAGE, sqlparam);
                }
                else
                {
                    dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPF_WAGE' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dCPFWAGE, sqlparam);
                }

                dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='NETT_WAGE' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dNETTWAGE, sqlparam);

                // The JKN and JMP lines each give an employee amount (AMT_EE) and an employer
                // amount (AMT_ER).
                if (EPayrollSession.Country == "INDONESIA")
                {
                    dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='JKN' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dJKNEE, sqlparam);
                    dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='JKN' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dJKNER, sqlparam);
                    dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='JMP' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dJPEE, sqlparam);
                    dbconn.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX WHERE PERIOD=" + dbconn.GetParamSyntax() + "PERIOD AND CYCLE=" + dbconn.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbconn.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='JMP' AND TRIAL_RUN=" + dbconn.GetParamSyntax() + "TRIAL_RUN;", false, ref dJPER, sqlparam);
                }
            }
            catch (Exception err)
            {
                // The exception is discarded, so the caller still gets a normal table built from
                // whatever figures were read before the failure.
                err.Message.ToString();
            }

            // TOTAL BONUS ALLOWANCES WILL NOT BE INCLUDED IN TOTAL ALLOWANCES
            try
            {
                // On a freshly created row TOTALBONUS is DBNull, whose string form is empty, so it
                // is set to 0 here. Since nothing else writes it, TOTALALLOWANCE ends up equal to
                // dTOTALALLOW; for example, 100 - 0 = 100.
                if (string.IsNullOrEmpty(row["TOTALBONUS"].ToString()))
                {
                    row["TOTALBONUS"] = 0;
                }

                // F_TOTALALW is likewise set to 0 first and keeps that value unless the
                // multi-currency step below overwrites it.
                if (string.IsNullOrEmpty(row["F_TOTALALW"].ToString()))
                {
                    row["F_TOTALALW"] = 0;
                }

                row["TOTALALLOWANCE"] = dTOTALALLOW - System.Convert.ToDouble(row["TOTALBONUS"]);

                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    row["F_TOTALALW"] = dFTOTALALW - System.Convert.ToDouble(row["TOTALBONUS"]);
                }
            }
            catch
            {
                // If reading or converting TOTALBONUS fails, the raw totals are stored without any
                // subtraction.
                row["TOTALALLOWANCE"] = dTOTALALLOW;

                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    row["F_TOTALALW"] = dFTOTALALW;
                }
            }

            // The remaining figures are copied as they stand: each was either set by its query or
            // is still 0.
            row["TOTALDEDUCTION"] = dTOTALDED;
            row["CPFEMPLOYEE"] = dCPFEE;
            row["CPFEMPLOYER"] = dCPFER;
            row["FWL"] = dFWL;
            row["SDF"] = dSDF;
            row["GROSSWAGE"] = dGROSSWAGE;
            row["CPFWAGE"] = dCPFWAGE;
            row["NETTWAGE"] = dNETTWAGE;
            row["F_CPFEE"] = dFCPFEE;
            row["F_CPFER"] = dFCPFER;
            row["F_FWL"] = dFFWL;
            row["F_SDF"] = dFSDF;
            row["F_TOTALDED"] = dFTOTALDED;
            row["CV_CPFWAGE"] = dCVCPFWAGE;

            // Written only for Indonesia, because only then were these columns added; writing them
            // otherwise would throw.
            if (EPayrollSession.Country == "INDONESIA")
            {
                row["JKN_ER"] = dJKNER;
                row["JKN_EE"] = dJKNEE;
                row["JPEE"] = dJPEE;
                row["JPER"] = dJPER;
            }

            row["MSO"] = dMSO;
            row["F_MSO"] = dFMSO;

            // Exactly one row is added, so callers read row 0.
            dTable.Rows.Add(row);

            return dTable;
        }

        /// <summary>
        /// Adds up the non-negative AMT_EE values of the records _P_DTRXAW loads for the employee,
        /// period, cycle and trial mode. It skips paycodes starting with BONU in any letter case
        /// and records flagged IS_NPITEM='T', and returns 0 when LoadByKey finds nothing.
        /// </summary>
        protected double GetTotalAllow()
        {
            double dTOTAL_ALLOW = 0;

            // Job initiate a connection to the DB
            this.NewConnection(false);

            // Calling _P_DTRXAW get allowance
            _P_DTRXAW _Hdtrx = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

            if (_Hdtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                _Hdtrx.Rewind();
                for (int i = 0; i < _Hdtrx.RowCount; i++)
                {
                    // The length check keeps Substring from throwing on paycodes shorter than four
                    // characters; such codes are never treated as bonuses.
                    if (_Hdtrx.PAYCODE.Length >= 4)
                    {
                        if (_Hdtrx.PAYCODE.Substring(0, 4).ToUpper() == "BONU")
                        {
                            // The cursor must move before continue. The for counter alone does not
                            // advance the record, so without MoveNext every remaining iteration
                            // would read the same bonus record.
                            _Hdtrx.MoveNext();
                            continue;
                        }
                    }

                    if (_Hdtrx.IS_NPITEM != "T")
                    {
                        // Negative amounts are left to GetTotalDeduct, and a zero adds nothing.
                        // Example: lines of 100, -30 and a BONUS1 line of 50 give 100.
                        if (_Hdtrx.AMT_EE >= 0)
                        {
                            dTOTAL_ALLOW += _Hdtrx.AMT_EE;
                        }
                    }
                    _Hdtrx.MoveNext();
                }
            }

            // To close the connection
            this.EndConnection();

            return dTOTAL_ALLOW;
        }

        /// <summary>
        /// Sums the negative AMT_EE values of records not flagged IS_NPITEM='T', so the result is
        /// zero or negative. It applies no BONU test, so a negative line with a BONU paycode is
        /// included here, unlike in the SQL deduction total.
        /// </summary>
        protected double GetTotalDeduct()
        {
            double dTOTAL_DED = 0;

            // Job initiate a connection to the DB
            this.NewConnection(false);

            // Calling _P_DTRXAW get deduction
            _P_DTRXAW _Ddtrx = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

            if (_Ddtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                _Ddtrx.Rewind();
                for (int i = 0; i < _Ddtrx.RowCount; i++)
                {                   
                    if (_Ddtrx.AMT_EE < 0 && _Ddtrx.IS_NPITEM!="T")
                    {
                        dTOTAL_DED += _Ddtrx.AMT_EE;
                    }
                    _Ddtrx.MoveNext();
                }
            }

            // To close the connection
            this.EndConnection();

            return dTOTAL_DED;
        }

        /// <summary>
        /// Returns AMT_EE of the CPFEMP wage line, or 0 when LoadByKey finds none. GetCPFEmployer
        /// loads the same line for AMT_ER, so each call makes its own connection and load.
        /// </summary>
        protected double GetCPFEmployee()
        {
            double dCPF_EE = 0;

            // Job initiate a connection to the DB
            this.NewConnection(false);

            // Calling _P_HTRX get CPF employee
            _P_HTRX _dtrxcpf = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            if (_dtrxcpf.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPFEMP", TRIALMODE))
            {
                dCPF_EE = _dtrxcpf.AMT_EE;
            }

            // To close the connection
            this.EndConnection();

            return dCPF_EE;
        }

        /// <summary>
        /// Reads the employer side, AMT_ER, of the same CPFEMP line that GetCPFEmployee uses.
        /// </summary>
        protected double GetCPFEmployer()
        {
            double dCPF_ER = 0;

            // Job initiate a connection to the DB
            this.NewConnection(false);

            // Calling _P_HTRX get CPF employer
            _P_HTRX _dtrxcpf = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            if (_dtrxcpf.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPFEMP", TRIALMODE))
            {
                dCPF_ER = _dtrxcpf.AMT_ER;
            }

            // To close the connection
            this.EndConnection();

            return dCPF_ER;
        }

        /// <summary>
        /// FWL is taken from AMT_EE of the FWL line, as in the dFWL query of GetAllWages.
        /// </summary>
        protected double GetFWL()
        {
            double dGET_FWL = 0;

            // Job initiate a connection to the DB
            this.NewConnection(false);

            // Calling _P_HTRX get FWL
            _P_HTRX _dtrxcpf = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            if (_dtrxcpf.LoadByKey(PERIOD, CYCLE, EMPCODE, "FWL", TRIALMODE))
            {
                dGET_FWL = _dtrxcpf.AMT_EE;
            }

            // To close the connection
            this.EndConnection();

            return dGET_FWL;
        }

        /// <summary>
        /// SDF is taken from AMT_ER, not AMT_EE, as in the dSDF query of GetAllWages.
        /// </summary>
        protected double GetSDF()
        {
            double dGET_SDF = 0;

            // Job initiate a connection to the DB
            this.NewConnection(false);

            // Calling _P_HTRX get SDF
            _P_HTRX _dtrxsdf = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            if (_dtrxsdf.LoadByKey(PERIOD, CYCLE, EMPCODE, "SDF", TRIALMODE))
            {
                dGET_SDF = _dtrxsdf.AMT_ER;
            }

            // To close the connection
            this.EndConnection();

            return dGET_SDF;
        }

        /// <summary>
        /// Returns AMT_EE of the GROSS_WAGE line, or 0 when that line is absent.
        /// </summary>
        protected double GetGrossWage()
        {
            double dGROSS_WAGE = 0;

            // Job initiate a connection to the DB
            this.NewConnection(false);

            // Calling _P_HTRX get gross wage
            _P_HTRX _dtrxGW = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            if (_dtrxGW.LoadByKey(PERIOD, CYCLE, EMPCODE, "GROSS_WAGE", TRIALMODE))
            {
                dGROSS_WAGE = _dtrxGW.AMT_EE;
            }

            // To close the connection
            this.EndConnection();

            return dGROSS_WAGE;
        }

        /// <summary>
        /// Reads the AMT_EE property whatever the multi-currency setting, whereas GetAllWages takes
        /// CPFWAGE from FAMOUNT_EE when that setting is MULTI.
        /// </summary>
        protected double GetCPFWage()
        {
            double dCPF_WAGE = 0;

            // Job initiate a connection to the DB
            this.NewConnection(false);

            // Calling _P_HTRX get CPF wage
            _P_HTRX _dtrxCW = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            if (_dtrxCW.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPF_WAGE", TRIALMODE))
            {
                dCPF_WAGE = _dtrxCW.AMT_EE;
            }

            // To close the connection
            this.EndConnection();

            return dCPF_WAGE;
        }

        /// <summary>
        /// JKN employee amount from AMT_EE; GetJKNEmployer reads the employer side of the same
        /// line.
        /// </summary>
        protected double GetJKNEmployee()
        {
            double dJKN_EE = 0;

            // Job initiate a connection to the DB
            this.NewConnection(false);

            // Calling _P_HTRX get JKN employee
            _P_HTRX _dtrxJKN_EE = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            if (_dtrxJKN_EE.LoadByKey(PERIOD, CYCLE, EMPCODE, "JKN", TRIALMODE))
            {
                dJKN_EE = _dtrxJKN_EE.AMT_EE;
            }

            // To close the connection
            this.EndConnection();

            return dJKN_EE;
        }

        /// <summary>
        /// Loads the same JKN line as GetJKNEmployee and returns AMT_ER.
        /// </summary>
        protected double GetJKNEmployer()
        {
            double dJKN_ER = 0;

            // Job initiate a connection to the DB
            this.NewConnection(false);

            // Calling _P_HTRX get JKN employer
            _P_HTRX _dtrxJKN_EE = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            if (_dtrxJKN_EE.LoadByKey(PERIOD, CYCLE, EMPCODE, "JKN", TRIALMODE))
            {
                dJKN_ER = _dtrxJKN_EE.AMT_ER;
            }

            // To close the connection
            this.EndConnection();

            return dJKN_ER;
        }

        /// <summary>
        /// Returns AMT_EE of the JMP line, the figure GetAllWages stores as JPEE; it returns 0 when
        /// the line is absent.
        /// </summary>
        protected double GetJPEmployee()
        {
            double dJP_EE = 0;

            // Job initiate a connection to the DB
            this.NewConnection(false);

            // Calling _P_HTRX get JP employee
            _P_HTRX _dtrxJKN_EE = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

            if (_dtrxJKN_EE.LoadByKey(PERIOD, CYCLE, EMPCODE, "JMP", TRIALMODE))
            {
                dJP_EE = _dtrxJKN_EE.AMT_EE;
            }

            // To close the connection
            this.EndConnection();

            return dJP_EE;
        }
    }
}
