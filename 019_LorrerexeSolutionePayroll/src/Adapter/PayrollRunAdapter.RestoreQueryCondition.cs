/*
 * Part of the PayrollRunAdapter page class, it handles database housekeeping and report filtering.
 * It asks SQL Server whether a database backup or restore is running, finds a database's data file
 * path, rolls back open transactions and reads a company's profile code. It also turns a saved
 * report writer definition into an extra WHERE fragment. Both GetQueryCondition methods follow one
 * path: a reserved negative report id gives a fixed filter for the session's payroll month,
 * otherwise the report's ReportDtl rows are loaded into a ReportDtlTemp table, each row is checked
 * by IsReportWriterCondition, and the rows are joined into one bracketed clause that starts with
 * and. The first works on a connection handed in by the caller, the second on this class's DB, and
 * only the second turns an empty date value into an IS NULL test.
 */
using Aspose.Cells;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.WebUtil;
using static Lorrerex.eSolution.ePayroll.Adapter.PayrollRunAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : BasePage
    {

        /// <summary>
        /// Answers one of four questions about SQL Server's currently executing requests, chosen by
        /// sStatusType. For the CHECK kinds true means the operation is not running, so another may
        /// be started; for the STATUS kinds true means it is still running. The result depends only
        /// on whether the query returns any row; the columns it selects are not read here.
        /// </summary>
        public bool RunFileBasedStatusCheck(string sStatusType, ref double dStatusData)
        {
            bool result = true;
            string sSelectCommand = string.Empty;
            DataTable dtTable = new DataTable();

            try
            {
                // The type is matched after ToUpper and Trim, so " check backup " selects this
                // branch. Null, empty or any other text takes no branch, and the method returns
                // true without querying.
                if (!String.IsNullOrEmpty(sStatusType) && sStatusType.ToUpper().Trim() == "CHECK BACKUP")
                {
                    // Lists running BACKUP DATABASE requests with their SQL text. RUNNING_TIME
                    // splits the elapsed seconds into hours, minutes and seconds: 3725 seconds
                    // gives 3725/3600 = 1 hour, (3725 % 3600)/60 = 2 min and 3725 % 60 = 5 sec.
                    // EST_TIME_TO_GO does the same with milliseconds, so 5,430,000 gives 1 hour,
                    // 30 min and 30 sec.
                    sSelectCommand = "SELECT COMMAND, S.[TEXT], START_TIME, PERCENT_COMPLETE, CAST(((DATEDIFF(S,START_TIME,GETDATE()))/3600) AS VARCHAR) + ' HOUR(S), ' + CAST((DATEDIFF(S,START_TIME,GETDATE())%3600)/60 AS VARCHAR) + 'MIN, ' + CAST((DATEDIFF(S,START_TIME,GETDATE())%60) AS VARCHAR) + ' SEC' AS RUNNING_TIME, CAST((ESTIMATED_COMPLETION_TIME/3600000) AS VARCHAR) + ' HOUR(S), ' + CAST((ESTIMATED_COMPLETION_TIME %3600000)/60000 AS VARCHAR) + 'MIN, ' + CAST((ESTIMATED_COMPLETION_TIME %60000)/1000 AS VARCHAR) + ' SEC' AS EST_TIME_TO_GO, DATEADD(SECOND,ESTIMATED_COMPLETION_TIME/1000, GETDATE()) AS EST_COMPLETION_TIME FROM SYS.DM_EXEC_REQUESTS R CROSS APPLY SYS.DM_EXEC_SQL_TEXT(R.SQL_HANDLE) S WHERE R.COMMAND IN ('BACKUP DATABASE') ";
                    DB.FillTable(sSelectCommand, false, ref dtTable);
                    // A row here means a backup is in progress, so the check reports false.
                    if (dtTable != null && dtTable.Rows.Count > 0)
                        result = false;
                }
                else if (!String.IsNullOrEmpty(sStatusType) && sStatusType.ToUpper().Trim() == "CHECK RESTORE")
                {
                    // The same query filtered to RESTORE DATABASE; a running restore makes the
                    // check return false.
                    sSelectCommand = "SELECT COMMAND, S.[TEXT], START_TIME, PERCENT_COMPLETE, CAST(((DATEDIFF(S,START_TIME,GETDATE()))/3600) AS VARCHAR) + ' HOUR(S), ' + CAST((DATEDIFF(S,START_TIME,GETDATE())%3600)/60 AS VARCHAR) + 'MIN, ' + CAST((DATEDIFF(S,START_TIME,GETDATE())%60) AS VARCHAR) + ' SEC' AS RUNNING_TIME, CAST((ESTIMATED_COMPLETION_TIME/3600000) AS VARCHAR) + ' HOUR(S), ' + CAST((ESTIMATED_COMPLETION_TIME %3600000)/60000 AS VARCHAR) + 'MIN, ' + CAST((ESTIMATED_COMPLETION_TIME %60000)/1000 AS VARCHAR) + ' SEC' AS EST_TIME_TO_GO, DATEADD(SECOND,ESTIMATED_COMPLETION_TIME/1000, GETDATE()) AS EST_COMPLETION_TIME FROM SYS.DM_EXEC_REQUESTS R CROSS APPLY SYS.DM_EXEC_SQL_TEXT(R.SQL_HANDLE) S WHERE R.COMMAND IN ('RESTORE DATABASE') ";
                    DB.FillTable(sSelectCommand, false, ref dtTable);
                    if (dtTable != null && dtTable.Rows.Count > 0)
                        result = false;
                }
                else if (!String.IsNullOrEmpty(sStatusType) && sStatusType.ToUpper().Trim() == "STATUS BACKUP")
                {
                    // The same backup query as the CHECK BACKUP branch, but its row count is read
                    // the other way round below.
                    sSelectCommand = "SELECT COMMAND, S.[TEXT], START_TIME, PERCENT_COMPLETE, CAST(((DATEDIFF(S,START_TIME,GETDATE()))/3600) AS VARCHAR) + ' HOUR(S), ' + CAST((DATEDIFF(S,START_TIME,GETDATE())%3600)/60 AS VARCHAR) + 'MIN, ' + CAST((DATEDIFF(S,START_TIME,GETDATE())%60) AS VARCHAR) + ' SEC' AS RUNNING_TIME, CAST((ESTIMATED_COMPLETION_TIME/3600000) AS VARCHAR) + ' HOUR(S), ' + CAST((ESTIMATED_COMPLETION_TIME %3600000)/60000 AS VARCHAR) + 'MIN, ' + CAST((ESTIMATED_COMPLETION_TIME %60000)/1000 AS VARCHAR) + ' SEC' AS EST_TIME_TO_GO, DATEADD(SECOND,ESTIMATED_COMPLETION_TIME/1000, GETDATE()) AS EST_COMPLETION_TIME FROM SYS.DM_EXEC_REQUESTS R CROSS APPLY SYS.DM_EXEC_SQL_TEXT(R.SQL_HANDLE) S WHERE R.COMMAND IN ('BACKUP DATABASE') ";
                    DB.FillTable(sSelectCommand, false, ref dtTable);
                    // Here finding no running backup gives false, so a caller that repeats this
                    // call sees true while the backup runs and false once it has ended or was
                    // never started.
                    if (dtTable == null || !(dtTable.Rows.Count > 0))
                        result = false;
                }
                else if (!String.IsNullOrEmpty(sStatusType) && sStatusType.ToUpper().Trim() == "STATUS RESTORE")
                {
                    sSelectCommand = "SELECT COMMAND, S.[TEXT], START_TIME, PERCENT_COMPLETE, CAST(((DATEDIFF(S,START_TIME,GETDATE()))/3600) AS VARCHAR) + ' HOUR(S), ' + CAST((DATEDIFF(S,START_TIME,GETDATE())%3600)/60 AS VARCHAR) + 'MIN, ' + CAST((DATEDIFF(S,START_TIME,GETDATE())%60) AS VARCHAR) + ' SEC' AS RUNNING_TIME, CAST((ESTIMATED_COMPLETION_TIME/3600000) AS VARCHAR) + ' HOUR(S), ' + CAST((ESTIMATED_COMPLETION_TIME %3600000)/60000 AS VARCHAR) + 'MIN, ' + CAST((ESTIMATED_COMPLETION_TIME %60000)/1000 AS VARCHAR) + ' SEC' AS EST_TIME_TO_GO, DATEADD(SECOND,ESTIMATED_COMPLETION_TIME/1000, GETDATE()) AS EST_COMPLETION_TIME FROM SYS.DM_EXEC_REQUESTS R CROSS APPLY SYS.DM_EXEC_SQL_TEXT(R.SQL_HANDLE) S WHERE R.COMMAND IN ('RESTORE DATABASE') ";
                    DB.FillTable(sSelectCommand, false, ref dtTable);
                    // As above for restores: false as soon as no RESTORE DATABASE request is
                    // listed.
                    if (dtTable == null || !(dtTable.Rows.Count > 0))
                        result = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a failed query, also yields false, which a CHECK caller
                // reads as busy and a STATUS caller as not running.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns the physical path of one data file whose path contains DBNAME. Paths containing
        /// .LDF are skipped, and of the remaining matches the alphabetically first is taken.
        /// sys.master_files lists files of every database on the server and the match is by text in
        /// the path, not by database id.
        /// </summary>
        public string RetrieveMDFLocation(string DBNAME)
        {
            string result = string.Empty;
            Dictionary<string, object> DbParam = new Dictionary<string, object>();
            DbParam.Add("DBNAME", DBNAME);
            // DBNAME is sent as a parameter and wrapped in % on the server side, so a value of PAY
            // matches any path with PAY anywhere in it.
            string sSelectCommand = "SELECT TOP 1 PHYSICAL_NAME FROM SYS.MASTER_FILES WHERE PHYSICAL_NAME LIKE '%' + " + DB.GetParamSyntax() + "DBNAME + '%' AND PHYSICAL_NAME NOT LIKE '%.LDF%' ORDER BY PHYSICAL_NAME";
            DB.ExecuteScalar(sSelectCommand, false, ref result, DbParam);

            return result;
        }

        #region Public Method
        /// <summary>
        /// Rolls back both transaction handles DB exposes, TRANSACTIONS first and then dbTrans,
        /// skipping any that is null. Returns true when no rollback threw, including when neither
        /// handle was set; an exception is swallowed and gives false.
        /// </summary>
        public bool Rollback()
        {
            bool bRollback = false;
            try
            {
                if (this.DB.TRANSACTIONS != null)
                    this.DB.TRANSACTIONS.Rollback();
                // If the first rollback threw, this one is never attempted, because control has
                // already passed to the catch.
                if (DB.dbTrans != null)
                    DB.dbTrans.Rollback();
                // Reached only when neither rollback threw.
                bRollback = true;
            }
            catch (Exception ex)
            {

            }
            return bRollback;
        }

        /// <summary>
        /// Looks up the profile code for one company and country pair in Companies_Countries on the
        /// given connection, with both values sent as parameters rather than placed in the SQL
        /// text.
        /// </summary>
        public string GetProfileCode(DbConnect DbConn, string sCOUNTRY, string sCOMPANYCODE)
        {
            string sProfile = "";
            Dictionary<string, object> DbParam = new Dictionary<string, object>();
            DbParam.Add("COUNTRY", sCOUNTRY);
            DbParam.Add("COMPANYCODE", sCOMPANYCODE);
            DbConn.ExecuteScalar("SELECT PROFILECODE FROM Companies_Countries WHERE CompanyCode="+ DbConn.GetParamSyntax()+"COMPANYCODE AND Country="+ DbConn.GetParamSyntax()+"COUNTRY;",true,ref sProfile,DbParam);
            // If the lookup leaves sProfile null it becomes an empty string, so callers always
            // receive a non-null string.
            if (sProfile == null)
                sProfile = "";

            return sProfile;
        }

        /// <summary>
        /// Builds an extra WHERE fragment for a report writer profile, reading saved conditions
        /// through the caller's connection and transaction setting. The result is empty when there
        /// is nothing to filter on. Otherwise it begins with and, so it can follow an existing
        /// condition in the caller's query.
        /// </summary>
        public string GetQueryCondition(ref myDBConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            Lorrerex.PayrollCore.Lib.Library library =new Lorrerex.PayrollCore.Lib.Library();
            // The payroll period is read as a yyyyMM string from the session LoginToken, or built
            // from the current year and month padded to two digits when Period is empty. A Period
            // shorter than six characters makes the Substring calls throw, and a missing token
            // throws when Period is read.
            string sPayrollPeriod = !string.IsNullOrEmpty(((LoginToken)HttpContext.Current.Session["LoginToken"]).Period) ? ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period : DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
            string sMonth = sPayrollPeriod.Substring(4, 2);
            string sYear = sPayrollPeriod.Substring(0, 4);
            // FirstDay and LastDay bound the payroll month. LastDay uses the month's day count
            // from the library, so the upper bound follows the month's length.
            DateTime FirstDay = library.ResetDateTime(sMonth, "01", sYear);
            DateTime LastDay = library.ResetDateTime(sMonth, library.DaysInMonth(Convert.ToInt32(sMonth), Convert.ToInt32(sYear)).ToString(), sYear);
            // Report ids below -1 are reserved for built-in filters picked by ReportName. A name
            // outside the five listed falls through to the ReportDtl lookup with that same
            // negative id.
            if (itemReportWriter.ReportId < -1)
            {
                // ACTIVE keeps anyone hired by the month's last day who either has no termination
                // date or leaves on or after its first day, so someone leaving mid-month still
                // counts. CONF, HIRE and TERM keep rows whose confirm, hire or termination date
                // lies inside the month, both ends included, and ALL adds no condition. Dates are
                // written as MM-dd-yyyy literals.
                if (itemReportWriter.ReportName == "ACTIVE")
                    return " AND ((HIRED_DATE <= '" + LastDay.ToString("MM-dd-yyyy") + "' AND TERMINATION_DATE >= '" + FirstDay.ToString("MM-dd-yyyy") + "') OR (HIRED_DATE <= '" + LastDay.ToString("MM-dd-yyyy") + "' AND TERMINATION_DATE IS NULL ))";
                else if (itemReportWriter.ReportName == "ALL")
                    return "";
                else if (itemReportWriter.ReportName == "CONF")
                    return " AND ((CONFIRM_DUE_DATE >= '" + FirstDay.ToString("MM-dd-yyyy") + "') and (CONFIRM_DUE_DATE <= '" + LastDay.ToString("MM-dd-yyyy") + "'))";
                else if (itemReportWriter.ReportName == "HIRE")
                    return " AND ((HIRED_DATE >= '" + FirstDay.ToString("MM-dd-yyyy") + "') and (HIRED_DATE <= '" + LastDay.ToString("MM-dd-yyyy") + "' ))";
                else if (itemReportWriter.ReportName == "TERM")
                    return " AND ((TERMINATION_DATE >= '" + FirstDay.ToString("MM-dd-yyyy") + "') AND (TERMINATION_DATE <= '" + LastDay.ToString("MM-dd-yyyy") + "' ))";
            }

            // The id is an int, so it goes straight into the text. OpenTable fills the
            // ReportDtlTemp table of DbConn's dataset, which the loop below reads.
            string sSELECT = "select * from ReportDtl where ReportId=" + itemReportWriter.ReportId.ToString();
            bool bOK = DbConn.OpenTable(sSELECT, bWithTrans, "ReportDtlTemp");
            // A failed load and a report with no saved rows both give an empty string, which
            // leaves the caller's query unfiltered.
            if (!bOK)
            {
                return "";
            }
            else if (DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count == 0)
            {
                return "";
            }
            else
            {
                string sWhere = string.Empty;
                // Each row's position decides its shape. Only the first row gets the leading and,
                // and every row except the last appends its RelType to join it to the next.
                int iRows = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;
                for (int i = 0; i < DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; i++)
                {
                    DataRow r = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows[i];
                    // Each column is read as trimmed text, with null or blank becoming an empty
                    // string. This method uppercases only FieldType and TableName, so ColumnName
                    // and FieldValue keep the case they were saved with.
                    string LeftFlag = (r["LeftFlag"] != null && !String.IsNullOrEmpty(r["LeftFlag"].ToString())) ? r["LeftFlag"].ToString().Trim() : "";
                    string ColumnName = (r["ColumnName"] != null && !String.IsNullOrEmpty(r["ColumnName"].ToString())) ? r["ColumnName"].ToString().Trim() : "";
                    string OperateFlag = (r["OperateFlag"] != null && !String.IsNullOrEmpty(r["OperateFlag"].ToString())) ? r["OperateFlag"].ToString().Trim() : "";
                    string FieldType = (r["FieldType"] != null && !String.IsNullOrEmpty(r["FieldType"].ToString())) ? r["FieldType"].ToString().Trim().ToUpper() : "";
                    string FieldValue = (r["FieldValue"] != null && !String.IsNullOrEmpty(r["FieldValue"].ToString())) ? r["FieldValue"].ToString().Trim() : "";
                    // A DATETIME value is parsed and rewritten as MM-dd-yyyy, and an empty one
                    // becomes a fixed default literal. Text that Convert.ToDateTime cannot parse
                    // throws out of this method, since no catch surrounds it.
                    if (FieldType == "DATETIME")
                        FieldValue = (r["FieldValue"] != null && !String.IsNullOrEmpty(r["FieldValue"].ToString())) ? Convert.ToDateTime(r["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy") : "01/01/1900";
                    string RightFlag = (r["RightFlag"] != null && !String.IsNullOrEmpty(r["RightFlag"].ToString())) ? r["RightFlag"].ToString().Trim() : "";
                    string TableName = (r["TableName"] != null && !String.IsNullOrEmpty(r["TableName"].ToString())) ? r["TableName"].ToString().Trim().ToUpper() : "";
                    string RelType = (r["RelType"] != null && !String.IsNullOrEmpty(r["RelType"].ToString())) ? r["RelType"].ToString().Trim() : "";
                    // The placeholder --- means no relation and is swapped for a single space. The
                    // check below accepts that space, and it adds no word to the clause.
                    if (RelType == "---")
                        RelType = " ";
                    // The table and column are plain names, the brackets, operator and relation those the report writer's boxes and lists give; any other text gives no condition.
                    if (!IsReportWriterCondition(LeftFlag, TableName, ColumnName, OperateFlag, RightFlag, RelType))
                        return "";
                    // Single quotes in the value are doubled so it stays inside its quoted
                    // literal: a'b becomes a''b.
                    FieldValue = FieldValue.Replace("'", "''");

                    //one
                    if (i == 0 && iRows == 1)
                    {
                        // A lone row gives " and <LeftFlag> TABLE.Column <op> 'value' <RightFlag>
                        // " with no relation word. Whatever the FieldType, the value ends up in
                        // single quotes; the type only picks the branch, and for DATETIME the Like
                        // wrap is not applied.
                        if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "CHAR" || FieldType == "NCHAR")
                        {
                            if (OperateFlag == "Like")
                            {
                                // With Like the value is wrapped in % on both sides, so a value of
                                // SAL matches any text containing SAL.
                                sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                            }
                            else
                            {
                                sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                            }
                        }
                        else if (FieldType == "DATETIME")
                        {
                            sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                        }
                        else
                        {
                            if (OperateFlag == "Like")
                            {
                                sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                            }
                            else
                            {
                                sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                            }
                        }
                    }
                    //multiple
                    if (i == 0 && iRows > 1 && i != iRows - 1)
                    {
                        // The first of several rows also opens with and, then appends its RelType.
                        // LeftFlag (, table EMP, column DEPT, operator =, value HR and RelType OR
                        // give " and ( EMP.DEPT = 'HR'  OR ".
                        if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                        {
                            if (OperateFlag == "Like")
                            {
                                sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                            }
                            else
                            {
                                sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                        }
                        else
                        {
                            if (OperateFlag == "Like")
                            {
                                sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                            }
                            else
                            {
                                sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                        }
                    }

                    // Rows between the first and the last start with a space instead of and, since
                    // the previous row's RelType already joins them. They append their own
                    // RelType.
                    if (i != 0 && i != iRows - 1)
                    {
                        if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                        {
                            if (OperateFlag == "Like")
                            {
                                sWhere = sWhere + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                            }
                            else
                            {
                                sWhere = sWhere + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                        }
                        else
                        {
                            if (OperateFlag == "Like")
                            {
                                sWhere = sWhere + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                            }
                            else
                            {
                                sWhere = sWhere + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                        }
                    }
                    // The last row closes the chain and drops its RelType, so a trailing AND or OR
                    // saved on it never reaches the SQL.
                    if (i != 0 && i == iRows - 1)
                    {
                        if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                        {
                            if (OperateFlag == "Like")
                            {
                                sWhere = sWhere + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                            }
                            else
                            {
                                sWhere = sWhere + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                            }
                        }
                        else
                        {
                            if (OperateFlag == "Like")
                            {
                                sWhere = sWhere + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                            }
                            else
                            {
                                sWhere = sWhere + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                            }
                        }
                    }
                }

                // Keeps the leading " and" and puts every condition after it in one pair of
                // brackets, so an OR between rows stays inside this fragment instead of loosening
                // the caller's other conditions. The single row EMP.DEPT = 'HR' builds " and
                // EMP.DEPT = 'HR'  ", which becomes " and( EMP.DEPT = 'HR'  )". Every first row
                // starts with " and ", so both Substring calls stay in range.
                return sWhere.Substring(0, 4) + "(" + sWhere.Substring(5, sWhere.Length - 5) + ")";
            }
        }
        /// <summary>
        /// Builds the same fragment as the method above, but reads ReportDtl through this class's
        /// DB. It also uppercases ColumnName and FieldValue, and writes a DATETIME condition with
        /// no value as IS NULL or IS NOT NULL instead of comparing with a default date.
        /// </summary>
        public string GetQueryCondition(ReportWriterProfileItem itemReportWriter, bool bWithTrans)
        {
            Lorrerex.PayrollCore.Lib.Library library = new Lorrerex.PayrollCore.Lib.Library();
            // Same period rule as the other method: a yyyyMM Period from the session token, else
            // the current year and month.
            string sPayrollPeriod = !string.IsNullOrEmpty(((LoginToken)HttpContext.Current.Session["LoginToken"]).Period) ? ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period : DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
            string sMonth = sPayrollPeriod.Substring(4, 2);
            string sYear = sPayrollPeriod.Substring(0, 4);
            DateTime FirstDay = library.ResetDateTime(sMonth, "01", sYear);
            DateTime LastDay = library.ResetDateTime(sMonth, library.DaysInMonth(Convert.ToInt32(sMonth), Convert.ToInt32(sYear)).ToString(), sYear);

            // The reserved ids below -1 give the same five built-in filters as the method above.
            if (itemReportWriter.ReportId < -1)
            {
                if (itemReportWriter.ReportName == "ACTIVE")
                    return " AND ((HIRED_DATE <= '" + LastDay.ToString("MM-dd-yyyy") + "' AND TERMINATION_DATE >= '" + FirstDay.ToString("MM-dd-yyyy") + "') OR (HIRED_DATE <= '" + LastDay.ToString("MM-dd-yyyy") + "' AND TERMINATION_DATE IS NULL ))";
                else if (itemReportWriter.ReportName == "ALL")
                    return "";
                else if (itemReportWriter.ReportName == "CONF")
                    return " AND ((CONFIRM_DUE_DATE >= '" + FirstDay.ToString("MM-dd-yyyy") + "') and (CONFIRM_DUE_DATE <= '" + LastDay.ToString("MM-dd-yyyy") + "'))";
                else if (itemReportWriter.ReportName == "HIRE")
                    return " AND ((HIRED_DATE >= '" + FirstDay.ToString("MM-dd-yyyy") + "') and (HIRED_DATE <= '" + LastDay.ToString("MM-dd-yyyy") + "' ))";
                else if (itemReportWriter.ReportName == "TERM")
                    return " AND ((TERMINATION_DATE >= '" + FirstDay.ToString("MM-dd-yyyy") + "') AND (TERMINATION_DATE <= '" + LastDay.ToString("MM-dd-yyyy") + "' ))";
            }

            string sSELECT = "SELECT * FROM REPORTDTL WHERE REPORTID = " + itemReportWriter.ReportId.ToString();
            // Rows land in DB's dataset under ReportDtlTemp. A failed load or a report with no
            // rows gives an empty string below.
            bool bOK = DB.OpenTable(sSELECT, bWithTrans, "ReportDtlTemp");
            if (!bOK)
            {
                return "";
            }
            else if (DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count == 0)
            {
                return "";
            }
            else
            {
                string sWhere = string.Empty;
                int iRows = DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;
                for (int i = 0; i < DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; i++)
                {
                    DataRow r = DB.dbDataSet.Tables["ReportDtlTemp"].Rows[i];
                    string LeftFlag = (r["LeftFlag"] != null && !String.IsNullOrEmpty(r["LeftFlag"].ToString())) ? r["LeftFlag"].ToString().Trim() : "";
                    // ColumnName and FieldValue are uppercased here, so a string comparison value
                    // is sent in upper case, and null is recognised below in any spelling.
                    string ColumnName = (r["ColumnName"] != null && !String.IsNullOrEmpty(r["ColumnName"].ToString())) ? r["ColumnName"].ToString().Trim().ToUpper() : "";
                    string OperateFlag = (r["OperateFlag"] != null && !String.IsNullOrEmpty(r["OperateFlag"].ToString())) ? r["OperateFlag"].ToString().Trim() : "";
                    string FieldType = (r["FieldType"] != null && !String.IsNullOrEmpty(r["FieldType"].ToString())) ? r["FieldType"].ToString().Trim().ToUpper() : "";
                    string FieldValue = (r["FieldValue"] != null && !String.IsNullOrEmpty(r["FieldValue"].ToString())) ? r["FieldValue"].ToString().Trim().ToUpper() : "";
                    // Only a DATETIME value that is not NULL, empty or a pair of quotes is parsed.
                    // The raw column is re-read, so the uppercasing above has no effect on the
                    // date, which is written as MM-dd-yyyy.
                    if (FieldType == "DATETIME" && FieldValue != "NULL" && FieldValue != "" && FieldValue != "''") 
                        FieldValue = (r["FieldValue"] != null && !String.IsNullOrEmpty(r["FieldValue"].ToString())) ? Convert.ToDateTime(r["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy") : "01/01/1900";
                    string RightFlag = (r["RightFlag"] != null && !String.IsNullOrEmpty(r["RightFlag"].ToString())) ? r["RightFlag"].ToString().Trim() : "";
                    string RelType = (r["RelType"] != null && !String.IsNullOrEmpty(r["RelType"].ToString())) ? r["RelType"].ToString().Trim() : "";
                    string TableName = (r["TableName"] != null && !String.IsNullOrEmpty(r["TableName"].ToString())) ? r["TableName"].ToString().Trim().ToUpper() : "";
                    if (RelType == "---")
                        RelType = " ";
                    // The table and column are plain names, the brackets, operator and relation those the report writer's boxes and lists give; any other text gives no condition.
                    if (!IsReportWriterCondition(LeftFlag, TableName, ColumnName, OperateFlag, RightFlag, RelType))
                        return "";
                    // A DATETIME row with no real value becomes a null test. FieldValue is set to
                    // NULL and FieldType cleared, so the generic branch below emits the row.
                    if (FieldType == "DATETIME" && (FieldValue == "NULL" || string.IsNullOrEmpty(FieldValue) || FieldValue == "''"))
                    {
                        FieldValue = "NULL";
                        // emit IS NULL (its quotes are taken off at the end), not a comparison with a quoted date literal
                        FieldType = string.Empty;
                        // = maps to IS, and every other operator, including <>, > or Like, maps to
                        // IS NOT. A row with operator = therefore reads TABLE.COL IS 'NULL' until
                        // the replace after the loop.
                        OperateFlag = OperateFlag == "=" ? "IS" : "IS NOT";
                    }
                    else
                    {
                        // Other values get their single quotes doubled. The NULL path skips this
                        // because its quotes are removed afterwards.
                        FieldValue = FieldValue.Replace("'", "''");
                    }

                    //one
                    if (i == 0 && iRows == 1)
                    {
                        // The row shapes below match the first method: and before the first row,
                        // and RelType after every row but the last.
                        if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "CHAR" || FieldType == "NCHAR")
                        {
                            if (OperateFlag == "Like")
                            {
                                sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                            }
                            else
                            {
                                sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                            }
                        }
                        else if (FieldType == "DATETIME")
                        {
                            sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                        }
                        else
                        {
                            if (OperateFlag == "Like")
                            {
                                sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                            }
                            else
                            {
                                sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                            }
                        }
                    }
                    //multiple
                    if (i == 0 && iRows > 1 && i != iRows - 1)
                    {
                        if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                        {
                            if (OperateFlag == "Like")
                            {
                                sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                            }
                            else
                            {
                                sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                        }
                        else
                        {
                            if (OperateFlag == "Like")
                            {
                                sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                            }
                            else
                            {
                                sWhere = sWhere + " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                        }
                    }

                    if (i != 0 && i != iRows - 1)
                    {
                        if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                        {
                            if (OperateFlag == "Like")
                            {
                                sWhere = sWhere + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                            }
                            else
                            {
                                sWhere = sWhere + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                        }
                        else
                        {
                            if (OperateFlag == "Like")
                            {
                                sWhere = sWhere + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                            }
                            else
                            {
                                sWhere = sWhere + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                        }
                    }
                    if (i != 0 && i == iRows - 1)
                    {
                        if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                        {
                            if (OperateFlag == "Like")
                            {
                                sWhere = sWhere + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                            }
                            else
                            {
                                sWhere = sWhere + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                            }
                        }
                        else
                        {
                            if (OperateFlag == "Like")
                            {
                                sWhere = sWhere + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                            }
                            else
                            {
                                sWhere = sWhere + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                            }
                        }
                    }
                }
                // Turns the quoted NULL markers back into real SQL null tests, so TABLE.COL IS
                // 'NULL' becomes TABLE.COL IS NULL and TABLE.COL IS NOT 'NULL' becomes TABLE.COL
                // IS NOT NULL.
                sWhere = sWhere.Replace("IS 'NULL'", "IS NULL").Replace("IS NOT 'NULL'", "IS NOT NULL");
                // Same bracket wrap as the other method: the leading and stays outside, and all
                // rows go inside one pair of brackets.
                return sWhere.Substring(0, 4) + "(" + sWhere.Substring(5, sWhere.Length - 5) + ")";
            }
        }
        #endregion

        // A saved condition row holds plain table and column names, and the brackets, operator and relation that the
        // report writer's boxes and lists give.
        private static bool IsReportWriterCondition(string leftFlag, string tableName, string columnName, string operateFlag, string rightFlag, string relType)
        {
            // The six parts are joined with | and matched as one string, ignoring case. The left
            // part may hold only spaces and (, the table and column only word characters, and the
            // operator must be =, <>, >, >=, <, <=, Like or empty. The right part may hold only
            // spaces and ), and the relation is AND, OR or nothing after optional spaces. So (,
            // EMP, DEPT, =, ), AND passes, while EMP.DEPT given as a column name fails because of
            // the dot.
            return Regex.IsMatch(leftFlag + "|" + tableName + "|" + columnName + "|" + operateFlag + "|" + rightFlag + "|" + relType, @"^[\s(]*\|\w*\|\w*\|(=|<>|>=?|<=?|Like|)\|[\s)]*\|\s*(AND|OR|)$", RegexOptions.IgnoreCase);
        }
    }
}
