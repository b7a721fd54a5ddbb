/*
 * Reads and writes the IRASAPI submission tables. Header rows live in IRASAPI, per-employee rows
 * in IRASAPI_DTL and API_SUMMARY_DTL (both keyed by the header's RECORDID), setup rows in
 * IRASAPI_SETUP and run records in IRASAPI_LOG, with lookups into EMPLOYEE, COMPANIES and
 * IR8APARA. The methods share one pattern: build SQL with @ placeholders, rewrite each @ into
 * dbconn.ParamSyntax, fill the shared param dictionary with keys carrying the same prefix, run it
 * on dbconn.dbTrans, and raise a non-blank dbconn.ErrMsg as an exception. SUB_STATUS 'Y' marks a
 * submitted header, and UpdateHeader and DeleteAllIfNotSubmitted leave such rows alone.
 * InsertHeader and InsertApiLog return new identity values, so detail, summary and UpdateLogID
 * calls that need those keys come after them.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlClient;
using System.Data;
using System.Linq;


namespace Lorrerex.eSolution.ePayroll.DAL
{    
    /// <summary>
    /// Holds no connection of its own: each method takes the DbConnect to use and runs on that
    /// object's dbTrans, so calls made with one DbConnect share whatever transaction it carries.
    /// </summary>
    public class IrasApiDAL
    {
        /// <summary>
        /// Parameter set for the statement being built. Each method assigns a new dictionary before
        /// running its SQL, the write methods set it back to null in finally, and the read methods
        /// leave the last set in place. GetAipParameter passes the field on as it stands, since its
        /// SQL has no placeholders.
        /// </summary>
        private Dictionary<string, object> param;

        #region Fields

        /// <summary>
        /// Public names of the tables this class uses; the SQL below spells the names out
        /// literally, and only tablename_apisummary is read here, as the prefix
        /// SetColumnsEncryptionSql puts before each column.
        /// </summary>
        public const string tablename_header = "IRASAPI";
        public const string tablename_detail = "IRASAPI_DTL";
        public const string tablename_setup = "IRASAPI_SETUP";
        public const string tablename_apisummary = "API_SUMMARY_DTL";

        public const string tablename_irasApiLog = "IRASAPI_LOG";
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public IrasApiDAL()
        {

        }

        #region InsertHeader(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This m ethod is used insert header
        /// </summary>
        /// <param name="obj">Lorrerex.eSolution.ePayroll.BO.IrasApi</param>   
        /// <param name="dbConn">The Lorrerex.DbUtil.DbConnect</param>
        /// <returns>A int</returns>
        public int InsertHeader(IrasApi obj, DbConnect dbconn)
        {
            // Stays 0 unless ExecuteScalar writes a value back through the ref argument; that
            // value is what the method returns.
            int irasApiId = 0;
            // Two statements in one batch: the INSERT, then SELECT CAST(scope_identity() AS int),
            // which yields as an int the identity created by this INSERT in the current scope, so
            // the scalar handed back is the new header's key.
            string sql = @"INSERT INTO IRASAPI
 ([COMPANY_CODE] 
 ,[YEAR] 
 ,[BATCH] 
 ,[DOCUMENT_IND] 
 ,[DOCUMENTID] 
 ,[DOCUMENTDATA] 
 ,[SUB_STATUS] 
 ,[IRAS_STATUSCODE] 
 ,[IRAS_MESSAGE] 
 ,[USERID] 
 ,[SUB_DATE] 
 ,[TOTAL] 
) 
  VALUES 
 (@COMPANY_CODE, @YEAR, @BATCH, @DOCUMENT_IND,@DOCUMENTID,@DOCUMENTDATA, @SUB_STATUS,@IRAS_STATUSCODE,@IRAS_MESSAGE,@USERID,@SUB_DATE,@TOTAL); 
 SELECT CAST(scope_identity() AS int);";

            // Rewrites every @ in the text, not just the placeholders, into the connection's
            // parameter prefix; with a prefix of ':' the text @YEAR would become :YEAR. Any
            // literal @ added to this SQL later would be rewritten too.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // Keys are built with the same prefix so they line up with the rewritten placeholders;
            // each placeholder in the SQL needs an entry here with the same name.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "COMPANY_CODE", obj.COMPANY_CODE },
                { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                { dbconn.ParamSyntax + "BATCH", obj.BATCH },
                { dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND },
                { dbconn.ParamSyntax + "DOCUMENTID", obj.DOCUMENTID },
                { dbconn.ParamSyntax + "DOCUMENTDATA", obj.DOCUMENTDATA },
                { dbconn.ParamSyntax + "SUB_STATUS", obj.SUB_STATUS },
                { dbconn.ParamSyntax + "IRAS_STATUSCODE", obj.IRAS_STATUSCODE },
                { dbconn.ParamSyntax + "IRAS_MESSAGE", obj.IRAS_MESSAGE },
                { dbconn.ParamSyntax + "USERID", obj.USERID },
                { dbconn.ParamSyntax + "SUB_DATE", obj.SUB_DATE },
                { dbconn.ParamSyntax + "TOTAL", obj.TOTAL }
            };

            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref irasApiId, param);
                // A non-blank ErrMsg after the call is the failure signal; it is raised as an
                // Exception carrying the trimmed text, so the caller sees database errors as
                // exceptions. The same check follows every database call in this class.
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Cleared whether the insert succeeded or threw, so no values from this call stay
                // on the instance.
                param = null;
            }
            // Identity value of the new IRASAPI row, or 0 if nothing was written back.
            return irasApiId;
        }
        #endregion

        #region UpdateHeader(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This m ethod is used update header
        /// </summary>
        /// <param name="obj">Lorrerex.eSolution.ePayroll.BO.IrasApi</param>
        /// <param name="dbConn">The Lorrerex.DbUtil.DbConnect</param>     
        public void UpdateHeader(IrasApi obj, DbConnect dbconn)
        {
            // Changes only headers not yet submitted (SUB_STATUS <> 'Y') that match user, year,
            // company, batch and DOCUMENT_IND, so a submitted header keeps its status code and
            // message. The match is not by RECORDID, so every draft header sharing those five
            // values is updated at once; a header whose SUB_STATUS is NULL is also left alone,
            // since NULL <> 'Y' is not true in SQL.
            string sql = @"
 UPDATE IRASAPI
 SET  [IRAS_STATUSCODE]=@IRAS_STATUSCODE,
      [IRAS_MESSAGE]=@IRAS_MESSAGE,
      [SUB_STATUS]= @SUB_STATUS
 WHERE  [USERID] = @USERID AND YEAR=@YEAR AND COMPANY_CODE=@COMPANY_CODE AND SUB_STATUS <> 'Y' AND BATCH=@BATCH AND DOCUMENT_IND=@DOCUMENT_IND";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "COMPANY_CODE", obj.COMPANY_CODE },
                { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                { dbconn.ParamSyntax + "SUB_STATUS", obj.SUB_STATUS },
                { dbconn.ParamSyntax + "IRAS_STATUSCODE", obj.IRAS_STATUSCODE },
                { dbconn.ParamSyntax + "IRAS_MESSAGE", obj.IRAS_MESSAGE },
                { dbconn.ParamSyntax + "USERID", obj.USERID },
                { dbconn.ParamSyntax + "BATCH", obj.BATCH },
                { dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND }
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        #endregion

        #region DeleteHeader(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This m ethod is used delete header
        /// </summary>
        /// <param name="obj">Lorrerex.eSolution.ePayroll.BO.IrasApi</param>
        /// <param name="dbConn">The Lorrerex.DbUtil.DbConnect</param>        
        public void DeleteHeader(IrasApi obj, DbConnect dbconn)
        {
            // Deletes by DOCUMENTID, batch, user, year and company with no SUB_STATUS condition,
            // so submitted headers matching these values are removed as well. Only IRASAPI is
            // touched here; IRASAPI_DTL and API_SUMMARY_DTL rows with the same RECORDID are not
            // deleted by this method, unlike DeleteAllIfNotSubmitted.
            string sql = @"DELETE FROM IRASAPI WHERE [USERID] = @USERID AND BATCH=@BATCH AND DOCUMENTID=@DOCUMENTID AND YEAR=@YEAR AND COMPANY_CODE=@COMPANY_CODE";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "COMPANY_CODE", obj.COMPANY_CODE },
                { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                { dbconn.ParamSyntax + "BATCH", obj.BATCH },
                { dbconn.ParamSyntax + "DOCUMENTID", obj.DOCUMENTID },
                { dbconn.ParamSyntax + "USERID", obj.USERID }
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        #endregion

        #region DeleteAllIfNotSubmitted(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This m ethod is used delete all the data other that are neither submitted 
        /// </summary>
        /// <param name="obj">Lorrerex.eSolution.ePayroll.BO.IrasApi</param>
        /// <param name="dbConn">The Lorrerex.DbUtil.DbConnect</param>    
        public void DeleteAllIfNotSubmitted(IrasApi obj, DbConnect dbconn)
        {
            // The first step collects the RECORDIDs of the draft headers about to be removed. They
            // must be read before the header DELETE, because afterwards nothing ties the child
            // rows in IRASAPI_DTL and API_SUMMARY_DTL to this user, year and company.
            string sql = @"SELECT RECORDID FROM IRASAPI WHERE [USERID] = @USERID AND YEAR=@YEAR AND COMPANY_CODE=@COMPANY_CODE AND SUB_STATUS <> 'Y' AND DOCUMENT_IND=@DOCUMENT_IND";

            // IR21 narrows both the select and the delete to one BATCH; other documents clear
            // drafts across every batch. This filter has to stay identical to the DELETE below, or
            // the child rows removed would not match the headers removed.
            if (obj.DOCUMENTID == "IR21")
                sql = "SELECT RECORDID FROM IRASAPI WHERE [USERID] = @USERID AND YEAR=@YEAR AND COMPANY_CODE=@COMPANY_CODE AND SUB_STATUS <> 'Y' AND DOCUMENT_IND=@DOCUMENT_IND AND BATCH=@BATCH";

            DataTable dt = new DataTable();

            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);
                // BATCH is supplied even when the SQL has no @BATCH placeholder, so one dictionary
                // serves the select, the header delete and both child deletes.
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "COMPANY_CODE", obj.COMPANY_CODE },
                    { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                    { dbconn.ParamSyntax + "USERID", obj.USERID },
                    { dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND },
                    { dbconn.ParamSyntax + "BATCH", obj.BATCH } 
                };

                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

                // Removes every header for this user, year, company and DOCUMENT_IND that is not
                // yet submitted ('Y'), limited to the given BATCH for IR21. Submitted headers
                // always stay in place.
                sql = "DELETE FROM IRASAPI WHERE [USERID] = @USERID AND YEAR=@YEAR AND COMPANY_CODE=@COMPANY_CODE AND SUB_STATUS <> 'Y'  AND DOCUMENT_IND=@DOCUMENT_IND";
                if (obj.DOCUMENTID == "IR21")
                    sql += " AND BATCH=@BATCH";

                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

                // Joins the collected keys into IN list text, e.g. RECORDID rows 12 and 15 give
                // "12,15". Field<Int32> expects RECORDID to come back as a 32-bit integer and
                // throws InvalidCastException for another type, so only digits and a sign reach
                // the SQL text.
                string recordIds = string.Join(",",
                    dt.AsEnumerable()
                    .Select(x => x.Field<Int32>("RECORDID").ToString().Trim())
                    .ToArray());

                // With no draft headers the list is empty and both child deletes are skipped,
                // since IN () is not valid SQL.
                if (recordIds != string.Empty)
                {
                    // Removes the per-employee rows of the deleted headers; the key list is
                    // written into the text because the number of keys varies from call to call.
                    sql = "DELETE FROM IRASAPI_DTL WHERE RECORDID IN (" + recordIds + ")";

                    dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                    if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                    {
                        throw new System.Exception(dbconn.ErrMsg.Trim());
                    }

                    // Summary rows keyed by the same RECORDIDs go next, so no API_SUMMARY_DTL row
                    // is left for a removed draft header.
                    sql = "DELETE FROM API_SUMMARY_DTL WHERE RECORDID IN (" + recordIds + ")";

                    dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                    if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                    {
                        throw new System.Exception(dbconn.ErrMsg.Trim());
                    }

                }

                // Runs only on the success path; when a step throws, the table is not disposed
                // here.
                dt.Dispose();

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        #endregion

        #region InsertHeader(Lorrerex.eSolution.ePayroll.BO.IrasApiDetail obj, DbConnect dbconn)
        /// <summary>
        /// This m ethod is used insert header
        /// </summary>
        /// <param name="obj">Lorrerex.eSolution.ePayroll.BO.IrasApiDetail</param>   
        /// <param name="dbConn">The Lorrerex.DbUtil.DbConnect</param>
        public void InsertHeader(IrasApiDetail obj, DbConnect dbconn)
        {
            // Overload for IRASAPI_DTL: stores one employee's EMPCODE, ID and ACTIVE flag under
            // RECORDID, the value the queries in this class join to IRASAPI.RECORDID.
            string sql = @"INSERT INTO IRASAPI_DTL
 ([RECORDID] 
 ,[EMPCODE] 
 ,[ID] 
 ,[ACTIVE] 
) 
  VALUES 
 (@RECORDID, @EMPCODE, @ID, @ACTIVE);";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "RECORDID", obj.RECORDID },
                { dbconn.ParamSyntax + "EMPCODE", obj.EMPCODE },
                { dbconn.ParamSyntax + "ID", obj.ID },
                { dbconn.ParamSyntax + "ACTIVE", obj.ACTIVE }
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        #endregion

        #region GetIrasApiHeaderByUserIDAndStatusAndCompanyCode(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This method is used to get the header by user ID, status and company code
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetIrasApiHeaderByUserIDAndStatusAndCompanyCode(IrasApi obj, DbConnect dbconn)
        {
            // The base filter is DOCUMENT_IND, user, company and year; the SUB_STATUS clause
            // appended below decides which headers come back.
            string sql = "SELECT * FROM IRASAPI WHERE DOCUMENT_IND=@DOCUMENT_IND AND USERID =@USERID AND COMPANY_CODE = @COMPANY_CODE AND [YEAR]=@YEAR";

            // obj.SUB_STATUS acts as a selector, not a stored value. 'S' returns submitted headers
            // (stored 'Y'), 'Y' returns headers stored as 'V', and anything else, null included,
            // returns headers not stored as 'Y'. Rows with a NULL SUB_STATUS match none of these.
            if (obj.SUB_STATUS == "S")
                sql += " AND SUB_STATUS = 'Y' ";
            else if (obj.SUB_STATUS == "Y")
                sql += " AND SUB_STATUS = 'V' ";
            else
                sql += " AND SUB_STATUS <> 'Y'";


            DataTable dt = new DataTable();
            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "USERID", obj.USERID },
                    { dbconn.ParamSyntax + "COMPANY_CODE", obj.COMPANY_CODE }, 
                    { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                    { dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND }
                };

                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            // The filled table, empty when no header matches.
            return dt;
        }
        #endregion

        #region GetEmpCount(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This method is used to get the employee count
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetEmpCount(IrasApi obj, DbConnect dbconn)
        {
            // Counts distinct EMPCODE values over every detail row joined to a matching header, so
            // an employee under several headers or batches counts once; the result is one row with
            // the column TOTAL_COUNT.
            string sql = @"SELECT COUNT(DISTINCT(EMPCODE))TOTAL_COUNT FROM IRASAPI,IRASAPI_DTL 
 WHERE IRASAPI.RECORDID = IRASAPI_DTL.RECORDID 
 AND IRASAPI.USERID = @USERID AND IRASAPI.COMPANY_CODE =@COMPANY_CODE AND [YEAR]=@YEAR AND DOCUMENT_IND=@DOCUMENT_IND";


            // Here 'Y' and 'S' both select submitted headers (stored 'Y'), and any other selector
            // counts the rest. This differs from the header queries, where 'Y' means stored 'V'.
            if (obj.SUB_STATUS == "Y" || obj.SUB_STATUS == "S")
                sql += " AND SUB_STATUS = 'Y' ";
            else
                sql += " AND SUB_STATUS <> 'Y'";

            DataTable dt = new DataTable();
            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "USERID", obj.USERID },
                    { dbconn.ParamSyntax + "COMPANY_CODE", obj.COMPANY_CODE },
                    { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                    { dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND }
                };

                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }


            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;

        }
        #endregion

        #region GetIrasApiHeaderByStatusAndCompanyCode(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This method is used to get the header by status and company code
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetIrasApiHeaderByStatusAndCompanyCode(IrasApi obj, DbConnect dbconn)
        {
            // Same selection as GetIrasApiHeaderByUserIDAndStatusAndCompanyCode without the USERID
            // condition, so headers of every user for the company, year and DOCUMENT_IND come
            // back.
            string sql = "SELECT * FROM IRASAPI WHERE DOCUMENT_IND=@DOCUMENT_IND AND COMPANY_CODE = @COMPANY_CODE AND [YEAR]=@YEAR";

            // Same selector mapping as the per-user query: 'S' gives stored 'Y', 'Y' gives stored
            // 'V', and anything else gives not 'Y'.
            if (obj.SUB_STATUS == "S")
                sql += " AND SUB_STATUS = 'Y' ";
            else if (obj.SUB_STATUS == "Y")
                sql += " AND SUB_STATUS = 'V' ";
            else
                sql += " AND SUB_STATUS <> 'Y'";


            DataTable dt = new DataTable();
            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "COMPANY_CODE", obj.COMPANY_CODE }, 
                    { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                    { dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND }
                };

                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion

        #region GetEmpCountForAllUserId(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This method is used to get the employee count
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetEmpCountForAllUserId(IrasApi obj, DbConnect dbconn)
        {
            // Distinct employee count across all users' headers for the company, year and
            // DOCUMENT_IND; an employee found under two users' headers counts once.
            string sql = @"SELECT COUNT(DISTINCT(EMPCODE))TOTAL_COUNT FROM IRASAPI,IRASAPI_DTL 
 WHERE IRASAPI.RECORDID = IRASAPI_DTL.RECORDID 
 AND IRASAPI.COMPANY_CODE =@COMPANY_CODE AND [YEAR]=@YEAR AND DOCUMENT_IND=@DOCUMENT_IND";


            if (obj.SUB_STATUS == "Y" || obj.SUB_STATUS == "S")
                sql += " AND SUB_STATUS = 'Y' ";
            else
                sql += " AND SUB_STATUS <> 'Y'";

            DataTable dt = new DataTable();
            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "COMPANY_CODE", obj.COMPANY_CODE },
                    { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                    { dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND }
                };

                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }


            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;

        }
        #endregion

        #region GetEmpDetailByDocumentID(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This method is used to get the employee detail by document ID
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetEmpDetailByDocumentID(IrasApi obj, DbConnect dbconn)
        {
            // Returns EMPLOYEE rows whose EMP_NO appears as EMPCODE on a detail row of a matching
            // header; the IN subquery yields each employee once, even when several detail rows
            // name them.
            string sql = @"SELECT EMP_NO, EMP_NAME, NEW_IC, HIRED_DATE,TERMINATION_DATE, DEPARTMENT_CODE 
 FROM EMPLOYEE 
 WHERE EMP_NO IN ( 
 SELECT D.EMPCODE FROM IRASAPI H,IRASAPI_DTL D 
 WHERE H.RECORDID = D.RECORDID 
 AND DOCUMENTID = @DOCUMENTID 
 AND DOCUMENT_IND = @DOCUMENT_IND 
 AND H.COMPANY_CODE= @COMPANY_CODE 
 AND USERID = @USERID 
 AND [YEAR] = @YEAR ";

            // Both branches end with the ')' that closes the subquery opened above, so any new
            // branch must close it too. Only 'Y' selects submitted headers here; 'S' falls into
            // the not-submitted branch.
            if (obj.SUB_STATUS == "Y")
                sql += @"
 AND SUB_STATUS = 'Y')";
            else
                sql += @"
 AND SUB_STATUS <> 'Y')";


            DataTable dt = new DataTable("dtEmp");
            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "USERID", obj.USERID },
                    { dbconn.ParamSyntax + "COMPANY_CODE", obj.COMPANY_CODE }, 
                    { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                    { dbconn.ParamSyntax + "DOCUMENTID", obj.DOCUMENTID },
                    { dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND }
                };

                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion

        #region GetEmpDetailByPivot(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This method is used to get the employee detail with one column per document
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetEmpDetailByPivot(IrasApi obj, DbConnect dbconn)
        {
            // ROW_NUMBER numbers the pivoted rows by EMP_NO into SEQ, and the four document
            // columns are RTRIMmed. When COMPANY_CODE is ALL (any case, surrounding spaces
            // ignored), the company condition is left out while the COMPANY_CODE parameter is
            // still supplied. COMPANY_CODE must not be null, since ToUpper is called on it.
            string sql = @"SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO) SEQ, EMP_NO,EMP_NAME,ID,DEPARTMENT_CODE,NEW_IC,HIRED_DATE,TERMINATION_DATE,RTRIM(A8A)A8A,RTRIM(A8B)A8B,RTRIM(IR8A)IR8A,RTRIM(IR8S)IR8S FROM 
 ( 
 SELECT E.EMP_NO, E.EMP_NAME, D.ID, H.DOCUMENTID, E.DEPARTMENT_CODE, E.NEW_IC,E.HIRED_DATE,E.TERMINATION_DATE 
 FROM EMPLOYEE E, IRASAPI H, IRASAPI_DTL D 
 WHERE H.RECORDID = D.RECORDID 
 AND D.EMPCODE = E.EMP_NO " +
 (obj.COMPANY_CODE.ToUpper().Trim() == "ALL" ? "" : @"
 AND H.COMPANY_CODE= @COMPANY_CODE ") + @"
 AND H.USERID = @USERID 
 AND H.[YEAR] = @YEAR 
 AND H.[DOCUMENT_IND]= @DOCUMENT_IND ";

            // 'Y' selects submitted headers; every other selector, 'S' included, selects the rest.
            if (obj.SUB_STATUS == "Y")
                sql += @"
 AND SUB_STATUS = 'Y'";
            else
                sql += @"
 AND SUB_STATUS <> 'Y'";

            // PIVOT groups by every non-pivoted column of the inner select. It turns DOCUMENTID
            // into the columns A8A, IR8A, IR8S and A8B, each holding the document id when the
            // employee has such a header and NULL otherwise. Example: an employee with IR8A and
            // A8A headers gives one row with IR8A='IR8A', A8A='A8A' and IR8S and A8B NULL,
            // provided D.ID and the employee fields agree on both; differing values give separate
            // rows. Document ids outside these four do not appear.
            sql += @"
 ) D 
 PIVOT 
 ( 
   MAX (DOCUMENTID) 
   FOR DOCUMENTID IN (A8A, IR8A, IR8S, A8B) 
 ) PIV";

            DataTable dt = new DataTable("dtEmp");
            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "USERID", obj.USERID },
                    { dbconn.ParamSyntax + "COMPANY_CODE", obj.COMPANY_CODE }, 
                    { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                    { dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND }
                };

                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion

        #region GetOrganizationID(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This method is used to get the organization ID
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetOrganizationID(IrasApi obj, DbConnect dbconn)
        {
            // Returns the trimmed REGISTRATIONNUMBER of the company named by obj.COMPANY_CODE, or
            // no rows if the code is not in COMPANIES.
            string sql = "SELECT rtrim(REGISTRATIONNUMBER)REGISTRATIONNUMBER FROM COMPANIES WHERE CompanyCode = @CompanyCode";

            DataTable dt = new DataTable();
            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "CompanyCode", obj.COMPANY_CODE }
                };

                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }


            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion

        #region GetOrganizationType(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This method is used to get the organization type
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetOrganizationType(IrasApi obj, DbConnect dbconn)
        {
            // By default reads every IR8APARA row for obj.YEAR. When obj.ISMCO is true it reads
            // the rows for obj.COMPANY_CODE instead, with no year condition. Both parameters are
            // supplied either way, and each statement uses one of them.
            string sql = "SELECT PAYER_ID,COMPANY_CODE  FROM IR8APARA WHERE [YEAR] = @YEAR";
            if (obj.ISMCO)
                sql = "SELECT PAYER_ID,COMPANY_CODE  FROM IR8APARA WHERE [COMPANY_CODE] = @COMPANY_CODE";
            DataTable dt = new DataTable();
            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);

                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "COMPANY_CODE", obj.COMPANY_CODE }, 
                    { dbconn.ParamSyntax + "YEAR", obj.YEAR }
                };

                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion

        #region GetApiMessageSubmitted(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This method is used to get the dynanic message from IRAS API
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetApiMessageSubmitted(IrasApi obj, DbConnect dbconn)
        {
            // GROUP BY makes each IRAS_MESSAGE and BATCH pair appear once among submitted headers
            // (SUB_STATUS 'Y'). A company code of ALL drops the company condition, as in
            // GetEmpDetailByPivot.
            string sql = @"SELECT IRAS_MESSAGE,BATCH FROM IRASAPI WHERE DOCUMENT_IND=@DOCUMENT_IND AND SUB_STATUS='Y' AND USERID=@USERID " +
 (obj.COMPANY_CODE.ToUpper().Trim() == "ALL" ? "" : "AND COMPANY_CODE=@COMPANY_CODE ") + "AND [YEAR]=@YEAR GROUP BY IRAS_MESSAGE,BATCH";

            DataTable dt = new DataTable();

            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "COMPANY_CODE", obj.COMPANY_CODE }, 
                    { dbconn.ParamSyntax + "USERID", obj.USERID }, 
                    { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                    { dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND }
                };
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion

        #region GetAipParameter(DbConnect dbconn)
        /// <summary>
        /// This method is used to get iras API SETUP
        /// </summary>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetAipParameter(DbConnect dbconn)
        {
            // Reads every setup row; the statement has no placeholders, so the @ rewrite is not
            // needed here.
            string sql = "SELECT * FROM IRASAPI_SETUP";

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion
        #region SetColumnsEncryption(string IsEncrypt, string tablename, params string[] columns)
        /// <summary>
        /// Builds a select list with one entry per column: the expression Query.Decrypt gives for
        /// tablename.column under the IsEncrypt setting, followed by the bare column name as alias.
        /// For API_SUMMARY_DTL with SALARY and BONUS the result is '&lt;expr for
        /// API_SUMMARY_DTL.SALARY&gt; SALARY,&lt;expr for API_SUMMARY_DTL.BONUS&gt; BONUS', so
        /// result column names stay the same whatever the setting.
        /// </summary>
        private string SetColumnsEncryptionSql(string IsEncrypt, string tablename, params string[] columns)
        {
            return string.Join(",", columns.Select(column => Query.Decrypt($"{tablename}.{column}", IsEncrypt) + " " + column).ToArray<string>());
        }
        #endregion
        #region GetSummaryByUserIDAndYear(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This method is used to get iras API SUMMARY by USERID AND YEAR
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetSummaryByUserIDAndYear(IrasApi obj, DbConnect dbconn)
        {
            // The same 24 amount columns that InsertSummaryDetail writes through Query.Encrypt are
            // read here through SetColumnsEncryptionSql, with the same IsEncrypt setting taken
            // from dbconn.
            string colsql = SetColumnsEncryptionSql(dbconn.IsEncrypt, tablename_apisummary, "SALARY", "BONUS", "DIRECTORFEE", "OTHERS", "CPF", "DONATION",
             "MBF", "PROFIT", "OTHERS_COMMISSIONAMT", "OTHERS_PENSIONAMT", "OTHERS_ALWTRANSAMT",
             "OTHERS_ALWENTERAMT", "OTHERS_ALWOTHERAMT", "OTHERS_LUMPSUM", "OTHERS_GRATUITY", "OTHERS_COMPENSATION", "OTHERS_NOTICEPAY",
             "OTHERS_EXGRATIAAMT", "OTHERS_OTHERSAMT", "OTHERS_ACCRUED2", "OTHERS_FUNDPAIDEMPLOYER", "OTHERS_EREXCESSVOL", "OTHERS_SHAREOPTION", "OTHERS_VALUEINKIND");
            // Summary rows are those whose RECORDID belongs to a matching header, joined to
            // EMPLOYEE; the subquery is left open here and closed by the text appended below.
            string sql = @"SELECT RECORDID, IDTYPE,EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,IR8S,A8A,IR8B,API_SUMMARY_DTL.HIRED_DATE,API_SUMMARY_DTL.TERMINATION_DATE,
" + colsql + @"
 FROM API_SUMMARY_DTL,EMPLOYEE WHERE RECORDID IN 
(SELECT RECORDID FROM IRASAPI WHERE [YEAR] = @YEAR AND USERID = @USERID AND COMPANY_CODE =@COMPANY_CODE AND DOCUMENTID=@DOCUMENTID AND DOCUMENT_IND=@DOCUMENT_IND ";

            // Only 'S' selects submitted headers here; 'Y' and every other selector pick headers
            // not stored as 'Y', unlike GetEmpCount, where 'Y' also means submitted.
            if (obj.SUB_STATUS == "S")
                sql += " AND SUB_STATUS = 'Y' ";
            else
                sql += " AND SUB_STATUS <> 'Y'";

            // Closes the RECORDID subquery and adds the EMPLOYEE join; a summary row whose EMP_NO
            // is missing from EMPLOYEE is dropped from the result.
            sql += "       ) AND EMPLOYEE.EMP_NO = API_SUMMARY_DTL.EMP_NO";

            DataTable dt = new DataTable("dtSummary");
            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "USERID", obj.USERID },
                    { dbconn.ParamSyntax + "COMPANY_CODE", obj.COMPANY_CODE }, 
                    { dbconn.ParamSyntax + "YEAR", obj.YEAR },
                    { dbconn.ParamSyntax + "DOCUMENTID", obj.DOCUMENTID },
                    { dbconn.ParamSyntax + "DOCUMENT_IND", obj.DOCUMENT_IND }
                };
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion

        #region GetCompanyNameAndRegNo(int RecordID, DbConnect dbconn)
        /// <summary>
        /// This method is used to get company name and reg no 
        /// </summary>
        /// <param name="RecordID"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetCompanyNameAndRegNo(int RecordID, DbConnect dbconn)
        {
            // The company comes from the header's COMPANY_CODE via a subquery, which must give at
            // most one value when used with =; DISTINCT collapses repeats of the same code. Only
            // companies with a COMPANIES_COUNTRIES row for SINGAPORE are returned, so a company
            // without one yields an empty table.
            string sql = @"SELECT C.REGISTRATIONNUMBER, C.COMPANYNAME FROM COMPANIES C,COMPANIES_COUNTRIES CC  WHERE C.CompanyCode = (SELECT DISTINCT COMPANY_CODE FROM IRASAPI WHERE RECORDID = @RECORDID) AND C.CompanyCode=CC.CompanyCode AND CC.Country='SINGAPORE'";

            DataTable dt = new DataTable("dtcompany");
            try
            {
                sql = sql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "RECORDID", RecordID }
                };
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion

        #region InsertApiLog(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This m ethod is used insert APILOG
        /// </summary>
        /// <param name="obj">Lorrerex.eSolution.ePayroll.BO.IrasApi</param>
        /// <param name="dbConn">The Lorrerex.DbUtil.DbConnect</param>
        public int InsertApiLog(IrasApi obj, DbConnect dbconn)
        {
            int Id = 0;
            // Same identity pattern as InsertHeader. The trailing SELECT returns the new
            // IRASAPI_LOG key, the value UpdateApiLog matches as ID and UpdateLogID writes into
            // IRASAPI.LOGID.
            string sql = @"INSERT INTO IRASAPI_LOG
 ([STATUS]
,[USER_ID]
,[ARGUMENT]
,[RUN_DATETIME]
,[COMPLETE_DATETIME]
,[MSG]
) 
  VALUES 
 (@STATUS, @USER_ID, @ARGUMENT, @RUN_DATETIME,@COMPLETE_DATETIME,@MSG); 
 SELECT CAST(scope_identity() AS int);";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            // USER_ID comes from the header object itself; every other value comes from
            // obj.apiLog, which must not be null.
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "STATUS", obj.apiLog.STATUS },
                { dbconn.ParamSyntax + "USER_ID", obj.USERID },
                { dbconn.ParamSyntax + "ARGUMENT", obj.apiLog.ARGUMENT },
                { dbconn.ParamSyntax + "RUN_DATETIME", obj.apiLog.RUN_DATETIME },
                { dbconn.ParamSyntax + "COMPLETE_DATETIME", obj.apiLog.COMPLETE_DATETIME },
                { dbconn.ParamSyntax + "MSG", obj.apiLog.MSG }
            };

            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref Id, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return Id;
        }
        #endregion

        #region UpdateApiLog(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This m ethod is used update APILOG
        /// </summary>
        /// <param name="obj">Lorrerex.eSolution.ePayroll.BO.IrasApi</param>
        /// <param name="dbConn">The Lorrerex.DbUtil.DbConnect</param>     
        public int UpdateApiLog(IrasApi obj, DbConnect dbconn)
        {
            // Nothing assigns Id after this, so the method returns 0 whether or not a row was
            // updated.
            int Id = 0;
            // Sets only the completion time and status of the run found by obj.apiLog.ID;
            // ARGUMENT, MSG and RUN_DATETIME keep the values InsertApiLog wrote.
            string sql = @"UPDATE IRASAPI_LOG SET COMPLETE_DATETIME=@COMPLETE_DATETIME,[STATUS]=@STATUS WHERE ID=@ID";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "STATUS", obj.apiLog.STATUS },
                { dbconn.ParamSyntax + "COMPLETE_DATETIME", obj.apiLog.COMPLETE_DATETIME },
                { dbconn.ParamSyntax + "ID", obj.apiLog.ID }
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return Id;
        }
        #endregion

        #region GetDocumentData(string RecordID, DbConnect dbconn)
        /// <summary>
        /// This m ethod is used to get the document data
        /// </summary>
        /// <param name="RecordID">Comma separated record IDs</param>
        /// <param name="dbConn">The Lorrerex.DbUtil.DbConnect</param>     
        public DataTable GetDocumentData(string RecordID, DbConnect dbconn)
        {
            // Keeps only entries that parse as Int32 after trimming, so the IN list holds just
            // numbers: ' 12, abc,15 ' becomes '12,15'. A null or empty argument, or one with no
            // numeric entry, leaves the list empty, so callers need at least one valid ID.
            string recordIds = string.Join(",", (RecordID ?? string.Empty).Split(',')
                .Select(x => x.Trim())
                .Where(x => { int id; return int.TryParse(x, out id); })
                .ToArray());
            // The key list is written into the text and FillTable is called without parameters, so
            // no @ rewrite is done here.
            string sql = "SELECT DOCUMENTDATA FROM IRASAPI WHERE RECORDID IN (" + recordIds + ")";
            
            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            
            return dt;
        }
        #endregion

        #region GetUserIDByYear(string Year, DbConnect dbconn)
        /// <summary>
        /// This method is used to get the user by year
        /// </summary>
        /// <param name="Year"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetUserIDByYear(string Year, DbConnect dbconn)
        {
            // Every distinct USERID with at least one header for that year, whatever its company
            // or status.
            string sql = "SELECT DISTINCT USERID FROM IRASAPI WHERE YEAR = @Year";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "Year", Year }
            };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }


            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion

        #region GetCompanyByCompanyCode(string CompanyCode, DbConnect dbconn)
        /// <summary>
        /// This method is used to get the company by company code
        /// </summary>
        /// <param name="CompanyCode"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>        
        public DataTable GetCompanyByCompanyCode(string CompanyCode, DbConnect dbconn)
        {
            // All COMPANIES columns for one code; an unknown code gives an empty table.
            string sql = "SELECT * FROM COMPANIES WHERE COMPANYCODE=@COMPANYCODE";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "COMPANYCODE", CompanyCode }
            };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }


            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion

        #region UpdateLogID(int RecordID,int LogID, DbConnect dbconn)
        /// <summary>
        /// This method is used to update LOGID in IRASAPI TABLE
        /// </summary>
        /// <param name="RecordID"></param>
        /// <param name="LogID"></param>
        /// <param name="dbconn"></param>
        public void UpdateLogID(int RecordID, int LogID, DbConnect dbconn)
        {
            // Links one header to a run in IRASAPI_LOG. GetSubmittedData and
            // GetAllSubmittedRecorID return only headers whose LOGID matches a log row's ID.
            string sql = @"
 UPDATE IRASAPI
 SET  [LOGID]=@LogID
 WHERE  [RECORDID] = @RecordID";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "LOGID", LogID },
                { dbconn.ParamSyntax + "RECORDID", RecordID }                
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        #endregion

        #region  GetSubmittedData(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This m ethod is used to get Submitted
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbConn">The Lorrerex.DbUtil.DbConnect</param>
        /// <returns></returns>
        public DataTable GetSubmittedData(IrasApi obj, DbConnect dbconn)
        {
            // DOCUMENT_IND may carry several values joined by ',' (quote, comma, quote), for
            // example O','A, which splits into O and A. Each part gets its own placeholder,
            // @DocumentInd0, @DocumentInd1 and so on, so the IN list is fully parameterised. A
            // null DOCUMENT_IND yields one empty value.
            string[] documentInds = (obj.DOCUMENT_IND ?? string.Empty).Split(new string[] { "','" }, StringSplitOptions.None);
            string documentIndParams = string.Join(",", documentInds.Select((x, i) => "@DocumentInd" + i).ToArray());

            // Returns the columns of both the log row and the header for DOCUMENTID 'IR8A', one
            // user and one year, and a company code of ALL removes the company condition. A STATUS
            // of ALL matches runs with status Pass or Fail; any other value must match exactly,
            // though the Status parameter is added in both cases.
            string sql = @"SELECT * FROM IRASAPI_LOG,IRASAPI 
 WHERE IRASAPI.LOGID = IRASAPI_LOG.ID 
 AND IRASAPI.YEAR = @Year " +
   (obj.COMPANY_CODE.ToUpper().Trim() == "ALL" ? "" : "AND COMPANY_CODE = @CompanyCode ") + @"
 AND DOCUMENT_IND IN (" + documentIndParams + @")
 AND DOCUMENTID = 'IR8A'" +
   (obj.apiLog.STATUS != "ALL" ?
   " AND IRASAPI_LOG.STATUS = @Status " :
   " AND IRASAPI_LOG.STATUS IN ('Pass','Fail')") + @"
 AND USERID = @UserId";

            // The generated @DocumentInd names are already in the text before this rewrite, so
            // they receive the prefix along with the fixed placeholders.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "CompanyCode", obj.COMPANY_CODE },                       
                        { dbconn.ParamSyntax + "Status", obj.apiLog.STATUS },                        
                        { dbconn.ParamSyntax + "Year", obj.YEAR },
                        { dbconn.ParamSyntax + "UserId", obj.USERID }
                    };
            // Adds one value per placeholder built above, using the same index, so the two counts
            // always agree.
            for (int i = 0; i < documentInds.Length; i++)
                param.Add(dbconn.ParamSyntax + "DocumentInd" + i, documentInds[i]);

            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion

        #region GetSubmittedSummryTotalCount(int ID, DbConnect dbconn)
        /// <summary>
        /// Counts the summary rows of one header that have a matching EMPLOYEE row, returned as one
        /// row with TOTAL. ID is an int, so writing it into the IN text puts only digits and a sign
        /// there; the ID entry in the dictionary has no placeholder in this SQL.
        /// </summary>
        public DataTable GetSubmittedSummryTotalCount(int ID, DbConnect dbconn)
        {
            string sql = @" SELECT COUNT(*) AS TOTAL 
 FROM API_SUMMARY_DTL, EMPLOYEE WHERE 
 API_SUMMARY_DTL.EMP_NO = EMPLOYEE.EMP_NO 
 AND RECORDID IN(" + ID.ToString() + ") ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "ID", ID }
            };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion

        #region GetSubmittedSummryTotalCountSearch(string EmpNo, int ID, DbConnect dbconn)
        /// <summary>
        /// Search variant of GetSubmittedSummryTotalCount that also limits EMP_NO by a LIKE
        /// pattern.
        /// </summary>
        public DataTable GetSubmittedSummryTotalCountSearch(string EmpNo, int ID, DbConnect dbconn)
        {
            // Turns the search text into a LIKE pattern: '123' becomes '%123%', matching any
            // EMP_NO containing 123. Empty input becomes '%%' (string.Format places an empty
            // string twice), as does null, so the pattern is never empty and the LIKE condition
            // below is always added; '%%' matches every non-null EMP_NO.
            if (EmpNo != string.Empty)
                EmpNo = string.Format("%{0}%", EmpNo);
            else
                EmpNo = string.Format("{0}%{0}%", string.Empty);

            string sql = @" SELECT COUNT(*) AS TOTAL 
 FROM API_SUMMARY_DTL, EMPLOYEE WHERE 
 API_SUMMARY_DTL.EMP_NO = EMPLOYEE.EMP_NO " +
 (EmpNo != string.Empty ? "AND API_SUMMARY_DTL.EMP_NO LIKE @EmpNo" : "") + @"
 AND RECORDID IN(" + ID.ToString() + ") ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "ID", ID },
                { dbconn.ParamSyntax + "EmpNo", EmpNo }
            };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion

        #region GetSubmittedSummryDetail(int ID,int Start,int End, DbConnect dbconn)
        /// <summary>
        /// Returns one page of a header's summary rows. ROW_NUMBER over RECORDID assigns RANK after
        /// the EMPLOYEE join, and BETWEEN keeps both ends, so Start 11 and End 20 return ranks 11
        /// through 20, at most ten rows; the first row has rank 1.
        /// </summary>
        public DataTable GetSubmittedSummryDetail(int ID, int Start, int End, DbConnect dbconn)
        {
            string colsql = SetColumnsEncryptionSql(dbconn.IsEncrypt, tablename_apisummary, "SALARY", "BONUS", "DIRECTORFEE", "OTHERS", "CPF", "DONATION",
             "MBF", "PROFIT", "OTHERS_COMMISSIONAMT", "OTHERS_PENSIONAMT", "OTHERS_ALWTRANSAMT",
             "OTHERS_ALWENTERAMT", "OTHERS_ALWOTHERAMT", "OTHERS_LUMPSUM", "OTHERS_GRATUITY", "OTHERS_COMPENSATION", "OTHERS_NOTICEPAY",
             "OTHERS_EXGRATIAAMT", "OTHERS_OTHERSAMT", "OTHERS_ACCRUED2", "OTHERS_FUNDPAIDEMPLOYER", "OTHERS_EREXCESSVOL", "OTHERS_SHAREOPTION", "OTHERS_VALUEINKIND");
            // Dates are converted with style 105, dd-mm-yyyy text that fits CHAR(10), and keep
            // their column names; the amount columns come from SetColumnsEncryptionSql.
            string sql = @"SELECT * FROM (
 SELECT RECORDID, IDTYPE, EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,IR8S,A8A,IR8B,ACTIVE,
 CONVERT(CHAR(10), API_SUMMARY_DTL.HIRED_DATE, 105)[HIRED_DATE],
 CONVERT(CHAR(10), API_SUMMARY_DTL.TERMINATION_DATE, 105)[TERMINATION_DATE], 
 " + colsql + @",
 ROW_NUMBER()OVER(ORDER BY RECORDID)AS [RANK]
 FROM API_SUMMARY_DTL,EMPLOYEE WHERE
 API_SUMMARY_DTL.EMP_NO = EMPLOYEE.EMP_NO
 AND RECORDID IN(" + ID.ToString() + ")) AS E WHERE E.RANK BETWEEN @Start AND @End";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "ID", ID },
                { dbconn.ParamSyntax + "Start", Start }, 
                { dbconn.ParamSyntax + "End", End }
            };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion

        #region GetSubmittedSummryDetailsSearch(string EmpNo, int ID,int Start,int End, DbConnect dbconn)
        /// <summary>
        /// Paged search: the EmpNo LIKE filter applies before ROW_NUMBER, so ranks and page bounds
        /// count only matching rows. The pattern rules and filters match
        /// GetSubmittedSummryTotalCountSearch, so for one search text the total and the pages
        /// agree.
        /// </summary>
        public DataTable GetSubmittedSummryDetailsSearch(string EmpNo, int ID, int Start, int End, DbConnect dbconn)
        {
            string colsql = SetColumnsEncryptionSql(dbconn.IsEncrypt, tablename_apisummary, "SALARY", "BONUS", "DIRECTORFEE", "OTHERS", "CPF", "DONATION",
            "MBF", "PROFIT", "OTHERS_COMMISSIONAMT", "OTHERS_PENSIONAMT", "OTHERS_ALWTRANSAMT",
            "OTHERS_ALWENTERAMT", "OTHERS_ALWOTHERAMT", "OTHERS_LUMPSUM", "OTHERS_GRATUITY", "OTHERS_COMPENSATION", "OTHERS_NOTICEPAY",
            "OTHERS_EXGRATIAAMT", "OTHERS_OTHERSAMT", "OTHERS_ACCRUED2", "OTHERS_FUNDPAIDEMPLOYER", "OTHERS_EREXCESSVOL", "OTHERS_SHAREOPTION", "OTHERS_VALUEINKIND");
            if (EmpNo != string.Empty)
                EmpNo = string.Format("%{0}%", EmpNo);
            else
                EmpNo = string.Format("{0}%{0}%", string.Empty);
            string sql = @"SELECT * FROM (
 SELECT RECORDID, IDTYPE, EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,IR8S,A8A,IR8B,ACTIVE,
 CONVERT(CHAR(10), API_SUMMARY_DTL.HIRED_DATE, 105)[HIRED_DATE],
 CONVERT(CHAR(10), API_SUMMARY_DTL.TERMINATION_DATE, 105)[TERMINATION_DATE], 
 " + colsql + @",
 ROW_NUMBER()OVER(ORDER BY RECORDID)AS [RANK]
 FROM API_SUMMARY_DTL,EMPLOYEE WHERE
 API_SUMMARY_DTL.EMP_NO = EMPLOYEE.EMP_NO" +
 (EmpNo != string.Empty ? " AND API_SUMMARY_DTL.EMP_NO LIKE @EmpNo" : "") + @"
 AND RECORDID IN(" + ID.ToString() + ")) AS E WHERE E.RANK BETWEEN @Start AND @End";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "ID", ID },
                { dbconn.ParamSyntax + "Start", Start }, 
                { dbconn.ParamSyntax + "End", End },
                { dbconn.ParamSyntax + "EmpNo", EmpNo }
            };

            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion

        #region CancelSubmittedData(int RecordID, string EmpNo, DbConnect dbconn)
        /// <summary>
        /// This method is used to cancel
        /// </summary>
        /// <param name="RecordID"></param>
        /// <param name="EmpNo"></param>
        /// <param name="dbconn"></param>
        public void CancelSubmittedData(int RecordID, string EmpNo, DbConnect dbconn)
        {
            // Marks the employee's detail row under one header inactive instead of deleting it; no
            // row changes if the pair does not exist. CancelSumarryData does the same for
            // API_SUMMARY_DTL.
            string sql = @"
 UPDATE IRASAPI_DTL
 SET  [ACTIVE]='N'
 WHERE  [RECORDID] = @RecordID AND EMPCODE=@EMPCODE";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMPCODE", EmpNo },
                { dbconn.ParamSyntax + "RECORDID", RecordID }
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        #endregion

        #region CancelSumarryData(int RecordID, string EmpNo, DbConnect dbconn)
        /// <summary>
        /// This method is used to cancel summary data
        /// </summary>
        /// <param name="RecordID"></param>
        /// <param name="EmpNo"></param>
        /// <param name="dbconn"></param>
        public void CancelSumarryData(int RecordID, string EmpNo, DbConnect dbconn)
        {
            // Summary counterpart of CancelSubmittedData; here the employee column is EMP_NO, fed
            // from the EMPCODE placeholder.
            string sql = @"
 UPDATE API_SUMMARY_DTL
 SET  [ACTIVE]='N'
 WHERE  [RECORDID] = @RecordID AND EMP_NO=@EMPCODE";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMPCODE", EmpNo },
                { dbconn.ParamSyntax + "RECORDID", RecordID }
            };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        #endregion

        #region GetAllSubmittedRecorID(string EmpNo, Lorrerex.eSolution.ePayroll.BO.IrasApi obj, DbConnect dbconn)
        /// <summary>
        /// This method is used to get all record ID
        /// </summary>
        /// <param name="EmpNo"></param>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GetAllSubmittedRecorID(string EmpNo, IrasApi obj, DbConnect dbconn)
        {
            // Finds the RECORDIDs of one employee's detail rows under headers with DOCUMENT_IND
            // 'O' for the given year, company and user, whose LOGID points to a log row with the
            // given status. Inside the subquery, IRASAPI names the inner table, while IRASAPI_DTL
            // and IRASAPI_LOG come from the outer FROM; the condition ties each outer detail and
            // log row to a matching header. Unlike GetSubmittedData, a STATUS or company code of
            // ALL has no special meaning here and is compared as text.
            string sql = @"
 SELECT IRASAPI_DTL.RECORDID 
 FROM   IRASAPI_LOG, 
        IRASAPI, 
        IRASAPI_DTL 
 WHERE  IRASAPI.RECORDID IN(SELECT RECORDID 
                             FROM IRASAPI 
                             WHERE IRASAPI.RECORDID = IRASAPI_DTL.RECORDID 
                                    AND IRASAPI_DTL.EMPCODE = @EmpNo 
                                    AND IRASAPI.LOGID = IRASAPI_LOG.ID 
                                    AND IRASAPI.YEAR = @Year 
                                    AND COMPANY_CODE = @CompanyCode 
                                    AND DOCUMENT_IND = 'O' 
                                    AND IRASAPI_LOG.STATUS = @Status 
                                    AND USERID = @UserId) ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "CompanyCode", obj.COMPANY_CODE },                       
                        { dbconn.ParamSyntax + "Status", obj.apiLog.STATUS },                        
                        { dbconn.ParamSyntax + "Year", obj.YEAR },
                        { dbconn.ParamSyntax + "UserId", obj.USERID },
                        { dbconn.ParamSyntax + "EmpNo", EmpNo }
                    };

            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion

        #region InsertSummaryDetail(Lorrerex.eSolution.ePayroll.BO.ApiSummaryDetail obj, DbConnect dbconn)
        /// <summary>
        /// This method is used to insert into summary detail
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dbconn"></param>
        public void InsertSummaryDetail(ApiSummaryDetail obj, DbConnect dbconn)
        {
            // Key, date and flag columns go in as parameters, while the 24 amount columns go in as
            // SQL text produced by Query.Encrypt from each value's ToString() under
            // dbconn.IsEncrypt. The Encrypt expressions must stay in the same order as the column
            // list, since VALUES is matched by position.
            string sql = @"INSERT INTO API_SUMMARY_DTL
 ([IDTYPE] 
 ,[EMP_NO] 
 ,[IR8S] 
 ,[A8A] 
 ,[IR8B] 
 ,[RECORDID] 
 ,[HIRED_DATE] 
 ,[TERMINATION_DATE] 
 ,[ACTIVE] 
 ,[SALARY] 
 ,[BONUS] 
 ,[DIRECTORFEE] 
 ,[OTHERS] 
 ,[CPF] 
 ,[DONATION] 
 ,[MBF] 
 ,[PROFIT] 
 ,[OTHERS_COMMISSIONAMT] 
 ,[OTHERS_PENSIONAMT] 
 ,[OTHERS_ALWTRANSAMT] 
 ,[OTHERS_ALWENTERAMT] 
 ,[OTHERS_ALWOTHERAMT] 
 ,[OTHERS_LUMPSUM] 
 ,[OTHERS_GRATUITY] 
 ,[OTHERS_COMPENSATION] 
 ,[OTHERS_NOTICEPAY] 
 ,[OTHERS_EXGRATIAAMT] 
 ,[OTHERS_OTHERSAMT] 
 ,[OTHERS_ACCRUED2] 
 ,[OTHERS_FUNDPAIDEMPLOYER] 
 ,[OTHERS_EREXCESSVOL] 
 ,[OTHERS_SHAREOPTION] 
 ,[OTHERS_VALUEINKIND] 
) 
  VALUES 
 (@IDTYPE, @EMP_NO, @IR8S,@A8A,@IR8B,
 @RECORDID,@HIRED_DATE,@TERMINATION_DATE,@ACTIVE,
"
 + Query.Encrypt(obj.SALARY.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.BONUS.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.DIRECTORFEE.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.CPF.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.DONATION.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.MBF.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.PROFIT.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS_COMMISSIONAMT.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS_PENSIONAMT.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS_ALWTRANSAMT.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS_ALWENTERAMT.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS_ALWOTHERAMT.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS_LUMPSUM.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS_GRATUITY.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS_COMPENSATION.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS_NOTICEPAY.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS_EXGRATIAAMT.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS_OTHERSAMT.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS_ACCRUED2.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS_FUNDPAIDEMPLOYER.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS_EREXCESSVOL.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS_SHAREOPTION.ToString(), dbconn.IsEncrypt) + ",\r\n"
 + Query.Encrypt(obj.OTHERS_VALUEINKIND.ToString(), dbconn.IsEncrypt) + @"
 );";

            // The rewrite runs after the Encrypt text is spliced in, so any @ inside those
            // expressions is also turned into the parameter prefix.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // Only the nine non-amount values are parameters; the amounts are already part of the
            // text.
            param = new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "IDTYPE", obj.IDTYPE },
                        { dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO },
                        { dbconn.ParamSyntax + "IR8S", obj.IR8S },
                        { dbconn.ParamSyntax + "A8A", obj.A8A },                        
                        { dbconn.ParamSyntax + "IR8B", obj.IR8B },
                        { dbconn.ParamSyntax + "RECORDID", obj.RECORDID },
                        { dbconn.ParamSyntax + "HIRED_DATE", obj.HIRED_DATE },
                        { dbconn.ParamSyntax + "TERMINATION_DATE", obj.TERMINATION_DATE },                        
                        { dbconn.ParamSyntax + "ACTIVE", obj.ACTIVE }                        
                    };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
        #endregion
    }
}
