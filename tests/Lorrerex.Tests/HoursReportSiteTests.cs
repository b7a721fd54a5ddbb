using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The ReportFlex overtime, negative work hour, leave and staff-list reports, driven over HTTP signed in as ADMIN
    /// (period 202601, cycle E) on an employee of department GEN that each test adds and removes.
    /// </summary>
    public class HoursReportSiteTests
    {
        /// <summary>Adds an employee of GEN (his extra columns, his service periods), runs the job, then removes him and his rows.</summary>
        private static void WithEmployee(string columns, string values, string[] periods, string[] rows, string[] cleanup, Action<WebSite, string> job)
        {
            string e = "HR" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var all = new List<string>();
            foreach (string c in cleanup) all.Add(c.Replace("{emp}", e));
            all.Add("DELETE FROM EMPSERV WHERE EMP_NO = '" + e + "'");
            all.Add("DELETE FROM EMPLOYEE WHERE EMP_NO = '" + e + "'");
            try
            {
                Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, DEPARTMENT_CODE, HIRED_DATE" + columns + ") VALUES ('" + e + "', 'Hours Tan " + e + "', 'DEMO', 'DEMO', 'GEN', '2015-03-01'" + values + ")");
                foreach (string p in periods)
                    Run("INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT, NEW_SALARY) VALUES ('" + e + "', '" + p + "', 'DEMO', 'GEN', 3000)");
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
        /// Overtime payment analysis (OvertimeAnalysisReport, type OPA, db/96 SP_Get_OvertimePaymentAnalysisReport, on the
        /// plainest Upload/ReportFlex/OvertimePaymentAnalysisReport.xls): his two OVERTIME lines of OT15 in 202601, hours and pay summed.
        /// </summary>
        [Fact]
        public void OvertimePaymentAnalysisSumsTheEmployeesOvertimeHoursAndPay()
        {
            WithEmployee("", "", new[] { "202601" }, new[]
            {
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, [HOUR], TRANSTYPE) VALUES ('202601', 'E', '{emp}', 'OT15', 46.5, 3, 'OVERTIME')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, [HOUR], TRANSTYPE) VALUES ('202601', 'M', '{emp}', 'OT15', 31, 2, 'OVERTIME')",
            }, new[] { "DELETE FROM P_HTRX WHERE EMPCODE = '{emp}'" }, (site, e) =>
            {
                const string page = "ReportFlex/OvertimeAnalysisReport.aspx";
                string book = WebSite.WorkbookText(site.PostBackForFile(page, site.Get(page), new Dictionary<string, string>
                {
                    { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ddlReportType", "OPA" }, { "btnExportExcel", "btnExportExcel" },
                }));
                Assert.Contains("Overtime Payment Analysis Report", book);
                Assert.Contains(e + "\tHours Tan " + e + "\tGEN\t202601\tOT15\t5\t77.5\t", book);
            });
        }

        /// <summary>
        /// Negative work hour report (period 202601, cycle E: from the 16th, on the plainest
        /// Upload/ReportFlex/NegativeWorkHourReport.xls): his timesheet day of -1.5 worked hours, not his day of 8.
        /// </summary>
        [Fact]
        public void NegativeWorkHourReportListsTheDayOfNegativeHours()
        {
            WithEmployee("", "", new[] { "202601" }, new[]
            {
                "INSERT INTO TMS_TRANS (EMP_NO, [DATE], WDAY, WORKGROUP, SHIFT, TIMEIN, TIMEOUT, WK_HRS, NM_HRS, BK_HRS) VALUES ('{emp}', '2026-01-20', 'TUE', 'WG1', 'DAY', '0900', '0730', -1.5, 0, 1)",
                "INSERT INTO TMS_TRANS (EMP_NO, [DATE], WDAY, WORKGROUP, SHIFT, TIMEIN, TIMEOUT, WK_HRS, NM_HRS, BK_HRS) VALUES ('{emp}', '2026-01-21', 'WED', 'WG1', 'DAY', '0900', '1800', 8, 8, 1)",
            }, new[] { "DELETE FROM TMS_TRANS WHERE EMP_NO = '{emp}'" }, (site, e) =>
            {
                const string page = "ReportFlex/NegativeWorkHourReport.aspx";
                string book = WebSite.WorkbookText(site.PostBackForFile(page, site.Get(page), new Dictionary<string, string>
                {
                    { "ddlPeriod", "202601" }, { "ddlCycle", "E" }, { "btnExcel", "btnExcel" },
                }));
                Assert.Contains("NEGATIVE WORK HOUR REPORT AS AT JANUARY 2026", book);
                Assert.Matches(e + "\t20-Jan-2026\tTUE\tWG1\tDAY\t0900\t0730\t-1.5\t", book);
                Assert.DoesNotContain("21-Jan-2026", book);
            });
        }

        /// <summary>
        /// Re-employment due list (ReEmploymentDueList, type D, on the plainest Upload/ReportFlex/ReEmploymentDueList.xls):
        /// an employee 63 years and 4 months old is listed with his age.
        /// </summary>
        [Fact]
        public void ReEmploymentDueListListsTheEmployeeNearingSixtyThree()
        {
            string dob = DateTime.Today.AddYears(-63).AddMonths(-4).ToString("yyyy-MM-dd");
            WithEmployee(", DOB", ", '" + dob + "'", new[] { "202601" }, new string[0], new string[0], (site, e) =>
            {
                const string page = "ReportFlex/ReEmploymentDueList.aspx";
                string book = WebSite.WorkbookText(site.PostBackForFile(page, site.Get(page), new Dictionary<string, string>
                {
                    { "rdoType", "D" }, { "btnExcel", "btnExcel" },
                }));
                Assert.Contains("RE-EMPLOYMENT DUE LIST REPORT AS AT", book);
                Assert.Matches(e + "\tHours Tan " + e + "\t(\t)?GEN\t[^\t]*\t63 year\\(s\\)", book);
            });
        }

        /// <summary>
        /// Staff movement (staff_mvt_report, monthly turnover on last month, by company and department, on the plainest
        /// Upload/ReportFlex/StaffMovementReport.xls): an employee in service in 202512 who resigned that December makes
        /// GEN's turnover, and the grand total's, 100%.
        /// </summary>
        [Fact]
        public void StaffMovementCountsTheResignationInTheTurnoverRate()
        {
            WithEmployee(", TERMINATION_DATE", ", '2025-12-20'", new[] { "202512" }, new string[0], new string[0], (site, e) =>
            {
                const string page = "ReportFlex/staff_mvt_report.aspx";
                string book = WebSite.WorkbookText(site.PostBackForFile(page, site.Get(page), new Dictionary<string, string>
                {
                    { "ddlOption", "S" }, { "ddlMethod", "L" }, { "ddlGroupby1", "COMPANY" }, { "ddlGroupby2", "DEPARTMENT" }, { "btnExportExcel", "btnExportExcel" },
                }));
                Assert.Contains("Monthly Staff Turnover (Last Month)", book);
                Assert.Contains("DEMO (Demo Company Pte Ltd)\tGeneral\t1\t0\t0\t0\t1\t0\t0\t100\t", book);
                Assert.Contains("Grand total\t1\t0\t0\t0\t1\t0\t0\t100\t", book);
            });
        }

        /// <summary>
        /// Claimable leave (ClaimableLeaveReport, childcare leave, Excel, on ReportFlex/Template/ChildcareLeaveReport.xls):
        /// an employee whose childcare leave of December 2026 is used up, with his Singaporean son, gets the son's details.
        /// </summary>
        [Fact]
        public void ClaimableChildcareLeaveReportShowsTheEmployeesChild()
        {
            string leave = "HC" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            WithEmployee("", "", new[] { "202601" }, new[]
            {
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, LEAVE_TYPE) VALUES ('" + leave + "', 'Test Childcare', 'LEA', 'CHILDLVE')",
                "INSERT INTO FAMILY (EMP_NO, EMP_CODE, RELATIONSHIP, CITIZENSHIP, NAME, BIRTH_DATE, IC_PASSPORT_NUM) VALUES ('{emp}', '{emp}', 'SON', 'SING', 'HOURS JUNIOR', '2022-03-01', 'T2212345A')",
                "INSERT INTO EMP_LVTX (EMPCODE, LEAVE_CODE, [DESC], TXENTITLE, TXTAKE, TXBALANCE) VALUES ('{emp}', '" + leave + "', 'Dec/2026', 6, 6, 0)",
                "INSERT INTO LEAV_TRX (EMPCODE, LEAVE_CODE, [DATE], [DAY], APPROVED, PERIOD) VALUES ('{emp}', '" + leave + "', '2026-01-12', 1, 'Y', '202601')",
            }, new[]
            {
                "DELETE FROM LEAV_TRX WHERE EMPCODE = '{emp}'", "DELETE FROM EMP_LVTX WHERE EMPCODE = '{emp}'",
                "DELETE FROM FAMILY WHERE EMP_CODE = '{emp}'", "DELETE FROM CODE WHERE CATEGORY = 'LEA' AND CODE = '" + leave + "'",
            }, (site, e) =>
            {
                const string page = "ReportFlex/ClaimableLeaveReport.aspx";
                string book = WebSite.WorkbookText(site.PostBackForFile(page, site.Get(page), new Dictionary<string, string>
                {
                    { "ddlLeave", "CHILDLVE" }, { "btnExportExcel", "btnExportExcel" },
                }));
                Assert.Contains("Childcare Leave", book);
                Assert.Contains("Child Name\tHOURS JUNIOR\t", book);
                Assert.Contains("Child Birth Cert. No.\tT2212345A\t", book);
            });
        }

        /// <summary>
        /// The claimable leave report's export with the end date cleared stops at the prompt for the dates
        /// instead of failing on the empty date.
        /// </summary>
        [Fact]
        public void ClaimableLeaveReportAsksForTheDatesWhenOneIsCleared()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                const string page = "ReportFlex/ClaimableLeaveReport.aspx";
                string html = site.PostBack(page, site.Get(page), new Dictionary<string, string>
                {
                    { "txtEndDate", "" }, { "btnExportExcel", "btnExportExcel" },
                });
                Assert.Contains("Date must not be empty.", html);
            }
        }

        /// <summary>
        /// Leave code and leave type mapping (LeaveCodeAndLeaveTypeMapping): the save maps a government-paid leave code
        /// (LEAVE_IND set) to the leave type chosen in its row (CODE.MAPCODE), which the claimable leave report reads, and the page shows it again.
        /// </summary>
        [Fact]
        public void LeaveMappingSavesTheLeaveTypeChosenForTheCode()
        {
            string leave = "HM" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            try
            {
                Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, LEAVE_IND) VALUES ('" + leave + "', 'Test Maternity', 'LEA', 'Y')");
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "ReportFlex/LeaveCodeAndLeaveTypeMapping.aspx";
                    string html = site.Get(page);
                    string list = Regex.Match(html, leave + "</span>.*?name=\"(gvLeaveMappingSetup\\$ctl\\d+\\$ddlLeave)\"", RegexOptions.Singleline).Groups[1].Value;
                    Assert.NotEqual("", list);
                    string saved = site.PostBack(page, html, new Dictionary<string, string> { { list, "EMATE" }, { "btnSave", "btnSave" } });
                    Assert.Contains("Record updated successfully", saved);
                    Assert.Equal("EMATE", Read("SELECT MAPCODE FROM CODE WHERE CATEGORY = 'LEA' AND CODE = '" + leave + "'").Rows[0][0].ToString().Trim());
                    Assert.Matches(leave + "</span>.*?<option selected=\"selected\" value=\"EMATE\"", Regex.Replace(site.Get(page), "\\s+", " "));
                }
            }
            finally
            {
                Run("DELETE FROM CODE WHERE CATEGORY = 'LEA' AND CODE = '" + leave + "'");
            }
        }
    }
}
