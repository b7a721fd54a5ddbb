using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// The field values a user last chose on a page (PAGE_FIELD_DEFAULT), kept per user (EMPCODE = the token's user).
    /// </summary>
    public class PageFieldDefaultBAL : BaseBAL, IPageFieldDefaultBAL
    {
        public PageFieldDefaultBAL() { }

        public PageFieldDefaultBAL(DbConnect dbconnect)
            : base(dbconnect) { }

        public DataSet LoadByEmployeeAndPage(AccessToken accesstoken, string PAGE)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PageFieldDefaultDAL pagefielddefaultdal = new PageFieldDefaultDAL();
            PageFieldDefault pagefielddefault = new PageFieldDefault() { EMPCODE = accesstoken.User.UserID, PAGE = PAGE };
            DataSet ds = new DataSet();
            bool bIsValidOpen = false;
            try
            {
                if (zo == null)
                {
                    bIsValidOpen = true;
                    OpenDB(dbtoken);
                }
                ds.Tables.Add(pagefielddefaultdal.LoadByEmployeeAndPage(pagefielddefault, zo));
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                pagefielddefaultdal = null;
                if (bIsValidOpen)
                {
                    CloseDB();
                    zo = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Updates the user's row for the page, or inserts it when there is none.
        /// </summary>
        public void SavePageFieldDefault(AccessToken accesstoken, string PAGE, string JSON_FIELD_VALUE)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PageFieldDefaultDAL pagefielddefaultdal = new PageFieldDefaultDAL();
            PageFieldDefault pagefielddefault = new PageFieldDefault() { EMPCODE = accesstoken.User.UserID, PAGE = PAGE, JSON_FIELD_VALUE = JSON_FIELD_VALUE };
            bool bIsDbTrans = false;
            try
            {
                if (zo == null)
                {
                    bIsDbTrans = true;
                    OpenDB(dbtoken);
                    zo.TransBegin();
                }
                if (pagefielddefaultdal.LoadByEmployeeAndPage(pagefielddefault, zo).Rows.Count > 0)
                    pagefielddefaultdal.update(pagefielddefault, zo);
                else
                    pagefielddefaultdal.insert(pagefielddefault, zo);
                if (bIsDbTrans) zo.TransCommit();
            }
            catch (Exception err)
            {
                if (bIsDbTrans) zo.TransRollback();
                throw err;
            }
            finally
            {
                pagefielddefaultdal = null;
                if (bIsDbTrans)
                {
                    CloseDB();
                    zo = null;
                }
            }
        }
    }
}
