/*
 * Drives the Mechanic Menu, which opens on a key press while outside and delivers a stored car
 * near the player. The tests check the menu lines, where the car is placed, the blip it gets and
 * how many vehicles exist. They also cover a second delivery refused while the car is near, moving
 * an active car from afar, returning all vehicles, closing the menu when two controls come in one
 * frame, when the menu may open, and which key opens it.
 */
using System.Linq;
using GTA;
using GTA.Math;
using Xunit;

namespace SinglePlayerGarage.Tests
{
    public class MechanicTests
    {
        /// <summary>
        /// Opens the menu with F5 and makes three selects, each followed by a frame, through to
        /// delivering the first car.
        /// </summary>
        static readonly string[] Deliver = { "key F5", "wait 1", "press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1" };

        /// <summary>
        /// Near means within 50 units of the player.
        /// </summary>
        static bool NearPlayer(Vehicle car)
        {
            return car.Position.DistanceTo(Game.Player.Character.Position) < 50f;
        }

        [Fact]
        public void MechanicDeliversAStoredCarAndRedeliversItFromAfar()
        {
            Sandbox.Run(() =>
            {
                var game = GameSession.WithStoredCar();
                game.Do(GameSession.Street, "key F5", "wait 1");
                // Owned buildings are listed under the first heading, and the first building
                // starts selected.
                Assert.Equal(new[] { "  DELIVER FROM BUILDING", "> Eclipse Boulevard", "  OTHER", "  Return all Vehicles", "  SPG Editor", "  Net Notifications", "  Mechanic" }, Engine.Lines);
                game.Do("press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1");
                Assert.Equal(new[] { "> Adder [OLDCAR1]", "  Select Vehicle" }, Engine.Lines);
                game.Do("press PhoneSelect", "wait 1");

                // Delivery spawns the one vehicle in the world, persistent and with a yellow blip
                // of sprite 225.
                Vehicle car = Engine.Entities.OfType<Vehicle>().Single();
                Assert.True(NearPlayer(car));
                Assert.True(car.IsPersistent);
                BlipData blip = Engine.Blips.Values.Single(b => b.Entity == car);
                Assert.Equal(new object[] { 225, BlipColor.Yellow }, new object[] { blip.Sprite, blip.Color });
                // A successful delivery closes the menu.
                Assert.Empty(Engine.Lines);

                game.Do(Deliver);
                Assert.Contains("> Adder [OLDCAR1] (Active)", Engine.Lines);
                // A second delivery while the car is near is refused. The menu stays open and
                // marks the car as active.
                Assert.Contains("  Vehicle is too close.", Engine.Lines);
                Vector3 parked = car.Position;
                // Closes the menus left open by the refused delivery.
                game.Do(GameSession.Repeat("PhoneCancel", 3));
                game.Do("goto 100 340 70");
                game.Do(Deliver);
                // At this spot the delivery leaves the active car where it was parked.
                Assert.Equal(parked, car.Position);

                game.Do(GameSession.Repeat("PhoneCancel", 3));
                game.Do("goto 2000 2000 70");
                game.Do(Deliver);
                Assert.True(NearPlayer(car));
                // From far away the same car is moved near the player instead of a second one
                // being spawned.
                Assert.Single(Engine.Entities.OfType<Vehicle>());
            });
        }

        [Fact]
        public void CancelAndSelectInOneFrameOnlyCloseTheMenu()
        {
            Sandbox.Run(() =>
            {
                var game = GameSession.WithStoredCar();
                game.Do(GameSession.Street, "key F5", "wait 1");
                // Both controls are held in the same frame. The menu must only close, with no
                // exception logged.
                Engine.HeldControls[(int)Control.PhoneCancel] = 1;
                Engine.HeldControls[(int)Control.PhoneSelect] = 1;
                game.Do("wait 1");
                Assert.Empty(Engine.Lines);
                Assert.Equal("", GameSession.Log());
            });
        }

        [Fact]
        public void MechanicMenuOpensOnlyOutsideAndOverNoOtherMenu()
        {
            Sandbox.Run(() =>
            {
                var game = GameSession.WithStoredCar();
                game.Do(GameSession.EnterGarage);
                game.Do("key F5", "wait 1");
                // Inside the garage the key opens no delivery menu.
                Assert.DoesNotContain("  DELIVER FROM BUILDING", Engine.Lines);

                game.Do(GameSession.Exit, "press Talk", GameSession.Sign, "press Talk", "wait 1", "key F5", "wait 1");
                // With the buy menu open, the key does not replace it.
                Assert.Equal("  BUY GARAGE", Engine.Lines.First());
            });
        }

        [Fact]
        public void MechanicKeyComesFromTheSettingsOrStaysF5()
        {
            Sandbox.Run(() =>
            {
                // With the setting at F7, F5 does nothing and F7 opens the menu.
                var game = GameSession.WithStoredCar(GameSession.QuietSettings.Concat(new[] { "open_mechanic_menu_key=F7" }).ToArray());
                game.Do("key F5", "wait 1");
                Assert.Empty(Engine.Lines);
                game.Do("key F7", "wait 1");
                Assert.Equal("  DELIVER FROM BUILDING", Engine.Lines.First());
            });
            Sandbox.Run(() =>
            {
                // A value that is not a key falls back to F5. Each case runs in its own sandbox so
                // that the mod reads its settings afresh.
                var game = GameSession.WithStoredCar(GameSession.QuietSettings.Concat(new[] { "open_mechanic_menu_key=NotAKey" }).ToArray());
                game.Do("key F5", "wait 1");
                Assert.Equal("  DELIVER FROM BUILDING", Engine.Lines.First());
            });
        }

        [Fact]
        public void ReturnAllVehiclesPutsThemBackInTheirGarage()
        {
            Sandbox.Run(() =>
            {
                var game = GameSession.WithStoredCar();
                game.Do(GameSession.Street);
                game.Do(Deliver);
                Assert.Single(Engine.Entities.OfType<Vehicle>());

                // Return all Vehicles removes the delivered car and its 225 blip.
                game.Do("key F5", "wait 1", "press PhoneDown", "press PhoneSelect", "wait 1", "press PhoneCancel", "wait 1");
                Assert.Empty(Engine.Entities.OfType<Vehicle>());
                Assert.DoesNotContain(Engine.Blips.Values, b => b.Sprite == 225);

                game.Do(GameSession.EnterGarage);
                // The returned car is parked back in the garage and can be delivered again.
                Assert.Equal(new Vector3(223.4f, -1001f, -100f), Engine.Entities.OfType<Vehicle>().Single().Position);

                game.Do(GameSession.Exit, "press Talk", GameSession.Street);
                game.Do(Deliver);
                Assert.True(NearPlayer(Engine.Entities.OfType<Vehicle>().Single()));
            });
        }
    }
}
