// Stand-in for the Unity engine (not Unity's code): time, input, resources, scenes and logging.
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1080, where Unity reports the current screen or window height.
        /// </summary>
        public static int height => 1080;
    }

    public enum KeyCode { LeftShift, RightShift, Equals, Minus }

    /// <summary>Keys by their Unity names: "up", "left shift", "page up", "y", "1", "=" ...</summary>
    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>();
        internal static HashSet<string> before = new HashSet<string>();

        static string Name(KeyCode key) => key switch
        {
            KeyCode.LeftShift => "left shift",
            KeyCode.RightShift => "right shift",
            KeyCode.Equals => "=",
            _ => "-",
        };

        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKey(KeyCode key) => GetKey(Name(key));
        public static bool GetKeyDown(string name) => held.Contains(name) && !before.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(Name(key));
    }

    public enum PrimitiveType { Cube }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    /// <summary>Finds a file of that name, any extension, in Resources/ under the working directory.</summary>
    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!Directory.Exists("Resources") || Directory.GetFiles("Resources", path + ".*").Length == 0) return null;
            // A blank instance named after the path; nothing is read from the file, unlike Unity,
            // which loads the asset's content.
            Object asset = systemTypeInstance == typeof(Material) ? new Material((Shader)null)
                : (Object)Activator.CreateInstance(systemTypeInstance);
            asset.name = path;
            return asset;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public class Logger
    {
        public Logger(ILogHandler logHandler) { this.logHandler = logHandler; }

        public ILogHandler logHandler { get; set; }

        public void LogException(Exception exception, Object context) { logHandler.LogException(exception, context); }
    }

    public static class Debug
    {
        /// <summary>The default logger, writing to the console.</summary>
        public static Logger unityLogger { get; } = new Logger(new ConsoleLogHandler());

        class ConsoleLogHandler : ILogHandler
        {
            public void LogFormat(LogType logType, Object context, string format, params object[] args) =>
                Console.WriteLine(logType + ": " + string.Format(format, args));

            public void LogException(Exception exception, Object context) =>
                Console.WriteLine(LogType.Exception + ": " + exception);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Replaces the scene's objects with those of scene sceneBuildIndex at the end of the frame.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Engine.pendingScene = sceneBuildIndex;
            return Engine.pendingLoad = new AsyncOperation();
        }
    }
}
