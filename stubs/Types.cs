// Stand-in for the game engine: maths, time, input, settings and small components. No sound,
// renderer or physics solver: sounds are printed, lines kept, and an impulse only sets a velocity.
using System.Globalization;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 up => new(0, 1, 0);

    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

    /// <summary>
    /// A zero vector normalizes to NaN here, where Unity returns the zero vector.
    /// </summary>
    public Vector3 normalized => this * (1 / magnitude);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;

    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        var d = target - current;
        return d.magnitude <= maxDistanceDelta ? target : current + d.normalized * maxDistanceDelta;
    }
}

public record struct Quaternion(N.Quaternion value)
{
    public static Quaternion identity => new(N.Quaternion.Identity);

    public static Quaternion LookRotation(Vector3 forward)
    {
        var f = forward.normalized;
        return new(N.Quaternion.CreateFromYawPitchRoll((float)Math.Atan2(f.x, f.z), -(float)Math.Asin(f.y), 0));
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Slerp(a.value, b.value, t));
}

public static class Time
{
    public static float deltaTime, time, timeScale = 1;
}

public static class Random
{
    static System.Random random = new();

    public static void InitState(int seed) => random = new System.Random(seed);

    public static int Range(int min, int max) => random.Next(min, max);

    /// <summary>
    /// The upper bound is never returned here, while Unity's float Range can return it.
    /// </summary>
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public enum KeyCode
{
    Q, W, E, A, S, D, Space, Escape
}

public static class Input
{
    internal static readonly HashSet<KeyCode> keys = new();

    public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
}

/// <summary>
/// Keeps its floats in a file in the working directory, a "key=value" a line.
/// </summary>
public static class PlayerPrefs
{
    public const string path = "PlayerPrefs.txt";

    public static float GetFloat(string key) => Read().GetValueOrDefault(key);

    public static void SetFloat(string key, float value)
    {
        var prefs = Read();
        prefs[key] = value;
        File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));
    }

    static Dictionary<string, float> Read() => (File.Exists(path) ? File.ReadAllLines(path) : []).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture));
}

public static class Debug
{
    public static readonly List<(Vector3 start, Vector3 end)> lines = new();

    public static void DrawLine(Vector3 start, Vector3 end) => lines.Add((start, end));
}

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public AudioClip clip;

    public void Play() => Console.WriteLine("music: " + clip.name);

    public void Stop() { }

    public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
}

public class Animator : Behaviour
{
    public List<string> triggers = new();

    /// <summary>
    /// A looping clip: every length seconds, the events are called by name on this object's behaviours.
    /// </summary>
    public float length;
    public string[] events;
    float played;

    public void SetTrigger(string name) => triggers.Add(name);

    internal void Tick()
    {
        if (enabled && events != null && (played += Time.deltaTime) >= length)
        {
            played -= length;
            Array.ForEach(events, e => Engine.Send(gameObject, e));
        }
    }
}

public enum ForceMode
{
    Impulse
}

public class Rigidbody : Component
{
    public float mass = 1;
    public Vector3 velocity;

    public void AddForce(Vector3 force, ForceMode mode) => velocity += force * (1 / mass);
}

/// <summary>
/// A box of half size extents around the object's position.
/// </summary>
public class Collider : Component
{
    public Vector3 extents;

    internal bool Overlaps(Collider o)
    {
        var d = transform.position - o.transform.position;
        return Math.Abs(d.x) < extents.x + o.extents.x && Math.Abs(d.y) < extents.y + o.extents.y && Math.Abs(d.z) < extents.z + o.extents.z;
    }
}

public class Collision
{
    public Collider collider;
}
