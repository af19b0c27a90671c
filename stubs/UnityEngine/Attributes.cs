// Stand-in for the Unity engine's inspector attributes (UnityEngine) that our files use: markers only.
using System;

namespace UnityEngine
{
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
}
