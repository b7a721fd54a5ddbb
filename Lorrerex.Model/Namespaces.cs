// Namespaces of Lorrerex.Model that the code names in using lines but takes no type from.
// A namespace only exists in an assembly through a type, hence one internal marker in each.
namespace Lorrerex.Model.PaySlip.Params { internal static class NamespaceMarker { } }
