using System;
using System.IO;
using Lorrerex.DbUtil;
using Renci.SshNet;

namespace Lorrerex.eSolution.ePayroll.BankExport.Controllers
{
    /// <summary>
    /// The SFTP uploads of the bank files and of the export/import run's files (SSH.NET), written from their
    /// callers (ExportImport Run, Bank Default, Report DataItems): each adds its steps to the caller's log and
    /// says whether the upload went through; a failure's message is left in the connection's ErrMsg.
    /// </summary>
    public static class sftp
    {
        /// <summary>Uploads the file sourceFile to the folder destinationPath of the server, signing in with user and password.</summary>
        public static bool UploadSFTPFile(string host, string user, string password, string sourceFile, string destinationPath, int port, ref DbConnect dbconn, ref string log)
        {
            try
            {
                using (SftpClient client = new SftpClient(host, port, user, password))
                {
                    client.Connect();
                    log = log + "\r\n" + DateTime.Now + " sftp: connected to " + host + ":" + port;
                    if (!string.IsNullOrEmpty(destinationPath))
                        client.ChangeDirectory(destinationPath);
                    using (FileStream fs = File.OpenRead(sourceFile))
                        client.UploadFile(fs, Path.GetFileName(sourceFile));
                    log = log + "\r\n" + DateTime.Now + " sftp: uploaded " + Path.GetFileName(sourceFile);
                    client.Disconnect();
                }
                return true;
            }
            catch (Exception ex)
            {
                dbconn.ErrMsg = ex.Message;
                log = log + "\r\n" + DateTime.Now + " sftp: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Uploads the CSV files of sourceFolder last written on or after fromDate to the folder destinationPath
        /// of the server, signing in with user and the private key file keyFile (OpenSSH or PuTTY format).
        /// </summary>
        public static bool UploadSFTFileUsingPuTTyFomatPKKFile(string host, int port, string user, string keyFile, string destinationPath, string sourceFolder, DateTime fromDate, ref string log)
        {
            try
            {
                using (SftpClient client = new SftpClient(host, port, user, new PrivateKeyFile(keyFile)))
                {
                    client.Connect();
                    log = log + "\r\n" + DateTime.Now + " sftp: connected to " + host + ":" + port;
                    if (!string.IsNullOrEmpty(destinationPath))
                        client.ChangeDirectory(destinationPath);
                    foreach (string file in Directory.GetFiles(sourceFolder, "*.csv"))
                    {
                        if (File.GetLastWriteTime(file) < fromDate)
                            continue;
                        using (FileStream fs = File.OpenRead(file))
                            client.UploadFile(fs, Path.GetFileName(file));
                        log = log + "\r\n" + DateTime.Now + " sftp: uploaded " + Path.GetFileName(file);
                    }
                    client.Disconnect();
                }
                return true;
            }
            catch (Exception ex)
            {
                log = log + "\r\n" + DateTime.Now + " sftp: " + ex.Message;
                return false;
            }
        }
    }
}
