/*
 * Computes and clears per-employee payroll data for one PERIOD and CYCLE. It works on instance
 * state (PERIOD, CYCLE, EMPCODE, trial flags) and on table wrappers that all share CONNECTIONS and
 * TRANSACTIONS. GetGlobalPayTrx_var resets the per-employee accumulators, exchange rates and base
 * salaries, and can call GetGRPTotal to average recent GRP amounts. GetFixAllowEmp and
 * InitSDFValue read parameter tables into a return value and into fields, while ComputeOTDEDUCT,
 * ComputeOTAllowance and the SetZero overloads write allowance transaction rows. Clear_Modify and
 * Clear_Allw_Rec remove results already written: the first subtracts the period's wages from the
 * yearly CPF ceiling record and clears transactions, and the second deletes allowance rows and
 * reruns Process.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {
        /// <summary>
        /// Returns the fixed amount of allowance CALLOWCODE for the current employee and
        /// NMONTH/NYEAR by scanning the employee allowance rows loaded by key No. Dates are
        /// compared as month indexes year*12+month. For March 2024 the current index is 24291, an
        /// EFFDATE in January 2024 gives 24289, and a missing ENDDATE gives 2999*12+12 = 36000, so
        /// that row applies and its AMT is returned when IS_PCB is "A". If no parameter row exists
        /// for the code and profile, NAMOUNT is returned unchanged.
        /// </summary>
        protected double GetFixAllowEmp(string CALLOWCODE, int No, double NAMOUNT)
        {
            int BMonth, BYear, BDay;
            int EMonth, EYear;
            int NCURRENT, NMVP2000, NMVP9397;
            double NGFIXALLOWEMP = 0;
            EMPLOYEE MyEmp = new EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            // Service code and amount feed the fallback at the end; when the employee is not
            // found, both fields keep whatever values they already held.
            if (MyEmp.LoadByKey(this.EMPCODE)) {
                this._SERVICE_CODE = MyEmp.SERVICE_CODE;
                this._TOTAL_SERVAMT = MyEmp.TOTAL_SERVAMT;
            }
            MyEmp = null;

            _PPARA_PR MyPPara = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);
            // The allowance code is trimmed for the parameter lookup, and only codes with a
            // parameter row for PROFILECODE go through the row scan.
            if (MyPPara.LoadByKey(CALLOWCODE.Trim(), this.PROFILECODE)) {
                _EMP_ALW MyAllw = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
                if (MyAllw.LoadByKey(No)) {
                    MyAllw.Rewind();
                    // The scan assumes rows are grouped by employee and code: it stops at the
                    // first row for another employee or another allowance code, so matching rows
                    // after such a row are never reached.
                    for (int I = 0; I < MyAllw.RowCount; I++) {
                        if (MyAllw.EMP_NO.Trim() != this.EMPCODE.Trim()) {
                            break;
                        }
                        if (MyAllw.ALLOW_CODE.Trim() != CALLOWCODE.Trim()) {
                            break;
                        }
                        // Start and end month indexes come from the row's month/year columns; they
                        // decide the range only when EFFDATE is not set.
                        NMVP2000 = MyAllw.START_MTH + (MyAllw.START_YEAR * 12);
                        NMVP9397 = MyAllw.END_MTH + (MyAllw.END_YEAR * 12);
                        NCURRENT = this.NMONTH + (this.NYEAR * 12);

                        // A real effective date takes precedence over the month/year columns; any
                        // date not after 1 Jan 1900 counts as unset.
                        if (MyAllw.EFFDATE > DateTime.Parse("01/01/1900")) {
                            BYear = MyAllw.EFFDATE.Year;
                            BMonth = MyAllw.EFFDATE.Month;
                            BDay = MyAllw.EFFDATE.Day;
                            if (MyAllw.ENDDATE > DateTime.Parse("01/01/1900")) {
                                EYear = MyAllw.ENDDATE.Year;
                                EMonth = MyAllw.ENDDATE.Month;
                                BDay = MyAllw.ENDDATE.Day;
                            } else {
                                // Without an end date the range runs to December 2999, which
                                // leaves the allowance open ended.
                                EYear = 2999;
                                EMonth = 12;
                            }
                            NMVP2000 = (BYear * 12) + BMonth;
                            NMVP9397 = (EYear * 12) + EMonth;
                            // The range test is inclusive at both ends. A row whose IS_PCB is not
                            // "A" is skipped even when it is in range, and the scan moves on.
                            if ((NCURRENT >= NMVP2000) && (NCURRENT <= NMVP9397)) {
                                if (MyAllw.IS_PCB.Trim() == "A") {
                                    NGFIXALLOWEMP = MyAllw.AMT;
                                    break;
                                }
                            }
                        } else if ((NMVP2000 == 22801) && (NMVP9397 == 22801)) {
                            if (MyAllw.IS_PCB.Trim() == "A") {
                                NGFIXALLOWEMP = MyAllw.AMT;
                                break;
                            }
                        } else if ((NMVP2000 == 0) && (NMVP9397 == 0)) {
                            if (MyAllw.IS_PCB.Trim() == "A") {
                                NGFIXALLOWEMP = MyAllw.AMT;
                                break;
                            }
                        } else {
                            // With no effective date, the month/year columns define the range,
                            // using the same inclusive test as above.
                            if ((NCURRENT >= NMVP2000) && (NCURRENT <= NMVP9397)) {
                                if (MyAllw.IS_PCB.Trim() == "A") {
                                    NGFIXALLOWEMP = MyAllw.AMT;
                                    break;
                                }
                            }
                        }
                        // This line is reached only when the row did not match; a match leaves the
                        // loop through break.
                        MyAllw.MoveNext();
                    }
                }
                // A matched row with AMT 0 looks the same as no match, so it also falls through to
                // these defaults. The employee's service allowance code wins first; otherwise
                // SPECIAL, BONUS and BONUSTRIAL runs use the passed NAMOUNT, and any other run
                // type returns 0.
                if (NGFIXALLOWEMP == 0) {
                    if (this.SERVICE_CODE.Trim() == CALLOWCODE.Trim()) {
                        NGFIXALLOWEMP = this.TOTAL_SERVAMT;
                    } else if ((this._CTYPE == "SPECIAL") || (this._CTYPE == "BONUS") || (this._CTYPE == "BONUSTRIAL")) {
                        NGFIXALLOWEMP = NAMOUNT;
                    }
                }
            } else
                NGFIXALLOWEMP = NAMOUNT;
            return NGFIXALLOWEMP;
        } // GetFixAllowEmp

        /// <summary>
        /// Loads the SDF ceiling amount, percentage and minimum for PERIOD (yyyyMM) from the SDF
        /// table into class fields. Nothing is loaded when PERIOD is shorter than six characters or
        /// has no SDF row, so earlier values remain.
        /// </summary>
        protected void InitSDFValue()
        {
            string TYEAR = "1900";
            int Year = 1900, Month = 1;
            if (PERIOD.Length >= 6) {
                // A non-numeric year part falls back to 1900 instead of failing; the try only
                // guards the conversion of text that already passed the numeric check.
                if (lib.isNumeric(PERIOD.Substring(0, 4), System.Globalization.NumberStyles.Integer)) {
                    try {
                        Year = System.Convert.ToInt32(PERIOD.Substring(0, 4));
                    } catch (Exception x) {
                        throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:7765). " + x.Message);
                    }
                } else
                    Year = 1900;

                // The month is parsed the same way from characters five and six, and defaults to
                // 1.
                if (lib.isNumeric(PERIOD.Substring(4, 2), System.Globalization.NumberStyles.Integer)) {
                    try {
                        Month = System.Convert.ToInt32(PERIOD.Substring(4, 2));
                    } catch (Exception x) {
                        throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:7777). " + x.Message);
                    }
                } else
                    Month = 1;

                // TYEAR only feeds the error message written for out-of-range rows below.
                if (PERIOD.Length >= 4)
                    TYEAR = PERIOD.Substring(0, 4);
                else
                    TYEAR = "1900";

                _SDF MySDF = new _SDF(CONNECTIONS, TRANSACTIONS);
                if (MySDF.LoadByKey(PERIOD.Trim())) {
                    MySDF.Rewind();
                    int lperiod;
                    try {
                        // The whole PERIOD must convert to an int. For example, "200805" gives
                        // 200805, which is below 200810 and takes the per-row year check, while
                        // "202403" takes the else branch.
                        lperiod = System.Convert.ToInt32(PERIOD);
                    } catch (Exception x) {
                        throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:7795). " + x.Message);
                    }
                    if (lperiod < System.Convert.ToInt32("200810")) {
                        for (int I = 0; I < MySDF.RowCount; I++) {
                            // Every row whose PeriodStart..PeriodEnd range holds Year overwrites
                            // the fields, so the last matching row wins. Each row outside the
                            // range adds one to ERRORCOUNT and an error message, even when another
                            // row matched.
                            if ((MySDF.PeriodStart <= Year) && (MySDF.PeriodEnd >= Year)) {
                                _SDFCEILING_AMOUNT = MySDF.SDF_MAX;
                                _SDFCEILING_PERCENT = MySDF.SDF;
                                _SDFMIN_AMOUNT = MySDF.SDF_MIN;
                            } else {
                                this.ERRORCOUNT = this.ERRORCOUNT + 1;
                                this.ErrMsg.Add("Error Code : 100 Invalid Database year found ! " + TYEAR);
                            }
                            MySDF.MoveNext();
                        }

                    } else {
                        // From 200810 onward only the first row after Rewind is read, through the
                        // properties rather than the underscore fields. A positive SDF percentage
                        // is then replaced by the fixed values 4500, 0.25 and 2.
                        SDFCEILING_AMOUNT = MySDF.SDF_MAX;
                        SDFCEILING_PERCENT = MySDF.SDF;
                        SDFMIN_AMOUNT = MySDF.SDF_MIN;
                        if (MySDF.SDF > 0) {
                            SDFCEILING_AMOUNT = 4500;
                            SDFCEILING_PERCENT = 0.25d;
                            SDFMIN_AMOUNT = 2;
                        }
                    }
                }
                MySDF = null;
            }
        } //InitSDFValue

        /// <summary>
        /// Undoes the computed results of the employee in dr for PERIOD and CYCLE, returning false
        /// when any step throws. Within TRANSACTIONS it loads the employee's HTRX rows and
        /// subtracts this period's CPF ordinary and additional wages (from YTDEMPL) out of the
        /// yearly CPFMAX record. It then recomputes CPFMAX, saves it and calls Clear_AllTrx.
        /// Afterwards, even when dr is null, it deletes the CYCLE record once no HTRX rows remain
        /// for the period and cycle.
        /// </summary>
        public bool Clear_Modify(DataRow dr)
        {
            bool Clear_Modify = true;
            _HTRX MyHTrx = new _HTRX(CONNECTIONS, TRANSACTIONS);
            _YTDEMPL MyYTDEMP = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
            _CPFMAX MyCPFMax = new _CPFMAX(CONNECTIONS, TRANSACTIONS);
            _CYCLE MyCycle = new _CYCLE(CONNECTIONS, TRANSACTIONS);

            if (dr != null) {
                try {
                    // A transaction is opened only when no transaction is already open and
                    // IsSkipTransactionInProcess is false. When that flag is set, commit and
                    // rollback are left to the caller.
                    if (IsSkipTransactionInProcess == false) {
                        if (TRANSACTIONS == null) {
                            TRANSACTIONS = CONNECTIONS.BeginTransaction(IsolationLevel.ReadUncommitted);
                        }
                    }

                    // The helpers were constructed before the transaction may have been started
                    // here, so it is attached to them explicitly.
                    MyHTrx.transaction = TRANSACTIONS;
                    MyYTDEMP.transaction = TRANSACTIONS;
                    MyCPFMax.transaction = TRANSACTIONS;

                    if (dr["EMP_NO"] != null) {
                        this.EMPCODE = dr["EMP_NO"].ToString().Trim();
                        this.EMPNAME = dr["EMP_NAME"].ToString().Trim();
                    } else {
                        this.EMPCODE = "";
                        this.EMPNAME = "";
                    }

                    // Profile parameters are stored from dr before any of the setup, HTRX and CPF
                    // lookups below run.
                    this.StoreProfileParams(dr);
                    _E_SETUP0 E_SETUP0 = new _E_SETUP0(CONNECTIONS, TRANSACTIONS);
                    // ComputeActualFundVol is only ever set to "1" here and never reset, so a
                    // value set earlier stays. Unless it is "1", ACTUAL_FUND_LEVY is cleared.
                    if (E_SETUP0.LoadByKey("ePayroll", "compute_actualfund_vol")) {
                        if ((E_SETUP0.VALUE != null) && (E_SETUP0.VALUE.Trim() == "1"))
                            this.ComputeActualFundVol = "1";
                    }
                    E_SETUP0 = null;
                    if (this.ComputeActualFundVol != "1")
                        this.ACTUAL_FUND_LEVY = "";

                    if (MyHTrx != null) {
                        if (MyHTrx.RowCount > 0) MyHTrx.ClearDataSet();
                    }
                    // The CPF rollback and Clear_AllTrx only run when the employee has HTRX rows
                    // for this period and cycle.
                    if (MyHTrx.LoadByKey(PERIOD, CYCLE, this.EMPCODE)) {
                        MyHTrx.Rewind();
                        if (MyYTDEMP != null) {
                            if ((MyYTDEMP.GetDataSet.Tables.Count > 0) && (MyYTDEMP.RowCount > 0)) MyYTDEMP.ClearDataSet();
                        }
                        if (MyYTDEMP.LoadByKey(this.EMPCODE, this.PERIOD, this.CYCLE, (List<string>)null)) {
                            MyYTDEMP.Rewind();
                            if (MyCPFMax != null) {
                                if ((MyCPFMax.GetDataSet.Tables.Count > 0) && (MyCPFMax.RowCount > 0)) MyCPFMax.ClearDataSet();
                            }
                            // The CPFMAX record is keyed by employee and by the year taken from
                            // the first four characters of PERIOD.
                            if (MyCPFMax.LoadByKey(this.EMPCODE, this.PERIOD.Substring(0, 4))) {
                                MyCPFMax.Rewind();
                                // This period's CPF wages are removed from the yearly totals, so
                                // the record reflects the year without the run being cleared.
                                MyCPFMax.OWWAGE = MyCPFMax.OWWAGE - MyYTDEMP.CPFOWWAGE;
                                MyCPFMax.AWWAGE = MyCPFMax.AWWAGE - MyYTDEMP.CPFAWWAGE;

                                // CPFMAX is recomputed only when the remaining yearly wage total
                                // lies between 0 and the OWAW parameter; otherwise it is 0.
                                // Example with OWAW 102000, OWWAGE 60000 and AWWAGE 10000 after
                                // subtraction: the total of 70000 is in range, so from period
                                // 200401 on CPFMAX = 102000 - 60000 = 42000.
                                if (((MyCPFMax.AWWAGE + MyCPFMax.OWWAGE) < this.GetCPFParameter(this.PERIOD, "OWAW")) && ((MyCPFMax.AWWAGE + MyCPFMax.OWWAGE) >= 0)) {
                                    int lperiod;
                                    try {
                                        lperiod = System.Convert.ToInt32(PERIOD);
                                    } catch (Exception x) {
                                        throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:7906). " + x.Message);
                                    }
                                    if (lperiod >= System.Convert.ToInt32("200401")) {
                                        MyCPFMax.CPFMAX = this.GetCPFParameter(this.PERIOD, "OWAW") - MyCPFMax.OWWAGE;
                                    } else {
                                        // Before 200401, an ordinary wage above the OW parameter
                                        // makes CPFMAX equal to PERCENT percent of OWWAGE (20
                                        // percent of 60000 gives 12000). Otherwise the same OWAW
                                        // minus OWWAGE rule applies.
                                        if (MyCPFMax.OWWAGE > this.GetCPFParameter(this.PERIOD, "OW")) {
                                            MyCPFMax.CPFMAX = (this.GetCPFParameter(this.PERIOD, "PERCENT") / 100) * MyCPFMax.OWWAGE;
                                        } else {
                                            MyCPFMax.CPFMAX = this.GetCPFParameter(this.PERIOD, "OWAW") - MyCPFMax.OWWAGE;
                                        }
                                    }



                                } else {
                                    MyCPFMax.CPFMAX = 0;
                                }
                                MyCPFMax.ID = MyCPFMax.ID;
                                MyCPFMax.EMPCODE = MyCPFMax.EMPCODE;
                                MyCPFMax.YEAR = MyCPFMax.YEAR;
                                MyCPFMax.EMP_NAME = this.EMPNAME;
                                MyCPFMax.BASIC = 0;
                                MyCPFMax.Save();
                            }
                        }
                        // Clear_AllTrx runs after the CPF record is saved and inside the same
                        // transaction.
                        this.Clear_AllTrx();
                    }

                    if (IsSkipTransactionInProcess == false)
                        TRANSACTIONS.Commit();
                } catch (Exception ex) {
                    // On any failure the method returns false and rolls back only a transaction it
                    // manages. The message is logged through MESSAGELOG on the same connection and
                    // transaction.
                    Clear_Modify = false;
                    if (IsSkipTransactionInProcess == false) {
                        TRANSACTIONS.Rollback();
                    }
                    MESSAGELOG ML = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                    ML.LogThis(ex.Message, 0, "PAYROLLMAIN.CS", this.PERIOD, this.CYCLE, "SYSTEM-P_HTRX", "CLEAR");
                    ML = null;
                }
            }

            try {
                // LoadByKey without the employee checks the whole period and cycle, so the CYCLE
                // row is removed only when no employee has HTRX rows left.
                if (MyHTrx.LoadByKey(PERIOD, CYCLE) == false) {
                    if (MyCycle.LoadByKey(PERIOD, CYCLE)) {
                        MyCycle.ID = MyCycle.ID;
                        MyCycle.DeleteCurrentRow();
                    }
                }
            } catch (Exception ex) {
                Clear_Modify = false;
                MESSAGELOG ML = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                ML.LogThis(ex.Message, 0, "PAYROLLMAIN.CS", this.PERIOD, this.CYCLE, "SYSTEM-CYCLE", "CLEAR");
                ML = null;
            }
            return Clear_Modify;
        }

        /// <summary>
        /// Deletes the employee's sACode allowance rows for PERIOD and CYCLE, drops that employee's
        /// YTDEMPL data for the cycle and period, and calls Process(dr) again. Nothing is deleted
        /// or recomputed when EMP_NO is empty or no matching row exists. Any exception is logged
        /// and makes the method return false.
        /// </summary>
        public bool Clear_Allw_Rec(string sACode, DataRow dr)
        {
            bool Clear_Allw_Rec = true;
            try {
                _P_DTRXAW P_DTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                if (!string.IsNullOrEmpty(dr["EMP_NO"].ToString())) {
                    // EMPCODE is set untrimmed here, unlike in Clear_Modify.
                    this.EMPCODE = dr["EMP_NO"].ToString();
                    if (P_DTRXAW.LoadByKey(PERIOD, CYCLE, this.EMPCODE, sACode)) {
                        P_DTRXAW.Rewind();
                        // Each row is deleted and saved one at a time. bClearSpecial is set to
                        // true inside the loop, so it stays true after any iteration.
                        for (int I = 0; I < P_DTRXAW.RowCount; I++) {
                            P_DTRXAW.ID = P_DTRXAW.ID;
                            P_DTRXAW.DeleteCurrentRow();
                            P_DTRXAW.Save(0);
                            P_DTRXAW.MoveNext();
                            bClearSpecial = true;
                        }
                        // YTD data for the employee is removed before Process runs again for dr.
                        _YTDEMPL MyYTD = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
                        MyYTD.DeleteYTDEMPLByEmp(this.EMPCODE, this.CYCLE, this.PERIOD);
                        this.Process(dr);
                    }
                }
                P_DTRXAW = null;
            } catch (Exception ex) {
                Clear_Allw_Rec = false;
                MESSAGELOG ML = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                ML.LogThis(ex.Message + " TABLE P_HTRX, TRANSTYPE='ALLOW'", 0, "PAYROLLMAIN.CS", this.PERIOD, this.CYCLE, "SYSTEM-P_HTRX", "CLEAR");
                ML = null;
            }
            return Clear_Allw_Rec;
        }

        /// <summary>
        /// Writes two deductions for EMPCODE. The first is the percentage deduction on pay code
        /// 5018, written only when that row exists. The second is an OTDED row holding, as a
        /// negative value, the amount by which basic plus overtime exceeds 7500.
        /// </summary>
        protected void ComputeOTDEDUCT()
        {
            double NBASICWAGE = 0;
            double OTSHORTFALL;
            _EMPMISC MyEMPMisc = new _EMPMISC(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW MyDtrx = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _P_HTRX MyHTrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            _HTRX MyHTrxH = new _HTRX(CONNECTIONS, TRANSACTIONS);
            Library MyLib = new Library();
            // The basic wage is read only when the employee has an EMPMISC row; otherwise it stays
            // 0 for the overtime test below.
            if (MyEMPMisc.LoadByKey(this.EMPCODE)) {
                if (MyHTrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", this.TRIAL_RAN))
                    NBASICWAGE = MyHTrx.AMT_EE;
                else
                    NBASICWAGE = 0;

                if (MyDtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "5018", this.TRIAL_RAN)) {
                    // The deduction is round((basic + _NTOTAL_NPL) * NUMERIC1 / 100, 2) and is
                    // always stored as a negative amount; for example, basic 3000, NPL 0 and
                    // NUMERIC1 5 give -150.
                    MyDtrx.AMT_EE = (MyLib.FltRound((NBASICWAGE + _NTOTAL_NPL) * 1 * (MyEMPMisc.NUMERIC1 / 100d), 2));
                    MyDtrx.AMT_EE = Math.Abs(MyDtrx.AMT_EE) * -1;
                    MyDtrx.EMPCODE = MyDtrx.EMPCODE;
                    MyDtrx.PERIOD = MyDtrx.PERIOD;
                    MyDtrx.CYCLE = MyDtrx.CYCLE;
                    MyDtrx.PAYCODE = MyDtrx.PAYCODE;
                    MyDtrx.RATE = MyDtrx.RATE;
                    MyDtrx.FREQUENCY = MyDtrx.FREQUENCY;
                    MyDtrx.DESCR = MyDtrx.DESCR;
                    MyDtrx.NO = MyDtrx.NO;
                    if (this.TRIAL_RUN == true)
                        MyDtrx.TRIAL_RUN = "T";
                    else
                        MyDtrx.TRIAL_RUN = "F";
                    MyDtrx.ID = MyDtrx.ID;
                    // The exchange rate is forced to 1 when the row has no currency or the row's
                    // currency equals the employee's; otherwise the stored rate is kept.
                    if (string.IsNullOrEmpty(MyDtrx.FCURR_CODE))
                        MyDtrx.EXCHANGE_RATE = 1;
                    else if (this.FCURR_CODE.Trim() == MyDtrx.FCURR_CODE.Trim())
                        MyDtrx.EXCHANGE_RATE = 1;
                    else
                        MyDtrx.EXCHANGE_RATE = MyDtrx.EXCHANGE_RATE;

                    MyDtrx.CPFREFERENCE = this._EMPLOYER_CPF_REF;
                    MyLib = new Library();
                    MyDtrx.AMT_EE = MyLib.FltRound(MyLib.FltRound(MyDtrx.AMT_EE, 8), 2);
                    MyDtrx.Save(1);
                }
            }

            // Without overtime the method ends here, leaving any existing OTDED row untouched.
            if (_NTOTAL_OT == 0) return;

            // This is set before the shortfall test, so allowance proration is enabled whenever
            // the employee has overtime.
            ISPRORATEALLOWANCE = true;
            // Example: basic 7000 and overtime 800 give 7500 - 7800 = -300, which is written to
            // OTDED as -300. Basic 6000 and overtime 800 give 700, and an existing OTDED row is
            // deleted.
            OTSHORTFALL = 7500d - (NBASICWAGE + _NTOTAL_OT);
            if (OTSHORTFALL < 0) {
                // The OTDED row is created when none exists for the period, cycle, employee and
                // trial flag; otherwise the existing row is updated.
                if (MyDtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "OTDED", this.TRIAL_RAN) == false) {
                    MyDtrx.AddNew();
                    MyDtrx.PAYCODE = "OTDED";
                } else
                    MyDtrx.ID = MyDtrx.ID;

                MyDtrx.EMPCODE = MyDtrx.EMPCODE;
                MyDtrx.PERIOD = MyDtrx.PERIOD;
                MyDtrx.CYCLE = MyDtrx.CYCLE;
                MyDtrx.PAYCODE = MyDtrx.PAYCODE;
                MyDtrx.RATE = MyDtrx.RATE;
                MyDtrx.FREQUENCY = MyDtrx.FREQUENCY;
                MyDtrx.DESCR = MyDtrx.DESCR;
                MyDtrx.NO = MyDtrx.NO;
                if (this.TRIAL_RUN == true)
                    MyDtrx.TRIAL_RUN = "T";
                else
                    MyDtrx.TRIAL_RUN = "F";
                MyDtrx.AMT_EE = OTSHORTFALL; //OT amount short paid
                if (string.IsNullOrEmpty(MyDtrx.FCURR_CODE))
                    MyDtrx.EXCHANGE_RATE = 1;
                else if (this.FCURR_CODE.Trim() == MyDtrx.FCURR_CODE.Trim())
                    MyDtrx.EXCHANGE_RATE = 1;
                else
                    MyDtrx.EXCHANGE_RATE = MyDtrx.EXCHANGE_RATE;

                MyDtrx.CPFREFERENCE = this._EMPLOYER_CPF_REF;
                MyLib = new Library();
                MyDtrx.AMT_EE = MyLib.FltRound(MyLib.FltRound(MyDtrx.AMT_EE, 8), 2);
                MyDtrx.Save(1);
            } else if (OTSHORTFALL >= 0) {
                if (MyDtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "OTDED", this.TRIAL_RAN)) {
                    MyDtrx.ID = MyDtrx.ID;
                    MyDtrx.DeleteCurrentRow();
                    MyDtrx.Save(1);
                }
            }
        } // ComputeOTDEDUCT

        /// <summary>
        /// Sums overtime allowance for EMPCODE from TArrays and writes the total to the OTALLWCODE
        /// allowance row. Column 0 of each row is the key passed to the P_DTRXOT lookup, and column
        /// 1 multiplies that row's RATE.
        /// </summary>
        protected void ComputeOTAllowance()
        {
            int No;
            double AmtAOT = 0;
            _P_DTRXOT MyDtrxOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW MyDtrx = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            Library MyLib = new Library();
            No = 0;
            // At most 16 rows (0 to 15) are read. A null array, or a row whose column 0 is 0, ends
            // the scan, so keys must be packed from row 0 without gaps.
            while (No <= 15) {
                if ((TArrays == null) || (TArrays[No, 0] == 0)) {
                    break;
                }

                try {
                    // Each term is rounded to two places before it is added; for example, RATE
                    // 12.5 with multiplier 3 adds 37.5. Keys without a P_DTRXOT row add nothing.
                    if (MyDtrxOT.LoadByKey(PERIOD, CYCLE, EMPCODE, System.Convert.ToInt32(TArrays[No, 0]), this.TRIAL_RAN))
                        AmtAOT = AmtAOT + MyLib.FltRound(MyDtrxOT.RATE * TArrays[No, 1], 2);
                } catch (Exception ex) {
                    // Conversion or lookup failures are rethrown with the original message
                    // attached.
                    throw new Exception("TArrays[No, 0] variable data error. Payrollmain.cs(ln:8952). " + ex.Message);
                }
                No++;
            }

            // A zero total writes nothing, so an existing allowance row keeps its old amount.
            if (AmtAOT != 0) {
                // An empty OTALLWCODE defaults to OTALLW, and the default is stored back into the
                // field for later calls.
                if (OTALLWCODE == string.Empty)
                    OTALLWCODE = "OTALLW";
                if (MyDtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, OTALLWCODE, this.TRIAL_RAN) == false) {
                    MyDtrx.AddNew();
                    MyDtrx.PAYCODE = OTALLWCODE;
                } else
                    MyDtrx.ID = MyDtrx.ID;
                MyDtrx.EMPCODE = MyDtrx.EMPCODE;
                MyDtrx.PERIOD = MyDtrx.PERIOD;
                MyDtrx.CYCLE = MyDtrx.CYCLE;
                MyDtrx.PAYCODE = MyDtrx.PAYCODE;
                MyDtrx.RATE = MyDtrx.RATE;
                MyDtrx.FREQUENCY = MyDtrx.FREQUENCY;
                MyDtrx.DESCR = MyDtrx.DESCR;
                MyDtrx.NO = MyDtrx.NO;
                MyDtrx.BATCH_GROUP = _BATCH_GROUP;
                if (this.TRIAL_RUN == true)
                    MyDtrx.TRIAL_RUN = "T";
                else
                    MyDtrx.TRIAL_RUN = "F";
                MyDtrx.AMT_EE = AmtAOT;
                if (string.IsNullOrEmpty(MyDtrx.FCURR_CODE))
                    MyDtrx.EXCHANGE_RATE = 1;
                else if (this.FCURR_CODE.Trim() == MyDtrx.FCURR_CODE.Trim())
                    MyDtrx.EXCHANGE_RATE = 1;
                else
                    MyDtrx.EXCHANGE_RATE = MyDtrx.EXCHANGE_RATE;

                MyDtrx.CPFREFERENCE = this._EMPLOYER_CPF_REF;
                MyLib = new Library();
                MyDtrx.AMT_EE = MyLib.FltRound(MyLib.FltRound(MyDtrx.AMT_EE, 8), 2);
                MyDtrx.Save(1);
            }
        } // ComputeOTAllowance

        /// <summary>
        /// Sets AMT_EE to 0 on the loaded sCODE allowance row for EMPCODE in this period and cycle,
        /// restamping batch group, pay code and trial flag before Save(8). Nothing happens when no
        /// row matches.
        /// </summary>
        protected void SetZero(string sCODE)
        {
            _P_DTRXAW MyDtrx = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            if (MyDtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, sCODE, this.TRIAL_RAN)) {
                for (int i = 0; i < MyDtrx.RowCount; i++) {
                    MyDtrx.AMT_EE = 0;
                    MyDtrx.EMPCODE = MyDtrx.EMPCODE;
                    MyDtrx.PERIOD = MyDtrx.PERIOD;
                    MyDtrx.CYCLE = MyDtrx.CYCLE;
                    MyDtrx.BATCH_GROUP = _BATCH_GROUP;
                    MyDtrx.PAYCODE = sCODE;
                    if (this.TRIAL_RUN == true)
                        MyDtrx.TRIAL_RUN = "T";
                    else
                        MyDtrx.TRIAL_RUN = "F";
                    MyDtrx.Save(8);
                }
            }
        } // SetZero

        /// <summary>
        /// Returns BASESALARY plus the sum of GRP_ALLOWANCE and GRP_AVG_SHIFT from YTD rows before
        /// PERIOD, divided by the month count of up to six. NPREVGRP_AMOUNT gets the same average
        /// plus BASEPREVIOUSSALARY.
        /// </summary>
        protected double GetGRPTotal()
        {
            string BPERIOD;
            int J, I, YearStart, MonthStart, DayStart, Mth;
            _YTDEMPL LYTDEMPL = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            YearStart = HIRED_DATE.Year;
            MonthStart = HIRED_DATE.Month;
            DayStart = HIRED_DATE.Day;

            // The month count runs from the hire month and is capped at 6. Example: PERIOD 202403
            // and a hire date in January 2023 give (2024*12+3) - (2023*12+1) = 14, capped to 6.
            Mth = (NYEAR * 12) + NMONTH - ((YearStart * 12) + MonthStart);
            if (Mth >= 6) Mth = 6;
            I = NMONTH;
            J = NYEAR;
            BPERIOD = PERIOD;

            // Steps back Mth-1 months from the current month, wrapping the year at January; for
            // the example above, five steps give BPERIOD 202310. When Mth is 1 or less, BPERIOD
            // stays PERIOD.
            for (int Cnt = Mth; Cnt > 1; Cnt--) {
                I--;
                if (I == 0) {
                    J--;
                    I = 12;
                    BPERIOD = J.ToString();
                } else
                    BPERIOD = J.ToString();
                BPERIOD = BPERIOD + I.ToString().PadLeft(2, '0');
            }

            NPREVGRP_AMOUNT = 0;
            NGRP_AMOUNT = 0;
            List<string> userField = new List<string>();
            userField.Add("GRP_ALLOWANCE");
            userField.Add("GRP_AVG_SHIFT");
            // Calculate GRP amount up to the current period for the last 6 months
            if (LYTDEMPL.LoadNearest(EMPCODE, BPERIOD, userField)) {
                LYTDEMPL.Rewind();
                // Rows returned from BPERIOD are summed in order until the first one at or after
                // PERIOD, so the current period is excluded.
                for (int I2 = 0; I2 < LYTDEMPL.RowCount; I2++) {
                    if (int.Parse(LYTDEMPL.PERIOD) >= int.Parse(PERIOD))
                        break;
                    NGRP_AMOUNT = NGRP_AMOUNT + LYTDEMPL.GRP_ALLOWANCE + LYTDEMPL.GRP_AVG_SHIFT;

                    LYTDEMPL.MoveNext();
                }
            }
            // When Mth is 0, meaning a hire in the current month, the division is skipped and the
            // raw sum is kept.
            if (Mth != 0) {
                NGRP_AMOUNT = lib.FltRound(NGRP_AMOUNT / Mth, 2);
            }
            // Both results are stored in fields, but only NGRP_AMOUNT is returned.
            NPREVGRP_AMOUNT = NGRP_AMOUNT + this.BASEPREVIOUSSALARY;
            NGRP_AMOUNT += this.BASESALARY;
            return NGRP_AMOUNT;
        }

        /// <summary>
        /// Prepares per-employee state before pay transactions are computed. It resets accumulators
        /// and flags, looks up exchange rates, runs Init.InitializeAll and Assign, and copies
        /// period dates and working-time settings. It then loads base salaries from the career
        /// record and fetches last-period absence and NPL rates. Values left at their defaults
        /// here, such as rates of 1 and zero wages, are what later computation sees when a lookup
        /// fails.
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

            _EXRATE MyEXRate = new _EXRATE(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAS MyPDTrxAS = new _P_DTRXAS(CONNECTIONS, TRANSACTIONS);
            _P_DTRXNH MyPDTrxNH = new _P_DTRXNH(CONNECTIONS, TRANSACTIONS);
            _P_DTRXND MyPDTrxND = new _P_DTRXND(CONNECTIONS, TRANSACTIONS);

            // Only multi-currency setups with a local currency look up rates; otherwise both rates
            // stay at 1.
            if (IS_MULTI_CURRENCY.Trim() == "MULTI") {
                if (LOCAL_CURR_CODE.Trim() != string.Empty) {
                    MyEXRate.ClearDataSet();
                    // NEXRATE is looked up with the key pair (local, employee currency) and
                    // NEXRATE_LOCAL with the reverse pair. A missing rate only adds an error
                    // message and leaves that rate at 1.
                    if (MyEXRate.LoadByKey(this.LOCAL_CURR_CODE, this.FCURR_CODE, this.PERIOD))
                        NEXRATE = MyEXRate.EX_RATE;
                    else
                        ErrMsg.Add("EMPLOYEE# " + EMPCODE + " CURRENCY CODE " + FCURR_CODE + " UNABLE TO LOCATE EXCHANGE RATE !");

                    MyEXRate.ClearDataSet();
                    if (MyEXRate.LoadByKey(this.FCURR_CODE, this.LOCAL_CURR_CODE, this.PERIOD))
                        NEXRATE_LOCAL = MyEXRate.EX_RATE;
                    else
                        ErrMsg.Add("EMPLOYEE# " + EMPCODE + " CURRENCY CODE " + LOCAL_CURR_CODE + " UNABLE TO LOCATE EXCHANGE RATE !");

                    MyEXRate = null;
                }
            }

            //SUBROUTINE SECTION
            this.Init.PROFILECODE = this._PROFILECODE;
            // Period dates and working-time values are copied from Init only after InitializeAll
            // has filled them from dr.
            this.Init.InitializeAll(false, dr);
            this.Assign();
            this.PERIODSTARTDATE = Init.PERIODSTARTDATE;
            this.PERIODMIDDATE = Init.PERIODMIDDATE;
            this.PERIODENDDATE = Init.PERIODENDDATE;
            this.LASTPERIOD = Init.LASTPERIOD;
            this.LASTMTHNDAYS = Init.LASTMTHNDAYS;
            this.HRSWORKPERDAY = Init.HRSWORKPERDAY;
            this.HRS_WORK_PERYEAR = Init.HRS_WORK_PERYEAR;
            this.HRSWORKPERYEAR = Init.HRS_WORK_PERYEAR;
            this.DAY_WORK_PERWEEK = Init.DAY_WORK_PERWEEK;
            this.DAYSWORKPERWEEK = Init.DAY_WORK_PERWEEK;
            this.IS_FWL_CONVERT_PR = false;
            this.CURRENTDAILYRATE = 0.0d;
            this.PREVIOUSDAILYRATE = 0.0d;
            this.ALLOWANCESUBNPL = 0d;
            this.ALLOWANCESUBGRP = 0d;
            this.CURRENTHOURLYRATE = 0d;
            this.PREVIOUSHOURLYRATE = 0d;
            this.CPFWAGE = 0d;
            this.CPFAWWAGE = 0d;
            this.CPFORDWAGE = 0d;
            this.NCPFWAGE = 0d;
            this.NONCPFWAGE = 0d;
            this.NCPFORDWAGE = 0d;
            this.EMPLOYERCPFPAY = 0d;
            this.EMPLOYEECPFPAY = 0d;
            this.NCPFAWWAGE = 0d;
            this.INCLUDEVOLUNTORY = "Y";
            this.DAILYRATE = 0d;
            this.HOURLYRATE = 0d;
            this.MVP9397 = false;
            this.MVP2000 = false;
            this.NACTSALARY = 0d;
            this.BASEOTPREVIOUSSALARY = 0d;
            this.NCPFAWCAP = 0d;
            this.Basic.EMPLOYMENT_TYPE = EmploymentType;
            this.Basic.WeeklyAdHoc = this.WeeklyAdHoc;
            this.Basic.IsComputeBasic = this.IsComputeBasic;
            this.SalaryComponentLeave = 0d;
            this.SalaryComponentOverTime = 0d;
            this.SalaryComponentGrp = 0d;
            this.SalaryComponentLeave_L = 0d;
            this.SalaryComponentOverTime_L = 0d;
            this.SalaryComponentGrp_L = 0d;

            // Only CODE1 "R" gets a last-month salary for overtime. For CUSTOMID L_NPL, the
            // previous salary also comes from the last-month career value instead of the old one.
            if (this.CODE1.Trim() == "R")
                this.BASEOTPREVIOUSSALARY = this.Basic.GetBasicSalaryFromCareer("LMTH");
            else
                this.BASEOTPREVIOUSSALARY = 0d;

            this.BASEPREVIOUSSALARY = this.Basic.GetBasicSalaryFromCareer("OLD");
            if (this.CUSTOMID == "L_NPL") this.BASEPREVIOUSSALARY = this.Basic.GetBasicSalaryFromCareer("LMTH");
            this.BASESALARY = this.Basic.GetBasicSalaryFromCareer("NEW");
            this.HRSWORKPERYEAR = this.HRS_WORK_PERYEAR;

            // NWKMONTH comes from FUND_INITIAL when that is a whole number; blank, unparseable or
            // zero values all end up as 12.
            try {
                this.NWKMONTH = 12;
                if (this.FUND_INITIAL.Trim() != "") {
                    try {
                        this.NWKMONTH = System.Convert.ToInt32(this.FUND_INITIAL);
                    } catch {
                        this.NWKMONTH = 0d;
                    }
                }

                if (this.NWKMONTH == 0)
                    this.NWKMONTH = 12;
            } catch {
            }
            this.NMONTHPERYEAR = 12;

            this.DAILYRATE = Math.Round(this.DAILYRATE, 2, MidpointRounding.ToEven);
            this.HOURLYRATE = Math.Round(this.HOURLYRATE, 2, MidpointRounding.ToEven);
            this.NLNPLRATE = 0d;
            this.NLABSRATE = 0d;
            this.NLNPLHRRATE = 0d;

            Com.GetDecimal("OK_HOURRATE");
            // Last-period absence and NPL rates are loaded only for cycles E and M, and are zeroed
            // again for L_NPL.
            if (this.CYCLE == "E" || this.CYCLE == "M") {
                if (MyPDTrxAS.LoadByKey(LASTPERIOD, CYCLE, EMPCODE, "Absent-C"))
                    NLABSRATE = MyPDTrxAS.RATE;
                if (MyPDTrxNH.LoadByKey(LASTPERIOD, CYCLE, EMPCODE, "NPL Hr-C", TRIAL_RAN))
                    NLNPLHRRATE = MyPDTrxNH.RATE;
                if (MyPDTrxND.LoadByKey(LASTPERIOD, CYCLE, EMPCODE, "NPL Day-C", TRIAL_RAN))
                    NLNPLRATE = MyPDTrxND.RATE;

                if (CUSTOMID == "L_NPL") {
                    NLNPLRATE = 0d;
                    NLABSRATE = 0d;
                    NLNPLHRRATE = 0d;
                }
            }

            this.NGRP_AMOUNT = 0d;
            // GRP averaging runs only for VDL when the job grade starts with PE or PF; otherwise
            // NGRP_AMOUNT stays 0. GetGRPTotal's return value is not used here, because it also
            // sets NGRP_AMOUNT and NPREVGRP_AMOUNT.
            if (this.CUSTOMID == "VDL") {
                if (this.JOB_GRADE_CODE.Substring(0, 2) == "PE" ||
                    this.JOB_GRADE_CODE.Substring(0, 2) == "PF")
                    GetGRPTotal();
            }
        } // GetGlobalPayTrx_var

        /// <summary>
        /// Sets AMT_EE to 0 on the loaded allowance row for EMPCODE in this period and cycle,
        /// across all pay codes, stamping batch group, trial flag and CPF reference before Save(9).
        /// Unlike the pay-code overload, it keeps the row's PAYCODE and also sets CPFREFERENCE.
        /// </summary>
        protected void SetZero()
        {
            _P_DTRXAW MyDtrx = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            if (MyDtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIAL_RAN)) {
                for (int i = 0; i < MyDtrx.RowCount; i++) {
                    MyDtrx.AMT_EE = 0;
                    MyDtrx.EMPCODE = MyDtrx.EMPCODE;
                    MyDtrx.PERIOD = MyDtrx.PERIOD;
                    MyDtrx.CYCLE = MyDtrx.CYCLE;
                    MyDtrx.BATCH_GROUP = _BATCH_GROUP;
                    if (this.TRIAL_RUN == true)
                        MyDtrx.TRIAL_RUN = "T";
                    else
                        MyDtrx.TRIAL_RUN = "F";
                    MyDtrx.CPFREFERENCE = this._EMPLOYER_CPF_REF;
                    MyDtrx.Save(9);
                }
            }
        } // SetZero
    } // PAYROLL_MAIN
} // namespace
