using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// REPORTCODE_M members the query expert (ReportMainBAL, ReportDetailBAL) uses.
    /// </summary>
    public partial class ReportCodeMasterDAL
    {
        private DataTable FillQuery(string strSQL, Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The code type of the column of the table, or "" when the code master lacks it.
        /// </summary>
        public string GetCodeTypeByColumnName(ReportCodeM obj, DbConnect dbconn)
        {
            DataTable dt = FillQuery("SELECT CODETYPE FROM REPORTCODE_M WHERE CODE = @CODE AND TABLENAME = @TABLENAME", new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CODE", obj.COLUMNNAME}, {dbconn.ParamSyntax + "TABLENAME", obj.TABLENAME}
            }, dbconn);
            return dt.Rows.Count > 0 ? dt.Rows[0]["CODETYPE"].ToString().Trim() : string.Empty;
        }

        /// <summary>
        /// The fields of the query-expert report iExpertId with their code master row.
        /// </summary>
        public DataTable GetQueryExpertReportCodeM(string iExpertId, DbConnect dbconn)
        {
            return FillQuery("SELECT D.*, M.DATATYPE, M.DESCRIPTION FROM REPORTDETAIL D LEFT JOIN REPORTCODE_M M ON M.CODE = D.COLUMNNAME AND M.TABLENAME = D.TABLENAME WHERE D.REPORTID = @REPORTID ORDER BY D.FIELDID",
                new Dictionary<string, object>{ {dbconn.ParamSyntax + "REPORTID", iExpertId} }, dbconn);
        }

        /// <summary>
        /// The in-use fields of the table obj.TABLENAME (all tables when empty).
        /// </summary>
        public DataTable GetQueryExpertReportCodeMbyTable(ReportCodeM obj, DbConnect dbconn)
        {
            return FillQuery("SELECT ID, CODE, HEADER, TABLENAME, DATATYPE, DISPLAY FROM REPORTCODE_M WHERE ISUSING = '1' AND (@TABLENAME = '' OR TABLENAME = @TABLENAME) ORDER BY HEADER",
                new Dictionary<string, object>{ {dbconn.ParamSyntax + "TABLENAME", obj.TABLENAME ?? string.Empty} }, dbconn);
        }

        /// <summary>
        /// The user's reports of the type obj.REPORTYTPE, with the shared ones.
        /// </summary>
        public DataTable GetQueryListByUserID(ReportCodeM obj, DbConnect dbconn)
        {
            return FillQuery("SELECT REPORTNAME, REPORTDESCR, REPORTID, ISSHARED, QUERYSTRING, USERID FROM REPORTMAIN WHERE REPORTTYPE = @REPORTTYPE AND (USERID = @USERID OR ISSHARED = '1') ORDER BY REPORTNAME",
                new Dictionary<string, object>{ {dbconn.ParamSyntax + "REPORTTYPE", obj.REPORTYTPE}, {dbconn.ParamSyntax + "USERID", obj.USERID} }, dbconn);
        }

        /// <summary>
        /// Query-expert rows saved before the code type was kept take it from the code master.
        /// </summary>
        public void FixedNewQueryExpertDataFromOldQueryExpert(DbConnect dbconn)
        {
            string strSQL = "UPDATE REPORTDETAIL SET CODETYPE = (SELECT TOP 1 M.CODETYPE FROM REPORTCODE_M M WHERE M.CODE = REPORTDETAIL.COLUMNNAME) WHERE ISNULL(CODETYPE, '') = ''";
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// The code master row of the free field keeps the field's caption as its header and description.
        /// </summary>
        public void UpdateFromFreeField(string Caption, int FreeFieldID, DbConnect dbconn)
        {
            string strSQL = "UPDATE REPORTCODE_M SET HEADER = @CAPTION, DESCRIPTION = @CAPTION WHERE ID = @ID".Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CAPTION", Caption}, {dbconn.ParamSyntax + "ID", FreeFieldID} });
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
        /// <summary>
        /// The in-use report-writer codes of the code type obj.CODETYPE, in the columns the report
        /// writer's code list shows (LENGTH is given only for the back-pay groups the BAL adds).
        /// </summary>
        public DataTable GetReportCodeFromReportWriter(ReportCodeM obj, DbConnect dbconn)
        {
            return FillQuery("SELECT RTRIM(CODE) CODE, RTRIM(DESCRIPTION) DESCRIPTION, RTRIM(HEADER) HEADER, ISUSING, DATATYPE, CAST('' AS NVARCHAR(10)) AS LENGTH, CODETYPE FROM REPORTCODE_M WHERE ISUSING = '1' AND CODETYPE = @CODETYPE ORDER BY HEADER",
                new Dictionary<string, object>{ {dbconn.ParamSyntax + "CODETYPE", obj.CODETYPE} }, dbconn);
        }

        /// <summary>
        /// The in-use report-writer codes of every code type.
        /// </summary>
        public DataTable GetAllReportCodeFromReportWriter(ReportCodeM obj, DbConnect dbconn)
        {
            return FillQuery("SELECT RTRIM(CODE) CODE, RTRIM(DESCRIPTION) DESCRIPTION, RTRIM(HEADER) HEADER, ISUSING, DATATYPE, CAST('' AS NVARCHAR(10)) AS LENGTH, CODETYPE FROM REPORTCODE_M WHERE ISUSING = '1' ORDER BY CODETYPE, HEADER",
                new Dictionary<string, object>(), dbconn);
        }
        private void ExecuteCodeM(string strSQL, Dictionary<string, object> param, DbConnect dbconn)
        {
            dbconn.ExecuteNonQuery(strSQL.Replace("@", dbconn.ParamSyntax), dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Points the code master row obj.ID at the pay code obj.CODETYPE (the new name of its
        /// pay code) and nothing else.
        /// </summary>
        public void UpdateByPayCodeOnly(ReportCodeM obj, DbConnect dbconn)
        {
            ExecuteCodeM("UPDATE REPORTCODE_M SET PAYCODE = @PAYCODE WHERE ID = @ID", new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PAYCODE", obj.CODETYPE}, {dbconn.ParamSyntax + "ID", obj.ID} }, dbconn);
        }

        /// <summary>
        /// Points the code master row obj.ID at the pay code obj.CODETYPE with its rebuilt code,
        /// header and description.
        /// </summary>
        public void UpdateByPayCode(ReportCodeM obj, DbConnect dbconn)
        {
            ExecuteCodeM("UPDATE REPORTCODE_M SET PAYCODE = @PAYCODE, CODE = @CODE, HEADER = @HEADER, DESCRIPTION = @DESCRIPTION WHERE ID = @ID", new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PAYCODE", obj.CODETYPE}, {dbconn.ParamSyntax + "CODE", obj.CODE}, {dbconn.ParamSyntax + "HEADER", obj.HEADER},
                        {dbconn.ParamSyntax + "DESCRIPTION", obj.DESCRIPTION}, {dbconn.ParamSyntax + "ID", obj.ID} }, dbconn);
        }

        /// <summary>
        /// The code master rows of field type fieldType of a renamed pay code (found by the new
        /// raw name plus suffix, oldData, or by the old pay code) get the normalized code newData,
        /// the header and description oldData and the pay code newPayCode.
        /// </summary>
        public void UpdateForReportWriter(string newData, string oldData, string oldPayCode, string newPayCode, string fieldType, DbConnect dbconn)
        {
            ExecuteCodeM("UPDATE REPORTCODE_M SET CODE = @NEWDATA, HEADER = @OLDDATA, DESCRIPTION = @OLDDATA, PAYCODE = @NEWPAYCODE WHERE (CODE = @OLDDATA OR PAYCODE = @OLDPAYCODE) AND FIELDTYPE = @FIELDTYPE",
                new Dictionary<string, object>{ {dbconn.ParamSyntax + "NEWDATA", newData}, {dbconn.ParamSyntax + "OLDDATA", oldData},
                        {dbconn.ParamSyntax + "NEWPAYCODE", newPayCode}, {dbconn.ParamSyntax + "OLDPAYCODE", oldPayCode}, {dbconn.ParamSyntax + "FIELDTYPE", fieldType} }, dbconn);
        }
    }
}
