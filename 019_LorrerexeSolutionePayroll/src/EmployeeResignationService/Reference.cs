namespace Lorrerex.eSolution.ePayroll.EmployeeResignationService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class EmployeeResignationBALClient : System.ServiceModel.ClientBase<IEmployeeResignationBAL>, IEmployeeResignationBAL {
        
        public EmployeeResignationBALClient() {
        }
        
        public EmployeeResignationBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public EmployeeResignationBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EmployeeResignationBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EmployeeResignationBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadData(Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Employee[] emplst, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadData(cycle, period, query, emplst, reportUtil, accesstoken);
        }
    }
}
namespace Lorrerex.eSolution.ePayroll.EmployeeCostCentreService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class EmployeeCostCentreBALClient : System.ServiceModel.ClientBase<IEmployeeCostCentreBAL>, IEmployeeCostCentreBAL {
        
        public EmployeeCostCentreBALClient() {
        }
        
        public EmployeeCostCentreBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public EmployeeCostCentreBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EmployeeCostCentreBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EmployeeCostCentreBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int DeleteByEmpNoAndPeriod(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.DeleteByEmpNoAndPeriod(empcost, accesstoken);
        }
        
        public int Insert(bool bIsAllocate, Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[] empcostlist, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Insert(bIsAllocate, empcostlist, accesstoken);
        }
        
        public System.Data.DataSet LoadByEmpNoAndPeriod(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadByEmpNoAndPeriod(empcost, accesstoken);
        }
        
        public System.Data.DataSet LoadCostCentreByFilter(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCostCentreByFilter(empcost, accesstoken);
        }
        
        public void GenerateCostCentre(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre empcost, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.GenerateCostCentre(empcost, accesstoken);
        }
        
        public System.Data.DataSet LoadAllCostCtr(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.LoadAllCostCtr(accessToken);
        }
    }
}
namespace Lorrerex.eSolution.ePayroll.EmployeeCostCentreBonusSpecialService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class EmployeeCostCentreBonusSpecialBALClient : System.ServiceModel.ClientBase<IEmployeeCostCentreBonusSpecialBAL>, IEmployeeCostCentreBonusSpecialBAL {
        
        public EmployeeCostCentreBonusSpecialBALClient() {
        }
        
        public EmployeeCostCentreBonusSpecialBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public EmployeeCostCentreBonusSpecialBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EmployeeCostCentreBonusSpecialBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EmployeeCostCentreBonusSpecialBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int DeleteByEmpNoAndPeriod(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentreBonusSpecial empcost, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.DeleteByEmpNoAndPeriod(empcost, accesstoken);
        }
        
        public int Insert(bool bIsAllocate, Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentreBonusSpecial[] empcostlist, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Insert(bIsAllocate, empcostlist, accesstoken);
        }
        
        public System.Data.DataSet LoadByEmpNoAndPeriod(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentreBonusSpecial empcost, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadByEmpNoAndPeriod(empcost, accesstoken);
        }
        
        public System.Data.DataSet LoadCostCentreByFilter(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentreBonusSpecial empcost, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCostCentreByFilter(empcost, accesstoken);
        }
        
        public void GenerateCostCentre(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentreBonusSpecial empcost, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.GenerateCostCentre(empcost, accesstoken);
        }
        
        public System.Data.DataSet LoadAllCostCtr(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.LoadAllCostCtr(accessToken);
        }
    }
}
namespace Lorrerex.eSolution.ePayroll.CycleService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CycleBALClient : System.ServiceModel.ClientBase<ICycleBAL>, ICycleBAL {
        
        public CycleBALClient() {
        }
        
        public CycleBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CycleBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CycleBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CycleBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Cycle> Load(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Load(accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Cycle> LoadforBank(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadforBank(accesstoken);
        }
    }
}
namespace Lorrerex.eSolution.ePayroll.CpfService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CpfBALClient : System.ServiceModel.ClientBase<ICpfBAL>, ICpfBAL {
        
        public CpfBALClient() {
        }
        
        public CpfBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CpfBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CpfBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CpfBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadCPFReturn(Lorrerex.eSolution.ePayroll.BO.CpfPayment cpfpayment, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCPFReturn(cpfpayment, query, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Cpf> LoadCpfByYear(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cpf cpf, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCpfByYear(period, cpf, accesstoken);
        }
        
        public void Update(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cpf cpf, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Update(period, cpf, accesstoken);
        }
    }
}
namespace Lorrerex.eSolution.ePayroll.CountryService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CountryBALClient : System.ServiceModel.ClientBase<ICountryBAL>, ICountryBAL {
        
        public CountryBALClient() {
        }
        
        public CountryBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CountryBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CountryBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CountryBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadCodeandName(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCodeandName(accesstoken);
        }
        
