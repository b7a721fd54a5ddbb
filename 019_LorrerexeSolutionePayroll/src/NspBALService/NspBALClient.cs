namespace Lorrerex.eSolution.ePayroll.NspBALService {
    using System.Data;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class NspBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.NspBALService.INspBAL>, Lorrerex.eSolution.ePayroll.NspBALService.INspBAL {
        
        public NspBALClient() {
        }
        
        public NspBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public NspBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public NspBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public NspBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet getNSDay(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.getNSDay(accesstoken, nspObj);
        }

        public System.Threading.Tasks.Task<System.Data.DataSet> getNSDayAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.getNSDayAsync(accesstoken, nspObj);
        }

        public System.Data.DataSet getWorkingDay(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.getWorkingDay(accesstoken, nspObj);
        }

        public System.Threading.Tasks.Task<System.Data.DataSet> getWorkingDayAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.getWorkingDayAsync(accesstoken, nspObj);
        }

        public double getPrevMonthSalary(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.getPrevMonthSalary(accesstoken, nspObj);
        }

        public System.Threading.Tasks.Task<double> getPrevMonthSalaryAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.getPrevMonthSalaryAsync(accesstoken, nspObj);
        }
        
        public double GetHour(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.GetHour(accesstoken, nspObj);
        }

        public System.Threading.Tasks.Task<double> GetHourAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.GetHourAsync(accesstoken, nspObj);
        }

        public System.Data.DataSet GetdtEmployees(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, string sLockingPeriod, Lorrerex.eSolution.ePayroll.BO.nsp nspObj, string xquery, string uQuery, string HideWage) {
            return base.Channel.GetdtEmployees(accesstoken, sLockingPeriod, nspObj, xquery, uQuery, HideWage);
        }

        public System.Threading.Tasks.Task<System.Data.DataSet> GetdtEmployeesAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, string sLockingPeriod, Lorrerex.eSolution.ePayroll.BO.nsp nspObj, string xquery, string uQuery, string HideWage) {
            return base.Channel.GetdtEmployeesAsync(accesstoken, sLockingPeriod, nspObj, xquery, uQuery, HideWage);
        }

        public System.Data.DataSet getAllowanceforNSP(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.getAllowanceforNSP(accesstoken, nspObj);
        }

        public System.Threading.Tasks.Task<System.Data.DataSet> getAllowanceforNSPAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.getAllowanceforNSPAsync(accesstoken, nspObj);
        }

        public System.Data.DataSet getOTRESTSHIFTNSP_FORMULA(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.getOTRESTSHIFTNSP_FORMULA(accesstoken, nspObj);
        }

        public System.Threading.Tasks.Task<System.Data.DataSet> getOTRESTSHIFTNSP_FORMULAAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.getOTRESTSHIFTNSP_FORMULAAsync(accesstoken, nspObj);
        }
        
        public bool DInsertNSpRPT_SUMM(string EMP_NO, double TotalSalary, string lblCurrent, double AmtCurrent, double PrevMonthBasic, double PrevMthBasicNAvgAllw, string lblLast, double AmtLast, double AmtCurrentAndLast, string lblPCurrent, double AmtPCurrent, string lblPLast, double AmtPLast, double NSPRECOV, double NSPCPF, double NSP, double VariableAverageAllow, string lblNSPDEDUCTION, double nDay, double lNDay, string lblVAllowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.DInsertNSpRPT_SUMM(EMP_NO, TotalSalary, lblCurrent, AmtCurrent, PrevMonthBasic, PrevMthBasicNAvgAllw, lblLast, AmtLast, AmtCurrentAndLast, lblPCurrent, AmtPCurrent, lblPLast, AmtPLast, NSPRECOV, NSPCPF, NSP, VariableAverageAllow, lblNSPDEDUCTION, nDay, lNDay, lblVAllowance, accesstoken);
        }

        public System.Threading.Tasks.Task<bool> DInsertNSpRPT_SUMMAsync(string EMP_NO, double TotalSalary, string lblCurrent, double AmtCurrent, double PrevMonthBasic, double PrevMthBasicNAvgAllw, string lblLast, double AmtLast, double AmtCurrentAndLast, string lblPCurrent, double AmtPCurrent, string lblPLast, double AmtPLast, double NSPRECOV, double NSPCPF, double NSP, double VariableAverageAllow, string lblNSPDEDUCTION, double nDay, double lNDay, string lblVAllowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.DInsertNSpRPT_SUMMAsync(EMP_NO, TotalSalary, lblCurrent, AmtCurrent, PrevMonthBasic, PrevMthBasicNAvgAllw, lblLast, AmtLast, AmtCurrentAndLast, lblPCurrent, AmtPCurrent, lblPLast, AmtPLast, NSPRECOV, NSPCPF, NSP, VariableAverageAllow, lblNSPDEDUCTION, nDay, lNDay, lblVAllowance, accesstoken);
        }
        
        public bool UpdateNSPRPT_SUMM(string Emp_No, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.UpdateNSPRPT_SUMM(Emp_No, accesstoken);
        }

        public System.Threading.Tasks.Task<bool> UpdateNSPRPT_SUMMAsync(string Emp_No, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.UpdateNSPRPT_SUMMAsync(Emp_No, accesstoken);
        }
        
        public bool DeleteNSPRPT_SUMM(string Emp_No, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.DeleteNSPRPT_SUMM(Emp_No, accesstoken);
        }

        public System.Threading.Tasks.Task<bool> DeleteNSPRPT_SUMMAsync(string Emp_No, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.DeleteNSPRPT_SUMMAsync(Emp_No, accesstoken);
        }

        public System.Data.DataSet LoadNSPFORNSREPORT(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj, Lorrerex.eSolution.ePayroll.BO.Query query) {
            return base.Channel.LoadNSPFORNSREPORT(accesstoken, nspObj, query);
        }

        public System.Threading.Tasks.Task<System.Data.DataSet> LoadNSPFORNSREPORTAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj, Lorrerex.eSolution.ePayroll.BO.Query query) {
            return base.Channel.LoadNSPFORNSREPORTAsync(accesstoken, nspObj, query);
        }

        public System.Data.DataSet getFixedAllowanceNSP(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.getFixedAllowanceNSP(accesstoken, nspObj);
        }

        public System.Threading.Tasks.Task<System.Data.DataSet> getFixedAllowanceNSPAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.getFixedAllowanceNSPAsync(accesstoken, nspObj);
        }

        public bool IsShiftWorker(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.IsShiftWorker(accesstoken, nspObj);
        }
        
        public System.Threading.Tasks.Task<bool> IsShiftWorkerAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.IsShiftWorkerAsync(accesstoken, nspObj);
        }

        public void SaveESubmit(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.nsp> listObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveESubmit(listObj, accesstoken);
        }
        
        public System.Threading.Tasks.Task SaveESubmitAsync(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.nsp> listObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.SaveESubmitAsync(listObj, accesstoken);
        }

        public System.Data.DataSet LoadNSPSubmit(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.LoadNSPSubmit(accesstoken, nspObj);
        }

        public System.Threading.Tasks.Task<System.Data.DataSet> LoadNSPSubmitAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.LoadNSPSubmitAsync(accesstoken, nspObj);
        }

        public string get1stSatOff(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.get1stSatOff(accesstoken, nspObj);
        }
        
        public System.Threading.Tasks.Task<string> get1stSatOffAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.get1stSatOffAsync(accesstoken, nspObj);
        }
        
        public System.Data.DataSet FORMULACATEGORY(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.FORMULACATEGORY(accesstoken, nspObj);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> FORMULACATEGORYAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.FORMULACATEGORYAsync(accesstoken, nspObj);
        }
        
        public System.Collections.Generic.List<string> getMonths(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.getMonths(accesstoken, nspObj);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> getMonthsAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.getMonthsAsync(accesstoken, nspObj);
        }
        
        public System.Data.DataSet Get_LabelOfMonth(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.Get_LabelOfMonth(accesstoken, nspObj);
        }

        public System.Threading.Tasks.Task<System.Data.DataSet> Get_LabelOfMonthAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.nsp nspObj) {
            return base.Channel.Get_LabelOfMonthAsync(accesstoken, nspObj);
        }
    }
}
