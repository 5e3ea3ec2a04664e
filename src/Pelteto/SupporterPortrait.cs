using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A supporter's face on the total war HUD.
    /// </summary>
    public class SupporterPortrait : MonoBehaviour
    {
        public void setActive(bool on)
        {
            gameObject.SetActive(on);
        }
    }
}
