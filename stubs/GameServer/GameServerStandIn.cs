// Stand-in for the game server: the routes that SessionManager sends, answered from GameState in the protocol's JSON shape.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    // Each area of the game adds its routes in a file of its own: a static field whose name ends in "Routes".
    public static partial class GameServerStandIn
    {
        const string SessionCookie = "_rs2m_sess";
        static readonly object gate = new object();
        static StandInListener listener;
        static GameState state;

        public static void Start(string baseUrl)
        {
            lock (gate)
            {
                if (listener != null)
                    throw new InvalidOperationException("GameServerStandIn is already running");
                state = new GameState();
                listener = new StandInListener("GameServerStandIn", baseUrl, Answer);
            }
        }

        public static void Stop()
        {
            lock (gate)
            {
                listener?.Stop();
                listener = null;
                state = null;
            }
        }

        // One request: its path's {names}, its fields (query string, or form body for POST and PUT) and its session's account.
        sealed class Call
        {
            public GameState State;
            public HttpListenerRequest Request;
            public HttpListenerResponse Response;
            public NameValueCollection Fields;
            public string Token;
            public AccountRecord Session;
            public readonly Dictionary<string, string> Path = new Dictionary<string, string>();

            public string Field(string name) => Fields[name] ?? throw new Refusal(400, GameErrors.BadRequest);

            public ulong Number(string text) => ulong.TryParse(text, out ulong n) ? n : throw new Refusal(400, GameErrors.BadRequest);

            // The session's account, when the path names it.
            public AccountRecord Own() => Session.Id == Number(Path["account"]) ? Session : throw new Refusal(403, GameErrors.NotYourAccount);

            public AvatarRecord Avatar()
            {
                ulong id = Number(Path["avatar"]);
                return Own().Avatars.Find(a => a.Id == id) ?? throw new Refusal(404, GameErrors.AvatarNotFound);
            }
        }

        static readonly Lazy<(string method, string path, Func<Call, object> answer)[]> routes = new Lazy<(string, string, Func<Call, object>)[]>(() => typeof(GameServerStandIn)
            .GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
            .Where(f => f.Name.EndsWith("Routes")).SelectMany(f => ((string, string, Func<Call, object>)[])f.GetValue(null)).ToArray());

        static readonly (string method, string path, Func<Call, object> answer)[] startRoutes =
        {
            ("POST", "/login", Login),
            ("GET", "/logout", Logout),
            ("GET", "/server_time", ServerTime),
            ("GET", "/game_events", c => new { list = c.State.GameEvents }),
            ("GET", "/game/accounts/{account}", AccountInfo),
            ("POST", "/game/accounts/{account}/avatars", CreateAvatar),
            ("GET", "/game/accounts/{account}/avatars/{avatar}", SelectAvatar),
            ("DELETE", "/game/accounts/{account}/avatars/{avatar}", DeleteAvatar),
            ("PUT", "/game/accounts/{account}/avatars/{avatar}/fatigue", Fatigue),
            ("GET", "/game/accounts/{account}/avatars/{avatar}/battle_power", c => new { result = c.Avatar().BattlePower }),
            ("POST", "/game/accounts/{account}/slot/{slot}", BuySlot),
            ("GET", "/game/accounts/{account}/setting", c => new { values = c.Own().Settings }),
            ("PUT", "/game/accounts/{account}/setting", SaveSetting),
            ("GET", "/game/accounts/{account}/buffs", c => new { buffList = c.Own().Buffs }),
            ("GET", "/game/accounts/{account}/posts", Posts),
            ("GET", "/game/accounts/{account}/campfires", Campfires),
        };

        static object Answer(HttpListenerContext context, string path)
        {
            HttpListenerRequest request = context.Request;
            var call = new Call { State = state, Request = request, Response = context.Response };
            var route = routes.Value.FirstOrDefault(r => r.method == request.HttpMethod && Match(r.path, path, call.Path));
            if (route.answer == null)
            {
                Console.WriteLine("GameServerStandIn: nothing answers " + request.HttpMethod + " " + path);
                throw new Refusal(404, GameErrors.NoRoute);
            }
            call.Token = SessionOf(request.Headers["Cookie"]);
            call.Session = state.SessionAccount(call.Token);
            if (path.StartsWith("/game/") && call.Session == null)
                throw new Refusal(401, GameErrors.SessionExpired);
            if (request.HttpMethod == "POST" || request.HttpMethod == "PUT")
            {
                using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
                call.Fields = HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
            else
                call.Fields = HttpUtility.ParseQueryString(request.Url.Query);
            return route.answer(call);
        }

        static bool Match(string pattern, string path, Dictionary<string, string> names)
        {
            string[] want = pattern.Split('/'), have = path.TrimEnd('/').Split('/');
            if (want.Length != have.Length)
                return false;
            names.Clear();
            for (int i = 0; i < want.Length; i++)
            {
                if (want[i].StartsWith("{"))
                    names[want[i].Trim('{', '}')] = Uri.UnescapeDataString(have[i]);
                else if (want[i] != have[i])
                    return false;
            }
            return true;
        }

        // The client sends back the whole Set-Cookie text ("_rs2m_sess=...; Path=/").
        static string SessionOf(string cookie)
        {
            foreach (string part in (cookie ?? "").Split(';'))
            {
                string[] pair = part.Trim().Split('=', 2);
                if (pair.Length == 2 && pair[0] == SessionCookie)
                    return pair[1];
            }
            return null;
        }

        // login_by_platform packs its fields in "data": url-encoded, zlib-compressed, base64.
        static NameValueCollection Unpack(string data)
        {
            try
            {
                using var inflate = new ZLibStream(new MemoryStream(Convert.FromBase64String(data)), CompressionMode.Decompress);
                using var reader = new StreamReader(inflate, Encoding.UTF8);
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
            catch (Exception e) when (e is FormatException || e is InvalidDataException)
            {
                throw new Refusal(400, GameErrors.BadRequest);
            }
        }

        // RS2M_LoginResult. A guest's access token is its guest id (empty the first time); any other platform's is its user.
        static object Login(Call c)
        {
            NameValueCollection fields = Unpack(c.Field("data"));
            int platform = int.TryParse(fields["platform"], out int p) ? p : 0;
            var (account, isNew) = c.State.Login(platform, fields["access_token"] ?? "");
            if (account == null)
                throw new Refusal(400, GameErrors.LoginFailed);
            account.Language = fields["language"];
            c.Response.AddHeader("Set-Cookie", SessionCookie + "=" + c.State.OpenSession(account) + "; Path=/");
            return new
            {
                accountId = account.Id, user_id = account.UserId, withdraw = 0, nickname = account.Nickname, guest_id = account.GuestId,
                uuid = account.Uuid, visible = account.Visible, isNew, linkedPlatforms = new[] { account.Platform },
            };
        }

        static object Logout(Call c)
        {
            c.State.Sessions.Remove(c.Token ?? "");
            return new { };
        }

        // ServerTime: the clock in UTC, and the zone's offset in minutes east of UTC.
        static object ServerTime(Call c)
        {
            DateTime now = c.State.Now;
            return new { time = now.ToLocalTime(), timeUTC = now, offset = (int)TimeZoneInfo.Local.GetUtcOffset(now).TotalMinutes };
        }

        static object AvatarInfo(GameState state, AvatarRecord v)
        {
            state.RefillFatigue(v);
            return new
            {
                avatarId = v.Id, accountId = v.AccountId, name = v.Name, playerCode = v.PlayerCode, level = v.Level, experience = v.Experience,
                equipments = v.Equipments, skills = v.Skills, fatigue = v.Fatigue, fatigueUpdateTimeUTC = v.FatigueUpdateUTC,
                skillPoint = v.SkillPoint, transSkillPoint = v.TransSkillPoint, jobUnlock = v.JobUnlock, costumeGroup = v.CostumeGroup,
            };
        }

        // The account's currencies, open slots and pet slots bought, avatars (AvatarInfo each), the tutorials it played and its
        // last day attended.
        static object AccountInfo(Call c)
        {
            AccountRecord a = c.Own();
            return new
            {
                accountId = a.Id, nickname = a.Nickname, gold = a.Gold, cash = a.Cash, subCash = a.SubCash, slotCount = a.SlotCount, petSlot = a.PetSlots,
                selectedAvatarId = a.SelectedAvatarId, avatars = a.Avatars.Select(v => AvatarInfo(c.State, v)).ToList(), tutorial = a.Tutorials,
                attendance = AttendanceRecord(c.State.Rules, a),
            };
        }

        // AvatarCreateInfo: asAvatarId is the field it reads; avatarId the name the other avatar messages use.
        static object CreateAvatar(Call c)
        {
            AccountRecord a = c.Own();
            string name = c.Fields["name"] ?? "";
            uint playerCode = (uint)Math.Min(c.Number(c.Field("player_code")), uint.MaxValue);
            if (string.IsNullOrWhiteSpace(name))
                throw new Refusal(400, GameErrors.NameEmpty);
            if (c.State.IsNameTaken(name))
                throw new Refusal(400, GameErrors.NameTaken);
            if (c.State.Rules.IsProhibited(name, a.Language))
                throw new Refusal(400, GameErrors.NameProhibited);
            if (a.Avatars.Count >= a.SlotCount)
                throw new Refusal(400, GameErrors.NoFreeSlot);
            AvatarRecord avatar = c.State.NewAvatar(a, name, playerCode);
            if (a.Nickname.Length == 0)
                a.Nickname = name; // the account goes by its first avatar's name (chat, whispers)
            return new { avatarId = avatar.Id, asAvatarId = avatar.Id };
        }

        static object SelectAvatar(Call c)
        {
            AvatarRecord avatar = c.Avatar();
            c.Session.SelectedAvatarId = avatar.Id;
            return AvatarInfo(c.State, avatar);
        }

        // As Account.deleteAvatar: the selection moves to the first avatar left.
        static object DeleteAvatar(Call c)
        {
            AvatarRecord avatar = c.Avatar();
            AccountRecord a = c.Session;
            a.Avatars.Remove(avatar);
            if (a.SelectedAvatarId == avatar.Id)
                a.SelectedAvatarId = a.Avatars.Count > 0 ? a.Avatars[0].Id : 0;
            return new { };
        }

        // FatiguInfo: its update time is read as local time.
        static object Fatigue(Call c)
        {
            AvatarRecord avatar = c.Avatar();
            int leftTime = c.State.RefillFatigue(avatar);
            return new { fatigue = avatar.Fatigue, fatigueUpdateTime = avatar.FatigueUpdateUTC.ToLocalTime(), leftTime };
        }

        // The next slot, priced as UICharacterCreate.slotPerchase shows it: from one slot to two in gold, later ones in
        // sub-cash, or cash with payment_type 1. PublicResult's result is the new slot count.
        static object BuySlot(Call c)
        {
            AccountRecord a = c.Own();
            GameRules rules = c.State.Rules;
            if (c.Number(c.Path["slot"]) != a.SlotCount + 1)
                throw new Refusal(400, GameErrors.SlotNotNext);
            if (a.SlotCount >= rules.Property("count.max.avatar"))
                throw new Refusal(400, GameErrors.SlotMax);
            string cost = "cost.avatar.create" + a.SlotCount;
            if (a.SlotCount == 1)
                GameState.Spend(ref a.Gold, rules.Property(cost + ".gold"), GameErrors.NotEnoughGold);
            else if (c.Fields["payment_type"] == "1")
                GameState.Spend(ref a.Cash, rules.Property(cost + ".cash"), GameErrors.NotEnoughCash);
            else
                GameState.Spend(ref a.SubCash, rules.Property(cost + ".subcash"), GameErrors.NotEnoughSubCash);
            a.SlotCount++;
            return new { result = a.SlotCount };
        }

        static object SaveSetting(Call c)
        {
            c.Own().Settings = c.Field("values");
            return new { };
        }

        // PostList: every post, or those after the post id "after".
        static object Posts(Call c)
        {
            ulong after = c.Fields["after"] == null ? 0 : c.Number(c.Fields["after"]);
            var list = c.Own().Posts.Where(post => (ulong)post["id"] > after).ToList();
            return new { count = list.Count, list };
        }

        // CampfireList of the chat channel, or of its one slot.
        static object Campfires(Call c)
        {
            c.Own();
            c.State.Campfires.TryGetValue((uint)c.Number(c.Field("channel")), out var fires);
            var list = (fires ?? new List<JObject>()).Where(f => c.Fields["slot"] == null || (string)f["slot"] == c.Fields["slot"]).ToList();
            return new { list };
        }
    }
}
