/*
 * Drives TableRefTempDAL calls that copy staged rows into TableRef and then clear them, together
 * with overtime preparation steps. Each method either joins the connection passed to the
 * constructor, leaving commit, rollback and closing to its owner, or opens its own connection with
 * a transaction. An owned transaction is committed on success, rolled back on an exception before
 * rethrowing, and the connection is closed in finally. The opened connection is stored in the
 * inherited dbconnect field, so checkOT's nested calls to PrepareOT and TransfertoTableRef find it
 * non-null. They therefore run inside checkOT's transaction, and the whole overtime sequence
 * commits or rolls back as one.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// This Class represent TableRefTempBAL
    /// </summary>
    public class TableRefTempBAL : BaseBAL
    {

        #region Constructors
        public TableRefTempBAL() { }

        /// <summary>
        /// Initializes a new instance of the TableRefTempBAL class based on the references for all of the contained items.
        /// Your application should call this method whenever it needs to instantiate a new instance of the TableRefTempBAL class.
        /// </summary>
        /// <param name="dbconnect"></param>
        public TableRefTempBAL(DbConnect dbconnect)
            : base(dbconnect)
        {
            this.dbconnect = dbconnect;
        }
        #endregion

        /// <summary>
        /// Copies before clearing. If the clear fails after the copy, an owned transaction rolls
        /// both steps back; on a supplied connection the owner decides.
        /// </summary>
        public void TransfertoTableRef(AccessToken accesstoken)
        {
            var dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            TableRefTempDAL tablereftempdal = new TableRefTempDAL();

            bool isDbConnectnull = false;
            try
            {
                if (dbconnect == null)
                {
                    isDbConnectnull = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                    // The transaction starts only on a connection opened here, so a supplied
                    // connection is never committed or rolled back by this class.
                    dbconnect.TransBegin();
                }
                tablereftempdal.CopytoTableRef(dbconnect);
                tablereftempdal.Clear(dbconnect);
                if (isDbConnectnull == true) 
                {
                    dbconnect.TransCommit();                
                }
            }
            catch (Exception ex)
            {
                // The rollback is guarded by the same flag, so a caller's transaction is left for
                // the caller to roll back.
                if (isDbConnectnull == true) 
                {
                    dbconnect.TransRollback();                
                }
                throw ex;
            }
            finally 
            {
                if (isDbConnectnull == true) 
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
                tablereftempdal = null;
            }
        }
        /// <summary>
        /// Runs the DAL overtime preparation for tablereftemp and then SetNullRatetoOne, as one
        /// unit when this call owns the connection.
        /// </summary>
        public void PrepareOT(TableRef tablereftemp, AccessToken accesstoken)
        {
            var dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            TableRefTempDAL tablereftempdal = new TableRefTempDAL();

            bool isDbConnectnull = false;
            try
            {
                if (dbconnect == null)
                {
                    isDbConnectnull = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                    dbconnect.TransBegin();
                }
                tablereftempdal.PrepareOT(tablereftemp, dbconnect);
                tablereftempdal.SetNullRatetoOne(dbconnect);
                if (isDbConnectnull == true)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isDbConnectnull == true)
                {
                    dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isDbConnectnull == true)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
                tablereftempdal = null;
            }
        }
        public void checkOT(TableRef tablereftemp, AccessToken accesstoken)
        {
            var dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            TableRefTempDAL tablereftempdal = new TableRefTempDAL();

            bool isDbConnectnull = false;
            try
            {
                if (dbconnect == null)
                {
                    isDbConnectnull = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                    dbconnect.TransBegin();
                }
                // PrepareOT and TransfertoTableRef see the connection opened above, so they
                // neither begin, commit nor close anything themselves. TransfertoTableRef runs
                // last because it copies and then clears the staged rows that the earlier steps
                // update.
                PrepareOT(tablereftemp,accesstoken);
                tablereftempdal.SetAllOTtoC(dbconnect);
                tablereftempdal.SetOTL(dbconnect);
                TransfertoTableRef(accesstoken);
                if (isDbConnectnull == true)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isDbConnectnull == true)
                {
                    dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isDbConnectnull == true)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
                tablereftempdal = null;
            }
        }
    }
}
