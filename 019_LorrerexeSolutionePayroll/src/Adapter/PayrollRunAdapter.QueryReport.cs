/*
 * Builds SQL filter text and runs report-writer lookups over employee and service-period data.
 * GetQuerySelection turns either a built-in keyword report or the saved REPORTDETAIL rows of a
 * report into a WHERE fragment that starts with AND. It uses the period held in the session's
 * LoginToken. GetQueryReport reads REPORTDTL rows into a full SELECT over EMPLOYEE joined to
 * EMPSERV, runs it, records the final SQL on the profile item and swaps department codes for
 * descriptions. The GetQueryReportCodeM overloads list report code definitions from REPORTCODE_M,
 * and two of them check the sort column and direction with IsReportCodeSort before placing them in
 * ORDER BY. GetQueryExpertDtl returns one detail row, looking in ReportDtl first and then
 * ReportDetail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.Lib;
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : Lorrerex.eSolution.Class.BasePage
    {
        /// <summary>
        /// Returns either an empty string, meaning no extra filter, or a fragment that begins with
        /// " AND(" and ends with ")", so a caller can append it to an existing WHERE clause. The
        /// saved criteria are loaded through the caller's DbConn into its dataset under the table
        /// name "ReportDtlTemp", which the loop below reads back by that name.
        /// </summary>
        public string GetQuerySelection(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            var lib = new Library();

            // A LoginToken must be present in the session; if the cast yields null, reading Period
            // throws a NullReferenceException.
            LoginToken tokenlogged = (LoginToken)HttpContext.Current.Session["LoginToken"];
            // Period is expected as four year digits followed by two month digits. When it is
            // empty, the same shape is built from the clock, and PadLeft turns month 7 into "07".
            string strPeriod = (!string.IsNullOrEmpty(tokenlogged.Period) ?
          tokenlogged.Period : DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0'));

            // Both Substring calls need at least six characters, so a shorter Period throws
            // ArgumentOutOfRangeException.
            string month = strPeriod.Substring(4, 2);
            string year = strPeriod.Substring(0, 4);
            // The start and end of the period month are built from the month, day and year
            // strings. The last day comes from lib.DaysInMonth, so every keyword filter below
            // spans the whole month, inclusive at both ends.
            DateTime dtstartDay = lib.ResetDateTime(month, "01", year);
            DateTime dtEndDay = lib.ResetDateTime(month, lib.DaysInMonth(Convert.ToInt32(month), Convert.ToInt32(year)).ToString(), year);


            // Report ids below -1 select the built-in keyword reports named by ReportName. An id
            // of -1 or above, or an unrecognised name, falls through to the REPORTDETAIL lookup
            // with that same id.
            if (itemReportWriter.ReportId < -1)
            {
                if (itemReportWriter.ReportName == "ACTIVE")//Active
                {
                    // Active means hired on or before the month end and either not terminated or
                    // terminated on or after the month start. Dates are written as yyyy-MM-dd
                    // literals.
                    return " AND ((EMPLOYEE.HIRED_DATE <= '" + dtEndDay.ToString("yyyy-MM-dd") + "' AND EMPLOYEE.TERMINATION_DATE >= '" + dtstartDay.ToString("yyyy-MM-dd") + "') OR (EMPLOYEE.HIRED_DATE <= '" + dtEndDay.ToString("yyyy-MM-dd") + "' AND EMPLOYEE.TERMINATION_DATE IS NULL )) ";
                }
                else if (itemReportWriter.ReportName == "ALL")
                {
                    // The ALL keyword adds no condition at all.
                    return "";
                }
                else if (itemReportWriter.ReportName == "CONF")
                {
                    // Confirmation due dates that fall anywhere inside the period month, with both
                    // boundary days included.
                    return " AND ((EMPLOYEE.CONFIRM_DUE_DATE >= '" + dtstartDay.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.CONFIRM_DUE_DATE <= '" + dtEndDay.ToString("yyyy-MM-dd") + "')) ";
                }
                else if (itemReportWriter.ReportName == "HIRE")
                {
                    // Hires inside the period month, using the same inclusive window as the
                    // confirmation case.
                    return " AND ((EMPLOYEE.HIRED_DATE >= '" + dtstartDay.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.HIRED_DATE <= '" + dtEndDay.ToString("yyyy-MM-dd") + "' )) ";
                }
                else if (itemReportWriter.ReportName == "TERM")
                {
                    // Terminations inside the period month, again inclusive of the first and last
                    // day.
                    return " AND ((EMPLOYEE.TERMINATION_DATE >= '" + dtstartDay.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.TERMINATION_DATE <= '" + dtEndDay.ToString("yyyy-MM-dd") + "' )) ";
                }
            }

            // ReportId goes into the SQL text as a number. The result lands in "ReportDtlTemp"
            // inside DbConn's dataset.
            string sql = "SELECT * FROM REPORTDETAIL WHERE REPORTID = " + itemReportWriter.ReportId;
            bool blnSuccess = DbConn.OpenTable(sql, bWithTrans, "ReportDtlTemp");

            // A failed open returns the same empty string as "no criteria", so callers cannot tell
            // the two apart.
            if (!blnSuccess)
            {
                return "";
            }
            else
            {
                // A report with no saved criteria rows yields no filter.
                if (DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count == 0)
                {
                    return "";
                }
                else
                {
                    string strWhere = string.Empty;
                    int iCountRept = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;
                    // Conditions on EMPSERV become a membership test: EMP_NO must appear among the
                    // EMPSERV rows of the current period that also satisfy the condition. The
                    // subquery is left open here, and each use appends " ) " after the condition
                    // to close it. This first form carries a leading " AND " and is used for the
                    // first row.
                    string sTableWithOutT = " AND EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + strPeriod + "' AND ";
                    // The second form has no leading AND and is used for later rows, where the
                    // previous row's RelType already supplies the connector.
                    string sTableWithT = " EMPLOYEE.EMP_NO IN (SELECT DISTINCT EMP_NO FROM EMPSERV WHERE EMPSERV.EMP_NO <> '' AND  EMPSERV.PERIOD='" + strPeriod + "' AND ";

                    // Each row falls into exactly one of four position cases: the only row, the
                    // first of several, a middle row, or the last of several. The position decides
                    // whether the text starts with " AND " or a bare space, and whether this row's
                    // RelType is appended to link it to the next row.
                    for (int i = 0; i < DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; i++)
                    {
                        DataRow itemReportDtl = DbConn.dbDataSet.Tables["ReportDtlTemp"].Rows[i];
                        // Each column is trimmed, and a DBNull or empty value becomes "".
                        // FieldType and TableName are upper-cased for comparison, while
                        // OperateFlag keeps its case, so only the exact spelling "Like" triggers
                        // the wildcard forms.
                        string strLeftFlag = (itemReportDtl["LeftFlag"] != null && !string.IsNullOrEmpty(itemReportDtl["LeftFlag"].ToString()) ? itemReportDtl["LeftFlag"].ToString().Trim() : "");
                        string strColumnName = (itemReportDtl["ColumnName"] != null && !string.IsNullOrEmpty(itemReportDtl["ColumnName"].ToString()) ? itemReportDtl["ColumnName"].ToString().Trim() : "");
                        string strOperateFlag = (itemReportDtl["OperateFlag"] != null && !string.IsNullOrEmpty(itemReportDtl["OperateFlag"].ToString()) ? itemReportDtl["OperateFlag"].ToString().Trim() : "");
                        string strFieldType = (itemReportDtl["FieldType"] != null && !string.IsNullOrEmpty(itemReportDtl["FieldType"].ToString()) ? itemReportDtl["FieldType"].ToString().Trim().ToUpper() : "");
                        string strFieldValue = (itemReportDtl["FieldValue"] != null && !string.IsNullOrEmpty(itemReportDtl["FieldValue"].ToString()) ? itemReportDtl["FieldValue"].ToString().Trim() : "");

                        // DATETIME values are reparsed with Convert.ToDateTime under the current
                        // culture and rewritten as MM-dd-yyyy. An empty value becomes
                        // "01/01/1900", and a value that cannot be parsed throws a
                        // FormatException.
                        if (strFieldType == "DATETIME")
                        {
                            strFieldValue = (itemReportDtl["FieldValue"] != null && !string.IsNullOrEmpty(itemReportDtl["FieldValue"].ToString()) ? Convert.ToDateTime(itemReportDtl["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy") : "01/01/1900");
                        }
                        string strRightFlag = (itemReportDtl["RightFlag"] != null && !string.IsNullOrEmpty(itemReportDtl["RightFlag"].ToString()) ? itemReportDtl["RightFlag"].ToString().Trim() : "");
                        string strTableName = (itemReportDtl["TableName"] != null && !string.IsNullOrEmpty(itemReportDtl["TableName"].ToString()) ? itemReportDtl["TableName"].ToString().Trim().ToUpper() : "");
                        string strRelType = (itemReportDtl["RelType"] != null && !string.IsNullOrEmpty(itemReportDtl["RelType"].ToString()) ? itemReportDtl["RelType"].ToString().Trim() : "");
                        // The RelType "---" means no connector and is replaced by a single space.
                        if (strRelType == "---")
                            strRelType = " ";
                        // Single quotes are doubled so the value stays inside its SQL string
                        // literal; for example, it's becomes it''s.
                        strFieldValue = strFieldValue.Replace("'", "''");

                        // With exactly one row, no RelType is appended because nothing follows.
                        if (i == 0 && iCountRept == 1)
                        {
                            // Character types are written as quoted literals. With Like, the value
                            // is wrapped as '%value%' for a contains match.
                            if (strFieldType == "NVARCHAR" || strFieldType == "VARCHAR" || strFieldType == "CHAR" || strFieldType == "NCHAR")
                            {
                                if (strOperateFlag == "Like")
                                {
                                    if (strTableName.ToUpper().Trim() == "EMPSERV")
                                    {
                                        strWhere = strWhere + sTableWithOutT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " ) ";
                                    }
                                    else
                                        strWhere = strWhere + " AND " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " ";
                                }
                                else
                                {
                                    if (strTableName.ToUpper().Trim() == "EMPSERV")
                                    {
                                        // Worked example for an EMPSERV row with column DEPT,
                                        // operator "=" and value A1: the text added is the open
                                        // subquery, then " EMPSERV.DEPT = 'A1'  ) ", which closes
                                        // it.
                                        strWhere = strWhere + sTableWithOutT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '" + strFieldValue + "' " + strRightFlag + " ) ";
                                    }
                                    else
                                        strWhere = strWhere + " AND " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '" + strFieldValue + "' " + strRightFlag + " ";

                                }
                            }
                            else if (strFieldType == "DATETIME")
                            {
                                if (strTableName.ToUpper().Trim() == "EMPSERV")
                                {
                                    strWhere = strWhere + sTableWithOutT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '" + strFieldValue + "' " + strRightFlag + " ) ";
                                }
                                else
                                    strWhere = strWhere + " AND " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '" + strFieldValue + "' " + strRightFlag + " ";
                            }
                            else
                            {
                                if (strOperateFlag == "Like")
                                {
                                    if (strTableName.ToUpper().Trim() == "EMPSERV")
                                    {
                                        strWhere = strWhere + sTableWithOutT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " ) ";
                                    }
                                    else
                                        strWhere = strWhere + " AND " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " ";

                                }
                                else
                                {
                                    if (strTableName.ToUpper().Trim() == "EMPSERV")
                                    {
                                        strWhere = strWhere + sTableWithOutT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " " + strFieldValue + " " + strRightFlag + " ) ";

                                    }
                                    else
                                        strWhere = strWhere + " AND " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " " + strFieldValue + " " + strRightFlag + " ";
                                }
                            }
                        }

                        // This is the first of several rows. The final test is always true here,
                        // since i is 0 and the count is above 1. DATETIME joins the quoted
                        // character types in this and the remaining cases, and RelType is appended
                        // so the next row's condition follows it.
                        if (i == 0 && iCountRept > 1 && i != (iCountRept - 1))
                        {
                            if (strFieldType == "NVARCHAR" || strFieldType == "VARCHAR" || strFieldType == "DATETIME" || strFieldType == "CHAR" || strFieldType == "NCHAR")
                            {
                                if (strOperateFlag == "Like")
                                {
                                    if (strTableName.ToUpper().Trim() == "EMPSERV")
                                    {

                                        strWhere = strWhere + sTableWithOutT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " ) " + strRelType + " ";

                                    }
                                    else
                                        strWhere = strWhere + " AND " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " " + strRelType + " ";
                                }
                                else
                                {

                                    if (strTableName.ToUpper().Trim() == "EMPSERV")
                                    {
                                        strWhere = strWhere + sTableWithOutT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '" + strFieldValue + "' " + strRightFlag + " ) " + strRelType + " ";
                                    }
                                    else
                                        strWhere = strWhere + " AND " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '" + strFieldValue + "' " + strRightFlag + " " + strRelType + " ";

                                }
                            }
                            else
                            {
                                if (strOperateFlag == "Like")
                                {
                                    if (strTableName.ToUpper().Trim() == "EMPSERV")
                                    {


                                        strWhere = strWhere + sTableWithOutT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " ) " + strRelType + " ";
                                    }
                                    else
                                        strWhere = strWhere + " AND " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " " + strRelType + " ";
                                }
                                else
                                {

                                    if (strTableName.ToUpper().Trim() == "EMPSERV")
                                    {
                                        strWhere = strWhere + sTableWithOutT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " " + strFieldValue + " " + strRightFlag + " ) " + strRelType + " ";
                                    }
                                    else
                                        strWhere = strWhere + " AND " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " " + strFieldValue + " " + strRightFlag + " " + strRelType + " ";

                                }
                            }
                        }
                        // Middle rows carry no leading AND. They start with a space or with the
                        // AND-less subquery form, relying on the previous row's RelType, and they
                        // append their own RelType.
                        if (i != 0 && i != (iCountRept - 1))
                        {
                            if (strFieldType == "NVARCHAR" || strFieldType == "VARCHAR" || strFieldType == "DATETIME" || strFieldType == "CHAR" || strFieldType == "NCHAR")
                            {
                                if (strOperateFlag == "Like")
                                {
                                    if (strTableName.ToUpper().Trim() == "EMPSERV")
                                    {
                                        strWhere = strWhere + sTableWithT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " ) " + strRelType + " ";
                                    }
                                    else
                                        strWhere = strWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " " + strRelType + " ";

                                }
                                else
                                {
                                    if (strTableName.ToUpper().Trim() == "EMPSERV")
                                    {

                                        strWhere = strWhere + sTableWithT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '" + strFieldValue + "' " + strRightFlag + " ) " + strRelType + " ";
                                    }
                                    else
                                        strWhere = strWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '" + strFieldValue + "' " + strRightFlag + " " + strRelType + " ";

                                }
                            }
                            else
                            {
                                if (strOperateFlag == "Like")
                                {
                                    if (strTableName.ToUpper().Trim() == "EMPSERV")
                                    {
                                        strWhere = strWhere + sTableWithT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " ) " + strRelType + " ";
                                    }
                                    else
                                        strWhere = strWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " " + strRelType + " ";

                                }
                                else
                                {
                                    if (strTableName.ToUpper().Trim() == "EMPSERV")
                                    {
                                        strWhere = strWhere + sTableWithT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '" + strFieldValue + "' " + strRightFlag + " ) " + strRelType + " ";

                                    }
                                    else
                                        strWhere = strWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " " + strFieldValue + " " + strRightFlag + " " + strRelType + " ";

                                }
                            }
                        }
                        // For the last row, the non-EMPSERV forms leave off RelType so the chain
                        // ends on a condition. The EMPSERV forms still append it after closing the
                        // subquery.
                        if (i != 0 && i == (iCountRept - 1))
                        {
                            if (strFieldType == "NVARCHAR" || strFieldType == "VARCHAR" || strFieldType == "DATETIME" || strFieldType == "CHAR" || strFieldType == "NCHAR")
                            {
                                if (strOperateFlag == "Like")
                                {
                                    if (strTableName.ToUpper().Trim() == "EMPSERV")
                                    {
                                        strWhere = strWhere + sTableWithT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " ) " + strRelType + " ";

                                    }
                                    else
                                        strWhere = strWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " ";

                                }
                                else
                                {
                                    if (strTableName.ToUpper().Trim() == "EMPSERV")
                                    {
                                        strWhere = strWhere + sTableWithT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '" + strFieldValue + "' " + strRightFlag + " ) " + strRelType + " ";

                                    }
                                    else
                                        strWhere = strWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '" + strFieldValue + "' " + strRightFlag + " ";

                                }
                            }
                            else
                            {
                                if (strOperateFlag == "Like")
                                {
                                    if (strTableName.ToUpper().Trim() == "EMPSERV")
                                    {
                                        strWhere = strWhere + sTableWithT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " ) " + strRelType + " ";

                                    }
                                    else
                                        strWhere = strWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " ";

                                }
                                else
                                {
                                    if (strTableName.ToUpper().Trim() == "EMPSERV")
                                    {
                                        strWhere = strWhere + sTableWithT + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " " + strFieldValue + " " + strRightFlag + " ) " + strRelType + " ";

                                    }
                                    else
                                        strWhere = strWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " " + strFieldValue + " " + strRightFlag + " ";

                                }
                            }
                        }
                    }

                    // The first row always begins with " AND ", so Substring(0, 4) keeps " AND"
                    // and Substring(5) drops the following space. For example, " AND  EMPLOYEE.X =
                    // 1  " becomes " AND( EMPLOYEE.X = 1  )". The parentheses keep any OR
                    // connectors between rows from binding with the caller's other conditions.
                    return strWhere.Substring(0, 4) + "(" + strWhere.Substring(5, strWhere.Length - 5) + ")";
                }
            }
        }
        /// <summary>
        /// Loads the REPORTCODE_M rows whose CODE equals sReportCode into the DB dataset under
        /// "TABLEREPORTCODE_M", and returns whether OpenTable succeeded. The code is passed as a
        /// parameter, with the marker that DB.GetParamSyntax supplies.
        /// </summary>
        public bool GetQueryReportCodeM(string sReportCode)
        {

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("CODE", sReportCode);

            return DB.OpenTable("SELECT * FROM REPORTCODE_M WHERE REPORTCODE_M.CODE =" + DB.GetParamSyntax() + "CODE ", false, "TABLEREPORTCODE_M", parameters);
            
        }
        /// <summary>
        /// Allows a sort only on one of the seven columns that the listing queries return, compared
        /// case-insensitively after trimming. The direction may be empty, ASC or DESC. A null field
        /// fails and a null direction counts as empty, so ("code", " desc ") passes and ("CODE",
        /// "DOWN") fails.
        /// </summary>
        private static bool IsReportCodeSort(string sortField, string sortDirect)
        {
            string[] columns = { "ID", "CODE", "DESCRIPTION", "HEADER", "DATATYPE", "TABLENAME", "LENGTH" };
            string direct = (sortDirect ?? "").Trim();
            return sortField != null
                && Array.Exists(columns, c => string.Equals(c, sortField.Trim(), StringComparison.OrdinalIgnoreCase))
                && (direct.Length == 0
                    || string.Equals(direct, "ASC", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(direct, "DESC", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Lists the active EMP and EMSV report codes for one country into the caller's table. If
        /// the sort field or direction fails IsReportCodeSort, it returns false without querying,
        /// because both values are concatenated into ORDER BY.
        /// </summary>
        public bool GetQueryReportCodeM(ref DataTable dt, ReportWriterProfileItem itemReportWriter)
        {
            if (!IsReportCodeSort(itemReportWriter.SortField, itemReportWriter.SortDirect))
            {
                return false;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // A null country becomes "", which matches only rows whose COUNTRY is empty.
            parameters.Add("COUNTRY", itemReportWriter.sCountryCode ?? "");

            // TABLENAME maps CODETYPE EMP to EMPLOYEE and anything else (here only EMSV) to
            // EMPSERV. LENGTH is the character maximum length of the column named by CODE in that
            // table. COALESCE falls back to 10 when no such column exists or the column is not a
            // character type, since INFORMATION_SCHEMA reports NULL for those.
            string strSQL = "SELECT ID, CODE, DESCRIPTION, HEADER, DATATYPE, " +
                "(CASE WHEN M.CODETYPE='EMP' THEN 'EMPLOYEE' ELSE 'EMPSERV' END) TABLENAME, " +
                "COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = (CASE WHEN M.CODETYPE='EMP' THEN 'EMPLOYEE' ELSE 'EMPSERV' END) AND COLUMN_NAME = M.CODE), 10) [LENGTH] " +
                "FROM REPORTCODE_M M WHERE (CODETYPE = 'EMP' OR CODETYPE='EMSV') AND COUNTRY = " + DB.GetParamSyntax() + "COUNTRY AND ISUSING = '1' ORDER BY " + itemReportWriter.SortField + " " + itemReportWriter.SortDirect;

            
         

            // The returned flag is FillTable's result, and the rows go into the caller's dt.
            return DB.FillTable(strSQL, false, ref dt, parameters);
        }

        /// <summary>
        /// Same listing as the overload above, narrowed to rows whose HEADER contains the search
        /// text. The search text is a parameter, so any % or _ inside it still act as LIKE
        /// wildcards. A null search becomes "", and the pattern '%%' then matches every non-null
        /// header.
        /// </summary>
        public bool GetQueryReportCodeM(ref DataTable dt, ReportWriterProfileItem itemReportWriter, string search)
        {
            if (!IsReportCodeSort(itemReportWriter.SortField, itemReportWriter.SortDirect))
            {
                return false;
            }

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("SEARCH", search ?? "");
            parameters.Add("COUNTRY", itemReportWriter.sCountryCode ?? "");

            string strSQL = "SELECT ID, CODE, DESCRIPTION, HEADER, DATATYPE, " +
                "(CASE WHEN M.CODETYPE='EMP' THEN 'EMPLOYEE' ELSE 'EMPSERV' END) TABLENAME, " +
                "COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = (CASE WHEN M.CODETYPE='EMP' THEN 'EMPLOYEE' ELSE 'EMPSERV' END) AND COLUMN_NAME = M.CODE), 10) [LENGTH] " +
                "FROM REPORTCODE_M M WHERE (CODETYPE = 'EMP' OR CODETYPE='EMSV') AND COUNTRY = " + DB.GetParamSyntax() + "COUNTRY AND ISUSING = '1' " +
                "AND HEADER LIKE '%' + " + DB.GetParamSyntax() + "SEARCH + '%' ORDER BY " + itemReportWriter.SortField + " " + itemReportWriter.SortDirect;
            
            
            
            return DB.FillTable(strSQL, false, ref dt, parameters);
        }


        /// <summary>
        /// Runs a saved criteria report. It builds the query from the REPORTDTL rows of ReportId,
        /// fills dt, stores the SQL in itemReportWriter.FinalQuery and replaces each
        /// DEPARTMENT_CODE with its description. It returns false when the criteria cannot be read,
        /// none exist, or building or running the query throws.
        /// </summary>
        public bool GetQueryReport(ref DataTable dt, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            // The session period is used here only for its year. The EMPSERV join below takes
            // itemReportWriter.Period instead.
            string strPeriod = (!string.IsNullOrEmpty(((LoginToken)HttpContext.Current.Session["LoginToken"]).Period) ?
           ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period : DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0'));

            string year = strPeriod.Substring(0, 4);


            // Day and month are both 01, so the result is 1 January of the period year whether the
            // culture reads day-first or month-first.
            DateTime dtstartDay = Convert.ToDateTime("01/01/" + year);

            var strSQLWhere = string.Empty;
            DataTable Temp_dt = new DataTable();
            string sql = "SELECT * FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId.ToString();
            bool blnSuccess = true;
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            // When the criteria read fails or returns no rows, dt is left untouched and the method
            // returns false.
            if (DB.FillTable(sql, bWithTrans, ref Temp_dt) && Temp_dt.Rows.Count > 0)
            {

                // The base SELECT joins EMPLOYEE to that employee's EMPSERV row for the profile's
                // period. Dates are converted with SQL Server style 103, day/month/year. SEX 'M'
                // shows as Male and any other value as Female.
                strSQLWhere = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, CONVERT(VARCHAR(12), EMPLOYEE.DOB,103) DOB, EMPLOYEE.DEPARTMENT_CODE," +
                "CASE WHEN EMPLOYEE.SEX='M' THEN 'Male' ELSE 'Female' END SEX, CONVERT(VARCHAR(12), EMPLOYEE.HIRED_DATE, 103) HIRED_DATE," +
                " CONVERT(VARCHAR(12), EMPLOYEE.TERMINATION_DATE,103) TERMINATION_DATE FROM EMPLOYEE INNER JOIN EMPSERV ON (EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD='" + itemReportWriter.Period + "') ";
               
                int iCountValue = Temp_dt.Rows.Count;
                // iBaseLen marks where the criteria text begins, so the step after the loop can
                // find and bracket it.
                int iBaseLen = strSQLWhere.Length;
                for (int i = 0; i < Temp_dt.Rows.Count; i++)
                {
                    DataRow itemReoortDtl = Temp_dt.Rows[i];
                    // Unlike GetQuerySelection, ColumnName and FieldValue are upper-cased here,
                    // and a missing TableName defaults to EMPLOYEE.
                    string strLeftFlag = (itemReoortDtl["LeftFlag"] != null && !string.IsNullOrEmpty(itemReoortDtl["LeftFlag"].ToString()) ? itemReoortDtl["LeftFlag"].ToString().Trim() : "");
                    string strColumnName = (itemReoortDtl["ColumnName"] != null && !string.IsNullOrEmpty(itemReoortDtl["ColumnName"].ToString()) ? itemReoortDtl["ColumnName"].ToString().Trim().ToUpper() : "");
                    string strOperateFlag = (itemReoortDtl["OperateFlag"] != null && !string.IsNullOrEmpty(itemReoortDtl["OperateFlag"].ToString()) ? itemReoortDtl["OperateFlag"].ToString().Trim() : "");
                    string strFieldType = (itemReoortDtl["FieldType"] != null && !string.IsNullOrEmpty(itemReoortDtl["FieldType"].ToString()) ? itemReoortDtl["FieldType"].ToString().Trim().ToUpper() : "");
                    string strFieldValue = (itemReoortDtl["FieldValue"] != null && !string.IsNullOrEmpty(itemReoortDtl["FieldValue"].ToString()) ? itemReoortDtl["FieldValue"].ToString().Trim().ToUpper() : "");
                    string strRightFlag = (itemReoortDtl["RightFlag"] != null && !string.IsNullOrEmpty(itemReoortDtl["RightFlag"].ToString()) ? itemReoortDtl["RightFlag"].ToString().Trim() : "");
                    string strRelType = (itemReoortDtl["RelType"] != null && !string.IsNullOrEmpty(itemReoortDtl["RelType"].ToString()) ? itemReoortDtl["RelType"].ToString().Trim() : "");
                    string strTableName = (itemReoortDtl["TableName"] != null && !string.IsNullOrEmpty(itemReoortDtl["TableName"].ToString()) ? itemReoortDtl["TableName"].ToString().Trim().ToUpper() : "EMPLOYEE");

                    if (strRelType == "---")
                        strRelType = " ";

                    // Only real DATETIME values, not empty, NULL or '', are reparsed under the
                    // current culture and rewritten as MM-dd-yyyy.
                    if (strFieldType == "DATETIME" && strFieldValue!="NULL"  && strFieldValue!="" && strFieldValue!="''")
                    {
                        strFieldValue = (itemReoortDtl["FieldValue"] != null && !string.IsNullOrEmpty(itemReoortDtl["FieldValue"].ToString()) ? Convert.ToDateTime(itemReoortDtl["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy") : "01/01/1900");
                    }
                    //edited for null date
                    if (strFieldType == "DATETIME" && ((strFieldValue == "NULL") || string.IsNullOrEmpty(strFieldValue) || (strFieldValue == "''")))
                    {
                        strFieldValue = "NULL";

                    }
                    else
                    {
                        strFieldValue = strFieldValue.Replace("'", "''");
                    }

                    // With exactly one row there is no following condition, so most forms here
                    // omit RelType.
                    if (i == 0 && iCountValue == 1)
                    {

                        if (strFieldType == "NVARCHAR" || strFieldType == "VARCHAR" || strFieldType == "CHAR" || strFieldType == "NCHAR" || strFieldType == "DATETIME")
                        {
                            // Only this branch compares the operator case-insensitively.
                            // Everywhere else the Like forms need the exact spelling "Like".
                            if (strOperateFlag.ToUpper() == "LIKE")
                            {
                            strSQLWhere = strSQLWhere + " where " + strLeftFlag +" "+ strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " ";
                            }//edited for null date
                            else if (strFieldType == "DATETIME" && !string.IsNullOrEmpty(strFieldValue) && strFieldValue.ToUpper() == "NULL")
                            {
                                // The operator "=" with a null date gives IS NULL, and any other
                                // operator gives IS NOT NULL. For example, TERMINATION_DATE with
                                // "<>" and an empty value becomes "EMPLOYEE.TERMINATION_DATE IS
                                // NOT NULL".
                                if (strOperateFlag == "=")
                                    strSQLWhere = strSQLWhere + " WHERE " + strLeftFlag + " " + strTableName + "." + strColumnName + " IS NULL " + strRightFlag + " " + strRelType + " ";
                                else
                                    strSQLWhere = strSQLWhere + " WHERE " + strLeftFlag + " " + strTableName + "." + strColumnName + " IS NOT NULL " + strRightFlag + " " + strRelType + " ";
                            }
                            else
                            {
                                strSQLWhere = strSQLWhere + " where " + strLeftFlag +" "+ strTableName + "." + strColumnName + " " + strOperateFlag + " '" + strFieldValue + "' " + strRightFlag + " ";                             
                        
                            }
                        }
                        else if (strFieldType == "INT" || strFieldType == "FLOAT")
                        {

                            // An empty numeric value is treated as 0, so the comparison stays
                            // valid SQL.
                            if (string.IsNullOrEmpty(strFieldValue))
                                strFieldValue = "0";
                            if (strOperateFlag == "Like")
                            {
                                strSQLWhere = strSQLWhere + " where " + strLeftFlag +" "+ strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " " + strRelType + " ";

                            }
                            else
                            {
                                // This form starts with AND instead of WHERE. The bracketing step
                                // then keeps AND, so the condition and the later payment-date test
                                // extend the INNER JOIN's ON clause, which filters the joined rows
                                // the same way a WHERE would.
                                strSQLWhere = strSQLWhere + " AND " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " " + strFieldValue + " " + strRightFlag + " " + strRelType + " ";                             

                            }
                        }
                        else
                        {
                            if (strOperateFlag == "Like")
                            {
                              
                                    strSQLWhere = strSQLWhere + " where " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " ";

                            }
                            else
                            {
                                strSQLWhere = strSQLWhere + " where " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " " + strFieldValue + " " + strRightFlag + " ";

                            }
                        }
                    }

                    // This is the first of several rows. It opens the WHERE clause and appends
                    // RelType to link to the next row. The last test is always true when i is 0
                    // and the count is above 1.
                    if (i == 0 && iCountValue > 1 && i != (iCountValue - 1))
                    {
                        if (strFieldType == "NVARCHAR" || strFieldType == "VARCHAR" || strFieldType == "DATETIME" || strFieldType == "CHAR" || strFieldType == "NCHAR")
                        {
                            if (strOperateFlag == "Like")
                            {
                                strSQLWhere = strSQLWhere + " where " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " " + strRelType + " ";

                            }
                            //edited for null date
                            else if (strFieldType == "DATETIME" && !string.IsNullOrEmpty(strFieldValue) && strFieldValue.ToUpper() == "NULL")
                            {
                                if (strOperateFlag == "=")
                                    strSQLWhere = strSQLWhere + " where " + strLeftFlag + " " + strTableName + "." + strColumnName + " IS NULL " + strRightFlag + " " + strRelType + " ";
                                else
                                    strSQLWhere = strSQLWhere + " where " + strLeftFlag + " " + strTableName + "." + strColumnName + " IS NOT NULL " + strRightFlag + " " + strRelType + " ";
                            }
                            else
                            {
                                strSQLWhere = strSQLWhere + " where " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '" + strFieldValue + "' " + strRightFlag + " " + strRelType + " ";

                            }
                        }
                        else if (strFieldType == "INT" || strFieldType == "FLOAT")
                        {
                            if (string.IsNullOrEmpty(strFieldValue))
                                strFieldValue = "0";
                            if (strOperateFlag == "Like")
                            {
                                strSQLWhere = strSQLWhere + " where " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " "  + strRelType + " ";

                            }
                            else
                            {

                                if (i == 0)
                                    strSQLWhere = strSQLWhere + " WHERE " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " " + strFieldValue + " " + strRightFlag + " " + strRelType + " ";
                                else
                                    strSQLWhere = strSQLWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " " + strFieldValue + " " + strRightFlag + " " + strRelType + " ";

                            }

                        }
                        else
                        {
                            
                                if (strOperateFlag == "Like")
                                {
                                    strSQLWhere = strSQLWhere + " where " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " " + strRelType + " ";

                                }
                                else
                                {
                                    strSQLWhere = strSQLWhere + " where " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " " + strFieldValue + " " + strRightFlag + " " + strRelType + " ";

                                }
                            
                        }
                    }
                    // Middle rows add a space, the condition and their RelType, continuing the
                    // chain the first row opened.
                    if (i != 0 && i != (iCountValue - 1))
                    {
                        if (strFieldType == "NVARCHAR" || strFieldType == "VARCHAR" || strFieldType == "DATETIME" || strFieldType == "CHAR" || strFieldType == "NCHAR")
                        {
                            if (strOperateFlag == "Like")
                            {
                                strSQLWhere = strSQLWhere + " " + strLeftFlag +" "+ strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " " + strRelType + " ";

                            }
                            //edited for null date
                            else if (strFieldType == "DATETIME" && !string.IsNullOrEmpty(strFieldValue) && strFieldValue.ToUpper() == "NULL")
                            {
                                if (strOperateFlag == "=")
                                    strSQLWhere = strSQLWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " IS NULL " + strRightFlag + " " + strRelType + " ";
                                else
                                    strSQLWhere = strSQLWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " IS NOT NULL " + strRightFlag + " " + strRelType + " ";
                            }
                            else
                                strSQLWhere = strSQLWhere + " " + strLeftFlag +" "+ strTableName + "." + strColumnName + " " + strOperateFlag + " '" + strFieldValue + "' " + strRightFlag + " " + strRelType + " ";
                        }
                        else if (strFieldType == "INT" || strFieldType == "FLOAT")
                        {

                            if (string.IsNullOrEmpty(strFieldValue))
                                strFieldValue = "0";
                            if (strOperateFlag == "Like")
                            {
                                strSQLWhere = strSQLWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " " + strRelType + " ";

                            }
                            else
                            {
                                strSQLWhere = strSQLWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " " + strFieldValue + " " + strRightFlag + " " + strRelType + " ";

                            }
                        }
                        else
                        {
                        
                                if (strOperateFlag == "Like")
                                {
                                    strSQLWhere = strSQLWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " " + strRelType + " ";

                                }
                                else
                                {
                                    strSQLWhere = strSQLWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " " + strFieldValue + " " + strRightFlag + " " + strRelType + " ";

                                }
                           
                        }
                    }
                    // For the last row, the quoted character and other-type forms omit RelType.
                    // The IS NULL, IS NOT NULL and numeric forms still append it.
                    if (i != 0 && i == (iCountValue - 1))
                    {
                        if (strFieldType == "NVARCHAR" || strFieldType == "VARCHAR" || strFieldType == "DATETIME" || strFieldType == "CHAR" || strFieldType == "NCHAR")
                        {
                            if (strOperateFlag == "Like")
                            {
                                strSQLWhere = strSQLWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " ";

                            }
                            //edited for null date
                            else if (strFieldType == "DATETIME" && !string.IsNullOrEmpty(strFieldValue) && strFieldValue.ToUpper() == "NULL")
                            {
                                if(strOperateFlag == "=")
                                    strSQLWhere = strSQLWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " IS NULL " + strRightFlag + " " + strRelType + " ";
                                else
                                    strSQLWhere = strSQLWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " IS NOT NULL " + strRightFlag + " " + strRelType + " ";
                            }
                            else
                            {
                                strSQLWhere = strSQLWhere + " " + strLeftFlag +" "+ strTableName + "." + strColumnName + " " + strOperateFlag + " '" + strFieldValue + "' " + strRightFlag + " ";

                            }
                        }
                        else if (strFieldType == "INT" || strFieldType == "FLOAT")
                        {

                            if (string.IsNullOrEmpty(strFieldValue))
                                strFieldValue = "0";
                            if (strOperateFlag == "Like")
                            {
                                strSQLWhere = strSQLWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " " + strRelType + " ";

                            }
                            else
                            {
                                strSQLWhere = strSQLWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " " + strFieldValue + " " + strRightFlag + " " + strRelType + " ";

                            }
                        }
                        else
                        {
                            if (strOperateFlag == "Like")
                            {
                                strSQLWhere = strSQLWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " '%" + strFieldValue + "%' " + strRightFlag + " ";

                            }
                            else
                            {
                                strSQLWhere = strSQLWhere + " " + strLeftFlag + " " + strTableName + "." + strColumnName + " " + strOperateFlag + " " + strFieldValue + " " + strRightFlag + " ";

                            }
                        }
                    }
                }
                try {
                    // The criteria text is trimmed of leading spaces, and its leading keyword is
                    // measured: 6 for "where ", 4 for "AND ", otherwise 0. The query is rebuilt as
                    // base, keyword, then the rest in parentheses. For example, " where
                    // EMPLOYEE.SEX = 'F' " becomes "... where ( EMPLOYEE.SEX = 'F' )".
                    string strCriteria = strSQLWhere.Substring(iBaseLen).TrimStart();
                    int iKeyLen = strCriteria.StartsWith("where ", StringComparison.OrdinalIgnoreCase) ? 6 : (strCriteria.StartsWith("AND ", StringComparison.OrdinalIgnoreCase) ? 4 : 0);
                    strSQLWhere = strSQLWhere.Substring(0, iBaseLen) + " " + strCriteria.Substring(0, iKeyLen) + "(" + strCriteria.Substring(iKeyLen) + ")";
                    // Keeps rows whose LAST_PAYMENT_DATE is on or after 1 January of the period
                    // year, is NULL, or equals 01/01/1900. The date is written as MM-dd-yyyy.
                    strSQLWhere = strSQLWhere + " AND (LAST_PAYMENT_DATE >= '" + dtstartDay.ToString("MM-dd-yyyy") + "'  OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')";

                    // FinalQuery is set only when no exception was thrown before it, and then even
                    // if FillTable reported failure.
                    blnSuccess = DB.FillTable(strSQLWhere, bWithTrans, ref dt);
                    itemReportWriter.FinalQuery = strSQLWhere;
                }catch(Exception e) {
                    blnSuccess = false;
                    ErrMsg = e.Message;
                }

                // Each DEPARTMENT_CODE is overwritten with what GetDescriptionFromCode returns for
                // a new profile item naming that column and code. itemReportWriter is not a ref
                // parameter, so reassigning it here leaves the caller's object, and its
                // FinalQuery, unchanged.
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow row = dt.Rows[i];
                        itemReportWriter = new ReportWriterProfileItem();
                        itemReportWriter.ColumnName = "DEPARTMENT_CODE";
                        itemReportWriter.FieldValue = row["DEPARTMENT_CODE"].ToString().Trim();
                        row["DEPARTMENT_CODE"] = GetDescriptionFromCode(itemReportWriter);
                    }
                }
            }
            else
            {
                blnSuccess = false;
            }


            return blnSuccess;
        }
        /// <summary>
        /// Lists active report codes of one code type and country whose CODE or DESCRIPTION
        /// contains itemReportCode.Code. When bEmpServ is true, it merges in EMSV codes as well.
        /// </summary>
        public bool GetQueryReportCodeM(ref DataTable dt, ReportCodeProfileItem itemReportCode, bool bEmpServ)
        {

            string strSQL = string.Empty;
            string strTableName = string.Empty;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("SEARCHCODE", itemReportCode.Code ?? "");
            parameters.Add("CODETYPE", itemReportCode.CodeType ?? "");
            parameters.Add("COUNTRY", itemReportCode.sCountryCode ?? "");


            // CodeType picks the table whose INFORMATION_SCHEMA entry supplies the LENGTH column.
            // A null or unrecognised type maps to "", which matches no table, so LENGTH falls back
            // to 10.
            switch (itemReportCode.CodeType)
            {
                case "EMP":
                    strTableName = "EMPLOYEE";
                    break;
                case "PROS":
                    strTableName = "EMP_PROS";
                    break;
                case "TRX":
                    strTableName = "P_HTRX";
                    break;
                case "MISC":
                    strTableName = "EMPMISC";
                    break;
                case "EPMT":
                    strTableName = "EMPLOYMT";
                    break;
                case "EMSV":
                    strTableName = "EMPSERV";
                    break;
                case "ALW":
                    strTableName = "EMP_ALW";
                    break;
                case "FAMY":
                    strTableName = "FAMILY";
                    break;
                default:
                    strTableName = "";
                    break;
            }
            // Without bEmpServ, only the exact code type is listed, with no ORDER BY.
            if (!bEmpServ)
            {
                strSQL = "SELECT ID, CODE, DESCRIPTION, HEADER, DATATYPE, " +
                "COALESCE((SELECT CHARACTER_MAXIMUM_LENGTH CHAR_LEN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = '" + strTableName + "' AND COLUMN_NAME = M.CODE), 10) [LENGTH] " +
                "FROM REPORTCODE_M M" +
                " WHERE CODETYPE=" + DB.GetParamSyntax() + "CODETYPE AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY AND ISUSING = '1' AND (CODE LIKE '%' + " + DB.GetParamSyntax() + "SEARCHCODE + '%' OR DESCRIPTION LIKE '%' + " + DB.GetParamSyntax() + "SEARCHCODE + '%')";
            }
            else
            {
                // With bEmpServ, EMSV codes are included and rows are grouped by CODE, DESCRIPTION
                // and HEADER, so a code defined under both types appears once. That row carries
                // the larger ID and the smaller DATATYPE. LENGTH is the largest character length
                // found across the mapped table and EMPSERV, defaulting to 10, and the list is
                // ordered by CODE.
                strSQL = "SELECT MAX(ID) ID, CODE, DESCRIPTION, HEADER, MIN(DATATYPE) DATATYPE, " +
                "COALESCE((SELECT MAX(CHARACTER_MAXIMUM_LENGTH) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME IN ('" + strTableName + "', 'EMPSERV') AND COLUMN_NAME = M.CODE), 10) [LENGTH] " +
                "FROM REPORTCODE_M M" + " WHERE (CODETYPE=" + DB.GetParamSyntax() + "CODETYPE OR CODETYPE='EMSV') AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY AND ISUSING = '1' AND (CODE LIKE '%' + " + DB.GetParamSyntax() + "SEARCHCODE + '%' OR DESCRIPTION LIKE '%' + " + DB.GetParamSyntax() + "SEARCHCODE + '%') " +
                "GROUP BY CODE, [DESCRIPTION], HEADER ORDER BY CODE ";
            }
            // The rows go into the caller's dt, and FillTable's result is returned.
            return DB.FillTable(strSQL, false, ref dt, parameters);

        }
        /// <summary>
        /// Returns the first ReportDtl row matching the report and field ids. When there is none,
        /// it tries ReportDetail with the same parameters, and it returns null when neither table
        /// has a match. It always runs outside a transaction.
        /// </summary>
        public DataRow GetQueryExpertDtl(int iReportId, int iFieldId)
        {
            DataRow dr = null;
            DataTable dt = new DataTable();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("REPORTID", iReportId);
            parameters.Add("FIELDID", iFieldId);
            DB.FillTable("SELECT * FROM ReportDtl WHERE ReportId = " + DB.GetParamSyntax() + "REPORTID AND FIELDID = " + DB.GetParamSyntax() + "FIELDID ", false, ref dt, parameters);

            dr = dt != null && dt.Rows.Count > 0 ? dt.Rows[0] : null;
            if (dr == null)
            {
                // The same dt instance is reused for the fallback query, and the row is read from
                // it again afterwards.
                DB.FillTable("SELECT * FROM ReportDetail WHERE ReportId = " + DB.GetParamSyntax() + "REPORTID AND FIELDID = " + DB.GetParamSyntax() + "FIELDID ", false, ref dt, parameters);
                dr = dt != null && dt.Rows.Count > 0 ? dt.Rows[0] : null;
            }

            return dr;
        }
        /// <summary>
        /// Same two-table lookup as the overload above, except that bWithTrans is passed to both
        /// FillTable calls so the reads can join the caller's transaction.
        /// </summary>
        public DataRow GetQueryExpertDtl(int iReportId, int iFieldId, bool bWithTrans)
        {
            DataRow dr = null;
            DataTable dt = new DataTable();

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("REPORTID", iReportId);
            parameters.Add("FIELDID", iFieldId);
            DB.FillTable("SELECT * FROM ReportDtl WHERE ReportId = " + DB.GetParamSyntax() + "REPORTID AND FIELDID = " + DB.GetParamSyntax() + "FIELDID ", bWithTrans, ref dt, parameters);

            dr = dt != null && dt.Rows.Count > 0 ? dt.Rows[0] : null;
            if (dr == null)
            {
                DB.FillTable("SELECT * FROM ReportDetail WHERE ReportId = " + DB.GetParamSyntax() + "REPORTID AND FIELDID = " + DB.GetParamSyntax() + "FIELDID ", bWithTrans, ref dt, parameters);
                dr = dt != null && dt.Rows.Count > 0 ? dt.Rows[0] : null;
            }
            return dr;
        }
    }
}
