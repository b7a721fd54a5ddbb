using IEpayroll.Interfaces;

namespace IEpayroll.Models
{
    /// <summary>
    /// Base class for Report model (table or view)
    /// </summary>
    class ReportModel 
    {
    }
}
