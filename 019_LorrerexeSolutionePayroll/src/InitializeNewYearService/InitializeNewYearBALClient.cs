namespace Lorrerex.eSolution.ePayroll.InitializeNewYearService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class InitializeNewYearBALClient : System.ServiceModel.ClientBase<IInitializeNewYearBAL>, IInitializeNewYearBAL {
        
        public InitializeNewYearBALClient() {
        }
        
        public InitializeNewYearBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public InitializeNewYearBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public InitializeNewYearBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public InitializeNewYearBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void InitializeNewYear(Lorrerex.eSolution.ePayroll.BO.Country country, Lorrerex.eSolution.ePayroll.BO.Initialize initialize, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.InitializeNewYear(country, initialize, accesstoken);
        }
    }
}
