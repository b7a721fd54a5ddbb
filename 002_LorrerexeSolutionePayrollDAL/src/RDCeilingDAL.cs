/*
 * Manages rows of the RDCEILING table: list all, fetch by ID or by CODE, count rows with a CODE,
 * insert, update by ID and delete by ID. Parameterised statements are written with @ markers,
 * rewritten to the connection's ParamSyntax, paired with a dictionary keyed the same way, and run
 * on dbconn.dbTrans. A non-empty ErrMsg afterward becomes an exception. The two IDataReader reads
 * fill an in-memory DataTable and return a reader over it. The string lookup by CODE returns the
 * table itself, and the count returns an int.
 */
#region Using Directives
using System;
using Lorrerex.DbUtil;
using System.Data;
using System.Data.Common;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;
#endregion

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class RDCeilingDAL
    {
        /// <summary>
        /// Not used by the SQL below, which names RDCEILING in each literal.
        /// </summary>
        public const string tablename = "RDCEILING";

        /// <summary>
        /// Shared by every method on the instance. The writes and the count reset it to null
        /// afterward, while the reads leave the last values in place until the next call replaces
        /// them.
        /// </summary>
        Dictionary<string, object> param;

        /// <summary>
        /// Most methods overwrite this field, but Delete and the counting LoadByCode declare a
        /// local sql that hides it.
        /// </summary>
        string sql = "";

        public RDCeilingDAL() { }

        /// <summary>
        /// Get all RD ceilings
        /// </summary>
        /// <param name="dbconn"></param>
        /// <return></return>
        public IDataReader LoadRDCeiling(DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // Rows come back in descending ID order.
            sql = "SELECT * FROM RDCEILING ORDER BY ID DESC";


            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { }

            // CreateDataReader gives a DataTableReader over rows already in memory, so the caller
            // reads them after the database call has finished. An empty table gives a reader with
            // no rows.
            return dt.CreateDataReader();

        }

        /// <summary>
        /// Load Records by ID
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <return></return>
        public IDataReader LoadRDCeilingByID(DbConnect dbconn, RDCeiling obj)
        {
            // This read takes dbconn first and obj second, the reverse of the write methods'
            // order.
            DataTable dt = new DataTable();

            sql = "SELECT * FROM RDCEILING WHERE ID=@ID";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);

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
            finally { }

            return dt.CreateDataReader();

        }

        /// <summary>
        /// Insert RDCeiling
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        public void Insert(RDCeiling obj, DbConnect dbconn)
        {
            // Adds one ceiling row; ID is not in the column list. CODE is not checked for
            // duplicates here, so callers needing a unique CODE call the counting LoadByCode
            // first.
            sql = @" INSERT INTO RDCEILING
 ([CODE]
 ,[RD_CEILING_BASIC]
 ,[RD_CEILING_MAX]
 ,[RD_CEILING_MIN]
 ,[FIXRATE]
 ,[_FROM]
 ,[_TO]
 ,[SALARY])
 VALUES
 (@CODE,
 @RD_CEILING_BASIC,
 @RD_CEILING_MAX,
 @RD_CEILING_MIN,
 @FIXRATE,
 @_FROM,
 @_TO,
 @SALARY)";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CODE", obj.CODE);
            param.Add(dbconn.ParamSyntax + "RD_CEILING_BASIC", obj.RD_CEILING_BASIC);
            param.Add(dbconn.ParamSyntax + "RD_CEILING_MAX", obj.RD_CEILING_MAX);
            param.Add(dbconn.ParamSyntax + "RD_CEILING_MIN", obj.RD_CEILING_MIN);
            param.Add(dbconn.ParamSyntax + "FIXRATE", obj.FIXRATE);
            // Placeholders starting with an underscore follow the same rule: '@_FROM' becomes
            // ParamSyntax plus '_FROM', which is the key built here.
            param.Add(dbconn.ParamSyntax + "_FROM", obj._FROM);
            param.Add(dbconn.ParamSyntax + "_TO", obj._TO);
            param.Add(dbconn.ParamSyntax + "SALARY", obj.SALARY);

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
        /// Update RDCeiling
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        public void Update(RDCeiling obj, DbConnect dbconn)
        {
            // Overwrites every column, CODE included, of the row whose ID equals obj.ID. If no row
            // has that ID, nothing changes and no exception is raised.
            sql = @" UPDATE RDCEILING
 SET [CODE] = @CODE,
 [RD_CEILING_BASIC] = @RD_CEILING_BASIC,
 [RD_CEILING_MAX] = @RD_CEILING_MAX,
 [RD_CEILING_MIN] = @RD_CEILING_MIN,
 [FIXRATE] = @FIXRATE,
 [_FROM] = @_FROM,
 [_TO] = @_TO,
 [SALARY] = @SALARY
 WHERE ID=@ID";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CODE", obj.CODE);
            param.Add(dbconn.ParamSyntax + "RD_CEILING_BASIC", obj.RD_CEILING_BASIC);
            param.Add(dbconn.ParamSyntax + "RD_CEILING_MAX", obj.RD_CEILING_MAX);
            param.Add(dbconn.ParamSyntax + "RD_CEILING_MIN", obj.RD_CEILING_MIN);
            param.Add(dbconn.ParamSyntax + "FIXRATE", obj.FIXRATE);
            param.Add(dbconn.ParamSyntax + "_FROM", obj._FROM);
            param.Add(dbconn.ParamSyntax + "_TO", obj._TO);
            param.Add(dbconn.ParamSyntax + "SALARY", obj.SALARY);
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);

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
        /// Delete RDCeiling
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        public void Delete(RDCeiling obj, DbConnect dbconn)
        {
            // Uses a local sql instead of the shared field. The rest follows the same marker,
            // parameter and ErrMsg steps as Update.
            string sql = @"DELETE FROM RDCEILING
WHERE
[ID] = @ID";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "ID", obj.ID);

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
        /// Unique check
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public int LoadByCode(RDCeiling obj, DbConnect dbconn)
        {
            // Counts rows whose CODE equals obj.CODE, where 0 means the code is unused. When
            // checking before Update, the row being edited is counted too if its CODE is
            // unchanged, so a result of 1 can be that row itself.
            int count = 0;

            string sql = @"SELECT COUNT(*) FROM RDCEILING WHERE CODE = @CODE";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CODE", obj.CODE);

            try
            {
                // The scalar result is written into count through ref. count starts at 0, which is
                // returned if the call leaves it unchanged.
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref count, param);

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

            return count;
        }

        /// <summary>
        /// Overload taking the CODE value as a plain string. It returns the matching rows as a
        /// DataTable, empty when no row has that CODE, rather than a reader as the other reads do.
        /// </summary>
        public DataTable LoadByCode(string Classification, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            sql = "SELECT * FROM RDCEILING WHERE CODE=@CODE";

            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CODE", Classification);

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
            finally { }

            return dt;
        }

    }
}
