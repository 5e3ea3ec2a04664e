/*
 * Shows the quest-complete popup. initialize writes the completion text, fills a fixed set of
 * reward slots and plays a success sound. Confirming runs the caller's close callback, destroys
 * the popup and, for job quests whose matching unlock stage has been reached, opens the inventory
 * and then the job change menu.
 */
using System;
using System.Collections.Generic;
using Pelteto;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
	[Serializable]
	public class GUIQuestRewardPopup
	{
		public UILabel completeDesc;
		public DialogPostRewardItem[] rewardItems;
	}
	
	public class DialogQuestRewardPopup : MonoBehaviour
	{
		[SerializeField]
		private GUIQuestRewardPopup guiLinker;

		private DataCode.Value _questCode = DataCode.Value.Invalid;
		/// <summary>
		/// Supplied by initialize and invoked once when the player confirms.
		/// </summary>
		private Action colseCallback;

		private void Awake()
		{
			var depth = base.gameObject.GetComponent<GUIDepthObject>();
		    // Assigns an empty handler to the depth object's close event.
		    depth.closeEvent = () =>
		    {
		    };
		}
		
		public void initialize( DataCode.Value questCode, List<ItemInfo> rewardList, Action closeTimeCallback )
		{
		    _questCode = questCode; 
            colseCallback = closeTimeCallback;
            guiLinker.completeDesc.text = string.Format( L10n.getText( "txt_ui_quest_desc_complete_1" ), L10n.getDataCodeName( questCode ) );
		    
		    if (guiLinker.rewardItems == null)
		        return;
		    // Slots are filled in order from rewardList; rewards beyond the slot count are not
		    // shown and unused slots are hidden, so 2 rewards with 4 slots fills slots 0 and 1 and
		    // hides 2 and 3.
		    for (var i = 0; i < guiLinker.rewardItems.Length; i++)
		    {
		        if ( i >= rewardList.Count )
		        {
		            guiLinker.rewardItems[i].gameObject.SetActive(false);
		            continue;
		        }
		            
                guiLinker.rewardItems[i].gameObject.SetActive(true);
                // The item code is converted through int into DataCode.Value for the slot.
                guiLinker.rewardItems[i].setData( (DataCode.Value)(int)rewardList[i].itemCode, rewardList[i].itemCount );
		    }

            MonoSingleton<AudioManager>.instance.playEffectSound( "UI_Success_001" );
		}

	    // 퀘스트에 해당하는 직업이 해금 가능 상태인지 체크하고, 그 상황에서만 직업 모드로 넘어가는 처리
        private void checkAndOpenJobChangeMenu()
        {
            // 퀘스트 타입을 보고 우선 직업 가능 퀘스트인지 체크 -> 어떤 직업 퀘스트 완료인지 체크
            var questType = BaseDataTable<QuestTable, QuestTemplate, DataCode.Value>.instance.getQuestType( _questCode );
            if ( questType != QuestType.JobQuest1 && questType != QuestType.JobQuest2 &&
                 questType != QuestType.JobQuest3 )
                return;

            var account = Account.instance;
            var supportMgr = SupporterManager.instance;
            var avatar = account.activeAvatar;
            var jobLockState = avatar.getJobLockState();

            // Each job quest stage requires the avatar's matching unlock state; the first stage
            // also requires that the job change tutorial has been played.
            if ( questType == QuestType.JobQuest1 )
            {
                if ( !account.isPlayedTutorial( TutorialCategory.jobChange ) ||
                     jobLockState != JobUnlockState.ClearFirst )
                    return;
            }
            else if ( questType == QuestType.JobQuest2 )
            {
                if ( jobLockState != JobUnlockState.ClearSecond)
                    return;
            }
            else if ( questType == QuestType.JobQuest3 )
            {
                if ( jobLockState != JobUnlockState.ClearThird )
                    return;
            }

		    // The inventory opens on the active avatar and the normal party type before the job
		    // change menu is opened.
		    MonoSingleton< DialogMenuManager >.instance.openInventory( Account.instance.activeAvatar.dataCode, supportMgr.selectedNormalPartyType, InfoTabType.InfoTab );
			MonoSingleton< DialogMenuManager >.instance.openJobChange();
		}

		public void gevConfirm()
		{
		    if( colseCallback != null )
                colseCallback();

            // Unity destroys the object at the end of the frame, so the call below still runs on
            // this instance.
            GameObject.Destroy( this.gameObject );
            
            checkAndOpenJobChangeMenu();
		}
	}
}
