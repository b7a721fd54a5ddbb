/*
 * Reads and writes rows of the OTCEILING table through a DbConnect, running every statement inside
 * the connection's current dbTrans. Each method writes its SQL with @ placeholders and swaps every
 * @ for the connection's ParamSyntax. It then builds a parameter dictionary whose keys carry the
 * same prefix, so the names line up. DbConnect reports failures through ErrMsg rather than by
 * throwing, so each call checks ErrMsg afterwards and turns any non-blank message into an
 * exception. The sql and param fields are shared by the methods and overwritten on each call.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class OTCeilingDAL
    {
        public const string tablename = "OTCEILING";
        /// <summary>
        /// Parameter set for the call in progress; each parameterised method rebuilds it, and
        /// Insert, Update, Delete and the count lookup clear it in their finally blocks.
        /// </summary>
        private Dictionary<string, object> param;
        /// <summary>
        /// Statement text of the latest call; Delete and the count lookup declare a local sql
        /// instead and leave this field untouched.
        /// </summary>
        string sql = "";

        public OTCeilingDAL()
        {
        }

        public IDataReader LoadOTCeiling(DbConnect dbconn)
        {
            // Loads every row, highest ID first, into an in-memory DataTable and returns a reader
            // over that table, so the caller reads the rows from memory.
            DataTable dt = new DataTable();

            sql = "SELECT * FROM OTCEILING ORDER BY ID DESC";

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt);
                // FillTable signals failure through ErrMsg rather than an exception, so a
                // non-blank message is raised here and the catch passes it on to the caller.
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
            }
            return (IDataReader)dt.CreateDataReader();
        }

        /// <summary>
        /// Works like LoadOTCeiling but keeps only rows whose ID equals obj.ID; no other field of
        /// obj is read.
        /// </summary>
        public IDataReader LoadOTCeilingByID(DbConnect dbconn, BO.OTCeiling obj)
        {
            DataTable dt = new DataTable();
            sql = "SELECT * FROM OTCEILING WHERE ID=@ID";
            // Every @ becomes the connection's parameter prefix, and the dictionary key below is
            // built with the same prefix so the two match; if ParamSyntax were ':', the text would
            // read ID=:ID and the key would be ':ID'.
            sql = sql.Replace("@", dbconn.ParamSyntax);


            param = new Dictionary<string, object>() {
                                                    {dbconn.ParamSyntax + "ID", obj.ID}
                                                    };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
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
            }
            return (IDataReader)dt.CreateDataReader();
        }

        public void Insert(BO.OTCeiling obj, DbConnect dbconn)
        {
            // OT_FORMULA joins both the column list and the value list only when IsFormulaUse is
            // exactly "1", and in the same slot in each (after _TO, before SALARY). That gives 9
            // columns and 9 values for "1" and 8 of each for any other value, including null, so
            // the two conditions must change together.
            sql = @" INSERT INTO OTCEILING
                 ([CODE]
                 ,[OT_CEILING_BASIC]
                 ,[OT_CEILING_MAX]
                 ,[OT_CEILING_MIN]
                 ,[FIXRATE]
                 ,[_FROM]
                 ,[_TO]"
                 + (obj.IsFormulaUse == "1" ? ",OT_FORMULA" : "")
                 + @"
                 ,[SALARY])
                 VALUES
                 (@CODE,
                 @OT_CEILING_BASIC,
                 @OT_CEILING_MAX,
                 @OT_CEILING_MIN,
                 @FIXRATE,
                 @_FROM,
                 @_TO,"
                 + (obj.IsFormulaUse == "1" ? "@OT_FORMULA," : "") + (@"
                 @SALARY)");
            sql = sql.Replace("@", dbconn.ParamSyntax);

            // The OT_FORMULA entry is supplied on every call, even when the statement above leaves
            // out its placeholder.
            param = new Dictionary<string, object>() { 
                                                {dbconn.ParamSyntax +"CODE",obj.CODE},
                                                {dbconn.ParamSyntax +"OT_CEILING_BASIC",obj.OT_CEILING_BASIC},
                                                 {dbconn.ParamSyntax +"OT_CEILING_MAX",obj.OT_CEILING_MAX},
                                                 {dbconn.ParamSyntax +"OT_CEILING_MIN",obj.OT_CEILING_MIN},
                                                 {dbconn.ParamSyntax +"FIXRATE",obj.FIXRATE},
                                                 {dbconn.ParamSyntax +"_FROM",obj._FROM},
                                                 {dbconn.ParamSyntax +"_TO",obj._TO},
                                                 {dbconn.ParamSyntax +"SALARY",obj.SALARY},
                                                 {dbconn.ParamSyntax +"OT_FORMULA",obj.OT_FORMULA}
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
                // Drops the parameter set whether the statement ran or failed.
                param = null;
            }

        }

        public void Update(BO.OTCeiling obj, DbConnect dbconn)
        {
            // When IsFormulaUse is not "1", OT_FORMULA is left out of the SET list, so the stored
            // formula keeps its current value; every other listed column is overwritten from obj
            // on the rows whose ID matches obj.ID.
            sql = @" UPDATE OTCEILING
                 SET [CODE] = @CODE,
                 [OT_CEILING_BASIC] = @OT_CEILING_BASIC,
                 [OT_CEILING_MAX] = @OT_CEILING_MAX,
                 [OT_CEILING_MIN] = @OT_CEILING_MIN,"
                 + (obj.IsFormulaUse == "1" ? "OT_FORMULA=@OT_FORMULA," : "")
                 + @"
                 [FIXRATE] = @FIXRATE,
                 [_FROM] = @_FROM,
                 [_TO] = @_TO,
                 [SALARY] = @SALARY
                 WHERE ID=@ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);


            // ID feeds the WHERE clause; as in Insert, OT_FORMULA is supplied whether or not the
            // SET list uses it.
            param = new Dictionary<string, object>() { 
                                                {dbconn.ParamSyntax +"CODE",obj.CODE},
                                                {dbconn.ParamSyntax +"OT_CEILING_BASIC",obj.OT_CEILING_BASIC},
                                                 {dbconn.ParamSyntax +"OT_CEILING_MAX",obj.OT_CEILING_MAX},
                                                 {dbconn.ParamSyntax +"OT_CEILING_MIN",obj.OT_CEILING_MIN},
                                                 {dbconn.ParamSyntax +"FIXRATE",obj.FIXRATE},
                                                 {dbconn.ParamSyntax +"_FROM",obj._FROM},
                                                 {dbconn.ParamSyntax +"_TO",obj._TO},
                                                 {dbconn.ParamSyntax +"SALARY",obj.SALARY},
                                                 {dbconn.ParamSyntax +"ID",obj.ID},
                                                 {dbconn.ParamSyntax +"OT_FORMULA",obj.OT_FORMULA}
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

        public void Delete(BO.OTCeiling obj, DbConnect dbconn)
        {
            // Removes the rows whose ID equals obj.ID; only obj.ID is read from the object.
            string sql = @"DELETE FROM OTCEILING
                WHERE
                [ID] = @ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() { 
                                                {dbconn.ParamSyntax +"ID",obj.ID}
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
        /// Returns how many rows have CODE equal to obj.CODE; count starts at 0 and ExecuteScalar
        /// fills it through ref, and COUNT(*) yields 0 when no row matches.
        /// </summary>
        public int LoadByCode(BO.OTCeiling obj, DbConnect dbconn)
        {
            int count = 0;
            string sql = "SELECT COUNT(*) FROM OTCEILING WHERE CODE = @CODE";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                                                    {dbconn.ParamSyntax + "CODE", obj.CODE}
                                                    };
            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref count, param);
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
            return count;
        }
        /// <summary>
        /// Overload that takes the code as a plain string and returns the matching rows as a
        /// DataTable instead of a count; a code with no rows gives an empty table.
        /// </summary>
        public DataTable LoadByCode(string Classification, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            sql = "SELECT * FROM OTCEILING WHERE CODE=@CODE";
            sql = sql.Replace("@", dbconn.ParamSyntax);


            param = new Dictionary<string, object>() {
                                                    {dbconn.ParamSyntax + "CODE", Classification}
                                                    };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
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
            }
            return dt;

        }

    }
}
