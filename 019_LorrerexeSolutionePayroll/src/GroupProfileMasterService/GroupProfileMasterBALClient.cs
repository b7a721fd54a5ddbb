namespace Lorrerex.eSolution.ePayroll.GroupProfileMasterService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GroupProfileMasterBALClient : System.ServiceModel.ClientBase<IGroupProfileMasterBAL>, IGroupProfileMasterBAL {
        
        public GroupProfileMasterBALClient() {
        }
        
        public GroupProfileMasterBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public GroupProfileMasterBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GroupProfileMasterBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GroupProfileMasterBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet Load(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Load(accesstoken);
        }
        
        public System.Data.DataSet LoadByGroupId(string groupId, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDb) {
            return base.Channel.LoadByGroupId(groupId, accessTokenDb);
        }
    }
}
