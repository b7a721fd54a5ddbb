/*
 * Reads, for one year, batch and company, the per-employee amendment figures stored in IRDX8A and
 * lines them up against a caller-supplied list of employee numbers. GetAdditionalRecordAmendment
 * builds its SQL text by splicing in caller values, each passed through the quote-doubling helpers
 * first, and fills a table through the given DbConnect.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Windows;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapters;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.DbUtil;
using ObjectLayer;
namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    public partial class IRAS_REPORT
    {
        private string _CustomMessage = string.Empty;

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil; null comes back as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma-separated list into the inside of a quoted IN list. Each part is trimmed
        /// of spaces and outer quotes, escaped, and the parts are joined with ','. Example: A1,
        /// 'B2' gives A1','B2, which the caller wraps into ('A1','B2').
        /// </summary>
        private static string EscapeSqlList(string list)
        {
            if (list == null) return list;
            string[] parts = list.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = EscapeSqlValue(parts[i].Trim().Trim('\''));
            }
            return string.Join("','", parts);
        }

        public System.Data.DataTable GetAdditionalRecordAmendment(DbConnect DbConn, CommonClass item, string BatchInd)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // The left join keeps every listed employee even without a matching IRDX8A row, and
            // its figure columns then come back null.
            string sSqlString =  "SELECT EMPLOYEE.EMP_NO,ACCRUED_2,ACCRUED_1,REMARK,FUND_PAID_EMPLOYER,EXEMPT_INCOME\r\n"+
                " FROM EMPLOYEE   \r\n"+
                " LEFT JOIN (SELECT EMPCODE EMP_NO,ACCRUED_2,ACCRUED_1,REMARK,FUND_PAID_EMPLOYER," + Query.Decrypt("EXEMPT_INCOME", EPayrollSession.IsEncrypt) + " EXEMPT_INCOME\r\n" +
                " FROM IRDX8A WHERE [YEAR]= '" + EscapeSqlValue(item.sYear) + "'  AND BATCH_IND ='" + EscapeSqlValue(BatchInd) + "'AND COMPANYCODE='" + EscapeSqlValue(item.sCompanyCode) + "'\r\n" +
                " GROUP BY EMPCODE,ACCRUED_2,ACCRUED_1,REMARK,FUND_PAID_EMPLOYER,EXEMPT_INCOME)I  \r\n"+
                " ON EMPLOYEE.EMP_NO = I.EMP_NO  \r\n"+
                " WHERE EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.EMP_NO IN ('"+ EscapeSqlList(item.sEmployeeList) +"')";
            dt = new System.Data.DataTable();
            bResult = DbConn.FillTable(sSqlString, true, ref dt);
            // On failure the DbConnect error text is kept, and the table, possibly empty, is still
            // returned.
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
            }
            return dt;
        }

    }
}
