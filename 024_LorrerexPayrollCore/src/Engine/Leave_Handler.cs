using System;
using System.Collections.Generic;
using System.Configuration;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.Engine.Leave
{
    /// <summary>
    /// Leave figures the pay run asks for outside its own transaction. Like P_HTRX_ACCESS it opens
    /// its own connection from the appSettings SqlServer, SqlDatabase, SqlUser and SqlPassword.
    /// Written from its callers in the pay run (PAYROLL_MAIN on termination).
    /// </summary>
    public class Leave_Handler
    {
        private string sErrMsg = string.Empty;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        public Leave_Handler()
        {
        }

        /// <summary>
        /// The off-in-lieu days the employee still holds for the year: the BALANCE of the EMPLIEU
        /// rows dated in that year that are not cancelled. Company and department mapping are
        /// accepted for the callers' signature; lieu balances are kept per employee. Any database
        /// failure gives 0 with ErrMsg set.
        /// </summary>
        public double GetLieuBalanceOnTermination(string EMP_NO, string Company, string Year, string DeptMapField)
        {
            double balance = 0;
            myDBConnect db = new myDBConnect();
            try
            {
                db.OpenDB(ConfigurationManager.AppSettings["SqlServer"].ToString(),
                    ConfigurationManager.AppSettings["SqlDatabase"].ToString(),
                    ConfigurationManager.AppSettings["SqlUser"].ToString(),
                    ConfigurationManager.AppSettings["SqlPassword"].ToString());
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add(db.GetParamSyntax() + "EMP_NO", EMP_NO);
                param.Add(db.GetParamSyntax() + "YEAR", Convert.ToInt32(Year));
                if (!db.ExecuteScalar("SELECT ISNULL(SUM(BALANCE), 0) FROM EMPLIEU WHERE EMP_NO = " + db.GetParamSyntax() + "EMP_NO" +
                    " AND YEAR(LEAVE_DATE) = " + db.GetParamSyntax() + "YEAR AND ISNULL(CANCEL_FLAG, '') <> 'T'", false, ref balance, param))
                {
                    sErrMsg = db.ErrMsg;
                    balance = 0;
                }
            }
            catch (Exception ex)
            {
                sErrMsg = ex.Message;
                balance = 0;
            }
            finally
            {
                db.CloseDB();
            }
            return balance;
        }

        /// <summary>
        /// The leave module's entitlement run for one employee (pages call it after a career, exit or
        /// leave-benefit change when the session's RuneLeave names that module). The leave module and its
        /// entitlement tables are not part of this program: plain stand-in, the run is refused with
        /// ErrMsg set, so the callers report the calculation as not done.
        /// </summary>
        public bool EnterpriseCalculateEntitlement(string EMP_NO, string Period, string Company, string Year, string DeptMapField)
        {
            sErrMsg = "The leave module's entitlement engine is not installed.";
            return false;
        }
    }
}
