// Stand-in for the Unity engine: only the members that the scripts, the example and the tests call.
// Engine.Run is the host's side: it runs the engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 up => new Vector2(0, 1);
    public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero, up = new Vector3(0, 1), down = new Vector3(0, -1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    public static Vector3 operator *(float f, Vector3 a) => a * f;
}

public struct Quaternion { public static Quaternion identity; }
public struct Ray { public Vector3 origin; }
public struct RaycastHit { public Vector3 point; }
public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public class Object
{
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
    {
        // The clone keeps the original's name, where Unity appends "(Clone)", and no Awake runs on
        // it, unlike Unity.
        GameObject clone = new GameObject(original.name) { tag = original.tag };
        clone.SetActive(original.activeSelf);
        clone.transform.SetParent(parent);
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        foreach (Component c in original.components)
            clone.add(c.copy());
        foreach (Transform child in original.transform.children)
            Instantiate(child.gameObject, position + child.localPosition, rotation, clone.transform);
        return clone;
    }

    /// <summary>
    /// Removes the object at once, where Unity destroys it only at the end of the frame.
    /// </summary>
    public static void Destroy(GameObject o)
    {
        o.transform.SetParent(null);
        o.destroy();
    }
}

public class GameObject : Object
{
    internal static List<GameObject> all = new List<GameObject>();
    internal List<Component> components = new List<Component>();
    internal bool prefab, destroyed;
    public string name, tag = "Untagged";
    public Transform transform;
    public bool activeSelf { get; private set; } = true;

    // A prefab and its children stay out of the running scene; its clones run.
    public GameObject(string name = "", bool prefab = false)
    {
        this.name = name;
        this.prefab = prefab;
        transform = new Transform { gameObject = this };
        all.Add(this);
    }

    public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent?.gameObject.activeInHierarchy ?? !prefab);
    public bool CompareTag(string t) => tag == t;
    public void SetActive(bool active) { activeSelf = active; }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component, new() => (T)add(new T());

    internal Component add(Component c)
    {
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    public void SendMessage(string method, object value)
    {
        foreach (Component c in components.ToArray())
            Engine.call(c, method, value);
    }

    internal void destroy()
    {
        destroyed = true;
        all.Remove(this);
        transform.children.ForEach(child => child.gameObject.destroy());
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    internal virtual Component copy() => (Component)MemberwiseClone();
}

public class Transform : Component
{
    internal List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Quaternion rotation;
    public Transform parent { get; private set; }
    public int childCount => children.Count;
    public Transform GetChild(int i) => children[i];
    public int GetSiblingIndex() => parent?.children.IndexOf(this) ?? 0;

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    public void SetParent(Transform p)
    {
        Vector3 world = position;
        parent?.children.Remove(this);
        parent = p;
        p?.children.Add(this);
        position = world;
    }

    public void SetSiblingIndex(int i)
    {
        parent.children.Remove(this);
        parent.children.Insert(i, this);
    }
}

public class Behaviour : Component { public bool enabled = true; }

public class MonoBehaviour : Behaviour
{
    class Routine { public string name; public IEnumerator steps; public float time; public int frame; }
    List<Routine> routines = new List<Routine>();
    internal bool started;

    public void StartCoroutine(IEnumerator steps) { step(new Routine { steps = steps }); }
    public void StartCoroutine(string method) { step(new Routine { name = method, steps = (IEnumerator)Engine.call(this, method) }); }
    public void StopCoroutine(string method) { routines.RemoveAll(r => r.name == method); }
    public void StopAllCoroutines() { routines.Clear(); }

    // A WaitForSeconds waits in game time; anything else waits for the next frame.
    void step(Routine r)
    {
        routines.Remove(r);
        if (!r.steps.MoveNext())
            return;
        routines.Add(r);
        r.time = Time.time + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0);
        r.frame = Time.frameCount;
    }

    internal void resume()
    {
        foreach (Routine r in routines.ToArray())
            if (routines.Contains(r) && r.frame < Time.frameCount && r.time <= Time.time)
                step(r);
    }

    internal override Component copy()
    {
        MonoBehaviour c = (MonoBehaviour)base.copy();
        c.routines = new List<Routine>();
        return c;
    }
}

