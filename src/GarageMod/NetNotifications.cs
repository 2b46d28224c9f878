/*
 * Shows in-game notifications fetched from a web server. Startup seeds the enable flag and URL
 * settings and sends a game-start request, then OnTick sends a ping whenever its tick countdown
 * reaches zero. Each request rebuilds the player-state JSON on the game thread and starts a worker
 * thread that gets a session if none is held, sends that JSON and the session id as headers, and
 * passes the downloaded reply to DecodeAndRunJSON. Texture dictionary names from messages go into
 * a locked static list that OnTick loads on the script thread.
 */
namespace valsatro.GarageMod
{
    using GTA;
    using GTA.Native;
    using SimpleJson;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// One entry of the JSON array the server returns; its fields go to ShowDelayedNotification and
    /// extra_txd names are queued for loading.
    /// </summary>
    public class NetMessage
    {
        public string title = "";
        public string text = "";

        public string txd_entry = "char_default";
        public string txd_dict = "char_default";
        public int type = 0;
        public int delay = 0;
        public bool blinking = false;
        public List<string> extra_txd = new List<string>();
    }

    /// <summary>
    /// Server session state: session_id 0 means no session yet, and OnTick counts ping_interval in
    /// ticks.
    /// </summary>
    public class NetSettings
    {
        public int session_id = 0;
        public int ping_interval = 10000;
    }
    class NetNotifications : Script
    {
        public static string NotificationServerURL = "https://notifications.example/gtav/spg/netnotify.php";

        private static string UserMetaString;

        /// <summary>
        /// Ticks left until the next ping; 0 means a ping is due on the next enabled tick.
        /// </summary>
        private static int PingTimer = 0;

        private static NetSettings MSettings = new NetSettings();

        /// <summary>
        /// Worker threads fill it and OnTick drains it, so every access locks the list itself.
        /// </summary>
        public static List<string> txdToLoad = new List<string>();

        public NetNotifications()
        {
            //Settings
            if (!ScriptSettings.Instance.Exists("use_net_notifications"))
            {
                ScriptSettings.Instance.SetBoolean("use_net_notifications", true);
            }

            if (!ScriptSettings.Instance.Exists("net_notifications_url"))
            {
                ScriptSettings.Instance.SetValue("net_notifications_url", NotificationServerURL);
            }
            NotificationServerURL = ScriptSettings.Instance.GetValue("net_notifications_url");

            // Runs after the defaults are seeded, so a fresh settings file starts enabled.
            if (ScriptSettings.Instance.GetBoolean("use_net_notifications") == true)
            {
                RequestNetNotifications(NetRequestType.GameStart);
            }

            ScriptSettings.Instance.SaveSettings();

            KeyDown += OnKeyDown;
            Tick += OnTick;

            //Generate User Meta JSON
            RegenerateUserMeta();
        }

        public static bool IsEnabled
        {
            get
            {
                return ScriptSettings.Instance.GetBoolean("use_net_notifications");
            }
        }

        public static void RegenerateUserMeta()
        {
            JsonObject userMeta = new JsonObject();
            userMeta.Add("id_hash", GameHelper.GenerateMD5fromString(Function.Call<string>(Hash.GET_PLAYER_NAME, Game.Player)));
            userMeta.Add("character", Game.Player.Character.Model.Hash);
            userMeta.Add("cash", Game.Player.Money);
            userMeta.Add("mission_flag", Game.MissionFlag);
            userMeta.Add("game_time", Game.GameTime);
            userMeta.Add("world_time", (int)World.CurrentDayTime.Ticks);
            userMeta.Add("radio_station", (int)Game.RadioStation);

            userMeta.Add("purchase_garage_id", ConstVars.LastBuildingPurchaseID);
            userMeta.Add("purchase_garage_price", ConstVars.LastBuildingPurchasePrice);
            userMeta.Add("destroyed_vehicle", (uint)ConstVars.LastDestroyedVehicleHash);

            userMeta.Add("debug", false);
            if (Game.Player.LastVehicle != null)
            {
              userMeta.Add("lastVehicle", Game.Player.LastVehicle.Model.Hash);
            }
            else
            {
              userMeta.Add("lastVehicle", 0);
            }

            if (Game.Player.Character.CurrentVehicle != null)
            {
              userMeta.Add("currentVehicle", Game.Player.Character.CurrentVehicle.Model.Hash);
            }
            else
            {
              userMeta.Add("currentVehicle", 0);
            }

            UserMetaString = userMeta.ToString();
        }

