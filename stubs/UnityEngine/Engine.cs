// Plain stand-in for Unity's player loop: the host side that registers scenes, steps frames and
// calls the MonoBehaviour messages, coroutines, Invoke and scene loads in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using Zenject;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool stopped;
        internal Func<bool> waiting;
        internal int frame;
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static List<GameObject> building;
        internal static bool assetMode;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Component owner, Func<bool> due, Action act)> timers = new List<(Component, Func<bool>, Action)>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static int? pendingScene;
        internal static Scene activeScene;
        static int frame;
        public static string DataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RoguelikeGame");
        internal static readonly string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested;

        /// <summary>Clears every object, timer, scene and setting, as a fresh start of the player.</summary>
        public static void Reset()
        {
            objects.Clear(); pendingDestroy.Clear(); coroutines.Clear(); timers.Clear(); scenes.Clear();
            touching.Clear(); keysDown.Clear(); Errors.Clear();
            pendingScene = null; activeScene = default; building = null; QuitRequested = false;
            Time.Reset(); PlayerPrefs.Unload(); Resources.cache.Clear();
            SceneManager.ClearListeners();
            InputSystem.InputSystem.Reset();
            ProjectContext.Instance = null;
            QualitySettings.level = 2;
        }

        public static void AddScene(string name, Action build) => scenes.Add((name, build));
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        public static void RunInitializers(Assembly assembly)
        {
            // All marked methods run at once in reflection order, and the load type that Unity
            // uses to order them around the first scene load is ignored.
            foreach (var m in assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                         .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null))
                m.Invoke(null, null);
        }

        public static void PressKey(KeyCode key) => keysDown.Add(key);

        /// <summary>Creates assets (prefabs, resources): objects outside any scene that get no messages.</summary>
        public static T Asset<T>(Func<T> build)
        {
            assetMode = true;
            try { return build(); } finally { assetMode = false; }
        }

        /// <summary>Loads a ScriptableObject asset: its fields are filled before OnEnable, as Unity does.</summary>
        public static T LoadAsset<T>(string name, Action<T> fill) where T : ScriptableObject
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = name;
            InitSerialized(asset);
            fill?.Invoke(asset);
            Send(asset, "OnEnable");
            return asset;
        }

        public static void Run(float seconds, float delta = 1 / 60f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += delta) Step(delta);
        }

        public static void Step(float delta = 1 / 60f)
        {
            Time.Advance(delta);
            frame++;
            if (pendingScene is int index) LoadNow(index);
            // Bodies move once per frame by velocity times deltaTime, with no gravity, no
            // collision response and no FixedUpdate message, unlike Unity's fixed-step physics.
            foreach (var body in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody>().ToList())
            {
                body.transform.position += body.linearVelocity * Time.deltaTime;
                CheckTriggers(body);
            }
            foreach (var b in Live<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
            }
            foreach (var b in Live<MonoBehaviour>().Where(b => b.started)) Message(b, "Update");
            foreach (var t in timers.ToList())
            {
                if (t.owner == null) timers.Remove(t);
                else if (t.due()) { timers.Remove(t); Guard(t.act); }
            }
            foreach (var c in coroutines.ToList())
            {
                if (c.stopped || c.owner == null || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (c.frame != frame && (c.waiting == null || c.waiting())) Resume(c);
            }
            foreach (var b in Live<MonoBehaviour>().Where(b => b.started)) Message(b, "LateUpdate");
            FlushDestroyed();
            keysDown.Clear();
        }

        /// <summary>A behaviour switched off earlier in the same frame gets no more messages.</summary>
        static void Message(Behaviour b, string message)
        {
            if (b.enabled && b.gameObject.activeInHierarchy) Send(b, message);
        }

        static List<T> Live<T>() where T : Behaviour =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().Where(b => b.enabled && b.awoken).ToList();

        static void LoadNow(int index)
        {
            pendingScene = null;
            foreach (var go in objects.Where(g => !g.persistent && g.transform.parent == null).ToList()) DestroyNow(go);
            activeScene = new Scene { name = scenes[index].name };
            Build(scenes[index].build);
            SceneManager.RaiseLoaded(activeScene);
        }

        /// <summary>Builds objects as a scene file or prefab would lay them out: messages wait until all are set.</summary>
        static void Build(Action build)
        {
            if (building != null) { build(); return; }
            building = new List<GameObject>();
            List<GameObject> made;
            try { build(); }
            finally { made = building; building = null; }
            foreach (var context in made.SelectMany(g => g.components).OfType<SceneContext>().ToList()) context.Run(made);
            Activate(made.SelectMany(g => g.components).OfType<Behaviour>().ToList());
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            building?.Add(go);
        }

        internal static IEnumerable<GameObject> Branch(GameObject root) =>
            new[] { root }.Concat(root.transform.children.SelectMany(c => Branch(c.gameObject)));

        internal static void Activate(IEnumerable<Behaviour> behaviours)
        {
            if (building != null) return;
            foreach (var b in behaviours)
            {
                if (!b.gameObject.activeInHierarchy) continue;
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
            }
        }

        internal static MethodInfo Find(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            return methods[(type, name, args)] = found;
        }

        internal static object Send(Object target, string message, params object[] args)
        {
            var method = Find(target.GetType(), message, args.Length);
            object result = null;
            if (method != null) Guard(() => result = method.Invoke(target, args));
            return result;
        }

        static void Guard(Action act)
        {
            try { act(); }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException t ? t.InnerException : e;
                Errors.Add(inner);
                Console.Error.WriteLine(inner);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            bool more = false;
            c.frame = frame;
            Guard(() => more = c.routine.MoveNext());
            if (!more) { c.stopped = true; coroutines.Remove(c); return; }
            switch (c.routine.Current)
            {
                case WaitForSeconds w:
                    float until = Time.time + w.seconds;
                    c.waiting = () => Time.time >= until;
                    break;
                case WaitForSecondsRealtime r:
                    float real = Time.realtimeSinceStartup + r.seconds;
                    c.waiting = () => Time.realtimeSinceStartup >= real;
                    break;
                case Coroutine inner:
                    c.waiting = () => inner.stopped;
                    break;
                // Any other yielded value, including WaitUntil, WaitWhile and other custom yield
                // instructions, resumes on the next frame here, where Unity keeps waiting on their
                // condition.
                default:
                    c.waiting = null;
                    break;
            }
        }

        internal static void Schedule(Component owner, float delay, Action act)
        {
            float due = Time.time + delay;
            timers.Add((owner, () => Time.time >= due, act));
        }

        static void CheckTriggers(Rigidbody body)
        {
            foreach (var mine in body.gameObject.GetComponents<Collider>().Where(c => c.enabled))
            foreach (var other in objects.Where(g => g.activeInHierarchy && g != body.gameObject).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToList())
            {
                bool overlap = (mine.isTrigger || other.isTrigger) && mine.bounds.Intersects(other.bounds);
                // When an overlap ends, the pair is only forgotten: unlike Unity, no OnTriggerExit
                // is sent, and no OnTriggerStay is sent while it lasts.
                if (!overlap) { touching.Remove((mine, other)); continue; }
                if (!touching.Add((mine, other))) continue;
                foreach (var b in body.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(b, "OnTriggerEnter", other);
                foreach (var b in other.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(b, "OnTriggerEnter", mine);
            }
        }

        static void FlushDestroyed()
        {
            foreach (var obj in pendingDestroy.ToList())
            {
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c && !c.destroyed)
                {
                    Dispose(c);
                    c.gameObject.components.Remove(c);
                }
            }
            pendingDestroy.Clear();
        }

        static void DestroyNow(GameObject root)
        {
            foreach (var go in Branch(root).ToList())
            {
                if (go.destroyed) continue;
                foreach (var c in go.components.ToList()) Dispose(c);
                go.destroyed = true;
                objects.Remove(go);
            }
            root.transform.parent?.children.Remove(root.transform);
        }

        static void Dispose(Component c)
        {
            if (c is Behaviour b && b.awoken)
            {
                if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference)));

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>Serialized fields are never null in Unity: strings, arrays, lists and serializable classes get empty values.</summary>
        internal static void InitSerialized(object target)
        {
            foreach (var f in Fields(target.GetType()).Where(f => Serialized(f) && f.GetValue(target) == null && !f.IsDefined(typeof(SerializeReference))))
            {
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (!typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t.GetConstructor(Type.EmptyTypes) != null
                         && (t.IsDefined(typeof(SerializableAttribute)) || t.IsGenericType))
                    f.SetValue(target, Activator.CreateInstance(t));
            }
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position = null, Quaternion? rotation = null) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>();
            GameObject root = null;
            Build(() =>
            {
                root = Copy(source, parent, map);
                if (parent == null && position == null)
                {
                    root.transform.position = source.transform.position;
                    root.transform.rotation = source.transform.rotation;
                }
                if (position != null) root.transform.position = position.Value;
                if (rotation != null) root.transform.rotation = rotation.Value;
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                {
                    foreach (var f in Fields(pair.Key.GetType()).Where(Serialized))
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                }
            });
            root.name = source.name + "(Clone)";
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (var c in source.components.Skip(1)) map[c] = copy.AddComponent(c.GetType());
            foreach (var child in source.transform.children) Copy(child.gameObject, copy.transform, map);
            copy.SetActive(source.activeSelf);
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return value;
                case Events.UnityEventBase e: return e.Copy();
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(Remap(item, map));
                    return copy;
            }
            var type = value.GetType();
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute)) || type.Assembly == typeof(object).Assembly) return value;
            var clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            foreach (var f in Fields(type)) f.SetValue(clone, Serialized(f) ? Remap(f.GetValue(value), map) : null);
            return clone;
        }
    }
}
