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
    public partial class ReportDetailDAL
    {
        public const string tablename = "REPORTDETAIL";
        public ReportDetailDAL() { }

        /// <summary>
        /// The column names of the reports of type reportUtil.ReportType and their headers, in field order.
        /// </summary>
        public DataTable LoadTMSReportHeader(ReportUtility reportUtil, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ColumnName, Header FROM ReportDetail WHERE ReportId IN(SELECT ReportId FROM ReportMain WHERE ReportType=@ReportType)\r\nORDER BY FieldId";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ReportType", reportUtil.ReportType}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        private DataTable Fill(string strSQL, Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        private void Execute(string strSQL, Dictionary<string, object> param, DbConnect dbconn)
        {
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        private Dictionary<string, object> P(DbConnect dbconn, params object[] keyValues)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            for (int i = 0; i < keyValues.Length; i += 2)
                param.Add(dbconn.ParamSyntax + keyValues[i].ToString(), keyValues[i + 1] ?? DBNull.Value);
            return param;
        }

        /// <summary>
        /// The detail rows of the report obj.ID, in field order.
        /// </summary>
        public DataTable LoadByReportMainID(ReportMain obj, DbConnect dbconn)
        {
            return Fill("SELECT * FROM REPORTDETAIL WHERE REPORTID = @REPORTID ORDER BY FIELDID", P(dbconn, "REPORTID", obj.ID), dbconn);
        }

        /// <summary>
        /// The tables the report obj.ID reads, once each.
        /// </summary>
        public DataTable LoadDistinctTableNamebyReportId(ReportMain obj, DbConnect dbconn)
        {
            return Fill("SELECT DISTINCT TABLENAME FROM REPORTDETAIL WHERE REPORTID = @REPORTID", P(dbconn, "REPORTID", obj.ID), dbconn);
        }

        /// <summary>
        /// The detail row IDs and field IDs of the report obj.ReportID.
        /// </summary>
        public DataTable LoadReportDetailID(ReportMain obj, DbConnect dbconn)
        {
            return Fill("SELECT ID, FIELDID FROM REPORTDETAIL WHERE REPORTID = @REPORTID ORDER BY FIELDID", P(dbconn, "REPORTID", obj.ReportID != 0 ? obj.ReportID : obj.ID), dbconn);
        }

        public DataTable GetReportDetailByID(ReportMain obj, DbConnect dbconn)
        {
            return Fill("SELECT * FROM REPORTDETAIL WHERE REPORTID = @REPORTID ORDER BY FIELDID", P(dbconn, "REPORTID", obj.ReportID != 0 ? obj.ReportID : obj.ID), dbconn);
        }

        public DataTable GetReportDetailByID(ReportDetail obj, DbConnect dbconn)
        {
            return Fill("SELECT * FROM REPORTDETAIL WHERE ID = @ID", P(dbconn, "ID", obj.Id), dbconn);
        }

        /// <summary>
        /// The detail rows of the report ReportID, in field order.
        /// </summary>
        public DataTable GetDetailByID(int ReportID, DbConnect dbconn)
        {
            return Fill("SELECT * FROM REPORTDETAIL WHERE REPORTID = @REPORTID ORDER BY FIELDID", P(dbconn, "REPORTID", ReportID), dbconn);
        }

        /// <summary>
        /// The detail rows of the reports the user owns.
        /// </summary>
        public DataTable GetReportDetailByUserID(string UserID, DbConnect dbconn)
        {
            return Fill("SELECT D.* FROM REPORTDETAIL D INNER JOIN REPORTMAIN M ON M.REPORTID = D.REPORTID WHERE M.USERID = @USERID ORDER BY D.REPORTID, D.FIELDID",
                P(dbconn, "USERID", UserID), dbconn);
        }

        public DataTable SelectAll(DbConnect dbconn)
        {
            return Fill("SELECT * FROM REPORTDETAIL ORDER BY REPORTID, FIELDID", P(dbconn), dbconn);
        }

        /// <summary>
        /// The query-expert reports (REPORTTYPE "Q").
        /// </summary>
        public DataTable LoadAllReportMainByReportTypeQ(DbConnect dbconn)
        {
            return Fill("SELECT * FROM REPORTMAIN WHERE REPORTTYPE = 'Q' ORDER BY REPORTID", P(dbconn), dbconn);
        }

        /// <summary>
        /// True when the report is a fixed report (type "F").
        /// </summary>
        public bool CheckIsFixedReport(int ReportID, DbConnect dbconn)
        {
            return Fill("SELECT REPORTID FROM REPORTMAIN WHERE REPORTID = @REPORTID AND REPORTTYPE = 'F'", P(dbconn, "REPORTID", ReportID), dbconn).Rows.Count > 0;
        }

        public void DeleteByReportID(int ReportID, DbConnect dbconn)
        {
            Execute("DELETE FROM REPORTDETAIL WHERE REPORTID = @REPORTID", P(dbconn, "REPORTID", ReportID), dbconn);
        }

        public void DeleteByAutoID(int ID, DbConnect dbconn)
        {
            Execute("DELETE FROM REPORTDETAIL WHERE ID = @ID", P(dbconn, "ID", ID), dbconn);
        }

        /// <summary>
        /// Deletes the report ReportID with its detail rows.
        /// </summary>
        public void DeleteGeneral(int ReportID, DbConnect dbconn)
        {
            Execute("DELETE FROM REPORTDETAIL WHERE REPORTID = @REPORTID; DELETE FROM REPORTMAIN WHERE REPORTID = @REPORTID", P(dbconn, "REPORTID", ReportID), dbconn);
        }

        public void UpdateFieldIDByID(int ID, int FieldID, DbConnect dbconn)
        {
            Execute("UPDATE REPORTDETAIL SET FIELDID = @FIELDID WHERE ID = @ID", P(dbconn, "FIELDID", FieldID, "ID", ID), dbconn);
        }

        /// <summary>
        /// Clears the column flag of every detail row of the report.
        /// </summary>
        public void UpdateColumnFlagM(int ReportID, DbConnect dbconn)
        {
            Execute("UPDATE REPORTDETAIL SET COLUMNMFLAG = 0 WHERE REPORTID = @REPORTID", P(dbconn, "REPORTID", ReportID), dbconn);
        }
    }
}
