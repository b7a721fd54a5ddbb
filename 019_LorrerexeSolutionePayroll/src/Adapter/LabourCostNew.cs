using System;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// The labour costing report's selection: the employees and departments (each a list joined by
    /// "','") and the date range of the time sheets. Written from its callers (LabourCostingReport,
    /// LabourCostNewAdapter).
    /// </summary>
    public class LabourCostNew
    {
        public string Empcode { get; set; }
        public string Department { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
    }
}
