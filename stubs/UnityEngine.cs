// A plain stand-in for the Unity engine, which can't be had here: only the members that the
// scripts in src/ and the start in example/ use, keeping their state in memory. Nothing is heard
// or drawn: a one-shot sound and a warning are written to the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        bool destroyed;

        // As in Unity, a destroyed object tests false.
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static void Destroy(Object o) => o.destroyed = true;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component { }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject()
        {
            transform = AddComponent<Transform>();
        }
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => activeSelf = value;
    }

    /// <summary>Enumerating a transform gives its children, as in Unity.</summary>
    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        public Quaternion rotation;

        public Transform parent
        {
            set => value.children.Add(this);
        }
        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public struct Quaternion
    {
        public System.Numerics.Quaternion value;

        // Unity turns about z, then x, then y: roll, pitch, then yaw.
        public static Quaternion Euler(float x, float y, float z) => new Quaternion
        {
            value = System.Numerics.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180)
        };
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float pitch = 1;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) =>
            Console.WriteLine(gameObject.name + " plays once: " + clip.name + (mute ? " (muted)" : ""));
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public static class Resources
    {
        /// <summary>Each file under Resources/path beside the program is a clip named after it.</summary>
        public static Object[] LoadAll(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder))
            {
                return new Object[0];
            }
            return Directory.GetFiles(folder).OrderBy(f => f)
                .Select(f => new AudioClip { name = Path.GetFileNameWithoutExtension(f) }).ToArray<Object>();
        }
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // The int max is never returned; the float max can be.
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (max - min) * random.Next(0x1000001) / (float)0x1000000;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
    }
}
