using Pelteto.Multi;
using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// One-on-one PvP against another player's data.
    /// </summary>
    public class DualGameMode : GameMode
    {
        Player _opponent;

        public MultiPlayUserInfo pvpPlayer { get; private set; }

        public DualGameMode(PlayManager playManager) : base(playManager)
        {
        }

        public void setPvpPlayer(MultiPlayUserInfo userInfo)
        {
            pvpPlayer = userInfo;
        }

        /// <summary>
        /// The match begins: the other player (in a multiplayer match, the room's other user) stands on the arena's
        /// last spawn point, run by this client as a bot when it hosts.
        /// </summary>
        public override void started()
        {
            base.started();
            if (_playManager.isMultiPlaying)
            {
                setPvpPlayer(MonoSingleton<MultiPlayManager>.instance.opponentUserInfo);
            }
            var avatar = new Avatar(pvpPlayer);
            _opponent = MonoSingleton<ResourceManager>.instance.loadPlayer(avatar);
            _opponent.initialize(EntityType.Value.Player, null);
            _opponent.setAvatar(avatar);
            _opponent.isOpponent = true;
            var points = PlayerSpawnPoints.instance.GetComponentsInChildren<PlayerSpawnPoint>();
            _opponent.setPosition(points[points.Length - 1].getSpawnPosition());
            _playManager.addNamedEntity(_opponent);
            _opponent.spawned();
            if (_playManager.isMultiPlaying)
            {
                MonoSingleton<MultiPlayManager>.instance.botSpawned(_opponent);
            }
        }

        /// <summary>
        /// The players fight; the opponent's death wins the match, the local player's loses it.
        /// </summary>
        public override void tick()
        {
            base.tick();
            if (!_playManager.isFinished && _opponent != null && _opponent.isDead())
            {
                _playManager.finish(true);
            }
        }

        public override void stageCleared()
        {
            if (!_playManager.isMultiPlaying)
            {
                base.stageCleared();
                return;
            }
            matchFinished(PlayResult.win);
        }

        public override void stageFailed()
        {
            if (!_playManager.isMultiPlaying)
            {
                base.stageFailed();
                return;
            }
            matchFinished(PlayResult.lose);
        }

        /// <summary>
        /// The room records the result; the record asked again, the result is shown and the player goes back to the PvP menu.
        /// A friendly duel counts for no record: its result is shown and the player goes back to the square.
        /// </summary>
        void matchFinished(PlayResult result)
        {
            MonoSingleton<MultiPlayManager>.instance.pvpFinished(result, recorded =>
            {
                if (StageType.isFriendlyDual(MonoSingleton<SceneManager>.instance.currentStageType))
                {
                    string key = recorded == PlayResult.win ? "txt_msg_friendlydual_won_1" : "txt_msg_friendlydual_lost_1";
                    MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText(key), pvpPlayer.nickname), action =>
                    {
                        _playManager.quit(SceneType.Lobby, SceneSubType.None);
                    });
                    return;
                }
                var account = Account.instance;
                account.reqMyPvPRank(() =>
                {
                    string key = recorded == PlayResult.win ? "txt_msg_pvp_match_won" : "txt_msg_pvp_match_lost";
                    string text = string.Format(L10n.getText(key), pvpPlayer.nickname, account.pvpRankInfo.score);
                    MonoSingleton<CommonMessageBox>.instance.showOk(text, action =>
                    {
                        _playManager.quit(SceneType.Lobby, SceneSubType.PvPMenu);
                    });
                }, true, true);
            });
        }
    }
}
