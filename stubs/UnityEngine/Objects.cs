// Stand-in for the Unity engine, not the engine itself: objects, transforms, behaviours, 2D
// physics with circle colliders and no collision response, and the frame loop; only what the
// game's scripts and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        T copy = Copy(original);
        Transform root = Root(copy).transform;
        root.position = position;
        root.rotation = rotation;
        return copy;
    }

    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
    {
        T copy = Copy(original);
        Transform root = Root(copy).transform;
        if (worldPositionStays) root.parent = parent; else root.parentField = parent;
        return copy;
    }

    // Copies the whole hierarchy; references to anything inside it point at the copies.
    static T Copy<T>(T original) where T : Object
    {
        GameObject root = Root(original);
        var map = new Dictionary<object, object>();
        foreach (GameObject g in Engine.objects.Where(o => o.transform.IsUnder(root.transform)).ToList())
        {
            map[g] = g.MemberwiseClone();
            foreach (Component c in g.components) map[c] = c.MemberwiseClone();
        }
        foreach (object o in map.Values) Remap(o, map);
        Engine.objects.AddRange(map.Values.OfType<GameObject>());
        var copyRoot = (GameObject)map[root];
        copyRoot.transform.parentField = null;
        // The copy's root is made active here, unlike Unity, where a copy keeps the original's
        // active state, so copies of inactive prefabs come out active.
        copyRoot.SetActive(true);
        return (T)map[original];
    }

    static void Remap(object o, Dictionary<object, object> map)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                object v = f.GetValue(o);
                if (v is Array a) v = a.Clone();
                else if (v is ICollection) v = Activator.CreateInstance(v.GetType(), v);
                if (v is IList list)
                    for (int i = 0; i < list.Count; i++)
                        if (list[i] != null && map.TryGetValue(list[i], out object m)) list[i] = m;
                f.SetValue(o, v != null && map.TryGetValue(v, out object n) ? n : v);
            }
    }

    static GameObject Root(Object o) => o as GameObject ?? ((Component)o).gameObject;

    /// <summary>
    /// Only GameObjects can be destroyed here: a component throws on the cast, and the hierarchy is
    /// later dropped from the object list without OnDestroy, unlike Unity, which also destroys
    /// components and calls OnDestroy.
    /// </summary>
    public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add(((GameObject)obj, Time.time + t));

    public static T FindObjectOfType<T>() where T : Object => Engine.Components<T>().FirstOrDefault();
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public Transform transform;
    public List<Component> components = new();
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        // No Awake runs here; it waits for the next Engine.Frame, unlike Unity, which calls Awake
        // during AddComponent on an active object.
        var c = new T { gameObject = this };
        if (c is Transform t)
        {
            components.Remove(transform);
            transform = t;
        }
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

    public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

    public T GetComponentInParent<T>() where T : class
    {
        for (Transform t = transform; t != null; t = t.parent)
            if (t.GetComponent<T>() is T c) return c;
        return null;
    }
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
}

public class WaitForSeconds
{
    public float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;
    internal List<(IEnumerator routine, float at)> routines = new();
    internal List<(string method, float at, float repeat)> invokes = new();

    // Runs to the first yield now; null resumes next frame, WaitForSeconds once its time has passed.
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext())
            routines.Add((routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : Time.deltaTime)));
    }

    /// <summary>
    /// A method name that does not exist is skipped silently when due, unlike Unity, which logs an
    /// error.
    /// </summary>
    public void Invoke(string method, float time) => invokes.Add((method, Time.time + time, -1));
    public void InvokeRepeating(string method, float time, float repeatRate) => invokes.Add((method, Time.time + time, repeatRate));
    public void CancelInvoke(string method) => invokes.RemoveAll(i => i.method == method);
    public bool IsInvoking(string method) => invokes.Any(i => i.method == method);

    internal void RunDue()
    {
        var due = routines.Where(r => Time.time >= r.at - 0.001f).ToList();
        routines.RemoveAll(due.Contains);
        foreach (var r in due) StartCoroutine(r.routine);
        foreach (var i in invokes.ToList())
            if (Time.time >= i.at - 0.001f && invokes.Remove(i))
            {
                if (i.repeat >= 0) invokes.Add((i.method, i.at + i.repeat, i.repeat));
                Engine.Call(this, i.method);
            }
    }
}

public class Transform : Component
{
    internal Transform parentField;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);

    // Setting the parent keeps the world position and rotation.
    public Transform parent
    {
        get => parentField;
        set
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parentField = value;
            position = p;
            rotation = r;
        }
    }

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
    public Vector3 right => rotation * new Vector3(1, 0, 0);
    public Vector3 up => rotation * new Vector3(0, 1, 0);
    public Vector3 forward => rotation * new Vector3(0, 0, 1);

    internal bool IsUnder(Transform root)
    {
        for (Transform t = this; t != null; t = t.parent)
            if (t == root) return true;
        return false;
    }
}

