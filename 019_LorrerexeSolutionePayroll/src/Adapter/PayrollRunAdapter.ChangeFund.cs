/*
 * Writes four fixed payroll lines for one employee, keyed by period, cycle, batch group and
 * trial-run flag, under the pay codes FIXED_SDF, FIXED_FWL, FIXED_CPF_EE and FIXED_CPF_ER, in that
 * order. For each code it first counts matching rows. It then deletes the row when the entered
 * amount is zero, inserts a WAGES row when none exists, or otherwise updates the amount columns.
 * One parameter dictionary serves all eight statements, and only its three amount entries change
 * between codes. Amounts go into the SQL text through Query.Encrypt, while keys and currency
 * details are passed as named parameters.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.eSolution.Class;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Returns true only when all four write statements report success. The four count queries
        /// are run, but their return values are not checked. Each of the four double inputs feeds
        /// exactly one pay code. A zero input removes that pay code's row instead of writing one.
        /// </summary>
        public bool InsertChangeFund(string sPERIOD, string sCYCLE, string sEMPCODE, string sDEPARTMENT, string sCOSTCENTER, string sCATEGORY, string sCOMPANY, string sBATCHGROUP,
            string sTRIALRUN, double dSDF, double dFWL, double dCPFEE, double dCPFER, string sErCPFRef, string FCURR_CODE, string SCURR_CODE, double EXRATE)
        {
            // The converted amounts start at zero and stay zero unless a positive exchange rate is
            // supplied.
            double FAMOUNT_EE_CPFEE = 0;
            double CV_AMT_EE_CPFEE = 0;
            double FAMOUNT_EE_CPFER = 0;
            double CV_AMT_EE_CPFER = 0;
            double FAMOUNT_EE_FWL = 0;
            double CV_AMT_EE_FWL = 0;
            double FAMOUNT_EE_SDF = 0;
            double CV_AMT_EE_SDF = 0;

            // With EXRATE zero or negative, FAMOUNT_EE and CV_AMT_EE are written as 0 while AMT_EE
            // still carries the entered amount. Example: dCPFEE 100 with EXRATE 0 stores AMT_EE
            // 100, FAMOUNT_EE 0 and CV_AMT_EE 0.
            if (EXRATE > 0)
            {
                // FAMOUNT_EE is the entered amount multiplied by the rate, and CV_AMT_EE keeps the
                // entered amount unchanged. Example: dCPFEE 100 at EXRATE 1.35 gives
                // FAMOUNT_EE_CPFEE 135 and CV_AMT_EE_CPFEE 100.
                FAMOUNT_EE_CPFEE = dCPFEE * EXRATE;
                CV_AMT_EE_CPFEE = dCPFEE;

                FAMOUNT_EE_CPFER = dCPFER * EXRATE;
                CV_AMT_EE_CPFER = dCPFER;

                FAMOUNT_EE_FWL = dFWL * EXRATE;
                CV_AMT_EE_FWL = dFWL;

                FAMOUNT_EE_SDF = dSDF * EXRATE;
                CV_AMT_EE_SDF = dSDF;
            }
            
            // These flags are overwritten by the four ExecuteNonQuery calls, so their initial true
            // values never reach the result.
            bool b1 = true, b2 = true, b3 = true, b4 = true;
            string s = string.Empty;
            // Every key is built with DB.GetParamSyntax() as its prefix, which is the same prefix
            // the SQL strings use for their placeholders. If the prefix changed in only one place,
            // the names would no longer match. The dictionary is passed unchanged to every count,
            // delete, insert and update below.
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add(DB.GetParamSyntax() + "PERIOD", sPERIOD);
            dParams.Add(DB.GetParamSyntax() + "CYCLE", sCYCLE);
            dParams.Add(DB.GetParamSyntax() + "EMPCODE", sEMPCODE);
            // NO is always inserted as 0 for all four pay codes.
            dParams.Add(DB.GetParamSyntax() + "NO", 0);
            dParams.Add(DB.GetParamSyntax() + "DEPARTMENT", sDEPARTMENT);
            dParams.Add(DB.GetParamSyntax() + "COSTCENTER", sCOSTCENTER);
            dParams.Add(DB.GetParamSyntax() + "CATEGORY", sCATEGORY);
            dParams.Add(DB.GetParamSyntax() + "COMPANY", sCOMPANY);

            // AMT_ER stays 0 for every pay code, including FIXED_CPF_ER, whose amount goes into
            // the AMT_EE entry instead.
            dParams.Add(DB.GetParamSyntax() + "AMT_ER", 0);

            dParams.Add(DB.GetParamSyntax() + "BATCH_GROUP", sBATCHGROUP);
            dParams.Add(DB.GetParamSyntax() + "TRIAL_RUN", sTRIALRUN);
            dParams.Add(DB.GetParamSyntax() + "CPFREFERENCE", sErCPFRef);
            dParams.Add(DB.GetParamSyntax() + "FCURR_CODE", FCURR_CODE);
            dParams.Add(DB.GetParamSyntax() + "SCURR_CODE", SCURR_CODE);
            // The rate is stored on inserted rows only, because the UPDATE branches rewrite just
            // the three amount columns.
            dParams.Add(DB.GetParamSyntax() + "EXCHANGE_RATE", EXRATE);


            // The indexer is used here, not Add, because these same three keys are overwritten for
            // each later pay code. Calling Add a second time with an existing key would throw. Any
            // statement built after this point reads whichever amount was assigned here most
            // recently.
            dParams[DB.GetParamSyntax() + "AMT_EE"] = dSDF;
            dParams[DB.GetParamSyntax() + "FAMOUNT_EE"] = FAMOUNT_EE_SDF;
            dParams[DB.GetParamSyntax() + "CV_AMT_EE"] = CV_AMT_EE_SDF;

            int iCnt = 0;
            // This counts existing FIXED_SDF rows for the same period, cycle, employee, batch
            // group and trial-run flag. The count decides between INSERT and UPDATE. The DELETE
            // branch does not use it.
            string sSql = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_SDF' AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            this.DB.ExecuteScalar(sSql, false, ref iCnt, dParams);

            //To remove 'FIXED_SDF' of the employee if the user entered zero      
            if (dSDF == 0)
                s = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND PAYCODE='FIXED_SDF' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            else if (iCnt == 0)
                s = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, AMT_EE, AMT_ER, FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE) VALUES " +
                    "(" + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " + DB.GetParamSyntax() + "EMPCODE, " + DB.GetParamSyntax() + "NO, 'FIXED_SDF', " + DB.GetParamSyntax() + "DEPARTMENT, " + DB.GetParamSyntax() + "COSTCENTER, " + DB.GetParamSyntax() + "CATEGORY, " + DB.GetParamSyntax() + "COMPANY, 'WAGES'" +
                        "," + Query.Encrypt(dParams[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(dParams[DB.GetParamSyntax() + "AMT_ER"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(dParams[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(dParams[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," 
                        + DB.GetParamSyntax() + "FCURR_CODE, " + DB.GetParamSyntax() + "SCURR_CODE, " + DB.GetParamSyntax() + "EXCHANGE_RATE," + DB.GetParamSyntax() + "BATCH_GROUP, " + DB.GetParamSyntax() + "TRIAL_RUN, " + DB.GetParamSyntax() + "CPFREFERENCE);";
            else
                s = "UPDATE " + tablename + " SET AMT_EE =" + Query.Encrypt(dParams[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + ", FAMOUNT_EE =" + Query.Encrypt(dParams[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) 
                    + ", CV_AMT_EE =" + Query.Encrypt(dParams[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt)
                    + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_SDF' AND BATCH_GROUP= " + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";

            // Only one of DELETE, INSERT or UPDATE runs for FIXED_SDF, and its success flag
            // becomes b1. The query for FIXED_FWL is built next, using the same dictionary.
            b1 = this.DB.ExecuteNonQuery(s, false, dParams);

            //FWL
            dParams[DB.GetParamSyntax() + "AMT_EE"] = dFWL;
            // These overwrite the FIXED_SDF amounts, so the FWL statements below pick up dFWL and
            // its converted values.
            dParams[DB.GetParamSyntax() + "FAMOUNT_EE"] = FAMOUNT_EE_FWL;
            dParams[DB.GetParamSyntax() + "CV_AMT_EE"] = CV_AMT_EE_FWL;

            // Reset so the FIXED_FWL decision depends only on its own count, not on the count left
            // from FIXED_SDF.
            iCnt = 0;
            // This count query has the same shape as the SDF one, but filters on FIXED_FWL.
            sSql = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_FWL' AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            this.DB.ExecuteScalar(sSql, false, ref iCnt, dParams);

            //To remove 'FIXED_FWL' of the employee if the user entered zero           
            if (dFWL == 0)
                s = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND PAYCODE='FIXED_FWL' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            else if (iCnt == 0)
                s = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, AMT_EE, AMT_ER,FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE) VALUES " +
                        "(" + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " + DB.GetParamSyntax() + "EMPCODE, " + DB.GetParamSyntax() + "NO, 'FIXED_FWL', " + DB.GetParamSyntax() + "DEPARTMENT, " + DB.GetParamSyntax() + "COSTCENTER, " + DB.GetParamSyntax() + "CATEGORY, " + DB.GetParamSyntax() + "COMPANY, 'WAGES'" +
                        "," + Query.Encrypt(dParams[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(dParams[DB.GetParamSyntax() + "AMT_ER"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(dParams[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(dParams[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + ","
                        + DB.GetParamSyntax() + "FCURR_CODE, " + DB.GetParamSyntax() + "SCURR_CODE, " + DB.GetParamSyntax() + "EXCHANGE_RATE," + DB.GetParamSyntax() + "BATCH_GROUP, " + DB.GetParamSyntax() + "TRIAL_RUN, " + DB.GetParamSyntax() + "CPFREFERENCE);";
            else
                s = "UPDATE " + tablename + " SET  AMT_EE =" + Query.Encrypt(dParams[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + ", FAMOUNT_EE =" + Query.Encrypt(dParams[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt)
                    + ", CV_AMT_EE =" + Query.Encrypt(dParams[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt)
                    + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_FWL' AND BATCH_GROUP= " + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";

            // The UPDATE branch leaves DEPARTMENT, COSTCENTER, CATEGORY, COMPANY and CPFREFERENCE
            // as they were on the existing row. Only the insert path writes those columns.
            b2 = this.DB.ExecuteNonQuery(s, false, dParams);

            //CPF
            dParams[DB.GetParamSyntax() + "AMT_EE"] = dCPFEE;
            // This switches the shared amount entries to the employee CPF contribution and its
            // converted values.
            dParams[DB.GetParamSyntax() + "FAMOUNT_EE"] = FAMOUNT_EE_CPFEE;
            dParams[DB.GetParamSyntax() + "CV_AMT_EE"] = CV_AMT_EE_CPFEE;

            // Reset before the FIXED_CPF_EE count for the same reason as before the FWL count.
            iCnt = 0;
            // An existing FIXED_CPF_EE row with a non-zero amount leads to an UPDATE. If no such
            // row exists, an INSERT runs instead.
            sSql = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_CPF_EE' AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            this.DB.ExecuteScalar(sSql, false, ref iCnt, dParams);

            //To remove 'FIXED_CPF_EE' of the employee if the user entered zero           
            if (dCPFEE == 0)
                s = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND PAYCODE='FIXED_CPF_EE' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            else if (iCnt == 0)
                s = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, AMT_EE, AMT_ER,FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE) VALUES " +
                "(" + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " + DB.GetParamSyntax() + "EMPCODE, " + DB.GetParamSyntax() + "NO, 'FIXED_CPF_EE', " + DB.GetParamSyntax() + "DEPARTMENT, " + DB.GetParamSyntax() + "COSTCENTER, " + DB.GetParamSyntax() + "CATEGORY, " + DB.GetParamSyntax() + "COMPANY, 'WAGES'" +
                "," + Query.Encrypt(dParams[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(dParams[DB.GetParamSyntax() + "AMT_ER"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(dParams[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(dParams[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + ","
                + DB.GetParamSyntax() + "FCURR_CODE, " + DB.GetParamSyntax() + "SCURR_CODE, " + DB.GetParamSyntax() + "EXCHANGE_RATE," + DB.GetParamSyntax() + "BATCH_GROUP, " + DB.GetParamSyntax() + "TRIAL_RUN, " + DB.GetParamSyntax() + "CPFREFERENCE);";
            else
                s = "UPDATE " + tablename + " SET  AMT_EE =" + Query.Encrypt(dParams[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + ", FAMOUNT_EE =" + Query.Encrypt(dParams[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt)
                    + ", CV_AMT_EE =" + Query.Encrypt(dParams[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt)
                    + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_CPF_EE' AND BATCH_GROUP= " + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";

            // The result of the FIXED_CPF_EE write goes into b3. The employer CPF write below
            // still runs whatever this returns.
            b3 = this.DB.ExecuteNonQuery(s, false, dParams);

            // The employer CPF amount is carried in the AMT_EE, FAMOUNT_EE and CV_AMT_EE entries,
            // just like the other three codes. What separates it from them is the FIXED_CPF_ER pay
            // code.
            dParams[DB.GetParamSyntax() + "AMT_EE"] = dCPFER;
            dParams[DB.GetParamSyntax() + "FAMOUNT_EE"] = FAMOUNT_EE_CPFER;
            dParams[DB.GetParamSyntax() + "CV_AMT_EE"] = CV_AMT_EE_CPFER;

            iCnt = 0;
            // This count is what decides whether FIXED_CPF_ER gets an INSERT or an UPDATE. A zero
            // dCPFER deletes the row regardless of the count.
            sSql = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_CPF_ER' AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            this.DB.ExecuteScalar(sSql, false, ref iCnt, dParams);

            //To remove 'FIXED_CPF_ER' of the employee if the user entered zero
            if (dCPFER == 0)
                s = "DELETE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND PAYCODE='FIXED_CPF_ER' AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";
            else if (iCnt == 0)
                s = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, AMT_EE, AMT_ER,FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE) VALUES " +
                    "(" + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " + DB.GetParamSyntax() + "EMPCODE, " + DB.GetParamSyntax() + "NO, 'FIXED_CPF_ER', " + DB.GetParamSyntax() + "DEPARTMENT, " + DB.GetParamSyntax() + "COSTCENTER, " + DB.GetParamSyntax() + "CATEGORY, " + DB.GetParamSyntax() + "COMPANY, 'WAGES'" +
                    "," + Query.Encrypt(dParams[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(dParams[DB.GetParamSyntax() + "AMT_ER"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(dParams[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt) + "," + Query.Encrypt(dParams[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + ","
                    + DB.GetParamSyntax() + "FCURR_CODE, " + DB.GetParamSyntax() + "SCURR_CODE, " + DB.GetParamSyntax() + "EXCHANGE_RATE," + DB.GetParamSyntax() + "BATCH_GROUP, " + DB.GetParamSyntax() + "TRIAL_RUN, " + DB.GetParamSyntax() + "CPFREFERENCE);";
            else
                s = "UPDATE " + tablename + " SET  AMT_EE =" + Query.Encrypt(dParams[DB.GetParamSyntax() + "AMT_EE"].ToString(), EPayrollSession.IsEncrypt) + ", FAMOUNT_EE =" + Query.Encrypt(dParams[DB.GetParamSyntax() + "FAMOUNT_EE"].ToString(), EPayrollSession.IsEncrypt)
                    + ", CV_AMT_EE =" + Query.Encrypt(dParams[DB.GetParamSyntax() + "CV_AMT_EE"].ToString(), EPayrollSession.IsEncrypt)
                    + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE=" + DB.GetParamSyntax() + "EMPCODE AND PAYCODE='FIXED_CPF_ER' AND BATCH_GROUP= " + DB.GetParamSyntax() + "BATCH_GROUP AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN ";

            // The last write runs after all three earlier ones have completed. A failed earlier
            // write does not stop this one, and it does not undo anything already written.
            b4 = this.DB.ExecuteNonQuery(s, false, dParams);

            // The single & evaluates all four flags, though every statement has already run by
            // this point. Example: if b1, b3 and b4 are true and b2 is false, the method returns
            // false, yet the SDF and both CPF changes remain in the table.
            return b1 & b2 & b3 & b4;
        }
    }
}
