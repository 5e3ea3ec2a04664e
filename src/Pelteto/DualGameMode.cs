using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// One-on-one PvP against another player's data.
    /// </summary>
    public class DualGameMode : GameMode
    {
        public MultiPlayUserInfo pvpPlayer { get; private set; }

        public DualGameMode(PlayManager playManager) : base(playManager)
        {
        }

        public void setPvpPlayer(MultiPlayUserInfo userInfo)
        {
            pvpPlayer = userInfo;
        }
    }
}
