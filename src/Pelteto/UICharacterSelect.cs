/*
 * Runs the character selection screen. Start collects the slot components, sorts them by slotindex
 * and wires their clicks. It then reuses account data already loaded, or fetches it from the
 * session server and copies it into Account. Both paths end in refresh, which goes to character
 * creation when there is no avatar and otherwise fills the slots. The button handlers start the
 * active avatar and enter the lobby, delete it after confirmation, or go back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Character-selection screen: reads the account from the server once, shows its avatars in
    /// the slots, and from there selects, deletes, creates and starts an avatar.
    /// </summary>
    public class UICharacterSelect : MonoBehaviour
    {
        [SerializeField]
        private UILabel nickname;

        /// <summary>
        /// Starts as an empty array, never null, so loops over it do nothing before Start fills it.
        /// </summary>
        private CharSelectSlot[] _slots = new CharSelectSlot[0];

        void Start()
        {
            _slots = FindObjectsOfType<CharSelectSlot>();
            // FindObjectsOfType returns objects in no set order. Sorting by slotindex makes array
            // position follow slot order, and refresh and gevSlot both use that position as the
            // avatar index.
            Array.Sort(_slots, (lhs, rhs) => lhs.slotindex.CompareTo(rhs.slotindex));
            for (int i = 0; i < _slots.Length; i++)
            {
                // A local declared inside the loop is captured, so each click handler gets its own
                // slot rather than the last one.
                CharSelectSlot slot = _slots[i];
                UIEventListener.Get(slot.gameObject).onClick = (go) => gevSlot(slot);
            }

            // Once alreadyHasAccountInfo is set, later visits reuse the stored data without a
            // request.
            if (Account.instance.alreadyHasAccountInfo)
            {
                refresh();
                return;
            }

            Account account = Account.instance;
            string signature = Application.platform == RuntimePlatform.Android ? GameManager.getSignature() : string.Empty;
            MonoSingleton<SessionManager>.instance.getAccountInfo(account.id, CurrentBundleVersion.version, signature, (RequestResultCode requestResultCode, Pelteto.Protocol.AccountInfo result, Action retryCallback) =>
            {
                if (!SessionManager.isOK(requestResultCode))
                {
                    // On failure the retry callback goes to the session manager's error handling,
                    // and no account field is changed.
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    return;
                }

                account.accountNick = result.nickname;
                account.setGold(result.gold);
                account.setCash(result.cash);
                account.setSubCash(result.subCash);
                account._slotCount = result.slotCount;
                account.setPetSlotCount(result.petSlot);
                account.setTutorial(result.tutorial);
                // The record before the day's claim: a claim on a new day then marks the attendance book.
                if (result.attendance != null)
                    account.setLastAttendanceRecord(result.attendance);
                account.reset();
                for (int i = 0; i < result.avatars.Count; i++)
                {
                    account.addAvatar(new Avatar(result.avatars[i]));
                }
                // The server's choice is applied first so the created-avatar check below can
                // override it.
                account.selectAvatar((AvatarId)result.selectedAvatarId);
                // A newly created avatar is the one selected when the screen comes back.
                if (account.createdAvatarId != AvatarId.invalid)
                {
                    account.selectAvatar(account.createdAvatarId);
                    // Reset to invalid so only this load applies the override.
                    account.createdAvatarId = AvatarId.invalid;
                }
                account.alreadyHasAccountInfo = true;
                refresh();
            });
        }

        private void refresh()
        {
            Account account = Account.instance;
            // With no avatar at all the player goes straight to creating one.
            if (!account.hasAvatar)
            {
                account.curCharSelectState = charSelectState.none;
                MonoSingleton<SceneManager>.instance.ChangeScene(SceneType.CharacterCreate);
                return;
            }

            nickname.text = account.accountNick;
            // Slot i shows the i-th avatar of the sorted list, and slots past its end get null.
            // With 2 avatars and 4 slots, slots 0 and 1 get avatars and slots 2 and 3 get null.
            List<Avatar> avatars = account.sortAvatarsForSelect();
            for (int i = 0; i < _slots.Length; i++)
            {
                _slots[i].updateData(i < avatars.Count ? avatars[i] : null);
            }
            // activeAvatar is read here, so refresh expects a selected avatar whenever hasAvatar
            // is true.
            Debug.Log(string.Format("Character select: {0} avatars, {1} slots, {2} selected", avatars.Count, account._slotCount, account.activeAvatar.name));
        }

        /// <summary>
        /// A hero's slot selects it; an empty slot opens character creation, which buys the slot
        /// first when it is still locked.
        /// </summary>
        private void gevSlot(CharSelectSlot slot)
        {
            Account account = Account.instance;
            if (slot.slotState == charSelectState.CretedCharacter)
            {
                List<Avatar> avatars = account.avatars;
                // The slot's position in the sorted _slots array is used directly as an index into
                // account.avatars.
                int index = Array.IndexOf(_slots, slot);
                account.selectAvatar(avatars[index].id);
                refresh();
                return;
            }

            // Any other slot state is stored in curCharSelectState before the scene change, for
            // the creation scene to read.
            account.curCharSelectState = slot.slotState;
            MonoSingleton<SceneManager>.instance.ChangeScene(SceneType.CharacterCreate);
        }

        public void gevStart()
        {
            Account account = Account.instance;
            Avatar avatar = account.activeAvatar;
            // The lobby is entered only after the server accepts the selection and the avatar's
            // info is updated from the reply.
            MonoSingleton<SessionManager>.instance.selectAvatar(account.id, avatar.id, (RequestResultCode requestResultCode, Pelteto.Protocol.AvatarInfo result, Action retryCallback) =>
            {
                if (!SessionManager.isOK(requestResultCode))
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    return;
                }

                avatar.updateInfo(result);
                // The stages the avatar cleared and the world rewards it took, for the world map and expeditions.
                avatar.reqClearStateList();
                avatar.reqWorldClearRewardedList();
                MonoSingleton<SceneManager>.instance.ChangeScene(SceneType.Lobby, SceneSubType.None, null, true);
            });
        }

        public void gevDelete()
        {
            Account account = Account.instance;
            Avatar avatar = account.activeAvatar;
            string message = string.Format(L10n.getText("txt_msg_delete_avatar"), avatar.name);
            MonoSingleton<CommonMessageBox>.instance.showYesNo(message, (MessageBoxAction action) =>
            {
                if (action != MessageBoxAction.Yes)
                {
                    return;
                }

                MonoSingleton<SessionManager>.instance.deleteAvatar(account.id, avatar.id, (RequestResultCode requestResultCode, Action retryCallback) =>
                {
                    if (!SessionManager.isOK(requestResultCode))
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                        return;
                    }

                    // The local avatar is removed only after the server confirms. refresh then
                    // redraws the slots or, when none remain, goes to character creation.
                    account.deleteAvatar(avatar.id);
                    refresh();
                });
            });
        }

        public void gevBack()
        {
            GetComponent<CharacterSelectSceneController>().Back();
        }
    }
}
