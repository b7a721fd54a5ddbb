/*
 * Serves client update requests. GetUpdate checks the client's license and version against the
 * database and returns the patch files the client lacks, UpdateVersionNo stores a version for a
 * client, and GetVersionNumber reports the version that VersionNumber returns. Before any database
 * call, GetUpdate and UpdateVersionNo pass a fixed connection string to
 * DbConnect.SetDbVarwithConnectionString. They also replace patch.License with its
 * MiscBAL.getMd5Hash result, so the DAL receives the hashed value.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System;
using System.Collections.Generic;
using System.IO;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class PatchBAL : BaseBAL, IPatchBAL
    {
        public PatchBAL()
        {
        }

        public PatchBAL(DbConnect dbconnect)
            : base(dbconnect)
        {
        }

        /// <summary>
        /// Three checks run in order, and each throws an Exception with a message. An empty stored
        /// version for the license fails authentication. A stored version that differs from
        /// CurrentVersion, compared trimmed and case-insensitively, is a mismatch. A CurrentVersion
        /// equal to VersionNumber means there is no update.
        /// </summary>
        public void GetUpdate(ref Patch patch)
        {
            string conStr;
            
            conStr = "localhost,esolution,sa,YOUR_PASSWORD,1,1,'C:\\Temp\\log.txt',true";
            DbConnect.SetDbVarwithConnectionString(conStr);

            patch.License = MiscBAL.getMd5Hash(patch.License);
            PatchDAL objDAL = new PatchDAL();
            bool bIsDbTrans = false;

            try
            {
                if (zo == null)
                {
                    bIsDbTrans = true;
                    zo = new DbConnect();
                    zo.OpenConnection();
                }

                string clientVersion = objDAL.LoadVersionByToken(patch, zo);

                if (clientVersion.Trim() == "")
                {
                    throw new System.Exception("Client Authenthication Fail");
                }

                if (clientVersion.Trim().ToUpper() != patch.CurrentVersion.ToUpper().Trim())
                {
                    throw new System.Exception("Version Mismatch!!");
                }

                bool bIsTargetFile = false;
                FileStream fs = null;

                if (patch.CurrentVersion.ToUpper().Trim() == VersionNumber.ToUpper().Trim())
                {
                    throw new System.Exception("There is no new update available.");
                }

                patch.LatestVersion = VersionNumber;

                #region GetPatches
                patch.Patches = new List<byte[]>();

                // Files in the download folder under the application base directory are scanned in
                // the order Directory.GetFiles returns them. Versions are matched as substrings of
                // the full path.
                string downloadDir = AppDomain.CurrentDomain.BaseDirectory + "download";

                foreach (string file in Directory.GetFiles(downloadDir))
                {
                    // The file is read before the flag checks, so the file naming CurrentVersion
                    // is skipped and the file naming LatestVersion is included. With files for
                    // versions A, B and C, current A and latest C, the files for B and C are
                    // returned.
                    if (bIsTargetFile == true)
                    {
                        fs = File.Open(file, FileMode.Open, FileAccess.Read);
                        byte[] buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, (int)fs.Length);
                        fs.Close();

                        patch.Patches.Add(buffer);
                    }
                    if (file.ToUpper().Contains(patch.CurrentVersion.ToUpper()))
                    {
                        bIsTargetFile = true;
                    }
                    if (file.ToUpper().Contains(patch.LatestVersion.ToUpper()))
                    {
                        bIsTargetFile = false;
                    }
                }

                if (bIsDbTrans) zo.TransCommit();
                #endregion
            }
            catch (System.Exception exp)
            {
                if (bIsDbTrans) zo.TransRollback();
                throw exp;
            }
            finally
            {
                if (bIsDbTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Hashes the license, then passes the patch to PatchDAL.Update on a connection opened here
        /// when zo is null.
        /// </summary>
        public void UpdateVersionNo(Patch patch)
        {
            PatchDAL objDAL = new PatchDAL();
            bool bIsDbTrans = false;
            string conStr;
            conStr = "localhost,esolution,sa,YOUR_PASSWORD,1,1,'C:\\Temp\\log.txt',true";
            patch.License = MiscBAL.getMd5Hash(patch.License);
            DbConnect.SetDbVarwithConnectionString(conStr);
            try
            {
                if (zo == null)
                {
                    bIsDbTrans = true;
                    zo = new DbConnect();
                    zo.OpenConnection();
                }

                objDAL.Update(patch, zo);
            }
            catch (System.Exception exp)
            {
                if (bIsDbTrans) zo.TransRollback();
                throw exp;
            }
            finally
            {
                if (bIsDbTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        public void UpdateDatabase(AccessToken accesstoken)
        {
            DbToken driToken = MiscBAL.initsqlserverDbToken(accesstoken);
        }

        /// <summary>
        /// Fills CurrentVersion with the fixed version that GetUpdate treats as the latest.
        /// </summary>
        public void GetVersionNumber(ref Patch patch)
        {
            patch.CurrentVersion = VersionNumber;
        }

        private string VersionNumber
        {
            get { return "3.1301.001"; }
            
        }
    }
}
