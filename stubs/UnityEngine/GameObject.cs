// Stand-in for the Unity engine's GameObject: components, activation, tags, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool selfActive = true, kept, prefabRoot;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a plain Transform to
            // objects outside a UI.
            transform = new RectTransform { go = this };
            comps.Add(transform);
            EngineHost.Register(this);
            foreach (var t in components) AddComponent(t);
        }

        public GameObject gameObject => this;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => selfActive && !destroyed && (transform.parentT == null || transform.parentT.go.activeInHierarchy);
        [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }
        internal bool isPrefab => prefabRoot || (transform.parentT != null && transform.parentT.go.isPrefab);

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            EngineHost.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Cloner.FillNulls(c);
            if (c is Behaviour b) EngineHost.Refresh(b);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c));
        public Component GetComponent(string type) => comps.FirstOrDefault(c => c.GetType().Name == type);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => comps.Where(type.IsInstanceOfType).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(type, includeInactive, list);
            return list.ToArray();
        }
        void Collect(Type type, bool inactive, List<Component> list)
        {
            if (!inactive && !activeInHierarchy) return;
            list.AddRange(comps.Where(type.IsInstanceOfType));
            foreach (var t in transform.children.ToArray()) t.go.Collect(type, inactive, list);
        }

        /// <summary>
        /// A method name that no live MonoBehaviour defines is silently ignored here, while Unity's
        /// default of requiring a receiver logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    var m = EngineHost.FindMethod(b.GetType(), methodName, 1) ?? EngineHost.FindMethod(b.GetType(), methodName, 0);
                    if (m != null) EngineHost.Invoke(b, m, m.GetParameters().Length == 1 ? new[] { value } : new object[0]);
                }
        }

        static IEnumerable<GameObject> Findable() => EngineHost.LiveObjects().Where(g => g.activeInHierarchy);
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var g in Findable())
            {
                var t = g.transform;
                int i = parts.Length - 1;
                for (; i >= 0 && t != null && t.go.name == parts[i]; i--) t = t.parentT;
                if (i < 0 && (!rooted || t == null)) return g;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that no active object carries gives null here even when it is not a defined tag,
        /// where Unity throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Findable().FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Findable().Where(g => g.tag == tag).ToArray();
    }
}
