/*
 * Works out one employee's pay figures for the page's EMPCODE, PERIOD, CYCLE and TRIALMODE from
 * the P_HTRX transaction records. GetAllWages gathers every figure into a one-row DataTable in a
 * single pass. It reuses the connection and transaction the page already holds, so the caller must
 * have set CONNECTIONS and TRANSACTIONS first. The smaller Get helpers each return one figure and
 * open and close their own connection through NewConnection and EndConnection. Throughout,
 * non-negative allowance amounts count as allowances and negative ones as deductions, and items
 * flagged IS_NPITEM 'T' are left out. Indonesia adds JKN and JMP figures, and multi-currency mode
 * adds foreign-amount (F_) figures.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Collections.Generic;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil.Web.UI.WebControls;
using Lorrerex.PayrollCore.DataAccess;

using Lorrerex.Solution.Shared;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;

using Lorrerex.PayrollCore;
using FlexCel.Core;
using FlexCel;
using Lorrerex.eSolution.ePayroll.Adapter;


namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage, ICallbackEventHandler
    {
        #region PayTransaction
        /// <summary>
        /// Returns a table holding exactly one row of totals for the current employee, period,
        /// cycle and trial mode. It never calls NewConnection, so it relies on the page's open
        /// connection and transaction. Any query failure is rethrown, and then no table is
        /// returned.
        /// </summary>
        protected DataTable GetAllWages()
        {
            // Every column is typed Double so it can take the double totals assigned at the end.
            // The F_ columns only get non-zero values in multi-currency mode.
            DataTable dt = new DataTable();
            dt.Columns.Add("TOTALALLOWANCE", System.Type.GetType("System.Double"));
            dt.Columns.Add("TOTALDEDUCTION", System.Type.GetType("System.Double"));
            dt.Columns.Add("CPFEMPLOYEE", System.Type.GetType("System.Double"));
            dt.Columns.Add("CPFEMPLOYER", System.Type.GetType("System.Double"));
            dt.Columns.Add("FWL", System.Type.GetType("System.Double"));
            dt.Columns.Add("SDF", System.Type.GetType("System.Double"));
            dt.Columns.Add("GROSSWAGE", System.Type.GetType("System.Double"));
            dt.Columns.Add("CPFWAGE", System.Type.GetType("System.Double"));
            dt.Columns.Add("NETTWAGE", System.Type.GetType("System.Double"));
            dt.Columns.Add("TOTALBONUS", System.Type.GetType("System.Double"));
            dt.Columns.Add("F_CPFEE", System.Type.GetType("System.Double"));
            dt.Columns.Add("F_CPFER", System.Type.GetType("System.Double"));
            dt.Columns.Add("F_FWL", System.Type.GetType("System.Double"));
            dt.Columns.Add("F_SDF", System.Type.GetType("System.Double"));
            dt.Columns.Add("F_TOTALALW", System.Type.GetType("System.Double"));
            dt.Columns.Add("F_TOTALDED", System.Type.GetType("System.Double"));
            dt.Columns.Add("CV_CPFWAGE", System.Type.GetType("System.Double"));
            // The same country test guards the assignments near the end. Keep the two in step:
            // writing to a column that was never added makes the DataRow indexer throw.
            if (EPayrollSession.Country == "INDONESIA")
            {
                dt.Columns.Add("JKN_ER", System.Type.GetType("System.Double"));
                dt.Columns.Add("JKN_EE", System.Type.GetType("System.Double"));
                dt.Columns.Add("JPEE", System.Type.GetType("System.Double"));
                dt.Columns.Add("JPER", System.Type.GetType("System.Double"));
            }
            // The MSO pair exists for every country and is filled from the ANLV_BAL pay code.
            dt.Columns.Add("MSO", System.Type.GetType("System.Double"));
            dt.Columns.Add("F_MSO", System.Type.GetType("System.Double"));


            // NewRow gives every column DBNull until it is set. The bonus step below depends on
            // this when it reads TOTALBONUS before anything has been written to it.
            DataRow dr = dt.NewRow();


            // Each accumulator starts at zero and is filled by reference through ExecuteScalar.
            // The F_ and CV_ values are only queried in multi-currency mode, and the four
            // Indonesian ones only for Indonesia, so otherwise they are written out as 0.
            double d_totalALW = 0.0;
            double d_totalDED = 0.0;
            double d_cpfee = 0;
            double d_cpfer = 0;
            double d_fwl = 0;
            double d_sdf = 0;
            double d_grosswage = 0;
            double d_cpfwage = 0;
            double d_netwage = 0;
            double d_f_cpfee = 0;
            double d_f_cpfer = 0;
            double d_f_fwl = 0;
            double d_f_sdf = 0;
            double d_f_totalALW = 0.0;
            double d_f_totalDED = 0.0;
            double d_cv_cpfwage = 0;
            double d_jkn_er = 0, d_jkn_ee = 0, d_jpee = 0, d_jper = 0;
            double d_mso = 0, d_f_mso = 0;


            // One parameter set serves every query below. Each key matches a placeholder made from
            // GetParamSyntax plus the same name. The key values are trimmed before binding, so
            // stored keys must equal the trimmed form. TRIAL_RUN is bound as the raw mode
            // character.
            System.Collections.Generic.Dictionary<string, object> dicParam = new System.Collections.Generic.Dictionary<string, object>();
            dicParam.Add("EMPCODE", EMPCODE.Trim());
            dicParam.Add("PERIOD", PERIOD.Trim());
            dicParam.Add("CYCLE", CYCLE.Trim());
            dicParam.Add("TRIAL_RUN", TRIALMODE);
            // YEAR is taken from the first four characters of PERIOD and is used only by the
            // allowance sums to match ALLOWNCE.YEAR. If PERIOD is shorter than four characters or
            // does not start with digits, Substring or Convert throws and the catch supplies a
            // fallback.
            try
            {
                dicParam.Add("YEAR", Convert.ToInt32(PERIOD.Substring(0, 4).Trim()));
            }
            catch
            {
                // The current year always has four digits here, so Substring(0, 4) leaves it
                // unchanged and YEAR becomes the server clock's year.
                dicParam.Add("YEAR", Convert.ToInt32(DateTime.Now.Year.ToString().Substring(0, 4).Trim()));
            }



            // Binding the page's connection and transaction means these reads run inside whatever
            // transaction the page has open, so they see its uncommitted changes.
            DbConnect dbCon = new DbConnect();
            dbCon.dbConn = CONNECTIONS;
            dbCon.dbTrans = TRANSACTIONS;
            dbCon.DbSource = 1;
            try
            {
                // In trial mode the sums count only rows whose TRIAL_RUN is 'T'. Otherwise they
                // count every row that is not 'T', including rows where TRIAL_RUN is null.
                // Allowance rows are split by sign: amounts of zero or more go to d_totalALW and
                // negative ones to d_totalDED, so a -30 adjustment raises deductions rather than
                // lowering allowances. Pay codes starting with BONU are skipped. The left join
                // keeps transactions with no ALLOWNCE row, because the null YEAR and IS_NPITEM
                // tests let them through.
                if (TRIALMODE == 'T')
                {
                    //Check Allowance
                    dbCon.ExecuteScalar("SELECT SUM(" + base.DoSumDecrypt("P_HTRX.AMT_EE") + ")AMT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE " +
                        " WHERE P_HTRX.PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND P_HTRX.TRANSTYPE='ALLOW' AND " + base.DoEncryptDecryptForOperator("P_HTRX.AMT_EE",true) + " >= 0 AND " + base.DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " IS NOT NULL " +
                        " AND P_HTRX.TRIAL_RUN='T' " +
                        " AND P_HTRX.PAYCODE NOT LIKE 'BONU%' " +
                        " AND (ALLOWNCE.YEAR=" + dbCon.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) " +
                        " AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);", false, ref d_totalALW, dicParam);
                    // The deduction total keeps its sign. For example, rows of -30 and -20 give
                    // -50, and that value goes into TOTALDEDUCTION unchanged.
                    dbCon.ExecuteScalar("SELECT SUM(" + base.DoSumDecrypt("P_HTRX.AMT_EE") + ")AMT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE " +
                        " WHERE P_HTRX.PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND P_HTRX.TRANSTYPE='ALLOW' AND " + base.DoEncryptDecryptForOperator("P_HTRX.AMT_EE",true) + " < 0 AND " + base.DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " IS NOT NULL " +
                        " AND P_HTRX.TRIAL_RUN='T' " +
                        " AND P_HTRX.PAYCODE NOT LIKE 'BONU%' " +
                        " AND (ALLOWNCE.YEAR=" + dbCon.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) " +
                        " AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);", false, ref d_totalDED, dicParam);

                    // Multi-currency mode repeats both sums over FAMOUNT_EE with the same filters,
                    // filling the foreign totals d_f_totalALW and d_f_totalDED.
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        dbCon.ExecuteScalar("SELECT SUM(" + base.DoSumDecrypt("P_HTRX.FAMOUNT_EE") + ")FAMOUNT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE " +
                        " WHERE P_HTRX.PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND P_HTRX.TRANSTYPE='ALLOW' AND " + base.DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " >= 0 AND " + base.DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " IS NOT NULL " +
                        " AND P_HTRX.TRIAL_RUN='T' " +
                        " AND P_HTRX.PAYCODE NOT LIKE 'BONU%' " +
                        " AND (ALLOWNCE.YEAR=" + dbCon.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) " +
                        " AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);", false, ref d_f_totalALW, dicParam);

                        dbCon.ExecuteScalar("SELECT SUM(" + base.DoSumDecrypt("P_HTRX.FAMOUNT_EE") + ")FAMOUNT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE " +
                        " WHERE P_HTRX.PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND P_HTRX.TRANSTYPE='ALLOW' AND " + base.DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " < 0 AND " + base.DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " IS NOT NULL " +
                        " AND P_HTRX.TRIAL_RUN='T' " +
                        " AND P_HTRX.PAYCODE NOT LIKE 'BONU%' " +
                        " AND (ALLOWNCE.YEAR=" + dbCon.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) " +
                        " AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);", false, ref d_f_totalDED, dicParam);
                    }
                }
                else
                {
                    //Check Allowance
                        dbCon.ExecuteScalar("SELECT SUM(" + base.DoSumDecrypt("P_HTRX.AMT_EE") + ")AMT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE " +
                        " WHERE P_HTRX.PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND P_HTRX.TRANSTYPE='ALLOW' AND " + base.DoEncryptDecryptForOperator("P_HTRX.AMT_EE",true) + " >= 0 AND " + base.DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " IS NOT NULL " +
                        " AND (P_HTRX.TRIAL_RUN<>'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                        " AND P_HTRX.PAYCODE NOT LIKE 'BONU%' " +
                        " AND (ALLOWNCE.YEAR=" + dbCon.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) " +
                        " AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);", false, ref d_totalALW, dicParam);
                        // Same sign split and exclusions as the trial branch. Only the TRIAL_RUN
                        // filter differs.
                        dbCon.ExecuteScalar("SELECT SUM(" + base.DoSumDecrypt("P_HTRX.AMT_EE") + ")AMT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE " +
                        " WHERE P_HTRX.PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND P_HTRX.TRANSTYPE='ALLOW' AND " + base.DoEncryptDecryptForOperator("P_HTRX.AMT_EE",true) + " < 0 AND " + base.DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " IS NOT NULL " +
                        " AND (P_HTRX.TRIAL_RUN<>'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                        " AND P_HTRX.PAYCODE NOT LIKE 'BONU%' " +
                        " AND (ALLOWNCE.YEAR=" + dbCon.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) " +
                        " AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);", false, ref d_totalDED, dicParam);

                        if (EPayrollSession.sMultiCurrency == "MULTI")
                        {
                            dbCon.ExecuteScalar("SELECT SUM(" + base.DoSumDecrypt("P_HTRX.FAMOUNT_EE") + ")FAMOUNT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE " +
                            " WHERE P_HTRX.PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND P_HTRX.TRANSTYPE='ALLOW' AND " + base.DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " >= 0 AND " + base.DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " IS NOT NULL " +
                            " AND (P_HTRX.TRIAL_RUN<>'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                            " AND P_HTRX.PAYCODE NOT LIKE 'BONU%' " +
                            " AND (ALLOWNCE.YEAR=" + dbCon.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) " +
                            " AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);", false, ref d_f_totalALW, dicParam);

                            dbCon.ExecuteScalar("SELECT SUM(" + base.DoSumDecrypt("P_HTRX.FAMOUNT_EE") + ") FAMOUNT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE " +
                            " WHERE P_HTRX.PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND P_HTRX.TRANSTYPE='ALLOW' AND " + base.DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " < 0 AND " + base.DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " IS NOT NULL " +
                            " AND (P_HTRX.TRIAL_RUN<>'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                            " AND P_HTRX.PAYCODE NOT LIKE 'BONU%' " +
                            " AND (ALLOWNCE.YEAR=" + dbCon.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) " +
                            " AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);", false, ref d_f_totalDED, dicParam);
                        }
                    
                }



                // These lookups read one column from the WAGES row of a single pay code. The
                // CPFEMP row carries both the employee (EE) and employer (ER) share. SDF is read
                // from its ER side. CV_AMT_EE of CPF_WAGE goes into CV_CPFWAGE.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("FAMOUNT_EE", true) + " FROM P_HTRX" +
                        " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPFEMP' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_f_cpfee, dicParam);
                    dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("FAMOUNT_ER", true) + " FROM P_HTRX" +
                       " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPFEMP' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_f_cpfer, dicParam);
                    dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("FAMOUNT_EE", true) + " FROM P_HTRX" +
                       " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='FWL' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_f_fwl, dicParam);
                    // The ANLV_BAL pay code feeds the MSO columns.
                    dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("FAMOUNT_EE", true) + " FROM P_HTRX" +
    " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='ANLV_BAL' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_f_mso, dicParam);

                   
                    dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("FAMOUNT_ER", true) + " FROM P_HTRX" +
                       " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='SDF' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_f_sdf, dicParam);

                    dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("CV_AMT_EE", true) + " FROM P_HTRX" +
                       " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPF_WAGE' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_cv_cpfwage, dicParam);
                }
      

                // These base-amount lookups run in every mode. Unlike the sums above, they compare
                // TRIAL_RUN for equality with the bound mode character, so a row whose TRIAL_RUN
                // is null is not matched in non-trial mode.
                dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX" +
                    " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPFEMP' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_cpfee, dicParam);
                dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX" +
                   " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPFEMP' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_cpfer, dicParam);
                dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX" +
                   " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='FWL' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_fwl, dicParam);
                dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX" +
 " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='ANLV_BAL' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_mso, dicParam);

                dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX" +
                   " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='SDF' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_sdf, dicParam);
                // This is the only lookup here that passes true as ExecuteScalar's second
                // argument.
                dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX" +
                    " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='GROSS_WAGE' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", true, ref d_grosswage, dicParam);
                // The CPFWAGE column takes FAMOUNT_EE in multi-currency mode and AMT_EE otherwise,
                // so which amount it holds depends on the mode.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("FAMOUNT_EE", true) + " FROM P_HTRX" +
                    " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPF_WAGE' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_cpfwage, dicParam);
                }
                else
                {
                    dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX" +
                    " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPF_WAGE' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_cpfwage, dicParam);
                }


                dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX" +
                    " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='NETT_WAGE' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_netwage, dicParam);
                // For Indonesia, the JKN row fills the JKN_EE and JKN_ER columns, and the JMP row
                // fills JPEE and JPER.
                if (EPayrollSession.Country == "INDONESIA")
                {
                    dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX" +
    " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='JKN' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_jkn_ee, dicParam);
                    dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX" +
                    " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='JKN' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_jkn_er, dicParam);
                    dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX" +
                  " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='JMP' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_jpee, dicParam);
                    dbCon.ExecuteScalar("SELECT " + base.DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX" +
                    " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='JMP' AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN;", false, ref d_jper, dicParam);
                }

            }
            catch (Exception)
            {
                // The bare throw rethrows the original exception with its stack trace intact, so
                // the caller sees the database error and no partial table.
                throw;
            }

            try
            {
                 // TOTALBONUS is never set before this point, so it is still DBNull, ToString
                 // gives an empty string, and it becomes 0.
                 if (string.IsNullOrEmpty(dr["TOTALBONUS"].ToString()))
                 {
                     dr["TOTALBONUS"] = 0;
                 }
                 // Setting 0 here means F_TOTALALW holds 0 instead of DBNull when multi-currency
                 // mode is off.
                 if (string.IsNullOrEmpty(dr["F_TOTALALW"].ToString()))
                 {
                     dr["F_TOTALALW"] = 0;
                 }
                 // With TOTALBONUS at 0, the allowance total passes through unchanged. For
                 // example, 1500 - 0 = 1500.
                 dr["TOTALALLOWANCE"] = d_totalALW - Convert.ToDouble(dr["TOTALBONUS"]);
                 if (EPayrollSession.sMultiCurrency == "MULTI")
                 {
                     // The foreign allowance total has the same TOTALBONUS value subtracted.
                     dr["F_TOTALALW"] = d_f_totalALW - Convert.ToDouble(dr["TOTALBONUS"]);
                 }
            }
            catch
            {
                // If reading or converting TOTALBONUS fails, the raw sums are stored with no
                // subtraction.
                dr["TOTALALLOWANCE"] = d_totalALW;
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    dr["F_TOTALALW"] = d_f_totalALW;
                }
            }


            // The rest are copied exactly as read. TOTALDEDUCTION stays negative or zero because
            // it is a sum of negative amounts.
            dr["TOTALDEDUCTION"] = d_totalDED;
            dr["CPFEMPLOYEE"] = d_cpfee;
            dr["CPFEMPLOYER"] = d_cpfer;
            dr["FWL"] = d_fwl;
            dr["SDF"] = d_sdf;
            dr["GROSSWAGE"] = d_grosswage;
            dr["CPFWAGE"] = d_cpfwage;
            dr["NETTWAGE"] = d_netwage;
            dr["F_CPFEE"] = d_f_cpfee;
            dr["F_CPFER"] = d_f_cpfer;
            dr["F_FWL"] = d_f_fwl;
            dr["F_SDF"] = d_f_sdf;
            dr["F_TOTALDED"] = d_f_totalDED;
            dr["CV_CPFWAGE"] = d_cv_cpfwage;
            dr["MSO"] = d_mso;
            dr["F_MSO"] = d_f_mso;

            // This must match the column guard at the top. Otherwise these four names do not exist
            // in the table.
            if (EPayrollSession.Country == "INDONESIA")
            {
                dr["JKN_ER"] = d_jkn_er;
                dr["JKN_EE"] = d_jkn_ee;
                dr["JPEE"] = d_jpee;
                dr["JPER"] = d_jper;
            }


            // The row is added only after every value is set, so the returned table always has
            // exactly one fully filled row.
            dt.Rows.Add(dr);
            return dt;
        }

        /// <summary>
        /// Object-based counterpart of the allowance sum in GetAllWages. It loads the _P_DTRXAW
        /// rows for the page keys and trial mode and adds each non-negative AMT_EE from rows that
        /// are neither BONU codes nor flagged items. For example, rows of 100, 0, -20 and BONUS1 50
        /// give 100. It has no YEAR filter and returns 0 when nothing loads.
        /// </summary>
        protected double GetTotalAllow()
        {
            double d_wage = 0;
            // NewConnection must come before building the data-access object, because its
            // constructor takes CONNECTIONS and TRANSACTIONS. EndConnection closes it again before
            // returning.
            NewConnection(false);
            _P_DTRXAW dttrx = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            // When LoadByKey finds nothing, the loop is skipped and 0 is returned.
            if (dttrx.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                // Rewind moves to the first row. The field properties then read whichever row is
                // current, and MoveNext at the end of each pass steps to the next one, RowCount
                // times in all.
                dttrx.Rewind();
                for (int i = 0; i < dttrx.RowCount; i++)
                {
                    // The length test comes first so that Substring is never called on codes under
                    // four characters, such as "OT". ToUpper makes "bonus1" count as a BONU code
                    // too.
                    if (!(dttrx.PAYCODE.Length >= 4 && dttrx.PAYCODE.Substring(0, 4).ToUpper().Equals("BONU")))
                    {
                        if (dttrx.IS_NPITEM != "T")
                        {
                            // Zero amounts add nothing. Negative ones are left for GetTotalDeduct.
                            if (dttrx.AMT_EE >= 0)
                            {
                                d_wage += dttrx.AMT_EE;
                            }
                        }
                    }
                    dttrx.MoveNext();
                }
            }
            EndConnection();
            return d_wage;
        }

        /// <summary>
        /// Sums the negative AMT_EE values of unflagged rows, so the result is zero or below. For
        /// example, -20 and -5 give -25. Unlike GetTotalAllow and the SQL sums, it has no BONU
        /// test, so a negative bonus row is counted here.
        /// </summary>
        protected double GetTotalDeduct()
        {
            double d_wage = 0;
            NewConnection(false);
            _P_DTRXAW dttrx = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            if (dttrx.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                dttrx.Rewind();
                for (int i = 0; i < dttrx.RowCount; i++)
                {
                    // The sign is tested before the flag. Rows of zero or more never reach the
                    // sum.
                    if (dttrx.AMT_EE < 0)
                    {
                        if (dttrx.IS_NPITEM != "T")
                        {
                            d_wage += dttrx.AMT_EE;
                            
                        }
                    }
                    dttrx.MoveNext();
                }
            }
            EndConnection();
            return d_wage;
        }

        /// <summary>
        /// Reads the employee share from the single CPFEMP transaction for the page keys. It
        /// returns 0 when no such record loads.
        /// </summary>
        protected double GetCPFEmployee()
        {
            double d_wage = 0;
            NewConnection(false);
            _P_HTRX dttrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (dttrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPFEMP", TRIALMODE))
            {
                d_wage = dttrx.AMT_EE;
            }
            EndConnection();
            return d_wage;
        }

        /// <summary>
        /// Reads the same CPFEMP record as GetCPFEmployee but returns the employer share in AMT_ER.
        /// </summary>
        protected double GetCPFEmployer()
        {
            double d_wage = 0;
            NewConnection(false);
            _P_HTRX dttrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (dttrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPFEMP", TRIALMODE))
            {
                d_wage = dttrx.AMT_ER;
            }
            EndConnection();
            return d_wage;
        }

        /// <summary>
        /// Returns the FWL record's AMT_EE, or 0 if there is none.
        /// </summary>
        protected double GetFWL()
        {
            double d_wage = 0;
            NewConnection(false);
            _P_HTRX dttrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (dttrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "FWL", TRIALMODE))
            {
                d_wage = dttrx.AMT_EE;
            }
            EndConnection();
            return d_wage;
        }

        /// <summary>
        /// Reads SDF from the employer side, AMT_ER, the same field GetAllWages queries.
        /// </summary>
        protected double GetSDF()
        {
            double d_wage = 0;
            NewConnection(false);
            _P_HTRX dttrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (dttrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "SDF", TRIALMODE))
            {
                d_wage = dttrx.AMT_ER;
            }
            EndConnection();
            return d_wage;
        }


        /// <summary>
        /// Returns AMT_EE of the GROSS_WAGE record, or 0 when it is missing.
        /// </summary>
        protected double GetGrossWage()
        {
            double d_wage = 0;
            NewConnection(false);
            _P_HTRX dttrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (dttrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "GROSS_WAGE", TRIALMODE))
            {
                d_wage = dttrx.AMT_EE;
            }
            EndConnection();
            return d_wage;
        }

        /// <summary>
        /// Always returns AMT_EE, even in multi-currency mode, where GetAllWages fills CPFWAGE from
        /// FAMOUNT_EE instead.
        /// </summary>
        protected double GetCPFWage()
        {
            double d_wage = 0;
            NewConnection(false);
            _P_HTRX dttrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (dttrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPF_WAGE", TRIALMODE))
            {
                d_wage = dttrx.AMT_EE;
            }
            EndConnection();
            return d_wage;
        }

        /// <summary>
        /// Returns the employee share, AMT_EE, of the JKN record, or 0 when it is missing.
        /// </summary>
        protected double GetJKNEmployee()
        {
            double d_wage = 0;
            NewConnection(false);
            _P_HTRX dttrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (dttrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "JKN", TRIALMODE))
            {
                d_wage = dttrx.AMT_EE;
            }
            EndConnection();
            return d_wage;
        }

        /// <summary>
        /// Reads the same JKN record as GetJKNEmployee but returns its employer share in AMT_ER.
        /// </summary>
        protected double GetJKNEmployer()
        {
            double d_wage = 0;
            NewConnection(false);
            _P_HTRX dttrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (dttrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "JKN", TRIALMODE))
            {
                d_wage = dttrx.AMT_ER;
            }
            EndConnection();
            return d_wage;
        }

        /// <summary>
        /// Returns the employee share, AMT_EE, of the JMP record, which GetAllWages places in JPEE.
        /// It returns 0 when the record is missing.
        /// </summary>
        protected double GetJPEmployee()
        {
            double d_wage = 0;
            NewConnection(false);
            _P_HTRX dttrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (dttrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "JMP", TRIALMODE))
            {
                d_wage = dttrx.AMT_EE;
            }
            EndConnection();
            return d_wage;
        }

        #endregion

    }
}
