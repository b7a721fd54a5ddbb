namespace Lorrerex.eSolution.ePayroll.Bank
{
    public partial class Default
    {
        // The bank control report's output (Default.4: PDF or Excel).
        public enum ReportFormat { Excel = 1, PDF }
    }
}
