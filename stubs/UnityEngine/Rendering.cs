// Stand-in for the Unity engine's Camera, Renderer, SkinnedMeshRenderer, Collider, BoxCollider (UnityEngine): no drawing, plain maths.
using System;

namespace UnityEngine
{
    /// <summary>A perspective camera with plain viewport/world maths over Screen's size.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public int cullingMask = -1;
        float aspect { get { return (float)Screen.width / Screen.height; } }

        // Half extents of the view at distance dist.
        void Extents(float dist, out float hx, out float hy)
        {
            hy = dist * (float)Math.Tan(fieldOfView * Math.PI / 360);
            hx = hy * aspect;
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            Extents(c.z, out var hx, out var hy);
            if (hx == 0 || hy == 0) return new Vector3(0.5f, 0.5f, c.z);
            return new Vector3(0.5f + c.x / hx / 2, 0.5f + c.y / hy / 2, c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Extents(v.z, out var hx, out var hy);
            var c = new Vector3((v.x - 0.5f) * 2 * hx, (v.y - 0.5f) * 2 * hy, v.z);
            return transform.rotation * c + transform.position;
        }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }
    public class SkinnedMeshRenderer : Renderer { }

    public class Collider : Component { }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }
}
