using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// Guild total war against one guild member's parties.
    /// </summary>
    public class GuildTotalWarGameMode : GameMode
    {
        public GuildTotalWarUserInfo userInfo { get; private set; }

        public GuildTotalWarGameMode(PlayManager playManager) : base(playManager)
        {
        }

        public void setUserInfo(GuildTotalWarUserInfo info)
        {
            userInfo = info;
            _currentRoundIndex = 0;
        }
    }
}
