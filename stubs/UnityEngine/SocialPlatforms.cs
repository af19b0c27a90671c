// Stand-in for the Unity engine's social platform API namespace (UnityEngine.SocialPlatforms): our files import it and use nothing from it.
namespace UnityEngine.SocialPlatforms
{
    internal static class NamespaceMarker { }
}
