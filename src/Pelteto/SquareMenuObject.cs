/*
 * Connects a lobby menu object to the local player. setPlayer points the area trigger at the
 * player's transform and spawns a head icon under the HUD root. The trigger's enter event opens
 * the menu only while the object is armed. Arming is set from outside through
 * enableTriggerCollider and dropped by enterMenu, so each arming opens the dialog menu at most
 * once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A lobby object that opens a menu (shop, battle, ...) when the local player walks up to it
    /// after choosing it.
    /// </summary>
    public class SquareMenuObject : MonoBehaviour
    {
        [SerializeField] private SceneSubType menuType;
        [SerializeField] private AreaTrigger areaTrigger;
        [SerializeField] private GameObject headMessagePrefab;
        [SerializeField] private string iconName;

        /// <summary>
        /// Armed flag. It stays false until enableTriggerCollider(true) and is cleared again
        /// whenever the menu opens.
        /// </summary>
        private bool _isTriggerEnabled;

        public bool isStayIn { get { return areaTrigger.isInside; } }

        public void setPlayer(Transform player)
        {
            areaTrigger.setTarget(player);
            // Removing the handler before adding it keeps a single subscription when setPlayer
            // runs more than once.
            areaTrigger.eventTriggered -= onTriggered;
            areaTrigger.eventTriggered += onTriggered;

            GameObject headObject = Unity.instantiate(headMessagePrefab, MonoSingleton<SquareManager>.instance.hudRoot.transform);
            SquareMenuHeadMessageHelper headMessage = headObject.GetComponent<SquareMenuHeadMessageHelper>();
            headMessage.setMenuObject(this);
            headMessage.setTarget(transform);
            headMessage.setSprite(iconName);
        }

        public void enableTriggerCollider(bool on)
        {
            _isTriggerEnabled = on;
        }

        public void enterMenu()
        {
            _isTriggerEnabled = false;
            MonoSingleton<DialogMenuManager>.instance.openDialogMenuInGameScene(menuType);
        }

        void onTriggered(bool inside)
        {
            if (inside && _isTriggerEnabled)
            {
                enterMenu();
            }
        }
    }
}
