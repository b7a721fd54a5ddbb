using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>The report query (ReportFlex/ReportQueryIndex, previewed in ReportQueryReport) over HTTP on the started program, signed in as ADMIN.</summary>
    public class ReportQuerySiteTests
    {
        // A new query on the employee number of RPS00001 (the seeded employee paid in 202601) is defined, saved and
        // previewed: the preview and its Excel export list him alone, with his birth and hire dates.
        [Fact]
        public void ReportQueryDefinedSavedAndPreviewedListsTheEmployeeItSelects()
        {
            string name = "RQ" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            var param = new Dictionary<string, object> { { "@NAME", name } };
            string[] cleanup =
            {
                "DELETE FROM REPORTDTL WHERE REPORTID IN (SELECT REPORTID FROM REPORTMAIN WHERE REPORTNAME = @NAME)",
                "DELETE FROM REPORTDETAIL WHERE REPORTID IN (SELECT REPORTID FROM REPORTMAIN WHERE REPORTNAME = @NAME)",
                "DELETE FROM REPORTMAIN WHERE REPORTNAME = @NAME",
            };
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("ePayrollMain.aspx", site.SignIn());
                    const string page = "ReportFlex/ReportQueryIndex.aspx";
                    string html = site.Get(page);
                    string row = Regex.Match(html, "Select\\$(\\d+)&#39;\\)\">Select</a></td><td>Employee No</td>").Groups[1].Value;
                    html = site.PostBack(page, html, new Dictionary<string, string> { { "btnNewQuery", "btnNewQuery" } });
                    html = site.PostBack(page, html, new Dictionary<string, string> { { "txtNewQueryName", name }, { "txtNewQueryDescr", "" }, { "btnReportNewSave", "btnReportNewSave" } });
                    Assert.Contains("Query Name : " + name, html);
                    html = site.PostBack(page, html, new Dictionary<string, string> { { "__EVENTTARGET", "GridView1" }, { "__EVENTARGUMENT", "Select$" + row } });
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "GridView3$ctl02$txtLeftFlag", "" }, { "GridView3$ctl02$ddlOp", "=" }, { "GridView3$ctl02$txtFieldValue", "RPS00001" },
                        { "GridView3$ctl02$txtRightFlag", "" }, { "GridView3$ctl02$ddlRel", "---" }, { "btnNewQuerySave", "btnNewQuerySave" },
                    });
                    Assert.Contains(name + " saved successfully!", html);

                    html = site.PostBack(page, html, new Dictionary<string, string> { { "btnPreview", "btnPreview" } });
                    Assert.Matches("RPS00001</td>.*TAY PEI SHAN</td>", html);
                    string text = Text(site.PostBackForFile("ReportFlex/ReportQueryReport.aspx", html, new Dictionary<string, string> { { "btnExportExcel", "btnExportExcel" } }));
                    Assert.Contains("Report Query " + name, text);
                    Assert.Contains("RPS00001\tTAY PEI SHAN\t21/04/1990\t\tFemale\t01/02/2020\t", text);
                    Assert.Contains("Employees\t1\t", text);
                }
            }
            finally
            {
                Run(param, cleanup);
            }
        }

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
