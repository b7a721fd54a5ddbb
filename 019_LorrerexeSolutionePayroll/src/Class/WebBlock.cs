using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Script.Serialization;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.PeriodService;
using Lorrerex.eSolution.ePayroll.PhtrxService;
using Lorrerex.eSolution.ePayroll.ReportDetailService;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// The data-entry loads of the EPayroll.asmx web service (its callers are scripts that came with no part).
    /// </summary>
    public static class WebBlock
    {

        /// <summary>One entry per row: the row as a column name to value dictionary.</summary>
        public static ArrayList DataTable2ArrayList(DataTable dt)
        {
            ArrayList list = new ArrayList();
            foreach (DataRow row in dt.Rows)
            {
                Dictionary<string, object> item = new Dictionary<string, object>();
                foreach (DataColumn col in dt.Columns)
                    item[col.ColumnName] = row[col];
                list.Add(item);
            }
            return list;
        }

        public static object ED_loadTRX(string cycle, string emp_no, string period, AccessToken token, bool isCycle)
        {
            return DataTable2ArrayList(new PhtrxBALClient().RetrieveTRXData(emp_no, period, cycle, token).Tables[0]);
        }

        // No pay code is passed: the BAL's load of an empty one answers no rows.
        public static object ED_loadAW(string cycle, string emp_no, string period, AccessToken token, bool isCycle) => DataTable2ArrayList(new PhtrxBALClient().RetrieveAWData(emp_no, period, cycle, "", token).Tables[0]);
        public static object ED_loadDE(string cycle, string emp_no, string period, AccessToken token, bool isCycle) => DataTable2ArrayList(new PhtrxBALClient().RetrieveDEData(emp_no, period, cycle, "", token).Tables[0]);
        public static object ED_loadOT(string cycle, string emp_no, string period, AccessToken token, bool isCycle) => DataTable2ArrayList(new PhtrxBALClient().RetrieveOTData(emp_no, period, cycle, "", token).Tables[0]);
        public static object ED_LoadAllowance(ReportUtility reportUtil, AccessToken token) => PayCodes(reportUtil, token, "ISNULL(IS_DEDUCTION, 'F') <> 'T'");
        public static object ED_LoadDeduction(ReportUtility reportUtil, AccessToken token) => PayCodes(reportUtil, token, "IS_DEDUCTION = 'T'");
        public static object ED_LoadAllowanceDeduction(ReportUtility reportUtil, AccessToken token) => PayCodes(reportUtil, token, "");

        /// <summary>The pay codes (ALLOW_CODE, DESC) of the signed-in year that the filter keeps.</summary>
        private static object PayCodes(ReportUtility reportUtil, AccessToken token, string filter)
        {
            DataView codes = new AllowanceBALClient().LoadAllowanceDeductList(new Company { Code = token.CompanyKey }, null, new Period { Value = LoginSession.Period }, reportUtil, token).Tables[0].DefaultView;
            codes.RowFilter = filter;
            return DataTable2ArrayList(codes.ToTable(false, "ALLOW_CODE", "DESC"));
        }

        /// <summary>The periods of the signed-in year.</summary>
        public static object ED_LoadPeriod(string cycle, string emp_no, AccessToken token) => DataTable2ArrayList(new PeriodBALClient().LoadbyYear(new Period { Value = LoginSession.Period }, token).Tables[0]);

        /// <summary>
        /// Sets the employee's pay line of the pay code to each row's amount (AMOUNT, as the AW and DE loads
        /// answer it, or OT1_5C, as the OT load does); true when a row was written.
        /// </summary>
        public static bool ED_LoadUpdate(string data, string type, string payCode, AccessToken token, string jobID, string cycle, string emp_no, string period, bool isCycle)
        {
            bool anySuccess = false;
            DbConnect db = new DbConnect();
            db.OpenConnection((DbToken)HttpContext.Current.Session["DbToken"]);
            try
            {
                foreach (Dictionary<string, object> row in new JavaScriptSerializer().Deserialize<List<Dictionary<string, object>>>(data))
                    anySuccess |= db.ExecuteNonQuery("UPDATE P_HTRX SET AMT_EE = @AMT_EE WHERE EMPCODE = @EMPCODE AND PERIOD = @PERIOD AND CYCLE = @CYCLE AND PAYCODE = @PAYCODE AND TRANSTYPE = @TRANSTYPE", false,
                        new Dictionary<string, object> { { "@AMT_EE", Convert.ToDecimal(row[type == "OT" ? "OT1_5C" : "AMOUNT"]) }, { "@EMPCODE", emp_no }, { "@PERIOD", period }, { "@CYCLE", cycle }, { "@PAYCODE", payCode }, { "@TRANSTYPE", type == "OT" ? "OVERTIME" : "ALLOW" } });
            }
            finally
            {
                db.CloseConnection();
            }
            return anySuccess;
        }

        /// <summary>The saved query pk (the query selection's REPORT_MAIN id) over the user's access query, as of the signed-in period.</summary>
        public static Query QueryGetByPk(int pk, AccessToken token)
        {
            Query query = new Query { Country = EPayrollSession.Country, UQuery = EPayrollSession.UQuery, XQuery = " " };
            if (pk != 0 && pk != -1) // the sign-in's -1 and 0 name no saved query
                query.XQuery = new ReportDetailBALClient().GetQuerySelectionbyReportMainandPeriod(new ReportMain { ID = pk, Name = EPayrollSession.QueryCode, Type = "Q", Selection = "XQUERY" }, new Period { Value = LoginSession.Period }, token);
            return query;
        }

        // Nothing saves a report utility's options: the one of the pk has their defaults.
        public static ReportUtility ReportUtilityGetByPk(string pk, AccessToken token) => new ReportUtility { ID = pk };

        // The query's company country; a multi-currency company (sMultiCurrency "multi", as the variance report reads it) has none.
        public static object CmpyCtryFK(Query query) => EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi" ? null : query.Country;
    }
}
