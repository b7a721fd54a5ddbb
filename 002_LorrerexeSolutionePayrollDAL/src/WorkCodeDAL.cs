/*
 * Maintains YRCODE rows, each holding a YRCODE, CODE, DESCR and VALUE, through a caller-supplied
 * DbConnect. It lists all rows, counts or reads rows by YRCODE and CODE, reads all rows of one
 * YRCODE, and inserts, updates or deletes rows. Each method swaps @ placeholders for
 * dbconn.ParamSyntax and binds values from a WorkCode object. A non-blank dbconn.ErrMsg is raised
 * as an exception. Most calls overwrite the shared sql and param fields, so one instance should
 * run one call at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class WorkCodeDAL
    {
        public const string tablename = "YRCODE";

        /// <summary>
        /// Rebuilt by each parameterised method and set to null in its finally block.
        /// </summary>
        private Dictionary<string, object> param;
        /// <summary>
        /// Holds the text of the latest statement; Delete uses its own local instead.
        /// </summary>
        private string sql = "";

        public WorkCodeDAL()
        {
        }

        /// <summary>
        /// Get all records from table
        /// </summary>
        /// <param name="dbconn">Connection object</param>
        /// <returns>IDataReader</returns>
        public IDataReader LoadAllYRCODE(DbConnect dbconn)
        {
            // The table is filled completely before a reader is made over it, so the caller reads
            // from memory rather than from an open database cursor.
            DataTable tbl = new DataTable();
            // ROWID numbers rows in CODE order while the rows come back sorted by YRCODE, so ROWID
            // need not rise down the result: rows (YRCODE 1, CODE B) and (YRCODE 2, CODE A) come
            // back in that order with ROWIDs 2 and 1.
            sql = @"SELECT
*, ROW_NUMBER() OVER (ORDER BY CODE) AS ROWID 
 FROM YRCODE
 ORDER BY YRCODE";
            // This query has no placeholder, so the swap leaves it unchanged.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, tbl);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
            // The DataTableReader walks the filled table; with no rows it is simply empty.
            return tbl.CreateDataReader();
        }


        /// <summary>
        /// Returns how many rows share obj.YRCODE and obj.CODE; 0 means the pair is absent.
        /// </summary>
        public int LoadByCode(WorkCode obj, DbConnect dbconn)
        {
            // Starts at 0 and is passed by ref to ExecuteScalar, which leaves the count in it.
            int result = 0;
            sql = @"SELECT COUNT(*) FROM YRCODE WHERE YRCODE = @YRCODE AND CODE = @CODE";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + tablename, obj.YRCODE},
                {dbconn.ParamSyntax + "CODE", obj.CODE}
            };
            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref result, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
            return result;
        }

        /// <summary>
        /// Adds one row from obj's YRCODE, CODE, DESCR and VALUE; nothing here checks whether the
        /// YRCODE and CODE pair already exists, and LoadByCode gives that count.
        /// </summary>
        public void Insert(WorkCode obj, DbConnect dbconn)
        {
            sql = @" INSERT INTO YRCODE
 ([YRCODE]
 ,[CODE]
 ,[DESCR]
 ,[VALUE])
 VALUES
 (@YRCODE,
 @CODE,
 @DESCR,
 @VALUE)";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + tablename, obj.YRCODE},
                {dbconn.ParamSyntax + "CODE", obj.CODE},
                {dbconn.ParamSyntax + "DESCR", obj.DESCR},
                {dbconn.ParamSyntax + "VALUE", obj.VALUE}
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Rewrites all four data columns of the row whose ID equals obj.ID, so obj must carry
        /// every value, not only the changed ones; an unmatched ID updates nothing.
        /// </summary>
        public void Update(WorkCode obj, DbConnect dbconn)
        {
            sql = @" UPDATE YRCODE
 SET [YRCODE] =  @YRCODE, 
 [CODE] =  @CODE, 
 [DESCR] = @DESCR, 
 [VALUE] = @VALUE 
 WHERE ID = @ID ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "ID", obj.ID},
                {dbconn.ParamSyntax + tablename, obj.YRCODE},
                {dbconn.ParamSyntax + "CODE", obj.CODE},
                {dbconn.ParamSyntax + "DESCR", obj.DESCR},
                {dbconn.ParamSyntax + "VALUE", obj.VALUE}
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Removes rows whose ID equals obj.ID; only ID is read from obj, and an unknown ID deletes
        /// nothing.
        /// </summary>
        public void Delete(WorkCode obj, DbConnect dbconn)
        {
            string sql = @"DELETE FROM YRCODE
WHERE
[ID] = @ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "ID", obj.ID}
            };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Uses the same filter as LoadByCode but returns the full rows, so DESCR and VALUE can be
        /// read.
        /// </summary>
        public DataTable LoadValueByCode(WorkCode obj, DbConnect dbconn)
        {
            DataTable tbl = new DataTable();
            sql = @"SELECT * FROM YRCODE WHERE YRCODE = @YRCODE AND CODE = @CODE";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + tablename, obj.YRCODE},
                {dbconn.ParamSyntax + "CODE", obj.CODE}
            };
            try
            {
                // tbl is passed by ref, so the table returned is whichever one the variable refers
                // to after FillTable.
                dbconn.FillTable(sql, dbconn.dbTrans, ref tbl, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
            return tbl;
        }

        /// <summary>
        /// Returns every row for one YRCODE regardless of CODE; only obj.YRCODE is read, and an
        /// unknown year gives no rows.
        /// </summary>
        public DataTable LoadCodeByYear(WorkCode obj, DbConnect dbconn)
        {
            DataTable tbl = new DataTable();
            sql = @"SELECT * FROM YRCODE WHERE YRCODE = @YRCODE";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + tablename, obj.YRCODE}
            };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref tbl, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
            return tbl;
        }
    }
}
