namespace Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Insert", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class InsertRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping cstDepCatMapping;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Lorrerex.eSolution.ePayroll.BO.AccessToken acessToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string errMsg;
        
        public InsertRequest() {
        }
        
        public InsertRequest(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping cstDepCatMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken acessToken, string errMsg) {
            this.cstDepCatMapping = cstDepCatMapping;
            this.acessToken = acessToken;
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
        public Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping cstDepCatMapping;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string errMsg;
        
        public UpdateRequest() {
        }
        
        public UpdateRequest(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping cstDepCatMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, string errMsg) {
            this.cstDepCatMapping = cstDepCatMapping;
            this.accessToken = accessToken;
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
    public partial class GLCstDepCatMappingBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.IGLCstDepCatMappingBAL>, Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.IGLCstDepCatMappingBAL {
        
        public GLCstDepCatMappingBALClient() {
        }
        
        public GLCstDepCatMappingBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public GLCstDepCatMappingBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GLCstDepCatMappingBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GLCstDepCatMappingBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet Load(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping cstDepCatMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Load(cstDepCatMapping, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadAsync(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping cstDepCatMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAsync(cstDepCatMapping, accesstoken);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.InsertResponse Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.IGLCstDepCatMappingBAL.Insert(Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.InsertRequest request) {
            return base.Channel.Insert(request);
        }
        
        public bool Insert(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping cstDepCatMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken acessToken, ref string errMsg) {
            Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.InsertRequest inValue = new Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.InsertRequest();
            inValue.cstDepCatMapping = cstDepCatMapping;
            inValue.acessToken = acessToken;
            inValue.errMsg = errMsg;
            Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.InsertResponse retVal = ((Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.IGLCstDepCatMappingBAL)(this)).Insert(inValue);
            errMsg = retVal.errMsg;
            return retVal.InsertResult;
        }
        
        public System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.InsertResponse> InsertAsync(Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.InsertRequest request) {
            return base.Channel.InsertAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.UpdateResponse Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.IGLCstDepCatMappingBAL.Update(Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.UpdateRequest request) {
            return base.Channel.Update(request);
        }
        
        public bool Update(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping cstDepCatMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, ref string errMsg) {
            Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.UpdateRequest inValue = new Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.UpdateRequest();
            inValue.cstDepCatMapping = cstDepCatMapping;
            inValue.accessToken = accessToken;
            inValue.errMsg = errMsg;
            Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.UpdateResponse retVal = ((Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.IGLCstDepCatMappingBAL)(this)).Update(inValue);
            errMsg = retVal.errMsg;
            return retVal.UpdateResult;
        }
        
        public System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.UpdateResponse> UpdateAsync(Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService.UpdateRequest request) {
            return base.Channel.UpdateAsync(request);
        }
        
        public bool Delete(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping cstDepCatMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.Delete(cstDepCatMapping, accessToken);
        }
        
        public System.Threading.Tasks.Task<bool> DeleteAsync(Lorrerex.eSolution.ePayroll.BO.GLCstDepCatMapping cstDepCatMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.DeleteAsync(cstDepCatMapping, accessToken);
        }
    }
}
