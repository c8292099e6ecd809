// Stand-in for the Unity engine (UnityEngine): life cycle, frame loop, coroutines, time, input,
// scene loading, instantiation, and the stand-in API (StandIn) through which a host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

// The part of the stand-in that is not Unity's: how a host registers scenes and prefabs and runs frames.
public static class StandIn
{
    public static bool developmentBuild;
    static string dataPath;
    public static string persistentDataPath
    {
        get => dataPath ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
        set => dataPath = value;
    }
    public static void RegisterScene(string nameOrPath, Action build) => Engine.scenes[nameOrPath] = build;
    public static void RegisterPrefab(string resourcePath, Func<GameObject> build) => Engine.prefabs[resourcePath] = build;
    public static void Frame() => Engine.RunFrame();
    public static void Wait(float unscaledSeconds)
    {
        int n = Math.Max(1, (int)Math.Ceiling(unscaledSeconds / Engine.Step - 1e-4));
        for (int i = 0; i < n; i++) Engine.RunFrame();
    }
    public static void PressKey(KeyCode key) => Engine.keysNext.Add(key);
    public static void Quit()
    {
        foreach (var mb in Engine.behaviours.ToArray())
            if (mb.m_Awoken && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Engine.Call(mb, "OnApplicationQuit");
        PlayerPrefs.Save();
    }
    public static void Reset() => Engine.Reset();
}

internal static class Engine
{
    internal const float Step = 0.02f;
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<MonoBehaviour> behaviours = new(), pending = new();
    internal static readonly List<Object> toDestroy = new();
    internal static readonly List<Coroutine> coroutines = new();
    internal static readonly List<(MonoBehaviour mb, string name, double due, int frame)> invokes = new();
    internal static readonly List<(int due, AsyncOperation op, Action act)> loads = new();
    internal static readonly Dictionary<string, Action> scenes = new();
    internal static readonly Dictionary<string, Func<GameObject>> prefabs = new();
    internal static readonly Dictionary<string, GameObject> builtPrefabs = new();
    internal static readonly List<AssetBundle> bundles = new();
    internal static HashSet<KeyCode> keysDown = new(), keysNext = new();
    internal static int frame, deferDepth, prefabDepth;
    internal static double time;
    internal static float timeScale = 1;
    internal static Scene activeScene;
    // Unity's main-thread context: callbacks posted from other threads (WebClient's events) run in a frame.
    internal static readonly MainThread context = new();
    internal sealed class MainThread : System.Threading.SynchronizationContext
    {
        readonly System.Collections.Concurrent.ConcurrentQueue<(System.Threading.SendOrPostCallback, object)> queue = new();
        public override void Post(System.Threading.SendOrPostCallback d, object state) => queue.Enqueue((d, state));
        internal void Run()
        {
            while (queue.TryDequeue(out var p))
                try { p.Item1(p.Item2); } catch (Exception e) { Console.WriteLine(e); }
        }
        internal void Clear() => queue.Clear();
    }

    internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.m_Prefab && !g.m_Destroyed && g.activeInHierarchy);

