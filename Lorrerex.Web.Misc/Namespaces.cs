// Namespaces of Lorrerex.Web.Misc (and of the web layer's other Lorrerex.Web libraries) that the code
// names in using lines but takes no type from. A namespace only exists in an assembly through a type,
// hence one internal marker in each.
namespace Lorrerex.Web.Controls { internal static class NamespaceMarker { } }
namespace Lorrerex.Web.Controls.AjaxTab { internal static class NamespaceMarker { } }
namespace Lorrerex.Web.ExceptionHandling { internal static class NamespaceMarker { } }
namespace Lorrerex.Web.Misc.CSV { internal static class NamespaceMarker { } }
namespace Lorrerex.Web.Misc.Excel { internal static class NamespaceMarker { } }
namespace Lorrerex.Web.Misc.PDF { internal static class NamespaceMarker { } }
namespace Lorrerex.Web.Misc.Smtp { internal static class NamespaceMarker { } }
namespace Lorrerex.Web.Misc.Utility { internal static class NamespaceMarker { } }
namespace Lorrerex.Web.UI { internal static class NamespaceMarker { } }
namespace Lorrerex.Web.UI.HtmlControl { internal static class NamespaceMarker { } }
namespace Lorrerex.Web.UI.WebControls.ModalDialog { internal static class NamespaceMarker { } }
namespace Lorrerex.Web.Util { internal static class NamespaceMarker { } }
