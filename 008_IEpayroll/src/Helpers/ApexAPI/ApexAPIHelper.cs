/*
 * Reads and writes rows of the APEXAPI table and reads IRASAPI_SETUP, choosing the SQL text from
 * idbms.DBMSType. Each method copies its values into a parameter dictionary whose keys carry the
 * placeholder prefix of the chosen database, colon or @, then runs the statement through OpenTable
 * or ExecuteNonQuery on the same IDBMS. Callers give bare column names as keys, and the helper
 * adds the prefix. Any exception is caught and rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DB.Helpers.Repository;

namespace IEpayroll.Helpers.ApexAPI
{
    public class ApexAPIHelper
    {
        /// <summary>
        /// Fetches the setup rows for one code. A null code is bound as an empty string. Only the
        /// SQL Server branch sets query text.
        /// </summary>
        public DataTable LoadApiSetup(IDBMS idbms, string code)
        {
            string q = string.Empty;
            DataTable dt = new DataTable();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SQLServer:
                        q = "SELECT * FROM IRASAPI_SETUP WHERE CODE = @CODE";
                        parameters.Add("@CODE", code ?? string.Empty);
                        break;
                }
                dt = idbms.OpenTable(q, null, parameters);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return dt;
        }

        public DataTable LoadApexApi(IDBMS idbms, Dictionary<string, object> param)
        {
            string q = string.Empty;
            DataTable dt = new DataTable();
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SQLServer:
                        q = @"SELECT * FROM APEXAPI 
 WHERE COMPANY_CODE = @COMPANY_CODE AND PERIOD = @PERIOD AND USERID = @USERID AND SUB_STATUS = 'G'";
                        break;
                }
                foreach (KeyValuePair<string, object> pair in param)
                {
                    dictionary.Add("@" + pair.Key, pair.Value);
                }
                dt = idbms.OpenTable(q, "dtApex", dictionary);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return dt;
        }

        /// <summary>
        /// Overload keyed by company code. TOP 1 returns at most one row with SUB_STATUS 'P' and
        /// STATUSCODE '00'. There is no ORDER BY, so which matching row comes back is left to the
        /// database.
        /// </summary>
        public DataTable LoadApexApi(IDBMS idbms, string code)
        {
            string q = string.Empty;
            DataTable dt = new DataTable();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.MySQL:
                        break;
                    case RepositoryType.SQLServer:
                        q = @"SELECT TOP 1 * FROM APEXAPI WHERE SUB_STATUS = 'P' AND STATUSCODE = '00'" +
                            " AND COMPANY_CODE = @COMPANY_CODE";
                        parameters.Add("@COMPANY_CODE", code ?? string.Empty);
                        break;
                }
                dt = idbms.OpenTable(q, null, parameters);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return dt;
        }

        public int InsertApexApi(IDBMS idbms, Dictionary<string, object> param)
        {
            string q = string.Empty;
            // sParam starts as ':' and becomes '@' for SQL Server. It is used in both the SQL text
            // and the dictionary keys, so the two prefixes match.
            string sParam = ":";
            int retValue;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                // The ten columns and ten placeholders pair up by position, so the two strings
                // must be changed together.
                string qfield = @"COMPANY_CODE,[PERIOD],BATCH,DOCUMENTID,DOCUMENTDATA,SUB_STATUS,STATUSCODE,[MESSAGE],USERID,SUB_DATE";
                string qvalue = @":COMPANY_CODE,:PERIOD,:BATCH,:DOCUMENTID,:DOCUMENTDATA,:SUB_STATUS,:STATUSCODE,:MESSAGE,:USERID,:SUB_DATE";
                switch (idbms.DBMSType)
                {
                    case RepositoryType.SystemDotData:
                        q = @"INSERT INTO APEXAPI(" + qfield + @") VALUES (" + qvalue + ")";
                        break;
                    case RepositoryType.SQLServer:
                        sParam = "@";
                        // Replace turns every ':' in qvalue into '@', e.g. ':COMPANY_CODE' becomes
                        // '@COMPANY_CODE'.
                        q = @"INSERT INTO APEXAPI(" + qfield + @") VALUES (" + qvalue.Replace(":", sParam) + ")";
                        break;
                }
                foreach (KeyValuePair<string, object> pair in param)
                {
                    dictionary.Add(sParam + pair.Key, pair.Value);
                }
                retValue = idbms.ExecuteNonQuery(q, dictionary);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return retValue;
        }

        /// <summary>
        /// Sets SUB_STATUS to 'S' on a submitted row. The two forms find the row differently.
        /// SystemDotData matches on COMPANY_CODE, PERIOD, BATCH and DOCUMENTID and sets only
        /// STATUSCODE. SQL Server matches on RECORDID and also sets MESSAGE. param must therefore
        /// carry the bare keys of whichever form runs.
        /// </summary>
        public int UpdateApexApi(IDBMS idbms, Dictionary<string, object> param)
        {
            string q = string.Empty;
            string sParam = ":";
            int retValue;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                switch (idbms.DBMSType)
                {
                    case RepositoryType.MySQL:
                        break;
                    case RepositoryType.SystemDotData:
                        q = @"UPDATE APEXAPI SET SUB_STATUS = 'S', STATUSCODE = :STATUSCODE WHERE COMPANY_CODE = :COMPANY_CODE " +
                            "AND PERIOD = :PERIOD  AND BATCH = :BATCH  AND DOCUMENTID = :DOCUMENTID;";
                        break;
                    case RepositoryType.SQLServer:
                        sParam = "@";
						q = @"UPDATE APEXAPI SET SUB_STATUS = 'S', STATUSCODE = @STATUSCODE, MESSAGE = @MESSAGE WHERE RECORDID = @RECORDID;";
                        break;
                }
                foreach (KeyValuePair<string, object> pair in param)
                {
                    dictionary.Add(sParam + pair.Key, pair.Value);
                }
                retValue = idbms.ExecuteNonQuery(q, dictionary);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return retValue;
        }
    }
}
