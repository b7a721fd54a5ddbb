/*
 * Builds and runs per-period payroll history queries, then merges overtime wage figures into a
 * report table. Both query builders put together SQL text from the profile's Printby code, an
 * optional prefix script, session filters and decrypt-aware column expressions. They load the
 * results into the class tables dtMSOANDMSOADD and dtEmployeeCount through
 * MultiCurrencyHelper.OpenTable, and copy DbConn.ErrMsg into ErrMsg if that call fails. Each query
 * labels a period with a column name AMOUNT<n>, so its rows can be placed into matching AMOUNT
 * columns. FillOTWAGE walks dtOWAWCPFEMPEEER and adds one OTWAGE row per group to dt2, copying
 * that group's descriptive columns from an existing dt2 row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.DbUtil;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// Loads the summed MSO and MSOADD values per period into dtMSOANDMSOADD, grouped by the
        /// unit chosen through Printby. GB holds the grouping key and GB2 the company. For "Y",
        /// both GB and GB2 are the company, so callers can read GB2 whatever the Printby value.
        /// </summary>
        private void MSOANDMSOADDByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, string sqlTempEmp = null)
        {
            string ContentString = string.Empty;
            // The optional script goes in front of the SELECT, separated by a line break, so it
            // runs in the same batch before the query.
            if (!string.IsNullOrEmpty(sqlTempEmp)) ContentString = ContentString + sqlTempEmp + "\r\n ";

            // Appending string.Empty turns a null period into "", and doubling single quotes keeps
            // the value inside its SQL literal. A blank bound therefore makes the BETWEEN filter
            // match only empty periods.
            string periodFrom = (itmPayhis.PeriodFrom + string.Empty).Replace("'", "''");
            string periodTo = (itmPayhis.PeriodTo + string.Empty).Replace("'", "''");
            // The cycle value goes through EscapeListValues before it is placed inside the
            // IN('...') list. The list's opening and closing quotes are supplied by the query
            // text.
            string cycle = EscapeListValues(itmPayhis.Cycle);

            // A Printby value that matches no case adds no SELECT. OpenTable then receives only
            // the prefix script, or an empty string.
            switch (itmPayhis.Printby)
            {
                case "Y":
                    // The AMOUNT label takes characters 5 and 6 of the trimmed period and converts
                    // them to a number, which drops the leading zero. For example, period "202403"
                    // gives "03", then 3, then "AMOUNT3". The session token's XQuery and the
                    // UQuery fragment are appended straight after the BASIC filter, so each must
                    // begin with its own AND.
                    ContentString = ContentString + "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSO", EPayrollSession.IsEncrypt) + ",0)) as MSO,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSOADD", EPayrollSession.IsEncrypt) + ",0)) as MSOADD, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.COMPANY GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' " + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + periodFrom + "' and '" + periodTo + "' and P_HTRX.CYCLE in('" + cycle + "') ";
                    // Trial-run rows are excluded, but a NULL TRIAL_RUN is kept. Groups whose MSO
                    // and MSOADD are both zero are dropped. The sort on GB, GB2 and then AMOUNT
                    // keeps each group's periods next to each other.
                    ContentString = ContentString + "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\nand(MSO <> 0 or MSOADD <> 0 )\r\nGroup by  P_HTRX.COMPANY,P_HTRX.PERIOD\r\nORDER BY GB,GB2, AMOUNT";
                    break;

                case "DD":
                    // The DD, CD and E cases build the same query: they limit the rows to the
                    // resolved employee list and group per employee and company. Trim is called on
                    // EmpNoFrom and EmpNoTo, so neither may be null.
                    string tmpEmployee1 = ReportEngine.GetEmployeeListQueryString(itmPayhis.EmployeeList, itmPayhis.EmpNoFrom.Trim(), itmPayhis.EmpNoTo.Trim());
                    ContentString = ContentString + "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSO", EPayrollSession.IsEncrypt) + ",0)) as MSO,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSOADD", EPayrollSession.IsEncrypt) + ",0)) as MSOADD, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND YTDEMPL.EMP_CODE IN (" + tmpEmployee1 + ") " + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + periodFrom + "' and '" + periodTo + "' and P_HTRX.CYCLE in('" + cycle + "') ";
                    ContentString = ContentString + "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\nand(MSO <> 0 or MSOADD <> 0 )\r\nGroup by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD\r\nORDER BY GB,GB2, AMOUNT";
                    break;

                case "CD":
                    string tmpEmployee2 = ReportEngine.GetEmployeeListQueryString(itmPayhis.EmployeeList, itmPayhis.EmpNoFrom.Trim(), itmPayhis.EmpNoTo.Trim());
                    ContentString = ContentString + "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSO", EPayrollSession.IsEncrypt) + ",0)) as MSO,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSOADD", EPayrollSession.IsEncrypt) + ",0)) as MSOADD, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND YTDEMPL.EMP_CODE IN (" + tmpEmployee2 + ") " + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + periodFrom + "' and '" + periodTo + "' and P_HTRX.CYCLE in('" + cycle + "') ";
                    ContentString = ContentString + "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\nand(MSO <> 0 or MSOADD <> 0 )\r\nGroup by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD\r\nORDER BY GB,GB2, AMOUNT";
                    break;

                case "D":
                    // The department selection is read from the session and placed verbatim inside
                    // IN (...), so the session value must already be a valid SQL value list. A
                    // missing session key makes ToString throw.
                    string tmpDepartment = System.Web.HttpContext.Current.Session["PayHistory_Department"].ToString();
                    ContentString = ContentString + "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSO", EPayrollSession.IsEncrypt) + ",0)) as MSO,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSOADD", EPayrollSession.IsEncrypt) + ",0)) as MSOADD, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.DEPARTMENT GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND P_HTRX.DEPARTMENT IN (" + tmpDepartment + ") " + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + periodFrom + "' and '" + periodTo + "' and P_HTRX.CYCLE in('" + cycle + "') ";
                    ContentString = ContentString + "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\nand(MSO <> 0 or MSOADD <> 0 )\r\nGroup by P_HTRX.DEPARTMENT, P_HTRX.COMPANY,P_HTRX.PERIOD\r\nORDER BY GB,GB2, AMOUNT";
                    break;

                case "C":
                    string tmpCostCentre = System.Web.HttpContext.Current.Session["PayHistory_CostCentre"].ToString();
                    ContentString = ContentString + "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSO", EPayrollSession.IsEncrypt) + ",0)) as MSO,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSOADD", EPayrollSession.IsEncrypt) + ",0)) as MSOADD, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.COSTCENTER GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND P_HTRX.COSTCENTER IN (" + tmpCostCentre + ") " + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + periodFrom + "' and '" + periodTo + "' and P_HTRX.CYCLE in('" + cycle + "') ";
                    ContentString = ContentString + "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\nand(MSO <> 0 or MSOADD <> 0 )\r\nGroup by P_HTRX.COSTCENTER, P_HTRX.COMPANY,P_HTRX.PERIOD\r\nORDER BY GB,GB2, AMOUNT";
                    break;

                case "E":
                    string tmpEmployee3 = ReportEngine.GetEmployeeListQueryString(itmPayhis.EmployeeList, itmPayhis.EmpNoFrom.Trim(), itmPayhis.EmpNoTo.Trim());
                    ContentString = ContentString + "Select SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSO", EPayrollSession.IsEncrypt) + ",0)) as MSO,SUM(ISNULL(" + Query.Decrypt("YTDEMPL.MSOADD", EPayrollSession.IsEncrypt) + ",0)) as MSOADD, 'AMOUNT' + CONVERT(VARCHAR(2), CONVERT(NUMERIC(2), SUBSTRING(RTRIM(P_HTRX.PERIOD), 5, 2))) AMOUNT, P_HTRX.EMPCODE GB, P_HTRX.COMPANY GB2 from EMPLOYEE,YTDEMPL,P_HTRX where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE and P_HTRX.PERIOD = YTDEMPL.PERIOD AND P_HTRX.CYCLE=YTDEMPL.CYCLE AND P_HTRX.PAYCODE = 'BASIC' AND YTDEMPL.EMP_CODE IN (" + tmpEmployee3 + ") " + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery + ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "and P_HTRX.PERIOD between '" + periodFrom + "' and '" + periodTo + "' and P_HTRX.CYCLE in('" + cycle + "') ";
                    ContentString = ContentString + "and (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\nand(MSO <> 0 or MSOADD <> 0 )\r\nGroup by P_HTRX.EMPCODE, P_HTRX.COMPANY,P_HTRX.PERIOD\r\nORDER BY GB,GB2, AMOUNT";
                    break;

            }

            // OpenTable fills the class field dtMSOANDMSOADD by reference. On failure only ErrMsg
            // is set, and no exception is raised here.
            if (!MultiCurrencyHelper.OpenTable(DbConn, ContentString, ref dtMSOANDMSOADD))
            {
                ErrMsg = DbConn.ErrMsg;
            }
        }

        /// <summary>
        /// Counts employees per period and per grouping unit into dtEmployeeCount. An employee
        /// counts when any of the listed summary paycodes has a nonzero employee amount, or SDF has
        /// a nonzero employer amount. The class field SQLForCount sits between the select list and
        /// " AND", so it must provide the FROM clause and an open WHERE condition.
        /// </summary>
        private void EmployeeCountByPeriod(DbConnect DbConn, PayhisProfileItem itmPayhis, string sqlTempEmp = null)
        {
            string ContentString = string.Empty;
            if (!string.IsNullOrEmpty(sqlTempEmp)) ContentString = ContentString + sqlTempEmp + "\r\n ";

            // The Y, D and C cases return only GB. The E, DD and CD cases return GB and GB2 and
            // run the same query.
            switch (itmPayhis.Printby)
            {
                case "Y":
                    // DISTINCT on employee, period and company counts each employee once per
                    // period and company, even when several paycodes qualify. For example,
                    // employees A and B both paid in period "202401" under one company give
                    // EMPCOUNT 2 in column AMOUNT1.
                    ContentString = ContentString + "SELECT COUNT(A.EMPCODE) EMPCOUNT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COMPANY GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY " + SQLForCount + " AND (( P_HTRX.PAYCODE IN ('NETT_WAGE', 'GROSS_WAGE','TOTAL_ALLOWANCE','TOTAL_DEDUCTION','BASIC','FWL','TOTAL_CPF') AND " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " <> 0 ) OR (P_HTRX.PAYCODE IN ('SDF') AND " + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " <> 0)))A GROUP BY A.PERIOD, A.COMPANY ORDER BY GB, AMOUNT";
                    break;

                case "DD":
                    ContentString = ContentString + "SELECT COUNT(A.EMPCODE) EMPCOUNT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB, A.COMPANY GB2 FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY " + SQLForCount + " AND (( P_HTRX.PAYCODE IN ('NETT_WAGE', 'GROSS_WAGE','TOTAL_ALLOWANCE','TOTAL_DEDUCTION','BASIC','FWL','TOTAL_CPF') AND " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " <> 0 ) OR (P_HTRX.PAYCODE IN ('SDF') AND " + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " <> 0)))A GROUP BY A.PERIOD, A.EMPCODE, A.COMPANY ORDER BY GB,GB2, AMOUNT";
                    break;

                case "D":
                    // For department and cost-centre grouping, the inner DISTINCT uses the
                    // grouping column in place of the company. An employee recorded under two
                    // departments in one period is therefore counted in each of them.
                    ContentString = ContentString + "SELECT COUNT(A.EMPCODE) EMPCOUNT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.DEPARTMENT GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.DEPARTMENT " + SQLForCount + " AND (( P_HTRX.PAYCODE IN ('NETT_WAGE', 'GROSS_WAGE','TOTAL_ALLOWANCE','TOTAL_DEDUCTION','BASIC','FWL','TOTAL_CPF') AND " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " <> 0 ) OR (P_HTRX.PAYCODE IN ('SDF') AND " + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " <> 0)))A GROUP BY A.PERIOD, A.DEPARTMENT ORDER BY GB, AMOUNT";
                    break;

                case "CD":
                    ContentString = ContentString + "SELECT COUNT(A.EMPCODE) EMPCOUNT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB, A.COMPANY GB2 FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY " + SQLForCount + " AND (( P_HTRX.PAYCODE IN ('NETT_WAGE', 'GROSS_WAGE','TOTAL_ALLOWANCE','TOTAL_DEDUCTION','BASIC','FWL','TOTAL_CPF') AND " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " <> 0 ) OR (P_HTRX.PAYCODE IN ('SDF') AND " + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " <> 0)))A GROUP BY A.PERIOD, A.EMPCODE, A.COMPANY ORDER BY GB,GB2, AMOUNT";
                    break;

                case "C":
                    ContentString = ContentString + "SELECT COUNT(A.EMPCODE) EMPCOUNT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.COSTCENTER GB FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COSTCENTER " + SQLForCount + " AND (( P_HTRX.PAYCODE IN ('NETT_WAGE', 'GROSS_WAGE','TOTAL_ALLOWANCE','TOTAL_DEDUCTION','BASIC','FWL','TOTAL_CPF') AND " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " <> 0 ) OR (P_HTRX.PAYCODE IN ('SDF') AND " + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " <> 0)))A GROUP BY A.PERIOD, A.COSTCENTER ORDER BY GB, AMOUNT";
                    break;

                case "E":
                    ContentString = ContentString + "SELECT COUNT(A.EMPCODE) EMPCOUNT, 'AMOUNT' + CONVERT(VARCHAR(2),CONVERT(NUMERIC(2),SUBSTRING(RTRIM(A.PERIOD),5,2))) AMOUNT, A.EMPCODE GB, A.COMPANY GB2 FROM (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY " + SQLForCount + " AND (( P_HTRX.PAYCODE IN ('NETT_WAGE', 'GROSS_WAGE','TOTAL_ALLOWANCE','TOTAL_DEDUCTION','BASIC','FWL','TOTAL_CPF') AND " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " <> 0 ) OR (P_HTRX.PAYCODE IN ('SDF') AND " + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " <> 0)))A GROUP BY A.PERIOD, A.EMPCODE, A.COMPANY ORDER BY GB,GB2, AMOUNT";
                    break;

            }

            // On failure dtEmployeeCount keeps whatever OpenTable left in it, and the error text
            // goes into ErrMsg.
            if (!MultiCurrencyHelper.OpenTable(DbConn, ContentString, ref dtEmployeeCount))
            {
                ErrMsg = DbConn.ErrMsg;
            }
        }

        /// <summary>
        /// For each group in dtOWAWCPFEMPEEER that already has a row in dt2, appends an OTWAGE row
        /// to dt2. That row places each period's OTWAGE value in its AMOUNT column and keeps a
        /// running total in TAMOUNT. EmployeeCount becomes the new row's IDSORT.
        /// </summary>
        private void FillOTWAGE(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            Condition = string.Empty;

            // Condition names the dt2 column that matches GB. For employee-level Printby values,
            // Condition2 also names the column that matches GB2. Condition2 is not assigned for
            // the other values and is only read in the employee branches.
            if (itmPayhis.Printby.Trim() == "Y") Condition = "COMPANY";
            else if (itmPayhis.Printby.Trim() == "D") Condition = "DEPARTMENT";
            else if (itmPayhis.Printby.Trim() == "C") Condition = "COSTCENTER";
            else if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
            {
                Condition = "EMP_NO";
                Condition2 = "COMPANY";
            }

            string Comp = string.Empty;
            string EMP = string.Empty;
            DataRow[] rowsWC = null;
            DataRow rowOTWAGE = null;

            // Totals only build up while rows of one group are adjacent. If a group shows up again
            // after another group, a second OTWAGE row is started for it.
            for (int i = 0; i < dtOWAWCPFEMPEEER.Rows.Count; i++)
            {
                DataRow row = dtOWAWCPFEMPEEER.Rows[i];

                if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                {
                    // Quotes in the key are doubled so the DataTable.Select filter stays valid. A
                    // source row with no matching dt2 row adds nothing and leaves the current
                    // group unchanged.
                    rowsWC = dt2.Select(Condition + "='" + row["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + row["GB2"].ToString().Trim().Replace("'", "''") + "'");
                }
                else
                {
                    rowsWC = dt2.Select(Condition + "='" + row["GB"].ToString().Trim().Replace("'", "''") + "'");
                }


                // Seeding Comp and EMP from the first row lets the change test below compare
                // against real values. The i == 0 check still forces a new row at the start.
                if (i == 0)
                {
                    Comp = row["GB"].ToString().Trim();
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") EMP = row["GB2"].ToString().Trim();
                }

                if (rowsWC.Length > 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        // A new OTWAGE row starts on the first row, or when GB or GB2 differs from
                        // the last group that produced a row. Otherwise this period is added to
                        // the open row.
                        if ((i == 0 || Comp != row["GB"].ToString().Trim()) || EMP != row["GB2"].ToString().Trim())
                        {
                            rowOTWAGE = dt2.NewRow();

                            // The loop copies each column from the first matching dt2 row except
                            // the column at index j whose name is "AMOUNT" followed by j - 4. For
                            // example, index 5 named AMOUNT1 is skipped, so period amounts are not
                            // copied from the source row.
                            for (int j = 0; j < dt2.Columns.Count; j++)
                            {

                                if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                                {
                                    rowOTWAGE[j] = rowsWC[0][j];
                                }
                            }

                            // The source row's AMOUNT value, such as "AMOUNT3", names the dt2
                            // column that receives this period's overtime figure. TAMOUNT starts
                            // from the same figure.
                            rowOTWAGE[row["AMOUNT"].ToString()] = (row["OTWAGE"]);
                            rowOTWAGE["PAYCODE"] = "OTWAGE";
                            rowOTWAGE["PAYCODE_SORT"] = "OTWAGE";
                            rowOTWAGE["IDSORT"] = EmployeeCount;
                            rowOTWAGE["TAMOUNT"] = decimal.Parse(row["OTWAGE"].ToString());

                            dt2.Rows.Add(rowOTWAGE);
                        }
                        else
                        {
                            // A later period for the same group fills its own AMOUNT column and
                            // adds to TAMOUNT. For example, OTWAGE 100 in AMOUNT1 and 50 in
                            // AMOUNT2 give TAMOUNT 150.
                            rowOTWAGE[row["AMOUNT"].ToString()] = (row["OTWAGE"]);
                            rowOTWAGE["TAMOUNT"] = decimal.Parse(rowOTWAGE["TAMOUNT"].ToString()) + decimal.Parse(row["OTWAGE"].ToString());
                        }
                    }
                    else
                    {
                        if (i == 0 || Comp != row["GB"].ToString().Trim())
                        {
                            rowOTWAGE = dt2.NewRow();

                            for (int j = 0; j < dt2.Columns.Count; j++)
                            {
                                if (dt2.Columns[j].ColumnName != "AMOUNT" + (j - 4).ToString())
                                {
                                    rowOTWAGE[j] = rowsWC[0][j];
                                }
                            }

                            rowOTWAGE[row["AMOUNT"].ToString()] = (row["OTWAGE"]);
                            rowOTWAGE["PAYCODE"] = "OTWAGE";
                            rowOTWAGE["PAYCODE_SORT"] = "OTWAGE";
                            rowOTWAGE["IDSORT"] = EmployeeCount;
                            rowOTWAGE["TAMOUNT"] = decimal.Parse(row["OTWAGE"].ToString());

                            dt2.Rows.Add(rowOTWAGE);
                        }
                        else
                        {
                            rowOTWAGE[row["AMOUNT"].ToString()] = (row["OTWAGE"]);
                            rowOTWAGE["TAMOUNT"] = decimal.Parse(rowOTWAGE["TAMOUNT"].ToString()) + decimal.Parse(row["OTWAGE"].ToString());
                        }
                    }
                }


                // The tracked group only moves forward on rows that matched dt2. A row with no
                // match never becomes the group that later rows are compared against.
                if (rowsWC.Length > 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {

                        // Comp and EMP are updated after the row is handled, so the test above
                        // compares each row with the group that came before it.
                        if (i == 0 || Comp != row["GB"].ToString().Trim() || EMP != row["GB2"].ToString().Trim())
                        {

                            Comp = row["GB"].ToString().Trim();
                            EMP = row["GB2"].ToString().Trim();
                        }
                    }
                    else
                    {
                        if (i == 0 || Comp != row["GB"].ToString().Trim())
                        {

                            Comp = row["GB"].ToString().Trim();
                        }
                    }
                }
            }
        }
    }
}
