namespace Lorrerex.eSolution.ePayroll.GLCustomMappingService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Insert", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class InsertRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public Lorrerex.eSolution.ePayroll.BO.GLCustomMapping glCustomMapping;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Lorrerex.eSolution.ePayroll.BO.AccessToken acessToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string errMsg;
        
        public InsertRequest() {
        }
        
        public InsertRequest(Lorrerex.eSolution.ePayroll.BO.GLCustomMapping glCustomMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken acessToken, string errMsg) {
            this.glCustomMapping = glCustomMapping;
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
        public Lorrerex.eSolution.ePayroll.BO.GLCustomMapping glCustomMapping;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string errMsg;
        
        public UpdateRequest() {
        }
        
        public UpdateRequest(Lorrerex.eSolution.ePayroll.BO.GLCustomMapping glCustomMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, string errMsg) {
            this.glCustomMapping = glCustomMapping;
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="Delete", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class DeleteRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public Lorrerex.eSolution.ePayroll.BO.GLCustomMapping glCustomMapping;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string errMsg;
        
        public DeleteRequest() {
        }
        
        public DeleteRequest(Lorrerex.eSolution.ePayroll.BO.GLCustomMapping glCustomMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, string errMsg) {
            this.glCustomMapping = glCustomMapping;
            this.accessToken = accessToken;
            this.errMsg = errMsg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class DeleteResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool DeleteResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string errMsg;
        
        public DeleteResponse() {
        }
        
        public DeleteResponse(bool DeleteResult, string errMsg) {
            this.DeleteResult = DeleteResult;
            this.errMsg = errMsg;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GLCustomMappingBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.GLCustomMappingService.IGLCustomMappingBAL>, Lorrerex.eSolution.ePayroll.GLCustomMappingService.IGLCustomMappingBAL {
        public GLCustomMappingBALClient() {
        }
        
        public GLCustomMappingBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public GLCustomMappingBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GLCustomMappingBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GLCustomMappingBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadAll(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAll(accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadAllAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllAsync(accesstoken);
        }
        
        public System.Data.DataSet LoadAllCondition(Lorrerex.eSolution.ePayroll.BO.GLCustomMapping glCustomMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllCondition(glCustomMapping, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadAllConditionAsync(Lorrerex.eSolution.ePayroll.BO.GLCustomMapping glCustomMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllConditionAsync(glCustomMapping, accesstoken);
        }
        
        public System.Data.DataSet Load(Lorrerex.eSolution.ePayroll.BO.GLCustomMapping glCustomMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Load(glCustomMapping, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadAsync(Lorrerex.eSolution.ePayroll.BO.GLCustomMapping glCustomMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAsync(glCustomMapping, accesstoken);
        }
        
        public System.Data.DataSet LoadByID(Lorrerex.eSolution.ePayroll.BO.GLCustomMapping glCustomMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadByID(glCustomMapping, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadByIDAsync(Lorrerex.eSolution.ePayroll.BO.GLCustomMapping glCustomMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadByIDAsync(glCustomMapping, accesstoken);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Lorrerex.eSolution.ePayroll.GLCustomMappingService.InsertResponse Lorrerex.eSolution.ePayroll.GLCustomMappingService.IGLCustomMappingBAL.Insert(Lorrerex.eSolution.ePayroll.GLCustomMappingService.InsertRequest request) {
            return base.Channel.Insert(request);
        }
        
        public bool Insert(Lorrerex.eSolution.ePayroll.BO.GLCustomMapping glCustomMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken acessToken, ref string errMsg) {
            Lorrerex.eSolution.ePayroll.GLCustomMappingService.InsertRequest inValue = new Lorrerex.eSolution.ePayroll.GLCustomMappingService.InsertRequest();
            inValue.glCustomMapping = glCustomMapping;
            inValue.acessToken = acessToken;
            inValue.errMsg = errMsg;
            Lorrerex.eSolution.ePayroll.GLCustomMappingService.InsertResponse retVal = ((Lorrerex.eSolution.ePayroll.GLCustomMappingService.IGLCustomMappingBAL)(this)).Insert(inValue);
            errMsg = retVal.errMsg;
            return retVal.InsertResult;
        }
        
        public System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.GLCustomMappingService.InsertResponse> InsertAsync(Lorrerex.eSolution.ePayroll.GLCustomMappingService.InsertRequest request) {
            return base.Channel.InsertAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Lorrerex.eSolution.ePayroll.GLCustomMappingService.UpdateResponse Lorrerex.eSolution.ePayroll.GLCustomMappingService.IGLCustomMappingBAL.Update(Lorrerex.eSolution.ePayroll.GLCustomMappingService.UpdateRequest request) {
            return base.Channel.Update(request);
        }
        
        public bool Update(Lorrerex.eSolution.ePayroll.BO.GLCustomMapping glCustomMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, ref string errMsg) {
            Lorrerex.eSolution.ePayroll.GLCustomMappingService.UpdateRequest inValue = new Lorrerex.eSolution.ePayroll.GLCustomMappingService.UpdateRequest();
            inValue.glCustomMapping = glCustomMapping;
            inValue.accessToken = accessToken;
            inValue.errMsg = errMsg;
            Lorrerex.eSolution.ePayroll.GLCustomMappingService.UpdateResponse retVal = ((Lorrerex.eSolution.ePayroll.GLCustomMappingService.IGLCustomMappingBAL)(this)).Update(inValue);
            errMsg = retVal.errMsg;
            return retVal.UpdateResult;
        }
        
        public System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.GLCustomMappingService.UpdateResponse> UpdateAsync(Lorrerex.eSolution.ePayroll.GLCustomMappingService.UpdateRequest request) {
            return base.Channel.UpdateAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Lorrerex.eSolution.ePayroll.GLCustomMappingService.DeleteResponse Lorrerex.eSolution.ePayroll.GLCustomMappingService.IGLCustomMappingBAL.Delete(Lorrerex.eSolution.ePayroll.GLCustomMappingService.DeleteRequest request) {
            return base.Channel.Delete(request);
        }
        
        public bool Delete(Lorrerex.eSolution.ePayroll.BO.GLCustomMapping glCustomMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, ref string errMsg) {
            Lorrerex.eSolution.ePayroll.GLCustomMappingService.DeleteRequest inValue = new Lorrerex.eSolution.ePayroll.GLCustomMappingService.DeleteRequest();
            inValue.glCustomMapping = glCustomMapping;
            inValue.accessToken = accessToken;
            inValue.errMsg = errMsg;
            Lorrerex.eSolution.ePayroll.GLCustomMappingService.DeleteResponse retVal = ((Lorrerex.eSolution.ePayroll.GLCustomMappingService.IGLCustomMappingBAL)(this)).Delete(inValue);
            errMsg = retVal.errMsg;
            return retVal.DeleteResult;
        }
        
        public System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.GLCustomMappingService.DeleteResponse> DeleteAsync(Lorrerex.eSolution.ePayroll.GLCustomMappingService.DeleteRequest request) {
            return base.Channel.DeleteAsync(request);
        }
    }
}
