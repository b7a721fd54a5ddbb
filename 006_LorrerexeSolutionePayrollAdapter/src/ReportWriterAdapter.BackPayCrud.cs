/*
 * Supports report writing and BACKPAY table maintenance from one partial class that shares a
 * DbConnect and its dbDataSet. Some members decide whether a code-flag DropDownList may be used
 * for a column, look up report column names in ReportDetail and codes in REPORTCODE_M, and turn
 * yyyyMM periods into yyyy-MM-dd strings. Most BACKPAY members build SQL, run it through DbConn
 * and copy DbConn.ErrMsg into ErrMsg on failure, with inserts built by PrepareInsertStatement,
 * whose parameter prefix and identity query follow iDbSource. The private helpers and
 * ChangeDescription work in memory on the dataset tables ColumnTable and EMPTRAX, which must be
 * loaded first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Lorrerex.DbUtil;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    #region ReportWriterAdapter
    public partial class ReportWriterAdapter
    {
        //Enhance to combo box for specific column to enter the data
        public void SetCodeFlagStatusForHRTable(string sColumnName, string sColumnName2, string TableName, DropDownList ddl)
        {
            // The dropdown is enabled when either column name is in this list or is one of CODE1
            // to CODE20. Names listed twice, such as STATUS and COUNTRY, do not change the result.
            // LINQ Contains compares case-sensitively, so a lower-case name is not found.
            string[] strArrSkipColumn = new string[] { "MEDICAL_CODE", "SUBCODE", "RETURN_CODE", "MEM_INSTI_CODE", "MEM_COUNTRY", "MEM_STATUS", "STATUS", "VOCATION", "TYPE", "RANK", "RATING", "RES_STATUS", "RES_VOCATION", "RES_RANK", "RES_UNIT", "RES_TYPE"
                                , "PROJECT_CODE", "STATUS", "COUNTRY", "SKILL_CODE", "SKILL_RATING", "JOB_GRADE", "OVERALL_GRADE", "SITE_CODE", "TYPE_CODE", "AGENT_CODE", "BODY_PART_CODE", "CAUSES_CODE", "ASSET_CODE", "BENEFIT_CODE"
                                , "EDUCATION", "MAJOR", "INSTITUTE", "GRADE", "COUNTRY", "DEGREE_TYPE", "OCCUPATION_CODE", "RELATIONSHIP"
                                , "SEX", "INSTITUTE", "RACE", "CITIZENSHIP", "BIRTH_COUNTRY", "RELIGION"
                                , "ACHIEVE_CODE", "AWARD", "COMPANY_CODE", "INSURANCE_CODE", "WC_TYPE", "PLAN_CLASS", "ALLOW_CODE"
                                , "JOB_RATING", "JOB_EVAL_CRL", "COURSE_CODE", "INST_CODE", "SKILL_CODE", "SPONSER", "CERTIFICATE", "OFFENCE_CODE", "ACTION_CODE", "ORGANISATION_CODE", "POSITION_CODE", "VAC_CODE" }; // Add VAC_CODE for attachment type

            // Builds the names CODE1 through CODE20; i + 1 makes the first one CODE1, not CODE0.
            string[] strArrCode = new string[20];
            for (int i = 0; i < 20; i++)
            {
                strArrCode[i] = "CODE" + (i + 1).ToString();
            }


            // sColumnName is checked first and sColumnName2 only as a fallback, so either one
            // being a known code column is enough to enable the dropdown.
            if (strArrSkipColumn.Contains(sColumnName) || strArrCode.Contains(sColumnName))
            {
                ddl.Enabled = true;
            }
            else if (strArrSkipColumn.Contains(sColumnName2) || strArrCode.Contains(sColumnName2))
            {
                ddl.Enabled = true;
            }
            else
            {
                ddl.Enabled = false;
            }


            // These table rules run after the list check and can only turn the dropdown off,
            // overriding an enable above. For table APPR, RANK and GRADE stay disabled even though
            // both are in the list.
            if ((TableName == "APPR" && (sColumnName == "RANK" || sColumnName == "GRADE")))
            {
                ddl.Enabled = false;
            }
            // Because && binds tighter than ||, every column of HR_ATTACHMENT is disabled. For
            // VACCINATION, only VAC_CODE keeps the state set by the list check.
            if (TableName == "HR_ATTACHMENT" || TableName == "VACCINATION" && sColumnName != "VAC_CODE")
            {
                ddl.Enabled = false;
            }
        }

        // disable HRIS code flag when data type is not char or varchar
        public void DisableCodeFlagStatus(string dataType, DropDownList ddl)
        {
            // Only ever disables. A null or empty dataType leaves the dropdown as it was. Any type
            // other than the exact upper-case names NCHAR, NVARCHAR, CHAR and VARCHAR turns it
            // off, so a lower-case "varchar" also disables it.
            if (!string.IsNullOrEmpty(dataType))
            {
                if ((dataType != "NCHAR") && (dataType != "NVARCHAR") && (dataType != "CHAR") && (dataType != "VARCHAR"))
                {
                    ddl.Enabled = false;
                }
            }
        }

        //to find column need to add [number]
        public bool FindOldColumn(ref DbConnect DbConn, string sColumn, int sReportId)
        {
            // Only bracketed names are checked; a name without "[" returns false without touching
            // the database.
            if (sColumn.Contains("["))
            {
                // The brackets are removed before the lookup, so "[FF_1]" is searched as FF_1
                // among this report's rows whose DelFlag is '0'.
                sColumn = sColumn.Replace("[", "").Replace("]", "");
                string sqlStmt = "select count(ColumnName) from ReportDetail where ReportId=" + sReportId + " and DelFlag='0' and ColumnName = '" + sColumn.Replace("'", "''") + "'";
                int iResultCount = 0;
                bool bExecResult = DbConn.ExecuteScalar(sqlStmt, false, ref iResultCount);
                // True when at least one live row of this report already uses the bare name.
                if (iResultCount > 0)
                    return true;
            }
            return false;
        }


        //check Column table is existing to report detail => check if column value is same
        public int GetColumnCount(ref DbConnect DbConn, bool bWithTrans, string sColumn, int sReportId)
        {
            // Strips brackets so both spellings are counted. For "[FF_1]" or "FF_1" the query
            // matches rows named FF_1 or [FF_1], giving the number of live rows in this report
            // that use the column either way.
            sColumn = sColumn.Replace("[", "").Replace("]", "");//column should be same when added new column - eg. FF_1
            string sqlStmt = "select count(ColumnName) from ReportDetail where ReportId=" + sReportId + " and DelFlag='0' and (ColumnName = '" + sColumn.Replace("'", "''") + "' OR ColumnName = '[" + sColumn.Replace("'", "''") + "]'  )";
            int iResultCount = 0;
            bool bExecResult = DbConn.ExecuteScalar(sqlStmt, bWithTrans, ref iResultCount);
            return iResultCount;
        }

        //Return a column name that no any column value is same  => check if column same but not value same
        public string GetColumnName(ref DbConnect DbConn, bool bWithTrans, string sColumn, int sReportId)
        {
            // Looks up an exact match of sColumn in the live rows of this report. If one exists,
            // it derives a new name by appending a number; an empty string means the name is not
            // yet used. A null sColumn is searched as an empty name.
            string sqlStmt = "select ColumnName from ReportDetail where ReportId=" + sReportId + " and DelFlag='0' and ColumnName = '" + (sColumn ?? "").Replace("'", "''") + "' order by ColumnName desc";
            bool bResult = DbConn.OpenTable(sqlStmt, bWithTrans, "Temp");
            bool bConvert = false;

            string sSpecialAfter = string.Empty;

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                DataRow p = DbConn.dbDataSet.Tables["Temp"].Rows[0];

                string sFindName = p["ColumnName"].ToString();
                // bConvert marks a bracketed name. The closing bracket is dropped so the last
                // character examined is the name's own, and it is put back when the new name is
                // built.
                bConvert = ((!string.IsNullOrEmpty(sFindName)) && (sFindName.Length > 1) && (sFindName.Substring(sFindName.Length - 1, 1) == "]"));

                if (bConvert)
                {
                    sFindName = sFindName.Substring(0, sFindName.Length - 1);
                }
                // Only the digits 1 to 9 count as a trailing number; "0" or a letter goes to the
                // else branch. Worked: FF_1 gives sNo "2" and the result FF_12, and [FF_1] gives
                // [FF_12]. SALARY ends in Y and gives SALARY1, and [SALARY] gives [SALARY1].
                string sNo = sFindName.Substring(sFindName.Length - 1, 1);

                if ((sNo == "1") || (sNo == "2") || (sNo == "3") || (sNo == "4") || (sNo == "5") || (sNo == "6") || (sNo == "7") || (sNo == "8") || (sNo == "9"))
                {
                    // The incremented digit is appended after the whole name rather than replacing
                    // the last character, so a name ending in 9 gets 10 appended, as FF_9 becomes
                    // FF_910.
                    sNo = Convert.ToString(int.Parse(sNo) + 1);

                    sSpecialAfter = bConvert ? sFindName + sNo + "]" : sColumn + sNo;
                }
                else
                {
                    sSpecialAfter = bConvert ? sFindName + "1]" : sColumn + "1";
                }
            }
            else
            {
                sSpecialAfter = "";
            }

            return sSpecialAfter;
        }

        /// <summary>
        /// Returns the trimmed Code of the REPORTCODE_M row with this CODETYPE and ID, read from
        /// the dataset table CodeTemp. It returns an empty string when the query fails or finds no
        /// row. A null sDataType is searched as an empty type.
        /// </summary>
        public string GetColumnNameByID(ref DbConnect DbConn, bool bWithTrans, string sDataType, int iID)
        {
            string sqlStmt = "SELECT * FROM REPORTCODE_M WHERE CODETYPE='" + (sDataType ?? "").Replace("'", "''") + "' and ID=" + iID.ToString();
            bool bResult = DbConn.OpenTable(sqlStmt, bWithTrans, "CodeTemp");

            if (!bResult)
                return "";
            if (DbConn.dbDataSet.Tables["CodeTemp"].Rows.Count > 0)
            {
                DataRow p = DbConn.dbDataSet.Tables["CodeTemp"].Rows[0];

                return p["Code"].ToString().Trim();
            }
            else
                return "";
        }

        /// <summary>
        /// sPeriod must be yyyyMM: the first four characters are the year and the next two the
        /// month, and int.Parse throws on non-digits or a shorter string. The result is the first
        /// day of the month, yyyy-MM-01. A month outside 1 to 12 matches no case and returns only
        /// the year.
        /// </summary>
        public string GetBeginDate(string sPeriod)
        {
            int beginYear = int.Parse(sPeriod.Substring(0, 4));
            int beginMonth = int.Parse(sPeriod.Substring(4, 2));
            string beginDate = string.Empty;
            switch (beginMonth)
            {
                case 1: beginDate = "-01-01"; break;
                case 2: beginDate = "-02-01"; break;
                case 3: beginDate = "-03-01"; break;
                case 4: beginDate = "-04-01"; break;
                case 5: beginDate = "-05-01"; break;
                case 6: beginDate = "-06-01"; break;
                case 7: beginDate = "-07-01"; break;
                case 8: beginDate = "-08-01"; break;
                case 9: beginDate = "-09-01"; break;
                case 10: beginDate = "-10-01"; break;
                case 11: beginDate = "-11-01"; break;
                case 12: beginDate = "-12-01"; break;
            }

            return beginYear.ToString() + beginDate;
        }


        /// <summary>
        /// Takes the same yyyyMM input as GetBeginDate and returns the month's last day. February
        /// uses DateTime.IsLeapYear on the parsed year, giving -02-29 in a leap year and -02-28
        /// otherwise. An unknown month again returns only the year.
        /// </summary>
        public string GetEndDate(string sPeriod)
        {
            int endYear = int.Parse(sPeriod.Substring(0, 4));
            int endMonth = int.Parse(sPeriod.Substring(4, 2));
            string endDate = string.Empty;
            switch (endMonth)
            {
                case 1: endDate = "-01-31"; break;
                case 2: if (DateTime.IsLeapYear(endYear)) endDate = "-02-29"; else endDate = "-02-28"; break;
                case 3: endDate = "-03-31"; break;
                case 4: endDate = "-04-30"; break;
                case 5: endDate = "-05-31"; break;
                case 6: endDate = "-06-30"; break;
                case 7: endDate = "-07-31"; break;
                case 8: endDate = "-08-31"; break;
                case 9: endDate = "-09-30"; break;
                case 10: endDate = "-10-31"; break;
                case 11: endDate = "-11-30"; break;
                case 12: endDate = "-12-31"; break;
            }

            return endYear.ToString() + endDate;
        }

        /// <summary>
        /// Unlike the instance overload, this keeps year and month as the raw substrings without
        /// parsing, so no digits are checked. Every branch on cycle sets day 01. For any cycle
        /// containing M, E, both or neither, the result is yyyy-MM-01.
        /// </summary>
        public static string GetBeginDate(string startPeriod, string cycle)
        {
            string beginYear = startPeriod.Substring(0, 4);
            string beginMonth = startPeriod.Substring(4, 2);
            string beginDay = "01";

            if (cycle.ToUpper().Contains("M") && cycle.ToUpper().Contains("E"))
            {
                beginDay = "01";
            }
            else
            {
                if (cycle.ToUpper().Contains("M"))
                {
                    beginDay = "01";
                }
                else if (cycle.ToUpper().Contains("E"))
                {
                    beginDay = "01";
                }
            }

            return beginYear + "-" + beginMonth + "-" + beginDay;
        }


        /// <summary>
        /// cycle is upper-cased, so case does not matter. A cycle containing E, checked first,
        /// gives the month's last day, with the leap-year rule for February. Otherwise a cycle
        /// containing M gives the 15th, and any other gives 01. For example, a cycle with both M
        /// and E and month 04 ends on day 30. Year and month are parsed with int.Parse, so
        /// non-numeric input throws even though the returned text uses the raw substrings.
        /// </summary>
        public static string GetEndDate(string endPeriod, string cycle)
        {
            string endYear = endPeriod.Substring(0, 4);
            string endMonth = endPeriod.Substring(4, 2);
            int endIntYear = int.Parse(endPeriod.Substring(0, 4));
            int endIntMonth = int.Parse(endPeriod.Substring(4, 2));
            string endDay = "01";

            if (cycle.ToUpper().Contains("E"))
            {
                switch (endIntMonth)
                {
                    case 1: endDay = "31"; break;
                    case 2: if (DateTime.IsLeapYear(endIntYear)) endDay = "29"; else endDay = "28"; break;
                    case 3: endDay = "31"; break;
                    case 4: endDay = "30"; break;
                    case 5: endDay = "31"; break;
                    case 6: endDay = "30"; break;
                    case 7: endDay = "31"; break;
                    case 8: endDay = "31"; break;
                    case 9: endDay = "30"; break;
                    case 10: endDay = "31"; break;
                    case 11: endDay = "30"; break;
                    case 12: endDay = "31"; break;
                }
            }
            else if (cycle.ToUpper().Contains("M"))
            {
                endDay = "15";
            }

            return endYear + "-" + endMonth + "-" + endDay;
        }
        /// <summary>
        /// Returns the first day of the month before sPeriod (yyyyMM). Month 1 minus one gives 0,
        /// which wraps to month 12 of the previous year, so a January period yields the first of
        /// December a year earlier. Month 02 yields -01-01 of the same year.
        /// </summary>
        public string GetPreviousBeginDate(string sPeriod)
        {
            int endYear = int.Parse(sPeriod.Substring(0, 4));
            int endMonth = int.Parse(sPeriod.Substring(4, 2));

            endMonth = endMonth - 1;

            if (endMonth == 0)
            {
                endMonth = 12;
                endYear--;
            }


            string endDate = string.Empty;
            switch (endMonth)
            {
                case 1: endDate = "-01-01"; break;
                case 2: endDate = "-02-01"; break;
                case 3: endDate = "-03-01"; break;
                case 4: endDate = "-04-01"; break;
                case 5: endDate = "-05-01"; break;
                case 6: endDate = "-06-01"; break;
                case 7: endDate = "-07-01"; break;
                case 8: endDate = "-08-01"; break;
                case 9: endDate = "-09-01"; break;
                case 10: endDate = "-10-01"; break;
                case 11: endDate = "-11-01"; break;
                case 12: endDate = "-12-01"; break;
            }

            return endYear.ToString() + endDate;
        }

        #region PYL_BackPay

        /// <summary>
        /// Loads one row per distinct pair of group and EXCLUDEFROM into the dataset table named
        /// tableName. RTRIM removes trailing spaces from the group. GROUP is bracketed because it
        /// is a reserved word in SQL.
        /// </summary>
        public Boolean BACKPAY_GetAll(ref DbConnect DbConn, string tableName)
        {
            string sqlStmt = "SELECT RTRIM([GROUP]) [GROUP], EXCLUDEFROM FROM BACKPAY GROUP BY [GROUP], EXCLUDEFROM ";

            if (!DbConn.OpenTable(sqlStmt, tableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// An empty OrderBy adds no sort. Any other value is placed after ORDER BY, so the caller
        /// passes only the column list.
        /// </summary>
        public Boolean BACKPAY_GetAllSimple(ref DbConnect DbConn, string tableName, string OrderBy)
        {
            if (OrderBy != "") { OrderBy = "ORDER BY " + OrderBy; };

            string sqlStmt = "SELECT * FROM BACKPAY " + OrderBy;

            if (!DbConn.OpenTable(sqlStmt, tableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Here OrderBy is appended as given, so the caller must include the ORDER BY keyword or
        /// pass an empty string. A null GROUP becomes an empty string, and single quotes in it are
        /// doubled to stay inside the literal.
        /// </summary>
        public Boolean BACKPAY_GetByGROUP(ref DbConnect DbConn, string tableName, string GROUP, string OrderBy)
        {
            string sqlStmt = "SELECT * FROM BACKPAY WHERE [GROUP] = '" + (GROUP ?? "").Replace("'", "''") + "' " + OrderBy;

            if (!DbConn.OpenTable(sqlStmt, tableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Follows the same pattern as BACKPAY_GetByGROUP but matches on PAYCODE; OrderBy again
        /// carries its own ORDER BY keyword.
        /// </summary>
        public Boolean BACKPAY_GetByPAYCODE(ref DbConnect DbConn, string tableName, string PAYCODE, string OrderBy)
        {
            string sqlStmt = "SELECT * FROM BACKPAY WHERE PAYCODE = '" + (PAYCODE ?? "").Replace("'", "''") + "' " + OrderBy;

            if (!DbConn.OpenTable(sqlStmt, tableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Selects one NULL per matching row, so the row count of tableName is the total. SearchBy
        /// and OrderBy are joined directly after the table name, so a used SearchBy must start with
        /// a space and WHERE. Both may be empty.
        /// </summary>
        public Boolean BACKPAY_GetRowCount(ref DbConnect DbConn, string tableName, string SearchBy, string OrderBy)
        {
            string sqlStmt = "SELECT NULL FROM BACKPAY" + SearchBy + OrderBy;

            if (!DbConn.OpenTable(sqlStmt, tableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Returns one page. ROW_NUMBER starts at 1 and BETWEEN is inclusive, so pstart 11 and pend
        /// 20 give the second page of ten rows. OrderBy is a bare column list placed inside OVER
        /// (ORDER BY ...) and must not be empty. A RowNumber column comes back ahead of the BACKPAY
        /// columns.
        /// </summary>
        public Boolean BACKPAY_GetAll(ref DbConnect DbConn, string tableName, string SearchBy, string OrderBy, int pstart, int pend)
        {
            string sqlStmt = "SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY " + OrderBy + ") RowNumber, * FROM BACKPAY" + SearchBy + ")A WHERE A.RowNumber BETWEEN " + pstart.ToString() + " AND " + pend.ToString();

            if (!DbConn.OpenTable(sqlStmt, tableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Reads the keys PAYCODE, GROUPS and EXCLUDEFROM, with GROUPS compared to the GROUP
        /// column; a missing key throws KeyNotFoundException. The ?. makes a null value compare as
        /// an empty string. When a matching row exists, RAISERROR at severity 16 makes
        /// ExecuteNonQuery fail and the method returns false. ErrMsg is not set here.
        /// </summary>
        public bool BACKPAY_CheckDuplicate(DbConnect DbConn, Dictionary<string, object> parameter)
        {
            string strParam = "IF EXISTS (SELECT NULL FROM BACKPAY" +
                              " WHERE PAYCODE = '" + parameter["PAYCODE"]?.ToString().Replace("'", "''") + "'" +
                              " AND [GROUP] = '" + parameter["GROUPS"]?.ToString().Replace("'", "''") + "'" +
                              " AND EXCLUDEFROM = '" + parameter["EXCLUDEFROM"]?.ToString().Replace("'", "''") + "')" +
                              " BEGIN RAISERROR ('Duplicate.  Check it again.',16,1,100) END";

            // Always passes true for the transaction flag, where Insert, Update and Delete take it
            // from the caller.
            if (!DbConn.ExecuteNonQuery(strParam, true)) return false;
            return true;
        }

        public Boolean BACKPAY_Insert(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            // Parameters are named after the dictionary keys, so each key must be a BACKPAY
            // column. Because the two-argument overload requests the last ID, on iDbSource 1 or 2
            // the batch also ends in SELECT SCOPE_IDENTITY().
            string sqlStmt = PrepareInsertStatement("BACKPAY", param);
            Dictionary<string, object> insertParam = DbConn.GetParamDictionary(param);

            Boolean Result = DbConn.ExecuteNonQuery(sqlStmt, bWithTrans, insertParam);

            if (!Result)
                ErrMsg = DbConn.ErrMsg;

            return Result;
        }

        public Boolean BACKPAY_Update(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condtion)
        {
            // DbConn.ConditionText is read only after PrepareUpdateStatement has been called, so
            // these two calls must keep this order.
            string sqlStmt = DbConn.PrepareUpdateStatement("BACKPAY", param, condtion);
            Dictionary<string, object> insertParam = DbConn.GetParamDictionary(param, condtion, DbConn.ConditionText);

            Boolean Result = DbConn.ExecuteNonQuery(sqlStmt, bWithTrans, insertParam);

            if (!Result)
                ErrMsg = DbConn.ErrMsg;

            return Result;
        }

        public Boolean BACKPAY_Delete(ref DbConnect DbConn, Dictionary<string, object> parameter, bool WithTrans)
        {
            // As in BACKPAY_Update, the parameter dictionary is built after the statement and
            // reads DbConn.ConditionText. The same parameter dictionary drives both calls.
            string strParam = DbConn.PrepareDeleteStatement("BACKPAY", parameter);
            Dictionary<string, object> DParam = DbConn.GetParamDictionary(parameter, DbConn.ConditionText);
            if (!DbConn.ExecuteNonQuery(strParam, WithTrans, DParam))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                return true;
            }
        }

        #endregion PYL_BackPay



        /// <summary>
        /// Short form that always asks for the identity query to be appended.
        /// </summary>
        public string PrepareInsertStatement(string tableName, Dictionary<string, object> insertItems)
        {
            return PrepareInsertStatement(tableName, insertItems, true);
        }

        public string PrepareInsertStatement(string tableName, Dictionary<string, object> insertItems, bool bReturnLastID)
        {
            // Builds INSERT INTO table([k1],[k2]) VALUES (pk1,pk2), where p is the prefix from
            // GetParamSyntax. For keys PAYCODE and GROUP on iDbSource 1 with the ID requested, the
            // result is INSERT INTO BACKPAY([PAYCODE],[GROUP]) VALUES (@PAYCODE,@GROUP);SELECT
            // SCOPE_IDENTITY();
            StringBuilder strBuilder = new StringBuilder("INSERT INTO");
            strBuilder.Append(" ");
            strBuilder.Append(tableName);
            strBuilder.Append("(");

            // count runs down from the number of keys, so a comma follows every column name except
            // the last.
            int count = insertItems.Count;

            foreach (KeyValuePair<string, object> fld in insertItems)
            {
                strBuilder.Append("[");
                strBuilder.Append(fld.Key);
                strBuilder.Append("]");
                count--;
                if (count > 0)
                    strBuilder.Append(",");
            }

            strBuilder.Append(") VALUES (");

            // The count is reset for the second pass. Both loops enumerate the same unchanged
            // dictionary, so the parameters line up with the column list in order. The closing
            // bracket of VALUES is written after the last parameter.
            count = insertItems.Count;

            foreach (KeyValuePair<string, object> fld in insertItems)
            {
                strBuilder.Append(GetParamSyntax());
                strBuilder.Append(fld.Key);
                count--;
                if (count > 0)
                    strBuilder.Append(",");
                else
                    strBuilder.Append(")");
            }

            // Sources 1 and 2 read the new identity with SCOPE_IDENTITY(), and source 3 with
            // LASTAUTOINC from system.iota. Any other iDbSource appends nothing, even when the ID
            // is requested.
            if (bReturnLastID)
            {
                switch (iDbSource)
                {
                    case 1:
                        strBuilder.Append(";SELECT SCOPE_IDENTITY();");
                        break;
                    case 2:
                        strBuilder.Append(";SELECT SCOPE_IDENTITY();");
                        break;
                    case 3:
                        strBuilder.Append(";SELECT LASTAUTOINC(STATEMENT) FROM system.iota;");
                        break;
                }
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// Maps iDbSource to the parameter prefix, @ for 1 and 2 and : for 3, and stores it in the
        /// sParamSyntax field. Any other value returns whatever that field already held.
        /// </summary>
        public string GetParamSyntax()
        {
            switch (iDbSource)
            {
                case 1:
                    sParamSyntax = "@";
                    break;
                case 2:
                    sParamSyntax = "@";
                    break;
                case 3:
                    sParamSyntax = ":";
                    break;
            }

            return sParamSyntax;
        }

        #region ReportWriter PreV920
        /// <summary>
        /// Loads the REPORTCODE_M rows of code types TRX and EMSV that have IsUsing 1 and both a
        /// PAYCODE and a FIELDTYPE. They go into the dataset table Temp, the same name
        /// GetColumnName uses. Returns that table, or null with ErrMsg set if the query fails.
        /// </summary>
        private DataTable GetReportCode_M_By_CodeType_PayCode_FieldType(DbConnect DbConn)
        {
            string sqlStmt = "SELECT * FROM REPORTCODE_M WHERE CodeType IN ('TRX','EMSV') AND PAYCODE<>'' AND FIELDTYPE<>'' AND [IsUsing]='1'";
            Boolean bResult = DbConn.OpenTable(sqlStmt, "Temp");
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }
            else
            {
                return DbConn.dbDataSet.Tables["Temp"];
            }
        }
        /// <summary>
        /// Drops the database table TEMP and ignores any failure. DbConn.ErrMsg is then cleared, so
        /// a missing table leaves no error behind for later calls.
        /// </summary>
        private void DeleteTEMP(DbConnect DbConn)
        {
            string sql = "DROP TABLE TEMP";

            if (!DbConn.ExecuteNonQuery(sql, false))
            {
            }
            DbConn.ErrMsg = string.Empty;
        }

        private void IncludeZero(ref DbConnect DbConn, string ReportType)
        {
            // Builds a DataTable.Select filter from ColumnTable and removes the matching EMPTRAX
            // rows. A row goes only when every listed column is zero.
            string strFilter = string.Empty;
            DataRow[] rowDelZero = null;
            DataTable dtEmpTrax = DbConn.dbDataSet.Tables["EMPTRAX"];
            DataTable dtColumn = DbConn.dbDataSet.Tables["ColumnTable"];
            for (int j = 0; j < dtColumn.Rows.Count; j++)
            {
                DataRow dr = dtColumn.Rows[j];
                //find allow, deduct and wage columns
                if (dr["ColumnName"].ToString().Trim().ToUpper() == "ALLOW")
                    strFilter += "ALLOW=0 AND ";
                else if (dr["ColumnName"].ToString().Trim().ToUpper() == "DEDUCT")
                    strFilter += "DEDUCT=0 AND ";
                else if (dr["ColumnName"].ToString().Trim().ToUpper() == "NETT_WAGE")
                    strFilter += "NETT_WAGE=0 AND ";
                else if (dr["ColumnName"].ToString().Trim().ToUpper() == "GROSS_WAGE")
                    strFilter += "GROSS_WAGE=0 AND ";

                // For report type F, every column whose FIELDTYPE contains FLOAT, DOUBLE, DECIMAL
                // or SINGLE also joins the filter, so a row is dropped only when all these columns
                // are zero. A column already added by name, such as ALLOW, may then appear twice,
                // which does not change the result.
                if (ReportType == "F"
                    && (dr["FIELDTYPE"].ToString().ToUpper().Contains("FLOAT") // for MSSQL
                    || dr["FIELDTYPE"].ToString().ToUpper().Contains("DOUBLE")
                    || dr["FIELDTYPE"].ToString().ToUpper().Contains("DECIMAL")
                    || dr["FIELDTYPE"].ToString().ToUpper().Contains("SINGLE") // for ORACLE
                    )
                    )
                {
                    strFilter = strFilter + dr["ColumnName"].ToString().Trim().ToUpper() + "=0 AND ";
                }
            }
            // Each term ends in " AND ", five characters, which are cut from the last one.
            // Example: ColumnTable rows ALLOW and DEDUCT give "ALLOW=0 AND DEDUCT=0".
            if (strFilter.Length != 0)
            {
                strFilter = strFilter.Substring(0, strFilter.Length - 5);
            }
            if (!string.IsNullOrEmpty(strFilter))
            {
                // Select returns an array, so removing its rows from dtEmpTrax in the loop does
                // not disturb the iteration.
                rowDelZero = dtEmpTrax.Select(strFilter);

                for (int i = 0; i < rowDelZero.Length; i++)
                {
                    DataRow row = rowDelZero[i];
                    dtEmpTrax.Rows.Remove(row);
                }

                // The same DataTable object is removed from the dataset and added back under its
                // own name, EMPTRAX.
                DbConn.dbDataSet.Tables.Remove("EMPTRAX");
                DbConn.dbDataSet.Tables.Add(dtEmpTrax);
            }
        }

        /// <summary>
        /// Builds an SQL condition that is the reverse of the IncludeZero filter: a staff row
        /// qualifies when any of ALLOW, DEDUCT, NETT_WAGE or GROSS_WAGE listed in ColumnTable is
        /// non-zero. An empty string means none of these columns is in the report.
        /// </summary>
        private string GetExcludeZeroPayStaffQuery(ref DbConnect DbConn, string ReportType)
        {
            string str = string.Empty;
            DataTable dtColumn = DbConn.dbDataSet.Tables["ColumnTable"];
            for (int j = 0; j < dtColumn.Rows.Count; j++)
            {
                DataRow dr = dtColumn.Rows[j];
                //find allow, deduct and wage columns
                if (dr["ColumnName"].ToString().Trim().ToUpper() == "ALLOW")
                    str += "ALLOW <> 0 OR ";
                else if (dr["ColumnName"].ToString().Trim().ToUpper() == "DEDUCT")
                    str += "DEDUCT <> 0 OR ";
                else if (dr["ColumnName"].ToString().Trim().ToUpper() == "NETT_WAGE")
                    str += "NETT_WAGE <> 0 OR ";
                else if (dr["ColumnName"].ToString().Trim().ToUpper() == "GROSS_WAGE")
                    str += "GROSS_WAGE <> 0 OR ";
            }
            if (str.Length != 0)
            {
                // Cutting three characters removes only "OR " and leaves a trailing space. ALLOW
                // and NETT_WAGE give "ALLOW <> 0 OR NETT_WAGE <> 0 ".
                str = str.Substring(0, str.Length - 3);
            }

            return str;
        }

        private void SubCount(ref DbConnect DbConn, DataTable dt)
        {
            // Counts the rows of dt per combination of GB1 to GB4 into a new table dtSubCount,
            // which holds one row per distinct combination with its Count.
            DataTable dtSubCount = new DataTable("dtSubCount");

            dtSubCount.Columns.Add("GB1", typeof(string));
            dtSubCount.Columns.Add("GB2", typeof(string));
            dtSubCount.Columns.Add("GB3", typeof(string));
            dtSubCount.Columns.Add("GB4", typeof(string));
            dtSubCount.Columns.Add("Count", typeof(int));

            int i = 0;
            while (i < dt.Rows.Count)
            {
                // Any exception for a row, such as one from a missing GB column, is swallowed, and
                // that row is left uncounted.
                try
                {
                    DataRow dr = dt.Rows[i];

                    DataRow[] rowSearchExist = null;

                    // The search depends on how many leading group values are filled. With all
                    // four filled it matches all four; otherwise it matches the filled levels plus
                    // an empty next level. Example: GB1 A, GB2 B and an empty GB3 search GB1='A'
                    // and GB2='B' and GB3='', so the row joins other A/B rows with an empty GB3.
                    if ((dr["GB1"].ToString().Trim() != "")
                        && (dr["GB2"].ToString().Trim() != "")
                        && (dr["GB3"].ToString().Trim() != "")
                        && (dr["GB4"].ToString().Trim() != ""))
                        rowSearchExist = dtSubCount.Select("GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''")
                                                         + "' and GB2='" + dr["GB2"].ToString().Trim().Replace("'", "''")
                                                          + "' and GB3='" + dr["GB3"].ToString().Trim().Replace("'", "''")
                                                           + "' and  GB4='" + dr["GB4"].ToString().Trim().Replace("'", "''") + "'");
                    else if ((dr["GB1"].ToString().Trim() != "")
                        && (dr["GB2"].ToString().Trim() != "")
                        && (dr["GB3"].ToString().Trim() != ""))
                        rowSearchExist = dtSubCount.Select("GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''")
                                                        + "' and GB2='" + dr["GB2"].ToString().Trim().Replace("'", "''")
                                                        + "' and GB3='" + dr["GB3"].ToString().Trim().Replace("'", "''") + "' and GB4=''");
                    else if ((dr["GB1"].ToString().Trim() != "")
                        && (dr["GB2"].ToString().Trim() != ""))
                        rowSearchExist = dtSubCount.Select("GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''")
                                                         + "' and GB2='" + dr["GB2"].ToString().Trim().Replace("'", "''") + "' and GB3=''");
                    else if (dr["GB1"].ToString().Trim() != "")
                        rowSearchExist = dtSubCount.Select("GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "' and GB2=''");
                    else
                        rowSearchExist = dtSubCount.Select("GB1=''");


                    // No match starts a new combination at Count 1; a match adds one to the first
                    // matching row.
                    if (rowSearchExist.Length == 0)
                    {
                        DataRow drNew = dtSubCount.NewRow();

                        drNew["GB1"] = dr["GB1"].ToString().Trim();
                        drNew["GB2"] = dr["GB2"].ToString().Trim();
                        drNew["GB3"] = dr["GB3"].ToString().Trim();
                        drNew["GB4"] = dr["GB4"].ToString().Trim();
                        drNew["Count"] = 1;

                        dtSubCount.Rows.Add(drNew);
                    }
                    else
                    {
                        rowSearchExist[0]["Count"] = int.Parse(rowSearchExist[0]["Count"].ToString()) + 1;
                    }
                }
                catch
                {
                }
                i++;
            }




            // An earlier dtSubCount is removed first because a DataSet cannot hold two tables with
            // the same name.
            if (DbConn.dbDataSet.Tables.Contains("dtSubCount"))
            {
                DbConn.dbDataSet.Tables.Remove("dtSubCount");
            }

            DbConn.dbDataSet.Tables.Add(dtSubCount);
        }

        //To change description for the code
        public void ChangeDescription(ref DbConnect DbConn)
        {
            // wItem is one object reused for every lookup, so its fields are overwritten for each
            // EMPTRAX row.
            ReportWriterProfileItem wItem = new ReportWriterProfileItem();
            if (DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count > 0)
            {
                for (int d = 0; d < DbConn.dbDataSet.Tables["ColumnTable"].Rows.Count; d++)
                {
                    DataRow drColumnTable = DbConn.dbDataSet.Tables["ColumnTable"].Rows[d];
                    // A ColumnTable row is handled when its CodeFlag is 1 or 2, or when the column
                    // is FUND_LEVY or a SUB_PRO_CODE or SUB_REASON_TERMINATE_CODE column.
                    if ((drColumnTable["CodeFlag"].ToString() == "1") ||
                        (drColumnTable["CodeFlag"].ToString() == "2") ||
                        (drColumnTable["ColumnName"].ToString().Trim() == "FUND_LEVY") ||
                        (drColumnTable["ColumnName"].ToString().Trim().Contains("SUB_PRO_CODE")) ||
                        (drColumnTable["ColumnName"].ToString().Trim().Contains("SUB_REASON_TERMINATE_CODE"))
                        )
                    {
                        string docColumnName = string.Empty;
                        string tmpColumnName = string.Empty;

                        try
                        {
                            // tmpFindColumnName becomes the base name used for the lookup, and
                            // docColumnName the EMPTRAX column that is read and written.
                            string tmpFindColumnName = drColumnTable["ColumnName"].ToString().Trim().Replace("[", "").Replace("]", "");
                            docColumnName = drColumnTable["ColumnName"].ToString().Trim();
                            //multiple columns: strip the trailing index digits
                            if (drColumnTable["ColumnMFlag"].ToString().Trim() != "0")
                            {
                                // For a repeated column, IDX is its index. Two trailing characters
                                // are cut when IDX is above 9 and one otherwise, and the bracket
                                // is restored if the name had one. Example: [FF_12] with IDX 12
                                // becomes [FF_], and FF_3 with IDX 3 becomes FF_. A non-numeric
                                // IDX lands in the catch, which keeps the full name.
                                int idx = Convert.ToInt32(drColumnTable["IDX"].ToString().Trim());
                                if (idx > 9)
                                    tmpFindColumnName = (docColumnName.Contains("[")) ? "[" + tmpFindColumnName.Substring(0, tmpFindColumnName.Length - 2) + "]"
                                                                        : tmpFindColumnName.Substring(0, tmpFindColumnName.Length - 2);
                                else
                                    tmpFindColumnName = (docColumnName.Contains("[")) ? "[" + tmpFindColumnName.Substring(0, tmpFindColumnName.Length - 1) + "]"
                                                                        : tmpFindColumnName.Substring(0, tmpFindColumnName.Length - 1);
                            }
                            else
                                tmpFindColumnName = (docColumnName.Contains("[")) ? "[" + tmpFindColumnName + "]" : tmpFindColumnName;

                            tmpColumnName = tmpFindColumnName;

                            docColumnName = drColumnTable["ColumnName"].ToString().Trim();

                        }
                        catch
                        {
                            tmpColumnName = drColumnTable["ColumnName"].ToString().Trim();
                            docColumnName = drColumnTable["ColumnName"].ToString().Trim();
                        }

                        // EMPTRAX rows are changed in place.
                        DataTable dtDataTable = DbConn.dbDataSet.Tables["EMPTRAX"];

                        for (int j = 0; j < dtDataTable.Rows.Count; j++)
                        {
                            DataRow drEmpTrax = dtDataTable.Rows[j];

                            // A FUND_LEVY column with a CodeFlag other than 1 or 2 is handled only
                            // on rows whose value is PR.
                            if ((drColumnTable["CodeFlag"].ToString() == "1") ||
                                (drColumnTable["CodeFlag"].ToString() == "2") ||
                                (drEmpTrax[docColumnName].ToString().Trim() == "PR") ||
                                (docColumnName.Contains("SUB_PRO_CODE")) ||
                                (docColumnName.Contains("SUB_REASON_TERMINATE_CODE"))
                                )
                            {
                                // In table EMP_PROS, a base name of CODE is looked up as
                                // PROGRESSION_CODE.
                                wItem.ColumnName =
                                        ((drColumnTable["TableName"].ToString() == "EMP_PROS") &&
                                        (tmpColumnName == "CODE")) ? "PROGRESSION_CODE" : tmpColumnName;

                                wItem.FieldValue = drEmpTrax[docColumnName].ToString().Trim();
                                wItem.TableName = drColumnTable["TableName"].ToString().Trim();
                                // EmpNo is updated only when EMPTRAX has an EMP_NO column.
                                if (drEmpTrax.Table.Columns.Contains("EMP_NO"))
                                    wItem.EmpNo = drEmpTrax["EMP_NO"].ToString().Trim();


                                string getDocColumnName = string.Empty;
                                string descripation = string.Empty;
                                // CFG_APPROVAL_VIEW columns use their own lookup, sub-code columns
                                // read table PRO or TER, and every other column uses
                                // GetEmpDescriptionByCode.
                                if (drColumnTable["TableName"].ToString() == "CFG_APPROVAL_VIEW")
                                {
                                    descripation = GetEmpDescriptionByCodeFORCFG(ref DbConn, false, wItem);
                                }
                                else if (docColumnName.Contains("SUB_PRO_CODE") || docColumnName.Contains("SUB_REASON_TERMINATE_CODE"))
                                {
                                    // Chooses PRO when the lookup name contains SUB_PRO_CODE,
                                    // otherwise TER. CodeFlag 0 or 2 fetches the S_CODE value and
                                    // 1 or 2 fetches the S_DESC description, so CodeFlag 2 fetches
                                    // both.
                                    string tableName = (wItem.ColumnName.Trim().ToUpper().Contains("SUB_PRO_CODE")) ? "PRO" : "TER";

                                    if (drColumnTable["CodeFlag"].ToString().Trim() == "0" || drColumnTable["CodeFlag"].ToString().Trim() == "2")
                                        getDocColumnName = GetColumnValueForSubCode(ref DbConn, false, wItem, "S_CODE", tableName);
                                    if (drColumnTable["CodeFlag"].ToString().Trim() == "1" || drColumnTable["CodeFlag"].ToString().Trim() == "2")
                                        descripation = GetColumnValueForSubCode(ref DbConn, false, wItem, "S_DESC", tableName);
                                }
                                else
                                {
                                    descripation = GetEmpDescriptionByCode(ref DbConn, false, wItem);
                                }

                                // drEmpTrax[d] writes by position, so the d-th EMPTRAX column must
                                // be the one the d-th ColumnTable row describes; only sub-code
                                // cells are written by name. CodeFlag 1 replaces the value with
                                // the description, even when the description is empty.
                                if (drColumnTable["CodeFlag"].ToString().Trim() == "1")
                                {
                                    drEmpTrax[d] = descripation;
                                }
                                else
                                {
                                    // Otherwise a found description is combined with the value.
                                    // With CodeFlag 2, value A01 and description Manager, the cell
                                    // becomes "A01 (Manager)". A FUND_LEVY value of PR is replaced
                                    // outright. A sub-code cell becomes its S_CODE followed by the
                                    // description in brackets.
                                    if (descripation != "")
                                    {
                                        if (drEmpTrax[docColumnName].ToString().Trim() == "PR")
                                            drEmpTrax[d] = descripation;
                                        else if (docColumnName.Contains("SUB_PRO_CODE") || docColumnName.Contains("SUB_REASON_TERMINATE_CODE"))
                                            drEmpTrax[docColumnName] = getDocColumnName + " (" + descripation + ")";
                                        else
                                            drEmpTrax[d] = drEmpTrax[d].ToString().Trim() + " (" + descripation + ")";
                                    }
                                    else
                                    {
                                        // With no description, which is always the case for a
                                        // sub-code column with CodeFlag 0, a sub-code cell gets
                                        // the bare S_CODE. Other cells are only trimmed.
                                        if (docColumnName.Contains("SUB_PRO_CODE") || docColumnName.Contains("SUB_REASON_TERMINATE_CODE"))
                                            drEmpTrax[docColumnName] = getDocColumnName;
                                        else
                                            drEmpTrax[d] = drEmpTrax[d].ToString().Trim();
                                    }
                                }


                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
    #endregion
}
