/*
 * Each test starts a fresh GameSession inside Sandbox.Run, opens the garage editor with OpenEditor
 * and moves through its menus with controls pressed a frame apart. It then checks the menu lines
 * in Engine.Lines, the player's and camera's positions, and the XML the editor saves for the
 * building and in each garage's config.xml.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GTA;
using GTA.Math;
using Xunit;

namespace SinglePlayerGarage.Tests
{
    public class EditorTests
    {
        const string Building = "scripts/SinglePlayerGarage/eclipse_boulevard";
        /// <summary>
        /// Goes to the street, presses F5 and picks menu entries; each wait 1 lets a frame pass so
        /// the next press is read as a new one.
        /// </summary>
        static readonly string[] OpenEditor = { GameSession.Street, "key F5", "wait 1", "press PhoneDown", "press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1" };

        static XElement Saved(string file)
        {
            return XElement.Load(Path.Combine(Building, file));
        }

        static Vector3 Position(XElement transform)
        {
            XElement p = transform.Element("Position");
            // Casting an XElement to float parses its text, so a missing X, Y or Z throws.
            return new Vector3((float)p.Element("X"), (float)p.Element("Y"), (float)p.Element("Z"));
        }

        static int Price(string garage)
        {
            return (int)XElement.Load(Path.Combine(garage, "config.xml")).Element("Price");
        }

        [Fact]
        public void EditorSetsPriceCutsceneAndPausesGameplayUntilSaved()
        {
            Sandbox.Run(() =>
            {
                var game = new GameSession().Start();
                game.Do(OpenEditor);
                // Headers and entries carry two leading spaces, and the selected entry carries a >
                // instead.
                Assert.Equal(new[] { "  HELPERS", "> Teleport Inside", "  Teleport Outside", "  PRICING", "  Rough Price: 125000", "  Set Price Range", "  PURCHASED CUTSCENE PART 1", "  Cutscene Length", "  17" },
                    Engine.Lines.Take(9));

                // The input command queues 200000 ahead of the select, so the prompt that select
                // opens reads it at once from Game.GetUserInput.
                game.Do("press PhoneDown", "wait 1", "press PhoneDown", "input 200000", "press PhoneSelect", "wait 1");
                game.Do("press PhoneDown", "press PhoneRight", "wait 1", "press PhoneDown", "press PhoneSelect", "wait 1");
                Assert.Contains("  Camera Point 2", Engine.Lines);

                // With the mission flag raised, one blip exists while the editor is open and none
                // after PhoneCancel.
                game.Do("mission on", "wait 1");
                Assert.Single(Engine.Blips);
                game.Do("press PhoneCancel", "wait 1");
                Assert.Empty(Engine.Blips);

                XElement outside = Saved("layout_outside.xml");
                // The length listed as 17 reads 17.1 after the single PhoneRight.
                Assert.Equal(17.1f, (float)outside.Element("PurhaseGarageCutscene1Length"));
                Assert.Equal(3, outside.Element("PurchaseGarageCutscenePoints1").Elements().Count());
                foreach (string garage in new[] { GameSession.GarageA, GameSession.GarageB })
                {
                    Assert.InRange(Price(garage), 202500, 222500);
                    Assert.Equal(0, Price(garage) % 2500);
                }
            });
        }

        [Fact]
        public void PriceThatIsNotANumberChangesNothing()
        {
            Sandbox.Run(() =>
            {
                var game = new GameSession().Start();
                game.Do(OpenEditor);
                game.Do("press PhoneDown", "wait 1", "press PhoneDown", "input lots", "press PhoneSelect", "wait 1");
                // lots is not a number, so the rough price stays 125000 and the garages keep
                // 125000 and 150000.
                Assert.Contains("  Rough Price: 125000", Engine.Lines);
                game.Do("press PhoneCancel", "wait 1");
                Assert.Equal(new[] { 125000, 150000 }, new[] { Price(GameSession.GarageA), Price(GameSession.GarageB) });
            });
        }

        [Fact]
        public void TransformsFollowSlidersOrThePlayer()
        {
            Sandbox.Run(() =>
            {
                var game = new GameSession().Start();
                game.Do(OpenEditor);
                game.Do(GameSession.Repeat("PhoneDown", 12));
                game.Do("press PhoneSelect", "wait 1");
                Assert.Equal(new[] { "  EDIT TRANSFORM", "> Set to Player Position", "  Position X", "  228" }, Engine.Lines.Take(4));
                game.Do("press PhoneSelect", "wait 1", "press PhoneCancel", "wait 1");

                game.Do(GameSession.Repeat("PhoneDown", 3));
                game.Do("press PhoneSelect", "wait 1");
                game.Do(GameSession.Repeat("PhoneDown", 3));
                game.Do("press PhoneRight", "wait 1", "press PhoneCancel", "wait 1", "press PhoneCancel", "wait 1");

                // Street puts the player at (100, 100, 70); the exit point is saved one lower, at
                // Z 69.
                Assert.Equal(new Vector3(100f, 100f, 69f), Position(Saved("layout.xml").Element("ExitGaragePoint")));
                Assert.Equal(84.81104f, Position(Saved("layout_outside.xml").Element("EnterGaragePoint")).Z, 3);
            });
        }

        [Fact]
        public void CameraViewIsPickedWithTheFreeCameraAndTeleportsMoveThePlayer()
        {
            Sandbox.Run(() =>
            {
                var game = new GameSession().Start();
                game.Do(OpenEditor);
                game.Do("press PhoneSelect", "wait 1");
                Assert.Equal(new Vector3(228.0f, -1003.7f, -99.0f), Game.Player.Character.Position);
                game.Do("press PhoneDown", "press PhoneSelect", "wait 1");
                Vector3 outside = Game.Player.Character.Position;
                Assert.Equal(new Vector3(-795.3792f, 299.9066f, 85.7557f), outside);

                game.Do(GameSession.Repeat("PhoneDown", 9));
                game.Do("press PhoneSelect", "wait 1");
                Assert.Contains("> Snap", Engine.Lines);
                game.Do("press 11 20");
                Vector3 view = Engine.RenderingCamera.Position;
                // GameplayCamera is placed 4 behind and 1.5 above the player's position, so this
                // asks for a view more than 2 above that.
                Assert.True(view.Z > GameplayCamera.Position.Z + 2f);
                game.Do("press PhoneSelect", "wait 1");
                // Snap hands back to the gameplay camera, which World.RenderingCamera keeps as
                // null.
                Assert.Null(Engine.RenderingCamera);

                game.Do("press PhoneCancel", "wait 1");
                // Vector3 equality is exact, so the saved view must equal the free camera's
                // position component for component.
                Assert.Equal(view, Position(Saved("layout_outside.xml").Element("SelectGarageCameraView")));
            });
        }
    }
}
