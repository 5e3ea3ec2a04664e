/*
 * Finds one player by name and offers to send them a friend request. gevSearchFriends checks the
 * typed name and calls reqSearchFriends. A successful reply goes to setRecommendFriend, which
 * keeps the result in searchedFriendInfo and shows it as the only item in the grid. That item's
 * propose event is wired to reqProposeFriend, which on success stores searchedFriendInfo in the
 * account's sent-request list, clears the grid and raises eventProposeFriend.
 */
using System;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    public class DialogFriendsSearch : MonoBehaviour
    {
        // events
        public event Action eventProposeFriend = delegate { };


        // ====================== GUI Linker========================
        // 검색 hierachy link
        [SerializeField]
        private GUIFriendsSearch guiLinker;
        

        // ====================== 수신데이터 ========================

        // 검색된 친구 정보
        private FriendAccountInfo searchedFriendInfo;
        

        private void resetFriendScroll()
        {
            this.guiLinker.gridController.removeAllItem();
        }
        
        private void setRecommendFriend(FriendAccountInfo info)
        {
            this.searchedFriendInfo = info;

            // Clearing first keeps the grid at a single entry: the latest search result.
            this.resetFriendScroll();
    
            GridController gridController = this.guiLinker.gridController;
            
            GameObject item = this.createItem(gridController);
            this.setFriendItemData(item);
        }

        private void getRecommendFriend(AccountId id)
        {
        }

        private GameObject createItem(GridController gridCtrl)
        {
            GameObject itemObject = gridCtrl.addItem(true);
            DialogFriendsItem item = itemObject.GetComponent<DialogFriendsItem>();
            // The item confirms with the user before raising its event, so reqProposeFriend runs
            // only after a Yes.
            item.eventProposeFriend += this.reqProposeFriend;

            return itemObject;
        }

        private void setFriendItemData(GameObject item)
        {
            DialogFriendsItem friendItem = item.GetComponent<DialogFriendsItem>();
            friendItem.setData(this.searchedFriendInfo);
        }
        
        public void OnEnable()
        {
            this.searchedFriendInfo = null;

            this.resetFriendScroll();

            this.guiLinker.inputName.value = string.Empty;
            // Each time the dialog opens, the search field is emptied and capped at 8 characters.
            this.guiLinker.inputName.characterLimit = 8;
        }

        private void reqSearchFriends(string targetName)
        {
            MonoSingleton<SessionManager>.instance.getFriendSearch(Account.instance.id, targetName, (requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    this.setRecommendFriend(value);
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            });
        }

        private void reqProposeFriend(AccountId id)
        {
            Account myAccount = Account.instance;

            MonoSingleton<SessionManager>.instance.requestFriend(Account.instance.id, id, (requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    // Records the stored search result rather than data from the reply, so
                    // searchedFriendInfo must still hold the proposed player when the response
                    // arrives.
                    myAccount.addFriendRequestListByMe(this.searchedFriendInfo);
                    
                    this.resetFriendScroll();
                    this.searchedFriendInfo = null;
                    
                    this.eventProposeFriend();
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            }
            );
        }

        #region GUI Events
        
        public void gevSearchFriends()
        {
            var searchName = this.guiLinker.inputName.value;

            // Names shorter than two characters are refused locally; for example 'a' is rejected
            // and 'ab' is sent.
            if (searchName.Length < 2)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_insert_limits"), null);
                return;
            }

            // Compare returns 0 only when both strings are equal under a culture-aware,
            // case-sensitive comparison; a match stops the user searching for their own nickname.
            int result = string.Compare(Account.instance.accountNick, searchName);

            if (result == 0)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_friends_warning_search_self"), null);
                return;
            }

            this.reqSearchFriends(searchName);
        }


        #endregion
    }
}
