/*
 * Shows the reward dialog after an expedition finishes and lets the player close it, open a
 * tooltip for the reward item, or send the same character on the same expedition again. show() has
 * to run first: it stores the ExpeditionClearInfo in _expeditionInfo, resets and refills the _info
 * struct, works out the displayed experience (the template's clear_exp plus any bonus from
 * expedition passives), animates the character's exp bar and plays the open effect. The reentry,
 * tooltip and close handlers later read _expeditionInfo, _rewardItem and _info. Confirming a
 * reentry or closing raises eventUpdateExpedition so listeners can refresh their expedition state.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using Pelteto;
using Pelteto.Protocol;

namespace Pelteto
{
  public class DialogExpeditionReward : MonoBehaviour
  {
    public GUIExpeditionReward guiLinker;
    public GUIExpeditionAvatarInfo avatarInfo;

    [SerializeField]
    private ExpeditionReentryPopup reentryPopup;

    /// <summary>
    /// Holds the values show() gathers for display; init() resets most fields on each show, but
    /// level, rarity and isSupporter are only ever overwritten.
    /// </summary>
    private RewardInfo _info;

    // for click itemOrSoulGem
    private InventoryItem _rewardItem;
    private ItemTooltip _rewardItemTooltip;
    /// <summary>
    /// Filled through the ref parameter of GUIObject.activate, which also returns the tooltip
    /// component stored above.
    /// </summary>
    private GameObject _tooltipObj;

    private AvatarCard _avatarCard;
    private GameObject _avatarCardObject;

    private ExpeditionClearInfo _expeditionInfo;

    /// <summary>
    /// Starts with an empty delegate, so gevConfirm and gevClose can raise it without a null check.
    /// </summary>
    public event System.Action eventUpdateExpedition = delegate {};

    /// <summary>
    /// count, exp and gold are stored as already formatted strings; gevClose parses count back into
    /// a number.
    /// </summary>
    public struct RewardInfo
    {
      public DataCode.Value itemCode;
      public bool isEventReward;
      public bool isSupporter;
      public int level;
      public string title;
      public string itemGrade;
      public string itemIcon;
      public string count;
      public string exp;
      public string gold;    
      public byte rarity;
    }

    void Awake()
    {
      GUIDepthObject exitButton = gameObject.GetComponent< GUIDepthObject >();
      // Replaces the depth object's close handler with a no-op, so that component's own close does
      // nothing and closing goes through gevClose.
      exitButton.closeEvent = delegate {};
      
      if(reentryPopup != null)
      {
        // Wires the reentry popup's click to reqReentryExpedition, which is what actually sends
        // the restart request.
        reentryPopup.eventClicked = reqReentryExpedition;
      }
    }

    void OnDisable()
    {
      // Runs whenever the dialog is hidden, including when gevShowTooltip deactivates it to show
      // the tooltip.
      guiLinker.brightFx.gameObject.SetActive(false);
    }

    public void show(ExpeditionClearInfo info)
    {
      _expeditionInfo = info;

      // A supporter (Npc) reward has no inventory item, so the item button is hidden and
      // _rewardItem is not looked up.
      if(DataCode.getCodeType(info.item.itemDataCode) == CodeType.Value.Npc)
      {
        guiLinker.itemButton.SetActive(false);
      }
      else
      {
        _rewardItem = Account.instance.inventory.getItemByItemId(info.item.itemId);
        guiLinker.itemButton.SetActive(true);
      }
            
      gameObject.SetActive(true);

      // init() must run before the _info fields below are filled, since it clears them.
      init();

      _info.title = L10n.getText("txt_ui_expedition_success_reward");

      ExpeditionTemplate temp = ExpeditionTable.instance.getTemplate(info.expeditionDataCode);
      Schemas.expedition_t schemaTemp = temp.entry;

      // Example: clear_exp 200 and a completeExpRate of 0.1 give 200 + Stats.toInteger(20). The
      // bonus is added only when a passive gives a positive rate.
      long caculatedExp = schemaTemp.clear_exp;

      // An avatarId of 0 means a supporter ran the expedition and is found by npcDataCode;
      // otherwise an avatar is found by id. If the lookup fails, no card or exp bar is set and the
      // base exp is shown.
      if(info.avatarId == 0)
      {
        Supporter supporter = Account.instance.getSupporter(info.npcDataCode);

        if(supporter != null)
        {
          ExpeditionEffectStats expeditionEffectStats = analyzeExpeditionEffectStats(supporter);
          if(expeditionEffectStats.completeExpRate > 0f)
          {
            caculatedExp += Stats.toInteger(caculatedExp * expeditionEffectStats.completeExpRate);
          }
          
          // The server's exp is applied before the bar is initialized and animated; the
          // coroutine's callback refreshes the card with the updated character.
          supporter.setExp(info.exp);

          setAvatarCard(supporter);
          avatarInfo.avatarExpProgressBar.initialize(supporter, true);
          StartCoroutine(avatarInfo.avatarExpProgressBar.gainExpProgressBar(supporter, ()=> 
                         { _avatarCard.setAvatarCard(supporter, false, PartyType.None, true); }));
          avatarInfo.avatarName.text = supporter.name;
        }
      }
      else
      {
        Avatar avatar = Account.instance.findAvatarFromID(info.avatarId);
        if(avatar != null)
        {
          ExpeditionEffectStats expeditionEffectStats = analyzeExpeditionEffectStats(avatar);
          if(expeditionEffectStats.completeExpRate > 0f)
          {
            caculatedExp += Stats.toInteger(caculatedExp * expeditionEffectStats.completeExpRate);
          }

          avatar.setExp(info.exp);

          setAvatarCard(avatar);
          avatarInfo.avatarExpProgressBar.initialize(avatar, true);
          StartCoroutine(avatarInfo.avatarExpProgressBar.gainExpProgressBar(avatar, ()=> 
                         { _avatarCard.setAvatarCard(avatar, false, PartyType.None, true); }));
          avatarInfo.avatarName.text = avatar.name;
        }
      }

      _info.gold = L10n.toIntString(info.gold);
      _info.exp = L10n.toIntString(caculatedExp);

      // Gold is only pushed to the content manager if one exists.
      if(ContentManager.hasInstance())
      {
        ContentManager.instance.pushGameConfig(ConsumableItemType.Value.Gold, info.gold);
      }

      _info.itemCode = info.itemDataCode;
      _info.count = info.item.itemCount.ToString(); 

      _info.level = info.item.level;
      _info.rarity = info.item.getRarity();
      
      // setItem depends on _info.itemCode and _rewardItem, which are set above.
      setItem();

      updateContents();

      openEffect();
    }

    /// <summary>
    /// Builds a fresh stats object and adds the buff effects of the passive skills in slots 10 to
    /// 14, treating them as rates. Passives in other slots and empty slots are skipped, so with
    /// none equipped the object is returned as constructed.
    /// </summary>
    private ExpeditionEffectStats analyzeExpeditionEffectStats(AvatarBase avatarBase)
    {
      ExpeditionEffectStats expeditionEffectStats = new ExpeditionEffectStats();
      Skill[] passiveSkills = avatarBase.passiveSkills;
      for(int index = 0; index < passiveSkills.Length; index++)
      {
        Skill passive = passiveSkills[index];
        // index에 10~14인 패시브 스킬 슬롯에만 탐험 스킬 장비 가능
        if(!(10 <= index && index < 15)) continue;
        if(passive == null) continue;

        bool isRate = true;
        BuffTemplate buffTemplate = passive.passiveSkillTemplate.buffTemplate;
        EffectScriptManager.instance.analyzeBuffEffects(expeditionEffectStats, buffTemplate, passive.level, isRate, null);
      }

      return expeditionEffectStats;
    }

    private void openEffect()
    {
      guiLinker.scaleFx.enabled = true;
      guiLinker.scaleFx.ResetToBeginning();
      guiLinker.scaleFx.PlayForward();

      // Stopping the sound before playing it makes a reopened dialog restart it.
      AudioManager.instance.stopEffectSound("UI_Benefit_001");
      AudioManager.instance.playEffectSound("UI_Benefit_001");
    }

    private void setAvatarCard(AvatarBase avatarBase)
    {
      _avatarCard = GUIObject.activate<AvatarCard>(ref _avatarCardObject, "AvatarCardMini", avatarInfo.avatarCardTransform);
      _avatarCard.setAvatarCard(avatarBase, false, PartyType.None, true);
    }
    
    /// <summary>
    /// Returns early for an invalid code, which leaves isSupporter unchanged. Equipment and
    /// consumables show the inventory item, while Npc and PrefixItem rewards show the data code;
    /// other types show no item info but still set isSupporter.
    /// </summary>
    private void setItem()
    {
      if(!DataCode.isValid(_info.itemCode))
      {
        return;
      }

     CodeType.Value type = DataCode.getCodeType(_info.itemCode);

     switch(type)
      {
        case CodeType.Value.Equipment:
        case CodeType.Value.ConsumableItem:
          guiLinker.setItemInfo(_rewardItem);
          break;

        case CodeType.Value.Npc:
        case CodeType.Value.PrefixItem:
          guiLinker.setItemInfo(_info.itemCode);
          break;
      }

      _info.isSupporter = (type == CodeType.Value.Npc);
    }
           
    private void init()
    {
      _info.itemCode = DataCode.Value.Invalid;
      _info.isEventReward = false;

      _info.title = string.Empty;
      _info.count = string.Empty;
      _info.itemGrade = "empty";
      _info.itemIcon = "empty";
      _info.exp = string.Empty;
      _info.gold = string.Empty;
    }

    private void updateContents()
    {
      guiLinker.title.text = _info.title;
      // Turning the label off and on again re-runs its disable and enable handling after the text
      // changes.
      guiLinker.title.enabled = false;
      guiLinker.title.enabled = true;
      
      guiLinker.exp.text = L10n.toIntString(_info.exp);
      guiLinker.gold.text = L10n.toIntString(_info.gold);
    }

    /// <summary>
    /// Called when the tooltip closes; the item may no longer be in the inventory, so the button
    /// stays visible only if it still is.
    /// </summary>
    private void hideRewardItemWhenCloseTooltip()
    {
      if(_rewardItem != null)
      {
        bool hasItem = Account.instance.inventory.hasItem(_rewardItem.itemId);
        guiLinker.itemButton.SetActive(hasItem);
      }
      else
      {
        guiLinker.itemButton.SetActive(false);
      }
    }

    /// <summary>
    /// Marks the character as on an expedition and hands the expedition template and character to
    /// NotificationService before it schedules a local notification keyed by the new expedition's
    /// key.
    /// </summary>
    private void setNotification(ExpeditionStartInfo value, AvatarBase avatarBase)
    {
      avatarBase.setState(AvatarState.Value.Expedition);
      ExpeditionTemplate temp = ExpeditionTable.instance.getTemplate(_expeditionInfo.expeditionDataCode);
      NotificationService.instance.setExpeditionTemplate(temp);

      NotificationService.instance.setAvatarBase(avatarBase);
      NotificationService.instance.scheduleLocalNotification(NotificationType.Expansion, value.expedition.expeditionKey.ToString());
    }

    /// <summary>
    /// Runs when the reentry popup is clicked. It restarts the same expedition with the same
    /// supporter or avatar; success schedules the notification and closes through gevConfirm,
    /// failure goes to the session manager's error handling with its retry callback.
    /// </summary>
    private void reqReentryExpedition()
    {
      Account account = Account.instance;

      if(_expeditionInfo.avatarId == 0)
      {
        // select supporter
        Supporter supporter = account.getSupporter(_expeditionInfo.npcDataCode);

        SessionManager.instance.startExpeditionSupporter(account.id, _expeditionInfo.expeditionDataCode, supporter.dataCode, string.Empty, 
                                                         (RequestResultCode requestResultCode, ExpeditionStartInfo value, System.Action retryCallback) =>
        {
          if(SessionManager.isOK(requestResultCode))
          {                     
            setNotification(value, supporter);
            gevConfirm();
          }
          else
          {
            SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
          }
        });
      }
      else
      {
        // select avatar
        Avatar avatar = account.findAvatarFromID(_expeditionInfo.avatarId);
        SessionManager.instance.startExpeditionAvatar(account.id, _expeditionInfo.expeditionDataCode, avatar.id, string.Empty, 
                                                      (RequestResultCode requestResultCode, ExpeditionStartInfo value, System.Action retryCallback) =>
        {
          if(SessionManager.isOK(requestResultCode))
          {
            setNotification(value, avatar);
            gevConfirm();
          }
          else
          {
            SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
          }
        });
      }
    }

    /// <summary>
    /// Hides the dialog, then raises eventUpdateExpedition.
    /// </summary>
    public void gevConfirm()
    {
      gameObject.SetActive(false);
      eventUpdateExpedition();
    }

    /// <summary>
    /// Fills the reentry popup with the character and expedition code; if the character lookup
    /// returns null, the popup is left as it was.
    /// </summary>
    public void gevReentryExpedition()
    {
      Account account = Account.instance;

      if(_expeditionInfo.avatarId == 0)
      {
        Supporter supporter = account.getSupporter(_expeditionInfo.npcDataCode);
        if(supporter != null)
        {
          reentryPopup.setInfo( supporter, _expeditionInfo.expeditionDataCode );
        }
      }
      else
      {
        Avatar avatar = account.findAvatarFromID(_expeditionInfo.avatarId);
        if(avatar != null)
        {
          reentryPopup.setInfo( avatar, _expeditionInfo.expeditionDataCode );
        }
      }
    }

    public void gevShowTooltip()
    {
      avatarInfo.levelUpEffect.SetActive(false);
      // Supporter rewards have no inventory item, so no tooltip opens.
      if(_rewardItem == null)
      {
        return;
      }
      
      // The tooltip is parented to this dialog's parent so it stays visible after this dialog
      // deactivates itself below; it is then centred on x and z and keeps its y.
      _rewardItemTooltip = GUIObject.activate<ItemTooltip>(ref _tooltipObj, "ItemToolTip", this.transform.parent);
      _tooltipObj.transform.localPosition = new Vector3(0f, _tooltipObj.transform.localPosition.y, 0f);
      _rewardItemTooltip.display(_rewardItem, (BaseCharacter)GameManager.instance.getLocalPlayer(), GameManager.instance.getLocalPlayer().avatar, TooltipSource.ClearResult);
      // When the tooltip closes, the dialog comes back and the item button is shown again only if
      // the item is still owned.
      _rewardItemTooltip.doSomethingWhenTooltipClose(() =>
      {
        gameObject.SetActive(true);
        hideRewardItemWhenCloseTooltip();
      });
      _rewardItemTooltip.setResultMenuDim();

      this.gameObject.SetActive(false);
    }
    
    public void gevClose()
    {
      // The event is raised before the consumable count is pushed and before the dialog hides.
      eventUpdateExpedition();

      if(DataCode.getCodeType(_info.itemCode) == CodeType.Value.ConsumableItem)
      {
        ConsumableItemType.Value consumableItemType = ConsumableItemCode.getType(_info.itemCode);
        // count was set from itemCount.ToString() in show, so it parses back to the reward count.
        ContentManager.instance.pushGameConfig(consumableItemType, uint.Parse(_info.count));
      }
      
      this.gameObject.SetActive(false);
    }
  }
}
