/*
 * Inserts, updates, loads and deletes PGlobal records through PGlobalDAL, using the connection zo
 * inherited from BaseBAL. Every method checks zo first. If it is null, the method opens its own
 * connection from the access token and closes it and sets zo back to null in finally. If zo is
 * already set, the caller's connection is used and left open, so several calls can share one
 * connection. Only Delete adds a transaction, and only when it opened the connection itself.
 */
using System;
using System.Data;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class PGlobalBAL : BaseBAL, IPGlobalBAL
    {
        public PGlobalBAL()
        {
        }

        /// <summary>
        /// Passes the given connection to the BaseBAL constructor.
        /// </summary>
        public PGlobalBAL(DbConnect dbconnect) : base(dbconnect)
        {
        }

        /// <summary>
        /// pglobal is passed by ref, but this method itself never reassigns it or changes its
        /// fields.
        /// </summary>
        public void Insert(ref PGlobal pglobal, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PGlobalDAL dalPGlobal = new PGlobalDAL();
            bool blnIsTrans = false;

            try
            {
                // blnIsTrans records whether this call owns the connection, so finally closes only
                // what this call opened.
                if (zo == null)
                {
                    blnIsTrans = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                }
                dalPGlobal.Insert(pglobal, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnIsTrans)
                {
                    zo.CloseConnection();
                    // Resetting zo to null lets the next call open a fresh connection instead of
                    // reusing a closed one.
                    zo = null;
                }

                dalPGlobal = null;
            }
        }

        public void Update(PGlobal pglobal, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PGlobalDAL dalPGlobal = new PGlobalDAL();
            bool blnIsTrans = false;

            try
            {
                if (zo == null)
                {
                    blnIsTrans = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                }
                dalPGlobal.Update(pglobal, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnIsTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                dalPGlobal = null;
            }
        }

        /// <summary>
        /// Wraps the single table from PGlobalDAL.Load in a new DataSet.
        /// </summary>
        public DataSet Load(AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet dsPGlobal = new DataSet();
            PGlobalDAL dalPGlobal = new PGlobalDAL();
            bool blnIsTrans = false;

            try
            {
                if (zo == null)
                {
                    blnIsTrans = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                }
                dsPGlobal.Tables.Add(dalPGlobal.Load(zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnIsTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                dalPGlobal = null;
            }

            return dsPGlobal;
        }

        /// <summary>
        /// Copies PGName and PGValue from the first matching row. When no row matches, pglobal is
        /// left unchanged.
        /// </summary>
        public void LoadSingle(ref PGlobal pglobal, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dtResult;
            PGlobalDAL dalPGlobal = new PGlobalDAL();
            bool blnIsTrans = false;

            try
            {
                if (zo == null)
                {
                    blnIsTrans = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                }
                dtResult = dalPGlobal.Load(pglobal, zo);
                // Rows after the first are ignored.
                if (dtResult.Rows.Count > 0)
                {
                    pglobal.PGName = dtResult.Rows[0]["PGName"].ToString();
                    pglobal.PGValue = dtResult.Rows[0]["PGValue"].ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnIsTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                dalPGlobal = null;
            }

            return;
        }

        public void Delete(PGlobal pglobal, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PGlobalDAL dalPGlobal = new PGlobalDAL();
            bool blnIsTrans = false;

            try
            {
                if (zo == null)
                {
                    blnIsTrans = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                    // The transaction is begun only on a connection this call opened. With a
                    // caller's zo, the delete joins whatever transaction the caller holds.
                    zo.TransBegin();
                }
                dalPGlobal.Delete(pglobal, zo);

                if (blnIsTrans)
                {
                    // Committing here only when owning the connection leaves the caller's
                    // transaction for the caller to commit.
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (blnIsTrans)
                {
                    // Rolls back its own transaction before rethrowing; with a caller's
                    // connection, rollback is left to the caller.
                    zo.TransRollback();
                }

                throw ex;
            }
            finally
            {
                dalPGlobal = null;

                if (blnIsTrans)
                {
                    // The connection is closed after commit or rollback, so each owned delete ends
                    // with no open transaction.
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return;
        }
    }
}
