namespace Lorrerex.eSolution.ePayroll.WorkerMovementService
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Data;
    using Lorrerex.eSolution.ePayroll.BO;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContractAttribute(WrapperName="LoadSingle", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LoadSingleRequest
    {
        
        [MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public Lorrerex.eSolution.ePayroll.BO.WorkerMovement worker;
        
        [MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;
        
        public LoadSingleRequest()
        {
        }
        
        public LoadSingleRequest(Lorrerex.eSolution.ePayroll.BO.WorkerMovement worker, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            this.worker = worker;
            this.accesstoken = accesstoken;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContractAttribute(WrapperName="LoadSingleResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class LoadSingleResponse
    {
        
        [MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public Lorrerex.eSolution.ePayroll.BO.WorkerMovement worker;
        
        public LoadSingleResponse()
        {
        }
        
        public LoadSingleResponse(Lorrerex.eSolution.ePayroll.BO.WorkerMovement worker)
        {
            this.worker = worker;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class WorkerMovementBALClient : System.ServiceModel.ClientBase<WorkerMovementService.IWorkerMovementBAL>, WorkerMovementService.IWorkerMovementBAL
    {
        
        public WorkerMovementBALClient()
        {
        }
        
        public WorkerMovementBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public WorkerMovementBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public WorkerMovementBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public WorkerMovementBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.WorkerMovement worker, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            base.Channel.Delete(worker, accesstoken);
        }
        
        public System.Threading.Tasks.Task DeleteAsync(Lorrerex.eSolution.ePayroll.BO.WorkerMovement worker, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.DeleteAsync(worker, accesstoken);
        }
        
        public void Insert(Lorrerex.eSolution.ePayroll.BO.WorkerMovement worker, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            base.Channel.Insert(worker, accesstoken);
        }
        
        public System.Threading.Tasks.Task InsertAsync(Lorrerex.eSolution.ePayroll.BO.WorkerMovement worker, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.InsertAsync(worker, accesstoken);
        }
        
        public System.Data.DataSet Load(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.Load(accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadAsync(accesstoken);
        }
        
        public System.Data.DataSet LoadByEmpNo(Lorrerex.eSolution.ePayroll.BO.WorkerMovement worker, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadByEmpNo(worker, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadByEmpNoAsync(Lorrerex.eSolution.ePayroll.BO.WorkerMovement worker, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadByEmpNoAsync(worker, accesstoken);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WorkerMovementService.LoadSingleResponse WorkerMovementService.IWorkerMovementBAL.LoadSingle(WorkerMovementService.LoadSingleRequest request)
        {
            return base.Channel.LoadSingle(request);
        }
        
        public void LoadSingle(ref Lorrerex.eSolution.ePayroll.BO.WorkerMovement worker, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            WorkerMovementService.LoadSingleRequest inValue = new WorkerMovementService.LoadSingleRequest();
            inValue.worker = worker;
            inValue.accesstoken = accesstoken;
            WorkerMovementService.LoadSingleResponse retVal = ((WorkerMovementService.IWorkerMovementBAL)(this)).LoadSingle(inValue);
            worker = retVal.worker;
        }
        
        public System.Threading.Tasks.Task<WorkerMovementService.LoadSingleResponse> LoadSingleAsync(WorkerMovementService.LoadSingleRequest request)
        {
            return base.Channel.LoadSingleAsync(request);
        }
        
        public void Update(Lorrerex.eSolution.ePayroll.BO.WorkerMovement worker, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            base.Channel.Update(worker, accesstoken);
        }
        
        public System.Threading.Tasks.Task UpdateAsync(Lorrerex.eSolution.ePayroll.BO.WorkerMovement worker, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.UpdateAsync(worker, accesstoken);
        }
    }
}
