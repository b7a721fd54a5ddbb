/*
 * Reads company-country data as DataSets, each holding the one table returned by a
 * CompanyCountryDAL call. Both methods follow the same connection rule: they reuse the inherited
 * dbconnect when it is set and leave it open for its owner. Otherwise they open their own
 * DbConnect from the access token and close it in finally.
 */
#region NameSpaces
using System;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Data;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;

#endregion

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class CompanyCountryBAL : BaseBAL, ICompanyCountryBAL
    {
        #region FIELDS


        #endregion

        #region CONSTRUCTOR




        public CompanyCountryBAL()
        {

        }

        /// <summary>
        /// Passes a caller-owned connection to the base, so the methods below run on it and leave
        /// it open.
        /// </summary>
        public CompanyCountryBAL(DbConnect dbconnect)
            : base(dbconnect)
        {

        }
        #endregion
        #region ICompanyCountryBAL Members
        public DataSet LoadUniqueCountry(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyCountryDAL companycountrydal = new CompanyCountryDAL();
            DbConnect db = dbconnect;
            bool independent = false;
            DataSet dscountries = new DataSet();
            try
            {
                // The independent flag records that this method opened the connection. Only then
                // does finally close it, so a shared connection stays open for later calls.
                if (db == null)
                {
                    independent = true;
                    db = new DbConnect();
                    db.OpenConnection(dbtoken);
                }
                // The DAL table is wrapped in a new DataSet, so callers always get a single-table
                // DataSet when no exception occurs.
                dscountries.Tables.Add(companycountrydal.LoadUniqueCountry(db));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companycountrydal = null;
                if (independent)
                {
                    db.CloseConnection();
                    db = null;
                }
            }
            return dscountries;
        }

        /// <summary>
        /// Uses the same connection pattern as LoadUniqueCountry, and passes the profile straight
        /// to the DAL lookup.
        /// </summary>
        public DataSet LoadCodeandNamebyProfileCodeandCountryCode(Profile profile, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyCountryDAL companycountrydal = new CompanyCountryDAL();
            DbConnect db = dbconnect;
            bool independent = false;
            DataSet dscompanycountry = new DataSet();
            try
            {
                if (db == null)
                {
                    independent = true;
                    db = new DbConnect();
                    db.OpenConnection(dbtoken);
                }
                dscompanycountry.Tables.Add(companycountrydal.LoadCodeandNamebyProfileCodeandCountryCode(profile, db));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companycountrydal = null;
                if (independent)
                {
                    db.CloseConnection();
                    db = null;
                }
            }
            return dscompanycountry;
        }
        #endregion
    }
}
