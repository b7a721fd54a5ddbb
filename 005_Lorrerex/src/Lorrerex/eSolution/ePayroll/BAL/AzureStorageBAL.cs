using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// The storage keys kept in AZS_CRE.
    /// </summary>
    public class AzureStorageBAL : BaseBAL, IAzureStorageBAL
    {
        public AzureStorageBAL() { }

        public AzureStorageBAL(DbConnect dbconnect)
            : base(dbconnect) { }

        public DataSet Load(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AzureStorageDAL azurestoragedal = new AzureStorageDAL();
            DataSet ds = new DataSet();
            bool bIsValidOpen = false;
            try
            {
                if (zo == null)
                {
                    bIsValidOpen = true;
                    OpenDB(dbtoken);
                }
                ds.Tables.Add(azurestoragedal.Load(zo));
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                azurestoragedal = null;
                if (bIsValidOpen)
                {
                    CloseDB();
                    zo = null;
                }
            }
            return ds;
        }
    }
}
