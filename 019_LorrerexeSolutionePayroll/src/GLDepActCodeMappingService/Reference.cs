namespace Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Insert", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class InsertRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping depActCodeMapping;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Lorrerex.eSolution.ePayroll.BO.AccessToken acessToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string errMsg;
        
        public InsertRequest() {
        }
        
        public InsertRequest(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping depActCodeMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken acessToken, string errMsg) {
            this.depActCodeMapping = depActCodeMapping;
            this.acessToken = acessToken;
            this.errMsg = errMsg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="InsertResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class InsertResponse {
        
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
    public class UpdateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping depActCodeMapping;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string errMsg;
        
        public UpdateRequest() {
        }
        
        public UpdateRequest(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping depActCodeMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, string errMsg) {
            this.depActCodeMapping = depActCodeMapping;
            this.accessToken = accessToken;
            this.errMsg = errMsg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class UpdateResponse {
        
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
    public class GLDepActCodeMappingBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.IGLDepActCodeMappingBAL>, Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.IGLDepActCodeMappingBAL {
        public GLDepActCodeMappingBALClient() {
        }
        
        public GLDepActCodeMappingBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public GLDepActCodeMappingBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GLDepActCodeMappingBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GLDepActCodeMappingBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet Load(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping depActCodeMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Load(depActCodeMapping, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadAsync(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping depActCodeMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAsync(depActCodeMapping, accesstoken);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.InsertResponse Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.IGLDepActCodeMappingBAL.Insert(Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.InsertRequest request) {
            return base.Channel.Insert(request);
        }
        
        public bool Insert(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping depActCodeMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken acessToken, ref string errMsg) {
            Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.InsertRequest inValue = new Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.InsertRequest();
            inValue.depActCodeMapping = depActCodeMapping;
            inValue.acessToken = acessToken;
            inValue.errMsg = errMsg;
            Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.InsertResponse retVal = ((Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.IGLDepActCodeMappingBAL)(this)).Insert(inValue);
            errMsg = retVal.errMsg;
            return retVal.InsertResult;
        }
        
        public System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.InsertResponse> InsertAsync(Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.InsertRequest request) {
            return base.Channel.InsertAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.UpdateResponse Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.IGLDepActCodeMappingBAL.Update(Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.UpdateRequest request) {
            return base.Channel.Update(request);
        }
        
        public bool Update(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping depActCodeMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, ref string errMsg) {
            Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.UpdateRequest inValue = new Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.UpdateRequest();
            inValue.depActCodeMapping = depActCodeMapping;
            inValue.accessToken = accessToken;
            inValue.errMsg = errMsg;
            Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.UpdateResponse retVal = ((Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.IGLDepActCodeMappingBAL)(this)).Update(inValue);
            errMsg = retVal.errMsg;
            return retVal.UpdateResult;
        }
        
        public System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.UpdateResponse> UpdateAsync(Lorrerex.eSolution.ePayroll.GLDepActCodeMappingService.UpdateRequest request) {
            return base.Channel.UpdateAsync(request);
        }
        
        public bool Delete(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping depActCodeMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.Delete(depActCodeMapping, accessToken);
        }
        
        public System.Threading.Tasks.Task<bool> DeleteAsync(Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping depActCodeMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.DeleteAsync(depActCodeMapping, accessToken);
        }
    }
}
