/*
 * Logs and reads the outcome of web API calls in WEB_API_STATUS. Insert writes one row per call
 * from a WebAPIStatus object, and LoadByApiNameAndPeriod returns the history for an API name and
 * period, newest trigger first. Both methods run on the DbConnect passed to them with its dbTrans
 * and swap '@' placeholders for ParamSyntax. They hold their values in the shared param field
 * until finally clears it and rethrow a non-empty ErrMsg as an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class WebAPIStatusDAL
    {
        private Dictionary<string, object> param;

        public const string tablename = "WEB_API_STATUS";

        private DbConnect dbConn = null;

        public WebAPIStatusDAL(DbConnect dbconn)
        {
            dbConn = dbconn;
        }

        /// <summary>
        /// Load record 
        /// </summary>
        public DataTable LoadByApiNameAndPeriod(string apiName, string period, DbConnect dbconn)
        {
            DataTable temptb = new DataTable();
            // TRIGGER_ON DESC puts the latest call in the first row, so row 0 is the most recent
            // status for the API name and period.
            string sql = @"SELECT STATUS_CODE,[RESPONSE_JSON],ARGUMENT,TRIGGER_ON,RESPONSE_ON FROM WEB_API_STATUS 
 WHERE API_NAME = @API_NAME AND [PERIOD] = @PERIOD
 ORDER BY TRIGGER_ON DESC";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "API_NAME", apiName }, { dbconn.ParamSyntax + "PERIOD", period } };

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

        /// <summary>
        /// Insert new web api status data
        /// </summary>
        public bool Insert(WebAPIStatus status, DbConnect dbconn)
        {
            try
            {
                // A null or empty ApiName or ResponseJson drops out of the statement entirely, so
                // that column takes the table default or NULL rather than an empty string.
                var hasAPIName = !String.IsNullOrEmpty(status.ApiName);
                var hasResponseJson = !String.IsNullOrEmpty(status.ResponseJson);

                // The column list, the VALUES list and the parameter dictionary must stay in step:
                // 14 fixed columns plus up to 2 optional ones. For example, with ApiName "X" and
                // no ResponseJson the statement has 15 columns, with API_NAME right after CLIENT
                // and RESPONSE_JSON left out.
                string sql = "INSERT INTO WEB_API_STATUS (TYPE, CLIENT, " + (hasAPIName ? "API_NAME," : "") + " STATUS_CODE, STATUS, MESSAGE, DETAILED_MESSAGE, ARGUMENT," + (hasResponseJson ? "RESPONSE_JSON," : "") + "TRIGGER_ON, RESPONSE_ON, IS_TIMEOUT, IS_RETRIGGER_REQUIRED, PERIOD, CYCLE_SELECTION, USERID) \n VALUES(@TYPE, @CLIENT," + (hasAPIName ? "@API_NAME," : "") + " @STATUS_CODE, @STATUS, @MESSAGE, @DETAILED_MESSAGE, @ARGUMENT," + (hasResponseJson ? "@RESPONSE_JSON," : "") + "@TRIGGER_ON, @RESPONSE_ON, @IS_TIMEOUT, @IS_RETRIGGER_REQUIRED, @PERIOD, @CYCLE_SELECTION, @USERID) ";

                param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax+ "TYPE",status.WebApiType},
                {dbconn.ParamSyntax+ "CLIENT",status.ClientName},
                {dbconn.ParamSyntax+ "STATUS_CODE",status.StatusCode},
                {dbconn.ParamSyntax+ "STATUS",status.Status},
                {dbconn.ParamSyntax+ "MESSAGE",status.Message},
                {dbconn.ParamSyntax+ "DETAILED_MESSAGE",status.DetailedMessage},
                {dbconn.ParamSyntax+ "ARGUMENT",status.Argument},
                {dbconn.ParamSyntax+ "TRIGGER_ON",status.TriggerOn},
                {dbconn.ParamSyntax+ "RESPONSE_ON",status.ResponseOn},
                {dbconn.ParamSyntax+ "IS_TIMEOUT",status.IsTimeOut},
                {dbconn.ParamSyntax+ "IS_RETRIGGER_REQUIRED",status.IsRetriggerRequired},
                {dbconn.ParamSyntax+ "PERIOD",status.Period},
                {dbconn.ParamSyntax+ "CYCLE_SELECTION",status.CycleSelection},
                {dbconn.ParamSyntax+ "USERID",status.UserId}
                };

                // Optional values are added only under the same conditions that put their
                // placeholders into the SQL, so each placeholder has exactly one matching key.
                if (hasAPIName) param.Add(dbconn.ParamSyntax + "API_NAME", status.ApiName);
                if (hasResponseJson) param.Add(dbconn.ParamSyntax + "RESPONSE_JSON", status.ResponseJson);

                // Replacement runs after the string is fully built so the optional placeholders
                // are converted too.
                sql = sql.Replace("@", dbconn.ParamSyntax);

                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                // Any failure leaves through the exception path, so true is the only value this
                // method returns.
                return true;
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
    }
}