        public static void DecodeAndRunJSON(string json)
        {
            try
            {
                // Expects a JSON array of message objects; bad input or a null result throws and
                // is logged below, after any earlier messages were already shown.
                List<NetMessage> nlist = SimpleJson.DeserializeObject<List<NetMessage>>(json);
                foreach (NetMessage n in nlist)
                {
                    foreach(string st in n.extra_txd)
                    {
                        // Runs on a worker thread while OnTick drains the same list, hence the
                        // lock.
                        lock (txdToLoad)
                        {
                            txdToLoad.Add(st);
                        }
                    }

                    NotificationManager.ShowDelayedNotification(n.delay, n.text, n.title, n.blinking, n.txd_entry, n.txd_dict, n.type);
                }
            }
            catch (System.Exception e)
            {
                GameHelper.LogError(e, "Json: "+ json);
            }
        }

        void OnTick(object sender, EventArgs e)
        {
            lock (txdToLoad)
            {
                foreach (string s in txdToLoad)
                {
                    LORLAVONative.RequestTextureDictionary(s);
                }

                txdToLoad.Clear();
            }

            if (IsEnabled)
            {
                // With ping_interval 10000, a ping fires here, the timer drops to 9999 and hits 0
                // after 9999 more ticks, so pings repeat every 10000 ticks.
                if (PingTimer == 0)
                {
                    PingTimer = MSettings.ping_interval;
                    RequestNetNotifications(NetRequestType.Ping);
                }

                PingTimer--;
            }
            else
            {
                // Resetting makes a ping fire on the first tick after the feature is enabled
                // again.
                PingTimer = 0;
            }
        }

        static void AddHeaders()
        {
            
        }

        static void ThreadWork(System.Object rt)
        {
            System.Net.WebClient wc = new System.Net.WebClient();
            NetRequestType type = (NetRequestType)rt;

            // WebClient takes a whole 'Name: value' header string; the meta JSON is Base64 encoded
            // first.
            wc.Headers.Add("Spgmeta: "+GameHelper.Base64Encode(UserMetaString));

            string data = "";
            try
            {
                // A session is requested only while none is held; the reply replaces MSettings,
                // including its ping interval.
                if (MSettings.session_id == 0)
                {
                    data = Encoding.Default.GetString(wc.DownloadData(NotificationServerURL + "?version=" + ConstVars.CurrentVersion + "&request=" + (int)NetRequestType.RequestSession));
                    MSettings = SimpleJson.DeserializeObject<NetSettings>(data);
                }
            }
            catch (System.Exception e)
            {
                // Defaults keep session_id 0, so the next request retries getting a session.
                MSettings = new NetSettings();
                GameHelper.LogError(e, data);
            }


            wc.Headers.Add("Spg: "+MSettings.session_id);
            string finalOutput;
            try { 
                // The real request is sent even without a session, carrying session id 0.
                finalOutput = Encoding.Default.GetString(wc.DownloadData(NotificationServerURL+"?version="+ ConstVars.CurrentVersion + "&request="+(int)type));
                DecodeAndRunJSON(finalOutput);
            }
            catch (System.Exception e)
            {
                GameHelper.LogError(e, "");
            }

            wc.Dispose();
        }

        public static void RequestNetNotifications(NetRequestType requestType)
        {
            // Game state is read here on the calling thread; the worker only reads the finished
            // string. Each call starts its own thread.
            RegenerateUserMeta();
            Thread t = new Thread(new ParameterizedThreadStart(ThreadWork));
            t.Start(requestType);
        }


        void OnKeyDown(object sender, KeyEventArgs e)
        {
        }
    }
}
