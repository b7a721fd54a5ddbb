namespace Lorrerex.eSolution.ePayroll.CasualAllowanceService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class CasualAllowanceBALClient : System.ServiceModel.ClientBase<ICasualAllowanceBAL>, ICasualAllowanceBAL {
        
        public CasualAllowanceBALClient() {
        }
        
        public CasualAllowanceBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CasualAllowanceBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CasualAllowanceBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CasualAllowanceBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Lorrerex.eSolution.ePayroll.BO.CasualAllowance LoadCausalAllowance(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCausalAllowance(accesstoken);
        }
        
        public void SaveData(Lorrerex.eSolution.ePayroll.BO.CasualAllowance obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveData(obj, accesstoken);
        }
        
        public void DeleteDataByBatchGroup(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteDataByBatchGroup(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Casual> LoadAllDataByBatchNoAndRowRange(Lorrerex.eSolution.ePayroll.BO.Casual casualObj, Lorrerex.eSolution.ePayroll.BO.RowRange rowrange, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllDataByBatchNoAndRowRange(casualObj, rowrange, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Casual> LoadAllDataByBatchNo(Lorrerex.eSolution.ePayroll.BO.Casual casualObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllDataByBatchNo(casualObj, accesstoken);
        }
        
        public void SaveCasualData(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Casual> listObj, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Casual> listOldObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveCasualData(listObj, listOldObj, accesstoken);
        }
        
        public void DeleteDataByID(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteDataByID(obj, accesstoken);
        }
        
        public void DeleteDataByIDList(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Casual> objList, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteDataByIDList(objList, accesstoken);
        }
        
        public void CopyCasualDataByBatchNoAndPeriodAndCycle(Lorrerex.eSolution.ePayroll.BO.Casual newObj, Lorrerex.eSolution.ePayroll.BO.Casual oldObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.CopyCasualDataByBatchNoAndPeriodAndCycle(newObj, oldObj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Casual> LoadPeriodAndCycleByYear(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> listPeriod, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadPeriodAndCycleByYear(listPeriod, accesstoken);
        }
        
        public void RenameCasualDataByPeriodAndCycle(Lorrerex.eSolution.ePayroll.BO.Casual oldObj, Lorrerex.eSolution.ePayroll.BO.Casual newObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.RenameCasualDataByPeriodAndCycle(oldObj, newObj, accesstoken);
        }
        
        public int GetRecordCountByBatchAndPeriodAndCycle(Lorrerex.eSolution.ePayroll.BO.Casual casual, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetRecordCountByBatchAndPeriodAndCycle(casual, accesstoken);
        }
        
        public System.Text.StringBuilder ImportDataFromEcasual(Lorrerex.eSolution.ePayroll.BO.OverTimeTrx obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ImportDataFromEcasual(obj, accesstoken);
        }
        
        public System.Text.StringBuilder ImportDataFromEcasualNewTable(Lorrerex.eSolution.ePayroll.BO.OverTimeTrx obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ImportDataFromEcasualNewTable(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Casual> LoadDataForOverallCostCenterSummaryReport(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDataForOverallCostCenterSummaryReport(obj, accesstoken);
        }
        
        public void TranferCasual(Lorrerex.eSolution.ePayroll.BO.Casual obj, ref System.Text.StringBuilder msg, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.TranferCasual(obj, ref msg, accesstoken);
        }
        
        public System.Data.DataSet LoadDistinctBatchNo(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDistinctBatchNo(accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.TransListReport> GetTransactionListingReport(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetTransactionListingReport(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.TransListReport> GetDepartmentSummaryReport(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetDepartmentSummaryReport(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.TransListReport> GetTransactionListingReportByDepartment(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetTransactionListingReportByDepartment(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.TransListReport> GetTransactionListingReportBySection(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetTransactionListingReportBySection(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Casual> LoadRecordListForProcess(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadRecordListForProcess(obj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.EmployeeStatusCount GetCountByEmpStatus(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetCountByEmpStatus(obj, accesstoken);
        }
        
        public System.Data.DataSet GetDataForSummaryReportOfEmployee(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetDataForSummaryReportOfEmployee(obj, accesstoken);
        }
        
        public System.Data.DataSet GetDataByBatchNoAndRowRange(Lorrerex.eSolution.ePayroll.BO.Casual casualObj, Lorrerex.eSolution.ePayroll.BO.RowRange rowrange, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetDataByBatchNoAndRowRange(casualObj, rowrange, accesstoken);
        }
        
        public System.Data.DataSet LoadAllDataBybyID(int ID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllDataBybyID(ID, accesstoken);
        }
        
        public void SaveCasualDataCasual(Lorrerex.eSolution.ePayroll.BO.Casual listObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveCasualDataCasual(listObj, accesstoken);
        }
        
        public System.Data.DataSet GetDepartmentAndSectionByEmpNo(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetDepartmentAndSectionByEmpNo(EmpNo, accesstoken);
        }
        
        public void SaveAllowanceCasualID(System.Collections.Generic.List<int> ids, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveAllowanceCasualID(ids, period, accesstoken);
        }
        
        public System.Data.DataSet LoadAllowanceWithCasual(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadAllowanceWithCasual(period, accesstoken);
        }
        
        public System.Data.DataSet LoadCasualAllowance(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadCasualAllowance(period, accesstoken);
        }

        public System.Data.DataSet LoadTransactionGroupByBatch(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadTransactionGroupByBatch(obj, accesstoken);
        }
        
        public System.Data.DataSet GetDepartmentSalary(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetDepartmentSalary(EmpNo, accesstoken);
        }
        
        public void SaveDepartmentSalary(int ID, string EmpNo, string Department, decimal Rate, int seq, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveDepartmentSalary(ID, EmpNo, Department, Rate, seq, accesstoken);
        }
        
        public System.Data.DataSet GetEmployeeByDepartment(string QueryAll, string BatchNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetEmployeeByDepartment(QueryAll, BatchNo, accesstoken);
        }
        
        public System.Data.DataSet GetDepartmentAndSectionAndRateByEmpNo(string EmpNo, string Department, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetDepartmentAndSectionAndRateByEmpNo(EmpNo, Department, accesstoken);
        }
        
        public System.Data.DataSet LoadTransactionCheckListSummary(Lorrerex.eSolution.ePayroll.BO.Casual obj, string Select, string GroupBy, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadTransactionCheckListSummary(obj, Select, GroupBy, accesstoken);
        }
        
        public System.Data.DataSet BindDropdownListForTransactionListing(string FromPeriod, string ToPeriod, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.BindDropdownListForTransactionListing(FromPeriod, ToPeriod, accesstoken);
        }
        
        public void TranferCasualToAnotherDatabase(Lorrerex.eSolution.ePayroll.BO.Casual obj, ref System.Text.StringBuilder sbMsg, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, string TargetDbName, string TargetAllowCode) {
            base.Channel.TranferCasualToAnotherDatabase(obj, ref sbMsg, accesstoken, TargetDbName, TargetAllowCode);
        }
        
        public System.Text.StringBuilder ImportDataFromTmsWeekly(Lorrerex.eSolution.ePayroll.BO.OverTimeTrx obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ImportDataFromTmsWeekly(obj, accesstoken);
        }
    }
}
