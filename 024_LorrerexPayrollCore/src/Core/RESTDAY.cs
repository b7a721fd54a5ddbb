/*
 * Computes rest-day pay lines for one employee in one period and cycle and saves them through a
 * _P_DTRXRD record object. The caller fills the public settings (salary figures, working-day code,
 * currency, CPF flags, the Com and Lib helpers and RESTDAY_TABLE) and then calls
 * GeneratePayTransaction. For Singapore that method walks RESTDAY_TABLE, and for Indonesia it
 * writes eight fixed pay codes; each rate comes from CalCurrentRestdayRate, which builds an
 * effective base, applies RDCeil/ProcessCeiling and MinRD, and turns the base into a daily rate
 * with a Com formula chosen by CODE12. Amounts then pass through shared currency and rounding
 * steps, are saved, and feed the public wage totals and NTOTAL_RD. ReprocessRestDayPayTransaction
 * later recomputes saved current-rate lines and shifts those totals by the difference, so it
 * relies on the totals still holding what the first pass added.
 */
using System;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Lib;
using System.Data;
using System.Data.SqlClient;

using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollScript.Core;

namespace Lorrerex.PayrollCore.Core
{
    public class RESTDAY
    {
        /// <summary>
        /// Connection and transaction handed to every data object and script engine this class
        /// creates, so all reads and saves for one run share the same transaction.
        /// </summary>
        public IDbConnection CONNECTIONS;
        public IDbTransaction TRANSACTIONS;

        /// <summary>
        /// Supplies period dates, decimal places, CheckPayTransaction and the daily-rate formulas.
        /// It must be assigned before GeneratePayTransaction or ReprocessRestDayPayTransaction
        /// runs, because neither constructor sets it.
        /// </summary>
        public COMPUTATIONS Com;
        /// <summary>
        /// Used for period arithmetic and rounding. The generating methods replace it with a new
        /// Library before each rounding step, so an injected instance is used only for CheckOTFlag
        /// and GetLastPeriod.
        /// </summary>
        public Library Lib;
        /// <summary>
        /// Created anew by each method that evaluates formulas. When SCRIPT_RUN is set, a nonzero
        /// formula value for a pay code replaces the FREQUENCY × RATE amount.
        /// </summary>
        protected SCRIPT_MAIN SM;

        #region--------------------Properties--------------------

        #region--------------------Others--------------------
        private string _PROFILECODE = string.Empty;

        private string _EMPLOYER_CPF_REF;
        private bool _XMONTH_EMPLOYEE;
        private bool _IS_XMONTH;
        private string _DECIMALFORMAT;
        private bool _TRIAL_RUN;
        private bool _SCRIPT_RUN;
        private string _BATCH_GROUP;
        private string _PERIOD;
        private string _CYCLE;
        private string _EMPCODE;
        private int _NO;
        private string _CDESC;
        private double _NPREVIOUSSALARY;
        private string _LPERIOD;
        private double _EFFECTIVEBASESALARY;
        private string _CODE15;
        private double _NALLOWANCESUB_GRP;
        private bool _ISMONTHLYSTAFF;
        private bool _ISDAILYRATESTAFF;
        private double _NCURRENTNPL_DAILYRATE;
        private string _CODE12;
        private double _BASESALARY;
        private double _HRSWORKPERDAY;
        private double _WORKDAYFHALF;
        private double _WORKDAYSHALF;
        private double _LASTMTHNDAYS;
        private double _DAYWORKPERWEEK;
        private double _WKDAYVALUE;
        private double _NWKMONTH;
        private double _NTOTAL_RD;
        private double _LASTMTHSALARY;
        private double _BASEPREVIOUSSALARY;
        private string _CUSTOMID1;
        private bool _CLEAR_VARIABLE;
        private string _DEPARTMENT;
        private string _COSTCENTER;
        private string _CATEGORY;
        private string _COMPANY;
        private string _CODE6;
        private int _DECIMALP;
        private bool _RELOADBASIC;

        /// <summary>
        /// Code values that CalCurrentRestdayRate compares with CODE12 to pick a daily-rate
        /// formula. An empty CODE12 falls back to WORKINGDAY_PER_WEEK, and a code matching none of
        /// them leaves the monthly-staff rate at 0.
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

        /// <summary>
        /// Set per parameter row before CalCurrentRestdayRate is called, because that method reads
        /// it. "G" builds a GRP-based base in the Singapore branch, and "L" makes
        /// GeneratePayTransaction copy last period's rate instead of computing one.
        /// </summary>
        private string RD_SALARY_TYPE = string.Empty;
        /// <summary>
        /// Rate type of the current row. "L" makes the Singapore rate use previous-month inputs
        /// (SubjectToRestDay_L, SalaryComponent_L, last-period calendar days) and skip the
        /// allowance ceiling step; any other value uses current inputs.
        /// </summary>
        private string RD_TYPE = string.Empty;
        /// <summary>
        /// Added with NALLOWANCESUB_GRP to the base salary when a GRP-based current rate is built.
        /// </summary>
        public double NSHIFTSUB_GRP = 0;

        /// <summary>
        /// Selects the branch throughout: SINGAPORE processes RESTDAY_TABLE, INDONESIA writes the
        /// eight fixed pay codes and rounds to whole units, and any other value writes nothing in
        /// GeneratePayTransaction.
        /// </summary>
        private string _COUNTRY = "SINGAPORE";
        private string _CUSTOMIZE_COMPANY = string.Empty;

        /// <summary>
        /// Exchange rate used only when both currency codes are set and differ; the default of 1
        /// leaves amounts unchanged.
        /// </summary>
        private double _NEXRATE_LOCAL = 1;
        private double _NEXRATE = 1;
        private string _LOCAL_CURR_CODE = "";
        private string _F_CURR_CODE = "";
        private string _IS_MULTI_CURRENCY = "";

        /// <summary>
        /// Rest-day parameter rows. The code reads the columns RESTDAY_TYPE, RESTDAY_SALARY_TYPE,
        /// RESTDAY_RATE_TYPE, FACTOR, RD_STATUS, RD_DESC, RESTDAY_MSO, RESTDAY_FUND, RESTDAY_OT and
        /// RESTDAY_NPL. It starts as an empty table, so ReprocessRestDayPayTransaction returns
        /// false until the caller fills it.
        /// </summary>
        private DataTable _RESTDAY_TABLE = new DataTable();

        #region--------------------EPF--------------------
        /// <summary>
        /// When true, each saved Singapore amount is added to the wage totals below and to
        /// NTOTAL_RD.
        /// </summary>
        private bool _ISCPF = false;
        /// <summary>
        /// A value of "A" keeps amounts out of MSOWAGE even when a row's RESTDAY_MSO flag is "Y".
        /// </summary>
        private string _FUND_CLASS = string.Empty;

        /// <summary>
        /// Running totals that GeneratePayTransaction adds to and ReprocessRestDayPayTransaction
        /// adjusts. This class never sets them back to zero, so the caller must reset them between
        /// employees or runs.
        /// </summary>
        public double FCPFWAGE = 0;
        public double FCPFAWWAGE = 0;
        public double FCPFOWWAGE = 0;

        public double MSOWAGE = 0;
        public double CPFWAGE = 0;
        public double CPFORDWAGE = 0;
        public double CPFAWWAGE = 0;

        /// <summary>
        /// Added to last month's GRP total when a GRP row uses the previous rate type.
        /// </summary>
        public double SubjectToRestDay_L = 0;

        #endregion--------------------EPF--------------------
        #endregion--------------------Others--------------------

        #region--------------------Encapsulated properties--------------------

        public string PROFILECODE
        {
            set { _PROFILECODE = value; }
            get { return _PROFILECODE; }
        }

        public string EMPLOYER_CPF_REF
        {
            set { _EMPLOYER_CPF_REF = value; }
            get { return _EMPLOYER_CPF_REF; }
        }

        public Boolean XMONTH_EMPLOYEE
        {
            set { _XMONTH_EMPLOYEE = value; }
            get { return _XMONTH_EMPLOYEE; }
        }

        /// <summary>
        /// Override XMONTH_EMPLOYEE, to apply Payment Date Days
        /// </summary>

        public Boolean IS_XMONTH
        {
            set { _IS_XMONTH = value; }
            get { return _IS_XMONTH; }
        }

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
        /// Returns the trimmed value, or "2" when the stored value is null or blank.
        /// </summary>
        public string CODE6
        {
            get
            {
                if (_CODE6 != null && _CODE6.Trim().Length > 0)
                {
                    return _CODE6.Trim();
                }
                else
                {
                    return "2";
                }
            }
            set { _CODE6 = value; }
        }

