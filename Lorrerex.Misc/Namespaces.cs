// Namespaces of Lorrerex.Misc that the code names in using lines but takes no type from.
// A namespace only exists in an assembly through a type, hence one internal marker in each.
namespace Lorrerex.Misc.Attributes { internal static class NamespaceMarker { } }
namespace Lorrerex.Misc.Systems { internal static class NamespaceMarker { } }
namespace Lorrerex.Misc.Util { internal static class NamespaceMarker { } }
namespace Lorrerex.Misc.AppSetting { internal static class NamespaceMarker { } }
namespace Lorrerex.Misc.Web { internal static class NamespaceMarker { } }
namespace Lorrerex.Misc.Xpression { internal static class NamespaceMarker { } }
namespace Lorrerex.Misc.Api { internal static class NamespaceMarker { } }
namespace Lorrerex.Misc.Utility.ePayroll { internal static class NamespaceMarker { } }
namespace Lorrerex.Misc.Collections { internal static class NamespaceMarker { } }
namespace Lorrerex.Misc.StringConstant { internal static class NamespaceMarker { } }
namespace Lorrerex.Misc.Data { internal static class NamespaceMarker { } }
