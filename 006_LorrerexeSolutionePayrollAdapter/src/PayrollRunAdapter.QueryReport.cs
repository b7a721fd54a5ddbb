/*
 * Builds SQL filter text and complete report queries for a payroll report writer from criterion
 * rows stored per report id, and reads report-code metadata from REPORTCODE_M. GetQuerySelection
 * returns an " AND (...)" fragment for a caller to append to its own EMPLOYEE query. It takes that
 * fragment either from a fixed employee-group keyword or from REPORTDETAIL rows. GetQueryReport
 * reads REPORTDTL rows, builds a full SELECT that joins EMPLOYEE to EMPSERV, runs it into the
 * caller's table and swaps department codes for descriptions. Each criterion row gives a bracket,
 * table, column, operator, type, value and relation word, and rows are concatenated in stored
 * order, so brackets and relation words across rows must combine into valid SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using System.Web;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.Class;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Works on the caller's DbConn and leaves the criterion rows in its dataset under
        /// "ReportDtlTemp". Returns an empty string when no filter applies: for the "ALL" group,
        /// when the criteria query fails, or when the report has no criterion rows. Otherwise the
        /// result starts with " AND", so it can be appended directly after an existing WHERE
        /// condition.
        /// </summary>
        public String GetQuerySelection(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {


            #region Employee Group Report Primary
            // Library supplies the date helpers used to find the first and last day of the working
            // period's month.
            Library lib = new Library();
            // The period comes from the session LoginToken as a yyyyMM string. When Period is
            // empty, the current year is used with the month padded to two digits, so month 3
            // gives "03".
            String sPeriod = !string.IsNullOrEmpty(((LoginToken)(HttpContext.Current.Session["LoginToken"])).Period) ? ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Period : DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
            // Fixed positions assume the yyyyMM layout: characters 4-5 hold the month and 0-3 hold
            // the year.
            String m_sMonth = sPeriod.Substring(4, 2);
            String m_sYear = sPeriod.Substring(0, 4);

            // The range spans the whole period month. DaysInMonth supplies the last day, so month
            // 2 of a leap year ends on day 29. Both bounds are later written as yyyy-MM-dd
            // literals.
            DateTime m_objFromDate = lib.ResetDateTime(m_sMonth, "01", m_sYear);
            DateTime m_objToDate = lib.ResetDateTime(m_sMonth, lib.DaysInMonth(Convert.ToInt32(m_sMonth), Convert.ToInt32(m_sYear)).ToString(), m_sYear);


            // A ReportId below -1 marks a built-in employee group chosen by ReportName. A name
            // other than the five handled here falls through to the criterion-row path, which then
            // queries REPORTDETAIL with that negative id.
            if (itemReportWriter.ReportId < -1)
            {
                // ACTIVE keeps employees hired by the month's last day who either have no
                // termination date or were terminated on or after the month's first day. For
                // example, someone terminated on the 10th of the month still counts for that
                // month.
                if (itemReportWriter.ReportName == "ACTIVE")
                    return " AND ((EMPLOYEE.HIRED_DATE <= '" + m_objToDate.ToString("yyyy-MM-dd") + "' AND EMPLOYEE.TERMINATION_DATE >= '" + m_objFromDate.ToString("yyyy-MM-dd") + "') OR (EMPLOYEE.HIRED_DATE <= '" + m_objToDate.ToString("yyyy-MM-dd") + "' AND EMPLOYEE.TERMINATION_DATE IS NULL )) ";
                else if (itemReportWriter.ReportName == "ALL")
                    return "";
                else if (itemReportWriter.ReportName == "CONF")
                    return " AND ((EMPLOYEE.CONFIRM_DUE_DATE >= '" + m_objFromDate.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.CONFIRM_DUE_DATE <= '" + m_objToDate.ToString("yyyy-MM-dd") + "')) ";
                else if (itemReportWriter.ReportName == "HIRE")
                    return " AND ((EMPLOYEE.HIRED_DATE >= '" + m_objFromDate.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.HIRED_DATE <= '" + m_objToDate.ToString("yyyy-MM-dd") + "' )) ";
                else if (itemReportWriter.ReportName == "TERM")
                    return " AND ((EMPLOYEE.TERMINATION_DATE >= '" + m_objFromDate.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.TERMINATION_DATE <= '" + m_objToDate.ToString("yyyy-MM-dd") + "' )) ";
            }

            #endregion
            #region Ad Hoc Report Wizard Expert


            // Loads the saved criterion rows into the DbConn dataset under a fixed table name,
            // which every later lookup in this method reads back.
            String sQuery = "SELECT * FROM REPORTDETAIL WHERE REPORTID = " + itemReportWriter.ReportId.ToString();
            bool bExecFlag = DbConn.OpenTable(sQuery, bWithTrans, "ReportDtlTemp");
            // A failed read and a report with no criteria both give an empty filter rather than an
            // error.
            if (!bExecFlag)
            {
                return "";
            }
            else if (DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count == 0)
            {
                return "";
            }

            String sFields = string.Empty;
            // The row count decides each row's position: sole row, first of several, middle, or
            // last. Position controls whether a leading AND and a trailing relation word are
            // written.
            int iRowCount = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;
            // sInclude and sExclude both open a subquery restricting EMPLOYEE.EMP_NO to employees
            // with an EMPSERV row in the session period. The branch that uses one closes the
            // parenthesis after its condition. sInclude carries its own leading " AND " for the
            // first row. sExclude has none, because later rows are joined by the previous row's
            // relation word.
            String sInclude = " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + sPeriod + "' AND ";
            String sExclude = " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + sPeriod + "' AND ";
            for (int iCountRows = 0; iCountRows < DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; iCountRows++)
            {
                DataRow drReportDtl = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows[iCountRows];
                // Each column is read as trimmed text, or "" when blank. DBNull converts to an
                // empty string, so the same check covers database nulls.
                String LeftBracket = drReportDtl["LeftFlag"] != null && !string.IsNullOrEmpty(drReportDtl["LeftFlag"].ToString()) ? drReportDtl["LeftFlag"].ToString().Trim() : "";
                String ColName = drReportDtl["ColumnName"] != null && !string.IsNullOrEmpty(drReportDtl["ColumnName"].ToString()) ? drReportDtl["ColumnName"].ToString().Trim() : "";
                String Operator = drReportDtl["OperateFlag"] != null && !string.IsNullOrEmpty(drReportDtl["OperateFlag"].ToString()) ? drReportDtl["OperateFlag"].ToString().Trim() : "";
                // FieldType and TableName are upper-cased for the comparisons below. Operator is
                // kept as stored, so only the exact spelling "Like" selects the wildcard form.
                String FieldType = drReportDtl["FieldType"] != null && !string.IsNullOrEmpty(drReportDtl["FieldType"].ToString()) ? drReportDtl["FieldType"].ToString().Trim().ToUpper() : "";
                String FieldValue = drReportDtl["FieldValue"] != null && !string.IsNullOrEmpty(drReportDtl["FieldValue"].ToString()) ? drReportDtl["FieldValue"].ToString().Trim() : "";
                // DATETIME values are reparsed and rewritten as MM-dd-yyyy. A blank stored value
                // becomes 01/01/1900. Text that Convert.ToDateTime cannot parse throws out of the
                // method.
                if (FieldType == "DATETIME") FieldValue = drReportDtl["FieldValue"] != null && !string.IsNullOrEmpty(drReportDtl["FieldValue"].ToString()) ? Convert.ToDateTime(drReportDtl["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy") : "01/01/1900";

                String RightBracket = drReportDtl["RightFlag"] != null && !string.IsNullOrEmpty(drReportDtl["RightFlag"].ToString()) ? drReportDtl["RightFlag"].ToString().Trim() : "";
                String TableName = drReportDtl["TableName"] != null && !string.IsNullOrEmpty(drReportDtl["TableName"].ToString()) ? drReportDtl["TableName"].ToString().Trim().ToUpper() : "";

                String RelType = drReportDtl["RelType"] != null && !string.IsNullOrEmpty(drReportDtl["RelType"].ToString()) ? drReportDtl["RelType"].ToString().Trim() : "";
                // "---" in RelType means no relation word, and it is replaced by a single space so
                // the concatenation stays well formed.
                if (RelType == "---") RelType = " ";

                // Doubling single quotes keeps an apostrophe in the value inside the quoted SQL
                // literal, so O'Neil becomes O''Neil.
                FieldValue = FieldValue.Replace("'", "''");

                // Sole criterion: written with a leading AND and no trailing relation word.
                // Example: table JOB, column GRADE, operator "=", value "A" gives " AND  JOB.GRADE
                // = 'A'  ". When the table is EMPSERV, the same condition is placed inside the
                // sInclude subquery, followed by " ) ".
                if (iCountRows == 0 && iRowCount == 1)
                {
                    if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "CHAR" || FieldType == "NCHAR")
                    {
                        // "Like" wraps the value in % on both sides, so "SMI" matches any text
                        // containing SMI.
                        if (Operator == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                sFields += sInclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " ) ";
                            else
                                sFields += " AND " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                sFields += sInclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " ) ";
                            else
                                sFields += " AND " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " ";
                        }


                    }
                    else if (FieldType == "DATETIME")
                    {
                        if (TableName.ToUpper().Trim() == "EMPSERV")
                            sFields += sInclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " ) ";
                        else
                            sFields += " AND " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " ";
                    }
                    else
                    {
                        if (Operator == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                sFields += sInclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " ) ";
                            else
                                sFields += " AND " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                sFields += sInclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " ) ";
                            else
                                sFields += " AND " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " ";
                        }
                    }
                    // Skips the remaining position checks, because exactly one position block must
                    // run per row.
                    continue;
                }
                // First of several rows: written like the sole-row case, but followed by this
                // row's RelType, which links it to the next row's condition. DATETIME values share
                // the string branch here.
                if (iCountRows == 0 && iRowCount > 1 && iCountRows != iRowCount - 1)
                {
                    if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                    {
                        if (Operator == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                sFields += sInclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " ) " + RelType + " ";
                            else
                                sFields += " AND " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " " + RelType + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                sFields += sInclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " ) " + RelType + " ";
                            else
                                sFields += " AND " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " " + RelType + " ";
                        }
                    }
                    else
                    {
                        if (Operator == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                sFields += sInclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " ) " + RelType + " ";
                            else
                                sFields += " AND " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " " + RelType + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                sFields += sInclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " ) " + RelType + " ";
                            else
                                sFields += " AND " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " " + RelType + " ";
                        }
                    }
                    // Each position block ends with continue, so a row is never handled twice.
                    continue;
                }
                // Middle rows get no leading AND, because the previous row's RelType already joins
                // them. An EMPSERV condition starts its own subquery through sExclude.
                if (iCountRows != 0 && iCountRows != iRowCount - 1)
                {
                    if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                    {
                        if (Operator == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                sFields += sExclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " ) " + RelType + " ";
                            else
                                sFields += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " " + RelType + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                sFields += sExclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " ) " + RelType + " ";
                            else
                                sFields += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " " + RelType + " ";
                        }
                    }
                    else
                    {
                        if (Operator == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                sFields += sExclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " ) " + RelType + " ";
                            else
                                sFields += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " " + RelType + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                sFields += sExclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " ) " + RelType + " ";
                            else
                                sFields += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " " + RelType + " ";
                        }
                    }
                    continue;
                }
                // Last row: for non-EMPSERV tables no relation word follows, which ends the chain.
                // The EMPSERV forms still append RelType after the closing parenthesis.
                if (iCountRows != 0 && iCountRows == iRowCount - 1)
                {
                    if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                    {
                        if (Operator == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                sFields += sExclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " ) " + RelType + " ";
                            else
                                sFields += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                sFields += sExclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " ) " + RelType + " ";
                            else
                                sFields += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " ";
                        }
                    }
                    else
                    {
                        if (Operator == "Like")
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                sFields += sExclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " ) " + RelType + " ";
                            else
                                sFields += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " ";
                        }
                        else
                        {
                            if (TableName.ToUpper().Trim() == "EMPSERV")
                                sFields += sExclude + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " ) " + RelType + " ";
                            else
                                sFields += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " ";
                        }
                    }
                }
            }

            // Keeps the leading " AND", drops the space at index 4, and wraps the rest in
            // parentheses, so an OR chain stays grouped under one AND. Example: " AND  E.A = '1'
            // OR  E.B = '2' " becomes " AND( E.A = '1'  OR  E.B = '2' )". Every non-empty result
            // starts with " AND " from the first row, either directly or through sInclude.
            return sFields.Substring(0, 4) + "(" + sFields.Substring(5,sFields.Length-5) + ")";
            #endregion
        }
        /// <summary>
        /// Looks up REPORTCODE_M rows whose CODE equals the given code, passing the code as a bound
        /// parameter. DB.GetParamSyntax supplies the provider's parameter prefix. The rows are kept
        /// by DB under the name "TABLEREPORTCODE_M", and the return value is OpenTable's success
        /// flag.
        /// </summary>
        public Boolean GetQueryReportCodeM(String sReportCode)
        {
            Dictionary<string, Object> param = new Dictionary<string, Object>();
            param.Add("CODE", sReportCode);
            return DB.OpenTable("SELECT * FROM REPORTCODE_M WHERE REPORTCODE_M.CODE =" + DB.GetParamSyntax() + "CODE ", false, "TABLEREPORTCODE_M", param);
        }
        /// <summary>
        /// Lists active employee (EMP) and employee-service (EMSV) codes for the profile's country
        /// into dt. TABLENAME maps EMP to EMPLOYEE and anything else selected to EMPSERV. LENGTH is
        /// that column's character maximum length from INFORMATION_SCHEMA, or 10 when the lookup
        /// yields NULL, as it does for non-character columns. A null country code is sent as "".
        /// </summary>
        public Boolean GetQueryReportCodeM(ref DataTable dt, ReportWriterProfileItem itemReportWriter)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("COUNTRY", itemReportWriter.sCountryCode ?? "");
            // The ORDER BY text is concatenated rather than bound, so it comes only from
            // GetReportCodeOrderBy, which emits nothing but known column names and ASC or DESC.
            String sSql = "SELECT ID, CODE, DESCRIPTION, HEADER, DATATYPE, (CASE WHEN M.CODETYPE='EMP' THEN 'EMPLOYEE' ELSE 'EMPSERV' END) TABLENAME, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = (CASE WHEN M.CODETYPE='EMP' THEN 'EMPLOYEE' ELSE 'EMPSERV' END) AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M WHERE (CODETYPE = 'EMP' OR CODETYPE='EMSV') AND COUNTRY = " + DB.GetParamSyntax() + "COUNTRY AND ISUSING = '1' ORDER BY " + GetReportCodeOrderBy(itemReportWriter);
            return DB.FillTable(sSql, false, ref dt, param);
        }
        /// <summary>
        /// Same listing as the previous overload, further limited to rows whose HEADER contains the
        /// search text. A null search is sent as "", and LIKE '%%' then matches every non-null
        /// header.
        /// </summary>
        public Boolean GetQueryReportCodeM(ref DataTable dt, ReportWriterProfileItem itemReportWriter, String search)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("COUNTRY", itemReportWriter.sCountryCode ?? "");
            param.Add("SEARCH", search ?? "");
            String sSql = "SELECT ID, CODE, DESCRIPTION, HEADER, DATATYPE, (CASE WHEN M.CODETYPE='EMP' THEN 'EMPLOYEE' ELSE 'EMPSERV' END) TABLENAME, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = (CASE WHEN M.CODETYPE='EMP' THEN 'EMPLOYEE' ELSE 'EMPSERV' END) AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M WHERE (CODETYPE = 'EMP' OR CODETYPE='EMSV') AND COUNTRY = " + DB.GetParamSyntax() + "COUNTRY AND ISUSING = '1' AND HEADER LIKE '%' + " + DB.GetParamSyntax() + "SEARCH + '%' ORDER BY " + GetReportCodeOrderBy(itemReportWriter);
            return DB.FillTable(sSql, false, ref dt, param);
            

        }

        /// <summary>
        /// Turns the profile's SortField and SortDirect into an ORDER BY clause. Square brackets
        /// are stripped and case is ignored before matching. LENGTH is rewritten as [LENGTH] to
        /// match the alias in the queries above. An unknown or empty field falls back to CODE.
        /// Direction is DESC only for "desc" in any case; anything else gives ASC. Example:
        /// "[header]" with "desc" yields "HEADER DESC".
        /// </summary>
        private static String GetReportCodeOrderBy(ReportWriterProfileItem itemReportWriter)
        {
            String sField = (Convert.ToString(itemReportWriter.SortField) ?? "").Trim().Replace("[", "").Replace("]", "").ToUpper();
            String sDirect = (Convert.ToString(itemReportWriter.SortDirect) ?? "").Trim().ToUpper();
            switch (sField)
            {
                case "ID":
                case "CODE":
                case "DESCRIPTION":
                case "HEADER":
                case "DATATYPE":
                case "TABLENAME":
                    break;
                case "LENGTH":
                    sField = "[LENGTH]";
                    break;
                default:
                    sField = "CODE";
                    break;
            }
            return sField + " " + (sDirect == "DESC" ? "DESC" : "ASC");
        }



        /// <summary>
        /// Reads the report's REPORTDTL criteria, builds and runs a full employee SELECT into dt,
        /// and stores the executed SQL in itemReportWriter.FinalQuery. Returns false when the
        /// criteria read fails, when there are no criterion rows, or when building or running the
        /// query throws; in the last case the exception message goes to ErrMsg. Otherwise it
        /// returns FillTable's result.
        /// </summary>
        public Boolean GetQueryReport(ref DataTable dt, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            // Only the year of the session period is used here: it sets the January 1 cut-off for
            // the last-payment filter. Day and month are both 1, so day/month order in the literal
            // does not matter.
            String sPeriod = !string.IsNullOrEmpty(((LoginToken)(HttpContext.Current.Session["LoginToken"])).Period) ? ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Period : DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
            String sYear = sPeriod.Substring(0, 4);
            DateTime dtMonthYearBegin = Convert.ToDateTime("01/01/" + sYear);
            DataTable dtTemp = new DataTable();
            String sQuery = "SELECT * FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId.ToString();
            Boolean bExecFlag = true;
            Dictionary<string, object> param = new Dictionary<string, object>();
            if (DB.FillTable(sQuery, bWithTrans, ref dtTemp))
            {
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    // The base query returns each matching employee once. The INNER JOIN keeps
                    // only employees with an EMPSERV row for itemReportWriter.Period, not the
                    // session period. Dates use SQL Server style 103 (dd/mm/yyyy), and SEX maps
                    // 'M' to Male and every other value to Female.
                    String sSelect = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, CONVERT(VARCHAR(12), EMPLOYEE.DOB,103) DOB, EMPLOYEE.DEPARTMENT_CODE,CASE WHEN EMPLOYEE.SEX='M' THEN 'Male' ELSE 'Female' END SEX, CONVERT(VARCHAR(12), EMPLOYEE.HIRED_DATE, 103) HIRED_DATE, CONVERT(VARCHAR(12), EMPLOYEE.TERMINATION_DATE,103) TERMINATION_DATE FROM EMPLOYEE INNER JOIN EMPSERV ON (EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD='" + SqlText(itemReportWriter.Period) + "') ";
                    int iRowCount = dtTemp.Rows.Count;
                    // Remembers where the criteria text starts, so the wrap step after the loop
                    // can find the first keyword and parenthesize everything after it.
                    int iBaseLen = sSelect.Length;
                    for (int iCountRows = 0; iCountRows < dtTemp.Rows.Count; iCountRows++)
                    {
                        DataRow drReportDtl = dtTemp.Rows[iCountRows];
                        String LeftBracket = drReportDtl["LeftFlag"] != null && !string.IsNullOrEmpty(drReportDtl["LeftFlag"].ToString()) ? drReportDtl["LeftFlag"].ToString().Trim() : "";
                        // Unlike GetQuerySelection, column names and values are upper-cased here,
                        // and a blank TableName defaults to EMPLOYEE.
                        String ColName = drReportDtl["ColumnName"] != null && !string.IsNullOrEmpty(drReportDtl["ColumnName"].ToString()) ? drReportDtl["ColumnName"].ToString().Trim().ToUpper() : "";
                        String Operator = drReportDtl["OperateFlag"] != null && !string.IsNullOrEmpty(drReportDtl["OperateFlag"].ToString()) ? drReportDtl["OperateFlag"].ToString().Trim() : "";
                        String FieldType = drReportDtl["FieldType"] != null && !string.IsNullOrEmpty(drReportDtl["FieldType"].ToString()) ? drReportDtl["FieldType"].ToString().Trim().ToUpper() : "";
                        String FieldValue = drReportDtl["FieldValue"] != null && !string.IsNullOrEmpty(drReportDtl["FieldValue"].ToString()) ? drReportDtl["FieldValue"].ToString().Trim().ToUpper() : "";
                        String RightBracket = drReportDtl["RightFlag"] != null && !string.IsNullOrEmpty(drReportDtl["RightFlag"].ToString()) ? drReportDtl["RightFlag"].ToString().Trim() : "";
                        String RelType = drReportDtl["RelType"] != null && !string.IsNullOrEmpty(drReportDtl["RelType"].ToString()) ? drReportDtl["RelType"].ToString().Trim() : "";
                        String TableName = drReportDtl["TableName"] != null && !string.IsNullOrEmpty(drReportDtl["TableName"].ToString()) ? drReportDtl["TableName"].ToString().Trim().ToUpper() : "EMPLOYEE";

                        RelType = RelType == "---" ? " " : RelType;

                        // A DATETIME value that is present and not NULL or '' is reparsed from the
                        // raw stored text, not the upper-cased copy, and written as MM-dd-yyyy.
                        if (FieldType == "DATETIME" && FieldValue != "NULL" && FieldValue != "" && FieldValue != "''")
                            FieldValue = drReportDtl["FieldValue"] != null && !string.IsNullOrEmpty(drReportDtl["FieldValue"].ToString()) ? Convert.ToDateTime(drReportDtl["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy") : "01/01/1900";

                        // Blank, NULL or '' DATETIME values become the marker NULL, which the
                        // branches below turn into IS NULL or IS NOT NULL instead of a literal
                        // comparison. All other values have their single quotes doubled.
                        if (FieldType == "DATETIME" && (FieldValue == "NULL" || string.IsNullOrEmpty(FieldValue) || FieldValue == "''"))
                        {
                            FieldValue = "NULL";
                        }
                        else
                        {
                            FieldValue = FieldValue.Replace("'", "''");
                            
                        }
                        // Sole criterion: opens the WHERE clause. This block compares the operator
                        // case-insensitively, while the later blocks test for the exact spelling
                        // "Like".
                        if (iCountRows == 0 && iRowCount == 1)
                        {
                            if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "CHAR" || FieldType == "NCHAR" || FieldType == "DATETIME")
                            {
                                if (Operator.ToUpper() == "LIKE")
                                {
                                    sSelect += " where " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " ";
                                }
                                else if (FieldType == "DATETIME" && !string.IsNullOrEmpty(FieldValue) && FieldValue.ToUpper() == "NULL")
                                {
                                    if (Operator == "=")
                                        sSelect += " WHERE " + LeftBracket + " " + TableName + "." + ColName + " IS NULL " + RightBracket + " " + RelType + " ";
                                    else
                                        sSelect += " WHERE " + LeftBracket + " " + TableName + "." + ColName + " IS NOT NULL " + RightBracket + " " + RelType + " ";
                                }
                                else
                                {
                                    sSelect += " where " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " ";
                                }
                            }


                            else if (FieldType == "INT" || FieldType == "FLOAT")
                            {
                                if (string.IsNullOrEmpty(FieldValue)) FieldValue = "0";
                                if (Operator == "Like")
                                {
                                    sSelect += " where " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " " + RelType + " ";
                                }
                                else
                                {
                                    sSelect += " AND " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " " + RelType + " ";
                                }
                            }

                            else
                            {
                                if (Operator == "Like")
                                {
                                    sSelect += " where " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " ";
                                }
                                else
                                {
                                    sSelect += " where " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " " + FieldValue + " " + RightBracket + " ";
                                }
                            }
                            continue;
                        }
                        // First of several rows: opens the WHERE clause and appends this row's
                        // RelType to link the next row.
                        if (iCountRows == 0 && iRowCount > 1 && iCountRows != iRowCount - 1)
                        {
                            if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                            {
                                if (Operator == "Like")
                                {
                                    sSelect += " where " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " " + RelType + " ";
                                }
                                else if (FieldType == "DATETIME" && !string.IsNullOrEmpty(FieldValue) && FieldValue.ToUpper() == "NULL")
                                {
                                    if (Operator == "=")
                                        sSelect += " where " + LeftBracket + " " + TableName + "." + ColName + " IS NULL " + RightBracket + " " + RelType + " ";
                                    else
                                        sSelect += " where " + LeftBracket + " " + TableName + "." + ColName + " IS NOT NULL " + RightBracket + " " + RelType + " ";
                                }
                                else
                                {
                                    sSelect += " where " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " " + RelType + " ";
                                }
                            }


                            else if (FieldType == "INT" || FieldType == "FLOAT")
                            {
                                if (string.IsNullOrEmpty(FieldValue)) FieldValue = "0";
                                if (Operator == "Like")
                                {
                                    sSelect += " where " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " " + RelType + " ";
                                }
                                else
                                {
                                    if (iCountRows == 0)
                                        sSelect += " WHERE " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " " + RelType + " ";
                                    else
                                        sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " " + RelType + " ";
                                }
                            }

                            else
                            {
                                if (Operator == "Like")
                                {
                                    sSelect += " where " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " " + RelType + " ";
                                }
                                else
                                {
                                    sSelect += " where " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " " + FieldValue + " " + RightBracket + " " + RelType + " ";
                                }
                            }
                            continue;
                        }
                        // Middle rows add only their condition and RelType. The text already
                        // written before them supplies the WHERE and the joining word.
                        if (iCountRows != 0 && iCountRows != iRowCount - 1)
                        {
                            if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                            {
                                if (Operator == "Like")
                                {
                                    sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " " + RelType + " ";
                                }
                                else if (FieldType == "DATETIME" && !string.IsNullOrEmpty(FieldValue) && FieldValue.ToUpper() == "NULL")
                                {
                                    if (Operator == "=")
                                        sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " IS NULL " + RightBracket + " " + RelType + " ";
                                    else
                                        sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " IS NOT NULL " + RightBracket + " " + RelType + " ";
                                }
                                else
                                    sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " " + RelType + " ";
                            }


                            else if (FieldType == "INT" || FieldType == "FLOAT")
                            {
                                if (string.IsNullOrEmpty(FieldValue)) FieldValue = "0";
                                if (Operator == "Like")
                                {
                                    sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " " + RelType + " ";
                                }
                                else
                                {
                                    sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " " + RelType + " ";
                                }
                            }

                            else
                            {
                                if (Operator == "Like")
                                {
                                    sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " " + RelType + " ";
                                }
                                else
                                {
                                    sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " " + FieldValue + " " + RightBracket + " " + RelType + " ";
                                }
                            }
                            continue;
                        }
                        // Last row: most branches drop the trailing relation word, which closes
                        // the chain. The IS NULL and numeric forms still append RelType.
                        if (iCountRows != 0 && iCountRows == iRowCount - 1)
                        {
                            if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                            {
                                if (Operator == "Like")
                                {
                                    sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " ";
                                }
                                else if (FieldType == "DATETIME" && !string.IsNullOrEmpty(FieldValue) && FieldValue.ToUpper() == "NULL")
                                {
                                    if (Operator == "=")
                                        sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " IS NULL " + RightBracket + " " + RelType + " ";
                                    else
                                        sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " IS NOT NULL " + RightBracket + " " + RelType + " ";
                                }
                                else
                                {
                                    sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " ";
                                }
                            }


                            else if (FieldType == "INT" || FieldType == "FLOAT")
                            {
                                if (string.IsNullOrEmpty(FieldValue)) FieldValue = "0";
                                if (Operator == "Like")
                                {
                                    sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " " + RelType + " ";
                                }
                                else
                                {
                                    sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '" + FieldValue + "' " + RightBracket + " " + RelType + " ";
                                }
                            }

                            else
                            {
                                if (Operator == "Like")
                                {
                                    sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " '%" + FieldValue + "%' " + RightBracket + " ";
                                }
                                else
                                {
                                    sSelect += " " + LeftBracket + " " + TableName + "." + ColName + " " + Operator + " " + FieldValue + " " + RightBracket + " ";
                                }
                            }

                        }
                    }
                    // Wrapping and running the query share one try, so a failure in either sets
                    // the false result and records the message.
                    try
                    {
                        // Isolates the criteria text and measures its leading keyword: "where " is
                        // 6 characters, "AND " is 4, and anything else is 0.
                        string sCriteria = sSelect.Substring(iBaseLen).TrimStart();
                        int iKeyLen = sCriteria.StartsWith("where ", StringComparison.OrdinalIgnoreCase) ? 6 : (sCriteria.StartsWith("AND ", StringComparison.OrdinalIgnoreCase) ? 4 : 0);
                        // Parenthesizes the whole criteria chain so the AND added next applies to
                        // all of it. Example: " where  E.A = 'X'  OR  E.B = 'Y' " becomes "where (
                        // E.A = 'X'  OR  E.B = 'Y' )".
                        sSelect = sSelect.Substring(0, iBaseLen) + " " + sCriteria.Substring(0, iKeyLen) + "(" + sCriteria.Substring(iKeyLen) + ")";
                        // Keeps employees paid on or after January 1 of the period year, plus
                        // those with no last payment date or one equal to 01/01/1900.
                        sSelect += " AND (LAST_PAYMENT_DATE >= '" + dtMonthYearBegin.ToString("MM-dd-yyyy") + "'  OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')";
                        bExecFlag = DB.FillTable(sSelect, bWithTrans, ref dt);
                        // FinalQuery is set on the caller's profile object only after FillTable
                        // returns, so it is left unset when the fill throws.
                        itemReportWriter.FinalQuery = sSelect;
                        
                    }
                    catch (Exception ex)
                    {
                        bExecFlag = false;
                        ErrMsg = ex.Message;
                    }
                    // Replaces each row's department code with whatever GetDescriptionFromCode
                    // returns for a new profile item carrying DEPARTMENT_CODE and the trimmed
                    // code. Reassigning the parameter only changes the local reference, so the
                    // caller's object keeps its FinalQuery.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int iCountRow = 0; iCountRow < dt.Rows.Count; iCountRow++)
                        {
                            DataRow drReport = dt.Rows[iCountRow];
                            itemReportWriter = new ReportWriterProfileItem();
                            itemReportWriter.ColumnName = "DEPARTMENT_CODE";
                            itemReportWriter.FieldValue = drReport["DEPARTMENT_CODE"].ToString().Trim();
                            drReport["DEPARTMENT_CODE"] = GetDescriptionFromCode(itemReportWriter);
                        }
                    }

                }
                else bExecFlag = false;

            }
            else bExecFlag = false;
            // False here can mean a failed criteria read, no criterion rows, or a query error.
            // Only the error case sets ErrMsg.
            return bExecFlag;
        }

        /// <summary>
        /// Searches active report codes of one CodeType for the profile's country. The Code
        /// parameter is matched as a substring of either CODE or DESCRIPTION. CodeType is mapped to
        /// the table whose INFORMATION_SCHEMA entry supplies LENGTH. An unmapped type gives an
        /// empty table name, so LENGTH falls back to 10.
        /// </summary>
        public Boolean GetQueryReportCodeM(ref DataTable dt, ReportCodeProfileItem itemReportCode, bool bEmpServ)
        {
            string sSql = string.Empty;
            string sTable = string.Empty;
            switch (itemReportCode.CodeType)
            {
                case "EMP":
                    sTable = "EMPLOYEE";
                    break;

                case "PROS":
                    sTable = "EMP_PROS";
                    break;

                case "TRX":
                    sTable = "P_HTRX";
                    break;

                case "MISC":
                    sTable = "EMPMISC";
                    break;

                case "EPMT":
                    sTable = "EMPLOYMT";
                    break;

                case "EMSV":
                    sTable = "EMPSERV";
                    break;

                case "ALW":
                    sTable = "EMP_ALW";
                    break;

                case "FAMY":
                    sTable = "FAMILY";
                    break;

                default:
                    sTable = "";
                    break;
            }
            // Type, country and search text are bound as parameters, and nulls are sent as "".
            // Only the table name is concatenated, and it comes from the fixed mapping above.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("CODETYPE", itemReportCode.CodeType ?? "");
            param.Add("COUNTRY", itemReportCode.sCountryCode ?? "");
            param.Add("CODE", itemReportCode.Code ?? "");
            // Without bEmpServ the rows come back in whatever order the database returns, because
            // this query has no ORDER BY.
            if (!bEmpServ)
                sSql = "SELECT ID, CODE, DESCRIPTION, HEADER, DATATYPE, COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = '" + sTable + "' AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M WHERE CODETYPE=" + DB.GetParamSyntax() + "CODETYPE AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY AND ISUSING = '1' AND (CODE LIKE '%' + " + DB.GetParamSyntax() + "CODE + '%' OR DESCRIPTION LIKE '%' + " + DB.GetParamSyntax() + "CODE + '%')";
            else
                sSql = "SELECT MAX(ID) ID, CODE, DESCRIPTION, HEADER, MIN(DATATYPE) DATATYPE, COALESCE((SELECT MAX(CHARACTER_MAXIMUM_LENGTH) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME IN ('" + sTable + "', 'EMPSERV') AND COLUMN_NAME = M.CODE), 10) [LENGTH] FROM REPORTCODE_M M WHERE (CODETYPE=" + DB.GetParamSyntax() + "CODETYPE OR CODETYPE='EMSV') AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY AND ISUSING = '1' AND (CODE LIKE '%' + " + DB.GetParamSyntax() + "CODE + '%' OR DESCRIPTION LIKE '%' + " + DB.GetParamSyntax() + "CODE + '%') GROUP BY CODE, [DESCRIPTION], HEADER ORDER BY CODE ";
            return DB.FillTable(sSql, false, ref dt, param);
        }
        /// <summary>
        /// Fetches one criterion row by report and field id, returning the first match or null.
        /// REPORTDTL, the table GetQueryReport reads, is checked first.
        /// </summary>
        public DataRow GetQueryExpertDtl(int iReportId, int iFieldId)
        {
            DataRow drReportDtl = null;
            DataTable dt = new DataTable();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("REPORTID", iReportId);
            param.Add("FIELDID", iFieldId);
            // The FillTable result is not checked. A failed or empty read leaves drReportDtl null,
            // which triggers the second lookup.
            DB.FillTable("SELECT * FROM ReportDtl WHERE ReportId = " + DB.GetParamSyntax() + "REPORTID AND FIELDID = " + DB.GetParamSyntax() + "FIELDID ", false, ref dt, param);
            drReportDtl = (dt != null && dt.Rows.Count > 0) ? dt.Rows[0] : null;
            // When REPORTDTL has no matching row, the REPORTDETAIL table used by GetQuerySelection
            // is tried with the same parameters and the same dt.
            if (drReportDtl == null)
            {
                DB.FillTable("SELECT * FROM ReportDetail WHERE ReportId = " + DB.GetParamSyntax() + "REPORTID AND FIELDID = " + DB.GetParamSyntax() + "FIELDID ", false, ref dt, param);
                drReportDtl = (dt != null && dt.Rows.Count > 0) ? dt.Rows[0] : null;
            }
            // Null means neither table holds the requested field for that report.
            return drReportDtl;
        }
    }
}
