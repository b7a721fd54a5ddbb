/*
 * Builds the payroll-history report tables for bank-mode differences, pay exceptions and per-month
 * salary and CPF figures, loading each into the caller's DbConnect dataset or into shared adapter
 * fields. OpenBankModeTable and OpenPayExceptionTable assemble SQL from the request's
 * PayhisProfileItem, then add filters taken from the PayrollToken stored in the current HTTP
 * session. OpenPayExceptionTable turns YYYYMM periods into a hire-date window through GetBeginDate
 * and GetEndDate. FillRowsInAdvance pads an already loaded report table with placeholder pay-code
 * rows for each group. NEW_SALARYByPeriod and OWAWCPFEMPEEERByPeriod fill dtNew_Salary and
 * dtOWAWCPFEMPEEER with month-keyed rows, and report failure only through ErrMsg.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.Misc;
using System.Web;
using System.Collections.Generic;
using System.Linq;
namespace Lorrerex.eSolution.ePayroll.Adapters
{
    #region PayhistoryAdapter
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// Loads bank transactions whose bank differs from the employee's registered bank into a
        /// new table named sTableName, sorted by EMP_NO. Rows are first read into a dataset table
        /// called "Temp", then copied and sorted. Returns false if the query fails and true
        /// otherwise, even when no rows qualify.
        /// </summary>
        public bool OpenBankModeTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, PayhisProfileItem itemPayhis)
        {
            // The filters in the WHERE clause on EMP_BNK columns mean a row is returned only when
            // an EMP_BNK record exists. Rows with a zero TRAN_AMT are dropped. The employee range
            // and the period range are both inclusive string BETWEENs.
            string sSQL = "select BANKTRX.EMP_NO,EMP_NAME,PERIOD,CYCLE,TRAN_AMT,EMP_BNK.BANK_ID BANK1,BANKTRX.BANK_ID BANK2 from " +
                "BANKTRX left outer join EMP_BNK on BANKTRX.EMP_NO=EMP_BNK.EMP_NO left outer join EMPLOYEE on " +
                "BANKTRX.EMP_NO=EMPLOYEE.EMP_NO and EMP_BNK.PERCENT_=100 and IS_DELETE='0' where " +
                "BANKTRX.TRAN_AMT<>0 and BANKTRX.CYCLE='" + EscapeSqlLiteral(itemPayhis.Cycle) + "' and " +
                "EMP_BNK.EMP_NO between '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' and '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) +
                "' and BANKTRX.Period between '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "' and BANKTRX.BANK_ID<>EMP_BNK.BANK_ID ";

            // Both values come from the session PayrollToken, so this method needs a live
            // HttpContext with that session entry set.
            string SIsWageHIde = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SIsWageHIde;
            string WQUERY = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).WQUERY;
            // "Y" adds a fixed employee-number condition to the query. "Q" excludes the employees
            // matched by WQUERY. "N" leaves the query unchanged.
            if (SIsWageHIde == "Y")
            {
                sSQL += " and EMPLOYEE.EMP_NO='' ";
            }
            if (SIsWageHIde == "Q")
            {
                // WQUERY is spliced into the subquery as it stands, so it must start with its own
                // connective, such as " and ...".
                sSQL = sSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            if (SIsWageHIde == "N")
            {
                //Do Nothing
            }
            // Blank and "ALL" both mean no company restriction. Any other code limits rows to that
            // EMPLOYEE.COMPANYCODE.
            if ((((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SCompanyCode != "") && (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SCompanyCode != "ALL"))
                sSQL = sSQL + "and EMPLOYEE.COMPANYCODE='" + EscapeSqlLiteral(((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SCompanyCode) + "' ";

            // UQUERY and XQuery are appended verbatim after the last condition, so each must
            // supply its own leading "and" and spacing.
            if (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).UQUERY != "")
                sSQL += ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).UQUERY;

            if (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery != "")
                sSQL += ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery;
            
            // The raw result goes into a dataset table named "Temp", which the loop below reads by
            // that name.
            bool bSucess = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "Temp");
            if (!bSucess) return false;

            //Create New Table

            DataTable dt = new DataTable();
            // This holds only the five output columns. TRAN_AMT and CYCLE from the query are not
            // carried over.
            dt.TableName = sTableName;
            dt.Columns.Add("EMP_NO", typeof(string));
            dt.Columns.Add("EMP_NAME", typeof(string));
            dt.Columns.Add("PERIOD", typeof(string));
            dt.Columns.Add("EMPBANK", typeof(string));
            dt.Columns.Add("MODIFYBANK", typeof(string));

            // The table is added to the dataset first, so it sits beside "Temp" until the sorted
            // copy replaces it.
            DbConn.dbDataSet.Tables.Add(dt);

            DataRow newRow = null;

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["Temp"].Rows.Count; i++)
                {
                    DataRow dtrow = DbConn.dbDataSet.Tables["Temp"].Rows[i];
                    // The bank IDs are compared again after trimming. A pair that differs in SQL
                    // only by padding, such as "DBS" and "DBS ", is therefore not copied.
                    if (dtrow["BANK1"].ToString().Trim() != dtrow["BANK2"].ToString().Trim())
                    {
                        newRow = dt.NewRow();
                        newRow["EMP_NO"] = dtrow["EMP_NO"].ToString().Trim();
                        newRow["EMP_NAME"] = dtrow["EMP_NAME"].ToString().Trim();
                        newRow["PERIOD"] = dtrow["PERIOD"].ToString().Trim();
                        // EMPBANK holds the employee's bank from EMP_BNK. MODIFYBANK holds the
                        // bank on the transaction.
                        newRow["EMPBANK"] = dtrow["BANK1"].ToString().Trim();
                        newRow["MODIFYBANK"] = dtrow["BANK2"].ToString().Trim();
                        dt.Rows.Add(newRow);
                    }
                }
            }

            ReportWriterAdapter ra = new ReportWriterAdapter();
            DataTable dtSort = new DataTable();
            // SortTable fills dtSort with the rows ordered by EMP_NO, and dt itself is left as it
            // was.
            ra.SortTable("EMP_NO", dt, ref dtSort);

            // The unsorted table is removed before the sorted one is added, so the dataset ends
            // with the sorted copy.
            DbConn.dbDataSet.Tables.Remove(dt);
            DbConn.dbDataSet.Tables.Add(dtSort);
            return true;

        }
      

        /// <summary>
        /// Loads into sTableName the employees hired within the period range who have no P_HTRX
        /// rows at all, with their department, section, CHAR1, hire date and NEW_SALARY. On failure
        /// it copies DbConn.ErrMsg into ErrMsg and returns false.
        /// </summary>
        public bool OpenPayExceptionTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, PayhisProfileItem itemPayhis)
        {
            // The EMP_PROS join keeps one career row per employee. The subquery orders by
            // PAY_EFFECTIVE_DATE ascending and then CAREERID descending, so it takes the earliest
            // effective date. Style 103 formats HIRED_DATE as dd/mm/yyyy, and NEW_SALARY is
            // returned as text of up to 13 characters.
            string StrSQL = "select (select [DESC] from CODE where CATEGORY='DEP' and Code=EMPLOYEE.DEPARTMENT_CODE)as DEPARTMENT," +
                "EMPLOYEE.EMP_NO,EMP_NAME,Convert(nvarchar(13), EMP_PROS.NEW_SALARY) as NEW_SALARY, (select [DESC] from CODE where CATEGORY='SEC' and " +
                "Code=EMPLOYEE.SECTION_CODE)as SECTION,EMPMISC.CHAR1,Convert(varchar(12),EMPLOYEE.HIRED_DATE,103)HIRED_DATE from EMPLOYEE left outer join EMPMISC on EMPLOYEE.EMP_NO=" +
                "EMPMISC.EMP_NO left outer join EMP_PROS on EMPLOYEE.EMP_NO=EMP_PROS.EMP_NO and EMP_PROS.CAREERID in (select top 1 CAREERID from EMP_PROS where IS_DELETE='0' and EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO order by PAY_EFFECTIVE_DATE,CAREERID desc) " +
                "where HIRED_DATE between '" + GetBeginDate(itemPayhis.PeriodFrom) + "' and '" + GetEndDate(itemPayhis.PeriodTo) + "' and EMPLOYEE.EMP_NO between '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' and '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' and EMPLOYEE.EMP_NO not " +
                "in (select EMPCODE from P_HTRX where EMPCODE=EMPLOYEE.EMP_NO)";


            // The session filters are the same as in OpenBankModeTable, and UQUERY and XQuery
            // again need their own leading "and".
            string SIsWageHIde = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SIsWageHIde;
            string WQUERY = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).WQUERY;
            if (SIsWageHIde == "Y")
            {
                StrSQL += " and EMPLOYEE.EMP_NO='' ";
            }
            if (SIsWageHIde == "Q")
            {
                StrSQL = StrSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            if (SIsWageHIde == "N")
            {
                //Do Nothing
            }

            if ((((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SCompanyCode != "") && (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SCompanyCode != "ALL"))
                StrSQL = StrSQL + " and EMPLOYEE.COMPANYCODE='" + EscapeSqlLiteral(((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SCompanyCode) + "' ";

            if (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).UQUERY != "")
                StrSQL += ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).UQUERY;

            if (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery != "")
                StrSQL += ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery;

            // Unlike the bank-mode method, the result loads straight into sTableName with no copy
            // or sort.
            bool bSucess = MultiCurrencyHelper.OpenTable(DbConn, StrSQL, bWithTrans, sTableName);
            if (!bSucess)
                ErrMsg = DbConn.ErrMsg;

            return bSucess;
        }

        /// <summary>
        /// Turns a YYYYMM period into the first day of that month as "YYYY-MM-01". For example,
        /// "202407" gives year 2024 and month 7, which returns "2024-07-01". Substring throws if
        /// sPeriod has fewer than six characters, and Convert throws if those characters are not
        /// digits.
        /// </summary>
        public string GetBeginDate(string sPeriod)
        {
            int iYear, iMonth;

            iYear = Convert.ToInt32(sPeriod.Substring(0, 4));
            iMonth = Convert.ToInt32(sPeriod.Substring(4, 2));

            string Date = string.Empty;

            // A month outside 1 to 12 matches no case and leaves Date empty, so only the year
            // digits are returned.
            switch (Convert.ToInt32(iMonth))
            {
                case 1:
                    Date = "-01-01";
                    break;
                case 2:
                    Date = "-02-01";
                    break;
                case 3:
                    Date = "-03-01";
                    break;
                case 4:
                    Date = "-04-01";
                    break;
                case 5:
                    Date = "-05-01";
                    break;
                case 6:
                    Date = "-06-01";
                    break;
                case 7:
                    Date = "-07-01";
                    break;
                case 8:
                    Date = "-08-01";
                    break;
                case 9:
                    Date = "-09-01";
                    break;
                case 10:
                    Date = "-10-01";
                    break;
                case 11:
                    Date = "-11-01";
                    break;
                case 12:
                    Date = "-12-01";
                    break;
            }

            // Adding the int year to the string suffix concatenates them as text.
            return iYear + Date;
        }

        /// <summary>
        /// Turns a YYYYMM period into the last day of that month as "YYYY-MM-DD", using the same
        /// parsing and the same fallback for a bad month as GetBeginDate.
        /// </summary>
        public string GetEndDate(string sPeriod)
        {
            int iYear, iMonth;

            iYear = Convert.ToInt32(sPeriod.Substring(0, 4));
            iMonth = Convert.ToInt32(sPeriod.Substring(4, 2));

            string Date = string.Empty;

            switch (Convert.ToInt32(iMonth))
            {
                case 1:
                    Date = "-01-31";
                    break;
                case 2:
                    // February depends on the year. "202402" returns "2024-02-29" because 2024 is
                    // a leap year, and "202302" returns "2023-02-28".
                    if (System.DateTime.IsLeapYear(iYear)) Date = "-02-29"; else Date = "-02-28";
                    break;
                case 3:
                    Date = "-03-31";
                    break;
                case 4:
                    Date = "-04-30";
                    break;
                case 5:
                    Date = "-05-31";
                    break;
                case 6:
                    Date = "-06-30";
                    break;
                case 7:
                    Date = "-07-31";
                    break;
                case 8:
                    Date = "-08-31";
                    break;
                case 9:
                    Date = "-09-30";
                    break;
                case 10:
                    Date = "-10-31";
                    break;
                case 11:
                    Date = "-11-30";
                    break;
                case 12:
                    Date = "-12-31";
                    break;
            }

            return iYear + Date;
        }

        /// <summary>
        /// Appends placeholder rows to dt2 for each distinct value of the grouping column, with
        /// TAMOUNT set to 0 and IDSORT set to EmployeeCount. Each placeholder copies its other
        /// columns from the first row of dt2.
        /// </summary>
        private void FillRowsInAdvance(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            // The copies need Rows[0] as a template, so an empty table returns at once with
            // nothing added.
            if (dt2.Rows.Count == 0)
                return;
            // Picks the grouping column from Printby. A value other than Y, D, C or E leaves the
            // Condition field as it already was.
            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E")
                Condition = "EMP_NO";
            // Passing true to ToTable keeps each Condition value once. With three departments, for
            // example, each placeholder block below adds three rows.
            DataTable dtDistinct = dt2.DefaultView.ToTable(true, Condition);
            DataRow dtrow = null;

            // The leave rows are added only when ExcludeLeave is false. For each group a Sick
            // Leave row comes first, then an Annual Leave row.
            if (!itmPayhis.ExcludeLeave)
            {
                foreach (DataRow dt in dtDistinct.Rows)
                {
                    dtrow = dt2.NewRow();
                    for (int j = 0; j < dt2.Columns.Count; j++)
                    {
                        // A column is skipped when its name equals "AMOUNT" followed by its index
                        // minus four. If column 5 is "AMOUNT1", for instance, the new row leaves
                        // that column at its default and copies every other column from the
                        // template row.
                        if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4))
                        {
                            dtrow[j] = dt2.Rows[0][j];
                        }
                    }
                    dtrow["TAMOUNT"] = 0;
                    dtrow["IDSORT"] = EmployeeCount;
                    // This overwrites the copied grouping value, so each row belongs to its own
                    // group and not to the template row's group.
                    dtrow[Condition] = dt[Condition];
                    dtrow["PAYCODE"] = "Sick Leave";
                    dtrow["PAYCODE_SORT"] = "Sick Leave";
                    dt2.Rows.Add(dtrow);
                }
                foreach (DataRow dt in dtDistinct.Rows)
                {
                    dtrow = dt2.NewRow();
                    for (int j = 0; j < dt2.Columns.Count; j++)
                    {
                        if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4))
                        {
                            dtrow[j] = dt2.Rows[0][j];
                        }
                    }
                    dtrow["TAMOUNT"] = 0;
                    dtrow["IDSORT"] = EmployeeCount;
                    dtrow[Condition] = dt[Condition];
                    dtrow["PAYCODE"] = "Annual Leave";
                    dtrow["PAYCODE_SORT"] = "Annual Leave";
                    dt2.Rows.Add(dtrow);
                }
            }
            // The Average Gross Wage and TOTAL OT rows are added for each group whether or not
            // leave rows were excluded.
            foreach (DataRow dt in dtDistinct.Rows)
            {
                dtrow = dt2.NewRow();
                for (int j = 0; j < dt2.Columns.Count; j++)
                {
                    if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4))
                    {
                        dtrow[j] = dt2.Rows[0][j];
                    }
                }
                dtrow["TAMOUNT"] = 0;
                dtrow["IDSORT"] = EmployeeCount;
                dtrow[Condition] = dt[Condition];
                dtrow["PAYCODE"] = "Average Gross Wage";
                dtrow["PAYCODE_SORT"] = "Average Gross Wage";
                dt2.Rows.Add(dtrow);
            }
            foreach (DataRow dt in dtDistinct.Rows)
            {
                dtrow = dt2.NewRow();
                for (int j = 0; j < dt2.Columns.Count; j++)
                {
                    if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4))
                    {
                        dtrow[j] = dt2.Rows[0][j];
                    }
                }
                dtrow["TAMOUNT"] = 0;
                dtrow["IDSORT"] = EmployeeCount;
                dtrow[Condition] = dt[Condition];
                dtrow["PAYCODE"] = "TOTAL OT";
                dtrow["PAYCODE_SORT"] = "TOTAL OT";
                dt2.Rows.Add(dtrow);
            }
        }
        /// <summary>
        /// Loads into dtNew_Salary the distinct NEW_SALARY values for each employee, company and
        /// month that has a BASIC P_HTRX line in the period and cycle range. It returns nothing, so
        /// a failure shows only through ErrMsg.
        /// </summary>
        private void NEW_SALARYByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, string sqlTempEmp = null)
        {
            string sSQL = string.Empty;

            // The ReportEngine helper builds the text for the IN list from the selected employee
            // list or the trimmed employee-number range.
            string empListStr = ReportEngine.GetEmployeeListQueryString(itmPayhis.EmployeeList, itmPayhis.EmpNoFrom.Trim(), itmPayhis.EmpNoTo.Trim());
            // sqlTempEmp is an optional SQL batch placed ahead of the SELECT on its own line.
            if (!string.IsNullOrEmpty(sqlTempEmp))
                sSQL += sqlTempEmp + "\r\n ";

            // The AMOUNT value names a month column. For period "202403", SUBSTRING takes "03" and
            // NUMERIC turns it into 3, giving "AMOUNT3". GB is the employee and GB2 the company,
            // and the ORDER BY clause groups the rows in that order. NEW_SALARY is decrypted in
            // SQL when PayrollSession.IsEncrypt is set and defaults to 0 when null.
            sSQL = sSQL + "Select DISTINCT ISNULL(" + Query.Decrypt("EMPSERV.NEW_SALARY", PayrollSession.IsEncrypt) + ",0) NEW_SALARY,'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(EMPSERV.PERIOD),5,2))) AMOUNT, P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2 from EMPLOYEE,EMPSERV,P_HTRX Where EMPLOYEE.EMP_NO=EMPSERV.EMP_NO and EMPSERV.EMP_NO = P_HTRX.EMPCODE and EMPSERV.PERIOD = P_HTRX.PERIOD AND P_HTRX.PAYCODE = 'BASIC' AND EMPSERV.EMP_NO IN (" + empListStr + ") " + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' and CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                    "ORDER BY GB,GB2, AMOUNT";


            bool bSucess = MultiCurrencyHelper.OpenTable(DbConn, sSQL, ref dtNew_Salary);
            if (!bSucess)
                ErrMsg = DbConn.ErrMsg;
        }
        /// <summary>
        /// Loads into dtOWAWCPFEMPEEER the monthly sums of ordinary and additional wage CPF amounts
        /// for employee and employer. Rows are grouped by the unit that Printby selects, then by
        /// company and period. As in NEW_SALARYByPeriod, failure is reported only through ErrMsg.
        /// </summary>
        private void OWAWCPFEMPEEERByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, string sqlTempEmp=null)
        {
            string sSQL = string.Empty;
            if (!string.IsNullOrEmpty(sqlTempEmp))
                sSQL += sqlTempEmp + "\r\n ";

            switch (itmPayhis.Printby)
            {
                // For "Y" the sums cover a whole company, so GB and GB2 both hold P_HTRX.COMPANY
                // and no employee list is applied.
                case "Y":
                    // Only BASIC lines in P_HTRX are joined to YTDEMPL, matched on employee,
                    // period and cycle. This ties each YTDEMPL row to at most the BASIC lines for
                    // that period and cycle. Rows where all four CPF figures are zero are filtered
                    // out before summing. AMOUNT follows the same month-number rule as in
                    // NEW_SALARYByPeriod, so "202411" gives "AMOUNT11".
                    sSQL = sSQL + "Select SUM(ISNULL("+Query.Decrypt("YTDEMPL.OWCPFEMPEE", PayrollSession.IsEncrypt)+",0)) as OWCPFEMPEE,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OWCPFEMPER", PayrollSession.IsEncrypt) + ",0)) as OWCPFEMPER," +"SUM(ISNULL(" + Query.Decrypt("YTDEMPL.AWCPFEMPEE", PayrollSession.IsEncrypt) + ",0)) as AWCPFEMPEE,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.AWCPFEMPER", PayrollSession.IsEncrypt) + ",0)) as AWCPFEMPER, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.COMPANY GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' " + ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                        "and(OWCPFEMPEE <> 0 or AWCPFEMPEE <> 0 or OWCPFEMPER <> 0 or AWCPFEMPER <> 0)\r\nGroup by  P_HTRX.COMPANY,P_HTRX.PERIOD\r\nORDER BY GB,GB2, AMOUNT";
                    break;
                // "DD", "CD" and "E" all build the same query, grouped by employee and company and
                // limited to the employee list.
                case "DD":
                    string empListStrD = ReportEngine.GetEmployeeListQueryString(itmPayhis.EmployeeList, itmPayhis.EmpNoFrom.Trim(), itmPayhis.EmpNoTo.Trim());

                    sSQL = sSQL + "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OWCPFEMPEE", PayrollSession.IsEncrypt) + ",0)) as OWCPFEMPEE,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OWCPFEMPER", PayrollSession.IsEncrypt) + ",0)) as OWCPFEMPER," + "SUM(ISNULL(" + Query.Decrypt("YTDEMPL.AWCPFEMPEE", PayrollSession.IsEncrypt) + ",0)) as AWCPFEMPEE,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.AWCPFEMPER", PayrollSession.IsEncrypt) + ",0)) as AWCPFEMPER, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND YTDEMPL.EMP_CODE IN (" + empListStrD + ") " + ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                        "and(OWCPFEMPEE <> 0 or AWCPFEMPEE <> 0 or OWCPFEMPER <> 0 or AWCPFEMPER <> 0)\r\nGroup by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD\r\nORDER BY GB,GB2, AMOUNT";
                    break;
                case "CD":
                    string empListStrC = ReportEngine.GetEmployeeListQueryString(itmPayhis.EmployeeList, itmPayhis.EmpNoFrom.Trim(), itmPayhis.EmpNoTo.Trim());

                    sSQL = sSQL + "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OWCPFEMPEE", PayrollSession.IsEncrypt) + ",0)) as OWCPFEMPEE,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OWCPFEMPER", PayrollSession.IsEncrypt) + ",0)) as OWCPFEMPER," + "SUM(ISNULL(" + Query.Decrypt("YTDEMPL.AWCPFEMPEE", PayrollSession.IsEncrypt) + ",0)) as AWCPFEMPEE,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.AWCPFEMPER", PayrollSession.IsEncrypt) + ",0)) as AWCPFEMPER, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND YTDEMPL.EMP_CODE IN (" + empListStrC + ") " + ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                        "and(OWCPFEMPEE <> 0 or AWCPFEMPEE <> 0 or OWCPFEMPER <> 0 or AWCPFEMPER <> 0)\r\nGroup by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD\r\nORDER BY GB,GB2, AMOUNT";
                    break;
                case "D":
                    // The department list is read from the session and placed inside IN (...) as
                    // it stands, so it must already be a quoted, comma-separated list.
                    string DeptListStr = HttpContext.Current.Session["PayHistory_Department"].ToString();

                    // In this case GB is P_HTRX.DEPARTMENT, so the monthly sums are per department
                    // and company.
                    sSQL = sSQL + "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OWCPFEMPEE", PayrollSession.IsEncrypt) + ",0)) as OWCPFEMPEE,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OWCPFEMPER", PayrollSession.IsEncrypt) + ",0)) as OWCPFEMPER," + "SUM(ISNULL(" + Query.Decrypt("YTDEMPL.AWCPFEMPEE", PayrollSession.IsEncrypt) + ",0)) as AWCPFEMPEE,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.AWCPFEMPER", PayrollSession.IsEncrypt) + ",0)) as AWCPFEMPER, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.DEPARTMENT GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND P_HTRX.DEPARTMENT IN (" + DeptListStr + ") " + ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                        "and(OWCPFEMPEE <> 0 or AWCPFEMPEE <> 0 or OWCPFEMPER <> 0 or AWCPFEMPER <> 0)\r\nGroup by P_HTRX.DEPARTMENT, P_HTRX.COMPANY,P_HTRX.PERIOD\r\nORDER BY GB,GB2, AMOUNT";
                    break;
                case "C":
                    // The cost-centre list comes from the session in the same way and must also be
                    // a quoted, comma-separated list.
                    string CostListStr = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();

                    // In this case GB is P_HTRX.COSTCENTER, so the monthly sums are per cost
                    // centre and company.
                    sSQL = sSQL + "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OWCPFEMPEE", PayrollSession.IsEncrypt) + ",0)) as OWCPFEMPEE,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OWCPFEMPER", PayrollSession.IsEncrypt) + ",0)) as OWCPFEMPER," + "SUM(ISNULL(" + Query.Decrypt("YTDEMPL.AWCPFEMPEE", PayrollSession.IsEncrypt) + ",0)) as AWCPFEMPEE,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.AWCPFEMPER", PayrollSession.IsEncrypt) + ",0)) as AWCPFEMPER, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.COSTCENTER GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND P_HTRX.COSTCENTER IN (" + CostListStr + ") " + ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                        "and(OWCPFEMPEE <> 0 or AWCPFEMPEE <> 0 or OWCPFEMPER <> 0 or AWCPFEMPER <> 0)\r\nGroup by P_HTRX.COSTCENTER, P_HTRX.COMPANY,P_HTRX.PERIOD\r\nORDER BY GB,GB2, AMOUNT";
                    break;
                case "E":
                    string empListStrE = ReportEngine.GetEmployeeListQueryString(itmPayhis.EmployeeList, itmPayhis.EmpNoFrom.Trim(), itmPayhis.EmpNoTo.Trim());

                    sSQL = sSQL + "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OWCPFEMPEE", PayrollSession.IsEncrypt) + ",0)) as OWCPFEMPEE,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OWCPFEMPER", PayrollSession.IsEncrypt) + ",0)) as OWCPFEMPER," + "SUM(ISNULL(" + Query.Decrypt("YTDEMPL.AWCPFEMPEE", PayrollSession.IsEncrypt) + ",0)) as AWCPFEMPEE,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.AWCPFEMPER", PayrollSession.IsEncrypt) + ",0)) as AWCPFEMPER, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND YTDEMPL.EMP_CODE IN (" + empListStrE + ") " + ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                        "and(OWCPFEMPEE <> 0 or AWCPFEMPEE <> 0 or OWCPFEMPER <> 0 or AWCPFEMPER <> 0)\r\nGroup by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD\r\nORDER BY GB,GB2, AMOUNT";
                    break;
            }
            // The result goes into the shared dtOWAWCPFEMPEEER field and not into the dataset, so
            // callers read it from the adapter after this call.
            bool bSucess = MultiCurrencyHelper.OpenTable(DbConn, sSQL, ref dtOWAWCPFEMPEEER);
            if (!bSucess)
                ErrMsg = DbConn.ErrMsg;
        }
    }
    #endregion
}
