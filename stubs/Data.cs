// Stand-in for the Unity engine's saved settings, resources, audio and input (UnityEngine): PlayerPrefs
// kept in a file of the working folder, Resources read from the Resources folder beside the program,
// audio sources that keep time on the dsp clock without making a sound, and the touches and keys
// that the host hands on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FileName))
                    foreach (string[] f in File.ReadAllLines(FileName).Select(l => l.Split('\t')))
                        values[f[1]] = f[0] == "f" ? float.Parse(f[2], CultureInfo.InvariantCulture) : f[0] == "i" ? int.Parse(f[2]) : (object)f[2];
                return values;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();

        public static void Save() => File.WriteAllLines(FileName, Values.Select(p =>
            (p.Value is float ? "f" : p.Value is int ? "i" : "s") + "\t" + p.Key + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public enum AudioDataLoadState { Unloaded, Loaded }

    public class AudioClip : Object
    {
        public float length;
        public AudioDataLoadState loadState = AudioDataLoadState.Loaded;
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path);
            if (systemTypeInstance == typeof(TextAsset) && File.Exists(file + ".txt"))
                return new TextAsset { name = path, text = File.ReadAllText(file + ".txt") };
            if (systemTypeInstance == typeof(AudioClip) && File.Exists(file + ".wav"))
                return new AudioClip { name = path, length = WavLength(File.ReadAllBytes(file + ".wav")) };
            return null;
        }

        // Seconds of sound in a WAV file: the data chunk's size over the fmt chunk's bytes per second.
        static float WavLength(byte[] wav)
        {
            int bytesPerSecond = 0;
            for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4))
            {
                string chunk = System.Text.Encoding.ASCII.GetString(wav, at, 4);
                if (chunk == "fmt ") bytesPerSecond = BitConverter.ToInt32(wav, at + 16);
                if (chunk == "data") return (float)BitConverter.ToInt32(wav, at + 4) / bytesPerSecond;
            }
            return 0;
        }
    }

    public static class AudioSettings
    {
        public static double dspTime { get; internal set; }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing, paused;
        double played, startTime;

        public bool isPlaying => playing && !paused && clip != null;

        public void Play() => PlayScheduled(AudioSettings.dspTime);
        public void PlayScheduled(double time) { playing = true; paused = false; played = 0; startTime = time; }
        public void Pause() => paused = true;
        public void UnPause() => paused = false;
        public void Stop() { playing = false; paused = false; played = 0; }

        internal void Advance(double frame)
        {
            if (!playing || paused || clip == null || AudioListener.pause) return;
            played += Math.Max(0, Math.Min(frame, AudioSettings.dspTime - startTime));
            if (played < clip.length) return;
            if (loop) played -= clip.length;
            else Stop();
        }
    }

    public enum KeyCode { None, Escape, H, J, K, L }

    public enum TouchPhase { Began, Stationary }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly List<Touch> fingers = new List<Touch>();
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), lastHeld = new HashSet<KeyCode>();
        static Touch[] touches = new Touch[0];
        static bool mouse, lastMouse;

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !lastHeld.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && lastHeld.Contains(key);
        // Mouse button 0 follows the first touch, as on a phone.
        public static bool GetMouseButtonDown(int button) => mouse && !lastMouse;
        public static bool GetMouseButtonUp(int button) => !mouse && lastMouse;

        /// <summary>Host: a finger goes down at a screen point and stays there.</summary>
        public static void Press(Vector2 position) => fingers.Add(new Touch { position = position, phase = TouchPhase.Began });
        /// <summary>Host: every finger goes up.</summary>
        public static void Lift() => fingers.Clear();
        /// <summary>Host: a key goes down or up.</summary>
        public static void Press(KeyCode key) => keys.Add(key);
        public static void Release(KeyCode key) => keys.Remove(key);

        internal static void NextFrame()
        {
            touches = fingers.ToArray();
            for (int i = 0; i < fingers.Count; i++) fingers[i] = new Touch { position = fingers[i].position, phase = TouchPhase.Stationary };
            lastHeld = held;
            held = new HashSet<KeyCode>(keys);
            lastMouse = mouse;
            mouse = touches.Length > 0;
        }
    }
}
