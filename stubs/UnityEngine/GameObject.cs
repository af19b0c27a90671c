// Stand-in for the Unity engine's GameObject (UnityEngine), written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true; // false for prefab assets (no lifecycle, not found)
        bool activeSelfFlag = true;

        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.Attach(this);
            components.Add(t);
            FrameDriver.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get { var p = transform.parent; return activeSelfFlag && !destroyed && (p == null || p.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            FrameDriver.Sync(this);
        }
        internal void SetActiveQuiet(bool value) { activeSelfFlag = value; }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.Attach(this);
            components.Add(c);
            FrameDriver.ComponentsChanged();
            FrameDriver.SyncComponent(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default; }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Descendants(includeInactive).SelectMany(g => g.components.Where(c => !c.destroyed)).OfType<T>().ToArray(); }
        /// <summary>The first T on this object or an active parent.</summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c) return c;
            return default;
        }

        // This object and its descendants, depth first (inactive branches skipped unless asked).
        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.Descendants(includeInactive)) yield return g;
        }

        /// <summary>Calls the public or private method on every MonoBehaviour of this object (0 or 1 argument).</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed) found |= FrameDriver.CallMessage(mb, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }
        /// <summary>Finds an active scene object by name, or by path "A/B" ("/A/B": A must be a root).</summary>
        public static GameObject Find(string name) { return FrameDriver.FindPath(name, false); }
    }
}
