/*
 * Data access for the LEV_BEF_SCHEME table, whose rows hold either leave scheme changes
 * (LEAVE_SCHEME, LV_EFF_DATE, OLD_LV_SCHEME, ACTION_CODE) or benefit scheme changes
 * (BENEFIT_SCHEME, BF_EFF_DATE, OLD_BF_SCHEME), told apart by TYPE, which the latest-row updates
 * test as 'L' and 'B'. Each method writes SQL with '@' placeholders, swaps them for the
 * connection's parameter prefix, fills the shared param dictionary with keys built from that same
 * prefix, and runs the statement through DbConnect with dbconn.dbTrans. After each call a
 * non-empty ErrMsg becomes an exception, and param is cleared in finally. A default DateTime is
 * written as database NULL, and both inserts return the new identity value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class LeaveBenefitSchemeDAL
    {
        /// <summary>
        /// Parameters of the statement in progress; each method builds a new dictionary here and
        /// sets the field back to null in finally, so it holds nothing between calls.
        /// </summary>
        private Dictionary<string, object> param;
        /// <summary>
        /// The SQL strings below spell out LEV_BEF_SCHEME themselves and do not read this constant.
        /// </summary>
        public const string tablename = "LEV_BEF_SCHEME";

        /// <summary>
        /// Returns every leave and benefit row of obj.Employee.No, plus the employee's STATE and
        /// SHIFT_WORKER (and PR_LEVEL for Singapore), sorted by both effective dates descending.
        /// </summary>
        public DataTable LoadLeaveAndBenefitByEmpNo(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            // The CASE expressions have no ELSE, so a stored date equal to the one they test comes
            // back as NULL. STATE and SHIFT_WORKER come from the EMPLOYMT row with the highest ID
            // for the employee. The PR_LEVEL column, with its leading comma, is spliced in only
            // when Country equals "SINGAPORE" exactly, so other employees get a table without that
            // column. Because ID is among the grouped columns, grouping never merges rows with
            // different IDs.
            string sql = @"SELECT LBS.ID, 
                                  LBS.EMP_NO, 
                                  [TYPE],LEAVE_SCHEME,BENEFIT_SCHEME,ACTION_CODE,
                                  CASE 
                                      WHEN LV_EFF_DATE <> '1900-01-01' THEN LV_EFF_DATE 
                                  END AS LV_EFF_DATE, 
                                  CASE 
                                      WHEN BF_EFF_DATE <> '1900-01-01' THEN BF_EFF_DATE 
                                  END AS BF_EFF_DATE, 
                                  OLD_LV_SCHEME, 
                                  OLD_BF_SCHEME, 
                                  (SELECT TOP 1 [STATE] FROM EMPLOYMT WHERE EMP_NO = LBS.EMP_NO ORDER BY ID DESC) [STATE], 
                                  (SELECT TOP 1 [SHIFT_WORKER] FROM EMPLOYMT WHERE EMP_NO = LBS.EMP_NO ORDER BY ID DESC)SHIFT_WORKER " +
                        (obj.Employee.Country == "SINGAPORE" ? @", 
                                  (SELECT TOP 1 PR_LEVEL FROM EMPMISC WHERE EMP_NO = LBS.EMP_NO ORDER BY ID DESC)PR_LEVEL " : "") +
                        @" FROM LEV_BEF_SCHEME LBS 
                          WHERE LBS.EMP_NO= @EMP_NO 
                          GROUP BY LBS.EMP_NO, 
                                   LBS.ID, 
                                   LBS.EMP_NO, 
                                   [TYPE],LEAVE_SCHEME,BENEFIT_SCHEME,ACTION_CODE,
                                   LV_EFF_DATE, 
                                   BF_EFF_DATE , 
                                   OLD_LV_SCHEME, 
                                   OLD_BF_SCHEME 
                          ORDER BY LV_EFF_DATE DESC,BF_EFF_DATE DESC";
            // Every '@' in the text is replaced, and the dictionary keys are built with the same
            // ParamSyntax, so key and placeholder names match after the rewrite.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                {
                     { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No},
                };

            DataTable table = new DataTable();

            try
            {
                // Failure is read from ErrMsg after the call as well as from exceptions; a
                // non-empty message is raised as an exception, and the catch passes it on to the
                // caller.
                dbconn.FillTable(sql, dbconn.dbTrans, table, param);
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

            return table;
        }
        /// <summary>
        /// The query has no TOP: it returns all of EmpNo's rows, latest LV_EFF_DATE first and the
        /// higher ID first on equal dates, so callers read row 0 for the latest one. Rows with a
        /// NULL LV_EFF_DATE sort after dated ones in SQL Server's descending order.
        /// </summary>
        public DataTable LoadTopOneLeaveBenefit(string EmpNo, DbConnect dbconn)
        {
            string sql = @"SELECT * FROM LEV_BEF_SCHEME WHERE EMP_NO = @EMP_NO ORDER BY LV_EFF_DATE DESC,ID DESC";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                {
                     { dbconn.ParamSyntax + "EMP_NO", EmpNo},
                };

            DataTable table = new DataTable();

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, table, param);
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

            return table;
        }

        /// <summary>
        /// Counts the employee's rows whose TYPE and LV_EFF_DATE both equal obj's; the count is
        /// read into i by ExecuteScalar, and 0 means no such row.
        /// </summary>
        public int GetCountByNoAndEffDate(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            int i = 0;
            string sql = @"SELECT COUNT(*) FROM LEV_BEF_SCHEME WHERE EMP_NO =@EMP_NO AND LV_EFF_DATE=@LV_EFF_DATE AND TYPE=@TYPE ";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            // A default DateTime (DateTime.MinValue) is sent as DBNull, the same mapping the
            // inserts and updates use.
            param = new Dictionary<string, object>()
                {
                     { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No},
                     { dbconn.ParamSyntax + "LV_EFF_DATE", obj.LV_EFF_DATE == new DateTime() ? (object)DBNull.Value : obj.LV_EFF_DATE},
                     { dbconn.ParamSyntax + "TYPE", obj.TYPE},
                };

            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref i, param);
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

            return i;
        }

        /// <summary>
        /// Inserts a leave row with only EMP_NO, TYPE, IS_DELETE '0' and the leave-side columns;
        /// the benefit columns are not in the list. The trailing SELECT CAST(scope_identity() AS
        /// int) makes ExecuteScalar return the new row's ID.
        /// </summary>
        public int InsertLeaveScheme(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            int i = 0;
            string sql = @"INSERT INTO LEV_BEF_SCHEME
 ([EMP_NO],
 [LEAVE_SCHEME],
 [ACTION_CODE],
 [LV_EFF_DATE],
 [OLD_LV_SCHEME],
 [TYPE],
 [IS_DELETE])
 VALUES 
 (@EMP_NO,
 @LEAVE_SCHEME,
 @ACTION_CODE,
 @LV_EFF_DATE,
 @OLD_LV_SCHEME,
 @TYPE,
 @IS_DELETE);SELECT CAST(scope_identity() AS int)";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                {
                     { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No},
                     { dbconn.ParamSyntax + "LEAVE_SCHEME", obj.LEAVE_SCHEME},
                     { dbconn.ParamSyntax + "ACTION_CODE", obj.ActionCode},
                     { dbconn.ParamSyntax + "OLD_LV_SCHEME", obj.OLD_LV_SCHEME},
                     { dbconn.ParamSyntax + "TYPE", obj.TYPE},
                     { dbconn.ParamSyntax + "IS_DELETE", "0"},
                };

            // LV_EFF_DATE is added after the initializer because its value depends on whether obj
            // carries DateTime.MinValue, which is stored as NULL.
            if (obj.LV_EFF_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "LV_EFF_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LV_EFF_DATE", obj.LV_EFF_DATE);
            }

            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref i, param);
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

            return i;
        }

        /// <summary>
        /// Overwrites the leave columns of the row with obj.ID; EMP_NO and TYPE stay as stored, and
        /// the affected-row count is not returned, so a missing ID is not reported here.
        /// </summary>
        public void UpdateLeaveScheme(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            string sql = @"UPDATE LEV_BEF_SCHEME
 SET          [LEAVE_SCHEME] = @LEAVE_SCHEME,
              [ACTION_CODE] = @ACTION_CODE,
              [LV_EFF_DATE] = @LV_EFF_DATE,
              [OLD_LV_SCHEME] = @OLD_LV_SCHEME
 WHERE		 [ID] = @ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                {
                     { dbconn.ParamSyntax + "LEAVE_SCHEME", obj.LEAVE_SCHEME},
                     { dbconn.ParamSyntax + "ACTION_CODE", obj.ActionCode},
                     { dbconn.ParamSyntax + "OLD_LV_SCHEME", obj.OLD_LV_SCHEME},
                     { dbconn.ParamSyntax + "ID", obj.ID},
                };

            if (obj.LV_EFF_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "LV_EFF_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "LV_EFF_DATE", obj.LV_EFF_DATE);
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
        /// Puts NewScheme on the employee's latest 'L' row that currently holds CurrentScheme and
        /// records CurrentScheme in OLD_LV_SCHEME. Latest means highest LV_EFF_DATE, then highest
        /// ID: with matching rows ID 5 and ID 9 on the same date, only ID 9 changes, and 9 is
        /// returned through OUTPUT INSERTED.ID. If no row matches, nothing is output; i was set to
        /// 0 before the call.
        /// </summary>
        public int UpdateLeaveSchemeLs(string CurrentScheme, string NewScheme, string EmpNo, DbConnect dbconn)
        {
            int i = 0;
            // The subquery picks the target ID before the update and filters on LEAVE_SCHEME =
            // CurrentScheme, so rows already on another scheme are never candidates.
            string sql = @"UPDATE  LEV_BEF_SCHEME
 SET LEAVE_SCHEME = @NEW_LEAVE_SCHEME, OLD_LV_SCHEME = @CURRENT_LEAVE_SCHEME 
 OUTPUT INSERTED.ID
 WHERE ID IN(SELECT TOP(1) ID 
              FROM LEV_BEF_SCHEME 
              WHERE EMP_NO = @EMP_NO AND LEAVE_SCHEME = @CURRENT_LEAVE_SCHEME AND [TYPE] = 'L' 
              ORDER BY LV_EFF_DATE DESC, ID DESC) ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                {    
                     { dbconn.ParamSyntax + "NEW_LEAVE_SCHEME", NewScheme},
                     { dbconn.ParamSyntax + "CURRENT_LEAVE_SCHEME", CurrentScheme},
                     { dbconn.ParamSyntax + "EMP_NO", EmpNo},
                };

            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref i, param);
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

            return i;
        }

        /// <summary>
        /// Benefit counterpart of UpdateLeaveSchemeLs: the OLD_BF_SCHEME parameter carries
        /// CurrentScheme, which both finds the latest 'B' row (by BF_EFF_DATE, then ID) holding
        /// that scheme and becomes the stored OLD_BF_SCHEME. The updated row's ID is returned
        /// through OUTPUT INSERTED.ID.
        /// </summary>
        public int UpdateLatestBenefitScheme(string CurrentScheme, string NewScheme, string EmpNo, DbConnect dbconn)
        {
            int i = 0;

            string sql = @"UPDATE  LEV_BEF_SCHEME
 SET BENEFIT_SCHEME = @NEW_BENEFIT_SCHEME, OLD_BF_SCHEME = @OLD_BF_SCHEME 
 OUTPUT INSERTED.ID
 WHERE ID IN(SELECT TOP(1) ID 
              FROM LEV_BEF_SCHEME 
              WHERE EMP_NO = @EMP_NO AND BENEFIT_SCHEME = @OLD_BF_SCHEME AND [TYPE] = 'B' 
              ORDER BY BF_EFF_DATE DESC, ID DESC) ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                {    
                     { dbconn.ParamSyntax + "NEW_BENEFIT_SCHEME", NewScheme},
                     { dbconn.ParamSyntax + "OLD_BF_SCHEME", CurrentScheme},
                     { dbconn.ParamSyntax + "EMP_NO", EmpNo},
                };

            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref i, param);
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

            return i;
        }
       
        /// <summary>
        /// Inserts a benefit row with only the BF_* columns, EMP_NO, TYPE and IS_DELETE '0';
        /// ACTION_CODE and LV_EFF_DATE are left out. The appended SELECT returns the new identity,
        /// as in InsertLeaveScheme.
        /// </summary>
        public int InsertBenefitScheme(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            int i = 0;
            string sql = @"INSERT INTO LEV_BEF_SCHEME
 ([EMP_NO],
  [BENEFIT_SCHEME],
  [BF_EFF_DATE],
  [OLD_BF_SCHEME],
  [TYPE],
  [IS_DELETE])
  VALUES (@EMP_NO,
  @BENEFIT_SCHEME,
  @BF_EFF_DATE,
  @OLD_BF_SCHEME,
  @TYPE,
  @IS_DELETE) SELECT CAST(scope_identity() AS int)";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                {
                     { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No},
                     { dbconn.ParamSyntax + "BENEFIT_SCHEME", obj.BENEFIT_SCHEME},
                     { dbconn.ParamSyntax + "OLD_BF_SCHEME", obj.OLD_BF_SCHEME},
                     { dbconn.ParamSyntax + "TYPE", obj.TYPE},
                     { dbconn.ParamSyntax + "IS_DELETE", "0"},
                };

            // A default BF_EFF_DATE is stored as NULL.
            if (obj.BF_EFF_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "BF_EFF_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "BF_EFF_DATE", obj.BF_EFF_DATE);
            }

            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref i, param);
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

            return i;
        }

        /// <summary>
        /// Overwrites BENEFIT_SCHEME, BF_EFF_DATE and OLD_BF_SCHEME on the row with obj.ID; the
        /// leave columns and ACTION_CODE are left as they are.
        /// </summary>
        public void UpdateBenefitScheme(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            string sql = @"UPDATE LEV_BEF_SCHEME
 SET          [BENEFIT_SCHEME] = @BENEFIT_SCHEME,
              [BF_EFF_DATE] = @BF_EFF_DATE,
              [OLD_BF_SCHEME] = @OLD_BF_SCHEME
 WHERE		 [ID] = @ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                {
                     { dbconn.ParamSyntax + "BENEFIT_SCHEME", obj.BENEFIT_SCHEME},
                     { dbconn.ParamSyntax + "OLD_BF_SCHEME", obj.OLD_BF_SCHEME},
                     { dbconn.ParamSyntax + "ID", obj.ID},
                };

            if (obj.BF_EFF_DATE == new DateTime())
            {
                param.Add(dbconn.ParamSyntax + "BF_EFF_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "BF_EFF_DATE", obj.BF_EFF_DATE);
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
        /// Removes the row itself; IS_DELETE, which the inserts set to '0', is not used to mark it.
        /// </summary>
        public void DeleteByID(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            string sql = @"DELETE
FROM LEV_BEF_SCHEME
WHERE
[ID] = @ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                {
                     { dbconn.ParamSyntax + "ID", obj.ID},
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
        /// Removes every row of obj.Employee.No in one statement, leave and benefit rows alike.
        /// </summary>
        public void DeleteByEmpNo(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            string sql = @"DELETE
FROM LEV_BEF_SCHEME
WHERE
[EMP_NO] = @EMP_NO";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                {
                     { dbconn.ParamSyntax + "EMP_NO", obj.Employee.No},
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
    }
}
