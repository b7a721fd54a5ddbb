/*
 * Reads and updates rows of the INACTIVE table through a DbConnect, passing the connection's
 * dbTrans to each call. The parameterised methods first replace every '@' in their SQL with the
 * connection's ParamSyntax prefix. They then key their values in the shared param field with that
 * same prefix and run the call. Every method turns a non-empty ErrMsg into an exception and clears
 * param in finally, so the field holds values only while one call runs, and overlapping calls on
 * one instance would overwrite each other's values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class InactiveDAL
    {
        /// <summary>
        /// Holds the parameter set for the call in progress; it is set just before the DbConnect
        /// call and reset to null in finally.
        /// </summary>
        private Dictionary<string, object> param;

        public const string tablename = "INACTIVE";

        public InactiveDAL() { }

        public DataTable Load(DbConnect dbconn)
        {
            DataTable temptb = new DataTable();
            string sql = @"Select
*
From INACTIVE";

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, temptb);
                // Failure is read from ErrMsg after the call, so a non-empty message is rethrown
                // as an exception; an empty or whitespace-only message counts as success.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                this.param = null;
            }
            return temptb;
        }

        public DataTable LoadbyID(int ID, DbConnect dbconn)
        {
            string sql = @"Select
*
From INACTIVE
Where
ID=@ID ";

            // Keeps placeholder and key in step: if ParamSyntax were ":", "ID=@ID" becomes
            // "ID=:ID" and the key below becomes ":ID".
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "ID", ID } };
            DataTable temptb = new DataTable();

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, temptb, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                this.param = null;
            }

            return temptb;
        }

        /// <summary>
        /// Writes only PAY_PERIOD for the row whose ID matches obj.ID; the number of rows changed
        /// is not checked, so an ID with no match passes without an exception from this code.
        /// </summary>
        public void Update(Inactive obj, DbConnect dbconn)
        {
            string sql = @"
 UPDATE INACTIVE
 SET  [PAY_PERIOD] = @PAY_PERIOD WHERE ID=@ID";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "PAY_PERIOD", obj.PAY_PERIOD },{ dbconn.ParamSyntax + "ID", obj.ID } };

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
                this.param = null;
            }
        }

        /// <summary>
        /// Returns a one-column table of PAY_PERIOD values for rows whose CODE matches; it is empty
        /// when no row matches and holds several rows if CODE repeats.
        /// </summary>
        public DataTable GetPayCycleByCode(string CODE, DbConnect dbconn)
        {
            string sql = @"Select
PAY_PERIOD
From INACTIVE
Where
CODE=@CODE ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "CODE", CODE }};
            DataTable temptb = new DataTable();

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref temptb, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                this.param = null;
            }

            return temptb;
        }
    }
}
