using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.EmployeeService
{
    using Bank = Lorrerex.eSolution.ePayroll.BO.Bank;
    using EDocument = Lorrerex.eSolution.ePayroll.BO.EDocument;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EmployeeService.IEmployeeBAL")]
    public interface IEmployeeBAL
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEmployeeDB", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEmployeeDBResponse")]
        void UpdateEmployeeDB(EmployeeInserItem eobj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteEmployeeDB", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteEmployeeDBResponse")]
        void DeleteEmployeeDB(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/AutoPromptIsShowAgainDB", ReplyAction="http://tempuri.org/IEmployeeBAL/AutoPromptIsShowAgainDBResponse")]
        void AutoPromptIsShowAgainDB(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeletePhotoDB", ReplyAction="http://tempuri.org/IEmployeeBAL/DeletePhotoDBResponse")]
        void DeletePhotoDB(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckDuplicateEmpNoDB", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckDuplicateEmpNoDBResponse")]
        EmployeeInfo CheckDuplicateEmpNoDB(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckDuplicateNricDB", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckDuplicateNricDBResponse")]
        EmployeeInfo CheckDuplicateNricDB(EmployeeQueryItem obj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeNoAndNameWithQuery", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeNoAndNameWithQueryResponse")]
        List<EmpNoAndEmpName> LoadEmployeeNoAndNameWithQuery(EmployeeSearchParam obj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/StatutorySave", ReplyAction="http://tempuri.org/IEmployeeBAL/StatutorySaveResponse")]
        void StatutorySave(Dictionary<string, object> param, Dictionary<string, object> paramEE, AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmpByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmpByEmpNoResponse")]
        DataSet GetEmpByEmpNo(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetPayGroupEndDate", ReplyAction="http://tempuri.org/IEmployeeBAL/GetPayGroupEndDateResponse")]
        DateTime GetPayGroupEndDate(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/InsertEmployeeAndReturnNo", ReplyAction="http://tempuri.org/IEmployeeBAL/InsertEmployeeAndReturnNoResponse")]
        void InsertEmployeeAndReturnNo(Employee employee, ref string EmpNo, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/IsBlackList", ReplyAction="http://tempuri.org/IEmployeeBAL/IsBlackListResponse")]
        void IsBlackList(string NRIC, string LoginPeriod, ref string sBListEmpNo, ref string sActivateEmpNo, ref string EmpNo, AccessToken accesstoken, ref string EmpName, ref DateTime HiredDate, ref DateTime TerminationDate, ref string Department);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckBankAccountLenghtAndDuplicate", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckBankAccountLenghtAndDuplicateResponse")]
        Employee CheckBankAccountLenghtAndDuplicate(Employee employee, ref bool IsLenghtIsEqual, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetSalaryAmount", ReplyAction="http://tempuri.org/IEmployeeBAL/GetSalaryAmountResponse")]
        DataSet GetSalaryAmount(string Period, BO.FilterBy filter, BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GenerateAnnualIncrement", ReplyAction="http://tempuri.org/IEmployeeBAL/GenerateAnnualIncrementResponse")]
        void GenerateAnnualIncrement(string Period, string WageType, FilterBy filter, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetSalaryIncrementDetails", ReplyAction="http://tempuri.org/IEmployeeBAL/GetSalaryIncrementDetailsResponse")]
        DataSet GetSalaryIncrementDetails(int ID, BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateSalaryIncrement", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateSalaryIncrementResponse")]
        bool UpdateSalaryIncrement(BO.AnnualIncrement obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteAnnualIncrement", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteAnnualIncrementResponse")]
        void DeleteAnnualIncrement(BO.FilterBy filter, BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ChangeEmployeeIDByBatchValidation", ReplyAction="http://tempuri.org/IEmployeeBAL/ChangeEmployeeIDByBatchValidationResponse")]
        System.Text.StringBuilder ChangeEmployeeIDByBatchValidation(DataSet ds, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ChangeEmployeeIDByBatchProcessing", ReplyAction="http://tempuri.org/IEmployeeBAL/ChangeEmployeeIDByBatchProcessingResponse")]
        void ChangeEmployeeIDByBatchProcessing(string NewEmpID, string OldEmpID, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ProcessAnnualIncrement", ReplyAction="http://tempuri.org/IEmployeeBAL/ProcessAnnualIncrementResponse")]
        void ProcessAnnualIncrement(BO.FilterBy filter, BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetNextPreviousEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetNextPreviousEmpNoResponse")]
        EmployeeAutoComplete GetNextPreviousEmpNo(EmployeeSearchParam obj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GenerateBonusDue", ReplyAction="http://tempuri.org/IEmployeeBAL/GenerateBonusDueResponse")]
        void GenerateBonusDue(string Period, FilterBy filter, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetBonusDueAmount", ReplyAction="http://tempuri.org/IEmployeeBAL/GetBonusDueAmountResponse")]
        DataSet GetBonusDueAmount(string Period, FilterBy filter, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetBonusDueDetailsByID", ReplyAction="http://tempuri.org/IEmployeeBAL/GetBonusDueDetailsByIDResponse")]
        DataSet GetBonusDueDetailsByID(FilterBy obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteBonusDue", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteBonusDueResponse")]
        void DeleteBonusDue(FilterBy filter, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ProcessBonusDue", ReplyAction="http://tempuri.org/IEmployeeBAL/ProcessBonusDueResponse")]
        void ProcessBonusDue(List<BonusDue> lstObj, FilterBy obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetHiredDate", ReplyAction="http://tempuri.org/IEmployeeBAL/GetHiredDateResponse")]
        DateTime GetHiredDate(string EmpNo, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveSunSetPackage", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveSunSetPackageResponse")]
        ERROR_OBJ SaveSunSetPackage(Sunset obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadAllSunSetPackage", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadAllSunSetPackageResponse")]
        DataSet LoadAllSunSetPackage(FilterBy obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteSunSetPackage", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteSunSetPackageResponse")]
        void DeleteSunSetPackage(Sunset obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GenerateSunsetTransaction", ReplyAction="http://tempuri.org/IEmployeeBAL/GenerateSunsetTransactionResponse")]
        void GenerateSunsetTransaction(Sunset obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetSunsetTransaction", ReplyAction="http://tempuri.org/IEmployeeBAL/GetSunsetTransactionResponse")]
        DataSet GetSunsetTransaction(Sunset obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetSunsetPackageByID", ReplyAction="http://tempuri.org/IEmployeeBAL/GetSunsetPackageByIDResponse")]
        DataSet GetSunsetPackageByID(FilterBy obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteSunsetTrans", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteSunsetTransResponse")]
        void DeleteSunsetTrans(Sunset obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ProcessSunsetPackage", ReplyAction="http://tempuri.org/IEmployeeBAL/ProcessSunsetPackageResponse")]
        void ProcessSunsetPackage(List<Sunset> lstObj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmpNoByEmploymentTypeAndDepartment", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmpNoByEmploymentTypeAndDepartmentResponse")]
        List<EmployeeNN> GetEmpNoByEmploymentTypeAndDepartment(EmployeeSearchParam obj, FilterBy filter, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetCaeerRecordByEmpNoLORREVEX", ReplyAction="http://tempuri.org/IEmployeeBAL/GetCaeerRecordByEmpNoLORREVEXResponse")]
        DataSet GetCaeerRecordByEmpNoLORREVEX(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetWageSalaryByTier", ReplyAction="http://tempuri.org/IEmployeeBAL/GetWageSalaryByTierResponse")]
        DataSet GetWageSalaryByTier(WageHeader obj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/TansferLORREVEX", ReplyAction="http://tempuri.org/IEmployeeBAL/TansferLORREVEXResponse")]
        void TansferLORREVEX(ReDesignationAndPromo obj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetWageSalaryByTierAndWageType", ReplyAction="http://tempuri.org/IEmployeeBAL/GetWageSalaryByTierAndWageTypeResponse")]
        DataSet GetWageSalaryByTierAndWageType(WageHeader obj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetWageDataByOcuupationAndEmploymentAndScheme", ReplyAction="http://tempuri.org/IEmployeeBAL/GetWageDataByOcuupationAndEmploymentAndSchemeResponse")]
        DataSet GetWageDataByOcuupationAndEmploymentAndScheme(WageHeader obj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetBasicSalaryForSixMonth", ReplyAction="http://tempuri.org/IEmployeeBAL/GetBasicSalaryForSixMonthResponse")]
        DataSet GetBasicSalaryForSixMonth(WageHeader obj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UploadPhoto", ReplyAction="http://tempuri.org/IEmployeeBAL/UploadPhotoResponse")]
        int UploadPhoto(string EmpNo, byte[] photo, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadGrossByCompanyandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadGrossByCompanyandPeriodResponse")]
        double LoadGrossByCompanyandPeriod(Period period, Company company, Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadIncrementEligibleEmployee", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadIncrementEligibleEmployeeResponse")]
        DataSet LoadIncrementEligibleEmployee(string Period, string WageType, BO.FilterBy filter, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ComputeSalaryByAppraisalGrade", ReplyAction="http://tempuri.org/IEmployeeBAL/ComputeSalaryByAppraisalGradeResponse")]
        AnnualIncrement ComputeSalaryByAppraisalGrade(WageHeader whObj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/IsWorkingCalendar", ReplyAction="http://tempuri.org/IEmployeeBAL/IsWorkingCalendarResponse")]
        bool IsWorkingCalendar(string PayGroup, DateTime FromDate, DateTime ToDate, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteMidMonthPayrollByID", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteMidMonthPayrollByIDResponse")]
        void DeleteMidMonthPayrollByID(MidMonthPayroll obj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveMidMonthDepartment", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveMidMonthDepartmentResponse")]
        void SaveMidMonthDepartment(MidMonthPayroll obj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllMidMonthDepartmentByID", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllMidMonthDepartmentByIDResponse")]
        DataSet GetAllMidMonthDepartmentByID(MidMonthPayroll obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllMidMonthDepartment", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllMidMonthDepartmentResponse")]
        DataSet GetAllMidMonthDepartment(MidMonthPayroll obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ProcessMidMonthUpdate", ReplyAction="http://tempuri.org/IEmployeeBAL/ProcessMidMonthUpdateResponse")]
        void ProcessMidMonthUpdate(MidMonthPayroll obj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetDocumentByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetDocumentByEmpNoResponse")]
        DataSet GetDocumentByEmpNo(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetDocumentByID", ReplyAction="http://tempuri.org/IEmployeeBAL/GetDocumentByIDResponse")]
        DataSet GetDocumentByID(Lorrerex.eSolution.ePayroll.BO.EDocument obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveDocument", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveDocumentResponse")]
        void SaveDocument(List<Lorrerex.eSolution.ePayroll.BO.EDocument> lstObj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteDocument", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteDocumentResponse")]
        void DeleteDocument(Lorrerex.eSolution.ePayroll.BO.EDocument obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmpChildByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmpChildByEmpNoResponse")]
        string GetEmpChildByEmpNo(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmpChildByEmpNoPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmpChildByEmpNoPeriodResponse")]
        string GetEmpChildByEmpNoPeriod(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveEmpChild", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveEmpChildResponse")]
        void SaveEmpChild(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEmpChild", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEmpChildResponse")]
        void UpdateEmpChild(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteEmpChild", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteEmpChildResponse")]
        void DeleteEmpChild(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateDepChildToEmpPayItem", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateDepChildToEmpPayItemResponse")]
        void UpdateDepChildToEmpPayItem(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveDocumentMassUpload", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveDocumentMassUploadResponse")]
        int SaveDocumentMassUpload(List<EDocument> lstObj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllEmpNoAndNameByQuery", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllEmpNoAndNameByQueryResponse")]
        DataSet GetAllEmpNoAndNameByQuery(EmployeeSearchParam obj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllEmpNoAndNameByPassYear", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllEmpNoAndNameByPassYearResponse")]
        DataSet GetAllEmpNoAndNameByPassYear(EmployeeSearchParam obj, DateTime LastPaymentDate, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeForDropdownDataSet", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeForDropdownDataSetResponse")]
        DataSet LoadEmployeeForDropdownDataSet(Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveBonusMapping", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveBonusMappingResponse")]
        void SaveBonusMapping(List<BonusMapping> Listobj, AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadBonusMapping", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadBonusMappingResponse")]
        DataSet LoadBonusMapping(AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadBonusMappingByEmpType", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadBonusMappingByEmpTypeResponse")]
        DataSet LoadBonusMappingByEmpType(string EmpType, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEIrasData", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEIrasDataResponse")]
        DataSet GetEIrasData(Lorrerex.eSolution.ePayroll.BO.EIrasItems obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeForAutoCompleteDataSet", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeForAutoCompleteDataSetResponse")]
        DataSet LoadEmployeeForAutoCompleteDataSet(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateFreeFieldFromReportCode", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateFreeFieldFromReportCodeResponse")]
        void UpdateFreeFieldFromReportCode(Lorrerex.eSolution.ePayroll.BO.ReportCodeM rcmObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/InsertAuditView", ReplyAction="http://tempuri.org/IEmployeeBAL/InsertAuditViewResponse")]
        void InsertAuditView(string EmpNo, string TableName, string Page, string Period, string Cycle, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckBankAccountLenghtAndBankName", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckBankAccountLenghtAndBankNameResponse")]
        Employee CheckBankAccountLenghtAndBankName(Lorrerex.eSolution.ePayroll.BO.Employee employee, ref bool IsLenghtIsEqual, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetSupervisorDefaultSetting", ReplyAction="http://tempuri.org/IEmployeeBAL/GetSupervisorDefaultSettingResponse")]
        DataSet GetSupervisorDefaultSetting(string EmpNo, BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/InsertEmployeeFromSinglePage", ReplyAction="http://tempuri.org/IEmployeeBAL/InsertEmployeeFromSinglePageResponse")]
        string InsertEmployeeFromSinglePage(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetLorrevexPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/GetLorrevexPeriodResponse")]
        Period GetLorrevexPeriod(string EmpNo, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetLeaveSchemeByEmploymentType", ReplyAction="http://tempuri.org/IEmployeeBAL/GetLeaveSchemeByEmploymentTypeResponse")]
        DataSet GetLeaveSchemeByEmploymentType(string EmpType, string WorkGroup, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetPayGroupByEmploymentType", ReplyAction="http://tempuri.org/IEmployeeBAL/GetPayGroupByEmploymentTypeResponse")]
        DataSet GetPayGroupByEmploymentType(string EmpType, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetResignedEmployeeData", ReplyAction="http://tempuri.org/IEmployeeBAL/GetResignedEmployeeDataResponse")]
        DataSet GetResignedEmployeeData(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ReactivateResignedStaff", ReplyAction="http://tempuri.org/IEmployeeBAL/ReactivateResignedStaffResponse")]
        void ReactivateResignedStaff(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeForAutoCompleteByCompanyAndIncomeTax", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeForAutoCompleteByCompanyAndIncomeTaxResponse")]
        List<EmpNoAndEmpName> LoadEmployeeForAutoCompleteByCompanyAndIncomeTax(Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetSalaryAndEmpType", ReplyAction="http://tempuri.org/IEmployeeBAL/GetSalaryAndEmpTypeResponse")]
        DataSet GetSalaryAndEmpType(string EmployeeNo, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetSubCodeByMainCode", ReplyAction="http://tempuri.org/IEmployeeBAL/GetSubCodeByMainCodeResponse")]
        DataSet GetSubCodeByMainCode(CodeSubBO obj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckPayItemExistence", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckPayItemExistenceResponse")]
        bool CheckPayItemExistence(string EmployeeNo, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetTimeStamp", ReplyAction="http://tempuri.org/IEmployeeBAL/GetTimeStampResponse")]
        byte[] GetTimeStamp(string TableName, string ColumnaName, string UniqueColumn,object UniqueValue, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeByYear", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeByYearResponse")]
        DataSet LoadEmployeeByYear(Query query, ReportUtility reportUtil, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateWinIDAndEmail", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateWinIDAndEmailResponse")]
        void UpdateWinIDAndEmail(string EmpNo, string WinID, string Email, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmpInfoForItMaintanceByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmpInfoForItMaintanceByEmpNoResponse")]
        DataSet GetEmpInfoForItMaintanceByEmpNo(string EmpNo, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetDataByLast5CharacterOfIC", ReplyAction="http://tempuri.org/IEmployeeBAL/GetDataByLast5CharacterOfICResponse")]
        DataSet GetDataByLast5CharacterOfIC(string NewIC, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllocateAmount", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllocateAmountResponse")]
        decimal GetAllocateAmount(string EmpNo, string AllowanceCode, string LoginPeriod, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetOccupationByEmploymentType", ReplyAction="http://tempuri.org/IEmployeeBAL/GetOccupationByEmploymentTypeResponse")]
        DataSet GetOccupationByEmploymentType(string EmploymentType, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetDataForKnowAPI", ReplyAction="http://tempuri.org/IEmployeeBAL/GetDataForKnowAPIResponse")]
        DataSet GetDataForKnowAPI(string Action, AccessToken access);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateStatusAuditKnowByEmpNoAnd", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateStatusAuditKnowByEmpNoAndResponse")]
        void UpdateStatusAuditKnowByEmpNoAnd(string EmpNo, string Action, string ApiStatusCode, string ApiStatusMessage, AccessToken access);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetLorrevexReEmploymentDueListReport", ReplyAction="http://tempuri.org/IEmployeeBAL/GetLorrevexReEmploymentDueListReportResponse")]
        DataSet GetLorrevexReEmploymentDueListReport(List<string> list,string QueryAll, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEDocument", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEDocumentResponse")]
        void UpdateEDocument(EDocument obj, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEIrasDataByID", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEIrasDataByIDResponse")]
        DataSet GetEIrasDataByID(int ID, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckedResignedEmpTP2", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckedResignedEmpTP2Response")]
        bool CheckedResignedEmpTP2(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadHiredDateAndOccupation", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadHiredDateAndOccupationResponse")]
        void LoadHiredDateAndOccupation(ref Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/VerifySQL", ReplyAction="http://tempuri.org/IEmployeeBAL/VerifySQLResponse")]
        bool VerifySQL(Query query, AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEmployerCpfRefbyCompany", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEmployerCpfRefbyCompanyResponse")]
        void UpdateEmployerCpfRefbyCompany(Company company, AccessToken accesstoken, Dictionary<string, object> paramEmpPayItemMy);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeNoandCompanyCodebyQuery", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeNoandCompanyCodebyQueryResponse")]
        DataSet LoadEmployeeNoandCompanyCodebyQuery(Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/OpenTablePaymentProfile", ReplyAction="http://tempuri.org/IEmployeeBAL/OpenTablePaymentProfileResponse")]
        DataSet OpenTablePaymentProfile(Query query, Cycle cycle, List<Period> periodlst, List<PayGroup> paygrouplst, List<Employee> employeelst, Period period, ReportUtility reportUtil, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeCodeAndNamebyQueryandYear", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeCodeAndNamebyQueryandYearResponse")]
        DataSet LoadEmployeeCodeAndNamebyQueryandYear(Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmp_By_Comp_Query_Year", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmp_By_Comp_Query_YearResponse")]
        DataSet GetEmp_By_Comp_Query_Year(Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadResignEmployeeCodeAndNamebyQueryandYear", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadResignEmployeeCodeAndNamebyQueryandYearResponse")]
        DataSet LoadResignEmployeeCodeAndNamebyQueryandYear(Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadCodeAndNameandDepartmentandICandCategoryandNewSalaryandPayTypeandAgeandHiredDateandTerminationDatebyEmployeeNosandQueryandYear", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadCodeAndNameandDepartmentandICandCategoryandNewSalaryandPayTypeandAgeandHiredDateandTerminationDatebyEmployeeNosandQueryandYearResponse")]
        DataSet LoadCodeAndNameandDepartmentandICandCategoryandNewSalaryandPayTypeandAgeandHiredDateandTerminationDatebyEmployeeNosandQueryandYear(List<Category> employees, Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadQuickEmpOrderType", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadQuickEmpOrderTypeResponse")]
        DataSet LoadQuickEmpOrderType(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadDateType", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadDateTypeResponse")]
        DataSet LoadDateType(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadFieldandDateFieldbyCompanyandDateRangeandQuery", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadFieldandDateFieldbyCompanyandDateRangeandQueryResponse")]
        DataSet LoadFieldandDateFieldbyCompanyandDateRangeandQuery(List<Code> codes, Company company, Search search, DateRange daterange, Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/OpenStaffMovement", ReplyAction="http://tempuri.org/IEmployeeBAL/OpenStaffMovementResponse")]
        DataSet OpenStaffMovement(Company company, ReportUtility reportutil, Query query, Period period, List<Period> periodlist, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllEmployeeByCodeForAddHoqQUery", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllEmployeeByCodeForAddHoqQUeryResponse")]
        List<EmpNoAndEmpName> GetAllEmployeeByCodeForAddHoqQUery(Category category, Company company, Period period, Query query, AccessToken accesstoken, bool showAllCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllEmployeeForAddHoqQuery", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllEmployeeForAddHoqQueryResponse")]
        List<EmpNoAndEmpName> GetAllEmployeeForAddHoqQuery(Company company, Period period, Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetSubQueryByCategoryAndColumnName", ReplyAction="http://tempuri.org/IEmployeeBAL/GetSubQueryByCategoryAndColumnNameResponse")]
        string GetSubQueryByCategoryAndColumnName(Category category, Query query, List<Code> listcode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEpassbyCodeList", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEpassbyCodeListResponse")]
        int UpdateEpassbyCodeList(List<EmpNoAndEmpName> employees, Period obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadCodeAndNameAndEPassbyCode", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadCodeAndNameAndEPassbyCodeResponse")]
        DataSet LoadCodeAndNameAndEPassbyCode(List<ReportUtility> reportutillist, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ReleaseLock", ReplyAction="http://tempuri.org/IEmployeeBAL/ReleaseLockResponse")]
        int ReleaseLock(List<EmpNoAndEmpName> employees, Period obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadCodeAndNameAndEPassEmailbyCode", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadCodeAndNameAndEPassEmailbyCodeResponse")]
        DataSet LoadCodeAndNameAndEPassEmailbyCode(List<EmpNoAndEmpName> employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeCodeAndNameSNRObyQueryandYear", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeCodeAndNameSNRObyQueryandYearResponse")]
        DataSet LoadEmployeeCodeAndNameSNRObyQueryandYear(Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadPayGroupByEmployee", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadPayGroupByEmployeeResponse")]
        string LoadPayGroupByEmployee(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadTop1EmployeeCodeAndNameSNRObyQueryandYear", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadTop1EmployeeCodeAndNameSNRObyQueryandYearResponse")]
        DataSet LoadTop1EmployeeCodeAndNameSNRObyQueryandYear(ref Employee employee, Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeByEmpNoResponse")]
        int LoadEmployeeByEmpNo(ref Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckDuplicateEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckDuplicateEmpNoResponse")]
        DataSet CheckDuplicateEmpNo(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckDuplicateNric", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckDuplicateNricResponse")]
        DataSet CheckDuplicateNric(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckIsEmployeeHideWage", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckIsEmployeeHideWageResponse")]
        void CheckIsEmployeeHideWage(Employee employee, ref Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/InsertEmployee", ReplyAction="http://tempuri.org/IEmployeeBAL/InsertEmployeeResponse")]
        int InsertEmployee(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GenerateEmployeeCalendar", ReplyAction="http://tempuri.org/IEmployeeBAL/GenerateEmployeeCalendarResponse")]
        int GenerateEmployeeCalendar(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadTablesAndColumns", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadTablesAndColumnsResponse")]
        DataTable LoadTablesAndColumns(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteEmployee", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteEmployeeResponse")]
        int DeleteEmployee(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadTableAndColumnsForChangeEmployeeID", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadTableAndColumnsForChangeEmployeeIDResponse")]
        DataSet LoadTableAndColumnsForChangeEmployeeID(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ChangeEmployeeID", ReplyAction="http://tempuri.org/IEmployeeBAL/ChangeEmployeeIDResponse")]
        int ChangeEmployeeID(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEmployee", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEmployeeResponse")]
        int UpdateEmployee(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEmployeeAge", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEmployeeAgeResponse")]
        void UpdateEmployeeAge(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAgeByDOB", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAgeByDOBResponse")]
        double GetAgeByDOB(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GenerateEmpServe", ReplyAction="http://tempuri.org/IEmployeeBAL/GenerateEmpServeResponse")]
        void GenerateEmpServe(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateSetupTable", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateSetupTableResponse")]
        void UpdateSetupTable(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadData_NPL_Shift_OT_Absent", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadData_NPL_Shift_OT_AbsentResponse")]
        DataSet LoadData_NPL_Shift_OT_Absent(Period period, Cycle cycle, ReportUtility reportUtil, List<Period> periodlst, List<Employee> emplst, Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetCPFMaxSummaryReport", ReplyAction="http://tempuri.org/IEmployeeBAL/GetCPFMaxSummaryReportResponse")]
        DataSet GetCPFMaxSummaryReport(Period period, ReportUtility reportutil, Query query, List<Employee> emplst, List<Period> periodlst, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetCPFMaxDetailReport", ReplyAction="http://tempuri.org/IEmployeeBAL/GetCPFMaxDetailReportResponse")]
        DataSet GetCPFMaxDetailReport(Period period, Cycle cycle, ReportUtility reportutil, Query query, List<Employee> emplst, List<Period> periodlst, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadCareerDataFromEmpPros", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadCareerDataFromEmpProsResponse")]
        DataSet LoadCareerDataFromEmpPros(Employee empno, ref Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadCareerByAutoID", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadCareerByAutoIDResponse")]
        void LoadCareerByAutoID(ref EmployeeProgression emppros, Profile profile, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetCPFReferenceByCompanyCountry", ReplyAction="http://tempuri.org/IEmployeeBAL/GetCPFReferenceByCompanyCountryResponse")]
        string GetCPFReferenceByCompanyCountry(Company company, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateCareer", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateCareerResponse")]
        void UpdateCareer(ref Employee empobj, EmployeeProgression OldObj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/InsertCareer", ReplyAction="http://tempuri.org/IEmployeeBAL/InsertCareerResponse")]
        void InsertCareer(ref Employee empobj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmployeeDOBByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmployeeDOBByEmpNoResponse")]
        DateTime GetEmployeeDOBByEmpNo(Employee empobj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmployeeNameByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmployeeNameByEmpNoResponse")]
        string GetEmployeeNameByEmpNo(string empno, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ValidSalaryRange", ReplyAction="http://tempuri.org/IEmployeeBAL/ValidSalaryRangeResponse")]
        DataSet ValidSalaryRange(string SalaryRange, WageHeader obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/IsAlreadyProcess", ReplyAction="http://tempuri.org/IEmployeeBAL/IsAlreadyProcessResponse")]
        string IsAlreadyProcess(Employee empobj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadDefaultMVCSetting", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadDefaultMVCSettingResponse")]
        Mvc LoadDefaultMVCSetting(Employee employee, CompanyCountry ccobj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteEmpPors", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteEmpPorsResponse")]
        void DeleteEmpPors(Employee empobj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadAllEmployeeBank", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadAllEmployeeBankResponse")]
        List<Bank> LoadAllEmployeeBank(Employee employee, CompanyCountry ccobj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetDefaultCurrencyCode", ReplyAction="http://tempuri.org/IEmployeeBAL/GetDefaultCurrencyCodeResponse")]
        string GetDefaultCurrencyCode(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CheckDuplicateAcc", ReplyAction="http://tempuri.org/IEmployeeBAL/CheckDuplicateAccResponse")]
        Employee CheckDuplicateAcc(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveEmpBank", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveEmpBankResponse")]
        void SaveEmpBank(Employee empobj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadAllEmployeeBankByTransID", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadAllEmployeeBankByTransIDResponse")]
        Bank LoadAllEmployeeBankByTransID(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteEmpBank", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteEmpBankResponse")]
        void DeleteEmpBank(Employee empobj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEmpBankGrid", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEmpBankGridResponse")]
        void UpdateEmpBankGrid(Employee empobj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadAllEmployment", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadAllEmploymentResponse")]
        List<Employment> LoadAllEmployment(Employee employee, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteEmploymentByID", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteEmploymentByIDResponse")]
        void DeleteEmploymentByID(Employee empobj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveEmployment", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveEmploymentResponse")]
        void SaveEmployment(Employee empobj, Employment oldObj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetRetirementDate", ReplyAction="http://tempuri.org/IEmployeeBAL/GetRetirementDateResponse")]
        DateTime GetRetirementDate(Employee empobj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveAddress", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveAddressResponse")]
        void SaveAddress(Employee obj, Address oldObj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadAddressByEmpNoAndType", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadAddressByEmpNoAndTypeResponse")]
        Address LoadAddressByEmpNoAndType(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadAddressByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadAddressByEmpNoResponse")]
        List<Address> LoadAddressByEmpNo(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetYTDReport", ReplyAction="http://tempuri.org/IEmployeeBAL/GetYTDReportResponse")]
        DataSet GetYTDReport(Company company, Period period, Cycle cycle, ReportUtility reportUtil, Query query, List<Period> periodlst, List<Employee> emplst, List<CostCentre> cstlst, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetPayrollLandScapeReport", ReplyAction="http://tempuri.org/IEmployeeBAL/GetPayrollLandScapeReportResponse")]
        DataSet GetPayrollLandScapeReport(Period period, Company company, Cycle cycle, ReportUtility reportUtil, List<Period> periodlst, List<Department> deplst, List<Employee> emplst, List<CostCentre> cstlst, Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetPayrollPortraitReport", ReplyAction="http://tempuri.org/IEmployeeBAL/GetPayrollPortraitReportResponse")]
        DataSet GetPayrollPortraitReport(Period period, Cycle cycle, ReportUtility reportUtil, List<Period> periodlst, List<Department> deplst, List<Employee> emplst, List<CostCentre> cstlst, Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetCostCenterReport", ReplyAction="http://tempuri.org/IEmployeeBAL/GetCostCenterReportResponse")]
        DataSet GetCostCenterReport(Period period, Cycle cycle, ReportUtility reportUtil, List<Period> periodlst, List<Department> deplst, List<Employee> emplst, List<CostCentre> cstlst, Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeForDropdownList", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeForDropdownListResponse")]
        List<EmpNoAndEmpName> LoadEmployeeForDropdownList(Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetLatestSalaryByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetLatestSalaryByEmpNoResponse")]
        double GetLatestSalaryByEmpNo(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmpMiscByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmpMiscByEmpNoResponse")]
        Employee LoadEmpMiscByEmpNo(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveEmpMisc", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveEmpMiscResponse")]
        void SaveEmpMisc(Employee obj, Employee oldobj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmpLeaveAndBenefitByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmpLeaveAndBenefitByEmpNoResponse")]
        List<LeaveBenefitScheme> LoadEmpLeaveAndBenefitByEmpNo(LeaveBenefitScheme obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveLeaveBenefit", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveLeaveBenefitResponse")]
        void SaveLeaveBenefit(LeaveBenefitScheme obj, LeaveBenefitScheme oldobj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteLeaveBenefit", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteLeaveBenefitResponse")]
        void DeleteLeaveBenefit(LeaveBenefitScheme obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ReUpdateLeaveBenefit", ReplyAction="http://tempuri.org/IEmployeeBAL/ReUpdateLeaveBenefitResponse")]
        void ReUpdateLeaveBenefit(LeaveBenefitScheme obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeCalendar", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeCalendarResponse")]
        List<Calendar> LoadEmployeeCalendar(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ChangeEmployeePayGroup", ReplyAction="http://tempuri.org/IEmployeeBAL/ChangeEmployeePayGroupResponse")]
        void ChangeEmployeePayGroup(Employee obj, PayGroup oldpg, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ChangeWeeklySetting", ReplyAction="http://tempuri.org/IEmployeeBAL/ChangeWeeklySettingResponse")]
        void ChangeWeeklySetting(Employee obj, List<PayGroup> listPg, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/ChangeCalendarSetting", ReplyAction="http://tempuri.org/IEmployeeBAL/ChangeCalendarSettingResponse")]
        void ChangeCalendarSetting(List<Calendar> listcld, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadFreeField", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadFreeFieldResponse")]
        List<FreeField> LoadFreeField(List<FreeField> obj, bool IsMax, AccessToken Token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadFreeFieldMiscData", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadFreeFieldMiscDataResponse")]
        EmployeeMisc LoadFreeFieldMiscData(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmpFreeField", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmpFreeFieldResponse")]
        List<EmpFreeField> LoadEmpFreeField(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveFreeField", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveFreeFieldResponse")]
        void SaveFreeField(List<FreeField> listObj, EmployeeMisc empmisObj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveEmpFreeField", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveEmpFreeFieldResponse")]
        void SaveEmpFreeField(List<EmpFreeField> listEmpFf, string _period, string _cycle, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmployeeInformation", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmployeeInformationResponse")]
        Employee GetEmployeeInformation(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadTerminationRecordByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadTerminationRecordByEmpNoResponse")]
        List<Employee> LoadTerminationRecordByEmpNo(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveTerminationRecord", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveTerminationRecordResponse")]
        void SaveTerminationRecord(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteTerminatedRecord", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteTerminatedRecordResponse")]
        void DeleteTerminatedRecord(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEPayrollData", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEPayrollDataResponse")]
        Employee GetEPayrollData(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveEPayrollData", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveEPayrollDataResponse")]
        void SaveEPayrollData(Employee obj, Employee oldobj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmployeeSemiMonthPayInfo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmployeeSemiMonthPayInfoResponse")]
        Employee GetEmployeeSemiMonthPayInfo(Employee obj, AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetStatutoryRequirement", ReplyAction="http://tempuri.org/IEmployeeBAL/GetStatutoryRequirementResponse")]
        Employee GetStatutoryRequirement(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveEStatutoryRequirement", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveEStatutoryRequirementResponse")]
        void SaveEStatutoryRequirement(Employee obj, Employee oldobj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriodResponse")]
        DataSet LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriod(Employee employee, Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadManPowerbyQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadManPowerbyQueryandPeriodResponse")]
        DataSet LoadManPowerbyQueryandPeriod(Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadManPowerExitbyDepartmentandQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadManPowerExitbyDepartmentandQueryandPeriodResponse")]
        DataSet LoadManPowerExitbyDepartmentandQueryandPeriod(Department department, Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadPermanentEmployeeChangesbyQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadPermanentEmployeeChangesbyQueryandPeriodResponse")]
        DataSet LoadPermanentEmployeeChangesbyQueryandPeriod(Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadCutEvidencebyEmployeeandQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadCutEvidencebyEmployeeandQueryandPeriodResponse")]
        DataSet LoadCutEvidencebyEmployeeandQueryandPeriod(Employee employee, Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadCutEvidencebyQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadCutEvidencebyQueryandPeriodResponse")]
        DataSet LoadCutEvidencebyQueryandPeriod(Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadWagesbyQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadWagesbyQueryandPeriodResponse")]
        DataSet LoadWagesbyQueryandPeriod(Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadWagesandBackPaybyDepartmentandQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadWagesandBackPaybyDepartmentandQueryandPeriodResponse")]
        DataSet LoadWagesandBackPaybyDepartmentandQueryandPeriod(Department department, Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadTaxAmountbyQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadTaxAmountbyQueryandPeriodResponse")]
        DataSet LoadTaxAmountbyQueryandPeriod(Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadGrossWageandIncobyandQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadGrossWageandIncobyandQueryandPeriodResponse")]
        List<EmployeeGroup> LoadGrossWageandIncobyandQueryandPeriod(Query query, Period period, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadHeadCountbyQueryandPeriod", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadHeadCountbyQueryandPeriodResponse")]
        HeadCount LoadHeadCountbyQueryandPeriod(Query query, Period period, Company company, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmpAllownce", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmpAllownceResponse")]
        DataSet LoadEmpAllownce(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveEmpAllowance", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveEmpAllowanceResponse")]
        void SaveEmpAllowance(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/DeleteEmpAllowance", ReplyAction="http://tempuri.org/IEmployeeBAL/DeleteEmpAllowanceResponse")]
        void DeleteEmpAllowance(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveStopPayment", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveStopPaymentResponse")]
        void SaveStopPayment(Employee obj, Employee oldobj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadStopPayment", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadStopPaymentResponse")]
        Employee LoadStopPayment(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/RemoveEmpPhoto", ReplyAction="http://tempuri.org/IEmployeeBAL/RemoveEmpPhotoResponse")]
        void RemoveEmpPhoto(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetTpayslip", ReplyAction="http://tempuri.org/IEmployeeBAL/GetTpayslipResponse")]
        List<EmailPayslip> GetTpayslip(List<EmailPayslip> listObj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/CopyEmployeeByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/CopyEmployeeByEmpNoResponse")]
        void CopyEmployeeByEmpNo(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllEmployeeForEmailPayslip", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllEmployeeForEmailPayslipResponse")]
        DataSet GetAllEmployeeForEmailPayslip(string Type, Category groupby, Category filterby, Company company, Period period, Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllEmployeeNoAndName", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllEmployeeNoAndNameResponse")]
        List<CodeAndDesc> GetAllEmployeeNoAndName(Period period, Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllPayGroup", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllPayGroupResponse")]
        List<CodeAndDesc> GetAllPayGroup(Period period, Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllCompanyCode", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllCompanyCodeResponse")]
        List<CodeAndDesc> GetAllCompanyCode(Period period, Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetAllFundLevy", ReplyAction="http://tempuri.org/IEmployeeBAL/GetAllFundLevyResponse")]
        List<CodeAndDesc> GetAllFundLevy(Period period, Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmpCountForAdHodQuery", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmpCountForAdHodQueryResponse")]
        int GetEmpCountForAdHodQuery(Company company, Period period, Query query, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateEmployerBankByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateEmployerBankByEmpNoResponse")]
        void UpdateEmployerBankByEmpNo(EmployerBankSetup obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/GetEmployerBankCodeByEmpNo", ReplyAction="http://tempuri.org/IEmployeeBAL/GetEmployerBankCodeByEmpNoResponse")]
        DataSet GetEmployerBankCodeByEmpNo(EmployerBankSetup obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/UpdateAutoPromptIsShowAgain", ReplyAction="http://tempuri.org/IEmployeeBAL/UpdateAutoPromptIsShowAgainResponse")]
        void UpdateAutoPromptIsShowAgain(UserSetupBO obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/SaveNewAddress", ReplyAction="http://tempuri.org/IEmployeeBAL/SaveNewAddressResponse")]
        void SaveNewAddress(List<Address> listObj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadCareerLatestAndInsertResignRecord", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadCareerLatestAndInsertResignRecordResponse")]
        void LoadCareerLatestAndInsertResignRecord(Employee obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeByEmpNoDB", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeByEmpNoDBResponse")]
        EmployeeItem LoadEmployeeByEmpNoDB(string EmpNo, AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/InsertEmployeeDB", ReplyAction="http://tempuri.org/IEmployeeBAL/InsertEmployeeDBResponse")]
        void InsertEmployeeDB(Lorrerex.eSolution.ePayroll.BO.EmployeeInserItem emsObj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmployeeBAL/LoadEmployeeForAutoComplete", ReplyAction="http://tempuri.org/IEmployeeBAL/LoadEmployeeForAutoCompleteResponse")]
        List<EmployeeAutoComplete> LoadEmployeeForAutoComplete(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, AccessTokenDB accesstoken);
    }
}
