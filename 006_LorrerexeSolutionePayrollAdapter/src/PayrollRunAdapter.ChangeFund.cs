/*
 * Writes four fixed payroll lines (pay codes FIXED_SDF, FIXED_FWL, FIXED_CPF_EE and FIXED_CPF_ER)
 * into the table named by tablename. Each line is keyed by employee, period, cycle, batch group
 * and trial-run flag. InsertChangeFund builds one shared parameter dictionary. For each pay code
 * in turn it swaps in that code's three amount values and counts the matching rows. It then runs a
 * DELETE when the amount is zero, an INSERT when no row matched, or an UPDATE of the amount
 * columns otherwise. The method returns true only if each of the four statements it ran returned
 * true.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;


namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// dSDF, dFWL, dCPFEE and dCPFER are the amounts for the four pay codes. FCURR_CODE,
        /// SCURR_CODE, EXRATE, sDEPARTMENT, sCOSTCENTER, sCATEGORY, sCOMPANY and sErCPFRef reach
        /// only newly inserted rows, because the UPDATE branches rewrite just AMT_EE, FAMOUNT_EE
        /// and CV_AMT_EE. An existing row therefore keeps the values it was first inserted with.
        /// </summary>
        public bool InsertChangeFund(string sPERIOD, string sCYCLE, string sEMPCODE, string sDEPARTMENT,
            string sCOSTCENTER, string sCATEGORY, string sCOMPANY, string sBATCHGROUP, string sTRIALRUN,
            double dSDF, double dFWL, double dCPFEE, double dCPFER, string sErCPFRef,
            string FCURR_CODE, string SCURR_CODE, double EXRATE)
        {
            // Foreign and converted amounts default to zero and stay zero unless EXRATE is
            // positive.
            double FAMOUNT_SDF = 0, CV_AMT_SDF = 0;
            double FAMOUNT_FWL = 0, CV_AMT_FWL = 0;
            double FAMOUNT_CPFEE = 0, CV_AMT_CPFEE = 0;
            double FAMOUNT_CPFER = 0, CV_AMT_CPFER = 0;
            // With a positive rate, each FAMOUNT is the amount times EXRATE and each CV_AMT is the
            // amount unchanged. For example, dSDF 100 with EXRATE 1.35 gives FAMOUNT_SDF 135 and
            // CV_AMT_SDF 100. A rate of zero or below leaves both at zero, while AMT_EE still
            // receives the raw amount further down.
            if (EXRATE > 0)
            {
                FAMOUNT_SDF = (dSDF * EXRATE);
                CV_AMT_SDF = (dSDF);
                FAMOUNT_FWL = (dFWL * EXRATE);
                CV_AMT_FWL = (dFWL);
                FAMOUNT_CPFEE = (dCPFEE * EXRATE);
                CV_AMT_CPFEE = (dCPFEE);
                FAMOUNT_CPFER = (dCPFER * EXRATE);
                CV_AMT_CPFER = (dCPFER);
            }


            // Each flag receives the result of whichever DELETE, INSERT or UPDATE ran for its pay
            // code: bIsDeleted for SDF, bIsDeletedFWL for FWL, bIsInserted for CPF EE and
            // bIsInserted1 for CPF ER.
            bool bIsDeleted = true;
            bool bIsDeletedFWL = true;
            bool bIsInserted = true;
            bool bIsInserted1 = true;

            string strQuery = string.Empty;

            // One dictionary is passed to all eight database calls. The COUNT, DELETE and UPDATE
            // statements refer to only some of its keys, and the unused entries travel along with
            // them.
            Dictionary<string, object> dbParam = new Dictionary<string, object>();

            #region Parameter List
            // Each key is the prefix returned by DB.GetParamSyntax plus a column name, matching
            // the placeholders built into the SQL text below. Dictionary.Add throws on a repeated
            // key, so these fixed keys must stay distinct.
            dbParam.Add(DB.GetParamSyntax() + "PERIOD", sPERIOD);
            dbParam.Add(DB.GetParamSyntax() + "CYCLE", sCYCLE);
            dbParam.Add(DB.GetParamSyntax() + "EMPCODE", sEMPCODE);
            // NO is always 0 on inserted rows.
            dbParam.Add(DB.GetParamSyntax() + "NO", 0);
            dbParam.Add(DB.GetParamSyntax() + "DEPARTMENT", sDEPARTMENT);
            dbParam.Add(DB.GetParamSyntax() + "COSTCENTER", sCOSTCENTER);
            dbParam.Add(DB.GetParamSyntax() + "CATEGORY", sCATEGORY);
            dbParam.Add(DB.GetParamSyntax() + "COMPANY", sCOMPANY);

            // AMT_ER is fixed at 0 for all four pay codes, including FIXED_CPF_ER, whose amount is
            // stored in AMT_EE instead.
            dbParam.Add(DB.GetParamSyntax() + "AMT_ER", 0);
            dbParam.Add(DB.GetParamSyntax() + "BATCH_GROUP", sBATCHGROUP);
            dbParam.Add(DB.GetParamSyntax() + "TRIAL_RUN", sTRIALRUN);
            dbParam.Add(DB.GetParamSyntax() + "CPFREFERENCE", sErCPFRef);

            dbParam.Add(DB.GetParamSyntax() + "FCURR_CODE", FCURR_CODE);
            dbParam.Add(DB.GetParamSyntax() + "SCURR_CODE", SCURR_CODE);
            dbParam.Add(DB.GetParamSyntax() + "EXCHANGE_RATE", EXRATE);
            #endregion
            #region SDF
            // The three amount keys are set with the indexer rather than Add. The SDF section
            // creates them, and each later section overwrites them with its own pay code's values.
            dbParam[DB.GetParamSyntax() + "AMT_EE"] = dSDF;
            dbParam[DB.GetParamSyntax() + "FAMOUNT_EE"] = FAMOUNT_SDF;
            dbParam[DB.GetParamSyntax() + "CV_AMT_EE"] = CV_AMT_SDF;
            // iTotalLines receives the row count through the ref argument, and that count decides
            // between INSERT and UPDATE.
            int iTotalLines = 0;
            // Matches on period, cycle, employee, pay code, batch group and trial-run flag, the
            // same condition the DELETE and UPDATE use. The count therefore covers exactly the
            // rows those statements would touch.
            string strExistingQuery = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_SDF' AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            DB.ExecuteScalar(strExistingQuery, false, ref iTotalLines, dbParam);
            #region Delete SDF Query
            // This is an exact double comparison, so only an amount of exactly 0 removes the line.
            // Any nonzero value, however small, is inserted or updated. The delete is chosen
            // whatever the count is.
            if (dSDF == 0)
            {
                strQuery = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND PAYCODE='FIXED_SDF' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            }
            #endregion

            #region Insert SDF Query
            else if (iTotalLines == 0)
            {
                // The amounts are not bound as parameters. Each dictionary value is turned to text
                // with ToString, passed through Query.Encrypt together with
                // PayrollSession.IsEncrypt, and the result is spliced into the VALUES list. All
                // other columns use placeholders, and TRANSTYPE is always the literal WAGES.
                strQuery = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, AMT_EE, AMT_ER, FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE) VALUES (" + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " + DB.GetParamSyntax() + "EMPCODE, " + DB.GetParamSyntax() + "NO, 'FIXED_SDF', " + DB.GetParamSyntax() + "DEPARTMENT, " + DB.GetParamSyntax() + "COSTCENTER, " + DB.GetParamSyntax() + "CATEGORY, " + DB.GetParamSyntax() + "COMPANY, 'WAGES'," + Query.Encrypt(dbParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), PayrollSession.IsEncrypt) + "," + Query.Encrypt(dbParam[DB.GetParamSyntax() + "AMT_ER"].ToString(), PayrollSession.IsEncrypt) + "," + Query.Encrypt(dbParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), PayrollSession.IsEncrypt) + "," + Query.Encrypt(dbParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), PayrollSession.IsEncrypt) + "," + DB.GetParamSyntax() + "FCURR_CODE, " + DB.GetParamSyntax() + "SCURR_CODE, " + DB.GetParamSyntax() + "EXCHANGE_RATE," + DB.GetParamSyntax() + "BATCH_GROUP, " + DB.GetParamSyntax() + "TRIAL_RUN, " + DB.GetParamSyntax() + "CPFREFERENCE);";
            }
            #endregion

            #region Update SDF Query
            else
            {
                // Only the three amount columns change. If more than one row matches the key, all
                // of them receive the same values.
                strQuery = "UPDATE " + tablename + " SET AMT_EE =" + Query.Encrypt(dbParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), PayrollSession.IsEncrypt) + ", FAMOUNT_EE =" + Query.Encrypt(dbParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), PayrollSession.IsEncrypt) + ", CV_AMT_EE =" + Query.Encrypt(dbParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), PayrollSession.IsEncrypt) + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_SDF' AND BATCH_GROUP= " + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            }
            #endregion
            // Runs whichever of the three statements was chosen, using the SDF amount values
            // currently held in dbParam.
            bIsDeleted = DB.ExecuteNonQuery(strQuery, false, dbParam);            
            #endregion
            #region FWL
            // The FWL section repeats the SDF steps with pay code FIXED_FWL. The amount keys are
            // overwritten here, so the SDF statement must already have run before this point.
            dbParam[DB.GetParamSyntax() + "AMT_EE"] = dFWL;
            dbParam[DB.GetParamSyntax() + "FAMOUNT_EE"] = FAMOUNT_FWL;
            dbParam[DB.GetParamSyntax() + "CV_AMT_EE"] = CV_AMT_FWL;
            int iTotalLinesFWL = 0;
            strExistingQuery = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_FWL' AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            DB.ExecuteScalar(strExistingQuery, false, ref iTotalLinesFWL, dbParam);
            #region Delete FWL Query
            // As with SDF, a zero FWL amount deletes the FIXED_FWL line for this employee, batch
            // group and trial-run flag instead of storing a zero.
            if (dFWL == 0)
            {
                strQuery = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND PAYCODE='FIXED_FWL' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            }
            #endregion

            #region Insert FWL Query
            else if (iTotalLinesFWL == 0)
            {
                // Uses the same column list and value order as the SDF insert; only the pay code
                // literal differs.
                strQuery = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, AMT_EE, AMT_ER,FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE) VALUES (" + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " + DB.GetParamSyntax() + "EMPCODE, " + DB.GetParamSyntax() + "NO, 'FIXED_FWL', " + DB.GetParamSyntax() + "DEPARTMENT, " + DB.GetParamSyntax() + "COSTCENTER, " + DB.GetParamSyntax() + "CATEGORY, " + DB.GetParamSyntax() + "COMPANY, 'WAGES'," + Query.Encrypt(dbParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), PayrollSession.IsEncrypt) + "," + Query.Encrypt(dbParam[DB.GetParamSyntax() + "AMT_ER"].ToString(), PayrollSession.IsEncrypt) + "," + Query.Encrypt(dbParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), PayrollSession.IsEncrypt) + "," + Query.Encrypt(dbParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), PayrollSession.IsEncrypt) + "," + DB.GetParamSyntax() + "FCURR_CODE, " + DB.GetParamSyntax() + "SCURR_CODE, " + DB.GetParamSyntax() + "EXCHANGE_RATE," + DB.GetParamSyntax() + "BATCH_GROUP, " + DB.GetParamSyntax() + "TRIAL_RUN, " + DB.GetParamSyntax() + "CPFREFERENCE);";
            }
            #endregion

            #region Update FWL Query
            else
            {
                // Like the SDF update, this leaves currency codes, exchange rate, department and
                // the other descriptive columns as they were first inserted.
                strQuery = "UPDATE " + tablename + " SET  AMT_EE =" + Query.Encrypt(dbParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), PayrollSession.IsEncrypt) + ", FAMOUNT_EE =" + Query.Encrypt(dbParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), PayrollSession.IsEncrypt) + ", CV_AMT_EE =" + Query.Encrypt(dbParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), PayrollSession.IsEncrypt) + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_FWL' AND BATCH_GROUP= " + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            }
            #endregion
            // The result is stored rather than returned at once, so a false here does not stop the
            // CPF sections from running.
            bIsDeletedFWL = DB.ExecuteNonQuery(strQuery, false, dbParam);            
#endregion
            #region CPF EE
            // The employee CPF amount and its derived values go into the shared amount keys under
            // pay code FIXED_CPF_EE.
            dbParam[DB.GetParamSyntax() + "AMT_EE"] = dCPFEE;
            dbParam[DB.GetParamSyntax() + "FAMOUNT_EE"] = FAMOUNT_CPFEE;
            dbParam[DB.GetParamSyntax() + "CV_AMT_EE"] = CV_AMT_CPFEE;
            int iTotalLinesCPF = 0;
            strExistingQuery = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_CPF_EE' AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            DB.ExecuteScalar(strExistingQuery, false, ref iTotalLinesCPF, dbParam);
            #region Delete CPF EE Query
            // An exact zero dCPFEE removes the FIXED_CPF_EE line instead of writing a zero amount.
            if (dCPFEE == 0)
            {
                strQuery = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND PAYCODE='FIXED_CPF_EE' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            }
            #endregion

            #region Insert CPF EE Query
            else if (iTotalLinesCPF == 0)
            {
                // AMT_ER is still the 0 set at the start, so the employee CPF line carries no
                // employer amount.
                strQuery = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, AMT_EE, AMT_ER,FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE) VALUES (" + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " + DB.GetParamSyntax() + "EMPCODE, " + DB.GetParamSyntax() + "NO, 'FIXED_CPF_EE', " + DB.GetParamSyntax() + "DEPARTMENT, " + DB.GetParamSyntax() + "COSTCENTER, " + DB.GetParamSyntax() + "CATEGORY, " + DB.GetParamSyntax() + "COMPANY, 'WAGES'," + Query.Encrypt(dbParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), PayrollSession.IsEncrypt) + "," + Query.Encrypt(dbParam[DB.GetParamSyntax() + "AMT_ER"].ToString(), PayrollSession.IsEncrypt) + "," + Query.Encrypt(dbParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), PayrollSession.IsEncrypt) + "," + Query.Encrypt(dbParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), PayrollSession.IsEncrypt) + "," + DB.GetParamSyntax() + "FCURR_CODE, " + DB.GetParamSyntax() + "SCURR_CODE, " + DB.GetParamSyntax() + "EXCHANGE_RATE," + DB.GetParamSyntax() + "BATCH_GROUP, " + DB.GetParamSyntax() + "TRIAL_RUN, " + DB.GetParamSyntax() + "CPFREFERENCE);";
            }
            #endregion

            #region Update CPF EE Query
            else
            {
                // The count taken just above decides this branch, so it runs only when at least
                // one FIXED_CPF_EE row already exists for the key.
                strQuery = "UPDATE " + tablename + " SET  AMT_EE =" + Query.Encrypt(dbParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), PayrollSession.IsEncrypt) + ", FAMOUNT_EE =" + Query.Encrypt(dbParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), PayrollSession.IsEncrypt) + ", CV_AMT_EE =" + Query.Encrypt(dbParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), PayrollSession.IsEncrypt) + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_CPF_EE' AND BATCH_GROUP= " + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            }
            #endregion
            // bIsInserted holds this result whether the statement was a delete, an insert or an
            // update.
            bIsInserted = DB.ExecuteNonQuery(strQuery, false, dbParam);
            
#endregion
            #region CPF ER
            // The employer CPF amount is also stored in AMT_EE. Pay code FIXED_CPF_ER tells it
            // apart from the employee line, and AMT_ER stays 0.
            dbParam[DB.GetParamSyntax() + "AMT_EE"] = dCPFER;
            dbParam[DB.GetParamSyntax() + "FAMOUNT_EE"] = FAMOUNT_CPFER;
            dbParam[DB.GetParamSyntax() + "CV_AMT_EE"] = CV_AMT_CPFER;

            int iTotalLinesCPFER = 0;
            // Counts only FIXED_CPF_ER rows, so the employee and employer CPF lines are inserted,
            // updated and deleted independently of each other.
            strExistingQuery = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_CPF_ER' AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            DB.ExecuteScalar(strExistingQuery, false, ref iTotalLinesCPFER, dbParam);
            #region Delete CPF ER Query
            // An exact zero dCPFER deletes the employer CPF line, even when dCPFEE is nonzero and
            // that line was kept.
            if (dCPFER == 0)
            {
                strQuery = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND PAYCODE='FIXED_CPF_ER' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            }
            #endregion

            #region Insert CPF ER Query
            else if (iTotalLinesCPFER == 0)
            {
                // Same shape as the other three inserts, with FIXED_CPF_ER as the pay code.
                strQuery = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, AMT_EE, AMT_ER,FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE) VALUES (" + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " + DB.GetParamSyntax() + "EMPCODE, " + DB.GetParamSyntax() + "NO, 'FIXED_CPF_ER', " + DB.GetParamSyntax() + "DEPARTMENT, " + DB.GetParamSyntax() + "COSTCENTER, " + DB.GetParamSyntax() + "CATEGORY, " + DB.GetParamSyntax() + "COMPANY, 'WAGES'," + Query.Encrypt(dbParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), PayrollSession.IsEncrypt) + "," + Query.Encrypt(dbParam[DB.GetParamSyntax() + "AMT_ER"].ToString(), PayrollSession.IsEncrypt) + "," + Query.Encrypt(dbParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), PayrollSession.IsEncrypt) + "," + Query.Encrypt(dbParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), PayrollSession.IsEncrypt) + "," + DB.GetParamSyntax() + "FCURR_CODE, " + DB.GetParamSyntax() + "SCURR_CODE, " + DB.GetParamSyntax() + "EXCHANGE_RATE," + DB.GetParamSyntax() + "BATCH_GROUP, " + DB.GetParamSyntax() + "TRIAL_RUN, " + DB.GetParamSyntax() + "CPFREFERENCE);";
            }
            #endregion

            #region Update CPF ER Query
            else
            {
                // Overwrites the three amount columns of every existing FIXED_CPF_ER row for the
                // key with the current employer values.
                strQuery = "UPDATE " + tablename + " SET  AMT_EE =" + Query.Encrypt(dbParam[DB.GetParamSyntax() + "AMT_EE"].ToString(), PayrollSession.IsEncrypt) + ", FAMOUNT_EE =" + Query.Encrypt(dbParam[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), PayrollSession.IsEncrypt) + ", CV_AMT_EE =" + Query.Encrypt(dbParam[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), PayrollSession.IsEncrypt) + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_CPF_ER' AND BATCH_GROUP= " + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            }
            #endregion
            // This is the last statement, after which dbParam still holds the CPF ER amounts.
            bIsInserted1 = DB.ExecuteNonQuery(strQuery, false, dbParam);
            #endregion
            // All four statements have already run by this point; && only combines the stored
            // results. A false from any one makes the call return false, and this method reverses
            // none of the statements that did run.
            return bIsDeleted && bIsDeletedFWL && bIsInserted && bIsInserted1;
        }
    }
}
