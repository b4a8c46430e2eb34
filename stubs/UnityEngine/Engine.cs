// Stand-in for the Unity player loop. Not Unity API: the host's entry into the engine stand-in.
// The host (the Player, or a test) registers prefabs, sets the input, runs frames of a given
// length and clears the scene. A frame: new components' Start, every live Update, coroutines,
// tweens, audio, end-of-frame coroutines, then the frame's destroys. Exceptions from script
// callbacks are printed and kept, and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        internal static bool BuildingPrefab;
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Exceptions thrown from script callbacks, as printed.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Every line the engine and its stand-ins printed.</summary>
        public static readonly List<string> Output = new List<string>();
        public static int Frame { get; private set; }

        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; prefabs.Remove(path); }

        /// <summary>Builds a prefab's objects outside the scene (no Awake, Start or Update).</summary>
        public static GameObject BuildPrefab(Func<GameObject> build)
        {
            bool was = BuildingPrefab;
            BuildingPrefab = true;
            try { return build(); } finally { BuildingPrefab = was; }
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out var p)) return p;
            if (!prefabBuilders.TryGetValue(path, out var build)) return null;
            return prefabs[path] = BuildPrefab(build);
        }

        public static void Print(string line)
        {
            Console.WriteLine(line);
            Output.Add(line);
        }

        /// <summary>Runs one frame of the given length in seconds (unscaled).</summary>
        public static void RunFrame(float seconds)
        {
            Frame++;
            Time.Advance(seconds);
            foreach (var c in LiveComponents().ToList())
                if (c is MonoBehaviour b && b.isEnabled && c.awoken && !c.started && c.go.Live) { c.started = true; Call(c, "Start"); }
            foreach (var c in LiveComponents().Where(c => c is MonoBehaviour && c.started && HasMethod(c, "Update")).ToList())
                if (((Behaviour)c).isEnabled && !c.destroyed && c.go.Live) Call(c, "Update");
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.endOfFrame || co.waitFrame >= Frame) continue;
                if (co.waitingOn != null) { if (co.waitingOn.done) Step(co); }
                else if ((co.waitLeft -= Time.deltaTime) <= 1e-5f) Step(co);
            }
            DG.Tweening.DOTween.EngineStep(Time.deltaTime, Time.unscaledDeltaTime);
            AudioSource.EngineStep();
            foreach (var co in coroutines.Where(c => c.endOfFrame).ToList())
                if (!co.done) Step(co);
            var queue = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (var o in queue) DestroyNow(o);
            Input.EndFrame();
        }

        /// <summary>Clears the scene at once (no callbacks), with its coroutines, tweens and time scale.</summary>
        public static void ClearScene()
        {
            foreach (var g in scene) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            scene.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            DG.Tweening.DOTween.EngineReset();
            AudioSource.playing.Clear();
            Time.timeScale = 1;
            Input.EndFrame();
            Input.held.Clear();
            Errors.Clear();
        }

        internal static void AddToScene(GameObject g) => scene.Add(g);
        internal static IEnumerable<GameObject> AllGameObjects() => scene.Where(g => !g.destroyed).ToList();
        static IEnumerable<Component> LiveComponents() => scene.Where(g => g.Live).SelectMany(g => g.components);
        internal static IEnumerable<Object> FindAll(Type type) =>
            type == typeof(GameObject) ? scene.Where(g => g.Live).Cast<Object>().ToList()
                : LiveComponents().Where(type.IsInstanceOfType).Cast<Object>().ToList();

        static MethodInfo Method(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var k = t; k != null && m == null && k != typeof(MonoBehaviour); k = k.BaseType)
                m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(t, name)] = m;
        }
        static bool HasMethod(Component c, string name) => Method(c.GetType(), name) != null;

        internal static void Call(Component c, string name)
        {
            var m = Method(c.GetType(), name);
            if (m == null) return;
            try
            {
                var r = m.Invoke(c, null);
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static bool IsAwake(Component c) => c.awoken;

        internal static void Awaken(Component c)
        {
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.isEnabled && c.go.Live && !c.destroyed) Call(c, "OnEnable");
        }

        /// <summary>A GameObject's tree becomes live (Awake, OnEnable) or stops being so (OnDisable, its coroutines end).</summary>
        internal static void SetLive(GameObject g, bool live, bool changed)
        {
            if (!changed || !g.inScene || g.destroyed) return;
            foreach (var c in g.components.ToList())
            {
                if (live) Awaken(c);
                else
                {
                    if (c.awoken && c is Behaviour b && b.isEnabled) Call(c, "OnDisable");
                    if (c is MonoBehaviour mb) StopCoroutine(mb, null, null);
                }
            }
            foreach (var child in g.transform.children.ToList())
                if (child.go.activeSelf) SetLive(child.go, live, true);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (co.done) return;
            if (!more) { co.done = true; coroutines.Remove(co); return; }
            var y = co.routine.Current;
            co.waitFrame = Frame;
            co.waitLeft = y is WaitForSeconds w ? w.seconds : 0;
            co.endOfFrame = y is WaitForEndOfFrame;
            co.waitingOn = y as Coroutine;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator routine)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && (co == null ? routine == null || c.routine == routine : c == co)).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToList()) DestroyNow(child.go);
                foreach (var c in g.components.ToList()) DestroyComponent(c, g.Live);
                g.transform.parentT?.children.Remove(g.transform);
                g.destroyed = true;
                scene.Remove(g);
            }
            else if (o is Component c && !(c is Transform))
            {
                DestroyComponent(c, c.go.Live);
                c.go.components.Remove(c);
            }
            else if (!(o is Component)) o.destroyed = true;
        }

        static void DestroyComponent(Component c, bool live)
        {
            if (live && c.awoken && c is Behaviour b && b.isEnabled) Call(c, "OnDisable");
            if (c.awoken) Call(c, "OnDestroy");
            if (c is MonoBehaviour mb) StopCoroutine(mb, null, null);
            c.destroyed = true;
        }

        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Component comp) return ((GameObject)Clone(comp.gameObject)).GetComponent(comp.GetType());
            var g = (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = BuildPrefab(() => CloneTree(g, null, map));
            root.name = g.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            foreach (var clone in map.Values.OfType<GameObject>()) { clone.inScene = true; scene.Add(clone); }
            if (root.activeSelf) SetLive(root, true, true);
            return root;
        }

        static GameObject CloneTree(GameObject g, Transform parent, Dictionary<object, object> map)
        {
            var n = new GameObject(g.name) { active = g.activeSelf };
            map[g] = n;
            map[g.transform] = n.transform;
            n.transform.parentT = parent;
            parent?.children.Add(n.transform);
            foreach (var c in g.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = n;
                n.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in g.transform.children) CloneTree(child.go, n.transform, map);
            return n;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) ||
                        typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(IDictionary).IsAssignableFrom(f.FieldType)) continue;
                    object v = f.GetValue(from);
                    if (v is UnityEventBase ev) v = ev.CloneFor(map);
                    else if (v is Array a)
                    {
                        var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                        v = na;
                    }
                    else if (v is IList l && v.GetType().IsGenericType)
                    {
                        var nl = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in l) nl.Add(Remap(e, map));
                        v = nl;
                    }
                    else v = Remap(v, map);
                    f.SetValue(to, v);
                }
        }

        internal static object Remap(object v, Dictionary<object, object> map) => v != null && map.TryGetValue(v, out var m) ? m : v;
    }
}
