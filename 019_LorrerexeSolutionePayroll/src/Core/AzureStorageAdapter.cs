/*
 * Reads a company's storage credentials through AzureStorageBALClient, then builds and sends Blob
 * service REST requests with HttpWebRequest against that company's container: create, list, read,
 * download, upload with tags, and delete. LoadAzureCredentials must run first, because it fills
 * the account name, the key or SAS token, the container name and the auth mode that setUrlPath and
 * setRequest read on every call. Each public operation builds a URL with setUrlPath and gets a
 * request from setRequest. For Shared Key, setRequest signs the request through
 * setStringForSignature, the canonicalising helpers and GetSignature, and each operation turns a
 * WebException into ErrorMessage. SetBlobTags stores a tag string that every later upload sends.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using static Lorrerex.eSolution.ePayroll.AzureStorageService.AzureStorageBALClient;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// Talks to Azure Blob Storage through raw REST calls for one company's container. Failures set
    /// ErrorMessage instead of throwing, so callers must check it after each call; it is
    /// cleared when each request is set up.
    /// </summary>
    public class AzureStorageAdapter
    {
        /// <summary>
        /// Auth modes are int constants compared against _authorizeMethod. A value of -1 in that
        /// field means no credential row has been loaded, and setRequest refuses to build a request
        /// in that state.
        /// </summary>
        private struct AuthoriseMethod 
        {
            public const int AzureAD = 0;
            public const int Sas = 1;
            public const int SharedKey = 2;
        }

        /// <summary>
        /// Holds the lower-cased, trimmed company key, so each company maps to one container; it is
        /// the first path segment of every request URL.
        /// </summary>
        private string Container = string.Empty;
        private string StorageAccountName = string.Empty;
        private string StorageAccountKey = string.Empty;
        private string SASToken = string.Empty;
        private string BASE_URL = string.Empty;
        private string _errorMsg = string.Empty;
        private int _authorizeMethod = -1;
        /// <summary>
        /// Holds the tag string built by SetBlobTags, for example
        /// Module=EPAYTEST&amp;Date=2022-01-10, and stays in place for every later upload until it
        /// is replaced.
        /// </summary>
        private string _blobTags = string.Empty;
        private string _fileName = string.Empty;

        /// <summary>
        /// Sent as x-ms-version on every request; because it is an x-ms- header, it is also part of
        /// the Shared Key string to sign.
        /// </summary>
        private static string apiversion = "2019-12-12";
        private const string HTTP_GET = "GET";
        private const string HTTP_PUT = "PUT";
        private const string HTTP_DELETE = "DELETE";

        /// <summary>
        /// Taken once in the constructor; x-ms-date is stamped with the current time when each
        /// request is set up.
        /// </summary>
        private DateTime now;

        public string ErrorMessage { get { return _errorMsg; } }

        /// <summary>
        /// The ServicePointManager settings are static, so they apply to every HTTP connection in
        /// the process, not only to this adapter: TLS 1.2 is forced, Expect: 100-continue is
        /// enabled and the per-host connection cap is raised to 9999.
        /// </summary>
        public AzureStorageAdapter()
        {
            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            System.Net.ServicePointManager.DefaultConnectionLimit = 9999;
            now = DateTime.UtcNow;
        }

        public void LoadAzureCredentials(BO.AccessToken accessToken)
        {
            // Lower-cased because Blob container names must be lower case.
            Container = accessToken.CompanyKey.ToString().ToLower().Trim();

            AzureStorageService.AzureStorageBALClient broker = new AzureStorageService.AzureStorageBALClient();
            // Credentials arrive as KEYNAME/KEYVALUE rows in the first table of the DataSet
            // returned by the storage service client.
            DataSet ds = broker.Load(accessToken);

            // Only a result with no tables throws here. A table with no usable rows leaves
            // _authorizeMethod at -1, so the error appears later, when setRequest throws on the
            // first operation.
            if (ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                foreach (DataRow r in dt.Rows)
                {
                    // Rows with an empty KEYVALUE are skipped, so a blank AZSKEY or AZSSAS row
                    // does not change the auth mode.
                    if (!String.IsNullOrEmpty(r["KEYVALUE"].ToString()))
                    {
                        // Rows are applied in order and each credential row overwrites
                        // _authorizeMethod, so the last non-empty one decides. For example, AZSKEY
                        // followed by AZSSAS ends in Sas, while the account key stays stored.
                        switch (r["KEYNAME"].ToString())
                        {
                            case "AZSNAME":
                                StorageAccountName = r["KEYVALUE"].ToString();
                                break;

                            case "AZSKEY":
                                StorageAccountKey = r["KEYVALUE"].ToString();
                                _authorizeMethod = AuthoriseMethod.SharedKey;
                                break;

                            case "AZSSAS":
                                SASToken = r["KEYVALUE"].ToString();
                                _authorizeMethod = AuthoriseMethod.Sas;
                                break;

                            case "AZSAAD":
                                _authorizeMethod = AuthoriseMethod.AzureAD; 
                                break;
                        }
                    }
                }
            }
            else
            {
                throw new Exception("There is no existing credentials for Azure Storage Blob Service. Please set the credential first.");
            }

            // Built even when no AZSNAME row was found; the account name is not checked here.
            BASE_URL = string.Format("https://{0}.blob.core.windows.net", StorageAccountName);
        }

        /// <summary>
        /// Parse Dynamic Parameter to put tags url (use ^ for dynamic parameters)
        /// Example : parm.String(1) & "^" & parm.Date("2022-01-10") & "^" & parm.String("EPAYTEST") ...
        /// </summary>
        /// <param name="dynamicParameters"></param>
        public void SetBlobTags(params string[] dynamicParameters) 
        {
            // The output has one slot per input, so positions line up. An entry that fails the
            // pattern stays null, and string.Join writes it as an empty element between
            // ampersands.
            string[] dynamicParametersSplit = new string[dynamicParameters.Length];
            
            for (int i = 0; i < dynamicParameters.Length; i++)
            {
                // Requires a first part that starts with a letter, digit, space or one of + . / :
                // = _ and has at most 128 characters, then a caret, then a second part that starts
                // the same way and has at most 256 characters.
                Regex r = new Regex("^[0-9A-Za-z+./:=_ ].{0,127}\\^[0-9A-Za-z+./:=_ ].{0,255}$");
                if (r.IsMatch(dynamicParameters[i]))
                {
                    // For example, "Module^EPAYTEST" splits into Module and EPAYTEST and is
                    // rejoined as Module=EPAYTEST, the key=value form sent in the x-ms-tags
                    // header.
                    var split = dynamicParameters[i].Split(new char[] { '^' });

                    // Blob Tags Rest API accept two parameters "Tag" and "Value".

                    dynamicParametersSplit[i] = string.Join("=", split);
                }
            }

            // The inputs "Module^EPAYTEST" and "Date^2022-01-10" give
            // Module=EPAYTEST&Date=2022-01-10.
            _blobTags = string.Join("&", dynamicParametersSplit);
        }

        /// <summary>
        /// Parse Dynamic Parameter to name of file for Azure Blob Path
        /// Example : [ECI_ePayroll_EPAYTEST/Payroll Output_PXCI/2020-01-10/ECI00001_TaxEA.pdf]
        /// Filename = ECI00001_TaxEA.pdf
        /// DynamicParameters = Payroll Output_PXCI/2020-01-10
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="dynamicParameters"></param>
        public string SetBlobFileName(string filename, params string[] dynamicParameters) 
        {
            // ("ECI00001_TaxEA.pdf", "Payroll Output_PXCI", "2020-01-10") gives Payroll
            // Output_PXCI/2020-01-10/ECI00001_TaxEA.pdf. With no folder parts, the result still
            // starts with a slash, e.g. /ECI00001_TaxEA.pdf.
            return string.Join("/", dynamicParameters) + "/" + filename;
        }

        /// <summary>
        /// Create a new container
        /// </summary>
        /// <returns></returns>
        public bool CreateContainerIfNotExist()
        {
            // Gives BASE_URL/{container}?restype=container, the container-level PUT that creates a
            // container.
            string url = setUrlPath(Container, "restype=container");
            HttpWebRequest webRequest = setRequest(HTTP_PUT, now, url); // No Blob Type on this operation
            try
            {
                // GetResponse throws a WebException for error statuses, so reaching the return
                // means the container was created.
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                return true;
            }
            catch (WebException ex)
            {
                // ex.Response is null for network or timeout failures; the exception message is
                // then kept as ErrorMessage, as in every catch in this class.
                HttpWebResponse exceptionResponse = (HttpWebResponse)ex.Response;
                if (exceptionResponse == null) { _errorMsg = ex.Message; return false; }
                // A 409 counts as success only when its status description matches the
                // already-exists text exactly; any other 409 returns false.
                if (exceptionResponse.StatusCode == HttpStatusCode.Conflict)
                {
                    if (exceptionResponse.StatusDescription == "The specified container already exists.")
                        return true;
                }
                else
                {
                    _errorMsg = exceptionResponse.StatusDescription;
                }
                return false;
            }
        }

        /// <summary>
        /// Get list of blob names inside the container
        /// </summary>
        /// <returns></returns>
        public List<string> GetListBlobNames()
        {
            List<string> blobNames = new List<string>();

            // Gives BASE_URL/{container}?restype=container&comp=list, which returns an XML list of
            // the container's blobs.
            string url = setUrlPath(Container, "restype=container", "comp=list");
            HttpWebRequest webRequest = setRequest(HTTP_GET, now, url);

            try
            {
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                using (StreamReader sr = new StreamReader(webResponse.GetResponseStream()))
                {
                    string res = sr.ReadToEnd();

                    //Parse XML
                    Console.WriteLine(res);
                    XElement root = XElement.Parse(res);
                    // Reads each Blobs/Blob/Name element of the returned XML, so names come back
                    // in the order they appear there.
                    IEnumerable<XElement> blobs = from el in root.Element("Blobs").Elements("Blob") select el;
                    foreach (XElement blob in blobs)
                    {
                        blobNames.Add(blob.Element("Name").Value);
                    }
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse exceptionResponse = (HttpWebResponse)ex.Response;
                // Each failure path returns the list while it is still empty, so callers must
                // check ErrorMessage to tell a failure from an empty container.
                if (exceptionResponse == null) { _errorMsg = ex.Message; return blobNames; }
                if (exceptionResponse.StatusCode == HttpStatusCode.NotFound)
                {
                    _errorMsg = "The container in Azure with database name '" + Container + "' does not exists";
                }
                else
                {
                    _errorMsg = exceptionResponse.StatusDescription;
                }
            }

            return blobNames;
        }

        /// <summary>
        /// Get list of blob names by module
        /// </summary>
        /// <param name="module">Example: EPAYTEST</param>
        /// <returns>FolderModuleLocation//filename => EPAYTEST/PayrollOut_EPAYTEST/sample.pdf </returns>
        public List<string> GetListBlobNamesByModule(string module)
        {
            // Filters the full listing in memory. A name is kept when its text before the first
            // slash equals module, with both upper-cased so case is ignored; for example, module
            // "eci_epayroll" keeps ECI_ePayroll/Payroll Output_PXCI/2020-01-10/ECI00001_TaxEA.pdf.
            // A name with no slash is compared as a whole. Listing errors stay in ErrorMessage and
            // give an empty list.
            List<string> blobNames = GetListBlobNames();

            /*
             * Blob Name Structure => Location / Filename
             * Example: ECI_ePayroll/Payroll Output_PXCI/2020-01-10/ECI00001_TaxEA.pdf
             *            |                 |           |           |           L- Filename
             *            |                 |           L- Extra Description
             *            |                 L- Folder Name
             *            L- Folder Module
             */
            List<string> files = blobNames.FindAll(blobName => blobName.Split('/')[0].ToUpper() == module.ToUpper());

            return files;
        }

        /// <summary>
        /// Get the blob
        /// </summary>
        /// <param name="blobName">Example: Payroll Output_PXCI/200-10-20/sampleReport.pdf</param>
        /// <returns>Byte Stream</returns>
        public byte[] GetBlob(string blobName)
        {
            // The blob name, slashes included, becomes the path after the container, e.g.
            // BASE_URL/{container}/Payroll Output_PXCI/2020-01-10/report.pdf.
            string url = setUrlPath(Container, blobName);
            HttpWebRequest webRequest = setRequest(HTTP_GET, now, url);

            // Stays null on any WebException, so null means failure and ErrorMessage says why.
            byte[] blob = null;

            try
            {
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                // The whole body is copied into memory before returning, so the array holds the
                // complete blob.
                using (MemoryStream ms = new MemoryStream())
                {
                    webResponse.GetResponseStream().CopyTo(ms);
                    blob = ms.ToArray();
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse exceptionResponse = (HttpWebResponse)ex.Response;
                if (exceptionResponse == null) { _errorMsg = ex.Message; return blob; }
                if (exceptionResponse.StatusCode == HttpStatusCode.NotFound)
                {
                    _errorMsg = "The file '" + blobName + "' does not found inside the container with name '" + Container + "'";
                }
                else
                {
                    _errorMsg = exceptionResponse.StatusDescription;
                }
            }

            return blob;
        }

        /// <summary>
        /// Download the blob and save it
        /// </summary>
        /// <param name="blobName">Example: Payroll Output_PXCI/200-10-20/sampleReport.pdf</param>
        /// <param name="fullPathFileName">Saved location (Full Path with Filename)</param>
        public void DownloadBlob(string blobName,string fullPathFileName)
        {
            string url = setUrlPath(Container, blobName);
            HttpWebRequest webRequest = setRequest(HTTP_GET, now, url);

            try
            {
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                using(Stream ms = webResponse.GetResponseStream())
                {
                    // File.Create runs only after the response has arrived, so a failed request
                    // creates no file, while an existing file at that path is overwritten.
                    // File-system errors are not WebExceptions, so they propagate to the caller.
                    using(FileStream fs = File.Create(fullPathFileName))
                    {
                        ms.CopyTo(fs);
                    }
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse exceptionResponse = (HttpWebResponse)ex.Response;
                if (exceptionResponse == null) { _errorMsg = ex.Message; return; }
                if (exceptionResponse.StatusCode == HttpStatusCode.NotFound)
                {
                    _errorMsg = "The file does not found inside the container with name '" + Container + "'";
                }
                else
                {
                    _errorMsg = exceptionResponse.StatusDescription;
                }
            }
        }

        /// <summary>
        /// Upload, update or overwrite the file
        /// </summary>
        /// <param name="fileName">Filename with extension</param>
        /// <param name="fileContent">Byte Content</param>
        /// <returns></returns>
        public void UploadBlob(string fileName, byte[] fileContent)
        {
            string url = setUrlPath(Container, fileName);
            // isUploadBlob adds the BlockBlob type and the current _blobTags as x-ms-tags. The
            // content length is signed and set as Content-Length, so the body written next must be
            // exactly fileContent.
            HttpWebRequest webRequest = setRequest(HTTP_PUT, now, url, fileContent, true);

            // The body is written before the try, so errors while opening or writing the request
            // stream throw to the caller instead of landing in ErrorMessage. A PUT to an existing
            // name replaces that blob.
            using (Stream dataStream = webRequest.GetRequestStream())
            {
                dataStream.Write(fileContent, 0, fileContent.Length);
            }

            try
            {
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
            }
            catch (WebException ex)
            {
                HttpWebResponse exceptionResponse = (HttpWebResponse)ex.Response;

                // Unlike the other operations, a 404 gets no special text here; the service's
                // status description is kept, or the exception message when there is no response.
                _errorMsg = exceptionResponse != null ? exceptionResponse.StatusDescription : ex.Message;
            }
        }

        /// <summary>
        /// Delete a file from container
        /// </summary>
        /// <param name="blobName">Example: Payroll Output_PXCI/200-10-20/sampleReport.pdf</param>
        /// <returns></returns>
        public void DeleteBlob(string blobName)
        {
            string url = setUrlPath(Container, blobName);
            HttpWebRequest webRequest = setRequest(HTTP_DELETE, now, url);

            try
            {
                // Just delete the BLOB first, soft delete of the BLOB will be set in Azure Portal
                // BLOB Soft Delete must be enabled first
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
            }
            catch (WebException ex)
            {
                HttpWebResponse exceptionResponse = (HttpWebResponse)ex.Response;
                if (exceptionResponse == null) { _errorMsg = ex.Message; return; }
                // A 404 is reported as missing or already deleted; other statuses keep the
                // service's description.
                if (exceptionResponse.StatusCode == HttpStatusCode.NotFound)
                {
                    _errorMsg = "The file does not exists or has been deleted";
                }
                else
                {
                    _errorMsg = exceptionResponse.StatusDescription;
                }
            }
        }

        /// <summary>
        /// Dynamically set Url Address
        /// </summary>
        /// <param name="dynamicParameters"></param>
        /// <returns></returns>
        private string setUrlPath(params string[] dynamicParameters)
        {
            // Each element containing '=' becomes a query pair, the first after '?' and later ones
            // after '&'; any other element becomes a path segment. For example, (container,
            // "restype=container", "comp=list") gives
            // BASE_URL/container?restype=container&comp=list, and (container, "a/b.pdf") gives
            // BASE_URL/container/a/b.pdf.
            string url = BASE_URL;
            foreach (var param in dynamicParameters)
            {
                if (param.Contains('='))
                {
                    if (url.Contains('?'))
                        url += "&" + param;
                    else
                        url += "?" + param;
                }
                else
                    url += "/" + param;
            }

            // Check if token is defined, and add it in URL
            if (_authorizeMethod == AuthoriseMethod.Sas) 
            {
                // With Sas, the token is appended last. When a query already exists, the token's
                // first character is dropped and the rest is joined with '&'; with no query, the
                // token is appended whole. This fits a token stored with a leading '?'.
                if (url.Contains('?'))
                    url += "&" + SASToken.Substring(1);
                else
                    url += SASToken;
            }

            return url;
        }

        private HttpWebRequest setRequest(string HttpMethod, DateTime now, string urlPath, byte[] fileContent = null, bool isUploadBlob = false)
        {
            // Every operation passes through here, so calling any of them before
            // LoadAzureCredentials has set a mode throws instead of sending a request.
            if (_authorizeMethod == -1)
                throw new Exception("There is no credentials found for Azure Storage Blob Service. Please set the credential first.");

            _errorMsg = string.Empty;

            Uri URL;
            try
            {
                URL = new Uri(urlPath);
            }
            catch (Exception ex) 
            {
                // The parse exception is not kept; the fixed message points at the account
                // settings that form the host.
                throw new Exception("The URI cannot be parsed. Please check again Storage Account Name and Key");
            }

            HttpWebRequest request = (HttpWebRequest)System.Net.HttpWebRequest.Create(URL);
            request.Method = HttpMethod;

            // All of operations using Azure Blob REST API requires x-ms-date and x-ms-version
            request.Headers.Add("x-ms-date", DateTime.UtcNow.ToString("R"));
            request.Headers.Add("x-ms-version", apiversion);

            // "x-ms-blob-type", "BlockBlob" header, is used in Blob Operation (PUT)
            if (isUploadBlob)
            {
                request.Headers.Add("x-ms-blob-type", "BlockBlob");
                // x-ms-tags is added even when no tags were set, and it is added before signing,
                // so the Shared Key signature covers it.
                request.Headers.Add("x-ms-tags", _blobTags);
            }

            // Check which authorization, using SharedKey...
            if (_authorizeMethod == AuthoriseMethod.SharedKey)
            {
                // Signing must come after all x-ms- headers are added, because the string to sign
                // reads them from the request; a header added after this point would make the
                // signature not match. The length passed is the byte count of the body, or empty
                // when there is none.
                string StringToSign = setStringForSignature(HttpMethod, request, URL, fileContent != null ? fileContent.Length.ToString() : "");
                string Signature = GetSignature(StringToSign);
                request.Headers.Add("Authorization", Signature);
            }


            // Content-Length comes from the same array that was signed; for requests without a
            // body it is 0, which matches the empty length line in the signed string.
            request.ContentLength = fileContent != null ? fileContent.Length : 0;
            return request;
        }

        private string setStringForSignature(string HttpMethod, HttpWebRequest request, Uri uri, string fileLength = "")
        {
            // Lines follow the Shared Key order: verb, content encoding, content language, content
            // length {1}, content MD5 {5}, content type, date, if-modified-since, if-match {2},
            // if-none-match, if-unmodified-since and range, then the canonical headers and
            // resource. All lines except verb and length are empty here; the date line is empty
            // because x-ms-date is sent instead. For a 10-byte upload the string starts
            // PUT\n\n\n10\n.
            return string.Format("{0}\n\n\n{1}\n{5}\n\n\n\n{2}\n\n\n\n{3}{4}",
                                        HttpMethod,
                                        fileLength,
                                        "",
                                        GetCanonicalizedHeaders(request),
                                        GetCanonicalizedResource(uri, StorageAccountName),
                                        "");
        }

        #region Helper 

        /// <summary>
        /// Get all headers from request that begins with 'x-ms-'
        /// </summary>
        /// <param name="httpRequestMessage"></param>
        /// <returns></returns>
        private static string GetCanonicalizedHeaders(HttpWebRequest httpRequestMessage)
        {
            // Picks every x-ms- header, sorted by name and lower-cased. A GET gives
            // x-ms-date:{date}\nx-ms-version:2019-12-12\n, and an upload also has x-ms-blob-type
            // and x-ms-tags in their sorted places.
            var headers = from kvp in httpRequestMessage.Headers.AllKeys
                          where kvp.StartsWith("x-ms-", StringComparison.OrdinalIgnoreCase)
                          orderby kvp
                          let value = httpRequestMessage.Headers[kvp]
                          select new KeyValuePair<string, string>(kvp.ToLowerInvariant(), value);

            StringBuilder sb = new StringBuilder();

            foreach (KeyValuePair<string, string> kvp in headers)
            {
                StringBuilder headerBuilder = new StringBuilder(kvp.Key);
                char separator = ':';

                // Get the value for the header, with a simple trim for whitespace
                string headerValue = kvp.Value.TrimStart().Replace("\r\n", String.Empty);
                // Each header becomes one name:value line ending in a newline, with leading spaces
                // and CRLF pairs removed from the value.
                headerBuilder.Append(separator).Append(headerValue);

                // Trim within quotes should be preserved, so no need to normalize whitespace

                separator = ',';

                sb.Append(headerBuilder.ToString()).Append("\n");
            }

            return sb.ToString();
        }

        private static string GetCanonicalizedResource(Uri address, string storageAccountName)
        {
            // The absolute path, e.g. "/devstoreaccount1/mycontainer/blob.txt"
            StringBuilder sb = new StringBuilder("/").Append(storageAccountName).Append(address.AbsolutePath);

            // Query parameters are parsed and decoded, then added in key order as name:value lines
            // after the path. For a listing this gives
            // /{account}/{container}\ncomp:list\nrestype:container.
            NameValueCollection values = System.Web.HttpUtility.ParseQueryString(address.Query);
            foreach (var item in from k in values.AllKeys orderby k select k)
            {
                sb.Append('\n').Append(item).Append(':').Append(values[item]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Get Signature base on the string to sign
        /// </summary>
        /// <param name="StringToSign"></param>
        /// <returns></returns>
        private string GetSignature(string StringToSign)
        {
            string SharedKeySignature = string.Empty;
            string AuthorizationHeader = string.Empty;
            // The account key must be Base64, or Convert.FromBase64String throws a
            // FormatException. setRequest runs outside each operation's try, so that exception
            // reaches the caller.
            byte[] key = Convert.FromBase64String(StorageAccountKey);
            using (var hmac = new HMACSHA256(key))
            {
                byte[] utf8EncodedStringToSign = Encoding.UTF8.GetBytes(StringToSign);
                SharedKeySignature = Convert.ToBase64String(hmac.ComputeHash(utf8EncodedStringToSign));
            }
            // The result is the whole Authorization header value: SharedKey {account}:{Base64
            // HMAC-SHA256 of the UTF-8 string to sign}.
            AuthorizationHeader = string.Format(CultureInfo.InvariantCulture, "{0} {1}:{2}", "SharedKey", StorageAccountName, SharedKeySignature);

            return AuthorizationHeader;
        }

        private string GetAccessToken(string AzureAccessToken)
        {
            // Produces "Bearer {token}", the form of an OAuth bearer Authorization header value.
            return string.Format(CultureInfo.InvariantCulture, "Bearer {0}", AzureAccessToken);
        }
        #endregion
    }
}
