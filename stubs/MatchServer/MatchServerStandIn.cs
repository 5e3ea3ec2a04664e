// Stand-in for the match server and its game rooms: WebSockets as BestHTTP's WebSocket speaks them. "match-protocol" (MatchingManager)
// pairs a player with another waiting player, or after a few seconds in the queue with the opponent the game server stand-in gives,
// and hands out a room;
// "game-protocol" (MultiPlayManager) logs the room's players in, steps them through prepare and start, relays their sync
// messages to one another and reports the PvP result to the game server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static partial class MatchServerStandIn
    {
        // One player's link: its session (the WebSocket origin), account and avatar.
        sealed class Link
        {
            public WebSocket Socket;
            public string Session;
            public ulong Account, Avatar;
            public JObject UserInfo;
            public Room Room;
            public bool Loaded, Ready;
            readonly SemaphoreSlim sending = new SemaphoreSlim(1);

            public async Task Send(string type, object value)
            {
                string text = JsonConvert.SerializeObject(new { type, value = value as string ?? JsonConvert.SerializeObject(value) });
                await sending.WaitAsync();
                try { if (Socket.State == WebSocketState.Open) await Socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None); }
                catch (WebSocketException) { }
                finally { sending.Release(); }
            }
        }

        // A room: the players paired (avatar ids), their game links once logged in, and the rival of the game server if any.
        sealed class Room
        {
            public uint Id, Secret;
            public List<(string session, ulong avatar)> Players = new List<(string, ulong)>();
            public List<Link> Links = new List<Link>();
            public JObject Rival;
            public List<JObject> Raiders = new List<JObject>(); // a raid party's members the game server gave
        }

        static readonly object gate = new object();
        static HttpListener listener;
        static string host;
        static int port;
        static uint lastRoomId;
        static readonly Random random = new Random();
        static readonly List<Link> queue = new List<Link>();
        static readonly Dictionary<uint, Room> rooms = new Dictionary<uint, Room>();

        public static void Start(string url)
        {
            var uri = new Uri(url);
            host = uri.Host;
            port = uri.Port;
            lock (gate)
            {
                if (listener != null)
                    throw new InvalidOperationException("MatchServerStandIn is already running");
                listener = new HttpListener();
                listener.Prefixes.Add("http://" + host + ":" + port + "/");
                listener.Start();
            }
            Task.Run(Accept);
        }

        public static void Stop()
        {
            lock (gate)
            {
                listener?.Close();
                listener = null;
                queue.Clear();
                friendlyWaits.Clear();
                rooms.Clear();
                lobbies.Clear();
                roomRaids.Clear();
            }
        }

        static async Task Accept()
        {
            var own = listener;
            while (true)
            {
                HttpListenerContext context;
                try { context = await own.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(context));
            }
        }

        static async Task Serve(HttpListenerContext context)
        {
            if (!context.Request.IsWebSocketRequest)
            {
                context.Response.StatusCode = 400;
                context.Response.Close();
                return;
            }
            string protocol = context.Request.Headers["Sec-WebSocket-Protocol"];
            var link = new Link { Session = context.Request.Headers["Origin"] };
            link.Socket = (await context.AcceptWebSocketAsync(protocol)).WebSocket;
            var buffer = new byte[64 * 1024];
            var message = new List<byte>();
            try
            {
                while (link.Socket.State == WebSocketState.Open)
                {
                    var received = await link.Socket.ReceiveAsync(buffer, CancellationToken.None);
                    if (received.MessageType == WebSocketMessageType.Close)
                    {
                        await link.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                        break;
                    }
                    message.AddRange(buffer.Take(received.Count));
                    if (!received.EndOfMessage)
                        continue;
                    var json = JObject.Parse(Encoding.UTF8.GetString(message.ToArray()));
                    message.Clear();
                    if (protocol == "game-protocol")
                        await Game(link, json);
                    else
                        await Match(link, json);
                }
            }
            catch (WebSocketException) { }
            lock (gate)
            {
                queue.Remove(link);
                friendlyWaits.Remove(link);
            }
            CloseLobby(link);
        }

        // MatchingManager's messages.
        static async Task Match(Link link, JObject json)
        {
            switch ((string)json["method"])
            {
                case "regist":
                    link.Account = (ulong)json["accountId"];
                    link.Avatar = (ulong)json["avatarId"];
                    break;
                case "pvp.match.request":
                    // Another waiting player is paired at once; else the player waits in the queue, and the server's rival
                    // is asked only after a few seconds of the wall clock (PvPRivalAfterWait).
                    Link other;
                    lock (gate)
                    {
                        other = queue.FirstOrDefault(l => l.Avatar != link.Avatar);
                        if (other != null)
                            queue.Remove(other);
                        else if (!queue.Contains(link))
                            queue.Add(link);
                    }
                    if (other != null)
                        await Pair(new[] { other, link }, null);
                    else
                        _ = PvPRivalAfterWait(link, (ulong)json["avatarId"]);
                    break;
                case "friendly.match.request":
                    await FriendlyMatch(link, json);
                    break;
                case "raid.lobby.make":
                case "raid.kick":
                case "raid.match.request":
                case "raid.match.cancel":
                case "raid.lobby.chat":
                    await Raid(link, json);
                    break;
                case "pvp.match.cancel":
                    bool waited;
                    lock (gate)
                        waited = queue.Remove(link);
                    if (!waited)
                        await link.Send("error", new { errorCode = GameErrors.NotInMatchQueue });
                    break;
            }
        }

        // A queue takes time: once the player has waited PvPRivalWait in it (not cancelled nor paired meanwhile), the game server
        // stand-in's rival nearest in score (a ticket taken); with no rival free the player keeps waiting for another player.
        static readonly TimeSpan PvPRivalWait = TimeSpan.FromSeconds(3);

        static async Task PvPRivalAfterWait(Link link, ulong avatarId)
        {
            await Task.Delay(PvPRivalWait);
            lock (gate)
                if (!queue.Remove(link))
                    return;
            (ulong account, ulong avatar, JObject opponent)? pair;
            try { pair = GameServerStandIn.PvPMatch(link.Session, avatarId); }
            catch (Refusal refusal) { await link.Send("error", new { errorCode = refusal.Code }); return; }
            if (pair == null)
            {
                lock (gate)
                    if (!queue.Contains(link)) queue.Add(link);
                return;
            }
            await Pair(new[] { link }, pair.Value.opponent);
        }

        // A room for the players (and the rival), its address and secret sent to each.
        static async Task Pair(Link[] players, JObject rival)
        {
            var room = new Room { Secret = (uint)random.Next(1, int.MaxValue), Rival = rival };
            lock (gate)
            {
                room.Id = ++lastRoomId;
                rooms[room.Id] = room;
                room.Players.AddRange(players.Select(p => (p.Session, p.Avatar)));
            }
            Console.WriteLine("MatchServerStandIn: room " + room.Id + " for avatar " + string.Join(", avatar ", players.Select(p => p.Avatar)) + (rival != null ? " and the rival " + rival["nickname"] : ""));
            foreach (var player in players)
                await player.Send("room.info", new { errorCode = 0, address = host, port = (ushort)port, roomId = room.Id, secret = room.Secret, pets = new object[0] });
        }

        // MultiPlayManager's and GameSyncRpcController's messages.
        static async Task Game(Link link, JObject json)
        {
            string method = (string)json["method"];
            Room room = link.Room;
            switch (method)
            {
                case "login":
                    lock (gate)
                    {
                        rooms.TryGetValue((uint)json["roomId"], out room);
                        ulong avatar = (ulong)json["avatarId"];
                        if (room == null || room.Secret != (uint)json["secret"] || !room.Players.Contains((link.Session, avatar)))
                            room = null;
                        else
                        {
                            link.Room = room;
                            link.Avatar = avatar;
                            link.UserInfo = json["userInfo"] as JObject;
                            room.Links.Add(link);
                        }
                    }
                    if (room == null)
                    {
                        await link.Send("error", new { errorCode = GameErrors.NotInMatchQueue });
                        return;
                    }
                    // The first player in is the host; each learns who the others are.
                    await link.Send("login", room.Links[0] == link ? "host" : "guest");
                    foreach (var other in room.Links.Where(l => l != link))
                    {
                        await link.Send("user.info", other.UserInfo);
                        await other.Send("user.info", link.UserInfo);
                    }
                    if (room.Rival != null)
                        await link.Send("user.info", room.Rival);
                    foreach (var raider in room.Raiders)
                        await link.Send("user.info", raider);
                    break;
                case "loaded":
                    link.Loaded = true;
                    if (room.Links.Count == room.Players.Count && room.Links.All(l => l.Loaded))
                        foreach (var l in room.Links)
                            await l.Send("prepare", "");
                    break;
                case "ready":
                    link.Ready = true;
                    if (room.Links.All(l => l.Ready))
                        foreach (var l in room.Links)
                            await l.Send("start", "");
                    break;
                case "pvp.finish":
                    if (room.Rival != null)
                        GameServerStandIn.PvPFinished(link.Session, link.Avatar, (string)room.Rival["nickname"], (int)json["result"]);
                    lock (gate)
                        rooms.Remove(room.Id);
                    // The result recorded: the player may leave the room.
                    await link.Send("pvp.finish", (int)json["result"]);
                    break;
                case "raid.finish":
                    await RaidFinish(link, room);
                    break;
                case "raid.fail":
                    await RaidFail(link, room);
                    break;
                case "ping":
                    break;
                default:
                    // A sync message goes to the room's other players as it came.
                    if (room != null && method.StartsWith("sync."))
                        foreach (var other in room.Links.Where(l => l != link))
                            await other.Send(method, json.ToString(Formatting.None));
                    break;
            }
        }
    }
}
