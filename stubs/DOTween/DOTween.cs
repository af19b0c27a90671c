// Stand-in for DOTween (DG.Tweening): our files only import the namespace and use none of its types,
// so it holds no public type.
namespace DG.Tweening
{
    internal static class NamespaceMarker { }
}
