namespace Lorrerex.eSolution.ePayroll.SetupService {
    using Lorrerex.eSolution.ePayroll.BO;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SetupBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.SetupService.ISetupBAL>, Lorrerex.eSolution.ePayroll.SetupService.ISetupBAL {
        
        public SetupBALClient() {
        }
        
        public SetupBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SetupBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SetupBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SetupBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string LoadSetupParam(ESetup0 eSetup0, AccessToken accesstoken) {
            return base.Channel.LoadSetupParam(eSetup0, accesstoken);
        }
        
        public System.Collections.Generic.List<Inactive> LoadInactive(AccessToken accesstoken) {
            return base.Channel.LoadInactive(accesstoken);
        }
        
        public Inactive LoadInactiveByID(int ID, AccessToken accesstoken) {
            return base.Channel.LoadInactiveByID(ID, accesstoken);
        }
        
        public void UpdateInactive(System.Collections.Generic.List<Inactive> listobj, AccessToken accesstoken) {
            base.Channel.UpdateInactive(listobj, accesstoken);
        }
        
        public System.Data.DataSet LoadTerminateInactive(Query query, Inactive obj, AccessToken accesstoken) {
            return base.Channel.LoadTerminateInactive(query, obj, accesstoken);
        }
        
        public void TerminateInactiveStaff(Inactive Inobj, System.Collections.Generic.List<EmployeeNN> lstempObj, AccessToken accesstoken) {
            base.Channel.TerminateInactiveStaff(Inobj, lstempObj, accesstoken);
        }
        
        public System.Data.DataSet GetOccupationAndWageMatrix(WageHeader obj, AccessToken accesstoken) {
            return base.Channel.GetOccupationAndWageMatrix(obj, accesstoken);
        }
        
        public void SaveWageSetup(System.Collections.Generic.List<WageHeader> listH, TenureAdjustment obj, AccessToken accesstoken) {
            base.Channel.SaveWageSetup(listH, obj, accesstoken);
        }
        
        public System.Data.DataSet GetLogicMaster(AccessToken accesstoken) {
            return base.Channel.GetLogicMaster(accesstoken);
        }
    }
}
