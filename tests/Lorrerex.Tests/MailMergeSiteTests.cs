using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The mail merge (MailMerge/MailMerge) over HTTP on the started program (host/start.sh), signed in as ADMIN.
    /// </summary>
    public class MailMergeSiteTests
    {
        // Two employees with e-mail addresses and a career row (as the employee master writes), in service in 202601, picked by a saved query in the
        // query selection; a report writer report of their names merged into StandardTemplate: a preview with no
        // template asks for one, the preview shows the first of the two and the send mails each of them, no one else.
        [Fact]
        public void MailMergeOfAReportPreviewsAndMailsItsEmployees()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            int queryId = 25000 + new Random().Next(5000), reportId = queryId + 5000;
            var emps = new[] { "MM" + id + "A", "MM" + id + "B" };
            var cleanup = new List<string> { "DELETE FROM REPORTDETAIL WHERE REPORTID = '" + reportId + "'", "DELETE FROM REPORTMAIN WHERE REPORTID IN ('" + queryId + "', '" + reportId + "')" };
            foreach (string emp in emps)
                cleanup.AddRange(new[] { "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMP_PROS WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" });
            // The page keeps its standard template (FLEXREPORT StandardTemplate) where none is kept yet: removed again if the test made it.
            if (Read("SELECT REPORTID FROM FLEXREPORT WHERE RPTNAME = 'StandardTemplate'").Rows.Count == 0)
                cleanup.Add("DELETE FROM FLEXREPORT WHERE RPTNAME = 'StandardTemplate'");
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Lorrerex.ePayroll.sln")))
                root = Path.GetDirectoryName(root);
            string mailDir = Path.Combine(root, "host", "run", "mail", "new");
            try
            {
                foreach (string emp in emps)
                    Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, EMAIL_AC_NO, SEX, DOB, HIRED_DATE) VALUES ('" + emp + "', 'Mail Tan " + emp + "', 'DEMO', 'DEMO', '" + emp.ToLower() + "@demo.example', 'F', '1985-02-01', '2016-04-01')",
                        "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY) VALUES ('" + emp + "', '202601', 'DEMO')",
                        "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('" + emp + "', 'NEW', '2016-04-01', '2016-04-01', 0, 3000)");
                Run(new Dictionary<string, object> { { "@QUERY", queryId }, { "@QNAME", "MQ" + id }, { "@QSTRING", " AND EMPLOYEE.EMP_NO IN ('" + emps[0] + "', '" + emps[1] + "')" }, { "@REPORT", reportId }, { "@RNAME", "MR" + id } },
                    "INSERT INTO REPORTMAIN (REPORTID, REPORTNAME, REPORTDESCR, REPORTTYPE, SELECTION, USERID, ISSHARED, QUERYSTRING) VALUES (@QUERY, @QNAME, 'mail merge test', 'Q', 'XQUERY', 'ADMIN', '0', @QSTRING)",
                    "INSERT INTO REPORTMAIN (REPORTID, REPORTNAME, REPORTTYPE, SELECTION, USERID, ISSHARED) VALUES (@REPORT, @RNAME, 'T', '', 'ADMIN', '0')",
                    "INSERT INTO REPORTDETAIL (REPORTID, FIELDID, COLUMNNAME, DELFLAG, TABLENAME, CODEFLAG, FIELDTYPE, COLUMNDESCR) VALUES (@REPORT, '1', 'EMP_NAME', '0', 'EMPLOYEE', '0', 'NVARCHAR', 'Name')");
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string selection = "Query/QuerySelection.aspx";
                    string page = site.Get(selection);
                    string select = Regex.Match(page, "__doPostBack\\(&#39;gvQueryCodes&#39;,&#39;(Select\\$\\d+)&#39;\\)\">\\s*<td>MQ" + id + "</td>").Groups[1].Value;
                    Assert.Contains("You have selected the query, MQ" + id + ".", site.PostBack(selection, page, new Dictionary<string, string> { { "__EVENTTARGET", "gvQueryCodes" }, { "__EVENTARGUMENT", select } }));

                    const string path = "MailMerge/MailMerge.aspx";
                    page = site.Get(path);
                    string template = Regex.Match(page, "<option value=\"([^\"]+)\">StandardTemplate \\(").Groups[1].Value;
                    Assert.NotEqual("", template);
                    // The report chosen, the template list left at its blank row: the preview asks for a template.
                    var noTemplate = new Dictionary<string, string> { { "listRptName", reportId.ToString() }, { "listMergeFile", "0" } };
                    page = site.PostBack(path, page, new Dictionary<string, string>(noTemplate) { { "__EVENTTARGET", "listRptName" } });
                    Assert.Contains("Please choose template!", site.PostBack(path, page, new Dictionary<string, string>(noTemplate) { { "btnPreview", "btnPreview" } }));

                    var fields = new Dictionary<string, string> { { "listRptName", reportId.ToString() }, { "listMergeFile", template } };
                    page = site.PostBack(path, page, new Dictionary<string, string>(fields) { { "__EVENTTARGET", "listMergeFile" } });
                    page = site.PostBack(path, page, new Dictionary<string, string>(fields) { { "btnPreview", "btnPreview" } });
                    Assert.Contains("Mail Tan " + emps[0], page);
                    Assert.DoesNotContain("MMG00001", page);

                    DateTime before = DateTime.UtcNow.AddSeconds(-1);
                    string result = site.PostBack(path, page, new Dictionary<string, string>(fields) { { "btnSend", "btnSend" } });
                    Assert.Contains("Email sent successfully.</br> Employee count: 2", result);
                    string[] to = Directory.GetFiles(mailDir).Where(f => File.GetLastWriteTimeUtc(f) >= before)
                        .Select(f => Regex.Match(File.ReadAllText(f), "^To: (.*?)\\r?$", RegexOptions.Multiline).Groups[1].Value).OrderBy(t => t).ToArray();
                    Assert.Equal(new[] { emps[0].ToLower() + "@demo.example", emps[1].ToLower() + "@demo.example" }, to);
                }
            }
            finally
            {
                Run(cleanup.ToArray());
            }
        }
    }
}