    // ---- messages ----
    static readonly Dictionary<(Type, string, int), MethodInfo> methods = new();
    internal static MethodInfo Method(Type t, string name, int argc)
    {
        if (methods.TryGetValue((t, name, argc), out var m)) return m;
        for (var k = t; k != null && m == null; k = k.BaseType)
            m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                 .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
        return methods[(t, name, argc)] = m;
    }
    internal static void Call(MonoBehaviour mb, string name) { if (Method(mb.GetType(), name, 0) is MethodInfo m) Run(mb, m, null); }
    internal static void Send(MonoBehaviour mb, string name, object value, bool hasValue)
    {
        var t = mb.GetType();
        var m = hasValue ? Method(t, name, 1) ?? Method(t, name, 0) : Method(t, name, 0) ?? Method(t, name, 1);
        if (m != null) Run(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
    }
    static void Run(object target, MethodInfo m, object[] args)
    {
        try { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
        catch (Exception e) { Console.WriteLine(e); }
    }

    // ---- life cycle ----
    internal static void Added(MonoBehaviour mb)
    {
        behaviours.Add(mb);
        if (deferDepth > 0) { mb.m_Pending = true; pending.Add(mb); }
        else UpdateState(mb);
    }
    internal static void BeginDefer() => deferDepth++;
    internal static void EndDefer()
    {
        if (--deferDepth > 0) return;
        for (MonoBehaviour[] batch; (batch = pending.ToArray()).Length > 0;)
        {
            pending.Clear();
            foreach (var mb in batch) mb.m_Pending = false;
            foreach (var mb in batch) UpdateState(mb);
        }
    }
    internal static void Refresh(GameObject go)
    {
        foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour mb) UpdateState(mb);
        foreach (var t in go.transform.m_Children.ToArray()) Refresh(t.gameObject);
    }
    internal static void UpdateState(MonoBehaviour mb)
    {
        var go = mb.m_GameObject;
        if (mb.m_Destroyed || mb.m_Pending || go.m_Prefab) return;
        if (go.activeInHierarchy && !mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
        bool on = mb.m_Awoken && !mb.m_Destroyed && mb.m_Enabled && go.activeInHierarchy;
        if (on != mb.m_On) { mb.m_On = on; Call(mb, on ? "OnEnable" : "OnDisable"); }
        if (!go.activeInHierarchy) StopAll(mb);
    }
    internal static void StopAll(MonoBehaviour mb) { foreach (var c in coroutines) if (c.owner == (object)mb) c.done = true; }

    internal static void DestroyNow(Object o)
    {
        if (!o) return;
        if (o is GameObject go)
        {
            var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
            var mbs = all.SelectMany(g => g.m_Components.OfType<MonoBehaviour>()).ToArray();
            foreach (var mb in mbs) if (mb.m_On) { mb.m_On = false; Call(mb, "OnDisable"); }
            foreach (var mb in mbs) { StopAll(mb); if (mb.m_Awoken) Call(mb, "OnDestroy"); }
            go.transform.m_Parent?.m_Children.Remove(go.transform);
            foreach (var g in all) { g.m_Destroyed = true; g.m_Components.ForEach(Kill); objects.Remove(g); }
        }
        else if (o is Component c)
        {
            if (c is Transform) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.m_On) { mb.m_On = false; Call(mb, "OnDisable"); }
                StopAll(mb);
                if (mb.m_Awoken) Call(mb, "OnDestroy");
            }
            c.m_GameObject.m_Components.Remove(c);
            Kill(c);
        }
        else o.m_Destroyed = true;
    }
    static void Kill(Component c)
    {
        c.m_Destroyed = true;
        if (c is MonoBehaviour mb) { behaviours.Remove(mb); pending.Remove(mb); }
    }

