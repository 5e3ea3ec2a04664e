// Stand-in for the chat server (the Pomelo connector with its chat and guild handlers): a TCP listener speaking the frames of
// stubs/Pomelo (4-byte big-endian length, then {"id":n,"route":"...","body":{...}}; an answer carries the request's id, a
// push id 0 and its route). Who a link is comes from the game server stand-in's session (the sessionId of "enter");
// channels are numbered from 1, each holds ChannelSize players; a message goes to everyone in the channel, its sender too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static class ChatServerStandIn
    {
        public const int ChannelCount = 10, ChannelSize = 50;
        // The longest message the chat window's input takes (its characterLimit); the server refuses longer ones.
        public const int MaxContent = 60;
        const int Ok = 200, FatalError = 500, SessionNotFound = 501, InvalidChannel = 504, SameChannel = 505, FullChannel = 506;

        sealed class Link
        {
            public TcpClient Tcp;
            public NetworkStream Stream;
            public ChatUser User;
            public int Channel;
            public ulong Guild;
            public JToken Transform;
            public readonly object WriteLock = new object();

            public JObject Participant() => new JObject { ["uid"] = User.AccountId, ["username"] = User.Name, ["aid"] = User.AvatarId, ["acode"] = User.PlayerCode, ["transform"] = Transform };
        }

        static readonly object gate = new object();
        static readonly List<Link> links = new List<Link>();
        static TcpListener listener;

        public static void Start(string host, int port)
        {
            lock (gate)
            {
                if (listener != null)
                    throw new InvalidOperationException("ChatServerStandIn is already running");
                listener = new TcpListener(IPAddress.Parse(host), port);
                listener.Start();
                var accepting = listener;
                new Thread(() => Accept(accepting)) { IsBackground = true, Name = "ChatServerStandIn" }.Start();
            }
        }

        public static void Stop()
        {
            lock (gate)
            {
                listener?.Stop();
                listener = null;
                foreach (Link link in links)
                    link.Tcp.Close();
                links.Clear();
            }
        }

        static void Accept(TcpListener from)
        {
            try
            {
                while (true)
                {
                    var link = new Link { Tcp = from.AcceptTcpClient() };
                    link.Stream = link.Tcp.GetStream();
                    lock (gate)
                        links.Add(link);
                    new Thread(() => Serve(link)) { IsBackground = true, Name = "ChatServerStandIn link" }.Start();
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                // Stopped.
            }
        }

        static void Serve(Link link)
        {
            var header = new byte[4];
            try
            {
                while (true)
                {
                    link.Stream.ReadExactly(header, 0, 4);
                    var body = new byte[(header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3]];
                    link.Stream.ReadExactly(body, 0, body.Length);
                    JObject frame = JObject.Parse(Encoding.UTF8.GetString(body));
                    JObject answer;
                    lock (gate)
                        answer = Answer(link, (string)frame["route"], frame["body"] as JObject ?? new JObject());
                    Send(link, (long)frame["id"], (string)frame["route"], answer);
                }
            }
            catch (Exception e) when (e is IOException || e is EndOfStreamException || e is ObjectDisposedException || e is JsonException)
            {
                lock (gate)
                {
                    links.Remove(link);
                    if (link.Channel > 0)
                        Push(InChannel(link.Channel).Where(l => l != link), "onLeave", new JObject { ["uid"] = link.User.AccountId });
                    if (link.Guild > 0)
                        Push(links.Where(l => l.Guild == link.Guild), "onGuildLeave", new JObject { ["uid"] = link.User.AccountId });
                }
                link.Tcp.Close();
            }
        }

        static JObject Code(int code) => new JObject { ["code"] = code };

        static IEnumerable<Link> InChannel(int channel) => links.Where(l => l.Channel == channel);

        // One request: its answer; pushes go to the links concerned.
        static JObject Answer(Link link, string route, JObject body)
        {
            if (route == "sys.handshake")
                return Code(Ok);
            if (route == "connector.entryHandler.enter")
            {
                link.User = GameServerStandIn.ChatUser((string)body["sessionId"]);
                if (link.User == null)
                    return Code(SessionNotFound);
                link.Transform = body["transform"];
                int asked = (int?)body["rid"] ?? 0;
                return Join(link, asked > 0 && asked <= ChannelCount && InChannel(asked).Count() < ChannelSize ? asked : Recommended());
            }
            if (link.User == null)
                return Code(SessionNotFound);
            switch (route)
            {
                case "connector.entryHandler.channel":
                    int rid = (int?)body["rid"] ?? 0;
                    if (rid == link.Channel)
                        return Code(SameChannel);
                    if (rid < 1 || rid > ChannelCount)
                        return Code(InvalidChannel);
                    if (InChannel(rid).Count() >= ChannelSize)
                        return Code(FullChannel);
                    return Join(link, rid);
                case "connector.entryHandler.recommend":
                    return Join(link, Recommended());
                case "chat.chatHandler.send":
                    string content = (string)body["content"] ?? "";
                    if (content.Length == 0 || content.Length > MaxContent)
                        return Code(FatalError);
                    Push(InChannel(link.Channel), "onChat", new JObject { ["uid"] = link.User.AccountId, ["content"] = content });
                    return Code(Ok);
                case "chat.chatHandler.appear":
                    return new JObject { ["code"] = Ok, ["transforms"] = new JArray(InChannel(link.Channel).Where(l => l != link).Select(l => new JObject { ["uid"] = l.User.AccountId, ["transform"] = l.Transform })) };
                case "chat.chatHandler.moveTo":
                    link.Transform = body;
                    Push(InChannel(link.Channel).Where(l => l != link), "onMoveTo", new JObject { ["aid"] = link.User.AvatarId, ["x"] = body["x"], ["y"] = body["y"], ["z"] = body["z"] });
                    return Code(Ok);
                case "chat.chatHandler.evade":
                    Push(InChannel(link.Channel).Where(l => l != link), "onEvade", new JObject { ["aid"] = link.User.AvatarId, ["angle"] = body["angle"], ["backward"] = (int?)body["backward"] == 1 });
                    return Code(Ok);
                case "chat.chatHandler.campfire":
                    Push(InChannel(link.Channel), "onCampfire", new JObject { ["uid"] = link.User.AccountId, ["slot"] = body["slot"], ["big"] = (int?)body["big"] == 1 });
                    return Code(Ok);
                case "connector.entryHandler.broadcastToChatServers":
                    return Broadcast(link, body);
                case "connector.entryHandler.enterGuild":
                    link.Guild = ulong.TryParse((string)body["gid"], out ulong gid) ? gid : 0;
                    Push(links.Where(l => l != link && l.Guild == link.Guild), "onGuildAdd", link.Participant());
                    return new JObject { ["code"] = Ok, ["gid"] = link.Guild, ["users"] = new JArray(links.Where(l => l.Guild == link.Guild).Select(l => l.Participant())), ["chatHistory"] = new JArray() };
                case "connector.entryHandler.leaveGuild":
                    Push(links.Where(l => l != link && l.Guild == link.Guild), "onGuildLeave", new JObject { ["uid"] = link.User.AccountId });
                    link.Guild = 0;
                    return Code(Ok);
                case "guild.guildHandler.send":
                    string text = (string)body["content"] ?? "";
                    if (link.Guild == 0 || text.Length == 0 || text.Length > MaxContent)
                        return Code(FatalError);
                    Push(links.Where(l => l.Guild == link.Guild), "onGuildChat", new JObject { ["uid"] = link.User.AccountId, ["content"] = text });
                    return Code(Ok);
                case "guild.guildHandler.appear":
                    return new JObject { ["code"] = Ok, ["transforms"] = new JArray() };
                case "guild.guildHandler.moveTo":
                    Push(links.Where(l => l != link && l.Guild == link.Guild && l.Guild > 0), "onGuildMoveTo", new JObject { ["aid"] = link.User.AvatarId, ["x"] = body["x"], ["y"] = body["y"], ["z"] = body["z"] });
                    return Code(Ok);
            }
            Console.WriteLine("ChatServerStandIn: nothing answers " + route);
            return Code(FatalError);
        }

        // The first channel with room.
        static int Recommended() => Enumerable.Range(1, ChannelCount).FirstOrDefault(c => InChannel(c).Count() < ChannelSize);

        // ChatChannelInfo of the channel the link moves into; the old channel sees it leave, the new one sees it come.
        static JObject Join(Link link, int channel)
        {
            if (channel == 0)
                return Code(FullChannel);
            if (link.Channel > 0)
                Push(InChannel(link.Channel).Where(l => l != link), "onLeave", new JObject { ["uid"] = link.User.AccountId });
            link.Channel = channel;
            Push(InChannel(channel).Where(l => l != link), "onAdd", link.Participant());
            return new JObject { ["code"] = Ok, ["rid"] = channel, ["users"] = new JArray(InChannel(channel).Select(l => l.Participant())) };
        }

        // Whispers go to the links whose player bears the name; answers, invitations and their replies to the account "to".
        // The sender is the link's player, whatever the message says.
        static JObject Broadcast(Link link, JObject body)
        {
            string cmd = (string)body["cmd"];
            body["fromAccountId"] = link.User.AccountId;
            body["fromNickname"] = link.User.Nickname.Length > 0 ? link.User.Nickname : link.User.Name;
            if (body["fromAvatarId"] != null)
                body["fromAvatarId"] = link.User.AvatarId;
            if (body["fromAvatarCode"] != null)
                body["fromAvatarCode"] = link.User.PlayerCode;
            if (cmd == "whisper")
            {
                string to = (string)body["toNickname"] ?? "";
                string content = (string)body["content"] ?? "";
                if (content.Length == 0 || content.Length > MaxContent)
                    return Code(FatalError);
                Push(links.Where(l => l.User != null && (l.User.Name == to || l.User.Nickname == to)), "onWhisper", body);
                return Code(Ok);
            }
            string route = cmd switch
            {
                "whisper_response" => "onWhisperResponse", "invite" => "onInvite", "reject" => "onReject",
                "invite_dual" => "onInviteDual", "reject_dual" => "onRejectDual", "accept_dual" => "onAcceptDual", _ => null,
            };
            if (route == null)
                return Code(FatalError);
            ulong target = (ulong?)body["to"] ?? 0;
            Push(links.Where(l => l.User != null && l.User.AccountId == target), route, body);
            return Code(Ok);
        }

        static void Push(IEnumerable<Link> to, string route, JObject body)
        {
            foreach (Link link in to.ToList())
                Send(link, 0, route, body);
        }

        static void Send(Link link, long id, string route, JObject body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(new JObject { ["id"] = id, ["route"] = route, ["body"] = body }.ToString(Formatting.None));
            try
            {
                lock (link.WriteLock)
                {
                    link.Stream.Write(new[] { (byte)(bytes.Length >> 24), (byte)(bytes.Length >> 16), (byte)(bytes.Length >> 8), (byte)bytes.Length }, 0, 4);
                    link.Stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // The link's own reader sees it close.
            }
        }
    }

    // Who a chat link is: its account and the avatar it plays.
    sealed class ChatUser
    {
        public ulong AccountId, AvatarId;
        public uint PlayerCode;
        public string Name, Nickname;
    }
}
