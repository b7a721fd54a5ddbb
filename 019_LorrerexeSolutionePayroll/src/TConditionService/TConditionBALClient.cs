namespace Lorrerex.eSolution.ePayroll.TConditionService {
    using System.Data;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class TConditionBALClient : System.ServiceModel.ClientBase<ITConditionBAL>, ITConditionBAL {
        
        public TConditionBALClient() {
        }
        
        public TConditionBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public TConditionBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TConditionBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TConditionBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.TCondition tcondition, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Delete(tcondition, accesstoken);
        }
        
        public void Insert(ref Lorrerex.eSolution.ePayroll.BO.TCondition tcondition, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Insert(ref tcondition, accesstoken);
        }
        
        public DataSet Load(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Load(accesstoken);
        }
        
        public System.Data.DataSet LoadbyTHeader(Lorrerex.eSolution.ePayroll.BO.THeader theader, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadbyTHeader(theader, accesstoken);
        }
        
        public System.Data.DataSet LoadbyTemplateName(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadbyTemplateName(accesstoken);
        }
        
        public void Update(Lorrerex.eSolution.ePayroll.BO.TCondition tcondition, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Update(tcondition, accesstoken);
        }
    }
}
