// Stand-in for the match server's friendly duels (MatchingManager's "friendly.match.request", FriendlyMatchRequest): the two
// players of an invitation each ask for the other; the second request pairs them in one room, as a PvP match of two players.
// A request waits until its player's link closes (FriendlyDualMatcher disconnects when it times out or is cancelled).
// And a raid room's end: won (MatchServerStandIn.Raid.cs) or lost ("raid.fail": nothing given), the room closes and its
// raiders wait for a party again.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static partial class MatchServerStandIn
    {
        // The waiting friendly requests: each link with the avatar it asked for.
        static readonly Dictionary<Link, ulong> friendlyWaits = new Dictionary<Link, ulong>();

        static async Task FriendlyMatch(Link link, JObject json)
        {
            link.Account = (ulong)json["accountId"];
            link.Avatar = (ulong)json["avatarId"];
            ulong target = (ulong)json["targetId"];
            Link other = null;
            lock (gate)
            {
                foreach (var wait in friendlyWaits)
                    if (wait.Key.Avatar == target && wait.Value == link.Avatar)
                        other = wait.Key;
                if (other == null)
                {
                    friendlyWaits[link] = target;
                    return;
                }
                friendlyWaits.Remove(other);
            }
            await Pair(new[] { other, link }, null);
        }

        // The raid party fell: no share from the game server, the room closed.
        static async Task RaidFail(Link link, Room room)
        {
            CloseRaidRoom(room);
            Console.WriteLine("MatchServerStandIn: raid room " + room.Id + " lost, avatar " + link.Avatar + " given nothing");
            await link.Send("raid.fail", "");
        }

        static void CloseRaidRoom(Room room)
        {
            lock (gate)
            {
                rooms.Remove(room.Id);
                roomRaids.Remove(room.Id);
            }
            foreach (var raider in room.Raiders)
                GameServerStandIn.RaidRaiderFree((ulong)raider["avatarInfo"]["avatarId"]);
        }
    }
}
