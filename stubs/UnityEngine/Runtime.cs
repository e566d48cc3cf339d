// Stand-in for the Unity engine's static services: Time, Debug, Application, SceneManager,
// PlayerPrefs (in memory) and Screen. One frame is 0.02 s; the host (Engine) advances them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float time => (float)Math.Round(Engine.time, 6);
        public static float deltaTime => (float)Engine.FrameTime * timeScale;
        public static float fixedDeltaTime => (float)Engine.FrameTime;
        public static float realtimeSinceStartup => (float)Math.Round(Engine.realtime, 6);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString());
        public static void LogError(object message) => Engine.Log("Error: " + message);
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Application
    {
        public static int loadedLevel => Engine.loadedScene;
        public static void LoadLevel(string name) => Engine.RequestScene(Engine.SceneIndex(name));
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static void DeleteAll() => ints.Clear();
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1280 by 720 here, while Unity reports the current window or
        /// display size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    }
}
