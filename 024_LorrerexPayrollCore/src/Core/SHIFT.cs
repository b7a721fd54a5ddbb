/*
 * Builds and saves shift-allowance pay transaction rows for one employee, period and cycle. The
 * caller sets the connection, the transaction, PROFILECODE, the currency fields and the run flags,
 * then calls GeneratePayTransaction. That method loads the shift rate rows for the profile and
 * handles only the rows with a positive rate. For each one it loads or creates the matching
 * transaction row, works out the amount from rate times frequency or from a script formula, fills
 * in the currency amounts, rounds, saves, and adds the amount to NTOTAL_SHIFTALLOWANCE. The rate
 * of the row in progress is kept in _PPARA_SF_RATE, which validShf and CalShfrate read.
 */
using System;
using System.Data;
using Lorrerex.PayrollScript.Core;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.DbUtil;

namespace Lorrerex.PayrollCore.Core
{
    public class SHIFT
    {
        /// <summary>
        /// Created at the start of GeneratePayTransaction and set back to null at its end, so it is
        /// only live during that call.
        /// </summary>
        protected SCRIPT_MAIN SM;
        public IDbConnection CONNECTIONS;
        public IDbTransaction TRANSACTIONS;
        public COMPUTATIONS Com = null;
        public Library Lib = null;
        /// <summary>
        /// Holds the shift rate rows loaded for PROFILECODE, and is replaced on each
        /// GeneratePayTransaction call.
        /// </summary>
        public _PPARA_SF Shift = null;
        /// <summary>
        /// Used as the conversion rate when the local and foreign currency codes differ. It
        /// defaults to 1.0, so an unset value leaves converted amounts equal to the base amount.
        /// </summary>
        private double _NEXRATE_LOCAL = 1.0;
        private double _NEXRATE = 1.0;
        /// <summary>
        /// GeneratePayTransaction calls Trim on LOCAL_CURR_CODE and F_CURR_CODE, so setting either
        /// one to null makes it throw. _EMPLOYER_CPF_REF has no initializer and starts as null.
        /// </summary>
        private string _EMPLOYER_CPF_REF, _LOCAL_CURR_CODE = "", _F_CURR_CODE = "", _COUNTRY = "SINGAPORE", _IS_MULTI_CURRENCY = "";
        private bool _XMONTH_EMPLOYEE, _IS_XMONTH;
        private string _DECIMALFORMAT;
        public string EMPLOYER_CPF_REF
        {
            set { _EMPLOYER_CPF_REF = value; }
            get { return _EMPLOYER_CPF_REF; }
        }

        public bool XMONTH_EMPLOYEE
        {
            set { _XMONTH_EMPLOYEE = value; }
            get { return _XMONTH_EMPLOYEE; }
        }

        public bool IS_XMONTH
        {
            set { _IS_XMONTH = value; }
            get { return _IS_XMONTH; }
        }

        private bool _TRIAL_RUN;
        private bool _SCRIPT_RUN;
        private string _EMPCODE;
        private string _PERIOD;
        private string _CYCLE;
        private double _PPARA_SF_RATE;
        private double _NTOTAL_SHIFTALLOWANCE;
        private string _COMPANY;
        private string _DEPT;
        private string _COSTCENTER;
        private string _CATEG;
        private string _COMPANYCODE;
        private string _PROFILECODE;
        private bool _CLEAR_VARIABLE;
        private string _CUSTOMID;
        private string _BATCH_GROUP;
        private string _CODE6;
        private int _DECIMALP;        
        private bool _RELOADBASIC;
        
        public int DECIMALP
        {
            get { return _DECIMALP; }
            set { _DECIMALP = value; }
        }       

        public string DECIMALFORMAT
        {
            get { return _DECIMALFORMAT; }
            set { _DECIMALFORMAT = value; }
        }

