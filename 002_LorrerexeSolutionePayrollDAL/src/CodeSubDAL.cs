/*
 * Maintains sub-codes in CODE_SUB, each filed under a main code (M_CODE) and a type (M_TYPE). It
 * also looks up an employee number whose record in another table refers to a sub-code. Insert
 * writes a full row, while Update, UpdateIsActive and Delete act on a single row chosen by ID. The
 * two Load methods read by main code and type, optionally narrowed to one sub-code. Every method
 * runs on the caller's DbConnect inside its current transaction and turns a non-empty ErrMsg into
 * an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil.Utility;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class CodeSubDAL
    {
        public const string tablename = "CODE_SUB";
        public CodeSubDAL() { }

        /// <summary>
        /// Writes one row with all six columns taken from obj; ID is not in the column list, so
        /// obj.ID is not used here.
        /// </summary>
        public void Insert(CodeSubBO obj, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            string strSQL = @" INSERT INTO CODE_SUB (M_CODE,S_CODE,S_DESC,M_TYPE,S_CODE_ID,IS_ACTIVE) VALUES(@M_CODE,@S_CODE,@S_DESC,@M_TYPE,@S_CODE_ID,@IS_ACTIVE)";

            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "M_CODE", obj.M_CODE}
                        ,{dbconn.ParamSyntax + "S_CODE", obj.S_CODE }
                        ,{dbconn.ParamSyntax + "S_DESC", obj.S_DESC }
                        ,{dbconn.ParamSyntax + "M_TYPE", obj.M_TYPE }
                        ,{dbconn.ParamSyntax + "S_CODE_ID", obj.S_CODE_ID }
                        ,{dbconn.ParamSyntax + "IS_ACTIVE", obj.IS_ACTIVE }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                // An empty ErrMsg after the call means the statement succeeded; any text is
                // rethrown as an exception carrying that message.
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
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
        /// Changes only S_DESC. M_CODE, S_CODE, M_TYPE and IS_ACTIVE of the row with obj.ID keep
        /// their stored values.
        /// </summary>
        public void Update(CodeSubBO obj, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            string strSQL = @" UPDATE CODE_SUB SET S_DESC=@S_DESC WHERE ID=@ID";

            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "S_DESC", obj.S_DESC}
                        ,{dbconn.ParamSyntax + "ID", obj.ID }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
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
        /// Writes obj.IS_ACTIVE to the row with obj.ID and leaves every other column as stored.
        /// </summary>
        public void UpdateIsActive(CodeSubBO obj, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            string strSQL = @" UPDATE CODE_SUB SET IS_ACTIVE=@IS_ACTIVE WHERE ID=@ID";

            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "IS_ACTIVE", obj.IS_ACTIVE}
                        ,{dbconn.ParamSyntax + "ID", obj.ID }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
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
        /// Removes the row by obj.ID alone and ignores every other field of obj. Whether the
        /// sub-code is still referenced is checked only by CheckAlreadyInUsedInEmpPros, which is a
        /// separate call.
        /// </summary>
        public void Delete(CodeSubBO obj, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            string strSQL = @" DELETE FROM CODE_SUB  WHERE ID=@ID";

            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", obj.ID }
            };
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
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
        /// Returns every sub-code under one main code and type. Both values must match, so the same
        /// M_CODE under a different M_TYPE is excluded, and with no match the table comes back
        /// empty.
        /// </summary>
        public DataTable LoadSubCodeByMainCode(CodeSubBO obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> param = new Dictionary<string, object>();
            string strSQL = "SELECT * FROM CODE_SUB WHERE M_CODE=@M_CODE "+
                " AND M_TYPE = @M_TYPE";
            // Rewrites the "@" placeholders to the connection's prefix so they line up with the
            // dictionary keys built below.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "M_CODE", obj.M_CODE}
                        ,{dbconn.ParamSyntax + "M_TYPE", obj.M_TYPE }
            };
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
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

        /// <summary>
        /// Adds S_CODE to the filter, so the result holds the row or rows for one sub-code within a
        /// main code and type. An empty table means that combination is not present.
        /// </summary>
        public DataTable LoadSubCodeByMainCodeAndSubCode(CodeSubBO obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> param = new Dictionary<string, object>();
            string strSQL = "SELECT * FROM CODE_SUB WHERE M_CODE=@M_CODE " +
                " AND M_TYPE = @M_TYPE AND S_CODE=@S_CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "M_CODE", obj.M_CODE}
                        ,{dbconn.ParamSyntax + "M_TYPE", obj.M_TYPE }
                        ,{dbconn.ParamSyntax + "S_CODE", obj.S_CODE }
            };
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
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

        /// <summary>
        /// Looks up the employee number that refers to obj.S_CODE_ID, searching the table that
        /// belongs to the sub-code's type.
        /// </summary>
        public string CheckAlreadyInUsedInEmpPros(CodeSubBO obj, DbConnect dbconn)
        {
            string EmpNo = string.Empty;
            Dictionary<string, object> param = new Dictionary<string, object>();
            string TableName = string.Empty;
            string FieldName = string.Empty;
            // "PRO" maps to EMP_PROS.SUB_PRO_CODE and "TER" to
            // TERMINATION.SUB_REASON_TERMINATE_CODE. These are the only two M_TYPE values that set
            // a table and column; any other value leaves both strings empty.
            if (obj.M_TYPE == "PRO")
            {
                TableName = "EMP_PROS";
                FieldName = "SUB_PRO_CODE";
            }
            if (obj.M_TYPE == "TER")
            {
                TableName = "TERMINATION";
                FieldName = "SUB_REASON_TERMINATE_CODE";
            }
            // Table and column names are concatenated into the text because SQL parameters can
            // only carry values; only S_CODE_ID is bound as a parameter.
            string strSQL = "SELECT EMP_NO FROM " + TableName + " WHERE " + FieldName + "=@S_CODE_ID ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "S_CODE_ID", obj.S_CODE_ID}
            };
            try
            {
                // EmpNo starts as string.Empty and is passed by reference for ExecuteScalar to
                // fill with the EMP_NO it reads.
                dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref EmpNo, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;                
            }
            finally
            {
                param = null;
            }

            return EmpNo;
        }
    }
}
