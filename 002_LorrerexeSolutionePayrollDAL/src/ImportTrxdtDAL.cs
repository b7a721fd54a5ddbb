/*
 * Keeps the IMPORTTRXDT rows that tie an import column sequence to an allowance pay code. Insert
 * and Update copy the allowance's Code, CalcType and RateType into the row. Delete removes all
 * rows of one pay code. The two scalar reads return a COLUMNSEQ value for a pay code and the next
 * sequence number above the current highest. Each method runs on the caller's dbconn with
 * dbconn.dbTrans and turns a non-blank dbconn.ErrMsg into an Exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class ImportTrxdtDAL
    {
        /// <summary>
        /// Rebuilt by each parameterised method and set back to null in finally.
        /// </summary>
        private Dictionary<string, Object> param;
        public const string tablename = "IMPORTTRXDT";

        public ImportTrxdtDAL()
        {

        }
        public void Insert(ImportTransaction importtrax,DbConnect dbconn)
        {
            // importtrax.Allowance must be set, since four of the seven values come from it.
            string sql = @"INSERT INTO IMPORTTRXDT
 ([TEMPID],[COLUMNSEQ],[COLUMNDESC],[FIELDCODE],[PAYCODE],[TABLETYPE],[RATETYPE])
 Values( 
 @TEMPID,@COLUMNSEQ,@COLUMNDESC,@FIELDCODE,@PAYCODE,@TABLETYPE,@RATETYPE
 ) ";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "TEMPID", importtrax.TempID);
            param.Add(dbconn.ParamSyntax + "COLUMNSEQ", importtrax.Columnseq);
            // COLUMNDESC and PAYCODE both receive the allowance Code, so rows written here hold
            // the same value in both columns; FIELDCODE takes CalcType.
            param.Add(dbconn.ParamSyntax + "COLUMNDESC", importtrax.Allowance.Code);
            param.Add(dbconn.ParamSyntax + "FIELDCODE", importtrax.Allowance.CalcType);
            param.Add(dbconn.ParamSyntax + "PAYCODE", importtrax.Allowance.Code);
            param.Add(dbconn.ParamSyntax + "TABLETYPE", importtrax.TableType);           
            param.Add(dbconn.ParamSyntax + "RATETYPE", importtrax.Allowance.RateType);
          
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

        public void Delete(Allowance allowance, DbConnect dbconn)
        {
            // Removes every column mapping of the allowance, matching on PAYCODE.
            string sql = @"DELETE FROM IMPORTTRXDT WHERE PAYCODE = @CODE";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CODE", allowance.Code);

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
        /// Method to check whether any column seq have been mapped for an allowance from import transaction data
        /// </summary>
        /// <param name="allowance"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public int CountByAllowanceCode(Allowance allowance, DbConnect dbconn)
        {
            // Stays 0 unless ExecuteScalar writes a value into it through the ref argument.
            int retValue = 0;
            DataTable dttemp = new DataTable();
            // Reads the COLUMNSEQ values recorded under the allowance's pay code.
            string sql = "SELECT COLUMNSEQ FROM IMPORTTRXDT WHERE PAYCODE=@PAYCODE";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "PAYCODE", allowance.Code);

            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref retValue,param);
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
            return retValue;
        }

        /// <summary>
        /// Method to get latest Column Sequence
        /// </summary>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public string GetLatestColumnSequenceFromImportTrxdt(DbConnect dbconn)
        {
            // This is the highest sequence plus one, for example 7 when the largest stored
            // COLUMNSEQ is 6. On an empty table MAX returns NULL, which is taken as 0, so the
            // result is 1.
            string sql = "SELECT COLUMNSEQ = COALESCE(MAX(COLUMNSEQ), 0)  + 1 FROM IMPORTTRXDT";
           
            string lastseq = "";
            try
            {
                // The result arrives as a string through the ref argument. This statement has no
                // parameters, so the overload without a dictionary is used.
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref lastseq);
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

            return lastseq;
        } 

        /// <summary>
        /// Method to Update
        /// </summary>
        /// <param name="importtrax"></param>
        /// <param name="dbconn"></param>
        public void Update(ImportTransaction importtrax, DbConnect dbconn)
        {
            // Locates the row by COLUMNSEQ alone, so the sequence number identifies a mapping.
            // TEMPID, TABLETYPE and PAYCODE keep their stored values.
            string sql = @"UPDATE IMPORTTRXDT
 SET [COLUMNDESC]=@COLUMNDESC,[FIELDCODE]=@FIELDCODE,[RATETYPE]=@RATETYPE WHERE COLUMNSEQ=@COLUMNSEQ";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>();           
            param.Add(dbconn.ParamSyntax + "COLUMNDESC", importtrax.Allowance.Code);
            param.Add(dbconn.ParamSyntax + "FIELDCODE", importtrax.Allowance.CalcType);
            param.Add(dbconn.ParamSyntax + "PAYCODE", importtrax.Allowance.Code);                        
            param.Add(dbconn.ParamSyntax + "RATETYPE", importtrax.Allowance.RateType);
            // If no row has this COLUMNSEQ, the UPDATE changes nothing.
            param.Add(dbconn.ParamSyntax + "COLUMNSEQ", importtrax.Columnseq);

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
