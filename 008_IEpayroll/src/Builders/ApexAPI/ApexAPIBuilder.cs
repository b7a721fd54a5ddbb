using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Handlers.ApexAPI;
using IEpayroll.Interface.ApexAPI.Builders;
using IEpayroll.Interface.ApexAPI.Handlers;
using IEpayroll.Interface.ApexAPI.Models;
using IEpayroll.Models.ApexAPI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IEpayroll.Builders.ApexAPI
{
    /// <summary>
    /// CorpPass login and API gateway submissions. Every URL and API id is a row of IRASAPI_SETUP
    /// (CODE, PARAMETER); each submission is recorded in APEXAPI.
    /// </summary>
    public class ApexAPIBuilder : IApexAPIBuilder
    {
        /// <summary>
        /// The login URL is a format string: the caller fills {0} with its guid and {1} with the
        /// module letter.
        /// </summary>
        public string GetCorPassUrl(IDBMS idbms, string code)
        {
            return GetSetupParameter(idbms, code);
        }

        /// <summary>
        /// Asks the token URL ({0} = the login guid) for the CorpPass token of that login. An empty
        /// answer means the user has not finished logging in yet.
        /// </summary>
        public string GetCorPassToken(IDBMS idbms, string code, string guid)
        {
            string url = string.Format(GetSetupParameter(idbms, code), guid);

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(url);
            httpRequest.Method = "GET";

            using (HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse())
            using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
            {
                return streamReader.ReadToEnd().Trim();
            }
        }

        /// <summary>
        /// Submits the pension-contribution file at param["filePath"] (sent base64 encoded) with
        /// the CorpPass token param["auth"]. Returns "Success" when the gateway answers status "00",
        /// otherwise the gateway's message. The submission is recorded in APEXAPI; for PayNow
        /// (payment mode "P") it stays pending ("P") with the QR code the gateway returned.
        /// </summary>
        public string ProcessApi(IDBMS idbms, Dictionary<string, string> param, string code, string codeId)
        {
            string url = GetSetupParameter(idbms, code);
            string apiId = GetSetupParameter(idbms, codeId);

            ICpfAPIModel model = new CpfAPIModel();
            model.csn = param["csn"];
            model.submitterNric = param["nric"];
            model.submissionFileName = param["submissionFileName"];
            model.paymentMode = param["paymentMode"];
            model.deductionDate = param["deductionDate"];
            model.submissionFile = Convert.ToBase64String(File.ReadAllBytes(param["filePath"]));

            string statusCode = string.Empty;
            string message = string.Empty;
            JObject response = PostJson(url, apiId, param["auth"], JsonConvert.SerializeObject(model), ref statusCode, ref message);

            bool success = statusCode == "00";
            string qrCode = response != null && response["qrCode"] != null ? response["qrCode"].ToString() : string.Empty;

            Dictionary<string, object> record = new Dictionary<string, object>();
            record.Add("COMPANY_CODE", param["companyCode"]);
            record.Add("PERIOD", param["period"]);
            record.Add("BATCH", param["batch"]);
            record.Add("DOCUMENTID", model.submissionFileName);
            record.Add("DOCUMENTDATA", qrCode);
            record.Add("SUB_STATUS", success ? (model.paymentMode == "P" ? "P" : "S") : "F");
            record.Add("STATUSCODE", statusCode);
            record.Add("MESSAGE", message);
            record.Add("USERID", param["userId"]);
            record.Add("SUB_DATE", DateTime.Now);
            IApexAPIHandler handler = new ApexAPIHandler();
            handler.InsertApexApi(idbms, record);

            return success ? "Success" : "Status Code: " + statusCode + " - " + message;
        }

        /// <summary>
        /// Sends every OED batch generated for the company, period and user (APEXAPI rows in status
        /// "G", see EpayrollInterface.GenerateOEDDataForAPI) and marks each one sent with the
        /// gateway's status. Returns one line per batch.
        /// </summary>
        public string ProcessOedApi(IDBMS idbms, Dictionary<string, string> param, string code, string codeId)
        {
            string url = GetSetupParameter(idbms, code);
            string apiId = GetSetupParameter(idbms, codeId);

            IApexAPIHandler handler = new ApexAPIHandler();
            Dictionary<string, object> filter = new Dictionary<string, object>();
            filter.Add("COMPANY_CODE", param["companyCode"]);
            filter.Add("PERIOD", param["period"]);
            filter.Add("USERID", param["userId"]);
            DataTable batches = handler.LoadApexApi(idbms, filter);

            if (batches.Rows.Count == 0)
                return "No OED data generated for this company and period.";

            StringBuilder result = new StringBuilder();
            foreach (DataRow row in batches.Rows)
            {
                string statusCode = string.Empty;
                string message = string.Empty;
                PostJson(url, apiId, param["auth"], row["DOCUMENTDATA"].ToString(), ref statusCode, ref message);

                Dictionary<string, object> update = new Dictionary<string, object>();
                update.Add("STATUSCODE", statusCode);
                update.Add("MESSAGE", message);
                update.Add("RECORDID", row["RECORDID"]);
                handler.UpdateApexApi(idbms, update);

                result.AppendLine("Batch " + row["BATCH"].ToString().Trim() + ": Status Code " + statusCode + (message != string.Empty ? " - " + message : ""));
            }
            return result.ToString();
        }

        /// <summary>
        /// The PayNow QR code (base64 image) of the company's latest pending submission, or "".
        /// </summary>
        public string LoadLatestQRCode(IDBMS idbms, string code)
        {
            IApexAPIHandler handler = new ApexAPIHandler();
            DataTable dt = handler.LoadApexApi(idbms, code);
            return dt.Rows.Count > 0 ? dt.Rows[0]["DOCUMENTDATA"].ToString().Trim() : string.Empty;
        }

        private string GetSetupParameter(IDBMS idbms, string code)
        {
            IApexAPIHandler handler = new ApexAPIHandler();
            DataTable dt = handler.LoadApiSetup(idbms, code);
            string value = dt.Rows.Count > 0 ? dt.Rows[0]["PARAMETER"].ToString().Trim() : string.Empty;
            if (value == string.Empty)
                throw new Exception(code + " is missing in the API setup.");
            return value;
        }

        /// <summary>
        /// Posts the JSON with the CorpPass token and the API key, and reads the status and message
        /// from the answer ("statusCode"/"returnCode", "msgError"/"Info.message"), also from an
        /// error answer. Returns the parsed answer, or null when it was no JSON object.
        /// </summary>
        private JObject PostJson(string url, string apiId, string auth, string jsonData, ref string statusCode, ref string message)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(url);
            httpRequest.ContentType = "application/json;";
            httpRequest.Method = "POST";
            httpRequest.Headers["Authorization"] = "Bearer " + auth;
            httpRequest.Headers["x-apex-apikey"] = apiId;

            using (StreamWriter requestStream = new StreamWriter(httpRequest.GetRequestStream()))
            {
                requestStream.Write(jsonData);
            }

            string readText = string.Empty;
            HttpWebResponse httpResponse = null;
            try
            {
                httpResponse = (HttpWebResponse)httpRequest.GetResponse();
            }
            catch (WebException ex)
            {
                // A non-success HTTP status still carries the gateway's JSON body.
                if (ex.Response == null)
                    throw;
                httpResponse = (HttpWebResponse)ex.Response;
            }

            using (httpResponse)
            using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
            {
                readText = streamReader.ReadToEnd();
            }
            statusCode = ((int)httpResponse.StatusCode).ToString();
            message = readText;

            JObject res = null;
            try
            {
                res = JObject.Parse(readText);
            }
            catch (JsonException)
            {
                return null;
            }

            if (res["returnCode"] != null)
                statusCode = res["returnCode"].ToString();
            if (res["statusCode"] != null)
                statusCode = res["statusCode"].ToString();
            message = string.Empty;
            if (res["Info"] != null && res["Info"]["message"] != null)
                message = res["Info"]["message"].ToString();
            if (res["msgError"] != null)
                message = res["msgError"].ToString();
            return res;
        }
    }
}
