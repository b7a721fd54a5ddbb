// Namespaces of Lorrerex.DataUtil that the code names in using lines but takes no type from.
// A namespace only exists in an assembly through a type, hence one internal marker in each.
namespace Lorrerex.DataUtil.Stateless { internal static class NamespaceMarker { } }
namespace Lorrerex.DataUtil.FlexCel { internal static class NamespaceMarker { } }
namespace Lorrerex.DataUtil.PrivilegeHelper.PageHelper { internal static class NamespaceMarker { } }
namespace Lorrerex.DataUtil.Dot { internal static class NamespaceMarker { } }
