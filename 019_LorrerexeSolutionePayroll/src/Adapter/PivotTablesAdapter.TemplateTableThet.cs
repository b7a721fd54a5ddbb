/*
 * Builds a payroll table for a period range, split by cost centre per employee, and adds it to the
 * connection's data set under a name the caller chooses. OpenTemplateTable2_Thet loads pay history
 * rows into a Temp table. It walks them in employee and pay code order and splits each amount
 * across the employee's COSTCTR allocation percentages. Along the way it adds head count, working
 * day, rate, overtime hour and group rows. It then merges the YTDEMPL wage figures into the same
 * rows and copies everything, sorted by PAYCODE, into a new table. QuoteCycleList prepares the
 * cycle list for the SQL IN clause, and the employee filters come from the EPayrollToken in the
 * web session, so the method must run inside a request that holds one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    #region PIVOT TABLES

    public partial class PivotTablesAdapter
    {

        #region OpenTransctionTemp2_Thet
        /// <summary>
        /// Takes the open connection by reference and passes bWithTrans to each OpenTable call it
        /// makes. From itemPayhistory it reads PeriodFrom, PeriodTo, Cycle and Printby. Only a
        /// Printby of "1" produces pay and YTD rows; any other value leaves only what BackPay puts
        /// into the report table. The method loads the tables Temp, ALLOCATETEMP, ALLOWNCETEMP,
        /// YTDTEMP and ALLOCATETEMP2 into the same data set. It adds the result there as
        /// sTableName.
        /// </summary>
        public bool OpenTemplateTable2_Thet(ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhistory, string sTableName)
        {
            #region > get year
            // The year is the first four characters of PeriodFrom, so a PeriodFrom of "202403"
            // gives "2024". It selects the ALLOWNCE rows used for sort numbers later. A PeriodFrom
            // shorter than four characters makes Substring throw.
            string sYear = itemPayhistory.PeriodFrom.Substring(0, 4);
            #endregion

            // Single quotes are doubled so each period can sit inside a SQL string literal; for
            // example O'X becomes O''X. A null PeriodTo is turned into an empty string before
            // quoting.
            string sPeriodFrom = itemPayhistory.PeriodFrom.Replace("'", "''");
            string sPeriodTo = (itemPayhistory.PeriodTo ?? "").Replace("'", "''");
            // The cycle text comes already joined with ',' separators and is placed between (' and
            // ') in the IN clause. QuoteCycleList therefore escapes quotes inside each cycle and
            // leaves the separators alone.
            string sCycleList = QuoteCycleList(itemPayhistory.Cycle);

            // The query is one derived table built as SELECT * FROM ( first select UNION ALL
            // second select ) A ORDER BY A.EMP_NO, A.PAYCODE, and each string appended below lands
            // inside it in order. Both selects must keep the same column count and order, because
            // UNION ALL matches columns by position. The first select joins P_HTRX to EMPSERV
            // (alias B) and EMPLOYEE on employee and period, limited to the range and the cycles.
            // It keeps rows whose wrapped AMT_EE or AMT_ER expression is non-zero, using the same
            // Query.Decrypt expression it returns.
            string sSQL =
                "SELECT * FROM (" +
                //2009-09-02 add RTRIM for Var(DEPARTMENT, COSTCENTER)
                @"select RTRIM(EMPLOYEE.NATIONAL_CODE) NATIONAL_CODE, CYCLE, RTRIM(B.DIVISION) DIVISION, RTRIM(B.PERIOD) PERIOD, RTRIM(B.SECTION) SECTION, RTRIM(B.COMPANY) COMPANY, RTRIM(P_HTRX.DEPARTMENT) DEPARTMENT, RTRIM(P_HTRX.COSTCENTER) COSTCENTER, RTRIM(B.OCCUPATION) OCCUPATION, RTRIM(EMPLOYEE.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME, RTRIM(P_HTRX.PAYCODE) PAYCODE, P_HTRX.FREQUENCY, " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @" AMT_EE, " + Query.Decrypt("P_HTRX.AMT_ER", EPayrollSession.IsEncrypt) + @" AMT_ER, P_HTRX.CATEGORY, " + Query.Decrypt("P_HTRX.HOURLYRATE", EPayrollSession.IsEncrypt) + @" HOURLYRATE, " + Query.Decrypt("RATE", EPayrollSession.IsEncrypt) + @" RATE from P_HTRX,EMPSERV B,EMPLOYEE where P_HTRX.EMPCODE=B.EMP_NO and P_HTRX.EMPCODE=EMPLOYEE.EMP_NO and B.EMP_NO=EMPLOYEE.EMP_NO and P_HTRX.PERIOD=B.PERIOD and B.PERIOD between '" + sPeriodFrom + "' and '" + sPeriodTo + "' and Cycle in ('" + sCycleList + "') and (" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + " <> 0 OR " + Query.Decrypt("P_HTRX.AMT_ER", EPayrollSession.IsEncrypt) + " <> 0) ";

            // Rows marked TRIAL_RUN 'T' are left out. A NULL TRIAL_RUN has to be kept with its own
            // test, because in SQL a plain <> 'T' comparison is not true for NULL.
            sSQL += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";

            // The fixed pay code exclusion goes into the first select only; the second select,
            // which returns OT1.0C rows alone, does not get it.
            sSQL += ReportEngine.ExcludeFixedPayCodeFromQuery("P_HTRX", "PAYCODE");

            // Both values come from the EPayrollToken stored in the web session, which is read
            // again for each query parameter below. Without HttpContext.Current or that session
            // entry these reads throw a NullReferenceException.
            string SIsWageHIde = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string wquery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (SIsWageHIde == "Y")	// no allow wage 
            {
                // With SIsWageHIde set to "Y" the first select is limited to EMP_NO = ''. The same
                // limit is repeated for the second select and for the YTD query, so all three
                // return the same set of employees.
                sSQL += " and EMPLOYEE.EMP_NO='' ";
            }
            if (SIsWageHIde == "Q")
            {
                // With "Q", the employees that the subquery matches are removed. wquery is
                // appended unchanged after EMP_NO<>'' inside that subquery, so it has to continue
                // a WHERE clause. Any other value of SIsWageHIde adds no limit.
                sSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ") ";
            }

            // The ReportEngine.XQuery and ReportEngine.UQuery fragments are appended unchanged, so
            // each has to continue the WHERE clause. They are added again for the second select
            // and for the YTD query.
            sSQL += ReportEngine.XQuery();
            sSQL += ReportEngine.UQuery();
            // The employee parameter is appended only when it differs from the empty string. A
            // null QueryParamEMP passes the test, and concatenating null adds nothing.
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "")
                sSQL += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;

            // The second select repeats the joins, range and cycles, and the PAYCODE test appended
            // at the very end limits it to OT1.0C. It returns '0' for FREQUENCY, AMT_EE and AMT_ER
            // and has no non-zero test, so an OT1.0C row with both amounts zero still appears. A
            // non-zero OT1.0C row appears twice, once with its amounts and once with zeros.
            // OCCUPATION here is the CODE description for category OCU, not the raw code the first
            // select returns.
            sSQL += @" UNION ALL select RTRIM(EMPLOYEE.NATIONAL_CODE) NATIONAL_CODE, CYCLE, RTRIM(B.DIVISION) DIVISION, RTRIM(B.PERIOD) PERIOD, RTRIM(B.SECTION) SECTION, RTRIM(B.COMPANY) COMPANY, RTRIM(P_HTRX.DEPARTMENT) DEPARTMENT, RTRIM(P_HTRX.COSTCENTER) COSTCENTER, (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND CODE=B.OCCUPATION) OCCUPATION, RTRIM(EMPLOYEE.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME, RTRIM(P_HTRX.PAYCODE) PAYCODE, '0' FREQUENCY, '0' AMT_EE, '0' AMT_ER, P_HTRX.CATEGORY, RTRIM(" + Query.Decrypt("P_HTRX.HOURLYRATE", EPayrollSession.IsEncrypt) + @") HOURLYRATE, RTRIM(" + Query.Decrypt("RATE", EPayrollSession.IsEncrypt) + " ) RATE from P_HTRX,EMPSERV B,EMPLOYEE where P_HTRX.EMPCODE=B.EMP_NO and P_HTRX.EMPCODE=EMPLOYEE.EMP_NO and B.EMP_NO=EMPLOYEE.EMP_NO and P_HTRX.PERIOD=B.PERIOD and B.PERIOD between '" + sPeriodFrom + "' and '" + sPeriodTo + "' and Cycle in ('" + sCycleList + "') ";

            sSQL += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";

            // The wage-hide limit is repeated because WHERE fragments added before UNION ALL apply
            // only to the first select.
            if (SIsWageHIde == "Y")	// no allow wage 
            {
                sSQL += " and EMPLOYEE.EMP_NO='' ";
            }
            if (SIsWageHIde == "Q")
            {
                sSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ") ";
            }
            // XQuery and UQuery are repeated for the same reason. The second select then takes
            // QueryParamTRX where the first took QueryParamEMP.
            sSQL += ReportEngine.XQuery();
            sSQL += ReportEngine.UQuery();
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                sSQL += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            // The PAYCODE test closes the second select, and ')A' ends the derived table, so the
            // ORDER BY sorts the combined rows by employee and pay code. Anything meant for the
            // second select must be appended before this string. Because of the sort, each
            // employee's rows arrive together in the Temp table.
            sSQL += @" AND PAYCODE='OT1.0C')A ORDER BY A.EMP_NO, A.PAYCODE";

            // On failure the connection's message is copied to ErrMsg. bResult is reused by later
            // lookups and becomes the return value.
            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "Temp");
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            #region PIVOT TABLE
            // Each flag records whether the Temp table holds any row with that overtime pay code.
            // They start true, and the three Select calls below clear them. A cleared flag makes
            // the loop add a zero-amount "(HR)" placeholder row for that code.
            bool bOT1, bOT15, bOT2;
            bOT1 = true;
            bOT15 = true;
            bOT2 = true;
            string sFilt, sFilter;
            DataRow[] arrRows = null;

            // DataTable.Select uses the DataTable expression syntax rather than SQL and matches
            // PAYCODE exactly; the query already trimmed PAYCODE, so trailing spaces do not hide a
            // match. The second select returns every OT1.0C row in range, so bOT1 is true whenever
            // one exists, even one with zero amounts.
            sFilt = "PAYCODE = 'OT1.0C'";
            arrRows = DbConn.dbDataSet.Tables["Temp"].Select(sFilt);
            if (arrRows.Length == 0)
                bOT1 = false;

            sFilt = "PAYCODE = 'OT1.5C'";
            arrRows = DbConn.dbDataSet.Tables["Temp"].Select(sFilt);
            if (arrRows.Length == 0)
                bOT15 = false;

            sFilt = "PAYCODE = 'OT2.0C'";
            arrRows = DbConn.dbDataSet.Tables["Temp"].Select(sFilt);
            if (arrRows.Length == 0)
                bOT2 = false;


            // The output schema has 16 columns. AMOUNT is the only double column and all others
            // hold text, including PAYCODE, which carries a sort prefix for most row kinds.
            // COST_CENTRE is filled either from COSTCTR's COST_CENTRE or from the source row's
            // COSTCENTER, depending on the row kind.
            DataTable dtReports = new DataTable();
            dtReports.Columns.Add("DIVISION", typeof(string));
            dtReports.Columns.Add("PERIOD", typeof(string));
            dtReports.Columns.Add("SECTION", typeof(string));
            dtReports.Columns.Add("COMPANY", typeof(string));
            dtReports.Columns.Add("DEPARTMENT", typeof(string));
            dtReports.Columns.Add("COST_CENTRE", typeof(string));
            dtReports.Columns.Add("OCCUPATION", typeof(string));
            dtReports.Columns.Add("EMP_NO", typeof(string));
            dtReports.Columns.Add("EMP_NAME", typeof(string));
            dtReports.Columns.Add("PAYCODE", typeof(string));
            dtReports.Columns.Add("AMOUNT", typeof(double));
            dtReports.Columns.Add("CYCLE", typeof(string));
            dtReports.Columns.Add("CATEGORY", typeof(string));
            dtReports.Columns.Add("GLCODE", typeof(string));
            dtReports.Columns.Add("Allow_Code", typeof(string));
            dtReports.Columns.Add("NATIONAL_CODE", typeof(string));
            // dr_New is reused for each row built below. Each row is filled and added before the
            // variable points to the next new row.
            DataRow dr_New = null;

            // SortNo is declared outside the loop and becomes the numeric PAYCODE prefix for
            // ordinary pay items. It is set again for each such item below.
            int SortNo = 0;
            // ErrMsg0 is passed to BackPay by reference. It is read again only when
            // BackPay_GetByPayCode fails, where it goes into ErrMsg.
            string ErrMsg0 = "";

            // The exclude-group table is loaded once and passed to each BackPay call. A null
            // result with ErrMsg set ends the method with false. A null result with ErrMsg empty
            // carries on, and BackPay receives null.
            DataTable dtExcludeGroup = BackPay_GetGroupExcludeFrom(ref DbConn);
            if (dtExcludeGroup == null && !string.IsNullOrEmpty(ErrMsg))
                return false;

            // headCounted holds an EMP_NO|PERIOD key for each employee and period that reaches the
            // cost-centre branch. It lives across the whole loop, so the head count is written
            // once per pair even though a pair has many pay rows.
            HashSet<string> headCounted = new HashSet<string>();
            int i = 0;
            // An indexed while loop is used because BackPay receives i by reference and can move
            // it. Rows.Count is read again on each pass.
            while (i < DbConn.dbDataSet.Tables["Temp"].Rows.Count)
            {
                DataRow row = DbConn.dbDataSet.Tables["Temp"].Rows[i];

                // The code is trimmed so that the exact comparisons below match.
                string sPayCode = row["PAYCODE"].ToString().Trim();

                // BackPay runs for every Temp row before the pay code is checked, so skipped codes
                // reach it as well. It gets the running report table and the current index by
                // reference.
                BackPay(ref DbConn, ref i, ref ErrMsg0, row, ref dtReports, dtExcludeGroup);

                #region PAYCODE
                // Pay codes matched here produce no report rows. The prefix test skips codes
                // longer than five characters whose first five letters, upper-cased, are TOTAL, so
                // totalpay is skipped; TOTAL_ALLOWANCE and TOTAL_DEDUCTION are exempt. A code that
                // is exactly TOTAL fails the length test and is processed. TOTAL_NPL is caught
                // both by the prefix test and by its own entry.
                if (sPayCode == "VOLCPF"
                    || sPayCode == "HOURLY_RATE"
                    || sPayCode == "NPL_AMT"
                    || sPayCode == "ABSENT_AMT"
                    || sPayCode == "BASICNVC"
                    || sPayCode == "LATENESS_AMT"
                    || (sPayCode.Length > 5 && sPayCode.Substring(0, 5).ToUpper() == "TOTAL" && sPayCode != "TOTAL_ALLOWANCE" && sPayCode != "TOTAL_DEDUCTION" && sPayCode != "OTAMT")
                    || sPayCode == "ANLV_YTD"
                    || sPayCode == "TOTAL_NPL"
                    || sPayCode == "DAILY_RATE"
                    || sPayCode == "BANKAMT"
                    || sPayCode == "CASHAMT"
                    || sPayCode == "CHEQAMT")
                { }

                else
                {

                    // Only print mode "1" writes rows here. Every pay item is split by the
                    // employee's allocation for its period, so an employee with no COSTCTR rows
                    // for that period adds nothing from this loop.
                    if (itemPayhistory.Printby == "1")//Cost Centre
                    {

                        // cost centre allocation check
                        string sSQLCostCenter = "select * from COSTCTR where EMPCODE='" + row["EMP_NO"].ToString().Trim().Replace("'", "''") + "' and PERIOD='" + row["PERIOD"].ToString().Trim().Replace("'", "''") + "'";

                        // The COSTCTR lookup runs once per Temp row, keyed on the trimmed EMP_NO
                        // and PERIOD with quotes doubled. A failed query ends the method with
                        // false before any output table is added to the data set.
                        bResult = DbConn.OpenTable(sSQLCostCenter, bWithTrans, "ALLOCATETEMP");


                        if (!bResult)
                            return false;

                        // The key joins EMP_NO and PERIOD with a bar, for example E01|202403.
                        // HashSet.Add returns true only the first time, so bAddHeadCount is true
                        // only for the first pay item of that pair. The key is recorded even when
                        // the employee has no allocation rows.
                        bool bAddHeadCount = headCounted.Add(row["EMP_NO"].ToString() + "|" + row["PERIOD"].ToString());
                        // Each allocation row m gives one share: its DEPARTMENT and COST_CENTRE
                        // label the rows, and its D_PERCENT scales the amounts. Rows that are not
                        // split are added only when m is 0, so they appear once however many
                        // allocation rows exist. The percentages are used as stored.
                        for (int m = 0; m < DbConn.dbDataSet.Tables["ALLOCATETEMP"].Rows.Count; m++)
                        {
                            DataRow rowAllocateTemp = DbConn.dbDataSet.Tables["ALLOCATETEMP"].Rows[m];
                            if (bAddHeadCount)
                            {

                            // The 9995 prefix puts head count rows after lower prefixes, such as
                            // 1000 for BASIC and 9990 for working days, in the final PAYCODE sort.
                            dr_New = dtReports.NewRow();
                            dr_New["DIVISION"] = row["DIVISION"].ToString();
                            dr_New["PERIOD"] = row["PERIOD"].ToString();
                            dr_New["SECTION"] = row["SECTION"].ToString();
                            dr_New["OCCUPATION"] = row["OCCUPATION"].ToString();
                            dr_New["COMPANY"] = row["COMPANY"].ToString();
                            dr_New["EMP_NO"] = row["EMP_NO"].ToString();
                            dr_New["EMP_NAME"] = row["EMP_NAME"].ToString();
                            dr_New["PAYCODE"] = "9995-Head Count";
                            // Department and cost centre come from the allocation row, not from
                            // P_HTRX, so each share is reported under its own cost centre.
                            dr_New["DEPARTMENT"] = rowAllocateTemp["DEPARTMENT"].ToString();
                            dr_New["COST_CENTRE"] = rowAllocateTemp["COST_CENTRE"].ToString();

                            // The head count gets one allocated share per allocation row. For
                            // example, 60% and 40% give 0.6 and 0.4, which sum to one person. A
                            // head count row is added only for the first processed pay item of
                            // each employee and period.
                            dr_New["AMOUNT"] = double.Parse(rowAllocateTemp["D_PERCENT"].ToString()) / 100;
                            dr_New["CYCLE"] = row["CYCLE"].ToString();
                            dr_New["CATEGORY"] = row["CATEGORY"].ToString();
                            // GetGLCode receives the category, the computed amount converted to
                            // decimal through its string form, and the current pay item's code. A
                            // head count row is therefore looked up with the pay item that
                            // triggered it.
                            dr_New["GLCODE"] = GetGLCode(ref DbConn, dr_New["CATEGORY"].ToString(), Convert.ToDecimal(dr_New["AMOUNT"].ToString()), sPayCode);
                            dr_New["Allow_Code"] = "";
                            dr_New["NATIONAL_CODE"] = row["NATIONAL_CODE"].ToString();
                            dtReports.Rows.Add(dr_New);
                            }


                            // CPFEMP is handled by the block further down, which writes separate
                            // employee and employer rows. Every other pay code takes the
                            // sort-number path.
                            if (sPayCode != "CPFEMP")
                            {
                                #region PAY_CODE
                                DataTable dtSortNo;
                                // Six codes have fixed sort prefixes: BASIC 1000, GROSS_WAGE 3000,
                                // NETT_WAGE 5500, CPF_WAGE 6500, SDF 7000 and FWL 7500. All other
                                // codes take their prefix from the ALLOWNCE table.
                                if (sPayCode == "BASIC") SortNo = 1000;
                                else if (sPayCode == "GROSS_WAGE") SortNo = 3000;
                                else if (sPayCode == "NETT_WAGE") SortNo = 5500;
                                else if (sPayCode == "CPF_WAGE") SortNo = 6500;
                                else if (sPayCode == "SDF") SortNo = 7000;
                                else if (sPayCode == "FWL") SortNo = 7500;
                                else
                                {
                                    // The allowance lookup uses the pay code and the year from
                                    // PeriodFrom, so a range spanning two years still uses the
                                    // first year's ALLOWNCE rows. Only the first matching row is
                                    // read.
                                    string sSQLAllow = "select RTRIM(ALLOW_CODE) ALLOW_CODE, RTRIM(IS_TAX) IS_TAX, RTRIM(ID) ID from ALLOWNCE where ALLOW_CODE='" + sPayCode.Replace("'", "''") + "' and [YEAR]='" + sYear.Replace("'", "''") + "'";

                                    DbConn.OpenTable(sSQLAllow, bWithTrans, "ALLOWNCETEMP");

                                    // A pay code with no ALLOWNCE row for that year gets the
                                    // prefix 9000.
                                    if (DbConn.dbDataSet.Tables["ALLOWNCETEMP"].Rows.Count > 0)
                                    {
                                        DataRow rowIDTemp = DbConn.dbDataSet.Tables["ALLOWNCETEMP"].Rows[0];
                                        // An IS_TAX of 1 or more gives ID plus 2000, and an IS_TAX
                                        // of 0 gives ID plus 4000; for ID 15 that is 2015 or 4015.
                                        // IS_TAX and ID must parse as integers, or int.Parse
                                        // throws.
                                        if (int.Parse(rowIDTemp["IS_TAX"].ToString()) >= 1)//IS_TAX=1 or more than =>
                                        {
                                            SortNo = int.Parse(rowIDTemp["ID"].ToString()) + 2000;
                                        }

                                        if (int.Parse(rowIDTemp["IS_TAX"].ToString()) == 0)
                                        {
                                            SortNo = int.Parse(rowIDTemp["ID"].ToString()) + 4000;
                                        }
                                    }

                                    else SortNo = 9000;

                                }

                                dr_New = dtReports.NewRow();
                                dr_New["DIVISION"] = row["DIVISION"].ToString();
                                dr_New["PERIOD"] = row["PERIOD"].ToString();
                                dr_New["SECTION"] = row["SECTION"].ToString();
                                dr_New["OCCUPATION"] = row["OCCUPATION"].ToString();
                                dr_New["COMPANY"] = row["COMPANY"].ToString();
                                dr_New["EMP_NO"] = row["EMP_NO"].ToString();
                                dr_New["EMP_NAME"] = row["EMP_NAME"].ToString();
                                // PAYCODE is the sort number, a hyphen and the description from
                                // GetAllownceDescription, for example 2015- followed by the
                                // description. The final table is sorted by this text, so the
                                // order follows the numbers only while they have the same number
                                // of digits.
                                dr_New["PAYCODE"] = SortNo.ToString() + "-" + GetAllownceDescription(ref DbConn, sPayCode, sYear);
                                dr_New["DEPARTMENT"] = rowAllocateTemp["DEPARTMENT"].ToString();
                                dr_New["COST_CENTRE"] = rowAllocateTemp["COST_CENTRE"].ToString();

                                // SDF is split from the employer amount AMT_ER, and every other
                                // code here from AMT_EE. For AMT_EE 1000 and a 60% share, the row
                                // holds 1000 * 60 / 100 = 600. The two tests are opposites, so
                                // exactly one assignment runs. DBNull becomes an empty string,
                                // which double.Parse rejects with a FormatException.
                                if (sPayCode == "SDF")
                                {
                                    dr_New["AMOUNT"] = double.Parse(row["AMT_ER"].ToString()) * double.Parse(rowAllocateTemp["D_PERCENT"].ToString()) / 100;
                                }
                                if (sPayCode != "SDF")
                                {
                                    dr_New["AMOUNT"] = double.Parse(row["AMT_EE"].ToString()) * double.Parse(rowAllocateTemp["D_PERCENT"].ToString()) / 100;
                                }
                                dr_New["CYCLE"] = row["CYCLE"].ToString();
                                dr_New["CATEGORY"] = row["CATEGORY"].ToString();
                                // Pay item rows take Allow_Code from CheckAllowCode with the
                                // source pay code, while the head count and working day rows leave
                                // it empty.
                                dr_New["GLCODE"] = GetGLCode(ref DbConn, dr_New["CATEGORY"].ToString(), Convert.ToDecimal(dr_New["AMOUNT"].ToString()), sPayCode);
                                dr_New["Allow_Code"] = CheckAllowCode(sPayCode);
                                dr_New["NATIONAL_CODE"] = row["NATIONAL_CODE"].ToString();
                                dtReports.Rows.Add(dr_New);

                                #region BASIC
                                // BASIC also adds working days split by allocation. The FREQUENCY
                                // of 22 at 50% gives 11. It also adds two rows that are not split:
                                // the hourly rate and the full frequency. Those two rows use the
                                // source row's own DEPARTMENT and COSTCENTER and are added only
                                // with the first allocation row.
                                if (sPayCode == "BASIC")
                                {
                                    // working day
                                    dr_New = dtReports.NewRow();
                                    dr_New["DIVISION"] = row["DIVISION"].ToString();
                                    dr_New["PERIOD"] = row["PERIOD"].ToString();
                                    dr_New["SECTION"] = row["SECTION"].ToString();
                                    dr_New["OCCUPATION"] = row["OCCUPATION"].ToString();
                                    dr_New["COMPANY"] = row["COMPANY"].ToString();
                                    dr_New["EMP_NO"] = row["EMP_NO"].ToString();
                                    dr_New["EMP_NAME"] = row["EMP_NAME"].ToString();
                                    dr_New["PAYCODE"] = "9990-Working Day";
                                    dr_New["DEPARTMENT"] = rowAllocateTemp["DEPARTMENT"].ToString();
                                    dr_New["COST_CENTRE"] = rowAllocateTemp["COST_CENTRE"].ToString();
                                    dr_New["AMOUNT"] = double.Parse(row["FREQUENCY"].ToString()) * double.Parse(rowAllocateTemp["D_PERCENT"].ToString()) / 100;
                                    dr_New["CYCLE"] = row["CYCLE"].ToString();
                                    dr_New["CATEGORY"] = row["CATEGORY"].ToString();
                                    dr_New["GLCODE"] = GetGLCode(ref DbConn, dr_New["CATEGORY"].ToString(), Convert.ToDecimal(dr_New["AMOUNT"].ToString()), sPayCode);
                                    dr_New["Allow_Code"] = "";
                                    dr_New["NATIONAL_CODE"] = row["NATIONAL_CODE"].ToString();
                                    dtReports.Rows.Add(dr_New);

                                    // hourly rate and rate
                                    if (m == 0)
                                    {
                                    dr_New = dtReports.NewRow();
                                    dr_New["DIVISION"] = row["DIVISION"].ToString();
                                    dr_New["PERIOD"] = row["PERIOD"].ToString();
                                    dr_New["SECTION"] = row["SECTION"].ToString();
                                    dr_New["OCCUPATION"] = row["OCCUPATION"].ToString();
                                    dr_New["COMPANY"] = row["COMPANY"].ToString();
                                    dr_New["DEPARTMENT"] = row["DEPARTMENT"].ToString();
                                    dr_New["COST_CENTRE"] = row["COSTCENTER"].ToString();
                                    dr_New["EMP_NO"] = row["EMP_NO"].ToString();
                                    dr_New["EMP_NAME"] = row["EMP_NAME"].ToString();
                                    dr_New["PAYCODE"] = "GrossRate";
                                    // GrossRate carries the whole HOURLYRATE of the BASIC row, and
                                    // Normal (freq) the whole FREQUENCY, with no share applied.
                                    dr_New["AMOUNT"] = double.Parse(row["HOURLYRATE"].ToString());
                                    dr_New["CATEGORY"] = row["CATEGORY"].ToString();
                                    dr_New["GLCODE"] = GetGLCode(ref DbConn, dr_New["CATEGORY"].ToString(), Convert.ToDecimal(dr_New["AMOUNT"].ToString()), sPayCode);
                                    dr_New["Allow_Code"] = "GrossRate";
                                    dr_New["CYCLE"] = row["CYCLE"].ToString().Trim();
                                    dr_New["NATIONAL_CODE"] = row["NATIONAL_CODE"].ToString();

                                    dtReports.Rows.Add(dr_New);

                                    dr_New = dtReports.NewRow();
                                    dr_New["DIVISION"] = row["DIVISION"].ToString();
                                    dr_New["PERIOD"] = row["PERIOD"].ToString();
                                    dr_New["SECTION"] = row["SECTION"].ToString();
                                    dr_New["OCCUPATION"] = row["OCCUPATION"].ToString();
                                    dr_New["COMPANY"] = row["COMPANY"].ToString();
                                    dr_New["DEPARTMENT"] = row["DEPARTMENT"].ToString();
                                    dr_New["COST_CENTRE"] = row["COSTCENTER"].ToString();
                                    dr_New["EMP_NO"] = row["EMP_NO"].ToString();
                                    dr_New["EMP_NAME"] = row["EMP_NAME"].ToString();
                                    dr_New["PAYCODE"] = "Normal (freq)";
                                    dr_New["AMOUNT"] = double.Parse(row["FREQUENCY"].ToString());
                                    dr_New["CATEGORY"] = row["CATEGORY"].ToString();
                                    dr_New["GLCODE"] = GetGLCode(ref DbConn, dr_New["CATEGORY"].ToString(), Convert.ToDecimal(dr_New["AMOUNT"].ToString()), sPayCode);
                                    dr_New["Allow_Code"] = "BASIC";
                                    dr_New["CYCLE"] = row["CYCLE"].ToString().Trim();
                                    dr_New["NATIONAL_CODE"] = row["NATIONAL_CODE"].ToString();
                                    dtReports.Rows.Add(dr_New);
                                    }
                                }//end 'BASIC'

                                #endregion

                                #region OT1.5C
                                // The overtime hour rows use the full FREQUENCY and the source
                                // cost centre, without allocation. They are added only with the
                                // first allocation row.
                                if (sPayCode == "OT1.5C" && m == 0)
                                {
                                    dr_New = dtReports.NewRow();
                                    dr_New["DIVISION"] = row["DIVISION"].ToString();
                                    dr_New["PERIOD"] = row["PERIOD"].ToString();
                                    dr_New["SECTION"] = row["SECTION"].ToString();
                                    dr_New["OCCUPATION"] = row["OCCUPATION"].ToString();
                                    dr_New["COMPANY"] = row["COMPANY"].ToString();
                                    dr_New["DEPARTMENT"] = row["DEPARTMENT"].ToString();
                                    dr_New["COST_CENTRE"] = row["COSTCENTER"].ToString();
                                    dr_New["EMP_NO"] = row["EMP_NO"].ToString();
                                    dr_New["EMP_NAME"] = row["EMP_NAME"].ToString();
                                    dr_New["PAYCODE"] = "OTX1.5 (HR)";
                                    dr_New["AMOUNT"] = double.Parse(row["FREQUENCY"].ToString());
                                    dr_New["CATEGORY"] = row["CATEGORY"].ToString();
                                    dr_New["GLCODE"] = GetGLCode(ref DbConn, dr_New["CATEGORY"].ToString(), Convert.ToDecimal(dr_New["AMOUNT"].ToString()), sPayCode);
                                    dr_New["Allow_Code"] = "OT1.5C";
                                    dr_New["CYCLE"] = row["CYCLE"].ToString().Trim();
                                    dr_New["NATIONAL_CODE"] = row["NATIONAL_CODE"].ToString();

                                    dtReports.Rows.Add(dr_New);

                                }//end 'OT1.5'
                                #endregion

                                #region 'OT2.0C'
                                if (sPayCode == "OT2.0C" && m == 0)
                                {
                                    dr_New = dtReports.NewRow();
                                    dr_New["DIVISION"] = row["DIVISION"].ToString();
                                    dr_New["PERIOD"] = row["PERIOD"].ToString();
                                    dr_New["SECTION"] = row["SECTION"].ToString();
                                    dr_New["OCCUPATION"] = row["OCCUPATION"].ToString();
                                    dr_New["COMPANY"] = row["COMPANY"].ToString();
                                    dr_New["DEPARTMENT"] = row["DEPARTMENT"].ToString();
                                    dr_New["COST_CENTRE"] = row["COSTCENTER"].ToString();
                                    dr_New["EMP_NO"] = row["EMP_NO"].ToString();
                                    dr_New["EMP_NAME"] = row["EMP_NAME"].ToString();
                                    dr_New["PAYCODE"] = "OTX2.0 (HR)";
                                    dr_New["AMOUNT"] = double.Parse(row["FREQUENCY"].ToString());
                                    dr_New["CATEGORY"] = row["CATEGORY"].ToString();
                                    dr_New["GLCODE"] = GetGLCode(ref DbConn, dr_New["CATEGORY"].ToString(), Convert.ToDecimal(dr_New["AMOUNT"].ToString()), sPayCode);
                                    dr_New["Allow_Code"] = "OT2.0C";
                                    dr_New["CYCLE"] = row["CYCLE"].ToString().Trim();
                                    dr_New["NATIONAL_CODE"] = row["NATIONAL_CODE"].ToString();

                                    dtReports.Rows.Add(dr_New);

                                }//end'OT2.0C'
                                #endregion

                                #region OT1.0C
                                if (sPayCode == "OT1.0C" && m == 0)
                                {
                                    dr_New = dtReports.NewRow();
                                    dr_New["DIVISION"] = row["DIVISION"].ToString();
                                    dr_New["PERIOD"] = row["PERIOD"].ToString();
                                    dr_New["SECTION"] = row["SECTION"].ToString();
                                    dr_New["OCCUPATION"] = row["OCCUPATION"].ToString();
                                    dr_New["COMPANY"] = row["COMPANY"].ToString();
                                    dr_New["DEPARTMENT"] = row["DEPARTMENT"].ToString();
                                    dr_New["COST_CENTRE"] = row["COSTCENTER"].ToString();
                                    dr_New["EMP_NO"] = row["EMP_NO"].ToString();
                                    dr_New["EMP_NAME"] = row["EMP_NAME"].ToString();
                                    // For OT1.0C the frequency row is labelled PH, with Allow_Code
                                    // OT1.0C. The zero-amount copy from the second select reaches
                                    // this block too, so it adds a PH row with amount 0.
                                    dr_New["PAYCODE"] = "PH";
                                    dr_New["AMOUNT"] = double.Parse(row["FREQUENCY"].ToString());
                                    dr_New["CATEGORY"] = row["CATEGORY"].ToString();
                                    dr_New["GLCODE"] = GetGLCode(ref DbConn, dr_New["CATEGORY"].ToString(), Convert.ToDecimal(dr_New["AMOUNT"].ToString()), sPayCode);
                                    dr_New["Allow_Code"] = "OT1.0C";
                                    dr_New["CYCLE"] = row["CYCLE"].ToString().Trim();
                                    dr_New["NATIONAL_CODE"] = row["NATIONAL_CODE"].ToString();

                                    dtReports.Rows.Add(dr_New);

                                    // hourly rate and rate for OT 1.0C

                                    dr_New = dtReports.NewRow();
                                    dr_New["DIVISION"] = row["DIVISION"].ToString();
                                    dr_New["PERIOD"] = row["PERIOD"].ToString();
                                    dr_New["SECTION"] = row["SECTION"].ToString();
                                    dr_New["OCCUPATION"] = row["OCCUPATION"].ToString();
                                    dr_New["COMPANY"] = row["COMPANY"].ToString();
                                    dr_New["DEPARTMENT"] = row["DEPARTMENT"].ToString();
                                    dr_New["COST_CENTRE"] = row["COSTCENTER"].ToString();
                                    dr_New["EMP_NO"] = row["EMP_NO"].ToString();
                                    dr_New["EMP_NAME"] = row["EMP_NAME"].ToString();
                                    dr_New["PAYCODE"] = "BasicRate";
                                    // BasicRate takes the whole RATE of the OT1.0C row. The second
                                    // select returns RATE unchanged, so the zero-amount copy adds
                                    // a second BasicRate row with the same rate.
                                    dr_New["AMOUNT"] = double.Parse(row["RATE"].ToString());
                                    dr_New["CATEGORY"] = row["CATEGORY"].ToString();
                                    dr_New["GLCODE"] = GetGLCode(ref DbConn, dr_New["CATEGORY"].ToString(), Convert.ToDecimal(dr_New["AMOUNT"].ToString()), sPayCode);
                                    dr_New["Allow_Code"] = "BasicRate";
                                    dr_New["CYCLE"] = row["CYCLE"].ToString().Trim();
                                    dr_New["NATIONAL_CODE"] = row["NATIONAL_CODE"].ToString();
                                    dtReports.Rows.Add(dr_New);

                                }//end 'OT1.0C'
                                #endregion

                                // lets loop to check all OT, if OT EXIST then we generate, if NOT just don't bother.

                                dtSortNo = BackPay_GetByPayCode(ref DbConn, sPayCode);

                                // A null result with ErrMsg set stops the method with false, and
                                // ErrMsg0 and the pay code are added to the message.
                                if (dtSortNo == null && !string.IsNullOrEmpty(ErrMsg))
                                {
                                    ErrMsg = ErrMsg + ErrMsg0 + ".  " + sPayCode + ".  " + ErrMsg;
                                    return false;
                                }

                                // When BackPay_GetByPayCode returns rows for this pay code, one
                                // more row is added per pay item. It is labelled with the GROUP
                                // value of the first row and holds the whole AMT_EE under the
                                // source department and cost centre. For AMT_EE 500 split 60/40,
                                // the allocated rows hold 300 and 200 and the group row holds 500.
                                if (dtSortNo.Rows.Count != 0 && m == 0)
                                {
                                    dr_New = dtReports.NewRow();
                                    dr_New["DIVISION"] = row["DIVISION"].ToString();
                                    dr_New["PERIOD"] = row["PERIOD"].ToString();
                                    dr_New["SECTION"] = row["SECTION"].ToString();
                                    dr_New["OCCUPATION"] = row["OCCUPATION"].ToString();
                                    dr_New["COMPANY"] = row["COMPANY"].ToString();
                                    dr_New["DEPARTMENT"] = row["DEPARTMENT"].ToString();
                                    dr_New["COST_CENTRE"] = row["COSTCENTER"].ToString();
                                    dr_New["EMP_NO"] = row["EMP_NO"].ToString();
                                    dr_New["EMP_NAME"] = row["EMP_NAME"].ToString();
                                    dr_New["PAYCODE"] = dtSortNo.Rows[0]["GROUP"].ToString();
                                    dr_New["AMOUNT"] = double.Parse(row["AMT_EE"].ToString());
                                    dr_New["CATEGORY"] = row["CATEGORY"].ToString();
                                    dr_New["GLCODE"] = GetGLCode(ref DbConn, dr_New["CATEGORY"].ToString(), Convert.ToDecimal(dr_New["AMOUNT"].ToString()), sPayCode);
                                    dr_New["Allow_Code"] = dtSortNo.Rows[0]["GROUP"].ToString();
                                    dr_New["CYCLE"] = row["CYCLE"].ToString().Trim();
                                    dr_New["NATIONAL_CODE"] = row["NATIONAL_CODE"].ToString();
                                    dtReports.Rows.Add(dr_New);
                                }


                                // When the Temp table has no OT1.0C row at all, each processed
                                // non-CPFEMP pay item adds an OT1.0C (HR) row with amount 0 and an
                                // empty GLCODE. The row is inside the allocation loop with no m
                                // test, so an employee split over two cost centres gets two per
                                // pay item.
                                if (!bOT1)
                                {
                                    dr_New = dtReports.NewRow();
                                    dr_New["DIVISION"] = row["DIVISION"].ToString();
                                    dr_New["PERIOD"] = row["PERIOD"].ToString();
                                    dr_New["SECTION"] = row["SECTION"].ToString();
                                    dr_New["OCCUPATION"] = row["OCCUPATION"].ToString();
                                    dr_New["COMPANY"] = row["COMPANY"].ToString();
                                    dr_New["DEPARTMENT"] = row["DEPARTMENT"].ToString();
                                    dr_New["COST_CENTRE"] = row["COSTCENTER"].ToString();
                                    dr_New["EMP_NO"] = row["EMP_NO"].ToString();
                                    dr_New["EMP_NAME"] = row["EMP_NAME"].ToString();
                                    dr_New["PAYCODE"] = "OT1.0C (HR)";
                                    dr_New["AMOUNT"] = 0;
                                    dr_New["CATEGORY"] = row["CATEGORY"].ToString();
                                    dr_New["GLCODE"] = "";
                                    dr_New["Allow_Code"] = "OT1.0C";
                                    dr_New["CYCLE"] = row["CYCLE"].ToString().Trim();
                                    dr_New["NATIONAL_CODE"] = row["NATIONAL_CODE"].ToString();
                                    dtReports.Rows.Add(dr_New);
                                }

                                // Same zero-amount placeholder for OT1.5C, added when bOT15 was
                                // cleared.
                                if (!bOT15)
                                {
                                    dr_New = dtReports.NewRow();
                                    dr_New["DIVISION"] = row["DIVISION"].ToString();
                                    dr_New["PERIOD"] = row["PERIOD"].ToString();
                                    dr_New["SECTION"] = row["SECTION"].ToString();
                                    dr_New["OCCUPATION"] = row["OCCUPATION"].ToString();
                                    dr_New["COMPANY"] = row["COMPANY"].ToString();
                                    dr_New["DEPARTMENT"] = row["DEPARTMENT"].ToString();
                                    dr_New["COST_CENTRE"] = row["COSTCENTER"].ToString();
                                    dr_New["EMP_NO"] = row["EMP_NO"].ToString();
                                    dr_New["EMP_NAME"] = row["EMP_NAME"].ToString();
                                    dr_New["PAYCODE"] = "OT1.5C (HR)";
                                    dr_New["AMOUNT"] = 0;
                                    dr_New["CATEGORY"] = row["CATEGORY"].ToString();
                                    dr_New["GLCODE"] = "";
                                    dr_New["Allow_Code"] = "OT1.5C";
                                    dr_New["CYCLE"] = row["CYCLE"].ToString().Trim();
                                    dr_New["NATIONAL_CODE"] = row["NATIONAL_CODE"].ToString();
                                    dtReports.Rows.Add(dr_New);
                                }

                                // Same zero-amount placeholder for OT2.0C, added when bOT2 was
                                // cleared.
                                if (!bOT2)
                                {
                                    dr_New = dtReports.NewRow();
                                    dr_New["DIVISION"] = row["DIVISION"].ToString();
                                    dr_New["PERIOD"] = row["PERIOD"].ToString();
                                    dr_New["SECTION"] = row["SECTION"].ToString();
                                    dr_New["OCCUPATION"] = row["OCCUPATION"].ToString();
                                    dr_New["COMPANY"] = row["COMPANY"].ToString();
                                    dr_New["DEPARTMENT"] = row["DEPARTMENT"].ToString();
                                    dr_New["COST_CENTRE"] = row["COSTCENTER"].ToString();
                                    dr_New["EMP_NO"] = row["EMP_NO"].ToString();
                                    dr_New["EMP_NAME"] = row["EMP_NAME"].ToString();
                                    dr_New["PAYCODE"] = "OT2.0C (HR)";
                                    dr_New["AMOUNT"] = 0;
                                    dr_New["CATEGORY"] = row["CATEGORY"].ToString();
                                    dr_New["GLCODE"] = "";
                                    dr_New["Allow_Code"] = "OT2.0C";
                                    dr_New["CYCLE"] = row["CYCLE"].ToString().Trim();
                                    dr_New["NATIONAL_CODE"] = row["NATIONAL_CODE"].ToString();
                                    dtReports.Rows.Add(dr_New);
                                }
                                #endregion
                            }//end if PAYCODE != CPFEMP




                            #region COMMON CPF EMPLOYEE
                            // CPFEMP gives two allocated rows from one source row: AMT_EE under
                            // the 5000 prefix and AMT_ER under the 6000 prefix. With AMT_EE 200,
                            // AMT_ER 340 and a 50% share, they hold 100 and 170. CPFEMP gets no
                            // sort-number row, OT placeholder or group row, because those are only
                            // in the branch it skips.
                            if (sPayCode == "CPFEMP")
                            {
                                #region CPFEMPEE
                                dr_New = dtReports.NewRow();
                                dr_New["DIVISION"] = row["DIVISION"].ToString();
                                dr_New["PERIOD"] = row["PERIOD"].ToString();
                                dr_New["SECTION"] = row["SECTION"].ToString();
                                dr_New["OCCUPATION"] = row["OCCUPATION"].ToString();
                                dr_New["COMPANY"] = row["COMPANY"].ToString();
                                dr_New["EMP_NO"] = row["EMP_NO"].ToString();
                                dr_New["EMP_NAME"] = row["EMP_NAME"].ToString();
                                // The label depends only on EPayrollSession.Country. INDONESIA
                                // changes the wording, and the 5000 prefix stays the same either
                                // way.
                                dr_New["PAYCODE"] = EPayrollSession.Country == "INDONESIA" ? "5000-Employee JHT" : "5000-Employee CPF";
                                dr_New["DEPARTMENT"] = rowAllocateTemp["DEPARTMENT"].ToString();
                                dr_New["COST_CENTRE"] = rowAllocateTemp["COST_CENTRE"].ToString();
                                dr_New["AMOUNT"] = double.Parse(row["AMT_EE"].ToString()) * double.Parse(rowAllocateTemp["D_PERCENT"].ToString()) / 100;
                                dr_New["CYCLE"] = row["CYCLE"].ToString();
                                dr_New["CATEGORY"] = row["CATEGORY"].ToString();
                                dr_New["GLCODE"] = GetGLCode(ref DbConn, dr_New["CATEGORY"].ToString(), Convert.ToDecimal(dr_New["AMOUNT"].ToString()), sPayCode);
                                // Allow_Code for the two halves comes from CheckAllowCode with
                                // CPFEMPEE and CPFEMPER rather than the source code. GetGLCode
                                // still receives CPFEMP.
                                dr_New["Allow_Code"] = CheckAllowCode("CPFEMPEE");
                                dr_New["NATIONAL_CODE"] = row["NATIONAL_CODE"].ToString();
                                dtReports.Rows.Add(dr_New);
                                #endregion
                                #region CPFEMPER
                                dr_New = dtReports.NewRow();
                                dr_New["DIVISION"] = row["DIVISION"].ToString();
                                dr_New["PERIOD"] = row["PERIOD"].ToString();
                                dr_New["SECTION"] = row["SECTION"].ToString();
                                dr_New["OCCUPATION"] = row["OCCUPATION"].ToString();
                                dr_New["COMPANY"] = row["COMPANY"].ToString();
                                dr_New["EMP_NO"] = row["EMP_NO"].ToString();
                                dr_New["EMP_NAME"] = row["EMP_NAME"].ToString();
                                dr_New["PAYCODE"] = EPayrollSession.Country == "INDONESIA" ? "6000-Employer JHT" : "6000-Employer CPF";
                                dr_New["DEPARTMENT"] = rowAllocateTemp["DEPARTMENT"].ToString();
                                dr_New["COST_CENTRE"] = rowAllocateTemp["COST_CENTRE"].ToString();
                                dr_New["AMOUNT"] = double.Parse(row["AMT_ER"].ToString()) * double.Parse(rowAllocateTemp["D_PERCENT"].ToString()) / 100;
                                dr_New["CYCLE"] = row["CYCLE"].ToString();
                                dr_New["CATEGORY"] = row["CATEGORY"].ToString();
                                dr_New["GLCODE"] = GetGLCode(ref DbConn, dr_New["CATEGORY"].ToString(), Convert.ToDecimal(dr_New["AMOUNT"].ToString()), sPayCode);
                                dr_New["Allow_Code"] = CheckAllowCode("CPFEMPER");
                                dr_New["NATIONAL_CODE"] = row["NATIONAL_CODE"].ToString();
                                dtReports.Rows.Add(dr_New);
                                #endregion
                            }
                            #endregion
                        }//end loop rowAllocateTemp

                    }//end 'Cost Centre'



                }//end if(sPayCode == 'VOLCPF'
                #endregion

                // The index moves on only after BackPay and the pay code handling. Because BackPay
                // holds i by reference, any change it makes adds to this step.
                i++;
            }//end while
            // The last employee is settled once all of his rows are in dtReports.
            if (i > 0) BackPay(ref DbConn, ref i, ref ErrMsg0, DbConn.dbDataSet.Tables["Temp"].Rows[i - 1], ref dtReports, dtExcludeGroup);

            #region YTD
            // The YTD query reads YTDEMPL (alias A) joined to EMPSERV (alias B) on employee and
            // period, with EMPLOYEE left-joined, over the same range but without the cycle list.
            // Its three wage columns go through Query.Decrypt and are trimmed, so they come back
            // as text that must parse as numbers. The same wage-hide, XQuery, UQuery and
            // QueryParamEMP limits as the first pay history select follow.
            string sSQLYTD = "select RTRIM(EMPLOYEE.NATIONAL_CODE) NATIONAL_CODE, RTRIM(B.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME, RTRIM(B.DIVISION) DIVISION, RTRIM(B.PERIOD) PERIOD, RTRIM(B.SECTION) SECTION, RTRIM(B.COMPANY) COMPANY, RTRIM(B.DEPARTMENT) DEPARTMENT, RTRIM(B.COST_CENTRE) COST_CENTRE, RTRIM(B.OCCUPATION) OCCUPATION, RTRIM(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + @" ) CPFOWWAGE, RTRIM( " + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + @" ) CPFAWWAGE, RTRIM(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + ") ACTUAL_AW_PAID, A.CYCLE from YTDEMPL A,EMPSERV B left outer join EMPLOYEE on B.EMP_NO=EMPLOYEE.EMP_NO where A.EMP_CODE = B.EMP_NO and A.PERIOD = B.PERIOD and A.PERIOD between '" + sPeriodFrom + "' and '" + sPeriodTo + "' ";

            if (SIsWageHIde == "Y")	// no allow wage 
            {
                sSQLYTD += " and EMPLOYEE.EMP_NO='' ";
            }
            if (SIsWageHIde == "Q")
            {
                sSQLYTD += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ") ";
            }

            sSQLYTD += ReportEngine.XQuery();
            sSQLYTD += ReportEngine.UQuery();
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "")
                sSQLYTD += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;

            DbConn.OpenTable(sSQLYTD, bWithTrans, "YTDTEMP");
            // YTD rows are processed only when the query returned at least one.
            if (DbConn.dbDataSet.Tables["YTDTEMP"].Rows.Count > 0)
            {
                int iYTD = 0;
                while (iYTD < DbConn.dbDataSet.Tables["YTDTEMP"].Rows.Count)
                {
                    DataRow rowYTD = DbConn.dbDataSet.Tables["YTDTEMP"].Rows[iYTD];

                    // YTD rows, like pay rows, are used only in print mode "1".
                    if (itemPayhistory.Printby == "1")//Cost Centre
                    {

                        // cost centre allocation check
                        string sSQLCostCenter = "select * from COSTCTR where EMPCODE='" + rowYTD["EMP_NO"].ToString().Trim().Replace("'", "''") + "' and PERIOD='" + rowYTD["PERIOD"].ToString().Trim().Replace("'", "''") + "'";

                        // The allocation for YTD rows is loaded into its own table, ALLOCATETEMP2.
                        // A failed lookup ends the method with false.
                        bResult = DbConn.OpenTable(sSQLCostCenter, bWithTrans, "ALLOCATETEMP2");


                        if (!bResult)
                            return false;

                        // Each YTD figure is split by the allocation row's D_PERCENT and matched
                        // against report rows with the same department and cost centre.
                        for (int m = 0; m < DbConn.dbDataSet.Tables["ALLOCATETEMP2"].Rows.Count; m++)
                        {
                            DataRow rowAllocateTemp = DbConn.dbDataSet.Tables["ALLOCATETEMP2"].Rows[m];

                            DataRow[] foundRow = null;
                            // The filter finds an existing Ordinary Wage row for this employee and
                            // allocation. It has no PERIOD term, so with several periods in the
                            // range every period's share adds into the first row found, which
                            // keeps the PERIOD and CYCLE it was created with. Quotes in department
                            // and cost centre are doubled because the Select expression uses
                            // quoted literals.
                            sFilter = "EMP_NO='" + rowYTD["EMP_NO"].ToString().Trim() + "' "
                                + " and PAYCODE='8000-CPF Ordinary Wage' "
                                + " and DEPARTMENT='" + rowAllocateTemp["DEPARTMENT"].ToString().Trim().Replace("'", "''") + "' "
                                + " and COST_CENTRE='" + rowAllocateTemp["COST_CENTRE"].ToString().Trim().Replace("'", "''") + "'";

                            // For INDONESIA the ordinary and additional wage rows are skipped. The
                            // Additional Earned Wage row below is still processed for every
                            // country.
                            if (EPayrollSession.Country == "INDONESIA")
                            {
                                // will skip all these YTD for Indonesia
                            }
                            else
                            {
                                // On a match the share is added to the existing row: a row at 1200
                                // plus a CPFOWWAGE of 3000 at 40% gives 1200 + 1200 = 2400. With
                                // no match, a new row is created only for a non-zero CPFOWWAGE, so
                                // a zero figure adds no row.
                                foundRow = dtReports.Select(sFilter);
                                if (foundRow.Length > 0)
                                {
                                    DataRow _rdr = ((DataRow)foundRow[0]);
                                    _rdr["AMOUNT"] = double.Parse(_rdr["AMOUNT"].ToString()) + double.Parse(rowYTD["CPFOWWAGE"].ToString()) * double.Parse(rowAllocateTemp["D_PERCENT"].ToString()) / 100;
                                }
                                else
                                {
                                    if (double.Parse(rowYTD["CPFOWWAGE"].ToString()) != 0)
                                    {
                                        // New YTD rows leave CATEGORY and GLCODE unset, so those
                                        // columns hold DBNull in the output.
                                        dr_New = dtReports.NewRow();
                                        dr_New["DIVISION"] = rowYTD["DIVISION"].ToString();
                                        dr_New["PERIOD"] = rowYTD["PERIOD"].ToString();
                                        dr_New["SECTION"] = rowYTD["SECTION"].ToString();
                                        dr_New["OCCUPATION"] = rowYTD["OCCUPATION"].ToString();
                                        dr_New["COMPANY"] = rowYTD["COMPANY"].ToString();
                                        dr_New["DEPARTMENT"] = rowAllocateTemp["DEPARTMENT"].ToString();
                                        dr_New["COST_CENTRE"] = rowAllocateTemp["COST_CENTRE"].ToString();
                                        dr_New["EMP_NO"] = rowYTD["EMP_NO"].ToString();
                                        dr_New["EMP_NAME"] = rowYTD["EMP_NAME"].ToString();
                                        dr_New["PAYCODE"] = "8000-CPF Ordinary Wage";
                                        dr_New["AMOUNT"] = double.Parse(rowYTD["CPFOWWAGE"].ToString()) * double.Parse(rowAllocateTemp["D_PERCENT"].ToString()) / 100;
                                        dr_New["CYCLE"] = rowYTD["CYCLE"].ToString();
                                        dr_New["Allow_Code"] = "COFOW";
                                        dr_New["NATIONAL_CODE"] = rowYTD["NATIONAL_CODE"].ToString();
                                        dtReports.Rows.Add(dr_New);
                                    }
                                }
                                // The Additional Wage row follows the same merge-or-add rule, with
                                // CPFAWWAGE and the 8500 prefix.
                                foundRow = dtReports.Select("EMP_NO='" + rowYTD["EMP_NO"].ToString() + "' "
                                    + " and PAYCODE='8500-CPF Additional Wage' "
                                    + " and DEPARTMENT='" + rowAllocateTemp["DEPARTMENT"].ToString().Replace("'", "''") + "' "
                                    + " and COST_CENTRE='" + rowAllocateTemp["COST_CENTRE"].ToString().Replace("'", "''") + "'");
                                if (foundRow.Length > 0)
                                {
                                    DataRow _rdr = ((DataRow)foundRow[0]);
                                    _rdr["AMOUNT"] = double.Parse(_rdr["AMOUNT"].ToString()) + double.Parse(rowYTD["CPFAWWAGE"].ToString()) * double.Parse(rowAllocateTemp["D_PERCENT"].ToString()) / 100;
                                }
                                else
                                {
                                    if (double.Parse(rowYTD["CPFAWWAGE"].ToString()) != 0)
                                    {
                                        dr_New = dtReports.NewRow();
                                        dr_New["DIVISION"] = rowYTD["DIVISION"].ToString();
                                        dr_New["PERIOD"] = rowYTD["PERIOD"].ToString();
                                        dr_New["SECTION"] = rowYTD["SECTION"].ToString();
                                        dr_New["OCCUPATION"] = rowYTD["OCCUPATION"].ToString();
                                        dr_New["COMPANY"] = rowYTD["COMPANY"].ToString();
                                        dr_New["DEPARTMENT"] = rowAllocateTemp["DEPARTMENT"].ToString();
                                        dr_New["COST_CENTRE"] = rowAllocateTemp["COST_CENTRE"].ToString();
                                        dr_New["EMP_NO"] = rowYTD["EMP_NO"].ToString();
                                        dr_New["EMP_NAME"] = rowYTD["EMP_NAME"].ToString();
                                        dr_New["PAYCODE"] = "8500-CPF Additional Wage";
                                        dr_New["AMOUNT"] = double.Parse(rowYTD["CPFAWWAGE"].ToString()) * double.Parse(rowAllocateTemp["D_PERCENT"].ToString()) / 100;
                                        dr_New["CYCLE"] = rowYTD["CYCLE"].ToString();
                                        dr_New["Allow_Code"] = "CPFAW";
                                        dr_New["NATIONAL_CODE"] = rowYTD["NATIONAL_CODE"].ToString();
                                        dtReports.Rows.Add(dr_New);
                                    }
                                }
                            }
                            // The Additional Earned Wage row follows the same rule with
                            // ACTUAL_AW_PAID and the 9000 prefix. An unknown allowance code also
                            // gets 9000, so both kinds share those leading digits in the sort.
                            foundRow = dtReports.Select("EMP_NO='" + rowYTD["EMP_NO"].ToString() + "' "
                                + " and PAYCODE='9000-Additional Earned Wage' "
                                + " and DEPARTMENT='" + rowAllocateTemp["DEPARTMENT"].ToString().ToString().Replace("'", "''") + "' "
                                + " and COST_CENTRE='" + rowAllocateTemp["COST_CENTRE"].ToString().Replace("'", "''") + "'");
                            if (foundRow.Length > 0)
                            {
                                DataRow _rdr = ((DataRow)foundRow[0]);
                                _rdr["AMOUNT"] = double.Parse(_rdr["AMOUNT"].ToString()) + double.Parse(rowYTD["ACTUAL_AW_PAID"].ToString()) * double.Parse(rowAllocateTemp["D_PERCENT"].ToString()) / 100;
                            }
                            else
                            {
                                if (double.Parse(rowYTD["ACTUAL_AW_PAID"].ToString()) != 0)
                                {
                                    dr_New = dtReports.NewRow();
                                    dr_New["DIVISION"] = rowYTD["DIVISION"].ToString();
                                    dr_New["PERIOD"] = rowYTD["PERIOD"].ToString();
                                    dr_New["SECTION"] = rowYTD["SECTION"].ToString();
                                    dr_New["OCCUPATION"] = rowYTD["OCCUPATION"].ToString();
                                    dr_New["COMPANY"] = rowYTD["COMPANY"].ToString();
                                    dr_New["DEPARTMENT"] = rowAllocateTemp["DEPARTMENT"].ToString();
                                    dr_New["COST_CENTRE"] = rowAllocateTemp["COST_CENTRE"].ToString();
                                    dr_New["EMP_NO"] = rowYTD["EMP_NO"].ToString();
                                    dr_New["EMP_NAME"] = rowYTD["EMP_NAME"].ToString();
                                    dr_New["PAYCODE"] = "9000-Additional Earned Wage";
                                    dr_New["AMOUNT"] = double.Parse(rowYTD["ACTUAL_AW_PAID"].ToString()) * double.Parse(rowAllocateTemp["D_PERCENT"].ToString()) / 100;
                                    dr_New["CYCLE"] = rowYTD["CYCLE"].ToString();
                                    dr_New["Allow_Code"] = "ACTUAL_AW_PAID";
                                    dr_New["NATIONAL_CODE"] = rowYTD["NATIONAL_CODE"].ToString();
                                    dtReports.Rows.Add(dr_New);
                                }
                            }
                        }

                    }  //end 'Cost Centre'

                    // Moves to the next YTD row. No head count or allocation state carries over
                    // between YTD rows.
                    iYTD++;
                }//end while

            }
            #endregion

            DataTable dtReports2;

            // Clone copies only the schema, so dtReports2 starts with the same 16 columns and no
            // rows.
            dtReports2 = dtReports.Clone();
            dtReports2.TableName = sTableName;

            dtReports2.Clear();

            // DataSet.Tables.Add throws a DuplicateNameException if the data set already has a
            // table named sTableName. The caller must use an unused name or remove the old table
            // first.
            DbConn.dbDataSet.Tables.Add(dtReports2);


            // Select with an empty filter and PAYCODE as the sort returns every row ordered by
            // PAYCODE text, which is what the numeric prefixes order. ImportRow then copies each
            // row into the new table in that order.
            DataRow[] rows = dtReports.Select("", "PAYCODE");

            foreach (DataRow r in rows) dtReports2.ImportRow(r);

            // bResult was last set by an OpenTable call: the Temp query, or the latest COSTCTR
            // lookup. A lookup that failed has already returned false, so once any lookup ran the
            // method returns true.
            return bResult;
            #endregion
        }

        // Quotes each cycle of a list joined by "','" as a SQL string literal body.
        private static string QuoteCycleList(string sCycle)
        {
            // Splitting on the three-character separator ',' keeps the cycles apart; for A','B the
            // parts are A and B. A null list becomes a single empty part.
            string[] parts = (sCycle ?? "").Split(new string[] { "','" }, StringSplitOptions.None);
            for (int k = 0; k < parts.Length; k++)
                parts[k] = parts[k].Replace("'", "''");
            // Rejoining with the same separator restores the list, with a cycle such as O'X now
            // O''X. The value then fits between the quotes the IN clause adds around it.
            return string.Join("','", parts);
        }
        #endregion


    }
    #endregion
}
