// Stand-in for the game server, growth and companions: skills (level up with skill points, paid reset), job change,
// supporters and their parties, pets.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    sealed partial class AvatarRecord
    {
        public ushort SkillPoint, TransSkillPoint;
        public int JobUnlock; // Protocol.JobUnlockState: 0 none accepted, 2/4/6 first/second/third job quest cleared
    }

    sealed partial class AccountRecord
    {
        public readonly List<JObject> Supporters = new List<JObject>(); // SupporterInfo
        public readonly Dictionary<int, uint[]> Parties = new Dictionary<int, uint[]>(); // members by slot (0 none) of a PartyType
        public readonly List<JObject> Pets = new List<JObject>(); // PetInfo: petCode is the pet's group
        public ulong LastPetId;
        public readonly List<(string category, string content)> ErrorLog = new List<(string, string)>(); // what the client reports (a party's changes)
    }

    sealed partial class GameState
    {
        // SkillCategory.Value: the categories a skill point levels, and the kinds of AvatarInfo.initSkills.
        const int Active = 1, Passive = 2, TransformActive = 3, Transform = 4, Bag = 6, Formation = 7, Job = 8;

        // AvatarInfo.initSkills: the starting set (category, slot) of each job step tier; a job step has its tier and those below.
        static readonly (int step, int category, int slot)[] skillTiers =
        {
            (0, Passive, 0), (0, Passive, 1), (0, Bag, 0), (0, Bag, 1), (0, Formation, 0), (0, Formation, 1), (0, Formation, 2), (0, Formation, 3),
            (1, Passive, 2), (1, Passive, 3), (1, Bag, 2), (1, Bag, 3), (1, Formation, 4), (1, Formation, 5), (1, Formation, 6), (1, Formation, 7),
            (3, Passive, 4), (3, Bag, 4), (3, Formation, 8), (3, Formation, 9),
            (5, Passive, 5), (5, Bag, 5), (5, Formation, 10),
        };

        // The skills a player code's job step starts with (level 1), the job skill last.
        public static IEnumerable<JObject> StartSkills(uint playerCode)
        {
            int step = (int)(playerCode & 0xff);
            var tiers = skillTiers.Where(t => step >= t.step).Select(t => (t.category, t.slot)).Append((Job, 0));
            return tiers.Select(t => JObject.FromObject(new { category = t.Item1, slotIndex = t.Item2, level = 1, usePoint = 0 }));
        }

        // skill_group_table's codes: job<<12 | category<<8 | slot (SkillGroupCode).
        static readonly Lazy<HashSet<uint>> skillGroups = new Lazy<HashSet<uint>>(() => new HashSet<uint>(
            System.Xml.Linq.XDocument.Parse(UnityEngine.Resources.Load<UnityEngine.TextAsset>("tables/skill_group_table").text).Root
                .Elements("skill_group_template").Select(row => (uint)row.Attribute("skill_group_code"))));

        // As Avatar.renewSkills: every slot of the job's active, passive, transform and transform active groups, at level 1
        // when reset, else at the level it had; a slot without a group is dropped.
        public static void RenewSkills(AvatarRecord avatar, bool reset)
        {
            uint job = (avatar.PlayerCode >> 16) & 0xff;
            foreach (int category in new[] { Active, Passive, TransformActive, Transform })
                for (int slot = 0; slot < (category == Passive ? 16 : category == Transform ? 1 : 6); slot++)
                {
                    JObject skill = avatar.Skills.Find(s => (int)s["category"] == category && (int)s["slotIndex"] == slot);
                    if (!skillGroups.Value.Contains(job << 12 | (uint)category << 8 | (uint)slot))
                    {
                        if (reset && skill != null) avatar.Skills.Remove(skill);
                    }
                    else if (skill == null)
                        avatar.Skills.Add(JObject.FromObject(new { category, slotIndex = slot, level = 1, usePoint = 0 }));
                    else if (reset)
                        skill["level"] = 1;
                }
        }

        // As SkillEditButton: an active or transform active skill tops at 20 for 2 points a level, a passive at 10 for 1.
        public static int SkillTopLevel(int category) => category == Passive ? 10 : category == Active || category == TransformActive ? 20 : 0;

        public static int SkillLevelCost(int category) => category == Passive ? 1 : 2;
    }

    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] growthRoutes =
        {
            ("PUT", "/game/accounts/{account}/avatars/{avatar}/skills", SkillLevelUp),
            ("PUT", "/game/accounts/{account}/avatars/{avatar}/skills/reset", SkillReset),
            ("PUT", "/game/accounts/{account}/avatars/{avatar}/jobs/{code}/change", ChangeJob),
            ("GET", "/game/accounts/{account}/supporters", c => new { list = c.Own().Supporters }),
            ("GET", "/game/accounts/{account}/parties", Parties),
            ("PUT", "/game/accounts/{account}/parties/{type}", SetParty),
            ("GET", "/game/accounts/{account}/pets", c => new { pet_list = c.Own().Pets, skills = c.Own().PetSkills }),
            ("PUT", "/game/accounts/{account}/pets/{pet}/lock", LockPet),
            ("POST", "/game/accounts/{account}/error_log", c => { c.Own().ErrorLog.Add((c.Field("category"), c.Field("content"))); return new { result = 0 }; }),
        };

        static JObject Pet(Call c) => c.Own().Pets.Find(p => (ulong)p["petId"] == c.Number(c.Path["pet"])) ?? throw new Refusal(404, GameErrors.PetNotFound);

        // A locked pet (state 1) cannot be let go or used as material.
        static object LockPet(Call c)
        {
            JObject pet = Pet(c);
            pet["lockState"] = c.Field("state") == "1" ? 1 : 0;
            return new { result = (int)pet["lockState"] };
        }

        // PartyInfoList: each party's members, slots from 1.
        static object Parties(Call c) => new
        {
            list = c.Own().Parties.Select(p => new
            {
                partyType = p.Key,
                supporters = p.Value.Select((code, i) => new { slot = i + 1, npcCode = code }).Where(m => m.npcCode != 0).ToList(),
            }).ToList(),
        };

        // A party of the account's own supporters, each once; a normal party (PartyType 1..9: main and sub supporter)
        // has its main supporter whenever it has a member, a raid party (11..19) five slots.
        static object SetParty(Call c)
        {
            AccountRecord a = c.Own();
            int type = (int)c.Number(c.Path["type"]);
            uint[] members = (c.Fields.GetValues("members[]") ?? new string[0]).Select(m => (uint)c.Number(m)).ToArray();
            int size = type >= 1 && type <= 9 ? 2 : type >= 11 && type <= 19 ? 5 : 0;
            if (size == 0 || members.Length > size)
                throw new Refusal(400, GameErrors.BadRequest);
            if (members.Any(m => m != 0 && !a.Supporters.Any(s => (uint)s["npcCode"] == m)))
                throw new Refusal(400, GameErrors.SupporterNotOwned);
            if (members.Where(m => m != 0).GroupBy(m => m).Any(g => g.Count() > 1))
                throw new Refusal(400, GameErrors.SupporterTwiceInParty);
            if (size == 2 && members.Length > 0 && members[0] == 0 && members.Any(m => m != 0))
                throw new Refusal(400, GameErrors.PartyWithoutMain);
            a.Parties[type] = members.Concat(new uint[size]).Take(size).ToArray();
            return new { result = type };
        }

        // A test's own call: the avatar's job quest of a step cleared (JobUnlockState), as the quest server would record it.
        public static void ClearJobQuestForTest(string avatarName, int unlockState)
        {
            lock (gate)
                state.Accounts.SelectMany(a => a.Avatars).First(v => v.Name == avatarName).JobUnlock = unlockState;
        }

        // SkillLevelupResult: each skill taken to its new level, all or none; usePoint what it cost.
        static object SkillLevelUp(Call c)
        {
            AvatarRecord avatar = c.Avatar();
            JArray wanted;
            try { wanted = JArray.Parse(c.Field("skills")); }
            catch (Newtonsoft.Json.JsonException) { throw new Refusal(400, GameErrors.BadRequest); }
            int points = 0, transPoints = 0;
            var changes = new List<(JObject skill, int level, int cost)>();
            foreach (JObject w in wanted.OfType<JObject>())
            {
                int category = (int)w["category"], slot = (int)w["slotIndex"], level = (int)w["level"];
                // The transform tab sends its slots as Transform; they are the transform active skills.
                if (category == 4) category = 3;
                JObject skill = avatar.Skills.Find(s => (int)s["category"] == category && (int)s["slotIndex"] == slot);
                if (skill == null || GameState.SkillTopLevel(category) == 0)
                    throw new Refusal(400, GameErrors.SkillNotLearned);
                if (level > GameState.SkillTopLevel(category))
                    throw new Refusal(400, GameErrors.SkillTopLevel);
                int cost = Math.Max(0, level - (int)skill["level"]) * GameState.SkillLevelCost(category);
                if (category == 3) transPoints += cost; else points += cost;
                changes.Add((skill, level, cost));
            }
            if (points > avatar.SkillPoint || transPoints > avatar.TransSkillPoint)
                throw new Refusal(400, GameErrors.NotEnoughSkillPoints);
            avatar.SkillPoint -= (ushort)points;
            avatar.TransSkillPoint -= (ushort)transPoints;
            foreach (var (skill, level, cost) in changes)
                skill["level"] = Math.Max(level, (int)skill["level"]);
            return new { list = changes.Select(x => new { category = (int)x.skill["category"], slotIndex = (int)x.skill["slotIndex"], level = (int)x.skill["level"], usePoint = x.cost }).ToList() };
        }

        // Every levelled skill back to level 1 and one point a level past the first back, as Avatar.resetSkillPoints counts;
        // paid in sub-cash, or cash with payment_type 1.
        static object SkillReset(Call c)
        {
            AvatarRecord avatar = c.Avatar();
            AccountRecord a = c.Session;
            if (c.Fields["payment_type"] == "1")
                GameState.Spend(ref a.Cash, c.State.Rules.Property("cost.skill.reset.cash"), GameErrors.NotEnoughCash);
            else
                GameState.Spend(ref a.SubCash, c.State.Rules.Property("cost.skill.reset.subcash"), GameErrors.NotEnoughSubCash);
            GameState.RenewSkills(avatar, true);
            avatar.SkillPoint = avatar.TransSkillPoint = (ushort)(avatar.Level - 1);
            return new { };
        }

        // JobChangeResult: to a branch (A or B) of the next job step of the same job, once that step's job quest is cleared
        // (JobUnlockState ClearFirst, ClearSecond, ClearThird); the new step's starting skills are added.
        static object ChangeJob(Call c)
        {
            AvatarRecord avatar = c.Avatar();
            uint target = (uint)Math.Min(c.Number(c.Path["code"]), uint.MaxValue);
            int step = (int)(avatar.PlayerCode & 0xff), next = step == 0 ? 1 : step <= 2 ? 3 : 5;
            int targetStep = (int)(target & 0xff);
            if ((target & ~0xffu) != (avatar.PlayerCode & ~0xffu) || step >= 5 || (targetStep != next && targetStep != next + 1))
                throw new Refusal(400, GameErrors.JobNotNext);
            if (avatar.JobUnlock < next + 1)
                throw new Refusal(400, GameErrors.JobLocked);
            avatar.PlayerCode = target;
            foreach (JObject skill in GameState.StartSkills(target))
                if (!avatar.Skills.Any(s => (int)s["category"] == (int)skill["category"] && (int)s["slotIndex"] == (int)skill["slotIndex"]))
                    avatar.Skills.Add(skill);
            GameState.RenewSkills(avatar, false);
            return new { avatarId = avatar.Id, playerCode = target, supplyItems = new List<JObject>() };
        }
    }
}
