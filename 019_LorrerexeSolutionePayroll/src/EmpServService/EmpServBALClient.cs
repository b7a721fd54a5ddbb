namespace Lorrerex.eSolution.ePayroll.EmpServService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class EmpServBALClient : System.ServiceModel.ClientBase<IEmpServBAL>, IEmpServBAL {
        
        public EmpServBALClient() {
        }
        
        public EmpServBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public EmpServBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EmpServBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EmpServBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet GetSalaryVarianceDetails(string DATE4, string GROUPCODE, string FILTER_QUERY, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSalaryVarianceDetails(DATE4, GROUPCODE, FILTER_QUERY, accesstoken);
        }
        
        public System.Data.DataSet GetSalaryVarianceMain(string FROM_PERIOD, string TO_PERIOD, string PERIOD_SELECTED, string DATE1, string DATE2, string DATE3, string DATE4, string GROUPCODE, Lorrerex.eSolution.ePayroll.BO.Query queryObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSalaryVarianceMain(FROM_PERIOD, TO_PERIOD, PERIOD_SELECTED, DATE1, DATE2, DATE3, DATE4, GROUPCODE, queryObj, accesstoken);
        }
        
        public string ComputeEmployeeStatus(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ComputeEmployeeStatus(employee, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName[] LoadEmployeeForDropdownList(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEmployeeForDropdownList(query, accesstoken);
        }
        
        public System.Data.DataSet LoadEmployeeSearchByPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEmployeeSearchByPeriod(query, accesstoken);
        }
        
        public int GetEmployeeSearchByPeriodCount(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetEmployeeSearchByPeriodCount(query, accesstoken);
        }
        
        public System.Data.DataSet LoadEMPSERVCOMPANYbyPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEMPSERVCOMPANYbyPeriod(query, accesstoken);
        }
        
        public System.Data.DataSet LoadEMPSERVJobGradebyPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEMPSERVJobGradebyPeriod(query, accesstoken);
        }
    }
}
