/*
 * Builds SQL text for employee queries and runs the report writer's saved filter against the
 * employee tables. The PrepareEmpSQL methods only return SELECT strings over EMPLOYEE joined to
 * EMPSERV (some also to EMPLOYMT). They differ in their columns and in whether rows are limited by
 * a last-payment cutoff derived from a year or by an EMPSERV period, and each string ends inside
 * its WHERE clause so further AND conditions can be concatenated. OpenQueryReport reads the
 * REPORTDTL rows of one report into the shared DB data set and turns each row, in table order,
 * into one SQL condition. It then adds a last-payment filter for the session period's year, loads
 * the result into the caller's named table and replaces department codes with descriptions.
 * GetDataTable fills a DataTable from a query and keeps it in the web session under a key the
 * caller chooses.
 */
using System;
using System.Data;
using System.Web;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Returns a wide employee SELECT joined to EMPSERV, keeping only employees with no last
        /// payment date or one on or after a cutoff built from YEAR - 1; nothing is run here, and
        /// the caller receives the text to extend or execute.
        /// </summary>
        public string PrepareEmpSQL(int YEAR)
        {
            string sSQLEmp = "";
            // Library is used only to build the cutoff date below.
            Library objLib = new Library();
            // (COMPANY FILTER) Add COMPANYCODE in FilterReport for Filter Report
            // (EMP QUERY FOR REFERENCE NUMBER) Add EMP_PASS_EXPIRY,VOLNTRY_DESC
            sSQLEmp = "SELECT DISTINCT EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_NO, EMPLOYEE.LEAVE_SCHEME, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.COMPANYCODE," +
                " EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.IS_CHG_FUND, EMPLOYEE.CHANGE_DATE, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.HIDE_WAGE, EMPLOYEE.NATIONAL_CODE," +
                " EMPLOYEE.PAY_TYPE, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.LOCATION_CODE, EMPLOYEE.PAY_GROUP,EMPLOYEE.HIRED_DATE,EMPLOYEE.DIVISION_CODE, EMPLOYEE.FUND_LEVY," +
                " EMPLOYEE.TERMINATION_STATUS, EMPLOYEE.SEX, EMPLOYEE.FWL_TO_PR_DATE," +
                " EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.WP_TYPE, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.FUND_INITIAL," +
                " EMPLOYEE.DOB, EMPLOYEE.RACE_CODE, EMPSERV.COST_CENTRE AS COST_CENTRE_CODE, EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2," +
                " EMPLOYEE.BANK_ID, EMPLOYEE.DAYRATE_FMLR_CODE," +
                "EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.REASON_TERMINATE_CODE, EMPLOYEE.IS_CP22A_OLD, EMPLOYEE.MID_MTH_PERCENT," +
                " EMPLOYEE.MID_MTH_AMT, EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.SOCSO_CLASS," +
                " EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.POINT_AMT, EMPLOYEE.FUND_CLASS, EMPLOYEE.EMP_PASS_ISSUE_DATE," +
                " EMPLOYEE.EMP_PASS_EXPIRY,VOLNTRY_DESC, EMPLOYEE.SVS_PERIOD, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.E_PASS," +
                " EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.CATEGORY, EMPLOYEE.SECTION_CODE, EMPLOYEE.LAST_PAYMENT_DATE," +
                " EMPLOYEE.SERVICE_CODE, EMPLOYEE.SVS_PERCENT, EMPLOYEE.SVS_PERIOD, EMPSERV.EMP_STATUS, EMPLOYEE.DEPARTMENT_CODE, EMPSERV.OLD_SALARY, EMPSERV.INCREMENT_SALARY,"
                + "EMPSERV.NEW_SALARY, EMPLOYEE.CATEGORY_CODE, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.WIFE_WORK_STATUS, EMPLOYEE.DEPENDENT_CHILD, EMPLOYEE.SEX, EMPLOYEE.MARITAL_STATUS, EMPLOYEE.NK_NO, EMPLOYEE.STOP_IND, EMPLOYEE.RENEWAL, EMPLOYEE.EMP_PASS_CANCEL, EMPLOYEE.IS_SVS_DISPY_YR, EMPSERV.LEN_OF_SVS_MTH AS LEN_OF_SVS_MTH_1, EMPSERV.LEN_OF_SVS_YRS AS LEN_OF_SVS_YRS_1, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.FCURR_CODE, EMPLOYEE.LOCAL_CURR_CODE, EMPSERV.GRADE, EMPLOYEE.STOP_ENDDATE,EMPLOYEE.STOP_STDATE,EMPLOYEE.STOP_IND, EMPLOYEE.FUND_AC_NO, EMPLOYEE.EMPLOYER_CPF_REF," +
                " EMPLOYEE.OLD_LVSCHEME, EMPLOYEE.SS_NO, EMPLOYEE.PHIC_NO, EMPLOYEE.PCB_CODE, EMPLOYEE.PCB_STATUS, EMPLOYEE.IS_CHG_FUND" +
                " FROM EMPLOYEE, EMPSERV WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO" +
                " AND (EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE >= '" + (objLib.ResetDateTime("06", "01"
                                                                    , (YEAR - 1).ToString())).ToString("yyyy-MM-dd") + "') ";
            // The string ends with "') " inside the WHERE clause, so a caller can append " AND
            // ..." conditions directly; for YEAR 2020 the year passed to ResetDateTime is the
            // string "2019", and the cutoff is sent in yyyy-MM-dd form.
            return sSQLEmp;
        }

        /// <summary>
        /// Turns the saved detail rows of a report-writer report into one SELECT and loads it into
        /// the data set table named by sDataTable. It uses the DB helper's shared dbDataSet for
        /// both the detail rows ("ReportDtlTemp") and the result, so both tables stay there after
        /// the call. Returns false when the detail rows cannot be read, when there are none, when
        /// any row fails IsReportWriterCondition, or when running the query throws; otherwise it
        /// returns what DB.OpenTable reported.
        /// </summary>
        public bool OpenQueryReport(ReportWriterProfileItem itemReportWriter, string sDataTable, bool bWithTrans)
            {
                 // The period comes from the session's LoginToken; when it is empty, the current
                 // year and month are used with the month padded to two digits, so March gives a
                 // period ending in "03".
                 string PERIOD = !String.IsNullOrEmpty(((LoginToken)HttpContext.Current.Session["LoginToken"]).Period) ? ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period : System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString().PadLeft(2, '0');
                 // Only the year part of the period matters here; it sets the start of the
                 // last-payment window added after the loop.
                 string Year = PERIOD.Substring(0, 4);
                 // "01/01/" reads as the first of January whether the culture puts day or month
                 // first, so ActiveDate is always the first day of the period's year.
                 DateTime ActiveDate = Convert.ToDateTime("01/01/" + Year);

                 // ReportId is numeric and goes into the text unquoted.
                 string sSQLRD = "SELECT * FROM REPORTDTL WHERE REPORTID=" + itemReportWriter.ReportId.ToString();

                 // The detail rows land in "ReportDtlTemp" in the shared data set, overwriting any
                 // earlier table of that name.
                 bool bOpen = DB.OpenTable(sSQLRD, bWithTrans, "ReportDtlTemp");

                 if (!bOpen) return false;

                 // A report with no detail rows produces no query at all rather than an unfiltered
                 // one.
                 if (DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count == 0)
                     return false;

                 DataTable dtbTemp = DB.dbDataSet.Tables["ReportDtlTemp"];

                 bool withDateTime = false;
                 string opflag = "", value = "";
                 // The base query has no WHERE clause; the loop adds it. CONVERT style 103 returns
                 // dates as dd/mm/yyyy text, SEX is shown as MALE for 'M' and FEMALE for anything
                 // else, and the inner join keeps only employees with an EMPSERV row for the
                 // report's period. A null period compares against '' and single quotes are
                 // doubled, so O'X is sent as O''X.
                 string reportSQL = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, CONVERT(VARCHAR(12),EMPLOYEE.DOB,103) DOB, EMPLOYEE.AGE, EMPLOYEE.DEPARTMENT_CODE, CASE WHEN EMPLOYEE.SEX='M' THEN 'MALE' ELSE 'FEMALE' END SEX,CONVERT(VARCHAR(12),EMPLOYEE.HIRED_DATE,103) HIRED_DATE,CONVERT(VARCHAR(12),EMPLOYEE.TERMINATION_DATE,103) TERMINATION_DATE FROM EMPLOYEE INNER JOIN EMPSERV ON (EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD='" + (itemReportWriter.Period ?? "").Replace("'", "''") + "') ";
                 // The row count drives which of the four position blocks below each row falls
                 // into.
                 int reportDtlrows = DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count;
                 // Rows are processed in the order the table returns them, and that order decides
                 // which condition opens the WHERE and which relation words join them.
                 for (int index = 0; index < DB.dbDataSet.Tables["ReportDtlTemp"].Rows.Count; index++)
                 {
                     DataRow dr = DB.dbDataSet.Tables["ReportDtlTemp"].Rows[index];

                     // Each detail column is read the same way: a null or empty value becomes ""
                     // and anything else is trimmed. ColumnName, FieldType and FieldValue are also
                     // upper-cased, while OperateFlag keeps its case, so only an exact "Like"
                     // takes the LIKE branches below.
                     string doubleleft = dr["LeftFlag"] != null && !string.IsNullOrEmpty(dr["LeftFlag"].ToString()) ? dr["LeftFlag"].ToString().Trim() : "";
                     string columnname = dr["ColumnName"] != null && !string.IsNullOrEmpty(dr["ColumnName"].ToString()) ? dr["ColumnName"].ToString().Trim().ToUpper() : "";
                     string operateflag = dr["OperateFlag"] != null && !string.IsNullOrEmpty(dr["OperateFlag"].ToString()) ? dr["OperateFlag"].ToString().Trim() : "";
                     string fieldtype = dr["FieldType"] != null && !string.IsNullOrEmpty(dr["FieldType"].ToString()) ? dr["FieldType"].ToString().Trim().ToUpper() : "";
                     string fieldvalue = dr["FieldValue"] != null && !string.IsNullOrEmpty(dr["FieldValue"].ToString()) ? dr["FieldValue"].ToString().Trim().ToUpper() : "";
                     string doubleright = dr["RightFlag"] != null && !string.IsNullOrEmpty(dr["RightFlag"].ToString()) ? dr["RightFlag"].ToString().Trim() : "";
                     string reltype = dr["RelType"] != null && !string.IsNullOrEmpty(dr["RelType"].ToString()) ? dr["RelType"].ToString().Trim() : "";
                     // A row with no table name filters on EMPLOYEE.
                     string tablename = dr["TableName"] != null && !string.IsNullOrEmpty(dr["TableName"].ToString()) ? dr["TableName"].ToString().Trim() : "EMPLOYEE";

                     // "---" means no relation, and a single space is emitted in its place.
                     reltype = reltype == "---" ? " " : reltype;
                     // The table and column are plain names, the brackets, operator and relation those the report writer's boxes and lists give; any other text gives no report.
                     if (!IsReportWriterCondition(doubleleft, tablename, columnname, operateflag, doubleright, reltype))
                         return false;

                     // For a date value the raw FieldValue is parsed again with Convert.ToDateTime
                     // under the current culture and rewritten as MM-dd-yyyy, so the SQL gets
                     // month-day-year text whatever the stored format; an unparseable value throws
                     // here, outside the try below.
                     if (fieldtype == "DATETIME" && fieldvalue != "NULL" && fieldvalue != "")
                         fieldvalue = dr["FieldValue"] != null && !string.IsNullOrEmpty(dr["FieldValue"].ToString()) ? Convert.ToDateTime(dr["FieldValue"].ToString().Trim()).ToString("MM-dd-yyyy") : "01/01/1900";


                     // A date row whose value is NULL, empty or '' becomes a null test: the
                     // operator is kept as "=" or blanked, and the later branches turn "=" into IS
                     // NULL and a blank into IS NOT NULL, so "<>" against an empty date ends up as
                     // IS NOT NULL.
                     if (fieldtype == "DATETIME" && (fieldvalue == "NULL" || string.IsNullOrEmpty(fieldvalue) || fieldvalue == "''"))
                     {
                         fieldvalue = "NULL";
                         operateflag = operateflag == "=" ? "=" : " ";
                     }
                     else
                     {
                         // Doubling quotes keeps a value such as O'NEIL inside its quoted literal
                         // as 'O''NEIL'.
                         fieldvalue = fieldvalue.Replace("'", "''");
                     }


                     // Exactly one of the four position blocks matches each row: the only row, the
                     // first of several, a middle row, or the last of several. The first two open
                     // the WHERE clause, and the other two continue it. Relation words are
                     // appended after every row but the last, so with two rows (DEPARTMENT_CODE =
                     // HR, relation AND) and (SEX = M) the text grows by " where
                     // EMPLOYEE.DEPARTMENT_CODE = 'HR'  AND " and then "  EMPLOYEE.SEX = 'M'  ".
                     if (index == 0 && reportDtlrows == 1)
                     {
                         // Text and date columns share this path; dates were already turned into
                         // MM-dd-yyyy text or NULL above.
                         if (fieldtype == "NVARCHAR" || fieldtype == "VARCHAR" || fieldtype == "CHAR" || fieldtype == "NCHAR" || fieldtype == "DATETIME")
                         {
                             // LIKE wraps the upper-cased value in wildcards, so a value of abc
                             // becomes Like '%ABC%' and matches it anywhere in the column.
                             if (operateflag == "Like")
                                 reportSQL += " where " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '%" + fieldvalue + "%' " + doubleright + " ";
                             else if (fieldtype == "DATETIME" && !string.IsNullOrEmpty(fieldvalue) && fieldvalue.ToUpper() == "NULL")
                             {
                                 // "=" kept from the null handling above means IS NULL; the
                                 // blanked operator means IS NOT NULL.
                                 if (operateflag == "=")
                                     reportSQL += " WHERE " + doubleleft + " " + tablename + "." + columnname + " IS NULL " + doubleright + " " + reltype + " ";
                                 else reportSQL += " WHERE " + doubleleft + " " + tablename + "." + columnname + " IS NOT NULL " + doubleright + " " + reltype + " ";
                             }
                             else
                                 reportSQL += " where " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '" + fieldvalue + "' " + doubleright + " ";
                         }
                         else if (fieldtype == "INT" || fieldtype == "FLOAT")
                         {
                             // An empty numeric value is compared as '0'; numbers are still sent
                             // as quoted literals.
                             if (string.IsNullOrEmpty(fieldvalue)) fieldvalue = "0";
                             if (operateflag == "Like")
                                 reportSQL += " where " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '%" + fieldvalue + "%' " + doubleright + " ";
                             else
                             {
                                 if (withDateTime)
                                 {
                                     opflag = operateflag;
                                     value = fieldvalue;
                                 }
                                 else
                                     reportSQL += " AND " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '" + fieldvalue + "' " + doubleright + " " + reltype + " ";
                             }
                         }
                         else //bit
                         {
                             if (operateflag == "Like")
                                 reportSQL += " where " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '%" + fieldvalue + "%' " + doubleright + " ";
                             else
                                 reportSQL += " where " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '" + fieldvalue + "' " + doubleright + " ";
                         }
                     }

                     // The first of several rows opens the WHERE clause and ends with its relation
                     // word so the next row's condition attaches to it; the check against the last
                     // index always holds here because there is more than one row.
                     if (index == 0 && reportDtlrows > 1 && index != reportDtlrows - 1)
                     {
                         // Same type split as the single-row block, but every condition here is
                         // followed by reltype.
                         if (fieldtype == "NVARCHAR" || fieldtype == "VARCHAR" || fieldtype == "DATETIME" || fieldtype == "CHAR" || fieldtype == "NCHAR")
                         {
                             // With several rows the LIKE condition keeps its relation word,
                             // unlike the single-row case.
                             if (operateflag == "Like")
                                 reportSQL += " where " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '%" + fieldvalue + "%' " + doubleright + " " + reltype + " ";
                             else if (fieldtype == "DATETIME" && !string.IsNullOrEmpty(fieldvalue) && fieldvalue.ToUpper() == "NULL")
                             {
                                 if (operateflag == "=")
                                     reportSQL += " where " + doubleleft + " " + tablename + "." + columnname + " IS NULL " + doubleright + " " + reltype + " ";
                                 else reportSQL += " where " + doubleleft + " " + tablename + "." + columnname + " IS NOT NULL " + doubleright + " " + reltype + " ";
                             }
                             else
                             {

                                 // A plain comparison: bracket, table.column, operator, quoted
                                 // value, bracket, then the relation to the next row.
                                 reportSQL += " where " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '" + fieldvalue + "' " + doubleright + " " + reltype + " ";
                             }
                         }
                         else if (fieldtype == "INT" || fieldtype == "FLOAT")
                         {
                             // Empty numeric values again compare as '0'.
                             if (string.IsNullOrEmpty(fieldvalue)) fieldvalue = "0";
                             if (operateflag == "Like")
                                 reportSQL += " where " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '%" + fieldvalue + "%' " + doubleright + " " + reltype + " ";
                             else
                             {

                                 if (withDateTime)
                                 {
                                     opflag = operateflag;
                                     value = fieldvalue;
                                     if (index == 0)
                                         reportSQL += " WHERE " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '" + fieldvalue + "' " + doubleright + " " + reltype + " ";
                                     else reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '" + fieldvalue + "' " + doubleright + " " + reltype + " ";
                                 }
                                 else
                                     reportSQL += " WHERE " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '" + fieldvalue + "' " + doubleright + " " + reltype + " ";
                             }
                         }
                         else //bit
                         {
                             if (operateflag == "Like")
                                 reportSQL += " where " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '%" + fieldvalue + "%' " + doubleright + " " + reltype + " ";
                             else
                                 reportSQL += " where " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '" + fieldvalue + "' " + doubleright + " " + reltype + " ";
                         }
                     }

                     // Middle rows neither open the WHERE nor end the chain, so each adds its
                     // condition followed by its relation word.
                     if (index != 0 && index != reportDtlrows - 1)
                     {
                         // Brackets from LeftFlag and RightFlag pass through unchanged, so
                         // grouping across rows depends on the saved rows pairing them.
                         if (fieldtype == "NVARCHAR" || fieldtype == "VARCHAR" || fieldtype == "DATETIME" || fieldtype == "CHAR" || fieldtype == "NCHAR")
                         {
                             if (operateflag == "Like")
                                 reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '%" + fieldvalue + "%' " + doubleright + " " + reltype + " ";
                             else if (fieldtype == "DATETIME" && !string.IsNullOrEmpty(fieldvalue) && fieldvalue.ToUpper() == "NULL")
                             {
                                 if (operateflag == "=")
                                     reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " IS NULL " + doubleright + " " + reltype + " ";
                                 else reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " IS NOT NULL " + doubleright + " " + reltype + " ";
                             }
                             else
                                 reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '" + fieldvalue + "' " + doubleright + " " + reltype + " ";
                         }
                         else if (fieldtype == "INT" || fieldtype == "FLOAT")
                         {
                             // Empty numeric values compare as '0' here too.
                             if (string.IsNullOrEmpty(fieldvalue)) fieldvalue = "0";
                             if (operateflag == "Like")
                                 reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '%" + fieldvalue + "%' " + doubleright + " " + reltype + " ";
                             else
                             {

                                 if (withDateTime)
                                 {
                                     opflag = operateflag;
                                     value = fieldvalue;
                                     reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '" + fieldvalue + "' " + doubleright + " " + reltype + " ";
                                 }
                                 else reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '" + fieldvalue + "' " + doubleright + " " + reltype + " ";
                             }
                         }
                         else //bit
                         {
                             if (operateflag == "Like")
                                 reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '%" + fieldvalue + "%' " + doubleright + " " + reltype + " ";
                             else
                                 reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '" + fieldvalue + "' " + doubleright + " " + reltype + " ";
                         }
                     }

                     // The last of several rows closes the chain: text, date and bit comparisons
                     // end without a relation word, so the last row's RelType is not used on those
                     // paths.
                     if (index != 0 && index == reportDtlrows - 1)
                     {
                         if (fieldtype == "NVARCHAR" || fieldtype == "VARCHAR" || fieldtype == "DATETIME" || fieldtype == "CHAR" || fieldtype == "NCHAR")
                         {
                             // LIKE on the last row omits the relation word, matching the plain
                             // comparison below.
                             if (operateflag == "Like")
                                 reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '%" + fieldvalue + "%' " + doubleright + " ";
                             else if (fieldtype == "DATETIME" && !string.IsNullOrEmpty(fieldvalue) && fieldvalue.ToUpper() == "NULL")
                             {
                                 if (operateflag == "=")
                                     reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " IS NULL " + doubleright + " " + reltype + " ";
                                 else reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " IS NOT NULL " + doubleright + " " + reltype + " ";
                             }
                             else
                             {

                                 // No reltype follows, so the last-payment filter appended next
                                 // joins directly after this condition.
                                 reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '" + fieldvalue + "' " + doubleright + " ";
                             }
                         }
                         else if (fieldtype == "INT" || fieldtype == "FLOAT")
                         {
                             // Numeric rows on this path still append reltype after the condition.
                             if (string.IsNullOrEmpty(fieldvalue)) fieldvalue = "0";
                             if (operateflag == "Like")
                                 reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '%" + fieldvalue + "%' " + doubleright + " " + reltype + " ";
                             else
                             {
                                 if (withDateTime)
                                 {
                                     opflag = operateflag;
                                     value = fieldvalue;
                                     reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '" + fieldvalue + "' " + doubleright + " " + reltype + " ";
                                 }
                                 else
                                     reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '" + fieldvalue + "' " + doubleright + " " + reltype + " ";
                             }
                         }
                         else //bit
                         {
                             // Bit and other types on the last row also end without a relation
                             // word.
                             if (operateflag == "Like")
                                 reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '%" + fieldvalue + "%' " + doubleright + " ";
                             else
                                 reportSQL += " " + doubleleft + " " + tablename + "." + columnname + " " + operateflag + " '" + fieldvalue + "' " + doubleright + " ";
                         }
                     }
                 }


            // Only the final filter and the query run are guarded; a failure returns false without
            // recording a message.
            try
                {
                    // Keeps employees with no last payment date, with the 01/01/1900 placeholder,
                    // or paid on or after the first of January of the session period's year; it is
                    // joined with AND after the last row's condition, and the column is not
                    // qualified with a table name.
                    reportSQL += " AND (LAST_PAYMENT_DATE >= '" + ActiveDate.ToString("MM-dd-yyyy") + "'  OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900')";
                    // The result replaces any table named sDataTable in the shared data set.
                    bOpen = DB.OpenTable(reportSQL, bWithTrans, sDataTable);
                }
                catch (System.Exception e) {
                    return false;
                }
                // Department codes in the result are swapped for descriptions, so later readers of
                // this table see descriptions in DEPARTMENT_CODE, not codes.
                if (DB.dbDataSet.Tables[sDataTable] != null && DB.dbDataSet.Tables[sDataTable].Rows.Count > 0)
                {
                    DataTable dataTable = DB.dbDataSet.Tables[sDataTable];
                    for (int n = 0; n < dataTable.Rows.Count; n++)
                    {
                        DataRow rowDT = dataTable.Rows[n];                  
                        // A fresh item is built for each row carrying only ColumnName and
                        // FieldValue; reassigning the parameter does not change the object the
                        // caller passed in.
                        itemReportWriter = new ReportWriterProfileItem();
                        itemReportWriter.ColumnName = "DEPARTMENT_CODE";
                        itemReportWriter.FieldValue = rowDT["DEPARTMENT_CODE"].ToString().Trim();
                        // The code in each row is overwritten in place with whatever
                        // GetDescriptionFromCode returns for it.
                        rowDT["DEPARTMENT_CODE"] = GetDescriptionFromCode(itemReportWriter);
                        
                    }
                }
                // An empty result skips the description pass and still returns the value
                // DB.OpenTable gave.
                return bOpen;
            }

        /// <summary>
        /// Returns a wide employee SELECT over EMPLOYMT, EMPLOYEE and EMPSERV joined on EMP_NO and
        /// limited to one EMPSERV period; unlike PrepareEmpSQL it has no last-payment cutoff and it
        /// also selects TAX_REFUND.
        /// </summary>
        public string PrepareEmpSQL_INDO(string PERIOD)
        {
            string sSQLEmp = "";

            // A null PERIOD compares EMPSERV.PERIOD with '' and quotes are doubled; the string
            // ends inside the WHERE clause with a trailing space so more AND conditions can
            // follow.
            sSQLEmp = "SELECT DISTINCT EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_NO, EMPLOYEE.LEAVE_SCHEME, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.COMPANYCODE," +
                                        " EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.IS_CHG_FUND, EMPLOYEE.CHANGE_DATE, EMPLOYEE.BANK_ID, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.HIDE_WAGE, EMPLOYEE.IS_CP22A_OLD," +
                                        " EMPLOYEE.PAY_TYPE, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.PAY_GROUP, EMPLOYEE.HIRED_DATE, EMPLOYEE.FUND_INITIAL, EMPLOYEE.SEX, EMPLOYEE.FUND_LEVY," +
                                        " EMPLOYEE.TERMINATION_STATUS, EMPLOYEE.DIVISION_CODE, EMPLOYEE.VOLNTRY_DESC, EMPLOYEE.FWL_TO_PR_DATE," +
                                        " EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.LOCATION_CODE, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.DOB, EMPLOYEE.RACE_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.WP_TYPE, EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.DAYRATE_FMLR_CODE," +
                                        " EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.REASON_TERMINATE_CODE, EMPLOYEE.MID_MTH_PERCENT," +
                                        " EMPLOYEE.MID_MTH_AMT, EMPLOYEE.STOP_IND, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.SOCSO_CLASS," +
                                        " EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.POINT_AMT, EMPLOYEE.FUND_CLASS, EMPLOYEE.EMP_PASS_ISSUE_DATE," +
                                        " EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.SVS_PERIOD, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.LEAVE_SCHEME," +
                                        " EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.CATEGORY, EMPLOYEE.LAST_PAYMENT_DATE," +
                                        " EMPLOYEE.SERVICE_CODE, EMPLOYEE.SVS_PERCENT, EMPLOYEE.SVS_PERIOD, EMPLOYEE.FCURR_CODE, EMPLOYEE.LOCAL_CURR_CODE, EMPSERV.EMP_STATUS, EMPLOYEE.DEPARTMENT_CODE, EMPSERV.OLD_SALARY, EMPSERV.INCREMENT_SALARY," +
                                        " EMPSERV.NEW_SALARY, EMPLOYEE.CATEGORY_CODE, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.WIFE_WORK_STATUS, EMPLOYEE.DEPENDENT_CHILD, EMPLOYEE.SEX, EMPLOYEE.MARITAL_STATUS, EMPLOYEE.NK_NO, EMPLOYEE.STOP_IND, EMPLOYEE.RENEWAL, EMPLOYEE.EMP_PASS_CANCEL, EMPSERV.LEN_OF_SVS_MTH AS LEN_OF_SVS_MTH_1, EMPSERV.LEN_OF_SVS_YRS AS LEN_OF_SVS_YRS_1, EMPLOYEE.SECTION_CODE, EMPLOYEE.BATCH_GROUP, EMPLOYEE.FWL1TOFWL2, EMPLOYEE.FWLCHGDATE, EMPLOYEE.STOP_ENDDATE, EMPLOYEE.STOP_STDATE, EMPLOYEE.STOP_IND, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.IS_CHG_FUND, TAX_REFUND" +
                                        " FROM EMPLOYMT, EMPLOYEE, EMPSERV WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPLOYMT.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = '" + (PERIOD ?? "").Replace("'", "''") + "' ";
            


            return sSQLEmp;
        }

        /// <summary>
        /// Builds the same three-table, single-period SELECT as PrepareEmpSQL_INDO but without the
        /// TAX_REFUND column.
        /// </summary>
        public string PrepareEmpSQL2(string PERIOD)
        {
            string sSQLEmp = "";

            // PERIOD is quoted and its quotes doubled, and a null PERIOD becomes ''; the text ends
            // inside the WHERE clause for further AND conditions.
            sSQLEmp = "SELECT DISTINCT EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_NO, EMPLOYEE.LEAVE_SCHEME, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.COMPANYCODE," +
                                        " EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.IS_CHG_FUND, EMPLOYEE.CHANGE_DATE, EMPLOYEE.BANK_ID, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.HIDE_WAGE, EMPLOYEE.IS_CP22A_OLD," +
                                        " EMPLOYEE.PAY_TYPE, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.PAY_GROUP, EMPLOYEE.HIRED_DATE, EMPLOYEE.FUND_INITIAL, EMPLOYEE.SEX, EMPLOYEE.FUND_LEVY," +
                                        " EMPLOYEE.TERMINATION_STATUS, EMPLOYEE.DIVISION_CODE, EMPLOYEE.VOLNTRY_DESC, EMPLOYEE.FWL_TO_PR_DATE," +
                                        " EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.LOCATION_CODE, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.DOB, EMPLOYEE.RACE_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.WP_TYPE, EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.DAYRATE_FMLR_CODE," +
                                        " EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.REASON_TERMINATE_CODE, EMPLOYEE.MID_MTH_PERCENT," +
                                        " EMPLOYEE.MID_MTH_AMT, EMPLOYEE.STOP_IND, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.SOCSO_CLASS," +
                                        " EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.POINT_AMT, EMPLOYEE.FUND_CLASS, EMPLOYEE.EMP_PASS_ISSUE_DATE," +
                                        " EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.SVS_PERIOD, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.LEAVE_SCHEME," +
                                        " EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.CATEGORY, EMPLOYEE.LAST_PAYMENT_DATE," +
                                        " EMPLOYEE.SERVICE_CODE, EMPLOYEE.SVS_PERCENT, EMPLOYEE.SVS_PERIOD, EMPLOYEE.FCURR_CODE, EMPLOYEE.LOCAL_CURR_CODE, EMPSERV.EMP_STATUS, EMPLOYEE.DEPARTMENT_CODE, EMPSERV.OLD_SALARY, EMPSERV.INCREMENT_SALARY," +
                                        " EMPSERV.NEW_SALARY, EMPLOYEE.CATEGORY_CODE, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.WIFE_WORK_STATUS, EMPLOYEE.DEPENDENT_CHILD, EMPLOYEE.SEX, EMPLOYEE.MARITAL_STATUS, EMPLOYEE.NK_NO, EMPLOYEE.STOP_IND, EMPLOYEE.RENEWAL, EMPLOYEE.EMP_PASS_CANCEL, EMPSERV.LEN_OF_SVS_MTH AS LEN_OF_SVS_MTH_1, EMPSERV.LEN_OF_SVS_YRS AS LEN_OF_SVS_YRS_1, EMPLOYEE.SECTION_CODE, EMPLOYEE.BATCH_GROUP, EMPLOYEE.FWL1TOFWL2, EMPLOYEE.FWLCHGDATE, EMPLOYEE.STOP_ENDDATE, EMPLOYEE.STOP_STDATE, EMPLOYEE.STOP_IND, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.IS_CHG_FUND" +
                                        " FROM EMPLOYMT, EMPLOYEE, EMPSERV WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPLOYMT.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = '" + (PERIOD ?? "").Replace("'", "''") + "' ";

            return sSQLEmp;
        }

        /// <summary>
        /// Returns the narrowest employee SELECT: name, number and E_PASS for every employee with
        /// an EMPSERV row, with no period or date limit.
        /// </summary>
        public string PrepareEmpSQL3()
        {
            string sSQLEmp = "";
            // The trailing space after the join condition lets a caller append " AND ..." or other
            // text directly.
            sSQLEmp = "SELECT DISTINCT EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_NO, EMPLOYEE.E_PASS FROM EMPLOYEE, EMPSERV WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO ";
           
            return sSQLEmp;
        }

        /// <summary>
        /// Returns a mid-sized employee SELECT using the same last-payment cutoff as PrepareEmpSQL,
        /// built from YEAR - 1 through Library.ResetDateTime.
        /// </summary>
        public string PrepareEmpSQL4(int YEAR)
        {
            Library objLib = new Library();
            string sSQLEmp = "";
            // LAST_PAYMENT_DATE in the column list is unqualified, while the filter below names
            // EMPLOYEE.LAST_PAYMENT_DATE.
            sSQLEmp = "SELECT DISTINCT EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_NO, EMPLOYEE.LEAVE_SCHEME, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.COMPANYCODE," +
                                        " EMPLOYEE.TERMINATION_DATE, EMPLOYEE.PAY_GROUP, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_STATUS, EMPLOYEE.DIVISION_CODE, LAST_PAYMENT_DATE, EMPLOYEE.DOB, EMPLOYEE.RACE_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.WP_TYPE, EMPLOYEE.CATEGORY_CODE, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.DEPARTMENT_CODE" +
                                        " FROM EMPLOYEE, EMPSERV  WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO" +
                                        " AND (EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE >= '" + (objLib.ResetDateTime("06", "01"
                                                                            , (YEAR - 1).ToString())).ToString("yyyy-MM-dd") + "') ";

            return sSQLEmp;
        }

        /// <summary>
        /// Returns the smallest dated employee SELECT (name, number, dates, pay group, cost centre,
        /// department) with the same YEAR - 1 last-payment cutoff as PrepareEmpSQL.
        /// </summary>
        public string PrepareEmpSQL5(int YEAR)
        {
            Library objLib = new Library();
            string sSQLEmp = "";
            // DISTINCT with these few columns gives one row per employee even when EMPSERV holds
            // several rows for that employee.
            sSQLEmp = "SELECT DISTINCT EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_NO ,EMPLOYEE.TERMINATION_DATE, EMPLOYEE.PAY_GROUP, EMPLOYEE.HIRED_DATE, EMPLOYEE.LAST_PAYMENT_DATE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.DEPARTMENT_CODE" +
                                       " FROM EMPLOYEE,EMPSERV  WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO" +
                                       " AND (EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE >= '" + (objLib.ResetDateTime("06", "01"
                                                                           , (YEAR - 1).ToString())).ToString("yyyy-MM-dd") + "') ";
            return sSQLEmp;
        }

        /// <summary>
        /// Returns a DataTable for sQuery, cached in the web session under sSession. With bReload
        /// false and a cached table present, the cached table is returned without querying;
        /// otherwise the query runs. A non-empty result is stored under the key, and an empty one
        /// clears it, so the next call queries again even with bReload false.
        /// </summary>
        public DataTable GetDataTable(string sQuery, string sSession, bool bReload)
        {
            DataTable dtTable = new DataTable();

            try
            {
                // The cached object is cast straight to DataTable, so the key must only ever hold
                // a DataTable.
                if (!bReload && HttpContext.Current.Session[sSession] != null) dtTable = (DataTable)HttpContext.Current.Session[sSession];
                else DB.FillTable(sQuery, false, ref dtTable);
                // Storing only non-empty results means an empty table is never served from the
                // cache.
                if (dtTable.Rows.Count > 0)
                    HttpContext.Current.Session[sSession] = dtTable;
                else HttpContext.Current.Session[sSession] = null;
            }
            catch (Exception e)
            {
                // Errors are not thrown to the caller; the message is stored in DB.ErrMsg after
                // _DBx.ErrMsg, and the session key is left as it was.
                if (!string.IsNullOrEmpty(e.Message)) DB.ErrMsg = _DBx.ErrMsg + e.Message;
            }
            finally
            {

            }

            // After an error this is the new empty table or whatever the fill put into it, so
            // callers must check DB.ErrMsg to tell failure from an empty result.
            return dtTable;
        }
    }
}
