/*
 * Loads group profile master records as a one-table DataSet, either every record or those for one
 * group code. Both overloads follow the same connection rule. When the inherited __db field is
 * null, they open a DbConnect from the token and close and clear it in finally; otherwise they
 * reuse it and leave it open. The overloads also differ in the token they convert, AccessToken or
 * AccessTokenDB.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class GroupProfileMasterBAL : BaseBAL, IGroupProfileMasterBAL
    {
        public GroupProfileMasterBAL() { }

        public GroupProfileMasterBAL(DbConnect dbconnect)
            : base(dbconnect) { }

        /// <summary>
        /// Returns whatever the DAL's Load yields, wrapped in a new DataSet.
        /// </summary>
        public DataSet Load(AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            GroupProfileMasterDAL groupprofilemasterdal = new GroupProfileMasterDAL();
            bool bIsValidOpen = false;

            try
            {
                if (__db == null)
                {
                    bIsValidOpen = true;
                    __db = new DbConnect();
                    __db.OpenConnection(token);
                }
                ds.Tables.Add(groupprofilemasterdal.Load(__db));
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
                groupprofilemasterdal = null;
            }

            return ds;
        }

        /// <summary>
        /// groupId goes unchanged to the DAL's LoadByGroupCode. This method does no check of its
        /// own for null or empty values.
        /// </summary>
        public DataSet Load(string groupId, AccessTokenDB accessTokenDb)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accessTokenDb);
            DataSet ds = new DataSet();
            GroupProfileMasterDAL groupprofilemasterdal = new GroupProfileMasterDAL();
            bool bIsValidOpen = false;

            try
            {
                if (__db == null)
                {
                    bIsValidOpen = true;
                    __db = new DbConnect();
                    __db.OpenConnection(token);
                }
                ds.Tables.Add(groupprofilemasterdal.LoadByGroupCode(groupId, __db));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // As in the other overload, only a connection opened by this call is closed and
                // cleared, so a connection supplied from outside stays usable afterwards.
                if (bIsValidOpen)
                {
                    __db.CloseConnection();
                    __db = null;
                }
                groupprofilemasterdal = null;
            }

            return ds;
        }
    }
}