        public bool ContainStatutoryCode(Lorrerex.eSolution.ePayroll.BO.Country country, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ContainStatutoryCode(country, accesstoken);
        }
        
        public bool ContainStatutory(Lorrerex.eSolution.ePayroll.BO.Country country, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ContainStatutory(country, accesstoken);
        }
    }
}
namespace Lorrerex.eSolution.ePayroll.CompanyService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CompanyBALClient : System.ServiceModel.ClientBase<ICompanyBAL>, ICompanyBAL {
        
        public CompanyBALClient() {
        }
        
        public CompanyBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CompanyBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CompanyBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CompanyBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Company> LoadCode(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCode(accesstoken);
        }
        
        public void LoadSingleCompanyandAddress(ref Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadSingleCompanyandAddress(ref company, accesstoken);
        }
        
        public bool CodeExists(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.CodeExists(company, accesstoken);
        }
        
        public bool NameSameCodeDifferentExists(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.NameSameCodeDifferentExists(company, accesstoken);
        }
        
        public bool NameExists(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.NameExists(company, accesstoken);
        }
        
        public void Insert(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Insert(company, accesstoken);
        }
        
        public void Update(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Update(company, accesstoken);
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Delete(company, accesstoken);
        }
        
        public bool ContainsEmployee(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ContainsEmployee(company, accesstoken);
        }
        
        public System.Data.DataSet LoadCodeandNamebyCountryCodeWithoutNone(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCodeandNamebyCountryCodeWithoutNone(company, accesstoken);
        }
        
        public System.Data.DataSet LoadCodeandNamebyQuery(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCodeandNamebyQuery(query, accesstoken);
        }
        
        public System.Data.DataSet InitializeReportPagebyCompany(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.InitializeReportPagebyCompany(company, query, accesstoken);
        }
        
        public string LoadNamebyCode(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadNamebyCode(company, accesstoken);
        }
        
        public string LoadRegistrationNumberbyCode(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadRegistrationNumberbyCode(company, accesstoken);
        }
        
        public System.Data.DataSet LoadCodeandName(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCodeandName(accesstoken);
        }
        
        public System.Data.DataSet LoadCompanyCodeAndNameByCountryAndProfileCode(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCompanyCodeAndNameByCountryAndProfileCode(profile, accesstoken);
        }
        
        public System.Data.DataSet LoadNameandWebsitebyEmployeeCode(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadNameandWebsitebyEmployeeCode(employee, accesstoken);
        }
        
        public System.Data.DataSet LoadNameandAddress123andPostalCodebyCompanyandAddressType(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadNameandAddress123andPostalCodebyCompanyandAddressType(company, accesstoken);
        }
        
