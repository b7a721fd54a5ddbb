namespace Lorrerex.eSolution.ePayroll.BankSubmissionService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class BankSubmissionBALClient : System.ServiceModel.ClientBase<IBankSubmissionBAL>, IBankSubmissionBAL {
        
        public BankSubmissionBALClient() {
        }
        
        public BankSubmissionBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public BankSubmissionBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public BankSubmissionBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public BankSubmissionBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Text.StringBuilder Generate(System.Collections.Generic.Dictionary<string, object> param, object[] objList, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.Generate(param, objList, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task<System.Text.StringBuilder> GenerateAsync(System.Collections.Generic.Dictionary<string, object> param, object[] objList, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GenerateAsync(param, objList, accessTokenDB);
        }
        
        public System.Data.DataTable Get_CompaniesBanks_By_CompanyCode(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.Get_CompaniesBanks_By_CompanyCode(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataTable> Get_CompaniesBanks_By_CompanyCodeAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.Get_CompaniesBanks_By_CompanyCodeAsync(param, accessTokenDB);
        }
        
        public System.Data.DataTable Get_OUT_D_H(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.Get_OUT_D_H(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataTable> Get_OUT_D_HAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.Get_OUT_D_HAsync(param, accessTokenDB);
        }
        
        public System.Data.DataTable GetZakatAllowance(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetZakatAllowance(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataTable> GetZakatAllowanceAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetZakatAllowanceAsync(param, accessTokenDB);
        }
        
        public System.Text.StringBuilder GetFormulaCode(System.Collections.Generic.Dictionary<string, object> param, System.Data.DataTable dt, System.Text.StringBuilder sb) {
            return base.Channel.GetFormulaCode(param, dt, sb);
        }
        
        public System.Threading.Tasks.Task<System.Text.StringBuilder> GetFormulaCodeAsync(System.Collections.Generic.Dictionary<string, object> param, System.Data.DataTable dt, System.Text.StringBuilder sb) {
            return base.Channel.GetFormulaCodeAsync(param, dt, sb);
        }
        
        public System.Data.DataTable Get_OUTDSK_IBG_H(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.Get_OUTDSK_IBG_H(param, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataTable> Get_OUTDSK_IBG_HAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.Get_OUTDSK_IBG_HAsync(param, accessTokenDB);
        }
        
        public void Update_OUTDSK_IBG_D(System.Collections.Generic.Dictionary<string, object> columns, System.Collections.Generic.Dictionary<string, object> conditions, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.Update_OUTDSK_IBG_D(columns, conditions, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task Update_OUTDSK_IBG_DAsync(System.Collections.Generic.Dictionary<string, object> columns, System.Collections.Generic.Dictionary<string, object> conditions, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.Update_OUTDSK_IBG_DAsync(columns, conditions, accessTokenDB);
        }
        
        public System.Data.DataSet Get_OUTDSK_IBG_D(System.Collections.Generic.Dictionary<string, object> columns, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.Get_OUTDSK_IBG_D(columns, accessToken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> Get_OUTDSK_IBG_DAsync(System.Collections.Generic.Dictionary<string, object> columns, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.Get_OUTDSK_IBG_DAsync(columns, accessToken);
        }
    }
}
