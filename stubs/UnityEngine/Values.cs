// Stand-in for the Unity engine, not the engine itself: maths, assets, the animator, the camera
// and input; only what the game's scripts and the example call.
// Sounds and animator triggers are printed.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0, 0);
    public float sqrMagnitude => x * x + y * y;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public override string ToString() => $"({x:0.00}, {y:0.00})";
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Quaternion
{
    System.Numerics.Quaternion q;
    Quaternion(System.Numerics.Quaternion q) { this.q = q; }
    public static Quaternion identity => new Quaternion(System.Numerics.Quaternion.Identity);

    // Turns about z, then x, then y.
    public static Quaternion Euler(float x, float y, float z) =>
        new Quaternion(System.Numerics.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));

    public static Quaternion Inverse(Quaternion r) => new Quaternion(System.Numerics.Quaternion.Inverse(r.q));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);

    public static Vector3 operator *(Quaternion r, Vector3 v)
    {
        var t = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.x, v.y, v.z), r.q);
        return new Vector3(t.X, t.Y, t.Z);
    }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color red => new Color(1, 0, 0);
    public static Color white => new Color(1, 1, 1);
    public static Color operator *(Color c, float d) => new Color(c.r * d, c.g * d, c.b * d, c.a * d);

    public static Color Lerp(Color from, Color to, float t)
    {
        t = Math.Clamp(t, 0, 1);
        return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
    }

    public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
}

public static class Mathf
{
    public const float Rad2Deg = 180 / MathF.PI;
    public const float Deg2Rad = MathF.PI / 180;
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
}

public static class Random
{
    static readonly System.Random random = new System.Random();
    /// <summary>
    /// The maximum is never returned, since NextDouble stays below 1, unlike Unity's float Range,
    /// which includes max.
    /// </summary>
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Time
{
    public static float time { get; internal set; }
    /// <summary>
    /// Every frame lasts exactly 0.02 s, unlike Unity, where deltaTime follows the real frame time.
    /// </summary>
    public static float deltaTime => 0.02f;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public enum KeyCode { R }

public enum ForceMode2D { Force, Impulse }

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public class SerializeField : Attribute
{
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}

public class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max) { }
}

public class CreateAssetMenuAttribute : Attribute
{
    public string fileName, menuName;
    public int order;
}

public class Animator : Behaviour
{
    public List<string> triggers = new();
    public Dictionary<int, bool> bools = new();

    /// <summary>
    /// string.GetHashCode is randomized per process on .NET, so ids differ between runs, unlike
    /// Unity's fixed hash.
    /// </summary>
    public static int StringToHash(string name) => name.GetHashCode();

    public void SetBool(int id, bool value) => bools[id] = value;

    public void SetTrigger(string name)
    {
        triggers.Add(name);
        Debug.Log($"{transform.parent?.gameObject.name ?? gameObject.name} animator: {name}");
    }
}

public class Texture : Object
{
}

public class AudioClip : Object
{
}

public class Material : Object
{
    public Dictionary<string, Texture> textures = new();
    public Dictionary<string, Color> vectors = new();
    public void SetTexture(string property, Texture texture) => textures[property] = texture;
    public void SetVector(string property, Color value) => vectors[property] = value;
}

public class Renderer : Component
{
    Material own;
    public Material material => own ??= new Material();
}

public class AudioSource : Behaviour
{
    public List<AudioClip> played = new();

    public void PlayOneShot(AudioClip clip)
    {
        played.Add(clip);
        Debug.Log($"sound: {clip.name}");
    }
}

public struct Keyframe
{
    public float time, value;
    public Keyframe(float time, float value) { this.time = time; this.value = value; }
}

// Straight lines between keys.
public class AnimationCurve
{
    public Keyframe[] keys;
    public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

    public float Evaluate(float time)
    {
        if (time <= keys[0].time) return keys[0].value;
        for (int i = 1; i < keys.Length; i++)
            if (time <= keys[i].time)
                return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
        return keys[keys.Length - 1].value;
    }
}

// Orthographic, onto a fixed 1920 x 1080 screen.
public class Camera : Behaviour
{
    public float orthographicSize = 5;
    /// <summary>
    /// Any active camera is returned, with no check of the MainCamera tag that Unity's Camera.main
    /// needs.
    /// </summary>
    public static Camera main => Object.FindObjectOfType<Camera>();

    public Vector3 WorldToScreenPoint(Vector3 p)
    {
        Vector3 c = transform.position;
        float scale = 540 / orthographicSize;
        return new Vector3(960 + (p.x - c.x) * scale, 540 + (p.y - c.y) * scale, p.z - c.z);
    }
}

// The host plugs pads in, holds and lets go buttons, sets axes and presses keys.
public static class Input
{
    public static List<string> pads = new();
    public static Dictionary<string, float> axes = new();
    static HashSet<string> held = new(), down = new(), pressed = new();

    public static string[] GetJoystickNames() => pads.ToArray();
    public static bool GetButton(string name) => held.Contains(name);
    public static bool GetButtonDown(string name) => down.Contains(name);
    public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
    public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());

    public static void Press(string name)
    {
        if (held.Add(name)) pressed.Add(name);
    }

    public static void Release(string name) => held.Remove(name);
    public static void PressKey(KeyCode key) => pressed.Add(key.ToString());

    public static void Reset()
    {
        pads.Clear();
        axes.Clear();
        held.Clear();
        pressed.Clear();
    }

    internal static void NextFrame()
    {
        down = pressed;
        pressed = new();
    }
}
