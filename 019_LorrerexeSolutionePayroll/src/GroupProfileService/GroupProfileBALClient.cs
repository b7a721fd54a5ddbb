namespace Lorrerex.eSolution.ePayroll.GroupProfileService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GroupProfileBALClient : System.ServiceModel.ClientBase<IGroupProfileBAL>, IGroupProfileBAL {
        
        public GroupProfileBALClient() {
        }
        
        public GroupProfileBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public GroupProfileBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GroupProfileBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GroupProfileBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadProfileIDandProfileName(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadProfileIDandProfileName(accesstoken);
        }
    }
}
