// Namespaces of Lorrerex.Data that the code names in using lines but takes no type from.
// A namespace only exists in an assembly through a type, hence one internal marker in each.
namespace Lorrerex.Data.DbUtilities { internal static class NamespaceMarker { } }
