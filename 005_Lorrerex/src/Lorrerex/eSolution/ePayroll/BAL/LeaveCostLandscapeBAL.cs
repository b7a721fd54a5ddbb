using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// The landscape leave-costing report (LeaveCosting, SubTotal and GrandTotal tables).
    /// </summary>
    public class LeaveCostLandscapeBAL : BaseBAL, ILeaveCostLandscapeBAL
    {
        public LeaveCostLandscapeBAL() { }

        public LeaveCostLandscapeBAL(DbConnect dbconnect)
            : base(dbconnect) { }

        public DataSet LoadData(Company company, AccessToken accesstoken, LeaveCostLandscape leaveCostLandscape, Period period, Query query)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            LeaveCostLandscapeDAL leavecostlandscapedal = new LeaveCostLandscapeDAL();
            DataSet ds = new DataSet();
            bool bIsValidOpen = false;
            try
            {
                if (zo == null)
                {
                    bIsValidOpen = true;
                    OpenDB(dbtoken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                ds = leavecostlandscapedal.LeaveCostingReport1(company, leaveCostLandscape, zo, period, query);
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                leavecostlandscapedal = null;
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
