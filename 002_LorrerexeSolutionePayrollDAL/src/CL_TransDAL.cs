/*
 * Reads and updates CL_TRANS rows for payroll: it clears or assigns PAYPERIOD and PAYCYCLE, loads
 * rows for a date range and status, and detects whether the table has the COST_CENTRE_CODE column.
 * Each statement is written with '@' placeholders that are then rewritten to dbconn.ParamSyntax.
 * Its values go into a dictionary whose keys carry the same prefix, so the text and the keys must
 * be built from the same names. Every call passes dbconn.dbTrans, and a non-empty dbconn.ErrMsg is
 * raised as an exception. When obj.IsNewCLTrans is set, ReplaceNewColumn aliases the new column
 * names back to the old ones before the placeholders are rewritten.
 */
using System;
using System.Collections.Generic;
using System.Transactions;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Methods take an OverTimeTrx carrying the filter values and the DbConnect whose dbTrans they
    /// run in; none of them opens or commits a transaction itself.
    /// </summary>
    public class CL_TransDAL
    {
        /// <summary>
        /// Parameter set for the statement in progress, keyed by ParamSyntax plus name; every
        /// method replaces it and sets it back to null in its finally block, so one instance should
        /// not run two calls at once.
        /// </summary>
        private Dictionary<string, object> param;
        
        public const string tablename = "CL_TRANS";

        public CL_TransDAL() { }

        /// <summary>
        /// Detaches rows dated from obj.FROMDATE to obj.TODATE whose STATUS equals obj.STATUS from
        /// their pay run by nulling PAYPERIOD and PAYCYCLE. When CASUAL.CostCenterCode is "1" the
        /// PAYPERIOD filter is left out and rows of any period in the range are cleared; otherwise
        /// only rows already in obj.PERIOD are.
        /// </summary>
        public void UpdateByStatus(OverTimeTrx obj, DbConnect dbconn)
        {
            
                string sql = @"UPDATE CL_TRANS SET PAYPERIOD=NULL, PAYCYCLE=NULL
 WHERE [DATE] BETWEEN @CDATE AND @CDATE2 AND STATUS = @STATUS  " +
 (obj.CASUAL.CostCenterCode == "1" ? "" : " AND PAYPERIOD=@PAYPERIOD");


                if (obj.IsNewCLTrans) sql = ReplaceNewColumn(sql);

                // Every '@' becomes the provider prefix; for example, with a ParamSyntax of ':'
                // the text reads ':CDATE' and the key built below is ':CDATE', so both sides stay
                // in step.
                sql = sql.Replace("@", dbconn.ParamSyntax);

                // PAYPERIOD is bound even when its filter was left out above for cost centre "1".
                param = new Dictionary<string, object> 
                { 
                    {dbconn.ParamSyntax + "STATUS",obj.STATUS},
                    {dbconn.ParamSyntax + "PAYPERIOD",obj.PERIOD},
                };

                // DateTime.MinValue marks an unset bound and is sent as DBNull; BETWEEN against
                // NULL is never true in SQL, so an unset FROMDATE or TODATE makes the statement
                // match no rows.
                if (obj.FROMDATE == DateTime.MinValue)
                {
                     param.Add(dbconn.ParamSyntax + "CDATE",System.DBNull.Value);
                }
                else
                {
                    param.Add(dbconn.ParamSyntax + "CDATE", obj.FROMDATE);
                }
                if (obj.TODATE == DateTime.MinValue)
                {
                    param.Add(dbconn.ParamSyntax + "CDATE2", System.DBNull.Value);
                }
                else
                {
                    param.Add(dbconn.ParamSyntax + "CDATE2", obj.TODATE);
                }

                try
                {
                    // DbConnect reports failures through ErrMsg, so a non-empty message is turned
                    // into an exception here to reach the catch and the caller.
                    dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
                catch (Exception ex)
                {
                    // No rollback is done here, unlike the HR variants; the transaction is left
                    // for the caller to end.
                    throw ex; 
                }
                finally
                {
                    // Runs on success and failure alike, so the field never keeps the last
                    // parameter set.
                    param = null;
                }
        }

        /// <summary>
        /// Same clearing as UpdateByStatus, further limited to employees picked by
        /// obj.Query.cQuery. That text is appended as raw SQL after EMP_NO&lt;&gt;'' inside the
        /// EMPLOYEE subquery, so a non-empty filter must start with a connector such as AND. No
        /// column mapping is applied in this method.
        /// </summary>
        public void UpdateByStatusByQuery(OverTimeTrx obj, DbConnect dbconn)
        {
            string sql = @"UPDATE CL_TRANS SET PAYPERIOD=NULL, PAYCYCLE=NULL
 WHERE [DATE] BETWEEN @CDATE AND @CDATE2 AND STATUS = @STATUS  " +
 (obj.CASUAL.CostCenterCode == "1" ? "" : " AND PAYPERIOD=@PAYPERIOD") 
+ @"
 AND EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' " + obj.Query.cQuery + ")";
            
            // This pass also rewrites any '@' inside the appended cQuery text.
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> 
            { 
                {dbconn.ParamSyntax + "STATUS",obj.STATUS},
                {dbconn.ParamSyntax + "PAYPERIOD",obj.PERIOD},
            };

            if (obj.FROMDATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CDATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CDATE", obj.FROMDATE);
            }
            if (obj.TODATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CDATE2", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CDATE2", obj.TODATE);
            }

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
        /// Matches on STATUS_HR instead of STATUS, binding obj.STATUS to it; otherwise it works
        /// like UpdateByStatus, without the column mapping.
        /// </summary>
        public void UpdateByStatusHR(OverTimeTrx obj, DbConnect dbconn)
        {
            
                string sql = @"UPDATE CL_TRANS SET PAYPERIOD=NULL, PAYCYCLE=NULL
 WHERE [DATE] BETWEEN @CDATE AND @CDATE2 AND STATUS_HR = @STATUS  " +
 (obj.CASUAL.CostCenterCode=="1"?"":" AND PAYPERIOD=@PAYPERIOD");

                sql = sql.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, object> 
                { 
                    {dbconn.ParamSyntax + "STATUS",obj.STATUS},
                    {dbconn.ParamSyntax + "PAYPERIOD",obj.PERIOD},
                };

                if (obj.FROMDATE == DateTime.MinValue)
                {
                    param.Add(dbconn.ParamSyntax + "CDATE", System.DBNull.Value);
                }
                else
                {
                    param.Add(dbconn.ParamSyntax + "CDATE", obj.FROMDATE);
                }
                if (obj.TODATE == DateTime.MinValue)
                {
                    param.Add(dbconn.ParamSyntax + "CDATE2", System.DBNull.Value);
                }
                else
                {
                    param.Add(dbconn.ParamSyntax + "CDATE2", obj.TODATE);
                }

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
                    // On any failure dbconn.TransRollback is called before rethrowing, unlike
                    // UpdateByStatus.
                    dbconn.TransRollback();
                    throw ex; 
                }
                finally
                {
                    param = null;
                }
            
        }

        /// <summary>
        /// HR-status counterpart of UpdateByStatusByQuery: filters on STATUS_HR, appends cQuery as
        /// raw SQL, and calls TransRollback on failure.
        /// </summary>
        public void UpdateByStatusHRByQuery(OverTimeTrx obj, DbConnect dbconn)
        {

        
                string sql = @"UPDATE CL_TRANS SET PAYPERIOD=NULL, PAYCYCLE=NULL
 WHERE [DATE] BETWEEN @CDATE AND @CDATE2 AND STATUS_HR = @STATUS " +
 (obj.CASUAL.CostCenterCode == "1" ? "" : " AND PAYPERIOD=@PAYPERIOD")+@"
 AND EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' " + obj.Query.cQuery + ")";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> 
            { 
                {dbconn.ParamSyntax + "STATUS",obj.STATUS},
                {dbconn.ParamSyntax + "PAYPERIOD",obj.PERIOD},
            };

            if (obj.FROMDATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CDATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CDATE", obj.FROMDATE);
            }
            if (obj.TODATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CDATE2", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CDATE2", obj.TODATE);
            }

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
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

 

        /// <summary>
        /// Writes obj.PAYPERIOD and obj.PAYCYCLE to all of one employee's rows in the date range,
        /// whatever their status. These are separate properties from the PERIOD and CYCLE that the
        /// filters elsewhere in this class bind.
        /// </summary>
        public void UpdatePayPeriodAndPayCycle(OverTimeTrx obj, DbConnect dbconn)
        {
            string sql = @"UPDATE CL_TRANS SET PAYPERIOD=@PAYPERIOD, PAYCYCLE=@PAYCYCLE
 WHERE EMP_NO=@EMP_NO AND [DATE] BETWEEN @CDATE AND @CDATE2";
            
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> 
            { 
                {dbconn.ParamSyntax + "PAYPERIOD",obj.PAYPERIOD},
                {dbconn.ParamSyntax + "PAYCYCLE",obj.PAYCYCLE},
                {dbconn.ParamSyntax + "EMP_NO",obj.EMP_NO},
               
            };

            // As in the other methods, an unset bound becomes NULL and no row is updated.
            if (obj.FROMDATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CDATE", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CDATE", obj.FROMDATE);
            }
            if (obj.TODATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CDATE2", System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CDATE2", obj.TODATE);
            }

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
        /// Sets the pay period and cycle on the row whose ID equals obj.ID; an ID with no row
        /// updates zero rows.
        /// </summary>
        public void UpdatePayByID(OverTimeTrx obj, DbConnect dbconn)
        {
            string sql = @"UPDATE CL_TRANS SET PAYPERIOD=@PAYPERIOD, PAYCYCLE=@PAYCYCLE
 WHERE ID=@ID";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> 
            { 
                {dbconn.ParamSyntax + "PAYPERIOD",obj.PAYPERIOD},
                {dbconn.ParamSyntax + "PAYCYCLE",obj.PAYCYCLE},
                {dbconn.ParamSyntax + "ID",obj.ID},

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
        /// Returns rows in the date range whose STATUS equals obj.STATUS and that either belong to
        /// obj.PERIOD with obj.CYCLE or have no PAYPERIOD yet. They are ordered by employee, then
        /// date, so each employee's days arrive together. With IsNewCLTrans set, COST_CENTRE_CODE
        /// is added and the new column names are aliased back to the old ones.
        /// </summary>
        public DataTable LoadDataForStatus(OverTimeTrx obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // COST_CENTRE_CODE is added before ReplaceNewColumn runs; it contains none of the
            // mapped names ('COST_CENTER' is spelled differently), so it passes through unchanged.
            string sql = @" SELECT ID,EMP_NO,DEPARTMENT,STATUS,[DATE],EMP_NO,NORMAL_AMT,NORMAL_HRS,DEDUCT_HRS,PAYPERIOD,PAYCYCLE,MEAL_ALW,SHIFT_ALW,
 TPT_ALW,MISC_ALW,OTHER_ALW,RATE,COMPANY_CODE " + (obj.IsNewCLTrans ? ",COST_CENTRE_CODE " : "") + @"
 FROM  CL_TRANS WHERE [DATE] BETWEEN @CDATE AND @CDATE2 AND [STATUS]=@STATUS
 AND  ((PAYPERIOD=@PERIOD AND PAYCYCLE=@CYCLE) OR (PAYPERIOD IS NULL )) ORDER BY CL_TRANS.EMP_NO, [DATE]";

            // For example, 'NORMAL_AMT' becomes 'NM_AMT NORMAL_AMT', returning the new column
            // under the old name. 'COMPANY_CODE' becomes 'COMPANY_CODE COMPANY_CODE' because
            // COMPANY is matched as a substring. The WHERE clause holds none of the mapped names
            // and is left alone.
            if (obj.IsNewCLTrans) sql = ReplaceNewColumn(sql);

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> 
             { 
                {dbconn.ParamSyntax + "STATUS",obj.STATUS},
                {dbconn.ParamSyntax + "PERIOD",obj.PERIOD},
                {dbconn.ParamSyntax + "CYCLE",obj.CYCLE},
                
             };

            if (obj.FROMDATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CDATE",System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CDATE",obj.FROMDATE);
            }
            if (obj.TODATE == DateTime.MinValue)
            {
               param.Add(dbconn.ParamSyntax + "CDATE2",System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CDATE2", obj.TODATE);
            }

            try
            {
                // Rows are loaded into dt through the ref argument within the same transaction as
                // the updates.
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // Read failures also call TransRollback before rethrowing.
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Same as LoadDataForStatus but filters on and returns STATUS_HR instead of STATUS;
        /// obj.STATUS is still the bound value.
        /// </summary>
        public DataTable LoadDataForStatusHR(OverTimeTrx obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sql = @" SELECT ID,EMP_NO,DEPARTMENT,STATUS_HR,[DATE],EMP_NO,NORMAL_AMT,NORMAL_HRS,DEDUCT_HRS,PAYPERIOD,PAYCYCLE,MEAL_ALW,SHIFT_ALW,
 TPT_ALW,MISC_ALW,OTHER_ALW,RATE,COMPANY_CODE " + (obj.IsNewCLTrans ? ",COST_CENTRE_CODE " : "") + @"
 FROM  CL_TRANS WHERE [DATE] BETWEEN @CDATE AND @CDATE2 AND STATUS_HR=@STATUS
 AND  ((PAYPERIOD=@PERIOD AND PAYCYCLE=@CYCLE) OR (PAYPERIOD IS NULL )) ORDER BY CL_TRANS.EMP_NO, [DATE]";

            if (obj.IsNewCLTrans) sql = ReplaceNewColumn(sql);

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> 
             { 
                {dbconn.ParamSyntax + "STATUS",obj.STATUS},
                {dbconn.ParamSyntax + "PERIOD",obj.PERIOD},
                {dbconn.ParamSyntax + "CYCLE",obj.CYCLE},
                
             };

            if (obj.FROMDATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CDATE",System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CDATE",obj.FROMDATE);
            }
            if (obj.TODATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CDATE2",System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CDATE2", obj.TODATE);
            }

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// LoadDataForStatus restricted to employees selected by obj.Query.cQuery inside an
        /// EMPLOYEE subquery.
        /// </summary>
        public DataTable LoadDataForStatusByQuery(OverTimeTrx obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
           
            string sql = @" SELECT ID,EMP_NO,DEPARTMENT,STATUS,[DATE],EMP_NO,NORMAL_AMT,NORMAL_HRS,DEDUCT_HRS,PAYPERIOD,PAYCYCLE,MEAL_ALW,SHIFT_ALW,
 TPT_ALW,MISC_ALW,OTHER_ALW,RATE,COMPANY_CODE " + (obj.IsNewCLTrans ? ",COST_CENTRE_CODE " : "") + @"
 FROM  CL_TRANS WHERE [DATE] BETWEEN @CDATE AND @CDATE2 AND [STATUS]=@STATUS
 AND  ((PAYPERIOD=@PERIOD AND PAYCYCLE=@CYCLE) OR (PAYPERIOD IS NULL )) 
 AND EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>''";

            // Mapping runs before cQuery is appended, so column names in the caller's filter, such
            // as DEPARTMENT, are left as written and not turned into aliases.
            if (obj.IsNewCLTrans) sql = ReplaceNewColumn(sql);

            // The subquery's closing parenthesis and the ORDER BY come after cQuery, so cQuery can
            // only add conditions to the EMPLOYEE WHERE clause.
            sql += obj.Query.cQuery + ")  ORDER BY CL_TRANS.EMP_NO, [DATE]";


            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> 
             { 
                {dbconn.ParamSyntax + "STATUS",obj.STATUS},
                {dbconn.ParamSyntax + "PERIOD",obj.PERIOD},
                {dbconn.ParamSyntax + "CYCLE",obj.CYCLE},
                
             };

            if (obj.FROMDATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CDATE",System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CDATE",obj.FROMDATE);
            }
            if (obj.TODATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CDATE2",System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CDATE2", obj.TODATE);
            }

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// HR-status counterpart of LoadDataForStatusByQuery, with the same order of mapping before
        /// the filter is appended.
        /// </summary>
        public DataTable LoadDataForStatusHRByQuery(OverTimeTrx obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sql = @" SELECT ID,EMP_NO,DEPARTMENT,STATUS_HR,[DATE],EMP_NO,NORMAL_AMT,NORMAL_HRS,DEDUCT_HRS,PAYPERIOD,PAYCYCLE,MEAL_ALW,SHIFT_ALW,
 TPT_ALW,MISC_ALW,OTHER_ALW,RATE,COMPANY_CODE " + (obj.IsNewCLTrans ? ",COST_CENTRE_CODE " : "") + @"
 FROM  CL_TRANS WHERE [DATE] BETWEEN @CDATE AND @CDATE2 AND STATUS_HR=@STATUS
 AND  ((PAYPERIOD=@PERIOD AND PAYCYCLE=@CYCLE) OR (PAYPERIOD IS NULL )) 
 AND EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>''";

            if (obj.IsNewCLTrans) sql = ReplaceNewColumn(sql);

            sql += obj.Query.cQuery + ") ORDER BY CL_TRANS.EMP_NO, [DATE]";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> 
             { 
                {dbconn.ParamSyntax + "STATUS",obj.STATUS},
                {dbconn.ParamSyntax + "PERIOD",obj.PERIOD},
                {dbconn.ParamSyntax + "CYCLE",obj.CYCLE},
                
             };

            if (obj.FROMDATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CDATE",System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CDATE",obj.FROMDATE);
            }
            if (obj.TODATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CDATE2",System.DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CDATE2", obj.TODATE);
            }

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Asks the SQL Server catalog whether CL_TRANS has a COST_CENTRE_CODE column. The batch
        /// selects 1 or 0 in a single row, and only "1" gives true. The other methods read the
        /// same-named flag on OverTimeTrx to choose between the two column layouts.
        /// </summary>
        public bool IsNewCLTrans(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            bool result = false;
            string sql = @"  IF EXISTS(SELECT 1 FROM sys.columns WHERE Name = N'COST_CENTRE_CODE' AND Object_ID = Object_ID(N'CL_TRANS')) 
    SELECT 1 
 ELSE 
    SELECT 0";

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // Both branches of the IF select a value, so Rows[0] exists once the batch has
                // run.
                if (dt.Rows[0][0].ToString() == "1")
                    result = true;
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }
            return result;
        }

        /// <summary>
        /// Turns each old column name into 'NEWNAME OLDNAME', an alias that returns the new column
        /// under the name callers expect. Replacements are plain substring matches applied in
        /// order, so any text containing a listed name is rewritten. Running this twice on one
        /// string would nest the aliases, for example 'NM_AMT NM_AMT NORMAL_AMT'.
        /// </summary>
        private string ReplaceNewColumn(string sql)
        {
            // RATE_ID, RATE_TYPE and RATE_TITLE are listed separately; a bare RATE column is not
            // mapped and keeps its name.
            sql = sql.Replace("RATE_ID", "RATE_CODE RATE_ID");
            sql = sql.Replace("RATE_TYPE", "SKILL_TYPE RATE_TYPE");
            sql = sql.Replace("OTIMEIN", "STIMEIN OTIMEIN");
            sql = sql.Replace("OTIMEOUT", "STIMEOUT OTIMEOUT");
            sql = sql.Replace("NORMAL_AMT", "NM_AMT NORMAL_AMT");
            sql = sql.Replace("NORMAL_HRS", "NM_HRS NORMAL_HRS");
            sql = sql.Replace("DEDUCT_HRS", "BK_HRS DEDUCT_HRS");
            sql = sql.Replace("MEAL_ALW", "_AMT1 MEAL_ALW");
            sql = sql.Replace("SHIFT_ALW", "_AMT2 SHIFT_ALW");
            sql = sql.Replace("TPT_ALW", "_AMT3 TPT_ALW");
            sql = sql.Replace("MISC_ALW", "_AMT4 MISC_ALW");
            sql = sql.Replace("OTHER_ALW", "_AMT5 OTHER_ALW");
            sql = sql.Replace("LOCATION", "LOCATION_CODE LOCATION");
            // COST_CENTER is the old spelling; a COST_CENTRE_CODE already in the statement does
            // not contain it and is left alone.
            sql = sql.Replace("COST_CENTER", "COST_CENTRE_CODE COST_CENTER");
            sql = sql.Replace("DEPARTMENT", "DEPARTMENT_CODE DEPARTMENT");
            sql = sql.Replace("COMPANY", "COMPANY_CODE COMPANY");
            sql = sql.Replace("RATE_TITLE", "RATE_DTL_CODE RATE_TITLE");
            sql = sql.Replace("PCARD", "CARD_NO PCARD");

            return sql;
        }
    }
}
