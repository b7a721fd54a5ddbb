using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// The employee, profile and run members the Indonesian pieces use and that only the
    /// Singapore engine declared: INDO_MAIN is a fork of PAYROLL_MAIN and keeps the same
    /// members for the same settings, read the same way.
    /// </summary>
    public partial class INDO_MAIN
    {
        /// <summary>
        /// Uses the property name exactly as written. Renaming it would break every caller that
        /// sets or reads it under this name.
        /// </summary>
        public string ALEncahsMethod
        {
            get { return _ALEncahsMethod; }
            set { _ALEncahsMethod = value; }
        }

        public string ALEncashCode
        {
            get { return _ALEncashCode; }
            set { _ALEncashCode = value; }
        }

        public string BONUSCALC
        {
            get { return _BONUSCALC; }
            set { _BONUSCALC = value; }
        }

        public DateTime BONUSEFFECTIVEDATE
        {
            get { return _BONUSEFFECTIVEDATE; }
            set { _BONUSEFFECTIVEDATE = value; }
        }

        public DataTable BONUSTABLE
        {
            get { return _BONUSTABLE; }
            set { _BONUSTABLE = value; }
        }

        public double BONUS_AMT
        {
            get { return _BONUS_AMT; }
            set { _BONUS_AMT = value; }
        }

        public int BONUS_PAYMENT
        {
            get { return _BONUS_PAYMENT; }
            set { _BONUS_PAYMENT = value; }
        }

        public bool CHECKBOXCONFIRM
        {
            get { return _CHECKBOXCONFIRM; }
            set { _CHECKBOXCONFIRM = value; }
        }

        public bool CHECK_EXCLUDE_ZEROPAY
        {
            get { return _CHECK_EXCLUDE_ZEROPAY; }
            set { _CHECK_EXCLUDE_ZEROPAY = value; }
        }

        public string CMAPFIELD
        {
            get { return _CMAPFIELD; }
            set { _CMAPFIELD = value; }
        }

        public string CODE5
        {
            get { return _CODE5; }
            set { _CODE5 = value; }
        }

        public DateTime CONFIRM_ON_DATE
        {
            get { return _CONFIRM_ON_DATE; }
            set { _CONFIRM_ON_DATE = value; }
        }

        public int CORDERFIELD
        {
            get { return _CORDERFIELD; }
            set { _CORDERFIELD = value; }
        }

        public string CUSTOMIZE_COMPANY
        {
            get { return _CUSTOMIZE_COMPANY; }
            set { _CUSTOMIZE_COMPANY = value; }
        }

        private double CpfNTOTAL_NPL = 0;

        private double CpfNTOTAL_OT = 0;

        private double CpfNTOTAL_RD = 0;

        private double CpfNTOTAL_SHIFTALLOWANCE = 0;

        public string DAYRATE_FMLR_CODE
        {
            get { return _DAYRATE_FMLR_CODE; }
            set { _DAYRATE_FMLR_CODE = value; }
        }

        /// <summary>
        /// The literal is 1 January, so it parses to the same date whether the current culture
        /// reads it day-first or month-first.
        /// </summary>
        private DateTime DEFAULT_DATE = DateTime.Parse("01/01/1900");

        public DateTime DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }

        public string DoEncryptDecrypt(string column, bool IsSelect)
        {
            #region Save/Select
            // Encryption is on only when ISENCRYPT is exactly "T". Any other value, including null
            // or empty, returns the column name unchanged, so plain and encrypted storage share
            // the same calling code.
            if (ISENCRYPT == "T")
            {
                // On select, the plain column name is appended right after the expression that
                // Query.Decrypt returns. On save, only the Query.Encrypt result is returned, with
                // nothing appended. Callers building SELECT lists and INSERT/UPDATE lists must
                // therefore use the matching IsSelect value.
                string encrypt_column = ((IsSelect) ? (Query.Decrypt(column, ISENCRYPT) + column) : Query.Encrypt(column, ISENCRYPT));
                column = encrypt_column;
                return encrypt_column;
            }
            else
            {
                return column;
            }
            #endregion
        }

        public string DoSumDecrypt(string column)
        {
            #region Sum Column
            // Returns the bare decrypt expression with no name appended, so it can be wrapped in
            // an aggregate such as SUM by the caller.
            string encrypt_column = ((ISENCRYPT == "T") ? Query.Decrypt(column, ISENCRYPT) : column);
            column = encrypt_column;
            return encrypt_column;
            #endregion
        }

        public string EmployerCpfRefExisting = string.Empty;

        /// <summary>
        /// This is a separate value from HIRED_DATE above, with its own backing field. Setting one
        /// does not update the other.
        /// </summary>
        public DateTime HIREDDATE
        {
            get { return _HIREDDATE; }
            set { _HIREDDATE = value; }
        }

        public string ISENCRYPT
        {
            // Null is read back as an empty string, so callers can compare or call string methods
            // on this value without a null check. Only this getter does that; every other string
            // property here can still return null.
            get { return _ISENCRYPT == null ? "" : _ISENCRYPT; }
            set { _ISENCRYPT = value; }
        }

        public bool ISPRORATEALLOWANCE
        {
            get { return _ISPRORATEALLOWANCE; }
            set { _ISPRORATEALLOWANCE = value; }
        }

        public string IS_ADJ_BASIC
        {
            get { return _IS_ADJ_BASIC; }
            set { _IS_ADJ_BASIC = value; }
        }

        public double LAST2MTHSALARY
        {
            get { return _LAST2MTHSALARY; }
            set { _LAST2MTHSALARY = value; }
        }

        public string LINK_CLAIM
        {
            get { return _LINK_CLAIM; }
            set { _LINK_CLAIM = value; }
        }

        public string LINK_LEAVE
        {
            get { return _LINK_LEAVE; }
            set { _LINK_LEAVE = value; }
        }

        public double NBONUSWAGE
        {
            get { return _NBONUSWAGE; }
            set { _NBONUSWAGE = value; }
        }

        public int NCUTOFF
        {
            get { return _NCUTOFF; }
            set { _NCUTOFF = value; }
        }

        /// <summary>
        /// A double that was never set reads as 0. Anything that divides by this rate, or by
        /// FREQUENCY or DAYS_PER_USER, has to guard against zero.
        /// </summary>
        public double NEXRATE_LOCAL
        {
            get { return _NEXRATE_LOCAL; }
            set { _NEXRATE_LOCAL = value; }
        }

        public string NPLRATE_FMLR_CODE
        {
            get { return _NPLRATE_FMLR_CODE; }
            set { _NPLRATE_FMLR_CODE = value; }
        }

        public string NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL
        {
            get { return _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL; }
            set { _NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = value; }
        }

        private double NTOTAL_ABSENT_FREQ = 0;

        private double NTOTAL_NPL_FREQ = 0;

        private double NTOTAL_OT_FREQ = 0;

        private double NTOTAL_RD_REQ = 0;

        private double NTOTAL_SHIFTALLOWANCE_FREQ = 0;

        public string PAY_GROUP
        {
            get { return _PAY_GROUP; }
            set { _PAY_GROUP = value; }
        }

        public string PAY_TYPE
        {
            get { return _PAY_TYPE; }
            set { _PAY_TYPE = value; }
        }

        public DateTime PR_APPROVE_DATE
        {
            get { return _PR_APPROVE_DATE; }
            set { _PR_APPROVE_DATE = value; }
        }

        public string RESTDAY_NPL
        {
            get { return _RESTDAY_NPL; }
            set { _RESTDAY_NPL = value; }
        }

        public bool SCHECKBOX1
        {
            get { return _SCHECKBOX1; }
            set { _SCHECKBOX1 = value; }
        }

        public bool SCHECKBOX2
        {
            get { return _SCHECKBOX2; }
            set { _SCHECKBOX2 = value; }
        }

        public bool SCHECKBOX3
        {
            get { return _SCHECKBOX3; }
            set { _SCHECKBOX3 = value; }
        }

        public bool SCHECKBOX4
        {
            get { return _SCHECKBOX4; }
            set { _SCHECKBOX4 = value; }
        }

        public bool SCHECKBOXHOSP
        {
            get { return _SCHECKBOXHOSP; }
            set { _SCHECKBOXHOSP = value; }
        }

        public string SCLDR_PRD_METHOD
        {
            get { return _SCLDR_PRD_METHOD; }
            set { _SCLDR_PRD_METHOD = value; }
        }

        public string SCODE
        {
            get { return _SCODE; }
            set { _SCODE = value; }
        }

        /// <summary>
        /// Gets or sets the Policy Skill Development Ceiling per Employer
        /// </summary>
        public double SDFCEILING_AMOUNT
        {
            get { return _SDFCEILING_AMOUNT; }
            set { _SDFCEILING_AMOUNT = value; }
        }

        /// <summary>
        /// Gets or sets the Policy Skill Development Ceiling per Employer base on percentage (%) of total Wages in the month 
        /// </summary>
        public double SDFCEILING_PERCENT
        {
            get { return _SDFCEILING_PERCENT; }
            set { _SDFCEILING_PERCENT = value; }
        }

        /// <summary>
        /// Gets or sets the Policy Skill Development Fund Minumum Amount
        /// </summary>
        public double SDFMIN_AMOUNT
        {
            get { return _SDFMIN_AMOUNT; }
            set { _SDFMIN_AMOUNT = value; }
        }

        public string SPAYPERIOD
        {
            get { return _SPAYPERIOD; }
            set { _SPAYPERIOD = value; }
        }

        public string SVALUE
        {
            get { return _SVALUE; }
            set { _SVALUE = value; }
        }

        public string TransferByPeriodAndCycle
        {
            get { return _TransferByPeriodAndCycle; }
            set { _TransferByPeriodAndCycle = value; }
        }

        private double _DAYS_PER_USER = 0; //Feature Request FR20160211-017_S

        /// <summary>
        /// Starts at 1 for the same reason: an amount times the default rate stays as it is.
        /// </summary>
        private double _EXCHANGE_RATE = 1;

        private string _IS_MULTI_CURRENCY = "";//Feature Request FR20201202

        private bool _IS_PROCESS = true;

        private bool _RELOADBASIC = false;

        private bool _TRANSFERBASIC = false;

        /// <summary>
        /// Returns the OT adjustment amount for this cycle from the employee's "@$OTADJU" allowance
        /// rows. OTADJUSTMENT is left as 0 when no row applies. Otherwise GetResult sets it to 1 or
        /// 2.
        /// </summary>
        protected double getSpecialAllwSubj_toOT()
        {
            // This is a linear month index, so ranges compare as plain integers. For example,
            // 2024-03 gives 2024×12+3 = 24291.
            int nCurrYearMonth = ((NYEAR * 12) + NMONTH);
            OTADJUSTMENT = 0;
            double result = 0.0;

            _EMP_ALW TableEmpAllw = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);

            // Get Special Allw Subj to OT list

            if (TableEmpAllw.LoadByKey(EMPCODE, "@$OTADJU"))
            {
                TableEmpAllw.Rewind();
                for (int i = 0; i < TableEmpAllw.RowCount; i++)
                {
                    int nStart = TableEmpAllw.STARTDATE.Month + (TableEmpAllw.STARTDATE.Year * 12);
                    int nEnd = TableEmpAllw.ENDDATE.Month + (TableEmpAllw.ENDDATE.Year * 12);

                    // Start and end dates both in January 1900 mean the row has no effective
                    // dates, so it applies to every period.
                    if (TableEmpAllw.STARTDATE.Month == 1 && TableEmpAllw.STARTDATE.Year == 1900 && TableEmpAllw.ENDDATE.Month == 1 && TableEmpAllw.ENDDATE.Year == 1900)
                    {
                        // Emp Allowance - OTADJU with no effective date 
                        if (TableEmpAllw.IS_PAY_MONTHLY == "T" && CYCLE == "E")
                            result = GetResult(TableEmpAllw.AMT);
                        else if (TableEmpAllw.IS_PAY_MONTHLY == "F" && CYCLE == "M")
                            result = GetResult(TableEmpAllw.AMT);
                        // The first row that applies ends the search, even when its monthly flag
                        // and the cycle do not pair up and result stays 0. Later rows are never
                        // looked at.
                        break;
                    }
                    else if (nStart <= nCurrYearMonth && nEnd >= nCurrYearMonth)
                    {
                        // Emp Allowance - OTADJU has effective date 
                        if (TableEmpAllw.IS_PAY_MONTHLY == "T" && CYCLE == "E")
                            result = GetResult(TableEmpAllw.AMT);
                        else if (TableEmpAllw.IS_PAY_MONTHLY == "F" && CYCLE == "M")
                            result = GetResult(TableEmpAllw.AMT);
                        break;
                    }


                    TableEmpAllw.MoveNext();
                }
            }

            return result;
        }

        /// <summary>
        /// Totals the allowance rows for the employee, period and cycle that count toward overtime,
        /// and returns that total. It also fills the union, NPL, GRP, RD, fund, gross-rate and
        /// salary-component accumulators. Only the fields reset at the top start from zero.
        /// TotalAllowRD, CPFWAGE, ALLOWANCESUBNPL, ALLOWANCESUBGRP and the SalaryComponent totals
        /// keep adding to earlier values.
        /// </summary>
        protected double getTotalAllowSubj_toOT()
        {
            double total_allow_amt = 0.0;
            NUNIONWAGE = 0;
            NALLOWWAGE = 0;
            ISGROSS = false;
            NTOTALCPFALLW = 0;
            NBONUSUNIONWAGE = 0;
            AllowanceDAL ALLW_DAL = new AllowanceDAL();
            dGrossRateAllowance = 0;
            DbConnect DbConn = new DbConnect();
            DbConn.dbConn = CONNECTIONS;
            DbConn.dbTrans = TRANSACTIONS;
            SubjectToNoPayLeave_L = 0;
            SubjectToOverTime_L = 0;
            SubJectToGrp_L = 0;

            // Get Emp Allowance
            _P_DTRXAW TableTrxAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            if (TableTrxAW.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                for (int i = 0; i < TableTrxAW.RowCount; i++)
                {
                    Allowance ALLW_BO = new Allowance();
                    TableTrxAW.PAYCODE = TableTrxAW.PAYCODE.Trim();
                    ALLW_BO.Code = TableTrxAW.PAYCODE;
                    ALLW_BO.Period.Year = PERIOD.Substring(0, 4);
                    ALLW_BO.CustomizeCompany = CUSTOMIZE_COMPANY;

                    if (ALLW_DAL.LoadIsNpItemIsProrateIsOtIsFundIsVolIsNplIsGrpIsPcbIsGrossbyCodeAndYear(ref ALLW_BO, DbConn))
                    {
                        // Rows flagged as NP items are skipped entirely and feed no total.
                        if (ALLW_BO.NPItem == "T")
                        {
                            // The cursor must move on before continue, or the same row would be
                            // read again forever.
                            TableTrxAW.MoveNext();
                            continue;
                        }

                        if (ALLW_BO.isProRate == "T")
                        {
                            // A row with NO = -1 counts toward bonus union wage. Every other row
                            // counts toward ordinary union wage.
                            if (TableTrxAW.NO == -1)
                                NBONUSUNIONWAGE += TableTrxAW.AMT_EE;
                            else
                                NUNIONWAGE += TableTrxAW.AMT_EE;
                        }


                        if (ALLW_BO.OT == "T")
                        {
                            // For "NWC", or when overtime is fixed, the fixed employee amount from
                            // GetFixAllowEmp is used in place of this period's transaction amount.
                            if (TableTrxAW.PAYCODE.Trim() == "NWC" || Is_Fix_OT == "T")
                            {
                                // OT_TYPE "L" rows go only to the separate "_L" total and are not
                                // part of the returned amount.
                                if (TableTrxAW.OT_TYPE == "L")
                                {
                                    SubjectToOverTime_L += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO,TableTrxAW.AMT_EE);

                                }
                                else
                                {
                                    total_allow_amt += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                    // For FLEX, a blank OT_TYPE row is counted both in the
                                    // returned total and, at its transaction amount, in the "_L"
                                    // total.
                                    if (CUSTOMIZE_COMPANY == "FLEX" && TableTrxAW.OT_TYPE == "")
                                        SubjectToOverTime_L += TableTrxAW.AMT_EE;
                                }
                            }
                            else
                                total_allow_amt += TableTrxAW.AMT_EE;
                        }
                        // As with shift pay, an allowance flagged both RD and GRP is left out of
                        // TotalAllowRD.
                        if (ALLW_BO.ISRD == "T" && ALLW_BO.GRP != "T")
                        {
                            if (TableTrxAW.PAYCODE == "NWC" || Is_Fix_OT == "T")
                            {
                                TotalAllowRD += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                            }
                            else
                                TotalAllowRD += TableTrxAW.AMT_EE;
                        }

                        if (ALLW_BO.IsGRHR == "T")
                            dGrossRateAllowance += TableTrxAW.RATE;

                        if (ISCPF)
                        {
                            if (ALLW_BO.PCB == "T")
                            {
                                NMSOWAGE += TableTrxAW.AMT_EE;
                            }
                            // Positive "@$" allowances always count toward NTOTALCPFALLW. The
                            // length check keeps Substring from throwing on codes shorter than two
                            // characters. A negative amount counts, as its absolute value, only
                            // when Gross is "A".
                            if ((TableTrxAW.AMT_EE > 0) &&
                                (TableTrxAW.PAYCODE.Length >= 2) &&
                                (TableTrxAW.PAYCODE.Substring(0, 2) == "@$"))
                            {
                                NTOTALCPFALLW += TableTrxAW.AMT_EE;
                            }
                            else if (ALLW_BO.Gross == "A" && TableTrxAW.AMT_EE < 0)
                                NTOTALCPFALLW += Math.Abs(TableTrxAW.AMT_EE);

                            if (ALLW_BO.Fund == "O")
                            {
                                CPFWAGE += TableTrxAW.AMT_EE;
                                CPFORDWAGE += TableTrxAW.AMT_EE;
                            }
                            else if (ALLW_BO.Fund == "A")
                            {
                                CPFAWWAGE += TableTrxAW.AMT_EE;
                                CPFWAGE += TableTrxAW.AMT_EE;
                            }
                            else if (TableTrxAW.AMT_EE > 0)
                                NONCPFWAGE += TableTrxAW.AMT_EE;

                            // Fund "N" together with the VOL flag counts toward NTSDFWAGE, on top
                            // of the fund branches above.
                            if ((ALLW_BO.Fund == "N") && (ALLW_BO.VOL == "T"))
                            {
                                NTSDFWAGE += TableTrxAW.AMT_EE;
                            }
                        }

                        if (ISNPL)
                        {
                            if (ALLW_BO.NPL == "T")
                            {
                                if (_IS_FIX_NPL == "T")
                                {
                                    if (TableTrxAW.OT_TYPE == "L")
                                        SubjectToNoPayLeave_L += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                    else
                                    {
                                        ALLOWANCESUBNPL += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                        if (CUSTOMIZE_COMPANY == "FLEX" && TableTrxAW.OT_TYPE == "")
                                            SubjectToNoPayLeave_L += TableTrxAW.AMT_EE;
                                    }

                                }
                                else
                                    ALLOWANCESUBNPL = Fixed.ProratedAmountSubjecToNPL; // according to new calculation
                            }
                            if (ALLW_BO.Is_SalaryComponent == "1")
                            {
                                if (IS_FIX_NPL != "T")
                                {
                                    if (TableTrxAW.OT_TYPE == "L")
                                        SalaryComponentLeave_L += TableTrxAW.AMT_EE;
                                    else
                                        SalaryComponentLeave += TableTrxAW.AMT_EE;
                                }
                                else
                                {
                                    if (TableTrxAW.OT_TYPE == "L")
                                        SalaryComponentLeave_L += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                    else
                                        SalaryComponentLeave += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO,TableTrxAW.AMT_EE);
                                }
                                
                            }

                        }

                        // Salary-component amounts go into three separate sets of totals, for NPL,
                        // OT and GRP. Each set uses the fixed amount only when its own fixed flag
                        // is "T".
                        if (ALLW_BO.Is_SalaryComponent == "1")
                        {
                            if (Is_Fix_OT != "T")
                            {
                                if (TableTrxAW.OT_TYPE == "L")
                                    SalaryComponentOverTime_L += TableTrxAW.AMT_EE;
                                else
                                    SalaryComponentOverTime += TableTrxAW.AMT_EE;
                            }
                            else
                            {
                                if (TableTrxAW.OT_TYPE == "L")
                                    SalaryComponentOverTime_L += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                else
                                    SalaryComponentOverTime += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                            }
                           
                        }

                        if (ALLW_BO.Is_SalaryComponent == "1")
                        {
                            if (IS_FIX_GRP != "T")
                            {
                                if (TableTrxAW.OT_TYPE == "L")
                                    SalaryComponentGrp_L += TableTrxAW.AMT_EE;
                                else
                                    SalaryComponentGrp += TableTrxAW.AMT_EE;
                            }
                            else
                            {
                                if (TableTrxAW.OT_TYPE == "L")
                                    SalaryComponentGrp_L += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                else
                                    SalaryComponentGrp += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                            }
                           
                        }


                        if (ALLW_BO.GRP == "T")
                        {
                            if (_IS_FIX_GRP == "T")
                            {
                                if (TableTrxAW.OT_TYPE == "L")
                                    SubJectToGrp_L += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                else
                                {
                                    ALLOWANCESUBGRP += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                    if (CUSTOMIZE_COMPANY == "FLEX" && TableTrxAW.OT_TYPE == "")
                                        SubJectToGrp_L += TableTrxAW.AMT_EE;

                                }
                            }
                            else
                                ALLOWANCESUBGRP += TableTrxAW.AMT_EE;

                        }
                    }

                    TableTrxAW.MoveNext();
                }
            }


            // Cycle "S" adds the mid-month fixed OT amount to the returned total. For other cycles
            // under "MIDMTH", the call runs only for its updates to the NPL and GRP totals, and
            // its return value is dropped.
            if (CYCLE == "S")
                total_allow_amt = total_allow_amt + GetMIDMonthNPL_AMOUNT("S");
            else if (CUSTOMID == "MIDMTH")
                GetMIDMonthNPL_AMOUNT("M");




            return total_allow_amt;
        }

        /// <summary>
        /// Loads the skills levy ceiling, percentage and minimum for PERIOD. PERIOD is expected in
        /// yyyymm form, and periods shorter than six characters leave the values untouched.
        /// </summary>
        protected void InitSDFValue()
        {
            string TYEAR = "1900";
            int Year = 1900, Month = 1;
            if (PERIOD.Length >= 6) {
                if (lib.isNumeric(PERIOD.Substring(0, 4), System.Globalization.NumberStyles.Integer)) {
                    try {
                        Year = System.Convert.ToInt32(PERIOD.Substring(0, 4));
                    } catch (Exception x) {
                        throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:7765). " + x.Message);
                    }
                } else
                    Year = 1900;

                if (lib.isNumeric(PERIOD.Substring(4, 2), System.Globalization.NumberStyles.Integer)) {
                    try {
                        Month = System.Convert.ToInt32(PERIOD.Substring(4, 2));
                    } catch (Exception x) {
                        throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:7777). " + x.Message);
                    }
                } else
                    Month = 1;

                if (PERIOD.Length >= 4)
                    TYEAR = PERIOD.Substring(0, 4);
                else
                    TYEAR = "1900";

                _SDF MySDF = new _SDF(CONNECTIONS, TRANSACTIONS);
                if (MySDF.LoadByKey(PERIOD.Trim())) {
                    MySDF.Rewind();
                    int lperiod;
                    try {
                        // PERIOD must be fully numeric here. A non-numeric PERIOD throws, even
                        // though the earlier substring checks fall back to 1900 and 1.
                        lperiod = System.Convert.ToInt32(PERIOD);
                    } catch (Exception x) {
                        throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:7795). " + x.Message);
                    }
                    // Before 200810 the levy values come from the row whose year range covers the
                    // period year. Each row that does not cover it adds one error.
                    if (lperiod < System.Convert.ToInt32("200810")) {
                        for (int I = 0; I < MySDF.RowCount; I++) {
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
                        // From 200810 onward the values come from the current row only. Any
                        // positive rate is then overridden by the fixed figures below.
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
        /// Rolls back one employee's pay records for PERIOD and CYCLE and restores the yearly
        /// contribution cap. It returns false if either stage fails, and the failure is logged.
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
                    // A transaction is opened only when this call owns it. When
                    // IsSkipTransactionInProcess is set, the caller's transaction is used and is
                    // left uncommitted.
                    if (IsSkipTransactionInProcess == false) {
                        if (TRANSACTIONS == null) {
                            TRANSACTIONS = CONNECTIONS.BeginTransaction(IsolationLevel.ReadUncommitted);
                        }
                    }

                    // All three loaders share one transaction so that the cap update and the clear
                    // commit or roll back together.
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

                    this.StoreProfileParams(dr);
                    _E_SETUP0 E_SETUP0 = new _E_SETUP0(CONNECTIONS, TRANSACTIONS);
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
                            if (MyCPFMax.LoadByKey(this.EMPCODE, this.PERIOD.Substring(0, 4))) {
                                MyCPFMax.Rewind();
                                // This period's ordinary and additional wages are subtracted from
                                // the year-to-date totals before the remaining cap is recomputed.
                                MyCPFMax.OWWAGE = MyCPFMax.OWWAGE - MyYTDEMP.CPFOWWAGE;
                                MyCPFMax.AWWAGE = MyCPFMax.AWWAGE - MyYTDEMP.CPFAWWAGE;

                                // A remaining cap is set only while the combined wages are
                                // non-negative and below the OWAW ceiling. Otherwise the cap is
                                // zero.
                                if (((MyCPFMax.AWWAGE + MyCPFMax.OWWAGE) < this.GetCPFParameter(this.PERIOD, "OWAW")) && ((MyCPFMax.AWWAGE + MyCPFMax.OWWAGE) >= 0)) {
                                    int lperiod;
                                    try {
                                        lperiod = System.Convert.ToInt32(PERIOD);
                                    } catch (Exception x) {
                                        throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:7906). " + x.Message);
                                    }
                                    // From 200401 the cap is the OWAW ceiling minus ordinary
                                    // wages. Before that, ordinary wages above the OW limit use a
                                    // percentage of those wages instead.
                                    if (lperiod >= System.Convert.ToInt32("200401")) {
                                        MyCPFMax.CPFMAX = this.GetCPFParameter(this.PERIOD, "OWAW") - MyCPFMax.OWWAGE;
                                    } else {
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
                        // The records are cleared only when the employee has header rows for this
                        // period. This step runs after the cap is saved, inside the same
                        // transaction.
                        this.Clear_AllTrx();
                    }

                    if (IsSkipTransactionInProcess == false)
                        TRANSACTIONS.Commit();
                } catch (Exception ex) {
                    Clear_Modify = false;
                    if (IsSkipTransactionInProcess == false) {
                        TRANSACTIONS.Rollback();
                    }
                    MESSAGELOG ML = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                    ML.LogThis(ex.Message, 0, "PAYROLLMAIN.CS", this.PERIOD, this.CYCLE, "SYSTEM-P_HTRX", "CLEAR");
                    ML = null;
                }
            }

            // This runs even when dr is null. Once no header rows remain for the period and cycle,
            // the cycle row itself is deleted.
            try {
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

        public string ACTUAL_FUND_LEVY
        {
            get { return _ACTUAL_FUND_LEVY; }
            set { _ACTUAL_FUND_LEVY = value; }
        }

        public string ComputeActualFundVol
        {
            get { return _ComputeActualFundVol; }
            set { _ComputeActualFundVol = value; }
        }

        /// <summary>
        /// Returns the employee's fixed allowance amount for the current period and allowance code.
        /// Employee allowance rows take priority over the service amount and the run-type fallback.
        /// </summary>
        protected double GetFixAllowEmp(string CALLOWCODE, int No, double NAMOUNT)
        {
            int BMonth, BYear, BDay;
            int EMonth, EYear;
            int NCURRENT, NMVP2000, NMVP9397;
            double NGFIXALLOWEMP = 0;
            EMPLOYEE MyEmp = new EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            // Service code and total service amount are refreshed from the employee record before
            // they are compared against the allowance code.
            if (MyEmp.LoadByKey(this.EMPCODE)) {
                this._SERVICE_CODE = MyEmp.SERVICE_CODE;
                this._TOTAL_SERVAMT = MyEmp.TOTAL_SERVAMT;
            }
            MyEmp = null;

            _PPARA_PR MyPPara = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);
            if (MyPPara.LoadByKey(CALLOWCODE.Trim(), this.PROFILECODE)) {
                _EMP_ALW MyAllw = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
                if (MyAllw.LoadByKey(No)) {
                    MyAllw.Rewind();
                    for (int I = 0; I < MyAllw.RowCount; I++) {
                        // Rows are expected in key order for this employee and allowance code. The
                        // first row for another employee or code ends the scan, and later rows are
                        // never examined.
                        if (MyAllw.EMP_NO.Trim() != this.EMPCODE.Trim()) {
                            break;
                        }
                        if (MyAllw.ALLOW_CODE.Trim() != CALLOWCODE.Trim()) {
                            break;
                        }
                        // Month indices are computed as year*12 + month, so two periods compare as
                        // plain integers; for example March 2024 gives 24291.
                        NMVP2000 = MyAllw.START_MTH + (MyAllw.START_YEAR * 12);
                        NMVP9397 = MyAllw.END_MTH + (MyAllw.END_YEAR * 12);
                        NCURRENT = this.NMONTH + (this.NYEAR * 12);

                        // A set effective date takes priority over the START/END month and year
                        // fields. Both month indices are rebuilt from EFFDATE and ENDDATE.
                        if (MyAllw.EFFDATE > DateTime.Parse("01/01/1900")) {
                            BYear = MyAllw.EFFDATE.Year;
                            BMonth = MyAllw.EFFDATE.Month;
                            BDay = MyAllw.EFFDATE.Day;
                            if (MyAllw.ENDDATE > DateTime.Parse("01/01/1900")) {
                                EYear = MyAllw.ENDDATE.Year;
                                EMonth = MyAllw.ENDDATE.Month;
                                BDay = MyAllw.ENDDATE.Day;
                            } else {
                                // A missing end date is treated as open-ended, running through
                                // December 2999.
                                EYear = 2999;
                                EMonth = 12;
                            }
                            NMVP2000 = (BYear * 12) + BMonth;
                            NMVP9397 = (EYear * 12) + EMonth;
                            // The range is inclusive at both ends, so the allowance applies in
                            // both its first and last month.
                            if ((NCURRENT >= NMVP2000) && (NCURRENT <= NMVP9397)) {
                                // Only rows whose IS_PCB is "A" supply the amount. The first
                                // matching row wins because the loop breaks as soon as it is
                                // found.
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
                            if ((NCURRENT >= NMVP2000) && (NCURRENT <= NMVP9397)) {
                                if (MyAllw.IS_PCB.Trim() == "A") {
                                    NGFIXALLOWEMP = MyAllw.AMT;
                                    break;
                                }
                            }
                        }
                        MyAllw.MoveNext();
                    }
                }
                // A zero result means no matching row was found, or the matching row carried a
                // zero amount. The service allowance or the passed amount is then used as a
                // fallback.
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
        /// Adds amounts from the period's other cycles, or from the employee's allowance master,
        /// into the NPL, GRP and salary-component totals. It returns the fixed amount that counts
        /// toward overtime. The test below uses the field CYCLE, not the CYCLE1 argument, and
        /// returns 0 in the monthly cycle.
        /// </summary>
        protected double GetMIDMonthNPL_AMOUNT(string CYCLE1)
        {

            if (CYCLE == "M")
                return 0.00;


            // This resets the "_L" totals built by getTotalAllowSubj_toOT. Whenever this method
            // runs after it, only the "_L" amounts found here remain.
            SubjectToNoPayLeave_L = 0;
            SubjectToOverTime_L = 0;
            SubJectToGrp_L = 0;
            double ABCDEF_AMT = 0;
            bool foundconifg = false;

            _P_DTRXAW TableTrxAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _ALLOWNCE TableAlw = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);

            // The rows are read as one block for this employee and period. The loop stops at the
            // first row for another employee or period, so it relies on the load returning those
            // rows first.
            if (TableTrxAW.LoadByKey(EMPCODE, PERIOD, TRIAL_RAN))
            {
                TableTrxAW.Rewind();
                for (int i = 0; i < TableTrxAW.RowCount; i++)
                {
                    if (TableTrxAW.EMPCODE.Trim() == EMPCODE)
                    {
                        if (TableTrxAW.PERIOD == PERIOD)
                        {
                            // Rows of the current cycle are passed over, because the caller has
                            // already counted them.
                            if (TableTrxAW.CYCLE == CYCLE)
                            { }
                            else
                            {
                                if (CUSTOMIZE_COMPANY == "FLEX")
                                {
                                    // For FLEX, the first row from another cycle stops the scan.
                                    // foundconifg then stays false, and the allowance master below
                                    // is used.
                                    break;
                                }
                                else
                                {
                                    // With CYCLE1 "M", only "M" rows are counted and only for NPL.
                                    // Otherwise "E" and "M" rows also feed the fixed OT and GRP
                                    // totals.
                                    if (CYCLE1 == "M")
                                    {
                                        if (TableTrxAW.CYCLE == "M")
                                        {
                                            foundconifg = true;
                                            if (TableAlw != null)
                                                if (TableAlw.RowCount > 0)
                                                    TableAlw.ClearDataSet();
                                            if (TableAlw.LoadByKey(TableTrxAW.PAYCODE, PERIOD.Substring(0, 4)))
                                            {
                                                if (TableAlw.IS_NPL == "T")
                                                {
                                                    ALLOWANCESUBNPL += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE); // Updated NPL Fixed - 21/07/2022
                                                }

                                            }


                                        }
                                    }
                                    else if (TableTrxAW.CYCLE == "E" || TableTrxAW.CYCLE == "M")
                                    {


                                        foundconifg = true;
                                        if (TableAlw != null)
                                            if (TableAlw.RowCount > 0)
                                                TableAlw.ClearDataSet();

                                        if (TableAlw.LoadByKey(TableTrxAW.PAYCODE, PERIOD.Substring(0, 4)))
                                        {

                                            if (TableAlw.IS_NPL == "T")
                                            {
                                                ALLOWANCESUBNPL += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE); // Updated NPL Fixed - 21/07/2022
                                            }
                                            if (TableAlw.IS_OT == "T" && Is_Fix_OT == "T")
                                            {

                                                ABCDEF_AMT += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                            }

                                            if (TableAlw.IS_GRP == "T" && _IS_FIX_GRP == "T")
                                            {

                                                // Only OT_TYPE "C" or blank rows count toward GRP
                                                // here.
                                                if (TableTrxAW.OT_TYPE == "C" || TableTrxAW.OT_TYPE == "") //Updated GRP FIXED
                                                {
                                                    ALLOWANCESUBGRP += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                                }


                                            }
                                        }

                                    }

                                }

                            }
                        }
                        else
                            break;

                        TableTrxAW.MoveNext();
                    }
                    else
                        break;
                }
            }

            // For a mid-month run, a BASIC transaction in any cycle other than "S" also counts as
            // having found the cycle setup, so the master fallback below is skipped.
            if ((CYCLE1 == "S" && !foundconifg) && CUSTOMIZE_COMPANY != "FLEX")
            {
                _P_HTRX TableTrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                if (TableTrx.LoadByKey(PERIOD, EMPCODE, TRIAL_RAN))
                {
                    TableTrx.Rewind();
                    for (int i = 0; i < TableTrx.RowCount; i++)
                    {
                        if (TableTrx.PAYCODE.Trim() == "BASIC" && TableTrx.CYCLE.Trim() != "S")
                        {
                            foundconifg = true;
                            break;
                        }
                        TableTrx.MoveNext();
                    }
                }
            }

            // When no other cycle's rows were found, the amounts are taken straight from the
            // employee's allowance master, at the full master AMT.
            if (!foundconifg)
            {
                List<string> lstCdesDup = new List<string>();
                int endYear, endMonth, endDay;
                int startYear, startMonth, startDay;
                int nRefYear;
                _EMP_ALW TableEmpAllowance = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
                // For FLEX, codes whose rows start at the period start are collected. The list is
                // filled only when more than one row was loaded.
                if(CUSTOMIZE_COMPANY == "FLEX" && TableEmpAllowance.LoadByKeyStartDate(EMPCODE, Com.PERIODSTARTDATE, IS_MULTI_CURRENCY=="MULTI"))
                {
                    DataSet DS = new DataSet(); DataTable AllowanceTable = new DataTable();
                    DS = TableEmpAllowance.GetDataSet;
                    if (DS != null && DS.Tables != null && DS.Tables.Count > 0)
                        AllowanceTable = DS.Tables[0];
                    if(AllowanceTable != null && AllowanceTable.Rows.Count >1)
                    {
                        foreach(DataRow r in AllowanceTable.Rows)
                        {
                            lstCdesDup.Add(r["ALLOW_CODE"].ToString().Trim());
                        }
                    }
                    TableEmpAllowance.ClearDataSet();
                }

                if (TableEmpAllowance.LoadByKey(EMPCODE, false))
                {
                    TableEmpAllowance.Rewind();
                    for (int i = 0; i < TableEmpAllowance.RowCount; i++)
                    {
                        // The scan stops at the first row for another employee, so it relies on
                        // this employee's rows coming first.
                        if (TableEmpAllowance.EMP_NO.Trim() != EMPCODE.Trim())
                        {
                            break;
                        }
                        if (TableAlw != null)
                            if (TableAlw.RowCount > 0)
                                TableAlw.ClearDataSet();
                        if (TableAlw.LoadByKey(TableEmpAllowance.ALLOW_CODE.Trim(), PERIOD.Substring(0, 4)))
                        {



                            string flag = "";

                            startYear = TableEmpAllowance.STARTDATE.Month + (TableEmpAllowance.STARTDATE.Year * 12);
                            endYear = TableEmpAllowance.ENDDATE.Month + (TableEmpAllowance.ENDDATE.Year * 12);
                            nRefYear = NMONTH + (NYEAR * 12);
                            
                            // The match uses Contains, so one code also matches any longer code
                            // that includes it. A code with two or more matches is flagged "L" if
                            // it ends before the period end, or "C" if it starts after the period
                            // start.
                            if(lstCdesDup != null && lstCdesDup.Count >1 && lstCdesDup.FindAll(match => match.Contains(TableEmpAllowance.ALLOW_CODE.Trim())).Count > 1)
                            {
                                if (TableEmpAllowance.ENDDATE.Year > 1900 && TableEmpAllowance.ENDDATE < Com.PERIODENDDATE)
                                    flag = "L";
                                else if (TableEmpAllowance.STARTDATE.Year > 1900 && TableEmpAllowance.STARTDATE > Com.PERIODSTARTDATE)
                                    flag = "C";



                            }

                            // When an effective date is set, the range starts at EFFDATE rather
                            // than STARTDATE. An unset end date becomes 2999-12, which leaves the
                            // range open.
                            if (TableEmpAllowance.EFFDATE > DateTime.Parse("01/01/1900"))
                            {
                               
                                startYear = TableEmpAllowance.EFFDATE.Year;
                                startMonth = TableEmpAllowance.EFFDATE.Month;
                                startDay = TableEmpAllowance.EFFDATE.Day;

                                if (TableEmpAllowance.ENDDATE > DateTime.Parse("01/01/1900"))
                                {
                                    endYear = TableEmpAllowance.ENDDATE.Year;
                                    endMonth = TableEmpAllowance.ENDDATE.Month;
                                    endDay = TableEmpAllowance.ENDDATE.Day;
                                }
                                else
                                {
                                    endYear = 2999;
                                    endMonth = 12;
                                }

                                startYear = (startYear * 12) + (startMonth);
                                endYear = (endYear * 12) + (endMonth);
                                nRefYear = (NMONTH + (NYEAR * 12));

                                if (nRefYear >= startYear && nRefYear <= endYear)
                                {
                                    // Only master rows with IS_PCB "A" contribute anything.
                                    if (TableEmpAllowance.IS_PCB.Trim() == "A")
                                    {
                                        if (TableAlw.IS_NPL == "T")
                                        {
                                            if (IS_FIX_NPL == "T")
                                            {
                                                // Rows flagged "L" go only to the "_L" totals. For
                                                // FLEX, unflagged rows go to both the main and the
                                                // "_L" totals.
                                                if (flag == "L")
                                                    SubjectToNoPayLeave_L += TableEmpAllowance.AMT;
                                                else
                                                {
                                                    ALLOWANCESUBNPL += TableEmpAllowance.AMT; // Updated NPL Fixed - 21/07/2022
                                                    if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                        SubjectToNoPayLeave_L += TableEmpAllowance.AMT;
                                                }
                                            }
                                            else
                                                ALLOWANCESUBNPL += TableEmpAllowance.AMT;
                                        }

                                        if (TableAlw.IS_OT == "T" && Is_Fix_OT == "T")
                                        {
                                            if (flag == "L")
                                                SubjectToOverTime_L += TableEmpAllowance.AMT;
                                            else
                                            {
                                                ABCDEF_AMT += TableEmpAllowance.AMT;
                                                if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                    SubjectToOverTime_L += TableEmpAllowance.AMT;
                                            }
                                        }

                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && Is_Fix_OT == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentOverTime_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentOverTime += TableEmpAllowance.AMT;
                                        }
                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && IS_FIX_GRP == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentGrp_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentGrp += TableEmpAllowance.AMT;
                                        }
                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && IS_FIX_NPL == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentLeave_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentLeave += TableEmpAllowance.AMT;
                                        }

                                        if (TableAlw.IS_GRP == "T" && _IS_FIX_GRP == "T")
                                        {
                                            if (flag == "L")
                                                SubJectToGrp_L += TableEmpAllowance.AMT;
                                            else
                                            {
                                                ALLOWANCESUBGRP += TableEmpAllowance.AMT;
                                                if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                    SubJectToGrp_L += TableEmpAllowance.AMT;
                                            }


                                        }
                                    }

                                }
                            }
                            else
                            {
                                // 22801 is 1900×12+1, the month index of the January 1900 "no
                                // date" value. A row with both dates unset, or both indexes at 0,
                                // applies to every period.
                                if (startYear == 22801 && endYear == 22801 ||
                                    startYear == 0 && endYear == 0)
                                {
                                    if (TableEmpAllowance.IS_PCB.Trim() == "A")
                                    {
                                        if (TableAlw.IS_NPL == "T")
                                        {
                                            if (IS_FIX_NPL == "T")
                                            {
                                                if (flag == "L")
                                                    SubjectToNoPayLeave_L += TableEmpAllowance.AMT;
                                                else
                                                {
                                                    ALLOWANCESUBNPL += TableEmpAllowance.AMT; // Updated NPL Fixed - 21/07/2022
                                                    if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                        SubjectToNoPayLeave_L += TableEmpAllowance.AMT;
                                                }

                                            }
                                            else
                                                ALLOWANCESUBNPL += TableEmpAllowance.AMT;
                                        }

                                        if (TableAlw.IS_OT == "T" && Is_Fix_OT == "T")
                                        {
                                            if (flag == "L")
                                                SubjectToOverTime_L += TableEmpAllowance.AMT;
                                            else
                                            {
                                                ABCDEF_AMT += TableEmpAllowance.AMT;
                                                if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                    SubjectToOverTime_L += TableEmpAllowance.AMT;
                                            }
                                        }

                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && Is_Fix_OT == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentOverTime_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentOverTime += TableEmpAllowance.AMT;
                                        }
                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && IS_FIX_GRP == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentGrp_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentGrp += TableEmpAllowance.AMT;
                                        }
                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && IS_FIX_NPL == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentLeave_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentLeave += TableEmpAllowance.AMT;
                                        }

                                        if (TableAlw.IS_GRP == "T" && _IS_FIX_GRP == "T")
                                        {
                                            if (flag == "L")
                                                SubJectToGrp_L += TableEmpAllowance.AMT;
                                            else
                                            {
                                                ALLOWANCESUBGRP += TableEmpAllowance.AMT; // Updated GRP FIXED - 21/07/2022
                                                if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                    SubJectToGrp_L += TableEmpAllowance.AMT;
                                            }

                                        }
                                    }
                                }
                                else if (nRefYear >= startYear && nRefYear <= endYear)
                                {
                                    if (TableEmpAllowance.IS_PCB.Trim() == "A")
                                    {
                                        if (TableAlw.IS_NPL == "T")
                                        {
                                            if (IS_FIX_NPL == "T")
                                            {
                                                if (flag == "L")
                                                    SubjectToNoPayLeave_L += TableEmpAllowance.AMT;
                                                else
                                                {
                                                    ALLOWANCESUBNPL += TableEmpAllowance.AMT; // Updated NPL Fixed - 21/07/2022
                                                    if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                        SubjectToNoPayLeave_L += TableEmpAllowance.AMT;
                                                }

                                            }
                                            else
                                                ALLOWANCESUBNPL += TableEmpAllowance.AMT;
                                        }


                                        if (TableAlw.IS_OT == "T" && Is_Fix_OT == "T")
                                        {

                                            if (flag == "L")
                                                SubjectToOverTime_L += TableEmpAllowance.AMT;
                                            else
                                            {
                                                ABCDEF_AMT += TableEmpAllowance.AMT;
                                                if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                    SubjectToOverTime_L += TableEmpAllowance.AMT;
                                            }

                                        }

                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && Is_Fix_OT == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentOverTime_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentOverTime += TableEmpAllowance.AMT;
                                        }
                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && IS_FIX_GRP == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentGrp_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentGrp += TableEmpAllowance.AMT;
                                        }
                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && IS_FIX_NPL == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentLeave_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentLeave += TableEmpAllowance.AMT;
                                        }

                                        if (TableAlw.IS_GRP == "T" && _IS_FIX_GRP == "T")
                                        {
                                            if (flag == "L")
                                                SubJectToGrp_L += TableEmpAllowance.AMT;
                                            else
                                            {
                                                ALLOWANCESUBGRP += TableEmpAllowance.AMT; // Updated GRP FIXED - 21/07/2022
                                                if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                    SubJectToGrp_L += TableEmpAllowance.AMT;
                                            }

                                        }

                                    }

                                }
                            }
                        }
                        TableEmpAllowance.MoveNext();
                    }
                }
            }

            return ABCDEF_AMT;
        }

        /// <summary>
        /// If "@$OTADJU" has a formula code for the period's year, the precomputed NOTADJUST is
        /// used and OTADJUSTMENT becomes 2. Otherwise the employee's own amount is used and
        /// OTADJUSTMENT becomes 1.
        /// </summary>
        protected double GetResult(double EMPAMT)
        {
            double result = 0.00;
            AllowanceDAL ALLW_DAL = new AllowanceDAL(); Allowance ALLW_BO = new Allowance();
            DbConnect DbConn = new DbConnect();

            DbConn.dbConn = CONNECTIONS;
            DbConn.dbTrans = TRANSACTIONS;
            ALLW_BO.Code = "@$OTADJU";
            // The first four characters of PERIOD are taken as the year. A PERIOD shorter than
            // four characters throws here.
            ALLW_BO.Period.Year = PERIOD.Substring(0, 4);
            bool findAllowance = false;

            findAllowance = ALLW_DAL.LoadFormulaCodeByCodeAndYear(ref ALLW_BO, DbConn);

            if (findAllowance && ALLW_BO.FormulaCode != "")
            {
                OTADJUSTMENT = 2;
                result = NOTADJUST;
            }
            else
            {
                OTADJUSTMENT = 1;
                result = EMPAMT;
            }

            return result;
        }

        private bool ISNPL = false;

        public bool IsSkipTransactionInProcess = false;

        private string Is_Fix_OT = "F";

        private double SalaryComponentGrp = 0;

        private double SalaryComponentGrp_L = 0;

        private double SalaryComponentLeave = 0;

        private double SalaryComponentLeave_L = 0;

        private double SalaryComponentOverTime = 0;

        private double SalaryComponentOverTime_L = 0;

        private double SubJectToGrp_L = 0;

        private double SubjectToNoPayLeave_L = 0;

        private double SubjectToOverTime_L = 0;

        public double TotalAllowRD { get; set; }

        private string _ALEncahsMethod = String.Empty;

        private string _ALEncashCode = String.Empty;

        private bool _CHECK_EXCLUDE_ZEROPAY = false;//Feature Request FR20151102-002_S

        private string _CUSTOMIZE_COMPANY = String.Empty;

        private string _IS_ADJ_BASIC = "F";

        /// <summary>
        /// Starts at 1 so that multiplying an amount by the rate leaves local-currency figures
        /// unchanged when no rate has been loaded.
        /// </summary>
        private double _NEXRATE_LOCAL = 1;

        /// <summary>
        /// A non-empty value skips the search for the next cycle, so the transfer runs against the
        /// given period and cycle.
        /// </summary>
        private string _TransferByPeriodAndCycle = string.Empty;//if not empty skip finding next cycle, 

        public double dGrossRateAllowance = 0;

        private string _ACTUAL_FUND_LEVY = string.Empty;

        private string _ComputeActualFundVol = "";

        public string IsTimesSolution = "0";

        public string ENCASH_EMP_NO
        {
            get { return _ENCASH_EMP_NO; }
            set { _ENCASH_EMP_NO = value; }
        }

        public int ENCASH_ID
        {
            get { return _ENCASH_ID; }
            set { _ENCASH_ID = value; }
        }

        private string _ENCASH_EMP_NO = String.Empty;

        private int _ENCASH_ID = 0;

        public DataTable BONUSTRX
        {
            get { return _BONUSTRX; }
            set { _BONUSTRX = value; }
        }

        public int NCUSTOM
        {
            get { return _NCUSTOM; }
            set { _NCUSTOM = value; }
        }

        public string SNPVP
        {
            get { return _SNPVP; }
            set { _SNPVP = value; }
        }

        public bool NEW_MODIFY_PAGE
        {
            get { return _NEW_MODIFY_PAGE; }
            set { _NEW_MODIFY_PAGE = value; }
        }

        private bool _NEW_MODIFY_PAGE = false;
    }
}
