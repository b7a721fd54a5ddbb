/*
 * Receives an uploaded ZIP or RAR file, together with SFTP credentials and a target folder, from a
 * form post, and pushes the file to a remote server over SFTP. The password arrives encrypted and
 * is decrypted first. The file is accepted when either its content type or its extension matches.
 * The upload is attempted up to MaxRetries times with a fixed pause between attempts. After a
 * successful upload an audit record is written through the session's database token, and a
 * plain-text reply is sent. Any failure becomes an HTTP 500 with a message chosen by
 * GetUserFriendlyError.
 */
using Renci.SshNet;
using Renci.SshNet.Common;
using System;
using System.Linq;
using System.Threading;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Reports.PayslipFIleEncrypt
{
    /// <summary>
    /// IRequiresSessionState is needed because the handler reads Session["DbToken"] and
    /// session-based user, period and cycle values.
    /// </summary>
    public class SftpUploadHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        private const int MaxRetries = 3;
        private const int RetryDelayMs = 2000;

        public void ProcessRequest(HttpContext context)
        {
            try
            {
                string username = context.Request.Form["username"];
                string password = context.Request.Form["password"];
                string host = context.Request.Form["host"];
                string remoteLocation = context.Request.Form["remoteLocation"];
                var file = context.Request.Files["file"];

                // Decryption runs before the file checks, so a failure here also ends in the
                // generic 500 response.
                password = CryptorEngine.Decrypt(password, true);

                if (file == null || file.ContentLength == 0)
                {
                    throw new Exception("No file uploaded");
                }

                var allowedContentTypes = new[] { "application/zip", "application/x-zip-compressed", "application/x-rar-compressed", "application/octet-stream" };
                var extension = System.IO.Path.GetExtension(file.FileName)?.ToLower();

                bool isAllowedType = false;
                // Either test is enough, so a file sent as application/octet-stream passes
                // whatever its extension, and a ".zip" name passes whatever its content type.
                if (allowedContentTypes.Contains(file.ContentType) || extension == ".zip" || extension == ".rar")
                {
                    isAllowedType = true;
                }

                if (!isAllowedType)
                {
                    throw new Exception("Only ZIP or RAR files are allowed");
                }

                // GetFileName keeps only the last path segment, since some browsers send a full
                // client path.
                string fileName = System.IO.Path.GetFileName(file.FileName);

                int retryCount = 0;
                bool success = false;
                Exception lastException = null;

                // Example: three connection failures cause three attempts with a 2-second pause
                // after each, about 6 seconds in all, and then the last exception is rethrown
                // below.
                while (retryCount < MaxRetries && !success)
                {
                    retryCount++;
                    try
                    {
                        using (var sftp = new SftpClient(host, username, password))
                        {
                            sftp.ConnectionInfo.Timeout = TimeSpan.FromSeconds(30);
                            sftp.OperationTimeout = TimeSpan.FromSeconds(60);

                            sftp.Connect();

                            if (!sftp.IsConnected)
                            {
                                throw new Exception("Failed to establish SFTP connection");
                            }



                            using (var stream = file.InputStream)
                            {
                                // The remote path is plain concatenation, so remoteLocation needs
                                // a trailing separator, for example "/inbox/" plus "pay.zip".
                                sftp.UploadFile(stream, remoteLocation + fileName, null);
                            }

                            sftp.Disconnect();
                            success = true;
                        }
                    }
                    catch (SshConnectionException sshEx)
                    {
                        lastException = sshEx;
                        Thread.Sleep(RetryDelayMs);
                        continue;
                    }
                    catch (SshOperationTimeoutException timeoutEx)
                    {
                        lastException = timeoutEx;
                        Thread.Sleep(RetryDelayMs);
                        continue;
                    }
                    catch (SshException sshEx)
                    {
                        lastException = sshEx;
                        // This case-sensitive message test treats authentication failures as
                        // final, with no further retries.
                        if (sshEx.Message.Contains("authentication"))
                        {
                            break;
                        }
                        Thread.Sleep(RetryDelayMs);
                        continue;
                    }
                    catch (Exception ex)
                    {
                        lastException = ex;
                        break;
                    }
                }

                if (!success)
                {
                    throw lastException ?? new Exception("Upload failed after multiple attempts");
                }

                var util = new UtilityPayRoll();
                var auditdetail = new Audit();
                var connAdo = new DbConnect();
                // The audit insert needs the database token stored in the session by the login
                // flow.
                connAdo.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                auditdetail.Description = file.FileName;
                if (success) auditdetail.Operation = "Success"; else auditdetail.Operation = "Fail";
                auditdetail.NewValue = "SFTP-Upload";
                auditdetail.Otherdesciption = $"Uploaded File Name: {file.FileName} - Remote Directory:{remoteLocation} - User: {username}";
                auditdetail.User.UserID = EPayrollSession.sUserId;
                auditdetail.Period.Value = LoginSession.Period;
                auditdetail.Cycle.Code = LoginSession.Cycle;
                auditdetail.TranStamp = DateTime.Now;
                util.InsertAuditMain(auditdetail, connAdo);
                connAdo.CloseConnection();


                context.Response.ContentType = "text/plain";
                context.Response.Write("File uploaded successfully. File Name: " + file.FileName);
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = 500;
                context.Response.Write("Error: " + GetUserFriendlyError(ex));
            }
        }

        /// <summary>
        /// Checks run from specific to general, so timeouts and authentication errors get their own
        /// text before the catch-all SSH message. Non-SSH errors, including the validation messages
        /// above, are shown as they are.
        /// </summary>
        private string GetUserFriendlyError(Exception ex)
        {
            if (ex is SshConnectionException)
            {
                return "Could not establish connection to SFTP server. Please try again later.";
            }
            if (ex is SshOperationTimeoutException)
            {
                return "Operation timed out. The server may be busy. Please try again.";
            }
            if (ex is SshException sshEx && sshEx.Message.Contains("authentication"))
            {
                return "Authentication failed. Please check your username and password.";
            }
            if (ex is SshException)
            {
                return "SFTP operation failed. Please try again.";
            }
            return ex.Message;
        }

        /// <summary>
        /// Returning false gives each request a new handler instance.
        /// </summary>
        public bool IsReusable => false;
    }
}
