// Stand-in for the Unity engine's uGUI namespace (UnityEngine.UI): our files import it and use nothing from it.
namespace UnityEngine.UI
{
    internal static class NamespaceMarker { }
}
