namespace Lorrerex.eSolution.ePayroll.ReportWriterService {
    using Lorrerex.eSolution.ePayroll.BO;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ReportWriterBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.ReportWriterService.IReportWriterBAL>, Lorrerex.eSolution.ePayroll.ReportWriterService.IReportWriterBAL {
        
        public ReportWriterBALClient() {
        }
        
        public ReportWriterBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ReportWriterBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ReportWriterBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ReportWriterBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool CheckReportMainTable(ReportMain ReportObj, AccessToken accesstoken) {
            return base.Channel.CheckReportMainTable(ReportObj, accesstoken);
        }
        
        public void ReportMain_Insert(ref ReportMain ReportObj, AccessToken accesstoken) {
            base.Channel.ReportMain_Insert(ref ReportObj, accesstoken);
        }
        
        public System.Data.DataSet GetReportMain(ReportMain ReportObj, AccessToken accesstoken) {
            return base.Channel.GetReportMain(ReportObj, accesstoken);
        }
        
        public System.Data.DataSet GetReportMainByReportID(ReportMain ReportObj, AccessToken accesstoken) {
            return base.Channel.GetReportMainByReportID(ReportObj, accesstoken);
        }
        
        public System.Data.DataSet GetReportDtl(ReportDetail ReportObj, AccessToken accesstoken) {
            return base.Channel.GetReportDtl(ReportObj, accesstoken);
        }
        
        public System.Data.DataSet SortBy(System.Data.DataTable dt, AccessToken accesstoken) {
            return base.Channel.SortBy(dt, accesstoken);
        }
        
        public string GetFullTableName(string Value) {
            return base.Channel.GetFullTableName(Value);
        }
        
        public System.Data.DataSet gv1DataBind(ReportCodeMaster ReportCode_M, AccessToken accesstoken) {
            return base.Channel.gv1DataBind(ReportCode_M, accesstoken);
        }
        
        public System.Data.DataSet Save(ReportMain ReportObj, ref System.Data.DataSet ds, string[] sortedIDs, AccessToken accesstoken) {
            return base.Channel.Save(ReportObj, ref ds, sortedIDs, accesstoken);
        }
        
        public System.Data.DataSet OpenTempTransTable(Period period, ReportWriter ReportWriterObj, Query query, AccessToken accesstoken) {
            return base.Channel.OpenTempTransTable(period, ReportWriterObj, query, accesstoken);
        }
    }
}
