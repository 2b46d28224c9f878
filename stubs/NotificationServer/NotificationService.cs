// Replacement for the mod's notification web service: answers the requests NetNotifications sends
// (?version=V&request=N, with the Spgmeta header holding the player's state as base64 JSON and the
// Spg header holding the session) with the messages to show, as JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NotificationServer
{
    public class Request
    {
        public int Type;
        public int Session;
        public JObject Meta;
    }

    public class NotificationService
    {
        /// <summary>
        /// Frames between the mod's pings.
        /// </summary>
        public const int PingInterval = 1800;

        public readonly List<Request> Requests = new List<Request>();

        readonly TextWriter log;
        readonly HttpListener listener = new HttpListener();
        readonly HashSet<int> sessions = new HashSet<int>();
        int nextSession = 1000;

        public NotificationService(TextWriter log)
        {
            this.log = log;
        }

        /// <summary>
        /// Listens on that port of this machine (a free one for 0) and answers the URL to give the mod.
        /// </summary>
        public string Start(int port)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            string url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return url;
        }

        public void Stop()
        {
            listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }

                byte[] body = Encoding.UTF8.GetBytes(Answer(context.Request));
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        string Answer(HttpListenerRequest http)
        {
            Request request = new Request { Meta = new JObject() };
            int.TryParse(http.QueryString["request"], out request.Type);
            int.TryParse(http.Headers["Spg"], out request.Session);
            try { request.Meta = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(http.Headers["Spgmeta"] ?? ""))); }
            catch (Exception) { }
            lock (Requests) Requests.Add(request);
            lock (log) log.WriteLine("request {0} (session {1}): {2}", request.Type, request.Session, request.Meta.ToString(Formatting.None));

            if (request.Type == 69)
            {
                lock (sessions)
                {
                    sessions.Add(nextSession);
                    return JsonConvert.SerializeObject(new { session_id = nextSession++, ping_interval = PingInterval });
                }
            }
            lock (sessions)
            {
                if (!sessions.Contains(request.Session)) return "Unknown session, start a new one.";
            }
            return JsonConvert.SerializeObject(Messages(request.Type, request.Meta));
        }

        /// <summary>
        /// The messages for a request: GameStart 0, PurchaseProperty 1, VehicleDestroyed 2, Ping 3.
        /// </summary>
        static List<object> Messages(int type, JObject meta)
        {
            List<object> messages = new List<object>();
            switch (type)
            {
                case 0:
                    messages.Add(Message("Dynasty 8", string.Format("Good ~TIME_OF_DAY_LOWER~, ~PLAYER_CHARACTER_NAME~. With ${0} in the bank, one of our newly opened garages could be yours.", (int)meta["cash"]),
                        "thumbnail_dynasty8realestate_com", 100, "char_mp_mors_mutual"));
                    messages.Add(Message("Mors Mutual Insurance", "~TIME_OF_DAY~ or night, ~PLAYER_USERNAME~, every car you keep in a garage is insured with us, free of charge.", "char_mp_mors_mutual", 300));
                    break;
                case 1:
                    messages.Add(Message("Dynasty 8", string.Format("Thank-you for buying garage {0} for ${1}. We hope you'll enjoy your new storage space.", (string)meta["purchase_garage_id"], (int)meta["purchase_garage_price"]),
                        "thumbnail_dynasty8realestate_com", 400, "char_mp_mors_mutual"));
                    messages.Add(Message("Mors Mutual Insurance", "Enjoy free Car Insurance courtesy of Mors Mutual and Dynasty 8.", "char_mp_mors_mutual", 900));
                    break;
                case 2:
                    messages.Add(Message("Mors Mutual Insurance", string.Format("Claim for model {0} accepted: your Vehicle will be repaired and returned to your garage.", (uint)meta["destroyed_vehicle"]),
                        "char_mp_mors_mutual", 100));
                    break;
                case 3:
                    // A ping has something to say only while the player drives.
                    if ((int)meta["currentVehicle"] != 0)
                    {
                        messages.Add(Message("Mors Mutual Insurance", "Drive safe, ~PLAYER_CHARACTER_NAME~.", "char_mp_mors_mutual", 0));
                    }
                    break;
            }
            return messages;
        }

        static object Message(string title, string text, string texture, int delay, params string[] extraTextures)
        {
            return new { title, text, txd_entry = texture, txd_dict = texture, type = 2, delay, blinking = false, extra_txd = extraTextures };
        }
    }
}
