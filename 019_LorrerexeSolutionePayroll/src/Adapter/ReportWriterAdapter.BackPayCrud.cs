/*
 * Supports the report writer and the back-pay screens, with most methods building SQL text and
 * running it through the caller's DbConnect, where results land in named tables of
 * DbConn.dbDataSet. Failures are copied from DbConn.ErrMsg into the adapter's ErrMsg so callers
 * can show them, except the employee-list builders, which throw instead. Other helpers decide
 * whether a code drop-down is enabled, derive new ReportDetail column aliases, turn YYYYMM periods
 * into date strings, and build dialect-specific INSERT statements from iDbSource. The
 * employee-list builders read the report filter, extra query text and period from the web session,
 * fill a temporary table, and hand back a SELECT over it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Linq;
using System.Web.UI.WebControls;

using Lorrerex.DbUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;

using XQUERY = Lorrerex.eSolution.ePayroll.EPayrollToken;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class ReportWriterAdapter
    {
        #region Method

        /// <summary>
        /// Loads one ReportMain row into a new profile item, or returns null when no row matches.
        /// The Selection filter is added only when Selection is exactly "XQUERY" (case-sensitive);
        /// otherwise the lookup goes by ReportId alone. Only the first returned row is used, and
        /// ReportId and IsShared go through int.Parse, so a non-numeric value in either column
        /// throws.
        /// </summary>
        public ReportWriterProfileItem GetReportMainProfileByFilter(ref DbConnect DbConn, bool bWithTrans, ReportWriterProfileItem itemReportWriter)
        {
            string sStatement;
            if (itemReportWriter.Selection == "XQUERY")
              sStatement = "select * from ReportMain where ReportId= " + itemReportWriter.ReportId.ToString() + " and SELECTION='" + itemReportWriter.Selection + "';";
            else
                sStatement = "select * from ReportMain where ReportId= " + itemReportWriter.ReportId.ToString() + ";";
            
            bool bResult = DbConn.OpenTable(sStatement,bWithTrans,"ReportMainDesc");
            if (bResult==false)
                ErrMsg = DbConn.ErrMsg;

            if (DbConn.dbDataSet.Tables["ReportMainDesc"].Rows.Count > 0)
            {

                DataRow row = DbConn.dbDataSet.Tables["ReportMainDesc"].Rows[0];

                ReportWriterProfileItem itemReport = new ReportWriterProfileItem();
                itemReport.ReportDescr = row["ReportDescr"].ToString();
                itemReport.ReportId = int.Parse(row["ReportId"].ToString());
                itemReport.ReportName = row["ReportName"].ToString();
                itemReport.IsShared = int.Parse(row["IsShared"].ToString());
                // The user id is trimmed because fixed-width character columns come back padded
                // with spaces.
                itemReport.CUserId = row["USERID"].ToString().Trim();

                     return itemReport;
}
                 else
                      return null;
        }

        /// <summary>
        /// Enables the drop-down when either the new column name or the old one is a known employee
        /// code field or a free field CODEn; otherwise disables it. Both arrays are searched with
        /// case-sensitive LINQ Contains, so "sex" does not match "SEX".
        /// </summary>
        public void SetCodeFlagStatus(string sColumnName, string sColumnName2, DropDownList ddl)
        {
            //1. Add New Column Code in the field array
            //2. Get date from old column in sColumnName2 OR get date from new in sColumnName
             
            string[] arrFieldEmployee = { 
                                        "BLOOD_TYPE", "SEX", "OCCUPATION_CODE",
                                        "MARITAL_STATUS", "DEPARTMENT_CODE", "COST_CENTRE_CODE",
                                        "CATEGORY_CODE", "EDUCATION_CODE", "JOB_GRADE_CODE", "FUND_LEVY", 
                                        "NATIONAL_CODE", "RACE_CODE", "EP_TYPE","SECTION_CODE","DIVISION_CODE", "RELIGION_CODE", 
                                        "PAY_TYPE", "SPOKEN_1","SPOKEN_2", "SPOKEN_3", "WRITTEN_1", "WRITTEN_2", "WRITTEN_3", 
                                        "HOBBY_1", "HOBBY_2","HOBBY_3", "REASON_TERMINATE_CODE", "COMPANY_CODE",
                                        "STIN","STIN2","STIN3", "SUPERVISOR_CODE","SUPERVISOR_CODE2","SUPERVISOR_CODE3","SUPERVISOR_CODE4","SUPERVISOR_CODE5",  "REASON_TERMINATE_CODE",
                                        "BENEFIT_SCHEME", "BRANCH_CODE", "CITIZEN_CODE", "CLASSIFICATION_CODE","COUNTRY", "DOBCTRY", "GRADE", "LEAVE_SCHEME","LOCATION_CODE", "OLD_BF_SCHEME", 
                                        "OLD_LVSCHEME", "SEX_TITLE", "JOB_HELD", "RESIGN_CODE","LEAVE_CODE", "SUB_REASON_TERMINATE_CODE", "CATEGORY", "IS_CP22A_OLD"
                                        };

            string[] arrCode;
            var obj = new BaseAdapter();
            // The free-field count depends on the freefield30 setup value: exactly "1" gives CODE1
            // to CODE30, and anything else gives CODE1 to CODE20. For example, "CODE25" enables
            // the list only when freefield30 is "1".
            if (obj.LoadSetupParam("freefield30", "ePayroll") == "1")
            {
                arrCode = new string[30];
                for (int i = 0; i < 30; i++)
                {
                    arrCode[i] = "CODE" + (i + 1).ToString();
                }
                
            }
            else
            {
                arrCode = new string[20];
                for (int i = 0; i < 20; i++)
                {
                    arrCode[i] = "CODE" + (i + 1).ToString(); 
                }
                
            }


            // The new column name is checked first and the old one only as a fallback. Any match
            // in either array enables the control.
            if (arrFieldEmployee.Contains(sColumnName) || arrCode.Contains(sColumnName))
                ddl.Enabled = true;
            else if (arrFieldEmployee.Contains(sColumnName2) || arrCode.Contains(sColumnName2))
                ddl.Enabled = true;
            else
                ddl.Enabled = false;
        }   

        /// <summary>
        /// Works like SetCodeFlagStatus, but against HR table fields. Table-specific locks then run
        /// after the general check, so they override an enable it just made.
        /// </summary>
        public void SetCodeFlagStatusForHRTable(string sColumnName, string sColumnName2 ,string TableName, DropDownList ddl)
        {
            
            //1. Add New Column Code in the field array
            //           
            string[] arrFieldHR = {  "MEDICAL_CODE", "SUBCODE", "RETURN_CODE","MEM_INSTI_CODE", "MEM_COUNTRY", "MEM_STATUS",
                                      "STATUS", "VOCATION", "TYPE", "RANK","RATING", 
                                      "RES_STATUS", "RES_VOCATION", "RES_RANK","RES_UNIT", "RES_TYPE",
                                      "PROJECT_CODE", "STATUS","COUNTRY",
                                      "SKILL_CODE", "SKILL_RATING", "JOB_GRADE", "OVERALL_GRADE",
                                      "SITE_CODE","TYPE_CODE","AGENT_CODE",
                                      "BODY_PART_CODE","CAUSES_CODE",
                                      "ASSET_CODE","BENEFIT_CODE",
                                      "EDUCATION","MAJOR","INSTITUTE","GRADE","COUNTRY","DEGREE_TYPE","OCCUPATION_CODE","RELATIONSHIP","SEX",
                                      "INSTITUTE","RACE","CITIZENSHIP","BIRTH_COUNTRY","RELIGION",
                                      "ACHIEVE_CODE", "AWARD", "COMPANY_CODE",
                                      "INSURANCE_CODE",
                                      "WC_TYPE", 
                                      "PLAN_CLASS", "ALLOW_CODE",
                                      "JOB_RATING", "JOB_EVAL_CRL", "COURSE_CODE", "INST_CODE",
                                      "SKILL_CODE","SPONSER",
                                      "CERTIFICATE",
                                      "OFFENCE_CODE", "ACTION_CODE","ORGANISATION_CODE",
                                      "POSITION_CODE",
                                      "VAC_CODE",
                                
                                        };

            string[] arrCode;
            var obj = new BaseAdapter();
            // Builds the same CODE1..CODE20 or CODE1..CODE30 list as SetCodeFlagStatus, chosen by
            // the freefield30 setup value.
            if (obj.LoadSetupParam("freefield30", "ePayroll") == "1")
            {
                arrCode = new string[30];
                for (int i = 0; i < 30; i++)
                {
                    arrCode[i] = "CODE" + (i + 1).ToString();
                }

            }
            else
            {
                arrCode = new string[20];
                for (int i = 0; i < 20; i++)
                {
                    arrCode[i] = "CODE" + (i + 1).ToString();
                }

            }
            if (arrFieldHR.Contains(sColumnName) || arrCode.Contains(sColumnName))
                ddl.Enabled = true;
            else if (arrFieldHR.Contains(sColumnName2) || arrCode.Contains(sColumnName2))
                ddl.Enabled = true;
            else
                ddl.Enabled = false;

            //Lock at least one - APPR
            if (TableName == "APPR" && (sColumnName == "RANK" || sColumnName == "GRADE")) 
            {
                ddl.Enabled = false;
            }

            //Lock at least one - HR_ATTACHMENT & VACCINATION 
            if (TableName == "HR_ATTACHMENT" || TableName == "VACCINATION" && sColumnName != "VAC_CODE")
            {
                ddl.Enabled = false;
            }
        
        }
        
        /// <summary>
        /// Can only switch the control off, never on, so it is meant to run after one of the
        /// SetCodeFlagStatus methods. A null or empty data type leaves the control as it was.
        /// </summary>
        public void DisableCodeFlagStatus(string dataType, DropDownList ddl)
        {
            if (!string.IsNullOrEmpty(dataType))
            {
                // The comparison is exact and case-sensitive: "INT" disables the list, and so does
                // a lower-case "nvarchar".
                if (dataType != "NCHAR" && dataType != "NVARCHAR" && dataType != "CHAR" && dataType != "VARCHAR")
                {
                    ddl.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Returns true only for a bracketed name that exists, without its brackets, among live
        /// (DelFlag='0') ReportDetail rows of the report. Unbracketed names return false without
        /// running a query; for example "[AMOUNT]" is searched as AMOUNT.
        /// </summary>
        public bool FindOldColumn(ref DbConnect DbConn, string sColumn, int sReportId)
        {
          if (sColumn.Contains("["))
          {

              //Remove bracket -Search
              sColumn = sColumn.Replace("[", "").Replace("]", "");

              string sStatement = "select count(ColumnName) from ReportDetail where ReportId=" + sReportId.ToString() + " and DelFlag='0' and ColumnName = '" + EscapeSqlLiteral(sColumn) + "'";
              int iResult = 0;
              bool uSuccess = DbConn.ExecuteScalar(sStatement, false, ref iResult);
              if (iResult > 0)
                  return true;
          }
          return false;
        }              
        /// <summary>
        /// Counts live ReportDetail rows whose name matches the column either bare or wrapped in
        /// brackets. Brackets are stripped first, so "AMOUNT" and "[AMOUNT]" give the same count.
        /// </summary>
        public int GetColumnCount(ref DbConnect DbConn, bool bWithTrans, string sColumn, int sReportId)
        {
            //Remove bracket -Search
            sColumn = sColumn.Replace("[", "").Replace("]","");

            string sStatement = "select count(ColumnName) from ReportDetail where ReportId=" + sReportId.ToString() + " and DelFlag='0' and (ColumnName = '" + EscapeSqlLiteral(sColumn) + "' OR ColumnName = '[" + EscapeSqlLiteral(sColumn) + "]'  )";
            
            int iResult = 0;

            bool bResult= DbConn.ExecuteScalar(sStatement, bWithTrans, ref iResult);
            return iResult; 
        }
        /// <summary>
        /// Finds a stored column name equal to sColumn and derives a next alias from it, returning
        /// "" when none exists. A trailing digit from 1 to 9 is bumped and appended; any other last
        /// character, including 0, gets "1" appended.
        /// </summary>
        public string GetColumnName(ref DbConnect DbConn, bool bWithTrans, string sColumn, int sReportId)
        {
            string sStatement;

            sStatement = "select ColumnName from ReportDetail where ReportId=" + sReportId.ToString() + " and DelFlag='0' and ColumnName = '" + EscapeSqlLiteral(sColumn) + "' order by ColumnName desc";

            bool bResult = DbConn.OpenTable(sStatement, bWithTrans, "Temp");
            bool bSqueezed = false;
            string sReturn = string.Empty;
            if (bResult == false)
                ErrMsg = DbConn.ErrMsg;

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {

                DataRow row = DbConn.dbDataSet.Tables["Temp"].Rows[0];
               string sAlias = row["ColumnName"].ToString();

                // A name of length greater than one ending in "]" is treated as bracketed. The
                // closing bracket is removed so the last-character test sees the real last
                // character, and it is added back on the result.
                bSqueezed = (!string.IsNullOrEmpty(sAlias) && sAlias.Length > 1 && (sAlias.Substring(sAlias.Length - 1, 1) == "]" ));

                if (bSqueezed)
                {
                    sAlias = sAlias.Substring(0, sAlias.Length - 1);
                }

                    string sValue = sAlias.Substring(sAlias.Length - 1, 1);
                    if (sValue == "1" || sValue == "2" || sValue == "3" || sValue == "4" || sValue == "5" || sValue == "6" || sValue == "7" || sValue == "8" || sValue == "9")
                    {
                        sValue = Convert.ToString(int.Parse(sValue) + 1);
                        // Worked cases: "[AMOUNT2]" becomes "[AMOUNT23]". "AMOUNT2" becomes
                        // "AMOUNT23", because the unbracketed branch appends to sColumn, which
                        // equals the stored name.
                        sReturn = bSqueezed ? (sAlias + sValue + "]") : (sColumn + sValue );
                    }
                    else
                    {
                        // For example, "[AMOUNT]" becomes "[AMOUNT1]" and "AMOUNT" becomes
                        // "AMOUNT1".
                        sReturn = bSqueezed ? (sAlias + "1]") :  (sColumn + "1");
                    }

                 }
                 else
                 {
                     sReturn = "";
                 }

            return sReturn;
        }
        /// <summary>
        /// Looks up a free-field code in REPORTCODE_M by code type and ID and returns its trimmed
        /// Code. It returns "" both when the query fails and when no row matches, so callers cannot
        /// tell the two apart.
        /// </summary>
        public string GetColumnNameByID(ref DbConnect DbConn, bool bWithTrans, string sDataType, int iID)
        {
            //Free Field CODE1 - CODE30
            
            string sStatement;
            sStatement = "SELECT * FROM REPORTCODE_M WHERE CODETYPE='" + EscapeSqlLiteral(sDataType) + "' and ID=" + iID.ToString();

            bool bResult = DbConn.OpenTable(sStatement, bWithTrans, "CodeTemp");

            if (bResult == false)
                return "";

            if (DbConn.dbDataSet.Tables["CodeTemp"].Rows.Count > 0)
            {

                DataRow row = DbConn.dbDataSet.Tables["CodeTemp"].Rows[0];

                return row["Code"].ToString().Trim();
            }
            else
                return "";
        }

        /// <summary>
        /// Returns the first day of the payroll period
        /// </summary>
        /// <param name="sPeriod">YYYYMM of payroll period</param>
        /// <returns>Begin date of the payroll period</returns>
        public string GetBeginDate(string sPeriod)
        {

            // sPeriod needs at least six characters with the year first and the month second; a
            // shorter or non-numeric value throws.
            int iYear = int.Parse(sPeriod.Substring(0, 4));
            int iMonth = int.Parse(sPeriod.Substring(4, 2));
            string sDate = string.Empty;

            // A month outside 1 to 12 matches no case, leaving sDate empty so that only the year
            // is returned. For example, "202403" gives "2024-03-01" and "202413" gives "2024".
            switch (iMonth)
            {
                case 1:
                    sDate = "-01-01";
                    break;
                case 2:
                    sDate = "-02-01";
                    break;
                case 3:
                    sDate = "-03-01";
                    break;
                case 4:
                    sDate = "-04-01";
                    break;
                case 5:
                    sDate = "-05-01";
                    break;
                case 6:
                    sDate = "-06-01";
                    break;
                case 7:
                    sDate = "-07-01";
                    break;
                case 8:
                    sDate = "-08-01";
                    break;
                case 9:
                    sDate = "-09-01";
                    break;
                case 10:
                    sDate = "-10-01";
                    break;
                case 11:
                    sDate = "-11-01";
                    break;
                case 12:
                    sDate = "-12-01";
                    break;
            }

              return iYear.ToString() +   sDate;
        }

        /// <summary>
        /// Returns the last day of the payroll period
        /// </summary>
        /// <param name="sPeriod">YYYYMM of payroll period</param>
        /// <returns>End date of the payroll period</returns>
        public string GetEndDate(string sPeriod)
        {

            int iYear = int.Parse(sPeriod.Substring(0, 4));
            int iMonth = int.Parse(sPeriod.Substring(4, 2));
            string sDate = string.Empty;

            // February uses DateTime.IsLeapYear, so "202402" gives "2024-02-29" and "202302" gives
            // "2023-02-28". An out-of-range month returns the year alone.
            switch (iMonth)
            {
                case 1:
                    sDate = "-01-31";
                    break;
                case 2:
                    if (System.DateTime.IsLeapYear(iYear))
                        sDate = "-02-29";                    
                    else
                        sDate = "-02-28";
                    break;
                case 3:
                    sDate = "-03-31";
                    break;
                case 4:
                    sDate = "-04-30";
                    break;
                case 5:
                    sDate = "-05-31";
                    break;
                case 6:
                    sDate = "-06-30";
                    break;
                case 7:
                    sDate = "-07-31";
                    break;
                case 8:
                    sDate = "-08-31";
                    break;
                case 9:
                    sDate = "-09-30";
                    break;
                case 10:
                    sDate = "-10-31";
                    break;
                case 11:
                    sDate = "-11-30";
                    break;
                case 12:
                    sDate = "-12-31";
                    break;
            }

            return iYear.ToString() + sDate;
        }

        /// <summary>
        /// Calculates the beginning date of a payroll period
        /// according to the start period and cycle
        /// </summary>
        /// <param name="startPeriod">Period string (YYYYMM)</param>
        /// <param name="cycle">Pay cycle code (M, E or ME)</param>
        /// <returns>string representing the beginning date of the payroll period</returns>
        public static string GetBeginDate(string startPeriod, string cycle)
        {
            string year = startPeriod.Substring(0, 4);
            string month = startPeriod.Substring(4, 2);
            string day = "01";

            // ToUpper lets the cycle code match in any case.
            if (cycle.ToUpper().Contains("M") && cycle.ToUpper().Contains("E"))
                day = "01";
            else if (cycle.ToUpper().Contains("M"))
                day = "01";
            else if (cycle.ToUpper().Contains("E"))
                day = "01";

            return $"{year}-{month}-{day}";
        }

        /// <summary>
        /// Calculates the end date of a payroll period
        /// according to the end period and cycle
        /// </summary>
        /// <param name="endPeriod">Period string (YYYYMM)</param>
        /// <param name="cycle">Pay cycle code (M, E or ME)</param>
        /// <returns>string representing the end date of the payroll period</returns>
        public static string GetEndDate(string endPeriod, string cycle)
        {
            string year = endPeriod.Substring(0, 4);
            string month = endPeriod.Substring(4, 2);
            int iYear = int.Parse(endPeriod.Substring(0, 4));
            int iMonth = int.Parse(endPeriod.Substring(4, 2));
            string day = "01";

            // "E" is tested before "M", so "ME" takes the month-end branch. Examples: ("202402",
            // "E") gives "2024-02-29", ("202402", "M") gives "2024-02-15", and any cycle with
            // neither letter keeps day "01".
            if (cycle.ToUpper().Contains("E"))
            {
                switch (iMonth)
                {
                    case 1:
                        day = "31";
                        break;
                    case 2:
                        if (System.DateTime.IsLeapYear(iYear))
                            day = "29";
                        else
                            day = "28";
                        break;
                    case 3:
                        day = "31";
                        break;
                    case 4:
                        day = "30";
                        break;
                    case 5:
                        day = "31";
                        break;
                    case 6:
                        day = "30";
                        break;
                    case 7:
                        day = "31";
                        break;
                    case 8:
                        day = "31";
                        break;
                    case 9:
                        day = "30";
                        break;
                    case 10:
                        day = "31";
                        break;
                    case 11:
                        day = "30";
                        break;
                    case 12:
                        day = "31";
                        break;
                }
            }
            else if (cycle.ToUpper().Contains("M"))
                day = "15";

            return $"{year}-{month}-{day}";
        }
        /// <summary>
        /// Returns the first day of the payroll period before the given one
        /// </summary>
        /// <param name="sPeriod">YYYYMM of payroll period</param>
        /// <returns>Begin date of the previous payroll period</returns>
        public string GetPreviousBeginDate(string sPeriod)
        {

            int iYear = int.Parse(sPeriod.Substring(0, 4));
            int iMonth = int.Parse(sPeriod.Substring(4, 2));

            iMonth--;  //Set to Previous Month
            if (iMonth == 0)
            {
                iMonth = 12;
                iYear--;
            }

            string sDate = string.Empty;

            switch (iMonth)
            {
                case 1:
                    sDate = "-01-01";
                    break;
                case 2:
                    sDate = "-02-01";
                    break;
                case 3:
                    sDate = "-03-01";
                    break;
                case 4:
                    sDate = "-04-01";
                    break;
                case 5:
                    sDate = "-05-01";
                    break;
                case 6:
                    sDate = "-06-01";
                    break;
                case 7:
                    sDate = "-07-01";
                    break;
                case 8:
                    sDate = "-08-01";
                    break;
                case 9:
                    sDate = "-09-01";
                    break;
                case 10:
                    sDate = "-10-01";
                    break;
                case 11:
                    sDate = "-11-01";
                    break;
                case 12:
                    sDate = "-12-01";
                    break;
            }

            return iYear.ToString() + sDate;
        }
        /// <summary>
        /// Loads each distinct GROUP and EXCLUDEFROM pair from BACKPAY into the named table. GROUP
        /// is bracketed because it is a reserved word; the output is right-trimmed while the
        /// grouping uses the raw value.
        /// </summary>
        public bool BACKPAY_GetAll(ref DbConnect DbConn, string tableName)
        {
            string sProc = "SELECT RTRIM([GROUP]) [GROUP], EXCLUDEFROM FROM BACKPAY GROUP BY [GROUP], EXCLUDEFROM ";

            if (!DbConn.OpenTable(sProc, tableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }
        /// <summary>
        /// An empty OrderBy adds no clause, and any other value gets the "ORDER BY " prefix. A null
        /// OrderBy also differs from "", so it would produce a dangling "ORDER BY ".
        /// </summary>
        public bool BACKPAY_GetAllSimple(ref DbConnect DbConn, string tableName, string OrderBy)
        {
            if (OrderBy != "") OrderBy = "ORDER BY " + OrderBy;
            string sProc = "SELECT * FROM BACKPAY " + OrderBy;

            if (!DbConn.OpenTable(sProc, tableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }
        /// <summary>
        /// OrderBy is appended verbatim, so the caller supplies the ORDER BY keyword itself or
        /// passes "". The GROUP value is quote-escaped before being placed in the literal.
        /// </summary>
        public bool BACKPAY_GetByGROUP(ref DbConnect DbConn, string tableName, string GROUP, string OrderBy)
        {
            string sProc = "SELECT * FROM BACKPAY WHERE [GROUP] = '" + EscapeSqlLiteral(GROUP) + "' " + OrderBy;

            if (!DbConn.OpenTable(sProc, tableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Same pattern as BACKPAY_GetByGROUP but filtered on PAYCODE, with OrderBy again appended
        /// as given.
        /// </summary>
        public bool BACKPAY_GetByPAYCODE(ref DbConnect DbConn, string tableName, string PAYCODE, string OrderBy)
        {
            string sProc = "SELECT * FROM BACKPAY WHERE PAYCODE = '" + EscapeSqlLiteral(PAYCODE) + "' " + OrderBy;

            if (!DbConn.OpenTable(sProc, tableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Loads one NULL per matching row, so the caller reads the row count of the named table
        /// for the total used in paging. SearchBy is joined directly after "BACKPAY", so it has to
        /// start with a space, for example " WHERE PAYCODE='X'".
        /// </summary>
        public bool BACKPAY_GetRowCount(ref DbConnect DbConn, string tableName, string SearchBy, string OrderBy)
        {
            string sProc = "SELECT NULL FROM BACKPAY" + SearchBy + OrderBy;

            if (!DbConn.OpenTable(sProc, tableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Returns one page by numbering rows with ROW_NUMBER. OrderBy here is a bare column list
        /// because it sits inside OVER (ORDER BY ...), and it must not be empty. BETWEEN is
        /// inclusive, so pstart 11 and pend 20 returns rows 11 to 20.
        /// </summary>
        public bool BACKPAY_GetAll(ref DbConnect DbConn, string tableName, string SearchBy, string OrderBy, int pstart, int pend)
        {
            string sProc = "SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY " + OrderBy + ") RowNumber, * FROM BACKPAY" + SearchBy + ")A WHERE A.RowNumber BETWEEN " + pstart + " AND " + pend;

            if (!DbConn.OpenTable(sProc, tableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Runs an IF EXISTS batch that raises a severity-16 error when a row with the same
        /// PAYCODE, GROUP and EXCLUDEFROM exists. That error makes ExecuteNonQuery fail, so false
        /// means duplicate or failure, and ErrMsg is not set here. The dictionary needs PAYCODE,
        /// GROUPS and EXCLUDEFROM keys, or it throws KeyNotFoundException.
        /// </summary>
        public bool BACKPAY_CheckDuplicate(DbConnect DbConn, Dictionary<string, object> parameter)
        {
            string sProc = "IF EXISTS ";
            sProc = sProc + "(";
            sProc = sProc + "SELECT NULL FROM BACKPAY WHERE PAYCODE = '" + EscapeSqlLiteral(parameter["PAYCODE"]) + "' AND [GROUP] = '" + EscapeSqlLiteral(parameter["GROUPS"]) + "' AND EXCLUDEFROM = '" + EscapeSqlLiteral(parameter["EXCLUDEFROM"]) + "'";
            sProc = sProc + ") ";
            sProc = sProc + "BEGIN ";
            sProc = sProc + "RAISERROR ('Duplicate.  Check it again.',16,1,100) ";
            sProc = sProc + "END";

            if (!DbConn.ExecuteNonQuery(sProc, true))
                return false;

            return true;
        }
        /// <summary>
        /// The statement refers to each key as a named parameter, and GetParamDictionary builds the
        /// matching values from the same dictionary. Both are built from one object, so names and
        /// values line up.
        /// </summary>
        public bool BACKPAY_Insert(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string sProc = PrepareInsertStatement("BACKPAY", param);
            var parameter = DbConn.GetParamDictionary(param);
            bool result = DbConn.ExecuteNonQuery(sProc, bWithTrans, parameter);

            if (!result)
            {
                ErrMsg = DbConn.ErrMsg;
                return result;
            }

            return result;
        }
        /// <summary>
        /// DbConn.ConditionText is read only after PrepareUpdateStatement has run on the same
        /// DbConn, and it feeds the condition parameters. Keep these two calls in this order.
        /// </summary>
        public bool BACKPAY_Update(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condtion)
        {
            string sProc = DbConn.PrepareUpdateStatement("BACKPAY", param, condtion);
            var parameter = DbConn.GetParamDictionary(param, condtion, DbConn.ConditionText);
            bool result = DbConn.ExecuteNonQuery(sProc, bWithTrans, parameter);
            if (!result)
            {
                ErrMsg = DbConn.ErrMsg;
                return result;
            }
            return result;
        }
        /// <summary>
        /// Same ordering as the update: the delete statement is prepared first, and then
        /// DbConn.ConditionText is passed when building the parameters.
        /// </summary>
        public bool BACKPAY_Delete(ref DbConnect DbConn, Dictionary<string, object> parameter, bool WithTrans)
        {
            string sProc = DbConn.PrepareDeleteStatement("BACKPAY", parameter);
            var param = DbConn.GetParamDictionary(parameter, DbConn.ConditionText);
            if (!DbConn.ExecuteNonQuery(sProc, WithTrans, param))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Defaults to appending the identity query, so ExecuteNonQuery in BACKPAY_Insert runs an
        /// INSERT followed by a SELECT.
        /// </summary>
        public string PrepareInsertStatement(string tableName, Dictionary<string, object> insertItems)
        {
            return PrepareInsertStatement(tableName, insertItems, true);
        }

        public string PrepareInsertStatement(string tableName, Dictionary<string, object> insertItems, bool bReturnLastID)
        {
            var sqlStatement = new System.Text.StringBuilder("INSERT INTO");
            sqlStatement.Append(" "); sqlStatement.Append(tableName); sqlStatement.Append("(");
            int cnt = insertItems.Count;
            foreach (KeyValuePair<string, object> item in insertItems)
            {
                sqlStatement.Append("[");
                sqlStatement.Append(item.Key);
                sqlStatement.Append("]");
                // The countdown writes a comma after every name but the last.
                cnt = cnt - 1;
                if (cnt > 0)
                    sqlStatement.Append(",");
            }
            sqlStatement.Append(") VALUES (");
            cnt = insertItems.Count;
            // The closing parenthesis of VALUES is written only by the last item, so the
            // dictionary must hold at least one entry.
            foreach (KeyValuePair<string, object> item in insertItems)
            {
                sqlStatement.Append(GetParamSyntax());
                sqlStatement.Append(item.Key);

                cnt = cnt - 1;
                if (cnt > 0)
                    sqlStatement.Append(",");
                else
                    sqlStatement.Append(")");
            }

            if (bReturnLastID)
            {
                // Any iDbSource other than 1, 2 or 3 appends no identity query.
                switch (iDbSource)
                {
                    case 1: // SQL Server
                        sqlStatement.Append(";SELECT SCOPE_IDENTITY();");
                        break;
                    case 2: // Sybase
                        sqlStatement.Append(";SELECT SCOPE_IDENTITY();");
                        break;
                    case 3: // Informix
                        sqlStatement.Append(";SELECT LASTAUTOINC(STATEMENT) FROM system.iota;");
                        break;
                }
            }

            return sqlStatement.ToString();
        }
        /// <summary>
        /// Stores the prefix in the sParamSyntax field as well as returning it. For an iDbSource
        /// outside 1 to 3, the field keeps whatever it held before.
        /// </summary>
        public string GetParamSyntax()
        {
            switch (iDbSource)
            {
                case 1: // SQL Server
                    sParamSyntax = "@";
                    break;
                case 2: // Sybase
                    sParamSyntax = "@";
                    break;
                case 3: // Informix
                    sParamSyntax = ":";
                    break;
            }

            return sParamSyntax;
        }

        // Doubles single quotes so a value can sit inside a quoted SQL literal
        private static string EscapeSqlLiteral(object value)
        {
            // Convert.ToString turns a null object into an empty string, so null becomes ''. For
            // example, O'Neil is written as O''Neil.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Fills the session temporary table #EMPLOYEEIN with employee numbers that pass the report
        /// filters and are still active after the pay-group window. It returns a SELECT over that
        /// table. A local temporary table exists only in the SQL Server session that created it, so
        /// the returned SQL must run on the same open connection.
        /// </summary>
        public string GetEmployeeInQuery(ref DbConnect DbConn)
        {
            var q = new Query();
            // The user filter is built with a mapping from EMPLOYEE.COMPANY_CODE and
            // EMPLOYEE.COMPANYCODE to EMPSERV.COMPANY, since the company is also available on
            // EMPSERV in the joined query.
            q.UQuery = ReportEngine.UQuery(new Dictionary<string, string>()
                { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE","EMPSERV.COMPANY" } });
            // The extra query text and the period come from the EPayrollToken and LoginToken
            // session objects, so this needs an HTTP context with both set, or the casts fail.
            q.XQuery = ((XQUERY)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            q.Period = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;

            // The existing table is dropped first so a repeat call on the same connection can
            // recreate it without an error.
            string sql = $@"if exists (
select* from tempdb.dbo.sysobjects o
where o.xtype in ('U')
and o.id = object_id(N'tempdb..#EMPLOYEEIN')
)
DROP TABLE #EMPLOYEEIN;
CREATE TABLE #EMPLOYEEIN
(EMPCODE NVARCHAR(200))
INSERT INTO #EMPLOYEEIN
";
            sql += $@"SELECT A.EMP_NO FROM (SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO, PAY_GROUP, LAST_PAYMENT_DATE,HIRED_DATE FROM EMPSERV
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";

            if (!string.IsNullOrEmpty(q.UQuery.Trim()))
                sql += q.UQuery.Trim();

            // A non-empty PeriodIn list is placed directly inside IN (...); otherwise the single
            // login period is matched.
            if (!string.IsNullOrEmpty(q.PeriodIn.Trim()))
                sql += $@" AND EMPSERV.PERIOD IN ({q.PeriodIn.Trim()})";
            else
                sql += $@"
 AND EMPSERV.PERIOD = '{q.Period.Trim()}'";

            sql += q.XQuery;

            // The pay-group window is taken from the first PeriodIn entry, or else the login
            // period. With period 202405, PERIOD IN ('202401','202405') holds exactly those two
            // periods, not the months between them.
            var period = !string.IsNullOrEmpty(q.PeriodIn.Trim()) ? q.PeriodIn.Trim().Split(',').FirstOrDefault() : q.Period.Trim();
            // An employee is kept when there is no last payment date, when it is 1900-01-01, or
            // when it is after the window's END_DATE. If the left join finds no pay-group row,
            // END_DATE is NULL, so only the first two cases can keep that employee.
            sql += $@") A
 LEFT JOIN (SELECT PAY_GROUP,MIN(START_DATE) START_DATE, MAX(END_DATE) END_DATE FROM PGRP_TRX WHERE PERIOD IN (LEFT('{period}',4) + '01','{period}') AND WEEKNUMBER = 1 GROUP BY PAY_GROUP) PGRP_TRX 
 ON A.PAY_GROUP = PGRP_TRX.PAY_GROUP
 WHERE (LAST_PAYMENT_DATE IS NULL 
 OR LAST_PAYMENT_DATE = '1900-01-01' 
 OR LAST_PAYMENT_DATE > END_DATE)";

            var bResult = DbConn.ExecuteNonQuery(sql, false);

            // Failure throws with the database message instead of setting ErrMsg.
            if (bResult == false)
                throw new Exception(DbConn.ErrMsg);

            // tempdb may use a different collation from the database, so the cast to
            // DATABASE_DEFAULT lets the result be compared or joined with the database's own
            // columns.
            return $@"SELECT EMPCODE COLLATE DATABASE_DEFAULT EMPCODE FROM #EMPLOYEEIN";
        }
        /// <summary>
        /// Builds the same employee list as GetEmployeeInQuery into #RESIGNCURRENTMONTHEMPLOYEE.
        /// Here the window is the single period, and an employee is kept when the last payment date
        /// falls inside that window rather than after it.
        /// </summary>
        public string GetEmployeeInQueryWithCurrentMonthResign(ref DbConnect DbConn)
        {
            var q = new Query();
            q.UQuery = ReportEngine.UQuery(new Dictionary<string, string>()
                { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE","EMPSERV.COMPANY" } });
            q.XQuery = ((XQUERY)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            q.Period = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;

            string sql = $@"if exists (
select* from tempdb.dbo.sysobjects o
where o.xtype in ('U')
and o.id = object_id(N'tempdb..#RESIGNCURRENTMONTHEMPLOYEE')
)
DROP TABLE #RESIGNCURRENTMONTHEMPLOYEE;
CREATE TABLE #RESIGNCURRENTMONTHEMPLOYEE
(EMPCODE NVARCHAR(200))
INSERT INTO #RESIGNCURRENTMONTHEMPLOYEE
";
            sql += $@"SELECT A.EMP_NO FROM (SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO, PAY_GROUP, LAST_PAYMENT_DATE,HIRED_DATE FROM EMPSERV
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";

            if (!string.IsNullOrEmpty(q.UQuery.Trim()))
                sql += q.UQuery.Trim();

            if (!string.IsNullOrEmpty(q.PeriodIn.Trim()))
                sql += $@" AND EMPSERV.PERIOD IN ({q.PeriodIn.Trim()})";
            else
                sql += $@"
 AND EMPSERV.PERIOD = '{q.Period.Trim()}'";

            sql += q.XQuery;

            var period = !string.IsNullOrEmpty(q.PeriodIn.Trim()) ? q.PeriodIn.Trim().Split(',').FirstOrDefault() : q.Period.Trim();
            // The window covers only the chosen period's week-one rows, and BETWEEN includes both
            // START_DATE and END_DATE.
            sql += $@") A
 LEFT JOIN (SELECT PAY_GROUP,MIN(START_DATE) START_DATE, MAX(END_DATE) END_DATE FROM PGRP_TRX WHERE PERIOD IN ('{period}') AND WEEKNUMBER = 1 GROUP BY PAY_GROUP) PGRP_TRX 
 ON A.PAY_GROUP = PGRP_TRX.PAY_GROUP
 WHERE (LAST_PAYMENT_DATE IS NULL 
 OR LAST_PAYMENT_DATE = '1900-01-01' 
 OR LAST_PAYMENT_DATE BETWEEN START_DATE AND END_DATE)";

            var bResult = DbConn.ExecuteNonQuery(sql, false);

            if (bResult == false)
                throw new Exception(DbConn.ErrMsg);

            return $@"SELECT EMPCODE COLLATE DATABASE_DEFAULT EMPCODE FROM #RESIGNCURRENTMONTHEMPLOYEE";
        }
        /// <summary>
        /// Same as the current-month variant, but the window spans the whole year, matched on the
        /// PGRP_TRX [YEAR] column, and the result goes into #RESIGNCURRENTYEAREMPLOYEE.
        /// </summary>
        public string GetEmployeeInQueryWithCurrentYearResign(ref DbConnect DbConn)
        {
            var q = new Query();
            q.UQuery = ReportEngine.UQuery(new Dictionary<string, string>()
                { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE","EMPSERV.COMPANY" } });
            q.XQuery = ((XQUERY)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            q.Period = ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Period;

            string sql = $@"if exists (
select* from tempdb.dbo.sysobjects o
where o.xtype in ('U')
and o.id = object_id(N'tempdb..#RESIGNCURRENTYEAREMPLOYEE')
)
DROP TABLE #RESIGNCURRENTYEAREMPLOYEE;
CREATE TABLE #RESIGNCURRENTYEAREMPLOYEE
(EMPCODE NVARCHAR(200))
INSERT INTO #RESIGNCURRENTYEAREMPLOYEE
";
            sql += $@"SELECT A.EMP_NO FROM (SELECT DISTINCT RTRIM(EMPSERV.EMP_NO)EMP_NO, PAY_GROUP, LAST_PAYMENT_DATE,HIRED_DATE FROM EMPSERV
 INNER JOIN EMPLOYEE ON EMPSERV.EMP_NO=EMPLOYEE.EMP_NO
 WHERE EMPLOYEE.EMP_NO<>'' ";

            if (!string.IsNullOrEmpty(q.UQuery.Trim()))
                sql += q.UQuery.Trim();

            if (!string.IsNullOrEmpty(q.PeriodIn.Trim()))
                sql += $@" AND EMPSERV.PERIOD IN ({q.PeriodIn.Trim()})";
            else
                sql += $@"
 AND EMPSERV.PERIOD = '{q.Period.Trim()}'";

            sql += q.XQuery;

            // Without PeriodIn, the first four characters of the login period are used as the
            // year, for example "2024" from "202405". With PeriodIn, its first entry is compared
            // to [YEAR] as given.
            var period = !string.IsNullOrEmpty(q.PeriodIn.Trim()) ? q.PeriodIn.Trim().Split(',').FirstOrDefault() : q.Period.Substring(0, 4);
            sql += $@") A
 LEFT JOIN (SELECT PAY_GROUP,MIN(START_DATE) START_DATE, MAX(END_DATE) END_DATE FROM PGRP_TRX WHERE [YEAR] IN ('{period}') AND WEEKNUMBER = 1 GROUP BY PAY_GROUP) PGRP_TRX 
 ON A.PAY_GROUP = PGRP_TRX.PAY_GROUP
 WHERE (LAST_PAYMENT_DATE IS NULL 
 OR LAST_PAYMENT_DATE = '1900-01-01' 
 OR LAST_PAYMENT_DATE BETWEEN START_DATE AND END_DATE)";

            var bResult = DbConn.ExecuteNonQuery(sql, false);

            // Like the other builders, this throws on failure so the caller never receives a
            // SELECT over an unfilled table.
            if (bResult == false)
                throw new Exception(DbConn.ErrMsg);

            return $@"SELECT EMPCODE COLLATE DATABASE_DEFAULT EMPCODE FROM #RESIGNCURRENTYEAREMPLOYEE";
        }
        #endregion
    }
}
