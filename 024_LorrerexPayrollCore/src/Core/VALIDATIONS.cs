/*
 * Decides, one employee row at a time, whether a payroll run should process that employee, using
 * run settings held in the properties and dates supplied by the shared COMPUTATIONS object in Com.
 * IsEmployeeValid checks a chain of skip rules keyed on cycle, pay type, customer code and status.
 * The first rule that matches fills _sEmpStatus with a message and _sEmpStatusType with a label,
 * sets _bSkipProcess and returns false. When no rule matches, it runs ValidateEmployeeLeaveProcess
 * to log pending leave and returns true with "OK". IsAllowSpecialPaid, IsAllowanceEffective and
 * EntitleAllw work together through the protected period fields, so they must run in that order.
 * Com, connection and transaction must be set before any check runs.
 */
using System;
using System.Linq;
using System.Data;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;

namespace Lorrerex.PayrollCore.Core
{
    public class VALIDATIONS
    {
        /// <summary>
        /// Sentinel for "no date" in this class. Day and month are both 01, so the culture's
        /// day/month order cannot change the parsed value.
        /// </summary>
        readonly DateTime DEFAULT_DATE = DateTime.Parse("01/01/1900");
        /// <summary>
        /// Working fields for the allowance checks. IsAllowanceEffective fills the start and end
        /// year and month, and EntitleAllw turns each into a month count of year*12+month. For
        /// example, 2024/03 becomes 24291, so whole months can be compared as plain integers.
        /// </summary>
        protected int STDAY;
        protected int STYEAR;
        protected int EDYEAR;
        protected int STMONTH;
        protected int EDMONTH;
        protected int NSTPERIOD;
        protected int NEDPERIOD;
        protected int NPERIOD;
        /// <summary>
        /// When this is "1", non-casual employees in cycles 1 to 5 are exempt from the general skip
        /// in IsEmployeeValid.
        /// </summary>
        string _IS_SOLREVEL_CUSTOMIZE = "";
        /// <summary>
        /// Written by IsEmployeeValid and IsAlreadyComputeBasicSalary from the BASIC pay history.
        /// It is not reset between employees, so it keeps its value until one of them writes it
        /// again.
        /// </summary>
        bool _Is_Found_Basic = false;
        bool _Is_Found_Basic_Now = false;
        /// <summary>
        /// Every data-access object in this class is built on this connection and transaction pair,
        /// so all reads take part in the caller's transaction.
        /// </summary>
        public IDbConnection connection;
        public IDbTransaction transaction;
        /// <summary>
        /// Must be set before validation. It supplies the period start, middle and end dates,
        /// TRANSFER_DATE, HIRED_DATE and HiredNextMonth.
        /// </summary>
        public COMPUTATIONS Com;
        public bool bSkipProcess
        {
            get { return _bSkipProcess; }
            set { _bSkipProcess = value; }
        }

        public bool XMONTH_EMPLOYEE
        {
            get {return _XMONTH_EMPLOYEE;}
            set {_XMONTH_EMPLOYEE=value;}
        }
        public bool IS_XMONTH
        {
            get { return _IS_XMONTH; }
            set { _IS_XMONTH = value; }
        }

        public string sEmpCode
        {
            get { return _sEmpCode; }
            set { _sEmpCode = value; }
        }

        public DataTable dtBonusTable
        {
            get { return _dtBonusTable; }
            set { _dtBonusTable = value; }
        }

        public string sEmpStatus
        {
            get { return _sEmpStatus; }
            set { _sEmpStatus = value; }
        }
        public string sEmpStatusType
        {
            get { return _sEmpStatusType; }
            set { _sEmpStatusType = value; }
        }
        public string CUSTOMID
        {
            get { return _CUSTOMID; }
            set { _CUSTOMID = value; }
        }
        public Lorrerex.PayrollCore.Lib.Library lib_Obj
        {
            get { return _lib_Obj; }
            set { _lib_Obj = value; }
        }
        public string CTYPE
        {
            get { return _CTYPE; }
            set { _CTYPE = value; }
        }
        public string IS_SOLREVEL_CUSTOMIZE
        {
            get { return _IS_SOLREVEL_CUSTOMIZE; }
            set { _IS_SOLREVEL_CUSTOMIZE = value; }
        }
        public bool Is_Found_Basic
        {
            get { return _Is_Found_Basic; }
            set { _Is_Found_Basic = value; }
        }
        public bool Is_Found_Basic_Now
        {
            get { return _Is_Found_Basic_Now; }
            set { _Is_Found_Basic_Now = value; }
        }
        public bool TRIAL_RUN
        {
            get { return _TRIAL_RUN; }
            set { _TRIAL_RUN = value; }
        }
        /// <summary>
        /// Trial flag as the single character 'T' or 'F', which is the form the pay-history queries
        /// take.
        /// </summary>
        public char TRIAL_RAN
        {
            get {if (TRIAL_RUN) return 'T'; else return 'F';}
        }
        public string BATCH_GROUP
        {
            get {return _BATCH_GROUP;}
            set {_BATCH_GROUP=value;}
        }
        public string EMPCODE
        {
            get { return _EMPCODE; }
            set { _EMPCODE = value; }
        }
        public string PERIOD
        {
            get { return _PERIOD; }
            set { _PERIOD = value; }
        }
        public string CYCLE
        {
            get { return _CYCLE; }
            set { _CYCLE = value; }
        }
        public string PAY_GROUP
        {
            get { return _PAY_GROUP; }
            set { _PAY_GROUP = value; }
        }
        public DateTime TERMINATION_DATE
        {
            get { return _TERMINATION_DATE; }
            set { _TERMINATION_DATE = value; }
        }
        public DateTime HIRED_DATE
        {
            get { return _HIRED_DATE; }
            set { _HIRED_DATE = value; }
        }
        public string PAY_TYPE
        {
            get { return _PAY_TYPE; }
            set { _PAY_TYPE = value; }
        }
        public double HRSWORKPERYEAR
        {
            get { return _HRSWORKPERYEAR; }
            set { _HRSWORKPERYEAR = value; }
        }
        public bool ISSEMIMONTHLYSTAFF
        {
            get { return _ISSEMIMONTHLYSTAFF; }
            set { _ISSEMIMONTHLYSTAFF = value; }
        }
        public string IS_SEMI_MTH
        {
            get { return _IS_SEMI_MTH; }
            set { _IS_SEMI_MTH = value; }
        }
        public string EMPLOYEERESULTS
        {
            get { return _EMPLOYEERESULTS; }
            set { _EMPLOYEERESULTS = value; }
        }
        public string CUSTOMIZE_COMPANY
        {
            get { return _CUSTOMIZE_COMPANY; }
            set { _CUSTOMIZE_COMPANY = value; }
        }
        public string WEEKLY_PAYROLL_CUSTOM 
        {
            get {
                return _WEEKLY_PAYROLL_CUSTOM; 
            } 
            set {
                _WEEKLY_PAYROLL_CUSTOM = value; 
            } 
        }
        public string LASTPERIOD
        {
            get {return _LASTPERIOD;}
            set{_LASTPERIOD=value;}
        }
        public bool IS_BONUS
        {
            get {return _IS_BONUS;}
            set{_IS_BONUS=value;}
        }
        #region member variables
        string _CUSTOMIZE_COMPANY = string.Empty;
        string _WEEKLY_PAYROLL_CUSTOM = string.Empty;
        string _LASTPERIOD = string.Empty;
        bool _IS_BONUS = false;
        string _CUSTOMID;
        Lorrerex.PayrollCore.Lib.Library _lib_Obj;
        string _CTYPE;
        bool _TRIAL_RUN=false;
        string _BATCH_GROUP;
        string _EMPCODE;
        string _PERIOD;
        string _CYCLE;
        string _PAY_GROUP;
        string _IS_SEMI_MTH;
        DateTime _TERMINATION_DATE;
        DateTime _HIRED_DATE;
        string _PAY_TYPE;
        double _HRSWORKPERYEAR;
        bool _ISSEMIMONTHLYSTAFF;
        string _EMPLOYEERESULTS;
        bool _bSkipProcess = false;
        bool  _XMONTH_EMPLOYEE = false;
        bool  _IS_XMONTH = false;
        string _sEmpCode = string.Empty;
        DataTable _dtBonusTable = null;
        string _sEmpStatus;
        string _sEmpStatusType;
        /// <summary>
        /// Either flag set to "1" exempts an employee from the general non-casual skip in cycles 1
        /// to 5. TransferClaim counts only in cycles 1 and 2.
        /// </summary>
        public string WeeklyAdHoc=string.Empty;
        public string TransferClaim=string.Empty;
        #endregion

