// Stand-in for SimpleJSON (SimpleJSON): our files only import the namespace and use none of its types,
// so it holds no public type.
namespace SimpleJSON
{
    internal static class NamespaceMarker { }
}
