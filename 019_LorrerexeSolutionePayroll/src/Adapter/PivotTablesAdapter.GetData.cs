/*
 * Builds a cost-allocated payroll pivot dataset. GetData reads pay-history rows for a period range
 * and cycle, then spreads each pay item over the employee's COSTCTR allocation percentages.
 * Alongside each item it adds head-count, working-day, rate, overtime-hour and back-payment rows.
 * It then reads YTDEMPL wage totals for the same periods and accumulates them per employee,
 * department and cost centre. Queries are SQL text built with EscapeSqlLiteral plus filters from
 * the session's EPayrollToken and from ReportEngine, and intermediate results pass through named
 * tables in DbConn.dbDataSet. The finished rows are copied, sorted by PAYCODE, into a new table
 * named sTableName in that dataset.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Common;
using System.Windows.Forms;
using System.Web.UI.WebControls;
using System.Web;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    public partial class PivotTablesAdapter
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' SQL literal; for example
        /// O'Neil becomes O''Neil. Null is returned as null, and because C# concatenation treats
        /// null as empty text, a null period or cycle ends up as an empty literal in the query.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// On success, fills DbConn.dbDataSet with a table named sTableName and returns true. The
        /// connection's dataset doubles as scratch space for the Temp, ALLOCATETEMP, ALLOWNCETEMP,
        /// YTDTEMP and ALLOCATETEMP2 tables. ConvertCur is the EXCODE used to look up
        /// SourceConvertedExrate, and bWithTrans is handed to every OpenTable call. ErrMsg is
        /// copied from DbConn when the main query fails.
        /// </summary>
        public bool GetData(ref DbConnect DbConn, bool bWithTrans, Lorrerex.eSolution.ePayroll.Class.PayhisProfileItem itemPayhistory, string ConvertCur, string sTableName)
        {
            bool bResult;

            // The first four characters of PeriodFrom serve as the year for allowance
            // descriptions; for example "202403" gives "2024". A PeriodFrom shorter than four
            // characters makes Substring throw before any query runs.
            string strYear = itemPayhistory.PeriodFrom.Substring(0, 4);


            // The outer SELECT * FROM ( opens a derived table that is closed, named A and ordered
            // only at the end of the second select. Each encrypted amount column goes through
            // Query.Decrypt with the session's IsEncrypt flag, and its text replaces the plain
            // column name. SourceAmt takes CV_AMT_EE for BASIC and CV_AMT_ER for SDF; any other
            // pay code gives NULL. Rows are kept only when an employee or employer amount and a
            // converted amount are non-zero.
            string sqlCmd =
                "SELECT * FROM (select RTRIM(B.COMPANY) COMPANY,RTRIM(B.PERIOD) PERIOD,CYCLE,RTRIM(P_HTRX.DEPARTMENT) DEPARTMENT,\r\n"
            + "RTRIM(P_HTRX.COSTCENTER) COSTCENTER,RTRIM(EMPLOYEE.EMP_NO) EMP_NO,RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME,RTRIM(P_HTRX.PAYCODE) PAYCODE,\r\n"
            + "SCURR_CODE 'SourceCur',FCURR_CODE 'TransactCur'," + Query.Decrypt("AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt).ToString() + " 'TransactAmt',\r\n"
            + "EXCHANGE_RATE 'TransactSourceExrate',(select EX_RATE FROM EXRATE WHERE PERIOD=B.Period and CURR=P_HTRX.SCURR_CODE and EXCODE='" + EscapeSqlLiteral(ConvertCur) + "') 'SourceConvertedExrate',\r\n"
            + "case when PAYCODE='BASIC' THEN CV_AMT_EE \r\n"
            + "     when PAYCODE='SDF' THEN CV_AMT_ER \r\n"
            + "     when PAYCODE='' THEN NULL END 'SourceAmt',RTRIM(B.OCCUPATION) OCCUPATION, P_HTRX.FREQUENCY, " + Query.Decrypt("P_HTRX.AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt).ToString() + " AMT_EE, " + Query.Decrypt("P_HTRX.AMT_ER", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt).ToString() + " AMT_ER, P_HTRX.CATEGORY, " + Query.Decrypt("P_HTRX.HOURLYRATE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt).ToString() + " HOURLYRATE, " + Query.Decrypt("RATE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt).ToString() + " RATE, RTRIM(B.DIVISION) DIVISION, RTRIM(B.SECTION) SECTION, RTRIM(EMPLOYEE.NATIONAL_CODE) NATIONAL_CODE from P_HTRX,EMPSERV B,EMPLOYEE where P_HTRX.EMPCODE=B.EMP_NO and P_HTRX.EMPCODE=EMPLOYEE.EMP_NO and B.EMP_NO=EMPLOYEE.EMP_NO "
            + "and P_HTRX.PERIOD=B.PERIOD and B.PERIOD between '" + EscapeSqlLiteral(itemPayhistory.PeriodFrom) + "' and '" + EscapeSqlLiteral(itemPayhistory.PeriodTo) + "' "
            + "and Cycle in ('" + EscapeSqlLiteral(itemPayhistory.Cycle) + "') "
            + "and (" + Query.Decrypt("P_HTRX.AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt).ToString() + " <> 0 OR " + Query.Decrypt("P_HTRX.AMT_ER", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt).ToString() + " <> 0) "
            + "\r\nand (" + Query.Decrypt("CV_AMT_EE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt).ToString() + " <> 0 OR " + Query.Decrypt("CV_AMT_ER", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt).ToString() + " <> 0) ";

            // TRIAL_RUN <> 'T' alone would drop rows whose TRIAL_RUN is NULL, because a comparison
            // with NULL is not true in SQL. The IS NULL test keeps those rows while rows flagged T
            // are excluded.
            sqlCmd += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";

            // ReportEngine's fixed pay-code exclusion is applied to P_HTRX.PAYCODE in this first
            // select only; the second select has no such filter.
            sqlCmd += ReportEngine.ExcludeFixedPayCodeFromQuery("P_HTRX", "PAYCODE");

            //Employee
            string hiddenSalary = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // Both values come from the EPayrollToken in the ASP.NET session, so the method needs
            // HttpContext.Current with that token present; otherwise reading a property of the
            // cast result throws. The hidden-salary flag and WQUERY text are reused for all three
            // queries.
            string wquery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // Flag Y appends a fixed EMP_NO condition to this select, and flag Q removes every
            // employee that the session's WQUERY condition selects from EMPLOYEE. Any other flag
            // value adds neither filter. The same pair of checks is repeated for the second select
            // and the YTD query.
            if (hiddenSalary == "Y")
            {
                sqlCmd += " and EMPLOYEE.EMP_NO='' ";
            }
            if (hiddenSalary == "Q")
            {
                sqlCmd += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ") ";
            }

            // The XQuery and UQuery texts from ReportEngine are appended to each of the three
            // queries in the same position, after the hidden-salary filters.
            sqlCmd += ReportEngine.XQuery();
            sqlCmd += ReportEngine.UQuery();

            // The token's employee parameter text is appended only when it is not empty. The
            // second select uses QueryParamTRX instead, and the YTD query again uses
            // QueryParamEMP.
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "") sqlCmd += ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;


            //backpayment
            sqlCmd += " UNION ALL "
            + "select RTRIM(B.COMPANY) COMPANY, RTRIM(B.PERIOD) PERIOD, CYCLE, RTRIM(P_HTRX.DEPARTMENT) DEPARTMENT, RTRIM(P_HTRX.COSTCENTER) COSTCENTER, RTRIM(EMPLOYEE.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME, RTRIM(P_HTRX.PAYCODE) PAYCODE, "
            + "NULL 'SourceCur', NULL 'TransactCur', NULL 'TransactAmt', NULL 'TransactSourceExrate', NULL 'SourceConvertedExrate', NULL 'SourceAmt', "
            + "(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY='OCU' AND CODE=B.OCCUPATION) OCCUPATION, '0' FREQUENCY, '0' AMT_EE, '0' AMT_ER, P_HTRX.CATEGORY, RTRIM("
            + Query.Decrypt("P_HTRX.HOURLYRATE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt).ToString() + ") HOURLYRATE, RTRIM(" + Query.Decrypt("RATE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt).ToString() + " ) RATE, RTRIM(B.DIVISION) DIVISION, RTRIM(B.SECTION) SECTION, RTRIM(EMPLOYEE.NATIONAL_CODE) NATIONAL_CODE from P_HTRX,EMPSERV B,EMPLOYEE where P_HTRX.EMPCODE=B.EMP_NO and P_HTRX.EMPCODE=EMPLOYEE.EMP_NO "
            + "and B.EMP_NO=EMPLOYEE.EMP_NO "
            + "and P_HTRX.PERIOD=B.PERIOD and B.PERIOD between '" + EscapeSqlLiteral(itemPayhistory.PeriodFrom) + "' and '" + EscapeSqlLiteral(itemPayhistory.PeriodTo) + "' "
            + "and Cycle in ('" + EscapeSqlLiteral(itemPayhistory.Cycle) + "') ";

            // The second select returns the same column list with several changes. The currency
            // columns are NULL, FREQUENCY, AMT_EE and AMT_ER are the text '0', and OCCUPATION is
            // replaced by its description from CODE category OCU. The pay-code condition appended
            // at the close limits it to OT1.0C, so its rows carry zero hours and amounts but a
            // decrypted RATE and HOURLYRATE. Unlike the first select, it has no non-zero amount
            // test and no fixed pay-code exclusion.
            sqlCmd += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";


            if (hiddenSalary == "Y")
            {
                sqlCmd += " and EMPLOYEE.EMP_NO='' ";
            }
            if (hiddenSalary == "Q")
            {
                sqlCmd += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ") ";
            }

            sqlCmd += ReportEngine.XQuery();
            sqlCmd += ReportEngine.UQuery();

            // QueryParamTRX rather than QueryParamEMP is appended to the second select when it is
            // not empty.
            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") sqlCmd += ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            // Closes derived table A and sorts the combined rows by EMP_NO, then PAYCODE. All
            // periods of one employee therefore arrive together in the loop below, ordered by pay
            // code, and BackPay sees them in that order.
            sqlCmd += " AND PAYCODE='OT1.0C')A ORDER BY A.EMP_NO, A.PAYCODE";

            // The combined rows are loaded into the Temp table of DbConn's dataset, which the rest
            // of the method reads by name.
            bResult = DbConn.OpenTable(sqlCmd, bWithTrans, "Temp");
            // A failed open records the error and returns false, so the Select calls below can
            // rely on a "Temp" table being present.
            if (bResult == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // These flags record whether any Temp row at all carries each overtime code. When a
            // code is absent, every non-CPFEMP pay item adds a zero-amount placeholder row for it
            // per allocation row, so the label still appears in the output.
            bool cont_ExistOT1 = true;
            bool cont_ExistOT15 = true;
            bool cont_ExistOT2 = true;

            DataRow[] r = null;

            // Select with a filter expression returns the matching rows, and only their count is
            // used. The test covers the whole result, not each employee, so an OT1.5C row for one
            // employee suppresses the OT1.5C placeholders for all others.
            r = DbConn.dbDataSet.Tables["Temp"].Select("PAYCODE = 'OT1.0C'");
            if (r.Length == 0) cont_ExistOT1 = false;
            r = DbConn.dbDataSet.Tables["Temp"].Select("PAYCODE = 'OT1.5C'");
            if (r.Length == 0) cont_ExistOT15 = false;
            r = DbConn.dbDataSet.Tables["Temp"].Select("PAYCODE = 'OT2.0C'");
            if (r.Length == 0) cont_ExistOT2 = false;

            // dt collects every output row in insertion order, and its 16 columns become the
            // schema of the returned table. AMOUNT is the only numeric column and holds money,
            // hours, rates or head-count fractions depending on the label.
            DataTable dt = new DataTable();
            dt.Columns.Add("DIVISION", typeof(string));
            dt.Columns.Add("PERIOD", typeof(string));
            dt.Columns.Add("SECTION", typeof(string));
            dt.Columns.Add("COMPANY", typeof(string));
            dt.Columns.Add("DEPARTMENT", typeof(string));
            dt.Columns.Add("COST_CENTRE", typeof(string));
            dt.Columns.Add("OCCUPATION", typeof(string));
            dt.Columns.Add("EMP_NO", typeof(string));
            dt.Columns.Add("EMP_NAME", typeof(string));
            dt.Columns.Add("PAYCODE", typeof(string));
            dt.Columns.Add("AMOUNT", typeof(double));
            dt.Columns.Add("CYCLE", typeof(string));
            dt.Columns.Add("CATEGORY", typeof(string));
            dt.Columns.Add("GLCODE", typeof(string));
            dt.Columns.Add("Allow_Code", typeof(string));
            dt.Columns.Add("NATIONAL_CODE", typeof(string));

            DataRow row = null;
            HashSet<string> headCounted = new HashSet<string>();
            // ParamOut holds the numeric prefix of the label built for the current pay item.
            int ParamOut = 0;
            // ParamErrorLoc is shared by reference with every BackPay call and is added to ErrMsg
            // when a back-pay lookup fails.
            string ParamErrorLoc = "";
            // The back-pay grouping table is read once before the loop and handed to every BackPay
            // call. A null result stops the method only when ErrMsg is also set.
            DataTable BackPayGrouping = BackPay_GetGroupExcludeFrom(ref DbConn);
            if (BackPayGrouping == null && !string.IsNullOrEmpty(ErrMsg)) return false;

            // i is the loop counter, but it is passed by reference into BackPay, so BackPay can
            // move it and change which rows the loop visits next.
            for (int i = 0; i < DbConn.dbDataSet.Tables["Temp"].Rows.Count; i++)
            {
                DataRow r1 = DbConn.dbDataSet.Tables["Temp"].Rows[i];
                // The code is trimmed before every comparison below, while the output columns take
                // the r1 values as the query returned them.
                string strPaycode = r1["PAYCODE"].ToString().Trim();

                // BackPay runs for every Temp row before the skip tests below, so codes that
                // produce no output row here still reach it.
                BackPay(ref DbConn, ref i, ref ParamErrorLoc, r1, ref dt, BackPayGrouping);
                // These twelve codes are never turned into output rows. The test is an exact,
                // case-sensitive match on the trimmed code.
                if (strPaycode == "VOLCPF" || strPaycode == "HOURLY_RATE" || strPaycode == "NPL_AMT" || strPaycode == "ABSENT_AMT" || strPaycode == "BASICNVC" || strPaycode == "LATENESS_AMT" || strPaycode == "ANLV_YTD" || strPaycode == "TOTAL_NPL" || strPaycode == "DAILY_RATE" || strPaycode == "BANKAMT" || strPaycode == "CASHAMT" || strPaycode == "CHEQAMT")
                {
                    continue;
                }

                // Codes longer than five characters whose first five letters read TOTAL in any
                // case are skipped, apart from TOTAL_ALLOWANCE and TOTAL_DEDUCTION. For example
                // TOTALOT is skipped, while a code of exactly TOTAL is kept because its length is
                // not above five.
                if (strPaycode.Length > 5 && strPaycode.Substring(0, 5).ToUpper() == "TOTAL" && strPaycode != "TOTAL_ALLOWANCE" && strPaycode != "TOTAL_DEDUCTION" && strPaycode!="OTAMT" )
                {
                    continue;
                }

                // Output rows are built only when Printby is "1". For any other value nothing is
                // added in this loop or in the YTD loop, so the result holds only the rows that
                // BackPay adds.
                if (itemPayhistory.Printby == "1")
                {
                    // ALLOCATETEMP is refilled with the COSTCTR rows for this employee and period
                    // on every item. Each allocation row carries the DEPARTMENT, COST_CENTRE and
                    // D_PERCENT used to split the item's value.
                    string sqlCmdPivot = "select * from COSTCTR where EMPCODE='" + EscapeSqlLiteral(r1["EMP_NO"].ToString().Trim()) + "' and PERIOD='" + EscapeSqlLiteral(r1["PERIOD"].ToString().Trim()) + "'";
                    bResult = DbConn.OpenTable(sqlCmdPivot, bWithTrans, "ALLOCATETEMP");
                    // A failed allocation query ends the method with false, without copying
                    // DbConn.ErrMsg into ErrMsg as the main query does.
                    if (bResult == false) return false;

                    // An item whose employee has no allocation rows for the period is skipped
                    // entirely, including its head-count row, because nothing can be assigned to a
                    // cost centre.
                    if (DbConn.dbDataSet.Tables["ALLOCATETEMP"].Rows.Count == 0)
                    {
                        continue;
                    }
                    // Add returns true only for the first item of an employee and period that gets
                    // this far, after the skip filters and the allocation check. A skipped earlier
                    // item therefore does not use up the key. The key joins EMP_NO and PERIOD with
                    // a bar, for example E01|202403.
                    bool addHeadCount = headCounted.Add(r1["EMP_NO"].ToString().Trim() + "|" + r1["PERIOD"].ToString().Trim());
                    for (int j = 0; j < DbConn.dbDataSet.Tables["ALLOCATETEMP"].Rows.Count; j++)
                    {
                        DataRow r2 = DbConn.dbDataSet.Tables["ALLOCATETEMP"].Rows[j];

                        if (addHeadCount)
                        {
                            row = dt.NewRow();
                            row["DIVISION"] = r1["DIVISION"].ToString();
                            row["PERIOD"] = r1["PERIOD"].ToString();
                            row["SECTION"] = r1["SECTION"].ToString();
                            row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                            row["COMPANY"] = r1["COMPANY"].ToString();
                            row["EMP_NO"] = r1["EMP_NO"].ToString();
                            row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                            row["PAYCODE"] = "9995-Head Count";
                            row["DEPARTMENT"] = r2["DEPARTMENT"].ToString();
                            row["COST_CENTRE"] = r2["COST_CENTRE"].ToString();
                            // A head-count row is written for each allocation row on the first
                            // pay item of an employee and period, holding the percentage as a
                            // fraction. For example, D_PERCENT 60 gives 0.6, so the employee
                            // contributes 0.6 at that cost centre when summed.
                            row["AMOUNT"] = (double.Parse(r2["D_PERCENT"].ToString()) / 100);
                            row["CYCLE"] = r1["CYCLE"].ToString();
                            row["CATEGORY"] = r1["CATEGORY"].ToString();
                            // AMOUNT is turned into text and back into a decimal for GetGLCode;
                            // both conversions use the current culture, so the value survives the
                            // round trip.
                            row["GLCODE"] = GetGLCode(ref DbConn, row["CATEGORY"].ToString(), Convert.ToDecimal(row["AMOUNT"].ToString()), strPaycode);
                            row["Allow_Code"] = "";
                            row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                            dt.Rows.Add(row);
                        }

                        // CPFEMP items skip this branch and are split into employee and employer
                        // rows further down. Every other code gets one labelled amount row per
                        // allocation row, plus any extra rows its code calls for.
                        if (strPaycode != "CPFEMP")
                        {
                            // The label prefix is fixed for six codes: BASIC 1000, GROSS_WAGE
                            // 3000, NETT_WAGE 5500, CPF_WAGE 6500, SDF 7000 and FWL 7500. Because
                            // the final sort is on PAYCODE text, the prefix decides where a label
                            // falls in the output.
                            if (strPaycode == "BASIC") ParamOut = 1000;
                            else if (strPaycode == "GROSS_WAGE")
                                ParamOut = 3000;
                            else if (strPaycode == "NETT_WAGE")
                                ParamOut = 5500;
                            else if (strPaycode == "CPF_WAGE")
                                ParamOut = 6500;
                            else if (strPaycode == "SDF")
                                ParamOut = 7000;
                            else if (strPaycode == "FWL")
                                ParamOut = 7500;
                            else
                            {
                                // Any other code is looked up in ALLOWNCE for the year taken from
                                // PeriodFrom. The lookup is repeated for each allocation row of
                                // the item, and its OpenTable result is not checked.
                                string tm_Prc = itemPayhistory.PeriodFrom.Substring(0, 4);
                                string sqlCmdAlw = "select RTRIM(ALLOW_CODE) ALLOW_CODE, RTRIM(IS_TAX) IS_TAX, RTRIM(ID) ID from ALLOWNCE where ALLOW_CODE='" + EscapeSqlLiteral(strPaycode) + "' and [YEAR]='" + EscapeSqlLiteral(tm_Prc) + "'";
                                DbConn.OpenTable(sqlCmdAlw, bWithTrans, "ALLOWNCETEMP");


                                if (DbConn.dbDataSet.Tables["ALLOWNCETEMP"].Rows.Count > 0)
                                {
                                    DataRow r3 = DbConn.dbDataSet.Tables["ALLOWNCETEMP"].Rows[0];
                                    // A taxable allowance (IS_TAX of 1 or more) is numbered ID
                                    // plus 2000, and a non-taxable one (IS_TAX 0) ID plus 4000;
                                    // for example ID 15 gives 2015 or 4015. IS_TAX and ID must
                                    // parse as integers, otherwise int.Parse throws.
                                    if (int.Parse(r3["IS_TAX"].ToString()) >= 1)
                                    {
                                        ParamOut = int.Parse(r3["ID"].ToString()) + 2000;
                                    }
                                    else if (int.Parse(r3["IS_TAX"].ToString()) == 0)
                                    {
                                        ParamOut = int.Parse(r3["ID"].ToString()) + 4000;
                                    }
                                }
                                else
                                {
                                    // A code with no ALLOWNCE row for that year gets the prefix
                                    // 9000.
                                    ParamOut = 9000;
                                }
                            }

                            row = dt.NewRow();
                            row["DIVISION"] = r1["DIVISION"].ToString();
                            row["PERIOD"] = r1["PERIOD"].ToString();
                            row["SECTION"] = r1["SECTION"].ToString();
                            row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                            row["COMPANY"] = r1["COMPANY"].ToString();
                            row["EMP_NO"] = r1["EMP_NO"].ToString();
                            row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                            // The label is the prefix, a hyphen, then the description
                            // GetAllownceDescription returns for the code and the year in strYear;
                            // for example 2015- followed by that description.
                            row["PAYCODE"] = ParamOut.ToString() + "-" + GetAllownceDescription(ref DbConn, strPaycode, strYear);
                            row["DEPARTMENT"] = r2["DEPARTMENT"].ToString();
                            row["COST_CENTRE"] = r2["COST_CENTRE"].ToString();
                            // SDF is split from the employer amount and every other code from the
                            // employee amount, each multiplied by D_PERCENT over 100. For example
                            // AMT_EE 3000 with D_PERCENT 40 gives 1200 at that cost centre. A NULL
                            // amount reaches double.Parse as an empty string and throws.
                            if (strPaycode == "SDF")
                            {
                                row["AMOUNT"] = (double.Parse(r1["AMT_ER"].ToString()) * double.Parse(r2["D_PERCENT"].ToString()) / 100);
                            }
                            if (strPaycode != "SDF")
                            {
                                row["AMOUNT"] = (double.Parse(r1["AMT_EE"].ToString()) * double.Parse(r2["D_PERCENT"].ToString()) / 100);
                            }
                            row["CYCLE"] = r1["CYCLE"].ToString();
                            row["CATEGORY"] = r1["CATEGORY"].ToString();
                            row["GLCODE"] = GetGLCode(ref DbConn, row["CATEGORY"].ToString(), Convert.ToDecimal(row["AMOUNT"].ToString()), strPaycode);
                            // Allow_Code here is whatever CheckAllowCode returns for the source
                            // pay code, while the extra rows below set it to fixed text.
                            row["Allow_Code"] = CheckAllowCode(strPaycode);
                            row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                            dt.Rows.Add(row);

                            // BASIC adds a working-day row per allocation row, splitting FREQUENCY
                            // by D_PERCENT; for example 22 days at 50 percent gives 11.
                            if (strPaycode == "BASIC")
                            {
                                row = dt.NewRow();
                                row["DIVISION"] = r1["DIVISION"].ToString();
                                row["PERIOD"] = r1["PERIOD"].ToString();
                                row["SECTION"] = r1["SECTION"].ToString();
                                row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                                row["COMPANY"] = r1["COMPANY"].ToString();
                                row["EMP_NO"] = r1["EMP_NO"].ToString();
                                row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                                row["PAYCODE"] = "9990-Working Day";
                                row["DEPARTMENT"] = r2["DEPARTMENT"].ToString();
                                row["COST_CENTRE"] = r2["COST_CENTRE"].ToString();
                                row["AMOUNT"] = (double.Parse(r1["FREQUENCY"].ToString()) * double.Parse(r2["D_PERCENT"].ToString()) / 100);
                                row["CYCLE"] = r1["CYCLE"].ToString();
                                row["CATEGORY"] = r1["CATEGORY"].ToString();
                                row["GLCODE"] = GetGLCode(ref DbConn, row["CATEGORY"].ToString(), Convert.ToDecimal(row["AMOUNT"].ToString()), strPaycode);
                                row["Allow_Code"] = "";
                                row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                                dt.Rows.Add(row);


                                // The rate and frequency rows use the pay-history department and
                                // cost centre and the full, unsplit value. They are added only with
                                // the first allocation row.
                                if (j == 0)
                                {
                                row = dt.NewRow();
                                row["DIVISION"] = r1["DIVISION"].ToString();
                                row["PERIOD"] = r1["PERIOD"].ToString();
                                row["SECTION"] = r1["SECTION"].ToString();
                                row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                                row["COMPANY"] = r1["COMPANY"].ToString();
                                row["DEPARTMENT"] = r1["DEPARTMENT"].ToString();
                                row["COST_CENTRE"] = r1["COSTCENTER"].ToString();
                                row["EMP_NO"] = r1["EMP_NO"].ToString();
                                row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                                row["PAYCODE"] = "GrossRate";
                                row["AMOUNT"] = double.Parse(r1["HOURLYRATE"].ToString());
                                row["CATEGORY"] = r1["CATEGORY"].ToString();
                                row["GLCODE"] = GetGLCode(ref DbConn, row["CATEGORY"].ToString(), Convert.ToDecimal(row["AMOUNT"].ToString()), strPaycode);
                                row["Allow_Code"] = "GrossRate";
                                row["CYCLE"] = r1["CYCLE"].ToString().Trim();
                                row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                                dt.Rows.Add(row);

                                row = dt.NewRow();
                                row["DIVISION"] = r1["DIVISION"].ToString();
                                row["PERIOD"] = r1["PERIOD"].ToString();
                                row["SECTION"] = r1["SECTION"].ToString();
                                row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                                row["COMPANY"] = r1["COMPANY"].ToString();
                                row["DEPARTMENT"] = r1["DEPARTMENT"].ToString();
                                row["COST_CENTRE"] = r1["COSTCENTER"].ToString();
                                row["EMP_NO"] = r1["EMP_NO"].ToString();
                                row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                                row["PAYCODE"] = "Normal (freq)";
                                row["AMOUNT"] = double.Parse(r1["FREQUENCY"].ToString());
                                row["CATEGORY"] = r1["CATEGORY"].ToString();
                                row["GLCODE"] = GetGLCode(ref DbConn, row["CATEGORY"].ToString(), Convert.ToDecimal(row["AMOUNT"].ToString()), strPaycode);
                                row["Allow_Code"] = "BASIC";
                                row["CYCLE"] = r1["CYCLE"].ToString().Trim();
                                row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                                dt.Rows.Add(row);
                                }
                            }

                            // The overtime hour rows carry FREQUENCY as hours, unsplit, and are
                            // tagged with the source pay code in Allow_Code. Like the rate rows,
                            // they are added only with the first allocation row.
                            if (strPaycode == "OT1.5C" && j == 0)
                            {
                                row = dt.NewRow();
                                row["DIVISION"] = r1["DIVISION"].ToString();
                                row["PERIOD"] = r1["PERIOD"].ToString();
                                row["SECTION"] = r1["SECTION"].ToString();
                                row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                                row["COMPANY"] = r1["COMPANY"].ToString();
                                row["DEPARTMENT"] = r1["DEPARTMENT"].ToString();
                                row["COST_CENTRE"] = r1["COSTCENTER"].ToString();
                                row["EMP_NO"] = r1["EMP_NO"].ToString();
                                row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                                row["PAYCODE"] = "OTX1.5 (HR)";
                                row["AMOUNT"] = double.Parse(r1["FREQUENCY"].ToString());
                                row["CATEGORY"] = r1["CATEGORY"].ToString();
                                row["GLCODE"] = GetGLCode(ref DbConn, row["CATEGORY"].ToString(), Convert.ToDecimal(row["AMOUNT"].ToString()), strPaycode);
                                row["Allow_Code"] = "OT1.5C";
                                row["CYCLE"] = r1["CYCLE"].ToString().Trim();
                                row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                                dt.Rows.Add(row);
                            }
                            if (strPaycode == "OT2.0C" && j == 0)
                            {
                                row = dt.NewRow();
                                row["DIVISION"] = r1["DIVISION"].ToString();
                                row["PERIOD"] = r1["PERIOD"].ToString();
                                row["SECTION"] = r1["SECTION"].ToString();
                                row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                                row["COMPANY"] = r1["COMPANY"].ToString();
                                row["DEPARTMENT"] = r1["DEPARTMENT"].ToString();
                                row["COST_CENTRE"] = r1["COSTCENTER"].ToString();
                                row["EMP_NO"] = r1["EMP_NO"].ToString();
                                row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                                row["PAYCODE"] = "OTX2.0 (HR)";
                                row["AMOUNT"] = double.Parse(r1["FREQUENCY"].ToString());
                                row["CATEGORY"] = r1["CATEGORY"].ToString();
                                row["GLCODE"] = GetGLCode(ref DbConn, row["CATEGORY"].ToString(), Convert.ToDecimal(row["AMOUNT"].ToString()), strPaycode);
                                row["Allow_Code"] = "OT2.0C";
                                row["CYCLE"] = r1["CYCLE"].ToString().Trim();
                                row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                                dt.Rows.Add(row);
                            }

                            // OT1.0C adds two unsplit rows with the first allocation row: PH
                            // carrying FREQUENCY and BasicRate carrying the decrypted RATE. Rows
                            // from the second select are OT1.0C with FREQUENCY '0', so when they
                            // pass the same checks they add a PH row of zero alongside their
                            // BasicRate.
                            if (strPaycode == "OT1.0C" && j == 0)
                            {
                                row = dt.NewRow();
                                row["DIVISION"] = r1["DIVISION"].ToString();
                                row["PERIOD"] = r1["PERIOD"].ToString();
                                row["SECTION"] = r1["SECTION"].ToString();
                                row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                                row["COMPANY"] = r1["COMPANY"].ToString();
                                row["DEPARTMENT"] = r1["DEPARTMENT"].ToString();
                                row["COST_CENTRE"] = r1["COSTCENTER"].ToString();
                                row["EMP_NO"] = r1["EMP_NO"].ToString();
                                row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                                row["PAYCODE"] = "PH";
                                row["AMOUNT"] = double.Parse(r1["FREQUENCY"].ToString());
                                row["CATEGORY"] = r1["CATEGORY"].ToString();
                                row["GLCODE"] = GetGLCode(ref DbConn, row["CATEGORY"].ToString(), Convert.ToDecimal(row["AMOUNT"].ToString()), strPaycode);
                                row["Allow_Code"] = "OT1.0C";
                                row["CYCLE"] = r1["CYCLE"].ToString().Trim();
                                row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                                dt.Rows.Add(row);


                                row = dt.NewRow();
                                row["DIVISION"] = r1["DIVISION"].ToString();
                                row["PERIOD"] = r1["PERIOD"].ToString();
                                row["SECTION"] = r1["SECTION"].ToString();
                                row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                                row["COMPANY"] = r1["COMPANY"].ToString();
                                row["DEPARTMENT"] = r1["DEPARTMENT"].ToString();
                                row["COST_CENTRE"] = r1["COSTCENTER"].ToString();
                                row["EMP_NO"] = r1["EMP_NO"].ToString();
                                row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                                row["PAYCODE"] = "BasicRate";
                                row["AMOUNT"] = double.Parse(r1["RATE"].ToString());
                                row["CATEGORY"] = r1["CATEGORY"].ToString();
                                row["GLCODE"] = GetGLCode(ref DbConn, row["CATEGORY"].ToString(), Convert.ToDecimal(row["AMOUNT"].ToString()), strPaycode);
                                row["Allow_Code"] = "BasicRate";
                                row["CYCLE"] = r1["CYCLE"].ToString().Trim();
                                row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                                dt.Rows.Add(row);

                            }



                            // When a back-payment group exists for the code, one extra row is
                            // written under the group name with the full AMT_EE. Like the rate
                            // rows, it is added only with the first allocation row.
                            DataTable bp_dt = BackPay_GetByPayCode(ref DbConn, strPaycode);
                            // A null result with ErrMsg set ends the method with false, after the
                            // location text in ParamErrorLoc and the pay code have been added to
                            // ErrMsg.
                            if (bp_dt == null && !string.IsNullOrEmpty(ErrMsg))
                            {
                                ErrMsg += ParamErrorLoc + ".  " + strPaycode + ".  " + ErrMsg;
                                return false;
                            }
                            // Only the first row of the back-pay result is read. The GL code for
                            // this row is still looked up with the source pay code, not the group
                            // name.
                            if (bp_dt.Rows.Count > 0 && j == 0)
                            {
                                row = dt.NewRow();
                                row["DIVISION"] = r1["DIVISION"].ToString();
                                row["PERIOD"] = r1["PERIOD"].ToString();
                                row["SECTION"] = r1["SECTION"].ToString();
                                row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                                row["COMPANY"] = r1["COMPANY"].ToString();
                                row["DEPARTMENT"] = r1["DEPARTMENT"].ToString();
                                row["COST_CENTRE"] = r1["COSTCENTER"].ToString();
                                row["EMP_NO"] = r1["EMP_NO"].ToString();
                                row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                                row["PAYCODE"] = bp_dt.Rows[0]["GROUP"].ToString();
                                row["AMOUNT"] = double.Parse(r1["AMT_EE"].ToString());
                                row["CATEGORY"] = r1["CATEGORY"].ToString();
                                row["GLCODE"] = GetGLCode(ref DbConn, row["CATEGORY"].ToString(), Convert.ToDecimal(row["AMOUNT"].ToString()), strPaycode);
                                row["Allow_Code"] = bp_dt.Rows[0]["GROUP"].ToString();
                                row["CYCLE"] = r1["CYCLE"].ToString().Trim();
                                row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                                dt.Rows.Add(row);

                            }

                            // The placeholders have amount 0 and an empty GLCODE with no GetGLCode
                            // lookup, and they use the pay-history department and cost centre.
                            // They are added for every allocation row of every non-CPFEMP item,
                            // not only the first, so several identical zero rows can appear; they
                            // add nothing to a summed total.
                            if (!cont_ExistOT1)
                            {
                                row = dt.NewRow();
                                row["DIVISION"] = r1["DIVISION"].ToString();
                                row["PERIOD"] = r1["PERIOD"].ToString();
                                row["SECTION"] = r1["SECTION"].ToString();
                                row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                                row["COMPANY"] = r1["COMPANY"].ToString();
                                row["DEPARTMENT"] = r1["DEPARTMENT"].ToString();
                                row["COST_CENTRE"] = r1["COSTCENTER"].ToString();
                                row["EMP_NO"] = r1["EMP_NO"].ToString();
                                row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                                row["PAYCODE"] = "OT1.0C (HR)";
                                row["AMOUNT"] = 0;
                                row["CATEGORY"] = r1["CATEGORY"].ToString();
                                row["GLCODE"] = "";
                                row["Allow_Code"] = "OT1.0C";
                                row["CYCLE"] = r1["CYCLE"].ToString().Trim();
                                row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                                dt.Rows.Add(row);
                            }
                            if (!cont_ExistOT15)
                            {
                                row = dt.NewRow();
                                row["DIVISION"] = r1["DIVISION"].ToString();
                                row["PERIOD"] = r1["PERIOD"].ToString();
                                row["SECTION"] = r1["SECTION"].ToString();
                                row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                                row["COMPANY"] = r1["COMPANY"].ToString();
                                row["DEPARTMENT"] = r1["DEPARTMENT"].ToString();
                                row["COST_CENTRE"] = r1["COSTCENTER"].ToString();
                                row["EMP_NO"] = r1["EMP_NO"].ToString();
                                row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                                row["PAYCODE"] = "OT1.5C (HR)";
                                row["AMOUNT"] = 0;
                                row["CATEGORY"] = r1["CATEGORY"].ToString();
                                row["GLCODE"] = "";
                                row["Allow_Code"] = "OT1.5C";
                                row["CYCLE"] = r1["CYCLE"].ToString().Trim();
                                row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                                dt.Rows.Add(row);
                            }

                            if (!cont_ExistOT2)
                            {
                                row = dt.NewRow();
                                row["DIVISION"] = r1["DIVISION"].ToString();
                                row["PERIOD"] = r1["PERIOD"].ToString();
                                row["SECTION"] = r1["SECTION"].ToString();
                                row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                                row["COMPANY"] = r1["COMPANY"].ToString();
                                row["DEPARTMENT"] = r1["DEPARTMENT"].ToString();
                                row["COST_CENTRE"] = r1["COSTCENTER"].ToString();
                                row["EMP_NO"] = r1["EMP_NO"].ToString();
                                row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                                row["PAYCODE"] = "OT2.0C (HR)";
                                row["AMOUNT"] = 0;
                                row["CATEGORY"] = r1["CATEGORY"].ToString();
                                row["GLCODE"] = "";
                                row["Allow_Code"] = "OT2.0C";
                                row["CYCLE"] = r1["CYCLE"].ToString().Trim();
                                row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                                dt.Rows.Add(row);
                            }
                        }

                        // CPFEMP produces two split rows per allocation row: the employee share
                        // from AMT_EE under 5000 and the employer share from AMT_ER under 6000.
                        // For example AMT_ER 850 at D_PERCENT 60 gives 510.
                        if (strPaycode == "CPFEMP")
                        {
                            row = dt.NewRow();
                            row["DIVISION"] = r1["DIVISION"].ToString();
                            row["PERIOD"] = r1["PERIOD"].ToString();
                            row["SECTION"] = r1["SECTION"].ToString();
                            row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                            row["COMPANY"] = r1["COMPANY"].ToString();
                            row["EMP_NO"] = r1["EMP_NO"].ToString();
                            row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                            // The label reads JHT instead of CPF only when EPayrollSession.Country
                            // is exactly INDONESIA. The 5000 and 6000 prefixes stay the same
                            // either way.
                            row["PAYCODE"] = Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "INDONESIA" ? "5000-Employee JHT" : "5000-Employee CPF";
                            row["DEPARTMENT"] = r2["DEPARTMENT"].ToString();
                            row["COST_CENTRE"] = r2["COST_CENTRE"].ToString();
                            row["AMOUNT"] = (double.Parse(r1["AMT_EE"].ToString()) * double.Parse(r2["D_PERCENT"].ToString()) / 100);
                            row["CYCLE"] = r1["CYCLE"].ToString();
                            row["CATEGORY"] = r1["CATEGORY"].ToString();
                            row["GLCODE"] = GetGLCode(ref DbConn, row["CATEGORY"].ToString(), Convert.ToDecimal(row["AMOUNT"].ToString()), strPaycode);
                            // CheckAllowCode receives CPFEMPEE and CPFEMPER rather than the source
                            // code, so each of the two rows gets its Allow_Code looked up under
                            // its own name.
                            row["Allow_Code"] = CheckAllowCode("CPFEMPEE");
                            row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                            dt.Rows.Add(row);

                            row = dt.NewRow();
                            row["DIVISION"] = r1["DIVISION"].ToString();
                            row["PERIOD"] = r1["PERIOD"].ToString();
                            row["SECTION"] = r1["SECTION"].ToString();
                            row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                            row["COMPANY"] = r1["COMPANY"].ToString();
                            row["EMP_NO"] = r1["EMP_NO"].ToString();
                            row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                            row["PAYCODE"] = Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "INDONESIA" ? "6000-Employer JHT" : "6000-Employer CPF";
                            row["DEPARTMENT"] = r2["DEPARTMENT"].ToString();
                            row["COST_CENTRE"] = r2["COST_CENTRE"].ToString();
                            row["AMOUNT"] = (double.Parse(r1["AMT_ER"].ToString()) * double.Parse(r2["D_PERCENT"].ToString()) / 100);
                            row["CYCLE"] = r1["CYCLE"].ToString();
                            row["CATEGORY"] = r1["CATEGORY"].ToString();
                            row["GLCODE"] = GetGLCode(ref DbConn, row["CATEGORY"].ToString(), Convert.ToDecimal(row["AMOUNT"].ToString()), strPaycode);
                            row["Allow_Code"] = CheckAllowCode("CPFEMPER");
                            row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                            dt.Rows.Add(row);
                        }
                    }
                }
            }
            // The last employee is settled once all of his rows are in dt.
            int iLast = DbConn.dbDataSet.Tables["Temp"].Rows.Count;
            // iLast equals the row count, one past the last index, and is passed with the last
            // Temp row. The call is skipped when Temp is empty, since Rows[iLast - 1] would not
            // exist.
            if (iLast > 0) BackPay(ref DbConn, ref iLast, ref ParamErrorLoc, DbConn.dbDataSet.Tables["Temp"].Rows[iLast - 1], ref dt, BackPayGrouping);


            //YTD
            string sqlCmd2 = "select RTRIM(EMPLOYEE.NATIONAL_CODE) NATIONAL_CODE, RTRIM(B.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME, RTRIM(B.DIVISION) DIVISION, RTRIM(B.PERIOD) PERIOD, RTRIM(B.SECTION) SECTION, RTRIM(B.COMPANY) COMPANY, RTRIM(B.DEPARTMENT) DEPARTMENT, "
            +"RTRIM(B.COST_CENTRE) COST_CENTRE, RTRIM(B.OCCUPATION) OCCUPATION, RTRIM(" + Query.Decrypt("CPFOWWAGE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt).ToString() + " ) CPFOWWAGE, RTRIM( " + Query.Decrypt("CPFAWWAGE", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt).ToString()+" ) CPFAWWAGE, RTRIM("+Query.Decrypt("ACTUAL_AW_PAID",Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt).ToString()+") ACTUAL_AW_PAID, A.CYCLE from YTDEMPL A,EMPSERV B left outer join EMPLOYEE on B.EMP_NO=EMPLOYEE.EMP_NO "
            + "where A.EMP_CODE = B.EMP_NO and A.PERIOD = B.PERIOD and A.PERIOD between '" + EscapeSqlLiteral(itemPayhistory.PeriodFrom) + "' and '" + EscapeSqlLiteral(itemPayhistory.PeriodTo) + "' ";

            //Employee
            if (hiddenSalary == "Y")
            {
                // The same hidden-salary filters as the pay-history selects are applied to the YTD
                // query.
                sqlCmd2 += " and EMPLOYEE.EMP_NO='' ";
            }
            if (hiddenSalary == "Q")
            {
                sqlCmd2 += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ") ";
            }

            // The ReportEngine filters and, when not empty, QueryParamEMP are appended just as in
            // the first select.
            sqlCmd2 += ReportEngine.XQuery();
            sqlCmd2 += ReportEngine.UQuery();

            if (((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "") sqlCmd2 += ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;

            // The YTD query joins YTDEMPL to EMPSERV on employee and period, with EMPLOYEE
            // left-joined, over the same period range but with no cycle filter. It returns the
            // decrypted CPFOWWAGE, CPFAWWAGE and ACTUAL_AW_PAID. Its OpenTable result is not
            // checked before YTDTEMP is read.
            DbConn.OpenTable(sqlCmd2, bWithTrans, "YTDTEMP");

            if (DbConn.dbDataSet.Tables["YTDTEMP"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["YTDTEMP"].Rows.Count; i++)
                {
                    DataRow r1 = DbConn.dbDataSet.Tables["YTDTEMP"].Rows[i];

                    // Each YTD row is split over its own ALLOCATETEMP2 rows, again only when
                    // Printby is "1". A failed allocation query returns false, and a row with no
                    // allocation is skipped.
                    if (itemPayhistory.Printby == "1")
                    {
                        string sqlCmdPivot = "select * from COSTCTR where EMPCODE='" + EscapeSqlLiteral(r1["EMP_NO"].ToString().Trim()) + "' and PERIOD='" + EscapeSqlLiteral(r1["PERIOD"].ToString().Trim()) + "'";
                        bResult = DbConn.OpenTable(sqlCmdPivot, bWithTrans, "ALLOCATETEMP2");
                        if (bResult == false) return false;

                        if (DbConn.dbDataSet.Tables["ALLOCATETEMP2"].Rows.Count == 0)
                        {
                            continue;
                        }
                        for (int j = 0; j < DbConn.dbDataSet.Tables["ALLOCATETEMP2"].Rows.Count; j++)
                        {
                            DataRow r2 = DbConn.dbDataSet.Tables["ALLOCATETEMP2"].Rows[j];
                            DataRow[] rows = null;

                            // The CPF ordinary and additional wage rows are built only when
                            // Country is not INDONESIA. The 9000 additional earned wage row below
                            // is built for every country.
                            if (Lorrerex.eSolution.ePayroll.EPayrollSession.Country != "INDONESIA")
                            {

                                // An existing row is matched on employee, label, department and
                                // cost centre but not on PERIOD. Shares from several periods in
                                // the range therefore add into the first row created, which keeps
                                // the first period's PERIOD. For example 5000 in each of two
                                // periods at 100 percent leaves one row of 10000.
                                rows = dt.Select("EMP_NO='" + (r1["EMP_NO"].ToString().Trim()) + "'  and PAYCODE='8000-CPF Ordinary Wage'  and DEPARTMENT='" + (r2["DEPARTMENT"].ToString().Trim()).Replace("'", "''") + "'  and COST_CENTRE='" + (r2["COST_CENTRE"].ToString().Trim()).Replace("'", "''") + "'");
                                if (rows.Length > 0)
                                {
                                    DataRow DR = rows[0];
                                    DR["AMOUNT"] = double.Parse(DR["AMOUNT"].ToString()) + (double.Parse(r1["CPFOWWAGE"].ToString()) * double.Parse(r2["D_PERCENT"].ToString()) / 100);
                                }
                                else
                                {
                                    // A new row is created only for a non-zero wage, so a zero
                                    // first period creates nothing and a later period starts the
                                    // row. These rows leave CATEGORY and GLCODE unset.
                                    if (double.Parse(r1["CPFOWWAGE"].ToString()) != 0)
                                    {
                                        row = dt.NewRow();
                                        row["DIVISION"] = r1["DIVISION"].ToString();
                                        row["PERIOD"] = r1["PERIOD"].ToString();
                                        row["SECTION"] = r1["SECTION"].ToString();
                                        row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                                        row["COMPANY"] = r1["COMPANY"].ToString();
                                        row["DEPARTMENT"] = r2["DEPARTMENT"].ToString();
                                        row["COST_CENTRE"] = r2["COST_CENTRE"].ToString();
                                        row["EMP_NO"] = r1["EMP_NO"].ToString();
                                        row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                                        row["PAYCODE"] = "8000-CPF Ordinary Wage";
                                        row["AMOUNT"] = double.Parse(r1["CPFOWWAGE"].ToString()) * double.Parse(r2["D_PERCENT"].ToString()) / 100;
                                        row["CYCLE"] = r1["CYCLE"].ToString();
                                        row["Allow_Code"] = "COFOW";
                                        row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                                        dt.Rows.Add(row);
                                    }
                                }

                                // The same accumulate-or-create rule applies to CPFAWWAGE under
                                // 8500-CPF Additional Wage.
                                rows = dt.Select("EMP_NO='" + (r1["EMP_NO"].ToString()) + "'  and PAYCODE='8500-CPF Additional Wage'  and DEPARTMENT='" + (r2["DEPARTMENT"].ToString()).Replace("'", "''") + "'  and COST_CENTRE='" + (r2["COST_CENTRE"].ToString()).Replace("'", "''") + "'");
                                if (rows.Length > 0)
                                {
                                    DataRow DR = rows[0];
                                    DR["AMOUNT"] = double.Parse(DR["AMOUNT"].ToString()) + (double.Parse(r1["CPFAWWAGE"].ToString()) * double.Parse(r2["D_PERCENT"].ToString()) / 100);
                                }
                                else
                                {
                                    if (double.Parse(r1["CPFAWWAGE"].ToString()) != 0)
                                    {
                                        row = dt.NewRow();
                                        row["DIVISION"] = r1["DIVISION"].ToString();
                                        row["PERIOD"] = r1["PERIOD"].ToString();
                                        row["SECTION"] = r1["SECTION"].ToString();
                                        row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                                        row["COMPANY"] = r1["COMPANY"].ToString();
                                        row["DEPARTMENT"] = r2["DEPARTMENT"].ToString();
                                        row["COST_CENTRE"] = r2["COST_CENTRE"].ToString();
                                        row["EMP_NO"] = r1["EMP_NO"].ToString();
                                        row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                                        row["PAYCODE"] = "8500-CPF Additional Wage";
                                        row["AMOUNT"] = double.Parse(r1["CPFAWWAGE"].ToString()) * double.Parse(r2["D_PERCENT"].ToString()) / 100;
                                        row["CYCLE"] = r1["CYCLE"].ToString();
                                        row["Allow_Code"] = "CPFAW";
                                        row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                                        dt.Rows.Add(row);
                                    }
                                }
                            }

                            // ACTUAL_AW_PAID follows the same accumulate-or-create rule under
                            // 9000-Additional Earned Wage, for every country.
                            rows = dt.Select("EMP_NO='" + (r1["EMP_NO"].ToString()) + "'  and PAYCODE='9000-Additional Earned Wage'  and DEPARTMENT='" + (r2["DEPARTMENT"].ToString()).ToString().Replace("'", "''") + "'  and COST_CENTRE='" + (r2["COST_CENTRE"].ToString()).Replace("'", "''") + "'");
                            if (rows.Length > 0)
                            {
                                DataRow DR = rows[0];
                                DR["AMOUNT"] = double.Parse(DR["AMOUNT"].ToString()) + (double.Parse(r1["ACTUAL_AW_PAID"].ToString()) * double.Parse(r2["D_PERCENT"].ToString()) / 100);
                            }
                            else
                            {
                                if (double.Parse(r1["ACTUAL_AW_PAID"].ToString()) != 0)
                                {
                                    row = dt.NewRow();
                                    row["DIVISION"] = r1["DIVISION"].ToString();
                                    row["PERIOD"] = r1["PERIOD"].ToString();
                                    row["SECTION"] = r1["SECTION"].ToString();
                                    row["OCCUPATION"] = r1["OCCUPATION"].ToString();
                                    row["COMPANY"] = r1["COMPANY"].ToString();
                                    row["DEPARTMENT"] = r2["DEPARTMENT"].ToString();
                                    row["COST_CENTRE"] = r2["COST_CENTRE"].ToString();
                                    row["EMP_NO"] = r1["EMP_NO"].ToString();
                                    row["EMP_NAME"] = r1["EMP_NAME"].ToString();
                                    row["PAYCODE"] = "9000-Additional Earned Wage";
                                    row["AMOUNT"] = double.Parse(r1["ACTUAL_AW_PAID"].ToString()) * double.Parse(r2["D_PERCENT"].ToString()) / 100;
                                    row["CYCLE"] = r1["CYCLE"].ToString();
                                    row["Allow_Code"] = "ACTUAL_AW_PAID";
                                    row["NATIONAL_CODE"] = r1["NATIONAL_CODE"].ToString();
                                    dt.Rows.Add(row);
                                }
                            }
                        }
                    }
                }
            }


            // Clone copies dt's columns but no rows, so dt_sort starts empty with the same schema
            // and is then renamed to sTableName.
            DataTable dt_sort = dt.Clone();
            dt_sort.TableName = sTableName;
            dt_sort.Clear();
            // DataTableCollection.Add throws DuplicateNameException if the dataset already holds a
            // table named sTableName, so the caller must not reuse a name still present in
            // DbConn.dbDataSet.
            DbConn.dbDataSet.Tables.Add(dt_sort);

            // An empty filter with sort PAYCODE returns all rows ordered by label text, and
            // ImportRow copies each into dt_sort in that order. Number-led labels such as 1000-
            // and 9995-Head Count come before letter-led ones such as BasicRate, GrossRate and PH.
            DataRow[] rs = dt.Select("", "PAYCODE");
            foreach (DataRow dr in rs) dt_sort.ImportRow(dr);

            // bResult is true here, because every assignment that could make it false is followed
            // by an early return.
            return bResult;

        }
    }
}
