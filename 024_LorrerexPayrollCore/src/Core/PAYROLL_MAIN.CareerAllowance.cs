/*
 * Writes one employee's payroll rows for three jobs inside the PAYROLL_MAIN run. The first is an
 * advance payment split over the employee's bank accounts. The second is a basic wage rebuilt from
 * the BASIC hourly or daily rate plus twelve extra salary rates. The third is allowance rows that
 * price those extras against overtime hours. AdvancePaid reloads and validates the employee, saves
 * the advance as an allowance row, posts it through Com.UpdateWages and then writes one bank
 * transaction per bank account. ProcessCareerAllowanceAddon reads the extra rates and codes,
 * passes codes whose rate is not positive to DeleteDirectCustomTORMENEX, rewrites BASIC, and calls
 * ExtraPayInsertToAllow, which gets its amount and hours from ExtraPay. The methods share class
 * fields such as Com, lib, PERIOD, CYCLE, EMPCODE and running totals like CPFWAGE, which
 * ProcessCareerAllowanceAddon and RecomputeGlobals add to, so these values carry over between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollScript;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Core;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Web.WebSockets;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {

        /// <summary>
        /// Method to process an advance payment for a specific employee
        /// </summary>
        public void AdvancePaid(string EMPCODE, string CODE, double ADV_AMT, DataRow dr)
        {
            try
            {
                // This is the gross share of the advance. It stays 0 unless the allowance setup
                // marks the code as gross (IS_GROSS "A" or "S"), in which case GROSS_WAGE below
                // receives the rounded saved amount.
                double _ALLOWSUBGRP_T = 0;

                // The EMPCODE argument is replaced by the trimmed EMP_NO of the passed row, so dr
                // must carry that column. dr is then swapped for the row ProcessAndReturnEmployee
                // returns, and that row is what the profile and validation steps read.
                EMPCODE = dr["EMP_NO"].ToString().Trim();

                dr = null;
                dr = ProcessAndReturnEmployee(EMPCODE);

                // Com is created for this employee, period and cycle before the status lookup and
                // validation. The same instance is handed to Validation and carries every
                // UpdateWages call below.
                Com = new COMPUTATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);
                EMPSTATUS = GetEmployeeStatus();


                // This runs before Validation is filled, so any profile fields it sets on the
                // class are the values copied into Validation on the following lines.
                StoreProfileParams(dr);

                Validation = new VALIDATIONS(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
                Validation.PAY_GROUP = PAY_GROUP;
                Validation.TERMINATION_DATE = TERMINATION_DATE;
                Validation.HIRED_DATE = HIRED_DATE;
                Validation.IS_SEMI_MTH = IS_SEMI_MTH;
                Validation.PAY_TYPE = PAY_TYPE;
                Validation.ISSEMIMONTHLYSTAFF = ISSEMIMONTHLYSTAFF;
                Validation.HRSWORKPERYEAR = HRS_WORK_PERYEAR;
                Validation.CUSTOMIZE_COMPANY = CUSTOMIZE_COMPANY;
                Validation.TRIAL_RUN = TRIAL_RUN;
                Validation.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
                Validation.Com = Com;
                Validation.CUSTOMID = CUSTOMID;
                // An employee who fails validation gets no rows and no error. Control skips to
                // copying the status fields, and iProcessedEmployees is not incremented.
                if (Validation.IsEmployeeValid(EMPSTATUS, Com.LAST_PAYMENT_DATE_STATUS, dr, false))
                {
                    iProcessedEmployees++;

                    _ALLOWNCE _alw_tbl = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
                    _P_DTRXAW _alw_trx = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

                    // The allowance is looked up by the class field ADVANCE_CODE, not the CODE
                    // argument, and by the year taken from the first four characters of PERIOD,
                    // which must therefore be at least four long. A missing code throws, and that
                    // exception goes through the catch below like any other failure.
                    if (_alw_tbl.LoadByKey(ADVANCE_CODE, PERIOD.Substring(0, 4)))
                    {
                        // An existing row for the same period, cycle, employee and code is reused,
                        // so running the advance again overwrites the amount instead of adding a
                        // second row. The key uses the trimmed code, while PAYCODE below stores
                        // ADVANCE_CODE as it is.
                        if (_alw_trx.LoadByKey(PERIOD, CYCLE, EMPCODE, ADVANCE_CODE.Trim())) { _alw_trx.ID = _alw_trx.ID; } else { _alw_trx.AddNew(); }
                        _alw_trx.PERIOD = PERIOD;
                        _alw_trx.CYCLE = CYCLE;
                        _alw_trx.EMPCODE = EMPCODE;
                        _alw_trx.PAYCODE = ADVANCE_CODE;
                        _alw_trx.RATE = _alw_trx.RATE;
                        // The description comes from the allowance setup when that holds rows;
                        // otherwise a reused row keeps its own description.
                        _alw_trx.DESCR = _alw_tbl.RowCount > 0 ? _alw_tbl.DESC : _alw_trx.DESCR;
                        _alw_trx.CATEGORY = CATEGORY;
                        _alw_trx.DEPARTMENT = DEPARTMENT;
                        _alw_trx.COSTCENTER = COSTCENTER;
                        _alw_trx.COMPANY = COMPANY;
                        _alw_trx.FCURR_CODE = FCURR_CODE;
                        _alw_trx.BATCH_GROUP = BATCH_GROUP;
                        // This stores the ToString text of TRIAL_RAN, whereas
                        // ExtraPayInsertToAllow writes "T" or "F" from TRIAL_RUN.
                        _alw_trx.TRIAL_RUN = TRIAL_RAN.ToString();
                        _alw_trx.NO = _alw_trx.NO;
                        _alw_trx.FREQUENCY = _alw_trx.FREQUENCY;
                        // The exchange rate is 1 when the row has no currency code or the same
                        // code as the class FCURR_CODE; otherwise the row's stored rate stays.
                        if (String.IsNullOrEmpty(_alw_trx.FCURR_CODE))
                        { 
                            _alw_trx.EXCHANGE_RATE = 1; 
                        }
                        else
                        { 
                            if (FCURR_CODE.Trim() == _alw_trx.FCURR_CODE.Trim()) 
                            { _alw_trx.EXCHANGE_RATE = 1; 
                            } else { 
                                _alw_trx.EXCHANGE_RATE = _alw_trx.EXCHANGE_RATE; 
                            } 
                        }
                                    
                        _alw_trx.AMT_EE = ADV_AMT;

                        lib = new Lorrerex.PayrollCore.Lib.Library();
                        // The amount saved on the row is rounded with lib.FltRound to two places.
                        _alw_trx.AMT_EE = lib.FltRound(_alw_trx.AMT_EE, 2);
                        _alw_trx.CPFREFERENCE = _EMPLOYER_CPF_REF;
                        _alw_trx.Save(2);

                        // Only gross-flagged allowances add to the gross share. The ternary keeps
                        // the sign, so an amount of -25 adds -25 and an amount of 40 adds 40.
                        if (_alw_tbl.IS_GROSS == "A" || _alw_tbl.IS_GROSS == "S")
                        { _ALLOWSUBGRP_T += _alw_trx.AMT_EE < 0 ? Math.Abs(_alw_trx.AMT_EE) * -1 : _alw_trx.AMT_EE; }

                        _alw_tbl = null;

                        // The three wage updates run after the row is saved. TOTAL_ALLOWANCE and
                        // NETT_WAGE get ADV_AMT as passed, not the rounded AMT_EE. GROSS_WAGE gets
                        // the gross share, which is 0 for an allowance not flagged as gross.
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_ALLOWANCE", -1, ADV_AMT, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1
                                            , -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);

                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "GROSS_WAGE", -1, _ALLOWSUBGRP_T, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1
                                            , -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);

                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "NETT_WAGE", -1, ADV_AMT, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1
                                            , -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);

                        // oTempAllowance is the running total of amounts already assigned to bank
                        // rows, and oTempPercent is the running total of percentages used. Both
                        // feed the remainder rules below.
                        double totalbnk = 0;
                        double totalrgbnk = 0;
                        double dCash = 0;
                        double dAPayment = 0;
                        double dNumber = 0;
                        double oTempAllowance = 0;
                        double template_cash = 0;
                        double totalpercent = 0;
                        double oTempPercent = 0;

                        _EMP_BNK empbank = new _EMP_BNK(CONNECTIONS, TRANSACTIONS);
                        _EXRATE exCurr = new _EXRATE(CONNECTIONS, TRANSACTIONS);
                        _BANKTRX banktrx = new _BANKTRX(CONNECTIONS, TRANSACTIONS);

                        if ((empbank != null) && (empbank.RowCount > 0)) { empbank.ClearDataSet(); }
                        // All of the employee's bank accounts are loaded and the cursor is rewound
                        // to the first row. With no accounts the loop below runs zero times and no
                        // bank transactions are written.
                        if (empbank.LoadByKey(EMPCODE.Trim()))
                        { empbank.Rewind(); }

                        // This is called once for the whole period, cycle and employee, before any
                        // bank row is written, so it runs even when the employee has no bank
                        // accounts.
                        banktrx.DeleteDirect1(PERIOD, CYCLE, EMPCODE);

                        for (int i = 0; i < empbank.RowCount; i++)
                        {

                            // dNumber is the 1-based position of the current bank row.
                            dNumber += 1;

                            // Bank IDs are compared trimmed and upper-cased, so "cheq " counts as
                            // CHEQ.
                            if (empbank.BANK_ID.Trim().ToUpper() == "CHEQ")
                            {
                                totalbnk += 1;
                                totalrgbnk += 1;
                            }

                            if (empbank.BANK_ID.Trim().ToUpper() == "CASH")
                            {
                                dCash += 1;
                                dAPayment += 1;
                            }



                            //reset instance
                            if ((banktrx != null) && (banktrx.RowCount > 0)) { banktrx.ClearDataSet(); }

                            // Bank transactions are keyed by the account's TRANSACTIONID, so each
                            // bank account maps to one row per period and cycle. A new row takes
                            // its keys and currency from the account; an existing row keeps its
                            // own.
                            if (!banktrx.LoadByKey(PERIOD, CYCLE, EMPCODE, empbank.TRANSACTIONID))
                            {
                                banktrx.AddNew();
                                banktrx.TRXID = empbank.TRANSACTIONID;
                                banktrx.EMP_NO = EMPCODE;
                                banktrx.PERIOD = PERIOD;
                                banktrx.CYCLE = CYCLE;
                                banktrx.CURR_CODE = empbank.CURR_CODE.Trim();

                                // An account with a nonzero fixed AMOUNT is marked with indicator
                                // "1" and receives that AMOUNT, unless the CASH remainder
                                // condition holds.
                                if (empbank.AMOUNT != 0)
                                {
                                    banktrx.FIXED_AMT_INDICATOR = "1";
                                    if (totalpercent == dNumber && banktrx.BANK_ID.Trim().ToUpper() == "CASH")
                                    { banktrx.TRAN_AMT = ADV_AMT - oTempAllowance; }
                                    else
                                    { banktrx.TRAN_AMT = empbank.AMOUNT; }
                                }
                            }
                            else
                            {
                                banktrx.ID = banktrx.ID;
                                banktrx.TRXID = banktrx.TRXID;
                                banktrx.EMP_NO = banktrx.EMP_NO;
                                banktrx.PERIOD = banktrx.PERIOD;
                                banktrx.CYCLE = banktrx.CYCLE;
                                banktrx.CURR_CODE = banktrx.CURR_CODE;

                                if (empbank.AMOUNT != 0)
                                {
                                    banktrx.FIXED_AMT_INDICATOR = "1";
                                    if (totalpercent == dNumber && banktrx.BANK_ID.Trim().ToUpper() == "CASH")
                                    { banktrx.TRAN_AMT = ADV_AMT - oTempAllowance; }
                                    else
                                    { banktrx.TRAN_AMT = empbank.AMOUNT; }
                                }
                            }

                            // These fields are set on every pass, whether the row is new or
                            // reused. The bank details come from the account, IS_DEFAULT becomes
                            // "F", MODIFIED_DATE becomes the current time, and EX_RATE is forced
                            // to 1, so BANK_AMT below equals TRAN_AMT rounded.
                            banktrx.IS_DEFAULT = "F";
                            banktrx.MODIFIED_BY = banktrx.MODIFIED_BY;
                            banktrx.MODIFIED_DATE = System.DateTime.Now;
                            banktrx.BANK_ID = empbank.BANK_ID;
                            banktrx.BANK_NAME = empbank.RECEIVER_BANK_NAME;
                            banktrx.BANK_AC_NO = empbank.BANK_AC_NO;
                            banktrx.FIXED_AMT_INDICATOR = banktrx.FIXED_AMT_INDICATOR;
                            banktrx.TRAN_AMT = banktrx.TRAN_AMT;
                            banktrx.MULTI_CURR_FLAG = banktrx.MULTI_CURR_FLAG;
                            banktrx.EX_RATE = 1;

                            // Percentage accounts, which have no fixed amount, get PERCENT_/100 ×
                            // (ADV_AMT − template_cash), rounded to 2 decimals. template_cash is 0
                            // here. Example: an advance of 1000 at 30% gives 300.00. A 50% account
                            // that follows accounts already paid and completes the percentages gets the remainder instead.
                            // Example: after a fixed 400, it gets 1000 − 400 = 600.
                            if (empbank.AMOUNT == 0 && empbank.PERCENT_ > 0)
                            {
                                // The 50% case adds this row's percent to oTempPercent and
                                // compares the result with Sum(PERCENT_) over every loaded bank
                                // row; it also needs oTempAllowance above 0. Example: with two
                                // accounts at 50% each and an advance of 1000, the first gets
                                // 500.00 and leaves oTempPercent at 50. For the second, 50 + 50
                                // equals the sum of 100 and 500 is already assigned, so it gets
                                // 1000 − 500 = 500.
                                if (dNumber == totalpercent) { banktrx.TRAN_AMT = ADV_AMT - oTempAllowance; }
                                else if (oTempAllowance > 0 && empbank.PERCENT_ == 50 && oTempPercent + empbank.PERCENT_ == Convert.ToDouble(empbank.GetDataSet.Tables[0].Compute("Sum(PERCENT_)", ""))) { banktrx.TRAN_AMT = ADV_AMT - oTempAllowance; }
                                else { banktrx.TRAN_AMT = lib.FltRound((empbank.PERCENT_ / 100) * (ADV_AMT - template_cash), 2); }
                                // Only percentage rows add to oTempPercent; fixed-amount rows do
                                // not.
                                oTempPercent += empbank.PERCENT_;
                            }

                            //Added new : Compute Converted Amount
                            banktrx.BANK_AMT = lib.FltRound(banktrx.EX_RATE * banktrx.TRAN_AMT, 2);

                            // Every row, fixed or percentage, adds its amount here, and this total
                            // is what the remainder rules subtract from ADV_AMT.
                            oTempAllowance += banktrx.TRAN_AMT;

                            // A zero advance saves each bank row with zero amounts and resets the
                            // running total, so later rows are not reduced by earlier ones.
                            if (ADV_AMT == 0)
                            {
                                banktrx.TRAN_AMT = 0;
                                banktrx.BANK_AMT = 0;
                                oTempAllowance = 0;
                            }

                            // Each bank row is saved inside the loop before the cursor moves to
                            // the next account.
                            banktrx.Save();


                            empbank.MoveNext();
                        }

                    }
                    else
                    {
                        // This is raised inside the try, so it is counted, logged and rethrown by
                        // the catch below.
                        throw new Exception("Allowance code not found.");
                    }
                }   

                // These are copied whether or not the employee passed validation.
                sEmpStatus = Validation.sEmpStatus;
                sEmpStatusType = Validation.sEmpStatusType;
            }
            catch (Exception Ex)
            {
                // Any failure increments ERRORCOUNT, adds the message to the error list and logs
                // it with the employee code before rethrowing.
                ERRORCOUNT += 1;
                if (sErrMsg == null)
                { sErrMsg = new List<string>(); }
                ErrMsg.Add(Ex.Message.ToString());

                MESSAGELOG _tblLog = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                _tblLog.LogThis(Ex.Message + " EMP_NO: " + EMPCODE, 0, "PAYROLLMAIN.CS", PERIOD, CYCLE, "SYSTEM-P_HTRX", "PROCESS");
                _tblLog = null;

                // The rethrown exception carries only the message, so callers see a plain
                // Exception without the first exception's type or stack trace.
                throw new Exception(Ex.Message.ToString());
            }
        }

        /// <summary>
        /// Method to process Career Allowance (Addon) for a specific employee
        /// </summary>
        /// <returns>Boolean result of process</returns>
        public bool ProcessCareerAllowanceAddon()
        {
            lib = new Library();

            // This stays false when the entry guard fails as well as on error, so a false result
            // does not tell the caller which of the two happened.
            bool xProcess = false;

            double _BASEWAGE = 0;
            double _DAILYRATE = 0, _HOURLYRATE = 0, _BASICRATE = 0;
            // These are the twelve extra salary rates. ADDR1–ADDR8 take EXTRA_SALARY1–8 and
            // ALDD1–ALDD4 take EXTRA_SALARY9–12 from the profile record; all stay 0 if no profile
            // record loads.
            double ADDR1 = 0, ADDR2 = 0, ADDR3 = 0, ADDR4 = 0, ADDR5 = 0, ADDR6 = 0, ADDR7 = 0, ADDR8 = 0;
            double ALDD1 = 0, ALDD2 = 0, ALDD3 = 0, ALDD4 = 0;

            // Exclude flags exist only for ADDR3–ADDR8 and ALDD1–ALDD4. ADDR1 and ADDR2 only ever
            // add to the rate and never get an allowance row of their own.
            bool XALDD1 = false, XALDD2 = false, XALDD3 = false, XALDD4 = false;
            bool XADDR3 = false, XADDR4 = false;
            bool XADDR5 = false, XADDR6 = false, XADDR7 = false, XADDR8 = false;

            // Despite the DESC suffix, these hold the allowance codes read from EXTRA_CODE1–12 of
            // the pay parameters.
            string ADR1_DESC = string.Empty, ADR2_DESC = string.Empty, ADR3_DESC = string.Empty,
                    ADR4_DESC = string.Empty, ADR5_DESC = string.Empty, ADR6_DESC = string.Empty,
                    ADR7_DESC = string.Empty, ADR8_DESC = string.Empty,
                    ALDD1_DESC = string.Empty, ALDD2_DESC = string.Empty, ALDD3_DESC = string.Empty,
                    ALDD4_DESC = string.Empty;

            // These hold the descriptions that GetExtraCodeDescription looks up for those codes.
            string ADD1_DESC = string.Empty, ADD2_DESC = string.Empty, ADD3_DESC = string.Empty,
                    ADD4_DESC = string.Empty, ADD5_DESC = string.Empty, ADD6_DESC = string.Empty,
                    ADD7_DESC = string.Empty, ADD8_DESC = string.Empty,
                    ALDD1_desc = string.Empty, ALDD2_desc = string.Empty, ALDD3_desc = string.Empty,
                    ALDD4_desc = string.Empty;

            _P_HTRX _htrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            _PAYPARA1 _para1 = new _PAYPARA1(CONNECTIONS, TRANSACTIONS);
            _EMP_PROS _emp_pros = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
            _P_DTRXAW _bussiness = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            try
            {
                // This runs only when all of these hold: the TORMENEX option is on, the pay type
                // is at least two characters and starts with "HR" or "D" in either case, and the
                // last-payment-date status is false. Otherwise nothing is written and false is
                // returned.
                if (_TORMENEX_ENABLED && _PAY_TYPE.Length >= 2 && (_PAY_TYPE.Substring(0, 2).ToUpper() == "HR" || _PAY_TYPE.Substring(0, 1).ToUpper() == "D") && !Com.LAST_PAYMENT_DATE_STATUS)
                {
                    // The profile record is picked by effective date: the period's middle date for
                    // cycle "M", and the end date for any other cycle.
                    if (!String.IsNullOrEmpty(_EMPCODE) && _emp_pros.LoadNearestFilterPayEffectivePlus(EMPCODE, CYCLE == "M" ? Com.PERIODMIDDATE : Com.PERIODENDDATE))
                    {
                        ADDR1 = _emp_pros.EXTRA_SALARY1;
                        ADDR2 = _emp_pros.EXTRA_SALARY2;
                        ADDR3 = _emp_pros.EXTRA_SALARY3;
                        ADDR4 = _emp_pros.EXTRA_SALARY4;
                        ADDR5 = _emp_pros.EXTRA_SALARY5;
                        ADDR6 = _emp_pros.EXTRA_SALARY6;
                        ADDR7 = _emp_pros.EXTRA_SALARY7;
                        ADDR8 = _emp_pros.EXTRA_SALARY8;

                        ALDD1 = _emp_pros.EXTRA_SALARY9;
                        ALDD2 = _emp_pros.EXTRA_SALARY10;
                        ALDD3 = _emp_pros.EXTRA_SALARY11;
                        ALDD4 = _emp_pros.EXTRA_SALARY12;
                    }

                    // The BASIC row gives the starting base wage, the hourly and daily rates, and
                    // in _BASICRATE its FREQUENCY, which the rebuilt rate is multiplied by. If no
                    // BASIC row loads, all four stay 0 and so does the rebuilt base wage.
                    if (_htrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                    {

                        _BASEWAGE = _htrx.AMT_EE;

                        _HOURLYRATE = _htrx.HOURLYRATE;
                        _DAILYRATE = _htrx.DAILYRATE;
                        _BASICRATE = _htrx.FREQUENCY;
                    }

                    if (!String.IsNullOrEmpty(_PROFILECODE) && _para1.LoadByKey(_PROFILECODE))
                    {
                        ADR1_DESC = _para1.EXTRA_CODE1;
                        ADR2_DESC = _para1.EXTRA_CODE2;
                        ADR3_DESC = _para1.EXTRA_CODE3;
                        ADR4_DESC = _para1.EXTRA_CODE4;
                        ADR5_DESC = _para1.EXTRA_CODE5;
                        ADR6_DESC = _para1.EXTRA_CODE6;
                        ADR7_DESC = _para1.EXTRA_CODE7;
                        ADR8_DESC = _para1.EXTRA_CODE8;
                        ALDD1_DESC = _para1.EXTRA_CODE9;
                        ALDD2_DESC = _para1.EXTRA_CODE10;
                        ALDD3_DESC = _para1.EXTRA_CODE11;
                        ALDD4_DESC = _para1.EXTRA_CODE12;

                        //flag to exclude
                        if (!String.IsNullOrEmpty(_para1.EXCLUDE_ALCODE3) && _para1.EXCLUDE_ALCODE3.Trim() == "T")
                        {
                            // Only an exact "T" after trimming sets a flag. The flags only stop
                            // the separate allowance rows further down; the excluded rates still
                            // go into the hourly or daily rate.
                            XADDR3 = true;
                        }
                        if (!String.IsNullOrEmpty(_para1.EXCLUDE_ALCODE4) && _para1.EXCLUDE_ALCODE4.Trim() == "T")
                        {
                            XADDR4 = true;
                        }
                        if (!String.IsNullOrEmpty(_para1.EXCLUDE_ALCODE5) && _para1.EXCLUDE_ALCODE5.Trim() == "T")
                        {
                            XADDR5 = true;
                        }
                        if (!String.IsNullOrEmpty(_para1.EXCLUDE_ALCODE6) && _para1.EXCLUDE_ALCODE6.Trim() == "T")
                        {
                            XADDR6 = true;
                        }
                        if (!String.IsNullOrEmpty(_para1.EXCLUDE_ALCODE7) && _para1.EXCLUDE_ALCODE7.Trim() == "T")
                        {
                            XADDR7 = true;
                        }
                        if (!String.IsNullOrEmpty(_para1.EXCLUDE_ALCODE8) && _para1.EXCLUDE_ALCODE8.Trim() == "T")
                        {
                            XADDR8 = true;
                        }
                        if (!String.IsNullOrEmpty(_para1.EXCLUDE_ALCODE9) && _para1.EXCLUDE_ALCODE9.Trim() == "T")
                        {
                            XALDD1 = true;
                        }
                        if (!String.IsNullOrEmpty(_para1.EXCLUDE_ALCODE10) && _para1.EXCLUDE_ALCODE10.Trim() == "T")
                        {
                            XALDD2 = true;
                        }
                        if (!String.IsNullOrEmpty(_para1.EXCLUDE_ALCODE11) && _para1.EXCLUDE_ALCODE11.Trim() == "T")
                        {
                            XALDD3 = true;
                        }
                        if (!String.IsNullOrEmpty(_para1.EXCLUDE_ALCODE12) && _para1.EXCLUDE_ALCODE12.Trim() == "T")
                        {
                            XALDD4 = true;
                        }
                    }

                    //DELETE INVALID RECORDS
                    String xdeletionList = String.Empty;
                    // Codes whose rate is zero or negative are gathered into a quoted list. Each
                    // code is trimmed, has its single quotes doubled, is wrapped in single quotes
                    // with a trailing space, and is joined with ", ". Example: codes AB and O'K
                    // give "'AB' , 'O''K' ". The list ignores the exclude flags and stays empty
                    // when no code qualifies.
                    if (ADDR3 <= 0 && !String.IsNullOrEmpty(ADR3_DESC))
                    {
                        if (!String.IsNullOrEmpty(xdeletionList) && xdeletionList.Length > 0)
                            xdeletionList = xdeletionList + ", " + "'" + ADR3_DESC.Trim().Replace("'", "''") + "' ";
                        else
                            xdeletionList = xdeletionList + "'" + ADR3_DESC.Trim().Replace("'", "''") + "' ";
                    }
                    if (ADDR4 <= 0 && !String.IsNullOrEmpty(ADR4_DESC))
                    {
                        if (!String.IsNullOrEmpty(xdeletionList) && xdeletionList.Length > 0)
                            xdeletionList = xdeletionList + ", " + "'" + ADR4_DESC.Trim().Replace("'", "''") + "' ";
                        else
                            xdeletionList = xdeletionList + "'" + ADR4_DESC.Trim().Replace("'", "''") + "' ";
                    }
                    if (ADDR5 <= 0 && !String.IsNullOrEmpty(ADR5_DESC))
                    {
                        if (!String.IsNullOrEmpty(xdeletionList) && xdeletionList.Length > 0)
                            xdeletionList = xdeletionList + ", " + "'" + ADR5_DESC.Trim().Replace("'", "''") + "' ";
                        else
                            xdeletionList = xdeletionList + "'" + ADR5_DESC.Trim().Replace("'", "''") + "' ";
                    }
                    if (ADDR6 <= 0 && !String.IsNullOrEmpty(ADR6_DESC))
                    {
                        if (!String.IsNullOrEmpty(xdeletionList) && xdeletionList.Length > 0)
                            xdeletionList = xdeletionList + ", " + "'" + ADR6_DESC.Trim().Replace("'", "''") + "' ";
                        else
                            xdeletionList = xdeletionList + "'" + ADR6_DESC.Trim().Replace("'", "''") + "' ";
                    }
                    if (ADDR7 <= 0 && !String.IsNullOrEmpty(ADR7_DESC))
                    {
                        if (!String.IsNullOrEmpty(xdeletionList) && xdeletionList.Length > 0)
                            xdeletionList = xdeletionList + ", " + "'" + ADR7_DESC.Trim().Replace("'", "''") + "' ";
                        else
                            xdeletionList = xdeletionList + "'" + ADR7_DESC.Trim().Replace("'", "''") + "' ";
                    }
                    if (ADDR8 <= 0 && !String.IsNullOrEmpty(ADR8_DESC))
                    {
                        if (!String.IsNullOrEmpty(xdeletionList) && xdeletionList.Length > 0)
                            xdeletionList = xdeletionList + ", " + "'" + ADR8_DESC.Trim().Replace("'", "''") + "' ";
                        else
                            xdeletionList = xdeletionList + "'" + ADR8_DESC.Trim().Replace("'", "''") + "' ";
                    }
                    if (ALDD1 <= 0 && !String.IsNullOrEmpty(ALDD1_DESC))
                    {
                        if (!String.IsNullOrEmpty(xdeletionList) && xdeletionList.Length > 0)
                            xdeletionList = xdeletionList + ", " + "'" + ALDD1_DESC.Trim().Replace("'", "''") + "' ";
                        else
                            xdeletionList = xdeletionList + "'" + ALDD1_DESC.Trim().Replace("'", "''") + "' ";
                    }
                    if (ALDD2 <= 0 && !String.IsNullOrEmpty(ALDD2_DESC))
                    {
                        if (!String.IsNullOrEmpty(xdeletionList) && xdeletionList.Length > 0)
                            xdeletionList = xdeletionList + ", " + "'" + ALDD2_DESC.Trim().Replace("'", "''") + "' ";
                        else
                            xdeletionList = xdeletionList + "'" + ALDD2_DESC.Trim().Replace("'", "''") + "' ";
                    }
                    if (ALDD3 <= 0 && !String.IsNullOrEmpty(ALDD3_DESC))
                    {
                        if (!String.IsNullOrEmpty(xdeletionList) && xdeletionList.Length > 0)
                            xdeletionList = xdeletionList + ", " + "'" + ALDD3_DESC.Trim().Replace("'", "''") + "' ";
                        else
                            xdeletionList = xdeletionList + "'" + ALDD3_DESC.Trim().Replace("'", "''") + "' ";
                    }
                    if (ALDD4 <= 0 && !String.IsNullOrEmpty(ALDD4_DESC))
                    {
                        if (!String.IsNullOrEmpty(xdeletionList) && xdeletionList.Length > 0)
                            xdeletionList = xdeletionList + ", " + "'" + ALDD4_DESC.Trim().Replace("'", "''") + "' ";
                        else
                            xdeletionList = xdeletionList + "'" + ALDD4_DESC.Trim().Replace("'", "''") + "' ";
                    }

                    // This runs before the allowance rows are rewritten. A code with a negative
                    // rate is therefore removed here and then inserted again below, because the
                    // insert test is only "not zero".
                    bool isSuccess = _bussiness.DeleteDirectCustomTORMENEX(PERIOD, CYCLE, EMPCODE, xdeletionList);

                    // Each code is turned into its allowance description for the year of PERIOD; a
                    // code not found gives an empty description.
                    ADD1_DESC = GetExtraCodeDescription(ADR1_DESC);
                    ADD2_DESC = GetExtraCodeDescription(ADR2_DESC);
                    ADD3_DESC = GetExtraCodeDescription(ADR3_DESC);
                    ADD4_DESC = GetExtraCodeDescription(ADR4_DESC);
                    ADD5_DESC = GetExtraCodeDescription(ADR5_DESC);
                    ADD6_DESC = GetExtraCodeDescription(ADR6_DESC);
                    ADD7_DESC = GetExtraCodeDescription(ADR7_DESC);
                    ADD8_DESC = GetExtraCodeDescription(ADR8_DESC);
                    ALDD1_desc = GetExtraCodeDescription(ALDD1_DESC);
                    ALDD2_desc = GetExtraCodeDescription(ALDD2_DESC);
                    ALDD3_desc = GetExtraCodeDescription(ALDD3_DESC);
                    ALDD4_desc = GetExtraCodeDescription(ALDD4_DESC);

                    // For hourly pay, all twelve extras are added to the hourly rate, rounded to
                    // three places away from zero, and the daily rate and base wage follow from
                    // it. Example: hourly 10 plus extras 1.50 and 0.25 gives 11.75; with 8 hours a
                    // day the daily rate is 94, and with a BASIC frequency of 160 the base wage is
                    // 1880.00. Unlike the entry guard, these checks are case-sensitive, so a
                    // lower-case pay type leaves the loaded rates and wage unchanged.
                    if (_PAY_TYPE.Substring(0, 2) == "HR")
                    {
                        _HOURLYRATE = _HOURLYRATE + ADDR1 + ADDR2 + ADDR3 + ADDR4 + ADDR5 + ADDR6 + ADDR7 + ADDR8 + ALDD1 + ALDD2 + ALDD3 + ALDD4;
                        _HOURLYRATE = Math.Round(_HOURLYRATE, 3, MidpointRounding.AwayFromZero);
                        _DAILYRATE = Math.Round(HRSWORKPERDAY * _HOURLYRATE, 3, MidpointRounding.AwayFromZero);
                        _BASEWAGE = lib.FltRound(lib.FltRound(_BASICRATE * _HOURLYRATE, 8), 2);
                    }
                    else
                        if (_PAY_TYPE.Substring(0, 1) == "D")
                        {
                            // For daily pay, the extras are added to the daily rate, and the
                            // hourly rate is the daily rate divided by HRSWORKPERDAY, or 0 when
                            // that is 0. Example: 80 plus 5 gives 85; over 8 hours that is 10.625
                            // an hour, and a BASIC frequency of 22 gives a base wage of 1870.00.
                            _DAILYRATE = _DAILYRATE + ADDR1 + ADDR2 + ADDR3 + ADDR4 + ADDR5 + ADDR6 + ADDR7 + ADDR8 + ALDD1 + ALDD2 + ALDD3 + ALDD4;
                            _DAILYRATE = Math.Round(_DAILYRATE, 3, MidpointRounding.AwayFromZero);
                            _HOURLYRATE = HRSWORKPERDAY == 0 ? 0 : Math.Round(_DAILYRATE / HRSWORKPERDAY, 3, MidpointRounding.AwayFromZero);
                            _BASEWAGE = lib.FltRound(lib.FltRound(_BASICRATE * _DAILYRATE, 8), 2);
                        }

                    if (Com.LAST_PAYMENT_DATE_STATUS)
                    { _BASEWAGE = 0; }

                    // BASIC is rewritten with the rebuilt base wage, the hourly and daily rates,
                    // and _BASICRATE.
                    Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, _BASEWAGE, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, _EMPLOYER_CPF_REF, "", "", FCURR_CODE, 0, 0, 0, 0, 0, "", "BASIC SALARY", 0, 0
                               , _HOURLYRATE, _DAILYRATE, 0, 0, 0, 0, _BASICRATE, false, BATCH_GROUP);

                    // Only an increase over the base already recorded in Basic.MODIFYBASESALARY is
                    // added to the three wage totals. Example: a recorded 1800 and a rebuilt 1880
                    // add 80 to each total; a rebuilt 1750 adds nothing.
                    if ((_BASEWAGE - Basic.MODIFYBASESALARY) > 0)
                    {
                        CPFWAGE += (_BASEWAGE - Basic.MODIFYBASESALARY);
                        CPFORDWAGE += (_BASEWAGE - Basic.MODIFYBASESALARY);
                        NCPFORDWAGE += (_BASEWAGE - Basic.MODIFYBASESALARY);
                    }

                    BASESALARY = lib.FltRound(lib.FltRound(_BASEWAGE, 8), 2);

                    // Storing the new base here means a later comparison against MODIFYBASESALARY
                    // adds only a further increase, not the same difference again.
                    Basic.MODIFYBASESALARY = BASESALARY;
                    CPFWAGE = lib.FltRound(lib.FltRound(CPFWAGE, 8), 2);
                    CPFORDWAGE = lib.FltRound(lib.FltRound(CPFORDWAGE, 8), 2);
                    NCPFORDWAGE = lib.FltRound(lib.FltRound(NCPFORDWAGE, 8), 2);




                    // Each slot that is not excluded and has a nonzero rate, negative rates
                    // included, gets an allowance row. Each call starts its hours total at 0, so
                    // the hours ExtraPay adds up belong to one code only.
                    if (ADDR3 != 0 && !XADDR3)
                    {
                        double _xTemp3 = 0;
                        ExtraPayInsertToAllow(ADDR3, ADR3_DESC, ADD3_DESC, ref _xTemp3);
                    }
                    if (ADDR4 != 0 && !XADDR4)
                    {
                        double _xTemp4 = 0;
                        ExtraPayInsertToAllow(ADDR4, ADR4_DESC, ADD4_DESC, ref _xTemp4);
                    }
                    if (ADDR5 != 0 && !XADDR5)
                    {
                        double _xTemp5 = 0;
                        ExtraPayInsertToAllow(ADDR5, ADR5_DESC, ADD5_DESC, ref _xTemp5);
                    }
                    if (ADDR6 != 0 && !XADDR6)
                    {
                        double _xTemp6 = 0;
                        ExtraPayInsertToAllow(ADDR6, ADR6_DESC, ADD6_DESC, ref _xTemp6);
                    }
                    if (ADDR7 != 0 && !XADDR7)
                    {
                        double _xTemp7 = 0;
                        ExtraPayInsertToAllow(ADDR7, ADR7_DESC, ADD7_DESC, ref _xTemp7);
                    }
                    if (ADDR8 != 0 && !XADDR8)
                    {
                        double _xTemp8 = 0;
                        ExtraPayInsertToAllow(ADDR8, ADR8_DESC, ADD8_DESC, ref _xTemp8);
                    }
                    if (ALDD1 != 0 && !XALDD1)
                    {
                        double _xTemp9 = 0;
                        ExtraPayInsertToAllow(ALDD1, ALDD1_DESC, ALDD1_desc, ref _xTemp9);
                    }
                    if (ALDD2 != 0 && !XALDD2)
                    {
                        double _xTemp10 = 0;
                        ExtraPayInsertToAllow(ALDD2, ALDD2_DESC, ALDD2_desc, ref _xTemp10);
                    }
                    if (ALDD3 != 0 && !XALDD3)
                    {
                        double _xTemp11 = 0;
                        ExtraPayInsertToAllow(ALDD3, ALDD3_DESC, ALDD3_desc, ref _xTemp11);
                    }
                    if (ALDD4 != 0 && !XALDD4)
                    {
                        double _xTemp12 = 0;
                        ExtraPayInsertToAllow(ALDD4, ALDD4_DESC, ALDD4_desc, ref _xTemp12);
                    }

                    // This is set only after every step above has completed without an exception.
                    xProcess = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed here: nothing is logged or counted, and the caller only
                // sees false.
                string x = ex.Message;
                xProcess = false;
            }
            _htrx = null;
            _para1 = null;
            _emp_pros = null;

            return xProcess;
        }


        /// <summary>
        /// Insert Allowance for Extra Pay
        /// </summary>
        /// <param name="dSalary">salary amount</param>
        /// <param name="sCode">pay code</param>
        /// <param name="sDesc">pay description</param>
        /// <param name="dFreq">freq</param>
        /// <returns>bool</returns>
        protected bool ExtraPayInsertToAllow(double dSalary, string sCode, string sDesc, ref double dFreq)
        {
            bool bResult = false;
            // ExtraPay runs before the try, so a failure there escapes to the caller instead of
            // being logged here. dFreq comes back increased by the overtime hours ExtraPay found.
            double dAmount = ExtraPay(dSalary, ref dFreq);

            // Com is created when missing, because MultipliedPosNeg needs it when the TORMENEX
            // option is on.
            if (Com == null)
                Com = new COMPUTATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);

            // AllowTrxGlobal_Obj is a class field replaced on every call, so after the method
            // returns it refers to the last code written.
            AllowTrxGlobal_Obj = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            try
            {
                // Rows are keyed by period, cycle, employee, code and TRIAL_RAN, and an existing
                // row is reused, so repeated runs overwrite instead of adding another row.
                if (!AllowTrxGlobal_Obj.LoadByKey(PERIOD, CYCLE, EMPCODE, sCode, TRIAL_RAN))
                { AllowTrxGlobal_Obj.AddNew(); }
                else
                { AllowTrxGlobal_Obj.ID = AllowTrxGlobal_Obj.ID; }
                AllowTrxGlobal_Obj.PERIOD = PERIOD;
                AllowTrxGlobal_Obj.CYCLE = CYCLE;
                AllowTrxGlobal_Obj.EMPCODE = EMPCODE;
                AllowTrxGlobal_Obj.NO = 0;
                AllowTrxGlobal_Obj.PAYCODE = sCode;
                // RATE holds the extra rate passed in, and FREQUENCY holds the overtime total that
                // ExtraPay multiplied it by.
                AllowTrxGlobal_Obj.RATE = dSalary;
                AllowTrxGlobal_Obj.FREQUENCY = dFreq;
                AllowTrxGlobal_Obj.DESCR = sDesc;
                AllowTrxGlobal_Obj.COMPANY = _COMPANYCODE;
                AllowTrxGlobal_Obj.DEPARTMENT = _DEPARTMENT;
                AllowTrxGlobal_Obj.CATEGORY = _CATEGORY;
                AllowTrxGlobal_Obj.COSTCENTER = _COSTCENTER;
                AllowTrxGlobal_Obj.FCURR_CODE = _FCURR_CODE;
                AllowTrxGlobal_Obj.BATCH_GROUP = _BATCH_GROUP;
                AllowTrxGlobal_Obj.AMT_EE = dAmount;
                AllowTrxGlobal_Obj.CPFREFERENCE = _EMPLOYER_CPF_REF;
                lib = new Library();
                // The amount is rounded to eight places first and then to two.
                AllowTrxGlobal_Obj.AMT_EE = lib.FltRound(lib.FltRound(AllowTrxGlobal_Obj.AMT_EE, 8), 2);
                // With the TORMENEX option on, any sign from the computation is dropped and the
                // magnitude is multiplied by whatever Com.MultipliedPosNeg returns for this code
                // and period. ProcessCareerAllowanceAddon only calls this method with the option
                // on.
                if (_TORMENEX_ENABLED)
                    AllowTrxGlobal_Obj.AMT_EE = Math.Abs(AllowTrxGlobal_Obj.AMT_EE) * Com.MultipliedPosNeg(sCode, PERIOD);
                AllowTrxGlobal_Obj.TRIAL_RUN = TRIAL_RUN ? "T" : "F";
                // This uses the same exchange-rate rule as the advance row: 1 for no currency code
                // or the class currency, otherwise the stored rate. FAMOUNT_EE is then the amount
                // times that rate.
                AllowTrxGlobal_Obj.EXCHANGE_RATE = String.IsNullOrEmpty(AllowTrxGlobal_Obj.FCURR_CODE) ? 1 : (FCURR_CODE.Trim() == AllowTrxGlobal_Obj.FCURR_CODE.Trim() ? 1 : AllowTrxGlobal_Obj.EXCHANGE_RATE);
                AllowTrxGlobal_Obj.FAMOUNT_EE = AllowTrxGlobal_Obj.AMT_EE * AllowTrxGlobal_Obj.EXCHANGE_RATE;
                AllowTrxGlobal_Obj.Save(4);
                bResult = true;
            }
            catch (Exception Ex)
            {
                // Failures in the lookup or save are counted, added to the error list and logged
                // with the employee code, and false is returned instead of rethrowing.
                bResult = false;
                ERRORCOUNT += 1;
                if (sErrMsg == null)
                { sErrMsg = new List<string>(); }
                ErrMsg.Add(Ex.Message.ToString());

                MESSAGELOG _tblLog = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                _tblLog.LogThis(Ex.Message + " EMP_NO: " + EMPCODE, 0, "PAYROLLMAIN.CS", PERIOD, CYCLE, "SYSTEM-P_HTRX", "PROCESS");
                _tblLog = null;
            }
            return bResult;
        }

        /// <summary>
        /// Prices an extra rate against the employee's overtime rows OT1.5C, OT1.0C and OT2.0C for
        /// this period, cycle and trial flag. Each row found adds FREQUENCY × dAmount to the result
        /// and FREQUENCY to dTemp; a missing row adds nothing, and if none is found the result is
        /// 0. Example: rate 2.50 with OT1.5C at 10, OT1.0C at 4 and no OT2.0C gives 35.00 and
        /// raises dTemp by 14.
        /// </summary>
        protected double ExtraPay(double dAmount, ref double dTemp)
        {
            double sFinal = 0;
            _P_DTRXOT _p_dtrxot = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            if (_p_dtrxot.LoadByKey(PERIOD, CYCLE, EMPCODE, "OT1.5C", TRIAL_RAN))
            {
                dTemp = dTemp + _p_dtrxot.FREQUENCY;
                sFinal += _p_dtrxot.FREQUENCY * dAmount;
                // The running sum is rounded to three places away from zero after each row, and to
                // two places with FltRound at the end.
                sFinal = Math.Round(sFinal, 3, MidpointRounding.AwayFromZero);
            }
            // Clearing the loaded rows makes the next lookup start from an empty set.
            if (_p_dtrxot.RowCount > 0) _p_dtrxot.ClearDataSet();
            if (_p_dtrxot.LoadByKey(PERIOD, CYCLE, EMPCODE, "OT1.0C", TRIAL_RAN))
            {
                dTemp = dTemp + _p_dtrxot.FREQUENCY;
                sFinal += _p_dtrxot.FREQUENCY * dAmount;
                sFinal = Math.Round(sFinal, 3, MidpointRounding.AwayFromZero);
            }

            if (_p_dtrxot.RowCount > 0) _p_dtrxot.ClearDataSet();
            if (_p_dtrxot.LoadByKey(PERIOD, CYCLE, EMPCODE, "OT2.0C", TRIAL_RAN))
            {
                dTemp = dTemp + _p_dtrxot.FREQUENCY;
                sFinal += _p_dtrxot.FREQUENCY * dAmount;
                sFinal = Math.Round(sFinal, 3, MidpointRounding.AwayFromZero);
            }
            _p_dtrxot = null;
            lib = new Library();
            return lib.FltRound(sFinal, 2);
        }

        /// <summary>
        /// Returns the description of an allowance code for the year taken from the first four
        /// characters of PERIOD, or an empty string when no setup row loads. A null code throws at
        /// Trim.
        /// </summary>
        protected string GetExtraCodeDescription(string sAllowanceCode)
        {
            string desc_ = string.Empty;
            _ALLOWNCE allw = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            if (allw.LoadByKey(sAllowanceCode.Trim(), PERIOD.Substring(0, 4)))
            {
                desc_ = allw.DESC;
            }
            return desc_;
        }

        /// <summary>
        /// Recompute global variables.
        /// </summary>
        protected void RecomputeGlobals(string sAllowanceCode, int ID, double dAmount)
        {
            double _dTemp = 0;
            _ALLOWNCE _allw = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            // Nothing changes when the code has no setup row for the year of PERIOD.
            if (_allw.LoadByKey(sAllowanceCode.Trim(), PERIOD.Substring(0, 4)))
            {
                // Items flagged IS_NPITEM "T", and allowances whose MULTI_CURR is anything but
                // blank or "NONE", return before any total is touched. The flag comparisons here
                // and below are exact, so a padded "T " does not match.
                if (_allw.IS_NPITEM == "T") return;

                if (!String.IsNullOrEmpty(_allw.MULTI_CURR) && _allw.MULTI_CURR.Trim() != "" && _allw.MULTI_CURR.Trim() != "NONE")
                    return;

                // Prorated amounts go to NBONUSUNIONWAGE in cycle "B" and to NUNIONWAGE in any
                // other cycle.
                if (_allw.IS_PRORATE == "T")
                {
                    if (CYCLE == "B") NBONUSUNIONWAGE += dAmount; else NUNIONWAGE += dAmount;
                }

                if (_allw.IS_OT == "T")
                {
                    if (sAllowanceCode == "NWC" || Is_Fix_OT == "T")
                    { _dTemp += GetFixAllowEmp(sAllowanceCode, ID, dAmount); }
                    else
                    {
                        _dTemp += dAmount;
                    }
                }

                if (_allw.IS_PCB == "T") NMSOWAGE += dAmount;

                // accounting for deduction
                if (dAmount > 0 && sAllowanceCode.Length >= 2 && sAllowanceCode.Substring(0, 2) == "@$")
                { NTOTALCPFALLW += dAmount; }
                else
                {
                    // The deduction total grows in two ways: by a positive amount whose code
                    // starts with "@$", or by the absolute value of a negative gross ("A")
                    // allowance. For example, -50 adds 50. A positive "@$" amount never reaches
                    // this second test.
                    if (_allw.IS_GROSS == "A" && dAmount < 0) NTOTALCPFALLW += Math.Abs(dAmount);
                }

                // Fund type "O" adds to CPFWAGE and CPFORDWAGE, and "A" adds to CPFAWWAGE and
                // CPFWAGE. Any other type adds to NONCPFWAGE, but only when the amount is
                // positive, so a negative amount of another type changes none of these totals.
                if (_allw.IS_FUND == "O")
                {
                    CPFWAGE += dAmount;
                    CPFORDWAGE += dAmount;
                }
                else
                    if (_allw.IS_FUND == "A")
                    {
                        CPFAWWAGE += dAmount;
                        CPFWAGE += dAmount;
                    }
                    else if (dAmount > 0) NONCPFWAGE += dAmount;

                // This test is separate from the chain above, so a positive "N" voluntary amount
                // lands in both NONCPFWAGE and NTSDFWAGE.
                if (_allw.IS_FUND == "N" && _allw.IS_VOL == "T") NTSDFWAGE += dAmount;

                // When _IS_FIX_NPL is "T", the amount added comes from GetFixAllowEmp for this
                // code, ID and amount instead of dAmount itself.
                if (_allw.IS_NPL == "T")
                {
                    if (_IS_FIX_NPL == "T")
                        ALLOWANCESUBNPL += GetFixAllowEmp(sAllowanceCode, ID, dAmount);
                    else
                        ALLOWANCESUBNPL += dAmount;
                }
                // This follows the same rule for the group total: with _IS_FIX_GRP "T",
                // GetFixAllowEmp supplies the amount added to ALLOWANCESUBGRP.
                if (_allw.IS_GRP == "T")
                {
                    if (_IS_FIX_GRP == "T")
                        ALLOWANCESUBGRP += GetFixAllowEmp(sAllowanceCode, ID, dAmount);
                    else
                        ALLOWANCESUBGRP += dAmount;
                }
            }
            _allw = null;
        }
    }
}
