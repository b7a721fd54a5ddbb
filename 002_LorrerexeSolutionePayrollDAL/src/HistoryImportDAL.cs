/*
 * Keeps per-user salary import records in HIS_IMPORT: it deletes a user's rows, inserts one row,
 * and reads the rows back either raw or joined to employee and career data. Each method rewrites
 * the "@" markers in its SQL to the connection's parameter prefix and passes dbconn.dbTrans into
 * the call. Each method also throws an Exception when dbconn.ErrMsg is non-empty afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class HistoryImportDAL
    {
        /// <summary>
        /// Rebuilt at the start of every method and set to null in its finally block, so it carries
        /// nothing from one call to the next.
        /// </summary>
        private Dictionary<string, object> param;
        public const string tablename = "HIS_IMPORT";

        public HistoryImportDAL()
        {

        }

        public void DeleteByUserId(HistoryImport obj, DbConnect dbconn)
        {
            string sql = "DELETE FROM HIS_IMPORT WHERE  USERID=@USERID";
            // Every "@" in the SQL text becomes dbconn.ParamSyntax. If the prefix were ":",
            // "@USERID" would become ":USERID", matching the key built below.
            sql = sql.Replace("@", dbconn.ParamSyntax);

            // Deletes every HIS_IMPORT row for this USERID, and no row when none matches.
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "USERID", obj.USERID }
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

        public void Insert(HistoryImport obj, DbConnect dbconn)
        {
            // Adds one row. Every column value comes from the HistoryImport object, including the
            // USERID the other methods filter on.
            string sql = @"INSERT INTO
HIS_IMPORT
(
[EMP_NO],
[IMPORT_SALARY],
[CAPPED_SALARY],
[NEW_SALARY],
[CAREER_ID],
[IMPORT_DATE],
[USERID]
)
Values
(
@EMP_NO,
@IMPORT_SALARY,
@CAPPED_SALARY,
@NEW_SALARY,
@CAREER_ID,
@IMPORT_DATE,
@USERID
)";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO },
                { dbconn.ParamSyntax + "IMPORT_SALARY", obj.IMPORT_SALARY },
                { dbconn.ParamSyntax + "CAPPED_SALARY", obj.CAPPED_SALARY },
                { dbconn.ParamSyntax + "NEW_SALARY", obj.NEW_SALARY },
                { dbconn.ParamSyntax + "CAREER_ID", obj.CAREER_ID },
                { dbconn.ParamSyntax + "IMPORT_DATE", obj.IMPORT_DATE },
                { dbconn.ParamSyntax + "USERID", obj.USERID }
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
        /// Returns every HIS_IMPORT column for the user's rows, with no join.
        /// </summary>
        public DataTable GetByUserID(HistoryImport obj, DbConnect dbconn)
        {
            DataTable ret_dt = new DataTable();
            DataSet ret_ds = new DataSet();
            string sql = @"SELECT * FROM HIS_IMPORT WHERE USERID=@USERID";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax + "USERID", obj.USERID }
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref ret_dt, param);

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

            return ret_dt;
        }

        public DataTable GetImportHistoryByUserId(HistoryImport obj, DbConnect dbconn)
        {
            DataTable ret_dt = new DataTable();
            DataSet ret_ds = new DataSet();
            // HIS_IMPORT rows join to EMP_PROS through CAREER_ID = CAREERID, and EMP_PROS joins to
            // EMPLOYEE through EMP_NO. An import row with no matching career row is left out.
            // RTRIM strips trailing spaces from the employee number, name and salary scale.
            string sql = @"SELECT RTRIM(E.EMP_NO)EMP_NO,RTRIM(E.EMP_NAME)EMP_NAME,E.SEX,EP.CODE,RTRIM(EP.SALARY_SCALE)SALARY_SCALE,H.IMPORT_SALARY,H.CAPPED_SALARY,H.NEW_SALARY,EP.PAY_EFFECTIVE_DATE,EP.PROGRESSION_DATE,E.NATIONAL_CODE 
 FROM EMPLOYEE E, EMP_PROS EP,HIS_IMPORT H 
 WHERE E.EMP_NO=EP.EMP_NO AND H.CAREER_ID = EP.CAREERID 
 AND H.USERID = @USERID ";

            // The rewrite applies to the whole query text, so the only "@" here, in @USERID,
            // becomes the connection's prefix.
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax + "USERID", obj.USERID }
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref ret_dt, param);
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

            return ret_dt;
        }

    }
}
