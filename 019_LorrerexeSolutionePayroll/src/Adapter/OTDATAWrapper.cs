/*
 * Wraps an OTDATA row from the Adapters namespace, or flags a subtotal row carrying SubtotalHours
 * and EmployeeNo.
 */
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class OTDATAWrapper
    {
        public bool IsSubtotalRow { get; set; }
        public OTDATA Data { get; set; }
        public decimal SubtotalHours { get; set; }
        public string EmployeeNo { get; set; }
    }
}
