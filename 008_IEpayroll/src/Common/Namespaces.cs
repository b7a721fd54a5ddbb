// Namespaces the IEpayroll files name only in using lines, with nothing used from them.
// A namespace only exists in an assembly through a type, hence one internal marker.
namespace IEpayroll.SearchDB { internal static class NamespaceMarker { } }
