using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;
using Lorrerex.eSolution.ePayroll.BAL;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>The auto-prompting report (ReportFlex/AutoPromptingDialogue) and the matrix report's other print options and
    /// groupings (ReportFlex/MatrixIndex), over HTTP on the started program.</summary>
    public class AutoPromptSiteTests
    {
        // Singapore (ADMIN): the adapter writes each prompt item with rows as a section of the standard template's first sheet.
        [Fact]
        public void AutoPromptReportListsTheEmployeesOfAnEnabledItemOnTheStandardTemplate()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            PromptReportShowsTheContractExpiry(id, "ADMIN", null);
        }

        // Malaysia: the adapter writes the same section on the one-sheet non-child-care template.
        [Fact]
        public void AutoPromptReportOfAMalaysianSessionUsesTheNonChildCareTemplate()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            PromptReportShowsTheContractExpiry(id, "U" + id, SeedCountryUser(id, "MALAYSIA"));
        }

        // Service years (SVS, 5 years on HIRED_DATE): his hiring in the period's month five years back.
        [Fact]
        public void AutoPromptReportListsTheServiceYearsItemByHiredDate()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            WithPromptItem(id, "ADMIN", null, "'SVS', '" + id + "', 'Service award " + id + "', '1', 'HIRED_DATE', 'EMPLOYEE', 5", site =>
                Assert.Matches("Service award " + id + " .*AP" + id + " Prompt Tan " + id + " \\d+ Years \\d+ month 15/01/2021 15/01/2021 ", PageText(site)));
        }

        // The dialogue's Excel export: the workbook holds the item's heading and his line.
        [Fact]
        public void AutoPromptReportExportsTheItemToExcel()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            WithPromptItem(id, "ADMIN", null, ContractExpiry(id), site =>
            {
                const string page = "ReportFlex/AutoPromptingDialogue.aspx?";
                string text = Text(site.PostBackForFile(page, site.Get(page), new Dictionary<string, string> { { "btnExportExcel", "btnExportExcel" } }));
                Assert.Matches("Contract expiry " + id + "\t[^\n]*\nAP" + id + "\tPrompt Tan " + id + "\t.*15/01/2021\t20/01/2026\t", text);
            });
        }

        // Enhanced child-care leave (ECHILD_DATE on LEAV_TRX, the codes of E_SETUP0's ChildCareCode): his child-care days of
        // the year, taken up to his month's entitlement (EMP_LVTX), and his line of the leave taken beside them.
        [Fact]
        public void AutoPromptReportListsTheChildCareLeaveTakenUpToTheEntitlement()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "AP" + id, code = "CX" + id;
            const string param = "WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'ChildCareCode'";
            System.Data.DataTable old = Read("SELECT VALUE FROM E_SETUP0 " + param);
            string[] cleanup = { "DELETE FROM LEAV_TRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMP_LVTX WHERE EMPCODE = '" + emp + "'", "DELETE FROM CODE WHERE CODE = '" + code + "'",
                old.Rows.Count == 0 ? "DELETE FROM E_SETUP0 " + param : "UPDATE E_SETUP0 SET VALUE = '" + old.Rows[0][0].ToString().Replace("'", "''") + "' " + param };
            WithPromptItem(id, "ADMIN", null, "'OTH', '" + id + "', 'Child care " + id + "', '1', 'ECHILD_DATE', 'LEAV_TRX', 0", site =>
            {
                try
                {
                    Run("UPDATE EMPLOYEE SET TERMINATION_STATUS = '' WHERE EMP_NO = '" + emp + "'",
                        "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, METHOD) VALUES ('" + code + "', 'Child care " + id + "', 'LEA', 1, 'D')",
                        "INSERT INTO LEAV_TRX (LEAVE_CODE, EMPCODE, [DATE], [DAY], [HOUR], APPROVED) VALUES ('" + code + "', '" + emp + "', '2026-01-05', 6, 0, 'Y')",
                        "INSERT INTO EMP_LVTX (EMPCODE, LEAVE_CODE, [YEAR], [MONTH], TXTAKE, TXBALANCE, TXENTITLE_1) VALUES ('" + emp + "', '" + code + "', '2026', '01', 6, 0, 6)",
                        old.Rows.Count == 0 ? "INSERT INTO E_SETUP0 ([PARAM], VALUE, CATEGORY) VALUES ('ChildCareCode', '" + code + "', 'ePayroll')" : "UPDATE E_SETUP0 SET VALUE = '" + code + "' " + param);
                    Assert.Matches("Child care " + id + " .*" + emp + " Prompt Tan " + id + " \\d+ Years \\d+ month 15/01/2021 " + code + " - 05/01/2026 - 6.00 Total Records : 1 .*"
                        + emp + " Prompt Tan " + id + " CHILD CARE " + id + " 6 6 0 ", PageText(site));
                }
                finally
                {
                    Run(cleanup);
                }
            });
        }

        // The index's Others grid (Singapore): the child-care item's row (15) ticked, the leave codes typed are saved as
        // E_SETUP0's ChildCareCode.
        [Fact]
        public void AutoPromptIndexSavesTheChildCareCodesOfTheChildCareItem()
        {
            string code = "CC" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var p = new Dictionary<string, object> { { "@C", code } };
            const string param = "WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'ChildCareCode'";
            System.Data.DataTable old = Read("SELECT VALUE FROM E_SETUP0 " + param), items = Read("SELECT ID, ENABLED FROM PROMPT WHERE USERID = 'ADMIN' AND RPTTYPE = 'OTH'");
            try
            {
                Run(p, "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES (@C, 'Child care ' + @C, 'LEA', 1)");
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "ReportFlex/AutoPromptingIndex.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "__EVENTTARGET", "ddlSelection" }, { "ddlSelection", "3" } });
                    var fields = new Dictionary<string, string> { { "ddlSelection", "3" }, { "txtChildCare", code }, { "btnSave", "btnSave" } };
                    foreach (Match m in Regex.Matches(html, "<input type=\"text\"(?: value=\"([^\"]*)\")? name=\"(GridOther[^\"]+)\""))
                        fields[m.Groups[2].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[1].Value);
                    fields[Regex.Match(html, "<td>15</td>\\s*<td>\\s*<input[^>]*name=\"([^\"]+)\"").Groups[1].Value] = "on";
                    site.PostBack(page, html, fields);
                    Assert.Equal(code, Read("SELECT VALUE FROM E_SETUP0 " + param).Rows[0][0].ToString().Trim());
                }
            }
            finally
            {
                Run(p, "DELETE FROM CODE WHERE CODE = @C AND CATEGORY = 'LEA'",
                    old.Rows.Count == 0 ? "DELETE FROM E_SETUP0 " + param : "UPDATE E_SETUP0 SET VALUE = '" + old.Rows[0][0].ToString().Replace("'", "''") + "' " + param);
                foreach (System.Data.DataRow r in items.Rows)
                    Run(new Dictionary<string, object> { { "@I", r["ID"] }, { "@N", r["ENABLED"] } }, "UPDATE PROMPT SET ENABLED = @N WHERE ID = @I");
            }
        }

        // The index's service-year grid saved with a row's option box left blank stops at a message asking for a
        // whole number, and the items stay as they were.
        [Fact]
        public void AutoPromptIndexAsksForAWholeNumberWhenAServiceYearOptionIsBlank()
        {
            System.Data.DataTable items = Read("SELECT ID, REPDESC, ENABLED, OPTIONS, MONTHVALUE FROM PROMPT WHERE USERID = 'ADMIN' AND RPTTYPE = 'SVS' ORDER BY ID");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "ReportFlex/AutoPromptingIndex.aspx";
                    string html = site.Get(page);
                    var fields = new Dictionary<string, string> { { "ddlSelection", "1" }, { "btnSave", "btnSave" } };
                    foreach (Match m in Regex.Matches(html, "<input type=\"text\"(?: value=\"([^\"]*)\")? name=\"(GridSVS[^\"]+)\""))
                        fields[m.Groups[2].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[1].Value);
                    string para = Regex.Match(html, "name=\"(GridSVS[^\"]+txtPara)\"").Groups[1].Value;
                    Assert.NotEqual("", para);
                    fields[para] = "";
                    Assert.Contains("Please enter a whole number for the service year option.", site.PostBack(page, html, fields));
                    Assert.Equal(items.Rows[0]["OPTIONS"].ToString(), Read("SELECT OPTIONS FROM PROMPT WHERE ID = " + items.Rows[0]["ID"]).Rows[0][0].ToString());
                }
            }
            finally
            {
                foreach (System.Data.DataRow r in items.Rows)
                    Run(new Dictionary<string, object> { { "@I", r["ID"] }, { "@D", r["REPDESC"] }, { "@N", r["ENABLED"] }, { "@O", r["OPTIONS"] }, { "@M", r["MONTHVALUE"] } },
                        "UPDATE PROMPT SET REPDESC = @D, ENABLED = @N, OPTIONS = @O, MONTHVALUE = @M WHERE ID = @I");
            }
        }

        private static void PromptReportShowsTheContractExpiry(string id, string user, string[] userCleanup)
        {
            // The item's heading, then his line: number, name, age, hired date and contract expiry.
            WithPromptItem(id, user, userCleanup, ContractExpiry(id), site =>
                Assert.Matches("Contract expiry " + id + " .*AP" + id + " Prompt Tan " + id + " \\d+ Years \\d+ month 15/01/2021 20/01/2026 ", PageText(site)));
        }

        private static string ContractExpiry(string id)
        {
            return "'OTH', '" + id + "', 'Contract expiry " + id + "', '1', 'EXPIRY_DATE', 'EMPLOYMT', 0";
        }

        /// <summary>The dialogue's page as text.</summary>
        private static string PageText(WebSite site)
        {
            return Regex.Replace(System.Net.WebUtility.HtmlDecode(Regex.Replace(site.Get("ReportFlex/AutoPromptingDialogue.aspx?"), "<[^>]+>", " ")), "\\s+", " ");
        }

        /// <summary>Seeds employee "AP" + id (hired 15/01/2021, contract expiry 20/01/2026) and the user's prompt item
        /// (RPTTYPE, REPCODE, REPDESC, ENABLED, FIELDNAME, TABLENAME, OPTIONS), signs the user in and runs the check.</summary>
        private static void WithPromptItem(string id, string user, string[] userCleanup, string item, Action<WebSite> check)
        {
            string emp = "AP" + id;
            string[] cleanup = { "DELETE FROM PROMPT WHERE REPCODE = '" + id + "'", "DELETE FROM EMPLOYMT WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, HIRED_DATE, DOB) VALUES ('" + emp + "', 'Prompt Tan " + id + "', 'DEMO', '2021-01-15', '1990-05-05')",
                "INSERT INTO EMPLOYMT (EMP_NO, EXPIRY_DATE) VALUES ('" + emp + "', '2026-01-20')",
                "INSERT INTO PROMPT (USERID, RPTTYPE, REPCODE, REPDESC, ENABLED, FIELDNAME, TABLENAME, OPTIONS, PRDMTH, MONTHVALUE) VALUES ('" + user + "', " + item + ", 0, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    if (userCleanup == null) Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    else Assert.Contains("SubMenu.aspx", site.SignIn("Start#2026", user));
                    check(site);
                }
            }
            finally
            {
                Run(cleanup);
                if (userCleanup != null) Run(userCleanup);
            }
        }

        // Option C sums the employees' basic pay of the period (P_HTRX BASIC) by the department and category codes ticked.
        [Fact]
        public void MatrixReportByValueSumsTheBasicPay()
        {
            string text = Matrix("C", false, false, true, out string id);
            Assert.Matches("CAT : MC" + id + "\t(?:0\t)*4200\tSUM\\(", text);
        }

        // Option B gives each cell's share of the grand head count.
        [Fact]
        public void MatrixReportByPercentageGivesTheShareOfTheHeadCount()
        {
            string text = Matrix("B", false, false, false, out string id);
            Assert.Matches("CAT : MC" + id + "\t(?:0\t)*1\tSUM\\(", text);
        }

        // A salary range axis: the employee's basic pay (4200) falls in the second of the ranges entered.
        [Fact]
        public void MatrixReportBySalaryRangeCountsInTheRangeOfTheBasicPay()
        {
            string text = Matrix("A", false, false, true, out string id, true);
            Assert.Matches("SALARY : From 3000 To 6000\t1\tSUM\\(", text);
        }

        // One grouping (section): the category rows stand under each section.
        [Fact]
        public void MatrixReportGroupedBySectionCountsUnderItsSection()
        {
            string text = Matrix("A", true, false, false, out string id);
            Assert.Matches("SEC : MS" + id + "\t[^\n]*\nCAT : MC" + id + "\t(?:0\t)*1\tSUM\\(", text);
        }

        // Two groupings (section, then occupation).
        [Fact]
        public void MatrixReportGroupedBySectionAndOccupationCountsUnderBoth()
        {
            string text = Matrix("A", true, true, false, out string id);
            Assert.Matches("SEC : MS" + id + "\t[^\n]*\nOCU : MO" + id + "\t[^\n]*\nCAT : MC" + id + "\t(?:0\t)*1\tSUM\\(", text);
        }

        /// <summary>Seeds an employee of his own department, category, section and occupation codes (and his basic pay of
        /// 202601 when pay is asked), runs the matrix report (X department, Y category) with only his codes ticked in the
        /// print option and groupings asked, and gives the workbook's text.</summary>
        private static string Matrix(string option, bool bySection, bool byOccupation, bool pay, out string id, bool bySalary = false)
        {
            id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "MX" + id;
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM CODE WHERE CODE LIKE 'M_" + id + "'" };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('MD" + id + "', 'Matrix dept', 'DEP', 1), ('MC" + id + "', 'Matrix cat', 'CAT', 1), ('MS" + id + "', 'Matrix sec', 'SEC', 1), ('MO" + id + "', 'Matrix occ', 'OCU', 1)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, DEPARTMENT_CODE, CATEGORY_CODE, SECTION_CODE, OCCUPATION_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Matrix Ong', 'DEMO', 'MD" + id + "', 'MC" + id + "', 'MS" + id + "', 'MO" + id + "', '2015-03-01')");
            if (pay)
                Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', '" + emp + "', 'BASIC', 'WAGES', 4200, 0, 'DEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    const string page = "ReportFlex/MatrixIndex.aspx";
                    var fields = new Dictionary<string, string> { { "ddlAxisX", "DEP" }, { "ddlAxisY", "" }, { "ddlRow1", "" }, { "ddlRow2", "" } };
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string>(fields) { { "__EVENTTARGET", "ddlAxisX" } });
                    foreach (var list in new[] { new[] { "ddlAxisY", bySalary ? "SALARY" : "CAT" }, bySection ? new[] { "ddlRow1", "SEC" } : null, byOccupation ? new[] { "ddlRow2", "OCU" } : null })
                    {
                        if (list == null) continue;
                        fields[list[0]] = list[1];
                        html = site.PostBack(page, html, new Dictionary<string, string>(fields) { { "__EVENTTARGET", list[0] } });
                    }
                    if (bySalary)
                    {
                        for (int i = 0; i < 2; i++)
                            html = site.PostBack(page, html, new Dictionary<string, string>(fields) { { "btnAdd", "btnAdd" } });
                        fields["GridViewRange$ctl02$txtRange1"] = "0"; fields["GridViewRange$ctl02$txtRange2"] = "3000";
                        fields["GridViewRange$ctl03$txtRange1"] = "3000"; fields["GridViewRange$ctl03$txtRange2"] = "6000";
                    }
                    foreach (Match m in Regex.Matches(html, "name=\"(Grid\\w+\\$ctl\\d+\\$itemCheckbox\\d)\"[^>]*/>\\s*</td>\\s*<td>M[DCSO]" + id + "</td>"))
                        fields[m.Groups[1].Value] = "on";
                    html = site.PostBack(page, html, new Dictionary<string, string>(fields) { { "btnExportExcel", "btnExportExcel" } });
                    return Text(site.PostBackForFile(page, html, new Dictionary<string, string>(fields) { { "radioPrintOption", option }, { "btnPreview", "btnPreview" } }));
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        /// <summary>Seeds user "U" + id (password Start#2026, administrator group) of a payroll profile of DEMO in the given
        /// country, so that his sign-in gives a session of that country; gives the statements that remove him.</summary>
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
            Run("INSERT INTO PAYPARA1 (PROFILECODE, PROFILEDESC, CURR_YEAR, [YEAR], COMPANY, DEFAULT_COMPANY, USE_COUNTRY) VALUES ('" + profile + "', 'Auto prompt " + country + "', 2026, '2026', 'DEMO', 'DEMO', '" + country + "')",
                "INSERT INTO COMPANIES_COUNTRIES (CompanyCode, Country, PROFILECODE) VALUES ('DEMO', '" + country + "', '" + profile + "')",
                "INSERT INTO GROUP_PROFILE (PROFILE_ID, GROUP_ID) VALUES ('" + profile + "', 'ADMIN')",
                "INSERT INTO GROUP_PROFILE_DETAILS (ORDER_NO, WORD, PARENT_ID, NODE_ID, ALLOW_ADD, ALLOW_EDIT, ALLOW_VIEW, ALLOW_DELETE, PROFILE_ID, GROUP_ID) SELECT ORDER_NO, WORD, PARENT_ID, NODE_ID, ALLOW_ADD, ALLOW_EDIT, ALLOW_VIEW, ALLOW_DELETE, '" + profile + "', GROUP_ID FROM GROUP_PROFILE_DETAILS WHERE PROFILE_ID = 'DEFAULT'",
                "INSERT INTO USER_PROFILE (USERID, USER_NAME, USER_PW, PW_EXPIRY_DATE, PW_EFF_DATE, PW_LAST_CHANGE, PW_RENEW_COUNT, ISLOCK, PW_ERR_COUNT, SUPERVISOR, USER_CREATE_DATE) VALUES ('" + user + "', 'Auto prompt test', '" + MiscBAL.EncryptEpayroll("Start#2026", true) + "', '20991231', '20260101', '20260101', 12, 'F', 0, '', '20260101')",
                "INSERT INTO GROUP_USER_PROFILE (USERID, PROFILE_ID, GROUP_ID, IS_ACTIVE, HIERARCHY) VALUES ('" + user + "', '" + profile + "', 'ADMIN', '1', '')",
                "INSERT INTO USER_ACCESS_PROFILE (USERID, PROFILE_ID, EMP_NO, ACCESS_QUERY, WAGE_QUERY, ACCESS_QUERY_TEXT, WAGE_QUERY_TEXT, IS_RESTRICT_USRE, LOCK_BASIC, IS_AUTOPROMT_RPT, DISABLE_UPDATE_SALARY, IS_SHOW_AGAIN, IS_LEAVE_ADMIN, IS_CLAIM_ADMIN, MODULE_ADMIN, IS_AUDIT_TRAIL) VALUES ('" + user + "', '" + profile + "', '', '', '', '', '', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F', 'F')");
            return cleanup;
        }

        /// <summary>A workbook's first sheet, its cells' text row by row, tab-separated.</summary>
        private static string Text(byte[] book)
        {
            IWorkbook wb = WorkbookFactory.Create(new MemoryStream(book));
            var text = new StringBuilder();
            foreach (IRow row in wb.GetSheetAt(0))
            {
                foreach (ICell cell in row) text.Append(cell.ToString()).Append('\t');
                text.Append('\n');
            }
            return text.ToString();
        }
    }
}
