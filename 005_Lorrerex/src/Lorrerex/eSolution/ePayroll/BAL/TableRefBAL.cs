/*
 * Deletes rows through TableRefDAL, either with no filter or by user ID. Both methods use zo when
 * it is set. Otherwise they open a DbConnect from the token, run the delete in their own
 * transaction, commit or roll back, close the connection and set zo back to null.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class TableRefBAL : BaseBAL,ITableRefBAL
    {
        public TableRefBAL()
        {
        }
        public TableRefBAL(DbConnect dbconnect)
            : base(dbconnect)
        {
            // zo is assigned here directly, so the methods below run on the caller's connection
            // and leave commit and close to the caller.
            zo = dbconnect;
        }

        #region ITableRefBAL Members

        public void Delete(BO.AccessToken accesstoken)
        {
            DbToken driToken = MiscBAL.initsqlserverDbToken(accesstoken);
            TableRefDAL objDAL = new TableRefDAL();
            bool bIsDbTrans = false;

            try
            {
                if (zo == null)
                {
                    bIsDbTrans = true;
                    zo = new DbConnect();
                    zo.OpenConnection(driToken);
                    zo.TransBegin();
                }

                objDAL.Delete(zo);

                if (bIsDbTrans) zo.TransCommit();
            }
            catch (System.Exception exp)
            {
                if (bIsDbTrans) zo.TransRollback();
                throw exp;
            }
            finally
            {
                if (bIsDbTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                objDAL = null;
            }
        }
        #endregion


        /// <summary>
        /// Same flow as Delete, passing UserId to the TableRefDAL.Delete overload that takes it.
        /// </summary>
        public void DeleteByUserID(string UserId, BO.AccessToken accesstoken)
        {
            DbToken driToken = MiscBAL.initsqlserverDbToken(accesstoken);
            TableRefDAL objDAL = new TableRefDAL();
            bool bIsDbTrans = false;

            try
            {
                if (zo == null)
                {
                    bIsDbTrans = true;
                    zo = new DbConnect();
                    zo.OpenConnection(driToken);
                    zo.TransBegin();
                }

                objDAL.Delete(UserId, zo);

                if (bIsDbTrans) zo.TransCommit();
            }
            catch (System.Exception exp)
            {
                if (bIsDbTrans) zo.TransRollback();
                throw exp;
            }
            finally
            {
                if (bIsDbTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }

                objDAL = null;
            }
        }
    }
}
