// Namespaces of Lorrerex.Shared that the code names in using lines but takes no type from.
// A namespace only exists in an assembly through a type, hence one internal marker in each.
namespace Lorrerex.Shared { internal static class NamespaceMarker { } }
namespace Lorrerex.Shared.Items { internal static class NamespaceMarker { } }
namespace Lorrerex.Shared.Infos { internal static class NamespaceMarker { } }
namespace Lorrerex.Shared.Entities { internal static class NamespaceMarker { } }
namespace Lorrerex.Shared.Adapters { internal static class NamespaceMarker { } }
