/*
 * Fetches, for each listed employee, the latest EMP_PROS record effective by the end of the given
 * year, along with its occupation description and the company's name and address. Year and
 * employee values are escaped by doubling single quotes before being spliced into the query text.
 * The table is returned and any failure message is stored in sErrMsg.
 */
using System.Data.SqlClient;
using System.Text.RegularExpressions;

using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class IRAS_REPORT 
    {
        private DataTable GetEmpProsLatestCodesForMcoAll(CommonClass item,bool bWithTrans,DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();
            // The year forms the cutoff literal, e.g. "2023" gives '2023-12-31'.
            string sYearLiteral = EscapeSqlLiteral(System.Convert.ToString(item.sYear));
            string sEmployeeListLiteral = EscapeSqlLiteralList(System.Convert.ToString(item.sEmployeeList));
            // RowNum = 1 keeps each employee's newest row, with ties on date going to the highest
            // CAREERID. Employees with no matching occupation, company or 'C' address are dropped
            // by the inner joins.
            this.sSQL =
                $@"WITH FilteredRecords AS (
                       SELECT 
                           *, 
                           ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC) AS RowNum 
                       FROM 
                           EMP_PROS 
                       WHERE PAY_EFFECTIVE_DATE <= '{sYearLiteral}-12-31' AND 
                           EMP_NO IN('{sEmployeeListLiteral}')
                    ) 
                   SELECT 
                        PAY_EFFECTIVE_DATE, 
                        F.CODE, 
                        F.EMP_NO, 
                        O.[DESC] AS OCCUPATION,
	                    RTRIM(A.Address1) ER_ADDR1,RTRIM(A.Address2) ER_ADDR2,RTRIM(A.Address3) ER_ADDR3,RTRIM(A.Postal) ER_POSTAL,RTRIM(C.CompanyName) ER_NAME	
                    FROM 
                        FilteredRecords AS F
                    INNER JOIN CODE AS O ON F.OCCUPATION = O.CODE AND O.CATEGORY = 'OCU'
                    INNER JOIN COMPANIES AS C ON F.COMPANYCODE = C.CompanyCode
                    INNER JOIN Addresses AS A ON A.AddressType = 'C' AND F.COMPANYCODE  = A.COMPANYCODE
                    WHERE 
                        RowNum = 1 ORDER BY EMP_NO, PAY_EFFECTIVE_DATE DESC, CAREERID DESC;";
            bResult = dbconn.FillTable(this.sSQL, bWithTrans, ref dtResult);
            if (!bResult)
            {
                // The table is still returned, so callers must check bResult or sErrMsg.
                this.sErrMsg = dbconn.ErrMsg;                
            }
            return dtResult;
        }

        private static string EscapeSqlLiteral(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        private static string EscapeSqlLiteralList(string list)
        {
            // Splitting on quote-comma-quote lets each value be escaped on its own, e.g. "A1' ,
            // 'B'C" becomes A1','B''C.
            string[] parts = Regex.Split(list ?? string.Empty, @"'\s*,\s*'");
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = EscapeSqlLiteral(parts[i]);
            }
            return string.Join("','", parts);
        }
    }
}
