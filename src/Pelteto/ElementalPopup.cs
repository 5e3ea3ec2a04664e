using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The element help popup; closing it raises eventClosePressed and removes it.
    /// </summary>
    public class ElementalPopup : MonoBehaviour
    {
        public event Action eventClosePressed;

        public void gevClose()
        {
            if (eventClosePressed != null)
            {
                eventClosePressed();
            }
            Destroy(gameObject);
        }
    }
}
