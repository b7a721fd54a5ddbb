using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// REPORTDETAIL members the BAL (ReportDetailBAL, ReportMainBAL, UserBAL) uses: the query-expert
    /// and access-query rows, the report writer's field list and its working copy REPORTDTL.
    /// </summary>
    public partial class ReportDetailDAL
    {
        private const string DetailColumns = "FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, USERSQL, USERSQL2, CYCLE, PERIODFROM, PERIODTO, DATEFROM, DATETO, COLUMNMFLAG, DELFLAG, ALLOWAMT_TYPE, DISPLAYHEADER, CODETYPE";

        private static int ToInt(string value)
        {
            int i;
            return int.TryParse(value, out i) ? i : 0;
        }

        private static bool Ok(DbConnect dbconn)
        {
            return string.IsNullOrEmpty(dbconn.ErrMsg.Trim());
        }

        /// <summary>
        /// Copies the fields of report FromReportID to ToReportID for the user; inherited rows
        /// (USERSQL set) now come from the supervisor.
        /// </summary>
        public void CopyAndInsert(int FromReportID, int ToReportID, string UserID, string Supervisor, DbConnect dbconn)
        {
            Execute("INSERT INTO REPORTDETAIL (REPORTID, " + DetailColumns.Replace("USERSQL, ", "") + ", USERSQL) SELECT @TOREPORTID, " +
                DetailColumns.Replace("USERID", "@USERID").Replace("USERSQL, ", "") +
                ", CASE WHEN ISNULL(USERSQL, '') <> '' THEN @SUPERVISOR ELSE USERSQL END FROM REPORTDETAIL WHERE REPORTID = @FROMREPORTID ORDER BY FIELDID",
                P(dbconn, "TOREPORTID", ToReportID, "USERID", UserID, "SUPERVISOR", Supervisor, "FROMREPORTID", FromReportID), dbconn);
        }

        public void DeleteQueryTableByUserID(string UserID, DbConnect dbconn)
        {
            Execute("DELETE FROM REPORTDETAIL WHERE USERID = @USERID", P(dbconn, "USERID", UserID), dbconn);
        }

        /// <summary>
        /// Removes the user's own query rows, keeping the ones inherited from a supervisor.
        /// </summary>
        public void DeleteByUserIdAndUserSQLIsEmpty(string UserID, DbConnect dbconn)
        {
            Execute("DELETE FROM REPORTDETAIL WHERE USERID = @USERID AND ISNULL(USERSQL, '') = ''", P(dbconn, "USERID", UserID), dbconn);
        }

        public void DeleteReportCodeDetailByReportID(ReportCodeM obj, DbConnect dbconn)
        {
            DeleteByReportID(obj.REPORTID, dbconn);
        }

        /// <summary>
        /// Removes the report's rows that were inherited (USERSQL set); its own rows stay.
        /// </summary>
        public void DeleteReportCodeDetailByReportIDAndUserSQL(ReportCodeM obj, DbConnect dbconn)
        {
            Execute("DELETE FROM REPORTDETAIL WHERE REPORTID = @REPORTID AND ISNULL(USERSQL, '') <> ''", P(dbconn, "REPORTID", obj.REPORTID), dbconn);
        }

        /// <summary>
        /// Removes the rows the child user inherited from the supervisor.
        /// </summary>
        public void DeleteReportCodeDetailBySuperVisourID(string SupervisorID, string ChildUserID, DbConnect dbconn)
        {
            Execute("DELETE FROM REPORTDETAIL WHERE USERID = @USERID AND USERSQL = @USERSQL", P(dbconn, "USERID", ChildUserID, "USERSQL", SupervisorID), dbconn);
        }

        /// <summary>
        /// Removes every row inherited from the user.
        /// </summary>
        public void DeleteReportCodeDetailByUserSQL(string UserID, DbConnect dbconn)
        {
            Execute("DELETE FROM REPORTDETAIL WHERE USERSQL = @USERSQL", P(dbconn, "USERSQL", UserID), dbconn);
        }

        public void InsertReportDetailFromQueryExpert(ReportCodeM obj, DbConnect dbconn)
        {
            Execute("INSERT INTO REPORTDETAIL (REPORTID, FIELDID, USERID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, USERSQL, CYCLE, COLUMNMFLAG, DELFLAG, CODETYPE) " +
                " VALUES (@REPORTID, @FIELDID, @USERID, @TABLENAME, @LEFTFLAG, @COLUMNNAME, @COLUMNDESCR, @HEADER, @OPERATEFLAG, @FIELDTYPE, @FIELDVALUE, @RIGHTFLAG, @CODEFLAG, @RELTYPE, @WIDTH, @USERSQL, @CYCLE, @COLUMNMFLAG, '0', @CODETYPE)",
                P(dbconn, "REPORTID", obj.REPORTID, "FIELDID", obj.FIELDID, "USERID", obj.USERID, "TABLENAME", obj.TABLENAME, "LEFTFLAG", obj.LEFTFLAG,
                    "COLUMNNAME", obj.COLUMNNAME, "COLUMNDESCR", obj.COLUMNDESCR, "HEADER", obj.HEADER, "OPERATEFLAG", obj.OPERATEFLAG, "FIELDTYPE", obj.FIELDTYPE,
                    "FIELDVALUE", obj.FIELDVALUE, "RIGHTFLAG", obj.RIGHTFLAG, "CODEFLAG", obj.CODEFLAG, "RELTYPE", obj.RELTYPE, "WIDTH", ToInt(obj.WIDTH),
                    "USERSQL", obj.USERSQL, "CYCLE", obj.CYCLE, "COLUMNMFLAG", obj.COLUMNMFLAG, "CODETYPE", obj.CODETYPE), dbconn);
        }

        public void UpdateFieldNumber(int ID, int FieldNumber, DbConnect dbconn)
        {
            UpdateFieldIDByID(ID, FieldNumber, dbconn);
        }

        /// <summary>
        /// The inherited rows of the child follow its own rows: the last own row joins them with AND.
        /// </summary>
        public void GetTopOneByUserSQLAndUpdate(string ParentUser, string ChildUser, DbConnect dbconn)
        {
            DataTable dt = Fill("SELECT TOP 1 ID FROM REPORTDETAIL WHERE USERID = @USERID AND ISNULL(USERSQL, '') = '' ORDER BY REPORTID, FIELDID DESC",
                P(dbconn, "USERID", ChildUser), dbconn);
            if (dt.Rows.Count == 0 || Fill("SELECT ID FROM REPORTDETAIL WHERE USERID = @USERID AND USERSQL = @USERSQL", P(dbconn, "USERID", ChildUser, "USERSQL", ParentUser), dbconn).Rows.Count == 0)
                return;
            Execute("UPDATE REPORTDETAIL SET RELTYPE = 'AND' WHERE ID = @ID", P(dbconn, "ID", dt.Rows[0]["ID"]), dbconn);
        }

        public void UpdateRelType(int ReportID, string RelType, DbConnect dbconn)
        {
            Execute("UPDATE REPORTDETAIL SET RELTYPE = @RELTYPE WHERE ID = (SELECT MAX(ID) FROM REPORTDETAIL WHERE REPORTID = @REPORTID AND ISNULL(USERSQL, '') <> '')",
                P(dbconn, "RELTYPE", RelType, "REPORTID", ReportID), dbconn);
        }

        public bool DeleteReportDetailByFilter(ReportMain ReportObj, string sType, DbConnect dbconn)
        {
            Execute("DELETE FROM " + (sType == "IN" ? "REPORTDETAIL" : "REPORTDTL") + " WHERE REPORTID = @REPORTID", P(dbconn, "REPORTID", ReportObj.ReportID), dbconn);
            return Ok(dbconn);
        }

        /// <summary>
        /// "IN": the kept rows of REPORTDETAIL go to the working copy REPORTDTL and the deleted ones
        /// leave REPORTDETAIL; otherwise the kept rows of REPORTDTL come back into REPORTDETAIL.
        /// </summary>
        public bool ImportToRptDtlTable(ReportMain ReportObj, string sType, DbConnect dbconn)
        {
            if (sType == "IN")
            {
                Execute("INSERT INTO REPORTDTL (REPORTID, " + DetailColumns.Replace(", CODETYPE", "") + ") SELECT REPORTID, " + DetailColumns.Replace(", CODETYPE", "") +
                    " FROM REPORTDETAIL WHERE DELFLAG = '0' AND REPORTID = @REPORTID", P(dbconn, "REPORTID", ReportObj.ReportID), dbconn);
                Execute("DELETE FROM REPORTDETAIL WHERE DELFLAG = '1' AND REPORTID = @REPORTID", P(dbconn, "REPORTID", ReportObj.ReportID), dbconn);
            }
            else
                Execute("INSERT INTO REPORTDETAIL (REPORTID, " + DetailColumns.Replace(", CODETYPE", "") + ") SELECT REPORTID, " + DetailColumns.Replace(", CODETYPE", "") +
                    " FROM REPORTDTL WHERE REPORTID = @REPORTID AND DELFLAG = '0'", P(dbconn, "REPORTID", ReportObj.ReportID), dbconn);
            return Ok(dbconn);
        }

        public bool ImportToReportDtlTable(ReportDetail DetailObj, string sType, DbConnect dbconn)
        {
            ReportMain obj = new ReportMain();
            obj.ReportID = DetailObj.ReportMain.ReportID;
            return ImportToRptDtlTable(obj, sType, dbconn);
        }

        /// <summary>
        /// The field next to DetailObj.FieldId: "TOP" the one above, otherwise the one below.
        /// </summary>
        public DataTable GetNearID(ReportDetail DetailObj, string sType, DbConnect dbconn)
        {
            if (sType == "TOP")
                return Fill("SELECT FIELDID FROM REPORTDETAIL WHERE REPORTID = @REPORTID AND DELFLAG = '0' AND FIELDID < @FIELDID ORDER BY FIELDID DESC",
                    P(dbconn, "REPORTID", DetailObj.ReportMain.ReportID, "FIELDID", DetailObj.FieldId), dbconn);
            return Fill("SELECT FIELDID FROM REPORTDETAIL WHERE REPORTID = @REPORTID AND DELFLAG = '0' AND FIELDID > @FIELDID ORDER BY FIELDID",
                P(dbconn, "REPORTID", DetailObj.ReportMain.ReportID, "FIELDID", DetailObj.FieldId), dbconn);
        }

        /// <summary>
        /// Swaps the field numbers iTop and iBottom of the report.
        /// </summary>
        public bool AdjustColumnID(ReportDetail DetailObj, int iTop, int iBottom, DbConnect dbconn)
        {
            Dictionary<string, object> param = P(dbconn, "REPORTID", DetailObj.ReportMain.ReportID, "TOP", iTop, "BOTTOM", iBottom);
            Execute("UPDATE REPORTDETAIL SET FIELDID = 100000 WHERE FIELDID = @TOP AND REPORTID = @REPORTID", param, dbconn);
            Execute("UPDATE REPORTDETAIL SET FIELDID = @TOP WHERE FIELDID = @BOTTOM AND REPORTID = @REPORTID", param, dbconn);
            Execute("UPDATE REPORTDETAIL SET FIELDID = @BOTTOM WHERE FIELDID = 100000 AND REPORTID = @REPORTID", param, dbconn);
            return Ok(dbconn);
        }

        public DataTable GetQueryExpertDetailReportID(ReportMain ReportObj, DbConnect dbconn)
        {
            return Fill("SELECT * FROM REPORTDETAIL WHERE REPORTID = @REPORTID ORDER BY FIELDID", P(dbconn, "REPORTID", ReportObj.ReportID), dbconn);
        }

        /// <summary>
        /// Fills dbconn.dbDataSet.Tables[sDataTable] with the employees that the report's conditions select.
        /// </summary>
        public bool OpenQueryReport(ReportDetail DetailObj, Period PeriodObj, string sDataTable, DbConnect dbconn)
        {
            DataTable dtl = Fill("SELECT * FROM REPORTDTL WHERE REPORTID = @REPORTID ORDER BY FIELDID", P(dbconn, "REPORTID", DetailObj.ReportMain.ReportID), dbconn);
            if (dtl.Rows.Count == 0)
                return false;
            string where = string.Empty;
            Dictionary<string, object> param = P(dbconn);
            for (int i = 0; i < dtl.Rows.Count; i++)
            {
                DataRow dr = dtl.Rows[i];
                string relType = dr["RELTYPE"].ToString().Trim();
                string value = dr["FIELDVALUE"].ToString().Trim();
                if (dr["OPERATEFLAG"].ToString().Trim() == "Like")
                    value = "%" + value + "%";
                param.Add(dbconn.ParamSyntax + "V" + i, value);
                where += " " + dr["LEFTFLAG"].ToString().Trim() + " " + dr["COLUMNNAME"].ToString().Trim() + " " + dr["OPERATEFLAG"].ToString().Trim() + " @V" + i + " " +
                    dr["RIGHTFLAG"].ToString().Trim() + " " + (i == dtl.Rows.Count - 1 || relType == "---" ? string.Empty : relType);
            }
            string strSQL = "SELECT DISTINCT EMP_NO, EMP_NAME, CONVERT(VARCHAR(12), DOB, 103) DOB, DEPARTMENT_CODE, CASE WHEN SEX = 'M' THEN 'Male' ELSE 'Female' END SEX, " +
                "CONVERT(VARCHAR(12), HIRED_DATE, 103) HIRED_DATE, CONVERT(VARCHAR(12), TERMINATION_DATE, 103) TERMINATION_DATE FROM EMPLOYEE WHERE " + where;
            return dbconn.OpenTable(strSQL.Replace("@", dbconn.ParamSyntax), dbconn.dbTrans != null, sDataTable, param);
        }

        public DataSet GetBatchByPeriodAndCycle(Period PeriodObj, Cycle CycleObj, DbConnect dbconn)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(Fill("SELECT * FROM BATCH WHERE CYCLE = @CYCLE AND PERIOD = @PERIOD", P(dbconn, "CYCLE", CycleObj.sCycle, "PERIOD", PeriodObj.Value), dbconn));
            return ds;
        }

        public DataSet GetReportIDByBatchID(string sBatchID, Cycle CycleObj, Period PeriodObj, DbConnect dbconn)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(Fill("SELECT * FROM BATCH WHERE BATCH_GROUP = @BATCH_GROUP AND CYCLE = @CYCLE AND PERIOD = @PERIOD",
                P(dbconn, "BATCH_GROUP", sBatchID, "CYCLE", CycleObj.sCycle, "PERIOD", PeriodObj.Value), dbconn));
            return ds;
        }

        /// <summary>
        /// The fields the query expert offers (in use), without the employee-service table unless bEmpServ.
        /// </summary>
        public DataSet GetQueryReportCodeM(ReportCodeMaster CodeObj, bool bEmpServ, DbConnect dbconn)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(Fill("SELECT * FROM REPORTCODE_M WHERE ISUSING = '1'" + (bEmpServ ? string.Empty : " AND ISNULL(TABLENAME, '') <> 'EMP_SERV'") + " ORDER BY HEADER",
                P(dbconn), dbconn));
            return ds;
        }

        public DataSet GetQueryReportCodeM_Sort(string SortField, string SortDirect, DbConnect dbconn)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(Fill("SELECT * FROM REPORTCODE_M WHERE ISUSING = '1' ORDER BY " + SortField + " " + SortDirect, P(dbconn), dbconn));
            return ds;
        }

        public DataTable GetQueryExpertDtl(ReportDetail DetailObj, DbConnect dbconn)
        {
            return Fill("SELECT * FROM REPORTDTL WHERE REPORTID = @REPORTID ORDER BY FIELDID", P(dbconn, "REPORTID", DetailObj.ReportMain.ReportID), dbconn);
        }

        public DataTable GetQueryExpertDtl_ID(ReportDetail DetailObj, DbConnect dbconn)
        {
            return Fill("SELECT * FROM REPORTDTL WHERE REPORTID = @REPORTID AND FIELDID = @FIELDID", P(dbconn, "REPORTID", DetailObj.ReportMain.ReportID, "FIELDID", DetailObj.FieldId), dbconn);
        }

        public bool UpdateReportDetailByQueryFilter(ReportDetail DetailObj, DbConnect dbconn)
        {
            Execute("UPDATE REPORTDTL SET LEFTFLAG = @LEFTFLAG, COLUMNNAME = @COLUMNNAME, OPERATEFLAG = @OPERATEFLAG, FIELDVALUE = @FIELDVALUE, RIGHTFLAG = @RIGHTFLAG, RELTYPE = @RELTYPE WHERE REPORTID = @REPORTID AND FIELDID = @FIELDID",
                P(dbconn, "REPORTID", DetailObj.ReportMain.ReportID, "FIELDID", DetailObj.FieldId, "LEFTFLAG", DetailObj.LeftFlag, "COLUMNNAME", DetailObj.ColumnName, "OPERATEFLAG", DetailObj.OperateFlag, "FIELDVALUE", DetailObj.FieldValue,
                    "RIGHTFLAG", DetailObj.RightFlag, "RELTYPE", DetailObj.RelType), dbconn);
            return Ok(dbconn);
        }

        public DataSet GetQueryExpertReportCodeM_ID(ReportCodeMaster CodeObj, DbConnect dbconn)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(Fill("SELECT * FROM REPORTCODE_M WHERE ID = @ID", P(dbconn, "ID", ToInt(CodeObj.ID)), dbconn));
            return ds;
        }

        /// <summary>
        /// The next field number of the report's working copy.
        /// </summary>
        public int GetQueryExpertDetailFieldID(ReportDetail DetailObj, DbConnect dbconn)
        {
            DataTable dt = Fill("SELECT ISNULL(MAX(CAST(FIELDID AS INT)), 0) + 1 AS FIELDID FROM REPORTDTL WHERE REPORTID = @REPORTID", P(dbconn, "REPORTID", DetailObj.ReportMain.ReportID), dbconn);
            return dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["FIELDID"]) : 1;
        }

        /// <summary>
        /// Adds the field to REPORTDETAIL ("TEMP" or "REPORTDETAIL") or to the working copy REPORTDTL.
        /// </summary>
        public bool InsertReportDetailTable(ReportDetail DetailObj, string sFlag, DbConnect dbconn)
        {
            Execute("INSERT INTO " + (sFlag == "TEMP" || sFlag == "REPORTDETAIL" ? "REPORTDETAIL" : "REPORTDTL") +
                " (REPORTID, USERID, FIELDID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, CYCLE, PERIODFROM, PERIODTO, COLUMNMFLAG, DELFLAG, ALLOWAMT_TYPE) " +
                " VALUES (@REPORTID, @USERID, @FIELDID, @TABLENAME, @LEFTFLAG, @COLUMNNAME, @COLUMNDESCR, @HEADER, @OPERATEFLAG, @FIELDTYPE, @FIELDVALUE, @RIGHTFLAG, @CODEFLAG, @RELTYPE, @WIDTH, @CYCLE, @PERIODFROM, @PERIODTO, @COLUMNMFLAG, @DELFLAG, @ALLOWAMT_TYPE)",
                DetailParams(DetailObj, dbconn), dbconn);
            return Ok(dbconn);
        }

        private Dictionary<string, object> DetailParams(ReportDetail obj, DbConnect dbconn)
        {
            return P(dbconn, "REPORTID", obj.ReportMain.ReportID != 0 ? obj.ReportMain.ReportID : obj.ReportMain.ID, "USERID", obj.ReportMain.User.UserID, "FIELDID", obj.FieldId,
                "TABLENAME", obj.TableName, "LEFTFLAG", obj.LeftFlag, "COLUMNNAME", obj.ColumnName, "COLUMNDESCR", obj.ColumnDescr, "HEADER", obj.Header,
                "OPERATEFLAG", obj.OperateFlag, "FIELDTYPE", obj.FieldType, "FIELDVALUE", obj.FieldValue, "RIGHTFLAG", obj.RightFlag, "CODEFLAG", obj.CodeFlag,
                "RELTYPE", obj.RelType, "WIDTH", obj.Width, "CYCLE", obj.Cycle.sCycle, "PERIODFROM", obj.PeriodFrom.Value, "PERIODTO", obj.PeriodTo.Value,
                "COLUMNMFLAG", obj.ColumnMFlag, "DELFLAG", string.IsNullOrEmpty(obj.DelFlag) ? "0" : obj.DelFlag, "ALLOWAMT_TYPE", obj.AllowAmtType,
                "USERSQL", obj.UserSQL, "CODETYPE", obj.CodeType, "DATEFROM", obj.DateFrom, "DATETO", obj.DateTo);
        }

        public bool DeleteReportCodeDetail(ReportDetail DetailObj, DbConnect dbconn)
        {
            Execute("DELETE FROM REPORTDTL WHERE REPORTID = @REPORTID AND FIELDID = @FIELDID", P(dbconn, "REPORTID", DetailObj.ReportMain.ReportID, "FIELDID", DetailObj.FieldId), dbconn);
            return Ok(dbconn);
        }

        public bool InsertReportMainTable(ReportMain MainObj, DbConnect dbconn)
        {
            new ReportMainDAL().Insert(MainObj, dbconn);
            return Ok(dbconn);
        }

        /// <summary>
        /// The report's query rows and the employees they select, for the period.
        /// </summary>
        public DataSet GetQueryReport(ReportDetail DetailObj, Period PeriodObj, DbConnect dbconn)
        {
            DataSet ds = new DataSet();
            if (OpenQueryReport(DetailObj, PeriodObj, "QueryTable", dbconn))
                ds.Tables.Add(dbconn.dbDataSet.Tables["QueryTable"].Copy());
            return ds;
        }

        /// <summary>
        /// The title rows (column code and header) of the reports in listRM.
        /// </summary>
        public DataTable LoadGeneralTable(AccessToken accesstoken, DbConnect dbconn, List<ReportCodeM> listRM)
        {
            return Fill("SELECT REPORTID AS ReportId, FIELDID AS FieldId, USERID AS UserId, COLUMNNAME AS ALLOW_CODE, HEADER AS Header FROM REPORTDETAIL WHERE REPORTID = @REPORTID ORDER BY FIELDID",
                P(dbconn, "REPORTID", listRM.Count > 0 ? listRM[0].REPORTID : 0), dbconn);
        }

        public void Delete(DbConnect dbconn, List<ReportCodeM> listobj)
        {
            if (listobj.Count > 0)
                DeleteByReportID(listobj[0].REPORTID, dbconn);
        }

        public void InsertReportMainFromHeader(ReportCodeM obj, DbConnect dbconn)
        {
            Execute("INSERT INTO REPORTDETAIL (REPORTID, FIELDID, COLUMNNAME, HEADER, USERID, DELFLAG) VALUES (@REPORTID, @FIELDID, @COLUMNNAME, @HEADER, @USERID, '0')",
                P(dbconn, "REPORTID", obj.REPORTID, "FIELDID", obj.FIELDID, "COLUMNNAME", obj.COLUMNNAME, "HEADER", obj.HEADER, "USERID", obj.USERID), dbconn);
        }

        /// <summary>
        /// How many fields of the report carry the column of the table.
        /// </summary>
        public int GetDuplicateColumnName(int ReportID, string ColumnName, string TableName, DbConnect dbconn)
        {
            DataTable dt = Fill("SELECT COUNT(*) AS CNT FROM REPORTDETAIL WHERE REPORTID = @REPORTID AND COLUMNNAME = @COLUMNNAME AND TABLENAME = @TABLENAME",
                P(dbconn, "REPORTID", ReportID, "COLUMNNAME", ColumnName, "TABLENAME", TableName), dbconn);
            return Convert.ToInt32(dt.Rows[0]["CNT"]);
        }

        public void InsertReportDetailFromReportWriter(ReportDetail obj, DbConnect dbconn)
        {
            Execute("INSERT INTO REPORTDETAIL (REPORTID, USERID, FIELDID, TABLENAME, COLUMNNAME, COLUMNDESCR, HEADER, FIELDTYPE, WIDTH, CYCLE, PERIODFROM, PERIODTO, DATEFROM, DATETO, COLUMNMFLAG, DELFLAG, ALLOWAMT_TYPE, CODETYPE) " +
                " VALUES (@REPORTID, @USERID, (SELECT ISNULL(MAX(CAST(FIELDID AS INT)), 0) + 1 FROM REPORTDETAIL WHERE REPORTID = @REPORTID), @TABLENAME, @COLUMNNAME, @COLUMNDESCR, @HEADER, @FIELDTYPE, @WIDTH, @CYCLE, @PERIODFROM, @PERIODTO, @DATEFROM, @DATETO, @COLUMNMFLAG, @DELFLAG, @ALLOWAMT_TYPE, @CODETYPE)",
                DetailParams(obj, dbconn), dbconn);
        }

        /// <summary>
        /// Numbers the report's fields 1, 2, ... in their order.
        /// </summary>
        public void SortFieldIDByReportID(int ReportID, DbConnect dbconn)
        {
            DataTable dt = GetDetailByID(ReportID, dbconn);
            for (int i = 0; i < dt.Rows.Count; i++)
                UpdateFieldIDByID(Convert.ToInt32(dt.Rows[i]["ID"]), i + 1, dbconn);
        }

        /// <summary>
        /// The report's fields offered for sorting.
        /// </summary>
        public DataTable GetReportSortByReportId(int ReportID, DbConnect dbconn)
        {
            return Fill("SELECT ID, FIELDID, COLUMNNAME, HEADER FROM REPORTDETAIL WHERE REPORTID = @REPORTID ORDER BY FIELDID", P(dbconn, "REPORTID", ReportID), dbconn);
        }

        public DataTable GetUserDefinedQuery(int ReportID, DbConnect dbconn)
        {
            return Fill("SELECT ID, FIELDID, HEADER, USERSQL, USERSQL2 FROM REPORTDETAIL WHERE REPORTID = @REPORTID AND ISNULL(USERSQL, '') <> '' ORDER BY FIELDID", P(dbconn, "REPORTID", ReportID), dbconn);
        }

        public void Insert(ReportDetail obj, DbConnect dbconn)
        {
            Execute("INSERT INTO REPORTDETAIL (REPORTID, USERID, FIELDID, TABLENAME, LEFTFLAG, COLUMNNAME, COLUMNDESCR, HEADER, OPERATEFLAG, FIELDTYPE, FIELDVALUE, RIGHTFLAG, CODEFLAG, RELTYPE, WIDTH, CYCLE, PERIODFROM, PERIODTO, COLUMNMFLAG, DELFLAG, ALLOWAMT_TYPE, USERSQL, CODETYPE) " +
                " VALUES (@REPORTID, @USERID, @FIELDID, @TABLENAME, @LEFTFLAG, @COLUMNNAME, @COLUMNDESCR, @HEADER, @OPERATEFLAG, @FIELDTYPE, @FIELDVALUE, @RIGHTFLAG, @CODEFLAG, @RELTYPE, @WIDTH, @CYCLE, @PERIODFROM, @PERIODTO, @COLUMNMFLAG, @DELFLAG, @ALLOWAMT_TYPE, @USERSQL, @CODETYPE)",
                DetailParams(obj, dbconn), dbconn);
        }

        /// <summary>
        /// The report's fields with the description of their code (REPORTCODE_M).
        /// </summary>
        public DataTable GetReportDetailFromSubTableByID(ReportDetail obj, DbConnect dbconn)
        {
            return Fill("SELECT D.*, M.DESCRIPTION FROM REPORTDETAIL D LEFT JOIN REPORTCODE_M M ON M.CODE = D.COLUMNNAME WHERE D.REPORTID = @REPORTID ORDER BY D.FIELDID",
                P(dbconn, "REPORTID", obj.ReportMain.ReportID != 0 ? obj.ReportMain.ReportID : obj.ReportMain.ID), dbconn);
        }

        /// <summary>
        /// Saves the header, width and period range of each field in listobj; returns how many.
        /// </summary>
        public int UpdateByFieldID(List<ReportDetail> listobj, ReportDetail obj, DbConnect dbconn)
        {
            int count = 0;
            foreach (ReportDetail item in listobj)
            {
                Execute("UPDATE REPORTDETAIL SET HEADER = @HEADER, WIDTH = @WIDTH, PERIODFROM = @PERIODFROM, PERIODTO = @PERIODTO, ALLOWAMT_TYPE = @ALLOWAMT_TYPE WHERE ID = @ID",
                    P(dbconn, "HEADER", item.Header, "WIDTH", item.Width, "PERIODFROM", item.PeriodFrom.Value, "PERIODTO", item.PeriodTo.Value, "ALLOWAMT_TYPE", item.AllowAmtType, "ID", item.Id), dbconn);
                count++;
            }
            return count;
        }

        public void UpdateByID(ReportDetail obj, DbConnect dbconn)
        {
            Execute("UPDATE REPORTDETAIL SET HEADER = @HEADER, COLUMNDESCR = @COLUMNDESCR, WIDTH = @WIDTH WHERE ID = @ID",
                P(dbconn, "HEADER", obj.Header, "COLUMNDESCR", obj.ColumnDescr, "WIDTH", obj.Width, "ID", obj.Id), dbconn);
        }

        /// <summary>
        /// Copies report oldReportId under a new ID with the new name and settings; false when the
        /// old report has no row.
        /// </summary>
        public bool SaveAsNewRpt(string oldReportId, string newReportName, string newReportDesc, string newReportType, string newIsShared,
            string newPFrom, string newPTo, string cycles, string sUserId, DbConnect dbconn)
        {
            ReportMainDAL mainDAL = new ReportMainDAL();
            int newID = mainDAL.GetNewReportID(dbconn);
            Execute("INSERT INTO REPORTMAIN (REPORTID, USERID, REPORTNAME, REPORTDESCR, REPORTTYPE, ISSHARED, SELECTION, FPERIODFROM, FPERIODTO, FCYCLE) " +
                " SELECT @NEWID, @USERID, @REPORTNAME, @REPORTDESCR, @REPORTTYPE, @ISSHARED, SELECTION, @FPERIODFROM, @FPERIODTO, @FCYCLE FROM REPORTMAIN WHERE REPORTID = @OLDID",
                P(dbconn, "NEWID", newID, "USERID", sUserId, "REPORTNAME", newReportName, "REPORTDESCR", newReportDesc, "REPORTTYPE", newReportType, "ISSHARED", newIsShared,
                    "FPERIODFROM", newPFrom, "FPERIODTO", newPTo, "FCYCLE", cycles, "OLDID", ToInt(oldReportId)), dbconn);
            if (Fill("SELECT REPORTID FROM REPORTMAIN WHERE REPORTID = @REPORTID", P(dbconn, "REPORTID", newID), dbconn).Rows.Count == 0)
                return false;
            CopyAndInsert(ToInt(oldReportId), newID, sUserId, sUserId, dbconn);
            return Ok(dbconn);
        }

        /// <summary>
        /// Sets the condition value of the field (a user-access query row moving to the new department).
        /// </summary>
        public void UpdateValueByID(string FieldValue, int ID, DbConnect dbconn)
        {
            Execute("UPDATE REPORTDETAIL SET FIELDVALUE = @FIELDVALUE WHERE ID = @ID", P(dbconn, "FIELDVALUE", FieldValue, "ID", ID), dbconn);
        }
        /// <summary>
        /// The column headers of the reports of type reportUtil.ReportType, in field order (the
        /// header texts of the columns LoadTMSReportHeader names).
        /// </summary>
        public DataTable LoadTMSPayrollDistHeader(ReportUtility reportUtil, DbConnect dbconn)
        {
            return Fill("SELECT HEADER AS Header FROM ReportDetail WHERE ReportId IN(SELECT ReportId FROM ReportMain WHERE ReportType=@ReportType)\r\nORDER BY FieldId",
                new Dictionary<string, object> { { dbconn.ParamSyntax + "ReportType", reportUtil.ReportType } }, dbconn);
        }
        /// <summary>
        /// The report columns of a renamed OT or shift pay code: COLUMNNAME originalCode becomes
        /// newCode with the header newHeader.
        /// </summary>
        public void UpdateFromOTAndShiftChangeDesc(string newCode, string newHeader, string originalCode, DbConnect dbconn)
        {
            Execute("UPDATE REPORTDETAIL SET COLUMNNAME = @NEWCODE, HEADER = @HEADER WHERE COLUMNNAME = @OLDCODE",
                P(dbconn, "NEWCODE", newCode, "HEADER", newHeader, "OLDCODE", originalCode), dbconn);
        }

        /// <summary>
        /// The report columns of a renamed pay code: COLUMNNAME oldCode (the old description in
        /// normalized form) becomes newCode, headed header.
        /// </summary>
        public void UpdateForReportWriter(string oldCode, string newCode, string header, DbConnect dbconn)
        {
            Execute("UPDATE REPORTDETAIL SET COLUMNNAME = @NEWCODE, HEADER = @HEADER WHERE COLUMNNAME = @OLDCODE",
                P(dbconn, "NEWCODE", newCode, "HEADER", header, "OLDCODE", oldCode), dbconn);
        }
    }
}
