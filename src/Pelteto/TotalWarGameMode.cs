using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// Total war: the ally and enemy accounts' parties fight in rounds.
    /// </summary>
    public class TotalWarGameMode : GameMode
    {
        public TotalWarUserInfo allyUserInfo { get; private set; }
        public TotalWarUserInfo enemyUserInfo { get; private set; }

        public TotalWarGameMode(PlayManager playManager) : base(playManager)
        {
        }

        public void setUserInfos(TotalWarUserInfo ally, TotalWarUserInfo enemy)
        {
            allyUserInfo = ally;
            enemyUserInfo = enemy;
            _currentRoundIndex = 0;
        }
    }
}
