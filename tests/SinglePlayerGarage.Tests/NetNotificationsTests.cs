/*
 * Calls NetNotifications.DecodeAndRunJSON directly and checks what lands in NotificationManager's
 * queue and in SPG.log. It also checks that requests failing in the same frame each write their
 * own exception entry.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GTA;
using valsatro.GarageMod;
using Xunit;

namespace SinglePlayerGarage.Tests
{
    public class NetNotificationsTests
    {
        [Fact]
        public void ReplyQueuesEachMessageAndLogsWhatIsNotJson()
        {
            Sandbox.Run(() =>
            {
                // Two messages are decoded: one with every field, and one with only title, text
                // and delay.
                NetNotifications.DecodeAndRunJSON(@"[
                    {""title"":""Dynasty 8"",""text"":""Welcome"",""txd_entry"":""entry1"",""txd_dict"":""dict1"",""type"":2,""delay"":50,""extra_txd"":[""extra1"",""extra2""]},
                    {""title"":""Mors Mutual"",""text"":""Insured"",""delay"":120}]");

                var queued = NotificationManager.notifications;
                Assert.Equal(2, queued.Count);
                Assert.Equal(new object[] { 50, "Dynasty 8", "Welcome", "entry1", "dict1", 2 },
                    new object[] { queued[0].Delay, queued[0].messageTitle, queued[0].message, queued[0].txdEntry, queued[0].txdDict, queued[0].notificationType });
                // Missing texture fields default to char_default and a missing type to 0.
                Assert.Equal(new object[] { 120, "char_default", "char_default", 0 },
                    new object[] { queued[1].Delay, queued[1].txdEntry, queued[1].txdDict, queued[1].notificationType });
                // extra_txd names are added to the textures to load.
                Assert.Equal(new[] { "extra1", "extra2" }, NetNotifications.txdToLoad);

                // A reply that is not JSON queues nothing, and it is logged with a "Json: "
                // prefix.
                NetNotifications.DecodeAndRunJSON("<html>Service Unavailable</html>");
                Assert.Equal(2, queued.Count);
                Assert.Contains("Json: <html>Service Unavailable</html>", File.ReadAllText("SPG.log"));
            });
        }

        [Fact]
        public void RequestsFailingTogetherEachLogTheirEntries()
        {
            Sandbox.Run(() =>
            {
                // Nothing listens there: the constructor's GameStart and the first ping fail at once.
                var game = new GameSession(new[] { "use_net_notifications=True", "net_notifications_url=http://127.0.0.1:9/" }).Start();
                // Counts exception entries by their opening marker in the log.
                Func<int> entries = () => Regex.Matches(GameSession.Log(), "----- Begin Exception -----").Count;
                game.WaitFor(() => entries() == 4);

                int time = Engine.GameTime;
                game.Do("wait 60");
                // Sixty waited frames advance game time by exactly 60 frame lengths, and no more
                // entries are logged during them.
                Assert.Equal(time + 60 * Engine.FrameLength, Engine.GameTime);
                Assert.Equal(4, entries());
            });
        }
    }
}
