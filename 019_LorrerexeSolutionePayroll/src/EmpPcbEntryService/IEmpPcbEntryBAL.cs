namespace Lorrerex.eSolution.ePayroll.EmpPcbEntryService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EmpPcbEntryService.IEmpPcbEntryBAL")]
    public interface IEmpPcbEntryBAL {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/TaxCalF_Get", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/TaxCalF_GetResponse")]
        string TaxCalF_Get(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/TaxCalF_GetDt", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/TaxCalF_GetDtResponse")]
        System.Data.DataTable TaxCalF_GetDt(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/TaxCalF_Save", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/TaxCalF_SaveResponse")]
        void TaxCalF_Save(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/TaxCalF_Delete_ZeroPeriod", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/TaxCalF_Delete_ZeroPeriodResponse")]
        int TaxCalF_Delete_ZeroPeriod(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/Emp_TaxRef_My_Get", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/Emp_TaxRef_My_GetResponse")]
        string Emp_TaxRef_My_Get(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/Emp_TaxRef_My_Save", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/Emp_TaxRef_My_SaveResponse")]
        void Emp_TaxRef_My_Save(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/Emp_TaxRef_My_Update", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/Emp_TaxRef_My_UpdateResponse")]
        void Emp_TaxRef_My_Update(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/Emp_TaxRef_My_Delete", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/Emp_TaxRef_My_DeleteResponse")]
        void Emp_TaxRef_My_Delete(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/PcbRef_Tbl_My_Get", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/PcbRef_Tbl_My_GetResponse")]
        string PcbRef_Tbl_My_Get(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/PcbRef_Tbl_My_Get_By_RefundCode", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/PcbRef_Tbl_My_Get_By_RefundCodeResponse")]
        string PcbRef_Tbl_My_Get_By_RefundCode(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetCurMthTP1Relief", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetCurMthTP1ReliefResponse")]
        decimal GetCurMthTP1Relief(System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetCurMthTP1ReliefAnnuity", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetCurMthTP1ReliefAnnuityResponse")]
        decimal GetCurMthTP1ReliefAnnuity(System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetAccumulatedRelief", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetAccumulatedReliefResponse")]
        decimal GetAccumulatedRelief(System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetAccumulatedTaxWage", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetAccumulatedTaxWageResponse")]
        decimal GetAccumulatedTaxWage(System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetAccumulatedELPDeduction", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetAccumulatedELPDeductionResponse")]
        decimal GetAccumulatedELPDeduction(System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetEmpTaxCategory", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetEmpTaxCategoryResponse")]
        void GetEmpTaxCategory(System.Collections.Generic.Dictionary<string, object> param, ref string TaxCategory, ref string TaxCategoryGroup, ref int DEPENDENT_CHILD, ref bool KnowledgeWorker, ref bool ReturningExpert, int LoginYear, int DefaultYear, ref string DisabledIndividual, ref string DisabledSpouse);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetCurMthTaxRefundDeductionNonGroup", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetCurMthTaxRefundDeductionNonGroupResponse")]
        decimal GetCurMthTaxRefundDeductionNonGroup(System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetCurMthTaxRefundDeductionGrouped", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetCurMthTaxRefundDeductionGroupedResponse")]
        decimal GetCurMthTaxRefundDeductionGrouped(System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetPCBRefundMaxRefund", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetPCBRefundMaxRefundResponse")]
        decimal GetPCBRefundMaxRefund(System.Collections.Generic.Dictionary<string, object> param, string REFUND_CODE);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetTaxRefundAccumAmt", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetTaxRefundAccumAmtResponse")]
        decimal GetTaxRefundAccumAmt(System.Collections.Generic.Dictionary<string, object> param, string REFUND_CODE);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetPCB_F", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetPCB_FResponse")]
        void GetPCB_F(System.Collections.Generic.Dictionary<string, object> param, ref System.Collections.Generic.Dictionary<string, object> paramPCB_F);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/RTFCentNoRounding", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/RTFCentNoRoundingResponse")]
        decimal RTFCentNoRounding(decimal value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/RTFHighest5Cent", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/RTFHighest5CentResponse")]
        decimal RTFHighest5Cent(decimal value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetTaxRefundCurrentDeductionAmtByCode", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetTaxRefundCurrentDeductionAmtByCodeResponse")]
        decimal GetTaxRefundCurrentDeductionAmtByCode(System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetAccumulatedZakat", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetAccumulatedZakatResponse")]
        decimal GetAccumulatedZakat(System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetPrevEmploymentPayData", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetPrevEmploymentPayDataResponse")]
        System.Data.DataTable GetPrevEmploymentPayData(System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetAccumulatedNETTPCB", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetAccumulatedNETTPCBResponse")]
        decimal GetAccumulatedNETTPCB(System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetCurMthTaxRebetManualZakat", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetCurMthTaxRebetManualZakatResponse")]
        decimal GetCurMthTaxRebetManualZakat(System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetTaxExempt", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetTaxExemptResponse")]
        decimal GetTaxExempt(System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetDescription", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetDescriptionResponse")]
        string GetDescription(System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetTaxExemption", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetTaxExemptionResponse")]
        System.Data.DataTable GetTaxExemption(System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetTaxExemptMaxLimit", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetTaxExemptMaxLimitResponse")]
        decimal GetTaxExemptMaxLimit(System.Collections.Generic.Dictionary<string, object> param, string TaxExemptCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetTaxExemptAccumAmt", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetTaxExemptAccumAmtResponse")]
        decimal GetTaxExemptAccumAmt(System.Collections.Generic.Dictionary<string, object> param, string TaxExemptCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/EmpTp2_Get_By_EmpNo", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/EmpTp2_Get_By_EmpNoResponse")]
        string EmpTp2_Get_By_EmpNo(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/EmpTp2_Save", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/EmpTp2_SaveResponse")]
        string EmpTp2_Save(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/EmpTp2_Update", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/EmpTp2_UpdateResponse")]
        string EmpTp2_Update(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/EmpTp2_Delete", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/EmpTp2_DeleteResponse")]
        string EmpTp2_Delete(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/EmpTp2_DeleteByBatch", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/EmpTp2_DeleteByBatchResponse")]
        string EmpTp2_DeleteByBatch(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/EmpTp2_Generate", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/EmpTp2_GenerateResponse")]
        string EmpTp2_Generate(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/ToJson", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/ToJsonResponse")]
        string ToJson(System.Data.DataTable dt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmpPcbEntryBAL/GetEmployeeFromPhtrx", ReplyAction="http://tempuri.org/IEmpPcbEntryBAL/GetEmployeeFromPhtrxResponse")]
        System.Data.DataSet GetEmployeeFromPhtrx(string ProcessPeriod, string query, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
    }
}
