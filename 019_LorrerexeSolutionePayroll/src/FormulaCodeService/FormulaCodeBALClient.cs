namespace Lorrerex.eSolution.ePayroll.FormulaCodeService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class FormulaCodeBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.FormulaCodeService.IFormulaCodeBAL>, Lorrerex.eSolution.ePayroll.FormulaCodeService.IFormulaCodeBAL {
        
        public FormulaCodeBALClient() {
        }
        
        public FormulaCodeBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public FormulaCodeBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FormulaCodeBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FormulaCodeBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadFormulaCode(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadFormulaCode(accesstoken);
        }
        
        public int Update(Lorrerex.eSolution.ePayroll.BO.FormulaCode formulacode, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Update(formulacode, accesstoken);
        }
    }
}
