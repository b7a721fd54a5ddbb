using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for FLEXREPORT, the saved flexible reports (REPORTID, RPTNAME, RPTTYPE, ADD_USER,
    /// IS_SHARE).
    /// </summary>
    public class FlexReportDAL
    {
        public const string tablename = "FLEXREPORT";
        public FlexReportDAL() { }

        /// <summary>
        /// The reports of one type that the user saved or that are shared.
        /// </summary>
        public DataTable LoadIDandNamebyTypeandUser(FlexReport obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT REPORTID, RPTNAME FROM FLEXREPORT WHERE RPTTYPE = @RPTTYPE AND (ADD_USER = @ADD_USER OR IS_SHARE = 'T') ORDER BY RPTNAME";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "RPTTYPE", obj.Type}
                        ,{dbconn.ParamSyntax + "ADD_USER", obj.User.UserID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadIDandNamebyType(FlexReport obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT REPORTID, RPTNAME, ADD_USER FROM FLEXREPORT WHERE RPTTYPE = @RPTTYPE ORDER BY RPTNAME";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "RPTTYPE", obj.Type}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }
    }
}
