/*
 * Stores and reads uploaded documents in the EDOCUMENT table and their descriptive records in
 * CFG_DOC, linking the two through EDOCUMENT.FK_CFG_DOC. InsertCfgDoc returns the ID of a new
 * CFG_DOC row. The methods that read an EDocument's FK_DOC use it either as CFG_DOC.ID
 * (DeleteByID, UpdateCfgDocProFields) or as the value written to FK_CFG_DOC (InsertWithFK,
 * UpdateFkDoc). Apart from GetAll, the methods share one pattern: "@" placeholders are rewritten
 * to the connection's ParamSyntax, and parameters sit in the shared param field, which is cleared
 * in finally. Each statement runs under dbconn.dbTrans, and a nonblank ErrMsg is rethrown as an
 * exception.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class EDocumentDAL
    {
        /// <summary>
        /// Holds parameters only while a call runs. Each method replaces it and nulls it in
        /// finally, so it carries nothing between calls and is not meant to be read from outside.
        /// </summary>
        Dictionary<string, Object> param;
        public const string tablename = "EDOCUMENT";

        public EDocumentDAL()
        {
        }

        public DataTable GetAll(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = " SELECT * FROM EDOCUMENT";
            try
            {
                // GetAll uses OpenTable with no parameters and no transaction argument, unlike the
                // other reads, which call FillTable with dbTrans and so see rows written earlier
                // in the caller's transaction.
                dbconn.OpenTable(sql, dt);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public DataTable GetByEmpNo(FilterBy obj,DbConnect dbconn)
        { 
            DataTable dt = new DataTable();
            // Returns the EDOCUMENT rows whose EMP_NO equals the filter's EmpNo. FillTable loads
            // into the dt created above, and that same table is returned.
            string sql = " SELECT * FROM EDOCUMENT WHERE EMP_NO=@EMP_NO";

            sql=sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() 
                           { { dbconn.ParamSyntax + "EMP_NO", obj.EmpNo}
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
                param = null;
            }

            return dt;
        }

        public DataTable GetByFileNameAndDocumentName(FilterBy obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // Reads CFG_DOC rather than EDOCUMENT, filtered only on the filter's EmpNo. No file or
            // document name enters the query, so every CFG_DOC row of that employee comes back.
            string sql = " SELECT * FROM CFG_DOC WHERE EMP_NO=@EMP_NO";

            sql=sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() 
                           { { dbconn.ParamSyntax + "EMP_NO", obj.EmpNo}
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
                param = null;
            }

            return dt;
        }

        public DataTable GetByFileID(EDocument obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // Matches EDOCUMENT.FILEID against the object's FieldID property.
            string sql = " SELECT * FROM EDOCUMENT WHERE FILEID=@FILEID";

            sql=sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() 
                           { { dbconn.ParamSyntax + "FILEID", obj.FieldID}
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
                param = null;
            }

            return dt;
        } 

        public void DeleteByFieldID(EDocument obj, DbConnect dbconn)
        {
            // Removes the EDOCUMENT rows whose FILEID equals FieldID. The CFG_DOC row linked
            // through FK_CFG_DOC is left in place; DeleteByID removes it separately, and both run
            // in the caller's dbTrans.
            string sql = " DELETE EDOCUMENT WHERE FILEID =  @FILEID ";
            sql=sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                    {
                        {dbconn.ParamSyntax + "FILEID", obj.FieldID }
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

        public void DeleteByID(EDocument obj, DbConnect dbconn)
        {
            // Deletes from CFG_DOC, not EDOCUMENT, matching CFG_DOC.ID against FK_DOC. EDOCUMENT
            // rows still pointing at that ID through FK_CFG_DOC are not touched here.
            string sql = " DELETE CFG_DOC WHERE ID =  @ID ";
            sql=sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                    {
                        {dbconn.ParamSyntax + "ID", obj.FK_DOC }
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

        public void Insert(EDocument obj, DbConnect dbconn)
        {
            // Inserts a document without a CFG_DOC link, so FK_CFG_DOC is left out. Keys must
            // match placeholder names, not column names: column [Emp_No] is fed by @EmpNo, and
            // [FileSize] by the filesize property.
            string sql = "INSERT INTO EDOCUMENT\r\n ([FILECONTENT], \r\n [FILENAME], \r\n [FILEEXTENSION], \r\n [Emp_No],\r\n [CompanyCode], \r\n [FileSize], \r\n [UPLOAD_DATE],MAILMERGE) " +
    "\r\n VALUES  (@FILECONTENT, \r\n @FILENAME, \r\n @FILEEXTENSION, \r\n @EmpNo,\r\n @CompanyCode, \r\n @FileSize, \r\n @UPLOAD_DATE,@MAILMERGE) ";

            sql=sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                    {
                        {dbconn.ParamSyntax + "FILECONTENT", obj.FileContent },  
                        {dbconn.ParamSyntax + "FILENAME", obj.FileName }, 
                        {dbconn.ParamSyntax + "FILEEXTENSION", obj.FileExtension }, 
                        {dbconn.ParamSyntax + "EmpNo", obj.EmpNo }, 
                        {dbconn.ParamSyntax + "CompanyCode", obj.CompanyCode }, 
                        {dbconn.ParamSyntax + "FileSize", obj.filesize }, 
                        {dbconn.ParamSyntax + "MAILMERGE", obj.MailMerge }
                        
                    };

            // A default DateTime (DateTime.MinValue) counts as "no upload date" and is stored as
            // NULL. The key is added after the initializer, but it still matches the @UPLOAD_DATE
            // placeholder.
            if (obj.UPLOAD_DATE == new DateTime())
                param.Add(dbconn.ParamSyntax + "UPLOAD_DATE", System.DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "UPLOAD_DATE", obj.UPLOAD_DATE);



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

        public void InsertWithFK(EDocument obj, DbConnect dbconn)
        {
            // Same statement as Insert, plus FK_CFG_DOC taken from FK_DOC. Unlike UpdateFkDoc, a
            // FK_DOC of -1 is written here as -1, not as NULL.
            string sql = "INSERT INTO EDOCUMENT\r\n ([FILECONTENT], \r\n [FILENAME], \r\n [FILEEXTENSION], \r\n [Emp_No],\r\n [CompanyCode], \r\n [FileSize], \r\n [UPLOAD_DATE],FK_CFG_DOC,MAILMERGE) " +
    "\r\n VALUES  (@FILECONTENT, \r\n @FILENAME, \r\n @FILEEXTENSION, \r\n @EmpNo,\r\n @CompanyCode, \r\n @FileSize, \r\n @UPLOAD_DATE,@FK_CFG_DOC,@MAILMERGE) ";

            sql=sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                    {
                        {dbconn.ParamSyntax + "FILECONTENT", obj.FileContent },  
                        {dbconn.ParamSyntax + "FILENAME", obj.FileName }, 
                        {dbconn.ParamSyntax + "FILEEXTENSION", obj.FileExtension }, 
                        {dbconn.ParamSyntax + "EmpNo", obj.EmpNo }, 
                        {dbconn.ParamSyntax + "CompanyCode", obj.CompanyCode }, 
                        {dbconn.ParamSyntax + "FileSize", obj.filesize }, 
                        {dbconn.ParamSyntax + "FK_CFG_DOC", obj.FK_DOC }, {dbconn.ParamSyntax + "MAILMERGE", obj.MailMerge }
                        
                    };

            // Same default-date-to-NULL rule as Insert.
            if (obj.UPLOAD_DATE == new DateTime())
                param.Add(dbconn.ParamSyntax + "UPLOAD_DATE", System.DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "UPLOAD_DATE", obj.UPLOAD_DATE);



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
        /// Adds a CFG_DOC row describing the document and returns its new ID. The column list and
        /// VALUES list are each built in three pieces. A column added to one IsSolutionPro branch
        /// therefore needs its placeholder in the matching branch and a key in the parameter block
        /// below.
        /// </summary>
        public int InsertCfgDoc(EDocument obj, DbConnect dbconn)
        {
            int cfgDocID = 0;

            string sql = "INSERT INTO CFG_DOC\r\n ([EMP_NO], \r\n [MODULE], \r\n [FLOW], \r\n [CATEGORY],\r\n [FILE], \r\n [YEAR], ";
            if (obj.IsSolutionPro)
                sql += "\r\n [ROLE],\r\n [STATUS], \r\n [APPROVED_BY], \r\n [APPROVED_DATE], \r\n [SUBMITTED_DATE], \r\n [SUBMITTED_BY], \r\n [GENRE], ";
            sql += "\r\n [NAME],MODIFIED_DATE) " +
            "\r\n VALUES  (@EMP_NO, \r\n @MODULE, \r\n @FLOW, \r\n @CATEGORY,\r\n @FILE, \r\n @YEAR, ";
            if (obj.IsSolutionPro)
                sql += "\r\n @ROLE,\r\n @STATUS,\r\n @APPROVED_BY,\r\n @APPROVED_DATE,\r\n @SUBMITTED_DATE,\r\n @SUBMITTED_BY,\r\n @GENRE,";
            // The trailing SELECT CAST(scope_identity() AS int) makes the batch return, in SQL
            // Server, the identity created by this INSERT in the same scope. The "@" replacement
            // leaves it unchanged because it contains no "@".
            sql += "\r\n @NAME,@MODIFIED_DATE); SELECT CAST(scope_identity() AS int)";


            sql = sql.Replace("@", dbconn.ParamSyntax);
            // MODULE, FLOW and CATEGORY are fixed strings. FILE takes ZipFileName, NAME takes
            // FileName, and YEAR takes the integer Year part of Period.
            param = new Dictionary<string, object>()
                    {
                        {dbconn.ParamSyntax + "EMP_NO", obj.EmpNo },  
                        {dbconn.ParamSyntax + "MODULE", "Document" }, 
                        {dbconn.ParamSyntax + "FLOW", "flow" }, 
                        {dbconn.ParamSyntax + "CATEGORY", "Emp" }, 
                        {dbconn.ParamSyntax + "FILE", obj.ZipFileName }, 
                        {dbconn.ParamSyntax + "YEAR", obj.Period.Year }, 
                        {dbconn.ParamSyntax + "NAME", obj.FileName }
                        
                    };

            // With IsSolutionPro the row is recorded as already approved: status "A", submitted
            // and approved by "ADMIN" on today's local date as a yyyy-MM-dd string. GENRE comes
            // from DocType. These seven keys match the seven extra placeholders added above, and
            // without them the query would reference unbound parameters.
            if (obj.IsSolutionPro)
            {
                param.Add(dbconn.ParamSyntax + "ROLE", "hr");
                param.Add(dbconn.ParamSyntax + "STATUS", "A");
                param.Add(dbconn.ParamSyntax + "APPROVED_BY", "ADMIN");
                param.Add(dbconn.ParamSyntax + "APPROVED_DATE", DateTime.Now.ToString("yyyy-MM-dd"));
                param.Add(dbconn.ParamSyntax + "SUBMITTED_DATE", DateTime.Now.ToString("yyyy-MM-dd"));
                param.Add(dbconn.ParamSyntax + "SUBMITTED_BY", "ADMIN");
                param.Add(dbconn.ParamSyntax + "GENRE", obj.DocType);
            }

            // MODIFIED_DATE reuses UPLOAD_DATE, with the same rule that a default value means NULL
            // as in the EDOCUMENT inserts.
            if (obj.UPLOAD_DATE == new DateTime())
                param.Add(dbconn.ParamSyntax + "MODIFIED_DATE", System.DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "MODIFIED_DATE", obj.UPLOAD_DATE);

            try
            {
                // cfgDocID starts at 0 and is filled through ref by ExecuteScalar from the SELECT
                // result. That value is returned only if ErrMsg stays blank.
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref cfgDocID, param);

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

            return cfgDocID;
        }

        public void UpdateCfgDocProFields(EDocument obj, DbConnect dbconn)
        {
            // Changes only GENRE of the CFG_DOC row whose ID is FK_DOC. This lets DocType be
            // written after InsertCfgDoc, which sets GENRE only when IsSolutionPro is true.
            string sql = @"
 UPDATE CFG_DOC 
 SET    [GENRE] = @GENRE
 WHERE  [ID] = @ID ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                    {
                        {dbconn.ParamSyntax + "ID", obj.FK_DOC },  
                        {dbconn.ParamSyntax + "GENRE", obj.DocType }
                        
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

        public void UpdateFkDoc(EDocument document, DbConnect dbconn)
        {
            // Points an existing document, found by FileID, at a CFG_DOC row or detaches it from
            // one.
            string sql = @"
 UPDATE EDOCUMENT
 SET    [FK_CFG_DOC] = @FK_CFG_DOC
 WHERE  [FileID] = @FileID ";

            sql=sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                    {
                        
                        {dbconn.ParamSyntax + "FileID", document.FieldID },
                        
                        
                    };
            try
            {
                // A FK_DOC of -1 marks "no link" and is stored as NULL. Any other value, 0
                // included, is written as given. The key is added inside the try, so finally still
                // clears param if this step fails.
                if (document.FK_DOC == -1)
                    param.Add(dbconn.ParamSyntax + "FK_CFG_DOC", System.DBNull.Value);
                else
                    param.Add(dbconn.ParamSyntax + "FK_CFG_DOC", document.FK_DOC);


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
        /// update edoucment
        /// </summary>
        public void UpdateEdoucment(EDocument document, DbConnect dbconn)
        {
            // Replaces the stored file bytes and size of the document found by FileID. Name,
            // extension, employee, upload date and CFG_DOC link stay as they were.
            string sql = @"
 UPDATE EDOCUMENT
 SET    [FILECONTENT] = @FILECONTENT, [FileSize]=@FileSize
 WHERE  [FileID] = @FileID ";

            sql=sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                    {
                        {dbconn.ParamSyntax + "FileID", document.FieldID },
                        {dbconn.ParamSyntax + "FileSize", document.filesize },
                        {dbconn.ParamSyntax + "FILECONTENT", document.FileContent },
                        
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
