/*
 * Drives the fishing screen UI: the bait counter, a progress bar that runs down until the fish
 * comes up, per-fish amount labels, catch messages and an auto-buy-bait toggle saved in
 * PlayerPrefs. FishingController calls startFishing, setFish and endFishing, and it also closes
 * the dialog after the user confirms the exit prompt. The progress coroutine reads _startTime and
 * _fishUpTime, which startFishing sets, and stops itself once server time reaches the fish-up
 * time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Pelteto;
using Pelteto.Protocol;
using System;

namespace Pelteto
{
  /// <summary>
  /// fishcode is compared with Fish.type and cast to PaymentMethod to look up the fish's data code.
  /// </summary>
  [Serializable]
  public class GUIFishAmount
  {
    public int fishcode;
    public UILabel amount;
    public UILabel name;
  }

  public class DialogFishing : DialogBase
  {
    private const string AUTOFISHINGKEY = "AUTOFISHINGKEY";
    [SerializeField] private GUIDialogFishing guiLinker;

    private DateTime _fishUpTime; 
    private DateTime _chanceTime;
    private DateTime _startTime;

    private Coroutine _uiUpdateCoroutune;
    
    private int _currentCount;
    
    public bool successChance;

    /// <summary>
    /// True while server time is still before the fish-up time set by startFishing.
    /// </summary>
    private bool isFishing
    {
      get
      {
        return _fishUpTime > TimeManager.serverTime;
      }
    }

    public bool isAutoByeBalt
    {
      get
      {
        return guiLinker.autoToggle.value;
      }
    }

    public override void onActivateDialogMenu()
    {
      base.onActivateDialogMenu();
      init(L10n.getText("txt_ui_fishing"), this.gameObject);
      base.uiUpdate();
      setAutoFishing();
      setFishName();
      updateFishAmount();
    }

    public override void closeDialogMenu()
    {
      MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_fishing_exit"), (MessageBoxAction action) => 
      {
        if(action == MessageBoxAction.Yes)
        {
          // 낚시 컨트롤러에서 해당 창을 닫도록 한다 
          MonoSingleton<FishingController>.instance.closeFishing();
        }
      });
    }

    /// <summary>
    /// When returning from another dialog, this one closes itself if the controller is no longer
    /// fishing.
    /// </summary>
    public override void backFromOtherDialogMenu()
    {
      if(MonoSingleton<FishingController>.instance.isFishing == false)
      {
        closeFishing();
      }
    }
    
    public void closeFishing()
    {
      Singleton<DialogBaseOrderController>.instance.pop(this);
    }
      
    public void startFishing(DateTime fishuptime, int curCount, int maxCount)
    {
      _startTime = TimeManager.serverTime;

      _fishUpTime = fishuptime;

      int count = (int)PropertyTable.getUint32("count.fish.bait");
      // Example: maxCount 10, curCount 3 and a count.fish.bait property of 20 show "7/20".
      guiLinker.fishingCount.text = string.Format("{0}/{1}", maxCount - curCount, count);
      guiLinker.progreesBarTimer.value = 0f;
      successChance = false;

      _uiUpdateCoroutune = StartCoroutine(progressBarUpdate());
    }

    public void endFishing()
    {
      stopUiUpdate();
    }

    /// <summary>
    /// Sets the bar to remaining over total time, so it falls from 1 to 0; with 10 s in total and 4
    /// s left it shows 0.4. The loop body runs only while the fish-up time is later than now.
    /// </summary>
    private IEnumerator progressBarUpdate()
    {
      while(isFishing == true)
      {
        TimeSpan totaltime = _fishUpTime - _startTime;
        TimeSpan remaintime = (_fishUpTime - TimeManager.serverTime);

        float value = ((float)remaintime.Ticks / (float)totaltime.Ticks);
        guiLinker.progreesBarTimer.value = value;
        
        yield return null;     
      }
      stopUiUpdate();
    }

    public void setFish(Pelteto.Protocol.Fish fish)
    {
      // set 했는데 실패했어 (꽉차서 들어가지 않음) 그건  message로 표시해주자
      bool sucessGetFish = Account.instance.setFish(fish);

      DataCode.Value fishDatacode = ContentHelper.Fish.getFishCode((PaymentMethod)fish.type);
      FishTemplate fishTemp = null;

      // A type of 0 gets no template, which counts as a lost catch.
      if(fish.type != 0)
      {
        fishTemp = FishTable.instance.getTemplate(fishDatacode);
      }

      if(fishTemp == null)
      {
        AlertMessage.showBottomMessage(L10n.getText("txt_msg_fishing_lose"), Color.white, 1f);
        return;
      }
      
      string fishName = L10n.getDataCodeName(fishDatacode);
      string colorName = Colors.makeColorNGUIText(fishName, Color.white);
      string gradename = ContentHelper.Fish.getFishGradeName((PaymentMethod)fish.type);


      AlertMessage.showTopMessage(string.Format(L10n.getText("txt_msg_fishing_name"), colorName), gradename, null);

      updateFishAmount();
      
      if(sucessGetFish == false)
      {
        AlertMessage.showBottomMessage(string.Format(L10n.getText("txt_msg_fishing_overfish"), colorName), Color.white, 1f);
      }
    }

    public void chanceEffectEnable(bool enable)
    {
      guiLinker.chanceObject.SetActive(enable);
    }
    
    private void setFishName()
    {
      for(int i = 0; i < guiLinker.fishAmount.Length; i++)
      {
        DataCode.Value dataCode = ContentHelper.Fish.getFishCode((PaymentMethod)guiLinker.fishAmount[i].fishcode);
        FishTemplate temp = FishTable.instance.getTemplate(dataCode);
        if(temp != null)
        {
          guiLinker.fishAmount[i].name.text = L10n.getDataCodeName(dataCode);
        }
      }
    }

    /// <summary>
    /// Matches every owned fish against every label by type; labels with no matching fish keep
    /// their previous text.
    /// </summary>
    private void updateFishAmount()
    {
      List<Fish> fishList = Account.instance.getFishList();
      
      for(int j = 0; j < fishList.Count; j++)
      {   
        for(int i = 0; i < guiLinker.fishAmount.Length; i++)
        {
          if(fishList[j].type == guiLinker.fishAmount[i].fishcode)
          {
            guiLinker.fishAmount[i].amount.text = "x " + fishList[j].value.ToString();
          }
        }
      }
    }
    
    private void stopUiUpdate()
    {
      if(_uiUpdateCoroutune != null)
      {
        StopCoroutine(_uiUpdateCoroutune);
        _uiUpdateCoroutune = null;
      }
    }

    private void setAutoFishing()
    {
      // Only turns the toggle on; if the key is missing or 0, the toggle keeps its current value.
      if(PlayerPrefs.HasKey(AUTOFISHINGKEY) && PlayerPrefs.GetInt(AUTOFISHINGKEY) == 1)
      {
        guiLinker.autoToggle.value = true;
      }
    }

    public void gevChance()
    {
      successChance = true;
      chanceEffectEnable(false);
      
      guiLinker.flash.SetActive(true);
      AlertMessage.showBottomMessage(L10n.getText("txt_msg_fishing_chance"), Color.white, 1f);
    }

    public void gevHideFishingNet()
    {
      guiLinker.fishingNetButton.SetActive(true);
      guiLinker.fishingNetList.SetActive(false);
    }

    public void gevShowFishingNet()
    {
      guiLinker.fishingNetButton.SetActive(false);
      guiLinker.fishingNetList.SetActive(true);
    }

    public void gevAutoBuyBalt()
    {
      // Saves the toggle as 1 or 0 for setAutoFishing to read the next time the dialog opens.
      PlayerPrefs.SetInt(AUTOFISHINGKEY, isAutoByeBalt ? 1 : 0);
    }
  }
}
