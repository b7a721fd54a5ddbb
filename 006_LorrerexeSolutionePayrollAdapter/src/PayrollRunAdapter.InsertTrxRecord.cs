/*
 * Inserts one bonus transaction row into BONUSTRX and one bank transaction row into BANKTRX
 * through the shared DB helper, returning whatever DB.ExecuteNonQuery reports. Both methods follow
 * the same pattern: they collect every argument in a dictionary keyed by the DB.GetParamSyntax()
 * prefix plus a column name, then build an INSERT whose VALUES list mostly refers to those keys.
 * The amount columns are handled differently: their values are read back from the dictionary,
 * turned to text, passed through DoEncryptDecrypt with false, and spliced into the SQL text.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Writes one BONUSTRX row. Its five amount columns (FACTOR, FIXAMOUNT, VAR_AMT1, VAR_AMT2,
        /// HOURLY) come from DoEncryptDecrypt output rather than from bound placeholders.
        /// </summary>
        public bool InsertBonusTrxRecord(string sUserId,
            string sType,
            string sCategory,
            string sEmpNo,
            string sEmpName,
            double dBonusFactor,
            double dFixAmount,
            double dVarAmt1,
            double dVarAmt2,
            double dHourly,
            string sGroupCode,
            string sIsProrate)
        {


            // Each key must be unique, because Dictionary.Add throws on a duplicate. Each key must
            // also match the placeholder text used in the SQL below exactly.
            Dictionary<string, object> dbParam = new Dictionary<string, object>();
            dbParam.Add(DB.GetParamSyntax() + "USERID", sUserId);
            dbParam.Add(DB.GetParamSyntax() + "TYPE", sType);
            dbParam.Add(DB.GetParamSyntax() + "CATEGORY", sCategory);
            dbParam.Add(DB.GetParamSyntax() + "EMP_NO", sEmpNo);
            dbParam.Add(DB.GetParamSyntax() + "EMP_NAME", sEmpName);
            dbParam.Add(DB.GetParamSyntax() + "FACTOR", dBonusFactor);
            dbParam.Add(DB.GetParamSyntax() + "FIXAMOUNT", dFixAmount);
            dbParam.Add(DB.GetParamSyntax() + "VAR_AMT1", dVarAmt1);
            dbParam.Add(DB.GetParamSyntax() + "VAR_AMT2", dVarAmt2);
            dbParam.Add(DB.GetParamSyntax() + "HOURLY", dHourly);
            dbParam.Add(DB.GetParamSyntax() + "GROUPCODE", sGroupCode);
            dbParam.Add(DB.GetParamSyntax() + "IS_PRORATE", sIsProrate);


            // The column list and the VALUES list must stay in the same order. For example,
            // dFixAmount = 250.75 is stored boxed under the FIXAMOUNT key. Its ToString() text,
            // "250.75" under a culture that uses a dot, then goes to DoEncryptDecrypt(..., false),
            // and the result is placed into the SQL followed by a comma.
            string sqlcmd = "INSERT INTO BONUSTRX (USERID, TYPE, CATEGORY, EMP_NO, EMP_NAME, FACTOR, FIXAMOUNT, VAR_AMT1, VAR_AMT2, HOURLY, GROUPCODE, IS_PRORATE) " +
                            "VALUES (" + DB.GetParamSyntax() + "USERID, " +
                            DB.GetParamSyntax() + "TYPE, " +
                            DB.GetParamSyntax() + "CATEGORY, " +
                            DB.GetParamSyntax() + "EMP_NO, " +
                            DB.GetParamSyntax() + "EMP_NAME, " +
                            DoEncryptDecrypt(dbParam[DB.GetParamSyntax() + "FACTOR"].ToString(), false) + "," +
                            DoEncryptDecrypt(dbParam[DB.GetParamSyntax() + "FIXAMOUNT"].ToString(), false) + "," +
                            DoEncryptDecrypt(dbParam[DB.GetParamSyntax() + "VAR_AMT1"].ToString(), false) + "," +
                            DoEncryptDecrypt(dbParam[DB.GetParamSyntax() + "VAR_AMT2"].ToString(), false) + "," +
                            DoEncryptDecrypt(dbParam[DB.GetParamSyntax() + "HOURLY"].ToString(), false) + "," +
                            DB.GetParamSyntax() + "GROUPCODE, " +
                            DB.GetParamSyntax() + "IS_PRORATE) ";
            // The dictionary still holds all twelve entries, including the amount keys whose
            // values were spliced in as text.
            return DB.ExecuteNonQuery(sqlcmd, false, dbParam);

        }



        /// <summary>
        /// Writes one BANKTRX row for an employee, period and cycle. Only TRAN_AMT and BANK_AMT go
        /// through DoEncryptDecrypt. EX_RATE and all the other values stay bound placeholders.
        /// </summary>
        public bool InsertBankTrxRecord(string sPeriod,
                                        string sCycle,
                                        string sEmpNo,
                                        string sBankID,
                                        string sBankAccNo,
                                        string sCurrCode,
                                        double dTranAmt,
                                        double dBankAmt,
                                        double dExRate,
                                        string sModifiedBy,
                                        DateTime dModifiedDate,
                                        string sFixedAmtIndicator,
                                        string sBankName,
                                        int iTRXId,
                                        string sDefault,
                                        string sAdjIndicator,
                                        string sMultiFlag)
        {


            // Dictionary entries are added in a different order from the column list. That is
            // harmless, because the SQL refers to them by key, not by position.
            Dictionary<string, object> dbParam = new Dictionary<string, object>();
            dbParam.Add(DB.GetParamSyntax() + "EMP_NO", sEmpNo);
            dbParam.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            dbParam.Add(DB.GetParamSyntax() + "CYCLE", sCycle);
            dbParam.Add(DB.GetParamSyntax() + "BANK_AC_NO", sBankAccNo);
            dbParam.Add(DB.GetParamSyntax() + "CURR_CODE", sCurrCode);
            dbParam.Add(DB.GetParamSyntax() + "TRAN_AMT", dTranAmt);
            dbParam.Add(DB.GetParamSyntax() + "BANK_AMT", dBankAmt);
            dbParam.Add(DB.GetParamSyntax() + "EX_RATE", dExRate);
            dbParam.Add(DB.GetParamSyntax() + "MODIFIED_BY", sModifiedBy);
            dbParam.Add(DB.GetParamSyntax() + "MODIFIED_DATE", dModifiedDate);
            dbParam.Add(DB.GetParamSyntax() + "BANK_ID", sBankID);
            dbParam.Add(DB.GetParamSyntax() + "FIXED_AMT_INDICATOR", sFixedAmtIndicator);
            dbParam.Add(DB.GetParamSyntax() + "BANK_NAME", sBankName);
            dbParam.Add(DB.GetParamSyntax() + "TRXID", iTRXId);
            dbParam.Add(DB.GetParamSyntax() + "IS_DEFAULT", sDefault);

            // The bank ID, name, default flag and adjustment indicator are all passed through
            // unchanged as placeholder values, so any validation of them must happen in the
            // caller.
            dbParam.Add(DB.GetParamSyntax() + "ADJ_INDICATOR", sAdjIndicator);
            dbParam.Add(DB.GetParamSyntax() + "MULTI_CURR_FLAG", sMultiFlag);


            // Seventeen columns map to seventeen VALUES entries. The two amounts become
            // DoEncryptDecrypt text formed from double.ToString(), which depends on the current
            // culture. If a column is added, it needs a matching dictionary key, a column name and
            // a VALUES entry, all in the right positions.
            string sqlcmd = "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_AC_NO, CURR_CODE, TRAN_AMT, BANK_AMT, EX_RATE, MODIFIED_BY, MODIFIED_DATE, BANK_ID, FIXED_AMT_INDICATOR, BANK_NAME, TRXID, IS_DEFAULT, ADJ_INDICATOR,MULTI_CURR_FLAG) " +
                            "VALUES (" + DB.GetParamSyntax() + "EMP_NO, " +
                            DB.GetParamSyntax() + "PERIOD, " +
                            DB.GetParamSyntax() + "CYCLE, " +
                            DB.GetParamSyntax() + "BANK_AC_NO, " +
                            DB.GetParamSyntax() + "CURR_CODE, " +
                            DoEncryptDecrypt(dbParam[DB.GetParamSyntax() + "TRAN_AMT"].ToString(), false) + "," +
                            DoEncryptDecrypt(dbParam[DB.GetParamSyntax() + "BANK_AMT"].ToString(), false) + "," +
                            DB.GetParamSyntax() + "EX_RATE, " +
                            DB.GetParamSyntax() + "MODIFIED_BY, " +
                            DB.GetParamSyntax() + "MODIFIED_DATE, " +
                            DB.GetParamSyntax() + "BANK_ID, " +
                            DB.GetParamSyntax() + "FIXED_AMT_INDICATOR, " +
                            DB.GetParamSyntax() + "BANK_NAME, " +
                            DB.GetParamSyntax() + "TRXID, " +
                            DB.GetParamSyntax() + "IS_DEFAULT, " +
                            DB.GetParamSyntax() + "ADJ_INDICATOR," +
                            DB.GetParamSyntax() + "MULTI_CURR_FLAG) ";
            // The bool result comes straight from DB.ExecuteNonQuery. This method adds no retry
            // and no transaction of its own.
            return DB.ExecuteNonQuery(sqlcmd, false, dbParam);
        }
    }
}
