using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for REPORTDETAIL, the fields (columns, conditions, headers) of the report
    /// writer's reports in REPORTMAIN.
    /// </summary>
    public class ReportDetailDAL
    {
        public const string tablename = "REPORTDETAIL";
        public ReportDetailDAL() { }

        /// <summary>
        /// The column names of the reports of type reportUtil.ReportType, in field order.
        /// </summary>
        public DataTable LoadTMSReportHeader(ReportUtility reportUtil, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ColumnName FROM ReportDetail WHERE ReportId IN(SELECT ReportId FROM ReportMain WHERE ReportType=@ReportType)\r\nORDER BY FieldId";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ReportType", reportUtil.ReportType}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }
    }
}
