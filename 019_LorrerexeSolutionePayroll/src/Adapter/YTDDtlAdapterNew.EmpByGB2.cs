/*
 * Runs a stored procedure that fills a named table with year-to-date employee detail rows,
 * filtered by the payroll profile's period range, GB1/GB2 and employee list plus the session's
 * current period and cycle, and builds a quoted list of wage paycodes that start with FIXED.
 * OpenEmpTableByGB2 also stores session values in sHideWage and WQuery, and sets ErrMsg on
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.Class;
using PayrollProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayrollProfileItem;
using Lorrerex.eSolution.Class;
using System.Web;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class YTDDtlAdapterNew
    {
        public string ErrMsg { get; set; }
        public string sHideWage;

        public string WQuery;

        public bool OpenEmpTableByGB2(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName)
        {
            string Period = string.Empty;

            // Needs an EPayrollToken in the current HTTP session; without it the member access
            // throws.
            sHideWage = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

            WQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            Dictionary<string, Object> htParams = new Dictionary<string, Object>();
            htParams.Add("@PERIODFROM", itemPayroll.Period);
            htParams.Add("@PERIODTO", itemPayroll.Period2);
            htParams.Add("@GB1", itemPayroll.GB1);
            htParams.Add("@GB2", itemPayroll.GB2);
            htParams.Add("@CURRENTPERIOD", ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period);
            htParams.Add("@CURRENTCYCLE", ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle);
            // Passes the enum's integer value, not its name.
            htParams.Add("@DATETYPE", (int)PayrollDate.PayYear);
            htParams.Add("@Encrypt", Lorrerex.eSolution.ePayroll.EPayrollSession.IsEncrypt);

            htParams.Add("@EMPLOYEEIN", itemPayroll.EmployeeIn);

            // Returns false when the procedure reports an error; the message is kept in ErrMsg.
            DbConn.ExecuteStoredProcedure("SP_GETYTDDETAILEMPLOYEE", sTableName, htParams);
            // Success is judged only by DbConn.ErrMsg being non-empty after the call.
            if (!string.IsNullOrEmpty(DbConn.ErrMsg))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }

        private string GetExcludePaycode_Wages(bool bWithTrans, ref Lorrerex.DbUtil.DbConnect DbConn)
        {
            string Query = string.Empty;
            string _sPaycode = string.Empty;
            DataTable dt = new DataTable();

            Query = "SELECT DISTINCT RTRIM(PAYCODE)PAYCODE FROM P_HTRX WHERE P_HTRX.TRANSTYPE='WAGES' AND P_HTRX.PAYCODE LIKE 'FIXED%' ORDER BY PAYCODE ";

            DbConn.FillTable(Query, bWithTrans, ref dt);
            // Returns null, not an empty string, when the query fails.
            if (DbConn.ErrMsg != "") return null;

            int n = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // The first row starts the list; later rows are appended after a comma.
                if (dt.Rows.Count == 1 || n == 0)
                    _sPaycode = dr["PAYCODE"].ToString().Trim();
                else
                    _sPaycode = _sPaycode + "," + dr["PAYCODE"].ToString().Trim();
                n = n + 1;
            }

            // Example: rows FIXED1 and FIXED2 give "FIXED1,FIXED2", then "FIXED1','FIXED2", and
            // the method returns "'FIXED1','FIXED2',". With no rows it returns "'',".
            _sPaycode = _sPaycode.Replace(",", "','");

            return "'" + _sPaycode + "',";
        }
    }
}
