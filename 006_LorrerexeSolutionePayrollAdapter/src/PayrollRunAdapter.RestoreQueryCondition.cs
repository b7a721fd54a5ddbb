/*
 * Runs SQL Server restore and status tasks and builds report filter text for the payroll adapter,
 * mostly through the class's DB connection. The restore path first reads the database's logical
 * file names and physical paths from sys.master_files. It then switches to master, forces
 * single-user mode, restores over the database from a backup file and reopens it to all users. A
 * separate check polls sys.dm_exec_requests for running backups or restores, and Rollback undoes
 * whichever open transactions DB holds. Both GetQueryCondition overloads read the session's login
 * period and turn a report's fixed name or saved ReportDtl rows into text that callers append to a
 * WHERE clause, checking each row with IsReportWriterCondition.
 */
using System;

using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using Lorrerex.eSolution.Class;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : BasePage
    {
        //GET MDF Location
        public string RetrieveMDFLocation(string DBNAME)
        {
            // Starts empty, so an empty string comes back whenever the scalar call does not set
            // it.
            string sRealLocation = string.Empty;
            Dictionary<string, dynamic> dbArgs = new Dictionary<string, dynamic>();
            dbArgs.Add("DBNAME", DBNAME);
            // Matches non-log files whose physical path contains the name anywhere, so PAY also
            // matches a path containing PAYROLL. TOP 1 with ORDER BY PHYSICAL_NAME picks the
            // alphabetically first match. The name travels as a parameter and is wrapped in %
            // wildcards by SQL concatenation.
            string getLocation = "SELECT TOP 1 PHYSICAL_NAME FROM SYS.MASTER_FILES WHERE PHYSICAL_NAME LIKE '%' + " + DB.GetParamSyntax() + "DBNAME + '%' AND PHYSICAL_NAME NOT LIKE '%.LDF%' ORDER BY PHYSICAL_NAME";
            DB.ExecuteScalar(getLocation, false, ref sRealLocation, dbArgs);

            return sRealLocation;
        }

        /// <summary>
        /// Rolls back both transaction handles DB may hold and reports whether that went through
        /// without an exception.
        /// </summary>
        public bool Rollback()
        {
            // Ends true when every rollback that ran finished without throwing, and also when
            // neither transaction was set.
            bool bCommit = false;
            try
            {
                if (DB.TRANSACTIONS != null) { DB.TRANSACTIONS.Rollback(); }
                // Skips dbTrans when it is the same object as TRANSACTIONS, which the line above
                // already rolled back.
                if (DB.dbTrans != null && !object.ReferenceEquals(DB.dbTrans, DB.TRANSACTIONS)) { DB.dbTrans.Rollback(); }
                bCommit = true;
            }
            catch
            {

            }
            return bCommit;
        }

        /// <summary>
        /// Restores sDatabase over itself from the backup file at sRestoreLocation, keeping the
        /// database's current file paths. Returns true only when the RESTORE statement reports
        /// success.
        /// </summary>
        public bool RunFileBasedRestore(string sDatabase, string sRestoreLocation)
        {
            // Set only from the RESTORE statement's result, so the lookups and mode changes affect
            // it only by throwing.
            bool isSuccess = false;

            string sql = string.Empty;
            string sMDFFilename = string.Empty;
            string sMDFLocation = string.Empty;
            string sLDFFilename = string.Empty;
            string sLDFLocation = string.Empty;
            string sRealLocation = string.Empty;
            DataTable dt = new DataTable();

            // DBNAME is the one parameter shared by all four lookups below, each of which hands it
            // to DB_ID.
            Dictionary<string, dynamic> dbArgs = new Dictionary<string, dynamic>();
            dbArgs.Add("DBNAME", sDatabase);
            try
            {
                // ALTER DATABASE and RESTORE cannot take the name as a parameter, so it is
                // bracket-quoted with any ] doubled: Pay]Db becomes [Pay]]Db]. A null name becomes
                // [].
                string sQuotedDatabase = "[" + (sDatabase ?? string.Empty).Replace("]", "]]") + "]";

                //GET ORIGINAL MDF FILENAME
                sql = "SELECT NAME FROM SYS.MASTER_FILES WHERE DATABASE_ID = DB_ID(" + DB.GetParamSyntax() + "DBNAME) AND PHYSICAL_NAME NOT LIKE '%.LDF%' ";
                // These four lookups read the logical names (NAME) and physical paths
                // (PHYSICAL_NAME), split by whether the path contains .LDF. They must run before
                // the restore because the MOVE clauses put the restored files back onto these same
                // paths.
                DB.ExecuteScalar(sql, false, ref sMDFFilename, dbArgs);

                //GET ORIGINAL MDF LOCATION
                sql = "SELECT PHYSICAL_NAME FROM SYS.MASTER_FILES WHERE DATABASE_ID = DB_ID(" + DB.GetParamSyntax() + "DBNAME) AND PHYSICAL_NAME NOT LIKE '%.LDF%' ";
                DB.ExecuteScalar(sql, false, ref sMDFLocation, dbArgs);

                //GET ORIGINAL LDF FILENAME
                sql = "SELECT NAME FROM SYS.MASTER_FILES WHERE DATABASE_ID = DB_ID(" + DB.GetParamSyntax() + "DBNAME) AND PHYSICAL_NAME LIKE '%.LDF%'";
                DB.ExecuteScalar(sql, false, ref sLDFFilename, dbArgs);

                //GET ORIGINAL LDF LOCATION
                sql = "SELECT PHYSICAL_NAME FROM SYS.MASTER_FILES WHERE DATABASE_ID = DB_ID(" + DB.GetParamSyntax() + "DBNAME) AND PHYSICAL_NAME LIKE '%.LDF%'";
                DB.ExecuteScalar(sql, false, ref sLDFLocation, dbArgs);

                //SET MASTER
                sql = "USE MASTER; ";
                // Moves the session to master so it is not itself using the database that is about
                // to go single-user and be overwritten.
                DB.ExecuteNonQuery(sql, false);

                //SET SINGLE_User
                sql = "ALTER DATABASE " + sQuotedDatabase + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE; ";
                // ROLLBACK IMMEDIATE rolls back and disconnects other sessions at once, so their
                // open connections cannot block the restore.
                DB.ExecuteNonQuery(sql, false);


                // The restore runs only when the data file's logical name and both physical paths
                // were found; the log file's logical name may be empty. When skipped, isSuccess
                // stays false but the database is still set back to MULTI_USER below.
                if (!string.IsNullOrEmpty(sMDFFilename) && !string.IsNullOrEmpty(sMDFLocation) && !string.IsNullOrEmpty(sLDFLocation))
                {
                    // Restores the first backup set in the file (FILE = 1) over the existing
                    // database (REPLACE), moving each logical file to the path read above. STATS =
                    // 10 reports progress every ten percent. Single quotes are doubled inside each
                    // N'...' literal, so a folder named a'b is written as a''b.
                    sql = "RESTORE DATABASE " + sQuotedDatabase + " " +
                            " FILE = N'" + sMDFFilename.Replace("'", "''") + "' FROM " +
                            " DISK = N'" + (sRestoreLocation ?? string.Empty).Replace("'", "''") + "' WITH " +
                            " FILE = 1, " +
                            " MOVE N'" + sMDFFilename.Replace("'", "''") + "' TO N'" + sMDFLocation.Replace("'", "''") + "'," +
                            " MOVE N'" + (sLDFFilename ?? string.Empty).Replace("'", "''") + "' TO N'" + sLDFLocation.Replace("'", "''") + "', " +
                            " NOUNLOAD, " +
                            " REPLACE, STATS = 10; ";
                    isSuccess = DB.ExecuteNonQuery(sql, false);
                }

                //SET MULTI_User
                sql = "ALTER DATABASE " + sQuotedDatabase + " SET MULTI_USER WITH ROLLBACK IMMEDIATE; ";
                // Reopens the database to all users whether or not the restore ran or succeeded,
                // provided no earlier step threw.
                DB.ExecuteNonQuery(sql, false);

            }
            catch (Exception)
            {
                // An exception from any step jumps here, so the steps after it in the try,
                // including the MULTI_USER reset, do not run.
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// Asks the server whether a database backup or restore is executing right now. The type
        /// text is trimmed and upper-cased, so " check restore " matches. CHECK types return true
        /// when no such request runs, STATUS types return true when one does. An empty or unknown
        /// type returns true, and a failed query returns false.
        /// </summary>
        public bool RunFileBasedStatusCheck(string sStatusType, ref double dStatusData)
        {
            bool isSuccess = true;

            string sql = string.Empty;
            DataTable dt = new DataTable();

            try
            {
                if (!string.IsNullOrEmpty(sStatusType) && sStatusType.ToUpper().Trim() == "CHECK BACKUP")
                {
                    // Besides the command and its SQL text, the query formats elapsed and
                    // remaining time. Elapsed seconds split into hours, minutes and seconds, so
                    // 3725 gives 1 HOUR(S), 2MIN, 5 SEC. ESTIMATED_COMPLETION_TIME is in
                    // milliseconds, so 5400000 gives 1 HOUR(S), 30MIN, 0 SEC. Only the row count
                    // is used here.
                    sql = "SELECT COMMAND, S.[TEXT], START_TIME, PERCENT_COMPLETE, " +
                            "CAST(((DATEDIFF(S,START_TIME,GETDATE()))/3600) AS VARCHAR) + ' HOUR(S), ' + " +
                            "CAST((DATEDIFF(S,START_TIME,GETDATE())%3600)/60 AS VARCHAR) + 'MIN, ' + " +
                            "CAST((DATEDIFF(S,START_TIME,GETDATE())%60) AS VARCHAR) + ' SEC' AS RUNNING_TIME, " +
                            "CAST((ESTIMATED_COMPLETION_TIME/3600000) AS VARCHAR) + ' HOUR(S), ' + " +
                            "CAST((ESTIMATED_COMPLETION_TIME %3600000)/60000 AS VARCHAR) + 'MIN, ' + " +
                            "CAST((ESTIMATED_COMPLETION_TIME %60000)/1000 AS VARCHAR) + ' SEC' AS EST_TIME_TO_GO, " +
                            "DATEADD(SECOND,ESTIMATED_COMPLETION_TIME/1000, GETDATE()) AS EST_COMPLETION_TIME " +
                            "FROM SYS.DM_EXEC_REQUESTS R " +
                            "CROSS APPLY SYS.DM_EXEC_SQL_TEXT(R.SQL_HANDLE) S " +
                            "WHERE R.COMMAND IN ('BACKUP DATABASE') ";
                    DB.FillTable(sql, false, ref dt);
                    // Any running BACKUP DATABASE request makes this check return false; none
                    // returns true.
                    if (dt != null && dt.Rows.Count > 0) { isSuccess = false; }
                }
                else if (!string.IsNullOrEmpty(sStatusType) && sStatusType.ToUpper().Trim() == "CHECK RESTORE")
                {
                    sql = "SELECT COMMAND, S.[TEXT], START_TIME, PERCENT_COMPLETE, " +
                            "CAST(((DATEDIFF(S,START_TIME,GETDATE()))/3600) AS VARCHAR) + ' HOUR(S), ' + " +
                            "CAST((DATEDIFF(S,START_TIME,GETDATE())%3600)/60 AS VARCHAR) + 'MIN, ' + " +
                            "CAST((DATEDIFF(S,START_TIME,GETDATE())%60) AS VARCHAR) + ' SEC' AS RUNNING_TIME, " +
                            "CAST((ESTIMATED_COMPLETION_TIME/3600000) AS VARCHAR) + ' HOUR(S), ' + " +
                            "CAST((ESTIMATED_COMPLETION_TIME %3600000)/60000 AS VARCHAR) + 'MIN, ' + " +
                            "CAST((ESTIMATED_COMPLETION_TIME %60000)/1000 AS VARCHAR) + ' SEC' AS EST_TIME_TO_GO, " +
                            "DATEADD(SECOND,ESTIMATED_COMPLETION_TIME/1000, GETDATE()) AS EST_COMPLETION_TIME " +
                            "FROM SYS.DM_EXEC_REQUESTS R " +
                            "CROSS APPLY SYS.DM_EXEC_SQL_TEXT(R.SQL_HANDLE) S " +
                            "WHERE R.COMMAND IN ('RESTORE DATABASE') ";
                    // Same query, filtered on RESTORE DATABASE instead.
                    DB.FillTable(sql, false, ref dt);
                    // False while a restore is in progress, true when none is.
                    if (dt != null && dt.Rows.Count > 0) { isSuccess = false; }
                }
                else if (!string.IsNullOrEmpty(sStatusType) && sStatusType.ToUpper().Trim() == "STATUS BACKUP")
                {
                    sql = "SELECT COMMAND, S.[TEXT], START_TIME, PERCENT_COMPLETE, " +
                            "CAST(((DATEDIFF(S,START_TIME,GETDATE()))/3600) AS VARCHAR) + ' HOUR(S), ' + " +
                            "CAST((DATEDIFF(S,START_TIME,GETDATE())%3600)/60 AS VARCHAR) + 'MIN, ' + " +
                            "CAST((DATEDIFF(S,START_TIME,GETDATE())%60) AS VARCHAR) + ' SEC' AS RUNNING_TIME, " +
                            "CAST((ESTIMATED_COMPLETION_TIME/3600000) AS VARCHAR) + ' HOUR(S), ' + " +
                            "CAST((ESTIMATED_COMPLETION_TIME %3600000)/60000 AS VARCHAR) + 'MIN, ' + " +
                            "CAST((ESTIMATED_COMPLETION_TIME %60000)/1000 AS VARCHAR) + ' SEC' AS EST_TIME_TO_GO, " +
                            "DATEADD(SECOND,ESTIMATED_COMPLETION_TIME/1000, GETDATE()) AS EST_COMPLETION_TIME " +
                            "FROM SYS.DM_EXEC_REQUESTS R " +
                            "CROSS APPLY SYS.DM_EXEC_SQL_TEXT(R.SQL_HANDLE) S " +
                            "WHERE R.COMMAND IN ('BACKUP DATABASE') ";
                    DB.FillTable(sql, false, ref dt);
                    // The opposite sense from CHECK BACKUP: true only while at least one backup
                    // request runs, false when none does or the table is null.
                    if (dt == null || !(dt.Rows.Count > 0)) { isSuccess = false; }
                }
                else if (!string.IsNullOrEmpty(sStatusType) && sStatusType.ToUpper().Trim() == "STATUS RESTORE")
                {
                    sql = "SELECT COMMAND, S.[TEXT], START_TIME, PERCENT_COMPLETE, " +
                            "CAST(((DATEDIFF(S,START_TIME,GETDATE()))/3600) AS VARCHAR) + ' HOUR(S), ' + " +
                            "CAST((DATEDIFF(S,START_TIME,GETDATE())%3600)/60 AS VARCHAR) + 'MIN, ' + " +
                            "CAST((DATEDIFF(S,START_TIME,GETDATE())%60) AS VARCHAR) + ' SEC' AS RUNNING_TIME, " +
                            "CAST((ESTIMATED_COMPLETION_TIME/3600000) AS VARCHAR) + ' HOUR(S), ' + " +
                            "CAST((ESTIMATED_COMPLETION_TIME %3600000)/60000 AS VARCHAR) + 'MIN, ' + " +
                            "CAST((ESTIMATED_COMPLETION_TIME %60000)/1000 AS VARCHAR) + ' SEC' AS EST_TIME_TO_GO, " +
                            "DATEADD(SECOND,ESTIMATED_COMPLETION_TIME/1000, GETDATE()) AS EST_COMPLETION_TIME " +
                            "FROM SYS.DM_EXEC_REQUESTS R " +
                            "CROSS APPLY SYS.DM_EXEC_SQL_TEXT(R.SQL_HANDLE) S " +
                            "WHERE R.COMMAND IN ('RESTORE DATABASE') ";
                    DB.FillTable(sql, false, ref dt);
                    // True only while a restore request is running.
                    if (dt == null || !(dt.Rows.Count > 0)) { isSuccess = false; }
                }
            }
            catch (Exception)
            {
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// Looks up the profile code for a company and country pair on the given connection,
        /// passing both values as parameters.
        /// </summary>
        public string GetProfileCode(DbConnect DbConn, string sCOUNTRY, string sCOMPANYCODE)
        {
            string sProfileCode = "";
            Dictionary<string, dynamic> dbArgs = new Dictionary<string, dynamic>();
            dbArgs.Add("COUNTRY", sCOUNTRY);
            dbArgs.Add("COMPANYCODE", sCOMPANYCODE);
            DbConn.ExecuteScalar("SELECT PROFILECODE FROM Companies_Countries WHERE CompanyCode=" + DbConn.GetParamSyntax() + "COMPANYCODE AND Country=" + DbConn.GetParamSyntax() + "COUNTRY;", true, ref sProfileCode, dbArgs);
            // A null result becomes "", so callers can compare the code without a null check.
            if (sProfileCode == null) sProfileCode = "";
            return sProfileCode;
        }

        /// <summary>
        /// Builds extra WHERE text for a report on the caller's connection. Returns "" for the ALL
        /// system report, when the detail query fails, when the report has no detail rows, or when
        /// any row fails validation. Otherwise the result is either a fixed system-report filter or
        /// text of the form " and(...)".
        /// </summary>
        public string GetQueryCondition(ref myDBConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            Library lb = new Library();

            // The period is read from the session's LoginToken, falling back to the current year
            // and zero-padded month. The first four characters are taken as the year and the next
            // two as the month, so a value shorter than six characters makes Substring throw.
            string sPeriod = !string.IsNullOrEmpty(((LoginToken)HttpContext.Current.Session["LoginToken"]).Period) ? ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period : DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
            string sMonth = sPeriod.Substring(4, 2);
            string sYear = sPeriod.Substring(0, 4);
            DateTime fromDay = lb.ResetDateTime(sMonth, "01", sYear);
            // fromDay is day 01 of the period month and endDay its last day, with lb.DaysInMonth
            // supplying the day count. Both are written into the SQL as MM-dd-yyyy literals.
            DateTime endDay = lb.ResetDateTime(sMonth, lb.DaysInMonth(Convert.ToInt32(sMonth), Convert.ToInt32(sYear)).ToString(), sYear);

            //This is for mandatory system report no need to put report filter
            if (itemReportWriter.ReportId < -1)
            {
                // Reports with an id below -1 and one of these five names get a fixed filter; any
                // other name falls through to the ReportDtl lookup below. ACTIVE keeps people
                // hired by the month's end who were terminated on or after its first day or not
                // terminated at all, that is, employed at some point in the month.
                if (itemReportWriter.ReportName == "ACTIVE") return " AND ((HIRED_DATE <= '" + endDay.ToString("MM-dd-yyyy") + "' AND TERMINATION_DATE >= '" + fromDay.ToString("MM-dd-yyyy") + "') OR (HIRED_DATE <= '" + endDay.ToString("MM-dd-yyyy") + "' AND TERMINATION_DATE IS NULL ))";
                if (itemReportWriter.ReportName == "ALL") return "";
                // CONF, HIRE and TERM each keep rows whose date falls inside the period month,
                // both ends inclusive.
                if (itemReportWriter.ReportName == "CONF") return " AND ((CONFIRM_DUE_DATE >= '" + fromDay.ToString("MM-dd-yyyy") + "') and (CONFIRM_DUE_DATE <= '" + endDay.ToString("MM-dd-yyyy") + "'))";
                if (itemReportWriter.ReportName == "HIRE") return " AND ((HIRED_DATE >= '" + fromDay.ToString("MM-dd-yyyy") + "') and (HIRED_DATE <= '" + endDay.ToString("MM-dd-yyyy") + "' ))";
                if (itemReportWriter.ReportName == "TERM") return " AND ((TERMINATION_DATE >= '" + fromDay.ToString("MM-dd-yyyy") + "') AND (TERMINATION_DATE <= '" + endDay.ToString("MM-dd-yyyy") + "' ))";
            }

            // The rows load into the connection's dataset under the table name ReportDtlTemp,
            // which the checks below read back.
            string sql = "select * from ReportDtl where ReportId=" + itemReportWriter.ReportId.ToString();
            bool bOK = DbConn.OpenTable(sql, bWithTrans, "ReportDtlTemp");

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
                string sCondition = string.Empty;
                // count is read once and decides which position case each row falls into below:
                // the only row, the first of several, a middle row, or the last.
                int count = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;
                for (int i = 0; i < DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows[i];
                    // Each field is trimmed, and DBNull or empty becomes "". TableName and
                    // FieldType are upper-cased, while ColumnName keeps its case in this overload.
                    string LeftFlag = (dr["LeftFlag"] != null && !string.IsNullOrEmpty(dr["LeftFlag"].ToString())) ? dr["LeftFlag"].ToString().Trim() : "";
                    string ColumnName = (dr["ColumnName"] != null && !string.IsNullOrEmpty(dr["ColumnName"].ToString())) ? dr["ColumnName"].ToString().Trim() : "";
                    string OperateFlag = (dr["OperateFlag"] != null && !string.IsNullOrEmpty(dr["OperateFlag"].ToString())) ? dr["OperateFlag"].ToString().Trim() : "";
                    string FieldType = (dr["FieldType"] != null && !string.IsNullOrEmpty(dr["FieldType"].ToString())) ? dr["FieldType"].ToString().Trim().ToUpper() : "";
                    string FieldValue = (dr["FieldValue"] != null && !string.IsNullOrEmpty(dr["FieldValue"].ToString())) ? dr["FieldValue"].ToString().Trim() : "";
                    // DATETIME values are rewritten as MM-dd-yyyy text, and an empty one becomes a
                    // fixed default date. A value Convert.ToDateTime cannot parse throws out of
                    // the method.
                    if (FieldType == "DATETIME") FieldValue = (dr["FieldValue"] != null && !string.IsNullOrEmpty(dr["FieldValue"].ToString())) ? Convert.ToDateTime(dr["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy") : "01/01/1900";
                    string RightFlag = (dr["RightFlag"] != null && !string.IsNullOrEmpty(dr["RightFlag"].ToString())) ? dr["RightFlag"].ToString().Trim() : "";
                    string TableName = (dr["TableName"] != null && !string.IsNullOrEmpty(dr["TableName"].ToString())) ? dr["TableName"].ToString().Trim().ToUpper() : "";
                    string RelType = (dr["RelType"] != null && !string.IsNullOrEmpty(dr["RelType"].ToString())) ? dr["RelType"].ToString().Trim() : "";
                    // The list's --- entry means no relation. A single space passes
                    // IsReportWriterCondition and adds nothing between conditions.
                    if (RelType == "---") RelType = " ";
                    // The table and column are plain names, the brackets, operator and relation those the report writer's boxes and lists give; any other text gives no condition.
                    if (!IsReportWriterCondition(LeftFlag, TableName, ColumnName, OperateFlag, RightFlag, RelType))
                        return "";

                    // Doubling single quotes keeps the value inside its '...' literal, so it's x
                    // becomes it''s x.
                    FieldValue = FieldValue.Replace("'", "''"); //Handle special character

                    // The only row gets no relation word, since nothing follows it. A DATETIME
                    // value is never wrapped in % here, even with Like.
                    if (i == 0 && count == 1)
                    {
                        if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "CHAR" || FieldType == "NCHAR")
                        {
                            // Like is compared case-sensitively, so only the exact text Like gets
                            // the %value% wrapping. LIKE passes validation but is compared against
                            // the bare value.
                            if (OperateFlag == "Like")
                            {
                                sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                            }
                            else
                            {
                                sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                            }
                        }
                        else if (FieldType == "DATETIME")
                        {
                            sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                        }
                        else
                        {
                            if (OperateFlag == "Like")
                            {
                                sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                            }
                            else
                            {
                                sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                            }
                        }
                    }

                    // The first of several rows starts with " and " like the single-row case. It
                    // ends with its RelType so the next condition is joined by AND or OR.
                    if (i == 0 && count > 1 && i != count - 1)
                    {
                        // From this case on, DATETIME shares the string branch, so Like on a date
                        // is wrapped in %, unlike in the single-row case.
                        if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                        {
                            if (OperateFlag == "Like")
                            {
                                sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                            }
                            else
                            {
                                sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                        }
                        else
                        {
                            // This branch produces the same text as the one above, so values of
                            // every type end up quoted.
                            if (OperateFlag == "Like")
                            {
                                sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                            }
                            else
                            {
                                sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                        }
                    }
                    // Middle rows have no leading " and " and end with their own RelType,
                    // continuing the chain the first row opened.
                    if (i != 0 && i != count - 1)
                    {
                        if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                        {
                            if (OperateFlag == "Like")
                            {
                                sCondition += " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                            }
                            else
                            {
                                sCondition += " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                        }
                        else
                        {
                            if (OperateFlag == "Like")
                            {
                                sCondition += " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                            }
                            else
                            {
                                sCondition += " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                        }
                    }
                    // The last row appends no RelType, so a relation saved on it is not written.
                    if (i != 0 && i == count - 1)
                    {
                        if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                        {
                            if (OperateFlag == "Like")
                            {
                                sCondition += " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                            }
                            else
                            {
                                sCondition += " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                            }
                        }
                        else
                        {
                            if (OperateFlag == "Like")
                            {
                                sCondition += " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                            }
                            else
                            {
                                sCondition += " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                            }
                        }
                    }
                }
                // Row 0 always begins with " and ", so cutting at 4 and 5 drops that word's
                // trailing space and puts the rest in parentheses, keeping an OR chain grouped.
                // For example, rows EMP.DEPT = A with OR and EMP.GRADE = B give " and( EMP.DEPT =
                // 'A'  OR   EMP.GRADE = 'B'  )".
                return sCondition.Substring(0, 4) + "(" + sCondition.Substring(5, sCondition.Length - 5) + ")";
            }
        }

        /// <summary>
        /// Builds the same filter text as the overload above, but on the class's DB connection.
        /// ColumnName and FieldValue are upper-cased, and empty or NULL date values become null
        /// tests.
        /// </summary>
        public string GetQueryCondition(ReportWriterProfileItem itemReportWriter, bool bWithTrans)
        {
            Library lb = new Library();

            string sPeriod = !string.IsNullOrEmpty(((LoginToken)HttpContext.Current.Session["LoginToken"]).Period) ? ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period : DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
            string sMonth = sPeriod.Substring(4, 2);
            string sYear = sPeriod.Substring(0, 4);
            DateTime fromDay = lb.ResetDateTime(sMonth, "01", sYear);
            DateTime endDay = lb.ResetDateTime(sMonth, lb.DaysInMonth(Convert.ToInt32(sMonth), Convert.ToInt32(sYear)).ToString(), sYear);

            //This is for mandatory system report no need to put report filter
            if (itemReportWriter.ReportId < -1)
            {
                // These are the same fixed system-report filters as in the other overload.
                if (itemReportWriter.ReportName == "ACTIVE") return " AND ((HIRED_DATE <= '" + endDay.ToString("MM-dd-yyyy") + "' AND TERMINATION_DATE >= '" + fromDay.ToString("MM-dd-yyyy") + "') OR (HIRED_DATE <= '" + endDay.ToString("MM-dd-yyyy") + "' AND TERMINATION_DATE IS NULL ))";
                if (itemReportWriter.ReportName == "ALL") return "";
                if (itemReportWriter.ReportName == "CONF") return " AND ((CONFIRM_DUE_DATE >= '" + fromDay.ToString("MM-dd-yyyy") + "') and (CONFIRM_DUE_DATE <= '" + endDay.ToString("MM-dd-yyyy") + "'))";
                if (itemReportWriter.ReportName == "HIRE") return " AND ((HIRED_DATE >= '" + fromDay.ToString("MM-dd-yyyy") + "') and (HIRED_DATE <= '" + endDay.ToString("MM-dd-yyyy") + "' ))";
                if (itemReportWriter.ReportName == "TERM") return " AND ((TERMINATION_DATE >= '" + fromDay.ToString("MM-dd-yyyy") + "') AND (TERMINATION_DATE <= '" + endDay.ToString("MM-dd-yyyy") + "' ))";
            }

            string sql = "SELECT * FROM REPORTDTL WHERE REPORTID = " + itemReportWriter.ReportId.ToString();
            // Loads into DB's dataset under the same ReportDtlTemp name the other overload uses.
            bool bOK = DB.OpenTable(sql, bWithTrans, "ReportDtlTemp");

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
                string sCondition = string.Empty;
                int count = DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;
                for (int i = 0; i < DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; i++)
                {
                    DataRow dr = DB.dbDataSet.Tables["ReportDtlTemp"].Rows[i];
                    string LeftFlag = (dr["LeftFlag"] != null && !string.IsNullOrEmpty(dr["LeftFlag"].ToString())) ? dr["LeftFlag"].ToString().Trim() : "";
                    string ColumnName = (dr["ColumnName"] != null && !string.IsNullOrEmpty(dr["ColumnName"].ToString())) ? dr["ColumnName"].ToString().Trim().ToUpper() : "";
                    string OperateFlag = (dr["OperateFlag"] != null && !string.IsNullOrEmpty(dr["OperateFlag"].ToString())) ? dr["OperateFlag"].ToString().Trim() : "";
                    string FieldType = (dr["FieldType"] != null && !string.IsNullOrEmpty(dr["FieldType"].ToString())) ? dr["FieldType"].ToString().Trim().ToUpper() : "";
                    // Upper-casing the value lets null in any case be recognized below. It also
                    // means string comparisons are written with the upper-cased text.
                    string FieldValue = (dr["FieldValue"] != null && !string.IsNullOrEmpty(dr["FieldValue"].ToString())) ? dr["FieldValue"].ToString().Trim().ToUpper() : "";
                    // Only DATETIME values other than NULL, empty or '' are parsed, and the parse
                    // reads the original row text rather than the upper-cased copy.
                    if (FieldType == "DATETIME" && FieldValue != "NULL" && FieldValue != "" && FieldValue != "''") FieldValue = (dr["FieldValue"] != null && !string.IsNullOrEmpty(dr["FieldValue"].ToString())) ? Convert.ToDateTime(dr["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy") : "01/01/1900";
                    string RightFlag = (dr["RightFlag"] != null && !string.IsNullOrEmpty(dr["RightFlag"].ToString())) ? dr["RightFlag"].ToString().Trim() : "";
                    string RelType = (dr["RelType"] != null && !string.IsNullOrEmpty(dr["RelType"].ToString())) ? dr["RelType"].ToString().Trim() : "";
                    string TableName = (dr["TableName"] != null && !string.IsNullOrEmpty(dr["TableName"].ToString())) ? dr["TableName"].ToString().Trim().ToUpper() : "";
                    if (RelType == "---") RelType = " ";
                    // The table and column are plain names, the brackets, operator and relation those the report writer's boxes and lists give; any other text gives no condition.
                    if (!IsReportWriterCondition(LeftFlag, TableName, ColumnName, OperateFlag, RightFlag, RelType))
                        return "";

                    // An empty or NULL date becomes a null test: = turns into IS, and any other
                    // operator into IS NOT. For example, TERMINATION_DATE with = and no value is
                    // first written as IS 'NULL'.
                    if (FieldType == "DATETIME" && (FieldValue == "NULL" || string.IsNullOrEmpty(FieldValue) || FieldValue == "''"))
                    {
                        FieldValue = "NULL";
                        OperateFlag = OperateFlag == "=" ? "IS" : "IS NOT";
                    }
                    else
                    {
                        FieldValue = FieldValue.Replace("'", "''"); //Handle special character
                    }

                    if (i == 0 && count == 1)
                    {
                        if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "CHAR" || FieldType == "NCHAR")
                        {
                            if (OperateFlag == "Like")
                            {
                                sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                            }
                            else
                            {
                                sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                            }
                        }
                        else if (FieldType == "DATETIME")
                        {
                            // A null date test reaches here as IS 'NULL' or IS NOT 'NULL', because
                            // IS is not Like, and is unquoted after the loop.
                            sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                        }
                        else
                        {
                            if (OperateFlag == "Like")
                            {
                                sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                            }
                            else
                            {
                                sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                            }
                        }
                    }

                    if (i == 0 && count > 1 && i != count - 1)
                    {
                        if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                        {
                            if (OperateFlag == "Like")
                            {
                                sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                            }
                            else
                            {
                                sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                        }
                        else
                        {
                            if (OperateFlag == "Like")
                            {
                                sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                            }
                            else
                            {
                                sCondition += " and " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                        }
                    }
                    if (i != 0 && i != count - 1)
                    {
                        if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                        {
                            if (OperateFlag == "Like")
                            {
                                sCondition += " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                            }
                            else
                            {
                                sCondition += " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                        }
                        else
                        {
                            if (OperateFlag == "Like")
                            {
                                sCondition += " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                            }
                            else
                            {
                                sCondition += " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                        }
                    }
                    if (i != 0 && i == count - 1)
                    {
                        if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                        {
                            if (OperateFlag == "Like")
                            {
                                sCondition += " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                            }
                            else
                            {
                                sCondition += " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                            }
                        }
                        else
                        {
                            if (OperateFlag == "Like")
                            {
                                sCondition += " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                            }
                            else
                            {
                                sCondition += " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                            }
                        }
                    }
                }
                // Removes the quotes the branches put around NULL, so IS 'NULL' becomes IS NULL
                // and IS NOT 'NULL' becomes IS NOT NULL. The earlier steps are needed: without
                // upper-casing or the operator swap, these replacements would not match.
                sCondition = sCondition.Replace("IS 'NULL'", "IS NULL").Replace("IS NOT 'NULL'", "IS NOT NULL");
                // Uses the same " and(" wrapping as the other overload.
                return sCondition.Substring(0, 4) + "(" + sCondition.Substring(5, sCondition.Length - 5) + ")";
            }
        }

        // A saved condition row holds plain table and column names, and the brackets, operator and relation that the
        // report writer's boxes and lists give.
        private static bool IsReportWriterCondition(string leftFlag, string tableName, string columnName, string operateFlag, string rightFlag, string relType)
        {
            // Joins the six fields with | and matches the whole string, case-insensitively.
            // leftFlag may hold only spaces and (, and table and column only word characters. The
            // operator must be =, <>, >, >=, <, <=, Like or empty, rightFlag only spaces and ),
            // and relType optional spaces then AND, OR or nothing. So (|EMP|DEPT|=||AND passes, a
            // column with a space or dot fails, and empty table and column names pass.
            return Regex.IsMatch(leftFlag + "|" + tableName + "|" + columnName + "|" + operateFlag + "|" + rightFlag + "|" + relType, @"^[\s(]*\|\w*\|\w*\|(=|<>|>=?|<=?|Like|)\|[\s)]*\|\s*(AND|OR|)$", RegexOptions.IgnoreCase);
        }
    }
}
