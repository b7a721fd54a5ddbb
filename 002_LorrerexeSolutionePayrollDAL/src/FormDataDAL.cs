/*
 * Saves, reads and clears per-user rows in the FormData table, each row holding one control name
 * and its value for a named form. LoadByForm returns every row for a form name and user ID, Insert
 * adds one control/value row, and Delete removes all rows for that form and user. Every method
 * builds a parameter dictionary whose keys carry the connection's ParamSyntax prefix. After each
 * DbConnect call, a non-empty ErrMsg is turned into an Exception.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class FormDataDAL
    {
        public const string tablename = "FormData";
        /// <summary>
        /// Reassigned by every method; Insert and Delete reset it to null in their finally blocks.
        /// </summary>
        private Dictionary<string, object> param = null;
        private string sql = "";
        public FormDataDAL()
        {
        }
        public DataTable LoadByForm(string FormName, string UserID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            sql = "SELECT * FROM FormData WHERE FORMNAME=@FORMNAME AND USERID=@USERID";
           
            param = new Dictionary<string, object>{{dbconn.ParamSyntax+"FORMNAME", FormName},{dbconn.ParamSyntax+"USERID", UserID}};

            try
            {
                dbconn.FillTable(sql,dbconn.dbTrans, dt, param);   
                // DbConnect reports a failed statement through ErrMsg, so a non-empty message is
                // raised as an Exception and the caller never gets a half-filled table.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        public void Insert(string FormName, string FormControl, string FormValue, string UserID, DbConnect dbconn)
        {
            sql = @" INSERT INTO FormData
 ([Control]
 ,[ControlValue]
 ,[FormName]
 ,[UserID])
 VALUES
 (@Control,
 @ControlValue,
 @FormName,
 @UserID)";
            // Rewrites every '@' in the statement to the connection's prefix, so the placeholders
            // match the keys built below with the same prefix.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                { dbconn.ParamSyntax+"Control", FormControl},
                { dbconn.ParamSyntax+"ControlValue", FormValue},
                { dbconn.ParamSyntax+"FormName", FormName},
                { dbconn.ParamSyntax+"UserID", UserID}
                };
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
            { param = null; }
        }

        public void Delete(string FormName, string UserID, DbConnect dbconn)
        {
            // This local sql shadows the sql field, so the field keeps whatever the last
            // LoadByForm or Insert call left in it.
            string sql = "DELETE FROM FormData WHERE FORMNAME = @FORMNAME AND USERID = @USERID";
            param = new Dictionary<string, object>{{ dbconn.ParamSyntax+"FORMNAME", FormName},{dbconn.ParamSyntax+"USERID", UserID}};

            try
            {
                dbconn.ExecuteNonQuery(sql,dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
        }
    }
}
