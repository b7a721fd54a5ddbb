using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// REPORTCODE_M members the report writer (ReportWriterBAL) uses.
    /// </summary>
    public partial class ReportCodeMasterDAL
    {
        /// <summary>
        /// The in-use columns of the code type whose header matches obj.Header (a LIKE pattern), with the
        /// column's length in the table obj.TableName (10 when the table lacks it).
        /// </summary>
        public DataTable gv1DataBind(ReportCodeMaster obj, DbConnect dbconn)
        {
            return FillQuery("SELECT ID, CODE, DESCRIPTION, HEADER, DATATYPE, COALESCE((SELECT CASE WHEN LEN(CHARACTER_MAXIMUM_LENGTH)>3 then 10 WHEN CHARACTER_MAXIMUM_LENGTH < 0 then 250 else CHARACTER_MAXIMUM_LENGTH end CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @TableName AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M WHERE CODETYPE = @CodeType AND M.ISUSING='1' AND HEADER LIKE @Header ORDER BY HEADER",
                new Dictionary<string, object>{ {dbconn.ParamSyntax + "TableName", obj.TableName ?? string.Empty}, {dbconn.ParamSyntax + "CodeType", obj.CodeType ?? string.Empty}, {dbconn.ParamSyntax + "Header", obj.Header ?? "%%"} }, dbconn);
        }
    }

    /// <summary>
    /// REPORTDETAIL members the report writer (ReportWriterBAL) uses.
    /// </summary>
    public partial class ReportDetailDAL
    {
        /// <summary>
        /// The report's columns as the report writer's working table holds them (Sort, ColumnName,
        /// TableName, Width, Heading, Description, ShowFormat, Cycle, DataType, CodeFlag), in FieldId order;
        /// ShowFormat, which REPORTDETAIL does not keep, is 0 (the page adds its chosen columns, with their ShowFormat, to this table).
        /// </summary>
        public DataTable GetReportDtl(ReportDetail obj, DbConnect dbconn)
        {
            return Fill("SELECT CAST(FIELDID AS INT) AS Sort, COLUMNNAME AS ColumnName, TABLENAME AS TableName, WIDTH AS Width, HEADER AS Heading, COLUMNDESCR AS Description, '0' AS ShowFormat, CYCLE AS Cycle, FIELDTYPE AS DataType, CODEFLAG AS CodeFlag FROM REPORTDETAIL WHERE REPORTID = @REPORTID ORDER BY CAST(FIELDID AS INT)",
                P(dbconn, "REPORTID", obj.ReportMain.ID), dbconn);
        }
    }
}
