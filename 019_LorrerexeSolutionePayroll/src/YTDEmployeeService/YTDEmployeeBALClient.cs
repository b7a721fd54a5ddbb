using System.CodeDom.Compiler;
using System.Data;
using System.Diagnostics;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.YTDEmployeeService
{
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class YTDEmployeeBALClient : System.ServiceModel.ClientBase<IYTDEmployeeBAL>, IYTDEmployeeBAL
    {

        public YTDEmployeeBALClient()
        {
        }

        public YTDEmployeeBALClient(string endpointConfigurationName)
                : base(endpointConfigurationName)
        {
        }

        public YTDEmployeeBALClient(string endpointConfigurationName, string remoteAddress)
                : base(endpointConfigurationName, remoteAddress)
        {
        }

        public YTDEmployeeBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress)
                : base(endpointConfigurationName, remoteAddress)
        {
        }

        public YTDEmployeeBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
                : base(binding, remoteAddress)
        {
        }

        public System.Data.DataSet LoadCPFMaxExcessReport(Period PeriodObj, AccessToken AccessObj)
        {
            return base.Channel.LoadCPFMaxExcessReport(PeriodObj, AccessObj);
        }
    }
}
