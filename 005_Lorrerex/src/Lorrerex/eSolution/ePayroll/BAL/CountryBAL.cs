/*
 * Answers country lookups for the payroll business layer. It returns a code-and-name list of
 * countries, and it reports whether any statutory-code or statutory records refer to a given
 * country. Every method follows one connection rule. When the inherited dbconnect is null, the
 * method opens its own connection from the access token, makes a single data-access call, then
 * closes the connection and resets the field to null in finally. When a connection was passed to
 * the constructor, it is reused and left open for its owner to close. Exceptions from the data
 * layer are rethrown after that cleanup.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System;
using System.Data;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// This Class represent CountryBAL
    /// </summary>
    public class CountryBAL : BaseBAL, ICountryBAL
    {

        #region Constructors
        /// <summary>
        /// This is the default constructor.
        /// </summary>
        public CountryBAL() { }

        /// <summary>
        /// Initializes a new instance of the CountryBAL class based on the references for all of the contained items.
        /// Your application should call this method whenever it needs to instantiate a new instance of the CountryBAL class.
        /// </summary>
        /// <param name="dbconnect"></param>
        public CountryBAL(DbConnect dbconnect) : base(dbconnect)
        {

        }
        #endregion

        # region User Define Methord
        /// <summary>
        /// Returns a new DataSet holding the single table produced by CountryDAL.LoadCodeandName.
        /// The token is built up front but is only used if this call has to open its own
        /// connection.
        /// </summary>
        public DataSet LoadCodeandName(AccessToken accesstoken)
        {
            var dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            CountryDAL countrydal = new CountryDAL();
            DataSet ds = new DataSet();
            
            bool isDbConnectnull = false;
            try
            {
                // isDbConnectnull records that this call owns the connection, so finally closes
                // only a connection opened here and never one supplied through the constructor.
                if (dbconnect == null)
                {
                    isDbConnectnull = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                }
                ds.Tables.Add(countrydal.LoadCodeandName(dbconnect));
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                countrydal = null;
                if (isDbConnectnull == true)
                {
                    dbconnect.CloseConnection();
                    // Resetting the field to null lets the next call on this instance open a fresh
                    // connection instead of reusing a closed one.
                    dbconnect = null;
                }
            }
            return ds;
        }
        /// <summary>
        /// Returns true when StatutoryCodeDAL.CountryCount reports at least one record for the
        /// country. A count of zero, or any negative value, gives false.
        /// </summary>
        public bool ContainStatutoryCode(Country country, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            StatutoryCodeDAL statutorycodedal = new StatutoryCodeDAL();

            bool isDbConnectnull = false;
            bool status = false;
            try
            {
                if (dbconnect == null)
                {
                    isDbConnectnull = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                }
                status =  statutorycodedal.CountryCount(country, dbconnect) > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                statutorycodedal = null;
                if (isDbConnectnull == true)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return status;
        }
        /// <summary>
        /// Same rule as ContainStatutoryCode, with the count taken from StatutoryDAL instead of
        /// StatutoryCodeDAL. The connection handling is identical.
        /// </summary>
        public bool ContainStatutory(Country country, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            StatutoryDAL statutorydal = new StatutoryDAL();

            bool isDbConnectnull = false;
            bool status = false;
            try
            {
                if (dbconnect == null)
                {
                    isDbConnectnull = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                }
                status = statutorydal.CountryCount(country, dbconnect) > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                statutorydal = null;
                if (isDbConnectnull == true)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return status;
        }
        # endregion
    }
}
