using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The TALRENIX customer report pack (019 ReportFlex/TALRENIX) over HTTP on the started program, signed in as
    /// ADMIN: each report's Excel export for the login period 202601, cycle E.
    /// </summary>
    public class TalrenixSiteTests
    {
        /// <summary>
        /// A monthly-paid worker of category C+id and section S+id, basic 3000 in 202601 cycle E and levy 600, whose
        /// timesheets (TMS_TRANS_TALRENIX for the wages reports, TMS_TRANS_OES for the levy) give 10 days on project
        /// PA+id under the general worker grade G+id and 20 days on PB+id under grade N+id; returns the cleanup.
        /// </summary>
        private static string[] ProjectWorker(string id)
        {
            string emp = "E" + id;
            string[] cleanup =
            {
                "DELETE FROM TMS_TRANS_TALRENIX WHERE EMP_NO = '" + emp + "'", "DELETE FROM TMS_TRANS_OES WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM TRAINING WHERE EMP_CODE = '" + emp + "'", "DELETE FROM TB_WORKER_MOVEMENT WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM TB_GENERAL_WORKER WHERE JOB_GRADE_CODE = 'G" + id + "'",
                "DELETE FROM CODE WHERE CODE IN ('C" + id + "', 'S" + id + "', 'K" + id + "', 'A" + id + "', 'B" + id + "')",
            };
            Run(cleanup);
            var sql = new List<string>
            {
                "INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('C" + id + "', 'Category " + id + "', 'CAT')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('S" + id + "', 'Section " + id + "', 'SEC')",
                "INSERT INTO TB_GENERAL_WORKER (JOB_GRADE_CODE) VALUES ('G" + id + "')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, COMPANYCODE, COMPANY_CODE, HIRED_DATE, NATIONAL_CODE, EMP_PASS_AC_NO) VALUES ('" + emp + "', 'Worker " + id + "', 'S', 'DEMO', 'DEMO', '2015-03-01', 'SING', 'WP" + id + "')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, OCCUPATION, SECTION, CATEGORY) VALUES ('" + emp + "', '202601', 'DEMO', 'FITTER', 'S" + id + "', 'C" + id + "')",
            };
            foreach (string pay in new[] { "'BASIC', 'A', 3000", "'TOTAL_NPL', 'A', 0", "'FWL', 'D', 600" })
                sql.Add("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, COMPANY, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER) VALUES ('202601', 'E', '" + emp + "', 'DEMO', " + pay + ", 0)");
            foreach (string table in new[] { "TMS_TRANS_TALRENIX", "TMS_TRANS_OES" })
            {
                sql.Add("INSERT INTO " + table + " (EMP_NO, [DATE], PROJECT_NO, JOB_GRADE_CODE, _DAY, NM_HRS, [STATUS]) VALUES ('" + emp + "', '2026-01-05', 'PA" + id + "', 'G" + id + "', 10, 80, 'A')");
                sql.Add("INSERT INTO " + table + " (EMP_NO, [DATE], PROJECT_NO, JOB_GRADE_CODE, _DAY, NM_HRS, [STATUS]) VALUES ('" + emp + "', '2026-01-19', 'PB" + id + "', 'N" + id + "', 20, 160, 'A')");
            }
            try
            {
                Run(sql.ToArray());
            }
            catch
            {
                Run(cleanup);
                throw;
            }
            return cleanup;
        }

        private static string NewId() => Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();

        /// <summary>The report page opened, its form posted with the fields, and the sent workbook's sheets: each its name in brackets, then its rows' cells tab-separated.</summary>
        private static string Export(string page, IDictionary<string, string> fields)
        {
            using (var site = new WebSite())
            {
                Assert.Contains("ePayrollMain.aspx", site.SignIn());
                string path = "ReportFlex/TALRENIX/" + page;
                string html = site.Get(path);
                var values = new Dictionary<string, string>();
                foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                    values[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
                foreach (KeyValuePair<string, string> f in fields)
                    values[f.Key] = f.Value;
                values["btnExportExcel"] = "btnExportExcel";
                var form = new StringBuilder();
                foreach (KeyValuePair<string, string> f in values)
                    form.Append(form.Length > 0 ? "&" : "").Append(System.Net.WebUtility.UrlEncode(f.Key)).Append('=').Append(System.Net.WebUtility.UrlEncode(f.Value));
                HttpResponseMessage response = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + path)
                {
                    Content = new StringContent(form.ToString(), Encoding.UTF8, "application/x-www-form-urlencoded"),
                });
                byte[] bytes = response.Content.ReadAsByteArrayAsync().Result;
                Assert.True(response.Content.Headers.ContentType != null && response.Content.Headers.ContentType.MediaType.Contains("excel"),
                    "no workbook came back: " + Regex.Replace(Regex.Replace(Encoding.UTF8.GetString(bytes), "(?s)<style.*?</style>|<[^>]+>", " "), "\\s+", " "));
                IWorkbook wb = WorkbookFactory.Create(new MemoryStream(bytes));
                var text = new StringBuilder();
                for (int s = 0; s < wb.NumberOfSheets; s++)
                {
                    text.Append("[").Append(wb.GetSheetName(s)).Append("]\n");
                    foreach (IRow row in wb.GetSheetAt(s))
                    {
                        for (int c = 0; c < row.LastCellNum; c++) text.Append(row.GetCell(c)?.ToString()).Append('\t');
                        text.Append('\n');
                    }
                }
                return text.ToString();
            }
        }

        // The budget report: a sheet per category, each project's pay (the basic split by man-days) under the general
        // worker grade or the other grades, with its gross and total.
        [Fact]
        public void BudgetReportSplitsTheBasicOverTheProjectsByGrade()
        {
            string id = NewId();
            string[] cleanup = ProjectWorker(id);
            try
            {
                string book = Export("BudgetReport.aspx", new Dictionary<string, string> { { "ckbCycle1$0", "E" }, { "mtsddlCategory$txtValue", "C" + id } });
                Assert.Contains("[C" + id + "]", book);
                Assert.Contains("PROJECT\tGENERAL WORKERS\tNON GENERAL WORKERS\tALL\tM.ALL\tGROSS\tTPT\tTOTAL\t\n\tG" + id + "\tN" + id + "\t", book);
                Assert.Contains("PA" + id + "\t1000\t\t0\t0\t1000\t0\t1000\t", book);
                Assert.Contains("PB" + id + "\t\t2000\t0\t0\t2000\t0\t2000\t", book);
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The individual project listing: a sheet per project, the month's row of its grade's pay and totals.
        [Fact]
        public void IndividualProjectListingGivesEachProjectItsSheet()
        {
            string id = NewId();
            string[] cleanup = ProjectWorker(id);
            try
            {
                string book = Export("IndividualProjectListingReport.aspx", new Dictionary<string, string>
                {
                    { "ckbCycle1$0", "E" }, { "mtsddlCategory$txtValue", "C" + id }, { "mtsddlSection$txtValue", "S" + id },
                });
                Assert.Matches("\\[PA" + id + "\\][^\\[]*DATE\tGENERAL GRADE\tALL[^\\[]*\tG" + id + "\t*\n31.01.2026\t1000\t0\t0\t1000\t0\t1000\t1000\t0\t", book);
                Assert.Matches("\\[PB" + id + "\\][^\\[]*DATE\tNON GENERAL GRADE\tALL[^\\[]*\tN" + id + "\t*\n31.01.2026\t2000\t0\t0\t2000\t0\t2000\t0\t2000\t", book);
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The monthly project report: a row per project (man-days, wages, gross, net) and the category's total.
        [Fact]
        public void MonthlyProjectReportListsTheManDaysAndWagesOfEachProject()
        {
            string id = NewId();
            string[] cleanup = ProjectWorker(id);
            try
            {
                string book = Export("MonthlyProjectReport.aspx", new Dictionary<string, string>
                {
                    { "ckbCycle1$0", "E" }, { "mtsddlCategory$txtValue", "C" + id }, { "mtsddlSection$txtValue", "S" + id },
                });
                Assert.Contains("PA" + id + "\t10\t1000\t", book);
                Assert.Contains("PB" + id + "\t20\t2000\t", book);
                Assert.Contains("\n\t30\t3000\t", book);
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The monthly wages report: the worker's line per project with his share of the basic, and his net salary.
        [Fact]
        public void MonthlyWagesReportListsTheWorkersProjectsAndNetSalary()
        {
            string id = NewId();
            string[] cleanup = ProjectWorker(id);
            try
            {
                string book = Export("MonthlyWagesReport.aspx", new Dictionary<string, string>
                {
                    { "ckbCycle1$0", "E" }, { "mtsddlCategory$txtValue", "C" + id }, { "mtsddlSection$txtValue", "S" + id },
                });
                Assert.Matches("1\tWorker " + id + " \\(E" + id + "\\)\tFITTER\tPA" + id + "\t1000\t(0\t){12}1000\t(0\t){4}3000\t", book);
                Assert.Contains("PB" + id + "\t2000\t", book);
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The wages and levy report, for the full month's cycles: the worker's levy split over his projects by man-days.
        [Fact]
        public void WagesLevySplitsTheLevyOverTheProjectsForTheFullMonth()
        {
            string id = NewId();
            string[] cleanup = ProjectWorker(id);
            try
            {
                string book = Export("WagesLevy.aspx", new Dictionary<string, string> { { "ckbFullMonth", "on" }, { "mtsddlCategory$txtValue", "C" + id } });
                Assert.Contains("No\tName\tSDL\tWages\tLevy\tRemarks\tPA" + id + "\tPB" + id + "\t", book);
                Assert.Contains("1\tWorker " + id + " (E" + id + ")\t0\t0\t600\t01.03.2015\t200\t400\t", book);
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The certified worker report: a sheet per category, the worker's course ticked under its column.
        [Fact]
        public void CertifiedWorkerReportTicksTheWorkersCourse()
        {
            string id = NewId();
            string[] cleanup = ProjectWorker(id);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('K" + id + "', 'Course " + id + "', 'ED')",
                "INSERT INTO TRAINING (EMP_CODE, COURSE_CODE) VALUES ('E" + id + "', 'K" + id + "')");
            try
            {
                string book = Export("CertifiedWorkerReport.aspx", new Dictionary<string, string> { { "mtsddlCategory$txtValue", "C" + id } });
                Assert.Contains("[C" + id + "]", book);
                Assert.Contains("\tCourse " + id + "\t\n1\tWorker " + id + " (E" + id + ")\tWP" + id + "\t\t\tSINGAPOREAN\t\t1\t", book);
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The workers' quarter movement up to the page's date (the login month's first day): a sheet per accommodation,
        // the worker's check-out from A with his transfer to B, and his check-in at B.
        [Fact]
        public void WorkersQuarterMovementShowsTheTransferBetweenAccommodations()
        {
            string id = NewId();
            string[] cleanup = ProjectWorker(id);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('A" + id + "', 'Dorm A " + id + "', 'AAC')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('B" + id + "', 'Dorm B " + id + "', 'AAC')",
                "INSERT INTO TB_WORKER_MOVEMENT (EMP_NO, CHECK_IN_DATE, CHECK_OUT_DATE, SECTION, ACCOM_ADDR_CODE) VALUES ('E" + id + "', '2025-11-03', '2025-12-01', 'S" + id + "', 'A" + id + "')",
                "INSERT INTO TB_WORKER_MOVEMENT (EMP_NO, CHECK_IN_DATE, SECTION, ACCOM_ADDR_CODE) VALUES ('E" + id + "', '2025-12-01', 'S" + id + "', 'B" + id + "')");
            try
            {
                string book = Export("WorkersQuarterMovement.aspx", new Dictionary<string, string>
                {
                    { "txtDate", "01/01/2026" }, { "mtsddlSection$txtValue", "S" + id }, { "mtsddlAccom$txtValue", "A" + id + ",B" + id },
                });
                string worker = "Worker " + id + " (E" + id + ")\tSINGAPOREAN\tWP" + id + "\t";
                Assert.Matches("\\[A" + id + "\\][^\\[]*\n1\t" + Regex.Escape(worker) + "\t\tDorm A " + id + "\t03.11.2025\t01.12.2025\tB" + id + "\t", book);
                Assert.Matches("\\[B" + id + "\\][^\\[]*\n1\t" + Regex.Escape(worker) + "\t\tDorm B " + id + "\t01.12.2025\t\n", book);
            }
            finally
            {
                Run(cleanup);
            }
        }
    }
}
