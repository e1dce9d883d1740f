// Stand-in for Unity's Time, Input (buttons, keys, touches, tilt, gyro), Screen and SystemInfo,
// written for this project. The host sets what the player does through StandIn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// BeginFrame advances the frame count and the scaled and unscaled clocks, and Input.Poll saves
    /// the last frame's state before copying the host's held state in, so the Down and Up checks
    /// compare two snapshots; Tap keeps an id pressed for exactly one poll.
    /// </summary>
    public static class Time
    {
        internal static double timeD, realtime;
        static float frameDelta, unscaledDelta;
        static float scale = 1f;

        /// <summary>The frame's step times timeScale; inside FixedUpdate the fixed step.</summary>
        public static float deltaTime => Engine.inFixed ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float time => (float)timeD;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get => scale;
            set { if (value < 0f) throw new System.ArgumentException("Time.timeScale can't be negative"); scale = value; }
        }

        internal static void BeginFrame(float step)
        {
            frameCount++;
            unscaledDelta = step;
            frameDelta = step * scale;
            realtime += step;
            timeD += frameDelta;
        }

        internal static void Reset()
        {
            timeD = realtime = 0; frameDelta = unscaledDelta = 0; scale = 1f; fixedDeltaTime = 0.02f; frameCount = 0;
        }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
    }

    public static class Input
    {
        // held: what the host wants from the next frame on; cur/prev: this frame's and the last frame's state.
        static readonly Dictionary<string, bool> held = new Dictionary<string, bool>(), cur = new Dictionary<string, bool>(), prev = new Dictionary<string, bool>();
        static readonly HashSet<string> releaseAfterPoll = new HashSet<string>();
        static Gyroscope gyroscope = new Gyroscope();

        internal static void Hold(string id, bool down) { held[id] = down; releaseAfterPoll.Remove(id); }
        internal static void Tap(string id) { held[id] = true; releaseAfterPoll.Add(id); }

        internal static void Poll()
        {
            prev.Clear(); foreach (var kv in cur) prev[kv.Key] = kv.Value;
            cur.Clear(); foreach (var kv in held) cur[kv.Key] = kv.Value;
            foreach (var id in releaseAfterPoll) held[id] = false;
            releaseAfterPoll.Clear();
        }

        internal static void Reset() { held.Clear(); cur.Clear(); prev.Clear(); releaseAfterPoll.Clear(); gyroscope = new Gyroscope(); }

        static bool Now(string id) => cur.TryGetValue(id, out bool b) && b;
        static bool Before(string id) => prev.TryGetValue(id, out bool b) && b;

        /// <summary>
        /// A button the host never set reads as not pressed here, while Unity throws an
        /// ArgumentException for a button not set up in the Input Manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => Now("button:" + buttonName) && !Before("button:" + buttonName);
        public static bool GetKey(KeyCode key) => Now("key:" + key);
        public static bool GetKeyUp(KeyCode key) => !Now("key:" + key) && Before("key:" + key);

        public static Touch[] touches => StandIn.Touches.ToArray();
        public static Vector3 acceleration => StandIn.Acceleration;
        public static Gyroscope gyro => gyroscope;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
    }

    public static class Screen
    {
        internal static int w = 1080, h = 1920;
        public static int width => w;
        public static int height => h;
    }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public static class SystemInfo
    {
        static readonly string uniqueId = System.Guid.NewGuid().ToString("N");
        /// <summary>A GUID made once per run of the program.</summary>
        public static string deviceUniqueIdentifier => uniqueId;
        public static string deviceModel => StandIn.Platform == RuntimePlatform.IPhonePlayer ? "iPhone10,1" : "StandIn Phone";
        public static string operatingSystem => StandIn.Platform == RuntimePlatform.IPhonePlayer ? "iOS 12.0" : "Android OS 9 / API-28";
        public static DeviceType deviceType => StandIn.DeviceType;
    }
}
