using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GTA;
using Host;

namespace SinglePlayerGarage.Tests
{
    /// <summary>
    /// A game folder in the test's working folder, with the mod and the shipped garage data in
    /// scripts/, played through the stand-in host's own loader and console commands.
    /// </summary>
    class GameSession
    {
        public const string Sign = "goto -791.5 313.5 85.7";
        public const string Entry = "goto -796.6 310.9 85.7";
        public const string Exit = "goto 228 -1006 -99";
        public const string Manage = "goto 226.6 -975 -99";
        public const string Street = "goto 100 100 70";
        public const string GarageA = "scripts/SinglePlayerGarage/eclipse_boulevard/garage_a";
        public const string GarageB = "scripts/SinglePlayerGarage/eclipse_boulevard/garage_b";
        public const string GarageAId = "EB0GARAGEA000001";
        public const string GarageBId = "EB0GARAGEB000002";

        /// <summary>
        /// Net notifications off, and pointed at a closed port of this machine.
        /// </summary>
        public static readonly string[] QuietSettings = { "use_net_notifications=False", "net_notifications_url=http://127.0.0.1:9/" };

        /// <summary>
        /// Walks to the entry and picks the first owned garage: on foot it enters, in a car it stores it.
        /// </summary>
        public static readonly string[] EnterGarage = { Entry, "press Talk", "wait 1", "press PhoneSelect" };

        readonly StringWriter output = new StringWriter();
        ScriptHost host;

        /// <summary>
        /// Lays out the game folder; the mod runs from Start on.
        /// </summary>
        public GameSession(string[] settings = null, params string[] ownedGarages)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            CopyFolder(Path.Combine(bin, "scripts"), "scripts");
            foreach (string dll in new[] { "SinglePlayerGarage.dll", "Newtonsoft.Json.dll" })
            {
                File.Copy(Path.Combine(bin, dll), Path.Combine("scripts", dll));
            }
            new XElement("ScriptSettings", new XElement("Options", (settings ?? QuietSettings).Select(s => s.Split(new[] { '=' }, 2)).Select(s =>
                new XElement("ScriptSettingsOption", new XElement("Key", s[0]), new XElement("Value", s[1]))))).Save("SPG.ini");
            if (ownedGarages.Length > 0)
            {
                new XElement("UserSaveData", new XElement("PurchasedProperties", ownedGarages.Select(id => new XElement("string", id)))).Save("SPG_UserData.sav");
            }
        }

        /// <summary>
        /// Garage B owned, with a stock Adder (plate OLDCAR1) stored in its first slot, started.
        /// </summary>
        public static GameSession WithStoredCar(string[] settings = null)
        {
            var game = new GameSession(settings, GarageBId);
            WriteVehicleSave(GarageB, 0, "adder", "OLDCAR1");
            return game.Start();
        }

        /// <summary>
        /// The host loads the mod's scripts from the game folder, as the game does at its start.
        /// </summary>
        public GameSession Start()
        {
            host = new ScriptHost(output);
            host.LoadScripts(Directory.GetCurrentDirectory());
            return this;
        }

        /// <summary>
        /// Runs console commands and answers what the host printed meanwhile.
        /// </summary>
        public string Do(params string[] commands)
        {
            int start = output.GetStringBuilder().Length;
            foreach (string command in commands) host.Execute(command);
            return output.ToString().Substring(start);
        }

        /// <summary>
        /// Runs frames, giving other threads time, until the condition holds (at most 20000 frames).
        /// </summary>
        public void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 2000 && !condition(); i++)
            {
                Do("wait 10");
                System.Threading.Thread.Sleep(2);
            }
            Xunit.Assert.True(condition());
        }

        /// <summary>
        /// Presses a control that many times, a frame apart, so each counts as a press of its own.
        /// </summary>
        public static string[] Repeat(string control, int times)
        {
            return Enumerable.Repeat(new[] { "press " + control, "wait 1" }, times).SelectMany(c => c).ToArray();
        }

        /// <summary>
        /// The mod's error log, empty while it hasn't written one.
        /// </summary>
        public static string Log()
        {
            return File.Exists("SPG.log") ? File.ReadAllText("SPG.log") : "";
        }

        public static string Setting(string key)
        {
            return XDocument.Load("SPG.ini").Descendants("ScriptSettingsOption").Where(o => (string)o.Element("Key") == key).Select(o => (string)o.Element("Value")).SingleOrDefault();
        }

        /// <summary>
        /// A vehicle save as the mod writes it for a stock car: no mods, the other fields left out
        /// at their defaults.
        /// </summary>
        public static void WriteVehicleSave(string garage, int slot, string model, string plate)
        {
            new XElement("SavedVehicle", new XElement("VehicleHash", new Model(model).Hash), new XElement("NumberPlate", plate),
                new XElement("Mods", Enumerable.Range(0, 32).Select(i => new XElement("int", -1))))
                .Save(Path.Combine(garage, "vehicle_" + slot.ToString("D3") + ".xml"));
        }

        static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(from)) CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
        }
    }
}
