// Stand-in for the Unity engine's runtime services: Time, Debug, Application, Screen, SystemInfo,
// Input touches and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double scaledTime;
        internal static double realTime;
        static float frameDelta;
        static float frameUnscaledDelta;

        public static float timeScale = 1f;

        public static float deltaTime { get { return frameDelta; } }
        public static float unscaledDeltaTime { get { return frameUnscaledDelta; } }
        public static float time { get { return (float)scaledTime; } }

        // The frame's deltas are fixed at its start, so a timeScale change shows from the next frame.
        internal static void Advance(float step)
        {
            frameUnscaledDelta = step;
            frameDelta = step * timeScale;
            scaledTime += frameDelta;
            realTime += step;
        }

        internal static void Reset()
        {
            scaledTime = 0;
            realTime = 0;
            frameDelta = 0;
            frameUnscaledDelta = 0;
            timeScale = 1f;
            AudioSettings.clock = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.LogWriter.WriteLine(message); }
        public static void LogWarning(object message) { EngineHost.LogWriter.WriteLine("Warning: " + message); }
        public static void LogError(object message) { EngineHost.LogWriter.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        internal static string dataPath = ".";

        public static int targetFrameRate = -1;

        /// <summary>
        /// Same as the data path here, "." by default. In Unity it is a separate writable folder.
        /// </summary>
        public static string persistentDataPath { get { return dataPath; } }
    }

    public static class Screen
    {
        internal static int screenWidth = 1080;
        internal static int screenHeight = 1920;

        public static int width { get { return screenWidth; } }
        public static int height { get { return screenHeight; } }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always Vulkan here. Unity reports the graphics API the device runs.
        /// </summary>
        public static Rendering.GraphicsDeviceType graphicsDeviceType { get { return Rendering.GraphicsDeviceType.Vulkan; } }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static List<Touch> current = new List<Touch>();

        public static int touchCount { get { return current.Count; } }

        public static Touch GetTouch(int index) { return current[index]; }

        public static Touch[] touches { get { return current.ToArray(); } }

        /// <summary>
        /// Holds at most one touch, and fingerId is always 0. Unity lists every finger with its own
        /// id.
        /// </summary>
        internal static void SetTouch(TouchPhase phase, Vector2 position)
        {
            current.Clear();
            if (phase != TouchPhase.Canceled)
            {
                Touch t = new Touch();
                t.position = position;
                t.phase = phase;
                current.Add(t);
            }
        }

        // After each frame a finger that began or moved rests, and a lifted one is gone.
        internal static void Age()
        {
            if (current.Count == 0)
            {
                return;
            }
            Touch t = current[0];
            if (t.phase == TouchPhase.Ended)
            {
                current.Clear();
            }
            else
            {
                t.phase = TouchPhase.Stationary;
                current[0] = t;
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        OpenGLES2,
        OpenGLES3,
        Vulkan,
        Metal
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene changes at the end of the frame: the old scene's objects go, the builder the
        // host registered under this name makes the new one.
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// The old name is dropped here. Unity keeps it and uses it to read data saved under that
        /// name.
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
