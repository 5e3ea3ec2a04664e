/*
 * Polls WaveManager every frame and raises eventWaveLaunched the first time the current wave's
 * name equals waveName. _launched then stops all further checks, so the event fires at most once
 * per component.
 */
using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Fires once when the named wave becomes WaveManager's current wave.
    /// </summary>
    public class TutorialWaveTrigger : MonoBehaviour
    {
        [SerializeField] string waveName;

        public event Action eventWaveLaunched;

        bool _launched;

        void Update()
        {
            // Nothing is checked while no WaveManager exists, so the trigger simply waits until
            // one appears.
            if (_launched || !WaveManager.hasInstance())
            {
                return;
            }

            var wave = WaveManager.instance.currentWave;
            if (null == wave || wave.name != waveName)
            {
                return;
            }

            _launched = true;
            if (null != eventWaveLaunched)
            {
                eventWaveLaunched();
            }
        }
    }
}
