namespace Lorrerex.eSolution.ePayroll.PayGroupService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PayGroupBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.PayGroupService.IPayGroupBAL>, Lorrerex.eSolution.ePayroll.PayGroupService.IPayGroupBAL {
        
        public PayGroupBALClient() {
        }
        
        public PayGroupBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PayGroupBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PayGroupBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PayGroupBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void LoadPayGroupMasterByPayGroupAndYear(ref Lorrerex.eSolution.ePayroll.BO.PayGroup paygroup, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadPayGroupMasterByPayGroupAndYear(ref paygroup, accesstoken);
        }
        
        public void GenerateEmployeePayGroupDetails(Lorrerex.eSolution.ePayroll.BO.PayGroup paygroup, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.GenerateEmployeePayGroupDetails(paygroup, accesstoken);
        }
        
        public void UpdatePayGroupWeekly(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayGroup> listObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdatePayGroupWeekly(listObj, accesstoken);
        }

        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayGroup> LoadAllDataByPayGroupAndYear(Lorrerex.eSolution.ePayroll.BO.PayGroup paygroup, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllDataByPayGroupAndYear(paygroup, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayGroup> LoadPayGroupByYear(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadPayGroupByYear(period, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayGroup> LoadWeeklySettingByEmpNo(Lorrerex.eSolution.ePayroll.BO.PayGroup paygroup, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadWeeklySettingByEmpNo(paygroup, accesstoken);
        }
        
        public double TotalWorkingDaysByEmpNoAndDate(Lorrerex.eSolution.ePayroll.BO.PayGroup obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.TotalWorkingDaysByEmpNoAndDate(obj, accesstoken);
        }

        public bool GetPayGroupDatebyPaygroupandPeriod(ref Lorrerex.eSolution.ePayroll.BO.PayGroup paygroup, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetPayGroupDatebyPaygroupandPeriod(ref paygroup, accesstoken);
        }
        
        public void UpdatePayGroupWeekly2(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayGroup> listObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdatePayGroupWeekly2(listObj, accesstoken);
        }
    }
}
