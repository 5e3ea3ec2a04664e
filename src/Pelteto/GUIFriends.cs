/*
 * Holds references to the screen's popup, grids, scroll views, tab toggles, new flags and count
 * labels, all linked in the prefab; it has no behaviour of its own, so everything here is set in
 * the inspector and read by the code that fills the screen.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIFriends : MonoBehaviour
    {
        public GameObject       searchPopup;
        public GridController[] gridControllers;
        public GridController[] subGridControllers;
        public UIScrollView[]   scrollViews;
        public UIScrollView[]   subScrollViews;
        public GridController   gridRecommend;
        public UIToggle[]       tabs;
        public UIToggle[]       subTabs;
        public GameObject[]     tabNewFlags;
        public GameObject[]     subTabNewFlag;
        public GameObject[]     tabObjectRoots;
        public UIScrollView     scrollViewRecommend;
        public UILabel          friendsCount;
        public UILabel          requestedFriendsCount;
    }
}
