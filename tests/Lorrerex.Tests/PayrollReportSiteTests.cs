using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;
using Lorrerex.eSolution.ePayroll.BAL;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The payroll report (019 ReportFlex/PayRollIndex) and the other ReportFlex report pages over HTTP on the started program (host/start.sh), signed in
    /// as ADMIN.
    /// </summary>
    public class PayrollReportSiteTests
    {
        // The payroll report (landscape, detail, no grouping, Excel) of the login period 202601, cycle E, for one
        // employee of a department and cost centre of his own: his pay items are listed with their amounts, and the
        // company total of each item and of each payment mode.
        [Fact]
        public void PayrollReportListsTheEmployeesPayOfThePeriod()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "PR" + id;
            string[] cleanup = SeedEmployeePaid(id);
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/PayRollIndex.aspx", Selection(id, "D", "L")));
                    Assert.Contains("PAYROLL REPORT (LANDSCAPE - DETAIL)", book);
                    Assert.Contains(emp + "\tBasic Salary\t3200\t", book);
                    Assert.Matches("BANKAMT\t+3200\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The payroll report's landscape summary (no grouping) of the same selection: the company total of each pay
        // item and payment mode, and the counts of the employees paid, their departments and the employees in
        // service in the period.
        [Fact]
        public void PayrollReportSummaryTotalsThePeriodsPayAndCountsTheStaff()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = SeedEmployeePaid(id);
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/PayRollIndex.aspx", Selection(id, "S", "L")));
                    Assert.Contains("PAYROLL REPORT (LANDSCAPE - SUMMARY)", book);
                    Assert.Contains("BASIC\tBasic Salary\t3200\t", book);
                    Assert.Matches("BANKAMT\t+3200\t", book);
                    Assert.Matches("EMPLOYEES PAID\t+1\t", book);
                    Assert.Matches("DEPARTMENTS\t+1\t", book);
                    Assert.Matches("EMPLOYEES IN SERVICE\t+1\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The landscape summary (no grouping) as MYADMIN after the seeded Malaysian run (MY00001 at RM4,000, MY00002 at
        // RM5,500, 202601/E): the company total of their basic pay, the two employees paid and in service.
        [Fact]
        public void PayrollReportSummaryListsTheSeededMalaysianRun()
        {
            using (new SeededPayRun("MYADMIN", "MY00001", "MY00002"))
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                string book = WorkbookText(PostFile(site, "ReportFlex/PayRollIndex.aspx", new Dictionary<string, string>
                {
                    { "ddlPeriod", "202601" }, { "ckbCycle1$0", "E" }, { "ddlFromEmployee", "MY00001" }, { "ddlToEmployee", "MY00002" },
                    { "ddlGroupby1", "" }, { "ddlGroupby2", "" }, { "ddlReportType", "S" }, { "ddlReportFormat", "L" }, { "btnExcelExport", "btnExcelExport" },
                }));
                Assert.Contains("PAYROLL REPORT (SUMMARY)", book);
                Assert.Matches("BASIC\t[^\t\n]*\t9500\t", book);
                Assert.Matches("EMPLOYEES PAID\t+2\t", book);
                Assert.Matches("EMPLOYEES IN SERVICE\t+2\t", book);
            }
        }

        // The landscape detail and summary grouped by department, the employee paid an allowance and a deduction as
        // well: the detail lists his pay beside his department and its description, each payment mode's total of the
        // department and the department's allowances and deductions; the summary counts the department's employees.
        [Fact]
        public void PayrollReportLandscapeGroupsThePayByDepartment()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "PR" + id, dep = "DP" + id, cst = "CP" + id;
            string[] cleanup = SeedEmployeePaid(id);
            try
            {
                Run("INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_FUND) VALUES ('AL" + id + "', '2026', 'Transport', 'F')",
                    "INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_FUND) VALUES ('DD" + id + "', '2026', 'Loan', 'F')",
                    "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, COSTCENTER, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', '" + dep + "', '" + cst + "', 'AL" + id + "', 'ALLOW', 150, 0)",
                    "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, COSTCENTER, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', '" + dep + "', '" + cst + "', 'DD" + id + "', 'ALLOW', -40, 0)");
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    Dictionary<string, string> fields = Selection(id, "D", "L");
                    fields["ddlGroupby1"] = "DEPARTMENT";
                    string book = WorkbookText(PostFile(site, "ReportFlex/PayRollIndex.aspx", fields));
                    Assert.Contains("PAYROLL REPORT (LANDSCAPE - DETAIL)", book);
                    Assert.Contains("DP" + id + "(Payroll dept)\tPR" + id + "\tBasic Salary\t3200\t", book);
                    Assert.Contains("DP" + id + "\tPayroll dept\tBANKAMT\t3200\t", book);
                    Assert.Contains("DP" + id + "(Payroll dept)\tTransport\t150\tLoan\t-40\t", book);
                    fields["ddlReportType"] = "S";
                    book = WorkbookText(PostFile(site, "ReportFlex/PayRollIndex.aspx", fields));
                    Assert.Contains("PAYROLL REPORT (LANDSCAPE - SUMMARY)", book);
                    Assert.Contains("DP" + id + "\tPayroll dept\t1\t", book);
                }
            }
            finally
            {
                Run(cleanup);
                Run("DELETE FROM ALLOWNCE WHERE ALLOW_CODE IN ('AL" + id + "', 'DD" + id + "')");
            }
        }

        // The landscape detail grouped by department and then cost centre: each of the employee's pay items beside
        // both his groups with their descriptions, and each payment mode's total of the cost centre in the department.
        [Fact]
        public void PayrollReportLandscapeGroupsThePayByDepartmentAndCostCentre()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = SeedEmployeePaid(id);
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    Dictionary<string, string> fields = Selection(id, "D", "L");
                    fields["ddlGroupby1"] = "DEPARTMENT";
                    fields["ddlGroupby2"] = "COSTCENTRE";
                    string book = WorkbookText(PostFile(site, "ReportFlex/PayRollIndex.aspx", fields));
                    Assert.Contains("PAYROLL REPORT (LANDSCAPE - DETAIL)", book);
                    Assert.Contains("DP" + id + "(Payroll dept)\tPR" + id + "\tBasic Salary\t3200\t\t\tCP" + id + "(Payroll cost centre)\t", book);
                    Assert.Contains("DP" + id + "\tPayroll dept\tBANKAMT\t3200\tCP" + id + "\tPayroll cost centre\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The payroll report's portrait summary grouped by department (the report type is changed first, as the
        // list posts back, then the portrait layout chosen): the employee's pay of the period by its kind beside his
        // department and its description, the department's employee count and the company total.
        [Fact]
        public void PayrollReportPortraitSummaryListsThePayByDepartment()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = SeedEmployeePaid(id);
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string page = site.Post("ReportFlex/PayRollIndex.aspx", new Dictionary<string, string>
                    {
                        { "__EVENTTARGET", "ddlReportType" }, { "ddlPeriod", "202601" }, { "ddlReportType", "S" },
                    });
                    Assert.Contains("PORTRAIT", page);
                    Dictionary<string, string> fields = Selection(id, "S", "P");
                    fields["ddlGroupby1"] = "DEPARTMENT";
                    string book = WorkbookText(PostFile(site, "ReportFlex/PayRollIndex.aspx", fields, page));
                    Assert.Contains("PAYROLL REPORT (PORTRAIT - SUMMARY)", book);
                    Assert.Contains("DP" + id + "\tPayroll dept\tPR" + id + "\tPayroll Lim PR" + id + "\t3200\t", book);
                    Assert.Contains("DP" + id + "\tEMPLOYEES\t1\t", book);
                    Assert.Matches("COMPANY TOTAL\t+3200\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The portrait detail grouped by department: the employee's pay by its kind in his department.
        [Fact]
        public void PayrollReportPortraitDetailListsTheEmployeeInHisDepartment()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = SeedEmployeePaid(id);
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    Dictionary<string, string> fields = Selection(id, "D", "P");
                    fields["ddlGroupby1"] = "DEPARTMENT";
                    string book = WorkbookText(PostFile(site, "ReportFlex/PayRollIndex.aspx", fields));
                    Assert.Contains("PAYROLL REPORT (PORTRAIT - DETAIL)", book);
                    Assert.Contains("DP" + id + "\tPayroll dept\tPR" + id + "\tPayroll Lim PR" + id + "\t3200\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The portrait summary grouped by department and then cost centre: the employee's pay beside both his groups
        // and their descriptions, and the employee count of the cost centre within the department.
        [Fact]
        public void PayrollReportPortraitSummaryGroupsByDepartmentAndCostCentre()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = SeedEmployeePaid(id);
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string page = site.Post("ReportFlex/PayRollIndex.aspx", new Dictionary<string, string>
                    {
                        { "__EVENTTARGET", "ddlReportType" }, { "ddlPeriod", "202601" }, { "ddlReportType", "S" },
                    });
                    Assert.Contains("PORTRAIT", page);
                    Dictionary<string, string> fields = Selection(id, "S", "P");
                    fields["ddlGroupby1"] = "DEPARTMENT";
                    fields["ddlGroupby2"] = "COSTCENTRE";
                    string book = WorkbookText(PostFile(site, "ReportFlex/PayRollIndex.aspx", fields, page));
                    Assert.Contains("DP" + id + "\tPayroll dept\tPR" + id + "\tPayroll Lim PR" + id + "\t3200\t", book);
                    Assert.Matches("\tCP" + id + "\tPayroll cost centre\t\n", book);
                    Assert.Matches("DP" + id + "\tEMPLOYEES\t1\t+CP" + id + "\tPayroll cost centre\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The detail layout Malaysia lists as "LANDSCAPE 2" (value P, the portrait loads) grouped by department, signed
        // in to a Malaysian payroll profile: the Malaysian path loads each department's and the company's EPF/SOCSO
        // contributions (PayrollReport_Portrait_GetContribution,
        // _GetCompanyTotalContribution, _GetTotalContribution) beside the allowances and deductions; the report comes
        // out with the employee's pay in his department and the company total (the report stopped on a Contribution
        // table with no GB1 column while the loads were missing).
        [Fact]
        public void PayrollReportLandscape2DetailRunsForAMalaysianProfile()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "PR" + id, dep = "DP" + id, cst = "CP" + id;
            string[] cleanup = SeedEmployeePaid(id);
            string[] user = SeedCountryUser(id, "MALAYSIA");
            try
            {
                Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, COSTCENTER, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', '" + dep + "', '" + cst + "', 'EPF_EMP', 'WAGES', -352, 416)",
                    "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, COSTCENTER, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', '" + dep + "', '" + cst + "', 'SOCSO_EMP', 'WAGES', -15.75, 55.15)");
                Assert.Equal(dep + " EPF EMPLOYEE 352|" + dep + " EPF EMPLOYER 416|" + dep + " SOCSO EMPLOYEE 15.75|" + dep + " SOCSO EMPLOYER 55.15", Rows(
                    "EXEC PayrollReport_Portrait_GetContribution @FromEmployee = '" + emp + "', @ToEmployee = '" + emp + "', @Period = '202601', @Cycle = 'E', @Code1 = 'EMPSERV.DEPARTMENT', @CodeType1 = 'DEP'"));
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Start#2026", "U" + id));
                    Dictionary<string, string> fields = Selection(id, "D", "P");
                    fields["ddlGroupby1"] = "DEPARTMENT";
                    string book = WorkbookText(PostFile(site, "ReportFlex/PayRollIndex.aspx", fields));
                    Assert.Contains("PAYROLL REPORT (DETAIL)", book);
                    Assert.Contains(dep + "\tPayroll dept\t" + emp + "\tPayroll Lim " + emp + "\t3200\t", book);
                    // Grouped by department and cost centre, the contributions come by the first grouping
                    // (PayrollReport_Portrait_GetContribution_GroupBy).
                    fields["ddlGroupby2"] = "COSTCENTRE";
                    book = WorkbookText(PostFile(site, "ReportFlex/PayRollIndex.aspx", fields));
                    Assert.Contains(dep + "\tPayroll dept\t" + emp + "\tPayroll Lim " + emp + "\t3200\t", book);
                }
            }
            finally
            {
                Run(cleanup);
                Run(user);
            }
        }

        // The same layout ("LANDSCAPE 2", value P) grouped by department, signed in to an Indonesian payroll profile:
        // each BPJS share of the department (PayrollReport_Landscape2_GetContribution) stands beside its allowances and
        // deductions, and each share's company total (_Landscape2_GetCompanyTotalContribution) beside the company's.
        [Fact]
        public void PayrollReportLandscape2DetailListsTheBpjsSharesForAnIndonesianProfile()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "PR" + id, dep = "DP" + id, cst = "CP" + id;
            string[] cleanup = SeedEmployeePaid(id);
            string[] user = SeedCountryUser(id, "INDONESIA");
            try
            {
                Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, COSTCENTER, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', '" + dep + "', '" + cst + "', 'JHT', 'WAGES', -64, 118.4)",
                    "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, COSTCENTER, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', '" + dep + "', '" + cst + "', 'JKN', 'WAGES', -32, 128)");
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Start#2026", "U" + id));
                    Dictionary<string, string> fields = Selection(id, "D", "P");
                    fields["ddlGroupby1"] = "DEPARTMENT";
                    string book = WorkbookText(PostFile(site, "ReportFlex/PayRollIndex.aspx", fields));
                    Assert.Contains("PAYROLL REPORT (LANDSCAPE 2 - DETAIL)", book);
                    Assert.Contains(dep + "\tPayroll dept\t" + emp + "\tPayroll Lim " + emp + "\t3200\t", book);
                    Assert.Matches(dep + "\t+JHT EMPLOYEE\t64\t", book);
                    Assert.Matches(dep + "\t+JHT EMPLOYER\t118.4\t", book);
                    Assert.Matches("\t+JKN EMPLOYER\t128\t", book);
                }
            }
            finally
            {
                Run(cleanup);
                Run(user);
            }
        }

        // The cost centre allocation report (ReportFlex/CostCenterAllocationReport, portrait summary grouped by cost
        // centre, Excel): the employee's pay of the period spread over the cost centres his COSTCTR rows give him
        // (60% and 40% of 3200), each share under its cost centre with the share and the cost centre's employee count;
        // grouped by cost centre and department, each share also beside his department; the detail lists him under each.
        [Fact]
        public void CostCentreAllocationReportSpreadsThePayOverTheEmployeesCostCentres()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "PR" + id, dep = "DP" + id, cst = "CP" + id, cst2 = "CQ" + id;
            string[] cleanup = SeedEmployeePaid(id);
            try
            {
                Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + cst2 + "', 'Second cost centre', 'CST')",
                    "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, COSTCENTER, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', '" + dep + "', '" + cst + "', 'NETT_WAGE', 'WAGES', 3200, 0)",
                    "INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE, DEPARTMENT) VALUES ('" + emp + "', '202601', 60, '" + cst + "', '" + dep + "')",
                    "INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE, DEPARTMENT) VALUES ('" + emp + "', '202601', 40, '" + cst2 + "', '" + dep + "')");
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/CostCenterAllocationReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ckbCycle1$0", "E" }, { "ddlFromEmployee", emp }, { "ddlToEmployee", emp },
                        { "ddlDepartmentFrom", dep }, { "ddlDepartmentTo", dep }, { "ddlCostCentreFrom", cst }, { "ddlCostCentreTo", cst2 },
                        { "ddlGroupby1", "CST" }, { "ddlGroupby2", "" }, { "ddlReportType", "S" }, { "ddlReportFormat", "1" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("COST CENTRE REPORT (PORTRAIT - SUMMARY)", book);
                    Assert.Contains(cst + "(Payroll cost centre)\t60\t" + emp + "\tPayroll Lim " + emp + "\t1920\t", book);
                    Assert.Contains(cst2 + "(Second cost centre)\t40\t" + emp + "\tPayroll Lim " + emp + "\t1280\t", book);
                    Assert.Contains(cst2 + "(Second cost centre)\tEMPLOYEES\t1\t", book);
                    // Grouped by cost centre and then department: each share beside the employee's department as well.
                    book = WorkbookText(PostFile(site, "ReportFlex/CostCenterAllocationReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ckbCycle1$0", "E" }, { "ddlFromEmployee", emp }, { "ddlToEmployee", emp },
                        { "ddlDepartmentFrom", dep }, { "ddlDepartmentTo", dep }, { "ddlCostCentreFrom", cst }, { "ddlCostCentreTo", cst2 },
                        { "ddlGroupby1", "CST" }, { "ddlGroupby2", "DEP" }, { "ddlReportType", "S" }, { "ddlReportFormat", "1" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains(cst2 + "(Second cost centre)\t" + dep + "(Payroll dept)\t" + emp + "\tPayroll Lim " + emp + "\t1280\t", book);
                    Assert.Contains(cst + "(Payroll cost centre)\t" + dep + "(Payroll dept)\tEMPLOYEES\t1\t", book);
                    // The detail by cost centre lists the employee under each cost centre of his as well.
                    book = WorkbookText(PostFile(site, "ReportFlex/CostCenterAllocationReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ckbCycle1$0", "E" }, { "ddlFromEmployee", emp }, { "ddlToEmployee", emp },
                        { "ddlDepartmentFrom", dep }, { "ddlDepartmentTo", dep }, { "ddlCostCentreFrom", cst }, { "ddlCostCentreTo", cst2 },
                        { "ddlGroupby1", "CST" }, { "ddlGroupby2", "" }, { "ddlReportType", "D" }, { "ddlReportFormat", "1" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("COST CENTRE REPORT (PORTRAIT - DETAIL)", book);
                    Assert.Contains(cst2 + "(Second cost centre)\t40\t" + emp + "\tPayroll Lim " + emp + "\t1280\t", book);
                    Assert.Contains(cst2 + "(Second cost centre)\t40\t" + emp + "\tPayroll Lim " + emp + "\t\t", book);
                }
            }
            finally
            {
                Run(cleanup);
                Run("DELETE FROM COSTCTR WHERE EMPCODE = '" + emp + "'", "DELETE FROM CODE WHERE CODE = '" + cst2 + "'");
            }
        }

        // The labour costing report (ReportFlex/LabourCostingReport, Excel) of January 2026 for one employee of his
        // own department: his timesheet's job line is listed with its job, hours and cost, normal hours at his
        // EMPMISC NUMERIC1 rate plus OT2 hours at NUMERIC2 (8 x 12.5 + 2 x 18.75 = 137.5), and his day rate 1.
        [Fact]
        public void LabourCostingReportPricesTheEmployeesJobHours()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "LC" + id, dep = "DL" + id;
            string[] cleanup =
            {
                "DELETE FROM TMS_TRANS_JOB WHERE EMP_NO = '" + emp + "'", "DELETE FROM TMS_TRANS WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPMISC WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM CODE WHERE CODE = '" + dep + "'",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + dep + "', 'Labour dept', 'DEP', 1)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE, DEPARTMENT_CODE) VALUES ('" + emp + "', 'Labour Lim " + emp + "', 'DEMO', 'DEMO', '2015-03-01', '" + dep + "')",
                "INSERT INTO EMPMISC (EMP_NO, NUMERIC1, NUMERIC2, NUMERIC5) VALUES ('" + emp + "', 12.5, 18.75, 30)",
                "INSERT INTO TMS_TRANS ([DATE], EMP_NO, NM_HRS, WK_HRS) VALUES ('2026-01-13', '" + emp + "', 8, 10)",
                "INSERT INTO TMS_TRANS_JOB ([DATE], EMP_NO, JOB_NO, ACTIVITY_NO, TASK_NO, WK_HRS, NM_HRS, _OT2, _DR1) VALUES ('2026-01-13', '" + emp + "', 'J" + id + "', 'A1', 'T1', 10, 8, 2, 1)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/LabourCostingReport.aspx", new Dictionary<string, string>
                    {
                        { "txtFromDate", "01/01/2026" }, { "txtToDate", "31/01/2026" }, { "mtsddlEmployee$txtValue", emp },
                        { "mtsddlDepartment$txtValue", dep }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("LABOUR COST REPORT", book);
                    Assert.Contains("PAYROLL SGP\tJan2026\t13-Jan-2026\t13-Jan-2026\t" + emp + "\tSINGAPORE ADMIN\tJ" + id + "\tA1\tT1\t10\t137.5\tLabour Lim " + emp + "\t30\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The leave costing report, landscape (ReportFlex/LeaveCostingReport_Landscape, format 1 grouped by department,
        // B/F leave included, Excel): the employee's annual leave of the login month (EMP_LVTX) is listed under his
        // department, its balance of 15 days valued at his daily rate (2600 x 12 / 52 / 5 = 120: 1800) and the employer
        // CPF on it at his CPF rate of the period (17%: 306).
        [Fact]
        public void LeaveCostingLandscapeValuesTheEmployeesLeaveBalanceByDepartment()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "LX" + id, dep = "DX" + id;
            string[] cleanup =
            {
                "DELETE FROM CPFTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMP_LVTX WHERE EMPCODE = '" + emp + "'",
                "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM CODE WHERE CODE = '" + dep + "'",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + dep + "', 'Landscape dept', 'DEP')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, DOB, HIRED_DATE, DAY_WORK_PERWEEK) VALUES ('" + emp + "', 'Landscape Ng " + emp + "', 'DEMO', 'DEMO', '1985-02-01', '2016-04-01', 5)",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, DEPARTMENT) VALUES ('" + emp + "', '202601', 'DEMO', 2600, '" + dep + "')",
                "INSERT INTO EMP_LVTX (EMPCODE, LEAVE_CODE, [YEAR], [MONTH], TXBF, TXENTITLE, TXTAKE, TXBALANCE) VALUES ('" + emp + "', 'ANNU', '2026', '01', 3, 14, -2, 15)",
                "INSERT INTO CPFTRX (EMPCODE, PERIOD, CPF_RATE_ER) VALUES ('" + emp + "', '202601', 17)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/LeaveCostingReport_Landscape.aspx", new Dictionary<string, string>
                    {
                        { "ddlFirstGroup", "DEP" }, { "ddlSecondGroup", "" }, { "ddlReportFormat", "1" }, { "ddlOrderBy", "EMP_NO" },
                        { "chkIncludeBFLeave", "on" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("LEAVE COSTING REPORT", book);
                    Assert.Contains(dep + "\tLandscape dept\t" + emp + "\tLandscape Ng " + emp + "\t2600\t120\t3\t14\t-2\t15\t1800\t306\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The leave costing report's format 3 (ReportFlex/LeaveCostingIndex, detail by department, annual leave, daily rate
        // by days worked a week, Excel): the employee's annual leave of the login month is listed under his department
        // with each figure valued at his daily rate (2600 x 12 / 52 / 5 = 120): 3 days brought forward 360, 1.5 earned
        // 180, 2 taken (16 hours of his 8-hour day) 240, 2.5 carried forward 300.
        [Fact]
        public void LeaveCostingFormat3ValuesTheEmployeesLeaveOfTheMonth()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "LF" + id, dep = "DF" + id;
            string[] cleanup =
            {
                "DELETE FROM EMP_LVTX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM CODE WHERE CODE = '" + dep + "'",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + dep + "', 'Format dept', 'DEP')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, DOB, HIRED_DATE, DAY_WORK_PERWEEK, DEPARTMENT_CODE) VALUES ('" + emp + "', 'Format Tan " + emp + "', 'DEMO', 'DEMO', '1985-02-01', '2016-04-01', 5, '" + dep + "')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, DEPARTMENT) VALUES ('" + emp + "', '202601', 'DEMO', 2600, '" + dep + "')",
                "INSERT INTO EMP_LVTX (EMPCODE, LEAVE_CODE, [YEAR], [MONTH], TXBF2, TXENTITLE, TXTAKE, TXBALANCE) VALUES ('" + emp + "', 'ANNU', '2026', '01', 3, 1.5, 2, 2.5)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/LeaveCostingIndex.aspx", new Dictionary<string, string>
                    {
                        { "mtsddlLeaveType$txtValue", "ANNU" }, { "mtsddlDepartment$txtValue", dep }, { "ddlFirstGroup", "DEP" },
                        { "ddlSecondGroup", "" }, { "ddlThirdGroup", "EMP_NO" }, { "ddlFormula", "1" }, { "ddlReportType", "D" },
                        { "ddlReportFormat", "3" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("LEAVE COSTING REPORT", book);
                    Assert.Contains(dep + "Format dept\t" + emp + "\tFormat Tan " + emp + "\tANNU\t2600\t120\t3\t360\t1.5\t1.5\t180\t2\t2\t16\t240\t2.5\t300\t", book);

                    // The preview button hands the selection on to LeaveCostingReport, which shows the report (format 1) in the page.
                    string preview = site.Post("ReportFlex/LeaveCostingIndex.aspx", new Dictionary<string, string>
                    {
                        { "mtsddlLeaveType$txtValue", "ANNU" }, { "mtsddlDepartment$txtValue", dep }, { "ddlFirstGroup", "DEP" },
                        { "ddlSecondGroup", "" }, { "ddlThirdGroup", "EMP_NO" }, { "ddlFormula", "1" }, { "ddlReportType", "D" },
                        { "ddlReportFormat", "1" }, { "btnPreview", "Preview Report" },
                    });
                    Assert.Contains("Format Tan " + emp, preview);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The leave costing report's format 1 (ReportFlex/LeaveCostingIndex, detail by department, annual leave, Excel):
        // the employee's balance of the login month (2.5 days at 120 a day: 300) with the employer CPF on it at his CPF
        // rate of the period (17%: 51), their total (351) and its average a month so far (January: 351), and the
        // company total of the same.
        [Fact]
        public void LeaveCostingFormat1AddsTheEmployerCpfToTheLeaveBalance()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "LO" + id, dep = "DO" + id;
            string[] cleanup =
            {
                "DELETE FROM CPFTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMP_LVTX WHERE EMPCODE = '" + emp + "'",
                "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM CODE WHERE CODE = '" + dep + "'",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + dep + "', 'Format one dept', 'DEP')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, DOB, HIRED_DATE, DAY_WORK_PERWEEK, DEPARTMENT_CODE) VALUES ('" + emp + "', 'Format Ong " + emp + "', 'DEMO', 'DEMO', '1985-02-01', '2016-04-01', 5, '" + dep + "')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, DEPARTMENT) VALUES ('" + emp + "', '202601', 'DEMO', 2600, '" + dep + "')",
                "INSERT INTO EMP_LVTX (EMPCODE, LEAVE_CODE, [YEAR], [MONTH], TXBF2, TXENTITLE, TXTAKE, TXBALANCE) VALUES ('" + emp + "', 'ANNU', '2026', '01', 3, 1.5, 2, 2.5)",
                "INSERT INTO CPFTRX (EMPCODE, PERIOD, CPF_RATE_ER) VALUES ('" + emp + "', '202601', 17)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/LeaveCostingIndex.aspx", new Dictionary<string, string>
                    {
                        { "mtsddlLeaveType$txtValue", "ANNU" }, { "mtsddlDepartment$txtValue", dep }, { "ddlFirstGroup", "DEP" },
                        { "ddlSecondGroup", "" }, { "ddlThirdGroup", "EMP_NO" }, { "ddlFormula", "1" }, { "ddlReportType", "D" },
                        { "ddlReportFormat", "1" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains(dep + "Format one dept\t" + emp + "\tFormat Ong " + emp + "\tAnnual Leave\t120\t1.5\t2\t2.5\t300\t51\t351\t351\t", book);
                    Assert.Contains("TOTAL\t2.5\t300\t51\t351\t351\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The leave costing report's format 2 (ReportFlex/LeaveCostingIndex, summary by department, annual leave, Excel):
        // the month's movement of the department's annual leave at 120 a day: 3 days brought forward (360), 1.5 earned
        // (180), 2 taken (240) and 2.5 carried forward (300), with the salary, and the company total.
        [Fact]
        public void LeaveCostingFormat2ShowsTheMonthsLeaveMovementByDepartment()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "LM" + id, dep = "DM" + id;
            string[] cleanup =
            {
                "DELETE FROM EMP_LVTX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM CODE WHERE CODE = '" + dep + "'",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + dep + "', 'Format two dept', 'DEP')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, DOB, HIRED_DATE, DAY_WORK_PERWEEK, DEPARTMENT_CODE) VALUES ('" + emp + "', 'Format Lee " + emp + "', 'DEMO', 'DEMO', '1985-02-01', '2016-04-01', 5, '" + dep + "')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, DEPARTMENT) VALUES ('" + emp + "', '202601', 'DEMO', 2600, '" + dep + "')",
                "INSERT INTO EMP_LVTX (EMPCODE, LEAVE_CODE, [YEAR], [MONTH], TXBF2, TXENTITLE, TXTAKE, TXBALANCE) VALUES ('" + emp + "', 'ANNU', '2026', '01', 3, 1.5, 2, 2.5)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/LeaveCostingIndex.aspx", new Dictionary<string, string>
                    {
                        { "mtsddlLeaveType$txtValue", "ANNU" }, { "mtsddlDepartment$txtValue", dep }, { "ddlFirstGroup", "DEP" },
                        { "ddlSecondGroup", "" }, { "ddlThirdGroup", "EMP_NO" }, { "ddlFormula", "1" }, { "ddlReportType", "S" },
                        { "ddlReportFormat", "2" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains(dep + "Format two dept\tAnnual Leave\t2600\t1.5\t3\t360\t1.5\t180\t2\t240\t2.5\t300\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The leave costing report's B/F accrual (ReportFlex/LeaveCostingIndex format 4, detail by department, Excel): the
        // annual leave the employee brought into the year (3 days at 120 a day: 360), the employer CPF on it at his CPF
        // rate of the period (17%: 61) and their total (421).
        [Fact]
        public void LeaveCostingBfAccrualValuesTheLeaveBroughtForward()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "LB" + id, dep = "DB" + id;
            string[] cleanup =
            {
                "DELETE FROM CPFTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMP_LVTX WHERE EMPCODE = '" + emp + "'",
                "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM CODE WHERE CODE = '" + dep + "'",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + dep + "', 'Accrual dept', 'DEP')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, DOB, HIRED_DATE, DAY_WORK_PERWEEK, DEPARTMENT_CODE) VALUES ('" + emp + "', 'Accrual Goh " + emp + "', 'DEMO', 'DEMO', '1985-02-01', '2016-04-01', 5, '" + dep + "')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, DEPARTMENT) VALUES ('" + emp + "', '202601', 'DEMO', 2600, '" + dep + "')",
                "INSERT INTO EMP_LVTX (EMPCODE, LEAVE_CODE, [YEAR], [MONTH], TXBF2, TXENTITLE, TXTAKE, TXBALANCE) VALUES ('" + emp + "', 'ANNU', '2026', '01', 3, 1.5, 2, 2.5)",
                "INSERT INTO CPFTRX (EMPCODE, PERIOD, CPF_RATE_ER) VALUES ('" + emp + "', '202601', 17)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/LeaveCostingIndex.aspx", new Dictionary<string, string>
                    {
                        { "mtsddlLeaveType$txtValue", "ANNU" }, { "mtsddlDepartment$txtValue", dep }, { "ddlFirstGroup", "DEP" },
                        { "ddlSecondGroup", "" }, { "ddlThirdGroup", "EMP_NO" }, { "ddlFormula", "1" }, { "ddlReportType", "D" },
                        { "ddlReportFormat", "4" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("LEAVE B/F ACCRUAL REPORT", book);
                    Assert.Contains(dep + "\t" + emp + "\tAccrual Goh " + emp + "\t" + dep + "Accrual dept\t3\t360\t61\t421\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The leave and bonus accrual report (ReportFlex/LeavAndBonuAccrualRpt, the MELRETRA accrual of LeaveCostBAL)
        // for the employee of a department, cost centre and employee chosen: his annual leave of the year so far
        // (1 of 14 days earned in January, 1 taken, 2 brought forward: 2 left, at 2600 x 12 / 260 = 120 a day, 240)
        // and his bonus (EMPMISC NUMERIC1 10% of 12 months' 2600 = 3120 a year, 100% accrued over January's 31 days).
        [Fact]
        public void LeaveAndBonusAccrualReportValuesTheEmployeesLeaveAndBonusOfTheYear()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "LA" + id, dep = "DA" + id, cst = "CA" + id;
            string[] cleanup =
            {
                "DELETE FROM EMPMISC WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMP_LVTX WHERE EMPCODE = '" + emp + "'",
                "DELETE FROM EMP_PROS WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM CODE WHERE CODE IN ('" + dep + "', '" + cst + "')",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + dep + "', 'Accrual dept', 'DEP', 1)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + cst + "', 'Accrual cost centre', 'CST', 1)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE, COMPANY_CODE, DEPARTMENT_CODE, COST_CENTRE_CODE, PAY_GROUP, DOB, HIRED_DATE) VALUES ('" + emp + "', 'Accrual Teo " + emp + "', 'S7654321D', 'DEMO', 'DEMO', '" + dep + "', '" + cst + "', 'STD', '1985-02-01', '2016-04-01')",
                "INSERT INTO EMP_PROS (EMP_NO, PAY_EFFECTIVE_DATE, NEW_SALARY, CAREERID) VALUES ('" + emp + "', '2020-01-01', 2600, 1)",
                "INSERT INTO EMP_LVTX (EMPCODE, LEAVE_CODE, [YEAR], [MONTH], [DESC], TXTOTAL, TXBF2, TXTAKE, TXFORFEIT, TXADJU) VALUES ('" + emp + "', 'ANNU', '2026', '01', 'Jan/2026', 14, 2, 1, 0, 0)",
                "INSERT INTO EMPMISC (EMP_NO, NUMERIC1, NUMERIC2) VALUES ('" + emp + "', 10, 100)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/LeavAndBonuAccrualRpt.aspx", new Dictionary<string, string>
                    {
                        { "mtsddlDepartment$txtValue", dep }, { "mtsddlCostCentre$txtValue", cst }, { "mtsddlEmployee$txtValue", emp },
                        { "btnGenerate", "btnGenerate" },
                    }));
                    Assert.Contains("LEAVE ACCRUAL REPORT FOR END January 2026", book);
                    Assert.Contains(emp + "\tAccrual Teo " + emp + "\t", book);
                    Assert.Contains("Accrual cost centre\t2600\t2\t14\t1\t1\t0\t0\t2\t240\t0\t", book);
                    Assert.Contains("\tSTD\tAccrual cost centre\t2600\t10\t100\t31\t3120\t264.98", book);
                    Assert.Contains("Accrual cost centre (" + cst + ")\t3120\t2600\t0\t264.98", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The customised pay variance (ReportFlex/CustomizeReport/PayVarianceIndex_Customize, Excel) of the login period
        // 202601 against 202512, final runs: the employee's basic pay (3000 to 3200) and his CPF split into the employee
        // (600 to 640) and employer shares (510 to 544), each with both months and the change.
        [Fact]
        public void CustomisedPayVarianceSplitsTheCpfIntoItsShares()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "PR" + id;
            string[] cleanup = SeedEmployeePaid(id);
            try
            {
                Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202512', 'E', '" + emp + "', 'DEMO', 'BASIC', 'WAGES', 3000, 0)",
                    "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202512', 'E', '" + emp + "', 'DEMO', 'CPFEMP', 'WAGES', -600, 510)",
                    "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'CPFEMP', 'WAGES', -640, 544)",
                    "UPDATE P_HTRX SET TRIAL_RUN = 'F' WHERE EMPCODE = '" + emp + "'");
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/CustomizeReport/PayVarianceIndex_Customize.aspx", new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "ckbFullMonth", "on" }, { "btnNewExcel", "btnNewExcel" },
                    }));
                    Assert.Contains(emp + "\tPayroll Lim " + emp + "\tCP" + id + "\tPayroll cost centre\t", book);
                    Assert.Contains("\tBASIC\tBasic Pay\t3000\t3200\t200\t", book);
                    Assert.Contains("\tCPFEMPE\tEmployee CPF\t-600\t-640\t-40\t", book);
                    Assert.Contains("\tCPFEMPER\tEmployer CPF\t510\t544\t34\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // Career Progression (Report/WebRptCareerProg) as it opens, exported to Excel over the seeded career
        // codes (category PRO, NEW to TRANSFER): the workbook comes back with the company's heading.
        [Fact]
        public void CareerProgressionExportOpensOverTheSeededCareerCodes()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("ePayrollMain.aspx", site.SignIn());
                const string path = "Report/WebRptCareerProg.aspx";
                string page = site.Get(path);
                var fields = new Dictionary<string, string> { { "btnExportExcel", "btnExportExcel" } };
                foreach (string list in new[] { "ddlFromEmployee", "ddlToEmployee", "DDLCodeFrom", "DDLCodeTo", "DDLDeptFrom", "DDLDeptTo", "DDLGroup1", "DDLGroup2", "DDLGroup3", "DDLPrintBy" })
                {
                    MatchCollection options = Regex.Matches(Regex.Match(page, "<select[^>]*name=\"" + list + "\".*?</select>", RegexOptions.Singleline).Value, "<option[^>]*value=\"([^\"]*)\"");
                    if (options.Count > 0) fields[list] = System.Net.WebUtility.HtmlDecode(options[list.EndsWith("To") ? options.Count - 1 : 0].Groups[1].Value);
                }
                Assert.Equal("NEW", fields["DDLCodeFrom"]);
                Assert.Contains("Demo Company Pte Ltd", WorkbookText(PostFile(site, path, fields, page)));
            }
        }

        // Payroll Summary (ReportFlex/PayrollSummaryReport) of 202601 for all departments and employees lists
        // the seeded RPS00001 (department NONE) with his basic pay 3200 and nett 2680.
        [Fact]
        public void PayrollSummaryListsTheSeededSingaporeEmployeesPay()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("ePayrollMain.aspx", site.SignIn());
                string book = WorkbookText(PostFile(site, "ReportFlex/PayrollSummaryReport.aspx", new Dictionary<string, string>
                {
                    { "ddlPeriod", "202601" }, { "ckbCycle1$0", "E" }, { "ddlGroupby1", "DEP" }, { "ddlGroupby2", "" },
                    { "mtsddlCompany$txtValue", "DEMO" }, { "mtsddlDepartment$txtValue", "All" }, { "mtsddlEmployee$txtValue", "All" },
                    { "ddlReportType", "D" }, { "btnExportExcel", "btnExportExcel" },
                }));
                Assert.Contains("\nRPS00001\tTAY PEI SHAN\t\n3200\t2680\t", book);
            }
        }

        // Payment Variance's preview (ReportFlex/PaymentVarianceIndex, by employee, All ticked) of 202512 to
        // 202601 lists DEMO's paid employees and none of the other companies' (ID00001 of IDDEMO, paid by the test).
        [Fact]
        public void PaymentVariancePreviewWithAllListsTheCompanysEmployeesOnly()
        {
            Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, TRIAL_RUN) VALUES ('202601', 'E', 'ID00001', 'IDDEMO', 'BASIC', 'WAGES', 8000000, 0, 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    const string path = "ReportFlex/PaymentVarianceIndex.aspx";
                    string page = site.Get(path);
                    string preview = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", "202512" }, { "ddlPeriodTo", "202601" }, { "mtsddlEmployee$txtValue", "All" },
                        { "mtsddlDepartment$txtValue", "All" }, { "ckbFullMonth", "on" }, { "radioBLPrintBy", "E" }, { "btnPreview", "btnPreview" },
                    });
                    string book = WorkbookText(PostFile(site, "ReportFlex/PaymentVarianceReport.aspx", new Dictionary<string, string> { { "btnExportExcel", "btnExportExcel" } }, preview));
                    Assert.Contains("RPS00001", book);
                    Assert.DoesNotContain("ID00001", book);
                }
            }
            finally
            {
                Run("DELETE FROM P_HTRX WHERE EMPCODE = 'ID00001' AND PERIOD = '202601' AND COMPANY = 'IDDEMO' AND PAYCODE = 'BASIC'");
            }
        }

        // Common Law (ReportFlex/CommonLawReport) prints its heading with the login period's month.
        [Fact]
        public void CommonLawReportHeadingNamesTheMonth()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("ePayrollMain.aspx", site.SignIn());
                string book = WorkbookText(PostFile(site, "ReportFlex/CommonLawReport.aspx", new Dictionary<string, string>
                {
                    { "mtsddlCompany$txtValue", "DEMO" }, { "ddlHeaderName", "Common Law Report" }, { "btnExcel", "btnExcel" },
                }));
                Assert.Contains("AS AT JANUARY 2026", book.ToUpper());
            }
        }

        // Leave Attendance's summary (ReportFlex/Leave/LeaveAttendance, print option S) comes back as a workbook.
        [Fact]
        public void LeaveAttendanceSummaryComesBackAsAWorkbook()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("ePayrollMain.aspx", site.SignIn());
                const string path = "ReportFlex/Leave/LeaveAttendance.aspx";
                string book = WorkbookText(PostFile(site, path, new Dictionary<string, string>
                {
                    { "ddlLvCodeFrom", "ANNU" }, { "ddlLvCodeTo", "ANNU" }, { "ddlDepFrom", "GEN" }, { "ddlDepTo", "NONE" },
                    { "rblPrintOption", "S" }, { "btnExportExcel", "btnExportExcel" },
                }));
                Assert.Contains("LEAVE ATTENDANCE REPORT", book);
            }
        }

        // The Exception Report (ReportFlex/ExceptionReport) of 202601, all codes: the seeded IRS00001 (BASIC
        // 5000, no nett wage line; occupation ACCOUNTANT, category LOCAL) is listed.
        [Fact]
        public void ExceptionReportListsTheSeededEmployeeWithNoNettWage()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("ePayrollMain.aspx", site.SignIn());
                string book = WorkbookText(PostFile(site, "ReportFlex/ExceptionReport.aspx", new Dictionary<string, string>
                {
                    { "ddlPeriod", "202601" }, { "ddlCycle", "F" }, { "btnExcel", "btnExcel" },
                }));
                Assert.Matches("IRS00001\tLIM MEI LING\t.*5000\t", book);
            }
        }

        /// <summary>
        /// Seeds employee "PR" + id of department "DP" + id and cost centre "CP" + id, in service in 202601 and paid
        /// 3200 basic (gross 3200, by bank) in its cycle E; gives the statements that remove him again.
        /// </summary>
        private static string[] SeedEmployeePaid(string id)
        {
            string emp = "PR" + id, dep = "DP" + id, cst = "CP" + id;
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM CODE WHERE CODE IN ('" + dep + "', '" + cst + "')",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + dep + "', 'Payroll dept', 'DEP')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + cst + "', 'Payroll cost centre', 'CST')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE, COMPANY_CODE, DEPARTMENT_CODE, COST_CENTRE_CODE, SEX, DOB, HIRED_DATE) VALUES ('" + emp + "', 'Payroll Lim " + emp + "', 'S7654321D', 'DEMO', 'DEMO', '" + dep + "', '" + cst + "', 'M', '1980-05-01', '2015-03-01')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, DEPARTMENT, COST_CENTRE) VALUES ('" + emp + "', '202601', 'DEMO', 3200, '" + dep + "', '" + cst + "')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, COSTCENTER, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', '" + dep + "', '" + cst + "', 'BASIC', 'WAGES', 3200, 0)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, COSTCENTER, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', '" + dep + "', '" + cst + "', 'GROSS_WAGE', 'WAGES', 3200, 0)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, COSTCENTER, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', '" + dep + "', '" + cst + "', 'BANKAMT', 'WAGES', 3200, 0)");
            return cleanup;
        }

        /// <summary>
        /// Seeds user "U" + id (password Start#2026, administrator group) of a payroll profile "P" + id of the company
        /// DEMO in the given country (PAYPARA1, COMPANIES_COUNTRIES, the administrator group's menu rights copied from
        /// DEFAULT), so that signing in as him gives a session of that country; gives the statements that remove them.
        /// </summary>
        private static string[] SeedCountryUser(string id, string country)
        {
            string user = "U" + id, profile = "P" + id;
            string[] cleanup =
            {
                "DELETE FROM USER_ACCESS_PROFILE WHERE USERID = '" + user + "'", "DELETE FROM GROUP_USER_PROFILE WHERE USERID = '" + user + "'",
                "DELETE FROM USER_PROFILE WHERE USERID = '" + user + "'", "DELETE FROM GROUP_PROFILE_DETAILS WHERE PROFILE_ID = '" + profile + "'",
                "DELETE FROM GROUP_PROFILE WHERE PROFILE_ID = '" + profile + "'", "DELETE FROM COMPANIES_COUNTRIES WHERE PROFILECODE = '" + profile + "'",
                "DELETE FROM PAYPARA1 WHERE PROFILECODE = '" + profile + "'",
            };
            Run("INSERT INTO PAYPARA1 (PROFILECODE, PROFILEDESC, CURR_YEAR, [YEAR], COMPANY, DEFAULT_COMPANY, USE_COUNTRY) VALUES ('" + profile + "', 'Payroll report " + country + "', 2026, '2026', 'DEMO', 'DEMO', '" + country + "')",
                "INSERT INTO COMPANIES_COUNTRIES (CompanyCode, Country, PROFILECODE) VALUES ('DEMO', '" + country + "', '" + profile + "')",
                "INSERT INTO GROUP_PROFILE (PROFILE_ID, GROUP_ID) VALUES ('" + profile + "', 'ADMIN')",
                "INSERT INTO GROUP_PROFILE_DETAILS (ORDER_NO, WORD, PARENT_ID, NODE_ID, ALLOW_ADD, ALLOW_EDIT, ALLOW_VIEW, ALLOW_DELETE, PROFILE_ID, GROUP_ID) SELECT ORDER_NO, WORD, PARENT_ID, NODE_ID, ALLOW_ADD, ALLOW_EDIT, ALLOW_VIEW, ALLOW_DELETE, '" + profile + "', GROUP_ID FROM GROUP_PROFILE_DETAILS WHERE PROFILE_ID = 'DEFAULT'",
                "INSERT INTO USER_PROFILE (USERID, USER_NAME, USER_PW, PW_EXPIRY_DATE, PW_EFF_DATE, PW_LAST_CHANGE, PW_RENEW_COUNT, ISLOCK, PW_ERR_COUNT, SUPERVISOR, USER_CREATE_DATE) VALUES ('" + user + "', 'Payroll report test', '" + MiscBAL.EncryptEpayroll("Start#2026", true) + "', '20991231', '20260101', '20260101', 12, 'F', 0, '', '20260101')",
                "INSERT INTO GROUP_USER_PROFILE (USERID, PROFILE_ID, GROUP_ID, IS_ACTIVE, HIERARCHY) VALUES ('" + user + "', '" + profile + "', 'ADMIN', '1', '')",
                "INSERT INTO USER_ACCESS_PROFILE (USERID, PROFILE_ID, EMP_NO, ACCESS_QUERY, WAGE_QUERY, ACCESS_QUERY_TEXT, WAGE_QUERY_TEXT, IS_RESTRICT_USRE, LOCK_BASIC, IS_AUTOPROMT_RPT, DISABLE_UPDATE_SALARY, IS_SHOW_AGAIN, IS_LEAVE_ADMIN, IS_CLAIM_ADMIN, MODULE_ADMIN, IS_AUDIT_TRAIL) VALUES ('" + user + "', '" + profile + "', '', '', '', '', '', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F')");
            return cleanup;
        }

        /// <summary>The rows a statement gives, each its cells' text space-separated, joined by "|".</summary>
        private static string Rows(string sql)
        {
            var rows = new List<string>();
            foreach (System.Data.DataRow row in Read(sql).Rows)
            {
                var cells = new List<string>();
                foreach (object cell in row.ItemArray) cells.Add(Convert.ToString(cell, System.Globalization.CultureInfo.InvariantCulture));
                rows.Add(string.Join(" ", cells));
            }
            return string.Join("|", rows);
        }

        /// <summary>The report page's fields choosing period 202601, cycle E and the seeded employee's own range.</summary>
        private static Dictionary<string, string> Selection(string id, string reportType, string reportFormat)
        {
            string emp = "PR" + id, dep = "DP" + id, cst = "CP" + id;
            return new Dictionary<string, string>
            {
                { "ddlPeriod", "202601" }, { "ckbCycle1$0", "E" }, { "ddlFromEmployee", emp }, { "ddlToEmployee", emp },
                { "ddlDepartmentFrom", dep }, { "ddlDepartmentTo", dep }, { "ddlCostCentreFrom", cst }, { "ddlCostCentreTo", cst },
                { "ddlGroupby1", "" }, { "ddlGroupby2", "" }, { "ddlReportType", reportType }, { "ddlReportFormat", reportFormat },
                { "btnExcelExport", "btnExcelExport" },
            };
        }

        /// <summary>Posts a page's form (its hidden fields and the given fields) and gives the response.</summary>
        private static HttpResponseMessage PostFile(WebSite site, string path, IDictionary<string, string> fields, string html = null)
        {
            html = html ?? site.Get(path);
            var values = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                values[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
            foreach (KeyValuePair<string, string> f in fields)
                values[f.Key] = f.Value;
            var form = new StringBuilder();
            foreach (KeyValuePair<string, string> f in values)
                form.Append(form.Length > 0 ? "&" : "").Append(System.Net.WebUtility.UrlEncode(f.Key)).Append('=').Append(System.Net.WebUtility.UrlEncode(f.Value));
            return site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + path)
            {
                Content = new StringContent(form.ToString(), Encoding.UTF8, "application/x-www-form-urlencoded"),
            });
        }

        /// <summary>The workbook the page sent, its cells' text row by row, tab-separated.</summary>
        private static string WorkbookText(HttpResponseMessage response)
        {
            byte[] bytes = response.Content.ReadAsByteArrayAsync().Result;
            Assert.True(response.Content.Headers.ContentType != null && response.Content.Headers.ContentType.MediaType.Contains("excel"),
                "no workbook came back: " + Regex.Replace(Regex.Replace(Encoding.UTF8.GetString(bytes), "(?s)<style.*?</style>|<[^>]+>", " "), "\\s+", " "));
            IWorkbook wb = WorkbookFactory.Create(new MemoryStream(bytes));
            var text = new StringBuilder();
            for (int s = 0; s < wb.NumberOfSheets; s++)
                foreach (IRow row in wb.GetSheetAt(s))
                {
                    foreach (ICell cell in row) text.Append(cell.ToString()).Append('\t');
                    text.Append('\n');
                }
            return text.ToString();
        }
    }
}
