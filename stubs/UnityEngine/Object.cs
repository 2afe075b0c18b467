// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Object, the base of every
// engine object: its name, Unity's null test for destroyed objects, Destroy, Find and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;
        internal bool keepOnLoad;

        public virtual string name { get { return _name; } set { _name = value ?? ""; } }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other == null ? destroyed : ReferenceEquals(this, other); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineLoop.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if ((object)go != null) go.transform.root.gameObject.keepOnLoad = true; else target.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in LiveObjects(type)) return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (Object o in LiveObjects(typeof(T))) found.Add((T)o);
            return found.ToArray();
        }

        // GameObjects active in hierarchy (when type is GameObject) or their components of the type.
        static IEnumerable<Object> LiveObjects(Type type)
        {
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (type.IsInstanceOfType(c)) yield return c;
            }
        }

        public static Object Instantiate(Object original) { return Clone(original, false, default(Vector3), default(Quaternion)); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, true, position, rotation);
        }

        static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)source == null)
            {
                var copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                copy.keepOnLoad = false;
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneObject(source, map, pairs);
            root.name = source.name + "(Clone)";
            root.transform.localPosition = placed ? position : source.transform.position;
            root.transform.localRotation = placed ? rotation : source.transform.rotation;
            root.transform.localScale = source.transform.localScale;
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            if (root.activeInHierarchy) EngineLoop.HierarchyChanged(root, true);
            return original is GameObject ? root : (Object)map[original];
        }

        // Builds the clone's objects, transforms and (not yet filled, not yet awoken) components.
        static GameObject CloneObject(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeSelf_ = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)clone).enabled_ = b.enabled_;
                go.Attach(clone);
                map[c] = clone;
                pairs.Add(new KeyValuePair<Component, Component>(c, clone));
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneObject(child.gameObject, map, pairs);
                Transform t = cc.transform;
                t.Link(go.transform);
                t.localPosition = child.localPosition;
                t.localRotation = child.localRotation;
                t.localScale = child.localScale;
            }
            return go;
        }

        // Copies every instance field declared from the type down to (not including) the engine's base types.
        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(src);
                    // Collections Unity does not serialize (Dictionary, HashSet, Queue...) keep the clone's own new value.
                    if (IsOtherCollection(v)) continue;
                    f.SetValue(dst, Remap(v, map));
                }
            }
        }

        static bool IsOtherCollection(object v)
        {
            if (v == null || v is Array || v is string) return false;
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return false;
            return v is IEnumerable && (t.Namespace == "System.Collections.Generic" || t.Namespace == "System.Collections");
        }

        // A struct of the game's own (not the engine's or the runtime's), whose references are remapped like a class's.
        static bool IsOwnStruct(Type t)
        {
            return t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Assembly != typeof(object).Assembly && t.Assembly != typeof(Object).Assembly;
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out object m) ? m : v;
            Type t = v.GetType();
            if (IsOwnStruct(t))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, copy, t, map);
                return copy;
            }
            if (t.IsValueType || v is string || v is Delegate) return v;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                Type et = t.GetElementType();
                if (a.Rank != 1 || et.IsValueType && !IsOwnStruct(et)) return a.Clone();
                Array na = Array.CreateInstance(et, a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object item in (IList)v) nl.Add(Remap(item, map));
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
            {
                object copy = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = copy;
                CopyFields(v, copy, t, map);
                return copy;
            }
            return v;
        }
    }
}
