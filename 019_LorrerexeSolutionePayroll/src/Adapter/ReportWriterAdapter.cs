/*
 * Reads and writes the database rows behind a report writer: the catalogue of selectable report
 * fields in REPORTCODE_M, the report header in REPORTMAIN, and its field rows in REPORTDETAIL or
 * REPORTDTL. Each method works through the caller's DbConnect passed by ref. Query results land in
 * DbConn.dbDataSet under the table name the caller gives. Each method returns true or false rather
 * than throwing, and most copy DbConn.ErrMsg into this adapter's ErrMsg on failure. The bWithTrans
 * flag is handed on to DbConnect, so several calls can share one transaction that the caller opens
 * and later commits or rolls back.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Adapter 
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// Holds the text of the last failure. Methods write it only when something fails and never
        /// clear it on success, so read it only right after a false return.
        /// </summary>
        private string sErrMsg;
        private Lorrerex.PayrollCore.Connection.myDBConnect _DB;

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        public Lorrerex.PayrollCore.Connection.myDBConnect DB
        {
            get { return _DB; }
            set { _DB = value; }
        }

        /// <summary>
        /// Builds the ORDER BY text from a caller-supplied field and direction. Sort input is only
        /// ever placed into the SQL after this method brackets it. The field is split on dots. Each
        /// part is trimmed, one pair of outer brackets is removed, and any ']' inside is doubled
        /// before the part is wrapped in brackets again. For example, "dbo.[Code]" with "desc "
        /// gives "[dbo].[Code] DESC", and "a]b" gives "[a]]b] ASC".
        /// </summary>
        private static string OrderByClause(string sSortField, string sSortDirect)
        {
            string[] parts = (sSortField ?? "").Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string sPart = parts[i].Trim();
                // The length check keeps a lone "[" from being stripped to nothing. It becomes
                // "[[]" instead.
                if (sPart.Length > 1 && sPart.StartsWith("[") && sPart.EndsWith("]"))
                    sPart = sPart.Substring(1, sPart.Length - 2);
                parts[i] = "[" + sPart.Replace("]", "]]") + "]";
            }
            // Any direction other than DESC, ignoring case and surrounding spaces, falls back to
            // ASC. This includes null.
            string sDirect = string.Equals((sSortDirect ?? "").Trim(), "DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
            return string.Join(".", parts) + " " + sDirect;
        }

        #region report writer

        /// <summary>
        /// Loads the EMP field catalogue for the item's country, keeping only rows whose ISUSING is
        /// '1'. LENGTH is the matching EMPLOYEE column's maximum character length, or 10 when the
        /// column has no such length or no column matches M.CODE.
        /// </summary>
        public bool OpenTableEmployeeByUsingSorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportWriterProfileItem itemReportWriter)
        {
            Dictionary<string, object> colParam = new Dictionary<string, object>();
            string sSql = "SELECT ID, CODE, DESCRIPTION, HEADER, DATATYPE, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'EMPLOYEE' AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M " +
                          "WHERE CODETYPE = 'EMP' AND COUNTRY = @Country AND ISUSING = '1' " +
                          "ORDER BY " + OrderByClause(itemReportWriter.SortField, itemReportWriter.SortDirect);
            colParam.Add("@Country", itemReportWriter.sCountryCode);

            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, colParam);
            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Same as the method above, except that rows are not filtered by ISUSING. Instead ISUSING
        /// is returned as a label: '0' becomes 'No Using', and every other value, NULL included,
        /// becomes 'Using'.
        /// </summary>
        public bool OpenTableEmployeeBySorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportWriterProfileItem itemReportWriter)
        {
            Dictionary<string, object> colParam = new Dictionary<string, object>();
            string sSql = "select ID, CODE, DESCRIPTION, HEADER, CASE WHEN ISUSING='0' THEN 'No Using' ELSE 'Using' END ISUSING, DATATYPE, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'EMPLOYEE' AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M WHERE CODETYPE='EMP' AND COUNTRY=@Country ORDER BY " + OrderByClause(itemReportWriter.SortField, itemReportWriter.SortDirect);
            colParam.Add("@Country", itemReportWriter.sCountryCode);
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, colParam);
            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Loads the TRX field catalogue for the item's country, with ISUSING left as stored.
        /// Lengths come from P_HTRX columns, with 10 as the fallback.
        /// </summary>
        public bool OpenTableTrnColumnBySorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportWriterProfileItem itemReportWriter)
        {
            Dictionary<string, object> colParam = new Dictionary<string, object>();
            string sSql = "SELECT ID,CODE,DESCRIPTION,HEADER,ISUSING, DATATYPE, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'P_HTRX' AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M " +
                          "WHERE CODETYPE='TRX' AND COUNTRY=@Country order by " + OrderByClause(itemReportWriter.SortField, itemReportWriter.SortDirect);
            colParam.Add("@Country", itemReportWriter.sCountryCode);
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, colParam);
            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Chooses the column-metadata table from the item's FieldType, then loads that type's
        /// in-use catalogue rows for the country. A FieldType not listed leaves sTblName empty. For
        /// the TRX type, the rows from BACKPAY_GetAll are also appended as extra columns.
        /// </summary>
        public bool OpenOtherColumnBySorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportWriterProfileItem itemReportWriter)
        {
            string sTblName = string.Empty;
            if (itemReportWriter.FieldType == "EMP")
                sTblName = "EMPLOYEE";
            else if (itemReportWriter.FieldType == "EBNK")
                sTblName = "EMP_BNK";
            else if (itemReportWriter.FieldType == "PROS")
                sTblName = "EMP_PROS";
            else if (itemReportWriter.FieldType == "TRX")
                sTblName = "P_HTRX";
            else if (itemReportWriter.FieldType == "MISC")
                sTblName = "EMPMISC";
            else if (itemReportWriter.FieldType == "EPMT")
                sTblName = "EMPLOYMT";
            else if (itemReportWriter.FieldType == "EMSV")
                sTblName = "EMPSERV";
            else if (itemReportWriter.FieldType == "CTR")
                sTblName = "COSTCTR";
            else if (itemReportWriter.FieldType == "ALW")
                sTblName = "EMP_ALW";
            else if (itemReportWriter.FieldType == "FAMY")
                sTblName = "FAMILY";
            else if (itemReportWriter.FieldType == "ASSET")
                sTblName = "ASSETS";
            else if (itemReportWriter.FieldType == "ACCID")
                sTblName = "ACCIDENT";
            else if (itemReportWriter.FieldType == "BENEF")
                sTblName = "BENEFIT";
            else if (itemReportWriter.FieldType == "INSUR")
                sTblName = "INSURAN";
            else if (itemReportWriter.FieldType == "LOANS")
                sTblName = "LOANS";
            else if (itemReportWriter.FieldType == "MED")
                sTblName = "MEDICAL";
            else if (itemReportWriter.FieldType == "MINFO")
                sTblName = "MEDINFO";
            else if (itemReportWriter.FieldType == "MBR")
                sTblName = "MEMBER";
            else if (itemReportWriter.FieldType == "SKILLS")
                sTblName = "SKILLS";
            else if (itemReportWriter.FieldType == "NSMAN")
                sTblName = "NSMAN";
            else if (itemReportWriter.FieldType == "ACTIV")
                sTblName = "ACTIVITY";
            else if (itemReportWriter.FieldType == "JEVAL")
                sTblName = "JOB_EVAL";
            else if (itemReportWriter.FieldType == "PROJ")
                sTblName = "PROJECT";
            else if (itemReportWriter.FieldType == "SHARE")
                sTblName = "SHARE";
            else if (itemReportWriter.FieldType == "APPR")
                sTblName = "APPR";
            else if (itemReportWriter.FieldType == "VACCI")
                sTblName = "VACCINATION";
            else if (itemReportWriter.FieldType == "HRATT")
                sTblName = "HR_ATTACHMENT";
            else if (itemReportWriter.FieldType == "LVTX")
                sTblName = "LEAV_TRX";
            else if (itemReportWriter.FieldType == "TRAIN")
                sTblName = "TRAINING";
            else if (itemReportWriter.FieldType == "STATU")
                sTblName = "EMP_PAYITEM_MY";
            else if (itemReportWriter.FieldType == "TER")
                sTblName = "TERMINATION";
            else if (itemReportWriter.FieldType == "JOBHIS")
                sTblName = "JOB_HIS";
            else if (itemReportWriter.FieldType == "EMPLV")
                sTblName = "EMPLEAVE";
            else if (itemReportWriter.FieldType == "E_LVTX")
                sTblName = "EMP_LVTX";
            else if (itemReportWriter.FieldType == "CFGAP")
                sTblName = "CFG_APPROVAL_VIEW";

            // These two values go straight into quoted SQL literals. Doubling single quotes keeps
            // a quote inside the value from ending the literal early.
            string sFieldType = (itemReportWriter.FieldType ?? "").Replace("'", "''");
            string sCountry = (itemReportWriter.sCountryCode ?? "").Replace("'", "''");

            // This length rule differs from the other loaders. A length of four or more digits
            // (for example 4000) becomes 10. A negative length (for example -1) has LEN 2, so it
            // falls through to the second branch and becomes 250. A missing column still gives 10.
            string sSql = "SELECT ID, CODE, DESCRIPTION, HEADER, ISUSING, DATATYPE, COALESCE((SELECT CASE WHEN LEN(CHARACTER_MAXIMUM_LENGTH)>3 then 10 WHEN CHARACTER_MAXIMUM_LENGTH < 0 then 250 else CHARACTER_MAXIMUM_LENGTH end CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = '" + sTblName + "' AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M " +
                          "WHERE CODETYPE = '" + sFieldType + "' AND COUNTRY='" + sCountry + "' AND M.ISUSING='1' " +
                          "ORDER BY " + OrderByClause(itemReportWriter.SortField, itemReportWriter.SortDirect);

            // This overload takes no bWithTrans or parameter dictionary, because everything is
            // already embedded in the SQL text.
            bool bResult = DbConn.OpenTable(sSql, sTableName);
            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;

            // Runs even when the catalogue query above failed. In that case bResult is still
            // returned false at the end unless BACKPAY_GetAll fails first.
            if (sTblName == "P_HTRX")
            {
                // Fills the dataset table "TEMP". If it fails, the method returns false without
                // setting this adapter's ErrMsg.
                if (!this.BACKPAY_GetAll(ref DbConn, "TEMP"))
                    return false;

                // Each TEMP row adds one numeric column, whose code, description and header are
                // all the row's GROUP value. Its length is 20. These rows are added after the
                // sorted query rows, so they sit at the end out of sort order, and their ID stays
                // unset.
                for (int i = 0; i < DbConn.dbDataSet.Tables["TEMP"].Rows.Count; i++)
                {
                    DataRow newDr = DbConn.dbDataSet.Tables[sTableName].NewRow();
                    newDr["CODE"] = DbConn.dbDataSet.Tables["TEMP"].Rows[i]["GROUP"].ToString();
                    newDr["DESCRIPTION"] = DbConn.dbDataSet.Tables["TEMP"].Rows[i]["GROUP"].ToString();
                    newDr["HEADER"] = DbConn.dbDataSet.Tables["TEMP"].Rows[i]["GROUP"].ToString();
                    newDr["ISUSING"] = "1";
                    newDr["DATATYPE"] = "DOUBLE";
                    newDr["LENGTH"] = "20";
                    DbConn.dbDataSet.Tables[sTableName].Rows.Add(newDr);
                }
            }

            return bResult;
        }

        /// <summary>
        /// Loads the MISC field catalogue for the country, with lengths from EMPMISC columns and 10
        /// as the fallback.
        /// </summary>
        public bool OpenTableMsicFieldBySorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportWriterProfileItem itemReportWriter)
        {
            Dictionary<string, object> colParam = new Dictionary<string, object>();
            string sSql = "SELECT ID, CODE, DESCRIPTION, HEADER, ISUSING, DATATYPE, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'EMPMISC' AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M " +
                          "WHERE CODETYPE='MISC' AND COUNTRY=@Country ORDER BY " + OrderByClause(itemReportWriter.SortField, itemReportWriter.SortDirect);
            colParam.Add("@Country", itemReportWriter.sCountryCode);
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, colParam);
            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Loads the EPMT field catalogue for the country, with lengths from EMPLOYMT columns and
        /// 10 as the fallback.
        /// </summary>
        public bool OpenTableEmploymtFieldBySorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportWriterProfileItem itemReportWriter)
        {
            Dictionary<string, object> colParam = new Dictionary<string, object>();
            string sSql = "SELECT ID, CODE, DESCRIPTION, HEADER, ISUSING, DATATYPE, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'EMPLOYMT' AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M " +
                          "WHERE CODETYPE='EPMT' AND COUNTRY=@Country ORDER BY " + OrderByClause(itemReportWriter.SortField, itemReportWriter.SortDirect);
            colParam.Add("@Country", itemReportWriter.sCountryCode);
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, colParam);
           
            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Loads the ALW field catalogue for the country, with lengths from EMP_ALW columns and 10
        /// as the fallback.
        /// </summary>
        public bool OpenTableEmpAlwFieldBySorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportWriterProfileItem itemReportWriter)
        {
            Dictionary<string, object> colParam = new Dictionary<string, object>();
            string sSql = "SELECT ID, CODE, DESCRIPTION, HEADER, ISUSING, DATATYPE, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'EMP_ALW' AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M " +
                          "WHERE CODETYPE='ALW' AND COUNTRY=@Country ORDER BY " + OrderByClause(itemReportWriter.SortField, itemReportWriter.SortDirect);
            colParam.Add("@Country", itemReportWriter.sCountryCode);
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, colParam);

            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Loads the EMSV field catalogue for the country, with lengths from EMPSERV columns and 10
        /// as the fallback.
        /// </summary>
        public bool OpenTableEmpServerFieldBySorting(ref DbConnect DbConn, bool bWithTrans, string sTableName, ReportWriterProfileItem itemReportWriter)
        {
            Dictionary<string, object> colParam = new Dictionary<string, object>();
            string sSql = "SELECT ID, CODE, DESCRIPTION, HEADER, ISUSING, DATATYPE, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'EMPSERV' AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M " +
                          "WHERE CODETYPE='EMSV' AND COUNTRY=@Country ORDER BY " + OrderByClause(itemReportWriter.SortField, itemReportWriter.SortDirect);
            colParam.Add("@Country", itemReportWriter.sCountryCode);
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName, colParam);

            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Inserts one REPORTMAIN row from the item. REPORTID is supplied by the caller, not
        /// generated here.
        /// </summary>
        public bool InsertReportMainTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            Dictionary<string, object> colParam = new Dictionary<string, object>();
            string sSql = "INSERT INTO REPORTMAIN(REPORTID, USERID, REPORTNAME, REPORTDESCR, REPORTTYPE, ISSHARED, SELECTION, FPERIODFROM, FPERIODTO, FCYCLE) " +
                          "VALUES (@ReportId,@UserId,@ReportName,@ReportDescr,@ReportType, @IsShared, @Selection,  @FPeriodFrom, @FPeriodTo, @FCycle)";

            colParam.Add("@ReportId", itemReportWriter.ReportId);
            colParam.Add("@UserId", itemReportWriter.UserId);
            colParam.Add("@ReportName", itemReportWriter.ReportName);
            colParam.Add("@ReportDescr", itemReportWriter.ReportDescr);
            colParam.Add("@ReportType", itemReportWriter.ReportType);
            colParam.Add("@IsShared", itemReportWriter.IsShared);
            // A null Selection is stored as an empty string rather than passed on as null.
            colParam.Add("@Selection", (null == itemReportWriter.Selection) ? "" : itemReportWriter.Selection);
            colParam.Add("@FPeriodFrom", itemReportWriter.FPeriodFrom);
            colParam.Add("@FPeriodTo", itemReportWriter.FPeriodTo);
            colParam.Add("@FCycle", itemReportWriter.FCycle);

            bool bResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, colParam);
            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Creates CFG_APPROVAL_MAIN_VIEW if it does not exist, or alters it if it does. CREATE
        /// VIEW fails on an existing view and ALTER VIEW fails on a missing one, so the statement
        /// is chosen at run time and run through EXEC. Quotes inside the view body are doubled
        /// because the body is itself a string literal.
        /// </summary>
        public bool CreateCFG_APPROVAL_MAIN_VIEW(ref DbConnect DbConn, bool bWithTrans, string sTableName)
        {
            // COLUMNNAME has the form prefix_CATEGORY_APPROVERn, or prefix_APPROVERn when CATEGORY
            // is NULL. It uses _STANDIN_APPROVER plus STANDIN_LEVEL whenever STANDIN_LEVEL is set.
            // For example, MODULE 'leave', CATEGORY 'annual' and LEVEL 2 give
            // 'LV_ANNUAL_APPROVER2'. Training uses 'TR_' plus FLOW. For example, training with
            // FLOW 'course' and LEVEL 1 gives 'TR_COURSE_APPROVER1'. An unmapped module uses its
            // first three letters in upper case, so 'payroll' gives 'PAY'.
            string sSql =
                "DECLARE @sql as NVARCHAR(MAX), @view as NVARCHAR(MAX); " +
                "IF EXISTS(select * FROM sys.views where name = 'CFG_APPROVAL_MAIN_VIEW') " +
                "BEGIN SET @view = 'ALTER VIEW [CFG_APPROVAL_MAIN_VIEW]' " +
                "END ELSE BEGIN SET @view = 'CREATE VIEW [CFG_APPROVAL_MAIN_VIEW]' " +
                "END SET @sql = @view + ' AS SELECT EMP_NO,SUP_NO, " +
                "(CASE WHEN LOWER(MODULE) = ''training'' and STANDIN_LEVEL IS NOT NULL  THEN(''TR_'' + (LTRIM(RTRIM(UPPER(FLOW))) + ''_STANDIN_APPROVER'' + CONVERT(varchar(2), STANDIN_LEVEL))) " +
                "WHEN LOWER(MODULE) = ''training'' and STANDIN_LEVEL IS NULL THEN(''TR_'' + (LTRIM(RTRIM(UPPER(FLOW))) + ''_APPROVER'' + CONVERT(varchar(2),[LEVEL]))) " +
                "WHEN LOWER(MODULE) <> ''training'' and CATEGORY IS NOT NULL and STANDIN_LEVEL IS NOT NULL  THEN( " +
                "(CASE WHEN LOWER(MODULE) = ''appraisal'' THEN ''APR'' WHEN LOWER(MODULE) = ''claim'' THEN ''CL'' WHEN LOWER(MODULE) = ''hris'' THEN ''HR'' WHEN LOWER(MODULE) = ''leave'' THEN ''LV'' WHEN LOWER(MODULE) = ''timesheet'' AND LOWER(FLOW) = ''timesheet'' THEN ''TS'' WHEN LOWER(MODULE) = ''timesheet'' AND LOWER(FLOW) = ''otreq'' THEN ''OT_REQ'' ELSE(LTRIM(RTRIM(UPPER(SUBSTRING(MODULE, 1, 3))))) END) " +
                "+ ''_'' + (LTRIM(RTRIM(UPPER(CATEGORY))) + ''_STANDIN_APPROVER'' + CONVERT(varchar(2), STANDIN_LEVEL))) " +
                "WHEN LOWER(MODULE) <> ''training'' and CATEGORY IS NOT NULL and STANDIN_LEVEL IS NULL  THEN( " +
                "(CASE WHEN LOWER(MODULE) = ''appraisal'' THEN ''APR'' WHEN LOWER(MODULE) = ''claim'' THEN ''CL'' WHEN LOWER(MODULE) = ''hris'' THEN ''HR'' WHEN LOWER(MODULE) = ''leave'' THEN ''LV'' WHEN LOWER(MODULE) = ''timesheet'' AND LOWER(FLOW) = ''timesheet'' THEN ''TS'' WHEN LOWER(MODULE) = ''timesheet'' AND LOWER(FLOW) = ''otreq'' THEN ''OT_REQ'' ELSE(LTRIM(RTRIM(UPPER(SUBSTRING(MODULE, 1, 3))))) END) " +
                "+ ''_'' + (LTRIM(RTRIM(UPPER(CATEGORY))) + ''_APPROVER'' + CONVERT(varchar(2),[LEVEL]))) " +
                "WHEN LOWER(MODULE) <> ''training'' and CATEGORY IS NULL and STANDIN_LEVEL IS NOT NULL  THEN( " +
                "(CASE WHEN LOWER(MODULE) = ''appraisal'' THEN ''APR'' WHEN LOWER(MODULE) = ''claim'' THEN ''CL'' WHEN LOWER(MODULE) = ''hris'' THEN ''HR'' WHEN LOWER(MODULE) = ''leave'' THEN ''LV'' WHEN LOWER(MODULE) = ''timesheet'' AND LOWER(FLOW) = ''timesheet'' THEN ''TS'' WHEN LOWER(MODULE) = ''timesheet'' AND LOWER(FLOW) = ''otreq'' THEN ''OT_REQ'' ELSE(LTRIM(RTRIM(UPPER(SUBSTRING(MODULE, 1, 3))))) END) " +
                "+ (''_STANDIN_APPROVER'' + CONVERT(varchar(2), STANDIN_LEVEL))) " +
                "WHEN LOWER(MODULE) <> ''training'' and CATEGORY IS NULL and STANDIN_LEVEL IS NULL  THEN( " +
                "(CASE WHEN LOWER(MODULE) = ''appraisal'' THEN ''APR'' WHEN LOWER(MODULE) = ''claim'' THEN ''CL'' WHEN LOWER(MODULE) = ''hris'' THEN ''HR'' WHEN LOWER(MODULE) = ''leave'' THEN ''LV'' WHEN LOWER(MODULE) = ''timesheet'' AND LOWER(FLOW) = ''timesheet'' THEN ''TS'' WHEN LOWER(MODULE) = ''timesheet'' AND LOWER(FLOW) = ''otreq'' THEN ''OT_REQ'' ELSE(LTRIM(RTRIM(UPPER(SUBSTRING(MODULE, 1, 3))))) END) " +
                "+ (''_APPROVER'' + CONVERT(varchar(2),[LEVEL]))) " +
                "ELSE '''' end ) as [COLUMNNAME] FROM CFG_APPROVAL  ' exec(@sql)";

            // Sent through OpenTable although the batch only defines the view and returns no rows.
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, sTableName);
            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }


        /// <summary>
        /// Runs the CFG_APPROVAL_PROC stored procedure with no parameters. It passes the
        /// connection's current dbTrans directly, so bWithTrans is not consulted.
        /// </summary>
        public bool ExecuteCFG_APPROVAL_VIEW(ref DbConnect DbConn, bool bWithTrans)
        {
            bool bResult = false;
            Dictionary<string, object> colParam = new Dictionary<string, object>();

            bResult = DbConn.ExecuteStoredProcedure("CFG_APPROVAL_PROC", DbConn.dbTrans, colParam);
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;

        }



        /// <summary>
        /// Runs SP_REFRESH_REPORTCODE_CFG_APPROVAL for the session's country and the login year,
        /// inside the connection's current dbTrans.
        /// </summary>
        public bool ExecuteSP_REFRESH_REPORTCODE_CFG_APPROVAL(ref DbConnect DbConn, bool bWithTrans)
        {
            bool bResult = false;
            Dictionary<string, object> colParam = new Dictionary<string, object>();
            string country = "";
            // Only SINGAPORE and MALAYSIA are mapped, to SG and MY. Any other session country
            // sends an empty @COUNTRY.
            if (Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "SINGAPORE")
            {
                country = "SG";
            }
            else if (Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "MALAYSIA")
            {
                country = "MY";
            }
            colParam.Add("@COUNTRY", country);
            colParam.Add("@YEAR", Lorrerex.WebUtil.LoginSession.Year);

            bResult = DbConn.ExecuteStoredProcedure("SP_REFRESH_REPORTCODE_CFG_APPROVAL", DbConn.dbTrans, colParam);
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;

        }


        /// <summary>
        /// Returns true only when no REPORTMAIN row of any user already has this report name. Both
        /// a failed query and a duplicate return false. The duplicate message goes into
        /// DbConn.ErrMsg, not this adapter's ErrMsg, so callers must read the connection's message.
        /// </summary>
        public bool CheckReportMainTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            Dictionary<string, object> colParam = new Dictionary<string, object>();
            string sSql = "SELECT * FROM REPORTMAIN WHERE REPORTNAME=@ReportName ";
            colParam.Add("@ReportName", itemReportWriter.ReportName);
            // The matches are left in the dataset table "ReportName", overwriting whatever that
            // table held for this connection.
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, "ReportName", colParam);

            if (bResult == false)
                return false;
            else
            {
                if (DbConn.dbDataSet.Tables["ReportName"].Rows.Count > 0)
                {
                    DbConn.ErrMsg = "Report [" + itemReportWriter.ReportName + "] already exists!";
                    return false;
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// Removes a report completely: its REPORTMAIN row and its rows in both REPORTDETAIL and
        /// REPORTDTL. All three deletes run in that order whatever the earlier results. The method
        /// fails if any of them fails, and ErrMsg is copied from DbConn once, after the last
        /// delete.
        /// </summary>
        public bool DeleteReportMainTableByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sSql = "DELETE FROM REPORTMAIN WHERE REPORTID=" + itemReportWriter.ReportId.ToString();

            bool bResult1 = DbConn.ExecuteNonQuery(sSql, bWithTrans);

            string sSql1 = "DELETE FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString();
            bool bResult2 = DbConn.ExecuteNonQuery(sSql1, bWithTrans);

            string sSql2 = "DELETE FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId.ToString();
            bool bResult3 = DbConn.ExecuteNonQuery(sSql2, bWithTrans);

            if (bResult1 == false || bResult2 == false || bResult3 == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates only the descriptive, sharing and period fields of REPORTMAIN. REPORTNAME,
        /// REPORTTYPE, USERID and SELECTION stay unchanged.
        /// </summary>
        public bool UpdateReportMainTableByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            Dictionary<string, object> colParam = new Dictionary<string, object>();
            string sSql = "UPDATE REPORTMAIN SET REPORTDESCR=@ReportDescr,ISSHARED=@IsShared, FPERIODFROM=@FPeriodFrom, FPERIODTO=@FPeriodTo, FCYCLE=@FCycle  " +
                          "WHERE REPORTID=" + itemReportWriter.ReportId.ToString();
            colParam.Add("@ReportDescr", itemReportWriter.ReportDescr);
            // IsShared is sent as its string form here, whereas InsertReportMainTable passes the
            // value itself.
            colParam.Add("@IsShared", itemReportWriter.IsShared.ToString());
            colParam.Add("@FPeriodFrom", itemReportWriter.FPeriodFrom);
            colParam.Add("@FPeriodTo", itemReportWriter.FPeriodTo);
            colParam.Add("@FCycle", itemReportWriter.FCycle);
            bool bResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, colParam);
            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Looks up a catalogue code by its CODETYPE (passed as sDataType) and header, across every
        /// country. It returns the first row's trimmed CODE. An empty string covers both a failed
        /// query and no match, and ErrMsg is not set.
        /// </summary>
        public string GetColumnNameByHeader(ref DbConnect DbConn, bool bWithTrans, string sDataType, string sHeader)
        {
            Dictionary<string, object> colParam = new Dictionary<string, object>();
            string sSql = "select * from REPORTCODE_M where CodeType=@CodeType and Header=@Header";
            colParam.Add("@CodeType", sDataType);
            colParam.Add("@Header", sHeader);
            // The lookup result is kept in the dataset table "CodeTemp", replacing that table's
            // earlier contents.
            bool bResult = DbConn.OpenTable(sSql, bWithTrans, "CodeTemp", colParam);
            if (bResult == false)
                return "";
            else
            {
                if (DbConn.dbDataSet.Tables["CodeTemp"].Rows.Count > 0)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["CodeTemp"].Rows[0];
                    return dr["Code"].ToString().Trim();
                }else
                    return "";
                
            }
        }
      
        /// <summary>
        /// Inserts one field row for a report. sFlag "TEMP" or "REPORTDETAIL" targets REPORTDETAIL,
        /// and any other value, null included, targets REPORTDTL. Both tables receive the same
        /// column list.
        /// </summary>
        public bool InsertReportDetailTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter, string sFlag)
        {
            Dictionary<string, object> colParam;
            string sSql = "";
            if (sFlag == "TEMP" || sFlag == "REPORTDETAIL")
            {
                sSql = @"insert into REPORTDETAIL ";
            }
            else
            {
                sSql = @"insert into REPORTDTL ";
               
            }

            sSql += "(REPORTID,USERID,FIELDID,TABLENAME,LEFTFLAG,COLUMNNAME,COLUMNDESCR,HEADER,OPERATEFLAG,FIELDTYPE,FIELDVALUE,RIGHTFLAG,CODEFLAG,RELTYPE,WIDTH,CYCLE,PERIODFROM,PERIODTO,COLUMNMFLAG,DELFLAG,ALLOWAMT_TYPE,DisplayHeader) " +
                    "VALUES (@ReportId,@UserId,@FieldId,@TableName,@LeftFlag,@ColumnName,@ColumnDescr,@Header,@OperateFlag,@FieldType,@FieldValue,@RightFlag,@CodeFlag,@RelType,@Width,@Cycle,@PeriodFrom,@PeriodTo,@ColumnMFlag,@DelFlag,@AllowAmtType,@DisplayHeader)";

            // Parameter keys are prefixed with the connection's ParamSyntax rather than a literal
            // '@'.
            colParam = new Dictionary<string, object>
            {
                {DbConn.ParamSyntax + "ReportId", itemReportWriter.ReportId},
                {DbConn.ParamSyntax + "UserId", itemReportWriter.UserId},
                {DbConn.ParamSyntax + "FieldId", itemReportWriter.FieldId},
                {DbConn.ParamSyntax + "TableName", itemReportWriter.TableName},
                {DbConn.ParamSyntax + "LeftFlag", itemReportWriter.LeftFlag},
                {DbConn.ParamSyntax + "ColumnName", itemReportWriter.ColumnName},
                {DbConn.ParamSyntax + "ColumnDescr", itemReportWriter.ColumnDescr},
                {DbConn.ParamSyntax + "Header", itemReportWriter.Header},
                {DbConn.ParamSyntax + "OperateFlag", itemReportWriter.OperateFlag},
                {DbConn.ParamSyntax + "FieldType", itemReportWriter.FieldType},
                {DbConn.ParamSyntax + "FieldValue", itemReportWriter.FieldValue},
                {DbConn.ParamSyntax + "RightFlag", itemReportWriter.RightFlag},
                {DbConn.ParamSyntax + "CodeFlag", itemReportWriter.CodeFlag},
                {DbConn.ParamSyntax + "RelType", itemReportWriter.RelType},
                {DbConn.ParamSyntax + "Width", itemReportWriter.Width},
                {DbConn.ParamSyntax + "Cycle", itemReportWriter.Cycle},
                {DbConn.ParamSyntax + "PeriodFrom", itemReportWriter.PeriodFrom},
                {DbConn.ParamSyntax + "PeriodTo", itemReportWriter.PeriodTo},
                {DbConn.ParamSyntax + "ColumnMFlag", itemReportWriter.ColumnMFlag},
                {DbConn.ParamSyntax + "DelFlag", itemReportWriter.DelFlag},
                {DbConn.ParamSyntax + "AllowAmtType", itemReportWriter.AllowAmtType},
                {DbConn.ParamSyntax + "DisplayHeader", itemReportWriter.DisplayHeader},
            };


            bool bResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, colParam);
            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Applies the same filter and display changes to the field identified by ReportId and
        /// FieldId in both REPORTDETAIL and REPORTDTL. One parameter dictionary serves both
        /// updates. Both updates always run, and the result is false if either fails.
        /// </summary>
        public bool UpdateFReportDetailTable(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            Dictionary<string, object> colParam = new Dictionary<string, object>();
            colParam.Add("@OperateFlag", itemReportWriter.OperateFlag);
            colParam.Add("@FieldType", itemReportWriter.FieldType);
            colParam.Add("@FieldValue", itemReportWriter.FieldValue);
            colParam.Add("@CodeFlag", itemReportWriter.CodeFlag);
            colParam.Add("@RelType", itemReportWriter.RelType);
            colParam.Add("@DisplayHeader", itemReportWriter.DisplayHeader);
            colParam.Add("@ReportId", itemReportWriter.ReportId.ToString());
            colParam.Add("@FieldId", itemReportWriter.FieldId.ToString());

            string sSql = "update REPORTDETAIL set OperateFlag=@OperateFlag,FieldType = @FieldType,FieldValue = @FieldValue,CodeFlag=@CodeFlag,RelType=@RelType,DisplayHeader=@DisplayHeader " +
                          "where ReportId=@ReportId and FieldId=@FieldId";
            bool bResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, colParam);

            string sSql1 = "update REPORTDTL set OperateFlag=@OperateFlag,FieldType = @FieldType,FieldValue = @FieldValue,CodeFlag=@CodeFlag,RelType=@RelType,DisplayHeader=@DisplayHeader " +
                          "where ReportId=@ReportId and FieldId=@FieldId";
            bool bResult1 = DbConn.ExecuteNonQuery(sSql1, bWithTrans, colParam);

            if (bResult == false || bResult1 == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes a single field from REPORTDETAIL, but only when its DelFlag is 1. A row with any
        /// other DelFlag is left alone, and that still counts as success. REPORTDTL is not touched.
        /// </summary>
        public bool DeleteReportField(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sSql = "DELETE FROM REPORTDETAIL WHERE REPORTID = " + itemReportWriter.ReportId.ToString() + " AND FIELDID = " + itemReportWriter.FieldId.ToString() + " AND DelFlag = 1";
            bool bResult = DbConn.ExecuteNonQuery(sSql, bWithTrans);
            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// sType "IN" clears every field row of the report from REPORTDETAIL. Any other value, null
        /// included, clears REPORTDTL instead.
        /// </summary>
        public bool DeleteReportDetailByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter,string sType)
        {
            string sSql = "";
            if (sType == "IN")
            {
                sSql = "delete from REPORTDETAIL where REPORTID=" + itemReportWriter.ReportId.ToString();
            }
            else
            {
                sSql = "delete from REPORTDTL where REPORTID=" + itemReportWriter.ReportId.ToString();
            }
            bool bResult = DbConn.ExecuteNonQuery(sSql, bWithTrans);

            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Deletes only this user's field rows for the report, from whichever detail table
        /// GetReportDetailTable names for the item.
        /// </summary>
        public bool DeleteReportDetailByReportIdAndUserId(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sSql = "";

            bool bStatus = true;
            // GetReportDetailTable signals a failed lookup through bStatus, and signals that no
            // table was found through an empty name. The two cases are handled separately below.
            string sTableName = GetReportDetailTable(ref DbConn, bWithTrans, itemReportWriter, ref bStatus);
            if (bStatus == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            if (string.IsNullOrEmpty(sTableName))
            {
                ErrMsg = "There is no report detail's table found.";
                // The message is set on both this adapter and the connection, so a caller reading
                // either one sees it.
                DbConn.ErrMsg = "There is no report detail's table found.";
                return false;
            }

            if (sTableName == "REPORTDETAIL")
            {
                sSql = @"DELETE FROM REPORTDETAIL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() +
                            " AND USERID = @UserId";
            }
            else if (sTableName == "REPORTDTL")
            {
                sSql = @"DELETE FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId.ToString() +
                            " AND USERID = @UserId";
            }

            Dictionary<string, object> colParam = new Dictionary<string, object>();
            colParam.Add("@UserId", itemReportWriter.UserId);
            bool bResult = DbConn.ExecuteNonQuery(sSql, bWithTrans, colParam);

            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }
        #endregion
    }
}
