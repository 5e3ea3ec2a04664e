/*
 * Drives one campfire slot of the lobby square. initialize must run first: it aims the area
 * trigger at the local player, builds the head message under the HUD and starts the slot unlit.
 * Once enableTriggerCollider(true) arms it, entering the slot either opens the payment box and
 * then asks the server to make a fire, or asks the server for the burning fire's buff. makeFire
 * and extinguishFire set the visible effect and the head message, and Update puts a fire out when
 * server time reaches its end.
 */
using System;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One campfire slot of the lobby. Reaching it unlit offers to make a fire; reaching it lit
    /// receives the fire's buff. A fire goes out at its end time.
    /// </summary>
    public class SquareBonfire : MonoBehaviour
    {
        [SerializeField] private GameObject fireEffect;
        [SerializeField] private GameObject bigFireEffect;

        /// <summary>
        /// Sent as the slot byte in both server requests.
        /// </summary>
        private byte _slot;
        private AreaTrigger _areaTrigger;
        private SquareBonfireHeadMessageHelper _headMessage;
        /// <summary>
        /// Non-null means a fire is burning; Update and onTriggered both branch on it.
        /// </summary>
        private CampfireInfo _info;
        /// <summary>
        /// A one-shot arm that is cleared on the first entry, so one touch sends at most one
        /// request until the slot is armed again.
        /// </summary>
        private bool _isTriggerEnabled;

        public void initialize(byte slot, AreaTrigger areaTrigger, GameObject headMessagePrefab)
        {
            _slot = slot;
            _areaTrigger = areaTrigger;
            SquareManager squareManager = MonoSingleton<SquareManager>.instance;
            // With no local player yet, the trigger gets no target.
            if (squareManager.localPlayer != null)
            {
                _areaTrigger.setTarget(squareManager.localPlayer.cachedTransform);
            }
            _areaTrigger.eventTriggered += onTriggered;

            GameObject headObject = Unity.instantiate(headMessagePrefab, squareManager.hudRoot.transform);
            _headMessage = headObject.GetComponent<SquareBonfireHeadMessageHelper>();
            _headMessage.setBonfire(this);
            _headMessage.setTarget(transform);
            // Starts unlit, with the make-fire button shown.
            extinguishFire(false);
        }

        public void makeFire(CampfireInfo info)
        {
            _info = info;
            // A size of 2 or more picks the big effect; a size of 1 shows the normal fire.
            bool big = info.size > 1;
            fireEffect.SetActive(!big);
            bigFireEffect.SetActive(big);
            _headMessage.showHostName(info.nickname, big);
        }

        /// <summary>
        /// deactivate hides the slot entirely; otherwise the slot shows its make-fire button.
        /// </summary>
        public void extinguishFire(bool deactivate)
        {
            _info = null;
            fireEffect.SetActive(false);
            bigFireEffect.SetActive(false);
            if (deactivate)
            {
                _headMessage.hideBtn();
            }
            else
            {
                _headMessage.showBtn();
            }
        }

        public void enableTriggerCollider(bool on)
        {
            _isTriggerEnabled = on;
        }

        void Update()
        {
            // Checked every frame against server UTC time; extinguishFire clears _info, so this
            // fires once per fire.
            if (_info != null && TimeManager.serverTimeUTC >= _info.endTimeUTC)
            {
                extinguishFire(false);
            }
        }

        void onTriggered(bool inside)
        {
            if (!inside || !_isTriggerEnabled)
            {
                return;
            }
            // Disarmed before any request or dialog, so further entries do nothing until something
            // re-enables the trigger.
            _isTriggerEnabled = false;
            if (_info != null)
            {
                reqCampfireBuff();
            }
            else
            {
                MonoSingleton<CommonPayBox>.instance.purchaseCampfire((PaymentMessageBoxAction action) =>
                {
                    // Only the first payment choice leads to the request; any other action leaves
                    // the slot unlit.
                    if (action == PaymentMessageBoxAction.UsePaymentType1)
                    {
                        reqMakeCampfire();
                    }
                }, null);
            }
        }

        void reqMakeCampfire()
        {
            Account account = Account.instance;
            uint channel = (uint)MonoSingleton<ChatManager>.instance.currentChannelId;
            MonoSingleton<SessionManager>.instance.makeCampfire(account.id, channel, _slot, (RequestResultCode requestResultCode, CampfireInfo value, Action retryCallback) =>
            {
                // On failure the session manager handles the error with a retry callback, and the
                // slot is left as it was.
                if (!SessionManager.isOK(requestResultCode))
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    return;
                }
                makeFire(value);
                // Tells the chat channel about the new fire and whether it is big.
                MonoSingleton<ChatManager>.instance.sendCampfireMessage(_slot, value.size > 1);
            });
        }

        void reqCampfireBuff()
        {
            Account account = Account.instance;
            uint channel = (uint)MonoSingleton<ChatManager>.instance.currentChannelId;
            MonoSingleton<SessionManager>.instance.getCampfireBuff(account.id, account.activeAvatar.id, channel, _slot, (RequestResultCode requestResultCode, RecvCampfireBuff value, Action retryCallback) =>
            {
                if (!SessionManager.isOK(requestResultCode))
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    return;
                }
                // The buff list is refreshed only when the answer is valid and the lobby buff icon
                // list exists.
                if (value.isValid && MonoSingleton<BuffIconListInLobby>.hasInstance())
                {
                    MonoSingleton<BuffIconListInLobby>.instance.reqBuffList();
                }
            });
        }
    }
}
