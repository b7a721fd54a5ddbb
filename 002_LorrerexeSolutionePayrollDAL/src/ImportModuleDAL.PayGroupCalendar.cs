/*
 * Data-access methods for importing employment records, cost-centre splits, weekly pay-group day
 * patterns, and the per-day employee calendar in EMP_CLD, plus reads of pay-group masters, period
 * dates, career progression and service rows. Every method follows the same path: it builds a SQL
 * string with "@" placeholders, swaps "@" for dbconn.ParamSyntax, fills the shared param
 * dictionary with keys carrying that same prefix, and runs the statement on dbconn.dbTrans. A
 * non-empty dbconn.ErrMsg after the call is turned into an exception. The finally block sets param
 * back to null in every method. None of these methods opens, commits or rolls back a transaction,
 * so grouping the calls into one unit of work is the caller's job.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class ImportModuleDAL
    {
        /// <summary>
        /// Inserts one EMPLOYMT row inside the caller's transaction (dbconn.dbTrans). The
        /// interfaceCompanies comparison is exact and case-sensitive. Only "PELBENOR" adds
        /// SERVICE_GRADE, and the default "" leaves it out.
        /// </summary>
        public void INSERT_EMPLOYMENT(BO.EMPLOYMENT_OBJ employment, DbConnect dbconn, string interfaceCompanies = "")
        {
            // The SERVICE_GRADE column and its @SERVICE_GRADE placeholder are both added under the
            // same PELBENOR test. The parameter is added under that test too, further down. All
            // three must change together, or the column and value lists stop lining up.
            string sql = "INSERT INTO EMPLOYMT\r\n" +
                         "        ([EMP_NO],[FESTIVAL_ADVANCE],[IS_DELETE],[RESTRAINT],[EMPLOYMENT_STATUS],\r\n" +
                         "         [TENURE_SERV],[SHIFT_WORKER],[EFFECTIVE_DATE],[PROBATION_PRD],\r\n" +
                         "         [NS_SERVICE],[CONFIRM_DUE_DATE],[CONFIRM_ON_DATE],[IC_CHECK_NO],[FCURR_CODE],[CURR_CODE],\r\n" +
                         "         [DEMERIT_INDICATOR],[LASTUPDATEDATE],[REAPPOINT_DATE],[REEMPLOY_DATE],[EXPIRY_DATE]" +
                         (interfaceCompanies == "PELBENOR" ? ",[SERVICE_GRADE]" : "") + "\r\n         )\r\n" +
                         "  VALUES(@EMP_NO,@FESTIVAL_ADVANCE,@IS_DELETE,@RESTRAINT, @EMPLOYMENT_STATUS, \r\n" +
                         "         @TENURE_SERV,@SHIFT_WORKER,@EFFECTIVE_DATE,@PROBATION_PRD,\r\n" +
                         "         @NS_SERVICE,@CONFIRM_DUE_DATE,@CONFIRM_ON_DATE,@IC_CHECK_NO,@FCURR_CODE,@CURR_CODE,@DEMERIT_INDICATOR,@LASTUPDATEDATE,\r\n" +
                         "         @REAPPOINT_DATE,@REEMPLOY_DATE,@EXPIRY_DATE" + (interfaceCompanies == "PELBENOR" ? ",@SERVICE_GRADE" : "") + "\r\n )";

            // Every "@" in the SQL is replaced, so each placeholder takes the provider's prefix.
            // If ParamSyntax were ":", for instance, "@EMP_NO" would become ":EMP_NO". This string
            // must contain no other "@", or that character would be rewritten too.
            sql = sql.Replace("@", dbconn.ParamSyntax);

            // Each key is built with the same ParamSyntax prefix, so it matches its rewritten
            // placeholder by exact string. The six date values are left out here and added below,
            // because each one needs a null check first.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMP_NO", employment.EMP_NO},
                {dbconn.ParamSyntax + "FESTIVAL_ADVANCE", employment.FESTIVAL_ADVANCE},
                {dbconn.ParamSyntax + "IS_DELETE", employment.IS_DELETE},
                {dbconn.ParamSyntax + "RESTRAINT", employment.RESTRAINT},
                {dbconn.ParamSyntax + "EMPLOYMENT_STATUS", employment.EMPLOYMENT_STATUS},
                {dbconn.ParamSyntax + "TENURE_SERV", employment.TENURE_SERV},
                {dbconn.ParamSyntax + "SHIFT_WORKER", employment.SHIFT_WORKER},
                {dbconn.ParamSyntax + "PROBATION_PRD", employment.PROBATION_PRD},
                {dbconn.ParamSyntax + "NSS_STATUS", employment.NSS_STATUS},
                {dbconn.ParamSyntax + "IC_CHECK_NO", employment.IC_CHECK_NO},
                {dbconn.ParamSyntax + "FCURR_CODE", employment.FCURR_CODE},
                {dbconn.ParamSyntax + "CURR_CODE", employment.CURR_CODE},
                {dbconn.ParamSyntax + "DEMERIT_INDICATOR", employment.DEMERIT_INDICATOR},
                {dbconn.ParamSyntax + "LASTUPDATEDATE", employment.LASTUPDATEDATE},
                {dbconn.ParamSyntax + "NS_SERVICE", employment.NSS_STATUS}
            };

            // A DateTime still at its default value (DateTime.MinValue) is treated as unset and
            // sent as DBNull.Value, so the column stores NULL. Any other date passes through
            // unchanged. The same test is repeated for all six date fields.
            if (employment.REAPPOINT_DATE == default(DateTime))
                param.Add(dbconn.ParamSyntax + "REAPPOINT_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "REAPPOINT_DATE", employment.REAPPOINT_DATE);

            if (employment.REEMPLOY_DATE == default(DateTime))
                param.Add(dbconn.ParamSyntax + "REEMPLOY_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "REEMPLOY_DATE", employment.REEMPLOY_DATE);

            if (employment.EXPIRY_DATE == default(DateTime))
                param.Add(dbconn.ParamSyntax + "EXPIRY_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "EXPIRY_DATE", employment.EXPIRY_DATE);

            if (employment.EFFECTIVE_DATE == default(DateTime))
                param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", employment.EFFECTIVE_DATE);

            if (employment.CONFIRM_DUE_DATE == default(DateTime))
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", employment.CONFIRM_DUE_DATE);

            if (employment.CONFIRM_ON_DATE == default(DateTime))
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", employment.CONFIRM_ON_DATE);

            // This must stay in step with the PELBENOR test in the SQL above. A placeholder
            // without a value, or a value without a placeholder, breaks the insert.
            if (interfaceCompanies == "PELBENOR")
            {
                param.Add(dbconn.ParamSyntax + "SERVICE_GRADE", employment.SERVICE_GRADE);
            }

            try
            {
                // The statement runs inside whatever transaction dbconn.dbTrans holds. The row
                // count that comes back is not read.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                // The DbConnect call reports failure through ErrMsg, so a non-empty, trimmed
                // message is raised here as an exception. That way the caller sees a failed insert
                // the same way it sees any other error.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // param is a field shared by every method in this class. Clearing it in finally
                // means it holds no values between calls, whether the statement succeeded or
                // threw.
                param = null;
            }
        }

        /// <summary>
        /// Inserts one cost-centre allocation row for an employee and period, inside the caller's
        /// transaction. Errors come back in the same way as the employment insert.
        /// </summary>
        public void INSERT_COSTCTR(BO.COSTCTR_OBJ empcost, DbConnect dbconn)
        {
            // The five columns and five placeholders are listed in the same order. The dictionary
            // below is keyed by name, so its order does not matter, but a column added here needs
            // both a placeholder and a key.
            string sql = "INSERT INTO COSTCTR\r\n" +
                         "(\r\n" +
                         "[EMPCODE],\r\n" +
                         "[PERIOD],\r\n" +
                         "[COST_CENTRE],\r\n" +
                         "[DEPARTMENT],\r\n" +
                         "[D_PERCENT]\r\n" +
                         ")\r\n" +
                         "Values\r\n" +
                         "( \r\n" +
                         "@EMPCODE,\r\n" +
                         "@PERIOD,\r\n" +
                         "@COST_CENTRE,\r\n" +
                         "@DEPARTMENT,\r\n" +
                         "@D_PERCENT\r\n" +
                         ")";

            // The rewrite happens before the dictionary is built. The keys use the same
            // ParamSyntax prefix, so the order of these two steps does not affect matching.
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMPCODE", empcost.EMPCODE},
                {dbconn.ParamSyntax + "PERIOD", empcost.PERIOD},
                {dbconn.ParamSyntax + "COST_CENTRE", empcost.COST_CENTRE},
                {dbconn.ParamSyntax + "DEPARTMENT", empcost.DEPARTMENT},
                {dbconn.ParamSyntax + "D_PERCENT", empcost.D_PERCENT}
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        #region [EmployeePayroupDetail]

        /// <summary>
        /// Returns every week row of the day pattern for one employee, pay group and year. When
        /// nothing matches, the DataTable comes back empty rather than null.
        /// </summary>
        public DataTable LOAD_EMP_PG_DETIAL(BO.PAYGROUP_OBJ obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // There is no ORDER BY, so the weeks come back in whatever order the database chooses.
            // Callers that need week order must sort on WEEKNUMBER themselves.
            string sql = "SELECT DAY1,DAY2,DAY3,DAY4,DAY5,DAY6,DAY7,DAY8,DAY9,DAY10,WEEKNUMBER,YEAR,PAYGROUP,EMP_NO \r\n" +
                         " FROM EMPLOYEEPAYGROUPDETAILS WHERE EMP_NO=@EMP_NO AND PAYGROUP=@PAYGROUP AND [YEAR]=@YEAR";

            // Here the dictionary is filled before the "@" rewrite. That is safe, because the keys
            // are prefixed with ParamSyntax directly and do not depend on the SQL text.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PAYGROUP",obj.PAY_GROUP},
                {dbconn.ParamSyntax + "YEAR",obj.YEAR},
                {dbconn.ParamSyntax + "EMP_NO",obj.EMP_NO}
            };

            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                // FillTable loads the result into dt through the ref argument, and the method
                // returns that same table.
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Adds one week row (DAY1 to DAY10) to an employee's pay-group pattern. Nothing here
        /// checks whether the employee, pay group, year and week already exist, so any duplicate
        /// handling is left to the database or the caller.
        /// </summary>
        public void INSERT_EMP_PG_DETIAL(BO.PAYGROUP_OBJ paygroup, DbConnect dbconn)
        {
            // The row is identified by EMP_NO, PAYGROUP, YEAR and WEEKNUMBER. These are the same
            // four columns that UPDATE_EMP_PG_DETIAL uses in its WHERE clause.
            string sql = "INSERT INTO EMPLOYEEPAYGROUPDETAILS\r\n" +
                         " ([EMP_NO],[PAYGROUP],[YEAR],[WEEKNUMBER],[DAY1],[DAY2],[DAY3],[DAY4],[DAY5],[DAY6],[DAY7],[DAY8],[DAY9],[DAY10])\r\n" +
                         " Values(@EMP_NO,@PAYGROUP,@YEAR,@WEEKNUMBER,@DAY1,@DAY2,@DAY3,@DAY4,@DAY5,@DAY6,@DAY7,@DAY8,@DAY9,@DAY10)";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMP_NO", paygroup.EMP_NO},
                {dbconn.ParamSyntax + "PAYGROUP", paygroup.PAY_GROUP},
                {dbconn.ParamSyntax + "YEAR", paygroup.YEAR},
                {dbconn.ParamSyntax + "WEEKNUMBER", paygroup.WEEKNUMBER},
                {dbconn.ParamSyntax + "DAY1", paygroup.DAY1},
                {dbconn.ParamSyntax + "DAY2", paygroup.DAY2},
                {dbconn.ParamSyntax + "DAY3", paygroup.DAY3},
                {dbconn.ParamSyntax + "DAY4", paygroup.DAY4},
                {dbconn.ParamSyntax + "DAY5", paygroup.DAY5},
                {dbconn.ParamSyntax + "DAY6", paygroup.DAY6},
                {dbconn.ParamSyntax + "DAY7", paygroup.DAY7},
                {dbconn.ParamSyntax + "DAY8", paygroup.DAY8},
                {dbconn.ParamSyntax + "DAY9", paygroup.DAY9},
                {dbconn.ParamSyntax + "DAY10", paygroup.DAY10}
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Overwrites the ten day values of one existing week row, matched on employee, pay group,
        /// week number and year. The identifying columns themselves are never changed.
        /// </summary>
        public void UPDATE_EMP_PG_DETIAL(BO.PAYGROUP_OBJ paygroup, DbConnect dbconn)
        {
            // Only DAY1 to DAY10 are set. The four key values go into the WHERE clause, so a row
            // whose key changed cannot be updated through this method.
            string sql = "UPDATE EMPLOYEEPAYGROUPDETAILS SET \r\n [DAY1] = @DAY1,\r\n [DAY2] = @DAY2,\r\n [DAY3] = @DAY3,\r\n [DAY4] = @DAY4,\r\n [DAY5] = @DAY5,\r\n [DAY6] = @DAY6,\r\n [DAY7] = @DAY7,\r\n [DAY8] = @DAY8,\r\n [DAY9] = @DAY9,\r\n [DAY10] = @DAY10\r\n WHERE \r\n [EMP_NO] = @EMP_NO AND [PAYGROUP] = @PAYGROUP AND [WEEKNUMBER] = @WEEKNUMBER AND [YEAR] = @YEAR ";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMP_NO", paygroup.EMP_NO},
                {dbconn.ParamSyntax + "PAYGROUP", paygroup.PAY_GROUP},
                {dbconn.ParamSyntax + "YEAR", paygroup.YEAR},
                {dbconn.ParamSyntax + "WEEKNUMBER", paygroup.WEEKNUMBER},
                {dbconn.ParamSyntax + "DAY1", paygroup.DAY1},
                {dbconn.ParamSyntax + "DAY2", paygroup.DAY2},
                {dbconn.ParamSyntax + "DAY3", paygroup.DAY3},
                {dbconn.ParamSyntax + "DAY4", paygroup.DAY4},
                {dbconn.ParamSyntax + "DAY5", paygroup.DAY5},
                {dbconn.ParamSyntax + "DAY6", paygroup.DAY6},
                {dbconn.ParamSyntax + "DAY7", paygroup.DAY7},
                {dbconn.ParamSyntax + "DAY8", paygroup.DAY8},
                {dbconn.ParamSyntax + "DAY9", paygroup.DAY9},
                {dbconn.ParamSyntax + "DAY10", paygroup.DAY10}
            };

            try
            {
                // The affected-row count is not read, so an update that matches no row finishes
                // without an error.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Removes an employee's pattern rows for a whole year. This covers every pay group and
        /// every week, because PAYGROUP and WEEKNUMBER are not in the filter.
        /// </summary>
        public void DELETE_EMP_PG_DETAIL(BO.PAYGROUP_OBJ obj, DbConnect dbconn)
        {
            // Only EMP_NO and YEAR limit the delete. For example, an employee with weeks 1 to 52
            // under two pay groups in one year loses all 104 rows.
            string sql = "DELETE EMPLOYEEPAYGROUPDETAILS\r\n WHERE \r\n [EMP_NO] = @EMP_NO AND [YEAR] = @YEAR ";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMP_NO",obj.EMP_NO},
                {dbconn.ParamSyntax + "YEAR",obj.YEAR}
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

        #region [PayGroupDetail]
        /// <summary>
        /// Returns the pay group's own weekly day pattern for a year, without the per-employee
        /// EMP_NO column. This is the table-level counterpart of LOAD_EMP_PG_DETIAL.
        /// </summary>
        public DataTable LOAD_PG_DETAIL(BO.PAYGROUP_OBJ obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PAYGROUP",obj.PAY_GROUP},
                {dbconn.ParamSyntax + "YEAR",obj.YEAR}
            };

            // The query filters on PAYGROUP and YEAR only and has no ORDER BY, so all week rows
            // for that year come back in database order.
            string sql = "SELECT DAY1,DAY2,DAY3,DAY4,DAY5,DAY6,DAY7,DAY8,DAY9,DAY10,WEEKNUMBER,YEAR,PAYGROUP FROM PayGroupDetails WHERE PAYGROUP=@PAYGROUP AND [YEAR]=@YEAR";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Returns the span of the pay group's periods for one year: the earliest START_DATE and
        /// the latest END_DATE.
        /// </summary>
        public DataTable LOAD_MIN_MAX_DATE_PG_MASTER(BO.PAYGROUP_OBJ obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // Rows whose START_DATE is NULL or equals either of the two literal date strings in
            // the filter are skipped, so those values never become the minimum. Grouping by a
            // single filtered PAY_GROUP gives at most one row, and the table is empty when no
            // period qualifies.
            string sql = "SELECT  MIN([START_DATE])START_DATE, MAX([END_DATE])END_DATE,PAY_GROUP FROM PGRP_TRX WHERE PAY_GROUP=@PAY_GROUP AND YEAR = @YEAR AND ([START_DATE] <> '1900-01-01' AND [START_DATE] IS NOT NULL AND [START_DATE]<>'01/01/1900') GROUP BY PAY_GROUP";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PAY_GROUP",obj.PAY_GROUP},
                {dbconn.ParamSyntax + "YEAR",obj.YEAR}
            };

            try
            {
                // This call passes dt without ref, unlike LOAD_PG_MASTER. The table is filled in
                // place and returned below.
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Reads the pay-group master rows for one pay group and year. It selects every column, so
        /// callers get whatever columns PayGroupMaster currently has.
        /// </summary>
        public DataTable LOAD_PG_MASTER(BO.PAYGROUP_OBJ obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PAYGROUP",obj.PAY_GROUP},
                {dbconn.ParamSyntax + "YEAR",obj.YEAR}
            };

            // Because of SELECT *, adding or removing a column in PayGroupMaster changes the shape
            // of the DataTable that callers index into.
            string sql = "SELECT * FROM PayGroupMaster WHERE PAYGROUP=@PAYGROUP AND [YEAR]=@YEAR";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }
        #endregion

        #region [EMPCLD]

        /// <summary>
        /// Clears an employee's calendar days in an inclusive date range. It is used before the
        /// days are rebuilt.
        /// </summary>
        public void DELETE_EMPCLD_BY_DATE_EMPNO(BO.PAYGROUP_OBJ obj, DbConnect dbconn)
        {
            // BETWEEN includes both ends. With STARTDATE on the 1st and ENDDATE on the 31st, rows
            // on both the 1st and the 31st are deleted.
            string sql = "DELETE FROM EMP_CLD WHERE [DATE] BETWEEN @STARTDATE AND @ENDDATE AND EMP_NO = @EMP_NO";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMP_NO",obj.EMP_NO},
                {dbconn.ParamSyntax + "STARTDATE",obj.STARTDATE},
                {dbconn.ParamSyntax + "ENDDATE",obj.ENDDATE}
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Clears an employee's calendar from a given date onward. The given date itself is not
        /// included.
        /// </summary>
        public void DELETE_EMPCLD_BY_FROMDATE_EMPNO(DateTime Date, string EmpNo, DbConnect dbconn)
        {
            // The test is strictly greater than. With Date on the 10th, rows from the 11th onward
            // are deleted and the row on the 10th stays.
            string sql = "DELETE FROM EMP_CLD WHERE [DATE] > @DATE AND EMP_NO = @EMP_NO";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMP_NO",EmpNo},
                {dbconn.ParamSyntax + "DATE",Date}
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Returns the ID and date of each calendar row for an employee in an inclusive date range.
        /// The IDs can then be passed to UPDATE_EMP_CLD_BYID.
        /// </summary>
        public DataTable LOAD_EMPCLD_BY_DATE_EMPNO(BO.PAYGROUP_OBJ obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // The range test is the same inclusive BETWEEN used by DELETE_EMPCLD_BY_DATE_EMPNO, so
            // the rows found here are the ones that delete would remove.
            string sql = "SELECT ID,[DATE] FROM EMP_CLD WHERE [DATE] BETWEEN @STARTDATE AND @ENDDATE AND EMP_NO = @EMP_NO";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMP_NO",obj.EMP_NO},
                {dbconn.ParamSyntax + "STARTDATE",obj.STARTDATE},
                {dbconn.ParamSyntax + "ENDDATE",obj.ENDDATE}
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Inserts one calendar day with its work code for an employee. A normal return yields 0,
        /// and failures come back as exceptions.
        /// </summary>
        public int INSERT_EMP_CLD(BO.CALENDAR_OBJ obj, DbConnect dbconn)
        {
            // i changes only on the path that rethrows, so a caller never receives anything other
            // than 0.
            int i = 0;

            string sql = "INSERT INTO EMP_CLD\r\n" +
                         "(\r\n" +
                         "[EMP_NO],\r\n" +
                         "[DATE],\r\n" +
                         "[WORKCODE]\r\n" +
                         ")\r\n" +
                         "Values\r\n" +
                         "(\r\n" +
                         "@EMP_NO,\r\n" +
                         "@DATE,\r\n" +
                         "@WORKCODE\r\n" +
                         ")";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMP_NO",obj.EMP_NO},
                {dbconn.ParamSyntax + "DATE",obj.DATE},
                {dbconn.ParamSyntax + "WORKCODE",obj.WORKCODE}
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                // This assignment comes just before the rethrow, so the value set here never
                // reaches a caller.
                i = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }

            return i;
        }

        /// <summary>
        /// Changes the work code of one calendar row chosen by its ID, as returned by
        /// LOAD_EMPCLD_BY_DATE_EMPNO. Like INSERT_EMP_CLD, it returns 0 on a normal return and
        /// throws on failure.
        /// </summary>
        public int UPDATE_EMP_CLD_BYID(int ID, string WorkCode, DbConnect dbconn)
        {
            int i = 0;

            // Only WORKCODE is updated. The row's employee and date are left as they are.
            string sql = "UPDATE EMP_CLD SET WORKCODE = @WORKCODE WHERE ID=@ID";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "ID",ID},
                {dbconn.ParamSyntax + "WORKCODE",WorkCode}
            };

            try
            {
                // The affected-row count is not read, so an ID that matches no row finishes
                // without an error.
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                i = 1;
                throw ex;
            }
            finally
            {
                param = null;
            }

            return i;
        }

        /// <summary>
        /// Returns the start date, end date and period number of every pay-group period from the
        /// given year onward.
        /// </summary>
        public DataTable LOAD_PGRP_TRX_PAY_GROUP(BO.PAYGROUP_OBJ obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // YEAR >= @YEAR includes later years. The sort is by PERIOD alone, so when several
            // years match, their rows with the same period number sit next to each other rather
            // than in year order.
            string sql = "SELECT  [START_DATE], [END_DATE],PERIOD FROM PGRP_TRX WHERE PAY_GROUP=@PAY_GROUP AND YEAR >= @YEAR ORDER BY PERIOD";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PAY_GROUP",obj.PAY_GROUP},
                {dbconn.ParamSyntax + "YEAR",obj.YEAR}
            };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }
        #endregion

        #region [2020-06-19]: Import Employee & Employment Data 

        /// <summary>
        /// Returns an employee's single most recent career-progression row, including salary
        /// fields. Those fields are optionally wrapped in a decryption expression.
        /// </summary>
        public DataTable LOAD_EMP_PROS_EMP_NO_DATE(BO.EMPPROS_OBJ obj, string CustomizeCompany, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // TOP 1 with PAY_EFFECTIVE_DATE DESC picks the latest effective date, and CAREERID
            // DESC breaks ties. For example, two rows on the same date with CAREERID 7 and 9 give
            // the row with 9.
            string sql = " SELECT TOP 1 CODE, IS_DELETE,\r\n" +
                         BO.Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + " OLD_SALARY,\r\n" +
                         BO.Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + " INCREMENT_AMT,\r\n" +
                         BO.Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY," +
                         (CustomizeCompany == "LORREVEX" ? "EMPLOYMENT_TYPE," : "") + "\r\n" +
                        "  PROGRESSION_DATE,PAY_EFFECTIVE_DATE,\r\n" +
                        "  COST_CENTRE, CATEGORY, COMPANYCODE, DEPARTMENT, OCCUPATION, DIVISION, SECTION, GROSS_WAGE, GRADE, JOBGRADE, CREATION_DATE, JOBLEVEL \r\n" +
                        "  FROM EMP_PROS WHERE EMP_NO=@EmpNo\r\n" +
                        "  ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EmpNo",obj.EMP_NO}
            };

            try
            {
                // When the employee has no EMP_PROS rows, the returned table has columns but no
                // rows.
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Returns the service rows (employee number, period and ID) for one employee, from the
        /// given period onward.
        /// </summary>
        public DataTable LOAD_EMPSERV_EMP_NO(BO.EMPLOYEE_OBJ obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // PERIOD >= @PERIOD includes the given period itself. There is no ORDER BY, so the
            // rows are not guaranteed to be in period order.
            string sql = "SELECT EMP_NO,PERIOD,ID FROM EMPSERV WHERE EMP_NO=@EMP_NO AND PERIOD >= @PERIOD";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMP_NO",obj.EMP_NO},
                {dbconn.ParamSyntax + "PERIOD",obj.PERIOD},
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// This method uses the same employee and period filter as LOAD_EMPSERV_EMP_NO, but it
        /// returns the department and cost centre of each period instead of the row ID.
        /// </summary>
        public DataTable LoadEmployeeServDataByEmpNO(BO.EMPLOYEE_OBJ obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // Rows are not sorted, so a caller looking for the earliest or latest period must
            // order on PERIOD itself.
            string sql = "SELECT EMP_NO,PERIOD,DEPARTMENT,COST_CENTRE FROM EMPSERV WHERE EMP_NO=@EMP_NO AND PERIOD >= @PERIOD";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMP_NO",obj.EMP_NO},
                {dbconn.ParamSyntax + "PERIOD",obj.PERIOD},
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }
        /// <summary>
        /// Deletes a single COSTCTR row chosen by its ID, inside the caller's transaction.
        /// </summary>
        public void DeleteCostCtrByID(int ID, DbConnect dbconn)
        {
            // ID identifies at most one row in this delete. The parameter key is built with the
            // ParamSyntax prefix like every other method here.
            string sql = "DELETE COSTCTR WHERE ID=@ID";

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "ID",ID}
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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

    }
}