    // ---- coroutines ----
    internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
    {
        if (!mb.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started: '" + mb.name + "' is inactive."); return null; }
        var c = new Coroutine { owner = mb, routine = routine };
        coroutines.Add(c);
        StepCoroutine(c);
        return c;
    }
    static void StepCoroutine(Coroutine c)
    {
        bool more;
        try { more = c.routine.MoveNext(); }
        catch (Exception e) { Console.WriteLine(e); more = false; }
        if (!more || c.done) { c.done = true; return; }
        c.frame = frame;
        c.wait = c.routine.Current;
        if (c.wait is WaitForSeconds w) c.until = time + w.m_Seconds;
        else if (c.wait is IEnumerator nested) c.wait = c.owner.StartCoroutine(nested);
    }
    static void Resume(Func<Coroutine, bool> ready)
    {
        foreach (var c in coroutines.ToArray()) if (!c.done && ready(c)) StepCoroutine(c);
    }
    static bool ReadyAfterUpdate(Coroutine c) => c.frame < frame && c.wait switch
    {
        null => true,
        WaitForSeconds _ => time >= c.until - 1e-6,
        AsyncOperation op => op.isDone,
        Coroutine k => k.done,
        YieldInstruction _ => false,
        _ => true,
    };

    // ---- the frame ----
    static void Pass(string message)
    {
        foreach (var mb in behaviours.ToArray()) if (mb.m_On && mb.m_Started && !mb.m_Destroyed) Call(mb, message);
    }
    internal static void RunFrame()
    {
        System.Threading.SynchronizationContext.SetSynchronizationContext(context);
        frame++;
        keysDown = keysNext;
        keysNext = new HashSet<KeyCode>();
        foreach (var mb in behaviours.ToArray())
            if (mb.m_On && !mb.m_Started && !mb.m_Destroyed) { mb.m_Started = true; Call(mb, "Start"); }
        // Unity runs FixedUpdate zero or more times a frame, as elapsed time needs. Here it runs
        // exactly once per frame while timeScale is above zero.
        if (timeScale > 0) { Pass("FixedUpdate"); Resume(c => c.wait is WaitForFixedUpdate); }
        Pass("Update");
        context.Run();
        Resume(ReadyAfterUpdate);
        foreach (var i in invokes.ToArray())
            if (i.frame < frame && time >= i.due - 1e-6) { invokes.Remove(i); if (!i.mb.m_Destroyed) Call(i.mb, i.name); }
        Pass("LateUpdate");
        Resume(c => c.wait is WaitForEndOfFrame);
        foreach (var l in loads.ToArray())
            if (frame < l.due) l.op.progress = 0.5f;
            else { loads.Remove(l); l.act(); l.op.progress = 1; l.op.isDone = true; }
        for (Object[] batch; (batch = toDestroy.ToArray()).Length > 0;) { toDestroy.Clear(); foreach (var o in batch) DestroyNow(o); }
        coroutines.RemoveAll(c => c.done);
        time += Step * timeScale;
        keysDown.Clear();
    }

    internal static void LoadScene(string nameOrPath, Action build)
    {
        foreach (var go in objects.ToArray())
            if (!go.m_Destroyed && !go.m_Prefab && !go.m_DontDestroy && go.transform.m_Parent is null) DestroyNow(go);
        activeScene = new Scene { name = Path.GetFileNameWithoutExtension(nameOrPath), path = nameOrPath };
        BeginDefer();
        try { build(); }
        catch (Exception e) { Console.WriteLine(e); }
        finally { EndDefer(); }
        SceneManager.Loaded(activeScene);
    }

    internal static void Reset()
    {
        foreach (var g in objects) { g.m_Destroyed = true; foreach (var c in g.m_Components) c.m_Destroyed = true; }
        foreach (var o in Resources.cache.Values) o.m_Destroyed = true;
        foreach (var b in bundles) b.m_Destroyed = true;
        objects.Clear(); behaviours.Clear(); pending.Clear(); toDestroy.Clear(); coroutines.Clear(); invokes.Clear();
        loads.Clear(); scenes.Clear(); prefabs.Clear(); builtPrefabs.Clear(); bundles.Clear(); Resources.cache.Clear();
        keysDown.Clear(); keysNext.Clear();
        PlayerPrefs.Unload(); SceneManager.Clear(); global::MIBEVO_Show.Clear(); context.Clear();
        System.Threading.SynchronizationContext.SetSynchronizationContext(context);
        frame = deferDepth = prefabDepth = 0;
        (time, timeScale, activeScene) = (0, 1, default);
    }

    // ---- Instantiate and serialized fields ----
    internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
    {
        if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
        var src = original as GameObject ?? ((Component)original).gameObject;
        var map = new Dictionary<Object, Object>();
        var comps = new List<Component>();
        BeginDefer();
        try
        {
            var root = CloneTree(src, null, map, comps);
            root.name = src.name + "(Clone)";
            if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation; }
            foreach (var c in comps) CopyFields(c, map[c], map);
            return map[original];
        }
        finally { EndDefer(); }
    }
    static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> comps)
    {
        var go = new GameObject(src.name) { tag = src.tag, m_Active = src.m_Active };
        if (src.transform is RectTransform) go.AddComponent<RectTransform>();
        Transform s = src.transform, t = go.transform;
        (t.m_LocalPosition, t.m_LocalRotation, t.m_LocalScale) = (s.m_LocalPosition, s.m_LocalRotation, s.m_LocalScale);
        if (parent is not null) { t.m_Parent = parent; parent.m_Children.Add(t); }
        (map[src], map[s]) = (go, t);
        foreach (var c in src.m_Components.ToArray())
            if (c is not Transform) { map[c] = go.AddInternal(c.GetType(), false); comps.Add(c); }
        foreach (var ch in s.m_Children.ToArray()) CloneTree(ch.gameObject, t, map, comps);
        return go;
    }
    internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
    {
        foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map));
    }
    static object Copy(object v, Dictionary<Object, Object> map)
    {
        switch (v)
        {
            case null: return null;
            case Object o: return map.TryGetValue(o, out var m) ? m : o;
            case string _: return v;
            case Array a:
                var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                return arr;
            case IList l:
                var list = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) list.Add(Copy(x, map));
                return list;
        }
        if (v.GetType().IsValueType) return v;
        var n = Activator.CreateInstance(v.GetType(), true);
        CopyFields(v, n, map);
        return n;
    }

    // Fields Unity would serialize: public or [SerializeField], of a serializable type, base classes included.
    static readonly Dictionary<Type, FieldInfo[]> fieldCache = new();
    internal static FieldInfo[] Fields(Type type)
    {
        if (fieldCache.TryGetValue(type, out var r)) return r;
        var list = new List<FieldInfo>();
        for (var k = type; k != null && k != typeof(Object) && k != typeof(object); k = k.BaseType)
            foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                    list.Add(f);
        return fieldCache[type] = list.ToArray();
    }
    /// <summary>
    /// Unity does not serialize fields typed object, custom structs without [Serializable], or
    /// arrays and lists nested in arrays or lists. This check accepts all of them, so Instantiate
    /// here copies values that Unity would leave at their initial values.
    /// </summary>
    static bool Serializable(Type t) =>
        t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(object) || typeof(Object).IsAssignableFrom(t)
        || t.IsValueType && !t.IsGenericType
        || t.IsArray && t.GetArrayRank() == 1 && Serializable(t.GetElementType())
        || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0])
        || t.IsClass && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
}

