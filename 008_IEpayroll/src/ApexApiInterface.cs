/*
 * Exposes five database-backed operations that share one pattern. Each opens a connection from the
 * public connection fields and hands it to an ApexCreator built with an ApexAPIBuilder. It then
 * puts the creator's string into the ref parameter sReturn. Each method returns true on success;
 * on an exception it returns false and sReturn holds the exception text instead, so callers must
 * check the bool before treating sReturn as data. The connection is closed and disposed in
 * finally, and because db and idbms are instance fields reassigned by every method, concurrent
 * calls on one instance share them.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DB.DomainModelLayer.Databases;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Builders.ApexAPI;
using IEpayroll.Creators.ApexAPI;

namespace IEpayroll
{
    public class ApexApiInterface
    {
        /// <summary>
        /// Passes code through to ApexCreator.GetCorPassUrl and returns its string in sReturn;
        /// result starts true and only an exception clears it.
        /// </summary>
        public bool GetCorPassUrl(ref string sReturn, string code)
        {
            bool result = true;

            try
            {
                #region connect db
                db = Database.Create(this.sServer, this.sName, this.sRepoType, this.sUser, this.sPassword);

                // A null from Database.Create gets one more attempt with identical arguments
                // before DbFactory.Get is called.
                if (db == null)
                {
                    db = Database.Create(this.sServer, this.sName, this.sRepoType, this.sUser, this.sPassword);
                }
                idbms = DbFactory.Get(this.db);
                this.idbms.OpenConnection();
                #endregion

                ApexCreator apexCreator = new ApexCreator(new ApexAPIBuilder());
                sReturn = apexCreator.GetCorPassUrl(this.idbms, code);
            }
            catch (Exception ex)
            {
                result = false;
                sReturn = ex.Message;
            }
            finally
            {
                // Skips cleanup when the failure came before idbms was ever assigned, for example
                // when the first Database.Create call threw.
                if (idbms != null)
                {
                    idbms.CloseConnection();
                    idbms.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Same flow as GetCorPassUrl, except guid is also passed to the creator alongside code.
        /// </summary>
        public bool GetCorPassToken(ref string sReturn, string code, string guid)
        {
            bool result = true;

            try
            {
                #region connect db
                db = Database.Create(this.sServer, this.sName, this.sRepoType, this.sUser, this.sPassword);

                if (db == null)
                {
                    db = Database.Create(this.sServer, this.sName, this.sRepoType, this.sUser, this.sPassword);
                }
                idbms = DbFactory.Get(this.db);
                this.idbms.OpenConnection();
                #endregion

                ApexCreator apexCreator = new ApexCreator(new ApexAPIBuilder());
                sReturn = apexCreator.GetCorPassToken(this.idbms, code, guid);
            }
            catch (Exception ex)
            {
                result = false;
                sReturn = ex.Message;
            }
            finally
            {
                if (idbms != null)
                {
                    idbms.CloseConnection();
                    idbms.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Forwards the param dictionary, code and codeId to ApexCreator.ProcessApi unchanged;
        /// sReturn is whatever string the creator returns.
        /// </summary>
        public bool ProcessApi(ref string sReturn, Dictionary<string, string> param, string code, string codeId)
        {
            bool result = true;

            try
            {
                #region connect db
                db = Database.Create(this.sServer, this.sName, this.sRepoType, this.sUser, this.sPassword);

                if (db == null)
                {
                    db = Database.Create(this.sServer, this.sName, this.sRepoType, this.sUser, this.sPassword);
                }
                idbms = DbFactory.Get(this.db);
                this.idbms.OpenConnection();
                #endregion

                ApexCreator apexCreator = new ApexCreator(new ApexAPIBuilder());
                sReturn = apexCreator.ProcessApi(this.idbms, param, code, codeId);
            }
            catch (Exception ex)
            {
                result = false;
                sReturn = ex.Message;
            }
            finally
            {
                if (idbms != null)
                {
                    idbms.CloseConnection();
                    idbms.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Differs from ProcessApi only in calling ProcessOedApi on the creator and in also writing
        /// the exception to the debug log on failure.
        /// </summary>
        public bool ProcessOedApi(ref string sReturn, Dictionary<string, string> param, string code, string codeId)
        {
            bool result = true;

            try
            {
                #region connect db
                db = Database.Create(this.sServer, this.sName, this.sRepoType, this.sUser, this.sPassword);

                if (db == null)
                {
                    db = Database.Create(this.sServer, this.sName, this.sRepoType, this.sUser, this.sPassword);
                }
                idbms = DbFactory.Get(this.db);
                this.idbms.OpenConnection();
                #endregion

                ApexCreator apexCreator = new ApexCreator(new ApexAPIBuilder());
                sReturn = apexCreator.ProcessOedApi(this.idbms, param, code, codeId);
            }
            catch (Exception ex)
            {
                result = false;
                sReturn = ex.Message;
                // Runs after result and sReturn are set, so if the log call itself throws, that
                // exception leaves the method after the finally cleanup.
                Utilities.WriteToDebugLog("Processed Oed Api Failed", ex);
            }
            finally
            {
                if (idbms != null)
                {
                    idbms.CloseConnection();
                    idbms.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Besides the usual exception handling, returns false when the creator gives back null or
        /// an empty string, and prefixes exception messages with "Error - ".
        /// </summary>
        public bool LoadLatestQRCode(ref string sReturn, string code)
        {
            bool result = true;

            try
            {
                #region connect db
                db = Database.Create(this.sServer, this.sName, this.sRepoType, this.sUser, this.sPassword);

                if (db == null)
                {
                    db = Database.Create(this.sServer, this.sName, this.sRepoType, this.sUser, this.sPassword);
                }
                idbms = DbFactory.Get(this.db);
                this.idbms.OpenConnection();
                #endregion

                ApexCreator apexCreator = new ApexCreator(new ApexAPIBuilder());
                sReturn = apexCreator.LoadLatestQRCode(this.idbms, code);

                // An empty lookup counts as failure: a creator result of "" gives false with
                // sReturn left as "".
                if (string.IsNullOrEmpty(sReturn))
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                result = false;
                // The prefix lets callers tell an exception ("Error - ...") apart from the
                // empty-result case, where sReturn is null or "".
                sReturn = "Error - " + ex.Message;
            }
            finally
            {
                if (idbms != null)
                {
                    idbms.CloseConnection();
                    idbms.Dispose();
                }
            }

            return result;
        }

        #region properties
        /// <summary>
        /// Reassigned by every method before use and never released here; only idbms is closed and
        /// disposed.
        /// </summary>
        IDatabase db;
        public string sServer = "";
        public string sName = "";
        public string sUser = "";
        public string sPassword = "";
        public string sRepoType = "";
        private IDBMS idbms = null;
        #endregion
    }
}
