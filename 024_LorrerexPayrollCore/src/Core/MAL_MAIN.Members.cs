using System;
using System.Collections.Generic;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// Run settings the 019 pages set on the Malaysian engine as they set them on the Singapore
    /// one, and the employee's Malaysian statutory settings (EMP_PAYITEM_MY) the run hands to the
    /// EPF stage. Where MAL_MAIN already holds a setting under its own name (Country, cType,
    /// ReCalc, ReloadBasic, ErrorCount, ErrorMessages, the time totals), the callers' name stands
    /// for it.
    /// </summary>
    public partial class MAL_MAIN
    {
        public string IsTimesSolution = "0";
        public bool IsSkipTransactionInProcess = false;
        public string EmployerCpfRefExisting = string.Empty;

        public string ENCASH_EMP_NO { get; set; } = string.Empty;
        public int ENCASH_ID { get; set; }
        public string IS_MULTI_CURRENCY { get; set; }
        public string IsCurrencyPO { get; set; }
        public bool FULL_CASUAL_PAYROLL { get; set; }
        public string IS_SOLREVEL_CUSTOMIZE { get; set; }
        public string SOLREVEL_CUSTOMIZE_CODE { get; set; }
        public string WEEKLY_PAYROLL_CUSTOM { get; set; }
        public string ISENCRYPT { get; set; }
        public string TransferByPeriodAndCycle { get; set; }
        public string CODE10 { get; set; }
        public double DaysPerUser { get; set; }
        // The Malaysian run has no OT period stage, so its time stays zero.
        public TimeSpan TOTALPRO_OT { get; set; }

        // The employee's statutory settings and the pages' run settings over MAL_MAIN's own
        // backing fields, which stood without their properties.
        public string EPF_CLASS { get { return _EPF_CLASS; } set { _EPF_CLASS = value; } }
        public double SOCSO_CLASS { get { return _SOCSO_CLASS; } set { _SOCSO_CLASS = value; } }
        public double EIS_CLASS { get; set; }
        public string IS_MID_DEDUCT_EPF { get { return _IS_MID_DEDUCT_EPF; } set { _IS_MID_DEDUCT_EPF = value; } }
        public string IS_MID_DEDUCT_SOCSO { get { return _IS_MID_DEDUCT_SOCSO; } set { _IS_MID_DEDUCT_SOCSO = value; } }
        public string IS_MID_DEDUCT_EIS { get { return _IS_MID_DEDUCT_EIS; } set { _IS_MID_DEDUCT_EIS = value; } }
        public string EPF_VOLNTRY_DESC { get { return _EPF_VOLNTRY_DESC; } set { _EPF_VOLNTRY_DESC = value; } }
        public double EPF_VOLNTRY_EE_PREC { get { return _EPF_VOLNTRY_EE_PREC; } set { _EPF_VOLNTRY_EE_PREC = value; } }
        public double EPF_VOLNTRY_ER_PREC { get { return _EPF_VOLNTRY_ER_PREC; } set { _EPF_VOLNTRY_ER_PREC = value; } }
        public string IS_HRD { get; set; }
        public string Pay_Group { get { return _Pay_Group; } set { _Pay_Group = value; } }
        public string Pay_Type { get { return _Pay_Type; } set { _Pay_Type = value; } }
        public bool IsProrateAllowance { get { return _IsProrateAllowance; } set { _IsProrateAllowance = value; } }
        public bool SET_FUNDS { get { return _SET_FUNDS; } set { _SET_FUNDS = value; } }
        public bool AUTO_RELEASE { get { return _AUTO_RELEASE; } set { _AUTO_RELEASE = value; } }
        public string ANNUALCODE { get { return _ANNUALCODE; } set { _ANNUALCODE = value; } }
        public string CODE5 { get { return _CODE5; } set { _CODE5 = value; } }
        public string LINK_CLAIM { get { return _LINK_CLAIM; } set { _LINK_CLAIM = value; } }
        public string Link_Leave { get { return _Link_Leave; } set { _Link_Leave = value; } }
        public string Is_Premium_GRP { get { return _Is_Premium_GRP; } set { _Is_Premium_GRP = value; } }
        public string RestDay_OT { get { return _RestDay_OT; } set { _RestDay_OT = value; } }
        public string RestDay_Fund { get { return _RestDay_Fund; } set { _RestDay_Fund = value; } }
        public string RestDay_NPL { get { return _RestDay_NPL; } set { _RestDay_NPL = value; } }
        public double nBonusWage { get { return _nBonusWage; } set { _nBonusWage = value; } }
        public string sCode { get { return _sCode; } set { _sCode = value; } }
        public string sValue { get { return _sValue; } set { _sValue = value; } }
        public string sPayPeriod { get { return _sPayPeriod; } set { _sPayPeriod = value; } }
        public string sNPVP { get { return _sNPVP; } set { _sNPVP = value; } }
        public string sCldr_Prd_Method { get { return _sCldr_Prd_Method; } set { _sCldr_Prd_Method = value; } }
        public string cMapField { get { return _cMapField; } set { _cMapField = value; } }
        public string BonusCalc { get { return _BonusCalc; } set { _BonusCalc = value; } }
        public bool SCheckBox1 { get { return _SCheckBox1; } set { _SCheckBox1 = value; } }
        public bool ScheckBox2 { get { return _ScheckBox2; } set { _ScheckBox2 = value; } }
        public bool SCheckBox3 { get { return _SCheckBox3; } set { _SCheckBox3 = value; } }
        public bool SCheckBox4 { get { return _SCheckBox4; } set { _SCheckBox4 = value; } }
        public bool SCheckBoxHOSP { get { return _SCheckBoxHOSP; } set { _SCheckBoxHOSP = value; } }
        public bool CheckBoxConfirm { get { return _CheckBoxConfirm; } set { _CheckBoxConfirm = value; } }
        public int nCutOff { get { return _nCutOff; } set { _nCutOff = value; } }
        public int nCustom { get { return _nCustom; } set { _nCustom = value; } }
        public int cOrderField { get { return _cOrderField; } set { _cOrderField = value; } }
        public DateTime BonusEffectiveDate { get { return _BonusEffectiveDate; } set { _BonusEffectiveDate = value; } }
        public System.Data.DataTable BonusTable { get { return _BonusTable; } set { _BonusTable = value; } }
        public System.Data.DataTable BonusTrxTable { get { return _BonusTrxTable; } set { _BonusTrxTable = value; } }

        public string COUNTRY { get { return Country; } set { Country = value; } }
        public string CTYPE { get { return cType; } set { cType = value; } }
        public bool RECALC { get { return ReCalc; } set { ReCalc = value; } }
        public bool RELOADBASIC { get { return ReloadBasic; } set { ReloadBasic = value; } }
        public int ERRORCOUNT { get { return ErrorCount; } set { ErrorCount = value; } }
        public List<string> ErrMsg { get { return ErrorMessages; } set { ErrorMessages = value; } }

        public TimeSpan TOTALEXECUTIONTIME { get { return timeTotalExecutionTime; } }
        public TimeSpan TOTALINITIALIZATION { get { return timeTotalInitialization; } }
        public TimeSpan TOTALBASIC { get { return timeTotalBasic; } }
        public TimeSpan TOTALCPF { get { return timeTotalCPF; } }
        public TimeSpan TOTALGRP { get { return timeTotalGRP; } }
        public TimeSpan TOTALLEAVE { get { return timeTotalLeave; } }
        public TimeSpan TOTALALLOW { get { return timeTotalAllow; } }
        public TimeSpan TOTALRESTDAY { get { return timeTotalRestDay; } }
        public TimeSpan TOTALSHIFT { get { return timeTotalShift; } }
        public TimeSpan TOTALCAL_OT { get { return timeTotalOT; } }
        public TimeSpan B4PAYTRX { get { return timeB4PayTrx; } }
        public TimeSpan CALCNPLOTGRP { get { return timeCalc_NPL_OT_GRP; } }
        public TimeSpan TEST { get { return timeTest; } }
        public TimeSpan CLEANUP { get { return timeCleanUp; } }

        /// <summary>
        /// Removes the allowance rows of one pay code (a bonus code the bonus page clears) from
        /// the employee's transactions of the engine's period and cycle.
        /// </summary>
        public bool Clear_Allw_Rec(string sAllwCode, System.Data.DataRow dr)
        {
            DataAccess._P_DTRXAW oDTRXAW = new DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            return oDTRXAW.DeleteEndCycleTransForMidAdvance(PERIOD, CYCLE, dr["EMP_NO"].ToString().Trim(), sAllwCode.Trim());
        }
    }
}
