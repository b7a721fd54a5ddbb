// Namespaces of Lorrerex.Solution.Shared that the code names in using lines but takes no type from.
// A namespace only exists in an assembly through a type, hence one internal marker in each.
namespace Lorrerex.Solution.Shared.Controllers { internal static class NamespaceMarker { } }
