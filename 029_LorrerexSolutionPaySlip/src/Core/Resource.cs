/*
 * Holds PaySlip constants: the module namespace and the flow type stamped on query-based role
 * items.
 */
using Lorrerex.Solution.Shared;

namespace Lorrerex.Solution.PaySlip.Core
{
    public class Resource : Shared.Resource
    {
        public const string ModuleNameSpace = "Lorrerex.Solution.PaySlip";

        public Resource()
        {
        }

        public struct FlowType
        {
            public const string PaySlip = "payslip";
        }
    }
}
