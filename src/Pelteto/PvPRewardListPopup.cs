using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The PvP reward table popup; it is made once and hidden on close, then shown again.
    /// </summary>
    public class PvPRewardListPopup : MonoBehaviour
    {
        public void gevClose()
        {
            gameObject.SetActive(false);
        }
    }
}
