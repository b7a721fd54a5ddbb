using System;
using System.Text;
using IEpayroll.Interface.IrasIr21.Models;

namespace IEpayroll.Models.IrasIr21
{
    /// <summary>
    /// The IR21 run settings and the pay-code lists shared by the IR21 handlers (see ICommonClassModel).
    /// </summary>
    public class CommonClassModel : ICommonClassModel
    {
        public bool IsAddNew { get; set; }
        public string FORMAT { get; set; }
        public bool ISSUPP { get; set; }
        public string sYear { get; set; }
        public string sMonth { get; set; }
        public int iIrasYear { get; set; }
        public int iLastYear { get; set; }
        public string sEmpNo { get; set; }
        public bool IsESubmission { get; set; }
        public bool IsA8BPagingDisabled { get; set; }
        public bool ISXML { get; set; }
        public string sUserID { get; set; }
        public string sPeriod { get; set; }
        public string sCycle { get; set; }
        public bool IsNegative { get; set; }
        public DateTime dFromDate { get; set; }
        public DateTime dToDate { get; set; }
        public string sXquery { get; set; }
        public string sUquery { get; set; }
        public string sWquery { get; set; }
        public string sCountryCode { get; set; }
        public string sCountryName { get; set; }
        public string sCompanyCode { get; set; }
        public string sCompanyName { get; set; }
        public string sRCBNo { get; set; }
        public string sPARAM { get; set; }
        public string sTableName { get; set; }
        public string sSubQuery { get; set; }
        public string sFromPeriod { get; set; }
        public string sToPeriod { get; set; }
        public string sFromLastPeriod { get; set; }
        public string sToLastPeriod { get; set; }
        public string sEmployeeList { get; set; }
        public string AppendixEmployee { get; set; }
        public string sEmpListOnly { get; set; }
        public string sEmp2 { get; set; }
        public string sAmountZeroEmp { get; set; }
        public string sEmpAll_SP { get; set; }
        public string sDepAll_SP { get; set; }
        public string sCostAll_SP { get; set; }
        public string sIR8A_Adj_EmpList { get; set; }
        public string sPayCodeGrossWage { get; set; }
        public string LY_sPayCodeGrossWage { get; set; }
        public string sProfileCode { get; set; }
        public string sPayCodeBonus { get; set; }
        public string LY_sPayCodeBonus { get; set; }
        public string sPayCodeDirectorFees { get; set; }
        public string LY_sPayCodeDirectorFees { get; set; }
        public string sPayCodeGrossCommision { get; set; }
        public string LY_sPayCodeGrossCommision { get; set; }
        public string sPayCodePension { get; set; }
        public string LY_sPayCodePension { get; set; }
        public string sPayCodeTransPort { get; set; }
        public string LY_sPayCodeTransPort { get; set; }
        public string sPayCOdeEntertainment { get; set; }
        public string LY_sPayCOdeEntertainment { get; set; }
        public string sPayCodeOther { get; set; }
        public string LY_sPayCodeOther { get; set; }
        public string sPayCodeGratuity { get; set; }
        public string LY_sPayCodeGratuity { get; set; }
        public string sPayCodeCompensation { get; set; }
        public string LY_sPayCodeCompensation { get; set; }
        public string sPayCodeNoticePay { get; set; }
        public string LY_sPayCodeNoticePay { get; set; }
        public string sPayCodeExGratia { get; set; }
        public string LY_sPayCodeExGratia { get; set; }
        public string sPayCodeOtherLumpSum { get; set; }
        public string LY_sPayCodeOtherLumpSum { get; set; }
        public string sLifeInsuranceDeduction { get; set; }
        public string LY_LifeInsuranceDeduction { get; set; }
        public string sPayCodeBenefitInKind { get; set; }
        public string sPayCodeOtherFundContribution { get; set; }
        public string LY_sPayCodeBenefitInKind { get; set; }
        public string LY_sPayCodeOtherFundContribution { get; set; }
        public string EmpAllDropDown { get; set; }
        public string sBfield { get; set; }
        public bool bIsFundRound { get; set; }
        public string sFilterBy { get; set; }
        public string sFilterValue { get; set; }
        public bool bIsPrintEmpNo { get; set; }
        public string sHeading { get; set; }
        public bool bIsRound { get; set; }
        public string sBatchIndicator { get; set; }
        public string sAdjIrasYear { get; set; }
        public bool bShowZeroSalary { get; set; }
        public bool bAutoComputeResidentValue { get; set; }
        public bool ISOverWriteHomeLeavePassageFromPayroll { get; set; }
        public int iGRPId { get; set; }
        public int iFormType { get; set; }
        public bool bIsCompleteAppendix1 { get; set; }
        public bool bIsOnlyTerminateEmp { get; set; }
        public object dFormIR21Date { get; set; }
        public int iDaysInYear { get; set; }
        public bool IsSORTBY { get; set; }
        public string FormName { get; set; }
        public string RevisedCopy { get; set; }
        public string SORTBY { get; set; }
        public string UDRecordType { get; set; }
        public string UDEditEmpNo { get; set; }
        public bool CASUAL_EE_BORN_BY_ER { get; set; }
        public bool IsMcoVersion { get; set; }
        public string sCompany_MCO { get; set; }
        public string EmpNo_MCO { get; set; }
        public string FromPeriod_MCO { get; set; }
        public string ToPeriod_MCO { get; set; }
        public StringBuilder Sb { get; set; }
        public bool IsExcludeIr21Emp { get; set; }
        public string BatchIndicatorFrom8AAmendment { get; set; }
        public string NSP_CODE1 { get; set; }
        public string NSP_CODE2 { get; set; }
        public bool IsVolOnly { get; set; }
        public bool IsLoadQuery { get; set; }
        public string IsCeiling { get; set; }
        public string IsRoundDown { get; set; }
    }
}
