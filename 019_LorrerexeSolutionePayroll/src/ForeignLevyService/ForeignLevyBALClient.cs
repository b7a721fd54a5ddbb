namespace Lorrerex.eSolution.ePayroll.ForeignLevyService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ForeignLevyBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.ForeignLevyService.IForeignLevyBAL>, Lorrerex.eSolution.ePayroll.ForeignLevyService.IForeignLevyBAL {
        
        public ForeignLevyBALClient() {
        }
        
        public ForeignLevyBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ForeignLevyBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ForeignLevyBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ForeignLevyBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.FundLevy> LoadAllLevyByYearAndClass(Lorrerex.eSolution.ePayroll.BO.FundLevy obj, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Search search, Lorrerex.eSolution.ePayroll.BO.RowRange rowrange, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllLevyByYearAndClass(obj, period, search, rowrange, accesstoken);
        }
        
        public int SearchCount(Lorrerex.eSolution.ePayroll.BO.FundLevy obj, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Search search, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.SearchCount(obj, period, search, accesstoken);
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.FundLevy obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Delete(obj, accesstoken);
        }
        
        public void Insert(Lorrerex.eSolution.ePayroll.BO.FundLevy obj, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Insert(obj, period, accesstoken);
        }
        
        public void Update(Lorrerex.eSolution.ePayroll.BO.FundLevy obj, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Update(obj, period, accesstoken);
        }
    }
}
