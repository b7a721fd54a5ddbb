namespace Lorrerex.eSolution.ePayroll.EmpPcbEntryService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class EmpPcbEntryBALClient : System.ServiceModel.ClientBase<IEmpPcbEntryBAL>, IEmpPcbEntryBAL {
        
        public EmpPcbEntryBALClient() {
        }
        
        public EmpPcbEntryBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public EmpPcbEntryBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EmpPcbEntryBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EmpPcbEntryBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string TaxCalF_Get(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.TaxCalF_Get(accessTokenDB, param);
        }
        
        public System.Data.DataTable TaxCalF_GetDt(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.TaxCalF_GetDt(accessTokenDB, param);
        }
        
        public void TaxCalF_Save(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            base.Channel.TaxCalF_Save(accessTokenDB, param);
        }
        
        public int TaxCalF_Delete_ZeroPeriod(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.TaxCalF_Delete_ZeroPeriod(accessTokenDB, param);
        }
        
        public string Emp_TaxRef_My_Get(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.Emp_TaxRef_My_Get(accessTokenDB, param);
        }
        
        public void Emp_TaxRef_My_Save(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            base.Channel.Emp_TaxRef_My_Save(accessTokenDB, param);
        }
        
        public void Emp_TaxRef_My_Update(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            base.Channel.Emp_TaxRef_My_Update(accessTokenDB, param);
        }
        
        public void Emp_TaxRef_My_Delete(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            base.Channel.Emp_TaxRef_My_Delete(accessTokenDB, param);
        }
        
        public string PcbRef_Tbl_My_Get(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.PcbRef_Tbl_My_Get(accessTokenDB, param);
        }
        
        public string PcbRef_Tbl_My_Get_By_RefundCode(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.PcbRef_Tbl_My_Get_By_RefundCode(accessTokenDB, param);
        }
        
        public decimal GetCurMthTP1Relief(System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetCurMthTP1Relief(param);
        }
        
        public decimal GetCurMthTP1ReliefAnnuity(System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetCurMthTP1ReliefAnnuity(param);
        }
        
        public decimal GetAccumulatedRelief(System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetAccumulatedRelief(param);
        }
        
        public decimal GetAccumulatedTaxWage(System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetAccumulatedTaxWage(param);
        }
        
        public decimal GetAccumulatedELPDeduction(System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetAccumulatedELPDeduction(param);
        }
        
        public void GetEmpTaxCategory(System.Collections.Generic.Dictionary<string, object> param, ref string TaxCategory, ref string TaxCategoryGroup, ref int DEPENDENT_CHILD, ref bool KnowledgeWorker, ref bool ReturningExpert, int LoginYear, int DefaultYear, ref string DisabledIndividual, ref string DisabledSpouse) {
            base.Channel.GetEmpTaxCategory(param, ref TaxCategory, ref TaxCategoryGroup, ref DEPENDENT_CHILD, ref KnowledgeWorker, ref ReturningExpert, LoginYear, DefaultYear, ref DisabledIndividual, ref DisabledSpouse);
        }
        
        public decimal GetCurMthTaxRefundDeductionNonGroup(System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetCurMthTaxRefundDeductionNonGroup(param);
        }
        
        public decimal GetCurMthTaxRefundDeductionGrouped(System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetCurMthTaxRefundDeductionGrouped(param);
        }
        
        public decimal GetPCBRefundMaxRefund(System.Collections.Generic.Dictionary<string, object> param, string REFUND_CODE) {
            return base.Channel.GetPCBRefundMaxRefund(param, REFUND_CODE);
        }
        
        public decimal GetTaxRefundAccumAmt(System.Collections.Generic.Dictionary<string, object> param, string REFUND_CODE) {
            return base.Channel.GetTaxRefundAccumAmt(param, REFUND_CODE);
        }
        
        public void GetPCB_F(System.Collections.Generic.Dictionary<string, object> param, ref System.Collections.Generic.Dictionary<string, object> paramPCB_F) {
            base.Channel.GetPCB_F(param, ref paramPCB_F);
        }
        
        public decimal RTFCentNoRounding(decimal value) {
            return base.Channel.RTFCentNoRounding(value);
        }
        
        public decimal RTFHighest5Cent(decimal value) {
            return base.Channel.RTFHighest5Cent(value);
        }
        
        public decimal GetTaxRefundCurrentDeductionAmtByCode(System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetTaxRefundCurrentDeductionAmtByCode(param);
        }
        
        public decimal GetAccumulatedZakat(System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetAccumulatedZakat(param);
        }
        
        public System.Data.DataTable GetPrevEmploymentPayData(System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetPrevEmploymentPayData(param);
        }
        
        public decimal GetAccumulatedNETTPCB(System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetAccumulatedNETTPCB(param);
        }
        
        public decimal GetCurMthTaxRebetManualZakat(System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetCurMthTaxRebetManualZakat(param);
        }
        
        public decimal GetTaxExempt(System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetTaxExempt(param);
        }
        
        public string GetDescription(System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetDescription(param);
        }
        
        public System.Data.DataTable GetTaxExemption(System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetTaxExemption(param);
        }
        
        public decimal GetTaxExemptMaxLimit(System.Collections.Generic.Dictionary<string, object> param, string TaxExemptCode) {
            return base.Channel.GetTaxExemptMaxLimit(param, TaxExemptCode);
        }
        
        public decimal GetTaxExemptAccumAmt(System.Collections.Generic.Dictionary<string, object> param, string TaxExemptCode) {
            return base.Channel.GetTaxExemptAccumAmt(param, TaxExemptCode);
        }
        
        public string EmpTp2_Get_By_EmpNo(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.EmpTp2_Get_By_EmpNo(accessTokenDB, param);
        }
        
        public string EmpTp2_Save(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.EmpTp2_Save(accessTokenDB, param);
        }
        
        public string EmpTp2_Update(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.EmpTp2_Update(accessTokenDB, param);
        }
        
        public string EmpTp2_Delete(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.EmpTp2_Delete(accessTokenDB, param);
        }
        
        public string EmpTp2_DeleteByBatch(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.EmpTp2_DeleteByBatch(accessTokenDB, param);
        }
        
        public string EmpTp2_Generate(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.EmpTp2_Generate(accessTokenDB, param);
        }
        
        public string ToJson(System.Data.DataTable dt) {
            return base.Channel.ToJson(dt);
        }
        
        public System.Data.DataSet GetEmployeeFromPhtrx(string ProcessPeriod, string query, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetEmployeeFromPhtrx(ProcessPeriod, query, accessTokenDB);
        }
    }
}
