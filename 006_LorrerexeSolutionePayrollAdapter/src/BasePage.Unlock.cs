using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.Class
{
    public partial class BasePage
    {
        /// <summary>
        /// The page's connection; null until OpenDB. A field, since the adapters take it by ref.
        /// </summary>
        protected DbConnect DbConn;

        protected bool OpenDB()
        {
            DbConn = new DbConnect();
            bool bResult = DbConn.OpenConnection(Session["DbToken"] as DbToken);
            if (Session["PayrollToken"] != null)
                DbConn.IsEncrypt = PayrollSession.IsEncrypt;
            return bResult;
        }

        protected void CloseDB()
        {
            if (DbConn != null)
                DbConn.CloseConnection();
        }
    }
}
