/*
 * Loads the list of group profile IDs and names as a one-table DataSet. If the inherited __db
 * field is null, the method opens its own DbConnect from the access token and closes and clears it
 * in finally. Otherwise it uses the existing connection and leaves it open.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class GroupProfileBAL : BaseBAL, IGroupProfileBAL
    {
        public GroupProfileBAL() { }

        public GroupProfileBAL(DbConnect dbconnect)
            : base(dbconnect) { }

        /// <summary>
        /// The DAL table is added as it is returned. Errors from opening the connection or from the
        /// DAL reach the caller only after finally has run.
        /// </summary>
        public DataSet LoadProfileIDandProfileName(AccessToken accesstoken)
        {
            DataSet ds = new DataSet();
            GroupProfileDAL groupprofilemasterdal = new GroupProfileDAL();
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool bIsValidOpen = false;

            try
            {
                if (__db == null)
                {
                    bIsValidOpen = true;
                    __db = new DbConnect();
                    __db.OpenConnection(token);
                }
                ds.Tables.Add(groupprofilemasterdal.LoadProfileIDandProfileName(__db));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bIsValidOpen)
                {
                    __db.CloseConnection();
                    __db = null;
                }
            }

            return ds;
        }      
    }
}
