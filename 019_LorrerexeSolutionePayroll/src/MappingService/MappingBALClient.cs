namespace Lorrerex.eSolution.ePayroll.MappingService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class MappingBALClient : System.ServiceModel.ClientBase<IMappingBAL>, IMappingBAL {
        
        public MappingBALClient() {
        }
        
        public MappingBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public MappingBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MappingBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MappingBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.Mapping mapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Delete(mapping, accesstoken);
        }
        
        public void Insert(ref Lorrerex.eSolution.ePayroll.BO.Mapping mapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Insert(ref mapping, accesstoken);
        }
        
        public System.Data.DataSet Load(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Load(accesstoken);
        }
        
        public System.Data.DataSet LoadbyCategory(Lorrerex.eSolution.ePayroll.BO.Category mappingcategory, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadbyCategory(mappingcategory, accesstoken);
        }
        
        public void Update(Lorrerex.eSolution.ePayroll.BO.Mapping mapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Update(mapping, accesstoken);
        }
    }
}
