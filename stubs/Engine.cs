// Stand-in for the game engine, which does not run here: objects, the scene and its frame loop.
using System.Collections;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute { }

public class ExecuteInEditMode : Attribute { }

public class Object
{
    public string name;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        Dictionary<Object, Object> map = new();
        var clone = Clone(original, map);
        map.Values.OfType<Component>().ToList().ForEach(c => Remap(c, map));
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        Engine.Add(clone);
        return clone;
    }

    /// <summary>
    /// Destroy takes only GameObjects here, and a component makes the cast throw; Unity would
    /// remove just that component.
    /// </summary>
    public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add(((GameObject)obj, Engine.now + t));

    public static T[] FindObjectsOfType<T>() => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

    static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
    {
        // The clone keeps the original's name, where Unity appends "(Clone)".
        var g = new GameObject(original.name) { tag = original.tag };
        g.SetActive(original.activeSelf);
        g.transform.localPosition = original.transform.localPosition;
        map[original] = g;
        map[original.transform] = g.transform;
        foreach (var c in original.components)
        {
            // Fields are copied shallowly, so a list, or an array not of Objects, stays shared
            // with the original, where Unity copies serialized fields into the clone.
            var k = (Component)c.MemberwiseClone();
            k.gameObject = g;
            (k as Animator)?.triggers = new();
            g.components.Add((Component)(map[c] = k));
        }
        foreach (var child in original.transform.children)
        {
            Clone(child.gameObject, map).transform.SetParent(g.transform);
        }
        return g;
    }

    // Points the clone's references into the original's hierarchy at their clones.
    static void Remap(Component c, Dictionary<Object, Object> map)
    {
        foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            var v = f.GetValue(c);
            if (v is Object[] a)
            {
                var b = (Object[])a.Clone();
                for (int i = 0; i < b.Length; i++)
                {
                    b[i] = b[i] != null && map.TryGetValue(b[i], out var m) ? m : b[i];
                }
                f.SetValue(c, b);
            }
            else if (v is Object o && map.TryGetValue(o, out var k))
            {
                f.SetValue(c, k);
            }
        }
    }
}

public class Component : Object
{
    internal bool awoken, started, on;

    public GameObject gameObject { get; internal set; }

    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public bool CompareTag(string tag) => gameObject.tag == tag;
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);

    public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);

    public static void print(object message) => Console.WriteLine(message);
}

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class GameObject : Object
{
    public string tag;
    public readonly Transform transform;
    internal readonly List<Component> components = new();
    internal bool inScene;

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
    }

    public bool activeSelf { get; private set; } = true;

    internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value)
    {
        activeSelf = value;
        Engine.Tree(this).ToList().ForEach(Engine.Wake);
    }
}

public class Transform : Component
{
    Transform _parent;
    internal readonly List<Transform> children = new();
    internal Vector3 localPosition;
    public Quaternion rotation = Quaternion.identity;

    public Vector3 position
    {
        // A child's world position ignores its parent's rotation, which Unity applies.
        get => _parent == null ? localPosition : _parent.position + localPosition;
        set => localPosition = _parent == null ? value : value - _parent.position;
    }

    public Transform parent
    {
        get => _parent;
        set
        {
            var p = position;
            SetParent(value);
            position = p;
        }
    }

    internal void SetParent(Transform p)
    {
        _parent?.children.Remove(this);
        _parent = p;
        p?.children.Add(this);
    }

    public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
}

public static class Engine
{
    public static Action[] scenes;
    internal static int active;
    internal static int? pending;
    internal static double now, fixedNow;
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<(MonoBehaviour owner, IEnumerator it, double at)> routines = new();
    internal static readonly List<(GameObject go, double at)> destroys = new();
    static HashSet<(Collider, Collider)> touching = new();

    public static void Add(GameObject go)
    {
        foreach (var g in Tree(go).ToList())
        {
            g.inScene = true;
            objects.Add(g);
            Wake(g);
        }
    }

    public static void Load(int i)
    {
        objects.ToList().ForEach(Remove);
        pending = null;
        scenes[active = i]();
    }

    public static void Press(KeyCode key) => Input.keys.Add(key);

    public static void Frame(float length)
    {
        float dt = Time.deltaTime = length * Time.timeScale;
        Time.time = (float)(now += dt);
        Debug.lines.Clear();
        foreach (var mb in Behaviours().Where(b => b.on && !b.started))
        {
            mb.started = true;
            Call(mb, "Start");
        }
        for (Time.deltaTime = 0.02f; fixedNow + 0.0199 <= now; fixedNow += 0.02)
        {
            Send("FixedUpdate");
            Contacts();
        }
        Time.deltaTime = dt;
        Send("Update");
        Array.ForEach(Object.FindObjectsOfType<Animator>(), a => a.Tick());
        foreach (var r in routines.Where(r => r.at <= now).ToList().Where(routines.Contains))
        {
            Step(r.owner, r.it);
        }
        foreach (var d in destroys.Where(d => d.at <= now).ToList())
        {
            destroys.Remove(d);
            Remove(d.go);
        }
        Input.keys.Clear();
        if (pending != null)
        {
            Load(pending.Value);
        }
    }

    internal static void Step(MonoBehaviour owner, IEnumerator it)
    {
        routines.RemoveAll(r => r.it == it);
        if (it.MoveNext())
        {
            routines.Add((owner, it, now + (it.Current is WaitForSeconds w ? w.seconds : 0)));
        }
    }

    internal static IEnumerable<GameObject> Tree(GameObject go) => go.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(go);

    // Awake once the object is live and active; OnEnable or OnDisable as it turns on or off.
    internal static void Wake(GameObject go)
    {
        bool act = go.inScene && go.activeInHierarchy;
        foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
        {
            if (act && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.on != (act && mb.enabled))
            {
                mb.on = !mb.on;
                Call(mb, mb.on ? "OnEnable" : "OnDisable");
            }
        }
    }

    internal static void Send(GameObject go, string method, params object[] args) => go.components.OfType<MonoBehaviour>().Where(b => b.on).ToList().ForEach(mb => Call(mb, method, args));

    static void Send(string method)
    {
        foreach (var mb in Behaviours().Where(b => b.started && b.on))
        {
            Call(mb, method);
        }
    }

    static List<MonoBehaviour> Behaviours() => objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

    static void Call(MonoBehaviour mb, string method, params object[] args) => mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(mb, args);

    static void Remove(GameObject go)
    {
        var all = Tree(go).Where(g => g.inScene).ToList();
        all.ForEach(g => g.inScene = false);
        all.ForEach(Wake);
        objects.RemoveAll(all.Contains);
        routines.RemoveAll(r => all.Contains(r.owner.gameObject));
    }

    // OnCollisionEnter on both sides when two colliders' boxes begin to overlap.
    static void Contacts()
    {
        var cs = Object.FindObjectsOfType<Collider>();
        // Any two overlapping boxes get OnCollisionEnter even with no Rigidbody on either, where
        // Unity sends collision messages only when at least one of them has a Rigidbody.
        var pairs = cs.SelectMany((a, i) => cs.Skip(i + 1).Where(a.Overlaps).Select(b => (a, b))).ToHashSet();
        foreach (var (a, b) in pairs.Except(touching))
        {
            Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
            Send(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
        }
        touching = pairs;
    }
}
