// Namespaces that the BO files (and the parts above) name in using lines but take no type from.
// A namespace only exists in an assembly through a type, hence one internal marker in each.
namespace Lorrerex.eSolution.ePayroll.Class { internal static class NamespaceMarker { } }
namespace Lorrerex.eSolution.Common { internal static class NamespaceMarker { } }
namespace Lorrerex.Function { internal static class NamespaceMarker { } }
namespace Lorrerex.velteRia.ePayroll.BO { internal static class NamespaceMarker { } }
