// Stand-in for Lean Touch (Lean.Touch): our files only import the namespace and use none of its types,
// so it holds no public type.
namespace Lean.Touch
{
    internal static class NamespaceMarker { }
}
