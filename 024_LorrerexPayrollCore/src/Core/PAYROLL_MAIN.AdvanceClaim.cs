/*
 * Works out a festival advance for one employee, saves it as a pay transaction for the current
 * period, and sets up negative allowance entries that take it back over the following months. The
 * file also classifies pay codes for the run. AdvanceClaim reads the first row of DTFESTIVAL and
 * builds the advance from a base amount and payout settings. It saves the result as a P_DTRXAW
 * row, then either writes one recovery entry (REPAYMTH 5) or splits the advance into REPAYMTH
 * instalments. Each instalment goes through UpdateAllw, and UpdateAvdSchedule rewrites a P_HIST1
 * summary after each one. The methods share the class's fields: Com, lib, NMONTH/NYEAR, MTH1–MTH4
 * and the _FESTIVAL_* values.
 */
using System;
using Lorrerex.PayrollCore.DataAccess;
using Advantage.Data.Provider;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.PayrollScript;

namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {
        /// <summary>
        /// Classifies a pay code by trying a fixed order of checks and returning the first match.
        /// The order is a short list of wage codes, then overtime parameters for the current
        /// profile, then shift parameters. Next come the literal day-off and absence code lists,
        /// then rest-day parameters, and last the allowances defined for the year in PERIOD's first
        /// four characters. Anything unmatched counts as "WAGES". Because order decides ties, a
        /// code set up both as overtime and as an allowance returns "OVERTIME". PAYCODE must not be
        /// null, since it is trimmed before any check.
        /// </summary>
        protected string GetTransType(string PAYCODE)
        {
            string Transtype = "";
            // Only this first check upper-cases the code; the later checks pass the trimmed code
            // as given to CheckArrayString or the parameter loaders.
            if (Array.Exists(new string[] { "FIXED_FWL", "FWL", "BASIC", "FIXED_ANLV_BAL", "ANLV_BAL" }, element => element == PAYCODE.Trim().ToUpper()))
                return "WAGES";
            else
            {
                // These fixed lists are checked between the shift and rest-day lookups. A code in
                // CODE_RESTDAY is classed as "RESTDAY" without any database lookup.
                string[] CODE_PH = { "NPL Day-C", "NPL Day-L", "NPL Day-N", "NPL Day-O" };
                string[] CODE_PH1 = { "NPL Hr-L", "NPL Hr-C" };
                string[] CODE_ABSENT = { "Absent-C", "Absent-L", "Absent-N", "Absent-O" };
                string[] CODE_RESTDAY = { "0.5D Day", "1.0D Day", "1.5D Day", "2.0D Day", "0.5LDay#", "1.0LDay#", "1.5LDay#", "2.0LDay#" };

                Lorrerex.PayrollCore.Lib.Library Bib = new Lorrerex.PayrollCore.Lib.Library();
                _PPARA_OT otPpara = new _PPARA_OT(this.CONNECTIONS, this.TRANSACTIONS);
                _PPARA_SF sfPpara = new _PPARA_SF(this.CONNECTIONS, this.TRANSACTIONS);
                _PPARA_RD rdPPara = new _PPARA_RD(this.CONNECTIONS, this.TRANSACTIONS);
                _ALLOWNCE alw = new _ALLOWNCE(this.CONNECTIONS, this.TRANSACTIONS);
                // Each loader call both tests whether the code exists and queries the database, so
                // an earlier match skips the later queries.
                if (otPpara.LoadByKey(this.PROFILECODE, PAYCODE.Trim())) Transtype = "OVERTIME";
                else if (sfPpara.LoadByKeyByProfileCode(this.PROFILECODE, PAYCODE.Trim())) Transtype = "SHIFT";
                else if (Bib.CheckArrayString(CODE_PH, PAYCODE.Trim())) Transtype = "NPL_DAY";
                else if (Bib.CheckArrayString(CODE_PH1, PAYCODE.Trim())) Transtype = "NPL_HOUR";
                else if (Bib.CheckArrayString(CODE_ABSENT, PAYCODE.Trim()))Transtype = "ABSENT";
                else if (Bib.CheckArrayString(CODE_RESTDAY, PAYCODE.Trim())) Transtype = "RESTDAY";
                else if (rdPPara.LoadByKeyRestDaySystemCode(this.PROFILECODE, PAYCODE.Trim())) Transtype = "RESTDAY";
                else if (alw.LoadByKey(PAYCODE.Trim(), this.PERIOD.Substring(0, 4))) Transtype = "ALLOW";
                else Transtype = "WAGES";
                alw = null;
                otPpara = null;
                sfPpara = null;
                return Transtype;
            }
        }

        /// <summary>
        /// Returns a type number for overtime, rest-day or shift codes, read from the matching
        /// parameter record for the given profile. It returns 0 when TRANSTYPE is any other value
        /// or the record is not found. It also returns 0 when reading the field throws, because the
        /// exception is swallowed and NO keeps its start value. It returns -1 when the field's text
        /// is empty.
        /// </summary>
        protected int GetNO(string PAYCODE, string PROFILECODE, string TRANSTYPE)
        {
            int NO = 0;

            if (TRANSTYPE == "OVERTIME")
            {
                _PPARA_OT PPARA_OT = new _PPARA_OT(this.CONNECTIONS, this.TRANSACTIONS);
                if (PPARA_OT.LoadByKey(PROFILECODE, PAYCODE.Trim()))
                {
                    try
                    {
                        if (PPARA_OT.OTTYPE.ToString().Length > 0)
                            NO = PPARA_OT.OTTYPE;
                        else
                            NO = -1;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if (TRANSTYPE == "RESTDAY")
            {
                _PPARA_RD PPARA_RD = new _PPARA_RD(this.CONNECTIONS, this.TRANSACTIONS);
                if (PPARA_RD.LoadByKeyRestDaySystemCode(PROFILECODE, PAYCODE.Trim()))
                {
                    try
                    {
                        if (PPARA_RD.RD_STATUS.ToString().Length > 0)
                            NO = PPARA_RD.RD_STATUS;
                        else
                            NO = -1;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Shift records are loaded here with LoadByKey, while GetTransType tests them with
            // LoadByKeyByProfileCode.
            if (TRANSTYPE == "SHIFT")
            {
                _PPARA_SF PPARA_SF = new _PPARA_SF(this.CONNECTIONS, this.TRANSACTIONS);
                if (PPARA_SF.LoadByKey(PROFILECODE, PAYCODE.Trim()))
                {
                    try
                    {
                        if (PPARA_SF.SHIFT_STATUS.ToString().Length > 0)
                            NO = PPARA_SF.SHIFT_STATUS;
                        else
                            NO = -1;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return NO;
        }

        /// <summary>
        /// Returns true when the trimmed, upper-cased code matches one of the fixed wage and total
        /// field names. A null code returns false instead of throwing, because the null test runs
        /// before Trim.
        /// </summary>
        protected bool CodeInWages(string sCode)
        {
            bool retValue = false;
            string[] code_array = { "BASIC", "NVC", "BASICNVC", "NPL_AMT", "LATENESS_AMT", "ABSENT_AMT", "TOTAL_NPL", "SHIFTAMT", "OTAMT", "RESTAMT", "FWL", "ANLV_BAL",
                                    "SDF","CPFEMP","VOLCPF","CPF_WAGE","TOTAL_BONUS","TOTAL_ALLOWANCE","TOTAL_DEDUCTION","TOTAL_CPF","GROSS_WAGE","NETT_WAGE","FIXED_FWL","FIXED_ANLV_BAL"};
            foreach (string valueCheck in code_array)
            {
                if (sCode != null && valueCheck == sCode.Trim().ToUpper())
                {
                    retValue = true;
                    break;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Replaces the shared Com field with a computation object for the given employee and the
        /// current CYCLE and PERIOD, then returns that object's status. AdvanceClaim reuses Com
        /// when it is not null and sets TORMENEX_ENABLED only when it builds a new one. So calling
        /// this first leaves AdvanceClaim working with this object.
        /// </summary>
        public string CheckTerm(string EMPCODE)
        {
            string retVal = "";
            Com = new COMPUTATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);
            retVal = Com.GetEmployeeStatus();//Check if employee gotta be initiate termination
            return retVal;
        }

        /// <summary>
        /// Builds and saves the advance, then schedules how it is recovered. DTFESTIVAL must hold
        /// at least one row, PERIOD must start with a yyyyMM value, and REPAYMTH must be an
        /// integer, or the method throws.
        /// </summary>
        protected void AdvanceClaim()
        {
            string PAYPERIOD = string.Empty;

            // Keeps the incoming month and year as the start of the instalment count. NMONTH and
            // NYEAR are overwritten from PERIOD further down, so this copy must be taken first.
            this._FESTIVAL_NADVMTH = this.NMONTH;
            this._FESTIVAL_NADVYEAR = this.NYEAR;

            int REPAYTIMES = 0;

            _ALLOWNCE objALLOWNCE = new _ALLOWNCE(this.CONNECTIONS, this.TRANSACTIONS);
            _P_DTRXAW objDTRX = new _P_DTRXAW(this.CONNECTIONS, this.TRANSACTIONS);
            _PGRP_TRX objTransdate = new _PGRP_TRX(this.CONNECTIONS, this.TRANSACTIONS);
            // Com is built only when missing; an existing one is reused as is, whatever employee
            // it was made for.
            if (Com == null)
            {
                Com = new COMPUTATIONS(this.EMPCODE, this.CYCLE, this.PERIOD, this.CONNECTIONS, this.TRANSACTIONS);
                Com.TORMENEX_ENABLED = this._TORMENEX_ENABLED;
            }

            // Only the first festival row is read, here and in the helper methods; an empty table
            // throws here.
            System.Data.DataRow objRowFestival = this.DTFESTIVAL.Rows[0];
            
            Basic.NINCREMENT = this.NINCREMENT ;

            if (lib == null) lib = new Lorrerex.PayrollCore.Lib.Library();

            // STYPE picks the base for a percentage payout: B and G both use BASESALARY, and M
            // uses the career salary looked up under "MVC97". Any other value leaves
            // _FESTIVAL_NAMT at whatever it held before.
            if (objRowFestival["STYPE"].ToString().Trim() == "B")
                _FESTIVAL_NAMT = this.BASESALARY;
            else if (objRowFestival["STYPE"].ToString().Trim() == "G")
                _FESTIVAL_NAMT = this.BASESALARY;
            else if (objRowFestival["STYPE"].ToString().Trim() == "M")
                _FESTIVAL_NAMT = Basic.GetBasicSalaryFromCareer("MVC97");

            double PAYOUT = 0;

            // A missing or non-numeric PAYAMT leaves PAYOUT at 0, so the advance works out to 0.
            if (objRowFestival["PAYAMT"] != null && lib.isNumeric(objRowFestival["PAYAMT"].ToString(), System.Globalization.NumberStyles.Float))
                PAYOUT = double.Parse(objRowFestival["PAYAMT"].ToString());

            _FESTIVE_DESC = objRowFestival["FESTIVE_DESC"].ToString();
            // PAYMODE "P" treats PAYAMT as a percentage of the base, rounded to cents with
            // banker's rounding. For example, base 2500 and PAYAMT 10 give 250.00. Any other mode
            // uses PAYAMT as the amount itself.
            if (objRowFestival["PAYMODE"].ToString() == "P")
                _FESTIVAL_NADVANCE = Math.Round(_FESTIVAL_NAMT * PAYOUT / 100 , 2, MidpointRounding.ToEven );
            else
                _FESTIVAL_NADVANCE = PAYOUT;

            // RBONUSMETHOD "2" rounds to the nearest ten by hand, and any value other than "1" or
            // "2" leaves the advance as computed.
            if (RBONUSMETHOD == "1")
                _FESTIVAL_NADVANCE = lib.RoundWhole(_FESTIVAL_NADVANCE);
            else if (RBONUSMETHOD == "2")
            {
                // The character just before the decimal point is the units digit. It is subtracted
                // from the whole part, and 10 is added back when the digit is 5 or more. When the
                // formatted text is 1237.20, the digit is 7, so 1237 - 7 = 1230, then 1240. For
                // 1234.56 the digit is 4, giving 1230.
                _FESTIVAL_CVALUE = lib.FormatString(_FESTIVAL_NADVANCE, "0.00");
                _FESTIVAL_CVALUE = _FESTIVAL_CVALUE.Substring(_FESTIVAL_CVALUE.IndexOf('.', 0) - 1, 1);
                try
                {
                    _FESTIVAL_NVALUEADV = Math.Truncate(_FESTIVAL_NADVANCE) - int.Parse(_FESTIVAL_CVALUE);
                }
                catch (Exception ex)
                {
                    throw new Exception("FESTIVAL_NADVANCE/FESTIVAL_CVALUE variable data error. Payrollmain.cs(ln:11965). " + ex.Message);
                }
                if (int.Parse(_FESTIVAL_CVALUE) >= 5)
                    _FESTIVAL_NVALUEADV = _FESTIVAL_NVALUEADV + 10;
                _FESTIVAL_NADVANCE = _FESTIVAL_NVALUEADV;
            }

            // The allowance record for ALWCODE1 only supplies the transaction description. If it
            // is not found, RowCount is 0 and the row keeps its own description.
            objALLOWNCE.LoadByKey(objRowFestival["ALWCODE1"].ToString().Trim(), PERIOD.Substring(0, 4));

            // There is one transaction row per period, cycle, employee and ALWCODE1, so a rerun
            // updates the existing row instead of adding another. The self-assignments that follow
            // keep the loaded or new-row values for those columns.
            if (!objDTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, objRowFestival["ALWCODE1"].ToString().Trim()))
                objDTRX.AddNew();
            else
                objDTRX.ID = objDTRX.ID;

            objDTRX.PERIOD = this.PERIOD;
            objDTRX.CYCLE = this.CYCLE;
            objDTRX.EMPCODE = this.EMPCODE;
            objDTRX.PAYCODE = objRowFestival["ALWCODE1"].ToString().Trim();
            objDTRX.RATE = objDTRX.RATE;
            objDTRX.DESCR = (objALLOWNCE.RowCount > 0 ? objALLOWNCE.DESC : objDTRX.DESCR);
            objDTRX.CATEGORY = this.CATEGORY;
            objDTRX.DEPARTMENT = this.DEPARTMENT;
            objDTRX.COSTCENTER = this.COSTCENTER;
            objDTRX.COMPANY = this.COMPANY;
            objDTRX.FCURR_CODE = this.FCURR_CODE;
            objDTRX.BATCH_GROUP = this.BATCH_GROUP;
            objDTRX.TRIAL_RUN = this.TRIAL_RAN.ToString();
            objDTRX.NO = objDTRX.NO;
            objDTRX.FREQUENCY = objDTRX.FREQUENCY;

            // The exchange rate is set to 1 when the row has no currency or its currency matches
            // the run's currency; otherwise the stored rate is kept.
            if (string.IsNullOrEmpty(objDTRX.FCURR_CODE))
                objDTRX.EXCHANGE_RATE = 1;
            else if (this.FCURR_CODE.Trim() == objDTRX.FCURR_CODE.Trim())
                objDTRX.EXCHANGE_RATE = 1;
            else
                objDTRX.EXCHANGE_RATE = objDTRX.EXCHANGE_RATE;

            objDTRX.AMT_EE = _FESTIVAL_NADVANCE;
            lib = new Lorrerex.PayrollCore.Lib.Library();
            objDTRX.AMT_EE = lib.FltRound((double)lib.FltRound(objDTRX.AMT_EE, 8), 2);
            objDTRX.CPFREFERENCE = _EMPLOYER_CPF_REF;
            // With TORMENEX enabled the sign comes from the pay code's multiplier and the magnitude is
            // kept.
            if (this._TORMENEX_ENABLED)
                objDTRX.AMT_EE = Math.Abs(objDTRX.AMT_EE) * this.Com.MultipliedPosNeg(objDTRX.PAYCODE, this.PERIOD);

            objDTRX.Save(2);

            objALLOWNCE = null;

            // The four instalment slots are cleared before the schedule is built, so values left
            // from an earlier call do not reach UpdateAvdSchedule.
            this.MTH1 = 0;
            this.MTH2 = 0;
            this.MTH3 = 0;
            this.MTH4 = 0;
            try
            {
                // PERIOD is read as yyyyMM, so "202411" gives NYEAR 2024 and NMONTH 11. A
                // malformed period is rethrown with a message naming the variables.
                this.NMONTH = int.Parse(this.PERIOD.Substring(4, 2));
                this.NYEAR = int.Parse(this.PERIOD.Substring(0, 4));
            }
            catch (Exception ex)
            {
                throw new Exception("NMONTH/NYEAR variable data error. Payrollmain.cs(ln:12010). " + ex.Message);
            }
            try
            {
                // A REPAYMTH that is not an integer throws here, wrapped with the field name. The
                // numeric check below therefore only repeats a parse that has already succeeded.
                REPAYTIMES = int.Parse(objRowFestival["REPAYMTH"].ToString());
            }
            catch (Exception ex)
            {
                throw new Exception("PAYPARA.REPAYMTH variable data error. Payrollmain.cs(ln:12022). " + ex.Message);
            }
            if (!string.IsNullOrEmpty(objRowFestival["REPAYMTH"].ToString()) && lib.isNumeric(objRowFestival["REPAYMTH"].ToString(), System.Globalization.NumberStyles.Integer))
                REPAYTIMES = int.Parse(objRowFestival["REPAYMTH"].ToString());

            // REPAYMTH 5 takes the single-payment path: the whole advance goes into one entry for
            // one month. No instalment split, MTH slots or history row are written on this path.
            // The target month is NMONTH plus _FESTIVAL_NFREQUENCY as that field stands on entry,
            // since this branch does not set it.
            if (System.Convert.ToInt32(objRowFestival["REPAYMTH"].ToString())==5)
            {
                // bulky payment  dont call compute allowance so cutoff dates needs to calculate manually

                DateTime payDate_Start , payDate_end;

                // This uses the same month wrap as the instalment loop: NMONTH 12 with frequency 1
                // gives 13, which wraps to month 1 of NYEAR + 1.
                if (_FESTIVAL_NFREQUENCY + NMONTH > 12)
                {
                    int month = ((_FESTIVAL_NFREQUENCY + NMONTH - 1) % 12) + 1;
                    payDate_Start = lib.ResetDateTime(month.ToString(), "01", (NYEAR + 1).ToString());
                    payDate_end = lib.ResetDateTime(month.ToString(), lib.DaysInMonth(month, NYEAR+1).ToString(), (NYEAR + 1).ToString());
                }
                else
                {
                    int month = _FESTIVAL_NFREQUENCY + NMONTH;
                    payDate_Start = lib.ResetDateTime(month.ToString(), "01", NYEAR.ToString());
                    payDate_end = lib.ResetDateTime(month.ToString(), lib.DaysInMonth(month, NYEAR).ToString(), NYEAR.ToString());
                }
                // The yyyyMM key comes from the calendar month end. If the pay group has a
                // transaction period for that key, its END_DATE replaces the calendar end as the
                // cut-off.
                PAYPERIOD = payDate_end.Year.ToString() +  payDate_end.Month.ToString().PadLeft(2, '0');
                // The same lookup object serves every month, so its data set is cleared before
                // each load.
                objTransdate.ClearDataSet();
                if (objTransdate.LoadByKey(this.PAY_GROUP, PAYPERIOD))
                {
                    payDate_end = objTransdate.END_DATE;
                }
                UpdateAllw(payDate_Start, payDate_end, _FESTIVAL_NADVANCE);
            }
            else

            {
                // The advance is split into equal instalments rounded to cents away from zero. The
                // first instalment takes the remainder so the parts add back to the advance. For
                // 1000 over 3: NVALUE is 333.33 and NACCUM is 666.66, so the first instalment is
                // 333.34, then 333.33 twice. A REPAYMTH of 0 or less skips the loop, so no entries
                // are written.
                _FESTIVAL_NVALUE = Math.Round(_FESTIVAL_NADVANCE / REPAYTIMES, 2, MidpointRounding.AwayFromZero);
                _FESTIVAL_NACCUM = _FESTIVAL_NVALUE * (REPAYTIMES - 1);
                _FESTIVAL_NFREQUENCY = 1;
                for (; _FESTIVAL_NFREQUENCY <= REPAYTIMES; _FESTIVAL_NFREQUENCY++)
                {
                    DateTime payDate_Start, payDate_end;
                    // Recovery starts the month after the pay period. Months past December wrap
                    // into the next year: period month 11 with frequency 2 gives month 13, which
                    // wraps to 1, so January of NYEAR + 1.
                    if (_FESTIVAL_NFREQUENCY + NMONTH > 12)
                    {
                        int month = ((_FESTIVAL_NFREQUENCY + NMONTH - 1) % 12) + 1;
                        payDate_Start = lib.ResetDateTime(month.ToString(), "01", (NYEAR + 1).ToString());
                        payDate_end = lib.ResetDateTime(month.ToString(), lib.DaysInMonth(month, NYEAR + 1).ToString(), (NYEAR + 1).ToString());
                    }
                    else
                    {
                        int month = _FESTIVAL_NFREQUENCY + NMONTH;
                        payDate_Start = lib.ResetDateTime(month.ToString(), "01", NYEAR.ToString());
                        payDate_end = lib.ResetDateTime(month.ToString(), lib.DaysInMonth(month, NYEAR).ToString(), NYEAR.ToString());
                    }
                    // The advance month and year move forward one month per instalment, wrapping
                    // December to January of the next year. They start from the month saved on
                    // entry.
                    if (_FESTIVAL_NADVMTH + 1 > 12)
                    {
                        _FESTIVAL_NADVMTH = 1;
                        _FESTIVAL_NADVYEAR += 1;
                    }
                    else
                        _FESTIVAL_NADVMTH += 1;

                    // Only the first four instalments are kept in MTH1–MTH4 for the history row;
                    // later ones are still written as allowance entries.
                    if (_FESTIVAL_NFREQUENCY == 1)
                        MTH1 = _FESTIVAL_NADVANCE - _FESTIVAL_NACCUM;
                    else if (_FESTIVAL_NFREQUENCY == 2)
                        MTH2 = _FESTIVAL_NVALUE;
                    else if (_FESTIVAL_NFREQUENCY == 3)
                        MTH3 = _FESTIVAL_NVALUE;
                    else if (_FESTIVAL_NFREQUENCY == 4)
                        MTH4 = _FESTIVAL_NVALUE;
                    PAYPERIOD = payDate_end.Year.ToString() + payDate_end.Month.ToString().PadLeft(2, '0');
                    objTransdate.ClearDataSet();
                    if (objTransdate.LoadByKey(this.PAY_GROUP, PAYPERIOD))
                    {
                        payDate_end = objTransdate.END_DATE;
                    }
                    if (_FESTIVAL_NFREQUENCY == 1)
                        UpdateAllw(payDate_Start, payDate_end, _FESTIVAL_NADVANCE - _FESTIVAL_NACCUM);
                    else
                        UpdateAllw(payDate_Start, payDate_end, _FESTIVAL_NVALUE);
                    // NACCUM is read only in the first pass, so adding to it afterwards changes no
                    // amount written here.
                    _FESTIVAL_NACCUM += _FESTIVAL_NVALUE;
                    // The history row is rewritten on every pass, so the last pass leaves it with
                    // all slots filled so far.
                    UpdateAvdSchedule();
                }
            }
            objTransdate = null;
        }

        /// <summary>
        /// Writes the advance summary row for the employee and period. JAN holds the total advance,
        /// and FEB to MAY hold instalments one to four from MTH1–MTH4. The month names are used as
        /// slots here, not as calendar months. The description comes from ALWCODE1's allowance
        /// record for the year, or stays empty when the code is blank or not found.
        /// </summary>
        protected void UpdateAvdSchedule()
        {
            System.Data.DataRow objRowFestival = this.DTFESTIVAL.Rows[0];
            _ALLOWNCE objAllowance = new _ALLOWNCE(this.CONNECTIONS, this.TRANSACTIONS);
            string ALWNAME0 = string.Empty;
            if (!string.IsNullOrEmpty(objRowFestival["ALWCODE1"].ToString()) && objAllowance.LoadByKey(objRowFestival["ALWCODE1"].ToString().Trim(), PERIOD.Substring(0, 4)))
                ALWNAME0 = objAllowance.DESC.Trim();


            _P_HIST1 objHist1 = new _P_HIST1(this.CONNECTIONS, this.TRANSACTIONS);
            // A missing row is created with ID "1"; a found row keeps its ID.
            if (!objHist1.LoadByKeyPeriod(this.EMPCODE, this.PERIOD))
            {
                objHist1.AddNew();
                objHist1.ID = "1";
            }
            else
                objHist1.ID = objHist1.ID;
            objHist1.USERID = this.USERID;
            objHist1.EMPCODE = this.EMPCODE;
            objHist1.ALW_CODE = objRowFestival["ALWCODE1"].ToString().Trim();
            objHist1.ALW_DESC = ALWNAME0;
            objHist1.JAN = _FESTIVAL_NADVANCE;
            objHist1.FEB = MTH1;
            objHist1.MAR = MTH2;
            objHist1.APR = MTH3;
            objHist1.MAY = MTH4;
            // JUN to DEC and the DESC/YTD pairs are reassigned their own values, so they keep what
            // the loaded row held.
            objHist1.JUN = objHist1.JUN;
            objHist1.JUL = objHist1.JUL;
            objHist1.AUG = objHist1.AUG;
            objHist1.SEP = objHist1.SEP;
            objHist1.OCT = objHist1.OCT;
            objHist1.NOV = objHist1.NOV;
            objHist1.DEC = objHist1.DEC;
            objHist1.DESC01 = objHist1.DESC01;
            objHist1.YTD01 = objHist1.YTD01;
            objHist1.DESC02 = objHist1.DESC02;
            objHist1.YTD02 = objHist1.YTD02;
            objHist1.DESC03 = objHist1.DESC03;
            objHist1.YTD03 = objHist1.YTD03;
            objHist1.DESC04 = objHist1.DESC04;
            objHist1.YTD04 = objHist1.YTD04;
            objHist1.DESC05 = objHist1.DESC05;
            objHist1.YTD05 = objHist1.YTD05;
            objHist1.DESC06 = objHist1.DESC06;
            objHist1.YTD06 = objHist1.YTD06;
            objHist1.DESC07 = objHist1.DESC07;
            objHist1.YTD07 = objHist1.YTD07;
            objHist1.DESC08 = objHist1.DESC08;
            objHist1.YTD08 = objHist1.YTD08;
            objHist1.DESC09 = objHist1.DESC09;
            objHist1.YTD09 = objHist1.YTD09;
            objHist1.DESC10 = objHist1.DESC10;
            objHist1.YTD10 = objHist1.YTD10;
            objHist1.DESC11 = objHist1.DESC11;
            objHist1.YTD11 = objHist1.YTD11;
            objHist1.DESC12 = objHist1.DESC12;
            objHist1.YTD12 = objHist1.YTD12;
            objHist1.PERIOD = PERIOD;
            objHist1.FESTIVE_DESC = _FESTIVE_DESC;
            objHist1.TRANSTAMP = System.DateTime.Now;
            objHist1.Save(2);
        }

        /// <summary>
        /// Writes one recovery entry for ALWCODE2 for a single month given by number and year. The
        /// entry is found by employee, code, month and year, or created if absent. It is stored
        /// with REPAYMENT_TIMES 1 and IS_PCB "A". Its pay cycle flag is "S" when the festival CYCLE
        /// is "S" and "T" otherwise.
        /// </summary>
        protected void UpdateAllw(int NMTH1, int NYEAR1, double VALUE)
        {
            _EMP_ALW objEMP_ALW = new _EMP_ALW(this.CONNECTIONS, this.TRANSACTIONS);
            _ALLOWNCE objAllowance = new _ALLOWNCE(this.CONNECTIONS, this.TRANSACTIONS);
            System.Data.DataRow objRowFestival = this.DTFESTIVAL.Rows[0];
            objAllowance.LoadByKey(objRowFestival["ALWCODE2"].ToString().Trim(), PERIOD.Substring(0, 4));

            if (!objEMP_ALW.LoadByKey(this.EMPCODE, objRowFestival["ALWCODE2"].ToString(), NMTH1, NYEAR1))
                objEMP_ALW.AddNew();
            objEMP_ALW.ALLOWANCEID = objEMP_ALW.ALLOWANCEID;
            objEMP_ALW.ALLOW_CODE = objRowFestival["ALWCODE2"].ToString();
            objEMP_ALW.EMP_NO = EMPCODE;
            objEMP_ALW.EA_IRA = objEMP_ALW.EA_IRA; 
            objEMP_ALW.IS_FUND = objEMP_ALW.IS_FUND; 
            objEMP_ALW.IS_VOL = objEMP_ALW.IS_VOL;
            objEMP_ALW.IS_SOCSO = objEMP_ALW.IS_SOCSO;
            objEMP_ALW.IS_OT = objEMP_ALW.IS_OT;
            objEMP_ALW.IS_TAX = objEMP_ALW.IS_TAX; 
            objEMP_ALW.IS_RECURRING = objEMP_ALW.IS_RECURRING; 
            objEMP_ALW.IS_PCB_FREQUENCY = objEMP_ALW.IS_PCB_FREQUENCY;
            objEMP_ALW.IS_NSP = objEMP_ALW.IS_NSP;
            objEMP_ALW.IS_GRP = objEMP_ALW.IS_GRP;
            objEMP_ALW.IS_NPL = objEMP_ALW.IS_NPL;
            objEMP_ALW.IS_ANL = objEMP_ALW.IS_ANL;
            objEMP_ALW.IS_SICK = objEMP_ALW.IS_SICK;
            objEMP_ALW.IS_ABSENT = objEMP_ALW.IS_ABSENT;
            objEMP_ALW.STARTDATE = objEMP_ALW.STARTDATE;
            objEMP_ALW.ENDDATE = objEMP_ALW.ENDDATE;
            objEMP_ALW.EFFDATE = objEMP_ALW.EFFDATE;
            objEMP_ALW.CURR_CODE = objEMP_ALW.CURR_CODE;
            objEMP_ALW.DESCRIPTION = (objAllowance.RowCount > 0 ? objAllowance.DESC : objEMP_ALW.DESCRIPTION);
            // Start and end are the same month and year, so the entry covers only that one month.
            objEMP_ALW.START_MTH = NMTH1;
            objEMP_ALW.START_YEAR = NYEAR1;
            objEMP_ALW.END_MTH = NMTH1;
            objEMP_ALW.END_YEAR = NYEAR1;
            if (objRowFestival["CYCLE"].ToString()=="S")
                objEMP_ALW.IS_PAY_MONTHLY = "S";
            else
                objEMP_ALW.IS_PAY_MONTHLY = "T";
            objEMP_ALW.REPAYMENT_TIMES = 1;
            objEMP_ALW.IS_PCB = "A";

            if (objRowFestival["CYCLE"].ToString() == "S")
                objEMP_ALW.IS_PAY_MONTHLY = "S";
            else
                objEMP_ALW.IS_PAY_MONTHLY = "T";
            objEMP_ALW.IS_PCB = "A";
            // VALUE is stored negated, so a positive instalment of 333.34 becomes -333.34 in both
            // AMT and TAMT.
            objEMP_ALW.AMT = VALUE * -1;
            objEMP_ALW.TAMT = VALUE* -1;
            objEMP_ALW.Save();
                objAllowance = null;
                objEMP_ALW = null;
           

        }

        /// <summary>
        /// This is the date-based variant that AdvanceClaim calls. The entry is matched and stamped
        /// by start and end date instead of month and year, and EFFDATE equals the start date. The
        /// month and year fields keep whatever the loaded or new row holds.
        /// </summary>
        protected void UpdateAllw(DateTime dStartDate, DateTime dEndDate , double VALUE)
        {
            _EMP_ALW objEMP_ALW = new _EMP_ALW(this.CONNECTIONS, this.TRANSACTIONS);
            _ALLOWNCE objAllowance = new _ALLOWNCE(this.CONNECTIONS, this.TRANSACTIONS);
            System.Data.DataRow objRowFestival = this.DTFESTIVAL.Rows[0];
            objAllowance.LoadByKey(objRowFestival["ALWCODE2"].ToString().Trim(), PERIOD.Substring(0, 4));

            // This lookup uses ALWCODE2 untrimmed, while the description lookup above uses the
            // trimmed code.
            if (!objEMP_ALW.LoadByKey(this.EMPCODE, objRowFestival["ALWCODE2"].ToString() , dStartDate, dEndDate ))
                objEMP_ALW.AddNew();
            objEMP_ALW.ALLOWANCEID = objEMP_ALW.ALLOWANCEID;
            objEMP_ALW.ALLOW_CODE = objRowFestival["ALWCODE2"].ToString();
            objEMP_ALW.EMP_NO = EMPCODE;
            objEMP_ALW.EA_IRA = objEMP_ALW.EA_IRA;
            objEMP_ALW.IS_FUND = objEMP_ALW.IS_FUND;
            objEMP_ALW.IS_VOL = objEMP_ALW.IS_VOL;
            objEMP_ALW.IS_SOCSO = objEMP_ALW.IS_SOCSO;
            objEMP_ALW.IS_OT = objEMP_ALW.IS_OT;
            objEMP_ALW.IS_TAX = objEMP_ALW.IS_TAX;
            objEMP_ALW.IS_RECURRING = objEMP_ALW.IS_RECURRING;
            objEMP_ALW.IS_PCB_FREQUENCY = objEMP_ALW.IS_PCB_FREQUENCY;
            objEMP_ALW.IS_NSP = objEMP_ALW.IS_NSP;
            objEMP_ALW.IS_GRP = objEMP_ALW.IS_GRP;
            objEMP_ALW.IS_NPL = objEMP_ALW.IS_NPL;
            objEMP_ALW.IS_ANL = objEMP_ALW.IS_ANL;
            objEMP_ALW.IS_SICK = objEMP_ALW.IS_SICK;
            objEMP_ALW.IS_ABSENT = objEMP_ALW.IS_ABSENT;
            objEMP_ALW.STARTDATE = dStartDate;
            objEMP_ALW.ENDDATE = dEndDate;
            objEMP_ALW.EFFDATE = dStartDate;
            objEMP_ALW.CURR_CODE = objEMP_ALW.CURR_CODE;
            objEMP_ALW.DESCRIPTION = (objAllowance.RowCount > 0 ? objAllowance.DESC : objEMP_ALW.DESCRIPTION);
            objEMP_ALW.START_MTH = objEMP_ALW.START_MTH;
            objEMP_ALW.START_YEAR = objEMP_ALW.START_YEAR;
            objEMP_ALW.END_MTH = objEMP_ALW.END_MTH;
            objEMP_ALW.END_YEAR = objEMP_ALW.END_YEAR;
            if (objRowFestival["CYCLE"].ToString() == "S")
                objEMP_ALW.IS_PAY_MONTHLY = "S";
            else
                objEMP_ALW.IS_PAY_MONTHLY = "T";
            objEMP_ALW.REPAYMENT_TIMES = 1;
            objEMP_ALW.IS_PCB = "A";

            if (objRowFestival["CYCLE"].ToString() == "S")
                objEMP_ALW.IS_PAY_MONTHLY = "S";
            else
                objEMP_ALW.IS_PAY_MONTHLY = "T";
            objEMP_ALW.IS_PCB = "A";
            // As in the month-based variant, the amount is stored negated in both AMT and TAMT.
            objEMP_ALW.AMT = VALUE * -1;
            objEMP_ALW.TAMT = VALUE * -1;
            objEMP_ALW.Save();
            objAllowance = null;
            objEMP_ALW = null;
        }

    }
}
