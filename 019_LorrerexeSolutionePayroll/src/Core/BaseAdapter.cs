using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// The ePayroll BaseAdapter (Adapters.BaseAdapter of 006) as the pages reach it through the Core
    /// namespace, with the setup reads they add: setup descriptions (CFG_PARAM; E_SETUP0 for ePayroll),
    /// setup values as stored and a
    /// payroll profile's row; the licence's head count (the HEADCOUNT table of the licence company's
    /// database) and the employees it is counted against; the database's script version (TS_VERSION,
    /// TS_VERSION_DETAIL) and the update scripts of ~/Maintain.
    /// </summary>
    public partial class BaseAdapter : Lorrerex.eSolution.ePayroll.Adapters.BaseAdapter
    {
        /// <summary>
        /// DESCRIPTION of the CFG_PARAM row of sCode in sModule (module ePayroll: MEMO of E_SETUP0's), or "".
        /// </summary>
        public string LoadCfgParamDesc(string sCode, string sModule)
        {
            return LoadSetupParamDesc(sCode, sModule);
        }

        public string LoadSetupParamNoUpper(string sCode, string sModule)
        {
            return LoadSetupParam(sCode, sModule);
        }

        public string LoadSetupParamDescNoUpper(string sCode, string sModule)
        {
            return LoadSetupParamDesc(sCode, sModule);
        }

        /// <summary>
        /// The rows of the profile sProfileCode in the profile table sTable (PAYPARA1); null when the
        /// database cannot be reached (ErrMsg tells why).
        /// </summary>
        public DataTable LoadPayPara1ByProfile(string sProfileCode, string sTable)
        {
            DbConnect dbConn = new DbConnect();
            if (!dbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken))
            {
                sErrMsg = dbConn.ErrMsg;
                return null;
            }
            try
            {
                DataTable dt = new DataTable(sTable);
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("@PROFILECODE", sProfileCode);
                dbConn.FillTable("SELECT * FROM " + sTable + " WHERE PROFILECODE = @PROFILECODE", dbConn.dbTrans, dt, parameters);
                return dt;
            }
            finally
            {
                dbConn.CloseConnection();
            }
        }

        /// <summary>
        /// The HEADCOUNT rows of type sType ("H" head count, "U" user licence) in the database of
        /// sCompany, on the page's connection; false (DbConn.ErrMsg tells why) when the table cannot
        /// be read.
        /// </summary>
        public bool GetHeadCount(ref DbConnect DbConn, string sCompany, string sType, ref DataTable dtTable)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("@TYPE", sType);
            dtTable = new DataTable("tblHeadCount");
            bResult = DbConn.FillTable("SELECT * FROM [" + (sCompany ?? "").Replace("]", "]]") + "].DBO.HEADCOUNT WHERE [TYPE] = @TYPE", DbConn.dbTrans, dtTable, parameters);
            if (!bResult) sErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// GetHeadCount on its own connection to the database of sCompany (the licence company's
        /// database on the same server as the signed-in user's).
        /// </summary>
        public bool GetAzureHeadCountTable(string sCompany, string sType, ref DataTable dtTable)
        {
            DbToken dbToken = HttpContext.Current.Session["DbToken"] as DbToken;
            DbConnect dbConn = new DbConnect();
            if (dbToken == null || !dbConn.OpenConnection(new DbToken { Server = dbToken.Server, Database = sCompany, User = dbToken.User, Id = dbToken.Id, DbSource = dbToken.DbSource }))
            {
                sErrMsg = dbConn.ErrMsg;
                return false;
            }
            try
            {
                return GetHeadCount(ref dbConn, sCompany, sType, ref dtTable);
            }
            finally
            {
                dbConn.CloseConnection();
            }
        }

        /// <summary>
        /// The employees the licence counts between dtFrom and dtTo in the connection's database:
        /// hired by dtTo and not paid out before dtFrom (no last payment date, or the 01/01/1900 of
        /// none).
        /// </summary>
        public bool GetHeadCountByDB(ref DbConnect DbConn, bool bWithTrans, DateTime dtFrom, DateTime dtTo, ref int iCount, AccessTokenDB accessTokenDB = null)
        {
            return CountEmployees(ref DbConn, bWithTrans, "EMPLOYEE.EMP_NO", dtFrom, dtTo, ref iCount);
        }

        /// <summary>
        /// GetHeadCountByDB counting a person once however many employee records carry the NRIC.
        /// </summary>
        public bool GetHeadCountByNricByDB(ref DbConnect DbConn, bool bWithTrans, DateTime dtFrom, DateTime dtTo, ref int iCount)
        {
            return CountEmployees(ref DbConn, bWithTrans, "EMPLOYEE.NEW_IC", dtFrom, dtTo, ref iCount);
        }

        private bool CountEmployees(ref DbConnect DbConn, bool bWithTrans, string sKey, DateTime dtFrom, DateTime dtTo, ref int iCount)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("@FROMDATE", dtFrom);
            parameters.Add("@TODATE", dtTo);
            parameters.Add("@NODATE", new DateTime(1900, 1, 1));
            bResult = DbConn.ExecuteScalar("SELECT COUNT(DISTINCT " + sKey + ") FROM EMPLOYEE WHERE (EMPLOYEE.HIRED_DATE IS NULL OR EMPLOYEE.HIRED_DATE <= @TODATE)"
                + " AND (EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = @NODATE OR EMPLOYEE.LAST_PAYMENT_DATE >= @FROMDATE)", bWithTrans, ref iCount, parameters);
            if (!bResult) sErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// The latest ePayroll SQL script version of the database (VERSION of TS_VERSION).
        /// </summary>
        public bool GetTsVersion(ref DbConnect DbConn, ref DataTable dtTable)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("@CATEGORY", "EPAYROLL");
            parameters.Add("@TYPE", "SQL");
            dtTable = new DataTable("TS_VERSION");
            bResult = DbConn.FillTable("SELECT TOP 1 VERSION, MODIFY_DATE FROM TS_VERSION WHERE CATEGORY = @CATEGORY AND [TYPE] = @TYPE ORDER BY MODIFY_DATE DESC", DbConn.dbTrans, dtTable, parameters);
            if (!bResult) sErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        public bool InsertTsVersion(ref DbConnect DbConn, TsVersion tsVersion)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("VERSION", tsVersion.Vesion);
            values.Add("MODIFY_DATE", tsVersion.ModifyDate);
            values.Add("CATEGORY", tsVersion.Category);
            values.Add("TYPE", tsVersion.Type);
            bResult = adpWriter.DoInsert(ref DbConn, false, "TS_VERSION", values);
            sErrMsg = adpWriter.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// Clears the failures of the last script update.
        /// </summary>
        public bool DeleteTsVersionDetail(ref DbConnect DbConn)
        {
            bResult = DbConn.ExecuteNonQuery("DELETE FROM TS_VERSION_DETAIL", false);
            if (!bResult) sErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        public bool InsertTsVersionDetail(ref DbConnect DbConn, TsVersionDetail log)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("VERSION", log.Vesion);
            values.Add("FILE_NAME", log.FileName);
            values.Add("ERROR_DETAIL", log.ErrorDetail);
            values.Add("USERID", log.UserId);
            values.Add("CREATED_DATETIME", log.CreatedDateTime);
            bResult = adpWriter.DoInsert(ref DbConn, false, "TS_VERSION_DETAIL", values);
            sErrMsg = adpWriter.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// The update scripts listed in the linkage file (~/Maintain/MaintainDataLinkage.xml: one
        /// element per script with RELATIVE_PATH and FILE_DESC), in their order; an empty table
        /// and ErrMsg when the file cannot be read.
        /// </summary>
        public DataTable GetLinkageData(string sPath)
        {
            DataSet ds = new DataSet();
            try
            {
                ds.ReadXml(sPath);
            }
            catch (Exception ex)
            {
                sErrMsg = ex.Message;
            }
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>
        /// Runs the update script sFileName (a .sql file, its batches split at GO lines) on the
        /// database of sConnectionString; ErrMsg is "" when every batch ran.
        /// </summary>
        public void ExecuteScript(string sConnectionString, string sScriptPath, string sExtension, string sDirName, string sFileName)
        {
            sErrMsg = string.Empty;
            if (sExtension != ".sql")
            {
                sErrMsg = "Script type " + sExtension + " is not supported.";
                return;
            }
            try
            {
                using (SqlConnection conn = new SqlConnection(sConnectionString))
                {
                    conn.Open();
                    foreach (string sBatch in SplitBatches(File.ReadAllText(Path.Combine(sDirName, sFileName))))
                    {
                        using (SqlCommand cmd = new SqlCommand(sBatch, conn))
                        {
                            cmd.CommandTimeout = 0;
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                sErrMsg = ex.Message;
            }
        }

        /// <summary>
        /// Runs the script that the setup parameter pre_configure_script names (a path under the
        /// application) before the update scripts; true when none is set.
        /// </summary>
        public bool PreConfigureDatabase(ref DbConnect DbConn)
        {
            return ConfigureDatabase(ref DbConn, "pre_configure_script");
        }

        /// <summary>
        /// Runs the script that the setup parameter post_configure_script names after the update
        /// scripts; true when none is set.
        /// </summary>
        public bool PostConfigureDatabase(ref DbConnect DbConn)
        {
            return ConfigureDatabase(ref DbConn, "post_configure_script");
        }

        private bool ConfigureDatabase(ref DbConnect DbConn, string sCode)
        {
            string sScript = LoadSetupParam(sCode, "ePayroll");
            if (sScript == string.Empty) return true;
            try
            {
                foreach (string sBatch in SplitBatches(File.ReadAllText(HttpContext.Current.Server.MapPath(sScript))))
                {
                    if (!DbConn.ExecuteNonQuery(sBatch, false))
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                sErrMsg = ex.Message;
                return false;
            }
        }

        private static IEnumerable<string> SplitBatches(string sScript)
        {
            foreach (string sBatch in Regex.Split(sScript, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                if (sBatch.Trim() != string.Empty) yield return sBatch;
            }
        }
    }
}
