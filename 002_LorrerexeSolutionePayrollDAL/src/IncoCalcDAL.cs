/*
 * Reads and writes INCO_CALC rows for an employee number, cycle and period. Each method builds one
 * SQL statement, swaps its "@" markers for the connection's parameter prefix, binds values taken
 * from an IncoCalc object and runs the statement on dbconn inside dbconn.dbTrans. TEXT_FILE passes
 * through BO.Query's EncryptStringMax on insert and DecryptStringMax in GetCalcText, according to
 * dbconn.IsEncrypt. A non-blank dbconn.ErrMsg after a call is raised as an exception, and the
 * shared param field is cleared once each call ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class IncoCalcDAL
    {
        /// <summary>
        /// Holds the name/value pairs bound to the statement in progress. Each method builds it
        /// fresh and sets it back to null in its finally block, so nothing carries over from one
        /// call to the next.
        /// </summary>
        private Dictionary<string, object> param = null;
        public const string tablename = "INCO_CALC";

        public void DeleteDataNotInCurrentPeriod(Lorrerex.eSolution.ePayroll.BO.IncoCalc obj, DbConnect dbconn)
        {

            // Clears rows from every period except obj.Period, across all employees and cycles. If
            // obj.Period is P, only rows with PERIOD = P survive.
            string sql = @"DELETE FROM INCO_CALC WHERE PERIOD <> @PERIOD";
            // Every "@" becomes dbconn.ParamSyntax, and the dictionary keys below use the same
            // prefix so the placeholders and the bound names match.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax +"PERIOD" , obj.Period } };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans,param );
                // Failures from DbConnect are read from ErrMsg rather than from a thrown
                // exception, so this check turns a reported error into one.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
        }

        public IncoCalcDAL()
        {
        }

        /// <summary>
        /// Removes the single employee/cycle/period slice that the insert methods write, keyed on
        /// all three columns.
        /// </summary>
        public void DeleteDataByEmpNoAndCycle(Lorrerex.eSolution.ePayroll.BO.IncoCalc obj, DbConnect dbconn)
        {
            string sql = @"DELETE FROM  INCO_CALC  WHERE EMP_NO=@EMP_NO AND CYCLE=@CYCLE AND PERIOD=@PERIOD";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_NO", obj.Emp_No }, { dbconn.ParamSyntax + "CYCLE", obj.Cycle }, { dbconn.ParamSyntax + "PERIOD", obj.Period } };
            try
            {
                dbconn.ExecuteNonQuery(sql,dbconn.dbTrans ,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
        }


        public void Insert(Lorrerex.eSolution.ePayroll.BO.IncoCalc obj, DbConnect dbconn)
        {
            // TEXT_FILE is written into the statement text as the expression returned by
            // EncryptStringMax, so whether it is stored encrypted depends on dbconn.IsEncrypt. The
            // other four columns are bound parameters.
            string sql = @"INSERT INTO
INCO_CALC
(
[TEXT_FILE],
[PERIOD],
[CYCLE],
[EMP_NO],
[USER_ID]
)
Values
(
"+BO.Query.EncryptStringMax(obj.TextFile,dbconn.IsEncrypt) + @",
@PERIOD,
@CYCLE,
@EMP_NO,
@USER_ID
)";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "PERIOD", obj.Period }, 
            { dbconn.ParamSyntax + "CYCLE", obj.Cycle }
            , { dbconn.ParamSyntax + "EMP_NO", obj.Emp_No }
              , { dbconn.ParamSyntax + "USER_ID", obj.UserID } };
            try
            {
                dbconn.ExecuteNonQuery(sql,dbconn.dbTrans,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Same as Insert, but it also writes IS_ADJUST from obj.IsAdjustTax.
        /// </summary>
        public void Insert2(Lorrerex.eSolution.ePayroll.BO.IncoCalc obj, DbConnect dbconn)
        {
            // The prefix rewrite below runs after the TEXT_FILE expression has been added to the
            // text, so any "@" inside that expression is rewritten too.
            string sql = @"INSERT INTO
INCO_CALC
(
[TEXT_FILE],
[PERIOD],
[CYCLE],
[EMP_NO],
[USER_ID],[IS_ADJUST]
)
Values
(
" + BO.Query.EncryptStringMax(obj.TextFile, dbconn.IsEncrypt) + @",
@PERIOD,
@CYCLE,
@EMP_NO,
@USER_ID,@IS_ADJUST
)";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "PERIOD",obj.Period }, 
            { dbconn.ParamSyntax + "CYCLE", obj.Cycle }
            , { dbconn.ParamSyntax + "EMP_NO", obj.Emp_No }
             , { dbconn.ParamSyntax + "USER_ID", obj.UserID }
             , { dbconn.ParamSyntax + "IS_ADJUST", obj.IsAdjustTax }};
            try
            {
                dbconn.ExecuteNonQuery(sql,dbconn.dbTrans,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Returns TEXT_FILE in readable form: DecryptStringMax wraps the column according to
        /// dbconn.IsEncrypt, and the alias keeps the result column named TEXT_FILE. The table comes
        /// back named dt_INCOCALC, and it is empty when no row matches.
        /// </summary>
        public DataTable GetCalcText(Lorrerex.eSolution.ePayroll.BO.IncoCalc obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            DataSet ds = new DataSet();
            string sql = @"SELECT " + BO.Query.DecryptStringMax("TEXT_FILE", dbconn.IsEncrypt) + @" TEXT_FILE FROM INCO_CALC WHERE EMP_NO=@EMP_NO AND PERIOD=@PERIOD AND CYCLE=@CYCLE";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_NO", obj.Emp_No }, { dbconn.ParamSyntax + "PERIOD", obj.Period }, { dbconn.ParamSyntax + "CYCLE", obj.Cycle } };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
            dt.TableName = "dt_INCOCALC";
            return dt;
        }

        /// <summary>
        /// Unlike GetCalcText, this returns every column as stored, so TEXT_FILE is not decrypted
        /// here.
        /// </summary>
        public DataTable Get(Lorrerex.eSolution.ePayroll.BO.IncoCalc obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            DataSet ds = new DataSet();
            string sql = @"SELECT * FROM INCO_CALC WHERE EMP_NO=@EMP_NO AND PERIOD=@PERIOD AND CYCLE=@CYCLE";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_NO", obj.Emp_No }, { dbconn.ParamSyntax + "PERIOD", obj.Period }, { dbconn.ParamSyntax + "CYCLE", obj.Cycle } };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans,ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }
    }
}
