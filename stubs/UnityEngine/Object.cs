// Stand-in for the Unity engine's Object base class (UnityEngine.Object): names, Instantiate, Destroy, Find, fake null.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        string objName = "";
        public virtual string name { get { return objName; } set { objName = value ?? ""; } }

        public override bool Equals(object other) { return other == null ? destroyed : ReferenceEquals(this, other); }
        public override int GetHashCode() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            return IsNull(a) && IsNull(b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original); }

        /// <summary>Destroyed at the end of the current frame (or after t seconds of game time).</summary>
        public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) FrameDriver.QueueDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object target) { /* a single scene: nothing is unloaded */ }

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object { return (T)FindAll(typeof(T), includeInactive).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object { return FindAll(typeof(T), includeInactive).Cast<T>().ToArray(); }

        static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (var go in FrameDriver.SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                // Asking for Object itself makes this yield only the GameObjects and skip their
                // components, whereas Unity's FindObjectsOfType for Object also returns the
                // components.
                if (type.IsAssignableFrom(typeof(GameObject))) { yield return go; continue; }
                foreach (var c in go.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }
    }

}
