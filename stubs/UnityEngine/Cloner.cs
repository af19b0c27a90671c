// Part of the Unity engine stand-in's Object.Instantiate (UnityEngine): copies an object tree with its components and field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies a GameObject tree: every component gets a new instance of its type whose fields take the original's values.
    /// References to objects inside the copied tree are remapped to their copies; arrays, lists and the project's own
    /// plain classes are copied deeply; delegates and framework collections (dictionaries...) keep the new instance's own.
    /// </summary>
    internal static class Cloner
    {
        static readonly object Keep = new object();

        internal static Object Instantiate(Object original)
        {
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            var root = CloneTree(srcGo, map, pairs);
            foreach (var (src, dst) in pairs) CopyFields(src, dst, src.GetType(), map, 0);
            root.name = srcGo.name + "(Clone)";
            FrameDriver.ComponentsChanged();
            FrameDriver.Sync(root);
            return original is Component c ? (Object)map[c] : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { layer = src.layer };
            go.SetActiveQuiet(src.activeSelf);
            map[src] = go;
            var st = src.transform; var dt = go.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            map[st] = dt;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledQuiet(b.enabled);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in st.children)
            {
                if (child.gameObject.destroyed) continue;
                var cc = CloneTree(child.gameObject, map, pairs).transform;
                cc.parentT = dt; dt.children.Add(cc);
            }
            return go;
        }

        static bool Stop(Type t) { return t == null || t == typeof(object) || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object); }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            for (var bt = type; !Stop(bt); bt = bt.BaseType)
                foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    // Every non-readonly instance field is copied, private and unserialized ones
                    // too, unlike Unity's Instantiate, which copies only serialized fields and
                    // leaves the rest at their defaults.
                    var v = Copy(f.GetValue(src), map, depth);
                    if (v != Keep) f.SetValue(dst, v);
                }
        }

        static bool Framework(Type t)
        {
            var n = t.Assembly.GetName().Name;
            return t.Assembly == typeof(object).Assembly || n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("Newtonsoft") || n == "netstandard";
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate) return Keep;
            // A plain object reached again gives its first copy, so shared references stay shared
            // here; Unity's serializer copies a plain class anew at each reference unless it is
            // marked SerializeReference.
            if (map.TryGetValue(v, out var seen)) return seen;
            if (depth > 10) return v;
            if (t.IsArray)
            {
                var arr = (Array)v; var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = copy;
                for (int i = 0; i < arr.Length; i++) { var e = Copy(arr.GetValue(i), map, depth + 1); copy.SetValue(e == Keep ? arr.GetValue(i) : e, i); }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t); map[v] = list;
                foreach (var item in (IList)v) { var e = Copy(item, map, depth + 1); list.Add(e == Keep ? item : e); }
                return list;
            }
            if (Framework(t) || t.IsAbstract) return Keep;
            // Any project class is copied whether or not it is marked Serializable, unlike Unity,
            // which skips fields of classes without that mark.
            object obj;
            try { obj = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t); }
            catch (Exception) { return v; }
            map[v] = obj;
            CopyFields(v, obj, t, map, depth + 1);
            return obj;
        }
    }
}
