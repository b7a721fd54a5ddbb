namespace Lorrerex.eSolution.ePayroll.AzureStorageService {
    using System.Data;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class AzureStorageBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.AzureStorageService.IAzureStorageBAL>, Lorrerex.eSolution.ePayroll.AzureStorageService.IAzureStorageBAL {
        
        public AzureStorageBALClient() {
        }
        
        public AzureStorageBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AzureStorageBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AzureStorageBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AzureStorageBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet Load(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Load(accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAsync(accesstoken);
        }
    }
}
