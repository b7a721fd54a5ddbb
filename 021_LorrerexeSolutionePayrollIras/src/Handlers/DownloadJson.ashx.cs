/*
 * Answers a GET request with a small JSON object built from the required "id" query value and
 * sends it as a file download. The object echoes the id, derives a title from it and stamps the
 * current UTC time.
 */
using System;
using System.Web;
using System.IO.Compression;
using System.Web.Script.Serialization;

namespace Lorrerex.eSolution.ePayroll.Iras.Handlers
{
    public class DownloadJson : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.Clear();
            context.Response.ContentType = "application/json";

            string id = context.Request.QueryString["id"];
            // A missing or empty id gets status 400 and a short JSON error body, and the method
            // returns before anything is serialized.
            if (string.IsNullOrEmpty(id))
            {
                context.Response.StatusCode = 400;
                context.Response.Write("{\"error\":\"Missing id\"}");
                return;
            }

            // The "s" format gives a sortable timestamp with no zone suffix, even though the value
            // is UTC.
            var item = new
            {
                Id = id,
                Title = $"Item {id}",
                CreatedUtc = DateTime.UtcNow.ToString("s")
            };

            var js = new JavaScriptSerializer();
            string json = js.Serialize(item);
            // The id is percent-encoded for the file name, so characters that would break the header
            // value are escaped.
            string filename = $"data_{Uri.EscapeDataString(id)}.json";

            // Send file as download
            context.Response.AddHeader("Content-Disposition", "attachment; filename=" + filename);
            context.Response.Write(json);
            // End stops the request here, so nothing else is appended after the JSON.
            context.Response.End();
        }

        /// <summary>
        /// False means ASP.NET does not share one instance of this handler between requests.
        /// </summary>
        public bool IsReusable { get { return false; } }
    }
}
