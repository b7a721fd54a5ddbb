/*
 * Builds rest-day pay lines for one employee, period and cycle, and saves each line as a _P_DTRXRD
 * record. GeneratePayTransaction reads every row of RESTDAY_TABLE, loads or creates the matching
 * record, sets its rate and amount, saves it and adds the amount to NTOTAL_RD. The rate comes from
 * CalCurrentRestdayRate. It forms an effective base from salary, group allowance and salary
 * component, caps it through RDCeil and ProcessCeiling, turns it into a daily rate by the CODE12
 * method, and passes it through MinRD. Rows whose status is not "C" may instead reuse last
 * period's rate through GetPreviousRD. Com, Lib, the connection and the salary fields must be set
 * before the run, and each rate calculation overwrites EFFECTIVEBASESALARY and
 * NCURRENTNPL_DAILYRATE.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript.Core;

namespace Lorrerex.PayrollCore.Core
{
	/// <summary>
	/// Holds one employee's pay context as settable fields. The rate methods read these fields
	/// rather than taking parameters, so every field they use must be filled in before
	/// GeneratePayTransaction runs.
	/// </summary>
	public class MAL_RESTDAY
	{
        public IDbConnection CONNECTIONS;
        public IDbTransaction TRANSACTIONS;
        /// <summary>
        /// Com supplies the decimal precision, the pay-transaction check and the daily-rate
        /// formulas. Nothing in this class creates it, so it must be assigned before
        /// GeneratePayTransaction or any rate method is called.
        /// </summary>
        public COMPUTATIONS Com;
        /// <summary>
        /// Lib is needed for the last-period lookup at the start of GeneratePayTransaction. Later
        /// in that method it is replaced by a new Library on each table row.
        /// </summary>
        public Library Lib;
        /// <summary>
        /// Created afresh from the connection and transaction at the start of each
        /// GeneratePayTransaction call, and used only when SCRIPT_RUN is true.
        /// </summary>
        protected SCRIPT_MAIN SM;

        /// <summary>
        /// Only _PROFILECODE gets the empty-string initializer. _EMPLOYER_CPF_REF starts as null
        /// and is copied as is into each saved record's CPFREFERENCE.
        /// </summary>
        private string _EMPLOYER_CPF_REF, _PROFILECODE = string.Empty;
        public string PROFILECODE
        {
            get { return _PROFILECODE; }
            set { _PROFILECODE = value; }
        }
        public string EMPLOYER_CPF_REF
        {
            get { return _EMPLOYER_CPF_REF; }
            set { _EMPLOYER_CPF_REF = value; }
        }
        /// <summary>
        /// CalCurrentRestdayRate compares these codes with CODE12 to choose how a monthly salary
        /// becomes a daily rate. They are exposed only through get-only properties, so the mapping
        /// cannot be changed at run time.
        /// </summary>
        private string _WORKINGDAY_PER_MTH = "01";
        private string _WORKINGDAY_PER_WEEK = "02";
        private string _DAY26_PER_MTH = "03";
        private string _DAY22_PER_MTH = "04";
        private string _DAY24_PER_MTH = "05";
        private string _CALENDAR_DAY = "06";
        private string _DAY14_PER_MTH = "07";
        private string _DAY30_PER_MTH = "08";
        private string _DAY16_PER_MTH = "09";
        private string _WORKING_HRS = "11";
        private string _WORKING_YEAR = "10";
        private bool _XMONTH_EMPLOYEE;

        public bool XMONTH_EMPLOYEE
        {
            get { return _XMONTH_EMPLOYEE; }
            set { _XMONTH_EMPLOYEE = value; }
        }
        private bool _IS_XMONTH;

        public bool IS_XMONTH
        {
            get { return _IS_XMONTH; }
            set { _IS_XMONTH = value; }
        }

        /// <summary>
        /// Added to the effective base for any status other than "L".
        /// </summary>
        public double SalaryComponent = 0;

        /// <summary>
        /// Added for status "L". CalCurrentRestdayRate copies SalaryComponent into it when it is
        /// zero, and that copy stays for later calls on the same instance.
        /// </summary>
        public double SalaryComponent_L = 0;
        private int _DECIMALP;

        public int DECIMALP
        {
            get { return _DECIMALP; }
            set { _DECIMALP = value; }
        }
        private string _DECIMALFORMAT;

        public string DECIMALFORMAT
        {
            get { return _DECIMALFORMAT; }
            set { _DECIMALFORMAT = value; }
        }
        /// <summary>
        /// Returns the trimmed stored value, or "2" when it is null, empty or only spaces. The
        /// setter stores the raw value.
        /// </summary>
        private string _CODE6;
        public string CODE6
        {
            get
            {
                if (_CODE6 != null && _CODE6.Trim().Length > 0)
                    return _CODE6.Trim();
                else
                    return "2";
            }
            set
            {
                _CODE6 = value;
            }
        }
        /// <summary>
        /// Char form of TRIAL_RUN, 'T' or 'F', passed as the trial key when loading current and
        /// previous rest-day records.
        /// </summary>
        public char TRIAL_RAN
        {
            get
            {
                if (this.TRIAL_RUN)
                    return 'T';
                else
                    return 'F';
            }
        }
        private bool _TRIAL_RUN;
        public bool TRIAL_RUN
        {
            get { return _TRIAL_RUN; }
            set { _TRIAL_RUN = value; }
        }
        private bool _SCRIPT_RUN;
        public bool SCRIPT_RUN
        {
            get { return _SCRIPT_RUN; }
            set { _SCRIPT_RUN = value; }
        }
        private string _BATCH_GROUP;
        public string BATCH_GROUP
        {
            get { return _BATCH_GROUP; }
            set { _BATCH_GROUP = value; }
        }
        private string _PERIOD;
        public string PERIOD
        {
            get { return _PERIOD; }
            set { _PERIOD = value; }
        }
        private string _CYCLE;
        public string CYCLE
        {
            get { return _CYCLE; }
            set { _CYCLE = value; }
        }
        private string _EMPCODE;
        public string EMPCODE
        {
            get { return _EMPCODE; }
            set { _EMPCODE = value; }
        }
        private int _NO;
        public int NO
        {
            get { return _NO; }
            set { _NO = value; }
        }
        private string _CDESC;
        public string CDESC
        {
            get { return _CDESC; }
            set { _CDESC = value; }
        }
        private double _NPREVIOUSSALARY;
        public double NPREVIOUSSALARY
        {
            get { return _NPREVIOUSSALARY; }
            set { _NPREVIOUSSALARY = value; }
        }
        private string _LPERIOD;
        public string LPERIOD
        {
            get { return _LPERIOD; }
            set { _LPERIOD = value; }
        }
        private double _EFFECTIVEBASESALARY;
        public double EFFECTIVEBASESALARY
        {
            get { return _EFFECTIVEBASESALARY; }
            set { _EFFECTIVEBASESALARY = value; }
        }
        private string _CODE15;
        public string CODE15
        {
            get { return _CODE15; }
            set { _CODE15 = value; }
        }
        private double _NALLOWANCESUB_GRP;
        public double NALLOWANCESUB_GRP
        {
            get { return _NALLOWANCESUB_GRP; }
            set { _NALLOWANCESUB_GRP = value; }
        }
        private bool _ISMONTHLYSTAFF;
        public bool ISMONTHLYSTAFF
        {
            get { return _ISMONTHLYSTAFF; }
            set { _ISMONTHLYSTAFF = value; }
        }
        private bool _ISDAILYRATESTAFF;
        public bool ISDAILYRATESTAFF
        {
            get { return _ISDAILYRATESTAFF; }
            set { _ISDAILYRATESTAFF = value; }
        }
        private double _NCURRENTNPL_DAILYRATE;
        public double NCURRENTNPL_DAILYRATE
        {
            get { return _NCURRENTNPL_DAILYRATE; }
            set { _NCURRENTNPL_DAILYRATE = value; }
        }
        private string _CODE12;
        public string CODE12
        {
            get { return _CODE12; }
            set { _CODE12 = value; }
        }
        private double _BASESALARY;
        public double BASESALARY
        {
            get { return _BASESALARY; }
            set { _BASESALARY = value; }
        }
        private double _ORIGINALBASESALARY;
        public double ORIGINALBASESALARY
        {
            get { return _ORIGINALBASESALARY; }
            set { _ORIGINALBASESALARY = value; }
        }
        private double _HRSWORKPERDAY;
        public double HRSWORKPERDAY
        {
            get { return _HRSWORKPERDAY; }
            set { _HRSWORKPERDAY = value; }
        }
        public string WORKINGDAY_PER_MTH
        {
            get { return _WORKINGDAY_PER_MTH; }
        }
        public string WORKINGDAY_PER_WEEK
        {
            get { return _WORKINGDAY_PER_WEEK; }
        }
        public string DAY26_PER_MTH
        {
            get { return _DAY26_PER_MTH; }
        }
        public string DAY22_PER_MTH
        {
            get { return _DAY22_PER_MTH; }
        }
        public string DAY24_PER_MTH
        {
            get { return _DAY24_PER_MTH; }
        }
        public string CALENDAR_DAY
        {
            get { return _CALENDAR_DAY; }
        }
        public string DAY14_PER_MTH
        {
            get { return _DAY14_PER_MTH; }
        }
        public string DAY30_PER_MTH
        {
            get { return _DAY30_PER_MTH; }
        }
        public string DAY16_PER_MTH
        {
            get { return _DAY16_PER_MTH; }
        }
        /// <summary>
        /// Unlike the fixed codes above, PAYGROUP and LAST_MONTH_CALENDAR_DAY are settable, so
        /// changing them changes which CODE12 value selects their formulas.
        /// </summary>
        private string _PAYGROUP = "14";
        public string PAYGROUP
        {
            get { return _PAYGROUP; }
            set { _PAYGROUP = value; }
        }
        private string _LAST_MONTH_CALENDAR_DAY = "15";
        public string LAST_MONTH_CALENDAR_DAY
        {
            get { return _LAST_MONTH_CALENDAR_DAY; }
            set { _LAST_MONTH_CALENDAR_DAY = value; }
        }
        public string WORKING_HRS
        {
            get { return _WORKING_HRS; }
        }
        public string WORKING_YEAR
        {
            get { return _WORKING_YEAR; }
        }
        private double _WORKDAYFHALF;
        public double WORKDAYFHALF
        {
            get { return _WORKDAYFHALF; }
            set { _WORKDAYFHALF = value; }
        }
        private double _WORKDAYSHALF;
        public double WORKDAYSHALF
        {
            get { return _WORKDAYSHALF; }
            set { _WORKDAYSHALF = value; }
        }
        private double _LASTMTHNDAYS;
        public double LASTMTHNDAYS
        {
            get { return _LASTMTHNDAYS; }
            set { _LASTMTHNDAYS = value; }
        }
        private double _DAYWORKPERWEEK;
        public double DAYWORKPERWEEK
        {
            get { return _DAYWORKPERWEEK; }
            set { _DAYWORKPERWEEK = value; }
        }
        private double _WKDAYVALUE;
        public double WKDAYVALUE
        {
            get { return _WKDAYVALUE; }
            set { _WKDAYVALUE = value; }
        }
        private double _NWKMONTH;
        public double NWKMONTH
        {
            get { return _NWKMONTH; }
            set { _NWKMONTH = value; }
        }
        private double _NTOTAL_RD;
        public double NTOTAL_RD
        {
            get { return _NTOTAL_RD; }
            set { _NTOTAL_RD = value; }
        }
        private double _LASTMTHSALARY;
        public double LASTMTHSALARY
        {
            get { return _LASTMTHSALARY; }
            set { _LASTMTHSALARY = value; }
        }
        private double _BASEPREVIOUSSALARY;
        public double BASEPREVIOUSSALARY
        {
            get { return _BASEPREVIOUSSALARY; }
            set { _BASEPREVIOUSSALARY = value; }
        }
        private string _CUSTOMID1;
        public string CUSTOMID1
        {
            get { return _CUSTOMID1; }
            set { _CUSTOMID1 = value; }
        }
        private bool _CLEAR_VARIABLE;
        public bool CLEAR_VARIABLE
        {
            get { return _CLEAR_VARIABLE; }
            set { _CLEAR_VARIABLE = value; }
        }
        private string _DEPARTMENT;
        public string DEPARTMENT
        {
            get { return _DEPARTMENT; }
            set { _DEPARTMENT = value; }
        }
        private string _COSTCENTER;
        public string COSTCENTER
        {
            get { return _COSTCENTER; }
            set { _COSTCENTER = value; }
        }
        private string _CATEGORY;
        public string CATEGORY
        {
            get { return _CATEGORY; }
            set { _CATEGORY = value; }
        }
        private string _COMPANY;
        public string COMPANY
        {
            get { return _COMPANY; }
            set { _COMPANY = value; }
        }
        /// <summary>
        /// Key into the _RDCEILING table. When no row matches, RDCeil falls back to the three
        /// CS_RD_CEILING values.
        /// </summary>
        public string ClassificationCode { get; set; }
        public double CS_RD_CEILING_MAX { get; set; } 
        public double CS_RD_CEILING_MIN { get; set; } 
        public string CS_RD_CEILING_BASIC { get; set; } 
        /// <summary>
        /// TotalAllowRD and TotalShiftRD are summed and passed to RDCeil as the allowance part of
        /// the ceiling.
        /// </summary>
        public double TotalAllowRD { get; set; }
        public double TotalShiftRD { get; set; } 
        /// <summary>
        /// SDF_MIN is the floor applied in MinRD, and zero turns it off.
        /// </summary>
        public double SDF_MIN { get; set; }
        public double SDF_MAX { get; set; }
        /// <summary>
        /// Each row must supply the RD_RATE, RD_TYPE, RD_DESC and RD_STATUS columns read by
        /// GeneratePayTransaction. A null or empty table makes the run save nothing.
        /// </summary>
        private DataTable _RESTDAY_TABLE = new DataTable();
        public DataTable RESTDAY_TABLE
        {
            get { return _RESTDAY_TABLE; }
            set { _RESTDAY_TABLE = value; }
        }
        /// <summary>
        /// COUNTRY steers rounding and ceiling rules. "INDONESIA" rounds amounts to whole units,
        /// while "MALAYSIA" defaults an empty ceiling flag to "0" and changes the scan in
        /// GetPreviousRD.
        /// </summary>
        private string _COUNTRY = "SINGAPORE";
        public string COUNTRY
        {
            get { return _COUNTRY; }
            set { _COUNTRY = value; }
        }
        private string _CUSTOMIZE_COMPANY = string.Empty;
        public string CUSTOMIZE_COMPANY
        {
            get { return _CUSTOMIZE_COMPANY; }
            set { _CUSTOMIZE_COMPANY = value; }
        }

		public MAL_RESTDAY()
		{

		}

		/// <summary>
		/// Stores only the record keys, the connection and the transaction. Com, Lib and the salary
		/// fields still have to be set by the caller.
		/// </summary>
		public MAL_RESTDAY(string EMPCODE,string PERIOD,string CYCLE,
			IDbConnection CONNECTIONS,IDbTransaction TRANSACTIONS) 
		{
			this._EMPCODE=EMPCODE;
			this._PERIOD=PERIOD;
			this._CYCLE=CYCLE;
			this.CONNECTIONS=CONNECTIONS;
			this.TRANSACTIONS=TRANSACTIONS;
		}

        /// <summary>
        /// CTYPE is passed only to Com.CheckPayTransaction, which decides whether any rows are
        /// processed at all.
        /// </summary>
        public void GeneratePayTransaction(string CTYPE)
        {
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);

            if (Com.CheckPayTransaction(CTYPE))
            {
                // The precision is fetched before the company override, so the two-decimal
                // override wins for that one CUSTOMIZE_COMPANY value.
                Com.GetDecimal("O");

                if (CUSTOMIZE_COMPANY == "TPL") Com.DECIMALP = 2;

                #region Monthly Staff Calc
                // The last period is stored in _LPERIOD because GetPreviousRD and Get_PrevGRPRate
                // both read it, so it must be set before any rate is computed.
                _LPERIOD = Lib.GetLastPeriod(PERIOD);
                // The total is reset before the empty-table check, so an empty table leaves it at
                // zero rather than at an earlier call's sum.
                NTOTAL_RD = 0;
                _NPREVIOUSSALARY = LASTMTHSALARY;
                // One record object is reused for every row and cleared before each load, so each
                // row writes only its own record.
                _P_DTRXRD REST_DAY = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
                if (RESTDAY_TABLE == null || RESTDAY_TABLE.Rows.Count == 0)
                    return;
                for (int i = 0; i < RESTDAY_TABLE.Rows.Count; i++)
                {
                    string strType = "";
                    double RD_Factor = 0;

                    // A DBNull cell converts to an empty string, so both null and DBNull give a
                    // factor of zero. Text that is not a number stops the whole run with a wrapped
                    // exception.
                    if (RESTDAY_TABLE.Rows[i]["RD_RATE"] != null && RESTDAY_TABLE.Rows[i]["RD_RATE"].ToString() != "")
                    {
                        try
                        {
                            RD_Factor = Convert.ToDouble(RESTDAY_TABLE.Rows[i]["RD_RATE"].ToString());
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("PPARA_RD.RD_RATE variable data error. Mal_RestDay.cs(ln:666). " + ex.Message);
                        }
                    }
                    else
                        RD_Factor = 0;

                    // The numeric type is the NO key used to load and save the record. The trimmed
                    // text form is kept separately for OT_TYPE.
                    int iType = 0;
                    if (RESTDAY_TABLE.Rows[i]["RD_TYPE"] != null &&
                            RESTDAY_TABLE.Rows[i]["RD_TYPE"].ToString() != "")
                    {
                        try
                        {
                            iType = Convert.ToInt32(RESTDAY_TABLE.Rows[i]["RD_TYPE"]);
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("PPARA_RD.RD_TYPE variable data error. Mal_RestDay.cs(ln:681). " + ex.Message);
                        }
                    }
                    else
                        iType = 0;

                    if (RESTDAY_TABLE.Rows[i]["RD_TYPE"] != null &&
                        RESTDAY_TABLE.Rows[i]["RD_TYPE"].ToString() != "")
                        strType = RESTDAY_TABLE.Rows[i]["RD_TYPE"].ToString().Trim();
                    else
                        strType = "";

                    // The description becomes the pay code and the lookup name for script
                    // formulas. Upper-cased, it is also the key passed to GetPreviousRD.
                    CDESC = RESTDAY_TABLE.Rows[i]["RD_DESC"].ToString().Trim();

                    if (REST_DAY != null && REST_DAY.RowCount > 0) REST_DAY.ClearDataSet();
                    // A new record starts with FREQUENCY 0, so its amount is zero unless a script
                    // formula supplies a value. An existing record keeps its ID and FREQUENCY and
                    // gets only its pay code overwritten.
                    if (!REST_DAY.LoadByKey(PERIOD, CYCLE, EMPCODE, iType, TRIAL_RAN))
                    {
                        REST_DAY.AddNew();
                        REST_DAY.PAYCODE = CDESC;
                        REST_DAY.FREQUENCY = 0;
                    }
                    else
                    {
                        REST_DAY.Rewind();
                        REST_DAY.ID = REST_DAY.ID;
                        REST_DAY.PAYCODE = CDESC;
                        REST_DAY.FREQUENCY = REST_DAY.FREQUENCY;
                    }

                    // Status "C" uses the current salary. The daily rate is rounded half-to-even,
                    // then multiplied by the factor and rounded half away from zero. Example: a
                    // daily rate of 80.00 and a factor of 1.5 give 120.00.
                    if (RESTDAY_TABLE.Rows[i]["RD_STATUS"].ToString().Trim() == "C")
                    {
                        REST_DAY.RATE = Math.Round(CalCurrentRestdayRate(ORIGINALBASESALARY, "C"), Com.DECIMALP, MidpointRounding.ToEven);

                        // rate * rest day rate factor
                        REST_DAY.RATE = Math.Round(REST_DAY.RATE * RD_Factor, Com.DECIMALP, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        // For this one CUSTOMID1 value the rate is taken from BASEPREVIOUSSALARY
                        // with status "L" and is not multiplied by RD_Factor.
                        if (CUSTOMID1 == "JALNODEX")
                        {
                            REST_DAY.RATE = Math.Round(CalCurrentRestdayRate(BASEPREVIOUSSALARY, "L"), Com.DECIMALP, MidpointRounding.ToEven);
                        }
                        else
                        {
                            // The current rate is computed before the previous-period lookup,
                            // which also refreshes EFFECTIVEBASESALARY and NCURRENTNPL_DAILYRATE.
                            // Last period's "C" rate with the same factor is used when found, and
                            // a result of 0 falls back to the current rate times the factor.
                            // Example: with no previous match, a current rate of 60.00 and a
                            // factor of 2 give 120.00.
                            double Curr_RD_Rate = Math.Round(CalCurrentRestdayRate(ORIGINALBASESALARY, "C"), Com.DECIMALP, MidpointRounding.ToEven);
                            REST_DAY.RATE = GetPreviousRD(RD_Factor, REST_DAY.PAYCODE.Trim().ToUpper(), _LPERIOD, RESTDAY_TABLE.Rows[i]["RD_STATUS"].ToString().Trim());

                            if (REST_DAY.RATE == 0)
                            {
                                REST_DAY.RATE = Math.Round(Curr_RD_Rate * RD_Factor, Com.DECIMALP, MidpointRounding.AwayFromZero);
                            }
                        }
                    }

                    // A non-zero script result for the pay code replaces frequency times rate. A
                    // script result of exactly zero falls back to the frequency formula.
                    if (SCRIPT_RUN && (SM.GetValueFromFormulaCode(REST_DAY.PAYCODE, EMPCODE, PERIOD, CYCLE) != 0))
                        REST_DAY.AMT_EE = SM.GetValueFromFormulaCode(REST_DAY.PAYCODE, EMPCODE, PERIOD, CYCLE);
                    else
                        REST_DAY.AMT_EE = REST_DAY.FREQUENCY * REST_DAY.RATE;

                    Lib = new Library();
                    // Example: 1234.5 becomes 1235 for Indonesia, while other countries keep two
                    // decimals through Lib.FltRound.
                    if (COUNTRY == "INDONESIA")
                    {
                        REST_DAY.AMT_EE = Math.Round(REST_DAY.AMT_EE, 0, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        REST_DAY.AMT_EE = Lib.FltRound(Lib.FltRound(REST_DAY.AMT_EE, 2), 2);
                    }
                    REST_DAY.DESCR = CDESC;
                    REST_DAY.FACTOR = RD_Factor;
                    REST_DAY.OT_TYPE = strType;
                    REST_DAY.NO = iType;
                    REST_DAY.EMPCODE = EMPCODE;
                    REST_DAY.PERIOD = PERIOD;
                    REST_DAY.CYCLE = CYCLE;
                    REST_DAY.DEPARTMENT = _DEPARTMENT;
                    REST_DAY.COSTCENTER = _COSTCENTER;
                    REST_DAY.CATEGORY = _CATEGORY;
                    REST_DAY.COMPANY = _COMPANY;
                    REST_DAY.BATCH_GROUP = _BATCH_GROUP;
                    REST_DAY.CPFREFERENCE = _EMPLOYER_CPF_REF;

                    // Stored as text "T" or "F", matching the char used in the load key.
                    REST_DAY.TRIAL_RUN = (TRIAL_RUN) ? "T" : "F";

                    REST_DAY.CPFREFERENCE = _EMPLOYER_CPF_REF;

                    // Amounts are saved with an exchange rate of 1 and blank currency codes.
                    REST_DAY.EXCHANGE_RATE = 1;
                    REST_DAY.FCURR_CODE = "";
                    REST_DAY.SCURR_CODE = "";
                    REST_DAY.Save(1);
                    // The rounded amount is what gets added, so NTOTAL_RD equals the sum of the
                    // saved AMT_EE values.
                    NTOTAL_RD += REST_DAY.AMT_EE;
                }
                #endregion

            }

        }

        /// <summary>
        /// Returns GRP_TOTAL from the employee's year-to-date row for the last period, or NRATE
        /// unchanged when no row loads. LPERIOD must already have been set by
        /// GeneratePayTransaction.
        /// </summary>
        protected double Get_PrevGRPRate(double NRATE)
        {

            double GRP_RATE = NRATE;
            _YTDEMPL YTDEMPL = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
            if (YTDEMPL.LoadByKey(EMPCODE, LPERIOD, CYCLE, (List<string>)null))
            {
                YTDEMPL.Rewind();
                GRP_RATE = YTDEMPL.GRP_TOTAL;
            }
            YTDEMPL = null;
            return GRP_RATE;

        }

        /// <summary>
        /// Returns the daily rest-day rate before the factor is applied. Status "L" selects
        /// last-period inputs and any other value selects current ones. The method also leaves
        /// EFFECTIVEBASESALARY and NCURRENTNPL_DAILYRATE set for later readers.
        /// </summary>
        protected double CalCurrentRestdayRate(double NBaseSalary, string Status)
        {
            EFFECTIVEBASESALARY = NBaseSalary;
            if (SalaryComponent_L == 0) SalaryComponent_L = SalaryComponent;
            // With CODE15 "G", the base for "L" is replaced by last period's group total, while
            // the current base has NALLOWANCESUB_GRP added to it.
            if (this._CODE15 == "G")
            {
                if (Status == "L")
                    EFFECTIVEBASESALARY = Get_PrevGRPRate(EFFECTIVEBASESALARY);
                else
                    EFFECTIVEBASESALARY = NBaseSalary + this.NALLOWANCESUB_GRP;
            }
            if (Status == "L")
                EFFECTIVEBASESALARY += SalaryComponent_L;
            else
                EFFECTIVEBASESALARY += SalaryComponent;

            string _code;
            // The ceiling receives the salary-plus-component base as Basic, and the rest-day
            // allowance and shift totals as Allw.
            double allow_sum = TotalAllowRD + TotalShiftRD;
            EFFECTIVEBASESALARY = RDCeil(EFFECTIVEBASESALARY, allow_sum);

            if (ISMONTHLYSTAFF)
            {
                NCURRENTNPL_DAILYRATE = 0;
                // An empty CODE12 defaults to "02", the per-week method. A null or unmatched code
                // matches no branch and leaves the rate at zero before MinRD.
                _code = CODE12;

                if (_code == "") _code = "02";

                // This method also takes both half-month working-day counts and last month's day
                // count, which must be set beforehand.
                if (_code == WORKINGDAY_PER_MTH)
                {
                    NCURRENTNPL_DAILYRATE = Com.CalWorkDayMonthFormula(true, EFFECTIVEBASESALARY, WORKDAYFHALF, WORKDAYSHALF, LASTMTHNDAYS);
                }
                else if (_code == WORKINGDAY_PER_WEEK)
                {
                    NCURRENTNPL_DAILYRATE = Com.CalWorkDayWeekFormula(EFFECTIVEBASESALARY, DAYWORKPERWEEK);
                }
                else if (_code == DAY26_PER_MTH)
                {
                    NCURRENTNPL_DAILYRATE = Com.CalDay26MonthFormula(EFFECTIVEBASESALARY);
                }
                else if (_code == DAY22_PER_MTH)
                {
                    NCURRENTNPL_DAILYRATE = Com.CalDay22MonthFormula(EFFECTIVEBASESALARY);
                }
                else if (_code == CALENDAR_DAY)
                {
                    NCURRENTNPL_DAILYRATE = Com.CalendarDayFormula(EFFECTIVEBASESALARY);
                }
                else if (_code == DAY14_PER_MTH)
                {
                    NCURRENTNPL_DAILYRATE = Com.CalDay14MonthFormula(EFFECTIVEBASESALARY);
                }
                else if (_code == DAY24_PER_MTH)
                {
                    NCURRENTNPL_DAILYRATE = Com.CalDay24MonthFormula(EFFECTIVEBASESALARY);
                }
                else if (_code == DAY16_PER_MTH)
                {
                    NCURRENTNPL_DAILYRATE = Com.CalDay16MonthFormula(EFFECTIVEBASESALARY);
                }
                else if (_code == DAY30_PER_MTH)
                {
                    NCURRENTNPL_DAILYRATE = Com.CalDay30MonthFormula(EFFECTIVEBASESALARY);
                }
                else if (_code == WORKING_HRS)
                {
                    NCURRENTNPL_DAILYRATE = Com.WorkingHrsYearFormula(EFFECTIVEBASESALARY);
                }
                else if (_code == WORKING_YEAR)
                {
                    // The working-year formula also reads WKDAYVALUE and NWKMONTH.
                    NCURRENTNPL_DAILYRATE = Com.CalWorkDayMonthFormulaYear(EFFECTIVEBASESALARY, WKDAYVALUE, NWKMONTH);
                }
                else if (_code == PAYGROUP)
                {
                    NCURRENTNPL_DAILYRATE = Com.CalPayGroupMonthFormula(EFFECTIVEBASESALARY);
                }
                else if (_code == LAST_MONTH_CALENDAR_DAY)
                {
                    NCURRENTNPL_DAILYRATE = Com.CalLastMonthDayFormula(EFFECTIVEBASESALARY);
                }
            }
            else if (ISDAILYRATESTAFF)
            {
                // Daily-rated staff use the capped effective base directly as the daily rate.
                NCURRENTNPL_DAILYRATE = EFFECTIVEBASESALARY;
            }
            else
            {
                // This branch uses BASESALARY times HRSWORKPERDAY, so the ceiling, group allowance
                // and salary components worked out above do not enter it.
                NCURRENTNPL_DAILYRATE = BASESALARY * HRSWORKPERDAY;
            }
            // MinRD runs last, so a fixed classification rate or the SDF_MIN floor overrides the
            // result of every branch above.
            NCURRENTNPL_DAILYRATE = MinRD(NCURRENTNPL_DAILYRATE);

            return NCURRENTNPL_DAILYRATE;
        }


        /// <summary>
        /// Caps Basic plus Allw using the classification's ceiling row when one loads, or the
        /// CS_RD_CEILING values otherwise. The flag decides what ProcessCeiling caps.
        /// </summary>
        public double RDCeil(double Basic, double Allw)
        {
            // For Malaysia an empty flag is stored back as "0", which makes ProcessCeiling return
            // the plain sum. This change persists on the instance.
            if (COUNTRY == "MALAYSIA" && string.IsNullOrEmpty(CS_RD_CEILING_BASIC))
                CS_RD_CEILING_BASIC = "0";

            double maxval, minval;
            double Rtn_value = 0;

            // Null is replaced with an empty string so the Trim calls here and in MinRD cannot
            // fail.
            if (ClassificationCode == null)
                ClassificationCode = string.Empty;

            _RDCEILING rdCeil = new _RDCEILING(CONNECTIONS, TRANSACTIONS);
            if (!rdCeil.LoadByKey(ClassificationCode.Trim()))
            {
                maxval = CS_RD_CEILING_MAX;
                minval = CS_RD_CEILING_MIN;
                Rtn_value = ProcessCeiling(CS_RD_CEILING_BASIC, Basic, Allw, maxval, minval);
            }
            else
            {
                maxval = rdCeil.RD_CEILING_MAX;
                minval = rdCeil.RD_CEILING_MIN;
                Rtn_value = ProcessCeiling(rdCeil.RD_CEILING_BASIC, Basic, Allw, maxval, minval);
            }


            return Rtn_value;
        }

        /// <summary>
        /// Two-flag form. "N","N" returns the uncapped sum with no floor. "Y","Y" caps the sum, and
        /// "Y","N" caps basic alone, when MaxLimit is non-zero. Any other pair leaves 0, which the
        /// MinLimit floor then raises.
        /// </summary>
        [Obsolete]
        private double ProcessCeiling(string Flag1, string Flag2, double Basic, double Allw, double MaxLimit, double MinLimit)
        {
            double fMaxCeil = 0;

            if (Flag1 == "N" && Flag2 == "N")
            {
                fMaxCeil = Basic + Allw;
                return fMaxCeil;
            }

            if (Flag1 == "Y" && Flag2 == "Y")
            {
                if (MaxLimit != 0)
                {
                    if (Basic + Allw >= MaxLimit)
                        fMaxCeil = MaxLimit;
                    else
                        fMaxCeil = Basic + Allw;
                }
                else
                {
                    fMaxCeil = Basic + Allw;
                }
            }
            else if (Flag1 == "Y" && Flag2 == "N")
            {

                if (MaxLimit != 0)
                {
                    if (Basic >= MaxLimit)
                        fMaxCeil = MaxLimit;
                    else
                        fMaxCeil = Basic;
                }
                else
                {
                    fMaxCeil = Basic;
                }
            }
            if (fMaxCeil < MinLimit)
                fMaxCeil = MinLimit;

            return fMaxCeil;
        }

        /// <summary>
        /// Flag "0" returns basic plus allowance with no floor. "1" caps the sum, and any other
        /// flag, including null, caps basic alone and drops the allowance. Example: basic 3000,
        /// allowance 800, max 3500 and min 0 give 3500 for "1" and 3000 for "2".
        /// </summary>
        private double ProcessCeiling(string flag, double basic, double allowance, double maxLimit, double minLimit)
        {
            double rdAmountRate;

            if (flag == "0")
            {
                rdAmountRate = this.GetRdAmountFromBasicAndAllowance(basic, allowance);
                return rdAmountRate;
            }

            if (flag == "1")
            {
                rdAmountRate = this.GetRdCappingFromBasicAndAllowance(basic, allowance, maxLimit);
            }
            else
            {
                rdAmountRate = this.GetRdCappingFromBasicOnly(basic, maxLimit);
            }

            // The floor applies only to the capped paths, so a min above the capped value lifts
            // it. Example: a capped value of 2000 with a min of 2500 gives 2500.
            if (rdAmountRate < minLimit)
            {
                rdAmountRate = minLimit;
            }

            return rdAmountRate;
        }

        private double GetRdAmountFromBasicAndAllowance(double basic, double allowance)
        {
            double rdAmountRate = basic + allowance;
            return rdAmountRate;
        }

        /// <summary>
        /// A maximum of 0 means no cap. For one Malaysian CUSTOMIZE_COMPANY value, the whole
        /// calculation is handed to a customized ceiling class along with the employee and period.
        /// </summary>
        private double GetRdCappingFromBasicAndAllowance(double basic, double allowance, double max)
        {
            double rdAmountRate = basic + allowance;

            if (COUNTRY == "MALAYSIA" && CUSTOMIZE_COMPANY == "ELTELIN")
            {
                CUSTOMIZE_ELTELIN CUSTOM_ELTELIN = new CUSTOMIZE_ELTELIN(CONNECTIONS, TRANSACTIONS);
                rdAmountRate = CUSTOM_ELTELIN.GetOvertimeCeilingElteLin(basic, allowance, max, EMPCODE, PERIOD);
            }
            else
            {
                if (max != 0)
                {
                    // Reaching the maximum exactly also returns the maximum. Example: 3000 plus
                    // 500 against a max of 3500 gives 3500.
                    if (basic + allowance >= max)
                    {
                        rdAmountRate = max;
                    }
                }
            }

            return rdAmountRate;
        }

        /// <summary>
        /// Same rule as the allowance version, applied to basic alone; a max of 0 leaves basic
        /// unchanged.
        /// </summary>
        private double GetRdCappingFromBasicOnly(double basic, double max)
        {
            double rdAmountRate = basic;

            if(max != 0)
            {
                if(basic >= max)
                {
                    rdAmountRate = max;
                }
            }

            return rdAmountRate;
        }

        /// <summary>
        /// Reads year-to-date OTWAGE for the employee in Period. Mid "M" returns the OTWAGE of the
        /// row whose cycle is "M" when this instance's CYCLE is "E" or "S", with the last such row
        /// winning; any other Mid sums OTWAGE over all rows. The scan stops at the first row of
        /// another period or employee, so it relies on LoadNearest returning matching rows first.
        /// With no matching rows it returns 0.
        /// </summary>
        public double GetMidMthRDRate(string Mid, string Period)
        {
            double Rate = 0;
            _YTDEMPL YTDEMPL = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
            if (YTDEMPL.LoadNearest(EMPCODE, Period, null))
            {
                YTDEMPL.Rewind();
                for (int i = 0; i < YTDEMPL.RowCount; i++)
                {
                    if (YTDEMPL.PERIOD.Trim() != Period) break;
                    if (YTDEMPL.EMP_CODE.Trim() != EMPCODE) break;

                    if (Mid == "M")
                    {
                        if ((YTDEMPL.CYCLE.Trim().Trim() == "M" && CYCLE == "E") ||
                            (YTDEMPL.CYCLE.Trim().Trim() == "M" && CYCLE == "S"))
                        {
                            Rate = YTDEMPL.OTWAGE;
                        }
                    }
                    else
                        Rate += YTDEMPL.OTWAGE;

                    YTDEMPL.MoveNext();
                }
            }
            return Rate;
        }

        /// <summary>
        /// The fixed rate wins only when the classification row loads, FIXRATE is non-zero and the
        /// row's ceiling flag is "3"; it then replaces the computed rate whether higher or lower.
        /// ClassificationCode must not be null here, and RDCeil, which runs first in
        /// CalCurrentRestdayRate, ensures that.
        /// </summary>
        public double MinRD(double rate)
        {
            double oRate;
            _RDCEILING rdCeil = new _RDCEILING(CONNECTIONS, TRANSACTIONS);
            if (rdCeil.LoadByKey(ClassificationCode.Trim()) && rdCeil.FIXRATE != 0 && rdCeil.RD_CEILING_BASIC.Trim() == "3")
            {
                oRate = rdCeil.FIXRATE;
            }
            else if (SDF_MIN == 0)
                oRate = rate;
            else
            {
                // A rate below SDF_MIN is raised to SDF_MIN. Example: with min 50, a rate of 40
                // becomes 50 and a rate of 60 stays 60. An SDF_MIN of
                // 0 turns this off.
                if (rate < this.SDF_MIN)
                    oRate = SDF_MIN;
                else
                    oRate = rate;
            }

            return oRate;
        }

        /// <summary>
        /// Scans last period's records for this employee, cycle and trial flag. It returns the
        /// rate, rounded half away from zero, of the first "C" record whose RDRATE exactly equals
        /// dFactor. It returns 0 when none matches, which the caller treats as a signal to use the
        /// current rate.
        /// </summary>
        public double GetPreviousRD(double dFactor, string PayCode, string LPERIOD, string rdStatus)
        {
            double dRate = 0;
            _P_DTRXRD PDTRXRD = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            PDTRXRD.LoadByKey(LPERIOD, CYCLE, EMPCODE, TRIAL_RAN, true, "MALAYSIA");
            PDTRXRD.Rewind();

            for (int i = 0; i < PDTRXRD.RowCount; i++)
            {
                // The scan ends at the first record with another employee, period or cycle, so
                // matching records are expected at the start of the loaded set.
                if (PDTRXRD.EMPCODE.Trim() != EMPCODE.Trim()) break;
                if (PDTRXRD.PERIOD.Trim() != LPERIOD.Trim()) break;
                if (PDTRXRD.CYCLE.Trim() != CYCLE.Trim()) break;

                // In Malaysia, a pay code ending in "PH" skips a record numbered below 9 before
                // the status check. PayCode must have at least two characters, or Substring
                // throws.
                if (PayCode.Substring(PayCode.Length - 2).ToString() == "PH" && PDTRXRD.NO < 9 && COUNTRY == "MALAYSIA")
                    PDTRXRD.MoveNext();

                if (PDTRXRD.RD_STATUS.Trim() == "C" && PDTRXRD.RDRATE == dFactor)
                {
                    dRate = Math.Round(PDTRXRD.RATE, Com.DECIMALP, MidpointRounding.AwayFromZero);
                    break;
                }

                PDTRXRD.MoveNext();
            }

            return dRate;
        }
    }
}
