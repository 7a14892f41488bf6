// Stand-in for the Unity engine's Object: destroyed objects equal null; Destroy, Instantiate (deep copy), serialization rules.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;
        public virtual string name { get => objName; set => objName = value; }
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";
        /// <summary>
        /// Objects that are neither GameObjects nor components are cloned through this
        /// member-by-member copy, so a cloned asset shares its lists, arrays and other
        /// reference-type fields with the original, unlike Unity, which gives the clone independent
        /// copies of its serialized data.
        /// </summary>
        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null) return (object)b == null || b.destroyed;
            if ((object)b == null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        public static void Destroy(Object obj, float t = 0f) => EngineHost.ScheduleDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
        /// <summary>
        /// Any GameObject, or a component's GameObject, is marked kept here with no check that it
        /// is a root, unlike Unity, where DontDestroyOnLoad only works on root GameObjects and
        /// warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.kept = true;
        }
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, true);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false);
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Cloner.Clone(original, parent, worldPositionStays);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays);
    }

    // What the engine's serializer keeps: which fields, never-null filling and deep copies for Instantiate.
    internal static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var r)) return r;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                    && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)
                                || (t.Namespace ?? "").StartsWith("UnityEngine", StringComparison.Ordinal)))
                            list.Add(f);
                return fieldCache[type] = list.ToArray();
            }
        }

        static bool IsPlainSerializable(Type t) => t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t) && (t.Attributes & TypeAttributes.Serializable) != 0
            && !t.IsGenericType && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal) && t != typeof(string);

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // Gives null string/array/List/serializable-class fields a value, as the engine's serializer does.
        internal static void FillNulls(object obj, int depth = 0)
        {
            if (obj == null || depth > 6) return;
            foreach (var f in Fields(obj.GetType()))
            {
                if (f.GetValue(obj) != null) continue;
                var t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (IsList(t) || (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract)) v = Activator.CreateInstance(t);
                else if (IsPlainSerializable(t)) { v = New(t); FillNulls(v, depth + 1); }
                if (v != null) f.SetValue(obj, v);
            }
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            // Structs come back as they are, so a list or array held inside a struct field stays
            // shared between original and clone, unlike Unity's Instantiate, which gives the clone
            // its own copies.
            if (t.IsValueType || v is string) return v;
            if (depth > 8) return Skip;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Unskip(Copy(a.GetValue(i), map, depth + 1)), i);
                return r;
            }
            if (IsList(t))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) r.Add(Unskip(Copy(e, map, depth + 1)));
                return r;
            }
            if (v is UnityEventBase ev) return ev.CopyRebound(map);
            if (!IsPlainSerializable(t)) return Skip;
            var n = New(t);
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        static object Unskip(object v) => v == Skip ? null : v;

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            foreach (var f in Fields(src.GetType()))
            {
                var v = Copy(f.GetValue(src), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var c = original.ShallowCopy();
                c.destroyed = false;
                c.name = original.name + "(Clone)";
                return c;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var root = CopyTree(srcGo, map, pairs);
            root.name = srcGo.name + "(Clone)";
            foreach (var (s, d) in pairs) CopyFields(s, d, map);
            foreach (var (s, d) in pairs) FillNulls(d);
            if (parent == null || worldStays) root.transform.localPosition = srcGo.transform.position;
            if (parent != null) root.transform.Attach(parent, worldStays);
            EngineHost.Refresh(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var d = new GameObject(s.name) { tag = s.tag, layer = s.layer };
            d.selfActive = s.selfActive;
            map[s] = d;
            map[s.transform] = d.transform;
            d.transform.CopyFrom(s.transform);
            foreach (var c in s.comps)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = d;
                if (c is Behaviour b) ((Behaviour)n).isEnabled = b.isEnabled;
                d.comps.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in s.transform.children)
            {
                var cd = CopyTree(child.gameObject, map, pairs);
                cd.transform.parentT = d.transform;
                d.transform.children.Add(cd.transform);
            }
            return d;
        }
    }
}
