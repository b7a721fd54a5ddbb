using System.Collections.Generic;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// The report writer's field codes (REPORTCODE_M): listed by filter, added, changed, taken in or out of use and
    /// deleted, as the report code and report query pages (ReportFlex ReportCode, ReportQueryIndex, Query
    /// ReportWriterIndex) call them. Each returns false with ErrMsg set when its statement fails.
    /// </summary>
    public class ReportCodeAdapter
    {
        private string sErrMsg;

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        private static string Text(string value)
        {
            return value ?? "";
        }

        private bool Execute(DbConnect DbConn, bool bWithTrans, string sSql, Dictionary<string, object> dictParam)
        {
            bool bResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, dictParam);
            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>The fields of a code type in use whose code, description or header holds the filter text.</summary>
        public bool OpenTableReportCodeByFilter(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportCodeProfileItem item)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("@Filter", "%" + Text(item.Code) + "%");
            dictParam.Add("@CodeType", Text(item.CodeType));
            dictParam.Add("@Country", Text(item.sCountryCode));
            string sTable = item.CodeType == "TRX" ? "P_HTRX" : "EMPLOYEE";
            string sSql = "SELECT ID, CODE, DESCRIPTION, HEADER, DATATYPE, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = '" + sTable + "' AND COLUMN_NAME = M.CODE), 10) [LENGTH] " +
                          "FROM REPORTCODE_M M WHERE CODETYPE = @CodeType AND COUNTRY = @Country AND ISUSING = '1' " +
                          "AND (CODE LIKE @Filter OR DESCRIPTION LIKE @Filter OR HEADER LIKE @Filter) ORDER BY ID";
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, dictParam);
            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>The next free field id (one above the highest).</summary>
        public int GetReportCodeIDByFilter(ref DbConnect DbConn, bool bWithTrans, ReportCodeProfileItem item)
        {
            int id = 0;
            if (!DbConn.ExecuteScalar<int>("SELECT COALESCE(MAX(ID), 0) + 1 FROM REPORTCODE_M", bWithTrans, ref id))
                this.ErrMsg = DbConn.ErrMsg;
            return id;
        }

        public bool InsertTableReportCodeProfile(ref DbConnect DbConn, bool bWithTrans, ReportCodeProfileItem item)
        {
            if (item.ID == 0)
                item.ID = GetReportCodeIDByFilter(ref DbConn, bWithTrans, item);
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("@ID", item.ID);
            dictParam.Add("@Code", Text(item.Code));
            dictParam.Add("@CodeType", Text(item.CodeType));
            dictParam.Add("@IsUse", Text(item.IsUse));
            dictParam.Add("@Header", Text(item.Header));
            dictParam.Add("@Descr", Text(item.Descr));
            dictParam.Add("@DataType", Text(item.DataType));
            dictParam.Add("@Country", Text(item.Country));
            return Execute(DbConn, bWithTrans, "INSERT INTO REPORTCODE_M (ID, CODE, CODETYPE, ISUSING, HEADER, DESCRIPTION, DATATYPE, COUNTRY) " +
                                               "VALUES (@ID, @Code, @CodeType, @IsUse, @Header, @Descr, @DataType, @Country)", dictParam);
        }

        public bool UpdateTableReportCodeByFilter(ref DbConnect DbConn, bool bWithTrans, ReportCodeProfileItem item)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("@ID", item.ID);
            dictParam.Add("@Header", Text(item.Header));
            dictParam.Add("@Descr", Text(item.Descr));
            dictParam.Add("@DataType", Text(item.DataType));
            dictParam.Add("@CodeType", Text(item.CodeType));
            dictParam.Add("@Country", Text(item.Country));
            return Execute(DbConn, bWithTrans, "UPDATE REPORTCODE_M SET DESCRIPTION = @Descr, HEADER = @Header, DATATYPE = @DataType " +
                                               "WHERE ID = @ID AND CODETYPE = @CodeType AND COUNTRY = @Country", dictParam);
        }

        public bool UpdateReportCodeIsUsing(ref DbConnect DbConn, bool bWithTrans, ReportCodeProfileItem item)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("@IsUse", Text(item.IsUse));
            dictParam.Add("@Code", Text(item.Code));
            dictParam.Add("@CodeType", Text(item.CodeType));
            dictParam.Add("@Country", Text(item.Country));
            return Execute(DbConn, bWithTrans, "UPDATE REPORTCODE_M SET ISUSING = @IsUse WHERE CODE = @Code AND CODETYPE = @CodeType AND COUNTRY = @Country", dictParam);
        }

        public bool DeleteTableReportCodeByFilter(ref DbConnect DbConn, bool bWithTrans, ReportCodeProfileItem item)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("@Code", Text(item.Code));
            dictParam.Add("@CodeType", Text(item.CodeType));
            dictParam.Add("@Country", Text(item.Country));
            return Execute(DbConn, bWithTrans, "DELETE FROM REPORTCODE_M WHERE CODE = @Code AND CODETYPE = @CodeType AND COUNTRY = @Country", dictParam);
        }
    }
}
