namespace Lorrerex.eSolution.ePayroll.Iras.PeriodService {
    using System.Data;
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PeriodBALClient : System.ServiceModel.ClientBase<IPeriodBAL>, IPeriodBAL {
        
        public PeriodBALClient() {
        }
        
        public PeriodBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PeriodBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PeriodBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PeriodBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadbyYear(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadbyYear(period, accesstoken);
        }
        
        public System.Data.DataSet LoadbyYears(Lorrerex.eSolution.ePayroll.BO.Period[] periods, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadbyYears(periods, accesstoken);
        }
        
        public System.Data.DataSet LoadYear(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadYear(accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Period GetLastMonth(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetLastMonth(period, accesstoken);
        }
        
        public System.Data.DataSet BindDDLPeriod(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.BindDDLPeriod(period, accesstoken);
        }
        
        public string getLongPeriod(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.getLongPeriod(period, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Period[] PeriodInYearRange(Lorrerex.eSolution.ePayroll.BO.Period startperiod, Lorrerex.eSolution.ePayroll.BO.Period endperiod) {
            return base.Channel.PeriodInYearRange(startperiod, endperiod);
        }
        
        public string GetMonth(string sMonth, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetMonth(sMonth, accesstoken);
        }
        
        public System.Data.DataSet LoadPeriodByLeaveSet(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadPeriodByLeaveSet(accesstoken);
        }

        public System.Data.DataSet LoadPeriodByEmpType(string EmpType, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadPeriodByEmpType(EmpType, accesstoken);
        }
        
        public void Insert(string Period, string Cycle, string EmpType, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Insert(Period, Cycle, EmpType, accesstoken);
        }
    }
}
