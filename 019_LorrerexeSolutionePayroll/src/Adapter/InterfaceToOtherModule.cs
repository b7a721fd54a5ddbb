/*
 * Connects other modules to the payroll tables through one DbConnect that each public entry point
 * opens, passes by ref through its query helpers, and closes. The annual-increment path loads
 * career, salary-range and no-pay-leave data for every employee in a grid in one batch each. It
 * then either computes new salaries into the grid rows or writes rows already computed into the
 * career, employee, service and cost-centre tables. The recruit path turns an applicant into a
 * full employee record with progression, employment, bank and address data and hands it to an
 * employee service client. A third path rebuilds monthly service rows from career rows for a list
 * of career IDs, while the instance field param holds the parameters of whichever query is being
 * built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using System.Configuration;
using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Bank = Lorrerex.eSolution.ePayroll.BO.Bank;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// Holds no per-call data apart from param; each entry point creates and opens its own
    /// connection, so a caller needs nothing beyond the constructor before calling one.
    /// </summary>
    public class InterfaceToOtherModule
    {
        /// <summary>
        /// Parameter dictionary for the statement currently being built; each helper assigns a
        /// fresh dictionary before executing, and the query helpers reset it to null when they
        /// finish.
        /// </summary>
        Dictionary<string, object> param;
        public InterfaceToOtherModule()
        {
        }
        /// <summary>
        /// Fills a DbToken from the arguments and opens dbconn with it; the caller passes a new
        /// DbConnect and later hands the same instance to CloseDB. The parameter prefix is set to
        /// "@", the prefix the SQL text in this class is written with before each Replace maps "@"
        /// to dbconn.ParamSyntax.
        /// </summary>
        protected void OpenDB(ref DbConnect dbconn, string sServer, string sDatabase, string sUser, string sId)
        {
            DbToken token = new DbToken();
            token.Server = sServer;
            token.Database = sDatabase;
            token.User = sUser;
            token.Id = sId;
            token.DbSource = 1;
            token.PromptDebugInfo = "";
            // An absent DebugFilePath app setting yields an empty path instead of dereferencing a
            // null setting.
            token.DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"] != null ? ConfigurationManager.AppSettings["DebugFilePath"].ToString() : "";
            token.ParamSyntax = "@";
            dbconn.OpenConnection(token);
        }
        /// <summary>
        /// Accepts a null connection, so a finally block can call it even when no DbConnect was
        /// ever created, as in ProcessRecruit when validation returns before the connection is
        /// built.
        /// </summary>
        protected void CloseDB(ref DbConnect dbconn)
        {
            if (dbconn != null)
                dbconn.CloseConnection();
        }
        #region AnnualIncrement

        /// <summary>
        /// Runs one batch over the grid in ds.Tables[0]. IsComputeOrSubmit "C" computes new
        /// salaries into each row and "S" persists rows already computed. Any other value only
        /// loads career data and returns the grid with its changes accepted. The grid needs an
        /// EMP_NO column plus the columns that ComputeSalaryByfactor or ProcessSubmit read and
        /// write. Results come back in the same DataSet instance, with per-row status in IS_PROCEED
        /// and PROCEED_RESULT.
        /// </summary>
        public DataSet ProcessAnnualIncrement(
                string ServerName,
                string DbName,
                string UserID,
                string Pw,
                int AppraisalYear,
                string Period,
                string Cycle,
                string IsComputeOrSubmit,
                DataSet ds)
        {
            // A null DataSet, or one with no tables, is handed straight back without opening a
            // connection.
            if (ds == null || ds.Tables.Count == 0)
                return ds;
            DataTable dtGridFix = new DataTable();
            dtGridFix = ds.Tables[0];
            DbConnect dbconn = new DbConnect();
            // The appraisal window runs from 1 July of AppraisalYear to 30 June of the following
            // year, 365 or 366 days counted inclusively; it bounds the no-pay-leave query below.
            DateTime AppStartDate = Convert.ToDateTime(AppraisalYear.ToString() + "-07-01");
            DateTime AppEndDate = Convert.ToDateTime((AppraisalYear + 1).ToString() + "-06-30");
            string EmpNoAll = string.Empty, SalaryRangeAll = string.Empty;
            DataTable dtEmp = new DataTable();
            DataTable dtFteSalary = new DataTable();
            DataTable dtSalRange = new DataTable();
            DataTable dtCalendar = new DataTable();
            DataTable dtLeave = new DataTable();
            DataTable dtCostCenter = new DataTable();
            DataTable dtServ = new DataTable();
            // One connection serves the whole batch; every helper receives it by ref and runs its
            // statement against dbconn.dbTrans.
            OpenDB(ref dbconn, ServerName, DbName, UserID, Pw);
            System.Data.DataColumn colDistinct = new System.Data.DataColumn("EMP_NO");
            // Builds the body of a SQL IN list: each trimmed employee number has its single quotes
            // doubled, and the numbers are joined by ',' so that wrapping the result in ('...')
            // gives ('E1','E2','E3'). Every batch helper below receives this same string, so each
            // table is read once for the whole grid instead of once per row. A null EMP_NO in any
            // grid row throws here, before any per-row work starts.
            EmpNoAll = string.Join("','", dtGridFix.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
            // The latest career row per employee is needed in both modes: compute reads its salary
            // and hour fields, and submit takes current organisation values from it.
            dtFteSalary = GetAllFteSalaryByEmpNo(ref dbconn, EmpNoAll);
            // Compute mode also needs hire dates, all salary ranges and the approved no-pay leave
            // inside the appraisal window.
            if (IsComputeOrSubmit == "C")
            {
                dtEmp = GetAllEmployeeInfoByEmpNo(ref dbconn, EmpNoAll);
                dtSalRange = GetAllSalaryRange(ref dbconn);
                dtLeave = GetAllNumberOfNPLByPeriod(ref dbconn, EmpNoAll, AppStartDate, AppEndDate);
            }
            // Submit mode needs the existing monthly service rows and cost-centre rows so that
            // ProcessSubmit can rewrite them from the pay-effective period onward.
            if (IsComputeOrSubmit == "S")
            {
                dtServ = LoadEmpServByEmpNoAll( ref dbconn,EmpNoAll);
                dtCostCenter = LoadCostCenterByEmpNoAll(ref dbconn,EmpNoAll);
            }
            foreach(DataRow dr in dtGridFix.Rows)
            {
                if (IsComputeOrSubmit == "C")
                {
                    // Errors inside the computation are caught per row and recorded on that row,
                    // so one failing employee does not stop the rest of the batch.
                    ComputeSalaryByfactor(AppraisalYear, dr, dtEmp,dtFteSalary,dtSalRange, dtLeave);
                }
                if (IsComputeOrSubmit == "S")
                {
                    // Matches on trimmed employee numbers on both sides; a grid row with no career
                    // row is skipped in submit mode and left untouched.
                    DataRow drCur = dtFteSalary.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == dr["EMP_NO"].ToString().Trim());
                    // DataTable.Select filters the preloaded batch tables in memory, so no further
                    // database reads happen per row. The service query right-trims EMP_NO, which
                    // lets this equality against a trimmed value match.
                    DataRow[] dtServByNo = dtServ.Select("EMP_NO = '"+ dr["EMP_NO"].ToString().Trim() + "'");
                    DataRow[] dtCostCenByNo = dtCostCenter.Select("EMPCODE = '" + dr["EMP_NO"].ToString().Trim()+ "'");
                    // ProcessSubmit marks the row and then rethrows on failure, so a failing
                    // submit ends this loop and the exception reaches the caller.
                    if (drCur != null)
                        ProcessSubmit(ref dbconn, dr, drCur, dtServByNo, dtCostCenByNo);
                }
            }
            // Commits the per-row edits made above, so every returned row reports RowState
            // Unchanged.
            dtGridFix.AcceptChanges();
            CloseDB(ref dbconn);
            dtEmp.Dispose();
            dtFteSalary.Dispose();
            dtSalRange.Dispose();
            dtLeave.Dispose();
            dtServ.Dispose();
            dtCostCenter.Dispose();
            return ds;
        }
        /// <summary>
        /// Compute The New Salary according to factor column 
        /// </summary>
        /// <param name="AppraisalYear"> Salary Appraisal Year</param>
        /// <param name="dr"> contain Adjustment,Exceptional Performance Factor,Employee Input Amount , Employee No</param>
        public void ComputeSalaryByfactor(int AppraisalYear, DataRow dr,DataTable dtEmp,DataTable dtEmpPros,DataTable dtSalRange,DataTable dtNpl)
        {
            // strProceedResult is a running trace of the steps reached and the values used. It is
            // written to PROCEED_RESULT only when an exception ends the computation, so the
            // failing step can be read from the row.
            string strProceedResult = string.Empty;
            List<double> CurrentLIst = new List<double>();
            // Computes one grid row. A pro-rated increment factor is built from days served and
            // no-pay leave and applied to the latest full-time-equivalent salary, which is capped
            // at the range maximum. A flat user amount is added, and the result is scaled by
            // part-time hours. Any exception, including a failed lookup, lands in the catch below
            // with IS_PROCEED set to "0".
            try
            {
                #region Variable_Declaration
                string EmpNo = string.Empty;
                Decimal IncAdj, ExpFactor, InputAmt, HireProlateFactor;
                #endregion
                strProceedResult = "Bebore Retrieve";
                strProceedResult += "\r\nTotal Emp: " + dtEmp.Rows.Count.ToString();
                strProceedResult += "\r\nTotal Career: " + dtEmpPros.Rows.Count.ToString();
                strProceedResult += "\r\nTotal Npl:" + dtNpl.Rows.Count.ToString();
                strProceedResult += "\r\nTotal Salaray Rate:" + dtSalRange.Rows.Count.ToString();
                #region Get_Data_From_Row
                EmpNo = dr["EMP_NO"].ToString().Trim();
                // INC_FACTOR and ADJ_INC_FACTOR are later summed into the increment rate D; a
                // blank cell counts as 0 instead of failing Convert.
                IncAdj = dr["INC_FACTOR"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(dr["INC_FACTOR"]);
                ExpFactor = dr["ADJ_INC_FACTOR"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(dr["ADJ_INC_FACTOR"]);
                // INC_INPUT_AMOUNT is a flat amount added after the factor-based salary and before
                // the final cap.
                InputAmt = dr["INC_INPUT_AMOUNT"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(dr["INC_INPUT_AMOUNT"]);
                #endregion
                #region Variable_Declaration
                Decimal dMaxSal_local = 0, dMinSal_local = 0;
                string isMax_local = "0";
                Decimal A_local = 0, B_local = 0, C_local = 0, D_local = 0;
                DateTime startAppDate_local = DateTime.ParseExact(AppraisalYear.ToString() + "0101", "yyyyMMdd",
                                      System.Globalization.CultureInfo.InvariantCulture);
                // The same July-to-June window as in ProcessAnnualIncrement, recomputed from
                // AppraisalYear. It has to match the window the leave batch was loaded with, or
                // leave outside the loaded range is simply absent from B.
                DateTime dtStartEff_local = Convert.ToDateTime(AppraisalYear.ToString() + "-07-01");
                DateTime dtEndEff_local = Convert.ToDateTime((AppraisalYear + 1).ToString() + "-06-30");
                #endregion
                #region Get_Emp
                strProceedResult += "\r\nBefore Get Employee.";
                // Both lookups return null when the employee is missing from the batch tables;
                // indexing the null row afterwards throws, and the catch marks the row as not
                // proceeded.
                DataRow drEmpInfo_local = dtEmp.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == EmpNo);
                DateTime HiredDate_local = Convert.ToDateTime(drEmpInfo_local["HIRED_DATE"]);
                DataRow drCarrPros_local = dtEmpPros.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == EmpNo);
                // A proposed NEW_SALARY_RANGE takes precedence, and the employee's current
                // EMP_SALARY_RANGE is the fallback when none is proposed.
                string SalRange_local = dr["NEW_SALARY_RANGE"].ToString().Trim();
                if (SalRange_local == string.Empty)
                    SalRange_local = dr["EMP_SALARY_RANGE"].ToString().Trim();
                // Looks the range code up in the preloaded salary ranges; blank MAXSAL or MINSAL
                // cells read as 0.
                DataRow dtSalLocal = dtSalRange.AsEnumerable().FirstOrDefault(x => x["CODE"].ToString().Trim() == SalRange_local);
                if (dtSalLocal != null)
                {
                    dMaxSal_local = dtSalLocal["MAXSAL"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(dtSalLocal["MAXSAL"]);
                    dMinSal_local = dtSalLocal["MINSAL"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(dtSalLocal["MINSAL"]);
                }
                strProceedResult += "\r\nSalary Range: " + SalRange_local;
                strProceedResult += "\r\nMax Salary: " + dMaxSal_local.ToString();
                strProceedResult += "\r\nMin Salary: " + dMinSal_local.ToString();
                #endregion
                #region Logic
                Decimal NewSal = 0, NewSal2 = 0, NewSal4 = 0;
                strProceedResult += "\r\nIncrement Start. AppDate " + startAppDate_local.ToString() + " , Hired Date: " + HiredDate_local.ToString();
                // Employees hired on or after the window start are pro-rated from their hire date,
                // and everyone else counts the whole window. In both branches C is the full window
                // length, D is the sum of the two factors, and B sums approved no-pay-leave DAY
                // values dated inside the counted span.
                if (HiredDate_local >= dtStartEff_local)
                {
                    // For a mid-window joiner, only leave dated from the hire date to the window
                    // end is deducted, matching the shorter span counted in A.
                    DataRow[] drNplLocalByHire = dtNpl.Select("EMPCODE = '" + EmpNo + "' AND DATE >= '" + HiredDate_local.ToString("yyyy-MM-dd") + "' AND DATE <= '" + dtEndEff_local.ToString("yyyy-MM-dd") + "'");
                    // GetCalendarDay counts both ends, so a hire date of 1 January gives A = 181
                    // days to 30 June in a non-leap year.
                    A_local = GetCalendarDay(HiredDate_local, dtEndEff_local);
                    if (drNplLocalByHire != null && drNplLocalByHire.Count() > 0)
                    {
                        // CopyToDataTable followed by Compute sums the DAY column over the matched
                        // rows; with no match B stays 0.
                        B_local = Convert.ToDecimal(drNplLocalByHire.CopyToDataTable().Compute("Sum([DAY])", ""));
                    }
                    C_local = GetCalendarDay(dtStartEff_local, dtEndEff_local);
                    D_local = IncAdj + ExpFactor;
                }
                else
                {
                    DataRow[] drNplLocalByHire = dtNpl.Select("EMPCODE = '" + EmpNo + "' AND DATE >= '" + dtStartEff_local.ToString("yyyy-MM-dd") + "' AND DATE <= '" + dtEndEff_local.ToString("yyyy-MM-dd") + "'");
                    A_local = GetCalendarDay(dtStartEff_local, dtEndEff_local);
                    if (drNplLocalByHire != null && drNplLocalByHire.Count() > 0)
                    {
                        B_local = Convert.ToDecimal(drNplLocalByHire.CopyToDataTable().Compute("Sum([DAY])", ""));
                    }
                    C_local = GetCalendarDay(dtStartEff_local, dtEndEff_local);
                    D_local = IncAdj + ExpFactor;
                }
                // Worked example: a full 365-day window (A = C = 365), 5 days of no-pay leave (B =
                // 5) and factors 0.03 + 0.02 (D = 0.05) give 360 / 365 * 0.05 = 0.049315..., which
                // FltRoundWithHelper rounds to 0.0493. A mid-year joiner with A = 181 and no leave
                // gets 181 / 365 * 0.05, about 0.0248.
                HireProlateFactor = (A_local - B_local) / C_local * D_local;
                HireProlateFactor = FltRoundWithHelper(HireProlateFactor, 4);
                strProceedResult += "\r\nA:" + A_local.ToString() + " B:" + B_local.ToString() + " C:" + C_local.ToString() + " D:" + D_local.ToString()+ " FTE New Slary =" + drCarrPros_local["FTE_NEW_SAL"].ToString().Trim();
                strProceedResult += "\r\nBefore Full Time";

                if (drCarrPros_local != null)
                {
                    if (drCarrPros_local["FTE_NEW_SAL"].ToString().Trim() == string.Empty)
                        drCarrPros_local["FTE_NEW_SAL"] = 0;
                    A_local = Convert.ToDecimal(drCarrPros_local["FTE_NEW_SAL"]);
                    B_local = HireProlateFactor;
                    // Applies the factor to the latest full-time-equivalent salary, e.g. 3000 *
                    // (0.0493 + 1) = 3147.90. A blank FTE_NEW_SAL is first written back as 0 on
                    // the career row, which makes the salary 0.
                    NewSal = A_local * (B_local + 1);
                    // Reaching or passing the range maximum clamps the salary to it and sets the
                    // MAX_SALARY flag to "1".
                    if (NewSal >= dMaxSal_local)
                    {
                        NewSal = dMaxSal_local;
                        isMax_local = "1";
                    }
                }
                strProceedResult += "\r\nFull Time New Salary: " + NewSal.ToString() + " , Is Max Capped: " + isMax_local;
                strProceedResult += "\r\nBefore Final";
                A_local = NewSal;
                B_local = InputAmt;
                // The user's flat amount is added after the factor step: 3147.90 + 100 = 3247.90.
                // A cap here gives flag "2", or "3" when the factor step was already capped, so
                // the flag shows which steps hit the maximum.
                NewSal2 = A_local + B_local;
                if (NewSal2 >= dMaxSal_local)
                {
                    NewSal2 = dMaxSal_local;
                    if (isMax_local == "1")
                        isMax_local = "3";
                    else isMax_local = "2";
                }
                strProceedResult += "\r\nFull Time New Salary with Increment Amount by User: " + NewSal.ToString() + " , Is Max Capped: " + isMax_local;
                // Cuts to two decimals and then rounds up to a whole unit: 3247.909 becomes
                // 3247.90 and then 3248.
                NewSal2 = Math.Ceiling(Truncate(NewSal2, 2));
                // Part-time and full-time hour figures from the career row; a blank cell reads as
                // 0.
                decimal FTE_PT_HR = drCarrPros_local["FTE_PT_HR"].ToString() != string.Empty ? Convert.ToDecimal(drCarrPros_local["FTE_PT_HR"]) : 0;
                decimal FTE_FT_HR = drCarrPros_local["FTE_FT_HR"].ToString() != string.Empty ? Convert.ToDecimal(drCarrPros_local["FTE_FT_HR"]) : 0;
                if (drCarrPros_local != null)
                {
                    A_local = NewSal2;
                    B_local = FTE_PT_HR;
                    C_local = FTE_FT_HR;
                    // Without both hour figures the full-time salary is used unchanged. Otherwise
                    // it is scaled by the hour ratio, e.g. 3248 * (20 / 40) = 1624, and then
                    // rounded up.
                    if (B_local == 0 || C_local == 0)
                        NewSal4 = A_local;
                    else
                        NewSal4 = A_local * (B_local / C_local);
                }
                NewSal4 = Math.Ceiling(NewSal4);
                strProceedResult += "\r\nBefore update DataRow";
                // NEW_SALARY and OLD_SALARY both start at the current payable salary. When no
                // employment type is recorded, the increment below therefore works out to 0 and
                // the salary stays as it is.
                dr["NEW_SALARY"] = drCarrPros_local["NEW_SALARY"];
                dr["OLD_SALARY"] = drCarrPros_local["NEW_SALARY"];
                // The latest full-time-equivalent salary becomes the old value and the capped,
                // rounded figure the new one; ProcessSubmit later reads these same grid columns.
                dr["FTE_OLD_SAL"] = drCarrPros_local["FTE_NEW_SAL"];
                // Stores the factor-step salary before the user amount, rounded to two places,
                // next to the final figure.
                dr["FULL_NEW_SALARY"] = FltRoundWithHelper(NewSal, 2);
                dr["FINAL_FULL_NEW_SALARY"] = NewSal2;
                dr["FTE_NEW_SAL"] = NewSal2;
                dr["MAX_SALARY"] = isMax_local;
                dr["INCREMENT_AMT"] = InputAmt;
                // Records the rounded factor, so the grid carries the rate actually applied.
                dr["PRORATE_INC_FACTOR"] = HireProlateFactor;
                dr["FULL_CURRENT_SALARY"] = drCarrPros_local["FTE_NEW_SAL"];
                dr["CURRENT_SALARY"] = drCarrPros_local["NEW_SALARY"];

                string sEmpType = drCarrPros_local["FTE_EMP_TYPE"].ToString().Trim();
                string sType = drCarrPros_local["FTE_INC_TYPE"].ToString().Trim();
                // OldSalary is the previous full-time-equivalent salary just copied into
                // FTE_OLD_SAL; a blank cell reads as 0.
                decimal OldSalary = dr["FTE_OLD_SAL"].ToString() != string.Empty ? Convert.ToDecimal(dr["FTE_OLD_SAL"]) : 0;
                dr["FTE_INC_AMT"] = 0;
                // An empty increment type defaults to "A", which, like every value other than "P",
                // takes the absolute-difference branch below.
                if (sType == string.Empty)
                {
                    sType = "A";
                }
                if (sEmpType != string.Empty)
                {
                    // Type "P" stores the change as a percentage of the old full-time-equivalent
                    // salary, e.g. (3248 - 3000) / 3000 * 100 = 8.27, while any other type stores
                    // the difference, 248. An old salary of 0 under "P" throws
                    // DivideByZeroException, which the catch records on the row.
                    if (sType == "P")
                        dr["FTE_INC_AMT"] = ((NewSal2 - OldSalary) / OldSalary) * 100;
                    else
                        dr["FTE_INC_AMT"] = (NewSal2 - OldSalary);
                    // Employment type "F" takes the full-time figure as the payable salary, and
                    // every other non-empty type takes the hour-scaled figure.
                    if (sEmpType == "F")
                        dr["NEW_SALARY"] = NewSal2;
                    else
                        dr["NEW_SALARY"] = NewSal4;
                    // INCREMENT_AMT is recomputed from the payable salaries and replaces the user
                    // amount written above; with old 1500 and new 1624 it becomes 124.
                    dr["INCREMENT_AMT"] = Convert.ToDecimal(dr["NEW_SALARY"]) - Convert.ToDecimal(dr["OLD_SALARY"]);
                }
                else
                {
                    dr["FTE_INC_AMT"] = 0;
                    dr["INCREMENT_AMT"] = Convert.ToDecimal(dr["NEW_SALARY"]) - Convert.ToDecimal(dr["OLD_SALARY"]);
                }             
                // IS_PROCEED "1" marks the row as computed; ProcessSubmit sets the same flag
                // before its own work.
                dr["IS_PROCEED"] = "1";
                #endregion
            }
            catch (Exception ex)
            {
                // The exception text comes first and the trace follows, so the last trace line
                // shows the step that had been reached.
                dr["PROCEED_RESULT"] = ex.Message + "\r\n" + strProceedResult;
                dr["IS_PROCEED"] = "0";
            }
        }
        /// <summary>
        /// Inclusive day count between two dates: the same day gives 1, and the July-to-June window
        /// gives 365, or 366 when it spans 29 February. Convert.ToInt32 rounds TotalDays, so
        /// time-of-day parts round to the nearest whole day.
        /// </summary>
        private Int32 GetCalendarDay(DateTime FromDate, DateTime ToDate)
        {
            return Convert.ToInt32(((TimeSpan)(ToDate - FromDate)).TotalDays) + 1;
        }
        /// <summary>
        /// Reads hire dates for the batch, where EmpNo is the pre-quoted IN-list body built by
        /// ProcessAnnualIncrement. As in every query helper here, a non-empty dbconn.ErrMsg after
        /// the call is treated as failure and raised as an exception.
        /// </summary>
        private DataTable GetAllEmployeeInfoByEmpNo(ref DbConnect dbconn, string EmpNo)
        {
            DataTable dtLocal = new DataTable();
            string strsql = "SELECT EMP_NO,HIRED_DATE FROM EMPLOYEE WHERE EMP_NO IN ('" + EmpNo + "')";
            try
            {
                dbconn.FillTable(strsql, dbconn.dbTrans, ref dtLocal);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dtLocal;
        }
        /// <summary>
        /// Returns approved leave rows with code NPL whose DATE lies between the two bounds, both
        /// ends included as SQL BETWEEN does, for every employee in the list. The dates are bound
        /// as parameters, and the employee list is placed in the text.
        /// </summary>
        private DataTable GetAllNumberOfNPLByPeriod(ref DbConnect dbconn, string EmpNo, DateTime AppStartDate, DateTime AppEndDate)
        {
            DataTable dtLocal = new DataTable();
            string strsql = "SELECT [DAY],[DATE],EMPCODE FROM LEAV_TRX WHERE LEAVE_CODE ='NPL' AND [DATE] BETWEEN @FROMDATE AND @TODATE AND APPROVED = 'Y' AND EMPCODE IN ('" + EmpNo + "') ";
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "FROMDATE", AppStartDate }, { dbconn.ParamSyntax + "TODATE", AppEndDate } };
            try
            {
                strsql = strsql.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(strsql, dbconn.dbTrans, ref dtLocal, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dtLocal;
        }
        /// <summary>
        /// A CTE numbers each employee's EMP_PROS rows newest first by PAY_EFFECTIVE_DATE, with the
        /// higher CAREERID winning a tie, and keeps only row 1. The result has at most one row per
        /// employee: the latest career record with all its columns.
        /// </summary>
        private DataTable GetAllFteSalaryByEmpNo(ref DbConnect dbconn,string EmpNo)
        {
            string strsql = @";WITH cte AS 
 (  
    SELECT *, 
          ROW_NUMBER() OVER (PARTITION BY EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC) AS rn 
    FROM EMP_PROS 
    WHERE EMP_NO IN ('" + EmpNo + @"') 
 ) 
 SELECT * 
 FROM cte 
 WHERE rn = 1 ";
            DataTable dtLocal = new DataTable();
            strsql = strsql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(strsql, dbconn.dbTrans, ref dtLocal);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dtLocal;
        }
        /// <summary>
        /// Loads every salary-range code with its maximum and minimum; ComputeSalaryByfactor looks
        /// codes up in this table in memory.
        /// </summary>
        private DataTable GetAllSalaryRange(ref DbConnect dbconn)
        {
            string strsql = "SELECT CODE,MAXSAL,MINSAL FROM CODE WHERE CATEGORY='SAL'";
            DataTable dtLocal = new DataTable();
            try
            {
                dbconn.FillTable(strsql, dbconn.dbTrans, ref dtLocal);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtLocal;
        }
        /// <summary>
        /// Persists one computed grid row. It inserts a new EMP_PROS career row and updates the
        /// EMPLOYEE master. It then rewrites the employee's EMPSERV rows from the pay-effective
        /// month onward and, when the grid row carries a department or cost centre, the COSTCTR
        /// rows too. drCurrent is the latest career row and supplies any value the grid row leaves
        /// blank.
        /// </summary>
        protected void ProcessSubmit(ref DbConnect dbconn, DataRow drAppraisal, DataRow drCurrent, DataRow[] drEmpservRows, DataRow[] drCost)
        {
            // Set before the work starts; only the catch turns it back to "0".
            drAppraisal["IS_PROCEED"] = "1";
            try
            {
                #region EmployeeProgression
                Employee emp = new Employee();
                emp.No = drCurrent["EMP_NO"].ToString();                
                // Each organisation field takes the proposed NEW_ value when it is non-blank and
                // otherwise falls back to the current career value. The new career row, the
                // employee master and the service rows all receive these same merged values.
                emp.Category.Value = drAppraisal["NEW_CATEGORY"].ToString().Trim() == string.Empty ? drCurrent["CATEGORY"].ToString() : drAppraisal["NEW_CATEGORY"].ToString();
                emp.Company.Code = drAppraisal["NEW_COMPANY"].ToString().Trim() == string.Empty ? drCurrent["COMPANYCODE"].ToString() : drAppraisal["NEW_COMPANY"].ToString();
                emp.CostCenter.Value = drAppraisal["NEW_COST_CENTRE"].ToString().Trim() == string.Empty ? drCurrent["COST_CENTRE"].ToString() : drAppraisal["NEW_COST_CENTRE"].ToString();
                emp.Department.Value = drAppraisal["NEW_DEPARTMENT"].ToString().Trim() == string.Empty ? drCurrent["DEPARTMENT"].ToString() : drAppraisal["NEW_DEPARTMENT"].ToString();
                emp.Division.Value = drAppraisal["NEW_DIVISION"].ToString().Trim() == string.Empty ? drCurrent["DIVISION"].ToString() : drAppraisal["NEW_DIVISION"].ToString();
                emp.JobGrade.Value = drAppraisal["NEW_JOBGRADE"].ToString().Trim() == string.Empty ? drCurrent["JOBGRADE"].ToString() : drAppraisal["NEW_JOBGRADE"].ToString();
                emp.Occupation.Value = drAppraisal["NEW_OCCUPATION"].ToString().Trim() == string.Empty ? drCurrent["OCCUPATION"].ToString() : drAppraisal["NEW_OCCUPATION"].ToString();
                emp.Section.Value = drAppraisal["NEW_SECTION"].ToString().Trim() == string.Empty ? drCurrent["SECTION"].ToString() : drAppraisal["NEW_SECTION"].ToString();
                // The grade always comes from FINAL_FGRADE, with no fallback to the current value.
                emp.Grade.Value = drAppraisal["FINAL_FGRADE"].ToString();
                string SalRange= drAppraisal["NEW_SALARY_RANGE"].ToString().Trim();
                if (SalRange == string.Empty)
                    SalRange = drAppraisal["SALARY_RANGE"].ToString().Trim();
                emp.SalaryRange = SalRange;
                emp.Classification.Value = drCurrent["CLASSIFICATION_CODE"].ToString();
                EmployeeProgression objCarPros = new EmployeeProgression(emp);
                // This customize-company value is the literal the later checks compare against, so
                // setting it here makes the FTE column block part of the insert.
                objCarPros.Employee.Esetup0.Customize_Company = "ZENNETOR";
                objCarPros.Employee.No = emp.No;               
                // The progression code, salaries, FTE amounts and dates come from the grid row as
                // ComputeSalaryByfactor left it; Convert throws on a blank salary or date cell,
                // and the catch records that.
                objCarPros.Code = drAppraisal["PROS_TYPE"].ToString().Trim();
                objCarPros.Newslary = Convert.ToDouble(drAppraisal["NEW_SALARY"]);
                objCarPros.Oldsalary = Convert.ToDouble(drAppraisal["OLD_SALARY"]);
                objCarPros.Incrementsalary = Convert.ToDouble(drAppraisal["INCREMENT_AMT"]);
                objCarPros.FTE_OLD_SAL = Convert.ToDecimal(drAppraisal["FTE_OLD_SAL"]);
                objCarPros.FTE_NEW_SAL = Convert.ToDecimal(drAppraisal["FTE_NEW_SAL"]);
                objCarPros.FTE_INC_AMT = Convert.ToDecimal(drAppraisal["FTE_INC_AMT"]);
                objCarPros.ProgressionDate = Convert.ToDateTime(drAppraisal["PROGRESSION_DATE"]);
                objCarPros.PayeffectiveDate = Convert.ToDateTime(drAppraisal["INC_EFFECTIVE_DATE"]);
                objCarPros.Remark = drAppraisal["PROS_REMARK"].ToString();
                objCarPros.CreationDate = DateTime.Now;
                objCarPros.LastupdateDate = DateTime.Now;
                objCarPros.SalaryType.Value = drCurrent["SALTYPE"].ToString();
                objCarPros.SalarRange.Value = SalRange;
                objCarPros.Percent = 100;
                objCarPros.Isdelete = "0";
                objCarPros.Employee.PayGroup.Code = drCurrent["PAY_GROUP"].ToString();
                // The NVC-related figures are carried over from the current career row, with
                // blanks read as 0.
                objCarPros.Mvc.nvc = string.IsNullOrEmpty(drCurrent["NVC"].ToString()) ? 0 : Convert.ToDouble(drCurrent["NVC"]);
                objCarPros.Mvc.nvcaccum = string.IsNullOrEmpty(drCurrent["NVCACCUM"].ToString()) ? 0 : Convert.ToDouble(drCurrent["NVCACCUM"]);
                objCarPros.Mvc.nvcpercent = string.IsNullOrEmpty(drCurrent["NVCPERCENT"].ToString()) ? 0 : Convert.ToDouble(drCurrent["NVCPERCENT"]);
                objCarPros.Mvc.annualIncPer = string.IsNullOrEmpty(drCurrent["AIPERCENT"].ToString()) ? 0 : Convert.ToDouble(drCurrent["AIPERCENT"]);
                objCarPros.Mvc.annualAmt = string.IsNullOrEmpty(drCurrent["ANNUALINC"].ToString()) ? 0 : Convert.ToDouble(drCurrent["ANNUALINC"]);
                objCarPros.Mvc.nvcmax = string.IsNullOrEmpty(drCurrent["NVCMAX"].ToString()) ? 0 : Convert.ToDouble(drCurrent["NVCMAX"]);
                string sEmpType = drCurrent["FTE_EMP_TYPE"].ToString().Trim();
                string sType = drCurrent["FTE_INC_TYPE"].ToString().Trim();
                objCarPros.FTE_EMP_TYPE = sEmpType;
                objCarPros.FTE_INC_TYPE = sType;
                // When an employment type exists but no increment type, "A" is stored, matching
                // the default applied during computation.
                if (sEmpType != string.Empty)
                {
                    if (sType == string.Empty)
                        objCarPros.FTE_INC_TYPE = "A";
                }
                objCarPros.FTE_PT_HR = drCurrent["FTE_PT_HR"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drCurrent["FTE_PT_HR"]);
                objCarPros.FTE_FT_HR = drCurrent["FTE_FT_HR"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drCurrent["FTE_FT_HR"]);
                objCarPros.CUSTOM1 = "Y";
                objCarPros.CUSTOM2 = "Y";
                // The column list and the VALUES list are built in parallel. Every conditional
                // block on one side has a twin under the same condition on the other, so changing
                // one without the other misaligns the insert.
                string strSql = " INSERT INTO EMP_PROS " +
                                     " ([EMP_NO],[EMP_CODE],[CODE],[DEPARTMENT],[SALARY_SCALE],[SECTION],[JOBGRADE],[CATEGORY],[OCCUPATION],[GRADE],[COST_CENTRE]," +
                                    "  [DIVISION],[CLASSIFICATION_CODE],[COMPANYCODE],[JOB_BAND_CODE],[PROFESSION_CODE],[OLD_SALARY],[INCREMENT_AMT],[NEW_SALARY],";
                // The location and branch pair is added, in both lists, only when the
                // progression's login country is MALAYSIA.
                if (objCarPros.Employee.Esetup0.LoginCountry == "MALAYSIA")
                    strSql += "\r\n [LOCATION],[BRANCH],";
                if (objCarPros.Employee.Esetup0.Customize_Company == "ZENNETOR")
                    strSql += "\r\n [FTE_EMP_TYPE],[FTE_INC_TYPE],[FTE_INC_AMT],[FTE_NEW_SAL],[FTE_OLD_SAL],[FTE_PT_HR],[FTE_FT_HR],[CUSTOM1],[CUSTOM2],";
                strSql += "\r\n [SALTYPE],[PERCENTAMT],[REASONS],[REMARKS],[IS_DELETE],[CREATION_DATE],[LASTUPDATEDATE],";

                strSql += "\r\n [NVC],[NVCACCUM],[NVCPERCENT],[AIPERCENT],[ANNUALINC],[NVCMAX],[PROGRESSION_DATE],[PAY_EFFECTIVE_DATE],[PAY_GROUP])" +
                                     "\r\n VALUES (@EMP_NO,@EMP_NO,@CODE,@DEPARTMENT," +
                                    "\r\n" + Query.Encrypt_Audit(objCarPros.SalarRange.Value, dbconn.IsEncrypt) + ",@SECTION," +
                                    "\r\n @JOBGRADE,@CATEGORY,@OCCUPATION,@GRADE,@COST_CENTRE,@DIVISION,@CLASSIFICATION_CODE,@COMPANYCODE,@JOB_BAND_CODE,@PROFESSION_CODE,";
                // Salary range and amounts go into the text through Query.Encrypt and
                // Query.Encrypt_Audit with dbconn.IsEncrypt instead of being bound, so their SQL
                // form is whatever those helpers return for the current encryption flag.
                strSql += "\r\n" + Query.Encrypt(objCarPros.Oldsalary.ToString(), dbconn.IsEncrypt) + ",\r\n" + Query.Encrypt(objCarPros.Incrementsalary.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                                        Query.Encrypt(objCarPros.Newslary.ToString(), dbconn.IsEncrypt) + ",";
                if (objCarPros.Employee.Esetup0.LoginCountry == "MALAYSIA")
                    strSql += "\r\n @LOCATION,@BRANCH,";
                if (objCarPros.Employee.Esetup0.Customize_Company == "ZENNETOR")
                    strSql += "\r\n @FTE_EMP_TYPE,@FTE_INC_TYPE,@FTE_INC_AMT,@FTE_NEW_SAL,@FTE_OLD_SAL,@FTE_PT_HR,@FTE_FT_HR,@CUSTOM1,@CUSTOM2,";
                strSql += "\r\n @SALTYPE,@PERCENTAMT,@REASONS,@REMARKS,@IS_DELETE,@CREATION_DATE,@LASTUPDATEDATE,";

                strSql += "\r\n" + Query.Encrypt(objCarPros.Mvc.nvc.ToString(), dbconn.IsEncrypt) + ",\r\n" + Query.Encrypt(objCarPros.Mvc.nvcaccum.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                                     "\r\n" + Query.Encrypt(objCarPros.Mvc.nvcpercent.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                                      "\r\n" + Query.Encrypt(objCarPros.Mvc.annualIncPer.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                                     "\r\n" + Query.Encrypt(objCarPros.Mvc.annualAmt.ToString(), dbconn.IsEncrypt) + ",\r\n" +
                                     "\r\n" + Query.Encrypt(objCarPros.Mvc.nvcmax.ToString(), dbconn.IsEncrypt) + ",";
                strSql += "\r\n @PROGRESSION_DATE,@PAY_EFFECTIVE_DATE,@PAY_GROUP)";
                // Maps the "@" placeholders to the connection's parameter prefix; the dictionary
                // keys are built with the same prefix, so the names match.
                strSql = strSql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EMP_NO", objCarPros.Employee.No },
                { dbconn.ParamSyntax + "CODE", objCarPros.Code },{ dbconn.ParamSyntax + "DEPARTMENT", objCarPros.Employee.Department.Value },
                { dbconn.ParamSyntax + "SECTION", objCarPros.Employee.Section.Value },{ dbconn.ParamSyntax + "JOBGRADE", objCarPros.Employee.JobGrade.Value },
                { dbconn.ParamSyntax + "CATEGORY", objCarPros.Employee.Category.Value },{ dbconn.ParamSyntax + "OCCUPATION", objCarPros.Employee.Occupation.Value },
                { dbconn.ParamSyntax + "GRADE", objCarPros.Employee.Grade.Value },
                { dbconn.ParamSyntax + "COST_CENTRE", emp.CostCenter.Value },{ dbconn.ParamSyntax + "DIVISION", objCarPros.Employee.Division.Value },
                { dbconn.ParamSyntax + "CLASSIFICATION_CODE", objCarPros.Employee.Classification.Value },
                { dbconn.ParamSyntax + "COMPANYCODE", objCarPros.Employee.Company.Code },
                { dbconn.ParamSyntax + "SALTYPE", objCarPros.SalaryType.Value },
                { dbconn.ParamSyntax + "PERCENTAMT", objCarPros.Percent },{ dbconn.ParamSyntax + "REASONS", objCarPros.Reason },
                { dbconn.ParamSyntax + "REMARKS", objCarPros.Remark },{ dbconn.ParamSyntax + "IS_DELETE", "0" },
                { dbconn.ParamSyntax + "CREATION_DATE", objCarPros.CreationDate },{ dbconn.ParamSyntax + "LASTUPDATEDATE", objCarPros.LastupdateDate },
                { dbconn.ParamSyntax + "PAY_GROUP", objCarPros.Employee.PayGroup.Code },
                { dbconn.ParamSyntax + "LOCATION", objCarPros.Employee.LocationCode.Value },
                { dbconn.ParamSyntax + "BRANCH", objCarPros.Employee.Branch.Value },
                { dbconn.ParamSyntax + "JOB_BAND_CODE", objCarPros.JOB_BAND_CODE },
                { dbconn.ParamSyntax + "PROFESSION_CODE", objCarPros.PROFESSION_CODE },
                { dbconn.ParamSyntax + "FTE_EMP_TYPE",objCarPros.FTE_EMP_TYPE },
                { dbconn.ParamSyntax + "FTE_INC_TYPE", objCarPros.FTE_INC_TYPE},
                { dbconn.ParamSyntax + "FTE_INC_AMT", objCarPros.FTE_INC_AMT },
                { dbconn.ParamSyntax + "FTE_NEW_SAL",objCarPros.FTE_NEW_SAL },
                { dbconn.ParamSyntax + "FTE_OLD_SAL", objCarPros.FTE_OLD_SAL},
                { dbconn.ParamSyntax + "FTE_PT_HR", objCarPros.FTE_PT_HR },
                { dbconn.ParamSyntax + "FTE_FT_HR", objCarPros.FTE_FT_HR },
                { dbconn.ParamSyntax + "CUSTOM1", objCarPros.CUSTOM1 },
                { dbconn.ParamSyntax + "CUSTOM2", objCarPros.CUSTOM2 }
                };
                // A default DateTime stands for no date, so DBNull is bound instead of
                // DateTime.MinValue; the same rule is applied to the service-row dates below.
                if (objCarPros.ProgressionDate == DateTime.MinValue)
                    param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", DBNull.Value);
                else param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", objCarPros.ProgressionDate);
                if (objCarPros.PayeffectiveDate == DateTime.MinValue)
                    param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", DBNull.Value);
                else param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", objCarPros.PayeffectiveDate);
                // Runs with dbconn.dbTrans, the same transaction argument the service and
                // cost-centre updates use.
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                #endregion
                #region Employee
                // Copies the merged organisation values onto the employee master; COMPANY_CODE and
                // COMPANYCODE both receive the same company.
                strSql = "UPDATE EMPLOYEE SET " +
                " CATEGORY_CODE=@CATEGORY_CODE,\r\n COMPANY_CODE=@COMPANYCODE,\r\n COMPANYCODE=@COMPANYCODE,\r\n COST_CENTRE_CODE=@COST_CENTRE_CODE,\r\n DEPARTMENT_CODE=@DEPARTMENT_CODE, " +
                " DIVISION_CODE=@DIVISION_CODE,\r\n JOB_GRADE_CODE=@JOB_GRADE_CODE,\r\n OCCUPATION_CODE=@OCCUPATION_CODE,\r\n SECTION_CODE=@SECTION_CODE,\r\n GRADE=@GRADE" +
                " WHERE EMP_NO=@EMP_NO ";
                strSql = strSql.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "CATEGORY_CODE", emp.Category.Value },
                { dbconn.ParamSyntax + "COMPANYCODE", emp.Company.Code },
                { dbconn.ParamSyntax + "COST_CENTRE_CODE", emp.CostCenter.Value },{ dbconn.ParamSyntax + "DEPARTMENT_CODE", emp.Department.Value },
                { dbconn.ParamSyntax + "DIVISION_CODE", emp.Division.Value },
                { dbconn.ParamSyntax + "JOB_GRADE_CODE", emp.JobGrade.Value },{ dbconn.ParamSyntax + "OCCUPATION_CODE", emp.Occupation.Value },
                { dbconn.ParamSyntax + "SECTION_CODE", emp.Section.Value },{ dbconn.ParamSyntax + "GRADE", emp.Grade.Value },
                { dbconn.ParamSyntax + "EMP_NO", objCarPros.Employee.No }
                };
                dbconn.ExecuteNonQuery(strSql, false, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                #endregion
                DataTable dt = new DataTable();
                DataTable dtCopy = new DataTable();
                // With no service rows for this employee the submit ends here, which also skips
                // the cost-centre update further down.
                if (drEmpservRows == null || drEmpservRows.Count() == 0) return;
                dt = drEmpservRows.CopyToDataTable();
                DateTime dt2 = objCarPros.PayeffectiveDate;
                string s11 = dt2.Year.ToString();
                dt2 = objCarPros.PayeffectiveDate;
                // SqlPeriod is the pay-effective month as yyyyMM. Because the periods are
                // fixed-width digit strings, the string comparison in Select orders them the same
                // way numbers would.
                string SqlPeriod = s11 + dt2.Month.ToString().PadLeft(2, '0');
                DataRow[] drServ = dt.Select("PERIOD >= '" + SqlPeriod + "'");
                if (drServ == null || drServ.Count() == 0) return;
                dtCopy = drServ.CopyToDataTable();
                #region Update EmpServ
                for (int Irow = 0; Irow < dtCopy.Rows.Count; Irow++)
                {
                    DataRow dr = dtCopy.Rows[Irow];
                    // Each service row from the pay-effective month on gets the new code,
                    // salaries, dates and organisation values. Its own previous organisation
                    // values and code move into the OLD_ columns, and the row is matched by ID.
                    strSql = " UPDATE EMPSERV " +
                            " SET CODE=@Code,\r\n [OLD_SALARY] = " + Query.Encrypt(objCarPros.Oldsalary.ToString(), dbconn.IsEncrypt) + ",\r\n [INCREMENT_SALARY] = " + Query.Encrypt(objCarPros.Incrementsalary.ToString(), dbconn.IsEncrypt) + ",\r\n [NEW_SALARY] = " + Query.Encrypt(objCarPros.Newslary.ToString(), dbconn.IsEncrypt) + ",\r\n EFFECTIVE_DATE=@EffectiveDate,\r\n PAYMENT_DATE=@PaymentDate,\r\n COST_CENTRE=@CostCentre,\r\n CATEGORY=@Category,\r\n COMPANY=@Company,\r\n DEPARTMENT=@Department,\r\n OCCUPATION=@Occupation,\r\n SECTION=@Section,\r\n DIVISION=@Division,\r\n GRADE=@Grade,\r\n JOB_GRADE=@JobGrade,\r\n OLD_DIVISION=@OldDivision,\r\n OLD_CATEGORY=@OldCategory,\r\n OLD_DEPARTMENT=@OldDepartment,\r\n OLD_COMPANY=@OldCompany,\r\n OLD_SECTION=@OldSection,\r\n OLD_COST_CENTRE=@OldCostCentre,\r\n OLD_OCCUPATION=@OldOccupation,\r\n OLD_GRADE=@OldGrade,\r\n OLD_JOBGRADE=@OldJobGrade,\r\n OLD_PROGRESSION=@OldProgression " +
                            " WHERE ID=@ID";

                    param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "EmpNo", objCarPros.Employee.No },  { dbconn.ParamSyntax + "Code", objCarPros.Code },{ dbconn.ParamSyntax + "Category", objCarPros.Employee.Category.Value },
                { dbconn.ParamSyntax + "Company", objCarPros.Employee.Company.Code }, { dbconn.ParamSyntax + "CostCentre", objCarPros.Employee.CostCenter.Value },{ dbconn.ParamSyntax + "Department", objCarPros.Employee.Department.Value },
                { dbconn.ParamSyntax + "Division", objCarPros.Employee.Division.Value }, { dbconn.ParamSyntax + "JobGrade", objCarPros.Employee.JobGrade.Value },{ dbconn.ParamSyntax + "Grade", objCarPros.Employee.Grade.Value },
                { dbconn.ParamSyntax + "Occupation", objCarPros.Employee.Occupation.Value }, { dbconn.ParamSyntax + "Section", objCarPros.Employee.Section.Value },
                { dbconn.ParamSyntax + "OldCategory", dr["CATEGORY"].ToString() },{ dbconn.ParamSyntax + "OldCompany", dr["COMPANY"].ToString() },{ dbconn.ParamSyntax + "OldCostCentre", dr["COST_CENTRE"].ToString() },
                { dbconn.ParamSyntax + "OldDepartment", dr["DEPARTMENT"].ToString() },{ dbconn.ParamSyntax + "OldDivision", dr["DIVISION"].ToString() },{ dbconn.ParamSyntax + "OldJobGrade", dr["JOB_GRADE"].ToString() },{ dbconn.ParamSyntax + "OldGrade", dr["GRADE"].ToString() },{ dbconn.ParamSyntax + "OldOccupation", dr["OCCUPATION"].ToString() },{ dbconn.ParamSyntax + "OldSection", dr["SECTION"].ToString() },{ dbconn.ParamSyntax + "OldProgression", dr["CODE"].ToString() },{ dbconn.ParamSyntax + "ID", Convert.ToInt32(dr["ID"])}
                };
                    if (objCarPros.ProgressionDate == DateTime.MinValue)
                    {
                        param.Add(dbconn.ParamSyntax + "EffectiveDate", DBNull.Value);
                    }
                    else
                    {
                        param.Add(dbconn.ParamSyntax + "EffectiveDate", objCarPros.ProgressionDate);
                    }
                    if (objCarPros.PayeffectiveDate == DateTime.MinValue)
                    {
                        param.Add(dbconn.ParamSyntax + "PaymentDate", DBNull.Value);
                    }
                    else
                    {
                        param.Add(dbconn.ParamSyntax + "PaymentDate", objCarPros.PayeffectiveDate);
                    }
                    strSql = strSql.Replace("@", dbconn.ParamSyntax);
                    dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }

                    param = null;
                    dtCopy.Dispose();
                    dt.Dispose();
                }
                #endregion
                // COSTCTR rows are touched only when the grid row has a department or cost centre,
                // but the values written are the merged ones, not those grid columns.
                if (drAppraisal["DEPARTMENT"].ToString().Trim() != string.Empty || drAppraisal["COST_CENTRE"].ToString().Trim() != string.Empty)
                {
                    dt = new DataTable();
                    dtCopy = new DataTable();
                    // No cost-centre rows, or none from the pay-effective month on, ends the
                    // submit without further writes.
                    if (drCost == null || drCost.Count() == 0) return;
                    dt = drCost.CopyToDataTable();
                    drServ = dt.Select("PERIOD >= '" + SqlPeriod + "'");
                    if (drServ == null || drServ.Count() == 0) return;
                    dtCopy = drServ.CopyToDataTable();
                    #region Update COSTCTR
                    for (int Irow = 0; Irow < dtCopy.Rows.Count; Irow++)
                    {
                        DataRow dr = dtCopy.Rows[Irow];
                        // Updates each cost-centre row by ID with the merged department and cost
                        // centre.
                        strSql = "UPDATE COSTCTR SET DEPARTMENT=@DEPARTMENT, COST_CENTRE=@COST_CENTRE WHERE ID=@ID;";

                        param = new Dictionary<string, object>() {
                          { dbconn.ParamSyntax + "COST_CENTRE", emp.CostCenter.Value },
                          { dbconn.ParamSyntax + "DEPARTMENT", emp.Department.Value },
                          { dbconn.ParamSyntax + "ID", Convert.ToInt32(dr["ID"])}
                        };
                        strSql = strSql.Replace("@", dbconn.ParamSyntax);
                        dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                        if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                        {
                            throw new Exception(dbconn.ErrMsg.Trim());
                        }


                        param = null;
                        dtCopy.Dispose();
                        dt.Dispose();
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Records the message on the grid row before rethrowing, so the row that stopped
                // the batch can be identified.
                drAppraisal["PROCEED_RESULT"] = ex.Message;
                drAppraisal["IS_PROCEED"] = "0";
                throw ex;
            }
        }
        /// <summary>
        /// Loads every service row for the batch. EMP_NO is right-trimmed in SQL, so the in-memory
        /// Select in ProcessAnnualIncrement, which compares trimmed values, finds padded keys.
        /// </summary>
        public DataTable LoadEmpServByEmpNoAll(ref DbConnect dbconn, string EmpAll)
        {
            DataTable dtLocal = new DataTable();
            string sSqlEmpPro = "SELECT PERIOD, RTRIM(EMP_NO)EMP_NO, CODE,OLD_SALARY,INCREMENT_SALARY,NEW_SALARY,EFFECTIVE_DATE,PAYMENT_DATE,COST_CENTRE,CATEGORY,COMPANY,DEPARTMENT,OCCUPATION,SECTION,DIVISION,GRADE,JOB_GRADE,OLD_DIVISION,OLD_CATEGORY,OLD_DEPARTMENT,OLD_COMPANY,OLD_SECTION,OLD_COST_CENTRE,OLD_OCCUPATION,OLD_GRADE,OLD_JOBGRADE,OLD_PROGRESSION,ID FROM EMPSERV  WHERE EMP_NO IN ('" + EmpAll + "') " ;

            
            try
            {
                dbconn.FillTable(sSqlEmpPro, dbconn.dbTrans, ref dtLocal);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtLocal;
        }
        /// <summary>
        /// Loads cost-centre rows for the batch by EMPCODE, with ID for the updates and PERIOD for
        /// the month filter in ProcessSubmit.
        /// </summary>
        public DataTable LoadCostCenterByEmpNoAll(ref DbConnect dbconn, string EmpNo)
        {
            string strSql = "SELECT EMPCODE, PERIOD, COST_CENTRE,DEPARTMENT,ID FROM COSTCTR WHERE EMPCODE IN ('" + EmpNo + "') ";
            DataTable dtLocal = new DataTable();
            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, ref dtLocal);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dtLocal;
        }
        /// <summary>
        /// Drops digits beyond the given number of places, toward zero: 3247.909 at 2 places
        /// becomes 324790.9, then 324790, then 3247.90. The multiplier comes from Math.Pow in
        /// double and is converted to decimal.
        /// </summary>
        public decimal Truncate(decimal value, int places)
        {
            decimal multiplier = Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(places)));
            decimal newValue = value;
            return Convert.ToDecimal(Math.Truncate(newValue * multiplier) / multiplier);
        }
        /// <summary>
        /// Rounds half up by scaling, adding 0.5 and cutting off the fraction. For 0.049315 at 4
        /// places, 493.15 + 0.5 = 493.65 is formatted as "493.65", the int cast truncates it to
        /// 493, and dividing back gives 0.0493. The work is done in double, so the result carries
        /// double precision before the final decimal conversion.
        /// </summary>
        public decimal FltRoundWithHelper(decimal P, int decimalplace)
        {
            Double Power = 0.0;
            Double Helper = 0.0;
            String StrHelper1 = "";


            Power = Math.Pow(10, decimalplace);
            if (P < 0)
                Helper = 0.5;
            Helper = 0.5;

            Double AdjustFloat = (Convert.ToDouble(P) * Power) + Helper;
            // The two-place formatting rounds the scaled value before the int cast, so 493.999
            // becomes 494.00 and then 494.
            StrHelper1 = FormatFloat(AdjustFloat, "0.00").ToString();
            AdjustFloat = (int)Convert.ToDecimal(StrHelper1);

            AdjustFloat = AdjustFloat / Power;

            return Convert.ToDecimal(AdjustFloat);

        }
        /// <summary>
        /// Formats with a custom numeric format and parses the text back, which rounds to the
        /// format's places. Both steps use the current culture, so the decimal separator agrees
        /// between them.
        /// </summary>
        public double FormatFloat(double Val, string Format)
        {
            string retStr = string.Format("{0:" + Format + "}", Val);

            return double.Parse(retStr);
        }
        #endregion
        #region Process Recruit
        /// <summary>
        /// Creates an employee from an applicant. It validates required fields, reads payroll
        /// settings and the default profile, and builds the Employee with progression, employment,
        /// bank and pay-group data. It inserts the employee through EmployeeBALClient, saves three
        /// address records, optionally computes leave entitlement and writes an audit row. The
        /// returned string is a step trace ending in an error message, or a success message that
        /// replaces the trace.
        /// </summary>
        public string ProcessRecruit(
            string ServerName,
            string DbName,
            string UserID,
            string Pw,
            string Country,
            string Period,
            string Cycle,
            ApplicantItem applicantItem,
            string LoginUserID)
        {
            // retVal first collects validation messages and then serves as a progress trace; a
            // caught exception is appended to it, so the caller can see the last step reached.
            string retVal = string.Empty;
            DbConnect dbconn = null;
            try
            {
                string ePassword = string.Empty;
                ESETUP0DAL se_eSetup = new ESETUP0DAL();
                AuditDAL auditDAL = new AuditDAL();
                string PwdEncrypt = applicantItem.PwdEncrypt;
                string f = "";
                string ent_start_year = "";
                string donot_autofill_confirmation_on = string.Empty;
                string customize_company = "";
                Employee employee = new Employee();
                // Every check runs before returning, so one call reports all missing fields at
                // once; a null string field throws at Trim and is reported through the catch
                // instead.
                if (applicantItem.EmpNo.Trim() == string.Empty)
                    retVal += "Employee Number cannot be blank";
                if (applicantItem.Dob == null)
                    retVal += "\r\nDate of Birth cannot be blank.";
                if (applicantItem.EmpName.Trim() == string.Empty)
                    retVal += "\r\nEmployee Name cannot be blank";
                if (applicantItem.Gender.Trim() == string.Empty)
                    retVal += "\r\nGender cannot be blank.";
                if (applicantItem.Title.Trim() == string.Empty)
                    retVal += "\r\nTitle cannot be blank.";
                if (applicantItem.HiredDate == null)
                    retVal += "\r\nHired Date cannot be blank.";

                // Any validation message returns before a connection is opened; the finally still
                // calls CloseDB, which ignores the null connection.
                if (retVal != string.Empty)
                    return retVal;
                retVal = "Open Connection";
                // Blank company, pay group and pay type receive fixed defaults before anything is
                // built from them.
                if (applicantItem.Company.Trim() == string.Empty)
                    applicantItem.Company = "NONE";
                if (applicantItem.PayGroup.Trim() == string.Empty)
                    applicantItem.PayGroup = "STD";
                if (applicantItem.PayType == string.Empty)
                    applicantItem.PayType = "SN";

                dbconn = new DbConnect();
                OpenDB(ref dbconn, ServerName, DbName, UserID, Pw);
                retVal += "\r\nOpen Esetup0 table";
                // Scans ePayroll settings by case-insensitive name; a setting that appears in more
                // than one row keeps the value of its last row.
                DataTable dtEsetup1 = se_eSetup.GetEsetupByCategory("ePayroll", dbconn);
                if (dtEsetup1 != null && dtEsetup1.Rows.Count > 0)
                {
                    for (int i = 0; i < dtEsetup1.Rows.Count; i++)
                    {
                        if (dtEsetup1.Rows[i]["PARAM"].ToString().Trim().ToLower() == "encrypt_epayslip")
                            f = dtEsetup1.Rows[i]["VALUE"].ToString().Trim();
                        if (dtEsetup1.Rows[i]["PARAM"].ToString().Trim().ToLower() == "ent_start_year")
                            ent_start_year = dtEsetup1.Rows[i]["VALUE"].ToString().Trim();
                        if (dtEsetup1.Rows[i]["PARAM"].ToString().Trim().ToLower() == "donot_autofill_confirmation_on")
                            donot_autofill_confirmation_on = dtEsetup1.Rows[i]["VALUE"].ToString().Trim();
                        if (dtEsetup1.Rows[i]["PARAM"].ToString().Trim().ToLower() == "customize_company")
                            customize_company = dtEsetup1.Rows[i]["VALUE"].ToString().Trim();

                    }
                }
                retVal += "\r\nGet E Pass";

                // The password base comes from the country-specific GetEPass helper; countries
                // other than the two handled leave it empty.
                if (Country == "SINGAPORE")
                    ePassword = GetEPassNricFinPassword(applicantItem.Nric, applicantItem.PassportNo);
                else if (Country == "MALAYSIA")
                    ePassword = GetEPassPasswordMY(applicantItem.Nric, applicantItem.PassportNo);
                string ephased = ePassword;
                // PwdEncrypt "1" selects Rijndael encryption. Otherwise the AES helper is used
                // when the encrypt_epayslip setting is "1" or PwdEncrypt is "2", and in every
                // other case the value stays plain.
                if (PwdEncrypt == "1")
                {
                    RijndaelEncrypt rijndael = new RijndaelEncrypt();
                    ePassword = rijndael.Encrypting(ePassword);
                }
                else if (f == "1" || PwdEncrypt == "2")
                {
                    ePassword = Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt(ePassword);
                }
                // An encrypted result shorter than 15 characters is replaced by the plain value
                // kept in ephased.
                if (ePassword != string.Empty)
                {
                    if (ePassword.Length < 15)
                        ePassword = ephased;
                }
                // HiredDate is known to be set here because validation rejected a null one. A
                // positive start-year setting yields the earlier of it and the hire year. Without
                // one, the hire year is used when it is before the fixed cutoff year, and the
                // cutoff applies otherwise. A non-numeric setting throws at Convert.ToInt16.
                short intEnt_start_year = (ent_start_year != string.Empty ? Convert.ToInt16(ent_start_year) : (short)0);
                short iHiredYear = (Convert.ToInt16((applicantItem.HiredDate.HasValue ? Convert.ToDateTime(applicantItem.HiredDate).Year : 0)));
                if (intEnt_start_year > 0)
                {
                    if (intEnt_start_year < iHiredYear)
                        ent_start_year = intEnt_start_year.ToString();
                    else
                        ent_start_year = iHiredYear.ToString();
                }
                else
                {
                    if (iHiredYear < 2010)
                        ent_start_year = iHiredYear.ToString();
                    else ent_start_year = "2010";
                }
                // Get Default Setting
                retVal += "Get System Setting";
                PayPara1DAL payPara1DAL = new PayPara1DAL();
                Profile profile = new Profile();
                profile.Code = "DEFAULT";
                profile.Esetup0.LoginCountry = Country;
                // Only the first row of the DEFAULT profile for the country is read; with no row
                // the profile keeps its initial values.
                DataTable dtset = payPara1DAL.LoadAllProfileByProfileCode(profile, dbconn);
                if (dtset.Rows.Count > 0)
                {
                    DataRow dr = dtset.Rows[0];

                    profile.IsXMonth = !string.IsNullOrEmpty(dr["IS_XMONTH"].ToString()) ? Convert.ToBoolean(dr["IS_XMONTH"]) : false;
                    profile.DefaultTenure = dr["DEFAULT_TENURE"].ToString().Trim();
                    profile.DefaultCompany = dr["DEFAULT_COMPANY"].ToString().Trim();
                    profile.DefaultSemiMonth = dr["DEFAULT_SEMI_MONTH"].ToString().Trim();
                    profile.ShiftWorker = dr["SHIFT_WORKER"].ToString().Trim();
                    profile.DefaultPayType = dr["DEFAULT_PAYTYPE"].ToString().Trim();
                    profile.SystemSetting.mvcmethod = dr["CODE9"].ToString().Trim();
                    profile.SystemSetting.mvc = dr["NVCROUND"].ToString().Trim();
                    profile.SystemSetting.bonusfactor = dr["DEFAULT_BFACTOR"].ToString() != string.Empty ? Convert.ToDecimal(dr["DEFAULT_BFACTOR"]) : 0;
                    profile.SystemSetting.retiredage = dr["RETIRE_AGE"].ToString() != string.Empty ? Convert.ToDecimal(dr["RETIRE_AGE"]) : 0;
                    profile.SystemSetting.probationperiod = dr["PROBATION_PRD"].ToString();
                    profile.SystemSetting.hiredage = dr["HIRED_AGE"].ToString() != string.Empty ? Convert.ToDecimal(dr["HIRED_AGE"]) : 0;


                }

                employee.Bonus_factor = profile.SystemSetting.bonusfactor;
                employee.Retired_age = profile.SystemSetting.retiredage;
                employee.Hiredage = profile.SystemSetting.hiredage;
                // A blank probation period means 0, and a non-numeric one throws in
                // Convert.ToInt32.
                if (profile.SystemSetting.probationperiod != string.Empty)
                    employee.Probation_period = Convert.ToInt32(profile.SystemSetting.probationperiod);
                else
                    employee.Probation_period = 0;
                // With probation, the confirm-on date is the hire date plus the probation months
                // and the due date is the day before. Hired on the 10th with 3 months gives
                // confirm-on the 10th three months later and due the 9th. Without probation both
                // dates stay at the default DateTime.
                if (employee.Probation_period == 0)
                {
                    employee.Ic_check_no = "";
                    employee.Confirm_on_date = new DateTime();
                    employee.Confirm_due_date = new DateTime();
                    employee.Employment.Confirm_on_date = new DateTime();
                    employee.Employment.Confirm_due_date = new DateTime();
                }
                else
                {
                    employee.Ic_check_no = "M";
                    if (applicantItem.HiredDate.HasValue)
                    {
                        employee.Confirm_on_date = Convert.ToDateTime(applicantItem.HiredDate).AddMonths(employee.Probation_period);
                        employee.Confirm_due_date = (employee.Confirm_on_date).AddDays(-1);
                        employee.Employment.Confirm_on_date = Convert.ToDateTime(applicantItem.HiredDate).AddMonths(employee.Probation_period);
                        employee.Employment.Confirm_due_date = (employee.Confirm_on_date).AddDays(-1);
                    }
                    else
                    {
                        employee.Confirm_on_date = new DateTime();
                        employee.Confirm_due_date = new DateTime();
                        employee.Employment.Confirm_on_date = new DateTime();
                        employee.Employment.Confirm_due_date = new DateTime();
                    }

                }

                // This setting clears only the confirm-on dates and keeps the due dates computed
                // above.
                if (donot_autofill_confirmation_on == "1")
                {
                    employee.Employment.Confirm_on_date = new DateTime();
                    employee.Confirm_on_date = new DateTime();
                }

                // StartYear takes the entitlement start year worked out above, and EndYear is the
                // current year.
                employee.StartYear.Year = ent_start_year;

                employee.EndYear.Year = Convert.ToDateTime(DateTime.Now).Year.ToString();
                employee.Progression.Status_update = DateTime.Now;

                employee.Period.Value = Period;
                employee.Cycle.Code = Cycle;
                employee.OldNo = "";
                employee.No = applicantItem.EmpNo.Trim();
                employee.Hireddate = Convert.ToDateTime(applicantItem.HiredDate);
                employee.OriginalHireddate = Convert.ToDateTime(applicantItem.HiredDate);
                employee.EmpName = applicantItem.EmpName;
                employee.EmpAlias = applicantItem.EmpAlias;
                employee.Sex.Value = applicantItem.Gender;
                employee.SexTitle.Value = applicantItem.Title;
                employee.MaritalStatus.Value = applicantItem.MaritalStatus;
                employee.RaceCode.Value = applicantItem.Race;
                employee.Nationality.Value = applicantItem.Nationality;
                employee.DateOfBirth = Convert.ToDateTime(applicantItem.Dob);
                employee.BloodType.Value = applicantItem.BloodType;
                employee.Esetup0.LoginCountry = Country;
                employee.Termination_status = "AC";
                employee.SurName = "";
                employee.MiddleName = "";
                employee.FirstName = "";
                employee.EmpNativeName = "";
                employee.Education.Value = applicantItem.HighestQualification;
                employee.Religion.Value = applicantItem.Religion;
                employee.Citizen.Value = "";
                employee.CountryOfBirth.Value = applicantItem.BirthCountry;
                employee.MAIDEN_NAME = applicantItem.EmpName;
                employee.NEW_IC_EXPIRED_DATE = new DateTime();
                // The retirement date is the date of birth plus the retire age in whole years; the
                // (int) cast drops any fraction, so 62.5 gives 62 years.
                if (employee.Retired_age != 0)
                {
                    employee.Retired_age_date = employee.DateOfBirth.AddYears((int)employee.Retired_age);
                }
                else
                {
                    employee.Retired_age_date = new DateTime();
                }
                employee.PayType.Code = applicantItem.PayType;
                if (employee.PayType.Code == string.Empty) employee.PayType.Code = "SN";
                employee.EmpPhoto = applicantItem.Photo;
                employee.BatchNo = "";
                employee.Is_epf_old = "F";
                employee.LOGIN_DB = DbName;
                employee.Old_IC = string.Empty;
                employee.PwdEncrypt = PwdEncrypt;
                // These identity branches follow the session's country, while the password, bank
                // currency, profile and access token follow the Country argument.
                if (Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "INDONESIA")
                {
                    employee.Nric = applicantItem.Nric.Trim();
                    employee.EPass = applicantItem.Nric.Trim();
                    employee.Fund_ac_no = "";
                    employee.Income_tax_ac_no = "";
                    employee.Refund_code1 = "NONE";
                    employee.Refund_code2 = "NONE";
                    employee.Fund_levy = "NONE";
                }
                else if (Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "MALAYSIA")
                {
                    employee.Nric = applicantItem.Nric.Trim();
                    employee.Old_IC = applicantItem.Nric.Trim();
                    employee.Fund_ac_no = "";
                    employee.Income_tax_ac_no = "";
                    employee.Refund_code1 = "NONE";
                    employee.Refund_code2 = "NONE";
                    employee.Fund_levy = "CLASS1";
                    employee.LocalForeigner = "";
                }
                else
                {

                    // For other countries, an NRIC starting with S or T also yields a fund account
                    // number through GetFundAccNumber, which needs at least nine characters.
                    if (applicantItem.Nric.Trim() != string.Empty)
                    {
                        employee.Nric = applicantItem.Nric.Trim();
                        if (applicantItem.Nric.Trim() != string.Empty)
                        {
                            if ((applicantItem.Nric.Trim().Substring(0, 1) == "S") || (applicantItem.Nric.Trim().Substring(0, 1) == "T"))
                                employee.Fund_ac_no = GetFundAccNumber(applicantItem.Nric.Trim());
                        }
                    }
                    if (applicantItem.Nric.Trim() != string.Empty)
                    {
                        employee.Income_tax_ac_no = applicantItem.Nric.Trim();
                        // Fund levy: nationality SING gives CLASS1; otherwise an S or T prefix
                        // gives PR and anything else NONE. An empty NRIC gives NONE with no tax
                        // number.
                        if (applicantItem.Nationality.ToUpper() == "SING")
                            employee.Fund_levy = "CLASS1";
                        else
                        {
                            if ((applicantItem.Nric.Trim().Substring(0, 1) == "S") || (applicantItem.Nric.Trim().Substring(0, 1) == "T"))
                                employee.Fund_levy = "PR";
                            else
                                employee.Fund_levy = "NONE";
                        }
                    }
                    else
                    {
                        employee.Fund_levy = "NONE";
                        employee.Income_tax_ac_no = "";
                    }
                }
                string sRefund1 = "";
                string sRefund2 = "";
                // GetFundCode assigns both refund codes on every path, so its result replaces any
                // refund codes the country branches set above.
                GetFundCode(applicantItem.Nationality, applicantItem.Race, applicantItem.Religion, employee.Fund_levy
                    , ref sRefund1, ref sRefund2);
                employee.Refund_code1 = sRefund1;
                employee.Refund_code2 = sRefund2;
                employee.Passport_no = applicantItem.PassportNo;
                employee.Passport_place_issue = "";
                employee.PassportIssueDate = new DateTime();
                employee.PassportExpiredDate = applicantItem.PassExpiredDate.HasValue ? Convert.ToDateTime(applicantItem.PassExpiredDate) : new DateTime();
                employee.Spoken1.Value = "";
                employee.Spoken2.Value = "";
                employee.Spoken3.Value = "";
                employee.Hobby1.Value = "";
                employee.Hobby2.Value = "";
                employee.Hobby3.Value = "";
                employee.Written1.Value = "";
                employee.Written2.Value = "";
                employee.Written3.Value = "";
                employee.Lastupdate_date = System.DateTime.Now;
                employee.Win_Id = "";
                employee.Esetup0.LoginCountry = Country;
                employee.Batch_group = "DEFAULT";
                PayGroupMasterDAL paygpMD = new PayGroupMasterDAL();
                PayGroup paygp = new PayGroup();
                paygp.Code = applicantItem.PayGroup;
                // The first four characters of Period are its year; the pay-group master for that
                // group and year fills the employee's pay-group rules only when a row exists.
                paygp.Period.Year = Period.Substring(0, 4);
                retVal += "\r\nGet Paygroup Master";
                DataTable dtpaygp = paygpMD.LoadPayGroupMasterByPayGroupAndYear(paygp, dbconn);
                if (dtpaygp != null && dtpaygp.Rows.Count > 0)
                {
                    DataRow dr = dtpaygp.Rows[0];
                    paygp.Code = dr["PAYGROUP"].ToString();
                    paygp.DailyRateFormula = dr["DAILYRATEFORMULA"].ToString();
                    paygp.NplFormula = dr["NPLFORMULA"].ToString();
                    paygp.HourWorkPerYear = dr["HOURWORKPERYEAR"].ToString() != string.Empty ? Convert.ToDouble(dr["HOURWORKPERYEAR"]) : 0;
                    paygp.DayWorkPerWeek = dr["DAYWORKPERWEEK"].ToString() != string.Empty ? Convert.ToDouble(dr["DAYWORKPERWEEK"]) : 0;
                    // TOTALDAY, STARTDATE and ENDDATE are converted without a blank check, so a
                    // null in any of them throws and ends the recruit.
                    paygp.TotalDay = (int)Convert.ToInt16(dr["TOTALDAY"]);
                    paygp.StartDate = Convert.ToDateTime(dr["STARTDATE"]);
                    paygp.EndDate = Convert.ToDateTime(dr["ENDDATE"]);
                    employee.PayGroup.Code = paygp.Code;
                    employee.PayGroup.DailyRateFormula = paygp.DailyRateFormula;
                    employee.PayGroup.NplFormula = paygp.NplFormula;
                    employee.PayGroup.HourWorkPerYear = paygp.HourWorkPerYear;
                    employee.PayGroup.DayWorkPerWeek = paygp.DayWorkPerWeek;
                    employee.PayGroup.TotalDay = paygp.TotalDay;
                    employee.PayGroup.Period.Year = paygp.Period.Year;
                    employee.PayGroup.StartDate = paygp.StartDate;
                    employee.PayGroup.EndDate = paygp.EndDate;
                    employee.PayGroup.Employee.No = applicantItem.EmpNo;
                }
                retVal += "\r\nStart Career";
                string sPeriod = "";

                // The hire month's yyyyMM and the first six digits of Period are compared as
                // integers. A smaller hire period gives FSTART, and hiring in or after the
                // processing month gives FJOIN.
                employee.Progression.Code = "FSTART";
                if (applicantItem.HiredDate.HasValue)
                {
                    sPeriod = Convert.ToDateTime(applicantItem.HiredDate).Year.ToString() + Convert.ToDateTime(applicantItem.HiredDate).Month.ToString().PadLeft(2, '0');
                    if (Int32.Parse(sPeriod) < Int32.Parse(Period.Substring(0, 6)))
                    {
                        employee.Progression.Code = "FSTART";
                    }
                    else
                    {
                        employee.Progression.Code = "FJOIN";
                    }
                }
                employee.Progression.Employee.No = employee.No;
                // Percent and salary range are preset here and later overwritten from the
                // applicant's SalaryPercent and SalaryRange.
                employee.Progression.Percent = Convert.ToDouble("100");
                employee.Progression.IncrementReviewDate = new DateTime();
                employee.Progression.NextincrementDate = new DateTime();
                employee.Progression.PayeffectiveDate = Convert.ToDateTime(applicantItem.HiredDate);
                employee.Progression.ProgressionDate = Convert.ToDateTime(applicantItem.HiredDate);
                employee.Progression.SalarRange.Value = "NONE";
                employee.Progression.Isdelete = "0";
                employee.Progression.Employee.Company.Code = employee.Company.Code;
                employee.Progression.Mvc.annualAmt = 0;
                employee.Progression.Mvc.nvcaccum = 0;
                employee.Progression.Mvc.annualIncPer = 0;
                employee.Progression.Mvc.nvcpercent = 0;
                employee.Progression.Mvc.nvc = 0;
                employee.Progression.Mvc.nvcmax = 0;
                employee.Progression.Employee.Classification.Value = "NONE";
                employee.Progression.Employee.PayGroup.Code = employee.PayGroup.Code;
                employee.Progression.CreationDate = System.DateTime.Now;
                employee.Progression.LastupdateDate = System.DateTime.Now;
                employee.Progression.PROFESSION_CODE = "NONE";
                employee.Progression.JOB_BAND_CODE = "NONE";
                employee.Progression.CUSTOM1 = "Y";
                employee.Progression.CUSTOM2 = "Y";
                employee.Progression.Newslary = applicantItem.NewSalary;
                employee.Message1 = "Recruit";
                employee.Department.Value = applicantItem.Department;
                employee.CostCenter.Value = applicantItem.CostCentre;
                // Writes into slot 0 of EmployeeCostCentre without adding one, so a new Employee
                // has to provide that slot or this line throws.
                employee.EmployeeCostCentre[0].CostCentre.Value = applicantItem.CostCentre;
                employee.Section.Value = applicantItem.Section;
                employee.JobGrade.Value = applicantItem.JobGrade;
                employee.Category.Value = applicantItem.Category;
                employee.Occupation.Value = applicantItem.Occupation;
                employee.Company.Code = applicantItem.Company;
                employee.Division.Value = applicantItem.Division;
                employee.LeaveScheme = applicantItem.LeaveScheme;
                employee.Benefitcheme = applicantItem.BenefitScheme;
                employee.Progression.SalarRange.Value = applicantItem.SalaryRange;
                employee.Progression.Percent = Convert.ToDouble(applicantItem.SalaryPercent);
                employee.Progression.SalaryType.Value = applicantItem.SalaryType;
                retVal += "\r\nStart Misc";
                employee.EmpMisc.IsIr21 = "0";
                employee.EmpMisc.DemeritIndicator = "N";
                employee.EmpMisc.No_sdf = "F";
                employee.EmpMisc.LastUpdateDate = DateTime.Now;
                retVal += "\r\nStart Employment";
                employee.Employment.Employee.No = employee.No;
                employee.Employment.Isdelete = "0";
                employee.Employment.Restraint = "N";

                employee.Employment.Employment_status = "AC";
                employee.Employment.Effective_Date = Convert.ToDateTime(applicantItem.HiredDate);
                employee.Employment.Nss_status = "N";
                employee.Employment.Ic_check_no = "M";
                // The employment currency is set only for the two session countries listed; for
                // the rest it keeps its initial value.
                if (Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "INDONESIA")
                {
                    employee.Employment.FcurrCode.Value = "IDR";
                    employee.Employment.Curr_code = "IDR";
                }
                if (Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "SINGAPORE")
                {
                    employee.Employment.FcurrCode.Value = "SGD";
                    employee.Employment.Curr_code = "SGD";
                }
                employee.Employment.Demerit_indicator = "N";
                employee.Employment.LastUpdateDate = System.DateTime.Now;
                employee.Employment.Tenure_serv = "NONE";
                retVal += "\r\nStart Emp Bank";
                // Exactly two bank rows are built. The first is the default at 100 percent and the
                // second carries 0 percent. Both use branch 000 and an empty account number, and
                // their currency follows the Country argument for Indonesia and Singapore.
                employee.Bank.Clear();
                for (int Irow = 0; Irow < 2; Irow++)
                {
                    Bank bank = new Bank(employee);
                    bank.Multi_Curr_Flag = "F";
                    if (Country == "INDONESIA")
                    {
                        bank.CurrencyCode.Value = "IDR";
                    }
                    if (Country == "SINGAPORE")
                    {
                        bank.CurrencyCode.Value = "SGD";
                    }
                    bank.Bank_Ac_No = "";
                    bank.Employee.No = employee.No;
                    bank.Is_Delete = "0";
                    bank.Amount = 0;
                    if (Irow == 0)
                    {
                        bank.ID = "CHEQ";
                        bank.Percent_ = 100;
                        bank.Bank_Branch = "000";
                        bank.Is_Default = "T";
                    }
                    if (Irow == 1)
                    {
                        bank.ID = "CASH";
                        bank.Percent_ = 0;
                        bank.Bank_Branch = "000";
                    }
                    employee.Bank.Add(bank);
                }
                // ePayslip encryption follows the encrypt_epayslip setting read earlier.
                employee.EncryptEpayslip = (f == "1") ? true : false;
                employee.PwdEncrypt = PwdEncrypt;
                employee.ProfileCode = "DEFAULT";
                employee.AutoGenerateNumber = "";
                employee.Esetup0.Customize_Company = customize_company;
                retVal += "\r\nInsert Employee";

                EmployeeBALClient empBal = new EmployeeBALClient();
                AccessToken accessToken = new AccessToken();
                accessToken.SqlServer = ServerName;
                accessToken.CompanyKey = DbName;
                // Chooses the acting user: ADMIN maps to MASTER, and any other login is looked up
                // by employee number to get its USERID, falling back to the login itself. A blank
                // login uses the session user.
                if (LoginUserID.Trim() != string.Empty)
                {
                    if (LoginUserID.Trim().ToUpper() == "ADMIN")
                        accessToken.User.UserID = "MASTER";
                    else
                    {
                        UserAccessDAL userAccessDAL = new UserAccessDAL();
                        DataTable dtUserAc = userAccessDAL.LoadDataByEmpNo(LoginUserID.Trim(), "", dbconn);
                        if (dtUserAc.Rows.Count > 0)
                        {
                            accessToken.User.UserID = dtUserAc.Rows[0]["USERID"].ToString();
                        }
                        else
                        {
                            accessToken.User.UserID = LoginUserID.Trim();
                        }
                    }
                }
                else
                    accessToken.User.UserID = EPayrollSession.sUserId;
                accessToken.IsEncrypt = "F";
                accessToken.Customize_Company = customize_company;
                accessToken.Country = Country;
                accessToken.IsLargeEmpCount = "";
                // The employee service inserts the whole Employee graph; its integer result is
                // echoed into the trace.
                int iRes = empBal.InsertEmployee(employee, accessToken);

                retVal += "\r\nInsert Success : return value: " + iRes.ToString();
                retVal += "\r\nStart Unformat address";

                // Each address record is saved through a fresh Employee wrapping a fresh Address
                // with only the employee number, period and cycle set. The three saves differ by
                // their Type character and the applicant fields they fill.
                Address address = new Address();
                employee = new Employee(address);
                address.Period = Period;
                address.Cycle = Cycle;
                address.Type = '6';
                employee.No = applicantItem.EmpNo;
                address.Address1 = applicantItem.Address1;
                address.Address2 = applicantItem.Address2;
                address.Address3 = applicantItem.Address3;
                address.Postal = applicantItem.PostalCode1;
                address.Country.Name = Country;
                address.PhoneNumber = applicantItem.HomePhoneNo;
                address.MobileNumber = applicantItem.MobilePhoneNo;
                address.OfficePhone = address.OfficeExt = "";
                address.Email = applicantItem.Email;
                address.FaxNumber = "";
                address.State = "";
                employee.Address = address;
                empBal.SaveAddress(employee, new Address(), accessToken);
                retVal += "\r\nStart Over Sea";
                address = new Address();
                employee = new Employee(address);
                address.Period = Period;
                address.Cycle = Cycle;
                address.Type = '2';
                employee.No = applicantItem.EmpNo;
                address.Address1 = applicantItem.ForeignAddress;


                employee.Address = address;
                empBal.SaveAddress(employee, new Address(), accessToken);
                retVal += "\r\nStart Spouse";
                address = new Address();
                employee = new Employee(address);
                address.Period = Period;
                address.Cycle = Cycle;
                address.Type = '3';
                employee.No = applicantItem.EmpNo;
                address.SpouseName = applicantItem.SpouseName;
                employee.Address = address;
                empBal.SaveAddress(employee, new Address(), accessToken);
                // Compute Leave Entitlement
                if (applicantItem.LeaveScheme.Trim() != string.Empty && applicantItem.LeaveScheme != "NONE")
                {
                    // Leave entitlement is computed by reflection on a separate assembly, for the
                    // employee and the year in Period, only when a real leave scheme is given. A
                    // false result keeps the transfer but reports that leave failed, while null or
                    // true count as success. Either outcome replaces the trace in retVal.
                    object iRetVal = ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute",
                                                                                new object[] { DbName, applicantItem.EmpNo, Period.Substring(0, 4) });
                    if (iRetVal != null && !(bool)iRetVal)
                    {
                        retVal = "Employee transfer successful..<br> Leave entitlement calculation NOT success.";
                    }
                    else retVal = "\r\nSuccess.";
                }
                else
                    retVal = "\r\nSuccess.";
                // The audit row records the transfer under the acting user; it is written after
                // the success message is set, so a failure here is appended to that message.
                Audit audit = new Audit();
                audit.TableName = "Employee";
                audit.User.UserID = accessToken.User.UserID;
                audit.TranStamp = DateTime.Now;
                audit.Operation = "TRANSFERED";
                audit.Description = "Process Transfer Recruit";
                audit.Otherdesciption = "TRANSFER FROM RECRUIT";
                audit.Period.Value = Period;
                audit.Cycle.Code = Cycle;
                audit.FieldName = "TRANSFER FROM RECRUIT";
                audit.Empno = applicantItem.EmpNo;
                auditDAL.InsertWithEmpNo(audit, dbconn, false);


            }
            catch (Exception ex)
            {
                retVal += "\r\nCatch Error Message:" + ex.Message;

            }
            finally
            {
                // Runs on every path, including the early validation return.
                CloseDB(ref dbconn);
            }
            return retVal;
        }
        #region GetEpass
        /// <summary>
        /// Picks the value the e-pass password is based on. An NRIC starting with S or T wins, then
        /// one starting with G or F, then the passport number, and otherwise the result is empty.
        /// An NRIC with any other first letter is ignored, so a blank NRIC with passport P123
        /// yields P123. Nulls count as empty, and the values are trimmed.
        /// </summary>
        protected string GetEPassNricFinPassword(string NRIC, string PASSPORT)
        {
            if (NRIC == null)
                NRIC = string.Empty;
            if (PASSPORT == null)
                PASSPORT = string.Empty;
            NRIC = NRIC.Trim();
            PASSPORT = PASSPORT.Trim();
            string strNric = string.Empty;
            string strFien = string.Empty;
            if (NRIC != string.Empty)
            {
                if ((NRIC.Substring(0, 1) == "S") || (NRIC.Substring(0, 1) == "T"))
                {
                    strNric = NRIC;
                }
                else
                {
                    if ((NRIC.Substring(0, 1) == "G") || (NRIC.Substring(0, 1) == "F"))
                    {
                        strFien = NRIC;
                    }
                }
            }
            if (strNric != string.Empty && strFien == string.Empty && PASSPORT == string.Empty)
            {
                return strNric;
            }
            else if (strNric != string.Empty && strFien == string.Empty && PASSPORT != string.Empty)
            {
                return strNric;
            }
            else if (strNric == string.Empty && strFien == string.Empty && PASSPORT != string.Empty)
            {
                return PASSPORT;
            }
            else if (strNric == string.Empty && strFien != string.Empty && PASSPORT == string.Empty)
            {
                return strFien;
            }
            else if (strNric == string.Empty && strFien != string.Empty && PASSPORT != string.Empty)
            {
                return strFien;
            }
            else if (strNric != string.Empty && strFien != string.Empty && PASSPORT == string.Empty)
            {
                return strNric;
            }
            else if (strNric != string.Empty && strFien != string.Empty && PASSPORT != string.Empty)
            {
                return strNric;
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Variant for Malaysia: a non-empty NRIC wins whatever its prefix, then the passport
        /// number, and otherwise the result is empty; nulls count as empty and the values are
        /// trimmed.
        /// </summary>
        protected string GetEPassPasswordMY(string NRIC, string PASSPORT)
        {
            if (NRIC == null)
                NRIC = string.Empty;
            if (PASSPORT == null)
                PASSPORT = string.Empty;
            NRIC = NRIC.Trim();
            PASSPORT = PASSPORT.Trim();
            if (NRIC != string.Empty && PASSPORT == string.Empty)
            {
                return NRIC;
            }
            else if (NRIC != string.Empty && PASSPORT != string.Empty)
            {
                return NRIC;
            }
            else if (NRIC == string.Empty && PASSPORT != string.Empty)
            {
                return PASSPORT;
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion
        #region get fund account number and fund code
        protected string GetFundAccNumber(string nric)
        {
            string checkNumeric = string.Empty;
            string bankAcNumber = string.Empty;
            string fundAcNumber = string.Empty;
            checkNumeric = nric.Substring(8, 1);
            if (checkNumeric == "A")
            {
                bankAcNumber = "1";
            }
            else if (checkNumeric == "B")
            {
                bankAcNumber = "2";
            }
            else if (checkNumeric == "C")
            {
                bankAcNumber = "3";
            }
            else if (checkNumeric == "D")
            {
                bankAcNumber = "4";
            }
            else if (checkNumeric == "E")
            {
                bankAcNumber = "5";
            }
            else if (checkNumeric == "F")
            {
                bankAcNumber = "6";
            }
            else if (checkNumeric == "G")
            {
                bankAcNumber = "7";
            }
            else if (checkNumeric == "H")
            {
                bankAcNumber = "8";
            }
            else if (checkNumeric == "I")
            {
                bankAcNumber = "9";
            }
            else if (checkNumeric == "Z")
            {
                bankAcNumber = "-";
            }
            else if (checkNumeric == "J")
            {
                bankAcNumber = "0";
            }
            fundAcNumber = nric.Substring(0, 8) + "." + bankAcNumber;
            return fundAcNumber;
        }

        /// <summary>
        /// Chooses the two refund fund codes from religion, nationality, race and fund levy, and
        /// assigns both outputs on every path. Religion MUSLIM has its own table and returns early.
        /// Every other religion, including null, uses the race test at the end with the second code
        /// NONE.
        /// </summary>
        public void GetFundCode(string sNalitality, string sRace, string sReligion, string FundLevy, ref string sFundCode1, ref string sFundCode2)
        {
            switch (sReligion)
            {
                case "MUSLIM":
                    // For SING and SPR nationalities, race MALAY, MALA or NONE puts MOSQ first and
                    // NONE second, while CHIN, INDI and EURA put the race's own code first and
                    // MOSQ second. An unlisted race, or any other nationality, gives NONE/NONE
                    // under one customize-company value and MOSQ/NONE otherwise.
                    switch (sNalitality)
                    {
                        case "SING":
                            if (sRace == "MALAY" || sRace == "MALA")
                            {
                                sFundCode1 = "MOSQ";
                                sFundCode2 = "NONE";
                            }
                            else if (sRace == "CHIN")
                            {
                                sFundCode1 = "CDAC";
                                sFundCode2 = "MOSQ";
                            }
                            else if (sRace == "INDI")
                            {
                                sFundCode1 = "SINDA";
                                sFundCode2 = "MOSQ";
                            }
                            else if (sRace == "EURA")
                            {
                                sFundCode1 = "EUCF";
                                sFundCode2 = "MOSQ";
                            }
                            else if (sRace == "NONE")
                            {
                                sFundCode1 = "MOSQ";
                                sFundCode2 = "NONE";
                            }
                            else
                            {
                                if (EPayrollSession.Customize_Company == "LORREVEX")
                                {
                                    sFundCode1 = "NONE";
                                    sFundCode2 = "NONE";
                                }
                                else
                                {
                                    sFundCode1 = "MOSQ";
                                    sFundCode2 = "NONE";
                                }
                            }
                            break;
                        case "SPR":
                            if (sRace == "MALAY" || sRace == "MALA")
                            {
                                sFundCode1 = "MOSQ";
                                sFundCode2 = "NONE";
                            }
                            else if (sRace == "CHIN")
                            {
                                sFundCode1 = "CDAC";
                                sFundCode2 = "MOSQ";
                            }
                            else if (sRace == "INDI")
                            {
                                sFundCode1 = "SINDA";
                                sFundCode2 = "MOSQ";
                            }
                            else if (sRace == "EURA")
                            {
                                sFundCode1 = "EUCF";
                                sFundCode2 = "MOSQ";
                            }
                            else if (sRace == "NONE")
                            {
                                sFundCode1 = "MOSQ";
                                sFundCode2 = "NONE";
                            }
                            else
                            {
                                if (EPayrollSession.Customize_Company == "LORREVEX")
                                {
                                    sFundCode1 = "NONE";
                                    sFundCode2 = "NONE";
                                }
                                else
                                {
                                    sFundCode1 = "MOSQ";
                                    sFundCode2 = "NONE";
                                }
                            }
                            break;
                        default:
                            if (EPayrollSession.Customize_Company == "LORREVEX")
                            {
                                sFundCode1 = "NONE";
                                sFundCode2 = "NONE";
                            }
                            else
                            {
                                sFundCode1 = "MOSQ";
                                sFundCode2 = "NONE";
                            }
                            break;
                    }

                    // Under that same customize-company value, a PR fund levy reapplies the race
                    // table. Muslims of another nationality with a PR levy then get race-based
                    // codes instead of NONE/NONE, and other levies keep the result above.
                    if (EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        switch (FundLevy)
                        {
                            case "PR":
                                if (sRace == "MALAY" || sRace == "MALA")
                                {
                                    sFundCode1 = "MOSQ";
                                    sFundCode2 = "NONE";
                                }
                                else if (sRace == "CHIN")
                                {
                                    sFundCode1 = "CDAC";
                                    sFundCode2 = "MOSQ";
                                }
                                else if (sRace == "INDI")
                                {
                                    sFundCode1 = "SINDA";
                                    sFundCode2 = "MOSQ";
                                }
                                else if (sRace == "EURA")
                                {
                                    sFundCode1 = "EUCF";
                                    sFundCode2 = "MOSQ";
                                }
                                else if (sRace == "NONE")
                                {
                                    sFundCode1 = "MOSQ";
                                    sFundCode2 = "NONE";
                                }
                                else
                                {
                                    if (EPayrollSession.Customize_Company == "LORREVEX")
                                    {
                                        sFundCode1 = "NONE";
                                        sFundCode2 = "NONE";
                                    }
                                    else
                                    {
                                        sFundCode1 = "MOSQ";
                                        sFundCode2 = "NONE";
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    return;
                default:
                    break;
            }

            // Rule for every other religion: CHIN, MALA and EURA get their race code (MOSQ for
            // MALA) when the nationality is SING or SPR or the levy is PR. INDI also qualifies
            // with levy NONE or PR_ER, everyone else gets NONE, and the second code is always
            // NONE.
            if (sRace == "CHIN" && ((sNalitality == "SING" || sNalitality == "SPR") || (FundLevy == "PR")))
                sFundCode1 = "CDAC";
            else if (sRace == "MALA" && ((sNalitality == "SING" || sNalitality == "SPR") || (FundLevy == "PR")))
                sFundCode1 = "MOSQ";
            else if (sRace == "INDI" && ((sNalitality == "SING" || sNalitality == "SPR" || FundLevy == "PR" || FundLevy == "NONE") || (FundLevy == "PR_ER")))
                sFundCode1 = "SINDA";
            else if (sRace == "EURA" && ((sNalitality == "SING" || sNalitality == "SPR") || (FundLevy == "PR")))
                sFundCode1 = "EUCF";
            else
                sFundCode1 = "NONE";
            sFundCode2 = "NONE";
        }
        #endregion
        /// <summary>
        /// Rebuilds monthly service rows for each career ID over one shared connection and collects
        /// the error text of every ID that fails. It returns "P" when all succeed and otherwise the
        /// server/database header followed by each error line. An exception aborts the remaining
        /// IDs, and its message is placed before the header. An empty list returns "P" after the
        /// connection is opened and closed.
        /// </summary>
        public string GenerateEmployeeServeFromEmpPros(
                    string ServerName,
                    string DbName,
                    string UserID,
                    string Pw,
                    int AppraisalYear,
                    string Period,
                    string Cycle,
                    List<int> CareerID)
        {
            bool isSucc = true;
            string sError = "Server Name: " + ServerName + ", DbName:" + DbName;
            DbConnect dbconn = new DbConnect();

            try
            {
                OpenDB(ref dbconn, ServerName, DbName, UserID, Pw);
                if (CareerID.Count > 0)
                {
                    for (int i = 0; i < CareerID.Count; i++)
                    {
                        string sNewError = GenerateEmployeeServeFromEmpProsByID(
                            ref dbconn,
                            AppraisalYear,
                            Period,
                            Cycle,
                            CareerID[i]
                            );
                        if (sNewError != string.Empty)
                        {
                            isSucc = false;
                            sError += "\r\n" + sNewError;
                        }
                    }
                }
                CloseDB(ref dbconn);
            }
            catch (Exception ex)
            {
                isSucc = false;
                sError = ex.Message + "\r\n" + sError;
                CloseDB(ref dbconn);
            }

            if (isSucc) return "P"; else return sError;
        }
        /// <summary>
        /// Rebuilds EMPSERV for one career record. For each progression row from its pay-effective
        /// date, it writes old values from the preceding row and new values from the current one
        /// into every month up to the end of the pay group's final year, at or after that row's
        /// period. It returns an empty string on success, or a message naming the missing data and
        /// the career ID.
        /// </summary>
        public string GenerateEmployeeServeFromEmpProsByID(ref DbConnect dbconn,
            int AppraisalYear,
            string Period,
            string Cycle,
            int CareerID)
        {
            EmployeeProgression ep = new EmployeeProgression();
            EmployeeProgressionDAL empprosDAL = new EmployeeProgressionDAL();
            EmpServDAL empservDAL = new EmpServDAL();
            PayGroupTrxDAL paygrouptrxDAL = new PayGroupTrxDAL();
            EmployeeDAL empDAL = new EmployeeDAL();
            ESETUP0DAL esetupDAL = new ESETUP0DAL();
            string CpfRefNumber = string.Empty;
            DateTime dtDobNew = new DateTime();
            double myAge = 0;
            // The EMP_NO and PAY_EFFECTIVE_DATE of the career record drive everything that
            // follows.
            DataTable dtEmpProsID = empprosDAL.GetEmpNoPayEffectiveDateByCarrerID(CareerID, dbconn);
            if (dtEmpProsID == null || dtEmpProsID.Rows.Count == 0)
                return "Career data not found." + CareerID.ToString();
            string EmpNo = dtEmpProsID.Rows[0]["EMP_NO"].ToString().Trim();
            DateTime PayEffectiveDate = Convert.ToDateTime(dtEmpProsID.Rows[0]["PAY_EFFECTIVE_DATE"]);
            string customizedCompany = esetupDAL.GetValueByParameterAndCategory("ePayroll", "customize_company", dbconn).Trim();
            // StrPeriod is the pay-effective month as yyyyMM, the same form as the PERIOD columns
            // it is compared with.
            string StrPeriod = PayEffectiveDate.Year.ToString() + PayEffectiveDate.Month.ToString().PadLeft(2, '0');
            string sPeriod = string.Empty, sPeriod2 = string.Empty;
            DataTable dtEmpPros = empprosDAL.GetEmpProsByEffectiveDateForEmpServ(EmpNo, PayEffectiveDate, customizedCompany, dbconn);
            // Existing service rows from that period are loaded once and kept current in memory,
            // so this method inserts each month at most once and updates it afterwards.
            DataTable dtEmpServ = empservDAL.LoadEmpSerbByEmpNo(EmpNo, StrPeriod, dbconn);

            if (dtEmpPros == null || dtEmpPros.Rows.Count == 0)
                return "Employee Serve data not found." + CareerID.ToString();
            // The pay group's end period sets the last year covered; without one nothing is
            // written.
            string sEndPeriod = paygrouptrxDAL.GetEndPeriodByPayGroup(EmpNo, dbconn);
            if (sEndPeriod == string.Empty) return "Paygroup Transaction for period is not found." + CareerID.ToString();
            string strAlreadyPeriod = string.Empty;
            // The latest period already processed for the employee from StrPeriod on, or empty if
            // there is none; months up to it also get their payroll history corrected below.
            strAlreadyPeriod = IsAlreadyProcess(EmpNo, StrPeriod, customizedCompany, dbconn);
            // The date of birth feeds the age written per month, and EMPLOYER_CPF_REF goes into
            // the payroll-history correction. With no row, the DOB stays at the default DateTime.
            DataTable dtDob = empDAL.LoadDobAndCpfReference(EmpNo, dbconn);
            if (dtDob != null && dtDob.Rows.Count > 0)
            {
                CpfRefNumber = dtDob.Rows[0]["EMPLOYER_CPF_REF"].ToString();
                dtDobNew = Convert.ToDateTime(dtDob.Rows[0]["DOB"]);
            }

            // Every month from January of the pay-effective year through December of the end
            // period's year; a two-year span gives 24 periods.
            List<string> lstAllWithinRange = PeriodInYearRange(PayEffectiveDate.Year, Convert.ToInt32(sEndPeriod.Substring(0, 4)));
            DataRow row, newrow;

            int i = 0;
            // For each progression row, i points to the row whose values become the new ones and
            // row to the one before it for the old ones. When the current row's period is before
            // StrPeriod, the next row is taken as new. With rows for periods 01 and 05 and
            // StrPeriod at 05, the first pass uses row 01 as old and row 05 as new. When i runs
            // past the last row the loop ends.
            for (int I_Count = 0; I_Count < dtEmpPros.Rows.Count; I_Count++)
            {
                i = I_Count;
                sPeriod = dtEmpPros.Rows[I_Count]["PERIOD"].ToString();
                if ((Convert.ToInt32(StrPeriod) > Convert.ToInt32(sPeriod)))
                {
                    if (dtEmpPros.Rows.Count >= (I_Count + 1)) i = I_Count + 1;
                }

                if (I_Count == 0)
                    row = dtEmpPros.Rows[I_Count];
                else
                    row = dtEmpPros.Rows[I_Count - 1];
                if (i >= dtEmpPros.Rows.Count)
                {
                    break;
                }
                else
                {
                    newrow = dtEmpPros.Rows[i];
                    ep.OldDepartment = row["DEPARTMENT"].ToString();
                    ep.OdlDivision = row["DIVISION"].ToString();
                    ep.OldCategory = row["CATEGORY"].ToString();
                    ep.OldCompany = row["COMPANYCODE"].ToString();
                    ep.OldSection = row["SECTION"].ToString();
                    ep.OldCostCenter = row["COST_CENTRE"].ToString();
                    ep.OldCode = row["CODE"].ToString();
                    ep.OldOccupation = row["OCCUPATION"].ToString();
                    ep.OldGrade = row["GRADE"].ToString();
                    ep.OldJobGrade = row["JOBGRADE"].ToString();

                    // Profession and job-band codes, and employment type, are carried only for the
                    // customize-company values that use them, on both the old and the new side.
                    if (customizedCompany == "ZENNETOR")
                    {
                        ep.OLD_PROFESSION_CODE = row["PROFESSION_CODE"].ToString();
                        ep.OLD_JOB_BAND_CODE = row["JOB_BAND_CODE"].ToString();
                    }

                    if (customizedCompany == "LORREVEX")
                        ep.Old_EmploymentType = row["EMPLOYMENT_TYPE"].ToString();

                    #region insert Employee Serv
                    sPeriod2 = newrow["PERIOD"].ToString().Trim();
                    ep.Code = newrow["CODE"].ToString().Trim();
                    ep.Newslary = string.IsNullOrEmpty(newrow["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(newrow["NEW_SALARY"]);
                    ep.Oldsalary = string.IsNullOrEmpty(newrow["OLD_SALARY"].ToString()) ? 0 : Convert.ToDouble(newrow["OLD_SALARY"]);
                    ep.Incrementsalary = string.IsNullOrEmpty(newrow["INCREMENT_AMT"].ToString()) ? 0 : Convert.ToDouble(newrow["INCREMENT_AMT"]);
                    ep.Employee.EmployeeCostCentre[0].CostCentre.Value = newrow["COST_CENTRE"].ToString();
                    ep.Employee.Category.Value = newrow["CATEGORY"].ToString();
                    ep.Employee.Company.Code = newrow["COMPANYCODE"].ToString();
                    ep.Employee.Department.Value = newrow["DEPARTMENT"].ToString();
                    ep.Employee.Occupation.Value = newrow["OCCUPATION"].ToString();
                    ep.Employee.Section.Value = newrow["SECTION"].ToString();
                    ep.Employee.Division.Value = newrow["DIVISION"].ToString();
                    ep.Employee.Grade.Value = newrow["GRADE"].ToString();
                    ep.Employee.JobGrade.Value = newrow["JOBGRADE"].ToString();
                    ep.GrossWage = string.IsNullOrEmpty(newrow["GROSS_WAGE"].ToString()) ? 0 : Convert.ToDouble(newrow["GROSS_WAGE"]);
                    // Blank dates become the default DateTime instead of throwing in Convert.
                    ep.ProgressionDate = !string.IsNullOrEmpty(newrow["PROGRESSION_DATE"].ToString()) ? Convert.ToDateTime(newrow["PROGRESSION_DATE"]) : new DateTime();
                    ep.PayeffectiveDate = !string.IsNullOrEmpty(newrow["PAY_EFFECTIVE_DATE"].ToString()) ? Convert.ToDateTime(newrow["PAY_EFFECTIVE_DATE"]) : new DateTime();
                    ep.Employee.Classification.Value = newrow["CLASSIFICATION_CODE"].ToString().Trim();

                    if (customizedCompany == "ZENNETOR")
                    {
                        ep.PROFESSION_CODE = newrow["PROFESSION_CODE"].ToString();
                        ep.JOB_BAND_CODE = newrow["JOB_BAND_CODE"].ToString();
                    }
                    if (customizedCompany == "LORREVEX")
                    {
                        ep.EmploymentType = newrow["EMPLOYMENT_TYPE"].ToString();
                    }
                    ep.Status_update = !string.IsNullOrEmpty(newrow["CREATION_DATE"].ToString()) ? Convert.ToDateTime(newrow["CREATION_DATE"]) : new DateTime();
                    ep.Employee.No = EmpNo;
                    ep.Customize_Company = customizedCompany;

                    #region processingPeriod and getting old department etc
                    int b = 0;
                    while (b < lstAllWithinRange.Count)
                    {
                        // Only months at or after the new row's period are written, so months
                        // belonging to an earlier progression keep their values.
                        if (Convert.ToInt32(sPeriod2) <= Convert.ToInt32(lstAllWithinRange[b]))
                        {
                            ep.Employee.Period.Value = lstAllWithinRange[b];
                            dtDobNew = DateTime.ParseExact(dtDobNew.ToString("dd/MM/yyyy"), "d/M/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                            // Age in years from whole months: the period's year*12+month minus the
                            // birth year*12+birth month, divided by 12 in double, so 363 months
                            // becomes 30.25.
                            myAge = Convert.ToInt32(lstAllWithinRange[b].Substring(4, 2)) + (Convert.ToInt32(lstAllWithinRange[b].Substring(0, 4)) * 12) - ((dtDobNew.Year * 12) + dtDobNew.Month);
                            myAge = myAge / 12;
                            ep.Employee.Myage = myAge;
                            // An existing month is updated. When payroll has already run up to or
                            // past it, that month's payroll history is corrected with the new
                            // organisation values and the employer reference.
                            if (dtEmpServ.Select("PERIOD = '" + lstAllWithinRange[b] + "'").Length > 0)
                            {
                                empservDAL.UpdateEmpServ(ep, dbconn);
                                if (strAlreadyPeriod != string.Empty)
                                {
                                    if (Convert.ToInt32(strAlreadyPeriod) >= Convert.ToInt32(lstAllWithinRange[b]))
                                    {
                                        ModifyRecord modifyRecord = new ModifyRecord();
                                        PHtrxDAL phtrxDAL = new PHtrxDAL();

                                        modifyRecord.EMP_NO = EmpNo;
                                        modifyRecord.PERIOD = lstAllWithinRange[b];
                                        modifyRecord.DEPARTMENT = ep.Employee.Department.Value;
                                        modifyRecord.COSTCENTER = ep.Employee.EmployeeCostCentre[0].CostCentre.Value;
                                        modifyRecord.CATEGORY = ep.Employee.Category.Value;
                                        modifyRecord.COMPANY = ep.Employee.Company.Code;
                                        modifyRecord.CPFREFERENCE = CpfRefNumber;
                                        modifyRecord.SECTION = ep.Employee.Section.Value;
                                        modifyRecord.DIVISION = ep.Employee.Division.Value;
                                        modifyRecord.CLASSIFICATION_CODE = ep.Employee.Classification.Value;
                                        phtrxDAL.UpdatePhtrxFromCareerPage(modifyRecord, dbconn);
                                    }
                                }
                            }
                            else
                            {
                                // A new month is inserted, and a placeholder row is added to the
                                // in-memory table so that a later progression row updates it
                                // instead of inserting it again.
                                empservDAL.InsertEmpServ(ep, dbconn);
                                DataRow drnew = dtEmpServ.NewRow();
                                drnew["PERIOD"] = lstAllWithinRange[b];
                                dtEmpServ.Rows.Add(drnew);
                            }
                            // Service years and months are refreshed for every month written,
                            // whether it was inserted or updated.
                            empservDAL.UpdateServiceYearAndMonth(EmpNo, lstAllWithinRange[b], dbconn);
                        }
                        b++;
                    }
                    #endregion

                    #endregion
                }
            }
            return "";
        }
        /// <summary>
        /// Returns the PERIOD of the first row CheckProcessRecord finds for the employee and
        /// period, or an empty string when there is none.
        /// </summary>
        public string IsAlreadyProcess(string EmpNo, string sPeriod, string CustomizeCompany, DbConnect dbconn)
        {
            YTDEmployeeDAL ytdRunDAL = new YTDEmployeeDAL();
            string sPeriodRet = string.Empty;
            try
            {
                DataTable dt = ytdRunDAL.CheckProcessRecord(EmpNo, sPeriod, CustomizeCompany, dbconn);
                if (dt.Rows.Count > 0)
                {
                    sPeriodRet = dt.Rows[0]["PERIOD"].ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ytdRunDAL = null;
            }
            return sPeriodRet;
        }
        /// <summary>
        /// Lists yyyyMM strings for every month of every year from iStartYear to iEndYear
        /// inclusive, so 2 years give 24 entries; an end year before the start year gives an empty
        /// list.
        /// </summary>
        private List<string> PeriodInYearRange(int iStartYear, int iEndYear)
        {
            List<string> lstRet = new List<string>();
            for (int y = iStartYear; y <= iEndYear; y++)
            {
                for (int v = 1; v <= 12; v++)
                {
                    lstRet.Add(y.ToString() + v.ToString().PadLeft(2, '0'));
                }
            }
            return lstRet;
        }
        #endregion

    }
}
