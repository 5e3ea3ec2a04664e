/*
 * Turns each combat or spawn event into a flat dictionary, the method name plus alternating key
 * and value arguments, serializes it with JsonUtil and passes the string to the delegate given at
 * construction. Each public c2g method fixes one method string and the field names for its
 * arguments. Enums and data codes are cast to int or uint so they go out as numbers. Nothing is
 * queued, retried or answered here: each call that completes hands over one message,
 * synchronously.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto.Multi
{
    /// <summary>
    /// Sends the local game's sync events to the game server as JSON messages
    /// ({"method":"sync.*", ...}), through the sender the multiplayer manager gives it.
    /// Vectors go as [x, y, z] arrays.
    /// </summary>
    public class GameSyncRpcController
    {
        /// <summary>
        /// The delivery callback from the owner; this class never reads or buffers what it sends.
        /// </summary>
        private readonly Action<string> _send;

        public GameSyncRpcController(Action<string> send)
        {
            _send = send;
        }

        /// <summary>
        /// keyValues must alternate a string key and its value; the method name always goes under
        /// "method".
        /// </summary>
        void send(string method, params object[] keyValues)
        {
            Dictionary<string, object> message = new Dictionary<string, object>();
            message.Add("method", method);
            // Because the loop steps by two while i + 1 is in range, an odd trailing key with no
            // value is dropped, not sent as null.
            for (int i = 0; i + 1 < keyValues.Length; i += 2)
            {
                // Add throws on a repeated key, including "method", and a non-string key throws on
                // the cast, so the field names in each call must be distinct strings.
                message.Add((string)keyValues[i], keyValues[i + 1]);
            }
            // Values are serialized by Json.NET as given, so each field's type decides its JSON
            // shape.
            _send(JsonUtil.toJson(message));
        }

        static float[] vec(Vector3 v)
        {
            // Example: a position of (1, 2.5, 0) goes out as a three-element array in x, y, z
            // order.
            return new float[] { v.x, v.y, v.z };
        }

        public void c2g_syncTransform2(EntityInfo entity, Vector3 position, float eulerAngleY, float sendInterval)
        {
            // Rotation goes as one yaw angle, eulerAngleY, together with the interval the caller
            // passes.
            send("sync.transform", "entity", entity, "position", vec(position), "eulerAngleY", eulerAngleY, "sendInterval", sendInterval);
        }

        public void c2g_syncCharacterState(EntityInfo entity, CharacterState.Code stateCode)
        {
            // The state code goes as its int value, not as its name.
            send("sync.characterState", "entity", entity, "stateCode", (int)stateCode);
        }

        public void c2g_syncCharacterDeath(EntityInfo entity, EntityInfo attacker)
        {
            send("sync.characterDeath", "entity", entity, "attacker", attacker);
        }

        public void c2g_syncEvade(EntityInfo entity, Vector3 position)
        {
            send("sync.evade", "entity", entity, "position", vec(position));
        }

        public void c2g_syncRandomAoePositionsAndPuller(EntityInfo entity, Vector3[] aoePositions, DataCode.Value skillStepCode, EntityInfo puller)
        {
            // A null array stays null and is sent as a JSON null; an empty array becomes an empty
            // list.
            List<float[]> positions = null;
            if (aoePositions != null)
            {
                positions = new List<float[]>();
                for (int i = 0; i < aoePositions.Length; i++)
                {
                    positions.Add(vec(aoePositions[i]));
                }
            }
            // Data codes are cast to uint so they serialize as unsigned numbers, not as enum
            // names.
            send("sync.aoePositions", "entity", entity, "positions", positions, "skillStepCode", (uint)skillStepCode, "puller", puller);
        }

        public void c2g_syncSkillTarget(EntityInfo entity, EntityInfo target)
        {
            send("sync.skillTarget", "entity", entity, "target", target);
        }

        public void c2g_syncComboSkill(EntityInfo entity, EntityInfo target, DataCode.Value skillCode, int comboStep, bool isCounterattack)
        {
            send("sync.comboSkill", "entity", entity, "target", target, "skillCode", (uint)skillCode, "comboStep", comboStep, "isCounterattack", isCounterattack);
        }

        public void c2g_syncActiveSkill(EntityInfo entity, EntityInfo target, DataCode.Value skillCode, int skillNumber)
        {
            send("sync.activeSkill", "entity", entity, "target", target, "skillCode", (uint)skillCode, "skillNumber", skillNumber);
        }

        public void c2g_syncSkillEffectResult(EntityInfo entity, EntityInfo hittee, DataCode.Value skillCode, DataCode.Value skillStepCode, EffectResult effectResult, int hitteeHp, int hitteeCp)
        {
            // The hittee's hp and cp go under the short keys "hp" and "cp".
            send("sync.skillEffectResult", "entity", entity, "hittee", hittee, "skillCode", (uint)skillCode, "skillStepCode", (uint)skillStepCode, "effectResult", effectResult, "hp", hitteeHp, "cp", hitteeCp);
        }

        public void c2g_syncConsumeableItemEffect(EntityInfo entity, DataCode.Value itemCode)
        {
            // The item code goes as a uint; only the method string reaches the server, never this
            // C# method name.
            send("sync.consumableItemEffect", "entity", entity, "itemCode", (uint)itemCode);
        }

        public void c2g_syncCasterBuff(EntityInfo entity, DataCode.Value buffCode, int skillLevel, ScrollSkillEffect scrollSkillEffect)
        {
            send("sync.casterBuff", "entity", entity, "buffCode", (uint)buffCode, "skillLevel", skillLevel, "scrollSkillEffect", scrollSkillEffect);
        }

        public void c2g_syncCasteeBuff(EntityInfo entity, EntityInfo castee, DataCode.Value buffCode, int skillLevel, ScrollSkillEffect scrollSkillEffect)
        {
            send("sync.casteeBuff", "entity", entity, "castee", castee, "buffCode", (uint)buffCode, "skillLevel", skillLevel, "scrollSkillEffect", scrollSkillEffect);
        }

        public void c2g_syncBuffEffectResult(EntityInfo entity, EntityInfo target, string messageDot, EffectResult effectResult, int targetHp, int targetCp)
        {
            // messageDot is passed through as a plain string field.
            send("sync.buffEffectResult", "entity", entity, "target", target, "messageDot", messageDot, "effectResult", effectResult, "hp", targetHp, "cp", targetCp);
        }

        public void c2g_syncBuffAct(EntityInfo entity, EntityInfo target, int buffGroupCode, EffectResult effectResult)
        {
            // buffGroupCode is already an int and is sent without a cast.
            send("sync.buffAct", "entity", entity, "target", target, "buffGroupCode", buffGroupCode, "effectResult", effectResult);
        }

        public void c2g_syncHpCpDelta(EntityInfo source, EntityInfo target, int hpDelta, int cpDelta, bool isByItem, int targetHp, int targetCp)
        {
            // The source entity goes under the "entity" key, like the acting entity in every other
            // message, and the target's totals go under "hp" and "cp".
            send("sync.hpCpDelta", "entity", source, "target", target, "hpDelta", hpDelta, "cpDelta", cpDelta, "isByItem", isByItem, "hp", targetHp, "cp", targetCp);
        }

        public void c2g_syncPullEffect(EntityInfo entity, EntityInfo puller, EntityInfo pullee, float pullSpeed, float pullSpace)
        {
            send("sync.pullEffect", "entity", entity, "puller", puller, "pullee", pullee, "pullSpeed", pullSpeed, "pullSpace", pullSpace);
        }

        public void c2g_syncSummonEntity(EntityInfo entity, EntityInfo target, SummonEntityInfo summonEntityInfo)
        {
            send("sync.summonEntity", "entity", entity, "target", target, "summon", summonEntityInfo);
        }

        public void c2g_syncSpawnWaveEntity(string waveName, int spawnId, SpawnInfo spawnInfo, Vector3 position, Quaternion rotation)
        {
            // This message has no entity yet: the wave name and spawn id identify the spawn, and
            // only the rotation's yaw, in degrees, is sent.
            send("sync.spawnWaveEntity", "waveName", waveName, "spawnId", spawnId, "spawnInfo", spawnInfo, "position", vec(position), "eulerAngleY", rotation.eulerAngles.y);
        }

        public void c2g_syncDespawnEntity(EntityInfo entity)
        {
            send("sync.despawnEntity", "entity", entity);
        }

        public void c2g_syncReviveEntity(EntityInfo entity, ReviveType reviveType, EntityInfo target, float hpRate)
        {
            // The revive type goes as its int value, and hpRate is passed on unchanged.
            send("sync.reviveEntity", "entity", entity, "reviveType", (int)reviveType, "target", target, "hpRate", hpRate);
        }

        public void c2g_syncAoeAggroEffect(EntityInfo entity, int threat)
        {
            send("sync.aoeAggro", "entity", entity, "threat", threat);
        }

        public void c2g_syncReleaseDebuff(EntityInfo entity, EntityInfo target)
        {
            // The release messages carry only the two entities; buff and debuff differ only in
            // their method string.
            send("sync.releaseDebuff", "entity", entity, "target", target);
        }

        public void c2g_syncReleaseBuff(EntityInfo entity, EntityInfo target)
        {
            send("sync.releaseBuff", "entity", entity, "target", target);
        }
    }
}
