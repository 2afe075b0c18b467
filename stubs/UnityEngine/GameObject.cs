// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.GameObject: its components,
// activation, tag and layer, messages, the Unity 4 shortcut properties and the scene searches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A GameObject registers itself in EngineLoop.objects when made and attaches its Transform as
    /// its first component; Attach also enters each MonoBehaviour in EngineLoop.behaviours, and
    /// activation changes go through EngineLoop. The searches walk the Transform parent and child
    /// links and skip objects not active in the hierarchy.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        readonly Transform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            Attach(_transform);
            EngineLoop.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour m) EngineLoop.behaviours.Add(m);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        /// <summary>
        /// Any string is taken here, where Unity throws for a tag that is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) { return this.tag == tag; }

        public bool activeSelf { get { return activeSelf_; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; (object)t != null; t = t.parent_)
                    if (!t.gameObject.activeSelf_) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value || destroyed) return;
            bool was = activeInHierarchy;
            activeSelf_ = value;
            if (was != activeInHierarchy) EngineLoop.HierarchyChanged(this, !was);
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components) if (c is T t) found.Add(t);
            return found.ToArray();
        }

        // Unity: only components on active objects count; self first, then depth first.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in _transform.children.ToArray())
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components) if (c is T t) found.Add(t);
            foreach (Transform child in go._transform.children) Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; (object)t != null; t = t.parent_)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform) || !typeof(Component).IsAssignableFrom(componentType))
                throw new ArgumentException("AddComponent: " + componentType + " cannot be added");
            // [RequireComponent(typeof(X))]: read by its constructor arguments.
            foreach (var a in componentType.GetCustomAttributesData())
                if (a.AttributeType.Name == "RequireComponent")
                    foreach (var arg in a.ConstructorArguments)
                        if (arg.Value is Type req && typeof(Component).IsAssignableFrom(req) && !req.IsAbstract && !HasComponent(req))
                            AddComponent(req);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (c is Behaviour b && activeInHierarchy) EngineLoop.Activate(b);
            return c;
        }

        bool HasComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return true;
            return false;
        }

        public void SendMessage(string methodName) { EngineLoop.SendMessage(this, methodName, null, false, true); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            EngineLoop.SendMessage(this, methodName, value, true, options != SendMessageOptions.DontRequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            EngineLoop.SendMessage(this, methodName, null, false, options != SendMessageOptions.DontRequireReceiver);
        }

        // Name, or a path "a/b" from an object named a (a root one when it starts with '/'); active objects only.
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool rooted = name.StartsWith("/");
            string path = rooted ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (go.destroyed || go.name != first || !go.activeInHierarchy) continue;
                if (rooted && (object)go.transform.parent_ != null) continue;
                if (slash < 0) return go;
                Transform t = go.transform.Find(path.Substring(slash + 1));
                if ((object)t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// For a tag that is not defined this gives an empty array, and FindWithTag null, where
        /// Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject go in EngineLoop.objects.ToArray())
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy) found.Add(go);
            return found.ToArray();
        }

        /// <summary>
        /// Unity also gives the new object a mesh, a renderer and a collider of the primitive's
        /// shape; here it is an empty object named after the type.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }
    }
}
