/*
 * Writes up to eight fixed contribution rows for one employee, period, cycle, batch group and
 * trial run flag, one per pay code: SDF, FWL, CPF, JKN and JP, each for employee and for employer.
 * InsertChangeFund works out foreign and converted amounts from the exchange rate and builds one
 * parameter dictionary shared by every row. It then passes that dictionary to SaveFixedFund once
 * per pay code. SaveFixedFund overwrites the per-row amount entries, counts the matching row, and
 * then deletes, inserts or updates it.
 */
using System.Collections.Generic;

using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// description:Payroll - Processing Adapter
    /// </summary>
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Each fund amount becomes the row's AMT_EE value, and employer funds are stored under
        /// their own pay codes.
        /// </summary>
        public bool InsertChangeFund(string sPERIOD, string sCYCLE, string sEMPCODE, string sDEPARTMENT, string sCOSTCENTER, string sCATEGORY, string sCOMPANY, string sBATCHGROUP, string sTRIALRUN, double dSDF, double dFWL, double dCPFEE, double dCPFER, string sErCPFRef, double JKN_EE, double JKN_ER, double JP_EE, double JP_ER, string FCURR_CODE, string SCURR_CODE, double EXRATE)
        {
            double dSDF_FAmount = 0d;
            double dSDF_CVAmount = 0d;
            double dFWL_FAmount = 0d;
            double dFWL_CVAmount = 0d;
            double dCPFEE_FAmount = 0d;
            double dCPFEE_CVAmount = 0d;
            double dCPFER_FAmount = 0d;
            double dCPFER_CVAmount = 0d;
            double dJKNEE_FAmount = 0d;
            double dJKNEE_CVAmount = 0d;
            double dJKNER_FAmount = 0d;
            double dJKNER_CVAmount = 0d;
            double dJPEE_FAmount = 0d;
            double dJPEE_CVAmount = 0d;
            double dJPER_FAmount = 0d;
            double dJPER_CVAmount = 0d;

            // With a positive rate the foreign amount is the amount times the rate and the
            // converted amount is the amount itself, e.g. dSDF 10 at EXRATE 1.5 gives 15 and 10. A
            // zero or negative rate leaves both at zero, while the plain amount is still saved.
            if (EXRATE > 0d)
            {
                dSDF_FAmount = dSDF * EXRATE;
                dSDF_CVAmount = dSDF;
                dFWL_FAmount = dFWL * EXRATE;
                dFWL_CVAmount = dFWL;
                dCPFEE_FAmount = dCPFEE * EXRATE;
                dCPFEE_CVAmount = dCPFEE;
                dCPFER_FAmount = dCPFER * EXRATE;
                dCPFER_CVAmount = dCPFER;
                dJKNEE_FAmount = JKN_EE * EXRATE;
                dJKNEE_CVAmount = JKN_EE;
                dJKNER_FAmount = JKN_ER * EXRATE;
                dJKNER_CVAmount = JKN_ER;
                dJPEE_FAmount = JP_EE * EXRATE;
                dJPEE_CVAmount = JP_EE;
                dJPER_FAmount = JP_ER * EXRATE;
                dJPER_CVAmount = JP_ER;
            }

            DbConnect db = (DbConnect)DB;
            string sParam = db.GetParamSyntax();

            // These entries are shared by all eight calls. SaveFixedFund sets the per-row amount
            // keys with the indexer, so repeated calls replace them, where Add would throw on a
            // duplicate key.
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add(sParam + "PERIOD", sPERIOD);
            dicParams.Add(sParam + "CYCLE", sCYCLE);
            dicParams.Add(sParam + "EMPCODE", sEMPCODE);
            // NO is always zero for these rows, as is AMT_ER below.
            dicParams.Add(sParam + "NO", 0);
            dicParams.Add(sParam + "DEPARTMENT", sDEPARTMENT);
            dicParams.Add(sParam + "COSTCENTER", sCOSTCENTER);
            dicParams.Add(sParam + "CATEGORY", sCATEGORY);
            dicParams.Add(sParam + "COMPANY", sCOMPANY);
            dicParams.Add(sParam + "AMT_ER", 0);
            dicParams.Add(sParam + "BATCH_GROUP", sBATCHGROUP);
            dicParams.Add(sParam + "TRIAL_RUN", sTRIALRUN);
            dicParams.Add(sParam + "CPFREFERENCE", sErCPFRef);
            dicParams.Add(sParam + "FCURR_CODE", FCURR_CODE);
            dicParams.Add(sParam + "SCURR_CODE", SCURR_CODE);
            dicParams.Add(sParam + "EXCHANGE_RATE", EXRATE);

            #region Fixed SDF
            bool blnFIXED_SDF_Add = SaveFixedFund(db, dicParams, "FIXED_SDF", dSDF, dSDF_FAmount, dSDF_CVAmount);
            #endregion

            #region Fixed FWL
            bool blnFIXED_FWL_Add = SaveFixedFund(db, dicParams, "FIXED_FWL", dFWL, dFWL_FAmount, dFWL_CVAmount);
            #endregion

            #region Fixed CPF (Employee)
            bool blnFIXED_CPF_EE_Add = SaveFixedFund(db, dicParams, "FIXED_CPF_EE", dCPFEE, dCPFEE_FAmount, dCPFEE_CVAmount);
            #endregion

            #region Fixed CPF (Employer)
            bool blnFIXED_CPF_ER_Add = SaveFixedFund(db, dicParams, "FIXED_CPF_ER", dCPFER, dCPFER_FAmount, dCPFER_CVAmount);
            #endregion

            #region Fixed JKN (Employee)
            bool blnFIXED_JKNEE_Add = SaveFixedFund(db, dicParams, "FIXED_JKNEE", JKN_EE, dJKNEE_FAmount, dJKNEE_CVAmount);
            #endregion

            #region Fixed JKN (Employer)
            bool blnFIXED_JKNER_Add = SaveFixedFund(db, dicParams, "FIXED_JKNER", JKN_ER, dJKNER_FAmount, dJKNER_CVAmount);
            #endregion

            #region Fixed JP (Employee)
            bool blnFIXED_JPEE_Add = SaveFixedFund(db, dicParams, "FIXED_JPEE", JP_EE, dJPEE_FAmount, dJPEE_CVAmount);
            #endregion

            #region Fixed JP (Employer)
            bool blnFIXED_JPER_Add = SaveFixedFund(db, dicParams, "FIXED_JPER", JP_ER, dJPER_FAmount, dJPER_CVAmount);
            #endregion

            // The non-short-circuit & makes every save run even after an earlier one fails; the
            // result is true only if all eight returned true.
            return blnFIXED_SDF_Add & blnFIXED_FWL_Add & blnFIXED_CPF_EE_Add & blnFIXED_CPF_ER_Add & blnFIXED_JKNEE_Add & blnFIXED_JKNER_Add & blnFIXED_JPEE_Add & blnFIXED_JPER_Add;
        }

        /// <summary>
        /// The pay code is written directly into the SQL text. The other key fields are read from
        /// dicParams, which must already hold PERIOD, CYCLE, EMPCODE, BATCH_GROUP and TRIAL_RUN,
        /// plus the remaining insert columns.
        /// </summary>
        private bool SaveFixedFund(DbConnect db, Dictionary<string, object> dicParams, string sPAYCODE, double dAmount, double dFAmount, double dCVAmount)
        {
            string sParam = db.GetParamSyntax();

            dicParams[sParam + "AMT_EE"] = dAmount;
            dicParams[sParam + "FAMOUNT_EE"] = dFAmount;
            dicParams[sParam + "CV_AMT_EE"] = dCVAmount;

            int iCount = 0;
            string sCountQuery = "SELECT COUNT(*) CNT FROM " + tablename + " WHERE PERIOD=" + sParam + "PERIOD AND CYCLE=" + sParam + "CYCLE AND EMPCODE=" + sParam + "EMPCODE AND PAYCODE='" + sPAYCODE + "' AND BATCH_GROUP=" + sParam + "BATCH_GROUP AND TRIAL_RUN=" + sParam + "TRIAL_RUN ";
            // iCount receives the number of existing rows with this key; it is used only to choose
            // between insert and update.
            db.ExecuteScalar(sCountQuery, false, ref iCount, dicParams);

            // Each amount goes through Query.Encrypt with the session's IsEncrypt flag, and the
            // results are concatenated into the statement rather than bound as parameters.
            string sAmtEE = Query.Encrypt(dicParams[sParam + "AMT_EE"].ToString(), PayrollSession.IsEncrypt);
            string sAmtER = Query.Encrypt(dicParams[sParam + "AMT_ER"].ToString(), PayrollSession.IsEncrypt);
            string sFAmountEE = Query.Encrypt(dicParams[sParam + "FAMOUNT_EE"].ToString(), PayrollSession.IsEncrypt);
            string sCVAmtEE = Query.Encrypt(dicParams[sParam + "CV_AMT_EE"].ToString(), PayrollSession.IsEncrypt);

            string sQuery;
            // An amount of exactly zero deletes the row whether or not one exists, so a fund that
            // drops to zero leaves no stale row. Negative amounts go on to insert or update.
            if (dAmount == 0d)
            {
                sQuery = "DELETE FROM " + tablename + " WHERE PERIOD=" + sParam + "PERIOD AND CYCLE=" + sParam + "CYCLE AND PAYCODE='" + sPAYCODE + "' AND EMPCODE=" + sParam + "EMPCODE AND BATCH_GROUP=" + sParam + "BATCH_GROUP AND TRIAL_RUN=" + sParam + "TRIAL_RUN ";
            }
            else if (iCount == 0)
            {
                sQuery = "INSERT INTO " + tablename + " (PERIOD, CYCLE, EMPCODE, NO, PAYCODE, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, TRANSTYPE, AMT_EE, AMT_ER, FAMOUNT_EE,CV_AMT_EE,FCURR_CODE,SCURR_CODE,EXCHANGE_RATE, BATCH_GROUP, TRIAL_RUN, CPFREFERENCE) " +
                         "VALUES (" + sParam + "PERIOD, " + sParam + "CYCLE, " + sParam + "EMPCODE, " + sParam + "NO, '" + sPAYCODE + "', " +
                         sParam + "DEPARTMENT, " + sParam + "COSTCENTER, " + sParam + "CATEGORY, " + sParam + "COMPANY, 'WAGES'," +
                         sAmtEE + "," + sAmtER + "," + sFAmountEE + "," + sCVAmtEE + "," +
                         sParam + "FCURR_CODE, " + sParam + "SCURR_CODE, " + sParam + "EXCHANGE_RATE," + sParam + "BATCH_GROUP, " + sParam + "TRIAL_RUN, " + sParam + "CPFREFERENCE);";
            }
            else
            {
                // Only the three employee amount columns change; department, currency codes,
                // exchange rate and the other columns keep their inserted values.
                sQuery = "UPDATE " + tablename + " SET AMT_EE =" + sAmtEE + ", FAMOUNT_EE =" + sFAmountEE + ", CV_AMT_EE =" + sCVAmtEE +
                         " WHERE PERIOD=" + sParam + "PERIOD AND CYCLE=" + sParam + "CYCLE AND EMPCODE=" + sParam + "EMPCODE AND PAYCODE='" + sPAYCODE + "' AND BATCH_GROUP= " + sParam + "BATCH_GROUP AND TRIAL_RUN=" + sParam + "TRIAL_RUN ";
            }

            return db.ExecuteNonQuery(sQuery, false, dicParams);
        }

    }
}
