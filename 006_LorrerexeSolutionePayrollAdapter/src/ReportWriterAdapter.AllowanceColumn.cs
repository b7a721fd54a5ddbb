/*
 * Decides whether a report column is an allowance amount column by counting allowance codes mapped
 * to it as employee or employer transaction amounts.
 */
using System;
using Lorrerex.DbUtil;
using System.Data.SqlTypes;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class ReportWriterAdapter
    {
        public bool IsAllowanceColumn(String columnName, DbConnect dbConn)
        {
            // Single quotes in the column name are doubled so it stays inside the SQL string
            // literal.
            String strSQL = @"SELECT COUNT(*) FROM ALLOWNCE WHERE ALLOW_CODE IN ( 
SELECT DISTINCT PAYCODE FROM REPORTCODE_M WHERE FIELDTYPE IN ('AMT_EE', 'AMT_ER') AND CODETYPE = 'TRX' AND CODE = '" + columnName?.Replace("'", "''") + "') ";

            dbConn.OpenTable(strSQL, false, "dtCountHR_Table");

            // COUNT(*) returns one row, so any count above zero means true.
            if (Convert.ToInt32(dbConn.dbDataSet.Tables["dtCountHR_Table"].Rows[0][0]) > 0)
                return true;
            else
                return false;
        }
    }
}
