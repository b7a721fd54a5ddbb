using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The customers' ReportFlex report pages (the _NTL pack) over HTTP on the started program (host/start.sh),
    /// signed in as ADMIN in the login period 202601 (cycle E).
    /// </summary>
    public class CustomerReportSiteTests
    {
        // A new employee of the period, paid one pay line of the given type; the cleanup removes him.
        private static string[] AddEmployee(string emp, string name, string transType, decimal amount)
        {
            string[] cleanup =
            {
                "DELETE FROM YTDEMPL WHERE EMP_CODE = '" + emp + "'", "DELETE FROM CPFMAX WHERE EMPCODE = '" + emp + "'",
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES ('" + emp + "', '" + name + "', 'DEMO', 'DEMO', '2015-03-01')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'OT15', '" + transType + "', " + amount + ", 0, 12.5, 3)");
            return cleanup;
        }

        // CPFMaxIndex_NTL's footer Excel export: in detail the employee's CPF wages and contributions of the login period, in
        // summary also his ordinary wage limit so far and the CPF max left of 85000 (its query's 12-RIGHT(PERIOD,2) is an
        // integer minus a text, which SQL Server computes by converting the text).
        [Fact]
        public void CpfMaxNtlExportsTheEmployeesCpfWagesOfThePeriod()
        {
            string emp = "CN" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = AddEmployee(emp, "Ntl Ong", "BASIC", 6543);
            Run("INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF, ACTUAL_AW_PAID) VALUES ('" + emp + "', '202601', 'E', 6543, 0, 1308.6, 1112.31, 0)",
                "INSERT INTO CPFMAX (EMPCODE, [YEAR], EMP_NAME, OWWAGE, AWWAGE, CPFMAX, BASIC) VALUES ('" + emp + "', '2026', 'Ntl Ong', 6543, 0, 102000, 6543)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string html = site.Get("ReportFlex/CPFMaxIndex_NTL.aspx");
                    string text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/CPFMaxIndex_NTL.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "ddlOption", "D" }, { "SortBy", "rdoEmpNo" }, { "btnExportToExcel", "btnExportToExcel" },
                    }));
                    Assert.Matches(emp + "\tNtl Ong\t202601\t.*\t6543\t.*\t1308.6\t1112.31\t", text);
                    html = site.Get("ReportFlex/CPFMaxIndex_NTL.aspx");
                    string summary = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/CPFMaxIndex_NTL.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "ddlOption", "S" }, { "SortBy", "rdoEmpNo" }, { "btnExportToExcel", "btnExportToExcel" },
                    }));
                    Assert.Matches(emp + "\tNtl Ong\t202601\t.*\t6543\t\t\t1308.6\t1112.31\t78457\t", summary);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // CPFMaxIndex_NTL's detail of a leaver: the services read his termination date, sent as dd/MM/yyyy text, in the
        // site's culture (en-SG), so a day past the 12th is no month and he is listed with his CPF wages of the period.
        [Fact]
        public void CpfMaxNtlDetailListsALeaver()
        {
            string emp = "CL" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = AddEmployee(emp, "Ntl Leaver", "BASIC", 6543);
            Run("UPDATE EMPLOYEE SET TERMINATION_DATE = '2026-01-20' WHERE EMP_NO = '" + emp + "'",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF, ACTUAL_AW_PAID) VALUES ('" + emp + "', '202601', 'E', 6543, 0, 1308.6, 1112.31, 0)",
                "INSERT INTO CPFMAX (EMPCODE, [YEAR], EMP_NAME, OWWAGE, AWWAGE, CPFMAX, BASIC) VALUES ('" + emp + "', '2026', 'Ntl Leaver', 6543, 0, 102000, 6543)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string html = site.Get("ReportFlex/CPFMaxIndex_NTL.aspx");
                    string text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/CPFMaxIndex_NTL.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "ddlOption", "D" }, { "SortBy", "rdoEmpNo" }, { "btnExportToExcel", "btnExportToExcel" },
                    }));
                    Assert.Matches(emp + "\tNtl Leaver\t202601\t.*\t20/01/2026\t.*\t6543\t", text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // CPFMaxIndex_NTL with only variance ticked, at login period 202612: the employee whose additional wage paid
        // (20000) is off his CPF max (18000) is listed, in summary with the variance and in detail with December only.
        [Fact]
        public void CpfMaxNtlOnlyVarianceListsTheEmployeeWithAVariance()
        {
            string emp = "CV" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = AddEmployee(emp, "Ntl Variance", "BASIC", 6543);
            Run("UPDATE EMPLOYEE SET TERMINATION_DATE = '1900-01-01' WHERE EMP_NO = '" + emp + "'",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF, ACTUAL_AW_PAID) VALUES ('" + emp + "', '202601', 'E', 6543, 0, 1308.6, 1112.31, 0)",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF, ACTUAL_AW_PAID) VALUES ('" + emp + "', '202612', 'E', 6543, 18000, 4908.6, 4172.31, 20000)",
                "INSERT INTO CPFMAX (EMPCODE, [YEAR], EMP_NAME, OWWAGE, AWWAGE, CPFMAX, BASIC) VALUES ('" + emp + "', '2026', 'Ntl Variance', 6543, 18000, 18000, 6543)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    Assert.Contains("Change successful!", site.Post("Query/N_ChangePeriod.aspx", new Dictionary<string, string> { { "ddlYear", "2026" }, { "ddlMonth", "12" }, { "ddlChangeCycle", "E" }, { "btn", "btn" } }));
                    string html = site.Get("ReportFlex/CPFMaxIndex_NTL.aspx");
                    string summary = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/CPFMaxIndex_NTL.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "ddlOption", "S" }, { "chkOnlyCPFVariance", "on" }, { "SortBy", "rdoEmpNo" }, { "btnExportToExcel", "btnExportToExcel" },
                    }));
                    Assert.Matches(emp + "\tNtl Variance\t202612\t.*\t2000\t", summary);
                    html = site.Get("ReportFlex/CPFMaxIndex_NTL.aspx");
                    string text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/CPFMaxIndex_NTL.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "ddlOption", "D" }, { "chkOnlyCPFVariance", "on" }, { "SortBy", "rdoEmpNo" }, { "btnExportToExcel", "btnExportToExcel" },
                    }));
                    Assert.Matches(emp + "\tNtl Variance\t202612\t", text);
                    Assert.DoesNotContain("\t202601\t", text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // NPLShiftOTAbsentReport_NTL's Excel export, overtime ticked: the employee's overtime pay line of the period.
        [Fact]
        public void NplShiftOtAbsentReportListsTheOvertimePayLine()
        {
            string emp = "NO" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = AddEmployee(emp, "Overtime Tan", "OVERTIME", 187.5m);
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string html = site.Get("ReportFlex/NPLShiftOTAbsentReport_NTL.aspx");
                    string text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/NPLShiftOTAbsentReport_NTL.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "ckbCycle1$0", "E" }, { "chbOT", "on" },
                        { "btnExportToExcel", "btnExportToExcel" },
                    }));
                    Assert.Contains("Report January 2026 End Month", text);
                    Assert.Matches(emp + "\tOvertime Tan\tOT15\tOVERTIME\t187.5\t12.5\t3\t", text);
                    // No box ticked: the report without any pay line.
                    text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/NPLShiftOTAbsentReport_NTL.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "ckbCycle1$0", "E" }, { "btnExportToExcel", "btnExportToExcel" },
                    }));
                    Assert.Contains("Report January 2026 End Month", text);
                    Assert.DoesNotContain(emp, text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // FTEReport_MELRARA's Excel export (FTE report, then the working report): each cost centre of the period's employees with its GL code and
        // counts; here one employee who resigned in the period (termination reason mapped to 9LEAVR) under the
        // customer's 5.0DAYS pay group calendar.
        [Fact]
        public void FteReportCountsTheCostCentresResignation()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "FT" + id;
            string[] cleanup =
            {
                "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM CODE WHERE CODE IN ('C" + id + "', 'R" + id + "')", "DELETE FROM PGRP_TRX WHERE PAY_GROUP = '5.0DAYS' AND PERIOD = '202601'",
            };
            // The page copies the leave codes into its own flags (CUSTOMIZED_CODE) when it opens: put back as they were.
            System.Data.DataTable leaveFlags = Read("SELECT CODE, DESCR, MAPCODE1, MAPCODE2 FROM CUSTOMIZED_CODE WHERE CATEGORY = 'LEA'");
            Run(cleanup);
            Run("INSERT INTO PGRP_TRX (PAY_GROUP, YEAR, PERIOD, START_DATE, END_DATE) VALUES ('5.0DAYS', '2026', '202601', '2026-01-01', '2026-01-31')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, MAPCODE, ISACTIVE) VALUES ('C" + id + "', 'Kitchen " + id + "', 'CST', 'GL" + id + "', 1)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, MAPCODE, ISACTIVE) VALUES ('R" + id + "', 'Resigned', 'TER', '9LEAVR', 1)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE, TERMINATION_DATE, REASON_TERMINATE_CODE) VALUES ('" + emp + "', 'Leaving Goh', 'DEMO', 'DEMO', '2015-03-01', '2026-01-20', 'R" + id + "')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COST_CENTRE, COMPANY, JOB_GRADE, JOBLEVEL) VALUES ('" + emp + "', '202601', 'C" + id + "', 'DEMO', '6', 'NONMGT')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string html = site.Get("ReportFlex/FTEReport_MELRARA.aspx");
                    string text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/FTEReport_MELRARA.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlReportType", "FTE" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("FTE REPORT 202601", text);
                    Assert.Matches("C" + id + "\tKitchen " + id + "\tGL" + id + "\t0\t0\t0\t0\t0\t0\t0\t0\t1\t0\t", text);
                    // The working report: the same cost centre with the pay group calendar's days (31 in January).
                    text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/FTEReport_MELRARA.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlReportType", "FTEW" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("FTE WORKING REPORT 202601", text);
                    Assert.Matches("C" + id + "\tKitchen " + id + "\tGL" + id + "\t.*\t31\t", text);
                }
            }
            finally
            {
                Run(cleanup);
                Run("DELETE FROM CUSTOMIZED_CODE WHERE CATEGORY = 'LEA'");
                foreach (System.Data.DataRow row in leaveFlags.Rows)
                    Run(new Dictionary<string, object> { { "@C", row[0] }, { "@D", row[1] }, { "@M1", row[2] }, { "@M2", row[3] } }, "INSERT INTO CUSTOMIZED_CODE (CODE, CATEGORY, DESCR, MAPCODE1, MAPCODE2) VALUES (@C, 'LEA', @D, @M1, @M2)");
            }
        }

        // EmployeeResignationReport_NTL's Excel export, benefits ticked: the leaver's clearance form lists the benefit he
        // still holds (not returned by his last day), and drops the sections not ticked.
        [Fact]
        public void ResignationReportListsTheBenefitTheLeaverHolds()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "RS" + id;
            string[] cleanup =
            {
                "DELETE FROM BENEFIT WHERE EMP_CODE = '" + emp + "'", "DELETE FROM CODE WHERE CODE = 'B" + id + "' AND CATEGORY = 'BFF'",
                "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE, TERMINATION_DATE) VALUES ('" + emp + "', 'Resign Koh', 'DEMO', 'DEMO', '2015-03-01', '2026-01-20')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, NEW_SALARY) VALUES ('" + emp + "', '202601', 4200)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('B" + id + "', 'Laptop " + id + "', 'BFF', 1)",
                "INSERT INTO BENEFIT (EMP_CODE, BENEFIT_CODE, QUANTITY, ISSUED_DATE, AMOUNT) VALUES ('" + emp + "', 'B" + id + "', 2, '2024-05-02', 1850)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string html = site.Get("ReportFlex/EmployeeResignationReport_NTL.aspx");
                    string text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/EmployeeResignationReport_NTL.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "ddlLeaveFormula", "GRPR" }, { "chkModule$1", "B" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Matches(emp + "\t\nName\tResign Koh\t", text);
                    Assert.Matches("B" + id + "\tLaptop " + id + "\t2\t02-May-2024\t\t1850\t", text);
                    Assert.DoesNotContain("DEDUCTION RECORD", text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // LeaveAccrualReportSelsaRix's Excel exports (leave and bonus accrual, summary and details): each section's accrual of the months up to
        // the login period and the month's headcount, from the employees' annual leave records.
        [Fact]
        public void LeaveAccrualReportSumsTheSectionsAccrual()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "LA" + id;
            string[] cleanup =
            {
                "DELETE FROM EMP_LVTX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMP_PROS WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE, DOB, SECTION_CODE, PAY_GROUP) VALUES ('" + emp + "', 'Accrual Ng', 'DEMO', 'DEMO', '2015-03-01', '1980-05-05', 'S" + id + "', 'STD')",
                "INSERT INTO EMP_LVTX (EMPCODE, LEAVE_CODE, [YEAR], [MONTH], [DESC], TXTOTAL, TXADJU, TXFORFEIT, TXBF2, TXTAKE) VALUES ('" + emp + "', 'ANNU', '2026', '01', 'Jan/2026', 14, 0, 0, 2, 1)",
                "INSERT INTO EMP_PROS (EMP_NO, PAY_EFFECTIVE_DATE, NEW_SALARY) VALUES ('" + emp + "', '2025-01-01', 5200)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string html = site.Get("ReportFlex/LeaveAccrualReportSelsaRix.aspx");
                    string text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/LeaveAccrualReportSelsaRix.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlCompanyList", "DEMO" }, { "rdoReportType", "L" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("LEAVE ACCRUAL REPORT END January 2026", text);
                    Assert.Matches("\nS" + id + "\t\t[1-9][0-9.]*\t", text);
                    // The details: the employee's leave record of the month under his section.
                    text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/LeaveAccrualReportSelsaRix.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlCompanyList", "DEMO" }, { "rdoReportType", "L" }, { "btnExcelDetails", "btnExcelDetails" },
                    }));
                    Assert.Matches("202601\t" + emp + "\tAccrual Ng\tANNU\t14\t0\t0\t2\t", text);
                    // The bonus accrual at a factor of 1.5 months, by section and in details.
                    text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/LeaveAccrualReportSelsaRix.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlCompanyList", "DEMO" }, { "rdoReportType", "B" }, { "txtBonusFactor", "1.5" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("BONUS ACCRUAL REPORT END January 2026", text);
                    Assert.Matches("\nS" + id + "\t\t[1-9][0-9.]*\t", text);
                    text = WebSite.WorkbookText(site.PostBackForFile("ReportFlex/LeaveAccrualReportSelsaRix.aspx", html, new Dictionary<string, string>
                    {
                        { "ddlCompanyList", "DEMO" }, { "rdoReportType", "B" }, { "txtBonusFactor", "1.5" }, { "btnExcelDetails", "btnExcelDetails" },
                    }));
                    Assert.Matches("202601\t" + emp + "\tAccrual Ng\tS" + id + "\t.*\t5200\t[1-9][0-9.]*\t", text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // TORMENEX's suspense salary preview of 202601 for an employee whose pay change took effect inside the period
        // (16/01/2026, as X2E02's): the period list from that month to the period is the period alone, so the report
        // comes back listing 202601 unpaid at the new salary, and its Excel button sends the workbook.
        [Fact]
        public void SuspenseSalaryPreviewOfAPayChangeInsideThePeriodComesBack()
        {
            string emp = "SP" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = { "DELETE FROM EMP_PROS WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE) VALUES ('" + emp + "', 'Suspense Mid', 'DEMO', 'DEMO')",
                "INSERT INTO EMP_PROS (EMP_NO, CAREERID, IS_DELETE, NEW_SALARY, PAY_EFFECTIVE_DATE) VALUES ('" + emp + "', 1, '0', 3210, '20260116')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string report = site.Post("TORMENEX/SuspenseSalaryIndex.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "txtEmpNoFrom", emp }, { "txtEmpNoTo", emp }, { "btnPreview", "btnPreview" },
                    });
                    string text = Regex.Replace(Regex.Replace(report, "<[^>]*>", " "), "\\s+", " ");
                    Assert.Contains(emp + " 202601 3210", text);
                    Assert.Matches(emp + "\t.*202601\t.*3210", WebSite.WorkbookText(site.PostBackForFile("TORMENEX/SuspenseSalaryReport.aspx", report,
                        new Dictionary<string, string> { { "btnExportExcel", "btnExportExcel" } })));
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // TALRENIX Group Code Setup: a pay code typed in the grid's new line stays in the grid after Add, under the group code.
        [Fact]
        public void GroupCodeSetupAddKeepsTheTypedCode()
        {
            string allow = "AK" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            using (var site = new WebSite())
            {
                Assert.Contains("ePayrollMain.aspx", site.SignIn());
                string page = "ReportFlex/TALRENIX/GroupCodeSetup.aspx";
                string html = site.Get(page);
                Assert.Contains("value=\"GRC01\"", html);
                MatchCollection boxes = Regex.Matches(html, "name=\"([^\"]*txtAllowCode)\"");
                html = site.PostBack(page, html, new Dictionary<string, string>
                {
                    { "ddlGroupCode", "GRC01" }, { boxes[boxes.Count - 1].Groups[1].Value, allow }, { "btnAddMapping", "btnAddMapping" },
                });
                Assert.Matches("value=\"" + allow + "\" name=\"[^\"]*txtAllowCode\"", html);
            }
        }
    }
}
