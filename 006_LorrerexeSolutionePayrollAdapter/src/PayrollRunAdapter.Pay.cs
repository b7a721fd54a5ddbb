// Members of PayrollRunAdapter that the bank transaction split pages of the ePayroll web application
// (019 Payroll/banktrx and N_BankTrax) call: the saved BANKTRX split rows of an employee's pay and the
// name of the bank an account belongs to.
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter
    {
        /// <summary>
        /// Fills dt with the BANKTRX rows of the employee's pay in the period and cycle, in the order of
        /// their split number (TRXID).
        /// </summary>
        public bool GetBankTRXData(string sPeriod, string sCycle, string sEmpCode, ref DataTable dt)
        {
            Dictionary<string, object> paraDict = new Dictionary<string, object>();
            paraDict.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            paraDict.Add(DB.GetParamSyntax() + "CYCLE", sCycle);
            paraDict.Add(DB.GetParamSyntax() + "EMP_NO", sEmpCode);

            string sql = "SELECT TRXID, BANK_ID, BANK_AC_NO, FIXED_AMT_INDICATOR, ADJ_INDICATOR, CURR_CODE, " +
                DoEncryptDecrypt("TRAN_AMT", true) + ", " + DoEncryptDecrypt("BANK_AMT", true) + ", EX_RATE, BANK_NAME, IS_DEFAULT, MULTI_CURR_FLAG " +
                "FROM BANKTRX WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMP_NO=" + DB.GetParamSyntax() + "EMP_NO ORDER BY TRXID";
            return DB.FillTable(sql, false, ref dt, paraDict);
        }

        /// <summary>
        /// The name (BANKMASTER) of the bank of the employee's account; empty when the employee no longer
        /// holds that account.
        /// </summary>
        public string GetBankName(string sEmpCode, string sBankID, string sBankAcNo)
        {
            Dictionary<string, object> paraDict = new Dictionary<string, object>();
            paraDict.Add(DB.GetParamSyntax() + "EMP_NO", sEmpCode);
            paraDict.Add(DB.GetParamSyntax() + "BANK_ID", sBankID);
            paraDict.Add(DB.GetParamSyntax() + "BANK_AC_NO", sBankAcNo);

            string sBankName = string.Empty;
            string sql = "SELECT TOP 1 B.BankName FROM EMP_BNK E INNER JOIN BANKMASTER B ON B.BANK_ID = E.BANK_ID " +
                "WHERE E.EMP_NO=" + DB.GetParamSyntax() + "EMP_NO AND E.BANK_ID=" + DB.GetParamSyntax() + "BANK_ID AND E.BANK_AC_NO=" + DB.GetParamSyntax() + "BANK_AC_NO";
            DB.ExecuteScalar(sql, false, ref sBankName, paraDict);
            return sBankName ?? string.Empty;
        }
    }
}
