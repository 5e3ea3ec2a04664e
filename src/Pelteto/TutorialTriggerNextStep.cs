using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A trigger volume in the tutorial stage: the first time the local player walks in, the next
    /// step is asked for.
    /// </summary>
    public class TutorialTriggerNextStep : MonoBehaviour
    {
        public event Action eventPlayerEntered;

        bool _entered;

        void OnTriggerEnter(Collider collider)
        {
            if (_entered || !PlayManager.hasInstance())
            {
                return;
            }

            var player = collider.GetComponent<Player>();
            if (null == player || player != PlayManager.instance.localPlayer)
            {
                return;
            }

            _entered = true;
            if (null != eventPlayerEntered)
            {
                eventPlayerEntered();
            }
        }
    }
}
