// Stand-in for Unity's runtime services: Time, Input (fed by the start and the tests), PlayerPrefs (kept in a file),
// Random, Debug (the console), and the components that the scripts touch: Rigidbody, colliders, particles, audio.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        // Unity's default physics step; the stand-in runs FixedUpdate once a frame.
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    // Unity's key codes for the keys that the game reads.
    public enum KeyCode
    {
        Space = 32,
        A = 97,
        D = 100,
        N = 110,
        S = 115,
        W = 119,
        Y = 121,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, double> heldUntil = new Dictionary<KeyCode, double>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        static string typed = "";

        // What was typed since the last frame: characters, '\b' for backspace, '\n' for Enter.
        public static string inputString { get; private set; } = "";

        // A key goes down on the next frame and is held for holdSeconds (a terminal sends no key-up).
        public static void Press(KeyCode key, float holdSeconds)
        {
            if (!heldUntil.ContainsKey(key))
            {
                pressed.Add(key);
            }
            heldUntil[key] = Math.Max(heldUntil.GetValueOrDefault(key), Time.now + holdSeconds);
        }

        public static void Type(string text)
        {
            typed += text;
        }

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
            inputString = typed;
            typed = "";
            foreach (KeyCode key in heldUntil.Keys.ToArray())
            {
                if (heldUntil[key] < Time.now && !down.Contains(key))
                {
                    heldUntil.Remove(key);
                }
            }
        }

        internal static void Clear()
        {
            heldUntil.Clear();
            down.Clear();
            pressed.Clear();
            typed = inputString = "";
        }

        public static bool GetKey(KeyCode key)
        {
            return heldUntil.ContainsKey(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        // There is no mouse.
        public static bool GetMouseButton(int button)
        {
            return false;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string file = "PlayerPrefs.txt";

        // The file that keeps the prefs, one "key<TAB>value" a line.
        public static string path
        {
            get { return file; }
            set
            {
                file = value;
                values = null;
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                values ??= File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString());
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.GetValueOrDefault(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // The max is excluded; min when max <= min.
        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    public class Collider : Component
    {
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    // Nothing is drawn here, so a particle system has nothing to show when it plays.
    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    // There is no sound device: what plays and stops is said on the console.
    public class AudioSource : Behaviour
    {
        AudioClip last;

        public float volume { get; set; } = 1;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            last = clip;
            Debug.Log("[audio] plays " + clip?.name);
        }

        public void Stop()
        {
            Debug.Log("[audio] stops " + last?.name);
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
