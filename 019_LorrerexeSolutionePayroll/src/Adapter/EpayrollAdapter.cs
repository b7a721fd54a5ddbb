using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// The employee pay reads of the leave accrual report (LeaveAccrual.Report), written from its call.
    /// </summary>
    public class EpayrollAdapter
    {
        /// <summary>
        /// The employee's daily rate of the period: the DAILYRATE of the BASIC pay item of the pay run
        /// (P_HTRX), as the pay entry pages read it; 0 when the period has no BASIC row. False when the
        /// read fails (dbConnect.ErrMsg says why).
        /// </summary>
        public bool GetDailayRate(ref DbConnect dbConnect, bool isTrans, string empNo, string period, ref double payPerDay)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { dbConnect.ParamSyntax + "EMPCODE", empNo }, { dbConnect.ParamSyntax + "PERIOD", period }, { dbConnect.ParamSyntax + "PAYCODE", "BASIC" }
            };
            string sql = "SELECT DAILYRATE FROM P_HTRX WHERE EMPCODE = @EMPCODE AND PERIOD = @PERIOD AND PAYCODE = @PAYCODE ORDER BY CYCLE".Replace("@", dbConnect.ParamSyntax);
            if (!dbConnect.FillTable(sql, isTrans, ref dt, param))
                return false;
            payPerDay = 0;
            if (dt.Rows.Count > 0 && dt.Rows[0]["DAILYRATE"] != System.DBNull.Value)
                payPerDay = System.Convert.ToDouble(dt.Rows[0]["DAILYRATE"]);
            return true;
        }
    }
}
