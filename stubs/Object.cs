// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform. Plain C# written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    string m_Name = "";
    internal bool m_Destroyed;

    public virtual string name { get => m_Name; set => m_Name = value; }

    public static bool operator ==(Object a, Object b)
    {
        bool an = a is null || a.m_Destroyed, bn = b is null || b.m_Destroyed;
        return an || bn ? an && bn : ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !(o is null) && !o.m_Destroyed;
    public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
    public override int GetHashCode() => base.GetHashCode();
    public override string ToString() => name + " (" + GetType().FullName + ")";

    public static Object Instantiate(Object original) => Engine.Clone(original, null, default);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
    public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, default);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation);

    public static void Destroy(Object obj) { if (obj) Engine.toDestroy.Add(obj); }
    public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
    public static void DontDestroyOnLoad(Object target)
    {
        var go = target as GameObject ?? (target as Component)?.gameObject;
        if (go) go.transform.Root().gameObject.m_DontDestroy = true;
    }
    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object => Engine.Live().SelectMany(g => g.m_Components).OfType<T>().ToArray();
}

public sealed class GameObject : Object
{
    internal readonly List<Component> m_Components = new();
    internal bool m_Active = true, m_Prefab, m_DontDestroy;
    /// <summary>
    /// Any string can be assigned as a tag here, while Unity throws a UnityException when the tag
    /// is not defined in the project's tag list.
    /// </summary>
    public string tag = "Untagged";
    public Transform transform { get; private set; }
    public GameObject gameObject => this;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name)
    {
        this.name = name;
        m_Prefab = Engine.prefabDepth > 0;
        Engine.objects.Add(this);
        transform = (Transform)AddInternal(typeof(Transform), false);
    }

    public bool activeSelf => m_Active;
    public bool activeInHierarchy => m_Active && (transform.m_Parent is null || transform.m_Parent.gameObject.activeInHierarchy);
    public void SetActive(bool value)
    {
        if (m_Active == value) return;
        m_Active = value;
        Engine.Refresh(this);
    }
    /// <summary>
    /// An undefined tag simply compares unequal here and returns false, with no error; Unity logs
    /// an error for a tag that is not defined.
    /// </summary>
    public bool CompareTag(string tag) => this.tag == tag;

    public T AddComponent<T>() where T : Component => (T)AddInternal(typeof(T), true);
    public Component AddComponent(Type componentType) => AddInternal(componentType, true);

    internal Component AddInternal(Type t, bool require)
    {
        if (require)
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && !r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddInternal(r.m_Type0, true);
        if (transform is not null && typeof(Transform).IsAssignableFrom(t))
            return t == typeof(RectTransform) && transform is not RectTransform ? MakeRect() : transform;
        var c = (Component)Activator.CreateInstance(t, true);
        c.m_GameObject = this;
        m_Components.Add(c);
        if (c is MonoBehaviour mb && !m_Prefab) Engine.Added(mb);
        return c;
    }

    RectTransform MakeRect()
    {
        Transform old = transform;
        var rt = new RectTransform { m_GameObject = this, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale, m_Parent = old.m_Parent };
        rt.m_Children.AddRange(old.m_Children);
        foreach (var ch in rt.m_Children) ch.m_Parent = rt;
        if (old.m_Parent is not null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
        m_Components[m_Components.IndexOf(old)] = rt;
        old.m_Destroyed = true;
        transform = rt;
        return rt;
    }

    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
    public Component GetComponent(Type type) => m_Components.FirstOrDefault(type.IsInstanceOfType);
    public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        var list = new List<T>();
        Collect(transform, includeInactive, list);
        return list.ToArray();
    }
    static void Collect<T>(Transform t, bool all, List<T> list)
    {
        if (!all && !t.gameObject.activeInHierarchy) return;
        list.AddRange(t.gameObject.m_Components.OfType<T>());
        foreach (var ch in t.m_Children) Collect(ch, all, list);
    }

    public void SendMessage(string methodName) => Send(methodName, null, false);
    public void SendMessage(string methodName, object value) => Send(methodName, value, true);
    void Send(string methodName, object value, bool hasValue)
    {
        if (!activeInHierarchy) return;
        foreach (var mb in m_Components.OfType<MonoBehaviour>().ToArray()) Engine.Send(mb, methodName, value, hasValue);
    }

    // A path of active objects ("a/b/c"); a full path from a scene root is preferred, else any match.
    public static GameObject Find(string name)
    {
        string[] parts = name.TrimStart('/').Split('/');
        GameObject any = null;
        foreach (var g in Engine.Live())
        {
            Transform t = g.transform;
            int i = parts.Length - 1;
            while (i >= 0 && t is not null && t.name == parts[i]) { t = t.m_Parent; i--; }
            if (i >= 0) continue;
            if (t is null) return g;
            if (any is null && !name.StartsWith("/")) any = g;
        }
        return any;
    }
    /// <summary>
    /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
    /// UnityException for it.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);
}

