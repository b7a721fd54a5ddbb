/*
 * Builds the data tables behind several pay-history reports: bank transactions whose bank differs
 * from the employee's master bank, new hires with no pay-history rows, and per-month basic salary
 * and overtime-wage figures. Each query method assembles SQL text from the PayhisProfileItem
 * filters. It then appends restrictions held by the EPayrollToken in the web session and loads the
 * result through MultiCurrencyHelper.OpenTable, either into DbConn's dataset or into class-level
 * tables. GetBeginDate and GetEndDate turn a yyyyMM period into first-day and last-day date
 * strings for the hire-date filter. FillRowsInAdvance pads a grouped report table with zero-amount
 * label rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using System.Web;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayhistoryAdapter
    {
        #region METHODS

        /// <summary>
        /// Returns false as soon as the query fails, and in that case builds no output table and
        /// does not copy DbConn.ErrMsg into ErrMsg. On success the raw rows stay in the dataset
        /// table "Temp". A filtered copy is sorted by EMP_NO and added to the dataset.
        /// </summary>
        public bool OpenBankModeTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, Class.PayhisProfileItem itemPayhis)
        {
            // BANK1 is the employee's master bank from EMP_BNK and BANK2 is the bank on the
            // transaction. Only employees with a single 100 percent bank split, a nonzero amount,
            // the given cycle and rows inside the employee and period ranges are kept. The where
            // clause tests EMP_BNK columns, so transactions with no EMP_BNK match drop out and
            // that join acts as an inner join. The string ends with a space because later
            // fragments are appended directly.
            string strSQL = "select BANKTRX.EMP_NO,EMP_NAME,PERIOD,CYCLE,TRAN_AMT,"
                          + "EMP_BNK.BANK_ID BANK1,BANKTRX.BANK_ID BANK2 from BANKTRX "
                          + "left outer join EMP_BNK on BANKTRX.EMP_NO=EMP_BNK.EMP_NO "
                          + "left outer join EMPLOYEE on BANKTRX.EMP_NO=EMPLOYEE.EMP_NO "
                          + "where EMP_BNK.PERCENT_=100 and IS_DELETE='0' and BANKTRX.TRAN_AMT<>0 "
                          + "and BANKTRX.CYCLE='" + EscapeSqlLiteral(itemPayhis.Cycle) + "' "
                          + "and EMP_BNK.EMP_NO between '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' and '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' "
                          + "and BANKTRX.Period between '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "' "
                          + "and BANKTRX.BANK_ID<>EMP_BNK.BANK_ID ";

            // The token is read from the session on every access. If "EPayrollToken" is missing,
            // the cast yields null and the property access throws NullReferenceException.
            string sWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string sWQUERRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // "Y" adds a filter that only matches a blank employee number. "Q" excludes every
            // employee matched by the WQUERY fragment. Any other value adds no wage filter.
            if (sWage == "Y")
            {
                strSQL += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sWage == "Q")
            {
                // WQUERY is pasted after EMP_NO<>'' inside the subquery, so it must start with its
                // own connective such as "and".
                strSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQUERRY + ") ";
            }

            // An empty company code or "ALL" means no company filter. This clause has no leading
            // space and relies on the previous fragment ending in one.
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                strSQL = strSQL + "and EMPLOYEE.COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "' ";

            // UQUERY and then XQuery are appended verbatim, in that order. Each must carry its own
            // leading connective and spacing.
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
                strSQL += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                strSQL += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

            // The raw result goes into a dataset table named "Temp", which the loop below reads by
            // that name.
            bool res = this.MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "Temp");
            if (!res)
                return false;
            else
            {
                // The output table has five string columns. EMPBANK holds BANK1 and MODIFYBANK
                // holds BANK2, both trimmed.
                DataTable newtb = new DataTable();
                newtb.TableName = sTableName;
                newtb.Columns.Add("EMP_NO", typeof(string));
                newtb.Columns.Add("EMP_NAME", typeof(string));
                newtb.Columns.Add("PERIOD", typeof(string));
                newtb.Columns.Add("EMPBANK", typeof(string));
                newtb.Columns.Add("MODIFYBANK", typeof(string));
                DbConn.dbDataSet.Tables.Add(newtb);
                DataRow rw = null;

                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    for (int i = 0; i < DbConn.dbDataSet.Tables["Temp"].Rows.Count; i++)
                    {
                        DataRow DbRow = DbConn.dbDataSet.Tables["Temp"].Rows[i];
                        // The bank check is repeated after ToString and Trim. DBNull becomes "",
                        // and values that differ only by surrounding spaces are skipped here. For
                        // example, " 07" and "07" pass the SQL <> test but are equal after Trim,
                        // so no row is written.
                        if (DbRow["BANK1"].ToString().Trim() != DbRow["BANK2"].ToString().Trim())
                        {
                            rw = newtb.NewRow();
                            rw["EMP_NO"] = DbRow["EMP_NO"].ToString().Trim();
                            rw["EMP_NAME"] = DbRow["EMP_NAME"].ToString().Trim();
                            rw["PERIOD"] = DbRow["PERIOD"].ToString().Trim();
                            rw["EMPBANK"] = DbRow["BANK1"].ToString().Trim();
                            rw["MODIFYBANK"] = DbRow["BANK2"].ToString().Trim();
                            newtb.Rows.Add(rw);
                        }
                    }
                }

                // SortTable fills dt2 with the rows ordered by EMP_NO. The unsorted newtb is then
                // removed from the dataset and dt2 is added in its place, so callers see only the
                // sorted copy.
                ReportWriterAdapter lw = new ReportWriterAdapter();
                DataTable dt2 = new DataTable();
                lw.SortTable("EMP_NO", newtb, ref dt2);
                DbConn.dbDataSet.Tables.Remove(newtb);
                DbConn.dbDataSet.Tables.Add(dt2);
                return true;
            }
        }

        /// <summary>
        /// Lists employees hired within the period range whose number is inside the employee range
        /// and who have no P_HTRX row at all. Department and section descriptions come from CODE
        /// lookups. NEW_SALARY is converted to nvarchar(13). HIRED_DATE is formatted with SQL
        /// Server style 103 as dd/mm/yyyy.
        /// </summary>
        public bool OpenPayExceptionTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, Class.PayhisProfileItem itemPayhis)
        {
            string strSQL = "";

            // The EMP_PROS subquery orders by PAY_EFFECTIVE_DATE ascending and CAREERID
            // descending. Its top 1 is therefore the earliest-effective record, with the highest
            // CAREERID among ties.
            strSQL = "select (select [DESC] from CODE where CATEGORY='DEP' and Code=EMPLOYEE.DEPARTMENT_CODE)as DEPARTMENT,EMPLOYEE.EMP_NO,EMP_NAME," +
             "Convert(nvarchar(13), EMP_PROS.NEW_SALARY) as NEW_SALARY, (select [DESC] from CODE where CATEGORY='SEC' and Code=EMPLOYEE.SECTION_CODE)as SECTION," +
             "EMPMISC.CHAR1,Convert(varchar(12),EMPLOYEE.HIRED_DATE,103)HIRED_DATE from EMPLOYEE " +
             "left outer join EMPMISC on EMPLOYEE.EMP_NO=EMPMISC.EMP_NO " +
             "left outer join EMP_PROS on EMPLOYEE.EMP_NO=EMP_PROS.EMP_NO " +
             "and EMP_PROS.CAREERID in (select top 1 CAREERID from EMP_PROS where IS_DELETE='0' and EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO order by PAY_EFFECTIVE_DATE,CAREERID desc) " +
             "where HIRED_DATE between '" + GetBeginDate(itemPayhis.PeriodFrom) + "' and '" + GetEndDate(itemPayhis.PeriodTo) + "' " +
             "and EMPLOYEE.EMP_NO between '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' and '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' " +
             "and EMPLOYEE.EMP_NO not in (select EMPCODE from P_HTRX where EMPCODE=EMPLOYEE.EMP_NO)";

            string sWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string sWQUERRY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            if (sWage == "Y")
            {
                strSQL += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sWage == "Q")
            {
                strSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQUERRY + ") ";
            }

            // Unlike OpenBankModeTable, this company clause carries its own leading space.
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                strSQL = strSQL + " and EMPLOYEE.COMPANYCODE='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "' ";

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
                strSQL += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                strSQL += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

            // The result is written straight into sTableName. On failure the connection's error
            // text is copied into ErrMsg, and the OpenTable result is returned unchanged.
            bool bValue = this.MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, sTableName);
            if (!bValue)
                this.ErrMsg = DbConn.ErrMsg;

            return bValue;
        }

        /// <summary>
        /// Reads the year from characters 0 to 3 and the month from characters 4 and 5 of a yyyyMM
        /// string, so "202403" gives "2024-03-01". A string shorter than six characters makes
        /// Substring throw, and non-digits make Int32.Parse throw. A month outside 1 to 12 leaves
        /// sDate empty, so only the year is returned, for example "2024" for "202413".
        /// </summary>
        public string GetBeginDate(string sPeriod)
        {
            Int32 sYear = Int32.Parse(sPeriod.Substring(0, 4));
            Int32 sMonth = Int32.Parse(sPeriod.Substring(4, 2));

            string sDate = string.Empty;

            switch (sMonth)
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
            // The year is rebuilt with ToString, so leading zeros are lost: "099901" becomes
            // "999-01-01".
            return sYear.ToString() + sDate;
        }

        /// <summary>
        /// Same parsing and the same failure cases as GetBeginDate, but it returns the last day of
        /// the month. For example, "202404" gives "2024-04-30", and a month outside 1 to 12 returns
        /// only the year.
        /// </summary>
        public string GetEndDate(string sPeriod)
        {
            Int32 sYear = Int32.Parse(sPeriod.Substring(0, 4));
            Int32 sMonth = Int32.Parse(sPeriod.Substring(4, 2));

            string sDate = string.Empty;

            switch (sMonth)
            {
                case 1:
                    sDate = "-01-31";
                    break;
                case 2:
                    // DateTime.IsLeapYear applies the Gregorian rules: 2024 gives "-02-29", while
                    // 2023 and 1900 give "-02-28". It throws ArgumentOutOfRangeException for year
                    // 0, as in "000002".
                    if (DateTime.IsLeapYear(sYear))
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
            return sYear.ToString() + sDate;
        }

        /// <summary>
        /// Appends zero-total placeholder rows to dt2, one per distinct value of the grouping
        /// column for each label. The labels are Sick Leave and Annual Leave (skipped when
        /// ExcludeLeave is set), then Average Gross Wage and TOTAL OT. With three groups and leave
        /// included, 12 rows are added. dt2's first row is the template, so an empty table returns
        /// at once.
        /// </summary>
        private void FillRowsInAdvance(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis)
        {
            if (dt2.Rows.Count == 0) { return; }


            // Sets the class field Condition from Printby: "Y" gives COMPANY, "D" gives
            // DEPARTMENT, "C" gives COSTCENTER, and "E", "DD" or "CD" give EMP_NO. Any other code
            // leaves Condition at whatever value it already held, and ToTable below uses that
            // value as a column name.
            if (itmPayhis.Printby.Trim() == "Y") { Condition = "COMPANY"; }
            else if (itmPayhis.Printby.Trim() == "D") { Condition = "DEPARTMENT"; }
            else if (itmPayhis.Printby.Trim() == "C") { Condition = "COSTCENTER"; }
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") { Condition = "EMP_NO"; }


            // ToTable with distinct set to true returns one row per distinct value of the
            // Condition column. It is taken before any placeholders are added, so the new rows do
            // not create extra groups.
            DataTable myDataTable = dt2.DefaultView.ToTable(true, Condition);

            DataRow AddRow = null;

            if (!itmPayhis.ExcludeLeave)
            {
                foreach (DataRow dr in myDataTable.Rows)
                {
                    AddRow = dt2.NewRow();
                    // Copies every column of the template row except one whose name equals
                    // "AMOUNT" plus its index minus 4. Index 5 named "AMOUNT1" is left unset, so
                    // it keeps the column default. An AMOUNT column at any other index is copied
                    // from the template.
                    for (int i = 0; i < dt2.Columns.Count; i++)
                    {
                        if (dt2.Columns[i].ColumnName != "AMOUNT" + (i - 4).ToString())
                        {
                            AddRow[i] = dt2.Rows[0][i];
                        }
                    }
                    // TAMOUNT is reset after the copy so the template row's total does not carry
                    // over. The grouping column is then overwritten with this group's value.
                    AddRow["TAMOUNT"] = 0;

                    // Every placeholder gets the same IDSORT, the EmployeeCount argument.
                    AddRow["IDSORT"] = EmployeeCount;
                    AddRow[Condition] = dr[Condition];
                    AddRow["PAYCODE"] = "Sick Leave";
                    AddRow["PAYCODE_SORT"] = "Sick Leave";

                    dt2.Rows.Add(AddRow);
                }

                // A separate pass, so all Sick Leave rows come before all Annual Leave rows in
                // dt2's row order.
                foreach (DataRow dr in myDataTable.Rows)
                {
                    AddRow = dt2.NewRow();
                    for (int i = 0; i < dt2.Columns.Count; i++)
                    {
                        if (dt2.Columns[i].ColumnName != "AMOUNT" + (i - 4).ToString())
                        {
                            AddRow[i] = dt2.Rows[0][i];
                        }
                    }
                    AddRow["TAMOUNT"] = 0;

                    AddRow["IDSORT"] = EmployeeCount;
                    AddRow[Condition] = dr[Condition];
                    AddRow["PAYCODE"] = "Annual Leave";
                    AddRow["PAYCODE_SORT"] = "Annual Leave";

                    dt2.Rows.Add(AddRow);
                }

            }


            // Average Gross Wage and TOTAL OT rows are added whether or not ExcludeLeave is set.
            foreach (DataRow dr in myDataTable.Rows)
            {
                AddRow = dt2.NewRow();
                for (int i = 0; i < dt2.Columns.Count; i++)
                {
                    if (dt2.Columns[i].ColumnName != "AMOUNT" + (i - 4).ToString())
                    {
                        AddRow[i] = dt2.Rows[0][i];
                    }
                }
                AddRow["TAMOUNT"] = 0;

                AddRow["IDSORT"] = EmployeeCount;
                AddRow[Condition] = dr[Condition];
                AddRow["PAYCODE"] = "Average Gross Wage";
                AddRow["PAYCODE_SORT"] = "Average Gross Wage";

                dt2.Rows.Add(AddRow);
            }

            foreach (DataRow dr in myDataTable.Rows)
            {
                AddRow = dt2.NewRow();
                for (int i = 0; i < dt2.Columns.Count; i++)
                {
                    if (dt2.Columns[i].ColumnName != "AMOUNT" + (i - 4).ToString())
                    {
                        AddRow[i] = dt2.Rows[0][i];
                    }
                }
                AddRow["TAMOUNT"] = 0;

                AddRow["IDSORT"] = EmployeeCount;
                AddRow[Condition] = dr[Condition];
                AddRow["PAYCODE"] = "TOTAL OT";
                AddRow["PAYCODE_SORT"] = "TOTAL OT";

                dt2.Rows.Add(AddRow);
            }
        }

        /// <summary>
        /// Loads the basic salary per employee, company and month into the class table
        /// dtNew_Salary. Nothing is returned; on failure only ErrMsg is set. An optional sqlTempEmp
        /// script is placed ahead of the select, separated by a line break.
        /// </summary>
        private void NEW_SALARYByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, string sqlTempEmp = null)
        {
            string strSQL = string.Empty;

            if (!string.IsNullOrEmpty(sqlTempEmp)) strSQL += sqlTempEmp + "\r\n ";


            // The employee filter comes from ReportEngine, built from the explicit list and the
            // trimmed number range, and is placed inside IN(...).
            string sEmpNoSelected = ReportEngine.GetEmployeeListQueryString(
                itmPayhis.EmployeeList,
                itmPayhis.EmpNoFrom.Trim(),
                itmPayhis.EmpNoTo.Trim());

            // The AMOUNT label is built from the month digits of PERIOD. Converting them through
            // NUMERIC drops the leading zero, so period "202403" gives "AMOUNT3". GB is the
            // employee code and GB2 the company. Only BASIC pay-code rows join, and DISTINCT
            // removes repeated salary, label and group combinations. When
            // EPayrollSession.IsEncrypt is set, NEW_SALARY is wrapped by Query.Decrypt, and ISNULL
            // turns a missing value into 0.
            strSQL += "Select DISTINCT ISNULL(" + Query.Decrypt("EMPSERV.NEW_SALARY", EPayrollSession.IsEncrypt) + ",0) NEW_SALARY," +
                "'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(EMPSERV.PERIOD),5,2))) AMOUNT, P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2" +
                " from EMPLOYEE,EMPSERV,P_HTRX" +
                " Where EMPLOYEE.EMP_NO=EMPSERV.EMP_NO and EMPSERV.EMP_NO = P_HTRX.EMPCODE and EMPSERV.PERIOD = P_HTRX.PERIOD" +
                " AND P_HTRX.PAYCODE = 'BASIC'" +
                " AND EMPSERV.EMP_NO IN (" + sEmpNoSelected + ") " +
                ReportEngine.UQuery(new Dictionary<string, string>() {
                    { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" },
                    { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" }
                }) +
                "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "'"
                + " and CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                "ORDER BY GB,GB2, AMOUNT";

            if (!this.MultiCurrencyHelper.OpenTable(DbConn, strSQL, ref dtNew_Salary))
            {
                ErrMsg = DbConn.ErrMsg;
            }
        }

        /// <summary>
        /// Sums the decrypted YTDEMPL.OTWAGE per group, company and period into the class table
        /// dtOWAWCPFEMPEEER, counting only BASIC rows that are not trial runs. Printby picks the
        /// grouping column GB. GB2 is the company in every case. A code that no case matches leaves
        /// strSQL holding only sqlTempEmp, or empty, and OpenTable is still called with it.
        /// </summary>
        private void OTWAGEByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, string sqlTempEmp = null)
        {
            string strSQL = string.Empty;
            if (!string.IsNullOrEmpty(sqlTempEmp)) strSQL += sqlTempEmp + "\r\n ";

            switch (itmPayhis.Printby)
            {
                case "Y":
                    string sCompany = " and P_HTRX.COMPANY = '" + EscapeSqlLiteral(itmPayhis.Company) + "' ";

                    // Company mode has no employee filter and sums across all employees of each
                    // company per period. XQuery is pasted verbatim between the BASIC test and the
                    // UQuery fragment.
                    strSQL +=
                        "SELECT SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OTWAGE", EPayrollSession.IsEncrypt) + ",0)) AS OTWAGE, " +
                          "'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, " +
                          "P_HTRX.COMPANY GB, P_HTRX.COMPANY GB2 " +
                        "FROM EMPLOYEE, YTDEMPL, P_HTRX " +
                        "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD " +
                          "AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' " +
                        ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery +
                        ReportEngine.UQuery(new Dictionary<string, string>() {
                            { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" },
                            { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" }
                        }) +
                        "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' " +
                        "and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                        "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                        "Group by  P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                        "ORDER BY GB,GB2, AMOUNT";
                    break;
                case "E":
                    // The "E", "DD" and "CD" cases build identical SQL, with employee code as GB,
                    // so a change to one of them must be repeated in the other two.
                    string sEmpNoSelected = ReportEngine.GetEmployeeListQueryString(
                        itmPayhis.EmployeeList,
                        itmPayhis.EmpNoFrom.Trim(),
                        itmPayhis.EmpNoTo.Trim());

                    strSQL += "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OTWAGE", EPayrollSession.IsEncrypt) + ",0)) AS OTWAGE, " +
                          "'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, " +
                          "P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2 " +

                          "from EMPLOYEE,YTDEMPL,P_HTRX " +
                          "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD " +
                          "AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' " +
                          "AND YTDEMPL.EMP_CODE IN (" + sEmpNoSelected + ") " +
                          ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery +
                          ReportEngine.UQuery(new Dictionary<string, string>() {
                            { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" },
                            { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" }
                          }) +
                          "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' " +
                          "and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                          "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                          "Group by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                          "ORDER BY GB,GB2, AMOUNT";
                    break;
                case "DD":
                    string sEmpNoSelectedDD = ReportEngine.GetEmployeeListQueryString(
                        itmPayhis.EmployeeList,
                        itmPayhis.EmpNoFrom.Trim(),
                        itmPayhis.EmpNoTo.Trim());

                    strSQL += "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OTWAGE", EPayrollSession.IsEncrypt) + ",0)) AS OTWAGE, " +
                          "'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, " +
                          "P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2 " +

                          "from EMPLOYEE,YTDEMPL,P_HTRX " +
                          "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD " +
                          "AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' " +
                          "AND YTDEMPL.EMP_CODE IN (" + sEmpNoSelectedDD + ") " +
                          ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery +
                          ReportEngine.UQuery(new Dictionary<string, string>() {
                            { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" },
                            { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" }
                          }) +
                          "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' " +
                          "and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                          "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                          "Group by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                          "ORDER BY GB,GB2, AMOUNT";
                    break;
                case "CD":
                    string sEmpNoSelectedCD
          = ReportEngine.GetEmployeeListQueryString(
                          itmPayhis.EmployeeList,
                          itmPayhis.EmpNoFrom.Trim(),
                          itmPayhis.EmpNoTo.Trim());

                    strSQL += "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OTWAGE", EPayrollSession.IsEncrypt) + ",0)) AS OTWAGE, " +
                          "'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, " +
                          "P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2 " +
                          "from EMPLOYEE,YTDEMPL,P_HTRX " +
                          "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD " +
                          "AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' " +
                          "AND YTDEMPL.EMP_CODE IN (" + sEmpNoSelectedCD + ") " +
                          ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery +
                          ReportEngine.UQuery(new Dictionary<string, string>() {
                            { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" },
                            { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" }
                          }) +
                          "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' " +
                          "and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                          "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                          "Group by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                          "ORDER BY GB,GB2, AMOUNT";
                    break;
                case "D":
                    // The department list is taken from the session as a ready-made SQL list and
                    // placed inside IN(...) unchanged. A missing session entry makes ToString
                    // throw NullReferenceException.
                    string sDepartment = HttpContext.Current.Session["PayHistory_Department"].ToString();

                    strSQL += "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OTWAGE", EPayrollSession.IsEncrypt) + ",0)) AS OTWAGE, " +
                          "'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, " +
                          "P_HTRX.DEPARTMENT GB, P_HTRX.COMPANY GB2 " +
                          "from EMPLOYEE,YTDEMPL,P_HTRX " +
                          "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD " +
                          "AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' " +
                          "AND P_HTRX.DEPARTMENT IN (" + sDepartment + ") " +
                          ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery +
                          ReportEngine.UQuery(new Dictionary<string, string>() {
                            { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" },
                            { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" }
                          }) +
                          "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' " +
                          "and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                          "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                          "Group by P_HTRX.DEPARTMENT, P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                          "ORDER BY GB,GB2, AMOUNT";
                    break;
                case "C":
                    // Same pattern for cost centres, read from the "PayHistory_CostCentre" session
                    // entry and placed inside IN(...) unchanged.
                    string sCost = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();

                    strSQL += "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.OTWAGE", EPayrollSession.IsEncrypt) + ",0)) AS OTWAGE, " +
                          "'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, " +
                          "P_HTRX.COSTCENTER GB, P_HTRX.COMPANY GB2 " +
                          "from EMPLOYEE,YTDEMPL,P_HTRX " +
                          "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD " +
                          "AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' " +
                          "AND P_HTRX.COSTCENTER IN (" + sCost + ") " +
                          ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery +
                          ReportEngine.UQuery(new Dictionary<string, string>() {
                            { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" },
                            { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" }
                          }) +
                          "and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itmPayhis.PeriodFrom) + "' and '" + EscapeSqlLiteral(itmPayhis.PeriodTo) + "' " +
                          "and P_HTRX.CYCLE in('" + EscapeListValues(itmPayhis.Cycle) + "') \r\n" +
                          "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                          "Group by P_HTRX.COSTCENTER, P_HTRX.COMPANY,P_HTRX.PERIOD\r\n" +
                          "ORDER BY GB,GB2, AMOUNT";
                    break;
            }

            // The method returns nothing, so callers can only detect a failed load through ErrMsg.
            if (!this.MultiCurrencyHelper.OpenTable(DbConn, strSQL, ref dtOWAWCPFEMPEEER))
            {
                ErrMsg = DbConn.ErrMsg;
            }
        }

        #endregion METHODS
    }
}
