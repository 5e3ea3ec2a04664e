using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Marks the point the local player was sent to by a touch.
    /// </summary>
    public class DestinationMarker : MonoSingleton<DestinationMarker>
    {
        public bool isShown { get; private set; }

        public void showMark(Vector3 position)
        {
            transform.position = position;
            isShown = true;
            gameObject.SetActive(true);
        }

        public void hideMark()
        {
            isShown = false;
            gameObject.SetActive(false);
        }
    }
}
