/*
 * Generates bonus due records for one payroll period and cycle. It selects eligible employees,
 * totals their earnings over a look-back window, and inserts one BonusDue row for each employee
 * still left at the end. Everything runs on the shared zo connection: when no caller has opened
 * it, the method opens it, runs in one transaction, then commits and closes; otherwise it joins
 * the caller's transaction. Employees are filtered by employment type, occupation, the half of the
 * month their AWS date falls in, and hire or resignation cutoffs. Earnings then come either from a
 * per-cycle walk over hourly transactions or from monthly totals loaded through the DAL classes.
 * Employees with no earnings total, or with an unpaid record for the same period and cycle, are
 * dropped before insertion, and an audit step runs once if anything was inserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil.BH;
using System.Data.Common;
using Lorrerex.eSolution.Class;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Class EmployeeBAL
    /// </summary>
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {

        /// <summary>
        /// Period is a yyyyMM string. filter both selects the run and is changed throughout (Code,
        /// RetensionBonus, FixedAmount, FromPeriod, ToPeriod, EmpNo, IsBonusCode, CustomMessage),
        /// so each DAL call reads whatever the preceding steps left in it. A non-empty
        /// PROCESS_EMPNO marks a single-employee run, which changes several branches below.
        /// </summary>
        public void GenerateBonusDue(string Period, FilterBy filter, AccessToken accesstoken)
        {
            // dbToken is used to open zo when no connection exists yet, and it is passed again to
            // the audit call at the end.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            BonusDueDAL BonusDueDAL = new BonusDueDAL();
            BonusDueAWSDAL BonusDueAWSDAL = new BonusDueAWSDAL();
            EmployeeDAL EmployeeDAL = new EmployeeDAL();
            string sPeriod = string.Empty;
            // IsOpenTrans records whether this call owns the connection and transaction; only then
            // does it commit and close, so an outer caller's transaction is left for that caller
            // to finish.
            bool IsOpenTrans = false;

            // The occupation codes are already joined with the quote-comma-quote separator used
            // for IsBonusCode, so the whole string splices into that list as several items, with
            // no outer quotes of its own.
            string occupation = "NPL Day-C','NPL Day-L','NPL Day-N','NPL Day-O";
            try
            {
                // zo is null until OpenDB creates it, which is why the open path sets IsEncrypt,
                // begins the transaction and sets Timeout only after OpenDB.
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                if (zo == null)
                {
                    IsOpenTrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                    zo.Timeout = 0;
                }

                DateTime FromDate = new DateTime();
                DateTime PeriodEndDate = new DateTime();

                DataTable dtBonusEmployee = new DataTable();
                DataTable dtBonusAmount = new DataTable();
                DataTable dtBonusDue = new DataTable();
                DataTable dtNotPaidEmp = new DataTable();

                string sEmpNos, occupationMITE, occupationFASST, occupationFCRM;
                BonusDue PrimaryKey;
                DataTable dt;
                // hasMRRT turns true only in a single-employee, non-IC monthly run when an
                // employee's AWS_DATE is later than the window start; it switches earnings loading
                // to the multi-row summation.
                bool hasMRRT = false;
                // Holds the AWS_DATE of the last employee visited in the monthly branch; the
                // multi-row summation compares periods against its month.
                DateTime dEmpBonusAWSDate;


                #region search date condition

                // Window start is counted back from the first day of Period: 6 months for IC, 11
                // for every other type. For Period 202312 that gives 2023-06-01 for IC and
                // 2023-01-01 otherwise, and PeriodEndDate is 2023-12-01.
                if (filter.EmploymentType == "IC")
                {
                    FromDate = DateTime.ParseExact(Period + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(-6);
                }
                else
                {
                    FromDate = DateTime.ParseExact(Period + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(-11);
                }
                PeriodEndDate = DateTime.ParseExact(Period + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

                #endregion

                dtBonusAmount = new DataTable();
                dtNotPaidEmp = new DataTable();
                dtBonusDue = new DataTable();
                sPeriod = Period;
                // ToPeriod and the year come from Period; FromPeriod is set separately before each
                // query that needs it.
                filter.ToPeriod = sPeriod;
                filter.Period.Year = Period.Substring(0, 4);
                filter.IsPayment = "F"; //--Is not paid
                occupationMITE = "M-TITE";
                occupationFASST = "FASST";
                occupationFCRM = "FCRM";

                // With no bonus code given, the code is taken from the bonus mapping for the
                // employment type, and retention runs use the ML mapping instead. For ME and ML,
                // the retention flag is first read from the processed record of the DEFAULT batch
                // group, so it decides which mapping the next lines load.
                if (filter.Code.Trim() == string.Empty)
                {
                    if (filter.EmploymentType == "ME" || filter.EmploymentType == "ML")
                    {
                        filter.BatchGroup = "DEFAULT";
                        filter.Department = String.IsNullOrEmpty(filter.Department) ? "ALL" : filter.Department;
                        System.Data.DataTable dtProcess = EmployeeDAL.LoadProcessedForBonusDue(filter, zo);
                        if (dtProcess.Rows.Count > 0)
                        {
                            filter.RetensionBonus = dtProcess.Rows[0]["IS_RETENTION_BONU"].ToString();
                        }
                    }
                    if (filter.RetensionBonus == "T") dtBonusDue = BonusDueDAL.LoadBonMapingbyID("ML", zo);
                    else dtBonusDue = BonusDueDAL.LoadBonMapingbyID(filter.EmploymentType, zo);

                    if (dtBonusDue != null && dtBonusDue.Rows.Count > 0)
                    {
                        // Only the first mapping row is used; with no mapping rows, Code stays
                        // blank.
                        filter.Code = dtBonusDue.Rows[0]["BONU_CODE"].ToString();
                    }
                }
                // IC bonuses are a fixed amount taken from the allowance amount for this code and
                // Period's year; at insert time FixedAmount replaces the wage-based amount.
                if (filter.EmploymentType == "IC")
                {
                    AllowanceDAL allowanceDal = new AllowanceDAL();
                    dtBonusDue = allowanceDal.GetAmountByAllowanceCodeAndYear(filter.Code, Convert.ToInt32(Period.Substring(0, 4)), zo);
                    if (dtBonusDue != null && dtBonusDue.Rows.Count > 0)
                    {
                        filter.FixedAmount = Convert.ToDecimal(dtBonusDue.Rows[0]["AMOUNT"]);
                    }
                }


                // Reset so the mapping or allowance rows loaded above are not read as existing
                // bonus due records by the already-processed check further down.
                dtBonusDue = new DataTable();

                #region delete from table for regenerate bonus

                // Existing bonus due rows for PROCESS_EMPNO in this period and cycle are deleted
                // first so the run regenerates them; the deletion only persists if the transaction
                // commits.
                PrimaryKey = new BonusDue();
                PrimaryKey.EMP_NO = filter.PROCESS_EMPNO;
                PrimaryKey.PERIOD = filter.Period.Value;
                PrimaryKey.CYCLE = filter.Period.sCycle;

                BonusDueDAL.DeleteByEmployeePeriodCycleStatus(PrimaryKey, zo);

                #endregion

                // PeriodEndDate is the first day of Period, so this rebuilds Period itself in
                // yyyyMM form for the eligibility query.
                sPeriod = PeriodEndDate.Year.ToString() + PeriodEndDate.Month.ToString().PadLeft(2, '0');
                filter.FromPeriod = sPeriod;
                dtBonusEmployee = BonusDueDAL.GetElegibleEmployeeForBonus(filter, occupationMITE, zo);
                sEmpNos = "";
                dt = new DataTable();
                // Because && binds tighter than ||, this reads as HR, or ME with occupation M-TITE
                // and a PROCESS_EMPNO. The same test recurs below and selects the hourly per-cycle
                // earnings path; every other run takes the monthly path.
                if (filter.EmploymentType == "HR" || filter.EmploymentType == "ME" && filter.OccupationCode == occupationMITE && filter.PROCESS_EMPNO != string.Empty)
                {
                    if (filter.PROCESS_EMPNO.ToString().Trim() != string.Empty)
                    {
                        AllowanceDAL allowanceDal = new AllowanceDAL();
                        // Bonus-flagged allowance codes for the year are joined with
                        // quote-comma-quote and the trailing three characters are cut, so codes A
                        // and B give A','B.
                        DataTable dt1 = allowanceDal.GetIsBonusAllowance(filter.Period.Year, zo);
                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            string s = string.Empty;
                            for (int j = 0; j < dt1.Rows.Count; j++)
                            {
                                s = s + dt1.Rows[j]["ALLOW_CODE"].ToString().Trim() + "','";
                            }
                            if (s.Length > 0) filter.IsBonusCode = s.Substring(0, s.Length - 3);
                        }
                    }
                    // BASIC, 20 and LEAVEAMT lead the code list, followed by the allowance codes
                    // when any were found.
                    filter.IsBonusCode = filter.IsBonusCode == string.Empty ? "BASIC','20','LEAVEAMT" : "BASIC','20','LEAVEAMT','" + filter.IsBonusCode;
                    // Employees returned by the M-TITE query replace their rows in the general
                    // eligibility table. The first matching row is marked deleted, AcceptChanges
                    // removes it, and Merge then appends the M-TITE rows.
                    DataTable dt1MTITE = BonusDueDAL.GetElegibleEmployeeForBonusMTITE(filter, occupationMITE, zo);
                    if (dtBonusEmployee != null && dtBonusEmployee.Rows.Count > 0)
                    {
                        if (dt1MTITE != null && dt1MTITE.Rows.Count > 0)
                        {
                            for (int ctr = 0; ctr < dt1MTITE.Rows.Count; ctr++)
                            {
                                DataRow[] dr = dtBonusEmployee.Select("EMP_NO='" + dt1MTITE.Rows[ctr]["EMP_NO"].ToString() + "'");
                                if (dr.Count() > 0) dr[0].Delete();
                            }
                        }
                        dtBonusEmployee.AcceptChanges();
                    }
                    dtBonusEmployee.Merge(dt1MTITE);

                    // dt collects one row per hourly employee that passes the paid-cycle count,
                    // using the AMT_EE, EMP_NO and WORK_PAID_PERIOD columns that are later matched
                    // onto dtBonusEmployee.
                    DataColumn dcPaidLeaveUsed = new DataColumn("AMT_EE", typeof(double));
                    DataColumn dcEmpNo = new DataColumn("EMP_NO", typeof(string));
                    DataColumn dcWorkPdPeriod = new DataColumn("WORK_PAID_PERIOD", typeof(int));
                    DataColumn dcProrateBasic = new DataColumn("PB", typeof(decimal));
                    dcProrateBasic.DefaultValue = 0;
                    dt.Columns.Add(dcPaidLeaveUsed);
                    dt.Columns.Add(dcEmpNo);
                    dt.Columns.Add(dcWorkPdPeriod);
                    dt.Columns.Add(dcProrateBasic);
                }
                dEmpBonusAWSDate = new DateTime();
                if (dtBonusEmployee != null && dtBonusEmployee.Rows.Count > 0)
                {

                    // Result columns are filled from the earnings totals before insertion. PB
                    // defaults to 0, so the ME and SE addition at insert time adds nothing unless
                    // a value was set.
                    DataColumn dcPaidEarning = new DataColumn("AMT_EE", typeof(decimal));
                    DataColumn dcWorkPdPeriod = new DataColumn("WORK_PAID_PERIOD", typeof(int));
                    DataColumn dcProrateBasic = new DataColumn("PB", typeof(decimal));
                    dcProrateBasic.DefaultValue = 0;
                    dtBonusEmployee.Columns.Add(dcPaidEarning);
                    dtBonusEmployee.Columns.Add(dcWorkPdPeriod);
                    dtBonusEmployee.Columns.Add(dcProrateBasic);

                    // These accumulators live across employees and are reset only after an
                    // employee's earliest transaction row has been handled.
                    int workPaidPeriod = 0;
                    string NextEmpNo = String.Empty;
                    string sLogEmpNos = String.Empty;
                    double totalAMT_EE = 0;
                    for (int ctr = 0; ctr < dtBonusEmployee.Rows.Count; ctr++)
                    {
                        // SAEE employees with occupation FASST or FCRM never get a bonus row from
                        // this method.
                        if (dtBonusEmployee.Rows[ctr]["EMPLOYMENT_TYPE"].ToTrim().ToUpper() == "SAEE")
                        {
                            if (dtBonusEmployee.Rows[ctr]["OCCUPATION"].ToString().Trim().ToUpper() == occupationFASST) continue;
                            else if (dtBonusEmployee.Rows[ctr]["OCCUPATION"].ToString().Trim().ToUpper() == occupationFCRM) continue;
                        }

                        // The empty branch keeps M-TITE MRRT employees in a single-employee ME
                        // M-TITE run; in every other ME run they are skipped.
                        if (filter.EmploymentType == "ME" && filter.OccupationCode == occupationMITE && filter.PROCESS_EMPNO != string.Empty)
                        {
                        }
                        else if (dtBonusEmployee.Rows[ctr]["EMPLOYMENT_TYPE"].ToTrim().ToUpper() == "MRRT" && filter.EmploymentType == "ME"
                            && dtBonusEmployee.Rows[ctr]["OCCUPATION"].ToString().Trim().ToUpper() == occupationMITE) continue;

                        // When an employee's current AWS date falls in Period, the employee is
                        // handled only in that half of the month: day 16 or later in the E cycle,
                        // earlier days in M. An AWS date of 20 December with Period 202312 is
                        // skipped by the M run and processed by the E run.
                        DateTime dtNowAWSDate = Convert.ToDateTime(dtBonusEmployee.Rows[ctr]["NOW_AWS_DATE"]);
                        if (Period == dtNowAWSDate.Year.ToString() + dtNowAWSDate.Month.ToString().PadLeft(2, '0'))
                        {
                            if (dtNowAWSDate.Day >= 16 && filter.Period.sCycle == "M") continue;
                            else if (dtNowAWSDate.Day < 16 && filter.Period.sCycle == "E") continue;
                        }


                        // Blank dates become DateTime.MinValue, so a blank termination date never
                        // exceeds ResignedAfter. Each cutoff applies only when set, and a date
                        // strictly later than the cutoff skips the employee.
                        DateTime HiredDate = dtBonusEmployee.Rows[ctr]["HIRED_DATE"].ToString().Trim() == string.Empty ?
                            new DateTime() : Convert.ToDateTime(dtBonusEmployee.Rows[ctr]["HIRED_DATE"]);

                        DateTime TerminationDate = dtBonusEmployee.Rows[ctr]["TERMINATION_DATE"].ToString().Trim() == string.Empty ?
                            new DateTime() : Convert.ToDateTime(dtBonusEmployee.Rows[ctr]["TERMINATION_DATE"]);

                        if (filter.HiredAfter != new DateTime() && HiredDate > filter.HiredAfter)
                        {
                            continue;
                        }
                        if (filter.ResignedAfter != new DateTime() && TerminationDate > filter.ResignedAfter)
                        {
                            continue;
                        }

                        if (filter.EmploymentType == "HR" || filter.EmploymentType == "ME" && filter.OccupationCode == occupationMITE && filter.PROCESS_EMPNO != string.Empty)
                        {
                            // Hourly path: earnings are read per employee from the window start,
                            // with filter.EmpNo narrowed to this employee for the query.
                            sPeriod = FromDate.Year.ToString() + FromDate.Month.ToString().PadLeft(2, '0');

                            //Paid AWS
                            filter.FromPeriod = sPeriod;
                            sEmpNos = dtBonusEmployee.Rows[ctr]["EMP_NO"].ToString().Trim();
                            filter.EmpNo = sEmpNos;

                            if (sEmpNos != string.Empty)
                            {
                                dtNotPaidEmp = null;

                                // The employee's own cycle follows the AWS day, with days before
                                // 16 giving M. For an M employee the window starts one month
                                // earlier, e.g. FromPeriod 202301 becomes 202212.
                                string Cycle = "M";
                                if (Convert.ToDateTime(dtBonusEmployee.Rows[ctr]["NOW_AWS_DATE"]).Day < 16)
                                    Cycle = "M";
                                else
                                    Cycle = "E";

                                if (Cycle == "M")
                                {
                                    DateTime dtTemp = DateTime.ParseExact(sPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(-1);
                                    filter.FromPeriod = dtTemp.Year.ToString() + dtTemp.Month.ToString().PadLeft(2, '0');
                                }


                                dtNotPaidEmp = BonusDueDAL.GetTransactionByEligibleHourlyRatedEmployee(filter, zo);
                                if (dtNotPaidEmp != null && dtNotPaidEmp.Rows.Count > 0) // --Process(Bonus Due created)
                                {
                                    // Transactions come back as one row per PERIOD and CYCLE. When
                                    // their count differs from the full list of period-cycle pairs
                                    // between FromPeriod and ToPeriod, each missing pair is added
                                    // as a zero-amount row. The table is then re-sorted by period
                                    // ascending; CYCLE descending puts M ahead of E within a
                                    // period.
                                    DataTable dtAMTTRNSPeriods = PeriodInFromToPeriod(Convert.ToInt32(filter.FromPeriod), Convert.ToInt32(filter.ToPeriod));
                                    bool AMTTRNNotExits = false;
                                    if (dtNotPaidEmp.Rows.Count != dtAMTTRNSPeriods.Rows.Count)
                                    {
                                        dtNotPaidEmp.PrimaryKey = new DataColumn[] { dtNotPaidEmp.Columns["PERIOD"], dtNotPaidEmp.Columns["CYCLE"] };
                                        foreach (DataRow DR in dtAMTTRNSPeriods.Rows)
                                        {

                                            String AMTTRNSPeriod = DR["PERIOD"].ToString().Trim();
                                            String AMTTRNSCycle = DR["CYCLE"].ToString().Trim();


                                            object[] findTheseVals = new object[] { 
                                    AMTTRNSPeriod,AMTTRNSCycle
                                };
                                            DataRow foundRow = dtNotPaidEmp.Rows.Find(findTheseVals);
                                            if (foundRow == null)
                                            {
                                                DataRow dREmpty = dtNotPaidEmp.NewRow();
                                                dREmpty["PERIOD"] = AMTTRNSPeriod;
                                                dREmpty["CYCLE"] = AMTTRNSCycle;
                                                dREmpty["AMT_EE"] = 0;
                                                dREmpty["EMP_NO"] = sEmpNos;
                                                dtNotPaidEmp.Rows.Add(dREmpty);
                                                AMTTRNNotExits = true;
                                            }
                                        }
                                    }
                                    if (AMTTRNNotExits)
                                    {
                                        dtNotPaidEmp.DefaultView.Sort = "PERIOD ASC, CYCLE DESC";
                                        dtNotPaidEmp = dtNotPaidEmp.DefaultView.ToTable();

                                    }
                                }


                                // Rows are walked from last to first, so the latest cycle is seen
                                // first and row 0, the earliest, closes the employee. A row is
                                // left out of the total when more than 25 rows have been visited,
                                // when its period is after ToPeriod, or when it is the current
                                // period's other cycle during an M run.
                                int noOfTotalMonthTrans = 0;
                                int l = dtNotPaidEmp.Rows.Count;
                                while (l-- > 0)
                                {
                                    bool CalculateBonus = true;
                                    noOfTotalMonthTrans++;
                                    int AMTTRNPeriod = Convert.ToInt32(dtNotPaidEmp.Rows[l]["PERIOD"]);
                                    String AMTTRNCycle = dtNotPaidEmp.Rows[l]["CYCLE"].ToString();
                                    double AMTTRNAmount = Convert.ToDouble(dtNotPaidEmp.Rows[l]["AMT_EE"]);

                                    if (noOfTotalMonthTrans > 25)
                                    {
                                        CalculateBonus = false;
                                    }

                                    if (AMTTRNPeriod > Convert.ToInt32(filter.ToPeriod))
                                    {
                                        CalculateBonus = false;
                                    }

                                    else if (AMTTRNPeriod == Convert.ToInt32(filter.ToPeriod) && filter.Period.sCycle != AMTTRNCycle && filter.Period.sCycle == "M")
                                    {
                                        CalculateBonus = false;
                                    }

                                    else
                                    {
                                        if (l == 0) NextEmpNo = dtNotPaidEmp.Rows[l]["EMP_NO"].ToString().Trim();
                                        if (AMTTRNPeriod > Convert.ToInt32(filter.ToPeriod))
                                        {
                                            CalculateBonus = false;
                                        }
                                        if (AMTTRNPeriod == Convert.ToInt32(filter.ToPeriod) && Cycle != AMTTRNCycle && filter.Period.sCycle == "M")
                                        {
                                            CalculateBonus = false;
                                        }
                                        // At most 24 cycles with a positive amount are counted,
                                        // because workPaidPeriod stops growing once it passes 23.
                                        // Zero-amount cycles, including the padding rows, add
                                        // nothing to the count or the total.
                                        if (AMTTRNPeriod == Convert.ToInt32(filter.FromPeriod) && Cycle == AMTTRNCycle)
                                        {
                                            if (workPaidPeriod > 23) CalculateBonus = false;
                                        }
                                        if (workPaidPeriod <= 23 && CalculateBonus)
                                        {
                                            if (AMTTRNAmount > 0)
                                            {
                                                workPaidPeriod++;
                                                totalAMT_EE += AMTTRNAmount;
                                            }
                                        }
                                        // On the earliest row the employee is finished. With 19 or
                                        // more paid cycles a dt row is added carrying the total;
                                        // with fewer, a row is added only for next-AWS updates.
                                        // For example, 24 positive cycles totalling 36000 give
                                        // AMT_EE 36000 and WORK_PAID_PERIOD 24.
                                        if (NextEmpNo != string.Empty && l == 0)
                                        {
                                            if (workPaidPeriod >= 19)
                                            {
                                                DataRow dr = dt.NewRow();
                                                dr["AMT_EE"] = totalAMT_EE;
                                                dr["EMP_NO"] = NextEmpNo;
                                                dr["WORK_PAID_PERIOD"] = workPaidPeriod;
                                                sLogEmpNos += sEmpNos + "','";
                                                dt.Rows.Add(dr);
                                            }
                                            else
                                            {
                                                if (filter.IsNextAWSUpdate == "T")
                                                {
                                                    DataRow dr = dt.NewRow();
                                                    dr["AMT_EE"] = totalAMT_EE;
                                                    dr["EMP_NO"] = NextEmpNo;
                                                    dr["WORK_PAID_PERIOD"] = workPaidPeriod;
                                                    sLogEmpNos += sEmpNos + "','";
                                                    dt.Rows.Add(dr);
                                                }
                                                else
                                                {
                                                    // In a single-employee ME M-TITE run, sEmpNos
                                                    // becomes filter.EmpNo after the loop, so clearing
                                                    // it here leaves EmpNo empty and skips the
                                                    // transaction loading block.
                                                    sEmpNos = String.Empty;
                                                }
                                            }
                                            totalAMT_EE = 0;
                                            workPaidPeriod = 0;
                                            NextEmpNo = dtNotPaidEmp.Rows[l]["EMP_NO"].ToString().Trim();

                                        }

                                        NextEmpNo = dtNotPaidEmp.Rows[l]["EMP_NO"].ToString().Trim();


                                    }
                                }
                            }
                        }

                        else
                        {
                            // Monthly path: each employee number is collected with a trailing
                            // quote-comma-quote, and the list is trimmed after the loop into one
                            // value for filter.EmpNo.
                            sEmpNos += dtBonusEmployee.Rows[ctr]["EMP_NO"].ToString().Trim() + "','";
                            dEmpBonusAWSDate = dtBonusEmployee.Rows[ctr]["AWS_DATE"].ToString().Trim() == string.Empty ? new DateTime() : Convert.ToDateTime(dtBonusEmployee.Rows[ctr]["AWS_DATE"]);

                            // In a single-employee non-IC run, an AWS_DATE later than the window
                            // start moves the start to that date and sets hasMRRT; across several
                            // employees the latest such date wins.
                            if (filter.EmploymentType != "IC" && filter.PROCESS_EMPNO != string.Empty && dEmpBonusAWSDate.Year > 1900 && dEmpBonusAWSDate > FromDate)
                            {
                                FromDate = dEmpBonusAWSDate; hasMRRT = true;
                            }
                        }
                    }

                    // HR runs pass only employees that received a dt row, while other runs pass
                    // every number collected. When the string is longer than seven characters its
                    // trailing quote-comma-quote is cut, e.g. E001','E002',' becomes E001','E002.
                    if (filter.EmploymentType == "HR")
                    {
                        if (sLogEmpNos != string.Empty && sLogEmpNos.Length > 7) sLogEmpNos = sLogEmpNos.Substring(0, sLogEmpNos.Length - 3);
                        filter.EmpNo = sLogEmpNos;
                    }
                    else
                    {
                        if (sEmpNos != string.Empty && sEmpNos.Length > 7) sEmpNos = sEmpNos.Substring(0, sEmpNos.Length - 3);
                        filter.EmpNo = sEmpNos;
                    }
                }

                // Window for the transaction queries runs from FromDate, which may have moved to
                // an AWS date, up to Period, with NumberOfCycle 23 and unpaid records only.
                sPeriod = FromDate.Year.ToString() + FromDate.Month.ToString().PadLeft(2, '0');
                filter.FromPeriod = sPeriod;
                filter.ToPeriod = Period;
                filter.NumberOfCycle = 23;
                filter.IsPayment = "F"; //--Is not paid

                // list gathers eligible rows to drop before insertion; a row may be added twice,
                // and the removal loop tolerates that.
                List<DataRow> list = new List<DataRow>();

                #region Loading transactions

                if (filter.EmpNo != string.Empty)
                {
                    // Existing bonus due records are loaded for the already-processed check.
                    // Next-AWS updates read them from the next-AWS table; otherwise they are read
                    // by employee on single-employee runs and by period on other runs.
                    if (filter.IsNextAWSUpdate == "T") dtBonusDue = BonusDueAWSDAL.GetBonusDueCareeridByPeriod(filter, zo);
                    else
                    {
                        if (filter.PROCESS_EMPNO.ToString().Trim() != string.Empty) dtBonusDue = BonusDueDAL.GetBonusDueCareeridByPeriodAndEmpNo(filter, zo);
                        else dtBonusDue = BonusDueDAL.GetBonusDueCareeridByPeriod(filter, zo);
                    }
                    if (filter.EmploymentType == "HR" || filter.EmploymentType == "ME" && filter.OccupationCode == occupationMITE
                        && filter.PROCESS_EMPNO != string.Empty)
                    {
                        // Hourly totals built in dt become the earnings source for the matching
                        // step.
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            dtNotPaidEmp.Dispose();
                            dtNotPaidEmp = dt.Copy();
                        }
                    }
                    if (hasMRRT)
                    {
                        // dt only gets columns in the hourly path, so a monthly run with hasMRRT
                        // adds the same schema here before dt is copied to carry the single
                        // summary row.
                        if (dt.Rows.Count == 0)
                        {
                            DataColumn dcPaidLeaveUsed = new DataColumn("AMT_EE", typeof(double));
                            DataColumn dcEmpNo = new DataColumn("EMP_NO", typeof(string));
                            DataColumn dcWorkPdPeriod = new DataColumn("WORK_PAID_PERIOD", typeof(int));
                            DataColumn dcProrateBasic = new DataColumn("PB", typeof(decimal));
                            dcProrateBasic.DefaultValue = 0;
                            dt.Columns.Add(dcPaidLeaveUsed);
                            dt.Columns.Add(dcEmpNo);
                            dt.Columns.Add(dcWorkPdPeriod);
                            dt.Columns.Add(dcProrateBasic);
                        }
                    }

                    if (filter.EmploymentType == "ME" && filter.OccupationCode == occupationMITE
                        && filter.PROCESS_EMPNO != string.Empty)
                    {
                    }
                    else if (filter.EmploymentType == "ME" || filter.EmploymentType == "SE" || filter.EmploymentType == "ML")
                    {
                        AllowanceDAL allowanceDal = new AllowanceDAL();
                        DataTable dt1 = allowanceDal.GetIsBonusAllowance(filter.Period.Year, zo);
                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            string s = string.Empty;
                            for (int j = 0; j < dt1.Rows.Count; j++)
                            {
                                s = s + dt1.Rows[j]["ALLOW_CODE"].ToString().Trim() + "','";
                            }
                            if (s.Length > 0) filter.IsBonusCode = s.Substring(0, s.Length - 3);
                        }
                        // ME, SE and ML runs use the monthly pay codes BASIC, LEAVEAMT, 20, the
                        // NPL occupation codes, NPL, 55, 56 and $DEDNPL, followed by the year's
                        // bonus allowances. For retention runs, IsBonusCode is already filled by
                        // this point, so the longer prefix with code 14 is put in front of the
                        // whole list built on the line above.
                        filter.IsBonusCode = filter.IsBonusCode == string.Empty ? "BASIC','LEAVEAMT','20','" + occupation + "','NPL','55','56','$DEDNPL" : "BASIC','LEAVEAMT','20','" + occupation + "','NPL','55','56','$DEDNPL','" + filter.IsBonusCode;

                        if (filter.RetensionBonus == "T") filter.IsBonusCode = filter.IsBonusCode == string.Empty ? "BASIC','LEAVEAMT','20','14','" + occupation + "','NPL','55','56','$DEDNPL" : "BASIC','LEAVEAMT','20','14','" + occupation + "','NPL','55','56','$DEDNPL','" + filter.IsBonusCode;

                        if (filter.RetensionBonus == "T")
                        {
                            // Retention runs replace the window start with the prorate start
                            // period loaded for the employee filter.
                            filter.FromPeriod = EmployeeDAL.LoadProrateFromPeriodForRetentionBonus_LORREVEX(filter, zo);
                        }

                        if (hasMRRT)
                        {
                            // Summation for AWS-date windows: periods after the AWS month count in
                            // full. In the AWS month, an M row is skipped when the AWS day is
                            // after 15, and the whole month is skipped in M runs. With AWS date 20
                            // March 2023 in an E run, 202303 M is skipped, while 202303 E and each
                            // later period are added, each counting one eligible period.
                            DataTable dtMRRT = BonusDueDAL.GetTransactionByEligibleMonthlyRateEmployeeInMultipleRow(filter, zo);


                            decimal dAMTEarnings = 0;
                            int intMonthlyEmployeeBonusDueEligiblePeriodCount = 0;
                            if (dtMRRT != null && dtMRRT.Rows.Count > 0)
                            {
                                string sNowAWSDate = dEmpBonusAWSDate.Year.ToString() + dEmpBonusAWSDate.Month.ToString().PadLeft(2, '0');

                                for (int ctr = 0; ctr < dtMRRT.Rows.Count; ctr++)
                                {
                                    if (Convert.ToInt32(dtMRRT.Rows[ctr]["PERIOD"]) == Convert.ToInt32(sNowAWSDate))
                                    {
                                        if (dEmpBonusAWSDate.Day > 15 && dtMRRT.Rows[ctr]["CYCLE"].ToString().Trim() == "M") continue;

                                        if (filter.Period.sCycle == "M")
                                        {
                                            continue;
                                        }

                                        dAMTEarnings += Convert.ToDecimal(dtMRRT.Rows[ctr]["AMT_EE"]);
                                        intMonthlyEmployeeBonusDueEligiblePeriodCount++;

                                    }
                                    if (Convert.ToInt32(dtMRRT.Rows[ctr]["PERIOD"]) > Convert.ToInt32(sNowAWSDate))
                                    {
                                        dAMTEarnings += Convert.ToDecimal(dtMRRT.Rows[ctr]["AMT_EE"]);
                                        intMonthlyEmployeeBonusDueEligiblePeriodCount++;
                                    }
                                }

                                // The totals become a single row keyed by the first transaction
                                // row's EMP_NO, appended to a copy of dt so the matching step
                                // finds it.
                                dtNotPaidEmp = dt.Copy();
                                // create a new row and put convert data into dataset
                                DataRow dR = dtNotPaidEmp.NewRow();
                                dR["EMP_NO"] = dtMRRT.Rows[0]["EMP_NO"].ToString();
                                dR["AMT_EE"] = dAMTEarnings;
                                dR["WORK_PAID_PERIOD"] = intMonthlyEmployeeBonusDueEligiblePeriodCount;
                                dtNotPaidEmp.Rows.Add(dR);

                            }
                        }

                        else
                        {
                            // Without an AWS-date window, per-employee monthly totals come
                            // straight from the DAL.
                            dtNotPaidEmp = BonusDueDAL.GetTransactionByEligibleMonthlyRateEmployee(filter, zo);

                        }

                    }
                    if (dtNotPaidEmp != null && dtNotPaidEmp.Rows.Count > 0)
                    {
                        // Each eligible employee takes AMT_EE and WORK_PAID_PERIOD from its
                        // earnings row, matched by EMP_NO. An employee found in no earnings table
                        // is queued for removal, and when dtNotPaidEmp has no rows nobody is
                        // queued here.
                        dtNotPaidEmp.PrimaryKey = new DataColumn[] { dtNotPaidEmp.Columns["EMP_NO"] };
                        dtBonusAmount.PrimaryKey = new DataColumn[] { dtBonusAmount.Columns["EMP_NO"] };
                        for (int o = 0; o < dtBonusEmployee.Rows.Count; o++)
                        {
                            bool IsDontExistsInBonusDue = true;
                            string EmpNo = dtBonusEmployee.Rows[o]["EMP_NO"].ToString().Trim();

                            // Here we will pass multiple values to build our key 
                            object[] findTheseVals = new object[] {
                                        EmpNo
                                    };
                            DataRow foundRowBET = dtNotPaidEmp.Rows.Find(findTheseVals);
                            if (foundRowBET != null)
                            {
                                dtBonusEmployee.Rows[o]["AMT_EE"] = foundRowBET["AMT_EE"];
                                dtBonusEmployee.Rows[o]["WORK_PAID_PERIOD"] = foundRowBET["WORK_PAID_PERIOD"];
                                IsDontExistsInBonusDue = false;
                            }

                            if (dtBonusAmount != null && dtBonusAmount.Rows.Count > 0)
                            {

                                DataRow foundRowBA = dtBonusAmount.Rows.Find(findTheseVals);
                                if (foundRowBA != null)
                                {
                                    dtBonusEmployee.Rows[o]["PB"] = foundRowBA["AMT_EE"];
                                    IsDontExistsInBonusDue = false;
                                }
                            }

                            if (IsDontExistsInBonusDue)
                            {
                                list.Add(dtBonusEmployee.Rows[o]);
                            }
                        }
                    }
                    #endregion
                }

                #region remove record if bonus already processed

                if (dtBonusDue != null && dtBonusDue.Rows.Count > 0)
                {
                    // Already-processed check on EMP_NO, PERIOD and CYCLE for the current period
                    // and cycle. A paid (P) record is deleted so it is regenerated, while any
                    // other record keeps the employee from getting a second one.
                    dtBonusDue.PrimaryKey = new DataColumn[] {
                        dtBonusDue.Columns["EMP_NO"],
                        dtBonusDue.Columns["PERIOD"],
                        dtBonusDue.Columns["CYCLE"]
                    };

                    for (int o = 0; o < dtBonusEmployee.Rows.Count; o++)
                    {
                        string EmpNo = dtBonusEmployee.Rows[o]["EMP_NO"].ToString().Trim();
                        string PeriodValue = filter.Period.Value;
                        string Cycle = filter.Period.sCycle;

                        // Here we will pass multiple values to build our key 
                        object[] findTheseVals = new object[] {
                                        EmpNo,PeriodValue,Cycle
                                    };
                        DataRow foundRow = dtBonusDue.Rows.Find(findTheseVals);
                        if (foundRow != null)
                        {
                            if (foundRow["IS_PAYMENT"].ToString().Trim() == "P") BonusDueDAL.DeleteByAutoID(Convert.ToInt32(foundRow["AUTOID"]), zo);
                            else list.Add(dtBonusEmployee.Rows[o]);
                        }
                    }
                }
                if (list.Count > 0)
                {
                    foreach (DataRow row in list)
                    {
                        // A row queued twice is already detached after its first removal, so the
                        // state check skips the second Remove.
                        if (!row.HasErrors && row.RowState != DataRowState.Detached) dtBonusEmployee.Rows.Remove(row);
                    }
                }
                #endregion

                dtBonusDue.Dispose();
                dtNotPaidEmp.Dispose();

                // With nothing left to insert, an owned transaction is still committed before
                // returning, so the earlier deletions persist.
                if (dtBonusEmployee == null || dtBonusEmployee.Rows.Count == 0)
                {
                    if (IsOpenTrans)
                    {
                        zo.TransCommit();
                    }
                    return;
                }


                if (dtBonusEmployee != null && dtBonusEmployee.Rows.Count > 0)
                {
                    bool IsProcessCalled = false;
                    for (int ctrBD = 0; ctrBD < dtBonusEmployee.Rows.Count; ctrBD++)
                    {
                        BonusDue entryform = new BonusDue();
                        BonusDueDAL bonusDueDAL = new BonusDueDAL();
                        // Empty AMT_EE or WORK_PAID_PERIOD values are set to 0 so the conversions
                        // below do not fail on DBNull.
                        if (dtBonusEmployee.Rows[ctrBD]["AMT_EE"].ToString() == "") { dtBonusEmployee.Rows[ctrBD]["AMT_EE"] = 0; }
                        if (dtBonusEmployee.Rows[ctrBD]["WORK_PAID_PERIOD"].ToString() == "") { dtBonusEmployee.Rows[ctrBD]["WORK_PAID_PERIOD"] = 0; }

                        entryform.EMP_NO = dtBonusEmployee.Rows[ctrBD]["EMP_NO"].ToString();
                        entryform.TOTAL_WAGE = FltRound(Convert.ToDecimal(dtBonusEmployee.Rows[ctrBD]["AMT_EE"]), 2);
                        entryform.WORK_PAID_PERIOD = Convert.ToInt16(dtBonusEmployee.Rows[ctrBD]["WORK_PAID_PERIOD"]);
                        entryform.NEXT_AWS_DATE = Convert.ToDateTime(dtBonusEmployee.Rows[ctrBD]["NEXT_AWS_DATE"]);
                        entryform.AWS_DATE = Convert.ToDateTime(dtBonusEmployee.Rows[ctrBD]["NOW_AWS_DATE"]);
                        entryform.CAREERID = Convert.ToInt32(dtBonusEmployee.Rows[ctrBD]["CAREERID"]);
                        entryform.BONUS_CODE = filter.Code;
                        // Cycle defaults to E. HR, IC and ME M-TITE runs take M when the AWS day
                        // is before 16, and here the ME M-TITE case is not limited to
                        // single-employee runs.
                        entryform.CYCLE = "E";
                        if (filter.EmploymentType == "HR" || filter.EmploymentType == "IC" || filter.EmploymentType == "ME" && filter.OccupationCode == occupationMITE)
                        {
                            if (entryform.AWS_DATE.Day < 16) entryform.CYCLE = "M";
                            else entryform.CYCLE = "E";
                        }

                        Lorrerex.eSolution.ePayroll.BO.Period period = new Lorrerex.eSolution.ePayroll.BO.Period();
                        period.Value = Period;
                        int year = Int32.Parse(period.Year);
                        int month = Int32.Parse(period.Month);

                        DateTime dtConfirmedOnDate = dtBonusEmployee.Rows[ctrBD]["CONFIRM_ON_DATE"].ToString().Trim() == string.Empty ?
                        new DateTime() : Convert.ToDateTime(dtBonusEmployee.Rows[ctrBD]["CONFIRM_ON_DATE"]);

                        // Payment date is the cycle's last day: the 15th for M and the month's
                        // last day for E, e.g. 20240229 for Period 202402 in an E run.
                        DateTime IsPaymentDate = entryform.CYCLE == "E" ? DateTime.ParseExact(Period + DateTime.DaysInMonth(year, month), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)
                                                : DateTime.ParseExact(Period + "15", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

                        // IC pays the fixed amount and moves NEXT_AWS_DATE back six months; other
                        // types get one twelfth of TOTAL_WAGE. Retention overrides either with
                        // half of a twelfth, and otherwise ME and SE add PB. TOTAL_WAGE 36000
                        // gives 3000, or 1500 for retention.
                        if (filter.EmploymentType == "IC")
                        {
                            entryform.BONUS_DUE_AMT = filter.FixedAmount;
                            entryform.NEXT_AWS_DATE = entryform.NEXT_AWS_DATE.AddMonths(-6);
                        }
                        else
                        {
                            entryform.BONUS_DUE_AMT = entryform.TOTAL_WAGE / 12;
                        }

                        if (filter.RetensionBonus == "T")
                        {
                            entryform.BONUS_DUE_AMT = (entryform.TOTAL_WAGE / 12) * Convert.ToDecimal(0.5);
                        }
                        else if (filter.EmploymentType == "ME" || filter.EmploymentType == "SE")
                        {
                            entryform.BONUS_DUE_AMT = entryform.BONUS_DUE_AMT + Convert.ToDecimal(dtBonusEmployee.Rows[ctrBD]["PB"]);
                        }
                        entryform.BONUS_DUE_AMT = FltRound(entryform.BONUS_DUE_AMT, 2);
                        entryform.PERIOD = Period;
                        entryform.IS_CONFIRMED = "Y";
                        // No confirmation date, or a confirmation date after the payment date,
                        // gives U with a zero amount and IS_CONFIRMED N; anything else gives P.
                        // Confirmed on 20 February 2024 with Period 202402 gives U in the M run
                        // (15th) and P in the E run (29th).
                        if (dtConfirmedOnDate == new DateTime()) entryform.IS_PAYMENT = "U";
                        else if (DateTime.Compare(IsPaymentDate, dtConfirmedOnDate) == -1) entryform.IS_PAYMENT = "U"; //--UnPaid
                        else entryform.IS_PAYMENT = "P";                                              //--Paid
                        if (entryform.IS_PAYMENT == "U")
                        {
                            entryform.BONUS_DUE_AMT = Decimal.Zero;
                            entryform.IS_CONFIRMED = "N";
                        }

                        // Next-AWS updates write every remaining employee to the AWS table with
                        // IS_PAYMENT F, whatever the wage, and never trigger the audit.
                        if (filter.IsNextAWSUpdate == "T")
                        {
                            BonusDueAWSDAL bonusDueAWSDAL = new BonusDueAWSDAL();
                            entryform.IS_PAYMENT = "F";
                            bonusDueAWSDAL.Insert(entryform, zo);
                        }
                        else
                        {
                            // Regular inserts need a positive wage, an IC run, or a December
                            // retention run with zero wage and no earnings rows. Both branches
                            // insert the same record and differ only in the CustomMessage left on
                            // filter.
                            if (entryform.TOTAL_WAGE > decimal.Zero
                            || (filter.EmploymentType == "IC") || (filter.RetensionBonus == "T" && dtNotPaidEmp.Rows.Count == 0 && (Period == Period.Substring(0, 4) + "12") && entryform.TOTAL_WAGE == decimal.Zero))
                            {

                                if (filter.PROCESS_EMPNO.ToString().Trim() != string.Empty && entryform.IS_PAYMENT == "P")
                                {
                                    filter.CustomMessage = filter.CustomMessage = "From Process Bonus Due (" + filter.Code + ")";
                                    bonusDueDAL.Insert(entryform, zo);
                                }
                                else
                                {
                                    filter.CustomMessage = "Generate Bonus Due (" + filter.Code + ")";
                                    bonusDueDAL.Insert(entryform, zo);
                                }
                                IsProcessCalled = true;
                            }
                        }
                    }
                    // The audit runs once per call, after all inserts, and only when at least one
                    // regular insert happened.
                    if (IsProcessCalled) AuditBonusDueGenerateClear(true, accesstoken, filter, dbToken);
                }

                if (IsOpenTrans)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // The rollback runs on zo whether or not this call opened the transaction, so a
                // caller's transaction is rolled back too before the exception is rethrown.
                zo.TransRollback();
                throw ex;
            }
            finally
            {
                // The connection is closed only when this call opened it; a caller's connection
                // stays open for the caller.
                if (IsOpenTrans)
                {
                    CloseDB();
                }
            }
        }

    }
}
