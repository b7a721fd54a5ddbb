using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// SQLDAL members the export/import service (ExportImportBAL) reads on its open connection.
    /// </summary>
    public partial class SQLDAL
    {
        /// <summary>
        /// The rows of the table matching every search item, on the caller's open connection.
        /// </summary>
        public DataTable HasRecordDetails(DbConnect dbconn, List<Search> searches, string table)
        {
            return HasRecordReturnDataTable(dbconn, searches, table);
        }

        /// <summary>
        /// The employees (EMP_NO) employed at some time in the income year Year, the year before
        /// the IRAS year of assessment IrasYear.
        /// </summary>
        public DataTable GetIRASEmployee(DbConnect dbconn, string IrasYear, int Year)
        {
            return GetEmpCldByDateRange(new DateTime(Year, 1, 1), new DateTime(Year, 12, 31), dbconn);
        }

        /// <summary>
        /// The employees (EMP_NO) employed at some time between FromDate and ToDate: hired by
        /// ToDate and not terminated before FromDate.
        /// </summary>
        public DataTable GetEmpCldByDateRange(DateTime FromDate, DateTime ToDate, DbConnect dbconn)
        {
            return Fill("SELECT EMP_NO FROM EMPLOYEE WHERE (HIRED_DATE IS NULL OR HIRED_DATE <= " + dbconn.ParamSyntax + "TODATE) "
                + "AND (TERMINATION_DATE IS NULL OR TERMINATION_DATE >= " + dbconn.ParamSyntax + "FROMDATE)",
                new Dictionary<string, object> { { dbconn.ParamSyntax + "FROMDATE", FromDate.Date }, { dbconn.ParamSyntax + "TODATE", ToDate.Date } }, dbconn);
        }

        /// <summary>
        /// The pay items (EMPCODE, PAYCODE) of the period and cycle held by the employees of
        /// EmpNos (numbers joined by "','").
        /// </summary>
        public DataTable LoadEmptyPhTrx2(string EmpNos, string Period, string Cycle, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object> { { dbconn.ParamSyntax + "PERIOD", Period }, { dbconn.ParamSyntax + "CYCLE", Cycle } };
            List<string> names = new List<string>();
            foreach (string empNo in (EmpNos ?? string.Empty).Split(new string[] { "','" }, StringSplitOptions.None))
            {
                names.Add(dbconn.ParamSyntax + "EMP" + names.Count.ToString());
                param.Add(names[names.Count - 1], empNo);
            }
            return Fill("SELECT EMPCODE, PAYCODE FROM P_HTRX WHERE PERIOD = " + dbconn.ParamSyntax + "PERIOD AND CYCLE = " + dbconn.ParamSyntax + "CYCLE "
                + "AND EMPCODE IN (" + string.Join(", ", names) + ")", param, dbconn);
        }

        /// <summary>
        /// The database type (COLUMN_NAME, DATA_TYPE) of each of the columns of the table.
        /// </summary>
        public DataTable LoadDataTypeForColumns(string[] Columns, string TableName, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object> { { dbconn.ParamSyntax + "TABLE_NAME", TableName } };
            List<string> names = new List<string>();
            foreach (string column in Columns)
            {
                names.Add(dbconn.ParamSyntax + "COLUMN" + names.Count.ToString());
                param.Add(names[names.Count - 1], column);
            }
            if (names.Count == 0) return new DataTable();
            return Fill("SELECT COLUMN_NAME, DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " + dbconn.ParamSyntax + "TABLE_NAME "
                + "AND COLUMN_NAME IN (" + string.Join(", ", names) + ")", param, dbconn);
        }

        /// <summary>
        /// The code (CATEGORYTABLE.CODE) of the mapping category MCID.
        /// </summary>
        public string GetCategoryByMapID(string MCID, DbConnect dbconn)
        {
            DataTable dt = Fill("SELECT CODE FROM CATEGORYTABLE WHERE ID = " + dbconn.ParamSyntax + "MCID",
                new Dictionary<string, object> { { dbconn.ParamSyntax + "MCID", MCID } }, dbconn);
            return dt.Rows.Count > 0 ? dt.Rows[0][0].ToString().Trim() : string.Empty;
        }
    }
}
