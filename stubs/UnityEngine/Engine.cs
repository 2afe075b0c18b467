// Part of the engine stand-in (stubs/UnityEngine). EngineLoop is NOT Unity's API: it is the stand-in's own
// entry that plays the engine's frame loop for the example host and the tests (nothing in src/ calls it).
// It keeps the scene (every GameObject), calls the messages (Awake, OnEnable, Start, FixedUpdate, Update,
// LateUpdate, OnDisable, OnDestroy) in Unity's order, runs coroutines and Invokes, destroys what Destroy
// marked and completes scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Set by Application.Quit() (stand-in's own; cleared by Reset).</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Every Debug.LogError line since the last Reset, including exceptions thrown by
        /// messages, coroutines and Invokes (the engine logs those and goes on, as Unity does).</summary>
        public static readonly List<string> Errors = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Behaviour> pendingStarts = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<SceneLoad> loads = new List<SceneLoad>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static double fixedAccumulator;

        sealed class InvokeEntry { public MonoBehaviour owner; public string method; public double due; public float repeat; public bool cancelled; }
        sealed class SceneLoad { public string name; public AsyncOperation operation; public int frames; }

        // ---- the frame ----

        /// <summary>Plays one frame of deltaTime seconds (unscaled).</summary>
        public static void Step(float deltaTime = 0.02f)
        {
            Time.Advance(deltaTime);
            RunStarts();
            if (Time.timeScale > 0f)
            {
                fixedAccumulator += Time.deltaTime;
                float frameDelta = Time.deltaTime;
                while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    CallAll("FixedUpdate");
                }
                Time.deltaTime = frameDelta;
            }
            CallAll("Update");
            ResumeCoroutines();
            RunInvokes();
            CallAll("LateUpdate");
            // Unity resumes WaitForEndOfFrame routines after the frame has been rendered. Nothing
            // is rendered here, so they resume right after LateUpdate and before the due Destroys
            // and scene loads are carried out.
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.wait is WaitForEndOfFrame) Advance(co);
            RunDestroys();
            RunLoads();
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(i => i.cancelled);
        }

        public static void Run(int frames, float deltaTime = 0.02f)
        {
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        /// <summary>Steps frames until done() is true (checked before each frame); false after maxFrames frames.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 10000, float deltaTime = 0.02f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Step(deltaTime);
            }
            return done();
        }

        /// <summary>For tests: drops every object at once (no messages) and all pending work; resets Time,
        /// Application.loadedLevelName, Input, Screen, QuitRequested and Errors. PlayerPrefs stay.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            foreach (Coroutine co in coroutines) co.done = true;
            objects.Clear();
            behaviours.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            loads.Clear();
            fixedAccumulator = 0;
            Time.Reset();
            Application.loadedLevelName = "";
            Input.Reset();
            Screen.width = 1280;
            Screen.height = 720;
            QuitRequested = false;
            Errors.Clear();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 100 && pendingStarts.Count > 0; pass++)
            {
                Behaviour[] batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (Behaviour b in batch)
                {
                    if (b.destroyed || !b.live || b.started) continue;
                    b.started = true;
                    object result = Send(b, "Start");
                    if (result is IEnumerator routine && b is MonoBehaviour m) StartRoutine(m, routine);
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour m in behaviours.ToArray())
                if (m.live && m.started && !m.destroyed) Send(m, message);
        }

        // ---- lifecycle ----

        // A behaviour is on an object that is now active in hierarchy.
        internal static void Activate(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled_ && !b.live && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            b.live = true;
            if (!b.started && !pendingStarts.Contains(b)) pendingStarts.Add(b);
            Send(b, "OnEnable");
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.live) return;
            b.live = false;
            Send(b, "OnDisable");
        }

        // go's activeInHierarchy has just become `active`; tells its subtree.
        internal static void HierarchyChanged(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (go.destroyed || go.activeInHierarchy != active) return;
                if (!(c is Behaviour b)) continue;
                if (active) Activate(b);
                else
                {
                    Disable(b);
                    if (b is MonoBehaviour m) StopCoroutines(m);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf_ && child.gameObject.activeInHierarchy == active) HierarchyChanged(child.gameObject, active);
        }

        // ---- destroying ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, Time.preciseTime + Math.Max(0f, delay)));
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                var due = destroys.FindAll(d => d.Value <= Time.preciseTime);
                if (due.Count == 0) return;
                destroys.RemoveAll(d => d.Value <= Time.preciseTime);
                foreach (var d in due) DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) all.Add(t.gameObject);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is Behaviour b) { Disable(b); if (b is MonoBehaviour m) StopCoroutines(m); }
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is Behaviour b && b.awoken && !b.destroyed) Send(b, "OnDestroy");
                go.transform.Link(null);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components) Forget(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    Disable(b);
                    if (b.awoken) Send(b, "OnDestroy");
                }
                if ((object)c.go != null) c.go.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour m)
            {
                behaviours.Remove(m);
                StopCoroutines(m);
                CancelInvokes(m, null);
            }
        }

        // ---- scene loads ----

        internal static AsyncOperation LoadLevel(string name)
        {
            var load = new SceneLoad { name = name, operation = new AsyncOperation() };
            loads.Add(load);
            return load.operation;
        }

        // A load completes at the end of its fourth frame; progress rises by a quarter each frame before.
        static void RunLoads()
        {
            foreach (SceneLoad load in loads.ToArray())
            {
                load.frames++;
                if (load.frames < 4) { load.operation.progress = load.frames * 0.25f; continue; }
                loads.Remove(load);
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && (object)go.transform.parent_ == null && !go.keepOnLoad) DestroyNow(go);
                Application.loadedLevelName = load.name;
                load.operation.progress = 1f;
                load.operation.isDone = true;
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            if (co.done) return;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (co.done) return;
            if (!more)
            {
                co.done = true;
                // Whoever waits on this routine goes on at once.
                foreach (Coroutine parent in coroutines.ToArray())
                    if (!parent.done && ReferenceEquals(parent.wait, co)) Advance(parent);
                return;
            }
            object yielded = co.routine.Current;
            co.waitFrame = Time.frameCount;
            co.wait = yielded;
            if (yielded is IEnumerator nested) co.wait = StartRoutine(co.owner, nested);
            else if (yielded is WaitForSeconds w) co.resumeAt = Time.preciseTime + w.seconds;
        }

        static void ResumeCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.waitFrame >= Time.frameCount) continue;
                object w = co.wait;
                bool ready = w is WaitForEndOfFrame ? false
                    : w is WaitForSeconds ? Time.preciseTime >= co.resumeAt
                    : w is Coroutine nested ? nested.done
                    : w is AsyncOperation op ? op.isDone
                    : true;
                if (ready) Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner, owner)) co.done = true;
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.preciseTime + delay, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry i in invokes)
                if (ReferenceEquals(i.owner, owner) && (method == null || i.method == method)) i.cancelled = true;
        }

        // Invokes go on while their behaviour is disabled or its object inactive, as in Unity.
        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (i.cancelled || i.owner.destroyed || i.due > Time.preciseTime) continue;
                if (i.repeat > 0f) i.due += i.repeat; else i.cancelled = true;
                MethodInfo m = FindMethod(i.owner.GetType(), i.method, false);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called."); i.cancelled = true; }
                else Call(i.owner, m, m.GetParameters().Length == 0 ? null : new object[] { DefaultOf(m) });
            }
        }

        // ---- messages ----

        // Calls a parameterless message if the behaviour's class (or a base class) declares it.
        static object Send(Behaviour b, string message)
        {
            if (!(b is MonoBehaviour)) return null;
            foreach (MethodInfo m in Methods(b.GetType(), message))
                if (m.GetParameters().Length == 0) return Call(b, m, null);
            return null;
        }

        // SendMessage to every MonoBehaviour of an active object, disabled ones too; true if one had the method.
        internal static bool SendMessage(GameObject go, string method, object value, bool hasValue, bool requireReceiver)
        {
            bool received = false;
            if (!go.destroyed && go.activeInHierarchy)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    MethodInfo m = FindMethod(mb.GetType(), method, hasValue);
                    if (m == null) continue;
                    received = true;
                    if (m.GetParameters().Length == 0) { Call(mb, m, null); continue; }
                    Type p = m.GetParameters()[0].ParameterType;
                    if (value != null && !p.IsInstanceOfType(value))
                        Debug.LogError("SendMessage " + method + ": " + value.GetType().Name + " is no " + p.Name);
                    else Call(mb, m, new object[] { value ?? DefaultOf(m) });
                }
            }
            if (!received && requireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
            return received;
        }

        // A method of that name with 0 or 1 parameter; the count that fits whether a value is given comes first.
        static MethodInfo FindMethod(Type type, string name, bool withValue)
        {
            MethodInfo other = null;
            foreach (MethodInfo m in Methods(type, name))
            {
                int n = m.GetParameters().Length;
                if (n == (withValue ? 1 : 0)) return m;
                if (n <= 1 && other == null) other = m;
            }
            return other;
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
            return methodCache[(type, name)] = list.ToArray();
        }

        static object DefaultOf(MethodInfo m)
        {
            Type p = m.GetParameters()[0].ParameterType;
            return p.IsValueType ? Activator.CreateInstance(p) : null;
        }

        // Runs game code; an exception is logged and the engine goes on, as Unity does.
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); return null; }
        }

        static void LogException(Exception e) { Debug.LogError(e.ToString()); }
    }
}
