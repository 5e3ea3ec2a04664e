using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The HUD objects one tutorial GUI step turns on.
    /// </summary>
    public class TutorialStepGUI : MonoBehaviour
    {
        public GameObject[] stepObjects;
    }
}
