using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// Pages that answer through ScriptManager's static script registrations (here the benefit-in-kind import's upload
    /// checks): under Mono those render only on a page that holds a ScriptManager.
    /// </summary>
    public class ScriptManagerPagesSiteTests
    {
        [Fact]
        public void BenefitInKindImportRefusesAFileThatIsNoWorkbook()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                const string path = "ReportFlex/Malaysia/BenefitInKindImport.aspx";
                string page = site.Get(path);
                var content = new MultipartFormDataContent();
                foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                    content.Add(new StringContent(System.Net.WebUtility.HtmlDecode(m.Groups[2].Value)), m.Groups[1].Value);
                content.Add(new StringContent("btnImport"), "btnImport");
                content.Add(new ByteArrayContent(Encoding.ASCII.GetBytes("EMPNO,AMOUNT\n")), "uploadTemplate", "bik.txt");
                HttpResponseMessage response = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + path) { Content = content });
                string answer = response.Content.ReadAsStringAsync().Result;
                Assert.True(response.IsSuccessStatusCode, answer);
                Assert.Contains("alert('File extension .txt is not allowed!')", answer);
            }
        }
    }
}
