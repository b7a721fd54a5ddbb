using System.Collections.Generic;
using System.Data;
using System.Web;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// The ePayroll BaseAdapter (Adapters.BaseAdapter of 006) as the pages reach it through the Core
    /// namespace, with the setup reads they add: CFG_PARAM descriptions, setup values as stored and a
    /// payroll profile's row.
    /// </summary>
    public class BaseAdapter : Lorrerex.eSolution.ePayroll.Adapters.BaseAdapter
    {
        /// <summary>
        /// DESCRIPTION of the CFG_PARAM row of sCode in sModule, or "".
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
    }
}
