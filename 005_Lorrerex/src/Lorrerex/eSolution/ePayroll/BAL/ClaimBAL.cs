/*
 * Reads claim rows for a Claim filter, returning ClaimDAL's DataTable when it has rows and null
 * otherwise. Both methods open and close their own connection only when the inherited dbconnect is
 * null.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.Class ;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class ClaimBAL : BaseBAL
    {
        /// <summary>
        /// Passes the whole Claim to ClaimDAL.Get; a null or empty table gives null, so callers
        /// never receive a table with no rows.
        /// </summary>
        public DataTable Get(Claim claimObj, AccessToken accessToken)
        {
            var dbExi = MiscBAL.initsqlserverDbToken(accessToken);
            ClaimDAL claimDAL = new ClaimDAL();
            bool createConn = false;

            try
            {
                if (dbconnect == null)
                {
                    createConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbExi);
                }

                DataTable dt = claimDAL.Get(claimObj, dbconnect);

                if (dt != null && dt.Rows.Count > 0)
                {
                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                claimDAL = null;
                if (createConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds query conditions from the claim with ObjectModelCollectionHelper.GetConditions
        /// and passes the claim and those conditions to ClaimDAL.Load.
        /// </summary>
        public DataTable Load(Claim claim, AccessToken accessToken)
        {
            var dbExi = MiscBAL.initsqlserverDbToken(accessToken);
            ClaimDAL claimDAL = new ClaimDAL();
            bool createConn = false;

            try
            {
                if (dbconnect == null)
                {
                    createConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbExi);
                }

                DataTable dt = new DataTable();

                // A null claim returns null only after the connection has been opened; finally
                // still closes an owned connection.
                if (claim == null)
                    return null;

                List<QI> cond = ObjectModelCollectionHelper.GetConditions(claim);
                dt = claimDAL.Load(claim, cond, dbconnect);

                // A null or empty result falls through to the final return null.
                if (dt != null && dt.Rows.Count > 0)
                {
                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                claimDAL = null;
                if (createConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            return null;
        }
    }
}
