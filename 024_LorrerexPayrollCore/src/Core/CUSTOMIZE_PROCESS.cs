/*
 * Applies two optional payroll customisations, each switched on by an EPAYROLL setup record. The
 * first books a negative nett wage as an employee allowance for the next month. The second puts
 * the employer CPF amount into an allowance pay code and restates the gross and nett wages. The
 * connection constructor loads both settings through GLOBAL_OBJ and ALLOWNCE, so a bad
 * negative-nett setup throws during construction. processLastMonthNegativeNettWage and
 * ProcessCpfAsAllowance do nothing unless their flag was set then, and every record object they
 * create shares the same connection and transaction.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    class CUSTOMIZE_PROCESS
    {
        /// <summary>
        /// Leaves the connection, transaction and setup objects null and both feature flags false,
        /// so the public methods return without any database work.
        /// </summary>
        public CUSTOMIZE_PROCESS() { }
        public CUSTOMIZE_PROCESS(IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
            :
            this()
        {
            this.CONNECTIONS = CONNECTIONS;
            this.TRANSACTIONS = TRANSACTIONS;
            this.GLOBAL_OBJ = new _E_SETUP0(CONNECTIONS, TRANSACTIONS);
            this.ALLOWNCE = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            // Must run after GLOBAL_OBJ and ALLOWNCE are created, since both initialisers load
            // through them.
            CUSTOMIZE_INITIALIZATION();
        }
        private IDbConnection CONNECTIONS { get; set; }
        public IDbTransaction TRANSACTIONS { get; set; }
        private _E_SETUP0 GLOBAL_OBJ { get; set; }
        private _ALLOWNCE ALLOWNCE { get; set; }

        #region Customize Negative Nett

        /// <summary>
        /// Set to true only by NegativeNettWageInitialization, and only after the deduction code
        /// was found as an allowance.
        /// </summary>
        private bool isRequireProcessNegativeNettWage { get; set; }
        private string NegativeNettWageDeductionCode { get; set; }

        #endregion

        #region Customize CPF As Allowance

        private bool isRequireProcessCpfAsAllowance { get; set; }
        private string CpfAsAllowanceCode { get; set; }

        #endregion

        /// <summary>
        /// Outputs of ProcessCpfAsAllowance. They are reset to 0 on each call and stay 0 whenever
        /// that method returns false.
        /// </summary>
        public double NETWAGE { get; set; }
        public double GROSSWAGE { get; set; }

        private void CUSTOMIZE_INITIALIZATION()
        {
            NegativeNettWageInitialization();
            CpfAsAllowanceInitialization();
        }

        #region Customize Negative Nett

        private void NegativeNettWageInitialization()
        {
            isRequireProcessNegativeNettWage = false;
            // Only a VALUE of exactly "1" after trimming turns the feature on. Any other value, or
            // a missing record, leaves it off.
            if (GLOBAL_OBJ.LoadByKey("EPAYROLL", "NEGATIVE_NETT"))
            {
                if (GLOBAL_OBJ.VALUE != null && GLOBAL_OBJ.VALUE.Trim() == "1")
                {
                    // The shared GLOBAL_OBJ is cleared before each new LoadByKey.
                    GLOBAL_OBJ.ClearDataSet();
                    if (GLOBAL_OBJ.LoadByKey("EPAYROLL", "DED_NETT_CODE"))
                    {
                        NegativeNettWageDeductionCode = GLOBAL_OBJ.VALUE;
                        GLOBAL_OBJ.ClearDataSet();
                    }

                    // An empty code throws here and aborts construction instead of disabling the
                    // feature.
                    if (NegativeNettWageDeductionCode == "")
                    {
                        throw new Exception("Deduction Code For Negative Nett Wage Not Assigned, Please Contact Support.");
                    }

                    // The code must load as an ALLOWNCE key, or construction throws.
                    if (!ALLOWNCE.LoadByKey(NegativeNettWageDeductionCode))
                    {
                        throw new Exception("Deduction Code For Negative Nett Wage Not Set In Allowance, Please Contact Support.");
                    }
                    ALLOWNCE.ClearDataSet();
                    isRequireProcessNegativeNettWage = true;
                }
            }
            GLOBAL_OBJ.ClearDataSet();
        }

        /// <summary>
        /// Reads the employee's NETT_WAGE header for the period with trial flag 'F'. If that amount
        /// is below zero, it is booked as an allowance starting the day after periodEndDate.
        /// </summary>
        public void processLastMonthNegativeNettWage(string period, DateTime periodEndDate, string cycle, string empcode, DateTime terminationDate)
        {
            if (isRequireProcessNegativeNettWage && NegativeNettWageDeductionCode != "")
            {
                // A termination date of 01/01/1900 skips the resignation check entirely.
                if (terminationDate != DateTime.Parse("01/01/1900"))
                {
                    // Nothing is carried forward for staff whose termination date falls on or
                    // before the period end.
                    if (ResignStaffSkip(period, periodEndDate, empcode, terminationDate))
                    {
                        return;
                    }
                }

                _P_HTRX P_HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                P_HTRX.LoadByKey(period, cycle, empcode, "NETT_WAGE", 'F');
                // A zero or positive nett wage leaves allowances untouched. A negative amount is
                // passed on with its sign.
                if (P_HTRX.AMT_EE < 0)
                {
                    processAmountIntoEmployeeAllowance(empcode, periodEndDate, cycle, NegativeNettWageDeductionCode, P_HTRX.AMT_EE);
                }
                P_HTRX.ClearDataSet();
            }
        }

        /// <summary>
        /// Monthly Pay = NIL
        /// </summary>
        private bool ResignStaffSkip(string period, DateTime periodEndDate, string empCode, DateTime terminationDate)
        {
            // The comparison is inclusive, so a termination on periodEndDate itself also skips.
            if (terminationDate <= periodEndDate)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Writes one allowance row for the month after the period. For a period ending 31 January,
        /// startDate is 1 February and endDate is the last day of February. An existing row with
        /// the same code and start date is reused, otherwise a new row is added, and a single Save
        /// persists either one.
        /// </summary>
        private void processAmountIntoEmployeeAllowance(string empcode, DateTime periodEndDate, string cycle, string allowCode, double amount)
        {
            bool IsAdd = true;
            DateTime startDate = periodEndDate.AddDays(1);
            DateTime endDate = new DateTime(startDate.Year, startDate.Month,
                                            DateTime.DaysInMonth(startDate.Year, startDate.Month));

            _EMP_ALW EMP_ALW = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            // Rows are loaded by employee and start date. The loop below still checks the code and
            // start date on each row before reusing one.
            EMP_ALW.LoadByKeyStartDate(empcode, startDate, false);
            if (EMP_ALW.RowCount >= 1)
            {
                EMP_ALW.Rewind();
                for (int i = 0; i < EMP_ALW.RowCount; i++)
                {
                    // Start dates are compared through their ToString text after trimming, and
                    // allowance codes are compared after trimming both sides.
                    if (EMP_ALW.ALLOW_CODE.Trim() == allowCode.Trim() && EMP_ALW.STARTDATE.ToString().Trim() == startDate.ToString().Trim())
                    {
                        IsAdd = false;
                        break;
                    }
                    EMP_ALW.MoveNext();
                }
            }

            if (IsAdd)
            {
                // A new row is a one-off entry: one repayment, paid monthly, in SGD, with the
                // description marking it as auto-inserted.
                EMP_ALW.AddNew();
                EMP_ALW.EMP_NO = empcode;
                EMP_ALW.ALLOW_CODE = allowCode.Trim();
                EMP_ALW.STARTDATE = startDate;
                EMP_ALW.EFFDATE = startDate;
                EMP_ALW.ENDDATE = endDate;
                EMP_ALW.REPAYMENT_TIMES = 1;
                EMP_ALW.IS_PAY_MONTHLY = "T";
                EMP_ALW.DESCRIPTION = "Negative Nett Wage Auto Insert";
                EMP_ALW.CURR_CODE = "SGD";
                EMP_ALW.IS_PCB = "A";
                EMP_ALW.EA_IRA = 0;

                EMP_ALW.IS_FUND = EMP_ALW.IS_FUND;
                EMP_ALW.IS_VOL = EMP_ALW.IS_VOL;
                EMP_ALW.IS_SOCSO = EMP_ALW.IS_SOCSO;
                EMP_ALW.IS_OT = EMP_ALW.IS_OT;
                EMP_ALW.IS_TAX = EMP_ALW.IS_TAX;
                EMP_ALW.IS_RECURRING = EMP_ALW.IS_RECURRING;
                EMP_ALW.IS_PCB_FREQUENCY = EMP_ALW.IS_PCB_FREQUENCY;
                EMP_ALW.IS_NSP = EMP_ALW.IS_NSP;
                EMP_ALW.IS_GRP = EMP_ALW.IS_GRP;
                EMP_ALW.IS_NPL = EMP_ALW.IS_NPL;
                EMP_ALW.IS_ANL = EMP_ALW.IS_ANL;
                EMP_ALW.IS_SICK = EMP_ALW.IS_SICK;
                EMP_ALW.IS_ABSENT = EMP_ALW.IS_ABSENT;
                EMP_ALW.START_MTH = EMP_ALW.START_MTH;
                EMP_ALW.END_MTH = EMP_ALW.END_MTH;
                EMP_ALW.START_YEAR = EMP_ALW.START_YEAR;
                EMP_ALW.END_YEAR = EMP_ALW.END_YEAR;
                EMP_ALW.INCREMENTAL = EMP_ALW.END_YEAR;
            }
            else
            {
                EMP_ALW.ALLOWANCEID = EMP_ALW.ALLOWANCEID;
                EMP_ALW.EMP_NO = EMP_ALW.EMP_NO;
                EMP_ALW.ALLOW_CODE = EMP_ALW.ALLOW_CODE;
                EMP_ALW.STARTDATE = EMP_ALW.STARTDATE;
                EMP_ALW.EFFDATE = EMP_ALW.EFFDATE;
                EMP_ALW.ENDDATE = EMP_ALW.ENDDATE;
                EMP_ALW.IS_PAY_MONTHLY = EMP_ALW.IS_PAY_MONTHLY;
                EMP_ALW.REPAYMENT_TIMES = EMP_ALW.REPAYMENT_TIMES;
                EMP_ALW.DESCRIPTION = EMP_ALW.DESCRIPTION;
                EMP_ALW.CURR_CODE = EMP_ALW.CURR_CODE;
                EMP_ALW.IS_PCB = EMP_ALW.IS_PCB;
                EMP_ALW.EA_IRA = EMP_ALW.EA_IRA;
                EMP_ALW.IS_FUND = EMP_ALW.IS_FUND;
                EMP_ALW.IS_VOL = EMP_ALW.IS_VOL;
                EMP_ALW.IS_SOCSO = EMP_ALW.IS_SOCSO;
                EMP_ALW.IS_OT = EMP_ALW.IS_OT;
                EMP_ALW.IS_TAX = EMP_ALW.IS_TAX;
                EMP_ALW.IS_RECURRING = EMP_ALW.IS_RECURRING;
                EMP_ALW.IS_PCB_FREQUENCY = EMP_ALW.IS_PCB_FREQUENCY;
                EMP_ALW.IS_NSP = EMP_ALW.IS_NSP;
                EMP_ALW.IS_GRP = EMP_ALW.IS_GRP;
                EMP_ALW.REPAYMENT_TIMES = EMP_ALW.REPAYMENT_TIMES;
                EMP_ALW.IS_NPL = EMP_ALW.IS_NPL;
                EMP_ALW.IS_ANL = EMP_ALW.IS_ANL;
                EMP_ALW.IS_SICK = EMP_ALW.IS_SICK;
                EMP_ALW.IS_ABSENT = EMP_ALW.IS_ABSENT;
                EMP_ALW.START_MTH = EMP_ALW.START_MTH;
                EMP_ALW.END_MTH = EMP_ALW.END_MTH;
                EMP_ALW.START_YEAR = EMP_ALW.START_YEAR;
                EMP_ALW.END_YEAR = EMP_ALW.END_YEAR;
                EMP_ALW.INCREMENTAL = EMP_ALW.INCREMENTAL;
            }
            // AMT and TAMT are set for both new and reused rows, so a rerun for the same period
            // replaces the earlier amount instead of adding another row.
            EMP_ALW.AMT = amount;
            EMP_ALW.TAMT = amount;
            EMP_ALW.Save();

            EMP_ALW.ClearDataSet();
        }
        #endregion

        #region Customize CPF As Allowance
        private void CpfAsAllowanceInitialization()
        {
            isRequireProcessCpfAsAllowance = false;
            if (GLOBAL_OBJ.LoadByKey("EPAYROLL", "cpf_as_allowance_code"))
            {
                // Any VALUE other than empty or "0" is taken, trimmed, as the pay code.
                if (GLOBAL_OBJ.VALUE != null && GLOBAL_OBJ.VALUE.Trim() != "0" && GLOBAL_OBJ.VALUE.Trim() != "")
                {
                    isRequireProcessCpfAsAllowance = true;
                    CpfAsAllowanceCode = GLOBAL_OBJ.VALUE.Trim();
                    GLOBAL_OBJ.ClearDataSet();
                }
            }
            GLOBAL_OBJ.ClearDataSet();
        }
        /// <summary>
        /// Replaces the AW detail row for CpfAsAllowanceCode with the employer CPF amount and
        /// restates the CPFEMP, TOTAL_CPF, GROSS_WAGE and NETT_WAGE headers through
        /// Com.UpdateWages. TRAIL_RAN is the key flag for loading rows, and TRAIL_RUN is what goes
        /// to UpdateWages. It returns false without writing when the feature is off or the detail
        /// or CPFEMP row is missing. A missing TOTAL_CPF, GROSS_WAGE or NETT_WAGE row throws after
        /// the earlier writes have already been made.
        /// </summary>
        public bool ProcessCpfAsAllowance(COMPUTATIONS Com, string EMPCODE,
                                    string PERIOD,
                                    string CYCLE,
                                    char TRAIL_RAN,
                                    bool TRAIL_RUN)
        {
            // Reset first so callers see 0 for both outputs whenever false is returned.
            NETWAGE = 0;
            GROSSWAGE = 0;
            if (isRequireProcessCpfAsAllowance)
            {
                double CPFEMPEE = 0;
                double CPFEMPER = 0;
                double PAYCODEAMT = 0;

                _P_DTRXAW P_DTRXAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                if (!P_DTRXAW.LoadByKey(PERIOD, CYCLE, EMPCODE, CpfAsAllowanceCode, TRAIL_RAN))
                {
                    P_DTRXAW.ClearDataSet();
                    return false;
                }
                else
                {
                    // PAYCODEAMT keeps the amount the row held before this run, so it can be
                    // backed out of gross and nett below.
                    PAYCODEAMT = P_DTRXAW.AMT_EE;
                    _P_HTRX P_HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);

                    if (!P_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPFEMP", TRAIL_RAN))
                    {
                        P_HTRX.ClearDataSet();
                        return false;
                    }
                    else
                    {
                        // Both CPF figures are read before any update, so every later formula uses
                        // the values from before this run.
                        CPFEMPEE = P_HTRX.AMT_EE;
                        CPFEMPER = P_HTRX.AMT_ER;

                        P_DTRXAW.PERIOD = PERIOD;
                        P_DTRXAW.CYCLE = CYCLE;
                        P_DTRXAW.EMPCODE = EMPCODE;
                        P_DTRXAW.NO = P_DTRXAW.NO;
                        P_DTRXAW.PAYCODE = P_DTRXAW.PAYCODE;
                        P_DTRXAW.RATE = P_DTRXAW.RATE;
                        P_DTRXAW.FREQUENCY = P_DTRXAW.FREQUENCY;
                        P_DTRXAW.ID = P_DTRXAW.ID;
                        P_DTRXAW.DESCR = P_DTRXAW.DESCR;
                        P_DTRXAW.COMPANY = P_DTRXAW.COMPANY;
                        P_DTRXAW.DEPARTMENT = P_DTRXAW.DEPARTMENT;
                        P_DTRXAW.CATEGORY = P_DTRXAW.CATEGORY;
                        P_DTRXAW.COSTCENTER = P_DTRXAW.COSTCENTER;
                        P_DTRXAW.FCURR_CODE = P_DTRXAW.FCURR_CODE;
                        P_DTRXAW.BATCH_GROUP = P_DTRXAW.BATCH_GROUP;
                        P_DTRXAW.TRIAL_RUN = P_DTRXAW.TRIAL_RUN;
                        P_DTRXAW.EXCHANGE_RATE = P_DTRXAW.EXCHANGE_RATE;
                        P_DTRXAW.FCURR_CODE = P_DTRXAW.FCURR_CODE;
                        P_DTRXAW.SCURR_CODE = P_DTRXAW.SCURR_CODE;
                        P_DTRXAW.OT_TYPE = P_DTRXAW.OT_TYPE;
                        P_DTRXAW.CPFREFERENCE = P_DTRXAW.CPFREFERENCE;
                        P_DTRXAW.SPLIT_AMT = P_DTRXAW.SPLIT_AMT;
                        // The employer CPF amount goes into all three amount columns of the detail
                        // row, replacing its previous amount.
                        P_DTRXAW.AMT_EE = CPFEMPER;
                        P_DTRXAW.FAMOUNT_EE = CPFEMPER;
                        P_DTRXAW.CV_AMT_EE = CPFEMPER;
                        P_DTRXAW.Save(10);
                        P_DTRXAW.ClearDataSet();

                        // Called with amount arguments of 0. The header's NO, department, cost
                        // centre, category, company, CPF reference and batch group are passed back
                        // from the loaded row.
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPFEMP", P_HTRX.NO, 0, 0, P_HTRX.DEPARTMENT, P_HTRX.COSTCENTER, P_HTRX.CATEGORY, P_HTRX.COMPANY, P_HTRX.CPFREFERENCE,
                                        string.Empty, string.Empty, string.Empty, 0, -1, -1, 0, -1, string.Empty, string.Empty, -1, -1, -1, -1, -1, -1, -1, -1, -1, TRAIL_RUN, P_HTRX.BATCH_GROUP);
                        P_HTRX.ClearDataSet();

                        if (!P_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "TOTAL_CPF", TRAIL_RAN))
                        {
                            P_HTRX.ClearDataSet();
                            throw new Exception("TOTAL_CPF missing unexpectedly");
                        }

                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "TOTAL_CPF", P_HTRX.NO, 0, 0, P_HTRX.DEPARTMENT, P_HTRX.COSTCENTER, P_HTRX.CATEGORY, P_HTRX.COMPANY, P_HTRX.CPFREFERENCE,
                                        string.Empty, string.Empty, string.Empty, 0, -1, -1, 0, -1, string.Empty, string.Empty, -1, -1, -1, -1, -1, -1, -1, -1, -1, TRAIL_RUN, P_HTRX.BATCH_GROUP);
                        P_HTRX.ClearDataSet();

                        if (!P_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "GROSS_WAGE", TRAIL_RAN))
                        {
                            P_HTRX.ClearDataSet();
                            throw new Exception("Gross Wage missing unexpectedly");
                        }
                        // Gross adds the employer CPF and backs out the pay code's previous
                        // amount. For example, gross 3000, CPFEMPER 510 and PAYCODEAMT 0 give
                        // 3510.
                        GROSSWAGE = P_HTRX.AMT_EE + CPFEMPER - PAYCODEAMT;
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "GROSS_WAGE", P_HTRX.NO, GROSSWAGE, 0, P_HTRX.DEPARTMENT, P_HTRX.COSTCENTER, P_HTRX.CATEGORY, P_HTRX.COMPANY, P_HTRX.CPFREFERENCE,
                                        string.Empty, string.Empty, string.Empty, 0, -1, -1, 0, -1, string.Empty, string.Empty, -1, -1, -1, -1, -1, -1, -1, -1, -1, TRAIL_RUN, P_HTRX.BATCH_GROUP);
                        P_HTRX.ClearDataSet();

                        if (!P_HTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "NETT_WAGE", TRAIL_RAN))
                        {
                            P_HTRX.ClearDataSet();
                            throw new Exception("Nett Wage missing unexpectedly");
                        }
                        // Nett also subtracts the employee CPF. For example, nett 2400, CPFEMPEE
                        // 600, CPFEMPER 510 and PAYCODEAMT 0 give 2310.
                        NETWAGE = P_HTRX.AMT_EE - CPFEMPEE + CPFEMPER - PAYCODEAMT;
                        Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "NETT_WAGE", P_HTRX.NO, NETWAGE, 0, P_HTRX.DEPARTMENT, P_HTRX.COSTCENTER, P_HTRX.CATEGORY, P_HTRX.COMPANY, P_HTRX.CPFREFERENCE,
                                        string.Empty, string.Empty, string.Empty, 0, -1, -1, 0, -1, string.Empty, string.Empty, -1, -1, -1, -1, -1, -1, -1, -1, -1, TRAIL_RUN, P_HTRX.BATCH_GROUP);
                        P_HTRX.ClearDataSet();

                        P_HTRX = null;
                        P_DTRXAW = null;

                        return true;
                    }
                }
            }
            return false;
        }
        #endregion


    }
}
