/*
 * Per-character network glue. CharacterNetwork turns local gameplay events into outbound c2g_
 * calls on a GameSyncRpcController. It also applies inbound sync calls by resolving EntityInfo
 * values through PlayManager and handing the results to the character's skill, movement and stat
 * components. Its spawned method must run after initialize and before requests or ticks, because
 * it supplies the RPC controller and may attach a TransformSynchronizer. With authority, that
 * synchronizer sends position and Y rotation at a throttled interval; without it, the synchronizer
 * moves its local copy toward received samples. NpcAnimation and NpcFx drive NPC animator
 * parameters and template-driven sounds and pooled particles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Schemas;

namespace Pelteto
{
    /// <summary>
    /// Sits beside a BaseCharacter on the same GameObject. The req methods pack this character's
    /// EntityInfo plus arguments for the RPC controller, and the sync methods apply what arrives.
    /// The flags start as standalone defaults in initialize and are replaced when spawned connects
    /// the character.
    /// </summary>
    public class CharacterNetwork : MonoBehaviour
    {
        /// <summary>
        /// Fetched in Awake; every method dereferences it, so none may run before Awake.
        /// </summary>
        private BaseCharacter _character = null;
        /// <summary>
        /// Created lazily in spawned, and only for characters that synchronize state and transform;
        /// it stays null otherwise, which tick and setLoopback check for.
        /// </summary>
        private Multi.TransformSynchronizer _transformSyncher = null;
        /// <summary>
        /// Assigned only in spawned; until then no req method or toHost relay has a controller to
        /// call.
        /// </summary>
        private Multi.GameSyncRpcController _gameSyncRpcController = null;
        /// <summary>
        /// Blank EffectResult created once in spawned. reqSyncBuffAct sends it in place of a null
        /// result.
        /// </summary>
        private EffectResult _nullEffectResult = null;

        public Multi.TransformSynchronizer transformSyncher { get { return _transformSyncher; } }

        /// <summary>
        /// These flags change in initialize, spawned, hostMigrated, aiReplaced and setLoopback, and
        /// shouldSynchronize combines isConnected, isLoopback and hasAuthority.
        /// </summary>
        public bool isConnected { get; private set; }
        public bool isHost { get; private set; }
        public bool isBot { get; private set; }
        public bool hasAuthority { get; private set; }
        public bool isLoopback { get; private set; }

        public int pingTime { get; set; }

        private void Awake()
        {
            _character = GetComponent<BaseCharacter>();
        }

        public void reqSyncCharacterState()
        {
            // Requests are dropped outside active play; canRequest checks only
            // PlayManager.isPlaying.
            if (!canRequest())
                return;

            if (!_character.shouldSynchronizeStateAndTransform())
                return;

            // Both the character and its current state must opt in; a state whose
            // shouldSynchronize returns false is never sent, so remote copies keep their previous
            // state.
            if (!_character.currentState.shouldSynchronize())
                return;

            // Only the state code travels; the receiver rebuilds the state through transitState in
            // syncCharacterState.
            CharacterState.Code stateCode = _character.currentState.getCode();
            _gameSyncRpcController.c2g_syncCharacterState(_character.entityInfo, stateCode);
        }

        public void reqSyncCharacterDeath(BaseEntity attacker)
        {
            if (!canRequest())
                return;

            // A null attacker is sent as EntityInfo.empty through getEntityInfo rather than
            // failing.
            EntityInfo attackerInfo = getEntityInfo(attacker);
            _gameSyncRpcController.c2g_syncCharacterDeath(_character.entityInfo, attackerInfo);
        }

        /// <summary>
        /// Unlike the state and death requests, this and the following req methods skip canRequest
        /// and call the controller directly.
        /// </summary>
        public void reqSyncEvade(Vector3 position)
        {
            _gameSyncRpcController.c2g_syncEvade(_character.entityInfo, position);
        }

        public void reqSyncRandomAoePositionsAndPuller(List<Vector3> aoePositions, SkillStepTemplate skillStepTemplate, BaseEntity puller)
        {
            EntityInfo pullerInfo = getEntityInfo(puller);

            // An empty list is sent as null rather than an empty array: zero positions gives null,
            // three positions gives a three-element array.
            Vector3[] aoePositionsArr = null;
            if (aoePositions.Count > 0)
                aoePositionsArr = aoePositions.ToArray();

            _gameSyncRpcController.c2g_syncRandomAoePositionsAndPuller(_character.entityInfo, aoePositionsArr, skillStepTemplate.skillStepCode, pullerInfo);
        }

        public void reqSyncSkillTarget(BaseEntity target)
        {
            EntityInfo targetInfo = getEntityInfo(target);
            _gameSyncRpcController.c2g_syncSkillTarget(_character.entityInfo, targetInfo);
        }

        public void reqSyncComboSkill(BaseEntity target, DataCode.Value skillCode, int comboStep, bool isCounterattack)
        {
            EntityInfo targetInfo = getEntityInfo(target);
            _gameSyncRpcController.c2g_syncComboSkill(_character.entityInfo, targetInfo, skillCode, comboStep, isCounterattack);
        }

        public void reqSyncActiveSkill(BaseEntity target, DataCode.Value skillCode, int skillNumber)
        {
            EntityInfo targetInfo = getEntityInfo(target);
            _gameSyncRpcController.c2g_syncActiveSkill(_character.entityInfo, targetInfo, skillCode, skillNumber);
        }

        public void reqSyncSkillEffectResult(EffectResult effectResult, BaseEntity entityHittee, SkillTemplate skillTemplate, SkillStepTemplate skillStepTemplate)
        {
            // getEntityInfo tolerates null, but the isCharacter check below dereferences
            // entityHittee, so a null hittee is not accepted here.
            EntityInfo hitteeInfo = getEntityInfo(entityHittee);

            int hitteeHp = 0;
            int hitteeCp = 0;
            // Non-character hittees report 0 HP and CP, while characters send current values
            // truncated to int, so 152.9 becomes 152. Receivers use these numbers to overwrite
            // stats on peers that do not control the hittee.
            if (entityHittee.isCharacter)
            {
                BaseCharacter c = entityHittee as BaseCharacter;
                hitteeHp = (int)c.avatarStats.currentHp;
                hitteeCp = (int)c.avatarStats.currentCp;
            }

            _gameSyncRpcController.c2g_syncSkillEffectResult(_character.entityInfo, hitteeInfo, skillTemplate.skillCode, skillStepTemplate.skillStepCode, effectResult, hitteeHp, hitteeCp);
        }

        public void reqSyncConsumableItemEffects(ConsumableItemTemplate itemTemplate)
        {
            _gameSyncRpcController.c2g_syncConsumeableItemEffect(_character.entityInfo, itemTemplate.consumableItemCode);
        }

        public void reqSyncCasterBuff(BuffTemplate buffTemplate, int skillLevel, ScrollSkillEffect scrollSkillEffect)
        {
            // A null scroll effect is replaced by ScrollSkillEffect.empty so the RPC always
            // receives an instance.
            if (scrollSkillEffect == null)
                scrollSkillEffect = ScrollSkillEffect.empty;
            _gameSyncRpcController.c2g_syncCasterBuff(_character.entityInfo, buffTemplate.buffCode, skillLevel, scrollSkillEffect);
        }

        public void reqSyncCasteeBuff(BaseEntity castee, BuffTemplate buffTemplate, int skillLevel, ScrollSkillEffect scrollSkillEffect)
        {
            if (scrollSkillEffect == null)
                scrollSkillEffect = ScrollSkillEffect.empty;
            _gameSyncRpcController.c2g_syncCasteeBuff(_character.entityInfo, castee.entityInfo, buffTemplate.buffCode, skillLevel, scrollSkillEffect);
        }

        public void reqSyncBuffEffectResult(EffectResult effectResult, BaseEntity target, string messageDot)
        {
            EntityInfo targetInfo = getEntityInfo(target);
            // A null dot message is sent as an empty string.
            if (messageDot == null)
                messageDot = string.Empty;

            int targetHp = 0;
            int targetCp = 0;
            if (target.isCharacter)
            {
                BaseCharacter c = target as BaseCharacter;
                targetHp = (int)c.avatarStats.currentHp;
                targetCp = (int)c.avatarStats.currentCp;
            }
            _gameSyncRpcController.c2g_syncBuffEffectResult(_character.entityInfo, targetInfo, messageDot, effectResult, targetHp, targetCp);
        }

        public void reqSyncBuffAct(BaseEntity target, int buffGroupCode, EffectResult effectResult)
        {
            EntityInfo targetInfo = getEntityInfo(target);
            // The substitute comes from spawned; before spawned has run it is itself null.
            if (effectResult == null)
                effectResult = _nullEffectResult;
            _gameSyncRpcController.c2g_syncBuffAct(_character.entityInfo, targetInfo, buffGroupCode, effectResult);
        }

        public void reqSyncHpCpDelta(BaseEntity target, int hpDelta, int cpDelta, bool isByItem)
        {
            // Drones and pets never get HP/CP deltas sent, and syncHpCpDelta filters them again on
            // receipt.
            if (target.isDrone || target.isPet)
                return;

            // This character is the source, and target must be non-null because its flags are read
            // above.
            EntityInfo srcInfo = getEntityInfo(_character);
            EntityInfo dstInfo = target.entityInfo;
            int targetHp = 0;
            int targetCp = 0;
            if (target.isCharacter)
            {
                BaseCharacter t = target as BaseCharacter;
                targetHp = (int)t.avatarStats.currentHp;
                targetCp = (int)t.avatarStats.currentCp;
            }

            _gameSyncRpcController.c2g_syncHpCpDelta(srcInfo, dstInfo, hpDelta, cpDelta, isByItem, targetHp, targetCp);
        }

        public void reqSyncPullEffect(BaseEntity puller, BaseEntity pullee, float pullSpeed, float pullSpace)
        {
            EntityInfo pullerInfo = getEntityInfo(puller);
            EntityInfo pulleeInfo = getEntityInfo(pullee);

            _gameSyncRpcController.c2g_syncPullEffect(_character.entityInfo, pullerInfo, pulleeInfo, pullSpeed, pullSpace);
        }

        public void reqSyncSummonEntity(BaseEntity target, SummonEntityInfo summonEntityInfo)
        {
            EntityInfo targetInfo = getEntityInfo(target);
            _gameSyncRpcController.c2g_syncSummonEntity(_character.entityInfo, targetInfo, summonEntityInfo);
        }

        public void reqSyncSummonDrone(DataCode.Value droneCode, int droneIndex, bool isDroneDirectionOrderCross, float summonTimeOffset)
        {
            EntityInfo srcInfo = getEntityInfo(_character);
            // Drone summons reuse the generic summon message: the parameters are packed into a
            // SummonEntityInfo and sent with this character as both caster and target.
            SummonEntityInfo droneInfo = new SummonEntityInfo();
            droneInfo.entityCode = droneCode;
            // Fields are repurposed: level carries the drone index, entityPart carries cross
            // ordering as 1 or 0, and duration carries the time offset. For example, index 2 with
            // cross ordering sends level 2 and entityPart 1.
            droneInfo.level = (ushort)droneIndex;
            droneInfo.entityPart = (EntityPart.Value)(isDroneDirectionOrderCross ? 1 : 0);
            droneInfo.duration = summonTimeOffset;
            _gameSyncRpcController.c2g_syncSummonEntity(_character.entityInfo, srcInfo, droneInfo);
        }

        public void reqSyncSpawnWaveEntity(SpawnInfo spawnInfo, Vector3 spawnPosition, Quaternion spawnRotation, string waveName, int spawnId)
        {
            // The arguments go out in a different order than received (name and id first), and
            // this character's own info is not part of the message.
            _gameSyncRpcController.c2g_syncSpawnWaveEntity(waveName, spawnId, spawnInfo, spawnPosition, spawnRotation);
        }

        public void reqSyncDespawn()
        {
            _gameSyncRpcController.c2g_syncDespawnEntity(_character.entityInfo);
        }

        public void reqSyncReviveEntity(ReviveType reviveType, float hpRate, BaseEntity target)
        {
            // The target's info goes before hpRate here, unlike the parameter order of this
            // method.
            _gameSyncRpcController.c2g_syncReviveEntity(_character.entityInfo, reviveType, target.entityInfo, hpRate);
        }

        public void reqSyncAoeAggroEffect(int threat)
        {
            _gameSyncRpcController.c2g_syncAoeAggroEffect(_character.entityInfo, threat);
        }

        public void reqSyncReleaseDebuff(BaseEntity target)
        {
            EntityInfo targetInfo = getEntityInfo(target);
            _gameSyncRpcController.c2g_syncReleaseDebuff(_character.entityInfo, targetInfo);
        }

        public void reqSyncReleaseBuff(BaseEntity target)
        {
            EntityInfo targetInfo = getEntityInfo(target);
            _gameSyncRpcController.c2g_syncReleaseBuff(_character.entityInfo, targetInfo);
        }

        public void syncCharacterState(CharacterState.Code stateCode)
        {
            // The inbound handlers start here. They apply values from the RPC layer to this
            // character without sending anything back, except the toHost relay branches further
            // down.
            _character.transitState(stateCode);
        }

        public void syncCharacterDeath(EntityInfo attackerInfo)
        {
            // The attacker is resolved from its EntityInfo, and whatever the lookup returns is
            // passed to diedByAttack.
            BaseEntity attacker = PlayManager.instance.getEntity(attackerInfo);
            _character.diedByAttack(attacker);
        }

        public void syncTransform(Vector3 position, float eulerAngleY)
        {
            // Passing 0 tells handleTransform to keep the synchronizer's current interval.
            _transformSyncher.handleTransform(position, eulerAngleY, 0f);
        }

        public void syncTransform(Vector3 position, float eulerAngleY, float sendInterval)
        {
            _transformSyncher.handleTransform(position, eulerAngleY, sendInterval);
        }

        public void syncEvade(Vector3 position)
        {
            _character.cachedCharacterMovement.evade(position);
        }

        public void syncAoePositionsAndPuller(Vector3[] aoePositions, DataCode.Value skillStepCode, EntityInfo puller)
        {
            _character.cachedCharacterSkill.syncAoePositionsAndPuller(aoePositions, skillStepCode, puller);
        }

        public void syncSkillTarget(EntityInfo targetInfo)
        {
            // Targets arrive as EntityInfo and are looked up through PlayManager before the skill
            // component sees them.
            BaseEntity target = PlayManager.instance.getEntity(targetInfo);
            _character.cachedCharacterSkill.syncSkillTarget(target);
        }

        public void syncComboSkill(EntityInfo targetInfo, DataCode.Value skillCode, int comboStep, bool isCounterattack)
        {
            BaseEntity target = PlayManager.instance.getEntity(targetInfo);
            _character.cachedCharacterSkill.syncComboSkill(target, skillCode, comboStep, isCounterattack);
        }

        public void syncActiveSkill(EntityInfo targetInfo, DataCode.Value skillCode, int skillNumber)
        {
            BaseEntity target = PlayManager.instance.getEntity(targetInfo);
            _character.cachedCharacterSkill.syncActiveSkill(target, skillCode, skillNumber);
        }

        public void syncCasterBuff(DataCode.Value buffCode, byte skillLevel, ScrollSkillEffect scrollSkillEffect)
        {
            _character.cachedCharacterSkill.syncCasterBuff(buffCode, skillLevel, scrollSkillEffect);
        }

        public void syncCasteeBuff(EntityInfo casteeInfo, DataCode.Value buffCode, int skillLevel, ScrollSkillEffect scrollSkillEffect)
        {
            BaseEntity castee = PlayManager.instance.getEntity(casteeInfo);
            // A castee that can no longer be found is ignored.
            if (castee == null)
                return;

            _character.cachedCharacterSkill.syncCasteeBuff(castee, buffCode, skillLevel, scrollSkillEffect);
        }

        public void syncSkillEffectResult(EntityInfo hitteeInfo, DataCode.Value skillCode, DataCode.Value skillStepCode, EffectResult effectResult, int hitteeHp, int hitteeCp, bool toHost)
        {
            // Four guards run in order: hittee found, skill template found, step template found,
            // hittee alive. Any failure drops the message.
            BaseEntity hittee = PlayManager.instance.getEntity(hitteeInfo);
            if (hittee == null)
                return;

            SkillTemplate skillTemplate = SkillTable.instance.getTemplate(skillCode);
            if (skillTemplate == null)
                return;

            SkillStepTemplate skillStepTemplate = SkillStepTable.instance.getTemplate(skillStepCode);
            if (skillStepTemplate == null)
                return;

            if (hittee.isDead())
                return;

            // With toHost set, this peer re-analyzes the result against its own copy of the hittee
            // and relays it with the received HP and CP. In this branch it does not apply the
            // effect locally.
            if (toHost)
            {
                EffectScriptManager.instance.reanalyzeEffectResult(hittee, effectResult);
                _gameSyncRpcController.c2g_syncSkillEffectResult(_character.entityInfo, hitteeInfo, skillCode, skillStepCode, effectResult, hitteeHp, hitteeCp);
            }
            else
            {
                // On the applying side, a character hittee that this peer does not control takes
                // HP and CP straight from the message, but only when the result is not a damage
                // result.
                if (hittee.isCharacter && !hittee.shouldControl() && !effectResult.isDamaged())
                {
                    BaseCharacter bc = hittee as BaseCharacter;
                    bc.avatarStats.setCurrentHpCp(hitteeHp, hitteeCp);
                }
                _character.cachedCharacterSkill.syncSkillEffectResult(hittee, skillTemplate, skillStepTemplate, effectResult);
            }
        }

        public void syncBuffEffectResult(EntityInfo targetInfo, string messageDot, EffectResult effectResult, int targetHp, int targetCp, bool toHost)
        {
            BaseEntity target = PlayManager.instance.getEntity(targetInfo);
            if (target == null)
                return;

            if (target.isDead())
                return;

            // Same relay-or-apply split as syncSkillEffectResult, without template lookups.
            if (toHost)
            {
                EffectScriptManager.instance.reanalyzeEffectResult(target, effectResult);
                _gameSyncRpcController.c2g_syncBuffEffectResult(_character.entityInfo, targetInfo, messageDot, effectResult, targetHp, targetCp);
            }
            else
            {
                if (target.isCharacter && !target.shouldControl() && !effectResult.isDamaged())
                {
                    BaseCharacter bc = target as BaseCharacter;
                    bc.avatarStats.setCurrentHpCp(targetHp, targetCp);
                }
                _character.cachedCharacterSkill.syncBuffEffectResult(target, messageDot, effectResult);
            }
        }

        public void syncBuffAct(EntityInfo targetInfo, int buffGroupCode, EffectResult effectResult)
        {
            BaseEntity target = PlayManager.instance.getEntity(targetInfo);
            if (target == null)
                return;

            _character.cachedCharacterSkill.syncBuffAct(target, buffGroupCode, effectResult);
        }

        public void syncHpCpDelta(EntityInfo targetInfo, int hpDelta, int cpDelta, bool isByItem, int targetHp, int targetCp, bool toHost)
        {
            BaseEntity target = PlayManager.instance.getEntity(targetInfo);
            if (target == null)
                return;

            if (target.isDead())
                return;

            // Drones and pets are filtered on receipt as well as on send.
            if (target.isDrone || target.isPet)
                return;

            if (toHost)
            {
                // The relay forwards the values unchanged, with this character as the source.
                _gameSyncRpcController.c2g_syncHpCpDelta(_character.entityInfo, targetInfo, hpDelta, cpDelta, isByItem, targetHp, targetCp);
            }
            else
            {
                // host만 main character가 아닌 character state, hp, cp를 관여한다.
                if (target.isCharacter && !target.shouldControl())
                {
                    BaseCharacter bc = target as BaseCharacter;
                    bc.avatarStats.setCurrentHpCp(targetHp, targetCp);
                }
                // HP and CP were already overwritten above for uncontrolled characters with no
                // isDamaged condition, unlike the two effect handlers. The delta itself then goes
                // to the skill component.
                _character.cachedCharacterSkill.syncHpCpDelta(target, hpDelta, cpDelta, isByItem);
            }
        }
        
        public void syncConsumableItemEffect(DataCode.Value itemCode)
        {
            // Only players apply consumable effects. The template must exist, and potions are also
            // applied to the supporter formation.
            if (!_character.isPlayer)
                return;
            Player player = _character as Player;
            if (player != null)
            {
                ConsumableItemTemplate itemTemplate = ConsumableItemTable.instance.getTemplate(itemCode);
                if (itemTemplate != null)
                {
                    player.cachedPlayerSkill.applyConsumableItemEffect(itemTemplate);
                    if (itemTemplate.isPotion)
                        player.supporterFormation.applyConsumableItemEffect(itemTemplate);
                }
            }            
        }

        public void syncPullEffect(EntityInfo pullerInfo, EntityInfo pulleeInfo, float pullSpeed, float pullSpace)
        {
            BaseEntity puller = PlayManager.instance.getEntity(pullerInfo);
            if (puller == null)
                return;

            BaseEntity pullee = PlayManager.instance.getEntity(pulleeInfo);
            if (pullee == null)
                return;

            // Only the peer that controls the pullee applies the drag, and only while the pullee
            // is alive. The pullee is cast to BaseCharacter for beDragged.
            if (!pullee.shouldControl())
                return;

            if (pullee.isDead())
                return;

            BaseCharacter pulleeCharacter = pullee as BaseCharacter;
            pulleeCharacter.beDragged(puller, pullSpeed, pullSpace);
        }

        public void syncAoeAggroEffect(int threat)
        {
            _character.cachedSkill.applyAoeAggro(threat);
        }

        public void syncReleaseDebuff(EntityInfo targetInfo)
        {
            BaseEntity target = PlayManager.instance.getEntity(targetInfo);

            if (target == null)
                return;

            // The release acts on the target's buff controller, not on this character's.
            target.cachedSkill.buffController.releaseDebuff();
        }

        public void syncReleaseBuff(EntityInfo targetInfo)
        {
            BaseEntity target = PlayManager.instance.getEntity(targetInfo);

            if (target == null)
                return;

            target.cachedSkill.buffController.releaseBuff();
        }

        public void syncReviveEntity(ReviveType reviveType, EntityInfo targetInfo, float hpRate)
        {
            // Target revives through PlayManager with the target info. Supporters revives the
            // supporters of the target when it is a Player. Any other type does nothing.
            if (reviveType == ReviveType.Target)
            {
                PlayManager.instance.reviveCharacter(targetInfo, hpRate);
            }
            else if (reviveType == ReviveType.Supporters)
            {
                Player player = PlayManager.instance.getEntity(targetInfo) as Player;
                if (player != null)
                    player.reviveSupporters(hpRate);
            }
            else
            {
            }
        }

        private bool canRequest()
        {
            // This gate is used only by the state and death requests.
            if (!PlayManager.instance.isPlaying)
                return false;
            return true;
        }

        private EntityInfo getEntityInfo(BaseEntity entity)
        {
            // Null entities map to EntityInfo.empty, so optional targets, pullers and attackers
            // can still be sent.
            if (entity != null)
                return entity.entityInfo;
            return EntityInfo.empty;
        }

        private bool shouldRequest()
        {
            return !isHost;
        }

        public void initialize()
        {
            // Standalone defaults: not connected, while host, bot, authority and loopback are all
            // true. Until spawned runs, tick does nothing and shouldSynchronize returns false.
            isConnected = false;
            isHost = true;
            isBot = true;
            hasAuthority = true;
            isLoopback = true;
        }

        public void tick()
        {
            // Transform ticking needs a connection, no loopback and an existing synchronizer.
            if (!isConnected)
                return;

            if (isLoopback)
                return;

            if (_transformSyncher != null)
                _transformSyncher.tick();
        }

        public void spawned(bool hasAuthority, bool isHost, Multi.GameSyncRpcController gameSyncRpcController, bool isBot)
        {
            this.hasAuthority = hasAuthority;
            this.isHost = isHost;
            this.isBot = isBot;
            this.isConnected = true;
            _gameSyncRpcController = gameSyncRpcController;

            // Loopback ignores the arguments and copies the local player's CharacterNetwork flag,
            // so every character follows the local player's mode. PlayManager.instance.localPlayer
            // must already exist when any character spawns.
            isLoopback = true;    
            if (!PlayManager.instance.localPlayer.cachedCharacterNetwork.isLoopback)
                isLoopback = false;

            // Only characters that synchronize state and transform get their states initialized
            // and a TransformSynchronizer.
            if (_character.shouldSynchronizeStateAndTransform())
            {
                _character.initializeCharacterStates();

                // Send interval in seconds: 0.1 by default. In a multiplayer raid it is 0.2, or
                // 0.25 for monsters below elite. Outside raids any non-player uses 0.12. A normal
                // raid monster therefore sends every 0.25 s, stretched to 0.375 s under network
                // overload by TransformSynchronizer.tick.
                float sendInterval = 0.1f;
                if (SceneManager.instance.isMultiPlayRaid)
                {
                    sendInterval = 0.2f;
                    if (_character.isMonster)
                    {
                        // Monsters are cast to Npc here without a null check.
                        Npc npc = _character as Npc;
                        if (!npc.isEliteAbove)
                            sendInterval = 0.25f;
                    }
                }
                else
                {
                    if (!_character.isPlayer)
                        sendInterval = 0.12f;   // 소환몬의 async move는 0.16의 interval보다 크다면 fpsmeasurer에 잡히는지 날아다니는 문제가 있음. 따라서 0.12로 처리함
                }

                // An existing synchronizer is reused and re-initialized on a later spawn.
                if (_transformSyncher == null)
                    _transformSyncher = gameObject.AddComponent<Multi.TransformSynchronizer>();
                _transformSyncher.initialize(sendInterval, hasAuthority, isLoopback, gameSyncRpcController);
            }

            // Created only once and then reused across spawns.
            if (_nullEffectResult == null)
                _nullEffectResult = new EffectResult();
        }

        public void despawned()
        {
        }

        public void hostMigrated()
        {
            // Becoming host also grants authority to this character.
            isHost = true;
            hasAuthority = true;
        }

        public void aiReplaced(bool hasAuthority)
        {
            // The character becomes a bot in every case, but the synchronizer is switched to
            // sending only when authority is granted.
            isBot = true;
            this.hasAuthority = hasAuthority;

            if (this.hasAuthority && _transformSyncher != null)
                _transformSyncher.aiReplaced();
        }

        public void setLoopback(bool on)
        {
            // Keeps the synchronizer's loopback flag equal to this one, since activate(!on) stores
            // on.
            isLoopback = on;
            if (_transformSyncher != null)
                _transformSyncher.activate(!on);
            else
            {
            }
        }

        public bool shouldSynchronize()
        {
            // The connection is checked first. Summoned characters then defer entirely to their
            // summoner, recursively along summon chains, so a summonee's own loopback and
            // authority flags do not matter.
            if (!isConnected)
                return false;

            if (_character.isSummonee)
                return _character.summoner.shouldSynchronize();

            if (isLoopback)
                return false;

            return hasAuthority;
        }
    }
}

namespace Pelteto.Multi
{
    /// <summary>
    /// Handles network position and rotation synchronization for <see cref="MonoBehaviour"/>s.
    /// </summary>
    [DisallowMultipleComponent]
    public class TransformSynchronizer : MonoBehaviour
    {
        /// <summary>
        /// Determines how the <see cref="TransformSynchronizer"/> send/recv data.
        /// </summary>
        public enum TransformSyncMode
        {
            /// <summary>
            /// Position and rotation is not synchronized.
            /// </summary>
            None,
            /// <summary>
            /// Position and rotation is synchronized with <see cref="Transform"/>.
            /// </summary>
            Transform,
            /// <summary>
            /// Position and rotation is synchronized with <see cref="CharacterController.Move(Vector3)"/>.
            /// </summary>
            CharacterController
        }

        /// <summary>
        /// Squared-distance threshold for sending. hasMoved compares sqrMagnitude against it, so
        /// the owner must move more than 0.02 units (0.02² = 0.0004) from the last sent position.
        /// </summary>
        const float k_localMovementThreshold = 0.0004f;
        /// <summary>
        /// Squared distance at or below which interpolation stops; 0.04 squared corresponds to
        /// about 0.2 units from the target.
        /// </summary>
        const float k_interpolateMovementThreshold = 0.040000003f;
        /// <summary>
        /// Degrees of rotation away from the last sent rotation needed to trigger a send.
        /// </summary>
        const float k_localRotationThreshold = 1f;

        /// <summary>
        /// Serialized so it can be set on the component; validate falls back to Transform mode if
        /// it holds a value outside the enum.
        /// </summary>
        [SerializeField] TransformSyncMode _transformSyncMode = TransformSyncMode.CharacterController;
        float _sendInterval = 0.1f;
        /// <summary>
        /// Distance in units above which a received position teleports instead of interpolating.
        /// </summary>
        float _snapThreshold = 5;
        /// <summary>
        /// Slerp rate, multiplied by Time.deltaTime each frame.
        /// </summary>
        float _interpolateRotation = 20;
        float _interpolateMovement = 1;

        Transform _transform;
        BaseEntity _entity;
        CharacterController _characterController;
        NavMeshAgent _navMeshAgent;
        GameSyncRpcController _gameSyncRpcController;

        /// <summary>
        /// Latest received target for CharacterController mode; interpolation moves toward these
        /// values.
        /// </summary>
        Vector3 _targetSyncPosition;
        Quaternion _targetSyncRotation3D;

        /// <summary>
        /// Time of the last applied sample. Zero means nothing has been received since initialize,
        /// which keeps updateTransform idle.
        /// </summary>
        float _lastClientSyncTime;
        /// <summary>
        /// Time of the last send check on the authority side, updated even when nothing was sent.
        /// </summary>
        float _lastClientSendTime;
                                    
        /// <summary>
        /// Last position and rotation actually sent. hasMoved measures against these, so slow drift
        /// accumulates until it crosses a threshold.
        /// </summary>
        Vector3 _prevPosition;
        Quaternion _prevRotation;

        bool _isLoopback = false;
        bool _hasAuthority = false;

        /// <summary>
        /// Interval in effect. On the sender it is the base interval, possibly stretched for
        /// overload; on the receiver it is the interval reported by the sender and turns distance
        /// into speed.
        /// </summary>
        float _currentSendInterval;

        float currentTime
        {
            // Seconds since the current level loaded, so timestamps restart on a level load.
            get { return Time.timeSinceLevelLoad; }
        }

        /// <summary>
        /// Initializes.
        /// </summary>
        public void initialize(float sendInterval, bool hasAuthority, bool isLoopback, GameSyncRpcController gameSyncRpcController)
        {
            _sendInterval = sendInterval;
            _hasAuthority = hasAuthority;
            _isLoopback = isLoopback;
            _gameSyncRpcController = gameSyncRpcController;

            // Runs after the interval is assigned, so a non-positive sendInterval becomes 0.1
            // before it is copied into _currentSendInterval.
            validate();

            _lastClientSyncTime = 0;

            _currentSendInterval = _sendInterval;
            _transform = transform;
            _entity = GetComponent<BaseEntity>();
            // Only characters get a CharacterController and NavMeshAgent; other entities leave
            // both null.
            if (_entity.isCharacter)
            {
                BaseCharacter character = _entity as BaseCharacter;
                _characterController = character.cachedCharacterController;
                _navMeshAgent = character.cachedCharacterMovement.navMeshAgent;
            }
            
            _shouldInterpolate = false;                
            if (_transformSyncMode == TransformSyncMode.CharacterController)
            {
            }
        }

        /// <summary>
        /// Called for tick frame.
        /// </summary>
        public void tick()
        {
            // With authority this side sends; otherwise it moves toward received samples.
            if (_hasAuthority)
            {
                _currentSendInterval = _sendInterval;
                // Overload stretches the interval by half, so 0.1 becomes 0.15.
                if (Multi.MultiPlayManager.instance.isNetworkOverloaded)
                    _currentSendInterval *= 1.5f;

                // Strict greater-than. _lastClientSendTime advances even when sendTransform sends
                // nothing, so the movement check itself runs at most once per interval.
                if (currentTime - _lastClientSendTime > _currentSendInterval)
                {
                    sendTransform();
                    _lastClientSendTime = currentTime;
                }
            }
            else
            {
                updateTransform();
            }
        }

        public void activate(bool on)
        {
            // Inverted: activate(true) clears loopback.
            _isLoopback = !on;
        }

        /// <summary>
        /// AI교체, 자신이 더이상 컨트롤할 수 없을 때
        /// </summary>
        public void aiReplaced()
        {
            // Switches this side to sending on its next tick.
            _hasAuthority = true;
        }

        void sendTransform()
        {               
            // Nothing is sent in None mode, when the entity opts out, or when it has not moved
            // past the thresholds.
            if (_transformSyncMode == TransformSyncMode.None)
                return;

            if (!_entity.shouldSyncTransform())
                return;

            if (!hasMoved())
                return;
            
            Vector3 position = _transform.position;
            // Only the Y Euler angle is sent; pitch and roll are dropped and rebuilt as zero on
            // the receiver.
            float eulerAngleY = _transform.rotation.eulerAngles.y;

            // The baseline for hasMoved advances only on an actual send.
            _prevPosition = _transform.position;
            _prevRotation = _transform.rotation;

            // Carries the current interval so the receiver can compute speed from it.
            _gameSyncRpcController.c2g_syncTransform2(_entity.entityInfo, position, eulerAngleY, _currentSendInterval);
        }


        public void handleTransform(Vector3 position, float eulerAngleY, float sendInterval = 0)
        {
            // 컴포넌트가 inactive인경우 interpolate는 동작하지만, 동작을 차단해야 한다.
            // position, rotation이 특히 그렇다.
            if (!isActiveAndEnabled)
                return;

            // Samples arriving while the component is inactive or the entity opts out are
            // discarded without updating the receive time.
            if (!_entity.shouldSyncTransform())
                return;

            // Zero or negative keeps the current interval, which keeps _currentSendInterval
            // positive for the division in unserializeCharacterController.
            if (sendInterval > 0)
                _currentSendInterval = sendInterval;

            // Transform mode snaps at once, and CharacterController mode sets a target for
            // interpolation. None applies nothing but still stamps the receive time.
            switch (_transformSyncMode)
            {
                case TransformSyncMode.Transform:
                    unserializeTransform(position, eulerAngleY);
                    break;
                case TransformSyncMode.CharacterController:
                    unserializeCharacterController(position, eulerAngleY);
                    break;
            }

            _lastClientSyncTime = currentTime;
        }


        void updateTransform()
        {
            if (_hasAuthority)
                return;

            // Idle until a first sample arrives.
            if (_lastClientSyncTime == 0)
                return;

            // The NavMeshAgent is switched off on every receiving update, leaving position to the
            // interpolation below.
            _navMeshAgent.enabled = false;

            // Transform mode needs no per-frame work, because its samples were applied on receipt.
            if (_transformSyncMode == TransformSyncMode.CharacterController)
                interpolateTransformModeCharacterController();
        }


        void unserializeTransform(Vector3 position, float eulerAngleY)
        {
            _entity.setPosition(position);
            _entity.setRotation(unserializeRotation3d(eulerAngleY));                
        }

        void unserializeCharacterController(Vector3 position, float eulerAngleY)
        {
            _targetSyncPosition = position;
            _targetSyncRotation3D = unserializeRotation3d(eulerAngleY);

            // Gaps over _snapThreshold (5) teleport; otherwise a constant velocity covers the gap
            // in one send interval. For example, 1 unit away with interval 0.1 gives speed 10
            // along the direction, while 6 units away snaps.
            Vector3 diff = _targetSyncPosition - _transform.position;
            float movement = diff.magnitude;
            if (movement > _snapThreshold)
            {
                // teleport                    
                _entity.setPosition(_targetSyncPosition);
                _movement = Vector.zero3;
                _shouldInterpolate = false;
            }
            else
            {
                float speed = movement / _currentSendInterval;
                _movement = diff.normalized * speed;
                // Speeds below 0.001 units per second skip interpolation; with interval 0.1 that
                // is any gap under 0.0001 units.
                _shouldInterpolate = speed >= 0.001f;
            }
        }
                    
        Quaternion unserializeRotation3d(float eulerAngleY)
        {
            // Rebuilds a rotation around Y only, matching what sendTransform sends.
            Vector3 vrot = new Vector3(0, eulerAngleY, 0);
            return Quaternion.Euler(vrot);
        }

        /// <summary>
        /// Velocity toward the target, set by unserializeCharacterController and zeroed when
        /// interpolation stops.
        /// </summary>
        Vector3 _movement;
        bool _shouldInterpolate;
        void interpolateTransformModeCharacterController()
        {
            if (_shouldInterpolate)
            {
                bool stopInterpolate = false;

                Vector3 diff = _targetSyncPosition - _transform.position;
                // Once a full interval has passed since the last sample, the remaining gap is
                // closed in one Move and interpolation ends. A late sample therefore leaves the
                // character at the last known position rather than drifting.
                if (currentTime - _lastClientSyncTime > _currentSendInterval)
                {
                    stopInterpolate = true;
                    _characterController.Move(diff);
                }
                else
                {
                    // Compared as a squared distance: within about 0.2 units the character stops
                    // instead of taking another fixed-speed step.
                    float movement = diff.sqrMagnitude;
                    if (movement > k_interpolateMovementThreshold)
                    {                            
                        // Moves through the CharacterController, so collisions apply to each step.
                        _characterController.Move(_movement * Time.deltaTime);
                    }
                    else
                    {
                        stopInterpolate = true;
                    }
                }

                if (stopInterpolate)
                {
                    _movement = Vector.zero3;
                    _shouldInterpolate = false;
                }
            }

            // Rotation eases on its own, whether or not position is interpolating. With
            // _interpolateRotation 20 at 60 fps, the blend factor is about 0.33 per frame.
            if (_targetSyncRotation3D != _transform.rotation)
                _transform.rotation = Quaternion.Slerp(_transform.rotation, _targetSyncRotation3D, Time.deltaTime * _interpolateRotation);
        }

        bool hasMoved()
        {
            // Position uses squared distance and rotation uses degrees; either crossing its
            // threshold counts as moved.
            float movement = 0;

            // position
            movement = (_transform.position - _prevPosition).sqrMagnitude;
            if (movement > k_localMovementThreshold)
                return true;

            // rotation
            movement = Quaternion.Angle(_transform.rotation, _prevRotation);
            if (movement > k_localRotationThreshold)
                return true;

            return false;
        }


        void validate()
        {
            // Clamps field values into usable ranges: negative thresholds and rates become 0.01,
            // and a non-positive interval becomes 0.1.
            if (_transformSyncMode < TransformSyncMode.None || _transformSyncMode > TransformSyncMode.CharacterController)
                _transformSyncMode = TransformSyncMode.Transform;
            if (_sendInterval <= 0)
                _sendInterval = 0.1f;
            if (_snapThreshold < 0)
                _snapThreshold = 0.01f;
            if (_interpolateRotation < 0)
                _interpolateRotation = 0.01f;
            if (_interpolateMovement < 0)
                _interpolateMovement = 0.01f;
        }
    
    }
}

namespace Pelteto
{
    /// <summary>
    /// Adds NPC-only animator parameters on top of CharacterAnimation.
    /// </summary>
    public class NpcAnimation : CharacterAnimation
    {
        /// <summary>
        /// Parameter IDs are hashed once and reused for every animator call.
        /// </summary>
        static readonly int vGrabberJob = Animator.StringToHash("GrabberJob");
        static readonly int vSmoothCombo = Animator.StringToHash("SmoothCombo");

        public void setGrabberJob(JobType.Value job)
        {
            // The job enum value is written as an integer parameter.
            _animator.SetInteger(vGrabberJob, (int)job);
        }

        public void setSmoothCombo(bool on)
        {
            _animator.SetBool(vSmoothCombo, on);
        }
    }

    /// <summary>
    /// Plays NPC effects and sounds from the NPC template entry of the owning character.
    /// </summary>
    public class NpcFx : CharacterFx
    {
        /// <summary>
        /// Cast without a check: it yields null when the character is not an Npc, and the members
        /// below dereference it.
        /// </summary>
        private Npc npc
        {
            get { return _character as Npc; }
        }

        public override void setLoopEffets()
        {
            npc_t npcTableInfo = npc.npcTemplate.entry;
            // The three loop effect entries come from the NPC's table row, passed along with
            // isForGui.
            attachLoopEffects(npcTableInfo.loopeffect_1, npcTableInfo.loopeffect_2, npcTableInfo.loopeffect_3, npc.isForGui);
        }

        public override void playSpawnEffect()
        {
            // The whole spawn effect, sound included, is skipped when a main play camera exists
            // but its camera is disabled. With no camera instance it plays normally.
            if (MainPlayCamera.hasInstance() && !MainPlayCamera.instance.mainCamera.enabled)
                return;

            playSound(npc.npcTemplate.entry.spawn_sound);
            SimpleEffectInfo info = new SimpleEffectInfo(npc.npcTemplate.entry.spawn_effect);
            // Only a valid effect is spawned; a missing particle pool returns silently after the
            // sound has already played.
            if (info.isValid())
            {
                ObjectPool pool = ObjectPoolManager.getParticlePool(info.name);
                if (pool == null)
                    return;
                // The pooled particle is placed at the NPC's current position with the scale from
                // the effect info.
                Particle particle = pool.acquire<Particle>();
                Vector3 worldPosition = _transform.position;
                particle.setPosition(worldPosition);
                particle.setScale(info.scale);
                particle.play();
            }
        }

        public override void playDespawnEffect()
        {
            // Same pooled playback as the spawn effect, without the camera check or a sound.
            SimpleEffectInfo info = new SimpleEffectInfo(npc.npcTemplate.entry.despawn_effect);
            if (info.isValid())
            {
                ObjectPool pool = ObjectPoolManager.getParticlePool(info.name);
                if (pool == null)
                    return;
                Particle particle = pool.acquire<Particle>();
                Vector3 worldPosition = _transform.position;
                particle.setPosition(worldPosition);
                particle.setScale(info.scale);
                particle.play();
            }
        }

        public override void playDashEffect()
        {
            // Integer Random.Range excludes the maximum, so dashEffect is 1 or 2, each picked with
            // even odds.
            int dashEffect = UnityEngine.Random.Range(1, 3);
            playEffectAt((dashEffect == 1 ? "FX_quickdash_1" : "FX_quickdash_2"), _transform);
        }

        public override void playShoutSound(float shoutRate)
        {
            // The shout sound plays only when RandomUtil.isHit succeeds for shoutRate.
            if (RandomUtil.isHit(shoutRate))
            {
                playSound(npc.npcTemplate.entry.shout_sound);
            }
        }

        public override void playWoundSound(bool isCritical)
        {
            playSound(npc.npcTemplate.entry.wound_sound);
        }

        /// <summary>
        /// These sound hooks each map one event to one sound column of the NPC's template entry.
        /// </summary>
        public override void playKnockUpSound()
        {
            playSound(npc.npcTemplate.entry.knock_up_sound);
        }

        public override void playKnockStandSound()
        {
            playSound(npc.npcTemplate.entry.knock_stand_sound);
        }

        public override void playDieSound()
        {
            playSound(npc.npcTemplate.entry.die_sound);
        }

        protected override void playFootstepSound()
        {
            playSound(npc.npcTemplate.entry.footstep_sound);
        }       
        
    }
}
