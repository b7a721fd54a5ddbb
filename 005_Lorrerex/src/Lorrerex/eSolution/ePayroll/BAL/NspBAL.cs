/*
 * Works out the six-month look-back figures behind NSP processing for one employee and serves the
 * data that the NSP screens and report read. ProcessNSP opens its own DbConnect and loads the
 * profile and NSP codes into the ReportUtility. It then counts leave days and months of service
 * capped at 6, and writes per-allowance rows through GetAllwNSP plus overtime, shift and rest-day
 * rows through Phist1DAL. The label methods choose one of three deduction formulas from
 * GetNSP_FORMULA; the formulas leave captions on the ReportUtility, and the label text is built
 * from those captions. Most methods that take an AccessToken build a DbToken, open a DbConnect
 * into zo only when zo is null, call one DAL method, and close and clear zo only if they opened
 * it. Several methods step a YYYYMM value back month by month with the same year-rollover and
 * zero-padding code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Instances carry state between calls through zo. A method that finds zo already set reuses
    /// that connection and leaves it open, so calls made on one instance can share a connection.
    /// </summary>
    public class NspBAL : BaseBAL, INspBAL
    {

        #region Constructor
        /******************************************************
        * Description: Constructor for the NspBAL class
        * Parameter List: - NI
        * Return: -
        * Exception: - NI
        * **************************************************/
        public NspBAL()
        {

        }

        /******************************************************
        * Description: Overloaded Constructor for the NspBAL class
        * Parameter List: - NI
        * Return: -
        * Exception: - NI
        * **************************************************/
        public NspBAL(DbConnect dbconnect)
            : base(dbconnect)
        {

        }
        #endregion

        #region ProcessNSP (GET PREVIOUS 6 MTHS ALLOWANCES)

        /// <summary>
        /// Runs the whole NSP look-back for one employee. Period.Month and Period.Year must convert
        /// to integers, and employee.Hireddate must convert to a date, or the method throws. The DB
        /// work goes through a DbConnect opened here rather than zo, and finally closes it on every
        /// path. It writes to reportUtil (profilecode, NSPCode, cNSPCode, nDay, OTCounter) and
        /// writes P_HIST1 rows for each flagged allowance and for OT, SHF and RST.
        /// </summary>
        public void ProcessNSP(Period period, ReportUtility reportUtil, Employee employee)
        {
            // A new set of DAL objects is created on every call, so no DAL state is kept between
            // employees.
            var companyCountryDAL = new CompanyCountryDAL();
            var payPara1DAL = new PayPara1DAL();
            var allowanceDAL = new AllowanceDAL();
            var phTrxDAL = new PHtrxDAL();
            var phist1DAL = new Phist1DAL();
            var dbConnect = new DbConnect();

            // for Leave and NS leave
            double leaveTypeYes = 0f;
            // Totals leave rows whose type is neither C nor N; the total is only passed on to
            // InsertNSP and never stored in nDay.
            double leaveTypeNo = 0f;
            DateTime hiredDate;
            // Months between the hire month and the period month, capped at 6 below; it is also
            // handed to GetAllwNSP and InsertNSP as the service count.
            double age;

            // These two are decremented inside the OT/shift/rest loop, so they no longer hold the
            // period after that loop.
            var periodmonth = Convert.ToInt32(period.Month);
            var periodyear = Convert.ToInt32(period.Year);
            string yearMonthSubtracted = string.Empty;
            // Shift and rest-day months with a nonzero amount are counted locally. Overtime is
            // counted on reportUtil.OTCounter, which is only incremented here and never reset, so
            // its starting value comes from the caller.
            int counterShiftYes = 0;
            int counterRestDayYes = 0;
            double otAmount = 0;
            int recCount = 0;

            string ShiftType = "";


            try
            {

                // The connection must be open before the first DAL call below, since every DAL
                // call here is given dbConnect.
                dbConnect.OpenConnection();
                // The profile code is loaded first because LoadCP38_CODE takes it to look up the
                // NSP code.
                var ps = companyCountryDAL.LoadProfileCode(reportUtil, dbConnect);
                reportUtil.profilecode = ps;
                reportUtil.NSPCode = payPara1DAL.LoadCP38_CODE(ps, dbConnect);
                // cNSPCode keeps the trimmed value as loaded. Only NSPCode falls back to "NSP"
                // when that value is blank, so cNSPCode stays empty in that case.
                reportUtil.cNSPCode = reportUtil.NSPCode.Trim();
                if (reportUtil.NSPCode.Trim() == "") reportUtil.NSPCode = @"NSP";

                #region GET NUMBER OF LEAVE & N/S LEAVE DAYS
                // Get Day Counter if leave payment is pay out
                if (reportUtil.METHOD == 0)
                {
                    // With METHOD 0 the leave days are counted from the stored leave rows for this
                    // period and employee; any other METHOD value uses the typed-in INPUTKEY
                    // instead.
                    var leaveTrxDAL = new LeaveTrxDAL();
                    DataTable rsLeaveDetail = leaveTrxDAL.Get_Leave_Day(period, employee, reportUtil, dbConnect);

                    // Using the rec set above, get the day amount
                    foreach (DataRow dr in rsLeaveDetail.Rows)
                    {
                        // Rows typed C or N add to leaveTypeYes and all others add to leaveTypeNo.
                        // A blank DAY or HOUR counts as 0, and DAY and HOUR are simply added, so
                        // DAY 1 with HOUR 0.5 adds 1.5.
                        if (dr["C_L_TYPE"].ToString().Trim() == "C" || dr["C_L_TYPE"].ToString().Trim() == "N")
                        {
                            try
                            {
                                leaveTypeYes = leaveTypeYes + Convert.ToDouble(dr["DAY"] != null && !String.IsNullOrEmpty(dr["DAY"].ToString()) ? dr["DAY"] : 0) + Convert.ToDouble(dr["HOUR"] != null && !String.IsNullOrEmpty(dr["HOUR"].ToString()) ? dr["HOUR"] : 0);
                            }
                            catch (Exception ex)
                            {
                                // Conversion errors are rethrown with a marker text so the failing
                                // row can be told apart in the message.
                                throw new Exception("NsBAL variable data error. Nsp.cs(ln:54). " + ex.Message);
                            }
                        }
                        else
                        {
                            try
                            {
                                leaveTypeNo = leaveTypeNo + Convert.ToDouble(dr["DAY"] != null && !String.IsNullOrEmpty(dr["DAY"].ToString()) ? dr["DAY"] : 0) + Convert.ToDouble(dr["HOUR"] != null && !String.IsNullOrEmpty(dr["HOUR"].ToString()) ? dr["HOUR"] : 0);
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("NspBAL variable data error. Nsp.cs(ln:67). " + ex.Message);
                            }
                        }
                    }
                    // Only the C/N total becomes nDay; leaveTypeNo keeps its own total for the
                    // inserts later on.
                    reportUtil.nDay = leaveTypeYes;
                }
                else
                {
                    // Else use day keyed in screen
                    try
                    {
                        // On this branch leaveTypeNo stays 0, so every InsertNSP call below
                        // receives 0 for it.
                        reportUtil.nDay = Convert.ToDouble(reportUtil.INPUTKEY);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("sInputKey variable data error. Nsp.cs(ln:82). " + ex.Message);
                    }
                }
                #endregion

                #region Calculate month for NSP Deduction if it is {< 6}

                try
                {
                    // A hire date that cannot be converted stops the whole run, because the
                    // service months cannot be worked out without it.
                    hiredDate = Convert.ToDateTime(employee.Hireddate);
                }
                catch (Exception ex)
                {
                    throw new Exception("EMPLOYEE.HIRED_DATE variable data error. Nsp.cs(ln:92). " + ex.Message);
                }
                // Only year and month are used and the day is ignored. Example: period 2024/03 and
                // hired 2023/11 give (2024*12+3) - (2023*12+11) = 24291 - 24287 = 4. A hire month
                // after the period gives a negative value.
                age = (Convert.ToInt32(period.Year) * 12 + Convert.ToInt32(period.Month)) - ((hiredDate.Year * 12) + hiredDate.Month);

                // Capping at 6 keeps the value within the six-month window the rest of the code
                // works in; the checks below compare it with 4.
                if (age >= 6)
                {
                    age = 6;
                }


                #endregion

                // Only rows whose trimmed IS_NSP is "T" are processed. Each GetAllwNSP call
                // deletes and re-inserts that allowance's P_HIST1 row for the employee.
                DataTable DTAllow = allowanceDAL.LoadAllowanceByNSPReport(period, dbConnect);
                foreach (DataRow drAllow in DTAllow.Rows)
                {
                    if (drAllow["IS_NSP"].ToString().Trim() == "T") GetAllwNSP(period, reportUtil, employee.No, employee.Hireddate.ToString(), drAllow, age, dbConnect);
                }

                #region OTHERS OVERTIME, SHIFT AND RESTDAY

                // j counts down from 6 to 1, and each pass steps back one month before use, so j 6
                // is the month before the period. Example for period 2024/02: j 6 is 202401, j 5
                // is 202312, and j 1 is 202308. j is the slot passed to UpdateNSP.
                for (var j = 6; j > 0; j--)
                {
                    periodmonth = periodmonth - 1;
                    // When the month reaches 0 the year is rolled back and the month becomes 12.
                    if (periodmonth == 0)
                    {
                        periodyear = periodyear - 1;
                        periodmonth = 12;
                        yearMonthSubtracted = periodyear.ToString().Trim();
                    }
                    else
                    {
                        yearMonthSubtracted = periodyear.ToString().Trim();
                    }
                    // Months up to 9 are zero-padded, so the key is always six characters in
                    // YYYYMM form.
                    if (periodmonth <= 9)
                    {
                        yearMonthSubtracted = yearMonthSubtracted + "0" + periodmonth.ToString().Trim();
                    }
                    else
                    {
                        yearMonthSubtracted = yearMonthSubtracted + periodmonth.ToString().Trim();
                    }


                    //--------------Over Time---------------------
                    string oTbyProfilecode = payPara1DAL.GetOT_NSPbyProfileCode(reportUtil, dbConnect);
                    // The OT setting is read again on every pass. When it is "T", the OVERTIME
                    // amount for the month is fetched and a nonzero amount counts toward
                    // OTCounter. The OT row is inserted once, when GetRecAmt reports none, and the
                    // month's amount is then written to slot j.
                    if (oTbyProfilecode.Trim() == "T")
                    {
                        otAmount = phTrxDAL.GetAMT_EE_ByTRANTYPE("OVERTIME", employee, yearMonthSubtracted, dbConnect);
                        if (otAmount != 0) reportUtil.OTCounter += 1;

                        recCount = phist1DAL.GetRecAmt(employee, "2", "OT", dbConnect);
                        if (recCount == 0) phist1DAL.InsertNSP(employee, "2", "OT", "Overtime", reportUtil, age, leaveTypeNo, dbConnect);
                        phist1DAL.UpdateNSP(j, "2", "OT", employee, otAmount, dbConnect);
                    }
                    else
                    {
                        // When OT is not enabled, the row is still created if missing; otherwise
                        // slot j is written with otAmount, which is 0 here because it is reset at
                        // the end of every pass.
                        recCount = phist1DAL.GetRecAmt(employee, "2", "OT", dbConnect);
                        if (recCount == 0) phist1DAL.InsertNSP(employee, "2", "OT", "Overtime", reportUtil, age, leaveTypeNo, dbConnect);
                        else phist1DAL.UpdateNSP(j, "2", "OT", employee, otAmount, dbConnect);
                    }
                    // The amount is reset so that the shift and rest-day sections and the next
                    // month start from 0.
                    otAmount = 0;
                    oTbyProfilecode = "";
                    

                    //--------------Shift---------------------
                    ShiftType = payPara1DAL.GetSHF_NSPbyProfileCode(reportUtil, dbConnect);
                    // This setting is compared without trimming, unlike the OT setting. When it is
                    // not "T", no shift row is created or written.
                    if (ShiftType == "T")
                    {
                        otAmount = phTrxDAL.GetAMT_EE_ByTRANTYPE("SHIFT", employee, yearMonthSubtracted, dbConnect);
                        // Months with a nonzero shift amount are counted; the count decides below
                        // whether the SHF row is cleared.
                        if (otAmount != 0) counterShiftYes += 1;

                        recCount = phist1DAL.GetRecAmt(employee, "3", "SHF", dbConnect);
                        if (recCount == 0) phist1DAL.InsertNSP(employee, "3", "SHF", "Shift", reportUtil, age, leaveTypeNo, dbConnect);
                        phist1DAL.UpdateNSP(j, "3", "SHF", employee, otAmount, dbConnect);
                    }
                    // ShiftType is reused to hold the rest-day setting read on the next line.
                    otAmount = 0;
                    ShiftType = "";
                    ShiftType = payPara1DAL.GetREST_NSPbyProfileCode(reportUtil, dbConnect);
                    //-------------Rest Day---------------------
                    if (ShiftType == "T")
                    {
                        // Same pattern as shift, under code 4/RST and the RESTDAY transaction
                        // type, counted in counterRestDayYes.
                        otAmount = phTrxDAL.GetAMT_EE_ByTRANTYPE("RESTDAY", employee, yearMonthSubtracted, dbConnect);
                        if (otAmount != 0) counterRestDayYes += 1;

                        recCount = phist1DAL.GetRecAmt(employee, "4", "RST", dbConnect);
                        if (recCount == 0) phist1DAL.InsertNSP(employee, "4", "RST", "Rest Day", reportUtil, age, leaveTypeNo, dbConnect);
                        phist1DAL.UpdateNSP(j, "4", "RST", employee, otAmount, dbConnect);
                    }
                }


                // Do checking to see if counter for 'OT' and not 4/more then delete OT                
                // else if it is also < 6 then still delete records because may allow that month but still didnt make the cut
                if (reportUtil.OTCounter < 4 || age < 4)
                {
                    // Reached when fewer than four of the six months had overtime, or when service
                    // is under four months. Example: OTCounter 3 with age 6 clears the row, while
                    // OTCounter 4 with age 4 keeps it. The three-argument UpdateNSP overload is
                    // used only when an OT row exists.
                    recCount = phist1DAL.GetRecAmt(employee, "2", "OT", dbConnect);
                    if (recCount != 0) phist1DAL.UpdateNSP("2", "OT", employee, dbConnect);
                }

                if (counterShiftYes < 4 || age < 4)
                {
                    // Same threshold rule for the SHF row, using counterShiftYes.
                    recCount = phist1DAL.GetRecAmt(employee, "3", "SHF", dbConnect);
                    if (recCount != 0) phist1DAL.UpdateNSP("3", "SHF", employee, dbConnect);
                }

                if (counterRestDayYes < 4 || age < 4)
                {
                    // Same threshold rule for the RST row, using counterRestDayYes.
                    recCount = phist1DAL.GetRecAmt(employee, "4", "RST", dbConnect);
                    if (recCount != 0) phist1DAL.UpdateNSP("4", "RST", employee, dbConnect);
                }

                #endregion


            }
            catch (Exception ex)
            {
                // Errors go back to the caller after finally has closed the connection.
                throw ex;

            }
            finally
            {
                // The connection is always closed because it was opened by this method and is not
                // stored in zo.
                dbConnect.CloseConnection();
            }
        }
        #endregion

        #region GetAllwNSP (CALCULATE NSP ALLOWANCE)

        /// <summary>
        /// Builds one allowance's six-month history for one employee and replaces its P_HIST1 row.
        /// nService is the capped service count from ProcessNSP, passed through to NSPInsert
        /// unchanged. HIRED_DATE is the raw text that GetVarMonths converts again.
        /// </summary>
        private void GetAllwNSP(Period period, ReportUtility reportUtil, string EMP_NO, string HIRED_DATE, DataRow rowTableAllowance, double nService, DbConnect dbconn)
        {
            double totalAmt = 0;
            int cntr = 0;
            int iMonth = Convert.ToInt32(period.Month);
            int iYear = Convert.ToInt32(period.Year);
            string yearMonthSubtracted = string.Empty;
            // Holds seven slots because j runs from 6 to 1. Slot 0 is never written and stays 0,
            // and slot 6 holds the most recent month.
            double[] arrAmts = new double[7];
            var phTrxDAL = new PHtrxDAL();


            double amt_EE = 0;
            // A missing or empty ALLOW_CODE becomes an empty string, and that empty code is still
            // used in the lookups, delete and insert below.
            string ALLOW_CODE = (rowTableAllowance != null && rowTableAllowance["ALLOW_CODE"] != null && !String.IsNullOrEmpty(rowTableAllowance["ALLOW_CODE"].ToString())) ? rowTableAllowance["ALLOW_CODE"].ToString().Trim() : "";


            // THIS WOULD RETRIEVE LAST 6 MONTHS BASED ON CURRENT LOGIN PERIOD
            for (var j = 6; j > 0; j--)
            {
                // Steps back one month per pass in the same way as ProcessNSP, so the six months
                // end just before the period.
                iMonth = iMonth - 1;
                if (iMonth == 0)
                {
                    iYear = iYear - 1;
                    iMonth = 12;
                    yearMonthSubtracted = iYear.ToString().Trim();
                }
                else
                {
                    yearMonthSubtracted = iYear.ToString().Trim();
                }
                if (iMonth <= 9)
                {
                    yearMonthSubtracted = yearMonthSubtracted + "0" + iMonth.ToString().Trim();
                }
                else
                {
                    yearMonthSubtracted = yearMonthSubtracted + iMonth.ToString().Trim();
                }

                // Get amount from P_HTRX
                amt_EE = phTrxDAL.GetAMT_EE(yearMonthSubtracted, EMP_NO, ALLOW_CODE, dbconn);

                // Save amt
                if (amt_EE != 0)
                {
                    // Only nonzero months are counted and summed; a zero month still goes into
                    // arrAmts.
                    cntr += 1;
                    totalAmt = totalAmt + amt_EE;
                }
                // Each month's amount is stored at its slot whether or not it counted.
                arrAmts[j] = amt_EE;
            }

            // Check less 4 months check
            if (cntr > 3 && GetVarMonths(period, EMP_NO, HIRED_DATE) >= 4)
            {
                // Do nothing
            }
            else
            {
                // The total is kept only when more than three of the six months were nonzero and
                // GetVarMonths returns 4 or more. Example: 5 nonzero months with hiring 3 months
                // before the period gives GetVarMonths 0, so totalAmt becomes 0. The monthly slots
                // are still saved.
                totalAmt = 0;
            }


            // Delete 1st in pMaster table then insert
            var phist1DAL = new Phist1DAL();
            // Deleting first means a rerun replaces this employee and allowance's row instead of
            // adding another.
            phist1DAL.DeleteP_HIST1byEMP_NO_ALLOW_CODE(EMP_NO, ALLOW_CODE, dbconn);

            // Insert record into P_HIST1 Table using NSPInsert Method
            phist1DAL.NSPInsert(reportUtil, EMP_NO, ALLOW_CODE, rowTableAllowance["DESCRIPTION"].ToString().Trim(), arrAmts, rowTableAllowance["IS_SHIFT"].ToString().Trim(), totalAmt, nService, dbconn);
        }
        #endregion

        #region GET VARIABLE EMPLOYEE MONTHS


        /// <summary>
        /// Returns months of service mapped to 0, 4, 5 or 6, worked out from year and month only. A
        /// blank employee number or a blank hire date returns 0.
        /// </summary>
        private int GetVarMonths(Period period, string EMP_NO, string sHIRED_DATE)
        {
            int numOfMths = 0;

            // Get Hired Date
            System.DateTime dHIRED_DATE;
            try
            {
                // A blank hire date becomes 01/01/1900, which is read the same in day-first and
                // month-first formats. That date is then used to skip the calculation.
                dHIRED_DATE = !string.IsNullOrEmpty(sHIRED_DATE) ? Convert.ToDateTime(sHIRED_DATE) : Convert.ToDateTime("01/01/1900");
            }
            catch (Exception ex)
            {
                throw new Exception("EMPLOYEE.HIRED_DATE variable data error. NSPBAL.cs(ln:169). " + ex.Message);
            }

            // Calculate months
            if (!string.IsNullOrEmpty(EMP_NO) && dHIRED_DATE != System.Convert.ToDateTime("01/01/1900"))
            {
                var iStartYear = dHIRED_DATE.Year;
                var iStartMonth = dHIRED_DATE.Month;

                int playrollyear;
                try
                {
                    // When Period.Value is shorter than six characters, the year falls back to
                    // 1900 and the month to 1. With such a period, any later hire date gives a
                    // negative month count and so 0.
                    playrollyear = (period.Value.Length >= 6 ? Convert.ToInt32(period.Year) : 1900);
                }
                catch (Exception ex)
                {
                    throw new Exception("gParam.sLockingPeriod variable data error. NSPBAL.cs(ln:183). " + ex.Message);
                }
                int playrollmonth;
                try
                {
                    playrollmonth = (period.Value.Length >= 6 ? Convert.ToInt32(period.Month) : 1);
                }
                catch (Exception ex)
                {
                    throw new Exception("gParam.sLockingPeriod variable data error. NSPBAL.cs(ln:193). " + ex.Message);
                }
                // Example: hired 2023/09 with period 2024/02 gives (2024*12+2) - (2023*12+9) =
                // 24290 - 24285 = 5.
                var months = ((playrollyear * 12) + playrollmonth) - ((iStartYear * 12) + iStartMonth);

                // Under 4 months maps to 0, 4 and 5 stay as they are, and 6 or more caps at 6. So
                // 3 gives 0, 5 gives 5, and 8 gives 6.
                numOfMths = months >= 6 ? 6 : months >= 4 ? months : 0;
            }

            return numOfMths;
        }

        #endregion

        #region GetVariableAverageAllowance

        /// <summary>
        /// Averages the employee's YTD allowance amount over the service months. dr must have
        /// EMP_NO and HIRED_DATE columns, and the read goes through whatever connection zo holds,
        /// since this method opens none. Returns 0 when the employee or hire date is missing, when
        /// service is under 4 months, or when the average is negative.
        /// </summary>
        public double GetVariableAverageAllowance(Period period, DataRow dr)
        {
            double rptUtil = 0.00;

            #region INIT VARIABLES

            //----- To hold the data 
            string EMP_NO = (dr != null && dr["EMP_NO"] != null && !String.IsNullOrEmpty(dr["EMP_NO"].ToString()) ? dr["EMP_NO"].ToString().Trim() : "");
            System.DateTime HIRED_DATE;
            try
            {
                // A blank hire date becomes 01/01/1900, the value that the check further down uses
                // to skip the lookup.
                HIRED_DATE = (dr != null && dr["HIRED_DATE"] != null && !String.IsNullOrEmpty(dr["HIRED_DATE"].ToString()) ? Convert.ToDateTime(dr["HIRED_DATE"].ToString()) : Convert.ToDateTime("01/01/1900"));
            }
            catch (Exception ex)
            {
                throw new Exception("EMPLOYEE.HIRED_DATE variable data error. Nsp.cs(ln:423). " + ex.Message);
            }
            var iStartYear = HIRED_DATE.Year;
            var iStartMonth = HIRED_DATE.Month;
            int playrollyear;
            try
            {
                // Unlike GetVarMonths, this also guards against an empty Period.Value before
                // checking its length.
                playrollyear = (!string.IsNullOrEmpty(period.Value) && period.Value.Length >= 6 ? Convert.ToInt32(period.Year) : 1900);
            }
            catch (Exception ex)
            {
                throw new Exception("gParam.sLockingPeriod variable data error. Nsp.cs(ln:435). " + ex.Message);
            }
            int playrollmonth;
            try
            {
                playrollmonth = (!string.IsNullOrEmpty(period.Value) && period.Value.Length >= 6 ? Convert.ToInt32(period.Month) : 1);
            }
            catch (Exception ex)
            {
                throw new Exception("gParam.sLockingPeriod variable data error. Nsp.cs(ln:445). " + ex.Message);
            }
            var months = ((playrollyear * 12) + playrollmonth) - ((iStartYear * 12) + iStartMonth);

            // Same mapping as GetVarMonths: under 4 gives 0, 4 or 5 stay, and 6 or more gives 6.
            var numOfMths = months >= 6 ? 6 : months >= 4 ? months : 0;

            #endregion

            // With no employee number, or with the 01/01/1900 placeholder date, the YTD read is
            // skipped and 0 is returned.
            if (!string.IsNullOrEmpty(EMP_NO) && HIRED_DATE != System.Convert.ToDateTime("01/01/1900"))
            {
                var phist1DAL = new Phist1DAL();
                // Example: a YTD amount of 1500 with 5 service months averages to 300.00. With 0
                // service months the division is skipped and 0 is returned.
                rptUtil = phist1DAL.GetYTD07(EMP_NO, zo);

                // Calculate avgAllow Amount
                rptUtil = numOfMths != 0 ? FltRound(rptUtil / numOfMths, 2) : 0;

                // If -ve then remove
                rptUtil = rptUtil < 0 ? 0 : rptUtil;
            }

            return rptUtil;
        }

        #endregion

        #region FUNCTION FltRound (ROUNDS OFF THE THE DEC PTS)
        /// <summary>
        /// Rounds P to the given number of decimals by working on the scaled value. It multiplies
        /// by 10 to the power Decimals, decides up or down from the fractional part, and then
        /// divides back. The scaled value must fit an int, because Convert.ToInt32 throws
        /// OverflowException otherwise.
        /// </summary>
        public double FltRound(double P, int Decimals)
        {
            long Tmp3;
            double Tmp1;
            double Tmp2;
            string Tmp4;
            long Tmp5;
            // -- format string according to decimals needed
            string S1 = "0";
            if (Decimals > 0)
            {
                S1 += ".";
                S1.PadRight(Decimals, '0');
            }
            // -- shift
            Tmp3 = IntPow10(10, Decimals);
            // Tmp5 is the whole part of the scaled value, and Tmp2 below is what is left after it,
            // used to decide between Ceiling and Floor.
            Tmp1 = P * Tmp3;
            Tmp5 = System.Convert.ToInt32(System.Math.Floor(Tmp1));
            // -- get the floating part
            Tmp2 = Tmp1 - Tmp5;
            //-- format floating part
            Tmp2 = System.Convert.ToDouble(string.Format("{0:" + S1 + "}", Tmp2));
            Tmp4 = string.Format("{0:" + S1 + "}", Tmp1);
            if (Tmp2 >= 0.5)
                Tmp1 = System.Math.Ceiling(double.Parse(Tmp4));
            else
                Tmp1 = System.Math.Floor(double.Parse(Tmp4));
            // Dividing by the same factor restores the original scale after rounding.
            Tmp1 /= Tmp3;
            // Results within 0.00000001 of zero are returned as exactly 0.
            if (FltEqualZero(Tmp1))
                Tmp1 = 0;
            return Tmp1;
        }
        #endregion

        #region FUNCTION FltEqualZero
        /// <summary>
        /// True only strictly inside the open range -0.00000001 to 0.00000001; the bounds
        /// themselves count as nonzero.
        /// </summary>
        public bool FltEqualZero(double P)
        {
            double TollerancyConst = 0.00000001;
            return (P > -TollerancyConst) && (P < TollerancyConst);
        }
        #endregion

        #region Int Power (10, Expo)
        /// <summary>
        /// Multiplies Base by itself Expo times starting from 1, so Expo 0 or below returns 1.
        /// Example: IntPow10(10, 2) gives 100.
        /// </summary>
        public int IntPow10(int Base, int Expo)
        {
            int I;
            int Tmp3 = 1;
            for (I = 1; I <= Expo; I++)
                Tmp3 *= Base;
            return Tmp3;
        }
        #endregion

        /// <summary>
        /// Runs DeleteP_HIST1 on zo before reading the NSP employee list for the period and the
        /// given employees. When zo was null, the DbConnect opened here without a token is left
        /// open in zo, so later calls on this instance reuse it.
        /// </summary>
        public DataTable GetNSPEmployee(Period period, List<Employee> emplst)
        {
            bool IsNew = false;
            if (zo == null)
            {
                IsNew = true;
                zo = new DbConnect();
                zo.OpenConnection();
            }
            try
            {
                var employeeDAL = new EmployeeDAL();
                Phist1DAL phist1DAL = new Phist1DAL();
                phist1DAL.DeleteP_HIST1(zo);

                return employeeDAL.GetNSPEmployee(period, emplst, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        #region GetLabel (SHOW NOTES BELOW TABLE ON NSP REPORT)
        #region GetMINDEFCurrLabel

        /// <summary>
        /// Builds the current-period note. The YTD value, the formula number and formula 1's date
        /// lookup all go through zo, not the dbconnect argument. The formula methods' return values
        /// are discarded and only the caption1 they set is used.
        /// </summary>
        public string GetMINDEFCurrLabel(Period period, ReportUtility reportUtil, DataRow rowTableEmployee, DbConnect dbconnect)
        {
            int nsp_formula = 0;
            double YTD_Amount = 0; // Hold amount from P_HIST1.YTD_NSP_W based on Frm - To Date

            var phist1DAL = new Phist1DAL();
            YTD_Amount = phist1DAL.GetYTD09(rowTableEmployee["EMP_NO"].ToString(), zo);


            var payPara1DAL = new PayPara1DAL();
            nsp_formula = payPara1DAL.GetNSP_FORMULA(reportUtil, zo);


            // 1 uses working days from the employee calendar, 2 uses days worked per week, and 3
            // uses calendar days of the month. Any other value leaves caption1 as it was before
            // this call.
            if (nsp_formula == 1)
                CalWorkday_perMthFormula(period, reportUtil, rowTableEmployee, nsp_formula.ToString(), "C", YTD_Amount, zo);
            else if (nsp_formula == 2)
                CalWorkday_perWeekFormula(reportUtil, rowTableEmployee, nsp_formula.ToString(), YTD_Amount);
            else if (nsp_formula == 3)
                CalenderDayFormula(reportUtil, period, nsp_formula.ToString(), "C", YTD_Amount);




            // Example: after formula 3 for a 31-day month this returns "A.) Current Period NSP
            // Deduction (Formula 3 ) & Calendar Days : 31.00".
            return "A.) Current Period " + reportUtil.caption1;
        }

        #endregion
        /******************************************************
        '* DESCRIPTION: GET WORKING DAYS IN A MONTH FORMULA (WITHOUT FOLLOW CALENDAR)
        '* RETURN TYPE: DOUBLE
        '******************************************************/
        #region CalWorkday_perMthFormula

        public double CalWorkday_perMthFormula(Period period, ReportUtility reportUtil, DataRow rowTableEmployee, string NSP_Formula, string last, double nNSPDay, DbConnect dbconn)
        {

            // Returns base salary times nNSPDay divided by working days in the pay group's period.
            // last "C" uses the current period and writes caption1; any other value uses the
            // period before and writes caption2. Example: salary 3000, 2 NSP days and 20 working
            // days give 3000 * 2 / 20 = 300.
            double NSPDeductionLEL = 0;   // Hold the amount to be calc in 'Last' Day (Last to Last date of Period)
            DateTime startDate = DateTime.MinValue;   // Hold the amount to be calc in 'Current' Day (Frm to To date)
            DateTime endDate = DateTime.MinValue;   // Hold the amount to be calc in 'Current' Day (Frm to To date)
            double totalWDays = 0;
            DataTable rsRow;

            var payGroupTrxDAL = new PayGroupTrxDAL();
            var payGroupTrx = new PayGroup();

            // The pay group code comes from the employee row's PAY_GROUP column, which must be
            // present.
            payGroupTrx.Code = rowTableEmployee["PAY_GROUP"].ToString().Trim();
            payGroupTrx.Period.sPeriod = period.Value;
            rsRow = payGroupTrxDAL.GetStartDate(payGroupTrx, dbconn);
            if (last == "C")
            {
                if (rsRow != null && rsRow.Rows.Count > 0)
                {
                    foreach (DataRow rowTable in rsRow.Rows)
                    {
                        // Rows with a blank start or end date are skipped. When several rows
                        // remain, the last one's dates win because each row overwrites the
                        // previous.
                        if (rowTable["START_DATE"].ToString().Trim() == "" || rowTable["END_DATE"].ToString().Trim() == "") continue;
                        try
                        {
                            startDate = Convert.ToDateTime(rowTable["START_DATE"]);
                            endDate = Convert.ToDateTime(rowTable["END_DATE"]);
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("START_DATE/END_DATE variable data error. Nsp.cs(ln:663). " + ex.Message);
                        }
                    }
                }
                // On the current branch Get_Working_Day runs even when no dated row was found, in
                // which case both dates are still DateTime.MinValue.
                totalWDays = Get_Working_Day(rowTableEmployee, startDate, endDate, dbconn);
                reportUtil.caption1 = "NSP Deduction (Formula " + NSP_Formula + " ) & Working Days : " + totalWDays.ToString("0.00");

                // With no positive base salary or with zero working days, the deduction stays 0
                // and no division happens.
                if (reportUtil.effectiveBaseSalary > 0 && totalWDays != 0) NSPDeductionLEL = reportUtil.effectiveBaseSalary * (nNSPDay / totalWDays); ;

            }
            else
            {
                // The previous period comes from getLastPeriod, so period.Value must be in YYYYMM
                // form.
                payGroupTrx.Period.sPeriod = getLastPeriod(period.Value);
                rsRow = payGroupTrxDAL.GetStartDate(payGroupTrx, dbconn);
                if (rsRow != null && rsRow.Rows.Count > 0)
                {
                    foreach (DataRow rowTable in rsRow.Rows)
                    {
                        if (rowTable["START_DATE"].ToString().Trim() == "" || rowTable["END_DATE"].ToString().Trim() == "") continue;
                        try
                        {
                            startDate = Convert.ToDateTime(rowTable["START_DATE"]);
                            endDate = Convert.ToDateTime(rowTable["END_DATE"]);
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("START_DATE/END_DATE variable data error. Nsp.cs(ln:663). " + ex.Message);
                        }
                    }
                    // On this branch working days are counted only when rows were found; otherwise
                    // they are set to 0 and the deduction stays 0.
                    totalWDays = Get_Working_Day(rowTableEmployee, startDate, endDate, dbconn);
                }
                else totalWDays = 0;
                reportUtil.caption2 = "NSP Deduction (Formula " + NSP_Formula + " ) & Working Days : " + totalWDays.ToString("0.00");
                if (reportUtil.effectiveBaseSalary > 0 && totalWDays != 0) NSPDeductionLEL = reportUtil.effectiveBaseSalary * (nNSPDay / totalWDays); ;

            }

            return NSPDeductionLEL;
        }
        /******************************************************
        '* DESCRIPTION: => get working days of the month from table P_CLDATTD
        '* RETURN TYPE: DOUBLE
        '******************************************************/
        #endregion

        #region Get_Working_Day
        public double Get_Working_Day(DataRow rowTableEmployee, System.DateTime startDate, System.DateTime endDate, DbConnect dbconn)
        {
            // Counts a calendar row with WORKCODE F as a full day and H as half a day; any other
            // code adds nothing. Example: 20 F rows and 2 H rows give 21.
            double totalWDays = 0;

            DataTable rsRow;
            var empcldDAL = new EmpcldDAL();
            // Calendar rows come for the employee between the two dates; with no rows the result
            // is 0.
            rsRow = empcldDAL.GetWORKCODE(rowTableEmployee["EMP_NO"].ToString().Trim(), startDate, endDate, dbconn);

            if (rsRow != null && rsRow.Rows.Count > 0)
            {
                foreach (DataRow rowTable in rsRow.Rows)
                {
                    if (rowTable["WORKCODE"].ToString().Trim() == "F")
                    {
                        totalWDays = totalWDays + 1;
                    }
                    else if (rowTable["WORKCODE"].ToString().Trim() == "H")
                    {
                        totalWDays = totalWDays + (0.5);
                    }
                }
            }

            return totalWDays;
        }
        #endregion

        #region CalWorkday_perWeekFormula

        public double CalWorkday_perWeekFormula(ReportUtility reportUtil, DataRow rowTableEmployee, string NSP_Formula, double nNSPDay)
        {
            // Returns nNSPDay times a daily rate of monthly salary * 12 / (52 * days worked per
            // week), and writes the same text to both captions. Example: salary 2600 and 5 days a
            // week give 31200 / 260 = 120 a day, so 3 days give 360.
            double NSPDeductionLEL = 0;
            double tempDayWorkPerweek = 0;

            try
            {
                // DAY_WORK_PERWEEK must convert to a number; a value that cannot be converted is
                // rethrown with a marker text.
                tempDayWorkPerweek = Convert.ToDouble(rowTableEmployee["DAY_WORK_PERWEEK"]);
            }
            catch (Exception ex)
            {
                throw new Exception("PAYPARA1.DAY_WORK_PERWEEK variable data error. NspBAL.cs(ln:589). " + ex.Message);
            }

            reportUtil.caption1 = "NSP Deduction (Formula " + NSP_Formula + " ) & Day work perweek : " + tempDayWorkPerweek.ToString("0.00");
            reportUtil.caption2 = "NSP Deduction (Formula " + NSP_Formula + " ) & Day work perweek : " + tempDayWorkPerweek.ToString("0.00");

            // A zero days-per-week value or a salary that is not positive leaves the deduction at
            // 0.
            if (reportUtil.effectiveBaseSalary > 0 && tempDayWorkPerweek != 0) NSPDeductionLEL = nNSPDay * (reportUtil.effectiveBaseSalary * 12 / (52 * tempDayWorkPerweek));

            return NSPDeductionLEL;

        }
        #endregion

        #region CalenderDayFormula
        /******************************************************
        '* DESCRIPTION: GET WORKING DAYS IN A MONTH FORMULA (FOLLOW CALENDAR)
        '* RETURN TYPE: DOUBLE
        '******************************************************/
        public double CalenderDayFormula(ReportUtility reportUtil, Period period, string NSP_Formula, string last, double nNSPDay)
        {
            // Returns base salary times nNSPDay divided by the days in the month. "L" uses the
            // month before the period and sets caption2; any other value uses the period's own
            // month and sets caption1. Example: salary 3100 in a 31-day month with 1 day gives
            // 100.
            int calendarDay = 0;
            double NSPDeductionLEL = 0;


            if (last == "L")
            {
                var lastPeriod = getLastPeriod(period.Value);
                try
                {
                    // The previous period's YYYYMM text is split into month (characters 4 and 5)
                    // and year (characters 0 to 3) for getDaysInMonth.
                    calendarDay = System.Convert.ToInt16(getDaysInMonth(System.Convert.ToInt16(lastPeriod.Substring(4, 2)), System.Convert.ToInt16(lastPeriod.Substring(0, 4))));
                }
                catch (Exception ex)
                {
                    throw new Exception("lastPeriod variable data error. NspBAL.cs(ln:618). " + ex.Message);
                }
                reportUtil.caption2 = "NSP Deduction (Formula " + NSP_Formula + " ) & Calendar Days : " + calendarDay.ToString("0.00");
            }
            else
            {
                try
                {
                    // A month outside 1 to 12 makes getDaysInMonth return an empty string, and
                    // converting that throws, which is rethrown here.
                    calendarDay = System.Convert.ToInt16(getDaysInMonth(System.Convert.ToInt32(period.Month), System.Convert.ToInt32(period.Year)));
                }
                catch (Exception ex)
                {
                    throw new Exception("GlobalMethods.getDaysInMonth() variable data error. Nsp.cs(ln:623). " + ex.Message);
                }
                reportUtil.caption1 = "NSP Deduction (Formula " + NSP_Formula + " ) & Calendar Days : " + calendarDay.ToString("0.00");
            }

            // Only the salary is checked here; calendarDay comes from a successful conversion
            // above.
            if (reportUtil.effectiveBaseSalary > 0)
                NSPDeductionLEL = reportUtil.effectiveBaseSalary * (nNSPDay / calendarDay);

            return NSPDeductionLEL;
        }
        #endregion

        #region getLastPeriod
        /******************************************************
        * Description: get last period
        * Parameters:  string
        * Return type: string
        * ******************************************************/
        public static string getLastPeriod(string sPeriod)
        {
            // Expects at least six digits in YYYYMM form and returns the month before as YYYYMM.
            // Examples: 202401 gives 202312, 202410 gives 202409, and 202412 gives 202411.
            try
            {
                // January rolls back to December of the previous year.
                if ((System.Convert.ToInt16(sPeriod.Substring(4, 2)) - 1) == 0)
                {
                    return (System.Convert.ToString(System.Convert.ToInt16(sPeriod.Substring(0, 4)) - 1) + "12");
                }
                else if ((System.Convert.ToInt16(sPeriod.Substring(4, 2)) - 1) < 10)
                {
                    // A resulting month below 10 gets a leading zero, so the output stays six
                    // characters.
                    return (sPeriod.Substring(0, 4) + "0" + System.Convert.ToString(System.Convert.ToInt16(sPeriod.Substring(4, 2)) - 1));
                }
                else
                {
                    return (sPeriod.Substring(0, 4) + System.Convert.ToString(System.Convert.ToInt16(sPeriod.Substring(4, 2)) - 1));
                }
            }
            catch (Exception ex)
            {
                // Short or non-numeric input fails in Substring or ToInt16 and is rethrown with a
                // marker text.
                throw new Exception("sPeriod variable data error. Nsp.cs(ln:2317). " + ex.Message);
            }
        }
        #endregion

        #region getDaysInMonth
        /******************************************************
        * Description: get days in month
        * Parameters:  int, int
        * Return type: string
        * ******************************************************/
        public static string getDaysInMonth(int nMonth, int nYear)
        {
            // Returns the day count as text and an empty string for a month outside 1 to 12.
            // Callers convert it with Convert.ToInt16.
            string tmpDays = "";
            switch (nMonth)
            {
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    tmpDays = "31";
                    break;
                case 4:
                case 6:
                case 9:
                case 11:
                    tmpDays = "30";
                    break;
                case 2:
                    // February depends on the leap-year rule, giving 29 or 28.
                    if (isLeapYear(nYear))
                        tmpDays = "29";
                    else
                        tmpDays = "28";
                    break;
            }
            return (tmpDays);
        }
        #endregion

        #region isLeapYear
        /******************************************************
        * Description: to check whether it's a leap year or not
        * Parameters:  int
        * Return type: Boolean (true or false)
        * ******************************************************/
        public static bool isLeapYear(int nYear)
        {
            // Gregorian rule: a year divisible by 4 is a leap year unless it is divisible by 100
            // but not by 400. So 2024 and 2000 are leap years, while 1900 and 2023 are not.
            if (nYear % 4 != 0)
            {
                return false;
            }
            else if (nYear % 100 != 0)
            {
                return true;
            }
            else if (nYear % 400 != 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion

        #region GetBasicSalaryFromCareer
        /******************************************************
        '* DESCRIPTION: => get salary from p_Career begin at 1st paygroup date
        '* RETURN TYPE: DOUBLE
        '******************************************************/
        public double GetBasicSalaryFromCareer(Period period, DataRow rowTableEmployee, DbConnect dbconn)
        {
            // Looks up the pay group's start date and asks EmployeeProgressionDAL for the salary
            // in force at that date. Returns 0 when the employee's HIRED_DATE column is blank.
            double fullsal = 0;
            string sDate = string.Empty;
            DateTime dteCareerDate = DateTime.MinValue;

            var payGroupTrxDAL = new PayGroupTrxDAL();
            var payGroupTrx = new PayGroup();

            payGroupTrx.Code = rowTableEmployee["PAY_GROUP"].ToString().Trim();
            payGroupTrx.Period.sPeriod = getLastPeriod(period.Value);
            // The previous period's start date is tried first; only when that lookup reports not
            // found is the current period tried.
            bool isFnd = payGroupTrxDAL.GetStartDate(payGroupTrx, ref sDate, dbconn);
            if (isFnd)
            {
                try
                {
                    // A blank start date leaves dteCareerDate at DateTime.MinValue, and its text
                    // is what gets passed on.
                    if (sDate.Trim() != "") dteCareerDate = Convert.ToDateTime(sDate.Trim());
                }
                catch (Exception ex)
                {
                    throw new Exception("PGRP_TRX.START_DATE variable data error. Nsp.cs(ln:827). " + ex.Message);
                }
            }
            else
            {
                // A fresh PayGroup is built for the retry so that nothing from the first lookup
                // carries over.
                payGroupTrx = new PayGroup();
                payGroupTrx.Code = rowTableEmployee["PAY_GROUP"].ToString().Trim();
                payGroupTrx.Period.sPeriod = period.Value.Trim();
                payGroupTrxDAL.GetStartDate(payGroupTrx, ref sDate, dbconn);
                try
                {
                    if (sDate.Trim() != "") dteCareerDate = Convert.ToDateTime(sDate.Trim());
                }
                catch (Exception ex)
                {
                    throw new Exception("PGRP_TRX.START_DATE variable data error. Nsp.cs(ln:840). " + ex.Message);
                }
            }
            if (rowTableEmployee["HIRED_DATE"].ToString().Trim() != "" && dteCareerDate.ToString().Trim() != "")
            {
                var employeeProgressionDAL = new EmployeeProgressionDAL();
                // The salary lookup receives employee number, hire date and start date as trimmed
                // text.
                fullsal = employeeProgressionDAL.GetNewSalary(rowTableEmployee["EMP_NO"].ToString().Trim(), rowTableEmployee["HIRED_DATE"].ToString().Trim(), dteCareerDate.ToString(), dbconn);
            }

            return fullsal;

        }
        #endregion

        #region GetMINDEFLastLabel

        /// <summary>
        /// Builds the previous-period note. Unlike GetMINDEFCurrLabel, it reads through the dbconn
        /// argument and passes "L" to the formulas, so they set caption2. Formula 2 sets caption2
        /// whichever period is asked for.
        /// </summary>
        public string GetMINDEFLastLabel(Period period, ReportUtility reportUtil, DataRow rowTableEmployee, DbConnect dbconn)
        {
            int NSP_Formula = 0;
            double YTD_Value = 0; // Hold amount from P_HIST1.YTD_NSP_W based on Frm - To Date
            string labelText = string.Empty;

            var phist1DAL = new Phist1DAL();
            // This YTD value is both the NSP day count fed to the formulas and the switch that
            // decides below whether any label is shown.
            YTD_Value = phist1DAL.GetYTD11(rowTableEmployee["EMP_NO"].ToString().Trim(), dbconn);

            var payPara1DAL = new PayPara1DAL();
            NSP_Formula = payPara1DAL.GetNSP_FORMULA(reportUtil, dbconn);

            // Passing param for formula as 'L' for last.


            if (NSP_Formula == 1)
                CalWorkday_perMthFormula(period, reportUtil, rowTableEmployee, NSP_Formula.ToString(), "L", YTD_Value, dbconn);
            else if (NSP_Formula == 2)
                CalWorkday_perWeekFormula(reportUtil, rowTableEmployee, NSP_Formula.ToString(), YTD_Value);
            else if (NSP_Formula == 3)
                CalenderDayFormula(reportUtil, period, NSP_Formula.ToString(), "L", YTD_Value);



            // A zero YTD value returns an empty label even though the formula has already updated
            // caption2.
            if (YTD_Value == 0)
                labelText = "";
            else
                labelText = "B.) Last Period " + reportUtil.caption2;

            return labelText;
        }

        #endregion

        #region GetPayrollLastLabel

        /// <summary>
        /// Computes no formula and reuses whatever caption2 holds. The text is meaningful only
        /// after a method that sets caption2, such as GetMINDEFLastLabel, has run on the same
        /// reportUtil.
        /// </summary>
        public string GetPayrollLastLabel(ReportUtility reportUtil, DataRow rowTableEmployee, DbConnect dbconn)
        {
            double YTD_Value = 0; // Hold amount from P_HIST1.YTD_NSP_W based on Frm - To Date
            string labelText = string.Empty;

            var phist1DAL = new Phist1DAL();
            YTD_Value = phist1DAL.GetYTD11(rowTableEmployee["EMP_NO"].ToString().Trim(), dbconn);


            // The label is shown only when the employee's YTD value from GetYTD11 is nonzero, with
            // the prefix "D.)".
            if (YTD_Value != 0)
                labelText = "D.) Last Period " + reportUtil.caption2;
            else
                labelText = "";
            return labelText;
        }
        #endregion

        #region GetOTNSP (GET LAST 6 MTHS OT AMT)

        /******************************************************
        * Description: For NSP Requirement : Return overtime of the previous month and count it in OTCounter when it is not 0
        * ******************************************************/
        public double GetOTNSP(ReportUtility reportUtil, Period period, DataRow rowTableEmployee, DbConnect dbconn)
        {
            // Looks at only the one month before the period, not six. A nonzero OVERTIME amount
            // adds 1 to reportUtil.OTCounter, the same counter ProcessNSP uses.
            int periodmonth = Convert.ToInt32(period.Month);
            int periodyear = Convert.ToInt32(period.Year);
            string oTNSPmonth = string.Empty;
            double amt = 0;
            var phTrxDAL = new PHtrxDAL();
            var employee = new Employee();
            // The Employee passed to the DAL carries only the number from the EMP_NO column; no
            // other field is set.
            employee.No = rowTableEmployee["EMP_NO"].ToString().Trim();



            // Example: period 2024/01 steps back to 2023/12, giving "202312".
            periodmonth = periodmonth - 1;
            if (periodmonth == 0)
            {
                periodyear = periodyear - 1;
                periodmonth = 12;
                oTNSPmonth = periodyear.ToString().Trim();
            }
            else
            {
                oTNSPmonth = periodyear.ToString().Trim();
            }
            if (periodmonth <= 9)
            {
                oTNSPmonth = oTNSPmonth + "0" + periodmonth.ToString().Trim();
            }
            else
            {
                oTNSPmonth = oTNSPmonth + periodmonth.ToString().Trim();
            }
            amt = phTrxDAL.GetAMT_EE_ByTRANTYPE("OVERTIME", employee, oTNSPmonth, dbconn);

            if (amt != 0) reportUtil.OTCounter += 1;

            return amt;
        }
        #endregion
        /******************************************************
        '* DESCRIPTION: Get label of view eSubmit 
        '* PARAMETERS:  Period, Payroll
        '* RETURN TYPE: DataSet
        '******************************************************/
        #endregion

        public DataSet Get_LabelOfMonth(AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj)
        {
            // Follows the shared pattern: build a DbToken from the access token, open a DbConnect
            // into zo only when zo is null, and close and clear it in finally only if it was
            // opened here. The month labels come back as the single table in the DataSet.
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var ldal = new LeaveTrxDAL();
            var ds = new DataSet();
            bool isNew = false;
            try
            {
                if (zo == null)
                {
                    isNew = true;
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                }
                // GetLabelOfMonths fills the first table of a fresh DataSet, so callers read
                // ds.Tables[0].
                ds.Tables.Add(ldal.GetLabelOfMonths(nspObj, zo));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // A connection that was already in zo is left open, because only this call's own
                // connection is closed.
                if (isNew)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        /******************************************************
        '* DESCRIPTION: Get 6 months 
        '* PARAMETERS:  Period, Payroll
        '* RETURN TYPE: List of string
        '******************************************************/
        #region getMonths

        public List<String> getMonths(AccessToken accesstoken, nsp nspObj)
        {
            // Returns six YYYYMM strings, newest first, starting with the month before a base
            // month. With Method "1" the base is the first six characters of LoginPeriod;
            // otherwise it is LYEAR and LMONTH from the first row of the last NSP date query,
            // which must return a row.
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var ldal = new LeaveTrxDAL();
            var days = new List<string>();
            bool isNew = false;
            try
            {
                if (zo == null)
                {
                    isNew = true;
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                }

                DataTable rs = new DataTable();
                // The last NSP date query runs only when Method is not "1"; with "1" the empty
                // table is never read.
                if (nspObj.Method != "1")
                    rs = ldal.GetLastNSPDate(nspObj, zo);
                
                string YearMonthSubtracted = string.Empty;
                int iYear = nspObj.Method != "1" ? Convert.ToInt32(rs.Rows[0]["LYEAR"].ToString().Trim()) : Convert.ToInt32(nspObj.LoginPeriod.ToString().Trim().Substring(0, 4));
                int iMonth = nspObj.Method != "1" ? Convert.ToInt32(rs.Rows[0]["LMONTH"].ToString().Trim()) : Convert.ToInt32(nspObj.LoginPeriod.ToString().Trim().Substring(4, 2));

                // Example: base 202403 gives 202402, 202401, 202312, 202311, 202310 and 202309.
                for (var i = 6; i > 0; i--)
                {
                    iMonth = iMonth - 1;
                    if (iMonth == 0)
                    {
                        iYear = iYear - 1;
                        iMonth = 12;
                        YearMonthSubtracted = iYear.ToString().Trim();
                    }
                    else
                    {
                        YearMonthSubtracted = iYear.ToString().Trim();
                    }
                    if (iMonth <= 9)
                    {
                        YearMonthSubtracted = YearMonthSubtracted + "0" + iMonth.ToString().Trim();
                    }
                    else
                    {
                        YearMonthSubtracted = YearMonthSubtracted + iMonth.ToString().Trim();
                    }
                    // Each month is added in step order, so list position 0 is the most recent
                    // month.
                    days.Add(YearMonthSubtracted);
                }



            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNew)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return days;
        }
        #endregion
        /******************************************************
        '* DESCRIPTION: Get able to non shift worker days 
        '* PARAMETERS:  Period, Payroll
        '* RETURN TYPE: DataSet
        '******************************************************/
        #region getNSDay
        public DataSet getNSDay(AccessToken accesstoken, nsp nspObj)
        {
            // Same open-if-null pattern; returns the leave day rows by year from LeaveTrxDAL as
            // the only table.
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var ldal = new LeaveTrxDAL();
            var ds = new DataSet();
            bool isNew = false;
            try
            {
                if (zo == null)
                {
                    isNew = true;
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                }
                ds.Tables.Add(ldal.Get_Leave_Day_by_Year(nspObj, zo));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNew)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }
        #endregion
        /******************************************************
        '* DESCRIPTION: Get working day 
        '* PARAMETERS:  Period, Payroll
        '* RETURN TYPE: DataSet
        '******************************************************/
        #region getWorkingDay

        public DataSet getWorkingDay(AccessToken accesstoken, nsp nspObj)
        {
            // Same open-if-null pattern; returns the working-day rows from EmpcldDAL as the only
            // table.
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var ldal = new EmpcldDAL();
            var ds = new DataSet();
            bool isNew = false;
            try
            {
                if (zo == null)
                {
                    isNew = true;
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                }
                ds.Tables.Add(ldal.getWorkDay(nspObj, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNew)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }
        #endregion
        /******************************************************
        '* DESCRIPTION: Get previous month salary 
        '* PARAMETERS:  Period, Payroll
        '* RETURN TYPE: double
        '******************************************************/
        #region getPrevMonthSalary

        public double getPrevMonthSalary(AccessToken accesstoken, nsp nspObj)
        {
            // Same open-if-null pattern; returns the previous month's salary as a number rather
            // than a table.
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var ldal = new EmployeeProgressionDAL();
            double sal = 0.00;
            bool isNew = false;
            try
            {
                if (zo == null)
                {
                    isNew = true;
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                    // IsEncrypt is copied from the access token only when this call opens the
                    // connection; a connection already in zo keeps its own setting.
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                sal = ldal.getPrevMonthSalary(nspObj, zo);


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNew)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return sal;
        }
        #endregion


        #region GetHour

        /// <summary>
        /// Same open-if-null pattern; returns the daily hour count for nspObj and its PayType.
        /// </summary>
        public double GetHour(AccessToken accesstoken, nsp nspObj)
        {
            double ndailyhour = 0.00;
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            PparadrDAL pdrdal = new PparadrDAL();
            bool isNew = false;
            try
            {
                if (zo == null)
                {
                    isNew = true;
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                }
                ndailyhour = pdrdal.GetDAILY_HOUR(nspObj, nspObj.PayType, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNew)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return ndailyhour;
        }
        #endregion

        #region GetEmployees
        /// <summary>
        /// Same open-if-null pattern, with IsEncrypt set on a new connection. The locking period,
        /// nspObj and the two query strings are passed straight to the DAL, together with HideWage.
        /// </summary>
        public DataSet GetdtEmployees(AccessToken accesstoken, String sLockingPeriod, nsp nspObj, string xquery, string uQuery, string HideWage)
        {
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var empDAL = new EmpServDAL();
            var ds = new DataSet();
            bool isNew = false;
            try
            {
                if (zo == null)
                {
                    isNew = true;
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                ds.Tables.Add(empDAL.GetdtEmployees(zo, sLockingPeriod, nspObj, xquery, uQuery, HideWage));


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNew)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }
        #endregion

        #region getAllowanceforNSP

        /// <summary>
        /// Same open-if-null pattern; returns the NSP allowance rows as the only table.
        /// </summary>
        public DataSet getAllowanceforNSP(AccessToken accesstoken, nsp nspObj)
        {
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var allowDAL = new AllowanceDAL();
            var ds = new DataSet();
            bool isNew = false;
            try
            {
                if (zo == null)
                {
                    isNew = true;
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                ds.Tables.Add(allowDAL.GetAllowanceNSP(nspObj, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNew)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }

        #endregion

        #region getOTRESTSHIFTNSP_FORMULA
        /// <summary>
        /// This method used to get OT,REST,SHIFT,NSP_Formula
        /// </summary>
        public DataSet getOTRESTSHIFTNSP_FORMULA(AccessToken accesstoken, nsp nspObj)
        {
            // Same open-if-null pattern; the settings table from PayPara1DAL.GetFormula is the
            // only table.
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var payparaDAL = new PayPara1DAL();
            var ds = new DataSet();
            bool isNew = false;
            try
            {
                if (zo == null)
                {
                    isNew = true;
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                }
                ds.Tables.Add(payparaDAL.GetFormula(nspObj, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNew)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }
        #endregion

        #region DInsertNSpRPT_SUMM
        /// <summary>
        /// For Insert one Record For NA Report
        /// </summary>
        public bool DInsertNSpRPT_SUMM(string EMP_NO, double TotalSalary, string lblCurrent, double AmtCurrent, double PrevMonthBasic, double PrevMthBasicNAvgAllw, string lblLast, double AmtLast, double AmtCurrentAndLast, string lblPCurrent, double AmtPCurrent, string lblPLast, double AmtPLast, double NSPRECOV, double NSPCPF, double NSP, double VariableAverageAllow, string lblNSPDeduction, double nsDay, double lnsDay, string lblvAllowances, AccessToken accesstoken)
        {
            // Opens a connection into zo when zo is null but has no finally block. The connection
            // stays in zo after return, and later calls on this instance reuse it.
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            bool retVal = true;
            var nspDummyDal = new NsprptSummDAL();
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                }
                // The result is whatever InsertNsprptSum reports; an exception is rethrown and
                // does not turn into false.
                retVal = nspDummyDal.InsertNsprptSum(EMP_NO, TotalSalary, lblCurrent, AmtCurrent, PrevMonthBasic, PrevMthBasicNAvgAllw, lblLast, AmtLast, AmtCurrentAndLast, lblPCurrent, AmtPCurrent, lblPLast, AmtPLast, NSPRECOV, NSPCPF, NSP, VariableAverageAllow, lblNSPDeduction, nsDay, lnsDay, lblvAllowances, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retVal;
        }
        #endregion

        #region UpdateNSPRPT_SUMM
        /// <summary>
        /// For Update one Record For NA Report
        /// </summary>
        public bool UpdateNSPRPT_SUMM(string Emp_No, AccessToken accesstoken)
        {
            // Like DInsertNSpRPT_SUMM, it leaves any connection it opened in zo.
            bool retVal = true;
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var nspDummyDal = new NsprptSummDAL();
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                }
                retVal = nspDummyDal.UpdateNsprptSum(Emp_No, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retVal;
        }
        #endregion

        #region LoadNSPFORNSREPORT
        /// <summary>
        /// To Load Nsp Report from  Summary and Transaction If find.
        /// </summary>
        public DataSet LoadNSPFORNSREPORT(AccessToken accesstoken, nsp nspObj, Query query)
        {
            // Same open-if-null pattern with IsEncrypt; the report rows come from the summary DAL
            // using the given Query.
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var nspDummyDal = new NsprptSummDAL();
            var empDAL = new EmpServDAL();
            var ds = new DataSet();
            bool isNew = false;
            try
            {
                if (zo == null)
                {
                    isNew = true;
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                ds.Tables.Add(nspDummyDal.LoadNSP(zo, nspObj, query));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNew)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return ds;

           
  
        }
        #endregion

        #region   getFixedAllowanceNSP
        public DataSet getFixedAllowanceNSP(AccessToken accesstoken, nsp nspObj)
        {
            // Same open-if-null pattern with IsEncrypt; returns the fixed allowance rows from
            // PHtrxDAL.
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var phDAL = new PHtrxDAL();
            var ds = new DataSet();
            bool isNew = false;
            try
            {
                if (zo == null)
                {
                    isNew = true;
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                }
                ds.Tables.Add(phDAL.getFixedAllowanceNSP(zo, nspObj));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNew)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }
        #endregion
        #region IsShiftWorker
        /// <summary>
        /// Returns true when the latest-employment query for nspObj.EmpNo returns any row at all;
        /// no column of that row is looked at.
        /// </summary>
        public bool IsShiftWorker(AccessToken accesstoken, nsp nspObj)
        {
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var emDAL = new EmploymentDAL();
            var ds = new DataSet();
            bool isNew = false;
            bool isShifttype = false;
            try
            {
                if (zo == null)
                {
                    isNew = true;
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                }
                var em = new Employment();
                // Only the employee number is set on the Employment object used as the lookup key.
                em.Employee.No = nspObj.EmpNo;
                ds.Tables.Add(emDAL.LoadLatestRecordByEmpNoOrderByEffDateAndID(em, zo));
                if (ds.Tables[0].Rows.Count != 0)
                {
                    isShifttype = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNew)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return isShifttype;

        }

        #endregion

        #region SaveESubmit
        public void SaveESubmit(List<nsp> listObj, AccessToken accesstoken)
        {
            // Replaces the submitted rows with listObj. A transaction is begun, committed or
            // rolled back here only when this call opened the connection; with zo already set, the
            // caller's connection and any transaction on it are used as they are.
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var dataDAL = new nspSubmitDAL();
            bool isNew = false;
            try
            {
                if (zo == null)
                {
                    isNew = true;
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                    zo.TransBegin();
                }


                // An empty list skips the delete as well, so existing rows stay.
                if (listObj.Count > 0)
                {

                    //Delete First
                    dataDAL.DeleteNSPSubmit(zo); //Deleting

                    //Insert All 
                    for (int recCount = 0; recCount < listObj.Count; recCount++)
                    {
                        // Each item is copied into a new nsp with its fields trimmed; a null field
                        // throws inside the loop.
                        var ob = new nsp();

                        ob.EmprCode = listObj[recCount].EmprCode.ToString().Trim();
                        ob.EmpNo = listObj[recCount].EmpNo.ToString().Trim();
                        ob.EmpName = listObj[recCount].EmpName.ToString().Trim();
                        ob.F_Cat = listObj[recCount].F_Cat.ToString().Trim();
                        ob.F_Code = listObj[recCount].F_Code.ToString().Trim();
                        ob.SatDate = listObj[recCount].SatDate.ToString().Trim();
                        ob.Remarks = listObj[recCount].Remarks.ToString().Trim();
                        ob.LoginPeriod = listObj[recCount].LoginPeriod.ToString().Trim();
                        dataDAL.InsertNSPSubmit(ob, zo);       //Insert
                    }
                }

                if (isNew)
                    zo.TransCommit();

            }
            catch (Exception ex)
            {
                // Rolling back only an own transaction leaves a caller's transaction for the
                // caller to handle.
                if (isNew)
                    zo.TransRollback();
                throw ex;
            }
            finally
            {
                dataDAL = null;
                if (isNew)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

        }




        #endregion

        #region DeleteNSPRPT_SUMM
        /// <summary>
        /// For Delete one Record For NA Report
        /// </summary>
        public bool DeleteNSPRPT_SUMM(string Emp_No, AccessToken accesstoken)
        {
            // Returns true once DeleteNsprptSum returns without an exception; like the insert and
            // update methods, it leaves any connection it opened in zo.
            bool retVal = false;

            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var nspDummyDal = new NsprptSummDAL();
            try
            {
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                }
                nspDummyDal.DeleteNsprptSum(Emp_No, zo);
                retVal = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }


            return retVal;
        }
        #endregion

        #region LoadNSPSubmit
        /// <summary>
        /// To Load Nsp Report from  Summary and Submit If find.
        /// </summary>
        public DataSet LoadNSPSubmit(AccessToken accesstoken, nsp nspObj)
        {
            // Same open-if-null pattern with IsEncrypt; returns the submit rows loaded for nspObj.
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var nspDAL = new nspSubmitDAL();
            var empDAL = new EmpServDAL();
            var ds = new DataSet();
            bool isNew = false;
            try
            {
                if (zo == null)
                {
                    isNew = true;
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                ds.Tables.Add(nspDAL.LoadNSPSubmit(zo, nspObj));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNew)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return ds;
        }
        #endregion

        #region get1stSatOff
        public string get1stSatOff(AccessToken accesstoken, nsp nspObj)
        {
            // Same open-if-null pattern. Returns the trimmed DATE of the last row found, or an
            // empty string when no row comes back.
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var ldal = new EmpcldDAL();

            string result = "";
            bool isNew = false;
            try
            {
                if (zo == null)
                {
                    isNew = true;
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }

                DataTable dt = ldal.get1stSatOff(nspObj, zo);
                // Every row overwrites result, so with several rows only the last one counts.
                foreach (DataRow dr in dt.Rows)
                    result = dr["DATE"].ToString().Trim();


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNew)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return result;
        }
        #endregion

        #region FORMULACATEGORY

        public DataSet FORMULACATEGORY(AccessToken accesstoken, nsp nspObj)
        {
            // Same open-if-null pattern with IsEncrypt; returns the week-workday category rows for
            // nspObj.
            DbToken zt = MiscBAL.initsqlserverDbToken(accesstoken);
            var ldal = new EmployeePaygroupDetailDAL();
            var ds = new DataSet();
            bool isNew = false;
            try
            {
                if (zo == null)
                {
                    isNew = true;
                    zo = new DbConnect();
                    zo.OpenConnection(zt);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }

                ds.Tables.Add(ldal.LoadWeekWorkDaysCategory(nspObj, zo));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNew)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return ds;
        }
        #endregion



    }
}
