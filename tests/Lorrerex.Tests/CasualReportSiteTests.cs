using System;
using System.Collections.Generic;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The casual labour reports (CasualPaySetup), exported over HTTP signed in as ADMIN on casual rows the test adds.
    /// </summary>
    public class CasualReportSiteTests
    {
        private static readonly string[] Cleanup =
        {
            "DELETE FROM CASUAL WHERE EMPCODE = 'CRSITE1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'CRSITE1'",
            "DELETE FROM CODE WHERE CODE = 'CRSITE1' AND CATEGORY IN ('DEP', 'SEC', 'BAT')",
            "DELETE FROM P_HTRX WHERE EMPCODE = 'CRSITE1'", "DELETE FROM BANKTRX WHERE EMP_NO = 'CRSITE1'",
        };

        private static void Seed()
        {
            Run(Cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_TYPE, WORKER_TYPE, COMPANYCODE, COMPANY_CODE) VALUES ('CRSITE1', 'CASUAL REPORT SITE TEST', '2020-01-06', 'MONTHLY', 'C', 'DEMO', 'DEMO')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('CRSITE1', 'CASUAL REPORT DEPT', 'DEP', 1)",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('CRSITE1', 'CASUAL REPORT LOCATION', 'SEC', 1)",
                "INSERT INTO CASUAL (EMPCODE, PERIOD, CYCLE, BATCHNO, PDATE, DEPARTMENT_CODE, SECTION_CODE, RATE, [HOUR], AMOUNT, TOTAL_AMOUNT, COMPANYCODE) VALUES ('CRSITE1', '202601', 'E', 'CRSITE1', '2026-01-10', 'CRSITE1', 'CRSITE1', 10, 8, 80, 80, 'DEMO')",
                "INSERT INTO CASUAL (EMPCODE, PERIOD, CYCLE, BATCHNO, PDATE, DEPARTMENT_CODE, SECTION_CODE, RATE, [HOUR], AMOUNT, TOTAL_AMOUNT, COMPANYCODE) VALUES ('CRSITE1', '202601', 'E', 'CRSITE1', '2026-01-11', 'CRSITE1', 'CRSITE1', 10, 4, 40, 45.5, 'DEMO')");
        }

        /// <summary>The casual rows' pay run of 202601 E: basic 120, CPF 24 (employee) and 20 (employer), 96 paid to the bank.</summary>
        private static void SeedRun()
        {
            Seed();
            Run("INSERT INTO P_HTRX (EMPCODE, PERIOD, CYCLE, PAYCODE, AMT_EE, AMT_ER) VALUES ('CRSITE1', '202601', 'E', 'BASIC', 120, 0)",
                "INSERT INTO P_HTRX (EMPCODE, PERIOD, CYCLE, PAYCODE, AMT_EE, AMT_ER) VALUES ('CRSITE1', '202601', 'E', 'CPFEMP', -24, 20)",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, TRAN_AMT, BANK_AMT) VALUES ('CRSITE1', '202601', 'E', '7171', '0011234567', 96, 96)");
        }

        private static FlexCel.XlsAdapter.XlsFile Workbook(byte[] file)
        {
            Assert.False(System.Text.Encoding.UTF8.GetString(file, 0, Math.Min(200, file.Length)).Contains("<html"), System.Text.Encoding.UTF8.GetString(file));
            var xls = new FlexCel.XlsAdapter.XlsFile(true);
            xls.Open(new System.IO.MemoryStream(file));
            xls.ActiveSheet = 1;
            return xls;
        }

        /// <summary>
        /// Overall cost centre summary (the casual menu's first report), by cost centre: the test's cost centre and
        /// location list the casual worker once, with his 12 hours and 125.50 of the two days.
        /// </summary>
        [Fact]
        public void OverallCostCenterSummarySumsTheCostCentresCasualPay()
        {
            const string c = "ctl00$ContentPlaceHolder1$";
            Seed();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "CasualPaySetup/OverallCostCenterSummaryReport.aspx";
                    string html = site.Get(page);
                    Assert.Contains("CASUAL REPORT DEPT [CRSITE1]", html);
                    var xls = Workbook(site.PostBackForFile(page, html, new Dictionary<string, string>
                    {
                        { c + "ddlCostCentreFrom", "CRSITE1" }, { c + "ddlCostCentreTo", "CRSITE1" },
                        { c + "ddlLocationFrom", "CRSITE1" }, { c + "ddlLocationTo", "CRSITE1" },
                        { c + "txtDateFrom", "01/01/2026" }, { c + "txtDateTo", "31/01/2026" }, { c + "ddlOption", "0" },
                        { c + "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Equal("CASUAL REPORT DEPT", Convert.ToString(xls.GetCellValue(7, 1)));
                    Assert.Equal("CASUAL REPORT LOCATION", Convert.ToString(xls.GetCellValue(7, 2)));
                    Assert.Equal(1d, Convert.ToDouble(xls.GetCellValue(7, 3)));
                    Assert.Equal(12d, Convert.ToDouble(xls.GetCellValue(7, 4)));
                    Assert.Equal(125.5d, Convert.ToDouble(xls.GetCellValue(7, 5)));
                }
            }
            finally
            {
                Run(Cleanup);
            }
        }

        /// <summary>
        /// Overall cost centre summary on the seeded company's own codes, none added by the test: its department (GEN)
        /// and the section that the casual data entry gives its casual workers (NONE), where the seed had no section
        /// code and the report's section range came out empty.
        /// </summary>
        [Fact]
        public void OverallCostCenterSummaryRunsOnTheSeededCompanysCodes()
        {
            const string c = "ctl00$ContentPlaceHolder1$";
            string[] cleanup = { "DELETE FROM CASUAL WHERE EMPCODE = 'CRSITE2'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'CRSITE2'" };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_TYPE, WORKER_TYPE, COMPANYCODE, COMPANY_CODE) VALUES ('CRSITE2', 'CASUAL SEEDED CODES TEST', '2020-01-06', 'MONTHLY', 'C', 'DEMO', 'DEMO')",
                "INSERT INTO CASUAL (EMPCODE, PERIOD, CYCLE, BATCHNO, PDATE, DEPARTMENT_CODE, SECTION_CODE, RATE, [HOUR], AMOUNT, TOTAL_AMOUNT, COMPANYCODE) VALUES ('CRSITE2', '202601', 'E', 'CRSITE2', '2026-01-14', 'GEN', 'NONE', 10, 6, 60, 60, 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "CasualPaySetup/OverallCostCenterSummaryReport.aspx";
                    string html = site.Get(page);
                    Assert.Contains("None [NONE]", html);
                    var xls = Workbook(site.PostBackForFile(page, html, new Dictionary<string, string>
                    {
                        { c + "ddlCostCentreFrom", "GEN" }, { c + "ddlCostCentreTo", "GEN" }, { c + "ddlLocationFrom", "NONE" }, { c + "ddlLocationTo", "NONE" },
                        { c + "txtDateFrom", "01/01/2026" }, { c + "txtDateTo", "31/01/2026" }, { c + "ddlOption", "0" }, { c + "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Equal(new object[] { "General", "None", 1d, 6d, 60d }, new object[] { Convert.ToString(xls.GetCellValue(7, 1)), Convert.ToString(xls.GetCellValue(7, 2)),
                        Convert.ToDouble(xls.GetCellValue(7, 3)), Convert.ToDouble(xls.GetCellValue(7, 4)), Convert.ToDouble(xls.GetCellValue(7, 5)) });
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        /// <summary>
        /// Overall cost centre summary by date: a line per day of the test's cost centre (8 hours and 80, then 4 hours
        /// and 45.50) and their total.
        /// </summary>
        [Fact]
        public void OverallCostCenterSummaryByDateListsEachDaysCasualPay()
        {
            const string c = "ctl00$ContentPlaceHolder1$";
            Seed();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "CasualPaySetup/OverallCostCenterSummaryReport.aspx";
                    var xls = Workbook(site.PostBackForFile(page, site.Get(page), new Dictionary<string, string>
                    {
                        { c + "ddlCostCentreFrom", "CRSITE1" }, { c + "ddlCostCentreTo", "CRSITE1" },
                        { c + "ddlLocationFrom", "CRSITE1" }, { c + "ddlLocationTo", "CRSITE1" },
                        { c + "txtDateFrom", "01/01/2026" }, { c + "txtDateTo", "31/01/2026" }, { c + "ddlOption", "1" },
                        { c + "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Equal(8d, Convert.ToDouble(xls.GetCellValue(7, 3)));
                    Assert.Equal(80d, Convert.ToDouble(xls.GetCellValue(7, 4)));
                    Assert.Equal(45.5d, Convert.ToDouble(xls.GetCellValue(8, 4)));
                    Assert.Equal("Total", Convert.ToString(xls.GetCellValue(9, 1)));
                    Assert.Equal(125.5d, Convert.ToDouble(xls.GetCellValue(9, 4)));
                }
            }
            finally
            {
                Run(Cleanup);
            }
        }

        /// <summary>
        /// Transaction listing by department (the casual menu's second report), for period 202601 cycle E: the test's
        /// department shows its casual worker, his 12 hours and the 120 basic amount of his two days,
        /// the run's CPF (24) and his bank payment (96).
        /// </summary>
        [Fact]
        public void TransactionListingByDepartmentListsTheDepartmentsCasualPay()
        {
            const string c = "ctl00$ContentPlaceHolder1$";
            SeedRun();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "CasualPaySetup/TransactionListingReport.aspx";
                    string html = site.Get(page);
                    Assert.Contains("CASUAL REPORT LOCATION [CRSITE1]", html);
                    var xls = Workbook(site.PostBackForFile(page, html, new Dictionary<string, string>
                    {
                        { c + "chkDepartmentRange", "on" }, { c + "ddlFromDepartment", "CRSITE1" }, { c + "ddlToDepartment", "CRSITE1" },
                        { c + "ddlSectionFrom", "CRSITE1" }, { c + "ddlSectionTo", "CRSITE1" }, { c + "ddlBatchFrom", "CRSITE1" }, { c + "ddlBatchTo", "CRSITE1" },
                        { c + "ddlPeriodFrom", "202601" }, { c + "ddlPeriodTo", "202601" }, { c + "ckbCycle1$0", "E" }, { c + "ddlGroup", "D" },
                        { c + "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Equal("CASUAL REPORT DEPT", Convert.ToString(xls.GetCellValue(7, 1)));
                    Assert.Equal(1d, Convert.ToDouble(xls.GetCellValue(7, 2)));
                    Assert.Equal(12d, Convert.ToDouble(xls.GetCellValue(7, 3)));
                    Assert.Equal(120d, Convert.ToDouble(xls.GetCellValue(7, 4)));
                    Assert.Equal(24d, Convert.ToDouble(xls.GetCellValue(7, 6)));
                    Assert.Equal(96d, Convert.ToDouble(xls.GetCellValue(7, 13)));
                    Assert.Equal(120d, Convert.ToDouble(xls.GetCellValue(8, 4)));
                }
            }
            finally
            {
                Run(Cleanup);
            }
        }

        /// <summary>
        /// Summary report of employee, 202601 cycle E: the casual worker's line holds his 12 hours, 120 basic and the run's
        /// CPF of both shares (44), and the totals line sums them.
        /// </summary>
        [Fact]
        public void SummaryReportOfEmployeeListsTheWorkersHoursAmountAndCpf()
        {
            const string c = "ctl00$ContentPlaceHolder1$";
            SeedRun();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "CasualPaySetup/SummaryReportsOfEmployee.aspx";
                    string html = site.Get(page);
                    Assert.Contains("CASUAL REPORT SITE TEST [CRSITE1]", html);
                    var xls = Workbook(site.PostBackForFile(page, html, new Dictionary<string, string>
                    {
                        { c + "ddlFromEmployee", "CRSITE1" }, { c + "ddlToEmployee", "CRSITE1" }, { c + "ddlPeriodFrom", "202601" },
                        { c + "ddlPeriodTo", "202601" }, { c + "ckbCycle1$0", "E" }, { c + "ddlSortBy", "EMPCODE" }, { c + "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Equal("CRSITE1", Convert.ToString(xls.GetCellValue(7, 1)));
                    Assert.Equal(12d, Convert.ToDouble(xls.GetCellValue(7, 3)));
                    Assert.Equal(120d, Convert.ToDouble(xls.GetCellValue(7, 4)));
                    Assert.Equal(44d, Convert.ToDouble(xls.GetCellValue(7, 5)));
                    Assert.Equal(120d, Convert.ToDouble(xls.GetCellValue(8, 4)));
                }
            }
            finally
            {
                Run(Cleanup);
            }
        }

        /// <summary>
        /// Transaction listing by section (its own loader), 202601 cycle E: the test's section shows its casual worker, his
        /// 12 hours, the 120 basic amount and his bank payment (96).
        /// </summary>
        [Fact]
        public void TransactionListingBySectionListsTheSectionsCasualPay()
        {
            const string c = "ctl00$ContentPlaceHolder1$";
            SeedRun();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "CasualPaySetup/TransactionListingReport.aspx";
                    var xls = Workbook(site.PostBackForFile(page, site.Get(page), new Dictionary<string, string>
                    {
                        { c + "chkSectionRange", "on" }, { c + "ddlFromDepartment", "CRSITE1" }, { c + "ddlToDepartment", "CRSITE1" },
                        { c + "ddlSectionFrom", "CRSITE1" }, { c + "ddlSectionTo", "CRSITE1" }, { c + "ddlBatchFrom", "CRSITE1" }, { c + "ddlBatchTo", "CRSITE1" },
                        { c + "ddlPeriodFrom", "202601" }, { c + "ddlPeriodTo", "202601" }, { c + "ckbCycle1$0", "E" }, { c + "ddlGroup", "S" },
                        { c + "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Equal("CASUAL REPORT LOCATION", Convert.ToString(xls.GetCellValue(7, 1)));
                    Assert.Equal(12d, Convert.ToDouble(xls.GetCellValue(7, 3)));
                    Assert.Equal(120d, Convert.ToDouble(xls.GetCellValue(7, 4)));
                    Assert.Equal(96d, Convert.ToDouble(xls.GetCellValue(7, 13)));
                }
            }
            finally
            {
                Run(Cleanup);
            }
        }

        /// <summary>
        /// Department summary (the casual menu's third report), current month 202601 cycle E, casual workers: the test's
        /// department shows its worker, his 12 hours, 120 basic, 125.50 in all and the run's CPF of 24 and 20.
        /// </summary>
        [Fact]
        public void DepartmentSummarySumsTheDepartmentsCasualPayAndCpf()
        {
            const string c = "ctl00$ContentPlaceHolder1$";
            SeedRun();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "CasualPaySetup/DepartmentSummary.aspx";
                    string html = site.Get(page);
                    Assert.Contains("CASUAL REPORT DEPT [CRSITE1]", html);
                    var xls = Workbook(site.PostBackForFile(page, html, new Dictionary<string, string>
                    {
                        { c + "ddlFromDepartment", "CRSITE1" }, { c + "ddlToDepartment", "CRSITE1" }, { c + "ddlPrintMonth", "C" },
                        { c + "ddlSelectType", "C" }, { c + "ckbCycle1$0", "E" }, { c + "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Equal("CASUAL REPORT DEPT", Convert.ToString(xls.GetCellValue(7, 1)));
                    Assert.Equal(1d, Convert.ToDouble(xls.GetCellValue(7, 2)));
                    Assert.Equal(12d, Convert.ToDouble(xls.GetCellValue(7, 3)));
                    Assert.Equal(120d, Convert.ToDouble(xls.GetCellValue(7, 4)));
                    Assert.Equal(125.5d, Convert.ToDouble(xls.GetCellValue(7, 7)));
                    Assert.Equal(24d, Convert.ToDouble(xls.GetCellValue(7, 8)));
                    Assert.Equal(20d, Convert.ToDouble(xls.GetCellValue(7, 9)));
                }
            }
            finally
            {
                Run(Cleanup);
            }
        }
        /// <summary>
        /// Transaction listing by employee (group E, ordered by employee#), 202601 cycle E: a line per casual day of the test's
        /// worker (8 hours and 80, then 4 hours and 40) and the grand totals of hours, amount and bank payment.
        /// </summary>
        [Fact]
        public void TransactionListingByEmployeeListsEachCasualDay()
        {
            const string c = "ctl00$ContentPlaceHolder1$";
            SeedRun();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "CasualPaySetup/TransactionListingReport.aspx";
                    var xls = Workbook(site.PostBackForFile(page, site.Get(page), new Dictionary<string, string>
                    {
                        { c + "chkEmployeeRange", "on" }, { c + "ddlFromEmployee", "CRSITE1" }, { c + "ddlToEmployee", "CRSITE1" },
                        { c + "ddlFromDepartment", "CRSITE1" }, { c + "ddlToDepartment", "CRSITE1" }, { c + "ddlSectionFrom", "CRSITE1" },
                        { c + "ddlSectionTo", "CRSITE1" }, { c + "ddlBatchFrom", "CRSITE1" }, { c + "ddlBatchTo", "CRSITE1" },
                        { c + "ddlPeriodFrom", "202601" }, { c + "ddlPeriodTo", "202601" }, { c + "ckbCycle1$0", "E" }, { c + "ddlGroup", "E" },
                        { c + "ddlOrderBy", "EMPCODE" }, { c + "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Equal("CRSITE1", Convert.ToString(xls.GetCellValue(7, 1)));
                    Assert.Equal(8d, Convert.ToDouble(xls.GetCellValue(7, 5)));
                    Assert.Equal(80d, Convert.ToDouble(xls.GetCellValue(7, 6)));
                    Assert.Equal(40d, Convert.ToDouble(xls.GetCellValue(8, 6)));
                    Assert.Equal(12d, Convert.ToDouble(xls.GetCellValue(9, 5)));
                    Assert.Equal(120d, Convert.ToDouble(xls.GetCellValue(9, 6)));
                    Assert.Equal(96d, Convert.ToDouble(xls.GetCellValue(9, 15)));
                }
            }
            finally
            {
                Run(Cleanup);
            }
        }

        /// <summary>
        /// Transaction check list summary by batch (group B, its own loader), 202601 cycle E: the test's batch shows the 120
        /// basic amount and 125.50 in all, and the totals line the same.
        /// </summary>
        [Fact]
        public void TransactionListingByBatchSumsTheBatchsCasualPay()
        {
            const string c = "ctl00$ContentPlaceHolder1$";
            Seed();
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('CRSITE1', 'CASUAL REPORT BATCH', 'BAT', 1)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "CasualPaySetup/TransactionListingReport.aspx";
                    var xls = Workbook(site.PostBackForFile(page, site.Get(page), new Dictionary<string, string>
                    {
                        { c + "chkBatchRange", "on" }, { c + "ddlBatchFrom", "CRSITE1" }, { c + "ddlBatchTo", "CRSITE1" },
                        { c + "ddlPeriodFrom", "202601" }, { c + "ddlPeriodTo", "202601" }, { c + "ckbCycle1$0", "E" }, { c + "ddlGroup", "B" },
                        { c + "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Equal("CRSITE1", Convert.ToString(xls.GetCellValue(7, 1)));
                    Assert.Equal(120d, Convert.ToDouble(xls.GetCellValue(7, 2)));
                    Assert.Equal(125.5d, Convert.ToDouble(xls.GetCellValue(7, 4)));
                    Assert.Equal(125.5d, Convert.ToDouble(xls.GetCellValue(8, 4)));
                }
            }
            finally
            {
                Run(Cleanup);
            }
        }

        /// <summary>
        /// Transaction check list summary in its default layout (landscape, by department, batch and employee), 202601 cycle E:
        /// a line per casual day of the test's worker (8 hours and 80, then 4 hours and 45.50 in all) and the grand totals.
        /// </summary>
        [Fact]
        public void TransactionCheckListSummaryListsEachCasualDayWithGrandTotals()
        {
            const string c = "ctl00$ContentPlaceHolder1$";
            Seed();
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, N1CLAIM) VALUES ('CRSITE1', 'CASUAL REPORT BATCH', 'BAT', 1, '202601')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "CasualPaySetup/TransactionListingSummaryReport.aspx";
                    string html = site.Get(page);
                    Assert.Contains("CASUAL REPORT SITE TEST [CRSITE1]", html);
                    var xls = Workbook(site.PostBackForFile(page, html, new Dictionary<string, string>
                    {
                        { c + "ddlFromEmployee", "CRSITE1" }, { c + "ddlToEmployee", "CRSITE1" }, { c + "ddlFromDepartment", "CRSITE1" },
                        { c + "ddlToDepartment", "CRSITE1" }, { c + "ddlSectionFrom", "CRSITE1" }, { c + "ddlSectionTo", "CRSITE1" },
                        { c + "ddlBatchFrom", "CRSITE1" }, { c + "ddlBatchTo", "CRSITE1" }, { c + "ddlPeriodFrom", "202601" },
                        { c + "ddlPeriodTo", "202601" }, { c + "ckbCycle1$0", "E" }, { c + "btnExportExcel", "btnExportExcel" },
                    }));
                    Assert.Equal("CASUAL REPORT DEPT", Convert.ToString(xls.GetCellValue(7, 1)));
                    Assert.Equal("CRSITE1", Convert.ToString(xls.GetCellValue(7, 2)));
                    Assert.Equal(8d, Convert.ToDouble(xls.GetCellValue(7, 7)));
                    Assert.Equal(80d, Convert.ToDouble(xls.GetCellValue(7, 10)));
                    Assert.Equal(45.5d, Convert.ToDouble(xls.GetCellValue(8, 10)));
                    Assert.Equal(12d, Convert.ToDouble(xls.GetCellValue(9, 7)));
                    Assert.Equal(125.5d, Convert.ToDouble(xls.GetCellValue(9, 10)));
                }
            }
            finally
            {
                Run(Cleanup);
            }
        }

        /// <summary>
        /// Casual data entry (NewCasualDataEntry): picking the test's batch lists its casual entries of 202601 E (12 hours), and
        /// a new entry of 5 hours at 10 saved from the page is stored in that batch and period and counted in the batch's totals.
        /// </summary>
        [Fact]
        public void CasualDataEntryListsTheBatchAndSavesANewEntry()
        {
            const string c = "ctl00$ContentPlaceHolder1$";
            Seed();
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, N1CLAIM) VALUES ('CRSITE1', 'CASUAL REPORT BATCH', 'BAT', 1, '202601')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "CasualPaySetup/NewCasualDataEntry.aspx";
                    var keep = new Dictionary<string, string> { { c + "ddlBatchNo", "CRSITE1" }, { c + "ddlPeriod", "202601" }, { c + "ddlCycle", "E" } };
                    string html = site.Get(page);
                    Assert.Contains("CASUAL REPORT BATCH [CRSITE1]", html);
                    html = site.PostBack(page, html, new Dictionary<string, string>(keep) { { "__EVENTTARGET", c + "ddlBatchNo" } });
                    Assert.Contains("CASUAL REPORT SITE TEST", html);
                    Assert.Contains(">12.00<", html);
                    html = site.PostBack(page, html, new Dictionary<string, string>(keep) { { c + "btnNew", "btnNew" } });
                    html = site.PostBack(page, html, new Dictionary<string, string>(keep)
                    {
                        { c + "txtEmpCode", "CRSITE1" }, { c + "ddlDepartment", "CRSITE1" }, { c + "ddlSection", "CRSITE1" }, { c + "txtPdate", "13/01/2026" },
                        { c + "txtHourDay", "5" }, { c + "txtRATE", "10" }, { c + "txtAmount", "50" }, { c + "btnSave", "ADD" },
                    });
                    Assert.Contains("Save successful.", html);
                    Assert.Contains(">17.00<", html);
                    var saved = Read("SELECT [HOUR], AMOUNT, TOTAL_AMOUNT FROM CASUAL WHERE EMPCODE = 'CRSITE1' AND BATCHNO = 'CRSITE1' AND PERIOD = '202601' AND CYCLE = 'E' AND PDATE = '2026-01-13'");
                    Assert.Equal(1, saved.Rows.Count);
                    Assert.Equal(5d, Convert.ToDouble(saved.Rows[0]["HOUR"]));
                    Assert.Equal(50d, Convert.ToDouble(saved.Rows[0]["TOTAL_AMOUNT"]));
                }
            }
            finally
            {
                Run(Cleanup);
            }
        }
    }
}
