// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Component (a part of a
// GameObject, with the Unity 4 shortcut properties) and UnityEngine.Behaviour (a component that can be enabled).
namespace UnityEngine
{
    /// <summary>
    /// Component forwards name, tag, the shortcut properties, searches and messages to its
    /// GameObject in go; with no GameObject, searches give null or empty arrays and name falls back
    /// to the component's own. The tag setter takes any string here, where Unity throws for a tag
    /// that is not defined.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return (object)go == null ? null : go.transform; } }

        public override string name
        {
            get { return (object)go == null ? base.name : go.name; }
            set { if ((object)go == null) base.name = value; else go.name = value; }
        }

        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string tag) { return go.tag == tag; }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public T GetComponent<T>() { return (object)go == null ? default(T) : go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return (object)go == null ? new T[0] : go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return (object)go == null ? default(T) : go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return (object)go == null ? new T[0] : go.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            if ((object)go != null) go.SendMessage(methodName, options);
        }

        // The object and all its children (active ones only).
        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            if ((object)go == null) return;
            bool received = false;
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                received |= EngineLoop.SendMessage(t.gameObject, methodName, null, false, false);
            if (!received && options != SendMessageOptions.DontRequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
    }

    public class Behaviour : Component
    {
        internal bool enabled_ = true;
        internal bool awoken, live, started;

        public bool enabled
        {
            get { return enabled_; }
            set
            {
                if (enabled_ == value) return;
                enabled_ = value;
                if (destroyed || (object)go == null || !awoken || !go.activeInHierarchy) return;
                if (value) EngineLoop.Enable(this); else EngineLoop.Disable(this);
            }
        }
    }
}
