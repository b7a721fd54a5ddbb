using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// The steps of the Malaysian fund stage that its pieces call and do not hold: the leave
    /// deduction totals, the HRD levy, EIS, the foreign-worker levy of one levy code, the
    /// working days of the month and the year-to-date row (MY_YTDEMPL). Written after the
    /// Singapore (CPF) and Indonesian (INDO_COMPUTATION) stages, with this class's own fields.
    /// </summary>
    public partial class MAL_EPF
    {
        /// <summary>
        /// The profile's PCB method (PAYPARA1.PCB_BY_FORMULA, the statutory setup page's "PCB by formula"): "T"
        /// works out the month's PCB by the LHDN formula in the run.
        /// </summary>
        public string PCB_BY_FORMULA { get; set; }

        /// <summary>
        /// The month's PCB by formula (MAL_EMP_PCB_HISTORY) on this cycle's PCB wage and EPF relief, kept as the
        /// employee's PCB history row, and its deduction line: PAYCODE PCB (an allowance code of the year), which
        /// CalPayTrxAllwDedu counts as tax in the nett wage and the CP39 file lists.
        /// </summary>
        protected void CalPayTrx_PCB_By_Formula()
        {
            MAL_EMP_PCB_HISTORY history = new MAL_EMP_PCB_HISTORY(PERIOD, CYCLE, EMPCODE, CompanyCode, CONNECTIONS, TRANSACTIONS);
            double dPCB = history.CurrMth_PCB_By_Formula(PCB_Wage, nNormal_EPF_Relief, BONUS_PCB_Wage, nBonus_EPF_Relief, nTaxExemptAmt, !TRIAL_RUN) * -1;
            _P_HTRX line = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            // The columns this line does not set are written with their defaults, as in YTDEmployeeUpdate.
            line.InitializeParam();
            if (!line.LoadByKey(PERIOD, CYCLE, EMPCODE, "PCB", "ALLOW", TRIAL_RAN)) line.AddNew();
            else
            {
                line.Rewind();
                line.ID = line.ID;
            }
            line.PERIOD = PERIOD;
            line.CYCLE = CYCLE;
            line.EMPCODE = EMPCODE;
            line.PAYCODE = "PCB";
            line.TRANSTYPE = "ALLOW";
            line.AMT_EE = dPCB;
            line.AMT_ER = 0;
            line.FAMOUNT_EE = dPCB;
            line.CV_AMT_EE = dPCB;
            line.CV_AMT_ER = 0;
            line.DEPARTMENT = DepartmentCode;
            line.COSTCENTER = CostCenterCode;
            line.CATEGORY = CategoryCode;
            line.COMPANY = CompanyCode;
            line.CPFREFERENCE = EMPLOYER_CPF_REF;
            line.TRIAL_RUN = TRIAL_RUN ? "T" : "F";
            line.BATCH_GROUP = BATCH_GROUP;
            line.Save();
        }

        /// <summary>
        /// Sums the NPL day, NPL hour and absent deductions of this employee, period and cycle,
        /// the NPL and absent days, and the levy day counter (NPL plus absent frequencies).
        /// </summary>
        protected void CalPayTrxTotalDeduction()
        {
            nNPLFWL = 0;
            nTotal_NPL = 0;
            nTotal_NPLDay = 0;
            nTotal_NPLHour = 0;
            nTotal_Absent = 0;
            nNPLDay = 0;
            nAbsentDay = 0;
            NTOTAL_NPL_FREQ = 0;
            NTOTAL_ABSENT_FREQ = 0;

            Lorrerex.DbUtil.DbConnect dbq = new Lorrerex.DbUtil.DbConnect();
            Dictionary<string, object> Params = new Dictionary<string, object>();
            Params.Add("PERIOD", PERIOD);
            Params.Add("CYCLE", CYCLE);
            Params.Add("EMPCODE", EMPCODE);
            dbq.dbConn = CONNECTIONS;
            dbq.dbTrans = TRANSACTIONS;
            dbq.DbSource = 1;

            // Trial runs read only rows marked 'T'; live runs every other row, so the two never mix.
            DataTable dt = new DataTable();
            dbq.FillTable("SELECT " + myDBConnect.DoEncryptDecrypt("AMT_EE", true) + ",FREQUENCY,PAYCODE,TRANSTYPE FROM P_HTRX WHERE TRANSTYPE IN('NPL_DAY','NPL_HOUR','ABSENT') " +
                          "AND PERIOD=" + dbq.GetParamSyntax() + "PERIOD AND CYCLE=" + dbq.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbq.GetParamSyntax() + "EMPCODE AND AMT_EE IS NOT NULL " +
                          (TRIAL_RUN ? "AND TRIAL_RUN='T';" : "AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);"), true, ref dt, Params);
            dbq = null;

            if (dt != null)
            {
                foreach (DataRow r in dt.Rows)
                {
                    double amt = r["AMT_EE"] == DBNull.Value ? 0 : Convert.ToDouble(r["AMT_EE"]);
                    double freq = r["FREQUENCY"] == DBNull.Value ? 0 : Convert.ToDouble(r["FREQUENCY"]);
                    string type = r["TRANSTYPE"].ToString().Trim();
                    string code = r["PAYCODE"].ToString().Trim();
                    if (type == "NPL_DAY")
                    {
                        nTotal_NPLDay += amt;
                        NTOTAL_NPL_FREQ += freq;
                        // Only "NPL Day-C" counts as an NPL day; every NPL_DAY row counts for the levy.
                        if (code == "NPL Day-C") nNPLDay += freq;
                    }
                    else if (type == "NPL_HOUR")
                        nTotal_NPLHour += amt;
                    else
                    {
                        nTotal_Absent += amt;
                        NTOTAL_ABSENT_FREQ += freq;
                        if (code == "Absent-C") nAbsentDay += freq;
                    }
                }
                dt.Dispose();
            }
            nNPLFWL = NTOTAL_NPL_FREQ + NTOTAL_ABSENT_FREQ;

            // The total keeps its sign and is rounded on its magnitude.
            nTotal_NPL = nTotal_NPLDay + nTotal_NPLHour + nTotal_Absent;
            nTotal_NPL = nTotal_NPL < 0 ? (LibObj.FltRound(LibObj.FltRound(Math.Abs(nTotal_NPL), 8), 2) * -1) : LibObj.FltRound(LibObj.FltRound(nTotal_NPL, 8), 2);
        }

        /// <summary>
        /// Adds the NPL total, usually negative, to the ordinary and total fund wages that the
        /// levy and PR conversion read. It runs once, after CalPayTrxTotalDeduction.
        /// </summary>
        protected void CalPayTrxTotalAllowance()
        {
            CPFOrd_Wage += nTotal_NPL;
            CPF_Wage += nTotal_NPL;
        }

        /// <summary>
        /// Working days of the month-end run: for cycles "B" and "S" those stored on the "E" run,
        /// otherwise the two half-month counts together.
        /// </summary>
        protected double GetWorkingDay_EndMonth()
        {
            double XWORKDAY = 0;
            _P_HTRX P_HTRX = new _P_HTRX(this.CONNECTIONS, TRANSACTIONS);
            if ((CYCLE == "B") || (CYCLE == "S"))
            {
                if (P_HTRX.LoadByKey(EMPCODE, PERIOD, "E", TRIAL_RAN)) XWORKDAY = P_HTRX.FREQUENCY;
            }
            else
            {
                XWORKDAY = WorkDayFHalf + WorkDaySHalf;
            }
            return XWORKDAY;
        }

        /// <summary>
        /// Adds a year-to-date row's PR ordinary and additional wages (kept in NSPOT/NSPSHIFT).
        /// </summary>
        protected void GetCPFWAGE_FOR_PR(_MY_YTDEMPL TableYTDEMPL)
        {
            if (TableYTDEMPL.NSPOT != 0)
                nCPF_PR_OWages = nCPF_PR_OWages + TableYTDEMPL.NSPOT;
            if (TableYTDEMPL.NSPSHIFT != 0)
                nCPF_PR_AWages = nCPF_PR_AWages + TableYTDEMPL.NSPSHIFT;
        }

        /// <summary>
        /// The levy of one levy code over one stretch of the month. CTYPE "OLD"/"NEW" take the
        /// stretch EFFDATE..ENDDATE (a levy code change inside the month); "NA" works the days out
        /// from hire, pass and termination dates through DoStdFWL. A prorated levy is the days
        /// times the daily rate, at most the monthly amount.
        /// </summary>
        protected double Check_FWL_Wage(string CTYPE, string FUND_LEVY, DateTime EFFDATE, DateTime ENDDATE)
        {
            double Check_FWL_WageRet = 0;
            double NAMT = 0.00, NDAYAMT = 0.00;
            bIsProrateFund = true;
            bIsLevy_Mid = false;
            bIs_FWL_Convert_PR = false;
            DateTime TESTDATE = new DateTime(Convert.ToInt32(PERIOD.Substring(0, 4)), Convert.ToInt32(PERIOD.Substring(4, 2)), 1);

            // A pass that expired or was cancelled before the period began bears no levy.
            if (TESTDATE > Emp_Pass_Expiry && Emp_Pass_Expiry > DateTime.Parse("01/01/1900"))
                return Check_FWL_WageRet;
            if (TESTDATE > Emp_Pass_Cancel && Emp_Pass_Cancel != DateTime.Parse("01/01/1900"))
                return Check_FWL_WageRet;

            iYear = Hired_Date.Year; iMonth = Hired_Date.Month; iDay = Hired_Date.Day;
            iYear2 = Termination_Date.Year; iMonth2 = Termination_Date.Month; iDay2 = Termination_Date.Day;
            iPR_ApproveYear = PR_Approve_Date.Year; iPR_ApproveMonth = PR_Approve_Date.Month; iPR_ApproveDay = PR_Approve_Date.Day;
            iEmpPassIssueYear = Emp_Pass_Issue_Date.Year; iEmpPassIssueMonth = Emp_Pass_Issue_Date.Month; iEmpPassIssueDay = Emp_Pass_Issue_Date.Day;
            iEmpPassExpYear = Emp_Pass_Expiry.Year; iEmpPassExpMonth = Emp_Pass_Expiry.Month; iEmpPassExpDay = Emp_Pass_Expiry.Day;
            iCancelYear = Emp_Pass_Cancel.Year; iCancelMonth = Emp_Pass_Cancel.Month; iCancelDay = Emp_Pass_Cancel.Day;

            if (CTYPE == "OLD" || CTYPE == "NEW")
            {
                // A levy code change inside the month: only the stretch's own days count.
                iYear2 = 0; iMonth2 = 0; iDay2 = 0;
                iCancelYear = 0; iCancelMonth = 0; iCancelDay = 0;
                iEmpPassIssueYear = EFFDATE.Year; iEmpPassIssueMonth = EFFDATE.Month; iEmpPassIssueDay = EFFDATE.Day;
                iEmpPassExpYear = ENDDATE.Year; iEmpPassExpMonth = ENDDATE.Month; iEmpPassExpDay = ENDDATE.Day;
                iDay = iEmpPassExpDay - iEmpPassIssueDay + 1;
            }
            else
                DoStdFWL();

            // The mid-month run charges only a levy that ends inside the month.
            if (CYCLE == "M" && !bIsLevy_Mid)
                return 0;
            if (Is_Semi_Mth && !(Termination_Date.Year <= 1900) && Termination_Date > PeriodMidDate && Termination_Date <= PeriodEndDate && CYCLE == "M")
                return 0;

            // GetNewLevy_201107 reads the levy code of this stretch.
            string sFund_Levy = Fund_Levy;
            Fund_Levy = FUND_LEVY;
            bool bFound = GetNewLevy_201107(ref NAMT, ref NDAYAMT);
            Fund_Levy = sFund_Levy;
            if (!bFound)
                return 0;

            _FW_LEVY FW_LEVY = new _FW_LEVY(CONNECTIONS, TRANSACTIONS);
            if (FW_LEVY.LoadByKey(PERIOD.Substring(0, 4), FUND_LEVY) && bIsProrateFund)
            {
                Check_FWL_WageRet = iDay * NDAYAMT;
                if (Check_FWL_WageRet > NAMT)
                    Check_FWL_WageRet = NAMT;
            }
            else
            {
                Check_FWL_WageRet = NAMT;
            }
            FW_LEVY = null;

            NCONVERTFWL = NextRate > 0 ? LibObj.FltRound(Check_FWL_WageRet / NextRate, 2) : 0;
            return Check_FWL_WageRet;
        }

        /// <summary>
        /// The HRD levy (employer only) on the HRD wage of the period, at the profile's HRD rate
        /// (PAYPARA1.HRD, in percent) within its HRD_MIN/HRD_MAX; nothing unless the employee is
        /// HRD-liable (IS_HRD "T"). The levy already charged in the period's other cycles is
        /// deducted.
        /// </summary>
        protected double CalPayTrxHRD()
        {
            double dHRD = 0;
            if (IS_HRD == null || IS_HRD.Trim() != "T")
                return dHRD;

            _PAYPARA1 para = new _PAYPARA1(CONNECTIONS, TRANSACTIONS);
            if (!para.LoadByKey(ProfileCode))
                return dHRD;

            double dWage = HRD_Wage + nCurrentHRD_Wage;
            if (dWage <= 0)
                return dHRD;
            dHRD = LibObj.FltRound(dWage * para.HRD / 100.0, 2);
            if (para.HRD_MIN > 0 && dHRD < para.HRD_MIN) dHRD = para.HRD_MIN;
            if (para.HRD_MAX > 0 && dHRD > para.HRD_MAX) dHRD = para.HRD_MAX;
            para = null;

            double dCharged = 0;
            _MY_YTDEMPL L = new _MY_YTDEMPL(CONNECTIONS, TRANSACTIONS);
            if (L.LoadByKey(EMPCODE, PERIOD))
            {
                L.Rewind();
                for (int R = 0; R < L.RowCount; R++)
                {
                    if (L.CYCLE != CYCLE) dCharged += L.HRD;
                    L.MoveNext();
                }
            }
            L = null;
            return LibObj.FltRound(dHRD - dCharged, 2);
        }

        /// <summary>
        /// EIS (employment insurance) by the EIS table's wage bands, as SOCSO: class 1 pays both
        /// shares (the employee's stored negative), up to the retirement month unless the age
        /// check is off; shares already taken in the period's other cycles are netted out.
        /// Returns the EIS wage.
        /// </summary>
        protected double CalPayTrx_EIS()
        {
            double dEIS = LibObj.FormatFloat(EIS_Wage + nCurrentEIS_Wage, "0.00");
            _EIS_EmpEr = 0;
            _EIS_EmpEe = 0;
            if (EIS_Class != 1)
                return dEIS;

            if (Is_Deduct_Mid_SOCSO != "T" && CYCLE == "M")
                return EIS_Wage;

            bool bRetired = !(IsDisabledAgeCheckSOCEIS == "1") &&
                Convert.ToInt32(RETIRE_AGE_DATE.Year.ToString() + RETIRE_AGE_DATE.Month.ToString().PadLeft(2, '0')) < Convert.ToInt32(PERIOD);
            if (dEIS <= 0 || bRetired)
                return dEIS;

            _MY_EIS m_oMY_EIS = new _MY_EIS(CONNECTIONS, TRANSACTIONS);
            if (m_oMY_EIS.LoadAll())
            {
                m_oMY_EIS.Rewind();
                for (int i = 0; i < m_oMY_EIS.RowCount; i++)
                {
                    // The first band holding the wage wins; the top band caps higher wages.
                    if ((dEIS >= m_oMY_EIS.WAGES_FROM && dEIS <= m_oMY_EIS.WAGES_TO) || i == m_oMY_EIS.RowCount - 1 && dEIS > m_oMY_EIS.WAGES_TO)
                    {
                        _EIS_EmpEr = m_oMY_EIS.TYPE1_ER;
                        _EIS_EmpEe = m_oMY_EIS.TYPE1_EE * -1;
                        break;
                    }
                    m_oMY_EIS.MoveNext();
                }
            }
            m_oMY_EIS = null;
            _EIS_EmpEr = _EIS_EmpEr - nCurrentEmpEr_EIS;
            _EIS_EmpEe = _EIS_EmpEe + Math.Abs(nCurrentEmpEe_EIS);
            return dEIS;
        }

        /// <summary>
        /// Writes this run's year-to-date row (MY_YTDEMPL) for the employee, period and cycle:
        /// the CPF shares given, the fund wages and shares, the PCB wage and its EPF relief, HRD
        /// and EIS, which the next cycles read back as the period's earlier figures.
        /// </summary>
        protected void YTDEmployeeUpdate(double EMPLOYEECPFPAY, double EMPLOYERCPFPAY)
        {
            _MY_YTDEMPL table = new _MY_YTDEMPL(CONNECTIONS, TRANSACTIONS);
            // The columns this run does not set (overtime wage, no-pay wage, ...) are written with
            // their defaults, as after every Save.
            table.InitializeParam();
            if (!table.LoadByKey(EMPCODE, PERIOD, CYCLE))
                table.AddNew();
            table.EMP_CODE = EMPCODE;
            table.PERIOD = PERIOD;
            table.CYCLE = CYCLE;
            table.EMPLOYEECPF = EMPLOYEECPFPAY;
            table.EMPLOYERCPF = EMPLOYERCPFPAY;
            table.CPFOWWAGE = LibObj.FormatFloat(CPFOrd_Wage * nProrate_CPFOW_Factor, "0.00");
            table.CPFAWWAGE = LibObj.FormatFloat(CPFAW_Wage, "0.00");
            table.ORI_OWWAGE = CPFOrd_Wage;
            table.ORI_AWWAGE = CPFAW_Wage;
            table.NSPOT = nActOW;
            table.NSPSHIFT = nActAW;
            table.GROSSWAGE = LibObj.FormatFloat(GrossWage, "0.00");
            table.BONUSP = BONUSP;
            table.BONUSPEE = BONUSPEE;
            table.BONUSPER = BONUSPER;
            table.NPLDAY = nNPLDay;
            table.ABSENTDAY = nAbsentDay;
            table.SOCSO_WAGE = LibObj.FormatFloat(SOCSO_Wage, "0.00");
            table.SOCSO_ER = SOCSO_EmpEr;
            table.SOCSO_EE = SOCSO_EmpEe;
            table.EPF_WAGE = LibObj.FormatFloat(EPF_Wage, "0.00");
            table.EMPLOYEE_EPF = EmployeeEPF_Pay;
            table.EMPLOYER_EPF = EmployerEPF_Pay;
            table.EPFVOL_WAGE = LibObj.FormatFloat(EPFVOL_Wage, "0.00");
            table.EMPLOYEE_EPFVOL = EmployeeEPFVOL_Pay;
            table.EMPLOYER_EPFVOL = EmployerEPFVOL_Pay;
            table.PCB_WAGE = LibObj.FormatFloat(PCB_Wage, "0.00");
            table.PCB_RELIEF = nNormal_EPF_Relief;
            table.PCB_RELIEF_BONUS = nBonus_EPF_Relief;
            table.TAX_EXEMPT = nTaxExemptAmt;
            table.PCB_BONUS = BONUS_PCB_Wage;
            table.EPF_BONUS = BONUS_EPF_Wage;
            table.EPFVOL_BONUS = BONUS_EPFVOL_Wage;
            table.HRD_WAGE = LibObj.FormatFloat(HRD_Wage, "0.00");
            table.HRD = _nHRD_Final;
            table.EIS_WAGE = LibObj.FormatFloat(EIS_Wage, "0.00");
            table.EIS_ER = EIS_EmpEr;
            table.EIS_EE = EIS_EmpEe;
            table.Save();
            table = null;
        }
    }
}
