/*
 * Reads and writes report-writer metadata through a caller-supplied DbConnect. It loads lists of
 * selectable report fields from REPORTCODE_M for one code type and country, sizing each field from
 * INFORMATION_SCHEMA.COLUMNS. It also inserts, updates and deletes report definitions in
 * REPORTMAIN and their field rows in REPORTDETAIL or REPORTDTL, and it rebuilds the approval view
 * and runs the approval stored procedures. Each public method takes the connection by ref and runs
 * its SQL through OpenTable, ExecuteNonQuery or ExecuteStoredProcedure. Query results land in
 * named tables of DbConn.dbDataSet, where callers and later methods read them:
 * GetReportDetailTable picks the detail table that the delete and flag-update methods then target.
 * On failure most methods copy DbConn.ErrMsg into ErrMsg and return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// Holds the message of the most recent failure; no method here clears it on success, so a
        /// value can outlive the call that set it.
        /// </summary>
        private string sErrMsg;

        private myDBConnect _DB;

        /// <summary>
        /// Callers read this after a false return, but CheckReportMainTable and
        /// GetColumnNameByHeader never write it; their messages, if any, are only in DbConn.ErrMsg.
        /// </summary>
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        public myDBConnect DB { get => _DB; set => _DB = value; }

        /// <summary>
        /// Turns null into an empty string so every parameter that goes through here carries a
        /// value; any other object becomes its ToString text, so the number 5 becomes "5" and a
        /// null country code becomes "", which then matches only rows whose COUNTRY is empty.
        /// </summary>
        private static string ToParamText(object value)
        {
            return value == null ? "" : value.ToString();
        }

        /// <summary>
        /// Builds the ORDER BY tail, since a column name cannot be sent as a parameter. Example:
        /// "m.Code" with "desc" gives "[m].[Code] DESC"; "[HEADER]" with null gives "[HEADER] ASC";
        /// a null or empty field gives "[] ASC".
        /// </summary>
        private static string ToOrderByClause(string sortField, string sortDirect)
        {
            // Splitting on the dot lets a qualified name such as alias.column be bracketed part by
            // part instead of as one identifier.
            string[] parts = (sortField ?? "").Split('.');
            for (int i = 0; i < parts.Length; i++)
                parts[i] = "[" + parts[i].Trim().TrimStart('[').TrimEnd(']').Replace("]", "]]") + "]";
            // Only a trimmed, case-insensitive DESC sorts descending; null, empty or any other
            // text gives ASC.
            string direction = string.Equals((sortDirect ?? "").Trim(), "DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
            return string.Join(".", parts) + " " + direction;
        }

        /// <summary>
        /// Loads the in-use EMP codes for the item's country into the dataset table sTableName.
        /// LENGTH is the matching EMPLOYEE column's CHARACTER_MAXIMUM_LENGTH, or 10 when no column
        /// has that CODE or the column is not a character type. The raw value is kept here, so a
        /// max-length column yields -1, unlike the mapping in OpenOtherColumnBySorting.
        /// </summary>
        public bool OpenTableEmployeeByUsingSorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportWriterProfileItem itemReportWriter)
        {
            string sSql = string.Empty;

            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            // Country is bound as a parameter; only the ORDER BY text is appended, and it comes
            // from ToOrderByClause.
            dictParam.Add("@Country", ToParamText(itemReportWriter.sCountryCode));
            sSql = "SELECT ID, CODE, DESCRIPTION, HEADER, DATATYPE, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'EMPLOYEE' AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M WHERE CODETYPE = 'EMP' AND COUNTRY = @Country AND ISUSING = '1' ORDER BY " + ToOrderByClause(itemReportWriter.SortField, itemReportWriter.SortDirect);
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, dictParam);
            // The connection's message is copied so callers may read either this.ErrMsg or
            // DbConn.ErrMsg after a false return.
            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;

            return bResult;

        }
        /// <summary>
        /// Same EMP code list as OpenTableEmployeeBySorting's neighbour but with no ISUSING filter,
        /// so disabled codes are included. ISUSING is returned as label text: '0' becomes 'No
        /// Using', and every other value, NULL included, becomes 'Using'.
        /// </summary>
        public bool OpenTableEmployeeBySorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportWriterProfileItem itemReportWriter)
        {
            string sSql = string.Empty;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("@Country", ToParamText(itemReportWriter.sCountryCode));
            sSql = "select ID, CODE, DESCRIPTION, HEADER, CASE WHEN ISUSING='0' THEN 'No Using' ELSE 'Using' END ISUSING, DATATYPE, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'EMPLOYEE' AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M WHERE CODETYPE='EMP' AND COUNTRY=@Country ORDER BY " + ToOrderByClause(itemReportWriter.SortField, itemReportWriter.SortDirect);
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, dictParam);
            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;

            return bResult;
        }
        /// <summary>
        /// Loads every TRX code for the country, used or not, with ISUSING returned unchanged and
        /// LENGTH taken from the P_HTRX columns, falling back to 10.
        /// </summary>
        public bool OpenTableTrnColumnBySorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportWriterProfileItem itemReportWriter)
        {
            string sSql = string.Empty;

            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("@Country", ToParamText(itemReportWriter.sCountryCode));
            sSql = "SELECT ID,CODE,DESCRIPTION,HEADER,ISUSING, DATATYPE, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'P_HTRX' AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M WHERE CODETYPE='TRX' AND COUNTRY=@Country order by " + ToOrderByClause(itemReportWriter.SortField, itemReportWriter.SortDirect);

            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, dictParam);
            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;

            return bResult;
        }
        /// <summary>
        /// Loads the in-use codes whose CODETYPE equals the item's FieldType. It first maps
        /// FieldType to the physical table whose column sizes become LENGTH. A FieldType outside
        /// the chain leaves sTable empty, so no INFORMATION_SCHEMA row matches and every LENGTH
        /// falls back to 10. For TRX, one extra DOUBLE field is appended per group returned by
        /// BACKPAY_GetAll.
        /// </summary>
        public bool OpenOtherColumnBySorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportWriterProfileItem itemReportWriter)
        {
            string sSql = string.Empty;
            string sTable = string.Empty;
            // The comparisons are case-sensitive string equality, so "emp" matches no branch and
            // takes the empty-table path.
            if (itemReportWriter.FieldType == "EMP")
                sTable = "EMPLOYEE";
            else if (itemReportWriter.FieldType == "PROS")
                sTable = "EMP_PROS";
            else if (itemReportWriter.FieldType == "TRX")
                sTable = "P_HTRX";
            else if (itemReportWriter.FieldType == "MISC")
                sTable = "EMPMISC";
            else if (itemReportWriter.FieldType == "EPMT")
                sTable = "EMPLOYMT";
            else if (itemReportWriter.FieldType == "EMSV")
                sTable = "EMPSERV";
            else if (itemReportWriter.FieldType == "ALW")
                sTable = "EMP_ALW";
            else if (itemReportWriter.FieldType == "FAMY")
                sTable = "FAMILY";
            else if (itemReportWriter.FieldType == "ASSET")
                sTable = "ASSETS";
            else if (itemReportWriter.FieldType == "ACCID")
                sTable = "ACCIDENT";
            else if (itemReportWriter.FieldType == "BENEF")
                sTable = "BENEFIT";
            else if (itemReportWriter.FieldType == "INSUR")
                sTable = "INSURAN";
            else if (itemReportWriter.FieldType == "LOANS")
                sTable = "LOANS";
            else if (itemReportWriter.FieldType == "MED")
                sTable = "MEDICAL";
            else if (itemReportWriter.FieldType == "MINFO")
                sTable = "MEDINFO";
            else if (itemReportWriter.FieldType == "MBR")
                sTable = "MEMBER";
            else if (itemReportWriter.FieldType == "SKILLS")
                sTable = "SKILLS";
            else if (itemReportWriter.FieldType == "NSMAN")
                sTable = "NSMAN";
            else if (itemReportWriter.FieldType == "ACTIV")
                sTable = "ACTIVITY";
            else if (itemReportWriter.FieldType == "JEVAL")
                sTable = "JOB_EVAL";
            else if (itemReportWriter.FieldType == "PROJ")
                sTable = "PROJECT";
            else if (itemReportWriter.FieldType == "SHARE")
                sTable = "SHARE";
            else if (itemReportWriter.FieldType == "APPR")
                sTable = "APPR";
            else if (itemReportWriter.FieldType == "VACCI")
                sTable = "VACCINATION";
            else if (itemReportWriter.FieldType == "HRATT")
                sTable = "HR_ATTACHMENT";
            else if (itemReportWriter.FieldType == "LVTX")
                sTable = "LEAV_TRX";
            else if (itemReportWriter.FieldType == "TRAIN")
                sTable = "TRAINING";
            else if (itemReportWriter.FieldType == "STATU")
                sTable = "EMP_PAYITEM_MY";
            else if (itemReportWriter.FieldType == "TER")
                sTable = "TERMINATION";
            else if (itemReportWriter.FieldType == "JOBHIS")
                sTable = "JOB_HIS";
            else if (itemReportWriter.FieldType == "EMPLV")
                sTable = "EMPLEAVE";
            else if (itemReportWriter.FieldType == "E_LVTX")
                sTable = "EMP_LVTX";
            else if (itemReportWriter.FieldType == "CFGAP")
                sTable = "CFG_APPROVAL_VIEW";

            // The table name is a value compared in the WHERE clause, not an identifier, so unlike
            // the sort column it can be bound as a parameter.
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("@TableName", sTable);
            dictParam.Add("@CodeType", ToParamText(itemReportWriter.FieldType));
            dictParam.Add("@Country", ToParamText(itemReportWriter.sCountryCode));
            // Lengths of four or more digits (1000 and up) become 10, negative lengths become 250,
            // and NULL becomes 10 through COALESCE. For example, varchar(50) gives 50,
            // nvarchar(4000) gives 10, and nvarchar(max) reports -1, whose LEN is 2, so it reaches
            // the second branch and gives 250.
            sSql = "SELECT ID, CODE, DESCRIPTION, HEADER, ISUSING, DATATYPE, COALESCE((SELECT CASE WHEN LEN(CHARACTER_MAXIMUM_LENGTH)>3 then 10 WHEN CHARACTER_MAXIMUM_LENGTH < 0 then 250 else CHARACTER_MAXIMUM_LENGTH end CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @TableName AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M WHERE CODETYPE = @CodeType AND COUNTRY=@Country AND M.ISUSING='1' ORDER BY " + ToOrderByClause(itemReportWriter.SortField, itemReportWriter.SortDirect);

            // This query runs with false as the transaction flag whatever bWithTrans the caller
            // passed.
            bool bResult = DbConn.OpenTable(sSql, false, sTableName, dictParam);
            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;

            // Only the TRX mapping reaches this block. If BACKPAY_GetAll returns false the method
            // returns false straight away, with the rows loaded above left in sTableName.
            if (sTable == "P_HTRX")
            {
                if (!BACKPAY_GetAll(ref DbConn, "TEMP"))
                    return false;

                // Each TEMP row supplies its GROUP text as code, description and header of a new
                // field row, so a group named G1 appears as a selectable DOUBLE field called G1
                // with length 20.
                for (int i = 0; i < DbConn.dbDataSet.Tables["TEMP"].Rows.Count; i++)
                {
                    // NewRow takes its schema from the table the query above created under
                    // sTableName, so this loop relies on that OpenTable call having produced the
                    // table.
                    DataRow dr = DbConn.dbDataSet.Tables[sTableName].NewRow();
                    dr["CODE"] = DbConn.dbDataSet.Tables["TEMP"].Rows[i]["GROUP"].ToString();
                    dr["DESCRIPTION"] = DbConn.dbDataSet.Tables["TEMP"].Rows[i]["GROUP"].ToString();
                    dr["HEADER"] = DbConn.dbDataSet.Tables["TEMP"].Rows[i]["GROUP"].ToString();
                    dr["ISUSING"] = "1";
                    dr["DATATYPE"] = "DOUBLE";
                    dr["LENGTH"] = "20";
                    DbConn.dbDataSet.Tables[sTableName].Rows.Add(dr);
                }
            }
            // The result reflects only the REPORTCODE_M query; the appended groups do not change
            // it.
            return bResult;
        }
        /// <summary>
        /// Loads every MISC code for the country, used or not, sized from the EMPMISC columns with
        /// the same fallback of 10.
        /// </summary>
        public bool OpenTableMsicFieldBySorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportWriterProfileItem itemReportWriter)
        {
            string sSql = string.Empty;

            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("@Country", ToParamText(itemReportWriter.sCountryCode));
            sSql = "SELECT ID, CODE, DESCRIPTION, HEADER, ISUSING, DATATYPE, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'EMPMISC' AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M WHERE CODETYPE='MISC' AND COUNTRY=@Country ORDER BY " + ToOrderByClause(itemReportWriter.SortField, itemReportWriter.SortDirect);

            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, dictParam);
            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;

            return bResult;
        }
        /// <summary>
        /// Loads every EPMT code for the country, used or not, sized from the EMPLOYMT columns with
        /// the same fallback of 10.
        /// </summary>
        public bool OpenTableEmploymtFieldBySorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportWriterProfileItem itemReportWriter)
        {
            string sSql = string.Empty;

            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("@Country", ToParamText(itemReportWriter.sCountryCode));
            sSql = "SELECT ID, CODE, DESCRIPTION, HEADER, ISUSING, DATATYPE, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'EMPLOYMT' AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M WHERE CODETYPE='EPMT' AND COUNTRY=@Country ORDER BY " + ToOrderByClause(itemReportWriter.SortField, itemReportWriter.SortDirect);

            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, dictParam);
            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Loads every ALW code for the country, used or not, sized from the EMP_ALW columns with
        /// the same fallback of 10.
        /// </summary>
        public bool OpenTableEmpAlwFieldBySorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportWriterProfileItem itemReportWriter)
        {
            string sSql = string.Empty;

            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("@Country", ToParamText(itemReportWriter.sCountryCode));
            sSql = "SELECT ID, CODE, DESCRIPTION, HEADER, ISUSING, DATATYPE, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'EMP_ALW' AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M WHERE CODETYPE='ALW' AND COUNTRY=@Country ORDER BY " + ToOrderByClause(itemReportWriter.SortField, itemReportWriter.SortDirect);

            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, dictParam);
            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Loads every EMSV code for the country, used or not, sized from the EMPSERV columns with
        /// the same fallback of 10.
        /// </summary>
        public bool OpenTableEmpServerFieldBySorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportWriterProfileItem itemReportWriter)
        {
            string sSql = string.Empty;

            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("@Country", ToParamText(itemReportWriter.sCountryCode));
            sSql = "SELECT ID, CODE, DESCRIPTION, HEADER, ISUSING, DATATYPE, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'EMPSERV' AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M WHERE CODETYPE='EMSV' AND COUNTRY=@Country ORDER BY " + ToOrderByClause(itemReportWriter.SortField, itemReportWriter.SortDirect);

            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, dictParam);
            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;

            return bResult;
        }
        /// <summary>
        /// Inserts one REPORTMAIN row with all ten values bound as parameters. Nothing here checks
        /// that the name is free; CheckReportMainTable performs that lookup.
        /// </summary>
        public bool InsertReportMainTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sSql = string.Empty;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            sSql = "INSERT INTO REPORTMAIN(REPORTID, USERID, REPORTNAME, REPORTDESCR, REPORTTYPE, ISSHARED, SELECTION, FPERIODFROM, FPERIODTO, FCYCLE) " +
                    "VALUES (@ReportId,@UserId,@ReportName,@ReportDescr,@ReportType, @IsShared, @Selection,  @FPeriodFrom, @FPeriodTo, @FCycle)";


            dictParam.Add("@ReportId", itemReportWriter.ReportId);
            dictParam.Add("@UserId", itemReportWriter.UserId);
            dictParam.Add("@ReportName", itemReportWriter.ReportName);
            dictParam.Add("@ReportDescr", itemReportWriter.ReportDescr);
            dictParam.Add("@ReportType", itemReportWriter.ReportType);
            dictParam.Add("@IsShared", itemReportWriter.IsShared);
            // Selection is the only value mapped from null to an empty string here; the other item
            // values are passed as they are.
            dictParam.Add("@Selection", itemReportWriter.Selection == null ? "" : itemReportWriter.Selection);
            dictParam.Add("@FPeriodFrom", itemReportWriter.FPeriodFrom);
            dictParam.Add("@FPeriodTo", itemReportWriter.FPeriodTo);
            dictParam.Add("@FCycle", itemReportWriter.FCycle);

            bool bResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, dictParam);
            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;

            return bResult;
        }
        /// <summary>
        /// Create or alter the CFG_APPROVAL_MAIN_VIEW view.
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="sTableName"></param>
        /// <returns></returns>
        public bool CreateCFG_APPROVAL_MAIN_VIEW(ref DbConnect DbConn, bool bWithTrans, string sTableName)
        {
            //View with Dynamic column added
            string sSql = $"DECLARE @sql as NVARCHAR(MAX), @view as NVARCHAR(MAX); IF EXISTS(select * FROM sys.views where name = 'CFG_APPROVAL_MAIN_VIEW') BEGIN" +
                $" SET @view = 'ALTER VIEW [CFG_APPROVAL_MAIN_VIEW]' " +
                $"END ELSE BEGIN SET @view = 'CREATE VIEW [CFG_APPROVAL_MAIN_VIEW]' END SET @sql = @view + ' " +
                $" AS SELECT EMP_NO,SUP_NO, " +
                $"(CASE WHEN LOWER(MODULE) = ''training'' and STANDIN_LEVEL IS NOT NULL  THEN(''TR_'' + (LTRIM(RTRIM(UPPER(FLOW))) " +
                $" + ''_STANDIN_APPROVER'' + CONVERT(varchar(2), STANDIN_LEVEL)))" +
                $" WHEN LOWER(MODULE) = ''training'' and STANDIN_LEVEL IS NULL THEN(''TR_'' + " +
                $" (LTRIM(RTRIM(UPPER(FLOW))) + ''_APPROVER'' + CONVERT(varchar(2),[LEVEL])))" +
                $" WHEN LOWER(MODULE) <> ''training'' and CATEGORY IS NOT NULL and STANDIN_LEVEL IS NOT NULL " +
                $" THEN((" +
                $" CASE WHEN LOWER(MODULE) = ''appraisal'' THEN ''APR'' " +
                $" WHEN LOWER(MODULE) = ''claim'' THEN ''CL'' " +
                $" WHEN LOWER(MODULE) = ''hris'' THEN ''HR'' " +
                $" WHEN LOWER(MODULE) = ''leave'' THEN ''LV'' " +
                $" WHEN LOWER(MODULE) = ''timesheet'' THEN ''TS'' " +
                $" ELSE(LTRIM(RTRIM(UPPER(SUBSTRING(MODULE, 1, 3))))) " +
                $" END) + ''_'' + (LTRIM(RTRIM(UPPER(CATEGORY))) " +
                $" + ''_STANDIN_APPROVER'' + CONVERT(varchar(2), STANDIN_LEVEL)))" +
                $" WHEN LOWER(MODULE) <> ''training'' and CATEGORY IS NOT NULL and STANDIN_LEVEL IS NULL " +
                $" THEN((" +
                $" CASE WHEN LOWER(MODULE) = ''appraisal'' THEN ''APR'' " +
                $" WHEN LOWER(MODULE) = ''claim'' THEN ''CL'' " +
                $" WHEN LOWER(MODULE) = ''hris'' THEN ''HR'' " +
                $" WHEN LOWER(MODULE) = ''leave'' THEN ''LV'' " +
                $" WHEN LOWER(MODULE) = ''timesheet'' THEN ''TS'' " +
                $" ELSE(LTRIM(RTRIM(UPPER(SUBSTRING(MODULE, 1, 3))))) " +
                $" END) + ''_'' + (LTRIM(RTRIM(UPPER(CATEGORY))) " +
                $" + ''_APPROVER'' + CONVERT(varchar(2),[LEVEL])))" +
                $" WHEN LOWER(MODULE) <> ''training'' and CATEGORY IS NULL and STANDIN_LEVEL IS NOT NULL " +
                $" THEN((" +
                $" CASE WHEN LOWER(MODULE) = ''appraisal'' THEN ''APR'' " +
                $" WHEN LOWER(MODULE) = ''claim'' THEN ''CL'' " +
                $" WHEN LOWER(MODULE) = ''hris'' THEN ''HR'' " +
                $" WHEN LOWER(MODULE) = ''leave'' THEN ''LV'' " +
                $" WHEN LOWER(MODULE) = ''timesheet'' THEN ''TS'' " +
                $" ELSE(LTRIM(RTRIM(UPPER(SUBSTRING(MODULE, 1, 3))))) " +
                $" END) + (''_STANDIN_APPROVER'' + CONVERT(varchar(2), STANDIN_LEVEL)))" +
                $" WHEN LOWER(MODULE) <> ''training'' and CATEGORY IS NULL and STANDIN_LEVEL IS NULL " +
                $" THEN((" +
                $" CASE WHEN LOWER(MODULE) = ''appraisal'' THEN ''APR'' " +
                $" WHEN LOWER(MODULE) = ''claim'' THEN ''CL'' " +
                $" WHEN LOWER(MODULE) = ''hris'' THEN ''HR'' " +
                $" WHEN LOWER(MODULE) = ''leave'' THEN ''LV'' " +
                $" WHEN LOWER(MODULE) = ''timesheet'' THEN ''TS'' " +
                $" ELSE(LTRIM(RTRIM(UPPER(SUBSTRING(MODULE, 1, 3))))) " +
                $" END) + (''_APPROVER'' + CONVERT(varchar(2),[LEVEL])))" +
                $" ELSE '''' end " +
                $" ) as [COLUMNNAME] FROM CFG_APPROVAL ' exec(@sql)";

            // The batch sets @view to ALTER VIEW when CFG_APPROVAL_MAIN_VIEW exists in sys.views,
            // otherwise to CREATE VIEW, then execs the assembled text, so the call can be
            // repeated; quotes in the view body are doubled because it sits inside a T-SQL string.
            // Example: MODULE 'leave', CATEGORY 'annual', LEVEL 2 and no STANDIN_LEVEL give
            // COLUMNNAME LV_ANNUAL_APPROVER2; MODULE 'payroll', no CATEGORY and STANDIN_LEVEL 1
            // give PAY_STANDIN_APPROVER1. A NULL MODULE fails every WHEN and yields an empty
            // string.
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName);
            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;

            return bResult;
        }
        /// <summary>
        /// Execute SP Created CFG_APPROVAL_VIEW
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <returns></returns>
        public bool ExecuteCFG_APPROVAL_VIEW(ref DbConnect DbConn, bool bWithTrans)
        {
            // Starts as false, so a stored-procedure call that reports failure takes the error
            // branch of the switch.
            bool bResult = false;

            Dictionary<string, object> dictParam = new Dictionary<string, object>();

            // The connection's own dbTrans object is passed, and the bWithTrans argument is never
            // read; the dictionary is empty because CFG_APPROVAL_PROC is called without
            // parameters.
            bResult = DbConn.ExecuteStoredProcedure("CFG_APPROVAL_PROC", DbConn.dbTrans, dictParam);

            // A false result copies the connection's message into ErrMsg; any other result is
            // returned unchanged.
            switch (bResult)
            {
                case false:
                    this.ErrMsg = DbConn.ErrMsg;
                    return bResult;


                default:
                    return bResult;
            }
        }
        /// <summary>
        /// Execute SP that refresh report to be in sync to latest CFG_APPROVAL
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <returns></returns>
        public bool ExecuteSP_REFRESH_REPORTCODE_CFG_APPROVAL(ref DbConnect DbConn, bool bWithTrans)
        {
            bool bResult = false;

            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            // Stays empty unless PayrollSession.Country is exactly SINGAPORE or MALAYSIA, in which
            // case the procedure receives SG or MY; any other spelling or casing sends an empty
            // country.
            string sCountry = "";

            if (PayrollSession.Country == "SINGAPORE")
            {
                sCountry = "SG";
            }
            else if (PayrollSession.Country == "MALAYSIA")
            {
                sCountry = "MY";
            }

            dictParam.Add("@COUNTRY", sCountry);
            // The year comes from the login session, not from the report item.
            dictParam.Add("@YEAR", LoginSession.Year);
            // As in ExecuteCFG_APPROVAL_VIEW, the connection's dbTrans is passed and bWithTrans is
            // not used.
            bResult = DbConn.ExecuteStoredProcedure("SP_REFRESH_REPORTCODE_CFG_APPROVAL", DbConn.dbTrans, dictParam);

            switch (bResult)
            {
                case false:
                    this.ErrMsg = DbConn.ErrMsg;
                    return bResult;


                default:
                    return bResult;
            }
        }
        /// <summary>
        /// Returns true only when no REPORTMAIN row has this name for the report type. On a
        /// duplicate it writes the message, naming the creator, into DbConn.ErrMsg and not into
        /// this.ErrMsg. On a query failure it returns false without copying anything, so callers
        /// need DbConn.ErrMsg in both false cases.
        /// </summary>
        public bool CheckReportMainTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sSql = string.Empty;

            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            // With one bound parameter, IN (@ReportType) acts as an equality test against that
            // single value.
            sSql = "SELECT * FROM REPORTMAIN WHERE REPORTNAME=@ReportName AND REPORTTYPE IN (@ReportType) ";

            dictParam.Add("@ReportName", itemReportWriter.ReportName);
            dictParam.Add("@ReportType", ToParamText(itemReportWriter.ReportType));
            // Results land in the dataset table named ReportName, which the row count below reads.
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, "ReportName", dictParam);
            if (!bResult)
                return false;
            else
            {
                if (DbConn.dbDataSet.Tables["ReportName"].Rows.Count > 0)
                {
                    // When USERID is NULL the cell holds DBNull, whose ToString is empty, so the
                    // message shows "[]" for the creator.
                    DbConn.ErrMsg = "Report [" + itemReportWriter.ReportName + "] already exists which was created by [" + DbConn.dbDataSet.Tables["ReportName"].Rows[0]["USERID"]?.ToString() + "].";
                    return false;
                }
                else
                    return true;
            }
        }
        /// <summary>
        /// Removes a report from REPORTMAIN, REPORTDETAIL and REPORTDTL by id. All three deletes
        /// run even when an earlier one fails, and ErrMsg is copied once after all of them.
        /// </summary>
        public bool DeleteReportMainTableByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sSql = "DELETE FROM REPORTMAIN WHERE REPORTID=" + itemReportWriter.ReportId.ToString();
            bool bResult1 = DbConn.ExecuteNonQuery(sSql, bWithTrans);

            string sSql1 = "DELETE FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString();
            bool bResult2 = DbConn.ExecuteNonQuery(sSql1, bWithTrans);

            string sSql2 = "DELETE FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId.ToString();
            bool bResult3 = DbConn.ExecuteNonQuery(sSql2, bWithTrans);

            if ((!bResult1) || (!bResult2) || (!bResult3))
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }
        /// <summary>
        /// Rewrites the editable REPORTMAIN columns of one report, identified by ReportId written
        /// into the SQL text. Unlike the insert, null description and period values are sent as
        /// empty strings through ToParamText.
        /// </summary>
        public bool UpdateReportMainTableByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            String sSql = "UPDATE REPORTMAIN SET REPORTDESCR=@ReportDescr,ISSHARED=@IsShared, FPERIODFROM=@FPeriodFrom, FPERIODTO=@FPeriodTo, FCYCLE=@FCycle  WHERE REPORTID=" + itemReportWriter.ReportId.ToString();
            dictParam.Add("@ReportDescr", ToParamText(itemReportWriter.ReportDescr));
            // IsShared is sent as its ToString text rather than as the raw value used by the
            // insert.
            dictParam.Add("@IsShared", itemReportWriter.IsShared.ToString());
            dictParam.Add("@FPeriodFrom", ToParamText(itemReportWriter.FPeriodFrom));
            dictParam.Add("@FPeriodTo", ToParamText(itemReportWriter.FPeriodTo));
            dictParam.Add("@FCycle", ToParamText(itemReportWriter.FCycle));
            bool bResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, dictParam);
            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;

            return bResult;
        }
        /// <summary>
        /// Returns the trimmed CODE of the first REPORTCODE_M row matching the code type and
        /// header, with no country filter and no ORDER BY. It returns an empty string both when the
        /// query fails and when nothing matches, without setting ErrMsg, so callers cannot tell the
        /// two apart.
        /// </summary>
        public string GetColumnNameByHeader(ref DbConnect DbConn, bool bWithTrans, string sDataType, string sHeader)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            string sSql = "select * from REPORTCODE_M where CodeType=@CodeType and Header=@Header";
            dictParam.Add("@CodeType", ToParamText(sDataType));
            dictParam.Add("@Header", ToParamText(sHeader));
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, "CodeTemp", dictParam);
            if (!bResult)
                return "";
            else if (DbConn.dbDataSet.Tables["CodeTemp"].Rows.Count > 0)
            {
                DataRow drRow = DbConn.dbDataSet.Tables["CodeTemp"].Rows[0];
                return drRow["Code"].ToString().Trim();

            }
            else
                return "";
        }
        /// <summary>
        /// Inserts one field row. sFlag "TEMP" or "REPORTDETAIL" targets REPORTDETAIL, and any
        /// other value, null included, targets REPORTDTL. ReportId, FieldId and Width are written
        /// into the SQL text; every other value is bound through ToParamText, so nulls arrive as
        /// empty strings.
        /// </summary>
        public bool InsertReportDetailTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sFlag)
        {
            string sSql = string.Empty;
            Dictionary<string, object> dictParam = new Dictionary<string, object>();

            if ((sFlag == "TEMP") || (sFlag == "REPORTDETAIL"))
            {
                sSql = "insert into REPORTDETAIL ";
            }
            else
            {
                sSql = "insert into REPORTDTL ";
            }

            sSql = sSql + "(REPORTID,USERID,FIELDID,TABLENAME,LEFTFLAG,COLUMNNAME,COLUMNDESCR,HEADER,OPERATEFLAG,FIELDTYPE,FIELDVALUE,RIGHTFLAG,CODEFLAG,RELTYPE,WIDTH,CYCLE,PERIODFROM,PERIODTO,COLUMNMFLAG,DELFLAG,ALLOWAMT_TYPE) " +
            "VALUES (" + itemReportWriter.ReportId.ToString() + ",@UserId," + itemReportWriter.FieldId.ToString() + ",@TableName" +
            ",@LeftFlag,@ColumnName,@ColumnDescr,@Header,@OperateFlag,@FieldType,@FieldValue,@RightFlag,@CodeFlag,@RelType" +
            "," + itemReportWriter.Width.ToString() + ",@Cycle,@PeriodFrom,@PeriodTo,@ColumnMFlag,@DelFlag,@AllowAmtType)";

            dictParam.Add("@UserId", ToParamText(itemReportWriter.UserId));
            dictParam.Add("@TableName", ToParamText(itemReportWriter.TableName));
            dictParam.Add("@LeftFlag", ToParamText(itemReportWriter.LeftFlag));
            dictParam.Add("@ColumnName", ToParamText(itemReportWriter.ColumnName));
            dictParam.Add("@ColumnDescr", ToParamText(itemReportWriter.ColumnDescr));
            dictParam.Add("@Header", ToParamText(itemReportWriter.Header));
            dictParam.Add("@OperateFlag", ToParamText(itemReportWriter.OperateFlag));
            dictParam.Add("@FieldType", ToParamText(itemReportWriter.FieldType));
            dictParam.Add("@FieldValue", ToParamText(itemReportWriter.FieldValue));
            dictParam.Add("@RightFlag", ToParamText(itemReportWriter.RightFlag));
            dictParam.Add("@CodeFlag", ToParamText(itemReportWriter.CodeFlag));
            dictParam.Add("@RelType", ToParamText(itemReportWriter.RelType));
            dictParam.Add("@Cycle", ToParamText(itemReportWriter.Cycle));
            dictParam.Add("@PeriodFrom", ToParamText(itemReportWriter.PeriodFrom));
            dictParam.Add("@PeriodTo", ToParamText(itemReportWriter.PeriodTo));
            dictParam.Add("@ColumnMFlag", ToParamText(itemReportWriter.ColumnMFlag));
            dictParam.Add("@DelFlag", ToParamText(itemReportWriter.DelFlag));
            dictParam.Add("@AllowAmtType", ToParamText(itemReportWriter.AllowAmtType));
            bool bResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, dictParam);

            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;

            return bResult;
        }
        /// <summary>
        /// Applies the same filter settings to the matching field in both REPORTDETAIL and
        /// REPORTDTL, passing one parameter dictionary to both statements. Both statements always
        /// run, and a failure in either returns false with the connection's message.
        /// </summary>
        public bool UpdateFReportDetailTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("@OperateFlag", ToParamText(itemReportWriter.OperateFlag));
            dictParam.Add("@FieldType", ToParamText(itemReportWriter.FieldType));
            dictParam.Add("@FieldValue", ToParamText(itemReportWriter.FieldValue));
            dictParam.Add("@CodeFlag", ToParamText(itemReportWriter.CodeFlag));
            dictParam.Add("@RelType", ToParamText(itemReportWriter.RelType));
            string sSql = "update REPORTDETAIL set OperateFlag=@OperateFlag,FieldType = @FieldType,FieldValue = @FieldValue,CodeFlag=@CodeFlag,RelType=@RelType where ReportId='" + itemReportWriter.ReportId.ToString() + "' and FieldId='" + itemReportWriter.FieldId.ToString() + "'";
            bool bResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, dictParam);
            string sSql1 = "update REPORTDTL set OperateFlag=@OperateFlag,FieldType = @FieldType,FieldValue = @FieldValue,CodeFlag=@CodeFlag,RelType=@RelType where ReportId='" + itemReportWriter.ReportId.ToString() + "' and FieldId='" + itemReportWriter.FieldId.ToString() + "'";
            bool bResult1 = DbConn.ExecuteNonQuery(sSql1, bWithTrans, dictParam);
            if ((!bResult) || (!bResult1))
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }
        /// <summary>
        /// Deletes one field from REPORTDETAIL only, and only if that row is already marked DelFlag
        /// = 1; a live field or a REPORTDTL row is left in place.
        /// </summary>
        public bool DeleteReportField(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sSql = "DELETE FROM REPORTDETAIL WHERE REPORTID = " + itemReportWriter.ReportId.ToString()
                            + " AND FIELDID = " + itemReportWriter.FieldId.ToString() + " AND DelFlag = 1";
            bool bResult = DbConn.ExecuteNonQuery(sSql, bWithTrans);

            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;

            return bResult;
        }
        /// <summary>
        /// An sType of "IN" clears REPORTDETAIL for the report, and any other value clears
        /// REPORTDTL.
        /// </summary>
        public bool DeleteReportDetailByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sType)
        {
            string sSql = string.Empty;

            if (sType == "IN")
            {
                sSql = "delete from REPORTDETAIL where REPORTID=" + itemReportWriter.ReportId.ToString();
            }
            else
            {
                sSql = "delete from REPORTDTL where REPORTID=" + itemReportWriter.ReportId.ToString();
            }
            bool bResult = DbConn.ExecuteNonQuery(sSql, bWithTrans);

            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Asks GetReportDetailTable which detail table holds active rows for the report, then
        /// deletes only this user's rows for the report from that table. The table is chosen from
        /// active rows of any user, while the delete filters on USERID.
        /// </summary>
        public bool DeleteReportDetailByReportIdAndUserId(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string reportTable = string.Empty;
            string query = string.Empty;
            // GetReportDetailTable overwrites this through ref; the initial true is never read.
            bool bResultReportDetailTable = true;

            reportTable = GetReportDetailTable(ref DbConn, bWithTrans, itemReportWriter, ref bResultReportDetailTable);
            if (!bResultReportDetailTable)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else if (string.IsNullOrEmpty(reportTable))
            {
                // The message is stored in both places, because callers of other methods here read
                // either one.
                this.ErrMsg = "There is no report detail's table found.";
                DbConn.ErrMsg = "There is no report detail's table found.";
                return false;
            }
            else
            {
                Dictionary<string, object> dictParam = new Dictionary<string, object>();
                dictParam.Add("@UserId", ToParamText(itemReportWriter.UserId));

                // GetReportDetailTable returns only REPORTDETAIL, REPORTDTL or empty, and empty
                // has returned above, so one of these branches always fills query.
                if (reportTable == "REPORTDETAIL")
                {
                    query = "DELETE FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " AND USERID = @UserId";
                }
                else if (reportTable == "REPORTDTL")
                {
                    query = "DELETE FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " AND USERID = @UserId";
                }

                bool bResult = DbConn.ExecuteNonQuery(query, bWithTrans, dictParam);

                if (!bResult)
                    this.ErrMsg = DbConn.ErrMsg;

                return bResult;
            }
        }
        /// <summary>
        /// Returns REPORTDETAIL when that table holds rows for the report with DELFLAG '0',
        /// otherwise REPORTDTL when it does, otherwise an empty string. Example: report 12 with no
        /// active REPORTDETAIL rows and three active REPORTDTL rows returns REPORTDTL. Loaded rows
        /// stay in dbDataSet under the table's own name. isResultPassed reflects only the last
        /// query run, so a failed first query followed by a successful second one reports success.
        /// </summary>
        public string GetReportDetailTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, ref bool isResultPassed)
        {
            String strSQL;
            strSQL = "SELECT * FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " AND DELFLAG='0' ORDER BY FIELDID";
            String strSQL1;
            strSQL1 = "SELECT * FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() + " AND DELFLAG='0' ORDER BY FIELDID";

            isResultPassed = DbConn.OpenTable(strSQL, bWithTrans, "REPORTDETAIL");
            if (!isResultPassed)
                this.ErrMsg = DbConn.ErrMsg;

            // Contains guards the row count for the case where the first query did not leave a
            // REPORTDETAIL table in the dataset.
            if (DbConn.dbDataSet.Tables.Contains("REPORTDETAIL") && DbConn.dbDataSet.Tables["REPORTDETAIL"].Rows.Count > 0)
                return "REPORTDETAIL";
            else
            {
                isResultPassed = DbConn.OpenTable(strSQL1, bWithTrans, "REPORTDTL");
                if (!isResultPassed)
                    this.ErrMsg = DbConn.ErrMsg;

                if (DbConn.dbDataSet.Tables.Contains("REPORTDTL") && DbConn.dbDataSet.Tables["REPORTDTL"].Rows.Count > 0)
                    return "REPORTDTL";
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Loads the active rows of one report whose ColumnName is stored either bare or in
        /// brackets. "[BASIC]" is stripped to BASIC and matches both BASIC and [BASIC]. Rows are
        /// ordered by FieldId into resultTableName. A null columnName throws at Replace, and
        /// reportDetailTableName goes into the SQL text as given.
        /// </summary>
        public bool GetReportDetailColumn(ref DbConnect DbConn, bool bWithTrans, string columnName, int reportId, string reportDetailTableName, string resultTableName)
        {
            columnName = columnName.Replace("[", "");
            columnName = columnName.Replace("]", "");

            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add("@ColumnName", columnName);
            dictParam.Add("@BracketColumnName", "[" + columnName + "]");
            string sqlGetReportDetailColumn = "SELECT * FROM " + reportDetailTableName + "  WHERE ReportId=" + reportId.ToString() + " and DelFlag='0' and (ColumnName = @ColumnName OR ColumnName = @BracketColumnName  ) ORDER BY FieldId";

            // This read always uses false as the transaction flag, whatever bWithTrans the caller
            // passed.
            bool bResult = DbConn.OpenTable(sqlGetReportDetailColumn, false, resultTableName, dictParam);

            if (!bResult)
                this.ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Among a report's active rows for one column, ordered by FieldId, the first gets
        /// ColumnMFlag '0' and each later one gets '1'. Rows at FieldId 3, 7 and 9 give 3 the flag
        /// '0' and 7 and 9 the flag '1'. When no rows match, the method returns true without
        /// updating anything.
        /// </summary>
        public bool UpdateReportDetailColMFlag(ref DbConnect DbConn, bool bWithTrans, string columnName, int reportId, string reportDetailTableName)
        {
            // The boolean result is not checked; the row test below only looks at what the
            // ReportDetailColumn table holds.
            GetReportDetailColumn(ref DbConn, bWithTrans, columnName, reportId, reportDetailTableName, "ReportDetailColumn");
            // The dataset's table indexer returns null for an unknown name, so the null test
            // covers the case where no ReportDetailColumn table exists.
            if (DbConn.dbDataSet.Tables["ReportDetailColumn"] != null && DbConn.dbDataSet.Tables["ReportDetailColumn"].Rows.Count > 0)
            {
                // Counts rows from 1, so only the lowest FieldId takes the '0' branch.
                int index = 1;
                string sqlUpdate = string.Empty;

                foreach (DataRow row in DbConn.dbDataSet.Tables["ReportDetailColumn"].Rows)
                {
                    if (index == 1)
                    {
                        // The update targets the same detail table that was read.
                        sqlUpdate = "UPDATE " + reportDetailTableName + " SET ColumnMFlag='0' WHERE REPORTID=" + reportId.ToString() + " AND ID = " + Convert.ToInt32(row["ID"]).ToString();
                    }
                    else
                    {
                        // Every row after the first is marked '1', so a column listed several
                        // times keeps one row flagged '0'.
                        sqlUpdate = "UPDATE " + reportDetailTableName + " SET ColumnMFlag='1' WHERE REPORTID=" + reportId.ToString() + " AND ID = " + Convert.ToInt32(row["ID"]).ToString();
                    }

                    // Each row is updated by its own statement. The loop returns at the first
                    // failure, so rows already updated keep their new flags unless the caller's
                    // transaction rolls them back.
                    bool bResult = DbConn.ExecuteNonQuery(sqlUpdate, bWithTrans);

                    if (!bResult)
                    {
                        this.ErrMsg = DbConn.ErrMsg;
                        return bResult;
                    }
                    index++;
                }
            }
            return true;
        }
    }
}
