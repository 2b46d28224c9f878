/*
 * Runs the mod against a local NotificationService and checks the requests it receives together
 * with the notifications the game then shows. ServerSettings starts the server and points the
 * mod's settings at it. Count reads the server's request list by type. The tests cover the first
 * requests and ping timing, purchase and wreck reports, a restarted server that no longer knows
 * the session, toggling the setting from the menu, and placeholder text.
 */
using System.IO;
using System.Linq;
using GTA;
using NotificationServer;
using Xunit;

namespace SinglePlayerGarage.Tests
{
    public class NetServerTests
    {
        /// <summary>
        /// Settings pointing the mod at the server, started on a free port of this machine.
        /// </summary>
        static string[] ServerSettings(NotificationService server, bool enabled)
        {
            // Start(0) binds a free port and returns the URL that the mod's setting then points
            // at.
            return new[] { "use_net_notifications=" + enabled, "net_notifications_url=" + server.Start(0) };
        }

        static int Count(NotificationService server, int type)
        {
            // Reads the request list under its lock, since the server can add to it while the
            // game's frames run.
            lock (server.Requests) return server.Requests.Count(r => r.Type == type);
        }

        [Fact]
        public void SessionThenGameStartAndPingsWithTheirReplies()
        {
            Sandbox.Run(() =>
            {
                var server = new NotificationService(TextWriter.Null);
                var game = new GameSession(ServerSettings(server, true)).Start();
                game.WaitFor(() => Engine.Notifications.Any(n => n.StartsWith("Dynasty 8: Good morning")));

                Request first = server.Requests.First();
                // The first request is of type 69 and carries the starting cash of 500000 in its
                // meta.
                Assert.Equal(69, first.Type);
                Assert.Equal(500000, (int)first.Meta["cash"]);
                Assert.Contains(server.Requests, r => r.Type == 0 && r.Session >= 1000);
                Assert.Contains("char_mp_mors_mutual", Engine.RequestedTextures);

                // The first ping goes out at once; later ones every ping_interval frames.
                game.WaitFor(() => Count(server, 3) == 3);
                // Reads the game_time of each type-3 request in the order they arrived.
                int[] pingTimes = server.Requests.Where(r => r.Type == 3).Select(r => (int)r.Meta["game_time"]).ToArray();
                // The first ping goes out at one frame length, so it is sent on the first frame.
                Assert.Equal(Engine.FrameLength, pingTimes[0]);
                // For example, with PingInterval at 100 the second and third pings are 100 frame
                // lengths apart.
                Assert.Equal(NotificationService.PingInterval * Engine.FrameLength, pingTimes[2] - pingTimes[1]);
                Assert.DoesNotContain("Json:", GameSession.Log());
            });
        }

        [Fact]
        public void PurchaseAndWreckAreReported()
        {
            Sandbox.Run(() =>
            {
                var server = new NotificationService(TextWriter.Null);
                var game = GameSession.WithStoredCar(ServerSettings(server, true));
                game.Do(GameSession.Sign, "press Talk", "wait 1", "press PhoneSelect", "wait 1", "press PhoneSelect");
                // With the server on, the purchase message comes from the server, carrying the
                // garage id and price, and replaces the local thank-you.
                game.WaitFor(() => Engine.Notifications.Contains("Dynasty 8: Thank-you for buying garage " + GameSession.GarageAId + " for $125000. We hope you'll enjoy your new storage space."));
                Assert.DoesNotContain(Engine.Notifications, n => n.StartsWith("Dynasty 8: Thank-you for investing"));

                game.Do(GameSession.Street, "key F5", "wait 1", "press PhoneSelect", "wait 1", "press PhoneDown", "press PhoneSelect", "wait 1", "press PhoneSelect", "wait 1");
                game.Do("enter", "wreck");
                // The claim message includes the model hash read as unsigned.
                game.WaitFor(() => Engine.Notifications.Contains("Mors Mutual Insurance: Claim for model " + (uint)new Model("adder").Hash + " accepted: your Vehicle will be repaired and returned to your garage."));
            });
        }

        [Fact]
        public void ReplyThatIsNotJsonIsLogged()
        {
            Sandbox.Run(() =>
            {
                var server = new NotificationService(TextWriter.Null);
                var game = new GameSession(ServerSettings(server, true)).Start();
                game.WaitFor(() => Count(server, 0) == 1 && Engine.Notifications.Count == 1);
                // The port is taken from the stored setting so that the new server can listen on
                // the same port.
                int port = new System.Uri(GameSession.Setting("net_notifications_url")).Port;

                // A new server doesn't know the mod's session.
                server.Stop();
                var restarted = new NotificationService(TextWriter.Null);
                restarted.Start(port);
                // The restarted server's reply is not JSON and is logged with the "Json: " prefix.
                game.WaitFor(() => GameSession.Log().Contains("Json: Unknown session, start a new one."));
                game.Do("wait 400");
                // After 400 more frames a second notification has been shown.
                Assert.Equal(2, Engine.Notifications.Count);
            });
        }

        [Fact]
        public void SwitchFlipsTheSettingClearsTheQueueAndSaysGameStart()
        {
            Sandbox.Run(() =>
            {
                var server = new NotificationService(TextWriter.Null);
                var game = new GameSession(ServerSettings(server, false)).Start();
                game.Do(GameSession.Street, "key F5", "wait 1");
                // With no garage owned, no building is listed and the cursor starts on Return all
                // Vehicles.
                Assert.Equal(new[] { "  DELIVER FROM BUILDING", "  OTHER", "> Return all Vehicles", "  SPG Editor", "  Net Notifications", "  Mechanic" }, Engine.Lines);

                // Two steps down select the Net Notifications switch.
                game.Do(GameSession.Repeat("PhoneDown", 2));
                game.Do("press PhoneSelect", "wait 1");
                Assert.Equal("True", GameSession.Setting("use_net_notifications"));
                game.WaitFor(() => Count(server, 0) == 1);
                game.Do("wait 310");
                // Turning the switch on sends one type-0 request, and the text checked for is not
                // shown within 310 frames.
                Assert.DoesNotContain(Engine.Notifications, n => n.Contains("San Andreas is now home"));

                int requests = server.Requests.Count;
                game.Do("press PhoneSelect", "wait 1");
                Assert.Equal("False", GameSession.Setting("use_net_notifications"));
                game.Do("wait 2000");
                System.Threading.Thread.Sleep(300);
                // After switching it off, 2000 frames and 300 ms of real time add no requests.
                Assert.Equal(requests, server.Requests.Count);
            });
        }

        [Fact]
        public void NotificationTextPlaceholdersAreReplaced()
        {
            Sandbox.Run(() =>
            {
                var server = new NotificationService(TextWriter.Null);
                var game = new GameSession(ServerSettings(server, true)).Start();
                game.WaitFor(() => Engine.Notifications.Count == 2);
                // The placeholders are filled with the character's name, the cash of 500000 and
                // the player's name.
                Assert.Equal(new[] {
                    "Dynasty 8: Good morning, Franklin. With $500000 in the bank, one of our newly opened garages could be yours.",
                    "Mors Mutual Insurance: Morning or night, Player, every car you keep in a garage is insured with us, free of charge." }, Engine.Notifications);
            });
        }
    }
}
