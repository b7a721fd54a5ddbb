/*
 * Gathers one employee's pay figures for a given PERIOD, CYCLE and trial flag from the payroll
 * transaction tables. GetAllWages runs a series of scalar queries on P_HTRX through the page's
 * CONNECTIONS and TRANSACTIONS. It packs the results into a single-row DataTable whose columns
 * depend on the session's country, currency mode and company setting. The four smaller getters
 * each open their own connection with NewConnection, read through a data-access object and call
 * EndConnection before returning one number. All of them key on the page's EMPCODE, PERIOD, CYCLE
 * and TRIALMODE values.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : EPayrollBasePage
    {
        #region protected Functions

        /// <summary>
        /// Returns a table with exactly one row of Double columns. It does not call NewConnection
        /// itself, so its queries run on whatever CONNECTIONS and TRANSACTIONS hold when it is
        /// called. Each figure is read by a separate ExecuteScalar call into a local variable
        /// passed by ref; the locals are then copied into the row at the end. A query exception is
        /// rethrown, so the caller gets no partial table.
        /// </summary>
        protected DataTable GetAllWages()
        {
            // Columns are added before NewRow is called, so the row carries every column added
            // below; a column added after NewRow would not be on this row.
            DataTable dt = new DataTable();
            DataRow dr;
            // Base-currency totals; each keeps its 0 start value unless its query runs, for
            // example the VOLCPF figures when the company setting is not "BS".
            double dblTotalAllow = 0;
            double dblTotalDeduct = 0;
            double dblCPFEmplyee = 0;
            double dblCPFEmployer = 0;
            double dblSDF = 0;
            double dblFWL = 0;
            double dblGrossWage = 0;
            double dblCPFWage = 0;
            double dblNetWage = 0;
            double dblMSO = 0;


            // Filled only when the session country is "INDONESIA", the same condition that adds
            // their columns.
            double dblJKN_EE = 0;
            double dblJKN_ER = 0;
            double dblJPEE = 0;
            double dblJPER = 0;


            // Foreign-amount figures read from the FAMOUNT_EE and FAMOUNT_ER fields, queried only
            // in "MULTI" currency mode; otherwise they are written to the row as 0.
            double dblF_CPFEE = 0;
            double dblF_CPFER = 0;
            double dblF_FWL = 0;
            double dblF_SDF = 0;
            double dblF_TotalAlloW = 0;
            double dblF_TotalDed = 0;
            double dblF_MSO = 0;

            // Read from the CV_AMT_EE field of the CPF_WAGE row, and only in "MULTI" mode.
            double dblV_CPFWage = 0;

            double dblVolEE = 0;
            double dblVolER = 0;
            double dblF_VolEE = 0;
            double dblF_VolER = 0;

            // The columns are typed as Double so each one can be assigned the double locals and a
            // plain 0 directly.
            dt.Columns.Add("TOTALALLOWANCE", System.Type.GetType("System.Double"));
            dt.Columns.Add("TOTALDEDUCTION", System.Type.GetType("System.Double"));
            dt.Columns.Add("CPFEMPLOYEE", System.Type.GetType("System.Double"));
            dt.Columns.Add("CPFEMPLOYER", System.Type.GetType("System.Double"));
            dt.Columns.Add("FWL", System.Type.GetType("System.Double"));
            dt.Columns.Add("SDF", System.Type.GetType("System.Double"));
            dt.Columns.Add("GROSSWAGE", System.Type.GetType("System.Double"));
            dt.Columns.Add("CPFWAGE", System.Type.GetType("System.Double"));
            dt.Columns.Add("NETTWAGE", System.Type.GetType("System.Double"));
            // TOTALBONUS is never filled by a query; it stays DBNull until the bonus step below
            // sets it to 0.
            dt.Columns.Add("TOTALBONUS", System.Type.GetType("System.Double"));
            dt.Columns.Add("F_CPFEE", System.Type.GetType("System.Double")); //foreign
            dt.Columns.Add("F_CPFER", System.Type.GetType("System.Double")); //foreign
            dt.Columns.Add("F_FWL", System.Type.GetType("System.Double"));  //foreign
            dt.Columns.Add("F_SDF", System.Type.GetType("System.Double"));  //foreign
            dt.Columns.Add("F_TOTALALW", System.Type.GetType("System.Double")); //foreign
            dt.Columns.Add("F_TOTALDED", System.Type.GetType("System.Double")); //foreign
            dt.Columns.Add("CV_CPFWAGE", System.Type.GetType("System.Double"));
            dt.Columns.Add("MSO", System.Type.GetType("System.Double"));
            dt.Columns.Add("F_MSO", System.Type.GetType("System.Double"));

            // These four columns exist only for Indonesia, and the later assignments to them sit
            // behind the same test, because writing to a missing column name would throw.
            if (EPayrollSession.Country == "INDONESIA")
            {
                dt.Columns.Add("JKN_ER", System.Type.GetType("System.Double"));
                dt.Columns.Add("JKN_EE", System.Type.GetType("System.Double"));
                dt.Columns.Add("JPEE", System.Type.GetType("System.Double"));
                dt.Columns.Add("JPER", System.Type.GetType("System.Double"));
            }
            // The voluntary-contribution columns are always present, so callers can read them
            // whatever the company setting; they hold 0 unless the "BS" queries run.
            dt.Columns.Add("VOLEE", System.Type.GetType("System.Double"));
            dt.Columns.Add("VOLER", System.Type.GetType("System.Double"));
            dt.Columns.Add("F_VOLEE", System.Type.GetType("System.Double"));
            dt.Columns.Add("F_VOLER", System.Type.GetType("System.Double"));




            dr = dt.NewRow();

            // Named parameters shared by every query below; each SQL text refers to them through
            // GetParamSyntax plus the key name, so the keys here must match those names exactly.
            Dictionary<String, Object> dicPara = new Dictionary<String, Object>();
            dicPara.Add("EMPCODE", EMPCODE.Trim());
            dicPara.Add("PERIOD", PERIOD.Trim());
            dicPara.Add("CYCLE", CYCLE.Trim());
            // TRIALMODE is added without trimming; it is the value the single-row WAGES lookups
            // compare TRIAL_RUN against.
            dicPara.Add("TRIAL_RUN", TRIALMODE);
            // YEAR comes from the first four characters of PERIOD: "202403" gives 2024. Substring
            // throws when PERIOD is shorter than four characters, and Convert.ToInt32 throws when
            // those characters are not digits; both cases fall back to the current year.
            try
            {
                dicPara.Add("YEAR", Convert.ToInt32(PERIOD.Substring(0, 4).Trim()));
            }
            catch
            {
                dicPara.Add("YEAR", Convert.ToInt32(DateTime.Now.Year.ToString().Substring(0, 4).Trim()));
            }

            // The database helper is given the page's existing connection and transaction rather
            // than opening its own, so these reads take part in the same transaction as the page's
            // other work.
            Lorrerex.DbUtil.DbConnect DBConnect = new Lorrerex.DbUtil.DbConnect();
            DBConnect.dbConn = this.CONNECTIONS;
            DBConnect.dbTrans = this.TRANSACTIONS;
            DBConnect.DbSource = (int)Lorrerex.DbUtil.DbConnect.SourceType.Payroll;

            try
            {
                // The trial branch counts only rows flagged TRIAL_RUN='T'. The other branch counts
                // rows whose flag is anything else or NULL, so unflagged rows count as a final
                // run.
                if (TRIALMODE == 'T')
                {
                    // Sums the non-negative allowance amounts into the total allowance. PAYCODE
                    // values starting with BONU and allowances marked IS_NPITEM='T' are left out.
                    // The LEFT OUTER JOIN keeps transactions with no ALLOWNCE row: for them YEAR
                    // and IS_NPITEM are NULL, and both IS NULL tests accept them. The YEAR test
                    // picks the allowance entry for the period's year.
                    DBConnect.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("P_HTRX.AMT_EE") + ")AMT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE " +
                                         "WHERE P_HTRX.PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND " +
                                         "P_HTRX.TRANSTYPE='ALLOW' AND " + DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " >= 0 AND " + DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " IS NOT NULL " +
                                         "AND P_HTRX.TRIAL_RUN='T' AND P_HTRX.PAYCODE NOT LIKE 'BONU%' " +
                                         "AND (ALLOWNCE.YEAR=" + DBConnect.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);",
                                         false, ref dblTotalAllow, dicPara);

                    // Same filters as the allowance sum, but it keeps only negative amounts, so
                    // the deduction total is zero or negative. For example, -20 and -5 give -25.
                    DBConnect.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("P_HTRX.AMT_EE") + ")AMT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE " +
                                         "WHERE P_HTRX.PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND " +
                                         "P_HTRX.TRANSTYPE='ALLOW' AND " + DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " < 0 AND " + DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " IS NOT NULL " +
                                         "AND P_HTRX.TRIAL_RUN='T' AND P_HTRX.PAYCODE NOT LIKE 'BONU%' " +
                                         "AND (ALLOWNCE.YEAR=" + DBConnect.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);",
                                         false, ref dblTotalDeduct, dicPara);

                    // In multi-currency mode the same positive and negative split is repeated on
                    // FAMOUNT_EE, the foreign amount.
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        DBConnect.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("P_HTRX.FAMOUNT_EE") + ")FAMOUNT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE " +
                                         "WHERE P_HTRX.PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND " +
                                         "P_HTRX.TRANSTYPE='ALLOW' AND " + DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " >= 0 AND " + DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " IS NOT NULL " +
                                         "AND P_HTRX.TRIAL_RUN='T' AND P_HTRX.PAYCODE NOT LIKE 'BONU%' " +
                                         "AND (ALLOWNCE.YEAR=" + DBConnect.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);",
                                         false, ref dblF_TotalAlloW, dicPara);

                        DBConnect.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("P_HTRX.FAMOUNT_EE") + ")FAMOUNT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE " +
                                         "WHERE P_HTRX.PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND " +
                                         "P_HTRX.TRANSTYPE='ALLOW' AND " + DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " < 0 AND " + DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " IS NOT NULL " +
                                         "AND P_HTRX.TRIAL_RUN='T' AND P_HTRX.PAYCODE NOT LIKE 'BONU%' " +
                                         "AND (ALLOWNCE.YEAR=" + DBConnect.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);",
                                         false, ref dblF_TotalDed, dicPara);
                    }
                }
                else
                {
                    // Non-trial counterpart of the allowance sum above; only the TRIAL_RUN
                    // condition differs.
                    DBConnect.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("P_HTRX.AMT_EE") + ")AMT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE " +
                                         "WHERE P_HTRX.PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND " +
                                         "P_HTRX.TRANSTYPE='ALLOW' AND " + DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " >= 0 AND " + DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " IS NOT NULL " +
                                         "AND (P_HTRX.TRIAL_RUN<>'T' OR P_HTRX.TRIAL_RUN IS NULL) AND P_HTRX.PAYCODE NOT LIKE 'BONU%' " +
                                         "AND (ALLOWNCE.YEAR=" + DBConnect.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);",
                                         false, ref dblTotalAllow, dicPara);

                    DBConnect.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("P_HTRX.AMT_EE") + ") AMT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE " +
                                         "WHERE P_HTRX.PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND " +
                                         "P_HTRX.TRANSTYPE='ALLOW' AND " + DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " < 0 AND " + DoEncryptDecryptForOperator("P_HTRX.AMT_EE", true) + " IS NOT NULL " +
                                         "AND (P_HTRX.TRIAL_RUN<>'T' OR P_HTRX.TRIAL_RUN IS NULL) AND P_HTRX.PAYCODE NOT LIKE 'BONU%' " +
                                         "AND (ALLOWNCE.YEAR=" + DBConnect.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);",
                                         false, ref dblTotalDeduct, dicPara);

                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        DBConnect.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("P_HTRX.FAMOUNT_EE") + ")FAMOUNT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE " +
                                         "WHERE P_HTRX.PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND " +
                                         "P_HTRX.TRANSTYPE='ALLOW' AND " + DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " >= 0 AND " + DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " IS NOT NULL " +
                                         "AND (P_HTRX.TRIAL_RUN<>'T' OR P_HTRX.TRIAL_RUN IS NULL) AND P_HTRX.PAYCODE NOT LIKE 'BONU%' " +
                                         "AND (ALLOWNCE.YEAR=" + DBConnect.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);",
                                         false, ref dblF_TotalAlloW, dicPara);

                        DBConnect.ExecuteScalar("SELECT SUM(" + DoSumDecrypt("P_HTRX.FAMOUNT_EE") + ") FAMOUNT_EE FROM P_HTRX LEFT OUTER JOIN ALLOWNCE ON P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE " +
                                         "WHERE P_HTRX.PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND P_HTRX.CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND P_HTRX.EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND " +
                                         "P_HTRX.TRANSTYPE='ALLOW' AND " + DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " < 0 AND " + DoEncryptDecryptForOperator("P_HTRX.FAMOUNT_EE", true) + " IS NOT NULL " +
                                         "AND (P_HTRX.TRIAL_RUN<>'T' OR P_HTRX.TRIAL_RUN IS NULL) AND P_HTRX.PAYCODE NOT LIKE 'BONU%' " +
                                         "AND (ALLOWNCE.YEAR=" + DBConnect.GetParamSyntax() + "YEAR OR ALLOWNCE.YEAR IS NULL) AND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL);",
                                         false, ref dblF_TotalDed, dicPara);
                    }
                }

                // Foreign-amount lookups. Each reads one field of the single WAGES row identified
                // by PAYCODE, and TRIAL_RUN is compared by equality with the TRIALMODE parameter.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    // The CPFEMP row holds both sides of one contribution: FAMOUNT_EE is read here
                    // for the employee share and FAMOUNT_ER just below for the employer share.
                    DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("FAMOUNT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                         "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPFEMP' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                         false, ref dblF_CPFEE, dicPara);

                    DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("FAMOUNT_ER", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                         "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPFEMP' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                         false, ref dblF_CPFER, dicPara);

                    DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("FAMOUNT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                         "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='FWL' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                         false, ref dblF_FWL, dicPara);

                    // SDF is taken from the employer-side field, whereas FWL above uses the
                    // employee-side field.
                    DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("FAMOUNT_ER", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                         "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='SDF' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                         false, ref dblF_SDF, dicPara);

                    DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("FAMOUNT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                         "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='ANLV_BAL' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                         false, ref dblF_MSO, dicPara);

                    // Fills CV_CPFWAGE from the CV_AMT_EE field of the CPF_WAGE row.
                    DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("CV_AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                         "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPF_WAGE' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                         false, ref dblV_CPFWage, dicPara);

                    // The VOLCPF foreign amounts are read only when the session's
                    // Customize_Company is "BS"; otherwise F_VOLEE and F_VOLER stay 0.
                    if (EPayrollSession.Customize_Company == "BS")
                    {
                        DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("FAMOUNT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                                   "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='VOLCPF' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                                   false, ref dblF_VolEE, dicPara);

                        DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("FAMOUNT_ER", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                                   "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='VOLCPF' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                                   false, ref dblF_VolER, dicPara);
                    }
                }


                // Base-amount lookups run in every mode. Each reads one field of a WAGES row
                // picked by PAYCODE: AMT_EE for the employee side and AMT_ER for the employer side
                // of the same row.
                DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                      "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPFEMP' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                      false, ref dblCPFEmplyee, dicPara);

                DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                      "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPFEMP' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                      false, ref dblCPFEmployer, dicPara);

                DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                      "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='FWL' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                      false, ref dblFWL, dicPara);

                DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                      "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='SDF' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                      false, ref dblSDF, dicPara);

                // The ANLV_BAL row supplies the MSO figure.
                DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                      "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='ANLV_BAL' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                      false, ref dblMSO, dicPara);

                // This is the only lookup here that passes true as ExecuteScalar's second
                // argument; every other lookup passes false.
                DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                      "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='GROSS_WAGE' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                      true, ref dblGrossWage, dicPara);

                // Both branches send the same AMT_EE query, so CPFWAGE holds the base amount
                // whether or not multi-currency is on; the CV_AMT_EE figure read earlier is kept
                // in CV_CPFWAGE instead.
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("FAMOUNT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                      "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPF_WAGE' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                      false, ref dblCPFWage, dicPara);
                }
                else
                {
                    DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                      "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='CPF_WAGE' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                      false, ref dblCPFWage, dicPara);
                }



                DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                      "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='NETT_WAGE' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                      false, ref dblNetWage, dicPara);



                // The base-amount VOLCPF lookups use the same "BS" company test as their
                // foreign-amount counterparts above.
                if (EPayrollSession.Customize_Company == "BS")
                {
                    DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                                   "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='VOLCPF' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                                   false, ref dblVolEE, dicPara);

                    DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                                    "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='VOLCPF' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                                    false, ref dblVolER, dicPara);
                }


                // The JKN row fills JKN_EE and JKN_ER, and the JMP row fills JPEE and JPER, each
                // from its AMT_EE and AMT_ER fields.
                if (EPayrollSession.Country == "INDONESIA")
                {
                    DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                      "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='JKN' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                      false, ref dblJKN_EE, dicPara);

                    DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                     "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='JKN' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                     false, ref dblJKN_ER, dicPara);


                    DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_EE", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                     "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='JMP' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                     false, ref dblJPEE, dicPara);

                    DBConnect.ExecuteScalar("SELECT " + DoEncryptDecrypt("AMT_ER", true) + " FROM P_HTRX WHERE PERIOD=" + DBConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DBConnect.GetParamSyntax() + "CYCLE AND " +
                                     "EMPCODE=" + DBConnect.GetParamSyntax() + "EMPCODE AND TRANSTYPE='WAGES' AND PAYCODE='JMP' AND TRIAL_RUN=" + DBConnect.GetParamSyntax() + "TRIAL_RUN;",
                                     false, ref dblJPER, dicPara);
                }
            }
            catch (Exception ex) { string str = ex.Message.ToString(); throw; }

            // The new row's TOTALBONUS is still DBNull here, so ToString returns an empty string
            // and the value is set to 0. TOTALALLOWANCE then equals the queried total: 1500 minus
            // 0 gives 1500. F_TOTALALW is also set to 0 first, so it reads 0 when not in
            // multi-currency mode.
            try
            {
                if (string.IsNullOrEmpty(dr["TOTALBONUS"].ToString()))
                {
                    dr["TOTALBONUS"] = 0;
                }
                if (string.IsNullOrEmpty(dr["F_TOTALALW"].ToString()))
                {
                    dr["F_TOTALALW"] = 0;
                }
                dr["TOTALALLOWANCE"] = dblTotalAllow - Convert.ToDouble(dr["TOTALBONUS"]);
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    // The bonus is subtracted from the foreign total too, using the same
                    // TOTALBONUS value as the base total.
                    dr["F_TOTALALW"] = dblF_TotalAlloW - Convert.ToDouble(dr["TOTALBONUS"]);
                }
            }
            catch
            {
                // Fallback if the conversions above throw: the raw totals are stored without any
                // bonus subtraction.
                dr["TOTALALLOWANCE"] = dblTotalAllow;
                if (EPayrollSession.sMultiCurrency == "MULTI")
                {
                    dr["F_TOTALALW"] = dblF_TotalAlloW;
                }
            }
            // TOTALDEDUCTION keeps the negative sign from its query, so a caller adding it to the
            // allowance total gets the net of the two.
            dr["TOTALDEDUCTION"] = dblTotalDeduct;
            dr["CPFEMPLOYEE"] = dblCPFEmplyee;
            dr["CPFEMPLOYER"] = dblCPFEmployer;
            dr["FWL"] = dblFWL;
            dr["SDF"] = dblSDF;
            dr["GROSSWAGE"] = dblGrossWage;
            dr["CPFWAGE"] = dblCPFWage;
            dr["NETTWAGE"] = dblNetWage;

            // The foreign columns are written in every mode; outside "MULTI" they receive the 0
            // start values.
            dr["F_CPFEE"] = dblF_CPFEE;
            dr["F_CPFER"] = dblF_CPFER;
            dr["F_FWL"] = dblF_FWL;
            dr["F_SDF"] = dblF_SDF;
            dr["F_TOTALDED"] = dblF_TotalDed;

            dr["CV_CPFWAGE"] = dblV_CPFWage;
            dr["MSO"] = dblMSO;
            dr["F_MSO"] = dblF_MSO;

            // Guarded by the same country test that added these columns, because assigning to a
            // column name the table lacks would throw.
            if (EPayrollSession.Country == "INDONESIA")
            {
                dr["JKN_ER"] = dblJKN_ER;
                dr["JKN_EE"] = dblJKN_EE;
                dr["JPEE"] = dblJPEE;
                dr["JPER"] = dblJPER;
            }

            // Always written, because these columns are added in every case; without the "BS"
            // setting they hold 0.
            dr["VOLEE"] = dblVolEE;
            dr["VOLER"] = dblVolER;
            dr["F_VOLEE"] = dblF_VolEE;
            dr["F_VOLER"] = dblF_VolER;


            // The row is attached only after all fields are set, so the returned table always has
            // exactly one row.
            dt.Rows.Add(dr);
            return dt;
        }


        /// <summary>
        /// Adds up the non-negative AMT_EE values of the employee's _P_DTRXAW rows for the page
        /// key. PAYCODE values beginning with BONU and rows with IS_NPITEM "T" are skipped. It
        /// returns 0 when LoadByKey finds nothing. Example: rows ALW1=100, BONUS1=50 and ALW2=-20
        /// give 100.
        /// </summary>
        protected double GetTotalAllow()
        {
            double dbltotalAllow = 0.00;

            // The data object is built after NewConnection, so it receives the CONNECTIONS and
            // TRANSACTIONS values set at that point; EndConnection follows the loop.
            NewConnection(false);
            Lorrerex.PayrollCore.DataAccess._P_DTRXAW TRXAW = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(this.CONNECTIONS, this.TRANSACTIONS);
            // The loop runs RowCount times from the first row, moving forward with MoveNext.
            // Rewind puts the cursor at the start before the first read.
            if (TRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                TRXAW.Rewind();
                for (int i = 0; i < TRXAW.RowCount; i++)
                {
                    // The length test comes first because Substring(0, 4) throws on a code shorter
                    // than four characters. ToUpper makes the BONU check case-insensitive, so
                    // "bonus1" is skipped as well.
                    if ((TRXAW.PAYCODE.Length < 4 || TRXAW.PAYCODE.Substring(0, 4).ToUpper() != "BONU") && TRXAW.IS_NPITEM != "T")
                    {
                        // Negative amounts are left for GetTotalDeduct, so a row counts in at most
                        // one of the two totals.
                        if (TRXAW.AMT_EE >= 0)
                        {
                            dbltotalAllow += TRXAW.AMT_EE;
                        }
                    }
                    TRXAW.MoveNext();
                }
            }
            EndConnection();
            return dbltotalAllow;
        }

        /// <summary>
        /// Sums the negative AMT_EE values of the same _P_DTRXAW rows, skipping IS_NPITEM "T". The
        /// result is zero or negative, for example -25 for -20 and -5. It returns 0 when no rows
        /// load.
        /// </summary>
        protected double GetTotalDeduct()
        {
            double dbltotalDeduct = 0.00;
            NewConnection(false);
            Lorrerex.PayrollCore.DataAccess._P_DTRXAW TRXAW = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(this.CONNECTIONS, this.TRANSACTIONS);
            if (TRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                TRXAW.Rewind();
                for (int i = 0; i < TRXAW.RowCount; i++)
                {
                    // Unlike GetTotalAllow, this test applies no BONU paycode filter, so a
                    // negative bonus row is included.
                    if (TRXAW.AMT_EE < 0 && TRXAW.IS_NPITEM != "T")
                    {
                        dbltotalDeduct += TRXAW.AMT_EE;
                    }
                    TRXAW.MoveNext();
                }
            }
            EndConnection();
            return dbltotalDeduct;
        }

        /// <summary>
        /// Returns the employee side of the CPFEMP transaction for the page key, or 0 when no such
        /// row loads. It opens and closes its own connection for each call.
        /// </summary>
        protected double GetCPFEmployee()
        {
            double dblCPFEE = 0.00;
            NewConnection(false);
            Lorrerex.PayrollCore.DataAccess._P_HTRX HTRX = new Lorrerex.PayrollCore.DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);
            // The key includes the literal "CPFEMP" paycode and TRIALMODE, so trial and non-trial
            // runs are read separately.
            if (HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPFEMP", TRIALMODE))
            {
                dblCPFEE = HTRX.AMT_EE;
            }
            EndConnection();
            return dblCPFEE;
        }

        /// <summary>
        /// Reads the same CPFEMP row as GetCPFEmployee but returns AMT_ER, the employer side.
        /// Calling both loads that row twice on two separate connections.
        /// </summary>
        protected double GetCPFEmployer()
        {
            double dblCPFER = 0.00;
            NewConnection(false);
            Lorrerex.PayrollCore.DataAccess._P_HTRX HTRX = new Lorrerex.PayrollCore.DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);
            // When LoadByKey finds no row, dblCPFER keeps its 0.00 start value and that is
            // returned.
            if (HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPFEMP", TRIALMODE))
            {
                dblCPFER = HTRX.AMT_ER;
            }
            EndConnection();
            return dblCPFER;
        }

        #endregion
    }
}
