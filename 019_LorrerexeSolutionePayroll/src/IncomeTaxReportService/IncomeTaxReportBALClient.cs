namespace Lorrerex.eSolution.ePayroll.IncomeTaxReportService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class IncomeTaxReportBALClient : System.ServiceModel.ClientBase<IIncomeTaxReportBAL>, IIncomeTaxReportBAL {
        
        public IncomeTaxReportBALClient() {
        }
        
        public IncomeTaxReportBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public IncomeTaxReportBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IncomeTaxReportBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IncomeTaxReportBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet PrepareReport(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.PrepareReport(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> PrepareReportAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.PrepareReportAsync(param, accessTokenDB);
        }
        
        public string ToJson(System.Data.DataTable dt) {
            return base.Channel.ToJson(dt);
        }
        
        public System.Threading.Tasks.Task<string> ToJsonAsync(System.Data.DataTable dt) {
            return base.Channel.ToJsonAsync(dt);
        }
        
        public string EABenefit_GetByEmpNo(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.EABenefit_GetByEmpNo(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task<string> EABenefit_GetByEmpNoAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.EABenefit_GetByEmpNoAsync(param, accessTokenDB);
        }
        
        public string GetAllowanceForBenefitInKind(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetAllowanceForBenefitInKind(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task<string> GetAllowanceForBenefitInKindAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetAllowanceForBenefitInKindAsync(param, accessTokenDB);
        }
        
        public void EABenefit_Insert(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.EABenefit_Insert(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task EABenefit_InsertAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.EABenefit_InsertAsync(param, accessTokenDB);
        }
        
        public void EABenefit_Update(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.EABenefit_Update(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task EABenefit_UpdateAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.EABenefit_UpdateAsync(param, accessTokenDB);
        }
        
        public void EABenefit_Delete(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.EABenefit_Delete(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task EABenefit_DeleteAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.EABenefit_DeleteAsync(param, accessTokenDB);
        }
        
        public void EABenefitDetail_Insert(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.EABenefitDetail_Insert(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task EABenefitDetail_InsertAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.EABenefitDetail_InsertAsync(param, accessTokenDB);
        }
        
        public void EABenefitDetail_Delete(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.EABenefitDetail_Delete(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task EABenefitDetail_DeleteAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.EABenefitDetail_DeleteAsync(param, accessTokenDB);
        }
        
        public string EABenefitDetail_Get(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.EABenefitDetail_Get(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task<string> EABenefitDetail_GetAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.EABenefitDetail_GetAsync(param, accessTokenDB);
        }
        
        public System.Data.DataSet GetForBenefitInKindChecking(System.Collections.Generic.Dictionary<string, object> param, System.Collections.Generic.List<string> lst, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetForBenefitInKindChecking(param, lst, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> GetForBenefitInKindCheckingAsync(System.Collections.Generic.Dictionary<string, object> param, System.Collections.Generic.List<string> lst, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetForBenefitInKindCheckingAsync(param, lst, accessTokenDB);
        }
        
        public void ImportBenefitInKind(System.Data.DataTable dt, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj) {
            base.Channel.ImportBenefitInKind(dt, accessTokenDB, obj);
        }
        
        public System.Threading.Tasks.Task ImportBenefitInKindAsync(System.Data.DataTable dt, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj) {
            return base.Channel.ImportBenefitInKindAsync(dt, accessTokenDB, obj);
        }
        
        public void ImportBenefitInKindDetail(System.Data.DataTable dt, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj) {
            base.Channel.ImportBenefitInKindDetail(dt, accessTokenDB, obj);
        }
        
        public System.Threading.Tasks.Task ImportBenefitInKindDetailAsync(System.Data.DataTable dt, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj) {
            return base.Channel.ImportBenefitInKindDetailAsync(dt, accessTokenDB, obj);
        }
        
        public string GetAllowanceCodeByCodeAndYear(string Code, string Year, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetAllowanceCodeByCodeAndYear(Code, Year, accessTokenDB);
        }
        
        public System.Data.DataSet PrepareReportForSlipJawapanPCB(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.PrepareReportForSlipJawapanPCB(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> PrepareReportForSlipJawapanPCBAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.PrepareReportForSlipJawapanPCBAsync(param, accessTokenDB);
        }
        
        public string GetSLIPJWP(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetSLIPJWP(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task<string> GetSLIPJWPAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetSLIPJWPAsync(param, accessTokenDB);
        }
        
        public void SaveSLIPJWP(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.SLIPJWP> lstSLIPJWP, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.SaveSLIPJWP(lstSLIPJWP, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task SaveSLIPJWPAsync(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.SLIPJWP> lstSLIPJWP, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.SaveSLIPJWPAsync(lstSLIPJWP, accessTokenDB);
        }
        
        public void DeleteSLIPJWP(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.DeleteSLIPJWP(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task DeleteSLIPJWPAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.DeleteSLIPJWPAsync(param, accessTokenDB);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.EFormReturnTypes PrepareReportForEForm(System.Collections.Generic.Dictionary<string, object> param, System.Collections.Generic.List<string> lst, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.PrepareReportForEForm(param, lst, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.BO.EFormReturnTypes> PrepareReportForEFormAsync(System.Collections.Generic.Dictionary<string, object> param, System.Collections.Generic.List<string> lst, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.PrepareReportForEFormAsync(param, lst, accessTokenDB);
        }
        
        public System.Data.DataSet PrepareReportForSectionGAppendix(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.PrepareReportForSectionGAppendix(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> PrepareReportForSectionGAppendixAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.PrepareReportForSectionGAppendixAsync(param, accessTokenDB);
        }
    }
}
