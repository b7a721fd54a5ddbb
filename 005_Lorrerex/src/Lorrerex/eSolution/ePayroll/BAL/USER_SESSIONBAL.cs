/*
 * Serves user-session and subscribed head-count data, each method opening its own database
 * connection from the caller's access token. Every method follows the same sequence: build a
 * token, assign a new DbConnect to the dbOb field, call the session data-access class, then check
 * dbOb.ErrMsg. Read methods return their DataTable as JSON through the base class's ToJson. The
 * head count is stored encrypted with a "U" prefix by HeadCount_SaveUpdate and checked for that
 * prefix by GetSubscribedUserCount.
 */
using DataAccess;
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using BO = Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class USER_SESSIONBAL : BAL.BaseBAL, EpayrollServiceLibrary.IUSER_SESSIONBAL
    {
        public USER_SESSIONBAL() : base()
        {
        }

        public USER_SESSIONBAL(DbConnect dbconnect) : base(dbconnect)
        {
        }

        /// <summary>
        /// Each call replaces the dbOb field, so one instance should not run two of these methods
        /// at the same time.
        /// </summary>
        public string GetAllActiveSessions(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbOb = new DbConnect();
                dbOb.IsEncrypt = accessTokenDB.IsEncrypt;
                dbOb.OpenConnection(dbToken);
                USER_SESSIONDAL uSER_SESSIONDAL = new USER_SESSIONDAL();
                DataTable getAllActiveSessions = uSER_SESSIONDAL.GetAllActiveSessions(dbOb, param);
                // The data-access call reports failure through dbOb.ErrMsg rather than by
                // throwing, so a non-empty message is turned into an exception here and reaches
                // the catch below.
                if (!String.IsNullOrEmpty(dbOb.ErrMsg))
                    throw new Exception(dbOb.ErrMsg);
                dbOb.CloseConnection();
                return base.ToJson(getAllActiveSessions);
            }
            catch
            {
                // Closes the connection on any failure and then rethrows the original exception to
                // the caller unchanged.
                dbOb.CloseConnection();
                throw;
            }
        }
        public string GetActiveUserCount(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbOb = new DbConnect();
                dbOb.IsEncrypt = accessTokenDB.IsEncrypt;
                dbOb.OpenConnection(dbToken);
                USER_SESSIONDAL uSER_SESSIONDAL = new USER_SESSIONDAL();
                DataTable getActiveUserCount = uSER_SESSIONDAL.GetActiveUserCount(dbOb, param);
                if (!String.IsNullOrEmpty(dbOb.ErrMsg))
                    throw new Exception(dbOb.ErrMsg);
                dbOb.CloseConnection();
                return base.ToJson(getActiveUserCount);
            }
            catch
            {
                dbOb.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// Returns a plain string status instead of JSON: the decoded count, "EncryptNotMatch" or
        /// "NoRows".
        /// </summary>
        public string GetSubscribedUserCount(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbOb = new DbConnect();
                dbOb.IsEncrypt = accessTokenDB.IsEncrypt;
                dbOb.OpenConnection(dbToken);
                USER_SESSIONDAL uSER_SESSIONDAL = new USER_SESSIONDAL();
                DataTable subscribedUserCount = uSER_SESSIONDAL.GetSubscribedUserCount(dbOb, param);
                if (!String.IsNullOrEmpty(dbOb.ErrMsg))
                    throw new Exception(dbOb.ErrMsg);
                dbOb.CloseConnection();
                // Only the first row's HEADCOUNT column is read, and any further rows are ignored.
                if (subscribedUserCount.Rows.Count > 0)
                {
                    string strDecrypt = CryptorEngine.Decrypt(subscribedUserCount.Rows[0]["HEADCOUNT"].ToString(), true);
                    // The "U" prefix written by HeadCount_SaveUpdate marks a value this code
                    // encrypted. For example, "U25" decodes to the returned count "25".
                    if (strDecrypt.Substring(0, 1) == "U")
                    {
                        return strDecrypt.Substring(1, strDecrypt.Length - 1);
                    }
                    else
                    {
                        // The value decrypted, but it does not start with "U".
                        return "EncryptNotMatch";
                    }
                }
                else
                {
                    return "NoRows";
                }
            }
            catch
            {
                dbOb.CloseConnection();
                throw;
            }
        }
        /// <summary>
        /// Writes the subscribed head count only when param["Password"] equals the string from
        /// ScrambleUtil.Encrypt.
        /// </summary>
        public void HeadCount_SaveUpdate(AccessTokenDB accessTokenDB, Dictionary<string, object> param)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbOb = new DbConnect();
                dbOb.IsEncrypt = accessTokenDB.IsEncrypt;
                dbOb.OpenConnection(dbToken);


                string _encrypted = Lorrerex.Misc2.Utils.ScrambleUtil.Encrypt();
                if (_encrypted == param["Password"].ToString())
                {
                    // Changes the caller's dictionary in place, so after the call
                    // param["Subscribe"] holds the ciphertext of "U" plus the count, not the plain
                    // count.
                    param["Subscribe"] = CryptorEngine.Encrypt("U" + param["Subscribe"].ToString(), true);
                    USER_SESSIONDAL uSER_SESSIONDAL = new USER_SESSIONDAL();
                    uSER_SESSIONDAL.HeadCount_SaveUpdate(dbOb, param);
                    if (!String.IsNullOrEmpty(dbOb.ErrMsg))
                        throw new Exception(dbOb.ErrMsg);
                    dbOb.CloseConnection();
                }
                else
                { 
                    // No write occurs here. The catch still closes the connection that was opened
                    // before the check.
                    throw new Exception("Password does not match.");
                }
            }
            catch
            {
                dbOb.CloseConnection();
                throw;
            }
        }
    }
}
