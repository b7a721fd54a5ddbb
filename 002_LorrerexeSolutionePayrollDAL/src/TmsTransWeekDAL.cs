/*
 * Reads and updates rows of the TMS_TRANS_WEEK table through a caller-supplied DbConnect, running
 * each statement inside that connection's current transaction (dbTrans). SQL is written with '@'
 * placeholders and rewritten to the connection's ParamSyntax before execution, and parameter keys
 * are built with the same prefix so names match. Both load methods return rows in an inclusive
 * date window with a given status that either belong to the given period and cycle or have no
 * period yet. The update methods clear or set PAY_PERIOD and PAY_CYCLE. A non-empty ErrMsg after a
 * call is raised as an exception, and only the load methods roll back the transaction before
 * rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class TmsTransWeekDAL
    {
        #region Private Data Members

        /// <summary>
        /// Each method assigns a new dictionary here and sets it back to null in its finally block,
        /// so no parameters carry over between calls.
        /// </summary>
        private Dictionary<string, object> param;

        #endregion

        #region Constructor

        public TmsTransWeekDAL()
        {
        }

        #endregion

        #region Properties

        public const string tablename = "TMS_TRANS_WEEK";

        #endregion

        #region Public Method

        public DataTable LoadData(OverTimeTrx obj, DbConnect dbconn)
        {
            DataTable tbl = new DataTable();
            string strSql = " SELECT * FROM TMS_TRANS_WEEK WHERE [DATE] >=@CDATE AND [DATE]<=@CDATE2 AND STATUS=@STATUS \r\n";
            // Rows with a null PAY_PERIOD are returned whatever their PAY_CYCLE is. For example,
            // with PERIOD 3 and CYCLE 1, a row with period 3 and cycle 2 is excluded, but a row
            // with no period is included.
            strSql += " AND ((PAY_PERIOD=@PERIOD AND PAY_CYCLE=@CYCLE) OR (PAY_PERIOD IS NULL ))";
            // Every '@' in the text is replaced, so with a ParamSyntax of ":" the placeholder
            // "@CDATE" becomes ":CDATE", matching the dictionary keys built below.
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "STATUS", obj.STATUS},
                { dbconn.ParamSyntax + "PERIOD", obj.PERIOD},
                { dbconn.ParamSyntax + "CYCLE", obj.CYCLE}
            };

            // DateTime.MinValue marks an unset bound and is sent as DBNull; comparing [DATE] with
            // NULL is unknown, so that filter lets no row through.
            if (obj.FROMDATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "CDATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "CDATE", obj.FROMDATE);

            if (obj.TODATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "CDATE2", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "CDATE2", obj.TODATE);

            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, ref tbl, param);
                // FillTable reports failure through ErrMsg, so a non-empty message is turned into
                // an exception that reaches the catch block.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception exc)
            {
                // The caller's transaction is rolled back before the exception is rethrown, so the
                // caller must not commit it afterwards.
                dbconn.TransRollback();
                throw exc;
            }
            finally
            {
                param = null;
            }
            return tbl;
        }

        public DataTable LoadDataByQuery(OverTimeTrx obj, DbConnect dbconn)
        {
            DataTable tbl = new DataTable();

            string strSql = " SELECT * FROM TMS_TRANS_WEEK WHERE [DATE] >=@CDATE AND [DATE]<=@CDATE2 AND STATUS=@STATUS \r\n";
            // cQuery is appended straight after EMP_NO<>'' inside the EMPLOYEE subquery, so it has
            // to begin with its own conjunction such as " AND ...". Results are ordered by
            // employee number, then date.
            strSql += " AND ((PAY_PERIOD=@PERIOD AND PAY_CYCLE=@CYCLE) OR (PAY_PERIOD IS NULL )) AND EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>''" + obj.Query.cQuery + ") ORDER BY TMS_TRANS_WEEK.EMP_NO, [DATE]";
            // This replacement runs after cQuery is appended, so any '@' in that text is rewritten
            // as well.
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "STATUS", obj.STATUS},
                { dbconn.ParamSyntax + "PERIOD", obj.PERIOD},
                { dbconn.ParamSyntax + "CYCLE", obj.CYCLE}
            };

            if (obj.FROMDATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "CDATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "CDATE", obj.FROMDATE);

            if (obj.TODATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "CDATE2", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "CDATE2", obj.TODATE);

            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, ref tbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception exc)
            {
                dbconn.TransRollback();
                throw exc;
            }
            finally
            {
                param = null;
            }
            return tbl;
        }

        /// <summary>
        /// Clears period and cycle for rows in the inclusive date range with the given status whose
        /// PAY_PERIOD is null or empty. For those rows, this amounts to clearing PAY_CYCLE.
        /// </summary>
        public void UpdateByStatus(OverTimeTrx obj, DbConnect dbconn)
        {
            string strSql = "UPDATE TMS_TRANS_WEEK SET PAY_PERIOD=NULL, PAY_CYCLE=NULL\r\n";
            strSql += " WHERE [DATE] BETWEEN @CDATE AND @CDATE2 AND STATUS = @STATUS  AND ISNULL(PAY_PERIOD,'') = ''";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "STATUS", obj.STATUS } };

            if (obj.FROMDATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "CDATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "CDATE", obj.FROMDATE);

            if (obj.TODATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "CDATE2", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "CDATE2", obj.TODATE);

            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception exc)
            {
                // Unlike the load methods, no rollback happens here, so the caller decides what to
                // do with the open transaction.
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        public void UpdateByStatusByQuery(OverTimeTrx obj, DbConnect dbconn)
        {
            string strSql = "UPDATE TMS_TRANS_WEEK SET PAY_PERIOD=NULL, PAY_CYCLE=NULL\r\n";
            // When CostCenterCode is "1", the empty-period condition is dropped, so every matching
            // row in range loses its period and cycle. Otherwise only rows with no period are
            // touched.
            strSql += " WHERE [DATE]>= @CDATE AND [DATE] <= @CDATE2 AND STATUS = @STATUS  " + (obj.CASUAL.CostCenterCode == "1" ? "" : " AND ISNULL(PAY_PERIOD,'') = ''") + "";
            strSql += "\r\n AND EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO<>'' " + obj.Query.cQuery + ")";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "STATUS", obj.STATUS }, { dbconn.ParamSyntax + "PAYPERIOD", obj.PERIOD } };

            if (obj.FROMDATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "CDATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "CDATE", obj.FROMDATE);

            if (obj.TODATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "CDATE2", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "CDATE2", obj.TODATE);

            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Writes the period and cycle from the Casual object onto the single row with that ID. The
        /// affected-row count is not checked, so an ID that matches no row still completes without
        /// error.
        /// </summary>
        public void UpdatePayByID(Casual obj, DbConnect dbconn)
        {
            string strSql = "UPDATE TMS_TRANS_WEEK SET PAY_PERIOD=@PAYPERIOD, PAY_CYCLE=@PAYCYCLE\r\n";
            strSql += " WHERE ID=@ID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            { { dbconn.ParamSyntax + "PAYPERIOD", obj.PERIOD },
                { dbconn.ParamSyntax + "PAYCYCLE", obj.CYCLE },
                { dbconn.ParamSyntax + "ID", obj.ID } };

            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                param = null;
            }
        }

        #endregion
    }


}
