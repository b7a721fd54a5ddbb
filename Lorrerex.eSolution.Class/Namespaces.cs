// Namespaces of Lorrerex.eSolution.Class that the code names in using lines but takes no type from.
// A namespace only exists in an assembly through a type, hence one internal marker in each.
namespace Lorrerex.eSolution.Class.Account { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.Adapter { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.BO { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.BO.Payroll { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.Common { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.Constants { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.DAL { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.DatabaseAdapter { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.Employee { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.Epayroll.WebDataClass { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.ExcelReader { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.HumanResource.BusinessLogic { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.Interface { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.Misc { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.Part { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.Payroll { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.Payroll.BusinessLogic { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.PayrollCore.Misc { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.PayrollCore.SalCalc { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.WCAEnforcement { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Class.ePayroll.Iras.Report { internal static class NamespaceMarker { } }

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// Named by a "using static" line (005 GLBAL.PayElementsClaim); nothing of it is used.
    /// </summary>
    public static class QueryBuilder { }
}
