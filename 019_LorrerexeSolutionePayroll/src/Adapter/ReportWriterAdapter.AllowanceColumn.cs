/*
 * Checks whether a report column code maps to at least one allowance through its employee or
 * employer transaction pay codes.
 */
using System;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
	/// <summary>
	/// Summary description for ReportWriterAdapter.
	/// </summary>
	public partial class ReportWriterAdapter
	{
        public bool IsAllowanceColumn(string columnName, DbConnect dbConn)
        {
            // Quotes are doubled so the name stays one string literal, and a null name is treated
            // as empty.
            string sql = "SELECT COUNT(*) FROM ALLOWNCE WHERE ALLOW_CODE IN ( \r\n" +
"SELECT DISTINCT PAYCODE FROM REPORTCODE_M WHERE FIELDTYPE IN ('AMT_EE', 'AMT_ER') AND CODETYPE = 'TRX' AND CODE = '" + (columnName ?? string.Empty).Replace("'", "''") + "') ";

            dbConn.OpenTable(sql, false, "dtCountHR_Table");
            // COUNT(*) always returns one row, so row zero exists.
            return Convert.ToInt32(dbConn.dbDataSet.Tables["dtCountHR_Table"].Rows[0][0]) > 0;
        }    
    }
}
