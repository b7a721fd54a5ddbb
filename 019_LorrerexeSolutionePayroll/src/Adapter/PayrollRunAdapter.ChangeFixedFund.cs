/*
 * Writes up to eight fixed pay-code rows for one employee in the table named by tablename, for one
 * period, cycle, batch group and trial-run flag. InsertChangeFund handles FIXED_SDF, FIXED_FWL,
 * FIXED_CPF_EE, FIXED_CPF_ER, FIXED_JKNEE, FIXED_JKNER, FIXED_JPEE and FIXED_JPER in that order,
 * and treats each one the same way. It loads that code's amounts into a shared parameter
 * dictionary, counts matching rows, and then deletes, inserts or updates. A zero amount removes
 * the row; a nonzero amount creates the row when absent or rewrites its amount columns when
 * present. Every write runs even after an earlier one returns false, and the method reports
 * success only when all eight succeed.
 */
#region

using System.Collections.Generic;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

#endregion

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : Class.BasePage
    {

        /// <summary>
        /// AMT_EE always receives the amount exactly as passed. FAMOUNT_EE and CV_AMT_EE receive
        /// the amount times EXRATE and the plain amount, but only when EXRATE is positive. Each of
        /// the eight amounts goes into the AMT_EE column of its own row, including the
        /// employer-side ones dCPFER, JKN_ER and JP_ER. AMT_ER is always written as zero.
        /// Department, cost centre, category, company, currency codes, rate and sErCPFRef reach the
        /// table only when a row is inserted.
        /// </summary>
        public bool InsertChangeFund(string sPERIOD, string sCYCLE, string sEMPCODE, string sDEPARTMENT,
          string sCOSTCENTER, string sCATEGORY, string sCOMPANY, string sBATCHGROUP, string sTRIALRUN,
          double dSDF, double dFWL, double dCPFEE, double dCPFER, string sErCPFRef,
          double JKN_EE, double JKN_ER, double JP_EE, double JP_ER, string FCURR_CODE, string SCURR_CODE, double EXRATE
                                )
        {
            // Each pay code has a pair of values: the famt_ value becomes FAMOUNT_EE and the camt_
            // value becomes CV_AMT_EE. They start at zero, so when EXRATE is zero or negative both
            // columns are written as 0 while AMT_EE still carries the raw amount.
            double famt_sdf = 0;
            double camt_sdf = 0;

            double famt_fwl = 0;
            double camt_fwl = 0;

            double famt_cpfee = 0;
            double camt_cpfee = 0;
            double famt_cpfer = 0;
            double camt_cpfer = 0;

            double famt_jee = 0;
            double camt_jee = 0;
            double famt_jer = 0;
            double camt_jer = 0;

            double famt_Pee = 0;
            double camt_Pee = 0;
            double famt_Per = 0;
            double camt_Per = 0;

            // For example, dSDF = 200 and EXRATE = 0.75 give famt_sdf = 150 and camt_sdf = 200, so
            // the FIXED_SDF row stores AMT_EE 200, FAMOUNT_EE 150 and CV_AMT_EE 200. With EXRATE =
            // 0 the same call stores 200, 0, 0. This guard only decides whether the converted
            // pairs are filled; it never stops a row from being deleted, inserted or updated.
            if (EXRATE > 0)
            {
                famt_sdf = dSDF * EXRATE;
                camt_sdf = dSDF;

                famt_fwl = dFWL * EXRATE;
                camt_fwl = dFWL;

                famt_cpfee = dCPFEE * EXRATE;
                camt_cpfee = dCPFEE;

                famt_cpfer = dCPFER * EXRATE;
                camt_cpfer = dCPFER;

                famt_jee = JKN_EE * EXRATE;
                camt_jee = JKN_EE;

                famt_jer = JKN_ER * EXRATE;
                camt_jer = JKN_ER;

                famt_Pee = JP_EE * EXRATE;
                camt_Pee = JP_EE;

                famt_Per = JP_ER * EXRATE;
                camt_Per = JP_ER;
            }

            // Each flag takes the result of one pay code's ExecuteNonQuery, in block order. The
            // starting true values are always overwritten before the final combination reads them.
            bool blnReturn1 = true;
            bool blnReturn2 = true;
            bool blnReturn3 = true;
            bool blnReturn4 = true;
            bool blnReturn5 = true;
            bool blnReturn6 = true;
            bool blnReturn7 = true;
            bool blnReturn8 = true;
            string sSQL = string.Empty;
            // One dictionary serves all eight blocks. The keys added with Add below keep the same
            // value throughout, and only AMT_EE, FAMOUNT_EE and CV_AMT_EE change between blocks.
            // Add throws on a key already present, so the per-block amounts are set through the
            // indexer, which adds the key on first use and overwrites it afterwards.
            Dictionary<string, object> oParam = new Dictionary<string, object>();
            // Each parameter name is prefixed with DB.GetParamSyntax(), and the SQL text below
            // builds its placeholders with the same call. The dictionary keys and the placeholders
            // therefore have to use the same prefix to match.
            oParam.Add(DB.GetParamSyntax() + "PERIOD", sPERIOD);
            oParam.Add(DB.GetParamSyntax() + "CYCLE", sCYCLE);
            oParam.Add(DB.GetParamSyntax() + "EMPCODE", sEMPCODE);
            // NO is bound as 0, so every row this method inserts has NO = 0.
            oParam.Add(DB.GetParamSyntax() + "NO", 0);
            oParam.Add(DB.GetParamSyntax() + "DEPARTMENT", sDEPARTMENT);
            oParam.Add(DB.GetParamSyntax() + "COSTCENTER", sCOSTCENTER);
            oParam.Add(DB.GetParamSyntax() + "CATEGORY", sCATEGORY);
            oParam.Add(DB.GetParamSyntax() + "COMPANY", sCOMPANY);
            // AMT_ER is set to 0 here and never reassigned, so every inserted row has zero in
            // AMT_ER, whichever side its pay code names. The value is read back from the
            // dictionary only to build the INSERT text.
            oParam.Add(DB.GetParamSyntax() + "AMT_ER", 0);
            oParam.Add(DB.GetParamSyntax() + "BATCH_GROUP", sBATCHGROUP);
            // BATCH_GROUP and TRIAL_RUN form part of the row key in every count, delete and update
            // below. Rows that differ only in these values are therefore handled as separate rows.
            oParam.Add(DB.GetParamSyntax() + "TRIAL_RUN", sTRIALRUN);
            oParam.Add(DB.GetParamSyntax() + "CPFREFERENCE", sErCPFRef);
            oParam.Add(DB.GetParamSyntax() + "FCURR_CODE", FCURR_CODE);
            oParam.Add(DB.GetParamSyntax() + "SCURR_CODE", SCURR_CODE);
            // EXCHANGE_RATE is bound as passed, even when it is zero or negative and the converted
            // amounts were left at 0.
            oParam.Add(DB.GetParamSyntax() + "EXCHANGE_RATE", EXRATE);

            // These three entries feed the FIXED_SDF block. They must be set before the SQL
            // strings are built, because the INSERT and UPDATE read them back with ToString and
            // splice the output of Query.Encrypt straight into the statement text. No placeholder
            // for these three names appears in the SQL.
            oParam[DB.GetParamSyntax() + "AMT_EE"] = dSDF;
            oParam[DB.GetParamSyntax() + "FAMOUNT_EE"] = famt_sdf;
            oParam[DB.GetParamSyntax() + "CV_AMT_EE"] = camt_sdf;

            // The count key is period, cycle, employee, pay code, batch group and trial-run flag.
            // Department, cost centre, category and company are not part of it, so an existing row
            // is found and updated whatever those values were when it was inserted.
            int cnt = 0;
            // tablename is a member of the class, concatenated into every statement in this
            // method. All eight pay codes therefore read and write the same table.
            string sqlCnt = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" 
                + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_SDF' AND BATCH_GROUP=" 
                + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            // The count is taken even when dSDF is zero, where its result is not used. The return
            // value of ExecuteScalar is ignored; only the ref variable steers the choice below.
            DB.ExecuteScalar(sqlCnt, false, ref cnt, oParam);

            // There are three branches. An amount of exactly 0 deletes any matching row, whether
            // or not one exists. Otherwise a count of 0 inserts a new row and any other count
            // updates. A count above 1 updates every matching row, because the UPDATE uses the
            // same WHERE clause as the count. The test is an exact double comparison, so a tiny
            // residue such as 0.0000001 counts as a real amount and is written.
            if (dSDF == 0)
                sSQL = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" 
                    + DB.GetParamSyntax() + "CYCLE AND PAYCODE='FIXED_SDF' AND EMPCODE=" + DB.GetParamSyntax() 
                    + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            else if (cnt == 0)
                sSQL = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, " +
                         "CATEGORY, COMPANY, TRANSTYPE, AMT_EE, AMT_ER, FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, " +
                         "BATCH_GROUP, TRIAL_RUN, CPFREFERENCE) VALUES (" + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() 
                         + "CYCLE, " + DB.GetParamSyntax() + "EMPCODE, " + DB.GetParamSyntax() + "NO, 'FIXED_SDF', " + DB.GetParamSyntax() 
                         + "DEPARTMENT, " + DB.GetParamSyntax() + "COSTCENTER, " + DB.GetParamSyntax() 
                         + "CATEGORY, " + DB.GetParamSyntax() + "COMPANY, 'WAGES'," + Query.Encrypt(oParam[DB.GetParamSyntax() 
                         + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_ER"].ToString(), EPayrollSession.IsEncrypt)
                         + "," + Query.Encrypt(oParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                         + "," + Query.Encrypt(oParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," + DB.GetParamSyntax() + "FCURR_CODE, " 
                         + DB.GetParamSyntax() + "SCURR_CODE, " + DB.GetParamSyntax() + "EXCHANGE_RATE," 
                         + DB.GetParamSyntax() + "BATCH_GROUP, " + DB.GetParamSyntax() + "TRIAL_RUN, " + DB.GetParamSyntax() + "CPFREFERENCE);";
            else
                sSQL = "UPDATE " + tablename + " SET AMT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt)
                       + ", FAMOUNT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                       + ", CV_AMT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt)
                       + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() 
                       + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_SDF' AND BATCH_GROUP= " 
                       + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";

            // The result is stored and the method moves on to FIXED_FWL regardless. No transaction
            // is begun in this method, so a FIXED_SDF write that succeeded stays in place even if
            // a later block returns false.
            blnReturn1 = DB.ExecuteNonQuery(sSQL, false, oParam);

            // FIXED_FWL uses the same pattern. The three shared amount entries are overwritten
            // with dFWL and its converted pair before the statements are built, so the INSERT or
            // UPDATE text carries FWL values rather than the SDF values left from the previous
            // block.
            oParam[DB.GetParamSyntax() + "AMT_EE"] = dFWL;
            oParam[DB.GetParamSyntax() + "FAMOUNT_EE"] = famt_fwl;
            oParam[DB.GetParamSyntax() + "CV_AMT_EE"] = camt_fwl;

            // A separate counter keeps the FIXED_SDF count from deciding this block's branch.
            int cnt2 = 0;
            sqlCnt = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() 
                + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() 
                + "EMPCODE AND PAYCODE='FIXED_FWL' AND BATCH_GROUP=" + DB.GetParamSyntax() 
                + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            DB.ExecuteScalar(sqlCnt, false, ref cnt2, oParam);

            // When the row already exists, the UPDATE rewrites only the three amount columns.
            // FCURR_CODE, SCURR_CODE, EXCHANGE_RATE, department, cost centre, category, company
            // and CPFREFERENCE keep their inserted values even if this call passes different ones.
            if (dFWL == 0)
                sSQL = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() 
                    + "CYCLE AND PAYCODE='FIXED_FWL' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() 
                    + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            else if (cnt2 == 0)
                sSQL = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, " +
                         "COMPANY, TRANSTYPE, AMT_EE, AMT_ER,FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, " +
                         "CPFREFERENCE) VALUES (" + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " 
                         + DB.GetParamSyntax() + "EMPCODE, " + DB.GetParamSyntax() + "NO, 'FIXED_FWL', " + DB.GetParamSyntax() 
                         + "DEPARTMENT, " + DB.GetParamSyntax() + "COSTCENTER, " + DB.GetParamSyntax() + "CATEGORY, " 
                         + DB.GetParamSyntax() + "COMPANY, 'WAGES'," + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                         + "," + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_ER"].ToString(), EPayrollSession.IsEncrypt) 
                         + "," + Query.Encrypt(oParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), 
                         EPayrollSession.IsEncrypt) + "," + Query.Encrypt(oParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," + DB.GetParamSyntax() 
                         + "FCURR_CODE, " + DB.GetParamSyntax() + "SCURR_CODE, " + DB.GetParamSyntax() + "EXCHANGE_RATE," + DB.GetParamSyntax() 
                         + "BATCH_GROUP, " + DB.GetParamSyntax() + "TRIAL_RUN, " + DB.GetParamSyntax() + "CPFREFERENCE);";
            else
                sSQL = "UPDATE " + tablename + " SET  AMT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt)
                       + ", FAMOUNT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                       + ", CV_AMT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                       + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" 
                       + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_FWL' AND BATCH_GROUP= " + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" 
                       + DB.GetParamSyntax() + "TRIAL_RUN ";

            // blnReturn2 records FIXED_FWL's result; a false here does not skip the CPF blocks.
            blnReturn2 = DB.ExecuteNonQuery(sSQL, false, oParam);

            // dCPFEE and its converted pair now replace the FWL values in the shared entries, for
            // the FIXED_CPF_EE row.
            oParam[DB.GetParamSyntax() + "AMT_EE"] = dCPFEE;
            oParam[DB.GetParamSyntax() + "FAMOUNT_EE"] = famt_cpfee;
            oParam[DB.GetParamSyntax() + "CV_AMT_EE"] = camt_cpfee;

            int cnt3 = 0;
            sqlCnt = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() 
                + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() 
                + "EMPCODE AND PAYCODE='FIXED_CPF_EE' AND BATCH_GROUP=" + DB.GetParamSyntax() 
                + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            DB.ExecuteScalar(sqlCnt, false, ref cnt3, oParam);

            // Traced across calls with the same key: dCPFEE = 0 deletes the FIXED_CPF_EE row. A
            // later call with 50 finds a count of 0 and inserts AMT_EE 50. A third call with 60
            // finds a count of 1 and updates AMT_EE to 60, leaving the inserted currency codes and
            // rate untouched.
            if (dCPFEE == 0)
                sSQL = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" 
                    + DB.GetParamSyntax() + "CYCLE AND PAYCODE='FIXED_CPF_EE' AND EMPCODE=" + DB.GetParamSyntax() 
                    + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            else if (cnt3 == 0)
                sSQL = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, " +
                         "COMPANY, TRANSTYPE, AMT_EE, AMT_ER,FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, " +
                         "CPFREFERENCE) VALUES (" + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() 
                         + "CYCLE, " + DB.GetParamSyntax() + "EMPCODE, " + DB.GetParamSyntax() + "NO, 'FIXED_CPF_EE', " 
                         + DB.GetParamSyntax() + "DEPARTMENT, " + DB.GetParamSyntax() + "COSTCENTER, " + DB.GetParamSyntax() 
                         + "CATEGORY, " + DB.GetParamSyntax() + "COMPANY, 'WAGES'," + Query.Encrypt(oParam[DB.GetParamSyntax() 
                         + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(oParam[DB.GetParamSyntax() 
                         + "AMT_ER"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(oParam[DB.GetParamSyntax() 
                         + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(oParam[DB.GetParamSyntax() 
                         + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," + DB.GetParamSyntax() + "FCURR_CODE, " 
                         + DB.GetParamSyntax() + "SCURR_CODE, " + DB.GetParamSyntax() + "EXCHANGE_RATE," + DB.GetParamSyntax() 
                         + "BATCH_GROUP, " + DB.GetParamSyntax() + "TRIAL_RUN, " + DB.GetParamSyntax() + "CPFREFERENCE);";
            else
                sSQL = "UPDATE " + tablename + " SET  AMT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() 
                       + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + ", FAMOUNT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() 
                       + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) + ", CV_AMT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() 
                       + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + " WHERE PERIOD=" + DB.GetParamSyntax() 
                       + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() 
                       + "EMPCODE AND PAYCODE='FIXED_CPF_EE' AND BATCH_GROUP= " + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" 
                       + DB.GetParamSyntax() + "TRIAL_RUN ";

            blnReturn3 = DB.ExecuteNonQuery(sSQL, false, oParam);

            // The employer-side amount dCPFER is still written into AMT_EE, FAMOUNT_EE and
            // CV_AMT_EE. Only the pay code FIXED_CPF_ER tells this row apart from FIXED_CPF_EE,
            // and its AMT_ER stays 0.
            oParam[DB.GetParamSyntax() + "AMT_EE"] = dCPFER;
            oParam[DB.GetParamSyntax() + "FAMOUNT_EE"] = famt_cpfer;
            oParam[DB.GetParamSyntax() + "CV_AMT_EE"] = camt_cpfer;

            int cnt4 = 0;
            sqlCnt = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() 
                + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() 
                + "EMPCODE AND PAYCODE='FIXED_CPF_ER' AND BATCH_GROUP=" + DB.GetParamSyntax() 
                + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            DB.ExecuteScalar(sqlCnt, false, ref cnt4, oParam);

            // sErCPFRef, bound as CPFREFERENCE, goes into every inserted row of every pay code,
            // not only the CPF ones. An update never changes it.
            if (dCPFER == 0)
                sSQL = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" 
                    + DB.GetParamSyntax() + "CYCLE AND PAYCODE='FIXED_CPF_ER' AND EMPCODE=" + DB.GetParamSyntax() 
                    + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            else if (cnt4 == 0)
                sSQL = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, " +
                         "COMPANY, TRANSTYPE, AMT_EE, AMT_ER,FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, " +
                         "CPFREFERENCE) VALUES (" + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " + DB.GetParamSyntax() 
                         + "EMPCODE, " + DB.GetParamSyntax() + "NO, 'FIXED_CPF_ER', " + DB.GetParamSyntax() + "DEPARTMENT, " 
                         + DB.GetParamSyntax() + "COSTCENTER, " + DB.GetParamSyntax() + "CATEGORY, " + DB.GetParamSyntax() 
                         + "COMPANY, 'WAGES'," + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), 
                         EPayrollSession.IsEncrypt) + "," + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_ER"].ToString(), 
                         EPayrollSession.IsEncrypt) + "," + Query.Encrypt(oParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), 
                         EPayrollSession.IsEncrypt) + "," + Query.Encrypt(oParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), 
                         EPayrollSession.IsEncrypt) + "," + DB.GetParamSyntax() + "FCURR_CODE, " + DB.GetParamSyntax() + "SCURR_CODE, " 
                         + DB.GetParamSyntax() + "EXCHANGE_RATE," + DB.GetParamSyntax() + "BATCH_GROUP, " + DB.GetParamSyntax() 
                         + "TRIAL_RUN, " + DB.GetParamSyntax() + "CPFREFERENCE);";
            else
                sSQL = "UPDATE " + tablename + " SET  AMT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt)
                       + ", FAMOUNT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                       + ", CV_AMT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), 
                       EPayrollSession.IsEncrypt) + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" 
                       + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() 
                       + "EMPCODE AND PAYCODE='FIXED_CPF_ER' AND BATCH_GROUP= " + DB.GetParamSyntax() 
                       + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";

            // blnReturn4 holds FIXED_CPF_ER's result; the four remaining blocks run whatever it
            // is.
            blnReturn4 = DB.ExecuteNonQuery(sSQL, false, oParam);

            //JKN EE
            oParam[DB.GetParamSyntax() + "AMT_EE"] = JKN_EE;
            // JKN_EE and its converted pair fill the shared entries for the FIXED_JKNEE row. The
            // remaining blocks repeat the same steps and differ only in pay code and amount.
            oParam[DB.GetParamSyntax() + "FAMOUNT_EE"] = famt_jee;
            oParam[DB.GetParamSyntax() + "CV_AMT_EE"] = camt_jee;

            // cnt5 is declared here and reused by this block and the three after it.
            int cnt5 = 0;
            sqlCnt = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() 
                + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" 
                + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_JKNEE' AND BATCH_GROUP=" + DB.GetParamSyntax() 
                + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            DB.ExecuteScalar(sqlCnt, false, ref cnt5, oParam);

            // These pay-code literals have no underscore before EE or ER, unlike FIXED_CPF_EE. In
            // each block the count, delete, insert and update must use the identical literal.
            // Otherwise the count would miss an existing row and a second row would be inserted
            // instead of updated.
            if (JKN_EE == 0)
                sSQL = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() 
                    + "CYCLE AND PAYCODE='FIXED_JKNEE' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() 
                    + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            else if (cnt5 == 0)
                sSQL = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, " +
                         "COMPANY, TRANSTYPE, AMT_EE, AMT_ER, FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, BATCH_GROUP, " +
                         "TRIAL_RUN, CPFREFERENCE) VALUES (" + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " + DB.GetParamSyntax() 
                         + "EMPCODE, " + DB.GetParamSyntax() + "NO, 'FIXED_JKNEE', " + DB.GetParamSyntax() + "DEPARTMENT, " + DB.GetParamSyntax() 
                         + "COSTCENTER, " + DB.GetParamSyntax() + "CATEGORY, " + DB.GetParamSyntax() + "COMPANY, 'WAGES'," 
                         + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(oParam[DB.GetParamSyntax() 
                         + "AMT_ER"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(oParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), 
                         EPayrollSession.IsEncrypt) + "," + Query.Encrypt(oParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), 
                         EPayrollSession.IsEncrypt) + "," + DB.GetParamSyntax() + "FCURR_CODE, " + DB.GetParamSyntax() + "SCURR_CODE, " 
                         + DB.GetParamSyntax() + "EXCHANGE_RATE," + DB.GetParamSyntax() + "BATCH_GROUP, " + DB.GetParamSyntax() + "TRIAL_RUN, " 
                         + DB.GetParamSyntax() + "CPFREFERENCE);";
            else
                sSQL = "UPDATE " + tablename + " SET AMT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                       + ", FAMOUNT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                       + ", CV_AMT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                       + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() 
                       + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_JKNEE' AND BATCH_GROUP= " 
                       + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";

            // blnReturn5 keeps FIXED_JKNEE's result separate from the three later blocks, even
            // though they share one counter.
            blnReturn5 = DB.ExecuteNonQuery(sSQL, false, oParam);

            //JKN ER
            oParam[DB.GetParamSyntax() + "AMT_EE"] = JKN_ER;
            // The converted pair for JKN_ER comes from famt_jer and camt_jer, both left at 0 when
            // EXRATE is not positive.
            oParam[DB.GetParamSyntax() + "FAMOUNT_EE"] = famt_jer;
            oParam[DB.GetParamSyntax() + "CV_AMT_EE"] = camt_jer;

            // cnt5 still holds the FIXED_JKNEE count at this point. Resetting it gives this block
            // a starting value of 0 whatever the previous block found.
            cnt5 = 0;
            sqlCnt = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() 
                + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() 
                + "EMPCODE AND PAYCODE='FIXED_JKNER' AND BATCH_GROUP=" + DB.GetParamSyntax() 
                + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            DB.ExecuteScalar(sqlCnt, false, ref cnt5, oParam);

            // JKN_ER follows the same rule: exactly 0 deletes the FIXED_JKNER row, otherwise this
            // block's fresh count chooses insert or update.
            if (JKN_ER == 0)
                sSQL = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" 
                    + DB.GetParamSyntax() + "CYCLE AND PAYCODE='FIXED_JKNER' AND EMPCODE=" + DB.GetParamSyntax() 
                    + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            else if (cnt5 == 0)
                sSQL = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, " +
                        "COMPANY, TRANSTYPE, AMT_EE, AMT_ER, FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, " +
                        "CPFREFERENCE) VALUES (" + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " + DB.GetParamSyntax() 
                        + "EMPCODE, " + DB.GetParamSyntax() + "NO, 'FIXED_JKNER', " + DB.GetParamSyntax() + "DEPARTMENT, " + DB.GetParamSyntax() 
                        + "COSTCENTER, " + DB.GetParamSyntax() + "CATEGORY, " + DB.GetParamSyntax() + "COMPANY, 'WAGES'," 
                        + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," 
                        + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_ER"].ToString(), EPayrollSession.IsEncrypt) + "," 
                        + Query.Encrypt(oParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," 
                        + Query.Encrypt(oParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," 
                        + DB.GetParamSyntax() + "FCURR_CODE, " + DB.GetParamSyntax() + "SCURR_CODE, " + DB.GetParamSyntax() 
                        + "EXCHANGE_RATE," + DB.GetParamSyntax() + "BATCH_GROUP, " + DB.GetParamSyntax() + "TRIAL_RUN, " 
                        + DB.GetParamSyntax() + "CPFREFERENCE);";
            else
                sSQL = "UPDATE " + tablename + " SET AMT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                       + ", FAMOUNT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                       + ", CV_AMT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                       + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() 
                       + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_JKNER' AND BATCH_GROUP= " 
                       + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";

            // blnReturn6 records FIXED_JKNER; the two JP blocks still run if it is false.
            blnReturn6 = DB.ExecuteNonQuery(sSQL, false, oParam);

            //JKN Pencen EE
            oParam[DB.GetParamSyntax() + "AMT_EE"] = JP_EE;
            // JP_EE's converted pair, famt_Pee and camt_Pee, replaces the JKN_ER values in the
            // shared entries.
            oParam[DB.GetParamSyntax() + "FAMOUNT_EE"] = famt_Pee;
            oParam[DB.GetParamSyntax() + "CV_AMT_EE"] = camt_Pee;

            // Cleared again so the FIXED_JKNER count cannot steer the FIXED_JPEE branch.
            cnt5 = 0;
            sqlCnt = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() 
                + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() 
                + "EMPCODE AND PAYCODE='FIXED_JPEE' AND BATCH_GROUP=" + DB.GetParamSyntax() 
                + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            DB.ExecuteScalar(sqlCnt, false, ref cnt5, oParam);

            // An exact zero in JP_EE deletes the FIXED_JPEE row for this key; any other value
            // inserts or updates it.
            if (JP_EE == 0)
                sSQL = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() 
                    + "CYCLE AND PAYCODE='FIXED_JPEE' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() 
                    + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            else if (cnt5 == 0)
                sSQL = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, " +
                         "COMPANY, TRANSTYPE, AMT_EE, AMT_ER, FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, BATCH_GROUP, " +
                         "TRIAL_RUN, CPFREFERENCE) VALUES (" + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " 
                         + DB.GetParamSyntax() + "EMPCODE, " + DB.GetParamSyntax() + "NO, 'FIXED_JPEE', " 
                         + DB.GetParamSyntax() + "DEPARTMENT, " + DB.GetParamSyntax() + "COSTCENTER, " 
                         + DB.GetParamSyntax() + "CATEGORY, " + DB.GetParamSyntax() + "COMPANY, 'WAGES'," 
                         + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                         + "," + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_ER"].ToString(), EPayrollSession.IsEncrypt) + "," 
                         + Query.Encrypt(oParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," 
                         + Query.Encrypt(oParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," 
                         + DB.GetParamSyntax() + "FCURR_CODE, " + DB.GetParamSyntax() + "SCURR_CODE, " + DB.GetParamSyntax() 
                         + "EXCHANGE_RATE," + DB.GetParamSyntax() + "BATCH_GROUP, " + DB.GetParamSyntax() + "TRIAL_RUN, " 
                         + DB.GetParamSyntax() + "CPFREFERENCE);";
            else
                sSQL = "UPDATE " + tablename + " SET AMT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                       + ", FAMOUNT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                       + ", CV_AMT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                       + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() 
                       + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_JPEE' AND BATCH_GROUP= " 
                       + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";

            // blnReturn7 holds FIXED_JPEE's result.
            blnReturn7 = DB.ExecuteNonQuery(sSQL, false, oParam);

            //JKN Pencen ER
            oParam[DB.GetParamSyntax() + "AMT_EE"] = JP_ER;
            // JP_ER for FIXED_JPER is the last block. After it the shared dictionary still holds
            // JP_ER's amounts, which nothing in this method reads again.
            oParam[DB.GetParamSyntax() + "FAMOUNT_EE"] = famt_Per;
            oParam[DB.GetParamSyntax() + "CV_AMT_EE"] = camt_Per;

            // Cleared so the FIXED_JPEE count does not carry over into this final block.
            cnt5 = 0;
            sqlCnt = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() 
                + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() 
                + "EMPCODE AND PAYCODE='FIXED_JPER' AND BATCH_GROUP=" + DB.GetParamSyntax() 
                + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            DB.ExecuteScalar(sqlCnt, false, ref cnt5, oParam);

            // As in every block, a zero JP_ER deletes and a nonzero one inserts or updates
            // according to the count just taken.
            if (JP_ER == 0)
                sSQL = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() 
                    + "CYCLE AND PAYCODE='FIXED_JPER' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() 
                    + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            else if (cnt5 == 0)
                sSQL = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, " +
                        "COMPANY, TRANSTYPE, AMT_EE, AMT_ER, FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, " +
                        "CPFREFERENCE) VALUES (" + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " + DB.GetParamSyntax() + "EMPCODE, " 
                        + DB.GetParamSyntax() + "NO, 'FIXED_JPER', " + DB.GetParamSyntax() + "DEPARTMENT, " + DB.GetParamSyntax() 
                        + "COSTCENTER, " + DB.GetParamSyntax() + "CATEGORY, " + DB.GetParamSyntax() + "COMPANY, 'WAGES'," 
                        + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                        + "," + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_ER"].ToString(), EPayrollSession.IsEncrypt) + "," 
                        + Query.Encrypt(oParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," 
                        + Query.Encrypt(oParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," 
                        + DB.GetParamSyntax() + "FCURR_CODE, " + DB.GetParamSyntax() + "SCURR_CODE, " + DB.GetParamSyntax() 
                        + "EXCHANGE_RATE," + DB.GetParamSyntax() + "BATCH_GROUP, " + DB.GetParamSyntax() + "TRIAL_RUN, " 
                        + DB.GetParamSyntax() + "CPFREFERENCE);";
            else
                sSQL = "UPDATE " + tablename + " SET AMT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                       + ", FAMOUNT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                       + ", CV_AMT_EE =" + Query.Encrypt(oParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                       + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() 
                       + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_JPER' AND BATCH_GROUP= " 
                       + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";

            // blnReturn8 records the final write; nothing after this touches the table.
            blnReturn8 = DB.ExecuteNonQuery(sSQL, false, oParam);

            // The non-short-circuit & reads all eight flags, so the method returns true only when
            // every ExecuteNonQuery returned true. A single false, such as blnReturn4, makes the
            // whole call return false while the other seven writes stay as executed. The caller
            // cannot tell from the result which pay code failed.
            return blnReturn1 & blnReturn2 & blnReturn3 & blnReturn4 & blnReturn5 & blnReturn6 & blnReturn7 & blnReturn8;
        }

    }
}
