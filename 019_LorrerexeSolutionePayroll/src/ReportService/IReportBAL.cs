using System.Collections.Generic;
using System.ServiceModel;
using System.Text;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.ReportService
{
    using Bank = Lorrerex.eSolution.ePayroll.BO.Bank;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName = "ReportService.IReportBAL")]
    [ServiceKnownType(typeof(AccessToken))]
    [ServiceKnownType(typeof(User))]
    [ServiceKnownType(typeof(List<Password>))]
    [ServiceKnownType(typeof(Password))]
    [ServiceKnownType(typeof(Allowance))]
    [ServiceKnownType(typeof(AllowBackPay))]
    [ServiceKnownType(typeof(Code))]
    [ServiceKnownType(typeof(Category))]
    [ServiceKnownType(typeof(Cycle))]
    [ServiceKnownType(typeof(Period))]
    [ServiceKnownType(typeof(Country))]
    [ServiceKnownType(typeof(ESetup0))]
    [ServiceKnownType(typeof(FormulaCode))]
    [ServiceKnownType(typeof(ImportTransaction))]
    [ServiceKnownType(typeof(ReportCodeMaster))]
    [ServiceKnownType(typeof(CustomSetting))]
    [ServiceKnownType(typeof(Employee))]
    [ServiceKnownType(typeof(Address))]
    [ServiceKnownType(typeof(Company))]
    [ServiceKnownType(typeof(CompanyCountry))]
    [ServiceKnownType(typeof(List<CompanyCountryLock>))]
    [ServiceKnownType(typeof(CompanyCountryLock))]
    [ServiceKnownType(typeof(List<Statutory>))]
    [ServiceKnownType(typeof(Statutory))]
    [ServiceKnownType(typeof(StatutoryCode))]
    [ServiceKnownType(typeof(List<Bank>))]
    [ServiceKnownType(typeof(Bank))]
    [ServiceKnownType(typeof(Monetary))]
    [ServiceKnownType(typeof(Calendar))]
    [ServiceKnownType(typeof(EmployeeMisc))]
    [ServiceKnownType(typeof(List<EmployeeCostCentre>))]
    [ServiceKnownType(typeof(EmployeeCostCentre))]
    [ServiceKnownType(typeof(Query))]
    [ServiceKnownType(typeof(ReportUtility))]
    [ServiceKnownType(typeof(Employment))]
    [ServiceKnownType(typeof(PayGroup))]
    [ServiceKnownType(typeof(PayType))]
    [ServiceKnownType(typeof(TDetail))]
    [ServiceKnownType(typeof(THeader))]
    [ServiceKnownType(typeof(Mvc))]
    [ServiceKnownType(typeof(PasswordSetting))]
    [ServiceKnownType(typeof(PayparaDayRate))]
    [ServiceKnownType(typeof(PayparaOverTime))]
    [ServiceKnownType(typeof(PayparaRestDay))]
    [ServiceKnownType(typeof(PayparaShift))]
    [ServiceKnownType(typeof(SystemSetting))]
    [ServiceKnownType(typeof(Department))]
    [ServiceKnownType(typeof(AccessTokenDB))]
    [ServiceKnownType(typeof(List<StatutoryEntity_for_ddl>))]
    [ServiceKnownType(typeof(StatutoryEntity_for_ddl))]
    [ServiceKnownType(typeof(List<RptItem>))]
    [ServiceKnownType(typeof(RptItem))]
    [ServiceKnownType(typeof(List<PeriodRangeItem>))]
    [ServiceKnownType(typeof(PeriodRangeItem))]
    [ServiceKnownType(typeof(FilterBy))]
    [ServiceKnownType(typeof(Dictionary<string, object>))]
    [ServiceKnownType(typeof(List<string>))]
    [ServiceKnownType(typeof(List<int>))]
    [ServiceKnownType(typeof(StringBuilder))]
    public interface IReportBAL
    {
        [OperationContract]
        DataSet Cycle();

        [OperationContract]
        DataSet LoadGroupby(AccessToken accesstoken);

        [OperationContract]
        DataSet LoadGroupType(AccessToken accesstoken);

        [OperationContract]
        DataSet ReportType(AccessToken accesstoken);

        [OperationContract]
        DataSet GroupType(AccessToken accesstoken);
        [OperationContract]
        DataSet LoadGroupType_ESVR(AccessToken accesstoken);

        [OperationContract]
        DataSet FilterType(AccessToken accesstoken);

        [OperationContract]
        DataSet Load_MenPowerReport(Period period, ReportUtility reportUtil, Profile profile, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadTotalPayout(Cycle cycle, Period period, Department department, ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadCommonLawReport(Period periodObj, Company companyObj, Query queryObj, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadUnionListingReport(Period period, Cycle cycle, ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadFixedAllowance(Period period, ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadTMSPayrollReport(Period period, Cycle cycle, ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadTMSThriftLoan(Period period, ReportUtility reportUtil, Query query, AccessToken accesstoken);
    
        [OperationContract]
        DataSet GetEPFReturnReport(out string companyName, out int totalEmp, out int page, Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        string GetCompanyNameByCompanyCode(Dictionary<string, object> param, string tableName);

        [OperationContract]
        DataTable GetAddress(Dictionary<string, object> param, string tableName);

        [OperationContract]
        DataTable GetReport(Dictionary<string, object> param, string tableName);

        [OperationContract]
        DataTable GetTotalEPF(Dictionary<string, object> param, string tableName);

        [OperationContract]
        DataSet  GetBBCD(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        StringBuilder PrepareFile(Dictionary<string, object> param, AccessTokenDB accessTokenDB, List<StatutoryEntity_for_ddl> EPFAccNos);

        [OperationContract]
        StringBuilder FileHeaderFormat(StringBuilder sb, Dictionary<string, object> param, decimal erEpfNoSum);

        [OperationContract]
        StringBuilder FileSubHeaderFormat(int i, StringBuilder sb, Dictionary<string, object> param);

        [OperationContract]
        StringBuilder FileDetailFormat(out int countDetail, out decimal epfAccNoSum, int i, StringBuilder sb, Dictionary<string, object> param);

        [OperationContract]
        StringBuilder FooterFormat(int i, int countDetail, decimal epfAccNoSum, StringBuilder sb, Dictionary<string, object> param);
     
        [OperationContract]
        StringBuilder PrepareIBGFile(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        StringBuilder Header(StringBuilder sb, Dictionary<string, object> param);

        [OperationContract]
        StringBuilder Details(out int countDetail, out decimal sumTRAN_AMT, StringBuilder sb, Dictionary<string, object> param);

        [OperationContract]
        StringBuilder Trailer(StringBuilder sb, int countDetail, decimal sumTRAN_AMT, Dictionary<string, object> param);

        [OperationContract]
        DataSet GetForm8A(out string companyName, out int totalEmp, out int page, Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        [return: MessageParameter(Name = "result1")]
        List<string> SplitChar(out List<string> result2, string value, int charCount, string startPosition);

        [OperationContract]
        void SplittingAlgorithm(int charCount, int rowIndex, string columnName, bool decimalFlag, string startPosition, DataTable dt, List<string> result1, List<string> result2);
    
        [OperationContract]
        DataSet GetForm2(out string companyName, out int page, Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetForm2AllEmp(out string companyName, out int page, Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetFormForeignWorkerRegistration(out string companyName, Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetGetFormForeignWorkerRegistrationAllEmp(out string companyName, Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetForm3(out string companyName, out int page, Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetPencen(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void UpdatePencenPeriods(Dictionary<string, object> param, List<RptItem> rows, ref DataTable dtRpt, List<PeriodRangeItem> lst);

        [OperationContract]
        List<PeriodRangeItem> PreparePeriods(Dictionary<string, object> param);

        [OperationContract]
        string MonthsNameInMalaysia(string val);

        [OperationContract]
        DataSet GetPencenChecking(out string companyName, out int page, Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void UpdatePencenCheckingPeriods(Dictionary<string, object> param, List<RptItem> rows, ref DataTable dtRpt, List<PeriodRangeItem> lst);

        [OperationContract]
        StringBuilder PrepareSocsoDiskReturnFile(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetConnectFirstBankSubmission(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetRHBReflexBankSubmission(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetAABBankSubmission(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
      
        [OperationContract]
        DataSet GetHRD(out string companyName, Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetIncomeTaxSummary(out string companyName, Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetIncomeTaxCalculation(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetIncomeTaxDetailCalculation(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetIncomeTaxHistory(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataTable LoadSortBy(AccessTokenDB accesstoken);

        [OperationContract]
        DataSet LoadPayslip(ReportUtility reportUtil, Period period, Cycle cycle, Query query, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet LoadPayslip_SG(ref ReportUtility reportUtil, Period period, Cycle cycle, Query query, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet LoadPayslipChecking_SG(ref ReportUtility reportUtil, Period period, Cycle cycle, Query query, AccessTokenDB accesstoken);

        [OperationContract]
        string CheckColumnsExist(AccessTokenDB accesstoken);

        [OperationContract]
        DataSet ds_LoadPayslip_XML(ref ReportUtility reportUtil, Period period, Cycle cycle, Query query, AccessTokenDB accesstoken);

        [OperationContract]
        bool ClearEPayslip(ReportUtility reportUtil, Period period, Query query, AccessTokenDB accesstoken);

        [OperationContract]
        bool GenerateEPayslip(ReportUtility reportUtil, Period period, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet SelectEpayslipEMP(ReportUtility reportUtil, Period period, Query query, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet GetCP39Form(out int page, Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        StringBuilder PrepareCP39DisketteReturn(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        StringBuilder HeaderCP39(StringBuilder sb, Dictionary<string, object> param);

        [OperationContract]
        StringBuilder DetailCP39(StringBuilder sb, Dictionary<string, object> param, DataTable dtReport);

        [OperationContract]
        DataSet GetCP22A(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        StringBuilder GetCP22A_TextFile(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
    
        [OperationContract]
        DataSet GetCP22(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        StringBuilder GetCP22_TextFile(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetEmpForCP22A(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetEmpForCP22(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetCP21(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetImmigrationPayment(out int totalEmp, Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetFomema(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
      
        [OperationContract]
        DataSet GetTabungHaji(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetPTPTN(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetZakatFormSubmission(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetZakatBankSubmission(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet CheckESERV(Period period, ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadDemographicReport(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadBonusDueReport(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadPayJournalReport(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadWorkingHour(ReportUtility reportUtil, Query query, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet RecurrentReport(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet WPRReport(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet ExceptionReport(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet CrewAccountabilityReport(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadOTComparison(ReportUtility reportUtil, Query query, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet LoadPayrollCustomize(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadFTEAndHeadCount(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadCustomize_Payroll_Summary_Report(Period period, ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet Get_EMPCP21(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet Get_EMPCP21C(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Insert_EMPCP21(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Insert_EMPCP21C(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Update_EMPCP21(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Update_EMPCP21C(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Delete_EMPCP21(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Delete_EMPCP21C(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Delete_EMPCP21C_ById(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet Get_EMPCP22A(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet Get_EMPCP22AC(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Insert_EMPCP22A(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Insert_EMPCP22AC(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Update_EMPCP22A(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Update_EMPCP22AC(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Delete_EMPCP22A(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Delete_EMPCP22AC(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Delete_EMPCP22AC_ById(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet Get_EMPCP22(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Insert_EMPCP22(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Update_EMPCP22(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void Delete_EMPCP22(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetStaffDiscountReport(FilterBy obj, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet GetSIPNewEmp(out string companyName, out int page, Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetSIPAllEmp(out string companyName, out int page, Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetForCarumanSIP(out string companyName, out int page, Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        StringBuilder PrepareCarumanSIPText(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet GetForClaimableLeaveByPeriod(out string companyName, Dictionary<string, object> param, AccessTokenDB accessTokenDB, string LeaveType);

        [OperationContract]
        DataSet GetForClaimableLeaveByDate(out string companyName, out int page, Dictionary<string, object> param, AccessTokenDB accessTokenDB, string LeaveType);

        [OperationContract]
        int EmprBankCodeCount(Dictionary<string, object> param, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet GetEmployeeInfoforIR8AReport(out int page, Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        string BindTextEditor(ReportUtility repUtil, AccessTokenDB accesstoken);

        [OperationContract]
        bool SaveTextEditor(ReportUtility repUtil, AccessTokenDB accesstoken);

        [OperationContract]
        bool DeleteTextEditor(ReportUtility repUtil, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet NegativeWorkHourReport(ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet ETSTemplateHeader(string type, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet TimeSheetTransfer(ReportUtility reportUtil, Query query, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet GetOvertimeReport(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
    }
}
