using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    public class LabourSurveySiteTests
    {
        // Each open of the labour survey maps the pay groups not yet mapped (CODE category GR#) by their code: a second
        // open adds none, and no code is added blank (every open added one blank GR# row per pay group).
        [Fact]
        public void LabourSurveyOpenMapsThePayGroupsOnceAndAddsNoBlankCode()
        {
            var p = new Dictionary<string, object> { { "LAST", Read("SELECT ISNULL(MAX(ID), 0) AS ID FROM CODE").Rows[0]["ID"] } };
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    site.Get("Report/WebRptLabourSurvey.aspx");
                    int added = System.Convert.ToInt32(Read("SELECT COUNT(*) FROM CODE WHERE CATEGORY = 'GR#' AND ID > @LAST", p).Rows[0][0]);
                    site.Get("Report/WebRptLabourSurvey.aspx");
                    Assert.Equal(added, System.Convert.ToInt32(Read("SELECT COUNT(*) FROM CODE WHERE CATEGORY = 'GR#' AND ID > @LAST", p).Rows[0][0]));
                    Assert.Equal(0, System.Convert.ToInt32(Read("SELECT COUNT(*) FROM CODE WHERE CATEGORY = 'GR#' AND ISNULL(CODE, '') = ''").Rows[0][0]));
                }
            }
            finally
            {
                Run(p, "DELETE FROM CODE WHERE CATEGORY = 'GR#' AND ID > @LAST");
            }
        }

        // Format 2's Employee Type (TYPE, on the tenure codes) is saved in CODE.APYMSG and leaves the code's employment
        // status (APY_MSG) as it was; the code export, which reads APYMSG, comes back as a workbook.
        [Fact]
        public void NewSurveyEmployeeTypeSaveKeepsTheEmploymentStatusAndCodeExportRuns()
        {
            var p = new Dictionary<string, object> { { "TEN", "LT" + new System.Random().Next(10000, 99999) } };
            p["LAST"] = Read("SELECT ISNULL(MAX(ID), 0) AS ID FROM CODE").Rows[0]["ID"];
            Run(p, "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, APY_MSG) VALUES (@TEN, 'SURVEY TENURE', 'TEN', 1, 'COL_VAL1')");
            string id = Read("SELECT ID FROM CODE WHERE CODE = @TEN AND CATEGORY = 'TEN'", p).Rows[0][0].ToString();
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "Report/New_WebRptLabourSurvey.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "ddlreportFormat", "2" }, { "__EVENTTARGET", "ddlreportFormat" } });
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "ddlreportFormat", "2" }, { "ddlCategory", "TYPE" }, { "__EVENTTARGET", "ddlCategory" } });
                    string box = System.Text.RegularExpressions.Regex.Match(page, "<select name=\"([^\"]+linkbtnapydesc2)\"[^>]*title=\"" + id + "\"").Groups[1].Value;
                    Assert.NotEqual("", box);
                    site.PostBack(path, page, new Dictionary<string, string> { { "ddlreportFormat", "2" }, { "ddlCategory", "TYPE" }, { box, "COL_VAL2" }, { "btnSave", "btnSave" } });
                    System.Data.DataRow code = Read("SELECT APY_MSG, APYMSG FROM CODE WHERE ID = " + id).Rows[0];
                    Assert.Equal("COL_VAL2|COL_VAL1", code["APYMSG"] + "|" + code["APY_MSG"]);

                    byte[] file = site.PostBackForFile(path, page, new Dictionary<string, string> { { "ddlreportFormat", "2" }, { "ddlCategory", "TYPE" }, { "btnCodeExport", "btnCodeExport" } });
                    Assert.True(file.Length > 4 && (file[0] == 0xD0 || file[0] == (byte)'P'), System.Text.Encoding.UTF8.GetString(file));
                }
            }
            finally
            {
                Run(p, "DELETE FROM CODE WHERE CODE = @TEN AND CATEGORY = 'TEN'", "DELETE FROM CODE WHERE CATEGORY = 'GR#' AND ID > @LAST");
            }
        }

        // A change of format binds the category list again, which then selects its first entry (OCCUPATION): the grid
        // lists the occupation codes, also when Employee Type (TYPE, read from the tenure codes) was chosen before.
        [Fact]
        public void NewSurveyFormatChangeFromEmployeeTypeListsTheOccupationCodes()
        {
            string id = new System.Random().Next(10000, 99999).ToString();
            var p = new Dictionary<string, object> { { "TEN", "LFT" + id }, { "OCU", "LFO" + id } };
            p["LAST"] = Read("SELECT ISNULL(MAX(ID), 0) AS ID FROM CODE").Rows[0]["ID"];
            try
            {
                Run(p, "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, APY_MSG) VALUES (@TEN, 'SURVEY TENURE', 'TEN', 1, 'COL_VAL1')",
                    "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, APY_MSG) VALUES (@OCU, 'SURVEY OCCUPATION', 'OCU', 1, 'COL_VAL1')");
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Report/New_WebRptLabourSurvey.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "ddlreportFormat", "1" }, { "ddlCategory", "TYPE" }, { "__EVENTTARGET", "ddlCategory" } });
                    Assert.Contains(">" + p["TEN"] + "<", page);
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "ddlreportFormat", "2" }, { "ddlCategory", "TYPE" }, { "__EVENTTARGET", "ddlreportFormat" } });
                    Assert.Contains("<option selected=\"selected\" value=\"OCU\">", page);
                    Assert.Contains(">" + p["OCU"] + "<", page);
                    Assert.DoesNotContain(">" + p["TEN"] + "<", page);
                }
            }
            finally
            {
                Run(p, "DELETE FROM CODE WHERE CODE IN (@TEN, @OCU) AND CATEGORY IN ('TEN', 'OCU')", "DELETE FROM CODE WHERE CATEGORY = 'GR#' AND ID > @LAST");
            }
        }

        [Fact]
        public void NewSurveyExportCountsTheEmployeeInServiceByTheOlderPagesRules()
        {
            // An employee of the test's own, hired in 1979 (before every other employee), a Singapore citizen of an
            // occupation mapped to the first column: the older page's PART1A_SGCol1, here Part 1's a_sg_col_val1.
            string id = new System.Random().Next(10000, 99999).ToString();
            var p = new Dictionary<string, object> { { "EMP", "LMN" + id }, { "OCU", "LNO" + id } };
            // The page maps the pay groups it finds unmapped (CODE category GR#): those it adds are removed after.
            p["LAST"] = Read("SELECT ISNULL(MAX(ID), 0) AS ID FROM CODE").Rows[0]["ID"];
            try
            {
                Run(p, "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, APY_MSG) VALUES (@OCU, 'SURVEY OCCUPATION', 'OCU', 1, 'COL_VAL1')",
                    "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, DOB, SEX, FUND_LEVY, OCCUPATION_CODE) "
                    + "VALUES (@EMP, 'SURVEY LIM', 'S', '1979-06-01', 'DEMO', 'DEMO', '1950-01-01', 'F', 'CLASS1', @OCU)");
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Report/New_WebRptLabourSurvey.aspx";
                    byte[] file = site.PostBackForFile(path, site.Get(path), new Dictionary<string, string>
                    {
                        { "ddlreportFormat", "2" }, { "WebDateA_New", "1980-01-31" }, { "WebDateB_New", "1980-01-31" },
                        { "WebDateRange_From", "1980-01-01" }, { "WebDateRange_To", "1980-01-31" }, { "btnExportExcel", "btnExportExcel" },
                    });
                    Assert.True(file[0] == 0xD0, System.Text.Encoding.UTF8.GetString(file)); // else the page's message
                    var rows = new List<string>();
                    foreach (NPOI.SS.UserModel.IRow row in NPOI.SS.UserModel.WorkbookFactory.Create(new MemoryStream(file)).GetSheetAt(0))
                        rows.Add(string.Join("\t", row.Cells.Select(c => c.ToString())));
                    Assert.Contains("a_sg_col_val1\t1", rows);
                }
            }
            finally
            {
                Run(p, "DELETE FROM EMPLOYEE WHERE EMP_NO = @EMP", "DELETE FROM CODE WHERE CODE = @OCU", "DELETE FROM CODE WHERE CATEGORY = 'GR#' AND ID > @LAST");
            }
        }
    }
}