        /// <summary>
        /// Character form of TRIAL_RUN ('T' or 'F') that is passed as a key to every _P_DTRXRD
        /// lookup.
        /// </summary>
        public char TRIAL_RAN
        {
            get
            {
                if (TRIAL_RUN)
                {
                    return 'T';
                }
                else
                {
                    return 'F';
                }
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

        public string PERIOD
        {
            set { _PERIOD = value; }
            get { return _PERIOD; }
        }

        public string CYCLE
        {
            set { _CYCLE = value; }
            get { return _CYCLE; }
        }

        public string EMPCODE
        {
            set { _EMPCODE = value; }
            get { return _EMPCODE; }
        }

        public int NO
        {
            set { _NO = value; }
            get { return _NO; }
        }

        public string CDESC
        {
            set { _CDESC = value; }
            get { return _CDESC; }
        }

        public double NPREVIOUSSALARY
        {
            set { _NPREVIOUSSALARY = value; }
            get { return _NPREVIOUSSALARY; }
        }

        public string LPERIOD
        {
            set { _LPERIOD = value; }
            get { return _LPERIOD; }
        }

        /// <summary>
        /// Overwritten by every CalCurrentRestdayRate call, so it holds the base behind the most
        /// recently computed rate.
        /// </summary>
        public double EFFECTIVEBASESALARY
        {
            set { _EFFECTIVEBASESALARY = value; }
            get { return _EFFECTIVEBASESALARY; }
        }

        /// <summary>
        /// "G" makes the non-Singapore rate use a GRP-based base instead of the salary passed in.
        /// </summary>
        public string CODE15
        {
            set { _CODE15 = value; }
            get { return _CODE15; }
        }

        public double NALLOWANCESUB_GRP
        {
            set { _NALLOWANCESUB_GRP = value; }
            get { return _NALLOWANCESUB_GRP; }
        }

        public bool ISMONTHLYSTAFF
        {
            set { _ISMONTHLYSTAFF = value; }
            get { return _ISMONTHLYSTAFF; }
        }

        public bool ISDAILYRATESTAFF
        {
            set { _ISDAILYRATESTAFF = value; }
            get { return _ISDAILYRATESTAFF; }
        }

        /// <summary>
        /// Overwritten by every CalCurrentRestdayRate call. The generating methods read the
        /// returned value through locals of the same name, not through this property.
        /// </summary>
        public double NCURRENTNPL_DAILYRATE
        {
            set { _NCURRENTNPL_DAILYRATE = value; }
            get { return _NCURRENTNPL_DAILYRATE; }
        }

        /// <summary>
        /// Chooses the daily-rate formula for monthly staff. An empty string falls back to the
        /// per-week code, while null matches no code and gives a rate of 0.
        /// </summary>
        public string CODE12
        {
            set { _CODE12 = value; }
            get { return _CODE12; }
        }

        /// <summary>
        /// Current base passed to CalCurrentRestdayRate. For staff who are neither monthly nor
        /// daily-rated, it is multiplied by HRSWORKPERDAY instead.
        /// </summary>
        public double BASESALARY
        {
            set { _BASESALARY = value; }
            get { return _BASESALARY; }
        }

        public double HRSWORKPERDAY
        {
            set { _HRSWORKPERDAY = value; }
            get { return _HRSWORKPERDAY; }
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

        public string WORKING_HRS
        {
            get { return _WORKING_HRS; }
        }

        public string WORKING_YEAR
        {
            get { return _WORKING_YEAR; }
        }

        /// <summary>
        /// The WORKDAYFHALF, WORKDAYSHALF and LASTMTHNDAYS values are passed unchanged to
        /// Com.CalWorkDayMonthFormula for the working-days-per-month code.
        /// </summary>
        public double WORKDAYFHALF
        {
            set { _WORKDAYFHALF = value; }
            get { return _WORKDAYFHALF; }
        }

        public double WORKDAYSHALF
        {
            set { _WORKDAYSHALF = value; }
            get { return _WORKDAYSHALF; }
        }

        public double LASTMTHNDAYS
        {
            set { _LASTMTHNDAYS = value; }
            get { return _LASTMTHNDAYS; }
        }

        public double DAYWORKPERWEEK
        {
            set { _DAYWORKPERWEEK = value; }
            get { return _DAYWORKPERWEEK; }
        }

        public double WKDAYVALUE
        {
            set { _WKDAYVALUE = value; }
            get { return _WKDAYVALUE; }
        }

        public double NWKMONTH
        {
            set { _NWKMONTH = value; }
            get { return _NWKMONTH; }
        }

        /// <summary>
        /// Set to 0 at the start of GeneratePayTransaction and then accumulates saved amounts:
        /// Singapore adds only when ISCPF is set, and Indonesia always adds.
        /// </summary>
        public double NTOTAL_RD
        {
            set { _NTOTAL_RD = value; }
            get { return _NTOTAL_RD; }
        }

        /// <summary>
        /// Base for previous-rate lines. GeneratePayTransaction also copies it into
        /// NPREVIOUSSALARY, which the Indonesian public-holiday codes use.
        /// </summary>
        public double LASTMTHSALARY
        {
            set { _LASTMTHSALARY = value; }
            get { return _LASTMTHSALARY; }
        }

        public double BASEPREVIOUSSALARY
        {
            set { _BASEPREVIOUSSALARY = value; }
            get { return _BASEPREVIOUSSALARY; }
        }

        public string CUSTOMID1
        {
            get { return _CUSTOMID1; }
            set { _CUSTOMID1 = value; }
        }

        /// <summary>
        /// When true, FREQUENCY is zeroed after the amount is computed, so the saved row keeps its
        /// amount but no longer holds the count.
        /// </summary>
        public bool CLEAR_VARIABLE
        {
            set { _CLEAR_VARIABLE = value; }
            get { return _CLEAR_VARIABLE; }
        }

        public string DEPARTMENT
        {
            get { return _DEPARTMENT; }
            set { _DEPARTMENT = value; }
        }

        public string COSTCENTER
        {
            get { return _COSTCENTER; }
            set { _COSTCENTER = value; }
        }

        public string CATEGORY
        {
            get { return _CATEGORY; }
            set { _CATEGORY = value; }
        }

        public string COMPANY
        {
            set { _COMPANY = value; }
            get { return _COMPANY; }
        }

        public string COUNTRY
        {
            get { return _COUNTRY; }
            set { _COUNTRY = value; }
        }

        public string CUSTOMIZE_COMPANY
        {
            get { return _CUSTOMIZE_COMPANY; }
            set { _CUSTOMIZE_COMPANY = value; }
        }

        /// <summary>
        /// Key for _RDCEILING lookups. RDCeil turns null into an empty string, and in the Singapore
        /// rate path RDCeil always runs before MinRD trims the key.
        /// </summary>
        public string ClassificationCode { get; set; }
        /// <summary>
        /// Fallback ceiling settings that RDCeil uses when no _RDCEILING row matches
        /// ClassificationCode.
        /// </summary>
        public double CS_RD_CEILING_MAX { get; set; }
        public double CS_RD_CEILING_MIN { get; set; }
        public string CS_RD_CEILING_BASIC { get; set; }

        public double NEXRATE_LOCAL
        {
            get { return _NEXRATE_LOCAL; }
            set { _NEXRATE_LOCAL = value; }
        }

        public double NEXRATE
        {
            get { return _NEXRATE; }
            set { _NEXRATE = value; }
        }

        public string LOCAL_CURR_CODE
        {
            get { return _LOCAL_CURR_CODE; }
            set { _LOCAL_CURR_CODE = value; }
        }

        public string F_CURR_CODE
        {
            get { return _F_CURR_CODE; }
            set { _F_CURR_CODE = value; }
        }

        public bool RELOADBASIC
        {
            set { _RELOADBASIC = value; }
            get { return _RELOADBASIC; }
        }

        /// <summary>
        /// Only the exact value "MULTI" keeps FAMOUNT_EE and CV_AMT_EE; any other value zeroes both
        /// before saving.
        /// </summary>
        public string IS_MULTI_CURRENCY
        {
            set { _IS_MULTI_CURRENCY = value; }
            get { return _IS_MULTI_CURRENCY; }
        }

        public DataTable RESTDAY_TABLE
        {
            set { _RESTDAY_TABLE = value; }
            get { return _RESTDAY_TABLE; }
        }

        public bool ISCPF
        {
            set { _ISCPF = value; }
            get { return _ISCPF; }
        }

        public string FUND_CLASS
        {
            set { _FUND_CLASS = value; }
            get { return _FUND_CLASS; }
        }

        /// <summary>
        /// Their sum is the allowance that CalCurrentRestdayRate passes to RDCeil for Singapore
        /// rates whose type is not "L".
        /// </summary>
        public double TotalAllowRD { get; set; }
        public double TotalShiftRD { get; set; }

        #endregion--------------------Encapsulated properties--------------------

        #endregion--------------------Properties--------------------

        #region--------------------Different method--------------------

        public RESTDAY()
        {

        }

        /// <summary>
        /// Stores only the row keys and the connection. Com, Lib, salary figures and RESTDAY_TABLE
        /// must still be assigned before any calculation.
        /// </summary>
        public RESTDAY(string EMPCODE, string PERIOD, string CYCLE, IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
            : this()
        {
            _EMPCODE = EMPCODE;
            _PERIOD = PERIOD;
            _CYCLE = CYCLE;
            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS = TRANSACTIONS;
        }

        /// <summary>
        /// Set by CheckOTFlag. It is read only for previous-rate rows when the customised-company
        /// and OTRateSetting "F" conditions both hold.
        /// </summary>
        private bool FLAGON = false;
        public string OTRateSetting = "";
        /// <summary>
        /// Added to the effective base in the Singapore branch. SalaryComponent_L is used for
        /// previous-rate rows and takes SalaryComponent's value when it is 0.
        /// </summary>
        public double SalaryComponent = 0;
        public double SalaryComponent_L = 0;

        /// <summary>
        /// Decides FLAGON from the employee's nearest OT-flag record. If a record is found for this
        /// employee, FLAGON is true when Lib.MonthDateDiff from its PAY_EFFECTIVE_DATE to the
        /// period start exceeds 2. If none is found, it is true when that date falls after the
        /// period end or the same month difference exceeds 2. For example, a difference of 3 sets
        /// the flag and a difference of 2 does not.
        /// </summary>
        protected void CheckOTFlag()
        {
            FLAGON = false;
            int k;
            _EMP_PROS empPRO = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
            if (empPRO.FindNearestOTFlag(EMPCODE, Com.PERIODSTARTDATE, Com.PERIODENDDATE))
            {
                // A record whose EMP_NO differs from EMPCODE leaves FLAGON false.
                if (EMPCODE == empPRO.EMP_NO.ToString().Trim())
                {
                    k = Lib.MonthDateDiff(empPRO.PAY_EFFECTIVE_DATE, Com.PERIODSTARTDATE);
                    if (k > 2)
                        FLAGON = true;
                }
            }
            else
            {
                //1. To check whether OT auto computation effective date > current period end date
                if (empPRO.PAY_EFFECTIVE_DATE > Com.PERIODENDDATE)
                    FLAGON = true;
                else
                {
                    k = Lib.MonthDateDiff(empPRO.PAY_EFFECTIVE_DATE, Com.PERIODSTARTDATE);
                    if (k > 2)
                        FLAGON = true;
                }
            }
        }

        /// <summary>
        /// Builds or updates one _P_DTRXRD row per rest-day rate and saves each one, but only when
        /// Com.CheckPayTransaction accepts CTYPE. Singapore rows come from RESTDAY_TABLE;
        /// Indonesian rows are eight fixed pay codes. Each row gets a rate, an amount (the script
        /// value or FREQUENCY × RATE), header fields, currency amounts and rounding before it is
        /// saved and added to the totals.
        /// </summary>
        public void GeneratePayTransaction(string CTYPE)
        {
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
          
            // Only this company and setting combination refreshes FLAGON. For all other callers
            // the flag keeps its last value, which the rate logic below reads only under the same
            // combination.
            if (CUSTOMIZE_COMPANY == "NIPPON" && OTRateSetting == "F")
                CheckOTFlag();

            // When CheckPayTransaction rejects CTYPE nothing is computed or saved, and NTOTAL_RD
            // is left as it was.
            if (Com.CheckPayTransaction(CTYPE))
            {
                // Rates below are rounded to Com.DECIMALP, which one customised company forces to
                // 2 after GetDecimal has run.
                Com.GetDecimal("RD");
                if (CUSTOMIZE_COMPANY == "TPL")
                    Com.DECIMALP = 2;

                //To get last month period
                _LPERIOD = Lib.GetLastPeriod(PERIOD);
                //Total RD, NPL
                _NTOTAL_RD = 0;
                // NPREVIOUSSALARY is the previous salary that the Indonesian public-holiday codes
                // (_NO 5 to 8) pass to CalCurrentRestdayRate.
                _NPREVIOUSSALARY = LASTMTHSALARY; //EMP_MAST.GRP_TOTAL

                // One record object is reused for every row. Each Singapore row ends with
                // ClearDataSet, and each Indonesian row starts with it, so every lookup starts
                // from an empty set.
                _P_DTRXRD P_DTRXRD = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);

                #region "To process restday payment"
                // Only Singapore uses RESTDAY_TABLE. A null or empty table writes no rows and
                // leaves the totals untouched.
                if (COUNTRY == "SINGAPORE")
                {
                    if (RESTDAY_TABLE != null && RESTDAY_TABLE.Rows.Count > 0)
                    {
                        for (int j = 0; j < RESTDAY_TABLE.Rows.Count; j++)
                        {
                            // Stored in fields rather than locals because CalCurrentRestdayRate
                            // reads them while building the rate for this row.
                            RD_SALARY_TYPE = RESTDAY_TABLE.Rows[j]["RESTDAY_SALARY_TYPE"].ToString().Trim();   //B/G/C/L
                            RD_TYPE = RESTDAY_TABLE.Rows[j]["RESTDAY_RATE_TYPE"].ToString().Trim(); //CURRENT/PREVIOUS

                            // Computed for every row even when the salary type is "L", where the
                            // value is not used. The call still overwrites EFFECTIVEBASESALARY and
                            // the NCURRENTNPL_DAILYRATE property.
                            double NCURRENTNPL_DAILYRATE = CalCurrentRestdayRate(BASESALARY);

                            double factor = 0;

                            // A database null in the row reads back as DBNull, whose ToString is
                            // empty, so a missing FACTOR becomes 0 and gives a rate of 0. Text
                            // that cannot be parsed throws, with the cause included in the
                            // message.
                            if (RESTDAY_TABLE.Rows[j]["FACTOR"] != null && RESTDAY_TABLE.Rows[j]["FACTOR"].ToString() != "")
                            {
                                try
                                {
                                    factor = Convert.ToDouble(RESTDAY_TABLE.Rows[j]["FACTOR"].ToString());
                                }
                                catch (Exception ex)
                                {
                                    throw new Exception("PPARA_RD.FACTOR variable data error. RestDay.cs(ln:710). " + ex.Message);
                                }
                            }
                            else
                                factor = 0;

                            int noe = 0;

                            // RD_STATUS follows the same rules. Its value forms part of the lookup
                            // key and is saved in NO.
                            if (RESTDAY_TABLE.Rows[j]["RD_STATUS"] != null && RESTDAY_TABLE.Rows[j]["RD_STATUS"].ToString() != "")
                            {
                                try
                                {
                                    noe = Convert.ToInt32(RESTDAY_TABLE.Rows[j]["RD_STATUS"]);
                                }
                                catch (Exception ex)
                                {
                                    throw new Exception("PPARA_RD.RD_STATUS variable data error. RestDay.cs(ln:725). " + ex.Message);
                                }
                            }
                            else
                                noe = 0;

                            // Looks up the existing row for this pay code, status and trial flag.
                            // A new row starts with FREQUENCY 0, so its amount is 0 unless a
                            // script value applies; an existing row keeps the FREQUENCY it already
                            // holds.
                            if (!P_DTRXRD.LoadByKey(PERIOD, CYCLE, EMPCODE, RESTDAY_TABLE.Rows[j]["RESTDAY_TYPE"].ToString().Trim(), noe, TRIAL_RAN))
                            {
                                P_DTRXRD.AddNew();
                                P_DTRXRD.EMPCODE = EMPCODE;
                                P_DTRXRD.PERIOD = PERIOD;
                                P_DTRXRD.CYCLE = CYCLE;
                                P_DTRXRD.FREQUENCY = 0.00;
                            }
                            else
                            {
                                // Writes the loaded values back to themselves, which leaves them
                                // unchanged.
                                P_DTRXRD.EMPCODE = P_DTRXRD.EMPCODE;
                                P_DTRXRD.PERIOD = P_DTRXRD.PERIOD;
                                P_DTRXRD.CYCLE = P_DTRXRD.CYCLE;
                                P_DTRXRD.FREQUENCY = P_DTRXRD.FREQUENCY;
                                P_DTRXRD.ID = P_DTRXRD.ID;
                            }

                            P_DTRXRD.PAYCODE = RESTDAY_TABLE.Rows[j]["RESTDAY_TYPE"].ToString().Trim();
                            P_DTRXRD.DESCR = RESTDAY_TABLE.Rows[j]["RD_DESC"].ToString().Trim();
                            P_DTRXRD.FACTOR = factor;
                            P_DTRXRD.OT_TYPE = RD_TYPE;
                            P_DTRXRD.NO = noe;

                            // For salary type "L" the rate is copied from last period's
                            // current-rate ("C") row. The map turns an "L" pay code into its "D"
                            // counterpart, so "1.5LPH" reads last period's "1.5DPH" rate for the
                            // same factor. A pay code missing from the map makes the dictionary
                            // indexer throw KeyNotFoundException.
                            if (RD_SALARY_TYPE == "L")
                            {
                                Dictionary<string, string> dict1 = new Dictionary<string, string>();
                                dict1.Add("0.5D Day", "0.5D Day");
                                dict1.Add("0.5LDay#", "0.5D Day");
                                dict1.Add("1.0D Day", "1.0D Day");
                                dict1.Add("1.0LDay#", "1.0D Day");
                                dict1.Add("1.5D Day", "1.5D Day");
                                dict1.Add("1.5LDay#", "1.5D Day");
                                dict1.Add("2.0D Day", "2.0D Day");
                                dict1.Add("2.0LDay#", "2.0D Day");
                                dict1.Add("0.5DPH", "0.5DPH");
                                dict1.Add("0.5LPH", "0.5DPH");
                                dict1.Add("1.0DPH", "1.0DPH");
                                dict1.Add("1.0LPH", "1.0DPH");
                                dict1.Add("1.5DPH", "1.5DPH");
                                dict1.Add("1.5LPH", "1.5DPH");
                                dict1.Add("2.0DPH", "2.0DPH");
                                dict1.Add("2.0LPH", "2.0DPH");

                                P_DTRXRD.RATE = GetPreviousRD_C_Rate(factor, dict1[P_DTRXRD.PAYCODE], _LPERIOD);
                            }
                            else
                            {
                                // Otherwise OT_TYPE (the row's rate type) chooses the rate. "C"
                                // multiplies the current daily rate by the factor, so a daily rate
                                // of 100 with factor 1.5 and two decimal places gives 150.00. Any
                                // type other than "C" or "L" leaves RATE as loaded, or unset on a
                                // new row.
                                if (P_DTRXRD.OT_TYPE == "C")
                                    P_DTRXRD.RATE = Lib.FltRound(NCURRENTNPL_DAILYRATE * factor, Com.DECIMALP);
                                else if (P_DTRXRD.OT_TYPE == "L")
                                {
                                    // For this customised setting, a set FLAGON uses the current
                                    // rate × factor. Otherwise the rate is the last-month daily
                                    // rate, with no factor or rounding applied.
                                    if (OTRateSetting == "F" && CUSTOMIZE_COMPANY == "NIPPON")
                                    {
                                        if (FLAGON)
                                            P_DTRXRD.RATE = Lib.FltRound(NCURRENTNPL_DAILYRATE * factor, Com.DECIMALP);
                                        else
                                            P_DTRXRD.RATE = CalCurrentRestdayRate(LASTMTHSALARY);
                                    }
                                    else
                                    {
                                        // The previous-rate figure is recomputed from
                                        // LASTMTHSALARY. RD_TYPE is "L" at this point, which
                                        // steers CalCurrentRestdayRate to the previous-month
                                        // inputs.
                                        double NLCUR = CalCurrentRestdayRate(LASTMTHSALARY);
                                        P_DTRXRD.RATE = Lib.FltRound(NLCUR * factor, Com.DECIMALP);
                                    }
                                }
                            }

                            // A nonzero script value replaces the computed amount, and the formula
                            // is evaluated a second time to read it. Otherwise, for example,
                            // FREQUENCY 2 × RATE 150 gives 300.
                            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(P_DTRXRD.PAYCODE, EMPCODE, PERIOD, CYCLE) != 0)
                                P_DTRXRD.AMT_EE = SM.GetValueFromFormulaCode(P_DTRXRD.PAYCODE, EMPCODE, PERIOD, CYCLE);
                            else
                                P_DTRXRD.AMT_EE = P_DTRXRD.FREQUENCY * P_DTRXRD.RATE;

                            if (CLEAR_VARIABLE)
                                P_DTRXRD.FREQUENCY = 0.00;

                            // Header fields are always refreshed from this object, so a loaded row
                            // takes the current department, cost centre, category, company, batch
                            // group and CPF reference.
                            P_DTRXRD.EMPCODE = EMPCODE;
                            P_DTRXRD.PERIOD = PERIOD;
                            P_DTRXRD.CYCLE = CYCLE;
                            P_DTRXRD.DEPARTMENT = _DEPARTMENT;
                            P_DTRXRD.COSTCENTER = _COSTCENTER;
                            P_DTRXRD.CATEGORY = _CATEGORY;
                            P_DTRXRD.COMPANY = _COMPANY;
                            P_DTRXRD.BATCH_GROUP = _BATCH_GROUP;
                            P_DTRXRD.CPFREFERENCE = _EMPLOYER_CPF_REF;

                            if (TRIAL_RUN)
                                P_DTRXRD.TRIAL_RUN = "T";
                            else
                                P_DTRXRD.TRIAL_RUN = "F";

                            #region Multi Currency Handling

                            // The exchange rate is 1 unless both currency codes are set and
                            // differ, in which case NEXRATE_LOCAL is used.
                            if ((F_CURR_CODE.Trim() != string.Empty && (LOCAL_CURR_CODE.Trim() != string.Empty)))
                            {
                                if (string.IsNullOrEmpty(F_CURR_CODE))
                                    P_DTRXRD.EXCHANGE_RATE = 1;
                                else if (LOCAL_CURR_CODE.Trim() == F_CURR_CODE.Trim()) //Local
                                    P_DTRXRD.EXCHANGE_RATE = 1;
                                else
                                    P_DTRXRD.EXCHANGE_RATE = NEXRATE_LOCAL;
                            }
                            else
                            {
                                P_DTRXRD.EXCHANGE_RATE = 1;
                            }
                            P_DTRXRD.FCURR_CODE = F_CURR_CODE;
                            P_DTRXRD.SCURR_CODE = LOCAL_CURR_CODE;

                            // Both branches leave FCURR_CODE equal to the F_CURR_CODE already
                            // assigned.
                            if (!RELOADBASIC)
                            {
                                P_DTRXRD.FCURR_CODE = P_DTRXRD.FCURR_CODE;
                            }
                            else
                            {
                                //FUTURE BASIC
                                P_DTRXRD.FCURR_CODE = F_CURR_CODE;
                            }


                            // Foreign currency: the foreign amount equals AMT_EE and the converted
                            // amount is AMT_EE × NEXRATE_LOCAL, so 300 × 0.74 gives 222. Same
                            // currency: the foreign amount is AMT_EE × EXCHANGE_RATE and the
                            // converted amount is AMT_EE.
                            if (LOCAL_CURR_CODE.Trim() != F_CURR_CODE.Trim())  //Foreign
                            {
                                P_DTRXRD.FAMOUNT_EE = P_DTRXRD.AMT_EE;
                                P_DTRXRD.CV_AMT_EE = P_DTRXRD.AMT_EE * NEXRATE_LOCAL;
                            }
                            else
                            {
                                P_DTRXRD.FAMOUNT_EE = P_DTRXRD.AMT_EE * P_DTRXRD.EXCHANGE_RATE;
                                P_DTRXRD.CV_AMT_EE = P_DTRXRD.AMT_EE;
                            }

                            if (IS_MULTI_CURRENCY != "MULTI")
                            {
                                P_DTRXRD.FAMOUNT_EE = 0;
                                P_DTRXRD.CV_AMT_EE = 0; 
                            }
                            
                            // These assignments come after the amounts are derived, so the saved
                            // row holds F_CURR_CODE as SCURR_CODE and an exchange rate of 1
                            // whatever was used above.
                            P_DTRXRD.SCURR_CODE = F_CURR_CODE; //Local
                            P_DTRXRD.EXCHANGE_RATE = 1;
                            
                            #endregion

                            // 20190318: Rounding is handled separately for Indonesia Payroll
                            Lib = new Library();
                            // Indonesia rounds to whole units with ties away from zero (2.5
                            // becomes 3). Other countries round each amount to two decimals with
                            // Lib.FltRound, applied twice.
                            if (COUNTRY == "INDONESIA")
                            {
                                P_DTRXRD.AMT_EE = Math.Round(P_DTRXRD.AMT_EE, 0, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                P_DTRXRD.AMT_EE = Lib.FltRound(Lib.FltRound(P_DTRXRD.AMT_EE, 2), 2);
                                P_DTRXRD.FAMOUNT_EE = Lib.FltRound(Lib.FltRound(P_DTRXRD.FAMOUNT_EE, 2), 2);
                                P_DTRXRD.CV_AMT_EE = Lib.FltRound(Lib.FltRound(P_DTRXRD.CV_AMT_EE, 2), 2);
                            }

                            // The row is saved before the totals are updated, so the totals
                            // receive the same rounded AMT_EE that was stored.
                            P_DTRXRD.Save(4);

                            #region EPF calculation
                            // The MSO total grows only for rows flagged "Y" when FUND_CLASS is not
                            // "A". Fund "O" feeds the ordinary totals and fund "A" the additional
                            // ones; for example, 300 on fund "O" adds 300 to CPFWAGE, CPFORDWAGE,
                            // FCPFWAGE and FCPFOWWAGE.
                            if (ISCPF)
                            {
                                if (RESTDAY_TABLE.Rows[j]["RESTDAY_MSO"].ToString().Trim() == "Y" && FUND_CLASS != "A")
                                    MSOWAGE += P_DTRXRD.AMT_EE;

                                if (RESTDAY_TABLE.Rows[j]["RESTDAY_FUND"].ToString().Trim() == "O")
                                {
                                    CPFWAGE += P_DTRXRD.AMT_EE;
                                    CPFORDWAGE += P_DTRXRD.AMT_EE;
                                    FCPFWAGE += P_DTRXRD.AMT_EE;
                                    FCPFOWWAGE += P_DTRXRD.AMT_EE;
                                }
                                else if (RESTDAY_TABLE.Rows[j]["RESTDAY_FUND"].ToString().Trim() == "A")
                                {
                                    CPFWAGE += P_DTRXRD.AMT_EE;
                                    CPFAWWAGE += P_DTRXRD.AMT_EE;
                                    FCPFWAGE += P_DTRXRD.AMT_EE;
                                    FCPFAWWAGE += P_DTRXRD.AMT_EE;
                                }
                                NTOTAL_RD += P_DTRXRD.AMT_EE;
                            }
                            #endregion EPF calculation

                            // Empties the record object so the next row's lookup or AddNew starts
                            // clean.
                            P_DTRXRD.ClearDataSet();
                        }
                    }
                }
                #endregion

                #region "To process NPL type payment"
                //To compute only for Indonesia
                if (COUNTRY == "INDONESIA")
                {
                    //_NO 1/2/3/4-> Normal; 5/6/7/8-> Public Holiday
                    _NO = 1;
                    // _NO is a field because CalCurrentRestdayRate reads it to pick the GRP base.
                    // Codes 1 to 4 are normal days and 5 to 8 public holidays, and the field holds
                    // 9 when the loop ends.
                    for (; _NO <= 8; _NO++)
                    {
                        double NCURRENTNPL_DAILYRATE;
                        // Normal codes are rated from BASESALARY and holiday codes from the
                        // previous salary. One specific CUSTOMID1 value uses BASEPREVIOUSSALARY in
                        // place of NPREVIOUSSALARY.
                        if (_NO <= 4)
                            NCURRENTNPL_DAILYRATE = CalCurrentRestdayRate(BASESALARY);
                        else
                        {
                            if (CUSTOMID1 == "JALNODEX")
                                NCURRENTNPL_DAILYRATE = CalCurrentRestdayRate(BASEPREVIOUSSALARY);
                            else
                                NCURRENTNPL_DAILYRATE = CalCurrentRestdayRate(NPREVIOUSSALARY);
                        }

                        // CDESC becomes the pay code for this _NO and is also used as the lookup
                        // key.
                        if (_NO == 1)
                            CDESC = "0.5D Day";
                        else if (_NO == 2)
                            CDESC = "1.0D Day";
                        else if (_NO == 3)
                            CDESC = "1.5D Day";
                        else if (_NO == 4)
                            CDESC = "2.0D Day";
                        else if (_NO == 5)
                            CDESC = "0.5LDay#";
                        else if (_NO == 6)
                            CDESC = "1.0LDay#";
                        else if (_NO == 7)
                            CDESC = "1.5LDay#";
                        else if (_NO == 8)
                            CDESC = "2.0LDay#";

                        // Clears rows left from the Singapore pass or the previous code before
                        // loading.
                        if (P_DTRXRD != null && P_DTRXRD.RowCount > 0)
                            P_DTRXRD.ClearDataSet();

                        // This lookup leaves out the status number. An existing row is rewound to
                        // its first record before its ID, PAYCODE and FREQUENCY are reused.
                        if (!P_DTRXRD.LoadByKey(PERIOD, CYCLE, EMPCODE, CDESC, TRIAL_RAN))
                        {
                            P_DTRXRD.AddNew();
                            P_DTRXRD.PAYCODE = CDESC;
                            P_DTRXRD.FREQUENCY = 0.00;
                        }
                        else
                        {
                            P_DTRXRD.Rewind();
                            P_DTRXRD.ID = P_DTRXRD.ID;
                            P_DTRXRD.PAYCODE = P_DTRXRD.PAYCODE;
                            P_DTRXRD.FREQUENCY = P_DTRXRD.FREQUENCY;
                        }

                        // Both groups use the multipliers 0.5, 1, 1.5 and 2 on their own daily
                        // rate, in that order. For example, a daily rate of 200000 gives 300000
                        // for _NO 3 or 7.
                        if (_NO == 1) //NPL
                            P_DTRXRD.RATE = Lib.FltRound(NCURRENTNPL_DAILYRATE / 2.00, Com.DECIMALP);
                        else if (_NO == 2) //NPL
                            P_DTRXRD.RATE = Lib.FltRound(NCURRENTNPL_DAILYRATE, Com.DECIMALP);
                        else if (_NO == 3) //NPL
                            P_DTRXRD.RATE = Lib.FltRound(NCURRENTNPL_DAILYRATE * 1.5, Com.DECIMALP);
                        else if (_NO == 4) //NPL
                            P_DTRXRD.RATE = Lib.FltRound(NCURRENTNPL_DAILYRATE * 2.00, Com.DECIMALP);
                        else if (_NO == 5) //NPL#
                            P_DTRXRD.RATE = Lib.FltRound(NCURRENTNPL_DAILYRATE / 2.00, Com.DECIMALP);
                        else if (_NO == 6) //NPL#
                            P_DTRXRD.RATE = Lib.FltRound(NCURRENTNPL_DAILYRATE, Com.DECIMALP);
                        else if (_NO == 7) //NPL#
                            P_DTRXRD.RATE = Lib.FltRound(NCURRENTNPL_DAILYRATE * 1.5, Com.DECIMALP);
                        else if (_NO == 8) //NPL#
                            P_DTRXRD.RATE = Lib.FltRound(NCURRENTNPL_DAILYRATE * 2.00, Com.DECIMALP);

                        // The script value overrides FREQUENCY × RATE in the same way as the
                        // Singapore rows.
                        if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(P_DTRXRD.PAYCODE, EMPCODE, PERIOD, CYCLE) != 0)
                            P_DTRXRD.AMT_EE = SM.GetValueFromFormulaCode(P_DTRXRD.PAYCODE, EMPCODE, PERIOD, CYCLE);
                        else
                            P_DTRXRD.AMT_EE = P_DTRXRD.FREQUENCY * P_DTRXRD.RATE;

                        P_DTRXRD.EMPCODE = EMPCODE;
                        P_DTRXRD.PERIOD = PERIOD;
                        P_DTRXRD.CYCLE = CYCLE;
                        P_DTRXRD.DEPARTMENT = _DEPARTMENT;
                        P_DTRXRD.COSTCENTER = _COSTCENTER;
                        P_DTRXRD.CATEGORY = _CATEGORY;
                        P_DTRXRD.COMPANY = _COMPANY;
                        P_DTRXRD.BATCH_GROUP = _BATCH_GROUP;
                        P_DTRXRD.CPFREFERENCE = _EMPLOYER_CPF_REF;
                        // Indonesian rows are always saved with NO 0.
                        P_DTRXRD.NO = 0;

                        if (TRIAL_RUN)
                            P_DTRXRD.TRIAL_RUN = "T";
                        else
                            P_DTRXRD.TRIAL_RUN = "F";

                        P_DTRXRD.CPFREFERENCE = _EMPLOYER_CPF_REF;

                        #region Multi Currency Handling

                        // The same exchange-rate choice as the Singapore rows. Unlike there, the
                        // rate chosen here is not reset to 1 before saving, so a foreign row
                        // stores NEXRATE_LOCAL.
                        if ((F_CURR_CODE.Trim() != string.Empty && (LOCAL_CURR_CODE.Trim() != string.Empty)))
                        {
                            if (string.IsNullOrEmpty(F_CURR_CODE))
                                P_DTRXRD.EXCHANGE_RATE = 1;
                            else if (LOCAL_CURR_CODE.Trim() == F_CURR_CODE.Trim()) //Local
                                P_DTRXRD.EXCHANGE_RATE = 1;
                            else
                                P_DTRXRD.EXCHANGE_RATE = NEXRATE_LOCAL;
                        }
                        else
                        {
                            P_DTRXRD.EXCHANGE_RATE = 1;
                        }
                        P_DTRXRD.FCURR_CODE = F_CURR_CODE;
                        P_DTRXRD.SCURR_CODE = LOCAL_CURR_CODE;

                        if (!RELOADBASIC)
                        {
                            P_DTRXRD.FCURR_CODE = P_DTRXRD.FCURR_CODE;
                        }
                        else
                        {
                            //FUTURE BASIC
                            P_DTRXRD.FCURR_CODE = F_CURR_CODE;
                        }
                        P_DTRXRD.SCURR_CODE = LOCAL_CURR_CODE;

                        if (LOCAL_CURR_CODE.Trim() != F_CURR_CODE.Trim()) //Foreign
                        {
                            P_DTRXRD.FAMOUNT_EE = P_DTRXRD.AMT_EE;
                            P_DTRXRD.CV_AMT_EE = P_DTRXRD.AMT_EE * NEXRATE_LOCAL;
                        }
                        else
                        {
                            P_DTRXRD.FAMOUNT_EE = P_DTRXRD.AMT_EE * P_DTRXRD.EXCHANGE_RATE;
                            P_DTRXRD.CV_AMT_EE = P_DTRXRD.AMT_EE;
                        }

                        if (IS_MULTI_CURRENCY != "MULTI")
                        {
                            P_DTRXRD.FAMOUNT_EE = 0;
                            P_DTRXRD.CV_AMT_EE = 0;
                        }
                        
                        #endregion

                        // 20190318: Rounding is handled separately for Indonesia Payroll
                        Lib = new Library();
                        // COUNTRY is INDONESIA throughout this block, so amounts are rounded to
                        // whole units here.
                        if (COUNTRY == "INDONESIA")
                        {
                            P_DTRXRD.AMT_EE = Math.Round(P_DTRXRD.AMT_EE, 0, MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            P_DTRXRD.AMT_EE = Lib.FltRound(Lib.FltRound(P_DTRXRD.AMT_EE, 2), 2);
                            P_DTRXRD.FAMOUNT_EE = Lib.FltRound(Lib.FltRound(P_DTRXRD.FAMOUNT_EE, 2), 2);
                            P_DTRXRD.CV_AMT_EE = Lib.FltRound(Lib.FltRound(P_DTRXRD.CV_AMT_EE, 2), 2);
                        }

                        // The amount goes into NTOTAL_RD whatever ISCPF says, and the CPF and MSO
                        // totals are not touched.
                        P_DTRXRD.Save(3);

                        NTOTAL_RD = NTOTAL_RD + P_DTRXRD.AMT_EE;
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// Returns last period's GRP_TOTAL from the year-to-date record for this employee and
        /// cycle, or NRATE unchanged when no record loads. It reads the LPERIOD property, which
        /// GeneratePayTransaction sets; other callers depend on whatever value it already holds.
        /// </summary>
        protected double Get_PrevGRPRate(double NRATE)
        {
            double NRET = NRATE;

            _YTDEMPL YTD = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            List<string> COLUMN_NAME = new List<string>();

            COLUMN_NAME.Add("GRP_TOTAL");

            if (YTD.LoadByKey(EMPCODE, LPERIOD, CYCLE, COLUMN_NAME))
            {
                YTD.Rewind();
                NRET = YTD.GRP_TOTAL;
            }

            COLUMN_NAME.Clear();

            YTD = null;

            return NRET;
        }

        /// <summary>
        /// Builds the effective base salary for the current RD_SALARY_TYPE, RD_TYPE, _CODE15 and
        /// _NO, applies the ceilings, and converts the base into a daily rate. Both
        /// EFFECTIVEBASESALARY and NCURRENTNPL_DAILYRATE are written as side effects. For Singapore
        /// the result finally passes through MinRD, which can replace it with a fixed rate.
        /// </summary>
        protected double CalCurrentRestdayRate(double NBaseSalary)
        {
            EFFECTIVEBASESALARY = NBaseSalary;

            // Once copied, SalaryComponent_L stays set, so later changes to SalaryComponent no
            // longer reach previous-rate rows.
            if (SalaryComponent_L == 0)
                SalaryComponent_L = SalaryComponent;

            if (COUNTRY == "SINGAPORE")
            {
                // GRP with previous rate: SubjectToRestDay_L plus last period's GRP total, falling
                // back to LASTMTHSALARY when no record exists. GRP with current rate: base plus
                // allowance plus shift, for example 2000 + 300 + 100 = 2400.
                if (RD_SALARY_TYPE == "G") //GRP
                {
                    if (RD_TYPE == "L") //PREVIOUS
                        EFFECTIVEBASESALARY = SubjectToRestDay_L + Get_PrevGRPRate(LASTMTHSALARY);
                    else
                        EFFECTIVEBASESALARY = NBaseSalary + NALLOWANCESUB_GRP + NSHIFTSUB_GRP;
                }

                //To bring pay component salary type "C" in Restday calculation..
                if (RD_TYPE == "L") //PREVIOUS
                {
                    EFFECTIVEBASESALARY += SalaryComponent_L;
                }
                else
                    EFFECTIVEBASESALARY += SalaryComponent;
                //#SubjectToRestday_Basic_Ceiling....
                EFFECTIVEBASESALARY = RDCeil(EFFECTIVEBASESALARY, 0);
            }
            else
            {
                // Outside Singapore a GRP base uses last period's GRP total for holiday codes (_NO
                // above 4), falling back to the argument when no record exists. Normal codes use
                // base plus allowance plus shift.
                if (_CODE15 == "G") //GRP
                {
                    if (_NO > 4) //_NO 1/2/3/4-> Normal; 5/6/7/8-> Public Holiday
                        EFFECTIVEBASESALARY = Get_PrevGRPRate(EFFECTIVEBASESALARY);
                    else
                        EFFECTIVEBASESALARY = NBaseSalary + NALLOWANCESUB_GRP + NSHIFTSUB_GRP;
                }
            }

            string CODE12;
            if (COUNTRY == "SINGAPORE")
            {
                // Current-rate rows take a second ceiling pass that adds the allowances. With
                // setting "0", a base of 2400 and allowances of 200 give 2600. With setting "1"
                // and a maximum of 2500, the same inputs give 2500.
                bool EncludeOT = RD_TYPE == "L" ? false : true;
                if (EncludeOT)
                {
                    double Allowance = TotalAllowRD + TotalShiftRD;
                    EFFECTIVEBASESALARY = RDCeil(EFFECTIVEBASESALARY, Allowance);
                }
            }

            // Only monthly staff use the CODE12 formulas. Daily-rated staff take NBaseSalary as it
            // is, which skips the effective base built above. Everyone else gets BASESALARY ×
            // HRSWORKPERDAY, for example 12.5 × 8 = 100.
            if (ISMONTHLYSTAFF)
            {
                NCURRENTNPL_DAILYRATE = 0.00;
                CODE12 = _CODE12;
                if (CODE12 == "")
                    CODE12 = WORKINGDAY_PER_WEEK;

                if (CODE12 == WORKINGDAY_PER_MTH)
                {
                    if (COUNTRY == "SINGAPORE")
                    {
                        // The previous-rate type passes false to the formula's first argument,
                        // while every other case passes true.
                        bool CountRD = true;
                        CountRD = RD_TYPE == "L" ? false : true;
                        NCURRENTNPL_DAILYRATE = Com.CalWorkDayMonthFormula(CountRD, EFFECTIVEBASESALARY, WORKDAYFHALF, WORKDAYSHALF, LASTMTHNDAYS);
                    }
                    else
                    {
                        NCURRENTNPL_DAILYRATE = Com.CalWorkDayMonthFormula(true, EFFECTIVEBASESALARY, WORKDAYFHALF, WORKDAYSHALF, LASTMTHNDAYS);
                    }
                }
                else if (CODE12 == WORKINGDAY_PER_WEEK)
                    NCURRENTNPL_DAILYRATE = Com.CalWorkDayWeekFormula(EFFECTIVEBASESALARY, DAYWORKPERWEEK);
                else if (CODE12 == DAY26_PER_MTH)
                    NCURRENTNPL_DAILYRATE = Com.CalDay26MonthFormula(EFFECTIVEBASESALARY);
                else if (CODE12 == DAY22_PER_MTH)
                    NCURRENTNPL_DAILYRATE = Com.CalDay22MonthFormula(EFFECTIVEBASESALARY);
                else if (CODE12 == CALENDAR_DAY)
                {
                    // Previous-rate Singapore rows use the calendar days of the last period
                    // instead of the current one.
                    if (COUNTRY == "SINGAPORE" &&  RD_TYPE == "L")
                    {
                        NCURRENTNPL_DAILYRATE = Com.CalendarDayFormulaByPeriod(EFFECTIVEBASESALARY, Com.GetLastPeriod(PERIOD));
                    }
                    else
                        NCURRENTNPL_DAILYRATE = Com.CalendarDayFormula(EFFECTIVEBASESALARY);
                }
                else if (CODE12 == DAY14_PER_MTH)
                    NCURRENTNPL_DAILYRATE = Com.CalDay14MonthFormula(EFFECTIVEBASESALARY);
                else if (CODE12 == DAY24_PER_MTH)
                    NCURRENTNPL_DAILYRATE = Com.CalDay24MonthFormula(EFFECTIVEBASESALARY);
                else if (CODE12 == DAY16_PER_MTH)
                    NCURRENTNPL_DAILYRATE = Com.CalDay16MonthFormula(EFFECTIVEBASESALARY);
                else if (CODE12 == DAY30_PER_MTH)
                    NCURRENTNPL_DAILYRATE = Com.CalDay30MonthFormula(EFFECTIVEBASESALARY);
                else if (CODE12 == WORKING_HRS)
                    NCURRENTNPL_DAILYRATE = Com.WorkingHrsYearFormula(EFFECTIVEBASESALARY);
                else if (CODE12 == WORKING_YEAR)
                    NCURRENTNPL_DAILYRATE = Com.CalWorkDayMonthFormulaYear(EFFECTIVEBASESALARY, WKDAYVALUE, NWKMONTH);
            }
            else if (ISDAILYRATESTAFF)
                NCURRENTNPL_DAILYRATE = NBaseSalary;
            else
                NCURRENTNPL_DAILYRATE = BASESALARY * HRSWORKPERDAY;

            // Applied after the formula, so a fixed rate from the ceiling table replaces the
            // computed daily rate instead of being compared with it.
            if (COUNTRY == "SINGAPORE")
                NCURRENTNPL_DAILYRATE = MinRD(NCURRENTNPL_DAILYRATE);

            return NCURRENTNPL_DAILYRATE;
        }

        /// <summary>
        /// Replaces rate with the table's FIXRATE when a ceiling row exists for ClassificationCode,
        /// its FIXRATE is nonzero and its trimmed RD_CEILING_BASIC is "3". In every other case the
        /// rate is returned unchanged.
        /// </summary>
        public double MinRD(double rate)
        {
            double NRET = rate;

            _RDCEILING RDCEILING = new _RDCEILING(CONNECTIONS, TRANSACTIONS);

            if (RDCEILING.LoadByKey(ClassificationCode.Trim()))
            {
                if (RDCEILING.FIXRATE != 0)
                {
                    if (RDCEILING.RD_CEILING_BASIC.Trim() == "3")
                    {
                        NRET = RDCEILING.FIXRATE;
                    }
                }
            }

            return NRET;
        }

        /// <summary>
        /// Applies the ceiling setting for ClassificationCode to a base and allowance. A table row
        /// supplies the limits and setting, and without one the CS_RD_CEILING_* properties do. An
        /// empty fallback setting counts as "0" for Malaysia and Singapore. Any setting other than
        /// "0", "1" or "2" returns 0, so with "3" the base becomes 0 and only MinRD's fixed rate
        /// restores a value.
        /// </summary>
        public double RDCeil(double Basic, double Allw)
        {
            if (COUNTRY == "MALAYSIA" && string.IsNullOrEmpty(CS_RD_CEILING_BASIC)) CS_RD_CEILING_BASIC = "0";
            if (COUNTRY == "SINGAPORE" && string.IsNullOrEmpty(CS_RD_CEILING_BASIC)) CS_RD_CEILING_BASIC = "0";
            double MaxLimit, MinLimit;
            double NRET = 0.00;

            if (ClassificationCode == null) ClassificationCode = string.Empty;

            _RDCEILING RDCEILING = new _RDCEILING(CONNECTIONS, TRANSACTIONS);
            if (!RDCEILING.LoadByKey(ClassificationCode.Trim()))
            {
                MaxLimit = CS_RD_CEILING_MAX;
                MinLimit = CS_RD_CEILING_MIN;

                if (CS_RD_CEILING_BASIC == "0")   //No Ceiling
                    NRET = ProcessCeiling("N", "N", Basic, Allw, MaxLimit, MinLimit);
                else if (CS_RD_CEILING_BASIC == "1") //Bsc&Allw
                    NRET = ProcessCeiling("Y", "Y", Basic, Allw, MaxLimit, MinLimit);
                else if (CS_RD_CEILING_BASIC == "2")   //Bsc Only
                    NRET = ProcessCeiling("Y", "N", Basic, Allw, MaxLimit, MinLimit);
            }
            else
            {
                MaxLimit = RDCEILING.RD_CEILING_MAX;
                MinLimit = RDCEILING.RD_CEILING_MIN;

                if (RDCEILING.RD_CEILING_BASIC == "0")   //No Ceiling
                    NRET = ProcessCeiling("N", "N", Basic, Allw, MaxLimit, MinLimit);
                else if (RDCEILING.RD_CEILING_BASIC == "1") //Bsc&Allw
                    NRET = ProcessCeiling("Y", "Y", Basic, Allw, MaxLimit, MinLimit);
                else if (RDCEILING.RD_CEILING_BASIC == "2")   //Bsc Only
                    NRET = ProcessCeiling("Y", "N", Basic, Allw, MaxLimit, MinLimit);
            }

            return NRET;
        }

        /// <summary>
        /// "N"/"N" returns basic plus allowance with no limits. "Y"/"Y" caps the sum at MaxLimit,
        /// and "Y"/"N" caps the basic alone and drops the allowance. Either capped result is then
        /// raised to MinLimit. For example, basic 3000, allowance 500, maximum 2600 and minimum
        /// 1000 give 2600, while basic 800 under "Y"/"N" gives 1000. Any other flag pair yields 0,
        /// which MinLimit may raise.
        /// </summary>
        public double ProcessCeiling(string Flag1, string Flag2, double Basic, double Allw, double MaxLimit, double MinLimit)
        {
            double NRET = 0.00;
            if (Flag1 == "N" && Flag2 == "N")
            {
                NRET = Basic + Allw;
                return NRET;
            }
            if (Flag1 == "Y" && Flag2 == "Y")
            {
                if ((Basic + Allw) >= MaxLimit)
                    NRET = MaxLimit;
                else
                    NRET = Basic + Allw;
            }
            else if (Flag1 == "Y" && Flag2 == "N")
            {
                if ((Basic) >= MaxLimit)
                    NRET = MaxLimit;
                else
                    NRET = Basic;
            }

            if (NRET < MinLimit)
                NRET = MinLimit;

            return NRET;
        }

        /// <summary>
        /// Returns last period's rate for this pay code from the first row whose rate type is "C"
        /// and whose factor equals dFactor exactly, or 0 when no such row exists. If the current
        /// cycle finds no rows, cycle "E" is tried once, unless the current cycle is already "E".
        /// </summary>
        public double GetPreviousRD_C_Rate(double dFactor, string PayCode, string LPERIOD)
        {
            double dRD_C_Rate = 0;

            _P_DTRXRD P_DTRXRD1 = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);

            P_DTRXRD1.LoadByKey(LPERIOD, CYCLE, EMPCODE, PayCode, TRIAL_RAN);

            if (P_DTRXRD1.RowCount == 0 && CYCLE != "E") //SINGAPORE have no cycle = 'E'
            {
                P_DTRXRD1.ClearDataSet();
                P_DTRXRD1.LoadByKey(LPERIOD, "E", EMPCODE, PayCode, TRIAL_RAN);
            }

            P_DTRXRD1.Rewind();

            for (int i = 0; i < P_DTRXRD1.RowCount; i++)
            {
                if (P_DTRXRD1.OT_TYPE.Trim() == "C"  && P_DTRXRD1.FACTOR == dFactor)
                {
                    dRD_C_Rate = P_DTRXRD1.RATE;
                    break;
                }

                P_DTRXRD1.MoveNext();
            }

            return dRD_C_Rate;
        }

        /// <summary>
        /// Scans all of last period's rows for this employee and cycle and stops at the first row
        /// with a different employee, period or cycle. It returns the first "C" rate whose factor
        /// matches, or 0. For Singapore "PH" pay codes, a row with NO below 9 makes the cursor
        /// advance an extra step before the check. A PayCode shorter than two characters makes
        /// Substring throw.
        /// </summary>
        public double GetPreviousRD(double dFactor, string PayCode, string LPERIOD)
        {
            double dRD_Rate = 0;

            _P_DTRXRD P_DTRXRD1 = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);

            P_DTRXRD1.LoadByKey(LPERIOD, CYCLE, EMPCODE, TRIAL_RAN);
            P_DTRXRD1.Rewind();

            for (int i = 0; i < P_DTRXRD1.RowCount; i++)
            {
                if (P_DTRXRD1.EMPCODE.Trim() != EMPCODE.Trim()) break;
                if (P_DTRXRD1.PERIOD.Trim() != LPERIOD.Trim()) break;
                if (P_DTRXRD1.CYCLE.Trim() != CYCLE.Trim()) break;

                if (PayCode.Substring(PayCode.Length - 2).ToString() == "PH" && P_DTRXRD1.NO < 9 && COUNTRY == "SINGAPORE")
                    P_DTRXRD1.MoveNext();

                if (P_DTRXRD1.OT_TYPE.Trim() == "C")
                {
                    if (P_DTRXRD1.FACTOR == dFactor)
                    {
                        dRD_Rate = P_DTRXRD1.RATE;
                        break;
                    }
                }
                P_DTRXRD1.MoveNext();
            }

            return dRD_Rate;
        }

        /// <summary>
        /// Sums this period's amounts for pay codes that RESTDAY_TABLE flags "Y" under RESTDAY_OT
        /// (argument "OT") or RESTDAY_NPL (argument "NPL"); any other argument gives 0. Amounts are
        /// recomputed from the script value or FREQUENCY × RATE in memory and never saved. For
        /// example, two flagged rows of 2 × 50 and 1 × 75 give 175.
        /// </summary>
        public double GetTotalRDSubTo(string payComponent)
        {
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);

            // Total value for Subject to OT
            double dOTTotal = 0.00;

            _P_DTRXRD P_DTRXRD1 = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            if (P_DTRXRD1.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                P_DTRXRD1.Rewind();
                for (int i = 0; i < P_DTRXRD1.RowCount; i++)
                {
                    // With a null or empty table, no row is counted, and the loop still advances
                    // the cursor through every record.
                    if (RESTDAY_TABLE != null && RESTDAY_TABLE.Rows.Count > 0)
                    {
                        DataRow[] dr;
                        if (payComponent == "OT")
                            dr = RESTDAY_TABLE.Select("RESTDAY_TYPE = '" + P_DTRXRD1.PAYCODE.Trim() + "' AND RESTDAY_OT = 'Y'");
                        else if (payComponent == "NPL")
                            dr = RESTDAY_TABLE.Select("RESTDAY_TYPE = '" + P_DTRXRD1.PAYCODE.Trim() + "' AND RESTDAY_NPL = 'Y'");
                        else
                            dr = new DataRow[0];

                        if (dr.Length != 0)
                        {
                            // Total value for Subject to OT
                            if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(P_DTRXRD1.PAYCODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0)
                                P_DTRXRD1.AMT_EE = SM.GetValueFromFormulaCode(P_DTRXRD1.PAYCODE.Trim(), EMPCODE, PERIOD, CYCLE);
                            else
                                P_DTRXRD1.AMT_EE = P_DTRXRD1.FREQUENCY * P_DTRXRD1.RATE;

                            dOTTotal += P_DTRXRD1.AMT_EE;
                        }
                    }
                    P_DTRXRD1.MoveNext();
                }
            }
            SM = null;
            return dOTTotal;
        }

        /// <summary>
        /// Process Paytransaction for Restday.
        /// Recalculates current-rate restday lines for basic and gross salary types.
        /// </summary>
        public bool ReprocessRestDayPayTransaction(string CTYPE)
        {
            // Restday table is empty, thus no value and return false.
            if(RESTDAY_TABLE.Rows.Count == 0)
            {
                // An empty parameter table means no line can be matched, so nothing is
                // recalculated.
                return false;
            }

            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);

            bool IsReprocessed = false;

            // As in GeneratePayTransaction, a rejected CTYPE leaves the saved rows and totals
            // untouched and returns false.
            if (Com.CheckPayTransaction(CTYPE))
            {
                _P_DTRXRD P_DTRXRD1 = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);

                if (P_DTRXRD1.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                {
                    P_DTRXRD1.Rewind();

                    for (int i = 0; i < P_DTRXRD1.RowCount; i++)
                    {
                        // Matches each saved row to its parameter row by pay code. When several
                        // parameter rows match, only the first is used.
                        DataRow[] dr = RESTDAY_TABLE.Select("RESTDAY_TYPE = '" + P_DTRXRD1.PAYCODE.ToString().Trim() + "'");

                        if (dr.Length != 0)
                        {
                            // Only basic ("B") and GRP ("G") salary types whose rate type is "C"
                            // are recalculated; all other rows are skipped unchanged.
                            if (dr[0]["RESTDAY_SALARY_TYPE"].ToString().Trim() == "B")
                            {
                                double OldRate = 0;
                                double fFactor = 0;

                                // Current
                                if (dr[0]["RESTDAY_RATE_TYPE"].ToString().Trim() == "C")
                                {
                                    IsReprocessed = true;
                                    // sync the restday type based on PPARA_RD.RESTDAY_TYPE
                                    OldRate = P_DTRXRD1.AMT_EE;
                                    
                                    // Loaded values are written back to themselves, which leaves
                                    // them unchanged.
                                    P_DTRXRD1.EMPCODE = P_DTRXRD1.EMPCODE;
                                    P_DTRXRD1.PERIOD = P_DTRXRD1.PERIOD;
                                    P_DTRXRD1.CYCLE = P_DTRXRD1.CYCLE;
                                    P_DTRXRD1.FREQUENCY = P_DTRXRD1.FREQUENCY;
                                    P_DTRXRD1.ID = P_DTRXRD1.ID;

                                    P_DTRXRD1.PAYCODE = P_DTRXRD1.PAYCODE;
                                    P_DTRXRD1.DESCR = P_DTRXRD1.DESCR;
                                    P_DTRXRD1.FACTOR = P_DTRXRD1.FACTOR;
                                    P_DTRXRD1.OT_TYPE = P_DTRXRD1.OT_TYPE;
                                    P_DTRXRD1.NO = P_DTRXRD1.NO;

                                    P_DTRXRD1.DEPARTMENT = P_DTRXRD1.DEPARTMENT;
                                    P_DTRXRD1.COSTCENTER = P_DTRXRD1.COSTCENTER;
                                    P_DTRXRD1.CATEGORY = P_DTRXRD1.CATEGORY;
                                    P_DTRXRD1.COMPANY = P_DTRXRD1.COMPANY;
                                    P_DTRXRD1.BATCH_GROUP = P_DTRXRD1.BATCH_GROUP;
                                    P_DTRXRD1.CPFREFERENCE = P_DTRXRD1.CPFREFERENCE;
                                    P_DTRXRD1.TRIAL_RUN = P_DTRXRD1.TRIAL_RUN;
                                    
                                    // Stored in the fields that CalCurrentRestdayRate reads, so
                                    // the rate is built for basic salary with the current rate
                                    // type.
                                    RD_SALARY_TYPE = dr[0]["RESTDAY_SALARY_TYPE"].ToString().Trim();   //B
                                    RD_TYPE = dr[0]["RESTDAY_RATE_TYPE"].ToString().Trim(); //CURRENT/PREVIOUS

                                    double NCURRENTNPL_DAILYRATE = CalCurrentRestdayRate(BASESALARY);

                                    // No empty check is made here, so an empty FACTOR throws a
                                    // FormatException. Unlike GeneratePayTransaction, the rate is
                                    // not rounded to Com.DECIMALP.
                                    fFactor = Convert.ToDouble(dr[0]["FACTOR"].ToString().Trim());
                                    P_DTRXRD1.RATE = NCURRENTNPL_DAILYRATE * fFactor;
                                    // This amount is replaced just below by the script value or by
                                    // the same product.
                                    P_DTRXRD1.AMT_EE = P_DTRXRD1.RATE * P_DTRXRD1.FREQUENCY;

                                    if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(P_DTRXRD1.PAYCODE, EMPCODE, PERIOD, CYCLE) != 0)
                                        P_DTRXRD1.AMT_EE = SM.GetValueFromFormulaCode(P_DTRXRD1.PAYCODE, EMPCODE, PERIOD, CYCLE);
                                    else
                                        P_DTRXRD1.AMT_EE = P_DTRXRD1.FREQUENCY * P_DTRXRD1.RATE;

                                    if (CLEAR_VARIABLE)
                                    {
                                        P_DTRXRD1.FREQUENCY = 0.00;
                                    }

                                    #region Multi Currency Handling

                                    if ((F_CURR_CODE.Trim() != string.Empty && (LOCAL_CURR_CODE.Trim() != string.Empty)))
                                    {
                                        if (string.IsNullOrEmpty(F_CURR_CODE))
                                            P_DTRXRD1.EXCHANGE_RATE = 1;
                                        else if (LOCAL_CURR_CODE.Trim() == F_CURR_CODE.Trim()) //Local
                                            P_DTRXRD1.EXCHANGE_RATE = 1;
                                        else
                                            P_DTRXRD1.EXCHANGE_RATE = NEXRATE_LOCAL;
                                    }
                                    else
                                    {
                                        P_DTRXRD1.EXCHANGE_RATE = 1;
                                    }
                                    P_DTRXRD1.FCURR_CODE = F_CURR_CODE;
                                    P_DTRXRD1.SCURR_CODE = LOCAL_CURR_CODE;

                                    if (!RELOADBASIC)
                                    {
                                        //OLD_BASIC
                                        P_DTRXRD1.FCURR_CODE = P_DTRXRD1.FCURR_CODE;
                                    }
                                    else
                                    {
                                        //FUTURE BASIC
                                        P_DTRXRD1.FCURR_CODE = F_CURR_CODE;
                                    }

                                    if (LOCAL_CURR_CODE.Trim() != F_CURR_CODE.Trim()) //Foreign
                                    {
                                        P_DTRXRD1.FAMOUNT_EE = P_DTRXRD1.AMT_EE;
                                        P_DTRXRD1.CV_AMT_EE = P_DTRXRD1.AMT_EE * NEXRATE_LOCAL;
                                    }
                                    else
                                    {
                                        P_DTRXRD1.FAMOUNT_EE = P_DTRXRD1.AMT_EE * P_DTRXRD1.EXCHANGE_RATE;
                                        P_DTRXRD1.CV_AMT_EE = P_DTRXRD1.AMT_EE;
                                    }

                                    if (IS_MULTI_CURRENCY != "MULTI")
                                    {
                                        P_DTRXRD1.FAMOUNT_EE = 0;
                                        P_DTRXRD1.CV_AMT_EE = 0; 
                                    }

                                    P_DTRXRD1.SCURR_CODE = F_CURR_CODE; //Local
                                    P_DTRXRD1.EXCHANGE_RATE = 1;
                                    #endregion

                                    // 20190318: Rounding is handled separately for Indonesia Payroll
                                    Lib = new Library();
                                    if (COUNTRY == "INDONESIA")
                                    {
                                        P_DTRXRD1.AMT_EE = Math.Round(P_DTRXRD1.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                    }
                                    else
                                    {
                                        P_DTRXRD1.AMT_EE = Lib.FltRound(Lib.FltRound(P_DTRXRD1.AMT_EE, 2), 2);
                                        P_DTRXRD1.FAMOUNT_EE = Lib.FltRound(Lib.FltRound(P_DTRXRD1.FAMOUNT_EE, 2), 2);
                                        P_DTRXRD1.CV_AMT_EE = Lib.FltRound(Lib.FltRound(P_DTRXRD1.CV_AMT_EE, 2), 2);
                                    }

                                    // The saved row's FREQUENCY may already be 0 here when
                                    // CLEAR_VARIABLE is set, but AMT_EE keeps the recalculated
                                    // amount.
                                    P_DTRXRD1.Save(4);

                                    #region EPF calculation
                                    if (ISCPF)
                                    {
                                        // The fund adjustments apply whatever the MSO flag is.
                                        // MSOWAGE is adjusted only when the MSO flag is "Y" and
                                        // the fund class is not "A". NTOTAL_RD is adjusted
                                        // whenever ISCPF is set.
                                        if (dr[0]["RESTDAY_MSO"].ToString().Trim() == "Y" && FUND_CLASS != "A")
                                            MSOWAGE = MSOWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                            if (dr[0]["RESTDAY_FUND"].ToString().Trim() == "O")
                                            {
                                                CPFWAGE = CPFWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                                CPFORDWAGE = CPFORDWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                                FCPFWAGE = FCPFWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                                FCPFOWWAGE = FCPFOWWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                            }
                                            else if (dr[0]["RESTDAY_FUND"].ToString().Trim() == "A")
                                            {
                                                CPFWAGE = CPFWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                                CPFAWWAGE = CPFAWWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                                FCPFWAGE = FCPFWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                                FCPFAWWAGE = FCPFAWWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                            }
                                        NTOTAL_RD = NTOTAL_RD - OldRate + P_DTRXRD1.AMT_EE;
                                    }
                                    #endregion
                                }
                            }
                            else if (dr[0]["RESTDAY_SALARY_TYPE"].ToString().Trim() == "G")
                            {
                                // Same steps as the basic branch. The only difference is
                                // RD_SALARY_TYPE "G", which makes CalCurrentRestdayRate build a
                                // GRP-based base.
                                double OldRate = 0;
                                double fFactor = 0;

                                // Current
                                if (dr[0]["RESTDAY_RATE_TYPE"].ToString().Trim() == "C")
                                {
                                    IsReprocessed = true;
                                    OldRate = P_DTRXRD1.AMT_EE;

                                    P_DTRXRD1.EMPCODE = P_DTRXRD1.EMPCODE;
                                    P_DTRXRD1.PERIOD = P_DTRXRD1.PERIOD;
                                    P_DTRXRD1.CYCLE = P_DTRXRD1.CYCLE;
                                    P_DTRXRD1.FREQUENCY = P_DTRXRD1.FREQUENCY;
                                    P_DTRXRD1.ID = P_DTRXRD1.ID;

                                    P_DTRXRD1.PAYCODE = P_DTRXRD1.PAYCODE;
                                    P_DTRXRD1.DESCR = P_DTRXRD1.DESCR;
                                    P_DTRXRD1.FACTOR = P_DTRXRD1.FACTOR;
                                    P_DTRXRD1.OT_TYPE = P_DTRXRD1.OT_TYPE;
                                    P_DTRXRD1.NO = P_DTRXRD1.NO;

                                    P_DTRXRD1.DEPARTMENT = P_DTRXRD1.DEPARTMENT;
                                    P_DTRXRD1.COSTCENTER = P_DTRXRD1.COSTCENTER;
                                    P_DTRXRD1.CATEGORY = P_DTRXRD1.CATEGORY;
                                    P_DTRXRD1.COMPANY = P_DTRXRD1.COMPANY;
                                    P_DTRXRD1.BATCH_GROUP = P_DTRXRD1.BATCH_GROUP;
                                    P_DTRXRD1.CPFREFERENCE = P_DTRXRD1.CPFREFERENCE;
                                    P_DTRXRD1.TRIAL_RUN = P_DTRXRD1.TRIAL_RUN;

                                    // Setting "G" here moves the base to salary plus allowance
                                    // plus shift, or to last period's GRP total when the rate type
                                    // is "L".
                                    RD_SALARY_TYPE = dr[0]["RESTDAY_SALARY_TYPE"].ToString().Trim();   //G
                                    RD_TYPE = dr[0]["RESTDAY_RATE_TYPE"].ToString().Trim(); //CURRENT/PREVIOUS

                                    double NCURRENTNPL_DAILYRATE = CalCurrentRestdayRate(BASESALARY);

                                    fFactor = Convert.ToDouble(dr[0]["FACTOR"].ToString().Trim());
                                    P_DTRXRD1.RATE = NCURRENTNPL_DAILYRATE * fFactor;
                                    P_DTRXRD1.AMT_EE = P_DTRXRD1.RATE * P_DTRXRD1.FREQUENCY;

                                    if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(P_DTRXRD1.PAYCODE, EMPCODE, PERIOD, CYCLE) != 0)
                                        P_DTRXRD1.AMT_EE = SM.GetValueFromFormulaCode(P_DTRXRD1.PAYCODE, EMPCODE, PERIOD, CYCLE);
                                    else
                                        P_DTRXRD1.AMT_EE = P_DTRXRD1.FREQUENCY * P_DTRXRD1.RATE;

                                    if (CLEAR_VARIABLE)
                                    {
                                        P_DTRXRD1.FREQUENCY = 0.00;
                                    }

                                    #region Multi Currency Handling

                                    if ((F_CURR_CODE.Trim() != string.Empty && (LOCAL_CURR_CODE.Trim() != string.Empty)))
                                    {
                                        if (string.IsNullOrEmpty(F_CURR_CODE))
                                            P_DTRXRD1.EXCHANGE_RATE = 1;
                                        else if (LOCAL_CURR_CODE.Trim() == F_CURR_CODE.Trim()) //Local
                                            P_DTRXRD1.EXCHANGE_RATE = 1;
                                        else
                                            P_DTRXRD1.EXCHANGE_RATE = NEXRATE_LOCAL;
                                    }
                                    else
                                    {
                                        P_DTRXRD1.EXCHANGE_RATE = 1;
                                    }
                                    P_DTRXRD1.FCURR_CODE = F_CURR_CODE;
                                    P_DTRXRD1.SCURR_CODE = LOCAL_CURR_CODE;

                                    if (!RELOADBASIC)
                                    {
                                        //OLD_BASIC
                                        P_DTRXRD1.FCURR_CODE = P_DTRXRD1.FCURR_CODE;
                                    }
                                    else
                                    {
                                        //FUTURE BASIC
                                        P_DTRXRD1.FCURR_CODE = F_CURR_CODE;
                                    }

                                    if (LOCAL_CURR_CODE.Trim() != F_CURR_CODE.Trim()) //Foreign
                                    {
                                        P_DTRXRD1.FAMOUNT_EE = P_DTRXRD1.AMT_EE;
                                        P_DTRXRD1.CV_AMT_EE = P_DTRXRD1.AMT_EE * NEXRATE_LOCAL;
                                    }
                                    else
                                    {
                                        P_DTRXRD1.FAMOUNT_EE = P_DTRXRD1.AMT_EE * P_DTRXRD1.EXCHANGE_RATE;
                                        P_DTRXRD1.CV_AMT_EE = P_DTRXRD1.AMT_EE;
                                    }

                                    if (IS_MULTI_CURRENCY != "MULTI")
                                    {
                                        P_DTRXRD1.FAMOUNT_EE = 0;
                                        P_DTRXRD1.CV_AMT_EE = 0;
                                    }
                                    
                                    P_DTRXRD1.SCURR_CODE = F_CURR_CODE; //Local
                                    P_DTRXRD1.EXCHANGE_RATE = 1;
                                    #endregion

                                    // 20190318: Rounding is handled separately for Indonesia Payroll
                                    Lib = new Library();
                                    if (COUNTRY == "INDONESIA")
                                    {
                                        P_DTRXRD1.AMT_EE = Math.Round(P_DTRXRD1.AMT_EE, 0, MidpointRounding.AwayFromZero);
                                    }
                                    else
                                    {
                                        P_DTRXRD1.AMT_EE = Lib.FltRound(Lib.FltRound(P_DTRXRD1.AMT_EE, 2), 2);
                                        P_DTRXRD1.FAMOUNT_EE = Lib.FltRound(Lib.FltRound(P_DTRXRD1.FAMOUNT_EE, 2), 2);
                                        P_DTRXRD1.CV_AMT_EE = Lib.FltRound(Lib.FltRound(P_DTRXRD1.CV_AMT_EE, 2), 2);
                                    }

                                    // The row is saved before the totals are shifted by the change
                                    // between the old and new amounts.
                                    P_DTRXRD1.Save(4);

                                    #region EPF calculation
                                    if (ISCPF)
                                    {
                                        // The same MSO and fund-class condition as the basic
                                        // branch decides whether MSOWAGE changes.
                                        if (dr[0]["RESTDAY_MSO"].ToString().Trim() == "Y" && FUND_CLASS != "A")
                                            MSOWAGE = MSOWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                            if (dr[0]["RESTDAY_FUND"].ToString().Trim() == "O")
                                            {
                                                CPFWAGE = CPFWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                                CPFORDWAGE = CPFORDWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                                FCPFWAGE = FCPFWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                                FCPFOWWAGE = FCPFOWWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                            }
                                            else if (dr[0]["RESTDAY_FUND"].ToString().Trim() == "A")
                                            {
                                                CPFWAGE = CPFWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                                CPFAWWAGE = CPFAWWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                                FCPFWAGE = FCPFWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                                FCPFAWWAGE = FCPFAWWAGE - OldRate + P_DTRXRD1.AMT_EE;
                                            }
                                        NTOTAL_RD = NTOTAL_RD - OldRate + P_DTRXRD1.AMT_EE;
                                    }
                                    #endregion
                                }
                            }
                        }

                        // Advances to the next saved row whether or not the current one was
                        // recalculated.
                        P_DTRXRD1.MoveNext();
                    }
                }

                P_DTRXRD1 = null;
            }
            // True when at least one current-rate basic or GRP row was recalculated, even if its
            // amount did not change.
            return IsReprocessed;   
        }

        #endregion--------------------Different method-------------------- 
    }
}
