// Stand-in for the match server's multiplayer raid lobbies (MatchingManager's raid messages): a lobby made by a player is
// joined at once by the raiders the game server stand-in keeps waiting; its master kicks one (not matched to it again),
// withdraws (the lobby closed, its raiders free again), or starts the raid: party matching fills the empty places with the
// raiders waiting then, and a full party gets a game room for the raid's scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static partial class MatchServerStandIn
    {
        // A raid lobby: its raid, the master's link and the members the game server gave.
        sealed class Lobby
        {
            public uint RaidCode;
            public ulong Key;
            public List<JObject> Members = new List<JObject>();
            public HashSet<ulong> Kicked = new HashSet<ulong>(); // raiders the master sent away, not matched again
        }

        static readonly Dictionary<Link, Lobby> lobbies = new Dictionary<Link, Lobby>();
        static ulong lastLobbyKey;
        static readonly Dictionary<uint, uint> roomRaids = new Dictionary<uint, uint>(); // a raid room's raid code

        // The raid party won: each player's share from the game server, the room closed.
        static async Task RaidFinish(Link link, Room room)
        {
            uint raidCode;
            lock (gate)
                roomRaids.TryGetValue(room.Id, out raidCode);
            var reward = GameServerStandIn.RaidFinished(link.Session, link.Avatar, raidCode);
            if (reward == null) { await link.Send("error", new { errorCode = GameErrors.NotInMatchQueue }); return; }
            CloseRaidRoom(room);
            Console.WriteLine("MatchServerStandIn: raid room " + room.Id + " won, avatar " + link.Avatar + " given " + reward.ToString(Newtonsoft.Json.Formatting.None));
            await link.Send("raid.finish", reward);
        }

        static async Task Raid(Link link, JObject json)
        {
            Lobby lobby;
            lock (gate)
                lobbies.TryGetValue(link, out lobby);
            switch ((string)json["method"])
            {
                case "raid.lobby.make":
                    CloseLobby(link);
                    link.Account = (ulong)json["accountId"];
                    link.Avatar = (ulong)json["avatarId"];
                    lobby = new Lobby { RaidCode = (uint)json["raidCode"] };
                    lobby.Members.AddRange(GameServerStandIn.RaidRaiders(link.Session, GameState.RaidPartySize - 1, lobby.Kicked));
                    lock (gate)
                    {
                        lobby.Key = ++lastLobbyKey;
                        lobbies[link] = lobby;
                    }
                    Console.WriteLine("MatchServerStandIn: raid lobby " + lobby.Key + " of avatar " + link.Avatar + " joined by " + string.Join(", ", lobby.Members.Select(m => m["nickname"])));
                    foreach (var member in lobby.Members)
                        await link.Send("raid.user.info", member);
                    break;
                case "raid.kick":
                    if (lobby == null) { await link.Send("error", new { errorCode = GameErrors.NotRaidLobbyMaster }); break; }
                    ulong kicked = (ulong)json["avatarId"];
                    lobby.Members.RemoveAll(m => (ulong)m["avatarInfo"]["avatarId"] == kicked);
                    lobby.Kicked.Add(kicked);
                    GameServerStandIn.RaidRaiderFree(kicked);
                    await link.Send("raid.kick", new { avatarId = kicked });
                    break;
                case "raid.match.request":
                    if (lobby == null) { await link.Send("error", new { errorCode = GameErrors.NotRaidLobbyMaster }); break; }
                    // Party matching: the raiders waiting now fill the empty places; a party still not full is refused.
                    var joined = GameServerStandIn.RaidRaiders(link.Session, GameState.RaidPartySize - 1 - lobby.Members.Count, lobby.Kicked);
                    lobby.Members.AddRange(joined);
                    foreach (var member in joined)
                        await link.Send("raid.user.info", member);
                    if (lobby.Members.Count + 1 < GameState.RaidPartySize) { await link.Send("error", new { errorCode = GameErrors.RaidPartyNotFull }); break; }
                    // The party starts: a game room for it, the lobby gone.
                    var room = new Room { Secret = (uint)random.Next(1, int.MaxValue) };
                    room.Raiders.AddRange(lobby.Members);
                    lock (gate)
                    {
                        lobbies.Remove(link);
                        room.Id = ++lastRoomId;
                        rooms[room.Id] = room;
                        roomRaids[room.Id] = lobby.RaidCode;
                        room.Players.Add((link.Session, link.Avatar));
                    }
                    Console.WriteLine("MatchServerStandIn: room " + room.Id + " for the raid party of avatar " + link.Avatar);
                    await link.Send("raid.match.start", new { raidCode = lobby.RaidCode, lobbyKey = lobby.Key });
                    await link.Send("room.info", new { errorCode = 0, address = host, port = (ushort)port, roomId = room.Id, secret = room.Secret, pets = new object[0] });
                    break;
                case "raid.lobby.chat":
                    // A party message goes to the lobby's players (the game server's raiders have no link: the master alone).
                    if (lobby == null) { await link.Send("error", new { errorCode = GameErrors.NotRaidLobbyMaster }); break; }
                    Console.WriteLine("MatchServerStandIn: raid lobby " + lobby.Key + " chat of avatar " + link.Avatar + ": " + json["msg"]);
                    await link.Send("raid.lobby.chat", new { avatarId = (ulong)json["avatarId"], msg = (string)json["msg"] });
                    break;
                case "raid.match.cancel":
                    // The master withdraws: the lobby closes.
                    if (CloseLobby(link))
                        await link.Send("raid.withdraw", new { avatarId = link.Avatar });
                    break;
            }
        }

        // The link's lobby closed, its raiders waiting again; false when it had none.
        static bool CloseLobby(Link link)
        {
            Lobby lobby;
            lock (gate)
            {
                if (!lobbies.TryGetValue(link, out lobby))
                    return false;
                lobbies.Remove(link);
            }
            foreach (var member in lobby.Members)
                GameServerStandIn.RaidRaiderFree((ulong)member["avatarInfo"]["avatarId"]);
            return true;
        }
    }
}
