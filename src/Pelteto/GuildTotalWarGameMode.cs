/*
 * setUserInfo must come before started: it stores the three team lists and resets the round index
 * that picks one. Each tick first records every monster entity into _foes, then runs the base
 * tick, then replaces the team once all of it is dead, up to the third team. Clearing and failing
 * both end in warFinished, which reports the damage from _foes and the clear time to the game
 * server and, on success, grants the rewards and shows the result menu.
 */
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Guild total war against the day's boss: the player fights beside its three teams, one team at a time (the next comes
    /// when one has fallen); the damage dealt counts for the guild whether the boss falls or the player.
    /// </summary>
    public class GuildTotalWarGameMode : GameMode
    {
        public GuildTotalWarUserInfo userInfo { get; private set; }

        List<Npc> _team = new List<Npc>();
        /// <summary>
        /// A set, so each monster is counted once; nothing here removes entries, so a foe that has
        /// died or gone still counts in the damage.
        /// </summary>
        HashSet<BaseCharacter> _foes = new HashSet<BaseCharacter>();

        public GuildTotalWarGameMode(PlayManager playManager) : base(playManager)
        {
        }

        public void setUserInfo(GuildTotalWarUserInfo info)
        {
            userInfo = info;
            _currentRoundIndex = 0;
        }

        public override void started()
        {
            base.started();
            spawnTeam();
        }

        // The current team beside the player, its members following it.
        void spawnTeam()
        {
            _team.Clear();
            // Round 0 takes teamMembers1, 1 takes teamMembers2, and any higher index teamMembers3.
            List<BaseSupporterInfo> members = _currentRoundIndex == 0 ? userInfo.teamMembers1 : _currentRoundIndex == 1 ? userInfo.teamMembers2 : userInfo.teamMembers3;
            Player player = _playManager.localPlayer;
            foreach (var member in members)
            {
                Npc npc = Object.Instantiate(MonoSingleton<ResourceManager>.instance.loadNpcPrefab(member.npcDataCode)).GetComponent<Npc>();
                npc.initialize(member.npcDataCode, member.level, EntityType.Value.Supporter, null);
                // Every member starts on the player's position and is registered as a named entity
                // before spawned is called.
                npc.setPosition(player.cachedTransform.position);
                _playManager.addNamedEntity(npc);
                npc.spawned();
                _team.Add(npc);
            }
            Debug.Log("Guild total war: team " + (_currentRoundIndex + 1) + " of " + members.Count);
        }

        public override void tick()
        {
            foreach (var entity in _playManager.entities.Values)
            {
                if (entity.isMonster)
                {
                    _foes.Add((BaseCharacter)entity);
                }
            }
            base.tick();
            // The index stops at 2, so after the third team falls no more come. An empty team
            // counts as all dead, so it is replaced on the next tick.
            if (!_playManager.isFinished && _currentRoundIndex < 2 && _team.TrueForAll(npc => npc.isDead()))
            {
                _team.ForEach(_playManager.despawn);
                _currentRoundIndex++;
                spawnTeam();
            }
        }

        // The HP the foes lost.
        long totalDamage()
        {
            long damage = 0;
            foreach (var foe in _foes)
            {
                // A living foe adds what it has lost, a dead one its full max HP: max 1000 with
                // 400 left adds 600, and 1000 once dead.
                damage += (long)(foe.avatarStats.maxHp - (foe.isDead() ? 0 : foe.avatarStats.currentHp));
            }
            return damage;
        }

        public override void stageCleared()
        {
            warFinished();
        }

        public override void stageFailed()
        {
            warFinished();
        }

        /// <summary>
        /// The game server counts the damage for the guild and gives the day's rewards; the result shows them.
        /// </summary>
        void warFinished()
        {
            // The damage is computed once and that same value goes to the server and to the result
            // menu.
            long damage = totalDamage();
            int seconds = clearTime;
            var account = Account.instance;
            Debug.Log("Guild total war: " + damage + " damage in " + seconds + " s");
            MonoSingleton<SessionManager>.instance.clearGuildTotalWar(account.id, account.activeAvatar.id, MonoSingleton<GameManager>.instance.currentGuildTotalWarCode, damage, seconds, (requestResultCode, result, retryCallback) =>
            {
                // On a failed request the error handler gets the retry callback and no rewards are
                // granted.
                if (!SessionManager.isOK(requestResultCode))
                {
                    SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                    return;
                }
                Singleton<SupporterManager>.instance.releaseGuildTotalWarGroup();
                foreach (ItemInfo reward in result.rewards)
                {
                    account.addItem(reward);
                }
                GameObject prefab = MonoSingleton<ResourceManager>.instance.loadGuiPrefab("ClearResultMenu");
                ClearResultMenu menu = Unity.instantiate(prefab, MonoSingleton<HudController>.instance.transform).GetComponent<ClearResultMenu>();
                menu.updateRewardGuildTotalWar(damage, seconds, result.rewards);
                menu.showGuildTotalWarClear();
            });
        }
    }
}
