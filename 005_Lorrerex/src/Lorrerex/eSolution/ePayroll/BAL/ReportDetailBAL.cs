/*
 * Builds SQL WHERE fragments that narrow a query on EMPLOYEE from saved report conditions, and
 * saves, copies, deletes and audits those saved reports through the DAL classes. Each condition
 * row (brackets, table, column, operator, type, value and AND/OR relation) is read, checked by
 * IsReportWriterCondition, quoted and appended. Conditions on EMPSERV, and in two of the builders
 * also EMPLOYMT, become EMPLOYEE.EMP_NO IN subqueries, and the finished text is rewritten from '
 * AND ...' to ' AND(...)'. Most methods share the dbconn field: when it is null they open a
 * connection from the access token and close and reset it in finally, otherwise they use the
 * caller's connection and leave it open. That lets InsertQueryExpert, SaveAsQueryExpert,
 * DeleteQueryReport and InsertChild call QueryBuilder on their own connection and transaction, and
 * saving a multi-level user report also copies its rows down a supervisor chain.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.PayrollCore;
using Lorrerex.WebUtil;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportDetailBAL : BaseBAL, EpayrollServiceLibrary.IReportDetailBAL
    {
        /// <summary>
        /// Sets no connection, so each method below that finds dbconn null opens one from the
        /// access token it is given and closes it again before returning.
        /// </summary>
        public ReportDetailBAL()
        {

        }
        /// <summary>
        /// Passing a connection makes the methods below work on it, and on any transaction already
        /// open on it, instead of opening their own. Because their IsDispose flag then stays false,
        /// they never close it, so the caller keeps ownership of its lifetime and its commit or
        /// rollback.
        /// </summary>
        public ReportDetailBAL(DbConnect dbconnect)
            : base(dbconnect)
        {
            // dbconn is the field that the null checks below read, so it is assigned here directly
            // as well as being handed to the base constructor.
            this.dbconn = dbconnect;
        }
        /// <summary>
        /// Returns the WHERE fragment that selects employees for a report in one pay period. There
        /// are three sources, tried in order: a fixed date filter for the preset reports, then the
        /// report's stored query string, then a string built from its detail rows. A report with no
        /// stored string and no detail rows yields an empty string, so the caller adds no filter at
        /// all.
        /// </summary>
        public string GetQuerySelectionbyReportMainandPeriod(ReportMain reportmain, Period period, AccessToken accesstoken)
        {
            // Derived up front from the access token, although only the connection-opening path
            // further down consumes it.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            // The period value must start with a four-digit year followed by a two-digit month,
            // e.g. 202403; the full text is also placed inside the EMPSERV subqueries as the
            // PERIOD literal.
            string sPeriod = period.Value;
            // Substring(4, 2) takes the month and Substring(0, 4) the year, so a value shorter
            // than six characters throws here, before any query is run or connection opened.
            string sMonth = sPeriod.Substring(4, 2);
            string sYear = sPeriod.Substring(0, 4);
            DateTime startDate = new DateTime(int.Parse(sYear), int.Parse(sMonth), 1);
            // The last day of the month is the first of the next month minus one day: for 202402
            // startDate is 2024-02-01 and endDate 2024-02-29, for 202403 it is 2024-03-01 to
            // 2024-03-31.
            DateTime endDate = startDate.AddMonths(1).AddDays(-1);

            // Report IDs below -1 are matched by name against five fixed selections built from the
            // month window only, with no database access. A name other than those five falls
            // through to the stored-query lookup below, just as an ordinary report ID does.
            if (reportmain.ID < -1)
            {

                // ACTIVE keeps anyone hired by the last day of the month who either has no
                // termination date or left on or after the first day, so for 202403 someone
                // terminated on 2024-03-10 is still included. ALL returns an empty filter. CONF,
                // HIRE and TERM keep employees whose CONFIRM_DUE_DATE, HIRED_DATE or
                // TERMINATION_DATE falls inside the month, both ends inclusive. All dates are
                // written as yyyy-MM-dd literals.
                if (reportmain.Name == "ACTIVE")
                    return " AND ((EMPLOYEE.HIRED_DATE <= '" + endDate.ToString("yyyy-MM-dd") + "' AND EMPLOYEE.TERMINATION_DATE >= '" + startDate.ToString("yyyy-MM-dd") + "') OR (EMPLOYEE.HIRED_DATE <= '" + endDate.ToString("yyyy-MM-dd") + "' AND EMPLOYEE.TERMINATION_DATE IS NULL )) ";
                else if (reportmain.Name == "ALL")
                    return "";
                else if (reportmain.Name == "CONF")
                    return " AND ((EMPLOYEE.CONFIRM_DUE_DATE >= '" + startDate.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.CONFIRM_DUE_DATE <= '" + endDate.ToString("yyyy-MM-dd") + "')) ";
                else if (reportmain.Name == "HIRE")
                    return " AND ((EMPLOYEE.HIRED_DATE >= '" + startDate.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.HIRED_DATE <= '" + endDate.ToString("yyyy-MM-dd") + "' )) ";
                else if (reportmain.Name == "TERM")
                    return " AND ((EMPLOYEE.TERMINATION_DATE >= '" + startDate.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.TERMINATION_DATE <= '" + endDate.ToString("yyyy-MM-dd") + "' )) ";


            }

            // ReportDetailDAL supplies the condition rows and ReportMainDAL the stored query
            // string; both are handed the dbconn chosen below.
            ReportDetailDAL da = new ReportDetailDAL();
            ReportMainDAL daRM = new ReportMainDAL();

            // These locals are overwritten for every detail row, while sResult collects the
            // fragment across all rows.
            string sResult = string.Empty, sLeftFlag, sColumnName, sOperator, sFieldType, sFieldValue, sRightFlag, sTableName, sReltype;
            DataTable dt = new DataTable();
            bool IsDispose = false;
            try
            {
                // A caller's connection is given the token's IsEncrypt setting as well, because
                // DecryptColumn reads dbconn.IsEncrypt for every EMPSERV condition in the loop.
                if (dbconn != null) dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    // IsDispose records that this method created the connection, so finally closes
                    // it and sets dbconn back to null; a transaction is also begun on the new
                    // connection.
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbtoken);
                    dbconn.TransBegin();
                }
                ReportCodeM obj = new ReportCodeM();
                obj.REPORTID = reportmain.ID;
                // A report whose stored query string is not blank returns that string as it is,
                // skipping the detail rows, the NULL rewrite and the bracket wrapping at the end;
                // finally still closes an owned connection on this early return.
                sResult = daRM.GetQueryStringByReportID(obj, dbconn);
                if (sResult.Trim() != string.Empty)
                {
                    return sResult;
                }
                // Only reached when no stored string exists; the rows are processed in the order
                // returned, and that order decides which row gets the leading AND and which one
                // drops its relation.
                dt = da.LoadReportDetailID(reportmain, dbconn);

                // No rows means no extra filter. Returning here also keeps the wrapping at the end
                // from running on a string shorter than five characters, which Substring would
                // reject.
                int iNoRow = dt.Rows.Count;
                if (iNoRow == 0)
                {
                    return "";
                }


                // A condition on EMPSERV is written as a subquery over EMPSERV rows of the same
                // period. FIRSTNORMAL carries the leading AND for the first row, NOFIRSTNORMAL
                // leaves it out for later rows, and every branch that uses either prefix closes
                // the bracket it opens with ' ) '.
                string FIRSTNORMAL = " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + sPeriod + "' AND ";
                string NOFIRSTNORMAL = " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + sPeriod + "' AND ";
                // ix and iNoRow alone decide which of the four position blocks below writes the
                // current row.
                for (int ix = 0; ix < iNoRow; ix++)
                {
                    DataRow dr = dt.Rows[ix];
                    // Each column is trimmed, and a null or empty value becomes an empty string; a
                    // database NULL reads as DBNull, whose ToString() is empty, so it ends up as
                    // an empty string too.
                    sLeftFlag = (dr["LeftFlag"] != null && !string.IsNullOrEmpty(dr["LeftFlag"].ToString())) ? dr["LeftFlag"].ToString().Trim() : "";
                    sColumnName = (dr["ColumnName"] != null && !string.IsNullOrEmpty(dr["ColumnName"].ToString())) ? dr["ColumnName"].ToString().Trim() : "";
                    sOperator = (dr["OperateFlag"] != null && !string.IsNullOrEmpty(dr["OperateFlag"].ToString())) ? dr["OperateFlag"].ToString().Trim() : "";
                    // FieldType is upper-cased so that the type comparisons below match whatever
                    // case is stored, e.g. nvarchar and NVARCHAR take the same branch.
                    sFieldType = (dr["FieldType"] != null && !string.IsNullOrEmpty(dr["FieldType"].ToString())) ? dr["FieldType"].ToString().Trim().ToUpper() : "";
                    sFieldValue = (dr["FieldValue"] != null && !string.IsNullOrEmpty(dr["FieldValue"].ToString())) ? dr["FieldValue"].ToString().Trim() : "";

                    // A real date value is normalised before use; the literal NULL, an empty value
                    // and the two-quote text '' are left for the NULL handling further down.
                    if (sFieldType == "DATETIME" && sFieldValue != "NULL" && !string.IsNullOrEmpty(sFieldValue) && sFieldValue.Trim() != "''")
                    {
                        DateTime dtstart;
                        // A slash at index 1 or later selects d/M/yyyy, anything else yyyy-MM-dd;
                        // a value in neither form makes ParseExact throw, and the exception leaves
                        // the method through the catch below.
                        if (sFieldValue.IndexOf("/") > 0)
                            dtstart = DateTime.ParseExact(sFieldValue, "d/M/yyyy", CultureInfo.InvariantCulture);
                        else
                            dtstart = DateTime.ParseExact(sFieldValue, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        // Written as MM/dd/yyyy, so both 5/3/2024 and 2024-03-05 become 03/05/2024
                        // in the condition literal.
                        sFieldValue = dtstart.ToString("MM/dd/yyyy");
                    }
                    sRightFlag = (dr["RightFlag"] != null && !string.IsNullOrEmpty(dr["RightFlag"].ToString())) ? dr["RightFlag"].ToString().Trim() : "";
                    // The table name is upper-cased, so the EMPSERV comparisons below match
                    // however the name is stored.
                    sTableName = (dr["TableName"] != null && !string.IsNullOrEmpty(dr["TableName"].ToString())) ? dr["TableName"].ToString().Trim().ToUpper() : "";
                    sReltype = (dr["RelType"] != null && !string.IsNullOrEmpty(dr["RelType"].ToString())) ? dr["RelType"].ToString().Trim() : "";

                    // The relation --- stands for no relation; a single space keeps the
                    // concatenation below well spaced without adding AND or OR.
                    if (sReltype == "---")
                    {
                        sReltype = " ";
                    }
                    // The table and column are plain names, the brackets, operator and relation those the report writer's boxes and lists give; any other text fails the query.
                    if (!IsReportWriterCondition(sLeftFlag, sTableName, sColumnName, sOperator, sRightFlag, sReltype))
                        throw new Exception("Invalid Query.");

                    // An empty or NULL date becomes the text NULL with a blank operator, so the
                    // branches below write column followed by 'NULL', which the Replace after the
                    // loop turns into column IS NULL. The operator is blanked after the check
                    // above, which the check would accept anyway.
                    if (sFieldType == "DATETIME" && (sFieldValue == "NULL" || string.IsNullOrEmpty(sFieldValue) || sFieldValue == "''"))
                    {
                        sFieldValue = "NULL";
                        sOperator = " ";
                    }
                    else
                    {
                        // Every other value has each single quote doubled so it stays inside the
                        // literal the branches add, e.g. it's is written as 'it''s'.
                        sFieldValue = sFieldValue.Replace("'", "''");
                    }

                    // Exactly one of the four position blocks runs per row: the only row, the
                    // first of several, a middle row, or the last of several. The first two begin
                    // with ' AND ' (FIRSTNORMAL also begins with it), the others with a space,
                    // since the row before already ended with its relation. Two rows SEX = M with
                    // AND and GRADE = A give, spacing aside, ' AND( EMPLOYEE.SEX = 'M' AND
                    // EMPLOYEE.GRADE = 'A' )' after the final wrap.
                    if (ix == 0 && iNoRow == 1)
                    {
                        // With a single row no relation is appended. The four character types and
                        // the final else produce the same text; only the EMPSERV test and the Like
                        // test change what is written.
                        if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                        {
                            // Like wraps the value in percent signs on both sides, so a value of
                            // AB becomes the pattern '%AB%' and matches any text containing AB.
                            if (sOperator == "Like")
                            {
                                // EMPSERV columns pass through DecryptColumn and sit inside the
                                // FIRSTNORMAL subquery, whose bracket is closed by ' ) '; other
                                // tables are compared directly as TABLE.COLUMN on the outer query.
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    sResult = sResult + FIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) ";
                                else
                                    sResult = sResult + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                // Any operator other than Like compares against the value as a
                                // plain quoted literal.
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    sResult = sResult + FIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                                else
                                    sResult = sResult + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                            }
                        }
                        else if (sFieldType == "DATETIME")
                        {
                            // A lone date row has its own branch without a Like form; the value is
                            // either MM/dd/yyyy or NULL with a blank operator at this point.
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                sResult = sResult + FIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                            else
                                sResult = sResult + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                        }
                        else
                        {
                            // Any FieldType not matched above, including an empty one, lands here
                            // and is written exactly like the character types.
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    sResult = sResult + FIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) ";
                                else
                                    sResult = sResult + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    sResult = sResult + FIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                                else
                                    sResult = sResult + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                            }

                        }
                    }

                    // First of several rows: as for a single row, but the row's relation (AND, OR
                    // or the space from ---) is appended so that the next row's text can follow
                    // directly. The first-row condition iNoRow > 1 already rules out ix being the
                    // last index. DATETIME joins the character types here.
                    if (ix == 0 && iNoRow > 1 && ix != iNoRow - 1)
                    {
                        if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                        {
                            if (sOperator == "Like")
                            {
                                // For an EMPSERV row the relation goes after the subquery's
                                // closing bracket, so the next condition is joined to the whole IN
                                // (...) test rather than to the column comparison inside it.
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    sResult = sResult + FIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt)  + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    sResult = sResult + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " " + sReltype + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    sResult = sResult + FIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    sResult = sResult + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " " + sReltype + " ";
                            }
                        }
                        else
                        {
                            // Types outside the character and date list give the same text as that
                            // list; the branch split only mirrors the one above.
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    sResult = sResult + FIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    sResult = sResult + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " " + sReltype + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    sResult = sResult + FIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    sResult = sResult + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " " + sReltype + " ";
                            }
                        }
                    }

                    // Middle rows start with a space instead of AND because the previous row ended
                    // with its own relation; for EMPSERV, NOFIRSTNORMAL is the subquery text
                    // without the leading AND.
                    if (ix != 0 && ix != iNoRow - 1)
                    {
                        if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                        {
                            if (sOperator == "Like")
                            {
                                // With period 202403, column CODE, Like, value AB and relation OR,
                                // this writes, spacing aside, EMPLOYEE.EMP_NO IN (SELECT DISTINCT
                                // EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND
                                // EMPSERV.PERIOD='202403' AND EMPSERV.CODE Like '%AB%' ) OR.
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    sResult = sResult + NOFIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    sResult = sResult + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " " + sReltype + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    sResult = sResult + NOFIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    sResult = sResult + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " " + sReltype + " ";
                            }
                        }
                        else
                        {
                            // Other types are handled exactly like the character and date types in
                            // the middle position.
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    sResult = sResult + NOFIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    sResult = sResult + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " " + sReltype + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    sResult = sResult + NOFIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    sResult = sResult + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " " + sReltype + " ";
                            }
                        }
                    }

                    // Last of several rows: conditions on other tables drop the relation so the
                    // fragment ends on the value and right bracket, while EMPSERV conditions still
                    // append sReltype after their closing ' ) '.
                    if (ix != 0 && ix == iNoRow - 1)
                    {
                        if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                        {
                            if (sOperator == "Like")
                            {
                                // The last EMPSERV row uses NOFIRSTNORMAL like a middle row,
                                // because the leading AND was written by the first row.
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    sResult = sResult + NOFIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    sResult = sResult + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    sResult = sResult + NOFIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    sResult = sResult + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                            }
                        }
                        else
                        {
                            // The final else repeats the same last-row text for types outside the
                            // character and date list.
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    sResult = sResult + NOFIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    sResult = sResult + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    sResult = sResult + NOFIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt)  + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    sResult = sResult + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown after finally has run, so an owned connection is
                // closed and dbconn reset whatever failed.
                throw ex;
            }
            finally
            {
                // Only a connection created in this method is closed; a caller's connection stays
                // open and in the caller's hands.
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

            // The date NULL case writes 'NULL' in quotes after a blank operator; replacing it with
            // IS NULL yields, e.g., EMPLOYEE.TERMINATION_DATE IS NULL.
            sResult = sResult.Replace("'NULL'", "IS NULL");

            // The first five characters, always ' AND ' because every first-row branch starts with
            // it, become ' AND(' and a closing ')' is added, so all conditions form one term of
            // the caller's WHERE: ' AND  EMPLOYEE.SEX = 'M'  ' becomes ' AND( EMPLOYEE.SEX = 'M'
            // )'.
            return sResult.Substring(0, 4) + "(" + sResult.Substring(5, sResult.Length - 5) + ")";
        }

        /// <summary>
        /// Runs DeleteReportDetailByFilter for the report and type string on dbconn and returns the
        /// DAL's bool unchanged; false is returned only if the DAL returns false, since exceptions
        /// are rethrown.
        /// </summary>
        public bool DeleteReportDetailByFilter(ReportMain ReportObj, String sType, AccessToken AccessObj)
        {
            bool bResult = false;
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {

                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                // No transaction is begun on a connection opened here, so the DAL call stands
                // alone unless a caller's connection already has one open.
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                bResult = dalRM.DeleteReportDetailByFilter(ReportObj, sType, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Hands the report and the type string to the DAL import on dbconn and returns its bool;
        /// on failure the exception passes out after an owned connection is closed.
        /// </summary>
        public bool ImportToRptDtlTable(ReportMain ReportObj, String sType, AccessToken AccessObj)
        {
            bool bResult = false;
            string sResult = string.Empty;
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                bResult = dalRM.ImportToRptDtlTable(ReportObj, sType, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Returns the FIELDID of the first row the DAL returns for this detail and type, or 0 when
        /// the table is null or empty.
        /// </summary>
        public int GetNearID(ReportDetail DetailObj, String sType, AccessToken AccessObj)
        {
            int iResult = 0;
            string sResult = string.Empty;
            DataTable dt = new DataTable();
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                dt = dalRM.GetNearID(DetailObj, sType, dbconn);
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    // int.Parse needs FIELDID to hold integer text; a DBNull value reads as an
                    // empty string and makes it throw.
                    iResult = int.Parse(dr["FIELDID"].ToString());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return iResult;
        }

        /// <summary>
        /// Forwards the detail together with iTop and iBottom to the DAL and returns its bool; no
        /// transaction is begun here, so on an owned connection the DAL's statements are not
        /// grouped by this method.
        /// </summary>
        public bool AdjustColumnID(ReportDetail DetailObj, int iTop, int iBottom, AccessToken AccessObj)
        {
            bool bResult = false;
            DataTable dt = new DataTable();
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                bResult = dalRM.AdjustColumnID(DetailObj, iTop, iBottom, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Wraps the single DataTable the DAL returns as the first table of a new DataSet;
        /// Tables.Add throws if that table already belongs to another DataSet.
        /// </summary>
        public DataSet GetQueryExpertDetailReportID(ReportMain ReportObj, AccessToken AccessObj)
        {
            DataSet ds = new DataSet();
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {

                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                ds.Tables.Add(dalRM.GetQueryExpertDetailReportID(ReportObj, dbconn));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }
        /// <summary>
        /// Forwards the detail, the period and the sDataTable text to the DAL and returns its bool
        /// unchanged.
        /// </summary>
        public bool OpenQueryReport(ReportDetail DetailObj, Period PeriodObj, string sDataTable, AccessToken AccessObj)
        {
            bool bResult = false;
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                bResult = dalRM.OpenQueryReport(DetailObj, PeriodObj, sDataTable, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return bResult;
        }
        /// <summary>
        /// The DataSet the DAL builds for the period and cycle replaces the empty one created first
        /// and is returned as it is.
        /// </summary>
        public DataSet GetBatchByPeriodAndCycle(Period PeriodObj, Cycle CycleObj, AccessToken AccessObj)
        {
            DataSet ds = new DataSet();
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                ds = dalRM.GetBatchByPeriodAndCycle(PeriodObj, CycleObj, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// The DAL takes the cycle before the period, the reverse of this method's parameter order,
        /// so the two are swapped in the call.
        /// </summary>
        public DataSet GetReportIDByBatchID(String sBatchID, Period PeriodObj, Cycle CycleObj, AccessToken AccessObj)
        {
            DataSet ds = new DataSet();
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                ds = dalRM.GetReportIDByBatchID(sBatchID, CycleObj, PeriodObj, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// bEmpServ is passed straight through to the DAL together with the code master object.
        /// </summary>
        public DataSet GetQueryReportCodeM(ReportCodeMaster CodeObj, Boolean bEmpServ, AccessToken AccessObj)
        {
            DataSet ds = new DataSet();
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {

                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                ds = dalRM.GetQueryReportCodeM(CodeObj, bEmpServ, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }
        /// <summary>
        /// SortField and SortDirect are forwarded to the DAL unchanged and its DataSet returned.
        /// </summary>
        public DataSet GetQueryReportCodeM_Sort(String SortField, String SortDirect, AccessToken AccessObj)
        {
            DataSet ds = new DataSet();
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                ds = dalRM.GetQueryReportCodeM_Sort(SortField, SortDirect, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Like GetQueryExpertDetailReportID, places the one table from the DAL into a new DataSet.
        /// </summary>
        public DataSet GetQueryExpertDtl(ReportDetail DetailObj, AccessToken AccessObj)
        {
            DataSet ds = new DataSet();
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {

                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                ds.Tables.Add(dalRM.GetQueryExpertDtl(DetailObj, dbconn));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }
        /// <summary>
        /// Forwards the detail to the DAL update and returns its bool; on an owned connection no
        /// transaction wraps it.
        /// </summary>
        public bool UpdateReportDetailByQueryFilter(ReportDetail DetailObj, AccessToken AccessObj)
        {
            bool bResult = false;
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {

                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                bResult = dalRM.UpdateReportDetailByQueryFilter(DetailObj, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Returns the DataSet the DAL yields for the code master, replacing the empty one created
        /// first.
        /// </summary>
        public DataSet GetQueryExpertReportCodeM_ID(ReportCodeMaster CodeObj, AccessToken AccessObj)
        {
            DataSet ds = new DataSet();
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                ds = dalRM.GetQueryExpertReportCodeM_ID(CodeObj, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns the DAL's integer as it is; the 0 set first is only kept if the DAL call never
        /// completes, in which case the exception is rethrown instead.
        /// </summary>
        public int GetQueryExpertDetailFieldID(ReportDetail DetailObj, AccessToken AccessObj)
        {
            int iResult = 0;
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {

                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                iResult = dalRM.GetQueryExpertDetailFieldID(DetailObj, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return iResult;
        }

        /// <summary>
        /// sFlag is passed with the detail to the DAL insert, and the DAL's bool is returned.
        /// </summary>
        public bool InsertReportDetailTable(ReportDetail DetailObj, String sFlag, AccessToken AccessObj)
        {
            bool bResult = false;
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {

                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                bResult = dalRM.InsertReportDetailTable(DetailObj, sFlag, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return bResult;
        }
        /// <summary>
        /// Wraps the DAL's table for the detail as the first table of a new DataSet, as
        /// GetQueryExpertDtl does.
        /// </summary>
        public DataSet GetQueryExpertDtl_ID(ReportDetail DetailObj, AccessToken AccessObj)
        {
            DataSet ds = new DataSet();
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {

                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                ds.Tables.Add(dalRM.GetQueryExpertDtl_ID(DetailObj, dbconn));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Deletes through the DAL and returns its bool; no transaction is begun on an owned
        /// connection.
        /// </summary>
        public bool DeleteReportCodeDetail(ReportDetail DetailObj, AccessToken AccessObj)
        {
            bool bResult = false;
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                bResult = dalRM.DeleteReportCodeDetail(DetailObj, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return bResult;
        }
        /// <summary>
        /// Inserts the report main record through ReportDetailDAL rather than ReportMainDAL and
        /// returns the DAL's bool.
        /// </summary>
        public bool InsertReportMainTable(ReportMain MainObj, AccessToken AccessObj)
        {
            bool bResult = false;
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                bResult = dalRM.InsertReportMainTable(MainObj, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return bResult;
        }
        /// <summary>
        /// Returns the DataSet the DAL builds for the detail and the period.
        /// </summary>
        public DataSet GetQueryReport(ReportDetail DetailObj, Period PeriodObj, AccessToken AccessObj)
        {
            DataSet ds = new DataSet();
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                ds = dalRM.GetQueryReport(DetailObj, PeriodObj, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }
        /// <summary>
        /// Takes a ReportDetail where ImportToRptDtlTable takes a ReportMain, and calls the
        /// matching DAL method with the type string.
        /// </summary>
        public bool ImportToReportDtlTable(ReportDetail DetailObj, String sType, AccessToken AccessObj)
        {
            bool bResult = false;
            ReportDetailDAL dalRM = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                bResult = dalRM.ImportToReportDtlTable(DetailObj, sType, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Calls the same DAL delete as DeleteReportDetailByFilter with an empty type string and
        /// discards the bool it returns.
        /// </summary>
        public void Delete(ReportMain ReportObj, AccessToken AccessObj)
        {
            ReportDetailDAL obj1 = new ReportDetailDAL();
            String sType = "";
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                obj1.DeleteReportDetailByFilter(ReportObj, sType, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Builds the WHERE fragment for a saved query expert report from its detail rows and sets
        /// IsUseEmpServ when any row is on EMPSERV. Unlike the period selection above it takes the
        /// period from obj.PERIOD, also turns EMPLOYMT conditions into subqueries, accepts NULL as
        /// a value with = or &lt;&gt;, and writes dates as yyyy-MM-dd. Returns an empty string when
        /// the report has no detail rows.
        /// </summary>
        public string QueryBuilder(ReportCodeM obj, ref bool IsUseEmpServ, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            // Reset first so the flag reflects only this report, even when the caller reuses one
            // variable across reports as FixedQueryExpert does; with no rows it stays false.
            IsUseEmpServ = false;
            ReportCodeMasterDAL da = new ReportCodeMasterDAL();
            string query = string.Empty;
            DataTable dt;
            bool IsDispose = false;

            try
            {
                // The encrypt setting must be on dbconn before the loop, because DecryptColumn
                // reads dbconn.IsEncrypt for EMPSERV and EMPLOYMT columns.
                if (dbconn != null) dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    // No transaction is begun on a connection opened here; callers that need the
                    // rebuild inside their transaction set dbconn before calling.
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbtoken);
                }

                // The condition rows come from ReportCodeMasterDAL for obj's report; when dbconn
                // came from a caller inside a transaction, rows inserted there moments before are
                // read too.
                dt = da.GetReportDetailByReportID(obj, dbconn);

                int iNoRow = dt.Rows.Count;
                if (iNoRow == 0)
                {
                    return "";
                }
                // The EMPSERV prefixes restrict the subquery to obj.PERIOD, while the EMPLOYMT
                // ones carry no period condition. Each prefix opens a bracket that the row's
                // branch closes with ' ) ', and only the FIRST variants start with AND.
                string FIRSTNORMAL = " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + obj.PERIOD + "' AND ";
                string NOFIRSTNORMAL = " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + obj.PERIOD + "' AND ";
                string FIRSTNORMALMT = " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPLOYMT WHERE EMPLOYMT.EMP_NO <> '' AND ";
                string NOFIRSTNORMALMT = " EMPLOYEE.EMP_NO IN(SELECT DISTINCT EMP_NO FROM EMPLOYMT WHERE EMPLOYMT.EMP_NO <> '' AND ";

                for (int ix = 0; ix < iNoRow; ix++)
                {
                    DataRow dr = dt.Rows[ix];
                    string sLeftFlag = (dr["LeftFlag"] != null && !string.IsNullOrEmpty(dr["LeftFlag"].ToString())) ? dr["LeftFlag"].ToString().Trim() : "";
                    string sColumnName = (dr["ColumnName"] != null && !string.IsNullOrEmpty(dr["ColumnName"].ToString())) ? dr["ColumnName"].ToString().Trim() : "";
                    string sOperator = (dr["OperateFlag"] != null && !string.IsNullOrEmpty(dr["OperateFlag"].ToString())) ? dr["OperateFlag"].ToString().Trim() : "";
                    string sFieldType = (dr["FieldType"] != null && !string.IsNullOrEmpty(dr["FieldType"].ToString())) ? dr["FieldType"].ToString().Trim().ToUpper() : "";
                    string sFieldValue = (dr["FieldValue"] != null && !string.IsNullOrEmpty(dr["FieldValue"].ToString())) ? dr["FieldValue"].ToString().Trim() : "";
                    
                    // A value of NULL in any case is upper-cased and needs = or <>, which become
                    // IS and IS NOT; any other operator throws, and the catch below logs and
                    // rethrows it. The branches then quote it as 'NULL', and the Replace after the
                    // loop strips the quotes, so STATUS = NULL ends as STATUS IS NULL.
                    if (sFieldValue.ToUpper() == "NULL")
                    {
                        sFieldValue = sFieldValue.ToUpper();
                        if (sOperator == "=")
                            sOperator = " IS ";
                        else if (sOperator == "<>")
                            sOperator = " IS NOT ";
                        else
                            throw new Exception("Only allow 'Equal to' or 'Not equal to' operation for NULL value");
                    }

                    // A date value must be d/M/yyyy. It is parsed, written with the current
                    // culture, read back and re-parsed as a UTC date, then formatted as
                    // yyyy-MM-dd, so 5/3/2024 becomes 2024-03-05. Because the date is taken as
                    // UTC, the DateTimeOffset has offset zero and the calendar day does not move.
                    // Any other format throws into the catch below.
                    if (sFieldType == "DATETIME" && sFieldValue.ToUpper() != "NULL" && !string.IsNullOrEmpty(sFieldValue) && sFieldValue.Trim() != "''")
                    {
                        sFieldValue = DateTime.ParseExact(sFieldValue, "d/M/yyyy", CultureInfo.InvariantCulture).ToString();
                        DateTime dtLocal = DateTime.ParseExact(Convert.ToDateTime(sFieldValue).ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                        DateTimeOffset dtUTC = (DateTimeOffset)(new DateTimeOffset(dtLocal));
                        sFieldValue = dtUTC.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    }

                    string sRightFlag = (dr["RightFlag"] != null && !string.IsNullOrEmpty(dr["RightFlag"].ToString())) ? dr["RightFlag"].ToString().Trim() : "";
                    string sTableName = (dr["TableName"] != null && !string.IsNullOrEmpty(dr["TableName"].ToString())) ? dr["TableName"].ToString().Trim().ToUpper() : "";
                    string sReltype = (dr["RelType"] != null && !string.IsNullOrEmpty(dr["RelType"].ToString())) ? dr["RelType"].ToString().Trim() : "";

                    // --- becomes a single space, so a row without a relation adds only whitespace
                    // between conditions.
                    if (sReltype == "---")
                    {
                        sReltype = " ";
                    }
                    // The table and column are plain names, the brackets, operator and relation those the report writer's boxes and lists give (IS / IS NOT stand for = / <> before NULL); any other text fails the query.
                    if (!IsReportWriterCondition(sLeftFlag, sTableName, sColumnName, sOperator, sRightFlag, sReltype, true))
                        throw new Exception("Invalid Query.");

                    // Quotes are doubled only for a real value; NULL, an empty value and the text
                    // '' are left exactly as read.
                    if (sFieldValue.ToUpper() != "NULL" && !string.IsNullOrEmpty(sFieldValue) && sFieldValue != "''")
                        sFieldValue = sFieldValue.Replace("'", "''");

                    // The same four exclusive position cases as in the period selection, with a
                    // third table choice: EMPLOYMT rows use the EMPLOYMT subquery prefixes and,
                    // like EMPSERV rows, pass their column through DecryptColumn.
                    if (ix == 0 && iNoRow == 1)
                    {
                        if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                        {
                            // Only the exact text Like gets the percent-sign wrapping, e.g. value
                            // 12 is written as '%12%'; every other operator uses the plain quoted
                            // value.
                            if (sOperator == "Like")
                            {
                                // EMPSERV conditions are matched inside the period-bound subquery,
                                // EMPLOYMT conditions inside the period-free one, and any other
                                // table directly on the outer query.
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                            }
                        }
                        else if (sFieldType == "DATETIME")
                        {
                            // A lone date condition on EMPSERV compares CONVERT(DATE, column), so
                            // any time part of the stored value is dropped before it is matched
                            // with the yyyy-MM-dd literal. On other tables the column goes through
                            // DecryptColumn, which leaves names without the salary markers
                            // unchanged.
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                query = query + FIRSTNORMAL + sLeftFlag + " CONVERT(DATE," + sTableName + "." + sColumnName + ") " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                            else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                            else
                                query = query + " AND " + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                        }
                        else
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                            }
                        }
                    }

                    // First of several rows: DATETIME shares the character branch here, so an
                    // EMPSERV date column is not wrapped in CONVERT(DATE, ...) as it is when it is
                    // the only row; the relation is appended after the value or after the subquery
                    // bracket.
                    if (ix == 0 && iNoRow > 1 && ix != iNoRow - 1)
                    {
                        if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                        {
                            if (sOperator == "Like")
                            {
                                // For the subquery tables the relation follows ' ) ', so AND or OR
                                // joins the whole IN (...) test to the next condition.
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " " + sReltype + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " " + sReltype + " ";

                            }
                        }
                        else
                        {
                            // Types outside the character and date list produce the same text as
                            // that list in this position.
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " "+ sReltype + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " " + sReltype + " ";
                            }
                        }
                    }

                    // Middle rows omit the leading AND and use NOFIRSTNORMAL or NOFIRSTNORMALMT,
                    // because the previous row ended with its relation; each appends its own
                    // relation for the next row.
                    if (ix != 0 && ix != iNoRow - 1)
                    {
                        if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + NOFIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " )" + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " " + sReltype + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + NOFIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " " + sReltype + " ";
                            }
                        }
                        else
                        {
                            // Other types repeat the middle-row text of the character and date
                            // branch.
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + NOFIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " " + sReltype + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + NOFIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";

                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " " + sReltype + " ";
                            }
                        }
                    }

                    // Last of several rows: other tables drop the relation, while EMPSERV and
                    // EMPLOYMT rows still append theirs after ' ) '; for EMPSERV the tail check
                    // after this block cuts a trailing AND or OR.
                    if (ix != 0 && ix == iNoRow - 1)
                    {
                        if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + NOFIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " )" + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + NOFIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                            }
                        }
                        else
                        {
                            // The final else writes the same last-row text for types outside the
                            // character and date list.
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + NOFIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + NOFIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                            }
                        }
                    }

                    // Set once any EMPSERV row is seen; callers use it to set IsUpdateEmptyString
                    // before storing the rebuilt query string on a report.
                    if (sTableName.ToUpper().Trim() == "EMPSERV" && !IsUseEmpServ)
                        IsUseEmpServ = true;

                    // Only when the last of several rows is on EMPSERV: if the final five
                    // characters hold AND or OR, four are cut. With AND the text ends ') AND ' and
                    // loses 'AND ', leaving ') '; with OR it ends ') OR ' and loses ' OR', leaving
                    // ')'. The space written for --- contains neither, so nothing is cut then.
                    if (iNoRow > 1 && ix == iNoRow - 1 && sTableName.ToUpper().Trim() == "EMPSERV")
                    {
                        if (query.Substring(query.Length - 5).Contains("AND") || query.Substring(query.Length - 5).Contains("OR"))
                        {
                            query = query.Substring(0, query.Length - 4);//remove the last AND/OR
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure in the loop, the NULL operator rule and date parsing included, is
                // logged through Log and surfaces as a new Exception.
                Log("QueryBuilder Error.", ex);
                throw new Exception("Invalid Query." + ex.Message != null ? ex.Message : ". Please check DebugLog.txt for detail.");
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            // Here 'NULL' becomes plain NULL, because the operator was already turned into IS or
            // IS NOT when the value was read.
            query = query.Replace("'NULL'", "NULL");
            // Same wrap as the period selection: each first-row branch here begins with ' AND ',
            // the EMPLOYMT prefix included, so the first five characters become ' AND(' and a
            // closing ')' is added.
            return query.Substring(0, 4) + "(" + query.Substring(5, query.Length - 5) + ")";
        }

        /// <summary>
        /// Same construction as QueryBuilder for an AccessToken, but for an AccessTokenDB and with
        /// the older NULL handling: only an empty or NULL date becomes 'NULL' with a blank
        /// operator, later rewritten to IS NULL, and no operator is changed into IS or IS NOT. An
        /// owned connection also has a transaction begun on it.
        /// </summary>
        public string QueryBuilderDB(ReportCodeM obj, ref bool IsUseEmpServ, AccessTokenDB accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            IsUseEmpServ = false;
            ReportCodeMasterDAL da = new ReportCodeMasterDAL();
            string query = string.Empty;
            DataTable dt;
            bool IsDispose = false;

            try
            {
                // IsEncrypt is copied onto either connection before the loop, since DecryptColumn
                // reads it from dbconn.
                if (dbconn != null) dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbtoken);
                    dbconn.TransBegin();
                }

                // Reads the report's condition rows through ReportCodeMasterDAL, the same source
                // QueryBuilder uses.
                dt = da.GetReportDetailByReportID(obj, dbconn);

                int iNoRow = dt.Rows.Count;
                if (iNoRow == 0)
                {
                    return "";
                }
                // The four prefixes match those of QueryBuilder: period-bound EMPSERV subqueries
                // and period-free EMPLOYMT ones, with and without the leading AND.
                string FIRSTNORMAL = " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + obj.PERIOD + "' AND ";
                string NOFIRSTNORMAL = " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + obj.PERIOD + "' AND ";
                string FIRSTNORMALMT = " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPLOYMT WHERE EMPLOYMT.EMP_NO <> '' AND ";
                string NOFIRSTNORMALMT = " EMPLOYEE.EMP_NO IN(SELECT DISTINCT EMP_NO FROM EMPLOYMT WHERE EMPLOYMT.EMP_NO <> '' AND ";
                for (int ix = 0; ix < iNoRow; ix++)
                {
                    DataRow dr = dt.Rows[ix];
                    string sLeftFlag = (dr["LeftFlag"] != null && !string.IsNullOrEmpty(dr["LeftFlag"].ToString())) ? dr["LeftFlag"].ToString().Trim() : "";
                    string sColumnName = (dr["ColumnName"] != null && !string.IsNullOrEmpty(dr["ColumnName"].ToString())) ? dr["ColumnName"].ToString().Trim() : "";
                    string sOperator = (dr["OperateFlag"] != null && !string.IsNullOrEmpty(dr["OperateFlag"].ToString())) ? dr["OperateFlag"].ToString().Trim() : "";
                    string sFieldType = (dr["FieldType"] != null && !string.IsNullOrEmpty(dr["FieldType"].ToString())) ? dr["FieldType"].ToString().Trim().ToUpper() : "";
                    string sFieldValue = (dr["FieldValue"] != null && !string.IsNullOrEmpty(dr["FieldValue"].ToString())) ? dr["FieldValue"].ToString().Trim() : "";

                    // Dates are converted exactly as in QueryBuilder: d/M/yyyy read through a UTC
                    // DateTimeOffset and written as yyyy-MM-dd, e.g. 28/2/2024 becomes 2024-02-28.
                    if (sFieldType == "DATETIME" && sFieldValue.ToUpper() != "NULL" && !string.IsNullOrEmpty(sFieldValue) && sFieldValue.Trim() != "''")
                    {
                        sFieldValue = DateTime.ParseExact(sFieldValue, "d/M/yyyy", CultureInfo.InvariantCulture).ToString();
                        DateTime dtLocal = DateTime.ParseExact(Convert.ToDateTime(sFieldValue).ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                        DateTimeOffset dtUTC = (DateTimeOffset)(new DateTimeOffset(dtLocal));
                        sFieldValue = dtUTC.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    }

                    string sRightFlag = (dr["RightFlag"] != null && !string.IsNullOrEmpty(dr["RightFlag"].ToString())) ? dr["RightFlag"].ToString().Trim() : "";
                    string sTableName = (dr["TableName"] != null && !string.IsNullOrEmpty(dr["TableName"].ToString())) ? dr["TableName"].ToString().Trim().ToUpper() : "";
                    string sReltype = (dr["RelType"] != null && !string.IsNullOrEmpty(dr["RelType"].ToString())) ? dr["RelType"].ToString().Trim() : "";

                    if (sReltype == "---")
                    {
                        sReltype = " ";
                    }
                    // The table and column are plain names, the brackets, operator and relation those the report writer's boxes and lists give; any other text fails the query.
                    if (!IsReportWriterCondition(sLeftFlag, sTableName, sColumnName, sOperator, sRightFlag, sReltype))
                        throw new Exception("Invalid Query.");

                    // A blank operator before 'NULL' lets the Replace after the loop produce
                    // column IS NULL; every other value has its quotes doubled.
                    if (sFieldType == "DATETIME" && (sFieldValue.ToUpper() == "NULL" || string.IsNullOrEmpty(sFieldValue) || sFieldValue == "''"))
                    {
                        sFieldValue = "NULL";
                        sOperator = " ";
                    }
                    else
                    {
                        sFieldValue = sFieldValue.Replace("'", "''");
                    }

                    // The position cases and texts match QueryBuilder's, except that a last
                    // EMPLOYMT row does not append its relation.
                    if (ix == 0 && iNoRow == 1)
                    {
                        if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                            }
                        }
                        else if (sFieldType == "DATETIME")
                        {
                            // A single date row on EMPSERV again compares CONVERT(DATE, column)
                            // with the literal, dropping the stored time part.
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                query = query + FIRSTNORMAL + sLeftFlag + " CONVERT(DATE," + sTableName + "." + sColumnName + ") " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                            else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                            else
                                query = query + " AND " + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                        }
                        else
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                            }
                        }
                    }

                    // First of several rows, with the relation appended after the value or the
                    // subquery bracket for the next row to follow.
                    if (ix == 0 && iNoRow > 1 && ix != iNoRow - 1)
                    {
                        if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " " + sReltype + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " " + sReltype + " ";
                            }
                        }
                        else
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " " + sReltype + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + FIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " " + sReltype + " ";
                            }
                        }
                    }

                    // Middle rows use the prefixes without AND and append their own relation.
                    if (ix != 0 && ix != iNoRow - 1)
                    {
                        if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + NOFIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " " + sReltype + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + NOFIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " " + sReltype + " ";
                            }
                        }
                        else
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + NOFIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " " + sReltype + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + NOFIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";

                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " " + sReltype + " ";
                            }
                        }
                    }

                    // Last of several rows: EMPSERV rows still append the relation, which the tail
                    // check below trims, while EMPLOYMT and other tables end without one.
                    if (ix != 0 && ix == iNoRow - 1)
                    {
                        if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + NOFIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + NOFIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                            }
                        }
                        else
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + NOFIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else if (sTableName.ToUpper().Trim() == "EMPLOYMT")
                                    query = query + NOFIRSTNORMALMT + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                            }
                        }
                    }

                    // Marks the first EMPSERV row seen, for the caller's IsUpdateEmptyString
                    // decision.
                    if (sTableName.ToUpper().Trim() == "EMPSERV" && !IsUseEmpServ)
                        IsUseEmpServ = true;

                    // Cuts a trailing AND or OR after a last EMPSERV row in the same way as
                    // QueryBuilder.
                    if (iNoRow > 1 && ix == iNoRow - 1 && sTableName.ToUpper().Trim() == "EMPSERV")
                    {
                        if (query.Substring(query.Length - 5).Contains("AND") || query.Substring(query.Length - 5).Contains("OR"))
                        {
                            query = query.Substring(0, query.Length - 4);//remove the last AND/OR
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure in building, date parsing or validation included, is replaced by a
                // plain exception with the message Invalid Query.
                throw new Exception("Invalid Query.");
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            // The blank-operator NULL dates become column IS NULL here.
            query = query.Replace("'NULL'", "IS NULL");
            // Wraps the conditions as ' AND(...)' by replacing the leading ' AND ' that every
            // first-row branch writes.
            return query.Substring(0, 4) + "(" + query.Substring(5, query.Length - 5) + ")";
        }

        /// <summary>
        /// Returns the qualified column name wrapped by Query.Decrypt together with the IsEncrypt
        /// value when it contains NEW_SALARY, INCREMENT_SALARY or OLD_SALARY, and the name
        /// unchanged otherwise. The test is a substring match on the whole TABLE.COLUMN text, so
        /// EMPSERV.OLD_SALARY matches while EMPSERV.GRADE is returned as given.
        /// </summary>
        public string DecryptColumn(string Column, string Table, string Isencrypt)
        {

            if (Column.Contains("NEW_SALARY") || Column.Contains("INCREMENT_SALARY") || Column.Contains("OLD_SALARY"))
            {
                return Query.Decrypt(Column, Isencrypt);
            }
            else
                return Column;
        }

        /// <summary>
        /// Saves a query expert report from its condition rows on dbconn and returns its report ID;
        /// listobj[0] carries the header. REPORTID 0 creates a new report, anything else updates
        /// the existing one after building its old query string for the audit comparison. The rows
        /// are then rewritten, the query string rebuilt and stored, and for multi-level type U
        /// reports copied into subordinate users' reports. The work is committed at the end, and
        /// any exception rolls it back and is rethrown.
        /// </summary>
        public int InsertQueryExpert(List<ReportCodeM> listobj, AccessToken accesstoken)
        {
            String SvcName = string.Empty;
            ReportCodeM obj = new ReportCodeM();
            ReportDetailDAL da = new ReportDetailDAL();
            ReportMainDAL daRM = new ReportMainDAL();
            UserAccessDAL dauser = new UserAccessDAL();
            EmployeeDAL dacheck = new EmployeeDAL();
            int NewReportID = 0;
            bool IsDispose = false;
            bool IsUseEmpServ = false;
            int SavedReportID = 0;

            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
                // Set before anything else so the nested QueryBuilder calls, which reuse this
                // connection, read the right IsEncrypt.
                if (dbconn != null)
                {
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbtoken);
                    // QueryBuilder, InsertChild and InsertNewAccessQuery all see the non-null
                    // dbconn, so they run inside this transaction and never close the connection.
                    dbconn.TransBegin();
                }
                String oldvalue = string.Empty;
                // listobj must hold at least one row, since listobj[0] supplies the header fields
                // on both the new and the update path.
                if (listobj[0].REPORTID == 0)
                {
                    // The new ID is taken before the duplicate-name check; on a duplicate the
                    // exception is thrown and the catch rolls back.
                    NewReportID = daRM.GetNewReportID(dbconn);
                    ReportMain obj1 = new ReportMain();
                    obj1.Name = listobj[0].REPORTNAME;
                    obj1.Type = listobj[0].REPORTYTPE;
                    obj1.User.UserID = listobj[0].USERID;

                    // A false result from CheckReportMainTable for this name, type and user counts
                    // as a duplicate report name.
                    if (!daRM.CheckReportMainTable(obj1, dbconn))
                    {
                        throw new Exception("Duplicate Report Name.");
                    }

                    obj = new ReportCodeM();
                    obj.REPORTID = NewReportID;
                    obj.REPORTNAME = listobj[0].REPORTNAME;
                    obj.REPORTDESCR = listobj[0].REPORTDESCR;
                    obj.REPORTYTPE = listobj[0].REPORTYTPE;
                    obj.SELECTION = listobj[0].SELECTION;
                    obj.USERID = listobj[0].USERID;
                    obj.ISSHARED = listobj[0].ISSHARED;

                    daRM.InsertReportMainFromQueryExpert(obj, dbconn);

                    // Clears any detail rows already stored under the new ID before the rows below
                    // are inserted.
                    da.DeleteReportCodeDetailByReportID(obj, dbconn);

                    SvcName = "I";

                }
                else
                {
                    // The old query string is built before the rows are deleted, because
                    // QueryBuilder reads the stored rows; it is compared with the rebuilt string
                    // for the audit.
                    oldvalue = QueryBuilder(listobj[0], ref IsUseEmpServ, accesstoken);
                    // For multi-level type U reports, rows copied by InsertChild carry the
                    // supervisor's user in USERSQL; when the header row has a USERSQL value the
                    // USERSQL-aware delete is used instead of removing every row of the report.
                    if (listobj[0].IsMultiLevelAccess && listobj[0].REPORTYTPE == "U")
                    {
                        if (listobj[0].USERSQL.Trim() != string.Empty)
                            da.DeleteReportCodeDetailByReportIDAndUserSQL(listobj[0], dbconn);
                        else
                            da.DeleteReportCodeDetailByReportID(listobj[0], dbconn);
                    }
                    else
                    {
                        da.DeleteReportCodeDetailByReportID(listobj[0], dbconn);
                    }

                    daRM.UpdateReportMainFromQueryExpert(listobj[0], dbconn);

                    SvcName = "U";
                }
                // Each row is inserted under the report ID; for a new report NewReportID replaces
                // the 0 the rows arrived with.
                for (int i = 0; i < listobj.Count; i++)
                {
                    obj = new ReportCodeM();
                    obj = listobj[i];
                    if (NewReportID > 0)
                        obj.REPORTID = NewReportID;

                    // The last row's relation is forced to ---, which the builders write as a
                    // single space, so the last row carries no AND or OR.
                    if (i == listobj.Count - 1)
                        obj.RELTYPE = "---";//just in case user enter wrong value

                    // For multi-level type U reports, rows with a USERSQL value are not inserted
                    // again. When the next row has ID 0 and this row has a USERSQL value,
                    // UpdateRelType is first called with the report ID and this row's relation.
                    if (listobj[0].IsMultiLevelAccess && listobj[0].REPORTYTPE == "U")
                    {
                        int sz = i + 1;
                        if (sz < listobj.Count && listobj[sz].ID == 0 && obj.USERSQL.Trim() != string.Empty)
                        {
                            da.UpdateRelType(obj.REPORTID, obj.RELTYPE, dbconn);
                        }
                        if (obj.USERSQL.Trim() != string.Empty)
                            continue;
                    }

                    da.InsertReportDetailFromQueryExpert(obj, dbconn);
                }
                // obj is now the last row of listobj with its report ID set; its REPORTID,
                // REPORTYTPE, PERIOD and CYCLE drive the rebuild, the storage and the audit below.
                if (obj.REPORTID > 0)
                {
                    SavedReportID = obj.REPORTID;
                    // Rebuilt on the same connection and transaction, so it reads the rows just
                    // inserted.
                    obj.QUERYSTRING = QueryBuilder(obj, ref IsUseEmpServ, accesstoken);
                    // Types other than Q store the query on the user access profile, with
                    // QUERY_TYPE Q for type W and Y for type U; type Q stores it on the report,
                    // with IsUpdateEmptyString set when the rebuild just above met an EMPSERV row.
                    if (obj.REPORTYTPE != "Q")
                    {
                        if (obj.REPORTYTPE == "W")
                        {
                            obj.QUERY_TYPE = "Q";
                        }
                        if (obj.REPORTYTPE == "U")
                        {
                            obj.QUERY_TYPE = "Y";
                        }
                        dauser.UpdateUserAccessProfileFromQueryExpert(obj, dbconn);
                    }
                    else
                    {
                        if (IsUseEmpServ)
                        {
                            obj.IsUpdateEmptyString = true;
                        }
                        daRM.UpdateQueryString(obj, dbconn);
                    }
                    // GetQueryResult runs whenever the new string is not empty and inside the
                    // transaction, so a failure there rolls the whole save back.
                    if (obj.QUERYSTRING != string.Empty)
                    {
                        dacheck.GetQueryResult(obj, dbconn);
                    }

                }

                // LoadDataBySupervisour lists the users under a supervisor with their REPORTID; a
                // 0 ID gets a new type U report from InsertNewAccessQuery. For each subordinate,
                // the rows earlier copied from that supervisor are deleted and the rows of the
                // saved report (dtSource) are copied in again by InsertChild.
                if (listobj[0].IsMultiLevelAccess && listobj[0].REPORTYTPE == "U")
                {
                    ReportDetailDAL obj1 = new ReportDetailDAL();
                    string spar_user = listobj[0].USERID;
                    // dtSource is read once, after this report's rows were inserted, so every
                    // level receives the rows as saved here.
                    DataTable dtSource = obj1.GetDetailByID(SavedReportID, dbconn);
                    DataTable dt_parent = dauser.LoadDataBySupervisour(spar_user, dbconn);
                    if (dt_parent != null && dt_parent.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt_parent.Rows.Count; i++)
                        {
                            String child_user = dt_parent.Rows[i]["USERID"].ToString();
                            // A REPORTID of 0 means the subordinate has no report yet; the new ID
                            // from InsertNewAccessQuery is used from then on.
                            int recordid = Convert.ToInt16(dt_parent.Rows[i]["REPORTID"]);
                            if (recordid == 0)
                                recordid = InsertNewAccessQuery(daRM, listobj[0], child_user, dbconn);

                            if (recordid > 0)
                            {
                                da.DeleteReportCodeDetailBySuperVisourID(spar_user, child_user, dbconn);
                                InsertChild(dtSource, listobj[0].REPORTYTPE, recordid, spar_user, child_user, da, dauser, daRM, dacheck, accesstoken, dbconn);
                            }
                        }
                    }

                    // Second level: each direct subordinate in turn becomes the supervisor, and
                    // spar_user is overwritten so the delete and InsertChild treat that user as
                    // the parent.
                    DataTable dt_child1 = new DataTable();
                    if (dt_parent != null && dt_parent.Rows.Count > 0)
                    {
                        for (int i1 = 0; i1 < dt_parent.Rows.Count; i1++)
                        {
                            spar_user = dt_parent.Rows[i1]["USERID"].ToString();
                            dt_child1 = dauser.LoadDataBySupervisour(spar_user, dbconn);
                            if (dt_child1 != null && dt_child1.Rows.Count > 0)
                            {
                                for (int i2 = 0; i2 < dt_child1.Rows.Count; i2++)
                                {
                                    String child_user = dt_child1.Rows[i2]["USERID"].ToString();
                                    int recordid = Convert.ToInt16(dt_child1.Rows[i2]["REPORTID"]);
                                    if (recordid == 0)
                                        recordid = InsertNewAccessQuery(daRM, listobj[0], child_user, dbconn);

                                    if (recordid > 0)
                                    {
                                        da.DeleteReportCodeDetailBySuperVisourID(spar_user, child_user, dbconn);
                                        InsertChild(dtSource, listobj[0].REPORTYTPE, recordid, spar_user, child_user, da, dauser, daRM, dacheck, accesstoken, dbconn);
                                    }
                                }
                            }
                        }
                    }
                    // Third level: starts from dt_child1, the table loaded for the last user of
                    // the previous pass.
                    DataTable dt_child2 = new DataTable();
                    if (dt_child1 != null && dt_child1.Rows.Count > 0)
                    {
                        for (int i3 = 0; i3 < dt_child1.Rows.Count; i3++)
                        {
                            spar_user = dt_child1.Rows[i3]["USERID"].ToString();
                            dt_child2 = dauser.LoadDataBySupervisour(spar_user, dbconn);
                            if (dt_child2 != null && dt_child2.Rows.Count > 0)
                            {
                                for (int i4 = 0; i4 < dt_child2.Rows.Count; i4++)
                                {
                                    String child_user = dt_child2.Rows[i4]["USERID"].ToString();
                                    int recordid = Convert.ToInt16(dt_child2.Rows[i4]["REPORTID"]);
                                    if (recordid == 0)
                                        recordid = InsertNewAccessQuery(daRM, listobj[0], child_user, dbconn);

                                    if (recordid > 0)
                                    {
                                        da.DeleteReportCodeDetailBySuperVisourID(spar_user, child_user, dbconn);
                                        InsertChild(dtSource, listobj[0].REPORTYTPE, recordid, spar_user, child_user, da, dauser, daRM, dacheck, accesstoken, dbconn);
                                    }
                                }
                            }
                        }
                    }
                    // Fourth level, starting from dt_child2 in the same way; users further down
                    // are not visited.
                    DataTable dt_child3 = new DataTable();
                    if (dt_child2 != null && dt_child2.Rows.Count > 0)
                    {
                        for (int i5 = 0; i5 < dt_child2.Rows.Count; i5++)
                        {
                            spar_user = dt_child2.Rows[i5]["USERID"].ToString();
                            dt_child3 = dauser.LoadDataBySupervisour(spar_user, dbconn);
                            if (dt_child3 != null && dt_child3.Rows.Count > 0)
                            {
                                for (int i6 = 0; i6 < dt_child3.Rows.Count; i6++)
                                {
                                    String child_user = dt_child3.Rows[i6]["USERID"].ToString();
                                    int recordid = Convert.ToInt16(dt_child3.Rows[i6]["REPORTID"]);
                                    if (recordid == 0)
                                        recordid = InsertNewAccessQuery(daRM, listobj[0], child_user, dbconn);

                                    if (recordid > 0)
                                    {
                                        da.DeleteReportCodeDetailBySuperVisourID(spar_user, child_user, dbconn);
                                        InsertChild(dtSource, listobj[0].REPORTYTPE, recordid, spar_user, child_user, da, dauser, daRM, dacheck, accesstoken, dbconn);
                                    }
                                }
                            }
                        }
                    }
                }
                // Inserts are audited every time; updates only when the trimmed old and new query
                // strings differ, so re-saving unchanged conditions adds no UPDATE row.
                if (SvcName == "I")
                    InsertAudit(obj.QUERYSTRING, obj.REPORTYTPE, obj.REPORTID, obj.REPORTNAME, obj.PERIOD, obj.CYCLE, accesstoken.User.UserID, "INSERT", dbconn);
                if (SvcName == "U" && oldvalue.Trim() != obj.QUERYSTRING.Trim())
                    InsertAudit(obj.QUERYSTRING, obj.REPORTYTPE, obj.REPORTID, obj.REPORTNAME, obj.PERIOD, obj.CYCLE, accesstoken.User.UserID, "UPDATE", dbconn);
                // Commits on dbconn even when the connection came from the caller.
                dbconn.TransCommit();

            }
            catch (Exception ex)
            {
                // Rolls back before rethrowing; finally then closes an owned connection.
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {

                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            // The returned ID is the last row's REPORTID, which is NewReportID for a new report.
            return obj.REPORTID;
        }
        /// <summary>
        /// Copies an existing query expert report under a new ID, using the name, description,
        /// type, selection, user and sharing flag given in obj, then rebuilds and stores the copy's
        /// query string. Returns the new report ID.
        /// </summary>
        public int SaveAsQueryExpert(ReportCodeM obj, AccessToken accesstoken)
        {
            ReportDetailDAL da = new ReportDetailDAL();
            ReportMainDAL daRM = new ReportMainDAL();

            ReportCodeM obj1 = new ReportCodeM();
            int NewReportID = 0;
            bool IsUseEst = false;
            bool IsDispose = false;

            try
            {

                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                    dbconn.TransBegin();
                }

                ReportMainBAL Mainbal = new ReportMainBAL();

                // Loaded while obj still holds the source report's ID; obj.REPORTID is overwritten
                // with the new ID further down.
                List<ReportCodeM> listobj = Mainbal.LoadQuerBuilderByReportID(obj, accesstoken);

                NewReportID = daRM.GetNewReportID(dbconn);
                ReportMain obj2 = new ReportMain();
                obj2.Name = obj.REPORTNAME;
                obj2.Type = obj.REPORTYTPE;
                obj2.User.UserID = obj.USERID;

                // A name already taken for this type and user stops the copy before anything is
                // inserted.
                if (!daRM.CheckReportMainTable(obj2, dbconn))
                {
                    throw new Exception("Duplicate Report Name.");
                }

                obj1 = new ReportCodeM();
                obj1.REPORTID = NewReportID;
                obj1.REPORTNAME = obj.REPORTNAME;
                obj1.REPORTDESCR = obj.REPORTDESCR;
                obj1.REPORTYTPE = obj.REPORTYTPE;
                obj1.SELECTION = obj.SELECTION;
                obj1.USERID = obj.USERID;
                obj1.ISSHARED = obj.ISSHARED;

                daRM.InsertReportMainFromQueryExpert(obj1, dbconn);

                obj.REPORTID = NewReportID;
                // Clears any rows already stored under the new ID before the copies are inserted.
                da.DeleteReportCodeDetailByReportID(obj, dbconn);

                for (int i = 0; i < listobj.Count; i++)
                {
                    obj = new ReportCodeM();
                    obj = listobj[i];
                    // Every copied row is moved to the new report ID.
                    if (NewReportID > 0)
                        obj.REPORTID = NewReportID;

                    da.InsertReportDetailFromQueryExpert(obj, dbconn);
                }
                if (obj.REPORTID > 0)
                {
                    // Unlike InsertQueryExpert, the string is stored on the report with
                    // UpdateQueryString whatever the report type, with IsUpdateEmptyString set
                    // when an EMPSERV row was seen.
                    obj.QUERYSTRING = QueryBuilder(obj, ref IsUseEst, accesstoken);
                    if (IsUseEst)
                    {
                        obj.IsUpdateEmptyString = true;
                    }
                    daRM.UpdateQueryString(obj, dbconn);
                }

                // Commits on dbconn whether or not this method opened it.
                dbconn.TransCommit();

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return obj.REPORTID;
        }

        /// <summary>
        /// Deletes a query expert report and its detail rows, clears the user access profile query
        /// for types W and U, and logs a DELETE audit holding the query string the report had.
        /// Commits or rolls back only when it opened the connection itself, leaving a caller's
        /// transaction to the caller.
        /// </summary>
        public void DeleteQueryReport(ReportCodeM obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            ReportMainDAL daRM = new ReportMainDAL();
            ReportDetailDAL da1 = new ReportDetailDAL();
            UserAccessDAL daUser = new UserAccessDAL();
            bool IsDispose = false;
            try
            {
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                    dbconn.TransBegin();
                }

                bool IsUseEmpServ = false;
                string DeletedQueryString = string.Empty;
                // reportid keeps the original ID for the audit, because obj.REPORTID is set to 0
                // below for types W and U.
                int reportid = obj.REPORTID;
                // Built before the rows are deleted, since QueryBuilder reads them; a report ID of
                // 0 or less is audited with an empty string.
                if (obj.REPORTID > 0)
                {
                    DeletedQueryString = QueryBuilder(obj, ref IsUseEmpServ, accesstoken);
                }

                daRM.DeleteQueryByReportID(obj, dbconn);
                da1.DeleteReportCodeDetailByReportID(obj, dbconn);
                // For multi-level type U, the DAL is also asked to delete by USERSQL with this
                // user, the value InsertChild stores in rows copied from this user's report.
                if (obj.IsMultiLevelAccess && obj.REPORTYTPE == "U")
                {
                    da1.DeleteReportCodeDetailByUserSQL(obj.USERID, dbconn);
                }
                // W and U reset the access profile with an empty query, report ID 0, QUERY_TYPE N
                // and the names WQUERY or UQUERY; type Q has no profile entry to reset.
                if (obj.REPORTYTPE != "Q")
                {
                    if (obj.REPORTYTPE == "W")
                    {
                        obj.QUERYSTRING = "";
                        obj.REPORTID = 0;
                        obj.QUERY_TYPE = "N";
                        obj.REPORTNAME = "WQUERY";
                        daUser.UpdateUserAccessProfileFromQueryExpert(obj, dbconn);
                    }
                    if (obj.REPORTYTPE == "U")
                    {
                        obj.QUERYSTRING = "";
                        obj.REPORTID = 0;
                        obj.QUERY_TYPE = "N";
                        obj.REPORTNAME = "UQUERY";
                        daUser.UpdateUserAccessProfileFromQueryExpert(obj, dbconn);
                    }

                }
                // Logged with the saved reportid and obj's current report name, which is WQUERY or
                // UQUERY for those types.
                InsertAudit(DeletedQueryString, obj.REPORTYTPE, reportid, obj.REPORTNAME, obj.PERIOD, obj.CYCLE, accesstoken.User.UserID, "DELETE", dbconn);
                if (IsDispose)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (IsDispose)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                daRM = null;
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Runs the DAL routine that fills the query expert tables from the older data, then
        /// rebuilds and stores the query string of each report returned by
        /// LoadAllReportMainByReportTypeQ. A connection is opened when dbconn is null, without a
        /// transaction, so each update stands alone.
        /// </summary>
        public void FixedQueryExpert(AccessToken accesstoken)
        {
            ReportDetailDAL daReportDetail = new ReportDetailDAL();
            ReportCodeMasterDAL daReportCodeMaster = new ReportCodeMasterDAL();
            ReportMainDAL daReportMain = new ReportMainDAL();
            bool IsUseEmpServ = false;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            if (dbconn == null)
            {
                dbconn = new DbConnect();
                dbconn.OpenConnection(dbtoken);
            }
            try
            {
                daReportCodeMaster.FixedNewQueryExpertDataFromOldQueryExpert(dbconn);

                DataTable dt = daReportDetail.LoadAllReportMainByReportTypeQ(dbconn);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ReportCodeM cObj = new ReportCodeM();
                        // Rows with a REPORTID of 0 or below are skipped; Convert.ToInt32 throws
                        // on a DBNull value.
                        cObj.REPORTID = Convert.ToInt32(dt.Rows[i]["REPORTID"]);
                        if (cObj.REPORTID > 0)
                        {
                            // dbconn is set, so QueryBuilder reuses this connection; it also
                            // resets IsUseEmpServ on entry, so the shared variable reflects only
                            // the current report.
                            cObj.QUERYSTRING = QueryBuilder(cObj, ref IsUseEmpServ, accesstoken);
                            if (IsUseEmpServ)
                            {
                                cObj.IsUpdateEmptyString = true;
                            }
                            daReportMain.UpdateQueryString(cObj, dbconn);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Copies a supervisor's detail rows (dt_parent) into a subordinate's report, then
        /// renumbers the report's rows and rebuilds and stores its query string. Each copy gets
        /// FIELDID in row order, the child as USERID and the parent user in USERSQL. The first copy
        /// gets ( when its source row has USERSQL, and the last gets ) when its source row has
        /// USERSQL or the first one did. DAL calls use the dbconn parameter, while QueryBuilder
        /// reads the class field.
        /// </summary>
        protected void InsertChild(DataTable dt_parent, string ReportType, int ReportID, string ParentUser, string ChildUser, ReportDetailDAL rptD, UserAccessDAL uaDAL, ReportMainDAL rptM, EmployeeDAL empDAL, AccessToken accesstoken, DbConnect dbconn)
        {
            bool firstUSQL = false;
            for (int i = 0; i < dt_parent.Rows.Count; i++)
            {
                List<ReportCodeM> listQueryM = new List<ReportCodeM>();
                ReportCodeM obj = new ReportCodeM();
                obj.REPORTID = ReportID;
                // FIELDID counts from 1 in source order; the renumbering below later decides the
                // final numbers of the child's own rows.
                obj.FIELDID = (i + 1).ToString();
                obj.USERID = ChildUser;
                obj.TABLENAME = dt_parent.Rows[i]["TABLENAME"].ToString();
                if (i == 0 && dt_parent.Rows[i]["USERSQL"].ToString().Trim() != string.Empty)
                {
                    firstUSQL = true;
                    obj.LEFTFLAG = "(";
                }
                else
                    obj.LEFTFLAG = dt_parent.Rows[i]["LEFTFLAG"].ToString();
                obj.COLUMNNAME = dt_parent.Rows[i]["COLUMNNAME"].ToString();
                obj.HEADER = dt_parent.Rows[i]["HEADER"].ToString();
                obj.OPERATEFLAG = dt_parent.Rows[i]["OPERATEFLAG"].ToString();
                obj.FIELDTYPE = dt_parent.Rows[i]["FIELDTYPE"].ToString();
                obj.FIELDVALUE = dt_parent.Rows[i]["FIELDVALUE"].ToString();
                if (i == dt_parent.Rows.Count - 1 && dt_parent.Rows[i]["USERSQL"].ToString().Trim() != string.Empty)
                    obj.RIGHTFLAG = ")";
                else if (i == dt_parent.Rows.Count - 1 && firstUSQL)
                    obj.RIGHTFLAG = ")";
                else
                    obj.RIGHTFLAG = dt_parent.Rows[i]["RIGHTFLAG"].ToString();
                obj.CODEFLAG = dt_parent.Rows[i]["CODEFLAG"].ToString();
                obj.RELTYPE = dt_parent.Rows[i]["RELTYPE"].ToString();
                obj.COLUMNNAME = dt_parent.Rows[i]["COLUMNNAME"].ToString();
                // USERSQL holds the parent user, which marks these rows as copies for the later
                // deletes and for the renumbering below.
                obj.USERSQL = ParentUser;
                obj.CODETYPE = dt_parent.Rows[i]["CODETYPE"].ToString();
                rptD.InsertReportDetailFromQueryExpert(obj, dbconn);
            }

            // A counter runs over every row of the report in the order returned, but only rows
            // with an empty USERSQL are renumbered; rows [copy, own, own] leave the copy alone and
            // number the own rows 2 and 3.
            DataTable dt_cild = rptD.GetDetailByID(ReportID, dbconn);
            if (dt_cild != null && dt_cild.Rows.Count > 0)
            {
                int fnu = 0;
                for (int x = 0; x < dt_cild.Rows.Count; x++)
                {
                    fnu = fnu + 1;
                    int ixid = Convert.ToInt32(dt_cild.Rows[x]["ID"]);
                    if (dt_cild.Rows[x]["USERSQL"].ToString().Trim() != string.Empty)
                    {
                    }
                    else
                        rptD.UpdateFieldNumber(ixid, fnu, dbconn);
                }
            }
            rptD.GetTopOneByUserSQLAndUpdate(ParentUser, ChildUser, dbconn);

            // The child's query string is rebuilt from the rows just written and stored like the
            // saved report's: on the access profile for W and U, with QUERY_TYPE Q or Y, and on
            // the report for Q.
            if (ReportID > 0)
            {
                ReportCodeM obj = new ReportCodeM();
                bool IsUseEmpServ = false;
                obj.REPORTID = ReportID;
                obj.QUERYSTRING = QueryBuilder(obj, ref IsUseEmpServ, accesstoken);
                obj.USERID = ChildUser;
                obj.REPORTYTPE = ReportType;
                if (ReportType != "Q")
                {
                    if (ReportType == "W")
                    {
                        obj.QUERY_TYPE = "Q";
                    }
                    if (ReportType == "U")
                    {
                        obj.QUERY_TYPE = "Y";
                    }
                    uaDAL.UpdateUserAccessProfileFromQueryExpert(obj, dbconn);
                }
                else
                {
                    if (IsUseEmpServ)
                    {
                        obj.IsUpdateEmptyString = true;
                    }
                    rptM.UpdateQueryString(obj, dbconn);
                }
                // GetQueryResult runs for the child whenever its string is not empty.
                if (obj.QUERYSTRING != string.Empty)
                {
                    empDAL.GetQueryResult(obj, dbconn);
                }
            }
        }

        /// <summary>
        /// Creates an empty type U report for a subordinate who has none and returns its new ID.
        /// Name, description, selection and owner are all the user ID, and ISSHARED is 0. If
        /// CheckReportMainTable reports the name as taken it throws, and InsertQueryExpert's catch
        /// rolls back. obj is replaced by a new object, so the caller's object keeps its values.
        /// </summary>
        protected int InsertNewAccessQuery(ReportMainDAL rptM, ReportCodeM obj, string UserID, DbConnect dbconn)
        {
            int rID = rptM.GetNewReportID(dbconn);
            ReportMain obj1 = new ReportMain();
            obj1.Name = UserID;
            obj1.Type = "U";
            obj1.User.UserID = UserID;
            if (!rptM.CheckReportMainTable(obj1, dbconn))
            {
                throw new Exception("Duplicate Report Name.");
            }
            obj = new ReportCodeM();
            obj.REPORTID = rID;
            obj.REPORTNAME = UserID;
            obj.REPORTDESCR = UserID;
            obj.REPORTYTPE = "U";
            obj.SELECTION = UserID;
            obj.USERID = UserID;
            obj.ISSHARED = "0";
            rptM.InsertReportMainFromQueryExpert(obj, dbconn);
            return rID;
        }
        /// <summary>
        /// Overload for an AccessTokenDB with the same row loop as QueryBuilderDB, but with EMPSERV
        /// as the only subquery table, so EMPLOYMT rows are compared directly on the outer query.
        /// An empty or NULL date becomes IS NULL through the blank operator and the final Replace,
        /// and an owned connection has a transaction begun on it.
        /// </summary>
        public string QueryBuilder(ReportCodeM obj, ref bool IsUseEmpServ, AccessTokenDB accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            IsUseEmpServ = false;
            ReportCodeMasterDAL da = new ReportCodeMasterDAL();
            string query = string.Empty;
            DataTable dt;
            bool IsDispose = false;

            try
            {
                // IsEncrypt goes onto either connection before the loop, because DecryptColumn
                // reads it for EMPSERV columns.
                if (dbconn != null) dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbtoken);
                    dbconn.TransBegin();
                }

                // Rows are read through ReportCodeMasterDAL by obj's report ID; none gives an
                // empty string before the wrapping step.
                dt = da.GetReportDetailByReportID(obj, dbconn);

                int iNoRow = dt.Rows.Count;
                if (iNoRow == 0)
                {
                    return "";
                }
                // Only EMPSERV prefixes exist here, both bound to obj.PERIOD, the first with and
                // the second without the leading AND.
                string FIRSTNORMAL = " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + obj.PERIOD + "' AND ";
                string NOFIRSTNORMAL = " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + obj.PERIOD + "' AND ";

                for (int ix = 0; ix < iNoRow; ix++)
                {
                    DataRow dr = dt.Rows[ix];
                    string sLeftFlag = (dr["LeftFlag"] != null && !string.IsNullOrEmpty(dr["LeftFlag"].ToString())) ? dr["LeftFlag"].ToString().Trim() : "";
                    string sColumnName = (dr["ColumnName"] != null && !string.IsNullOrEmpty(dr["ColumnName"].ToString())) ? dr["ColumnName"].ToString().Trim() : "";
                    string sOperator = (dr["OperateFlag"] != null && !string.IsNullOrEmpty(dr["OperateFlag"].ToString())) ? dr["OperateFlag"].ToString().Trim() : "";
                    string sFieldType = (dr["FieldType"] != null && !string.IsNullOrEmpty(dr["FieldType"].ToString())) ? dr["FieldType"].ToString().Trim().ToUpper() : "";
                    string sFieldValue = (dr["FieldValue"] != null && !string.IsNullOrEmpty(dr["FieldValue"].ToString())) ? dr["FieldValue"].ToString().Trim() : "";

                    // d/M/yyyy dates become yyyy-MM-dd through a UTC DateTimeOffset, e.g.
                    // 1/12/2023 becomes 2023-12-01; other formats throw and end as Invalid Query.
                    if (sFieldType == "DATETIME" && sFieldValue.ToUpper() != "NULL" && !string.IsNullOrEmpty(sFieldValue) && sFieldValue.Trim() != "''")
                    {
                        sFieldValue = DateTime.ParseExact(sFieldValue, "d/M/yyyy", CultureInfo.InvariantCulture).ToString();
                        DateTime dtLocal = DateTime.ParseExact(Convert.ToDateTime(sFieldValue).ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                        DateTimeOffset dtUTC = (DateTimeOffset)(new DateTimeOffset(dtLocal));
                        sFieldValue = dtUTC.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    }

                    string sRightFlag = (dr["RightFlag"] != null && !string.IsNullOrEmpty(dr["RightFlag"].ToString())) ? dr["RightFlag"].ToString().Trim() : "";
                    string sTableName = (dr["TableName"] != null && !string.IsNullOrEmpty(dr["TableName"].ToString())) ? dr["TableName"].ToString().Trim().ToUpper() : "";
                    string sReltype = (dr["RelType"] != null && !string.IsNullOrEmpty(dr["RelType"].ToString())) ? dr["RelType"].ToString().Trim() : "";

                    if (sReltype == "---")
                    {
                        sReltype = " ";
                    }
                    // The table and column are plain names, the brackets, operator and relation those the report writer's boxes and lists give; any other text fails the query.
                    if (!IsReportWriterCondition(sLeftFlag, sTableName, sColumnName, sOperator, sRightFlag, sReltype))
                        throw new Exception("Invalid Query.");

                    // An empty or NULL date gets a blank operator and the value NULL, later
                    // written as IS NULL; other values have their single quotes doubled.
                    if (sFieldType == "DATETIME" && (sFieldValue.ToUpper() == "NULL" || string.IsNullOrEmpty(sFieldValue) || sFieldValue == "''"))
                    {
                        sFieldValue = "NULL";
                        sOperator = " ";
                    }
                    else
                    {
                        sFieldValue = sFieldValue.Replace("'", "''");
                    }

                    // Four exclusive position cases as in the other builders; EMPSERV rows go into
                    // the subquery, all other tables onto the outer query.
                    if (ix == 0 && iNoRow == 1)
                    {
                        if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                            }
                        }
                        else if (sFieldType == "DATETIME")
                        {
                            // A lone date on EMPSERV compares CONVERT(DATE, column); on other
                            // tables the column goes through DecryptColumn.
                            if (sTableName.ToUpper().Trim() == "EMPSERV")
                                query = query + FIRSTNORMAL + sLeftFlag + " CONVERT(DATE," + sTableName + "." + sColumnName + ") " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                            else
                                query = query + " AND " + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                        }
                        else
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + " " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                            }
                        }
                    }

                    // First of several rows, with the relation appended for the next row.
                    if (ix == 0 && iNoRow > 1 && ix != iNoRow - 1)
                    {
                        if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " " + sReltype + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " " + sReltype + " ";

                            }
                        }
                        else
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " " + sReltype + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + FIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " AND " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " " + sReltype + " ";
                            }
                        }
                    }

                    // Middle rows start with a space or NOFIRSTNORMAL and end with their relation.
                    if (ix != 0 && ix != iNoRow - 1)
                    {
                        if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " " + sReltype + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " " + sReltype + " ";
                            }
                        }
                        else
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " " + sReltype + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " " + sReltype + " ";
                            }
                        }
                    }

                    // Last rows on other tables end without a relation; EMPSERV rows append it,
                    // and the tail check below removes a trailing AND or OR.
                    if (ix != 0 && ix == iNoRow - 1)
                    {
                        if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                            }
                        }
                        else
                        {
                            if (sOperator == "Like")
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '%" + sFieldValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sTableName.ToUpper().Trim() == "EMPSERV")
                                    query = query + NOFIRSTNORMAL + sLeftFlag + "  " + DecryptColumn(sTableName + "." + sColumnName, sTableName, dbconn.IsEncrypt) + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ) " + sReltype + " ";
                                else
                                    query = query + " " + sLeftFlag + " " + sTableName + "." + sColumnName + " " + sOperator + " '" + sFieldValue + "' " + sRightFlag + " ";
                            }
                        }
                    }

                    // Marks that an EMPSERV row was used, for the caller's IsUpdateEmptyString
                    // choice.
                    if (sTableName.ToUpper().Trim() == "EMPSERV" && !IsUseEmpServ)
                        IsUseEmpServ = true;

                    // Cuts the last four characters when the final five hold AND or OR, leaving
                    // the subquery's closing bracket last.
                    if (iNoRow > 1 && ix == iNoRow - 1 && sTableName.ToUpper().Trim() == "EMPSERV")
                    {
                        if (query.Substring(query.Length - 5).Contains("AND") || query.Substring(query.Length - 5).Contains("OR"))
                        {
                            query = query.Substring(0, query.Length - 4);//remove the last AND/OR
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure is replaced by a plain exception with the message Invalid Query.
                throw new Exception("Invalid Query.");
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            // Blank-operator NULL dates become IS NULL before the ' AND(...)' wrap.
            query = query.Replace("'NULL'", "IS NULL");
            return query.Substring(0, 4) + "(" + query.Substring(5, query.Length - 5) + ")";
        }
        /// <summary>
        /// Turns the rows of LoadGeneralTable into ReportCodeM items carrying report ID, field ID,
        /// user, header and the ALLOW_CODE column as COLUMNNAME. Returns an empty list when the
        /// table is null or has no rows; ReportId must convert to an integer, the other fields are
        /// trimmed text.
        /// </summary>
        public List<ReportCodeM> LoadTitle(AccessToken accesstoken, List<ReportCodeM> listRM1)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            ReportDetailDAL da = new ReportDetailDAL();
            DataTable dt = new DataTable();
            List<ReportCodeM> lstReport = new List<ReportCodeM>();
            bool IsDispose = false;

            try
            {
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }

                dt = da.LoadGeneralTable(accesstoken, dbconn, listRM1);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ReportCodeM obj = new ReportCodeM();

                        obj.REPORTID = Convert.ToInt32(dt.Rows[i]["ReportId"]);
                        obj.FIELDID = dt.Rows[i]["FieldId"].ToString().Trim();
                        obj.USERID = dt.Rows[i]["UserId"].ToString().Trim();

                        obj.COLUMNNAME =dt.Rows[i]["ALLOW_CODE"].ToString().Trim();
                        obj.HEADER = dt.Rows[i]["Header"].ToString().Trim();
                        lstReport.Add(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return lstReport;
        }
        /// <summary>
        /// Returns the same LoadGeneralTable result as LoadTitle, placed as the first table of a
        /// new DataSet instead of mapped to a list.
        /// </summary>
        public DataSet LoadGeneralData(AccessToken accesstoken, List<ReportCodeM> listobj)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            ReportDetailDAL da = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }

                ds.Tables.Add(da.LoadGeneralTable(accesstoken, dbconn, listobj));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
                da = null;
            }
            return ds;
        }

        /// <summary>
        /// Replaces the header rows for the given list in one transaction: unless the first item's
        /// report type is TMS_P, da.Delete is called with the whole list first, then each item is
        /// inserted. listobj must not be empty, and the first item's REPORTYTPE must be set, since
        /// ToString() is called on it.
        /// </summary>
        public void InsertGeneralReport(List<ReportCodeM> listobj, AccessToken accesstoken)
        {
            ReportCodeM obj = new ReportCodeM();
            ReportDetailDAL da = new ReportDetailDAL();
            bool IsDispose = false;

            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
                if (dbconn != null)
                {
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(dbtoken);
                    dbconn.TransBegin();
                }

                // For TMS_P lists the delete is skipped, so their rows are inserted alongside
                // those already stored.
                if(listobj[0].REPORTYTPE.ToString().Trim() != "TMS_P")
                    da.Delete(dbconn, listobj);

                // Only report ID, field ID, column name, header and user are copied into a fresh
                // object for each insert; other properties of the items are not passed on.
                for (int i = 0; i < listobj.Count; i++)
                {
                    obj = new ReportCodeM();
                    obj.REPORTID = listobj[i].REPORTID;
                    obj.FIELDID = listobj[i].FIELDID;
                    obj.COLUMNNAME = listobj[i].COLUMNNAME;
                    obj.HEADER = listobj[i].HEADER;
                    obj.USERID = listobj[i].USERID;

                    da.InsertReportMainFromHeader(obj, dbconn);
                }

                // Commits, and on failure rolls back, on dbconn even when it came from the caller.
                dbconn.TransCommit();


            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

        }

        /// <summary>
        /// Deletes the general report row with this ID through the DAL, without a transaction.
        /// </summary>
        public void DeleteGeneral(int ID, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            ReportDetailDAL da = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }

                da.DeleteGeneral(ID, dbconn);


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                da = null;
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Adds one column row to a report writer report, first creating the report when
        /// obj.ReportMain.ID is 0, and reports a duplicate name through the returned ERROR_OBJ
        /// instead of throwing. A duplicate sets ERROR_MSG1 and skips the row insert, and a new
        /// report's ID is returned as text in ERROR_MSG3.
        /// </summary>
        public ERROR_OBJ InsertNewRecordReportWriter(ReportDetail obj, AccessTokenDB accesstoken)
        {
            ERROR_OBJ Err = new ERROR_OBJ();
            ReportDetailDAL da = new ReportDetailDAL();
            ReportMainDAL daRM = new ReportMainDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                    dbconn.TransBegin();
                }

                // For a new report the ID is fetched before the duplicate check and used only when
                // the name is free.
                if (obj.ReportMain.ID == 0)
                {
                    int NewReportID = daRM.GetNewReportID(dbconn);
                    ReportMain obj1 = new ReportMain();
                    obj1.Name = obj.ReportMain.Name;
                    obj1.Type = obj.ReportMain.Type;
                    obj1.User.UserID = obj.ReportMain.User.UserID;

                    if (!daRM.CheckReportMainTable(obj1, dbconn))
                    {
                        Err.ERROR_MSG1 = "Duplicate Report Name.";
                    }
                    else
                    {
                        obj.ReportMain.ID = NewReportID;
                        daRM.InsertReportMainFromReportWriter(obj, dbconn);

                        obj.ReportMain.ID = NewReportID;
                        Err.ERROR_MSG3 = NewReportID.ToString();
                    }
                }
                else
                {
                    // An existing report has its main record updated before any row is added.
                    daRM.UpdateReportMainFromReportWriter(obj, dbconn);
                }

                // Continues only while ERROR_MSG1 equals string.Empty, that is, when no duplicate
                // name was found.
                if (Err.ERROR_MSG1 == string.Empty)
                {
                    // ColumnMFlag marks whether the same table and column already exist in this
                    // report: 0 when GetDuplicateColumnName returns 0, 1 when it returns more.
                    obj.ColumnMFlag = "0";

                    if (da.GetDuplicateColumnName(obj.ReportMain.ID, obj.ColumnName, obj.TableName, dbconn) > 0)
                    {
                        obj.ColumnMFlag = "1";
                    }

                    // IsAddNewRow of F only creates or updates the report; any other value looks
                    // up the column's code type through CategoryDAL and inserts the row.
                    if (obj.ReportMain.IsAddNewRow != "F")
                    {
                        CategoryDAL category = new CategoryDAL();
                        obj.CodeType = category.GetCategoryByCodeComplete(obj.ColumnName, dbconn);
                        da.InsertReportDetailFromReportWriter(obj, dbconn);
                    }
                    
                    // Commits only a connection this method opened; a caller's transaction is left
                    // for the caller to finish.
                    if (IsDispose)
                    {
                        dbconn.TransCommit();
                    }
                }
            }
            catch (Exception ex)
            {
                if (IsDispose)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return Err;
        }
        /// <summary>
        /// Deletes one detail row by its ID, then calls UpdateColumnFlagM and SortFieldIDByReportID
        /// with the row's ReportID, in that order, so both run after the row is gone. No
        /// transaction groups the three calls.
        /// </summary>
        public void DeleteByAutoID(ReportMain obj, AccessTokenDB AccessObj)
        {
            ReportDetailDAL da = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }
                da.DeleteByAutoID(obj.ID, dbconn);
                da.UpdateColumnFlagM(obj.ReportID, dbconn);
                da.SortFieldIDByReportID(obj.ReportID, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Deletes the report's query record and then its detail rows in one transaction,
        /// committing or rolling back on dbconn whether or not this method opened it.
        /// </summary>
        public void DeleteByReportID(ReportMain obj, AccessTokenDB AccessObj)
        {
            ReportMainDAL daRM = new ReportMainDAL();
            ReportDetailDAL da = new ReportDetailDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                    dbconn.TransBegin();
                }
                ReportCodeM obj1 = new ReportCodeM();
                obj1.REPORTID = obj.ID;
                daRM.DeleteQueryByReportID(obj1, dbconn);
                da.DeleteByReportID(obj.ID, dbconn);
                dbconn.TransCommit();
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {

                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Returns a DataSet whose first table is the report's sort-by rows and whose second is the
        /// report writer filter, so callers read them as Tables[0] and Tables[1].
        /// </summary>
        public DataSet LoadSortBy(ReportMain obj, AccessTokenDB AccessObj)
        {
            DataSet ds = new DataSet();
            ReportDetailDAL da = new ReportDetailDAL();
            ReportMainDAL daRM = new ReportMainDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }


                ds.Tables.Add(da.GetReportSortByReportId(obj.ID, dbconn));
                ds.Tables.Add(daRM.GetReportWriterFilter(obj, dbconn));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Places the user-defined query rows for the report ID into a new DataSet as its only
        /// table.
        /// </summary>
        public DataSet LoadUserDefinedQuery(ReportMain obj, AccessTokenDB AccessObj)
        {
            DataSet ds = new DataSet();
            ReportDetailDAL da = new ReportDetailDAL();
            ReportMainDAL daRM = new ReportMainDAL();
            bool IsDispose = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(AccessObj);
                if (dbconn == null)
                {
                    IsDispose = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                }


                ds.Tables.Add(da.GetUserDefinedQuery(obj.ID, dbconn));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (IsDispose)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }
        /// <summary>
        /// Writes one audit row for a query expert insert, update or delete on the given
        /// connection, so it belongs to the caller's transaction. NewValue reads name [ id ], e.g.
        /// Staff List [ 42 ], the Description Report Type [ U ], and the query string goes into
        /// Otherdesciption; TranStamp is local time from DateTime.Now.
        /// </summary>
        public void InsertAudit(string QueryString, string ReportType, int ReportID, String ReportName, String Period, String Cycle, string UserID, string Operation, DbConnect dbconn)
        {
            AuditDAL da = new AuditDAL();
            Audit obj1 = new Audit();
            obj1.NewValue = ReportName + " [ " + ReportID.ToString() + " ]";
            obj1.Operation = Operation;
            obj1.Description = "Report Type [ " + ReportType + " ]";
            obj1.TranStamp = DateTime.Now;
            obj1.User.UserID = UserID;
            obj1.TableName = "REPORTDETAIL";
            obj1.Otherdesciption = QueryString;
            obj1.FieldName = "QUERY EXPERT";
            obj1.Period.Value = Period;
            obj1.Cycle.Code = Cycle;
            da.Insert(obj1, dbconn);
        }

        // A saved condition row holds plain table and column names, and the brackets, operator and relation that the
        // report writer's boxes and lists give; with nullOperators, IS and IS NOT too (set for = / <> before NULL).
        private static bool IsReportWriterCondition(string leftFlag, string tableName, string columnName, string sOperator, string rightFlag, string relType, bool nullOperators = false)
        {
            // The six parts are joined with | and matched as one string, ignoring case.
            // (|EMPLOYEE|SEX|=||AND passes, as does an empty operator or a blank relation such as
            // the space written for ---. A column name holding a space or a dot, a left flag with
            // anything but ( and whitespace, or a relation other than AND or OR makes it fail.
            return Regex.IsMatch(leftFlag + "|" + tableName + "|" + columnName + "|" + sOperator + "|" + rightFlag + "|" + relType,
                @"^[\s(]*\|\w*\|\w*\|(=|<>|>=?|<=?|Like|" + (nullOperators ? @"\s*IS( NOT)?\s*|" : "") + @")\|[\s)]*\|\s*(AND|OR|)$", RegexOptions.IgnoreCase);
        }
    }
}
