/*
 * Builds the data behind several payroll reports: a fixed-width text file of contribution records,
 * claimable leave data sets with blank filler rows and page ids, an IR8A employee list numbered
 * one page per employee, and HRD and income tax summaries with grand-total rows. Each public
 * method creates a new DbConnect in the shared dbc field from the access token and fetches
 * DataTables through DAL classes. DAL failures come back through dbc.ErrMsg rather than as
 * exceptions, so each method checks ErrMsg after its calls and throws it. Results go into a
 * returned DataSet. The connection is closed on both the normal path and in the catch before
 * rethrowing, and every call replaces whatever connection dbc held before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Data;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, IReportBAL
    {
        /// <summary>
        /// PrepareCarumanSIPText
        /// </summary>
        /// <param name="param"></param>
        /// <param name="accessTokenDB"></param>
        /// <returns></returns>
        public StringBuilder PrepareCarumanSIPText(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            // Any failure below, including a DAL error turned into an exception from dbc.ErrMsg,
            // reaches the catch, which closes dbc and rethrows.
            try
            {
                //Init database token
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);

                //Open Connection
                dbc = new DbConnect();
                // IsEncrypt is copied from the token before OpenConnection, so the connection
                // opens with the token's setting.
                dbc.IsEncrypt = accessTokenDB.IsEncrypt;
                dbc.OpenConnection(dbToken);

                StatutoryBAL objStatutoryBAL = new StatutoryBAL();
                // GetCompanyIn is given the access token, not dbc, and looks up the company filter
                // from the CSOCSO_NO value. param must contain CSOCSO_NO and must not already hold
                // CompanyIn, because Dictionary.Add throws on a duplicate key.
                string companyIn = objStatutoryBAL.GetCompanyIn(accessTokenDB, param["CSOCSO_NO"].ToString(), "CSOCSO_NO");
                param.Add("CompanyIn", companyIn);

                StringBuilder sbSIP = new StringBuilder();

                EmployeeDAL objEmployeeDAL = new EmployeeDAL();
                // The DAL reads param, including the CompanyIn entry just added, and signals
                // failure only through dbc.ErrMsg, which the next check turns into an exception.
                DataTable dtSIP = objEmployeeDAL.GetForCarumanSIP(dbc, param, "Employee");
                if (!string.IsNullOrEmpty(dbc.ErrMsg))
                {
                    throw new Exception(dbc.ErrMsg);
                }
                // The using block disposes dtSIP once every row has been written; sbSIP holds only
                // strings taken from the rows, so it is still valid afterwards.
                using (dtSIP)
                {
                    // Produces one record per row. An empty table returns an empty builder.
                    for (int x = 0; x < dtSIP.Rows.Count; x++)
                    {

                        DataRow dr = dtSIP.Rows[x];

                        //NEW LINE
                        if (x != 0)
                        {
                            // A newline goes before every record except the first, so the text has
                            // no trailing newline.
                            sbSIP.Append(Environment.NewLine);
                        }

                        //ER NUMBER - FIXED LENGTH 12
                        if (dr["ER_SOCSO_AC_NO"].ToString().Trim().Length > 12)
                        {
                            // Fixed-width fields are cut to their width when longer and
                            // right-padded with spaces otherwise, so every record keeps the same
                            // column positions; for example "A1234" becomes "A1234" followed by
                            // seven spaces.
                            sbSIP.Append(dr["ER_SOCSO_AC_NO"].ToString().Trim().Substring(0, 12));
                        }
                        else
                        {
                            sbSIP.Append(dr["ER_SOCSO_AC_NO"].ToString().Trim().PadRight(12, ' '));
                        }

                        //SPACE
                        sbSIP.Append("                    ");

                        //ICNO - FIXED LENGTH 12
                        var icNo = dr["NEW_IC"].ToString().Replace("-", "").ToString().Trim();
                        // Hyphens are removed before the length is measured, so "123456-12-1234"
                        // becomes "123456121234", exactly 12 characters with no padding.
                        if (icNo.Length > 12)
                        {
                            sbSIP.Append(icNo.Substring(0, 12));
                        }
                        else
                        {
                            sbSIP.Append(icNo.PadRight(12, ' '));
                        }

                        //EMPLOYEE NAME - FIXED LENGTH 150
                        if (dr["EMP_NAME"].ToString().Trim().Length > 150)
                        {
                            // The name takes 150 characters, truncated or space-padded like the
                            // other text fields.
                            sbSIP.Append(dr["EMP_NAME"].ToString().Trim().Substring(0, 150));
                        }
                        else
                        {
                            sbSIP.Append(dr["EMP_NAME"].ToString().Trim().PadRight(150, ' '));
                        }

                        //PERIOD - FIXED LENGTH 6
                        sbSIP.Append(dr["PERIODBYMY"].ToString().Trim().PadRight(6, ' '));

                        //EIS CONTRIBUTION - FIXED LENGTH 14
                        var eisContribution = Convert.ToString(Convert.ToDecimal(dr["EISContribution"].ToString()) * 100).Split('.');
                        // The contribution is multiplied by 100 to give whole cents, the fraction
                        // is dropped by keeping the part before '.', and the result is left-padded
                        // with zeros to 14. For example, 12.50 becomes 1250.00, then "1250", then
                        // "00000000001250".
                        sbSIP.Append(eisContribution[0].PadLeft(14, '0'));

                        //Employment Date

                        if ((Convert.ToDateTime(dr["EMPLOYMENT_DATE"])).ToString("dd/MM/yyyy") == "01/01/1900")
                        {
                            // A row whose employment date matches the fixed sentinel, compared
                            // after formatting as dd/MM/yyyy, gets eight spaces, which keeps the
                            // field the same width as a real date.
                            sbSIP.Append("        ");
                        }
                        else
                        {
                            // A real date is written as dd/MM/yyyy with the slashes removed,
                            // giving eight digits in ddMMyyyy order.
                            sbSIP.Append((Convert.ToDateTime(dr["EMPLOYMENT_DATE"])).ToString("dd/MM/yyyy").Replace("/", "").ToString().Trim().PadRight(8, ' '));
                        }

                        //EMPLOYMENT STATUS - FIXED LENGTH 1
                        sbSIP.Append(dr["EMPLOYMENT_STATUS"].ToString().Trim().PadRight(1, ' '));
                    }
                }

                //CLOSE CONNECTION
                dbc.CloseConnection();

                // The connection is closed first, and the builder is returned as it is for the
                // caller to write out.
                return sbSIP;
            }
            catch
            {
                //CLOSE CONNECTION
                dbc.CloseConnection();

                // The bare throw rethrows the exception with its original stack after the
                // connection is closed.
                throw;
            }
        }
        /// <summary>
        /// GetForClaimableLeaveByPeriod
        /// </summary>
        /// <param name="param"></param>
        /// <param name="accessTokenDB"></param>
        /// <returns></returns>
        public DataSet GetForClaimableLeaveByPeriod(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName, string LeaveType)
        {
            // Returns copies of the header and entitlement tables, plus the leave detail table
            // only when LeaveType is CHILDLVE or ECHILD, so callers must handle either two or
            // three tables.
            try
            {
                //Init database token
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);

                //Open Connection
                dbc = new DbConnect();
                // Same connection setup as the other methods: encryption flag first, then open.
                dbc.IsEncrypt = accessTokenDB.IsEncrypt;
                dbc.OpenConnection(dbToken);

                DataSet ds = new DataSet();
                // A failure in the company-name lookup is detected through dbc.ErrMsg, the same
                // way as the DAL calls.
                companyName = GetCompanyNameByCompanyCode(param, "Company");
                if (!string.IsNullOrEmpty(dbc.ErrMsg))
                {
                    throw new Exception(dbc.ErrMsg);
                }

                //Get Employee Info
                EmployeeDAL objEmployeeDAL = new EmployeeDAL();
                // The header and entitlement queries run back to back. An error from either shows
                // up at the next ErrMsg check, inside or after the leave-type branch.
                DataTable dtEmployee = objEmployeeDAL.GetForClaimableLeaveHeader(dbc, param, "EMPLOYEE");
                DataTable dtEmployeeEntitlement = objEmployeeDAL.GetForClaimableLeaveEntitlement(dbc, param, "EMP_LVTX");
                // The comparison is exact and case-sensitive, and only these two codes fetch leave
                // detail rows.
                if (LeaveType == "CHILDLVE" || LeaveType == "ECHILD")
                {
                    // The detail table is filtered by the period values in param.
                    DataTable dtEmployeeLeave = objEmployeeDAL.GetForClaimableLeaveDetailByPeriod(dbc, param, "LEAV_TRX");
                    if (!string.IsNullOrEmpty(dbc.ErrMsg))
                    {
                        throw new Exception(dbc.ErrMsg);
                    }
                    // Copy gives ds its own tables whatever DataSet the DAL tables already belong
                    // to, so the originals can be disposed just after.
                    ds.Tables.Add(dtEmployee.Copy());
                    ds.Tables.Add(dtEmployeeEntitlement.Copy());
                    ds.Tables.Add(dtEmployeeLeave.Copy());

                    dtEmployee.Dispose();
                    dtEmployeeEntitlement.Dispose();
                    dtEmployeeLeave.Dispose();

                    dbc.CloseConnection();

                    // Early return with three tables: header, entitlement and leave detail.
                    return ds;
                }

                // Checks for an error from the header or entitlement query on the path that has no
                // detail query.
                if (!string.IsNullOrEmpty(dbc.ErrMsg))
                {
                    throw new Exception(dbc.ErrMsg);
                }





                // For other leave types only the header and entitlement tables are returned.
                ds.Tables.Add(dtEmployee.Copy());
                ds.Tables.Add(dtEmployeeEntitlement.Copy());

                dtEmployee.Dispose();
                dtEmployeeEntitlement.Dispose();

                //CLOSE CONNECTION
                dbc.CloseConnection();

                return ds;
            }
            catch (Exception ex)
            {
                //CLOSE CONNECTION
                dbc.CloseConnection();

                throw ex;
            }
        }
        /// <summary>
        /// GetForClaimableLeaveByDate
        /// </summary>
        /// <param name="param"></param>
        /// <param name="accessTokenDB"></param>
        /// <param name="companyName"></param>
        /// <returns></returns>
        public DataSet GetForClaimableLeaveByDate(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName, string LeaveType, out int page)
        {
            // Pads the leave rows of each employee/leave-code pair, splits pairs with more than 20
            // leave rows across several pages by copying their header row, gives every header row
            // a sequential page Id, and stamps each leave row with the Id of its page. The out
            // parameter page ends one past the last Id assigned.
            try
            {
                //Init database token
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);

                //Open Connection
                dbc = new DbConnect();
                dbc.IsEncrypt = accessTokenDB.IsEncrypt;
                dbc.OpenConnection(dbToken);

                DataSet ds = new DataSet();

                companyName = GetCompanyNameByCompanyCode(param, "Company");
                if (!string.IsNullOrEmpty(dbc.ErrMsg))
                {
                    throw new Exception(dbc.ErrMsg);
                }

                //Get Employee Info
                EmployeeDAL objEmployeeDAL = new EmployeeDAL();
                DataTable dtEmployee = objEmployeeDAL.GetForClaimableLeaveHeader(dbc, param, "EMPLOYEE");
                DataTable dtEmployeeEntitlement = objEmployeeDAL.GetForClaimableLeaveEntitlement(dbc, param, "EMP_LVTX");
                // All three queries run before any ErrMsg check, and the single check after the
                // branch covers them.
                DataTable dtEmployeeLeave = objEmployeeDAL.GetForClaimableLeaveDetailByDate(dbc, param, "LEAV_TRX");
                if (LeaveType == "CHILDLVE" || LeaveType == "ECHILD")
                {
                    //Generate Blank Row
                    foreach (DataRow dr in dtEmployee.Rows)
                    {
                        // Leave rows are matched to a header row by trimmed EMPCODE against EMP_NO
                        // and trimmed LEAVE_CODE. A pair with fewer than six rows gets blank rows
                        // appended; for example, two existing rows get blanks with RowNo 3, 4, 5
                        // and 6.
                        var totalRow = dtEmployeeLeave.AsEnumerable().Where(x => x["EMPCODE"].ToString().Trim() == dr["EMP_NO"].ToString().Trim()
                        && x["LEAVE_CODE"].ToString().Trim() == dr["LEAVE_CODE"].ToString().Trim()).ToList();
                        if (totalRow.Count < 6)
                        {
                            DataRow drNewRow = null;
                            // New RowNo values run from the existing count plus one up to 6, so
                            // every pair ends with at least six rows.
                            for (int x = totalRow.Count + 1; x < 7; x++)
                            {
                                drNewRow = dtEmployeeLeave.NewRow();

                                drNewRow["RowNo"] = x;
                                drNewRow["EMPCODE"] = dr["EMP_NO"].ToString();
                                drNewRow["LEAVE_CODE"] = dr["LEAVE_CODE"].ToString();

                                dtEmployeeLeave.Rows.Add(drNewRow);
                            }

                        }
                    }
                }
                else
                {
                    // For other leave types the fetched detail rows are discarded but the columns
                    // are kept, and every header row gets exactly six blank rows with RowNo 1 to
                    // 6.
                    dtEmployeeLeave.Clear();
                    //Generate Blank Row
                    foreach (DataRow dr in dtEmployee.Rows)
                    {

                        DataRow drNewRow = null;
                        for (int x = 1; x < 7; x++)
                        {
                            drNewRow = dtEmployeeLeave.NewRow();

                            drNewRow["RowNo"] = x;
                            drNewRow["EMPCODE"] = dr["EMP_NO"].ToString();
                            drNewRow["LEAVE_CODE"] = dr["LEAVE_CODE"].ToString();

                            dtEmployeeLeave.Rows.Add(drNewRow);
                        }
                    }
                }

                // Covers any error from the three queries above.
                if (!string.IsNullOrEmpty(dbc.ErrMsg))
                {
                    throw new Exception(dbc.ErrMsg);
                }

                //Create Empty Table For Create Blank Row
                DataTable dtEmptyRow = new DataTable("EmpTemp");
                dtEmptyRow.Columns.Add("Id", typeof(int));
                dtEmptyRow.Columns.Add("EMPCODE", typeof(string));
                dtEmptyRow.Columns.Add("LEAVE_CODE", typeof(string));

                //Get Page Per Employee with Leave Code.
                DataRow drNewRow1 = dtEmptyRow.NewRow();
                foreach (DataRow dr in dtEmployee.Rows)
                {
                    // After the padding above, each header pair has at least six leave rows, so
                    // empLeave is never empty and indexing [0] has a row in both branches.
                    var empLeave = dtEmployeeLeave.AsEnumerable().Where(x => x["EMPCODE"].ToString().Trim() == dr["EMP_NO"].ToString().Trim()
                    && x["LEAVE_CODE"].ToString().Trim() == dr["LEAVE_CODE"].ToString().Trim()).ToList();

                    // More than 20 rows means the page count is the row count divided by 20,
                    // rounded up: 45 rows gives 45/20 = 2 with remainder 5, so 3 pages with Ids 1
                    // to 3. Twenty rows or fewer gives one page.
                    if (empLeave.Count > 20)
                    {
                        int TotalPage = empLeave.Count / 20;
                        int TotalRemind = empLeave.Count % 20;
                        if (TotalRemind > 0)
                        {
                            TotalPage = TotalPage + 1;
                        }
                        for (int i = 1; i <= TotalPage; i++)
                        {
                            drNewRow1 = dtEmptyRow.NewRow();
                            drNewRow1["Id"] = i;
                            // The pair's codes are copied from its first leave row into every page
                            // row.
                            drNewRow1["EMPCODE"] = empLeave[0]["EMPCODE"].ToString();
                            drNewRow1["LEAVE_CODE"] = empLeave[0]["LEAVE_CODE"].ToString();
                            dtEmptyRow.Rows.Add(drNewRow1);
                        }
                    }
                    else
                    {
                        drNewRow1 = dtEmptyRow.NewRow();
                        drNewRow1["Id"] = 1;
                        drNewRow1["EMPCODE"] = empLeave[0]["EMPCODE"].ToString();
                        drNewRow1["LEAVE_CODE"] = empLeave[0]["LEAVE_CODE"].ToString();
                        dtEmptyRow.Rows.Add(drNewRow1);
                    }
                }

                // For each page row, if the pair has more page rows than header rows, the first
                // header row is imported again until the counts match. For example, 3 pages and 1
                // header row lead to two imports on the first visit, and later visits find equal
                // counts and add nothing.
                foreach (DataRow dr in dtEmptyRow.Rows)
                {
                    var totalRow = dtEmptyRow.AsEnumerable().Where(x => x["EMPCODE"].ToString().Trim() == dr["EMPCODE"].ToString().Trim()
                    && x["LEAVE_CODE"].ToString().Trim() == dr["LEAVE_CODE"].ToString().Trim()).ToList();
                    var totalRow1 = dtEmployee.AsEnumerable().Where(x => x["EMP_NO"].ToString().Trim() == dr["EMPCODE"].ToString().Trim()
                         && x["LEAVE_CODE"].ToString().Trim() == dr["LEAVE_CODE"].ToString().Trim()).ToList();
                    if (totalRow.Count != totalRow1.Count)
                    {
                        for (int x = 1; x < totalRow.Count; x++)
                        {
                            dtEmployee.ImportRow(totalRow1[0]);
                        }
                    }
                }

                // The query is deferred, so both loops below enumerate it afresh, including the
                // imported copies. OrderBy is stable, so each pass sees the header rows in the
                // same EMP_NO, LEAVE_CODE order.
                var query = dtEmployee.AsEnumerable().OrderBy(x => x["EMP_NO"]).ThenBy(x => x["LEAVE_CODE"]);

                //Employee Page
                DataTable dtReport = new DataTable("Main");
                dtReport.Columns.Add("Id", typeof(int));

                DataRow drNewRow2 = dtReport.NewRow();
                // Each header row in sorted order gets the next page number, both in its own Id
                // column and as a new Main row. With no header rows, Main is empty and page stays
                // 1.
                page = 1;
                foreach (DataRow dr in query)
                {
                    drNewRow2 = dtReport.NewRow();
                    drNewRow2["Id"] = page;
                    dr["Id"] = page;
                    dtReport.Rows.Add(drNewRow2);
                    page = page + 1;
                }
                foreach (DataRow dr in query)
                {
                    var totalRow = dtEmployeeLeave.AsEnumerable().Where(x => x["EMPCODE"].ToString().Trim() == dr["EMP_NO"].ToString().Trim()
                    && x["LEAVE_CODE"].ToString().Trim() == dr["LEAVE_CODE"].ToString().Trim());
                    // For a pair with more than 20 rows, each header copy claims the leave rows
                    // that have no Id yet. The Id is empty for DBNull, because DBNull.ToString()
                    // returns "".
                    if (totalRow.Count() > 20)
                    {
                        foreach (DataRow drColumn in totalRow)
                        {

                            if (drColumn["Id"].ToString() == string.Empty)
                            {
                                // When the rows are in RowNo order, the first header copy (say Id
                                // 5) stamps RowNo 1 to 20 with 5, gives RowNo 21 Id 6 and stops.
                                // The next copy (Id 6) stamps 22 to 41 and gives RowNo 42 Id 7.
                                // The third copy takes RowNo 43 to 45.
                                if (Convert.ToInt16(drColumn["RowNo"].ToString()) % 21 == 0)
                                {
                                    drColumn["Id"] = Convert.ToInt16(dr["Id"].ToString()) + 1;
                                    break;
                                }
                                else
                                {
                                    drColumn["Id"] = dr["Id"];
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (DataRow drColumn in totalRow)
                        {
                            // Twenty rows or fewer fit one page, so every leave row of the pair
                            // takes the header's Id.
                            drColumn["Id"] = dr["Id"];
                        }
                    }
                }

                // The header, entitlement and leave tables are copied in. dtReport is added
                // directly, so ds owns it, and the Dispose call below leaves its rows in place.
                ds.Tables.Add(dtEmployee.Copy());
                ds.Tables.Add(dtEmployeeEntitlement.Copy());
                ds.Tables.Add(dtEmployeeLeave.Copy());
                ds.Tables.Add(dtReport);

                dtEmployee.Dispose();
                dtEmployeeEntitlement.Dispose();
                dtEmployeeLeave.Dispose();
                dtReport.Dispose();

                //CLOSE CONNECTION
                dbc.CloseConnection();

                return ds;
            }
            catch (Exception ex)
            {
                //CLOSE CONNECTION
                dbc.CloseConnection();

                throw ex;
            }
        }

        /// <summary>
        /// GetEmployeeInfoforIR8AReport
        /// </summary>
        /// <param name="param"></param>
        /// <param name="accessTokenDB"></param>
        /// <returns></returns>
        public DataSet GetEmployeeInfoforIR8AReport(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out int page)
        {
            // Gives each employee row a page Id from 1 upward and returns a copy of the employee
            // table together with a Main table holding one Id per employee. page ends as the
            // employee count plus one.
            try
            {
                //Init database token
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);

                //Open Connection
                dbc = new DbConnect();
                dbc.IsEncrypt = accessTokenDB.IsEncrypt;
                dbc.OpenConnection(dbToken);

                DataSet ds = new DataSet();

                //Get Employee Info
                EmployeeDAL objEmployeeDAL = new EmployeeDAL();
                // The DAL result must include an Id column, because it is written in the loop
                // below.
                DataTable dtEmployee = objEmployeeDAL.GetEmployeeInfoforIR8AReport(dbc, param, "Employee");

                //Employee Page
                DataTable dtReport = new DataTable("Main");
                dtReport.Columns.Add("Id", typeof(int));
                // This check covers the employee query; building the Main table does not touch
                // dbc.
                if (!string.IsNullOrEmpty(dbc.ErrMsg))
                {
                    throw new Exception(dbc.ErrMsg);
                }

                DataRow drNewRow = dtReport.NewRow();
                page = 1;
                for (int i = 0; i < dtEmployee.Rows.Count; i++)
                {
                    drNewRow = dtReport.NewRow();
                    drNewRow["Id"] = page;
                    dtReport.Rows.Add(drNewRow);
                    // The employee row and its Main row share the same Id, which pairs them one to
                    // one.
                    dtEmployee.Rows[i]["Id"] = page;
                    page = page + 1;
                }

                ds.Tables.Add(dtEmployee.Copy());
                ds.Tables.Add(dtReport);

                dtEmployee.Dispose();
                dtReport.Dispose();

                //CLOSE CONNECTION
                dbc.CloseConnection();

                return ds;
            }
            catch (Exception ex)
            {
                //CLOSE CONNECTION
                dbc.CloseConnection();

                throw ex;
            }
        }
        /// <summary>
        /// GetHRD
        /// </summary>
        /// <param name="param"></param>
        /// <param name="accessTokenDB"></param>
        /// <returns></returns>
        public DataSet GetHRD(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName)
        {
            // Loads HRD report rows, marks rows whose wages are hidden, and counts employees with
            // non-zero HRD when the report is grouped by department or cost centre. Returns the
            // report rows and a one-row GrandTotal table with wage, contribution and head-count
            // sums.
            try
            {
                //Init database token
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);

                //Open Connection
                dbc = new DbConnect();
                dbc.IsEncrypt = accessTokenDB.IsEncrypt;
                dbc.OpenConnection(dbToken);

                DataSet ds = new DataSet();

                // Y hides every row, Q hides only employees listed in the hide-wage table, and any
                // other value hides none.
                var IsHideWage = param["IsHideWage"].ToString();
                EmployeeDAL objEmployeeDAL = new EmployeeDAL();
                DataTable drEmpHideWage = objEmployeeDAL.GetHideWageEmp(dbc, param, "HideWageEmp");
                if (!string.IsNullOrEmpty(dbc.ErrMsg))
                {
                    throw new Exception(dbc.ErrMsg);
                }

                companyName = GetCompanyNameByCompanyCode(param, "Company");
                if (!string.IsNullOrEmpty(dbc.ErrMsg))
                {
                    throw new Exception(dbc.ErrMsg);
                }

                HrdDAL iosc = new HrdDAL();
                DataTable dtReport = iosc.Get(dbc, param, "Report");
                if (!string.IsNullOrEmpty(dbc.ErrMsg))
                {
                    throw new Exception(dbc.ErrMsg);
                }

                var sumWages = 0.00;
                var sumContribution = 0.00;
                var sumHeadCount = 0.00;

                if (dtReport.Rows.Count > 0)
                {
                    for (int x = 0; x < dtReport.Rows.Count; x++)
                    {
                        DataRow drReport = dtReport.Rows[x];
                        // Rows are marked hidden only when SortBy is neither DEPARTMENT_CODE nor
                        // COST_CENTRE_CODE, so grouped rows always count toward the totals.
                        if (param["SortBy"].ToString() != "DEPARTMENT_CODE" && param["SortBy"].ToString() != "COST_CENTRE_CODE")
                        {
                            if (IsHideWage == "Y")
                            {
                                drReport["HideWage"] = "H";
                            }
                            else if (IsHideWage == "Q")
                            {
                                // Employee numbers are compared after trimming both sides.
                                // FirstOrDefault gives null when the employee is not listed, and
                                // then the row is left unmarked.
                                var drHideWage = drEmpHideWage.AsEnumerable().Where(
                                 x1 => (x1["EMP_NO"].ToString().Trim() == drReport["EMP_NO"].ToString().Trim())).FirstOrDefault();

                                if (drHideWage != null)
                                {
                                    drReport["HideWage"] = "H";
                                }
                            }
                        }


                        #region Count Head Count - Per Department Code
                        // Department grouping: a separate query sums HRD per employee in this
                        // row's department for the period. HeadCount is the number of employees
                        // whose sum is non-zero; for example, sums of 0, 12.5 and 3 give a
                        // HeadCount of 2.
                        if (param["SortBy"].ToString() == "DEPARTMENT_CODE")
                        {
                            #region Find Sum(HRD)
                            var iCount = 0;
                            var findParams = new Dictionary<string, object> { { dbc.ParamSyntax + "Period", param["Period"] } };
                            // Period is passed as a parameter prefixed by dbc.ParamSyntax, and the
                            // row's department value is quoted with its single quotes doubled. The
                            // Department list goes through BenefitDAL.QuoteEmpList. WQuery2 and
                            // Query are appended as they are, so they must already be valid SQL
                            // fragments.
                            var sSqlCommand1 = "SELECT EMP_CODE, ISNULL(SUM(HRD_WAGE), 0) AS HRD_WAGE, ISNULL(SUM(HRD), 0) AS HRD, DEPARTMENT_CODE FROM YTDEMPL inner join EMPLOYEE ON YTDEMPL.EMP_CODE = EMPLOYEE.EMP_NO " +
                                "WHERE PERIOD = " + dbc.ParamSyntax + "Period" +
                                " AND DEPARTMENT_CODE = '" + dtReport.Rows[x]["DEPT"].ToString().Trim().Replace("'", "''") + "'" +
                                " AND EMPLOYEE.DEPARTMENT_CODE IN (" + BenefitDAL.QuoteEmpList(param["Department"].ToString()) + ")" +
                                " AND NOT(EMPLOYEE.EMP_NO = '' " + param["WQuery2"].ToString() + ")" + param["Query"].ToString() +
                                " GROUP BY EMP_CODE,DEPARTMENT_CODE";

                            // OpenTable returns false on failure and leaves the reason in
                            // dbc.ErrMsg.
                            var bResult1 = dbc.OpenTable(sSqlCommand1, false, "FindCount", findParams);

                            if (!bResult1)
                            {
                                throw new Exception(dbc.ErrMsg);
                            }
                            if (dbc.dbDataSet.Tables["FindCount"].Rows.Count > 0)
                            {
                                for (int y = 0; y < dbc.dbDataSet.Tables["FindCount"].Rows.Count; y++)
                                {
                                    if (Convert.ToDouble(dbc.dbDataSet.Tables["FindCount"].Rows[y]["HRD"].ToString().Trim()) != 0)
                                    {
                                        iCount = iCount + 1;
                                    }
                                }
                            }


                            dtReport.Rows[x]["HeadCount"] = iCount;
                            // FindCount is removed from dbc.dbDataSet after each row, so the next
                            // row's query starts without a table of that name.
                            dbc.dbDataSet.Tables.Remove(dbc.dbDataSet.Tables["FindCount"]);
                            #endregion
                        }
                        else if (param["SortBy"].ToString() == "COST_CENTRE_CODE")
                        {
                            #region Find Sum(HRD)
                            // Same head count as the department branch, but keyed on the row's
                            // COST_CENTRE and limited to the CostCentre list.
                            var iCount = 0;
                            var findParams = new Dictionary<string, object> { { dbc.ParamSyntax + "Period", param["Period"] } };
                            var sSqlCommand1 = "SELECT EMP_CODE, ISNULL(SUM(HRD_WAGE), 0) AS HRD_WAGE, ISNULL(SUM(HRD), 0) AS HRD, COST_CENTRE_CODE FROM YTDEMPL inner join EMPLOYEE ON YTDEMPL.EMP_CODE = EMPLOYEE.EMP_NO " +
                                "WHERE PERIOD = " + dbc.ParamSyntax + "Period" +
                                " AND COST_CENTRE_CODE = '" + dtReport.Rows[x]["COST_CENTRE"].ToString().Trim().Replace("'", "''") + "'" +
                                " AND  EMPLOYEE.COST_CENTRE_CODE IN (" + BenefitDAL.QuoteEmpList(param["CostCentre"].ToString()) + ")" +
                                " AND NOT(EMPLOYEE.EMP_NO = '' " + param["WQuery2"].ToString() + ")" + param["Query"].ToString() +
                                " GROUP BY EMP_CODE,COST_CENTRE_CODE";

                            var bResult1 = dbc.OpenTable(sSqlCommand1, false, "FindCount", findParams);

                            if (!bResult1)
                            {
                                throw new Exception(dbc.ErrMsg);
                            }
                            if (dbc.dbDataSet.Tables["FindCount"].Rows.Count > 0)
                            {
                                for (int y = 0; y < dbc.dbDataSet.Tables["FindCount"].Rows.Count; y++)
                                {
                                    if (Convert.ToDouble(dbc.dbDataSet.Tables["FindCount"].Rows[y]["HRD"].ToString().Trim()) != 0)
                                    {
                                        iCount = iCount + 1;
                                    }
                                }
                            }


                            dtReport.Rows[x]["HeadCount"] = iCount;
                            dbc.dbDataSet.Tables.Remove(dbc.dbDataSet.Tables["FindCount"]);
                            #endregion
                        }
                        #endregion

                        #region Sum For Grand Total
                        // Rows marked H add nothing to the wage and contribution sums. For
                        // example, HRDWages of 1000 and 2000 with the second row hidden give
                        // SumWages of 1000.
                        if (drReport["HideWage"].ToString() != "H")
                        {
                            sumWages = Double.Parse(drReport["HRDWages"].ToString()) + sumWages;
                            sumContribution = Double.Parse(drReport["HRDContribution"].ToString()) + sumContribution;
                        }
                        // HeadCount is summed only under the two groupings, because only those
                        // branches set it.
                        if (param["SortBy"].ToString() == "DEPARTMENT_CODE" || param["SortBy"].ToString() == "COST_CENTRE_CODE")
                        {
                            sumHeadCount = Double.Parse(drReport["HeadCount"].ToString()) + sumHeadCount;
                        }
                        #endregion
                    }
                }

                // dtReport is added directly rather than copied, so ds owns it.
                ds.Tables.Add(dtReport);
                dtReport.Dispose();
                DataTable dtTotal = new DataTable("GrandTotal");
                dtTotal.Columns.Add("HideWage");
                dtTotal.Columns.Add("SumWages", typeof(double));
                dtTotal.Columns.Add("SumContribution", typeof(double));
                dtTotal.Columns.Add("SumHeadCount", typeof(double));

                DataRow dr = dtTotal.NewRow();
                dr["SumWages"] = sumWages;
                dr["SumContribution"] = sumContribution;
                dr["SumHeadCount"] = sumHeadCount;
                // The total row is marked H only for Y. Under Q, hidden employees are already left
                // out of the sums, so the total row shows.
                if (IsHideWage == "Y")
                {
                    dr["HideWage"] = "H";
                }
                else
                {
                    dr["HideWage"] = string.Empty;
                }
                dtTotal.Rows.Add(dr);

                ds.Tables.Add(dtTotal);
                dtTotal.Dispose();

                //CLOSE CONNECTION
                dbc.CloseConnection();

                return ds;

            }
            catch
            {
                //CLOSE CONNECTION
                dbc.CloseConnection();

                throw;
            }
        }
        /// <summary>
        /// GetIncomeTaxSummary
        /// </summary>
        /// <param name="param"></param>
        /// <param name="accessTokenDB"></param>
        /// <returns></returns>
        public DataSet GetIncomeTaxSummary(Dictionary<string, object> param, AccessTokenDB accessTokenDB, out string companyName)
        {
            // Loads the income tax summary rows and adds a one-row GrandTotal table with the gross
            // tax sum of rows not marked hidden.
            try
            {
                //Init database token
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);

                //Open Connection
                dbc = new DbConnect();
                dbc.IsEncrypt = accessTokenDB.IsEncrypt;
                dbc.OpenConnection(dbToken);

                DataSet ds = new DataSet();
                StatutoryBAL objStatutoryBAL = new StatutoryBAL();

                // The company filter is looked up from ER_INCO_NO with the FORM_E setting. param
                // must hold ER_INCO_NO and IsHideWage and must not already contain CompanyIn.
                string companyIn = objStatutoryBAL.GetCompanyIn(accessTokenDB, param["ER_INCO_NO"].ToString(), "FORM_E");
                param.Add("CompanyIn", companyIn);

                companyName = GetCompanyNameByCompanyCode(param, "Company");
                if (!string.IsNullOrEmpty(dbc.ErrMsg))
                {
                    throw new Exception(dbc.ErrMsg);
                }

                IncomeTaxMalaysiaDAL objIncomeTaxMalaysiaDAL = new IncomeTaxMalaysiaDAL();
                // The DAL reads the CompanyIn entry added above.
                DataTable dtReport = objIncomeTaxMalaysiaDAL.GetIncomeTaxSummary(dbc, param, "Report");
                if (!string.IsNullOrEmpty(dbc.ErrMsg))
                {
                    throw new Exception(dbc.ErrMsg);
                }

                var IsHideWage = param["IsHideWage"].ToString();

                DataTable dtTotal = new DataTable("GrandTotal");

                //total grosstax>0 amt
                dtTotal.Columns.Add("GrossTax", typeof(double));
                dtTotal.Columns.Add("HideWage");


                // Compute sums GROSS_TAX_AMT over rows whose HideWage is not 'H'. When no rows
                // match, it returns DBNull, whose empty ToString makes the total 0.
                object sumObject = dtReport.Compute("SUM(GROSS_TAX_AMT)" , "HideWage <> 'H'" ); 
                DataRow dr = dtTotal.NewRow();
                dr["GrossTax"] = string.IsNullOrEmpty(sumObject.ToString()) ? 0.00 : double.Parse(sumObject.ToString());
                // Unlike GetHRD, HideWage on this total row is set only for Y and otherwise stays
                // DBNull.
                if (IsHideWage == "Y")
                {
                    dr["HideWage"] = "H";
                }
                dtTotal.Rows.Add(dr);

                // Both tables are added directly, so ds owns them, and the Dispose calls that
                // follow leave their rows in place.
                ds.Tables.Add(dtReport);
                ds.Tables.Add(dtTotal);

                dtReport.Dispose();
                dtTotal.Dispose();

                //CLOSE CONNECTION
                dbc.CloseConnection();

                return ds;

            }
            catch
            {
                //CLOSE CONNECTION
                dbc.CloseConnection();
                throw;
            }

        }
    }
}
