/*
 * Reads and writes payroll lookup data through a DbConnect connection: allowance codes, formula
 * codes, formulas, an audit trail, and a salary export. Most methods build SQL text, run it with
 * OpenTable, FillTable or ExecuteNonQuery, copy the connection's ErrMsg into ErrMsg when the call
 * fails, and return the boolean result. Text values in the older queries pass through SqlText,
 * which doubles single quotes; the export and audit methods pass named parameters instead. The
 * export runs in two steps. GaldalorGetPayrollData deletes earlier EXPORT_SALARY_DETAIL rows for
 * the period and employees and fills five source tables. BuildExportSalaryDetail then turns those
 * tables into numbered rows and bulk-copies them on the connection's current transaction.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using System.Linq;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class PaycodeAdapter
    {
        /// <summary>
        /// Backing store for ErrMsg. The methods below set it only when a call fails and never
        /// clear it, so a message from an earlier failure can still be present after a later call
        /// succeeds.
        /// </summary>
        protected string sErrMsg;

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Converts the value with Convert.ToString, which gives an empty string for null, and
        /// doubles every single quote so the result can sit inside a '...' literal. For example,
        /// O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Trims the value, doubles every closing bracket and wraps the result in brackets so it is
        /// read as one column name. For example, "a]b" becomes "[a]]b]".
        /// </summary>
        private static string SqlIdentifier(object value)
        {
            return "[" + Convert.ToString(value).Trim().Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Accepts only ASC or DESC, in any letter case, after trimming. For example, " desc "
        /// becomes "DESC", while "down" becomes an empty string, which leaves the ORDER BY with the
        /// database's default ascending order.
        /// </summary>
        private static string SqlSortDirection(object value)
        {
            string sDirect = Convert.ToString(value).Trim().ToUpperInvariant();
            if (sDirect == "ASC" || sDirect == "DESC")
                return sDirect;
            return "";
        }

        /// <summary>
        /// Fills sTableName with the distinct allowance codes for one year, each with a display
        /// label. When ordering is "code", the label is "A1 [Meal]" and rows are sorted by code.
        /// Any other value, including the default empty string, gives "Meal [A1]" and sorts by
        /// description.
        /// </summary>
        public bool OpenTablePaycodeProfile(ref DbConnect DbConn, bool bWithTrans, string sYear, string sTableName, string ordering="")
        {
            string sSQLSel;

            if (ordering == "code")
            {
                sSQLSel = "select distinct(rtrim(ALLOW_CODE)) ALLOW_CODE, rtrim(ALLOW_CODE) + ' [' + rtrim([DESC]) + ']' AS [DESC] " +
                               "from ALLOWNCE  where [YEAR]='" + SqlText(sYear) + "' order by ALLOW_CODE ";
            }
            else
            {
                sSQLSel = "select distinct(rtrim(ALLOW_CODE)) ALLOW_CODE, rtrim([DESC]) + ' [' + rtrim(ALLOW_CODE) + ']' AS [DESC] " +
                               "from ALLOWNCE  where [YEAR]='" + SqlText(sYear) + "' order by [DESC] ";
            }

            bool b = DbConn.OpenTable(sSQLSel, bWithTrans, sTableName);
            if (!b)
                ErrMsg = DbConn.ErrMsg;

            return b;
        }

        /// <summary>
        /// Matches sPaycode as a substring of either the code or the description within the year.
        /// An empty sPaycode becomes LIKE '%%', which matches every non-null value. SqlText changes
        /// only quotes, so % and _ typed by the user still act as LIKE wildcards.
        /// </summary>
        public bool OpenTablePaycodeProfileByFilter(ref DbConnect DbConn, bool bWithTrans, string sYear, string sPaycode, string sTableName)
        {
            string sSQLSel;

            sSQLSel = "select ALLOW_CODE, [DESC] from ALLOWNCE where [YEAR]='" + SqlText(sYear) + "' and  " +
                          "(ALLOW_CODE like '%" + SqlText(sPaycode) + "%' or [DESC] like '%" + SqlText(sPaycode) + "%')";

            bool b = DbConn.OpenTable(sSQLSel, bWithTrans, sTableName);
            if (!b)
                ErrMsg = DbConn.ErrMsg;

            return b;
        }

        /// <summary>
        /// Appends sOrderby exactly as given after the table name, so the caller must pass a
        /// complete clause starting with "order by", or an empty string. No year filter is applied,
        /// so codes from every year are returned.
        /// </summary>
        public bool OpenTableEmployeeProfileOrderBy(ref DbConnect DbConn, bool bWithTrans, string sOrderby, string sTableName)
        {
            string sSQLSel;

            sSQLSel = "select ALLOW_CODE, [DESC] from ALLOWNCE " + sOrderby;

            bool b = DbConn.OpenTable(sSQLSel, bWithTrans, sTableName);
            if (!b)
                ErrMsg = DbConn.ErrMsg;

            return b;
        }

        /// <summary>
        /// Returns, trimmed, the smallest ALLOW_CODE across all years together with its
        /// description, loaded into a table named TEMPEMP. When the table holds no rows, Paycode
        /// and PaycodeDesc keep the values the caller passed in.
        /// </summary>
        public void GetFirstPaycode(ref DbConnect DbCoon, bool bWithTrans, ref string Paycode, ref string PaycodeDesc)
        {
            string sSQLSel;

            sSQLSel = "select top 1 ALLOW_CODE, [DESC] from ALLOWNCE order by ALLOW_CODE";
            bool b = DbCoon.OpenTable(sSQLSel, bWithTrans, "TEMPEMP");
            if (!b)
                ErrMsg = DbCoon.ErrMsg;
            if (DbCoon.dbDataSet.Tables["TEMPEMP"].Rows.Count > 0)
            {
                DataRow dr = DbCoon.dbDataSet.Tables["TEMPEMP"].Rows[0];

                Paycode = dr[0].ToString().Trim();
                PaycodeDesc = dr[1].ToString().Trim();
            }
        }

        /// <summary>
        /// Same steps as GetFirstPaycode, but sorted descending to get the largest code, and loaded
        /// into a separately named table, TEMPEMP2.
        /// </summary>
        public void GetLastPaycode(ref DbConnect DbCoon, bool bWithTrans, ref string Paycode, ref string PaycodeDesc)
        {
            string sSQLSel;

            sSQLSel = "select top 1 ALLOW_CODE, [DESC] from ALLOWNCE order by ALLOW_CODE desc";
            bool b = DbCoon.OpenTable(sSQLSel, bWithTrans, "TEMPEMP2");
            if (!b)
                ErrMsg = DbCoon.ErrMsg;
            if (DbCoon.dbDataSet.Tables["TEMPEMP2"].Rows.Count > 0)
            {
                DataRow dr = DbCoon.dbDataSet.Tables["TEMPEMP2"].Rows[0];

                Paycode = dr[0].ToString().Trim();
                PaycodeDesc = dr[1].ToString().Trim();
            }
        }

        /// <summary>
        /// Sorts FORMULACODE by the caller's field and direction. For example, SortField "CODE"
        /// with SortDirect "desc" gives "order by [CODE] DESC". An unrecognised direction is
        /// dropped, so the sort becomes ascending.
        /// </summary>
        public bool OpenFormulaCodeTableBySorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, PaycodeProfileItem itemPaycode)
        {
            string sSQLSel;

            sSQLSel = "select VAID,CODE,DESCRIPTION FROM FORMULACODE order by " + SqlIdentifier(itemPaycode.SortField) + " " + SqlSortDirection(itemPaycode.SortDirect);
            bool b = DbConn.OpenTable(sSQLSel, bWithTrans, sTableName);
            if (!b)
                ErrMsg = DbConn.ErrMsg;

            return b;
        }

        /// <summary>
        /// Looks up the Code for one VAID and returns it trimmed. If the query itself fails, it
        /// returns an empty string and leaves ErrMsg unchanged.
        /// </summary>
        public string OpenFormulaCodeTableByID(ref DbConnect DbConn, bool bWithTrans, string sVAID)
        {
            string sSQLSel;

            sSQLSel = "select Code from FORMULACODE WHERE  VAID='" + SqlText(sVAID) + "'";
            bool b = DbConn.OpenTable(sSQLSel, bWithTrans, "IDTemp");
            if (!b)
                return "";
            DataRow dr = DbConn.dbDataSet.Tables["IDTemp"].Rows[0];
            return dr["Code"].ToString().Trim();
        }

        /// <summary>
        /// Substring search on code or description using itemPaycode.Paycode as the search text,
        /// with no year filter. Only quotes are escaped, so % and _ keep their LIKE meaning.
        /// </summary>
        public bool OpenFormulaCodeTableByFilter(ref DbConnect DbConn, bool bWithTrans, string sTableName, PaycodeProfileItem itemPaycode)
        {
            string sSQLSel;

            sSQLSel = "select VAID,Code,Description from FORMULACODE WHERE  Code Like '%" + SqlText(itemPaycode.Paycode) + "%' " +
                          "or Description like '%" + SqlText(itemPaycode.Paycode) + "%'";
            bool b = DbConn.OpenTable(sSQLSel, bWithTrans, sTableName);
            if (!b)
                ErrMsg = DbConn.ErrMsg;

            return b;
        }

        /// <summary>
        /// Proposes the next VAID. It takes the VAID that sorts highest as text, reads its last
        /// three characters as a number, adds one and formats the result with at least three
        /// digits. For example, VA041 gives 41, then 42, then "VA042". VA999 gives "VA1000",
        /// because the "000" format sets only a minimum width. If the query fails, sVAID is set to
        /// empty.
        /// </summary>
        public bool GetFormulaCodeVAID(ref DbConnect DbConn, bool bWithTrans, ref string sVAID)
        {
            string sSQLSel;
            DataRow dr;

            sSQLSel = "select top 1 right(VAID,3) VAID from FormulaCode order by VAID desc";
            bool b = DbConn.OpenTable(sSQLSel, bWithTrans, "VAIDTemp");
            if (!b)
            {
                sVAID = "";
                return b;
            }
            dr = DbConn.dbDataSet.Tables["VAIDTemp"].Rows[0];
            sVAID = "VA" + ((int.Parse(dr["VAID"].ToString()) + 1).ToString("000"));

            return b;
        }

        /// <summary>
        /// Inserts five values without a column list. They are matched to FORMULACODE's columns by
        /// position: VAID, code, description, year, table name. The table's column order must
        /// therefore match this order.
        /// </summary>
        public bool InsertFormulacodeTable(ref DbConnect DbConn, bool bWithTrans, PaycodeProfileItem itemPaycode)
        {
            string sSQLSel;

            sSQLSel = "insert into FORMULACODE values('" + SqlText(itemPaycode.VAID) + "','" + SqlText(itemPaycode.Paycode) + "'," +
                          "'" + SqlText(itemPaycode.Descr) + "','" + SqlText(itemPaycode.Year) + "','" + SqlText(itemPaycode.TableName) + "')";
            bool b = DbConn.ExecuteNonQuery(sSQLSel, bWithTrans);
            if (!b)
                ErrMsg = DbConn.ErrMsg;

            return b;
        }

        /// <summary>
        /// Deletes by VAID alone; every other field of itemPaycode is ignored.
        /// </summary>
        public bool DeleteFormulaCodeByFilter(ref DbConnect DbConn, bool bWithTrans, PaycodeProfileItem itemPaycode)
        {
            string sSQLSel;

            sSQLSel = "delete from FORMULACODE where VAID='" + SqlText(itemPaycode.VAID) + "'";
            bool b = DbConn.ExecuteNonQuery(sSQLSel, bWithTrans);
            if (!b)
                ErrMsg = DbConn.ErrMsg;

            return b;
        }

        /// <summary>
        /// Lists the column names of the table named by itemPaycode.TableName. The name is compared
        /// as a string value in INFORMATION_SCHEMA.COLUMNS, so a same-named table in any schema
        /// contributes its columns.
        /// </summary>
        public bool OpenFormulaCodeByFilter(ref DbConnect DbConn, bool bWithTrans, PaycodeProfileItem itemPaycode, string sTableName)
        {
            string sSQLSel;
            sSQLSel = "select COLUMN_NAME from INFORMATION_SCHEMA.COLUMNS where (TABLE_NAME = '" + SqlText(itemPaycode.TableName) + "')";
            bool b = DbConn.OpenTable(sSQLSel, bWithTrans, sTableName);
            if (!b)
                ErrMsg = DbConn.ErrMsg;

            return b;
        }

        /// <summary>
        /// Returns true only when the query succeeds and at least one FORMULA row exists for the
        /// code. A failed query and an empty result both return false, and neither sets ErrMsg.
        /// </summary>
        public bool OpenFormulaTableByFilter(ref DbConnect DbConn, bool bWithTrans, PaycodeProfileItem itemPaycode, string sTableName)
        {
            string sSQLSel;

            sSQLSel = "select * from FORMULA where CODE='" + SqlText(itemPaycode.Paycode) + "'";
            bool b = DbConn.OpenTable(sSQLSel, bWithTrans, sTableName);
            if (!b)
                return false;

            if (DbConn.dbDataSet.Tables[sTableName].Rows.Count == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Inserts one formula row with an explicit column list. Every value, including the add
        /// date, is sent as quoted text.
        /// </summary>
        public bool InsertFormulaTalbe(ref DbConnect DbConn, bool bWithTrans, PaycodeProfileItem itemPaycode)
        {
            string sSQLSel;

            sSQLSel = "insert into FORMULA(CODE,FORMULA,ADD_DATE,ADD_USER,EMPCODE,PERIOD,CYCLE)" +
                          "values('" + SqlText(itemPaycode.Paycode) + "','" + SqlText(itemPaycode.Formula) + "'," +
                          "'" + SqlText(itemPaycode.AddDate) + "','" + SqlText(itemPaycode.AddUser) + "'," +
                          "'" + SqlText(itemPaycode.EmpCode) + "','" + SqlText(itemPaycode.Period) + "'," +
                          "'" + SqlText(itemPaycode.Cycle) + "')";
            bool b = DbConn.ExecuteNonQuery(sSQLSel, bWithTrans);
            if (!b)
                ErrMsg = DbConn.ErrMsg;

            return b;
        }

        /// <summary>
        /// Updates the formula text and edit fields only on rows that match all four keys: code,
        /// employee, period and cycle. Other employees' or periods' rows for the same code are left
        /// unchanged.
        /// </summary>
        public bool UpdateFormulaTalbe(ref DbConnect DbConn, bool bWithTrans, PaycodeProfileItem itemPaycode)
        {
            string sSQLSel;

            sSQLSel = "update FORMULA set FORMULA='" + SqlText(itemPaycode.Formula) + "',EDIT_USER='" + SqlText(itemPaycode.EditUser) + "'," +
                          "EDIT_DATE='" + SqlText(itemPaycode.EditDate) + "' where CODE='" + SqlText(itemPaycode.Paycode) + "' and EMPCODE='" + SqlText(itemPaycode.EmpCode) + "' and " +
                          "PERIOD='" + SqlText(itemPaycode.Period) + "' and CYCLE='" + SqlText(itemPaycode.Cycle) + "'";
            bool b = DbConn.ExecuteNonQuery(sSQLSel, bWithTrans);
            if (!b)
                ErrMsg = DbConn.ErrMsg;

            return b;
        }

        /// <summary>
        /// Returns employees whose cost centre is a CST code marked SELECTED = 1, excluding blank
        /// EMP_NO. The ROW_NUMBER join keeps one CODE row per code and category, so duplicate code
        /// rows do not repeat an employee. QueryAll and HideWage are inserted as raw SQL after the
        /// WHERE conditions, so each must be empty or continue the query, for example with a
        /// leading AND.
        /// </summary>
        public bool GaldalorGetEmployeeListBySelectedCostCenter(ref DbConnect DbConn, ref DataTable dt, bool bWithTrans, string QueryAll, string HideWage)
        {
            string sqlSel;
            sqlSel = $@"SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME, EMPLOYEE.COST_CENTRE_CODE, c.SELECTED 
 FROM EMPLOYEE 
 JOIN( 
     SELECT CODE, CATEGORY, SELECTED, 
            ROW_NUMBER() OVER(PARTITION BY CODE, CATEGORY ORDER BY CODE) AS rn 
     FROM CODE 
 ) c ON EMPLOYEE.COST_CENTRE_CODE = c.CODE AND c.rn = 1 
 WHERE 
 c.CATEGORY = 'CST' 
 AND c.SELECTED = 1 
 AND EMPLOYEE.EMP_NO <>'' {QueryAll}
 {HideWage}";
            bool b = DbConn.FillTable(sqlSel, bWithTrans, ref dt);
            if (!b)
                ErrMsg = DbConn.ErrMsg;

            return b;
        }

        /// <summary>
        /// Loads the source data for the salary export. An empty employee list fails before any
        /// database call. Otherwise, the existing export rows for this period and these employees,
        /// whatever their cycle, are deleted first, and then five tables are filled in turn. The
        /// method stops at the first failure, so the delete may already have run; it is undone only
        /// if the caller rolls back a transaction.
        /// </summary>
        public bool GaldalorGetPayrollData(
     ref DbConnect DbConn, 
     ref DataTable dtWages, 
     ref DataTable dtYtd, 
     ref DataTable dtAllow, 
     ref DataTable dtBank, 
     ref DataTable dtPhtrxEr,
     bool bWithTrans,
     string Period,
     string Cycle,
     DataTable dtEmpNo
 )
        {
            // Gives each employee row its own parameter name, numbered by position. For three
            // rows, paramList becomes "@emp0,@emp1,@emp2". The values are trimmed when they are
            // added to the dictionary.
            var empParams = dtEmpNo.AsEnumerable()
                .Select((row, i) => new { EmpNo = row["EMP_NO"].ToString(), Param = $"@emp{i}" })
                .ToList();

            if (empParams.Count == 0)
            {
                ErrMsg = "Employee list is empty.";
                return false;
            }

            var paramList = string.Join(",", empParams.Select(x => x.Param));
            // One dictionary serves all five statements, since each statement uses some or all of
            // @Period, @Cycle and the employee parameters.
            var parameters = new Dictionary<string, object>{
                { "@Period", Period },
                { "@Cycle", Cycle }
            };
            foreach (var p in empParams)
                parameters.Add(p.Param, p.EmpNo.Trim());

            var sqlDelete = $@" DELETE FROM EXPORT_SALARY_DETAIL WHERE PERIOD=@Period AND EMPNO IN ({paramList}) ";
            if (!DbConn.ExecuteNonQuery(sqlDelete, bWithTrans, parameters))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // Sums wage transactions per period, employee, cost centre and paycode, so a paycode
            // split across two cost centres comes back as two rows. CPFEMP and SDF are included
            // here but skipped by BuildExportSalaryDetail, which takes them from dtPhtrxEr
            // instead.
            var sqlWages = $@"
                        SELECT PERIOD, EMPCODE, TRANSTYPE, COSTCENTER, PAYCODE,
                               SUM(FREQUENCY) AS FREQUENCY,
                               SUM(AMT_EE) AS AMOUNT
                        FROM P_HTRX
                        WHERE TRANSTYPE = 'WAGES'
                          AND PERIOD = @Period
                          AND CYCLE = @Cycle
                          AND EMPCODE IN ({paramList})
                        GROUP BY PERIOD, EMPCODE, TRANSTYPE, COSTCENTER, PAYCODE";
            if (!DbConn.FillTable(sqlWages, bWithTrans, ref dtWages, parameters))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            
            // Year-to-date figures are filtered by period only, not by cycle.
            var sqlYtd = $@"
                        SELECT PERIOD, EMP_CODE,
                               SUM(ACTUAL_AW_PAID) AS ACTUAL_AW_PAID,
                               SUM(CPFAWWAGE) AS CPFAWWAGE,
                               SUM(CPFOWWAGE) AS CPFOWWAGE
                        FROM YTDEMPL
                        WHERE PERIOD = @Period
                          AND EMP_CODE IN ({paramList})
                        GROUP BY PERIOD, EMP_CODE";
            if (!DbConn.FillTable(sqlYtd, bWithTrans, ref dtYtd, parameters))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // DESCR is part of the grouping, so the same allowance paycode with two different
            // descriptions stays as two rows, each keeping its own label.
            var sqlAllow = $@"
                        SELECT PERIOD, EMPCODE, TRANSTYPE, COSTCENTER, PAYCODE,
                               SUM(FREQUENCY) AS FREQUENCY,
                               SUM(AMT_EE) AS AMOUNT,DESCR
                        FROM P_HTRX
                        WHERE TRANSTYPE = 'ALLOW'
                          AND PERIOD = @Period
                          AND CYCLE = @Cycle
                          AND EMPCODE IN ({paramList})
                        GROUP BY PERIOD, EMPCODE, TRANSTYPE, COSTCENTER, PAYCODE, DESCR";
            if (!DbConn.FillTable(sqlAllow, bWithTrans, ref dtAllow, parameters))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            
            // Bank rows are not summed, and no PERIOD column is selected, so
            // BuildExportSalaryDetail uses its Period argument for these rows.
            var sqlBank = $@"
                        SELECT BANK_AMT,EMP_NO,BANK_ID FROM BANKTRX
                        WHERE PERIOD = @Period
                          AND CYCLE = @Cycle
                          AND EMP_NO IN ({paramList})";
            if (!DbConn.FillTable(sqlBank, bWithTrans, ref dtBank, parameters))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            
            // Returns both employee and employer sums for CPFEMP and SDF, which
            // BuildExportSalaryDetail splits into separate CPFEMP_EE, CPFEMP_ER and SDF rows.
            var sqlPhtrxEr = $@"
                        SELECT PERIOD, EMPCODE, TRANSTYPE, COSTCENTER, PAYCODE,
                               SUM(FREQUENCY) AS FREQUENCY,
                               SUM(AMT_EE) AS AMT_EE,
                               SUM(AMT_ER) AS AMT_ER
                        FROM P_HTRX
                        WHERE TRANSTYPE = 'WAGES'
                          AND PERIOD = @Period
                          AND CYCLE = @Cycle
                          AND PAYCODE IN ('CPFEMP','SDF')
                          AND EMPCODE IN ({paramList})
                        GROUP BY PERIOD, EMPCODE, TRANSTYPE, COSTCENTER, PAYCODE";
            if (!DbConn.FillTable(sqlPhtrxEr, bWithTrans, ref dtPhtrxEr, parameters))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// Column names must equal those of EXPORT_SALARY_DETAIL, because the bulk copy maps each
        /// column to the destination column with the same name.
        /// </summary>
        private DataTable CreateExportSalaryDetailTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("RECORDID", typeof(string));
            dt.Columns.Add("PERIOD", typeof(string));
            dt.Columns.Add("EMPNO", typeof(string));
            dt.Columns.Add("EMPNAME", typeof(string));
            dt.Columns.Add("COSTCENTRECODE", typeof(string));
            dt.Columns.Add("CODE", typeof(string));
            dt.Columns.Add("CODEDESCRIPTION", typeof(string));
            dt.Columns.Add("AMOUNT", typeof(decimal));
            dt.Columns.Add("LOCKEDFLAG", typeof(string));
            return dt;
        }

        /// <summary>
        /// Period must begin with a six-digit year and month. For example, "202403" gives year 2024
        /// and month 3, and record IDs such as "2024-03-000001". A shorter or non-numeric Period
        /// throws before any row is built. Source rows whose employee is missing from dtEmp are
        /// dropped.
        /// </summary>
        public void BuildExportSalaryDetail(
            ref DbConnect DbConn,
            DataTable dtEmp,
            DataTable dtWages,
            DataTable dtYTDEmpl,
            DataTable dtAllow,
            DataTable dtBank,
            DataTable dtPhtrxEr, 
            string Period)
        {
            try
            {
                DataTable dtFinal = CreateExportSalaryDetailTable();

                // The counter runs across all employees in one call, so RECORDIDs are unique
                // within a single export but restart at 000001 on every call.
                int counter = 1;
                int year = Convert.ToInt32(Period.Substring(0, 4));
                int month = Convert.ToInt32(Period.Substring(4, 2));

                // Add wages (excluding CPF and SDF)
                foreach (DataRow dr in dtWages.Rows)
                {
                    string paycode = dr["PAYCODE"].ToString().Trim();

                    // CPF and SDF wage lines are skipped here so they are not exported twice; the
                    // employee and employer figures are added from dtPhtrxEr further down.
                    if (paycode == "CPFEMP" || paycode == "SDF")
                        continue;

                    // Matching on trimmed employee numbers is a linear scan of dtEmp for every
                    // source row.
                    DataRow drEmp = dtEmp.AsEnumerable().FirstOrDefault(e => e["EMP_NO"].ToString().Trim() == dr["EMPCODE"].ToString().Trim());

                    if(drEmp == null) 
                        continue;

                    AddRow(drEmp, paycode, Convert.ToDecimal(dr["AMOUNT"]), dr["PERIOD"].ToString());
                }

                // Each YTD record can produce up to three rows; any that are zero are dropped by
                // AddRow.
                foreach (DataRow dr in dtYTDEmpl.Rows)
                {
                    DataRow drEmp = dtEmp.AsEnumerable().FirstOrDefault(e => e["EMP_NO"].ToString().Trim() == dr["EMP_CODE"].ToString().Trim());

                    if(drEmp == null) 
                        continue;

                    AddRow(drEmp, "ACTUAL_AW_PAID", Convert.ToDecimal(dr["ACTUAL_AW_PAID"]), dr["PERIOD"].ToString());
                    AddRow(drEmp, "CPFAWWAGE", Convert.ToDecimal(dr["CPFAWWAGE"]), dr["PERIOD"].ToString());
                    AddRow(drEmp, "CPFOWWAGE", Convert.ToDecimal(dr["CPFOWWAGE"]), dr["PERIOD"].ToString());
                }
                
                foreach (DataRow dr in dtAllow.Rows)
                {
                    DataRow drEmp = dtEmp.AsEnumerable().FirstOrDefault(e => e["EMP_NO"].ToString().Trim() == dr["EMPCODE"].ToString().Trim());

                    if(drEmp == null) 
                        continue;
                    
                    // A blank allowance description falls back to GetPaycodeDescription; otherwise
                    // the allowance's own trimmed DESCR is used as the label.
                    if(String.IsNullOrEmpty(dr["DESCR"].ToString().Trim().Trim()))
                        AddRow(drEmp, dr["PAYCODE"].ToString(), Convert.ToDecimal(dr["AMOUNT"]), dr["PERIOD"].ToString());
                    else
                        AddRow(drEmp, dr["PAYCODE"].ToString(), Convert.ToDecimal(dr["AMOUNT"]), dr["PERIOD"].ToString(), dr["DESCR"].ToString().Trim().Trim());
                }

                foreach (DataRow dr in dtBank.Rows)
                {
                    DataRow drEmp = dtEmp.AsEnumerable().FirstOrDefault(e => e["EMP_NO"].ToString().Trim() == dr["EMP_NO"].ToString().Trim());

                    if(drEmp == null) 
                        continue;
                    
                    // BANK_ID becomes the row's code. The bank query returns no PERIOD column, so
                    // these rows take the Period argument.
                    AddRow(drEmp, dr["BANK_ID"].ToString(), Convert.ToDecimal(dr["BANK_AMT"]), dr.Table.Columns.Contains("PERIOD") ? dr["PERIOD"].ToString() : Period);
                }

                foreach (DataRow drEmp in dtEmp.Rows)
                {
                    var q = dtPhtrxEr.AsEnumerable()
                        .Where(r => r["EMPCODE"].ToString().Trim() == drEmp["EMP_NO"].ToString().Trim()
                                && (r["PAYCODE"].ToString().Trim() == "CPFEMP" || r["PAYCODE"].ToString().Trim() == "SDF"));

                    // SDF takes the employer amount. For example, CPFEMP with employee amount 400
                    // and employer amount 510, plus SDF with employer amount 11.25, gives rows
                    // CPFEMP_EE 400, CPFEMP_ER 510 and SDF 11.25. Zero values add no row.
                    decimal AMT_EE = 0;
                    decimal AMT_ER = 0;
                    decimal SDF = 0;

                    foreach (var r in q)
                    {
                        string payCode = r["PAYCODE"].ToString().Trim();

                        if (payCode == "CPFEMP")
                        {
                            AMT_EE = Convert.ToDecimal(r["AMT_EE"]);
                            AMT_ER = Convert.ToDecimal(r["AMT_ER"]);
                        }
                        else if (payCode == "SDF")
                        {
                            SDF = Convert.ToDecimal(r["AMT_ER"]);
                        }
                    }

                    if (AMT_EE != 0)
                        AddRow(drEmp, "CPFEMP_EE", AMT_EE, Period);

                    if (AMT_ER != 0)
                        AddRow(drEmp, "CPFEMP_ER", AMT_ER, Period);

                    if (SDF != 0)
                        AddRow(drEmp, "SDF", SDF, Period);
                }

                // Must run after every other source has been added. An employee with no rows yet
                // gets one ZZ_NPP row of amount 0, which AddRow keeps and turns into a blank code
                // described as "No Payroll Processed".
                foreach (DataRow drEmp in dtEmp.Rows)
                {
                    string empno = drEmp["EMP_NO"].ToString().Trim();

                    bool exists = dtFinal.AsEnumerable().Any(r => r["EMPNO"].ToString().Trim() == empno);

                    if (!exists)
                    {
                        AddRow(drEmp, "ZZ_NPP", 0, Period);
                    }
                }

                // ToTable builds a new table sorted by EMPNO as text, so "10" sorts before "9".
                // Record numbers are then handed out in this order.
                var view = dtFinal.DefaultView;
                view.Sort = "EMPNO ASC";
                dtFinal = view.ToTable();

                // GroupBy keeps groups in the order of their first appearance, which after the
                // sort is EMPNO order. The group keys are the untrimmed EMPNO strings.
                var grouped = dtFinal.AsEnumerable().GroupBy(r => r["EMPNO"].ToString());

                foreach (var group in grouped)
                {
                    string empno = group.Key;
                    // Every row of an employee gets the cost centre from that employee's BASIC
                    // wage row. With no BASIC row, it becomes an empty string, replacing the
                    // EMPLOYEE cost centre that AddRow had set.
                    var basicRow = dtWages.AsEnumerable().FirstOrDefault(r => r["EMPCODE"].ToString().Trim() == empno.Trim() && r["PAYCODE"].ToString().Trim() == "BASIC");
                    string costCenter = basicRow != null ? basicRow["COSTCENTER"].ToString().Trim() : "";

                    foreach (var row in group)
                    {
                        row["COSTCENTRECODE"] = costCenter;
                        // For year 2024, month 3 and counter 12, this gives "2024-03-000012".
                        // PadLeft adds zeros up to six digits but never shortens a longer number.
                        row["RECORDID"] = $"{year}-{month:00}-{counter.ToString().PadLeft(6, '0')}";

                        counter++;
                    }
                }

                // Casts the connection and its transaction to their SQL Server types, so DbConn
                // must hold an open SqlConnection. When dbTrans is set, the insert joins the same
                // transaction as the earlier delete.
                SqlBulkCopy bulk = new SqlBulkCopy((SqlConnection)DbConn.dbConn, SqlBulkCopyOptions.Default, (SqlTransaction)DbConn.dbTrans);
                bulk.DestinationTableName = "EXPORT_SALARY_DETAIL";
                foreach (var col in dtFinal.Columns)
                {
                    bulk.ColumnMappings.Add(col.ToString(), col.ToString());
                }

                bulk.WriteToServer(dtFinal);
                bulk.Close();

                dtFinal.Rows.Clear();

                // Local function that appends rows to dtFinal. Zero amounts are dropped except for
                // the ZZ_NPP placeholder, whose code is then blanked. EMP_NAME and
                // COST_CENTRE_CODE are read only if dtEmp has those columns. RECORDID stays empty
                // until the numbering loop fills it.
                void AddRow(DataRow drEmp,
                            string code,
                            decimal amt,
                            string period,
                            string Descr = null)
                {
                    if (amt == 0 && code.Trim().ToUpper() != "ZZ_NPP")
                        return;

                    if (code.Trim().ToUpper() == "ZZ_NPP")
                        code = "";

                    var newRow = dtFinal.NewRow();

                    newRow["PERIOD"] = period;
                    newRow["EMPNO"] = drEmp["EMP_NO"].ToString();
                    newRow["EMPNAME"] = drEmp.Table.Columns.Contains("EMP_NAME") ? drEmp["EMP_NAME"].ToString() : "";
                    newRow["COSTCENTRECODE"] = drEmp.Table.Columns.Contains("COST_CENTRE_CODE") ? drEmp["COST_CENTRE_CODE"].ToString() : "";

                    newRow["CODE"] = code;
                    // An explicit description wins; otherwise the code is looked up, so a blank
                    // code reads "No Payroll Processed".
                    newRow["CODEDESCRIPTION"] = Descr ?? GetPaycodeDescription(code);
                    newRow["AMOUNT"] = amt;
                    newRow["LOCKEDFLAG"] = "0";

                    dtFinal.Rows.Add(newRow);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the distinct non-null audit categories in sorted order, or null with ErrMsg set
        /// if the query fails.
        /// </summary>
        public DataTable LoadAuditCategories(DbConnect DbConn, bool bWithTran)
        {
            DataTable dtTemp = new DataTable();
            string categoryQuery =
                "SELECT DISTINCT CATEGORY FROM AUDITGMS WHERE CATEGORY IS NOT NULL ORDER BY CATEGORY";
            if (!DbConn.FillTable(categoryQuery, bWithTran, ref dtTemp))
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }
            return dtTemp;
        }

        /// <summary>
        /// An empty or null Category or Period is passed to the procedure as DBNull rather than as
        /// an empty string.
        /// </summary>
        public DataTable GaldalorAuditLoad(ref DbConnect DbConn, bool bWithTran, string Category, string Period)
        {
            DataTable dt = new DataTable();
            Dictionary<string, Object> parameters = new Dictionary<string, Object>
            {
                {"@CATEGORY", string.IsNullOrEmpty(Category) ? (object)DBNull.Value : Category },
                {"@PERIOD", string.IsNullOrEmpty(Period) ? (object)DBNull.Value : Period }
            };

            if (!DbConn.ExecuteStoredProcedure("sp_GetAuditGALDALORByCategory", dt, parameters))
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }
            
            return dt;
        }
        

        /// <summary>
        /// Looks codes up after trimming and upper-casing them, so "basic " gives "Basic Salary".
        /// An unknown code such as "x1" comes back as "X1". A blank code gives the placeholder text
        /// used for ZZ_NPP rows. The map is rebuilt on every call.
        /// </summary>
        private string GetPaycodeDescription(string paycode)
        {
            if (string.IsNullOrWhiteSpace(paycode))
                return "No Payroll Processed";

            paycode = paycode.Trim().ToUpper();

            Dictionary<string, string> PaycodeMap = new Dictionary<string, string>
            {
                {"CPFEMP", "CPF Employee"},
                {"BASICNVC", "Basic Salary (Non-Variable Component)"},
                {"TOTAL_CPF", "Total CPF"},
                {"NVC", "Non-Variable Component"},
                {"FWL", "Foreign Worker Levy"},
                {"TOTAL_NPL", "Total No Pay Leave"},
                {"ANLV_YTD", "Annual Leave Taken YTD"},
                {"NPL_AMT", "No Pay Leave Amount"},
                {"DAILY_RATE", "Daily Rate"},
                {"ABSENT_AMT", "Absent Amount"},
                {"OTAMT", "Overtime Amount"},
                {"TOTAL_BONUS", "Total Bonus"},
                {"NETT_WAGE", "Nett Wage"},
                {"CPF_WAGE", "CPF Wage"},
                {"SHIFTAMT","Shift Allowance"},
                {"RESTAMT","Rest Day Pay"},
                {"SICKLV_CUR", "Sick Leave Taken"},
                {"GROSS_WAGE","Gross Wage"},
                {"ANLV_BAL", "Annual Leave Balance"},
                {"TOTAL_GROSS_WAGE", "Total Gross Wage"},
                {"VOLCPF", "Voluntary CPF"},
                {"BASIC", "Basic Salary"},
                {"SDF", "Skills Development Fund"},
                {"TOTAL_DEDUCTION", "Total Deduction"},
                {"HOURLY_RATE", "Hourly Rate"},
                {"ANLV_CUR", "Annual Leave Taken"},
                {"LATENESS_AMT", "Lateness Amount"},
                {"TOTAL_ALLOWANCE", "Total Allowance"},
                {"ACTUAL_AW_PAID", "Actual AW Paid"},
                {"CPFAWWAGE", "CPF AW Wage"},
                {"CPFOWWAGE","CPF OW Wage"},
                {"CPFEMP_EE", "CPF Employee"},
                {"CPFEMP_ER", "CPF Employer"},
                {"MOSQ", "Mosque Fund Contribution"},
                {"SINDA", "SINDA Fund Contribution"},
                {"CDAC", "CDAC Fund Contribution"},
                {"&ANL", "Annual Leave"},
                {"EUCF", "Eurasian Community Fund"}
            };
            return PaycodeMap.ContainsKey(paycode) ? PaycodeMap[paycode] : paycode;
        }
        
        /// <summary>
        /// Writes one audit record with the category fixed to E-PAYROLL and the code, old value,
        /// new value and field name left empty. It passes DbConn.dbTrans, so the write joins
        /// whatever transaction the connection currently holds.
        /// </summary>
        public bool GaldalorAudit(ref DbConnect DbConn, string UserId, string Operation, string Period, string IpAdd,
                     string Status, string LogMessage)
        {
            var parameters = new Dictionary<string, object>
            {
               { "@USERID", UserId},
               { "@OPERATION", Operation  },
               { "@PERIOD", Period },
               { "@CATEGORY", "E-PAYROLL" },
               { "@IP_ADD", IpAdd },
               { "@STATUS", Status },
               { "@CODE", "" },
               { "@OLD_VALUE", "" },
               { "@NEW_VALUE", "" },
               { "@FIELD_NAME", ""},
               { "@LOG_MSG", LogMessage} 
            };

            if (!DbConn.ExecuteStoredProcedure("sp_UpsertAuditGALDALOR", DbConn.dbTrans, parameters))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }
    }
}
