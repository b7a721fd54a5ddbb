/*
 * Reads web API configuration for the payroll system from four sources. General info comes from
 * the SP_GET_WEBAPI_INFO stored procedure, and a single parameter value comes from WEB_API_PARAM
 * joined to its WEB_API_SETUP row. GetAPIConnectionInfo returns the setup-and-parameter rows for
 * an API name, and GetCredential returns credential rows from WEB_API_CREDENTIAL. GetInfo and
 * GetParamValue run on the DbConnect passed to each call, while GetAPIConnectionInfo and
 * GetCredential query through the one given to the constructor. Every method stores its values in
 * the shared param field, throws on a non-empty ErrMsg and clears param in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class WebAPIDAL
    {
        private Dictionary<string, object> param;

        /// <summary>
        /// Connection stored at construction; the methods that query through it throw a
        /// NullReferenceException if null was passed in, since they read its ParamSyntax first.
        /// </summary>
        private DbConnect dbConn = null;

        public WebAPIDAL(DbConnect dbconn)
        {
            dbConn = dbconn;
        }

        /// <summary>
        /// Passes TYPE and CLIENT, keyed with the ParamSyntax prefix, to SP_GET_WEBAPI_INFO and
        /// returns whatever result table the procedure fills.
        /// </summary>
        public DataTable GetInfo(string type, string client, DbConnect dbconn)
        {
            string sql = string.Empty;
            DataTable temptb = new DataTable();

            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "TYPE", type }, { dbconn.ParamSyntax + "CLIENT", client } };
            try
            {
                dbconn.ExecuteStoredProcedure("SP_GET_WEBAPI_INFO", temptb, param);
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
                this.param = null;
            }


            return temptb;
        }

        /// <summary>
        /// Looks up the VALUE of parameter paramName under the setup row matching both apiName and
        /// client; because of the inner join, a parameter only counts when its WEBAPI_ID points at
        /// such a setup row.
        /// </summary>
        public string GetParamValue(string apiName, string client, string paramName, DbConnect dbconn)
        {
            string sql = string.Empty;
            string strRiskLevel = string.Empty;

            sql = @"SELECT P.[VALUE] FROM WEB_API_PARAM P INNER JOIN WEB_API_SETUP S ON 
 P.WEBAPI_ID = S.ID WHERE 
 S.API_NAME = @APINAME AND S.CLIENT = @CLIENT AND P.PARAM = @PARAMNAME";
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "APINAME", apiName }, { dbconn.ParamSyntax + "CLIENT", client }, { dbconn.ParamSyntax + "PARAMNAME", paramName } };

            try
            {
                // ExecuteScalar writes the result into strRiskLevel by reference; the variable
                // starts as string.Empty, which is what is returned if the call leaves it
                // unchanged.
                dbconn.ExecuteScalar(sql, false, ref strRiskLevel, param);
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
                this.param = null;
            }


            return strRiskLevel;
        }

        /// <summary>
        /// Returns one row per parameter of every setup row with this API name, across all clients
        /// because CLIENT is not filtered; SELECT * puts the columns of both tables side by side.
        /// </summary>
        public DataTable GetAPIConnectionInfo(string apiName)
        {
            string sql = string.Empty;
            DataTable temptb = new DataTable();

            param = new Dictionary<string, object>() { { dbConn.ParamSyntax + "API_NAME", apiName } };
            try
            {
                sql = @"
 SELECT *
 FROM WEB_API_SETUP AS S 
 INNER JOIN WEB_API_PARAM AS P
 ON S.ID = P.WEBAPI_ID
 WHERE API_NAME = @API_NAME ";
                dbConn.FillTable(sql, false, ref temptb, param);
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }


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
        /// Returns all credential rows for the API name and client pair; an empty table means none
        /// are stored.
        /// </summary>
        public DataTable GetCredential(string apiName, string client, DbConnect dbconn)
        {
            string sql = string.Empty;
            DataTable temptb = new DataTable();

            param = new Dictionary<string, object>() { { dbConn.ParamSyntax + "API_NAME", apiName }, { dbConn.ParamSyntax + "CLIENT", client } };
            try
            {
                sql = @"
 SELECT *
 FROM WEB_API_CREDENTIAL  
 WHERE API_NAME = @API_NAME 
 AND CLIENT = @CLIENT";
                dbConn.FillTable(sql, false, ref temptb, param);
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }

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
    }
}
