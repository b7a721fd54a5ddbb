using System.Collections.Generic;
using System.Data;
using System.Web;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// Base of the ePayroll adapters: the module setup values (CFG_PARAM, by code and module; those of
    /// module ePayroll are E_SETUP0's, by parameter and category, where the settings page keeps them) and
    /// the load of one table's rows by a key column into the connection's data set.
    /// </summary>
    public partial class BaseAdapter
    {
        protected string sErrMsg = string.Empty;
        protected bool bResult;
        protected string sSQL = string.Empty;
        protected WriterAdapter adpWriter = new WriterAdapter();
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// VALUE1 (E_SETUP0: VALUE) of the setup parameter, or an empty string where there is none.
        /// </summary>
        public string LoadSetupParam(string sCode, string sModule)
        {
            return LoadSetupParamColumn(sCode, sModule, "VALUE1");
        }

        /// <summary>
        /// DESCRIPTION (E_SETUP0: MEMO) of the setup parameter, or an empty string where there is none.
        /// </summary>
        public string LoadSetupParamDesc(string sCode, string sModule)
        {
            return LoadSetupParamColumn(sCode, sModule, "DESCRIPTION");
        }

        private string LoadSetupParamColumn(string sCode, string sModule, string sColumn)
        {
            if (sModule == "ePayroll")
                return Lorrerex.WebUtil.Base.LoadSetting(sCode, sModule, sColumn == "VALUE1" ? "VALUE" : "MEMO");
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
                parameters.Add("@CODE", sCode);
                parameters.Add("@MODULE", sModule);
                dbConn.FillTable("SELECT [" + sColumn + "] FROM CFG_PARAM WHERE CODE = @CODE AND MODULE = @MODULE", dbConn.dbTrans, dt, parameters);
                return dt.Rows.Count > 0 ? dt.Rows[0][0].ToString().Trim() : string.Empty;
            }
            finally
            {
                dbConn.CloseConnection();
            }
        }

        /// <summary>
        /// Puts the rows of sTable whose sKeyCol equals sKey into DbConn.dbDataSet under sDtName.
        /// </summary>
        protected bool Open(ref DbConnect DbConn, bool bWithTrans, string sDtName, string sTable, string sKeyCol, string sKey)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("@KEY", sKey);
            bool bResult = DbConn.OpenTable("SELECT * FROM " + sTable + " WHERE " + sKeyCol + " = @KEY", bWithTrans, sDtName, parameters);
            if (!bResult) sErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// Puts the rows of sTable whose sKeyCol equals sKey and sKeyCol2 equals sKey2 into
        /// DbConn.dbDataSet under sDtName.
        /// </summary>
        protected bool Open(ref DbConnect DbConn, bool bWithTrans, string sDtName, string sTable, string sKeyCol, string sKey, string sKeyCol2, string sKey2)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("@KEY", sKey);
            parameters.Add("@KEY2", sKey2);
            bool bResult = DbConn.OpenTable("SELECT * FROM " + sTable + " WHERE " + sKeyCol + " = @KEY AND " + sKeyCol2 + " = @KEY2", bWithTrans, sDtName, parameters);
            if (!bResult) sErrMsg = DbConn.ErrMsg;
            return bResult;
        }
    }

    /// <summary>
    /// Writes one table's rows from column/value dictionaries through the connection's prepared
    /// insert, update and delete statements.
    /// </summary>
    public class WriterAdapter
    {
        public string ErrMsg { get; set; }

        public bool DoInsert(ref DbConnect DbConn, bool bWithTrans, string sTableName, Dictionary<string, object> dicColValue)
        {
            return Execute(DbConn, bWithTrans, DbConn.PrepareInsertStatement(sTableName, dicColValue, false), DbConn.GetParamDictionary(dicColValue));
        }

        public bool DoUpdate(ref DbConnect DbConn, bool bWithTrans, string sTableName, Dictionary<string, object> dicColValue, Dictionary<string, object> dicWhereColValue)
        {
            string sSQL = DbConn.PrepareUpdateStatement(sTableName, dicColValue, dicWhereColValue);
            return Execute(DbConn, bWithTrans, sSQL, DbConn.GetParamDictionary(dicColValue, dicWhereColValue));
        }

        public bool DoDelete(ref DbConnect DbConn, bool bWithTrans, string sTableName, Dictionary<string, object> dicWhereColValue)
        {
            string sSQL = DbConn.PrepareDeleteStatement(sTableName, dicWhereColValue);
            return Execute(DbConn, bWithTrans, sSQL, DbConn.GetParamDictionary(dicWhereColValue, DbConn.ConditionText));
        }

        private bool Execute(DbConnect DbConn, bool bWithTrans, string sSQL, Dictionary<string, object> parameters)
        {
            bool bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans, parameters);
            ErrMsg = bResult ? string.Empty : DbConn.ErrMsg;
            return bResult;
        }
    }
}
