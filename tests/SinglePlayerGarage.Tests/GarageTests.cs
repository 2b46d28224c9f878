/*
 * Drives the garage mod through scripted play sessions and checks the results on screen, on disk
 * and in the simulated game world. Each test runs inside Sandbox.Run, builds a GameSession, feeds
 * it input steps through Do, and then reads Engine's rendered menu lines, notifications, blips,
 * entities and camera. The save files under the garage folders are read or written directly,
 * either to check what the mod stored or to set up cars before Start. The flows covered are buying
 * a garage, entering and leaving on foot or by car, storing and restoring a car, a full garage,
 * removal questions, wrecks and error logging.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GTA;
using GTA.Math;
using GTA.Native;
using Xunit;

namespace SinglePlayerGarage.Tests
{
    public class GarageTests
    {
        /// <summary>
        /// Where the player stands after entering Garage B on foot. It is compared exactly after
        /// the entry menu and to within 30 units after driving a car in.
        /// </summary>
        static readonly Vector3 InsideSpawn = new Vector3(228.0f, -1003.7f, -99.0f);
        /// <summary>
        /// Where the player, or the car being driven, ends up on leaving the garage. Tests compare
        /// it exactly.
        /// </summary>
        static readonly Vector3 OutsideSpawn = new Vector3(-795.3792f, 299.9066f, 85.7557f);

        /// <summary>
        /// Returns the only vehicle with this plate, or null if there is none. SingleOrDefault
        /// throws if two vehicles share the plate, so the wreck test filters on the entity
        /// reference itself.
        /// </summary>
        static Vehicle Car(string plate)
        {
            return Engine.Entities.OfType<Vehicle>().SingleOrDefault(v => v.NumberPlate == plate);
        }

        /// <summary>
        /// Returns the blip attached to the entity, or null once the mod has removed it.
        /// </summary>
        static BlipData BlipOf(Entity e)
        {
            return Engine.Blips.Values.SingleOrDefault(b => b.Entity == e);
        }

        [Fact]
        public void BuyGarageWithBothConfirmations()
        {
            Sandbox.Run(() =>
            {
                var game = new GameSession().Start();
                var camera = new List<Vector3>();
                // Records the rendering camera's position at the end of each frame while a
                // scripted camera is active, so the purchase cutscene's path can be checked after
                // it has ended.
                Engine.FrameEnded = () => { if (Engine.RenderingCamera != null) camera.Add(Engine.RenderingCamera.Position); };

                // Do returns the text shown during its steps, so walking up to the sign has to
                // raise the purchase prompt.
                Assert.Contains("help: Press ~INPUT_CONTEXT~ to purchase a Garage.", game.Do(GameSession.Sign));
                game.Do("press Talk", "wait 1");
                // The selected menu item is drawn with "> " and the other items with two spaces,
                // so Garage A starts selected.
                Assert.Equal(new[] { "  BUY GARAGE", "> Garage A", "  $125000", "  Garage B", "  $150000", "  10-Vehicle Garage" }, Engine.Lines);
                game.Do("press PhoneSelect", "wait 1");
                Assert.Equal("  Confirm your purchase...", Engine.Lines.Last());
                // The first select only asks for confirmation, so the 500000 the session starts
                // with is untouched.
                Assert.Equal(500000, Game.Player.Money);

                // The second select completes the purchase: 500000 - 125000 leaves 375000. The
                // 1000 waited frames cover the camera sequence and the help texts.
                string shown = game.Do("press PhoneSelect", "wait 1000");
                Assert.Equal(375000, Game.Player.Money);
                Assert.Contains(GameSession.GarageAId, File.ReadAllText("SPG_UserData.sav"));
                Assert.Equal(357, Engine.Blips.Values.Single().Sprite);
                // FindIndex returns -1 when the camera never came within 1 unit of the point.
                int first = camera.FindIndex(p => p.DistanceTo(new Vector3(-820f, 295f, 92f)) < 1f);
                // The range requires that the first point was reached and that it came before the
                // last frame near the second point. For example, first 3 with last 40 passes,
                // while first -1 or first 40 fails.
                Assert.InRange(first, 0, camera.FindLastIndex(p => p.DistanceTo(new Vector3(-800f, 330f, 90f)) < 1f) - 1);
                // Only the first three help lines count, and they are trimmed of trailing
                // whitespace before the comparison.
                string[] help = shown.Split('\n').Where(l => l.StartsWith("help: ")).Take(3).ToArray();
                Assert.Equal(new[] { "help: You can now store vehicles found all over San Andreas.",
                    "help: Find your Garages at any time by looking for ~HUD_COLOUR_YELLOW~~BLIP_GARAGE~ ~s~marked on your hud.",
                    "help: To have Vehicles delivered to you, press F5 to open the Mechanic Menu." }, help.Select(l => l.TrimEnd()));
                // Once the sequence is over, the mod has handed the view back and no scripted
                // camera renders.
                Assert.Null(Engine.RenderingCamera);
                Assert.Contains("Dynasty 8: Thank-you for investing your time and money into Dynasty 8. We hope you'll enjoy using your new storage space.", Engine.Notifications);
                Assert.Contains(Engine.Notifications, n => n.StartsWith("Mors Mutual Insurance: When desperate times calls for desperate measures"));
            });
        }

        [Fact]
        public void PurchaseRefusedWithoutCashOrOnMission()
        {
            Sandbox.Run(() =>
            {
                var game = new GameSession().Start();
                // With 1000 cash the flow reaches the second confirmation and is refused there.
                // Money and the save file stay as they were.
                game.Do("money 1000", GameSession.Sign, "press Talk", "wait 1", "press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1");
                Assert.Equal("  Not enough Cash.", Engine.Lines.Last());
                Assert.Equal(1000, Game.Player.Money);
                Assert.DoesNotContain(GameSession.GarageAId, File.ReadAllText("SPG_UserData.sav"));

                // Cancel closes the refused menu. Then, with cash restored but a mission active,
                // the next frame shows the unavailable help and Talk opens no menu.
                game.Do("press PhoneCancel", "wait 1", "money 500000", "mission on");
                Assert.Contains("help: Purchasing Garages is currently unavailable while on a mission.", game.Do("wait 1"));
                game.Do("press Talk", "wait 1");
                Assert.Empty(Engine.Lines);
            });
        }

        [Fact]
        public void EnterOnFootListsOwnedGaragesAndParksStoredCars()
        {
            Sandbox.Run(() =>
            {
                // The session owns Garage B. The car's save is written before Start so that the
                // mod finds it when it loads.
                var game = new GameSession(null, GameSession.GarageBId);
                GameSession.WriteVehicleSave(GameSession.GarageB, 1, "adder", "OLDCAR1");
                game.Start();

                Assert.Contains("help: Press ~INPUT_CONTEXT~ to enter Garage", game.Do(GameSession.Entry));
                game.Do("press Talk", "wait 1");
                // Slot 0 is empty and slot 1 holds the saved Adder, shown by model name with its
                // plate in brackets.
                Assert.Equal(new[] { "  SELECT GARAGE", "> Garage B", "  Eclipse Boulevard", "  GARAGE B", "  Empty Slot", "  ADDER [OLDCAR1]" }, Engine.Lines.Take(6));
                // Eight more empty slots after the first six lines make ten slots in all: two
                // shown above plus eight.
                Assert.Equal(8, Engine.Lines.Skip(6).Count(l => l == "  Empty Slot"));

                // No wait follows the select, so the teleport and the parking of the car happen
                // within the press step itself.
                game.Do("press PhoneSelect");
                Assert.Equal(InsideSpawn, Game.Player.Character.Position);
                // Slot 1's parking spot; slot 0's spot, at -1001 on Y, is checked in the store
                // test.
                Assert.Equal(new Vector3(223.4f, -996f, -100f), Car("OLDCAR1").Position);
            });
        }

        [Fact]
        public void WantedPlayerIsToldToLoseTheCops()
        {
            Sandbox.Run(() =>
            {
                var game = new GameSession(null, GameSession.GarageBId).Start();
                // A wanted level of 2 replaces the entry prompt with the lose-the-cops help, and
                // Talk then opens no menu.
                string shown = game.Do("wanted 2", GameSession.Entry, "press Talk", "wait 1");
                Assert.Contains("help: Lose the cops.", shown);
                Assert.DoesNotContain("Press ~INPUT_CONTEXT~ to enter Garage", shown);
                Assert.Empty(Engine.Lines);
            });
        }

        [Fact]
        public void StoreTheCarSavesItsStateAndBringsItBack()
        {
            Sandbox.Run(() =>
            {
                var game = new GameSession(null, GameSession.GarageBId).Start();
                game.Do("spawn Adder");
                Vehicle car = Game.Player.Character.CurrentVehicle;
                // Sets mod type 16 to index 2; the save must then hold 2 as the Mods child at
                // index 16.
                Function.Call(Hash.SET_VEHICLE_MOD, car, 16, 2, true);
                car.CustomPrimaryColor = Color.FromArgb(10, 200, 30);
                // With false as the last argument, extra 1 is left on. The reload check expects
                // extra 1 on and extra 0 off.
                Function.Call(Hash.SET_VEHICLE_EXTRA, car, 1, false);
                // The blip is added only so the test can check that storing the car removes it.
                car.AddBlip();

                // Driving in stores the car in the first free slot, 0, so its save is
                // vehicle_000.xml.
                game.Do(GameSession.EnterGarage);
                XElement save = XElement.Load(Path.Combine(GameSession.GarageB, "vehicle_000.xml"));
                Assert.Equal(new Model("adder").Hash, (int)save.Element("VehicleHash"));
                Assert.Equal(car.NumberPlate, (string)save.Element("NumberPlate"));
                Assert.Equal(2, (int)save.Element("Mods").Elements().ElementAt(16));
                Assert.Equal(new[] { 10, 200, 30 }, new[] { "R", "G", "B" }.Select(c => (int)save.Element("CustomPrimaryColor" + c)));
                // Storing parks this same entity at slot 0's spot and puts the player on foot near
                // InsideSpawn.
                Assert.Equal(new Vector3(223.4f, -1001f, -100f), car.Position);
                Assert.Null(BlipOf(car));
                Assert.False(Game.Player.Character.IsInVehicle());
                Assert.True(Game.Player.Character.Position.DistanceTo(InsideSpawn) < 30f);

                // Leaving and entering again makes the mod build the car afresh from its save.
                // NotSame proves it is a new entity that carries the saved mod, colour and extras.
                game.Do(GameSession.Exit, "press Talk");
                game.Do(GameSession.EnterGarage);
                Vehicle back = Car(car.NumberPlate);
                Assert.NotSame(car, back);
                Assert.Equal(2, Function.Call<int>(Hash.GET_VEHICLE_MOD, back, 16));
                Assert.Equal(Color.FromArgb(10, 200, 30).ToArgb(), back.CustomPrimaryColor.ToArgb());
                Assert.Equal(new[] { false, true }, new[] { 0, 1 }.Select(extra => Function.Call<bool>(Hash.IS_VEHICLE_EXTRA_TURNED_ON, back, extra)));
            });
        }

        [Fact]
        public void CarInASlotPastTheTenthIsParkedWithoutError()
        {
            Sandbox.Run(() =>
            {
                var game = new GameSession(null, GameSession.GarageBId);
                // layout.xml sits in the parent folder of Garage B's save folder.
                string file = Path.Combine(Path.GetDirectoryName(GameSession.GarageB), "layout.xml");
                XDocument layout = XDocument.Load(file);
                // The XElement copy constructor deep-copies the last slot, so adding the copy
                // leaves the original in place.
                XElement slot = new XElement(layout.Root.Element("VehicleSlots").Elements().Last());
                // Index 10 gives the layout an eleventh slot, past slots 0 to 9, and the matching
                // save is vehicle_010.xml.
                slot.Element("SlotIndex").Value = "10";
                layout.Root.Element("VehicleSlots").Add(slot);
                layout.Save(file);
                GameSession.WriteVehicleSave(GameSession.GarageB, 10, "adder", "SLOT10");

                game.Start().Do(GameSession.EnterGarage);
                game.Do("wait 5");
                Assert.NotNull(Car("SLOT10"));
                // An empty log means no exception was recorded while the car in slot 10 was
                // spawned.
                Assert.Equal("", GameSession.Log());
            });
        }

        [Fact]
        public void FullGarageKeepsTheCarOut()
        {
            Sandbox.Run(() =>
            {
                var game = new GameSession(null, GameSession.GarageBId);
                // Fills slots 0 to 9, which are all the slots the default layout has.
                for (int slot = 0; slot < 10; slot++) GameSession.WriteVehicleSave(GameSession.GarageB, slot, "banshee", "FULL" + slot);
                game.Start().Do("spawn Adder");
                game.Do(GameSession.EnterGarage);
                game.Do("wait 1");
                // The refusal is shown as a menu line. The player stays in the car, and no save is
                // created for an eleventh slot.
                Assert.Contains("  Sorry, that Garage is full", Engine.Lines);
                Assert.True(Game.Player.Character.IsInVehicle());
                Assert.False(File.Exists(Path.Combine(GameSession.GarageB, "vehicle_010.xml")));
            });
        }

        [Fact]
        public void LeaveOnFootRemovesTheParkedCars()
        {
            Sandbox.Run(() =>
            {
                var game = GameSession.WithStoredCar();
                game.Do(GameSession.EnterGarage);
                Assert.NotNull(Car("OLDCAR1"));

                Assert.Contains("help: Press ~INPUT_CONTEXT~ to leave your Garage", game.Do(GameSession.Exit));
                game.Do("press Talk");
                Assert.Equal(OutsideSpawn, Game.Player.Character.Position);
                // Leaving on foot despawns every vehicle, including the parked OLDCAR1.
                Assert.Empty(Engine.Entities.OfType<Vehicle>());
            });
        }

        [Fact]
        public void DriveAStoredCarOut()
        {
            Sandbox.Run(() =>
            {
                var game = GameSession.WithStoredCar();
                game.Do(GameSession.EnterGarage);
                // Getting into the stored car and driving at speed 5 moves it and the player to
                // OutsideSpawn. The mod then makes the car persistent and gives it a blip with
                // sprite 225.
                game.Do("enter", "speed 5", "wait 1");

                Vehicle car = Car("OLDCAR1");
                Assert.Equal(OutsideSpawn, car.Position);
                Assert.Same(car, Game.Player.Character.CurrentVehicle);
                Assert.True(car.IsPersistent);
                Assert.Equal(225, BlipOf(car).Sprite);

                game.Do("leave", GameSession.Entry, "press Talk", "wait 1");
                // The car that is out is marked "(Active)" in the entry menu.
                Assert.Contains("  ADDER [OLDCAR1] (Active)", Engine.Lines);
            });
        }

        [Fact]
        public void ManageMarkerOpensTheGarageMenu()
        {
            Sandbox.Run(() =>
            {
                var game = new GameSession(null, GameSession.GarageBId).Start();
                game.Do(GameSession.EnterGarage);
                game.Do(GameSession.Manage, "wait 1");
                Assert.Equal(new[] { "> Mod Vehicle", "  Remove Vehicle", "  Garage" }, Engine.Lines.Take(3));
                // Opening the manage menu also switches to a scripted camera at this position.
                Assert.Equal(new Vector3(228f, -975f, -96.5f), Engine.RenderingCamera.Position);
            });
        }

        [Fact]
        public void RemoveVehicleFollowsBothQuestions()
        {
            Sandbox.Run(() =>
            {
                var game = new GameSession(null, GameSession.GarageBId);
                GameSession.WriteVehicleSave(GameSession.GarageB, 0, "adder", "OLDCAR1");
                GameSession.WriteVehicleSave(GameSession.GarageB, 1, "banshee", "OLDCAR2");
                game.Start().Do(GameSession.EnterGarage);
                string save0 = Path.Combine(GameSession.GarageB, "vehicle_000.xml");
                string save1 = Path.Combine(GameSession.GarageB, "vehicle_001.xml");
                // Opens the manage menu, moves down to Remove Vehicle, selects it and then selects
                // the first car, which leads to the first question.
                string[] removeFirstCar = { GameSession.Manage, "wait 1", "press PhoneDown", "press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1" };

                // Stay inside, then keep the car.
                game.Do(removeFirstCar);
                Assert.Equal(new[] { "  Do you want to spawn outside\nwith this vehicle?", "> No", "  Yes" }, Engine.Lines.Take(3));
                game.Do("press PhoneSelect", "wait 1");
                // Answering No to spawning outside leads to the delete question, where No keeps
                // both the save and the car.
                Assert.Equal(new[] { "  Once you delete a vehicle\nit's gone forever.", "> No", "  Yes" }, Engine.Lines.Take(3));
                game.Do("press PhoneSelect", "wait 1");
                Assert.True(File.Exists(save0));
                Assert.NotNull(Car("OLDCAR1"));

                // Stay inside, then delete it.
                game.Do("press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1", "press PhoneDown", "press PhoneSelect", "wait 1");
                Assert.False(File.Exists(save0));
                Assert.Null(Car("OLDCAR1"));

                // Drive the second car out, deleting its save.
                game.Do("press PhoneDown", "wait 1", "press PhoneSelect", "wait 1", "press PhoneDown", "press PhoneSelect", "wait 1", "press PhoneDown", "press PhoneSelect", "wait 1");
                Assert.False(File.Exists(save1));
                Vehicle car = Car("OLDCAR2");
                Assert.Same(car, Game.Player.Character.CurrentVehicle);
                Assert.Equal(OutsideSpawn, car.Position);
            });
        }

        [Fact]
        public void WreckedCarIsInsuredAndCanBeDeliveredAgain()
        {
            Sandbox.Run(() =>
            {
                var game = GameSession.WithStoredCar();
                game.Do(GameSession.EnterGarage);
                game.Do("enter", "speed 5", "wait 1");
                Vehicle car = Car("OLDCAR1");

                // A wreck takes away the car's blip and its persistence.
                game.Do("wreck", "wait 1");
                Assert.Null(BlipOf(car));
                Assert.False(car.IsPersistent);
                // After 110 more frames the insurance notice has been shown, and the car's save
                // still exists.
                game.Do("wait 110");
                Assert.Contains(Engine.Notifications, n => n.StartsWith("Mors Mutual Insurance: ") && n.EndsWith("~n~Your Vehicle will be repaired and returned to your garage."));
                Assert.True(File.Exists(Path.Combine(GameSession.GarageB, "vehicle_000.xml")));

                // From the street, the Mechanic Menu delivers the car again.
                game.Do("leave", GameSession.Street, "key F5", "wait 1", "press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1");
                // The delivered car has the same plate but is a new entity, distinct from the
                // wreck.
                Vehicle delivered = Engine.Entities.OfType<Vehicle>().Single(v => v != car && v.NumberPlate == "OLDCAR1");
                Assert.Equal(225, BlipOf(delivered).Sprite);
            });
        }

        [Fact]
        public void OwnCarBlipIsHiddenWhileDriving()
        {
            Sandbox.Run(() =>
            {
                var game = GameSession.WithStoredCar();
                game.Do(GameSession.EnterGarage);
                game.Do("enter", "speed 5", "wait 1");
                // This blip object stays the same while its alpha switches: 0 while the player is
                // in the car, 255 while on foot.
                BlipData blip = BlipOf(Car("OLDCAR1"));
                Assert.Equal(0, blip.Alpha);
                game.Do("leave", "wait 1");
                Assert.Equal(255, blip.Alpha);
                game.Do("enter", "wait 1");
                Assert.Equal(0, blip.Alpha);
            });
        }

        [Fact]
        public void ErrorInAFrameIsReportedAndLogged()
        {
            Sandbox.Run(() =>
            {
                var game = new GameSession();
                // Deleting the mod's folder before Start makes the first frame throw.
                Directory.Delete("scripts/SinglePlayerGarage", true);
                string shown = game.Start().Do("wait 1");
                // The error is reported by notification, the screen is faded back in, and the
                // exception type is written to SPG.log.
                Assert.Contains("notify: An error with Single Player Garage has occured. Please send SPG.log to valsatro and what you did.", shown);
                Assert.Contains("screen fades in", shown);
                Assert.False(Engine.ScreenFadedOut);
                Assert.Contains("DirectoryNotFoundException", File.ReadAllText("SPG.log"));
            });
        }
    }
}
