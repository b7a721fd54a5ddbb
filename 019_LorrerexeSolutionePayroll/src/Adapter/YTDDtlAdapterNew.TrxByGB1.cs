/*
 * Builds the data behind a payroll summary report that groups employees by one employee-service
 * column chosen in the profile item (GB1). It reads posted transactions for a period range and
 * cycle, then reshapes the results in memory into five tables. These are earning lines per
 * employee with deductions paired beside them, subtotals per group value, allowances and
 * deductions per group, one company-wide total row, and company-wide allowances and deductions.
 * The raw GB1Temp result feeds three of these passes, so its query runs first. Every table, raw or
 * reshaped, is added to the dataset held by the shared DbConn, and that dataset rejects a second
 * table with a name already present. Company code and extra filters come from the web session, and
 * group values are relabelled with descriptions fetched one row at a time.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using PayrollProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayrollProfileItem;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    public partial class YTDDtlAdapterNew
    {
        /// <summary>
        /// Results travel only through DbConn, which is passed by ref: temporary tables GB1Temp,
        /// YTD, GB1ADTemp, CompanyTotal and ADTotalTemp are loaded into its dataset beside the
        /// output tables. Returns false as soon as a query fails and true after the last table is
        /// built. itemPayroll must have non-null GB1 and GB2 and a Period of at least four
        /// characters, because Trim and Substring are called on them directly.
        /// </summary>
        public bool OpenTrxTableByGB1(ref DbConnect DbConn, bool bWithTrans,
            PayrollProfileItem itemPayroll, string sTableName, string sTotalTableName,
            string sADTableName, string sCampanyTotalTable, string sADTotalTable)
        {
            //Get the list of Paycode of Wages
            sPaycode_Wages = GetExcludePaycode_Wages(bWithTrans, ref DbConn);

            // The paycode helper reports failure through DbConn.ErrMsg rather than a return value,
            // so a non-empty message stops the method before any report query runs; the message is
            // left on DbConn for the caller.
            if (DbConn.ErrMsg != "")
                return false;

            // The statement built next adds filters in this order: non-payroll allowance items
            // removed when isNonPayrollItem is "0", the period range, trial runs removed,
            // wage-summary paycodes removed, the EmployeeIn list, the cycles returned by
            // dbo.GetCycle, the sHideWage rule ("Y" keeps only rows whose EMP_NO is empty, "Q"
            // drops employees matched by WQuery), the UQuery company mapping, and finally the
            // session token's XQuery and QueryParamTRX fragments.
            string sSQL = String.Empty;

            // Assign the Company Code
            itemPayroll.Company = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;

            // The batch first fills the table variable @RESULTS with one row per transaction. HOUR
            // holds FREQUENCY only for the listed hour-based types with a non-zero HOUR. DAY holds
            // FREQUENCY for the day-based types, turning a value that rounds to 0.00 into NULL.
            // The ALLOWNCE join uses the first four characters of Period as the year. GB1 is the
            // bracket-quoted EMPSERV column, or NULL when no grouping column is set, which puts
            // all of an employee's rows into one group.
            sSQL = "DECLARE @RESULTS TABLE\r\n " +
                "(EMPCODE varchar(30),[HOUR] FLOAT,[DAY] FLOAT, PAYCODE varchar(50),[DESC] NVARCHAR(100),\r\n AMT_EE float, AMT_ER float, TRANSTYPE varchar(100), " +
                "PAYCODE_SORT varchar(100), GB1 varchar(250))\r\n " +
                "INSERT INTO @RESULTS\r\n " +
                "select RTRIM(EMPCODE)EMPCODE,(case WHEN TRANSTYPE in " +
                "('OVERTIME','SHIFT','ABSENT','ALLOW','NPL_HOUR') " +
                "AND (P_HTRX.HOUR <> 0 AND P_HTRX.HOUR IS NOT NULL) then " +
                "Convert(decimal(18, 2), FREQUENCY) end)[HOUR] " +
                " ,(case WHEN TRANSTYPE in ('RESTDAY','NPL_DAY','SHIFT','ABSENT','ALLOW') AND (P_HTRX.DAY <> 0 " +
                "OR (P_HTRX.DAY IS NULL AND P_HTRX.HOUR IS NULL) OR (P_HTRX.DAY = 0 AND P_HTRX.HOUR = 0)) then  " +
                "case when Convert(decimal(18,2), FREQUENCY)=0.00 then null\r\n else Convert(decimal(18,2), FREQUENCY) end\r\n" +
                "end)[DAY] " +
                " ,P_HTRX.PAYCODE,[DESC]," + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE," +
                Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) +
                " AMT_ER,\r\n TRANSTYPE, P_HTRX.PAYCODE PAYCODE_SORT, " +
                (itemPayroll.GB1.Trim() != "" ? "EMPSERV." + QuoteSqlIdentifier(itemPayroll.GB1) + " as GB1 " : "NULL as GB1 ") +
                "\r\n from EMPLOYEE,P_HTRX left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + EscapeSqlLiteral(itemPayroll.Period.Substring(0, 4)) + "' left outer join\r\n " +
                "EMPSERV on P_HTRX.EMPCODE=EMPSERV.EMP_NO and P_HTRX.PERIOD= EMPSERV.PERIOD where P_HTRX.EMPCODE= EMPLOYEE.EMP_NO and " + (itemPayroll.isNonPayrollItem == "0" ? "\r\n (ALLOWNCE.IS_NPITEM<>'T' OR ALLOWNCE.IS_NPITEM IS NULL) AND" : "") +
                "\r\n P_HTRX.PERIOD between '" + EscapeSqlLiteral(itemPayroll.Period) + "' and '" + EscapeSqlLiteral(itemPayroll.Period2) + "'  AND (P_HTRX.TRIAL_RUN<> 'T' OR P_HTRX.TRIAL_RUN IS NULL)  AND\r\n " +
                "P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE')\r\n" +
                "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") \r\n " +
                "AND P_HTRX.CYCLE in (SELECT * FROM dbo.GetCycle('" + EscapeSqlLiteral(itemPayroll.Cycle) + "')) " + (sHideWage == "Y" ? " AND EMPLOYEE.EMP_NO='' " : sHideWage == "Q" ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQuery + ") " : " ") +
                ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } }) +
                (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "" ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery : " ") +
                (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "" ? ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX : " ") +
                "\r\n " +
  "\r\n SELECT EMPCODE, SUM([HOUR])[HOUR], SUM([DAY])[DAY],PAYCODE,CASE WHEN TRANSTYPE='RESTDAY' THEN RD_DESC ELSE [DESC] END AS [DESC],SUM(AMT_EE)AMT_EE,\r\n" +
  "SUM(AMT_ER)AMT_ER,TRANSTYPE,PAYCODE_SORT,GB1,\r\n" +
              "CASE \r\n" +
              "WHEN PAYCODE = 'BASIC' THEN 1 \r\n" +
              "WHEN TRANSTYPE = 'OVERTIME' THEN 2\r\n" +
              "WHEN TRANSTYPE = 'RESTDAY'THEN(RD.RD_STATUS + 3)\r\n" +
              "WHEN TRANSTYPE = 'ABSENT'THEN 995\r\n" +
              "WHEN TRANSTYPE LIKE 'NPL%'THEN 996\r\n" +
              "WHEN TRANSTYPE = 'ALLOW'THEN 997\r\n" +
              "WHEN PAYCODE = 'CPFEMP'THEN 998\r\n" +
              "ELSE 999\r\n" +
              "END AS Sort\r\n" +
              " FROM @RESULTS R LEFT JOIN (SELECT RD_STATUS,RESTDAY_TYPE,RD_DESC FROM PPARA_RD, Companies_Countries where CompanyCode = '" + EscapeSqlLiteral(itemPayroll.Company) + "' and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE ) RD ON R.PAYCODE=RD.RESTDAY_TYPE WHERE AMT_EE>0 AND TRANSTYPE<>'WAGES' AND PAYCODE<>'CPFEMP'\r\n" +
              "GROUP BY EMPCODE, PAYCODE, [DESC], TRANSTYPE, PAYCODE_SORT, GB1,RD_STATUS,RD_DESC\r\n" +
              "UNION\r\n" +
              "SELECT EMPCODE, SUM([HOUR])[HOUR],SUM([DAY])[DAY],PAYCODE,CASE WHEN TRANSTYPE='RESTDAY' THEN RD_DESC ELSE [DESC] END AS [DESC],SUM(AMT_EE)AMT_EE,\r\n" +
              "SUM(AMT_ER)AMT_ER,TRANSTYPE,PAYCODE_SORT,GB1,\r\n" +
              "CASE \r\n" +
              "WHEN PAYCODE = 'BASIC' THEN 1\r\n" +
              "WHEN TRANSTYPE = 'OVERTIME' THEN 2\r\n" +
              "WHEN TRANSTYPE = 'RESTDAY'THEN(RD.RD_STATUS + 3)\r\n" +
              "WHEN TRANSTYPE = 'ABSENT'THEN 995\r\n" +
              "WHEN TRANSTYPE LIKE 'NPL%'THEN 996\r\n" +
              "WHEN TRANSTYPE = 'ALLOW'THEN 997\r\n" +
              "WHEN PAYCODE = 'CPFEMP'THEN 998\r\n" +
              "ELSE 999\r\n" +
              "END AS Sort\r\n" +
              "  FROM @RESULTS R LEFT JOIN (SELECT RD_STATUS,RESTDAY_TYPE,RD_DESC FROM PPARA_RD, Companies_Countries where CompanyCode = '" + EscapeSqlLiteral(itemPayroll.Company) + "' and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE ) RD ON R.PAYCODE=RD.RESTDAY_TYPE WHERE AMT_EE<0 AND TRANSTYPE <>'WAGES' AND PAYCODE<>'CPFEMP'\r\n" +
              "GROUP BY EMPCODE, PAYCODE, [DESC], TRANSTYPE, PAYCODE_SORT, GB1,RD_STATUS,RD_DESC\r\n" +
              "UNION\r\n" +
              "SELECT EMPCODE, SUM([HOUR])[HOUR],SUM([DAY])[DAY],PAYCODE,[DESC],SUM(AMT_EE)AMT_EE,\r\n" +
              "SUM(AMT_ER)AMT_ER,TRANSTYPE,PAYCODE_SORT,GB1,\r\n" +
              "CASE\r\n" +
              "WHEN PAYCODE = 'BASIC' THEN 1\r\n" +
              "WHEN PAYCODE = 'CPFEMP'THEN 998\r\n" +
              "ELSE 999 END AS Sort FROM \r\n" +
              "@RESULTS R WHERE TRANSTYPE = 'WAGES'\r\n" +
              "GROUP BY EMPCODE,PAYCODE,[DESC],TRANSTYPE,PAYCODE_SORT,GB1\r\n" +
              "ORDER BY EMPCODE,SORT";

            bool bOpenTableOK;
            // GB1Temp is the union of three selects over @RESULTS. The first sums non-WAGES
            // transactions above zero and the second those below zero; WHERE filters before GROUP
            // BY, so a zero-amount non-WAGES transaction and any non-WAGES CPFEMP row drop out.
            // The third sums all WAGES rows. Sort is 1 for BASIC, 2 for OVERTIME, RD_STATUS+3 for
            // RESTDAY (status 2 gives 5), 995 for ABSENT, 996 for NPL types, 997 for ALLOW, 998
            // for CPFEMP and 999 otherwise. Rows come back ordered by EMPCODE, then Sort.
            bOpenTableOK = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "GB1Temp");

            if (!bOpenTableOK)
            {
                // Copies the connection's message onto this adapter so callers that read the
                // adapter's ErrMsg see why the main query failed.
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // Detail schema: each row is one displayed earning line for an employee and group. The
            // second pass later writes DEDUCTION/AMOUNT2 and NETPAY into free slots of these same
            // rows, so earnings and deductions print side by side.
            DataTable oTable = new DataTable(sTableName);
            oTable.Columns.Add("EMPCODE", typeof(System.String));
            oTable.Columns.Add("PERIOD", typeof(System.String));
            oTable.Columns.Add("DAY", typeof(System.Decimal));
            oTable.Columns.Add("HOURS", typeof(System.Decimal));
            oTable.Columns.Add("EARNING", typeof(System.String));
            oTable.Columns.Add("AMOUNT1", typeof(System.Decimal));
            oTable.Columns.Add("DEDUCTION", typeof(System.String));
            oTable.Columns.Add("AMOUNT2", typeof(System.Decimal));
            oTable.Columns.Add("NETPAY", typeof(System.Decimal));
            oTable.Columns.Add("DEPARTMENT", typeof(System.String));
            oTable.Columns.Add("COSTCENTER", typeof(System.String));
            oTable.Columns.Add("CATEGORY", typeof(System.String));
            oTable.Columns.Add("COMPANY", typeof(System.String));
            oTable.Columns.Add("GB1", typeof(System.String));
            oTable.Columns.Add("GB2", typeof(System.String));
            oTable.Columns.Add("ID", typeof(System.Int32));
            // PAYCODE_SORT and TRANSTYPE are added without a type, so the DataTable makes them
            // string columns.
            oTable.Columns.Add("PAYCODE_SORT");
            oTable.Columns.Add("TRANSTYPE");
            oTable.Columns.Add("AMT_EE", typeof(System.Decimal));
            oTable.Columns.Add("AMT_ER", typeof(System.Decimal));
            oTable.Rows.Clear();

            #region To perform process of grouping and sum amount in table GB1TEMP
            // oQTable starts as an empty copy of the schema, named sTableName. When GB1Temp
            // returns no rows, a table of the right shape is still added to the dataset at the end
            // of this region.
            DataTable oQTable = new DataTable();
            oQTable = oTable.Clone();
            oQTable.Rows.Clear();
            DataRow drNew = null;
            if (DbConn.dbDataSet.Tables["GB1Temp"].Rows.Count > 0)
            {
                // Values written to the ID column of earning lines. Uses in this method: ID_OT
                // marks generic earnings, ID_Shift OT-prefixed codes, ID_HR NPL-prefixed codes,
                // ID_NPL CPF ordinary wages, ID_PH CPF additional wages, ID_DA actual AW paid,
                // ID_EPF2 SDF/HRD, ID_CPF2 employer contributions, ID_Holiday FWL, and ID_ANLV_BAL
                // the MSO line. No code uses 11.
                int ID_Basic = 0, ID_OT = 1, ID_GP = 2, ID_CPF = 3, ID_CPF2 = 4, ID_EPF2 = 5, ID_NPL = 6,
                    ID_PH = 7, ID_DA = 8, ID_Shift = 9, ID_HR = 10, ID_Holiday = 12, ID_ANLV_BAL = 13;

                foreach (DataRow drTemp in DbConn.dbDataSet.Tables["GB1Temp"].Rows)
                {
                    // A fresh item per row serves only as scratch space for label, amount and sort
                    // before they are copied into the DataRow; nothing in it outlives the
                    // iteration.
                    PayrollProfileItem itemPayrollMaster = new PayrollProfileItem();

                    string empCode = drTemp["EMPCODE"].ToString().Trim();
                    string transtype = drTemp["TRANSTYPE"].ToString().Trim();
                    // The label tested below is GetDesc applied to DESC for ALLOW rows that have a
                    // description, and to PAYCODE otherwise. Every paycode comparison in this loop
                    // uses this value, not the raw PAYCODE column.
                    string paycode = GetDesc((drTemp["DESC"].ToString().Trim() == "" || transtype != "ALLOW" ? drTemp["PAYCODE"].ToString().Trim() : drTemp["DESC"].ToString().Trim()));
                    // DBNull.ToString() gives an empty string, so NULL DAY, HOUR and amount
                    // columns become 0 here instead of failing to parse.
                    Decimal day = drTemp["DAY"].ToString().Trim() == "" ? 0 : decimal.Parse(drTemp["DAY"].ToString().Trim());
                    Decimal hour = drTemp["HOUR"].ToString().Trim() == "" ? 0 : decimal.Parse(drTemp["HOUR"].ToString().Trim());
                    decimal amt_EE = drTemp["AMT_EE"].ToString().Trim() == "" ? 0 : decimal.Parse(drTemp["AMT_EE"].ToString().Trim());
                    decimal amt_ER = drTemp["AMT_ER"].ToString().Trim() == "" ? 0 : decimal.Parse(drTemp["AMT_ER"].ToString().Trim());

                    // With no grouping column chosen, GB1 is forced to "" so that every line of an
                    // employee lands in the same group.
                    string sGB1 = itemPayroll.GB1.Trim() == "" ? "" : drTemp["GB1"].ToString().Trim();
                    string PAYCODE_SORT = drTemp["PAYCODE_SORT"].ToString().Trim();

                    // Summary and helper codes never become lines. GROSS_WAGE and CPF_WAGE are
                    // absent from this list, unlike the later deduction pass, because here they
                    // are shown as earning lines.
                    if ((paycode == "VOLCPF" || paycode == "HOURLY_RATE" || paycode == "NPL_AMT" ||
                        paycode == "ABSENT_AMT" || paycode == "BASICNVC" || paycode == "TOTAL_ALLOWANCE" ||
                        paycode == "TOTAL_DEDUCTION" || paycode == "TOTAL_CPF" || paycode == "TOTAL_EPF" ||
                        paycode == "LATENESS_AMT" || paycode == "ANLV_YTD" || paycode == "TOTAL_NPL" ||
                        paycode == "DAILY_RATE" || paycode == "OTAMT" || paycode == "BANKAMT" ||
                        paycode == "CASHAMT" || paycode == "CHEQAMT" || paycode == "SHIFTAMT" ||
                        paycode == "SICKLV_YTD" || paycode == "ANLV_YTD") || paycode == "ANLV_YTD")
                    {
                        continue;
                    }
                    // Statutory and special codes are excluded here and handled by their own
                    // blocks below. Everything else, including allowances, OT, NPL, rest-day,
                    // GROSS_WAGE and CPF_WAGE, goes through this branch. SOCSO_EMP is not in the
                    // list, so with a positive employee amount it also gets a line here, besides
                    // any employer SOCSO line below.
                    if (paycode != "BASIC" && paycode != "SDF" &&
                    paycode != "HRD" && paycode != "CPFEMP" && paycode != "EPF_EMP" &&
                    paycode != "NETT_WAGE" && paycode != "FWL" && paycode != "ANLV_BAL" && paycode != "JKN" && paycode != "JMP")
                    {

                        // Positive amounts become earning lines. Zero or negative amounts go to
                        // the else branch, where only GROSS_WAGE and CPF_WAGE can still produce a
                        // row; other negatives are turned into deductions by the second pass.
                        if (amt_EE > 0)
                        {
                            itemPayrollMaster.AmtEE = amt_EE;
                            //To show the Gross as "Gross Salary"
                            if ((paycode == "GROSS_WAGE"))
                            {
                                itemPayrollMaster.Earning = "Gross Salary";
                                itemPayrollMaster.Descr = itemPayrollMaster.Earning;
                                itemPayrollMaster.Sort = ID_GP;
                            }
                            else if (paycode == "CPF_WAGE")
                            {
                                // Country is read from the session in this branch.
                                itemPayrollMaster.Earning = (EPayrollSession.Country == "INDONESIA" ? "Taxable Income" : "CPF Wage");
                                itemPayrollMaster.Descr = itemPayrollMaster.Earning;
                                itemPayrollMaster.Sort = ID_CPF;
                            }
                            else if (paycode.Length > 2 && paycode.Substring(0, 2) == "OT")
                            {
                                itemPayrollMaster.Earning = paycode;
                                itemPayrollMaster.Descr = itemPayrollMaster.Earning;
                                itemPayrollMaster.Sort = ID_Shift;
                            }
                            else if (paycode.Length > 3 && paycode.Substring(0, 3) == "NPL")
                            {
                                itemPayrollMaster.Earning = paycode;
                                itemPayrollMaster.Descr = itemPayrollMaster.Earning;
                                itemPayrollMaster.Sort = ID_HR;
                            }
                            else
                            {
                                // Singapore rest-day rows take DESC, which the SQL has already
                                // replaced with RD_DESC. Other rows turn underscores into spaces,
                                // so "MEAL_ALLOW" shows as "MEAL ALLOW".
                                itemPayrollMaster.Earning = transtype == "RESTDAY" && EPayrollSession.Country == "SINGAPORE" ? drTemp["DESC"].ToString().Trim() : paycode.Replace("_", " ");
                                itemPayrollMaster.Descr = itemPayrollMaster.Earning;
                                itemPayrollMaster.Sort = ID_OT;
                            }
                            drNew = oTable.NewRow();
                            drNew["EMPCODE"] = empCode;
                            drNew["DAY"] = day;
                            drNew["HOURS"] = hour;
                            drNew["EARNING"] = itemPayrollMaster.Earning;
                            drNew["AMOUNT1"] = itemPayrollMaster.AmtEE;
                            drNew["GB1"] = sGB1;

                            // Singapore rest-day lines take their ID from the query's Sort
                            // (RD_STATUS + 3, so status 1 gives 4). When no PPARA_RD row matched,
                            // Sort is NULL and its text is empty, so the item's Sort, ID_OT (1),
                            // is used instead.
                            drNew["ID"] = transtype == "RESTDAY" && EPayrollSession.Country == "SINGAPORE" && drTemp["Sort"].ToString().Trim() != "" ? Convert.ToInt32(drTemp["Sort"].ToString().Trim()) : itemPayrollMaster.Sort;

                            drNew["PAYCODE_SORT"] = PAYCODE_SORT;
                            drNew["TRANSTYPE"] = transtype;
                            drNew["AMT_EE"] = amt_EE;
                            drNew["AMT_ER"] = amt_ER;

                            oTable.Rows.Add(drNew);
                        }
                        else
                        {
                            // Only GROSS_WAGE and CPF_WAGE get a label and sort below; for other
                            // codes nothing is added in this branch.
                            itemPayrollMaster.AmtEE = amt_EE;
                            //To show the Gross as "Gross Salary"
                            if ((paycode == "GROSS_WAGE"))
                            {
                                itemPayrollMaster.Earning = "Gross Salary";
                                itemPayrollMaster.Descr = itemPayrollMaster.Earning;
                                itemPayrollMaster.Sort = ID_GP;
                            }

                            if (paycode == "CPF_WAGE") // CPF wage need to show even if -ve cos need to show CPF contribution
                            {
                                // This branch reads the country from itemPayroll, whereas the
                                // positive branch above reads EPayrollSession.Country.
                                itemPayrollMaster.Earning = (itemPayroll.Country == "INDONESIA" ? "Taxable Income" : "CPF Wage");
                                itemPayrollMaster.Descr = itemPayrollMaster.Earning;
                                itemPayrollMaster.Sort = ID_CPF;
                            }
                            // CPF_WAGE is shown whenever it is non-zero, which here means
                            // negative, and GROSS_WAGE when zero or negative. For example,
                            // GROSS_WAGE of -50 yields "Gross Salary" with AMOUNT1 -50 and ID 2.
                            if ((amt_EE != 0 && paycode == "CPF_WAGE") || (amt_EE <= 0 && paycode == "GROSS_WAGE"))
                            {
                                drNew = oTable.NewRow();
                                drNew["EMPCODE"] = empCode;
                                drNew["DAY"] = day;
                                drNew["HOURS"] = hour;
                                drNew["EARNING"] = itemPayrollMaster.Earning;
                                drNew["AMOUNT1"] = itemPayrollMaster.AmtEE;
                                drNew["GB1"] = sGB1;
                                drNew["ID"] = itemPayrollMaster.Sort;

                                drNew["PAYCODE_SORT"] = PAYCODE_SORT;
                                drNew["TRANSTYPE"] = transtype;
                                drNew["AMT_EE"] = amt_EE;
                                drNew["AMT_ER"] = amt_ER;

                                oTable.Rows.Add(drNew);
                            }
                        }
                    }
                    // BASIC is shown for any non-zero amount, negative included, as "Basic Salary"
                    // with ID 0.
                    if (paycode == "BASIC")
                    {
                        if (amt_EE != 0)
                        {
                            itemPayrollMaster.Earning = "Basic Salary";
                            itemPayrollMaster.Descr = itemPayrollMaster.Earning;
                            itemPayrollMaster.AmtEE = amt_EE;
                            itemPayrollMaster.Sort = ID_Basic;

                            drNew = oTable.NewRow();
                            drNew["EMPCODE"] = empCode;
                            drNew["DAY"] = day;
                            drNew["HOURS"] = hour;
                            drNew["EARNING"] = itemPayrollMaster.Earning;
                            drNew["AMOUNT1"] = itemPayrollMaster.AmtEE;
                            drNew["GB1"] = sGB1;
                            drNew["ID"] = itemPayrollMaster.Sort;

                            drNew["PAYCODE_SORT"] = PAYCODE_SORT;
                            drNew["TRANSTYPE"] = transtype;
                            drNew["AMT_EE"] = amt_EE;
                            drNew["AMT_ER"] = amt_ER;

                            oTable.Rows.Add(drNew);
                        }
                    }
                    // SDF/HRD lines show the employer amount in AMOUNT1 and take ID 5; Indonesia
                    // relabels them. The raw AMT_EE and AMT_ER are still copied alongside.
                    if ((paycode == "SDF" || paycode == "HRD") && amt_ER != 0)
                    {
                        itemPayrollMaster.Earning = (EPayrollSession.Country == "INDONESIA" ? "Jaminan Kesihatan JST" : paycode);
                        itemPayrollMaster.Descr = itemPayrollMaster.Earning;
                        itemPayrollMaster.AmtEE = amt_ER;
                        itemPayrollMaster.Sort = ID_EPF2;

                        drNew = oTable.NewRow();
                        drNew["EMPCODE"] = empCode;
                        drNew["DAY"] = day;
                        drNew["HOURS"] = hour;
                        drNew["EARNING"] = itemPayrollMaster.Earning;
                        drNew["AMOUNT1"] = itemPayrollMaster.AmtEE;
                        drNew["GB1"] = sGB1;
                        drNew["ID"] = itemPayrollMaster.Sort;

                        drNew["PAYCODE_SORT"] = PAYCODE_SORT;
                        drNew["TRANSTYPE"] = transtype;
                        drNew["AMT_EE"] = amt_EE;
                        drNew["AMT_ER"] = amt_ER;

                        oTable.Rows.Add(drNew);
                    }
                    // ANLV_BAL is shown under the label "MSO" with ID 13 whenever its employee
                    // amount is non-zero.
                    if (paycode == "ANLV_BAL" && amt_EE != 0)
                    {
                        itemPayrollMaster.Earning = "MSO";
                        itemPayrollMaster.Descr = itemPayrollMaster.Earning;
                        itemPayrollMaster.AmtEE = amt_EE;
                        itemPayrollMaster.Sort = ID_ANLV_BAL;

                        drNew = oTable.NewRow();
                        drNew["EMPCODE"] = empCode;
                        drNew["DAY"] = day;
                        drNew["HOURS"] = hour;
                        drNew["EARNING"] = itemPayrollMaster.Earning;
                        drNew["AMOUNT1"] = itemPayrollMaster.AmtEE;
                        drNew["GB1"] = sGB1;
                        drNew["ID"] = itemPayrollMaster.Sort;

                        drNew["PAYCODE_SORT"] = PAYCODE_SORT;
                        drNew["TRANSTYPE"] = transtype;
                        drNew["AMT_EE"] = amt_EE;
                        drNew["AMT_ER"] = amt_ER;

                        oTable.Rows.Add(drNew);
                    }
                    // FWL lines carry ID 12 and are relabelled for Indonesia; a zero employee
                    // amount yields no line.
                    if (paycode == "FWL" && amt_EE != 0)
                    {
                        itemPayrollMaster.Earning = (EPayrollSession.Country == "INDONESIA" ? "Function" : paycode);
                        itemPayrollMaster.Descr = itemPayrollMaster.Earning;
                        itemPayrollMaster.AmtEE = amt_EE;
                        itemPayrollMaster.Sort = ID_Holiday;

                        drNew = oTable.NewRow();
                        drNew["EMPCODE"] = empCode;
                        drNew["DAY"] = day;
                        drNew["HOURS"] = hour;
                        drNew["EARNING"] = itemPayrollMaster.Earning;
                        drNew["AMOUNT1"] = itemPayrollMaster.AmtEE;
                        drNew["GB1"] = sGB1;
                        drNew["ID"] = itemPayrollMaster.Sort;

                        drNew["PAYCODE_SORT"] = PAYCODE_SORT;
                        drNew["TRANSTYPE"] = transtype;
                        drNew["AMT_EE"] = amt_EE;
                        drNew["AMT_ER"] = amt_ER;

                        oTable.Rows.Add(drNew);
                    }
                    // Only the employer share of CPFEMP becomes an earning line here; the employee
                    // share is written into a DEDUCTION slot during the second pass.
                    if (paycode == "CPFEMP")
                    {
                        if (amt_ER != 0)
                        {
                            itemPayrollMaster.Earning = (EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF");
                            itemPayrollMaster.Descr = itemPayrollMaster.Earning;
                            itemPayrollMaster.AmtEE = amt_ER;
                            itemPayrollMaster.Sort = ID_CPF2;

                            drNew = oTable.NewRow();
                            drNew["EMPCODE"] = empCode;
                            drNew["DAY"] = day;
                            drNew["HOURS"] = hour;
                            drNew["EARNING"] = itemPayrollMaster.Earning;
                            drNew["AMOUNT1"] = itemPayrollMaster.AmtEE;
                            drNew["GB1"] = sGB1;
                            drNew["ID"] = itemPayrollMaster.Sort;

                            drNew["PAYCODE_SORT"] = PAYCODE_SORT;
                            drNew["TRANSTYPE"] = transtype;
                            drNew["AMT_EE"] = amt_EE;
                            drNew["AMT_ER"] = amt_ER;

                            oTable.Rows.Add(drNew);
                        }
                    }
                    // To display employer JKN and JP
                    if (EPayrollSession.Country == "INDONESIA")
                    {
                        // JKN and JMP create employer lines only when the employer amount is
                        // non-zero; both take ID_CPF2 (4), the same as employer CPF.
                        if (amt_ER != 0)
                        {
                            if (paycode == "JKN")
                            {
                                itemPayrollMaster.Earning = "Employer JKN";
                                itemPayrollMaster.Descr = itemPayrollMaster.Earning;
                                itemPayrollMaster.AmtEE = amt_ER;
                                itemPayrollMaster.Sort = ID_CPF2;

                                drNew = oTable.NewRow();
                                drNew["EMPCODE"] = empCode;
                                // HOURS comes from the scratch item's Hour, which this loop never
                                // sets, not from the row's hour. PAYCODE_SORT is forced to
                                // "CPFEMP" so these lines share the employer CPF sort key.
                                drNew["HOURS"] = itemPayrollMaster.Hour;
                                drNew["DAY"] = day;
                                drNew["EARNING"] = itemPayrollMaster.Earning;
                                drNew["AMOUNT1"] = itemPayrollMaster.AmtEE;
                                drNew["GB1"] = sGB1;
                                drNew["ID"] = itemPayrollMaster.Sort;
                                drNew["PAYCODE_SORT"] = "CPFEMP";
                                drNew["TRANSTYPE"] = transtype;
                                drNew["AMT_EE"] = amt_EE;
                                drNew["AMT_ER"] = amt_ER;

                                oTable.Rows.Add(drNew);
                            }

                            if (paycode == "JMP")
                            {
                                itemPayrollMaster.Earning = "Employer JP";
                                itemPayrollMaster.Descr = itemPayrollMaster.Earning;
                                itemPayrollMaster.AmtEE = amt_ER;
                                itemPayrollMaster.Sort = ID_CPF2;

                                drNew = oTable.NewRow();
                                drNew["EMPCODE"] = empCode;
                                drNew["HOURS"] = itemPayrollMaster.Hour;
                                drNew["DAY"] = day;
                                drNew["EARNING"] = itemPayrollMaster.Earning;
                                drNew["AMOUNT1"] = itemPayrollMaster.AmtEE;
                                drNew["GB1"] = sGB1;
                                drNew["ID"] = itemPayrollMaster.Sort;
                                drNew["PAYCODE_SORT"] = "CPFEMP";
                                drNew["TRANSTYPE"] = transtype;
                                drNew["AMT_EE"] = amt_EE;
                                drNew["AMT_ER"] = amt_ER;

                                oTable.Rows.Add(drNew);
                            }
                        }
                    }
                    // EPF_EMP follows the CPFEMP pattern: employer share shown here, employee
                    // share handled as a deduction later.
                    if (paycode == "EPF_EMP")
                    {
                        if (amt_ER != 0)
                        {
                            itemPayrollMaster.Earning = "Employer EPF";
                            itemPayrollMaster.Descr = itemPayrollMaster.Earning;
                            itemPayrollMaster.AmtEE = amt_ER;
                            itemPayrollMaster.Sort = ID_CPF2;

                            drNew = oTable.NewRow();
                            drNew["EMPCODE"] = empCode;
                            drNew["DAY"] = day;
                            drNew["HOURS"] = hour;
                            drNew["EARNING"] = itemPayrollMaster.Earning;
                            drNew["AMOUNT1"] = itemPayrollMaster.AmtEE;
                            drNew["GB1"] = sGB1;
                            drNew["ID"] = itemPayrollMaster.Sort;

                            drNew["PAYCODE_SORT"] = PAYCODE_SORT;
                            drNew["TRANSTYPE"] = transtype;
                            drNew["AMT_EE"] = amt_EE;
                            drNew["AMT_ER"] = amt_ER;

                            oTable.Rows.Add(drNew);
                        }
                    }
                    // Employer SOCSO line from AMT_ER with ID 4; the employee share becomes a
                    // deduction in the second pass.
                    if (paycode == "SOCSO_EMP")
                    {
                        if (amt_ER != 0)
                        {
                            itemPayrollMaster.Earning = "Employer SOCSO";
                            itemPayrollMaster.Descr = itemPayrollMaster.Earning;
                            itemPayrollMaster.AmtEE = amt_ER;
                            itemPayrollMaster.Sort = ID_CPF2;

                            drNew = oTable.NewRow();
                            drNew["EMPCODE"] = empCode;
                            drNew["DAY"] = day;
                            drNew["HOURS"] = hour;
                            drNew["EARNING"] = itemPayrollMaster.Earning;
                            drNew["AMOUNT1"] = itemPayrollMaster.AmtEE;
                            drNew["GB1"] = sGB1;
                            drNew["ID"] = itemPayrollMaster.Sort;

                            drNew["PAYCODE_SORT"] = PAYCODE_SORT;
                            drNew["TRANSTYPE"] = transtype;
                            drNew["AMT_EE"] = amt_EE;
                            drNew["AMT_ER"] = amt_ER;

                            oTable.Rows.Add(drNew);
                        }
                    }
                }

                // The YTD query sums the CPF ordinary, additional and actual AW wage columns from
                // YTDEMPL per employee and GB1 value over the same period range and cycles. The
                // group column is passed through QuoteSqlIdentifier.
                sSQL = "select EMP_CODE,sum(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + " ) CPFOWWAGE,sum( " + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + " ) CPFAWWAGE," +
                        "sum(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + " ) ACTUAL_AW_PAID,EMPSERV." + QuoteSqlIdentifier(itemPayroll.GB1) + " as GB1 from YTDEMPL,EMPSERV where YTDEMPL.PERIOD=EMPSERV.PERIOD and YTDEMPL.EMP_CODE=" +
                        "EMPSERV.EMP_NO and YTDEMPL.PERIOD between '" + EscapeSqlLiteral(itemPayroll.Period) + "' and '" + EscapeSqlLiteral(itemPayroll.Period2) + "' and YTDEMPL.CYCLE in (SELECT * FROM dbo.GetCycle('" + EscapeSqlLiteral(itemPayroll.Cycle) + "')) ";

                // Unlike the main query, the employee list is applied here only when EmpNoFrom is
                // set.
                if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
                {
                    sSQL += "AND YTDEMPL.EMP_CODE IN (" + itemPayroll.EmployeeIn + ") ";
                }
                // Limits to the session company unless the code is empty or "ALL".
                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                    sSQL += "and EMPSERV.COMPANY='" + EscapeSqlLiteral(((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "'";
                sSQL += " group by EMP_CODE,EMPSERV." + QuoteSqlIdentifier(itemPayroll.GB1);
                bOpenTableOK = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "YTD");
                // Returns without copying the message to the adapter's ErrMsg; it remains on
                // DbConn.
                if (!bOpenTableOK)
                    return false;

                for (int i = 0; i < DbConn.dbDataSet.Tables["YTD"].Rows.Count; i++)
                {
                    DataRow drYTD = DbConn.dbDataSet.Tables["YTD"].Rows[i];

                    // CPF ordinary and additional wage lines are skipped for Indonesia, while
                    // actual AW paid is added for every country. These lines fill only EMPCODE,
                    // EARNING, AMOUNT1, GB1, ID and PAYCODE_SORT.
                    if (EPayrollSession.Country != "INDONESIA")
                    {
                        // The zero test compares text: NULL (empty text) and a value whose text is
                        // exactly "0" are skipped; any other text, including a zero written with
                        // decimals, produces a line.
                        if (drYTD["CPFOWWAGE"].ToString().Trim() != "" && drYTD["CPFOWWAGE"].ToString() != "0")
                        {
                            drNew = oTable.NewRow();
                            drNew["EMPCODE"] = drYTD["EMP_CODE"].ToString().Trim();
                            drNew["EARNING"] = "CPF Ordinary Wages";
                            drNew["AMOUNT1"] = decimal.Parse(drYTD["CPFOWWAGE"].ToString().Trim());
                            drNew["GB1"] = drYTD["GB1"].ToString().Trim();
                            drNew["ID"] = ID_NPL;
                            drNew["PAYCODE_SORT"] = "CPFOWWAGE";
                            oTable.Rows.Add(drNew);
                        }
                        if (drYTD["CPFAWWAGE"].ToString().Trim() != "" && drYTD["CPFAWWAGE"].ToString() != "0")
                        {
                            drNew = oTable.NewRow();
                            drNew["EMPCODE"] = drYTD["EMP_CODE"].ToString().Trim();
                            drNew["EARNING"] = "CPF Additional Wages";
                            drNew["AMOUNT1"] = decimal.Parse(drYTD["CPFAWWAGE"].ToString().Trim());
                            drNew["GB1"] = drYTD["GB1"].ToString().Trim();
                            drNew["ID"] = ID_PH;
                            drNew["PAYCODE_SORT"] = "CPFAWWAGE";
                            oTable.Rows.Add(drNew);
                        }
                    }
                    if (drYTD["ACTUAL_AW_PAID"].ToString().Trim() != "" && drYTD["ACTUAL_AW_PAID"].ToString() != "0")
                    {
                        drNew = oTable.NewRow();
                        drNew["EMPCODE"] = drYTD["EMP_CODE"].ToString().Trim();
                        drNew["EARNING"] = "Additional Earned Wages";
                        drNew["AMOUNT1"] = decimal.Parse(drYTD["ACTUAL_AW_PAID"].ToString().Trim());
                        drNew["GB1"] = drYTD["GB1"].ToString().Trim();
                        drNew["ID"] = ID_DA;
                        drNew["PAYCODE_SORT"] = "ACTUAL_AW_PAID";
                        oTable.Rows.Add(drNew);
                    }
                }//End for

                #region sorting, not allow -ve to be inserted atfirst

                // From here the detail rows live in oQTable, a copy produced by
                // ReportEngine.Sorting on EMPCODE and Earning. Rows whose label is "NVC" are then
                // deleted.
                oQTable = ReportEngine.Sorting(oTable, "EMPCODE", "Earning");
                DataRow[] dr_NVC = oQTable.Select("EARNING = 'NVC'");
                for (int i = 0; i < dr_NVC.Length; i++)
                { dr_NVC[i].Delete(); }
                // Committing the deletions removes the rows from the collection instead of leaving
                // them in Deleted state. Reading a deleted row's fields throws, and the index
                // loops below visit every row.
                oQTable.AcceptChanges();

                // The second pass over GB1Temp fills deduction slots and net pay into the detail
                // rows. Earning lines must already exist, because deductions attach to the first
                // free row of the same employee.
                for (int i = 0; i < DbConn.dbDataSet.Tables["GB1Temp"].Rows.Count; i++)
                {
                    DataRow drNew1 = DbConn.dbDataSet.Tables["GB1Temp"].Rows[i];

                    //Declare a temp variavle
                    PayrollProfileItem itemPayrollMaster = new PayrollProfileItem();

                    //Get a temp Variables
                    string sEmpCode = drNew1["EMPCODE"].ToString().Trim();
                    string sTransTypeTemp = drNew1["TRANSTYPE"].ToString().Trim();
                    // Uses the same GetDesc label rule as the first pass, so codes compare the
                    // same way in both passes.
                    string sPaycodeTemp = GetDesc((drNew1["DESC"].ToString().Trim() == "" || sTransTypeTemp != "ALLOW" ? drNew1["PAYCODE"].ToString().Trim() : drNew1["DESC"].ToString().Trim()));
                    decimal dAmt_EETemp = drNew1["AMT_EE"].ToString().Trim() == "" ? 0 : decimal.Parse(drNew1["AMT_EE"].ToString().Trim());
                    decimal dAmt_ERTemp = drNew1["AMT_ER"].ToString().Trim() == "" ? 0 : decimal.Parse(drNew1["AMT_ER"].ToString().Trim());

                    // GROSS_WAGE and CPF_WAGE are added to the skip list here because the first
                    // pass has already shown them as earnings.
                    if ((sPaycodeTemp == "VOLCPF" || sPaycodeTemp == "HOURLY_RATE" || sPaycodeTemp == "NPL_AMT" ||
                        sPaycodeTemp == "ABSENT_AMT" || sPaycodeTemp == "BASICNVC" || sPaycodeTemp == "TOTAL_ALLOWANCE" ||
                        sPaycodeTemp == "TOTAL_DEDUCTION" || sPaycodeTemp == "TOTAL_CPF" || sPaycodeTemp == "TOTAL_EPF" ||
                        sPaycodeTemp == "LATENESS_AMT" || sPaycodeTemp == "ANLV_YTD" || sPaycodeTemp == "TOTAL_NPL" ||
                        sPaycodeTemp == "DAILY_RATE" || sPaycodeTemp == "OTAMT" || sPaycodeTemp == "BANKAMT" ||
                        sPaycodeTemp == "CASHAMT" || sPaycodeTemp == "CHEQAMT" || sPaycodeTemp == "SHIFTAMT" ||
                        sPaycodeTemp == "SICKLV_YTD" || sPaycodeTemp == "ANLV_YTD" || sPaycodeTemp == "GROSS_WAGE" ||
                        sPaycodeTemp == "CPF_WAGE"))
                    {
                        continue;
                    }
                    // Generic codes only; CPF, EPF, JKN, JMP and SOCSO employee shares are handled
                    // by their own blocks below.
                    if (sPaycodeTemp != "BASIC" && sPaycodeTemp != "SDF" &&
                        sPaycodeTemp != "HRD" && sPaycodeTemp != "CPFEMP" && sPaycodeTemp != "EPF_EMP" &&
                        sPaycodeTemp != "NETT_WAGE" && sPaycodeTemp != "JKN" && sPaycodeTemp != "JMP" && sPaycodeTemp != "FWL" && sPaycodeTemp != "MSO")
                    {
                        //Show deduction only
                        if (dAmt_EETemp != 0)
                        {
                            // Only negative employee amounts become deductions, and AMOUNT2 keeps
                            // the minus sign; positive amounts were shown in the first pass.
                            if (dAmt_EETemp < 0)
                            {
                                // Pairing rule: among rows with the same employee and group, the
                                // first with an empty DEDUCTION receives this deduction, or a row
                                // already holding the same label adds to it. For example, with
                                // rows Basic and Transport, LOAN -100 goes beside Basic and FINE
                                // -20 beside Transport; a later LOAN -50 makes the Basic row -150.
                                DataRow[] drNew1arr = {};
                                drNew1arr = oQTable.Select("EMPCODE='" + sEmpCode + "' and GB1='" + drNew1["GB1"].ToString() + "'");

                                int found = 0;
                                foreach (DataRow dr in drNew1arr)
                                {
                                    if (dr["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        dr["DEDUCTION"] = sPaycodeTemp;
                                        dr["AMOUNT2"] = dAmt_EETemp;
                                        found = 1;
                                        break;
                                    }
                                    else if (dr["DEDUCTION"].ToString().Trim() == sPaycodeTemp)
                                    {
                                        dr["AMOUNT2"] = decimal.Parse(dr["AMOUNT2"].ToString().Trim()) + dAmt_EETemp;
                                        found = 1;
                                        break;
                                    }
                                }

                                // With no free slot and no matching label, a row holding only the
                                // deduction is added; its EARNING stays null.
                                if (found == 0)
                                {
                                    drNew = oQTable.NewRow();
                                    drNew["EMPCODE"] = sEmpCode;
                                    drNew["DEDUCTION"] = sPaycodeTemp;
                                    drNew["AMOUNT2"] = dAmt_EETemp;
                                    drNew["GB1"] = drNew1["GB1"].ToString().Trim();
                                    oQTable.Rows.Add(drNew);
                                }
                            }
                        }
                    }

                    //Find the NettPay
                    if (sPaycodeTemp == "NETT_WAGE")
                    {
                        // NETT_WAGE is added to the first row of the employee and group, so
                        // amounts of 2000 and 150 give NETPAY 2150. When no detail row exists, the
                        // amount is not recorded anywhere.
                        DataRow[] drNew1arr = {};
                        drNew1arr = oQTable.Select("EMPCODE='" + sEmpCode + "' and GB1='" + drNew1["GB1"].ToString() + "'");

                        foreach (DataRow dr in drNew1arr)
                        {
                            Decimal dNetpayValue = dr["NETPAY"].ToString().Trim() == "" ? 0 : decimal.Parse(dr["NETPAY"].ToString());
                            dr["NETPAY"] = dAmt_EETemp + dNetpayValue;
                            break;
                        }
                    }

                    // The employee CPF/JHT share is matched by EMPCODE alone, scanning all detail
                    // rows regardless of group. It goes into the first empty slot, or is added to
                    // a slot already labelled Employee CPF or Employee JHT.
                    if (sPaycodeTemp == "CPFEMP")
                    {
                        if (dAmt_EETemp != 0)
                        {
                            int found = 0;
                            foreach (DataRow dr in oQTable.Rows)
                            {
                                if (dr["EMPCODE"].ToString().Trim() == sEmpCode && dr["DEDUCTION"].ToString().Trim() == "")
                                {
                                    // The label depends on itemPayroll.Country, and the same
                                    // expression is repeated for matching and for new rows.
                                    dr["DEDUCTION"] = (itemPayroll.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF");
                                    dr["AMOUNT2"] = dAmt_EETemp;
                                    found = 1;
                                    break;
                                }
                                else if (dr["EMPCODE"].ToString().Trim() == sEmpCode && dr["DEDUCTION"].ToString().Trim() == (itemPayroll.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF"))
                                {
                                    dr["AMOUNT2"] = decimal.Parse(dr["AMOUNT2"].ToString().Trim()) + dAmt_EETemp;
                                    found = 1;
                                    break;
                                }
                            }

                            if (found == 0)
                            {
                                drNew = oQTable.NewRow();
                                drNew["EARNING"] = string.Empty;
                                drNew["EMPCODE"] = sEmpCode;
                                drNew["DEDUCTION"] = (itemPayroll.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF");
                                drNew["AMOUNT2"] = dAmt_EETemp;
                                drNew["GB1"] = drNew1["GB1"].ToString().Trim();
                                oQTable.Rows.Add(drNew);
                            }
                        }
                    }

                    if (EPayrollSession.Country == "INDONESIA")
                    {
                        if (dAmt_EETemp != 0)
                        {
                            if (sPaycodeTemp == "JKN")
                            {
                                // JKN and JMP take the first row of the employee whose DEDUCTION
                                // is still null, without a group filter and without adding to an
                                // existing Employee JKN or JP slot. A new row is created only when
                                // no null slot is found.
                                DataRow[] JKNrow = oQTable.Select("EMPCODE='" + sEmpCode + "' AND DEDUCTION IS NULL");
                                foreach (DataRow dr in JKNrow)
                                {
                                    dr["DEDUCTION"] = "Employee JKN";
                                    dr["AMOUNT2"] = dAmt_EETemp;
                                    break;
                                }
                                if (JKNrow.Length == 0)
                                {
                                    drNew = oQTable.NewRow();
                                    drNew["EMPCODE"] = sEmpCode;
                                    drNew["DEDUCTION"] = "Employee JKN";
                                    drNew["AMOUNT2"] = dAmt_EETemp;
                                    drNew["GB1"] = drNew1["GB1"].ToString().Trim();
                                    oQTable.Rows.Add(drNew);
                                }
                            }

                            if (sPaycodeTemp == "JMP")
                            {
                                DataRow[] myRows = oQTable.Select("EMPCODE='" + sEmpCode + "' AND DEDUCTION IS NULL");
                                foreach (DataRow dr in myRows)
                                {
                                    dr["DEDUCTION"] = "Employee JP";
                                    dr["AMOUNT2"] = dAmt_EETemp;
                                    break;
                                }
                                if (myRows.Length == 0)
                                {
                                    drNew = oQTable.NewRow();
                                    drNew["EMPCODE"] = sEmpCode;
                                    drNew["DEDUCTION"] = "Employee JP";
                                    drNew["AMOUNT2"] = dAmt_EETemp;
                                    drNew["GB1"] = drNew1["GB1"].ToString().Trim();
                                    oQTable.Rows.Add(drNew);
                                }
                            }
                        }
                    }

                    // EPF_EMP uses the pairing rule with the Employee EPF label, selecting rows by
                    // employee only.
                    if (sPaycodeTemp == "EPF_EMP")
                    {
                        if (dAmt_EETemp != 0)
                        {
                            DataRow[] drNew1arr = oQTable.Select("EMPCODE='" + sEmpCode + "'");
                            int found = 0;
                            foreach (DataRow dr in drNew1arr)
                            {
                                if (dr["DEDUCTION"].ToString().Trim() == "")
                                {
                                    dr["DEDUCTION"] = "Employee EPF";
                                    dr["AMOUNT2"] = dAmt_EETemp;
                                    found = 1;
                                    break;
                                }
                                else if (dr["DEDUCTION"].ToString().Trim() == "Employee EPF")
                                {
                                    dr["AMOUNT2"] = decimal.Parse(dr["AMOUNT2"].ToString().Trim()) + dAmt_EETemp;
                                    found = 1;
                                    break;
                                }
                            }
                            if (found == 0)
                            {
                                drNew = oQTable.NewRow();
                                drNew["EMPCODE"] = sEmpCode;
                                drNew["DEDUCTION"] = "Employee EPF";
                                drNew["AMOUNT2"] = dAmt_EETemp;
                                drNew["GB1"] = drNew1["GB1"].ToString().Trim();
                                oQTable.Rows.Add(drNew);
                            }
                        }
                    }

                    // SOCSO_EMP employee share follows the same pairing rule with the Employee
                    // SOCSO label.
                    if (sPaycodeTemp == "SOCSO_EMP")
                    {
                        if (dAmt_EETemp != 0)
                        {
                            DataRow[] drNew1arr = oQTable.Select("EMPCODE='" + sEmpCode + "'");
                            int found = 0;
                            foreach (DataRow dr in drNew1arr)
                            {
                                if (dr["DEDUCTION"].ToString().Trim() == "")
                                {
                                    dr["DEDUCTION"] = "Employee SOCSO";
                                    dr["AMOUNT2"] = dAmt_EETemp;
                                    found = 1;
                                    break;
                                }
                                else if (dr["DEDUCTION"].ToString().Trim() == "Employee SOCSO")
                                {
                                    dr["AMOUNT2"] = decimal.Parse(dr["AMOUNT2"].ToString().Trim()) + dAmt_EETemp;
                                    found = 1;
                                    break;
                                }
                            }
                            if (found == 0)
                            {
                                drNew = oQTable.NewRow();
                                drNew["EMPCODE"] = sEmpCode;
                                drNew["DEDUCTION"] = "Employee SOCSO";
                                drNew["AMOUNT2"] = dAmt_EETemp;
                                drNew["GB1"] = drNew1["GB1"].ToString().Trim();
                                oQTable.Rows.Add(drNew);
                            }
                        }
                    }
                }
                #endregion
            }
            // DataSet.Tables.Add throws when a table with the same name is already present, so the
            // detail table's name must differ from the other tables in DbConn's dataset.
            DbConn.dbDataSet.Tables.Add(oQTable);
            #endregion

            // Maps the grouping column to the area code that the description lookup expects:
            // DEPARTMENT to DEP, COSTCENTER or COST_CENTRE to CST, CATEGORY to CAT, COMPANY to
            // CPY. Other columns leave the code empty, and no description is fetched for them.
            string sArea = "";
            string sCat = "";

            if (itemPayroll.GB1.Trim() != "" && (itemPayroll.GB1.Trim() == "DEPARTMENT"))
            {
                sArea = "DEP";
            }

            if (itemPayroll.GB1.Trim() != "" && (itemPayroll.GB1.Trim() == "COSTCENTER" || itemPayroll.GB1.Trim() == "COST_CENTRE"))
            {
                sArea = "CST";
            }

            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
            {
                sArea = "CAT";
            }

            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
            {
                sArea = "CPY";
            }

            // The same mapping for the second grouping column, used only for the detail table's
            // GB2.
            if (itemPayroll.GB2.Trim() != "" && (itemPayroll.GB2.Trim() == "DEPARTMENT"))
            {
                sCat = "DEP";
            }

            if (itemPayroll.GB2.Trim() != "" && (itemPayroll.GB2.Trim() == "COSTCENTER" || itemPayroll.GB2.Trim() == "COST_CENTRE"))
            {
                sCat = "CST";
            }

            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "CATEGORY")
            {
                sCat = "CAT";
            }

            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COMPANY")
            {
                sCat = "CPY";
            }

            string sTitle = "";
            string sTitle2 = "";
            // Appends each group value's description in parentheses, so department "D01" with
            // description "Finance" becomes "D01(Finance)". This runs one lookup per row. sTitle
            // carries over between rows, and for an unmapped column it stays "" and yields
            // "D01()".
            for (int i = 0; i < oQTable.Rows.Count; i++)
            {
                DataRow drNew1 = oQTable.Rows[i];
                if (sArea == "DEP" || sArea == "CST" || sArea == "CAT")
                {
                    sTitle = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drNew1["GB1"].ToString().Trim(), sArea);
                }
                if (sArea == "CPY")
                {
                    sTitle = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drNew1["GB1"].ToString().Trim());
                }
                if (sCat == "DEP" || sCat == "CST" || sCat == "CAT")
                {
                    sTitle2 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drNew1["GB2"].ToString().Trim(), sCat);
                }
                if (sCat == "CPY")
                {
                    sTitle2 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drNew1["GB2"].ToString().Trim());
                }

                if (itemPayroll.GB1.Trim() != "")
                {
                    drNew1["GB1"] = drNew1["GB1"].ToString().Trim() + "(" + sTitle + ")";
                }
                if (itemPayroll.GB2.Trim() != "")
                {
                    drNew1["GB2"] = drNew1["GB2"].ToString().Trim() + "(" + sTitle2 + ")";
                }
            }

            #region Sub Total by GB1
            // Subtotal table with one row per GB1 value. Every amount column defaults to 0, so the
            // empty-text tests in the accumulation below are false and each hit simply adds.
            oTable = new DataTable(sTotalTableName);
            oTable.Columns.Add("Basic", typeof(System.Decimal));
            oTable.Columns["Basic"].DefaultValue = 0;
            oTable.Columns.Add("NPL", typeof(System.Decimal));
            oTable.Columns["NPL"].DefaultValue = 0;
            oTable.Columns.Add("OT", typeof(System.Decimal));
            oTable.Columns["OT"].DefaultValue = 0;
            oTable.Columns.Add("Shift", typeof(System.Decimal));
            oTable.Columns["Shift"].DefaultValue = 0;
            oTable.Columns.Add("RestDay", typeof(System.Decimal));
            oTable.Columns["RestDay"].DefaultValue = 0;
            oTable.Columns.Add("Bonus", typeof(System.Decimal));
            oTable.Columns["Bonus"].DefaultValue = 0;
            oTable.Columns.Add("Allowances", typeof(System.Decimal));
            oTable.Columns["Allowances"].DefaultValue = 0;
            oTable.Columns.Add("GrossWages", typeof(System.Decimal));
            oTable.Columns["GrossWages"].DefaultValue = 0;
            oTable.Columns.Add("Deductions", typeof(System.Decimal));
            oTable.Columns["Deductions"].DefaultValue = 0;
            oTable.Columns.Add("EeCPF", typeof(System.Decimal));
            oTable.Columns["EeCPF"].DefaultValue = 0;
            oTable.Columns.Add("NettWages", typeof(System.Decimal));
            oTable.Columns["NettWages"].DefaultValue = 0;
            oTable.Columns.Add("CPFWages", typeof(System.Decimal));
            oTable.Columns["CPFWages"].DefaultValue = 0;
            oTable.Columns.Add("ErCPF", typeof(System.Decimal));
            oTable.Columns["ErCPF"].DefaultValue = 0;
            oTable.Columns.Add("FWL", typeof(System.Decimal));
            oTable.Columns["FWL"].DefaultValue = 0;
            oTable.Columns.Add("SDF", typeof(System.Decimal));
            oTable.Columns["SDF"].DefaultValue = 0;
            oTable.Columns.Add("MSO", typeof(System.Decimal));
            oTable.Columns["MSO"].DefaultValue = 0;
            oTable.Columns.Add("EeSOCSO", typeof(System.Decimal));
            oTable.Columns["EeSOCSO"].DefaultValue = 0;
            oTable.Columns.Add("ErSOCSO", typeof(System.Decimal));
            oTable.Columns["ErSOCSO"].DefaultValue = 0;
            oTable.Columns.Add("PCB", typeof(System.Decimal));
            oTable.Columns["PCB"].DefaultValue = 0;
            oTable.Columns.Add("GB1", typeof(System.String));
            oTable.Rows.Clear();
            // The GB1 primary key lets Rows.Find locate a group's row and rejects a second row
            // with the same value.
            oTable.PrimaryKey = new DataColumn[] { oTable.Columns["GB1"] };

            // Runs over GB1Temp again using the raw PAYCODE, not the GetDesc label, and the GB1
            // value exactly as the query returned it.
            for (int i = 0; i < DbConn.dbDataSet.Tables["GB1Temp"].Rows.Count; i++)
            {
                DataRow drTemp = DbConn.dbDataSet.Tables["GB1Temp"].Rows[i];

                string sPaycodeTemp = drTemp["PAYCODE"].ToString().Trim();
                string sTransTypeTemp = drTemp["TRANSTYPE"].ToString().Trim();
                decimal dAmt_EETemp = drTemp["AMT_EE"].ToString().Trim() == "" ? 0 : decimal.Parse(drTemp["AMT_EE"].ToString().Trim());
                decimal dAmt_ERTemp = drTemp["AMT_ER"].ToString().Trim() == "" ? 0 : decimal.Parse(drTemp["AMT_ER"].ToString().Trim());
                string sGB1 = drTemp["GB1"].ToString().Trim();

                // Find-or-create per group. For group "D01", BASIC 3000 first creates a row with
                // Basic 3000, then an OVERTIME 200 row is found and its OT becomes 0 + 200.
                DataRow drTotal = oTable.Rows.Find(drTemp["GB1"].ToString().Trim());
                if (drTotal != null)
                {
                    // The first matching branch wins, so the order matters: TRANSTYPE checks for
                    // BASIC, NPL, overtime, shift and rest-day come before the paycode checks for
                    // FWL and BONU and the ALLOW sign checks. NPL totals are rounded to two places
                    // at every addition.
                    if (sTransTypeTemp == "WAGES" && sPaycodeTemp == "BASIC")
                        drTotal["Basic"] = (drTotal["Basic"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["Basic"].ToString().Trim()) + dAmt_EETemp);
                    else if (sTransTypeTemp == "WAGES" && sPaycodeTemp == "ABSENT_AMT")
                        drTotal["NPL"] = (drTotal["NPL"].ToString().Trim() == "" ? 0 : decimal.Parse(Math.Round(Convert.ToDecimal(drTotal["NPL"].ToString().Trim()) + Convert.ToDecimal(dAmt_EETemp), 2).ToString()));
                    else if (sTransTypeTemp == "NPL_DAY" || sTransTypeTemp == "NPL_HOUR")
                        drTotal["NPL"] = (drTotal["NPL"].ToString().Trim() == "" ? 0 : decimal.Parse(Math.Round(Convert.ToDecimal(drTotal["NPL"].ToString().Trim()) + Convert.ToDecimal(dAmt_EETemp), 2).ToString()));
                    else if (sTransTypeTemp == "OVERTIME")
                        drTotal["OT"] = (drTotal["OT"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["OT"].ToString().Trim()) + dAmt_EETemp);
                    else if (sTransTypeTemp == "SHIFT")
                        drTotal["Shift"] = (drTotal["Shift"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["Shift"].ToString().Trim()) + dAmt_EETemp);
                    else if (sTransTypeTemp == "RESTDAY")
                        drTotal["RestDay"] = (drTotal["RestDay"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["RestDay"].ToString().Trim()) + dAmt_EETemp);
                    else if (sPaycodeTemp == "FWL")
                    {
                        // FWL always adds to the FWL column, and also to Allowances when it is a
                        // positive ALLOW row. Because this branch comes first, FWL is not counted
                        // a second time by the general ALLOW branch.
                        if (sTransTypeTemp == "ALLOW" && dAmt_EETemp > 0)
                            drTotal["Allowances"] = (drTotal["Allowances"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["Allowances"].ToString().Trim()) + dAmt_EETemp);
                        drTotal["FWL"] = (drTotal["FWL"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["FWL"].ToString().Trim()) + dAmt_EETemp);
                    }
                    else if (sPaycodeTemp.Contains("BONU") && sTransTypeTemp == "ALLOW")
                    {
                        // Contains is case-sensitive, so only codes holding uppercase "BONU" reach
                        // this block. Codes starting with it count as Bonus, while others such as
                        // "XBONUS" go to Allowances when positive and to Deductions when zero or
                        // negative.
                        if (sPaycodeTemp.Length >= 4 && sPaycodeTemp.Substring(0, 4).ToUpper() == "BONU")
                            drTotal["Bonus"] = (drTotal["Bonus"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["Bonus"].ToString().Trim()) + dAmt_EETemp);
                        else
                            if (dAmt_EETemp > 0)
                                drTotal["Allowances"] = (drTotal["Allowances"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["Allowances"].ToString().Trim()) + dAmt_EETemp);
                            else
                                drTotal["Deductions"] = (drTotal["Deductions"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["Deductions"].ToString().Trim()) + dAmt_EETemp);
                    }
                    else if (sTransTypeTemp == "ALLOW" && dAmt_EETemp > 0)
                        drTotal["Allowances"] = (drTotal["Allowances"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["Allowances"].ToString().Trim()) + dAmt_EETemp);
                    else if (sTransTypeTemp == "WAGES" && sPaycodeTemp == "GROSS_WAGE")
                        drTotal["GrossWages"] = (drTotal["GrossWages"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["GrossWages"].ToString().Trim()) + dAmt_EETemp);
                    else if (sTransTypeTemp == "ALLOW" && dAmt_EETemp < 0)
                        drTotal["Deductions"] = (drTotal["Deductions"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["Deductions"].ToString().Trim()) + dAmt_EETemp);
                    else if (sTransTypeTemp == "WAGES" && (sPaycodeTemp == "CPFEMP" || sPaycodeTemp == "EPF_EMP"))
                    {
                        // CPFEMP and EPF_EMP wage rows feed both the employee and the employer CPF
                        // columns at once.
                        drTotal["EeCPF"] = (drTotal["EeCPF"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["EeCPF"].ToString().Trim()) + dAmt_EETemp);
                        drTotal["ErCPF"] = (drTotal["ErCPF"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["ErCPF"].ToString().Trim()) + dAmt_ERTemp);
                    }
                    else if (sTransTypeTemp == "WAGES" && sPaycodeTemp == "NETT_WAGE")
                        drTotal["NettWages"] = (drTotal["NettWages"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["NettWages"].ToString().Trim()) + dAmt_EETemp);
                    else if (sTransTypeTemp == "WAGES" && (sPaycodeTemp == "CPF_WAGE" || sPaycodeTemp == "EPF_WAGE"))
                        drTotal["CPFWages"] = (drTotal["CPFWages"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["CPFWages"].ToString().Trim()) + dAmt_EETemp);
                    else if (sTransTypeTemp == "WAGES" && (sPaycodeTemp == "SDF" || sPaycodeTemp == "HRD"))
                        drTotal["SDF"] = (drTotal["SDF"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["SDF"].ToString().Trim()) + dAmt_ERTemp);
                    else if (sTransTypeTemp == "WAGES" && sPaycodeTemp == "ANLV_BAL")
                        drTotal["MSO"] = (drTotal["MSO"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["MSO"].ToString().Trim()) + dAmt_EETemp);
                    else if (sPaycodeTemp == "PCB")
                        drTotal["PCB"] = (drTotal["PCB"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["PCB"].ToString().Trim()) + dAmt_EETemp);
                    else if (sPaycodeTemp == "SOCSO_EMP")
                    {
                        // SOCSO_EMP is matched by paycode for any transaction type and fills both
                        // the employee and the employer SOCSO columns.
                        drTotal["EeSOCSO"] = (drTotal["EeSOCSO"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["EeSOCSO"].ToString().Trim()) + dAmt_EETemp);
                        drTotal["ErSOCSO"] = (drTotal["ErSOCSO"].ToString().Trim() == "" ? 0 : decimal.Parse(drTotal["ErSOCSO"].ToString().Trim()) + dAmt_ERTemp);
                    }
                }
                else
                {
                    // A new group row gets only the matching column; the others keep the default
                    // 0. If the first row seen for "D02" is OVERTIME 120, the row starts with OT
                    // 120 and zeros elsewhere.
                    drTotal = oTable.NewRow();
                    if (sTransTypeTemp == "WAGES" && sPaycodeTemp == "BASIC")
                        drTotal["Basic"] = dAmt_EETemp;
                    else if ((sTransTypeTemp == "WAGES" && sPaycodeTemp == "ABSENT_AMT") || sTransTypeTemp == "NPL_DAY" || sTransTypeTemp == "NPL_HOUR")
                        drTotal["NPL"] = dAmt_EETemp;
                    else if (sTransTypeTemp == "OVERTIME")
                        drTotal["OT"] = dAmt_EETemp;
                    else if (sTransTypeTemp == "SHIFT")
                        drTotal["Shift"] = dAmt_EETemp;
                    else if (sTransTypeTemp == "RESTDAY")
                        drTotal["RestDay"] = dAmt_EETemp;
                    else if (sPaycodeTemp == "FWL")
                    {
                        if (sTransTypeTemp == "ALLOW" && dAmt_EETemp > 0)
                            drTotal["Allowances"] = dAmt_EETemp;
                        drTotal["FWL"] = dAmt_EETemp;
                    }
                    else if (sPaycodeTemp.Contains("BONU") && sTransTypeTemp == "ALLOW")
                    {
                        if (sPaycodeTemp.Length >= 4 && sPaycodeTemp.Substring(0, 4).ToUpper() == "BONU")
                            drTotal["Bonus"] = dAmt_EETemp;
                        else
                            if (dAmt_EETemp > 0)
                                drTotal["Allowances"] = dAmt_EETemp;
                            else
                                drTotal["Deductions"] = dAmt_EETemp;
                    }
                    else if (sTransTypeTemp == "ALLOW" && dAmt_EETemp > 0)
                        drTotal["Allowances"] = dAmt_EETemp;
                    else if (sTransTypeTemp == "WAGES" && sPaycodeTemp == "GROSS_WAGE")
                        drTotal["GrossWages"] = dAmt_EETemp;
                    else if (sTransTypeTemp == "ALLOW" && dAmt_EETemp < 0)
                        drTotal["Deductions"] = dAmt_EETemp;
                    else if (sTransTypeTemp == "WAGES" && (sPaycodeTemp == "CPFEMP" || sPaycodeTemp == "EPF_EMP"))
                    {
                        drTotal["EeCPF"] = dAmt_EETemp;
                        drTotal["ErCPF"] = dAmt_ERTemp;
                    }
                    else if (sTransTypeTemp == "WAGES" && sPaycodeTemp == "NETT_WAGE")
                        drTotal["NettWages"] = dAmt_EETemp;
                    else if (sTransTypeTemp == "WAGES" && (sPaycodeTemp == "CPF_WAGE" || sPaycodeTemp == "EPF_WAGE"))
                        drTotal["CPFWages"] = dAmt_EETemp;
                    else if (sTransTypeTemp == "WAGES" && (sPaycodeTemp == "SDF" || sPaycodeTemp == "HRD"))
                        drTotal["SDF"] = dAmt_ERTemp;
                    else if (sTransTypeTemp == "WAGES" && sPaycodeTemp == "ANLV_BAL")
                        drTotal["MSO"] = dAmt_EETemp;
                    else if (sPaycodeTemp == "SOCSO_EMP")
                    {
                        drTotal["EeSOCSO"] = dAmt_EETemp;
                        drTotal["ErSOCSO"] = dAmt_ERTemp;
                    }
                    else if (sPaycodeTemp == "PCB")
                        drTotal["PCB"] = dAmt_EETemp;

                    // The stored key is the trimmed value, the same form Rows.Find is given above.
                    drTotal["GB1"] = sGB1;
                    oTable.Rows.Add(drTotal);
                }
            }

            // Descriptions are appended only after all totals are summed, because Find looks rows
            // up by the bare GB1 value.
            for (int i = 0; i < oTable.Rows.Count; i++)
            {
                DataRow drTotal = oTable.Rows[i];
                if (sArea == "DEP" || sArea == "CST" || sArea == "CAT")
                {
                    sTitle = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drTotal["GB1"].ToString().Trim(), sArea);
                }
                if (sArea == "CPY")
                {
                    sTitle = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drTotal["GB1"].ToString().Trim());
                }
                if (itemPayroll.GB1.Trim() != "")
                {
                    drTotal["GB1"] = drTotal["GB1"].ToString().Trim() + "(" + sTitle + ")";
                }
            }
            DbConn.dbDataSet.Tables.Add(oTable);
            #endregion

            #region Get Allowance & Deduction by GB1
            // Allowance and deduction query per group. It returns every ALLOW transaction with its
            // amount (NULL as 0), a description from ALLOWNCE for the year given by the first four
            // characters of Period2 (falling back to the paycode), and IS_FUND.
            sSQL = "select AMT_EE,[DESC],IS_FUND,GB1 FROM (";
            sSQL += "SELECT ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) AMT_EE,";

            // The DESC and IS_FUND lookups are scalar subqueries, so SQL Server raises an error if
            // ALLOWNCE holds more than one row for the same code and year.
            sSQL += "ISNULL((SELECT [DESC] FROM ALLOWNCE WHERE ALLOW_CODE = P_HTRX.PAYCODE AND [YEAR] = LEFT('" + EscapeSqlLiteral(itemPayroll.Period2) + "', 4)),P_HTRX.PAYCODE) [DESC],";

            sSQL += "(SELECT IS_FUND FROM ALLOWNCE WHERE ALLOW_CODE = P_HTRX.PAYCODE AND [YEAR] = LEFT('" + EscapeSqlLiteral(itemPayroll.Period2) + "', 4)) IS_FUND, EMPSERV." + QuoteSqlIdentifier(itemPayroll.GB1) + " as GB1 from EMPLOYEE,P_HTRX LEFT JOIN EMPSERV on (P_HTRX.EMPCODE=EMPSERV.EMP_NO and P_HTRX.PERIOD=EMPSERV.PERIOD) LEFT OUTER JOIN ALLOWNCE on " +
                "P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR=LEFT('" + EscapeSqlLiteral(itemPayroll.Period2) + "', 4) " +
                "  where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itemPayroll.Period) + "' and '" + EscapeSqlLiteral(itemPayroll.Period2) + "' ";
            if (itemPayroll.isNonPayrollItem == "0")
            {
                sSQL += " AND (ALLOWNCE.IS_NPITEM<>'T' OR ALLOWNCE.IS_NPITEM IS NULL) ";
            }
            sSQL += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
            // The exclusion list is shorter than the main query's, but only ALLOW rows are
            // selected below.
            sSQL += " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') \r\n";

            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                sSQL += "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
            }
            // Filters here use EPayrollSession.XQuery and ReportEngine.HideWage rather than the
            // token's XQuery and sHideWage, and UQuery maps company columns to P_HTRX.COMPANY.
            sSQL += "and P_HTRX.CYCLE in (SELECT * FROM dbo.GetCycle('" + EscapeSqlLiteral(itemPayroll.Cycle) + "')) and TRANSTYPE='ALLOW' "
                 + "\r\n" + EPayrollSession.XQuery + "\r\n" + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "\r\n" + ReportEngine.HideWage();

            // The inner select is wrapped as derived table A, which SQL Server requires to carry
            // an alias.
            sSQL += "\r\n)A";
            bOpenTableOK = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "GB1ADTemp");
            #endregion

            if (!bOpenTableOK)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }


            // Each row pairs one allowance with one deduction within a group, so the two lists
            // print side by side.
            oTable = new DataTable(sADTableName);
            oTable.Columns.Add("GB1", typeof(System.String));
            oTable.Columns.Add("Allowance", typeof(System.String));
            oTable.Columns.Add("Amount1", typeof(System.Decimal));
            oTable.Columns.Add("IsFund1", typeof(System.String));
            oTable.Columns.Add("Deduction", typeof(System.String));
            oTable.Columns.Add("Amount2", typeof(System.Decimal));
            oTable.Columns.Add("IsFund2", typeof(System.String));
            oTable.Rows.Clear();

            if (!bOpenTableOK)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                // With no rows the pairing is skipped, but the empty table is still added below.
                if (DbConn.dbDataSet.Tables["GB1ADTemp"].Rows.Count > 0)
                {
                    int found = 0;
                    int foundAllow = 0;

                    //The following code is to get Earning & Deduction from the query result set...
                    DataView dvAllow;
                    // Rows are read through a DataView sorted on DESC, so allowances and
                    // deductions are visited in that order, not in query order.
                    dvAllow = new DataView(DbConn.dbDataSet.Tables["GB1ADTemp"]);
                    dvAllow.Sort = "DESC";

                    #region Agg for Earning
                    for (int i = 0; i < dvAllow.Count; i++)
                    {
                        DataRow drDC = dvAllow[i].Row;
                        // AMT_EE is never NULL here thanks to ISNULL in the query; rows of exactly
                        // zero are ignored by both passes.
                        if (decimal.Parse(drDC["AMT_EE"].ToString()) > 0)
                        {
                            #region Checking for duplicate

                            //We don't use the "for" method here is because it seems impossible to handle Earnings and Deductions in a single "for" method
                            DataRow[] drNew1arr = oTable.Select("GB1='" + drDC["GB1"].ToString().Trim().Replace("'", "''") + "'");

                            // The first positive row of a group creates its row. Later rows add to
                            // the row with the same label, so Meal 50 and Meal 30 give Amount1 80,
                            // or a new row is started.
                            if (drNew1arr.Length == 0)
                            {
                                DataRow drAllow = oTable.NewRow();
                                drAllow["GB1"] = drDC["GB1"].ToString().Trim();
                                drAllow["Allowance"] = drDC["DESC"].ToString().Trim();
                                // The amount is assigned as text and converted to the column's
                                // decimal type on assignment.
                                drAllow["Amount1"] = drDC["AMT_EE"].ToString().Trim();
                                drAllow["IsFund1"] = drDC["IS_FUND"].ToString().Trim();
                                oTable.Rows.Add(drAllow);
                            }
                            else
                            {
                                foreach (DataRow dr in drNew1arr)
                                {
                                    if (dr["Allowance"].ToString().Trim() == drDC["DESC"].ToString().Trim())
                                    {
                                        dr["Amount1"] = decimal.Parse(dr["Amount1"].ToString().Trim()) + decimal.Parse(drDC["AMT_EE"].ToString());
                                        found = 1;
                                        break;
                                    }
                                    else if (dr["Allowance"].ToString().Trim() == "")
                                    {
                                        // This branch fills only Amount1 and leaves the Allowance
                                        // and IsFund1 columns as they were.
                                        dr["Amount1"] = drDC["AMT_EE"].ToString();
                                        found = 1;
                                        break;
                                    }
                                }
                                if (found == 0)
                                {
                                    DataRow drAllow = oTable.NewRow();
                                    drAllow["GB1"] = drDC["GB1"].ToString().Trim();
                                    drAllow["Allowance"] = drDC["DESC"].ToString().Trim();
                                    drAllow["Amount1"] = drDC["AMT_EE"].ToString().Trim();
                                    drAllow["IsFund1"] = drDC["IS_FUND"].ToString().Trim();
                                    oTable.Rows.Add(drAllow);
                                }
                                // The flag is cleared after every row so the next row starts with
                                // no match.
                                found = 0;
                            }
                            //End - the "for" method for "Earning/Allowance"
                            #endregion
                        }
                    }
                    #endregion

                    #region Agg for Deduction
                    for (int i = 0; i < dvAllow.Count; i++)
                    {
                        DataRow drBasic = dvAllow[i].Row;
                        // The deduction pass runs after the allowance pass, so deductions fill the
                        // empty Deduction slots of rows already created for allowances.
                        if (decimal.Parse(drBasic["AMT_EE"].ToString()) < 0)
                        {
                            //We don't use the "for" method here is because it seems impossible to handle Earnings and Deductions in a single "for" method
                            DataRow[] drNew1arr = oTable.Select("GB1='" + drBasic["GB1"].ToString().Trim().Replace("'", "''") + "'");

                            // For a group with no row yet, a row holding only the deduction is
                            // created, with Allowance left null.
                            if (drNew1arr.Length == 0)
                            {
                                DataRow drAllow = oTable.NewRow();
                                drAllow["GB1"] = drBasic["GB1"].ToString().Trim();
                                drAllow["Deduction"] = drBasic["DESC"].ToString().Trim();
                                drAllow["Amount2"] = drBasic["AMT_EE"].ToString().Trim();
                                drAllow["IsFund2"] = drBasic["IS_FUND"].ToString().Trim();
                                oTable.Rows.Add(drAllow);
                            }
                            else
                            {
                                foreach (DataRow dr in drNew1arr)
                                {
                                    // Same pairing rule as the detail table. With allowance rows A
                                    // and B, deductions X and Y fill those rows, and a third
                                    // deduction Z gets its own row.
                                    if (dr["Deduction"].ToString().Trim() == "")
                                    {
                                        dr["Deduction"] = drBasic["DESC"].ToString().Trim();
                                        dr["Amount2"] = drBasic["AMT_EE"].ToString().Trim();
                                        dr["IsFund2"] = drBasic["IS_FUND"].ToString().Trim();
                                        foundAllow = 1;
                                        break;
                                    }
                                    else if (dr["Deduction"].ToString().Trim() == drBasic["DESC"].ToString().Trim())
                                    {
                                        dr["Amount2"] = decimal.Parse(dr["Amount2"].ToString()) + decimal.Parse(drBasic["AMT_EE"].ToString().Trim());
                                        foundAllow = 1;
                                        break;
                                    }
                                }
                                // No free slot and no matching label, so the deduction gets a row
                                // of its own in that group.
                                if (foundAllow == 0)
                                {
                                    DataRow drAllow = oTable.NewRow();
                                    drAllow["GB1"] = drBasic["GB1"].ToString().Trim();
                                    drAllow["Deduction"] = drBasic["DESC"].ToString().Trim();
                                    drAllow["Amount2"] = drBasic["AMT_EE"].ToString().Trim();
                                    drAllow["IsFund2"] = drBasic["IS_FUND"].ToString().Trim();
                                    oTable.Rows.Add(drAllow);
                                }
                                // Cleared per row so one match does not suppress the new row for a
                                // later deduction.
                                foundAllow = 0;
                            }
                            //End - the "for" method for "Earning/Allowance"
                        }
                    }
                    #endregion

                    // Appends group descriptions here too, using the area code chosen earlier.
                    for (int i = 0; i < oTable.Rows.Count; i++)
                    {
                        DataRow drNew1 = oTable.Rows[i];
                        if (sArea == "DEP" || sArea == "CST" || sArea == "CAT")
                        {
                            sTitle = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drNew1["GB1"].ToString().Trim(), sArea);
                        }
                        if (sArea == "CPY")
                        {
                            sTitle = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drNew1["GB1"].ToString().Trim());
                        }

                        if (itemPayroll.GB1.Trim() != "")
                        {
                            drNew1["GB1"] = drNew1["GB1"].ToString().Trim() + "(" + sTitle + ")";
                        }
                    }
                }
                // Added whether or not GB1ADTemp had rows; the name passed for this table must be
                // unique in the dataset.
                DbConn.dbDataSet.Tables.Add(oTable);

                if (bOpenTableOK)
                {
                    // Company-wide query: every transaction type for the same period, cycles and
                    // filters, without grouping, feeding the single total row.
                    sSQL = "select EMPCODE,PERIOD,CYCLE,DAY,HOUR,FREQUENCY,P_HTRX.PAYCODE, "+Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt)+" AMT_EE,"+Query.Decrypt("AMT_ER",EPayrollSession.IsEncrypt)+" "+
                        "AMT_ER,TRANSTYPE,DEPARTMENT,P_HTRX.CATEGORY,COSTCENTER,COMPANY from EMPLOYEE,P_HTRX LEFT OUTER JOIN ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR=LEFT('" + EscapeSqlLiteral(itemPayroll.Period2) + "',4) "+
                        " where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itemPayroll.Period) + "' and '" + EscapeSqlLiteral(itemPayroll.Period2) + "' " + (itemPayroll.isNonPayrollItem == "0" ? " AND (ALLOWNCE.IS_NPITEM<>'T' OR ALLOWNCE.IS_NPITEM IS NULL) " : "") +
                        " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                        " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + " 'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') \r\n" +
                        (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom) ? "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") " : "") +
                        "and P_HTRX.CYCLE in (SELECT * FROM dbo.GetCycle('" + EscapeSqlLiteral(itemPayroll.Cycle) + "'))" +
                        "\r\n" + EPayrollSession.XQuery + "\r\n" +
                        ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "\r\n" + ReportEngine.HideWage();

                    bOpenTableOK = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "CompanyTotal");

                    if (!bOpenTableOK)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                    else
                    {
                        // Same columns as the group subtotals, without GB1, plus SDFR (a truncated
                        // SDF) and NegativeWage.
                        oTable = new DataTable(sCampanyTotalTable);
                        oTable.Columns.Add("Basic", typeof(System.Decimal));
                        oTable.Columns["Basic"].DefaultValue = 0;
                        oTable.Columns.Add("NPL", typeof(System.Decimal));
                        oTable.Columns["NPL"].DefaultValue = 0;
                        oTable.Columns.Add("OT", typeof(System.Decimal));
                        oTable.Columns["OT"].DefaultValue = 0;
                        oTable.Columns.Add("Shift", typeof(System.Decimal));
                        oTable.Columns["Shift"].DefaultValue = 0;
                        oTable.Columns.Add("RestDay", typeof(System.Decimal));
                        oTable.Columns["RestDay"].DefaultValue = 0;
                        oTable.Columns.Add("Bonus", typeof(System.Decimal));
                        oTable.Columns["Bonus"].DefaultValue = 0;
                        oTable.Columns.Add("Allowances", typeof(System.Decimal));
                        oTable.Columns["Allowances"].DefaultValue = 0;
                        oTable.Columns.Add("GrossWages", typeof(System.Decimal));
                        oTable.Columns["GrossWages"].DefaultValue = 0;
                        oTable.Columns.Add("Deductions", typeof(System.Decimal));
                        oTable.Columns["Deductions"].DefaultValue = 0;
                        oTable.Columns.Add("EeCPF", typeof(System.Decimal));
                        oTable.Columns["EeCPF"].DefaultValue = 0;
                        oTable.Columns.Add("NettWages", typeof(System.Decimal));
                        oTable.Columns["NettWages"].DefaultValue = 0;
                        oTable.Columns.Add("CPFWages", typeof(System.Decimal));
                        oTable.Columns["CPFWages"].DefaultValue = 0;
                        oTable.Columns.Add("ErCPF", typeof(System.Decimal));
                        oTable.Columns["ErCPF"].DefaultValue = 0;
                        oTable.Columns.Add("FWL", typeof(System.Decimal));
                        oTable.Columns["FWL"].DefaultValue = 0;
                        oTable.Columns.Add("SDF", typeof(System.Decimal));
                        oTable.Columns["SDF"].DefaultValue = 0;
                        oTable.Columns.Add("SDFR", typeof(System.Decimal));
                        oTable.Columns["SDFR"].DefaultValue = 0;
                        oTable.Columns.Add("MSO", typeof(System.Decimal));
                        oTable.Columns["MSO"].DefaultValue = 0;
                        oTable.Columns.Add("NegativeWage", typeof(System.Decimal));
                        oTable.Columns["NegativeWage"].DefaultValue = 0;
                        oTable.Columns.Add("EeSOCSO", typeof(System.Decimal));
                        oTable.Columns["EeSOCSO"].DefaultValue = 0;
                        oTable.Columns.Add("ErSOCSO", typeof(System.Decimal));
                        oTable.Columns["ErSOCSO"].DefaultValue = 0;
                        oTable.Columns.Add("PCB", typeof(System.Decimal));
                        oTable.Columns["PCB"].DefaultValue = 0;

                        // One row accumulates every transaction. NewRow applies the 0 defaults,
                        // but the row joins the table only after the totals are complete.
                        DataRow drNewCompanyTotal = oTable.NewRow();

                        for (int i = 0; i < DbConn.dbDataSet.Tables["CompanyTotal"].Rows.Count; i++)
                        {
                            DataRow drNew1 = DbConn.dbDataSet.Tables["CompanyTotal"].Rows[i];

                            string sPaycodeTemp = drNew1["PAYCODE"].ToString().Trim();
                            string sTransTypeTemp = drNew1["TRANSTYPE"].ToString().Trim();
                            decimal dAmt_EETemp = drNew1["AMT_EE"].ToString().Trim() == "" ? 0 : decimal.Parse(drNew1["AMT_EE"].ToString().Trim());
                            decimal dAmt_ERTemp = drNew1["AMT_ER"].ToString().Trim() == "" ? 0 : decimal.Parse(drNew1["AMT_ER"].ToString().Trim());

                            // Uses the same first-match mapping as the group subtotals.
                            if (sTransTypeTemp == "WAGES" && sPaycodeTemp == "BASIC")
                                drNewCompanyTotal["Basic"] = (drNewCompanyTotal["Basic"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["Basic"].ToString().Trim()) + dAmt_EETemp);
                            else if (sTransTypeTemp == "WAGES" && sPaycodeTemp == "ABSENT_AMT")
                            {
                                drNewCompanyTotal["NPL"] = (drNewCompanyTotal["NPL"].ToString().Trim() == "" ? 0 : decimal.Parse(Math.Round(Convert.ToDecimal(drNewCompanyTotal["NPL"].ToString().Trim()) + Convert.ToDecimal(dAmt_EETemp), 2).ToString()));
                            }
                            else if (sTransTypeTemp == "NPL_DAY" || sTransTypeTemp == "NPL_HOUR")
                            {
                                drNewCompanyTotal["NPL"] = (drNewCompanyTotal["NPL"].ToString().Trim() == "" ? 0 : decimal.Parse(Math.Round(Convert.ToDecimal(drNewCompanyTotal["NPL"].ToString().Trim()) + Convert.ToDecimal(dAmt_EETemp), 2).ToString()));
                            }
                            else if (sTransTypeTemp == "OVERTIME")
                                drNewCompanyTotal["OT"] = (drNewCompanyTotal["OT"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["OT"].ToString().Trim()) + dAmt_EETemp);
                            else if (sTransTypeTemp == "SHIFT")
                                drNewCompanyTotal["Shift"] = (drNewCompanyTotal["Shift"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["Shift"].ToString().Trim()) + dAmt_EETemp);
                            else if (sTransTypeTemp == "RESTDAY")
                                drNewCompanyTotal["RestDay"] = (drNewCompanyTotal["RestDay"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["RestDay"].ToString().Trim()) + dAmt_EETemp);
                            else if (sPaycodeTemp == "FWL")
                            {
                                if (sTransTypeTemp == "ALLOW" && dAmt_EETemp > 0)
                                    drNewCompanyTotal["Allowances"] = (drNewCompanyTotal["Allowances"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["Allowances"].ToString().Trim()) + dAmt_EETemp);
                                drNewCompanyTotal["FWL"] = (drNewCompanyTotal["FWL"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["FWL"].ToString().Trim()) + dAmt_EETemp);
                            }
                            else if (sPaycodeTemp.Contains("BONU") && sTransTypeTemp == "ALLOW")
                            {
                                if (sPaycodeTemp.Length >= 4 && sPaycodeTemp.Substring(0, 4).ToUpper() == "BONU")
                                    drNewCompanyTotal["Bonus"] = (drNewCompanyTotal["Bonus"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["Bonus"].ToString().Trim()) + dAmt_EETemp);
                                else
                                    if (dAmt_EETemp > 0)
                                        drNewCompanyTotal["Allowances"] = (drNewCompanyTotal["Allowances"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["Allowances"].ToString().Trim()) + dAmt_EETemp);
                                    else
                                        drNewCompanyTotal["Deductions"] = (drNewCompanyTotal["Deductions"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["Deductions"].ToString().Trim()) + dAmt_EETemp);
                            }
                            else if (sTransTypeTemp == "ALLOW" && dAmt_EETemp > 0)
                                drNewCompanyTotal["Allowances"] = (drNewCompanyTotal["Allowances"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["Allowances"].ToString().Trim()) + dAmt_EETemp);
                            else if (sTransTypeTemp == "WAGES" && sPaycodeTemp == "GROSS_WAGE")
                                drNewCompanyTotal["GrossWages"] = (drNewCompanyTotal["GrossWages"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["GrossWages"].ToString().Trim()) + dAmt_EETemp);
                            else if (sTransTypeTemp == "ALLOW" && dAmt_EETemp < 0)
                                drNewCompanyTotal["Deductions"] = (drNewCompanyTotal["Deductions"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["Deductions"].ToString().Trim()) + dAmt_EETemp);
                            else if (sTransTypeTemp == "WAGES" && (sPaycodeTemp == "CPFEMP" || sPaycodeTemp == "EPF_EMP"))
                            {
                                drNewCompanyTotal["EeCPF"] = (drNewCompanyTotal["EeCPF"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["EeCPF"].ToString().Trim()) + dAmt_EETemp);
                                drNewCompanyTotal["ErCPF"] = (drNewCompanyTotal["ErCPF"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["ErCPF"].ToString().Trim()) + dAmt_ERTemp);
                            }
                            else if (sTransTypeTemp == "WAGES" && sPaycodeTemp == "NETT_WAGE")
                            {
                                drNewCompanyTotal["NettWages"] = (drNewCompanyTotal["NettWages"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["NettWages"].ToString().Trim()) + dAmt_EETemp);
                            }
                            else if (sTransTypeTemp == "WAGES" && (sPaycodeTemp == "CPF_WAGE" || sPaycodeTemp == "EPF_WAGE"))
                                drNewCompanyTotal["CPFWages"] = (drNewCompanyTotal["CPFWages"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["CPFWages"].ToString().Trim()) + dAmt_EETemp);
                            else if (sTransTypeTemp == "WAGES" && (sPaycodeTemp == "SDF" || sPaycodeTemp == "HRD"))
                            {
                                drNewCompanyTotal["SDF"] = (drNewCompanyTotal["SDF"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["SDF"].ToString().Trim()) + dAmt_ERTemp);
                                // SDF and SDFR receive the same employer amount; they differ only
                                // in the final rounding.
                                drNewCompanyTotal["SDFR"] = (drNewCompanyTotal["SDFR"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["SDFR"].ToString().Trim()) + dAmt_ERTemp);
                            }
                            else if (sTransTypeTemp == "WAGES" && sPaycodeTemp == "ANLV_BAL")
                                drNewCompanyTotal["MSO"] = (drNewCompanyTotal["MSO"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["MSO"].ToString().Trim()) + dAmt_EETemp);
                            else if (sPaycodeTemp == "PCB")
                                drNewCompanyTotal["PCB"] = (drNewCompanyTotal["PCB"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["PCB"].ToString().Trim()) + dAmt_EETemp);
                            else if (sPaycodeTemp == "SOCSO_EMP")
                            {
                                drNewCompanyTotal["EeSOCSO"] = (drNewCompanyTotal["EeSOCSO"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["EeSOCSO"].ToString().Trim()) + dAmt_EETemp);
                                drNewCompanyTotal["ErSOCSO"] = (drNewCompanyTotal["ErSOCSO"].ToString().Trim() == "" ? 0 : decimal.Parse(drNewCompanyTotal["ErSOCSO"].ToString().Trim()) + dAmt_ERTemp);
                            }
                            else
                            { }
                        }

                        //To display numbers and decimals (retain internationalization of sorts)
                        drNewCompanyTotal["Basic"] = Math.Round(decimal.Parse(drNewCompanyTotal["Basic"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        // Banker's rounding to two places: 10.125 becomes 10.12 and 10.135 becomes
                        // 10.14.
                        drNewCompanyTotal["NPL"] = Math.Round(decimal.Parse(drNewCompanyTotal["NPL"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["OT"] = Math.Round(decimal.Parse(drNewCompanyTotal["OT"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["Shift"] = Math.Round(decimal.Parse(drNewCompanyTotal["Shift"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["RestDay"] = Math.Round(decimal.Parse(drNewCompanyTotal["RestDay"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["Bonus"] = Math.Round(decimal.Parse(drNewCompanyTotal["Bonus"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["Allowances"] = Math.Round(decimal.Parse(drNewCompanyTotal["Allowances"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["GrossWages"] = Math.Round(decimal.Parse(drNewCompanyTotal["GrossWages"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["Deductions"] = Math.Round(decimal.Parse(drNewCompanyTotal["Deductions"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["EeCPF"] = Math.Round(decimal.Parse(drNewCompanyTotal["EeCPF"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["ErCPF"] = Math.Round(decimal.Parse(drNewCompanyTotal["ErCPF"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["NettWages"] = Math.Round(decimal.Parse(drNewCompanyTotal["NettWages"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["CPFWages"] = Math.Round(decimal.Parse(drNewCompanyTotal["CPFWages"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["FWL"] = Math.Round(decimal.Parse(drNewCompanyTotal["FWL"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["SDF"] = Math.Round(decimal.Parse(drNewCompanyTotal["SDF"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["MSO"] = Math.Round(decimal.Parse(drNewCompanyTotal["MSO"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["EeSOCSO"] = Math.Round(decimal.Parse(drNewCompanyTotal["EeSOCSO"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["ErSOCSO"] = Math.Round(decimal.Parse(drNewCompanyTotal["ErSOCSO"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        drNewCompanyTotal["PCB"] = Math.Round(decimal.Parse(drNewCompanyTotal["PCB"].ToString().Trim()), 2, MidpointRounding.ToEven);
                        // SDFR drops its fraction instead of rounding, so 123.78 becomes 123 and
                        // -4.5 becomes -4.
                        drNewCompanyTotal["SDFR"] = Math.Truncate(decimal.Parse(drNewCompanyTotal["SDFR"].ToString().Trim()));

                        // getNegativeWage returns text, which must parse as a decimal before
                        // rounding.
                        drNewCompanyTotal["NegativeWage"] = Math.Round(decimal.Parse(getNegativeWage(DbConn, itemPayroll)), 2, MidpointRounding.ToEven);

                        oTable.Rows.Add(drNewCompanyTotal);

                        // The completed total row is in the table before the table joins the
                        // dataset.
                        DbConn.dbDataSet.Tables.Add(oTable);

                        // Company-wide allowance and deduction query: ALLOW rows only, with the
                        // same description and IS_FUND lookups as the group query but no GB1.
                        sSQL = "select P_HTRX.PAYCODE,ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) AMT_EE,ISNULL((SELECT[DESC] FROM ALLOWNCE WHERE ALLOW_CODE = P_HTRX.PAYCODE AND[YEAR] = LEFT('" + EscapeSqlLiteral(itemPayroll.Period2) + "', 4)),P_HTRX.PAYCODE) [DESC],(SELECT IS_FUND FROM ALLOWNCE WHERE ALLOW_CODE = P_HTRX.PAYCODE AND [YEAR] = LEFT('" + EscapeSqlLiteral(itemPayroll.Period2) + "', 4)) IS_FUND from EMPLOYEE,P_HTRX LEFT OUTER JOIN ALLOWNCE on "+
                                "P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR=LEFT('" + EscapeSqlLiteral(itemPayroll.Period2) + "', 4) "+
                                " where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itemPayroll.Period) + "' and '" + EscapeSqlLiteral(itemPayroll.Period2) + "' and P_HTRX.CYCLE in (SELECT * FROM dbo.GetCycle('" + EscapeSqlLiteral(itemPayroll.Cycle) + "')) " + (itemPayroll.isNonPayrollItem == "0" ? " AND (ALLOWNCE.IS_NPITEM<>'T' OR ALLOWNCE.IS_NPITEM IS NULL) " : "") +
                                " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                                " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + " 'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') \r\n" +
                                (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom) ? "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") " : "") +
                                "and P_HTRX.TRANSTYPE='ALLOW' \r\n"
                                + EPayrollSession.XQuery + "\r\n" + ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "\r\n" + ReportEngine.HideWage();

                        oTable = new DataTable(sADTotalTable);
                        oTable.Columns.Add("Allowance", typeof(System.String));
                        oTable.Columns.Add("Amount1", typeof(System.Decimal));
                        oTable.Columns.Add("IsFund1", typeof(System.String));
                        oTable.Columns.Add("Deduction", typeof(System.String));
                        oTable.Columns.Add("Amount2", typeof(System.Decimal));
                        oTable.Columns.Add("IsFund2", typeof(System.String));
                        oTable.Rows.Clear();

                        // The table is added before it is filled; rows added later through oTable
                        // appear in the dataset because it is the same object.
                        DbConn.dbDataSet.Tables.Add(oTable);
                        // ADTotalTemp holds the raw rows that the two passes below read.
                        bOpenTableOK = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "ADTotalTemp");

                        if (!bOpenTableOK)
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return false;
                        }
                        else
                        {
                            // With no rows the added table stays empty.
                            if (DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count > 0)
                            {
                                string Existed = "";

                                //The following code is to get Earning & Deduction from the query result set...
                                DataView dvAllow;
                                // Rows are read in the order of a DataView sorted on DESC, as in
                                // the group version.
                                dvAllow = new DataView(DbConn.dbDataSet.Tables["ADTotalTemp"]);
                                dvAllow.Sort = "DESC";

                                #region Agg for Earning
                                for (int i = 0; i < dvAllow.Count; i++)
                                {
                                    DataRow drBasic = dvAllow[i].Row;

                                    // Allowances are keyed by name alone. A quote in the name is
                                    // doubled for the DataTable filter, so "Boss's Meal" is
                                    // matched as 'Boss''s Meal'.
                                    if (decimal.Parse(drBasic["AMT_EE"].ToString()) > 0)
                                    {
                                        #region Checking for duplicate

                                        //We don't use the "for" method here is because it seems impossible to handle Earnings and Deductions in a single "for" method
                                        DataRow[] drNew1arr = oTable.Select("Allowance='" + drBasic["DESC"].ToString().Trim().Replace("'", "''") + "'");

                                        // A new name gets its own row; a repeated name adds to the
                                        // existing Amount1, so Meal 50 and Meal 30 give 80.
                                        if (drNew1arr.Length == 0)
                                        {
                                            DataRow drAllow = oTable.NewRow();
                                            drAllow["Allowance"] = drBasic["DESC"].ToString().Trim();
                                            drAllow["Amount1"] = drBasic["AMT_EE"].ToString().Trim();
                                            drAllow["IsFund1"] = drBasic["IS_FUND"].ToString().Trim();
                                            oTable.Rows.Add(drAllow);
                                        }
                                        else
                                        {
                                            foreach (DataRow dr in drNew1arr)
                                            {
                                                if (dr["Allowance"].ToString().Trim() == drBasic["DESC"].ToString().Trim())
                                                {
                                                    dr["Amount1"] = decimal.Parse(dr["Amount1"].ToString().Trim()) + decimal.Parse(drBasic["AMT_EE"].ToString());
                                                    break;
                                                }
                                            }
                                        }
                                        //End - the "for" method for "Earning/Allowance"
                                        #endregion
                                    }
                                }
                                #endregion

                                // Existed marks whether a deduction found a free slot in an
                                // existing row.
                                Existed = "0";
                                #region Agg for Deduction
                                for (int i = 0; i < dvAllow.Count; i++)
                                {
                                    DataRow drBasic = dvAllow[i].Row;
                                    // Negative amounts become deductions; zero amounts are skipped
                                    // by both passes.
                                    if (decimal.Parse(drBasic["AMT_EE"].ToString()) < 0)
                                    {
                                        //We don't use the "for" method here is because it seems impossible to handle Earnings and Deductions in a single "for" method
                                        DataRow[] drNew1arr = oTable.Select("Deduction='" + drBasic["DESC"].ToString().Trim().Replace("'", "''") + "'");

                                        // A name already present adds to its Amount2. Otherwise
                                        // the deduction goes into the first row whose Deduction is
                                        // empty, or a new row. With allowances A and B and
                                        // deductions X, Y and Z, the rows become (A,X), (B,Y) and
                                        // (null,Z).
                                        if (drNew1arr.Length == 0)
                                        {
                                            // An empty table means no allowances exist, so the
                                            // first deduction starts the first row.
                                            if (oTable.Rows.Count == 0)
                                            {
                                                DataRow drAllow = oTable.NewRow();
                                                drAllow["Deduction"] = drBasic["DESC"].ToString().Trim();
                                                drAllow["Amount2"] = drBasic["AMT_EE"].ToString().Trim();
                                                drAllow["IsFund2"] = drBasic["IS_FUND"].ToString().Trim();
                                                oTable.Rows.Add(drAllow);
                                            }
                                            else
                                            {
                                                foreach (DataRow dr in oTable.Rows)
                                                {
                                                    if (dr["Deduction"].ToString().Trim() == "")
                                                    {
                                                        dr["Deduction"] = drBasic["DESC"].ToString().Trim();
                                                        dr["Amount2"] = drBasic["AMT_EE"].ToString().Trim();
                                                        dr["IsFund2"] = drBasic["IS_FUND"].ToString().Trim();
                                                        Existed = "1";
                                                        break;
                                                    }
                                                }
                                                // No row had a free deduction slot, so a
                                                // deduction-only row is added.
                                                if (Existed == "0")
                                                {
                                                    DataRow drAllow = oTable.NewRow();
                                                    drAllow["Deduction"] = drBasic["DESC"].ToString().Trim();
                                                    drAllow["Amount2"] = drBasic["AMT_EE"].ToString().Trim();
                                                    drAllow["IsFund2"] = drBasic["IS_FUND"].ToString().Trim();
                                                    oTable.Rows.Add(drAllow);
                                                }
                                                // Reset so the next deduction starts unmatched.
                                                Existed = "0";
                                            }
                                        }
                                        else
                                        {
                                            // Adds to the existing row for this deduction name.
                                            foreach (DataRow dr in drNew1arr)
                                            {
                                                if (dr["Deduction"].ToString().Trim() == drBasic["DESC"].ToString().Trim())
                                                {
                                                    dr["Amount2"] = decimal.Parse(dr["Amount2"].ToString().Trim()) + decimal.Parse(drBasic["AMT_EE"].ToString());
                                                    break;
                                                }
                                            }
                                        }
                                        //End - the "for" method for "Earning/Allowance"
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                }
            }
            // Reached only when every query succeeded, and by then every output table built here
            // is in the dataset.
            return true;
        }

        /// <summary>
        /// Wraps a column name in brackets for SQL Server and doubles any closing bracket, so "a]b"
        /// becomes "[a]]b]" and surrounding spaces are trimmed. A null name gives "[]".
        /// </summary>
        private static string QuoteSqlIdentifier(string sName)
        {
            return "[" + (sName ?? "").Trim().Replace("]", "]]") + "]";
        }

    }

}
