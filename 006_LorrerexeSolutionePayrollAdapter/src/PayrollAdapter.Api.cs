namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollAdapter
    {
        // The steps of the pay history JSON (019 PayrollAdapterApi.GenerateJsonData), which ApiPayHistory logs.
        public string ErrorLog = "";
    }
}
