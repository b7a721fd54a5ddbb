namespace Lorrerex.eSolution.ePayroll.PayslipService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PayslipBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.PayslipService.IPayslipBAL>, Lorrerex.eSolution.ePayroll.PayslipService.IPayslipBAL {
        
        public PayslipBALClient() {
        }
        
        public PayslipBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PayslipBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PayslipBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PayslipBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int getRecordCount(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.getRecordCount(period, AccessObj);
        }
        
        public bool ClearE_Payslip(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ClearE_Payslip(period, cycle, company, query, accesstoken);
        }
        
        public System.Data.DataSet SelectEpayslipEMP(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.SelectEpayslipEMP(period, company, query, reportUtil, accesstoken);
        }
        
        public System.Data.DataSet PrepareData(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, ref int DetailRecordsPerPage, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.PrepareData(period, cycle, company, reportUtil, query, ref DetailRecordsPerPage, accesstoken);
        }
        
        public void PrepareDatatable_Report(ref System.Data.DataSet ds, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.PrepareDatatable_Report(ref ds, company, cycle, period, reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet PrepareDatatable_PDF(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.PrepareDatatable_PDF(company, cycle, period, reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet PaySlipReport_PDF(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.PaySlipReport_PDF(company, cycle, period, reportUtil, query, employee, accesstoken);
        }
        
        public void Save_PDF_TO_SQL(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Save_PDF_TO_SQL(period, cycle, reportUtil, accesstoken);
        }
        
        public System.Data.DataSet LoadData_Multi(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadData_Multi(period, cycle, reportUtil, query, accesstoken);
        }
        
        public System.Data.DataSet EmailPayslipLogBatchInsertAndReturnEmployeeData(System.Data.DataSet ds, int iBatchSize, string Period, string Cycle, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.EmailPayslipLogBatchInsertAndReturnEmployeeData(ds, iBatchSize, Period, Cycle, accessToken);
        }
        
        public System.Data.DataSet EmailPayslipLogData(Lorrerex.eSolution.ePayroll.BO.ReportUtility utility, string Period, string Cycle, string QueryAll, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.EmailPayslipLogData(utility, Period, Cycle, QueryAll, accessToken);
        }
    }
}
