using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Lorrerex.DbUtil;
using NPOI.SS.UserModel;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The payroll and HR report pages (019 ReportFlex) over HTTP on the started program (host/start.sh), signed in
    /// as ADMIN.
    /// </summary>
    public class ReportFlexSiteTests
    {

        /// <summary>An employee of company DEMO paid in the login period 202601 (cycle E), and the SQL that removes him.</summary>
        private static string[] PaidEmployee(string emp, string name, params string[] payRows)
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" };
            Run(cleanup);
            var sql = new List<string> { "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE, SEX, DOB, HIRED_DATE) VALUES ('" + emp + "', '" + name + "', 'S7654321D', 'DEMO', 'M', '1980-05-01', '2015-03-01')" };
            foreach (string row in payRows)
                sql.Add("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', " + row + ")");
            Run(sql.ToArray());
            return cleanup;
        }

        /// <summary>The page opened and its form posted back with the given fields; the raw response (a file the page sends).</summary>
        private static HttpResponseMessage PostFile(WebSite site, string path, IDictionary<string, string> fields)
        {
            string html = site.Get(path);
            var form = new StringBuilder();
            var values = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                values[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
            foreach (KeyValuePair<string, string> f in fields)
                values[f.Key] = f.Value;
            foreach (KeyValuePair<string, string> f in values)
                form.Append(form.Length > 0 ? "&" : "").Append(System.Net.WebUtility.UrlEncode(f.Key)).Append('=').Append(System.Net.WebUtility.UrlEncode(f.Value));
            return site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + path)
            {
                Content = new StringContent(form.ToString(), Encoding.UTF8, "application/x-www-form-urlencoded"),
            });
        }

        /// <summary>The workbook a report page sent (xls or xlsx), its cells' text row by row, tab-separated.</summary>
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

        // The demographic report (DemographicReport, Excel): the employee paid in the chosen period and cycle is
        // listed with his particulars in the workbook the page sends.
        [Fact]
        public void DemographicReportListsTheEmployeePaidInThePeriod()
        {
            string emp = "DG" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = PaidEmployee(emp, "Demographic Tan " + emp, "'BASIC', 'WAGES', 3100, 0");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/DemographicReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ddlCycle", "E" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("DEMOGRAPHIC REPORT AS AT JANUARY 2026", book);
                    Assert.Matches(emp + "\tDemographic Tan " + emp + "\tM\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The pay journal (PayJournalReport, Excel): the employee's pay items of the chosen period and cycle are
        // listed with their amounts in the workbook the page sends.
        [Fact]
        public void PayJournalReportListsTheEmployeesPayItems()
        {
            string emp = "PJ" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = PaidEmployee(emp, "Journal Lee " + emp, "'BASIC', 'WAGES', 4321.5, 0", "'TRANSP', 'ALLOW', 175, 0");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/PayJournalReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ddlCycle", "E" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("PAY JOURNAL REPORT AS AT JANUARY 2026", book);
                    Assert.Matches(emp + "\tJournal Lee " + emp + "\t.*\tBASIC\t4321.5\t", book);
                    Assert.Matches(emp + "\tJournal Lee " + emp + "\t.*\tTRANSP\t175\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The head count report (FTEAndHeadCount, head count, Excel): an employee of the chosen department and
        // category, hired before the login year and still employed, counts in each of its twelve months; so does one
        // who leaves in the next year (listed to choose from and counted, not only those leaving within the year).
        [Fact]
        public void HeadCountReportCountsTheEmployeeInEachMonthOfTheYear()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "HC" + id, leaver = "HC" + id + "L";
            string[] cleanup =
            {
                "DELETE FROM EMPLOYEE WHERE EMP_NO IN ('" + emp + "', '" + leaver + "')", "DELETE FROM CODE WHERE CODE = 'D" + id + "' OR CODE = 'C" + id + "'",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('D" + id + "', 'Head count dept " + id + "', 'DEP', 1)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('C" + id + "', 'Head count cat " + id + "', 'CAT', 1)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, DEPARTMENT_CODE, CATEGORY_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Count Ng " + emp + "', 'DEMO', 'DEMO', 'D" + id + "', 'C" + id + "', '2015-03-01')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, DEPARTMENT_CODE, CATEGORY_CODE, HIRED_DATE, TERMINATION_DATE) VALUES ('" + leaver + "', 'Count Ng " + leaver + "', 'DEMO', 'DEMO', 'D" + id + "', 'C" + id + "', '2015-03-01', '2027-06-30')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/FTEAndHeadCount.aspx", new Dictionary<string, string>
                    {
                        { "ddlFromEmp", emp }, { "ddlToEmp", leaver }, { "rdoReportType", "H" }, { "rdoReportSort", "1" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("HEADCOUNT REPORT 2026", book);
                    Assert.Contains("Head count dept " + id + "\t\t" + emp + "\tCount Ng " + emp + "\t\t1\t1\t1\t1\t1\t1\t1\t1\t1\t1\t1\t1\t", book);
                    Assert.Contains("Head count dept " + id + "\t\t" + leaver + "\tCount Ng " + leaver + "\t\t1\t1\t1\t1\t1\t1\t1\t1\t1\t1\t1\t1\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The CPF max report (CPFMaxIndex, detail, Excel): the employee's CPF wages and contributions of the login
        // period, from his year-to-date record, are listed in the workbook the page sends.
        [Fact]
        public void CpfMaxReportListsTheEmployeesCpfWagesOfThePeriod()
        {
            string emp = "CM" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM YTDEMPL WHERE EMP_CODE = '" + emp + "'", "DELETE FROM CPFMAX WHERE EMPCODE = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Max Ong " + emp + "', 'DEMO', 'DEMO', '2015-03-01')",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF, ACTUAL_AW_PAID) VALUES ('" + emp + "', '202601', 'E', 5432, 0, 1086.4, 923.44, 0)",
                "INSERT INTO CPFMAX (EMPCODE, [YEAR], EMP_NAME, OWWAGE, AWWAGE, CPFMAX, BASIC) VALUES ('" + emp + "', '2026', 'Max Ong " + emp + "', 5432, 0, 102000, 5432)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/CPFMaxIndex.aspx", new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "ddlOption", "D" }, { "SortBy", "rdoEmpNo" },
                        { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("January 2026", book);
                    Assert.Matches(emp + "\tMax Ong " + emp + "\t202601\t01/03/2015\t.*\t5432\t.*\t1086.4\t923.44\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The pay history report (PayHistoryIndex, by employee, Excel): the employee paid in the chosen periods is
        // listed with his pay items and their amounts in the workbook the page sends.
        [Fact]
        public void PayHistoryReportListsTheEmployeesPayOfThePeriods()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "PH" + id;
            string[] cleanup = PaidEmployee(emp, "History Lim " + emp, "'BASIC', 'WAGES', 3456, 0");
            var all = new List<string>(cleanup)
            {
                "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM CODE WHERE CODE = 'D" + id + "' OR CODE = 'C" + id + "'",
            };
            // The page lists departments and cost centres to choose from: one of each is there.
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('D" + id + "', 'History dept', 'DEP', 1)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('C" + id + "', 'History cost centre', 'CST', 1)",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT, NEW_SALARY) VALUES ('" + emp + "', '202601', 'DEMO', 'D" + id + "', 3456)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/PayHistoryIndex.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ckbFullMonth", "on" }, { "ddlFromEmployee", emp },
                        { "ddlToEmployee", emp }, { "RadioBtnEmployee", "RadioBtnEmployee" }, { "ddlSortBy", "EMP_NO" },
                        { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("From Period 202601 To Period 202601", book);
                    Assert.Contains(emp + "\tHistory Lim " + emp + "\t", book);
                    Assert.Matches(emp + "\t[A-Z ]+\t[A-Z]*\t3456\t3456\t", book);
                }
            }
            finally
            {
                Run(all.ToArray());
            }
        }

        // The leave balance summary (LeaveBalanceSummaryReport, run in the background by its progress bar, then
        // fetched): the employee in service in the login period is listed with his annual leave of the year.
        [Fact]
        public void LeaveBalanceSummaryListsTheEmployeesAnnualLeave()
        {
            string emp = "LB" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM EMP_LVTX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE, COMPANY_CODE, SEX, DOB, HIRED_DATE, DAY_WORK_PERWEEK) VALUES ('" + emp + "', 'Leave Ong " + emp + "', 'S7654321D', 'DEMO', 'DEMO', 'F', '1985-02-01', '2016-04-01', 5)",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, LEN_OF_SVS_YRS, LEN_OF_SVS_MTH) VALUES ('" + emp + "', '202601', 'DEMO', 3800, '9', '9')",
                "INSERT INTO EMP_LVTX (EMPCODE, LEAVE_CODE, YEAR, MONTH, [DESC], TXTOTAL, TXBF, TXBF2, TXTAKE, TXBALANCE, ENTITLE_DAY) VALUES ('" + emp + "', 'ANNU', '2026', '01', 'Jan', 14, 0, 0, 3, 11, 14)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string page = "ReportFlex/LeaveBalanceSummaryReport.aspx";
                    var range = new Dictionary<string, string> { { "ddlFromEmployee", emp }, { "ddlToEmployee", emp } };
                    site.Post(page, new Dictionary<string, string>(range) { { "__EVENTTARGET", "ProgressBar1" } });
                    string book = WorkbookText(PostFile(site, page, new Dictionary<string, string>(range) { { "btnHiddenLoadReport", "btnHiddenLoadReport" } }));
                    Assert.Contains("LEAVE BALANCE SUMMARY REPORT", book);
                    Assert.Matches(emp + "\tLeave Ong " + emp + "\t01/04/2016\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The salary reconciliation report (SalaryReconciliationReport, standard format, Excel): the employee's basic
        // pay of the month before the login period is listed beside his salary of the login period, with the change.
        [Fact]
        public void SalaryReconciliationListsTheEmployeesBasicPayChangeFromTheLastMonth()
        {
            string emp = "SR" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Recon Goh " + emp + "', 'DEMO', 'DEMO', '2015-03-01')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES ('" + emp + "', '202601', 'DEMO', 3250)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202512', 'E', '" + emp + "', 'DEMO', 'BASIC', 'WAGES', 3000, 0)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'BASIC', 'WAGES', 3250, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/SalaryReconciliationReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlFormat", "S" }, { "rdoSortBy", "Emp_No" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("SALARY RECONCILIATION REPORT FROM December 2025 TO January 2026", book);
                    Assert.Matches(emp + "\tRecon Goh " + emp + "\tLess:Existing\tDecember 2025\t.*3000\t3250\t250\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The salary reconciliation report's joined format (J, SalaryReconsilation_SelectJoinEMP): one row per
        // employee with his basic pay of the last and of the login month side by side; a rise is an "Add" on the
        // login month.
        [Fact]
        public void SalaryReconciliationJoinedFormatShowsBothMonthsOnTheEmployeesRow()
        {
            string emp = "SJ" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Joined Tan " + emp + "', 'DEMO', 'DEMO', '2015-03-01')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202512', 'E', '" + emp + "', 'DEMO', 'BASIC', 'WAGES', 2800, 0)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'BASIC', 'WAGES', 3100, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/SalaryReconciliationReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlFormat", "J" }, { "rdoSortBy", "Emp_No" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Matches(emp + "\tJoined Tan " + emp + "\t.*Add:Existing\tJanuary 2026\t.*2800\t3100\t.*300\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The salary reconciliation report's landscape format (L): one row per employee and month of basic pay,
        // the last month's as "Less" and the login month's as "Add" (it reads the employee's pay type).
        [Fact]
        public void SalaryReconciliationLandscapeFormatListsEachMonthsBasicPay()
        {
            string emp = "SL" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE, PAY_TYPE) VALUES ('" + emp + "', 'Land Lim " + emp + "', 'DEMO', 'DEMO', '2015-03-01', 'SE')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202512', 'E', '" + emp + "', 'DEMO', 'BASIC', 'WAGES', 2800, 0)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'BASIC', 'WAGES', 3100, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/SalaryReconciliationReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlFormat", "L" }, { "rdoSortBy", "Emp_No" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Matches(emp + "\tLand Lim " + emp + "\t.*Less:Existing\tDecember 2025\t.*2800\t", book);
                    Assert.Matches(emp + "\tLand Lim " + emp + "\t.*Add:Existing\tJanuary 2026\t.*3100\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The total salary report (CustomizeReport/TotalSalaryReport, TotalSalaryReport): each pay item of the
        // employee in the chosen period per cost centre, and his grand total per cost centre, where an allowance
        // marked negative (CUSTOMIZED_INDICATOR N) is shown and counted as a deduction.
        [Fact]
        public void TotalSalaryReportTotalsTheEmployeesPayItemsPerCostCentre()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "TS" + id, deduct = "TSD" + id;
            string[] cleanup = PaidEmployee(emp, "Total Sim " + emp, "'BASIC', 'WAGES', 3100, 0", "'" + deduct + "', 'ALLOW', 200, 0");
            cleanup = new[] { cleanup[0], cleanup[1], "DELETE FROM ALLOWNCE WHERE ALLOW_CODE = '" + deduct + "'" };
            Run("INSERT INTO ALLOWNCE (ALLOW_CODE, YEAR, [DESC], CUSTOMIZED_INDICATOR) VALUES ('" + deduct + "', '2026', 'Uniform deduction', 'N')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/CustomizeReport/TotalSalaryReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("Total Salary Report (Summary)", book);
                    Assert.Contains(emp + "\t202601\tDEMO\t\t\tBASIC\t3100\t", book);
                    Assert.Contains(emp + "\t202601\tDEMO\t\t\t" + deduct + "\t-200\t", book);
                    Assert.Contains(emp + "\t202601\tDEMO\t\t\tGrand Total\t2900\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The guaranteed OT checking report (GuaranteedOTCheckingReport): the employee with a guaranteed overtime
        // amount (EMPMISC NUMERIC1) is listed with the overtime and the guarantee top-up paid in the period, and
        // what is still short of his guarantee.
        [Fact]
        public void GuaranteedOtCheckingReportShowsWhatIsShortOfTheEmployeesGuarantee()
        {
            string emp = "GO" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] paid = PaidEmployee(emp, "Guarantee Ong " + emp, "'OT1.5', 'OVERTIME', 320, 0", "'OTALLW2', 'ALLOW', 100, 0");
            string[] cleanup = { paid[0], paid[1], "DELETE FROM EMPMISC WHERE EMP_NO = '" + emp + "'" };
            Run("INSERT INTO EMPMISC (EMP_NO, NUMERIC1) VALUES ('" + emp + "', 500)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/GuaranteedOTCheckingReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "btnExport", "btnExport" },
                    }));
                    Assert.Contains("Period 202601", book);
                    Assert.Contains(emp + "\tGuarantee Ong " + emp + "\t\t500\t320\t100\t80\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The payroll checklist (ChecklistPayrollReport, Excel): the pay transaction entered for the chosen period,
        // before the run posts it, is listed with its department, cost centre and amount.
        [Fact]
        public void ChecklistPayrollReportListsThePeriodsEnteredPayItem()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "CL" + id;
            string[] cleanup =
            {
                "DELETE FROM P_HTRX_PRE WHERE EMPNO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM CODE WHERE CODE = 'D" + id + "' OR CODE = 'C" + id + "'", "DELETE FROM PGRP_TRX WHERE PAY_GROUP = '" + emp + "'",
            };
            Run(cleanup);
            // The period list holds the periods of the pay groups' years (PGRP_TRX), which a pay group's setup writes.
            Run("INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('" + emp + "', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 22, 0, 22)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('D" + id + "', 'Checklist dept " + id + "', 'DEP', 1)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('C" + id + "', 'Checklist cost centre " + id + "', 'CST', 1)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Check Lee " + emp + "', 'DEMO', 'DEMO', '2015-03-01')",
                "INSERT INTO P_HTRX_PRE (EMPNO, PERIOD, PAYCODE, DEPARTMENT, COSTCENTRE, QTY, RATE, AMT, CURRENCY, STARTDATE, ENDDATE) VALUES ('" + emp + "', '202601', 'BASIC', 'D" + id + "', 'C" + id + "', 1, 2750, 2750, 'SGD', '2026-01-01', '2026-01-31')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/ChecklistPayrollReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ddlDepartmentFrom", "D" + id }, { "ddlDepartmentTo", "D" + id },
                        { "ddlCostCentreFrom", "C" + id }, { "ddlCostCentreTo", "C" + id }, { "btnExportToExcel", "btnExportToExcel" },
                    }));
                    Assert.Contains("Period: 202601", book);
                    Assert.Contains(emp + "\tCheck Lee " + emp + "\t202601\t\tBASIC\tBASIC\tD" + id + "\tC" + id + "\t1\t2750\t2750\tSGD\t01/01/2026\t31/01/2026\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The payroll checklist for a period other than the login period (202601) is headed with the period
        // chosen, whose pay item it lists.
        [Fact]
        public void ChecklistPayrollReportIsHeadedWithTheChosenPeriod()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "CP" + id;
            string[] cleanup =
            {
                "DELETE FROM P_HTRX_PRE WHERE EMPNO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM CODE WHERE CODE = 'D" + id + "' OR CODE = 'C" + id + "'", "DELETE FROM PGRP_TRX WHERE PAY_GROUP = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('" + emp + "', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 22, 0, 22)",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('" + emp + "', '2026', '202602', '2026-02-01', '2026-02-15', '2026-02-28', 20, 0, 20)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('D" + id + "', 'Checklist dept " + id + "', 'DEP', 1)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('C" + id + "', 'Checklist cost centre " + id + "', 'CST', 1)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Check Poh " + emp + "', 'DEMO', 'DEMO', '2015-03-01')",
                "INSERT INTO P_HTRX_PRE (EMPNO, PERIOD, PAYCODE, DEPARTMENT, COSTCENTRE, QTY, RATE, AMT, CURRENCY, STARTDATE, ENDDATE) VALUES ('" + emp + "', '202602', 'BASIC', 'D" + id + "', 'C" + id + "', 1, 2750, 2750, 'SGD', '2026-02-01', '2026-02-28')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/ChecklistPayrollReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202602" }, { "ddlDepartmentFrom", "D" + id }, { "ddlDepartmentTo", "D" + id },
                        { "ddlCostCentreFrom", "C" + id }, { "ddlCostCentreTo", "C" + id }, { "btnExportToExcel", "btnExportToExcel" },
                    }));
                    Assert.Contains(emp + "\tCheck Poh " + emp + "\t202602\t", book);
                    Assert.Contains("Period: 202602", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The common law report (CommonLawReport, Excel): the company's basic salaries of the login period are summed
        // by wage band (from 1600, below 1600, industrial); the test's industrial worker is the company's only one.
        [Fact]
        public void CommonLawReportSumsTheIndustrialWorkersSalary()
        {
            string emp = "LW" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Law " + emp + "', 'DEMO', 'DEMO', '2015-03-01')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, CATEGORY) VALUES ('" + emp + "', '202601', 'DEMO', 1234, 'IND')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'BASIC', 'WAGES', 1234, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/CommonLawReport.aspx", new Dictionary<string, string>
                    {
                        { "mtsddlCompany$txtValue", "DEMO" }, { "ddlHeaderName", "Common Law Report" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("COMMON LAW REPORT AS AT", book);
                    Assert.Matches("Demo Company Pte Ltd\t[0-9.]+\t[0-9.]+\t1234\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The leave costing report (Leave/LeaveCosting, Excel): the employee's leave taken in the login period, in the
        // chosen leave code and department ranges, is costed at his daily rate (salary * 12 / 52 / days a week) with
        // the value of his leave balance.
        [Fact]
        public void LeaveCostingReportCostsTheEmployeesLeaveOfThePeriod()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "LC" + id, leave = "LV" + id, dep = "DP" + id;
            string[] cleanup =
            {
                "DELETE FROM LEAV_TRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMP_LVTX WHERE EMPCODE = '" + emp + "'",
                "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM CODE WHERE CODE IN ('" + leave + "', '" + dep + "')",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + leave + "', 'Costed leave', 'LEA')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + dep + "', 'Costing dept', 'DEP')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, DOB, HIRED_DATE, DAY_WORK_PERWEEK) VALUES ('" + emp + "', 'Leave Cost Lim " + emp + "', 'DEMO', 'DEMO', '1985-02-01', '2016-04-01', 5)",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, DEPARTMENT) VALUES ('" + emp + "', '202601', 'DEMO', 2600, '" + dep + "')",
                "INSERT INTO LEAV_TRX (EMPCODE, LEAVE_CODE, [DATE], PERIOD, [DAY], APPROVED) VALUES ('" + emp + "', '" + leave + "', '2026-01-12', '202601', 1.5, 'Y')",
                "INSERT INTO EMP_LVTX (EMPCODE, LEAVE_CODE, [YEAR], [MONTH], TXBALANCE) VALUES ('" + emp + "', '" + leave + "', '2026', '01', 10)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/Leave/LeaveCosting.aspx", new Dictionary<string, string>
                    {
                        { "ddlLvCodeFrom", leave }, { "ddlLvCodeTo", leave }, { "ddlDepFrom", dep }, { "ddlDepTo", dep },
                        { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("LEAVE COSTING REPORT", book);
                    // 2600 * 12 / 52 / 5 = 120 a day: 1.5 days cost 180, the balance of 10 days 1200.
                    Assert.Contains(dep + "\tCosting dept\t" + emp + "\tLeave Cost Lim " + emp + "\t" + leave + "\t1.5\t180\t1.5\t180\t10\t1200\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The annual leave costing report (Leave/LeaveCosting2, Excel): the employee of the chosen departments is listed
        // with his annual leave of the login month (brought forward, earned, taken, carried forward) valued at his
        // daily rate (salary * 12 / 52 / days a week).
        [Fact]
        public void AnnualLeaveCostingReportValuesTheEmployeesAnnualLeave()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "LA" + id, dep = "DA" + id;
            string[] cleanup =
            {
                "DELETE FROM EMP_LVTX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM CODE WHERE CODE = '" + dep + "'",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + dep + "', 'Annual dept', 'DEP')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, DOB, HIRED_DATE, DAY_WORK_PERWEEK) VALUES ('" + emp + "', 'Annual Cost Ng " + emp + "', 'DEMO', 'DEMO', '1985-02-01', '2016-04-01', 5)",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, DEPARTMENT) VALUES ('" + emp + "', '202601', 'DEMO', 2600, '" + dep + "')",
                "INSERT INTO EMP_LVTX (EMPCODE, LEAVE_CODE, [YEAR], [MONTH], TXENTITLE, ENTITLE_DAY, TXTAKE, TXBALANCE) VALUES ('" + emp + "', 'ANNU', '2026', '01', 14, 1.5, -2, 12)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/Leave/LeaveCosting2.aspx", new Dictionary<string, string>
                    {
                        { "ddlDepFrom", dep }, { "ddlDepTo", dep }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("ANNUAL LEAVE COSTING REPORT", book);
                    // 120 a day: 12 days brought forward 1440, 1.5 days earned 180; 2 days taken, 14 carried forward.
                    Assert.Contains(dep + "\tAnnual dept\t" + emp + "\tAnnual Cost Ng " + emp + "\t2600\t0\t0\t12\t1440\t1.5\t180\t2\t0\t14\t12\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The leave attendance report (Leave/LeaveAttendance, detail, Excel): the employee's approved leave of the login
        // year is marked with its code (first three letters) on its day of the month's line.
        [Fact]
        public void LeaveAttendanceReportMarksTheEmployeesLeaveDay()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "LT" + id, leave = "AT" + id, dep = "DT" + id;
            string[] cleanup =
            {
                "DELETE FROM LEAV_TRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM CODE WHERE CODE IN ('" + leave + "', '" + dep + "')",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + leave + "', 'Attended leave', 'LEA')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + dep + "', 'Attendance dept', 'DEP')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, DEPARTMENT_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Attendance Koh " + emp + "', 'DEMO', 'DEMO', '" + dep + "', '2016-04-01')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT) VALUES ('" + emp + "', '202601', 'DEMO', '" + dep + "')",
                "INSERT INTO LEAV_TRX (EMPCODE, LEAVE_CODE, [DATE], [YEAR], [MONTH], PERIOD, [DAY], APPROVED) VALUES ('" + emp + "', '" + leave + "', '2026-01-12', 2026, 1, '202601', 1, 'Y')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/Leave/LeaveAttendance.aspx", new Dictionary<string, string>
                    {
                        { "ddlLvCodeFrom", leave }, { "ddlLvCodeTo", leave }, { "ddlDepFrom", dep }, { "ddlDepTo", dep },
                        { "txtEmpCodeFrom", emp }, { "txtEmpCodeTo", emp }, { "rblPrintOption", "D" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("LEAVE ATTENDANCE REPORT", book);
                    Assert.Matches(emp + "\tJan\t(-\t){11}" + leave.Substring(0, 3) + "\t-\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The leave balance report (Leave/Leavebalance, Excel): the employee's leave of the login month is listed under
        // his department with what he brought forward, was entitled to and took, and the balance left.
        [Fact]
        public void LeaveBalanceReportListsTheEmployeesLeaveOfTheMonth()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "LV" + id, leave = "LB" + id, dep = "DB" + id;
            string[] cleanup =
            {
                "DELETE FROM EMP_LVTX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Balance Goh " + emp + "', 'DEMO', 'DEMO', '2016-04-01')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT) VALUES ('" + emp + "', '202601', 'DEMO', '" + dep + "')",
                "INSERT INTO EMP_LVTX (EMPCODE, LEAVE_CODE, [YEAR], [MONTH], P_PERIOD, TXADJU, TXBF, TXENTITLE, TXTOTAL, TXTAKE, TXBALANCE) VALUES ('" + emp + "', '" + leave + "', '2026', '01', '202601', 0, 2, 14, 16, 3, 13)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/Leave/Leavebalance.aspx", new Dictionary<string, string>
                    {
                        { "ddlGroupby2", "EMPSERV.DEPARTMENT" }, { "ddlGroupby3", "EMP_LVTX.EMPCODE" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("LEAVE BALANCE REPORT", book);
                    // 2 brought forward, 14 entitled (16 in all), 3 taken in January: 13 left.
                    Assert.Contains(dep + "\t" + emp + "\t" + emp + "\tBalance Goh " + emp + "\t" + leave + "\t2\t0\t14\t16\t3\t", book);
                    Assert.Contains("\t3\t13\t13\t", book.Substring(book.IndexOf(leave + "\t2\t")));
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The payroll summary report (PayrollSummaryReport, grouped by department, detail, Excel): the template's config
        // sheet makes the department bands; the employee paid in the login period is listed with his basic and nett
        // pay under his department, with the department's head count and the grand total.
        [Fact]
        public void PayrollSummaryReportListsTheEmployeeUnderHisDepartment()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "PS" + id, dep = "DS" + id;
            string[] cleanup = PaidEmployee(emp, "Summary Teo " + emp, "'BASIC', 'WAGES', 3100, 0", "'NETT_WAGE', 'NETT', 2480, 0");
            var sql = new List<string>(cleanup) { "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM CODE WHERE CODE = '" + dep + "'" };
            cleanup = sql.ToArray();
            Run("UPDATE P_HTRX SET TRIAL_RUN = 'F' WHERE EMPCODE = '" + emp + "'",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + dep + "', 'Summary dept', 'DEP', 1)",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, DEPARTMENT) VALUES ('" + emp + "', '202601', 'DEMO', 3100, '" + dep + "')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/PayrollSummaryReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ckbCycle1$0", "E" }, { "ddlGroupby1", "DEP" }, { "ddlGroupby2", "" },
                        { "mtsddlCompany$txtValue", "DEMO" }, { "mtsddlDepartment$txtValue", dep }, { "mtsddlEmployee$txtValue", emp },
                        { "ddlReportType", "D" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("PAYROLL SUMMARY REPORT FOR", book);
                    // The department's band (its code and description), the employee on his line, his pay on the next.
                    Assert.Contains("\n" + dep + " (Summary dept)\t\n" + emp + "\tSummary Teo " + emp + "\t\n3100\t2480\t\nTotal Employee : 1\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The testimonial letter (TestimonialLetterReport, Excel): the employee who left in the chosen period gets his
        // letter, with his name and the first and last days of his service, signed by the HR name typed.
        [Fact]
        public void TestimonialLetterCertifiesTheServiceOfTheEmployeeWhoLeftInThePeriod()
        {
            string emp = "TL" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = { "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE, HIRED_DATE, TERMINATION_DATE) VALUES ('" + emp + "', 'Leaver Chua " + emp + "', 'S7654321D', 'DEMO', '2016-04-01', '2026-01-15')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/TestimonialLetterReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "txtHRName", "Hana Rahman" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("TESTIMONIAL LETTER", book);
                    Assert.Contains("This is to certify that\tLeaver Chua " + emp + "\tS7654321D\t", book);
                    Assert.Contains("from\tApril 01, 2016\tto\tJanuary 15, 2026\t\nHana Rahman\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The group code setup (TALRENIX/GroupCodeSetup): a pay code typed in the grid's new line under the chosen group
        // code is saved to that group's codes and listed.
        [Fact]
        public void GroupCodeSetupSavesAPayCodeUnderTheGroupCode()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string group = "GR" + id, allow = "AC" + id;
            string[] cleanup = { "DELETE FROM GROUPCODE_SETUP WHERE GROUP_CODE = '" + group + "'", "DELETE FROM CODE WHERE CODE = '" + group + "'" };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + group + "', 'Group of pay codes', 'GRC')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string page = "ReportFlex/TALRENIX/GroupCodeSetup.aspx";
                    string html = site.Post(page, new Dictionary<string, string> { { "__EVENTTARGET", "ddlGroupCode" }, { "ddlGroupCode", group } });
                    MatchCollection boxes = Regex.Matches(html, "name=\"([^\"]*txtAllowCode)\"");
                    Assert.NotEmpty(boxes);
                    // The last pay code box is the grid's new (footer) line.
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "ddlGroupCode", group }, { boxes[boxes.Count - 1].Groups[1].Value, allow }, { "btnUpdateMapping", "btnUpdateMapping" },
                    });
                    Assert.Equal(allow, Read("SELECT ALLOW_CODE FROM GROUPCODE_SETUP WHERE GROUP_CODE = '" + group + "'").Rows[0][0].ToString());
                    Assert.Contains("value=\"" + allow + "\"", html);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        [Fact]
        public void ReportCodePageAddsAnEmployeeFieldToTheReportWriterCodes()
        {
            string code = "RF" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Post("ReportFlex/ReportCode.aspx", new Dictionary<string, string>
                    {
                        { "ddlTable", "EMP" }, { "txtEACode", code }, { "txtEADesc", "Report field " + code },
                        { "txtEAHeader", "HDR" }, { "ddlEADataType", "STRING" }, { "btnEAdd", "btnEAdd" },
                    });
                    // The employee field list shown after the add holds the new code, in use.
                    Assert.Contains(code, page);
                    Assert.Contains("Report field " + code, page);
                }
            }
            finally
            {
                Run("DELETE FROM REPORTCODE_M WHERE CODE = '" + code + "'");
            }
        }

        [Fact]
        public void PayHistoryPageOffersThePeriodsOfTheLoginYearAndTheYearBefore()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                string page = site.Get("ReportFlex/PayHistoryIndex.aspx");
                Assert.Contains("<option selected=\"selected\" value=\"202601\">202601</option>", page);
                Assert.Contains("<option value=\"202512\">202512</option>", page);
            }
        }

        // The recurrent transaction report (RecurrentTransactionReport, Excel): the employee's recurring allowance in
        // force in the chosen period is listed with its amount; one that ended before the period is not.
        [Fact]
        public void RecurrentTransactionReportListsTheAllowanceInForceInThePeriod()
        {
            string emp = "RT" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = { "DELETE FROM EMP_ALW WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES ('" + emp + "', 'Recurrent Ong " + emp + "', 'DEMO', '2015-03-01')",
                "INSERT INTO EMP_ALW (EMP_NO, ALLOW_CODE, DESCRIPTION, AMT, STARTDATE, ENDDATE) VALUES ('" + emp + "', 'TRANSP', 'Transport', 230, '2025-07-01', '2026-06-30')",
                "INSERT INTO EMP_ALW (EMP_NO, ALLOW_CODE, DESCRIPTION, AMT, STARTDATE, ENDDATE) VALUES ('" + emp + "', 'MEAL', 'Meal', 90, '2025-01-01', '2025-12-31')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/RecurrentTransactionReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ddlCycle", "E" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("RECURRENT TRANSACTION REPORT AS AT JANUARY 2026", book);
                    Assert.Matches(emp + "\tRecurrent Ong " + emp + "\t.*TRANSP\tTransport\t230\t", book);
                    Assert.DoesNotContain("\tMEAL\t", book.Substring(book.IndexOf(emp)));
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The WPR report (WPRReport, work pass holders, Excel): the work pass holder paid in the chosen period is listed
        // with his pass number; the PR report lists the permanent resident instead.
        [Fact]
        public void WprReportListsTheWorkPassHolderPaidInThePeriod()
        {
            string emp = "WP" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = PaidEmployee(emp, "Permit Kumar " + emp, "'BASIC', 'WAGES', 1800, 0");
            Run("UPDATE EMPLOYEE SET WP_TYPE = 'WP', EMP_PASS_AC_NO = 'G" + emp + "' WHERE EMP_NO = '" + emp + "'");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/WPRReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlReportType", "1" }, { "ddlPeriod", "202601" }, { "ddlCycle", "E" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("WPR REPORT AS AT JANUARY 2026", book);
                    Assert.Matches(emp + "\tPermit Kumar " + emp + "\t.*\tWP\tG" + emp + "\t.*\t1800\t", book);
                    string pr = WorkbookText(PostFile(site, "ReportFlex/WPRReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlReportType", "2" }, { "ddlPeriod", "202601" }, { "ddlCycle", "E" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("PR REPORT AS AT JANUARY 2026", pr);
                    Assert.DoesNotContain(emp, pr);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The timesheet transfer report (TimeSheetTransferReport, Excel): the employee's timesheet day within the dates
        // typed is listed with its hours and the pay period it went to; a day after them is not.
        [Fact]
        public void TimeSheetTransferReportListsTheTimesheetDaysOfTheDates()
        {
            string emp = "TS" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = { "DELETE FROM TMS_TRANS WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE) VALUES ('" + emp + "', 'Timesheet Goh " + emp + "', 'DEMO', '2015-03-01')",
                "INSERT INTO TMS_TRANS ([DATE], EMP_NO, SHIFT, TIMEIN, TIMEOUT, NM_HRS, _OT1, PAY_PERIOD, PAY_CYCLE) VALUES ('2026-01-20', '" + emp + "', 'DAY', '0800', '1900', 8, 2.5, '202601', 'E')",
                "INSERT INTO TMS_TRANS ([DATE], EMP_NO, SHIFT, TIMEIN, TIMEOUT, NM_HRS, _OT1, PAY_PERIOD, PAY_CYCLE) VALUES ('2026-02-03', '" + emp + "', 'DAY', '0800', '1700', 8, 0, '202602', 'E')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/TimeSheetTransferReport.aspx", new Dictionary<string, string>
                    {
                        { "txtDateFrom", "16/01/2026" }, { "txtDateTo", "31/01/2026" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("TIMESHEET TRANSFER REPORT AS AT JANUARY 2026", book);
                    Assert.Matches(emp + "\tTimesheet Goh " + emp + "\t.*20/01/2026\tDAY\t0800\t1900\t8\t2.5\t.*202601\tE\t", book);
                    Assert.DoesNotContain("03/02/2026", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The group report (GrpReport, Excel): the employee's group figures of the login period (YTDEMPL GRP_*, which
        // the pay run's CPF step writes) are listed, with his daily and hourly rates worked out from his pay type's
        // daily hours (PPARA_DR of profile DEFAULT; a daily-rated pay type, D..., takes the total as the daily rate).
        [Fact]
        public void GroupReportListsTheEmployeesGroupFiguresWithHisRates()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "GR" + id, payType = "D" + id;
            string[] cleanup =
            {
                "DELETE FROM YTDEMPL WHERE EMP_CODE = '" + emp + "'", "DELETE FROM PPARA_DR WHERE DAY_DESC = '" + payType + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE, PAY_TYPE) VALUES ('" + emp + "', 'Group Tay " + emp + "', 'DEMO', '2015-03-01', '" + payType + "')",
                "INSERT INTO PPARA_DR (PROFILECODE, DAY_DESC, DAILY_HOUR) VALUES ('DEFAULT', '" + payType + "', 8)",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, GRP_BASIC, GRP_ALLOWANCE, GRP_TOTAL, GRP_C_SHIFT, GRP_1_SHIFT, GRP_2_SHIFT, GRP_3_SHIFT, GRP_4_SHIFT, GRP_5_SHIFT, GRP_6_SHIFT, GRP_AVG_SHIFT, GRP_D_RATE, GRP_H_RATE) " +
                "VALUES ('" + emp + "', '202601', 'E', 2400, 160, 2560, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/GrpReport.aspx", new Dictionary<string, string> { { "btnGenerate", "btnGenerate" } }));
                    Assert.Contains("GROUP REPORT", book);
                    Assert.Contains(emp + "\tGroup Tay " + emp + "\t202601\t2400\t160\t0\t0\t0\t0\t0\t0\t0\t2560\t2560\t320\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The OT comparison report (OTComparison, Excel): the employee's overtime of the dates typed is counted by the day
        // (hours above 8 a day) and by the week (hours above 44 a week), each priced at 1.5 times his hourly rate from
        // the pay engine, and the greater is paid.
        [Fact]
        public void OtComparisonReportPricesTheEmployeesDailyAndWeeklyOvertime()
        {
            string emp = "OC" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM TMS_TRANS WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMP_PROS WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            var sql = new List<string>
            {
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE, PAY_GROUP, PAY_TYPE, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR) VALUES ('" + emp + "', 'Overtime Lim " + emp + "', 'DEMO', '2020-01-06', 'STD', 'SALARY', 5, 2288)",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('" + emp + "', 'NEW', '2020-01-06', '2020-01-06', 0, 2288)",
            };
            // Monday 5 to Saturday 10 January: four days of 10 hours (8 hours above the day's 8), then 7 and 6 hours: 53
            // hours in the week, 9 above its 44.
            string[] days = { "05", "06", "07", "08", "09", "10" };
            int[] hours = { 10, 10, 10, 10, 7, 6 };
            for (int i = 0; i < days.Length; i++)
                sql.Add("INSERT INTO TMS_TRANS ([DATE], EMP_NO, WK_HRS) VALUES ('2026-01-" + days[i] + "', '" + emp + "', " + hours[i] + ")");
            Run(sql.ToArray());
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/OTComparison.aspx", new Dictionary<string, string>
                    {
                        { "txtDateFrom", "01/01/2026" }, { "txtDateTo", "31/01/2026" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("OT Comparison REPORT AS AT JANUARY 2026", book);
                    // A salaried employee's hourly rate is his yearly basic over his pay group's yearly hours (STD: 2288):
                    // 2288 x 12 / 2288 = 12; 8 daily and 9 weekly overtime hours at 18 an hour.
                    Assert.Contains(emp + "\tOvertime Lim " + emp + "\t\tSALARY\t\t8\t9\t12\t2288\t144\t162\t162\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The exception report (ExceptionReport, Excel, full month): the employee paid in the chosen period whose nett wage
        // came to nothing is listed with his basic pay; an employee with a nett wage is not.
        [Fact]
        public void ExceptionReportListsTheEmployeeWithNoNettWage()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 5).ToUpper();
            string emp = "EX" + id, paid = "EY" + id;
            string[] cleanup = PaidEmployee(emp, "Exception Ho " + emp, "'BASIC', 'WAGES', 1500, 0", "'NETT_WAGE', 'WAGES', 0, 0");
            string[] cleanupPaid = PaidEmployee(paid, "Paid Ho " + paid, "'BASIC', 'WAGES', 1500, 0", "'NETT_WAGE', 'WAGES', 1200, 0");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/ExceptionReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ddlCycle", "F" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("EXCEPTION REPORT AS AT JANUARY 2026", book);
                    Assert.Matches(emp + "\tException Ho " + emp + "\t.*1500\t0\t", book);
                    Assert.DoesNotContain(paid, book);
                }
            }
            finally
            {
                Run(cleanup);
                Run(cleanupPaid);
            }
        }

        // The crew accountability report (CrewAccountabilityReport, Excel, full month): the employee paid in the chosen
        // period is accounted for with the days his basic pay was paid for and that pay.
        [Fact]
        public void CrewAccountabilityReportAccountsForTheEmployeePaidInThePeriod()
        {
            string emp = "CA" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup = PaidEmployee(emp, "Crew Ng " + emp, "'BASIC', 'WAGES', 2100, 0");
            Run("UPDATE P_HTRX SET FREQUENCY = 21 WHERE EMPCODE = '" + emp + "' AND PAYCODE = 'BASIC'");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/CrewAccountabilityReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ddlCycle", "F" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("CREW ACCOUNTABILITY REPORT AS AT JANUARY 2026", book);
                    Assert.Matches(emp + "\tCrew Ng " + emp + "\t.*\t21\t2100\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The man hour report (ManHourReport, Excel, detail grouped by department): the employee of the chosen
        // department is listed with his hours of the login period, his basic pay's days times his pay group's
        // working hours a day (PAYGROUPMASTER.WorkingHours, NVARCHAR) and his annual leave taken priced the same way.
        [Fact]
        public void ManHourReportListsTheEmployeesHoursByDepartment()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "MH" + id, dep = "DM" + id;
            string[] cleanup =
            {
                "DELETE FROM LEAV_TRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'",
                "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM PAYGROUPMASTER WHERE PayGroup = '" + emp + "'", "DELETE FROM CODE WHERE CODE = '" + dep + "'",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + dep + "', 'Man hour dept', 'DEP', 1)",
                "INSERT INTO PAYGROUPMASTER (PayGroup, [Year], WorkingHours) VALUES ('" + emp + "', 2026, '8')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, HIRED_DATE, PAY_GROUP, PAY_TYPE) VALUES ('" + emp + "', 'Hour Tan " + emp + "', 'DEMO', 'DEMO', '2015-03-01', '" + emp + "', 'M')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT) VALUES ('" + emp + "', '202601', 'DEMO', '" + dep + "')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, FREQUENCY, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'BASIC', 'WAGES', 22, 3000, 0)",
                "INSERT INTO LEAV_TRX (EMPCODE, LEAVE_CODE, [DATE], PERIOD, [DAY], APPROVED) VALUES ('" + emp + "', 'ANNU', '2026-01-13', '202601', 1, 'Y')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/ManHourReport.aspx", new Dictionary<string, string>
                    {
                        { "txtFromDate", "01/01/2026" }, { "txtToDate", "31/01/2026" }, { "ddlGroupby1", "DEP" }, { "ddlGroupby2", "" },
                        { "ddlReportType", "D" }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Contains("MAN HOUR REPORT by DEPARTMENT", book);
                    Assert.Contains(dep + " (Man hour dept)", book);
                    // 22 days of 8 hours: 176, of which 8 were annual leave (1 day); public holidays of the month are
                    // taken out of the hours worked and added back, so the total stays 176.
                    Assert.Matches(emp + "\tHour Tan " + emp + "\t" + dep + " \\(Man hour dept\\)\t[0-9.]+\t0\t8\t0\t[0-9.]+\t0\t0\t176\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The TALRENIX payroll costing report (TALRENIX/PayrollCostingReport, Excel): the monthly-paid employee's basic
        // pay and employer CPF of the period (two cycles ticked) are split over the projects of his timesheet days by man-days.
        [Fact]
        public void PayrollCostingReportSplitsTheEmployeesPayOverHisProjectsByManDays()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "PC" + id, projA = "PA" + id, projB = "PB" + id;
            string[] cleanup =
            {
                "DELETE FROM TMS_TRANS_OES WHERE EMP_NO = '" + emp + "'", "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'",
                "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM CODE WHERE CATEGORY = 'PRJ' AND CODE IN ('" + projA + "', '" + projB + "')",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + projA + "', 'Project A " + id + "', 'PRJ')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('" + projB + "', 'Project B " + id + "', 'PRJ')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, COMPANYCODE, COMPANY_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Costing Lim " + id + "', 'S', 'DEMO', 'DEMO', '2015-03-01')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, OCCUPATION) VALUES ('" + emp + "', '202601', 'DEMO', 'FITTER')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'BASIC', 'A', 3000, 0)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'CPFEMP', 'D', 600, 510)",
                "INSERT INTO TMS_TRANS_OES (EMP_NO, [DATE], PROJECT_NO, JOB_GRADE_CODE, _DAY, NM_HRS, [STATUS]) VALUES ('" + emp + "', '2026-01-05', '" + projA + "', 'GW', 10, 80, 'A')",
                "INSERT INTO TMS_TRANS_OES (EMP_NO, [DATE], PROJECT_NO, JOB_GRADE_CODE, _DAY, NM_HRS, [STATUS]) VALUES ('" + emp + "', '2026-01-19', '" + projB + "', 'GW', 20, 160, 'A')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/TALRENIX/PayrollCostingReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ckbCycle1$0", "E" }, { "ckbCycle1$1", "M" }, { "mtsddlProject$txtValue", projA + "," + projB }, { "btnExportExcel", "btnExportExcel" },
                    }));
                    // A third of his man-days fall on project A: 1000 of the basic and 170 of the employer CPF.
                    Assert.Matches(emp + "\tCosting Lim " + id + "\tFITTER\t" + projA + "\tGW\t1000\t170\t", book);
                    Assert.Matches(emp + "\tCosting Lim " + id + "\tFITTER\t" + projB + "\tGW\t2000\t340\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The cost centre allocation report (CustomizeReport/CostCenterAllocationReport, Excel): the employee's basic pay
        // of the period is split over the cost centres of his allocation (COSTCTR) by their percentages.
        [Fact]
        public void CostCenterAllocationReportSplitsTheBasicPayOverTheEmployeesCostCentres()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "CA" + id;
            string[] cleanup =
            {
                "DELETE FROM COSTCTR WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMP_PROS WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE, DEPARTMENT_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Alloc Tan " + id + "', 'S1234567A', 'DEMO', 'GEN', '2015-03-01')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT) VALUES ('" + emp + "', '202601', 'DEMO', 'GEN')",
                "INSERT INTO EMP_PROS (EMP_NO, PAY_EFFECTIVE_DATE, DEPARTMENT, JOBGRADE, CATEGORY, OCCUPATION, NEW_SALARY) VALUES ('" + emp + "', '2025-01-01', 'GEN', 'G1', 'CAT1', 'CLERK', 4000)",
                "INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE) VALUES ('" + emp + "', '202601', 60, 'CA" + id + "')",
                "INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE) VALUES ('" + emp + "', '202601', 40, 'CB" + id + "')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'BASIC', 'WAGES', 4000, 0)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', 'TRANSP', 'ALLOW', 200, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/CustomizeReport/CostCenterAllocationReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ckbCycle1$0", "E" }, { "ddlFromEmployee", emp }, { "ddlToEmployee", emp },
                        { "ddlGroupby1", "DEP" }, { "ddlReportType", "D" }, { "ddlReportFormat", "1" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Matches(emp + "\\tAlloc Tan " + id + "\\t.*\\tCA" + id + "\\t60\\tCLERK\\tG1\\t2400\\t", book);
                    Assert.Matches(emp + "\\tAlloc Tan " + id + "\\t.*\\tCB" + id + "\\t40\\tCLERK\\tG1\\t1600\\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The pivot table report (PivotTableReport, summary format, Excel): the page copies the chosen periods' pay rows
        // into the user's P_HTRX_TEMP and SP_PIVOT_REPORT_NEW lists each employee's pay items of the period.
        [Fact]
        public void PivotTableReportListsTheEmployeesPayItemsOfThePeriod()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "PV" + id;
            string[] cleanup = PaidEmployee(emp, "Pivot Ong " + id, "'BASIC', 'WAGES', 3100, 0", "'TRANSP', 'ALLOW', 150, 0");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/PivotTableReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ckbCycle1$0", "E" }, { "ddlFormat", "S" },
                        { "ddlType", "T1" }, { "chkNRIC", "on" }, { "btnExportToExcel2", "btnExportToExcel2" },
                    }));
                    Assert.Contains(emp + "\tPivot Ong " + id + "\tS7654321D\t202601\tDEMO\tBASIC\t3100\t", book);
                    Assert.Contains(emp + "\tPivot Ong " + id + "\tS7654321D\t202601\tDEMO\tTRANSP\t150\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The pivot table report split by cost centre: an employee allocated 60/40 over two cost centres of the period
        // gets his pay item once per cost centre, the last share taking what the rounded first one leaves.
        [Fact]
        public void PivotTableReportSplitByCostCentreSharesThePayItemOverTheAllocation()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "PS" + id;
            var cleanup = new List<string>(PaidEmployee(emp, "Split Ong " + id, "'BASIC', 'WAGES', 3100.05, 0")) { "DELETE FROM COSTCTR WHERE CLASSIFICATION = '" + emp + "'" };
            // the other employees paid in the period get a whole allocation for the run, else the split sends the error log
            Run("INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE, CLASSIFICATION) VALUES ('" + emp + "', '202601', 60, 'CC1', '" + emp + "'), ('" + emp + "', '202601', 40, 'CC2', '" + emp + "')",
                "INSERT INTO COSTCTR (EMPCODE, PERIOD, D_PERCENT, COST_CENTRE, CLASSIFICATION) SELECT DISTINCT EMPCODE, '202601', 100, 'CC1', '" + emp + "' FROM P_HTRX "
                + "WHERE PERIOD = '202601' AND EMPCODE NOT IN (SELECT EMPCODE FROM COSTCTR WHERE PERIOD = '202601' AND D_PERCENT <> 0)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/PivotTableReport.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ckbCycle1$0", "E" }, { "ddlFormat", "S" },
                        { "ddlType", "T1" }, { "chkNRIC", "on" }, { "chkSplitCC", "on" }, { "btnExportToExcel2", "btnExportToExcel2" },
                    }));
                    Assert.Contains(emp + "\tSplit Ong " + id + "\tS7654321D\t202601\tDEMO\tBASIC\t1860.03\t", book);
                    Assert.Contains(emp + "\tSplit Ong " + id + "\tS7654321D\t202601\tDEMO\tBASIC\t1240.02\t", book);
                }
            }
            finally
            {
                Run(cleanup.ToArray());
            }
        }

        // The chart desktop (Chart/GraphicDesktop): a new chart profile of the user's group, by department, for the
        // departments ticked in the axis list, is saved (GRAPHIC_GROUP) with its periods and chart type.
        [Fact]
        public void ChartDesktopSavesANewChartProfileForTheTickedDepartment()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string dep = "GD" + id;
            string[] cleanup = { "DELETE FROM GRAPHIC_GROUP WHERE DETAIL LIKE '%" + dep + "%'", "DELETE FROM CODE WHERE CATEGORY = 'DEP' AND CODE = '" + dep + "'" };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + dep + "', 'Chart Dept " + id + "', 'DEP', 1)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    const string page = "ReportFlex/Chart/GraphicDesktop.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "btnNew", "btnNew" } });
                    Match box = Regex.Match(html, "name=\"(GridAxisX\\$ctl\\d+\\$itemCheckbox)\"(?:(?!</tr>).)*?<td>" + dep + "</td>", RegexOptions.Singleline);
                    Assert.True(box.Success, "the department is not in the axis list");
                    site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "ddlAxisX", "DEP" }, { "ddlNewPeriodFrom", "202601" }, { "ddlNewPeriodTo", "202601" }, { "ddlChartType", "2" },
                        { box.Groups[1].Value, "on" }, { "btnSaveNewProfile", "btnSaveNewProfile" },
                    });
                    var rows = Read("SELECT GROUPID, CODE, DETAIL, CHARTTYPE, OPTIONS, PERIODFROM, PERIODTO FROM GRAPHIC_GROUP WHERE DETAIL LIKE '%" + dep + "%'");
                    Assert.Equal(1, rows.Rows.Count);
                    Assert.Equal("ADMIN", rows.Rows[0]["GROUPID"].ToString().Trim());
                    Assert.Equal("DEP", rows.Rows[0]["CODE"].ToString().Trim());
                    Assert.Equal("BASIC", rows.Rows[0]["OPTIONS"].ToString().Trim());
                    Assert.Equal(dep + ",", rows.Rows[0]["DETAIL"].ToString().Trim());
                    Assert.Equal("2", rows.Rows[0]["CHARTTYPE"].ToString().Trim());
                    Assert.Equal("202601", rows.Rows[0]["PERIODFROM"].ToString().Trim());
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The graphical analysis (Chart/GraphicalAnalysis, its page method GetAllRecords, which the page's chart script
        // calls): the basic pay of the period summed by department, one point per ticked department with its name.
        [Fact]
        public void GraphicalAnalysisChartsTheBasicPayOfTheTickedDepartment()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string dep = "GA" + id, emp = "GE" + id;
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM CODE WHERE CATEGORY = 'DEP' AND CODE = '" + dep + "'" };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + dep + "', 'Chart Dept " + id + "', 'DEP', 1)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, DEPARTMENT_CODE) VALUES ('" + emp + "', 'Chart Tan " + id + "', 'DEMO', '" + dep + "')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', '" + dep + "', 'BASIC', 'WAGES', 2750, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    Assert.Contains("GraphicalAnalysis", site.Get("ReportFlex/Chart/GraphicalAnalysis.aspx"));
                    HttpResponseMessage response = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + "ReportFlex/Chart/GraphicalAnalysis.aspx/GetAllRecords")
                    {
                        Content = new StringContent("{\"param\":{\"codes\":\"" + dep + "\",\"type\":\"DEP\",\"cycles\":\"E\",\"group\":\"\",\"report\":\"BASIC\","
                            + "\"from\":\"202601\",\"to\":\"202601\",\"compare\":\"false\"}}", Encoding.UTF8, "application/json"),
                    });
                    string body = response.Content.ReadAsStringAsync().Result;
                    Assert.True(response.IsSuccessStatusCode, body);
                    Assert.Contains("\\\"ITEM\\\":\\\"Chart Dept " + id + "\\\",\\\"AMT\\\":2750", body);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The payroll department report (CustomizeReport/PayrollDepartmentRptMGMT, detail by department, Excel): the
        // employee of the period is listed under his department with his basic and prorated salary (EMP_PROS) and the
        // allowance paid in the period in the first pay item column.
        [Fact]
        public void PayrollDepartmentReportListsTheEmployeesSalaryAndAllowanceUnderHisDepartment()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string dep = "PD" + id, emp = "PE" + id, alw = "PA" + id;
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMP_PROS WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM CODE WHERE CATEGORY = 'DEP' AND CODE = '" + dep + "'", "DELETE FROM ALLOWNCE WHERE ALLOW_CODE = '" + alw + "'" };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + dep + "', 'Dept " + id + "', 'DEP', 1)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE, DEPARTMENT_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Dept Lee " + id + "', 'S1234567A', 'DEMO', '" + dep + "', '2015-03-01')",
                "INSERT INTO EMPSERV (PERIOD, EMP_NO, COMPANY, DEPARTMENT) VALUES ('202601', '" + emp + "', 'DEMO', '" + dep + "')",
                "INSERT INTO EMP_PROS (EMP_NO, PAY_EFFECTIVE_DATE, LASTUPDATEDATE, DEPARTMENT, NEW_SALARY) VALUES ('" + emp + "', '2020-01-01', '2020-01-01', '" + dep + "', 4100)",
                "INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC]) VALUES ('" + alw + "', '2026', 'Allowance " + id + "')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', '" + dep + "', 'BASIC', 'WAGES', 4100, 0), "
                    + "('202601', 'E', '" + emp + "', 'DEMO', '" + dep + "', '" + alw + "', 'ALLOW', 230, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    string book = WorkbookText(PostFile(site, "ReportFlex/CustomizeReport/PayrollDepartmentRptMGMT.aspx", new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "ckbFullMonth", "on" },
                        { "radioBLPrintBy", "D" }, { "btnExportToExcel", "btnExportToExcel" },
                    }));
                    Assert.Contains(dep + "\tDept " + id + "\t\t\t" + emp + "\tDept Lee " + id + "\tS1234567A\t", book);
                    Assert.Contains("\t4100\t4100\t230\t", book);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // Payroll by Pay Type (ReportFlex/Payroll_Customize_Report) exported as the page opens for 202601 (the login cycle E
        // ticked in its cycle boxes, all pay types): sheet 1 lists each of DEMO's paid employees once (its company rows; the
        // cost-centre rows are the second sheet's groups).
        [Fact]
        public void PayrollByPayTypeDefaultExportListsTheEmployeesPaid()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                const string path = "ReportFlex/Payroll_Customize_Report.aspx";
                string page = site.Get(path);
                Assert.Contains("name=\"ckbCycle1$0\" checked=\"checked\" value=\"E\"", page);
                string book = WebSite.WorkbookText(site.PostBackForFile(path, page, new Dictionary<string, string>
                {
                    { "ddlCompany", "DEMO" }, { "ckbCycle1$0", "E" }, { "btnExport", "btnExport" },
                }));
                string sheet1 = book.Substring(0, book.IndexOf("Payroll Report by Pay Type", StringComparison.Ordinal));
                Assert.Single(Regex.Matches(sheet1, "\nRPS00001\tTAY PEI SHAN\t"));
            }
        }

        // Salary Variance (Payroll/salaryvariancereport, Excel, by department) of 202601: RPS00001's BASIC is printed as the
        // number 3200, not as a percentage (320000.00%).
        [Fact]
        public void SalaryVariancePrintsTheBasicAsANumber()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                const string path = "Payroll/salaryvariancereport.aspx";
                byte[] bytes = site.PostBackForFile(path, site.Get(path), new Dictionary<string, string>
                {
                    { "ddlPeriod", "202601" }, { "ddlGrouping", "DEPARTMENT" }, { "ddlCurrency", "Source" }, { "btnGenerateExcel", "btnGenerateExcel" },
                });
                IWorkbook wb = WorkbookFactory.Create(new MemoryStream(bytes));
                var formatter = new DataFormatter();
                var text = new StringBuilder();
                foreach (IRow row in wb.GetSheetAt(0))
                {
                    foreach (ICell cell in row) text.Append(formatter.FormatCellValue(cell)).Append('\t');
                    text.Append('\n');
                }
                Assert.Matches("\nRPS00001\tTAY PEI SHAN\t1\t1\t0\t0\t3200\t3200\t0\t", text.ToString());
            }
        }
    }
}
