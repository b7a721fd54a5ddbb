namespace Lorrerex.eSolution.ePayroll.FlexReportService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class FlexReportBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.FlexReportService.IFlexReportBAL>, Lorrerex.eSolution.ePayroll.FlexReportService.IFlexReportBAL {
        
        public FlexReportBALClient() {
        }
        
        public FlexReportBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public FlexReportBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FlexReportBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FlexReportBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadIDandNamebyListTypeandUser(Lorrerex.eSolution.ePayroll.BO.FlexReport[] flexreports, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadIDandNamebyListTypeandUser(flexreports, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadIDandNamebyListTypeandUserAsync(Lorrerex.eSolution.ePayroll.BO.FlexReport[] flexreports, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadIDandNamebyListTypeandUserAsync(flexreports, accesstoken);
        }
        
        public System.Data.DataSet LoadIDandNamebyListType(Lorrerex.eSolution.ePayroll.BO.FlexReport[] flexreports, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadIDandNamebyListType(flexreports, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadIDandNamebyListTypeAsync(Lorrerex.eSolution.ePayroll.BO.FlexReport[] flexreports, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadIDandNamebyListTypeAsync(flexreports, accesstoken);
        }
    }
}
