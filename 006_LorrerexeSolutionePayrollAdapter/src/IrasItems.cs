using System;
using System.Text;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// The selection and settings an IRAS run or report works with: year, company, batch (O/A/R) and revision, the
    /// employee lists and queries, the pay codes of each IR8A income item and the report options.
    /// </summary>
    public class CommonClass
    {
        public string AppendixEmployee { get; set; } = string.Empty;
        public string BatchIndicatorFrom8AAmendment { get; set; } = string.Empty;
        public bool CASUAL_EE_BORN_BY_ER { get; set; }
        public string EmpAllDropDown { get; set; } = string.Empty;
        public string EmpNo_MCO { get; set; } = string.Empty;
        public string FORMAT { get; set; } = string.Empty;
        public string FromPeriod_MCO { get; set; } = string.Empty;
        public string FormName { get; set; } = string.Empty;
        public bool ISOverWriteHomeLeavePassageFromPayroll { get; set; }
        public bool ISSUPP { get; set; }
        public bool ISXML { get; set; }
        public string Ir8sEmployee { get; set; } = string.Empty;
        public bool IsA8BPagingDisabled { get; set; }
        public bool IsAddNew { get; set; }
        public bool IsCpfMaxReport { get; set; }
        public bool IsESubmission { get; set; }
        public bool IsExcludeIr21Emp { get; set; }
        public bool IsLoadQuery { get; set; }
        public bool IsMcoVersion { get; set; }
        public bool IsNegative { get; set; }
        public bool IsPrintMaxCapOnly { get; set; }
        public bool IsPrintVarianceOnly { get; set; }
        public bool IsSORTBY { get; set; }
        public string IsUseProcessedData { get; set; } = string.Empty;
        public bool IsVolOnly { get; set; }
        public string LY_sPayCOdeEntertainment { get; set; } = string.Empty;
        public string LY_sPayCodeBenefitInKind { get; set; } = string.Empty;
        public string LY_sPayCodeBonus { get; set; } = string.Empty;
        public string LY_sPayCodeCompensation { get; set; } = string.Empty;
        public string LY_sPayCodeDirectorFees { get; set; } = string.Empty;
        public string LY_sPayCodeExGratia { get; set; } = string.Empty;
        public string LY_sPayCodeGratuity { get; set; } = string.Empty;
        public string LY_sPayCodeGrossCommision { get; set; } = string.Empty;
        public string LY_sPayCodeGrossWage { get; set; } = string.Empty;
        public string LY_sPayCodeNoticePay { get; set; } = string.Empty;
        public string LY_sPayCodeOther { get; set; } = string.Empty;
        public string LY_sPayCodeOtherFundContribution { get; set; } = string.Empty;
        public string LY_sPayCodeOtherLumpSum { get; set; } = string.Empty;
        public string LY_sPayCodePension { get; set; } = string.Empty;
        public string LY_sPayCodeTransPort { get; set; } = string.Empty;
        public string NSP_CODE1 { get; set; } = string.Empty;
        public string NSP_CODE2 { get; set; } = string.Empty;
        public string ReportType { get; set; } = string.Empty;
        public string RevisedCopy { get; set; } = string.Empty;
        public string SORTBY { get; set; } = string.Empty;
        public StringBuilder Sb { get; set; }
        public string ShareOptionEmployee { get; set; } = string.Empty;
        public string ToPeriod_MCO { get; set; } = string.Empty;
        public string UDEditEmpNo { get; set; } = string.Empty;
        public string UDRecordType { get; set; } = string.Empty;
        public bool bAutoComputeResidentValue { get; set; }
        public bool bIsCompleteAppendix1 { get; set; }
        public bool bIsFundRound { get; set; }
        public bool bIsOnlyTerminateEmp { get; set; }
        public bool bIsPrintEmpNo { get; set; }
        public bool bIsRound { get; set; }
        public bool bShowZeroSalary { get; set; }
        public object dFormIR21Date { get; set; }
        public DateTime dFromDate { get; set; }
        public DateTime dToDate { get; set; }
        public int iDaysInYear { get; set; }
        public int iFormType { get; set; }
        public int iGRPId { get; set; }
        public int iIrasYear { get; set; }
        public int iLastYear { get; set; }
        public int iRevision { get; set; }
        public string sAdjIrasYear { get; set; } = string.Empty;
        public string sBatchIndicator { get; set; } = string.Empty;
        public string sBfield { get; set; } = string.Empty;
        public string sCompanyCode { get; set; } = string.Empty;
        public string sCompanyName { get; set; } = string.Empty;
        public string sCompany_MCO { get; set; } = string.Empty;
        public string sCountryCode { get; set; } = string.Empty;
        public string sCountryName { get; set; } = string.Empty;
        public string sCycle { get; set; } = string.Empty;
        public string sEmp2 { get; set; } = string.Empty;
        public string sEmpAll_SP { get; set; } = string.Empty;
        public string sEmpNo { get; set; } = string.Empty;
        public string sEmployeeList { get; set; } = string.Empty;
        public string sFilterBy { get; set; } = string.Empty;
        public string sFilterValue { get; set; } = string.Empty;
        public string sFromLastPeriod { get; set; } = string.Empty;
        public string sFromPeriod { get; set; } = string.Empty;
        public string sHeading { get; set; } = string.Empty;
        public string sIR8A_Adj_EmpList { get; set; } = string.Empty;
        public string sLifeInsuranceDeduction { get; set; } = string.Empty;
        public string sMonth { get; set; } = string.Empty;
        public string sPARAM { get; set; } = string.Empty;
        public string sPayCOdeEntertainment { get; set; } = string.Empty;
        public string sPayCodeBenefitInKind { get; set; } = string.Empty;
        public string sPayCodeBonus { get; set; } = string.Empty;
        public string sPayCodeCompensation { get; set; } = string.Empty;
        public string sPayCodeDirectorFees { get; set; } = string.Empty;
        public string sPayCodeExGratia { get; set; } = string.Empty;
        public string sPayCodeGratuity { get; set; } = string.Empty;
        public string sPayCodeGrossCommision { get; set; } = string.Empty;
        public string sPayCodeGrossWage { get; set; } = string.Empty;
        public string sPayCodeNoticePay { get; set; } = string.Empty;
        public string sPayCodeOther { get; set; } = string.Empty;
        public string sPayCodeOtherFundContribution { get; set; } = string.Empty;
        public string sPayCodeOtherLumpSum { get; set; } = string.Empty;
        public string sPayCodePension { get; set; } = string.Empty;
        public string sPayCodeTransPort { get; set; } = string.Empty;
        public string sPeriod { get; set; } = string.Empty;
        public string sProfileCode { get; set; } = string.Empty;
        public string sRCBNo { get; set; } = string.Empty;
        public string sSubQuery { get; set; } = string.Empty;
        public string sTableName { get; set; } = string.Empty;
        public string sToLastPeriod { get; set; } = string.Empty;
        public string sToPeriod { get; set; } = string.Empty;
        public string sUquery { get; set; } = string.Empty;
        public string sUserID { get; set; } = string.Empty;
        public string sWquery { get; set; } = string.Empty;
        public string sXquery { get; set; } = string.Empty;
        public string sYear { get; set; } = string.Empty;
    }

    /// <summary>
    /// Record counts of an IRAS submission (IR8A, adjustments, originals).
    /// </summary>
    public class TotalCount
    {
        public string Ir21Count { get; set; } = string.Empty;
        public string PayHistoryCount { get; set; } = string.Empty;
        public string Total8A { get; set; } = string.Empty;
        public string TotalAdjustment { get; set; } = string.Empty;
        public string TotalAdjustmentOriginal { get; set; } = string.Empty;
        public string ZeroPayHistoryCount { get; set; } = string.Empty;
    }

    /// <summary>
    /// One IR8A parameter row (table IR8APARA) as the IR8A parameter setup saves it.
    /// </summary>
    public class IR8ParamItem
    {
        public string ALLW { get; set; } = string.Empty;
        public string AUTHORISED_PERSON { get; set; } = string.Empty;
        public string BONUS_FROM { get; set; } = string.Empty;
        public string BONUS_MTH { get; set; } = string.Empty;
        public string BONUS_PAID_1999 { get; set; } = string.Empty;
        public string BONUS_PERIOD { get; set; } = string.Empty;
        public string BONUS_TO { get; set; } = string.Empty;
        public string BOOLEAN1 { get; set; } = string.Empty;
        public string BOOLEAN2 { get; set; } = string.Empty;
        public string COMM_PAYMENT { get; set; } = string.Empty;
        public string COMM_PERIOD1 { get; set; } = string.Empty;
        public string COMM_PERIOD2 { get; set; } = string.Empty;
        public string COMPANY_TYPE { get; set; } = string.Empty;
        public string CONVERTPERIOD { get; set; } = string.Empty;
        public string CURYEAR_BONUS_PAYMENT { get; set; } = string.Empty;
        public string DESC { get; set; } = string.Empty;
        public string DESIGNATION { get; set; } = string.Empty;
        public string DIRECTOR_APPROVAL { get; set; } = string.Empty;
        public string EMAIL_ADDR { get; set; } = string.Empty;
        public DateTime? ERIS_DATE { get; set; }
        public string GROUPID { get; set; } = string.Empty;
        public string INCLUDE1 { get; set; } = string.Empty;
        public string INCLUDE2 { get; set; } = string.Empty;
        public string INCOME_TAX { get; set; } = string.Empty;
        public string IS_CONVERTED { get; set; } = string.Empty;
        public bool IS_CONV_NEGATIVE { get; set; }
        public string LOGIN_COMPANYCODE { get; set; } = string.Empty;
        public string LOGIN_COUNTRY { get; set; } = string.Empty;
        public string METHOD { get; set; } = string.Empty;
        public string NSP1 { get; set; } = string.Empty;
        public string NSP2 { get; set; } = string.Empty;
        public string PAID_1997_1998 { get; set; } = string.Empty;
        public string PAYER_ID { get; set; } = string.Empty;
        public string YEAR { get; set; } = string.Empty;
        public string YEAR_LOGIN { get; set; } = string.Empty;
        public string d1997_BONUS_DECLARED { get; set; } = string.Empty;
        public DateTime? d1998_BONUS_DECLARED { get; set; }
        public string s1998_BONUS_PAYMENT { get; set; } = string.Empty;
    }

    /// <summary>
    /// One IR21 parameter row (table IR21PARAM) as the IR21 parameter setup saves it.
    /// </summary>
    public class IR21ParamItem
    {
        public string AUTHORISED_PERSON { get; set; } = string.Empty;
        public string CONTACTNAME { get; set; } = string.Empty;
        public string DESIGNATION { get; set; } = string.Empty;
        public string EMAIL { get; set; } = string.Empty;
        public DateTime? ERIS_DATE { get; set; }
        public string FAX { get; set; } = string.Empty;
        public string MOBILE { get; set; } = string.Empty;
        public string TELEPHONE { get; set; } = string.Empty;
        public string USERID { get; set; } = string.Empty;
        public string USERID_LOGIN { get; set; } = string.Empty;
        public string YEAR_LOGIN { get; set; } = string.Empty;
    }

    /// <summary>
    /// The grand totals of the IR8A income items over the employees of a report.
    /// </summary>
    public class IRASGrandTotalItem
    {
        public decimal dActualEECPF { get; set; }
        public decimal dBonusPay { get; set; }
        public decimal dCompensation { get; set; }
        public decimal dDirectorFees { get; set; }
        public decimal dEECompulsoryContrinbuteCPF { get; set; }
        public decimal dEEContributeOverSeaPosting { get; set; }
        public decimal dERContributeOutSg { get; set; }
        public decimal dEntertainment { get; set; }
        public decimal dExGratia { get; set; }
        public decimal dFUNDAMT { get; set; }
        public decimal dFundAll { get; set; }
        public decimal dGainProfitShareAmt { get; set; }
        public decimal dGraduity { get; set; }
        public decimal dGrossCommision { get; set; }
        public decimal dGrossSalary { get; set; }
        public decimal dMOSQ { get; set; }
        public decimal dNoticePay { get; set; }
        public decimal dOtherAllow { get; set; }
        public decimal dOtherAmt { get; set; }
        public decimal dPension { get; set; }
        public decimal dRetirementBenefit { get; set; }
        public decimal dTransport { get; set; }
        public decimal dValueOfBenefitInKind { get; set; }
        public decimal dVolExcessERCPF { get; set; }
        public decimal dVoluntaryEECPF { get; set; }
    }

    /// <summary>
    /// The selection of an IR21 appendix report: company, year and last year, and the employee lists
    /// (the IN list and the one for the stored procedures).
    /// </summary>
    public class IR21ReportParameter
    {
        public string COMPANYCODE { get; set; } = string.Empty;
        public string YEAR { get; set; } = string.Empty;
        public string LAST_YEAR { get; set; } = string.Empty;
        public string EMPLOYEE { get; set; } = string.Empty;
        public string EMPLOYEESP { get; set; } = string.Empty;
    }

    /// <summary>
    /// One IR21 employment record (cessation, departure, last salary, tax clearance amounts).
    /// </summary>
    public class IR21EmploymentRecordItem
    {
        public decimal AMOUNT_TAX_CLEAR { get; set; }
        public DateTime? DATE_ARRIVAL { get; set; }
        public DateTime? DATE_DEPARTURE { get; set; }
        public DateTime? DATE_REG_TENDERED { get; set; }
        public string DDL_REASONMONEYNOWITHHELD { get; set; } = string.Empty;
        public string EMP_NO { get; set; } = string.Empty;
        public string FULLY_BORNE { get; set; } = string.Empty;
        public DateTime? LAST_DATE_PAYMENT { get; set; }
        public string LAST_PERIOD { get; set; } = string.Empty;
        public decimal LAST_SALARY { get; set; }
        public string MAIL_ADDR1 { get; set; } = string.Empty;
        public string NAME_NEWEMYER { get; set; } = string.Empty;
        public string RDO_MONEYWITHHELD { get; set; } = string.Empty;
        public string RDO_REASONINDICATOR { get; set; } = string.Empty;
        public string REASONPARTIALLYBORN { get; set; } = string.Empty;
        public string REASON_CESSATION { get; set; } = string.Empty;
        public string REASON_NO_MONEY { get; set; } = string.Empty;
        public string REASON_ONE_MONTH { get; set; } = string.Empty;
        public string SPOUSEINCOMEINDICATOR { get; set; } = string.Empty;
        public string TEL_NEWEMYER { get; set; } = string.Empty;
    }

    /// <summary>
    /// The figures of one employee's residence value computation (ResidentValue.GetResidentValue).
    /// </summary>
    public class ResidentValueCalss
    {
        public double dBenefit { get; set; }
        public double dBonus { get; set; }
        public double dDirectorFee { get; set; }
        public double dFurniture { get; set; }
        public double dGrossWage { get; set; }
        public double dRentPaidByEmployee { get; set; }
        public double dRentPaidByEmployer { get; set; }
        public double dResident1 { get; set; }
        public double dResident2 { get; set; }
        public double dResidentValue { get; set; }
        public double dTotal { get; set; }
        public double dValueInKind { get; set; }
        public int nCalendarDay { get; set; }
        public int nWorkingDay { get; set; }
    }
}