public class RectTransform : Transform
{
}

// The host's side: the objects of the scene and the frame loop that drives them.
public static class Engine
{
    public static List<GameObject> objects = new();
    internal static List<(GameObject obj, float at)> destroys = new();
    internal static string sceneToLoad;

    // Every object goes and the scene is built again by the builder registered for its name.
    public static void Load(string scene)
    {
        objects.Clear();
        destroys.Clear();
        Physics2D.touching.Clear();
        SceneManagement.SceneManager.builders[scene]();
    }

    internal static IEnumerable<T> Components<T>() =>
        objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();

    internal static object Call(object target, string method, params object[] args)
    {
        try
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.Log(e.InnerException);
            return null;
        }
    }

    static void Run(string method)
    {
        foreach (MonoBehaviour b in Components<MonoBehaviour>())
            if (b.enabled && b.gameObject.activeInHierarchy) Call(b, method);
    }

    // One frame of Time.deltaTime, which is also the physics step.
    public static void Frame()
    {
        Input.NextFrame();
        foreach (MonoBehaviour b in Components<MonoBehaviour>().Where(b => !b.awoken))
        {
            b.awoken = true;
            Call(b, "Awake");
        }
        foreach (MonoBehaviour b in Components<MonoBehaviour>().Where(b => b.enabled && !b.started))
        {
            b.started = true;
            if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
        }
        Run("FixedUpdate");
        Physics2D.Step();
        Run("Update");
        foreach (GameObject o in objects.ToList())
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>())
                if (o.activeInHierarchy) b.RunDue(); else b.routines.Clear();
        foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
        {
            destroys.Remove(d);
            objects.RemoveAll(o => o.transform.IsUnder(d.obj.transform));
        }
        Time.time += Time.deltaTime;
        string scene = sceneToLoad;
        sceneToLoad = null;
        if (scene != null) Load(scene);
    }
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float angularVelocity;
    public bool simulated = true;
    public float drag;

    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
        velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
}

// Every collider is a circle.
public class Collider2D : Behaviour
{
    public float radius = 0.5f;
}

public class AreaEffector2D : Behaviour
{
    public float forceAngle;
}

public class Collision2D
{
    public GameObject gameObject;
}

public struct RaycastHit2D
{
    public Transform transform;
}

public static class Physics2D
{
    internal static HashSet<(Collider2D, Collider2D)> touching = new();

    static List<Collider2D> Colliders() => Engine.Components<Collider2D>()
        .Where(c => c.enabled && c.GetComponent<Rigidbody2D>()?.simulated != false).ToList();

    // The nearest collider that the circle touches, swept from origin along direction.
    public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask = -1)
    {
        var hit = new RaycastHit2D();
        float nearest = float.MaxValue, length = MathF.Sqrt(direction.sqrMagnitude);
        float dx = direction.x / length, dy = direction.y / length;
        foreach (Collider2D c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
        {
            Vector2 centre = c.transform.position;
            float mx = origin.x - centre.x, my = origin.y - centre.y, reach = radius + c.radius;
            float b = mx * dx + my * dy, k = mx * mx + my * my - reach * reach;
            float t = k <= 0 ? 0 : b > 0 || b * b < k ? -1 : -b - MathF.Sqrt(b * b - k);
            if (t >= 0 && t <= distance && t < nearest)
            {
                nearest = t;
                hit.transform = c.transform;
            }
        }
        return hit;
    }

    internal static void Step()
    {
        foreach (Rigidbody2D body in Engine.Components<Rigidbody2D>().Where(b => b.simulated))
        {
            body.velocity *= 1 / (1 + body.drag * Time.deltaTime);
            body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            body.transform.rotation = Quaternion.Euler(0, 0, body.angularVelocity * Time.deltaTime) * body.transform.rotation;
        }
        List<Collider2D> colliders = Colliders();
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                Vector2 d = a.transform.position - b.transform.position;
                if (d.sqrMagnitude > (a.radius + b.radius) * (a.radius + b.radius)) continue;
                now.Add((a, b));
                if (touching.Contains((a, b)) || touching.Contains((b, a))) continue;
                Send(a, b);
                Send(b, a);
            }
        touching = now;
    }

    // Sent to every MonoBehaviour of the object, disabled ones included.
    static void Send(Collider2D to, Collider2D other)
    {
        foreach (MonoBehaviour m in to.gameObject.components.OfType<MonoBehaviour>().ToList())
            Engine.Call(m, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
    }
}
