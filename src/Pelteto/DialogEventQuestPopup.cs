/*
 * Popup listing the active common event quests, each with the player's personal progress, plus a
 * count of cleared quests. Opening it asks the quest manager for event quest data and rebuilds the
 * grid in the callback. Claiming a reward sends a request and, on success, reopens the popup, so
 * the data is fetched and the list rebuilt again. Textures that items report are cached by quest
 * code, so rebuilt items get them directly.
 */
using UnityEngine;
using System.Collections.Generic;
using Pelteto.Protocol;

namespace Pelteto
{
  public class DialogEventQuestPopup : MonoBehaviour
  {
    [SerializeField]
    GridController gridCtrlr;
    [SerializeField]
    UIScrollView scrollView;
    [SerializeField]
    GUIEvenQuest guiLinker;

    Dictionary<int, Texture> _textureList = new Dictionary<int, Texture>();

    /// <summary>
    /// Lets the depth object's close event hide the popup the same way the close button does.
    /// </summary>
    void Awake()
    {
      GUIDepthObject guiDepth = base.gameObject.GetComponent<GUIDepthObject>();
      guiDepth.closeEvent = () => { this.gevClose(); };
    }

    public void openEventQuestPopup()
    {
      Account account = Singleton<Account>.instance;
      account.questMgr.reqEventQuest(true, () => {
        updateContents();
      });
    }

    /// <summary>
    /// Inactive quests get no row but still count toward the total in the label.
    /// </summary>
    void updateContents()
    {
      EventQuestList reward = Singleton<Account>.instance.questMgr.eventQuest;
      
      int clearCount = 0;
      gridCtrlr.removeAllItem();
      for(int i = 0; i < reward.common_list.Count; ++i)
      {
        CommonEventQuestInfo info = reward.common_list[ i ];
        if(info.isActive == false) continue;

        EventQuestItem item = setQuestItem( info );

        if(updateQuestinfo( item )) clearCount++;
      }
      scrollView.ResetPosition();
      gridCtrlr.reposition();

      // Shows cleared quests over all common quests; five quests with one inactive and two cleared
      // display "2/5".
      guiLinker.count.text = string.Format( "{0}/{1}", clearCount, reward.common_list.Count );
    }
    
    EventQuestItem setQuestItem(CommonEventQuestInfo questinfo)
    {
      GameObject obj = gridCtrlr.addItem( false );

      EventQuestItem eventQuestItem = obj.GetComponent<EventQuestItem>();

      Texture texture = null;
      // Reuses a texture cached by an earlier rebuild; otherwise null is passed to init.
      if(_textureList.ContainsKey( questinfo.quest_code ))
      {
        texture = _textureList[ questinfo.quest_code ];
      }

      eventQuestItem.callback += this.saveTexture;
      eventQuestItem.rewardCallback += this.reqEventQuestReward;
      eventQuestItem.init(questinfo, texture);

      return eventQuestItem;
    }

    /// <summary>
    /// Finds the first personal entry with the item's quest code and updates the item from it.
    /// Returns true only when is_cleared is 1; with no match the item is left unchanged and the
    /// result is false.
    /// </summary>
    bool updateQuestinfo(EventQuestItem questitem)
    {
      EventQuestList reward = Singleton<Account>.instance.questMgr.eventQuest;

      for(int i = 0; i < reward.personal_list.Count; ++i)
      {
        EventQuestInfo info = reward.personal_list[ i ];
        if(info.quest_code == questitem.eventQuestCode)
        {
          questitem.updateInfo( info );
          if(info.is_cleared == 1) return true;

          break;
        }
      }

      return false;
    }
    
    /// <summary>
    /// Dictionary.Add throws if this quest code is already cached.
    /// </summary>
    void saveTexture(int questcode, Texture texture)
    {
      _textureList.Add( questcode, texture );
    }

    /// <summary>
    /// On success the popup reopens to refresh its list, the lobby rechecks event quests and a
    /// message is shown; failures go to requestErrorAction with the retry callback.
    /// </summary>
    void reqEventQuestReward(int questcode)
    {
      Account account = Singleton<Account>.instance;
      MonoSingleton<SessionManager>.instance.recvEventQuestReward(account.id, questcode, (RequestResultCode requestResultCode, PostRewardResult value, System.Action retryCallback) => {
        if (SessionManager.isOK(requestResultCode)) {
          openEventQuestPopup();
          DialogLobby.instance.checkEventQuest();
          MonoSingleton<CommonMessageBox>.instance.showOk( L10n.getText( "txt_ui_quest_desc_reward" ) );
        } else {
          MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
        }
      });
    }

    public void gevClose()
    {
      base.gameObject.SetActive( false );
    }
  }
}
