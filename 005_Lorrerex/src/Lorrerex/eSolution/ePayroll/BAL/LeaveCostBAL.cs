/*
 * Builds the data behind the leave-costing report and two customer-specific leave and bonus
 * accrual reports, each returned as a DataSet of in-memory tables. LoadFormula and ReportFormat
 * return fixed lookup tables, and their codes drive the later choices. LoadData sorts the
 * requested leave codes into two groups with GetCode, sends the request to one EmpLvtxDAL loader
 * chosen by report type and format, and then rejects the result if any employee has zero work
 * days. ProcessLeaveAndBonusAccrualReport chooses between two accrual computations by custom key.
 * Both computations read salary, leave-transaction and rate data through DAL classes, work out
 * per-employee amounts, and total them by cost centre or by section and month. All database work
 * goes through the dbconn member, which is opened on demand when it is null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Globalization;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Business layer for leave costing and accrual reports. It inherits the dbconn member and
    /// OpenDB from BaseBAL, and every query method below relies on that connection.
    /// </summary>
    public class LeaveCostBAL : BaseBAL, 
        EpayrollServiceLibrary.ILeaveCostBAL
    {
        /// <summary>
        /// Leaves dbconn unset, so each query method opens its own connection when first called.
        /// </summary>
        public LeaveCostBAL()
        { }

        /// <summary>
        /// Hands an existing connection to the base class, so the query methods reuse it instead of
        /// opening one. LoadData does not close a connection it did not open.
        /// </summary>
        public LeaveCostBAL(DbConnect dbconnect)
            : base(dbconnect)
        { }
        
        /// <summary>
        /// Returns a one-table DataSet of fixed formula choices: a display text in Desc and a
        /// string code "1" to "4" in Code. No database is read; the token built on the next line is
        /// not used for a query.
        /// </summary>
        public DataSet LoadFormula(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();

            try
            {
                // Both columns are untyped, which makes them string columns, so callers get the
                // codes back as text.
                DataTable dt = new DataTable();
                dt.Columns.Add("Desc");
                dt.Columns.Add("Code");
                
                // The row order here is the order in which the choices are listed to the caller.
                dt.Rows.Add("Day work per week", "1");
                dt.Rows.Add("Current Month GRP Rate", "2");
                dt.Rows.Add("Basic Pay / 26", "3");
                dt.Rows.Add("Basic Pay / Working Days", "4");
                
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ds;
        }

        /// <summary>
        /// Returns the fixed list of report formats. The Value column is typed Int32 so that the
        /// values 1 to 4 bind as numbers, while LoadData compares the chosen format as the strings
        /// "1" to "4".
        /// </summary>
        public DataSet ReportFormat(AccessToken accesstoken)
        {
            DataSet ds = new DataSet();
            DataTable ReportFormat = new DataTable();
            try
            {
                ReportFormat.Columns.Add("Desc");
                ReportFormat.Columns.Add("Value", typeof(Int32));
                ReportFormat.Rows.Add("Format 1", 1);
                ReportFormat.Rows.Add("Format 2", 2);
                ReportFormat.Rows.Add("Format 3", 3);
                // Value 4 is the format that LoadData sends to LoadCostingReport_BFACCRUAL, with
                // the first code group forced to ANNU.
                ReportFormat.Rows.Add("BF Accrual", 4);

                ds.Tables.Add(ReportFormat);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        #region Methods
        /// <summary>
        /// Splits the caller's comma-separated leave codes into two groups. output[0] holds the
        /// codes not found in the looked-up list, and output[1] holds the codes that are found.
        /// Each group is joined with "','" so a DAL can wrap it in outer quotes to form an SQL IN
        /// list. Example: Code.Value "'ANNU','X1'", with X1 in the list, gives output[0] = "ANNU"
        /// and output[1] = "X1".
        /// </summary>
        private string[] GetCode(Code Code, DbConnect dbconn)
        {
            bool Found = false;
            
            string[] output = new string[2];
            // Quotes are removed before the split, so quoted and unquoted inputs give the same
            // codes. The parts are not trimmed, so "A, B" yields " B", which cannot equal any
            // trimmed value from the query.
            string[] codes = Code.Value.Replace("'", "").Split(',');
            string CAT1 = string.Empty;
            string CAT2 = string.Empty;

            // The first half turns the comma-separated VALUE of the ELEAVE/OIL_LV_CODE setup row
            // into XML <M> elements and shreds them into trimmed rows. UNION adds every CODE row
            // with category LEA and leave type OIL and drops duplicates. The result is a single
            // column named Value, which is read below as dr["VALUE"]; DataRow column lookup
            // ignores case here.
            string sql = "SELECT LTRIM(RTRIM(Split.a.value('.', 'VARCHAR(MAX)'))) 'Value' " +
                         "FROM( " +
                         " SELECT CAST('<M>' + REPLACE([VALUE], ',', '</M><M>') + '</M>' AS XML) AS Data " +
                         " FROM E_SETUP0 WHERE CATEGORY='ELEAVE' " +
                         " AND PARAM='OIL_LV_CODE' " +
                         " ) AS A CROSS APPLY Data.nodes('/M') AS Split(a)" +
                         " UNION " +
                         " SELECT CODE 'VALUE' FROM CODE WHERE CATEGORY='LEA' AND LEAVE_TYPE='OIL'";
            DataTable dt = new DataTable();
            dbconn.OpenTable(sql, ref dt);

            // Each input code lands in exactly one group. If the query returns no rows, every code
            // goes to the first group.
            foreach (string code in codes)
            {
                if (dt.Rows.Count > 0)
                {
                    foreach(DataRow dr in dt.Rows)
                    {
                        // The comparison is exact and case-sensitive against the trimmed database
                        // value. The inner loop stops at the first match.
                        if(code.ToString() == dr["VALUE"].ToString().Trim())
                        {
                            // A separator goes in only between entries, so a single match gives
                            // just the bare code with no leading or trailing quotes.
                            if (CAT2 != string.Empty) CAT2 += "','";
                            CAT2 += code.ToString();
                            Found = true;
                            break;
                        }
                    }
                }

                // Found is still false only when no row matched this code, so unmatched codes,
                // empty fragments included, are appended to the first group.
                if (!Found)
                {
                    if (CAT1 != string.Empty) CAT1 += "','";
                    CAT1 += code.ToString();
                }
                // Found is reset so that a match for one code does not carry over into the next.
                Found = false;
            }

            // Either slot can be an empty string when no code falls into that group. An empty
            // Code.Value gives a single empty fragment, which ends up in output[0] as an empty
            // string.
            output[0] = CAT1;
            output[1] = CAT2;

            return(output);
        }
        /// <summary>
        /// Builds the leave-costing report. It opens dbconn if needed, fills ReportUtil.CAT1 and
        /// CAT2, chooses the DAL loader, and then checks the EmployeeData table for employees with
        /// no work days. It throws if the type and format pair is not recognised, or if any such
        /// employee exists; in that case the data is discarded and only the HTML message reaches
        /// the caller.
        /// </summary>
        public DataSet LoadData(Company company, Cycle cycle, LeaveCost leavecost, Department Department, Code Code, ReportUtility ReportUtil, Query query, Period period, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpLvtxDAL EmpLvtxDAL = new EmpLvtxDAL();
            DataSet ds;
            string customize_company = accesstoken.Customize_Company;
            bool isOenConnection = false;

            try
            {
                // The method owns the connection only when it creates it here. isOenConnection
                // records that, so the finally block closes only this connection and leaves one
                // passed in through the constructor open.
                if (dbconn == null)
                {
                    isOenConnection = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(dbtoken);
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                }

                // Format "4" always uses ANNU as the first code group and an empty second group,
                // ignoring the codes the caller picked.
                if (ReportUtil.ReportFormat == "4")
                {
                    ReportUtil.CAT1 = "ANNU";
                    ReportUtil.CAT2 = "";
                }
                else
                {
                    // GetCode runs its query twice, once for each slot, so the two groups come
                    // from two separate reads of the same lists.
                    ReportUtil.CAT1 = GetCode(Code, dbconn)[0];
                    ReportUtil.CAT2 = GetCode(Code, dbconn)[1];
                }

                // Formats 1 and 2 are accepted only with type S or D, and both types call the same
                // loader. Formats 3 and 4 accept any type. Format 1 with any other type falls
                // through to the exception below. Only the format 1 loader receives
                // customize_company.
                if (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "1")
                    ds = EmpLvtxDAL.LoadCostingReport1(company, cycle, leavecost, Department, Code, ReportUtil, query, period, dbconn, customize_company);
                else if (ReportUtil.ReportType == "D" && ReportUtil.ReportFormat == "1")
                    ds = EmpLvtxDAL.LoadCostingReport1(company, cycle, leavecost, Department, Code, ReportUtil, query, period, dbconn, customize_company);
                else if (ReportUtil.ReportType == "S" && ReportUtil.ReportFormat == "2")
                    ds = EmpLvtxDAL.LoadCostingReport2(company, cycle, leavecost, Department, Code, ReportUtil, query, period, dbconn);
                else if (ReportUtil.ReportType == "D" && ReportUtil.ReportFormat == "2")
                    ds = EmpLvtxDAL.LoadCostingReport2(company, cycle, leavecost, Department, Code, ReportUtil, query, period, dbconn);
                else if (ReportUtil.ReportFormat == "3")
                    ds = EmpLvtxDAL.LoadCostingReport3(company, cycle, leavecost, Department, Code, ReportUtil, query, period, dbconn);
                else if (ReportUtil.ReportFormat == "4")
                    ds = EmpLvtxDAL.LoadCostingReport_BFACCRUAL(company, cycle, leavecost, Department, Code, ReportUtil, query, period, dbconn);
                else
                {
                    // This is raised inside the try, so it passes through the catch and finally
                    // like any other failure, and a connection opened here is still closed.
                    throw new Exception("Invalid Report Type/Format");
                }

                // Starts the HTML body of the zero-work-day error. Every flagged employee is
                // numbered into emplist and wrapped in a left-aligned div inside this centred one.
                string sb = "<div style=\"text-align: center;\"> Employee with 0 work day.\n" +
			                "-----------------------------------\n";
                string emplist = string.Empty;
                bool Found = false;
                int i = 0;

                // Only a result containing an EmployeeData table is checked; other loaders'
                // results pass through unchanged.
                if (ds.Tables.Contains("EmployeeData"))
                {
                    for (int intID = 0; intID < ds.Tables["EmployeeData"].Rows.Count; intID++)
                    {
                        DataRow dr = ds.Tables["EmployeeData"].Rows[intID];
                        // Both a null and a zero DAY_WORK_PERWEEK count as zero work days. The
                        // null test comes first because Convert.ToDecimal would fail on DBNull.
                        if (dr["DAY_WORK_PERWEEK"] == DBNull.Value || Convert.ToDecimal(dr["DAY_WORK_PERWEEK"]) == 0)
                        {
                            i++;
                            Found = true;
                            // Builds a numbered list, for example "1. E001\n2. E007\n" for two
                            // flagged employees. After the loop, Found causes the whole list to be
                            // thrown as one message instead of failing on the first match.
                            emplist = emplist + i.ToString() + ". " + dr["EMP_NO"].ToString() + "\n"; 
                         }
                    }
                }
                
                //throw the error at the end
                if (Found) throw new Exception(sb +
                    "<div style=\"width: 18%; position: relative; justify-self: center; text-align: left;\">"+ emplist + "</div> </div>");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // dbconn is set back to null after closing, so the next call on this instance
                // opens a fresh connection instead of reusing a closed one.
                if (isOenConnection)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Chooses an accrual computation by AccessTokenDB.CustomKey. MELRETRA and SELTADEX each
        /// map to one method. Any other key returns an empty DataSet with no tables, so callers
        /// must handle a table count of zero.
        /// </summary>
        public DataSet ProcessLeaveAndBonusAccrualReport(Query query, Period period, AccessTokenDB access)
        {
            DataSet returnDataSet = new DataSet();
            // The two checks are independent ifs, but one key cannot equal both strings, so at
            // most one computation runs.
            if (access.CustomKey == "MELRETRA")
                returnDataSet = MelretraProcessLeaveAndBonusAccrualReport(query, period, access);
            if (access.CustomKey == "SELTADEX")
                returnDataSet = ProcessAccrualLeaveLastYearAndCurrent(query, period, access);
            return returnDataSet;
        }

        /// <summary>
        /// Builds five tables for one pay period: per-employee leave accrual, per-employee bonus
        /// and commission accrual, a one-row leave total, a row of counts, and per-cost-centre
        /// bonus totals. The steps run in a fixed order. HAS_CPF is flagged on the source rows, the
        /// two detail tables are built and adjusted by allowance amounts, the values are computed,
        /// then the totals, and finally the sort and numbering.
        /// </summary>
        private DataSet MelretraProcessLeaveAndBonusAccrualReport(Query query, Period period, AccessTokenDB access)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(access);

            // Timeout 0 is set only on a connection opened here. The next line relies on OpenDB
            // having set dbconn. This connection stays in the member when the method returns.
            if (dbconn == null)
            {
                OpenDB(dbtoken);
                dbconn.Timeout = 0;
            }

            DataSet ds = new DataSet();

            LeaveTrxDAL leavetrxDAL = new LeaveTrxDAL();
            EmployeeProgressionDAL empprogressionDAL = new EmployeeProgressionDAL();
            EmpMiscDAL empmiscDAL = new EmpMiscDAL();
            EmpServDAL empservDAL = new EmpServDAL();
            ESETUP0DAL et0DAL = new ESETUP0DAL();
            CpfDAL cpfDAL = new CpfDAL();
            EmpalwDAL empalwDAL = new EmpalwDAL();
            
            string LeavType = string.Empty;
            // The leave type comes from setup (epayroll / customize_accrual / value 1), with ANNU
            // used when no setup value exists.
            LeavType = et0DAL.GetSubValueByParamAndCategoryAndValue("epayroll", "customize_accrual", "1", dbconn);
            if (LeavType == "") LeavType = "ANNU";

            // Only allowance rows of pay type AW are read into dtEmpalwData, and their AMT is
            // added to basic pay below.
            string PayType = "AW"; //hardcode

            // period.Value must be yyyyMM. Parsing the first day, adding a month and stepping back
            // one day gives the last day of the period month, for example "202402" to 2024-02-29.
            DateTime date = DateTime.ParseExact(period.Value + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(1);
            DateTime endDate = date.AddDays(-1);

            // Every later step starts from these progression rows. The DAL result must have a
            // writable HAS_CPF column, since it is set below.
            DataTable dtEmployeeProgression = empprogressionDAL.GetSalarybyPayperiodAndEmpNo(query.XQuery, endDate, dbconn, period);
            DataTable dtLeaveTrx = leavetrxDAL.GetDataByDesc(GetPeriodDescription(period.Value), query.XQuery, period.Value.Substring(0, 4), LeavType, dbconn);
            DataTable dtNumericFields = empmiscDAL.GetNumeric1And2(query.XQuery, dbconn);
            DataTable dtLenData = empservDAL.GetLenOfServiceYear(query.XQuery, period.Value, dbconn);
            DataTable dtEmpalwData = empalwDAL.GetAlwCodeAmt(period, PayType, dbconn);
            
            //Setup datatable for processing Leave Accrual
            DataTable dt1 = SetLeaveAccrualDataTable();
            // With no employees the method returns a DataSet that has no tables at all, not five
            // empty ones.
            if (dtEmployeeProgression == null || dtEmployeeProgression.Rows.Count == 0)
                return ds;
            else
            {
                //Checked for has CPF
                foreach (DataRow drEmp in dtEmployeeProgression.Rows)
                {
                    // Starts every employee as false, so only a rate lookup that returns a
                    // non-empty EMPLOYER_MAX marks an employee as contributing.
                    drEmp["HAS_CPF"] = false;
                    DateTime dtDob = Convert.ToDateTime(drEmp["DOB"]);
                    // An empty PR approval date becomes DateTime.MinValue. GetActualFund then
                    // treats it as a date far in the past.
                    DateTime dtPrAppDate = drEmp["PR_APPROVE_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(drEmp["PR_APPROVE_DATE"]);
                    string FundLevy = drEmp["FUND_LEVY"].ToString().Trim();
                    // GetActualFund maps the stored fund levy to the category used by the rate
                    // table. An empty result means no lookup, so HAS_CPF stays false.
                    string sActualFundlevy = GetActualFund(FundLevy, dtPrAppDate, period.Value);

                    // The age in years, found from DOB by CalYear, is passed as the band for the
                    // employer rate lookup.
                    Double LeaveAccrualEmpYears = CalYear(dtDob, period.Value);
                    if (sActualFundlevy != String.Empty)
                    {
                        // One database lookup per employee, by year, category and age.
                        DataTable dtEmployerMax = cpfDAL.GetEmployerMax(period.Year, sActualFundlevy, LeaveAccrualEmpYears, dbconn);
                        if (dtEmployerMax != null && dtEmployerMax.Rows.Count > 0)
                            if (dtEmployerMax.Rows[0]["EMPLOYER_MAX"].ToString() != string.Empty)
                                drEmp["HAS_CPF"] = true;
                    }
                }

                // Copies identity, salary and cost-centre fields into the leave table. NEW_SALARY
                // becomes BASIC_PAY here, and the allowance amounts are added on top in the next
                // loop.
                foreach (DataRow drEmp in dtEmployeeProgression.Rows)
                {
                    // building datarow
                    DataRow drEmpLeave = dt1.NewRow();
                    drEmpLeave["EMP_NO"] = drEmp["EMP_NO"];
                    drEmpLeave["EMP_NAME"] = drEmp["EMP_NAME"];
                    drEmpLeave["HIRED_DATE"] = drEmp["HIRED_DATE"];
                    drEmpLeave["TERMINATION_DATE"] = drEmp["TERMINATION_DATE"];
                    drEmpLeave["NEW_IC"] = drEmp["NEW_IC"];
                    drEmpLeave["BASIC_PAY"] = drEmp["NEW_SALARY"];
                    drEmpLeave["COST_CENTRE"] = drEmp["COST_CENTRE"];
                    drEmpLeave["COST_CENTER_DESC"] = drEmp["COST_CENTER_DESC"];
                    drEmpLeave["HAS_CPF"] = drEmp["HAS_CPF"];

                    dt1.Rows.Add(drEmpLeave);
                }

                // Scans every allowance row for every employee, so several AW rows for one
                // employee all add to BASIC_PAY. For example, 2600 plus rows of 200 and 100 gives
                // 2900.
                foreach (DataRow drEmp in dt1.Rows)
                {
                    string empno = drEmp["EMP_NO"].ToString().Trim();
                    foreach (DataRow drEmpalw in dtEmpalwData.Rows)
                    {
                        string empno2 = drEmpalw["EMP_NO"].ToString().Trim();
                        // Employee numbers are trimmed on both sides, because the two sources may
                        // pad them differently.
                        if (empno == empno2)
                        {
                            // Basic Pay is added with Comm1 Amount
                            drEmp["BASIC_PAY"] = Convert.ToDouble(drEmp["BASIC_PAY"]) + Convert.ToDouble(drEmpalw["AMT"]);
                        }
                    }
                }
               
                foreach (DataRow drEmp in dt1.Rows)
                {
                    // Only the first matching leave-transaction row is used. An employee with no
                    // row takes the else branch, where every amount is zero.
                    DataRow[] dr = dtLeaveTrx.Select("EMPCODE='" + drEmp["EMP_NO"].ToString() + "'");
                    if (dr.Length > 0)
                    {
                        drEmp["BF"] = dr[0]["TXBF2"];
                        drEmp["FULLENT"] = dr[0]["TXTOTAL"];
                        drEmp["ADJU"] = dr[0]["TXADJU"];

                        // By default the employee counts as having worked every month up to the
                        // period month, for example 6 for period 202406.
                        double WorkingMonth = endDate.Month;
                        // Only hires in the same year as the period end are pro-rated. A hire in
                        // an earlier year keeps the full month count.
                        if (Convert.ToDateTime(drEmp["HIRED_DATE"]).Year == endDate.Year)
                        {
                            WorkingMonth = 0;
                            int HiredDay = Convert.ToDateTime(drEmp["HIRED_DATE"]).Day;
                            int HiredMonth = Convert.ToDateTime(drEmp["HIRED_DATE"]).Month;
                            // month stays fixed at the hire month while mon runs from 1 to the
                            // period month. Months before the hire give 0, the hire month gives
                            // 0.5 when the hire day is the 16th or later and 1 otherwise, and each
                            // later month adds 1. Example: hired 2024-04-20, period 202406, gives
                            // 0, 0, 0, then 0.5, 1.5, 2.5.
                            for (int month = HiredMonth, mon = 1; mon <= endDate.Month; mon++)
                            {
                                if (month > mon)
                                    WorkingMonth = 0;
                                else if (month == mon)
                                {
                                    if (HiredDay >= 16)
                                        WorkingMonth = WorkingMonth + 0.5;
                                    else
                                        WorkingMonth = WorkingMonth + 1;
                                }
                                else
                                    WorkingMonth = WorkingMonth + 1;
                            }
                        }
                        // With no months worked, or no yearly entitlement, YTD is 0. Otherwise the
                        // entitlement is pro-rated and snapped to half days. Example: 2.5 months
                        // with TXTOTAL 14 gives 2.5 / 12 × 14 = 2.9167, which CalculateYearToDate
                        // turns into 3.
                        if (WorkingMonth == 0 || Convert.ToDouble(dr[0]["TXTOTAL"]) == 0)
                            drEmp["YTD"] = 0;
                        else
                            drEmp["YTD"] = CalculateYearToDate(WorkingMonth / 12 * Convert.ToDouble(dr[0]["TXTOTAL"]));

                        drEmp["TAKEN"] = dr[0]["TXTAKE"];
                        drEmp["FORFEIT"] = dr[0]["TXFORFEIT"];

                        if (drEmp["TAKEN"].ToString() == string.Empty) drEmp["TAKEN"] = 0;
                        if (drEmp["FORFEIT"].ToString() == string.Empty) drEmp["FORFEIT"] = 0;
                        if (drEmp["BF"].ToString() == string.Empty) drEmp["BF"] = 0;
                        if (drEmp["ADJU"].ToString() == string.Empty) drEmp["ADJU"] = 0;

                        // Balance = year-to-date entitlement − taken + forfeit + brought forward.
                        // Example: YTD 3, taken 1, forfeit 0, BF 2 gives 4.
                        drEmp["LEAVEBAL"] = Convert.ToDouble(drEmp["YTD"]) - Convert.ToDouble(drEmp["TAKEN"]) + Convert.ToDouble(drEmp["FORFEIT"]) + Convert.ToDouble(drEmp["BF"]);

                        decimal dLeaveBalNew = drEmp["LEAVEBAL"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drEmp["LEAVEBAL"]);

                        // Values the balance with a daily rate of basic × 12 / 260, rounded to 6
                        // places. Example: basic 2600 gives 120 per day, so a balance of 4 gives
                        // 480.
                        if (drEmp["BASIC_PAY"].ToString() != string.Empty)
                            drEmp["SGD"] = Math.Round(Convert.ToDecimal(drEmp["BASIC_PAY"]) * 12 / 260 * dLeaveBalNew, 6);
                        else
                            drEmp["SGD"] = 0;

                        // HAS_CPF is a string column holding the stored boolean text, so the
                        // comparison is on upper-cased "TRUE". The contribution is a fixed 17% of
                        // SGD; 480 gives 81.6.
                        if (drEmp["HAS_CPF"].ToString().ToUpper() == "TRUE")
                            drEmp["CPF"] = Math.Round(Convert.ToDecimal(drEmp["SGD"]) * Convert.ToDecimal(0.17), 6);
                        else
                            drEmp["CPF"] = 0;
                    }
                    else
                    {
                        // Employees without a leave-transaction row report zeros, but ADJU stays
                        // null in this branch.
                        drEmp["BF"] = 0;
                        drEmp["FULLENT"] = 0;
                        drEmp["YTD"] = 0;
                        drEmp["TAKEN"] = 0;
                        drEmp["FORFEIT"] = 0;
                        drEmp["LEAVEBAL"] = 0;
                        drEmp["SGD"] = 0;
                        drEmp["CPF"] = 0;
                    }
                }

                // AcceptChanges is called before the sums and sorts that follow.
                dt1.AcceptChanges();

                //Setup datatable for processing Bonus Accrual
                DataTable dt2 = SetBonusAccrualDataTable();
                // The bonus table is rebuilt from the source rows, starting again from NEW_SALARY.
                // The allowance addition is therefore repeated for it rather than taken over from
                // the leave table.
                foreach (DataRow drEmp in dtEmployeeProgression.Rows)
                {
                    // building datarow
                    DataRow drEmpLeave = dt2.NewRow();
                    drEmpLeave["EMP_NO"] = drEmp["EMP_NO"];
                    drEmpLeave["EMP_NAME"] = drEmp["EMP_NAME"];
                    drEmpLeave["HIRED_DATE"] = drEmp["HIRED_DATE"];
                    drEmpLeave["TERMINATION_DATE"] = drEmp["TERMINATION_DATE"];
                    drEmpLeave["NEW_IC"] = drEmp["NEW_IC"];
                    drEmpLeave["BASIC_PAY"] = drEmp["NEW_SALARY"];
                    drEmpLeave["PAY_GROUP"] = drEmp["PAY_GROUP"];
                    drEmpLeave["COST_CENTRE"] = drEmp["COST_CENTRE"];
                    drEmpLeave["COST_CENTER_DESC"] = drEmp["COST_CENTER_DESC"];
                    drEmpLeave["HAS_CPF"] = drEmp["HAS_CPF"];
                    dt2.Rows.Add(drEmpLeave);
                }
                // Same allowance addition as for the leave table: every AW row for the employee is
                // summed into BASIC_PAY.
                foreach (DataRow drEmp in dt2.Rows)
                {
                    string empno = drEmp["EMP_NO"].ToString().Trim();
                    foreach (DataRow drEmpalw in dtEmpalwData.Rows)
                    {
                        string empno2 = drEmpalw["EMP_NO"].ToString().Trim();
                        if (empno == empno2)
                        {
                            // Basic Pay is added with Comm1 Amount
                            drEmp["BASIC_PAY"] = Convert.ToDouble(drEmp["BASIC_PAY"]) + Convert.ToDouble(drEmpalw["AMT"]);
                        }
                    }
                }
                // Works out bonus, commission and AWS accruals for one employee. The inputs are
                // the per-employee numeric fields (NUMERIC1 to 4, CHAR2, BOOLEAN2), length of
                // service, and the period. Missing fields leave Bonus, Accrual and the commissions
                // at 0 and Commission at 13.
                foreach (DataRow drEmp in dt2.Rows)
                {
                    decimal Bonus = 0;
                    decimal Accrual = 0;
                    // 13 is the default. Only a positive NUMERIC3 replaces it, and only a value
                    // other than 13 is added to Basic, below.
                    decimal Commission = 13;
                    bool isVariable = false;
                    decimal OTPerEmploymentCommission = 0;
                    decimal FullYearCommission = 0;
                    // Basic already includes the AW allowance amounts added above.
                    decimal Basic = Convert.ToDecimal(drEmp["BASIC_PAY"]);
                    decimal TotalCalendarDays = 0;
                    decimal commission;
                    string EmpNo = drEmp["EMP_NO"].ToString().Trim();
                    string Period = period.Value;
                    string sPayGroup = drEmp["PAY_GROUP"].ToString().Trim();

                    PayGroup pg1 = new PayGroup(new Employee());
                    pg1.Period.Value = period.Value;
                    pg1.Period.sPeriod = period.Value;
                    pg1.Employee.No = EmpNo;
                    pg1.Code = sPayGroup;

                    // Counts calendar days from 1 January to the end of the period month,
                    // inclusive. Example: 202406 in 2024 gives 182, because 2024 is a leap year.
                    // No 365-day adjustment is made here, unlike CalculateTotalDaysYTD.
                    DateTime FstDayCurrPer = Convert.ToDateTime(period.Value.Substring(0, 4) + "-01-01");
                    DateTime date3 = DateTime.ParseExact(period.Value + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(1);
                    DateTime endDate3 = date3.AddDays(-1);

                    TotalCalendarDays = Convert.ToDecimal((endDate3 - FstDayCurrPer).TotalDays + 1);

                    // Only the first matching row of numeric fields is used.
                    DataRow[] dr3 = dtNumericFields.Select("EMP_NO='" + EmpNo + "'");
                    if (dr3.Length > 0)
                    {
                        string N1 = dr3[0]["NUMERIC1"].ToString().Trim();
                        string N2 = dr3[0]["NUMERIC2"].ToString().Trim();
                        string N3 = dr3[0]["NUMERIC3"].ToString().Trim();
                        string N4 = dr3[0]["NUMERIC4"].ToString().Trim();
                        string C2 = dr3[0]["CHAR2"].ToString().Trim();
                        string B2 = dr3[0]["BOOLEAN2"].ToString().Trim();

                        if (N1 == string.Empty)
                            Bonus = 0;
                        else
                            Bonus = Convert.ToDecimal(N1);

                        if (N2 == string.Empty)
                            Accrual = 0;
                        else
                            Accrual = Convert.ToDecimal(N2);

                        if (N3 != string.Empty && Convert.ToDouble(N3) > 0)
                            Commission = Convert.ToDecimal(N3);

                        if (N4 == string.Empty)
                            OTPerEmploymentCommission = 0;
                        else
                            OTPerEmploymentCommission = Convert.ToDecimal(N4);
                        if (C2 == string.Empty)
                            FullYearCommission = 0;
                        else
                            FullYearCommission = Convert.ToDecimal(C2);

                        // Only the exact text "T" selects the variable-commission path.
                        if (B2 == "T")
                            isVariable = true;
                        else
                            isVariable = false;

                        // Any commission value other than the default 13 is added to Basic, which
                        // then feeds every accrual below.
                        if (Commission != 13)
                            Basic = Basic + Commission;
                    }

                    // With no length-of-service row both values stay 0, so the employee is treated
                    // as having under one year of service.
                    int noofmonLenSvs_Yrs = 0; int noofmonLenSvs_Mth = 0;
                    DataRow[] drLenData = dtLenData.Select("EMP_NO='" + EmpNo + "'");
                    if (drLenData.Length > 0)
                    {
                        noofmonLenSvs_Yrs = Convert.ToInt32(drLenData[0]["LEN_OF_SVS_YRS"].ToString().Trim());
                        noofmonLenSvs_Mth = Convert.ToInt32(drLenData[0]["LEN_OF_SVS_MTH"].ToString().Trim());
                    }

                    drEmp["BONUS"] = Bonus;
                    drEmp["ACCRUAL"] = Accrual;

                    // The fields hold whole percentages, for example 10 for 10%.
                    decimal percentBonus = Bonus / 100;
                    decimal percentAccrual = Accrual / 100;
                    decimal percentOTPerEmploymentCommission = OTPerEmploymentCommission / 100;

                    decimal commissionAccrualFullYear = 0;

                    // Both are yearly figures from the monthly Basic. For example, Basic 3000 with
                    // NUMERIC4 = 10 gives a commission of 3600. With NUMERIC1 = 100 the full-year
                    // bonus is 36000.
                    commission = Math.Round((Convert.ToDecimal(Basic * 12) * percentOTPerEmploymentCommission), 6);
                    commissionAccrualFullYear = Math.Round(Convert.ToDecimal(Basic) * 12 * percentBonus, 6);
                    drEmp["FULLYEARCOMMISSION"] = commission;
                    drEmp["COMMISSIONACCRUAL"] = 0;

                    // The day count uses a 365-day year, so it matches the /365 on the next
                    // branch.
                    int totalDaysYTD = CalculateTotalDaysYTD(period);
                    // Under one year of service, commission accrues by days: 3600 × 182 / 365 ≈
                    // 1795.07 for period 202406 in 2024. Otherwise a variable employee takes the
                    // CHAR2 amount as is, and everyone else accrues by months: 3600 × 6 / 12 =
                    // 1800.
                    if (noofmonLenSvs_Yrs < 1)
                        drEmp["COMMISSIONACCRUAL"] = commission * totalDaysYTD / 365;
                    else
                    {
                        if (isVariable)
                            drEmp["COMMISSIONACCRUAL"] = FullYearCommission;
                        else
                            drEmp["COMMISSIONACCRUAL"] = Math.Round(Convert.ToDecimal(commission * (decimal) int.Parse(period.Month)) / 12, 6);
                    }

                    // Scans the source rows for this employee and, when HAS_CPF is true, looks up
                    // the employer rate again. COMMISSIONCPF = commission accrual × EMPLOYER_MAX /
                    // 100. Employees without a contribution leave COMMISSIONCPF null.
                    foreach (DataRow drEmpLenData in dtEmployeeProgression.Rows)
                    {
                        if (drEmpLenData["EMP_NO"].ToString().Trim() == EmpNo && drEmpLenData["Has_CPF"].ToString().ToUpper() == "TRUE")
                        {
                            DateTime dtDob = Convert.ToDateTime(drEmpLenData["DOB"]);
                            DateTime dtPrAppDate = drEmpLenData["PR_APPROVE_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(drEmpLenData["PR_APPROVE_DATE"]);
                            string FundLevy = drEmpLenData["FUND_LEVY"].ToString().Trim();
                            string sActualFundlevy = GetActualFund(FundLevy, dtPrAppDate, period.Value);

                            Double LeaveAccrualEmpYears = CalYear(dtDob, period.Value);
                            if (sActualFundlevy != String.Empty)
                            {
                                DataTable dtEmployerMax = cpfDAL.GetEmployerMax(period.Year, sActualFundlevy, LeaveAccrualEmpYears, dbconn);

                                // The converted EMPLOYER_MAX is read as a whole percentage, so 17
                                // gives 17% of the commission accrual.
                                if (dtEmployerMax != null && dtEmployerMax.Rows.Count > 0)
                                drEmp["COMMISSIONCPF"] = Convert.ToDecimal( 
                                    Convert.ToDecimal(drEmp["COMMISSIONACCRUAL"]) * 
                                    (Convert.ToDecimal(dtEmployerMax.Rows[0]["EMPLOYER_MAX"].ToString()) / 100));
                            }
                        }
                    }

                    // BONUS_SGD pro-rates the full-year bonus by calendar days and by the accrual
                    // percentage. Example: 36000 / 365 × 0.5 × 182 ≈ 8975.34.
                    drEmp["BONUS_FULL"] = commissionAccrualFullYear;
                    // The division by 365 happens before the multiplication, so the result is not
                    // rounded here; only the CPF figure below is rounded to 6 places.
                    drEmp["BONUS_SGD"] = (commissionAccrualFullYear / 365 * percentAccrual) * TotalCalendarDays;
                    if (drEmp["HAS_CPF"].ToString().ToUpper() == "TRUE")
                    {
                        drEmp["BONUS_CPF"] = Math.Round(Convert.ToDecimal(drEmp["BONUS_SGD"]) * Convert.ToDecimal(0.17), 6);
                     }
                    else
                        drEmp["BONUS_CPF"] = Convert.ToDecimal(0);

                    // AWS is one month of Basic, accrued by calendar days. Example: 3000 / 365 ×
                    // 182 ≈ 1495.89. It takes the same fixed 17% contribution as the bonus.
                    drEmp["AWS_FULL"] = Basic;
                    drEmp["AWS_SGD"] = (Basic / 365) * TotalCalendarDays;
                    if (drEmp["HAS_CPF"].ToString().ToUpper() == "TRUE")
                        drEmp["AWS_CPF"] = Math.Round(Convert.ToDecimal(drEmp["AWS_SGD"]) * Convert.ToDecimal(0.17), 6);
                    else
                        drEmp["AWS_CPF"] = 0;

                    // The ADD and REVISED columns are always written as 0 here, so they show as
                    // zero in the report and are never null.
                    drEmp["ADD_FULL"] = 0;
                    drEmp["ADD_SGD"] = 0;
                    drEmp["ADD_CPF"] = 0;

                    drEmp["REVISED_FULL"] = 0;
                    drEmp["REVISED_SGD"] = 0;
                    drEmp["REVISED_CPF"] = 0;

                    drEmp["TotalCalendarDays"] = TotalCalendarDays;
                    drEmp["BASIC_PAY"] = Basic;
                }
                dt2.AcceptChanges();

                //Setup datatable for processing summary
                DataTable dt3 = SetLeaveAccrualSumDataTable();
                // A single total row over the leave table. Field<decimal> throws on a null cell,
                // so every summed column must hold a value in every row.
                DataRow drSum = dt3.NewRow();
                drSum["BASIC_PAY"] = dt1.AsEnumerable().Sum(r => r.Field<decimal>("BASIC_PAY"));
                drSum["BF"] = dt1.AsEnumerable().Sum(r => r.Field<decimal>("BF"));
                drSum["FULLENT"] = dt1.AsEnumerable().Sum(r => r.Field<decimal>("FULLENT"));
                drSum["YTD"] = dt1.AsEnumerable().Sum(r => r.Field<decimal>("YTD"));
                drSum["TAKEN"] = dt1.AsEnumerable().Sum(r => r.Field<decimal>("TAKEN"));
                drSum["FORFEIT"] = dt1.AsEnumerable().Sum(r => r.Field<decimal>("FORFEIT"));
                drSum["LEAVEBAL"] = dt1.AsEnumerable().Sum(r => r.Field<decimal>("LEAVEBAL"));
                drSum["SGD"] = dt1.AsEnumerable().Sum(r => r.Field<decimal>("SGD"));
                drSum["CPF"] = dt1.AsEnumerable().Sum(r => r.Field<decimal>("CPF"));
                dt3.Rows.Add(drSum);

                // NUMBEROFDAYS comes from the TOTAL column of the STD pay group's record for this
                // period. It stays 0 when that record is missing or blank.
                int numberofdays = 0;
                int EmpCount = 0;
                PayGroup pg = new PayGroup();
                pg.Period.sPeriod = period.Value;
                pg.Code = "STD";
                PayGroupTrxDAL paygroupTrxdal = new PayGroupTrxDAL();
                DataTable tempPayGroup = paygroupTrxdal.GetStartDate(pg, dbconn);
                if (tempPayGroup != null && tempPayGroup.Rows.Count > 0)
                    numberofdays = tempPayGroup.Rows[0]["TOTAL"].ToString() == string.Empty ? 0 : Convert.ToInt32(tempPayGroup.Rows[0]["TOTAL"]);
                if (dt1 != null && dt1.Rows.Count > 0)
                    EmpCount = dt1.Rows.Count;
                
                // EMPCOUNT and BAEMPCOUNT are the row counts of the leave and bonus tables. Both
                // tables are built from the same source rows, so the two counts are equal.
                DataTable dtCalendarDays = SetTotalCount();
                DataRow drCalendarDays = dtCalendarDays.NewRow();
                drCalendarDays["NUMBEROFDAYS"] = numberofdays;
                drCalendarDays["EMPCOUNT"] = EmpCount;
                int BAEmpCount = 0;
                if (dt2 != null && dt2.Rows.Count > 0)
                    BAEmpCount = dt2.Rows.Count;
                drCalendarDays["BAEMPCOUNT"] = BAEmpCount;
                dtCalendarDays.Rows.Add(drCalendarDays);

                // One row per distinct cost centre found in the bonus table. Bonus figures are
                // summed from that table and leave SGD/CPF from the leave table, with each row
                // starting at zeros in case no rows match.
                DataTable dt4 = SetBonusAccrualSumDataTable();
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    DataView dv4 = new DataView(dt2);
                    // ToTable(true, ...) keeps distinct pairs, so a cost centre code with two
                    // different descriptions produces two rows.
                    DataTable CC = dv4.ToTable(true, "COST_CENTRE", "COST_CENTER_DESC");
                    if (CC != null && CC.Rows.Count > 0)
                    {
                        foreach (DataRow drCC in CC.Rows)
                        {
                            DataRow drBonus = dt4.NewRow();
                            // The label is "description (code)", for example "Sales (CC01)".
                            drBonus["COST_CENTRE"] = drCC["COST_CENTER_DESC"].ToString().Trim() + " (" + drCC["COST_CENTRE"].ToString().Trim() + ")";
                            drBonus["BONUS_FULL"] = 0;
                            drBonus["AWS_FULL"] = 0;
                            drBonus["COMMISSION_FULL"] = 0;
                            drBonus["BONUS_SGD"] = 0;
                            drBonus["BONUS_CPF"] = 0;
                            drBonus["BONUS_COMMISSION"] = 0;
                            drBonus["SGD"] = 0;
                            drBonus["CPF"] = 0;
                            drBonus["AWS_SGD"] = 0;
                            drBonus["AWS_CPF"] = 0;

                            // The match is on code only, so both description rows of one code
                            // receive the same totals.
                            DataRow[] drdtBonusByCC = dt2.Select("COST_CENTRE='" + drCC["COST_CENTRE"].ToString() + "'");
                            if (drdtBonusByCC != null && drdtBonusByCC.Count() > 0)
                            {
                                DataTable dt = drdtBonusByCC.CopyToDataTable();
                                drBonus["BONUS_FULL"] = dt.AsEnumerable().Sum(r => r.Field<decimal>("BONUS_FULL"));
                                drBonus["AWS_FULL"] = dt.AsEnumerable().Sum(r => r.Field<decimal>("AWS_FULL"));
                                drBonus["COMMISSION_FULL"] = dt.AsEnumerable().Sum(r => r.Field<decimal>("FULLYEARCOMMISSION"));
                                drBonus["BONUS_SGD"] = dt.AsEnumerable().Sum(r => r.Field<decimal>("BONUS_SGD"));
                                drBonus["BONUS_CPF"] = dt.AsEnumerable().Sum(r => r.Field<decimal>("BONUS_CPF"));
                                drBonus["BONUS_COMMISSION"] = dt.AsEnumerable().Sum(r => r.Field<decimal>("COMMISSIONACCRUAL"));
                                drBonus["AWS_SGD"] = dt.AsEnumerable().Sum(r => r.Field<decimal>("AWS_SGD"));
                                drBonus["AWS_CPF"] = dt.AsEnumerable().Sum(r => r.Field<decimal>("AWS_CPF"));
                            }

                            // The variable is reused for the leave table's rows, so the leave cost
                            // figures are matched to the same cost centre.
                            drdtBonusByCC = dt1.Select("COST_CENTRE='" + drCC["COST_CENTRE"].ToString() + "'");
                            if (drdtBonusByCC != null && drdtBonusByCC.Count() > 0)
                            {
                                DataTable dt = drdtBonusByCC.CopyToDataTable();
                                drBonus["SGD"] = dt.AsEnumerable().Sum(r => r.Field<decimal>("SGD"));
                                drBonus["CPF"] = dt.AsEnumerable().Sum(r => r.Field<decimal>("CPF"));
                            }

                            dt4.Rows.Add(drBonus);
                        }
                        dt4.AcceptChanges();
                    }
                }

                // Sorting by description and then employee number, then copying to a new table,
                // fixes the row order before the 1-based INDEX is numbered.
                DataView dView1 = dt1.DefaultView;
                dView1.Sort = "COST_CENTER_DESC ASC, EMP_NO ASC";
                DataTable temp = dView1.ToTable();
                dt1 = new DataTable();
                dt1 = temp;
                // INDEX is added after sorting, so it numbers rows in display order.
                dt1.Columns.Add("INDEX", typeof(int));
                int cnt1 = 1;
                foreach (DataRow row in dt1.Rows)
                {
                    row["INDEX"] = cnt1;
                    cnt1 = cnt1 + 1;
                }

                // The bonus table sorts by cost centre code, while the leave table sorts by
                // description, so the two can list employees in different orders.
                DataView dView2 = dt2.DefaultView;
                dView2.Sort = "COST_CENTRE ASC, EMP_NO ASC";
                DataTable temp2 = dView2.ToTable();
                dt2 = new DataTable();
                dt2 = temp2;
                dt2.Columns.Add("INDEX", typeof(int));
                int cnt2 = 1;
                foreach (DataRow row in dt2.Rows)
                {
                    row["INDEX"] = cnt2;
                    cnt2 = cnt2 + 1;
                }
                // Table positions are fixed for the caller: 0 leave detail, 1 bonus detail, 2
                // leave total, 3 counts, 4 cost-centre bonus totals.
                ds.Tables.Add(dt1);
                ds.Tables.Add(dt2);
                ds.Tables.Add(dt3);
                ds.Tables.Add(dtCalendarDays);
                ds.Tables.Add(dt4);
            }

            return ds;
        }

        /// <summary>
        /// Returns the whole months from date's month to the period's month, divided by 12 and
        /// rounded to 2 places with midpoints away from zero. The day of the month is ignored. It
        /// is used both for age from DOB and for years since PR approval.
        /// </summary>
        protected Double CalYear(DateTime date, string PERIOD)
        {
            int hireDDYear;
            int hireDDMonth;
            int hireDDDay;
            Double Accrual_Period4EmpYears = 0;

            hireDDYear = date.Year;
            hireDDMonth = date.Month;
            hireDDDay = date.Day;

            // Example: date 1990-03-15 and PERIOD "202406" give 6 + 2024 × 12 − (1990 × 12 + 3) =
            // 411 months, which is 34.25 years. A date after the period gives a negative value.
            Accrual_Period4EmpYears = Convert.ToInt32(PERIOD.Substring(4, 2)) + Convert.ToInt32(PERIOD.Substring(0, 4)) * 12 - (hireDDYear * 12 + hireDDMonth);

            return Math.Round(Accrual_Period4EmpYears / 12, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Maps a stored fund levy to the category used for rate lookups. The listed fixed levies
        /// map to themselves, except CLASS1, which becomes S. PR and PR_ER are split by years since
        /// PR approval. An empty string comes back for any levy not handled, so callers skip the
        /// rate lookup.
        /// </summary>
        protected string GetActualFund(string FundLevy, DateTime PrApprovedDate, string Period)
        {
            string sActualFundLevy = "";
            double Accrual_Period4EmpYears = 0;
            bool isTransferToPR = false;

            int prYear = PrApprovedDate.Year;
            int prMonth = PrApprovedDate.Month;
            int prDay = PrApprovedDate.Day;

            // An approval in the same year and month as the period forces the PR path whatever the
            // stored levy is. A missing date, DateTime.MinValue, gives 13 months and never
            // matches.
            if ((prYear * 12 + prMonth) == ((Convert.ToInt32(Period.Substring(0, 4)) * 12) + Convert.ToInt32(Period.Substring(4, 2))))
            {
                isTransferToPR = true;// to resolve issue that new pr (i.e. 1 month working) feature 7.4 cpf transfer to PR not yet process.
            }

            // The years since approval are computed only for PR, PR_ER or a same-month approval;
            // all other levies keep 0. A missing approval date gives about 2000 years, which falls
            // in the top band.
            if (!string.IsNullOrEmpty(FundLevy) && ((FundLevy == "PR") || (FundLevy == "PR_ER") | (isTransferToPR)))
                Accrual_Period4EmpYears = CalYear(PrApprovedDate, Period); //Cyle TO Date or Pay Period

            //Combined the PR_ER logic altogether
            if (((FundLevy == "CLASS1") || (FundLevy == "COW") || (FundLevy == "CSM") || (FundLevy == "NPE") || (FundLevy == "MPF") || (FundLevy == "FIX")
                || (FundLevy == "VOL1") || (FundLevy == "VOL2") || (FundLevy == "VOL3") || (FundLevy == "VOL4") || (FundLevy == "VOL5") || (FundLevy == "NPE")) || (FundLevy == "PEN"))
            {
                // This branch is checked first, so a same-month approval with a listed levy still
                // returns that levy, or S for CLASS1.
                if (FundLevy == "CLASS1")
                    sActualFundLevy = "S";
                else
                    sActualFundLevy = FundLevy;
            }
            else if (FundLevy == "PR_ER" && Accrual_Period4EmpYears >= 0)
            {
                // Bands for PR_ER: 0 to 1 year gives PR1_ER, over 1 up to 2 gives PR2_ER, and over
                // 2 gives PR3. Example: approved 2023-01 with period 202406 is 17 months, 1.42
                // years, so PR2_ER. A negative value skips this branch because of the >= 0 test
                // above.
                if (Accrual_Period4EmpYears <= 1 && Accrual_Period4EmpYears >= 0)
                    sActualFundLevy = "PR1_ER";
                else if (Accrual_Period4EmpYears > 1 && Accrual_Period4EmpYears <= 2)
                    sActualFundLevy = "PR2_ER";
                else if (Accrual_Period4EmpYears > 2)
                    sActualFundLevy = "PR3";
                else
                {
                    sActualFundLevy = "NONE";
                }
            }
            else if (FundLevy == "PR" | (isTransferToPR))
            {
                // Same bands without the _ER suffix. A same-month approval gives 0 years, so PR1.
                // A negative value, meaning approval after the period, gives NONE, for which the
                // rate lookup is then attempted.
                if (Accrual_Period4EmpYears <= 1 && Accrual_Period4EmpYears >= 0)
                    sActualFundLevy = "PR1";
                else if (Accrual_Period4EmpYears > 1 && Accrual_Period4EmpYears <= 2)
                    sActualFundLevy = "PR2";
                else if (Accrual_Period4EmpYears > 2)
                    sActualFundLevy = "PR3";
                else
                {
                    sActualFundLevy = "NONE";
                }
            }
            else if ((isTransferToPR) && (Accrual_Period4EmpYears >= 0))
            {
                // Under one year gives PR1, up to two years PR2, and anything longer S.
                if (Accrual_Period4EmpYears <= 1)
                    sActualFundLevy = "PR1";
                else if (Accrual_Period4EmpYears > 1 && Accrual_Period4EmpYears <= 2)
                    sActualFundLevy = "PR2";
                else
                    sActualFundLevy = "S";
            }

            // An unrecognised levy, for example an empty one, returns "".
            return sActualFundLevy;
        }

        /// <summary>
        /// Schema of the per-employee leave table filled in
        /// MelretraProcessLeaveAndBonusAccrualReport. HAS_CPF is a string column, so it holds the
        /// boolean's text and is compared as "TRUE".
        /// </summary>
        private DataTable SetLeaveAccrualDataTable()
        {
            DataTable dt = new DataTable("dtLeaveAccrual");
            dt.Columns.Add(new DataColumn("EMP_NO", typeof(String)));
            dt.Columns.Add(new DataColumn("EMP_NAME", typeof(String)));
            dt.Columns.Add(new DataColumn("HIRED_DATE", typeof(DateTime)));
            dt.Columns.Add(new DataColumn("TERMINATION_DATE", typeof(DateTime)));
            dt.Columns.Add(new DataColumn("NEW_IC", typeof(String)));
            dt.Columns.Add(new DataColumn("BASIC_PAY", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("BF", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("FULLENT", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("YTD", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("TAKEN", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("FORFEIT", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("ADJU", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LEAVEBAL", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("SGD", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CPF", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("COST_CENTRE", typeof(String)));
            dt.Columns.Add(new DataColumn("COST_CENTER_DESC", typeof(String)));
            dt.Columns.Add(new DataColumn("HAS_CPF", typeof(String)));

            return dt;
        }

        /// <summary>
        /// Schema of the one-row leave total. Its numeric columns match the ones summed from the
        /// leave table.
        /// </summary>
        private DataTable SetLeaveAccrualSumDataTable()
        {
            DataTable dt = new DataTable("dtAccrualSum");
            dt.Columns.Add(new DataColumn("BASIC_PAY", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("BF", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("FULLENT", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("YTD", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("TAKEN", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("FORFEIT", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LEAVEBAL", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("SGD", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CPF", typeof(Decimal)));

            return dt;
        }

        /// <summary>
        /// Schema of the per-employee bonus table. PAY_GROUP and TotalCalendarDays are extra
        /// columns not found in the leave table.
        /// </summary>
        private DataTable SetBonusAccrualDataTable()
        {
            DataTable dt = new DataTable("dtBonusAccrual");
            dt.Columns.Add(new DataColumn("EMP_NO", typeof(String)));
            dt.Columns.Add(new DataColumn("EMP_NAME", typeof(String)));
            dt.Columns.Add(new DataColumn("HIRED_DATE", typeof(DateTime)));
            dt.Columns.Add(new DataColumn("TERMINATION_DATE", typeof(DateTime)));
            dt.Columns.Add(new DataColumn("NEW_IC", typeof(String)));
            dt.Columns.Add(new DataColumn("BASIC_PAY", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("BONUS", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("ACCRUAL", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("FULLYEARCOMMISSION", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("COMMISSIONACCRUAL", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("COMMISSIONCPF", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("BONUS_FULL", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("BONUS_SGD", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("BONUS_CPF", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("AWS_FULL", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("AWS_SGD", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("AWS_CPF", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("ADD_FULL", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("ADD_SGD", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("ADD_CPF", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("REVISED_FULL", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("REVISED_SGD", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("REVISED_CPF", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("PAY_GROUP", typeof(String)));
            dt.Columns.Add(new DataColumn("COST_CENTRE", typeof(String)));
            dt.Columns.Add(new DataColumn("COST_CENTER_DESC", typeof(String)));
            dt.Columns.Add(new DataColumn("TotalCalendarDays", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("HAS_CPF", typeof(String)));

            return dt;
        }

        /// <summary>
        /// Schema of the per-cost-centre totals. COST_CENTRE holds the combined "description
        /// (code)" label, not the bare code.
        /// </summary>
        private DataTable SetBonusAccrualSumDataTable()
        {
            DataTable dt = new DataTable("dtBonusAccrualSum");
            dt.Columns.Add(new DataColumn("COST_CENTRE", typeof(String)));
            dt.Columns.Add(new DataColumn("BONUS_FULL", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("AWS_FULL", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("COMMISSION_FULL", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("BONUS_SGD", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("BONUS_CPF", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("BONUS_COMMISSION", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("SGD", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CPF", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("AWS_SGD", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("AWS_CPF", typeof(Decimal)));

            return dt;
        }

        /// <summary>
        /// Schema of the counts row. NUMBEROFDAYS is decimal even though it is filled from an int.
        /// </summary>
        private DataTable SetTotalCount()
        {
            DataTable dt = new DataTable("dtTotalCount");
            dt.Columns.Add(new DataColumn("NUMBEROFDAYS", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("EMPCOUNT", typeof(Int32)));
            dt.Columns.Add(new DataColumn("BAEMPCOUNT", typeof(Int32)));

            return dt;
        }

        /// <summary>
        /// Snaps a day count to the nearest half day. A fraction below 0.25 is dropped, 0.25 up to
        /// 0.75 becomes .5, and 0.75 or more rounds up. Examples: 7.2 gives 7, 7.3 gives 7.5, 7.8
        /// gives 8.
        /// </summary>
        private double CalculateYearToDate(double TxtTotal)
        {
            // Truncation moves toward zero, so for a negative input such as −1.3 the fraction is
            // −0.3 and the result is −1.
            double wholeDays = Convert.ToInt32(Math.Truncate(TxtTotal));
            double fraction = TxtTotal - wholeDays;

            if (fraction < 0.25)
                return wholeDays;
            else if (fraction >= 0.25 && fraction < 0.75)
                return wholeDays + 0.5;
            else
                return wholeDays + 1;
        }

        /// <summary>
        /// Counts days from 1 January to the end of the period month, inclusive, on a 365-day year.
        /// Example: "202403" gives 91 days in 2024, less 1 for the leap year, so 90.
        /// </summary>
        private int CalculateTotalDaysYTD(Period period)
        {
            string sPeriod = period.Value;
            int year = Convert.ToInt32(sPeriod.Substring(0, 4));
            // The year comes from the first four characters and the month from the last two, so
            // Value must be exactly yyyyMM.
            int month = Convert.ToInt32(sPeriod.Substring(sPeriod.Length - 2, 2));
            int lastDay = DateTime.DaysInMonth(year, month);
            DateTime endOfMonth = new DateTime(year, month, lastDay);
            DateTime startOfYear = new DateTime(year, 1, 1);
            bool isLeapYear = DateTime.IsLeapYear(year);
            TimeSpan span = endOfMonth - startOfYear;
            // Example: "202402" spans 59 days, plus 1 gives 60, and the leap-day adjustment below
            // gives 59.
            int totalDays = span.Days + 1;

            // count the year as 365 days
            if (isLeapYear)
                if (month >= 2)
                    totalDays--;

            return totalDays;
        }

        #endregion

        /// <summary>
        /// Builds the SELTADEX monthly accrual report for every period from January up to the given
        /// one. query.Factor &lt;= 0 computes leave cost per employee and period; a positive Factor
        /// computes a bonus of Factor months of basic. Either way the rows are grouped by section
        /// into month columns with head counts. Four tables are returned: leave detail, bonus
        /// detail, the section grouping and head counts. The detail table for the format not chosen
        /// stays empty.
        /// </summary>
        public DataSet ProcessAccrualLeaveLastYearAndCurrent(Query query, Period period, AccessTokenDB access)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(access);
            // Same as the MELRETRA path: a connection opened here gets timeout 0 and stays in the
            // member.
            if (dbconn == null) { OpenDB(dbtoken); dbconn.Timeout = 0; }
            bool isAccrualLastYearReport = query.StartRowNo == 1 ? true : false;

            DataSet ds = new DataSet();

            LeaveTrxDAL leavetrxDAL = new LeaveTrxDAL();
            EmployeeProgressionDAL empprogressionDAL = new EmployeeProgressionDAL();
            EmpMiscDAL empmiscDAL = new EmpMiscDAL();
            CpfDAL cpfDAL = new CpfDAL();
            ESETUP0DAL et0DAL = new ESETUP0DAL();
            GlheadernewDAL glheadernewDAL = new GlheadernewDAL();
            EmployeeBAL employeeBAL = new EmployeeBAL(dbconn);
            PayGroupMasterDAL pgmDAL = new PayGroupMasterDAL();

            string LeavType = string.Empty;
            // Leave type defaults to ANNU when no setup value exists.
            LeavType = et0DAL.GetSubValueByParamAndCategoryAndValue("epayroll", "customize_accrual", "1", dbconn);
            if (LeavType == "") LeavType = "ANNU"; //hardcode

            // IniYear is set on the caller's Period object, so the change is visible to the caller
            // after the call.
            period.IniYear = Convert.ToInt32(period.Year);
            DataTable dtNumericFields = empmiscDAL.GetNumeric1And3(query.XQuery, dbconn);

            // All employer rate rows for the year are loaded once and filtered in memory per
            // employee. This takes the place of the per-employee database lookups in the MELRETRA
            // path.
            DataTable dtEmpCPFRate = cpfDAL.GetEmployerMax(period.Year, dbconn);

            // endDate is the last day of the report period and is the cutoff for hire dates in
            // both formats.
            DateTime date = DateTime.ParseExact(period.Value + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(1);
            DateTime endDate = date.AddDays(-1);

            // Gives the twelve yyyyMM periods of the report year. The loops stop once they pass
            // the report period.
            List<string> PeriodList = PeriodInYearRange(Convert.ToInt32(period.Year), Convert.ToInt32(period.Year));

            DataTable dtLeaveData = CreateLeaveBalanceDataTable();
            DataTable dtBonusData = CreateBonusDataTable();
            // SECTION_DESC on these rows is rewritten below and then copied into every output row.
            DataTable dtEmployeeProgression = empprogressionDAL.GetSalarybyPayperiodAndEmpNo2(query.XQuery, endDate, dbconn);
            DataTable dtLeaveData2 = CreateLeaveAccrualGroupBySection();
            DataTable dtHeadCount = HeadCount();
            DataTable dtMapping = glheadernewDAL.GetGLByAllowaCode(dbconn);
            // SECTION_DESC is rewritten only when the GL mapping table has rows. Otherwise it
            // keeps whatever the DAL returned.
            if (dtMapping != null && dtMapping.Rows.Count > 0)
            {
                if (dtEmployeeProgression != null && dtEmployeeProgression.Rows.Count > 0)
                {
                    foreach (DataRow drProg in dtEmployeeProgression.Rows)
                    {
                        DataRow[] drMap = new DataRow[0];
                        string debitAccount = "xxxx";
                        string debitAccount2 = "xxxx";
                        string companyCode = drProg["COMPANYCODE"].ToString().Trim();
                        // The mapping key is "SECTION+DIVISION", and it must equal the mapping's
                        // CATEGORY exactly.
                        string category = drProg["SECTION"].ToString().Trim() + "+" + drProg["DIVISION"].ToString().Trim();
                        // CLASS1 and PR levies use the plain allowance codes, and every other levy
                        // uses the CPFER variants. query.Page chooses leave (L) or bonus (B); any
                        // other page finds no mapping.
                        if (drProg["FUND_LEVY"].ToString().Trim() == "CLASS1" || drProg["FUND_LEVY"].ToString().Trim() == "PR")
                        {
                            if (query.Page == "L")
                                drMap = dtMapping.Select("CATEGORY='" + category + "' AND ALLOW_CODE='PRVLEAV'");
                            if (query.Page == "B")
                                drMap = dtMapping.Select("CATEGORY='" + category + "' AND ALLOW_CODE='PRVBONU'");
                        }
                        else
                        {
                            if (query.Page == "L")
                                drMap = dtMapping.Select("CATEGORY='" + category + "' AND ALLOW_CODE='PRVLEAVCPFER'");
                            if (query.Page == "B")
                                drMap = dtMapping.Select("CATEGORY='" + category + "' AND ALLOW_CODE='PRVBONUCPFER'");
                        }
                        if (drMap != null && drMap.Length > 0)
                        {
                            debitAccount = drMap[0]["DR_ACCOUNT"].ToString().Trim();
                            debitAccount2 = drMap[0]["DR_VENDOR_CODE"].ToString().Trim();
                        }
                        // Builds "D<section>.<debit account>.<vendor code>", with xxxx for each
                        // missing part. Example: section S1 with no mapping gives "DS1.xxxx.xxxx".
                        drProg["SECTION_DESC"] = "D" + drProg["SECTION"].ToString().Trim() + "." + debitAccount + "." + debitAccount2;
                    }
                }
            }

            // Format 1: leave cost from the leave-transaction rows of each period.
            if (query.Factor <= 0) //if report format 1
            {
                // Leave-transaction rows for the whole year are read once and split per period
                // below by their DESC text.
                DataTable leavetrxByEmpFiltered = leavetrxDAL.GetDataByDescAndCompanyCode(GetPeriodDescription(period.Value), query.XQuery, LeavType, query.CompanyCode, period.Year, period.Month, dbconn);
                
                // Pay-group rows give the days worked per week used for each employee's
                // working-day basis.
                DataTable dtPayGroup = pgmDAL.GetPayGroupByYear(period, dbconn);

                // PeriodList is in ascending order, so break ends the loop at the first period
                // after the report period.
                for (int i = 0; i < PeriodList.Count(); i++)
                {
                    if (Convert.ToInt32(PeriodList[i]) > Convert.ToInt32(period.Value))
                    {
                        break;
                    }
                    // A period with no transaction rows is skipped entirely and adds no rows or
                    // head count.
                    DataRow[] drlvtrx = leavetrxByEmpFiltered.Select("DESC='" + GetPeriodDescription(PeriodList[i]) + "'");
                    if (drlvtrx == null || drlvtrx.Length == 0) { continue; }
                    DataTable dtleavetrxByEmpFiltered = drlvtrx.CopyToDataTable();


                    // Computed for each period but not used in the row calculations below, which
                    // filter on the report period's endDate.
                    date = DateTime.ParseExact(PeriodList[i] + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(1);
                    DateTime endDateByPeriod = date.AddDays(-1);

                    if (dtleavetrxByEmpFiltered != null && dtleavetrxByEmpFiltered.Rows.Count > 0)
                    {
                        foreach (DataRow drTrx in dtleavetrxByEmpFiltered.Rows)
                        {
                            // Transactions for employees not in the progression data are skipped,
                            // because salary, section and DOB all come from there.
                            DataRow[] drProg = dtEmployeeProgression.Select("EMP_NO='" + drTrx["EMPCODE"].ToString().Trim() + "'");
                            if (drProg == null || drProg.Length == 0) { continue; }

                            // An empty value, or the text 01/01/1900, counts as no date
                            // (DateTime.MinValue). The year > 1900 tests below rely on that.
                            DateTime dtHireDate = !string.IsNullOrEmpty(drProg[0]["HIRED_DATE"].ToString().Trim()) ? (drProg[0]["HIRED_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(drProg[0]["HIRED_DATE"])) : new DateTime();
                            DateTime dtTerminationDate = !string.IsNullOrEmpty(drProg[0]["TERMINATION_DATE"].ToString().Trim()) ? (drProg[0]["TERMINATION_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(drProg[0]["TERMINATION_DATE"])) : new DateTime();

                            // StartRowNo 0 drops anyone terminated in or before the report period
                            // from every month. StartRowNo 1 keeps them for months up to their
                            // termination month. Example: terminated 2024-03 with report 202406 is
                            // dropped everywhere under 0, and kept for 202401 to 202403 under 1.
                            if (query.StartRowNo == 0 && dtTerminationDate.Year > 1900) //exclude all resigns before or in the current period
                            {
                                if (Convert.ToInt32(period.Value) >= Convert.ToInt32(dtTerminationDate.Year.ToString() + dtTerminationDate.Month.ToString().PadLeft(2, '0')))
                                {
                                    continue;
                                }
                            }
                            else if (query.StartRowNo == 1 && dtTerminationDate.Year > 1900) //exclude all resigns before the current period
                            {
                                // yyyyMM strings compare as integers because the month is
                                // zero-padded.
                                if (Convert.ToInt32(PeriodList[i]) > Convert.ToInt32(dtTerminationDate.Year.ToString() + dtTerminationDate.Month.ToString().PadLeft(2, '0')))
                                {
                                    continue;
                                }
                            }
                            // Employees hired after the report period end are skipped for every
                            // month.
                            if (dtHireDate > endDate) { continue; }


                            DataRow drLeave = dtLeaveData.NewRow();
                            drLeave["PERIOD"] = PeriodList[i];
                            drLeave["EMP_NO"] = drTrx["EMPCODE"].ToString().Trim();
                            drLeave["EMP_NAME"] = drTrx["EMP_NAME"];
                            drLeave["LEAVE_CODE"] = LeavType;

                            drLeave["TXTOTAL"] = drTrx["TXTOTAL"];
                            drLeave["TXADJU"] = drTrx["TXADJU"];
                            drLeave["TXFORFEIT"] = drTrx["TXFORFEIT"];
                            drLeave["TXBF"] = drTrx["TXBF2"];
                            drLeave["YTD_ENT"] = drTrx["TXTOTAL"];
                            // Entitlement to date is the yearly total pro-rated by the period's
                            // month, plus adjustments. Example: 14 / 12 × 6 + 0 = 7. Each step is
                            // rounded to 3 places away from zero and then passed through FltRound
                            // with 2.
                            drLeave["C_ENT"] = Convert.ToDecimal(drLeave["TXTOTAL"]) / 12 * Convert.ToInt16(PeriodList[i].Substring(4, 2)) + Convert.ToDecimal(drLeave["TXADJU"]);
                            drLeave["C_ENT"] = FltRound(Math.Round(Convert.ToDecimal(drLeave["C_ENT"]), 3, MidpointRounding.AwayFromZero), 2);
                            // The balance adds brought-forward leave: 3 + 7 = 10.
                            drLeave["BAL_ENT"] = Convert.ToDecimal(drLeave["TXBF"]) + Convert.ToDecimal(drLeave["C_ENT"]);
                            drLeave["BAL_ENT"] = FltRound(Math.Round(Convert.ToDecimal(drLeave["BAL_ENT"]), 3, MidpointRounding.AwayFromZero), 2);
                            drLeave["TXTAKE"] = drTrx["TXTAKE"];
                            // With 4 days taken, LEAVE and BAL are 6.
                            drLeave["LEAVE"] = Convert.ToDecimal(drLeave["BAL_ENT"]) - Convert.ToDecimal(drLeave["TXTAKE"]);
                            drLeave["LEAVE"] = FltRound(Math.Round(Convert.ToDecimal(drLeave["LEAVE"]), 3, MidpointRounding.AwayFromZero), 2);
                            drLeave["BAL"] = drLeave["LEAVE"];
                            // Leave taken is counted against brought-forward leave first. L_ENT =
                            // BF − taken, floored at 0, so 3 − 4 gives 0. C_ENT_BAL is the rest of
                            // the balance, also floored: 6 − 0 = 6. With BF 5 and 2 taken: 3 and
                            // 10 − 3 = 7.
                            drLeave["L_ENT"] = Convert.ToDecimal(drLeave["TXBF"]) - Convert.ToDecimal(drLeave["TXTAKE"]);
                            drLeave["L_ENT"] = FltRound(Math.Round(Convert.ToDecimal(drLeave["L_ENT"]), 3, MidpointRounding.AwayFromZero), 2);
                            if (Convert.ToDecimal(drLeave["L_ENT"]) < 0) drLeave["L_ENT"] = 0;
                            // Both parts are floored at zero separately, so they can add up to
                            // more than BAL when BAL is negative.
                            drLeave["C_ENT_BAL"] = Convert.ToDecimal(drLeave["BAL"]) - Convert.ToDecimal(drLeave["L_ENT"]);
                            drLeave["C_ENT_BAL"] = FltRound(Math.Round(Convert.ToDecimal(drLeave["C_ENT_BAL"]), 3, MidpointRounding.AwayFromZero), 2);
                            if (Convert.ToDecimal(drLeave["C_ENT_BAL"]) < 0) drLeave["C_ENT_BAL"] = 0;

                            drLeave["SECTION"] = drProg[0]["SECTION"].ToString().Trim();
                            drLeave["SECTION_DESC"] = drProg[0]["SECTION_DESC"].ToString().Trim();
                            drLeave["FUNDLEVY"] = drProg[0]["FUND_LEVY"].ToString().Trim();
                            drLeave["DEPARTMENT"] = drProg[0]["DEPARTMENT"].ToString().Trim();
                            drLeave["PAYGROUP"] = drProg[0]["PAY_GROUP"].ToString().Trim();
                            drLeave["HIRED_DATE"] = drProg[0]["HIRED_DATE"];
                            drLeave["TERMINATION_DATE"] = drProg[0]["TERMINATION_DATE"];
                            drLeave["NEW_BASIC"] = drProg[0]["NEW_SALARY"];

                            //Allowance
                            DataRow[] drNumeric = dtNumericFields.Select("EMP_NO='" + drLeave["EMP_NO"].ToString() + "'");
                            if (drNumeric != null && drNumeric.Length > 0)
                            {
                                // The CHAR2 amount is added to basic only for non-variable
                                // employees (BOOLEAN2 not "T") and only when it parses as a
                                // decimal.
                                if (drNumeric[0]["BOOLEAN2"].ToString().Trim() != "T")
                                {
                                    if (IsNumeric(drNumeric[0]["CHAR2"].ToString()))
                                        drLeave["NEW_BASIC"] = Convert.ToDecimal(drLeave["NEW_BASIC"]) + Convert.ToDecimal(drNumeric[0]["CHAR2"]);
                                }
                            }

                            //start getting working days for employee
                            decimal NoWorkingBasis = 260;
                            // The working-day basis defaults to 260 and otherwise is the pay
                            // group's days per week × 52, for example 5.5 gives 286.
                            DataRow[] dares = dtPayGroup.Select("PAYGROUP='" + drLeave["PAYGROUP"].ToString() + "'");
                            if (dares != null && dares.Length > 0)
                                NoWorkingBasis = Convert.ToDecimal(dares[0]["DAYWORKPERWEEK"]) * 52;
                           
                            //start *CPF - Checked for has CPF
                            bool isHasCPF = false;
                            DateTime dtDob = Convert.ToDateTime(drProg[0]["DOB"]);
                            DateTime dtPrAppDate = drProg[0]["PR_APPROVE_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(drProg[0]["PR_APPROVE_DATE"]);
                            string FundLevy = drProg[0]["FUND_LEVY"].ToString().Trim();
                            // Same category and age logic as the MELRETRA path, but matched
                            // against the preloaded rate table by category and by an age band that
                            // includes both ends.
                            string sActualFundlevy = GetActualFund(FundLevy, dtPrAppDate, period.Value);

                            Double LeaveAccrualEmpYears = CalYear(dtDob, period.Value);
                            if (sActualFundlevy != String.Empty)
                            {
                                // The age goes into the filter as text, for example "AGE_FROM <=
                                // 34.25 AND AGE_TO >= 34.25".
                                DataRow[] drEmployerMax = dtEmpCPFRate.Select("CPF_CAT = '" + sActualFundlevy + "' AND AGE_FROM <= " + LeaveAccrualEmpYears.ToString() + " AND AGE_TO >= " + LeaveAccrualEmpYears.ToString());

                                if (drEmployerMax != null && drEmployerMax.Length > 0)
                                    if (drEmployerMax[0]["EMPLOYER_MAX"].ToString() != string.Empty)
                                        isHasCPF = true;
                            }
                            //end *CPF

                            //Leave details
                            decimal RolloverFrbal = drLeave["L_ENT"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drLeave["L_ENT"]);
                            // The two leave parts are costed separately: the brought-forward
                            // remainder into L_AL_ACCRUAL and the current remainder into
                            // C_AL_ACCRUAL.
                            decimal ForfeitTbl = drLeave["C_ENT_BAL"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drLeave["C_ENT_BAL"]);
                            double CostPerDay = 0;
                            // Pay types SN and SE use a daily rate of basic × 12 / basis. Example:
                            // 2600 × 12 / 260 = 120, and 6 days cost 720. Other pay types use a
                            // per-day rate fetched once per row.
                            if (drProg[0]["PAY_TYPE"].ToString().Trim() == "SN" || drProg[0]["PAY_TYPE"].ToString().Trim() == "SE")
                            {
                                if (drLeave["NEW_BASIC"].ToString() != string.Empty)
                                    drLeave["L_AL_ACCRUAL"] = Convert.ToDecimal(drLeave["NEW_BASIC"]) * 12 / NoWorkingBasis * RolloverFrbal;
                                else
                                    drLeave["L_AL_ACCRUAL"] = 0;
                            }
                            else
                            {
                                // CostPerDay is set only in this branch, and the C_AL_ACCRUAL step
                                // reuses it. This lookup must therefore stay ahead of that step.
                                CostPerDay = employeeBAL.GetRateByEmpNo(drTrx["EMPCODE"].ToString().Trim(), period.Value, dbconn);
                                drLeave["L_AL_ACCRUAL"] = Convert.ToDecimal(CostPerDay) * RolloverFrbal;
                            }

                            // The contribution is a fixed 17%, calculated from the unrounded
                            // accrual before the rounding below.
                            if (isHasCPF)
                                drLeave["L_AL_ACCRUAL_CPF"] = Convert.ToDecimal(drLeave["L_AL_ACCRUAL"]) * Convert.ToDecimal(0.17);
                            else
                                drLeave["L_AL_ACCRUAL_CPF"] = 0;

                            // The accrual goes through FltRound with 2 and its contribution with
                            // 0, after both are first rounded to 3 places away from zero.
                            drLeave["L_AL_ACCRUAL"] = FltRound(Math.Round(Convert.ToDecimal(drLeave["L_AL_ACCRUAL"]), 3, MidpointRounding.AwayFromZero), 2);
                            drLeave["L_AL_ACCRUAL_CPF"] = FltRound(Math.Round(Convert.ToDecimal(drLeave["L_AL_ACCRUAL_CPF"]), 3, MidpointRounding.AwayFromZero), 0);

                        
                            // Same pay-type split as above, applied to the current-year remainder.
                            // Example: 120 × 6 = 720 and 17% gives 122.4 before rounding.
                            if (drProg[0]["PAY_TYPE"].ToString().Trim() == "SN" || drProg[0]["PAY_TYPE"].ToString().Trim() == "SE")
                            {
                                if (drLeave["NEW_BASIC"].ToString() != string.Empty)
                                    drLeave["C_AL_ACCRUAL"] = Convert.ToDecimal(drLeave["NEW_BASIC"]) * 12 / NoWorkingBasis * ForfeitTbl;
                                else
                                    drLeave["C_AL_ACCRUAL"] = 0;
                            }
                            else
                            {
                                // Reuses the rate fetched in the L_AL_ACCRUAL step for this row.
                                drLeave["C_AL_ACCRUAL"] = Convert.ToDecimal(CostPerDay) * ForfeitTbl;
                            }
                            
                            if (isHasCPF)
                                drLeave["C_AL_ACCRUAL_CPF"] = Convert.ToDecimal(drLeave["C_AL_ACCRUAL"]) * Convert.ToDecimal(0.17);
                            else
                                drLeave["C_AL_ACCRUAL_CPF"] = 0;

                            drLeave["C_AL_ACCRUAL"] = FltRound(Math.Round(Convert.ToDecimal(drLeave["C_AL_ACCRUAL"]), 3, MidpointRounding.AwayFromZero), 2);
                            drLeave["C_AL_ACCRUAL_CPF"] = FltRound(Math.Round(Convert.ToDecimal(drLeave["C_AL_ACCRUAL_CPF"]), 3, MidpointRounding.AwayFromZero), 0);

                            
                            // Stores the working-day basis that was used, so the report can show
                            // it.
                            drLeave["TOALWORKINGDAY"] = NoWorkingBasis;

                            dtLeaveData.Rows.Add(drLeave);
                        }
                        dtLeaveData.AcceptChanges();
                    }
                }

                // DistinctColumns, given the grouping columns and value columns, returns rows
                // keyed by period, section and section text with the listed values. distSection
                // gives the list of sections to lay out, one output row each.
                DataTable DistColumns = MiscBAL.DistinctColumns(dtLeaveData, new List<string>() { "PERIOD", "SECTION", "SECTION_DESC" }, new List<string>() { "L_AL_ACCRUAL", "L_AL_ACCRUAL_CPF", "C_AL_ACCRUAL", "C_AL_ACCRUAL_CPF", "HEADCOUNT" });
                DataTable distSection = MiscBAL.DistinctColumns(dtLeaveData, new List<string>() { "SECTION" }, null);

                if (DistColumns != null && DistColumns.Rows.Count > 0)
                {
                    // Each section becomes one row with twelve groups of month columns: LA/LP for
                    // the brought-forward accrual and its CPF, CA/CP for the current one.
                    for (int tblNoOfSection = 0; tblNoOfSection < distSection.Rows.Count; tblNoOfSection++)
                    {
                        // CopyToDataTable works here because every section in distSection comes
                        // from the same detail rows and so has at least one match.
                        DataTable dtLACE = DistColumns.Select("SECTION='" + distSection.Rows[tblNoOfSection]["SECTION"].ToString() + "'").CopyToDataTable();
                        DataRow drLAG = dtLeaveData2.NewRow();
                        // The month number comes from characters 4 and 5 of PERIOD. A month with
                        // no row leaves its columns null, and when one month has several rows
                        // (different section texts) the last one wins.
                        for (int cntperiod = 1; cntperiod <= 12; cntperiod++)
                        {
                            foreach (DataRow row in dtLACE.Rows)
                            {
                                if (Convert.ToInt32(row["PERIOD"].ToString().Substring(4, 2)) == cntperiod)
                                {
                                    drLAG["SECTION"] = row["SECTION"];
                                    drLAG["SECTION_DESC"] = row["SECTION_DESC"];
                                    drLAG["LA" + cntperiod.ToString()] = row["L_AL_ACCRUAL"];
                                    drLAG["LP" + cntperiod.ToString()] = row["L_AL_ACCRUAL_CPF"];
                                    drLAG["CA" + cntperiod.ToString()] = row["C_AL_ACCRUAL"];
                                    drLAG["CP" + cntperiod.ToString()] = row["C_AL_ACCRUAL_CPF"];
                                }
                            }
                        }
                        dtLeaveData2.Rows.Add(drLAG);
                    }
                    // A single head-count row for all sections. The count is the number of detail
                    // rows per month, and there is one per included employee and period.
                    DataRow drheadcount = dtHeadCount.NewRow();
                    for (int cntperiod = 1; cntperiod <= 12; cntperiod++)
                    {
                        // Months after the report period, or with no rows, count 0.
                        DataRow[] drHeadcount = dtLeaveData.Select("PERIOD='" + period.Year + cntperiod.ToString().PadLeft(2, '0') + "'");
                        if (drHeadcount == null || drHeadcount.Length == 0)
                            drheadcount["H" + cntperiod.ToString()] = 0;
                        else
                            drheadcount["H" + cntperiod.ToString()] = drHeadcount.CopyToDataTable().Rows.Count;
                    }
                    dtHeadCount.Rows.Add(drheadcount);
                }

            }
            else //if report format 2
            {

                // Format 2: bonus accrual for every included employee in every month up to the
                // report period, with query.Factor as the number of months of basic per year.
                for (int i = 0; i < PeriodList.Count(); i++)
                {
                    if (Convert.ToInt32(PeriodList[i]) > Convert.ToInt32(period.Value))
                    {
                        break;
                    }
                    // Every employee is considered for every period, without needing
                    // leave-transaction rows, under the same termination and hire filters as
                    // format 1.
                    foreach (DataRow drProg in dtEmployeeProgression.Rows)
                    {
                        DateTime dtHireDate = !string.IsNullOrEmpty(drProg["HIRED_DATE"].ToString().Trim()) ? (drProg["HIRED_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(drProg["HIRED_DATE"])) : new DateTime();
                        DateTime dtTerminationDate = !string.IsNullOrEmpty(drProg["TERMINATION_DATE"].ToString().Trim()) ? (drProg["TERMINATION_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(drProg["TERMINATION_DATE"])) : new DateTime();

                        // StartRowNo 0 drops anyone terminated in or before the report period; 1
                        // keeps them until their termination month.
                        if (query.StartRowNo == 0 && dtTerminationDate.Year > 1900) //exclude all resigns before or in the current period
                        {
                            if (Convert.ToInt32(period.Value) >= Convert.ToInt32(dtTerminationDate.Year.ToString() + dtTerminationDate.Month.ToString().PadLeft(2, '0')))
                            {
                                continue;
                            }
                        }
                        else if (query.StartRowNo == 1 && dtTerminationDate.Year > 1900) //exclude all resigns before the current period
                        {
                            if (Convert.ToInt32(PeriodList[i]) > Convert.ToInt32(dtTerminationDate.Year.ToString() + dtTerminationDate.Month.ToString().PadLeft(2, '0')))
                            {
                                continue;
                            }
                        }
                        if (dtHireDate > endDate) { continue; }
                        // Employees hired after the month being processed are left out of it.
                        // Example: hired 2024-04 gives rows only from 202404.
                        if (Convert.ToInt32(dtHireDate.Year.ToString() + dtHireDate.Month.ToString().PadLeft(2, '0')) > Convert.ToInt32(PeriodList[i])) { continue; }

                        DataRow drBonus = dtBonusData.NewRow();
                        drBonus["PERIOD"] = PeriodList[i];
                        drBonus["EMP_NO"] = drProg["EMP_NO"].ToString().Trim();
                        drBonus["EMP_NAME"] = drProg["EMP_NAME"];
                        drBonus["SECTION"] = drProg["SECTION"].ToString().Trim();
                        drBonus["SECTION_DESC"] = drProg["SECTION_DESC"].ToString().Trim();
                        drBonus["FUNDLEVY"] = drProg["FUND_LEVY"].ToString().Trim();
                        drBonus["DEPARTMENT"] = drProg["DEPARTMENT"].ToString().Trim();
                        drBonus["PAYGROUP"] = drProg["PAY_GROUP"].ToString().Trim();
                        drBonus["HIRED_DATE"] = drProg["HIRED_DATE"];
                        drBonus["TERMINATION_DATE"] = drProg["TERMINATION_DATE"];

                        // Basic plus the CHAR2 allowance under the same rules as format 1.
                        drBonus["NEW_BASIC"] = drProg["NEW_SALARY"];

                        //Allowance
                        DataRow[] drNumeric = dtNumericFields.Select("EMP_NO='" + drBonus["EMP_NO"].ToString() + "'");
                        if (drNumeric != null && drNumeric.Length > 0)
                        {
                            if (drNumeric[0]["BOOLEAN2"].ToString().Trim() != "T")
                            {
                                if (IsNumeric(drNumeric[0]["CHAR2"].ToString()))
                                    drBonus["NEW_BASIC"] = Convert.ToDecimal(drBonus["NEW_BASIC"]) + Convert.ToDecimal(drNumeric[0]["CHAR2"]);
                            }
                        }

                        //*CPF - Checked for has CPF
                        bool isHasCPF = false;
                        DateTime dtDob = Convert.ToDateTime(drProg["DOB"]);
                        DateTime dtPrAppDate = drProg["PR_APPROVE_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(drProg["PR_APPROVE_DATE"]);
                        string FundLevy = drProg["FUND_LEVY"].ToString().Trim();
                        string sActualFundlevy = GetActualFund(FundLevy, dtPrAppDate, period.Value);

                        Double LeaveAccrualEmpYears = CalYear(dtDob, period.Value);

                        decimal EmployerCPF = 0;

                        // When a rate row matches, its first column divided by 100 becomes the
                        // employer rate; for example 17 gives 0.17.
                        if (sActualFundlevy != String.Empty)
                        {
                            DataRow[] drEmployerMax = dtEmpCPFRate.Select("CPF_CAT = '" + sActualFundlevy + "' AND AGE_FROM <= " + LeaveAccrualEmpYears.ToString() + " AND AGE_TO >= " + LeaveAccrualEmpYears.ToString());

                            if (drEmployerMax != null && drEmployerMax.Length > 0)
                                if (drEmployerMax[0]["EMPLOYER_MAX"].ToString() != string.Empty)
                                {
                                    isHasCPF = true;
                                    // The rate is read from column index 0 of the matched row.
                                    EmployerCPF = Convert.ToDecimal(drEmployerMax[0][0]) / 100;
                                }
                        }


                        // The monthly bonus is basic × Factor / 12, rounded to 3 places and then
                        // through FltRound with 0. Example: 3000 × 2 / 12 = 500.
                        if (drBonus["NEW_BASIC"].ToString() != string.Empty)
                        {
                            drBonus["BONU"] = Convert.ToDecimal(drBonus["NEW_BASIC"]) * query.Factor;
                        }
                        else
                            drBonus["BONU"] = 0;
                        drBonus["BONU"] = FltRound(Math.Round(Convert.ToDecimal(drBonus["BONU"]) / 12, 3, MidpointRounding.AwayFromZero), 0);

                        // The contribution uses the rate from the table, not a fixed 17%: 500 ×
                        // 0.17 = 85.
                        if (isHasCPF)
                            drBonus["CPF"] = Convert.ToDecimal(drBonus["BONU"]) * Convert.ToDecimal(EmployerCPF);
                        else
                            drBonus["CPF"] = 0;

                        drBonus["CPF"] = FltRound(Math.Round(Convert.ToDecimal(drBonus["CPF"]), 3, MidpointRounding.AwayFromZero), 0);

                        dtBonusData.Rows.Add(drBonus);
                    }
                    dtBonusData.AcceptChanges();
                }

                // Same section-by-month layout as format 1. The bonus fills the LA columns and its
                // contribution the LP columns; CA and CP are set to 0 for months that have data.
                DataTable DistColumns = MiscBAL.DistinctColumns(dtBonusData, new List<string>() { "PERIOD", "SECTION", "SECTION_DESC" }, new List<string>() { "BONU", "CPF" });
                DataTable distSection = MiscBAL.DistinctColumns(dtBonusData, new List<string>() { "SECTION" }, null);
                if (DistColumns != null && DistColumns.Rows.Count > 0)
                {
                    for (int tblNoOfSection = 0; tblNoOfSection < distSection.Rows.Count; tblNoOfSection++)
                    {
                        DataTable dtLACE = DistColumns.Select("SECTION='" + distSection.Rows[tblNoOfSection]["SECTION"].ToString() + "'").CopyToDataTable();
                        // The bonus report reuses the leave grouping table, so both formats return
                        // the same column layout.
                        DataRow drLAG = dtLeaveData2.NewRow();
                        for (int cntperiod = 1; cntperiod <= 12; cntperiod++)
                        {
                            foreach (DataRow row in dtLACE.Rows)
                            {
                                if (Convert.ToInt32(row["PERIOD"].ToString().Substring(4, 2)) == cntperiod)
                                {
                                    drLAG["SECTION"] = row["SECTION"];
                                    drLAG["SECTION_DESC"] = row["SECTION_DESC"];
                                    drLAG["LA" + cntperiod.ToString()] = row["BONU"];
                                    drLAG["LP" + cntperiod.ToString()] = row["CPF"];
                                    drLAG["CA" + cntperiod.ToString()] = 0;
                                    drLAG["CP" + cntperiod.ToString()] = 0;
                                }
                            }
                        }
                        dtLeaveData2.Rows.Add(drLAG);
                    }
                    // Head counts per month are bonus rows per period, meaning included employees,
                    // with 0 for months that have none.
                    DataRow drheadcount = dtHeadCount.NewRow();
                    for (int cntperiod = 1; cntperiod <= 12; cntperiod++)
                    {
                        DataRow[] drHeadcount = dtBonusData.Select("PERIOD='" + period.Year + cntperiod.ToString().PadLeft(2, '0') + "'");
                        if (drHeadcount == null || drHeadcount.Length == 0)
                            drheadcount["H" + cntperiod.ToString()] = 0;
                        else
                            drheadcount["H" + cntperiod.ToString()] = drHeadcount.CopyToDataTable().Rows.Count;
                    }
                    dtHeadCount.Rows.Add(drheadcount);
                }
            }

            // Only the grouped table is sorted by section; the detail tables keep their insertion
            // order.
            DataView dview2 = dtLeaveData2.DefaultView;
            dview2.Sort = "SECTION ASC";
            // Table positions are fixed: 0 leave detail, 1 bonus detail (one of these two is
            // empty), 2 section grouping, 3 head counts. The head-count table has no row when no
            // detail rows were produced.
            ds.Tables.Add(dtLeaveData);
            ds.Tables.Add(dtBonusData);
            ds.Tables.Add(dview2.ToTable());
            ds.Tables.Add(dtHeadCount);
            return ds;
        }

        /// <summary>
        /// Schema of the format 1 per-employee, per-period rows. C_ENT, BAL_ENT, LEAVE, L_ENT and
        /// C_ENT_BAL hold the derived balances, and L_/C_AL_ACCRUAL and their _CPF columns hold the
        /// costed amounts.
        /// </summary>
        private DataTable CreateLeaveBalanceDataTable()
        {
            DataTable dt = new DataTable("dtLeaveAccrualDetails");
            dt.Columns.Add(new DataColumn("PERIOD", typeof(String)));
            dt.Columns.Add(new DataColumn("EMP_NO", typeof(String)));
            dt.Columns.Add(new DataColumn("EMP_NAME", typeof(String)));
            dt.Columns.Add(new DataColumn("LEAVE_CODE", typeof(String)));
            dt.Columns.Add(new DataColumn("TXTOTAL", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("TXADJU", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("TXFORFEIT", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("TXBF", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("YTD_ENT", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("C_ENT", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("BAL_ENT", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("TXTAKE", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LEAVE", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("BAL", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("L_ENT", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("C_ENT_BAL", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("SECTION", typeof(String)));
            dt.Columns.Add(new DataColumn("SECTION_DESC", typeof(String)));
            dt.Columns.Add(new DataColumn("FUNDLEVY", typeof(String)));
            dt.Columns.Add(new DataColumn("DEPARTMENT", typeof(String)));
            dt.Columns.Add(new DataColumn("PAYGROUP", typeof(String)));
            dt.Columns.Add(new DataColumn("HIRED_DATE", typeof(DateTime)));
            dt.Columns.Add(new DataColumn("TERMINATION_DATE", typeof(DateTime)));
            dt.Columns.Add(new DataColumn("NEW_BASIC", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("L_AL_ACCRUAL", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("L_AL_ACCRUAL_CPF", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("C_AL_ACCRUAL", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("C_AL_ACCRUAL_CPF", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("TOALWORKINGDAY", typeof(Decimal)));

            return dt;
        }

        /// <summary>
        /// Schema of the format 2 per-employee, per-period bonus rows. BONU is the monthly bonus
        /// and CPF its employer contribution.
        /// </summary>
        private DataTable CreateBonusDataTable()
        {
            DataTable dt = new DataTable("dtBonusAccrual");
            dt.Columns.Add(new DataColumn("PERIOD", typeof(String)));
            dt.Columns.Add(new DataColumn("EMP_NO", typeof(String)));
            dt.Columns.Add(new DataColumn("EMP_NAME", typeof(String)));
            dt.Columns.Add(new DataColumn("SECTION", typeof(String)));
            dt.Columns.Add(new DataColumn("SECTION_DESC", typeof(String)));
            dt.Columns.Add(new DataColumn("FUNDLEVY", typeof(String)));
            dt.Columns.Add(new DataColumn("DEPARTMENT", typeof(String)));
            dt.Columns.Add(new DataColumn("PAYGROUP", typeof(String)));
            dt.Columns.Add(new DataColumn("HIRED_DATE", typeof(DateTime)));
            dt.Columns.Add(new DataColumn("TERMINATION_DATE", typeof(DateTime)));
            dt.Columns.Add(new DataColumn("NEW_BASIC", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("BONU", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CPF", typeof(Decimal)));

            return dt;
        }

        /// <summary>
        /// Schema of the per-section grid used by both formats: for months 1 to 12, LA/LP and CA/CP
        /// pairs. The column names are built as "LA" + month in the filling loops, so they must
        /// keep this pattern.
        /// </summary>
        private DataTable CreateLeaveAccrualGroupBySection()
        {
            DataTable dt = new DataTable("dtLeaveAccuralGroup");
            dt.Columns.Add(new DataColumn("SECTION", typeof(String)));
            dt.Columns.Add(new DataColumn("SECTION_DESC", typeof(String)));
            dt.Columns.Add(new DataColumn("LA1", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LP1", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CA1", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CP1", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LA2", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LP2", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CA2", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CP2", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LA3", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LP3", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CA3", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CP3", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LA4", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LP4", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CA4", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CP4", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LA5", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LP5", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CA5", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CP5", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LA6", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LP6", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CA6", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CP6", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LA7", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LP7", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CA7", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CP7", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LA8", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LP8", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CA8", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CP8", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LA9", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LP9", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CA9", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CP9", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LA10", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LP10", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CA10", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CP10", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LA11", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LP11", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CA11", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CP11", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LA12", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("LP12", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CA12", typeof(Decimal)));
            dt.Columns.Add(new DataColumn("CP12", typeof(Decimal)));

            return dt;
        }

        /// <summary>
        /// Schema of the one-row head count, H1 to H12 for January to December.
        /// </summary>
        private DataTable HeadCount()
        {
            DataTable dt = new DataTable("dtHeadCount");
            dt.Columns.Add(new DataColumn("H1", typeof(Int32)));
            dt.Columns.Add(new DataColumn("H2", typeof(Int32)));
            dt.Columns.Add(new DataColumn("H3", typeof(Int32)));
            dt.Columns.Add(new DataColumn("H4", typeof(Int32)));
            dt.Columns.Add(new DataColumn("H5", typeof(Int32)));
            dt.Columns.Add(new DataColumn("H6", typeof(Int32)));
            dt.Columns.Add(new DataColumn("H7", typeof(Int32)));
            dt.Columns.Add(new DataColumn("H8", typeof(Int32)));
            dt.Columns.Add(new DataColumn("H9", typeof(Int32)));
            dt.Columns.Add(new DataColumn("H10", typeof(Int32)));
            dt.Columns.Add(new DataColumn("H11", typeof(Int32)));
            dt.Columns.Add(new DataColumn("H12", typeof(Int32)));

            return dt;
        }

        /// <summary>
        /// Lists every yyyyMM from January of the start year to December of the end year, with
        /// zero-padded months. Example: (2024, 2024) gives 202401 to 202412. A start after the end
        /// gives an empty list.
        /// </summary>
        private List<string> PeriodInYearRange(int iStartYear, int iEndYear)
        {
            List<string> periods = new List<string>();
            for (int year = iStartYear; year <= iEndYear; year++)
            {
                for (int month = 1; month <= 12; month++)
                {
                    periods.Add(year.ToString() + month.ToString().PadLeft(2, '0'));
                }
            }
            return periods;
        }

        /// <summary>
        /// Returns whether the text parses as a decimal. Null or empty gives false.
        /// </summary>
        private bool IsNumeric(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;
            else
            {
                decimal result;
                // decimal.TryParse uses the current culture, so separators follow the running
                // thread's settings.
                return decimal.TryParse(value, out result);
            }
        }
    }
}
