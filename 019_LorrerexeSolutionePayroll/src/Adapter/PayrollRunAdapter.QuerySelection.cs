/*
 * Builds an SQL condition fragment that narrows an employee query for a report-writer profile, in
 * two overloads that differ in the connection they read from and in how they format dates. Each
 * works out the pay period from the session's login token, or from the current year and month.
 * When ReportId is below -1 it returns a fixed date-range clause chosen by ReportName. Otherwise
 * it loads that report's REPORTDTL rows into the "ReportDtlTemp" table and turns each row into one
 * predicate, joined in table order by the row's RelType, with LeftFlag and RightFlag supplying any
 * parentheses. The result begins with AND and encloses the rest in one pair of parentheses; an
 * empty string means no extra condition.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.WebUtil;
using System.Web;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Reads REPORTDTL through the DB member and writes every date literal as MM-dd-yyyy. It
        /// uppercases column names, table names and values, and turns an empty or NULL DATETIME
        /// value into an IS NULL test. bWithTrans is only passed on to OpenTable.
        /// </summary>
        public string GetQuerySelection(ReportWriterProfileItem itemReportWriter, bool bWithTrans)
        {
            Library Lib = new Library();
            // Period is read as six characters, a four-digit year followed by a two-digit month.
            // The fallback builds that shape from the clock, padding month 3 to "03". The session
            // must hold a LoginToken object, or the cast fails before anything else runs.
            string Period = string.IsNullOrEmpty(((LoginToken)HttpContext.Current.Session["LoginToken"]).Period) ? System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString().PadLeft(2, '0') : ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
            // Month is taken from characters 5 and 6 and Year from the first four. A Period
            // shorter than six characters makes Substring throw ArgumentOutOfRangeException.
            string Month = Period.Substring(4, 2);
            string Year = Period.Substring(0, 4);
            // FromDate is built from day "01" of the period. EndDate uses the day count that
            // Lib.DaysInMonth returns for the same month and year, so each preset spans the whole
            // calendar month, both ends inclusive.
            DateTime FromDate = Lib.ResetDateTime(Month, "01", Year);
            DateTime EndDate = Lib.ResetDateTime(Month, Lib.DaysInMonth(Convert.ToInt32(Month), Convert.ToInt32(Year)).ToString(), Year);
            // Ids below -1 select a built-in preset by ReportName. A name that matches none of the
            // five falls through to the REPORTDTL lookup with that negative id.
            if (itemReportWriter.ReportId < -1)
            {
                // ACTIVE keeps anyone hired by the last day who was not terminated before the
                // first day, counting a NULL termination date as still employed. ALL adds no
                // filter. CONF, HIRE and TERM test whether their date column falls inside the
                // month. Column names are left unqualified in this overload.
                if (itemReportWriter.ReportName == "ACTIVE")
                    return " AND ((HIRED_DATE <= '" + EndDate.ToString("MM-dd-yyyy")
          + "' AND TERMINATION_DATE >= '" + FromDate.ToString("MM-dd-yyyy") + "') OR (HIRED_DATE <= '"
          + EndDate.ToString("MM-dd-yyyy") + "' AND TERMINATION_DATE IS NULL ))";
                else if (itemReportWriter.ReportName == "ALL")
                    return "";
                else if (itemReportWriter.ReportName == "CONF")
                    return " AND ((CONFIRM_DUE_DATE >= '" + FromDate.ToString("MM-dd-yyyy") + "') and "
          + "(CONFIRM_DUE_DATE <= '" + EndDate.ToString("MM-dd-yyyy") + "'))";
                else if (itemReportWriter.ReportName == "HIRE")
                    return " AND ((HIRED_DATE >= '" + FromDate.ToString("MM-dd-yyyy")
          + "') and " + "(HIRED_DATE <= '" + EndDate.ToString("MM-dd-yyyy") + "' ))";
                else if (itemReportWriter.ReportName == "TERM")
                    return " AND ((TERMINATION_DATE >= '" + FromDate.ToString("MM-dd-yyyy") + "') AND "
          + "(TERMINATION_DATE <= '" + EndDate.ToString("MM-dd-yyyy") + "' ))";
            }

            // The id is inserted as integer text, so one report's detail rows are fetched in the
            // order the database returns them. That order sets which row counts as first, middle
            // or last below.
            string strSQL = "SELECT * FROM REPORTDTL WHERE REPORTID = "
        + itemReportWriter.ReportId.ToString();
            // The rows are placed in DB.dbDataSet under the name "ReportDtlTemp", and every later
            // read goes through that same table name.
            bool Succ = DB.OpenTable(strSQL, bWithTrans, "ReportDtlTemp");
            // A failed load gives the caller an empty condition, the same as the ALL preset.
            if (!Succ)
                return "";
            // A report with no detail rows also yields no condition, so the Substring calls at the
            // end never see an empty string.
            if (DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count == 0)
                return "";

            string strSQLCondition = string.Empty;

            // iCount sorts each row into one of four position cases: the only row, the first of
            // several, a middle row, or the last of several.
            int iCount = DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;
            // Opens a subquery with a leading AND that keeps employees having an EMPSERV record in
            // this period. The subquery is left ending in "AND " so the row's predicate can
            // follow, and the row code closes it with " ) ". The variant below has no leading AND
            // and is used after the first row, where the previous row's RelType already joins the
            // two.
            string strCheckSQLServ = " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO "
        + "FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + Period + "' AND ";
            string strCheckSQLServWith = " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV "
        + "WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + Period + "' AND ";
            for (int i = 0; i < DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; i++)
            {
                // Each column is read with the same rule: null or empty text gives "", otherwise
                // the value is trimmed. A database NULL arrives as DBNull, whose ToString is
                // empty, so it is caught by the IsNullOrEmpty test.
                DataRow item = DB.dbDataSet.Tables["ReportDtlTemp"].Rows[i];
                string LeftFlag = (item["LeftFlag"] == null || string.IsNullOrEmpty(item["LeftFlag"].ToString()))
          ? "" : item["LeftFlag"].ToString().Trim();
                // Uppercasing ColumnName, FieldType, FieldValue and TableName means every
                // comparison below is made against upper-case names. Quoted string values also
                // reach the SQL in upper case.
                string ColumnName = (item["ColumnName"] == null || string.IsNullOrEmpty(item["ColumnName"].ToString()))
          ? "" : item["ColumnName"].ToString().Trim().ToUpper();
                string OperateFlag = (item["OperateFlag"] == null || string.IsNullOrEmpty(item["OperateFlag"].ToString()))
          ? "" : item["OperateFlag"].ToString().Trim();
                string FieldType = (item["FieldType"] == null || string.IsNullOrEmpty(item["FieldType"].ToString()))
          ? "" : item["FieldType"].ToString().Trim().ToUpper();
                string FieldValue = (item["FieldValue"] == null || string.IsNullOrEmpty(item["FieldValue"].ToString()))
          ? "" : item["FieldValue"].ToString().Trim().ToUpper();
                // A DATETIME row with a real value is parsed with Convert.ToDateTime under the
                // current culture and rewritten as MM-dd-yyyy. Text that does not parse as a date
                // throws FormatException out of this method.
                if (FieldType == "DATETIME" && FieldValue != "NULL" && (!string.IsNullOrEmpty(FieldValue) &&
          FieldValue.Trim() != "''"))
                    FieldValue = (item["FieldValue"] == null || string.IsNullOrEmpty(item["FieldValue"].ToString()))
            ? "01/01/1900" : Convert.ToDateTime(item["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy");

                string RightFlag = (item["RightFlag"] == null || string.IsNullOrEmpty(item["RightFlag"].ToString()))
          ? "" : item["RightFlag"].ToString().Trim();
                string RelType = (item["RelType"] == null || string.IsNullOrEmpty(item["RelType"].ToString()))
          ? "" : item["RelType"].ToString().Trim();
                string TableName = (item["TableName"] == null || string.IsNullOrEmpty(item["TableName"].ToString()))
          ? "" : item["TableName"].ToString().Trim().ToUpper();
                // "---" stands for no connector and becomes a single space, so nothing joins this
                // row to the next.
                if (RelType == "---")
                    RelType = " ";

                // An empty, NULL or '' DATETIME value becomes the word NULL with a blank operator.
                // For example, EMPLOYEE.HIRED_DATE yields roughly "EMPLOYEE.HIRED_DATE   'NULL' ",
                // which the replace after the loop turns into "EMPLOYEE.HIRED_DATE   IS NULL ".
                if (FieldType == "DATETIME" && ((FieldValue == "NULL") || (string.IsNullOrEmpty(FieldValue)) || FieldValue == "''"))
                {
                    FieldValue = "NULL";
                    OperateFlag = " ";
                }
                else
                {
                    // Doubling single quotes keeps a value such as AB'C inside one SQL literal as
                    // 'AB''C'. The NULL case above skips this, since NULL has no quotes.
                    FieldValue = FieldValue.Replace("'", "''");
                }

                // The only row starts with AND, supplied either directly or by strCheckSQLServ,
                // and gets no RelType because nothing follows it.
                if (i == 0 && iCount == 1)
                {
                    // Character types are quoted. Only the exact text "Like" selects the wildcard
                    // form '%value%'; "LIKE" or "like" fall to the plain quoted form.
                    if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "CHAR"
            || FieldType == "NCHAR")
                    {
                        if (OperateFlag == "Like")
                        {
                            // For example, an EMPSERV row with column DEPT, operator = and value X
                            // produces " AND EMPLOYEE.EMP_NO IN (SELECT ... PERIOD='<period>' AND
                            // EMPSERV.DEPT = 'X'  ) ".
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName
                  + "." + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ) ";
                            else
                                strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName
                  + "." + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " ) ";
                            else
                                strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " ";
                        }
                    }
                    else if (FieldType == "DATETIME")
                    {
                        // In the only-row case DATETIME has its own branch with no Like form. The
                        // value is always quoted with the stored operator, or with a blank
                        // operator and 'NULL' for an empty date.
                        if (TableName.ToUpper().Trim() == "EMPSERV")
                            strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName
                + "." + ColumnName + " " + OperateFlag + " " + "'" + FieldValue
                + "' " + RightFlag + " ) ";
                        else
                            strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                + ColumnName + " " + OperateFlag + " " + "'" + FieldValue
                + "' " + RightFlag + " ";
                    }
                    else
                    {
                        // Types that are neither character nor DATETIME are still quoted with
                        // wildcards under Like. Otherwise the value goes in bare, so a value of 5
                        // with operator > gives "TABLE.COL > 5".
                        if (OperateFlag == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName
                  + "." + ColumnName + " " + OperateFlag + " "
                  + "'%" + FieldValue + "%' "
                  + RightFlag + " ) ";
                            else
                                strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName
                  + "." + ColumnName + " " + OperateFlag + " " + FieldValue + " "
                  + RightFlag + " ) ";
                            else
                                strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + FieldValue + " "
                  + RightFlag + " ";
                        }
                    }
                }

                // The first of several rows starts with AND like the only row, but appends its
                // RelType so that the next row joins on.
                if (i == 0 && iCount > 1 && i != (iCount - 1))
                {
                    // From here on DATETIME is grouped with the character types, so a DATETIME row
                    // whose operator is "Like" gets the '%value%' form.
                    if (FieldType == "NVARCHAR" || FieldType == "VARCHAR"
            || FieldType == "DATETIME" || FieldType == "CHAR"
            || FieldType == "NCHAR")
                    {
                        if (OperateFlag == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName
                  + "." + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " " + RelType + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName
                  + "." + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " " + RelType + " ";
                        }
                    }
                    else
                    {
                        if (OperateFlag == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName
                  + "." + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " " + RelType + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName
                  + "." + ColumnName + " " + OperateFlag + " " + FieldValue + " "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + FieldValue + " "
                  + RightFlag + " " + RelType + " ";
                        }
                    }
                }

                // Middle rows add no AND of their own; the previous row's RelType joins them. For
                // example, rows A, B and C with RelTypes OR, AND and "---" give " AND  E.A = 'x'
                // OR   E.B = 'y'  AND   E.C = 'z' ".
                if (i != 0 && i != (iCount - 1))
                {
                    if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME"
            || FieldType == "CHAR" || FieldType == "NCHAR")
                    {
                        if (OperateFlag == "Like")
                        {
                            // EMPSERV middle rows use the variant without the leading AND, because
                            // the preceding RelType already supplies the connector before the
                            // subquery.
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServWith + LeftFlag + " " + TableName
                  + "." + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " " + RelType + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServWith + LeftFlag + " " + TableName
                  + "." + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " " + RelType + " ";
                        }
                    }
                    else
                    {
                        if (OperateFlag == "Like")
                        {
                            // The Like form here places RightFlag straight after the closing
                            // quote, with no space between them.
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServWith + LeftFlag + " " + TableName
                  + "." + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%'"
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " " + RelType + " ";
                        }
                        else
                        {
                            // In this non-character, non-Like case the EMPSERV form quotes the
                            // value, while the other form leaves it bare.
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServWith + LeftFlag + " " + TableName
                  + "." + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + FieldValue + " "
                  + RightFlag + " " + RelType + " ";
                        }
                    }
                }

                // In the non-EMPSERV forms the last row drops its RelType, so no trailing
                // connector is left. The EMPSERV forms still append RelType after the closing
                // parenthesis, so that row's stored RelType ends up at the end of the text.
                if (i != 0 && i == (iCount - 1))
                {
                    if (FieldType == "NVARCHAR" || FieldType == "VARCHAR"
            || FieldType == "DATETIME" || FieldType == "CHAR"
            || FieldType == "NCHAR")
                    {
                        if (OperateFlag == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServWith + LeftFlag + " " + TableName
                  + "." + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServWith + LeftFlag + " " + TableName
                  + "." + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " ";
                        }
                    }
                    else
                    {
                        if (OperateFlag == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServWith + LeftFlag + " " + TableName
                  + "." + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ";
                        }
                        else
                        {
                            // As with middle rows, the EMPSERV form quotes the value here while
                            // the other form inserts it bare.
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServWith + LeftFlag + " " + TableName
                  + "." + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + FieldValue + " "
                  + RightFlag + " ";
                        }
                    }
                }
            }
            // The replace acts on the whole accumulated text, so it rewrites every quoted NULL,
            // whichever row produced it.
            strSQLCondition = strSQLCondition.Replace("'NULL'", "IS NULL");
            // Every row falls into exactly one position case, and the first one always starts with
            // " AND ", so the fifth character is a space. That space is swapped for "(" and a ")"
            // is added at the end. For example, " AND  E.A = 'X'  OR  E.B = 'Y' " becomes " AND(
            // E.A = 'X'  OR  E.B = 'Y' )", which keeps an OR between rows inside the group.
            return strSQLCondition.Substring(0, 4) + "(" + strSQLCondition.Substring(5, strSQLCondition.Length - 5) + ")";
        }

        /// <summary>
        /// Follows the same row rules as the overload above, with these differences. It reads
        /// through the caller's DbConn, passed by reference. Presets use yyyy-MM-dd and
        /// EMPLOYEE-qualified columns. ColumnName and FieldValue keep their stored case. Every
        /// DATETIME row is converted, and no IS NULL rewrite happens at the end.
        /// </summary>
        public string GetQuerySelection(ref myDBConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            Library Lib = new Library();
            // Period comes from the same session token with the same fallback, and the same
            // six-character year-then-month shape is required.
            string Period = string.IsNullOrEmpty(((LoginToken)HttpContext.Current.Session["LoginToken"]).Period) ? System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString().PadLeft(2, '0') : ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
            string Month = Period.Substring(4, 2);
            string Year = Period.Substring(0, 4);
            DateTime FromDate = Lib.ResetDateTime(Month, "01", Year);
            DateTime EndDate = Lib.ResetDateTime(Month, Lib.DaysInMonth(Convert.ToInt32(Month), Convert.ToInt32(Year)).ToString(), Year);
            // The presets match the overload above, except that dates are written year-month-day,
            // columns are prefixed with EMPLOYEE, and each clause ends with a space.
            if (itemReportWriter.ReportId < -1)
            {
                if (itemReportWriter.ReportName == "ACTIVE")
                    return " AND ((EMPLOYEE.HIRED_DATE <= '" + EndDate.ToString("yyyy-MM-dd")
          + "' AND EMPLOYEE.TERMINATION_DATE >= '" + FromDate.ToString("yyyy-MM-dd") + "') OR (EMPLOYEE.HIRED_DATE <= '"
          + EndDate.ToString("yyyy-MM-dd") + "' AND EMPLOYEE.TERMINATION_DATE IS NULL )) ";
                else if (itemReportWriter.ReportName == "ALL")
                    return "";
                else if (itemReportWriter.ReportName == "CONF")
                    return " AND ((EMPLOYEE.CONFIRM_DUE_DATE >= '" + FromDate.ToString("yyyy-MM-dd") + "') AND "
          + "(EMPLOYEE.CONFIRM_DUE_DATE <= '" + EndDate.ToString("yyyy-MM-dd") + "')) ";
                else if (itemReportWriter.ReportName == "HIRE")
                    return " AND ((EMPLOYEE.HIRED_DATE >= '" + FromDate.ToString("yyyy-MM-dd")
          + "') AND " + "(EMPLOYEE.HIRED_DATE <= '" + EndDate.ToString("yyyy-MM-dd") + "' )) ";
                else if (itemReportWriter.ReportName == "TERM")
                    return " AND ((EMPLOYEE.TERMINATION_DATE >= '" + FromDate.ToString("yyyy-MM-dd")
          + "') AND " + "(EMPLOYEE.TERMINATION_DATE <= '" + EndDate.ToString("yyyy-MM-dd") + "' )) ";
            }

            string strSQL = "SELECT * FROM REPORTDTL WHERE REPORTID = " + itemReportWriter.ReportId.ToString();
            // The lookup is loaded into DbConn.dbDataSet under "ReportDtlTemp", and the loop below
            // reads it back from that dataset.
            bool Succ = DbConn.OpenTable(strSQL, bWithTrans, "ReportDtlTemp");
            // A failed load or a report with no rows returns an empty condition, exactly as in the
            // other overload.
            if (!Succ)
                return "";
            if (DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count == 0)
                return "";

            string strSQLCondition = string.Empty;

            int iCount = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;
            // These are the same two subquery openers as above, built from this overload's Period.
            string strCheckSQLServ = " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO "
          + "FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + Period + "' AND ";
            string strCheckSQLServWith = " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV "
          + "WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + Period + "' AND ";
            for (int i = 0; i < DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; i++)
            {
                DataRow item = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows[i];
                string LeftFlag = (item["LeftFlag"] == null || string.IsNullOrEmpty(item["LeftFlag"].ToString()))
            ? "" : item["LeftFlag"].ToString().Trim();
                // Unlike the other overload, ColumnName and FieldValue are not uppercased, so
                // string values reach the SQL in the case they were stored.
                string ColumnName = (item["ColumnName"] == null || string.IsNullOrEmpty(item["ColumnName"].ToString()))
            ? "" : item["ColumnName"].ToString().Trim();
                string OperateFlag = (item["OperateFlag"] == null || string.IsNullOrEmpty(item["OperateFlag"].ToString()))
            ? "" : item["OperateFlag"].ToString().Trim();
                string FieldType = (item["FieldType"] == null || string.IsNullOrEmpty(item["FieldType"].ToString()))
            ? "" : item["FieldType"].ToString().Trim().ToUpper();
                string FieldValue = (item["FieldValue"] == null || string.IsNullOrEmpty(item["FieldValue"].ToString()))
            ? "" : item["FieldValue"].ToString().Trim();
                // Every DATETIME row is converted here. An empty value becomes the literal
                // "01/01/1900", and any other value is parsed and written MM-dd-yyyy, even though
                // the presets above use year-month-day. Text such as NULL is handed to
                // Convert.ToDateTime and throws FormatException.
                if (FieldType == "DATETIME")
                    FieldValue = (item["FieldValue"] == null || string.IsNullOrEmpty(item["FieldValue"].ToString()))
              ? "01/01/1900" : Convert.ToDateTime(item["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy");

                string RightFlag = (item["RightFlag"] == null || string.IsNullOrEmpty(item["RightFlag"].ToString()))
            ? "" : item["RightFlag"].ToString().Trim();
                string TableName = (item["TableName"] == null || string.IsNullOrEmpty(item["TableName"].ToString()))
            ? "" : item["TableName"].ToString().Trim().ToUpper();
                string RelType = (item["RelType"] == null || string.IsNullOrEmpty(item["RelType"].ToString()))
            ? "" : item["RelType"].ToString().Trim();
                // As above, "---" means the row carries no connector.
                if (RelType == "---")
                    RelType = " ";

                // Quote doubling runs for every row. Converted dates contain no quotes, so they
                // pass through unchanged.
                FieldValue = FieldValue.Replace("'", "''");

                // The only row is prefixed with AND and gets no RelType, using the same type
                // branches as the other overload.
                if (i == 0 && iCount == 1)
                {
                    if (FieldType == "NVARCHAR" || FieldType == "VARCHAR"
            || FieldType == "CHAR" || FieldType == "NCHAR")
                    {
                        if (OperateFlag == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ) ";
                            else
                                strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " ) ";
                            else
                                strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " ";
                        }
                    }
                    else if (FieldType == "DATETIME")
                    {
                        // A DATETIME value is always quoted with its stored operator. An empty
                        // date arrives here as '01/01/1900' rather than as a NULL test.
                        if (TableName.ToUpper().Trim() == "EMPSERV")
                            strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName + "."
                + ColumnName + " " + OperateFlag + " " + "'" + FieldValue
                + "' " + RightFlag + " ) ";
                        else
                            strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                + ColumnName + " " + OperateFlag + " " + "'" + FieldValue
                + "' " + RightFlag + " ";
                    }
                    else
                    {
                        if (OperateFlag == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ) ";
                            else
                                strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ";
                        }
                        else
                        {
                            // Non-character values without Like are inserted unquoted, for both
                            // the EMPSERV and the plain form.
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + FieldValue + " "
                  + RightFlag + " ) ";
                            else
                                strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + FieldValue + " "
                  + RightFlag + " ";
                        }
                    }
                }

                // The first of several rows: AND prefix plus RelType. DATETIME joins the character
                // group, so it takes the wildcard form under "Like".
                if (i == 0 && iCount > 1 && i != (iCount - 1))
                {
                    if (FieldType == "NVARCHAR" || FieldType == "VARCHAR"
            || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                    {
                        if (OperateFlag == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " " + RelType + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " " + RelType + " ";
                        }
                    }
                    else
                    {
                        if (OperateFlag == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " " + RelType + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServ + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + FieldValue + " "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " AND " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + FieldValue + " "
                  + RightFlag + " " + RelType + " ";
                        }
                    }
                }

                // Middle rows rely on the previous RelType for their connector and use the opener
                // without AND for EMPSERV.
                if (i != 0 && i != (iCount - 1))
                {
                    if (FieldType == "NVARCHAR" || FieldType == "VARCHAR"
            || FieldType == "DATETIME" || FieldType == "CHAR"
            || FieldType == "NCHAR")
                    {
                        if (OperateFlag == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServWith + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " " + RelType + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServWith + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " " + RelType + " ";
                        }
                    }
                    else
                    {
                        if (OperateFlag == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServWith + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " " + RelType + " ";
                        }
                        else
                        {
                            // Here too the EMPSERV form quotes a non-character value while the
                            // plain form leaves it bare.
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServWith + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + FieldValue + " "
                  + RightFlag + " " + RelType + " ";
                        }
                    }
                }

                // The last row omits RelType in the plain forms, while the EMPSERV forms still
                // append it after the closing parenthesis.
                if (i != 0 && i == (iCount - 1))
                {
                    if (FieldType == "NVARCHAR" || FieldType == "VARCHAR"
            || FieldType == "DATETIME" || FieldType == "CHAR"
            || FieldType == "NCHAR")
                    {
                        if (OperateFlag == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServWith + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServWith + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'" + FieldValue + "' "
                  + RightFlag + " ";
                        }
                    }
                    else
                    {
                        if (OperateFlag == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServWith + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + "'%" + FieldValue + "%' "
                  + RightFlag + " ";
                        }
                        else
                        {
                            // In this overload the last-row EMPSERV form leaves a non-character
                            // value unquoted, whereas the first overload quotes it in the same
                            // position.
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                strSQLCondition = strSQLCondition + strCheckSQLServWith + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + FieldValue + " "
                  + RightFlag + " ) " + RelType + " ";
                            else
                                strSQLCondition = strSQLCondition + " " + LeftFlag + " " + TableName + "."
                  + ColumnName + " " + OperateFlag + " " + FieldValue + " "
                  + RightFlag + " ";
                        }
                    }
                }
            }
            // The result is wrapped exactly as in the other overload, turning " AND " into " AND("
            // and closing with ")", but no 'NULL' replacement is applied first.
            return strSQLCondition.Substring(0, 4) + "(" + strSQLCondition.Substring(5, strSQLCondition.Length - 5) + ")";
        }
    }
}
