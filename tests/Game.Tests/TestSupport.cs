// Test helpers: a fresh process-wide state for each test, objects built as a scene would hold them,
// serialized fields set by name, and clicks sent the way GuiController sends them.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    /// <summary>
    /// Base of every game test. xUnit builds a new instance for each test, so the constructor
    /// resets the process-wide state the game keeps in statics and PlayerPrefs. Dispose resets the
    /// engine loop again and deletes the test's folder. The assembly attribute runs tests one at a
    /// time, since this state is shared by all of them.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// A folder of its own for each test, named with a new GUID, so files written by one test
        /// are not seen by another.
        /// </summary>
        protected readonly string DataPath;

        protected GameTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            // StoreTests finds its store.json under DataPath, the folder this variable names.
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", DataPath);
            EngineLoop.Reset();
            PlayerPrefs.DeleteAll();
            // Clearing the singleton makes the next Configuration.Instance build a fresh object
            // from the emptied prefs.
            SetStatic(typeof(Configuration), "g_instance", null);
            Configuration.OnLanguageChanged = null;
            Market.Store.Current = null;
            SetStatic(typeof(BxLib.BxAds.BxAds), "instance", null);
            // Reset so a volume change made in one test does not carry into the next.
            AudioListener.volume = 1f;
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            // Only IOException is swallowed, so a folder that cannot be deleted is left behind;
            // any other exception still fails the test.
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }

        /// <summary>Makes an object as a scene holds it: components added and their fields set before Awake runs.</summary>
        protected static GameObject Make(string name, params Type[] components)
        {
            return Make(name, null, components);
        }

        /// <summary>
        /// The object stays inactive while components are added and setFields runs, and is
        /// activated only at the end. Awake therefore sees the fields already set, and the object
        /// returned is active.
        /// </summary>
        protected static GameObject Make(string name, Action<GameObject> setFields, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            foreach (Type t in components)
                SceneDefaults(go.AddComponent(t));
            if (setFields != null)
                setFields(go);
            go.SetActive(true);
            return go;
        }

        /// <summary>A prefab: kept under an inactive holder, so it gets no messages until it is instantiated.</summary>
        protected static GameObject Prefab(string name, Action<GameObject> setFields, params Type[] components)
        {
            // The holder is never activated, so the prefab never wakes. The prefab itself stays
            // active, so copies instantiated from it start active.
            GameObject holder = new GameObject("prefabs");
            holder.SetActive(false);
            GameObject go = new GameObject(name);
            go.transform.parent = holder.transform;
            foreach (Type t in components)
                SceneDefaults(go.AddComponent(t));
            if (setFields != null)
                setFields(go);
            return go;
        }

        /// <summary>
        /// Unlike Make, the child is not deactivated. On an active parent its components wake as
        /// they are added, so fields set afterwards come after Awake. Under an inactive parent, as
        /// inside a setFields callback, they wait for the parent.
        /// </summary>
        protected static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            foreach (Type t in components)
                SceneDefaults(go.AddComponent(t));
            return go;
        }

        /// <summary>A scene never holds null in a serialized field of the game's: arrays and lists are empty, strings "" and serializable classes made.</summary>
        public static T SceneDefaults<T>(T component) where T : class
        {
            // Walks the component's type and its base types while they belong to the game's
            // assembly, so engine base classes are left alone.
            for (Type t = component.GetType(); t != null && t.Assembly == typeof(Game).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only fields the engine would serialize are filled: public or marked
                    // SerializeField, not NonSerialized, and still null. A value already set is
                    // kept.
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (!serialized || f.IsNotSerialized || f.GetValue(component) != null)
                        continue;
                    // A string becomes "", an array one of length 0 and a List<> an empty list. A
                    // serializable non-engine class with a parameterless constructor gets a new
                    // instance, filled recursively. Engine object references and any other type
                    // stay null.
                    Type ft = f.FieldType;
                    if (ft == typeof(string))
                        f.SetValue(component, "");
                    else if (ft.IsArray)
                        f.SetValue(component, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                        f.SetValue(component, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(component, SceneDefaults(Activator.CreateInstance(ft)));
                }
            }
            return component;
        }

        /// <summary>
        /// Set, Get and SetStatic all find the field by name through Field, so private fields
        /// declared on a base class are reached as well.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            Field(target.GetType(), field).SetValue(target, value);
        }

        public static T Get<T>(object target, string field)
        {
            return (T)Field(target.GetType(), field).GetValue(target);
        }

        public static void SetStatic(Type type, string field, object value)
        {
            Field(type, field).SetValue(null, value);
        }

        /// <summary>
        /// Invokes the first method with this name and argument count, searching the most derived
        /// type first. Argument types are not compared, and when none matches it throws
        /// MissingMethodException.
        /// </summary>
        public static T Call<T>(object target, string method, params object[] args)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == method && m.GetParameters().Length == args.Length)
                        return (T)m.Invoke(target, args);
            }
            throw new MissingMethodException(target.GetType().Name, method);
        }

        /// <summary>
        /// Checks fields declared on each type up the base chain, instance or static, public or
        /// not. If none is found, it throws MissingFieldException naming the starting type.
        /// </summary>
        private static FieldInfo Field(Type type, string field)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                    return f;
            }
            throw new MissingFieldException(type.Name, field);
        }

        /// <summary>Sends a touch on the collider named <paramref name="button"/> to a screen, as GuiController does.</summary>
        protected static void Click(Component listener, string button, GameObject buttonObject = null)
        {
            // Both fields are assigned before the struct is passed, as the language requires for a
            // local struct.
            PointerEventArgs pointer;
            pointer.position = Vector2.zero;
            pointer.gameObject = buttonObject;
            // The message name is the button name plus OnClick, e.g. AcceptPopupButton gives
            // AcceptPopupButtonOnClick. With DontRequireReceiver, a screen without that method
            // ignores the click.
            listener.gameObject.SendMessage(button + "OnClick", pointer, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>A MultilanguageTextMesh's settings as the scene holds them: one for each language (en, es, pt, ru).</summary>
        protected static LanguageSetting[] Languages()
        {
            return new[] { new LanguageSetting(), new LanguageSetting(), new LanguageSetting(), new LanguageSetting() };
        }

        /// <summary>The engine's part: the car's collider enters a trigger.</summary>
        protected static void Trigger(Component trigger, Component car)
        {
            // RequireReceiver makes a trigger with no OnTriggerEnter handler report an error
            // instead of passing silently.
            trigger.gameObject.SendMessage("OnTriggerEnter", car.collider, SendMessageOptions.RequireReceiver);
        }

        /// <summary>
        /// Returns n clips named clip0 up to clip(n-1).
        /// </summary>
        protected static AudioClip[] Clips(int n) { return Enumerable.Range(0, n).Select(i => new AudioClip("clip" + i, 1f)).ToArray(); }

        /// <summary>A zombie prefab with its limbs, hit collider, health bar, sounds and ragdoll, wandering around (x, 0, z).</summary>
        protected static GameObject ZombiePrefab(float x, float z)
        {
            // The ragdoll is a prefab of its own, under a separate inactive holder, and the zombie
            // keeps a reference to it.
            GameObject ragdoll = Prefab("ragdoll", null, typeof(Rigidbody), typeof(PoolObject));
            return Prefab("zombie", g =>
            {
                g.tag = "Enemy";
                ZombieController zc = g.GetComponent<ZombieController>();
                // Rebuilds the limbs array with length 4, using the element type of the empty
                // array SceneDefaults put there, so no reference to that type is needed here.
                Set(zc, "_limbs", Array.CreateInstance(Get<Array>(zc, "_limbs").GetType().GetElementType(), 4));
                Set(zc, "_animation", g.GetComponent<Animation>());
                Set(zc, "_weaponCollider", Child(g, "hit", typeof(CapsuleCollider)).GetComponent<CapsuleCollider>());
                GameObject bar = Child(g, "bar", typeof(HealthBar));
                Set(bar.GetComponent<HealthBar>(), "_healthBar", Child(bar, "fill", typeof(SpriteRenderer)));
                Set(zc, "_hip", Child(g, "hip").transform);
                Set(zc, "_deathClips", Clips(1));
                Set(zc, "_attackClips", Clips(1));
                Set(zc, "_ragdoll", ragdoll);
                Set(zc, "runOverAchievementType", AchievementType.runOverZ1);
                zc._killPoints = 10;
                zc.IAactive = true;
                // Size 4 gives a box reaching 2 units either side of (x, 0, z) in x and z, with no
                // height.
                zc.MoveBoundaries = new Bounds(new Vector3(x, 0, z), new Vector3(4, 0, 4));
            }, typeof(CapsuleCollider), typeof(Rigidbody), typeof(AudioSource), typeof(Animation), typeof(PoolObject), typeof(ZombieController));
        }

        protected static void Frames(int count = 1) { EngineLoop.Run(count); }

        /// <summary>
        /// Runs frames until done returns true or max frames have run, and returns whether done was
        /// reached. The default max is 2000.
        /// </summary>
        protected static bool FramesUntil(Func<bool> done, int max = 2000) { return EngineLoop.RunUntil(done, max); }
    }
}