public class WaitForSeconds
{
    public float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public static class Time
{
    public static float time, deltaTime, fixedDeltaTime = 0.02f, timeScale = 1;
    public static int frameCount;
}

public static class Engine
{
    // Runs frames of 0.02 s for the given time, at least one.
    public static void Run(float seconds = 0)
    {
        for (int n = Math.Max(1, (int)Math.Round(seconds / 0.02f)); n > 0; n--)
        {
            Time.frameCount++;
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            each<MonoBehaviour>(b => { if (!b.started) { b.started = true; call(b, "Start"); } });
            // Moves each body by its velocity alone: there is no gravity, and constraints are
            // ignored, unlike Unity, where FreezeAll stops all movement.
            each<Rigidbody>(r => r.transform.position += r.velocity * Time.deltaTime);
            each<MonoBehaviour>(b => call(b, "Update"));
            each<MonoBehaviour>(b => b.resume());
        }
    }

    internal static void each<T>(Action<T> action) where T : Component
    {
        foreach (T c in GameObject.all.SelectMany(o => o.components).OfType<T>().ToArray())
            if (c.gameObject.activeInHierarchy && (c as Behaviour)?.enabled != false)
                action(c);
    }

    internal static object call(object target, string method, params object[] args)
    {
        MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        return m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public RigidbodyConstraints constraints;
}

public class MeshRenderer : Behaviour { public Material material; }
public class Collider : Behaviour { }
public class BoxCollider : Collider { public Vector3 size = new Vector3(1, 1, 1); }

public class Material
{
    public Color color;
    /// <summary>
    /// The property name is ignored and the main colour is always set, unlike Unity, which sets the
    /// named property.
    /// </summary>
    public void SetColor(string name, Color c) { color = c; }
}

public class ParticleSystem : Component
{
    public Color startColor;
    public bool isPlaying;
    public void Play() { isPlaying = true; }
    public void Stop() { isPlaying = false; }
    public void Clear() { }
    public MainModule main => new MainModule { system = this };

    public struct MainModule
    {
        internal ParticleSystem system;
        public Color startColor { get => system.startColor; set => system.startColor = value; }
    }
}

public class Camera : Behaviour
{
    public float orthographicSize;
    public int pixelWidth => Screen.width;
    public int pixelHeight => Screen.height;

    // An orthographic camera looking along +z.
    public Ray ScreenPointToRay(Vector3 p)
    {
        float h = orthographicSize, w = h * pixelWidth / pixelHeight;
        Vector3 offset = new Vector3((p.x / pixelWidth * 2 - 1) * w, (p.y / pixelHeight * 2 - 1) * h);
        return new Ray { origin = transform.position + offset };
    }
}

public static class Screen { public static int width = 1080, height = 1920; }

public static class Physics
{
    // The nearest enabled BoxCollider, an axis-aligned box, in the way of a ray along +z.
    public static bool Raycast(Ray ray, out RaycastHit hit)
    {
        float best = float.MaxValue;
        Engine.each<BoxCollider>(box =>
        {
            Vector3 p = box.transform.position - ray.origin, half = box.size * 0.5f;
            if (Math.Abs(p.x) <= half.x && Math.Abs(p.y) <= half.y && p.z - half.z >= 0 && p.z - half.z < best)
                best = p.z - half.z;
        });
        hit = new RaycastHit { point = ray.origin + new Vector3(0, 0, best) };
        return best < float.MaxValue;
    }
}

public static class Mathf
{
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Abs(float f) => Math.Abs(f);
}

public class WWW : IDisposable
{
    static HttpClient http = new HttpClient();
    public string text, error;

    public WWW(string url)
    {
        try { text = http.GetStringAsync(url).Result; }
        catch (Exception e) { error = e.Message; }
    }

    public void Dispose() { }
}

public static class PlayerPrefs
{
    static Dictionary<string, int> values = new Dictionary<string, int>();
    /// <summary>
    /// Values live only in memory for this run, unlike Unity, which saves them to disk.
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0) => values.GetValueOrDefault(key, defaultValue);
    public static void SetInt(string key, int value) { values[key] = value; }
    public static void DeleteAll() { values.Clear(); }
}

public static class Random
{
    public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
}

public static class Debug
{
    public static void Log(object message) { Console.WriteLine(message); }
    public static void LogError(object message) { Console.Error.WriteLine(message); }
}

public static class Application
{
    /// <summary>
    /// Only prints the address instead of opening it as Unity does.
    /// </summary>
    public static void OpenURL(string url) { Console.WriteLine("Open URL: " + url); }
}

public class TextAsset { public string text; }

// Data files shipped with the game, as Resources/<path>.csv beside the program.
public static class Resources
{
    public static T Load<T>(string path) where T : TextAsset, new()
    {
        // Reads a .csv file from disk and throws when it is missing, where Unity's Resources.Load
        // returns null.
        return new T { text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".csv")) };
    }
}