public class Component : Object
{
    internal GameObject m_GameObject;
    public GameObject gameObject => m_GameObject;
    public Transform transform => m_GameObject.transform;
    public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
    public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
    public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);
    public T GetComponent<T>() => m_GameObject.GetComponent<T>();
    public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
    public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
    public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
    public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
    public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
}

public class Behaviour : Component
{
    [SerializeField] internal bool m_Enabled = true;
    public bool enabled
    {
        get => m_Enabled;
        set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour mb) Engine.UpdateState(mb); }
    }
}

public class MonoBehaviour : Behaviour
{
    internal bool m_Awoken, m_On, m_Started, m_Pending;

    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    public Coroutine StartCoroutine(string methodName)
    {
        var m = Engine.Method(GetType(), methodName, 0);
        if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
        return StartCoroutine((IEnumerator)m.Invoke(this, null));
    }
    public void StopAllCoroutines() => Engine.StopAll(this);
    public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time, Engine.frame));
}

public class Transform : Component, IEnumerable
{
    internal Vector3 m_LocalPosition, m_LocalScale = Vector3.one;
    internal Quaternion m_LocalRotation = Quaternion.identity;
    internal Transform m_Parent;
    internal readonly List<Transform> m_Children = new();

    public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
    public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
    public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
    public Vector3 position
    {
        get => m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
        set => m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
        set => m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
    }
    public Vector3 lossyScale => m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 up => rotation * Vector3.up;
    public Vector3 right => rotation * Vector3.right;

    public Transform parent { get => m_Parent; set => SetParent(value); }
    public void SetParent(Transform parent, bool worldPositionStays = true)
    {
        if (ReferenceEquals(parent, m_Parent)) return;
        Vector3 p = position, s = lossyScale;
        Quaternion r = rotation;
        m_Parent?.m_Children.Remove(this);
        m_Parent = parent;
        parent?.m_Children.Add(this);
        if (worldPositionStays)
        {
            position = p;
            rotation = r;
            m_LocalScale = parent is null ? s : Div(s, parent.lossyScale);
        }
        Engine.Refresh(gameObject);
    }
    internal Transform Root() => m_Parent is null ? this : m_Parent.Root();

    public int childCount => m_Children.Count;
    [Obsolete("use Transform.childCount instead.")] public int GetChildCount() => childCount;
    /// <summary>
    /// An index outside 0 to childCount minus 1 throws the list's ArgumentOutOfRangeException here,
    /// where Unity throws a UnityException saying the child is out of bounds.
    /// </summary>
    public Transform GetChild(int index) => m_Children[index];
    public Transform Find(string n)
    {
        Transform t = this;
        foreach (var part in n.Split('/'))
            if ((t = t.m_Children.FirstOrDefault(c => c.name == part)) is null) return null;
        return t;
    }
    [Obsolete("FindChild has been deprecated. Use Transform.Find instead")] public Transform FindChild(string n) => Find(n);
    List<Transform> Siblings() => m_Parent is not null ? m_Parent.m_Children
        : Engine.objects.Where(g => g.transform.m_Parent is null && !g.m_Prefab).Select(g => g.transform).ToList();
    public int GetSiblingIndex() => Siblings().IndexOf(this);
    public void SetAsFirstSibling()
    {
        if (m_Parent is null) { Engine.objects.Remove(gameObject); Engine.objects.Insert(0, gameObject); return; }
        m_Parent.m_Children.Remove(this);
        m_Parent.m_Children.Insert(0, this);
    }

    public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
    public void Translate(float x, float y, float z, Transform relativeTo)
    {
        var v = new Vector3(x, y, z);
        position += relativeTo ? relativeTo.rotation * v : v;
    }
    public Vector3 TransformPoint(Vector3 position)
    {
        var p = m_LocalRotation * Vector3.Scale(m_LocalScale, position) + m_LocalPosition;
        return m_Parent is null ? p : m_Parent.TransformPoint(p);
    }
    public Vector3 InverseTransformPoint(Vector3 position)
    {
        var p = m_Parent is null ? position : m_Parent.InverseTransformPoint(position);
        return Div(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
    }
    static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);

    public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
}

public class RectTransform : Transform
{
    /// <summary>
    /// anchoredPosition here is just the x and y of localPosition. Unity measures it from the
    /// anchors' reference point to the pivot, so the two agree only when that reference point sits
    /// at the parent's pivot.
    /// </summary>
    public Vector2 anchoredPosition
    {
        get => new Vector2(m_LocalPosition.x, m_LocalPosition.y);
        set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
    }
}
