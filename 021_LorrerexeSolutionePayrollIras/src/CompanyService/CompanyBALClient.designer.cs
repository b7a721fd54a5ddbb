namespace Lorrerex.eSolution.ePayroll.Iras.CompanyService {
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class CompanyBALClient : System.ServiceModel.ClientBase<ICompanyBAL>, ICompanyBAL {
        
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
        
        public Lorrerex.eSolution.ePayroll.BO.Company[] LoadCode(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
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
        
        public Lorrerex.eSolution.ePayroll.BO.Code[] LoadDisticntCompanyCodeFromEmployeeByQuery(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDisticntCompanyCodeFromEmployeeByQuery(query, accesstoken);
        }
        
        public void LoadAddress1AndAddress2AndEmailandPhoneNumber(ref Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadAddress1AndAddress2AndEmailandPhoneNumber(ref company, accesstoken);
        }
        
        public void InsertDefaultINDOStatutory(Lorrerex.eSolution.ePayroll.BO.Cfund obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.InsertDefaultINDOStatutory(obj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.CompaniesEntity[] GetAll(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetAll(accessTokenDB);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.CompaniesEntity[] GetByCompanyCode(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetByCompanyCode(accessTokenDB, param);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.CompaniesEntity[] GetCompanyCodeAndNameJoinEmp(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetCompanyCodeAndNameJoinEmp(accessTokenDB);
        }
        
        public void DeleteCompanyLogo(string CompanyCode, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteCompanyLogo(CompanyCode, accesstoken);
        }
        
        public System.Data.DataSet dsLoadCode(Lorrerex.eSolution.ePayroll.BO.Profile obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.dsLoadCode(obj, accesstoken);
        }
    }
}
