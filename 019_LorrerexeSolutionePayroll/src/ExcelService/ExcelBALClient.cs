namespace Lorrerex.eSolution.ePayroll.ExcelService
{
    using System.CodeDom.Compiler;
    using System.Data;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class ExcelBALClient : ClientBase<IExcelBAL>, IExcelBAL
    {
        public ExcelBALClient()
        {
        }
        public ExcelBALClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public ExcelBALClient(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public ExcelBALClient(string endpointConfigurationName, EndpointAddress remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public ExcelBALClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public string ConvertToXls(string preparedstring, string filepath)
        {
            return base.Channel.ConvertToXls(preparedstring, filepath);
        }

        public string preparetable(DataTable dt, string workbookname)
        {
            return base.Channel.preparetable(dt, workbookname);
        }
    }
}
