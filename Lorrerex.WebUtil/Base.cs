using System;
using System.Data;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Module setup values for the pages, read from CFG_PARAM on the session's database.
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
                CredentialToken credential = new CredentialToken { DbToken = HttpContext.Current.Session["DbToken"] as DbToken };
                DataTable table = new ParamHandler(credential).Get(new ParamParam { Query = { Module = sModule, Code = sCode } });
                return table.Rows.Count > 0 && table.Columns.Contains("VALUE1") ? table.Rows[0]["VALUE1"].ToString().Trim() : string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
