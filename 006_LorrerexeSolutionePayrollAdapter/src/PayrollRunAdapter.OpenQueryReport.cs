/*
 * Builds SQL text and loads data tables for payroll reports on a page class. Several methods only
 * return employee SELECT statements as strings. These join EMPLOYEE with EMPSERV and filter either
 * by a last-payment-date cut-off or by a period. OpenQueryReport reads the condition rows stored
 * for a report in REPORTDTL and turns them, in row order, into a WHERE clause. It then runs that
 * query into a named table of DB.dbDataSet and swaps department codes for descriptions. The
 * remaining methods fetch lookup tables through DB, either with bound parameters or through a
 * per-session cache.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Xml.XPath;
using Lorrerex.PayrollCore;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.Misc;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollScript;
using Lorrerex.eSolution.Class;
using System.Data.Common;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Returns, without running it, a SELECT over EMPLOYEE joined to EMPSERV on EMP_NO with a
        /// wide set of employee and service columns. It keeps only employees whose
        /// LAST_PAYMENT_DATE is null or on or after a cut-off, which is what Library.ResetDateTime
        /// gives for "06", "01" and the year before YEAR, written as yyyy-MM-dd. DISTINCT drops
        /// rows that repeat exactly. An employee whose EMPSERV rows differ in the selected service
        /// columns still appears once per differing row.
        /// </summary>
        public string PrepareEmpSQL(int YEAR)
        {
            string strSQL = "";
            Library Lib = new Library();

            // The string ends in a space after the closing bracket, so further text appended
            // directly, such as another AND condition, stays separated from it.
            strSQL = "SELECT DISTINCT EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_NO, EMPLOYEE.LEAVE_SCHEME, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.COMPANYCODE, " +
                    "EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.IS_CHG_FUND, EMPLOYEE.CHANGE_DATE, EMPLOYEE.TERMINATION_DATE, " +
                    "EMPLOYEE.HIDE_WAGE, EMPLOYEE.NATIONAL_CODE, EMPLOYEE.PAY_TYPE, EMPLOYEE.PR_APPROVE_DATE, " +
                    "EMPLOYEE.LOCATION_CODE, EMPLOYEE.PAY_GROUP,EMPLOYEE.HIRED_DATE,EMPLOYEE.DIVISION_CODE, EMPLOYEE.FUND_LEVY, " +
                    "EMPLOYEE.TERMINATION_STATUS, EMPLOYEE.SEX, EMPLOYEE.FWL_TO_PR_DATE, EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.WP_TYPE, " +
                    "EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.FUND_INITIAL, EMPLOYEE.DOB, EMPLOYEE.RACE_CODE, EMPSERV.COST_CENTRE AS COST_CENTRE_CODE, " +
                    "EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.BANK_ID, EMPLOYEE.DAYRATE_FMLR_CODE," +
                    "EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.REASON_TERMINATE_CODE, EMPLOYEE.IS_CP22A_OLD, " +
                    "EMPLOYEE.MID_MTH_PERCENT, EMPLOYEE.MID_MTH_AMT, EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.BONUS_FACTOR, " +
                    "EMPLOYEE.SOCSO_CLASS, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.POINT_AMT, EMPLOYEE.FUND_CLASS, " +
                    "EMPLOYEE.EMP_PASS_ISSUE_DATE, EMPLOYEE.EMP_PASS_EXPIRY,VOLNTRY_DESC, EMPLOYEE.SVS_PERIOD, EMPLOYEE.EE_VOLNTRY_FUND, " +
                    "EMPLOYEE.E_PASS, EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.CATEGORY, " +
                    "EMPLOYEE.SECTION_CODE, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.SERVICE_CODE, EMPLOYEE.SVS_PERCENT, EMPLOYEE.SVS_PERIOD, " +
                    "EMPSERV.EMP_STATUS, EMPLOYEE.DEPARTMENT_CODE, EMPSERV.OLD_SALARY, EMPSERV.INCREMENT_SALARY,EMPSERV.NEW_SALARY, " +
                    "EMPLOYEE.CATEGORY_CODE, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.WIFE_WORK_STATUS, EMPLOYEE.DEPENDENT_CHILD, EMPLOYEE.SEX, " +
                    "EMPLOYEE.MARITAL_STATUS, EMPLOYEE.NK_NO, EMPLOYEE.STOP_IND, EMPLOYEE.RENEWAL, EMPLOYEE.EMP_PASS_CANCEL, " +
                    "EMPLOYEE.IS_SVS_DISPY_YR, EMPSERV.LEN_OF_SVS_MTH AS LEN_OF_SVS_MTH_1, EMPSERV.LEN_OF_SVS_YRS AS LEN_OF_SVS_YRS_1, " +
                    "EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.FCURR_CODE, EMPLOYEE.LOCAL_CURR_CODE, EMPSERV.GRADE, " +
                    "EMPLOYEE.STOP_ENDDATE,EMPLOYEE.STOP_STDATE,EMPLOYEE.STOP_IND, " +
                    "EMPLOYEE.FUND_AC_NO, EMPLOYEE.EMPLOYER_CPF_REF, " +
                    "EMPLOYEE.OLD_LVSCHEME, EMPLOYEE.SS_NO, EMPLOYEE.PHIC_NO, " +
                    "EMPLOYEE.PCB_CODE, EMPLOYEE.PCB_STATUS, EMPLOYEE.IS_CHG_FUND " +
                    "FROM EMPLOYEE, EMPSERV WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO " +
                    "AND (EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE >= '" + Lib.ResetDateTime("06", "01", (YEAR - 1).ToString()).ToString("yyyy-MM-dd") + "') ";
            return strSQL;
        }


        /// <summary>
        /// Builds and runs a report query from the condition rows saved for
        /// itemReportWriter.ReportId and loads the result into DB.dbDataSet under sDataTable. It
        /// returns false when the condition rows cannot be loaded or are empty, when any row fails
        /// IsReportWriterCondition, or when running the final query throws. Otherwise it returns
        /// what DB.OpenTable returned. bWithTrans is passed to both queries it runs.
        /// </summary>
        public Boolean OpenQueryReport(ReportWriterProfileItem itemReportWriter, string sDataTable, bool bWithTrans)
        {
            // The year for the payment-date filter comes from the session LoginToken's Period when
            // it is set, else from today as year plus two-digit month. A LoginToken must be in the
            // session, because the cast of a missing one is null and the .Period access then
            // throws before anything is queried.
            string strPeriod = !string.IsNullOrEmpty(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period) ? ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period : DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
            // Only the first four characters are used, so a period of the form YYYYMM yields its
            // year; a period shorter than four characters makes Substring throw.
            string strYEAR = strPeriod.Substring(0, 4);
            // dtFWL is the first of January of that year; with day and month both 01, the parsed
            // date is the same whichever day-month order the culture uses.
            DateTime dtFWL = Convert.ToDateTime("01/01/" + strYEAR);

            // ReportId is concatenated without quotes. The rows land in the shared table
            // ReportDtlTemp, which the loop below re-reads by name on every pass.
            string sSQL = "SELECT * FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId.ToString();
            Boolean bRet = DB.OpenTable(sSQL, bWithTrans, "ReportDtlTemp");

            // No condition rows means no report, so the method stops before building anything.
            if (!bRet)
                return false;
            else
                if (DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count == 0)
                return false;

            System.Data.DataTable dtReport = DB.dbDataSet.Tables["ReportDtlTemp"];
            Boolean CheckBETWEEN = false;
            string sFieldValue1 = "";
            string sFieldValue2 = "";

            // Base query: distinct employees, with dates rendered by CONVERT style 103
            // (dd/mm/yyyy) and SEX spelled out so that any value other than 'M' reads FEMALE. The
            // inner join keeps only employees with an EMPSERV row for the report's own period,
            // whose value is passed through SqlText before being quoted.
            sSQL = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, CONVERT(VARCHAR(12),EMPLOYEE.DOB,103) DOB, " +
                   "EMPLOYEE.AGE, EMPLOYEE.DEPARTMENT_CODE, " +
                  "CASE WHEN EMPLOYEE.SEX='M' THEN 'MALE' ELSE 'FEMALE' END SEX," +
                  "CONVERT(VARCHAR(12),EMPLOYEE.HIRED_DATE,103) HIRED_DATE,CONVERT(VARCHAR(12),EMPLOYEE.TERMINATION_DATE,103) TERMINATION_DATE " +
                  "FROM EMPLOYEE INNER JOIN EMPSERV ON (EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD='" + SqlText(itemReportWriter.Period) + "') ";
            // rowCount decides where each fragment sits: the first row opens the WHERE clause,
            // later rows are appended as they are, and the RelType of each non-last row links it
            // to the next.
            int rowCount = DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;
            // Example: two rows, DEPARTMENT_CODE = hr with RelType AND, then EMP_NAME Like tan,
            // give where ( EMPLOYEE.DEPARTMENT_CODE = 'HR' ) AND  ( EMPLOYEE.EMP_NAME Like '%TAN%'
            // ) before the date filter is added.
            for (int i = 0; i < DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; i++)
            {
                DataRow drv = DB.dbDataSet.Tables["ReportDtlTemp"].Rows[i];
                // Each REPORTDTL cell is read as trimmed text, blank when null or DBNull.
                // ColumnName, FieldType and FieldValue are also upper-cased, so a stored value hr
                // is compared as 'HR'. A blank TableName defaults to EMPLOYEE.
                string LeftFlag = drv["LeftFlag"] != null && !string.IsNullOrEmpty(drv["LeftFlag"].ToString()) ? drv["LeftFlag"].ToString().Trim() : "";
                string ColumnName = drv["ColumnName"] != null && !string.IsNullOrEmpty(drv["ColumnName"].ToString()) ? drv["ColumnName"].ToString().Trim().ToUpper() : "";
                string OperateFlag = drv["OperateFlag"] != null && !string.IsNullOrEmpty(drv["OperateFlag"].ToString()) ? drv["OperateFlag"].ToString().Trim() : "";
                string FieldType = drv["FieldType"] != null && !string.IsNullOrEmpty(drv["FieldType"].ToString()) ? drv["FieldType"].ToString().Trim().ToUpper() : "";
                string FieldValue = drv["FieldValue"] != null && !string.IsNullOrEmpty(drv["FieldValue"].ToString()) ? drv["FieldValue"].ToString().Trim().ToUpper() : "";
                string RightFlag = drv["RightFlag"] != null && !string.IsNullOrEmpty(drv["RightFlag"].ToString()) ? drv["RightFlag"].ToString().Trim() : "";
                string RelType = drv["RelType"] != null && !string.IsNullOrEmpty(drv["RelType"].ToString()) ? drv["RelType"].ToString().Trim() : "";
                string TableName = drv["TableName"] != null && !string.IsNullOrEmpty(drv["TableName"].ToString()) ? drv["TableName"].ToString().Trim() : "EMPLOYEE";


                // A RelType of "---" means no relation and becomes a single space, which adds
                // nothing between conditions.
                RelType = RelType == "---" ? " " : RelType;
                // The table and column are plain names, the brackets, operator and relation those the report writer's boxes and lists give; any other text gives no report.
                if (!IsReportWriterCondition(LeftFlag, TableName, ColumnName, OperateFlag, RightFlag, RelType))
                    return false;

                // Dates are re-read from the raw FieldValue, not the upper-cased copy, and
                // rewritten as MM-dd-yyyy text. Convert.ToDateTime throws on text it cannot parse,
                // and no handler in this loop catches that.
                if (FieldType == "DATETIME" && FieldValue != "NULL" && FieldValue != "")
                    FieldValue = drv["FieldValue"] != null && !string.IsNullOrEmpty(drv["FieldValue"].ToString()) ? Convert.ToDateTime(drv["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy") : "01/01/1900";

                // A blank, NULL or '' date becomes the marker NULL. The operator is kept only when
                // it is "=" and is otherwise blanked; the branches below turn "=" into IS NULL and
                // anything else into IS NOT NULL.
                if (FieldType == "DATETIME" && (FieldValue == "NULL" || string.IsNullOrEmpty(FieldValue) || FieldValue == "''"))
                {
                    FieldValue = "NULL"; OperateFlag = OperateFlag == "=" ? "=" : " ";
                }
                else
                {
                    // Other values have single quotes doubled so they stay inside the quoted
                    // literal; for example, O'NEIL is written as 'O''NEIL'.
                    FieldValue = FieldValue.Replace("'", "''");
                }

                // Case: the only row. Its fragment opens the WHERE clause, and the string and
                // other-type branches leave out RelType because no condition follows it.
                if (i == 0 && rowCount == 1)
                {
                    if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "CHAR" || FieldType == "NCHAR" || FieldType == "DATETIME")
                    {
                        // Only the exact spelling Like wraps the value in % on both sides, so HR
                        // matches any text containing HR. Any other casing of the operator falls
                        // to the plain branch with the bare value.
                        if (OperateFlag == "Like")
                        {
                            sSQL = sSQL + " where " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                        }
                        else if (FieldType == "DATETIME" && !string.IsNullOrEmpty(FieldValue) && FieldValue.ToUpper() == "NULL")
                        {
                            // For a date whose value is the NULL marker, "=" becomes IS NULL and
                            // any other operator IS NOT NULL, and no value is written.
                            if (OperateFlag == "=")
                                sSQL = sSQL + " WHERE " + LeftFlag + " " + TableName + "." + ColumnName + " IS NULL " + RightFlag + " " + RelType + " ";
                            else sSQL = sSQL + " WHERE " + LeftFlag + " " + TableName + "." + ColumnName + " IS NOT NULL " + RightFlag + " " + RelType + " ";
                        }
                        else
                        {
                            // Example: DEPARTMENT_CODE with operator =, value hr and brackets (
                            // and ) gives where ( EMPLOYEE.DEPARTMENT_CODE = 'HR' ).
                            sSQL = sSQL + " where " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                        }
                    }
                    else if (FieldType == "INT" || FieldType == "FLOAT")
                    {
                        // An empty number is taken as 0, and numbers are still written inside
                        // quotes like string values.
                        if (string.IsNullOrEmpty(FieldValue))
                            FieldValue = "0";

                        if (OperateFlag == "Like")
                            sSQL = sSQL + " where " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                        else
                        {
                            if (CheckBETWEEN == true)
                            {
                                sFieldValue1 = OperateFlag;
                                sFieldValue2 = FieldValue;
                            }
                            else
                                sSQL = sSQL + " AND " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                        }
                    }
                    else
                    {
                        if (OperateFlag == "Like")
                        {
                            sSQL = sSQL + " where " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                        }
                        else
                        {
                            sSQL = sSQL + " where " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                        }
                    }
                }

                // Case: the first of several rows. It uses the same forms as the single-row case,
                // but every fragment ends with RelType so that the next row's condition follows,
                // for example where ( EMPLOYEE.DEPARTMENT_CODE = 'HR' ) AND.
                if (i == 0 && rowCount > 1 && i != rowCount - 1)
                {
                    if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                    {
                        if (OperateFlag == "Like")
                        {
                            sSQL = sSQL + " where " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                        }
                        else if (FieldType == "DATETIME" && !string.IsNullOrEmpty(FieldValue) && FieldValue.ToUpper() == "NULL")
                        {
                            if (OperateFlag == "=")
                                sSQL = sSQL + " where " + LeftFlag + " " + TableName + "." + ColumnName + " IS NULL " + RightFlag + " " + RelType + " ";
                            else sSQL = sSQL + " where " + LeftFlag + " " + TableName + "." + ColumnName + " IS NOT NULL " + RightFlag + " " + RelType + " ";
                        }
                        else
                        {
                            sSQL = sSQL + " where " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                        }
                    }
                    else if (FieldType == "INT" || FieldType == "FLOAT")
                    {
                        if (string.IsNullOrEmpty(FieldValue))
                            FieldValue = "0";

                        if (OperateFlag == "Like")
                            sSQL = sSQL + " where " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                        else
                        {
                            if (CheckBETWEEN == true)
                            {
                                sFieldValue1 = OperateFlag;
                                sFieldValue2 = FieldValue;
                                if (i == 0)
                                    sSQL = sSQL + " WHERE " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                                else
                                    sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                            else
                                sSQL = sSQL + " WHERE " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                        }
                    }
                    else
                    {
                        if (OperateFlag == "Like")
                        {
                            sSQL = sSQL + " where " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                        }
                        else
                        {
                            sSQL = sSQL + " where " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                        }
                    }
                }

                // Case: a middle row. No keyword is added; the fragment carries its own brackets
                // and ends with RelType to chain to the next row.
                if (i != 0 && i != rowCount - 1)
                {
                    if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                    {
                        if (OperateFlag == "Like")
                        {
                            sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                        }
                        else if (FieldType == "DATETIME" && !string.IsNullOrEmpty(FieldValue) && FieldValue.ToUpper() == "NULL")
                        {
                            if (OperateFlag == "=")
                                sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " IS NULL " + RightFlag + " " + RelType + " ";
                            else sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " IS NOT NULL " + RightFlag + " " + RelType + " ";
                        }
                        else sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                    }
                    else if (FieldType == "INT" || FieldType == "FLOAT")
                    {
                        if (string.IsNullOrEmpty(FieldValue))
                            FieldValue = "0";

                        if (OperateFlag == "Like")
                            sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                        else
                        {
                            if (CheckBETWEEN == true)
                            {
                                sFieldValue1 = OperateFlag;
                                sFieldValue2 = FieldValue;
                                sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                            else
                                sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                        }
                    }
                    else
                    {
                        if (OperateFlag == "Like")
                        {
                            sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                        }
                        else
                        {
                            sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                        }
                    }

                }


                // Case: the last of several rows. The string and other-type branches drop RelType,
                // so the chain ends at this condition before the payment-date filter is appended.
                if (i != 0 && i == rowCount - 1)
                {
                    if (FieldType == "NVARCHAR" || FieldType == "VARCHAR" || FieldType == "DATETIME" || FieldType == "CHAR" || FieldType == "NCHAR")
                    {
                        if (OperateFlag == "Like")
                        {
                            sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                        }
                        else if (FieldType == "DATETIME" && !string.IsNullOrEmpty(FieldValue) && FieldValue.ToUpper() == "NULL")
                        {
                            if (OperateFlag == "=")
                                sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " IS NULL " + RightFlag + " " + RelType + " ";
                            else sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " IS NOT NULL " + RightFlag + " " + RelType + " ";
                        }
                        else
                        {
                            sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                        }
                    }
                    else if (FieldType == "INT" || FieldType == "FLOAT")
                    {
                        if (string.IsNullOrEmpty(FieldValue))
                            FieldValue = "0";

                        if (OperateFlag == "Like")
                            sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " " + RelType + " ";
                        else
                        {
                            if (CheckBETWEEN == true)
                            {
                                sFieldValue1 = OperateFlag;
                                sFieldValue2 = FieldValue;
                                sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                            }
                            else
                                sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " " + RelType + " ";
                        }
                    }
                    else
                    {
                        if (OperateFlag == "Like")
                        {
                            sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '%" + FieldValue + "%' " + RightFlag + " ";
                        }
                        else
                        {
                            sSQL = sSQL + " " + LeftFlag + " " + TableName + "." + ColumnName + " " + OperateFlag + " '" + FieldValue + "' " + RightFlag + " ";
                        }
                    }
                }
            }

            try
            {
                // On top of the report conditions, an employee must have a LAST_PAYMENT_DATE on or
                // after the first of January of the period year, a null one, or the stored value
                // 01/01/1900. The date is written as MM-dd-yyyy.
                sSQL = sSQL + " AND (LAST_PAYMENT_DATE >= '" + dtFWL.ToString("MM-dd-yyyy") + "'  OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')";
                bRet = DB.OpenTable(sSQL, bWithTrans, sDataTable);
            }
            catch (Exception ex)
            {
                // Any exception from running the query becomes a false return, and the exception
                // details are not kept anywhere.
                return false;
            }

            // When rows came back, each DEPARTMENT_CODE cell is overwritten in place with the text
            // GetDescriptionFromCode returns for it, so afterwards the table holds descriptions,
            // not codes. A missing or empty result table is left as it is.
            if (DB.dbDataSet.Tables[sDataTable] != null && DB.dbDataSet.Tables[sDataTable].Rows.Count > 0)
            {
                System.Data.DataTable dt = DB.dbDataSet.Tables[sDataTable];

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dtRow = dt.Rows[i];

                    // A fresh item carries only the column name and the trimmed code. Assigning it
                    // to the parameter variable changes only the local reference, not the caller's
                    // object.
                    itemReportWriter = new ReportWriterProfileItem();
                    itemReportWriter.ColumnName = "DEPARTMENT_CODE";
                    itemReportWriter.FieldValue = dtRow["DEPARTMENT_CODE"].ToString().Trim();
                    dtRow["DEPARTMENT_CODE"] = GetDescriptionFromCode(itemReportWriter);
                }
            }
            // bRet is the OpenTable result, so true can come back with an empty table.
            return bRet;
         }

        
        /// <summary>
        /// Returns, without running it, the period variant of the employee query: EMPLOYEE, EMPSERV
        /// and EMPLOYMT joined on EMP_NO and limited to EMPSERV rows for PERIOD, with no
        /// payment-date cut-off. A null PERIOD becomes an empty literal, and any quote inside it is
        /// doubled. EMPLOYMT is joined but none of its columns are selected, so several EMPLOYMT
        /// rows for one employee produce repeats that DISTINCT removes.
        /// </summary>
        public string PrepareEmpSQL2(string PERIOD)
        {
            string strSQL = "";
            strSQL = "SELECT DISTINCT EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_NO, EMPLOYEE.LEAVE_SCHEME, EMPLOYEE.BENEFIT_SCHEME, " +
                        "EMPLOYEE.COMPANYCODE, EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.IS_CHG_FUND, EMPLOYEE.CHANGE_DATE, EMPLOYEE.BANK_ID, " +
                        "EMPLOYEE.TERMINATION_DATE, EMPLOYEE.HIDE_WAGE, EMPLOYEE.IS_CP22A_OLD, EMPLOYEE.PAY_TYPE, EMPLOYEE.PR_APPROVE_DATE, " +
                        "EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.PAY_GROUP, EMPLOYEE.HIRED_DATE, EMPLOYEE.FUND_INITIAL, EMPLOYEE.SEX, " +
                        "EMPLOYEE.FUND_LEVY, EMPLOYEE.TERMINATION_STATUS, EMPLOYEE.DIVISION_CODE, EMPLOYEE.VOLNTRY_DESC, EMPLOYEE.FWL_TO_PR_DATE, " +
                        "EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.LOCATION_CODE, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.DOB, EMPLOYEE.RACE_CODE, " +
                        "EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.WP_TYPE, EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.DAYRATE_FMLR_CODE, " +
                        "EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.REASON_TERMINATE_CODE, EMPLOYEE.MID_MTH_PERCENT, EMPLOYEE.MID_MTH_AMT, " +
                        "EMPLOYEE.STOP_IND, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.SOCSO_CLASS, EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.SERVICE_POINT, " +
                        "EMPLOYEE.POINT_AMT, EMPLOYEE.FUND_CLASS, EMPLOYEE.EMP_PASS_ISSUE_DATE, EMPLOYEE.EMP_PASS_EXPIRY, " +
                        "EMPLOYEE.SVS_PERIOD, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.LEAVE_SCHEME, EMPLOYEE.ER_VOLNTRY_FUND, " +
                        "EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.CATEGORY, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.SERVICE_CODE, EMPLOYEE.SVS_PERCENT, " +
                        "EMPLOYEE.SVS_PERIOD, EMPLOYEE.FCURR_CODE, EMPLOYEE.LOCAL_CURR_CODE, EMPSERV.EMP_STATUS, EMPLOYEE.DEPARTMENT_CODE, EMPSERV.OLD_SALARY, " +
                        "EMPSERV.INCREMENT_SALARY, EMPSERV.NEW_SALARY, EMPLOYEE.CATEGORY_CODE, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.WIFE_WORK_STATUS, EMPLOYEE.DEPENDENT_CHILD, EMPLOYEE.SEX, " +
                        "EMPLOYEE.MARITAL_STATUS, EMPLOYEE.NK_NO, EMPLOYEE.STOP_IND, EMPLOYEE.RENEWAL, EMPLOYEE.EMP_PASS_CANCEL, " +
                        "EMPSERV.LEN_OF_SVS_MTH AS LEN_OF_SVS_MTH_1, EMPSERV.LEN_OF_SVS_YRS AS LEN_OF_SVS_YRS_1, " +
                        "EMPLOYEE.SECTION_CODE, EMPLOYEE.BATCH_GROUP, EMPLOYEE.FWL1TOFWL2, EMPLOYEE.FWLCHGDATE, EMPLOYEE.STOP_ENDDATE, " +
                        "EMPLOYEE.STOP_STDATE, EMPLOYEE.STOP_IND, " +
                        "EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.IS_CHG_FUND FROM EMPLOYMT, EMPLOYEE, EMPSERV " +
                        "WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPLOYMT.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = '" + (PERIOD ?? "").Replace("'", "''") + "' ";
            return (strSQL);
        }



        /// <summary>
        /// Returns a bare name-and-number query over EMPLOYEE joined with EMPSERV, with no period
        /// or date filter. It ends with a space after the join condition, so AND conditions can be
        /// appended directly.
        /// </summary>
        public string PrepareEmpSQL3()
        {
            string strSQL = "";
            strSQL = "SELECT DISTINCT EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_NO, EMPLOYEE.E_PASS " +
                    "FROM EMPLOYEE, EMPSERV WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO ";
            return (strSQL);
        }


        /// <summary>
        /// Uses the same LAST_PAYMENT_DATE cut-off as PrepareEmpSQL, computed the same way from the
        /// year before YEAR, but selects a smaller set of scheme, grouping, date and code columns.
        /// </summary>
        public string PrepareEmpSQL4(int YEAR)
        {
            Library Lib = new Library();
            string strSQL = "";
            strSQL = "SELECT DISTINCT EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_NO, EMPLOYEE.LEAVE_SCHEME, EMPLOYEE.BENEFIT_SCHEME, " +
                    "EMPLOYEE.COMPANYCODE, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.PAY_GROUP, " +
                    "EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_STATUS, EMPLOYEE.DIVISION_CODE, LAST_PAYMENT_DATE, EMPLOYEE.DOB, EMPLOYEE.RACE_CODE, " +
                    "EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.WP_TYPE, EMPLOYEE.CATEGORY_CODE, " +
                    "EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.DEPARTMENT_CODE FROM EMPLOYEE, EMPSERV  " +
                    "WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND (EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE >= '" + Lib.ResetDateTime("06", "01", (YEAR - 1).ToString()).ToString("yyyy-MM-dd") + "') ";
            return (strSQL);
        }


        /// <summary>
        /// The smallest of the cut-off queries: it returns name, number, pay group, dates, cost
        /// centre and department, with the same LAST_PAYMENT_DATE rule as PrepareEmpSQL.
        /// </summary>
        public string PrepareEmpSQL5(int YEAR)
        {
            Library Lib = new Library();
            string strSQL = "";
            strSQL = "SELECT DISTINCT EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_NO ,EMPLOYEE.TERMINATION_DATE, EMPLOYEE.PAY_GROUP, " +
                      "EMPLOYEE.HIRED_DATE, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.DEPARTMENT_CODE " +
                      "FROM EMPLOYEE,EMPSERV  WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND (EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE >= '" + Lib.ResetDateTime("06", "01", (YEAR - 1).ToString()).ToString("yyyy-MM-dd") + "') ";
            return (strSQL);
        }





        /// <summary>
        /// Returns the table for sQuery, cached in the session under sSession. When bReload is
        /// false and the key holds a value, that value is cast to DataTable and returned without
        /// querying; otherwise DB.FillTable runs sQuery. A table with rows is then stored under the
        /// key, and an empty one clears it, so an empty result is fetched again on the next call
        /// rather than cached.
        /// </summary>
        public System.Data.DataTable GetDataTable(string sQuery, string sSession, Boolean bReload)
        {
            System.Data.DataTable myDataTable = new System.Data.DataTable();

            try
            {
                if (bReload == false && System.Web.HttpContext.Current.Session[sSession] != null)
                    myDataTable = (System.Data.DataTable)System.Web.HttpContext.Current.Session[sSession];
                else
                {
                    DB.FillTable(sQuery, false, ref myDataTable);
                }

                if (myDataTable.Rows.Count > 0)
                    System.Web.HttpContext.Current.Session[sSession] = myDataTable;
                else
                    System.Web.HttpContext.Current.Session[sSession] = null;
            }
            catch (Exception ex)
            {
                // Errors do not reach the caller. The message is appended to _DBx.ErrMsg and
                // stored in DB.ErrMsg, and the table returned is whatever was assigned before the
                // failure, which may be empty.
                if (!string.IsNullOrEmpty(ex.Message)) DB.ErrMsg = _DBx.ErrMsg + ex.Message;
            }
            finally
            {
               
            }

            return myDataTable;
        }

        #region GetOtherCycle While Multicycle = T
        /********************  Start: Get Other Cycle**********************/
        public DataTable GetOtherCycle(string sEmpCode, string sPeriod, string sCycle, char cTrialMode)
        {
            // Lists the other cycles an employee has in a period. It returns distinct CYCLE values
            // from the table named by the tablename field for the given period and employee code,
            // excluding sCycle and matching the trial flag. Each string argument is trimmed before
            // binding, so a null one throws at Trim. The single-character trial mode is bound as a
            // one-character string.
            DataTable dtRet = new DataTable();
            System.Data.IDataReader reader = null;

            // Parameter names are built from DB.GetParamSyntax, so the keys here and the
            // placeholders in the SQL text carry the same prefix and must stay spelled alike.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add(DB.GetParamSyntax() + "EMP_CODE", sEmpCode.Trim());       //@EMP_CODE
            parameters.Add(DB.GetParamSyntax() + "PERIOD", sPeriod.Trim());           //@PERIOD
            parameters.Add(DB.GetParamSyntax() + "CYCLE", sCycle.Trim());           //@CYCLE
            parameters.Add(DB.GetParamSyntax() + "TRIAL_RUN", cTrialMode.ToString());     //@trial run

            // Only the table name is concatenated into the text; the period, employee code, cycle
            // and trial flag all go through the bound parameters.
            string sSQL = "SELECT DISTINCT CYCLE FROM " + tablename + " WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND EMPCODE=" + DB.GetParamSyntax() + "EMP_CODE " +
                          "AND CYCLE<>" + DB.GetParamSyntax() + "CYCLE AND TRIAL_RUN=" + DB.GetParamSyntax() + "TRIAL_RUN; ";

            DB.FillReader(sSQL, false, out reader, parameters);
            // DataTable.Load reads the reader filled by DB to build the columns and rows returned.
            dtRet.Load(reader);

            return dtRet;
        }
        /********************  End: Get Other Cycle**********************/
        #endregion


        #region GetAllowanceCodes
        /********************  Start: GetAllowanceCodes ********************/
        public DataTable GetAllowanceCodes(string sYear)
        {
            // Returns the allowance definitions for one year from ALLOWNCE, with the code and
            // description trimmed on both sides. The parameter is the trimmed sYear, so a null
            // year throws before any query runs.
            DataTable dtRet = new DataTable();
            System.Data.IDataReader reader = null;

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add(DB.GetParamSyntax() + "YEAR", sYear.Trim());       //@YEAR

            // Each flag column except IS_TAX is normalised so that empty text and NULL both read
            // 'F': an IS_OT of '' gives F, NULL gives F, and T stays T. IS_TAX is passed through
            // as stored. DESC is bracketed because it is a SQL keyword, and the tabs inside the
            // CASE text are only whitespace.
            string sSQL = "SELECT LTRIM(RTRIM(ALLOW_CODE)) ALLOW_CODE, LTRIM(RTRIM([DESC])) [DESC], IS_TAX, " +
                          "CASE WHEN IS_FUND\t\t= '' THEN 'F' ELSE COALESCE(IS_FUND, 'F') END IS_FUND, " +
                          "CASE WHEN IS_OT\t\t\t= '' THEN 'F' ELSE COALESCE(IS_OT, 'F') END IS_OT, " +
                          "CASE WHEN IS_NPL\t\t    = '' THEN 'F' ELSE COALESCE(IS_NPL, 'F') END IS_NPL, " +
                          "CASE WHEN IS_GRP\t\t    = '' THEN 'F' ELSE COALESCE(IS_GRP, 'F') END IS_GRP, " +
                          "CASE WHEN IS_PRORATE\t    = '' THEN 'F' ELSE COALESCE(IS_PRORATE, 'F') END IS_PRORATE, " +
                          "CASE WHEN IS_FORMULA\t    = '' THEN 'F' ELSE COALESCE(IS_FORMULA, 'F') END IS_FORMULA FROM ALLOWNCE WHERE YEAR = " + DB.GetParamSyntax() + "YEAR; ";

            DB.FillReader(sSQL, false, out reader, parameters);
            dtRet.Load(reader);

            return dtRet;
        }
        /********************  End: GetAllowanceCodes **********************/
        #endregion GetAllowanceCodes

        #region GetPeriod
        public Boolean GetPeriod(Boolean bWithTrans, string sYear, ref System.Data.DataTable dtPeriod)
        {
            // Replaces whatever dtPeriod held with a new table of the distinct PERIOD values in
            // PGRP_TRX for one year, sorted ascending. The year is trimmed and bound as a
            // parameter.
            Boolean bRet = true;
            dtPeriod = new System.Data.DataTable();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add(DB.GetParamSyntax() + "YEAR", sYear.Trim());

            System.Data.IDataReader reader = null;

            // LEFT(PERIOD,4) compares the first four characters as text, so only an sYear equal to
            // that prefix matches; for periods of the form YYYYMM, this lists the months used in
            // that year.
            String sSQL = "SELECT DISTINCT(PERIOD) PERIOD FROM PGRP_TRX WHERE LEFT(PERIOD,4)=" + DB.GetParamSyntax() + "YEAR ORDER BY PERIOD; ";
            DB.FillReader(sSQL, bWithTrans, out reader, parameters);
            dtPeriod.Load(reader);
            ErrMsg = !bRet ? DB.ErrMsg : string.Empty; 


            return bRet;
        }
        #endregion
    }
}