        public void LoadCompanyDefaultSetting(ref Lorrerex.eSolution.ePayroll.BO.SystemSetting sysObj, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadCompanyDefaultSetting(ref sysObj, company, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> LoadDisticntCompanyCodeFromEmployeeByQuery(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDisticntCompanyCodeFromEmployeeByQuery(query, accesstoken);
        }
        
        public void LoadAddress1AndAddress2AndEmailandPhoneNumber(ref Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadAddress1AndAddress2AndEmailandPhoneNumber(ref company, accesstoken);
        }
        
        public void InsertDefaultINDOStatutory(Lorrerex.eSolution.ePayroll.BO.Cfund obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.InsertDefaultINDOStatutory(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CompaniesEntity> GetAll(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetAll(accessTokenDB);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CompaniesEntity> GetByCompanyCode(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetByCompanyCode(accessTokenDB, param);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CompaniesEntity> GetCompanyCodeAndNameJoinEmp(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetCompanyCodeAndNameJoinEmp(accessTokenDB);
        }
        
        public void DeleteCompanyLogo(string CompanyCode, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteCompanyLogo(CompanyCode, accesstoken);
        }
        
        public System.Data.DataSet dsLoadCode(Lorrerex.eSolution.ePayroll.BO.Profile obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.dsLoadCode(obj, accesstoken);
        }

        public System.Data.DataSet LoadAllCompany(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken)
        {
            return base.Channel.LoadAllCompany(accessToken);
        }
    }


}

namespace Lorrerex.eSolution.ePayroll.CompanyMiscParameterService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CompanyMiscParameterBALClient : System.ServiceModel.ClientBase<ICompanyMiscParameterBAL>, ICompanyMiscParameterBAL {
        
        public CompanyMiscParameterBALClient() {
        }
        
        public CompanyMiscParameterBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CompanyMiscParameterBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CompanyMiscParameterBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CompanyMiscParameterBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void LoadMiscDataByProflieCode(ref Lorrerex.eSolution.ePayroll.BO.SystemSetting systemsetting, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadMiscDataByProflieCode(ref systemsetting, accesstoken);
        }
        
        public System.Data.DataSet LoadDatabyProfileCode(Lorrerex.eSolution.ePayroll.BO.Profile proflie, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDatabyProfileCode(proflie, accesstoken);
        }
        
        public void UpdateCompanyMiscSetupAll(Lorrerex.eSolution.ePayroll.BO.SystemSetting systemobj, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayparaShift> lstshift, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayparaOverTime> lstpayparaOT, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayparaDayRate> lstDayRate, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayparaRestDay> lstrestday, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayparaRestDaySg> lstrestDaySg, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayparaNpl> lstLv, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateCompanyMiscSetupAll(systemobj, lstshift, lstpayparaOT, lstDayRate, lstrestday, lstrestDaySg, lstLv, accesstoken);
        }
        
        public void UpdateCompanyMiscSetupAll_My(Lorrerex.eSolution.ePayroll.BO.SystemSetting systemobj, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayparaShift> lstshift, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayparaOverTime> lstpayparaOT, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayparaDayRate> lstDayRate, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PayparaRestDay> lstrestday, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateCompanyMiscSetupAll_My(systemobj, lstshift, lstpayparaOT, lstDayRate, lstrestday, accesstoken);
        }
        
        public void UpdateOTCeilingMY(Lorrerex.eSolution.ePayroll.BO.SystemSetting obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateOTCeilingMY(obj, accesstoken);
        }
        
        public void UpdateRDCeilingMY(Lorrerex.eSolution.ePayroll.BO.SystemSetting obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateRDCeilingMY(obj, accesstoken);
        }
    }
}
namespace Lorrerex.eSolution.ePayroll.CompanyCountryService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CompanyCountryBALClient : System.ServiceModel.ClientBase<ICompanyCountryBAL>, ICompanyCountryBAL {
        
        public CompanyCountryBALClient() {
        }
        
        public CompanyCountryBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CompanyCountryBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CompanyCountryBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CompanyCountryBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadUniqueCountry(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadUniqueCountry(accesstoken);
        }
        
        public System.Data.DataSet LoadCodeandNamebyProfileCodeandCountryCode(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCodeandNamebyProfileCodeandCountryCode(profile, accesstoken);
        }
    }
}
namespace Lorrerex.eSolution.ePayroll.CompanyCountryLockService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CompanyCountryLockBALClient : System.ServiceModel.ClientBase<ICompanyCountryLockBAL>, ICompanyCountryLockBAL {
        
        public CompanyCountryLockBALClient() {
        }
        
        public CompanyCountryLockBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CompanyCountryLockBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CompanyCountryLockBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CompanyCountryLockBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadbyCompanyandCountryandYearandQuery(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock companycountrylock, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadbyCompanyandCountryandYearandQuery(companycountrylock, query, accesstoken);
        }
        
        public void UpdateLockByCompanyandCountryandPeriod(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[] companycountrylocklist, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateLockByCompanyandCountryandPeriod(companycountrylocklist, accesstoken);
        }
        
        public System.Data.DataSet LoadLockEmployeeByPeriodAndCycle(Lorrerex.eSolution.ePayroll.BO.EmployeeSearchParam obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadLockEmployeeByPeriodAndCycle(obj, accesstoken);
        }
        
        public void UpdateLockByID(Lorrerex.eSolution.ePayroll.BO.UpdateIsLock[] list, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            base.Channel.UpdateLockByID(list, accesstoken);
        }
    }
}
namespace Lorrerex.eSolution.ePayroll.CompanyBankService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CompanyBankBALClient : System.ServiceModel.ClientBase<ICompanyBankBAL>, ICompanyBankBAL {
        
        public CompanyBankBALClient() {
        }
        
        public CompanyBankBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CompanyBankBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CompanyBankBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CompanyBankBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadbyCompanyandCountry(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadbyCompanyandCountry(company, accesstoken);
        }
        
        public void Insert(Lorrerex.eSolution.ePayroll.BO.CompanyBank companybank, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Insert(companybank, accesstoken);
        }
        
        public void Update(Lorrerex.eSolution.ePayroll.BO.CompanyBank companybank, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Update(companybank, accesstoken);
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.CompanyBank companybank, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Delete(companybank, accesstoken);
        }
        
        public void LoadSingle(ref Lorrerex.eSolution.ePayroll.BO.CompanyBank companybank, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadSingle(ref companybank, accesstoken);
        }
        
        public bool LoadSinglebyCompanyCodeandCountry(ref Lorrerex.eSolution.ePayroll.BO.CompanyBank companybank, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.LoadSinglebyCompanyCodeandCountry(ref companybank, accessToken);
        }
    }
}
