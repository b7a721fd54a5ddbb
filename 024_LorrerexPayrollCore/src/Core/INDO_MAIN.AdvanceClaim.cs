/*
 * Records a festive advance for one employee and schedules how it is paid back. AdvanceClaim reads
 * the first DTFESTIVAL row and works out the advance from the base salary or a flat amount. It
 * applies the configured rounding and writes the advance as an ALWCODE1 transaction in P_DTRXAW.
 * It then writes the repayment as negative ALWCODE2 allowances: one bulk record, or one record per
 * monthly instalment. UpdateAvdSchedule keeps a P_HIST1 summary of the advance and its first four
 * instalments. All of these share the _FESTIVAL_* fields and MTH1..MTH4, so they depend on
 * AdvanceClaim filling them first.
 */
using System;
using System.Data;

using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_MAIN
    {
        /// <summary>
        /// Must be set before AdvanceClaim runs, because AdvanceClaim assigns NINCREMENT on it
        /// without a null check.
        /// </summary>
        BASICSALARY Basic;

        /// <summary>
        /// Running total of instalments. It is seeded with every instalment except the first, so
        /// the advance minus this seed gives the first instalment.
        /// </summary>
        double _FESTIVAL_NACCUM;
        /// <summary>
        /// Working value for the nearest-ten rounding: the whole part of the advance with its units
        /// digit removed.
        /// </summary>
        double _FESTIVAL_NVALUEADV;

        /// <summary>
        /// Base amount that a percentage PAYAMT is applied to. It is chosen by the STYPE of the
        /// festival row.
        /// </summary>
        double _FESTIVAL_NAMT;
        /// <summary>
        /// Advance after pay mode and rounding. It feeds the P_DTRXAW amount, the repayment split
        /// and the JAN column of the schedule.
        /// </summary>
        double _FESTIVAL_NADVANCE;
        /// <summary>
        /// Amount of each instalment after the first, rounded to 2 decimals.
        /// </summary>
        double _FESTIVAL_NVALUE;

        /// <summary>
        /// Month and year counters. They start at the period month and move forward once per
        /// instalment, rolling over December.
        /// </summary>
        int _FESTIVAL_NADVMTH;
        int _FESTIVAL_NADVYEAR;
        /// <summary>
        /// 1-based number of the instalment the repayment loop is writing.
        /// </summary>
        int _FESTIVAL_NFREQUENCY;

        /// <summary>
        /// Holds one character: the units digit of the formatted advance.
        /// </summary>
        string _FESTIVAL_CVALUE;
        /// <summary>
        /// When true, the sign of the saved amount comes from Com.MultipliedPosNeg instead of the
        /// computed value.
        /// </summary>
        bool _TORMENEX_ENABLED;
        string _FESTIVE_DESC;
        string _EMPLOYER_CPF_REF;









        /// <summary>
        /// Gives TRIAL_RUN as 'Y' or 'N'. AdvanceClaim stores it as a string on the P_DTRXAW row.
        /// </summary>
        public char TRIAL_RAN
        {
            get
            {
                if (this.TRIAL_RUN == true)
                    return 'Y';
                return 'N';
            }
        }









        /// <summary>
        /// Sorts a pay code into a transaction type, and the first test that matches wins. The
        /// order is BASIC, an overtime description, a shift status code, the fixed NPL and absence
        /// lists, the rest-day list, then an allowance for the period's year. Anything else becomes
        /// WAGES.
        /// </summary>
        protected string GetTransType(string PAYCODE)
        {
            if (PAYCODE.Trim().ToUpper() == "BASIC") { return "WAGES"; }

            string sTRANSTYPE = "";

            string[] sNPL_DAY = new string[] { "NPL Day-C", "NPL Day-L", "NPL Day-N", "NPL Day-O" }; //index 0
            string[] sNPL_HR = new string[] { "NPL Hr-L", "NPL Hr-C" }; //index 1
            string[] sABSENT = new string[] { "Absent-C", "Absent-L", "Absent-N", "Absent-O" }; // index 2
            string[] sRESTDAY = new string[] { "0.5D Day", "1.0D Day", "2.0D Day", "0.5LDay#", "1.0LDay#", "2.0LDay#" }; // index 3

            Library lib = new Library();

            _PPARA_OT PPARA_OT = new _PPARA_OT(CONNECTIONS, TRANSACTIONS);
            _PPARA_SF PPARA_SF = new _PPARA_SF(CONNECTIONS, TRANSACTIONS);
            _ALLOWNCE ALLOWNCE = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);

            // The overtime and shift tables are searched before the fixed lists, so a code found
            // in either table keeps that type even if a list also holds it.
            if (PPARA_OT.LoadByDesc(PAYCODE.Trim()))
                sTRANSTYPE = "OVERTIME";
            else if (PPARA_SF.LoadByStatusCode(PAYCODE.Trim()))
                sTRANSTYPE = "SHIFT";
            else
                if (lib.CheckArrayString(sNPL_DAY, PAYCODE.Trim()))
                sTRANSTYPE = "NPL_DAY";
            else if (lib.CheckArrayString(sNPL_HR, PAYCODE.Trim()))
                sTRANSTYPE = "NPL_HOUR";
            else if (lib.CheckArrayString(sABSENT, PAYCODE.Trim()))
                sTRANSTYPE = "ABSENT";
            else if (lib.CheckArrayString(sRESTDAY, PAYCODE.Trim()))
                sTRANSTYPE = "RESTDAY";
            else if (ALLOWNCE.LoadByKey(PAYCODE.Trim(), PERIOD.Substring(0, 4)))
                sTRANSTYPE = "ALLOW";
            else
                sTRANSTYPE = "WAGES";
            ALLOWNCE = null;

            PPARA_OT = null;
            PPARA_SF = null;
            return sTRANSTYPE;
        }

        /// <summary>
        /// Returns the overtime type for an OVERTIME pay code under the given profile. It returns 0
        /// when the type is not OVERTIME or no profile record is found.
        /// </summary>
        protected int GetOTNO(string PAYCODE, string PROFILECODE, string TRANSTYPE)
        {
            int OT_TYPE = 0;
            if (TRANSTYPE == "OVERTIME")
            {
                _PPARA_OT PPARA_OT = new _PPARA_OT(CONNECTIONS, TRANSACTIONS);

                if (PPARA_OT.LoadByKey(PROFILECODE, PAYCODE.Trim()))
                {
                    // An exception while reading OTTYPE is swallowed, and the result stays 0.
                    try
                    {
                        if (PPARA_OT.OTTYPE.ToString().Length > 0)
                            OT_TYPE = PPARA_OT.OTTYPE;
                        else
                            OT_TYPE = -1;
                    }
                    catch (Exception)
                    {

                    }

                }
            }
            return OT_TYPE;
        }

        /// <summary>
        /// Reports whether a code, trimmed and upper-cased, names one of the computed wage or total
        /// items in the list below.
        /// </summary>
        protected bool CodeInWages(string sCode)
        {
            bool isIn = false;
            String[] arr = { "BASIC", "NVC", "BASICNVC", "NPL_AMT", "LATENESS_AMT", "ABSENT_AMT", "TOTAL_NPL", "SHIFTAMT", "OTAMT", "RESTAMT", "FWL", "ANLV_BAL", "SDF", "CPFEMP", "CPF_WAGE", "TOTAL_BONUS", "TOTAL_ALLOWANCE", "TOTAL_DEDUCTION", "TOTAL_CPF", "GROSS_WAGE", "NETT_WAGE" };

            foreach (String v in arr)
            {
                // A null code never matches, so the method returns false for it.
                if (sCode != null && v == sCode.Trim().ToUpper())
                {
                    isIn = true;
                    break;
                }
            }
            return isIn;
        }

        /// <summary>
        /// To check whether the employee is confirm or quit
        /// </summary>
        /// <param name="EMPCODE"></param>
        /// <returns></returns>
        public string CheckTerm(string EMPCODE)
        {
            string sStatus = "";

            // Replaces the shared Com with one built for the given employee. AdvanceClaim reuses
            // any existing Com rather than building its own.
            Com = new COMPUTATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);
            sStatus = Com.GetEmployeeStatus();

            return sStatus;
        }

        /// <summary>
        /// The steps run in this order: compute the advance, save the P_DTRXAW row, re-read the
        /// month and year from PERIOD, then write the repayment allowances.
        /// </summary>
        protected void AdvanceClaim()
        {
            // to update to allow
            this._FESTIVAL_NADVMTH = NMONTH;
            // Both are taken from NMONTH and NYEAR before those fields are re-parsed from PERIOD
            // further down.
            this._FESTIVAL_NADVYEAR = NYEAR;
            double NPAYAMT = 0;
            int NMTH = 0;

            _ALLOWNCE Allow = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW P = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

            // A new Com gets the TORMENEX flag here. A Com that already exists is used as it is.
            if (Com == null)
            {
                Com = new COMPUTATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);
                Com.TORMENEX_ENABLED = _TORMENEX_ENABLED;
            }

            // Only the first festival row is used. An empty table throws IndexOutOfRangeException.
            DataRow DR = DTFESTIVAL.Rows[0];

            // The increment has to be on Basic before the career lookup below reads the salary.
            Basic.NINCREMENT = NINCREMENT;

            if (lib == null) { lib = new Library(); }

            // base on type (B=BASIC) , (G=GROSS), (M=CAREER)
            if (DR["STYPE"].ToString().Trim() == "B")
                _FESTIVAL_NAMT = BASESALARY; // BASIC
            else if (DR["STYPE"].ToString().Trim() == "G")
                _FESTIVAL_NAMT = BASESALARY; // XX GROSS
            else if (DR["STYPE"].ToString().Trim() == "M")
                _FESTIVAL_NAMT = Basic.GetBasicSalaryFromCareer("MVC97");

            // When PAYAMT is missing or not numeric, NPAYAMT stays 0 and the advance comes out as
            // 0.
            if (DR["PAYAMT"] != null)
                if (lib.isNumeric(DR["PAYAMT"].ToString(), System.Globalization.NumberStyles.Float))
                    NPAYAMT = double.Parse(DR["PAYAMT"].ToString());

            this._FESTIVE_DESC = DR["FESTIVE_DESC"].ToString();

            // Pay mode P treats PAYAMT as a percentage, so NAMT 2500 with PAYAMT 50 gives 1250.00.
            // Any other mode pays PAYAMT as it stands.
            if (DR["PAYMODE"].ToString() == "P")
                _FESTIVAL_NADVANCE = Math.Round((this._FESTIVAL_NAMT * (NPAYAMT / 100)), 2, MidpointRounding.ToEven);
            else
                _FESTIVAL_NADVANCE = NPAYAMT;

            // Method 1 rounds to a whole number. Method 2 drops the fraction and rounds to the
            // nearest ten. Any other value leaves the amount unchanged.
            if (RBONUSMETHOD == "1") //ROUND WHOLE NUMBER METHOD
                _FESTIVAL_NADVANCE = lib.RoundWhole(_FESTIVAL_NADVANCE);
            else if (RBONUSMETHOD == "2") //ROUND TO NEAREST TEN METHOD
            {
                // For example, 1234.56 formats as "1234.56". The character before the point is
                // "4", so the base is 1234 - 4 = 1230. With 1237.10 the digit is 7, which is 5 or
                // more, so the result becomes 1240.
                _FESTIVAL_CVALUE = lib.FormatString(_FESTIVAL_NADVANCE, "0.00");
                _FESTIVAL_CVALUE = _FESTIVAL_CVALUE.Substring(_FESTIVAL_CVALUE.IndexOf('.', 0) - 1, 1);

                try
                {
                    _FESTIVAL_NVALUEADV = Math.Truncate(_FESTIVAL_NADVANCE) - Int32.Parse(_FESTIVAL_CVALUE);
                }
                catch (Exception exc)
                {
                    throw new Exception("FESTIVAL_NADVANCE/FESTIVAL_CVALUE variable data error. Payrollmain.cs(ln:11965). " + exc.Message);
                }

                // A units digit of 5 or more rounds up to the next ten.
                if (Int32.Parse(_FESTIVAL_CVALUE) >= 5)
                    _FESTIVAL_NVALUEADV = _FESTIVAL_NVALUEADV + 10;

                _FESTIVAL_NADVANCE = _FESTIVAL_NVALUEADV;
            }

            // Loaded only to supply the description for the transaction below.
            Allow.LoadByKey(DR["ALWCODE1"].ToString().Trim(), PERIOD.Substring(0, 4));

            // update P_DTRXAW
            if (!P.LoadByKey(PERIOD, CYCLE, EMPCODE, DR["ALWCODE1"].ToString().Trim()))
                P.AddNew();
            else
                P.ID = P.ID;

            // The row is keyed by period, cycle, employee and ALWCODE1, so running the step again
            // for the same period updates the row instead of adding one.
            P.PERIOD = PERIOD;
            P.CYCLE = CYCLE;
            P.EMPCODE = EMPCODE;
            P.PAYCODE = DR["ALWCODE1"].ToString().Trim();
            P.RATE = P.RATE;
            P.DESCR = Allow.RowCount > 0 ? Allow.DESC : P.DESCR;
            P.CATEGORY = CATEGORY;
            P.DEPARTMENT = DEPARTMENT;
            P.COSTCENTER = COSTCENTER;
            P.COMPANY = COMPANY;
            P.FCURR_CODE = FCURR_CODE;
            P.BATCH_GROUP = BATCH_GROUP;
            P.TRIAL_RUN = TRIAL_RAN.ToString();
            P.NO = P.NO;
            P.FREQUENCY = P.FREQUENCY;
            // The exchange rate is 1 when the currency is empty or the same as the run's currency.
            // Otherwise the stored rate is kept.
            if (string.IsNullOrEmpty(P.FCURR_CODE))
                P.EXCHANGE_RATE = 1;
            else if (FCURR_CODE.Trim() == P.FCURR_CODE.Trim())
                P.EXCHANGE_RATE = 1;
            else
                P.EXCHANGE_RATE = P.EXCHANGE_RATE;


            P.AMT_EE = this._FESTIVAL_NADVANCE;
            lib = new Library();
            // For Indonesia the amount is rounded to whole units, with halves going away from
            // zero. Elsewhere it is rounded to 8 decimals and then to 2.
            if (COUNTRY == "INDONESIA")
            {
                P.AMT_EE = Math.Round(P.AMT_EE, 0, MidpointRounding.AwayFromZero);
            }
            else
            {
                P.AMT_EE = lib.FltRound(lib.FltRound(P.AMT_EE, 8), 2);
            }

            P.CPFREFERENCE = _EMPLOYER_CPF_REF;
            // With TORMENEX enabled the sign of the amount comes from the pay code setup rather than
            // from the computed value.
            if (_TORMENEX_ENABLED)
                P.AMT_EE = Math.Abs(P.AMT_EE) * Com.MultipliedPosNeg(P.PAYCODE, PERIOD);
            P.Save(2);

            Allow = null;

            // The instalment slots are cleared so that a shorter schedule does not carry over
            // values from an earlier call.
            MTH1 = 0;
            MTH2 = 0;
            MTH3 = 0;
            MTH4 = 0;

            int nRepayMth = 0;

            try
            {
                // PERIOD is read as four year digits followed by two month digits, for example
                // "202403" gives year 2024 and month 3.
                NMONTH = Int32.Parse(PERIOD.Substring(4, 2));
                NYEAR = Int32.Parse(PERIOD.Substring(0, 4));
            }
            catch (Exception exc)
            {
                throw new Exception("NMONTH/NYEAR variable data error. Payrollmain.cs(ln:12010). " + exc.Message);
            }

            try
            {
                // A REPAYMTH that is not an integer stops the run with an exception.
                nRepayMth = Int32.Parse(DR["REPAYMTH"].ToString());
            }
            catch (Exception exc)
            {
                throw new Exception("PAYPARA.REPAYMTH variable data error. Payrollmain.cs(ln:12022). " + exc.Message);
            }

            if (!string.IsNullOrEmpty(DR["REPAYMTH"].ToString()))
                if (lib.isNumeric(DR["REPAYMTH"].ToString(), System.Globalization.NumberStyles.Integer))
                    NMTH = Int32.Parse(DR["REPAYMTH"].ToString());

            // REPAYMTH 5 repays the whole advance as a single allowance in the period's own month.
            // No instalment loop or P_HIST1 schedule is written in that case.
            if (Convert.ToInt32(DR["REPAYMTH"].ToString()) == 5) // REPAY BULK
            {
                UpdateAllw(NMONTH, NYEAR, _FESTIVAL_NADVANCE);
            }
            else
            {

                // With an advance of 100 over 3 months, each instalment is 33.33 and the seed is
                // 66.66, so the first instalment is 33.34 and the total stays exact.
                _FESTIVAL_NVALUE = Math.Round((this._FESTIVAL_NADVANCE / NMTH), 2, MidpointRounding.AwayFromZero);
                _FESTIVAL_NACCUM = _FESTIVAL_NVALUE * (NMTH - 1);

                _FESTIVAL_NFREQUENCY = 1;

                // Runs once per repayment month. With REPAYMTH 0 the loop never runs, so no
                // allowances or schedule are written.
                while (!(_FESTIVAL_NFREQUENCY > NMTH))
                {
                    DateTime F_DATE;
                    DateTime E_DATE;

                    // Months past December roll into the following years, e.g. month 11 with
                    // instalment 2 gives January of NYEAR + 1.
                    if (_FESTIVAL_NFREQUENCY + NMONTH > 12)
                    {
                        int NNMONTH = ((_FESTIVAL_NFREQUENCY + NMONTH - 1) % 12) + 1;
                        int NNYEAR = NYEAR + ((_FESTIVAL_NFREQUENCY + NMONTH - 1) / 12);

                        F_DATE = lib.ResetDateTime(NNMONTH.ToString(), "01", NNYEAR.ToString());
                        E_DATE = lib.ResetDateTime(NNMONTH.ToString(), lib.DaysInMonth(NNMONTH, NNYEAR).ToString(), NNYEAR.ToString());
                    }
                    else
                    {
                        // Instalment 1 falls in the month after the period. For example, period
                        // month 4 puts instalment 1 in May.
                        int NNMONTH = (_FESTIVAL_NFREQUENCY + NMONTH);

                        F_DATE = lib.ResetDateTime(NNMONTH.ToString(), "01", NYEAR.ToString());
                        E_DATE = lib.ResetDateTime(NNMONTH.ToString(), lib.DaysInMonth(NNMONTH, NYEAR).ToString(), NYEAR.ToString());
                    }

                    // This counter stays in step with the instalment month, moving to January of
                    // the next year after December.
                    if (_FESTIVAL_NADVMTH + 1 > 12)
                    {
                        _FESTIVAL_NADVMTH = 1;
                        _FESTIVAL_NADVYEAR = _FESTIVAL_NADVYEAR + 1;
                    }
                    else
                    {
                        _FESTIVAL_NADVMTH = _FESTIVAL_NADVMTH + 1; // update payment once
                    }

                    // Only the first four instalments are kept in MTH1..MTH4. Later ones are still
                    // written as allowances.
                    if (_FESTIVAL_NFREQUENCY == 1)
                        MTH1 = (_FESTIVAL_NADVANCE - _FESTIVAL_NACCUM);
                    else if (_FESTIVAL_NFREQUENCY == 2)
                        MTH2 = _FESTIVAL_NVALUE;
                    else if (_FESTIVAL_NFREQUENCY == 3)
                        MTH3 = _FESTIVAL_NVALUE;
                    else if (_FESTIVAL_NFREQUENCY == 4)
                        MTH4 = _FESTIVAL_NVALUE;

                    // FOR INDIVIDUAL 
                    if (_FESTIVAL_NFREQUENCY == 1)
                    {
                        // The first instalment takes the rounding difference so that the
                        // instalments add up to the advance.
                        UpdateAllw(F_DATE, E_DATE, _FESTIVAL_NADVANCE - _FESTIVAL_NACCUM);
                    }
                    else
                    {
                        UpdateAllw(F_DATE, E_DATE, _FESTIVAL_NVALUE);
                    }

                    _FESTIVAL_NACCUM = _FESTIVAL_NACCUM + _FESTIVAL_NVALUE;

                    // The schedule is rewritten after every instalment. After the last pass it
                    // holds the final MTH values.
                    this.UpdateAvdSchedule();
                    _FESTIVAL_NFREQUENCY = _FESTIVAL_NFREQUENCY + 1;
                }
            }

        }

        /// <summary>
        /// Saves the advance summary to P_HIST1 for the employee and period, labelled with the
        /// description of ALWCODE1. All other columns keep the values they already had.
        /// </summary>
        protected void UpdateAvdSchedule()
        {
            DataRow DR = DTFESTIVAL.Rows[0];
            _ALLOWNCE ALLOWNCE = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            string sAlwDesc = string.Empty;

            // SELECT DESCRIPTION
            if ((!string.IsNullOrEmpty(DR["ALWCODE1"].ToString())) && ALLOWNCE.LoadByKey(DR["ALWCODE1"].ToString().Trim(), PERIOD.Substring(0, 4)))
                sAlwDesc = ALLOWNCE.DESC.Trim();

            // UPDATE P_HIST1
            _P_HIST1 Hist1 = new _P_HIST1(CONNECTIONS, TRANSACTIONS);

            // There is one record per employee and period. A new record starts with ID "1", and an
            // existing one is updated in place.
            if (!Hist1.LoadByKeyPeriod(EMPCODE, PERIOD))
            {
                Hist1.AddNew();
                Hist1.ID = "1";
            }
            else
                Hist1.ID = Hist1.ID;

            Hist1.USERID = USERID;
            Hist1.EMPCODE = EMPCODE;
            Hist1.ALW_CODE = DR["ALWCODE1"].ToString().Trim();
            Hist1.ALW_DESC = sAlwDesc;
            // FOR NORMAL UPDATE

            Hist1.JAN = this._FESTIVAL_NADVANCE;
            // JAN holds the advance itself and FEB to MAY hold instalments 1 to 4, whatever the
            // calendar months are. JUN to DEC and the YTD columns are left as they were.
            Hist1.FEB = this.MTH1;
            Hist1.MAR = this.MTH2;
            Hist1.APR = this.MTH3;
            Hist1.MAY = this.MTH4;
            Hist1.JUN = Hist1.JUN;
            Hist1.JUL = Hist1.JUL;
            Hist1.AUG = Hist1.AUG;
            Hist1.SEP = Hist1.SEP;
            Hist1.OCT = Hist1.OCT;
            Hist1.NOV = Hist1.NOV;
            Hist1.DEC = Hist1.DEC;
            Hist1.DESC01 = Hist1.DESC01;
            Hist1.YTD01 = Hist1.YTD01;
            Hist1.DESC02 = Hist1.DESC02;
            Hist1.YTD02 = Hist1.YTD02;
            Hist1.DESC03 = Hist1.DESC03;
            Hist1.YTD03 = Hist1.YTD03;
            Hist1.DESC04 = Hist1.DESC04;
            Hist1.YTD04 = Hist1.YTD04;
            Hist1.DESC05 = Hist1.DESC05;
            Hist1.YTD05 = Hist1.YTD05;
            Hist1.DESC06 = Hist1.DESC06;
            Hist1.YTD06 = Hist1.YTD06;
            Hist1.DESC07 = Hist1.DESC07;
            Hist1.YTD07 = Hist1.YTD07;
            Hist1.DESC08 = Hist1.DESC08;
            Hist1.YTD08 = Hist1.YTD08;
            Hist1.DESC09 = Hist1.DESC09;
            Hist1.YTD09 = Hist1.YTD09;
            Hist1.DESC10 = Hist1.DESC10;
            Hist1.YTD10 = Hist1.YTD10;
            Hist1.DESC11 = Hist1.DESC11;
            Hist1.YTD11 = Hist1.YTD11;
            Hist1.DESC12 = Hist1.DESC12;
            Hist1.YTD12 = Hist1.YTD12;

            Hist1.PERIOD = PERIOD;
            Hist1.FESTIVE_DESC = _FESTIVE_DESC;
            Hist1.TRANSTAMP = DateTime.Now;
            Hist1.Save(2);

        }

        /// <summary>
        /// Writes a one-month ALWCODE2 allowance for the given month and year. A record already
        /// found for that employee, code, month and year is overwritten, so nothing is duplicated.
        /// </summary>
        protected void UpdateAllw(int NMTH1, int NYEAR1, double VALUE)
        {
            _EMP_ALW Allw = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            _ALLOWNCE LAllw = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            DataRow DR = DTFESTIVAL.Rows[0];

            LAllw.LoadByKey(DR["ALWCODE2"].ToString().Trim(), PERIOD.Substring(0, 4));

            // update allw
            if (!Allw.LoadByKey(EMPCODE, DR["ALWCODE2"].ToString(), NMTH1, NYEAR1))
                Allw.AddNew();

            Allw.ALLOWANCEID = Allw.ALLOWANCEID;
            Allw.ALLOW_CODE = DR["ALWCODE2"].ToString();
            Allw.EMP_NO = EMPCODE;
            Allw.EA_IRA = Allw.EA_IRA;
            Allw.IS_FUND = Allw.IS_FUND;
            Allw.IS_VOL = Allw.IS_VOL;
            Allw.IS_SOCSO = Allw.IS_SOCSO;
            Allw.IS_OT = Allw.IS_OT;
            Allw.IS_TAX = Allw.IS_TAX;
            Allw.IS_RECURRING = Allw.IS_RECURRING;
            Allw.IS_PCB_FREQUENCY = Allw.IS_PCB_FREQUENCY;
            Allw.IS_NSP = Allw.IS_NSP;
            Allw.IS_GRP = Allw.IS_GRP;
            Allw.IS_NPL = Allw.IS_NPL;
            Allw.IS_ANL = Allw.IS_ANL;
            Allw.IS_SICK = Allw.IS_SICK;
            Allw.IS_ABSENT = Allw.IS_ABSENT;
            Allw.STARTDATE = Allw.STARTDATE;
            Allw.ENDDATE = Allw.ENDDATE;
            Allw.EFFDATE = Allw.EFFDATE;
            Allw.CURR_CODE = Allw.CURR_CODE;
            Allw.DESCRIPTION = LAllw.RowCount > 0 ? LAllw.DESC : Allw.DESCRIPTION;
            // Start and end are the same month, so the allowance applies in that month only.
            Allw.START_MTH = NMTH1;
            Allw.START_YEAR = NYEAR1;
            Allw.END_MTH = NMTH1;
            Allw.END_YEAR = NYEAR1;
            if (DR["CYCLE"].ToString() == "S")
                Allw.IS_PAY_MONTHLY = "S";
            else
                Allw.IS_PAY_MONTHLY = "T";
            Allw.REPAYMENT_TIMES = 1;
            Allw.IS_PCB = "A";

            if (DR["CYCLE"].ToString() == "S")
                Allw.IS_PAY_MONTHLY = "S";
            else
                Allw.IS_PAY_MONTHLY = "T";
            Allw.IS_PCB = "A";

            // The value is stored as a negative amount, so a repayment of 33.34 becomes -33.34.
            Allw.AMT = (VALUE) * -1;
            Allw.TAMT = (VALUE) * -1;

            Allw.Save();
            LAllw = null;
            Allw = null;
        }

        /// <summary>
        /// Same as the month-based overload, except that the allowance is keyed and bounded by a
        /// date range. The repayment loop passes the first and last day of the instalment month.
        /// </summary>
        protected void UpdateAllw(DateTime dStartDate, DateTime dEndDate, double VALUE)
        {
            _EMP_ALW Allw = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            _ALLOWNCE LAllw = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            DataRow DR = DTFESTIVAL.Rows[0];

            LAllw.LoadByKey(DR["ALWCODE2"].ToString().Trim(), PERIOD.Substring(0, 4));

            // update allw
            if (!Allw.LoadByKey(EMPCODE, DR["ALWCODE2"].ToString(), dStartDate, dEndDate))
                Allw.AddNew();

            Allw.ALLOWANCEID = Allw.ALLOWANCEID;
            Allw.ALLOW_CODE = DR["ALWCODE2"].ToString();
            Allw.EMP_NO = EMPCODE;
            Allw.EA_IRA = Allw.EA_IRA;
            Allw.IS_FUND = Allw.IS_FUND;
            Allw.IS_VOL = Allw.IS_VOL;
            Allw.IS_SOCSO = Allw.IS_SOCSO;
            Allw.IS_OT = Allw.IS_OT;
            Allw.IS_TAX = Allw.IS_TAX;
            Allw.IS_RECURRING = Allw.IS_RECURRING;
            Allw.IS_PCB_FREQUENCY = Allw.IS_PCB_FREQUENCY;
            Allw.IS_NSP = Allw.IS_NSP;
            Allw.IS_GRP = Allw.IS_GRP;
            Allw.IS_NPL = Allw.IS_NPL;
            Allw.IS_ANL = Allw.IS_ANL;
            Allw.IS_SICK = Allw.IS_SICK;
            Allw.IS_ABSENT = Allw.IS_ABSENT;
            // The effective date is the first day of the range.
            Allw.STARTDATE = dStartDate;
            Allw.ENDDATE = dEndDate;
            Allw.EFFDATE = dStartDate;
            Allw.CURR_CODE = Allw.CURR_CODE;
            Allw.DESCRIPTION = LAllw.RowCount > 0 ? LAllw.DESC : Allw.DESCRIPTION;
            // The month fields keep their stored values in this overload; the dates set above
            // carry the period.
            Allw.START_MTH = Allw.START_MTH;
            Allw.START_YEAR = Allw.START_YEAR;
            Allw.END_MTH = Allw.END_MTH;
            Allw.END_YEAR = Allw.END_YEAR;
            if (DR["CYCLE"].ToString() == "S")
                Allw.IS_PAY_MONTHLY = "S";
            else
                Allw.IS_PAY_MONTHLY = "T";
            Allw.REPAYMENT_TIMES = 1;
            Allw.IS_PCB = "A";

            if (DR["CYCLE"].ToString() == "S")
                Allw.IS_PAY_MONTHLY = "S";
            else
                Allw.IS_PAY_MONTHLY = "T";
            Allw.IS_PCB = "A";

            Allw.AMT = (VALUE) * -1;
            Allw.TAMT = (VALUE) * -1;

            Allw.Save();
            LAllw = null;
            Allw = null;
        }



    }

}
