namespace Lorrerex.eSolution.ePayroll.PDetailService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PDetailBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.PDetailService.IPDetailBAL>, Lorrerex.eSolution.ePayroll.PDetailService.IPDetailBAL {
        
        public PDetailBALClient() {
        }
        
        public PDetailBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PDetailBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PDetailBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PDetailBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.PDetail PDetail, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Delete(PDetail, accesstoken);
        }
        
        public void Insert(ref Lorrerex.eSolution.ePayroll.BO.PDetail PDetail, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Insert(ref PDetail, accesstoken);
        }
        
        public System.Data.DataSet Load(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Load(accesstoken);
        }
        
        public System.Data.DataSet LoadbyPHeader(Lorrerex.eSolution.ePayroll.BO.PHeader PHeader, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadbyPHeader(PHeader, accesstoken);
        }
        
        public System.Data.DataSet LoadInDepthDataSet(Lorrerex.eSolution.ePayroll.BO.PHeader PHeader, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadInDepthDataSet(PHeader, accesstoken);
        }
        
        public void Update(Lorrerex.eSolution.ePayroll.BO.PDetail PDetail, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Update(PDetail, accesstoken);
        }
        
        public void LoadInDepth(ref Lorrerex.eSolution.ePayroll.BO.PHeader PHeader, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadInDepth(ref PHeader, accesstoken);
        }
        
        public string RunPdetailLogic(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, Lorrerex.eSolution.ePayroll.BO.TableRef tablereftemp, bool automate, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.RunPdetailLogic(pheader, tablereftemp, automate, accesstoken);
        }
        
        public System.Data.DataSet LoadAllByTHeaderID(Lorrerex.eSolution.ePayroll.BO.THeader header, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllByTHeaderID(header, accesstoken);
        }
        
        public System.Data.DataSet GetPlogicByTheader(int PHID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetPlogicByTheader(PHID, accesstoken);
        }
        
        public string RunDirectImport(System.Data.DataSet ds, string QueryAll, string FileName, string Period, string Cycle, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.RunDirectImport(ds, QueryAll, FileName, Period, Cycle, accesstoken);
        }
        
        public void DeleteWorkerPayrollMasterByPeriodAndCycle(string EmpNoList, string Period, string Cycle, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteWorkerPayrollMasterByPeriodAndCycle(EmpNoList, Period, Cycle, accesstoken);
        }
        
        public System.Text.StringBuilder ProcessWorkerPayroll(string EmpNo, string Period, string Cycle, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ProcessWorkerPayroll(EmpNo, Period, Cycle, accesstoken);
        }
        
        public System.Data.DataSet GetDataWorkerPayroll(string Query, string Period, string Cycle, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetDataWorkerPayroll(Query, Period, Cycle, accesstoken);
        }
        
        public System.Data.DataSet GetWorkerPayrollDetailsByMasterID(int ID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetWorkerPayrollDetailsByMasterID(ID, accesstoken);
        }
        
        public void DeleteWorkerPayrollMasterByFileID(Lorrerex.eSolution.ePayroll.BO.WorkerPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteWorkerPayrollMasterByFileID(obj, accesstoken);
        }
        
        public void DeleteTableRef(string EmpNoList, string Period, string Cycle, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteTableRef(EmpNoList, Period, Cycle, accesstoken);
        }
        
        public System.Data.DataSet LoadDocumentAndPeriodAndCycleByUserIDAndDocName(string UserID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDocumentAndPeriodAndCycleByUserIDAndDocName(UserID, accesstoken);
        }
    }
}
