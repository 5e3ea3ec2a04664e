/*
 * League display helpers: the grade sprite and name, when to show the league-change popup, and the
 * previous league.
 */
using Pelteto;

namespace ContentHelper
{
    public static class PvP
    {
        public static string getGradeSpriteName(int league)
        {
            // League numbers start at 1 but sprites start at 00, so league 1 gives "PVPGrade_00"
            // and league 12 gives "PVPGrade_11".
            return string.Format("PVPGrade_{0:00}", league - 1); 
        }

        public static string getGradeName(int league)
        {
            PvPRewardTemplate template = Pelteto.BaseDataTable<Pelteto.PvPRewardTable, Pelteto.PvPRewardTemplate, DataCode.Value>.instance.getTemplateByGrade(league, 0);
            return Pelteto.L10n.getDataCodeName(template.pvpRewardCode);
        }

        public static bool shouldShowChangedLeaguePopup()
        {
            Pelteto.Protocol.PvPMyInfo pvpMyInfo = Account.instance.pvpRankInfo;
            // No info or no change hides the popup. A +1 change at league 1 or below and a -1
            // change at league 6 or above also stay hidden. Any other nonzero change, such as 2,
            // shows it.
            if (pvpMyInfo == null || pvpMyInfo.leagueChange == 0)
                return false;

            if (pvpMyInfo.leagueChange == 1 && pvpMyInfo.league <= 1)
                return false;

            if (pvpMyInfo.leagueChange == -1 && pvpMyInfo.league >= 6)
                return false;

            return true;
        }

        /// <summary>
        /// Moves exactly one step against the sign of leagueChange, whatever its size: current 3
        /// with +1 or +5 gives 2, and with -1 gives 4.
        /// </summary>
        public static uint getPreviousLeague(uint currLeague, short leagueChange)
        {
            uint getLeague = currLeague;
            if (leagueChange == 0)
                return getLeague;

            if (leagueChange > 0)
                getLeague -= 1;
            else getLeague += 1;

            return getLeague;
        }
    }
}
