using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// The ePayroll BaseAdapter (Adapters.BaseAdapter of 006) as the pages reach it through the Core
    /// namespace, with the setup reads they add: CFG_PARAM descriptions, setup values as stored and a
    /// payroll profile's row; the licence's head count (the HEADCOUNT table of the licence company's
    /// database) and the employees it is counted against.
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
    }
}
