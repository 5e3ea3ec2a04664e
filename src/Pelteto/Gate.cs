using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A gate on a waypoint: closed it blocks the way; its effect shows where to go.
    /// </summary>
    public class Gate : MonoBehaviour
    {
        public GameObject blocker;
        public GameObject effect;

        public bool isOpened { get; private set; }

        public void enableEffect(bool on)
        {
            if (effect != null)
            {
                effect.SetActive(on);
            }
        }

        /// <summary>
        /// Opens whatever the stage's state is (tutorial steps use it).
        /// </summary>
        public void openForce()
        {
            isOpened = true;
            if (blocker != null)
            {
                blocker.SetActive(false);
            }
        }
    }
}
