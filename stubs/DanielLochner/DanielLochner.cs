// Stand-in for Daniel Lochner's assets (DanielLochner.Assets): our files only import the namespace and use none of its types,
// so it holds no public type.
namespace DanielLochner.Assets
{
    internal static class NamespaceMarker { }
}
