/*
 * Builds an annual-leave balance report for a list of employees and one payroll period, and stores
 * it as a named table in the connection's data set. getData runs two SQL queries. One reads each
 * employee's service details for the period; the other reads the monthly ANNU leave rows for the
 * session year. It then merges the leave rows onto a copy of the employee rows in memory. Next it
 * drops employees lacking leave figures, works out a prorated month-to-date balance and its money
 * value, and sorts the result. Filters and display settings come from the parameter dictionary and
 * the LoginToken and EPayrollToken session objects, and three static helpers turn caller text into
 * quoted SQL literals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class  LeaveBalanceSummaryAdapter
    {
        private DataTable dtLeaveBalanceSummaryAdapter;
        /// <summary>
        /// Receives DbConn.ErrMsg after a failed query; a later failure overwrites an earlier one,
        /// and nothing here clears it on success.
        /// </summary>
        private string _ErrMsg;
        public string ErrMsg
        {
            get { return _ErrMsg; }
            set { _ErrMsg = value; }
        }



        public LeaveBalanceSummaryAdapter()
        {
            dtLeaveBalanceSummaryAdapter = new DataTable();
        }

        /// <summary>
        /// Needs every param key read below, with isIncludedTerminatedStaff as a boxed bool, plus
        /// both session tokens, or it throws. The returned flag and the sort step reflect the leave
        /// query alone, since flag is reassigned after the employee query. The result is added
        /// under sTableName even when that query fails, and DataSet throws if the name is already
        /// present.
        /// </summary>
        public bool getData(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, string sTableName)
        {          
            bool flag = false;
            
            #region Paramater

            // Whole-number text such as 7 stays bare in the SQL; anything else becomes a quoted
            // literal.
            string sPeriod = ToSqlNumberOrLiteral(param["sPeriod"].ToString().Trim());
            // Each comma-separated employee number becomes its own quoted item, used by the IN
            // lists of both queries.
            string sEmp_No_List = ToSqlLiteralList(param["empList"].ToString().Trim());
            string sDept = param["depList"].ToString().Trim();
            string sCostCenter = param["cstList"].ToString().Trim();
            string sGroupBy1 = param["sGroupBy1"].ToString().Trim();
            string sGroupBy2 = param["sGroupBy2"].ToString().Trim();
            string sOrderBy = param["sOrderBy"].ToString().Trim();
            string sLeaveYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            // The session year filters the leave query, and the session year and month drive the
            // proration; int.Parse throws if either is not numeric text.
            int iYearInt = int.Parse(((LoginToken)HttpContext.Current.Session["LoginToken"]).Year);
            int iMonthInt = int.Parse(((LoginToken)HttpContext.Current.Session["LoginToken"]).Month);

            // When terminated staff are excluded, only employees with no last payment date pass;
            // the trailing AND joins onto the employee-number test in the WHERE clause.
            string isInclTerminatedStaff = (bool)param["isIncludedTerminatedStaff"] == false ? " EE.LAST_PAYMENT_DATE IS NULL AND" : "";

            string xQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            string wQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // The session row filter is rewritten against the EE alias: brackets are removed, the
            // first four characters are dropped, and each AND becomes OR, so any one condition
            // matches. Substring throws if the trimmed text is shorter than four characters.
            if (!string.IsNullOrEmpty(wQuery))
            {
                wQuery = wQuery.Replace("EMPLOYEE.", "EE.").Replace("(", "").Replace(")", "").Trim();
                wQuery = wQuery.Substring(4);
                wQuery = wQuery.Replace("AND", "OR");
            }

            // Y hides wages on every row, Q hides them only where the rewritten filter matches,
            // and N shows them; any other value goes into the select list unchanged.
            string sHIDEWAGE = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            if (sHIDEWAGE == "Y")
                sHIDEWAGE = "'T' AS HIDEWAGE ";
            else if (sHIDEWAGE == "Q")
                sHIDEWAGE = "CASE WHEN " + wQuery + " THEN 'T' ELSE 'F' END AS HIDEWAGE ";
            else if (sHIDEWAGE == "N")
                sHIDEWAGE = "'F' AS HIDEWAGE ";

            string sCompCond = string.Empty;
            // A blank or ALL company code adds no company filter; otherwise single quotes are
            // doubled before the code is embedded.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sCompCond = " AND EE.COMPANY_CODE='" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.Replace("'", "''") + "' ";

            string sGroupByClause1 = string.Empty;
            string sGroupByClause2 = string.Empty;

            // Only the four listed names produce a category code, so only they are ever placed
            // into the SQL as ES column names; any other value leaves that grouping column out.
            switch (sGroupBy1)
            {
                case "DEPARTMENT":
                    sGroupByClause1 = "DEP";
                    break;
                case "COST_CENTRE":
                    sGroupByClause1 = "CST";
                    break;
                case "SECTION":
                    sGroupByClause1 = "SEC";
                    break;
                case "COMPANY":
                    sGroupByClause1 = "COM";
                    break;
                default:
                    sGroupByClause1 = "";
                    break;
            }

            switch (sGroupBy2)
            {
                case "DEPARTMENT":
                    sGroupByClause2 = "DEP";
                    break;
                case "COST_CENTRE":
                    sGroupByClause2 = "CST";
                    break;
                case "SECTION":
                    sGroupByClause2 = "SEC";
                    break;
                case "COMPANY":
                    sGroupByClause2 = "COM";
                    break;
                default:
                    sGroupByClause2 = "";
                    break;
            }

            // The grouping column reads as code plus description: an ES value D01 whose CODE
            // description is Sales gives D01 (Sales). A missing description makes the whole
            // concatenation NULL.
            string GroupBy1 = !string.IsNullOrEmpty(sGroupByClause1) ? ", \r\n (RTRIM(ES." + sGroupBy1 + ") + ' (' +" + "(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = '" + sGroupByClause1 + "' AND CODE = ES." + sGroupBy1 + ") + ')') AS [GB1] " : string.Empty;
            string GroupBy2 = !string.IsNullOrEmpty(sGroupByClause2) ? ", \r\n (RTRIM(ES." + sGroupBy2 + ") + ' (' +" + "(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = '" + sGroupByClause2 + "' AND CODE = ES." + sGroupBy2 + ") + ')') AS [GB2]" : string.Empty;
            
            #endregion

            #region get employee basic value
            // HIRED_DATE uses style 103, dd/mm/yyyy, which the ParseExact call below depends on.
            // The PERIOD test in WHERE narrows the LEFT JOIN to employees with an EMPSERV row for
            // that period.
            string empBasicQuery = "SELECT RTRIM(EE.EMP_NO) AS EMP_NO, RTRIM(EE.EMP_NAME) EMP_NAME, ES.PERIOD, ES.NEW_SALARY, \r\n RTRIM(ES.COST_CENTRE) COST_CENTRE, (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'CST' AND CODE = ES.COST_CENTRE) AS COST_CENTRE_DESC, \r\n RTRIM(ES.OCCUPATION) OCCUPATION, (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'OCU' AND CODE = ES.OCCUPATION) AS OCCUPATION_DESC, \r\n (SELECT RTRIM(CHAR1) FROM EMPMISC EM WHERE EM.EMP_NO = ES.EMP_NO) AS INSIGHT_NUMBER, \r\n CONVERT(NVARCHAR, CAST(EE.HIRED_DATE AS DATETIME), 103) AS HIRED_DATE, \r\n ISNULL(CONVERT(DECIMAL(18,2),((ES.LEN_OF_SVS_YRS)+(ES.LEN_OF_SVS_MTH/12))),0) AS SERVICE_YEAR, \r\n EE.DAY_WORK_PERWEEK AS [DAY_WORK_PERWEEK]" + GroupBy1 + GroupBy2 + ",\r\n " + sHIDEWAGE + "\r\n FROM EMPLOYEE EE LEFT JOIN EMPSERV ES ON EE.EMP_NO = ES.EMP_NO\r\n WHERE ES.PERIOD = " + sPeriod + " AND " + isInclTerminatedStaff + " EE.EMP_NO IN (" + sEmp_No_List + ")\r\n " + sCompCond;

            // On failure only the message is kept, and processing continues.
            flag = DbConn.OpenTable(empBasicQuery, bWithTrans, "EMPTEMP");
            if (!flag)
                ErrMsg = DbConn.ErrMsg;
            #endregion

            #region get employee leave value
            // EL2 is the same employee's previous month. TAKEN is therefore TXTOTAL plus TXBF
            // minus TXBALANCE and the prior month's TXTAKE, so 14 + 2 − (10 + 3) = 3. Rows whose
            // DESC contains Jan skip the prior take. YEAR_END_BALANCE is the TXBALANCE of the
            // Dec-labelled row for the same month, else 0.
            string empLeaveQuery = "SELECT RTRIM(EL1.EMPCODE) AS EMPCODE, EL1.YEAR, EL1.MONTH, RTRIM(EL1.[DESC]) AS [DESC], RTRIM(EL1.LEAVE_CODE) AS LEAVE_CODE, \r\n ISNULL(EL1.TXTOTAL,0) AS [FULL], \r\n ISNULL(EL1.TXADJU,0) AS [ADJU], ISNULL(EL1.TXFORFEIT,0) AS [FORFEIT], \r\n ISNULL((EL1.TXBF2),0) AS [BF], \r\n ISNULL((EL1.ENTITLE_DAY),0) AS [ACTUAL_ENTITLE], \r\n (ISNULL(EL1.TXTOTAL,0) + ISNULL(EL1.TXBF2,0) + ISNULL(EL1.TXADJU,0) + ISNULL(EL1.TXFORFEIT,0)) AS [YTD_ENTITLE], \r\n CASE WHEN EL1.[DESC] LIKE '%Jan%' THEN ((ISNULL(EL1.TXTOTAL,0) + ISNULL(EL1.TXBF,0)) - ISNULL(EL1.TXBALANCE,0)) \r\n ELSE ((ISNULL(EL1.TXTOTAL,0) + ISNULL(EL1.TXBF,0)) - (ISNULL(EL1.TXBALANCE,0) + ISNULL(EL2.TXTAKE,0))) END AS [TAKEN], \r\n ISNULL(EL1.TXTAKE,0) AS [YTD_TAKEN], \r\n (ISNULL(EL1.TXTOTAL,0) + ISNULL(EL1.TXBF2,0) + ISNULL(EL1.TXADJU,0) + ISNULL(EL1.TXFORFEIT,0)) - ISNULL(EL1.TXTAKE,0) AS [LEAVE_BALANCE], \r\n ISNULL((SELECT ISNULL(TXBALANCE,0) FROM EMP_LVTX WHERE EMPCODE = EL1.EMPCODE AND LEAVE_CODE = EL1.LEAVE_CODE AND YEAR = EL1.YEAR AND MONTH = EL1.MONTH AND [DESC] LIKE '%Dec%'),0) AS [YEAR_END_BALANCE]\r\n FROM EMP_LVTX EL1\r\n LEFT JOIN EMP_LVTX EL2 ON EL1.EMPCODE = EL2.EMPCODE AND EL1.MONTH = EL2.MONTH + 1 AND EL1.LEAVE_CODE = EL2.LEAVE_CODE AND EL1.YEAR = EL2.YEAR\r\n WHERE EL1.LEAVE_CODE = 'ANNU' AND EL1.YEAR = " + iYearInt + " AND EL1.EMPCODE IN (" + sEmp_No_List + ")\r\n ORDER BY EL1.EMPCODE, EL1.MONTH";

            flag = DbConn.OpenTable(empLeaveQuery, bWithTrans, "LEAVETEMP");
            if (!flag)
                ErrMsg = DbConn.ErrMsg;
            #endregion

            #region combine employee basic and employee leave
            // EMPTEMP is copied, so the columns added and rows removed below leave the loaded
            // table as it was.
            DataTable leaveTemp = DbConn.dbDataSet.Tables["LEAVETEMP"];
            DataTable empTemp = DbConn.dbDataSet.Tables["EMPTEMP"].Copy();

            // Pivot step: each leave row's TAKEN goes into a column named by the first three
            // letters of its DESC, uppercased, on the employee's first row. A DESC shorter than
            // three characters throws. Employees with no leave rows keep DBNull there.
            foreach (DataRow leaveRow in leaveTemp.Rows)
            {
                string newColTied = leaveRow["DESC"].ToString().Trim().ToUpper().Substring(0, 3);
                double takenValue = Convert.ToDouble(leaveRow["TAKEN"]);
                string empcode = leaveRow["EMPCODE"].ToString().Trim();

                DataRow targetEmpRow = empTemp.AsEnumerable().FirstOrDefault(row => row["EMP_NO"].ToString().Trim() == empcode);

                if (targetEmpRow != null)
                {
                    if (!empTemp.Columns.Contains(newColTied))
                    {
                        empTemp.Columns.Add(newColTied, typeof(double));
                    }
                    targetEmpRow[newColTied] = takenValue;
                }
            }

            // Every other leave column is added once. Values are copied from the leave row whose
            // YEAR and MONTH text, joined, equals the employee row's PERIOD text; year 2024 and
            // month 3 give 20243.
            foreach (DataColumn leaveCol in leaveTemp.Columns)
            {
                if (leaveCol.ColumnName == "EMPCODE" || leaveCol.ColumnName == "MONTH" || leaveCol.ColumnName == "DESC" || leaveCol.ColumnName == "TAKEN")
                {
                    continue;
                }
                else
                {
                    empTemp.Columns.Add(leaveCol.ColumnName, leaveCol.DataType);

                    foreach (DataRow leaveRowNew in leaveTemp.Rows)
                    {
                        string empcode = leaveRowNew["EMPCODE"].ToString().Trim();
                        string period = leaveRowNew["YEAR"].ToString().Trim() + leaveRowNew["MONTH"].ToString().Trim();

                        DataRow targetEmpRowNew = empTemp.AsEnumerable()
                                                   .FirstOrDefault(row => row["EMP_NO"].ToString().Trim() == empcode && row["PERIOD"].ToString().Trim() == period);

                        DataRow targetEmpRow = empTemp.AsEnumerable().FirstOrDefault(row => row["EMP_NO"].ToString().Trim() == empcode);

                        if (targetEmpRowNew != null)
                        {
                            if (leaveCol.ColumnName!= "YEAR_END_BALANCE" || leaveCol.ColumnName != "ACTUAL_ENTITLE")
                            {
                                targetEmpRowNew[leaveCol.ColumnName] = leaveRowNew[leaveCol.ColumnName];
                            }
                        }

                        if (targetEmpRow != null)
                        {
                            // These two columns become yearly totals. The sum over all of the
                            // employee's leave rows replaces any per-period value, so monthly
                            // ACTUAL_ENTITLE values of 1, 1 and 2 give 4. Rows that are not
                            // Dec-labelled carry 0, so YEAR_END_BALANCE sums to the Dec-labelled
                            // balance.
                            if (leaveCol.ColumnName == "YEAR_END_BALANCE" || leaveCol.ColumnName == "ACTUAL_ENTITLE")
                            {
                                double targetTotal = 0;

                                foreach (DataRow rowLoop in leaveTemp.Rows)
                                {
                                    if (rowLoop["EMPCODE"].ToString().Trim() == empcode)
                                        targetTotal += Convert.ToDouble(rowLoop[leaveCol.ColumnName]);
                                }
                                targetEmpRow[leaveCol.ColumnName] = targetTotal;
                            }
                        }


                    }


                }
            }

            #region remove employees without leave value

            empTemp.Columns.Add("MONTH_TO_DATE_BALANCE", typeof(double));
            empTemp.Columns.Add("LEAVE_ACCURAL_AMT", typeof(double));

            // Walks backwards so that removing a row does not shift rows still to be visited. A
            // row with no period-matched leave row lacks these figures and is dropped.
            for (int i = empTemp.Rows.Count - 1; i >= 0; i--)
            {
                DataRow rowToTest = empTemp.Rows[i];
                double? cNum = rowToTest.Field<double?>("FULL");
                double? cNum2 = rowToTest.Field<double?>("YTD_TAKEN");
                double? cNum3 = rowToTest.Field<double?>("ADJU");
                double? cNum4 = rowToTest.Field<double?>("FORFEIT");
                var dNum3 = rowToTest["BF"];

                if (!cNum.HasValue ||
                    !cNum2.HasValue ||
                    !cNum3.HasValue ||
                    !cNum4.HasValue )
                    empTemp.Rows.Remove(rowToTest);
            }
            #endregion

            #region calculate month to date balance and leave accural amount                       
                 // Starts empty and stays empty when the leave query failed, so an empty table is
                 // still added under sTableName.
                 DataTable dtResult = new DataTable();
                 foreach (System.Data.DataRow row in empTemp.Rows)
                 {
                     // Needs dd/MM/yyyy text; a NULL hire date yields empty text and ParseExact
                     // throws.
                     DateTime hireDate = DateTime.ParseExact(row["HIRED_DATE"].ToString().Trim(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                     int hiredYear = hireDate.Year;
                     int hiredMonth = hireDate.Month;
                     int numOfEntitleDay = 0;
                     int actualDayInYear = 0;
                     // For staff hired this year, the ratio is days from hire to the end of the
                     // session month over days from hire to 31 December, both inclusive. Hired 1
                     // July 2023 with month 9 gives 92/184 = 0.5. Otherwise it is days from 1
                     // January to the end of the session month over the year length, so month 3 of
                     // 2023 gives 90/365.
                     if (hiredYear == iYearInt)
                     {   //hired in current Year
                         DateTime thisYearEndDate = new DateTime(iYearInt, 12, 31);
                         // Set to the last day of the session month, so the count covers that
                         // whole month.
                         DateTime firstDateOfCurrentPeriod = new DateTime(iYearInt, iMonthInt, System.DateTime.DaysInMonth(iYearInt, iMonthInt));
                         DateTime hireDateOjb = hireDate;
                         DateTime lastDateOfHiredMonth = new DateTime(hiredYear, hiredMonth, System.DateTime.DaysInMonth(hiredYear, hiredMonth));
                         numOfEntitleDay = (firstDateOfCurrentPeriod - hireDateOjb).Days + 1;
                         actualDayInYear = (thisYearEndDate - hireDateOjb).Days + 1;
                     }
                     else
                     { //hired in previous Year
                         DateTime thisYearFirstDate = new DateTime(iYearInt, 1, 1);
                         DateTime lastdateOfCurrentPeriod = new DateTime(iYearInt, iMonthInt, System.DateTime.DaysInMonth(iYearInt, iMonthInt));
                         numOfEntitleDay = (lastdateOfCurrentPeriod - thisYearFirstDate).Days + 1;
                         actualDayInYear = (System.DateTime.IsLeapYear(iYearInt) ? 366 : 365);
                     }

                     // Month-to-date balance is ratio × FULL − YTD_TAKEN + ADJU + FORFEIT + BF, so
                     // 0.5 × 14 − 3 + 0 + 0 + 2 = 6.
                     double monthDateTotalDays = (Convert.ToDouble(numOfEntitleDay) / Convert.ToDouble(actualDayInYear)) * row.Field<double>("FULL") - row.Field<double>("YTD_TAKEN") + (row.Field<double>("ADJU") + row.Field<double>("FORFEIT") + Convert.ToDouble(row["BF"]));

                     // Multiplies that balance by a daily rate, annual salary over working days a
                     // year. Salary 2600 at 5 days a week gives 31200 / 260 = 120, so 6 days give
                     // 720. A zero DAY_WORK_PERWEEK yields Infinity or NaN rather than an
                     // exception.
                     row["LEAVE_ACCURAL_AMT"] = Math.Round(monthDateTotalDays * ((row.Field<double>("NEW_SALARY") * 12) / (row.Field<double>("DAY_WORK_PERWEEK") * 52)), 2);

                     row["MONTH_TO_DATE_BALANCE"] = Math.Round(monthDateTotalDays,2);
                 }

             #endregion
        
            if (flag)
            {
                // sOrderBy is a DataView sort expression such as EMP_NO ASC; an empty string keeps
                // the current order, and ToTable copies the rows in view order.
                empTemp.DefaultView.Sort = sOrderBy;
                dtResult = empTemp.DefaultView.ToTable();
            }

            #endregion
            
            dtResult.TableName = sTableName;
            DbConn.dbDataSet.Tables.Add(dtResult);

            return flag;
        }

        /// <summary>
        /// Strips one pair of surrounding quotes and undoes their doubling, then re-escapes and
        /// re-wraps. Quoted and raw input give the same result: 'ab''c' and ab'c both yield
        /// 'ab''c'.
        /// </summary>
        private static string ToSqlLiteral(string sValue)
        {
            string value = sValue.Trim();
            if (value.Length >= 2 && value.StartsWith("'") && value.EndsWith("'"))
                value = value.Substring(1, value.Length - 2).Replace("''", "'");
            return "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Null or empty input is returned unchanged; otherwise " A1, B2" becomes 'A1','B2', with
        /// ToSqlLiteral trimming each item.
        /// </summary>
        private static string ToSqlLiteralList(string sList)
        {
            if (string.IsNullOrEmpty(sList))
                return sList;
            List<string> items = new List<string>();
            foreach (string item in sList.Split(','))
                items.Add(ToSqlLiteral(item));
            return string.Join(",", items);
        }

        /// <summary>
        /// Integer text, including a sign, is re-emitted in invariant form without quotes, so 007
        /// becomes 7. Text outside the long range or with other characters is quoted instead.
        /// </summary>
        private static string ToSqlNumberOrLiteral(string sValue)
        {
            long lValue;
            if (long.TryParse(sValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out lValue))
                return lValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return ToSqlLiteral(sValue);
        }
    }

}
