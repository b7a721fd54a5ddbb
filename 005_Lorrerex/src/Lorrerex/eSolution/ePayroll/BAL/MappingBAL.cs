/*
 * Passes insert, update, delete and load requests for mappings on to MappingDAL. Every method
 * builds a DbToken from the access token and uses the inherited dbConnect if it is already set;
 * otherwise it opens a connection for that single call. Each method then runs one DAL operation,
 * and in finally it closes and clears only a connection it opened. Load returns all mappings and
 * LoadbyCategory the rows MappingDAL gives for a category, each as the single table of a new
 * DataSet.
 */
using System;
using System.Data;
using System.ServiceModel;
using Lorrerex.DbUtil;
using EpayrollServiceLibrary;
using BO = Lorrerex.eSolution.ePayroll.BO;
using DAL = Lorrerex.eSolution.ePayroll.DAL;
using BAL = Lorrerex.eSolution.ePayroll.BAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class MappingBAL : BaseBAL, IMappingBAL
    {
        public MappingBAL() : base() { }
        /// <summary>
        /// Passing a DbConnect lets several calls share one open connection, such as an insert
        /// followed by a load; these methods then leave it open for the caller to close.
        /// </summary>
        public MappingBAL(DbConnect dbconnect) : base(dbconnect) { }

        /// <summary>
        /// This method itself assigns nothing to mapping, so whatever MappingDAL does to the object
        /// is what the caller sees.
        /// </summary>
        public void Insert(ref BO.Mapping mapping, BO.AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DAL.MappingDAL da = new DAL.MappingDAL();

            bool prevconnection = false;
            try
            {
                // A null dbConnect means there is no caller-owned connection, so one is opened
                // here and prevconnection records that finally must close it.
                if (dbConnect == null)
                {
                    prevconnection = true;
                    dbConnect = new DbConnect();
                    dbConnect.OpenConnection(dbtoken); //One Time        	
                }
                // Any DAL exception is rethrown only after finally has released a connection
                // opened by this call.
                da.Insert(mapping, dbConnect);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                da = null;
                if(prevconnection)
                {
                    dbConnect.CloseConnection();
                    // Clearing the field keeps later calls on this instance from reusing the
                    // closed connection.
                    dbConnect = null;
                }
            }
        }
        public void Update(BO.Mapping mapping, BO.AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DAL.MappingDAL da = new DAL.MappingDAL();
            bool prevconnection = false;
            try
            {
                if (dbConnect == null)
                {
                    prevconnection = true;
                    dbConnect = new DbConnect();
                    dbConnect.OpenConnection(dbtoken); //One Time        	
                }
                // Update takes no ref parameter, and the mapping object goes to the DAL as given.
                da.Update(mapping, dbConnect);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                da = null;
                if(prevconnection)
                {
                    dbConnect.CloseConnection();
                    dbConnect = null;
                }
            }
        }

        public DataSet Load(BO.AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DAL.MappingDAL da = new DAL.MappingDAL();
            DataSet ds = new DataSet();
            bool prevconnection = false;
            try
            {
                if (dbConnect == null)
                {
                    prevconnection = true;
                    dbConnect = new DbConnect();
                    dbConnect.OpenConnection(dbtoken); //One Time        	
                }
                // The parameterless DAL Load supplies the mapping rows as one table.
                ds.Tables.Add(da.Load(dbConnect));

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                da = null;
                if (prevconnection)
                {
                    dbConnect.CloseConnection();
                    dbConnect = null;
                }
            }
            return ds;
        }
        public DataSet LoadbyCategory(BO.Category category, BO.AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DAL.MappingDAL da = new DAL.MappingDAL();
            DataSet ds = new DataSet();
            bool prevconnection = false;
            try
            {
                if (dbConnect == null)
                {
                    prevconnection = true;
                    dbConnect = new DbConnect();
                    dbConnect.OpenConnection(dbtoken); //One Time        	
                }
                // Calls the DAL Load overload that also takes the category, so which rows come
                // back depends on how MappingDAL uses it.
                ds.Tables.Add(da.Load(category, dbConnect));

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                da = null;
                if (prevconnection)
                {
                    dbConnect.CloseConnection();
                    dbConnect = null;
                }
            }
            return ds;
        }

        public void Delete(BO.Mapping mapping, BO.AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DAL.MappingDAL da = new DAL.MappingDAL();
            bool prevconnection = false;
            try
            {
                if (dbConnect == null)
                {
                    prevconnection = true;
                    dbConnect = new DbConnect();
                    dbConnect.OpenConnection(dbtoken); //One Time        	
                }
                // Nothing is returned, so a failed delete shows only as an exception from
                // MappingDAL.
                da.Delete(mapping, dbConnect);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                da = null;
                if(prevconnection)
                {
                    dbConnect.CloseConnection();
                    dbConnect = null;
                }
            }
        }

    }
}
