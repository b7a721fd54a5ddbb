// Namespaces of the web layer's utility libraries that the code names in using lines but takes no type
// from. A namespace only exists in an assembly through a type, hence one internal marker in each.
namespace Lorrerex.WebCommon { internal static class NamespaceMarker { } }
namespace Lorrerex.WebMobileUtil { internal static class NamespaceMarker { } }
namespace Lorrerex.WebUtility { internal static class NamespaceMarker { } }
namespace Lorrerex.Webutil { internal static class NamespaceMarker { } }
