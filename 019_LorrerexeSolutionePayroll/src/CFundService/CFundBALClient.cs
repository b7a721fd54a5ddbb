namespace Lorrerex.eSolution.ePayroll.CFundService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class CFundBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.CFundService.ICFundBAL>, Lorrerex.eSolution.ePayroll.CFundService.ICFundBAL {
        
        public CFundBALClient() {
        }
        
        public CFundBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CFundBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CFundBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CFundBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Cfund> LoadAllFund(Lorrerex.eSolution.ePayroll.BO.Cfund fund, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllFund(fund, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.FundLevy LoadSDFByPeriod(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadSDFByPeriod(period, accesstoken);
        }
        
        public void UpdateCfund(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Cfund> lstfund, Lorrerex.eSolution.ePayroll.BO.FundLevy fundlevy, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateCfund(lstfund, fundlevy, accesstoken);
        }
        
        public System.Data.DataSet LoadFWLevyByYear(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadFWLevyByYear(period, accesstoken);
        }
    }
}
