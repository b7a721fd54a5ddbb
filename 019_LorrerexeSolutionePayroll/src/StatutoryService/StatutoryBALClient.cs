namespace Lorrerex.eSolution.ePayroll.StatutoryService {
    using System.Collections.Generic;
    using System.Data;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class StatutoryBALClient : System.ServiceModel.ClientBase<IStatutoryBAL>, IStatutoryBAL {
        
        public StatutoryBALClient() {
        }
        
        public StatutoryBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public StatutoryBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public StatutoryBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public StatutoryBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void CheckCompanyAndUpdateStatutory(Lorrerex.eSolution.ePayroll.BO.Country country, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.CheckCompanyAndUpdateStatutory(country, accesstoken);
        }
        
        public void LoadbyCompany(ref Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadbyCompany(ref company, accesstoken);
        }
        
        public void LoadTransValuebyCompanyandStatutoryCode(ref Lorrerex.eSolution.ePayroll.BO.Statutory statutory, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadTransValuebyCompanyandStatutoryCode(ref statutory, accesstoken);
        }
        
        public void UpdateTransValuebyCompanyandStatutoryCodeandCountry(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateTransValuebyCompanyandStatutoryCodeandCountry(company, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Cfund> LoadAllIncomeTax(Lorrerex.eSolution.ePayroll.BO.Cfund fund, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllIncomeTax(fund, accesstoken);
        }
        
        public void InsertIncomeTax(Lorrerex.eSolution.ePayroll.BO.Cfund fund, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.InsertIncomeTax(fund, accesstoken);
        }
        
        public void UpdateIncomeTax(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Cfund> lstfund, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateIncomeTax(lstfund, accesstoken);
        }
        
        public void DeleteIncomeTax(Lorrerex.eSolution.ePayroll.BO.Cfund fund, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteIncomeTax(fund, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Statutory> LoadListddlAge(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.LoadListddlAge(accesstoken, param);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Statutory> LoadListddlAgeByClassName(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, System.Collections.Generic.Dictionary<string, object> param, string CLASSNAME) {
            return base.Channel.LoadListddlAgeByClassName(accesstoken, param, CLASSNAME);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Statutory> LoadEPF(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, string AGERANGE, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.LoadEPF(accesstoken, AGERANGE, param);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Statutory> LoadEPFByClassName(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, string AGERANGE, System.Collections.Generic.Dictionary<string, object> param, string CLASSNAME) {
            return base.Channel.LoadEPFByClassName(accesstoken, AGERANGE, param, CLASSNAME);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Statutory> LoadSDF(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, string PERIOD) {
            return base.Channel.LoadSDF(accesstoken, PERIOD);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Statutory> LoadPAYPARA1(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadPAYPARA1(accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Statutory> LoadSocso(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadSocso(accesstoken);
        }
        
        public void Update(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Statutory> listobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, string tablename, string PERIOD) {
            base.Channel.Update(listobj, accesstoken, tablename, PERIOD);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.StatutoryEntity_for_ddl> Statutory_Select_for_ddl(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstokendb, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.Statutory_Select_for_ddl(accesstokendb, param);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.StatutoryEntity_for_ddl> GetByTransType(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstokendb, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.GetByTransType(accesstokendb, param);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.StatutoryEntity_for_ddl> Statutory_Select_for_ddl_ALL(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstokendb, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.Statutory_Select_for_ddl_ALL(accesstokendb, param);
        }
        
        public DataTable Statutory_Get_Various_Fields(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstokendb) {
            return base.Channel.Statutory_Get_Various_Fields(accesstokendb);
        }
        
        public DataTable Statutory_Get_Various_Fields_By_Param(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstokendb, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.Statutory_Get_Various_Fields_By_Param(accesstokendb, param);
        }
        
        public System.Data.DataSet LoadEis(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEis(accesstoken);
        }
        
        public System.Data.DataSet LoadPcb(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, System.Collections.Generic.Dictionary<string, object> param) {
            return base.Channel.LoadPcb(accesstoken, param);
        }
        
        public System.Data.DataSet LoadIncomeTax2024(string Year, string InCateGory, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadIncomeTax2024(Year, InCateGory, accesstoken);
        }
    }
}
