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

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class EmployeeBALClient : System.ServiceModel.ClientBase<IEmployeeBAL>, IEmployeeBAL
    {
        public EmployeeBALClient()
        {
        }
        public EmployeeBALClient(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }
        public EmployeeBALClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }
        public EmployeeBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }
        public EmployeeBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        public void UpdateEmployeeDB(EmployeeInserItem eobj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            Channel.UpdateEmployeeDB(eobj, accesstoken);
        }

        public void DeleteEmployeeDB(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            Channel.DeleteEmployeeDB(obj, accesstoken);
        }
        public void AutoPromptIsShowAgainDB(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            Channel.AutoPromptIsShowAgainDB(obj, accesstoken);
        }
        public void DeletePhotoDB(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            Channel.DeletePhotoDB(obj, accesstoken);
        }
        public EmployeeInfo CheckDuplicateEmpNoDB(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return Channel.CheckDuplicateEmpNoDB(obj, accesstoken);
        }
        public EmployeeInfo CheckDuplicateNricDB(EmployeeQueryItem obj, AccessTokenDB accesstoken)
        {
            return Channel.CheckDuplicateNricDB(obj, accesstoken);
        }
        public List<EmpNoAndEmpName> LoadEmployeeNoAndNameWithQuery(EmployeeSearchParam obj, AccessTokenDB accesstoken)
        {
            return Channel.LoadEmployeeNoAndNameWithQuery(obj, accesstoken);
        }

        public void StatutorySave(Dictionary<string, object> param, Dictionary<string, object> paramEE, AccessTokenDB accessTokenDB)
        {
            Channel.StatutorySave(param, paramEE, accessTokenDB);
        }

        public DataSet GetEmpByEmpNo(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            return Channel.GetEmpByEmpNo(param, accessTokenDB);
        }

        public DateTime GetPayGroupEndDate(Employee obj, AccessToken accesstoken)
        {
            return Channel.GetPayGroupEndDate(obj,accesstoken);
        }

        public void InsertEmployeeAndReturnNo(Employee employee, ref string EmpNo, AccessToken accesstoken)
        {
            Channel.InsertEmployeeAndReturnNo(employee, ref EmpNo, accesstoken);
        }
        public void IsBlackList(string NRIC, string LoginPeriod, ref string sBListEmpNo, ref string sActivateEmpNo, ref string EmpNo, AccessToken accesstoken, ref string EmpName, ref DateTime HiredDate, ref DateTime TerminationDate, ref string Department)
        {
            Channel.IsBlackList(NRIC, LoginPeriod, ref sBListEmpNo, ref sActivateEmpNo, ref EmpNo, accesstoken, ref EmpName, ref HiredDate, ref TerminationDate,ref Department);

        }
        public Employee CheckBankAccountLenghtAndDuplicate(Employee employee, ref bool IsLenghtIsEqual, AccessToken accesstoken)
        {
            return Channel.CheckBankAccountLenghtAndDuplicate(employee, ref IsLenghtIsEqual, accesstoken);
        }
        public DataSet GetSalaryAmount(string Period, BO.FilterBy filter, BO.AccessToken accesstoken) 
        {
            return Channel.GetSalaryAmount(Period, filter, accesstoken);
        }
        public void GenerateAnnualIncrement(string Period, string WageType, FilterBy filter, AccessToken accesstoken)
        {
            Channel.GenerateAnnualIncrement(Period, WageType, filter, accesstoken);
        }
        public DataSet GetSalaryIncrementDetails(int ID, BO.AccessToken accesstoken) 
        {
            return Channel.GetSalaryIncrementDetails(ID, accesstoken);
        }
        public bool UpdateSalaryIncrement(BO.AnnualIncrement obj, AccessToken accesstoken) 
        {
            return Channel.UpdateSalaryIncrement(obj,accesstoken);
        }
        public void DeleteAnnualIncrement(BO.FilterBy filter, BO.AccessToken accesstoken) 
        {
            Channel.DeleteAnnualIncrement(filter, accesstoken);
        }
        public System.Text.StringBuilder ChangeEmployeeIDByBatchValidation(DataSet ds, AccessToken accesstoken) 
        {
            return Channel.ChangeEmployeeIDByBatchValidation(ds, accesstoken);
        }
        public void ChangeEmployeeIDByBatchProcessing(string NewEmpID, string OldEmpID, Period period, AccessToken accesstoken) 
        {
            Channel.ChangeEmployeeIDByBatchProcessing(NewEmpID, OldEmpID, period, accesstoken);
        }
        public void ProcessAnnualIncrement(BO.FilterBy filter, BO.AccessToken accesstoken) 
        {
            Channel.ProcessAnnualIncrement(filter, accesstoken);
        }
        public EmployeeAutoComplete GetNextPreviousEmpNo(EmployeeSearchParam obj, AccessTokenDB accesstoken)
        {
            return Channel.GetNextPreviousEmpNo(obj, accesstoken);
        }
        public void GenerateBonusDue(string Period, FilterBy filter, AccessToken accesstoken)
        {
            Channel.GenerateBonusDue(Period,filter, accesstoken);
        }
        public DataSet GetBonusDueAmount(string Period, FilterBy filter, AccessToken accesstoken) 
        {
            return Channel.GetBonusDueAmount(Period, filter, accesstoken);
        }
        public DataSet GetBonusDueDetailsByID(FilterBy obj, AccessToken accesstoken) 
        {
            return Channel.GetBonusDueDetailsByID(obj, accesstoken);
        }
        public void DeleteBonusDue(FilterBy filter, AccessToken accesstoken) 
        {
            Channel.DeleteBonusDue(filter, accesstoken);
        }
        public void ProcessBonusDue(List<BonusDue> lstObj, FilterBy obj, AccessToken accesstoken) 
        {
            Channel.ProcessBonusDue(lstObj, obj, accesstoken);
        }
        public DateTime GetHiredDate(string EmpNo, AccessToken accesstoken) 
        {
            return Channel.GetHiredDate(EmpNo, accesstoken);
        }
        public ERROR_OBJ SaveSunSetPackage(Sunset obj, AccessToken accesstoken) 
        {
            return Channel.SaveSunSetPackage(obj, accesstoken);
        }
        public DataSet LoadAllSunSetPackage(FilterBy obj, AccessToken accesstoken) 
        {
            return Channel.LoadAllSunSetPackage(obj, accesstoken);
        }
        public void DeleteSunSetPackage(Sunset obj, AccessToken accesstoken) 
        {
            Channel.DeleteSunSetPackage(obj, accesstoken);
        }
        public void GenerateSunsetTransaction(Sunset obj, AccessToken accesstoken) 
        {
            Channel.GenerateSunsetTransaction(obj, accesstoken);
        }
        public DataSet GetSunsetTransaction(Sunset obj, AccessToken accesstoken) 
        {
            return Channel.GetSunsetTransaction(obj, accesstoken);
        }
        public DataSet GetSunsetPackageByID(FilterBy obj, AccessToken accesstoken) 
        {
            return Channel.GetSunsetPackageByID(obj, accesstoken);
        }
        public void DeleteSunsetTrans(Sunset obj, AccessToken accesstoken) 
        {
            Channel.DeleteSunsetTrans(obj, accesstoken);
        }
        public void ProcessSunsetPackage(List<Sunset> lstObj, AccessToken accesstoken) 
        {
            Channel.ProcessSunsetPackage(lstObj, accesstoken);
        }
        public List<EmployeeNN> GetEmpNoByEmploymentTypeAndDepartment(EmployeeSearchParam obj, FilterBy filter, AccessTokenDB accesstoken) 
        {
            return Channel.GetEmpNoByEmploymentTypeAndDepartment(obj, filter, accesstoken);
        }
        public DataSet GetCaeerRecordByEmpNoLORREVEX(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, AccessTokenDB accesstoken) 
        {
            return Channel.GetCaeerRecordByEmpNoLORREVEX(obj, accesstoken);
        }
        public DataSet GetWageSalaryByTier(WageHeader obj, AccessTokenDB accesstoken) 
        {
            return Channel.GetWageSalaryByTier(obj, accesstoken);
        }
        public void TansferLORREVEX(ReDesignationAndPromo obj, AccessTokenDB accesstoken) 
        {
            Channel.TansferLORREVEX(obj, accesstoken);
        }
        public DataSet GetWageSalaryByTierAndWageType(WageHeader obj, AccessTokenDB accesstoken) 
        {
            return Channel.GetWageSalaryByTierAndWageType(obj, accesstoken);
        }
        public DataSet GetWageDataByOcuupationAndEmploymentAndScheme(WageHeader obj, AccessTokenDB accesstoken) 
        {
            return Channel.GetWageDataByOcuupationAndEmploymentAndScheme(obj, accesstoken);
        }
        public DataSet GetBasicSalaryForSixMonth(WageHeader obj, AccessTokenDB accesstoken)
        {
            return Channel.GetBasicSalaryForSixMonth(obj, accesstoken);
        }
        public int UploadPhoto(string EmpNo, byte[] photo, AccessTokenDB accesstoken)
        {
            return Channel.UploadPhoto(EmpNo, photo, accesstoken);
        }
        public double LoadGrossByCompanyandPeriod(Period period, Company company, Query query, AccessToken accesstoken)
        {
            return Channel.LoadGrossByCompanyandPeriod(period, company, query, accesstoken);
        }
        public DataSet LoadIncrementEligibleEmployee(string Period, string WageType, BO.FilterBy filter, AccessToken accesstoken) 
        {
            return Channel.LoadIncrementEligibleEmployee(Period, WageType, filter, accesstoken);
        }
        public AnnualIncrement ComputeSalaryByAppraisalGrade(WageHeader whObj, AccessTokenDB accesstoken) 
        {
            return Channel.ComputeSalaryByAppraisalGrade(whObj, accesstoken);
        }
        public bool IsWorkingCalendar(string PayGroup, DateTime FromDate, DateTime ToDate, AccessToken accesstoken) 
        {
            return Channel.IsWorkingCalendar(PayGroup, FromDate, ToDate,accesstoken);
        }
        public void DeleteMidMonthPayrollByID(MidMonthPayroll obj, AccessTokenDB accesstoken) 
        {
            Channel.DeleteMidMonthPayrollByID(obj, accesstoken);
        }
        public void SaveMidMonthDepartment(MidMonthPayroll obj, AccessTokenDB accesstoken) 
        {
            Channel.SaveMidMonthDepartment(obj, accesstoken);
        }
        public DataSet GetAllMidMonthDepartmentByID(MidMonthPayroll obj, AccessToken accesstoken) 
        {
            return Channel.GetAllMidMonthDepartmentByID(obj, accesstoken);
        }

        public DataSet GetAllMidMonthDepartment(MidMonthPayroll obj, AccessToken accesstoken)
        {
            return Channel.GetAllMidMonthDepartment(obj, accesstoken);
        }
        public void ProcessMidMonthUpdate(MidMonthPayroll obj, AccessTokenDB accesstoken)
        {
            Channel.ProcessMidMonthUpdate(obj, accesstoken);
        }
        public DataSet GetDocumentByEmpNo(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return Channel.GetDocumentByEmpNo(obj, accesstoken);
        }
        public DataSet GetDocumentByID(Lorrerex.eSolution.ePayroll.BO.EDocument obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return Channel.GetDocumentByID(obj, accesstoken);
        }
        public void SaveDocument(List<Lorrerex.eSolution.ePayroll.BO.EDocument> lstObj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            Channel.SaveDocument(lstObj, accesstoken);
        }
        public void DeleteDocument(Lorrerex.eSolution.ePayroll.BO.EDocument obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            Channel.DeleteDocument(obj, accesstoken);
        }
        public string GetEmpChildByEmpNo(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            return Channel.GetEmpChildByEmpNo(param, accessTokenDB);
        }
        public string GetEmpChildByEmpNoPeriod(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            return Channel.GetEmpChildByEmpNoPeriod(param, accessTokenDB);
        }
        public void SaveEmpChild(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            Channel.SaveEmpChild(param, accessTokenDB);
        }
        public void UpdateEmpChild(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            Channel.UpdateEmpChild(param, accessTokenDB);
        }
        public void DeleteEmpChild(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            Channel.DeleteEmpChild(param, accessTokenDB);
        }
        public void UpdateDepChildToEmpPayItem(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            Channel.UpdateDepChildToEmpPayItem(param, accessTokenDB);
        }

        public int SaveDocumentMassUpload(List<EDocument> lstObj, AccessTokenDB accesstoken)
        {
            return Channel.SaveDocumentMassUpload(lstObj, accesstoken);
        }
        public DataSet GetAllEmpNoAndNameByQuery(EmployeeSearchParam obj, AccessTokenDB accesstoken)
        {
            return Channel.GetAllEmpNoAndNameByQuery(obj, accesstoken);
        }
        public DataSet GetAllEmpNoAndNameByPassYear(EmployeeSearchParam obj, DateTime LastPaymentDate, AccessTokenDB accesstoken)
        {
            return Channel.GetAllEmpNoAndNameByPassYear(obj,LastPaymentDate, accesstoken);
        }
        
        public DataSet LoadEmployeeForDropdownDataSet(Query query, Period period, AccessToken accesstoken)
        {
            return Channel.LoadEmployeeForDropdownDataSet(query, period, accesstoken);
        }
        public void SaveBonusMapping(List<BonusMapping> Listobj, AccessTokenDB accessTokenDB)
        {
            Channel.SaveBonusMapping(Listobj, accessTokenDB);
        }
        public DataSet LoadBonusMapping(AccessTokenDB accesstoken)
        {
            return Channel.LoadBonusMapping(accesstoken);
        }
        public DataSet LoadBonusMappingByEmpType(string EmpType, AccessTokenDB accesstoken)
        {
            return Channel.LoadBonusMappingByEmpType(EmpType, accesstoken);
        }
        public DataSet GetEIrasData(Lorrerex.eSolution.ePayroll.BO.EIrasItems obj, AccessToken accesstoken)
        {
            return Channel.GetEIrasData(obj, accesstoken);
        }

        public DataSet LoadEmployeeForAutoCompleteDataSet(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            return Channel.LoadEmployeeForAutoCompleteDataSet(obj, accesstoken);
        }
        public void UpdateFreeFieldFromReportCode(Lorrerex.eSolution.ePayroll.BO.ReportCodeM rcmObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken)
        {
            Channel.UpdateFreeFieldFromReportCode(rcmObj, accessToken);
        }
        public void InsertAuditView(string EmpNo, string TableName, string Page, string Period, string Cycle, AccessToken accesstoken)
        {
            Channel.InsertAuditView(EmpNo, TableName, Page, Period, Cycle, accesstoken);
        }
        public Employee CheckBankAccountLenghtAndBankName(Lorrerex.eSolution.ePayroll.BO.Employee employee, ref bool IsLenghtIsEqual, AccessToken accesstoken)
        {
            return Channel.CheckBankAccountLenghtAndBankName(employee, ref IsLenghtIsEqual, accesstoken);
        }
        public DataSet GetSupervisorDefaultSetting(string EmpNo, BO.AccessToken accesstoken)
        {
            return Channel.GetSupervisorDefaultSetting(EmpNo, accesstoken);
        }
        public string InsertEmployeeFromSinglePage(Employee employee, AccessToken accesstoken)
        {
            return Channel.InsertEmployeeFromSinglePage(employee, accesstoken);
        }
        public Period GetLorrevexPeriod(string EmpNo, AccessToken accesstoken)
        {
            return Channel.GetLorrevexPeriod(EmpNo, accesstoken);
        }
        public DataSet GetLeaveSchemeByEmploymentType(string EmpType, string WorkGroup, AccessToken accesstoken)
        {
            return Channel.GetLeaveSchemeByEmploymentType(EmpType, WorkGroup, accesstoken);
        }
        public DataSet GetPayGroupByEmploymentType(string EmpType, AccessToken accesstoken)
        {
            return Channel.GetPayGroupByEmploymentType(EmpType, accesstoken);
        }
        public DataSet GetResignedEmployeeData(Employee obj, AccessToken accesstoken)
        {
            return Channel.GetResignedEmployeeData(obj, accesstoken);
        }
        public void ReactivateResignedStaff(Employee obj, AccessToken accesstoken)
        {
            Channel.ReactivateResignedStaff(obj, accesstoken);
        }
        public List<EmpNoAndEmpName> LoadEmployeeForAutoCompleteByCompanyAndIncomeTax(Query query, AccessToken accesstoken)
        {
            return Channel.LoadEmployeeForAutoCompleteByCompanyAndIncomeTax(query, accesstoken);
        }
        public DataSet GetSalaryAndEmpType(string EmployeeNo, AccessTokenDB accesstoken)
        {
            return Channel.GetSalaryAndEmpType(EmployeeNo, accesstoken);
        }
        public DataSet GetSubCodeByMainCode(CodeSubBO obj, AccessTokenDB accesstoken)
        {
            return Channel.GetSubCodeByMainCode(obj, accesstoken);
        }
        public bool CheckPayItemExistence(string EmployeeNo, AccessTokenDB accesstoken)
        {
            return Channel.CheckPayItemExistence(EmployeeNo, accesstoken);
        }
        public byte[] GetTimeStamp(string TableName, string ColumnaName, string UniqueColumn,object UniqueValue, AccessToken accesstoken)
        {
            return Channel.GetTimeStamp(TableName, ColumnaName, UniqueColumn, UniqueValue, accesstoken);
        }
        public DataSet LoadEmployeeByYear(Query query, ReportUtility reportUtil, AccessToken accesstoken)
        {
            return Channel.LoadEmployeeByYear(query, reportUtil, accesstoken);
        }
        public void UpdateWinIDAndEmail(string EmpNo, string WinID, string Email, AccessTokenDB accesstoken)
        {
            Channel.UpdateWinIDAndEmail(EmpNo,WinID,Email, accesstoken);
        }
        public DataSet GetEmpInfoForItMaintanceByEmpNo(string EmpNo, AccessTokenDB accesstoken)
        {
            return Channel.GetEmpInfoForItMaintanceByEmpNo(EmpNo, accesstoken);
        }
        public DataSet GetDataByLast5CharacterOfIC(string NewIC, AccessTokenDB accesstoken)
        {
            return Channel.GetDataByLast5CharacterOfIC(NewIC, accesstoken);
        }
        public decimal GetAllocateAmount(string EmpNo, string AllowanceCode, string LoginPeriod, AccessTokenDB accesstoken)
        {
            return Channel.GetAllocateAmount(EmpNo, AllowanceCode, LoginPeriod, accesstoken);
        }
        public DataSet GetOccupationByEmploymentType(string EmploymentType, AccessTokenDB accesstoken)
        {
            return Channel.GetOccupationByEmploymentType(EmploymentType, accesstoken);
        }
        public DataSet GetDataForKnowAPI(string Action, AccessToken access)
        {
            return Channel.GetDataForKnowAPI(Action, access);
        }
        public void UpdateStatusAuditKnowByEmpNoAnd(string EmpNo, string Action, string ApiStatusCode, string ApiStatusMessage, AccessToken access)
        {
           Channel.UpdateStatusAuditKnowByEmpNoAnd(EmpNo, Action, ApiStatusCode, ApiStatusMessage, access);
        }
        public DataSet GetLorrevexReEmploymentDueListReport(List<string> list,string QueryAll, AccessToken accesstoken) 
        {
            return Channel.GetLorrevexReEmploymentDueListReport(list, QueryAll, accesstoken);
        }
        public void UpdateEDocument(EDocument obj, AccessTokenDB accesstoken)
        {
            Channel.UpdateEDocument(obj, accesstoken);
        }
        public DataSet GetEIrasDataByID(int ID, AccessToken accesstoken)
        {
            return Channel.GetEIrasDataByID(ID, accesstoken);
        }
        public bool CheckedResignedEmpTP2(Employee obj, AccessToken accesstoken)
        {
            return Channel.CheckedResignedEmpTP2(obj, accesstoken);
        }
        public void LoadHiredDateAndOccupation(ref Employee employee, AccessToken accesstoken)
        {
            Channel.LoadHiredDateAndOccupation(ref employee, accesstoken);
        }
        public bool VerifySQL(Query query, AccessToken AccessObj)
        {
            return Channel.VerifySQL(query, AccessObj);
        }
        
        public void UpdateEmployerCpfRefbyCompany(Company company, AccessToken accesstoken, Dictionary<string, object> paramEmpPayItemMy)
        {
            Channel.UpdateEmployerCpfRefbyCompany(company, accesstoken, paramEmpPayItemMy);
        }
        public DataSet LoadEmployeeNoandCompanyCodebyQuery(Query query, AccessToken accesstoken)
        {
            return Channel.LoadEmployeeNoandCompanyCodebyQuery(query, accesstoken);
        }
        public DataSet OpenTablePaymentProfile(Query query, Cycle cycle, List<Period> periodlst, List<PayGroup> paygrouplst, List<Employee> employeelst, Period period, ReportUtility reportUtil, AccessToken accesstoken)
        {
            return Channel.OpenTablePaymentProfile(query, cycle, periodlst, paygrouplst, employeelst, period, reportUtil, accesstoken);
        }
        public DataSet LoadEmployeeCodeAndNamebyQueryandYear(Query query, Period period, AccessToken accesstoken)
        { 
            return Channel.LoadEmployeeCodeAndNamebyQueryandYear(query,period,accesstoken);
        }
        public DataSet GetEmp_By_Comp_Query_Year(Query query, Period period, AccessToken accesstoken)
        {
            return Channel.GetEmp_By_Comp_Query_Year(query, period, accesstoken);
        }
        public DataSet LoadResignEmployeeCodeAndNamebyQueryandYear(Query query, Period period, AccessToken accesstoken)
        {
            return Channel.LoadResignEmployeeCodeAndNamebyQueryandYear(query, period, accesstoken);
        }
        public DataSet LoadCodeAndNameandDepartmentandICandCategoryandNewSalaryandPayTypeandAgeandHiredDateandTerminationDatebyEmployeeNosandQueryandYear(List<Category> employees, Query query, Period period, AccessToken accesstoken)
        {
            return Channel.LoadCodeAndNameandDepartmentandICandCategoryandNewSalaryandPayTypeandAgeandHiredDateandTerminationDatebyEmployeeNosandQueryandYear(employees, query, period, accesstoken);
        }
        public DataSet LoadQuickEmpOrderType(AccessToken accesstoken)
        {
            return Channel.LoadQuickEmpOrderType(accesstoken);
        }
        public DataSet LoadDateType(AccessToken accesstoken)
        {
            return Channel.LoadDateType(accesstoken);
        }
        public DataSet LoadFieldandDateFieldbyCompanyandDateRangeandQuery(List<Code> codes, Company company, Search search, DateRange daterange, Query query, AccessToken accesstoken)
        {
            return Channel.LoadFieldandDateFieldbyCompanyandDateRangeandQuery(codes, company, search, daterange, query, accesstoken);
        }
        public DataSet OpenStaffMovement(Company company, ReportUtility reportutil, Query query, Period period, List<Period> periodlist, AccessToken accesstoken)
        {
            return Channel.OpenStaffMovement(company, reportutil, query, period, periodlist, accesstoken);
        }
        public List<EmpNoAndEmpName> GetAllEmployeeByCodeForAddHoqQUery(Category category, Company company, Period period, Query query, AccessToken accesstoken, bool showAllCode)
        {
            return Channel.GetAllEmployeeByCodeForAddHoqQUery(category, company, period, query, accesstoken, showAllCode);
        }
        public List<EmpNoAndEmpName> GetAllEmployeeForAddHoqQuery(Company company, Period period, Query query, AccessToken accesstoken)
        {
            return Channel.GetAllEmployeeForAddHoqQuery(company, period, query, accesstoken);
        }
        public string GetSubQueryByCategoryAndColumnName(Category category, Query query, List<Code> listcode)
        {
            return Channel.GetSubQueryByCategoryAndColumnName(category, query, listcode);
        }
        public int UpdateEpassbyCodeList(List<EmpNoAndEmpName> employees, Period obj, AccessToken accesstoken)
        {
            return Channel.UpdateEpassbyCodeList(employees, obj, accesstoken);
        }
        public DataSet LoadCodeAndNameAndEPassbyCode(List<ReportUtility> reportutillist, AccessToken accesstoken)
        {
            return Channel.LoadCodeAndNameAndEPassbyCode(reportutillist, accesstoken);
        }

        public int ReleaseLock(List<EmpNoAndEmpName> employees, Period obj, AccessToken accesstoken)
        {
            return Channel.ReleaseLock(employees, obj, accesstoken);
        }
        public DataSet LoadCodeAndNameAndEPassEmailbyCode(List<EmpNoAndEmpName> employee, AccessToken accesstoken)
        {
            return Channel.LoadCodeAndNameAndEPassEmailbyCode(employee, accesstoken);
        }
        public DataSet LoadEmployeeCodeAndNameSNRObyQueryandYear(Query query, Period period, AccessToken accesstoken)
        {
            return Channel.LoadEmployeeCodeAndNameSNRObyQueryandYear(query, period, accesstoken);
        }
        public string LoadPayGroupByEmployee(Employee employee, AccessToken accesstoken)
        {
            return Channel.LoadPayGroupByEmployee(employee, accesstoken);
        }
        public DataSet LoadTop1EmployeeCodeAndNameSNRObyQueryandYear(ref Employee employee, Query query, AccessToken accesstoken 
        )
        {
            return Channel.LoadTop1EmployeeCodeAndNameSNRObyQueryandYear(ref employee, query, accesstoken);
        }
        public int LoadEmployeeByEmpNo(ref Employee employee, AccessToken accesstoken)
        {
            return Channel.LoadEmployeeByEmpNo(ref employee, accesstoken);
        }
        public DataSet CheckDuplicateEmpNo(Employee employee, AccessToken accesstoken)
        {
            return Channel.CheckDuplicateEmpNo(employee, accesstoken);
        }
        public DataSet CheckDuplicateNric(Employee employee, AccessToken accesstoken)
        {
            return Channel.CheckDuplicateNric(employee, accesstoken);
        }
        public void CheckIsEmployeeHideWage(Employee employee, ref Query query, AccessToken accesstoken)
        {
            Channel.CheckIsEmployeeHideWage(employee, ref query, accesstoken);
        }
        public int InsertEmployee(Employee employee, AccessToken accesstoken)
        {
            return Channel.InsertEmployee(employee, accesstoken);
        }
        public int GenerateEmployeeCalendar(Employee employee, AccessToken accesstoken)
        {
            return Channel.GenerateEmployeeCalendar(employee, accesstoken);
        }
        public DataTable LoadTablesAndColumns(AccessToken accesstoken)
        {
            return Channel.LoadTablesAndColumns(accesstoken);
        }
        public int DeleteEmployee(Employee employee, AccessToken accesstoken)
        {
            return Channel.DeleteEmployee(employee, accesstoken);
        }
        public DataSet LoadTableAndColumnsForChangeEmployeeID(AccessToken accesstoken)
        {
            return Channel.LoadTableAndColumnsForChangeEmployeeID(accesstoken);
        }

        public int ChangeEmployeeID(Employee employee, AccessToken accesstoken)
        {
            return Channel.ChangeEmployeeID(employee, accesstoken);
        }
        public int UpdateEmployee(Employee employee, AccessToken accesstoken)
        {
            return Channel.UpdateEmployee(employee, accesstoken);
        }
        public void UpdateEmployeeAge(Employee employee, AccessToken accesstoken)
        {
            Channel.UpdateEmployeeAge(employee, accesstoken);
        }
        public double GetAgeByDOB(Employee employee, AccessToken accesstoken)
        {
            return Channel.GetAgeByDOB(employee, accesstoken);
        }
        public void GenerateEmpServe(Employee employee, AccessToken accesstoken)
        {
            Channel.GenerateEmpServe(employee, accesstoken);
        }

        public void UpdateSetupTable(Employee employee, AccessToken accesstoken)
        {
            Channel.UpdateSetupTable(employee, accesstoken);
        }
        public DataSet LoadData_NPL_Shift_OT_Absent(Period period, Cycle cycle, ReportUtility reportUtil, List<Period> periodlst, List<Employee> emplst, Query query, AccessToken accesstoken)
        {
            return Channel.LoadData_NPL_Shift_OT_Absent(period, cycle, reportUtil, periodlst, emplst, query, accesstoken);
        }
        public DataSet GetCPFMaxSummaryReport(Period period, ReportUtility reportutil, Query query, List<Employee> emplst, List<Period> periodlst, AccessToken accesstoken)
        {
            return Channel.GetCPFMaxSummaryReport(period, reportutil, query, emplst, periodlst, accesstoken);
        }
        public DataSet GetCPFMaxDetailReport(Period period, Cycle cycle, ReportUtility reportutil, Query query, List<Employee> emplst, List<Period> periodlst, AccessToken accesstoken)
        {
            return Channel.GetCPFMaxDetailReport(period, cycle, reportutil, query, emplst, periodlst, accesstoken);
        }
        public DataSet LoadCareerDataFromEmpPros(Employee empno, ref Query query, AccessToken accesstoken)
        {
            return Channel.LoadCareerDataFromEmpPros(empno, ref query, accesstoken);
        }
        public void LoadCareerByAutoID(ref EmployeeProgression emppros, Profile profile, AccessToken accesstoken)
        {
            Channel.LoadCareerByAutoID(ref emppros, profile, accesstoken);
        }
        public string GetCPFReferenceByCompanyCountry(Company company, AccessToken accesstoken)
        {
            return Channel.GetCPFReferenceByCompanyCountry(company, accesstoken);
        }
        public void UpdateCareer(ref Employee empobj, EmployeeProgression OldObj, AccessToken accesstoken)
        {
            Channel.UpdateCareer(ref empobj, OldObj, accesstoken);
        }
        public void InsertCareer(ref Employee empobj, AccessToken accesstoken)
        {
            Channel.InsertCareer(ref empobj, accesstoken);
        }
        public DateTime GetEmployeeDOBByEmpNo(Employee empobj, AccessToken accesstoken)
        {
            return Channel.GetEmployeeDOBByEmpNo(empobj, accesstoken);
        }
        public string GetEmployeeNameByEmpNo(string empno, AccessTokenDB accesstoken)
        {
            return Channel.GetEmployeeNameByEmpNo(empno, accesstoken);
        }
        public DataSet ValidSalaryRange(string SalaryRange, WageHeader obj, AccessToken accesstoken)
        {
            return Channel.ValidSalaryRange(SalaryRange, obj, accesstoken);
        }
        public string IsAlreadyProcess(Employee empobj, AccessToken accesstoken)
        {
            return Channel.IsAlreadyProcess(empobj, accesstoken);
        }
        public Mvc LoadDefaultMVCSetting(Employee employee, CompanyCountry ccobj, AccessToken accesstoken)
        {
            return Channel.LoadDefaultMVCSetting(employee, ccobj, accesstoken);
        }
        public void DeleteEmpPors(Employee empobj, AccessToken accesstoken)
        {
            Channel.DeleteEmpPors(empobj, accesstoken);
        }
        public List<Bank> LoadAllEmployeeBank(Employee employee, CompanyCountry ccobj, AccessToken accesstoken)
        {
            return Channel.LoadAllEmployeeBank(employee, ccobj, accesstoken);
        }
        public string GetDefaultCurrencyCode(Employee employee, AccessToken accesstoken)
        {
            return Channel.GetDefaultCurrencyCode(employee, accesstoken);
        }
        public Employee CheckDuplicateAcc(Employee employee, AccessToken accesstoken)
        {
            return Channel.CheckDuplicateAcc(employee, accesstoken);
        }
        public void SaveEmpBank(Employee empobj, AccessToken accesstoken)
        {
            Channel.SaveEmpBank(empobj, accesstoken);
        }
        public Bank LoadAllEmployeeBankByTransID(Employee employee, AccessToken accesstoken)
        {
            return Channel.LoadAllEmployeeBankByTransID(employee, accesstoken);
        }
        public void DeleteEmpBank(Employee empobj, AccessToken accesstoken)
        {
            Channel.DeleteEmpBank(empobj, accesstoken);
        }
        public void UpdateEmpBankGrid(Employee empobj, AccessToken accesstoken)
        {
            Channel.UpdateEmpBankGrid(empobj, accesstoken);
        }
        public List<Employment> LoadAllEmployment(Employee employee, AccessToken accesstoken)
        {
            return Channel.LoadAllEmployment(employee, accesstoken);
        }
        public void DeleteEmploymentByID(Employee empobj, AccessToken accesstoken)
        {
            Channel.DeleteEmploymentByID(empobj, accesstoken);
        }
        public void SaveEmployment(Employee empobj, Employment oldObj, AccessToken accesstoken)
        {
            Channel.SaveEmployment(empobj, oldObj, accesstoken);
        }
        public DateTime GetRetirementDate(Employee empobj, AccessToken accesstoken)
        {
            return Channel.GetRetirementDate(empobj, accesstoken);
        }
        public void SaveAddress(Employee obj, Address oldObj, AccessToken accesstoken)
        {
            Channel.SaveAddress(obj, oldObj, accesstoken);
        }
        public Address LoadAddressByEmpNoAndType(Employee obj, AccessToken accesstoken) 
        {
            return Channel.LoadAddressByEmpNoAndType(obj, accesstoken);
        }
        public List<Address> LoadAddressByEmpNo(Employee obj, AccessToken accesstoken) 
        {
            return Channel.LoadAddressByEmpNo(obj, accesstoken);
        }
        
        public DataSet GetYTDReport(Company company, Period period, Cycle cycle, ReportUtility reportUtil, Query query, List<Period> periodlst, List<Employee> emplst, List<CostCentre> cstlst, AccessToken accesstoken)
        {
            return Channel.GetYTDReport(company, period, cycle, reportUtil, query, periodlst, emplst, cstlst, accesstoken);
        }
        public DataSet GetPayrollLandScapeReport(Period period, Company company, Cycle cycle, ReportUtility reportUtil, List<Period> periodlst, List<Department> deplst, List<Employee> emplst, List<CostCentre> cstlst, Query query, AccessToken accesstoken)
        {
            return Channel.GetPayrollLandScapeReport(period,company,cycle,reportUtil,periodlst,deplst,emplst,cstlst,query,accesstoken);
        }
        public DataSet GetPayrollPortraitReport(Period period, Cycle cycle, ReportUtility reportUtil, List<Period> periodlst, List<Department> deplst, List<Employee> emplst, List<CostCentre> cstlst, Query query, AccessToken accesstoken)
        {
            return Channel.GetPayrollPortraitReport(period, cycle, reportUtil, periodlst, deplst, emplst, cstlst, query, accesstoken);
        }
        public DataSet GetCostCenterReport(Period period, Cycle cycle, ReportUtility reportUtil, List<Period> periodlst, List<Department> deplst, List<Employee> emplst, List<CostCentre> cstlst, Query query, AccessToken accesstoken)
        {
            return Channel.GetCostCenterReport(period, cycle, reportUtil, periodlst, deplst, emplst, cstlst, query, accesstoken);
        }

        public List<EmpNoAndEmpName> LoadEmployeeForDropdownList(Query query, Period period, AccessToken accesstoken)
        {
            return Channel.LoadEmployeeForDropdownList(query, period, accesstoken);
        }
        public double GetLatestSalaryByEmpNo(Employee obj, AccessToken accesstoken) 
        {
            return Channel.GetLatestSalaryByEmpNo(obj, accesstoken);
        }
        public Employee LoadEmpMiscByEmpNo(Employee obj, AccessToken accesstoken)
        {
            return Channel.LoadEmpMiscByEmpNo(obj, accesstoken);
        }
        public void SaveEmpMisc(Employee obj, Employee oldobj, AccessToken accesstoken)
        {
            Channel.SaveEmpMisc(obj, oldobj, accesstoken);
        }
        public List<LeaveBenefitScheme> LoadEmpLeaveAndBenefitByEmpNo(LeaveBenefitScheme obj, AccessToken accesstoken)
        {
            return Channel.LoadEmpLeaveAndBenefitByEmpNo(obj, accesstoken);
        }
        public void SaveLeaveBenefit(LeaveBenefitScheme obj, LeaveBenefitScheme oldobj, AccessToken accesstoken)
        {
            Channel.SaveLeaveBenefit(obj, oldobj, accesstoken);
        }
        public void DeleteLeaveBenefit(LeaveBenefitScheme obj, AccessToken accesstoken)
        {
            Channel.DeleteLeaveBenefit(obj, accesstoken);
        }
        public void ReUpdateLeaveBenefit(LeaveBenefitScheme obj, AccessToken accesstoken)
        {
            Channel.ReUpdateLeaveBenefit(obj, accesstoken);
        }
        public List<Calendar> LoadEmployeeCalendar(Employee obj, AccessToken accesstoken)
        {
            return Channel.LoadEmployeeCalendar(obj, accesstoken);
        }
        public void ChangeEmployeePayGroup(Employee obj, PayGroup oldpg, AccessToken accesstoken)
        {
            Channel.ChangeEmployeePayGroup(obj, oldpg, accesstoken);
        }
        public void ChangeWeeklySetting(Employee obj, List<PayGroup> listPg, AccessToken accesstoken)
        {
            Channel.ChangeWeeklySetting(obj, listPg, accesstoken);
        }
        public void ChangeCalendarSetting(List<Calendar> listcld, AccessToken accesstoken)
        {
            Channel.ChangeCalendarSetting(listcld, accesstoken);
        }
        public List<FreeField> LoadFreeField(List<FreeField> obj, bool IsMax, AccessToken Token)
        {
            return Channel.LoadFreeField(obj, IsMax, Token);
        }
        public EmployeeMisc LoadFreeFieldMiscData(Employee obj, AccessToken accesstoken)
        {
            return Channel.LoadFreeFieldMiscData(obj, accesstoken);
        }
        public List<EmpFreeField> LoadEmpFreeField(Employee obj, AccessToken accesstoken)
        {
            return Channel.LoadEmpFreeField(obj, accesstoken);
        }
        public void SaveFreeField(List<FreeField> listObj, EmployeeMisc empmisObj, AccessToken accesstoken)
        {
            Channel.SaveFreeField(listObj, empmisObj, accesstoken);
        }
        public void SaveEmpFreeField(List<EmpFreeField> listEmpFf, string _period, string _cycle, AccessToken accesstoken)
        {
            Channel.SaveEmpFreeField(listEmpFf, _period, _cycle, accesstoken);
        }
        public Employee GetEmployeeInformation(Employee obj, AccessToken accesstoken)
        {
            return Channel.GetEmployeeInformation(obj, accesstoken);
        }
        public List<Employee> LoadTerminationRecordByEmpNo(Employee obj, AccessToken accesstoken)
        {
            return Channel.LoadTerminationRecordByEmpNo(obj, accesstoken);
        }
        public void SaveTerminationRecord(Employee obj, AccessToken accesstoken)
        {
            Channel.SaveTerminationRecord(obj, accesstoken);
        }
        public void DeleteTerminatedRecord(Employee obj, AccessToken accesstoken)
        {
            Channel.DeleteTerminatedRecord(obj, accesstoken);
        }
        public Employee GetEPayrollData(Employee obj, AccessToken accesstoken)
        {
            return Channel.GetEPayrollData(obj, accesstoken);
        }
        public void SaveEPayrollData(Employee obj, Employee oldobj, AccessToken accesstoken) 
        {
            Channel.SaveEPayrollData(obj,oldobj,accesstoken);
        }
        public Employee GetEmployeeSemiMonthPayInfo(Employee obj, AccessToken accessToken)
        {
            return Channel.GetEmployeeSemiMonthPayInfo(obj,accessToken);
        }
        public Employee GetStatutoryRequirement(Employee obj, AccessToken accesstoken)
        {
            return Channel.GetStatutoryRequirement(obj, accesstoken);
        }
        public void SaveEStatutoryRequirement(Employee obj, Employee oldobj, AccessToken accesstoken)
        {
            Channel.SaveEStatutoryRequirement(obj, oldobj, accesstoken);
        }
        public DataSet LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriod(Employee employee, Query query, Period period, AccessToken accesstoken)
        {
            return Channel.LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriod(employee, query, period, accesstoken);
        }
        public DataSet LoadManPowerbyQueryandPeriod(Query query, Period period, AccessToken accesstoken)
        {
            return Channel.LoadManPowerbyQueryandPeriod(query, period, accesstoken);
        }
        public DataSet LoadManPowerExitbyDepartmentandQueryandPeriod(Department department, Query query, Period period, AccessToken accesstoken)
        {
            return Channel.LoadManPowerExitbyDepartmentandQueryandPeriod(department, query, period, accesstoken);
        }
        public DataSet LoadPermanentEmployeeChangesbyQueryandPeriod(Query query, Period period, AccessToken accesstoken)
        {
            return Channel.LoadPermanentEmployeeChangesbyQueryandPeriod(query, period, accesstoken);
        }
        public DataSet LoadCutEvidencebyEmployeeandQueryandPeriod(Employee employee, Query query, Period period, AccessToken accesstoken)
        {
            return Channel.LoadCutEvidencebyEmployeeandQueryandPeriod(employee, query, period, accesstoken);
        }
        public DataSet LoadCutEvidencebyQueryandPeriod(Query query, Period period, AccessToken accesstoken)
        {
            return Channel.LoadCutEvidencebyQueryandPeriod(query, period, accesstoken);
        }
        public DataSet LoadWagesbyQueryandPeriod(Query query, Period period, AccessToken accesstoken)
        {
            return Channel.LoadWagesbyQueryandPeriod(query, period, accesstoken);
        }
        public DataSet LoadWagesandBackPaybyDepartmentandQueryandPeriod(Department department, Query query, Period period, AccessToken accesstoken)
        {
            return Channel.LoadWagesandBackPaybyDepartmentandQueryandPeriod(department, query, period, accesstoken);
        }
        public DataSet LoadTaxAmountbyQueryandPeriod(Query query, Period period, AccessToken accesstoken)
        {
            return Channel.LoadTaxAmountbyQueryandPeriod(query, period, accesstoken);
        }
        public List<EmployeeGroup> LoadGrossWageandIncobyandQueryandPeriod(Query query, Period period, AccessToken accesstoken)
        {
            return Channel.LoadGrossWageandIncobyandQueryandPeriod(query, period, accesstoken);
        }
        public HeadCount LoadHeadCountbyQueryandPeriod(Query query, Period period, Company company, AccessToken accesstoken)
        {
            return Channel.LoadHeadCountbyQueryandPeriod(query, period, company, accesstoken);
        }
        public DataSet LoadEmpAllownce(Employee obj, AccessToken accesstoken)
        {
            return Channel.LoadEmpAllownce(obj, accesstoken);
        }
        public void SaveEmpAllowance(Employee obj, AccessToken accesstoken)
        {
            Channel.SaveEmpAllowance(obj, accesstoken);
        }
        public void DeleteEmpAllowance(Employee obj, AccessToken accesstoken)
        {
            Channel.DeleteEmpAllowance(obj, accesstoken);
        }
        public void SaveStopPayment(Employee obj, Employee oldobj, AccessToken accesstoken)
        {
            Channel.SaveStopPayment(obj, oldobj, accesstoken);
        }
        public Employee LoadStopPayment(Employee obj, AccessToken accesstoken)
        {
            return Channel.LoadStopPayment(obj, accesstoken);
        }
        public void RemoveEmpPhoto(Employee obj, AccessToken accesstoken)
        {
            Channel.RemoveEmpPhoto(obj, accesstoken);
        }
        public List<EmailPayslip> GetTpayslip(List<EmailPayslip> listObj, AccessToken accesstoken)
        {
            return Channel.GetTpayslip(listObj, accesstoken);
        }
        public void CopyEmployeeByEmpNo(Employee obj, AccessToken accesstoken)
        {
            Channel.CopyEmployeeByEmpNo(obj, accesstoken);
        }
        public DataSet GetAllEmployeeForEmailPayslip(string Type, Category groupby, Category filterby, Company company, Period period, Query query, AccessToken accesstoken)
        {
            return Channel.GetAllEmployeeForEmailPayslip(Type, groupby, filterby, company, period, query, accesstoken);
        }
        public List<CodeAndDesc> GetAllEmployeeNoAndName(Period period, Query query, AccessToken accesstoken)
        {
            return Channel.GetAllEmployeeNoAndName(period, query, accesstoken);
        }
        public List<CodeAndDesc> GetAllPayGroup(Period period, Query query, AccessToken accesstoken)
        {
            return Channel.GetAllPayGroup(period, query, accesstoken);
        }
        public List<CodeAndDesc> GetAllCompanyCode(Period period, Query query, AccessToken accesstoken)
        {
            return Channel.GetAllCompanyCode(period, query, accesstoken);
        }
        public List<CodeAndDesc> GetAllFundLevy(Period period, Query query, AccessToken accesstoken)
        {
            return Channel.GetAllFundLevy(period, query, accesstoken);
        }
        public int GetEmpCountForAdHodQuery(Company company, Period period, Query query, AccessToken accesstoken)
        {
            return Channel.GetEmpCountForAdHodQuery(company, period, query, accesstoken);
        }
        public void UpdateEmployerBankByEmpNo(EmployerBankSetup obj, AccessToken accesstoken) 
        {
            Channel.UpdateEmployerBankByEmpNo(obj,accesstoken);
        }
        public DataSet GetEmployerBankCodeByEmpNo(EmployerBankSetup obj, AccessToken accesstoken) 
        {
            return Channel.GetEmployerBankCodeByEmpNo(obj, accesstoken);
        }
        public void UpdateAutoPromptIsShowAgain(UserSetupBO obj, AccessToken accesstoken) 
        {
            Channel.UpdateAutoPromptIsShowAgain(obj, accesstoken);
        }
        public void SaveNewAddress(List<Address> listObj, AccessToken accesstoken)
        {
            Channel.SaveNewAddress(listObj, accesstoken);
        }
        public void LoadCareerLatestAndInsertResignRecord(Employee obj, AccessToken accesstoken)
        {
            Channel.LoadCareerLatestAndInsertResignRecord(obj, accesstoken);
        }

        public EmployeeItem LoadEmployeeByEmpNoDB(string EmpNo, AccessTokenDB accesstoken)
        {
            return Channel.LoadEmployeeByEmpNoDB(EmpNo, accesstoken);
        }
        public void InsertEmployeeDB(Lorrerex.eSolution.ePayroll.BO.EmployeeInserItem emsObj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken)
        {
            Channel.InsertEmployeeDB(emsObj, accesstoken);
        }
        public List<EmployeeAutoComplete> LoadEmployeeForAutoComplete(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, AccessTokenDB accesstoken)
        {
            return Channel.LoadEmployeeForAutoComplete(obj,accesstoken);
        }
    }
}
