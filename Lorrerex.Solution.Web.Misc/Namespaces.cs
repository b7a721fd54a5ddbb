// Namespaces of Lorrerex.Solution.Web.Misc that the code names in using lines but takes no type from.
// A namespace only exists in an assembly through a type, hence one internal marker in each.
namespace Lorrerex.Solution.Web.Misc { internal static class NamespaceMarker { } }
