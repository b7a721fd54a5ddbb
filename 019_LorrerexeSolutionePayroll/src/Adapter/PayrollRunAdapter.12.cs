using System;
using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using Lorrerex.Webutil;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Inserts one BANKTRX row for an employee's pay in a period and cycle, and returns the
        /// result of DB.ExecuteNonQuery.
        /// </summary>
        public Boolean InsertBankTrxRecord(string sPeriod, string sCycle, string sEmpNo, string sBankID, string sBankAccNo, string sCurrCode, double dTranAmt, double dBankAmt, double dExRate, string sModifiedBy, DateTime dModifiedDate, string sFixedAmtIndicator, string sBankName, int iTRXId, string sDefault, string sAdjIndicator, string sMultiFlag, string sRemarks)
        {
            // Each key is DB.GetParamSyntax() plus the column name, and must match a placeholder
            // in the SQL text below, so the prefix comes from the same call in both places.
            Dictionary<string, object> par = new Dictionary<string, object>();
            par.Add(DB.GetParamSyntax() + "EMP_NO", sEmpNo);
            par.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            par.Add(DB.GetParamSyntax() + "CYCLE", sCycle);
            par.Add(DB.GetParamSyntax() + "BANK_AC_NO", sBankAccNo);
            par.Add(DB.GetParamSyntax() + "CURR_CODE", sCurrCode);
            // TRAN_AMT and BANK_AMT are read back from this dictionary only as strings for
            // DoEncryptDecrypt. Their placeholders never appear in the statement, so the double's
            // ToString format decides what gets encrypted.
            par.Add(DB.GetParamSyntax() + "TRAN_AMT", dTranAmt);
            par.Add(DB.GetParamSyntax() + "BANK_AMT", dBankAmt);
            par.Add(DB.GetParamSyntax() + "EX_RATE", dExRate);
            par.Add(DB.GetParamSyntax() + "MODIFIED_BY", sModifiedBy);
            par.Add(DB.GetParamSyntax() + "MODIFIED_DATE", dModifiedDate);
            par.Add(DB.GetParamSyntax() + "BANK_ID", sBankID);
            par.Add(DB.GetParamSyntax() + "FIXED_AMT_INDICATOR", sFixedAmtIndicator);
            par.Add(DB.GetParamSyntax() + "BANK_NAME", sBankName);
            par.Add(DB.GetParamSyntax() + "TRXID", iTRXId);
            par.Add(DB.GetParamSyntax() + "IS_DEFAULT", sDefault);
            par.Add(DB.GetParamSyntax() + "ADJ_INDICATOR", sAdjIndicator);
            par.Add(DB.GetParamSyntax() + "MULTI_CURR_FLAG", sMultiFlag);
            par.Add(DB.GetParamSyntax() + "REMARKS", sRemarks);

            // The VALUES list must keep the same order as the column list. The two amounts go in
            // as DoEncryptDecrypt output written into the SQL text, and every other column is
            // bound as a parameter.
            string strsql = @" INSERT INTO BANKTRX 
								(EMP_NO, PERIOD, CYCLE, BANK_AC_NO, CURR_CODE, 
								 TRAN_AMT, BANK_AMT, EX_RATE, MODIFIED_BY, MODIFIED_DATE,BANK_ID,FIXED_AMT_INDICATOR,BANK_NAME,TRXID,IS_DEFAULT,ADJ_INDICATOR,MULTI_CURR_FLAG,REMARKS) 
								 VALUES ("+ DB.GetParamSyntax() + "EMP_NO, " + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " + DB.GetParamSyntax() + "BANK_AC_NO, " +
            DB.GetParamSyntax() + "CURR_CODE, " + DoEncryptDecrypt(par[DB.GetParamSyntax() + "TRAN_AMT"].ToString(), false) + "," + DoEncryptDecrypt(par[DB.GetParamSyntax() + "BANK_AMT"].ToString(), false) + "," + DB.GetParamSyntax() + "EX_RATE, " + DB.GetParamSyntax() + "MODIFIED_BY, " +
            DB.GetParamSyntax() + "MODIFIED_DATE, " + DB.GetParamSyntax() + "BANK_ID, " + DB.GetParamSyntax() + "FIXED_AMT_INDICATOR, " + DB.GetParamSyntax() + "BANK_NAME, " + DB.GetParamSyntax() + "TRXID, " +
             DB.GetParamSyntax() + "IS_DEFAULT, " + DB.GetParamSyntax() + "ADJ_INDICATOR," + DB.GetParamSyntax() + "MULTI_CURR_FLAG," + DB.GetParamSyntax() + "REMARKS) ";
            return DB.ExecuteNonQuery(strsql, false, par);
        }
    }
}
