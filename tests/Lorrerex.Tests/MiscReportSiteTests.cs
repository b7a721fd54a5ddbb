using System;
using System.Collections.Generic;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The misc ReportFlex reports (thrift and loan, union listing, wage planning, the FlexCel sample pages), driven over
    /// HTTP signed in as ADMIN on an employee of department GEN that each test adds and removes.
    /// </summary>
    public class MiscReportSiteTests
    {
        /// <summary>Runs the job on an employee of GEN in period 202601 (his rows given by the test), then removes him.</summary>
        private static void WithEmployee(string[] rows, string[] cleanup, Action<WebSite, string> job, out string emp)
        {
            emp = "MR" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string e = emp;
            var all = new List<string>();
            foreach (string c in cleanup) all.Add(c.Replace("{emp}", e));
            all.Add("DELETE FROM EMPSERV WHERE EMP_NO = '" + e + "'");
            all.Add("DELETE FROM EMPLOYEE WHERE EMP_NO = '" + e + "'");
            try
            {
                Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, DEPARTMENT_CODE, HIRED_DATE, SEX) VALUES ('" + e + "', 'Misc Tan " + e + "', 'DEMO', 'DEMO', 'GEN', '2015-03-01', 'M')",
                    "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT, NEW_SALARY) VALUES ('" + e + "', '202601', 'DEMO', 'GEN', 3000)");
                foreach (string r in rows) Run(r.Replace("{emp}", e));
                using (var site = new WebSite())
                {
                    site.SignIn();
                    job(site, e);
                }
            }
            finally
            {
                Run(all.ToArray());
            }
        }

        /// <summary>
        /// Pay Variance (customised) of 202601 (CustomizeReport/PayVarianceIndex_Customize, Excel, full month)
        /// lists the seeded RPS00001's final run (TRIAL_RUN F): his basic pay 3,200.
        /// </summary>
        [Fact]
        public void CustomisedPayVarianceListsTheSeededSingaporeEmployee()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                const string page = "ReportFlex/CustomizeReport/PayVarianceIndex_Customize.aspx";
                string book = WebSite.WorkbookText(site.PostBackForFile(page, site.Get(page), new Dictionary<string, string>
                {
                    { "ddlFromEmployee", "RPS00001" }, { "ddlToEmployee", "RPS00001" }, { "ckbFullMonth", "on" }, { "btnNewExcel", "btnNewExcel" },
                }));
                Assert.Matches("RPS00001\tTAY PEI SHAN\t", book);
                Assert.Matches("\tBASIC\t[^\t\n]*\t0\t3200\t3200\t", book);
            }
        }

        /// <summary>
        /// The customised Department Report's detail (CustomizeReport/PayrollDepartmentRptMGMT, by department,
        /// Excel) of 202601 lists the seeded MMG00001 by his seeded career row (its LASTUPDATEDATE), paid 2,800 and a 150
        /// allowance by the test.
        /// </summary>
        [Fact]
        public void DepartmentReportDetailListsTheSeededCareerRowsEmployee()
        {
            Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, TRIAL_RUN) VALUES ('202601', 'E', 'MMG00001', 'DEMO', 'BASIC', 'WAGES', 2800, 0, 'F'), ('202601', 'E', 'MMG00001', 'DEMO', 'TRANSPRT', 'ALLOW', 150, 0, 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "ReportFlex/CustomizeReport/PayrollDepartmentRptMGMT.aspx";
                    string book = WebSite.WorkbookText(site.PostBackForFile(page, site.Get(page), new Dictionary<string, string>
                    {
                        { "ddlPeriod", "202601" }, { "ddlFromEmployee", "MMG00001" }, { "ddlToEmployee", "MMG00001" }, { "ckbFullMonth", "on" },
                        { "radioBLPrintBy", "D" }, { "btnExportToExcel", "btnExportToExcel" },
                    }));
                    Assert.Contains("MMG00001\tLIM MEI LING\t", book);
                }
            }
            finally
            {
                Run("DELETE FROM P_HTRX WHERE EMPCODE = 'MMG00001' AND PERIOD = '202601'");
            }
        }

        /// <summary>
        /// Thrift and loan (Excel, grouped by department with its subtotal and the grand total, on the plainest
        /// ReportFlex/Template/ThriftandloanReport_GB1.xls): his THRIFTLOAN amounts under GEN, its subtotal and the total.
        /// </summary>
        [Fact]
        public void ThriftAndLoanReportListsTheEmployeesAmountsByDepartment()
        {
            string emp;
            WithEmployee(new[] { "INSERT INTO THRIFTLOAN (CODE, EMP_NO, SUBSCRIPT, LOAN, INTEREST, DEPOSIT, TOTAL, PERIOD) VALUES ('TL', '{emp}', 11.5, 200, 7.25, 30, 248.75, '202601')" },
                new[] { "DELETE FROM THRIFTLOAN WHERE EMP_NO = '{emp}'" }, (site, e) =>
                {
                    const string page = "ReportFlex/ThriftandloanReport.aspx";
                    string book = WebSite.WorkbookText(site.PostBackForFile(page, site.Get(page), new Dictionary<string, string>
                    {
                        { "ddlGroupby1", "DEP" }, { "ddlGroupby2", "" }, { "chkGB1SubTotal", "on" }, { "chkGrandTotal", "on" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Matches("GEN \\(General\\)\t\n(.*\n)*" + e + "\tMisc Tan " + e + "\t11.5\t200\t7.25\t30\t248.75\t", book);
                    Assert.Contains("DEPARTMENT Sub Total:\t", book);
                    Assert.Matches("Grand Total\t", book);
                }, out emp);
        }

        /// <summary>
        /// Union listing (Excel, the login cycle E, the union deduction UNION the page picks, grouped by department):
        /// his period's UNION pay line under GEN.
        /// </summary>
        [Fact]
        public void UnionListingReportListsTheUnionDeductionOfTheCycle()
        {
            string emp;
            WithEmployee(new[] { "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '{emp}', 'DEMO', 'GEN', 'UNION', 'DED', 12.5, 0)" },
                new[] { "DELETE FROM P_HTRX WHERE EMPCODE = '{emp}'" }, (site, e) =>
                {
                    const string page = "ReportFlex/UnionListingReport.aspx";
                    string book = WebSite.WorkbookText(site.PostBackForFile(page, site.Get(page), new Dictionary<string, string>
                    {
                        { "ddlGroupby1", "DEP" }, { "ddlGroupby2", "" }, { "ckbCycle1$0", "E" }, { "chkGrandTotal", "on" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("End Month", book);
                    Assert.Matches("GEN \\(General\\)\t\n" + e + "\tMisc Tan " + e + "\t+Male\t+12.5\t", book);
                }, out emp);
        }

        /// <summary>
        /// Wage planning: picking the department keeps his salary as each month's actual wage (EMPLAN), the save keeps the
        /// plan typed in the grid, and the preview exports both for the period on the plainest
        /// Upload/ReportFlex/PlanWageDetailReport.xls.
        /// </summary>
        [Fact]
        public void WagePlanningKeepsThePlanBesideTheActualWageAndExportsIt()
        {
            string emp;
            WithEmployee(new[] { "INSERT INTO EMP_PROS (EMP_CODE, EMP_NO, NEW_SALARY, PROGRESSION_DATE, DEPARTMENT, OCCUPATION) VALUES ('{emp}', '{emp}', 3100, '2025-01-01', 'GEN', '{emp}')" },
                new[] { "DELETE FROM EMPLAN WHERE JOBCODE = '{emp}'", "DELETE FROM EMP_PROS WHERE EMP_CODE = '{emp}'" }, (site, e) =>
                {
                    const string page = "ReportFlex/WagePlanningReport.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "__EVENTTARGET", "ddlDepartment" }, { "ddlDepartment", "GEN" } });
                    var row = System.Text.RegularExpressions.Regex.Match(html, "id=\"gvInfo_(ctl\\d+)_valPeriod[^\"]*\">202601</span>\\s*<input[^>]*name=\"gvInfo\\$\\1\\$hidOcuCode\"[^>]*value=\"" + e + "\"");
                    Assert.True(row.Success, "no grid row of " + e);
                    string prefix = "gvInfo$" + row.Groups[1].Value + "$";
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "ddlDepartment", "GEN" }, { prefix + "txtPlanWage", "4000" }, { prefix + "txtPlanEmp", "2" }, { "btnSave", "btnSave" },
                    });
                    string book = WebSite.WorkbookText(site.PostBackForFile(page, html, new Dictionary<string, string>
                    {
                        { "ddlDepartment", "GEN" }, { "ddlFromDept", "GEN" }, { "ddltoDept", "GEN" }, { "ddlFromOcu", "" }, { "ddlToOcu", "" },
                        { "ddlFromPeriod", "202601" }, { "ddlToPeriod", "202601" }, { "btnPreview", "btnPreview" },
                    }));
                    Assert.Matches("General\t\t202601\t01\t4000\t3100\t2\t1\t", book);
                }, out emp);
        }

        /// <summary>Wage planning's preview with only the start department picked (the end left empty) lists his month.</summary>
        [Fact]
        public void WagePlanningPreviewWithOnlyTheStartDepartmentListsIt()
        {
            string emp;
            WithEmployee(new[] { "INSERT INTO EMP_PROS (EMP_CODE, EMP_NO, NEW_SALARY, PROGRESSION_DATE, DEPARTMENT, OCCUPATION) VALUES ('{emp}', '{emp}', 3100, '2025-01-01', 'GEN', '{emp}')" },
                new[] { "DELETE FROM EMPLAN WHERE JOBCODE = '{emp}'", "DELETE FROM EMP_PROS WHERE EMP_CODE = '{emp}'" }, (site, e) =>
                {
                    const string page = "ReportFlex/WagePlanningReport.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "__EVENTTARGET", "ddlDepartment" }, { "ddlDepartment", "GEN" } });
                    string book = WebSite.WorkbookText(site.PostBackForFile(page, html, new Dictionary<string, string>
                    {
                        { "ddlDepartment", "GEN" }, { "ddlFromDept", "GEN" }, { "ddltoDept", "" }, { "ddlFromOcu", "" }, { "ddlToOcu", "" },
                        { "ddlFromPeriod", "202601" }, { "ddlToPeriod", "202601" }, { "btnPreview", "btnPreview" },
                    }));
                    Assert.Matches("General\t\t202601\t01\t[^\t\n]*\t3100\t[^\t\n]*\t1\t", book);
                }, out emp);
        }

        /// <summary>Wage planning keeps an employee who leaves in a later year (2027) in the login year's actual wage.</summary>
        [Fact]
        public void WagePlanningKeepsTheEmployeeWhoLeavesInALaterYear()
        {
            string emp;
            WithEmployee(new[] { "UPDATE EMPLOYEE SET TERMINATION_DATE = '2027-06-30' WHERE EMP_NO = '{emp}'",
                    "INSERT INTO EMP_PROS (EMP_CODE, EMP_NO, NEW_SALARY, PROGRESSION_DATE, DEPARTMENT, OCCUPATION) VALUES ('{emp}', '{emp}', 3100, '2025-01-01', 'GEN', '{emp}')" },
                new[] { "DELETE FROM EMPLAN WHERE JOBCODE = '{emp}'", "DELETE FROM EMP_PROS WHERE EMP_CODE = '{emp}'" }, (site, e) =>
                {
                    const string page = "ReportFlex/WagePlanningReport.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "__EVENTTARGET", "ddlDepartment" }, { "ddlDepartment", "GEN" } });
                    Assert.Matches("id=\"gvInfo_(ctl\\d+)_valPeriod[^\"]*\">202612</span>\\s*<input[^>]*name=\"gvInfo\\$\\1\\$hidOcuCode\"[^>]*value=\"" + e + "\"", html);
                }, out emp);
        }
    

        /// <summary>The FlexCel sample chart page fills its grade table (G1..G12) on the plainest ReportFlex/Template/Chart/FlexCelChart.xls.</summary>
        [Fact]
        public void FlexCelChartShowsTheHeadCountOfEachGrade()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                string text = System.Text.RegularExpressions.Regex.Replace(site.Get("ReportFlex/FlexCelChart.aspx"), "<[^>]+>", " ");
                Assert.Matches("G1\\s+1\\s+G2\\s+2\\s+(.|\\s)*G12\\s+12", text);
            }
        }

        /// <summary>The FlexCel paging page: the query of one employee's number pages his pay lines (P_HTRX) on the plainest ReportFlex/Template/FlexCelPaging.xls.</summary>
        [Fact]
        public void FlexCelPagingShowsTheEmployeesPayLines()
        {
            string emp;
            WithEmployee(new[] { "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, DEPARTMENT, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '{emp}', 'DEMO', 'GEN', 'BASIC', 'WAGES', 3456, 0)" },
                new[] { "DELETE FROM P_HTRX WHERE EMPCODE = '{emp}'" }, (site, e) =>
                {
                    const string page = "ReportFlex/FlexCelPaging.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string>
                    {
                        { "txtCompanyCode", "DEMO" }, { "txtEmpNoFrom", e }, { "txtEmpNoTo", e }, { "btnQuery", "btnQuery" },
                    });
                    Assert.Matches(e + "\\s+202601\\s+E\\s+BASIC\\s+3456\\s", System.Text.RegularExpressions.Regex.Replace(html, "<[^>]+>", " "));
                }, out emp);
        }

        /// <summary>
        /// The auto-prompting report (AutoPromptingIndex's preview): each enabled prompt item of the user with employees, its
        /// heading, his line and the count, on the plainest Upload/ReportFlex/AutoPromptReport_New.xls (rewritten at each run).
        /// </summary>
        [Fact]
        public void AutoPromptingPreviewListsTheItemsEmployees()
        {
            string emp;
            WithEmployee(new[] { "INSERT INTO EMPLOYMT (EMP_NO, EXPIRY_DATE) VALUES ('{emp}', '2026-01-20')",
                    "INSERT INTO PROMPT (USERID, RPTTYPE, REPCODE, REPDESC, ENABLED, FIELDNAME, TABLENAME, OPTIONS, PRDMTH, MONTHVALUE) VALUES ('ADMIN', 'OTH', '{emp}', 'Expiry {emp}', '1', 'EXPIRY_DATE', 'EMPLOYMT', 0, 0, 0)" },
                new[] { "DELETE FROM PROMPT WHERE REPCODE = '{emp}'", "DELETE FROM EMPLOYMT WHERE EMP_NO = '{emp}'" }, (site, e) =>
                {
                    const string index = "ReportFlex/AutoPromptingIndex.aspx";
                    string html = site.PostBack(index, site.Get(index), new Dictionary<string, string> { { "btnPreview", "btnPreview" } });
                    string text = System.Text.RegularExpressions.Regex.Replace(System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(html, "<[^>]+>", " ")), "\\s+", " ");
                    Assert.Contains("Expiry " + e + " " + e + " Misc Tan " + e + " General 20/01/2026 Total Employee Count : 1 ", text);
                }, out emp);
        }
    

        /// <summary>
        /// Pay item setup: Generate lists the year's active allowances (an allowance the test adds among them) in
        /// PAYITEM_SETUP_BYYEAR, and the save keeps the display tick of the one ticked.
        /// </summary>
        [Fact]
        public void PayItemSetupGeneratesTheYearsItemsAndSavesTheDisplayTick()
        {
            string code = "PI" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var before = new List<string>();
            foreach (System.Data.DataRow r in Read("SELECT PAYITEM FROM PAYITEM_SETUP_BYYEAR WHERE [YEAR] = '2026'").Rows) before.Add("'" + r[0].ToString().Replace("'", "''") + "'");
            try
            {
                Run("INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_ACTIVE) VALUES ('" + code + "', '2026', 'Pay item " + code + "', 'T')");
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "ReportFlex/PayItemSetup.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "btnGenerate", "btnGenerate" } });
                    var row = System.Text.RegularExpressions.Regex.Match(html, "name=\"(gvPayItemSetup\\$ctl\\d+\\$chkIsActive)\"[^>]*/>\\s*<label[^>]*>" + code + "<");
                    Assert.True(row.Success, "no grid row of " + code);
                    site.PostBack(page, html, new Dictionary<string, string> { { row.Groups[1].Value, "on" }, { "btnSave", "btnSave" } });
                    Assert.Equal("1", Read("SELECT DISPLAY FROM PAYITEM_SETUP_BYYEAR WHERE [YEAR] = '2026' AND PAYITEM = '" + code + "'").Rows[0][0].ToString().Trim());
                }
            }
            finally
            {
                Run("DELETE FROM ALLOWNCE WHERE ALLOW_CODE = '" + code + "'",
                    "DELETE FROM PAYITEM_SETUP_BYYEAR WHERE [YEAR] = '2026'" + (before.Count > 0 ? " AND PAYITEM NOT IN (" + string.Join(", ", before) + ")" : ""));
            }
        }
    

        /// <summary>
        /// Pay item template setup: the add dialogue maps a field id to a pay item of the period (its description the pay
        /// code's), and the grid lists the mapping.
        /// </summary>
        [Fact]
        public void PayItemTemplateSetupAddsAFieldMapping()
        {
            string field = new Random().Next(90000, 99999).ToString();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "ReportFlex/PayItemTemplateSetup.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "btnAddTDetail", "btnAddTDetail" } });
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "txtFieldID", field }, { "ddlPayItemPopup", "Bonus" }, { "txtDescription", "Bonus" }, { "btnAddPAYITEM", "btnAddPAYITEM" },
                    });
                    Assert.Matches(">" + field + "</span>(.|\\s)*?value=\"BONU\"(.|\\s)*?>Bonus</span>", html);
                    Assert.Equal("BONU", Read("SELECT PAYITEM FROM TEMPLATE_MAPPING_PAYITEM WHERE FIELDID = '" + field + "'").Rows[0][0].ToString().Trim());
                }
            }
            finally
            {
                Run("DELETE FROM TEMPLATE_MAPPING_PAYITEM WHERE FIELDID = '" + field + "'");
            }
        }
    

        /// <summary>
        /// Advanced graphic (ReportFlex/Chart/AdvancedGraphic): the department ticked on the X axis is added to the user
        /// group's chart list (GRAPHIC_GROUP) as a column chart of the year's periods, and the list shows it. The post carries
        /// both radio groups' ticks, as a browser sends them (the page refuses a post that leaves a group out).
        /// </summary>
        [Fact]
        public void AdvancedGraphicAddsTheTickedDepartmentsToTheChartList()
        {
            object last = Read("SELECT MAX(ID) FROM GRAPHIC_GROUP").Rows[0][0];
            string newRows = "DELETE FROM GRAPHIC_GROUP WHERE GROUPID = 'ADMIN'" + (last == DBNull.Value ? "" : " AND ID > " + last);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "ReportFlex/Chart/AdvancedGraphic.aspx";
                    string html = site.Get(page);
                    var gen = System.Text.RegularExpressions.Regex.Match(html, "name=\"(GridAxisX\\$ctl\\d+\\$itemCheckbox)\"[^>]*/>\\s*</td><td>GEN</td>");
                    Assert.True(gen.Success, "no GEN row on the X axis");
                    html = site.PostBack(page, html, new Dictionary<string, string> { { gen.Groups[1].Value, "on" }, { "ChartType", "rbCol" }, { "EditChartType", "RadioButton3" }, { "btnSave", "btnSave" } });
                    Assert.Matches("value=\"DEP\" name=\"GridDetail\\$(ctl\\d+)\\$txtCode\"(.|\\s)*?value=\"GEN,\" name=\"GridDetail\\$\\1\\$txtDetail\"", html);
                    Assert.Equal("1", Read(newRows.Replace("DELETE FROM", "SELECT CHARTTYPE FROM") + " AND DETAIL = 'GEN,'").Rows[0][0].ToString().Trim());
                }
            }
            finally
            {
                Run(newRows);
            }
        }
    }
}
