using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIResultBtns : MonoBehaviour
    {
        public GameObject lobbyBtn;
        public GameObject mapBtn;
        public GameObject retryBtn;
        public GameObject nextBtn;
        public GameObject hiddenStageBtn;
        public GameObject exitBtn;
    }
}
