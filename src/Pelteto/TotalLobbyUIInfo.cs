using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class TotalLobbyUIInfo : MonoBehaviour
    {
        public UILabel accountName;
        public UILabel adventureCoin;
        public UILabel totalWarTicketCount;
        public UILabel totalWarRefreshCount;
        public UILabel totalWarChargeCount;
    }
}
