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

        /// <summary>
        /// The employees with transactions in the period and cycle (GetEmployee_TrxTable) for the pay
        /// entry pages, within the page's hide-wage filter (sWQuery). The list is in employee number order.
        /// </summary>
        public bool GetEmployee_TrxTableWithoutRestrict(string ALLQUERY, string PERIOD, string CYCLE, char TRIAL, string sOrderBy, string sWQuery, ref DataTable dtEmployee)
        {
            return GetEmployee_TrxTable(ALLQUERY + sWQuery, PERIOD, CYCLE, TRIAL, ref dtEmployee);
        }

        /// <summary>
        /// As GetEmployee_TrxTableWithoutRestrict, for a restricted-access user: the user's own employee
        /// record (sEmpNo) is left out, as a restricted user may not modify it.
        /// </summary>
        public bool GetEmployee_TrxTableWithRestrict(string ALLQUERY, string PERIOD, string CYCLE, char TRIAL, string sOrderBy, string sEmpNo, string sWQuery, ref DataTable dtEmployee)
        {
            if (!GetEmployee_TrxTable(ALLQUERY + sWQuery, PERIOD, CYCLE, TRIAL, ref dtEmployee))
                return false;
            foreach (DataRow dr in dtEmployee.Select())
                if (dr["EMP_NO"].ToString().Trim().ToUpper() == (sEmpNo ?? "").Trim().ToUpper())
                    dtEmployee.Rows.Remove(dr);
            return true;
        }
    }
}
