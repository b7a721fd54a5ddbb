namespace Lorrerex.eSolution.ePayroll.Iras.EmployeeService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EmployeeService.IEmployeeBAL")]
    public interface IEmployeeBAL {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadIncrementEligibleEmployee", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadIncrementEligibleEmployeeResponse")]
        System.Data.DataSet LoadIncrementEligibleEmployee(string Period, string WageType, Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ComputeSalaryByAppraisalGrade", ReplyAction="http://tempuri.org/IEmployeeBAL/ComputeSalaryByAppraisalGradeResponse")]
        Lorrerex.eSolution.ePayroll.BO.AnnualIncrement ComputeSalaryByAppraisalGrade(Lorrerex.eSolution.ePayroll.BO.WageHeader whObj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/IsWorkingCalendar", ReplyAction="http://tempuri.org/IEmployeeBAL/IsWorkingCalendarResponse")]
        bool IsWorkingCalendar(string PayGroup, System.DateTime FromDate, System.DateTime ToDate, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteMidMonthPayrollByID", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteMidMonthPayrollByIDResponse")]
        void DeleteMidMonthPayrollByID(Lorrerex.eSolution.ePayroll.BO.MidMonthPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveMidMonthDepartment", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveMidMonthDepartmentResponse")]
        void SaveMidMonthDepartment(Lorrerex.eSolution.ePayroll.BO.MidMonthPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllMidMonthDepartmentByID", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllMidMonthDepartmentByIDResponse")]
        System.Data.DataSet GetAllMidMonthDepartmentByID(Lorrerex.eSolution.ePayroll.BO.MidMonthPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllMidMonthDepartment", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllMidMonthDepartmentResponse")]
        System.Data.DataSet GetAllMidMonthDepartment(Lorrerex.eSolution.ePayroll.BO.MidMonthPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ProcessMidMonthUpdate", ReplyAction="http://tempuri.org/IEmployeeBAL/ProcessMidMonthUpdateResponse")]
        void ProcessMidMonthUpdate(Lorrerex.eSolution.ePayroll.BO.MidMonthPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetDocumentByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetDocumentByEmpNoResponse")]
        System.Data.DataSet GetDocumentByEmpNo(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetDocumentByID", ReplyAction="http://tempuri.org/IEmployeeBAL/GetDocumentByIDResponse")]
        System.Data.DataSet GetDocumentByID(Lorrerex.eSolution.ePayroll.BO.EDocument obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveDocument", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveDocumentResponse")]
        void SaveDocument(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EDocument> lstObj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteDocument", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteDocumentResponse")]
        void DeleteDocument(Lorrerex.eSolution.ePayroll.BO.EDocument obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmpChildByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmpChildByEmpNoResponse")]
        string GetEmpChildByEmpNo(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmpChildByEmpNoPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmpChildByEmpNoPeriodResponse")]
        string GetEmpChildByEmpNoPeriod(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveEmpChild", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveEmpChildResponse")]
        void SaveEmpChild(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEmpChild", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEmpChildResponse")]
        void UpdateEmpChild(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteEmpChild", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteEmpChildResponse")]
        void DeleteEmpChild(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateDepChildToEmpPayItem", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateDepChildToEmpPayItemResponse")]
        void UpdateDepChildToEmpPayItem(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveDocumentMassUpload", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveDocumentMassUploadResponse")]
        int SaveDocumentMassUpload(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EDocument> lstObj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ReadExcellDataAndReturnDataSet", ReplyAction="http://tempuri.org/IEmployeeBAL/ReadExcellDataAndReturnDataSetResponse")]
        System.Data.DataSet ReadExcellDataAndReturnDataSet(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, ref System.Collections.Generic.List<string> exporttablename, ref Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ImportDataSetDataToTable", ReplyAction="http://tempuri.org/IEmployeeBAL/ImportDataSetDataToTableResponse")]
        void ImportDataSetDataToTable(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, System.Data.DataSet ds, ref string Status, ref Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ errobj, string tablename, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken, bool delete);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllEmpNoAndNameByQuery", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllEmpNoAndNameByQueryResponse")]
        System.Data.DataSet GetAllEmpNoAndNameByQuery(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllEmpNoAndNameByPassYear", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllEmpNoAndNameByPassYearResponse")]
        System.Data.DataSet GetAllEmpNoAndNameByPassYear(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, System.DateTime LastPaymentDate, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeForDropdownDataSet", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeForDropdownDataSetResponse")]
        System.Data.DataSet LoadEmployeeForDropdownDataSet(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveBonusMapping", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveBonusMappingResponse")]
        void SaveBonusMapping(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.BonusMapping> Listobj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadBonusMapping", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadBonusMappingResponse")]
        System.Data.DataSet LoadBonusMapping(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadBonusMappingByEmpType", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadBonusMappingByEmpTypeResponse")]
        System.Data.DataSet LoadBonusMappingByEmpType(string EmpType, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEIrasData", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEIrasDataResponse")]
        System.Data.DataSet GetEIrasData(Lorrerex.eSolution.ePayroll.BO.EIrasItems obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeForAutoCompleteDataSet", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeForAutoCompleteDataSetResponse")]
        System.Data.DataSet LoadEmployeeForAutoCompleteDataSet(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateFreeFieldFromReportCode", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateFreeFieldFromReportCodeResponse")]
        void UpdateFreeFieldFromReportCode(Lorrerex.eSolution.ePayroll.BO.ReportCodeM rcmObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/InsertAuditView", ReplyAction="http://tempuri.org/IEmployeeBAL/InsertAuditViewResponse")]
        void InsertAuditView(string EmpNo, string TableName, string Page, string Period, string Cycle, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckBankAccountLenghtAndBankName", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckBankAccountLenghtAndBankNameResponse")]
        Lorrerex.eSolution.ePayroll.BO.Employee CheckBankAccountLenghtAndBankName(Lorrerex.eSolution.ePayroll.BO.Employee employee, ref bool IsLenghtIsEqual, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetSupervisorDefaultSetting", ReplyAction="http://tempuri.org/IEmployeeBAL/GetSupervisorDefaultSettingResponse")]
        System.Data.DataSet GetSupervisorDefaultSetting(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/InsertEmployeeFromSinglePage", ReplyAction="http://tempuri.org/IEmployeeBAL/InsertEmployeeFromSinglePageResponse")]
        string InsertEmployeeFromSinglePage(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetLorrevexPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/GetLorrevexPeriodResponse")]
        Lorrerex.eSolution.ePayroll.BO.Period GetLorrevexPeriod(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetLeaveSchemeByEmploymentType", ReplyAction="http://tempuri.org/IEmployeeBAL/GetLeaveSchemeByEmploymentTypeResponse")]
        System.Data.DataSet GetLeaveSchemeByEmploymentType(string EmpType, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetPayGroupByEmploymentType", ReplyAction="http://tempuri.org/IEmployeeBAL/GetPayGroupByEmploymentTypeResponse")]
        System.Data.DataSet GetPayGroupByEmploymentType(string EmpType, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetResignedEmployeeData", ReplyAction="http://tempuri.org/IEmployeeBAL/GetResignedEmployeeDataResponse")]
        System.Data.DataSet GetResignedEmployeeData(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ReactivateResignedStaff", ReplyAction="http://tempuri.org/IEmployeeBAL/ReactivateResignedStaffResponse")]
        void ReactivateResignedStaff(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeForAutoCompleteByCompanyAndIncomeTax", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeForAutoCompleteByCompanyAndIncomeTaxResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName> LoadEmployeeForAutoCompleteByCompanyAndIncomeTax(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ImportMultipleTable", ReplyAction="http://tempuri.org/IEmployeeBAL/ImportMultipleTableResponse")]
        void ImportMultipleTable(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, System.Data.DataSet ds, ref string Status, ref Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ errobj, string tablename, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken, bool delete);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetSalaryAndEmpType", ReplyAction="http://tempuri.org/IEmployeeBAL/GetSalaryAndEmpTypeResponse")]
        System.Data.DataSet GetSalaryAndEmpType(string EmployeeNo, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckAndDeleteExistingEmpShareOption", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckAndDeleteExistingEmpShareOptionResponse")]
        void CheckAndDeleteExistingEmpShareOption(Lorrerex.eSolution.ePayroll.BO.ShareOptions obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetSubCodeByMainCode", ReplyAction="http://tempuri.org/IEmployeeBAL/GetSubCodeByMainCodeResponse")]
        System.Data.DataSet GetSubCodeByMainCode(Lorrerex.eSolution.ePayroll.BO.CodeSubBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetTimeStamp", ReplyAction="http://tempuri.org/IEmployeeBAL/GetTimeStampResponse")]
        byte[] GetTimeStamp(string TableName, string ColumnaName, string UniqueColumn, object UniqueValue, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeByYear", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeByYearResponse")]
        System.Data.DataSet LoadEmployeeByYear(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteTerminatedRecord", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteTerminatedRecordResponse")]
        void DeleteTerminatedRecord(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEPayrollData", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEPayrollDataResponse")]
        Lorrerex.eSolution.ePayroll.BO.Employee GetEPayrollData(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveEPayrollData", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveEPayrollDataResponse")]
        void SaveEPayrollData(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.Employee oldobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmployeeSemiMonthPayInfo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmployeeSemiMonthPayInfoResponse")]
        Lorrerex.eSolution.ePayroll.BO.Employee GetEmployeeSemiMonthPayInfo(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetStatutoryRequirement", ReplyAction="http://tempuri.org/IEmployeeBAL/GetStatutoryRequirementResponse")]
        Lorrerex.eSolution.ePayroll.BO.Employee GetStatutoryRequirement(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveEStatutoryRequirement", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveEStatutoryRequirementResponse")]
        void SaveEStatutoryRequirement(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.Employee oldobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriodResponse")]
        System.Data.DataSet LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadManPowerbyQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadManPowerbyQueryandPeriodResponse")]
        System.Data.DataSet LoadManPowerbyQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadManPowerExitbyDepartmentandQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadManPowerExitbyDepartmentandQueryandPeriodResponse")]
        System.Data.DataSet LoadManPowerExitbyDepartmentandQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Department department, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadPermanentEmployeeChangesbyQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadPermanentEmployeeChangesbyQueryandPeriodResponse")]
        System.Data.DataSet LoadPermanentEmployeeChangesbyQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadCutEvidencebyEmployeeandQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadCutEvidencebyEmployeeandQueryandPeriodResponse")]
        System.Data.DataSet LoadCutEvidencebyEmployeeandQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadCutEvidencebyQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadCutEvidencebyQueryandPeriodResponse")]
        System.Data.DataSet LoadCutEvidencebyQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadWagesbyQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadWagesbyQueryandPeriodResponse")]
        System.Data.DataSet LoadWagesbyQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadWagesandBackPaybyDepartmentandQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadWagesandBackPaybyDepartmentandQueryandPeriodResponse")]
        System.Data.DataSet LoadWagesandBackPaybyDepartmentandQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Department department, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadTaxAmountbyQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadTaxAmountbyQueryandPeriodResponse")]
        System.Data.DataSet LoadTaxAmountbyQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadGrossWageandIncobyandQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadGrossWageandIncobyandQueryandPeriodResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup> LoadGrossWageandIncobyandQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadHeadCountbyQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadHeadCountbyQueryandPeriodResponse")]
        Lorrerex.eSolution.ePayroll.BO.HeadCount LoadHeadCountbyQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmpAllownce", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmpAllownceResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> LoadEmpAllownce(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveEmpAllowance", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveEmpAllowanceResponse")]
        void SaveEmpAllowance(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.Employee oldobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteEmpAllowance", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteEmpAllowanceResponse")]
        void DeleteEmpAllowance(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveStopPayment", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveStopPaymentResponse")]
        void SaveStopPayment(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.Employee oldobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadStopPayment", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadStopPaymentResponse")]
        Lorrerex.eSolution.ePayroll.BO.Employee LoadStopPayment(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/RemoveEmpPhoto", ReplyAction="http://tempuri.org/IEmployeeBAL/RemoveEmpPhotoResponse")]
        void RemoveEmpPhoto(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetTpayslip", ReplyAction="http://tempuri.org/IEmployeeBAL/GetTpayslipResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmailPayslip> GetTpayslip(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmailPayslip> listObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CopyEmployeeByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/CopyEmployeeByEmpNoResponse")]
        void CopyEmployeeByEmpNo(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllEmployeeForEmailPayslip", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllEmployeeForEmailPayslipResponse")]
        System.Data.DataSet GetAllEmployeeForEmailPayslip(string Type, Lorrerex.eSolution.ePayroll.BO.Category groupby, Lorrerex.eSolution.ePayroll.BO.Category filterby, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllEmployeeNoAndName", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllEmployeeNoAndNameResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> GetAllEmployeeNoAndName(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllPayGroup", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllPayGroupResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> GetAllPayGroup(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllCompanyCode", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllCompanyCodeResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> GetAllCompanyCode(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllFundLevy", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllFundLevyResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> GetAllFundLevy(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmpCountForAdHodQuery", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmpCountForAdHodQueryResponse")]
        int GetEmpCountForAdHodQuery(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEmployerBankByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEmployerBankByEmpNoResponse")]
        void UpdateEmployerBankByEmpNo(Lorrerex.eSolution.ePayroll.BO.EmployerBankSetup obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmployerBankCodeByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmployerBankCodeByEmpNoResponse")]
        System.Data.DataSet GetEmployerBankCodeByEmpNo(Lorrerex.eSolution.ePayroll.BO.EmployerBankSetup obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateAutoPromptIsShowAgain", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateAutoPromptIsShowAgainResponse")]
        void UpdateAutoPromptIsShowAgain(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveNewAddress", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveNewAddressResponse")]
        void SaveNewAddress(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Address> listObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadCareerLatestAndInsertResignRecord", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadCareerLatestAndInsertResignRecordResponse")]
        void LoadCareerLatestAndInsertResignRecord(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeByEmpNoDB", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeByEmpNoDBResponse")]
        Lorrerex.eSolution.ePayroll.BO.EmployeeItem LoadEmployeeByEmpNoDB(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/InsertEmployeeDB", ReplyAction="http://tempuri.org/IEmployeeBAL/InsertEmployeeDBResponse")]
        void InsertEmployeeDB(Lorrerex.eSolution.ePayroll.BO.EmployeeInserItem emsObj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeForAutoComplete", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeForAutoCompleteResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeAutoComplete> LoadEmployeeForAutoComplete(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEmployeeDB", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEmployeeDBResponse")]
        void UpdateEmployeeDB(Lorrerex.eSolution.ePayroll.BO.EmployeeInserItem eobj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteEmployeeDB", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteEmployeeDBResponse")]
        void DeleteEmployeeDB(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/AutoPromptIsShowAgainDB", ReplyAction="http://tempuri.org/IEmployeeBAL/AutoPromptIsShowAgainDBResponse")]
        void AutoPromptIsShowAgainDB(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeletePhotoDB", ReplyAction="http://tempuri.org/IEmployeeBAL/DeletePhotoDBResponse")]
        void DeletePhotoDB(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckDuplicateEmpNoDB", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckDuplicateEmpNoDBResponse")]
        Lorrerex.eSolution.ePayroll.BO.EmployeeInfo CheckDuplicateEmpNoDB(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckDuplicateNricDB", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckDuplicateNricDBResponse")]
        Lorrerex.eSolution.ePayroll.BO.EmployeeInfo CheckDuplicateNricDB(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeNoAndNameWithQuery", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeNoAndNameWithQueryResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName> LoadEmployeeNoAndNameWithQuery(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/StatutorySave", ReplyAction="http://tempuri.org/IEmployeeBAL/StatutorySaveResponse")]
        void StatutorySave(System.Collections.Generic.Dictionary<string, object> param, System.Collections.Generic.Dictionary<string, object> paramEE, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmpByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmpByEmpNoResponse")]
        System.Data.DataSet GetEmpByEmpNo(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GenerateEmpProsData", ReplyAction="http://tempuri.org/IEmployeeBAL/GenerateEmpProsDataResponse")]
        bool GenerateEmpProsData(Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, bool bIsEncryptData, Lorrerex.eSolution.ePayroll.BO.TransferItem item);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetPayGroupEndDate", ReplyAction="http://tempuri.org/IEmployeeBAL/GetPayGroupEndDateResponse")]
        System.DateTime GetPayGroupEndDate(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/InsertEmployeeAndReturnNo", ReplyAction="http://tempuri.org/IEmployeeBAL/InsertEmployeeAndReturnNoResponse")]
        void InsertEmployeeAndReturnNo(Lorrerex.eSolution.ePayroll.BO.Employee employee, ref string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/IsBlackList", ReplyAction="http://tempuri.org/IEmployeeBAL/IsBlackListResponse")]
        void IsBlackList(string NRIC, string LoginPeriod, ref string sBListEmpNo, ref string sActivateEmpNo, ref string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, ref string EmpName, ref System.DateTime HiredDate, ref System.DateTime TerminationDate, ref string Department);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckBankAccountLenghtAndDuplicate", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckBankAccountLenghtAndDuplicateResponse")]
        Lorrerex.eSolution.ePayroll.BO.Employee CheckBankAccountLenghtAndDuplicate(Lorrerex.eSolution.ePayroll.BO.Employee employee, ref bool IsLenghtIsEqual, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetSalaryAmount", ReplyAction="http://tempuri.org/IEmployeeBAL/GetSalaryAmountResponse")]
        System.Data.DataSet GetSalaryAmount(string Period, Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GenerateAnnualIncrement", ReplyAction="http://tempuri.org/IEmployeeBAL/GenerateAnnualIncrementResponse")]
        void GenerateAnnualIncrement(string Period, string WageType, Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetSalaryIncrementDetails", ReplyAction="http://tempuri.org/IEmployeeBAL/GetSalaryIncrementDetailsResponse")]
        System.Data.DataSet GetSalaryIncrementDetails(int ID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateSalaryIncrement", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateSalaryIncrementResponse")]
        bool UpdateSalaryIncrement(Lorrerex.eSolution.ePayroll.BO.AnnualIncrement obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteAnnualIncrement", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteAnnualIncrementResponse")]
        void DeleteAnnualIncrement(Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ChangeEmployeeIDByBatchValidation", ReplyAction="http://tempuri.org/IEmployeeBAL/ChangeEmployeeIDByBatchValidationResponse")]
        System.Text.StringBuilder ChangeEmployeeIDByBatchValidation(System.Data.DataSet ds, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ChangeEmployeeIDByBatchProcessing", ReplyAction="http://tempuri.org/IEmployeeBAL/ChangeEmployeeIDByBatchProcessingResponse")]
        void ChangeEmployeeIDByBatchProcessing(string NewEmpID, string OldEmpID, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ProcessAnnualIncrement", ReplyAction="http://tempuri.org/IEmployeeBAL/ProcessAnnualIncrementResponse")]
        void ProcessAnnualIncrement(Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetNextPreviousEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetNextPreviousEmpNoResponse")]
        Lorrerex.eSolution.ePayroll.BO.EmployeeAutoComplete GetNextPreviousEmpNo(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GenerateBonusDue", ReplyAction="http://tempuri.org/IEmployeeBAL/GenerateBonusDueResponse")]
        void GenerateBonusDue(string Period, Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetBonusDueAmount", ReplyAction="http://tempuri.org/IEmployeeBAL/GetBonusDueAmountResponse")]
        System.Data.DataSet GetBonusDueAmount(string Period, Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetBonusDueDetailsByID", ReplyAction="http://tempuri.org/IEmployeeBAL/GetBonusDueDetailsByIDResponse")]
        System.Data.DataSet GetBonusDueDetailsByID(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteBonusDue", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteBonusDueResponse")]
        void DeleteBonusDue(Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ProcessBonusDue", ReplyAction="http://tempuri.org/IEmployeeBAL/ProcessBonusDueResponse")]
        void ProcessBonusDue(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.BonusDue> lstObj, Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetHiredDate", ReplyAction="http://tempuri.org/IEmployeeBAL/GetHiredDateResponse")]
        System.DateTime GetHiredDate(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveSunSetPackage", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveSunSetPackageResponse")]
        Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ SaveSunSetPackage(Lorrerex.eSolution.ePayroll.BO.Sunset obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadAllSunSetPackage", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadAllSunSetPackageResponse")]
        System.Data.DataSet LoadAllSunSetPackage(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteSunSetPackage", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteSunSetPackageResponse")]
        void DeleteSunSetPackage(Lorrerex.eSolution.ePayroll.BO.Sunset obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GenerateSunsetTransaction", ReplyAction="http://tempuri.org/IEmployeeBAL/GenerateSunsetTransactionResponse")]
        void GenerateSunsetTransaction(Lorrerex.eSolution.ePayroll.BO.Sunset obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetSunsetTransaction", ReplyAction="http://tempuri.org/IEmployeeBAL/GetSunsetTransactionResponse")]
        System.Data.DataSet GetSunsetTransaction(Lorrerex.eSolution.ePayroll.BO.Sunset obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetSunsetPackageByID", ReplyAction="http://tempuri.org/IEmployeeBAL/GetSunsetPackageByIDResponse")]
        System.Data.DataSet GetSunsetPackageByID(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteSunsetTrans", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteSunsetTransResponse")]
        void DeleteSunsetTrans(Lorrerex.eSolution.ePayroll.BO.Sunset obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ProcessSunsetPackage", ReplyAction="http://tempuri.org/IEmployeeBAL/ProcessSunsetPackageResponse")]
        void ProcessSunsetPackage(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Sunset> lstObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmpNoByEmploymentTypeAndDepartment", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmpNoByEmploymentTypeAndDepartmentResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeNN> GetEmpNoByEmploymentTypeAndDepartment(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetCaeerRecordByEmpNoLORREVEX", ReplyAction="http://tempuri.org/IEmployeeBAL/GetCaeerRecordByEmpNoLORREVEXResponse")]
        System.Data.DataSet GetCaeerRecordByEmpNoLORREVEX(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetWageSalaryByTier", ReplyAction="http://tempuri.org/IEmployeeBAL/GetWageSalaryByTierResponse")]
        System.Data.DataSet GetWageSalaryByTier(Lorrerex.eSolution.ePayroll.BO.WageHeader obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/TansferLORREVEX", ReplyAction="http://tempuri.org/IEmployeeBAL/TansferLORREVEXResponse")]
        void TansferLORREVEX(Lorrerex.eSolution.ePayroll.BO.ReDesignationAndPromo obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetWageSalaryByTierAndWageType", ReplyAction="http://tempuri.org/IEmployeeBAL/GetWageSalaryByTierAndWageTypeResponse")]
        System.Data.DataSet GetWageSalaryByTierAndWageType(Lorrerex.eSolution.ePayroll.BO.WageHeader obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetWageDataByOcuupationAndEmploymentAndScheme", ReplyAction="http://tempuri.org/IEmployeeBAL/GetWageDataByOcuupationAndEmploymentAndSchemeResponse")]
        System.Data.DataSet GetWageDataByOcuupationAndEmploymentAndScheme(Lorrerex.eSolution.ePayroll.BO.WageHeader obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetBasicSalaryForSixMonth", ReplyAction="http://tempuri.org/IEmployeeBAL/GetBasicSalaryForSixMonthResponse")]
        System.Data.DataSet GetBasicSalaryForSixMonth(Lorrerex.eSolution.ePayroll.BO.WageHeader obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UploadPhoto", ReplyAction="http://tempuri.org/IEmployeeBAL/UploadPhotoResponse")]
        int UploadPhoto(string EmpNo, byte[] photo, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadGrossByCompanyandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadGrossByCompanyandPeriodResponse")]
        double LoadGrossByCompanyandPeriod(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/VerifySQL", ReplyAction="http://tempuri.org/IEmployeeBAL/VerifySQLResponse")]
        bool VerifySQL(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEmployerCpfRefbyCompany", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEmployerCpfRefbyCompanyResponse")]
        void UpdateEmployerCpfRefbyCompany(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, System.Collections.Generic.Dictionary<string, object> paramEmpPayItemMy);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeNoandCompanyCodebyQuery", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeNoandCompanyCodebyQueryResponse")]
        System.Data.DataSet LoadEmployeeNoandCompanyCodebyQuery(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/OpenTablePaymentProfile", ReplyAction="http://tempuri.org/IEmployeeBAL/OpenTablePaymentProfileResponse")]
        System.Data.DataSet OpenTablePaymentProfile(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayGroup> paygrouplst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> employeelst, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeCodeAndNamebyQueryandYear", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeCodeAndNamebyQueryandYearResponse")]
        System.Data.DataSet LoadEmployeeCodeAndNamebyQueryandYear(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmp_By_Comp_Query_Year", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmp_By_Comp_Query_YearResponse")]
        System.Data.DataSet GetEmp_By_Comp_Query_Year(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadResignEmployeeCodeAndNamebyQueryandYear", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadResignEmployeeCodeAndNamebyQueryandYearResponse")]
        System.Data.DataSet LoadResignEmployeeCodeAndNamebyQueryandYear(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadCodeAndNameandDepartmentandICandCategoryandNewSalaryandPayTypeandAgeandHiredDateandTerminationDatebyEmployeeNosandQueryandYear", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadCodeAndNameandDepartmentandICandCategoryandNewSalaryandPayTypeandAgeandHiredDateandTerminationDatebyEmployeeNosandQueryandYearResponse")]
        System.Data.DataSet LoadCodeAndNameandDepartmentandICandCategoryandNewSalaryandPayTypeandAgeandHiredDateandTerminationDatebyEmployeeNosandQueryandYear(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Category> employees, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadQuickEmpOrderType", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadQuickEmpOrderTypeResponse")]
        System.Data.DataSet LoadQuickEmpOrderType(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadDateType", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadDateTypeResponse")]
        System.Data.DataSet LoadDateType(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadFieldandDateFieldbyCompanyandDateRangeandQuery", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadFieldandDateFieldbyCompanyandDateRangeandQueryResponse")]
        System.Data.DataSet LoadFieldandDateFieldbyCompanyandDateRangeandQuery(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> codes, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Search search, Lorrerex.eSolution.ePayroll.BO.DateRange daterange, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/OpenStaffMovement", ReplyAction="http://tempuri.org/IEmployeeBAL/OpenStaffMovementResponse")]
        System.Data.DataSet OpenStaffMovement(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportutil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlist, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllEmployeeByCodeForAddHoqQUery", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllEmployeeByCodeForAddHoqQUeryResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName> GetAllEmployeeByCodeForAddHoqQUery(Lorrerex.eSolution.ePayroll.BO.Category category, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllEmployeeForAddHoqQuery", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllEmployeeForAddHoqQueryResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName> GetAllEmployeeForAddHoqQuery(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetSubQueryByCategoryAndColumnName", ReplyAction="http://tempuri.org/IEmployeeBAL/GetSubQueryByCategoryAndColumnNameResponse")]
        string GetSubQueryByCategoryAndColumnName(Lorrerex.eSolution.ePayroll.BO.Category category, Lorrerex.eSolution.ePayroll.BO.Query query, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> listcode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEpassbyCodeList", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEpassbyCodeListResponse")]
        int UpdateEpassbyCodeList(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName> employees, Lorrerex.eSolution.ePayroll.BO.Period obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadCodeAndNameAndEPassbyCode", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadCodeAndNameAndEPassbyCodeResponse")]
        System.Data.DataSet LoadCodeAndNameAndEPassbyCode(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportUtility> reportutillist, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ReleaseLock", ReplyAction="http://tempuri.org/IEmployeeBAL/ReleaseLockResponse")]
        int ReleaseLock(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName> employees, Lorrerex.eSolution.ePayroll.BO.Period obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadCodeAndNameAndEPassEmailbyCode", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadCodeAndNameAndEPassEmailbyCodeResponse")]
        System.Data.DataSet LoadCodeAndNameAndEPassEmailbyCode(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName> employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeCodeAndNameSNRObyQueryandYear", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeCodeAndNameSNRObyQueryandYearResponse")]
        System.Data.DataSet LoadEmployeeCodeAndNameSNRObyQueryandYear(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadPayGroupByEmployee", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadPayGroupByEmployeeResponse")]
        string LoadPayGroupByEmployee(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadTop1EmployeeCodeAndNameSNRObyQueryandYear", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadTop1EmployeeCodeAndNameSNRObyQueryandYearResponse")]
        System.Data.DataSet LoadTop1EmployeeCodeAndNameSNRObyQueryandYear(ref Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeByEmpNoResponse")]
        int LoadEmployeeByEmpNo(ref Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckDuplicateEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckDuplicateEmpNoResponse")]
        System.Data.DataSet CheckDuplicateEmpNo(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckDuplicateNric", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckDuplicateNricResponse")]
        System.Data.DataSet CheckDuplicateNric(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/InsertEmployee", ReplyAction="http://tempuri.org/IEmployeeBAL/InsertEmployeeResponse")]
        int InsertEmployee(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GenerateEmployeeCalendar", ReplyAction="http://tempuri.org/IEmployeeBAL/GenerateEmployeeCalendarResponse")]
        int GenerateEmployeeCalendar(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadTablesAndColumns", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadTablesAndColumnsResponse")]
        System.Data.DataTable LoadTablesAndColumns(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteEmployee", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteEmployeeResponse")]
        int DeleteEmployee(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadTableAndColumnsForChangeEmployeeID", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadTableAndColumnsForChangeEmployeeIDResponse")]
        System.Data.DataSet LoadTableAndColumnsForChangeEmployeeID(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ChangeEmployeeID", ReplyAction="http://tempuri.org/IEmployeeBAL/ChangeEmployeeIDResponse")]
        int ChangeEmployeeID(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEmployee", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEmployeeResponse")]
        int UpdateEmployee(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEmployeeAge", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEmployeeAgeResponse")]
        void UpdateEmployeeAge(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAgeByDOB", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAgeByDOBResponse")]
        double GetAgeByDOB(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GenerateEmpServe", ReplyAction="http://tempuri.org/IEmployeeBAL/GenerateEmpServeResponse")]
        void GenerateEmpServe(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateSetupTable", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateSetupTableResponse")]
        void UpdateSetupTable(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadData_NPL_Shift_OT_Absent", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadData_NPL_Shift_OT_AbsentResponse")]
        System.Data.DataSet LoadData_NPL_Shift_OT_Absent(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> emplst, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetCPFMaxSummaryReport", ReplyAction="http://tempuri.org/IEmployeeBAL/GetCPFMaxSummaryReportResponse")]
        System.Data.DataSet GetCPFMaxSummaryReport(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportutil, Lorrerex.eSolution.ePayroll.BO.Query query, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> emplst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetCPFMaxDetailReport", ReplyAction="http://tempuri.org/IEmployeeBAL/GetCPFMaxDetailReportResponse")]
        System.Data.DataSet GetCPFMaxDetailReport(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportutil, Lorrerex.eSolution.ePayroll.BO.Query query, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> emplst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadCareerDataFromEmpPros", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadCareerDataFromEmpProsResponse")]
        System.Data.DataSet LoadCareerDataFromEmpPros(Lorrerex.eSolution.ePayroll.BO.Employee empno, ref Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadCareerByAutoID", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadCareerByAutoIDResponse")]
        void LoadCareerByAutoID(ref Lorrerex.eSolution.ePayroll.BO.EmployeeProgression emppros, Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetCPFReferenceByCompanyCountry", ReplyAction="http://tempuri.org/IEmployeeBAL/GetCPFReferenceByCompanyCountryResponse")]
        string GetCPFReferenceByCompanyCountry(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateCareer", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateCareerResponse")]
        void UpdateCareer(ref Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.EmployeeProgression OldObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/InsertCareer", ReplyAction="http://tempuri.org/IEmployeeBAL/InsertCareerResponse")]
        void InsertCareer(ref Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmployeeDOBByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmployeeDOBByEmpNoResponse")]
        System.DateTime GetEmployeeDOBByEmpNo(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ValidSalaryRange", ReplyAction="http://tempuri.org/IEmployeeBAL/ValidSalaryRangeResponse")]
        System.Data.DataSet ValidSalaryRange(string SalaryRange, Lorrerex.eSolution.ePayroll.BO.WageHeader obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/IsAlreadyProcess", ReplyAction="http://tempuri.org/IEmployeeBAL/IsAlreadyProcessResponse")]
        string IsAlreadyProcess(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadDefaultMVCSetting", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadDefaultMVCSettingResponse")]
        Lorrerex.eSolution.ePayroll.BO.Mvc LoadDefaultMVCSetting(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.CompanyCountry ccobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteEmpPors", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteEmpPorsResponse")]
        void DeleteEmpPors(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadAllEmployeeBank", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadAllEmployeeBankResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Bank> LoadAllEmployeeBank(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.CompanyCountry ccobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetDefaultCurrencyCode", ReplyAction="http://tempuri.org/IEmployeeBAL/GetDefaultCurrencyCodeResponse")]
        string GetDefaultCurrencyCode(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckDuplicateAcc", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckDuplicateAccResponse")]
        Lorrerex.eSolution.ePayroll.BO.Employee CheckDuplicateAcc(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveEmpBank", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveEmpBankResponse")]
        void SaveEmpBank(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadAllEmployeeBankByTransID", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadAllEmployeeBankByTransIDResponse")]
        Lorrerex.eSolution.ePayroll.BO.Bank LoadAllEmployeeBankByTransID(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteEmpBank", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteEmpBankResponse")]
        void DeleteEmpBank(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEmpBankGrid", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEmpBankGridResponse")]
        void UpdateEmpBankGrid(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadAllEmployment", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadAllEmploymentResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employment> LoadAllEmployment(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteEmploymentByID", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteEmploymentByIDResponse")]
        void DeleteEmploymentByID(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveEmployment", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveEmploymentResponse")]
        void SaveEmployment(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.Employment oldObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetRetirementDate", ReplyAction="http://tempuri.org/IEmployeeBAL/GetRetirementDateResponse")]
        System.DateTime GetRetirementDate(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveAddress", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveAddressResponse")]
        void SaveAddress(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.Address oldObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadAddressByEmpNoAndType", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadAddressByEmpNoAndTypeResponse")]
        Lorrerex.eSolution.ePayroll.BO.Address LoadAddressByEmpNoAndType(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadAddressByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadAddressByEmpNoResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Address> LoadAddressByEmpNo(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetYTDReport", ReplyAction="http://tempuri.org/IEmployeeBAL/GetYTDReportResponse")]
        System.Data.DataSet GetYTDReport(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> emplst, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetPayrollLandScapeReport", ReplyAction="http://tempuri.org/IEmployeeBAL/GetPayrollLandScapeReportResponse")]
        System.Data.DataSet GetPayrollLandScapeReport(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Department> deplst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> emplst, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetPayrollPortraitReport", ReplyAction="http://tempuri.org/IEmployeeBAL/GetPayrollPortraitReportResponse")]
        System.Data.DataSet GetPayrollPortraitReport(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Department> deplst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> emplst, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetCostCenterReport", ReplyAction="http://tempuri.org/IEmployeeBAL/GetCostCenterReportResponse")]
        System.Data.DataSet GetCostCenterReport(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Department> deplst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> emplst, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeForDropdownList", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeForDropdownListResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName> LoadEmployeeForDropdownList(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetLatestSalaryByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetLatestSalaryByEmpNoResponse")]
        double GetLatestSalaryByEmpNo(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmpMiscByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmpMiscByEmpNoResponse")]
        Lorrerex.eSolution.ePayroll.BO.Employee LoadEmpMiscByEmpNo(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveEmpMisc", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveEmpMiscResponse")]
        void SaveEmpMisc(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.Employee oldobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmpLeaveAndBenefitByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmpLeaveAndBenefitByEmpNoResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.LeaveBenefitScheme> LoadEmpLeaveAndBenefitByEmpNo(Lorrerex.eSolution.ePayroll.BO.LeaveBenefitScheme obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveLeaveBenefit", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveLeaveBenefitResponse")]
        void SaveLeaveBenefit(Lorrerex.eSolution.ePayroll.BO.LeaveBenefitScheme obj, Lorrerex.eSolution.ePayroll.BO.LeaveBenefitScheme oldobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteLeaveBenefit", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteLeaveBenefitResponse")]
        void DeleteLeaveBenefit(Lorrerex.eSolution.ePayroll.BO.LeaveBenefitScheme obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ReUpdateLeaveBenefit", ReplyAction="http://tempuri.org/IEmployeeBAL/ReUpdateLeaveBenefitResponse")]
        void ReUpdateLeaveBenefit(Lorrerex.eSolution.ePayroll.BO.LeaveBenefitScheme obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeCalendar", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeCalendarResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Calendar> LoadEmployeeCalendar(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ChangeEmployeePayGroup", ReplyAction="http://tempuri.org/IEmployeeBAL/ChangeEmployeePayGroupResponse")]
        void ChangeEmployeePayGroup(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.PayGroup oldpg, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ChangeWeeklySetting", ReplyAction="http://tempuri.org/IEmployeeBAL/ChangeWeeklySettingResponse")]
        void ChangeWeeklySetting(Lorrerex.eSolution.ePayroll.BO.Employee obj, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayGroup> listPg, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ChangeCalendarSetting", ReplyAction="http://tempuri.org/IEmployeeBAL/ChangeCalendarSettingResponse")]
        void ChangeCalendarSetting(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Calendar> listcld, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadFreeField", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadFreeFieldResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.FreeField> LoadFreeField(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.FreeField> obj, bool IsMax, Lorrerex.eSolution.ePayroll.BO.AccessToken Token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadFreeFieldMiscData", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadFreeFieldMiscDataResponse")]
        Lorrerex.eSolution.ePayroll.BO.EmployeeMisc LoadFreeFieldMiscData(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveFreeField", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveFreeFieldResponse")]
        void SaveFreeField(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.FreeField> listObj, Lorrerex.eSolution.ePayroll.BO.EmployeeMisc empmisObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmployeeInformation", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmployeeInformationResponse")]
        Lorrerex.eSolution.ePayroll.BO.Employee GetEmployeeInformation(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadTerminationRecordByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadTerminationRecordByEmpNoResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> LoadTerminationRecordByEmpNo(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveTerminationRecord", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveTerminationRecordResponse")]
        void SaveTerminationRecord(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
    }
}
