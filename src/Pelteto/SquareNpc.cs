/*
 * Opens an NPC's quest popup when the local player reaches it after touching it. setPlayer aims
 * the area trigger at the player and spawns a head icon whose action is goToNpc. goToNpc disarms
 * every NPC through SquareManager and arms this one. It then fires at once if the player already
 * stands inside, or asks SquareManager to move the player here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A lobby NPC. Touching it (or its head icon) arms its trigger; the local player reaching it
    /// while armed opens the NPC's quest popup.
    /// </summary>
    public class SquareNpc : MonoBehaviour
    {
        [SerializeField] private SquareEventType eventType;
        [SerializeField] private AreaTrigger areaTrigger;
        [SerializeField] private GameObject headMessagePrefab;

        private bool _isTriggerEnabled;

        public void setPlayer(Transform player)
        {
            areaTrigger.setTarget(player);
            areaTrigger.eventTriggered -= onTriggered;
            areaTrigger.eventTriggered += onTriggered;

            GameObject headObject = Unity.instantiate(headMessagePrefab, MonoSingleton<SquareManager>.instance.hudRoot.transform);
            SquareNpcHeadMessageHelperAlwaysPop headMessage = headObject.GetComponent<SquareNpcHeadMessageHelperAlwaysPop>();
            headMessage.setTarget(transform, eventType);
            headMessage.setEventAction(goToNpc);
            headMessage.showIcon(true);
        }

        void goToNpc()
        {
            // Disarming all NPCs first means only the NPC touched last reacts when the player
            // arrives.
            MonoSingleton<SquareManager>.instance.resetAllSquareNpcCollider();
            enableTriggerCollider(true);
            // The trigger reports entering, so a player who is already inside would never get a
            // new event; calling onTriggered directly covers that case.
            if (areaTrigger.isInside)
            {
                onTriggered(true);
                return;
            }
            MonoSingleton<SquareManager>.instance.tryToGoToSquareNpc(this);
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
            // The flag is cleared before the popup opens, so a later entry does not reopen it
            // until the NPC is touched again.
            _isTriggerEnabled = false;
            MonoSingleton<DialogMenuManager>.instance.openQuestPopup(eventType);
        }
    }
}
