// Stand-in for ScriptHookVDotNet's host in the game: loads the game folder's scripts/*.dll, creates
// each script in them and runs frames by console commands, printing what a player would see.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;

namespace Host
{
    /// <summary>
    /// Frames run only when a console command asks for them, whereas the game's ScriptHookVDotNet
    /// host runs them continuously.
    /// </summary>
    public class ScriptHost
    {
        public ScriptHost(TextWriter output)
        {
            Engine.Out = output;
        }

        /// <summary>
        /// Creates each non-abstract subclass of GTA.Script found in the game folder's scripts/*.dll.
        /// </summary>
        public void LoadScripts(string gameFolder)
        {
            // Only compiled .dll files are loaded. ScriptHookVDotNet also compiles the .cs and .vb
            // script sources it finds in the scripts folder.
            foreach (string file in Directory.GetFiles(Path.Combine(gameFolder, "scripts"), "*.dll").OrderBy(f => f))
            {
                Type[] types;
                try { types = Assembly.LoadFrom(file).GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                catch (BadImageFormatException) { continue; }

                foreach (Type type in types.Where(t => t.IsSubclassOf(typeof(Script)) && !t.IsAbstract))
                {
                    try { Engine.Scripts.Add((Script)Activator.CreateInstance(type, true)); }
                    catch (TargetInvocationException e) { Engine.Print("exception creating " + type.Name + ": " + e.InnerException); }
                }
            }
        }

        /// <summary>
        /// Runs one console command; false at quit.
        /// </summary>
        public bool Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            Ped player = Game.Player.Character;
            try
            {
                switch (words[0])
                {
                    case "wait":
                        RunFrames(int.Parse(words[1]));
                        break;
                    case "goto":
                        Vector3 to = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
                        if (player.CurrentVehicle != null) player.CurrentVehicle.Position = to;
                        else player.Position = to;
                        Engine.RunFrame();
                        break;
                    case "press":
                        int frames = words.Length > 2 ? int.Parse(words[2]) : 1;
                        Engine.HeldControls[ParseControl(words[1])] = frames;
                        RunFrames(frames);
                        break;
                    case "key":
                        Engine.PressKey((Keys)Enum.Parse(typeof(Keys), words[1], true));
                        break;
                    case "money":
                        Game.Player.Money = int.Parse(words[1]);
                        break;
                    case "wanted":
                        Game.Player.WantedLevel = int.Parse(words[1]);
                        break;
                    case "mission":
                        Game.MissionFlag = words[1] == "on";
                        break;
                    case "spawn":
                        Vehicle spawned = World.CreateVehicle(new Model(words[1]), player.Position);
                        spawned.Rotation = player.Rotation;
                        player.Task.WarpIntoVehicle(spawned, VehicleSeat.Driver);
                        Engine.Print("spawned " + Describe(spawned));
                        break;
                    case "enter":
                        Vehicle nearest = Engine.Entities.OfType<Vehicle>().OrderBy(v => v.Position.DistanceTo(player.Position)).First();
                        player.Task.WarpIntoVehicle(nearest, VehicleSeat.Driver);
                        break;
                    case "leave":
                        player.Task.LeaveVehicle();
                        break;
                    case "speed":
                        player.CurrentVehicle.Speed = Number(words[1]);
                        break;
                    case "wreck":
                        Game.Player.LastVehicle.IsDead = true;
                        break;
                    case "input":
                        Engine.UserInput.Enqueue(line.Trim().Substring(5).Trim());
                        break;
                    case "screen":
                        PrintScreen();
                        break;
                    case "world":
                        PrintWorld();
                        break;
                    case "quit":
                        return false;
                    default:
                        Engine.Print("unknown command: " + line);
                        break;
                }
            }
            catch (Exception e)
            {
                Engine.Print("can't " + line.Trim() + ": " + e.Message);
            }
            return true;
        }

        static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Engine.RunFrame();
        }

        static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A GTA.Control name or a control number.
        /// </summary>
        static int ParseControl(string name)
        {
            GTA.Control control;
            if (Enum.TryParse(name, true, out control)) return (int)control;
            return int.Parse(name);
        }

        static string ModelName(Model model)
        {
            string name;
            if (Engine.ModelNames.TryGetValue(model.Hash, out name)) return name;
            if (Enum.IsDefined(typeof(VehicleHash), (uint)model.Hash)) return ((VehicleHash)model.Hash).ToString();
            if (Enum.IsDefined(typeof(PedHash), (uint)model.Hash)) return ((PedHash)model.Hash).ToString();
            return model.Hash.ToString();
        }

        static string Describe(Vehicle v)
        {
            return ModelName(v.Model) + " [" + v.NumberPlate + "]";
        }

        static void PrintScreen()
        {
            foreach (string line in Engine.Lines) Engine.Print(line);
            Player player = Game.Player;
            Engine.Print(string.Format("player: {0}, {1}, money {2}", player.Character.Position,
                player.Character.CurrentVehicle == null ? "on foot" : "in " + Describe(player.Character.CurrentVehicle), player.Money));
            Engine.Print("camera: " + (Engine.RenderingCamera == null ? "gameplay" : Engine.RenderingCamera.Position.ToString()));
        }

        static void PrintWorld()
        {
            foreach (Entity e in Engine.Entities)
            {
                Vehicle v = e as Vehicle;
                Engine.Print(string.Format("{0} {1} #{2} at {3}{4}{5}", e.GetType().Name.ToLowerInvariant(), v != null ? Describe(v) : ModelName(e.Model),
                    e.Handle, e.Position, e.IsDead ? " dead" : "", v != null ? " speed " + v.Speed : ""));
            }
            foreach (var b in Engine.Blips)
            {
                Engine.Print(string.Format("blip #{0} at {1} sprite {2} colour {3} alpha {4}", b.Key, b.Value.Position, b.Value.Sprite, (int)b.Value.Color, b.Value.Alpha));
            }
        }
    }
}
