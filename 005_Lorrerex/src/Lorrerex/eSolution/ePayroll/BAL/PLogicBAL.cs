/*
 * Business-layer operations for scheduler logic records, handing the work to PLogicDAL and, for
 * deletion, also to PHeaderDAL. It uses the same zo pattern as the header layer: a method opens
 * and closes its own connection only when zo is null, and a connection given to the constructor is
 * used and left open. Unlike the header layer, inserts and updates here write no audit rows. Load
 * applies the same Singapore pay-history hiding rule, with PLID as the column passed to the
 * helper.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class PLogicBAL : BaseBAL, EpayrollServiceLibrary.IPLogicBAL
    {
        //
        // Constructors
        //

        public PLogicBAL()
        {
        }

        /// <summary>
        /// Stores the caller's connection in zo, and the caller then owns closing it and any
        /// transaction on it.
        /// </summary>
        public PLogicBAL(DbConnect dbconnect)
            : base(dbconnect)
        {
            this.zo = dbconnect;
        }


        //
        // methods
        //

        public void Insert(PLogic plogic, AccessToken accesstoken)
        {
            // Passes the logic straight to the DAL; no audit entry and no transaction are made
            // here.
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PLogicDAL pldao = new PLogicDAL();

            bool flgCreateSQLConnection = false;

            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                }

                pldao.Insert(plogic, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                pldao = null;
            }
        }

        public void Update(PLogic plogic, AccessToken accesstoken)
        {
            // Calls the DAL update unconditionally, without comparing against stored values as the
            // header Update does.
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PLogicDAL pldao = new PLogicDAL();
            bool flgCreateSQLConnection = false;

            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                }

                pldao.Update(plogic, zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                pldao = null;
            }
        }

        public DataSet Load(AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PLogicDAL pldao = new PLogicDAL();
            DataSet ds = new DataSet();

            bool flgCreateSQLConnection = false;

            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                }

                DataTable dt = pldao.Load(zo);

                // Same pay-history rule as the header loads, but the helper is given PLID as the
                // column name because these rows are logic records.
                if(accesstoken.User.UserID.ToUpper() != "SUPPORT" && accesstoken.User.UserID.ToUpper() != "TSDEV" && accesstoken.Country.ToUpper() == "SINGAPORE")
                {
                    var setupBAL = new SetupBAL();
                    var setupdatavalue = setupBAL.LoadSetupParam(new ESetup0() { Param = "enable_payhis_import", Category = "ePayroll" }, accesstoken);

                    var sqlBAL = new SQLBAL();
                    var enablepayhisimport = setupdatavalue.Trim() == "1" ? true : false;
                    sqlBAL.HideCustomizeImportExportFunctionByPLogicName("PAY HISTORY", enablepayhisimport, "PLID", ref dt, accesstoken);
                }

                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                pldao = null;
            }

            return ds;
        }

        /// <summary>
        /// Fills only PLName. When no row matches, plogic is left unchanged and no exception is
        /// thrown, unlike the header LoadSingle.
        /// </summary>
        public void LoadSingle(ref PLogic plogic, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt;
            PLogicDAL pldao = new PLogicDAL();
            bool flgCreateSQLConnection = false;

            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                }

                dt = pldao.LoadSingle(plogic, zo);

                if (dt.Rows.Count > 0)
                {
                    plogic.PLName = dt.Rows[0]["PLName"].ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null; 
                }

                pldao = null;
            }
        }

        /// <summary>
        /// Calls PHeaderDAL.Delete with the logic before PLogicDAL.Delete. When this call opened
        /// the connection, both run in one transaction, so a failure in either rolls both back.
        /// </summary>
        public void Delete(PLogic plogic, AccessToken accesstoken)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accesstoken);
            PLogicDAL pldao = new PLogicDAL();
            PHeaderDAL phdao = new PHeaderDAL();
            bool flgCreateSQLConnection = false;

            try
            {
                if (zo == null)
                {
                    flgCreateSQLConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(tok);
                    // The transaction begins only on a connection opened here; with a passed-in
                    // connection, the caller commits or rolls back.
                    zo.TransBegin();
                }

                int PLID = plogic.PLID;


                phdao.Delete(plogic, zo);
                pldao.Delete(plogic, zo);

                if (flgCreateSQLConnection)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (flgCreateSQLConnection)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                phdao = null;
                pldao = null;

                if (flgCreateSQLConnection)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }
    }
}
