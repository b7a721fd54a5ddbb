namespace Lorrerex.eSolution.ePayroll.CasualAllowanceService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CasualAllowanceService.ICasualAllowanceBAL")]
    public interface ICasualAllowanceBAL
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/LoadCausalAllowance", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/LoadCausalAllowanceResponse")]
        Lorrerex.eSolution.ePayroll.BO.CasualAllowance LoadCausalAllowance(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/SaveData", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/SaveDataResponse")]
        void SaveData(Lorrerex.eSolution.ePayroll.BO.CasualAllowance obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/DeleteDataByBatchGroup", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/DeleteDataByBatchGroupResponse")]
        void DeleteDataByBatchGroup(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/LoadAllDataByBatchNoAndRowRange", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/LoadAllDataByBatchNoAndRowRangeResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Casual> LoadAllDataByBatchNoAndRowRange(Lorrerex.eSolution.ePayroll.BO.Casual casualObj, Lorrerex.eSolution.ePayroll.BO.RowRange rowrange, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/LoadAllDataByBatchNo", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/LoadAllDataByBatchNoResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Casual> LoadAllDataByBatchNo(Lorrerex.eSolution.ePayroll.BO.Casual casualObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/SaveCasualData", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/SaveCasualDataResponse")]
        void SaveCasualData(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Casual> listObj, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Casual> listOldObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/DeleteDataByID", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/DeleteDataByIDResponse")]
        void DeleteDataByID(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/DeleteDataByIDList", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/DeleteDataByIDListResponse")]
        void DeleteDataByIDList(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Casual> objList, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/CopyCasualDataByBatchNoAndPeriodAndCycle", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/CopyCasualDataByBatchNoAndPeriodAndCycleResponse")]
        void CopyCasualDataByBatchNoAndPeriodAndCycle(Lorrerex.eSolution.ePayroll.BO.Casual newObj, Lorrerex.eSolution.ePayroll.BO.Casual oldObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/LoadPeriodAndCycleByYear", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/LoadPeriodAndCycleByYearResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Casual> LoadPeriodAndCycleByYear(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> listPeriod, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/RenameCasualDataByPeriodAndCycle", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/RenameCasualDataByPeriodAndCycleResponse")]
        void RenameCasualDataByPeriodAndCycle(Lorrerex.eSolution.ePayroll.BO.Casual oldObj, Lorrerex.eSolution.ePayroll.BO.Casual newObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/GetRecordCountByBatchAndPeriodAndCycle", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/GetRecordCountByBatchAndPeriodAndCycleResponse")]
        int GetRecordCountByBatchAndPeriodAndCycle(Lorrerex.eSolution.ePayroll.BO.Casual casual, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/ImportDataFromEcasual", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/ImportDataFromEcasualResponse")]
        System.Text.StringBuilder ImportDataFromEcasual(Lorrerex.eSolution.ePayroll.BO.OverTimeTrx obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/ImportDataFromEcasualNewTable", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/ImportDataFromEcasualNewTableResponse")]
        System.Text.StringBuilder ImportDataFromEcasualNewTable(Lorrerex.eSolution.ePayroll.BO.OverTimeTrx obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/LoadDataForOverallCostCenterSummaryReport", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/LoadDataForOverallCostCenterSummaryReportResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Casual> LoadDataForOverallCostCenterSummaryReport(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/TranferCasual", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/TranferCasualResponse")]
        void TranferCasual(Lorrerex.eSolution.ePayroll.BO.Casual obj, ref System.Text.StringBuilder msg, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/LoadDistinctBatchNo", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/LoadDistinctBatchNoResponse")]
        System.Data.DataSet LoadDistinctBatchNo(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/GetTransactionListingReport", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/GetTransactionListingReportResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.TransListReport> GetTransactionListingReport(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/GetDepartmentSummaryReport", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/GetDepartmentSummaryReportResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.TransListReport> GetDepartmentSummaryReport(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/GetTransactionListingReportByDepartment", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/GetTransactionListingReportByDepartmentResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.TransListReport> GetTransactionListingReportByDepartment(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/GetTransactionListingReportBySection", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/GetTransactionListingReportBySectionResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.TransListReport> GetTransactionListingReportBySection(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/LoadRecordListForProcess", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/LoadRecordListForProcessResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Casual> LoadRecordListForProcess(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/GetCountByEmpStatus", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/GetCountByEmpStatusResponse")]
        Lorrerex.eSolution.ePayroll.BO.EmployeeStatusCount GetCountByEmpStatus(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/GetDataForSummaryReportOfEmployee", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/GetDataForSummaryReportOfEmployeeResponse")]
        System.Data.DataSet GetDataForSummaryReportOfEmployee(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/GetDataByBatchNoAndRowRange", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/GetDataByBatchNoAndRowRangeResponse")]
        System.Data.DataSet GetDataByBatchNoAndRowRange(Lorrerex.eSolution.ePayroll.BO.Casual casualObj, Lorrerex.eSolution.ePayroll.BO.RowRange rowrange, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/LoadAllDataBybyID", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/LoadAllDataBybyIDResponse")]
        System.Data.DataSet LoadAllDataBybyID(int ID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/SaveCasualDataCasual", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/SaveCasualDataCasualResponse")]
        void SaveCasualDataCasual(Lorrerex.eSolution.ePayroll.BO.Casual listObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/GetDepartmentAndSectionByEmpNo", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/GetDepartmentAndSectionByEmpNoResponse")]
        System.Data.DataSet GetDepartmentAndSectionByEmpNo(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/SaveAllowanceCasualID", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/SaveAllowanceCasualIDResponse")]
        void SaveAllowanceCasualID(System.Collections.Generic.List<int> ids, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/LoadAllowanceWithCasual", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/LoadAllowanceWithCasualResponse")]
        System.Data.DataSet LoadAllowanceWithCasual(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/LoadCasualAllowance", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/LoadCasualAllowanceResponse")]
        System.Data.DataSet LoadCasualAllowance(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/LoadTransactionGroupByBatch", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/LoadTransactionGroupByBatchResponse")]
        System.Data.DataSet LoadTransactionGroupByBatch(Lorrerex.eSolution.ePayroll.BO.Casual obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/GetDepartmentSalary", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/GetDepartmentSalaryResponse")]
        System.Data.DataSet GetDepartmentSalary(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/SaveDepartmentSalary", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/SaveDepartmentSalaryResponse")]
        void SaveDepartmentSalary(int ID, string EmpNo, string Department, decimal Rate, int seq, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/GetEmployeeByDepartment", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/GetEmployeeByDepartmentResponse")]
        System.Data.DataSet GetEmployeeByDepartment(string QueryAll, string BatchNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/GetDepartmentAndSectionAndRateByEmpNo", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/GetDepartmentAndSectionAndRateByEmpNoResponse")]
        System.Data.DataSet GetDepartmentAndSectionAndRateByEmpNo(string EmpNo, string Department, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/LoadTransactionCheckListSummary", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/LoadTransactionCheckListSummaryResponse")]
        System.Data.DataSet LoadTransactionCheckListSummary(Lorrerex.eSolution.ePayroll.BO.Casual obj, string Select, string GroupBy, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/BindDropdownListForTransactionListing", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/BindDropdownListForTransactionListingResponse")]
        System.Data.DataSet BindDropdownListForTransactionListing(string FromPeriod, string ToPeriod, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/TranferCasualToAnotherDatabase", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/TranferCasualToAnotherDatabaseResponse")]
        void TranferCasualToAnotherDatabase(Lorrerex.eSolution.ePayroll.BO.Casual obj, ref System.Text.StringBuilder sbMsg, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, string TargetDbName, string TargetAllowCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICasualAllowanceBAL/ImportDataFromTmsWeekly", ReplyAction="http://tempuri.org/ICasualAllowanceBAL/ImportDataFromTmsWeeklyResponse")]
        System.Text.StringBuilder ImportDataFromTmsWeekly(Lorrerex.eSolution.ePayroll.BO.OverTimeTrx obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
    }
}
