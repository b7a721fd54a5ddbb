/*
 * Writes, deletes and reads rows of the LOG_SYSTEM table. LogSystem_Insert stores one log entry
 * taken from a Log_System object. LogSystem_DeleteByCategory clears all entries for a category and
 * period. LogSystemReport_GetAllByCategoryandLogType returns the entries that match a log type,
 * category and period. Each method rewrites '@' placeholders to the connection's ParamSyntax and
 * trims the text values it binds.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class LogSystemDAL
    {
        /// <summary>
        /// Shared by all methods and reassigned at each call; only LogSystem_Insert resets it to
        /// null afterwards.
        /// </summary>
        private Dictionary<string, object> param = null;
        public const string tablename = "LOG_SYSTEM";
        public LogSystemDAL()
        {

        }
        public void LogSystem_DeleteByCategory(string CATEGORY, string Period, DbConnect dbconn)
        {
            string sql = "DELETE FROM LOG_SYSTEM  where CATEGORY=@CATEGORY AND Period=@Period";
            // Turns every '@' into dbconn.ParamSyntax so the placeholders match the dictionary
            // keys, which are built with the same prefix.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // Both values are trimmed before binding; Trim on a null argument throws
            // NullReferenceException.
            param = new Dictionary<string, object>{{dbconn.ParamSyntax+"CATEGORY", CATEGORY.Trim()},{dbconn.ParamSyntax+"Period", Period.Trim()}};

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }


        }

        public void LogSystem_Insert(Log_System logsystem, DbConnect dbconn)
        {
            string sql = @"INSERT INTO Log_System 
 ([USERID],[CATEGORY],[SUB_CATEGORY],[ACTION],[LOGTYPE],[MESSAGE],[STACK_TRACE],[TIMESTAMP],[PERIOD],[CYCLE])
 Values 
(@USERID,@CATEGORY,@SUB_CATEGORY,@ACTION,@LOGTYPE,@MESSAGE,@STACK_TRACE,@TIMESTAMP,@PERIOD,@CYCLE) ";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // Every member except TIMESTAMP is converted with ToString and trimmed, so a null
            // member throws NullReferenceException before the insert runs; TIMESTAMP is bound as
            // its own value.
            param = new Dictionary<string, object>{
                {dbconn.ParamSyntax+"USERID", logsystem.USERID.ToString().Trim()},
                {dbconn.ParamSyntax+"CATEGORY", logsystem.CATEGORY.ToString().Trim()},
                {dbconn.ParamSyntax+"SUB_CATEGORY", logsystem.SUB_CATEGORY.ToString().Trim()},
                {dbconn.ParamSyntax+"ACTION", logsystem.ACTION.ToString().Trim()},
                {dbconn.ParamSyntax+"LOGTYPE", logsystem.LOGTYPE.ToString().Trim()},
                {dbconn.ParamSyntax+"MESSAGE", logsystem.MESSAGE.ToString().Trim()},
                {dbconn.ParamSyntax+"STACK_TRACE", logsystem.STACK_TRACE.ToString().Trim()},
                {dbconn.ParamSyntax+"TIMESTAMP", logsystem.TIMESTAMP},
                {dbconn.ParamSyntax+"PERIOD", logsystem.Period.ToString().Trim()},
                {dbconn.ParamSyntax+"CYCLE", logsystem.Cycle.ToString().Trim()}
                };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                // A non-empty ErrMsg from DbConnect is raised as an Exception, so a failed log
                // write reaches the caller.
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
        public DataTable LogSystemReport_GetAllByCategoryandLogType(string Category, string LogType, string Period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            string sql = "SELECT * FROM Log_System where LOGTYPE=@LogType AND Category=@Category AND Period=@Period";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // These keys differ in case from the column names but match the placeholders in the
            // statement, and binding depends only on that match.
            param = new Dictionary<string, object>{{dbconn.ParamSyntax+"LogType", LogType.Trim()},{dbconn.ParamSyntax+"Category", Category.Trim()},{dbconn.ParamSyntax+"Period", Period.Trim()}};

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
       
    }
}
