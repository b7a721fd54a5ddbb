using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for REPORTMAIN, the report writer's reports: REPORTID, owner (USERID), name,
    /// description, type, shared flag, selection, preview filter (FPERIODFROM, FPERIODTO, FCYCLE)
    /// and, for query-expert reports, the query string.
    /// </summary>
    public partial class ReportMainDAL
    {
        public const string tablename = "REPORTMAIN";
        public ReportMainDAL() { }

        private DataTable Fill(string strSQL, Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        private object Scalar(string strSQL, Dictionary<string, object> param, DbConnect dbconn)
        {
            object result = null;
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref result, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return result;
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
        /// The next free report ID.
        /// </summary>
        public int GetNewReportID(DbConnect dbconn)
        {
            // REPORTID holds the id as text: the highest is taken as a number.
            object result = Scalar("SELECT ISNULL(MAX(CAST(REPORTID AS INT)), 0) + 1 FROM REPORTMAIN", P(dbconn), dbconn);
            return Convert.ToInt32(result);
        }

        public void Insert(ReportMain obj, DbConnect dbconn)
        {
            Execute("INSERT INTO REPORTMAIN(REPORTID, USERID, REPORTNAME, REPORTDESCR, REPORTTYPE, ISSHARED, SELECTION, FPERIODFROM, FPERIODTO, FCYCLE) " +
                " VALUES (@REPORTID, @USERID, @REPORTNAME, @REPORTDESCR, @REPORTTYPE, @ISSHARED, @SELECTION, @FPERIODFROM, @FPERIODTO, @FCYCLE)",
                P(dbconn, "REPORTID", obj.ReportID, "USERID", obj.User.UserID, "REPORTNAME", obj.Name, "REPORTDESCR", obj.Description, "REPORTTYPE", obj.Type,
                    "ISSHARED", obj.IsShared ? "1" : "0", "SELECTION", obj.Selection, "FPERIODFROM", obj.FPERIODFROM, "FPERIODTO", obj.FPERIODTO, "FCYCLE", obj.FCYCLE), dbconn);
        }

        /// <summary>
        /// Adds the report under the next free id, which the caller reads back from obj.ID (the report
        /// writer page selects the new report by it).
        /// </summary>
        public void ReportMain_Insert(ReportMain obj, DbConnect dbconn)
        {
            obj.ID = obj.ReportID = GetNewReportID(dbconn);
            Insert(obj, dbconn);
        }

        /// <summary>
        /// Deletes the report with its detail rows.
        /// </summary>
        public void Delete(ReportMain obj, DbConnect dbconn)
        {
            Execute("DELETE FROM REPORTDETAIL WHERE REPORTID = @REPORTID; DELETE FROM REPORTMAIN WHERE REPORTID = @REPORTID",
                P(dbconn, "REPORTID", obj.ReportID), dbconn);
        }

        /// <summary>
        /// The reports the user owns or that are shared.
        /// </summary>
        public DataTable GetReportMain(ReportMain obj, DbConnect dbconn)
        {
            return Fill("SELECT REPORTID, REPORTNAME, REPORTDESCR FROM REPORTMAIN WHERE USERID = @USERID OR ISSHARED = '1' ORDER BY REPORTNAME",
                P(dbconn, "USERID", obj.User.UserID), dbconn);
        }

        public DataTable GetReportMainByReportID(ReportMain obj, DbConnect dbconn)
        {
            return Fill("SELECT * FROM REPORTMAIN WHERE REPORTID = @REPORTID", P(dbconn, "REPORTID", obj.ID), dbconn);
        }

        public DataTable GetReportMainByID(ReportMain obj, DbConnect dbconn)
        {
            return Fill("SELECT * FROM REPORTMAIN WHERE REPORTID = @REPORTID", P(dbconn, "REPORTID", obj.ReportID != 0 ? obj.ReportID : obj.ID), dbconn);
        }

        public DataTable LoadIDandNameandDescriptionByUserID(User user, DbConnect dbconn)
        {
            return Fill("SELECT REPORTID, REPORTNAME, REPORTDESCR FROM REPORTMAIN WHERE USERID = @USERID ORDER BY REPORTNAME", P(dbconn, "USERID", user.UserID), dbconn);
        }

        /// <summary>
        /// The user's reports whose name starts with obj.Name.
        /// </summary>
        public DataTable LoadByNameandUserID(ReportMain obj, DbConnect dbconn)
        {
            return Fill("SELECT REPORTID, REPORTNAME, REPORTDESCR FROM REPORTMAIN WHERE USERID = @USERID AND REPORTNAME LIKE @REPORTNAME ORDER BY REPORTNAME",
                P(dbconn, "USERID", obj.User.UserID, "REPORTNAME", obj.Name + "%"), dbconn);
        }

        /// <summary>
        /// The user's reports whose description contains obj.Description.
        /// </summary>
        public DataTable LoadByDescriptionandUserID(ReportMain obj, DbConnect dbconn)
        {
            return Fill("SELECT REPORTID, REPORTNAME, REPORTDESCR FROM REPORTMAIN WHERE USERID = @USERID AND REPORTDESCR LIKE @REPORTDESCR ORDER BY REPORTNAME",
                P(dbconn, "USERID", obj.User.UserID, "REPORTDESCR", "%" + obj.Description + "%"), dbconn);
        }

        /// <summary>
        /// The reports of the selection and type with an ID above 0.
        /// </summary>
        public DataTable LoadIDandNamebySelectionandTypeandIDmorethan0(ReportMain obj, DbConnect dbconn)
        {
            return Fill("SELECT REPORTID, REPORTNAME FROM REPORTMAIN WHERE SELECTION = @SELECTION AND REPORTTYPE = @REPORTTYPE AND REPORTID > 0 ORDER BY REPORTNAME",
                P(dbconn, "SELECTION", obj.Selection, "REPORTTYPE", obj.Type), dbconn);
        }

        /// <summary>
        /// The reports of the type that the user owns or that are shared, other than query-expert
        /// reports.
        /// </summary>
        public DataTable LoadIDandNamebyTypeandUserIDandIsSharedandSelectionNotEqualXquery(ReportMain obj, DbConnect dbconn)
        {
            return Fill("SELECT REPORTID, REPORTNAME FROM REPORTMAIN WHERE REPORTTYPE = @REPORTTYPE AND (USERID = @USERID OR ISSHARED = '1') " +
                " AND ISNULL(SELECTION, '') <> 'XQUERY' ORDER BY REPORTNAME", P(dbconn, "REPORTTYPE", obj.Type, "USERID", obj.User.UserID), dbconn);
        }

        /// <summary>
        /// The name of the report, or "" when there is none.
        /// </summary>
        public string GetReportNameByID(int ReportID, DbConnect dbconn)
        {
            object result = Scalar("SELECT REPORTNAME FROM REPORTMAIN WHERE REPORTID = @REPORTID", P(dbconn, "REPORTID", ReportID), dbconn);
            return (result == null || result == DBNull.Value) ? string.Empty : result.ToString().Trim();
        }

        /// <summary>
        /// How many reports carry the name.
        /// </summary>
        public int GetReportByReportName(string ReportName, DbConnect dbconn)
        {
            object result = Scalar("SELECT COUNT(*) FROM REPORTMAIN WHERE REPORTNAME = @REPORTNAME", P(dbconn, "REPORTNAME", ReportName), dbconn);
            return Convert.ToInt32(result);
        }

        /// <summary>
        /// The query-expert reports (selection XQUERY) the user owns or that are shared, as
        /// ReportId and ReportDescription.
        /// </summary>
        public DataTable GetQueryList(User user, DbConnect dbconn)
        {
            return Fill("SELECT REPORTID AS ReportId, REPORTDESCR AS ReportDescription FROM REPORTMAIN WHERE SELECTION = 'XQUERY' AND (USERID = @USERID OR ISSHARED = '1') ORDER BY REPORTDESCR",
                P(dbconn, "USERID", user.UserID), dbconn);
        }

        /// <summary>
        /// The query string of the report, or "" when it has none.
        /// </summary>
        public string GetQueryStringByReportID(ReportCodeM obj, DbConnect dbconn)
        {
            object result = Scalar("SELECT QUERYSTRING FROM REPORTMAIN WHERE REPORTID = @REPORTID", P(dbconn, "REPORTID", obj.REPORTID), dbconn);
            return (result == null || result == DBNull.Value) ? string.Empty : result.ToString();
        }

        public void UpdateQueryString(ReportCodeM obj, DbConnect dbconn)
        {
            Execute("UPDATE REPORTMAIN SET QUERYSTRING = @QUERYSTRING WHERE REPORTID = @REPORTID", P(dbconn, "QUERYSTRING", obj.QUERYSTRING, "REPORTID", obj.REPORTID), dbconn);
        }

        /// <summary>
        /// Saves the preview filter (period range and cycle) of the report.
        /// </summary>
        public void UpdateReportWriterPreviewFilter(ReportMain obj, DbConnect dbconn)
        {
            Execute("UPDATE REPORTMAIN SET FPERIODFROM = @FPERIODFROM, FPERIODTO = @FPERIODTO, FCYCLE = @FCYCLE WHERE REPORTID = @REPORTID",
                P(dbconn, "FPERIODFROM", obj.FPERIODFROM, "FPERIODTO", obj.FPERIODTO, "FCYCLE", obj.FCYCLE, "REPORTID", obj.ReportID != 0 ? obj.ReportID : obj.ID), dbconn);
        }
    }
}
