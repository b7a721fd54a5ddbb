namespace Lorrerex.eSolution.ePayroll.IncomeTaxIndoService {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class IncomeTaxIndoBALClient : System.ServiceModel.ClientBase<IIncomeTaxIndoBAL>, IIncomeTaxIndoBAL {
        
        public IncomeTaxIndoBALClient() {
        }
        
        public IncomeTaxIndoBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public IncomeTaxIndoBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IncomeTaxIndoBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IncomeTaxIndoBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Lorrerex.eSolution.ePayroll.BO.Linkobject SSPReport(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.SSPReport(obj, conntoken);
        }
        
        public System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.BO.Linkobject> SSPReportAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.SSPReportAsync(obj, conntoken);
        }
        
        public bool Insert1721_A2(Lorrerex.eSolution.ePayroll.BO.BenefitAmt obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.Insert1721_A2(obj, conntoken);
        }
        
        public System.Threading.Tasks.Task<bool> Insert1721_A2Async(Lorrerex.eSolution.ePayroll.BO.BenefitAmt obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.Insert1721_A2Async(obj, conntoken);
        }
        
        public System.Data.DataSet LoadDaftarBuktiReport(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.LoadDaftarBuktiReport(obj, conntoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadDaftarBuktiReportAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.LoadDaftarBuktiReportAsync(obj, conntoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup> LoadGrossWageandIncobyandQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.LoadGrossWageandIncobyandQueryandPeriod(obj, conntoken);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeGroup>> LoadGrossWageandIncobyandQueryandPeriodAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.LoadGrossWageandIncobyandQueryandPeriodAsync(obj, conntoken);
        }
        
        public System.Collections.Generic.List<object> LoadTransValuebyCompanyandStatutoryCode(Lorrerex.eSolution.ePayroll.BO.Linkobject linkObj, Lorrerex.eSolution.ePayroll.BO.LinkToken linkToken) {
            return base.Channel.LoadTransValuebyCompanyandStatutoryCode(linkObj, linkToken);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<object>> LoadTransValuebyCompanyandStatutoryCodeAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject linkObj, Lorrerex.eSolution.ePayroll.BO.LinkToken linkToken) {
            return base.Channel.LoadTransValuebyCompanyandStatutoryCodeAsync(linkObj, linkToken);
        }
        
        public string LoadNamebyCode(Lorrerex.eSolution.ePayroll.BO.Linkobject linkObj, Lorrerex.eSolution.ePayroll.BO.LinkToken linkToken) {
            return base.Channel.LoadNamebyCode(linkObj, linkToken);
        }
        
        public System.Threading.Tasks.Task<string> LoadNamebyCodeAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject linkObj, Lorrerex.eSolution.ePayroll.BO.LinkToken linkToken) {
            return base.Channel.LoadNamebyCodeAsync(linkObj, linkToken);
        }
        
        public System.Collections.Generic.List<object> LoadAddress1AndAddress2AndEmailandPhoneNumber(Lorrerex.eSolution.ePayroll.BO.Linkobject linkObj, Lorrerex.eSolution.ePayroll.BO.LinkToken linkToken) {
            return base.Channel.LoadAddress1AndAddress2AndEmailandPhoneNumber(linkObj, linkToken);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<object>> LoadAddress1AndAddress2AndEmailandPhoneNumberAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject linkObj, Lorrerex.eSolution.ePayroll.BO.LinkToken linkToken) {
            return base.Channel.LoadAddress1AndAddress2AndEmailandPhoneNumberAsync(linkObj, linkToken);
        }
        
        public System.Data.DataSet Load1721_I(Lorrerex.eSolution.ePayroll.BO.Linkobject linkObj, Lorrerex.eSolution.ePayroll.BO.LinkToken linkToken) {
            return base.Channel.Load1721_I(linkObj, linkToken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> Load1721_IAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject linkObj, Lorrerex.eSolution.ePayroll.BO.LinkToken linkToken) {
            return base.Channel.Load1721_IAsync(linkObj, linkToken);
        }
        
        public System.Data.DataSet Load1721_II(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.Load1721_II(obj, conntoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> Load1721_IIAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.Load1721_IIAsync(obj, conntoken);
        }
        
        public System.Data.DataSet Load1721_A1(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.Load1721_A1(obj, conntoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> Load1721_A1Async(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.Load1721_A1Async(obj, conntoken);
        }
        
        public System.Data.DataSet Load1721_A1_Tordalio(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.Load1721_A1_Tordalio(obj, conntoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> Load1721_A1_TordalioAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.Load1721_A1_TordalioAsync(obj, conntoken);
        }
        
        public bool Insert1721_A1(Lorrerex.eSolution.ePayroll.BO.BenefitAmt obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.Insert1721_A1(obj, conntoken);
        }
        
        public System.Threading.Tasks.Task<bool> Insert1721_A1Async(Lorrerex.eSolution.ePayroll.BO.BenefitAmt obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.Insert1721_A1Async(obj, conntoken);
        }
        
        public System.Data.DataSet LoadCompany_Selection(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.LoadCompany_Selection(obj, conntoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadCompany_SelectionAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.LoadCompany_SelectionAsync(obj, conntoken);
        }
        
        public System.Data.DataSet LoadPemotong_Detail(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.LoadPemotong_Detail(obj, conntoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadPemotong_DetailAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.LoadPemotong_DetailAsync(obj, conntoken);
        }
        
        public System.Data.DataSet LoadTemp1721_A2(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken token) {
            return base.Channel.LoadTemp1721_A2(obj, token);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadTemp1721_A2Async(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken token) {
            return base.Channel.LoadTemp1721_A2Async(obj, token);
        }
        
        public System.Data.DataSet Load1721_A2(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken token) {
            return base.Channel.Load1721_A2(obj, token);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> Load1721_A2Async(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken token) {
            return base.Channel.Load1721_A2Async(obj, token);
        }
        
        public System.Data.DataSet Load1721_T(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.Load1721_T(obj, conntoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> Load1721_TAsync(Lorrerex.eSolution.ePayroll.BO.Linkobject obj, Lorrerex.eSolution.ePayroll.BO.LinkToken conntoken) {
            return base.Channel.Load1721_TAsync(obj, conntoken);
        }
    }
}
