namespace Lorrerex.eSolution.ePayroll.PHeaderService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PHeaderBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.PHeaderService.IPHeaderBAL>, Lorrerex.eSolution.ePayroll.PHeaderService.IPHeaderBAL {
        
        public PHeaderBALClient() {
        }
        
        public PHeaderBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PHeaderBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PHeaderBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PHeaderBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Delete(pheader, accesstoken);
        }
        
        public void Insert(ref Lorrerex.eSolution.ePayroll.BO.PHeader pheader, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Insert(ref pheader, accesstoken);
        }
        
        public System.Data.DataSet Load(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Load(accesstoken);
        }
        
        public void LoadSingle(ref Lorrerex.eSolution.ePayroll.BO.PHeader pheader, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadSingle(ref pheader, accesstoken);
        }
        
        public System.Data.DataSet LoadbyRun(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadbyRun(pheader, accesstoken);
        }
        
        public void Update(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Update(pheader, accesstoken);
        }
        
        public System.Data.DataSet LoadDocumentAndPeriodAndCycle(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDocumentAndPeriodAndCycle(accesstoken);
        }
        
        public System.Data.DataSet LoadTemplateHeader(Lorrerex.eSolution.ePayroll.BO.TEMPLATE_TABLE obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadTemplateHeader(obj, accesstoken);
        }
        
        public void DeleteByAutoID(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.TEMPLATE_TABLE> listObj, ref Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ erroObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteByAutoID(listObj, ref erroObj, accesstoken);
        }
        
        public void DeleteByTemplateID(Lorrerex.eSolution.ePayroll.BO.TEMPLATE_TABLE obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteByTemplateID(obj, accesstoken);
        }
        
        public void UpdateTemplateHeader(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.TEMPLATE_TABLE> listObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateTemplateHeader(listObj, accesstoken);
        }
        
        public void InsertTemplateHeader(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.TEMPLATE_TABLE> listObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.InsertTemplateHeader(listObj, accesstoken);
        }
        
        public System.Data.DataSet LoadDocumentAndPeriodAndCycleByUserID(string UserID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDocumentAndPeriodAndCycleByUserID(UserID, accesstoken);
        }
        
        public System.Data.DataSet loadScheduler(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, int PHID) {
            return base.Channel.loadScheduler(accesstoken, PHID);
        }
    }
}
