// Stand-in for the engine's static services (Time, Screen, Input, PlayerPrefs, Resources,
// Application, Debug) and its yield instructions and attributes, as the game calls them. The host
// (example/) sets the input and names the prefs file.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime
        {
            get { return Engine.FrameTime; }
        }

        public static float fixedDeltaTime
        {
            get { return 0.02f; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)Engine.Time; }
        }
    }

    /// <summary>A 1080 x 1920 portrait screen.</summary>
    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary
    }

    public enum KeyCode
    {
        LeftArrow,
        RightArrow
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>At most one finger and the left mouse button, as the host holds them, read frame by frame.</summary>
    public static class Input
    {
        static Vector2? heldTouch, heldMouse;
        static Touch touch;
        static int touches;
        static bool mouse, mouseDown, newTouch, newPress;
        static Vector3 mouseAt;

        public static int touchCount
        {
            get { return touches; }
        }

        public static Vector3 mousePosition
        {
            get { return mouseAt; }
        }

        public static Touch GetTouch(int index)
        {
            return touch;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouse;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetKey(KeyCode key)
        {
            return false;
        }

        /// <summary>The host holds a finger at a screen pixel from the next frame, or lifts it with null.</summary>
        public static void HoldTouch(Vector2? position)
        {
            newTouch |= position.HasValue && !heldTouch.HasValue;
            heldTouch = position;
        }

        /// <summary>The host holds the left button at a screen pixel from the next frame, or releases it with null.</summary>
        public static void HoldMouse(Vector2? position)
        {
            newPress |= position.HasValue && !heldMouse.HasValue;
            heldMouse = position;
        }

        internal static void Reset()
        {
            heldTouch = heldMouse = null;
            touches = 0;
            mouse = mouseDown = newTouch = newPress = false;
        }

        internal static void NextFrame()
        {
            if (heldTouch.HasValue) {
                Vector2 at = heldTouch.Value;
                touch.phase = touches == 0 || newTouch ? TouchPhase.Began : (at.x != touch.position.x || at.y != touch.position.y) ? TouchPhase.Moved : TouchPhase.Stationary;
                touch.position = at;
                touches = 1;
            } else {
                touches = 0;
            }
            newTouch = false;
            mouseDown = heldMouse.HasValue && (!mouse || newPress);
            newPress = false;
            mouse = heldMouse.HasValue;
            if (mouse) {
                mouseAt = heldMouse.Value;
            }
        }
    }

    /// <summary>Ints in memory; Save writes them to the host's file, which is read at start.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        static string file;

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void Save()
        {
            if (file == null) {
                return;
            }
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in values) {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(file, lines);
        }

        internal static void Load(string path)
        {
            values.Clear();
            file = path;
            if (path == null || !File.Exists(path)) {
                return;
            }
            foreach (string line in File.ReadAllLines(path)) {
                int split = line.LastIndexOf('=');
                int value;
                if (split > 0 && int.TryParse(line.Substring(split + 1), out value)) {
                    values[line.Substring(0, split)] = value;
                }
            }
        }
    }

    /// <summary>Assets registered by path; a registered object is out of the scene and gets no messages.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, GameObject asset)
        {
            Engine.MakeAsset(asset);
            assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            return assets.TryGetValue(path, out asset) ? asset as T : null;
        }
    }

    public static class Application
    {
        /// <summary>Loads the scene again at the end of the frame.</summary>
        public static void LoadLevel(int index)
        {
            Engine.RequestScene(index.ToString());
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestScene(name);
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("[url] " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine("[log] " + message);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