        public VALIDATIONS()
        {
        }

        /// <summary>
        /// Stores the run keys and the database context. Com, the pay settings and the customer
        /// codes must still be set through the properties before validation.
        /// </summary>
        public VALIDATIONS(String EMPCODE, String PERIOD, String CYCLE, IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
            : this()
        {
            this.EMPCODE = EMPCODE;
            this.PERIOD = PERIOD;
            this.CYCLE = CYCLE;
            connection = CONNECTIONS;
            transaction = TRANSACTIONS;
        }

        /// <summary>
        /// Simpler yes/no check that writes no status message. It copies EMP_NO, HIRED_DATE,
        /// PAY_TYPE and IS_SEMI_MTH from the row into the fields, and IsEmployeeValid and the other
        /// methods later read those same fields. The D1W, HRW and SNW pay types, and employees for
        /// whom Com.HiredNextMonth is true, are always invalid. Example: cycle "M", status "RE" and
        /// IS_SEMI_MTH "F" give false.
        /// </summary>
        public bool IsValidEmployee(string EMPSTATUS, DataRow dataRow)
        {
            bool success = true;
            _EMPLOYEERESULTS = "";            
            // A DataRow returns DBNull rather than null for a missing value, and DBNull prints as
            // an empty string, so a null EMP_NO also ends up as "".
            if (dataRow["EMP_NO"] != null) _EMPCODE = dataRow["EMP_NO"].ToString();
            else _EMPCODE = "";

            #region HIRED_DATE
            // A null or DBNull value gives the default date; a bad value throws and is
            // re-thrown with the column name.
            if (dataRow["HIRED_DATE"] != null && dataRow["HIRED_DATE"] != DBNull.Value)
                try
                {
                    _HIRED_DATE = Convert.ToDateTime(dataRow["HIRED_DATE"]);
                }
                catch (System.Exception e)
                {
                    throw new Exception("EMPLOYEE.HIRED_DATE variable data error. Validation.cs(ln:250). " + e.Message);
                }
            else _HIRED_DATE = DateTime.Parse("01/01/1900");
            #endregion

            #region PAY_TYPE
            // Both values are trimmed because the comparisons below and in IsEmployeeValid are
            // exact.
            if (dataRow["PAY_TYPE"] != null) _PAY_TYPE = dataRow["PAY_TYPE"].ToString().Trim();
            else _PAY_TYPE = "";
            #endregion

            #region IS_SEMI_MTH
            if (dataRow["IS_SEMI_MTH"] != null) _IS_SEMI_MTH = dataRow["IS_SEMI_MTH"].ToString().Trim();
            else _IS_SEMI_MTH = "";
            #endregion

            // Com must be non-null here unless the pay type has already matched.
            if (PAY_TYPE.Trim() == "D1W" || PAY_TYPE.Trim() == "HRW" || PAY_TYPE.Trim() == "SNW") success = false;
            else if (Com.HiredNextMonth(HIRED_DATE)) success = false;
            else if (CYCLE == "M")
            {
                // These checks are independent ifs rather than a chain, so any one of them is
                // enough to make the employee invalid.
                if (EMPSTATUS == "ST") { success = false; }
                if (EMPSTATUS == "NA") { success = false; }
                if (EMPSTATUS == "TD") { success = false; }
                if (_IS_SEMI_MTH != "T") { success = false; }
            }
            else if (CYCLE == "E" || CYCLE == "S" || CYCLE == "B")
            {
                // The RM check is attached to the NA test, so it runs only for a status other than
                // NA. The result is the same, because NA is already invalid.
                if (EMPSTATUS == "ST") { success = false; }
                if (EMPSTATUS == "TD") { success = false; }
                if (EMPSTATUS == "NA") { success = false; }
                else if (EMPSTATUS == "RM" && IS_SEMI_MTH == "T") { success = false; }
            }
            else if (EMPSTATUS == "OH") success = false;
            else if (EMPSTATUS == "NO") success = false;

            // Cycles other than M, E, S and B reject only the OH and NO statuses.
            return success;
        }

        /// <summary>
        /// Main gate for one employee. It returns false and sets _bSkipProcess and the status
        /// properties when a skip rule matches, and returns true with type "OK" otherwise.
        /// PAY_TYPE, _IS_SEMI_MTH, HIRED_DATE and EMPCODE are read from the properties, not from
        /// dataRow, so they must be filled first, for example by IsValidEmployee. When
        /// payrollTransfer is true, only the stop-pay message in cycles E, S and B changes.
        /// </summary>
        public bool IsEmployeeValid(string sEMPSTATUS, bool bLastPaymentStatus, DataRow dataRow, bool payrollTransfer=false)
        {
            // A new Library is created on each call because the date-string helper below needs it.
            lib_Obj = new Lorrerex.PayrollCore.Lib.Library();
            // Cleared first so that a skip left over from the previous employee cannot carry over
            // to this one.
            _bSkipProcess = false;
            sEmpStatus = sEMPSTATUS;
            string sHIRED_DATE=string.Empty;
            string sSTDATE =string.Empty;
            string sENDDATE=string.Empty;
            string sTERDATE=string.Empty;
            // Dates that are missing stay at the 1900 sentinel, and their string forms stay empty.
            // The messages then show an empty date, and the HiredNextMonth checks are bypassed.
            DateTime hired_date=DateTime.Parse("01/01/1900");
            DateTime stop_stdate=DateTime.Parse("01/01/1900");
            DateTime stop_enddate=DateTime.Parse("01/01/1900");
            DateTime terminated_date=DateTime.Parse("01/01/1900");

            #region Load EMPLOYEE datarow values to be used (instead of reloadinfg data from database)
            // Fills sEmpCode from the row, but the messages use EMPCODE, which this method never
            // sets.
            if (dataRow["EMP_NO"] != null && !string.IsNullOrEmpty(dataRow["EMP_NO"].ToString())) sEmpCode = dataRow["EMP_NO"].ToString();
            else sEmpCode = "";

            if (dataRow["HIRED_DATE"] != null && !string.IsNullOrEmpty(dataRow["HIRED_DATE"].ToString()))
            {
                // Direct cast, so the HIRED_DATE column must hold a DateTime value. The three
                // dates below are parsed from their text instead.
                hired_date = (DateTime)dataRow["HIRED_DATE"];
                sHIRED_DATE = lib_Obj.ResetDateTimeString(hired_date);
            }

            if (dataRow["STOP_STDATE"] != null && !string.IsNullOrEmpty(dataRow["STOP_STDATE"].ToString()))
            {
                // Parsed with the current culture. The string form is used in the messages, and
                // sHIRED_DATE is parsed again before HiredNextMonth is called.
                stop_stdate = DateTime.Parse(dataRow["STOP_STDATE"].ToString());
                sSTDATE = lib_Obj.ResetDateTimeString(stop_stdate);
            }

            if (dataRow["STOP_ENDDATE"] != null && !string.IsNullOrEmpty(dataRow["STOP_ENDDATE"].ToString()))
            {
                stop_enddate = DateTime.Parse(dataRow["STOP_ENDDATE"].ToString());
                sENDDATE = lib_Obj.ResetDateTimeString(stop_enddate);
            }

            if (dataRow["TERMINATION_DATE"] != null && !string.IsNullOrEmpty(dataRow["TERMINATION_DATE"].ToString()))
            {
                terminated_date = DateTime.Parse(dataRow["TERMINATION_DATE"].ToString());
                sTERDATE = lib_Obj.ResetDateTimeString(terminated_date);
            }
            #endregion

            #region if PAY_TYPE = D1W || HRW || SNW, then skip
            // Only cycles E and M skip the D1W, HRW and SNW pay types here. Customer RES gets an
            // empty branch and falls through to the later checks.
            if ((CYCLE == "E" || CYCLE == "M") && (PAY_TYPE == "D1W" || PAY_TYPE == "HRW" || PAY_TYPE == "SNW"))
            {
                if (CUSTOMIZE_COMPANY == "RES")
                {

                }
                else
                {
                    _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skipped Pay Type [" + PAY_TYPE + "]";
                    _sEmpStatusType = "SKIPPED";
                    _bSkipProcess = true;
                    return false;
                }
            }
            #endregion

            #region if EPF_CLASS: CLASS8, CLASS9, CLASS10 & CLASS11, then skip
            // EPF classes 8 to 11 are always skipped when the column exists. The checks
            // below run for every other employee.
            if (dataRow.Table.Columns.Contains("EPF_CLASS"))
            {
                // Exact, case-sensitive match on the class text. A row without the EPF_CLASS
                // column skips this check entirely.
                if (dataRow["EPF_CLASS"].ToString() == "CLASS8" || dataRow["EPF_CLASS"].ToString() == "CLASS9"
                            || dataRow["EPF_CLASS"].ToString() == "CLASS10" || dataRow["EPF_CLASS"].ToString() == "CLASS11")
                {
                    _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Invalid EPF Class found. - Skipped";
                    _sEmpStatusType = "SKIPPED";
                    _bSkipProcess = true;
                    return false;
                }
            }
            #endregion
            // Is Already Compute Basic Salary
            if (WEEKLY_PAYROLL_CUSTOM == "1")
            {
                // Weekly payroll
                if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5")
                { 
                    // sEmpStatus still holds the incoming status code at this point, because only
                    // a skip overwrites it with a message.
                    if(sEmpStatus == "RE")
                    {
                        // IsAlreadyComputeBasicSalary may set Is_Found_Basic itself. That value is
                        // then replaced by its return value, which is true whenever a matching
                        // BASIC row numbered 116 was found.
                        Is_Found_Basic = IsAlreadyComputeBasicSalary(connection, transaction);
                    }
                    else
                    {
                        Is_Found_Basic = true; // force to set true, we assume basic is computed already
                    }
                    
                }
                else
                {
                    // When WEEKLY_PAYROLL_CUSTOM is "1", this branch only records whether basic
                    // pay exists. The skip rules for cycles 1 to 5 below are not entered for such
                    // runs.
                    Is_Found_Basic = IsAlreadyComputeBasicSalary(connection, transaction);
                }
            }
            else if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5")
            {
                // Each customer code has its own rules for cycles 1 to 5. After any of them
                // passes, the NA and TD checks that follow still apply.
                if (CUSTOMIZE_COMPANY == "CBM")
                {
                    // A terminated employee is skipped unless this is the last payment.
                    if (sEMPSTATUS == "TD" && !bLastPaymentStatus)
                    {
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skipped [TD]";
                        _bSkipProcess = true;
                        return false;
                    }

                    // The substring checks need PAY_TYPE to be at least one character long, and
                    // two characters long unless it starts with "D". With CUSTOMID ADV, pay types
                    // starting with D or HR are skipped. With any other CUSTOMID, the pay types
                    // that start with neither are skipped.
                    if (CUSTOMID == "ADV")
                    {
                        if ((PAY_TYPE.Substring(0, 1) == "D") || (PAY_TYPE.Substring(0, 2) == "HR"))
                        {
                            _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skipped ";
                            _bSkipProcess = true;
                            return false;
                        }
                    }
                    else
                        if ((PAY_TYPE.Substring(0, 1) != "D") && (PAY_TYPE.Substring(0, 2) != "HR"))
                    {
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skipped ";
                        _bSkipProcess = true;
                        return false;
                    }
                }
                else if (CUSTOMIZE_COMPANY == "RES")
                {
                    if (sEMPSTATUS == "TD" && !bLastPaymentStatus)
                    {
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skipped [TD]";
                        _bSkipProcess = true;
                        return false;
                    }
                }
                else
                {
                    // Casual employees are skipped when terminated without a last payment, or,
                    // under ADV, when their pay type starts with D or HR.
                    if (CTYPE == "CASUAL")
                    {                        
                        if (sEMPSTATUS == "TD" && !bLastPaymentStatus)
                        {
                            _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skipped ";
                            _bSkipProcess = true;
                            return false;
                        }                      

                        if (CUSTOMID == "ADV")
                        {
                            if ((PAY_TYPE.Substring(0, 1) == "D") || (PAY_TYPE.Substring(0, 2) == "HR"))
                            {
                                _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skipped ";
                                _bSkipProcess = true;
                                return false;
                            }
                        }
                    }
                    else
                        if (CUSTOMID != "$ADVANCE" && CUSTOMID != "$TCF" && !((CYCLE=="1" || CYCLE=="2") && TransferClaim=="1") && PAY_TYPE != "D1W" && PAY_TYPE != "HRW" && PAY_TYPE != "SNW" && IS_SOLREVEL_CUSTOMIZE != "1" && WeeklyAdHoc != "1")
                        {
                            // A non-casual employee reaches this skip only when no exemption
                            // holds. The exemptions are CUSTOMID "$ADVANCE" or "$TCF",
                            // TransferClaim "1" in cycle 1 or 2, a D1W, HRW or SNW pay type,
                            // IS_SOLREVEL_CUSTOMIZE "1", or WeeklyAdHoc "1". Example: CYCLE "3",
                            // PAY_TYPE "MTH" with every flag empty is skipped.
                            _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skipped ";
                            _bSkipProcess = true;
                            return false;
                        }
                }

                // CHECK FOR EMPLOYEE STATUS
                if (sEMPSTATUS == "NA")
                {
                    // A transfer date different from the sentinel makes the message report a
                    // transfer. Otherwise it reports that the employee is not hired. In both cases
                    // the type is NOTHIRED.
                    if (Com.TRANSFER_DATE != DEFAULT_DATE)
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - (Skipped) Transfer date: " + Com.TRANSFER_DATE.ToString() + " Period: " + PERIOD;
                    else
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Not hired: " + sHIRED_DATE + " Period: " + PERIOD;
                    _bSkipProcess = true;
                    _sEmpStatusType = "NOTHIRED";
                    return false;
                }

                // Same terminated-without-last-payment rule, here for every customer code in
                // cycles 1 to 5.
                if (sEMPSTATUS == "TD" && !bLastPaymentStatus)
                {
                    _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skipped ";
                    _bSkipProcess = true;
                    return false;
                }
            }

            // CHECK FOR EMPLOYEE STATUS
            if (!string.IsNullOrEmpty(sHIRED_DATE) && Com.HiredNextMonth(DateTime.Parse(sHIRED_DATE)) && sEMPSTATUS == "NH")
            {
                // Applies to every cycle: status NH with a hire date that HiredNextMonth places
                // after this run gives no payment.
                _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - No payment " + sHIRED_DATE;
                _sEmpStatusType = "NOTHIRED";
                _bSkipProcess = true;
                return false;
            }
            
            // Checks for the M cycle, in order: stop pay, not active, hired after the middle of
            // the period, terminated without a last payment, not semi-monthly, and rehired after
            // the middle of the period.
            if (CYCLE == "M")
            {
                if (sEMPSTATUS == "ST")
                {
                    _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Stop payment from " + sSTDATE + " To " + sENDDATE;
                    _sEmpStatusType = "STOPPAY";
                    _bSkipProcess = true;
                    return false;
                }

                if (sEMPSTATUS == "NA")
                {
                    if (Com.TRANSFER_DATE != DEFAULT_DATE)
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - (Skipped) Transfer date: " + Com.TRANSFER_DATE.ToString() + " Period: " + PERIOD;
                    else
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Not hired: " + sHIRED_DATE + " Period: " + PERIOD;
                    _bSkipProcess = true;
                    _sEmpStatusType = "NOTHIRED";
                    return false;
                }

                if (sEMPSTATUS == "RE")
                {
                    // Compares Com.HIRED_DATE, not this class's HIRED_DATE. Example: if
                    // PERIODMIDDATE is the 15th, an employee hired on the 20th is not paid in this
                    // run.
                    if (Com.HIRED_DATE != DEFAULT_DATE && Com.HIRED_DATE > Com.PERIODMIDDATE)
                    {
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Not hired: " + sHIRED_DATE + " Period: " + PERIOD;
                        _bSkipProcess = true;
                        _sEmpStatusType = "NOTHIRED";
                        return false;
                    }
                }

                if (sEMPSTATUS == "TD" && !bLastPaymentStatus)
                {
                    _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skipped ";
                    _sEmpStatusType = "TERMINATED";
                    _bSkipProcess = true;
                    return false;
                }

                // _IS_SEMI_MTH comes from IsValidEmployee or the property, not from dataRow.
                // Anything other than "T" is skipped, including an empty value.
                if (_IS_SEMI_MTH != "T")
                {
                    _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Monthly skip ";
                    _sEmpStatusType = "SEMISKIP";
                    _bSkipProcess = true;
                    return false;
                }
                //==========================
                // Check for EMP PROGRESSION
                //==========================
                _EMP_PROS pro_dal = new _EMP_PROS(connection, transaction);
                // Clears earlier rows before the load so that only progression records for this
                // employee and period start are walked.
                pro_dal.ClearDataSet();
                // LoadNearest is given EMPCODE and the period start. The loop stops at the first
                // row for a different employee.
                if (pro_dal.LoadNearest(EMPCODE, Com.PERIODSTARTDATE))
                {
                    for (int i = 0; i < pro_dal.RowCount; i++)
                    {
                        // Every branch moves the cursor forward, which keeps the loop counter
                        // matched to the current row.
                        if (EMPCODE != pro_dal.EMP_NO.Trim())
                        {
                            break;
                        }
                        else
                            if (pro_dal.CODE.Trim().ToUpper() != "FSTART" && pro_dal.CODE.Trim().ToUpper() != "FJOIN" && pro_dal.CODE.Trim().ToUpper() != "REJOIN" && pro_dal.CODE.Trim().ToUpper() != "REHIRE")
                            {
                                pro_dal.MoveNext();
                            }
                            else
                            {
                                // Only start-type records (FSTART, FJOIN, REJOIN, REHIRE) whose
                                // pay-effective date and progression date both fall inside the
                                // period are considered.
                                if (pro_dal.PAY_EFFECTIVE_DATE <= Com.PERIODENDDATE && pro_dal.PAY_EFFECTIVE_DATE >= Com.PERIODSTARTDATE &&
                                    pro_dal.PROGRESSION_DATE <= Com.PERIODENDDATE && pro_dal.PROGRESSION_DATE >= Com.PERIODSTARTDATE)
                                {
                                    // A rehire that takes effect on or after the middle of the
                                    // period, for someone whose HIRED_DATE is earlier, is skipped
                                    // for this half-month run.
                                    DateTime pro_effDate = pro_dal.PAY_EFFECTIVE_DATE;
                                    // the effective date (because he was rehired)
                                    if (HIRED_DATE < pro_effDate && pro_effDate >= Com.PERIODMIDDATE)
                                    {
                                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - skip ";
                                        _sEmpStatusType = "NOTHIRED";
                                        _bSkipProcess = true;
                                        return false;
                                    }
                                }
                                pro_dal.MoveNext();
                            }
                    }
                }
                pro_dal = null; 
            }
            else if (CYCLE == "E" || CYCLE == "S" || CYCLE == "B")
            {
                
                // Cycles E, S and B: stop pay is always skipped. The YTD row count only decides
                // whether the message adds the auto-clear note for a payroll transfer.
                if (sEMPSTATUS == "ST")
                {
                    int rowcount = 0;
                    _YTDEMPL ytd_obj = new _YTDEMPL(connection, transaction);
                    ytd_obj.LoadByKey(EMPCODE, PERIOD, CYCLE);
                    rowcount = ytd_obj.RowCount;

                    // The note is added only when the caller passes payrollTransfer and a YTD row
                    // exists for this employee, period and cycle.
                    if (payrollTransfer && rowcount>0)//if result got data and payroll item existed, raise the notify for stop pay status special case
                    {
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Stop payment from " + sSTDATE + " To " + sENDDATE + ". Payroll for this employee will be auto - cleared by the system.";
                    }
                    else
                    {
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Stop payment from " + sSTDATE + " To " + sENDDATE;
                    }

                    _bSkipProcess = true;
                    _sEmpStatusType = "STOPPAY";
                    return false;
                }

                if (CYCLE == "B")
                {
                    // For customer TPL, cycle B also skips a terminated employee who is on the
                    // last payment. Together with the next check, TPL skips status TD in cycle B
                    // in every case.
                    if (CUSTOMIZE_COMPANY == "TPL" && sEmpStatus == "TD" && bLastPaymentStatus)
                    {
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skipped ";
                        _sEmpStatusType = "TERMINATED";
                        _bSkipProcess = true;
                        return false;
                    }

                    if (sEMPSTATUS == "TD" && !bLastPaymentStatus)
                    {
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skipped ";
                        _sEmpStatusType = "TERMINATED";
                        _bSkipProcess = true; 
                        return false;
                    }
                }
                else
                {
                    // Cycles E and S skip a terminated employee only when it is not the last
                    // payment.
                    if (sEMPSTATUS == "TD" && !bLastPaymentStatus)
                    {
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Skipped ";
                        _sEmpStatusType = "TERMINATED";
                        _bSkipProcess = true;
                        return false;
                    }
                }

                #region NA status skips
                // Apply new condition to NA status & daily rated
                if (sEMPSTATUS == "NA" && PAY_TYPE != null && PAY_TYPE.StartsWith("D") && CUSTOMIZE_COMPANY == "AMPL") {
                    
                    // Customer AMPL accepts daily-rated employees with status NA. It logs any
                    // pending leave and returns OK at once, so the SPECIAL bonus check further
                    // down does not run for them.
                    ValidateEmployeeLeaveProcess(dataRow, PERIOD, CYCLE, connection, transaction);

                    _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - OK! ";
                    _sEmpStatusType = "OK";
                    return true;
                }

                // CHECK FOR EMPLOYEE STATUS
                else if (sEMPSTATUS == "NA")
                {
                    // Every other NA employee in cycles E, S and B is skipped, with the same
                    // transfer-or-not-hired message as in the other cycles.
                    if (Com.TRANSFER_DATE != DEFAULT_DATE)
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - (Skipped) Transfer date: " + Com.TRANSFER_DATE.ToString() + " Period: " + PERIOD;
                    else
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Not hired: " + sHIRED_DATE + " Period: " + PERIOD;
                    _bSkipProcess = true;
                    _sEmpStatusType = "NOTHIRED";
                    return false;
                }

                // A regular employee who is semi-monthly and on the last payment is skipped in
                // cycles E, S and B, and is reported as terminated with sTERDATE.
                if (sEMPSTATUS == "RE" && _IS_SEMI_MTH == "T" && bLastPaymentStatus)
                {
                    _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Terminated " + sTERDATE;
                    _sEmpStatusType = "TERMINATED";
                    _bSkipProcess = true;
                    return false;
                }
                // Customer TPL in cycle B also skips status NC (not confirmed) and status NB (no
                // confirmation date).
                if (CUSTOMIZE_COMPANY == "TPL" && CYCLE == "B")
                {
                    if (sEMPSTATUS == "NC")
                    {
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Not Confirmed. ";
                        _sEmpStatusType = "NOTCONFIRMED";
                        _bSkipProcess = true;
                        return false;
                    }
                    if (sEMPSTATUS == "NB")
                    {
                        _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - Confirmed on date is Null. ";
                        _sEmpStatusType = "NOTCONFIRMED";
                        _bSkipProcess = true;
                        return false;
                    }
                }
                // Same hired-after-this-run test as above, here applied to regular employees in
                // cycles E, S and B.
                if (!string.IsNullOrEmpty(sHIRED_DATE) && Com.HiredNextMonth(DateTime.Parse(sHIRED_DATE)) && sEMPSTATUS == "RE")
                {
                    _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - No payment " + sHIRED_DATE;
                    _sEmpStatusType = "NOTHIRED";
                    _bSkipProcess = true;
                    return false;
                }
            }
            // SPECIAL runs skip an employee with bonus payment type "3" and a numeric zero
            // BONUS_AMT unless an effective allowance applies. An empty bonus table skips
            // nothing.
            if (CTYPE == "SPECIAL")
            {
                // The bonus amount is read only from the first row of dtBonusTable.
                double iBonusAmt = 0;
                try
                {
                    lib_Obj = lib_Obj == null ? new Lorrerex.PayrollCore.Lib.Library() : lib_Obj;
                    // A non-numeric or missing BONUS_AMT gives 0. The test below also requires a
                    // numeric amount, so such a row never causes a skip.
                    iBonusAmt = (dtBonusTable != null && dtBonusTable.Rows.Count > 0 && dtBonusTable.Rows[0]["BONUS_AMT"] != null && lib_Obj.isNumeric(dtBonusTable.Rows[0]["BONUS_AMT"].ToString(), System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(dtBonusTable.Rows[0]["BONUS_AMT"].ToString()) : 0;
                }
                catch (System.Exception e)
                {
                    throw new Exception("BONUS_AMT variable data error. Validation.cs(ln:510). " + e.Message);
                }
                // Example: BONUS_PAYMENT "3" with BONUS_AMT "0.00" leads to the allowance check,
                // while BONUS_AMT "150" is paid with no check.
                if (dtBonusTable != null && dtBonusTable.Rows.Count > 0 && !String.IsNullOrEmpty(dtBonusTable.Rows[0]["BONUS_PAYMENT"].ToString()) && dtBonusTable.Rows[0]["BONUS_PAYMENT"].ToString().Trim() == "3" && !String.IsNullOrEmpty(dtBonusTable.Rows[0]["BONUS_AMT"].ToString()) && lib_Obj.isNumeric(dtBonusTable.Rows[0]["BONUS_AMT"].ToString(), System.Globalization.NumberStyles.Float) && iBonusAmt == 0)
                {
                    // Passing true lets any effective allowance save the employee from the skip.
                    if (!IsAllowSpecialPaid(true))
                    {
                        // This message uses sEmpCode, the EMP_NO read from dataRow, where the
                        // other messages use EMPCODE.
                        _sEmpStatus = "Skip Employee Code [" + sEmpCode + "]!";
                        _sEmpStatusType = "SKIPSPECIALCODE";
                        _bSkipProcess = true;
                        return false;
                    }
                }
            }
            #endregion

            // The leave check always returns true and only writes a log entry, so it never changes
            // the outcome.
            ValidateEmployeeLeaveProcess(dataRow, PERIOD, CYCLE, connection, transaction);

            _sEmpStatus = "Employee Code[" + EMPCODE.Trim() + "] - OK! ";
            _sEmpStatusType = "OK";
            return true;
        }

        /// <summary>
        /// Returns true when any allowance that started by the period start has a code defined for
        /// PERIOD and is effective for the current cycle with bFlag set. Excluded rows are
        /// skipped and cannot undo a true already found.
        /// </summary>
        public bool IsAllowSpecialPaid(bool bFlag)
        {
            bool bSkip=false;
            // The allowance rows are loaded by EMPCODE, but each row is then compared with
            // sEmpCode. The two must hold the same code, or every row is passed over.
            _EMP_ALW ALW_Obj = new _EMP_ALW(connection, transaction);
            Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL dalALW = new Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL();
            Lorrerex.DbUtil.DbConnect db = new Lorrerex.DbUtil.DbConnect();
            db.dbConn = this.connection;
            db.dbTrans = this.transaction;

            // Each rejected row moves the cursor before continue. Without the move, the next
            // iteration would read the same row again.
            if (ALW_Obj.LoadByKeyStartDate(EMPCODE, Com.PERIODSTARTDATE,false))
            {
                for (int i = 0; i < ALW_Obj.RowCount; i++)
                {
                    if (ALW_Obj.EMP_NO.ToString() != sEmpCode)
                    { ALW_Obj.MoveNext(); continue; }
                    if (ALW_Obj.ALLOW_CODE == "@$OTADJU")
                    { ALW_Obj.MoveNext(); continue; }
                    if (ALW_Obj.ALLOW_CODE == "")
                    { ALW_Obj.MoveNext(); continue; }
                    // Under customer EXL_RATE, an allowance with a zero amount does not count.
                    if (CUSTOMID == "EXL_RATE")
                    {
                        if (ALW_Obj.AMT == 0)
                        { ALW_Obj.MoveNext(); continue; }
                    }
                    Lorrerex.eSolution.ePayroll.BO.Allowance objAllowance = new Lorrerex.eSolution.ePayroll.BO.Allowance();
                    objAllowance.Code = ALW_Obj.ALLOW_CODE;
                    objAllowance.Period.Value = PERIOD;
                    // The allowance code must be defined for PERIOD in the allowance master. Only
                    // then is the cycle and date check run.
                    if (dalALW.GetRowCountByCodeAndYear(objAllowance, db) > 0)
                    {
                        if (IsAllowanceEffective(ALW_Obj))
                        {
                            if (bFlag)
                                bSkip = true;
                        }
                    }
                    ALW_Obj.MoveNext();
                }
            }
            // Only local references are dropped here. The connection and transaction belong to the
            // caller and stay open.
            ALW_Obj = null; dalALW = null; db = null;
            return bSkip;
        }

        /// <summary>
        /// Returns true when PERIOD falls within the allowance's months. It uses the start and end
        /// fields that IsAllowanceEffective set just before the call. PERIOD must begin with a
        /// six-digit yyyyMM, or the parse throws.
        /// </summary>
        protected bool EntitleAllw(_EMP_ALW EmpAlw_Obj)
        {
            bool success;

            try
            {
                // Example: "202403" gives 2024*12+3 = 24291.
                NPERIOD = ((Convert.ToInt32(PERIOD.Substring(0, 4)) * 12) + Convert.ToInt32(PERIOD.Substring(4, 2)));
            }
            catch (System.Exception e)
            {
                throw new Exception("NPERIOD variable data error. Validation.cs(ln:577). " + e.Message);
            }

            // Month counts from the START and END columns copied in by IsAllowanceEffective. They
            // are used when the allowance has no EFFDATE.
            NSTPERIOD = (STYEAR * 12) + STMONTH;
            NEDPERIOD = (EDYEAR * 12) + EDMONTH;
            success = false;


            // A real EFFDATE takes priority over the start and end months. Example: EFFDATE
            // 2023-11-15 gives 2023*12+11 = 24287.
            if (EmpAlw_Obj.EFFDATE != DateTime.Parse("01/01/1900"))
            {
                STDAY = EmpAlw_Obj.EFFDATE.Day;
                STYEAR = EmpAlw_Obj.EFFDATE.Year;
                STMONTH = EmpAlw_Obj.EFFDATE.Month;
                // STDAY is overwritten with the end day, and this method never reads it.
                if (EmpAlw_Obj.ENDDATE != DateTime.Parse("01/01/1900"))
                {
                    EDYEAR = EmpAlw_Obj.ENDDATE.Year;
                    EDMONTH = EmpAlw_Obj.ENDDATE.Month;
                    STDAY = EmpAlw_Obj.ENDDATE.Day;
                }
                else
                {
                    // With no end date the window is open until 2999-12, which is month count
                    // 36000.
                    EDYEAR = 2999;
                    EDMONTH = 12;
                }
                NSTPERIOD = (STYEAR * 12) + STMONTH;
                NEDPERIOD = (EDYEAR * 12) + EDMONTH;
                {
                    if (NPERIOD >= NSTPERIOD && NPERIOD <= NEDPERIOD)
                        success = true;
                }
            }
            else if (EmpAlw_Obj.START_MTH == 0 && EmpAlw_Obj.END_MTH == 0)
            {
                // Start and end months both 0, with no EFFDATE, means the allowance applies every
                // month.
                success = true;
            }
            else if (NPERIOD >= NSTPERIOD && NPERIOD <= NEDPERIOD)
            {
                // Example: START 2024/1 is 24289 and END 2024/6 is 24294, so PERIOD 202403 (24291)
                // is entitled.
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Maps the run cycle to the IS_PAY_MONTHLY flag the allowance must carry: "1" for cycles 1
        /// to 5, "B" for B, "S" for S, "T" for E and "F" for M. Any other cycle or flag returns
        /// false without checking dates.
        /// </summary>
        protected bool IsAllowanceEffective(_EMP_ALW EmpAlw_Obj)
        {
            bool success = false;

            // These fields must be filled before EntitleAllw runs, because EntitleAllw reads them
            // instead of taking parameters.
            STMONTH = EmpAlw_Obj.START_MTH;
            STYEAR = EmpAlw_Obj.START_YEAR;
            EDMONTH = EmpAlw_Obj.END_MTH;
            EDYEAR = EmpAlw_Obj.END_YEAR;

            if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5")
            {
                if (EmpAlw_Obj.IS_PAY_MONTHLY == "1")
                    success = EntitleAllw(EmpAlw_Obj);
            }
            else if (CYCLE == "B")
            {
                if (EmpAlw_Obj.IS_PAY_MONTHLY == "B")
                    success = EntitleAllw(EmpAlw_Obj);
            }
            else if (CYCLE == "S")
            {
                if (EmpAlw_Obj.IS_PAY_MONTHLY == "S")
                    success = EntitleAllw(EmpAlw_Obj);
            }
            else if (CYCLE == "E")
            {
                if (EmpAlw_Obj.IS_PAY_MONTHLY == "T")
                    success = EntitleAllw(EmpAlw_Obj);
            }
            else if (CYCLE == "M")
            {
                if (EmpAlw_Obj.IS_PAY_MONTHLY == "F")
                    success = EntitleAllw(EmpAlw_Obj);
            }
            return success;
        }

        /// <summary>
        /// True when the stored termination date is on or after the period start. The field is
        /// filled only through the TERMINATION_DATE property, so an unset DateTime (year 1) gives
        /// false.
        /// </summary>
        public bool CheckIsTerminated()
        {
            bool result = false;
            if (_TERMINATION_DATE >= Com.PERIODSTARTDATE)
                result = true;
            return result;
        }

        /// <summary>
        /// Searches this employee's BASIC pay history for PERIOD, filtered by the trial flag and
        /// BATCH_GROUP. It stops at the first row whose NO is 116, and returns true whenever such a
        /// row exists, whatever its cycle.
        /// </summary>
        public bool IsAlreadyComputeBasicSalary(IDbConnection con, IDbTransaction tran)
        {
            bool result = false;

            _P_HTRX HTRX_Obj = new _P_HTRX(con, tran);
            if (HTRX_Obj.GetNObyPeriodCycleEmpCodePayCode(PERIOD, EMPCODE, "BASIC", TRIAL_RAN, BATCH_GROUP))
            {
                // Rewinding puts the cursor on the first row, so the counted loop reads every row
                // from the start.
                if (HTRX_Obj.RowCount > 0) HTRX_Obj.Rewind();
                for (int i = 0; i < HTRX_Obj.RowCount; i++)
                {
                    if (HTRX_Obj.NO == 116)
                    {
                        if (HTRX_Obj.CYCLE.Trim() == CYCLE)
                        {
                            Is_Found_Basic_Now = true;
                            // For cycles other than E, M, S and B, basic pay counts as found only
                            // when CheckIsTerminated is true.
                            if (CYCLE != "E" && CYCLE != "M" && CYCLE!="S" && CYCLE!="B" && !CheckIsTerminated())
                            {
                                Is_Found_Basic = false;
                            }
                            else
                            {
                                Is_Found_Basic = true;
                            }
                        }
                        // Is_Found_Basic_Now and Is_Found_Basic change only when the cycle of the
                        // 116 row matches. Otherwise they keep their earlier values.
                        result = true;//change the result to true when found basic with NO=116
                        break;
                    }
                    HTRX_Obj.MoveNext();
                }
            }
            HTRX_Obj = null;

            return result;
        }

        /// <summary>
        /// Sets Is_Found_Basic from the AMT_EE of the E-cycle BASIC/WAGES history: a zero amount
        /// means not found. Its return value stays false, so the result is carried only in the
        /// flag.
        /// </summary>
        public bool IsAlreadyComputeBasicSalary2(IDbConnection con, IDbTransaction tran)
        {
            bool result = false;
            // Reset first, and never set to true in this method.
            Is_Found_Basic_Now = false;
            _P_HTRX HTRX_Obj = new _P_HTRX(con, tran);
            if (HTRX_Obj.LoadByKey(PERIOD, "E", EMPCODE, "BASIC", "WAGES", TRIAL_RAN))
            {
                if (HTRX_Obj.RowCount > 0)
                    HTRX_Obj.Rewind();
                for (int i = 0; i < HTRX_Obj.RowCount; i++)
                {
                    if (HTRX_Obj.AMT_EE == 0)
                    {
                        Is_Found_Basic = false;
                    }
                    else
                    {
                        Is_Found_Basic = true;
                    }
                }
            }
            HTRX_Obj = null;

            return result;
        }

        /// <summary>
        /// Logs, for terminated employees, leave records that are still pending or approved, so
        /// that they can be finalised before payroll. It always returns true. The log is skipped
        /// when the DEFAULT parameters have CODE10 "F" or do not have LINK_LEAVE "T".
        /// </summary>
        public bool ValidateEmployeeLeaveProcess(DataRow drEmp, string Period, string Cycle, IDbConnection con, IDbTransaction tran)
        {
            _PAYPARA1 PP_obj = new _PAYPARA1(con, tran);

            int showval = 0;
            string message = "";
            // If the DEFAULT row fails to load, these early returns are bypassed and the check
            // goes ahead.
            if(PP_obj.LoadByKey("DEFAULT"))
                if (PP_obj.CODE10.ToString().Trim() == "F")
                    return true;
                else
                    if (PP_obj.LINK_LEAVE.ToString().Trim() != "T")
                        return true;
            
            string CP38_CODE = PP_obj.CP38_CODE;

            _LEAV_TRX LEAV_TRNX_OBJ = new _LEAV_TRX(con, tran);
            // Leave is searched from the first day of the month before Period. Example: "202403"
            // gives 2024-02-01. Period must be exact yyyyMM.
            if (LEAV_TRNX_OBJ.LoadLeaveCodeValidation(drEmp["EMP_NO"].ToString().Trim(), PP_obj.CP38_CODE, DateTime.ParseExact(Period + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(-1)))
            {
                LEAV_TRNX_OBJ.Rewind();
                for (int iRow = 0; iRow < LEAV_TRNX_OBJ.RowCount; iRow++)
                {
                    // The cursor moves at the top of the loop so that the continue statements
                    // below cannot skip the move.
                    if (iRow != 0)
                    {
                        LEAV_TRNX_OBJ.MoveNext();
                    }

                    // Empty text, or text exactly "01/01/1900", means no termination date. Such
                    // employees fall into the empty branch, and nothing is logged for them.
                    DateTime Termination_dt = !string.IsNullOrEmpty(drEmp["TERMINATION_DATE"].ToString().Trim()) ? (drEmp["TERMINATION_DATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(drEmp["TERMINATION_DATE"]) : default(DateTime)) : default(DateTime);
                    if (Termination_dt == default(DateTime))
                    {
                    }
                    else
                    {
                        string LeaveCode = LEAV_TRNX_OBJ.LEAVE_CODE.ToString().Trim();
                        string IS_SEMI_MTH = LEAV_TRNX_OBJ.IS_SEMI_MTH.ToString().Trim();
                        string STOP_IND = LEAV_TRNX_OBJ.STOP_IND.ToString().Trim();
                        string PAY_GROUP = LEAV_TRNX_OBJ.PAY_GROUP.ToString().Trim();
                        DateTime STOP_STDATE = !string.IsNullOrEmpty(LEAV_TRNX_OBJ.STOP_STDATE.ToString().Trim()) ? (LEAV_TRNX_OBJ.STOP_STDATE.ToString() != "01/01/1900" ? Convert.ToDateTime(LEAV_TRNX_OBJ.STOP_STDATE) : default(DateTime)) : default(DateTime);
                        DateTime STOP_ENDDATE = !string.IsNullOrEmpty(LEAV_TRNX_OBJ.STOP_ENDDATE.ToString().Trim()) ? (LEAV_TRNX_OBJ.STOP_ENDDATE.ToString() != "01/01/1900" ? Convert.ToDateTime(LEAV_TRNX_OBJ.STOP_ENDDATE) : default(DateTime)) : default(DateTime);

                        // Runs of cycle M ignore leave rows that are not semi-monthly.
                        if (Cycle == "M" && IS_SEMI_MTH != "T")
                            continue;

                        bool is_service_stop = false;
                        if (STOP_IND == "E" || Termination_dt.Year > 1900)
                        {
                            _PGRP_TRX PGRPObj = new _PGRP_TRX(con, tran);
                            DateTime pgrpStartDate = default(DateTime);                            
                            DateTime pgrpEndDate = default(DateTime);
                            // If the pay group has no row for Period, both range dates stay at
                            // DateTime's minimum.
                            if (PGRPObj.LoadByKey(PAY_GROUP, Period))
                            {
                                pgrpStartDate = PGRPObj.START_DATE;
                                pgrpEndDate = PGRPObj.END_DATE;
                            }

                            // A stop of type E that covers the whole pay-group range makes this
                            // leave irrelevant.
                            if (STOP_IND == "E" && (STOP_STDATE <= pgrpStartDate && STOP_ENDDATE >= pgrpEndDate))
                                continue;

                            if (Termination_dt.Year > 1900)
                            {
                                // Leave with status "c" (either case) whose code is NPL, NPLHOUR,
                                // ABSENT, ANNU or the CP38 code is marked pending, unless
                                // termination falls after the pay group ends.
                                if (LEAV_TRNX_OBJ.APPROVED.ToString().ToLower() == "c")
                                {
                                    if (LeaveCode == "NPL" || LeaveCode == "NPLHOUR" || LeaveCode == "ABSENT" || LeaveCode == "ANNU" || LeaveCode == CP38_CODE)
                                    {
                                        if (Termination_dt > pgrpEndDate) continue;
                                        is_service_stop = true;
                                    }
                                    
                                }
                                // Approved leave is kept only for the listed codes dated after the
                                // termination date.
                                if (LEAV_TRNX_OBJ.APPROVED.ToString().ToUpper() == "Y")
                                {
                                    if (LeaveCode != "NPL" && LeaveCode != "NPLHOUR" && LeaveCode != "ABSENT" && LeaveCode != "ANNU" && LeaveCode != CP38_CODE)
                                        continue;

                                    if (Termination_dt >= Convert.ToDateTime(LEAV_TRNX_OBJ.DATE)) continue;
                                }
                            }
                        }

                        string dates = "";

                        // The counter adds the heading line once, before the first listed record.
                        showval += 1;
                        dates = (Convert.ToDateTime(LEAV_TRNX_OBJ.DATE)).ToString("dd/MM/yyyy");
                        // Any row that was not marked pending, including other approval states, is
                        // labelled "Approved".
                        string desc = is_service_stop? "Pending " + LeaveDescription(LeaveCode) + "(" + dates + ")":"Approved: " + LeaveDescription(LeaveCode) + "(" + dates + ")";  
                        if (showval == 1)
                        {
                            message = "System found there is Approved/Pending Leave transaction, please finalized the leave record and payrecord for the following record.";
                        }
                        message = message + "\r\nEMP_NO: " + EMPCODE + " - " + desc;
                    }
                }

                // All matches go into one log entry tagged with the run's PERIOD and CYCLE.
                if (message != "")
                {
                    MESSAGELOG mes = new MESSAGELOG(con, tran);
                    mes.LogThis(message, 0, "PAYROLLMAIN.CS", PERIOD, CYCLE, "SYSTEM-P_HTRX", "PROCESS");
                }     
            }
   
            return true;
        }

        /// <summary>
        /// Gives the readable name for the listed leave codes and returns any other code unchanged.
        /// </summary>
        private string LeaveDescription(string LeaveCode) {

            if (LeaveCode == "NPL")
                return "No-Pay Leave";
            else if (LeaveCode == "NPLHOUR")
                return "Npl Hour";
            else if (LeaveCode == "ABSENT")
                return "Absent";
            else if (LeaveCode == "ANNU")
                return "Annual Leave";
            else if (LeaveCode == "SICK")
                return "Sick Leave";
            else
                return LeaveCode;
        }

    }
}
