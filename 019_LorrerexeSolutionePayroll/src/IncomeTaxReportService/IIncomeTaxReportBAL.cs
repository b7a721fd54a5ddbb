namespace Lorrerex.eSolution.ePayroll.IncomeTaxReportService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="IncomeTaxReportService.IIncomeTaxReportBAL")]
    public interface IIncomeTaxReportBAL {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/PrepareReport", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/PrepareReportResponse")]
        System.Data.DataSet PrepareReport(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/PrepareReport", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/PrepareReportResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> PrepareReportAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/ToJson", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/ToJsonResponse")]
        string ToJson(System.Data.DataTable dt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/ToJson", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/ToJsonResponse")]
        System.Threading.Tasks.Task<string> ToJsonAsync(System.Data.DataTable dt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/EABenefit_GetByEmpNo", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/EABenefit_GetByEmpNoResponse")]
        string EABenefit_GetByEmpNo(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/EABenefit_GetByEmpNo", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/EABenefit_GetByEmpNoResponse")]
        System.Threading.Tasks.Task<string> EABenefit_GetByEmpNoAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/GetAllowanceForBenefitInKind", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/GetAllowanceForBenefitInKindResponse")]
        string GetAllowanceForBenefitInKind(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/GetAllowanceForBenefitInKind", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/GetAllowanceForBenefitInKindResponse")]
        System.Threading.Tasks.Task<string> GetAllowanceForBenefitInKindAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/EABenefit_Insert", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/EABenefit_InsertResponse")]
        void EABenefit_Insert(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/EABenefit_Insert", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/EABenefit_InsertResponse")]
        System.Threading.Tasks.Task EABenefit_InsertAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/EABenefit_Update", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/EABenefit_UpdateResponse")]
        void EABenefit_Update(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/EABenefit_Update", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/EABenefit_UpdateResponse")]
        System.Threading.Tasks.Task EABenefit_UpdateAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/EABenefit_Delete", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/EABenefit_DeleteResponse")]
        void EABenefit_Delete(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/EABenefit_Delete", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/EABenefit_DeleteResponse")]
        System.Threading.Tasks.Task EABenefit_DeleteAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/EABenefitDetail_Insert", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/EABenefitDetail_InsertResponse")]
        void EABenefitDetail_Insert(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/EABenefitDetail_Insert", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/EABenefitDetail_InsertResponse")]
        System.Threading.Tasks.Task EABenefitDetail_InsertAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/EABenefitDetail_Delete", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/EABenefitDetail_DeleteResponse")]
        void EABenefitDetail_Delete(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/EABenefitDetail_Delete", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/EABenefitDetail_DeleteResponse")]
        System.Threading.Tasks.Task EABenefitDetail_DeleteAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/EABenefitDetail_Get", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/EABenefitDetail_GetResponse")]
        string EABenefitDetail_Get(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/EABenefitDetail_Get", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/EABenefitDetail_GetResponse")]
        System.Threading.Tasks.Task<string> EABenefitDetail_GetAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/GetForBenefitInKindChecking", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/GetForBenefitInKindCheckingResponse")]
        System.Data.DataSet GetForBenefitInKindChecking(System.Collections.Generic.Dictionary<string, object> param, System.Collections.Generic.List<string> lst, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/GetForBenefitInKindChecking", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/GetForBenefitInKindCheckingResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> GetForBenefitInKindCheckingAsync(System.Collections.Generic.Dictionary<string, object> param, System.Collections.Generic.List<string> lst, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/ImportBenefitInKind", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/ImportBenefitInKindResponse")]
        void ImportBenefitInKind(System.Data.DataTable dt, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/ImportBenefitInKind", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/ImportBenefitInKindResponse")]
        System.Threading.Tasks.Task ImportBenefitInKindAsync(System.Data.DataTable dt, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/ImportBenefitInKindDetail", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/ImportBenefitInKindDetailResponse")]
        void ImportBenefitInKindDetail(System.Data.DataTable dt, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/ImportBenefitInKindDetail", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/ImportBenefitInKindDetailResponse")]
        System.Threading.Tasks.Task ImportBenefitInKindDetailAsync(System.Data.DataTable dt, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/GetAllowanceCodeByCodeAndYear", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/GetAllowanceCodeByCodeAndYearResponse")]
        string GetAllowanceCodeByCodeAndYear(string Code, string Year, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/PrepareReportForSlipJawapanPCB", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/PrepareReportForSlipJawapanPCBResponse")]
        System.Data.DataSet PrepareReportForSlipJawapanPCB(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/PrepareReportForSlipJawapanPCB", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/PrepareReportForSlipJawapanPCBResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> PrepareReportForSlipJawapanPCBAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/GetSLIPJWP", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/GetSLIPJWPResponse")]
        string GetSLIPJWP(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/GetSLIPJWP", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/GetSLIPJWPResponse")]
        System.Threading.Tasks.Task<string> GetSLIPJWPAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/SaveSLIPJWP", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/SaveSLIPJWPResponse")]
        void SaveSLIPJWP(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.SLIPJWP> lstSLIPJWP, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/SaveSLIPJWP", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/SaveSLIPJWPResponse")]
        System.Threading.Tasks.Task SaveSLIPJWPAsync(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.SLIPJWP> lstSLIPJWP, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/DeleteSLIPJWP", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/DeleteSLIPJWPResponse")]
        void DeleteSLIPJWP(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/DeleteSLIPJWP", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/DeleteSLIPJWPResponse")]
        System.Threading.Tasks.Task DeleteSLIPJWPAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/PrepareReportForEForm", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/PrepareReportForEFormResponse")]
        Lorrerex.eSolution.ePayroll.BO.EFormReturnTypes PrepareReportForEForm(System.Collections.Generic.Dictionary<string, object> param, System.Collections.Generic.List<string> lst, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/PrepareReportForEForm", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/PrepareReportForEFormResponse")]
        System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.BO.EFormReturnTypes> PrepareReportForEFormAsync(System.Collections.Generic.Dictionary<string, object> param, System.Collections.Generic.List<string> lst, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/PrepareReportForSectionGAppendix", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/PrepareReportForSectionGAppendixResponse")]
        System.Data.DataSet PrepareReportForSectionGAppendix(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIncomeTaxReportBAL/PrepareReportForSectionGAppendix", ReplyAction="http://tempuri.org/IIncomeTaxReportBAL/PrepareReportForSectionGAppendixResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> PrepareReportForSectionGAppendixAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
    }
}
