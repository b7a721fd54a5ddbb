/*
 * Builds the data behind a payroll summary report for the periods Period to Period2, broken down
 * by up to two working-table columns named by itemPayroll.GB1 and itemPayroll.GB2. Posted
 * transactions are first copied into the table named by sTempTable. Every later query reads that
 * table, so the create-and-fill batch must run first and the drop comes last. From the query
 * results the method fills five DataTables in memory and adds them to DbConn.dbDataSet:
 * per-employee lines that pair earnings and deductions in the same rows, totals per GB1 value,
 * allowances and deductions per GB1 value, one company-wide total row, and company-wide allowance
 * and deduction totals. Filters for hidden wages, company and extra conditions come from the
 * EPayrollToken in the web session and are appended to each query.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Class;
using PayrollProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayrollProfileItem;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using CrystalDecisions.CrystalReports;
using CrystalDecisions.CrystalReports.Engine;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    public partial class YTDDtlAdapterNew
    {
        /// <summary>
        /// Returns true once all five result tables have been added. A failed step returns false,
        /// in most cases after copying DbConn.ErrMsg into this.ErrMsg. The five name parameters
        /// become the TableName values under which the per-employee, per-group total, per-group
        /// allowance/deduction, company total and company allowance/deduction tables are stored;
        /// when any rows exist, the per-employee table is the result of ReportEngine.Sorting.
        /// bWithTrans is passed unchanged to every OpenTable call. The session must hold an
        /// EPayrollToken, because the result of each cast is dereferenced at once.
        /// </summary>
        public bool OpenTrxTableByGB2(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName, string sTotalTableName, string sADTableName, string sCampanyTotalTable, string sADTotalTable)
        {
            string sql = "";
            // GB1 and GB2 are spliced into the statements below as bare column names and GROUP BY
            // terms of the working table. The method therefore returns false before any database
            // work when IsPlainName rejects either value. No ErrMsg is set on this path.
            if (!IsPlainName(itemPayroll.GB1) || !IsPlainName(itemPayroll.GB2)) return false;
            // Hide-wage mode from the session. With "Y" every query adds EMPLOYEE.EMP_NO='', which
            // keeps only employees with a blank number. With "Q" every employee matched by WQuery
            // is excluded. Any other value adds no condition.
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // WQuery is appended after EMP_NO<>'' inside the Q-mode subquery, so it must be empty
            // or start with a connective such as AND for the SQL to parse.
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // The returned text sits directly before 'ANLV_CUR' inside each NOT IN (...) list. It
            // must therefore be empty or a run of quoted paycodes, each followed by a comma. A
            // non-empty DbConn.ErrMsg after the lookup ends the method with false before the
            // working table is touched.
            sPaycode_Wages = GetExcludePaycode_Wages(bWithTrans, ref DbConn);
            if (DbConn.ErrMsg != "") return false;
            // Removes a working table left over under the same name, so the CREATE TABLE in the
            // next batch does not fail on an existing object. OBJECT_ID yields null when nothing
            // is there, and the DROP is then skipped. The result of the call below is not checked.
            sql = "IF OBJECT_ID('tempdb.." + sTempTable + "') IS NOT NULL DROP TABLE " + sTempTable;
            MultiCurrencyHelper.ExecuteNonQuery(DbConn, sql, false);

            // creating temporary table
            string aasdb = ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" },
                                                                                { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            // Creates the working table with a clustered index on EMP_NO and fills it in one batch
            // from P_HTRX, joined to EMPLOYEE, EMPSERV and the ALLOWNCE row of the same year. The
            // year is the first four characters of Period, so "202403" gives 2024; a Period
            // shorter than four characters makes Substring throw. The WHERE test
            // P_HTRX.PERIOD=EMPSERV.PERIOD keeps only transactions that have an EMPSERV row for
            // the same period, despite the LEFT JOIN. Trial-run rows, the listed paycodes and
            // cycles outside dbo.GetCycle are left out. IS_NPITEM 'T' allowances are also dropped
            // when isNonPayrollItem is "0".
            sql = "Create table " + sTempTable + "( \r\n" +
                         "EMPCODE nchar(12),EMP_NO nchar(12),EMP_NAME nchar(100),TERMINATION_DATE datetime,HIRED_DATE datetime,\r\n" +
                         "PERIOD nchar(6),CYCLE nchar(1),PAYCODE nchar(20),PAYCODE_SORT nchar(20),[DESC] nvarchar(50),IS_FUND nvarchar(1),\r\n" +
                         "TRANSTYPE nchar(8),FREQUENCY float,[HOUR] float,[DAY] float,AMT_EE float,AMT_ER float,CATEGORY nchar(12),\r\n" +
                         "DEPARTMENT nchar(12),COST_CENTRE nchar(12),COMPANY nchar(12))" +
                         "CREATE CLUSTERED index IDX_" + sTempTable + " on " + sTempTable + "(EMP_NO)\r\n" +
                         "INSERT INTO " + sTempTable + "\r\n" +
                         "SELECT P_HTRX.EMPCODE, EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.HIRED_DATE HIRE_DATE, P_HTRX.PERIOD, " +
                         "P_HTRX.CYCLE, P_HTRX.PAYCODE, P_HTRX.PAYCODE PAYCODE_SORT, " +
                         "(SELECT TOP 1 [DESC] FROM ALLOWNCE WHERE ALLOWNCE.[YEAR]=" + itemPayroll.Period.Substring(0, 4) + " AND ALLOWNCE.ALLOW_CODE=P_HTRX.PAYCODE) [DESC]," +
                         "(SELECT TOP 1 [IS_FUND]     FROM ALLOWNCE WHERE ALLOWNCE.[YEAR]=" + itemPayroll.Period.Substring(0, 4) + " AND ALLOWNCE.ALLOW_CODE=P_HTRX.PAYCODE) [IS_FUND]," +
                         "P_HTRX.TRANSTYPE, P_HTRX.FREQUENCY," +
                         (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1" ? "0" : "(case " +
                         "WHEN TRANSTYPE in ('OVERTIME','SHIFT','ABSENT','ALLOW','NPL_HOUR') AND (P_HTRX.HOUR <> 0 AND P_HTRX.HOUR IS NOT NULL) then " +
                         " FREQUENCY else 0 end)") + "[HOUR] \r\n," +
                         (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1" ? "0" : "(case " +
                         "WHEN TRANSTYPE in ('RESTDAY','NPL_DAY','SHIFT','ABSENT','ALLOW') AND (P_HTRX.DAY <> 0 OR (P_HTRX.DAY IS NULL AND P_HTRX.HOUR IS NULL) OR (P_HTRX.DAY = 0 AND P_HTRX.HOUR = 0)) then  \r\n" +
                         "      case when FREQUENCY=0.00 then 0\r\n" +
                         "      else FREQUENCY end \r\n" +
                         "else 0 end)") + "[DAY] \r\n" +
                         ",COALESCE(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + " , 0) AMT_EE, COALESCE(" + Query.Decrypt("P_HTRX.AMT_ER", EPayrollSession.IsEncrypt) + " , 0) AMT_ER, " +
                         "EMPSERV.CATEGORY, EMPSERV.DEPARTMENT, EMPSERV.COST_CENTRE, EMPSERV.COMPANY \r\n" +
                         "FROM EMPLOYEE INNER JOIN P_HTRX ON (P_HTRX.EMPCODE=EMPLOYEE.EMP_NO AND (P_HTRX.PERIOD BETWEEN '" +
                     itemPayroll.Period + "' AND '" + itemPayroll.Period2 + "') ) " +
                         "LEFT OUTER JOIN ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.[YEAR]='" + itemPayroll.Period.Substring(0, 4) + "' " +
                         "LEFT JOIN EMPSERV ON (EMPSERV.EMP_NO=EMPLOYEE.EMP_NO AND (EMPSERV.PERIOD BETWEEN '" + itemPayroll.Period + "' AND '" + itemPayroll.Period2 + "')) " +
                         "WHERE P_HTRX.PERIOD=EMPSERV.PERIOD AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
                         ((itemPayroll.isNonPayrollItem == "0") ? "AND (ALLOWNCE.IS_NPITEM<>'T' OR ALLOWNCE.IS_NPITEM IS NULL) " : " ") +
                         "AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'NVC', 'RESTAMT','TOTAL_GROSS_WAGE') " +
                         "AND P_HTRX.CYCLE IN (SELECT * FROM dbo.GetCycle('" + itemPayroll.Cycle + "')) " +
                         (sHideWage == "Y" ? " AND EMPLOYEE.EMP_NO='' " : (sHideWage == "Q" ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQuery + ") " : " ")) +
                         aasdb +
                         (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "" ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery : " ") +
                         (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "" ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX : " ");

            // Runs the batch above without checking its result. In that batch, AMT_EE and AMT_ER
            // pass through Query.Decrypt when EPayrollSession.IsEncrypt is set, and COALESCE turns
            // null into 0. HOUR and DAY are both 0 when the session's Payroll_Custom_TORMENEX is
            // "1". Otherwise FREQUENCY is copied into HOUR for OVERTIME, SHIFT, ABSENT, ALLOW and
            // NPL_HOUR rows whose HOUR is non-zero. It is copied into DAY for RESTDAY, NPL_DAY,
            // SHIFT, ABSENT and ALLOW rows whose DAY is non-zero, or whose DAY and HOUR are both
            // null or both 0. An OVERTIME row with HOUR 1.5 and FREQUENCY 1.5 stores HOUR 1.5 and
            // DAY 0.
            MultiCurrencyHelper.ExecuteNonQuery(DbConn, sql, false);

            // Company is overwritten with the session company code before the employee query. That
            // query uses it to pick the PPARA_RD rest-day settings through Companies_Countries.
            itemPayroll.Company = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;

            // Employee Header
            sql = "DECLARE @RESULTS TABLE\r\n (EMPCODE varchar(30), PAYCODE varchar(50), PAYCODE_SORT varchar(100),[DESC] NVARCHAR(100), TRANSTYPE varchar(100),\r\n"
                + "[HOUR] FLOAT,[DAY] FLOAT, AMT_EE float, AMT_ER float, GB1 varchar(250), GB2 varchar(250), GB1DEC varchar(250), GB2DEC varchar(250))\r\n"
                + "INSERT INTO @RESULTS\r\n"
                + "SELECT " + sTempTable + ".EMPCODE, " + sTempTable + ".PAYCODE, " + sTempTable + ".PAYCODE_SORT, " + sTempTable + ".[DESC], " + sTempTable + ".TRANSTYPE," + sTempTable + ".[HOUR]," + sTempTable + ".[DAY]," + sTempTable + ".AMT_EE, \r\n"
                + sTempTable + ".AMT_ER , "
                + (itemPayroll.GB1.Trim() == "" ? " '' AS GB1 " : sTempTable + "." + itemPayroll.GB1.Trim() + " AS GB1 ")
                + (itemPayroll.GB2.Trim() == "" ? ", '' AS GB2 " : "," + sTempTable + "." + itemPayroll.GB2.Trim() + " AS GB2 ")
                + (itemPayroll.GB1.Trim() == "COMPANY" ?
                 ", (SELECT LTRIM(RTRIM(CompanyCode)) + '(' + LTRIM(RTRIM(CompanyName)) + ')' FROM Companies WHERE CompanyCode=" + sTempTable + ".COMPANY) AS GB1DEC "
                        : ", (SELECT TOP 1 RTRIM(LTRIM([CODE]))+'('+RTRIM(LTRIM([DESC]))+')' FROM [CODE] WHERE [CODE] = " + sTempTable + "." + itemPayroll.GB1.Trim() + " AND CATEGORY='" + itemPayroll.Type1 + "') AS GB1DEC ")

                + (itemPayroll.GB2.Trim() == "COMPANY" ?
                 ", (SELECT LTRIM(RTRIM(CompanyCode)) + '(' + LTRIM(RTRIM(CompanyName)) + ')' FROM Companies WHERE CompanyCode=" + sTempTable + ".COMPANY) AS GB2DEC "
                        : ", (SELECT TOP 1 RTRIM(LTRIM([CODE]))+'('+RTRIM(LTRIM([DESC]))+')' FROM [CODE] WHERE [CODE] = " + sTempTable + "." + itemPayroll.GB2.Trim() + " AND CATEGORY='" + itemPayroll.Type2 + "') AS GB2DEC ")

                + "\r\n FROM " + sTempTable + " INNER JOIN EMPLOYEE ON (" + sTempTable + ".EMP_NO = EMPLOYEE.EMP_NO) WHERE " + sTempTable + ".PERIOD BETWEEN '" + itemPayroll.Period + "' AND '" + itemPayroll.Period2 + "'\r\n"
                + "AND " + sTempTable + ".PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS',\r\n'NVC', 'TOTAL_GROSS_WAGE') "
                + " AND " + sTempTable + ".EMPCODE IN\r\n"
                + "(" + itemPayroll.EmployeeIn + ")\r\n"
                + "AND " + sTempTable + ".CYCLE IN(SELECT * FROM dbo.GetCycle('" + itemPayroll.Cycle + "'))\r\n"
                + "SELECT EMPCODE, PAYCODE, PAYCODE_SORT,CASE WHEN TRANSTYPE='RESTDAY' THEN RD_DESC ELSE [DESC] END AS [DESC], TRANSTYPE, SUM([HOUR])[HOUR],SUM([DAY])[DAY],SUM(AMT_EE)AMT_EE,\r\nSUM(AMT_ER)AMT_ER,GB1,GB2,GB1DEC,GB2DEC,\r\n"
                + "CASE \r\n"
                + "WHEN PAYCODE = 'BASIC' THEN 1\r\n"
                + "WHEN TRANSTYPE = 'OVERTIME' THEN 2\r\n"
                + "WHEN TRANSTYPE = 'RESTDAY'THEN (RD.RD_STATUS+3)\r\n"
                + "WHEN TRANSTYPE = 'ABSENT'THEN 995\r\n"
                + "WHEN TRANSTYPE LIKE 'NPL%'THEN 996\r\n"
                + "WHEN TRANSTYPE = 'ALLOW'THEN 997\r\n"
                + "WHEN PAYCODE = 'CPFEMP'THEN 998\r\n "
                + " ELSE 999\r\n"
                + "END AS Sort FROM\r\n"
                + "@RESULTS R LEFT JOIN (SELECT RD_STATUS,RESTDAY_TYPE,RD_DESC FROM PPARA_RD, Companies_Countries where CompanyCode = '" + itemPayroll.Company + "' and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE ) RD ON R.PAYCODE=RD.RESTDAY_TYPE "
                + "WHERE AMT_EE>0 AND TRANSTYPE<>'WAGES' AND PAYCODE<>'CPFEMP'\r\n"
                + "GROUP BY EMPCODE, PAYCODE, [DESC], TRANSTYPE, PAYCODE_SORT, GB1, GB2, GB1DEC, GB2DEC,RD_STATUS,RD_DESC\r\n"
                + "UNION\r\n"
                + "SELECT EMPCODE, PAYCODE, PAYCODE_SORT, CASE WHEN TRANSTYPE='RESTDAY' THEN RD_DESC ELSE [DESC] END AS [DESC], TRANSTYPE, SUM([HOUR])[HOUR],SUM([DAY])[DAY],SUM(AMT_EE)AMT_EE,\r\n"
                + "SUM(AMT_ER)AMT_ER,GB1,GB2,GB1DEC,GB2DEC,\r\n"
                + "CASE \r\n"
                + "WHEN PAYCODE = 'BASIC' THEN 1\r\n"
                + "WHEN TRANSTYPE = 'OVERTIME' THEN 2\r\n"
                + "WHEN TRANSTYPE = 'RESTDAY'THEN (RD.RD_STATUS+3)\r\n"
                + "WHEN TRANSTYPE = 'ABSENT'THEN 995\r\n"
                + "WHEN TRANSTYPE LIKE 'NPL%'THEN 996\r\n"
                + "WHEN TRANSTYPE = 'ALLOW'THEN 997\r\n"
                + "WHEN PAYCODE = 'CPFEMP'THEN 998\r\n "
                + " ELSE 999\r\n"
                + "END AS Sort FROM\r\n"
                + "@RESULTS R LEFT JOIN (SELECT RD_STATUS,RESTDAY_TYPE,RD_DESC FROM PPARA_RD, Companies_Countries where CompanyCode = '" + itemPayroll.Company + "' and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE ) RD ON R.PAYCODE=RD.RESTDAY_TYPE "
                + "WHERE AMT_EE<0 AND TRANSTYPE <>'WAGES' AND PAYCODE<>'CPFEMP'\r\n"
                + "GROUP BY EMPCODE, PAYCODE, [DESC], TRANSTYPE, PAYCODE_SORT, GB1, GB2, GB1DEC, GB2DEC,RD_STATUS,RD_DESC\r\n"
                + "UNION\r\n"
                + "SELECT EMPCODE, PAYCODE, PAYCODE_SORT, [DESC], TRANSTYPE, SUM([HOUR])[HOUR],SUM([DAY])[DAY],SUM(AMT_EE)AMT_EE,\r\n"
                + "SUM(AMT_ER)AMT_ER,GB1,GB2,GB1DEC,GB2DEC,\r\n"
                + "CASE\r\n"
                + "WHEN PAYCODE = 'BASIC' THEN 1\r\n"
                + "WHEN PAYCODE = 'CPFEMP'THEN 998\r\n "
                + "ELSE 999 END AS Sort FROM\r\n"
                + "@RESULTS R "
                + "WHERE TRANSTYPE = 'WAGES'\r\n"
                + "GROUP BY EMPCODE,PAYCODE,[DESC],TRANSTYPE,PAYCODE_SORT,GB1,GB2,GB1DEC,GB2DEC \r\n"
                + "ORDER BY EMPCODE, SORT";

            // Runs the employee query into GB2Temp. The batch copies working-table rows for the
            // selected employees (EmployeeIn) into @RESULTS with their GB1/GB2 values and a
            // GB1DEC/GB2DEC label. The label is code(name) from Companies when the grouping column
            // is COMPANY, and code(description) from [CODE] filtered by Type1/Type2 otherwise.
            // Rows are then summed per employee, paycode, type and group values, so periods
            // collapse: a paycode paid in three periods gives one row. Three UNIONed branches
            // cover positive non-WAGES rows, negative non-WAGES rows and WAGES rows. Positive and
            // negative amounts of one paycode are therefore summed separately, and non-WAGES rows
            // with AMT_EE 0 or paycode CPFEMP drop out.
            bool bResult = MultiCurrencyHelper.OpenTable(DbConn, sql, bWithTrans, "GB2Temp");
            if (!bResult)
            {
                // The connection's message is copied so the caller can read it from this.ErrMsg.
                // The working table is not dropped on this path.
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // Per-employee output schema. A row carries one earning (EARNING, AMOUNT1). Once the
            // deductions pass has run, it can also carry one deduction (DEDUCTION, AMOUNT2) and
            // NETPAY, so earnings and deductions share lines. ID holds the earning's position
            // number. GB1/GB2 hold the group values, which are later replaced by their labels.
            DataTable dtbl = new DataTable(sTableName);
            dtbl.Rows.Clear();
            dtbl.Columns.Add("EMPCODE", typeof(String));
            dtbl.Columns.Add("PERIOD", typeof(String));
            dtbl.Columns.Add("DAY", typeof(Decimal));
            dtbl.Columns.Add("HOURS", typeof(Decimal));
            dtbl.Columns.Add("EARNING", typeof(String));
            dtbl.Columns.Add("AMOUNT1", typeof(Decimal));
            dtbl.Columns.Add("DEDUCTION", typeof(String));
            dtbl.Columns.Add("AMOUNT2", typeof(Decimal));
            dtbl.Columns.Add("NETPAY", typeof(Decimal));
            dtbl.Columns.Add("DEPARTMENT", typeof(String));
            dtbl.Columns.Add("COSTCENTER", typeof(String));
            dtbl.Columns.Add("CATEGORY", typeof(String));
            dtbl.Columns.Add("COMPANY", typeof(String));
            dtbl.Columns.Add("GB1", typeof(String));
            dtbl.Columns.Add("GB2", typeof(String));
            dtbl.Columns.Add("GB1DEC", typeof(String));
            dtbl.Columns.Add("GB2DEC", typeof(String));
            dtbl.Columns.Add("ID", typeof(int));

            DataTable NewTable = new DataTable();
            // NewTable is cloned before the four extra columns below are added, so it has only the
            // 18 report columns. When GB2Temp has no rows, this empty clone, still named
            // sTableName, is the table that reaches the dataset.
            NewTable = dtbl.Clone();
            NewTable.Rows.Clear();

            DataRow dr = null;
            // PAYCODE_SORT, TRANSTYPE, AMT_EE and AMT_ER exist only on the working copy, where
            // they keep the source values next to the display columns. PAYCODE_SORT is added
            // without a type, so DataColumnCollection makes it a string column.
            dtbl.Columns.Add("PAYCODE_SORT");
            dtbl.Columns.Add("TRANSTYPE");
            dtbl.Columns.Add("AMT_EE", typeof(Decimal));
            dtbl.Columns.Add("AMT_ER", typeof(Decimal));

            // With no employee rows, both passes and the YTD query are skipped. The totals and the
            // company tables below are still built, from the same empty GB2Temp.
            if (DbConn.dbDataSet.Tables["GB2Temp"].Rows.Count > 0)
            {
                // Fixed values written to each earning row's ID column: 0 Basic Salary, 1 other
                // allowances, 2 Gross Salary, 3 CPF or EPF wage, 4 employer contributions, 5
                // SDF/HRD, 6 and 7 the YTD ordinary and additional wages, 8 additional earned
                // wages, 9 overtime codes, 10 NPL codes, 11 ANLV_BAL and 12 FWL.
                int Basic_Salary = 0;
                int Allowance = 1;
                int Gross_Salary = 2;
                int CPF_Wage = 3;
                int Employeer_CPF = 4;
                int Skill_Levy = 5;
                int CPF_OW = 6;
                int CPF_AW = 7;
                int Additional_Earned = 8;
                int Overtime = 9;
                int NPL = 10;
                int MSO = 11;
                int Foreign_Levy = 12;

                // Earnings pass. Each GB2Temp row can add earning lines to dtbl according to its
                // paycode. Deductions are placed by a second pass over the same rows, after dtbl
                // has been sorted into NewTable.
                for (int i = 0; i < DbConn.dbDataSet.Tables["GB2Temp"].Rows.Count; i++)
                {

                    DataRow row = DbConn.dbDataSet.Tables["GB2Temp"].Rows[i];
                    // A fresh scratch object per row holds the label, amount and ID of the line
                    // being built, so nothing carries over from the previous row.
                    PayrollProfileItem itemPayroll2 = new PayrollProfileItem();
                    string emp_code = row["EMPCODE"].ToString().Trim();
                    string status = row["TRANSTYPE"].ToString().Trim();
                    // The text handed to GetDesc is the DESC column only for ALLOW rows with a
                    // non-empty DESC, and PAYCODE otherwise. Every test below compares GetDesc's
                    // result with paycode literals, so that result decides which block a row
                    // reaches.
                    string paycode = GetDesc((row["DESC"].ToString().Trim() == "" || status != "ALLOW") ? row["PAYCODE"].ToString().Trim() : row["DESC"].ToString().Trim());
                    // Blank values read as 0. Any other text goes through Decimal.Parse with the
                    // current culture, which throws FormatException when the text does not parse.
                    Decimal hour = (row["HOUR"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(row["HOUR"].ToString().Trim()));
                    Decimal day = (row["DAY"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(row["DAY"].ToString().Trim()));
                    Decimal amtEE = (row["AMT_EE"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(row["AMT_EE"].ToString().Trim()));
                    Decimal amtER = (row["AMT_ER"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(row["AMT_ER"].ToString().Trim()));
                    // When a grouping column is not configured, its value and label are blanked.
                    // All of an employee's lines then share one group in the detail table.
                    string GB1 = itemPayroll.GB1.Trim() == "" ? "" : row["GB1"].ToString().Trim();
                    string GB2 = itemPayroll.GB2.Trim() == "" ? "" : row["GB2"].ToString().Trim();
                    string GB1DEC = itemPayroll.GB1.Trim() == "" ? "" : row["GB1DEC"].ToString().Trim();
                    string GB2DEC = itemPayroll.GB2.Trim() == "" ? "" : row["GB2DEC"].ToString().Trim();

                    string Paycode_Sort = row["PAYCODE_SORT"].ToString().Trim();

                    // Rows with these paycodes add no line in this pass. The deductions pass
                    // repeats the list and adds GROSS_WAGE and CPF_WAGE. The per-group totals loop
                    // further down still reads these rows.
                    if (paycode == "VOLCPF" || paycode == "HOURLY_RATE" || paycode == "NPL_AMT" ||
                        paycode == "ABSENT_AMT" || paycode == "BASICNVC" || paycode == "TOTAL_ALLOWANCE" ||
                        paycode == "TOTAL_DEDUCTION" || paycode == "TOTAL_CPF" || paycode == "TOTAL_EPF" ||
                        paycode == "LATENESS_AMT" || paycode == "ANLV_YTD" || paycode == "TOTAL_NPL" ||
                        paycode == "DAILY_RATE" || paycode == "OTAMT" || paycode == "BANKAMT" ||
                        paycode == "CASHAMT" || paycode == "CHEQAMT" || paycode == "SHIFTAMT" ||
                        paycode == "SICKLV_YTD" || paycode == "ANLV_YTD"
                        )
                    { continue; }


                    // Catch-all branch for every paycode without its own block below, taken only
                    // for a non-zero employee amount. Positive amounts become earning lines, with
                    // a label and ID chosen from the paycode. Negative amounts, apart from
                    // CPF_WAGE, add nothing here; they are picked up in the deductions pass.
                    if ((paycode != "BASIC" && paycode != "SDF" && paycode != "HRD" &&
                         paycode != "CPFEMP" && paycode != "EPF_EMP" && paycode != "NETT_WAGE" &&
                         paycode != "JKN" && paycode != "JMP" && paycode != "FWL" && paycode != "ANLV_BAL" && paycode != "GROSS_WAGE") && amtEE != Decimal.Zero)
                    {
                        if (amtEE > Decimal.Zero)
                        {
                            itemPayroll2.AmtEE = amtEE;

                            // CPF_WAGE and EPF_WAGE both get ID 3. For CPF_WAGE the label depends
                            // on EPayrollSession.Country, and INDONESIA gets its own text.
                            if (paycode == "CPF_WAGE")
                            {
                                itemPayroll2.Earning = EPayrollSession.Country == "INDONESIA" ? "Taxable Income" : "CPF Wage";
                                itemPayroll2.Descr = itemPayroll2.Earning;
                                itemPayroll2.Sort = CPF_Wage;
                            }
                            else if (paycode == "EPF_WAGE")
                            {
                                itemPayroll2.Earning = "EPF Wage";
                                itemPayroll2.Descr = itemPayroll2.Earning;
                                itemPayroll2.Sort = CPF_Wage;
                            }
                            else
                            if (paycode.Length > 2 && paycode.Substring(0, 2) == "OT")
                            {
                                itemPayroll2.Earning = paycode;
                                itemPayroll2.Descr = itemPayroll2.Earning;
                                itemPayroll2.Sort = Overtime;
                            }
                            else if (paycode.Length > 3 && paycode.Substring(0, 3) == "NPL")
                            {
                                itemPayroll2.Earning = paycode;
                                itemPayroll2.Descr = itemPayroll2.Earning;
                                itemPayroll2.Sort = NPL;
                            }
                            else
                            {
                                // Remaining positive codes become allowance lines with ID 1. For a
                                // rest-day row in SINGAPORE the label is the DESC column, which
                                // the employee query fills from PPARA_RD.RD_DESC. Otherwise
                                // underscores become spaces, so "MEAL_ALLOW" is shown as "MEAL
                                // ALLOW".
                                itemPayroll2.Earning = ((status == "RESTDAY" && EPayrollSession.Country == "SINGAPORE") ? row["DESC"].ToString().Trim() : paycode.Replace("_", " "));
                                itemPayroll2.Descr = itemPayroll2.Earning;
                                itemPayroll2.Sort = Allowance;
                            }

                            // Each line copies day, hours, group values and the raw paycode, type
                            // and amounts. Later sorting and the report can then use both the
                            // display text and the source values.
                            dr = dtbl.NewRow();
                            dr["EMPCODE"] = emp_code;
                            dr["DAY"] = day;
                            dr["HOURS"] = hour;
                            dr["EARNING"] = itemPayroll2.Earning;
                            dr["AMOUNT1"] = itemPayroll2.AmtEE;
                            dr["GB1"] = GB1;
                            dr["GB2"] = GB2;
                            dr["GB1DEC"] = GB1DEC;
                            dr["GB2DEC"] = GB2DEC;
                            // For SINGAPORE rest-day rows the ID comes from the query's Sort
                            // column, RD_STATUS+3, so RD_STATUS 2 gives 5. When no PPARA_RD row
                            // matched, Sort is null, its text is blank, and the fixed ID chosen
                            // above is used. In that query BASIC sorts as 1, OVERTIME as 2, ABSENT
                            // as 995, NPL types as 996, ALLOW as 997 and other rows as 999.
                            dr["ID"] = (status == "RESTDAY" && EPayrollSession.Country == "SINGAPORE" && row["Sort"].ToString().Trim() != "") ? Convert.ToInt32(row["Sort"].ToString().Trim()) : itemPayroll2.Sort;
                            dr["PAYCODE_SORT"] = Paycode_Sort;
                            dr["TRANSTYPE"] = status;
                            dr["AMT_EE"] = amtEE;
                            dr["AMT_ER"] = amtER;
                            dtbl.Rows.Add(dr);

                        }
                        else
                        {
                            // Negative amounts: the label is computed only for CPF_WAGE. Here the
                            // country comes from itemPayroll.Country rather than from the session.
                            itemPayroll2.AmtEE = amtEE;

                            if (paycode == "CPF_WAGE")
                            {
                                itemPayroll2.Earning = itemPayroll.Country == "INDONESIA" ? "Taxable Income" : "CPF Wage";
                                itemPayroll2.Descr = itemPayroll2.Earning;
                                itemPayroll2.Sort = CPF_Wage;
                            }

                            // A negative CPF_WAGE is kept as an earning line with a negative
                            // AMOUNT1 and ID 3. The deductions pass skips CPF_WAGE, so this is the
                            // only place such an amount appears in the detail table.
                            if ((itemPayroll2.AmtEE != Decimal.Zero && paycode == "CPF_WAGE") ||
                                itemPayroll2.AmtEE <= Decimal.Zero && paycode == "GROSS_WAGE")
                            {
                                dr = dtbl.NewRow();
                                dr["EMPCODE"] = emp_code;
                                dr["DAY"] = day;
                                dr["HOURS"] = hour;
                                dr["EARNING"] = itemPayroll2.Earning;
                                dr["AMOUNT1"] = itemPayroll2.AmtEE;
                                dr["GB1"] = GB1;
                                dr["GB2"] = GB2;
                                dr["GB1DEC"] = GB1DEC;
                                dr["GB2DEC"] = GB2DEC;
                                dr["ID"] = itemPayroll2.Sort;
                                dr["PAYCODE_SORT"] = Paycode_Sort;

                                dr["TRANSTYPE"] = status;
                                dr["AMT_EE"] = amtEE;
                                dr["AMT_ER"] = amtER;
                                dtbl.Rows.Add(dr);
                            }
                        }
                    }

                    // BASIC gets ID 0 and the label Basic Salary. It is written only when its
                    // employee amount is non-zero.
                    if (paycode == "BASIC")
                    {
                        if (amtEE != Decimal.Zero)
                        {
                            itemPayroll2.Earning = "Basic Salary";
                            itemPayroll2.Descr = itemPayroll2.Earning;
                            itemPayroll2.AmtEE = amtEE;
                            itemPayroll2.Sort = Basic_Salary;

                            dr = dtbl.NewRow();
                            dr["EMPCODE"] = emp_code;
                            dr["DAY"] = day;
                            dr["HOURS"] = hour;
                            dr["EARNING"] = itemPayroll2.Earning;
                            dr["AMOUNT1"] = itemPayroll2.AmtEE;
                            dr["GB1"] = GB1;
                            dr["GB2"] = GB2;
                            dr["GB1DEC"] = GB1DEC;
                            dr["GB2DEC"] = GB2DEC;
                            dr["ID"] = itemPayroll2.Sort;
                            dr["PAYCODE_SORT"] = Paycode_Sort;

                            dr["TRANSTYPE"] = status;
                            dr["AMT_EE"] = amtEE;
                            dr["AMT_ER"] = amtER;
                            dtbl.Rows.Add(dr);
                        }
                    }
                    // GROSS_WAGE is written without an amount check, so a zero gross still
                    // produces a Gross Salary line with ID 2.
                    if (paycode == "GROSS_WAGE")
                    {
                        itemPayroll2.Earning = "Gross Salary";
                        itemPayroll2.Descr = itemPayroll2.Earning;
                        itemPayroll2.AmtEE = amtEE;
                        itemPayroll2.Sort = Gross_Salary;

                        dr = dtbl.NewRow();
                        dr["EMPCODE"] = emp_code;
                        dr["DAY"] = day;
                        dr["HOURS"] = hour;
                        dr["EARNING"] = itemPayroll2.Earning;
                        dr["AMOUNT1"] = itemPayroll2.AmtEE;
                        dr["GB1"] = GB1;
                        dr["GB2"] = GB2;
                        dr["GB1DEC"] = GB1DEC;
                        dr["GB2DEC"] = GB2DEC;
                        dr["ID"] = itemPayroll2.Sort;
                        dr["PAYCODE_SORT"] = Paycode_Sort;

                        dr["TRANSTYPE"] = status;
                        dr["AMT_EE"] = amtEE;
                        dr["AMT_ER"] = amtER;
                        dtbl.Rows.Add(dr);
                    }

                    // For SDF and HRD, AMOUNT1 shows the employer amount, not the employee amount.
                    // The line is skipped when the employer amount is zero. In INDONESIA the
                    // paycode label is replaced by fixed text.
                    if ((paycode == "SDF" || paycode == "HRD") && amtER != Decimal.Zero)
                    {
                        itemPayroll2.Earning = (EPayrollSession.Country == "INDONESIA" ? "Jaminan Kesihatan JST" : paycode);
                        itemPayroll2.Descr = itemPayroll2.Earning;
                        itemPayroll2.AmtEE = amtER;
                        itemPayroll2.Sort = Skill_Levy;

                        dr = dtbl.NewRow();
                        dr["EMPCODE"] = emp_code;
                        dr["DAY"] = day;
                        dr["HOURS"] = hour;
                        dr["EARNING"] = itemPayroll2.Earning;
                        dr["AMOUNT1"] = itemPayroll2.AmtEE;
                        dr["GB1"] = GB1;
                        dr["GB2"] = GB2;
                        dr["GB1DEC"] = GB1DEC;
                        dr["GB2DEC"] = GB2DEC;
                        dr["ID"] = itemPayroll2.Sort;
                        dr["PAYCODE_SORT"] = Paycode_Sort;

                        dr["TRANSTYPE"] = status;
                        dr["AMT_EE"] = amtEE;
                        dr["AMT_ER"] = amtER;
                        dtbl.Rows.Add(dr);
                    }
                    // ANLV_BAL becomes an ID 11 line, with its label chosen by
                    // EPayrollSession.Customize_Company. A zero balance adds nothing.
                    if (paycode == "ANLV_BAL" && amtEE != Decimal.Zero)
                    {
                        if (EPayrollSession.Customize_Company == "STE")
                            itemPayroll2.Earning = "TALMS";
                        else
                            itemPayroll2.Earning = "MSO";

                        itemPayroll2.Descr = itemPayroll2.Earning;
                        itemPayroll2.AmtEE = amtEE;
                        itemPayroll2.Sort = MSO;

                        dr = dtbl.NewRow();
                        dr["EMPCODE"] = emp_code;
                        dr["DAY"] = day;
                        dr["HOURS"] = hour;
                        dr["EARNING"] = itemPayroll2.Earning;
                        dr["AMOUNT1"] = itemPayroll2.AmtEE;
                        dr["GB1"] = GB1;
                        dr["GB2"] = GB2;
                        dr["GB1DEC"] = GB1DEC;
                        dr["GB2DEC"] = GB2DEC;
                        dr["ID"] = itemPayroll2.Sort;
                        dr["PAYCODE_SORT"] = Paycode_Sort;

                        dr["TRANSTYPE"] = status;
                        dr["AMT_EE"] = amtEE;
                        dr["AMT_ER"] = amtER;
                        dtbl.Rows.Add(dr);
                    }
                    // FWL shows the employee amount with ID 12. In INDONESIA the label is
                    // replaced; elsewhere the paycode is kept.
                    if (paycode == "FWL" && amtEE != Decimal.Zero)
                    {
                        itemPayroll2.Earning = (EPayrollSession.Country == "INDONESIA" ? "Function" : paycode);
                        itemPayroll2.Descr = itemPayroll2.Earning;

                        itemPayroll2.AmtEE = amtEE;
                        itemPayroll2.Sort = Foreign_Levy;

                        dr = dtbl.NewRow();
                        dr["EMPCODE"] = emp_code;
                        dr["DAY"] = day;
                        dr["HOURS"] = hour;
                        dr["EARNING"] = itemPayroll2.Earning;
                        dr["AMOUNT1"] = itemPayroll2.AmtEE;
                        dr["GB1"] = GB1;
                        dr["GB2"] = GB2;
                        dr["GB1DEC"] = GB1DEC;
                        dr["GB2DEC"] = GB2DEC;
                        dr["ID"] = itemPayroll2.Sort;
                        dr["PAYCODE_SORT"] = Paycode_Sort;

                        dr["TRANSTYPE"] = status;
                        dr["AMT_EE"] = amtEE;
                        dr["AMT_ER"] = amtER;
                        dtbl.Rows.Add(dr);
                    }
                    // For CPFEMP, only the employer share appears as an earning line (ID 4), and
                    // only when it is non-zero. The employee share is added by the deductions pass
                    // as Employee CPF or Employee JHT.
                    if (paycode == "CPFEMP")
                    {
                        if (amtER != Decimal.Zero)
                        {
                            itemPayroll2.Earning = EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF";
                            itemPayroll2.Descr = itemPayroll2.Earning;
                            itemPayroll2.AmtEE = amtER;
                            itemPayroll2.Sort = Employeer_CPF;

                            dr = dtbl.NewRow();
                            dr["EMPCODE"] = emp_code;
                            dr["DAY"] = day;
                            dr["HOURS"] = hour;
                            dr["EARNING"] = itemPayroll2.Earning;
                            dr["AMOUNT1"] = itemPayroll2.AmtEE;
                            dr["GB1"] = GB1;
                            dr["GB2"] = GB2;
                            dr["GB1DEC"] = GB1DEC;
                            dr["GB2DEC"] = GB2DEC;
                            dr["ID"] = itemPayroll2.Sort;
                            dr["PAYCODE_SORT"] = Paycode_Sort;

                            dr["TRANSTYPE"] = status;
                            dr["AMT_EE"] = amtEE;
                            dr["AMT_ER"] = amtER;
                            dtbl.Rows.Add(dr);
                        }
                    }

                    // In INDONESIA the employer shares of JKN and JMP become extra ID 4 lines.
                    // PAYCODE_SORT is set to CPFEMP instead of the row's own code. HOURS is taken
                    // from the new itemPayroll2 object rather than from the row.
                    if (EPayrollSession.Country == "INDONESIA")
                    {
                        if (amtER != Decimal.Zero)
                        {
                            if (paycode == "JKN")
                            {
                                itemPayroll2.Earning = "Employer JKN";
                                itemPayroll2.Descr = itemPayroll2.Earning;
                                itemPayroll2.AmtEE = amtER;
                                itemPayroll2.Sort = Employeer_CPF;

                                dr = dtbl.NewRow();
                                dr["EMPCODE"] = emp_code;
                                dr["HOURS"] = itemPayroll2.Hour;
                                dr["DAY"] = day;
                                dr["EARNING"] = itemPayroll2.Earning;
                                dr["AMOUNT1"] = itemPayroll2.AmtEE;
                                dr["GB1"] = GB1;
                                dr["GB2"] = GB2;
                                dr["GB1DEC"] = GB1DEC;
                                dr["GB2DEC"] = GB2DEC;
                                dr["ID"] = itemPayroll2.Sort;
                                dr["PAYCODE_SORT"] = "CPFEMP";

                                dr["TRANSTYPE"] = status;
                                dr["AMT_EE"] = amtEE;
                                dr["AMT_ER"] = amtER;
                                dtbl.Rows.Add(dr);
                            }

                            if (paycode == "JMP")
                            {
                                itemPayroll2.Earning = "Employer JP";
                                itemPayroll2.Descr = itemPayroll2.Earning;
                                itemPayroll2.AmtEE = amtER;
                                itemPayroll2.Sort = Employeer_CPF;

                                dr = dtbl.NewRow();
                                dr["EMPCODE"] = emp_code;
                                dr["HOURS"] = itemPayroll2.Hour;
                                dr["DAY"] = day;
                                dr["EARNING"] = itemPayroll2.Earning;
                                dr["AMOUNT1"] = itemPayroll2.AmtEE;
                                dr["GB1"] = GB1;
                                dr["GB2"] = GB2;
                                dr["GB1DEC"] = GB1DEC;
                                dr["GB2DEC"] = GB2DEC;
                                dr["ID"] = itemPayroll2.Sort;
                                dr["PAYCODE_SORT"] = "CPFEMP";

                                dr["TRANSTYPE"] = status;
                                dr["AMT_EE"] = amtEE;
                                dr["AMT_ER"] = amtER;
                                dtbl.Rows.Add(dr);
                            }

                        }
                    }

                    // EPF_EMP follows the CPFEMP pattern: a non-zero employer amount becomes an ID
                    // 4 line with a fixed label, and the employee share is left to the deductions
                    // pass.
                    if (paycode == "EPF_EMP")
                    {
                        if (amtER != Decimal.Zero)
                        {
                            itemPayroll2.Earning = "Employer EPF";
                            itemPayroll2.Descr = itemPayroll2.Earning;
                            itemPayroll2.AmtEE = amtER;
                            itemPayroll2.Sort = Employeer_CPF;

                            dr = dtbl.NewRow();
                            dr["EMPCODE"] = emp_code;
                            dr["DAY"] = day;
                            dr["HOURS"] = hour;
                            dr["EARNING"] = itemPayroll2.Earning;
                            dr["AMOUNT1"] = itemPayroll2.AmtEE;
                            dr["GB1"] = GB1;
                            dr["GB2"] = GB2;
                            dr["GB1DEC"] = GB1DEC;
                            dr["GB2DEC"] = GB2DEC;
                            dr["ID"] = itemPayroll2.Sort;
                            dr["PAYCODE_SORT"] = Paycode_Sort;

                            dr["TRANSTYPE"] = status;
                            dr["AMT_EE"] = amtEE;
                            dr["AMT_ER"] = amtER;
                            dtbl.Rows.Add(dr);
                        }
                    }

                    // The same rule applies to SOCSO_EMP, whose employer line is labelled Employer
                    // SOCSO.
                    if (paycode == "SOCSO_EMP")
                    {
                        if (amtER != Decimal.Zero)
                        {
                            itemPayroll2.Earning = "Employer SOCSO";
                            itemPayroll2.Descr = itemPayroll2.Earning;
                            itemPayroll2.AmtEE = amtER;
                            itemPayroll2.Sort = Employeer_CPF;

                            dr = dtbl.NewRow();
                            dr["EMPCODE"] = emp_code;
                            dr["DAY"] = day;
                            dr["HOURS"] = hour;
                            dr["EARNING"] = itemPayroll2.Earning;
                            dr["AMOUNT1"] = itemPayroll2.AmtEE;
                            dr["GB1"] = GB1;
                            dr["GB2"] = GB2;
                            dr["GB1DEC"] = GB1DEC;
                            dr["GB2DEC"] = GB2DEC;
                            dr["ID"] = itemPayroll2.Sort;
                            dr["PAYCODE_SORT"] = Paycode_Sort;

                            dr["TRANSTYPE"] = status;
                            dr["AMT_EE"] = amtEE;
                            dr["AMT_ER"] = amtER;
                            dtbl.Rows.Add(dr);
                        }
                    }

                }

                //YTD EMPLOYEE
                sql = "SELECT EMP_CODE, SUM(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + " ) CPFOWWAGE, "
                    + "SUM(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + ") CPFAWWAGE, "
                    + "SUM(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + ") ACTUAL_AW_PAID \r\n"
                    + ",GB1,GB2,GB1DEC,GB2DEC\r\n"
                    + "FROM YTDEMPL,\r\n"
                    + "(SELECT EMP_NO,PERIOD, " +
                     sTempTable + "." + itemPayroll.GB1.Trim() + " AS GB1," +
                     sTempTable + "." + itemPayroll.GB2.Trim() + " AS GB2,  \r\n" +
                     ((itemPayroll.GB1.Trim() == "COMPANY") ?
                     "(SELECT LTRIM(RTRIM(CompanyCode)) + '(' + LTRIM(RTRIM(CompanyName)) + ')' FROM Companies WHERE CompanyCode=" + sTempTable + ".COMPANY) " :
                     "(SELECT TOP 1 RTRIM(LTRIM([CODE]))+'('+RTRIM(LTRIM([DESC]))+')' FROM [CODE] WHERE [CODE] = " + sTempTable + "." + itemPayroll.GB1.Trim() + " AND CATEGORY='" + itemPayroll.Type1 + "') ") +
                     "GB1DEC,\r\n" +
                     ((itemPayroll.GB2.Trim() == "COMPANY") ?
                     "(SELECT LTRIM(RTRIM(CompanyCode)) + '(' + LTRIM(RTRIM(CompanyName)) + ')' FROM Companies WHERE CompanyCode=" + sTempTable + ".COMPANY) " :
                     "(SELECT TOP 1 RTRIM(LTRIM([CODE]))+'('+RTRIM(LTRIM([DESC]))+')' FROM [CODE] WHERE [CODE] = " + sTempTable + "." + itemPayroll.GB2.Trim() + " AND CATEGORY='" + itemPayroll.Type2 + "') ") +
                     "GB2DEC\r\n" +
                     " FROM " + sTempTable +
                     " WHERE EMP_NO <> '' ";

                // Subquery B lists each employee, period and pair of group values from the working
                // table. It is limited to the session company unless that code is empty or ALL.
                // YTDEMPL rows are matched on employee and period, and their decrypted CPFOWWAGE,
                // CPFAWWAGE and ACTUAL_AW_PAID values are summed per employee and group.
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                    sql += " and " + sTempTable + ".COMPANY='" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";

                // Grouping B by employee, period and both group columns gives one B row per
                // combination. Each YTDEMPL period therefore counts once for the group the
                // employee had in that period. For example, an employee in group A for 202401 and
                // group B for 202402 has January's YTD amounts under A and February's under B.
                sql += " GROUP BY  EMP_NO,PERIOD," + sTempTable + "." + itemPayroll.GB1 + "," + sTempTable + "." + itemPayroll.GB2 + ")B\r\nwhere YTDEMPL.EMP_CODE=B.EMP_NO and YTDEMPL.PERIOD =B.PERIOD ";

                // The employee restriction applies only when EmpNoFrom is set. Otherwise every
                // employee found in the working table is included.
                if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
                {
                    sql += "AND YTDEMPL.EMP_CODE IN (" + itemPayroll.EmployeeIn + ") ";
                }


                sql += "\r\n group by EMP_CODE,GB1,GB2,GB1DEC,GB2DEC";

                bResult = MultiCurrencyHelper.OpenTable(DbConn, sql, bWithTrans, "YTD");
                // A failed YTD query ends the method with false. The earnings already built in
                // dtbl are discarded, because nothing has been added to the dataset yet.
                if (!bResult) return false;

                for (int i = 0; i < DbConn.dbDataSet.Tables["YTD"].Rows.Count; i++)
                {
                    DataRow row = DbConn.dbDataSet.Tables["YTD"].Rows[i];
                    // Outside INDONESIA, the YTD ordinary and additional wage sums become earning
                    // lines with IDs 6 and 7. These lines carry no DAY, HOURS or TRANSTYPE.
                    if (EPayrollSession.Country != "INDONESIA")
                    {
                        // A null sum reads as blank text and is skipped, as is a value whose text
                        // is exactly "0".
                        if (row["CPFOWWAGE"].ToString().Trim() != "" && row["CPFOWWAGE"].ToString() != "0")
                        {
                            dr = dtbl.NewRow();
                            dr["EMPCODE"] = row["EMP_CODE"].ToString().Trim();
                            dr["EARNING"] = "CPF Ordinary Wages";
                            dr["AMOUNT1"] = Decimal.Parse(row["CPFOWWAGE"].ToString().Trim());
                            dr["GB1"] = row["GB1"].ToString().Trim();
                            dr["GB2"] = row["GB2"].ToString().Trim();
                            dr["ID"] = CPF_OW;
                            dr["PAYCODE_SORT"] = "CPFOWWAGE";
                            dr["GB1DEC"] = row["GB1DEC"].ToString().Trim();
                            dr["GB2DEC"] = row["GB2DEC"].ToString().Trim();
                            dtbl.Rows.Add(dr);
                        }

                        //CPF ADDITION WAGES
                        if (row["CPFAWWAGE"].ToString().Trim() != "" && row["CPFAWWAGE"].ToString() != "0")
                        {
                            dr = dtbl.NewRow();
                            dr["EMPCODE"] = row["EMP_CODE"].ToString().Trim();
                            dr["EARNING"] = "CPF Additional Wages";
                            dr["AMOUNT1"] = Decimal.Parse(row["CPFAWWAGE"].ToString().Trim());
                            dr["GB1"] = row["GB1"].ToString().Trim();
                            dr["GB2"] = row["GB2"].ToString().Trim();
                            dr["ID"] = CPF_AW;
                            dr["PAYCODE_SORT"] = "CPFAWWAGE";
                            dr["GB1DEC"] = row["GB1DEC"].ToString().Trim();
                            dr["GB2DEC"] = row["GB2DEC"].ToString().Trim();
                            dtbl.Rows.Add(dr);
                        }
                    }

                    // Additional earned wages (ID 8) are added for every country under the same
                    // blank and "0" test.
                    if (row["ACTUAL_AW_PAID"].ToString().Trim() != "" && row["ACTUAL_AW_PAID"].ToString() != "0")
                    {
                        dr = dtbl.NewRow();
                        dr["EMPCODE"] = row["EMP_CODE"].ToString().Trim();
                        dr["EARNING"] = "Additional Earned Wages";
                        dr["AMOUNT1"] = Decimal.Parse(row["ACTUAL_AW_PAID"].ToString().Trim());
                        dr["GB1"] = row["GB1"].ToString().Trim();
                        dr["GB2"] = row["GB2"].ToString().Trim();
                        dr["ID"] = Additional_Earned;
                        dr["PAYCODE_SORT"] = "ACTUAL_AW_PAID";
                        dr["GB1DEC"] = row["GB1DEC"].ToString().Trim();
                        dr["GB2DEC"] = row["GB2DEC"].ToString().Trim();
                        dtbl.Rows.Add(dr);
                    }

                }

                // From here on NewTable, not dtbl, is the per-employee table. The sorted result
                // replaces the earlier clone, and the deductions pass writes into it.
                NewTable = ReportEngine.Sorting(dtbl, "EMPCODE", "Earning");

                // Deductions
                for (int i = 0; i < DbConn.dbDataSet.Tables["GB2Temp"].Rows.Count; i++)
                {
                    // Deductions pass. It reads the same GB2Temp rows again and writes only into
                    // NewTable, filling the DEDUCTION, AMOUNT2 and NETPAY slots of existing lines
                    // or adding deduction-only rows.
                    DataRow row = DbConn.dbDataSet.Tables["GB2Temp"].Rows[i];

                    PayrollProfileItem itemPayroll2 = new PayrollProfileItem();
                    string emp_code = row["EMPCODE"].ToString().Trim();
                    string status = row["TRANSTYPE"].ToString().Trim();
                    string paycode = GetDesc((row["DESC"].ToString().Trim() == "" || status != "ALLOW") ? row["PAYCODE"].ToString().Trim() : row["DESC"].ToString().Trim());
                    Decimal amtEE = (row["AMT_EE"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(row["AMT_EE"].ToString().Trim()));
                    Decimal amtER = (row["AMT_ER"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(row["AMT_ER"].ToString().Trim()));
                    // Group values are read straight from the row here, without the configuration
                    // checks of the first pass. The employee query already returns '' for an
                    // unconfigured grouping column.
                    string gb1 = row["GB1"].ToString().Trim();
                    string gb2 = row["GB2"].ToString().Trim();
                    string gb1dec = row["GB1DEC"].ToString().Trim();
                    string gb2dec = row["GB2DEC"].ToString().Trim();

                    // The same skip list as the earnings pass, plus GROSS_WAGE and CPF_WAGE. Wage
                    // lines already shown as earnings are thus not treated as deductions.
                    if (paycode == "VOLCPF" || paycode == "HOURLY_RATE" || paycode == "NPL_AMT" ||
                        paycode == "ABSENT_AMT" || paycode == "BASICNVC" || paycode == "TOTAL_ALLOWANCE" ||
                        paycode == "TOTAL_DEDUCTION" || paycode == "TOTAL_CPF" || paycode == "TOTAL_EPF" ||
                        paycode == "LATENESS_AMT" || paycode == "ANLV_YTD" || paycode == "TOTAL_NPL" ||
                        paycode == "DAILY_RATE" || paycode == "OTAMT" || paycode == "BANKAMT" || paycode == "CASHAMT" ||
                        paycode == "CHEQAMT" || paycode == "CASHAMT" || paycode == "SHIFTAMT" || paycode == "SICKLV_YTD" ||
                        paycode == "ANLV_YTD" || paycode == "GROSS_WAGE" || paycode == "CPF_WAGE"
                        )
                    { continue; }


                    // Negative amounts of every paycode without its own block become deductions.
                    // Positive amounts were placed in the earnings pass, so nothing is done with
                    // them here.
                    if ((paycode != "BASIC" && paycode != "SDF" && paycode != "HRD" &&
                         paycode != "CPFEMP" && paycode != "EPF_EMP" && paycode != "NETT_WAGE" &&
                         paycode != "JKN" && paycode != "JMP" && paycode != "FWL" && paycode != "ANLV_BAL") && amtEE != Decimal.Zero)
                    {
                        if (amtEE < Decimal.Zero)
                        {
                            int found = 0;

                            // Pairs a deduction with an earning line. Among this employee's rows
                            // with the same GB1 and GB2, the first row whose DEDUCTION is blank
                            // takes it, or a row already holding the same deduction adds to it. If
                            // the group's rows are Basic Salary then MEAL, a LOAN of -100 lands
                            // beside Basic Salary and an ADV of -20 beside MEAL. A third deduction
                            // gets a new row.
                            DataRow[] dr_dt4s = NewTable.Select("EMPCODE='" + emp_code + "' and GB1='" + row["GB1"].ToString() + "' and GB2='" + row["GB2"].ToString() + "'");

                            foreach (DataRow dr_dt4 in dr_dt4s)
                            {
                                if (dr_dt4["DEDUCTION"].ToString().Trim() == "")
                                {
                                    dr_dt4["DEDUCTION"] = paycode;
                                    dr_dt4["AMOUNT2"] = amtEE;
                                    found = 1;
                                    break;
                                }
                                else if (dr_dt4["DEDUCTION"].ToString().Trim() == paycode)
                                {
                                    dr_dt4["AMOUNT2"] = (decimal.Parse(dr_dt4["AMOUNT2"].ToString()) + amtEE);
                                    found = 1;
                                    break;
                                }
                            }

                            // With no free or matching row, a deduction-only row is appended. Its
                            // EARNING stays empty, and it carries this row's group values.
                            if (found == 0)
                            {
                                dr = NewTable.NewRow();
                                dr["EMPCODE"] = emp_code;
                                dr["DEDUCTION"] = paycode;
                                dr["AMOUNT2"] = amtEE;
                                dr["GB1"] = gb1;
                                dr["GB2"] = gb2;
                                dr["GB1DEC"] = gb1dec;
                                dr["GB2DEC"] = gb2dec;
                                NewTable.Rows.Add(dr);
                            }
                        }
                    }
                    // NETT_WAGE goes into the first of the group's rows without a NETPAY. If the
                    // employee has no row in that group, the net pay is not recorded in the detail
                    // table.
                    if (paycode == "NETT_WAGE")
                    {
                        DataRow[] dr_dt5s = NewTable.Select("EMPCODE='" + emp_code + "' and GB1='" + row["GB1"].ToString() + "' and GB2='" + row["GB2"].ToString() + "'");

                        foreach (DataRow dr_dt5 in dr_dt5s)
                        {
                            if (dr_dt5["NETPAY"].ToString().Trim() == "")
                            {
                                dr_dt5["NETPAY"] = amtEE;
                                break;
                            }
                        }
                    }

                    // Matches on employee only, ignoring group values, and scans NewTable in row
                    // order. The first of the employee's rows with a blank deduction takes the
                    // employee share, or a row already labelled Employee CPF (Employee JHT when
                    // itemPayroll.Country is INDONESIA) adds to it. Two CPFEMP rows of 200 and 50,
                    // for an employee listed under two group values, end as one deduction of 250.
                    if (paycode == "CPFEMP")
                    {
                        if (amtEE != Decimal.Zero)
                        {
                            int found = 0;
                            foreach (DataRow dr_dt3 in NewTable.Rows)
                            {
                                if (dr_dt3["EMPCODE"].ToString().Trim() == emp_code &&
                                    dr_dt3["DEDUCTION"].ToString().Trim() == "")
                                {
                                    dr_dt3["DEDUCTION"] = (itemPayroll.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF");
                                    dr_dt3["AMOUNT2"] = amtEE;
                                    found = 1;
                                    break;
                                }
                                else if (dr_dt3["EMPCODE"].ToString().Trim() == emp_code &&
                                        dr_dt3["DEDUCTION"].ToString().Trim() == (itemPayroll.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF"))
                                {
                                    dr_dt3["AMOUNT2"] = (decimal.Parse(dr_dt3["AMOUNT2"].ToString().Trim()) + amtEE);
                                    found = 1;
                                    break;
                                }
                            }
                            // The new row's EARNING is set to an empty string, and its group
                            // values come from this source row.
                            if (found == 0)
                            {
                                dr = NewTable.NewRow();
                                dr["EARNING"] = string.Empty;
                                dr["EMPCODE"] = emp_code;
                                dr["DEDUCTION"] = (itemPayroll.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF");
                                dr["AMOUNT2"] = amtEE;
                                dr["GB1"] = row["GB1"].ToString().Trim();
                                dr["GB2"] = row["GB2"].ToString().Trim();
                                dr["GB1DEC"] = row["GB1DEC"].ToString().Trim();
                                dr["GB2DEC"] = row["GB2DEC"].ToString().Trim();
                                NewTable.Rows.Add(dr);
                            }
                        }
                    }

                    // In INDONESIA the employee shares of JKN and JMP are placed by a Select on
                    // DEDUCTION IS NULL. This matches only a null deduction, not an empty string,
                    // and it ignores group values.
                    if (EPayrollSession.Country == "INDONESIA")
                    {
                        if (amtEE != Decimal.Zero)
                        {
                            if (paycode == "JKN")
                            {
                                DataRow[] drSearch1 = null;
                                drSearch1 = NewTable.Select("EMPCODE='" + emp_code + "' AND DEDUCTION IS NULL");
                                foreach (DataRow dr_dt3 in drSearch1)
                                {
                                    dr_dt3["DEDUCTION"] = "Employee JKN";
                                    dr_dt3["AMOUNT2"] = amtEE;
                                    break;

                                }
                                // With no free row for the employee, the JKN deduction gets a row
                                // of its own with this row's group values. The JMP block below
                                // does the same.
                                if (drSearch1.Length == 0)
                                {
                                    dr = NewTable.NewRow();
                                    dr["EMPCODE"] = emp_code;
                                    dr["DEDUCTION"] = "Employee JKN";
                                    dr["AMOUNT2"] = amtEE;
                                    dr["GB1"] = gb1;
                                    dr["GB2"] = gb2;
                                    dr["GB1DEC"] = gb1dec;
                                    dr["GB2DEC"] = gb2dec;
                                    NewTable.Rows.Add(dr);
                                }
                            }

                            if (paycode == "JMP")
                            {
                                DataRow[] drSearch2 = null;
                                drSearch2 = NewTable.Select("EMPCODE='" + emp_code + "' AND DEDUCTION IS NULL");
                                foreach (DataRow dr_dt3 in drSearch2)
                                {
                                    dr_dt3["DEDUCTION"] = "Employee JP";
                                    dr_dt3["AMOUNT2"] = amtEE;
                                    break;
                                }
                                if (drSearch2.Length == 0)
                                {
                                    dr = NewTable.NewRow();
                                    dr["EMPCODE"] = emp_code;
                                    dr["DEDUCTION"] = "Employee JP";
                                    dr["AMOUNT2"] = amtEE;
                                    dr["GB1"] = gb1;
                                    dr["GB2"] = gb2;
                                    dr["GB1DEC"] = gb1dec;
                                    dr["GB2DEC"] = gb2dec;
                                    NewTable.Rows.Add(dr);
                                }
                            }

                        }

                    }

                    // EPF_EMP fills the first blank deduction slot in the employee's group.
                    // Repeated EPF_EMP rows each take a separate slot instead of being summed, and
                    // when none is free a new row is appended.
                    if (paycode == "EPF_EMP")
                    {
                        if (amtEE != Decimal.Zero)
                        {
                            int found = 0;
                            DataRow[] dr_dt3s = NewTable.Select("EMPCODE='" + emp_code + "' and GB1='" + row["GB1"].ToString() + "' and GB2='" + row["GB2"].ToString() + "'");

                            foreach (DataRow dr_dt3 in dr_dt3s)
                            {
                                if (dr_dt3["DEDUCTION"].ToString().Trim() == "")
                                {
                                    dr_dt3["DEDUCTION"] = "Employee EPF";
                                    dr_dt3["AMOUNT2"] = amtEE;
                                    found = 1;
                                    break;
                                }
                            }
                            if (found == 0)
                            {
                                dr = NewTable.NewRow();
                                dr["EMPCODE"] = emp_code;
                                dr["DEDUCTION"] = "Employee EPF";
                                dr["AMOUNT2"] = amtEE;
                                dr["GB1"] = gb1;
                                dr["GB2"] = gb2;
                                dr["GB1DEC"] = gb1dec;
                                dr["GB2DEC"] = gb2dec;
                                NewTable.Rows.Add(dr);
                            }
                        }
                    }


                    // SOCSO_EMP is placed exactly like EPF_EMP, under the label Employee SOCSO.
                    if (paycode == "SOCSO_EMP")
                    {
                        if (amtEE != Decimal.Zero)
                        {
                            int found = 0;
                            DataRow[] dr_dt3s = NewTable.Select("EMPCODE='" + emp_code + "' and GB1='" + row["GB1"].ToString() + "' and GB2='" + row["GB2"].ToString() + "'");

                            foreach (DataRow dr_dt3 in dr_dt3s)
                            {
                                if (dr_dt3["DEDUCTION"].ToString().Trim() == "")
                                {
                                    dr_dt3["DEDUCTION"] = "Employee SOCSO";
                                    dr_dt3["AMOUNT2"] = amtEE;
                                    found = 1;
                                    break;
                                }
                            }
                            if (found == 0)
                            {
                                dr = NewTable.NewRow();
                                dr["EMPCODE"] = emp_code;
                                dr["DEDUCTION"] = "Employee SOCSO";
                                dr["AMOUNT2"] = amtEE;
                                dr["GB1"] = gb1;
                                dr["GB2"] = gb2;
                                dr["GB1DEC"] = gb1dec;
                                dr["GB2DEC"] = gb2dec;
                                NewTable.Rows.Add(dr);
                            }
                        }
                    }

                }
            }

            // The per-employee table joins the dataset before its group columns are rewritten.
            // DataTableCollection.Add throws if the dataset already holds a table with that name.
            // After the loop, GB1 and GB2 hold the label from GB1DEC/GB2DEC when one exists, and
            // the raw code otherwise.
            DbConn.dbDataSet.Tables.Add(NewTable);
            for (int i = 0; i < NewTable.Rows.Count; i++)
            {
                DataRow row = NewTable.Rows[i];
                row["GB1"] = (row["GB1DEC"] == null || String.IsNullOrEmpty(row["GB1DEC"].ToString())) ? row["GB1"].ToString() : row["GB1DEC"].ToString().Trim();
                row["GB2"] = (row["GB2DEC"] == null || String.IsNullOrEmpty(row["GB2DEC"].ToString())) ? row["GB2"].ToString() : row["GB2DEC"].ToString().Trim();
            }

            //Total Table
            dtbl = new DataTable(sTotalTableName);
            // Per-group totals schema. Every amount column defaults to 0, so the accumulation
            // branches below always find a number to parse and never meet a blank.
            dtbl.Columns.Add("Basic", typeof(decimal));
            dtbl.Columns["Basic"].DefaultValue = 0;
            dtbl.Columns.Add("NPL", typeof(decimal));
            dtbl.Columns["NPL"].DefaultValue = 0;
            dtbl.Columns.Add("OT", typeof(decimal));
            dtbl.Columns["OT"].DefaultValue = 0;
            dtbl.Columns.Add("Shift", typeof(decimal));
            dtbl.Columns["Shift"].DefaultValue = 0;
            dtbl.Columns.Add("RestDay", typeof(decimal));
            dtbl.Columns["RestDay"].DefaultValue = 0;
            dtbl.Columns.Add("Bonus", typeof(decimal));
            dtbl.Columns["Bonus"].DefaultValue = 0;
            dtbl.Columns.Add("Allowances", typeof(decimal));
            dtbl.Columns["Allowances"].DefaultValue = 0;
            dtbl.Columns.Add("GrossWages", typeof(decimal));
            dtbl.Columns["GrossWages"].DefaultValue = 0;
            dtbl.Columns.Add("Deductions", typeof(decimal));
            dtbl.Columns["Deductions"].DefaultValue = 0;
            dtbl.Columns.Add("EeCPF", typeof(decimal));
            dtbl.Columns["EeCPF"].DefaultValue = 0;
            dtbl.Columns.Add("NettWages", typeof(decimal));
            dtbl.Columns["NettWages"].DefaultValue = 0;
            dtbl.Columns.Add("CPFWages", typeof(decimal));
            dtbl.Columns["CPFWages"].DefaultValue = 0;
            dtbl.Columns.Add("ErCPF", typeof(decimal));
            dtbl.Columns["ErCPF"].DefaultValue = 0;
            dtbl.Columns.Add("FWL", typeof(decimal));
            dtbl.Columns["FWL"].DefaultValue = 0;
            dtbl.Columns.Add("SDF", typeof(decimal));
            dtbl.Columns["SDF"].DefaultValue = 0;
            dtbl.Columns.Add("MSO", typeof(decimal));
            dtbl.Columns["MSO"].DefaultValue = 0;
            dtbl.Columns.Add("EeSOCSO", typeof(decimal));
            dtbl.Columns["EeSOCSO"].DefaultValue = 0;
            dtbl.Columns.Add("ErSOCSO", typeof(decimal));
            dtbl.Columns["ErSOCSO"].DefaultValue = 0;
            dtbl.Columns.Add("PCB", typeof(decimal));
            dtbl.Columns["PCB"].DefaultValue = 0;
            dtbl.Columns.Add("GB1", typeof(string));
            dtbl.Columns.Add("GB1DEC", typeof(string));

            dtbl.Rows.Clear();
            // With GB1 as primary key, Rows.Find can locate the running total for a group. It also
            // means one total row per raw GB1 value, with GB2 ignored. When GB1 is not configured,
            // every row shares the key '' and the table holds a single total.
            DataColumn[] keys = new DataColumn[1];
            keys[0] = dtbl.Columns["GB1"];
            dtbl.PrimaryKey = keys;

            // Builds one running total per GB1 value from the already summed GB2Temp rows. Those
            // rows split the positive and negative amounts of a paycode, so both signs reach the
            // branches below.
            for (int i = 0; i < DbConn.dbDataSet.Tables["GB2Temp"].Rows.Count; i++)
            {
                DataRow row = DbConn.dbDataSet.Tables["GB2Temp"].Rows[i];

                // The paycode and transaction type pick the target column. Blank employee and
                // employer amounts read as 0.
                string poortiew = row["PAYCODE"].ToString().Trim();
                string poortiw = row["TRANSTYPE"].ToString().Trim();
                decimal poortie = row["AMT_EE"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(row["AMT_EE"].ToString().Trim());
                decimal poortieER = row["AMT_ER"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(row["AMT_ER"].ToString().Trim());
                string gb1 = row["GB1"].ToString().Trim();
                string gb1dec = row["GB1DEC"].ToString().Trim();

                object[] findTheseValues = new object[1] { 
				row["GB1"].ToString().Trim()}
                ;

                // Find searches by primary key. A null result means this is the group's first row.
                dr = dtbl.Rows.Find(findTheseValues);
                if (dr == null)
                {
                    dr = dtbl.NewRow();
                    // For the group's first row the amount is assigned into a new row whose other
                    // columns keep their default 0. This chain differs from the accumulation chain
                    // below: here NPL takes only NPL_DAY, and the BONU case also requires
                    // TRANSTYPE ALLOW.
                    if (poortiw == "WAGES" && poortiew == "BASIC")
                        dr["Basic"] = poortie;
                    else if (poortiw == "NPL_DAY")
                        dr["NPL"] = poortie;
                    else if (poortiw == "OVERTIME")
                        dr["OT"] = poortie;
                    else if (poortiw == "SHIFT")
                        dr["Shift"] = poortie;
                    else if (poortiw == "RESTDAY")
                        dr["RestDay"] = poortie;
                    else if (poortiew == "FWL")
                    {
                        // An FWL row counts toward FWL whatever its type. When it is a positive
                        // ALLOW amount it also counts toward Allowances, so the same amount can
                        // appear in both columns.
                        if (poortiw == "ALLOW" && poortie > decimal.Zero) dr["Allowances"] = poortie;
                        dr["FWL"] = poortie;
                    }
                    else if (poortiew.Contains("BONU") && poortiw == "ALLOW")
                    {
                        // Codes that start with BONU, in any letter case, go to Bonus. Codes that
                        // only contain it further in, such as "XBONUS", go to Allowances when
                        // positive and to Deductions otherwise.
                        if (poortiew.Length >= 4 && poortiew.Substring(0, 4).ToUpper() == "BONU")
                            dr["Bonus"] = poortie;
                        else if (poortie > decimal.Zero)
                            dr["Allowances"] = poortie;
                        else
                            dr["Deductions"] = poortie;
                    }
                    else if (poortiw == "ALLOW" && poortie > decimal.Zero)
                        dr["Allowances"] = poortie;
                    else if (poortiw == "WAGES" && poortiew == "GROSS_WAGE")
                        dr["GrossWages"] = poortie;
                    else if (poortiw == "ALLOW" && poortie < decimal.Zero)
                        dr["Deductions"] = poortie;
                    else if (poortiw == "WAGES" && (poortiew == "CPFEMP" || poortiew == "EPF_EMP"))
                    {
                        // CPFEMP and EPF_EMP share the EeCPF and ErCPF columns, which take the
                        // employee and the employer amount respectively.
                        dr["EeCPF"] = poortie;
                        dr["ErCPF"] = poortieER;
                    }
                    else if (poortiw == "WAGES" && poortiew == "NETT_WAGE")
                        dr["NettWages"] = poortie;
                    else if (poortiw == "WAGES" && (poortiew == "CPF_WAGE" || poortiew == "EPF_WAGE"))
                        dr["CPFWages"] = poortie;
                    else if (poortiw == "WAGES" && (poortiew == "SDF" || poortiew == "HRD"))
                        dr["SDF"] = poortieER;
                    else if (poortiw == "WAGES" && poortiew == "ANLV_BAL")
                        dr["MSO"] = poortie;
                    else if (poortiew == "PCB")
                        dr["PCB"] = (dr["PCB"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["PCB"].ToString().Trim())) + poortie;
                    else if (poortiew == "SOCSO_EMP")
                    {
                        dr["EeSOCSO"] = poortie;
                        dr["ErSOCSO"] = poortieER;
                    }

                    // The raw group code is the key and GB1DEC its label. The key is rewritten to
                    // the label only after all rows are totalled.
                    dr["GB1"] = gb1;
                    dr["GB1DEC"] = gb1dec;

                    dtbl.Rows.Add(dr);
                }
                else
                {
                    // Later rows of a group add to the running values. In the NPL test below, &&
                    // binds tighter than ||. The test therefore reads (WAGES and ABSENT_AMT) or
                    // NPL_DAY or NPL_HOUR, whatever the paycode of the NPL rows. NPL is rounded to
                    // two places after each addition with Math.Round's default to-even rule, so a
                    // running 10.005 becomes 10.00 and 10.015 becomes 10.02.
                    if (poortiw == "WAGES" && poortiew == "BASIC")
                        dr["Basic"] = (dr["Basic"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["Basic"].ToString().Trim())) + poortie;
                    else if (poortiw == "WAGES" && poortiew == "ABSENT_AMT" ||
                        poortiw == "NPL_DAY" || poortiw == "NPL_HOUR")
                        dr["NPL"] = (dr["NPL"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(Math.Round(Convert.ToDecimal(dr["NPL"].ToString().Trim()) + Convert.ToDecimal(poortie), 2).ToString()));
                    else if (poortiw == "OVERTIME")
                        dr["OT"] = (dr["OT"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["OT"].ToString().Trim())) + poortie;
                    else if (poortiw == "SHIFT")
                        dr["Shift"] = (dr["Shift"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["Shift"].ToString().Trim())) + poortie;
                    else if (poortiw == "RESTDAY")
                        dr["RestDay"] = (dr["RestDay"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["RestDay"].ToString().Trim())) + poortie;
                    else if (poortiew == "FWL")
                    {
                        // FWL adds to both FWL and, when it is a positive ALLOW amount,
                        // Allowances, as in the first-row chain.
                        if (poortiw == "ALLOW" && poortie > decimal.Zero)
                            dr["Allowances"] = (dr["Allowances"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["Allowances"].ToString().Trim())) + poortie;
                        dr["FWL"] = (dr["FWL"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["FWL"].ToString().Trim())) + poortie;
                    }
                    else if (poortiew.Contains("BONU"))
                    {
                        // Here any paycode containing BONU qualifies, without the ALLOW test used
                        // for the group's first row.
                        if (poortiew.Length >= 4 && poortiew.Substring(0, 4).ToUpper() == "BONU")
                            dr["Bonus"] = (dr["Bonus"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["Bonus"].ToString().Trim())) + poortie;
                        else if (poortie > decimal.Zero)
                            dr["Allowances"] = (dr["Allowances"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["Allowances"].ToString().Trim())) + poortie;
                        else
                            dr["Deductions"] = (dr["Deductions"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["Deductions"].ToString().Trim())) + poortie;
                    }
                    else if (poortiw == "ALLOW" && poortie > decimal.Zero)
                        dr["Allowances"] = (dr["Allowances"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["Allowances"].ToString().Trim())) + poortie;
                    else if (poortiw == "WAGES" && poortiew == "GROSS_WAGE")
                        dr["GrossWages"] = (dr["GrossWages"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["GrossWages"].ToString().Trim())) + poortie;
                    else if (poortiw == "ALLOW" && poortie < decimal.Zero)
                        dr["Deductions"] = (dr["Deductions"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["Deductions"].ToString().Trim())) + poortie;
                    else if (poortiw == "WAGES" && (poortiew == "CPFEMP" || poortiew == "EPF_EMP"))
                    {
                        // Employee and employer contribution amounts accumulate side by side in
                        // EeCPF and ErCPF.
                        dr["EeCPF"] = (dr["EeCPF"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["EeCPF"].ToString().Trim())) + poortie;
                        dr["ErCPF"] = (dr["ErCPF"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["ErCPF"].ToString().Trim())) + poortieER;
                    }
                    else if (poortiw == "WAGES" && poortiew == "NETT_WAGE")
                        dr["NettWages"] = (dr["NettWages"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["NettWages"].ToString().Trim())) + poortie;
                    else if (poortiw == "WAGES" && (poortiew == "CPF_WAGE" || poortiew == "EPF_WAGE"))
                        dr["CPFWages"] = (dr["CPFWages"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["CPFWages"].ToString().Trim())) + poortie;
                    else if (poortiw == "WAGES" && (poortiew == "SDF" || poortiew == "HRD"))
                        dr["SDF"] = (dr["SDF"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["SDF"].ToString().Trim())) + poortieER;
                    else if (poortiw == "WAGES" && poortiew == "ANLV_BAL")
                        dr["MSO"] = (dr["MSO"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["MSO"].ToString().Trim())) + poortie;
                    else if (poortiew == "PCB")
                        dr["PCB"] = (dr["PCB"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["PCB"].ToString().Trim())) + poortie;
                    else if (poortiew == "SOCSO_EMP")
                    {
                        dr["EeSOCSO"] = (dr["EeSOCSO"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["EeSOCSO"].ToString().Trim())) + poortie;
                        dr["ErSOCSO"] = (dr["ErSOCSO"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["ErSOCSO"].ToString().Trim())) + poortieER;
                    }
                }
            }

            // Replaces each group key with its label once totalling is done, so the report shows
            // code(description) text.
            for (int i = 0; i < dtbl.Rows.Count; i++)
            {
                DataRow row = dtbl.Rows[i];
                // Done only when a first grouping column is configured. Otherwise the single row
                // keeps the '' key.
                if (!string.IsNullOrEmpty(itemPayroll.GB1))
                {
                    try
                    {
                        // Changing a primary-key value raises a ConstraintException when another
                        // row already holds that text, for example when two codes resolve to the
                        // same label. The catch then leaves this row's original code in place.
                        row["GB1"] = (row["GB1DEC"] == null || String.IsNullOrEmpty(row["GB1DEC"].ToString())) ? row["GB1"].ToString() : row["GB1DEC"].ToString().Trim();
                    }
                    catch (Exception ex)
                    {
                        string test = ex.Message;
                    }
                }
            }

            // The per-group totals table joins the dataset under sTotalTableName.
            DbConn.dbDataSet.Tables.Add(dtbl);

            // Allowance query: ALLOW rows of the working table with their amount, a description
            // that falls back to PAYCODE when DESC is null, IS_FUND, GB1 ('NONE' when not
            // configured) and its label. The hide-wage, cycle, company and session filters are the
            // same as for the working table. The employee list is applied only when EmpNoFrom is
            // not empty.
            sql = "SELECT " +
                            sTempTable + ".AMT_EE, ISNULL(" + sTempTable + ".[DESC]," + sTempTable + ".PAYCODE)[DESC], " +
                            sTempTable + ".IS_FUND " +
                            ((itemPayroll.GB1.Trim() == "") ? ", 'NONE' AS GB1 " : ", " + sTempTable + "." + itemPayroll.GB1.Trim() + " AS GB1 ") +

                             ((itemPayroll.GB1.Trim() == "COMPANY") ?
                             ", (SELECT LTRIM(RTRIM(CompanyCode)) + '(' + LTRIM(RTRIM(CompanyName)) + ')' FROM Companies WHERE CompanyCode=" + sTempTable + ".COMPANY) AS GB1DEC " :
                             ", (SELECT TOP 1 RTRIM(LTRIM([CODE]))+'('+RTRIM(LTRIM([DESC]))+')' FROM [CODE] WHERE [CODE] = " + sTempTable + "." + itemPayroll.GB1.Trim() + " AND CATEGORY='" + itemPayroll.Type1 + "') AS GB1DEC ") +
                    "FROM " + sTempTable + " INNER JOIN EMPLOYEE ON " + sTempTable + ".EMP_NO = EMPLOYEE.EMP_NO WHERE " + sTempTable + ".PERIOD BETWEEN '" + itemPayroll.Period + "' AND '" + itemPayroll.Period2 +
                "' AND " + sTempTable + ".TRANSTYPE='ALLOW' AND " + sTempTable + ".PAYCODE NOT IN (" + sPaycode_Wages + " 'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') " +
                (sHideWage == "Y" ? " AND EMPLOYEE.EMP_NO='' " : (sHideWage == "Q" ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQuery + ") " : " ")) +
                ((itemPayroll.EmpNoFrom == "") ? " " : "AND " + sTempTable + ".EMPCODE IN (" + itemPayroll.EmployeeIn + ") ") +
                "AND " + sTempTable + ".CYCLE IN (SELECT * FROM dbo.GetCycle('" + itemPayroll.Cycle + "')) " +
                ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", sTempTable + ".COMPANY" },
                                                                     { "EMPLOYEE.COMPANYCODE", sTempTable + ".COMPANY" } }) +
                    (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "" ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery : " ") +
                    (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "" ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX : " ");

            // The result is checked only after the output table below has been created.
            bResult = MultiCurrencyHelper.OpenTable(DbConn, sql, bWithTrans, "GB2ADTemp");

            // Per-group allowance/deduction schema. Each row can hold one allowance (Allowance,
            // Amount1, IsFund1) and one deduction (Deduction, Amount2, IsFund2) of the same group,
            // so the two lists print side by side.
            dtbl = new DataTable(sADTableName);
            dtbl.Clear();
            dtbl.Columns.Add("GB1", typeof(String));
            dtbl.Columns.Add("GB1DEC", typeof(String));
            dtbl.Columns.Add("Allowance", typeof(String));
            dtbl.Columns.Add("Amount1", typeof(Decimal));
            dtbl.Columns.Add("IsFund1", typeof(String));
            dtbl.Columns.Add("Deduction", typeof(String));
            dtbl.Columns.Add("Amount2", typeof(Decimal));
            dtbl.Columns.Add("IsFund2", typeof(String));
            dtbl.Rows.Clear();
            if (!bResult) { this.ErrMsg = DbConn.ErrMsg; return false; }

            int indlon = 0; int ind = 0;
            DataView dv = null;

            // Allowances

            dv = new DataView(DbConn.dbDataSet.Tables["GB2ADTemp"]);
            // Sorts by the column named DESC in ascending order, not in descending order.
            // Allowances and deductions are therefore processed, and listed, alphabetically by
            // description.
            dv.Sort = "DESC";

            for (indlon = 0; indlon < dv.Count; indlon++)
            {
                DataRow row = dv[indlon].Row;

                // First pass: positive amounts become allowance entries, one row per distinct
                // description within a group. String values are converted to the Decimal column
                // type on assignment.
                if (decimal.Parse(row["AMT_EE"].ToString()) > Decimal.Zero)
                {
                    DataRow[] dr_dts = dtbl.Select("GB1='" + row["GB1"].ToString().Trim() + "'");

                    // The group has no row yet, so the allowance opens one.
                    if (dr_dts.Length == 0)
                    {
                        dr = dtbl.NewRow();
                        dr["GB1"] = row["GB1"].ToString().Trim();
                        dr["GB1DEC"] = row["GB1DEC"].ToString().Trim();
                        dr["Allowance"] = row["DESC"].ToString().Trim();
                        dr["Amount1"] = row["AMT_EE"].ToString().Trim();
                        dr["IsFund1"] = row["IS_FUND"].ToString().Trim();
                        dtbl.Rows.Add(dr);
                    }
                    else
                    {
                        // A group row that already holds this description has the amount added to
                        // it. Rows holding another allowance are passed over.
                        foreach (DataRow drd in dr_dts)
                        {
                            if (drd["Allowance"].ToString().Trim() == row["DESC"].ToString().Trim())
                            {
                                drd["Amount1"] = decimal.Parse(drd["Amount1"].ToString().Trim()) + decimal.Parse(row["AMT_EE"].ToString());
                                ind = 1;
                                break;
                            }
                            if (drd["Allowance"].ToString().Trim() == "")
                            {
                                drd["Amount1"] = row["AMT_EE"].ToString();
                                ind = 1;
                                break;
                            }
                        }
                        // With no matching row in the group, the allowance gets a new row of its
                        // own.
                        if (ind == 0)
                        {
                            dr = dtbl.NewRow();
                            dr["GB1"] = row["GB1"].ToString().Trim();
                            dr["GB1DEC"] = row["GB1DEC"].ToString().Trim();
                            dr["Allowance"] = row["DESC"].ToString().Trim();
                            dr["Amount1"] = row["AMT_EE"].ToString().Trim();
                            dr["IsFund1"] = row["IS_FUND"].ToString().Trim();
                            dtbl.Rows.Add(dr);
                        }

                        // ind is declared outside the loop, so it must be cleared before the next
                        // source row.
                        ind = 0;
                    }
                }
            }

            // Deductions
            int indDed = 0;
            for (indlon = 0; indlon < dv.Count; indlon++)
            {
                DataRow row = dv[indlon].Row;

                // Second pass: negative amounts become deductions in the same table, placed into
                // rows the allowances opened where possible. The group filter doubles single
                // quotes so a label containing an apostrophe still forms a valid Select
                // expression.
                if (decimal.Parse(row["AMT_EE"].ToString()) < Decimal.Zero)
                {
                    DataRow[] drd = dtbl.Select("GB1='" + row["GB1"].ToString().Trim().Replace("'", "''") + "'");

                    if (drd.Length == 0)
                    {
                        dr = dtbl.NewRow();
                        dr["GB1"] = row["GB1"].ToString().Trim();
                        dr["GB1DEC"] = row["GB1DEC"].ToString().Trim();
                        dr["Deduction"] = row["DESC"].ToString().Trim();
                        dr["Amount2"] = row["AMT_EE"].ToString().Trim();
                        dr["IsFund2"] = row["IS_FUND"].ToString().Trim();
                        dtbl.Rows.Add(dr);
                    }
                    else
                    {
                        // The group's first row with a blank deduction takes this one. Otherwise a
                        // row holding the same description adds to it. With allowances MEAL and
                        // TRANSPORT in group A, the deductions ADV -20 and LOAN -100 land beside
                        // MEAL and TRANSPORT in that order. A third distinct deduction opens a new
                        // row.
                        foreach (DataRow drDed in drd)
                        {
                            if (drDed["Deduction"].ToString().Trim() == "")
                            {
                                drDed["Deduction"] = row["DESC"].ToString().Trim();
                                drDed["Amount2"] = row["AMT_EE"].ToString().Trim();
                                drDed["IsFund2"] = row["IS_FUND"].ToString().Trim();
                                indDed = 1;
                                break;
                            }
                            if (drDed["Deduction"].ToString().Trim() == row["DESC"].ToString().Trim())
                            {
                                drDed["Amount2"] = decimal.Parse(drDed["Amount2"].ToString())
                                    + decimal.Parse(row["AMT_EE"].ToString().Trim());
                                indDed = 1;
                                break;
                            }
                        }
                        if (indDed == 0)
                        {
                            dr = dtbl.NewRow();
                            dr["GB1"] = row["GB1"].ToString().Trim();
                            dr["GB1DEC"] = row["GB1DEC"].ToString().Trim();
                            dr["Deduction"] = row["DESC"].ToString().Trim();
                            dr["Amount2"] = row["AMT_EE"].ToString().Trim();
                            dr["IsFund2"] = row["IS_FUND"].ToString().Trim();
                            dtbl.Rows.Add(dr);
                        }
                        // indDed is likewise cleared before the next source row.
                        indDed = 0;
                    }
                }
            }

            // Replaces group codes with their labels. This table has no primary key, so duplicate
            // labels are allowed here.
            for (int i = 0; i < dtbl.Rows.Count; i++)
            {
                DataRow row = dtbl.Rows[i];
                row["GB1"] = (row["GB1DEC"] == null || String.IsNullOrEmpty(row["GB1DEC"].ToString())) ? row["GB1"].ToString() : row["GB1DEC"].ToString().Trim();
            }

            // The per-group allowance/deduction table joins the dataset under sADTableName.
            DbConn.dbDataSet.Tables.Add(dtbl);

            // Company Total
            sql = "SELECT " + sTempTable + ".EMPCODE, " + sTempTable + ".PERIOD, " + sTempTable + ".CYCLE, " +
                sTempTable + ".[DAY], " + sTempTable + ".[HOUR], " + sTempTable + ".FREQUENCY, " +
                sTempTable + ".PAYCODE, " + sTempTable + ".AMT_EE, " + sTempTable + ".AMT_ER, " +
                sTempTable + ".TRANSTYPE, " + sTempTable + ".DEPARTMENT, " + sTempTable + ".CATEGORY, " +
                sTempTable + ".COST_CENTRE, " + sTempTable + ".COMPANY FROM " + sTempTable +
                " INNER JOIN EMPLOYEE ON " + sTempTable + ".EMP_NO=EMPLOYEE.EMP_NO WHERE " + sTempTable + ".PERIOD BETWEEN '" + itemPayroll.Period + "' AND '" + itemPayroll.Period2 +
                "' AND " + sTempTable + ".PAYCODE NOT IN (" + sPaycode_Wages + " 'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') " +
                (sHideWage == "Y" ? " AND EMPLOYEE.EMP_NO='' " : (sHideWage == "Q" ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQuery + ") " : " ")) +
                ((itemPayroll.EmpNoFrom == "") ? " " : "AND " + sTempTable + ".EMPCODE IN (" + itemPayroll.EmployeeIn + ") ") +
                "AND " + sTempTable + ".CYCLE IN (SELECT * FROM dbo.GetCycle('" + itemPayroll.Cycle + "')) " +
                ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", sTempTable + ".COMPANY" },
                                                                     { "EMPLOYEE.COMPANYCODE", sTempTable + ".COMPANY" } }) +
                (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "" ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery : " ") +
                (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "" ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX : " ");

            // Company-wide rows: every transaction type in the working table, per period and
            // employee and not pre-summed. The filters match the allowance query. The result is
            // totalled into one row with no grouping.
            bResult = MultiCurrencyHelper.OpenTable(DbConn, sql, bWithTrans, "CompanyTotal");
            if (!bResult) { this.ErrMsg = DbConn.ErrMsg; return false; }

            dtbl = new DataTable(sCampanyTotalTable);
            dtbl.Columns.Add("Basic", typeof(decimal));
            dtbl.Columns["Basic"].DefaultValue = 0;
            dtbl.Columns.Add("NPL", typeof(decimal));
            dtbl.Columns["NPL"].DefaultValue = 0;
            dtbl.Columns.Add("OT", typeof(decimal));
            dtbl.Columns["OT"].DefaultValue = 0;
            dtbl.Columns.Add("Shift", typeof(decimal));
            dtbl.Columns["Shift"].DefaultValue = 0;
            dtbl.Columns.Add("RestDay", typeof(decimal));
            dtbl.Columns["RestDay"].DefaultValue = 0;
            dtbl.Columns.Add("Bonus", typeof(decimal));
            dtbl.Columns["Bonus"].DefaultValue = 0;
            dtbl.Columns.Add("Allowances", typeof(decimal));
            dtbl.Columns["Allowances"].DefaultValue = 0;
            dtbl.Columns.Add("GrossWages", typeof(decimal));
            dtbl.Columns["GrossWages"].DefaultValue = 0;
            dtbl.Columns.Add("Deductions", typeof(decimal));
            dtbl.Columns["Deductions"].DefaultValue = 0;
            dtbl.Columns.Add("EeCPF", typeof(decimal));
            dtbl.Columns["EeCPF"].DefaultValue = 0;
            dtbl.Columns.Add("NettWages", typeof(decimal));
            dtbl.Columns["NettWages"].DefaultValue = 0;
            dtbl.Columns.Add("CPFWages", typeof(decimal));
            dtbl.Columns["CPFWages"].DefaultValue = 0;
            dtbl.Columns.Add("ErCPF", typeof(decimal));
            dtbl.Columns["ErCPF"].DefaultValue = 0;
            dtbl.Columns.Add("FWL", typeof(decimal));
            dtbl.Columns["FWL"].DefaultValue = 0;
            dtbl.Columns.Add("SDF", typeof(decimal));
            dtbl.Columns["SDF"].DefaultValue = 0;
            dtbl.Columns.Add("SDFR", typeof(decimal));
            dtbl.Columns["SDFR"].DefaultValue = 0;
            dtbl.Columns.Add("MSO", typeof(decimal));
            dtbl.Columns["MSO"].DefaultValue = 0;
            dtbl.Columns.Add("NegativeWage", typeof(decimal));
            dtbl.Columns["NegativeWage"].DefaultValue = 0;
            dtbl.Columns.Add("EeSOCSO", typeof(decimal));
            dtbl.Columns["EeSOCSO"].DefaultValue = 0;
            dtbl.Columns.Add("ErSOCSO", typeof(decimal));
            dtbl.Columns["ErSOCSO"].DefaultValue = 0;
            dtbl.Columns.Add("PCB", typeof(decimal));
            dtbl.Columns["PCB"].DefaultValue = 0;
            dtbl.Rows.Clear();

            // One row is created before the loop, and every source row accumulates into it. Its
            // amount columns start at their default 0.
            dr = dtbl.NewRow();
            for (int i = 0; i < DbConn.dbDataSet.Tables["CompanyTotal"].Rows.Count; i++)
            {
                DataRow row = DbConn.dbDataSet.Tables["CompanyTotal"].Rows[i];

                string poortiew = row["PAYCODE"].ToString().Trim();
                string poortiw = row["TRANSTYPE"].ToString().Trim();
                decimal poortie = row["AMT_EE"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(row["AMT_EE"].ToString().Trim());
                decimal poortieER = row["AMT_ER"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(row["AMT_ER"].ToString().Trim());

                // The routing is the same as in the per-group accumulation chain, including the &&
                // / || grouping for NPL, except that SDF and HRD rows also feed SDFR.
                if (poortiw == "WAGES" && poortiew == "BASIC")
                    dr["Basic"] = (dr["Basic"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["Basic"].ToString().Trim())) + poortie;
                else if (poortiw == "WAGES" && poortiew == "ABSENT_AMT" ||
                    poortiw == "NPL_DAY" || poortiw == "NPL_HOUR")
                    dr["NPL"] = (dr["NPL"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(Math.Round(Convert.ToDecimal(dr["NPL"].ToString().Trim()) + Convert.ToDecimal(poortie), 2).ToString()));
                else if (poortiw == "OVERTIME")
                    dr["OT"] = (dr["OT"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["OT"].ToString().Trim())) + poortie;
                else if (poortiw == "SHIFT")
                    dr["Shift"] = (dr["Shift"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["Shift"].ToString().Trim())) + poortie;
                else if (poortiw == "RESTDAY")
                    dr["RestDay"] = (dr["RestDay"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["RestDay"].ToString().Trim())) + poortie;
                else if (poortiew == "FWL")
                {
                    if (poortiw == "ALLOW" && poortie > decimal.Zero)
                        dr["Allowances"] = (dr["Allowances"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["Allowances"].ToString().Trim())) + poortie;
                    dr["FWL"] = (dr["FWL"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["FWL"].ToString().Trim())) + poortie;
                }
                else if (poortiew.Contains("BONU"))
                {
                    if (poortiew.Length >= 4 && poortiew.Substring(0, 4).ToUpper() == "BONU")
                        dr["Bonus"] = (dr["Bonus"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["Bonus"].ToString().Trim())) + poortie;
                    else if (poortie > decimal.Zero)
                        dr["Allowances"] = (dr["Allowances"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["Allowances"].ToString().Trim())) + poortie;
                    else
                        dr["Deductions"] = (dr["Deductions"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["Deductions"].ToString().Trim())) + poortie;
                }
                else if (poortiw == "ALLOW" && poortie > decimal.Zero)
                    dr["Allowances"] = (dr["Allowances"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["Allowances"].ToString().Trim())) + poortie;
                else if (poortiw == "WAGES" && poortiew == "GROSS_WAGE")
                    dr["GrossWages"] = (dr["GrossWages"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["GrossWages"].ToString().Trim())) + poortie;
                else if (poortiw == "ALLOW" && poortie < decimal.Zero)
                    dr["Deductions"] = (dr["Deductions"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["Deductions"].ToString().Trim())) + poortie;
                else if (poortiw == "WAGES" && (poortiew == "CPFEMP" || poortiew == "EPF_EMP"))
                {
                    dr["EeCPF"] = (dr["EeCPF"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["EeCPF"].ToString().Trim())) + poortie;
                    dr["ErCPF"] = (dr["ErCPF"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["ErCPF"].ToString().Trim())) + poortieER;
                }
                else if (poortiw == "WAGES" && poortiew == "NETT_WAGE")
                    dr["NettWages"] = (dr["NettWages"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["NettWages"].ToString().Trim())) + poortie;
                else if (poortiw == "WAGES" && (poortiew == "CPF_WAGE" || poortiew == "EPF_WAGE"))
                    dr["CPFWages"] = (dr["CPFWages"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["CPFWages"].ToString().Trim())) + poortie;
                else if (poortiw == "WAGES" && (poortiew == "SDF" || poortiew == "HRD"))
                {
                    // SDF and SDFR both add the employer amount, but SDFR is rounded to two places
                    // after each addition and truncated at the end. With 2.005 and 3.104, SDFR
                    // runs 2.00, then 5.10, and ends as 5. SDF sums to 5.109 and is rounded to
                    // 5.11 below.
                    dr["SDF"] = (dr["SDF"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["SDF"].ToString().Trim())) + poortieER;
                    dr["SDFR"] = (dr["SDFR"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(Math.Round(Convert.ToDecimal(dr["SDFR"].ToString().Trim()) + Convert.ToDecimal(poortieER), 2).ToString()));
                }
                else if (poortiw == "WAGES" && poortiew == "ANLV_BAL")
                    dr["MSO"] = (dr["MSO"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["MSO"].ToString().Trim())) + poortie;
                else if (poortiew == "PCB")
                    dr["PCB"] = (dr["PCB"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["PCB"].ToString().Trim())) + poortie;
                else if (poortiew == "SOCSO_EMP")
                {
                    dr["EeSOCSO"] = (dr["EeSOCSO"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["EeSOCSO"].ToString().Trim())) + poortie;
                    dr["ErSOCSO"] = (dr["ErSOCSO"].ToString().Trim() == "" ? Decimal.Zero : Decimal.Parse(dr["ErSOCSO"].ToString().Trim())) + poortieER;
                }
            }

            // Final rounding to two places with the to-even rule, so 12.345 becomes 12.34 and
            // 12.355 becomes 12.36. EeSOCSO, ErSOCSO and PCB keep their unrounded sums.
            dr["Basic"] = Math.Round(Decimal.Parse(dr["Basic"].ToString().Trim()), 2, MidpointRounding.ToEven);
            dr["NPL"] = Math.Round(Decimal.Parse(dr["NPL"].ToString().Trim()), 2, MidpointRounding.ToEven);
            dr["OT"] = Math.Round(Decimal.Parse(dr["OT"].ToString().Trim()), 2, MidpointRounding.ToEven);
            dr["Shift"] = Math.Round(Decimal.Parse(dr["Shift"].ToString().Trim()), 2, MidpointRounding.ToEven);
            dr["RestDay"] = Math.Round(Decimal.Parse(dr["RestDay"].ToString().Trim()), 2, MidpointRounding.ToEven);
            dr["Bonus"] = Math.Round(Decimal.Parse(dr["Bonus"].ToString().Trim()), 2, MidpointRounding.ToEven);
            dr["Allowances"] = Math.Round(Decimal.Parse(dr["Allowances"].ToString().Trim()), 2, MidpointRounding.ToEven);
            dr["GrossWages"] = Math.Round(Decimal.Parse(dr["GrossWages"].ToString().Trim()), 2, MidpointRounding.ToEven);
            dr["Deductions"] = Math.Round(Decimal.Parse(dr["Deductions"].ToString().Trim()), 2, MidpointRounding.ToEven);
            dr["EeCPF"] = Math.Round(Decimal.Parse(dr["EeCPF"].ToString().Trim()), 2, MidpointRounding.ToEven);
            dr["ErCPF"] = Math.Round(Decimal.Parse(dr["ErCPF"].ToString().Trim()), 2, MidpointRounding.ToEven);
            dr["NettWages"] = Math.Round(Decimal.Parse(dr["NettWages"].ToString().Trim()), 2, MidpointRounding.ToEven);
            dr["CPFWages"] = Math.Round(Decimal.Parse(dr["CPFWages"].ToString().Trim()), 2, MidpointRounding.ToEven);
            dr["FWL"] = Math.Round(Decimal.Parse(dr["FWL"].ToString().Trim()), 2, MidpointRounding.ToEven);
            dr["SDF"] = Math.Round(Decimal.Parse(dr["SDF"].ToString().Trim()), 2, MidpointRounding.ToEven);
            dr["MSO"] = Math.Round(Decimal.Parse(dr["MSO"].ToString().Trim()), 2, MidpointRounding.ToEven);
            // NegativeWage is the only figure not derived from CompanyTotal. The text returned by
            // getNegativeWage must parse as a decimal, or Decimal.Parse throws FormatException.
            dr["NegativeWage"] = Math.Round(Decimal.Parse(getNegativeWage(DbConn, itemPayroll)), 2, MidpointRounding.ToEven);
            // Math.Truncate drops the fraction toward zero, so 5.10 becomes 5 and -2.70 becomes
            // -2.
            dr["SDFR"] = Math.Truncate(Decimal.Parse(dr["SDFR"].ToString().Trim()));
            // The row is added even when CompanyTotal returned nothing, so the company table holds
            // exactly one row, all zero except NegativeWage in that case.
            dtbl.Rows.Add(dr);
            DbConn.dbDataSet.Tables.Add(dtbl);

            // Allowance / Deduction Total
            sql = "SELECT " + sTempTable + ".PAYCODE, " +
                            sTempTable + ".AMT_EE, ISNULL(" + sTempTable + ".[DESC]," + sTempTable + ".PAYCODE)[DESC], " +
                            sTempTable + ".IS_FUND FROM " + sTempTable +
                " INNER JOIN EMPLOYEE ON " + sTempTable + ".EMP_NO=EMPLOYEE.EMP_NO WHERE " + sTempTable + ".PERIOD BETWEEN '" + itemPayroll.Period + "' AND '" + itemPayroll.Period2 +
                "' AND " + sTempTable + ".TRANSTYPE='ALLOW' AND " + sTempTable + ".PAYCODE NOT IN (" + sPaycode_Wages + " 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS','TOTAL_GROSS_WAGE') " +
                (sHideWage == "Y" ? " AND EMPLOYEE.EMP_NO='' " : (sHideWage == "Q" ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQuery + ") " : " ")) +
                ((itemPayroll.EmpNoFrom == "") ? " " : "AND " + sTempTable + ".EMPCODE IN (" + itemPayroll.EmployeeIn + ") ") +
                "AND " + sTempTable + ".CYCLE IN (SELECT * FROM dbo.GetCycle('" + itemPayroll.Cycle + "')) " +
                ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", sTempTable + ".COMPANY" },
                                                                     { "EMPLOYEE.COMPANYCODE", sTempTable + ".COMPANY" } }) +
                (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "" ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery : " ") +
                (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "" ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX : " ");

            // The company allowance/deduction table is added to the dataset before its query runs.
            // If the query fails, an empty table under sADTotalTable stays in the dataset.
            dtbl = new DataTable(sADTotalTable);
            dtbl.Columns.Add("Allowance", typeof(String));
            dtbl.Columns.Add("Amount1", typeof(Decimal));
            dtbl.Columns.Add("IsFund1", typeof(String));
            dtbl.Columns.Add("Deduction", typeof(String));
            dtbl.Columns.Add("Amount2", typeof(Decimal));
            dtbl.Columns.Add("IsFund2", typeof(String));
            dtbl.Rows.Clear();
            DbConn.dbDataSet.Tables.Add(dtbl);

            // Reads the company-wide ALLOW rows into ADTotalTemp. The filters match the per-group
            // query, but this query also leaves out TOTAL_BONUS and carries no grouping column.
            bResult = MultiCurrencyHelper.OpenTable(DbConn, sql, bWithTrans, "ADTotalTemp");
            if (!bResult) { this.ErrMsg = DbConn.ErrMsg; return false; }

            // With no allowance rows the table stays empty.
            if (DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count > 0)
            {
                dv = new DataView(DbConn.dbDataSet.Tables["ADTotalTemp"]);
                // As in the per-group table, this is an ascending sort on the DESC column.
                dv.Sort = "DESC";

                // Allowances
                for (indlon = 0; indlon < dv.Count; indlon++)
                {
                    DataRow row = dv[indlon].Row;

                    // Positive amounts become one row per distinct description across the whole
                    // company. The Select doubles single quotes so a label with an apostrophe
                    // still forms a valid filter.
                    if (decimal.Parse(row["AMT_EE"].ToString()) > Decimal.Zero)
                    {
                        DataRow[] dra = dtbl.Select("Allowance='" + row["DESC"].ToString().Trim().Replace("'", "''") + "'");

                        if (dra.Length == 0)
                        {
                            dr = dtbl.NewRow();
                            dr["Allowance"] = row["DESC"].ToString().Trim();
                            dr["Amount1"] = row["AMT_EE"].ToString().Trim();
                            dr["IsFund1"] = row["IS_FUND"].ToString().Trim();
                            dtbl.Rows.Add(dr);
                        }
                        else
                        {
                            // The first row with the same description has the amount added to it.
                            foreach (DataRow dra2 in dra)
                            {
                                if (dra2["Allowance"].ToString().Trim() == row["DESC"].ToString().Trim())
                                {
                                    dra2["Amount1"] = decimal.Parse(dra2["Amount1"].ToString().Trim())
                                        + decimal.Parse(row["AMT_EE"].ToString());
                                    break;
                                }
                            }
                        }
                    }
                }

                // Deductions
                string found_ded = "0";
                // Negative amounts are placed in the first row with a blank deduction, or summed
                // into the row already holding that description. For allowance rows MEAL and
                // TRANSPORT and deductions ADV -20, LOAN -100 and LOAN -50, the result is MEAL
                // with ADV -20 and TRANSPORT with LOAN -150.
                for (indlon = 0; indlon < dv.Count; indlon++)
                {
                    DataRow row = dv[indlon].Row;

                    if (decimal.Parse(row["AMT_EE"].ToString()) < Decimal.Zero)
                    {
                        // Looks for a row that already holds this deduction, with single quotes
                        // doubled for the Select syntax.
                        DataRow[] drd = dtbl.Select("Deduction='" + row["DESC"].ToString().Trim().Replace("'", "''") + "'");

                        if (drd.Length == 0)
                        {
                            // An empty table has no slot to fill, so the deduction opens the first
                            // row.
                            if (dtbl.Rows.Count == 0)
                            {
                                dr = dtbl.NewRow();
                                dr["Deduction"] = row["DESC"].ToString().Trim();
                                dr["Amount2"] = row["AMT_EE"].ToString().Trim();
                                dr["IsFund2"] = row["IS_FUND"].ToString().Trim();
                                dtbl.Rows.Add(dr);
                            }
                            else
                            {
                                // Takes the first row anywhere in the table whose Deduction is
                                // blank, which puts deductions beside allowances in row order.
                                foreach (DataRow drDed in dtbl.Rows)
                                {
                                    if (drDed["Deduction"].ToString().Trim() == "")
                                    {
                                        drDed["Deduction"] = row["DESC"].ToString().Trim();
                                        drDed["Amount2"] = row["AMT_EE"].ToString().Trim();
                                        drDed["IsFund2"] = row["IS_FUND"].ToString().Trim();
                                        found_ded = "1";
                                        break;
                                    }
                                }
                                // Every row already holds a deduction, so a deduction-only row is
                                // appended.
                                if (found_ded == "0")
                                {
                                    dr = dtbl.NewRow();
                                    dr["Deduction"] = row["DESC"].ToString().Trim();
                                    dr["Amount2"] = row["AMT_EE"].ToString().Trim();
                                    dr["IsFund2"] = row["IS_FUND"].ToString().Trim();
                                    dtbl.Rows.Add(dr);
                                }
                                // found_ded is declared outside the loop, so it is cleared before
                                // the next source row.
                                found_ded = "0";
                            }
                        }
                        else
                        {

                            // Adds to the first row that already holds this description.
                            foreach (DataRow drd2 in drd)
                            {
                                if (drd2["Deduction"].ToString().Trim() == row["DESC"].ToString().Trim())
                                {
                                    drd2["Amount2"] = decimal.Parse(drd2["Amount2"].ToString().Trim())
                                        + decimal.Parse(row["AMT_EE"].ToString());
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Drops the working table once all five output tables are in the dataset. The early
            // returns above skip this drop.
            sql = "IF OBJECT_ID('tempdb.." + sTempTable + "') IS NOT NULL DROP TABLE " + sTempTable;
            bool r = DbConn.ExecuteNonQuery(sql, false);

            // Success means all five output tables are in DbConn.dbDataSet. The scratch tables
            // that OpenTable filled stay there too, under names such as GB2Temp and CompanyTotal.
            return true;
        }
    }
}
