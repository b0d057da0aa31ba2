// Stand-in for the Unity engine, written for Play2StayRunner: Application, SystemInfo, SystemLanguage.
namespace UnityEngine
{
    public enum SystemLanguage { English, Russian, Ukrainian, Belarusian }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static bool runInBackground { get; set; }

        public static SystemLanguage systemLanguage { get; } = SystemLanguage.English;

        public static void Quit() { EngineHost.Quit(); }

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

        // Like Unity, only messages logged on the engine's thread (the one running the frames) reach the handlers.
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (EngineHost.engineThread != 0 && EngineHost.engineThread != System.Environment.CurrentManagedThreadId) return;
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(condition, stackTrace, type);
        }

        internal static void ResetState() { logMessageReceived = null; runInBackground = false; }
    }

    public static class SystemInfo
    {
        // The device is its storage: the prefs file the host chose (the machine name while there is none).
        public static string deviceUniqueIdentifier { get { return "p2s-" + System.Environment.MachineName.ToLowerInvariant() + (PlayerPrefs.file == null ? "" : ":" + System.IO.Path.GetFullPath(PlayerPrefs.file)); } }
    }
}
