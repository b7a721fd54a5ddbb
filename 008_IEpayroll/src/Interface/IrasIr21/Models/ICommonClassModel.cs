/*
 * Declares the shared settings model passed to each IR21 handler Load call and to two setup
 * lookups. It holds form and run flags, year and period values, employee and company selectors,
 * query fragments, and pay code lists in plain and LY_-prefixed forms. Most values are strings.
 * Years, ids, form type and days in year are ints, the two range dates are DateTime, and one
 * member is a StringBuilder.
 */
using System;
using System.Text;
using IEpayroll.Interface.IrasIr21.Models.DB;
using Newtonsoft.Json;
using FlexCel.Core;

namespace IEpayroll.Interface.IrasIr21.Models
{
    public interface ICommonClassModel
    {

        bool IsAddNew { get; set; }
        string FORMAT { get; set; }
        bool ISSUPP { get; set; }
        /// <summary>
        /// sYear and sMonth are strings, while iIrasYear and iLastYear hold years as ints, so the
        /// two forms must be kept consistent.
        /// </summary>
        string sYear { get; set; }
        string sMonth { get; set; }
        int iIrasYear { get; set; }
        int iLastYear { get; set; }
        string sEmpNo { get; set; }

        bool IsESubmission { get; set; }

        bool IsA8BPagingDisabled { get; set; }
        bool ISXML { get; set; }

        string sUserID { get; set; }
        string sPeriod { get; set; }

        string sCycle { get; set; }

        bool IsNegative { get; set; }

        /// <summary>
        /// The DateTime range sits beside the string period members sFromPeriod and sToPeriod, and
        /// the two are set separately.
        /// </summary>
        DateTime dFromDate { get; set; }
        DateTime dToDate { get; set; }

        /// <summary>
        /// Query fragments are held as raw strings, to be combined by whatever code reads them.
        /// </summary>
        string sXquery { get; set; }
        string sUquery { get; set; }
        string sWquery { get; set; }
        string sCountryCode { get; set; }
        string sCountryName { get; set; }
        string sCompanyCode { get; set; }
        string sCompanyName { get; set; }
        string sRCBNo { get; set; }
        string sPARAM { get; set; }
        string sTableName { get; set; }
        string sSubQuery { get; set; }
        /// <summary>
        /// sFromLastPeriod and sToLastPeriod pair with sFromPeriod and sToPeriod as a second range.
        /// </summary>
        string sFromPeriod { get; set; }
        string sToPeriod { get; set; }
        string sFromLastPeriod { get; set; }
        string sToLastPeriod { get; set; }

        /// <summary>
        /// Employee selectors such as these are strings, not lists, so any separator format is set
        /// by the code that fills them.
        /// </summary>
        string sEmployeeList { get; set; }
        string AppendixEmployee { get; set; }

        string sEmpListOnly { get; set; }
        string sEmp2 { get; set; }
        string sAmountZeroEmp { get; set; }
        string sEmpAll_SP { get; set; }
        string sDepAll_SP { get; set; }
        string sCostAll_SP { get; set; }
        string sIR8A_Adj_EmpList { get; set; }
        /// <summary>
        /// Each pay code member from here on has an LY_-prefixed twin, and both must be set when
        /// both ranges are used.
        /// </summary>
        string sPayCodeGrossWage { get; set; }
        string LY_sPayCodeGrossWage { get; set; }
        string sProfileCode { get; set; }

        string sPayCodeBonus { get; set; }
        string LY_sPayCodeBonus { get; set; }
        string sPayCodeDirectorFees { get; set; }
        string LY_sPayCodeDirectorFees { get; set; }

        string sPayCodeGrossCommision { get; set; }
        string LY_sPayCodeGrossCommision { get; set; }

        string sPayCodePension { get; set; }
        string LY_sPayCodePension { get; set; }

        string sPayCodeTransPort { get; set; }
        string LY_sPayCodeTransPort { get; set; }

