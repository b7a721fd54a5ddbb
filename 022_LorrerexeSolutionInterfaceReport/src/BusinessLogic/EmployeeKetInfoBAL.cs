/*
 * Turns one employee's payroll records into the values and text an employee report shows: pay
 * period type, an hourly overtime rate, leave entitlements, fixed allowances, full-time or
 * part-time status and rest days. Most methods work only on lists the caller has already loaded,
 * such as leave entitlements, allowances, the code table and pay group week rows. The two "other
 * leave" methods also load the code table through the shared data-access object, then raise any
 * error text left on the connection as an exception. FullTimePartTime can return "FT" or "PT",
 * which is the form GetRestDaysByEmpNo expects for its tenure argument when it chooses between a
 * week-by-week rest-day listing and fixed part-time text. Periods are strings whose first four
 * characters are the year and whose next two are the month.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.InterfaceReport.DataAccess.KET;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer;
using Code = Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer.Code;
using DataAccess;
using ObjectLayer;
using System.Data.OleDb;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.InterfaceReport.BusinessLogic
{
    /// <summary>
    /// Holds two pieces of state: an optional connection that only VerifySQL reads, and one
    /// data-access object that the code-table-loading methods reuse. Every other method works only
    /// on its arguments.
    /// </summary>
    public class EmployeeKetInfoBAL
    {
        /// <summary>
        /// Set only by the DbConnect constructor and null after the parameterless one. Methods
        /// other than VerifySQL take their own connection argument instead of reading this field.
        /// </summary>
        protected DbConnect dbconn;
        /// <summary>
        /// Created once per instance and shared by GetOtherLeaveTypesByList and GetOtherLeaveTypes
        /// to load the code table.
        /// </summary>
        private  EmployeeKetInfoDAL EmployeeInfoDALObj = new EmployeeKetInfoDAL();

        public EmployeeKetInfoBAL()
        {
        }

        /// <summary>
        /// Use this constructor when VerifySQL will be called, because that is the only method that
        /// reads the stored connection.
        /// </summary>
        public EmployeeKetInfoBAL(DbConnect dbconnect)
        {
            dbconn = dbconnect;
        }
        /// <summary>
        /// Hands the query to the data-access layer's VerifySQL on the stored connection and
        /// returns its result. Any exception is rethrown to the caller.
        /// </summary>
        public bool VerifySQL(Query query, AccessToken accesstoken)
        {
            bool bvalid = true;
            EmployeeKetInfoDAL VIVAobj = new EmployeeKetInfoDAL();

            // Records whether this call opened the connection, so the finally block closes only a
            // connection it opened and leaves one the caller opened untouched.
            bool isOpenedConnetion = false;

            try
            {
                if (dbconn == null)
                {
                    dbconn.OpenConnection();
                    isOpenedConnetion = true;
                }
                bvalid = VIVAobj.VerifySQL(query, dbconn);

            }
            catch (Exception exp)
            {

                throw exp;
            }
            finally
            {
                VIVAobj = null;

                if (isOpenedConnetion)
                {

                    dbconn.CloseConnection();
                }

            }
            return bvalid;
        }

        /// <summary>
        /// Uses only the year, the first four characters of period, and returns 31 December of that
        /// year. For "202403" it builds 1 Dec 2024, adds a month to reach 1 Jan 2025, then steps
        /// back one day to 31 Dec 2024.
        /// </summary>
        public DateTime LastDateByPeriod(string period)
        {
            DateTime lastdatebyperiod;
            DateTime currentdate = new DateTime(Convert.ToInt32(period.Substring(0, 4)), 12, 1);
            currentdate = currentdate.AddMonths(1);
            lastdatebyperiod = currentdate.AddDays(-1);

            return lastdatebyperiod;
        }

        /// <summary>
        /// Expects period as "yyyyMM" with at least six characters, so "202403" gives 1 March 2024.
        /// A shorter string throws from Substring, and a month outside 1 to 12 throws from the
        /// DateTime constructor.
        /// </summary>
        public static DateTime GetMonthFirstDate(string period)
        {
            DateTime firstdate = new DateTime(Convert.ToInt32(period.Substring(0, 4)), Convert.ToInt32(period.Substring(4, 2)), 1);
            return firstdate;
        }

        /// <summary>
        /// Passes the lookup to a new data-access object and returns its row unchanged. The
        /// connection comes from the argument, not from the stored field.
        /// </summary>
        public DataRow GetCompanyNameByCompanyCode(DbConnect dbconn, string companycode)
        {
            EmployeeKetInfoDAL EmployeeInfoDALObj = new EmployeeKetInfoDAL();

            return EmployeeInfoDALObj.GETCompanyNamebyCompanyCode(dbconn, companycode);
            
        }

        /// <summary>
        /// Returns the description of the last CodeList entry whose category equals Category
        /// exactly and whose code equals Code once both are trimmed. With no match it returns an
        /// empty string, so callers get "" and not null for unknown codes.
        /// </summary>
        public string GetCodeDescByEmpnoAndCategory(string Category, string Code, List<Code> CodeList)
        {
            string CodeDesc = string.Empty;

            List<Code> Empcodelist = new List<Code>();

            // Only the codes are trimmed before comparing; the category must match character for
            // character, so a padded category never matches.
            Empcodelist = CodeList.Where(x => x.CATEGORY== Category &&  x.KETCode.Trim() == Code.Trim()).ToList();

            // When several entries match, each pass overwrites CodeDesc, so the entry latest in
            // the list wins.
            if (Empcodelist.Count() > 0)
            {
                foreach (KETObjectLayer.Code code in Empcodelist)
                {
                    CodeDesc = code.DESC;
                }
            }
            return CodeDesc;
        }

        /// <summary>
        /// Follows the same lookup as GetCodeDescByEmpnoAndCategory but searches allowances and
        /// matches only on the trimmed allowance code. It returns the last match's description, or
        /// an empty string when nothing matches.
        /// </summary>
        public string GetALWCodeDescByALWCODEAndCategory(string ALWCode, List<Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer.Allowance> AllowList)
        {
            string AllowDesc = string.Empty;

            List<Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer.Allowance> Empallowlist = new List<Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer.Allowance>();

            Empallowlist = AllowList.Where(x => x.Allow_Code.Trim() == ALWCode.Trim()).ToList();

            if (Empallowlist.Count() > 0)
            {
                foreach (Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer.Allowance allowance in Empallowlist)
                {
                    AllowDesc = allowance.DESC;
                }
            }
            return AllowDesc;
        }

        /// <summary>
        /// Maps the trimmed pay type to a period label: SN or SE give Monthly, D1 to D5 give Daily,
        /// HR1 to HR5 give Hourly, and W1 to W5 give Weekly. Any other non-null value, including a
        /// blank one, falls through to Fortnightly. A null pay type returns an empty string.
        /// </summary>
        public string SalaryPeriodType(string period, string cycle, DbConnect dbconn, string employeePayType)
        {
            string PeriodType = string.Empty;

            if (employeePayType != null)
            {
                if (employeePayType.Trim() == "SN" || employeePayType.Trim() == "SE")
                {
                    PeriodType = "Monthly";
                }
                else if (employeePayType.Trim() == "D1" || employeePayType.Trim() == "D2" || employeePayType.Trim() == "D3" || employeePayType.Trim() == "D4" | employeePayType.Trim() == "D5")
                {
                    PeriodType = "Daily";
                }
                else if (employeePayType.Trim() == "HR1" || employeePayType.Trim() == "HR2" || employeePayType.Trim() == "HR3" || employeePayType.Trim() == "HR4" | employeePayType.Trim() == "HR5")
                {
                    PeriodType = "Hourly";
                }
                else if (employeePayType.Trim() == "W1" || employeePayType.Trim() == "W2" || employeePayType.Trim() == "W3" || employeePayType.Trim() == "W4" | employeePayType.Trim() == "W5")
                {
                    PeriodType = "Weekly";
                }
                else
                {
                    PeriodType = "Fortnightly";
                }
            }
            return PeriodType;
        }

        /// <summary>
        /// Derives an hourly rate as annual salary divided by yearly working hours, rounded to two
        /// decimals. NEW_SALARY 3000 with HourWorkPerYear 2288 gives 36000 / 2288 = 15.734...,
        /// returned as 15.73. The result is 0 when there is no pay group, when yearly hours are
        /// zero or less, or when the salary is zero or less, which also keeps zero out of the
        /// divisor.
        /// </summary>
        public double GetOverTimeRatePay(string period, string cycle, PayGroupMaster payGroupMaster, EmployeeCareer employeeCareer)
        {
            string OTRate = string.Empty;
            double OTRateAmt = 0;
            if (payGroupMaster != null)
            {
                if (payGroupMaster.HourWorkPerYear > 0)
                {
                    if (employeeCareer.NEW_SALARY > 0)
                    {
                        OTRateAmt = Math.Round((employeeCareer.NEW_SALARY * 12) / Convert.ToDouble(payGroupMaster.HourWorkPerYear),2);
                    }
                }
            }

            return OTRateAmt;
        }

        /// <summary>
        /// Returns true when any entitlement with the requested leave code has FULL above zero.
        /// Only "ANNU", "SICK" and "HOSP" select entries; any other code leaves the list empty and
        /// the result false.
        /// </summary>
        public bool GetIsLeaveFullbyLEAVE_CODE(string period, string cycle, DbConnect dbconn, List<EmployeeLeaveEntitlement> empentlists, string LeaveCode)
        {
            bool IsLeaveFull = false;

            List<EmployeeLeaveEntitlement> EmpLeavelist = new List<EmployeeLeaveEntitlement>();

            if (EmpLeavelist != null)
            {
                if (LeaveCode == "ANNU")
                {
                    EmpLeavelist = empentlists.Where(x => x.LEAVE_CODE == "ANNU").ToList();
                }

                else if (LeaveCode == "SICK")
                {
                    EmpLeavelist = empentlists.Where(x => x.LEAVE_CODE == "SICK").ToList();
                }
                else if (LeaveCode == "HOSP")
                {
                    EmpLeavelist = empentlists.Where(x => x.LEAVE_CODE == "HOSP").ToList();
                }

                // The loop does not stop at the first hit, but the flag only ever moves from false
                // to true, so the order of entries does not change the result.
                if (EmpLeavelist.Count() > 0)
                {
                    foreach (EmployeeLeaveEntitlement empleave in EmpLeavelist)
                    {
                        if (empleave.FULL > 0)
                            IsLeaveFull = true;
                    }
                }
            }
            return IsLeaveFull;
        }

        /// <summary>
        /// Collects one LeaveType for each entitlement outside ANNU, SICK and HOSP whose FULL is
        /// above zero. PayItem is set to the code's description from the "LEA" category. The code
        /// table is loaded through the shared data-access object on every call.
        /// </summary>
        public List<LeaveType> GetOtherLeaveTypesByList(string period, string cycle, DbConnect dbconn, List<EmployeeLeaveEntitlement> empentlist)
        {
            List<Code> CodeList = new List<Code>();
            CodeList = EmployeeInfoDALObj.GetCODEINFO(period, cycle, dbconn);
            List<EmployeeLeaveEntitlement> EmpLeavelist = new List<EmployeeLeaveEntitlement>();
            List<LeaveType> EmpLeaveList = new List<LeaveType>();

            EmpLeavelist = empentlist.Where(x => x.LEAVE_CODE != "ANNU" && x.LEAVE_CODE != "SICK" && x.LEAVE_CODE != "HOSP").ToList();
            LeaveType leave;

            if (EmpLeavelist.Count() > 0)
            {
                foreach (EmployeeLeaveEntitlement empleave in EmpLeavelist)
                {
                    if (empleave.FULL > 0)
                    {
                        leave = new LeaveType();
                        leave.Emp_No = empleave.EMP_NO;
                        leave.PayItem = GetCodeDescByEmpnoAndCategory("LEA", empleave.LEAVE_CODE, CodeList);
                        leave.Full = empleave.FULL;
                        EmpLeaveList.Add(leave);

                    }
                }
            }
            // Any error text the connection holds at this point is raised as an exception, so the
            // caller never receives a list built alongside a recorded failure.
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return EmpLeaveList;
        }

        /// <summary>
        /// Makes the same selection as GetOtherLeaveTypesByList but returns a single display string
        /// with one line per leave type, in the form "[days] day(s) description,". Entries with
        /// FULL of zero or less are left out, so an employee with only the three main leave types
        /// gets an empty string.
        /// </summary>
        public string GetOtherLeaveTypes(string period, string cycle, DbConnect dbconn, List<EmployeeLeaveEntitlement> empentlist)
        {
            string OtherLeaveList = string.Empty;

            List<Code> CodeList = new List<Code>();
            CodeList = EmployeeInfoDALObj.GetCODEINFO(period, cycle, dbconn);
            List<EmployeeLeaveEntitlement> EmpLeavelist = new List<EmployeeLeaveEntitlement>();
            List<LeaveType> EmpLeaveList = new List<LeaveType>();

            EmpLeavelist = empentlist.Where(x => x.LEAVE_CODE != "ANNU" && x.LEAVE_CODE != "SICK" && x.LEAVE_CODE != "HOSP").ToList();
            LeaveType leave;

            if (EmpLeavelist.Count() > 0)
            {
                foreach (EmployeeLeaveEntitlement empleave in EmpLeavelist)
                {
                    if (empleave.FULL > 0)
                    {
                        leave = new LeaveType();
                        leave.Emp_No = empleave.EMP_NO;
                        // Unlike GetOtherLeaveTypesByList, PayItem keeps the raw leave code here;
                        // the description appears only in the text.
                        leave.PayItem = empleave.LEAVE_CODE;
                        string leavedesc = GetCodeDescByEmpnoAndCategory("LEA", empleave.LEAVE_CODE, CodeList);
                        leave.Full = empleave.FULL;
                        OtherLeaveList += "[" + empleave.FULL.ToString() + "] day(s) " + leavedesc + ",\n";
                        EmpLeaveList.Add(leave);

                    }
                }
            }
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            // Trim removes the final newline and TrimEnd then removes the final comma. Entries of
            // 3 days X and 2 days Y build "[3] day(s) X,\n[2] day(s) Y,\n", which becomes "[3]
            // day(s) X,\n[2] day(s) Y".
            OtherLeaveList = OtherLeaveList.Trim().TrimEnd(',');
            return OtherLeaveList;
        }

        /// <summary>
        /// Looks up the tenure code in the "TEN" category of CodeList and converts its APY_MSG:
        /// "COL_VAL1" becomes "FT" and "COL_VAL2" becomes "PT". Any other message is returned as it
        /// stands, and a tenure code with no matching entry returns null.
        /// </summary>
        public string FullTimePartTime(string period, string cycle, DbConnect dbconn, string employeetenureserv,List<Code> CodeList)
        {
            string timeemp = string.Empty;

            string Tenullsever = string.Empty;
            // A null tenure code skips the lookup, so the method returns an empty string rather
            // than null.
            if (employeetenureserv!=null)
            {
                // SingleOrDefault throws when more than one entry matches the category and code,
                // so each tenure code must appear once in the "TEN" category.
                Tenullsever = (from x in CodeList.AsEnumerable()
                               where x.KETCode.Trim() == employeetenureserv.Trim() &&
                                     x.CATEGORY.Trim() == "TEN"
                               select x.APY_MSG.ToString().Trim()).SingleOrDefault();
                timeemp = Tenullsever;
                
            }

            if (timeemp != null)
            {
                if (timeemp.Trim() == "COL_VAL1")
                {                    
                    Tenullsever = "FT";
                    
                }
                else if (timeemp.Trim() == "COL_VAL2")
                {
                    Tenullsever = "PT";
                }
                
            }
            return Tenullsever;
        }

        /// <summary>
        /// Returns the FULL value of the entitlement with the requested code, or 0 when none
        /// exists. As in GetIsLeaveFullbyLEAVE_CODE, only "ANNU", "SICK" and "HOSP" are recognised,
        /// and with several matches the last entry's value is returned.
        /// </summary>
        public double GetLeaveFullbyLEAVE_CODE(string period, string cycle, DbConnect dbconn, List<EmployeeLeaveEntitlement> empentlists, string LeaveCode)
        {
            double LeaveFull = 0;

            List<EmployeeLeaveEntitlement> EmpLeavelist = new List<EmployeeLeaveEntitlement>();

            if (EmpLeavelist != null)
            {
                if (LeaveCode == "ANNU")
                {
                    EmpLeavelist = empentlists.Where(x => x.LEAVE_CODE == "ANNU").ToList();
                }

                else if (LeaveCode == "SICK")
                {
                    EmpLeavelist = empentlists.Where(x => x.LEAVE_CODE == "SICK").ToList();
                }
                else if (LeaveCode == "HOSP")
                {
                    EmpLeavelist = empentlists.Where(x => x.LEAVE_CODE == "HOSP").ToList();
                }

                if (EmpLeavelist.Count() > 0)
                {
                    foreach (EmployeeLeaveEntitlement empleave in EmpLeavelist)
                    {
                        LeaveFull = empleave.FULL;
                    }
                }
            }
            return LeaveFull;
        }

        /// <summary>
        /// Turns each allowance that has started by the first day of the period's month into a pay
        /// item and amount, keeping list order. For period "202403", an allowance starting on 1
        /// March 2024 is kept and one starting on 15 March 2024 is left out. A null list gives an
        /// empty result, but error text on the connection still raises.
        /// </summary>
        public List<FixedAllowanceDeductionPerPeriod> GetALWAndDeductionPerPeriod(string period, string cycle, DbConnect dbconn, string empno, List<EmployeeAllowance> listempalw)
        {
            DataTable dt = new DataTable();
            List<EmployeeAllowance> alllist = new List<EmployeeAllowance>();
            List<FixedAllowanceDeductionPerPeriod> fixedallowdede = new List<FixedAllowanceDeductionPerPeriod>();
            FixedAllowanceDeductionPerPeriod fixedallowddperiod;

            try
            {
                if (listempalw != null)
                {
                    // GetMonthFirstDate is evaluated again for each allowance. The period does not
                    // change, so every element is compared with the same date.
                    alllist = listempalw.Where(x => x.START_DATE <= GetMonthFirstDate(period)).ToList();

                    foreach (EmployeeAllowance allow in alllist)
                    {
                        fixedallowddperiod = new FixedAllowanceDeductionPerPeriod();
                        fixedallowddperiod.PayItem = allow.ALLOW_CODE;
                        fixedallowddperiod.AllowanceAmt = allow.AMT;
                        fixedallowdede.Add(fixedallowddperiod);
                    }
                }

                // Error text on the connection is raised here even when no allowances were
                // processed.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return fixedallowdede;
        }

        /// <summary>
        /// Builds an employee's rest-day text from up to five pay group week rows. For "FT" it
        /// reads each week's seven day columns, Day1 as Monday through Day7 as Sunday, and lists
        /// and counts the days whose value is "O". "PT" gets fixed text, and any other tenure gives
        /// an empty string.
        /// </summary>
        public string GetRestDaysByEmpNo(string period, string cycle, DbConnect dbconn, List<PayGroupDetails> payGroupDetailsList,string Tenureserv)
        {
            string RestDays = string.Empty;
            // Each week keeps a comma-terminated list of day names and a count of those days; they
            // are filled only in the "FT" case.
            string Bandw1DayList = string.Empty;
            int Band_1_count = 0;
            string Band_2_DayList = string.Empty;
            int Band_2_count = 0;
            string Band_3_DayList = string.Empty;
            int Band_3_count = 0;
            string Band_4_DayList = string.Empty;
            int Band_4_count = 0;
            string Band_5_DayList = string.Empty;
            int Band_5_count = 0;

            if (Tenureserv.Trim() == "FT")
            {
                string B1Day1 = string.Empty;
                string B1Day2 = string.Empty;
                string B1Day3 = string.Empty;
                string B1Day4 = string.Empty;
                string B1Day5 = string.Empty;
                string B1Day6 = string.Empty;
                string B1Day7 = string.Empty;

                string B2Day1 = string.Empty;
                string B2Day2 = string.Empty;
                string B2Day3 = string.Empty;
                string B2Day4 = string.Empty;
                string B2Day5 = string.Empty;
                string B2Day6 = string.Empty;
                string B2Day7 = string.Empty;

                string B3Day1 = string.Empty;
                string B3Day2 = string.Empty;
                string B3Day3 = string.Empty;
                string B3Day4 = string.Empty;
                string B3Day5 = string.Empty;
                string B3Day6 = string.Empty;
                string B3Day7 = string.Empty;

                string B4Day1 = string.Empty;
                string B4Day2 = string.Empty;
                string B4Day3 = string.Empty;
                string B4Day4 = string.Empty;
                string B4Day5 = string.Empty;
                string B4Day6 = string.Empty;
                string B4Day7 = string.Empty;

                string B5Day1 = string.Empty;
                string B5Day2 = string.Empty;
                string B5Day3 = string.Empty;
                string B5Day4 = string.Empty;
                string B5Day5 = string.Empty;
                string B5Day6 = string.Empty;
                string B5Day7 = string.Empty;

                // An empty pay group list leaves all five lists empty, so the "FT" result is an
                // empty string.
                if (payGroupDetailsList.Count > 0)
                {                    
                    //Band_1_Open
                    DataTable dtWeek1 = payGroupDetailsList.Where(x => x.WeekNumber.ToTrim() == "1").ToDataTable("Result");
                    // Only the first row for each week number is read. A week with no row keeps
                    // blank day values, which never equal "O", so it adds nothing.
                    if (dtWeek1.Rows.Count > 0)
                    {
                        B1Day1 = dtWeek1.Rows[0]["Day1"].ToString().Trim();
                        B1Day2 = dtWeek1.Rows[0]["Day2"].ToString().Trim();
                        B1Day3 = dtWeek1.Rows[0]["Day3"].ToString().Trim();
                        B1Day4 = dtWeek1.Rows[0]["Day4"].ToString().Trim();
                        B1Day5 = dtWeek1.Rows[0]["Day5"].ToString().Trim();
                        B1Day6 = dtWeek1.Rows[0]["Day6"].ToString().Trim();
                        B1Day7 = dtWeek1.Rows[0]["Day7"].ToString().Trim();
                    }

                    //Band_2_Open
                    DataTable dtWeek2 = payGroupDetailsList.Where(x => x.WeekNumber.ToTrim() == "2").ToDataTable("Result");
                    if (dtWeek2.Rows.Count > 0)
                    {
                        B2Day1 = dtWeek2.Rows[0]["Day1"].ToString().Trim();
                        B2Day2 = dtWeek2.Rows[0]["Day2"].ToString().Trim();
                        B2Day3 = dtWeek2.Rows[0]["Day3"].ToString().Trim();
                        B2Day4 = dtWeek2.Rows[0]["Day4"].ToString().Trim();
                        B2Day5 = dtWeek2.Rows[0]["Day5"].ToString().Trim();
                        B2Day6 = dtWeek2.Rows[0]["Day6"].ToString().Trim();
                        B2Day7 = dtWeek2.Rows[0]["Day7"].ToString().Trim();
                    }

                    //Band_3_Open
                    DataTable dtWeek3 = payGroupDetailsList.Where(x => x.WeekNumber.ToTrim() == "3").ToDataTable("Result");
                    if (dtWeek3.Rows.Count > 0)
                    {
                        B3Day1 = dtWeek3.Rows[0]["Day1"].ToString().Trim();
                        B3Day2 = dtWeek3.Rows[0]["Day2"].ToString().Trim();
                        B3Day3 = dtWeek3.Rows[0]["Day3"].ToString().Trim();
                        B3Day4 = dtWeek3.Rows[0]["Day4"].ToString().Trim();
                        B3Day5 = dtWeek3.Rows[0]["Day5"].ToString().Trim();
                        B3Day6 = dtWeek3.Rows[0]["Day6"].ToString().Trim();
                        B3Day7 = dtWeek3.Rows[0]["Day7"].ToString().Trim();
                    }

                    //Band_4_Open
                    DataTable dtWeek4 = payGroupDetailsList.Where(x => x.WeekNumber.ToTrim() == "4").ToDataTable("Result");
                    if (dtWeek4.Rows.Count > 0)
                    {
                        B4Day1 = dtWeek4.Rows[0]["Day1"].ToString().Trim();
                        B4Day2 = dtWeek4.Rows[0]["Day2"].ToString().Trim();
                        B4Day3 = dtWeek4.Rows[0]["Day3"].ToString().Trim();
                        B4Day4 = dtWeek4.Rows[0]["Day4"].ToString().Trim();
                        B4Day5 = dtWeek4.Rows[0]["Day5"].ToString().Trim();
                        B4Day6 = dtWeek4.Rows[0]["Day6"].ToString().Trim();
                        B4Day7 = dtWeek4.Rows[0]["Day7"].ToString().Trim();
                    }

                    //Band_5_Open
                    DataTable dtWeek5 = payGroupDetailsList.Where(x => x.WeekNumber.ToTrim() == "5").ToDataTable("Result");
                    if (dtWeek5.Rows.Count > 0)
                    {
                        B5Day1 = dtWeek5.Rows[0]["Day1"].ToString().Trim();
                        B5Day2 = dtWeek5.Rows[0]["Day2"].ToString().Trim();
                        B5Day3 = dtWeek5.Rows[0]["Day3"].ToString().Trim();
                        B5Day4 = dtWeek5.Rows[0]["Day4"].ToString().Trim();
                        B5Day5 = dtWeek5.Rows[0]["Day5"].ToString().Trim();
                        B5Day6 = dtWeek5.Rows[0]["Day6"].ToString().Trim();
                        B5Day7 = dtWeek5.Rows[0]["Day7"].ToString().Trim();
                    }


                    if (dtWeek1.Rows.Count > 0)
                    {
                        // Each day value equal to "O" appends the weekday name with a comma and
                        // adds one to the week's count. "O" in Day6 and Day7 gives
                        // "Saturday,Sunday," and a count of 2.
                        if (B1Day1 == "O") { Bandw1DayList += "Monday,"; Band_1_count = Band_1_count + 1; }
                        if (B1Day2 == "O") { Bandw1DayList += "Tuesday,"; Band_1_count = Band_1_count + 1; }
                        if (B1Day3 == "O") { Bandw1DayList += "Wednesday,"; Band_1_count = Band_1_count + 1; }
                        if (B1Day4 == "O") { Bandw1DayList += "Thursday,"; Band_1_count = Band_1_count + 1; }
                        if (B1Day5 == "O") { Bandw1DayList += "Friday,"; Band_1_count = Band_1_count + 1; }
                        if (B1Day6 == "O") { Bandw1DayList += "Saturday,"; Band_1_count = Band_1_count + 1; }
                        if (B1Day7 == "O") { Bandw1DayList += "Sunday,"; Band_1_count = Band_1_count + 1; }
                    }
                   
                    if (dtWeek2.Rows.Count > 0)
                    {
                       if (B2Day1 == "O") { Band_2_DayList += "Monday,"; Band_2_count = Band_2_count + 1; }
                        if (B2Day2 == "O") { Band_2_DayList += "Tuesday,"; Band_2_count = Band_2_count + 1; }
                        if (B2Day3 == "O") { Band_2_DayList += "Wednesday,"; Band_2_count = Band_2_count + 1; }
                        if (B2Day4 == "O") { Band_2_DayList += "Thursday,"; Band_2_count = Band_2_count + 1; }
                        if (B2Day5 == "O") { Band_2_DayList += "Friday,"; Band_2_count = Band_2_count + 1; }
                        if (B2Day6 == "O") { Band_2_DayList += "Saturday,"; Band_2_count = Band_2_count + 1; }
                        if (B2Day7 == "O") { Band_2_DayList += "Sunday,"; Band_2_count = Band_2_count + 1; }
                    }
                    
                    if (dtWeek3.Rows.Count > 0)
                    {
                        if (B3Day1 == "O") { Band_3_DayList += "Monday,"; Band_3_count = Band_3_count + 1; }
                        if (B3Day2 == "O") { Band_3_DayList += "Tuesday,"; Band_3_count = Band_3_count + 1; }
                        if (B3Day3 == "O") { Band_3_DayList += "Wednesday,"; Band_3_count = Band_3_count + 1; }
                        if (B3Day4 == "O") { Band_3_DayList += "Thursday,"; Band_3_count = Band_3_count + 1; }
                        if (B3Day5 == "O") { Band_3_DayList += "Friday,"; Band_3_count = Band_3_count + 1; }
                        if (B3Day6 == "O") { Band_3_DayList += "Saturday,"; Band_3_count = Band_3_count + 1; }
                        if (B3Day7 == "O") { Band_3_DayList += "Sunday,"; Band_3_count = Band_3_count + 1; }
                    }                    
                    
                    if (dtWeek4.Rows.Count > 0)
                    {
                        if (B4Day1 == "O") { Band_4_DayList += "Monday,"; Band_4_count = Band_4_count + 1; }
                        if (B4Day2 == "O") { Band_4_DayList += "Tuesday,"; Band_4_count = Band_4_count + 1; }
                        if (B4Day3 == "O") { Band_4_DayList += "Wednesday,"; Band_4_count = Band_4_count + 1; }
                        if (B4Day4 == "O") { Band_4_DayList += "Thursday,"; Band_4_count = Band_4_count + 1; }
                        if (B4Day5 == "O") { Band_4_DayList += "Friday,"; Band_4_count = Band_4_count + 1; }
                        if (B4Day6 == "O") { Band_4_DayList += "Saturday,"; Band_4_count = Band_4_count + 1; }
                        if (B4Day7 == "O") { Band_4_DayList += "Sunday,"; Band_4_count = Band_4_count + 1; }
                    }
                    
                    if (dtWeek5.Rows.Count > 0)
                    {
                        if (B5Day1 == "O") { Band_5_DayList += "Monday,"; Band_5_count = Band_5_count + 1; }
                        if (B5Day2 == "O") { Band_5_DayList += "Tuesday,"; Band_5_count = Band_5_count + 1; }
                        if (B5Day3 == "O") { Band_5_DayList += "Wednesday,"; Band_5_count = Band_5_count + 1; }
                        if (B5Day4 == "O") { Band_5_DayList += "Thursday,"; Band_5_count = Band_5_count + 1; }
                        if (B5Day5 == "O") { Band_5_DayList += "Friday,"; Band_5_count = Band_5_count + 1; }
                        if (B5Day6 == "O") { Band_5_DayList += "Saturday,"; Band_5_count = Band_5_count + 1; }
                        if (B5Day7 == "O") { Band_5_DayList += "Sunday,"; Band_5_count = Band_5_count + 1; }
                    }
                }
                // When weeks 1 and 2 list the same days and weeks 3 to 5 list none, the schedule
                // is printed once with no week number, as in "[2] day(s) Per Week
                // (Saturday,Sunday)". Days only in week 1 leave week 2 empty, so that case fails
                // the match and is printed as Week 1.
                if (Bandw1DayList.Trim() == Band_2_DayList.Trim() && Band_3_DayList.Trim() == string.Empty && Band_4_DayList.Trim() == string.Empty && Band_5_DayList.Trim() == string.Empty)
                {
                    if (Bandw1DayList != string.Empty)
                        RestDays = RestDays + "[" + Band_1_count.ToString() + "] day(s) Per Week (" + Bandw1DayList.TrimEnd(',') + ")";
                }
                else
                {                    
                    // Each non-empty week adds its own line "[n] day(s) Per Week k (days) ,".
                    // Empty weeks are skipped, so the printed number is the week number, not the
                    // line's position.
                    if (Bandw1DayList.ToString() != string.Empty)
                        RestDays = RestDays + "[" + Band_1_count.ToString() + "] day(s) Per Week 1 (" + Bandw1DayList.TrimEnd(',') + ") ,\n";

                    if (Band_2_DayList.ToString() != string.Empty)
                        RestDays = RestDays + "[" + Band_2_count.ToString() + "] day(s) Per Week 2 (" + Band_2_DayList.TrimEnd(',') + ") ,\n";

                    if (Band_3_DayList.ToString() != string.Empty)
                        RestDays = RestDays + "[" + Band_3_count.ToString() + "] day(s) Per Week 3 (" + Band_3_DayList.TrimEnd(',') + ") ,\n";

                    if (Band_4_DayList.ToString() != string.Empty)
                        RestDays = RestDays + "[" + Band_4_count.ToString() + "] day(s) Per Week 4 (" + Band_4_DayList.TrimEnd(',') + ") ,\n";

                    if (Band_5_DayList.ToString() != string.Empty)
                        RestDays = RestDays + "[" + Band_5_count.ToString() + "] day(s) Per Week 5 (" + Band_5_DayList.TrimEnd(',') + ") ,\n";
                }
            }
            else if (Tenureserv.Trim() == "PT")
            {
                RestDays = "On non-working days of the week";
            }
            // Trim drops the final newline and TrimEnd drops the final comma. In the per-week form
            // the space before that comma remains, so the text ends in ") ".
            RestDays = RestDays.Trim().TrimEnd(',');
            return RestDays;
        }
    }
}
