namespace Lorrerex.eSolution.ePayroll.TableRefService {
    using System.Threading.Tasks;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class TableRefBALClient : System.ServiceModel.ClientBase<ITableRefBAL>, ITableRefBAL {
        
        public TableRefBALClient() {
        }
        
        public TableRefBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public TableRefBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TableRefBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TableRefBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Delete(accesstoken);
        }
        
        public System.Threading.Tasks.Task DeleteAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.DeleteAsync(accesstoken);
        }
        
        public void DeleteByUserID(string UserId, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteByUserID(UserId, accesstoken);
        }
        
        public System.Threading.Tasks.Task DeleteByUserIDAsync(string UserId, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.DeleteByUserIDAsync(UserId, accesstoken);
        }
    }
}
