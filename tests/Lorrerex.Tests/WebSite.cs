using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;

namespace Lorrerex.Tests
{
    /// <summary>
    /// A browser on the started program (host/start.sh): signs in to a site as a user does, opens its pages and
    /// posts their forms back with the page's own hidden state (view state, event validation).
    /// </summary>
    public sealed class WebSite : IDisposable
    {
        public const string EPayroll = "http://127.0.0.1:8080/ePayroll/";

        private readonly string site;
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = true });

        public WebSite(string site = EPayroll)
        {
            this.site = site;
            client.Timeout = TimeSpan.FromMinutes(5);
        }

        /// <summary>Signs ADMIN in to the ePayroll site; fails with the sign-in's message where it is refused.</summary>
        public string SignIn()
        {
            string page = SignIn("Admin#2026");
            if (!page.Contains("SubMenu.aspx"))
                throw new InvalidOperationException("ADMIN's sign-in was refused: " + Regex.Match(page, "id=\"lblMessage\"[^>]*>([^<]*)").Groups[1].Value);
            return page;
        }

        /// <summary>Signs ADMIN (or the given user) in to the ePayroll site; returns the page the sign-in leads to.</summary>
        public string SignIn(string password = "Admin#2026", string user = "ADMIN", string company = "DEMO")
        {
            return Post("Login.aspx", new Dictionary<string, string>
            {
                { "txtCompany", company }, { "txtUserId", user }, { "txtPassword", password }, { "btnLogin", "Sign In" },
            });
        }

        public string Get(string path)
        {
            HttpResponseMessage response = client.GetAsync(site + path).Result;
            return Read(response);
        }

        /// <summary>Opens the page, then posts its form back with the given fields over its hidden ones.</summary>
        public string Post(string path, IDictionary<string, string> fields)
        {
            return PostBack(path, Get(path), fields);
        }

        /// <summary>Posts the form of a page already opened (its html) back with the given fields.</summary>
        public string PostBack(string path, string html, IDictionary<string, string> fields)
        {
            return Read(client.PostAsync(site + path, FormContent(html, fields)).Result);
        }

        /// <summary>Posts the form of a page already opened back and returns the file the page sends.</summary>
        public byte[] PostBackForFile(string path, string html, IDictionary<string, string> fields)
        {
            HttpResponseMessage response = client.PostAsync(site + path, FormContent(html, fields)).Result;
            byte[] bytes = response.Content.ReadAsByteArrayAsync().Result;
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException((int)response.StatusCode + " " + response.RequestMessage.RequestUri + "\n" + System.Text.Encoding.UTF8.GetString(bytes));
            return bytes;
        }

        /// <summary>The page's hidden fields (view state, event validation) with the given fields over them, form-encoded.</summary>
        private static HttpContent FormContent(string html, IDictionary<string, string> fields)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
            foreach (KeyValuePair<string, string> f in fields)
                form[f.Key] = f.Value;
            // Encoded here: Mono's FormUrlEncodedContent refuses a value as long as a big page's view state.
            var body = new System.Text.StringBuilder();
            foreach (KeyValuePair<string, string> f in form)
                body.Append(body.Length > 0 ? "&" : "").Append(System.Net.WebUtility.UrlEncode(f.Key)).Append('=').Append(System.Net.WebUtility.UrlEncode(f.Value));
            return new StringContent(body.ToString(), System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
        }

        /// <summary>The text of a PDF's content streams (deflated), where its strings stand as "(text) Tj".</summary>
        public static string PdfText(byte[] pdf)
        {
            string raw = System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(pdf);
            var text = new System.Text.StringBuilder();
            foreach (Match m in Regex.Matches(raw, "(?<!end)stream\r?\n"))
            {
                int start = m.Index + m.Length;
                int end = raw.IndexOf("endstream", start, StringComparison.Ordinal);
                if (end < 0) continue;
                try
                {
                    using (var inflate = new System.IO.Compression.DeflateStream(new System.IO.MemoryStream(pdf, start + 2, end - start - 2), System.IO.Compression.CompressionMode.Decompress))
                    using (var reader = new System.IO.StreamReader(inflate, System.Text.Encoding.GetEncoding("ISO-8859-1")))
                        text.Append(reader.ReadToEnd());
                }
                catch (System.IO.InvalidDataException) { }
            }
            return text.ToString();
        }

        /// <summary>The response's bytes, for a file the page sends.</summary>
        public HttpResponseMessage Send(HttpRequestMessage request)
        {
            return client.SendAsync(request).Result;
        }

        private static string Read(HttpResponseMessage response)
        {
            string body = response.Content.ReadAsStringAsync().Result;
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException((int)response.StatusCode + " " + response.RequestMessage.RequestUri + "\n" + body);
            return body;
        }

        public void Dispose()
        {
            client.Dispose();
        }

        /// <summary>The cells' text of a workbook the program sent, sheet by sheet and row by row, tab-separated (a page sent instead fails with its text).</summary>
        public static string WorkbookText(byte[] bytes)
        {
            IWorkbook wb;
            try { wb = WorkbookFactory.Create(new MemoryStream(bytes)); }
            catch (Exception) { throw new Exception("no workbook came back: " + Regex.Replace(Regex.Replace(Encoding.UTF8.GetString(bytes), "(?s)<style.*?</style>|<script.*?</script>|<[^>]+>", " "), "\\s+", " ")); }
            var text = new StringBuilder();
            for (int s = 0; s < wb.NumberOfSheets; s++)
                foreach (IRow row in wb.GetSheetAt(s))
                {
                    foreach (ICell cell in row) text.Append(cell.ToString()).Append('\t');
                    text.Append('\n');
                }
            return text.ToString();
        }
    }
}