public static class Time
{
    public static float time => (float)Engine.time;
    /// <summary>
    /// Every frame lasts a fixed 0.02 seconds here, scaled by timeScale; Unity's deltaTime is the
    /// measured length of the last frame.
    /// </summary>
    public static float deltaTime => Engine.Step * Engine.timeScale;
    public static float unscaledDeltaTime => Engine.Step;
    /// <summary>
    /// Read-only here and tied to the frame step; Unity lets code set fixedDeltaTime.
    /// </summary>
    public static float fixedDeltaTime => Engine.Step;
    public static float timeScale { get => Engine.timeScale; set => Engine.timeScale = value; }
}

public static class Input
{
    /// <summary>
    /// Only GetKeyDown exists here, with no GetKey for held keys as in Unity. A key given to
    /// StandIn.PressKey counts as down for the next frame only.
    /// </summary>
    public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
}

public enum KeyCode
{
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    KeypadEnter = 271,
}

public class YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float m_Seconds;
    public WaitForSeconds(float seconds) { m_Seconds = seconds; }
}
public sealed class WaitForEndOfFrame : YieldInstruction { }
public sealed class WaitForFixedUpdate : YieldInstruction { }
public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal object wait;
    internal int frame;
    internal double until;
    internal bool done;
}
public class AsyncOperation : YieldInstruction
{
    public bool isDone { get; internal set; }
    public float progress { get; internal set; }
    public bool allowSceneActivation { get; set; } = true;
}
