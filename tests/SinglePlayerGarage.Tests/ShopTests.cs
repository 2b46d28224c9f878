/*
 * These tests drive a session holding one stored car into the garage shop using scripted key
 * presses. They then check the car's native mod state and the XML save written for garage B. Each
 * test runs inside Sandbox.Run and gets its car from StartWithCarInShop. It then feeds "press",
 * "wait" and "input" steps to game.Do. Menu entries are reached by counting PhoneDown and PhoneUp
 * presses, so every count depends on the menu order asserted in the first test.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GTA;
using GTA.Native;
using Xunit;

namespace SinglePlayerGarage.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// The shop is reached from the garage entry steps, then Manage and two PhoneSelect
        /// presses, with "wait 1" after each press.
        /// </summary>
        static readonly string[] OpenShop = GameSession.EnterGarage.Concat(new[] { GameSession.Manage, "wait 1", "press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1" }).ToArray();

        static Vehicle StartWithCarInShop(out GameSession game)
        {
            game = GameSession.WithStoredCar();
            game.Do(OpenShop);
            // Single throws unless exactly one vehicle exists, which pins the test to the one
            // stored car.
            return Engine.Entities.OfType<Vehicle>().Single();
        }

        static int Mod(Vehicle car, int slot)
        {
            // GET_VEHICLE_MOD returns the mod index currently fitted in the given slot.
            return Function.Call<int>(Hash.GET_VEHICLE_MOD, car, slot);
        }

        [Fact]
        public void ShopKeepsChosenPartsAndSavesTheCar()
        {
            Sandbox.Run(() =>
            {
                GameSession game;
                Vehicle car = StartWithCarInShop(out game);
                // The heading is followed by the categories, and the "> " marker shows the cursor
                // starting on Armor.
                Assert.Equal(new[] { "  CATEGORIES", "> Armor", "  Brakes", "  Front Bumper", "  Rear Bumper", "  Engine", "  Exhaust", "  Fenders", "  Hood", "  Horn", "  Grille", "  Lights", "  Plate", "  Respray" },
                    Engine.Lines.Take(14));

                // Inside Armor, one entry is picked and the cursor then moves one further. Slot 16
                // reads 2 because the highlighted entry is previewed, and Cancel puts back the
                // picked value 1.
                game.Do("press PhoneSelect", "wait 1", "press PhoneDown", "wait 1", "press PhoneDown", "press PhoneSelect", "wait 1", "press PhoneDown", "wait 1");
                Assert.Equal(2, Mod(car, 16));
                game.Do("press PhoneCancel", "wait 1");
                Assert.Equal(1, Mod(car, 16));

                // Eleven downs from Armor pass Brakes through Lights and land on Plate, the
                // twelfth category.
                game.Do(GameSession.Repeat("PhoneDown", 11));
                // The input step queues the plate text before the select presses that apply it.
                game.Do("input SPG 2026", "press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1", "press PhoneCancel", "wait 1");
                Assert.Equal("SPG 2026", car.NumberPlate);

                // One down from Plate reaches Respray. As the assert shows, each PhoneRight adds
                // 10 to red, so two presses give 0 to 10 to 20.
                game.Do("press PhoneDown", "press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1", "press PhoneRight", "wait 1", "press PhoneRight", "wait 1");
                Assert.Equal(Color.FromArgb(20, 0, 0).ToArgb(), car.CustomPrimaryColor.ToArgb());

                // Three cancels leave the menus, and the assertions then read the saved file.
                game.Do(GameSession.Repeat("PhoneCancel", 3));
                XElement save = XElement.Load(Path.Combine(GameSession.GarageB, "vehicle_000.xml"));
                // The Mods children are read by position, so the seventeenth child holds slot 16,
                // the kept value 1 and not the preview 2.
                Assert.Equal(1, (int)save.Element("Mods").Elements().ElementAt(16));
                Assert.Equal("SPG 2026", (string)save.Element("NumberPlate"));
                Assert.True((bool)save.Element("HasCustomPrimaryColor"));
                Assert.Equal(20, (int)save.Element("CustomPrimaryColorR"));
            });
        }

        [Fact]
        public void WheelTypeAndColourAreKeptOnlyWhenChosen()
        {
            Sandbox.Run(() =>
            {
                GameSession game;
                Vehicle car = StartWithCarInShop(out game);
                // PhoneUp from Armor moves to the entry at the end of the category list, which
                // leads to the wheel type list.
                game.Do("press PhoneUp", "press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1");
                Assert.Equal(new[] { "  WHEEL TYPES", "> Sport", "  Muscle", "  Lowrider", "  S U V", "  Offroad", "  Tuner", "  High End" }, Engine.Lines.Take(8));

                // Muscle with a wheel picked, then Lowrider only browsed.
                game.Do("press PhoneDown", "press PhoneSelect", "wait 1", "press PhoneDown", "press PhoneSelect", "wait 1", "press PhoneCancel", "wait 1");
                // Lowrider is only highlighted here, so it is previewed but not kept.
                game.Do("press PhoneDown", "press PhoneSelect", "wait 1", "press PhoneDown", "wait 1");
                Assert.Equal(VehicleWheelType.Lowrider, car.WheelType);
                game.Do("press PhoneCancel", "wait 1");
                Assert.Equal(VehicleWheelType.Muscle, car.WheelType);
                // Slots 23 and 24 are the front and rear wheel slots. Both hold the wheel picked
                // under Muscle.
                Assert.Equal(1, Mod(car, 23));
                Assert.Equal(1, Mod(car, 24));

                // Wheel colour: highlighting previews, pressing keeps, closing restores the kept one.
                game.Do("press PhoneCancel", "wait 1", "press PhoneDown", "press PhoneSelect", "wait 1");
                game.Do("press PhoneDown", "press PhoneSelect", "wait 1", "press PhoneDown", "wait 1");
                // ExtraColors[1] is the wheel colour slot being previewed here.
                Assert.Equal((int)VehicleColor.MetallicSilver, car.ExtraColors[1]);
                game.Do("press PhoneCancel", "wait 1");
                Assert.Equal((int)VehicleColor.MetallicGraphiteBlack, car.ExtraColors[1]);
            });
        }

        [Fact]
        public void LightsAndTurboToggleOnAndBack()
        {
            Sandbox.Run(() =>
            {
                GameSession game;
                Vehicle car = StartWithCarInShop(out game);
                // Ten downs from Armor reach Lights.
                game.Do(GameSession.Repeat("PhoneDown", 10));
                game.Do("press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1", "press PhoneDown", "press PhoneSelect", "wait 1");
                // Slot 22 is a toggle mod, so it is checked with IS_TOGGLE_MOD_ON rather than
                // GET_VEHICLE_MOD.
                Assert.True(Function.Call<bool>(Hash.IS_TOGGLE_MOD_ON, car, 22));

                game.Do("press PhoneCancel", "wait 1", "press PhoneDown", "press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1");
                Assert.True(Function.Call<bool>(Hash._IS_VEHICLE_NEON_LIGHT_ENABLED, car, 0));
                // Selecting the same neon entry a second time turns it back off.
                game.Do("press PhoneSelect", "wait 1");
                Assert.False(Function.Call<bool>(Hash._IS_VEHICLE_NEON_LIGHT_ENABLED, car, 0));

                game.Do("press PhoneCancel", "wait 1", "press PhoneDown", "press PhoneSelect", "wait 1", "press PhoneRight", "wait 1");
                // A single PhoneRight raises only the red channel by 10.
                Assert.Equal(new[] { 10, 0, 0 }, car.NeonColor);

                game.Do(GameSession.Repeat("PhoneCancel", 3));
                // The nine downs are counted from where the cursor rests after the three cancels.
                game.Do(GameSession.Repeat("PhoneDown", 9));
                game.Do("press PhoneSelect", "wait 1", "press PhoneDown", "press PhoneSelect", "wait 1");
                Assert.True(Function.Call<bool>(Hash.IS_TOGGLE_MOD_ON, car, 18));
            });
        }
    }
}
