using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A difficulty button of the stage info; a locked difficulty shows its lock and cannot be
    /// pressed.
    /// </summary>
    public class StageDifficultyButton : MonoBehaviour
    {
        public UIButton button;
        public GameObject lockMark;

        public void enable(bool isEnabled)
        {
            button.isEnabled = isEnabled;
            lockMark.SetActive(!isEnabled);
        }
    }
}
