namespace Lorrerex.eSolution.ePayroll.LeaveCostService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class LeaveCostBALClient : System.ServiceModel.ClientBase<ILeaveCostBAL>, ILeaveCostBAL {
        
        public LeaveCostBALClient() {
        }
        
        public LeaveCostBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public LeaveCostBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LeaveCostBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LeaveCostBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadFormula(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadFormula(accesstoken);
        }
        
        public System.Data.DataSet ReportFormat(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ReportFormat(accesstoken);
        }
        
        public System.Data.DataSet LoadData(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.LeaveCost leavecost, Lorrerex.eSolution.ePayroll.BO.Department Department, Lorrerex.eSolution.ePayroll.BO.Code Code, Lorrerex.eSolution.ePayroll.BO.ReportUtility ReportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadData(company, cycle, leavecost, Department, Code, ReportUtil, query, period, accesstoken);
        }
        
        public System.Data.DataSet ProcessLeaveAndBonusAccrualReport(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB access) {
            return base.Channel.ProcessLeaveAndBonusAccrualReport(query, period, access);
        }
    }
}
