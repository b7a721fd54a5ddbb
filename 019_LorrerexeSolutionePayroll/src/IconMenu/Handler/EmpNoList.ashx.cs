/*
 * Builds a JSON summary of employee counts per payroll cycle for the logged-in period and cycle.
 * One connection, opened from the session token, is shared with PayrollRunAdapter, which loads the
 * current cycle's employees under the GetAllQueryCondition filter. A result table seeded with
 * cycles M, E and B gets the current cycle's count, then counts for other cycles, adding rows for
 * codes not yet listed. Rows the user's access flags do not allow are dropped, and every remaining
 * row gets the same TOTALCOUNT. The table is then serialized into ProcessCycleAndCount, and that
 * wrapper is serialized again for the response.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore.DataAccess;

using Newtonsoft.Json;

using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using PayrollRunAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter;

namespace Lorrerex.eSolution.ePayroll.IconMenu.Handler
{
    public class ProcessedEmpNos : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {

        public void ProcessRequest(HttpContext context)
        {
            DbConnect DbConn = new DbConnect();
            DbToken objDbToken = (DbToken)context.Session["DbToken"];
            DbConn.OpenConnection(objDbToken);
            PayrollRunAdapter payRun = new PayrollRunAdapter();
            ((DbConnect)payRun.DB).dbConn = DbConn.dbConn;
            _EMP_PROS.CustomizeCompany = EPayrollSession.Customize_Company;
            string _sPeriod = LoginSession.Period;
            string _sCycle = LoginSession.Cycle;
            // The batch group is fixed, and it is passed with PERIOD and CYCLE as named values to
            // both adapter queries.
            string _sBatchGroup = "DEFAULT";
            Dictionary<string, object> dicColumns = new Dictionary<string, object>();
            dicColumns.Add("PERIOD", _sPeriod);
            dicColumns.Add("CYCLE", _sCycle);
            dicColumns.Add("BATCH_GROUP", _sBatchGroup);

            DataTable dtblMain = new DataTable();
            // The filter is the finance-year payment condition followed by the session XQuery and
            // the user query text.
            string strXquery = GetAllQueryCondition(_sPeriod, EPayrollSession.XQuery, ePayroll.Adapters.EMSGlobal.UserQuery());
            try
            {
                payRun.GetEmployeeTableNew(strXquery, "", "", ref dtblMain, dicColumns);
            }
            catch (Exception e)
            {
                // A failing load is swallowed, and the method goes on with whatever dtblMain
                // holds, so the counts may come out as zero.
                string strErr = e.Message.ToString();
            }

            // Holds one row per cycle code: COUNT is that cycle's employees and TOTALCOUNT is the
            // same main-table total on every row.
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("CYCLE", typeof(string)));
            dt.Columns.Add(new DataColumn("NAME", typeof(string)));
            dt.Columns.Add(new DataColumn("COUNT", typeof(int)));
            dt.Columns.Add(new DataColumn("TOTALCOUNT", typeof(int)));

            // M, E and B are seeded at zero so they are listed even when no data mentions them.
            DataRow dr = dt.NewRow();
            dr["NAME"] = "Mid Month";
            dr["CYCLE"] = "M";
            dr["COUNT"] = 0;
            dr["TOTALCOUNT"] = 0;

            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["NAME"] = "End Month";
            dr["CYCLE"] = "E";
            dr["COUNT"] = 0;
            dr["TOTALCOUNT"] = 0;

            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr["NAME"] = "Bonus";
            dr["CYCLE"] = "B";
            dr["COUNT"] = 0;
            dr["TOTALCOUNT"] = 0;

            dt.Rows.Add(dr);

            int totalCount = dtblMain.Rows.Count;

            if (dtblMain != null && dtblMain.Rows.Count > 0)
            {
                // Only main-table rows with GENERATEDB4 above zero count for the current cycle;
                // for example, 10 rows with 4 positive give COUNT 4.
                DataRow[] drs = dtblMain.Select("GENERATEDB4 > 0");
                if (drs != null && drs.Length > 0)
                {
                    bool found = false;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The session cycle is matched against the seeded codes; cycle "M" puts
                        // the count on the Mid Month row.
                        if (dt.Rows[i]["CYCLE"].ToString() == _sCycle)
                        {
                            found = true;
                            dt.Rows[i]["COUNT"] = drs.CopyToDataTable().Rows.Count;
                        }
                    }
                    // A cycle that was not seeded, such as "S" or "2", gets its own row, named
                    // "Special" for S and otherwise "Cycle " plus the code, such as "Cycle 2".
                    if (!found)
                    {
                        dr = dt.NewRow();
                        if (_sCycle == "S")
                            dr["NAME"] = "Special";
                        else
                            dr["NAME"] = "Cycle " + LoginSession.Cycle;
                        dr["CYCLE"] = LoginSession.Cycle;
                        dr["COUNT"] = drs.CopyToDataTable().Rows.Count;
                        dt.Rows.Add(dr);
                    }
                }
            }


            try
            {
                DataTable dtOthers = new DataTable();
                // Each row in dtOthers sets the count for its CYCLE from CT; a code already
                // present, including the current cycle, has its earlier count overwritten.
                payRun.GetEmployeeTableOtherCycle(strXquery, "", "", ref dtOthers, dicColumns);
                if (dtOthers != null && dtOthers.Rows.Count > 0)
                {
                    foreach (DataRow drOther in dtOthers.Rows)
                    {
                        bool found = false;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (dt.Rows[i]["CYCLE"].ToString() == drOther["CYCLE"].ToString())
                            {
                                dt.Rows[i]["COUNT"] = drOther["CT"].ToString();
                                found = true;
                            }
                        }
                        if (!found)
                        {
                            dr = dt.NewRow();
                            if (drOther["CYCLE"].ToString() == "S")
                                dr["NAME"] = "Special";
                            else
                                dr["NAME"] = "Cycle " + drOther["CYCLE"].ToString();
                            dr["CYCLE"] = drOther["CYCLE"].ToString();
                            dr["COUNT"] = drOther["CT"].ToString();
                            dt.Rows.Add(dr);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure here leaves the counts set so far unchanged.
                string strErr = e.Message.ToString();
            }

            // Each flag comes from GetUserAccess for one node id, and each one controls which
            // cycle rows survive below.
            bool btnFilterVisible = GetUserAccess("7010");
            bool btnCopyfromPrevCycle = GetUserAccess("7020");
            bool btnGenerateFromSpecialCycle = GetUserAccess("7030");

            if (dt != null && dt.Rows.Count > 0)
            {
                // The rows were added but never accepted, so Delete removes each one from the
                // table at once; walking backwards keeps the remaining indexes valid.
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow drCopyCheck = dt.Rows[i];
                    // Without the 7020 flag the B row goes, without 7030 the S row goes, and
                    // without 7010 the rows E, M and 1 to 5 go; any other code stays.
                    if (!btnCopyfromPrevCycle)
                    {
                        if (drCopyCheck["CYCLE"].ToString() == "B")
                        {
                            drCopyCheck.Delete();
                            // The row is already gone, so the remaining checks are skipped for it.
                            continue;
                        }
                    }
                    if (!btnGenerateFromSpecialCycle)
                    {
                        if (drCopyCheck["CYCLE"].ToString() == "S")
                        {
                            drCopyCheck.Delete();
                            continue;
                        }
                    }
                    if (!btnFilterVisible)
                    {
                        if (drCopyCheck["CYCLE"].ToString() == "E")
                            drCopyCheck.Delete();
                        else if (drCopyCheck["CYCLE"].ToString() == "M")
                            drCopyCheck.Delete();
                        else if (drCopyCheck["CYCLE"].ToString() == "1")
                            drCopyCheck.Delete();
                        else if (drCopyCheck["CYCLE"].ToString() == "2")
                            drCopyCheck.Delete();
                        else if (drCopyCheck["CYCLE"].ToString() == "3")
                            drCopyCheck.Delete();
                        else if (drCopyCheck["CYCLE"].ToString() == "4")
                            drCopyCheck.Delete();
                        else if (drCopyCheck["CYCLE"].ToString() == "5")
                            drCopyCheck.Delete();
                    }
                }
            }

            if (dt.Rows.Count == 0)
            {
                dr = dt.NewRow();
                dr["TOTALCOUNT"] = dtblMain.Rows.Count;
            }
            else
            {
                // Every surviving row carries the main-table row count; with 10 employees loaded,
                // each TOTALCOUNT is 10.
                foreach (DataRow drCheck in dt.Rows)
                {
                    drCheck["TOTALCOUNT"] = dtblMain.Rows.Count;
                }
            }

            ProcessCycleAndCount p = new ProcessCycleAndCount();
            // The table becomes a JSON string inside the wrapper, so the client receives an object
            // whose ProcessCycleAndCountData must be parsed a second time.
            p.ProcessCycleAndCountData = JsonConvert.SerializeObject(dt);

            string s = JsonConvert.SerializeObject(p);

            
            DbConn.CloseConnection();
            
            ((DbConnect)payRun.DB).dbConn.Close();
            payRun = null;

            context.Response.Write(s);
        }

        /// <summary>
        /// Filters the session's access table on NODE_ID and returns true only when the first match
        /// has ALLOW_VIEW equal to "T" after trimming; no match gives false.
        /// </summary>
        private static bool GetUserAccess(string NodeId)
        {
            DataView dvRptList = new DataView(EPayrollSession.dtUserAccess);

            if (dvRptList == null && dvRptList.Count == 0)
            {
                return false;
            }
            dvRptList.RowFilter = "NODE_ID = '" + NodeId + "'";
            if (dvRptList != null && dvRptList.Count > 0)
            {
                if (dvRptList.ToTable().Rows[0]["ALLOW_VIEW"].ToString().Trim() != "T")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Takes the first four characters of Period as the year, so a period starting "2024" gives
        /// 2024-01-01. It keeps employees last paid on or after that day, or never paid (NULL or
        /// 01/01/1900), then appends xQuery and UQuery as given. A Period shorter than four
        /// characters makes Substring throw.
        /// </summary>
        private string GetAllQueryCondition(string Period, string xQuery, string UQuery)
        {
            DateTime financeYearBegin = Convert.ToDateTime(Period.Substring(0, 4) + "-01-01");
            string AllFloatingCodesQueryCond = " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + financeYearBegin.ToString("yyyy-MM-dd") + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') " + xQuery + UQuery;
            return AllFloatingCodesQueryCond;
        }

        /// <summary>
        /// False means a new handler per request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Wraps the cycle table's JSON text in one string property, which is serialized as an object
    /// for the response.
    /// </summary>
    public class ProcessCycleAndCount
    {
        public string ProcessCycleAndCountData { get; set; }
    }
}
