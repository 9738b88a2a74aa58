// Stand-in for Unity's Camera and Input: projection between screen, viewport and world, and the pointer and keys the host feeds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                return Engine.AllObjects().Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
                    .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        public static Camera mainCamera { get { return main; } }

        public static Camera[] allCameras
        {
            get { return Engine.AllObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Camera>()).Where(c => c.enabled).ToArray(); }
        }

        /// <summary>
        /// Aspect and the pixel sizes come from the whole screen and ignore rect, and aspect cannot
        /// be set, while Unity takes them from the camera's pixel rect and lets aspect be
        /// overridden.
        /// </summary>
        public float aspect { get { return (float) Screen.width / Screen.height; } }
        public float pixelWidth { get { return Screen.width; } }
        public float pixelHeight { get { return Screen.height; } }
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

        /// A point in the camera's own space at depth z for a viewport point.
        Vector3 CameraSpace(Vector3 viewport, float z)
        {
            float nx = viewport.x * 2f - 1f, ny = viewport.y * 2f - 1f;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * t * aspect * z, ny * t * z, z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }

        public Vector3 ViewportToWorldPoint(Vector3 p) { return transform.TransformPoint(Unscaled(CameraSpace(p, p.z))); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }

        Vector3 Unscaled(Vector3 local)
        {
            Vector3 s = transform.lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            if (orthographic)
                return new Vector3(local.x / (orthographicSize * aspect) * 0.5f + 0.5f, local.y / orthographicSize * 0.5f + 0.5f, local.z);
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            return new Vector3(local.x / (z * t * aspect) * 0.5f + 0.5f, local.y / (z * t) * 0.5f + 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world) { return ViewportToScreenPoint(WorldToViewportPoint(world)); }

        public Ray ViewportPointToRay(Vector3 p)
        {
            Vector3 near = transform.position + transform.rotation * CameraSpace(p, nearClipPlane);
            Vector3 far = transform.position + transform.rotation * CameraSpace(p, farClipPlane);
            return new Ray(near, far - near);
        }

        public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }

        /// <summary>
        /// Does nothing, while Unity's Render draws the camera's view once on demand.
        /// </summary>
        public void Render() { }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
        static readonly List<Touch> touchList = new List<Touch>();
        public static Vector3 mousePosition;
        public static bool multiTouchEnabled;
        public static Vector3 acceleration;

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); touchList.Clear();
            for (int i = 0; i < 3; i++) buttons[i] = buttonsDown[i] = buttonsUp[i] = false;
            mousePosition = Vector3.zero;
        }

        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            for (int i = 0; i < 3; i++) buttonsDown[i] = buttonsUp[i] = false;
        }

        /// The host's side: a key goes down (and up again with release) for the next frame.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed && held.Remove(key)) up.Add(key);
        }

        /// The host's side: the mouse moves to position and its button is set.
        public static void SetMouse(Vector3 position, int button, bool pressed)
        {
            mousePosition = position;
            if (buttons[button] == pressed) return;
            buttons[button] = pressed;
            if (pressed) buttonsDown[button] = true; else buttonsUp[button] = true;
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// Names are parsed as KeyCode member names, ignoring case, so "a" or "space" works, but
        /// Unity key names such as "up" or "left shift" give false.
        /// </summary>
        public static bool GetKey(string name) { return Enum.TryParse(name, true, out KeyCode k) && GetKey(k); }
        public static bool GetKeyDown(string name) { return Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k); }
        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
        public static bool GetMouseButtonUp(int button) { return buttonsUp[button]; }
        public static bool anyKey { get { return held.Count > 0 || buttons.Any(b => b); } }
        public static bool anyKeyDown { get { return down.Count > 0 || buttonsDown.Any(b => b); } }
        /// <summary>
        /// Always 0, while Unity reads the axes set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
        /// <summary>
        /// No method here adds touches, so touchCount stays 0 and GetTouch throws, while Unity
        /// reports the device's current touches.
        /// </summary>
        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }
    }
}
