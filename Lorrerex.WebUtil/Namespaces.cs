// Namespaces of Lorrerex.WebUtil that the code names in using lines but takes no type from.
// A namespace only exists in an assembly through a type, hence one internal marker in each.
namespace Lorrerex.WebUtil.ZED { internal static class NamespaceMarker { } }
namespace Lorrerex.WebUtil.APS { internal static class NamespaceMarker { } }
namespace Lorrerex.WebUtil.Display { internal static class NamespaceMarker { } }
namespace Lorrerex.WebUtil.Controls { internal static class NamespaceMarker { } }
namespace Lorrerex.WebUtil.Log { internal static class NamespaceMarker { } }
namespace Lorrerex.WebUtil.WebFunction { internal static class NamespaceMarker { } }
namespace Lorrerex.WebUtil.Crystal { internal static class NamespaceMarker { } }
namespace Lorrerex.WebUtil.Web.UI.WebControls { internal static class NamespaceMarker { } }
namespace Lorrerex.WebUtil.DatePicker { internal static class NamespaceMarker { } }
namespace Lorrerex.WebUtil.UI { internal static class NamespaceMarker { } }
namespace Lorrerex.WebUtil.UtilClass { internal static class NamespaceMarker { } }
namespace Lorrerex.WebUtil.DataGridUtil { internal static class NamespaceMarker { } }
