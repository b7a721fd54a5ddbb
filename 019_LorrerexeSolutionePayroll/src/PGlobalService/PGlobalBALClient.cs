namespace Lorrerex.eSolution.ePayroll.PGlobalService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PGlobalBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.PGlobalService.IPGlobalBAL>, Lorrerex.eSolution.ePayroll.PGlobalService.IPGlobalBAL {
        
        public PGlobalBALClient() {
        }
        
        public PGlobalBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PGlobalBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PGlobalBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PGlobalBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.PGlobal pglobal, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Delete(pglobal, accesstoken);
        }
        
        public void Insert(ref Lorrerex.eSolution.ePayroll.BO.PGlobal pglobal, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Insert(ref pglobal, accesstoken);
        }
        
        public System.Data.DataSet Load(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Load(accesstoken);
        }
        
        public void LoadSingle(ref Lorrerex.eSolution.ePayroll.BO.PGlobal pglobal, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadSingle(ref pglobal, accesstoken);
        }
        
        public void Update(Lorrerex.eSolution.ePayroll.BO.PGlobal pglobal, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Update(pglobal, accesstoken);
        }
    }
}
