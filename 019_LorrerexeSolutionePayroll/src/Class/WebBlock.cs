using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.PhtrxService;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// The data-entry loads of the EPayroll.asmx web service. Its callers are scripts that came with no part:
    /// a step nothing in the code tells throws, naming itself.
    /// </summary>
    public static class WebBlock
    {
        private const string NotWritten = "nothing in the code tells what this step of the web service does.";

        internal static NotSupportedException Untold(string name) => new NotSupportedException(name + ": " + NotWritten);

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

        public static object ED_loadAW(string cycle, string emp_no, string period, AccessToken token, bool isCycle) => throw Untold("ED_loadAW");
        public static object ED_loadDE(string cycle, string emp_no, string period, AccessToken token, bool isCycle) => throw Untold("ED_loadDE");
        public static object ED_loadOT(string cycle, string emp_no, string period, AccessToken token, bool isCycle) => throw Untold("ED_loadOT");
        public static object ED_LoadAllowance(ReportUtility reportUtil, AccessToken token) => throw Untold("ED_LoadAllowance");
        public static object ED_LoadDeduction(ReportUtility reportUtil, AccessToken token) => throw Untold("ED_LoadDeduction");
        public static object ED_LoadAllowanceDeduction(ReportUtility reportUtil, AccessToken token) => throw Untold("ED_LoadAllowanceDeduction");
        public static object ED_LoadPeriod(string cycle, string emp_no, AccessToken token) => throw Untold("ED_LoadPeriod");
        public static bool ED_LoadUpdate(string data, string type, string payCode, AccessToken token, string jobID, string cycle, string emp_no, string period, bool isCycle) => throw Untold("ED_LoadUpdate");

        // The saved-query store the service reads: BO Query and ReportUtility (012) have no such members.
        public static Query QueryGetByPk(int pk, AccessToken token) => throw Untold("Query.GetByPk");
        public static ReportUtility ReportUtilityGetByPk(string pk, AccessToken token) => throw Untold("ReportUtility.GetByPk");
        public static object CmpyCtryFK(Query query) => throw Untold("Query.CmpyCtryFK");
    }
}
