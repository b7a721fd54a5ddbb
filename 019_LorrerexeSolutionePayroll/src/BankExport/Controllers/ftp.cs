using System;
using System.IO;
using System.Net;

namespace Lorrerex.eSolution.ePayroll.BankExport.Controllers
{
    /// <summary>
    /// The FTP upload of the bank file page (Bank Default's FTP button), written from its callers: a client for one
    /// server and login (the page's FTP_Setting rows) that uploads a local file to a remote path and says whether
    /// the upload went through. Through the framework's FtpWebRequest.
    /// </summary>
    public class ftp
    {
        private readonly string host;
        private readonly string user;
        private readonly string pass;

        public ftp(string hostIP, string userName, string password)
        {
            host = hostIP;
            user = userName;
            pass = password;
        }

        /// <summary>Uploads the file localFile to remoteFile (a path on the server).</summary>
        public bool upload(string remoteFile, string localFile)
        {
            try
            {
                string address = host.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase) ? host : "ftp://" + host;
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(address.TrimEnd('/') + "/" + remoteFile.TrimStart('/'));
                request.Method = WebRequestMethods.Ftp.UploadFile;
                request.Credentials = new NetworkCredential(user, pass);
                request.UseBinary = true;
                request.UsePassive = true;
                using (Stream file = File.OpenRead(localFile))
                using (Stream remote = request.GetRequestStream())
                    file.CopyTo(remote);
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                    return response.StatusCode == FtpStatusCode.ClosingData || response.StatusCode == FtpStatusCode.FileActionOK;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
