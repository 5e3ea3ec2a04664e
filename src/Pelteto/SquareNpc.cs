using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A lobby NPC. Touching it arms its trigger; the local player reaching it while armed opens
    /// the NPC's quest popup.
    /// </summary>
    public class SquareNpc : MonoBehaviour
    {
        [SerializeField] private SquareEventType eventType;
        [SerializeField] private AreaTrigger areaTrigger;

        private bool _isTriggerEnabled;

        public void setPlayer(Transform player)
        {
            areaTrigger.setTarget(player);
            areaTrigger.eventTriggered -= onTriggered;
            areaTrigger.eventTriggered += onTriggered;
        }

        public void enableTriggerCollider(bool on)
        {
            _isTriggerEnabled = on;
        }

        void onTriggered(bool inside)
        {
            if (!inside || !_isTriggerEnabled)
            {
                return;
            }
            _isTriggerEnabled = false;
            MonoSingleton<DialogMenuManager>.instance.openQuestPopup(eventType);
        }
    }
}
