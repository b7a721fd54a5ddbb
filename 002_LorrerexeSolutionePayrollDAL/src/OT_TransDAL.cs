/*
 * Assigns overtime rows in OT_TRANS to a pay period and cycle, releases them again, and loads the
 * rows a pay run can take. Rows are chosen by CDATE range plus either the STATUS or the STATUS_HR
 * column, with a paired method for each. A DateTime.MinValue FROMDATE or TODATE is bound as NULL,
 * and because BETWEEN with a NULL bound is never true, such a call matches no rows. Every
 * statement runs with dbconn.dbTrans, and a non-blank ErrMsg afterwards is raised as an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class OT_TransDAL
    {
        public const string tablename = "OT_TRANS";
        /// <summary>
        /// Parameter set of the running call; each method rebuilds it and sets it to null in its
        /// finally block.
        /// </summary>
        Dictionary<string, object> param;

        public OT_TransDAL()
        {
        }

        /// <summary>
        /// Releases rows that fall in the date range, have the given STATUS, and are assigned to
        /// obj.PAYPERIOD in any cycle. It sets their PAYPERIOD and PAYCYCLE to NULL, so
        /// LoadDataForStatus picks them up again through its PAYPERIOD IS NULL branch.
        /// </summary>
        public void UpdateByStatus(OverTimeTrx obj, DbConnect dbconn)
        {
            string strSql;

            strSql = "UPDATE OT_TRANS SET PAYPERIOD=NULL, PAYCYCLE=NULL\r\n" +
                     " WHERE CDATE BETWEEN @CDATE AND @CDATE2 AND STATUS = @STATUS AND PAYPERIOD=@PAYPERIOD";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "STATUS", obj.STATUS },
                { dbconn.ParamSyntax + "PAYPERIOD", obj.PAYPERIOD }
            };

            // MinValue marks an unset date and is sent as NULL, so the BETWEEN then matches
            // nothing.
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
        /// Performs the same release as UpdateByStatus but filters on STATUS_HR and takes the
        /// period from obj.PERIOD rather than obj.PAYPERIOD.
        /// </summary>
        public void UpdateByStatusHR(OverTimeTrx obj, DbConnect dbconn)
        {
            string strSql;

            strSql = "UPDATE OT_TRANS SET PAYPERIOD=NULL, PAYCYCLE=NULL\r\n" +
                     " WHERE CDATE BETWEEN @CDATE AND @CDATE2 AND STATUS_HR = @STATUS AND PAYPERIOD=@PAYPERIOD";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "STATUS", obj.STATUS },
                { dbconn.ParamSyntax + "PAYPERIOD", obj.PERIOD }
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
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                // Unlike UpdateByStatus, a failure here calls dbconn.TransRollback before the
                // exception is rethrown.
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Stamps obj.PAYPERIOD and obj.PAYCYCLE on all of one employee's rows in the date range,
        /// whatever their status or current assignment.
        /// </summary>
        public void UpdatePayPeriodAndPayCycle(OverTimeTrx obj, DbConnect dbconn)
        {
            string strSql;

            strSql = "UPDATE OT_TRANS SET PAYPERIOD=@PAYPERIOD, PAYCYCLE=@PAYCYCLE\r\n" +
                     " WHERE EMP_NO=@EMP_NO AND CDATE BETWEEN @CDATE AND @CDATE2";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "PAYPERIOD", obj.PAYPERIOD },
                { dbconn.ParamSyntax + "PAYCYCLE", obj.PAYCYCLE },
                { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO }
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
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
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
        /// Assigns the period and cycle to the single row with the given ID, with no date or status
        /// check.
        /// </summary>
        public void UpdatePayByID(OverTimeTrx obj, DbConnect dbconn)
        {
            string strSql;

            strSql = "UPDATE OT_TRANS SET PAYPERIOD=@PAYPERIOD, PAYCYCLE=@PAYCYCLE\r\n" +
                      " WHERE ID=@ID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "PAYPERIOD", obj.PAYPERIOD },
                { dbconn.ParamSyntax + "PAYCYCLE", obj.PAYCYCLE },
                { dbconn.ParamSyntax + "ID", obj.ID }
            };

            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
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
        /// Loads rows in the date range with the given STATUS that are either assigned to both
        /// obj.PERIOD and obj.CYCLE or not assigned at all, ordered by employee and then date. A
        /// rerun of the same pay run therefore sees its own rows plus new ones, but not rows held
        /// by another period or cycle.
        /// </summary>
        public DataTable LoadDataForStatus(OverTimeTrx obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSql;


            strSql = " SELECT ID,EMP_NO,DEPT,STATUS,CDATE,EMP_NO,NORMAL_AMT,NORMAL_HRS,DEDUCT_HRS,PAYPERIOD,PAYCYCLE,MEAL_ALLW,SHIFT_ALW,\r\n" +
                     " TPT_ALW,MISC_ALW,OTHER_ALW,OT1_RATE \r\n" +
                     " FROM  OT_TRANS WHERE CDATE BETWEEN @CDATE AND @CDATE2 AND [STATUS]=@STATUS\r\n " +
                     " AND  ((PAYPERIOD=@PERIOD AND PAYCYCLE=@CYCLE) OR (PAYPERIOD IS NULL )) ORDER BY OT_TRANS.EMP_NO, CDATE";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            // An assigned row is returned only when both PAYPERIOD and PAYCYCLE match; a row whose
            // period matches but whose cycle differs is left out.
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "STATUS", obj.STATUS },
                { dbconn.ParamSyntax + "PERIOD", obj.PERIOD },
                { dbconn.ParamSyntax + "CYCLE", obj.CYCLE }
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
                dbconn.FillTable(strSql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                // A failed load calls dbconn.TransRollback before rethrowing, just as
                // UpdateByStatusHR does.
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
        /// Makes the same selection as LoadDataForStatus but filters on STATUS_HR and returns that
        /// column in place of STATUS.
        /// </summary>
        public DataTable LoadDataForStatusHR(OverTimeTrx obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSql;


            strSql = " SELECT ID,EMP_NO,DEPT,STATUS_HR,CDATE,EMP_NO,NORMAL_AMT,NORMAL_HRS,DEDUCT_HRS,PAYPERIOD,PAYCYCLE,MEAL_ALLW,SHIFT_ALW,\r\n" +
                     " TPT_ALW,MISC_ALW,OTHER_ALW,OT1_RATE \r\n" +
                     " FROM  OT_TRANS WHERE CDATE BETWEEN @CDATE AND @CDATE2 AND STATUS_HR=@STATUS\r\n " +
                     " AND  ((PAYPERIOD=@PERIOD AND PAYCYCLE=@CYCLE) OR (PAYPERIOD IS NULL )) ORDER BY OT_TRANS.EMP_NO, CDATE";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "STATUS", obj.STATUS },
                { dbconn.ParamSyntax + "PERIOD", obj.PERIOD },
                { dbconn.ParamSyntax + "CYCLE", obj.CYCLE }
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
                dbconn.FillTable(strSql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
    }
}
