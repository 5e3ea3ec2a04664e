using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Fires once when every monster of the waves up to groupIndex is dead, after that group was
    /// launched.
    /// </summary>
    public class TutorialTriggerByMonsterPopulation : MonoBehaviour
    {
        [SerializeField] int groupIndex;

        public event Action eventMonsterEliminated;

        bool _eliminated;

        void Update()
        {
            if (_eliminated || !WaveManager.hasInstance())
            {
                return;
            }

            var manager = WaveManager.instance;
            if (null == manager.currentWave || manager.currentWave.groupIndex < groupIndex
                || !manager.isAllKilled(groupIndex))
            {
                return;
            }

            _eliminated = true;
            if (null != eventMonsterEliminated)
            {
                eventMonsterEliminated();
            }
        }
    }
}
