/*
 * Fills the weekly league popup from the account's PvP rank info. The previous league is worked
 * out from the current league and its change, and both leagues get a sprite and a name. One of two
 * marker roots is then shown, chosen by the sign of the change.
 */
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// Weekly league result: the league before and after the promotion or demotion.
    /// </summary>
    public class PvPLeagueGradePopup : MonoBehaviour
    {
        [SerializeField] private UISprite prevGradeSprite;
        [SerializeField] private UILabel prevGradeLabel;
        [SerializeField] private UISprite currGradeSprite;
        [SerializeField] private UILabel currGradeLabel;
        [SerializeField] private GameObject promotionRoot;
        [SerializeField] private GameObject demotionRoot;

        public void updateContents()
        {
            PvPMyInfo myInfo = Singleton<Account>.instance.pvpRankInfo;
            // The PvP helper works the earlier league back from the current league and
            // leagueChange.
            uint prevLeague = ContentHelper.PvP.getPreviousLeague(myInfo.league, myInfo.leagueChange);

            prevGradeSprite.spriteName = ContentHelper.PvP.getGradeSpriteName((int)prevLeague);
            prevGradeLabel.text = ContentHelper.PvP.getGradeName((int)prevLeague);
            currGradeSprite.spriteName = ContentHelper.PvP.getGradeSpriteName((int)myInfo.league);
            currGradeLabel.text = ContentHelper.PvP.getGradeName((int)myInfo.league);

            // A positive change lowers the league number, which is a promotion.
            promotionRoot.SetActive(myInfo.leagueChange > 0);
            // A change of zero hides both markers.
            demotionRoot.SetActive(myInfo.leagueChange < 0);
        }

        public void gevClose()
        {
            // Closing destroys the whole popup object, so a later showing needs a new instance and
            // a new updateContents call.
            Destroy(gameObject);
        }
    }
}
