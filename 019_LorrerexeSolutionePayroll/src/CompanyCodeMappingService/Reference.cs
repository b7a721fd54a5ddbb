namespace Lorrerex.eSolution.ePayroll.CompanyCodeMappingService {
    using System.Data;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Insert", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class InsertRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public Lorrerex.eSolution.ePayroll.BO.AccessToken acessToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Lorrerex.eSolution.ePayroll.BO.CompanyCodeMapping companyCodeMapping;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string errMsg;
        
        public InsertRequest() {
        }
        
        public InsertRequest(Lorrerex.eSolution.ePayroll.BO.AccessToken acessToken, Lorrerex.eSolution.ePayroll.BO.CompanyCodeMapping companyCodeMapping, string errMsg) {
            this.acessToken = acessToken;
            this.companyCodeMapping = companyCodeMapping;
            this.errMsg = errMsg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="InsertResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class InsertResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool InsertResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string errMsg;
        
        public InsertResponse() {
        }
        
        public InsertResponse(bool InsertResult, string errMsg) {
            this.InsertResult = InsertResult;
            this.errMsg = errMsg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Update", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UpdateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Lorrerex.eSolution.ePayroll.BO.CompanyCodeMapping companyCodeMapping;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string errMsg;
        
        public UpdateRequest() {
        }
        
        public UpdateRequest(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, Lorrerex.eSolution.ePayroll.BO.CompanyCodeMapping companyCodeMapping, string errMsg) {
            this.accessToken = accessToken;
            this.companyCodeMapping = companyCodeMapping;
            this.errMsg = errMsg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class UpdateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool UpdateResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string errMsg;
        
        public UpdateResponse() {
        }
        
        public UpdateResponse(bool UpdateResult, string errMsg) {
            this.UpdateResult = UpdateResult;
            this.errMsg = errMsg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CompanyCodeMappingBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.ICompanyCodeMappingBAL>, Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.ICompanyCodeMappingBAL {
        
        public CompanyCodeMappingBALClient() {
        }
        
        public CompanyCodeMappingBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CompanyCodeMappingBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CompanyCodeMappingBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CompanyCodeMappingBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet Load(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.Load(accessToken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.LoadAsync(accessToken);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.InsertResponse Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.ICompanyCodeMappingBAL.Insert(Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.InsertRequest request) {
            return base.Channel.Insert(request);
        }
        
        public bool Insert(Lorrerex.eSolution.ePayroll.BO.AccessToken acessToken, Lorrerex.eSolution.ePayroll.BO.CompanyCodeMapping companyCodeMapping, ref string errMsg) {
            Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.InsertRequest inValue = new Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.InsertRequest();
            inValue.acessToken = acessToken;
            inValue.companyCodeMapping = companyCodeMapping;
            inValue.errMsg = errMsg;
            Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.InsertResponse retVal = ((Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.ICompanyCodeMappingBAL)(this)).Insert(inValue);
            errMsg = retVal.errMsg;
            return retVal.InsertResult;
        }
        
        public System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.InsertResponse> InsertAsync(Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.InsertRequest request) {
            return base.Channel.InsertAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.UpdateResponse Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.ICompanyCodeMappingBAL.Update(Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.UpdateRequest request) {
            return base.Channel.Update(request);
        }
        
        public bool Update(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, Lorrerex.eSolution.ePayroll.BO.CompanyCodeMapping companyCodeMapping, ref string errMsg) {
            Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.UpdateRequest inValue = new Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.UpdateRequest();
            inValue.accessToken = accessToken;
            inValue.companyCodeMapping = companyCodeMapping;
            inValue.errMsg = errMsg;
            Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.UpdateResponse retVal = ((Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.ICompanyCodeMappingBAL)(this)).Update(inValue);
            errMsg = retVal.errMsg;
            return retVal.UpdateResult;
        }
        
        public System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.UpdateResponse> UpdateAsync(Lorrerex.eSolution.ePayroll.CompanyCodeMappingService.UpdateRequest request) {
            return base.Channel.UpdateAsync(request);
        }
        
        public bool Delete(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, int id) {
            return base.Channel.Delete(accessToken, id);
        }
        
        public System.Threading.Tasks.Task<bool> DeleteAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, int id) {
            return base.Channel.DeleteAsync(accessToken, id);
        }
    }
}