        /// <summary>
        /// Number of decimal places used to round the rate and the rate-times-frequency amount.
        /// Blank or null falls back to "2". A value that is not an integer, or that lies outside 0
        /// to 15 (the range Math.Round allows), makes GeneratePayTransaction throw a wrapped
        /// exception.
        /// </summary>
        public string CODE6
        {
            get
            {
                if (_CODE6 != null && _CODE6.Trim().Length > 0)
                    return _CODE6.Trim();
                else
                    return "2";
            }
            set { _CODE6 = value; }
        } 

        /// <summary>
        /// Char form of TRIAL_RUN, used as part of the transaction row key, so trial rows and final
        /// rows for the same shift are looked up separately.
        /// </summary>
        public char TRIAL_RAN
        {
            get
            {
                if (TRIAL_RUN) return 'T'; else return 'F';
            }            
        }


        public bool TRIAL_RUN
        {
            set { _TRIAL_RUN = value; }
            get { return _TRIAL_RUN; }
        }

        public bool SCRIPT_RUN
        {
            set { _SCRIPT_RUN = value; }
            get { return _SCRIPT_RUN; }
        }

        public string BATCH_GROUP
        {
            set { _BATCH_GROUP = value; }
            get { return _BATCH_GROUP; }
        }

        public string CUSTOMID
        {
            set { _CUSTOMID = value; }
            get { return _CUSTOMID; }
        }

        public bool CLEAR_VARIABLE
        {
            set { _CLEAR_VARIABLE = value; }
            get { return _CLEAR_VARIABLE; }
        }

        public string PROFILECODE
        {
            set { _PROFILECODE = value; }
            get { return _PROFILECODE; }
        }

        public string COMPANYCODE
        {
            set { _COMPANYCODE = value; }
            get { return _COMPANYCODE; }
        }

        /// <summary>
        /// Null or empty returns "NONE", so saved rows never carry a blank value. A value made only
        /// of spaces is returned as it is. DEPT, COSTCENTER, CATEG, EMPCODE, PERIOD and CYCLE
        /// follow the same rule.
        /// </summary>
        public string COMPANY
        {
            set { _COMPANY = value; }
            get
            {
                if (_COMPANY == "" || _COMPANY == null)
                    return "NONE";
                else
                    return _COMPANY;
            }
        }

        public string DEPT
        {
            set { _DEPT = value; }
            get
            {
                if (_DEPT == "" || _DEPT == null)
                    return "NONE";
                else
                    return _DEPT;
            }
        }

        public string COSTCENTER
        {
            set { _COSTCENTER = value; }
            get
            {
                if (_COSTCENTER == "" || _COSTCENTER == null)
                    return "NONE";
                else
                    return _COSTCENTER;
            }
        }

        public string CATEG
        {
            set { _CATEG = value; }
            get
            {
                if (_CATEG == "" || _CATEG == null)
                    return "NONE";
                else
                    return _CATEG;
            }
        }

        public string EMPCODE
        {
            set { _EMPCODE = value; }
            get
            {
                if (_EMPCODE == "" || _EMPCODE == null)
                    return "NONE";
                else
                    return _EMPCODE;
            }
        }

        /// <summary>
        /// An unset PERIOD reads as "NONE". That is longer than three characters, so the year parse
        /// in GeneratePayTransaction tries to convert "NONE" and throws.
        /// </summary>
        public string PERIOD
        {
            set { _PERIOD = value; }
            get
            {
                if (_PERIOD == "" || _PERIOD == null)
                    return "NONE";
                else
                    return _PERIOD;
            }
        }

        public string CYCLE
        {
            set { _CYCLE = value; }
            get
            {
                if (_CYCLE == "" || _CYCLE == null)
                    return "NONE";
                else
                    return _CYCLE;
            }
        }

        public double PPARA_SF_RATE
        {
            set { _PPARA_SF_RATE = value; }
            get { return _PPARA_SF_RATE; }
        }

        public double NTOTAL_SHIFTALLOWANCE
        {
            set { _NTOTAL_SHIFTALLOWANCE = value; }
            get { return _NTOTAL_SHIFTALLOWANCE; }
        }

        public double NEXRATE_LOCAL
        {
            set { _NEXRATE_LOCAL = value; }
            get { return _NEXRATE_LOCAL; }
        }

