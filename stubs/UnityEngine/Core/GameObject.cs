// Stand-in for Unity's GameObject: components, active state, tags/layers, messages and Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeFlag = true, persistent, isPrefab, templateActive, dying;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            tr = new Transform { go = this };
            components.Add(tr);
            EngineLoop.objects.Add(this);
        }

        internal GameObject Check()
        {
            if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            return this;
        }

        public Transform transform => Check().tr;
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag and FindGameObjectsWithTag take one
        /// too, while Unity rejects a tag that is not defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => !destroyed && activeFlag && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
        public bool CompareTag(string tag) => Check().tag == tag;

        public void SetActive(bool value)
        {
            if (Check().activeFlag == value) return;
            activeFlag = value;
            EngineLoop.SyncTree(this);
        }
        public void SetActiveRecursively(bool state)
        {
            foreach (var g in Tree()) g.activeFlag = state;
            EngineLoop.SyncTree(this);
        }

        // This object and all descendants, depth first.
        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var child in tr.children.ToArray())
                foreach (var g in child.go.Tree()) yield return g;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => Check().components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Check().Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = Check().tr; t != null; t = t.parentT)
                if (t.go.activeInHierarchy && t.go.GetComponent(typeof(T)) is T found) return found;
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = AddRaw(type);
            EngineLoop.Sync(c);
            return c;
        }
        // Creates and attaches a component (and its [RequireComponent]s) without lifecycle calls.
        internal Component AddRaw(Type type)
        {
            Check();
            if (type == typeof(Transform)) return tr;
            if (type == typeof(RectTransform)) return tr as RectTransform ?? Transform.MakeRect(this);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            EngineLoop.comps.Add(c);
            return c;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var c in components.ToArray())
                    if (!c.destroyed && EngineLoop.CallMessage(c, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        static IEnumerable<GameObject> Live => EngineLoop.objects.Where(g => g.activeInHierarchy);
        /// <summary>
        /// Only whole names are compared here, while Unity's Find also accepts a path with '/'
        /// separators.
        /// </summary>
        public static GameObject Find(string name) => Live.FirstOrDefault(g => g.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Live.Where(g => g.tag == tag).ToArray();
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
