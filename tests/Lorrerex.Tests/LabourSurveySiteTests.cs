using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    public class LabourSurveySiteTests
    {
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
