/*
 * Serves payroll transaction data. Each method turns the caller's access token into a DbToken
 * through MiscBAL.initsqlserverDbToken, passes a DbConnect to a DAL call and returns the result.
 * The Retrieve methods and RetrieveDeductionCount each open and dispose a connection of their own
 * and wrap one DAL table in a new DataSet. GetPivotTableValue turns transaction rows into
 * employee, pay code and amount rows, split over cost allocations or left unsplit. It has
 * ApplyBackPayExclusion adjust each employee's totals, adds YTD CPF wage rows and sorts by
 * PAYCODE. GetCpfReferenceByEmpCode and Get use the shared dbConnect field, and Get opens and
 * closes a connection only when that field is null.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

#endregion

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Most methods here build and tear down a local DbConnect on each call. Only
    /// GetCpfReferenceByEmpCode and Get use the dbConnect field. That field is not declared in this
    /// class and is inherited. Those two are therefore the only members whose behaviour depends on
    /// what earlier calls left on the same instance.
    /// </summary>
    public class PhtrxBAL : BaseBAL, EpayrollServiceLibrary.IPhtrxBAL
    {
        /// <summary>
        /// Returns a DataSet whose single table is whatever PHtrxDAL.RetrieveAllowanceCount builds
        /// for the period range and cycle. Every argument, including query and isMultiCurrency, is
        /// passed through unchanged. A failure in the token, the connection or the DAL reaches the
        /// caller as an exception, not as an empty DataSet.
        /// </summary>
        public DataSet RetrieveAllowanceCount(string PERIOD1, string PERIOD2, string CYCLE, bool SHOW_ZERO_COLUMNS, AccessToken accesstoken, Query query, bool isMultiCurrency)
        {
            DataSet m_Dataset = new DataSet();
            // The token, the DAL object and the connection object are built before the try. If
            // building the token throws, the method exits before the finally, and no connection
            // exists yet to close.
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PHtrxDAL _pHtrxDAL = new PHtrxDAL();
            DbConnect _dbConnect = new DbConnect();
            try
            {
                // The connection is opened inside the try, so a failed open still reaches the
                // finally, which closes and disposes it.
                _dbConnect.OpenConnection(token);
                // Timeout is set to 0 after opening and before the DAL call. Only this method and
                // RetrieveDeductionCount change it; the other Retrieve methods keep whatever
                // default DbConnect has.
                _dbConnect.Timeout = 0;
                // On success the DataSet holds exactly this one table and nothing else.
                m_Dataset.Tables.Add(_pHtrxDAL.RetrieveAllowanceCount(PERIOD1, PERIOD2, CYCLE, SHOW_ZERO_COLUMNS, _dbConnect, query, isMultiCurrency));
            }
            catch (Exception ex)
            {
                // The exception is passed on to the caller, and the finally below runs before
                // control leaves the method.
                throw ex;
            }
            finally
            {
                _pHtrxDAL = null;
                // Close and then Dispose run on both success and failure. Each call therefore
                // releases the connection it opened, and nothing is kept on the instance between
                // calls.
                _dbConnect.CloseConnection();
                _dbConnect.Dispose();
            }
            return m_Dataset;
        }

        /// <summary>
        /// Returns one employee's transaction rows for one period and cycle, wrapped in a new
        /// DataSet. It uses a connection opened and disposed within this call. Unlike the two count
        /// methods, it leaves the connection timeout untouched.
        /// </summary>
        public DataSet RetrieveTRXData(string EMP_NO, string PERIOD, string CYCLE, AccessToken Accesstoken)
        {
            DataSet m_Dataset = new DataSet();
            DbToken token = MiscBAL.initsqlserverDbToken(Accesstoken);
            PHtrxDAL _pHtrxDAL = new PHtrxDAL();
            DbConnect _dbConnect = new DbConnect();
            try
            {
                // The steps are the same as in RetrieveAllowanceCount: open, query, then close in
                // the finally. Errors reach the caller only after the connection has been closed.
                _dbConnect.OpenConnection(token);
                m_Dataset.Tables.Add(_pHtrxDAL.RetrieveTRXData(EMP_NO, PERIOD,CYCLE, _dbConnect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                _pHtrxDAL = null;
                _dbConnect.CloseConnection();
                _dbConnect.Dispose();
            }
            return m_Dataset;
        }

        /// <summary>
        /// Same per-call connection pattern as RetrieveTRXData, with PAYCODE added. All four keys
        /// go to PHtrxDAL.RetrieveOTData unchecked, so empty or null values reach the DAL as given.
        /// </summary>
        public DataSet RetrieveOTData(string EMP_NO, string PERIOD, string CYCLE, string PAYCODE,AccessToken Accesstoken)
        {
            DataSet m_Dataset = new DataSet();
             DbToken token = MiscBAL.initsqlserverDbToken(Accesstoken);
            PHtrxDAL _pHtrxDAL = new PHtrxDAL();
            DbConnect _dbConnect = new DbConnect();
            try
            {
                _dbConnect.OpenConnection(token);
                m_Dataset.Tables.Add(_pHtrxDAL.RetrieveOTData(EMP_NO, PERIOD,CYCLE,PAYCODE, _dbConnect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                _pHtrxDAL = null;
                _dbConnect.CloseConnection();
                _dbConnect.Dispose();
            }
            return m_Dataset;
        }

        /// <summary>
        /// Same per-call connection pattern. EMP_NO, PERIOD, CYCLE and PAYCODE are forwarded
        /// unchanged to PHtrxDAL.RetrieveAWData, and the single table it returns is wrapped in a
        /// new DataSet.
        /// </summary>
        public DataSet RetrieveAWData(string EMP_NO, string PERIOD, string CYCLE, string PAYCODE, AccessToken Accesstoken)
        {
            DataSet m_Dataset = new DataSet();
            DbToken token = MiscBAL.initsqlserverDbToken(Accesstoken);
            PHtrxDAL _pHtrxDAL = new PHtrxDAL();
            DbConnect _dbConnect = new DbConnect();
            try
            {
                _dbConnect.OpenConnection(token);
                m_Dataset.Tables.Add(_pHtrxDAL.RetrieveAWData(EMP_NO, PERIOD, CYCLE, PAYCODE, _dbConnect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                _pHtrxDAL = null;
                _dbConnect.CloseConnection();
                _dbConnect.Dispose();
            }
            return m_Dataset;
        }

        /// <summary>
        /// Same per-call connection pattern. The four keys are forwarded unchanged to
        /// PHtrxDAL.RetrieveDEData, and its table is returned as the only table of a new DataSet.
        /// </summary>
        public DataSet RetrieveDEData(string EMP_NO, string PERIOD, string CYCLE, string PAYCODE, AccessToken Accesstoken)
        {
            DataSet m_Dataset = new DataSet();
            DbToken token = MiscBAL.initsqlserverDbToken(Accesstoken);
            PHtrxDAL _pHtrxDAL = new PHtrxDAL();
            DbConnect _dbConnect = new DbConnect();
            try
            {
                _dbConnect.OpenConnection(token);
                m_Dataset.Tables.Add(_pHtrxDAL.RetrieveDEData(EMP_NO, PERIOD, CYCLE, PAYCODE, _dbConnect));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                _pHtrxDAL = null;
                _dbConnect.CloseConnection();
                _dbConnect.Dispose();
            }
            return m_Dataset;
        }
        /// <summary>
        /// This is a count query over a period range, like RetrieveAllowanceCount. Here
        /// SHOW_ZERO_COLUMNS comes before CYCLE and there is no multi-currency flag. Positional
        /// callers must not assume the two methods share an argument order.
        /// </summary>
        public DataSet RetrieveDeductionCount(String PERIOD1, String PERIOD2, bool SHOW_ZERO_COLUMNS, String CYCLE, AccessToken Accesstoken, Query query)
        {
            DataSet m_Dataset = new DataSet();
            DbToken token = MiscBAL.initsqlserverDbToken(Accesstoken);
            PHtrxDAL _pHtrxDAL = new PHtrxDAL();
            DbConnect _dbConnect = new DbConnect();
            try
            {
                _dbConnect.OpenConnection(token);
                // The timeout is cleared here as well, matching RetrieveAllowanceCount and
                // differing from the single-employee retrievals.
                _dbConnect.Timeout = 0;
                m_Dataset.Tables.Add(_pHtrxDAL.RetrieveDeductionCount(PERIOD1, PERIOD2, SHOW_ZERO_COLUMNS, CYCLE, _dbConnect, query));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                _pHtrxDAL = null;
                _dbConnect.CloseConnection();
                _dbConnect.Dispose();
            }
            return m_Dataset;
        }
        /// <summary>
        /// Builds table "PT", with one row per employee and pay code, and per cost allocation when
        /// reportUtil.Printby is "1", ready for pivoting by PAYCODE. Both branches skip
        /// non-reportable codes and add head-count, working-day, rate, overtime-hour, back-pay and
        /// CPF rows. They call ApplyBackPayExclusion whenever the employee changes and once at the
        /// end, then merge YTD CPF wages. Printby "1" scales amounts by allocation percentage; any
        /// other value keeps full amounts and rounds pay amounts to two decimals. A back-pay or
        /// cost-profile lookup error returns null instead of a DataSet.
        /// </summary>
        public DataSet GetPivotTableValue(Cycle Cycle, ReportUtility reportUtil, Query query,List<Period> periodlst, AccessToken Accesstoken)
        {
            // The DAL helpers are created once and shared across all input rows. _allowDAL is
            // replaced before each allowance lookup, and _gldealDAL answers one GL code query for
            // each output row that carries a GL code.
            EmployeeCostCentreDAL _costDAL = new EmployeeCostCentreDAL();
            AllowanceDAL _allowDAL = new AllowanceDAL();
            PHtrxDAL _pHtrxDAL = new PHtrxDAL();
            // dtNew starts without columns, and each branch replaces it with its own schema before
            // adding rows. The column order differs: CYCLE follows AMOUNT in the allocated branch
            // and follows Allow_Code in the other, so only positional readers see the difference.
            DataTable dtNew = new DataTable();
            GLHEADREDAL _gldealDAL = new GLHEADREDAL();
            DataSet m_Dataset = new DataSet();
            DbToken token = MiscBAL.initsqlserverDbToken(Accesstoken);
            PHtrxDAL _pHtrxDAL1 = new PHtrxDAL();
            DbConnect _dbConnect = new DbConnect();
            try
            {
                _dbConnect.OpenConnection(token);
                // Printby "1" selects the cost-allocation branch. Every other value, including
                // null or empty, takes the unsplit branch further down.
                if (reportUtil.Printby == "1")
                {
                    // Both branches make the same DAL call with the same arguments; they differ
                    // only in how they reshape the rows.
                    DataTable dt = _pHtrxDAL.GetPivotTableValue(Cycle, query, reportUtil, periodlst, _dbConnect);
                    dt.TableName = "Temp";
                    // a, b and c record whether OT1.0C, OT1.5C and OT2.0C occur anywhere in the
                    // fetched rows, across all employees. A false flag makes each kept non-CPFEMP
                    // row below add a zero-amount placeholder row for that code.
                    bool a = true, b = true, c = true;
                    DataRow[] a1 = null;
                    a1 = dt.Select("PAYCODE = 'OT1.0C'");
                    if (a1.Length == 0) a = false;
                    a1 = dt.Select("PAYCODE = 'OT1.5C'");
                    if (a1.Length == 0) b = false;
                    a1 = dt.Select("PAYCODE = 'OT2.0C'");
                    if (a1.Length == 0) c = false;
                    
                    // Output schema for the allocated branch. AMOUNT is the only non-string
                    // column, so values assigned to it are converted to double, and later reads go
                    // back through ToString and double.Parse.
                    dtNew = new DataTable();
                    dtNew.Columns.Add("DIVISION", typeof(string));
                    dtNew.Columns.Add("PERIOD", typeof(string));
                    dtNew.Columns.Add("SECTION", typeof(string));
                    dtNew.Columns.Add("COMPANY", typeof(string));
                    dtNew.Columns.Add("DEPARTMENT", typeof(string));
                    dtNew.Columns.Add("COST_CENTRE", typeof(string));
                    dtNew.Columns.Add("OCCUPATION", typeof(string));
                    dtNew.Columns.Add("EMP_NO", typeof(string));
                    dtNew.Columns.Add("EMP_NAME", typeof(string));
                    dtNew.Columns.Add("PAYCODE", typeof(string));
                    dtNew.Columns.Add("AMOUNT", typeof(double));
                    dtNew.Columns.Add("CYCLE", typeof(string));
                    dtNew.Columns.Add("CATEGORY", typeof(string));
                    dtNew.Columns.Add("GLCODE", typeof(string));
                    dtNew.Columns.Add("Allow_Code", typeof(string));
                    dtNew.Columns.Add("NATIONAL_CODE", typeof(string));

                    // newPH is reused for every row built. AllowOrder keeps its value from the
                    // previous input row until the ordering logic assigns it again. EmpNo holds
                    // the previous input row's employee, so the loop can detect when the employee
                    // changes.
                    DataRow newPH = null;
                    int AllowOrder = 0;
                    String EmpNo = "";

                    Lorrerex.eSolution.ePayroll.DAL.BackPayDAL backPayDAL = new DAL.BackPayDAL();
                    // headEmpCode holds the employee that last received head-count rows. It is
                    // kept apart from EmpNo because head counts follow kept rows, while EmpNo
                    // follows every input row.
                    String headEmpCode = "";
                    // The exclusion rules are read once per call. The same DataTable goes to every
                    // ApplyBackPayExclusion call, which rewrites its EXCLUDEFROM cells in place.
                    // The next call of this method reads a fresh table.
                    DataTable backPayExcludeFromTab = backPayDAL.BackPay_GetGroupExcludeFrom(_dbConnect);
                    // A null table with an error message ends the method with null, and the
                    // finally still closes and disposes the connection. A null table without a
                    // message does not stop the method here.
                    if (backPayExcludeFromTab == null && !string.IsNullOrEmpty(_dbConnect.ErrMsg))
                        return null;
                    // With no input rows, the loop, the exclusion passes and the YTD merge are all
                    // skipped. The result is then an empty "PT" table with this schema.
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DataRow dr = dt.Rows[i];
                            // Pay codes are trimmed but not case-folded. Every pay code comparison
                            // below is therefore case-sensitive, except the TOTAL prefix test.
                            string payCode = dr["PAYCODE"].ToString().Trim();
                            if (i != 0)
                            {
                                // The exclusion pass settles the totals of the employee held in
                                // EmpNo once the input moves to a new employee. The last employee
                                // is settled after the loop. It relies on the input rows of one
                                // employee being contiguous.
                                if (EmpNo != dr["EMP_NO"].ToString().Trim())
                                    ApplyBackPayExclusion(backPayExcludeFromTab, dtNew, EmpNo);
                            }
                        
                            // EmpNo is updated before the skip tests. Even a skipped row therefore
                            // marks a change of employee, and the exclusion check above sees every
                            // boundary.
                            EmpNo = dr["EMP_NO"].ToString().Trim();
                            // These pay codes are left out of the report entirely: they produce no
                            // pay row, no head count and no extra rows.
                            if (payCode == "VOLCPF" || payCode == "HOURLY_RATE" || payCode == "NPL_AMT" || payCode == "ABSENT_AMT"
                                || payCode == "BASICNVC" || payCode == "TOTAL_CPF" || payCode == "LATENESS_AMT" || payCode == "ANLV_YTD"
                                || payCode == "TOTAL_NPL" || payCode == "DAILY_RATE" || payCode == "BANKAMT" || payCode == "CASHAMT"
                                || payCode == "CHEQAMT")
                                continue;
                            // Drops any other code longer than five characters that starts with
                            // TOTAL in any letter case, such as "TOTAL_OT" or "Total_X". It keeps
                            // TOTAL_ALLOWANCE and TOTAL_DEDUCTION, which ApplyBackPayExclusion
                            // later reduces. A bare "TOTAL" has five characters and is kept.
                            if (payCode.Length > 5 && payCode.Substring(0, 5).ToUpper() == "TOTAL" && payCode != "TOTAL_ALLOWANCE" && payCode != "TOTAL_DEDUCTION" && payCode != "OTAMT")
                                continue;
                            // This test repeats the branch condition and is always true here, so
                            // every kept row goes through the cost-profile lookup.
                            if (reportUtil.Printby == "1")
                            {
                                String sql = "select * from COSTCTR where EMPCODE='" + dr["EMP_NO"].ToString().Trim() + "' and PERIOD='" + dr["PERIOD"].ToString().Trim() + "'";
                                // Fetches the allocation rows for this employee and period, each
                                // carrying DEPARTMENT, COST_CENTRE and D_PERCENT. The lookup runs
                                // once for each kept input row, not once per employee.
                                DataTable dtCostProfile = _costDAL.GetPivotAllocateValue(dr["EMP_NO"].ToString().Trim(), dr["Period"].ToString().Trim(), _dbConnect);
                                // A row whose employee has no allocation for the period is dropped
                                // completely. It gets no head count, pay row, CPF row or back-pay
                                // row, and it does not advance headEmpCode.
                                if (dtCostProfile.Rows.Count == 0)
                                {
                                    continue;
                                }
                                // addHead is fixed before the allocation loop, so a new employee
                                // gets one head-count row per allocation, all while handling that
                                // employee's first kept row. An employee whose early rows were
                                // skipped gets the head count on the first row that has
                                // allocations.
                                bool addHead = dr["EMP_NO"].ToString().Trim() != headEmpCode;
                                headEmpCode = dr["EMP_NO"].ToString().Trim();
                                // Each pay row below is written once per allocation. Only the rows
                                // guarded by x == 0 appear once per input row.
                                for (int x = 0; x < dtCostProfile.Rows.Count; x++)
                                {
                                    DataRow drCost = dtCostProfile.Rows[x];

                                    if (addHead)
                                    {
                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        newPH["PAYCODE"] = "9995-Head Count";
                                        newPH["DEPARTMENT"] = drCost["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = drCost["COST_CENTRE"].ToString();
                                        // The head count is split by allocation percentage. For
                                        // example, allocations of 60 and 40 give 0.6 and 0.4. This row
                                        // is written for each allocation on the employee's first kept
                                        // pay row only.
                                        newPH["AMOUNT"] = double.Parse(drCost["D_PERCENT"].ToString()) / 100;
                                        newPH["CYCLE"] = dr["CYCLE"].ToString();
                                        newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                        // The head-count GL code is looked up with the pay code of
                                        // the row that triggered it and the split fraction as the
                                        // amount. It therefore depends on which pay code comes
                                        // first for the employee.
                                        newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                        newPH["Allow_Code"] = "";
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);
                                    }


                                    // CPFEMP rows bypass the ordering, back-pay and placeholder
                                    // logic and are handled by the block after this one.
                                    if (payCode != "CPFEMP")
                                    {
                                        // AllowOrder becomes the numeric prefix of PAYCODE, and
                                        // the final sort by PAYCODE orders rows by it. Fixed codes
                                        // take 1000 to 7500. Allowances found in the allowance
                                        // table take ID + 2000 when IS_TAX is 1 or more, and ID +
                                        // 4000 when it is 0. Codes not found take 9000. For
                                        // example, ID 12 with IS_TAX 1 becomes 2012, which sorts
                                        // between BASIC (1000) and GROSS_WAGE (3000).
                                        if (payCode == "BASIC")
                                            AllowOrder = 1000;
                                        else if (payCode == "GROSS_WAGE")
                                            AllowOrder = 3000;
                                        else if (payCode == "NETT_WAGE")
                                            AllowOrder = 5500;
                                        else if (payCode == "CPF_WAGE")
                                            AllowOrder = 6500;
                                        else if (payCode == "SDF")
                                            AllowOrder = 7000;
                                        else if (payCode == "FWL")
                                            AllowOrder = 7500;
                                        else
                                        {
                                            // A new AllowanceDAL is made for each lookup. The
                                            // description call further down uses whichever
                                            // instance _allowDAL holds at that moment, which for
                                            // the fixed codes is one made earlier.
                                            _allowDAL = new AllowanceDAL();
                                            DataTable dtallow = _allowDAL.GetAllowancePivotTable(payCode, periodlst, _dbConnect);
                                            if (dtallow.Rows.Count > 0)
                                            {
                                                DataRow drallow = dtallow.Rows[0];
                                                // Only the first matching allowance row is read.
                                                // IS_TAX and ID must parse as integers; if they do
                                                // not, the exception ends the whole method in this
                                                // branch.
                                                if (int.Parse(drallow["IS_TAX"].ToString()) >= 1)
                                                {
                                                    AllowOrder = int.Parse(drallow["ID"].ToString()) + 2000;
                                                }
                                                if (int.Parse(drallow["IS_TAX"].ToString()) == 0)
                                                {
                                                    AllowOrder = int.Parse(drallow["ID"].ToString()) + 4000;
                                                }
                                            }
                                            else
                                            {
                                                // Codes unknown to the allowance table get 9000.
                                                // This places them after the fixed codes but before
                                                // "9990-Working Day" and "9995-Head Count" in the
                                                // final sort.
                                                AllowOrder = 9000;
                                            }
                                        }
                                        // Builds the main pay row. Its department and cost centre
                                        // come from the allocation, and its amount is the
                                        // allocation's share.
                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        // PAYCODE is AllowOrder, a hyphen, then the description
                                        // looked up again for this pay code. BASIC, for example,
                                        // gives "1000-" followed by its description.
                                        newPH["PAYCODE"] = AllowOrder.ToString() + "-" + _allowDAL.GetAllownceDescriptionPivotTable(payCode, periodlst, _dbConnect);
                                        newPH["DEPARTMENT"] = drCost["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = drCost["COST_CENTRE"].ToString();
                                        // SDF takes the employer amount AMT_ER, and every other
                                        // code takes the employee amount AMT_EE, each scaled by
                                        // D_PERCENT / 100. For example, AMT_EE 2000 with
                                        // allocations of 60 and 40 gives rows of 1200 and 800.
                                        if (payCode == "SDF")
                                        {
                                            newPH["AMOUNT"] = double.Parse(dr["AMT_ER"].ToString()) * double.Parse(drCost["D_PERCENT"].ToString()) / 100;
                                        }
                                        if (payCode != "SDF")
                                        {
                                            newPH["AMOUNT"] = double.Parse(dr["AMT_EE"].ToString()) * double.Parse(drCost["D_PERCENT"].ToString()) / 100;
                                        }
                                        newPH["CYCLE"] = dr["CYCLE"].ToString();
                                        newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                        // The GL code is looked up for each output row, using its
                                        // category, its own split amount and the source pay code.
                                        // One input row therefore triggers one lookup per
                                        // allocation.
                                        newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                        // Allow_Code keeps the raw pay code. ApplyBackPayExclusion
                                        // matches on this column, and that is how it finds the
                                        // TOTAL_ALLOWANCE and TOTAL_DEDUCTION rows it reduces.
                                        newPH["Allow_Code"] = payCode;
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);

                                        // BASIC also yields a working-day row for every
                                        // allocation. On the first allocation only, it also yields
                                        // GrossRate and Normal (HR) rows.
                                        if (payCode == "BASIC")
                                        {
                                            newPH = dtNew.NewRow();
                                            newPH["DIVISION"] = dr["DIVISION"].ToString();
                                            newPH["PERIOD"] = dr["PERIOD"].ToString();
                                            newPH["SECTION"] = dr["SECTION"].ToString();
                                            newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                            newPH["COMPANY"] = dr["COMPANY"].ToString();
                                            newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                            newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                            newPH["PAYCODE"] = "9990-Working Day";
                                            newPH["DEPARTMENT"] = drCost["DEPARTMENT"].ToString();
                                            newPH["COST_CENTRE"] = drCost["COST_CENTRE"].ToString();
                                            // Working days are split the same way as money.
                                            // FREQUENCY 22 with allocations of 60 and 40 gives
                                            // 13.2 and 8.8.
                                            newPH["AMOUNT"] = double.Parse(dr["FREQUENCY"].ToString()) * double.Parse(drCost["D_PERCENT"].ToString()) / 100;
                                            newPH["CYCLE"] = dr["CYCLE"].ToString();
                                            newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                            newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                            newPH["Allow_Code"] = "";
                                            newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                            dtNew.Rows.Add(newPH);

                                            if (x == 0)
                                            {
                                                newPH = dtNew.NewRow();
                                                newPH["DIVISION"] = dr["DIVISION"].ToString();
                                                newPH["PERIOD"] = dr["PERIOD"].ToString();
                                                newPH["SECTION"] = dr["SECTION"].ToString();
                                                newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                                newPH["COMPANY"] = dr["COMPANY"].ToString();
                                                newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                                // Unlike the rows above, this row takes department and
                                                // cost centre from the transaction, not the
                                                // allocation, and the amount is not split. It is
                                                // therefore added only for the first allocation, with
                                                // the full value.
                                                newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                                newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                                newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                                newPH["PAYCODE"] = "GrossRate";
                                                // GrossRate carries HOURLYRATE as it stands, not an
                                                // amount or FREQUENCY.
                                                newPH["AMOUNT"] = double.Parse(dr["HOURLYRATE"].ToString());
                                                newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                                newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                                newPH["Allow_Code"] = "GrossRate";
                                                newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                                newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                                dtNew.Rows.Add(newPH);

                                                newPH = dtNew.NewRow();
                                                newPH["DIVISION"] = dr["DIVISION"].ToString();
                                                newPH["PERIOD"] = dr["PERIOD"].ToString();
                                                newPH["SECTION"] = dr["SECTION"].ToString();
                                                newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                                newPH["COMPANY"] = dr["COMPANY"].ToString();
                                                newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                                newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                                newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                                newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                                newPH["PAYCODE"] = "Normal (HR)";
                                                // Normal (HR) repeats the full FREQUENCY, so the
                                                // unsplit total sits beside the split working-day
                                                // rows above.
                                                newPH["AMOUNT"] = double.Parse(dr["FREQUENCY"].ToString());
                                                newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                                newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                                newPH["Allow_Code"] = "BASIC";
                                                newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                                newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                                dtNew.Rows.Add(newPH);
                                            }
                                        }
                                        // An overtime code adds an hours row from the full
                                        // FREQUENCY once per input row, under the transaction's
                                        // own department and cost centre. OT1.5C becomes "OTX1.5
                                        // (HR)".
                                        if (payCode == "OT1.5C" && x == 0)
                                        {
                                            newPH = dtNew.NewRow();
                                            newPH["DIVISION"] = dr["DIVISION"].ToString();
                                            newPH["PERIOD"] = dr["PERIOD"].ToString();
                                            newPH["SECTION"] = dr["SECTION"].ToString();
                                            newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                            newPH["COMPANY"] = dr["COMPANY"].ToString();
                                            newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                            newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                            newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                            newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                            newPH["PAYCODE"] = "OTX1.5 (HR)";
                                            newPH["AMOUNT"] = double.Parse(dr["FREQUENCY"].ToString());
                                            newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                            newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                            newPH["Allow_Code"] = "OT1.5C";
                                            newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                            newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                            dtNew.Rows.Add(newPH);
                                        }
                                        // OT2.0C becomes "OTX2.0 (HR)" in the same way: full
                                        // FREQUENCY, first allocation only.
                                        if (payCode == "OT2.0C" && x == 0)
                                        {
                                            newPH = dtNew.NewRow();
                                            newPH["DIVISION"] = dr["DIVISION"].ToString();
                                            newPH["PERIOD"] = dr["PERIOD"].ToString();
                                            newPH["SECTION"] = dr["SECTION"].ToString();
                                            newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                            newPH["COMPANY"] = dr["COMPANY"].ToString();
                                            newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                            newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                            newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                            newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                            newPH["PAYCODE"] = "OTX2.0 (HR)";
                                            newPH["AMOUNT"] = double.Parse(dr["FREQUENCY"].ToString());
                                            newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                            newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                            newPH["Allow_Code"] = "OT2.0C";
                                            newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                            newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                            dtNew.Rows.Add(newPH);
                                        }
                                        // OT1.0C gives two rows: "PH" with FREQUENCY and
                                        // "BasicRate" with RATE. These labels have no numeric
                                        // prefix, so the final sort places them after the
                                        // digit-led codes.
                                        if (payCode == "OT1.0C" && x == 0)
                                        {
                                            newPH = dtNew.NewRow();
                                            newPH["DIVISION"] = dr["DIVISION"].ToString();
                                            newPH["PERIOD"] = dr["PERIOD"].ToString();
                                            newPH["SECTION"] = dr["SECTION"].ToString();
                                            newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                            newPH["COMPANY"] = dr["COMPANY"].ToString();
                                            newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                            newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                            newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                            newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                            newPH["PAYCODE"] = "PH";
                                            newPH["AMOUNT"] = double.Parse(dr["FREQUENCY"].ToString());
                                            newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                            newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                            newPH["Allow_Code"] = "OT1.0C";
                                            newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                            newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                            dtNew.Rows.Add(newPH);

                                            newPH = dtNew.NewRow();
                                            newPH["DIVISION"] = dr["DIVISION"].ToString();
                                            newPH["PERIOD"] = dr["PERIOD"].ToString();
                                            newPH["SECTION"] = dr["SECTION"].ToString();
                                            newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                            newPH["COMPANY"] = dr["COMPANY"].ToString();
                                            newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                            newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                            newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                            newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                            newPH["PAYCODE"] = "BasicRate";
                                            newPH["AMOUNT"] = double.Parse(dr["RATE"].ToString());
                                            newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                            newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                            newPH["Allow_Code"] = "BasicRate";
                                            newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                            newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                            dtNew.Rows.Add(newPH);

                                        }
                                        // The back-pay configuration is queried for every kept
                                        // non-CPFEMP row and every allocation, so this is one
                                        // database round trip each time.
                                        DataTable backPayTab = backPayDAL.BackPay_GetByPayCode(payCode, _dbConnect);
                                        if (backPayTab == null && !string.IsNullOrEmpty(_dbConnect.ErrMsg))
                                        {
                                            _dbConnect.ErrMsg += EmpNo + ".  " + payCode + ".  " + _dbConnect.ErrMsg;
                                            // Returning here discards all rows built so far. The
                                            // finally still closes and disposes the connection.
                                            return null;
                                        }
                                        // Back-pay rows come only with the first allocation. They
                                        // carry the full AMT_EE under the transaction's own
                                        // department and cost centre, even though the pay row
                                        // above was split.
                                        if (backPayTab.Rows.Count > 0 && x == 0)
                                        {
                                            newPH = dtNew.NewRow();
                                            newPH["DIVISION"] = dr["DIVISION"].ToString();
                                            newPH["PERIOD"] = dr["PERIOD"].ToString();
                                            newPH["SECTION"] = dr["SECTION"].ToString();
                                            newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                            newPH["COMPANY"] = dr["COMPANY"].ToString();
                                            newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                            newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                            newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                            newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                            newPH["PAYCODE"] = backPayTab.Rows[0]["GROUP"].ToString();
                                            newPH["AMOUNT"] = double.Parse(dr["AMT_EE"].ToString());
                                            newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                            newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                            newPH["Allow_Code"] = backPayTab.Rows[0]["GROUP"].ToString();
                                            newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                            newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                            dtNew.Rows.Add(newPH);
                                        }

                                        //: Blank allowances
                                        if (!a)
                                        {
                                            // The flags cover the whole input, not one employee. A
                                            // placeholder is therefore added for each kept
                                            // non-CPFEMP row and, in this branch, for each
                                            // allocation. All placeholders have amount 0 and an
                                            // empty GLCODE, so the totals per pay code are
                                            // unchanged.
                                            newPH = dtNew.NewRow();
                                            newPH["DIVISION"] = dr["DIVISION"].ToString();
                                            newPH["PERIOD"] = dr["PERIOD"].ToString();
                                            newPH["SECTION"] = dr["SECTION"].ToString();
                                            newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                            newPH["COMPANY"] = dr["COMPANY"].ToString();
                                            newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                            newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                            newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                            newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                            newPH["PAYCODE"] = "OT1.0C (HR)";
                                            newPH["AMOUNT"] = 0;
                                            newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                            newPH["GLCODE"] = "";
                                            newPH["Allow_Code"] = "OT1.0C";
                                            newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                            newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                            dtNew.Rows.Add(newPH);
                                        }
                                        // Adds the same zero-amount placeholder for OT1.5C when no
                                        // fetched row has that code.
                                        if (!b)
                                        {
                                            newPH = dtNew.NewRow();
                                            newPH["DIVISION"] = dr["DIVISION"].ToString();
                                            newPH["PERIOD"] = dr["PERIOD"].ToString();
                                            newPH["SECTION"] = dr["SECTION"].ToString();
                                            newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                            newPH["COMPANY"] = dr["COMPANY"].ToString();
                                            newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                            newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                            newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                            newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                            newPH["PAYCODE"] = "OT1.5C (HR)";
                                            newPH["AMOUNT"] = 0;
                                            newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                            newPH["GLCODE"] = "";
                                            newPH["Allow_Code"] = "OT1.5C";
                                            newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                            newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                            dtNew.Rows.Add(newPH);
                                        }
                                        // Adds the same zero-amount placeholder for OT2.0C when no
                                        // fetched row has that code.
                                        if (!c)
                                        {
                                            newPH = dtNew.NewRow();
                                            newPH["DIVISION"] = dr["DIVISION"].ToString();
                                            newPH["PERIOD"] = dr["PERIOD"].ToString();
                                            newPH["SECTION"] = dr["SECTION"].ToString();
                                            newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                            newPH["COMPANY"] = dr["COMPANY"].ToString();
                                            newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                            newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                            newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                            newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                            newPH["PAYCODE"] = "OT2.0C (HR)";
                                            newPH["AMOUNT"] = 0;
                                            newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                            newPH["GLCODE"] = "";
                                            newPH["Allow_Code"] = "OT2.0C";
                                            newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                            newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                            dtNew.Rows.Add(newPH);
                                        }
                                    }
                                    // CPFEMP splits into an employee row and an employer row, each
                                    // scaled by the allocation. For example, AMT_EE 500 and AMT_ER
                                    // 850 with allocations of 60 and 40 give 300 and 200, and 510
                                    // and 340.
                                    if (payCode == "CPFEMP")
                                    {
                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        newPH["PAYCODE"] = "5000-Employee CPF";
                                        newPH["DEPARTMENT"] = drCost["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = drCost["COST_CENTRE"].ToString();
                                        newPH["AMOUNT"] = double.Parse(dr["AMT_EE"].ToString()) * double.Parse(drCost["D_PERCENT"].ToString()) / 100;
                                        newPH["CYCLE"] = dr["CYCLE"].ToString();
                                        newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                        newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                        // In this branch the employee row's Allow_Code is
                                        // CPFEMPEE, while the unsplit branch uses CPFEMP. Anything
                                        // matching on Allow_Code sees different values depending
                                        // on Printby.
                                        newPH["Allow_Code"] = "CPFEMPEE";
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);

                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        newPH["PAYCODE"] = "6000-Employer CPF";
                                        newPH["DEPARTMENT"] = drCost["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = drCost["COST_CENTRE"].ToString();
                                        newPH["AMOUNT"] = double.Parse(dr["AMT_ER"].ToString()) * double.Parse(drCost["D_PERCENT"].ToString()) / 100;
                                        newPH["CYCLE"] = dr["CYCLE"].ToString();
                                        newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                        newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                        newPH["Allow_Code"] = "CPFEMPER";
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);

                                    }
                                }

                            }
                        }

                        // The last employee's totals are settled once all its rows have been added.
                        if (EmpNo != "" && backPayExcludeFromTab != null)
                            ApplyBackPayExclusion(backPayExcludeFromTab, dtNew, EmpNo);

                        #region YTD
                        // YTD CPF wages are merged after the exclusion passes, so
                        // ApplyBackPayExclusion never sees these rows.
                        YTDEmployeeDAL ytdDAL = new YTDEmployeeDAL();
                        // YTD rows are fetched for the same query and periods, and each is split
                        // across its own allocations below.
                        DataTable dtytdEE = ytdDAL.GetPivotYTD(query, periodlst, _dbConnect);
                        if (dtytdEE.Rows.Count > 0)
                        {
                            for (int x = 0; x < dtytdEE.Rows.Count; x++)
                            {
                                DataRow dr = dtytdEE.Rows[x];
                                // The allocation lookup runs again for each YTD row, keyed by that
                                // row's employee and period.
                                DataTable dtCostProfile = _costDAL.GetPivotAllocateValue(dr["EMP_NO"].ToString().Trim(), dr["PERIOD"].ToString().Trim(), _dbConnect);
                                // Unlike the transaction loop, this lookup is checked through
                                // ErrMsg, and any message makes the method return null.
                                if (!string.IsNullOrEmpty(_dbConnect.ErrMsg))
                                    return null;

                                if (dtCostProfile.Rows.Count == 0)
                                {
                                    continue;
                                }
                                for (int y = 0; y < dtCostProfile.Rows.Count; y++)
                                {
                                    DataRow drCost = dtCostProfile.Rows[y];

                                    // Filter for an existing ordinary-wage row with this employee,
                                    // department and cost centre. Single quotes in the department
                                    // and cost centre are doubled so the DataTable expression
                                    // stays valid.
                                    string fil = "EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'  and PAYCODE='8000-CPF Ordinary Wage'  and DEPARTMENT='" + drCost["DEPARTMENT"].ToString().Trim().Replace("'", "''") + "'  and COST_CENTRE='" + drCost["COST_CENTRE"].ToString().Trim().Replace("'", "''") + "'";
                                    DataRow[] dr1 = null;
                                    dr1 = dtNew.Select(fil);
                                    if (dr1.Length > 0)
                                    {
                                        DataRow drnew = dr1[0];
                                        // A match accumulates into the existing row, so several
                                        // YTD rows for one employee and allocation collapse into
                                        // one. For example, CPFOWWAGE 3000 and then 1000, at a 60
                                        // per cent allocation, give 1800 and then 2400.
                                        drnew["AMOUNT"] = double.Parse(drnew["AMOUNT"].ToString()) + double.Parse(dr["CPFOWWAGE"].ToString()) * double.Parse(drCost["D_PERCENT"].ToString()) / 100;
                                    }
                                    else
                                    {
                                        // A new row is created only for a non-zero wage. A zero
                                        // wage adds no row and changes nothing.
                                        if (double.Parse(dr["CPFOWWAGE"].ToString()) != 0)
                                        {
                                            // YTD rows set neither CATEGORY nor GLCODE, so both
                                            // stay DBNull, unlike the transaction rows above.
                                            newPH = dtNew.NewRow();
                                            newPH["DIVISION"] = dr["DIVISION"].ToString();
                                            newPH["PERIOD"] = dr["PERIOD"].ToString();
                                            newPH["SECTION"] = dr["SECTION"].ToString();
                                            newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                            newPH["COMPANY"] = dr["COMPANY"].ToString();
                                            newPH["DEPARTMENT"] = drCost["DEPARTMENT"].ToString();
                                            newPH["COST_CENTRE"] = drCost["COST_CENTRE"].ToString();
                                            newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                            newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                            newPH["PAYCODE"] = "8000-CPF Ordinary Wage";
                                            newPH["AMOUNT"] = double.Parse(dr["CPFOWWAGE"].ToString()) * double.Parse(drCost["D_PERCENT"].ToString()) / 100;
                                            newPH["CYCLE"] = dr["CYCLE"].ToString();
                                            newPH["Allow_Code"] = "COFOW";
                                            newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                            dtNew.Rows.Add(newPH);
                                        }
                                    }
                                    // Additional wages follow the same find-or-add steps under
                                    // "8500-CPF Additional Wage", using CPFAWWAGE scaled by the
                                    // allocation.
                                    fil = "EMP_NO='" + dr["EMP_NO"].ToString() + "'  and PAYCODE='8500-CPF Additional Wage'  and DEPARTMENT='" + drCost["DEPARTMENT"].ToString().Replace("'", "''") + "'  and COST_CENTRE='" + drCost["COST_CENTRE"].ToString().Replace("'", "''") + "'";
                                    dr1 = dtNew.Select(fil);
                                    if (dr1.Length > 0)
                                    {
                                        DataRow drnew = dr1[0];
                                        drnew["AMOUNT"] = double.Parse(drnew["AMOUNT"].ToString()) + double.Parse(dr["CPFAWWAGE"].ToString()) * double.Parse(drCost["D_PERCENT"].ToString()) / 100;
                                    }
                                    else
                                    {
                                        if (double.Parse(dr["CPFAWWAGE"].ToString()) != 0)
                                        {
                                            newPH = dtNew.NewRow();
                                            newPH["DIVISION"] = dr["DIVISION"].ToString();
                                            newPH["PERIOD"] = dr["PERIOD"].ToString();
                                            newPH["SECTION"] = dr["SECTION"].ToString();
                                            newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                            newPH["COMPANY"] = dr["COMPANY"].ToString();
                                            newPH["DEPARTMENT"] = drCost["DEPARTMENT"].ToString();
                                            newPH["COST_CENTRE"] = drCost["COST_CENTRE"].ToString();
                                            newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                            newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                            newPH["PAYCODE"] = "8500-CPF Additional Wage";
                                            newPH["AMOUNT"] = double.Parse(dr["CPFAWWAGE"].ToString()) * double.Parse(drCost["D_PERCENT"].ToString()) / 100;
                                            newPH["CYCLE"] = dr["CYCLE"].ToString();
                                            newPH["Allow_Code"] = "CPFAW";
                                            newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                            dtNew.Rows.Add(newPH);
                                        }
                                    }
                                    // Additional wages actually paid follow them too, under
                                    // "9000-Additional Earned Wage", with ACTUAL_AW_PAID scaled by
                                    // the allocation.
                                    fil = "EMP_NO='" + dr["EMP_NO"].ToString() + "'  and PAYCODE='9000-Additional Earned Wage'  and DEPARTMENT='" + drCost["DEPARTMENT"].ToString().ToString().Replace("'", "''") + "'  and COST_CENTRE='" + drCost["COST_CENTRE"].ToString().Replace("'", "''") + "'";
                                    dr1 = dtNew.Select(fil);
                                    if (dr1.Length > 0)
                                    {
                                        DataRow drnew = dr1[0];
                                        drnew["AMOUNT"] = double.Parse(drnew["AMOUNT"].ToString()) + double.Parse(dr["ACTUAL_AW_PAID"].ToString()) * double.Parse(drCost["D_PERCENT"].ToString()) / 100;
                                    }
                                    else
                                    {
                                        if (double.Parse(dr["ACTUAL_AW_PAID"].ToString()) != 0)
                                        {
                                            newPH = dtNew.NewRow();
                                            newPH["DIVISION"] = dr["DIVISION"].ToString();
                                            newPH["PERIOD"] = dr["PERIOD"].ToString();
                                            newPH["SECTION"] = dr["SECTION"].ToString();
                                            newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                            newPH["COMPANY"] = dr["COMPANY"].ToString();
                                            newPH["DEPARTMENT"] = drCost["DEPARTMENT"].ToString();
                                            newPH["COST_CENTRE"] = drCost["COST_CENTRE"].ToString();
                                            newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                            newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                            newPH["PAYCODE"] = "9000-Additional Earned Wage";
                                            newPH["AMOUNT"] = double.Parse(dr["ACTUAL_AW_PAID"].ToString()) * double.Parse(drCost["D_PERCENT"].ToString()) / 100;
                                            newPH["CYCLE"] = dr["CYCLE"].ToString();
                                            newPH["Allow_Code"] = "ACTUAL_AW_PAID";
                                            newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                            dtNew.Rows.Add(newPH);
                                        }
                                    }
                                }

                            }
                        }
                        #endregion YTD


                    }
                }

                else
                {
                    // Unsplit branch. Every row uses the transaction's own DEPARTMENT and
                    // COSTCENTER and full amounts, with no cost-profile lookup.
                    DataTable dt = _pHtrxDAL.GetPivotTableValue(Cycle, query, reportUtil, periodlst, _dbConnect);
                    dt.TableName = "Temp";
                    bool a = true, b = true, c = true;
                    DataRow[] a1 = null;
                    a1 = dt.Select("PAYCODE = 'OT1.0C'");
                    if (a1.Length == 0) a = false;
                    a1 = dt.Select("PAYCODE = 'OT1.5C'");
                    if (a1.Length == 0) b = false;
                    a1 = dt.Select("PAYCODE = 'OT2.0C'");
                    if (a1.Length == 0) c = false;
                    
                    // Same columns as the allocated branch, but CYCLE comes after Allow_Code.
                    dtNew = new DataTable();
                    dtNew.Columns.Add("DIVISION", typeof(string));
                    dtNew.Columns.Add("PERIOD", typeof(string));
                    dtNew.Columns.Add("SECTION", typeof(string));
                    dtNew.Columns.Add("COMPANY", typeof(string));
                    dtNew.Columns.Add("DEPARTMENT", typeof(string));
                    dtNew.Columns.Add("COST_CENTRE", typeof(string));
                    dtNew.Columns.Add("OCCUPATION", typeof(string));
                    dtNew.Columns.Add("EMP_NO", typeof(string));
                    dtNew.Columns.Add("EMP_NAME", typeof(string));
                    dtNew.Columns.Add("PAYCODE", typeof(string));
                    dtNew.Columns.Add("AMOUNT", typeof(double));
                    dtNew.Columns.Add("CATEGORY", typeof(string));
                    dtNew.Columns.Add("GLCODE", typeof(string));
                    dtNew.Columns.Add("Allow_Code", typeof(string));
                    dtNew.Columns.Add("CYCLE", typeof(string));
                    dtNew.Columns.Add("NATIONAL_CODE", typeof(string));

                    DataRow newPH = null;
                    int AllowOrder = 0;
                    String EmpNo = "";
                    String headEmpCode = "";

                    Lorrerex.eSolution.ePayroll.DAL.BackPayDAL backPayDAL = new DAL.BackPayDAL();
                    // The exclusion rules are read once here too, and the same table is mutated by
                    // every ApplyBackPayExclusion call below.
                    DataTable backPayExcludeFromTab = backPayDAL.BackPay_GetGroupExcludeFrom(_dbConnect);
                    if (backPayExcludeFromTab == null && !string.IsNullOrEmpty(_dbConnect.ErrMsg))
                        return null;
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Each input row is processed under its own try. The catch below
                            // swallows any exception, so rows already added for that input stay in
                            // the table and the loop moves on to the next row.
                            try
                            {
                                DataRow dr = dt.Rows[i];
                                string payCode = dr["PAYCODE"].ToString().Trim();
                                if (i != 0)
                                {
                                    // The totals of the previous employee are adjusted once the employee
                                    // number changes; the last employee is settled after the loop. Rows must
                                    // be grouped by EMP_NO for this to see each employee once.
                                    if (EmpNo != dr["EMP_NO"].ToString().Trim())
                                        ApplyBackPayExclusion(backPayExcludeFromTab, dtNew, EmpNo);
                                }

                                EmpNo = dr["EMP_NO"].ToString().Trim();
                                if (payCode == "VOLCPF" || payCode == "HOURLY_RATE" || payCode == "NPL_AMT" || payCode == "ABSENT_AMT"
                                    || payCode == "BASICNVC" || payCode == "TOTAL_CPF" || payCode == "LATENESS_AMT" || payCode == "ANLV_YTD"
                                    || payCode == "TOTAL_NPL" || payCode == "DAILY_RATE" || payCode == "BANKAMT" || payCode == "CASHAMT"
                                    || payCode == "CHEQAMT")
                                    continue;
                                if (payCode.Length > 5 && payCode.Substring(0, 5).ToUpper() == "TOTAL" && payCode != "TOTAL_ALLOWANCE" && payCode != "TOTAL_DEDUCTION" && payCode != "OTAMT")
                                    continue;

                                // Writes one head-count row, with amount 1, for each run of rows
                                // belonging to an employee, using that employee's first kept row.
                                // Skipped rows never trigger it because this test comes after the
                                // skips.
                                if (dr["EMP_NO"].ToString().Trim() != headEmpCode)
                                {
                                    headEmpCode = dr["EMP_NO"].ToString().Trim();
                                    newPH = dtNew.NewRow();
                                    newPH["DIVISION"] = dr["DIVISION"].ToString();
                                    newPH["PERIOD"] = dr["PERIOD"].ToString();
                                    newPH["SECTION"] = dr["SECTION"].ToString();
                                    newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                    newPH["COMPANY"] = dr["COMPANY"].ToString();
                                    newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                    newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                    newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                    newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                    newPH["PAYCODE"] = "9995-Head Count";
                                    newPH["AMOUNT"] = 1;
                                    newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                    // As in the allocated branch, the head-count GL code is looked
                                    // up with the pay code of the row that triggered it, here with
                                    // an amount of 1.
                                    newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                    newPH["Allow_Code"] = "";
                                    newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                    dtNew.Rows.Add(newPH);
                                }

                                // Same AllowOrder rules as the allocated branch: fixed prefixes,
                                // ID + 2000 or ID + 4000 for known allowances, and 9000 otherwise.
                                if (payCode != "CPFEMP")
                                {
                                    if (payCode == "BASIC")
                                        AllowOrder = 1000;
                                    else if (payCode == "GROSS_WAGE")
                                        AllowOrder = 3000;
                                    else if (payCode == "NETT_WAGE")
                                        AllowOrder = 5500;
                                    else if (payCode == "CPF_WAGE")
                                        AllowOrder = 6500;
                                    else if (payCode == "SDF")
                                        AllowOrder = 7000;
                                    else if (payCode == "FWL")
                                        AllowOrder = 7500;
                                    else
                                    {
                                        _allowDAL = new AllowanceDAL();
                                        DataTable dtallow = _allowDAL.GetAllowancePivotTable(payCode, periodlst, _dbConnect);
                                        if (dtallow.Rows.Count > 0)
                                        {
                                            DataRow drallow = dtallow.Rows[0];
                                            // If IS_TAX or ID fails to parse, the per-row catch
                                            // absorbs the exception and the row is dropped. In the
                                            // allocated branch the same failure ends the method.
                                            if (int.Parse(drallow["IS_TAX"].ToString()) >= 1)
                                            {
                                                AllowOrder = int.Parse(drallow["ID"].ToString()) + 2000;
                                            }
                                            if (int.Parse(drallow["IS_TAX"].ToString()) == 0)
                                            {
                                                AllowOrder = int.Parse(drallow["ID"].ToString()) + 4000;
                                            }
                                        }
                                        else
                                        {
                                            AllowOrder = 9000;
                                        }
                                    }
                                    newPH = dtNew.NewRow();
                                    newPH["DIVISION"] = dr["DIVISION"].ToString();
                                    newPH["PERIOD"] = dr["PERIOD"].ToString();
                                    newPH["SECTION"] = dr["SECTION"].ToString();
                                    newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                    newPH["COMPANY"] = dr["COMPANY"].ToString();
                                    newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                    newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                    newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                    newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                    newPH["PAYCODE"] = AllowOrder.ToString() + "-" +_allowDAL.GetAllownceDescriptionPivotTable(payCode, periodlst, _dbConnect);
                                    newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                    // Amounts are rounded to two decimals, with midpoints rounded
                                    // away from zero, then parsed back to double. For example,
                                    // AMT_EE 10.125 becomes 10.13. SDF takes AMT_ER, and every
                                    // other code ends up with AMT_EE.
                                    if (payCode == "SDF" || payCode == "FWL")
                                        newPH["AMOUNT"] = double.Parse(Math.Round(double.Parse(dr["AMT_ER"].ToString()), 2, MidpointRounding.AwayFromZero).ToString());
                                    if (payCode != "SDF")
                                        newPH["AMOUNT"] = double.Parse(Math.Round(double.Parse(dr["AMT_EE"].ToString()), 2, MidpointRounding.AwayFromZero).ToString());
                                    newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                    newPH["Allow_Code"] = payCode;
                                    newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                    newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                    dtNew.Rows.Add(newPH);

                                    // BASIC adds working-day, GrossRate and Normal (HR) rows, each
                                    // with full values and once per input row, since this branch
                                    // has no allocation loop.
                                    if (payCode == "BASIC")
                                    {
                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        newPH["PAYCODE"] = "9990-Working Day";
                                        newPH["AMOUNT"] = double.Parse(dr["FREQUENCY"].ToString());
                                        newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                        newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                        newPH["Allow_Code"] = "";
                                        newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);

                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        newPH["PAYCODE"] = "GrossRate";
                                        newPH["AMOUNT"] = double.Parse(dr["HOURLYRATE"].ToString());
                                        newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                        newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                        newPH["Allow_Code"] = "GrossRate";
                                        newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);

                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        newPH["PAYCODE"] = "Normal (HR)";
                                        newPH["AMOUNT"] = double.Parse(dr["FREQUENCY"].ToString());
                                        newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                        newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                        newPH["Allow_Code"] = "BASIC";
                                        newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);

                                    }
                                    // Overtime-hour rows are built as in the allocated branch, but
                                    // here one is written for every input row with that code.
                                    if (payCode == "OT1.5C")
                                    {
                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        newPH["PAYCODE"] = "OTX1.5 (HR)";
                                        newPH["AMOUNT"] = double.Parse(dr["FREQUENCY"].ToString());
                                        newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                        newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                        newPH["Allow_Code"] = "OT1.5C";
                                        newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);
                                    }
                                    // OT2.0C gives "OTX2.0 (HR)" from the full FREQUENCY.
                                    if (payCode == "OT2.0C")
                                    {
                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        newPH["PAYCODE"] = "OTX2.0 (HR)";
                                        newPH["AMOUNT"] = double.Parse(dr["FREQUENCY"].ToString());
                                        newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                        newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                        newPH["Allow_Code"] = "OT2.0C";
                                        newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);
                                    }
                                    // OT1.0C again gives "PH" hours from FREQUENCY and "BasicRate"
                                    // from RATE.
                                    if (payCode == "OT1.0C")
                                    {
                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        newPH["PAYCODE"] = "PH";
                                        newPH["AMOUNT"] = double.Parse(dr["FREQUENCY"].ToString());
                                        newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                        newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                        newPH["Allow_Code"] = "OT1.0C";
                                        newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);

                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        newPH["PAYCODE"] = "BasicRate";
                                        newPH["AMOUNT"] = double.Parse(dr["RATE"].ToString());
                                        newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                        newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                        newPH["Allow_Code"] = "BasicRate";
                                        newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);

                                    }
                                    // Runs the back-pay lookup for each kept non-CPFEMP row. On
                                    // error, the employee and pay code are put in front of the
                                    // DAL's message before the method returns null.
                                    DataTable backPayTab = backPayDAL.BackPay_GetByPayCode(payCode, _dbConnect);
                                    if (backPayTab == null && !string.IsNullOrEmpty(_dbConnect.ErrMsg))
                                    {
                                        _dbConnect.ErrMsg = EmpNo + ".  " + payCode + ".  " + _dbConnect.ErrMsg;
                                        return null;
                                    }
                                    // Adds the back-pay group row with the full AMT_EE, written
                                    // for every matching input row.
                                    if (backPayTab.Rows.Count > 0)
                                    {
                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        newPH["PAYCODE"] = backPayTab.Rows[0]["GROUP"].ToString();
                                        newPH["AMOUNT"] = double.Parse(dr["AMT_EE"].ToString());
                                        newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                        newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                        newPH["Allow_Code"] = backPayTab.Rows[0]["GROUP"].ToString();
                                        newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);
                                    }

                                    //: Blank allowances
                                    if (!a)
                                    {
                                        // Adds zero-amount placeholders as in the allocated
                                        // branch, one for each kept non-CPFEMP row while the flag
                                        // is false.
                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        newPH["PAYCODE"] = "OT1.0C (HR)";
                                        newPH["AMOUNT"] = 0;
                                        newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                        newPH["GLCODE"] = "";
                                        newPH["Allow_Code"] = "OT1.0C";
                                        newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);
                                    }
                                    if (!b)
                                    {
                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        newPH["PAYCODE"] = "OT1.5C (HR)";
                                        newPH["AMOUNT"] = 0;
                                        newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                        newPH["GLCODE"] = "";
                                        newPH["Allow_Code"] = "OT1.5C";
                                        newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);
                                    }
                                    if (!c)
                                    {
                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        newPH["PAYCODE"] = "OT2.0C (HR)";
                                        newPH["AMOUNT"] = 0;
                                        newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                        newPH["GLCODE"] = "";
                                        newPH["Allow_Code"] = "OT2.0C";
                                        newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);
                                    }
                                }
                                // CPFEMP gives the employee share AMT_EE under Allow_Code CPFEMP
                                // and the employer share AMT_ER under CPFEMPER. Both are unsplit
                                // and not rounded.
                                if (payCode == "CPFEMP")
                                {
                                    newPH = dtNew.NewRow();
                                    newPH["DIVISION"] = dr["DIVISION"].ToString();
                                    newPH["PERIOD"] = dr["PERIOD"].ToString();
                                    newPH["SECTION"] = dr["SECTION"].ToString();
                                    newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                    newPH["COMPANY"] = dr["COMPANY"].ToString();
                                    newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                    newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                    newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                    newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                    newPH["PAYCODE"] = "5000-Employee CPF";
                                    newPH["AMOUNT"] = double.Parse(dr["AMT_EE"].ToString());
                                    newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                    newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                    newPH["Allow_Code"] = payCode;
                                    newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                    newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                    dtNew.Rows.Add(newPH);

                                    newPH = dtNew.NewRow();
                                    newPH["DIVISION"] = dr["DIVISION"].ToString();
                                    newPH["PERIOD"] = dr["PERIOD"].ToString();
                                    newPH["SECTION"] = dr["SECTION"].ToString();
                                    newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                    newPH["COMPANY"] = dr["COMPANY"].ToString();
                                    newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                    newPH["COST_CENTRE"] = dr["COSTCENTER"].ToString();
                                    newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                    newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                    newPH["PAYCODE"] = "6000-Employer CPF";
                                    newPH["AMOUNT"] = double.Parse(dr["AMT_ER"].ToString());
                                    newPH["CATEGORY"] = dr["CATEGORY"].ToString();
                                    newPH["GLCODE"] = _gldealDAL.GetGLCode(newPH["CATEGORY"].ToString(), Convert.ToDecimal(newPH["AMOUNT"].ToString()), payCode, _dbConnect);
                                    newPH["Allow_Code"] = "CPFEMPER";
                                    newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                    newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                    dtNew.Rows.Add(newPH);

                                }
                            }
                            catch (Exception)
                            {
                                // The failing row's index is held only in this local and is not
                                // reported. The result simply lacks the rows that were not yet
                                // added.
                                int errorCount = i;
                            }
                        }

                        // The null guard skips the final pass when no exclusion table was
                        // returned.
                        if (EmpNo != "" && backPayExcludeFromTab != null)
                            ApplyBackPayExclusion(backPayExcludeFromTab, dtNew, EmpNo);

                        #region YTD
                        // YTD merge without allocations: full amounts, with DEPARTMENT and
                        // COST_CENTRE taken from the YTD row itself.
                        YTDEmployeeDAL ytdDAL = new YTDEmployeeDAL();
                        DataTable dtytdEE = ytdDAL.GetPivotYTD(query, periodlst, _dbConnect);
                        if (dtytdEE.Rows.Count > 0)
                        {
                            for (int x = 0; x < dtytdEE.Rows.Count; x++)
                            {
                                DataRow dr = dtytdEE.Rows[x];
                                DataRow[] dr1 = dtNew.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "' and PAYCODE='CPF Ordinary Wage'");
                                if (dr1.Length > 0)
                                {
                                    DataRow drnew = dr1[0];
                                    drnew["AMOUNT"] = double.Parse(drnew["AMOUNT"].ToString()) + double.Parse(dr["CPFOWWAGE"].ToString());
                                }
                                else
                                {
                                    // A non-zero CPFOWWAGE adds an "8000-CPF Ordinary Wage" row
                                    // with the full amount and Allow_Code CPFOW. These YTD rows
                                    // also leave CATEGORY and GLCODE unset.
                                    if (double.Parse(dr["CPFOWWAGE"].ToString()) != 0)
                                    {
                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = dr["COST_CENTRE"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        newPH["PAYCODE"] = "8000-CPF Ordinary Wage";
                                        newPH["AMOUNT"] = double.Parse(dr["CPFOWWAGE"].ToString());
                                        newPH["Allow_Code"] = "CPFOW";
                                        newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);
                                    }
                                }
                                dr1 = dtNew.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "' and PAYCODE='CPF Additional Wage'");
                                if (dr1.Length > 0)
                                {
                                    DataRow drnew = dr1[0];
                                    drnew["AMOUNT"] = double.Parse(drnew["AMOUNT"].ToString()) + double.Parse(dr["CPFAWWAGE"].ToString());
                                }
                                else
                                {
                                    // A non-zero CPFAWWAGE adds an "8500-CPF Additional Wage" row
                                    // with the full amount and Allow_Code CPFAW.
                                    if (double.Parse(dr["CPFAWWAGE"].ToString()) != 0)
                                    {
                                        newPH = dtNew.NewRow();
                                        newPH["DIVISION"] = dr["DIVISION"].ToString();
                                        newPH["PERIOD"] = dr["PERIOD"].ToString();
                                        newPH["SECTION"] = dr["SECTION"].ToString();
                                        newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                        newPH["COMPANY"] = dr["COMPANY"].ToString();
                                        newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                        newPH["COST_CENTRE"] = dr["COST_CENTRE"].ToString();
                                        newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                        newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                        newPH["PAYCODE"] = "8500-CPF Additional Wage";
                                        newPH["AMOUNT"] = double.Parse(dr["CPFAWWAGE"].ToString());
                                        newPH["Allow_Code"] = "CPFAW";
                                        newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                        newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                        dtNew.Rows.Add(newPH);
                                    }
                                }
                                dr1 = dtNew.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "' and PAYCODE='Additional Earned Wage'");
                                if (dr1.Length > 0)
                                {
                                    DataRow drnew = dr1[0];
                                    drnew["AMOUNT"] = double.Parse(drnew["AMOUNT"].ToString()) + double.Parse(dr["ACTUAL_AW_PAID"].ToString());
                                }

                                // A non-zero ACTUAL_AW_PAID adds a "9000-Additional Earned Wage"
                                // row with the full amount and Allow_Code CPFAW_EN.
                                if (double.Parse(dr["ACTUAL_AW_PAID"].ToString()) != 0)
                                {
                                    newPH = dtNew.NewRow();
                                    newPH["DIVISION"] = dr["DIVISION"].ToString();
                                    newPH["PERIOD"] = dr["PERIOD"].ToString();
                                    newPH["SECTION"] = dr["SECTION"].ToString();
                                    newPH["OCCUPATION"] = dr["OCCUPATION"].ToString();
                                    newPH["COMPANY"] = dr["COMPANY"].ToString();
                                    newPH["DEPARTMENT"] = dr["DEPARTMENT"].ToString();
                                    newPH["COST_CENTRE"] = dr["COST_CENTRE"].ToString();
                                    newPH["EMP_NO"] = dr["EMP_NO"].ToString();
                                    newPH["EMP_NAME"] = dr["EMP_NAME"].ToString();
                                    newPH["PAYCODE"] = "9000-Additional Earned Wage";
                                    newPH["AMOUNT"] = double.Parse(dr["ACTUAL_AW_PAID"].ToString());
                                    newPH["Allow_Code"] = "CPFAW_EN";
                                    newPH["CYCLE"] = dr["CYCLE"].ToString().Trim();
                                    newPH["NATIONAL_CODE"] = dr["NATIONAL_CODE"].ToString();
                                    dtNew.Rows.Add(newPH);
                                }
                            }
                        }
                        #endregion YTD

                    }
                }


                // The result copies dtNew's schema without its rows and is named "PT".
                DataTable dtTemp = dtNew.Clone();
                dtTemp.TableName = "PT";
                dtTemp.Clear();

                // An empty filter selects every row, and the sort expression orders them by
                // PAYCODE. ImportRow then copies each row into dtTemp in that order. Digit-led
                // codes order by prefix, such as "1000-…", then "2012-…", then "9995-Head Count".
                // Labels such as "BasicRate", "GrossRate" or "PH" come after them.
                DataRow[] drTemp = dtNew.Select("", "PAYCODE");
                foreach (DataRow dr22 in drTemp)
                    dtTemp.ImportRow(dr22);

                // Only the sorted copy goes into the DataSet; dtNew itself is not returned.
                m_Dataset.Tables.Add(dtTemp);
            }
            catch (Exception ex)
            {
                // Exceptions not absorbed by the unsplit branch's per-row catch reach the caller
                // after the finally has run.
                throw ex;
            }
            finally
            {
                // The finally also runs on the early null returns, so the connection is closed and
                // disposed on every exit.
                _pHtrxDAL1 = null;
                _dbConnect.CloseConnection();
                _dbConnect.Dispose();
            }
            // On success the DataSet holds the single table "PT".
            return m_Dataset;
        }

        /// <summary>
        /// Subtracts the back-pay group amounts of one employee from the matching total row.
        /// Allow_Code is compared with the GROUP value of each exclude row: back-pay rows store that
        /// same GROUP as their Allow_Code, so it is their amounts that get summed. The EXCLUDEFROM
        /// cell of the shared exclude table is rewritten in place, so after the first match it holds
        /// "TOTAL_ALLOWANCE" or "TOTAL_DEDUCTION" for every later employee. The sum comes off the
        /// first matching total row only: group rows of 50 and 30 against a TOTAL_ALLOWANCE of 900
        /// leave 820.
        /// </summary>
        private static void ApplyBackPayExclusion(DataTable backPayExcludeFromTab, DataTable dtNew, string EmpNo)
        {
            // Each exclusion rule is handled on its own. An employee with no rows for a rule's
            // group is left untouched by that rule.
            foreach (DataRow drExclude in backPayExcludeFromTab.Rows)
            {
                // Matching is on EMP_NO and Allow_Code only, so every row of this employee
                // carrying the group is summed, whatever its department, cost centre or
                // allocation.
                DataRow[] drsAllow1 = dtNew.Select("EMP_NO='" + EmpNo + "' AND Allow_Code='" + drExclude["GROUP"].ToString() + "'");
                if (drsAllow1.Length > 0)
                {
                    double excludeTotalAmt = 0;
                    foreach (DataRow drAllow in drsAllow1)
                    {
                        // Amounts are summed through string round trips. A group that sums to zero
                        // still goes through the subtraction below and leaves the total unchanged.
                        excludeTotalAmt = excludeTotalAmt + Double.Parse(drAllow["Amount"].ToString());
                    }
                    // Only ALLOW and DEDUCT are mapped. Any other EXCLUDEFROM value is used as the
                    // target Allow_Code as it stands.
                    if (drExclude["EXCLUDEFROM"].ToString() == "ALLOW")
                        drExclude["EXCLUDEFROM"] = "TOTAL_ALLOWANCE";
                    else if (drExclude["EXCLUDEFROM"].ToString() == "DEDUCT")
                        drExclude["EXCLUDEFROM"] = "TOTAL_DEDUCTION";
                    DataRow[] drs = dtNew.Select("EMP_NO='" + EmpNo + "' AND Allow_Code='" + drExclude["EXCLUDEFROM"].ToString() + "'");
                    if (drs.Length > 0)
                    {
                        // Only the first matching total row is reduced. If the employee has no
                        // such row, the summed amount is not applied anywhere.
                        drs[0]["Amount"] = Double.Parse(drs[0]["Amount"].ToString()) - excludeTotalAmt;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the DAL's CPF reference table for the given parameters, using the dbConnect
        /// field rather than a local connection. A non-empty ErrMsg after the DAL call is turned
        /// into an exception.
        /// </summary>
        public DataTable GetCpfReferenceByEmpCode(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken token = MiscBAL.initsqlserverDbToken(accessTokenDB);
                // The field is overwritten unconditionally, whatever connection it held before.
                dbConnect = new DbConnect();
                // IsEncrypt is copied from the token before opening. No other method in this class
                // sets it.
                dbConnect.IsEncrypt = accessTokenDB.IsEncrypt;
                dbConnect.OpenConnection(token);
                PHtrxDAL dal = new PHtrxDAL();
                // The empty "PHtrx" table is replaced by the DAL result on the next line.
                DataTable result = new DataTable("PHtrx");
                result = dal.GetCpfReferenceByEmpCode(dbConnect, param);
                // The DAL reports failure through ErrMsg. Here the message becomes an Exception,
                // and the catch closes the connection and passes it on.
                if (!string.IsNullOrEmpty(dbConnect.ErrMsg))
                {
                    throw new Exception(dbConnect.ErrMsg);
                }
                // The connection is closed but not disposed, and the field still refers to it. A
                // later Get on this instance therefore finds the field non-null and does not open
                // a connection of its own.
                dbConnect.CloseConnection();
                return result;
            }
            catch
            {
                dbConnect.CloseConnection();
                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        #region [GL Generations]

        /// <summary>
        /// Returns a DataSet holding the single table from PHtrxDAL.Open for glMini. glMini is
        /// validated only after any connection has been opened, so a validation failure still
        /// passes through the finally.
        /// </summary>
        public DataSet Get(GLMini glMini, AccessToken accessToken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accessToken);
            bool isNewConnection = false;
            DataSet result = new DataSet();
            try
            {
                // A connection already in the field, such as one left by GetCpfReferenceByEmpCode,
                // is used as it is, open or not. isNewConnection records that this call created
                // the connection.
                if (dbConnect == null)
                {
                    isNewConnection = true;
                    dbConnect = new DbConnect();
                    dbConnect.OpenConnection(token);
                }

                //check null
                if (Object.ReferenceEquals(glMini, null))
                {
                    // Thrown after the connection is set up, so a connection this call opened is
                    // still closed in the finally.
                    throw new ArgumentNullException("Null object referenced. Please consult system support team or administrator.\n");
                }

                PHtrxDAL dal = new PHtrxDAL();
                string msgError = "";
                // Only empty strings are rejected, and a null EmpNo or Period passes these tests.
                // With both empty, msgError is "(Employee ID) (Period) ", and it goes to
                // ArgumentException as the parameter name.
                if (glMini.EmpNo == "") msgError += "(Employee ID) ";
                if (glMini.Period == string.Empty) msgError += "(Period) ";
                if (msgError != "") throw new System.ArgumentException("Parameter value cannot be empty", msgError);
                // dal.Open receives the connection and glMini directly, with no further checks
                // here.
                result.Tables.Add(dal.Open(dbConnect, glMini));
                return result;

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                //close connection if not in transaction
                if (isNewConnection)
                {
                    // Clearing the field lets the next Get on this instance open a fresh
                    // connection instead of reusing a closed one.
                    dbConnect.CloseConnection();
                    dbConnect = null;
                }
            }
        }

        #endregion
    }
}
