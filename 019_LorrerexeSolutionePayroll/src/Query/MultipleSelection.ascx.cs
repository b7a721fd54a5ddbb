using System;

namespace Lorrerex.eSolution.ePayroll.UserControls
{
    /// <summary>
    /// The multiple-selection control whose chosen values the report writer's financial period reads
    /// (ReportWriterIndexNew.GetFinancialPeriod): the values, comma-separated, as sValue.
    /// </summary>
    public class MultipleSelection : System.Web.UI.UserControl
    {
        public string sValue { get; set; } = string.Empty;
    }
}
