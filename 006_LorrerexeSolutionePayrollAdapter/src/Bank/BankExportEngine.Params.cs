using Lorrerex.eSolution.ePayroll.BankExport.Controllers;

namespace Lorrerex.eSolution.ePayroll.Adapters.Bank
{
    /// <summary>
    /// The parameters a bank export runs with: the user's choices (StaticParams) and the values
    /// worked out while the file is written (EngineParams).
    /// </summary>
    public partial class BankExportEngine
    {
        protected StaticParams _staticParams;
        protected EngineParams _engineParams;

        public BankExportEngine()
        {
            _engineParams = new EngineParams();
        }

        public BankExportEngine(StaticParams staticParams, EngineParams engineParams)
        {
            _staticParams = staticParams;
            _engineParams = engineParams;
        }
    }
}