        /// <summary>
        /// Spelled with a capital O in COde, in both this member and its twin, and must be
        /// referenced exactly so.
        /// </summary>
        string sPayCOdeEntertainment { get; set; }
        string LY_sPayCOdeEntertainment { get; set; }

        string sPayCodeOther { get; set; }
        string LY_sPayCodeOther { get; set; }

        string sPayCodeGratuity { get; set; }
        string LY_sPayCodeGratuity { get; set; }

        string sPayCodeCompensation { get; set; }
        string LY_sPayCodeCompensation { get; set; }

        string sPayCodeNoticePay { get; set; }
        string LY_sPayCodeNoticePay { get; set; }

        string sPayCodeExGratia { get; set; }
        string LY_sPayCodeExGratia { get; set; }

        string sPayCodeOtherLumpSum { get; set; }
        string LY_sPayCodeOtherLumpSum { get; set; }

        string sLifeInsuranceDeduction { get; set; }
        /// <summary>
        /// Unlike the other twins, this one drops the s prefix, so it is LY_LifeInsuranceDeduction,
        /// not LY_sLifeInsuranceDeduction.
        /// </summary>
        string LY_LifeInsuranceDeduction { get; set; }

        /// <summary>
        /// The plain pair is listed before its LY_ twins here, not interleaved as in the members
        /// above.
        /// </summary>
        string sPayCodeBenefitInKind { get; set; }
        string sPayCodeOtherFundContribution { get; set; }

        string LY_sPayCodeBenefitInKind { get; set; }
        string LY_sPayCodeOtherFundContribution { get; set; }

        string EmpAllDropDown { get; set; }

        string sBfield { get; set; }
        /// <summary>
        /// bIsFundRound and bIsRound are separate flags.
        /// </summary>
        bool bIsFundRound { get; set; }
        string sFilterBy { get; set; }
        string sFilterValue { get; set; }

        bool bIsPrintEmpNo { get; set; }
        string sHeading { get; set; }
        bool bIsRound { get; set; }
        string sBatchIndicator { get; set; }
        string sAdjIrasYear { get; set; }
        bool bShowZeroSalary { get; set; }

        bool bAutoComputeResidentValue { get; set; }

        bool ISOverWriteHomeLeavePassageFromPayroll { get; set; }


        int iGRPId { get; set; }
        int iFormType { get; set; }
        bool bIsCompleteAppendix1 { get; set; }

        bool bIsOnlyTerminateEmp { get; set; }

        /// <summary>
        /// Readers must test the runtime type before using the value as a date.
        /// </summary>
        object dFormIR21Date { get; set; }  // Can be DateTime or String, hence the need for object
        int iDaysInYear { get; set; }

        bool IsSORTBY { get; set; }
        string FormName { get; set; }
        string RevisedCopy { get; set; }
        string SORTBY { get; set; }
        string UDRecordType { get; set; }
        string UDEditEmpNo { get; set; }

        bool CASUAL_EE_BORN_BY_ER { get; set; }
        bool IsMcoVersion { get; set; }
        string sCompany_MCO { get; set; }
        string EmpNo_MCO { get; set; }
        string FromPeriod_MCO { get; set; }
        string ToPeriod_MCO { get; set; }
        /// <summary>
        /// A StringBuilder is a reference type, so every holder of the same model appends to one
        /// shared buffer.
        /// </summary>
        StringBuilder Sb { get; set; }

        bool IsExcludeIr21Emp { get; set; }

        string BatchIndicatorFrom8AAmendment { get; set; }

        /// <summary>
        /// NSP_CODE1 and NSP_CODE2 are plain strings with no LY_ twins.
        /// </summary>
        string NSP_CODE1 { get; set; }
        string NSP_CODE2 { get; set; }

        bool IsVolOnly { get; set; }
        bool IsLoadQuery { get; set; }
        /// <summary>
        /// IsCeiling and IsRoundDown are strings despite the Is prefix, unlike the bool IsVolOnly
        /// and IsLoadQuery.
        /// </summary>
        string IsCeiling { get; set; }
        string IsRoundDown { get; set; }

    }
}
