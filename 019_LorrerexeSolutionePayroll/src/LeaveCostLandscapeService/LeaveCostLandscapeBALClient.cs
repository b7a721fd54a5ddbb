namespace Lorrerex.eSolution.ePayroll.LeaveCostLandscapeService {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class LeaveCostLandscapeBALClient : System.ServiceModel.ClientBase<ILeaveCostLandscapeBAL>, ILeaveCostLandscapeBAL {
        
        public LeaveCostLandscapeBALClient() {
        }
        
        public LeaveCostLandscapeBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public LeaveCostLandscapeBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LeaveCostLandscapeBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LeaveCostLandscapeBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadData(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.LeaveCostLandscape leaveCostLandscape, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query) {
            return base.Channel.LoadData(company, accesstoken, leaveCostLandscape, period, query);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadDataAsync(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.LeaveCostLandscape leaveCostLandscape, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query) {
            return base.Channel.LoadDataAsync(company, accesstoken, leaveCostLandscape, period, query);
        }
    }
}
