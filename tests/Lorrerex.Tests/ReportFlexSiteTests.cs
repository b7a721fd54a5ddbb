using System;
using System.Collections.Generic;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The payroll and HR report pages (019 ReportFlex) over HTTP on the started program (host/start.sh), signed in
    /// as ADMIN.
    /// </summary>
    public class ReportFlexSiteTests
    {
        [Fact]
        public void ReportCodePageAddsAnEmployeeFieldToTheReportWriterCodes()
        {
            string code = "RF" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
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
    }
}
