namespace Lorrerex.eSolution.ePayroll.GraphicService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GraphicBALClient : System.ServiceModel.ClientBase<IGraphicBAL>, IGraphicBAL {
        
        public GraphicBALClient() {
        }
        
        public GraphicBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public GraphicBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GraphicBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GraphicBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadData(Lorrerex.eSolution.ePayroll.BO.GraphicGroup graphicgroup, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadData(graphicgroup, query, accesstoken);
        }
        
        public System.Data.DataSet LoadReportType(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadReportType(accesstoken);
        }
        
        public System.Data.DataSet LoadByGroupProfileMasterCode(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster groupprofilemaster, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadByGroupProfileMasterCode(groupprofilemaster, accesstoken);
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.GraphicGroup graphicgroup, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Delete(graphicgroup, accesstoken);
        }
        
        public void Update(Lorrerex.eSolution.ePayroll.BO.GraphicGroup graphicgroup, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Update(graphicgroup, accesstoken);
        }
        
        public void Insert(Lorrerex.eSolution.ePayroll.BO.GraphicGroup graphicgroup, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Insert(graphicgroup, accesstoken);
        }
    }
}
