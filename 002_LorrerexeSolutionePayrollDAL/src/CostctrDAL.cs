/*
 * Reads and writes employee cost centre allocation rows for a pay period, against COSTCTR and, for
 * bonus runs, COSTCTR_BONUS_SPECIAL. Each method builds SQL with @ placeholders and rewrites every
 * @ to the connection's ParamSyntax. It keys its parameters with the same prefix and runs through
 * the caller's DbConnect inside dbconn.dbTrans. The per-employee reads first run a check script
 * that writes messages to GLErrorLog when an employee's percentages do not total 100, so those
 * reads also write rows. Errors reported through dbconn.ErrMsg are turned into exceptions.
 */
#region NameSpace

using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

#endregion

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Stores Cost Centre Information Retrieval.
    /// </summary>
    public class CostctrDAL
    {
        #region Declaration

        /// <summary>
        /// Parameter map held by the instance; every method replaces it before running its
        /// statement, and some set it to null afterwards, so it holds only the latest call's
        /// values.
        /// </summary>
        private Dictionary<string, object> param;
        /// <summary>
        /// Name of the main allocation table, also spliced into the percentage check of
        /// GetCOSTCTR_WithMapcode and GetCOSTCTR_WithMultiLevelMapcode.
        /// </summary>
        public const string tablename = "COSTCTR";

        #endregion

        #region CostCentre Allocation

        /// <summary>
        /// Get CostCentre by Employee and Period.
        /// </summary>
        /// <param name="employee">Employee</param>
        /// <param name="period">Period</param>
        /// <param name="dbconn">DbConnect</param>
        /// <returns>DataTable</returns>
        public DataTable GetCOSTCTR(Employee employee, Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "";
            // The script sums D_PERCENT for the employee and period and logs to GLErrorLog when
            // the total is not exactly 100, e.g. 60 + 30 = 90 logs a percentage message. With no
            // rows, the grouped SUM yields nothing, @D_PERCENT stays NULL, both comparisons are
            // unknown, and only the 'not assigned' message is logged. The assignment and INSERTs
            // return no rows, so the table is filled from the final SELECT, which adds one CST
            // description per cost centre, NULL when the code is missing.
            sql = @"DECLARE @D_PERCENT DECIMAL(10,5)
SELECT @D_PERCENT = SUM(D_PERCENT) FROM COSTCTR C WHERE C.EMPCODE = @EMPCODE AND C.PERIOD = @PERIOD GROUP BY C.EMPCODE, C.PERIOD

IF (@D_PERCENT > 100 OR @D_PERCENT < 100)
BEGIN
    INSERT INTO GLErrorLog (ErrorDescription) VALUES ('Check your Cost Centre Percentage of Employee: ' + ISNULL(CONVERT(NVARCHAR(50), @EMPCODE), '') + ' And Period: ' + ISNULL(CONVERT(NVARCHAR(50), @PERIOD), ''))
END

IF NOT EXISTS (SELECT C.EMPCODE, C.PERIOD, C.COST_CENTRE, C.D_PERCENT FROM COSTCTR C WHERE C.EMPCODE = @EMPCODE AND C.PERIOD = @PERIOD)
BEGIN
    INSERT INTO GLErrorLog (ErrorDescription) VALUES ('Cost Centre is not assigned for Employee: ' + ISNULL(CONVERT(NVARCHAR(50), @EMPCODE), '') + ' And Period: ' + ISNULL(CONVERT(NVARCHAR(50), @PERIOD), ''))
END

SELECT *,(select TOP 1 [DESC] from CODE where category='CST' and code=C.COST_CENTRE) [DESC]
FROM COSTCTR C
WHERE C.EMPCODE = @EMPCODE AND C.PERIOD = @PERIOD 
ORDER BY COST_CENTRE"
                    ;
            // Every @ is rewritten, including the local variable @D_PERCENT and its DECLARE, so
            // variable and parameter names change together; the dictionary keys below use the same
            // prefix so they match the rewritten placeholders.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax + "EMPCODE", employee.No },
				{ dbconn.ParamSyntax + "PERIOD", period.Value}
            };
            // A failed fill throws with the connection's error message.
            bool Done = dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
            // A whitespace-only ErrMsg counts as no error, since it is trimmed before the
            // emptiness test.
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return dt;
        }

        /// <summary>
        /// Returns every allocation row for the period across all employees, sorted by cost centre,
        /// with the CST description; unlike GetCOSTCTR it runs no percentage check and writes
        /// nothing to GLErrorLog.
        /// </summary>
        public DataTable GetAllCOSTCTR( Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "";
            sql = "SELECT *,(select TOP 1 [DESC] from CODE where category='CST' and code=C.COST_CENTRE) [DESC]" +
                  Environment.NewLine + "FROM COSTCTR C" + Environment.NewLine +
                  "WHERE  C.PERIOD = @PERIOD " + Environment.NewLine + "ORDER BY COST_CENTRE";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {               
				{ dbconn.ParamSyntax + "PERIOD", period.Value}
            };
            bool Done = dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return dt;
        }

        /// <summary>
        /// Returns only the EMPCODE column for the period, one row per allocation row, so an
        /// employee split across three cost centres appears three times; no counting is done in
        /// SQL.
        /// </summary>
        public DataTable GetCOSTCTRCOUNT(Period period, DbConnect dbconn)
        {
            string sql = "";
            DataTable dt = new DataTable();
            sql = "SELECT EMPCODE FROM COSTCTR C WHERE C.PERIOD = @PERIOD ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
				{ dbconn.ParamSyntax + "PERIOD", period.Value}
            };

            try
            {
                {
                    bool Done = dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clears the parameter map whether the fill succeeded or threw.
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Delete CostCentre by Period and Employee.
        /// </summary>
        /// <param name="period">Period</param>
        /// <param name="EMPCODE">Employee Code</param>
        /// <param name="dbconn">DbConnect</param>
        public void DeleteByEmpAndPeriod(string period, string EMPCODE, DbConnect dbconn)
        {
            // Deletes every allocation row matching both period and employee; zero matching rows
            // is not an error.
            string sql = @"DELETE COSTCTR  
WHERE
[PERIOD] = @PERIOD and EMPCODE = @EMPCODE";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax + "PERIOD", period.ToString()},
				{dbconn.ParamSyntax + "EMPCODE", EMPCODE}
            };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Save New Costctr Object.
        /// </summary>
        /// <param name="costCtr">Costctr</param>
        /// <param name="dbconn">DbConnect</param>
        public void Insert(CostCentreAllocation costCtr, DbConnect dbconn)
        {
            // The single Percentage value is bound to @PERCENT, which fills both the D_PERCENT and
            // PERCENT columns.
            string sql = @"INSERT INTO COSTCTR 
 ([EMPCODE],[PERIOD],[COST_CENTRE],[D_PERCENT],[PERCENT],[DEPARTMENT],[CLASSIFICATION],[CATEGORY],[DIVISION],[SECTION],[OCCUPATION],[COMPANY]) 
 Values 
 (@EMPCODE,@PERIOD,@COST_CENTRE,@PERCENT,@PERCENT,@DEPARTMENT,@CLASSIFICATION,@CATEGORY,@DIVISION,@SECTION,@OCCUPATION,@COMPANY) ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // Text fields go through ToString().Trim(), so surrounding spaces are dropped before
            // storage; Period and Percentage are passed unchanged.
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax + "EMPCODE", costCtr.EmpCode.ToString().Trim()},
				{dbconn.ParamSyntax + "PERIOD", costCtr.Period},
				{dbconn.ParamSyntax + "COST_CENTRE", costCtr.CostCentre.ToString().Trim()},
				{dbconn.ParamSyntax + "PERCENT", costCtr.Percentage },
				{dbconn.ParamSyntax + "DEPARTMENT", costCtr.Department.ToString().Trim()},
				{dbconn.ParamSyntax + "CLASSIFICATION", costCtr.Classification.ToString().Trim()},
				{dbconn.ParamSyntax + "CATEGORY", costCtr.Category.ToString().Trim()},
				{dbconn.ParamSyntax + "DIVISION", costCtr.Division.ToString().Trim()},
				{dbconn.ParamSyntax + "SECTION", costCtr.Section.ToString().Trim()},
				{dbconn.ParamSyntax + "OCCUPATION", costCtr.Occupation.ToString().Trim()},				
				{dbconn.ParamSyntax + "COMPANY", costCtr.Company.ToString().Trim()}
			};
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        #endregion
        #region CostCentre Allocation For Bonus

        /// <summary>
        /// Get CostCentre by Employee and Period.
        /// </summary>
        /// <param name="employee">Employee</param>
        /// <param name="period">Period</param>
        /// <param name="dbconn">DbConnect</param>
        /// <returns>DataTable</returns>
        public DataTable GetCOSTCTR_BONUS_SPECIAL(Employee employee, Period period, DbConnect dbconn)
        {
            // Bonus allocations are read from a separate table; its name is spliced into the SQL
            // text, not bound as a parameter.
            string costcentre_table_bonus_special = "COSTCTR_BONUS_SPECIAL";

            DataTable dt = new DataTable();
            string sql = "";
            // Same percentage check as GetCOSTCTR but without the 'not assigned' message, so an
            // employee with no bonus allocation just yields an empty table.
            sql = @"DECLARE @D_PERCENT DECIMAL(10,5)
SELECT @D_PERCENT = SUM(D_PERCENT) FROM " + costcentre_table_bonus_special + @" C WHERE C.EMPCODE = @EMPCODE AND C.PERIOD = @PERIOD GROUP BY C.EMPCODE, C.PERIOD

IF (@D_PERCENT > 100 OR @D_PERCENT < 100)
BEGIN
    INSERT INTO GLErrorLog (ErrorDescription) VALUES ('Check your Cost Centre Percentage of Employee: ' + ISNULL(CONVERT(NVARCHAR(50), @EMPCODE), '') + ' And Period: ' + ISNULL(CONVERT(NVARCHAR(50), @PERIOD), ''))
END

SELECT *,(select TOP 1 [DESC] from CODE where category='CST' and code=C.COST_CENTRE) [DESC]
FROM " + costcentre_table_bonus_special + @" C
WHERE C.EMPCODE = @EMPCODE AND C.PERIOD = @PERIOD 
ORDER BY COST_CENTRE"
                    ;
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax + "EMPCODE", employee.No },
				{ dbconn.ParamSyntax + "PERIOD", period.Value}
            };
            bool Done = dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return dt;
        }

        #endregion
        
        /// <summary>
        /// Like GetCOSTCTR but also returns the CST code's MAPCODE, and logs no 'not assigned'
        /// message.
        /// </summary>
        public DataTable GetCOSTCTR_WithMapcode(Employee employee, Period period, DbConnect dbconn)
        {
            string costcentre_table = tablename;

            DataTable dt = new DataTable();
            string sql = "";
            // The CTE numbers CODE rows per code and the join keeps rn = 1, so a code listed twice
            // in CODE does not duplicate allocation rows. The LEFT JOIN keeps allocations whose
            // cost centre has no CODE entry, with DESC and MAPCODE NULL. The leading semicolon
            // ends the preceding statement, which T-SQL requires before WITH.
            sql = @"DECLARE @D_PERCENT DECIMAL(10,5)
SELECT @D_PERCENT = SUM(D_PERCENT) FROM " + costcentre_table + @" C WHERE C.EMPCODE = @EMPCODE AND C.PERIOD = @PERIOD GROUP BY C.EMPCODE, C.PERIOD

IF (@D_PERCENT > 100 OR @D_PERCENT < 100)
BEGIN
    INSERT INTO GLErrorLog (ErrorDescription) VALUES ('Check your Cost Centre Percentage of Employee: ' + ISNULL(CONVERT(NVARCHAR(50), @EMPCODE), '') + ' And Period: ' + ISNULL(CONVERT(NVARCHAR(50), @PERIOD), ''))
END

;WITH CODECTE AS ( SELECT  CODE,[DESC], MAPCODE, ROW_NUMBER() OVER (PARTITION BY CODE ORDER BY CODE) AS rn  FROM CODE where CATEGORY = 'CST') 
SELECT  C.*,  CODECTE.[DESC], CODECTE.MAPCODE FROM COSTCTR as C LEFT JOIN CODECTE ON C.COST_CENTRE = CODECTE.CODE AND CODECTE.rn = 1 WHERE C.EMPCODE = @EMPCODE AND C.PERIOD = @PERIOD 
ORDER BY COST_CENTRE"
                    ;
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax + "EMPCODE", employee.No },
				{ dbconn.ParamSyntax + "PERIOD", period.Value}
            };
            bool Done = dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return dt;
        }

        /// <summary>
        /// Joins a primary and a secondary code map. By default COST_CENTRE looks up CST and
        /// DEPARTMENT looks up DEP. For glid CYVEFEN the categories swap, so COST_CENTRE looks up
        /// DEP and DEPARTMENT looks up CST. MULTI_MAPCODE comes from the secondary lookup.
        /// </summary>
        public DataTable GetCOSTCTR_WithMultiLevelMapcode(Employee employee, Period period, DbConnect dbconn, string glid = null)
        {
            var costcentre_table = tablename;
            var sCategory = "CST";
            var sCode = "COST_CENTRE";
            var sCategory2 = "DEP";
            var sCode2 = "DEPARTMENT";

            // Only the exact, case-sensitive string CYVEFEN swaps the categories; null or any
            // other glid keeps the default.
            if (glid == "CYVEFEN")
            {
                sCategory = "DEP";
                sCode = "COST_CENTRE";
                sCategory2 = "CST";
                sCode2 = "DEPARTMENT";
            }
            DataTable dt = new DataTable();
            string sql = "";
            // Two CTEs, one per category, each keep the first row per code; the first supplies
            // DESC and MAPCODE, the second only MAPCODE as MULTI_MAPCODE. Category and column
            // names are spliced into the text, not bound.
            sql = @"DECLARE @D_PERCENT DECIMAL(10,5)
SELECT @D_PERCENT = SUM(D_PERCENT) FROM " + costcentre_table + @" C WHERE C.EMPCODE = @EMPCODE AND C.PERIOD = @PERIOD GROUP BY C.EMPCODE, C.PERIOD

IF (@D_PERCENT > 100 OR @D_PERCENT < 100)
BEGIN
    INSERT INTO GLErrorLog (ErrorDescription) VALUES ('Check your Cost Centre Percentage of Employee: ' + ISNULL(CONVERT(NVARCHAR(50), @EMPCODE), '') + ' And Period: ' + ISNULL(CONVERT(NVARCHAR(50), @PERIOD), ''))
END

;WITH CODECTE AS ( SELECT  CODE,[DESC], MAPCODE, ROW_NUMBER() OVER (PARTITION BY CODE ORDER BY CODE) AS rn  FROM CODE where CATEGORY = '"+ sCategory + @"') 
, CODECTEMULTI AS ( SELECT  CODE,[DESC], MAPCODE, ROW_NUMBER() OVER (PARTITION BY CODE ORDER BY CODE) AS rn  FROM CODE where CATEGORY = '"+ sCategory2 + @"') 
SELECT  C.*,  CODECTE.[DESC], CODECTE.MAPCODE , CODECTEMULTI.MAPCODE as MULTI_MAPCODE FROM COSTCTR as C LEFT JOIN CODECTE ON C." + sCode + @" = CODECTE.CODE AND CODECTE.rn = 1 LEFT JOIN CODECTEMULTI ON C."+sCode2+" = CODECTEMULTI.CODE AND CODECTEMULTI.rn = 1 WHERE C.EMPCODE = @EMPCODE AND C.PERIOD = @PERIOD " + Environment.NewLine +
                  "ORDER BY COST_CENTRE"
                    ;
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax + "EMPCODE", employee.No },
				{ dbconn.ParamSyntax + "PERIOD", period.Value}
            };
            bool Done = dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return dt;
        }
    }
}
