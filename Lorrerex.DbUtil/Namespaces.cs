// Namespaces of Lorrerex.DbUtil that the code names in using lines but takes no type from.
// A namespace only exists in an assembly through a type, hence one internal marker in each.
namespace Lorrerex.DbUtil.Utility { internal static class NamespaceMarker { } }
namespace Lorrerex.DbUtil.Dal.Mssql { internal static class NamespaceMarker { } }
namespace Lorrerex.DbUtil.Constants { internal static class NamespaceMarker { } }
namespace Lorrerex.DbUtil.BH { internal static class NamespaceMarker { } }
namespace Lorrerex.DbUtil.DBService { internal static class NamespaceMarker { } }
namespace Lorrerex.DbUtil.Interface { internal static class NamespaceMarker { } }
namespace Lorrerex.DbUtil.DataAccess { internal static class NamespaceMarker { } }
namespace Lorrerex.DbUtil.Common { internal static class NamespaceMarker { } }
namespace Lorrerex.DbUtil.Client { internal static class NamespaceMarker { } }
namespace Lorrerex.DbUtil.DbClient { internal static class NamespaceMarker { } }
namespace Lorrerex.DbUtil.Util { internal static class NamespaceMarker { } }
namespace Lorrerex.DBUtil { internal static class NamespaceMarker { } }
