// Stand-in for the Nightingale utilities (Nightingale.Utils): our files only import the namespace and use none of its types,
// so it holds no public type.
namespace Nightingale.Utils
{
    internal static class NamespaceMarker { }
}
