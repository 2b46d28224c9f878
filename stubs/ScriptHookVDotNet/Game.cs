// Stand-in for the game's ScriptHookVDotNet API (GTA): scripts, the game, the world and the screen.
using System;
using System.Windows.Forms;
using GTA.Math;

namespace GTA
{
    /// <summary>
    /// Game, world, camera and screen calls are answered from, and written into, the static Engine
    /// state instead of a running game.
    /// </summary>
    public abstract class Script
    {
        internal bool Running;

        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;

        /// <summary>
        /// Runs frames until the time has passed: the other scripts go on meanwhile, this one's own
        /// Tick is not entered again until the wait ends.
        /// </summary>
        public static void Wait(int ms) { Engine.Wait(ms); }
        public static void Yield() { Engine.Wait(0); }

        internal void RaiseTick()
        {
            EventHandler tick = Tick;
            if (tick != null) tick(this, EventArgs.Empty);
        }

        internal void RaiseKeyDown(KeyEventArgs e)
        {
            KeyEventHandler keyDown = KeyDown;
            if (keyDown != null) keyDown(this, e);
        }
    }

    public static class Game
    {
        public static Player Player { get { return Engine.Player; } }
        public static int GameTime { get { return Engine.GameTime; } }
        public static bool MissionFlag { get { return Engine.MissionFlag; } set { Engine.MissionFlag = value; } }
        /// <summary>
        /// The radio always reads as off in this stub, unlike ScriptHookVDotNet, which reports the
        /// station that is playing.
        /// </summary>
        public static RadioStation RadioStation { get { return RadioStation.RadioOff; } }

        public static void PlaySound(string soundFile, string soundSet) { }

        public static string GetUserInput(int maxLength) { return GetUserInput("", maxLength); }

        /// <summary>
        /// The on-screen keyboard answers the next text queued from the console, or "" when none is.
        /// </summary>
        public static string GetUserInput(string defaultText, int maxLength)
        {
            string text = Engine.UserInput.Count > 0 ? Engine.UserInput.Dequeue() : "";
            return text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }

        public static void FadeScreenOut(int time) { Engine.Fade(true); }
        public static void FadeScreenIn(int time) { Engine.Fade(false); }

        public static bool IsKeyPressed(Keys key) { return key != Keys.None && Engine.PressedKey == key; }
    }

    public static class World
    {
        public static TimeSpan CurrentDayTime { get { return Engine.DayTime; } }

        /// <summary>
        /// A camera with Handle -1 stands for the gameplay camera.
        /// </summary>
        public static Camera RenderingCamera
        {
            get { return Engine.RenderingCamera ?? new Camera(-1); }
            set { Engine.RenderingCamera = value != null && value.Handle != -1 ? value : null; }
        }

        public static Camera CreateCamera(Vector3 position, Vector3 rotation, float fov)
        {
            return new Camera(Engine.NewHandle()) { Position = position, Rotation = rotation, FieldOfView = fov };
        }

        public static Vehicle CreateVehicle(Model model, Vector3 position)
        {
            return model.Hash == 0 ? null : new Vehicle(model, position);
        }

        public static Blip CreateBlip(Vector3 position) { return Engine.AddBlip(null, position); }

        public static Prop CreateProp(Model model, Vector3 position, Vector3 rotation, bool dynamic, bool placeOnGround)
        {
            return new Prop(model, position) { Rotation = rotation };
        }
    }

    public static class UI
    {
        public static void Notify(string message) { Engine.Print("notify: " + message); }
    }

    public static class GameplayCamera
    {
        public static Vector3 Position
        {
            get
            {
                Ped ped = Engine.Player.Character;
                return ped.Position - ped.ForwardVector * 4f + new Vector3(0f, 0f, 1.5f);
            }
        }

        public static Vector3 Rotation { get { return new Vector3(0f, 0f, Engine.Player.Character.Rotation.Z); } }
        public static float FieldOfView { get { return 50f; } }
    }

    public sealed class Scaleform
    {
        /// <summary>
        /// Loading always reports success and movies are neither called nor drawn in this stub,
        /// unlike ScriptHookVDotNet, which loads, calls and renders the game's scaleform movies.
        /// </summary>
        public bool LoadScaleform(string scaleformID) { return true; }
        public void CallFunction(string function, params object[] arguments) { }
        public void Render3D(Vector3 position, Vector3 rotation, Vector3 scale, float unknown) { }
    }
}
