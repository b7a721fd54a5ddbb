// Namespaces of Lorrerex.Solution.Web.Base that the code names in using lines but takes no type from.
// A namespace only exists in an assembly through a type, hence one internal marker in each.
namespace Lorrerex.Solution.Web.Base.Functions { internal static class NamespaceMarker { } }
namespace Lorrerex.Solution.Web.Controls { internal static class NamespaceMarker { } }
namespace Lorrerex.Solution.Web.Utility { internal static class NamespaceMarker { } }
