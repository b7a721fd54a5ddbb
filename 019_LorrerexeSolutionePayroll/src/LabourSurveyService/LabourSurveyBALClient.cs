namespace Lorrerex.eSolution.ePayroll.LabourSurveyService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class LabourSurveyBALClient : System.ServiceModel.ClientBase<ILabourSurveyBAL>, ILabourSurveyBAL {
        
        public LabourSurveyBALClient() {
        }
        
        public LabourSurveyBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public LabourSurveyBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LabourSurveyBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LabourSurveyBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadMappingbyCategory(Lorrerex.eSolution.ePayroll.BO.Category category, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadMappingbyCategory(category, accesstoken);
        }
        
        public System.Data.DataSet LoadMappingCategory(string format, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadMappingCategory(format, accesstoken);
        }
    }
}
