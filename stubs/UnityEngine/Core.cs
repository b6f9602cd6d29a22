// Stand-in of Unity: Time, Input, Screen, Application, Debug, PlayerPrefs and the camera.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static float timeScale = 1;
        public static float realtimeSinceStartup;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
        public int fingerId;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        /// <summary>Set by the host for the current frame.</summary>
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly bool[] buttonDown = new bool[3], buttonUp = new bool[3], button = new bool[3];
        public static Vector3 mousePosition;
        public static float scroll;
        public static KeyCode keyDown;

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetMouseButtonDown(int b) { return buttonDown[b]; }
        public static bool GetMouseButtonUp(int b) { return buttonUp[b]; }
        public static bool GetMouseButton(int b) { return button[b]; }
        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
        /// <summary>
        /// Any axis name but the scroll wheel gives 0 here, while Unity reads its configured axes
        /// and reports an error for a name it does not define.
        /// </summary>
        public static float GetAxis(string axis) { return axis == "Mouse ScrollWheel" ? scroll : 0; }

        internal static void EndFrame()
        {
            // Only button 0's down and up flags are cleared each frame, so buttons 1 and 2 stay
            // set until the host changes them, unlike Unity, where GetMouseButtonDown and
            // GetMouseButtonUp hold for a single frame for every button.
            buttonDown[0] = buttonUp[0] = false;
            scroll = 0;
            keyDown = KeyCode.None;
        }

        internal static void Clear()
        {
            EndFrame();
            touches.Clear();
            button[0] = false;
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout;
    }

    public static class Application
    {
        public static void Quit() { Host.quitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.log(message == null ? "Null" : message.ToString()); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for the run, unlike Unity, which saves PlayerPrefs to disk
        /// between runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static IEnumerable<KeyValuePair<string, int>> All { get { return ints; } }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static void DeleteAll() { ints.Clear(); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public int pixelWidth { get { return Screen.width; } }
        float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }
}
