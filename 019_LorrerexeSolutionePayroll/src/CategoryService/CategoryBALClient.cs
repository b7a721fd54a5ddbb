namespace Lorrerex.eSolution.ePayroll.CategoryService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class CategoryBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.CategoryService.ICategoryBAL>, Lorrerex.eSolution.ePayroll.CategoryService.ICategoryBAL {
        
        public CategoryBALClient() {
        }
        
        public CategoryBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CategoryBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CategoryBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CategoryBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet Load(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Load(accesstoken);
        }
        
        public System.Data.DataSet LoadTimeCard(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadTimeCard(accesstoken);
        }
        
        public void LoadSingle(ref Lorrerex.eSolution.ePayroll.BO.Category category, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadSingle(ref category, accesstoken);
        }
    }
}
