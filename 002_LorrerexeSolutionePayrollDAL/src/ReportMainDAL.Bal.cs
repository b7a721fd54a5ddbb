using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// REPORTMAIN members the BAL (ReportDetailBAL, ReportMainBAL, UserBAL) uses: query-expert and
    /// access-query reports, report-writer headers and the title rows (QUERYSTRING, SEQUENCE) of
    /// the fixed reports of a report type.
    /// </summary>
    public partial class ReportMainDAL
    {
        /// <summary>
        /// True when no other report of the user and type carries the name.
        /// </summary>
        public bool CheckReportMainTable(ReportMain obj, DbConnect dbconn)
        {
            object result = Scalar("SELECT COUNT(*) FROM REPORTMAIN WHERE REPORTNAME = @REPORTNAME AND REPORTTYPE = @REPORTTYPE AND USERID = @USERID AND REPORTID <> @REPORTID",
                P(dbconn, "REPORTNAME", obj.Name, "REPORTTYPE", obj.Type, "USERID", obj.User.UserID, "REPORTID", obj.ReportID), dbconn);
            return Convert.ToInt32(result) == 0;
        }

        /// <summary>
        /// Copies the report under a new ID for the user as ReportType and returns the new ID.
        /// </summary>
        public int CopyAndInsertAndReturnReportID(int ReportID, string UserID, string ReportType, bool IsMultiLevelAccess, DbConnect dbconn)
        {
            int newID = GetNewReportID(dbconn);
            Execute("INSERT INTO REPORTMAIN (REPORTID, USERID, REPORTNAME, REPORTDESCR, REPORTTYPE, ISSHARED, SELECTION, FPERIODFROM, FPERIODTO, FCYCLE, QUERYSTRING) " +
                " SELECT @NEWID, @USERID, REPORTNAME, REPORTDESCR, @REPORTTYPE, '0', SELECTION, FPERIODFROM, FPERIODTO, FCYCLE, QUERYSTRING FROM REPORTMAIN WHERE REPORTID = @REPORTID",
                P(dbconn, "NEWID", newID, "USERID", UserID, "REPORTTYPE", ReportType, "REPORTID", ReportID), dbconn);
            return newID;
        }

        public void DeleteQueryByReportID(ReportCodeM obj, DbConnect dbconn)
        {
            Execute("DELETE FROM REPORTMAIN WHERE REPORTID = @REPORTID", P(dbconn, "REPORTID", obj.REPORTID), dbconn);
        }

        /// <summary>
        /// The user's report of the type, or 0 when there is none.
        /// </summary>
        public int GetReportIDByUserID(string UserID, string ReportType, DbConnect dbconn)
        {
            DataTable dt = Fill("SELECT REPORTID FROM REPORTMAIN WHERE USERID = @USERID AND REPORTTYPE = @REPORTTYPE", P(dbconn, "USERID", UserID, "REPORTTYPE", ReportType), dbconn);
            return dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["REPORTID"]) : 0;
        }

        public void InsertReportMainFromQueryExpert(ReportCodeM obj, DbConnect dbconn)
        {
            Execute("INSERT INTO REPORTMAIN (REPORTID, USERID, REPORTNAME, REPORTDESCR, REPORTTYPE, ISSHARED, SELECTION) VALUES (@REPORTID, @USERID, @REPORTNAME, @REPORTDESCR, @REPORTTYPE, @ISSHARED, @SELECTION)",
                P(dbconn, "REPORTID", obj.REPORTID, "USERID", obj.USERID, "REPORTNAME", obj.REPORTNAME, "REPORTDESCR", obj.REPORTDESCR, "REPORTTYPE", obj.REPORTYTPE,
                    "ISSHARED", obj.ISSHARED, "SELECTION", obj.SELECTION), dbconn);
        }

        public void UpdateReportMainFromQueryExpert(ReportCodeM obj, DbConnect dbconn)
        {
            Execute("UPDATE REPORTMAIN SET REPORTNAME = @REPORTNAME, REPORTDESCR = @REPORTDESCR, ISSHARED = @ISSHARED WHERE REPORTID = @REPORTID",
                P(dbconn, "REPORTNAME", obj.REPORTNAME, "REPORTDESCR", obj.REPORTDESCR, "ISSHARED", obj.ISSHARED, "REPORTID", obj.REPORTID), dbconn);
        }

        public void InsertReportMainFromReportWriter(ReportDetail obj, DbConnect dbconn)
        {
            ReportMain main = obj.ReportMain;
            main.ReportID = main.ID;
            Insert(main, dbconn);
        }

        public void UpdateReportMainFromReportWriter(ReportDetail obj, DbConnect dbconn)
        {
            Execute("UPDATE REPORTMAIN SET REPORTNAME = ISNULL(NULLIF(@REPORTNAME, ''), REPORTNAME), REPORTDESCR = @REPORTDESCR, ISSHARED = @ISSHARED WHERE REPORTID = @REPORTID",
                P(dbconn, "REPORTNAME", obj.ReportMain.Name, "REPORTDESCR", obj.ReportMain.Description, "ISSHARED", obj.ReportMain.IsShared ? "1" : "0", "REPORTID", obj.ReportMain.ID), dbconn);
        }

        /// <summary>
        /// The preview filter and the group and sort settings of the report.
        /// </summary>
        public DataTable GetReportWriterFilter(ReportMain obj, DbConnect dbconn)
        {
            return Fill("SELECT FPERIODFROM, FPERIODTO, FCYCLE, FIRSTGROUPBY, SECONDGROUPBY, THIRDGROUPBY, FORTHGROUPBY, FIRSTSORTBY, SECONDSORTBY, THIRDSORTBY, FORTHSORTBY, RDO FROM REPORTMAIN WHERE REPORTID = @REPORTID",
                P(dbconn, "REPORTID", obj.ID), dbconn);
        }

        public DataTable GetQueryList(string UserID, DbConnect dbconn)
        {
            User user = new User();
            user.UserID = UserID;
            return GetQueryList(user, dbconn);
        }

        /// <summary>
        /// Removes the title rows of the report type.
        /// </summary>
        public void DeleteByReportType(DbConnect dbconn, ReportUtility reportUtil)
        {
            Execute("DELETE FROM REPORTMAIN WHERE REPORTTYPE = @REPORTTYPE", P(dbconn, "REPORTTYPE", reportUtil.ReportType), dbconn);
        }

        public void DeleteTitle(ReportCodeM obj, DbConnect dbconn, ReportUtility reportUtil)
        {
            Execute("DELETE FROM REPORTMAIN WHERE REPORTTYPE = @REPORTTYPE AND QUERYSTRING = @QUERYSTRING", P(dbconn, "REPORTTYPE", reportUtil.ReportType, "QUERYSTRING", obj.QUERYSTRING), dbconn);
        }

        public void InsertReportMainFromFixedAll(ReportCodeM obj, DbConnect dbconn)
        {
            Execute("INSERT INTO REPORTMAIN (REPORTID, USERID, REPORTNAME, REPORTDESCR, REPORTTYPE, ISSHARED, SEQUENCE, QUERYSTRING) VALUES (@REPORTID, @USERID, @REPORTNAME, @REPORTDESCR, @REPORTTYPE, '0', @SEQUENCE, @QUERYSTRING)",
                P(dbconn, "REPORTID", obj.REPORTID, "USERID", obj.USERID, "REPORTNAME", obj.REPORTNAME, "REPORTDESCR", obj.REPORTDESCR, "REPORTTYPE", obj.REPORTYTPE,
                    "SEQUENCE", obj.SEQUENCE, "QUERYSTRING", obj.QUERYSTRING), dbconn);
        }

        /// <summary>
        /// The report's fields follow the owner of its title rows.
        /// </summary>
        public void UpdateReportDetail(ReportCodeM obj, DbConnect dbconn)
        {
            Execute("UPDATE REPORTDETAIL SET USERID = @USERID WHERE REPORTID = @REPORTID", P(dbconn, "USERID", obj.USERID, "REPORTID", obj.REPORTID), dbconn);
        }

        /// <summary>
        /// The title rows of a report type: the pages read the heading as column 5 and its field id as column 6
        /// (their title list shows "field id-heading") and add a blank row of eight columns.
        /// </summary>
        public DataTable LoadHeadingTable(ReportUtility reportUtil, AccessToken accesstoken, DbConnect dbconn)
        {
            return Fill("SELECT REPORTID AS ReportID, REPORTNAME, USERID AS UserId, REPORTDESCR, REPORTTYPE AS ReportType, QUERYSTRING, SEQUENCE, ISSHARED FROM REPORTMAIN WHERE REPORTTYPE = @REPORTTYPE ORDER BY SEQUENCE",
                P(dbconn, "REPORTTYPE", reportUtil.ReportType), dbconn);
        }

        /// <summary>
        /// The report writer's reports the user owns or that are shared: of the type asked, or, where none is
        /// asked (N_ReportWriter asks none and lists both), its tabular (T) and financial (F) reports.
        /// </summary>
        public DataTable LoadReportWriterList(ReportCodeM obj, DbConnect dbconn)
        {
            return Fill("SELECT REPORTID, REPORTNAME, REPORTDESCR, REPORTTYPE, ISSHARED, USERID, FPERIODFROM, FPERIODTO, FCYCLE FROM REPORTMAIN WHERE (REPORTTYPE = @REPORTTYPE OR (@REPORTTYPE = '' AND REPORTTYPE IN ('T', 'F'))) AND (USERID = @USERID OR ISSHARED = '1') ORDER BY REPORTNAME",
                P(dbconn, "REPORTTYPE", obj.REPORTYTPE, "USERID", obj.USERID), dbconn);
        }

        /// <summary>
        /// The pay periods of the year obj.PERIOD (its first four characters), from the pay groups' periods
        /// (PGRP_TRX by its YEAR), as PayrollRunAdapter.GetPeriodByYear reads them.
        /// </summary>
        public DataTable GetPeriodByYear(ReportCodeM obj, DbConnect dbconn)
        {
            string year = (obj.PERIOD ?? string.Empty).Length >= 4 ? obj.PERIOD.Substring(0, 4) : obj.PERIOD;
            return Fill("SELECT DISTINCT PERIOD FROM PGRP_TRX WHERE [YEAR] = @YEAR ORDER BY PERIOD", P(dbconn, "YEAR", year), dbconn);
        }

        /// <summary>
        /// The access and wage queries (types U and W) whose text names the employee, to be rebuilt.
        /// </summary>
        public DataTable GetQueryMainByChangeEmpID(string EmpNo, DbConnect dbconn)
        {
            return Fill("SELECT DISTINCT M.REPORTID, M.USERID, M.REPORTTYPE FROM REPORTMAIN M INNER JOIN REPORTDETAIL D ON D.REPORTID = M.REPORTID " +
                " WHERE M.REPORTTYPE IN ('U', 'W', 'Q') AND D.FIELDVALUE LIKE @EMPNO", P(dbconn, "EMPNO", "%" + EmpNo + "%"), dbconn);
        }

        /// <summary>
        /// The stored query string of the user's report.
        /// </summary>
        public string GetBQueryString(string UserID, int ReportID, Period PeriodObj, DbConnect dbconn)
        {
            object result = Scalar("SELECT QUERYSTRING FROM REPORTMAIN WHERE REPORTID = @REPORTID AND (USERID = @USERID OR ISSHARED = '1')", P(dbconn, "REPORTID", ReportID, "USERID", UserID), dbconn);
            return (result == null || result == DBNull.Value) ? string.Empty : result.ToString();
        }
    }
}
