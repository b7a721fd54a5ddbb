namespace Lorrerex.eSolution.ePayroll.StatutoryCodeService {
    using System.Collections.Generic;
    using System.Data;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class StatutoryCodeBALClient : System.ServiceModel.ClientBase<IStatutoryCodeBAL>, IStatutoryCodeBAL {
        
        public StatutoryCodeBALClient() {
        }
        
        public StatutoryCodeBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public StatutoryCodeBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public StatutoryCodeBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public StatutoryCodeBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadbyCountry(Lorrerex.eSolution.ePayroll.BO.Country country, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadbyCountry(country, accesstoken);
        }
        
        public void LoadSingle(ref Lorrerex.eSolution.ePayroll.BO.StatutoryCode statutorycode, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadSingle(ref statutorycode, accesstoken);
        }
        
        public bool CodeExists(Lorrerex.eSolution.ePayroll.BO.StatutoryCode statutorycode, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.CodeExists(statutorycode, accesstoken);
        }
        
        public void Insert(Lorrerex.eSolution.ePayroll.BO.StatutoryCode statutorycode, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Insert(statutorycode, accesstoken);
        }
        
        public void Update(Lorrerex.eSolution.ePayroll.BO.StatutoryCode statutorycode, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Update(statutorycode, accesstoken);
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.StatutoryCode statutorycode, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Delete(statutorycode, accesstoken);
        }
        
        public System.Data.DataSet LoadCodeandDescriptionbyCodesandCountries(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.StatutoryCode> statutorycodes, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCodeandDescriptionbyCodesandCountries(statutorycodes, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Category> LoadAllTransValueByCountry(Lorrerex.eSolution.ePayroll.BO.Country country, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllTransValueByCountry(country, query, accesstoken);
        }
    }
}
