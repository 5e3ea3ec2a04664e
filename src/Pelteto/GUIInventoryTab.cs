using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIInventoryTab : MonoBehaviour
    {
        public UILabel[]    gradeLabels;
        public UILabel      filterLabel;
        public GameObject   filterPopup;
        public UIToggle[]   categoryTabs;
        public GameObject   controls;
        public UIScrollView scrollView;
        public UILabel[]    gradeCounts;
        public UILabel      filterCount;
        public GameObject[] newSymbol;
        public UIToggle     filterObject;
    }
}
