using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// The Malaysian linked employee page's adapter (ReportFlex/Malaysia/LinkedEmployee): the common table
    /// operations and the company lookup by registration number of CommonAdapter, the duplicate search of
    /// LinkedEmpNoAdapter, the company name of IRAS_REPORT, and the links kept in EMPLINK (an employee number
    /// linked to the employee's earlier number, per company and year).
    /// </summary>
    public class LinkedEmpNoAdapterMY : CommonAdapter
    {
        public bool GetEmployeeDuplicateNIRC(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable temp2)
        {
            return new LinkedEmpNoAdapter().GetEmployeeDuplicateNIRC(ref DbConn, bWithTrans, item, ref temp2);
        }

        public bool GetCompanyNameByCode(ref DbConnect DbConn, bool bWithTrans, string sCompanyCode, string sCountry, string RCB, ref string sCompanyName)
        {
            return new IRAS_REPORT().GetCompanyNameByCode(ref DbConn, bWithTrans, sCompanyCode, sCountry, RCB, ref sCompanyName);
        }

        /// <summary>The company's links of the year, with both employees' names and the earlier one's hired date.</summary>
        public bool GetEmpMergeData(ref DbConnect DbConn, ref DataTable dtEmp, CommonClass item)
        {
            dtEmp = new DataTable();
            string sql = "SELECT L.EMP_NO, L.EMP_NO_OLD AS EMP_NO1, E1.EMP_NAME, E2.EMP_NAME AS EMP_NAME1, E2.HIRED_DATE, L.COMPANY_CODE AS COMPANYCODE, L.[YEAR] " +
                "FROM EMPLINK L LEFT JOIN EMPLOYEE E1 ON E1.EMP_NO = L.EMP_NO LEFT JOIN EMPLOYEE E2 ON E2.EMP_NO = L.EMP_NO_OLD " +
                "WHERE L.COMPANY_CODE = @COMPANY_CODE AND L.[YEAR] = @YEAR ORDER BY L.EMP_NO";
            return DbConn.FillTable(sql, false, ref dtEmp, new Dictionary<string, object>
            {
                { "@COMPANY_CODE", item.sCompanyCode ?? string.Empty }, { "@YEAR", item.sYear ?? string.Empty }
            });
        }
    }
}
