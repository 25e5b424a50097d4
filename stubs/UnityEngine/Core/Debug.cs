// Stand-in for Unity's Debug: every message goes to Engine.Log.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Engine.Log(message?.ToString() ?? "Null");
        public static void LogError(object message) => Engine.Log(message?.ToString() ?? "Null");
    }
}
