namespace Lorrerex.eSolution.ePayroll.PageFieldDefaultService
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Data;
    using Lorrerex.eSolution.ePayroll.BO;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PageFieldDefaultBALClient : System.ServiceModel.ClientBase<PageFieldDefaultService.IPageFieldDefaultBAL>, PageFieldDefaultService.IPageFieldDefaultBAL
    {
        public PageFieldDefaultBALClient()
        {
        }

        public PageFieldDefaultBALClient(string endpointConfigurationName) :
            base(endpointConfigurationName)
        {
        }

        public PageFieldDefaultBALClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public PageFieldDefaultBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public PageFieldDefaultBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }


        public System.Data.DataSet LoadByEmployeeAndPage(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, string PAGE)
        {
            return base.Channel.LoadByEmployeeAndPage(accesstoken, PAGE);
        }

        public System.Threading.Tasks.Task<System.Data.DataSet> LoadByEmployeeAndPageAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, string PAGE)
        {
            return base.Channel.LoadByEmployeeAndPageAsync(accesstoken, PAGE);
        }


        public void SavePageFieldDefault(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, string PAGE, string JSON_FIELD_VALUE)
        {
            base.Channel.SavePageFieldDefault(accesstoken, PAGE, JSON_FIELD_VALUE);
        }

        public System.Threading.Tasks.Task SavePageFieldDefaultAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, string PAGE, string JSON_FIELD_VALUE)
        {
            return base.Channel.SavePageFieldDefaultAsync(accesstoken, PAGE, JSON_FIELD_VALUE);
        }
    }
}