        public double NEXRATE
        {
            set { _NEXRATE = value; }
            get { return _NEXRATE; }
        }

        public string LOCAL_CURR_CODE
        {
            set { _LOCAL_CURR_CODE = value; }
            get { return _LOCAL_CURR_CODE; }
        }

        public string F_CURR_CODE
        {
            set { _F_CURR_CODE = value; }
            get { return _F_CURR_CODE; }
        }

        public string COUNTRY
        {
            set { _COUNTRY = value; }
            get { return _COUNTRY; }
        }

        public bool RELOADBASIC
        {
            set { _RELOADBASIC = value; }
            get { return _RELOADBASIC; }
        }

        public string IS_MULTI_CURRENCY
        {
            set { _IS_MULTI_CURRENCY = value; }
            get { return _IS_MULTI_CURRENCY; }
        }

        public SHIFT()
        {

        }

        /// <summary>
        /// Sets only the key fields and the connection objects. PROFILECODE, the currency fields
        /// and the flags must still be set through the properties before GeneratePayTransaction is
        /// called.
        /// </summary>
        public SHIFT(string EMPCODE, string PERIOD, string CYCLE, IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS):this()
        {
            _EMPCODE = EMPCODE;
            _PERIOD = PERIOD;
            _CYCLE = CYCLE;
            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS = TRANSACTIONS;
        }

