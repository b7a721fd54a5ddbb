using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for REPORTCODE_M, the fields the report writer offers: each CODE (a pay code
    /// or an employee column) with its description, report header, data type, code type (TRX pay
    /// items, EMP employee columns, ...) and whether it is in use (ISUSING "1").
    /// </summary>
    public partial class ReportCodeMasterDAL
    {
        public const string tablename = "REPORTCODE_M";
        public ReportCodeMasterDAL() { }

        public int CountByAllowanceCode(Allowance obj, DbConnect dbconn)
        {
            int count = 0;
            string strSQL = "SELECT COUNT(*) FROM REPORTCODE_M WHERE CODE = @CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CODE", obj.Code}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count;
        }

        /// <summary>
        /// One row with the highest ID in use (none when the table is empty).
        /// </summary>
        public DataTable GetLatestReportIDFromReportCodeMaster(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT TOP 1 ID FROM REPORTCODE_M ORDER BY CAST(ID AS INT) DESC";
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// Adds the allowance of obj as a report field.
        /// </summary>
        public void Insert(ReportCodeMaster obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO REPORTCODE_M (ID, CODE, DESCRIPTION, HEADER, DATATYPE, CODETYPE, ISUSING) " +
                " VALUES (@ID, @CODE, @DESCRIPTION, @HEADER, @DATATYPE, @CODETYPE, @ISUSING)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", obj.ID}
                        ,{dbconn.ParamSyntax + "CODE", obj.Allowance.Code}
                        ,{dbconn.ParamSyntax + "DESCRIPTION", obj.Allowance.Desc}
                        ,{dbconn.ParamSyntax + "HEADER", string.IsNullOrEmpty(obj.Header) ? obj.Allowance.Desc : obj.Header}
                        ,{dbconn.ParamSyntax + "DATATYPE", obj.DataType}
                        ,{dbconn.ParamSyntax + "CODETYPE", string.IsNullOrEmpty(obj.CodeType) ? "TRX" : obj.CodeType}
                        ,{dbconn.ParamSyntax + "ISUSING", string.IsNullOrEmpty(obj.IsUsing) ? "1" : obj.IsUsing}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Saves the description, header and code type of the allowance's report field.
        /// </summary>
        public void Update(ReportCodeMaster obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE REPORTCODE_M SET DESCRIPTION = @DESCRIPTION, HEADER = @HEADER, CODETYPE = @CODETYPE WHERE CODE = @CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "DESCRIPTION", obj.Allowance.Desc}
                        ,{dbconn.ParamSyntax + "HEADER", string.IsNullOrEmpty(obj.Header) ? obj.Allowance.Desc : obj.Header}
                        ,{dbconn.ParamSyntax + "CODETYPE", obj.CodeType}
                        ,{dbconn.ParamSyntax + "CODE", obj.Allowance.Code}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Delete(Allowance obj, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM REPORTCODE_M WHERE CODE = @CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CODE", obj.Code}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// The report fields with the in-use flag of obj.IsUsing.
        /// </summary>
        public DataTable LoadbyIsUsing(ReportCodeMaster obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM REPORTCODE_M WHERE ISUSING = @ISUSING ORDER BY CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ISUSING", obj.IsUsing}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The in-use fields of the code type that are not dates, with the table they come from.
        /// </summary>
        public DataTable LoadCodeandDescriptionandHeaderbyIsUsingandCodeTypeandDatatypenotequalDateTime(ReportCodeMaster obj, DbConnect dbconn, string TableName)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT RTRIM(CODE) CODE, RTRIM(DESCRIPTION) DESCRIPTION, RTRIM(HEADER) HEADER, @TABLENAME AS TABLENAME FROM REPORTCODE_M " +
                " WHERE ISUSING = @ISUSING AND CODETYPE = @CODETYPE AND ISNULL(DATATYPE, '') <> 'DATETIME' ORDER BY CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ISUSING", obj.IsUsing}
                        ,{dbconn.ParamSyntax + "CODETYPE", obj.CodeType}
                        ,{dbconn.ParamSyntax + "TABLENAME", TableName}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The report fields of the pay code.
        /// </summary>
        public DataTable GetReportCodeByPayCode(string PayCode, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM REPORTCODE_M WHERE CODE = @CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CODE", PayCode}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The detail rows (columns and conditions) of the report obj.REPORTID, in field order.
        /// </summary>
        public DataTable GetReportDetailByReportID(ReportCodeM obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM REPORTDETAIL WHERE REPORTID = @REPORTID ORDER BY FIELDID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "REPORTID", obj.REPORTID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }
    }
}
