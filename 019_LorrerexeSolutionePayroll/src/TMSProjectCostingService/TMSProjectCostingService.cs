namespace Lorrerex.eSolution.ePayroll.TMSProjectCostingService
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Data;
    using Lorrerex.eSolution.ePayroll.BO;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContractAttribute(WrapperName = "GenerateProjectCostingReport", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class GenerateProjectCostingReportRequest
    {

        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public Lorrerex.eSolution.ePayroll.BO.Period period;

        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public System.Collections.Generic.Dictionary<string, object> param;

        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken;

        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 3)]
        public string companyName;

        public GenerateProjectCostingReportRequest()
        {
        }

        public GenerateProjectCostingReportRequest(Lorrerex.eSolution.ePayroll.BO.Period period, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, string companyName)
        {
            this.period = period;
            this.param = param;
            this.accesstoken = accesstoken;
            this.companyName = companyName;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContractAttribute(WrapperName = "GenerateProjectCostingReportResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class GenerateProjectCostingReportResponse
    {

        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public System.Data.DataSet GenerateProjectCostingReportResult;

        [MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string companyName;

        public GenerateProjectCostingReportResponse()
        {
        }

        public GenerateProjectCostingReportResponse(System.Data.DataSet GenerateProjectCostingReportResult, string companyName)
        {
            this.GenerateProjectCostingReportResult = GenerateProjectCostingReportResult;
            this.companyName = companyName;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class TMSProjectCostingBALClient : System.ServiceModel.ClientBase<ITMSProjectCostingBAL>, ITMSProjectCostingBAL
    {
        public TMSProjectCostingBALClient()
        {
        }

        public TMSProjectCostingBALClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public TMSProjectCostingBALClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public TMSProjectCostingBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public TMSProjectCostingBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GenerateProjectCostingReportResponse ITMSProjectCostingBAL.GenerateProjectCostingReport(GenerateProjectCostingReportRequest request)
        {
            return base.Channel.GenerateProjectCostingReport(request);
        }

        public System.Data.DataSet GenerateProjectCostingReport(Lorrerex.eSolution.ePayroll.BO.Period period, System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, ref string companyName)
        {
            GenerateProjectCostingReportRequest inValue = new GenerateProjectCostingReportRequest();
            inValue.period = period;
            inValue.param = param;
            inValue.accesstoken = accesstoken;
            inValue.companyName = companyName;
            GenerateProjectCostingReportResponse retVal = ((ITMSProjectCostingBAL)(this)).GenerateProjectCostingReport(inValue);
            companyName = retVal.companyName;
            return retVal.GenerateProjectCostingReportResult;
        }

        public System.Threading.Tasks.Task<GenerateProjectCostingReportResponse> GenerateProjectCostingReportAsync(GenerateProjectCostingReportRequest request)
        {
            return base.Channel.GenerateProjectCostingReportAsync(request);
        }

        public System.Data.DataSet GetLogSystemByPeriod(string period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.GetLogSystemByPeriod(period, accesstoken);
        }

        public System.Threading.Tasks.Task<System.Data.DataSet> GetLogSystemByPeriodAsync(string period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.GetLogSystemByPeriodAsync(period, accesstoken);
        }
    }
}
