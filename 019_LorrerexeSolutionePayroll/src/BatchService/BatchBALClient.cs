namespace Lorrerex.eSolution.ePayroll.BatchService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class BatchBALClient : System.ServiceModel.ClientBase<IBatchBAL>, IBatchBAL {
        
        public BatchBALClient() {
        }
        
        public BatchBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public BatchBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public BatchBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public BatchBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadQuerybyBatchPeriodCycle(Lorrerex.eSolution.ePayroll.BO.Batch BatchObj, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.LoadQuerybyBatchPeriodCycle(BatchObj, AccessObj);
        }
        
        public void Insert(Lorrerex.eSolution.ePayroll.BO.Batch batch, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Insert(batch, accesstoken);
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.Batch batch, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Delete(batch, accesstoken);
        }
        
        public void UpdateByReportID(Lorrerex.eSolution.ePayroll.BO.Batch batch, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            base.Channel.UpdateByReportID(batch, AccessObj);
        }

        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Batch> LoadByPeriodCycle(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.LoadByPeriodCycle(period, cycle, AccessObj);
        }
    }
}
