// Stand-in for the game server's expedition event battles: a sent expedition's three event slots (each an event by the
// region's event_ratio, its battle by stage_ratio_n among the region's stage_n, at a third of the time apart from the start),
// an event's battle started once its time has come, and won by its stage's clear.
using System;
using System.Linq;
using System.Xml.Linq;

namespace StandIns
{
    sealed partial class ExpeditionRecord
    {
        public readonly (int type, DateTime time, bool cleared)[] Events = new (int, DateTime, bool)[3]; // ExpeditionEventType, 0 for none
    }

    sealed partial class AvatarRecord
    {
        public (int key, int number, uint scene) PlayingEvent; // the expedition event whose battle was started
    }

    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] expeditionEventsRoutes =
        {
            ("POST", "/game/accounts/{account}/expeditions/{key}/events/{event}/start", StartExpeditionEvent),
        };

        static void RollExpeditionEvents(ExpeditionRecord e, XElement region)
        {
            var battles = Enumerable.Range(1, 3).Where(n => (uint)region.Attribute("stage_" + n) != 0)
                .Select(n => (n, weight: (double)region.Attribute("stage_ratio_" + n))).Where(b => b.weight > 0).ToArray();
            for (int i = 0; i < 3 && battles.Length > 0; i++)
            {
                if (Random.Shared.NextDouble() >= (double)region.Attribute("event_ratio"))
                    continue;
                double pick = Random.Shared.NextDouble() * battles.Sum(b => b.weight);
                int type = battles[^1].n;
                foreach (var b in battles)
                    if ((pick -= b.weight) < 0) { type = b.n; break; }
                e.Events[i] = (type, e.Start + (e.End - e.Start) * i / 3, false);
            }
        }

        // ExpeditionEventBattleStartInfo: the event's battle (the region's stage_n of its type) for the avatar of the request.
        static object StartExpeditionEvent(Call c)
        {
            AccountRecord account = c.Own();
            ExpeditionRecord e = account.Expeditions.Find(x => x.Key == (int)Math.Min(c.Number(c.Path["key"]), int.MaxValue))
                ?? throw new Refusal(404, GameErrors.NoSuchExpedition);
            int number = (int)Math.Min(c.Number(c.Path["event"]), 4);
            if (number < 1 || number > 3 || e.Events[number - 1].type == 0)
                throw new Refusal(404, GameErrors.NoSuchExpeditionEvent);
            var ev = e.Events[number - 1];
            if (ev.time > DateTime.UtcNow)
                throw new Refusal(400, GameErrors.ExpeditionEventNotYet);
            if (ev.cleared)
                throw new Refusal(400, GameErrors.ExpeditionEventCleared);
            ulong avatarId = c.Number(c.Field("avatar_id"));
            AvatarRecord avatar = account.Avatars.Find(a => a.Id == avatarId) ?? throw new Refusal(404, GameErrors.AvatarNotFound);
            uint scene = (uint)expeditions.Value.First(r => (uint)r.Attribute("expedition_code") == e.Code).Attribute("stage_" + ev.type);
            avatar.PlayingScene = scene;
            avatar.PlayingEvent = (e.Key, number, scene);
            return new { avatarId, sceneCode = scene, expeditionCode = e.Code, expeditionKey = e.Key, eventType = ev.type, eventNumber = number, pet = EquippedPets(c) };
        }

        // At a stage's clear: the expedition event whose battle that stage was is cleared.
        static void ClearExpeditionEvent(AccountRecord account, AvatarRecord avatar, uint scene)
        {
            ExpeditionRecord e = account.Expeditions.Find(x => x.Key == avatar.PlayingEvent.key);
            if (e != null && avatar.PlayingEvent.scene == scene)
                e.Events[avatar.PlayingEvent.number - 1].cleared = true;
            avatar.PlayingEvent = default;
        }
    }
}
