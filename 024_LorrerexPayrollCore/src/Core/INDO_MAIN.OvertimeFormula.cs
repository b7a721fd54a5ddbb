/*
 * Works out an employee's overtime-related payroll lines and resets per-employee calculation state
 * in a payroll run. It reads and writes period transaction rows keyed by period, cycle, employee
 * code and trial flag. GetGlobalPayTrx_var resets the shared wage, rate and exchange-rate fields
 * and copies period settings from Init into fields the other methods read, such as HRSWORKPERYEAR
 * in ComputeOTMax and BASESALARY in GetGRPTotal. ComputeOTMax caps total overtime hours, cuts the
 * excess off the stored OT rows and records each cut's OT type and hours in TArrays, which
 * ComputeOTAllowance then prices into an OTALLW line. ComputeOTDEDUCT rewrites a percentage-based
 * 5018 line and keeps an OTDED line against a 7500 limit. Clear_AllwCode and the SetZero overloads
 * zero out allowance lines that are registered or carry a formula code.
 */
using System;
using System.Data;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_MAIN
    {
        /// <summary>
        /// Seeds the wage bases from the modified base salary. Non-CPF and union wages start at
        /// zero, while the MSO, CPF and CPF ordinary wages all start at the full amount. It then
        /// runs the group/NPL/OT calculation passes and finally the CPF transaction values.
        /// </summary>
        public void FormulaRoutine()
        {
            MODIFYBASESALARY = Basic.MODIFYBASESALARY;
            NONCPFWAGE = 0.00f;
            NUNIONWAGE = 0.00f;
            NMSOWAGE = MODIFYBASESALARY;
            NCPFWAGE = MODIFYBASESALARY;
            NCPFORDWAGE = MODIFYBASESALARY;
            // Cycles 1 to 5, M, E and S run the calculation twice, first with an empty argument
            // and then with "OTNPL". Every other cycle runs only the empty-argument pass.
            if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5" || CYCLE == "M" || CYCLE == "E" || CYCLE == "S")
            {
                ISCPF = false;
                ISCPF = true;
                CalGRPNPLOTMain("");
                CalGRPNPLOTMain("OTNPL");
            }
            else
            {
                ISCPF = true;
                
                CalGRPNPLOTMain("");
            }

            // Called last, after the wage fields are seeded and the passes have run, so it reads
            // whatever state those steps left on the shared fields.
            Cpf.CalculateEmpTrxValue("NO");
        }

        /// <summary>
        /// Writes two derived lines for the employee. First, if a misc record exists and a 5018
        /// line is present, it rewrites that line as a negative percentage of basic plus the NPL
        /// total. For example, NUMERIC1 of 10 with basic 3000 and _NTOTAL_NPL 200 gives -(3200 *
        /// 0.10) = -320. Second, when overtime is nonzero, it compares basic plus overtime against
        /// 7500 and either upserts or deletes the OTDED line.
        /// </summary>
        protected void ComputeOTDEDUCT()
        {
            // Stays 0 when the misc record or the BASIC line is missing, so the 7500 test below
            // then compares overtime alone.
            double SalaryAmount = 0f;
            _EMPMISC dtEMPMISC = new _EMPMISC(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW dtP_DTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _P_HTRX dtP_HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            _HTRX dtHTRX = new _HTRX(CONNECTIONS, TRANSACTIONS);
            Lib.Library lib = new Lib.Library();
            if (dtEMPMISC.LoadByKey(EMPCODE))
            {
                // The BASIC header transaction supplies the employee-side basic amount used by
                // both calculations in this method.
                if (dtP_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN)) SalaryAmount = dtP_HTRX.AMT_EE;
                else SalaryAmount = 0f;
                // Only an existing 5018 line is updated; none is created when it is absent.
                if (dtP_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, "5018", TRIAL_RAN))
                {
                    // The multiplier of 1 leaves the value unchanged; the product is rounded to
                    // two places before the sign is applied.
                    dtP_DTRXAW.AMT_EE = lib.FltRound(((SalaryAmount + _NTOTAL_NPL) * 1 * (dtEMPMISC.NUMERIC1 / 100)), 2);
                    // Forces a deduction sign whatever the sign of NUMERIC1 or the inputs, so 320
                    // and -320 both become -320.
                    dtP_DTRXAW.AMT_EE = Math.Abs(dtP_DTRXAW.AMT_EE) * -1;
                    dtP_DTRXAW.EMPCODE = dtP_DTRXAW.EMPCODE;
                    dtP_DTRXAW.PERIOD = dtP_DTRXAW.PERIOD;
                    dtP_DTRXAW.CYCLE = dtP_DTRXAW.CYCLE;
                    dtP_DTRXAW.PAYCODE = dtP_DTRXAW.PAYCODE;
                    dtP_DTRXAW.RATE = dtP_DTRXAW.RATE;
                    dtP_DTRXAW.FREQUENCY = dtP_DTRXAW.FREQUENCY;
                    dtP_DTRXAW.DESCR = dtP_DTRXAW.DESCR;
                    dtP_DTRXAW.NO = dtP_DTRXAW.NO;
                    // The stored trial flag is "T" or "F" taken from the TRIAL_RUN boolean, while
                    // TRIAL_RAN is the value used in the load keys.
                    if (TRIAL_RUN) dtP_DTRXAW.TRIAL_RUN = "T";
                    else dtP_DTRXAW.TRIAL_RUN = "F";
                    dtP_DTRXAW.ID = dtP_DTRXAW.ID;
                    // An empty line currency, or one equal to the employee's FCURR_CODE when both
                    // are trimmed, sets the rate to 1. Any other currency keeps the rate already
                    // on the line.
                    if (string.IsNullOrEmpty(dtP_DTRXAW.FCURR_CODE)) dtP_DTRXAW.EXCHANGE_RATE = 1;
                    else
                        if (FCURR_CODE.Trim() == dtP_DTRXAW.FCURR_CODE.Trim()) dtP_DTRXAW.EXCHANGE_RATE = 1;//INDONESIA
                        else dtP_DTRXAW.EXCHANGE_RATE = dtP_DTRXAW.EXCHANGE_RATE;
                    dtP_DTRXAW.CPFREFERENCE = _EMPLOYER_CPF_REF;
                    lib = new Lib.Library();
                    // INDONESIA amounts round to whole units with halves going away from zero, so
                    // -320.5 becomes -321. Other countries round to 8 places first, then to 2.
                    if (COUNTRY == "INDONESIA")
                    {
                        dtP_DTRXAW.AMT_EE = Math.Round(dtP_DTRXAW.AMT_EE, 0, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        dtP_DTRXAW.AMT_EE = lib.FltRound(lib.FltRound(dtP_DTRXAW.AMT_EE, 8), 2);
                    }
                    dtP_DTRXAW.Save(1);
                }
            }

            /*If Basic+OT > 7500, calculate OT Deduction*/
            if (_NTOTAL_OT == 0f) return;
            // Reached only with nonzero overtime. From here on the allowance-proration flag is set
            // whether or not a deduction results.
            ISPRORATEALLOWANCE = true;
            // Negative when basic plus overtime passes 7500. For example, basic 7000 and overtime
            // 800 give 7500 - 7800 = -300, which becomes the OTDED amount as it stands.
            double basicOT = 7500 - (SalaryAmount + _NTOTAL_OT);
            if (basicOT < 0f)
            {
                //Employee - OTDED
                if (!dtP_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, "OTDED", TRIAL_RAN))
                {
                    // AddNew creates the line when none exists. The pay code is set only on a new
                    // row; an existing row keeps its own.
                    dtP_DTRXAW.AddNew();
                    dtP_DTRXAW.PAYCODE = "OTDED";
                }
                else dtP_DTRXAW.ID = dtP_DTRXAW.ID;

                dtP_DTRXAW.EMPCODE = dtP_DTRXAW.EMPCODE;
                dtP_DTRXAW.PERIOD = dtP_DTRXAW.PERIOD;
                dtP_DTRXAW.CYCLE = dtP_DTRXAW.CYCLE;
                dtP_DTRXAW.PAYCODE = dtP_DTRXAW.PAYCODE;
                dtP_DTRXAW.RATE = dtP_DTRXAW.RATE;
                dtP_DTRXAW.FREQUENCY = dtP_DTRXAW.FREQUENCY;
                dtP_DTRXAW.DESCR = dtP_DTRXAW.DESCR;
                dtP_DTRXAW.NO = dtP_DTRXAW.NO;
                if (TRIAL_RUN) dtP_DTRXAW.TRIAL_RUN = "T";
                else dtP_DTRXAW.TRIAL_RUN = "F";
                // The negative shortfall itself is stored, so the line reduces pay by exactly the
                // amount above 7500.
                dtP_DTRXAW.AMT_EE = basicOT;
                if (string.IsNullOrEmpty(dtP_DTRXAW.FCURR_CODE)) dtP_DTRXAW.EXCHANGE_RATE = 1;
                else
                    if (FCURR_CODE.Trim() == dtP_DTRXAW.FCURR_CODE.Trim()) dtP_DTRXAW.EXCHANGE_RATE = 1;//INDONESIA
                    else dtP_DTRXAW.EXCHANGE_RATE = dtP_DTRXAW.EXCHANGE_RATE;
                dtP_DTRXAW.CPFREFERENCE = _EMPLOYER_CPF_REF;
                lib = new Lib.Library();
                if (COUNTRY == "INDONESIA")
                {
                    dtP_DTRXAW.AMT_EE = Math.Round(dtP_DTRXAW.AMT_EE, 0, MidpointRounding.AwayFromZero);
                }
                else
                {
                    dtP_DTRXAW.AMT_EE = lib.FltRound(lib.FltRound(dtP_DTRXAW.AMT_EE, 8), 2);
                }
                dtP_DTRXAW.Save(1);
            }
            else if (basicOT >= 0f)
            {
                /*If Basic + OT not more than 7500, Clear off OTDED */
                if (dtP_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, "OTDED", TRIAL_RAN))
                {
                    // When the total is back at or below 7500, any OTDED line left from an earlier
                    // calculation is deleted and saved. A rerun with lower overtime therefore
                    // leaves no OTDED line.
                    dtP_DTRXAW.ID = dtP_DTRXAW.ID;
                    dtP_DTRXAW.DeleteCurrentRow();
                    dtP_DTRXAW.Save(1);
                }
            }
        }

        /// <summary>
        /// Prices the overtime hours that ComputeOTMax cut and stored in TArrays. Each slot holds
        /// an OT type in column 0 and cut hours in column 1. The OT row for that type supplies the
        /// rate, and RATE times hours, rounded to 2 places, is summed. For example, slots at rate
        /// 20 for 3 hours and rate 25 for 2 hours give 60 + 50 = 110, which is written to the
        /// OTALLW line.
        /// </summary>
        protected void ComputeOTAllowance()
        {
            int i = 0;
            double AmtUnit = 0f;

            _P_DTRXOT dtP_DTRXOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW dtP_DTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            Lib.Library lib = new Lib.Library();

            // Scans at most 16 slots, matching the 16-by-2 array ComputeOTMax allocates. It stops
            // at the first slot whose OT type is 0, so a slot recorded with a non-numeric OT type
            // ends the scan there.
            for (i = 0; i <= 15; i++)
            {
                // A null TArrays, as before ComputeOTMax has run, ends the loop at once and no
                // line is written.
                if (TArrays == null || TArrays[i, 0] == 0f)
                {
                    break;
                }
                try
                {
                    // Convert.ToInt32 turns the stored OT type into the integer key by rounding to
                    // the nearest whole number. When no OT row has that key, the slot adds
                    // nothing.
                    if (dtP_DTRXOT.LoadByKey(PERIOD, CYCLE, EMPCODE, Convert.ToInt32(TArrays[i, 0]), TRIAL_RAN))
                        AmtUnit += lib.FltRound(dtP_DTRXOT.RATE * TArrays[i, 1], 2);
                }
                catch (Exception ex)
                {
                    // Any conversion or load failure is rethrown as a new exception with a fixed
                    // prefix plus the inner message. The original exception is not attached as
                    // InnerException.
                    throw new Exception("TArrays[No, 0] variable data error. Payrollmain.cs(ln:8952). " + ex.Message);
                }
            }

            // A zero total leaves any existing OTALLW line untouched rather than clearing it.
            if (AmtUnit != 0f)
            {
                if (!dtP_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, "OTALLW", TRIAL_RAN))
                {
                    dtP_DTRXAW.AddNew();
                    dtP_DTRXAW.PAYCODE = "OTALLW";
                }
                else dtP_DTRXAW.ID = dtP_DTRXAW.ID;

                dtP_DTRXAW.EMPCODE = dtP_DTRXAW.EMPCODE;
                dtP_DTRXAW.PERIOD = dtP_DTRXAW.PERIOD;
                dtP_DTRXAW.CYCLE = dtP_DTRXAW.CYCLE;
                dtP_DTRXAW.PAYCODE = dtP_DTRXAW.PAYCODE;
                dtP_DTRXAW.RATE = dtP_DTRXAW.RATE;
                dtP_DTRXAW.FREQUENCY = dtP_DTRXAW.FREQUENCY;
                dtP_DTRXAW.DESCR = dtP_DTRXAW.DESCR;
                dtP_DTRXAW.NO = dtP_DTRXAW.NO;
                // Unlike the 5018 and OTDED lines, this line is stamped with the current batch
                // group.
                dtP_DTRXAW.BATCH_GROUP = _BATCH_GROUP;
                if (TRIAL_RUN) dtP_DTRXAW.TRIAL_RUN = "T";
                else dtP_DTRXAW.TRIAL_RUN = "F";
                dtP_DTRXAW.AMT_EE = AmtUnit;
                if (string.IsNullOrEmpty(dtP_DTRXAW.FCURR_CODE)) dtP_DTRXAW.EXCHANGE_RATE = 1;
                else
                    if (FCURR_CODE.Trim() == dtP_DTRXAW.FCURR_CODE.Trim()) dtP_DTRXAW.EXCHANGE_RATE = 1;//INDONESIA
                    else dtP_DTRXAW.EXCHANGE_RATE = dtP_DTRXAW.EXCHANGE_RATE;
                dtP_DTRXAW.CPFREFERENCE = _EMPLOYER_CPF_REF;
                lib = new Lib.Library();
                if (COUNTRY == "INDONESIA")
                {
                    dtP_DTRXAW.AMT_EE = Math.Round(dtP_DTRXAW.AMT_EE, 0, MidpointRounding.AwayFromZero);
                }
                else
                {
                    dtP_DTRXAW.AMT_EE = lib.FltRound(lib.FltRound(dtP_DTRXAW.AMT_EE, 8), 2);
                }
                dtP_DTRXAW.Save(1);
            }
        }

        /// <summary>
        /// Sets the employee-side amount to 0 on the line loaded for one pay code in the current
        /// period, cycle and trial set. It restamps the batch group, pay code and trial flag, then
        /// saves with mode 8. It uses its own data object, so callers walking their own row set
        /// keep their cursor position.
        /// </summary>
        protected void SetZero(string sCODE)
        {
            _P_DTRXAW dtP_DTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            if (dtP_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, sCODE, TRIAL_RAN))
            {
                for (int i = 0; i < dtP_DTRXAW.RowCount; i++)
                {
                    dtP_DTRXAW.AMT_EE = 0;
                    dtP_DTRXAW.EMPCODE = dtP_DTRXAW.EMPCODE;
                    dtP_DTRXAW.PERIOD = dtP_DTRXAW.PERIOD;
                    dtP_DTRXAW.CYCLE = dtP_DTRXAW.CYCLE;
                    dtP_DTRXAW.BATCH_GROUP = _BATCH_GROUP;
                    dtP_DTRXAW.PAYCODE = sCODE;
                    if (TRIAL_RUN) dtP_DTRXAW.TRIAL_RUN = "T";
                    else dtP_DTRXAW.TRIAL_RUN = "F";
                    dtP_DTRXAW.Save(8);
                }
            }
        }

        /// <summary>
        /// Averages the employee's group allowance plus average shift amounts over up to six prior
        /// months, then adds the base salary. The month count is the number of months from hire to
        /// the payroll month, capped at 6. The loop then steps back count minus 1 months to build
        /// the earliest period to load. Results land in NGRP_AMOUNT, with BASESALARY added, and
        /// NPREVGRP_AMOUNT, with BASEPREVIOUSSALARY added.
        /// </summary>
        protected double GetGRPTotal()
        {
            string strPeriod;
            int WMonth, WYear;
            int WKDMonth, WKDYear, WKDDate, WMonths;
            _YTDEMPL dtYTDEMPL = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            WKDYear = HIRED_DATE.Year;
            WKDMonth = HIRED_DATE.Month;
            WKDDate = HIRED_DATE.Day;
            // Whole-month difference that ignores the hire day. Hired in month 11 of the year
            // before a payroll month 3 gives (12 + 3) - 11 = 4.
            WMonths = ((NYEAR * 12) + NMONTH) - ((WKDYear * 12) + WKDMonth);
            // Caps the window at 6 months; a shorter service keeps its own count.
            if (WMonths < 6) WMonths = WMonths;
            else WMonths = 6;

            WMonth = NMONTH;
            WYear = NYEAR;
            strPeriod = PERIOD;

            // Runs WMonths - 1 times. With payroll month 2 and a count of 6, it visits months 1,
            // 12 (the year rolls back), 11, 10 and 9, ending on the previous year followed by
            // "09". A count of 0 or 1 skips the loop, and the start period stays PERIOD.
            for (int i = WMonths; i > 1; i--)
            {
                WMonth--;
                if (WMonth == 0)
                {
                    WYear--;
                    WMonth = 12;
                    strPeriod = (WYear).ToString();
                }
                else strPeriod = (WYear).ToString();
                // Pads the month to two digits, so the string has the year-then-month layout that
                // is parsed and compared as an integer below.
                strPeriod = strPeriod + ((WMonth).ToString()).PadLeft(2, '0');
            }
            NPREVGRP_AMOUNT = 0;
            NGRP_AMOUNT = 0;
            if (dtYTDEMPL != null && dtYTDEMPL.RowCount > 0) dtYTDEMPL.ClearDataSet();
            // The sum takes loaded rows in order while their period is numerically before PERIOD
            // and stops at the first row that is not. It therefore relies on the rows arriving in
            // ascending period order.
            if (dtYTDEMPL.LoadNearest(EMPCODE, strPeriod, null))
            {
                dtYTDEMPL.Rewind();
                for (int i = 0; i < dtYTDEMPL.RowCount; i++)
                {
                    if (int.Parse(dtYTDEMPL.PERIOD) < int.Parse(PERIOD))
                    {
                        NGRP_AMOUNT = NGRP_AMOUNT + dtYTDEMPL.GRP_ALLOWANCE + dtYTDEMPL.GRP_AVG_SHIFT;
                    }
                    else break;
                    dtYTDEMPL.MoveNext();
                }

            }
            // Divides by the capped month count regardless of how many rows were summed, so 900
            // summed with a count of 6 gives 150. A count of 0 skips the division and keeps the
            // raw sum.
            if (WMonths != 0)
            {
                NGRP_AMOUNT = lib.FltRound((NGRP_AMOUNT / WMonths), 2);
            }
            // Both totals use the same averaged amount; only the salary added to it differs.
            NPREVGRP_AMOUNT = NGRP_AMOUNT + BASEPREVIOUSSALARY;
            NGRP_AMOUNT = NGRP_AMOUNT + BASESALARY;
            return NGRP_AMOUNT;
        }

        /// <summary>
        /// Resets per-employee state for a pay run from the given row. Exchange rates, proration
        /// and wage accumulators go back to their defaults. Init is initialized for the employee's
        /// profile, and its period dates and work-hour settings are copied to shared fields. Base
        /// salaries, the month count and last-period NPL and absence rates are then loaded. A
        /// missing exchange rate is appended to ErrMsg, and the run continues with a rate of 1.
        /// </summary>
        public void GetGlobalPayTrx_var(DataRow dr)
        {
            ISSHOWMESSAGE = true;
            NEXRATE = 1;
            NEXRATE_LOCAL = 1;

            NPRORATE_CPFOW_FACTOR = 1;

            NSINDA_WAGE = 0;
            NINCREMENT = 0;
            WORKDAYFIRSTHALF = 0;
            WORKDAYSECONDHALF = 0;
            NINSNPLDAY = 0;

            _EXRATE dtEXRATE = new _EXRATE(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAS dtP_DTRXAS = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
            _P_DTRXNH dtP_DTRXNH = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
            _P_DTRXND dtP_DTRXND = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);
            //29/05/2013 - Include Multi Currency
            if (IS_MULTI_CURRENCY.Trim() == "MULTI")
            {
                // Multi-currency lookups need a local currency code; without one, both rates stay
                // at 1.
                if (LOCAL_CURR_CODE.Trim() != string.Empty)
                {
                    dtEXRATE.ClearDataSet();
                    // NEXRATE comes from the local-to-foreign entry for this period, and the
                    // reverse pair below fills NEXRATE_LOCAL. Each direction is looked up on its
                    // own rather than derived as an inverse.
                    if (dtEXRATE.LoadByKey(LOCAL_CURR_CODE, FCURR_CODE, PERIOD))
                    {
                        NEXRATE = dtEXRATE.EX_RATE;
                    }
                    else
                    {
                        // The missing rate is reported, not thrown, and NEXRATE keeps the 1 set
                        // above.
                        ErrMsg.Add("EMPLOYEE# " + EMPCODE + " CURRENCY CODE " + FCURR_CODE + " UNABLE TO LOCATE EXCHANGE RATE !");
                    }

                    dtEXRATE.ClearDataSet();

                    if (dtEXRATE.LoadByKey(FCURR_CODE, LOCAL_CURR_CODE, PERIOD))
                    {
                        NEXRATE_LOCAL = dtEXRATE.EX_RATE;
                    }
                    else
                    {
                        ErrMsg.Add("EMPLOYEE# " + EMPCODE + " CURRENCY CODE " + LOCAL_CURR_CODE + " UNABLE TO LOCATE EXCHANGE RATE !");
                    }

                    dtEXRATE = null;
                }
            }
            // Set before InitializeAll runs. The period and work-hour fields below are read from
            // Init only after that call and Assign have completed.
            Init.PROFILECODE = _PROFILECODE;
            Init.InitializeAll(false, dr);
            Assign();
            PERIODSTARTDATE = Init.PERIODSTARTDATE;
            PERIODMIDDATE = Init.PERIODMIDDATE;
            PERIODENDDATE = Init.PERIODENDDATE;
            LASTPERIOD = Init.LASTPERIOD;
            LASTMTHNDAYS = Init.LASTMTHNDAYS;
            HRSWORKPERDAY = Init.HRSWORKPERDAY;
            HRS_WORK_PERYEAR = Init.HRS_WORK_PERYEAR;
            // The underscored and plain names receive the same Init values, so code reading either
            // spelling sees the same hours and days.
            HRSWORKPERYEAR = Init.HRS_WORK_PERYEAR;
            DAY_WORK_PERWEEK = Init.DAY_WORK_PERWEEK;
            DAYSWORKPERWEEK = Init.DAY_WORK_PERWEEK;
            IS_FWL_CONVERT_PR = false;

            // Zeroing these accumulators on each call keeps values from a previous call from
            // leaking into this employee's figures.
            CURRENTDAILYRATE = 0;
            PREVIOUSDAILYRATE = 0;
            ALLOWANCESUBNPL = 0;
            ALLOWANCESUBGRP = 0;
            CURRENTHOURLYRATE = 0;
            PREVIOUSHOURLYRATE = 0;
            CPFWAGE = 0;
            CPFAWWAGE = 0;
            CPFORDWAGE = 0;
            NCPFWAGE = 0;
            NONCPFWAGE = 0;
            NCPFORDWAGE = 0;
            EMPLOYERCPFPAY = 0;
            EMPLOYEECPFPAY = 0;
            NCPFAWWAGE = 0;
            INCLUDEVOLUNTORY = "Y";
            DAILYRATE = 0;
            HOURLYRATE = 0;
            MVP9397 = false;
            MVP2000 = false;
            NACTSALARY = 0;
            BASEOTPREVIOUSSALARY = 0;
            NCPFAWCAP = 0;

            //To get Previous Salary (for L_NPL used currently)
            if (CODE1.Trim() == "R")
                BASEOTPREVIOUSSALARY = Basic.GetBasicSalaryFromCareer("LMTH");

            // The previous salary comes from the "OLD" career entry, except under the L_NPL
            // customisation, which uses "LMTH". The current salary always comes from "NEW".
            BASEPREVIOUSSALARY = Basic.GetBasicSalaryFromCareer("OLD");
            if (CUSTOMID == "L_NPL")
                BASEPREVIOUSSALARY = Basic.GetBasicSalaryFromCareer("LMTH");

            BASESALARY = Basic.GetBasicSalaryFromCareer("NEW");
            HRSWORKPERYEAR = HRS_WORK_PERYEAR;
            try
            {
                // NWKMONTH defaults to 12. FUND_INITIAL overrides it when it parses as an integer;
                // a blank, unparseable or zero value all end at 12.
                NWKMONTH = 12;
                if (FUND_INITIAL.Trim() != "")
                {
                    try
                    {
                        NWKMONTH = int.Parse(FUND_INITIAL);
                    }
                    catch { NWKMONTH = 0; }
                }
                if (NWKMONTH == 0) NWKMONTH = 12;
            }
            catch
            {
            }
            NMONTHPERYEAR = 12;

            //Round off DAILYRATE + HOURLYRATE
            DAILYRATE = Math.Round(DAILYRATE, 0, MidpointRounding.AwayFromZero);
            HOURLYRATE = Math.Round(HOURLYRATE, 0, MidpointRounding.AwayFromZero);
            // The last-period NPL and absence rates start at 0 and are filled only for cycles E
            // and M.
            NLNPLRATE = 0;
            NLABSRATE = 0;
            NLNPLHRRATE = 0;
            Com.GetDecimal("");

            //Get LNPLRATE & LNPLHRRATE from HTRX
            if (CYCLE == "E" || CYCLE == "M")
            {
                // These loads use LASTPERIOD, so they carry the previous period's rates for
                // absence, NPL hours and NPL days. Each rate stays 0 when its row is missing.
                if (dtP_DTRXAS.LoadByKey(LASTPERIOD, CYCLE, EMPCODE, "Absent-C")) NLABSRATE = dtP_DTRXAS.RATE;
                if (dtP_DTRXNH.LoadByKey(LASTPERIOD, CYCLE, EMPCODE, "NPL Hr-C", TRIAL_RAN)) NLNPLHRRATE = dtP_DTRXNH.RATE;
                if (dtP_DTRXND.LoadByKey(LASTPERIOD, CYCLE, EMPCODE, "NPL Day-C", TRIAL_RAN)) NLNPLRATE = dtP_DTRXND.RATE;
                // L_NPL discards the loaded rates and leaves all three at 0.
                if (CUSTOMID == "L_NPL")
                {
                    NLNPLRATE = 0;
                    NLABSRATE = 0;
                    NLNPLHRRATE = 0;
                }
            }
            NGRP_AMOUNT = 0;

            // Only VDL employees whose job grade starts with PE or PF get the group total. Its
            // return value is ignored, and the result is read through NGRP_AMOUNT and
            // NPREVGRP_AMOUNT. JOB_GRADE_CODE needs at least two characters here, because
            // Substring(0,2) throws on shorter strings.
            if (CUSTOMID == "VDL")
            {
                if (JOB_GRADE_CODE.Substring(0,2) == "PE" || JOB_GRADE_CODE.Substring(0,2) == "PF")
                    GetGRPTotal();
            }

        } //GetGlobalPayTrx_var

        /// <summary>
        /// Zeroes the employee-side amount on the period's allowance line loaded without a pay-code
        /// filter. It stamps the batch group, trial flag and CPF reference, then saves with mode 9.
        /// The pay-code overload instead uses mode 8 and also sets the pay code.
        /// </summary>
        protected void SetZero()
        {
            _P_DTRXAW dtP_DTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            if (dtP_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                for (int i = 0; i < dtP_DTRXAW.RowCount; i++)
                {
                    dtP_DTRXAW.AMT_EE = 0;
                    dtP_DTRXAW.EMPCODE = dtP_DTRXAW.EMPCODE;
                    dtP_DTRXAW.PERIOD = dtP_DTRXAW.PERIOD;
                    dtP_DTRXAW.CYCLE = dtP_DTRXAW.CYCLE;
                    dtP_DTRXAW.BATCH_GROUP = _BATCH_GROUP;
                    if (TRIAL_RUN) dtP_DTRXAW.TRIAL_RUN = "T";
                    else dtP_DTRXAW.TRIAL_RUN = "F";
                    //04/09/2010 - Using Batch Group - To differentiate between normal and off-cycle Payment
                    dtP_DTRXAW.CPFREFERENCE = _EMPLOYER_CPF_REF;
                    dtP_DTRXAW.Save(9);
                }
        }

        /// <summary>
        /// Walks the employee's allowance lines for the period and zeroes those that are calculated
        /// elsewhere. That covers UNION when _NK_NO is "T", ADJU under audit, and any code that is
        /// registered as an allowance or whose allowance master for the period's year has a formula
        /// code. Under audit it then rewrites the ADJU line from the employee's adjustment entry,
        /// and it zeroes matching fund-code lines. Returns true when at least one registered or
        /// formula allowance was zeroed; the UNION and ADJU cases alone do not set it.
        /// </summary>
        protected Boolean Clear_AllwCode()
        {
            string strCODE1, strCODE2;
            bool bDelAllw = false;
            _P_DTRXAW dtP_DTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            Lorrerex.eSolution.ePayroll.DAL.AdvanceDAL Advance = new Lorrerex.eSolution.ePayroll.DAL.AdvanceDAL();
            _ALLOWNCE dtALLOWNCE = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            _EMP_ALW dtEMP_ALW = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            // The wrapper carries the current connection and transaction, so the allowance count
            // query runs on the same transaction as the row loads.
            DbUtil.DbConnect tempDbConn = new DbUtil.DbConnect();
            tempDbConn.dbConn = CONNECTIONS;
            tempDbConn.dbTrans = TRANSACTIONS;
            if (dtP_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                dtP_DTRXAW.Rewind();
                for (int i = 0; i < dtP_DTRXAW.RowCount; i++)
                {
                    // SetZero uses its own data object, so zeroing here does not move this loop's
                    // cursor.
                    if (_NK_NO == "T" && dtP_DTRXAW.PAYCODE.Trim() == "UNION")
                        SetZero("UNION");
                    else if (dtP_DTRXAW.PAYCODE.Trim() == "ADJU" && _AUDIT == "T")
                        SetZero("ADJU");

                    //To Check if Allowance Code exists in Allowance Registration Table
                    Lorrerex.eSolution.ePayroll.BO.Allowance boAllowance = new Lorrerex.eSolution.ePayroll.BO.Allowance();
                    boAllowance.Code = dtP_DTRXAW.PAYCODE.Trim();
                    // A registered code is zeroed without checking the master. The master is
                    // looked up only for unregistered codes, keyed by code and the first four
                    // characters of PERIOD.
                    if (Advance.AllowanceCodeCount(boAllowance, tempDbConn) > 0)
                    {
                        bDelAllw = true;
                        SetZero(dtP_DTRXAW.PAYCODE.Trim());
                    }
                    else if (dtALLOWNCE.LoadByKey(dtP_DTRXAW.PAYCODE.Trim(), PERIOD.Substring(0, 4)))
                        if (dtALLOWNCE.FORMULA_CODE != null && dtALLOWNCE.FORMULA_CODE.Trim() != "")
                        {
                            bDelAllw = true;
                            SetZero(dtP_DTRXAW.PAYCODE.Trim());
                        }

                    dtP_DTRXAW.MoveNext();
                }
            }

            if (_AUDIT == "T")
            {
                // When the employee has an ADJU entry for NMONTH and NYEAR, it overwrites the ADJU
                // line, which is created if missing, with the entry's amount rounded to 2 places.
                if (dtEMP_ALW.LoadByKey(EMPCODE, "ADJU", NMONTH, NYEAR))
                {
                    // Clearing here discards the row set the loop above walked, so after this
                    // block dtP_DTRXAW holds only the ADJU line.
                    if (dtP_DTRXAW != null && dtP_DTRXAW.RowCount > 0) dtP_DTRXAW.ClearDataSet();
                    if (!dtP_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, "ADJU", TRIAL_RAN)) dtP_DTRXAW.AddNew();
                    else dtP_DTRXAW.ID = dtP_DTRXAW.ID;
                    dtP_DTRXAW.NO = dtP_DTRXAW.NO;
                    dtP_DTRXAW.RATE = dtP_DTRXAW.RATE;
                    dtP_DTRXAW.DESCR = dtP_DTRXAW.DESCR;
                    dtP_DTRXAW.FREQUENCY = dtP_DTRXAW.FREQUENCY;
                    dtP_DTRXAW.EMPCODE = EMPCODE;
                    dtP_DTRXAW.PERIOD = PERIOD;
                    dtP_DTRXAW.CYCLE = CYCLE;
                    dtP_DTRXAW.AMT_EE = lib.FltRound(dtEMP_ALW.AMT, 2);
                    dtP_DTRXAW.PAYCODE = "ADJU";
                    dtP_DTRXAW.BATCH_GROUP = _BATCH_GROUP;

                    if (TRIAL_RUN) dtP_DTRXAW.TRIAL_RUN = "T";
                    else dtP_DTRXAW.TRIAL_RUN = "F";
                    //04/09/2010 - Using Batch Group - To differentiate between normal and off-cycle Payment
                    if (string.IsNullOrEmpty(dtP_DTRXAW.FCURR_CODE)) dtP_DTRXAW.EXCHANGE_RATE = 1;
                    else
                        if (FCURR_CODE.Trim() == dtP_DTRXAW.FCURR_CODE.Trim()) dtP_DTRXAW.EXCHANGE_RATE = 1;//INDONESIA
                        else dtP_DTRXAW.EXCHANGE_RATE = dtP_DTRXAW.EXCHANGE_RATE;
                    dtP_DTRXAW.CPFREFERENCE = _EMPLOYER_CPF_REF;
                    dtP_DTRXAW.Save(1);
                }
            }

            // Runs only when an allowance was zeroed and at least one refund fund code is set.
            if (bDelAllw && (_RFUND_CODE1 != "" || _RFUND_CODE2 != ""))
            {

                strCODE1 = _RFUND_CODE1;
                strCODE2 = _RFUND_CODE2;
                // The loop walks whatever dtP_DTRXAW holds now: all the employee's lines, or only
                // the ADJU line when the audit block reloaded it.
                if (dtP_DTRXAW != null && dtP_DTRXAW.RowCount > 0) dtP_DTRXAW.Rewind();
                for (int i = 0; i < dtP_DTRXAW.RowCount; i++)
                {
                    // A line is zeroed only if its code equals a configured fund code and is one
                    // of MOSQ, SINDA, CDAC or EUCF. The comparison uses the untrimmed code.
                    if (dtP_DTRXAW.PAYCODE == strCODE1 && (dtP_DTRXAW.PAYCODE == "MOSQ" || dtP_DTRXAW.PAYCODE == "SINDA" || dtP_DTRXAW.PAYCODE == "CDAC" || dtP_DTRXAW.PAYCODE == "EUCF"))
                        SetZero(dtP_DTRXAW.PAYCODE.Trim());

                    if (dtP_DTRXAW.PAYCODE == strCODE2 && (dtP_DTRXAW.PAYCODE == "MOSQ" || dtP_DTRXAW.PAYCODE == "SINDA" || dtP_DTRXAW.PAYCODE == "CDAC" || dtP_DTRXAW.PAYCODE == "EUCF"))
                        SetZero(dtP_DTRXAW.PAYCODE.Trim());
                    dtP_DTRXAW.MoveNext();
                }
            }

            return bDelAllw;
        }

        /// <summary>
        /// Caps the employee's total overtime hours for the period at NMAXHOUR and cuts the excess
        /// off the stored OT rows in their loaded order. Each row cut, fully or partly, gets a
        /// TArrays slot holding its OT type and the hours removed. Example: cap 72, 10 hours from
        /// OtherOTHRS and rows of 5 and 70 hours give 85, an excess of 13. The 5-hour row drops to
        /// 0 (slot 0: 5 hours) and the 70-hour row drops to 62 (slot 1: 8 hours).
        /// </summary>
        protected void ComputeOTMax()
        {
            int i = 0;
            double OT_TOTAL = 0f, otherOthrs = 0f;

            _P_DTRXOT dtP_DTRXOT;
            // Under OTCAPPING any existing OTDED line is deleted first, so no OTDED line written
            // by ComputeOTDEDUCT remains alongside the hour cap.
            if (CUSTOMID1 == "OTCAPPING")
            {
                _P_DTRXAW dtP_DTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                if (dtP_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, "OTDED", TRIAL_RAN))
                {
                    dtP_DTRXAW.ID = dtP_DTRXAW.ID;
                    dtP_DTRXAW.DeleteCurrentRow();
                    dtP_DTRXAW.Save(0);
                }
            }

            // A fresh array on each call means slots from an earlier call never reach
            // ComputeOTAllowance.
            TArrays = new double[16, 2];

            for (i = 0; i <= 15; i++)
            {
                TArrays[i, 0] = 0f;
                TArrays[i, 1] = 0f;
            }

            //OT CAPPING
            NMAXHOUR = OT_HRS_CEILING;
            // OTCAPPING replaces the configured ceiling with 72 hours only when the yearly work
            // hours are exactly 1976.
            if (CUSTOMID1 == "OTCAPPING")
            {
                if (HRSWORKPERYEAR == 1976)
                    NMAXHOUR = 72;
            }

            // The total starts from OtherOTHRS and adds the FREQUENCY of every OT row loaded for
            // this cycle. Hours from OtherOTHRS count toward the cap but are never cut.
            otherOthrs = OtherOTHRS();
            OT_TOTAL = otherOthrs;
            dtP_DTRXOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            if (dtP_DTRXOT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                for (i = 0; i < dtP_DTRXOT.RowCount; i++)
                {
                    OT_TOTAL = OT_TOTAL + dtP_DTRXOT.FREQUENCY;
                    dtP_DTRXOT.MoveNext();
                }
            }

            // i is the TArrays slot index used by both branches below.
            i = 0;
            // At or under the cap nothing is changed, and TArrays stays all zero.
            if (OT_TOTAL > NMAXHOUR)
            {
                // OT_TOTAL now holds the excess hours still to remove.
                OT_TOTAL = OT_TOTAL - NMAXHOUR;
                if (CUSTOMID1 == "OTCAPPING")
                {
                    if (dtP_DTRXOT != null && dtP_DTRXOT.RowCount > 0)
                    {
                        // Rewind is needed because the summing loop above left the cursor past the
                        // last row.
                        dtP_DTRXOT.Rewind();
                        for (int j = 0; j < dtP_DTRXOT.RowCount; j++)
                        {
                            dtP_DTRXOT.PERIOD = dtP_DTRXOT.PERIOD;
                            dtP_DTRXOT.CYCLE = dtP_DTRXOT.CYCLE;
                            dtP_DTRXOT.EMPCODE = dtP_DTRXOT.EMPCODE;
                            dtP_DTRXOT.PAYCODE = dtP_DTRXOT.PAYCODE;
                            dtP_DTRXOT.AMT_EE = dtP_DTRXOT.AMT_EE;
                            dtP_DTRXOT.RATE = dtP_DTRXOT.RATE;
                            dtP_DTRXOT.DESCR = dtP_DTRXOT.DESCR;
                            dtP_DTRXOT.FACTOR = dtP_DTRXOT.FACTOR;
                            dtP_DTRXOT.OT_TYPE = dtP_DTRXOT.OT_TYPE;
                            dtP_DTRXOT.NO = dtP_DTRXOT.NO;
                            dtP_DTRXOT.ID = dtP_DTRXOT.ID;
                            dtP_DTRXOT.BATCH_GROUP = _BATCH_GROUP;
                            if (TRIAL_RUN) dtP_DTRXOT.TRIAL_RUN = "T";
                            else dtP_DTRXOT.TRIAL_RUN = "F";
                            //RATE cannot be zero in SINGAPORE Office
                            if (FCURR_CODE == "SGD" && dtP_DTRXOT.RATE == 0) dtP_DTRXOT.RATE = 1;
                            // Rows with no hours are skipped and take no slot.
                            if (dtP_DTRXOT.FREQUENCY == 0)
                            {
                                dtP_DTRXOT.MoveNext();
                            }
                            else
                            {
                                // The excess is used up, so the walk ends.
                                if (OT_TOTAL == 0)
                                {
                                    break;
                                }
                                else if (dtP_DTRXOT.FREQUENCY - OT_TOTAL >= 0)
                                {
                                    // This row covers the rest of the excess. Its slot records the
                                    // remaining excess, the row keeps FREQUENCY minus that amount,
                                    // and the walk stops.
                                    Lib.Library otLib = new Lib.Library();
                                    // The index moves to the next slot only if the current one
                                    // already holds hours. For the first cut, slot 0 is still
                                    // empty and is used.
                                    if (TArrays[i, 1] != 0) i = i + 1;
                                    TArrays[i, 1] = OT_TOTAL;
                                    // A non-numeric OT type is recorded as 0, which
                                    // ComputeOTAllowance treats as the end of the slots.
                                    if (otLib.isNumeric(dtP_DTRXOT.OT_TYPE, System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            TArrays[i, 0] = Convert.ToDouble(dtP_DTRXOT.OT_TYPE);
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("P_HTRX.OT_TYPE variable data error. Payrollmain.cs(ln:9466). " + ex.Message);
                                        }
                                    }
                                    else TArrays[i, 0] = 0;

                                    //EMPLOYEE
                                    dtP_DTRXOT.FREQUENCY = dtP_DTRXOT.FREQUENCY - OT_TOTAL;
                                    dtP_DTRXOT.Save(1);
                                    break;
                                }
                                else
                                {
                                    Lib.Library otLib = new Lib.Library();
                                    // The slot index moves past a slot already used before this
                                    // row is recorded, so the slots fill from the first one.
                                    // Sixteen slots allow at most 16 trimmed rows before the index
                                    // leaves the array.
                                    if (TArrays[i, 1] != 0) i = i + 1;
                                    // The whole row is cut: all its hours go into the slot, the
                                    // excess shrinks by that much, and the row is saved with 0
                                    // hours.
                                    TArrays[i, 1] = dtP_DTRXOT.FREQUENCY;
                                    if (otLib.isNumeric(dtP_DTRXOT.OT_TYPE, System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            TArrays[i, 0] = Convert.ToDouble(dtP_DTRXOT.OT_TYPE);
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("P_HTRX.OT_TYPE variable data error. Payrollmain.cs(ln:9488). " + ex.Message);
                                        }
                                    }
                                    else TArrays[i, 0] = 0;

                                    OT_TOTAL = OT_TOTAL - dtP_DTRXOT.FREQUENCY;
                                    //EMPLOYEE
                                    dtP_DTRXOT.FREQUENCY = 0;
                                    dtP_DTRXOT.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                    dtP_DTRXOT.Save(1);
                                    dtP_DTRXOT.MoveNext();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Same walk as the OTCAPPING branch, except that a zero RATE is left as it is
                    // and the partly cut row also gets the CPF reference.
                    if (dtP_DTRXOT != null && dtP_DTRXOT.RowCount > 0)
                    {
                        dtP_DTRXOT.Rewind();
                        for (int j = 0; j < dtP_DTRXOT.RowCount; j++)
                        {
                            dtP_DTRXOT.PERIOD = dtP_DTRXOT.PERIOD;
                            dtP_DTRXOT.CYCLE = dtP_DTRXOT.CYCLE;
                            dtP_DTRXOT.EMPCODE = dtP_DTRXOT.EMPCODE;
                            dtP_DTRXOT.PAYCODE = dtP_DTRXOT.PAYCODE;
                            dtP_DTRXOT.AMT_EE = dtP_DTRXOT.AMT_EE;
                            dtP_DTRXOT.RATE = dtP_DTRXOT.RATE;
                            dtP_DTRXOT.DESCR = dtP_DTRXOT.DESCR;
                            dtP_DTRXOT.FACTOR = dtP_DTRXOT.FACTOR;
                            dtP_DTRXOT.OT_TYPE = dtP_DTRXOT.OT_TYPE;
                            dtP_DTRXOT.NO = dtP_DTRXOT.NO;
                            dtP_DTRXOT.ID = dtP_DTRXOT.ID;
                            dtP_DTRXOT.BATCH_GROUP = _BATCH_GROUP;
                            if (TRIAL_RUN) dtP_DTRXOT.TRIAL_RUN = "T";
                            else dtP_DTRXOT.TRIAL_RUN = "F";
                            if (dtP_DTRXOT.FREQUENCY == 0)
                            {
                                dtP_DTRXOT.MoveNext();
                            }
                            else
                            {
                                if (OT_TOTAL == 0)
                                {
                                    break;
                                }
                                else if (dtP_DTRXOT.FREQUENCY - OT_TOTAL >= 0)
                                {
                                    // Same slot rule as above: the index advances only past a slot
                                    // that already holds hours.
                                    if (TArrays[i, 1] != 0) i = i + 1;
                                    TArrays[i, 1] = OT_TOTAL;
                                    if (lib.isNumeric(dtP_DTRXOT.OT_TYPE, System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            TArrays[i, 0] = Convert.ToDouble(dtP_DTRXOT.OT_TYPE);
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("P_HTRX.OT_TYPE variable data error. Payrollmain.cs(ln:9546). " + ex.Message);
                                        }
                                    }
                                    else TArrays[i, 0] = 0;

                                    //EMPLOYEE
                                    dtP_DTRXOT.FREQUENCY = dtP_DTRXOT.FREQUENCY - OT_TOTAL;
                                    dtP_DTRXOT.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                    dtP_DTRXOT.Save(1);
                                    break;
                                }
                                else
                                {
                                    if (TArrays[i, 1] != 0) i = i + 1;
                                    TArrays[i, 1] = dtP_DTRXOT.FREQUENCY;
                                    if (lib.isNumeric(dtP_DTRXOT.OT_TYPE, System.Globalization.NumberStyles.Float))
                                    {
                                        try
                                        {
                                            TArrays[i, 0] = Convert.ToDouble(dtP_DTRXOT.OT_TYPE);
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("P_HTRX.OT_TYPE variable data error. Payrollmain.cs(ln:9568). " + ex.Message);
                                        }
                                    }
                                    else TArrays[i, 0] = 0;

                                    OT_TOTAL = OT_TOTAL - dtP_DTRXOT.FREQUENCY;

                                    //EMPLOYEE
                                    dtP_DTRXOT.FREQUENCY = 0;
                                    dtP_DTRXOT.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                    dtP_DTRXOT.Save(1);
                                    dtP_DTRXOT.MoveNext();
                                }
                            }
                        }
                    }
                }
            }
        }//ComputeOTMax

        /// <summary>
        /// Returns the FREQUENCY of the row that LoadByFreqNotCycle leaves current, or 0 when
        /// nothing loads. Only that single value is read; the rows are not summed.
        /// </summary>
        protected double OtherOTHRS()
        {
            double rval = 0f;
            _P_DTRXOT dtP_DTRXOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            if (dtP_DTRXOT.LoadByFreqNotCycle(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                rval = dtP_DTRXOT.FREQUENCY;
            }
            return rval;
        }
    } //INDO_MAIN

} //namespace Lorrerex.PayrollCore.Core
