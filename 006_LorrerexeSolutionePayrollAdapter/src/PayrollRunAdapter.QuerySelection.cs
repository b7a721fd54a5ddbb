/*
 * Builds a SQL WHERE-clause fragment that narrows the employee rows for a report run. The fragment
 * comes either from one of five built-in selections chosen by ReportName, or from the condition
 * rows stored in REPORTDTL for the report. Both GetQuerySelection overloads follow the same path:
 * they take the period month from the session login token, return a date-range fragment for a
 * built-in selection, and otherwise load the REPORTDTL rows into the "ReportDtlTemp" table and
 * join one condition per row in row order, using each row's RelType as the link. A condition on
 * the EMPSERV table is placed inside an EMPLOYEE.EMP_NO IN subquery limited to the same period.
 * The result is either empty or starts with " AND", so a caller can append it to an existing WHERE
 * clause.
 */
using System;
using Lorrerex.eSolution.Class;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.WebUtil;
using System.Data;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Lib;
namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Returns "" for the ALL selection, when REPORTDTL cannot be read, or when the report has
        /// no condition rows; otherwise it returns a fragment that begins with " AND". bWithTrans
        /// is passed through unchanged to the table load.
        /// </summary>
        public string GetQuerySelection(ReportWriterProfileItem itemReportWriter, bool bWithTrans)
        {
            Library objLib = new Library();
            // The period is the login token's Period when that is set, and otherwise the current
            // year followed by the zero-padded month, so month 3 gives the suffix "03". If the
            // session holds no "LoginToken", the cast yields null and reading Period throws
            // NullReferenceException.
            string sPeriod = !string.IsNullOrEmpty(((LoginToken)HttpContext.Current.Session["LoginToken"]).Period) ? ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period
                       : DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
            // The period is read as yyyyMM: the month is characters 4-5 and the year is characters
            // 0-3. A value shorter than six characters throws ArgumentOutOfRangeException here,
            // and non-digit text makes the Convert.ToInt32 calls below throw FormatException.
            string sMonth = sPeriod.Substring(4, 2);
            string sYear = sPeriod.Substring(0, 4);
            DateTime dBgDate = objLib.ResetDateTime(sMonth, "01", sYear);
            // dEndDate takes its day from DaysInMonth for the same month and year, while dBgDate
            // uses day "01". Because the built-in ranges below compare with >= and <=, both ends
            // count as inside the range.
            DateTime dEndDate = objLib.ResetDateTime(sMonth, objLib.DaysInMonth(Convert.ToInt32(sMonth), Convert.ToInt32(sYear)).ToString(), sYear);
            // Report ids below -1 select built-in filters by ReportName, compared
            // case-sensitively. A name that matches none of the five falls through to the
            // REPORTDTL lookup with that same id.
            if (itemReportWriter.ReportId < -1)
            {
                // ACTIVE keeps anyone hired by the period end who was not terminated before the
                // period start. Someone whose TERMINATION_DATE falls inside the month still
                // counts, as does anyone with a NULL TERMINATION_DATE. Dates are written as quoted
                // MM-dd-yyyy literals against unqualified column names.
                if (itemReportWriter.ReportName == "ACTIVE")
                    return " AND ((HIRED_DATE <= '" + dEndDate.ToString("MM-dd-yyyy") + "' AND TERMINATION_DATE >= '" + dBgDate.ToString("MM-dd-yyyy") + "') OR (HIRED_DATE <= '" + dEndDate.ToString("MM-dd-yyyy") + "' AND TERMINATION_DATE IS NULL ))";
                // ALL returns an empty fragment, which adds no condition at all.
                if (itemReportWriter.ReportName == "ALL")
                    return "";
                // CONF, HIRE and TERM each bound a single date column to the inclusive month
                // range, from dBgDate to dEndDate.
                if (itemReportWriter.ReportName == "CONF")
                    return " AND ((CONFIRM_DUE_DATE >= '" + dBgDate.ToString("MM-dd-yyyy") + "') and (CONFIRM_DUE_DATE <= '" + dEndDate.ToString("MM-dd-yyyy") + "'))";
                if (itemReportWriter.ReportName == "HIRE")
                    return " AND ((HIRED_DATE >= '" + dBgDate.ToString("MM-dd-yyyy") + "') and (HIRED_DATE <= '" + dEndDate.ToString("MM-dd-yyyy") + "' ))";
                if (itemReportWriter.ReportName == "TERM")
                    return " AND ((TERMINATION_DATE >= '" + dBgDate.ToString("MM-dd-yyyy") + "') AND (TERMINATION_DATE <= '" + dEndDate.ToString("MM-dd-yyyy") + "' ))";
            }
            // ReportId is numeric, so its ToString is joined unquoted. The rows are loaded under
            // the name "ReportDtlTemp", which every later step reads back by that name.
            string sSQL = "SELECT * FROM REPORTDTL WHERE REPORTID = " + itemReportWriter.ReportId.ToString();
            bool blnSelected = DB.OpenTable(sSQL, bWithTrans, "ReportDtlTemp");
            // A failed load returns "" instead of throwing, so the caller gets the same result as
            // for a report with no conditions.
            if (!blnSelected)
            {
                return "";
            }
            //-- check if records found for report designer
            if (DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count == 0)
            {
                return "";
            }

            // sQuery collects the conditions. Row 0 always goes through one of the first two
            // position branches below, and each of those starts its text with " AND ". So once the
            // loop ends, sQuery begins with those five characters, which the wrapping step at the
            // end depends on.
            string sQuery = string.Empty;
            int iRec = DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;
            // sQuery1 opens the period-limited EMPSERV subquery and carries the leading " AND" for
            // row 0. sQuery2 is the same text without that " AND", for later rows, where the
            // previous row's RelType already supplies the link. Neither one closes its
            // parenthesis; each EMPSERV condition appends " ) " after its own text.
            string sQuery1 = " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + sPeriod.Replace("'", "''") + "' AND ";
            string sQuery2 = " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + sPeriod.Replace("'", "''") + "' AND ";

            // Exactly one of the four position tests below is true for each row: only row, first
            // of several, middle, or last. So each row contributes one condition, placed by its
            // index a against iRec.
            for (int a = 0; a < DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; a++)
            {
                DataRow rowReportDtl = DB.dbDataSet.Tables["ReportDtlTemp"].Rows[a];
                // Each field falls back to "" when empty, and a DBNull column also gives "" from
                // ToString, so a missing value takes the same fallback. ColumnName, FieldType,
                // FieldValue and TableName are upper-cased, which also makes the "NULL" checks
                // below case-insensitive.
                string sLeftFlag = (rowReportDtl["LeftFlag"] != null && !string.IsNullOrEmpty(rowReportDtl["LeftFlag"].ToString())) ? rowReportDtl["LeftFlag"].ToString().Trim() : "";
                string sColumnName = (rowReportDtl["ColumnName"] != null && !string.IsNullOrEmpty(rowReportDtl["ColumnName"].ToString())) ? rowReportDtl["ColumnName"].ToString().Trim().ToUpper() : "";
                string sOpFlag = (rowReportDtl["OperateFlag"] != null && !string.IsNullOrEmpty(rowReportDtl["OperateFlag"].ToString())) ? rowReportDtl["OperateFlag"].ToString().Trim() : "";
                string sFieldType = (rowReportDtl["FieldType"] != null && !string.IsNullOrEmpty(rowReportDtl["FieldType"].ToString())) ? rowReportDtl["FieldType"].ToString().Trim().ToUpper() : "";
                string sValue = (rowReportDtl["FieldValue"] != null && !string.IsNullOrEmpty(rowReportDtl["FieldValue"].ToString())) ? rowReportDtl["FieldValue"].ToString().Trim().ToUpper() : "";
                // A non-empty DATETIME value that is neither NULL nor '' is parsed with
                // Convert.ToDateTime under the current culture and rewritten as MM-dd-yyyy. Text
                // that does not parse throws FormatException and ends the whole call.
                if (sFieldType == "DATETIME" && !(sValue == "NULL" || string.IsNullOrEmpty(sValue) || sValue.Trim() == "''"))
                    sValue = (rowReportDtl["FieldValue"] != null && !string.IsNullOrEmpty(rowReportDtl["FieldValue"].ToString())) ? Convert.ToDateTime(rowReportDtl["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy") : "01/01/1900";
                string sRightFlag = (rowReportDtl["RightFlag"] != null && !string.IsNullOrEmpty(rowReportDtl["RightFlag"].ToString())) ? rowReportDtl["RightFlag"].ToString().Trim() : "";
                string sRelSymb = (rowReportDtl["RelType"] != null && !string.IsNullOrEmpty(rowReportDtl["RelType"].ToString())) ? rowReportDtl["RelType"].ToString().Trim() : "";
                string sTable = (rowReportDtl["TableName"] != null && !string.IsNullOrEmpty(rowReportDtl["TableName"].ToString())) ? rowReportDtl["TableName"].ToString().Trim().ToUpper() : "";
                // RelType is the text appended after a row's condition to join it to the next one.
                // "---" becomes a single space, so no link word is written.
                if (sRelSymb == "---")
                    sRelSymb = " ";
                // An empty or NULL DATETIME value becomes the literal NULL with a blank operator,
                // so the condition is first written as COLUMN 'NULL' and the final Replace turns
                // it into COLUMN IS NULL. Every other value has its single quotes doubled, so
                // O'NEIL becomes O''NEIL, because it sits inside a quoted SQL literal.
                if (sFieldType == "DATETIME" && (sValue == "NULL" || string.IsNullOrEmpty(sValue) || sValue == "''"))
                {
                    sValue = "NULL";
                    sOpFlag = " ";
                }
                else
                {
                    sValue = sValue.Replace("'", "''");
                }

                // Only row: the condition is written with a leading " AND " and no RelType, since
                // nothing follows it. In this branch text types and DATETIME take separate paths.
                if ((a == 0) && (iRec == 1))
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        // Only the exact spelling "Like" gets the '%value%' pattern. LIKE or like
                        // goes to the else branch and compares the bare quoted value.
                        if (sOpFlag == "Like")
                        {
                            // For an EMPSERV column, the condition goes inside the period-limited
                            // subquery and closes it with " ) ". For any other table it is written
                            // directly as TABLE.COLUMN.
                            if (sTable.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery1 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ) ";
                            else
                                sQuery = sQuery + " AND " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            if (sTable.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery1 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) ";
                            else
                                sQuery = sQuery + " AND " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ";
                        }
                    }
                    else
                    {
                        // In the single-row case DATETIME never gets % wrapping, so a date
                        // compares to the exact MM-dd-yyyy text, or becomes IS NULL once the final
                        // Replace runs.
                        if (sFieldType == "DATETIME")
                        {
                            if (sTable.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery1 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) ";
                            else
                                sQuery = sQuery + " AND " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ";
                        }
                        else
                        {
                            // All other types, such as numerics, follow the same Like rule as the
                            // text types, so a numeric column under "Like" is matched against
                            // '%value%'.
                            if (sOpFlag == "Like")
                            {
                                if (sTable.ToUpper().Trim() == "EMPSERV")
                                    sQuery = sQuery + sQuery1 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ) ";
                                else
                                    sQuery = sQuery + " AND " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sTable.ToUpper().Trim() == "EMPSERV")
                                    sQuery = sQuery + sQuery1 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) ";
                                else
                                    sQuery = sQuery + " AND " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ";
                            }
                        }
                    }
                }

                // First of several rows: the same leading " AND " as the single-row case, followed
                // by the row's RelType so the next condition attaches to it. The a != iRec - 1
                // test is always true here because iRec > 1. Unlike the single-row branch,
                // DATETIME is grouped with the text types and gets % wrapping under "Like".
                if ((a == 0) && (iRec > 1) && (a != (iRec - 1)))
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOpFlag == "Like")
                        {
                            if (sTable.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery1 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " AND " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " " + sRelSymb + " ";
                        }
                        else
                        {
                            if (sTable.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery1 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " AND " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " " + sRelSymb + " ";
                        }
                    }
                    else
                    {
                        if (sOpFlag == "Like")
                        {
                            if (sTable.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery1 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " AND " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " " + sRelSymb + " ";
                        }
                        else
                        {
                            if (sTable.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery1 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " AND " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " " + sRelSymb + " ";
                        }
                    }
                }

                // Middle rows: there is no leading AND, because the previous row's RelType already
                // joins this one. EMPSERV rows use sQuery2 for the same reason, and every row
                // appends its own RelType after the condition.
                if ((a != 0) && (a != (iRec - 1)))
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOpFlag == "Like")
                        {
                            if (sTable.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery2 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " " + sRelSymb + " ";
                        }
                        else
                        {
                            if (sTable.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery2 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " " + sRelSymb + " ";
                        }
                    }
                    else
                    {
                        if (sOpFlag == "Like")
                        {
                            if (sTable.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery2 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%'" + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " " + sRelSymb + " ";
                        }
                        else
                        {
                            if (sTable.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery2 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " " + sRelSymb + " ";
                        }
                    }
                }

                // Last row: for plain columns the condition ends without RelType, so no link word
                // trails the chain. With two EMPLOYEE rows, DEPT = 'HR' with RelType OR and then
                // GRADE = 'A', the loop yields, spacing aside, " AND EMPLOYEE.DEPT = 'HR' OR
                // EMPLOYEE.GRADE = 'A' ".
                if ((a != 0) && (a == (iRec - 1)))
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOpFlag == "Like")
                        {
                            if (sTable.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery2 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            if (sTable.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery2 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ";
                        }
                    }
                    else
                    {
                        if (sOpFlag == "Like")
                        {
                            if (sTable.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery2 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            if (sTable.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery2 + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " " + sLeftFlag + " " + sTable + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ";
                        }
                    }
                }
            }
            // Turns each quoted 'NULL' literal into IS NULL, completing the empty-DATETIME
            // conditions. For example, EMPLOYEE.TERMINATION_DATE 'NULL' with its blank operator
            // becomes EMPLOYEE.TERMINATION_DATE IS NULL.
            sQuery = sQuery.Replace("'NULL'", "IS NULL");
            // Keeps the first four characters " AND", drops the space at index 4, and wraps the
            // rest in parentheses. This keeps an OR between rows inside this fragment, so it
            // cannot widen the caller's WHERE clause. Continuing the example, the result is " AND(
            // EMPLOYEE.DEPT = 'HR' OR EMPLOYEE.GRADE = 'A' )". The step relies on sQuery starting
            // with " AND ", which row 0 guarantees.
            sQuery = sQuery.Substring(0, 4) + "(" + sQuery.Substring(5, sQuery.Length - 5) + ")";
            return sQuery;
        }

        /// <summary>
        /// Same selection logic as the overload above, but it runs against the DbConn passed by
        /// ref, and that connection's dataset receives "ReportDtlTemp". Unlike the first overload,
        /// it keeps ColumnName and FieldValue in their stored case. Its built-in selections use
        /// EMPLOYEE.-qualified columns, yyyy-MM-dd dates and a trailing space.
        /// </summary>
        public string GetQuerySelection(ref myDBConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            Library objLib = new Library();
            // The period comes from the session token, or else from the current year and month,
            // with the same yyyyMM layout. A missing token or a short period throws the same
            // exceptions as in the first overload.
            string sPeriod = !string.IsNullOrEmpty(((LoginToken)HttpContext.Current.Session["LoginToken"]).Period) ? ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period
                             : DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
            string sMonth = sPeriod.Substring(4, 2);
            string sYear = sPeriod.Substring(0, 4);
            DateTime dBgDate = objLib.ResetDateTime(sMonth, "01", sYear);
            DateTime dEndDate = objLib.ResetDateTime(sMonth, objLib.DaysInMonth(Convert.ToInt32(sMonth), Convert.ToInt32(sYear)).ToString(), sYear);
            // Built-in selections for ids below -1. A name that matches none of the five falls
            // through to the REPORTDTL lookup.
            if (itemReportWriter.ReportId < -1)
            {
                // ACTIVE: hired on or before the period end, and either terminated on or after the
                // period start or never terminated.
                if (itemReportWriter.ReportName == "ACTIVE")
                    return " AND ((EMPLOYEE.HIRED_DATE <= '" + dEndDate.ToString("yyyy-MM-dd") + "' AND EMPLOYEE.TERMINATION_DATE >= '" + dBgDate.ToString("yyyy-MM-dd") + "') OR (EMPLOYEE.HIRED_DATE <= '" + dEndDate.ToString("yyyy-MM-dd") + "' AND EMPLOYEE.TERMINATION_DATE IS NULL )) ";
                // ALL adds no condition.
                if (itemReportWriter.ReportName == "ALL")
                    return "";
                // CONF, HIRE and TERM each bound one EMPLOYEE date column to the inclusive month
                // range.
                if (itemReportWriter.ReportName == "CONF")
                    return " AND ((EMPLOYEE.CONFIRM_DUE_DATE >= '" + dBgDate.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.CONFIRM_DUE_DATE <= '" + dEndDate.ToString("yyyy-MM-dd") + "')) ";
                if (itemReportWriter.ReportName == "HIRE")
                    return " AND ((EMPLOYEE.HIRED_DATE >= '" + dBgDate.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.HIRED_DATE <= '" + dEndDate.ToString("yyyy-MM-dd") + "' )) ";
                if (itemReportWriter.ReportName == "TERM")
                    return " AND ((EMPLOYEE.TERMINATION_DATE >= '" + dBgDate.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.TERMINATION_DATE <= '" + dEndDate.ToString("yyyy-MM-dd") + "' )) ";
            }
            // Loads this report's conditions into DbConn's dataset under "ReportDtlTemp". A failed
            // load or zero rows returns "".
            string sSQL = "SELECT * FROM REPORTDTL WHERE REPORTID = " + itemReportWriter.ReportId.ToString();
            bool blnSelected = DbConn.OpenTable(sSQL, bWithTrans, "ReportDtlTemp");
            if (!blnSelected)
            {
                return "";
            }
            //-- check if records found for report designer
            if (DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count == 0)
            {
                return "";
            }

            string sQuery = string.Empty;

            int iRec = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;
            // The same subquery openers as in the first overload: sQuery1 carries the leading "
            // AND" for row 0, and sQuery2 omits it for later rows. Each is closed by the " ) "
            // that its EMPSERV condition appends.
            string sQuery1 = " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + sPeriod.Replace("'", "''") + "' AND ";
            string sQuery2 = " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + sPeriod.Replace("'", "''") + "' AND ";

            for (int a = 0; a < DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; a++)
            {
                DataRow rowReportDtl = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows[a];
                string sLeftFlag = (rowReportDtl["LeftFlag"] != null && !string.IsNullOrEmpty(rowReportDtl["LeftFlag"].ToString())) ? rowReportDtl["LeftFlag"].ToString().Trim() : "";
                // ColumnName and FieldValue are not upper-cased here, so column names and values
                // reach the SQL as stored. The NULL checks below call ToUpper themselves so they
                // stay case-insensitive.
                string sColumnName = (rowReportDtl["ColumnName"] != null && !string.IsNullOrEmpty(rowReportDtl["ColumnName"].ToString())) ? rowReportDtl["ColumnName"].ToString().Trim() : "";
                string sOpFlag = (rowReportDtl["OperateFlag"] != null && !string.IsNullOrEmpty(rowReportDtl["OperateFlag"].ToString())) ? rowReportDtl["OperateFlag"].ToString().Trim() : "";
                string sFieldType = (rowReportDtl["FieldType"] != null && !string.IsNullOrEmpty(rowReportDtl["FieldType"].ToString())) ? rowReportDtl["FieldType"].ToString().Trim().ToUpper() : "";
                string sValue = (rowReportDtl["FieldValue"] != null && !string.IsNullOrEmpty(rowReportDtl["FieldValue"].ToString())) ? rowReportDtl["FieldValue"].ToString().Trim() : "";
                // Non-null DATETIME values are parsed with Convert.ToDateTime and rewritten as
                // MM-dd-yyyy, even though this overload's built-in filters use yyyy-MM-dd.
                // Unparseable text throws FormatException.
                if (sFieldType == "DATETIME" && !(sValue.ToUpper() == "NULL" || string.IsNullOrEmpty(sValue) || sValue.Trim() == "''"))
                    sValue = (rowReportDtl["FieldValue"] != null && !string.IsNullOrEmpty(rowReportDtl["FieldValue"].ToString())) ? Convert.ToDateTime(rowReportDtl["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy") : "01/01/1900";
                string sRightFlag = (rowReportDtl["RightFlag"] != null && !string.IsNullOrEmpty(rowReportDtl["RightFlag"].ToString())) ? rowReportDtl["RightFlag"].ToString().Trim() : "";
                // sRelation holds the upper-cased TableName. It is compared to "EMPSERV" to choose
                // between the subquery form and a direct TABLE.COLUMN condition.
                string sRelation = (rowReportDtl["TableName"] != null && !string.IsNullOrEmpty(rowReportDtl["TableName"].ToString())) ? rowReportDtl["TableName"].ToString().Trim().ToUpper() : "";
                string sRelSymb = (rowReportDtl["RelType"] != null && !string.IsNullOrEmpty(rowReportDtl["RelType"].ToString())) ? rowReportDtl["RelType"].ToString().Trim() : "";
                if (sRelSymb == "---")
                    sRelSymb = " ";

                // A blank or NULL DATETIME value becomes a blank operator plus 'NULL', which is
                // rewritten to IS NULL at the end. Any other value has its single quotes doubled
                // before it is embedded.
                if (sFieldType == "DATETIME" && (sValue.ToUpper() == "NULL" || string.IsNullOrEmpty(sValue) || sValue == "''"))
                {
                    sValue = "NULL";
                    sOpFlag = " ";
                }
                else
                {
                    sValue = sValue.Replace("'", "''");
                }
                // Only row: a leading " AND " and no RelType. Text types and DATETIME are split as
                // in the first overload, and % wrapping happens only when the operator is exactly
                // "Like".
                if ((a == 0) && (iRec == 1))
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOpFlag == "Like")
                        {
                            if (sRelation.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery1 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ) ";
                            else
                                sQuery = sQuery + " AND " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            if (sRelation.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery1 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) ";
                            else
                                sQuery = sQuery + " AND " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ";
                        }
                    }
                    else
                    {
                        if (sFieldType == "DATETIME")
                        {
                            if (sRelation.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery1 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) ";
                            else
                                sQuery = sQuery + " AND " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ";
                        }
                        else
                        {

                            if (sOpFlag == "Like")
                            {
                                if (sRelation.ToUpper().Trim() == "EMPSERV")
                                    sQuery = sQuery + sQuery1 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ) ";
                                else
                                    sQuery = sQuery + " AND " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ";
                            }
                            else
                            {
                                if (sRelation.ToUpper().Trim() == "EMPSERV")
                                    sQuery = sQuery + sQuery1 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) ";
                                else
                                    sQuery = sQuery + " AND " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ";
                            }
                        }

                    }
                }

                // First of several rows: a leading " AND ", with the row's RelType appended. Here
                // DATETIME joins the text types and is wrapped in % under "Like".
                if ((a == 0) && (iRec > 1) && (a != (iRec - 1)))
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOpFlag == "Like")
                        {
                            if (sRelation.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery1 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " AND " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " " + sRelSymb + " ";
                        }
                        else
                        {
                            if (sRelation.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery1 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " AND " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " " + sRelSymb + " ";
                        }
                    }
                    else
                    {
                        if (sOpFlag == "Like")
                        {
                            if (sRelation.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery1 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " AND " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " " + sRelSymb + " ";
                        }
                        else
                        {
                            if (sRelation.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery1 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " AND " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " " + sRelSymb + " ";
                        }
                    }
                }

                // Middle rows: no leading AND. EMPSERV rows use sQuery2, and every row appends its
                // RelType.
                if ((a != 0) && (a != (iRec - 1)))
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOpFlag == "Like")
                        {
                            if (sRelation.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery2 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " " + sRelSymb + " ";
                        }
                        else
                        {
                            if (sRelation.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery2 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " " + sRelSymb + " ";
                        }
                    }
                    else
                    {
                        if (sOpFlag == "Like")
                        {
                            if (sRelation.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery2 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " " + sRelSymb + " ";
                        }
                        else
                        {
                            if (sRelation.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery2 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " " + sRelSymb + " ";
                        }
                    }
                }

                // Last row: plain columns end without RelType, so no link word trails the chain.
                if ((a != 0) && (a == (iRec - 1)))
                {
                    if (sFieldType == "NVARCHAR" || sFieldType == "VARCHAR" || sFieldType == "DATETIME" || sFieldType == "CHAR" || sFieldType == "NCHAR")
                    {
                        if (sOpFlag == "Like")
                        {
                            if (sRelation.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery2 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            if (sRelation.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery2 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ";
                        }
                    }
                    else
                    {
                        if (sOpFlag == "Like")
                        {
                            if (sRelation.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery2 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '%" + sValue + "%' " + sRightFlag + " ";
                        }
                        else
                        {
                            if (sRelation.ToUpper().Trim() == "EMPSERV")
                                sQuery = sQuery + sQuery2 + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ) " + sRelSymb + " ";
                            else
                                sQuery = sQuery + " " + sLeftFlag + " " + sRelation + "." + sColumnName + " " + sOpFlag + " '" + sValue + "' " + sRightFlag + " ";
                        }
                    }
                }
            }
            // Converts each quoted 'NULL' into IS NULL, completing the blank-operator DATETIME
            // conditions.
            sQuery = sQuery.Replace("'NULL'", "IS NULL");
            // Replaces the space after the leading " AND" with "(" and closes the fragment with
            // ")". For example, " AND  EMPLOYEE.GRADE = 'A'  " becomes " AND( EMPLOYEE.GRADE = 'A'
            // )". sQuery always has at least five characters here, because row 0 always starts it
            // with " AND ".
            sQuery = sQuery.Substring(0, 4) + "(" + sQuery.Substring(5, sQuery.Length - 5) + ")";
            return sQuery;
        }
    }
}
