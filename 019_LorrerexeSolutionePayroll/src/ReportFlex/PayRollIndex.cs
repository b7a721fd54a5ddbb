/*
 * Builds the DataSet for the portrait payroll report. It gathers page controls and session values,
 * runs a chain of stored procedures through the page's DbConn, and reshapes the results. One of
 * three paths is chosen by grouping: both levels, no level, or exactly one. Within each path the
 * calls vary by country, report type (D for detail, anything else summary), the Landscape2 setting
 * with the L2 format, and multi-currency. Shared parameter dictionaries gain and lose keys between
 * calls, so the order of calls matters. Finally every table is appended to DbConn.dbDataSet and
 * returned.
 */
namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    using Aspose.Cells;

    using EpayrollServiceLibrary;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Security.AntiXss;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.WebUtil;
    using Lorrerex.eSolution.ePayroll.Adapters;
    using Lorrerex.Web.Misc;
    using Lorrerex.eSolution.ePayroll.Class;
    using System.Web.SessionState;
    using System.Data.SqlClient;
    using Newtonsoft.Json;

    public partial class PayRollIndex : EPayrollBasePage
    {
        #region PayrollReport_Portrait
        /// <summary>
        /// Load the data for the portrait payroll report.
        /// </summary>
        /// <returns>Report data set</returns>
        private DataSet LoadData_Portrait()
        {
            // Shared scratch counter: each side-by-side layout loop below resets it to the length
            // of the longest list being aligned, then writes that many rows.
            int iMaxAllowCount = 0;
            // Opens the page connection used by every procedure call below; CloseDB is called only
            // after all result tables have been appended to DbConn.dbDataSet.
            base.OpenDB();
            DbConn.Timeout = 0;
            // The item carries the filters read by the zero-pay SQL built here and by
            // OpenEmployeeTableByFilter in detail mode; the stored procedures take dictionaries
            // instead.
            PayrollProfileItem item = new PayrollProfileItem();
            item.EmpNoFrom = strEmpNoFrom;
            item.EmpNoTo = strEmpNoTo;
            // A session employee list wins when present; otherwise the item keeps whatever
            // EmployeeList it started with.
            item.EmployeeList = Session["PayrollEmployeeList"] != null ? (List<ListItem>)Session["PayrollEmployeeList"] : item.EmployeeList;
            // FROMTODEP and FROMTOCST must exist in session, because ToString on a missing entry
            // throws NullReferenceException; their text goes straight inside "IN (...)" below, and
            // an empty string means no department or cost-centre filter.
            item.DepFromTo = Session["FROMTODEP"].ToString();
            item.CstFromTo = Session["FROMTOCST"].ToString();
            item.Period = strPeriod;
            item.Cycle = strCycle;
            item.GB1 = strGroupBy1;
            item.GB2 = strGroupBy2;
            // The flag travels as the string "1" or "0"; the zero-pay query tests for "0", and
            // every procedure receives it under the IncludePayItem key.
            item.isNonPayrollItem = chkIncludeNonPayroll.Checked ? "1" : "0"; // Include Non Payroll item.
            item.ReportFormat = ddlReportFormat.SelectedValue.ToString().Trim();
            item.ReportType = ddlReportType.SelectedValue.ToString().Trim();
            // queryUsed and zeroPayQuery stay empty unless zero-pay staff are excluded; detail
            // mode still passes queryUsed to OpenEmployeeTableByFilter, so there it is an empty
            // string.
            string queryUsed = string.Empty;
            string zeroPayQuery = string.Empty;
            // EmployeeIn holds the text of an SQL IN list of employees; it feeds both zero-pay
            // queries and, for Singapore and Indonesia, the EmployeeIn procedure parameter.
            item.EmployeeIn = GetEmployeeInQuery(item.Period, item.EmpNoFrom, item.EmpNoTo);

            // Only when ExcludeZeroStaff is "1" are two SQL texts built: queryUsed lists employees
            // whose pay items all sum to zero in absolute value, and zeroPayQuery lists employees
            // whose BASIC, allowance, deduction, NETT_WAGE and GROSS_WAGE sums are all zero. The
            // session entry must exist, since ToString is called on it.
            if (Session["ExcludeZeroStaff"].ToString() == "1")
            {
                // The token supplies the wage-hiding mode, the WQUERY condition used with mode Q,
                // and the XQuery text appended to queryUsed.
                EPayrollToken token = (EPayrollToken)HttpContext.Current.Session["EPayrollToken"];
                string hideWage = token.SIsWageHIde;
                string wageQuery = token.WQUERY;
                // Single quotes are doubled before the period goes into SQL literals, so a value
                // containing O'X becomes O''X. The period must have at least four characters,
                // because Substring(0, 4) below takes the part compared with ALLOWNCE.YEAR.
                string sqlPeriod = item.Period.Replace("'", "''");
                // Query.Decrypt returns the SQL expression used to read each amount column, chosen
                // by EPayrollSession.IsEncrypt; both queries reuse these three expressions, so
                // every amount reference is read the same way.
                string amtEE = Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt);
                string amtER = Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt);
                string pAmtEE = Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt);

                // Three nested levels. The innermost picks distinct employee, pay code and amounts
                // for the period. The middle level sums absolute amounts per employee and pay
                // code, using the employer amount for SDF and the employee amount for all others.
                // The outer level keeps employees whose total is zero. ABS stops signed items
                // cancelling: an allowance of 100 and a deduction of -100 count as 200, so that
                // employee is not listed.
                queryUsed = "    SELECT DISTINCT EMPCODE FROM\r\n"
                    + "    (\r\n"
                    + "       SELECT EMPCODE, CASE WHEN PAYCODE = 'SDF' THEN ISNULL(SUM(ABS(AMT_ER)), 0) ELSE ISNULL(SUM(ABS(AMT_EE)), 0) END AS PAY_AMT \r\n"
                    + "       FROM\r\n"
                    + "       (\r\n"
                    + "           SELECT DISTINCT P.EMPCODE, P.PAYCODE , " + amtEE + " AMT_EE, " + amtER + " AMT_ER  \r\n"
                    + "           FROM EMPLOYEE,P_HTRX P left outer join ALLOWNCE on P.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + item.Period.Substring(0, 4).Replace("'", "''") + "'\r\n"
                    + "           WHERE EMPLOYEE.EMP_NO=P.EMPCODE\r\n"
                    + "           AND P.PERIOD='" + sqlPeriod + "'\r\n"
                    + "           AND (P.PAYCODE IN ('BASIC', 'GROSS_WAGE', 'NETT_WAGE', 'SDF', 'FWL') OR (P.TRANSTYPE = 'ALLOW' AND P.PAYCODE NOT LIKE ('%BONU%') AND " + pAmtEE + " <> 0)) \r\n"
                    + "           AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n"
                    + "           AND (P.PAYCODE IS NOT NULL OR P.PAYCODE <> '')\r\n"
                    + "           AND P.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE') \r\n";
                // When non-payroll items are excluded, ALLOWNCE rows flagged IS_NPITEM = 'T' drop
                // out; because of the left join, pay codes with no ALLOWNCE row have NULL there
                // and stay in.
                if (item.isNonPayrollItem == "0")
                    queryUsed += " AND (ALLOWNCE.IS_NPITEM<>'T' OR ALLOWNCE.IS_NPITEM IS NULL) ";
                // Wage-hiding mode Y adds EMP_NO = '', so only employees with an empty number can
                // match; mode Q removes every employee picked by the token's WQUERY condition.
                if (hideWage == "Y")
                    queryUsed += "           AND EMPLOYEE.EMP_NO=''\r\n";
                if (hideWage == "Q")
                    queryUsed += "           AND EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wageQuery + ")\r\n";
                // The employee IN list is applied here only when a starting employee number was
                // given, while zeroPayQuery below applies it whatever the range.
                if (!string.IsNullOrEmpty(item.EmpNoFrom))
                    queryUsed += "AND P.EMPCODE IN (" + item.EmployeeIn + ") ";
                if (item.DepFromTo != "")
                    queryUsed += "           AND EMPLOYEE.DEPARTMENT_CODE IN (" + item.DepFromTo + ")";
                if (item.CstFromTo != "")
                    queryUsed += "           AND EMPLOYEE.COST_CENTRE_CODE IN (" + item.CstFromTo + ")";
                // The text from GetCycle_New is placed between the quotes of the cycle IN list.
                queryUsed += "and P.CYCLE in ('" + GetCycle_New() + "') ";
                // UQuery receives both spellings of the EMPLOYEE company column paired with
                // P.COMPANY, matching the P alias of this query.
                Dictionary<string, string> dictPayColUQuery = new Dictionary<string, string>();
                dictPayColUQuery.Add("EMPLOYEE.COMPANY_CODE", "P.COMPANY");
                dictPayColUQuery.Add("EMPLOYEE.COMPANYCODE", "P.COMPANY");
                queryUsed += ReportEngine.UQuery(dictPayColUQuery);
                // The token's XQuery is appended after the other inner conditions only when it is
                // non-empty.
                if (token.XQuery != "")
                    queryUsed += token.XQuery;
                // Closes derived tables A and Result. HAVING SUM(PAY_AMT) = 0 keeps employees with
                // no nonzero item: BASIC 0, NETT_WAGE 0 and SDF employer amount 0 is listed, while
                // BASIC 2000 is not.
                queryUsed += "        )A\r\n       GROUP BY EMPCODE, PAYCODE \r\n    )Result GROUP BY EMPCODE HAVING SUM(PAY_AMT) = 0 \r\n";

                // Yields one row per employee when each labelled sum is zero: BASIC, positive
                // non-bonus allowances, negative allowances, NETT_WAGE and GROSS_WAGE. Trial-run
                // rows are skipped, and ISNULL lets a NULL TRIAL_RUN count as not trial. Example:
                // BASIC 0 with one allowance of -50 gives a DEDU sum of -50, so that employee is
                // not listed and stays in the report.
                zeroPayQuery += "SELECT EMPCODE FROM EMPLOYEE,P_HTRX WHERE EMPLOYEE.EMP_NO=P_HTRX.EMPCODE\r\n AND Period ='" + sqlPeriod + "'";
                zeroPayQuery += "\r\n AND ISNULL(TRIAL_RUN,'')<>'T' AND CYCLE in ('" + GetCycle_New() + "')\r\n AND EMPCODE IN (" + item.EmployeeIn + ") \r\n GROUP BY EMPCODE\r\n"
                    + " HAVING SUM(CASE WHEN PAYCODE='BASIC' THEN " + amtEE + " ELSE 0 END)=0  --BASIC\r\n"
                    + " AND SUM( case when PAYCODE NOT LIKE '%BONU%' AND TRANSTYPE = 'ALLOW' AND " + amtEE + ">0 then ISNULL(" + amtEE + ",0) else 0 end)=0 -- ALLOW\r\n"
                    + " AND SUM(case when TRANSTYPE = 'ALLOW' AND " + amtEE + " < 0 then ISNULL(" + amtEE + ",0) else 0 end)=0 -- DEDU\r\n"
                    + " AND SUM(case when PAYCODE = 'NETT_WAGE' then ISNULL(" + amtEE + ",0) else 0 end)=0 -- NETT\r\n"
                    + " AND SUM( case when PAYCODE = 'GROSS_WAGE' then ISNULL(" + amtEE + ",0) else 0 end)=0";
            }

            // Maps the chosen grouping name to the short code passed as CodeType1 and CodeType2
            // (and to the group-count procedure as Type1 and Type2). A value that matches no case
            // leaves the code empty and the name unchanged.
            string codeType1 = string.Empty;
            string codeType2 = string.Empty;
            if (strGroupBy1 != string.Empty)
            {
                switch (strGroupBy1.Trim())
                {
                    case "DEPARTMENT":
                        codeType1 = "DEP";
                        break;
                    case "CATEGORY":
                        codeType1 = "CAT";
                        break;
                    case "COSTCENTER":
                        // COSTCENTER is rewritten in strGroupBy1 itself, because the name is later
                        // prefixed with "EMPSERV." as a column: Code1 becomes
                        // "EMPSERV.COST_CENTRE" with CodeType1 "CST". The new value holds for the
                        // rest of this method.
                        strGroupBy1 = "COST_CENTRE";
                        codeType1 = "CST";
                        break;
                    case "SECTION":
                        codeType1 = "SEC";
                        break;
                    case "DIVISION":
                        codeType1 = "DIV";
                        break;
                    case "OCCUPATION":
                        codeType1 = "OCU";
                        break;
                    case "COMPANY":
                        codeType1 = "COM";
                        break;
                }
            }
            if (strGroupBy2 != string.Empty)
            {
                switch (strGroupBy2.Trim())
                {
                    case "DEPARTMENT":
                        codeType2 = "DEP";
                        break;
                    case "CATEGORY":
                        codeType2 = "CAT";
                        break;
                    case "COSTCENTER":
                        // Same rewrite for the second level; for example Code2 becomes
                        // "EMPSERV.COST_CENTRE" with CodeType2 "CST".
                        strGroupBy2 = "COST_CENTRE";
                        codeType2 = "CST";
                        break;
                    case "SECTION":
                        codeType2 = "SEC";
                        break;
                    case "DIVISION":
                        codeType2 = "DIV";
                        break;
                    case "OCCUPATION":
                        codeType2 = "OCU";
                        break;
                    case "COMPANY":
                        codeType2 = "COM";
                        break;
                }
            }

            // Holds one row of EIS, EPF and SOCSO totals; only the two-level path fills it, for
            // Malaysia, and the table is returned empty otherwise.
            DataTable dtTotalAdjustContribution = new DataTable("TotalContribute");
            dtTotalAdjustContribution.Columns.Add("TotalEIS", typeof(double));
            dtTotalAdjustContribution.Columns.Add("TotalEPF", typeof(double));
            dtTotalAdjustContribution.Columns.Add("TotalSOCSO", typeof(double));

            // Side-by-side layout: row i of a group holds that group's i-th allowance, i-th
            // deduction and, for Malaysia and Indonesia, i-th contribution; columns are left empty
            // where a list is shorter, and GB1 ties each row to its group.
            DataTable TDataTableAllowances = new DataTable("AllowanceAndDeduction");
            TDataTableAllowances.Columns.Add("AllowDescription");
            TDataTableAllowances.Columns.Add("AllowAmount", typeof(double));
            TDataTableAllowances.Columns.Add("AllowIsFund");
            TDataTableAllowances.Columns.Add("DeductDescription");
            TDataTableAllowances.Columns.Add("DeductAmount", typeof(double));
            TDataTableAllowances.Columns.Add("DeductIsFund");
            TDataTableAllowances.Columns.Add("GB1");

            // The columns are added only under the same four-part condition that later fills this
            // table and adds it to the result; that condition is repeated each time and has to
            // stay identical, or rows would be written to a table without columns.
            DataTable TDataTableGB2 = new DataTable("AllowanceAndDeductionGB2");
            if (chkgroupby2AllowShow.Checked && Session["ReportType"].ToString() == "S" && strGroupBy1 != string.Empty && strGroupBy2 != string.Empty && ddlReportFormat.SelectedValue != "L" )
            {
                TDataTableGB2.Columns.Add("AllowDescription");
                TDataTableGB2.Columns.Add("AllowAmount", typeof(double));
                TDataTableGB2.Columns.Add("AllowIsFund");
                TDataTableGB2.Columns.Add("DeductDescription");
                TDataTableGB2.Columns.Add("DeductAmount", typeof(double));
                TDataTableGB2.Columns.Add("DeductIsFund");
                TDataTableGB2.Columns.Add("GB1");
                TDataTableGB2.Columns.Add("GB2");
            }
            // The contribution columns exist only for Malaysia and Indonesia, and only code under
            // the same country test writes ContriAmount; other countries fill Fund columns in the
            // company table instead.
            if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
            {
                TDataTableAllowances.Columns.Add("ContriDescription");
                TDataTableAllowances.Columns.Add("ContriAmount", typeof(double));
            }

            // Company-wide totals use the same side-by-side shape, adding a Fund column set that
            // is filled outside Malaysia and Indonesia.
            DataTable TDataTableCompanyAllowances = new DataTable("CompanyTotalAllowAndDeduct");
            TDataTableCompanyAllowances.Columns.Add("AllowDescription");
            TDataTableCompanyAllowances.Columns.Add("AllowAmount", typeof(double));
            TDataTableCompanyAllowances.Columns.Add("AllowIsFund");
            TDataTableCompanyAllowances.Columns.Add("DeductDescription");
            TDataTableCompanyAllowances.Columns.Add("DeductAmount", typeof(double));
            TDataTableCompanyAllowances.Columns.Add("DeductIsFund");
            TDataTableCompanyAllowances.Columns.Add("FundDescription");
            TDataTableCompanyAllowances.Columns.Add("FundAmount", typeof(double));
            TDataTableCompanyAllowances.Columns.Add("FundIsFund");
            if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
            {
                TDataTableCompanyAllowances.Columns.Add("ContriDescription");
                TDataTableCompanyAllowances.Columns.Add("ContriAmount", typeof(double));
            }
            // Every result table is created up front, so each exists for the final Tables.Add even
            // when the chosen path never queries it; for example dtFcurrCount stays empty unless
            // Landscape2 multi-currency is on.
            DataTable TDataTableTransaction = new DataTable("Transaction");
            DataTable dtMainCount = new DataTable("MainCount");
            DataTable dtFcurrCount = new DataTable("FcurrCount");
            DataTable dtSubCount = new DataTable("SubCount");
            DataTable dtAllowance = new DataTable("Allowance");
            DataTable dtDeduction = new DataTable("Deduction");
            DataTable dtAllowanceGB2 = new DataTable("AllowanceGB2");
            DataTable dtDeductionGB2 = new DataTable("DeductionGB2");
            DataTable dtContribution = new DataTable("Contribution");
            DataTable dtPayTable = new DataTable("PayTable");
            DataTable dtCompanyTotal = new DataTable("CompanyTotal");
            DataTable dtCompanyTotalAllowance = new DataTable("CompanyTotalAllowance");
            DataTable dtCompanyTotalDeduction = new DataTable("CompanyTotalDeduction");
            DataTable dtCompanyTotalFund = new DataTable("CompanyTotalDeduction");
            DataTable dtCompanyTotalContribution = new DataTable("CompanyTotalContribution");
            DataTable dtTotalContribution = new DataTable("TotalContribution");
            DataTable dtAllEmployee = new DataTable("AllEmployeeCount");
            DataTable dtDepEmployee = new DataTable("AllDepartmentCount");
            DataTable dtTheWholeEmployee = new DataTable("TheWholeEmployeeCount");
            DataTable dtGBEmployee = new DataTable("GroupByEmployeeCount");
            // The UQuery fragment built for EMPSERV.COMPANY is shared by the transaction, count
            // and sub-count dictionaries, while dictCompanyTotal builds its own for P.COMPANY.
            string fromtoUQuery;
            Dictionary<string, string> dictCompanyColUQuery = new Dictionary<string, string>();
            dictCompanyColUQuery.Add("EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY");
            dictCompanyColUQuery.Add("EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY");
            fromtoUQuery = ReportEngine.UQuery(dictCompanyColUQuery);

            // Path for two grouping levels; the no-grouping and single-level paths follow.
            if (strGroupBy1 != string.Empty && strGroupBy2 != string.Empty)
            {
                // Parameters for the transaction and GB2 sub-count procedures. Keys are passed as
                // spelled, and the dictionaries differ (IsEncrypt here, @IsEncrypt in
                // dictSubCount), so keep each key exactly as it is.
                Dictionary<string, object> dictPayRollTransactionGB2 = new Dictionary<string, object>();
                dictPayRollTransactionGB2.Add("FromEmployee", strEmpNoFrom);
                dictPayRollTransactionGB2.Add("ToEmployee", strEmpNoTo);
                // EmployeeIn is sent only for Singapore and Indonesia; the other countries receive
                // just FromEmployee and ToEmployee.
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    dictPayRollTransactionGB2.Add("EmployeeIn", item.EmployeeIn);
                dictPayRollTransactionGB2.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                dictPayRollTransactionGB2.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                // ZeroPayFilter is an SQL fragment: either empty or "AND EMP_NO NOT IN (...)"
                // wrapping zeroPayQuery, which was built only when ExcludeZeroStaff is "1".
                if (Session["ExcludeZeroStaff"].ToString() == "0")
                    dictPayRollTransactionGB2.Add("ZeroPayFilter", "");
                else
                    dictPayRollTransactionGB2.Add("ZeroPayFilter", "AND EMP_NO NOT IN (" + zeroPayQuery + ")");
                dictPayRollTransactionGB2.Add("Period", strPeriod);
                dictPayRollTransactionGB2.Add("@HideWage", ReportEngine.HideWage());
                dictPayRollTransactionGB2.Add("@XQuery", ReportEngine.XQuery());
                dictPayRollTransactionGB2.Add("@UQuery", fromtoUQuery);
                dictPayRollTransactionGB2.Add("Cycle", strCycle);
                dictPayRollTransactionGB2.Add("Code1", "EMPSERV." + strGroupBy1);
                dictPayRollTransactionGB2.Add("Code2", "EMPSERV." + strGroupBy2);
                dictPayRollTransactionGB2.Add("CodeType1", codeType1);
                dictPayRollTransactionGB2.Add("CodeType2", codeType2);
                dictPayRollTransactionGB2.Add("strOrderby", strOrderby);
                dictPayRollTransactionGB2.Add("IsEncrypt", EPayrollSession.IsEncrypt);
                dictPayRollTransactionGB2.Add("IncludePayItem", item.isNonPayrollItem); // Include Non Payroll Item
                // dictMainCount serves the group-level counts, allowance, deduction and
                // contribution calls; keys are added to it and removed from it between those calls
                // below.
                Dictionary<string, object> dictMainCount = new Dictionary<string, object>();
                dictMainCount.Add("FromEmployee", strEmpNoFrom);
                dictMainCount.Add("ToEmployee", strEmpNoTo);
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    dictMainCount.Add("EmployeeIn", item.EmployeeIn);
                dictMainCount.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                dictMainCount.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                if (Session["ExcludeZeroStaff"].ToString() == "0")
                    dictMainCount.Add("ZeroPayFilter", "");
                else
                    dictMainCount.Add("ZeroPayFilter", "AND EMP_NO NOT IN (" + zeroPayQuery + ")");
                dictMainCount.Add("Period", strPeriod);
                dictMainCount.Add("Cycle", strCycle);
                dictMainCount.Add("@HideWage", ReportEngine.HideWage());
                dictMainCount.Add("@XQuery", ReportEngine.XQuery());
                dictMainCount.Add("@UQuery", fromtoUQuery);
                dictMainCount.Add("Code1", "EMPSERV." + strGroupBy1);
                dictMainCount.Add("CodeType1", codeType1);
                dictMainCount.Add("IsEncrypt", EPayrollSession.IsEncrypt);
                dictMainCount.Add("IncludePayItem", item.isNonPayrollItem); // Include Non Payroll Item
                // dictSubCount starts without ZeroPayFilter; it receives that key only just before
                // the department and whole-employee counts.
                Dictionary<string, object> dictSubCount = new Dictionary<string, object>();
                dictSubCount.Add("FromEmployee", strEmpNoFrom);
                dictSubCount.Add("ToEmployee", strEmpNoTo);
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    dictSubCount.Add("EmployeeIn", item.EmployeeIn);
                dictSubCount.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                dictSubCount.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                dictSubCount.Add("Period", strPeriod);
                dictSubCount.Add("Cycle", strCycle);
                dictSubCount.Add("@HideWage", ReportEngine.HideWage());
                dictSubCount.Add("@XQuery", ReportEngine.XQuery());
                dictSubCount.Add("@UQuery", fromtoUQuery);
                dictSubCount.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
                dictSubCount.Add("IncludePayItem", item.isNonPayrollItem); // Include Non Payroll Item
                // ExcludeFund is "T" only when Landscape2 is on and the format is L2; it is sent
                // only for Singapore and Indonesia, to the company allowance, deduction and fund
                // calls, and is removed before the calls after them.
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                {
                    if (EPayrollSession.PayrollReport_Landscape2 == "1" && item.ReportFormat == "L2")
                        dictSubCount.Add("ExcludeFund", "T");
                    else
                        dictSubCount.Add("ExcludeFund", "");
                }
                // Unlike the other dictionaries, the company-total UQuery maps the company columns
                // to P.COMPANY.
                Dictionary<string, object> dictCompanyTotal = new Dictionary<string, object>();
                dictCompanyTotal.Add("FromEmployee", strEmpNoFrom);
                dictCompanyTotal.Add("ToEmployee", strEmpNoTo);
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    dictCompanyTotal.Add("EmployeeIn", item.EmployeeIn);
                dictCompanyTotal.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                dictCompanyTotal.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                dictCompanyTotal.Add("Period", strPeriod);
                dictCompanyTotal.Add("Cycle", strCycle);
                dictCompanyTotal.Add("@HideWage", ReportEngine.HideWage());
                dictCompanyTotal.Add("@XQuery", ReportEngine.XQuery());
                Dictionary<string, string> dictPayColUQuery = new Dictionary<string, string>();
                dictPayColUQuery.Add("EMPLOYEE.COMPANYCODE", "P.COMPANY");
                dictPayColUQuery.Add("EMPLOYEE.COMPANY_CODE", "P.COMPANY");
                dictCompanyTotal.Add("@UQuery", ReportEngine.UQuery(dictPayColUQuery));
                dictCompanyTotal.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
                dictCompanyTotal.Add("IncludePayItem", item.isNonPayrollItem); // Include Non Payroll Item
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                {
                    if (EPayrollSession.PayrollReport_Landscape2 == "1" && item.ReportFormat == "L2")
                        dictCompanyTotal.Add("ExcludeFund", "T");
                    else
                        dictCompanyTotal.Add("ExcludeFund", "");
                }
                // IF MULTICURRENCY is true, get MULTICURRENCY TABLE FOR EMPLOYEE
                if (EPayrollSession.PayrollReport_Landscape2 == "1" && isMultiCurrency == true)
                {
                    // With Landscape2 on and multi-currency set, every dictionary carries the
                    // currency chosen in the dropdown.
                    dictPayRollTransactionGB2.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                    dictMainCount.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                    dictSubCount.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                    dictCompanyTotal.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                }
                else
                {
                    // Otherwise MultiCurrency is the upper-cased bool: "FALSE" when multi-currency
                    // is off, and "TRUE" when it is on but Landscape2 is not "1".
                    dictPayRollTransactionGB2.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                    dictMainCount.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                    dictSubCount.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                    dictCompanyTotal.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                }

                // Report type "D" selects the detail transaction procedure; any other value uses
                // the summary one.
                if (Session["ReportType"].ToString() == "D")
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_Detail_GetTransaction_GB2", ref TDataTableTransaction, dictPayRollTransactionGB2);
                else
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTransaction_GB2", ref TDataTableTransaction, dictPayRollTransactionGB2);

                if (Session["ReportType"].ToString() == "D")
                {
                    // Detail mode loads employee rows into EMPTABLE of DbConn's data set, using
                    // queryUsed as the extra filter, and a false return throws with DbConn.ErrMsg.
                    // Unlike the single-level path, these rows are not pruned to employees with
                    // transactions.
                    if (!adpPayRoll.OpenEmployeeTableByFilter(ref DbConn, false, item, "EMPTABLE", queryUsed)) throw new Exception(DbConn.ErrMsg);
                }

                // The main count, currency count and all-employee count run while dictMainCount
                // still holds ZeroPayFilter.
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetMainCount", ref dtMainCount, dictMainCount);

                //add new Datatable for multi currency
                if (EPayrollSession.PayrollReport_Landscape2 == "1" && isMultiCurrency == true)
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetFcurrCount", ref dtFcurrCount, dictMainCount);

                // Sub counts reuse the transaction dictionary, so they receive both Code1 and
                // Code2.
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetSubCount_GB2", ref dtSubCount, dictPayRollTransactionGB2);

                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllEmployeeCountNew", ref dtAllEmployee, dictMainCount);
                // After ZeroPayFilter is removed, the allowance and deduction lists, and every
                // later call using dictMainCount, include zero-pay staff. Dictionary.Add throws on
                // a duplicate key, so each key added later must first be absent.
                dictMainCount.Remove("ZeroPayFilter");
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllowance", ref dtAllowance, dictMainCount);
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetDeduction", ref dtDeduction, dictMainCount);

                // GB2 allowance and deduction lists are fetched under the same condition that
                // created the GB2 table columns.
                if (chkgroupby2AllowShow.Checked && Session["ReportType"].ToString() == "S" && strGroupBy1 != string.Empty && strGroupBy2 != string.Empty && ddlReportFormat.SelectedValue != "L")
                {
                    // Code2 and CodeType2 are added for these two calls only and removed right
                    // after, so the contribution calls that follow see the first level alone.
                    dictMainCount.Add("Code2", "EMPSERV." + strGroupBy2);
                    dictMainCount.Add("CodeType2", codeType2);
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllowance_GB2", ref dtAllowanceGB2, dictMainCount);
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetDeduction_GB2", ref dtDeductionGB2, dictMainCount);
                    dictMainCount.Remove("Code2");
                    dictMainCount.Remove("CodeType2");
                }

                // Columns.Add with only a name makes a string column, and the first row gets Count
                // × 100: a Count of 42 is stored as "4200". Count must convert to an int.
                if (EPayrollSession.Country == "MALAYSIA" && dtAllEmployee != null)
                {
                    dtAllEmployee.Columns.Add("TotalPercent");
                    if (dtAllEmployee.Rows.Count > 0)
                        dtAllEmployee.Rows[0]["TotalPercent"] = Convert.ToInt32(dtAllEmployee.Rows[0]["Count"]) * 100;
                }
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    // PERIODFROM and PERIODTO from reportUtil are sent only to the Malaysian
                    // grouped contribution call and removed after it.
                    dictMainCount.Add("PERIODFROM", reportUtil.PeriodFrom);
                    dictMainCount.Add("PERIODTO", reportUtil.PeriodTo);
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetContribution_GroupBy", ref dtContribution, dictMainCount);
                    dictMainCount.Remove("PERIODFROM");
                    dictMainCount.Remove("PERIODTO");
                }
                // IncludePayItem is removed after the Malaysian call, so the Indonesian
                // contribution procedure receives the dictionary without it.
                dictMainCount.Remove("IncludePayItem");
                if (EPayrollSession.Country == "INDONESIA")
                    DbConn.ExecuteStoredProcedure("PayrollReport_Landscape2_GetContribution", ref dtContribution, dictMainCount);

                // Company totals use dictCompanyTotal; company allowance, deduction and fund use
                // dictSubCount while it still holds IncludePayItem and, for Singapore and
                // Indonesia, ExcludeFund.
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotal", ref dtCompanyTotal, dictCompanyTotal);
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalAllowance", ref dtCompanyTotalAllowance, dictSubCount);
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalDeduction", ref dtCompanyTotalDeduction, dictSubCount);
                // Fund totals are fetched only for L2; otherwise dtCompanyTotalFund stays empty
                // and the Fund columns of the company layout get no values.
                if (EPayrollSession.PayrollReport_Landscape2 == "1" && item.ReportFormat == "L2")
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalFund", ref dtCompanyTotalFund, dictSubCount);
                // Clean-up so that the contribution and pay-table calls receive neither
                // IncludePayItem nor ExcludeFund.
                dictSubCount.Remove("IncludePayItem");
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                {
                    dictSubCount.Remove("ExcludeFund");
                    dictCompanyTotal.Remove("ExcludeFund");
                }
                if (EPayrollSession.Country == "MALAYSIA")
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalContribution", ref dtCompanyTotalContribution, dictSubCount);
                if (EPayrollSession.Country == "INDONESIA")
                    DbConn.ExecuteStoredProcedure("PayrollReport_Landscape2_GetCompanyTotalContribution", ref dtCompanyTotalContribution, dictSubCount);
                // For countries other than Malaysia the pay table gets @IsZeroPayStaff, here as
                // "T" or "F"; the single-level and no-grouping paths pass bool.ToString(), giving
                // "True" or "False".
                if (EPayrollSession.Country != "MALAYSIA")
                    dictSubCount.Add("@IsZeroPayStaff", chkExcludeZero.Checked ? "T" : "F");

                if (EPayrollSession.Country == "MALAYSIA")
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTotalContribution", ref dtTotalContribution, dictSubCount);
                // CompanyProfile is added only for the pay-table call and removed right after it.
                dictSubCount.Add("CompanyProfile", EPayrollSession.sCompanyProfileCode);
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", ref dtPayTable, dictSubCount);
                dictSubCount.Remove("GB1");
                dictSubCount.Remove("CompanyProfile");
                if (EPayrollSession.Country != "MALAYSIA")
                    dictSubCount.Remove("@IsZeroPayStaff");
                // ZeroPayFilter is added back to dictSubCount in the form qualified with
                // EMPLOYEE.EMP_NO for the department and whole-employee counts.
                dictSubCount.Add("ZeroPayFilter", Session["ExcludeZeroStaff"].ToString() == "1" ? "AND EMPLOYEE.EMP_NO NOT IN (" + zeroPayQuery + ")" : "");
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllDepartmentCount", ref dtDepEmployee, dictSubCount);
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTheWholeEmployeeCount", ref dtTheWholeEmployee, dictSubCount);

                // Singapore group counts receive the grouping names as rewritten above
                // (COST_CENTRE, for example) and their codes; the four keys are removed after the
                // call.
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    dictSubCount.Add("GB1", strGroupBy1);
                    dictSubCount.Add("GB2", strGroupBy2);
                    dictSubCount.Add("Type1", codeType1);
                    dictSubCount.Add("Type2", codeType2);
                    DbConn.ExecuteStoredProcedure("PayrollReport_GetGroupByEmployeeCount", ref dtGBEmployee, dictSubCount);
                    dictSubCount.Remove("GB1");
                    dictSubCount.Remove("GB2");
                    dictSubCount.Remove("Type1");
                    dictSubCount.Remove("Type2");
                }

                // Collects the distinct GB1 values from the allowance, deduction and contribution
                // results. Merge appends rows because the tables have no primary key, and ToTable
                // then removes duplicates: {A,B}, {B,C} and {A} become A, B, C. Each result must
                // have a GB1 column.
                if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
                {
                    DataTable DTempdtAllowance = dtAllowance.DefaultView.ToTable(true, "GB1");
                    DataTable DTempdtDeduction = dtDeduction.DefaultView.ToTable(true, "GB1");
                    DTempdtAllowance.Merge(DTempdtDeduction);
                    DataTable DTempdtContribution = dtContribution.DefaultView.ToTable(true, "GB1");
                    DTempdtAllowance.Merge(DTempdtContribution);

                    DataTable DTempdt = DTempdtAllowance.DefaultView.ToTable(true, "GB1");

                    foreach (DataRow drGrp in DTempdt.Rows)
                    {
                        // Quotes in the group value are doubled for the DataTable.Select filter,
                        // so GB1 "O'Hara" is matched as 'O''Hara'.
                        DataRow[] drAllowance = dtAllowance.Select("GB1 = '" + drGrp["GB1"].ToString().Replace("'", "''") + "'");
                        DataRow[] drDeduction = dtDeduction.Select("GB1 = '" + drGrp["GB1"].ToString().Replace("'", "''") + "'");
                        DataRow[] drContribution = dtContribution.Select("GB1 = '" + drGrp["GB1"].ToString().Replace("'", "''") + "'");
                        // Picks the longest of the three lists: allowance 5, deduction 3 and
                        // contribution 7 take the first branch, 5 > 7 fails, so the count is 7.
                        // When lengths tie, either branch yields the same number.
                        if (drAllowance.Length > drDeduction.Length)
                        {
                            if (drAllowance.Length > drContribution.Length)
                                iMaxAllowCount = drAllowance.Length;
                            else
                                iMaxAllowCount = drContribution.Length;
                        }
                        else if (drAllowance.Length < drDeduction.Length)
                        {
                            if (drDeduction.Length > drContribution.Length)
                                iMaxAllowCount = drDeduction.Length;
                            else
                                iMaxAllowCount = drContribution.Length;
                        }
                        else
                        {
                            if (drAllowance.Length > drContribution.Length)
                                iMaxAllowCount = drAllowance.Length;
                            else
                                iMaxAllowCount = drContribution.Length;
                        }
                        // Each new row takes the i-th entry of each list where one exists: a group
                        // with 2 allowances, 4 deductions and no contributions gets 4 rows, the
                        // last two with empty allowance columns.
                        for (int i = 0; i < iMaxAllowCount; i++)
                        {
                            DataRow dr = TDataTableAllowances.NewRow();
                            if (drAllowance.Length > i)
                            {
                                dr["AllowDescription"] = drAllowance[i]["Description"];
                                dr["AllowIsFund"] = drAllowance[i]["IS_FUND"];
                                // An empty or DBNull amount (DBNull.ToString() is "") becomes "0";
                                // the DataTable converts the string to the double column on
                                // assignment.
                                dr["AllowAmount"] = string.IsNullOrEmpty(drAllowance[i]["Amount"].ToString()) ? "0" : drAllowance[i]["Amount"].ToString();
                            }
                            if (drDeduction.Length > i)
                            {
                                dr["DeductDescription"] = drDeduction[i]["Description"];
                                dr["DeductIsFund"] = drDeduction[i]["IS_FUND"];
                                dr["DeductAmount"] = string.IsNullOrEmpty(drDeduction[i]["Amount"].ToString()) ? "0" : drDeduction[i]["Amount"].ToString();
                            }
                            if (drContribution.Length > i)
                            {
                                dr["ContriDescription"] = drContribution[i]["Description"];
                                dr["ContriAmount"] = string.IsNullOrEmpty(drContribution[i]["Amount"].ToString()) ? "0" : drContribution[i]["Amount"].ToString();
                            }
                            dr["GB1"] = drGrp["GB1"];

                            TDataTableAllowances.Rows.Add(dr);
                        }

                        // Adds a zero-amount placeholder row only if the table is still empty
                        // after this group; ContriAmount exists here because this is the
                        // Malaysia/Indonesia branch.
                        if (TDataTableAllowances.Rows.Count == 0)
                        {
                            TDataTableAllowances.Rows.Add();
                            TDataTableAllowances.Rows[0]["AllowAmount"] = "0";
                            TDataTableAllowances.Rows[0]["DeductAmount"] = "0";
                            TDataTableAllowances.Rows[0]["ContriAmount"] = "0";
                        }
                    }
                }
                else
                {
                    // Other countries align only allowances and deductions, so the groups come
                    // from those two results.
                    DataTable DTempdtAllowance = dtAllowance.DefaultView.ToTable(true, "GB1");
                    DataTable DTempdtDeduction = dtDeduction.DefaultView.ToTable(true, "GB1");
                    DTempdtAllowance.Merge(DTempdtDeduction);
                    DataTable DTempdt = DTempdtAllowance.DefaultView.ToTable(true, "GB1");

                    foreach (DataRow drGrp in DTempdt.Rows)
                    {
                        DataRow[] drEarnitem = dtAllowance.Select("GB1 = '" + drGrp["GB1"].ToString().Replace("'", "''") + "'");
                        DataRow[] drDedItem = dtDeduction.Select("GB1 = '" + drGrp["GB1"].ToString().Replace("'", "''") + "'");

                        // Longer of the two lists: 3 earnings and 5 deductions give 5, and equal
                        // lengths of 3 take the else branch, giving 3.
                        if (drEarnitem.Length > drDedItem.Length)
                        {
                            iMaxAllowCount = drEarnitem.Length;
                        }
                        else if (drEarnitem.Length < drDedItem.Length)
                        {
                            iMaxAllowCount = drDedItem.Length;
                        }
                        else
                        {
                            iMaxAllowCount = drEarnitem.Length;
                        }

                        for (int i = 0; i < iMaxAllowCount; i++)
                        {
                            DataRow dr = TDataTableAllowances.NewRow();
                            if (drEarnitem.Length > i)
                            {
                                dr["AllowDescription"] = drEarnitem[i]["Description"];
                                dr["AllowIsFund"] = drEarnitem[i]["IS_FUND"];
                                dr["AllowAmount"] = string.IsNullOrEmpty(drEarnitem[i]["Amount"].ToString()) ? "0" : drEarnitem[i]["Amount"].ToString();
                            }
                            if (drDedItem.Length > i)
                            {
                                dr["DeductDescription"] = drDedItem[i]["Description"];
                                dr["DeductIsFund"] = drDedItem[i]["IS_FUND"];
                                dr["DeductAmount"] = string.IsNullOrEmpty(drDedItem[i]["Amount"].ToString()) ? "0" : drDedItem[i]["Amount"].ToString();
                            }

                            dr["GB1"] = drGrp["GB1"];

                            TDataTableAllowances.Rows.Add(dr);
                        }
                    }
                }

                // Layout for the second level: rows are keyed by each distinct (GB1, GB2) pair
                // found in either GB2 result and aligned as before.
                if (chkgroupby2AllowShow.Checked && Session["ReportType"].ToString() == "S" && strGroupBy1 != string.Empty && strGroupBy2 != string.Empty && ddlReportFormat.SelectedValue != "L")
                {
                    DataTable DTempdtAllowanceGB2 = dtAllowanceGB2.DefaultView.ToTable(true, "GB1", "GB2");
                    DataTable DTempdtDeductionGB2 = dtDeductionGB2.DefaultView.ToTable(true, "GB1", "GB2");

                    DTempdtAllowanceGB2.Merge(DTempdtDeductionGB2);

                    DataTable DTempdtGB2 = DTempdtAllowanceGB2.DefaultView.ToTable(true, "GB1", "GB2");

                    foreach (DataRow drGrp in DTempdtGB2.Rows)
                    {
                        // Both group values have their quotes doubled, and a row matches only when
                        // both GB1 and GB2 are equal.
                        DataRow[] drAllowanceGB2 = dtAllowanceGB2.Select("GB1 = '" + drGrp["GB1"].ToString().Replace("'", "''") + "' AND GB2 = '" + drGrp["GB2"].ToString().Replace("'", "''") + "'");
                        DataRow[] drDeductionGB2 = dtDeductionGB2.Select("GB1 = '" + drGrp["GB1"].ToString().Replace("'", "''") + "' AND GB2 = '" + drGrp["GB2"].ToString().Replace("'", "''") + "'");
                        if (drAllowanceGB2.Length > drDeductionGB2.Length)
                        {
                            iMaxAllowCount = drAllowanceGB2.Length;
                        }
                        else if (drAllowanceGB2.Length < drDeductionGB2.Length)
                        {
                            iMaxAllowCount = drDeductionGB2.Length;
                        }
                        else
                        {
                            iMaxAllowCount = drAllowanceGB2.Length;
                        }
                        for (int i = 0; i < iMaxAllowCount; i++)
                        {
                            DataRow dr = TDataTableGB2.NewRow();
                            if (drAllowanceGB2.Length > i)
                            {
                                dr["AllowDescription"] = drAllowanceGB2[i]["Description"];
                                dr["AllowIsFund"] = drAllowanceGB2[i]["IS_FUND"];
                                dr["AllowAmount"] = string.IsNullOrEmpty(drAllowanceGB2[i]["Amount"].ToString()) ? "0" : drAllowanceGB2[i]["Amount"].ToString();
                            }
                            if (drDeductionGB2.Length > i)
                            {
                                dr["DeductDescription"] = drDeductionGB2[i]["Description"];
                                dr["DeductIsFund"] = drDeductionGB2[i]["IS_FUND"];
                                dr["DeductAmount"] = string.IsNullOrEmpty(drDeductionGB2[i]["Amount"].ToString()) ? "0" : drDeductionGB2[i]["Amount"].ToString();
                            }
                            dr["GB1"] = drGrp["GB1"];
                            dr["GB2"] = drGrp["GB2"];

                            TDataTableGB2.Rows.Add(dr);
                        }
                    }
                }
                // Company totals for Malaysia and Indonesia: one set of allowance, deduction and
                // contribution lists with no group column, aligned by position.
                if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
                {

                    if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalDeduction.Rows.Count)
                    {
                        if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                            iMaxAllowCount = dtCompanyTotalAllowance.Rows.Count;
                        else
                            iMaxAllowCount = dtCompanyTotalContribution.Rows.Count;
                    }
                    else if (dtCompanyTotalAllowance.Rows.Count < dtCompanyTotalDeduction.Rows.Count)
                    {
                        if (dtCompanyTotalDeduction.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                            iMaxAllowCount = dtCompanyTotalDeduction.Rows.Count;
                        else
                            iMaxAllowCount = dtCompanyTotalContribution.Rows.Count;
                    }
                    else
                    {
                        if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                            iMaxAllowCount = dtCompanyTotalAllowance.Rows.Count;
                        else
                            iMaxAllowCount = dtCompanyTotalContribution.Rows.Count;
                    }
                    DataRow drComp = null;
                    for (int i = 0; i < iMaxAllowCount; i++)
                    {
                        drComp = TDataTableCompanyAllowances.NewRow();
                        if (dtCompanyTotalAllowance.Rows.Count > i)
                        {
                            drComp["AllowDescription"] = dtCompanyTotalAllowance.Rows[i]["Description"];
                            drComp["AllowAmount"] = string.IsNullOrEmpty(dtCompanyTotalAllowance.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalAllowance.Rows[i]["Amount"].ToString();
                            drComp["AllowIsFund"] = dtCompanyTotalAllowance.Rows[i]["IS_FUND"];
                        }
                        if (dtCompanyTotalDeduction.Rows.Count > i)
                        {
                            drComp["DeductDescription"] = dtCompanyTotalDeduction.Rows[i]["Description"];
                            drComp["DeductAmount"] = string.IsNullOrEmpty(dtCompanyTotalDeduction.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalDeduction.Rows[i]["Amount"].ToString();
                            drComp["DeductIsFund"] = dtCompanyTotalDeduction.Rows[i]["IS_FUND"];
                        }
                        if (dtCompanyTotalContribution.Rows.Count > i)
                        {
                            drComp["ContriDescription"] = dtCompanyTotalContribution.Rows[i]["Description"];
                            drComp["ContriAmount"] = string.IsNullOrEmpty(dtCompanyTotalContribution.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalContribution.Rows[i]["Amount"].ToString();
                        }

                        TDataTableCompanyAllowances.Rows.Add(drComp);
                    }
                    // Guarantees at least one row, with zero amounts for allowance, deduction and
                    // contribution.
                    if (TDataTableCompanyAllowances.Rows.Count == 0)
                    {
                        TDataTableCompanyAllowances.Rows.Add();
                        TDataTableCompanyAllowances.Rows[0]["AllowAmount"] = "0";
                        TDataTableCompanyAllowances.Rows[0]["DeductAmount"] = "0";
                        TDataTableCompanyAllowances.Rows[0]["ContriAmount"] = "0";
                    }

                    // For Malaysia the total contribution rows are folded into a single row with
                    // three columns.
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        DataRow dr = null;
                        dr = dtTotalAdjustContribution.NewRow();
                        if (dtTotalContribution.Rows.Count > 0)
                        {
                            dr["TotalEIS"] = 0;
                            dr["TotalEPF"] = 0;
                            dr["TotalSOCSO"] = 0;
                            foreach (DataRow row in dtTotalContribution.Rows)
                            {
                                string rowDesc = row["Description"].ToString();
                                // Case-sensitive description match: text containing "EPF" goes to
                                // TotalEPF, otherwise "SOCSO" goes to TotalSOCSO, and anything
                                // else to TotalEIS. Values are assigned, not added, so a later row
                                // for the same column replaces an earlier one: "EPF A" 300 then
                                // "EPF B" 200 leaves TotalEPF at 200.
                                if (rowDesc.Contains("EPF"))
                                {
                                    dr["TotalEPF"] = row["Amount"];
                                }
                                else if (rowDesc.Contains("SOCSO"))
                                {
                                    dr["TotalSOCSO"] = row["Amount"];
                                }
                                else
                                {
                                    dr["TotalEIS"] = row["Amount"];
                                }
                            }
                            dtTotalAdjustContribution.Rows.Add(dr);
                        }
                        else
                        {
                            // With no contribution rows, the single row holds zeros.
                            dr["TotalEIS"] = 0;
                            dr["TotalEPF"] = 0;
                            dr["TotalSOCSO"] = 0;
                            dtTotalAdjustContribution.Rows.Add(dr);
                        }
                    }
                }
                else
                {
                    // Other countries align allowance, deduction and fund totals: counts 6, 4 and
                    // 0 give 6 rows with the Fund columns empty.
                    iMaxAllowCount = Math.Max(dtCompanyTotalAllowance.Rows.Count, Math.Max(dtCompanyTotalDeduction.Rows.Count, dtCompanyTotalFund.Rows.Count));

                    DataRow dr = null;
                    for (int i = 0; i < iMaxAllowCount; i++)
                    {
                        dr = TDataTableCompanyAllowances.NewRow();
                        if (dtCompanyTotalAllowance.Rows.Count > i)
                        {
                            dr["AllowDescription"] = dtCompanyTotalAllowance.Rows[i]["Description"];
                            dr["AllowAmount"] = string.IsNullOrEmpty(dtCompanyTotalAllowance.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalAllowance.Rows[i]["Amount"].ToString();
                            dr["AllowIsFund"] = dtCompanyTotalAllowance.Rows[i]["IS_FUND"];
                        }
                        if (dtCompanyTotalDeduction.Rows.Count > i)
                        {
                            dr["DeductDescription"] = dtCompanyTotalDeduction.Rows[i]["Description"];
                            dr["DeductAmount"] = string.IsNullOrEmpty(dtCompanyTotalDeduction.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalDeduction.Rows[i]["Amount"].ToString();
                            dr["DeductIsFund"] = dtCompanyTotalDeduction.Rows[i]["IS_FUND"];
                        }
                        if (dtCompanyTotalFund.Rows.Count > i)
                        {
                            dr["FundDescription"] = dtCompanyTotalFund.Rows[i]["Description"];
                            dr["FundAmount"] = string.IsNullOrEmpty(dtCompanyTotalFund.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalFund.Rows[i]["Amount"].ToString();
                            dr["FundIsFund"] = dtCompanyTotalFund.Rows[i]["IS_FUND"];
                        }

                        TDataTableCompanyAllowances.Rows.Add(dr);
                    }
                    // This placeholder sets Fund instead of Contri amounts, since the Contri
                    // columns do not exist outside Malaysia and Indonesia.
                    if (TDataTableCompanyAllowances.Rows.Count == 0)
                    {
                        TDataTableCompanyAllowances.Rows.Add();
                        TDataTableCompanyAllowances.Rows[0]["AllowAmount"] = "0";
                        TDataTableCompanyAllowances.Rows[0]["DeductAmount"] = "0";
                        TDataTableCompanyAllowances.Rows[0]["FundAmount"] = "0";
                    }
                }
            }
            else if (strGroupBy1 == string.Empty && strGroupBy2 == string.Empty)
            {
                // With no grouping chosen, data is loaded only when Landscape2 is "1" and the
                // session report format is "L2" (read from session, not the dropdown); otherwise
                // every table is returned empty.
                if (EPayrollSession.PayrollReport_Landscape2 == "1")
                {
                    if (Session["ReportFormat"].ToString().Trim() == "L2")
                    {
                        if (strGroupBy1 == string.Empty && strGroupBy2 == string.Empty)
                        {
                            // Groups by department so the GB1 procedures have a column and code;
                            // the field is set back to empty at the end of this branch.
                            strGroupBy1 = "DEPARTMENT";
                            codeType1 = "DEP";
                        }

                        // The parameter sets mirror the single-level path below.
                        Dictionary<string, object> dictPayRollTransactionGB1 = new Dictionary<string, object>();
                        dictPayRollTransactionGB1.Add("FromEmployee", strEmpNoFrom);
                        dictPayRollTransactionGB1.Add("ToEmployee", strEmpNoTo);
                        if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                            dictPayRollTransactionGB1.Add("EmployeeIn", item.EmployeeIn);
                        dictPayRollTransactionGB1.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                        dictPayRollTransactionGB1.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                        if (Session["ExcludeZeroStaff"].ToString() == "0")
                            dictPayRollTransactionGB1.Add("ZeroPayFilter", "");
                        else
                            dictPayRollTransactionGB1.Add("ZeroPayFilter", "AND EMP_NO NOT IN (" + zeroPayQuery + ")");
                        dictPayRollTransactionGB1.Add("Period", strPeriod);
                        dictPayRollTransactionGB1.Add("@HideWage", ReportEngine.HideWage());
                        dictPayRollTransactionGB1.Add("@XQuery", ReportEngine.XQuery());
                        dictPayRollTransactionGB1.Add("@UQuery", fromtoUQuery);
                        dictPayRollTransactionGB1.Add("Cycle", strCycle);
                        dictPayRollTransactionGB1.Add("CodeType1", codeType1);
                        if (strGroupBy1 != string.Empty)
                        {
                            dictPayRollTransactionGB1.Add("Code1", "EMPSERV." + strGroupBy1);
                        }
                        else
                        {
                            dictPayRollTransactionGB1.Add("Code1", "EMPSERV." + strGroupBy2);
                        }
                        dictPayRollTransactionGB1.Add("strOrderby", strOrderby);
                        dictPayRollTransactionGB1.Add("IsEncrypt", EPayrollSession.IsEncrypt);
                        dictPayRollTransactionGB1.Add("IncludePayItem", item.isNonPayrollItem); // Include Non Payroll Item                    

                        Dictionary<string, object> dictMainCount = new Dictionary<string, object>();
                        dictMainCount.Add("FromEmployee", strEmpNoFrom);
                        dictMainCount.Add("ToEmployee", strEmpNoTo);
                        if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                            dictMainCount.Add("EmployeeIn", item.EmployeeIn);
                        dictMainCount.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                        dictMainCount.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                        if (Session["ExcludeZeroStaff"].ToString() == "0")
                            dictMainCount.Add("ZeroPayFilter", "");
                        else
                            dictMainCount.Add("ZeroPayFilter", "AND EMP_NO NOT IN (" + zeroPayQuery + ")");
                        dictMainCount.Add("Period", strPeriod);
                        dictMainCount.Add("Cycle", strCycle);
                        dictMainCount.Add("@HideWage", ReportEngine.HideWage());
                        dictMainCount.Add("@XQuery", ReportEngine.XQuery());
                        dictMainCount.Add("@UQuery", fromtoUQuery);
                        if (strGroupBy1 != string.Empty)
                        {
                            dictMainCount.Add("Code1", "EMPSERV." + strGroupBy1);
                        }
                        else
                        {
                            dictMainCount.Add("Code1", "EMPSERV." + strGroupBy2);
                        }
                        dictMainCount.Add("CodeType1", codeType1);
                        dictMainCount.Add("IsEncrypt", EPayrollSession.IsEncrypt);
                        dictMainCount.Add("IncludePayItem", item.isNonPayrollItem); // Include Non Payroll Item


                        Dictionary<string, object> dictSubCount = new Dictionary<string, object>();
                        dictSubCount.Add("FromEmployee", strEmpNoFrom);
                        dictSubCount.Add("ToEmployee", strEmpNoTo);
                        if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                            dictSubCount.Add("EmployeeIn", item.EmployeeIn);
                        dictSubCount.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                        dictSubCount.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                        dictSubCount.Add("Period", strPeriod);
                        dictSubCount.Add("Cycle", strCycle);
                        dictSubCount.Add("@HideWage", ReportEngine.HideWage());
                        dictSubCount.Add("@XQuery", ReportEngine.XQuery());
                        dictSubCount.Add("@UQuery", fromtoUQuery);
                        dictSubCount.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
                        dictSubCount.Add("IncludePayItem", item.isNonPayrollItem); // Include Non Payroll Item
                        if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                        {
                            if (EPayrollSession.PayrollReport_Landscape2 == "1" && item.ReportFormat == "L2")
                                dictSubCount.Add("ExcludeFund", "T");
                            else
                                dictSubCount.Add("ExcludeFund", "");
                        }

                        Dictionary<string, object> dictCompanyTotal = new Dictionary<string, object>();
                        dictCompanyTotal.Add("FromEmployee", strEmpNoFrom);
                        dictCompanyTotal.Add("ToEmployee", strEmpNoTo);
                        if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                            dictCompanyTotal.Add("EmployeeIn", item.EmployeeIn);
                        dictCompanyTotal.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                        dictCompanyTotal.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                        dictCompanyTotal.Add("Period", strPeriod);
                        dictCompanyTotal.Add("Cycle", strCycle);
                        dictCompanyTotal.Add("@HideWage", ReportEngine.HideWage());
                        dictCompanyTotal.Add("@XQuery", ReportEngine.XQuery());
                        Dictionary<string, string> dictPayColUQuery = new Dictionary<string, string>();
                        dictPayColUQuery.Add("EMPLOYEE.COMPANYCODE", "P.COMPANY");
                        dictPayColUQuery.Add("EMPLOYEE.COMPANY_CODE", "P.COMPANY");
                        dictCompanyTotal.Add("@UQuery", ReportEngine.UQuery(dictPayColUQuery));
                        dictCompanyTotal.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
                        dictCompanyTotal.Add("IncludePayItem", item.isNonPayrollItem); // Include Non Payroll Item
                        if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                        {
                            if (EPayrollSession.PayrollReport_Landscape2 == "1" && item.ReportFormat == "L2")
                                dictCompanyTotal.Add("ExcludeFund", "T");
                            else
                                dictCompanyTotal.Add("ExcludeFund", "");
                        }

                        // IF MULTICURRENCY is true, get MULTICURRENCY TABLE FOR EMPLOYEE
                        if (EPayrollSession.PayrollReport_Landscape2 == "1" && isMultiCurrency == true)
                        {
                            dictPayRollTransactionGB1.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                            dictMainCount.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                            dictSubCount.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                            dictCompanyTotal.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                        }
                        else
                        {
                            dictPayRollTransactionGB1.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                            dictMainCount.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                            dictSubCount.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                            dictCompanyTotal.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                        }

                        if (Session["ReportType"].ToString() == "D")
                            DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_Detail_GetTransaction_GB1", ref TDataTableTransaction, dictPayRollTransactionGB1);
                        else
                            DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTransaction_GB1", ref TDataTableTransaction, dictPayRollTransactionGB1);

                        if (Session["ReportType"].ToString() == "D")
                        {
                            // After EMPTABLE is loaded, each employee with no transaction row is
                            // deleted, looked up by trimmed EMP_NO with quotes doubled;
                            // AcceptChanges then commits the removals.
                            if (!adpPayRoll.OpenEmployeeTableByFilter(ref DbConn, false, item, "EMPTABLE", queryUsed)) throw new Exception(DbConn.ErrMsg);
                            foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                            {
                                DataRow[] drValidateEmp = TDataTableTransaction.Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                                if (drValidateEmp.Length == 0) // Remove employees that have no transaction
                                {
                                    dr.Delete();
                                }
                            }
                            DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();
                        }

                        DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetMainCount", ref dtMainCount, dictMainCount);

                        //add new Datatable for multi currency
                        if (EPayrollSession.PayrollReport_Landscape2 == "1" && isMultiCurrency == true)
                            DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetFcurrCount", ref dtFcurrCount, dictMainCount);

                        DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetSubCount_GB1", ref dtSubCount, dictPayRollTransactionGB1);

                        DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllEmployeeCountNew", ref dtAllEmployee, dictMainCount);

                        if (dtAllEmployee != null && EPayrollSession.Country == "MALAYSIA")
                        {
                            dtAllEmployee.Columns.Add("TotalPercent");
                            if (dtAllEmployee.Rows.Count > 0)
                                dtAllEmployee.Rows[0]["TotalPercent"] = Convert.ToInt32(dtAllEmployee.Rows[0]["Count"]) * 100;
                        }

                        // Same removal order as the two-level path: ZeroPayFilter is dropped
                        // before the allowance and deduction lists, and IncludePayItem before the
                        // contribution call.
                        dictMainCount.Remove("ZeroPayFilter");
                        DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllowance", ref dtAllowance, dictMainCount);
                        DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetDeduction", ref dtDeduction, dictMainCount);

                        dictMainCount.Remove("IncludePayItem");
                        // Here Malaysia uses the plain contribution procedure rather than the
                        // group-by one, and Indonesia the Landscape2 one.
                        if (EPayrollSession.Country == "MALAYSIA")
                            DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetContribution", ref dtContribution, dictMainCount);
                        else if (EPayrollSession.Country == "INDONESIA")
                            DbConn.ExecuteStoredProcedure("PayrollReport_Landscape2_GetContribution", ref dtContribution, dictMainCount);

                        DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotal", ref dtCompanyTotal, dictCompanyTotal);
                        DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalAllowance", ref dtCompanyTotalAllowance, dictSubCount);
                        DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalDeduction", ref dtCompanyTotalDeduction, dictSubCount);
                        if (EPayrollSession.PayrollReport_Landscape2 == "1" && item.ReportFormat == "L2")
                            DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalFund", ref dtCompanyTotalFund, dictSubCount);
                        dictSubCount.Remove("IncludePayItem");
                        if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                        {
                            dictSubCount.Remove("ExcludeFund");
                            dictCompanyTotal.Remove("ExcludeFund");
                        }
                        if (EPayrollSession.Country == "MALAYSIA")
                            DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalContribution", ref dtCompanyTotalContribution, dictSubCount);
                        if (EPayrollSession.Country == "INDONESIA")
                            DbConn.ExecuteStoredProcedure("PayrollReport_Landscape2_GetCompanyTotalContribution", ref dtCompanyTotalContribution, dictSubCount);
                        if (EPayrollSession.Country != "MALAYSIA")
                            dictSubCount.Add("@IsZeroPayStaff", chkExcludeZero.Checked.ToString());

                        dictSubCount.Add("CompanyProfile", EPayrollSession.sCompanyProfileCode);
                        DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", ref dtPayTable, dictSubCount);
                        dictSubCount.Remove("GB1");
                        dictSubCount.Remove("CompanyProfile");
                        if (EPayrollSession.Country != "MALAYSIA")
                            dictSubCount.Remove("@IsZeroPayStaff");
                        dictSubCount.Add("ZeroPayFilter", Session["ExcludeZeroStaff"].ToString() == "1" ? "AND EMPLOYEE.EMP_NO NOT IN (" + zeroPayQuery + ")" : "");
                        DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllDepartmentCount", ref dtDepEmployee, dictSubCount);
                        DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTheWholeEmployeeCount", ref dtTheWholeEmployee, dictSubCount);

                        if (EPayrollSession.Country == "SINGAPORE")
                        {
                            dictSubCount.Add("GB1", strGroupBy1);
                            dictSubCount.Add("GB2", strGroupBy2);
                            dictSubCount.Add("Type1", codeType1);
                            dictSubCount.Add("Type2", codeType2);
                            DbConn.ExecuteStoredProcedure("PayrollReport_GetGroupByEmployeeCount", ref dtGBEmployee, dictSubCount);
                            dictSubCount.Remove("GB1");
                            dictSubCount.Remove("GB2");
                            dictSubCount.Remove("Type1");
                            dictSubCount.Remove("Type2");
                        }

                        // Company-total layout, built the same way as in the two-level path.
                        if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
                        {
                            if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalDeduction.Rows.Count)
                            {
                                if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                                    iMaxAllowCount = dtCompanyTotalAllowance.Rows.Count;
                                else
                                    iMaxAllowCount = dtCompanyTotalContribution.Rows.Count;
                            }
                            else if (dtCompanyTotalAllowance.Rows.Count < dtCompanyTotalDeduction.Rows.Count)
                            {
                                if (dtCompanyTotalDeduction.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                                    iMaxAllowCount = dtCompanyTotalDeduction.Rows.Count;
                                else
                                    iMaxAllowCount = dtCompanyTotalContribution.Rows.Count;
                            }
                            else
                            {
                                if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                                    iMaxAllowCount = dtCompanyTotalAllowance.Rows.Count;
                                else
                                    iMaxAllowCount = dtCompanyTotalContribution.Rows.Count;
                            }
                            DataRow drComp = null;
                            for (int i = 0; i < iMaxAllowCount; i++)
                            {
                                drComp = TDataTableCompanyAllowances.NewRow();
                                if (dtCompanyTotalAllowance.Rows.Count > i)
                                {
                                    drComp["AllowDescription"] = dtCompanyTotalAllowance.Rows[i]["Description"];
                                    drComp["AllowAmount"] = string.IsNullOrEmpty(dtCompanyTotalAllowance.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalAllowance.Rows[i]["Amount"].ToString();
                                    drComp["AllowIsFund"] = dtCompanyTotalAllowance.Rows[i]["IS_FUND"];
                                }
                                if (dtCompanyTotalDeduction.Rows.Count > i)
                                {
                                    drComp["DeductDescription"] = dtCompanyTotalDeduction.Rows[i]["Description"];
                                    drComp["DeductAmount"] = string.IsNullOrEmpty(dtCompanyTotalDeduction.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalDeduction.Rows[i]["Amount"].ToString();
                                    drComp["DeductIsFund"] = dtCompanyTotalDeduction.Rows[i]["IS_FUND"];
                                }
                                if (dtCompanyTotalContribution.Rows.Count > i)
                                {
                                    drComp["ContriDescription"] = dtCompanyTotalContribution.Rows[i]["Description"];
                                    drComp["ContriAmount"] = string.IsNullOrEmpty(dtCompanyTotalContribution.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalContribution.Rows[i]["Amount"].ToString();
                                }
                                TDataTableCompanyAllowances.Rows.Add(drComp);
                            }
                            if (TDataTableCompanyAllowances.Rows.Count == 0)
                            {
                                TDataTableCompanyAllowances.Rows.Add();
                                TDataTableCompanyAllowances.Rows[0]["AllowAmount"] = "0";
                                TDataTableCompanyAllowances.Rows[0]["DeductAmount"] = "0";
                                TDataTableCompanyAllowances.Rows[0]["ContriAmount"] = "0";
                            }
                        }
                        else
                        {
                            iMaxAllowCount = Math.Max(dtCompanyTotalAllowance.Rows.Count, Math.Max(dtCompanyTotalDeduction.Rows.Count, dtCompanyTotalFund.Rows.Count));

                            DataRow dr = null;
                            for (int i = 0; i < iMaxAllowCount; i++)
                            {
                                dr = TDataTableCompanyAllowances.NewRow();
                                if (dtCompanyTotalAllowance.Rows.Count > i)
                                {
                                    dr["AllowDescription"] = dtCompanyTotalAllowance.Rows[i]["Description"];
                                    dr["AllowAmount"] = string.IsNullOrEmpty(dtCompanyTotalAllowance.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalAllowance.Rows[i]["Amount"].ToString();
                                    dr["AllowIsFund"] = dtCompanyTotalAllowance.Rows[i]["IS_FUND"];
                                }
                                if (dtCompanyTotalDeduction.Rows.Count > i)
                                {
                                    dr["DeductDescription"] = dtCompanyTotalDeduction.Rows[i]["Description"];
                                    dr["DeductAmount"] = string.IsNullOrEmpty(dtCompanyTotalDeduction.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalDeduction.Rows[i]["Amount"].ToString();
                                    dr["DeductIsFund"] = dtCompanyTotalDeduction.Rows[i]["IS_FUND"];
                                }
                                if (dtCompanyTotalFund.Rows.Count > i)
                                {
                                    dr["FundDescription"] = dtCompanyTotalFund.Rows[i]["Description"];
                                    dr["FundAmount"] = string.IsNullOrEmpty(dtCompanyTotalFund.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalFund.Rows[i]["Amount"].ToString();
                                    dr["FundIsFund"] = dtCompanyTotalFund.Rows[i]["IS_FUND"];
                                }
                                TDataTableCompanyAllowances.Rows.Add(dr);
                            }
                            if (TDataTableCompanyAllowances.Rows.Count == 0)
                            {
                                TDataTableCompanyAllowances.Rows.Add();
                                TDataTableCompanyAllowances.Rows[0]["AllowAmount"] = "0";
                                TDataTableCompanyAllowances.Rows[0]["DeductAmount"] = "0";
                            }
                        }

                        // CPFWAGE totals for L2. The same block runs again after the three paths
                        // for every L2 report, so in this path the capping and the totals run
                        // twice on the same tables.
                        if (EPayrollSession.PayrollReport_Landscape2 == "1" && ddlReportFormat.SelectedValue == "L2")
                        {
                            // GetCappedCPFOWAW runs only when the transaction result has a CPFWAGE
                            // column, and it runs before the totals, so whatever it does to the
                            // rows is reflected in them.
                            if (TDataTableTransaction.Columns.Contains("CPFWAGE"))
                                GetCappedCPFOWAW(TDataTableTransaction, strPeriod, strCycle);

                            if (isMultiCurrency == true)
                            {
                                foreach (DataRow dr in dtCompanyTotal.Rows)
                                {
                                    double tempCpfWage = 0;
                                    string empFCurr = dr["FCURR_CODE"].ToString().Trim();

                                    foreach (DataRow emp in TDataTableTransaction.Rows)
                                    {
                                        string empFCurrYTD = emp["FCURR_CODE"].ToString().Trim();
                                        if (empFCurrYTD == empFCurr)
                                        {
                                            tempCpfWage += Convert.ToDouble(emp["CPFWAGE"]);

                                        }
                                    }
                                    dr["CPFWAGE"] = tempCpfWage;
                                }
                            }
                            else
                            {
                                // Without multi-currency, every company-total row gets the grand
                                // sum: 3000 + 1000 + 2000 = 6000.
                                foreach (DataRow dr in dtCompanyTotal.Rows)
                                {
                                    double tempCpfWage = 0;
                                    foreach (DataRow emp in TDataTableTransaction.Rows)
                                        tempCpfWage += Convert.ToDouble(emp["CPFWAGE"]);
                                    dr["CPFWAGE"] = tempCpfWage;
                                }
                            }
                        }
                        // Resets the grouping set above so that the GB2 check before the final
                        // Tables.Add still sees no grouping.
                        strGroupBy1 = string.Empty;
                    }
                }
            }
            else
            {
                // Exactly one level was chosen here. Code1 is built from whichever level is set,
                // while CodeType1 comes from the first level's code.
                Dictionary<string, object> dictPayRollTransactionGB1 = new Dictionary<string, object>();
                dictPayRollTransactionGB1.Add("FromEmployee", strEmpNoFrom);
                dictPayRollTransactionGB1.Add("ToEmployee", strEmpNoTo);
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    dictPayRollTransactionGB1.Add("EmployeeIn", item.EmployeeIn);
                dictPayRollTransactionGB1.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                dictPayRollTransactionGB1.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                if (Session["ExcludeZeroStaff"].ToString() == "0")
                    dictPayRollTransactionGB1.Add("ZeroPayFilter", "");
                else
                    dictPayRollTransactionGB1.Add("ZeroPayFilter", "AND EMP_NO NOT IN (" + zeroPayQuery + ")");
                dictPayRollTransactionGB1.Add("Period", strPeriod);
                dictPayRollTransactionGB1.Add("@HideWage", ReportEngine.HideWage());
                dictPayRollTransactionGB1.Add("@XQuery", ReportEngine.XQuery());
                dictPayRollTransactionGB1.Add("@UQuery", fromtoUQuery);
                dictPayRollTransactionGB1.Add("Cycle", strCycle);
                dictPayRollTransactionGB1.Add("CodeType1", codeType1);
                // When only the second level is set, Code1 falls back to that level's column.
                if (strGroupBy1 != string.Empty)
                {
                    dictPayRollTransactionGB1.Add("Code1", "EMPSERV." + strGroupBy1);
                }
                else
                {
                    dictPayRollTransactionGB1.Add("Code1", "EMPSERV." + strGroupBy2);
                }
                dictPayRollTransactionGB1.Add("strOrderby", strOrderby);
                dictPayRollTransactionGB1.Add("IsEncrypt", EPayrollSession.IsEncrypt);
                dictPayRollTransactionGB1.Add("IncludePayItem", item.isNonPayrollItem); // Include Non Payroll Item

                Dictionary<string, object> dictMainCount = new Dictionary<string, object>();
                dictMainCount.Add("FromEmployee", strEmpNoFrom);
                dictMainCount.Add("ToEmployee", strEmpNoTo);
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    dictMainCount.Add("EmployeeIn", item.EmployeeIn);
                dictMainCount.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                dictMainCount.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                if (Session["ExcludeZeroStaff"].ToString() == "0")
                    dictMainCount.Add("ZeroPayFilter", "");
                else
                    dictMainCount.Add("ZeroPayFilter", "AND EMP_NO NOT IN (" + zeroPayQuery + ")");
                dictMainCount.Add("Period", strPeriod);
                dictMainCount.Add("Cycle", strCycle);
                dictMainCount.Add("@HideWage", ReportEngine.HideWage());
                dictMainCount.Add("@XQuery", ReportEngine.XQuery());
                dictMainCount.Add("@UQuery", fromtoUQuery);
                if (strGroupBy1 != string.Empty)
                {
                    dictMainCount.Add("Code1", "EMPSERV." + strGroupBy1);
                }
                else
                {
                    dictMainCount.Add("Code1", "EMPSERV." + strGroupBy2);
                }
                dictMainCount.Add("CodeType1", codeType1);
                dictMainCount.Add("IsEncrypt", EPayrollSession.IsEncrypt);
                dictMainCount.Add("IncludePayItem", item.isNonPayrollItem); // Include Non Payroll Item

                Dictionary<string, object> dictSubCount = new Dictionary<string, object>();
                dictSubCount.Add("FromEmployee", strEmpNoFrom);
                dictSubCount.Add("ToEmployee", strEmpNoTo);
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    dictSubCount.Add("EmployeeIn", item.EmployeeIn);
                dictSubCount.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                dictSubCount.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                dictSubCount.Add("Period", strPeriod);
                dictSubCount.Add("Cycle", strCycle);
                dictSubCount.Add("@HideWage", ReportEngine.HideWage());
                dictSubCount.Add("@XQuery", ReportEngine.XQuery());
                dictSubCount.Add("@UQuery", fromtoUQuery);
                dictSubCount.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
                dictSubCount.Add("IncludePayItem", item.isNonPayrollItem); // Include Non Payroll Item
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                {
                    if (EPayrollSession.PayrollReport_Landscape2 == "1" && item.ReportFormat == "L2")
                        dictSubCount.Add("ExcludeFund", "T");
                    else
                        dictSubCount.Add("ExcludeFund", "");
                }

                Dictionary<string, object> dictCompanyTotal = new Dictionary<string, object>();
                dictCompanyTotal.Add("FromEmployee", strEmpNoFrom);
                dictCompanyTotal.Add("ToEmployee", strEmpNoTo);
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    dictCompanyTotal.Add("EmployeeIn", item.EmployeeIn);
                dictCompanyTotal.Add("FROMTODEP", Session["FROMTODEP"].ToString());
                dictCompanyTotal.Add("FROMTOCST", Session["FROMTOCST"].ToString());
                dictCompanyTotal.Add("Period", strPeriod);
                dictCompanyTotal.Add("Cycle", strCycle);
                dictCompanyTotal.Add("@HideWage", ReportEngine.HideWage());
                dictCompanyTotal.Add("@XQuery", ReportEngine.XQuery());
                Dictionary<string, string> dictPayColUQuery = new Dictionary<string, string>();
                dictPayColUQuery.Add("EMPLOYEE.COMPANYCODE", "P.COMPANY");
                dictPayColUQuery.Add("EMPLOYEE.COMPANY_CODE", "P.COMPANY");
                dictCompanyTotal.Add("@UQuery", ReportEngine.UQuery(dictPayColUQuery));
                dictCompanyTotal.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
                dictCompanyTotal.Add("IncludePayItem", item.isNonPayrollItem); // Include Non Payroll Item
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                {
                    if (EPayrollSession.PayrollReport_Landscape2 == "1" && item.ReportFormat == "L2")
                        dictCompanyTotal.Add("ExcludeFund", "T");
                    else
                        dictCompanyTotal.Add("ExcludeFund", "");
                }

                // IF MULTICURRENCY is true, get MULTICURRENCY TABLE FOR EMPLOYEE
                if (EPayrollSession.PayrollReport_Landscape2 == "1" && isMultiCurrency == true)
                {
                    dictPayRollTransactionGB1.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                    dictMainCount.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                    dictSubCount.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                    dictCompanyTotal.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                }
                else
                {
                    dictPayRollTransactionGB1.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                    dictMainCount.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                    dictSubCount.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                    dictCompanyTotal.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                }

                if (Session["ReportType"].ToString() == "D")
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_Detail_GetTransaction_GB1", ref TDataTableTransaction, dictPayRollTransactionGB1);
                else
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTransaction_GB1", ref TDataTableTransaction, dictPayRollTransactionGB1);

                // Detail mode: EMPTABLE is loaded with queryUsed and pruned to employees that have
                // transaction rows, as in the no-grouping path.
                if (Session["ReportType"].ToString() == "D")
                {
                    if (!adpPayRoll.OpenEmployeeTableByFilter(ref DbConn, false, item, "EMPTABLE", queryUsed)) throw new Exception(DbConn.ErrMsg);
                    foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                    {
                        DataRow[] drValidateEmp = TDataTableTransaction.Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                        if (drValidateEmp.Length == 0) // Remove employees that have no transaction
                        {
                            dr.Delete();
                        }
                    }
                    DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();
                }

                // Count calls run in the same order as the other paths; the main, currency and
                // all-employee counts still see ZeroPayFilter.
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetMainCount", ref dtMainCount, dictMainCount);

                //add new Datatable for multi currency
                if (EPayrollSession.PayrollReport_Landscape2 == "1" && isMultiCurrency == true)
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetFcurrCount", ref dtFcurrCount, dictMainCount);

                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetSubCount_GB1", ref dtSubCount, dictPayRollTransactionGB1);

                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllEmployeeCountNew", ref dtAllEmployee, dictMainCount);

                // Same Malaysian TotalPercent column as above: Count × 100 stored as a string on
                // the first row.
                if (dtAllEmployee != null && EPayrollSession.Country == "MALAYSIA")
                {
                    dtAllEmployee.Columns.Add("TotalPercent");
                    if (dtAllEmployee.Rows.Count > 0)
                        dtAllEmployee.Rows[0]["TotalPercent"] = Convert.ToInt32(dtAllEmployee.Rows[0]["Count"]) * 100;
                }

                // Dropping ZeroPayFilter here means allowance and deduction lists include zero-pay
                // staff.
                dictMainCount.Remove("ZeroPayFilter");
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllowance", ref dtAllowance, dictMainCount);
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetDeduction", ref dtDeduction, dictMainCount);

                dictMainCount.Remove("IncludePayItem");
                if (EPayrollSession.Country == "MALAYSIA")
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetContribution", ref dtContribution, dictMainCount);
                else if (EPayrollSession.Country == "INDONESIA")
                    DbConn.ExecuteStoredProcedure("PayrollReport_Landscape2_GetContribution", ref dtContribution, dictMainCount);

                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotal", ref dtCompanyTotal, dictCompanyTotal);
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalAllowance", ref dtCompanyTotalAllowance, dictSubCount);
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalDeduction", ref dtCompanyTotalDeduction, dictSubCount);
                if (EPayrollSession.PayrollReport_Landscape2 == "1" && item.ReportFormat == "L2")
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalFund", ref dtCompanyTotalFund, dictSubCount);
                dictSubCount.Remove("IncludePayItem");
                if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                {
                    dictSubCount.Remove("ExcludeFund");
                    dictCompanyTotal.Remove("ExcludeFund");
                }
                if (EPayrollSession.Country == "MALAYSIA")
                    DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetCompanyTotalContribution", ref dtCompanyTotalContribution, dictSubCount);
                if (EPayrollSession.Country == "INDONESIA")
                    DbConn.ExecuteStoredProcedure("PayrollReport_Landscape2_GetCompanyTotalContribution", ref dtCompanyTotalContribution, dictSubCount);
                // Non-Malaysian pay tables again get @IsZeroPayStaff as "True" or "False", and the
                // key is removed after the call.
                if (EPayrollSession.Country != "MALAYSIA")
                    dictSubCount.Add("@IsZeroPayStaff", chkExcludeZero.Checked.ToString());

                dictSubCount.Add("CompanyProfile", EPayrollSession.sCompanyProfileCode);
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", ref dtPayTable, dictSubCount);
                dictSubCount.Remove("GB1");
                dictSubCount.Remove("CompanyProfile");
                if (EPayrollSession.Country != "MALAYSIA")
                    dictSubCount.Remove("@IsZeroPayStaff");
                dictSubCount.Add("ZeroPayFilter", Session["ExcludeZeroStaff"].ToString() == "1" ? "AND EMPLOYEE.EMP_NO NOT IN (" + zeroPayQuery + ")" : "");
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetAllDepartmentCount", ref dtDepEmployee, dictSubCount);
                DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetTheWholeEmployeeCount", ref dtTheWholeEmployee, dictSubCount);

                if (EPayrollSession.Country == "SINGAPORE")
                {
                    dictSubCount.Add("GB1", strGroupBy1);
                    dictSubCount.Add("GB2", strGroupBy2);
                    dictSubCount.Add("Type1", codeType1);
                    dictSubCount.Add("Type2", codeType2);

                    DbConn.ExecuteStoredProcedure("PayrollReport_GetGroupByEmployeeCount", ref dtGBEmployee, dictSubCount);
                    dictSubCount.Remove("GB1");
                    dictSubCount.Remove("GB2");
                    dictSubCount.Remove("Type1");
                    dictSubCount.Remove("Type2");
                }

                // Group layout for Malaysia and Indonesia, using the union of GB1 values from all
                // three lists as described above.
                if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
                {
                    DataTable DTempdtAllowance = dtAllowance.DefaultView.ToTable(true, "GB1");
                    DataTable DTempdtDeduction = dtDeduction.DefaultView.ToTable(true, "GB1");
                    DTempdtAllowance.Merge(DTempdtDeduction);
                    DataTable DTempdtContribution = dtContribution.DefaultView.ToTable(true, "GB1");
                    DTempdtAllowance.Merge(DTempdtContribution);

                    DataTable DTempdt = DTempdtAllowance.DefaultView.ToTable(true, "GB1");

                    foreach (DataRow drGrp in DTempdt.Rows)
                    {
                        DataRow[] drAllowance = dtAllowance.Select("GB1 = '" + drGrp["GB1"].ToString().Replace("'", "''") + "'");
                        DataRow[] drDeduction = dtDeduction.Select("GB1 = '" + drGrp["GB1"].ToString().Replace("'", "''") + "'");
                        DataRow[] drContribution = dtContribution.Select("GB1 = '" + drGrp["GB1"].ToString().Replace("'", "''") + "'");

                        if (drAllowance.Length > drDeduction.Length)
                        {
                            if (drAllowance.Length > drContribution.Length)
                                iMaxAllowCount = drAllowance.Length;
                            else
                                iMaxAllowCount = drContribution.Length;
                        }
                        else if (drAllowance.Length < drDeduction.Length)
                        {
                            if (drDeduction.Length > drContribution.Length)
                                iMaxAllowCount = drDeduction.Length;
                            else
                                iMaxAllowCount = drContribution.Length;
                        }
                        else
                        {
                            if (drAllowance.Length > drContribution.Length)
                                iMaxAllowCount = drAllowance.Length;
                            else
                                iMaxAllowCount = drContribution.Length;
                        }

                        for (int i = 0; i < iMaxAllowCount; i++)
                        {
                            DataRow dr = TDataTableAllowances.NewRow();
                            if (drAllowance.Length > i)
                            {
                                dr["AllowDescription"] = drAllowance[i]["Description"];
                                dr["AllowAmount"] = string.IsNullOrEmpty(drAllowance[i]["Amount"].ToString()) ? "0" : drAllowance[i]["Amount"].ToString();
                                dr["AllowIsFund"] = drAllowance[i]["IS_FUND"];
                            }
                            if (drDeduction.Length > i)
                            {
                                dr["DeductDescription"] = drDeduction[i]["Description"];
                                dr["DeductAmount"] = string.IsNullOrEmpty(drDeduction[i]["Amount"].ToString()) ? "0" : drDeduction[i]["Amount"].ToString();
                                dr["DeductIsFund"] = drDeduction[i]["IS_FUND"];
                            }
                            if (drContribution.Length > i)
                            {
                                dr["ContriDescription"] = drContribution[i]["Description"];
                                dr["ContriAmount"] = string.IsNullOrEmpty(drContribution[i]["Amount"].ToString()) ? "0" : drContribution[i]["Amount"].ToString();
                            }

                            dr["GB1"] = drGrp["GB1"];

                            TDataTableAllowances.Rows.Add(dr);
                        }
                    }
                }
                else
                {
                    // For other countries the group layout aligns earnings and deductions only.
                    DataTable DTempdtAllowance = dtAllowance.DefaultView.ToTable(true, "GB1");
                    DataTable DTempdtDeduction = dtDeduction.DefaultView.ToTable(true, "GB1");
                    DTempdtAllowance.Merge(DTempdtDeduction);
                    DataTable DTempdt = DTempdtAllowance.DefaultView.ToTable(true, "GB1");

                    foreach (DataRow drGrp in DTempdt.Rows)
                    {
                        DataRow[] drEarnitem = dtAllowance.Select("GB1 = '" + drGrp["GB1"].ToString().Replace("'", "''") + "'");
                        DataRow[] drDedItem = dtDeduction.Select("GB1 = '" + drGrp["GB1"].ToString().Replace("'", "''") + "'");

                        if (drEarnitem.Length > drDedItem.Length)
                        {
                            iMaxAllowCount = drEarnitem.Length;
                        }
                        else if (drEarnitem.Length < drDedItem.Length)
                        {
                            iMaxAllowCount = drDedItem.Length;
                        }
                        else
                        {
                            iMaxAllowCount = drEarnitem.Length;
                        }

                        for (int i = 0; i < iMaxAllowCount; i++)
                        {
                            DataRow dr = TDataTableAllowances.NewRow();
                            if (drEarnitem.Length > i)
                            {
                                dr["AllowDescription"] = drEarnitem[i]["Description"];
                                dr["AllowAmount"] = string.IsNullOrEmpty(drEarnitem[i]["Amount"].ToString()) ? "0" : drEarnitem[i]["Amount"].ToString();
                                dr["AllowIsFund"] = drEarnitem[i]["IS_FUND"];
                            }
                            if (drDedItem.Length > i)
                            {
                                dr["DeductDescription"] = drDedItem[i]["Description"];
                                dr["DeductAmount"] = string.IsNullOrEmpty(drDedItem[i]["Amount"].ToString()) ? "0" : drDedItem[i]["Amount"].ToString();
                                dr["DeductIsFund"] = drDedItem[i]["IS_FUND"];
                            }

                            dr["GB1"] = drGrp["GB1"];

                            TDataTableAllowances.Rows.Add(dr);
                        }
                    }
                }
                // Company totals are aligned by position; the longest of the three lists sets the
                // row count.
                if (EPayrollSession.Country == "MALAYSIA" || EPayrollSession.Country == "INDONESIA")
                {
                    if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalDeduction.Rows.Count)
                    {
                        if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                            iMaxAllowCount = dtCompanyTotalAllowance.Rows.Count;
                        else
                            iMaxAllowCount = dtCompanyTotalContribution.Rows.Count;
                    }
                    else if (dtCompanyTotalAllowance.Rows.Count < dtCompanyTotalDeduction.Rows.Count)
                    {
                        if (dtCompanyTotalDeduction.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                            iMaxAllowCount = dtCompanyTotalDeduction.Rows.Count;
                        else
                            iMaxAllowCount = dtCompanyTotalContribution.Rows.Count;
                    }
                    else
                    {
                        if (dtCompanyTotalAllowance.Rows.Count > dtCompanyTotalContribution.Rows.Count)
                            iMaxAllowCount = dtCompanyTotalAllowance.Rows.Count;
                        else
                            iMaxAllowCount = dtCompanyTotalContribution.Rows.Count;
                    }
                    DataRow drComp = null;
                    for (int i = 0; i < iMaxAllowCount; i++)
                    {
                        drComp = TDataTableCompanyAllowances.NewRow();
                        if (dtCompanyTotalAllowance.Rows.Count > i)
                        {
                            drComp["AllowDescription"] = dtCompanyTotalAllowance.Rows[i]["Description"];
                            drComp["AllowAmount"] = string.IsNullOrEmpty(dtCompanyTotalAllowance.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalAllowance.Rows[i]["Amount"].ToString();
                            drComp["AllowIsFund"] = dtCompanyTotalAllowance.Rows[i]["IS_FUND"];
                        }
                        if (dtCompanyTotalDeduction.Rows.Count > i)
                        {
                            drComp["DeductDescription"] = dtCompanyTotalDeduction.Rows[i]["Description"];
                            drComp["DeductAmount"] = string.IsNullOrEmpty(dtCompanyTotalDeduction.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalDeduction.Rows[i]["Amount"].ToString();
                            drComp["DeductIsFund"] = dtCompanyTotalDeduction.Rows[i]["IS_FUND"];
                        }
                        if (dtCompanyTotalContribution.Rows.Count > i)
                        {
                            drComp["ContriDescription"] = dtCompanyTotalContribution.Rows[i]["Description"];
                            drComp["ContriAmount"] = string.IsNullOrEmpty(dtCompanyTotalContribution.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalContribution.Rows[i]["Amount"].ToString();
                        }

                        TDataTableCompanyAllowances.Rows.Add(drComp);
                    }
                    if (TDataTableCompanyAllowances.Rows.Count == 0)
                    {
                        TDataTableCompanyAllowances.Rows.Add();
                        TDataTableCompanyAllowances.Rows[0]["AllowAmount"] = "0";
                        TDataTableCompanyAllowances.Rows[0]["DeductAmount"] = "0";
                        TDataTableCompanyAllowances.Rows[0]["ContriAmount"] = "0";
                    }
                }
                else
                {
                    // Outside Malaysia and Indonesia the fund list joins the comparison; it is
                    // empty unless the format is L2.
                    iMaxAllowCount = Math.Max(dtCompanyTotalAllowance.Rows.Count, Math.Max(dtCompanyTotalDeduction.Rows.Count, dtCompanyTotalFund.Rows.Count));

                    DataRow dr = null;
                    for (int i = 0; i < iMaxAllowCount; i++)
                    {
                        dr = TDataTableCompanyAllowances.NewRow();
                        if (dtCompanyTotalAllowance.Rows.Count > i)
                        {
                            dr["AllowDescription"] = dtCompanyTotalAllowance.Rows[i]["Description"];
                            dr["AllowAmount"] = string.IsNullOrEmpty(dtCompanyTotalAllowance.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalAllowance.Rows[i]["Amount"].ToString();
                            dr["AllowIsFund"] = dtCompanyTotalAllowance.Rows[i]["IS_FUND"];
                        }
                        if (dtCompanyTotalDeduction.Rows.Count > i)
                        {
                            dr["DeductDescription"] = dtCompanyTotalDeduction.Rows[i]["Description"];
                            dr["DeductAmount"] = string.IsNullOrEmpty(dtCompanyTotalDeduction.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalDeduction.Rows[i]["Amount"].ToString();
                            dr["DeductIsFund"] = dtCompanyTotalDeduction.Rows[i]["IS_FUND"];
                        }
                        if (dtCompanyTotalFund.Rows.Count > i)
                        {
                            dr["FundDescription"] = dtCompanyTotalFund.Rows[i]["Description"];
                            dr["FundAmount"] = string.IsNullOrEmpty(dtCompanyTotalFund.Rows[i]["Amount"].ToString()) ? "0" : dtCompanyTotalFund.Rows[i]["Amount"].ToString();
                            dr["FundIsFund"] = dtCompanyTotalFund.Rows[i]["IS_FUND"];
                        }

                        TDataTableCompanyAllowances.Rows.Add(dr);
                    }
                    // The placeholder sets only the allowance and deduction amounts.
                    if (TDataTableCompanyAllowances.Rows.Count == 0)
                    {
                        TDataTableCompanyAllowances.Rows.Add();
                        TDataTableCompanyAllowances.Rows[0]["AllowAmount"] = "0";
                        TDataTableCompanyAllowances.Rows[0]["DeductAmount"] = "0";
                    }
                }
            }

            // Malaysian detail reports pass the transaction rows and company totals to
            // UpdateTransaction before any table is added to the result.
            if (Session["ReportType"].ToString() == "D" && EPayrollSession.Country == "MALAYSIA")
            {
                UpdateTransaction(TDataTableTransaction, dtCompanyTotal, strPeriod, strCycle);
            }

            // L2 CPFWAGE totals, applied for all three paths; see the per-currency example above.
            if (EPayrollSession.PayrollReport_Landscape2 == "1" && ddlReportFormat.SelectedValue == "L2")
            {
                if (TDataTableTransaction.Columns.Contains("CPFWAGE"))
                    GetCappedCPFOWAW(TDataTableTransaction, strPeriod, strCycle);

                if (isMultiCurrency == true)
                {
                    foreach (DataRow dr in dtCompanyTotal.Rows)
                    {
                        double tempCpfWage = 0;
                        string empFCurr = dr["FCURR_CODE"].ToString().Trim();

                        foreach (DataRow emp in TDataTableTransaction.Rows)
                        {
                            string empFCurrYTD = emp["FCURR_CODE"].ToString().Trim();
                            if (empFCurrYTD == empFCurr)
                            {
                                tempCpfWage += Convert.ToDouble(emp["CPFWAGE"]);

                            }
                        }
                        dr["CPFWAGE"] = tempCpfWage;
                    }
                }
                else
                {
                    foreach (DataRow dr in dtCompanyTotal.Rows)
                    {
                        double tempCpfWage = 0;
                        foreach (DataRow emp in TDataTableTransaction.Rows)
                        {
                            tempCpfWage += Convert.ToDouble(emp["CPFWAGE"]);
                        }
                        dr["CPFWAGE"] = tempCpfWage;
                    }
                }
            }

            // DataSet.Tables.Add throws when a name already exists in the set or the table belongs
            // to another DataSet; dbDataSet may already hold EMPTABLE from detail mode.
            DbConn.dbDataSet.Tables.Add(TDataTableTransaction); // Employee  
            DbConn.dbDataSet.Tables.Add(TDataTableAllowances);  // Allowance  
            // The GB2 table is added only under the same condition that gave it columns.
            if (chkgroupby2AllowShow.Checked && Session["ReportType"].ToString() == "S" && strGroupBy1 != string.Empty && strGroupBy2 != string.Empty && ddlReportFormat.SelectedValue != "L")
                DbConn.dbDataSet.Tables.Add(TDataTableGB2);  // Allowance GB2  
            DbConn.dbDataSet.Tables.Add(dtMainCount);           // Main Count  
            // The currency-count table is added even when it is empty.
            DbConn.dbDataSet.Tables.Add(dtFcurrCount);
            DbConn.dbDataSet.Tables.Add(dtSubCount);            // Sub Count
            DbConn.dbDataSet.Tables.Add(dtCompanyTotal);
            DbConn.dbDataSet.Tables.Add(TDataTableCompanyAllowances);
            DbConn.dbDataSet.Tables.Add(dtPayTable);
            DbConn.dbDataSet.Tables.Add(dtAllEmployee);
            DbConn.dbDataSet.Tables.Add(dtDepEmployee);
            DbConn.dbDataSet.Tables.Add(dtTheWholeEmployee);
            DbConn.dbDataSet.Tables.Add(dtGBEmployee);
            DbConn.dbDataSet.Tables.Add(dtTotalAdjustContribution);

            // After CloseDB the returned DataSet is still read as in-memory data.
            base.CloseDB();

            // Without multi-currency, CompanyTotal receives an FCURR_CODE string column, the
            // column the multi-currency loops read. Columns.Add throws DuplicateNameException if
            // the result already has it.
            if (!isMultiCurrency)
            {
                DataTable dtCompanyTotalResult = DbConn.dbDataSet.Tables["CompanyTotal"];
                dtCompanyTotalResult.Columns.Add("FCURR_CODE", typeof(string));
            }

            // Returns the connection's own dbDataSet, which holds every table added above.
            return DbConn.dbDataSet;
        }
        #endregion
    }
}
