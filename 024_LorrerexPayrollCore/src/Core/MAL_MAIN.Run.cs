using System;
using System.Data;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// The per-employee run of the Malaysian engine, which its callers (019 process pages) start as
    /// they start the Singapore one: Process(row) per employee, ProcessBonus(row) for bonus runs,
    /// CheckTerm for the employee's status. Written from the same steps of PAYROLL_MAIN
    /// (Process, EntryPoint2, DoPayroll, GeneratePayTransaction) with the Malaysian stages in
    /// place of the Singapore ones: MAL_BASICSALARY for the basic pay and MAL_EPF for EPF, SOCSO,
    /// EIS, HRD, the totals and the bank and year-to-date rows, MAL_EPF handing the EPF relief to
    /// MAL_PCB and, with PCB by formula, working out the monthly tax deduction (MAL_EMP_PCB_HISTORY).
    /// </summary>
    public partial class MAL_MAIN
    {
        /// <summary>
        /// Loads one employee by code and runs the calculation. A "S" cycle switches cType to
        /// "SPECIAL" unless the run is a bonus run.
        /// </summary>
        public void Process(string EMPCODE)
        {
            LibObj = new Library();
            cType = cType ?? "";
            if (this.CYCLE.Trim() == "S" && cType != "BONUS" && cType != "BONUSTRIAL")
                cType = "SPECIAL";
            this.EMPCODE = EMPCODE.Trim();

            _EMPLOYEE oEMP = new _EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            DataTable dtEmployee = new DataTable();
            if (oEMP.LoadByKey(this.EMPCODE))
                dtEmployee = oEMP.GetDataSet.Tables[0].Copy();
            oEMP = null;

            // Rows[0] throws when no employee matches EMPCODE, as in the Singapore engine.
            EntryPoint2(dtEmployee.Rows[0]);
        }

        /// <summary>
        /// The page's employee row: a narrow row (ten columns or fewer) is reloaded by employee
        /// code; a full EMPLOYEE row is used as it stands. cType is reset to "" for a normal run.
        /// </summary>
        public bool Process(DataRow dr)
        {
            return Process(dr, "");
        }

        /// <summary>
        /// Same as Process(DataRow), with the caller's run type kept in cType.
        /// </summary>
        public bool Process(DataRow dr, string CTYPE)
        {
            bool Result = true;
            LibObj = new Library();
            cType = CTYPE ?? "";
            this.EMPCODE = dr["EMP_NO"].ToString().Trim();
            if (dr.Table.Columns.Count <= 10)
                Process(EMPCODE);
            else
                Result = EntryPoint2(dr);
            return Result;
        }

        /// <summary>
        /// Bonus run for one employee.
        /// </summary>
        public void ProcessBonus(string EMPCODE)
        {
            ProcessType = "0";
            cType = "BONUS";
            Process(EMPCODE.Trim());
        }

        /// <summary>
        /// Bonus run for the page's employee row.
        /// </summary>
        public void ProcessBonus(DataRow dr)
        {
            ProcessBonus(dr["EMP_NO"].ToString());
        }

        /// <summary>
        /// The employee's status in the period ("AC" active, "NE" new, "RE" resigned, ...), as the
        /// computations read it from the hire and termination dates.
        /// </summary>
        public string CheckTerm(string EMPCODE)
        {
            ComObj = new COMPUTATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);
            return ComObj.GetEmployeeStatus();
        }

        /// <summary>
        /// One employee through the stages inside a transaction of its own (or the caller's, when
        /// the engine was given one). Returns false when the calculation throws; the employee's
        /// work is then rolled back and the error is added to ErrorMessages and rethrown.
        /// </summary>
        public bool EntryPoint2(DataRow dataRow)
        {
            bool IsSuccess = true;
            timeExecutionStart = DateTime.Now;
            if (LibObj == null) LibObj = new Library();
            if (ErrorMessages == null) ErrorMessages = new System.Collections.Generic.List<string>();
            cType = cType ?? "";
            EMPCODE = dataRow["EMP_NO"] != null ? dataRow["EMP_NO"].ToString().Trim() : "";

            bool bOwnTransaction = TRANSACTIONS == null;
            if (bOwnTransaction)
                TRANSACTIONS = CONNECTIONS.BeginTransaction(IsolationLevel.ReadUncommitted);
            try
            {
                timeInitializationStart = DateTime.Now;
                StoreEmployee();
                timeInitializationEnd = DateTime.Now;
                timeTotalInitialization = timeTotalInitialization + (timeInitializationEnd - timeInitializationStart);

                // An employee outside the period (terminated before it, hired after it) is skipped.
                if (EmpStatus == "NO" || EmpStatus == "TM")
                {
                    sEmpStatus = "Employee Code[" + EMPCODE + "] - Skipped ";
                }
                else if (ProcessType == "3" && PayTrxGeneratedB4)
                {
                    // Option 3 keeps the pay of employees already processed.
                    sEmpStatus = "Employee Code[" + EMPCODE + "] - Skipped ";
                }
                else
                {
                    ProcessedEmployees++;
                    sEmpStatus = "Employee Code[" + EMPCODE + "] - Processed ";
                    DoPayroll();
                }
                if (bOwnTransaction)
                {
                    if (ReCalc && !NEW_MODIFY_PAGE) TRANSACTIONS.Rollback();
                    else TRANSACTIONS.Commit();
                }
            }
            catch (Exception ex)
            {
                IsSuccess = false;
                ErrorCount++;
                ErrorMessages.Add("EMPLOYEE# " + EMPCODE + " " + ex.Message);
                if (bOwnTransaction)
                {
                    TRANSACTIONS.Rollback();
                    TRANSACTIONS = null;
                }
                // The pages' error report lists the run's message log entries.
                BusinessLogic.MESSAGELOG LOG = new BusinessLogic.MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                LOG.LogThis(ex.Message + " EMP_NO: " + EMPCODE, 0, "MAL_MAIN.CS", PERIOD, CYCLE, "SYSTEM-P_HTRX", "PROCESS");
                LOG = null;
                throw;
            }
            finally
            {
                if (bOwnTransaction) TRANSACTIONS = null;
                timeExecutionEnd = DateTime.Now;
                timeTotalExecutionTime = timeTotalExecutionTime + (timeExecutionEnd - timeExecutionStart);
            }
            return IsSuccess;
        }

        /// <summary>
        /// Reads the employee, the Malaysian statutory settings (EMP_PAYITEM_MY) and the period's
        /// dates; the computations give the period dates and the employee's status.
        /// </summary>
        protected void StoreEmployee()
        {
            _EMPLOYEE oEMP = new _EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            if (!oEMP.LoadByKey(EMPCODE))
                throw new Exception("Employee " + EMPCODE + " not found.");
            EMP_NAME = oEMP.EMP_NAME;
            DOB = oEMP.DOB;
            Hired_Date = oEMP.HIRED_DATE;
            Termination_Date = oEMP.TERMINATION_DATE;
            PR_Approve_Date = oEMP.PR_APPROVE_DATE;
            DateTime.TryParse(oEMP.RETIRE_AGE_DATE, out _RETIRE_AGE_DATE);
            Fund_Levy = oEMP.FUND_LEVY.Trim();
            Fund_Class = oEMP.FUND_CLASS.Trim();
            Volntry_Desc = oEMP.VOLNTRY_DESC.Trim();
            FCurr_Code = oEMP.FCURR_CODE.Trim();
            CompanyCode = oEMP.COMPANYCODE.Trim();
            Company = CompanyCode;
            EMPLOYER_CPF_REF = oEMP.EMPLOYER_CPF_REF.Trim();
            Is_Semi_Mth = oEMP.IS_SEMI_MTH.Trim();
            Pay_Group = oEMP.PAY_GROUP.Trim();
            Pay_Type = oEMP.PAY_TYPE.Trim();
            string sPayType = Pay_Type.ToUpper();
            IsDailyStaff = sPayType.Length > 0 && sPayType.Substring(0, 1) == "D";
            IsHourlyStaff = sPayType.Length > 0 && sPayType.Substring(0, 1) == "H";
            IsMonthlyStaff = !IsDailyStaff && !IsHourlyStaff;
            IsSemiMonthlyStaff = Is_Semi_Mth == "T";
            oEMP = null;

            _MY_EMP_PAYITEM oPayItem = new _MY_EMP_PAYITEM(CONNECTIONS, TRANSACTIONS);
            if (oPayItem.LoadByKey(EMPCODE))
            {
                EPF_CLASS = oPayItem.EPF_CLASS.Trim();
                SOCSO_CLASS = oPayItem.SOCSO_CLASS;
                EIS_CLASS = oPayItem.EIS_CLASS;
                IS_MID_DEDUCT_EPF = oPayItem.IS_MID_DEDUCT_EPF.Trim();
                IS_MID_DEDUCT_SOCSO = oPayItem.IS_MID_DEDUCT_SOCSO.Trim();
                IS_MID_DEDUCT_EIS = oPayItem.IS_MID_DEDUCT_EIS.Trim();
                EPF_VOLNTRY_DESC = oPayItem.EPF_VOLNTRY_DESC.Trim();
                EPF_VOLNTRY_EE_PREC = oPayItem.EPF_VOLNTRY_EE_PREC;
                EPF_VOLNTRY_ER_PREC = oPayItem.EPF_VOLNTRY_ER_PREC;
                IS_HRD = oPayItem.IS_HRD.Trim();
            }
            else
                throw new Exception("EPF/SOCSO setting of employee " + EMPCODE + " not found.");
            oPayItem = null;

            // The company's profile ("DEFAULT" when it has none), its PCB method (the statutory setup page's "PCB by formula")
            // and its proration of a hire or termination inside the period (the system setting page's), which the
            // computations and the basic step read.
            _PAYPARA1 oPara = new _PAYPARA1(CONNECTIONS, TRANSACTIONS);
            bool hasProfile = oPara.LoadByKeyProfile(Country, CompanyCode);
            ProfileCode = hasProfile ? oPara.PROFILECODE.Trim() : "DEFAULT";
            _PCB_BY_FORMULA = hasProfile ? oPara.PCB_BY_FORMULA.Trim() : "";
            Is_Hire_Trmt_Prorate = hasProfile ? oPara.IS_HIRE_TRMT_PRORATE.Trim() : "";
            Hire_Terminate_Prorate = hasProfile ? oPara.HIRE_TERMINATE_PRORATE.Trim() : "";
            Hire_Trmt_FlatDay = hasProfile ? oPara.HIRE_TRMT_FLATDAY : 0;
            Subject_NPL = hasProfile ? oPara.SUBJECT_NPL.Trim() : "";
            oPara = null;

            ComObj = new COMPUTATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);
            ComObj.HIRE_TERMINATE_PRORATE = Hire_Terminate_Prorate;
            PeriodStartDate = ComObj.PERIODSTARTDATE;
            PeriodMidDate = ComObj.PERIODMIDDATE;
            PeriodEndDate = ComObj.PERIODENDDATE;
            LastPeriod = ComObj.GetLastPeriod(PERIOD);
            EmpStatus = ComObj.GetEmployeeStatus();
            Age = LibObj.CalcAge(DOB, PERIOD);

            _P_HTRX oHTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            PayTrxGeneratedB4 = oHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN);
            oHTRX = null;
        }

        /// <summary>
        /// The stages for one employee: option 2 clears what an earlier run wrote, the basic pay is
        /// written, then the EPF stage works out the statutory contributions and the totals on it.
        /// </summary>
        protected void DoPayroll()
        {
            if (ProcessType == "2" && PayTrxGeneratedB4)
                ClearPayTransaction();

            // Section 1. Basic salary
            timeBasicStart = DateTime.Now;
            BasicSalaryObj = new MAL_BASICSALARY(EMPCODE, PERIOD, CYCLE, CONNECTIONS, TRANSACTIONS);
            BasicSalaryObj.ComObj = ComObj;
            BasicSalaryObj.LibObj = LibObj;
            BasicSalaryObj.COUNTRY = Country;
            BasicSalaryObj.BATCH_GROUP = BATCH_GROUP;
            BasicSalaryObj.TRIAL_RUN = TRIAL_RUN;
            BasicSalaryObj.SCRIPT_RUN = SCRIPT_RUN;
            BasicSalaryObj.RELOADBASIC = ReloadBasic;
            BasicSalaryObj.PROCESSTYPE = ProcessType;
            BasicSalaryObj.IS_ADJ_BASIC = IS_ADJ_BASIC;
            BasicSalaryObj.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
            BasicSalaryObj.DOB = DOB;
            BasicSalaryObj.Hired_Date = Hired_Date;
            BasicSalaryObj.Termination_Date = Termination_Date;
            BasicSalaryObj.PeriodStartDate = PeriodStartDate;
            BasicSalaryObj.PeriodMidDate = PeriodMidDate;
            BasicSalaryObj.PeriodEndDate = PeriodEndDate;
            BasicSalaryObj.IsMonthlyStaff = IsMonthlyStaff;
            BasicSalaryObj.IsDailyStaff = IsDailyStaff;
            BasicSalaryObj.IsHourlyStaff = IsHourlyStaff;
            BasicSalaryObj.IsSemiMonthlyStaff = IsSemiMonthlyStaff;
            BasicSalaryObj.Pay_Group = Pay_Group;
            BasicSalaryObj.Pay_Type = Pay_Type;
            BasicSalaryObj.FCurr_Code = FCurr_Code;
            BasicSalaryObj.CompanyCode = CompanyCode;
            BasicSalaryObj.Company = Company;
            BasicSalaryObj.ProfileCode = ProfileCode;
            BasicSalaryObj.Is_Hire_Trmt_Prorate = Is_Hire_Trmt_Prorate;
            BasicSalaryObj.Hire_Terminate_Prorate = Hire_Terminate_Prorate;
            BasicSalaryObj.Hire_Trmt_FlatDay = Hire_Trmt_FlatDay;
            BasicSalaryObj.Subject_NPL = Subject_NPL;

            OriginalBaseSalary = BasicSalaryObj.GetBasicSalaryFromCareer("NEW");
            BasePreviousSalary = BasicSalaryObj.GetBasicSalaryFromCareer("LAST");
            BaseSalary = OriginalBaseSalary;
            BasicSalaryObj.BaseSalary = BaseSalary;
            BasicSalaryObj.BasePreviousSalary = BasePreviousSalary;
            BasicSalaryObj.GeneratePayTransaction(cType, EmpStatus);
            ModifyBaseSalary = BasicSalaryObj.ModifyBaseSalary;
            DepartmentCode = BasicSalaryObj.DepartmentCode;
            CostCenterCode = BasicSalaryObj.CostCenterCode;
            CategoryCode = BasicSalaryObj.CategoryCode;
            timeBasicEnd = DateTime.Now;
            timeTotalBasic = timeTotalBasic + (timeBasicEnd - timeBasicStart);

            // Section 2. EPF, SOCSO, EIS, HRD and the monthly tax deduction (its EPF relief, by formula its PCB)
            timeCPFStart = DateTime.Now;
            PCB_MyObj = new MAL_PCB();
            CPFObj = new MAL_EPF(PERIOD, CYCLE, EMPCODE, CONNECTIONS, TRANSACTIONS);
            CPFObj.PCB_MyObj = PCB_MyObj;
            CPFObj.ComObj = ComObj;
            CPFObj.LibObj = LibObj;
            CPFObj.BATCH_GROUP = BATCH_GROUP;
            CPFObj.TRIAL_RUN = TRIAL_RUN;
            CPFObj.SCRIPT_RUN = SCRIPT_RUN;
            CPFObj.RELOADBASIC = ReloadBasic;
            CPFObj.RECALC = ReCalc;
            CPFObj.IS_ADJ_BASIC = IS_ADJ_BASIC;
            CPFObj.IS_CHG_FUND = IS_CHG_FUND;
            CPFObj.EMPLOYER_CPF_REF = EMPLOYER_CPF_REF;
            CPFObj.EmpName = EMP_NAME;
            CPFObj.EmpStatus = EmpStatus;
            CPFObj.CheckTerm = EmpStatus;
            CPFObj.DOB = DOB;
            CPFObj.Hired_Date = Hired_Date;
            CPFObj.Termination_Date = Termination_Date;
            CPFObj.PR_Approve_Date = PR_Approve_Date;
            CPFObj.RETIRE_AGE_DATE = _RETIRE_AGE_DATE;
            CPFObj.Fund_Levy = Fund_Levy;
            CPFObj.Fund_Class = Fund_Class;
            CPFObj.Volntry_Desc = Volntry_Desc;
            CPFObj.EPF_CLASS = EPF_CLASS;
            CPFObj.SOCSO_CLASS = SOCSO_CLASS;
            CPFObj.EIS_Class = EIS_CLASS;
            CPFObj.Is_Deduct_Mid_CPF = IS_MID_DEDUCT_EPF;
            CPFObj.Is_Deduct_Mid_SOCSO = IS_MID_DEDUCT_SOCSO;
            CPFObj.Is_Mid_Deduct_Eis = IS_MID_DEDUCT_EIS;
            CPFObj.EPF_VOLNTRY_DESC = EPF_VOLNTRY_DESC;
            CPFObj.EPF_VOLNTRY_EE_PREC = EPF_VOLNTRY_EE_PREC;
            CPFObj.EPF_VOLNTRY_ER_PREC = EPF_VOLNTRY_ER_PREC;
            CPFObj.IS_HRD = IS_HRD;
            CPFObj.ProfileCode = ProfileCode;
            CPFObj.PCB_BY_FORMULA = _PCB_BY_FORMULA;
            CPFObj.IsDisabledAgeCheckSOCEIS = IsDisabledAgeCheckSOCEIS;
            CPFObj.Is_Malaysia_Payroll = "T";
            CPFObj.IS_MULTI_CURRENCY = IS_MULTI_CURRENCY;
            CPFObj.FCurr_Code = FCurr_Code;
            CPFObj.LocalCurrCode = Local_Curr_Code;
            CPFObj.NextRate = 1;
            CPFObj.NextRateLocal = 1;
            CPFObj.CompanyCode = CompanyCode;
            CPFObj.DepartmentCode = DepartmentCode;
            CPFObj.CostCenterCode = CostCenterCode;
            CPFObj.CategoryCode = CategoryCode;
            CPFObj.PeriodStartDate = PeriodStartDate;
            CPFObj.PeriodMidDate = PeriodMidDate;
            CPFObj.PeriodEndDate = PeriodEndDate;
            CPFObj.IsMonthlyStaff = IsMonthlyStaff;
            CPFObj.IsSemiMonthlyStaff = IsSemiMonthlyStaff;
            CPFObj.Is_Semi_Mth = Is_Semi_Mth == "T";
            CPFObj.BaseSalary = BaseSalary;
            CPFObj.ORIGINAL_BASESALARY = OriginalBaseSalary;
            CPFObj.ModifyBaseSalary = ModifyBaseSalary;
            CPFObj.EPF_Wage = BasicSalaryObj.EPF_Wage;
            CPFObj.EPFOrd_Wage = BasicSalaryObj.EPFOrd_Wage;
            CPFObj.EPFVOL_Wage = BasicSalaryObj.EPFVOL_Wage;
            CPFObj.EPFVOLOrd_Wage = BasicSalaryObj.EPFVOLOrd_Wage;
            CPFObj.SOCSO_Wage = BasicSalaryObj.SOCSO_Wage;
            CPFObj.EIS_Wage = BasicSalaryObj.SOCSO_Wage;
            CPFObj.HRD_Wage = BasicSalaryObj.HRD_Wage;
            CPFObj.PCB_Wage = BasicSalaryObj.PCB_Wage;
            CPFObj.CPF_Wage = BasicSalaryObj.CPF_Wage;
            CPFObj.CPFOrd_Wage = BasicSalaryObj.CPFOrd_Wage;
            CPFObj.MSO_Wage = BasicSalaryObj.MSO_Wage;
            CPFObj.GeneratePayTransaction(cType);
            timeCPFEnd = DateTime.Now;
            timeTotalCPF = timeTotalCPF + (timeCPFEnd - timeCPFStart);
        }

        /// <summary>
        /// Removes the employee's wage rows of this period and cycle (run type and trial flag
        /// alike), so that option 2 recalculates from a clean state.
        /// </summary>
        protected void ClearPayTransaction()
        {
            Lorrerex.DbUtil.DbConnect oDbConnect = new Lorrerex.DbUtil.DbConnect();
            oDbConnect.dbConn = this.CONNECTIONS;
            oDbConnect.dbTrans = this.TRANSACTIONS;
            System.Collections.Generic.Dictionary<string, object> oParam = new System.Collections.Generic.Dictionary<string, object>();
            oParam.Add("EMPCODE", EMPCODE);
            oParam.Add("PERIOD", PERIOD);
            oParam.Add("CYCLE", CYCLE);
            oParam.Add("TRIAL_RUN", TRIAL_RAN.ToString());
            oDbConnect.ExecuteNonQuery("DELETE FROM P_HTRX WHERE PERIOD = " + oDbConnect.GetParamSyntax() + "PERIOD " +
                                       "  AND CYCLE = " + oDbConnect.GetParamSyntax() + "CYCLE " +
                                       "  AND EMPCODE = " + oDbConnect.GetParamSyntax() + "EMPCODE " +
                                       "  AND TRANSTYPE = 'WAGES' AND TRIAL_RUN = " + oDbConnect.GetParamSyntax() + "TRIAL_RUN", true, oParam);
            oDbConnect = null;
        }
    }
}
