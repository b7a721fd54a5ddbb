/*
 * Logs API import requests and responses and looks up active API keys by client. Insert and
 * GetApiKey each build their parameter set in the shared param field, rewrite '@' to the
 * connection's prefix, run the SQL, and raise a non-empty ErrMsg as an exception. In both methods
 * param is cleared in finally.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data;
using ObjectLayer.BO;

namespace DataAccess
{
    public class ImportApiDAL
    {
        Dictionary<string, object> param = null;
        DbConnect dbConn = null;

        public ImportApiDAL()
        {
        }

        /// <summary>
        /// Either returns true or throws, so callers never see false.
        /// </summary>
        public bool Insert(ImportApi status, DbConnect dbconn)
        {
            try
            {
                string q = @"INSERT INTO [dbo].[IMPORT_API] ([IMPORT_TYPE],[REQUEST_DATA],[RESPONSE_DATA],[RECEIVED_DATETIME],[RESPONSE_DATETIME])
 VALUES(@IMPORT_TYPE, @REQUEST_DATA, @RESPONSE_DATA,@RECEIVED_DATETIME, @RESPONSE_DATETIME) ";

                param = new Dictionary<string, object>()
                {
                    { dbconn.ParamSyntax + "IMPORT_TYPE", status.ImportType },
                    { dbconn.ParamSyntax + "REQUEST_DATA", status.RequestData },
                    { dbconn.ParamSyntax + "RESPONSE_DATA", status.ResponseData},
                    { dbconn.ParamSyntax + "RECEIVED_DATETIME", status.ReceivedDateTime },
                    { dbconn.ParamSyntax + "RESPONSE_DATETIME", status.ResponseDateTime }
                }; q = q.Replace("@", dbconn.ParamSyntax);
                
                dbconn.ExecuteNonQuery(q, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                return true;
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

        public string GetApiKey(string ClientId, DbConnect dbconn)
        {
            try
            {
                string ApiKey = string.Empty;
                string q = @"SELECT ApiKey FROM WEBAPIKEY WHERE ClientId = @ClientId AND IsActive = 1;";

                param = new Dictionary<string, object>()
                    {
                        { dbconn.ParamSyntax + "ClientId", ClientId },
                    }; q = q.Replace("@", dbconn.ParamSyntax);
                DataTable dt = new DataTable();
                // Runs with false rather than dbconn.dbTrans, unlike Insert.
                dbconn.FillTable(q, false, ref dt, param);

                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // Only the first row is used if a client has several active keys; with no row the
                // result stays string.Empty.
                if (dt.Rows.Count > 0)
                    ApiKey = dt.Rows[0].Field<string>("ApiKey").ToString();

                return ApiKey;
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
