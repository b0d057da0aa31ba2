// Stand-in for the Unity engine, written for Play2StayRunner: scenes (host-registered builders), Resources, PlayerPrefs, Time, Input, Camera.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string active = "";
        internal static string pending;
        internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName) { pending = sceneName; }

        /// <summary>
        /// The mode is ignored, so an Additive load is requested the same way as a Single one,
        /// where Unity keeps the scenes already loaded; sceneLoaded also always reports Single.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { pending = sceneName; }

        // progress reaches 0.9 at the end of the first frame; the scene loads once allowSceneActivation is true.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { scene = sceneName };
            loading.Add(op);
            return op;
        }

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        internal static void RaiseLoaded() { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }

        internal static void Reset() { active = ""; pending = null; loading.Clear(); sceneLoaded = null; }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }
    }

    // Values kept as "s:text" / "i:number" in a JSON file chosen by the host (in memory only until one is set).
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values = new Dictionary<string, string>();
        internal static string file;

        internal static void Open(string path)
        {
            file = path;
            values = path != null && File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        private static void Save() { if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values)); }

        private static string Get(string key, string kind) { return values.TryGetValue(key, out string v) && v.StartsWith(kind) ? v.Substring(2) : null; }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "s:") ?? defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
        public static void SetString(string key, string value) { values[key] = "s:" + value; Save(); }
        public static void SetInt(string key, int value) { values[key] = "i:" + value; Save(); }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); Save(); }
    }

    // One frame is one fixed step of 0.02 s.
    public static class Time
    {
        internal static int frame;

        public static float time { get { return frame * fixedDeltaTime; } }
        public static float deltaTime { get { return fixedDeltaTime; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public enum KeyCode { None, Space, A, D, E, F, G, L, M, S, W, UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift }

    // Keys are fed by the host (EngineHost.PressKey/HoldKey/ReleaseKey); axes are raw -1/0/1 from the arrow and WASD keys.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static float GetAxis(string axisName)
        {
            // Any name other than Horizontal reads the vertical keys, where Unity throws for an
            // axis that is not set up.
            bool h = axisName == "Horizontal";
            float plus = held.Contains(h ? KeyCode.RightArrow : KeyCode.UpArrow) || held.Contains(h ? KeyCode.D : KeyCode.W) ? 1 : 0;
            float minus = held.Contains(h ? KeyCode.LeftArrow : KeyCode.DownArrow) || held.Contains(h ? KeyCode.A : KeyCode.S) ? 1 : 0;
            return plus - minus;
        }
    }

    public class Camera : Behaviour
    {
        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.objects)
                    if (go.activeInHierarchy && go.tag == "MainCamera")
                        foreach (Camera c in go.GetComponents<Camera>()) if (c.enabled) return c;
                return null;
            }
        }
    }
}
