// Stand-in for the game under ScriptHookVDotNet: the frame loop and the world state that the API
// reads and writes. It is not a game; it keeps just enough for the mod's code to run and prints
// what a player would see.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GTA.Math;

namespace GTA
{
    /// <summary>
    /// The world advances only when RunFrame is called, and each frame is a fixed 33 ms. In the
    /// game, frames run on their own and vary in length.
    /// </summary>
    internal static class Engine
    {
        public const int FrameLength = 33;

        public static TextWriter Out = Console.Out;
        /// <summary>
        /// Frames take their real length, as in the game, so that other threads' work (a web
        /// request) lands among them as it would there.
        /// </summary>
        public static bool RealTime;
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static readonly Random Random = new Random();
        public static readonly List<Script> Scripts = new List<Script>();
        public static Action FrameEnded;

        public static int GameTime;
        public static TimeSpan DayTime = new TimeSpan(8, 0, 0);
        public static bool MissionFlag;
        public static bool ScreenFadedOut;

        static int nextHandle = 1;
        public static readonly List<Entity> Entities = new List<Entity>();
        public static readonly Dictionary<int, string> ModelNames = new Dictionary<int, string>();
        public static readonly Dictionary<int, BlipData> Blips = new Dictionary<int, BlipData>();
        public static Camera RenderingCamera;
        public static readonly Player Player = new Player();

        public static readonly Dictionary<int, int> HeldControls = new Dictionary<int, int>();
        public static Keys PressedKey;
        public static readonly Queue<string> UserInput = new Queue<string>();

        public static readonly List<string> TextParts = new List<string>();
        public static List<string> Lines = new List<string>();
        public static bool HighlightNext;
        public static string NotificationTitle = "";
        public static readonly List<string> Notifications = new List<string>();
        public static readonly List<string> RequestedTextures = new List<string>();
        static string lastHelp;
        static bool helpThisFrame;

        public static int NewHandle() { return nextHandle++; }

        public static void Print(string line)
        {
            lock (Out) Out.WriteLine(line);
        }

        /// <summary>
        /// One frame: the clock moves on and every script not inside its own Tick gets one.
        /// </summary>
        public static void RunFrame()
        {
            long frameEnd = clock.ElapsedMilliseconds + FrameLength;
            GameTime += FrameLength;
            // The day clock moves by the frame's real length, so an in-game minute takes a real
            // minute here. The game's clock runs thirty times faster.
            DayTime = TimeSpan.FromMilliseconds((DayTime.TotalMilliseconds + FrameLength) % TimeSpan.FromDays(1).TotalMilliseconds);
            Lines = new List<string>();
            HighlightNext = false;
            helpThisFrame = false;

            foreach (Script script in Scripts.ToArray())
            {
                if (script.Running) continue;
                script.Running = true;
                // A script that throws is only reported and gets ticked again next frame.
                // ScriptHookVDotNet aborts a script after an unhandled exception.
                try { script.RaiseTick(); }
                catch (Exception e) { Print("exception in " + script.GetType().Name + ": " + e); }
                finally { script.Running = false; }
            }

            if (!helpThisFrame) lastHelp = null;
            foreach (int control in HeldControls.Keys.ToList())
            {
                if (--HeldControls[control] <= 0) HeldControls.Remove(control);
            }
            PressedKey = Keys.None;
            if (FrameEnded != null) FrameEnded();
            while (RealTime && clock.ElapsedMilliseconds < frameEnd) System.Threading.Thread.Sleep(1);
        }

        public static void Wait(int ms)
        {
            int until = GameTime + ms;
            do { RunFrame(); } while (GameTime < until);
        }

        public static bool IsControlPressed(int control) { return HeldControls.ContainsKey(control); }

        public static void PressKey(Keys key)
        {
            PressedKey = key;
            foreach (Script script in Scripts.ToArray())
            {
                // Only KeyDown is raised, with no KeyUp afterwards. ScriptHookVDotNet also raises
                // KeyUp when the key is released.
                try { script.RaiseKeyDown(new KeyEventArgs(key)); }
                catch (Exception e) { Print("exception in " + script.GetType().Name + ": " + e); }
            }
            RunFrame();
        }

        public static Blip AddBlip(Entity entity, Vector3 position)
        {
            int handle = NewHandle();
            Blips[handle] = new BlipData { Entity = entity, Place = position };
            return new Blip(handle);
        }

        public static string NewPlate()
        {
            const string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            return string.Format("{0:00}{1}{2}{3}{4:000}", Random.Next(100), letters[Random.Next(26)], letters[Random.Next(26)], letters[Random.Next(26)], Random.Next(1000));
        }

        /// <summary>
        /// The game's model and name hash: Jenkins one-at-a-time over the lower-case name.
        /// </summary>
        public static uint Joaat(string name)
        {
            uint hash = 0;
            foreach (byte c in Encoding.ASCII.GetBytes(name.ToLowerInvariant()))
            {
                hash += c;
                hash += hash << 10;
                hash ^= hash >> 6;
            }
            hash += hash << 3;
            hash ^= hash >> 11;
            hash += hash << 15;
            return hash;
        }

        public static string CollectText()
        {
            string text = string.Concat(TextParts);
            TextParts.Clear();
            return text;
        }

        public static void DrawText(string text)
        {
            Lines.Add((HighlightNext ? "> " : "  ") + text);
            HighlightNext = false;
        }

        public static void ShowHelp(string text)
        {
            helpThisFrame = true;
            if (text == lastHelp) return;
            lastHelp = text;
            Print("help: " + text);
        }

        public static void ShowNotification(string text)
        {
            string line = NotificationTitle + ": " + text;
            NotificationTitle = "";
            Notifications.Add(line);
            Print("notification: " + line);
        }

        public static void Fade(bool outward)
        {
            ScreenFadedOut = outward;
            Print(outward ? "screen fades out" : "screen fades in");
        }
    }
}
