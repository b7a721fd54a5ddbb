using System.Collections.Generic;
using System.Web;
using Lorrerex.WebUtil;
using SelvonexPayroll.Model;
using SelvonexPayroll.QueryModel;

namespace SelvonexPayroll.Service
{
    /// <summary>
    /// The pre-payroll page's (Selvonex_PreProcessPayroll) settings and hand-over: the OTA and leave pay percents,
    /// kept as the descriptions of the codes OTA_PERCENT and LEAVEPAY_PERCENT (the CODETABLE rows it reads), and
    /// the period's lines written to TABLE_REF, the rows the payroll transfer the page then opens posts to P_HTRX.
    /// </summary>
    public partial class SelvonexService
    {
        public IEnumerable<CODETABLE> GetAllowPercent()
        {
            var list = new List<CODETABLE>();
            foreach (System.Data.DataRow r in Select("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) CODE_DESC FROM CODE WHERE CODE IN ('OTA_PERCENT', 'LEAVEPAY_PERCENT')", new Dictionary<string, object>()).Rows)
                list.Add(new CODETABLE { CODE = r["CODE"].ToString(), CODE_DESC = r["CODE_DESC"].ToString() });
            return list;
        }

        public int UpdateAllowancPercent(string otaPercent, string leavePayPercent)
        {
            const string sql = "UPDATE CODE SET [DESC] = @DESC WHERE CODE = @CODE";
            return Execute(sql, new Dictionary<string, object> { { "@DESC", otaPercent }, { "@CODE", "OTA_PERCENT" } })
                + Execute(sql, new Dictionary<string, object> { { "@DESC", leavePayPercent }, { "@CODE", "LEAVEPAY_PERCENT" } });
        }

        /// <summary>The period's lines of the employees the user's queries let him see, as the transfer's rows of the user (replacing the ones an earlier hand-over left).</summary>
        public int InsertTableRef(PreProcessQuery query)
        {
            var values = new Dictionary<string, object> { { "@USERID", ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId }, { "@PERIOD", query.Period }, { "@CYCLE", LoginSession.Cycle } };
            string lines = " FROM P_HTRX_PRE INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P_HTRX_PRE.EMPNO WHERE P_HTRX_PRE.PERIOD = @PERIOD " + query.UserQueries;
            Execute("DELETE FROM TABLE_REF WHERE TABLE_NAME = 'P_HTRX_PRE' AND USERID = @USERID AND EMP_NO IN (SELECT P_HTRX_PRE.EMPNO" + lines + ")", values);
            return Execute("INSERT INTO TABLE_REF (USERID, TABLE_NAME, FIELD, EMP_NO, RATE, FREQUENCY, VALUE_EE, CURR_CODE, Period, Cycle) SELECT @USERID, 'P_HTRX_PRE', P_HTRX_PRE.PAYCODE, P_HTRX_PRE.EMPNO, P_HTRX_PRE.RATE, P_HTRX_PRE.QTY, P_HTRX_PRE.AMT, P_HTRX_PRE.CURRENCY, @PERIOD, @CYCLE" + lines, values);
        }
    }
}
