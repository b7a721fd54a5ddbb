namespace Lorrerex.eSolution.ePayroll.SingaporePayEngineService {
    using System.Collections.Generic;
    using System.Data;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SingaporePayEngineBALClient : System.ServiceModel.ClientBase<ISingaporePayEngineBAL>, ISingaporePayEngineBAL {
        
        public SingaporePayEngineBALClient() {
        }
        
        public SingaporePayEngineBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SingaporePayEngineBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SingaporePayEngineBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SingaporePayEngineBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Lorrerex.eSolution.ePayroll.BO.EmployeeData LoadEmpInfoByEmpNo(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem objQuery, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadEmpInfoByEmpNo(objQuery, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ModifyRecord> LoadModifyPayRecordDataByEmpNoAndPeriodAndCycle(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem objQuery, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadModifyPayRecordDataByEmpNoAndPeriodAndCycle(objQuery, accesstoken);
        }
        
        public System.Data.DataSet LoadProcessedEmpNoAndNameByPeriodAndCycle(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem objQuery, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadProcessedEmpNoAndNameByPeriodAndCycle(objQuery, accesstoken);
        }
        
        public bool SaveModifyPayRecord(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ModifyRecord> newobj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.SaveModifyPayRecord(newobj, accesstoken);
        }
        
        public bool SaveModifyPayRecordUpdateFundContribution(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ModifyRecord> listobj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.SaveModifyPayRecordUpdateFundContribution(listobj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ModifyRecord> LoadUpdateFundContribution(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadUpdateFundContribution(obj, accesstoken);
        }
        
        public bool DeleteModifyPayRecordByID(Lorrerex.eSolution.ePayroll.BO.ModifyRecord obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.DeleteModifyPayRecordByID(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ExRateData> GetExChangeRate(Lorrerex.eSolution.ePayroll.BO.ExRateData obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetExChangeRate(obj, accesstoken);
        }
        
        public double GetExChangeRateByPeriodAndCurrCode(Lorrerex.eSolution.ePayroll.BO.ExRateData obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetExChangeRateByPeriodAndCurrCode(obj, accesstoken);
        }
        
        public bool UpdateConvertTriaMode(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.UpdateConvertTriaMode(obj, accesstoken);
        }
        
        public void AuditModifyRecordProrate(Lorrerex.eSolution.ePayroll.BO.ModifyRecord obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.AuditModifyRecordProrate(obj, accesstoken);
        }
        
        public System.Data.DataSet ProcessForReport(Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken, Lorrerex.DbUtil.DbConnect dbconn) {
            return base.Channel.ProcessForReport(filter, accesstoken, dbconn);
        }
        
        public void SaveRemark(Lorrerex.eSolution.ePayroll.BO.PayMessage obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.SaveRemark(obj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.PayMessage LoadRemark(Lorrerex.eSolution.ePayroll.BO.PayMessage obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadRemark(obj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ ValidateEmployeeBeforeProcess(string EmpNo, string Period, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.ValidateEmployeeBeforeProcess(EmpNo, Period, accesstoken);
        }
        
        public void AdjustVolCpf(Lorrerex.eSolution.ePayroll.BO.PayMessage obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.AdjustVolCpf(obj, accesstoken);
        }
        
        public System.Data.DataSet GetProcessEmployee(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetProcessEmployee(obj, accesstoken);
        }
        
        public double GetAmoutNotAffectGross(Lorrerex.eSolution.ePayroll.BO.ModifyRecord obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetAmoutNotAffectGross(obj, accesstoken);
        }
        
        public System.Data.DataSet InsertIntoTableRef(string QueryAll, string AllowanCode, System.DateTime FromDate, System.DateTime ToDate, string Period, string Cycle, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.InsertIntoTableRef(QueryAll, AllowanCode, FromDate, ToDate, Period, Cycle, accesstoken);
        }
        
        public System.Data.DataSet GetLeaveEnashReport(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetLeaveEnashReport(query, accesstoken);
        }
        
        public bool DeleteFixedPayCode(Lorrerex.eSolution.ePayroll.BO.ModifyRecord obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.DeleteFixedPayCode(obj, accesstoken);
        }
        
        public void ProcessMsoMedisave(Lorrerex.eSolution.ePayroll.BO.MediSaveForm obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.ProcessMsoMedisave(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadMedisave(Lorrerex.eSolution.ePayroll.BO.MediSaveForm obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadMedisave(obj, accesstoken);
        }
        
        public void UpdateMediSaveByID(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.MediSave> lsobj, Lorrerex.eSolution.ePayroll.BO.MediSaveForm obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB access) {
            base.Channel.UpdateMediSaveByID(lsobj, obj, access);
        }
        
        public void DeleteMediSaveByPeriodAndQuery(Lorrerex.eSolution.ePayroll.BO.MediSaveForm obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.DeleteMediSaveByPeriodAndQuery(obj, accesstoken);
        }
        
        public void DeleteMediSaveByID(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.MediSave> lsobj, Lorrerex.eSolution.ePayroll.BO.MediSaveForm obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB access) {
            base.Channel.DeleteMediSaveByID(lsobj, obj, access);
        }
        
        public System.Data.DataSet GetMsoSummaryReport(Lorrerex.eSolution.ePayroll.BO.MediSaveForm obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetMsoSummaryReport(obj, accesstoken);
        }
        
        public System.Data.DataSet GetReimbursementList(Lorrerex.eSolution.ePayroll.BO.ReimbursementList obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetReimbursementList(obj, accesstoken);
        }
        
        public void TransferReimbursement(Lorrerex.eSolution.ePayroll.BO.ReimbursementList obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.TransferReimbursement(obj, accesstoken);
        }
    }
}
