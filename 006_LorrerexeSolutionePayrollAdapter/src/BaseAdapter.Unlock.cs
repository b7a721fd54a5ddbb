using System.Collections.Generic;
using System.Data;
using System.Web;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class BaseAdapter
    {
        /// <summary>
        /// SUB_CATEGORY of the E_SETUP0 parameter sParam in sCategory, or an empty string where there is none.
        /// </summary>
        public string LoadSubCategory(string sParam, string sCategory)
        {
            DbConnect dbConn = new DbConnect();
            if (!dbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken))
            {
                sErrMsg = dbConn.ErrMsg;
                return string.Empty;
            }
            try
            {
                DataTable dt = new DataTable();
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("@PARAM", sParam);
                parameters.Add("@CATEGORY", sCategory);
                dbConn.FillTable("SELECT SUB_CATEGORY FROM E_SETUP0 WHERE PARAM = @PARAM AND CATEGORY = @CATEGORY", dbConn.dbTrans, dt, parameters);
                return dt.Rows.Count > 0 ? dt.Rows[0][0].ToString().Trim() : string.Empty;
            }
            finally
            {
                dbConn.CloseConnection();
            }
        }
    }
}
