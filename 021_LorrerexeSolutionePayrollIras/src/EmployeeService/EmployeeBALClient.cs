namespace Lorrerex.eSolution.ePayroll.Iras.EmployeeService {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class EmployeeBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.Iras.EmployeeService.IEmployeeBAL>, Lorrerex.eSolution.ePayroll.Iras.EmployeeService.IEmployeeBAL {
        
        public EmployeeBALClient() {
        }
        
        public EmployeeBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public EmployeeBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EmployeeBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EmployeeBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadIncrementEligibleEmployee(string Period, string WageType, Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadIncrementEligibleEmployee(Period, WageType, filter, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.AnnualIncrement ComputeSalaryByAppraisalGrade(Lorrerex.eSolution.ePayroll.BO.WageHeader whObj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.ComputeSalaryByAppraisalGrade(whObj, accesstoken);
        }
        
        public bool IsWorkingCalendar(string PayGroup, System.DateTime FromDate, System.DateTime ToDate, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.IsWorkingCalendar(PayGroup, FromDate, ToDate, accesstoken);
        }
        
        public void DeleteMidMonthPayrollByID(Lorrerex.eSolution.ePayroll.BO.MidMonthPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.DeleteMidMonthPayrollByID(obj, accesstoken);
        }
        
        public void SaveMidMonthDepartment(Lorrerex.eSolution.ePayroll.BO.MidMonthPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.SaveMidMonthDepartment(obj, accesstoken);
        }
        
        public System.Data.DataSet GetAllMidMonthDepartmentByID(Lorrerex.eSolution.ePayroll.BO.MidMonthPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetAllMidMonthDepartmentByID(obj, accesstoken);
        }
        
        public System.Data.DataSet GetAllMidMonthDepartment(Lorrerex.eSolution.ePayroll.BO.MidMonthPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetAllMidMonthDepartment(obj, accesstoken);
        }
        
        public void ProcessMidMonthUpdate(Lorrerex.eSolution.ePayroll.BO.MidMonthPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.ProcessMidMonthUpdate(obj, accesstoken);
        }
        
        public System.Data.DataSet GetDocumentByEmpNo(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetDocumentByEmpNo(obj, accesstoken);
        }
        
        public System.Data.DataSet GetDocumentByID(Lorrerex.eSolution.ePayroll.BO.EDocument obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetDocumentByID(obj, accesstoken);
        }
        
        public void SaveDocument(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EDocument> lstObj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.SaveDocument(lstObj, accesstoken);
        }
        
        public void DeleteDocument(Lorrerex.eSolution.ePayroll.BO.EDocument obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.DeleteDocument(obj, accesstoken);
        }
        
        public string GetEmpChildByEmpNo(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetEmpChildByEmpNo(param, accessTokenDB);
        }
        
        public string GetEmpChildByEmpNoPeriod(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetEmpChildByEmpNoPeriod(param, accessTokenDB);
        }
        
        public void SaveEmpChild(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.SaveEmpChild(param, accessTokenDB);
        }
        
        public void UpdateEmpChild(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.UpdateEmpChild(param, accessTokenDB);
        }
        
        public void DeleteEmpChild(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.DeleteEmpChild(param, accessTokenDB);
        }
        
        public void UpdateDepChildToEmpPayItem(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.UpdateDepChildToEmpPayItem(param, accessTokenDB);
        }
        
        public int SaveDocumentMassUpload(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EDocument> lstObj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.SaveDocumentMassUpload(lstObj, accesstoken);
        }
        
        public System.Data.DataSet ReadExcellDataAndReturnDataSet(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, ref System.Collections.Generic.List<string> exporttablename, ref Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.ReadExcellDataAndReturnDataSet(pheader, ref exporttablename, ref obj, accesstoken);
        }
        
        public void ImportDataSetDataToTable(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, System.Data.DataSet ds, ref string Status, ref Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ errobj, string tablename, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken, bool delete) {
            base.Channel.ImportDataSetDataToTable(pheader, ds, ref Status, ref errobj, tablename, accesstoken, delete);
        }
        
        public System.Data.DataSet GetAllEmpNoAndNameByQuery(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetAllEmpNoAndNameByQuery(obj, accesstoken);
        }
        
        public System.Data.DataSet GetAllEmpNoAndNameByPassYear(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, System.DateTime LastPaymentDate, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetAllEmpNoAndNameByPassYear(obj, LastPaymentDate, accesstoken);
        }
        
        public System.Data.DataSet LoadEmployeeForDropdownDataSet(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEmployeeForDropdownDataSet(query, period, accesstoken);
        }
        
        public void SaveBonusMapping(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.BonusMapping> Listobj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.SaveBonusMapping(Listobj, accessTokenDB);
        }
        
        public System.Data.DataSet LoadBonusMapping(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadBonusMapping(accesstoken);
        }
        
        public System.Data.DataSet LoadBonusMappingByEmpType(string EmpType, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadBonusMappingByEmpType(EmpType, accesstoken);
        }
        
        public System.Data.DataSet GetEIrasData(Lorrerex.eSolution.ePayroll.BO.EIrasItems obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetEIrasData(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadEmployeeForAutoCompleteDataSet(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadEmployeeForAutoCompleteDataSet(obj, accesstoken);
        }
        
        public void UpdateFreeFieldFromReportCode(Lorrerex.eSolution.ePayroll.BO.ReportCodeM rcmObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            base.Channel.UpdateFreeFieldFromReportCode(rcmObj, accessToken);
        }
        
        public void InsertAuditView(string EmpNo, string TableName, string Page, string Period, string Cycle, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.InsertAuditView(EmpNo, TableName, Page, Period, Cycle, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Employee CheckBankAccountLenghtAndBankName(Lorrerex.eSolution.ePayroll.BO.Employee employee, ref bool IsLenghtIsEqual, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.CheckBankAccountLenghtAndBankName(employee, ref IsLenghtIsEqual, accesstoken);
        }
        
        public System.Data.DataSet GetSupervisorDefaultSetting(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSupervisorDefaultSetting(EmpNo, accesstoken);
        }
        
        public string InsertEmployeeFromSinglePage(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.InsertEmployeeFromSinglePage(employee, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Period GetLorrevexPeriod(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetLorrevexPeriod(EmpNo, accesstoken);
        }
        
        public System.Data.DataSet GetLeaveSchemeByEmploymentType(string EmpType, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetLeaveSchemeByEmploymentType(EmpType, accesstoken);
        }
        
        public System.Data.DataSet GetPayGroupByEmploymentType(string EmpType, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetPayGroupByEmploymentType(EmpType, accesstoken);
        }
        
        public System.Data.DataSet GetResignedEmployeeData(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetResignedEmployeeData(obj, accesstoken);
        }
        
        public void ReactivateResignedStaff(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.ReactivateResignedStaff(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName> LoadEmployeeForAutoCompleteByCompanyAndIncomeTax(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEmployeeForAutoCompleteByCompanyAndIncomeTax(query, accesstoken);
        }
        
        public void ImportMultipleTable(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, System.Data.DataSet ds, ref string Status, ref Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ errobj, string tablename, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken, bool delete) {
            base.Channel.ImportMultipleTable(pheader, ds, ref Status, ref errobj, tablename, accesstoken, delete);
        }
        
        public System.Data.DataSet GetSalaryAndEmpType(string EmployeeNo, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetSalaryAndEmpType(EmployeeNo, accesstoken);
        }
        
        public void CheckAndDeleteExistingEmpShareOption(Lorrerex.eSolution.ePayroll.BO.ShareOptions obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.CheckAndDeleteExistingEmpShareOption(obj, accessTokenDB);
        }
        
        public System.Data.DataSet GetSubCodeByMainCode(Lorrerex.eSolution.ePayroll.BO.CodeSubBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetSubCodeByMainCode(obj, accesstoken);
        }
        
        public byte[] GetTimeStamp(string TableName, string ColumnaName, string UniqueColumn, object UniqueValue, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetTimeStamp(TableName, ColumnaName, UniqueColumn, UniqueValue, accesstoken);
        }
        
        public System.Data.DataSet LoadEmployeeByYear(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEmployeeByYear(query, reportUtil, accesstoken);
        }
        
        public void DeleteTerminatedRecord(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteTerminatedRecord(obj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Employee GetEPayrollData(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetEPayrollData(obj, accesstoken);
        }
        
        public void SaveEPayrollData(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.Employee oldobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveEPayrollData(obj, oldobj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Employee GetEmployeeSemiMonthPayInfo(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.GetEmployeeSemiMonthPayInfo(obj, accessToken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Employee GetStatutoryRequirement(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetStatutoryRequirement(obj, accesstoken);
        }
        
        public void SaveEStatutoryRequirement(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.Employee oldobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveEStatutoryRequirement(obj, oldobj, accesstoken);
        }
        
        public System.Data.DataSet LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriod(employee, query, period, accesstoken);
        }
        
        public System.Data.DataSet LoadManPowerbyQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadManPowerbyQueryandPeriod(query, period, accesstoken);
        }
        
        public System.Data.DataSet LoadManPowerExitbyDepartmentandQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Department department, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadManPowerExitbyDepartmentandQueryandPeriod(department, query, period, accesstoken);
        }
        
        public System.Data.DataSet LoadPermanentEmployeeChangesbyQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadPermanentEmployeeChangesbyQueryandPeriod(query, period, accesstoken);
        }
        
        public System.Data.DataSet LoadCutEvidencebyEmployeeandQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCutEvidencebyEmployeeandQueryandPeriod(employee, query, period, accesstoken);
        }
        
        public System.Data.DataSet LoadCutEvidencebyQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCutEvidencebyQueryandPeriod(query, period, accesstoken);
        }
        
        public System.Data.DataSet LoadWagesbyQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadWagesbyQueryandPeriod(query, period, accesstoken);
        }
        
        public System.Data.DataSet LoadWagesandBackPaybyDepartmentandQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Department department, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadWagesandBackPaybyDepartmentandQueryandPeriod(department, query, period, accesstoken);
        }
        
        public System.Data.DataSet LoadTaxAmountbyQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadTaxAmountbyQueryandPeriod(query, period, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup> LoadGrossWageandIncobyandQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadGrossWageandIncobyandQueryandPeriod(query, period, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.HeadCount LoadHeadCountbyQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadHeadCountbyQueryandPeriod(query, period, company, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> LoadEmpAllownce(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEmpAllownce(obj, accesstoken);
        }
        
        public void SaveEmpAllowance(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.Employee oldobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveEmpAllowance(obj, oldobj, accesstoken);
        }
        
        public void DeleteEmpAllowance(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteEmpAllowance(obj, accesstoken);
        }
        
        public void SaveStopPayment(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.Employee oldobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveStopPayment(obj, oldobj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Employee LoadStopPayment(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadStopPayment(obj, accesstoken);
        }
        
        public void RemoveEmpPhoto(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.RemoveEmpPhoto(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmailPayslip> GetTpayslip(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmailPayslip> listObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetTpayslip(listObj, accesstoken);
        }
        
        public void CopyEmployeeByEmpNo(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.CopyEmployeeByEmpNo(obj, accesstoken);
        }
        
        public System.Data.DataSet GetAllEmployeeForEmailPayslip(string Type, Lorrerex.eSolution.ePayroll.BO.Category groupby, Lorrerex.eSolution.ePayroll.BO.Category filterby, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetAllEmployeeForEmailPayslip(Type, groupby, filterby, company, period, query, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> GetAllEmployeeNoAndName(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetAllEmployeeNoAndName(period, query, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> GetAllPayGroup(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetAllPayGroup(period, query, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> GetAllCompanyCode(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetAllCompanyCode(period, query, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> GetAllFundLevy(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetAllFundLevy(period, query, accesstoken);
        }
        
        public int GetEmpCountForAdHodQuery(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetEmpCountForAdHodQuery(company, period, query, accesstoken);
        }
        
        public void UpdateEmployerBankByEmpNo(Lorrerex.eSolution.ePayroll.BO.EmployerBankSetup obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateEmployerBankByEmpNo(obj, accesstoken);
        }
        
        public System.Data.DataSet GetEmployerBankCodeByEmpNo(Lorrerex.eSolution.ePayroll.BO.EmployerBankSetup obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetEmployerBankCodeByEmpNo(obj, accesstoken);
        }
        
        public void UpdateAutoPromptIsShowAgain(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateAutoPromptIsShowAgain(obj, accesstoken);
        }
        
        public void SaveNewAddress(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Address> listObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveNewAddress(listObj, accesstoken);
        }
        
        public void LoadCareerLatestAndInsertResignRecord(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadCareerLatestAndInsertResignRecord(obj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.EmployeeItem LoadEmployeeByEmpNoDB(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadEmployeeByEmpNoDB(EmpNo, accesstoken);
        }
        
        public void InsertEmployeeDB(Lorrerex.eSolution.ePayroll.BO.EmployeeInserItem emsObj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.InsertEmployeeDB(emsObj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeAutoComplete> LoadEmployeeForAutoComplete(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadEmployeeForAutoComplete(obj, accesstoken);
        }
        
        public void UpdateEmployeeDB(Lorrerex.eSolution.ePayroll.BO.EmployeeInserItem eobj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.UpdateEmployeeDB(eobj, accesstoken);
        }
        
        public void DeleteEmployeeDB(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.DeleteEmployeeDB(obj, accesstoken);
        }
        
        public void AutoPromptIsShowAgainDB(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.AutoPromptIsShowAgainDB(obj, accesstoken);
        }
        
        public void DeletePhotoDB(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.DeletePhotoDB(obj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.EmployeeInfo CheckDuplicateEmpNoDB(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.CheckDuplicateEmpNoDB(obj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.EmployeeInfo CheckDuplicateNricDB(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.CheckDuplicateNricDB(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName> LoadEmployeeNoAndNameWithQuery(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadEmployeeNoAndNameWithQuery(obj, accesstoken);
        }
        
        public void StatutorySave(System.Collections.Generic.Dictionary<string, object> param, System.Collections.Generic.Dictionary<string, object> paramEE, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.StatutorySave(param, paramEE, accessTokenDB);
        }
        
        public System.Data.DataSet GetEmpByEmpNo(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetEmpByEmpNo(param, accessTokenDB);
        }
        
        public bool GenerateEmpProsData(Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, bool bIsEncryptData, Lorrerex.eSolution.ePayroll.BO.TransferItem item) {
            return base.Channel.GenerateEmpProsData(DbConn, bWithTrans, bIsEncryptData, item);
        }
        
        public System.DateTime GetPayGroupEndDate(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetPayGroupEndDate(obj, accesstoken);
        }
        
        public void InsertEmployeeAndReturnNo(Lorrerex.eSolution.ePayroll.BO.Employee employee, ref string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.InsertEmployeeAndReturnNo(employee, ref EmpNo, accesstoken);
        }
        
        public void IsBlackList(string NRIC, string LoginPeriod, ref string sBListEmpNo, ref string sActivateEmpNo, ref string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, ref string EmpName, ref System.DateTime HiredDate, ref System.DateTime TerminationDate, ref string Department) {
            base.Channel.IsBlackList(NRIC, LoginPeriod, ref sBListEmpNo, ref sActivateEmpNo, ref EmpNo, accesstoken, ref EmpName, ref HiredDate, ref TerminationDate, ref Department);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Employee CheckBankAccountLenghtAndDuplicate(Lorrerex.eSolution.ePayroll.BO.Employee employee, ref bool IsLenghtIsEqual, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.CheckBankAccountLenghtAndDuplicate(employee, ref IsLenghtIsEqual, accesstoken);
        }
        
        public System.Data.DataSet GetSalaryAmount(string Period, Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSalaryAmount(Period, filter, accesstoken);
        }
        
        public void GenerateAnnualIncrement(string Period, string WageType, Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.GenerateAnnualIncrement(Period, WageType, filter, accesstoken);
        }
        
        public System.Data.DataSet GetSalaryIncrementDetails(int ID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSalaryIncrementDetails(ID, accesstoken);
        }
        
        public bool UpdateSalaryIncrement(Lorrerex.eSolution.ePayroll.BO.AnnualIncrement obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.UpdateSalaryIncrement(obj, accesstoken);
        }
        
        public void DeleteAnnualIncrement(Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteAnnualIncrement(filter, accesstoken);
        }
        
        public System.Text.StringBuilder ChangeEmployeeIDByBatchValidation(System.Data.DataSet ds, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ChangeEmployeeIDByBatchValidation(ds, accesstoken);
        }
        
        public void ChangeEmployeeIDByBatchProcessing(string NewEmpID, string OldEmpID, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.ChangeEmployeeIDByBatchProcessing(NewEmpID, OldEmpID, period, accesstoken);
        }
        
        public void ProcessAnnualIncrement(Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.ProcessAnnualIncrement(filter, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.EmployeeAutoComplete GetNextPreviousEmpNo(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetNextPreviousEmpNo(obj, accesstoken);
        }
        
        public void GenerateBonusDue(string Period, Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.GenerateBonusDue(Period, filter, accesstoken);
        }
        
        public System.Data.DataSet GetBonusDueAmount(string Period, Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetBonusDueAmount(Period, filter, accesstoken);
        }
        
        public System.Data.DataSet GetBonusDueDetailsByID(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetBonusDueDetailsByID(obj, accesstoken);
        }
        
        public void DeleteBonusDue(Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteBonusDue(filter, accesstoken);
        }
        
        public void ProcessBonusDue(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.BonusDue> lstObj, Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.ProcessBonusDue(lstObj, obj, accesstoken);
        }
        
        public System.DateTime GetHiredDate(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetHiredDate(EmpNo, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ SaveSunSetPackage(Lorrerex.eSolution.ePayroll.BO.Sunset obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.SaveSunSetPackage(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadAllSunSetPackage(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllSunSetPackage(obj, accesstoken);
        }
        
        public void DeleteSunSetPackage(Lorrerex.eSolution.ePayroll.BO.Sunset obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteSunSetPackage(obj, accesstoken);
        }
        
        public void GenerateSunsetTransaction(Lorrerex.eSolution.ePayroll.BO.Sunset obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.GenerateSunsetTransaction(obj, accesstoken);
        }
        
        public System.Data.DataSet GetSunsetTransaction(Lorrerex.eSolution.ePayroll.BO.Sunset obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSunsetTransaction(obj, accesstoken);
        }
        
        public System.Data.DataSet GetSunsetPackageByID(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSunsetPackageByID(obj, accesstoken);
        }
        
        public void DeleteSunsetTrans(Lorrerex.eSolution.ePayroll.BO.Sunset obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteSunsetTrans(obj, accesstoken);
        }
        
        public void ProcessSunsetPackage(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Sunset> lstObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.ProcessSunsetPackage(lstObj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeNN> GetEmpNoByEmploymentTypeAndDepartment(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetEmpNoByEmploymentTypeAndDepartment(obj, filter, accesstoken);
        }
        
        public System.Data.DataSet GetCaeerRecordByEmpNoLORREVEX(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetCaeerRecordByEmpNoLORREVEX(obj, accesstoken);
        }
        
        public System.Data.DataSet GetWageSalaryByTier(Lorrerex.eSolution.ePayroll.BO.WageHeader obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetWageSalaryByTier(obj, accesstoken);
        }
        
        public void TansferLORREVEX(Lorrerex.eSolution.ePayroll.BO.ReDesignationAndPromo obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.TansferLORREVEX(obj, accesstoken);
        }
        
        public System.Data.DataSet GetWageSalaryByTierAndWageType(Lorrerex.eSolution.ePayroll.BO.WageHeader obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetWageSalaryByTierAndWageType(obj, accesstoken);
        }
        
        public System.Data.DataSet GetWageDataByOcuupationAndEmploymentAndScheme(Lorrerex.eSolution.ePayroll.BO.WageHeader obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetWageDataByOcuupationAndEmploymentAndScheme(obj, accesstoken);
        }
        
        public System.Data.DataSet GetBasicSalaryForSixMonth(Lorrerex.eSolution.ePayroll.BO.WageHeader obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetBasicSalaryForSixMonth(obj, accesstoken);
        }
        
        public int UploadPhoto(string EmpNo, byte[] photo, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.UploadPhoto(EmpNo, photo, accesstoken);
        }
        
        public double LoadGrossByCompanyandPeriod(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadGrossByCompanyandPeriod(period, company, query, accesstoken);
        }
        
        public bool VerifySQL(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj) {
            return base.Channel.VerifySQL(query, AccessObj);
        }
        
        public void UpdateEmployerCpfRefbyCompany(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, System.Collections.Generic.Dictionary<string, object> paramEmpPayItemMy) {
            base.Channel.UpdateEmployerCpfRefbyCompany(company, accesstoken, paramEmpPayItemMy);
        }
        
        public System.Data.DataSet LoadEmployeeNoandCompanyCodebyQuery(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEmployeeNoandCompanyCodebyQuery(query, accesstoken);
        }
        
        public System.Data.DataSet OpenTablePaymentProfile(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayGroup> paygrouplst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> employeelst, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.OpenTablePaymentProfile(query, cycle, periodlst, paygrouplst, employeelst, period, reportUtil, accesstoken);
        }
        
        public System.Data.DataSet LoadEmployeeCodeAndNamebyQueryandYear(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEmployeeCodeAndNamebyQueryandYear(query, period, accesstoken);
        }
        
        public System.Data.DataSet GetEmp_By_Comp_Query_Year(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetEmp_By_Comp_Query_Year(query, period, accesstoken);
        }
        
        public System.Data.DataSet LoadResignEmployeeCodeAndNamebyQueryandYear(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadResignEmployeeCodeAndNamebyQueryandYear(query, period, accesstoken);
        }
        
        public System.Data.DataSet LoadCodeAndNameandDepartmentandICandCategoryandNewSalaryandPayTypeandAgeandHiredDateandTerminationDatebyEmployeeNosandQueryandYear(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Category> employees, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCodeAndNameandDepartmentandICandCategoryandNewSalaryandPayTypeandAgeandHiredDateandTerminationDatebyEmployeeNosandQueryandYear(employees, query, period, accesstoken);
        }
        
        public System.Data.DataSet LoadQuickEmpOrderType(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadQuickEmpOrderType(accesstoken);
        }
        
        public System.Data.DataSet LoadDateType(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDateType(accesstoken);
        }
        
        public System.Data.DataSet LoadFieldandDateFieldbyCompanyandDateRangeandQuery(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> codes, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Search search, Lorrerex.eSolution.ePayroll.BO.DateRange daterange, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadFieldandDateFieldbyCompanyandDateRangeandQuery(codes, company, search, daterange, query, accesstoken);
        }
        
        public System.Data.DataSet OpenStaffMovement(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportutil, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlist, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.OpenStaffMovement(company, reportutil, query, period, periodlist, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName> GetAllEmployeeByCodeForAddHoqQUery(Lorrerex.eSolution.ePayroll.BO.Category category, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetAllEmployeeByCodeForAddHoqQUery(category, company, period, query, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName> GetAllEmployeeForAddHoqQuery(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetAllEmployeeForAddHoqQuery(company, period, query, accesstoken);
        }
        
        public string GetSubQueryByCategoryAndColumnName(Lorrerex.eSolution.ePayroll.BO.Category category, Lorrerex.eSolution.ePayroll.BO.Query query, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> listcode) {
            return base.Channel.GetSubQueryByCategoryAndColumnName(category, query, listcode);
        }
        
        public int UpdateEpassbyCodeList(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName> employees, Lorrerex.eSolution.ePayroll.BO.Period obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.UpdateEpassbyCodeList(employees, obj, accesstoken);
        }
        
        public System.Data.DataSet LoadCodeAndNameAndEPassbyCode(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ReportUtility> reportutillist, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCodeAndNameAndEPassbyCode(reportutillist, accesstoken);
        }
        
        public int ReleaseLock(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName> employees, Lorrerex.eSolution.ePayroll.BO.Period obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ReleaseLock(employees, obj, accesstoken);
        }
        
        public System.Data.DataSet LoadCodeAndNameAndEPassEmailbyCode(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName> employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCodeAndNameAndEPassEmailbyCode(employee, accesstoken);
        }
        
        public System.Data.DataSet LoadEmployeeCodeAndNameSNRObyQueryandYear(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEmployeeCodeAndNameSNRObyQueryandYear(query, period, accesstoken);
        }
        
        public string LoadPayGroupByEmployee(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadPayGroupByEmployee(employee, accesstoken);
        }
        
        public System.Data.DataSet LoadTop1EmployeeCodeAndNameSNRObyQueryandYear(ref Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadTop1EmployeeCodeAndNameSNRObyQueryandYear(ref employee, query, accesstoken);
        }
        
        public int LoadEmployeeByEmpNo(ref Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEmployeeByEmpNo(ref employee, accesstoken);
        }
        
        public System.Data.DataSet CheckDuplicateEmpNo(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.CheckDuplicateEmpNo(employee, accesstoken);
        }
        
        public System.Data.DataSet CheckDuplicateNric(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.CheckDuplicateNric(employee, accesstoken);
        }
        
        public int InsertEmployee(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.InsertEmployee(employee, accesstoken);
        }
        
        public int GenerateEmployeeCalendar(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GenerateEmployeeCalendar(employee, accesstoken);
        }
        
        public System.Data.DataTable LoadTablesAndColumns(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadTablesAndColumns(accesstoken);
        }
        
        public int DeleteEmployee(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.DeleteEmployee(employee, accesstoken);
        }
        
        public System.Data.DataSet LoadTableAndColumnsForChangeEmployeeID(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadTableAndColumnsForChangeEmployeeID(accesstoken);
        }
        
        public int ChangeEmployeeID(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ChangeEmployeeID(employee, accesstoken);
        }
        
        public int UpdateEmployee(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.UpdateEmployee(employee, accesstoken);
        }
        
        public void UpdateEmployeeAge(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateEmployeeAge(employee, accesstoken);
        }
        
        public double GetAgeByDOB(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetAgeByDOB(employee, accesstoken);
        }
        
        public void GenerateEmpServe(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.GenerateEmpServe(employee, accesstoken);
        }
        
        public void UpdateSetupTable(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateSetupTable(employee, accesstoken);
        }
        
        public System.Data.DataSet LoadData_NPL_Shift_OT_Absent(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> emplst, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadData_NPL_Shift_OT_Absent(period, cycle, reportUtil, periodlst, emplst, query, accesstoken);
        }
        
        public System.Data.DataSet GetCPFMaxSummaryReport(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportutil, Lorrerex.eSolution.ePayroll.BO.Query query, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> emplst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetCPFMaxSummaryReport(period, reportutil, query, emplst, periodlst, accesstoken);
        }
        
        public System.Data.DataSet GetCPFMaxDetailReport(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportutil, Lorrerex.eSolution.ePayroll.BO.Query query, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> emplst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetCPFMaxDetailReport(period, cycle, reportutil, query, emplst, periodlst, accesstoken);
        }
        
        public System.Data.DataSet LoadCareerDataFromEmpPros(Lorrerex.eSolution.ePayroll.BO.Employee empno, ref Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCareerDataFromEmpPros(empno, ref query, accesstoken);
        }
        
        public void LoadCareerByAutoID(ref Lorrerex.eSolution.ePayroll.BO.EmployeeProgression emppros, Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadCareerByAutoID(ref emppros, profile, accesstoken);
        }
        
        public string GetCPFReferenceByCompanyCountry(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetCPFReferenceByCompanyCountry(company, accesstoken);
        }
        
        public void UpdateCareer(ref Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.EmployeeProgression OldObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateCareer(ref empobj, OldObj, accesstoken);
        }
        
        public void InsertCareer(ref Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.InsertCareer(ref empobj, accesstoken);
        }
        
        public System.DateTime GetEmployeeDOBByEmpNo(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetEmployeeDOBByEmpNo(empobj, accesstoken);
        }
        
        public System.Data.DataSet ValidSalaryRange(string SalaryRange, Lorrerex.eSolution.ePayroll.BO.WageHeader obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ValidSalaryRange(SalaryRange, obj, accesstoken);
        }
        
        public string IsAlreadyProcess(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.IsAlreadyProcess(empobj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Mvc LoadDefaultMVCSetting(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.CompanyCountry ccobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDefaultMVCSetting(employee, ccobj, accesstoken);
        }
        
        public void DeleteEmpPors(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteEmpPors(empobj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Bank> LoadAllEmployeeBank(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.CompanyCountry ccobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllEmployeeBank(employee, ccobj, accesstoken);
        }
        
        public string GetDefaultCurrencyCode(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetDefaultCurrencyCode(employee, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Employee CheckDuplicateAcc(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.CheckDuplicateAcc(employee, accesstoken);
        }
        
        public void SaveEmpBank(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveEmpBank(empobj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Bank LoadAllEmployeeBankByTransID(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllEmployeeBankByTransID(employee, accesstoken);
        }
        
        public void DeleteEmpBank(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteEmpBank(empobj, accesstoken);
        }
        
        public void UpdateEmpBankGrid(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateEmpBankGrid(empobj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employment> LoadAllEmployment(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllEmployment(employee, accesstoken);
        }
        
        public void DeleteEmploymentByID(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteEmploymentByID(empobj, accesstoken);
        }
        
        public void SaveEmployment(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.Employment oldObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveEmployment(empobj, oldObj, accesstoken);
        }
        
        public System.DateTime GetRetirementDate(Lorrerex.eSolution.ePayroll.BO.Employee empobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetRetirementDate(empobj, accesstoken);
        }
        
        public void SaveAddress(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.Address oldObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveAddress(obj, oldObj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Address LoadAddressByEmpNoAndType(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAddressByEmpNoAndType(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Address> LoadAddressByEmpNo(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAddressByEmpNo(obj, accesstoken);
        }
        
        public System.Data.DataSet GetYTDReport(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Query query, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> emplst, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetYTDReport(company, period, cycle, reportUtil, query, periodlst, emplst, accesstoken);
        }
        
        public System.Data.DataSet GetPayrollLandScapeReport(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Department> deplst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> emplst, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetPayrollLandScapeReport(period, company, cycle, reportUtil, periodlst, deplst, emplst, query, accesstoken);
        }
        
        public System.Data.DataSet GetPayrollPortraitReport(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Department> deplst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> emplst, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetPayrollPortraitReport(period, cycle, reportUtil, periodlst, deplst, emplst, query, accesstoken);
        }
        
        public System.Data.DataSet GetCostCenterReport(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Period> periodlst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Department> deplst, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> emplst, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetCostCenterReport(period, cycle, reportUtil, periodlst, deplst, emplst, query, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmpNoAndEmpName> LoadEmployeeForDropdownList(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEmployeeForDropdownList(query, period, accesstoken);
        }
        
        public double GetLatestSalaryByEmpNo(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetLatestSalaryByEmpNo(obj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Employee LoadEmpMiscByEmpNo(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEmpMiscByEmpNo(obj, accesstoken);
        }
        
        public void SaveEmpMisc(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.Employee oldobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveEmpMisc(obj, oldobj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.LeaveBenefitScheme> LoadEmpLeaveAndBenefitByEmpNo(Lorrerex.eSolution.ePayroll.BO.LeaveBenefitScheme obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEmpLeaveAndBenefitByEmpNo(obj, accesstoken);
        }
        
        public void SaveLeaveBenefit(Lorrerex.eSolution.ePayroll.BO.LeaveBenefitScheme obj, Lorrerex.eSolution.ePayroll.BO.LeaveBenefitScheme oldobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveLeaveBenefit(obj, oldobj, accesstoken);
        }
        
        public void DeleteLeaveBenefit(Lorrerex.eSolution.ePayroll.BO.LeaveBenefitScheme obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteLeaveBenefit(obj, accesstoken);
        }
        
        public void ReUpdateLeaveBenefit(Lorrerex.eSolution.ePayroll.BO.LeaveBenefitScheme obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.ReUpdateLeaveBenefit(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Calendar> LoadEmployeeCalendar(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEmployeeCalendar(obj, accesstoken);
        }
        
        public void ChangeEmployeePayGroup(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.PayGroup oldpg, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.ChangeEmployeePayGroup(obj, oldpg, accesstoken);
        }
        
        public void ChangeWeeklySetting(Lorrerex.eSolution.ePayroll.BO.Employee obj, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayGroup> listPg, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.ChangeWeeklySetting(obj, listPg, accesstoken);
        }
        
        public void ChangeCalendarSetting(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Calendar> listcld, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.ChangeCalendarSetting(listcld, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.FreeField> LoadFreeField(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.FreeField> obj, bool IsMax, Lorrerex.eSolution.ePayroll.BO.AccessToken Token) {
            return base.Channel.LoadFreeField(obj, IsMax, Token);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.EmployeeMisc LoadFreeFieldMiscData(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadFreeFieldMiscData(obj, accesstoken);
        }
        
        public void SaveFreeField(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.FreeField> listObj, Lorrerex.eSolution.ePayroll.BO.EmployeeMisc empmisObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveFreeField(listObj, empmisObj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Employee GetEmployeeInformation(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetEmployeeInformation(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Employee> LoadTerminationRecordByEmpNo(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadTerminationRecordByEmpNo(obj, accesstoken);
        }
        
        public void SaveTerminationRecord(Lorrerex.eSolution.ePayroll.BO.Employee obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveTerminationRecord(obj, accesstoken);
        }
    }
}
