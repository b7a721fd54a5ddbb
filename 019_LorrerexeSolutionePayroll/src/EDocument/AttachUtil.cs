using System.IO;
using Ionic.Zip;

namespace Lorrerex.Misc.Utils
{
    /// <summary>
    /// Lorrerex.Misc's attachment helper, which came with no part; it stands here beside its only caller, as
    /// 019 holds the zip library (DotNetZip) it writes with.
    /// Attachments the pages keep on disk as password-protected zips (the Times e-document page's
    /// published documents, DOC_{employee}_{time}.zip beside the uploads).
    /// </summary>
    public static class AttachUtil
    {
        /// <summary>
        /// Writes the file sourceFile into the zip zipFile, protected by the password; with deleteSource the
        /// plain file the page wrote only to be zipped is removed after.
        /// </summary>
        public static void Upload(string sourceFile, string zipFile, string password, bool deleteSource)
        {
            using (ZipFile zip = new ZipFile())
            {
                zip.Password = password;
                zip.AddFile(sourceFile, string.Empty);
                zip.Save(zipFile);
            }
            if (deleteSource)
                File.Delete(sourceFile);
        }
    }
}
