using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIPvPRankPage : MonoBehaviour
    {
        public GameObject     rankRoot;
        public Vector3        rankRootOffset;
        public GameObject     leagueUpRoot;
        public UISprite       leagueUpIcon;
        public UILabel        leagueUpLabel;
        public UILabel        rankLabel;
        public UILabel        leagueLabel;
        public UISprite       leagueIcon;
        public UILabel        leagueStadiumLabel;
        public GridController gridRankList;
        public UIScrollView   scrollView;
    }
}
