using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Total war: the ally and enemy accounts' parties fight in rounds, team against team of the same place; the side that
    /// wins two rounds wins the war.
    /// </summary>
    public class TotalWarGameMode : GameMode
    {
        const int RoundCount = 3;

        public TotalWarUserInfo allyUserInfo { get; private set; }
        public TotalWarUserInfo enemyUserInfo { get; private set; }

        List<Npc> _allies = new List<Npc>();
        List<Npc> _enemies = new List<Npc>();
        int _wins;
        HudTotalWarController _hud;

        public TotalWarGameMode(PlayManager playManager) : base(playManager)
        {
        }

        public void setUserInfos(TotalWarUserInfo ally, TotalWarUserInfo enemy)
        {
            allyUserInfo = ally;
            enemyUserInfo = enemy;
            _currentRoundIndex = 0;
        }

        public override void started()
        {
            base.started();
            _wins = 0;
            _hud = HudTotalWarController.load();
            if (_hud != null)
            {
                _hud.setAccountNames(allyUserInfo.nickname, enemyUserInfo.nickname);
                _hud.showGUI(true);
            }
            startRound();
        }

        // The round's two teams on the stage's two spawn points, the enemy's as opponents; the round's banner shown.
        void startRound()
        {
            var points = PlayerSpawnPoints.instance.GetComponentsInChildren<PlayerSpawnPoint>();
            spawnTeam(_allies, getTeam(allyUserInfo), points[0].getSpawnPosition(), false);
            spawnTeam(_enemies, getTeam(enemyUserInfo), points[points.Length - 1].getSpawnPosition(), true);
            Debug.Log("Total war: round " + (_currentRoundIndex + 1) + ", " + _allies.Count + " against " + _enemies.Count);
        }

        List<BaseSupporterInfo> getTeam(TotalWarUserInfo info)
        {
            return _currentRoundIndex == 0 ? info.teamMembers1 : _currentRoundIndex == 1 ? info.teamMembers2 : info.teamMembers3;
        }

        void spawnTeam(List<Npc> team, List<BaseSupporterInfo> members, Vector3 position, bool isEnemy)
        {
            team.Clear();
            foreach (var member in members)
            {
                Npc npc = Object.Instantiate(MonoSingleton<ResourceManager>.instance.loadNpcPrefab(member.npcDataCode)).GetComponent<Npc>();
                npc.initialize(member.npcDataCode, member.level, EntityType.Value.Supporter, null);
                npc.isOpponent = isEnemy;
                npc.setPosition(position);
                _playManager.addNamedEntity(npc);
                npc.spawned();
                team.Add(npc);
            }
        }

        /// <summary>
        /// The teams fight; a round ends when one team has fallen (the enemy's first: a win), and the war when a side has
        /// won two rounds.
        /// </summary>
        public override void tick()
        {
            base.tick();
            if (_playManager.isFinished)
            {
                return;
            }
            bool enemyDown = _enemies.TrueForAll(npc => npc.isDead());
            if (!enemyDown && !_allies.TrueForAll(npc => npc.isDead()))
            {
                return;
            }
            PlayResult result = enemyDown ? PlayResult.win : PlayResult.lose;
            Debug.Log("Total war: round " + (_currentRoundIndex + 1) + " " + result);
            if (result == PlayResult.win)
            {
                _wins++;
            }
            if (_hud != null)
            {
                _hud.roundFinished(result);
            }
            _allies.ForEach(_playManager.despawn);
            _enemies.ForEach(_playManager.despawn);
            int losses = _currentRoundIndex + 1 - _wins;
            if (_wins * 2 > RoundCount || losses * 2 > RoundCount)
            {
                _playManager.finish(_wins * 2 > RoundCount);
                return;
            }
            // The next round's banner while the round just fought is still the current one.
            if (_hud != null)
            {
                _hud.playStartCutScene();
                _hud.stopStartCutScene();
            }
            _currentRoundIndex++;
            startRound();
        }

        public override void stageCleared()
        {
            warFinished(true);
        }

        public override void stageFailed()
        {
            warFinished(false);
        }

        /// <summary>
        /// The game server gives the war's coins and the supporters' experience and the next challengers; the result shows
        /// them and the player goes back by its lobby button.
        /// </summary>
        void warFinished(bool isWin)
        {
            var supporterManager = Singleton<SupporterManager>.instance;
            MonoSingleton<SessionManager>.instance.endTotalwar(Account.instance.id, enemyUserInfo.asAccountId, enemyUserInfo.difficulty, isWin, (requestResultCode, result, retryCallback) =>
            {
                if (!SessionManager.isOK(requestResultCode))
                {
                    SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                    return;
                }
                Debug.Log("Total war " + (isWin ? "won against " : "lost to ") + enemyUserInfo.nickname + ": " + result.coin + " coins held, " + result.exp + " experience a supporter");
                supporterManager.setTargetList(result.next_list);
                supporterManager.releaseTotalWarGroup();
                GameObject prefab = MonoSingleton<ResourceManager>.instance.loadGuiPrefab("ClearResultMenu");
                ClearResultMenu menu = Unity.instantiate(prefab, MonoSingleton<HudController>.instance.transform).GetComponent<ClearResultMenu>();
                menu.updateRewardTotalWar(isWin, result);
                menu.showTotalWarClear();
            });
        }
    }
}
