using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Module setup values for the pages, read from CFG_PARAM on the session's database (module ePayroll's from
    /// E_SETUP0, where the settings page keeps them).
    /// </summary>
    public static class Base
    {
        /// <summary>
        /// VALUE1 of the module's setting sCode, or "" where there is none (or it can't be read).
        /// </summary>
        public static string LoadSetupParam(string sCode, string sModule)
        {
            try
            {
                if (sModule == "ePayroll")
                    return LoadSetting(sCode, sModule, "VALUE");
                CredentialToken credential = new CredentialToken { DbToken = HttpContext.Current.Session["DbToken"] as DbToken };
                DataTable table = new ParamHandler(credential).Get(new ParamParam { Query = { Module = sModule, Code = sCode } });
                return table.Rows.Count > 0 && table.Columns.Contains("VALUE1") ? table.Rows[0]["VALUE1"].ToString().Trim() : string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// sColumn (VALUE or MEMO) of the E_SETUP0 parameter sParam in sCategory, or "" where there is none.
        /// </summary>
        public static string LoadSetting(string sParam, string sCategory, string sColumn)
        {
            DbConnect dbConn = new DbConnect();
            if (!dbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken))
                return string.Empty;
            try
            {
                DataTable dt = new DataTable();
                Dictionary<string, object> parameters = new Dictionary<string, object> { { "@CODE", sParam }, { "@MODULE", sCategory } };
                dbConn.FillTable("SELECT [" + sColumn + "] FROM E_SETUP0 WHERE [PARAM] = @CODE AND CATEGORY = @MODULE", dbConn.dbTrans, dt, parameters);
                return dt.Rows.Count > 0 ? dt.Rows[0][0].ToString().Trim() : string.Empty;
            }
            finally
            {
                dbConn.CloseConnection();
            }
        }
    }
}