        /// <summary>
        /// A rate of zero or below returns false, and that shift row is skipped with no transaction
        /// row written or saved.
        /// </summary>
        protected bool validShf()
        {
            if (_PPARA_SF_RATE > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the current shift row's rate unchanged. Rounding is done by the caller.
        /// </summary>
        protected double CalShfrate()
        {
            return _PPARA_SF_RATE;
        }

        /// <summary>
        /// Resets the running total to 0 and then adds one saved transaction row per positive-rate
        /// shift row. Any exception stops the loop, and the rows saved before it stay written
        /// through the shared transaction.
        /// </summary>
        public void GeneratePayTransaction()
        {
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            NTOTAL_SHIFTALLOWANCE = 0;
            Library lib_t = new Library();
            Shift = new _PPARA_SF(CONNECTIONS, TRANSACTIONS);
            _P_DTRXSF P_DTRXSHIFT = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
            Int32 year = DateTime.Now.Year;

            // When PERIOD is longer than three characters, its first four characters must parse as
            // an integer, for example "202403" gives 2024. Otherwise the method throws before any
            // row is touched.
            if (PERIOD.ToString().Length > 3)
            {
                try 
                { 
                    year = Convert.ToInt32(PERIOD.Substring(0, 4).Trim()); 
                }
                catch (Exception ex) 
                { 
                    throw new Exception("PERIOD variable data error. Shift.cs(ln:341). " + ex.Message); 
                }
            }
            // If the profile has no shift rows, nothing is written and NTOTAL_SHIFTALLOWANCE stays
            // 0.
            if (Shift.LoadByKey(PROFILECODE))
            {
                // Starts from the first row. The loop then walks RowCount rows and advances with
                // MoveNext.
                Shift.Rewind();
                for (int i = 0; i < Shift.RowCount; i++)
                {
                    _PPARA_SF_RATE = Shift.RATE;

                    if (validShf())
                    {
                        // Clears the rows left from the previous shift, so the load or AddNew
                        // below works on a fresh data set.
                        if (P_DTRXSHIFT != null && P_DTRXSHIFT.RowCount > 0)
                            P_DTRXSHIFT.ClearDataSet();
                        // The row is keyed by period, cycle, employee, shift status and trial
                        // flag. A new row starts with frequency 0, while an existing row keeps the
                        // frequency it already holds.
                        if (!P_DTRXSHIFT.LoadByKey(PERIOD, CYCLE, EMPCODE, Shift.SHIFT_STATUS, TRIAL_RAN))
                        {
                            P_DTRXSHIFT.AddNew();
                            P_DTRXSHIFT.FREQUENCY = 0;
                        }
                        else
                        {
                            P_DTRXSHIFT.ID = P_DTRXSHIFT.ID;
                            P_DTRXSHIFT.FREQUENCY = P_DTRXSHIFT.FREQUENCY;
                        }
                        P_DTRXSHIFT.PERIOD = PERIOD;
                        P_DTRXSHIFT.CYCLE = CYCLE;
                        P_DTRXSHIFT.EMPCODE = EMPCODE;
                        // The shift status becomes the row number and the trimmed description
                        // becomes the pay code. The same trimmed description is the formula code
                        // looked up when SCRIPT_RUN is set.
                        P_DTRXSHIFT.NO = Shift.SHIFT_STATUS;
                        P_DTRXSHIFT.PAYCODE = Shift.SHIFT_DESC.ToString().Trim();
                        P_DTRXSHIFT.SCURR_CODE = P_DTRXSHIFT.SCURR_CODE;
                        P_DTRXSHIFT.FCURR_CODE = F_CURR_CODE;
                        P_DTRXSHIFT.DESCR = Shift.SHIFT_DESC;
                        // Uses banker's rounding, so a rate of 2.125 with CODE6 "2" is stored as
                        // 2.12.
                        try { P_DTRXSHIFT.RATE = Math.Round(CalShfrate(), Convert.ToInt32(CODE6), MidpointRounding.ToEven); }
                        catch (Exception ex) 
                        { 
                            throw new Exception("CODE6 variable data error. Shift.cs(ln:384). " + ex.Message); 
                        }
                        P_DTRXSHIFT.AMT_ER = P_DTRXSHIFT.AMT_ER;
                        P_DTRXSHIFT.DEPARTMENT = DEPT;
                        P_DTRXSHIFT.COSTCENTER = COSTCENTER;
                        P_DTRXSHIFT.CATEGORY = CATEG;
                        P_DTRXSHIFT.COMPANY = COMPANY;
                        P_DTRXSHIFT.EXCHANGE_RATE = P_DTRXSHIFT.EXCHANGE_RATE;
                        P_DTRXSHIFT.BATCH_GROUP = _BATCH_GROUP;
                        if (TRIAL_RUN)
                            P_DTRXSHIFT.TRIAL_RUN = "T";
                        else
                            P_DTRXSHIFT.TRIAL_RUN = "F";

                        // Forces frequency to 0, so the computed amount becomes 0 unless a script
                        // formula supplies a non-zero value.
                        if (_CLEAR_VARIABLE) P_DTRXSHIFT.FREQUENCY = 0;

                        double dot_shift;
                        try
                        {
                            // Example: rate 2.12 times frequency 3 gives 6.36.
                            dot_shift = Math.Round(P_DTRXSHIFT.RATE * P_DTRXSHIFT.FREQUENCY, Convert.ToInt32(CODE6), MidpointRounding.ToEven);
                        }
                        catch (Exception ex) { throw new Exception("CODE6 variable data error. Shift.cs(ln:409). " + ex.Message); }

                        // With SCRIPT_RUN set, a non-zero formula result replaces rate times
                        // frequency, and a zero result falls back to it. The formula is evaluated
                        // twice when it is used.
                        if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(Shift.SHIFT_DESC.ToString().Trim(),EMPCODE,PERIOD,CYCLE) != 0)
                            P_DTRXSHIFT.AMT_EE = SM.GetValueFromFormulaCode(Shift.SHIFT_DESC.ToString().Trim(), EMPCODE, PERIOD, CYCLE);
                        else
                            P_DTRXSHIFT.AMT_EE = dot_shift;
                        // The exchange rate is 1.0 unless both currency codes are non-blank and
                        // differ after trimming, in which case it is NEXRATE_LOCAL.
                        if (F_CURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                        {
                            if (string.IsNullOrEmpty(F_CURR_CODE))
                                P_DTRXSHIFT.EXCHANGE_RATE = 1.0;
                            else if (LOCAL_CURR_CODE.Trim() == F_CURR_CODE.Trim())
                                P_DTRXSHIFT.EXCHANGE_RATE = 1.0;
                            else
                                P_DTRXSHIFT.EXCHANGE_RATE = NEXRATE_LOCAL;
                        }
                        else
                        {
                            P_DTRXSHIFT.EXCHANGE_RATE = 1.0;
                        }
                        if (!RELOADBASIC)
                        {
                            P_DTRXSHIFT.FCURR_CODE = P_DTRXSHIFT.FCURR_CODE;
                        }
                        else
                        {
                            P_DTRXSHIFT.FCURR_CODE = F_CURR_CODE;
                        }

                        // If the codes differ, the foreign amount equals AMT_EE and the converted
                        // amount is AMT_EE times NEXRATE_LOCAL, for example 100 times 1.35 gives
                        // 135. If they match, the exchange rate chosen above is 1.0, so both
                        // amounts equal AMT_EE.
                        if (LOCAL_CURR_CODE.Trim() != F_CURR_CODE.Trim())
                        {
                            P_DTRXSHIFT.FAMOUNT_EE = P_DTRXSHIFT.AMT_EE;
                            P_DTRXSHIFT.CV_AMT_EE = P_DTRXSHIFT.AMT_EE * NEXRATE_LOCAL;
                        }
                        else
                        {
                            P_DTRXSHIFT.FAMOUNT_EE = P_DTRXSHIFT.AMT_EE * P_DTRXSHIFT.EXCHANGE_RATE;
                            P_DTRXSHIFT.CV_AMT_EE = P_DTRXSHIFT.AMT_EE;
                        }
                        // Unless IS_MULTI_CURRENCY is exactly "MULTI" (case-sensitive), both
                        // foreign amounts are zeroed, overriding the branch above.
                        if (this.IS_MULTI_CURRENCY != "MULTI")
                        {
                            P_DTRXSHIFT.FAMOUNT_EE = 0;
                            P_DTRXSHIFT.CV_AMT_EE = 0;
                        }
                        // The saved row always carries the foreign code as its source currency and
                        // an exchange rate of 1. The rate chosen earlier only fed the amount
                        // calculation.
                        P_DTRXSHIFT.SCURR_CODE = F_CURR_CODE;
                        P_DTRXSHIFT.EXCHANGE_RATE = 1;

                        Lib = new Library();
                        // For INDONESIA, AMT_EE is rounded to a whole number with halves away from
                        // zero (2.5 becomes 3), and the foreign and converted amounts are left
                        // unrounded. Every other country rounds all three amounts through FltRound
                        // with 2 decimals.
                        if (COUNTRY == "INDONESIA")
                        {
                            P_DTRXSHIFT.AMT_EE = Math.Round(P_DTRXSHIFT.AMT_EE, 0, MidpointRounding.AwayFromZero);
                        }
                        else 
                        {
                            P_DTRXSHIFT.AMT_EE = Lib.FltRound(lib_t.FltRound(P_DTRXSHIFT.AMT_EE, 2), 2);
                            P_DTRXSHIFT.FAMOUNT_EE = Lib.FltRound(Lib.FltRound(P_DTRXSHIFT.FAMOUNT_EE, 2), 2);
                            P_DTRXSHIFT.CV_AMT_EE = Lib.FltRound(Lib.FltRound(P_DTRXSHIFT.CV_AMT_EE, 2), 2);
                        }
                        // Adds the final rounded AMT_EE, including any formula value, so the total
                        // matches what is saved.
                        NTOTAL_SHIFTALLOWANCE = NTOTAL_SHIFTALLOWANCE + P_DTRXSHIFT.AMT_EE;
                        P_DTRXSHIFT.CPFREFERENCE = _EMPLOYER_CPF_REF;
                        // One save per positive-rate shift row, through an object built with this
                        // instance's connection and transaction.
                        P_DTRXSHIFT.Save(2);

                    }
                    // Runs for every row, including skipped ones, so the loop always moves
                    // forward.
                    Shift.MoveNext();
                }
            }
            // Only reached on normal completion. If an exception is thrown earlier, SM keeps its
            // instance.
            SM = null;
        }
    }
}
