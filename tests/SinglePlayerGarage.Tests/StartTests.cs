/*
 * These tests start a fresh session and advance it with timed waits, then inspect the engine's
 * notifications, blips and entities along with the files written to disk. The first test checks
 * that nothing is announced by wait 290. By wait 310, settings, the user data save, one blip, a
 * for-sale sign and the welcome message must all exist. The second test writes a vehicle save into
 * garage A before starting and expects that garage to be recorded as owned.
 */
using System.IO;
using System.Linq;
using GTA;
using GTA.Math;
using Xunit;

namespace SinglePlayerGarage.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartLoadsTheBuildingWithItsBlipSignAndWelcome()
        {
            Sandbox.Run(() =>
            {
                var game = new GameSession().Start();
                // The first 290 waits must pass with no notification, so the welcome appears only
                // within the next 20.
                game.Do("wait 290");
                Assert.Empty(Engine.Notifications);

                game.Do("wait 20");
                Assert.Equal("F5", GameSession.Setting("open_mechanic_menu_key"));
                Assert.Equal("False", GameSession.Setting("use_net_notifications"));
                Assert.True(File.Exists("SPG_UserData.sav"));
                // Single also checks that exactly one blip was created.
                BlipData blip = Engine.Blips.Values.Single();
                Assert.Equal(new Vector3(-796.6461f, 310.8797f, 84.71104f), blip.Position);
                Assert.Equal(369, blip.Sprite);
                Prop sign = Engine.Entities.OfType<Prop>().Single();
                Assert.Equal(new Model("prop_forsale_dyn_01").Hash, sign.Model.Hash);
                Assert.Equal(new Vector3(-791.5f, 313.5f, 84.7f), sign.Position);
                Assert.StartsWith("Dynasty 8: San Andreas is now home to a plethora of newly opened garages", Engine.Notifications.Single());
            });
        }

        [Fact]
        public void GarageHoldingVehiclesIsGivenFree()
        {
            Sandbox.Run(() =>
            {
                var game = new GameSession();
                // The save is written before Start, so the startup scan already sees a vehicle in
                // garage A.
                GameSession.WriteVehicleSave(GameSession.GarageA, 0, "adder", "OLDCAR1");
                game.Start().Do("wait 510");

                Assert.Contains(GameSession.GarageAId, File.ReadAllText("SPG_UserData.sav"));
                // Only the garage that holds a vehicle is recorded, so garage B's id must be
                // absent.
                Assert.DoesNotContain(GameSession.GarageBId, File.ReadAllText("SPG_UserData.sav"));
                // Sprite 357 differs from the 369 seen in the first test, marking the changed
                // blip.
                Assert.Equal(357, Engine.Blips.Values.Single().Sprite);
                Assert.Equal(500000, Game.Player.Money);
                Assert.Contains("valsatro: Because you already have some Vehicles in certain Garages, they have been given to you free of charge. Enjoy~n~-valsatro", Engine.Notifications);
            });
        }
    }
}
