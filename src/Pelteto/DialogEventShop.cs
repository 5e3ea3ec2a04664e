/*
 * Event shop dialog with two panels: a list of shops for season events active at the current
 * server time, and a popup showing one shop's items by slot with its payment items. Selecting a
 * list entry opens the popup through selectShop, and closing the popup returns to a rebuilt list.
 * Buying checks that the event is still running and that the balance covers the cost, then asks
 * for confirmation before sending the purchase. On success it updates the local payment amount and
 * reloads buy information before rebuilding the items. _currentShopCode ties together the item
 * list, the payment items and the refresh after a purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pelteto.Protocol;

namespace Pelteto
{
  public class DialogEventShop : DialogBase
  {
    [System.Serializable]
    public struct GUIEventShop
    {
      public UILabel shopName;
    }

    [SerializeField]
    GameObject _shopList;
    [SerializeField]
    GridController _shopListGird;
    [SerializeField]
    UIScrollView _shopListScrollView;

    [SerializeField]
    GameObject _shopPopup;
    [SerializeField]
    GridController _shopItemGird;
    [SerializeField]
    UIScrollView _shopItemScrollView;
    [SerializeField]
    GridController _paymentItemGird;
    [SerializeField]
    UIScrollView _paymentItemScrollView;

    [SerializeField]
    GUIEventShop _guilinker;

    Coroutine _bannerTextureCorutine;

    List<EventShopListItem> _eventShopListItems = new List<EventShopListItem>();
    /// <summary>
    /// Group code of the open shop, read by updateShopPaymentItem and the parameterless
    /// updateShopItemList; until selectShop sets it, it holds the enum's default value.
    /// </summary>
    DataCode.Value _currentShopCode;

    /// <summary>
    /// updateShopPaymentItem uses whatever shop code is current here; if its lookup finds no
    /// template, the payment grid stays empty.
    /// </summary>
    public override void onActivateDialogMenu()
    {
      base.onActivateDialogMenu();
      init(L10n.getText("txt_ui_eventshop"), gameObject);
      uiUpdate();
      updateShopPaymentItem();
    }

    public void openEventShop()
    {
      _shopList.SetActive(true);
      _shopPopup.SetActive(false);
      updateShopList();
    }

    /// <summary>
    /// Only events inside their start and end times get an entry; each eventGroup is cast to a data
    /// code.
    /// </summary>
    void updateShopList()
    {
      _eventShopListItems.Clear();
      _shopListGird.removeAllItem();

      List<SeasonEventCommonInfo> allEvents = Singleton<Account>.instance.seasonEventShopInfo;
      for (int i = 0; i < allEvents.Count; ++i)
      {
        if(isEnableEvent(allEvents[i]))
          addShopList((DataCode.Value)allEvents[i].eventGroup);
      }

      _shopListGird.reposition();
      _shopListScrollView.ResetPosition();

      // Runs after the grid is built because the coroutine walks _eventShopListItems.
      _bannerTextureCorutine = StartCoroutine(this.updateBannerTexture());
    }

    void updateShopItemList(DataCode.Value groupCode)
    {
      _currentShopCode = groupCode;

      _guilinker.shopName.text = L10n.getDataCodeName(groupCode);

      _shopItemGird.removeAllItem();
      List<EventShopTemplate> shopItemList = BaseDataTable<EventShopTable, EventShopTemplate, DataCode.Value>.instance.getEventGroupTemplate(groupCode);
      // Items appear in ascending slotNumber order.
      shopItemList.Sort(sortByOrderNum);

      for (int i = 0; i < shopItemList.Count; ++i)
      {
        addShopItem(shopItemList[i]);
      }

      _shopItemGird.reposition();
      _shopItemScrollView.ResetPosition();

      updateShopPaymentItem();
    }

    /// <summary>
    /// The grid is cleared first, so a shop without a payment template shows no payment items.
    /// </summary>
    void updateShopPaymentItem()
    {
      _paymentItemGird.removeAllItem();
      EventPaymentTemplate paymentTemplate = BaseDataTable<EventPaymentTable, EventPaymentTemplate, DataCode.Value>.instance.getTemplate(_currentShopCode);
      if(paymentTemplate == null)
      {
        return;
      }
      List<DataCode.Value> paymentCodeList =  paymentTemplate.getPaymentCode();

      for (int i = 0; i < paymentCodeList.Count; ++i)
      {
        addPaymentItem(paymentCodeList[i]);
      }

      _paymentItemGird.reposition();
      _paymentItemScrollView.ResetPosition();
    }

    /// <summary>
    /// Used as the completion callback of reqGetShopBuyInfos to refresh the open shop.
    /// </summary>
    void updateShopItemList()
    {
      updateShopItemList(_currentShopCode);
    }

    void addShopList(DataCode.Value groupCode)
    {
      GameObject obj = _shopListGird.addItem(false);
      EventShopListItem eventShopListItem = obj.GetComponent<EventShopListItem>();
      eventShopListItem.setItem(groupCode);
      // Assignment replaces any earlier handler instead of adding one.
      eventShopListItem.Callback = this.selectShop;

      _eventShopListItems.Add(eventShopListItem);
    }

    void addShopItem(EventShopTemplate template)
    {
      GameObject obj = _shopItemGird.addItem(false);
      EventShopItem eventShopItem = obj.GetComponent<EventShopItem>();

      eventShopItem.setItem(template);
      eventShopItem.setCallback(this.buyItem);
    }

    void addPaymentItem(DataCode.Value paymentCode)
    {
      GameObject obj = _paymentItemGird.addItem(false);
      EventPaymentItem eventPaymentItem = obj.GetComponent<EventPaymentItem>();

      eventPaymentItem.setItem(paymentCode);
    }

    /// <summary>
    /// Loads banners one at a time, using each group's localized sub-description as the URL. The
    /// loop yields each frame until the callback supplies a texture, which also keeps i, captured
    /// by the callback, unchanged until it has been used. A null texture keeps it waiting.
    /// </summary>
    IEnumerator updateBannerTexture()
    {
      for(int i = 0; i < _eventShopListItems.Count; ++i)
      {
        Texture2D bannerTexture = null;

        string url = L10n.getDataCodeSubDesc(_eventShopListItems[i].getGroupCode());

        MonoSingleton<StreamingImageManager>.instance.GetBannerImage(url,
        (Texture2D texture) =>
        {
          bannerTexture = texture;
          _eventShopListItems[i].setTexture(texture);
        });

        while (bannerTexture == null)
        {
          yield return null;
        }
      }
    }

    /// <summary>
    /// Ascending slotNumber: slots 3 and 1 return 1, placing slot 1 first; equal slots return 0.
    /// </summary>
    int sortByOrderNum(EventShopTemplate lhv, EventShopTemplate rhv)
    {
      if (lhv.slotNumber < rhv.slotNumber) return -1;
      else if (lhv.slotNumber > rhv.slotNumber) return 1;

      return 0;
    }

    /// <summary>
    /// Uses the first event whose group matches; a code with no event counts as disabled.
    /// </summary>
    bool isEnableEvent(DataCode.Value groupCode)
    {
      List<SeasonEventCommonInfo> allEvents = Singleton<Account>.instance.seasonEventShopInfo;
      for (int i = 0; i < allEvents.Count; ++i)
      {
        if(allEvents[i].eventGroup == (int)groupCode)
          return isEnableEvent(allEvents[i]);
      }

      return false;
    }

    bool isEnableEvent( SeasonEventCommonInfo eventInfo)
    {
      // Both ends are inclusive and compared with the server's UTC time.
      if ((TimeManager.serverTimeUTC >= eventInfo.startDateUTC) && (TimeManager.serverTimeUTC <= eventInfo.endDateUTC))
        return true;
      return false;
    }

    void selectShop(DataCode.Value shopGroupCode)
    {
      _shopList.SetActive(false);
      _shopPopup.SetActive(true);
      updateShopItemList(shopGroupCode);
    }

    void buyItem(EventShopTemplate template)
    {
      // Checked again because the event may have ended since the list was built.
      if (false == isEnableEvent(template.shopGroupCode)) {
        MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_ui_eventshop_disable"));
        return;
      }

      // The balance is the inventory amount of the template's payment code.
      int paymentItemAmount = Singleton<Account>.instance.inventory.getItemAmount(template.paymentCode);

      if (paymentItemAmount < template.itemCost) {
        string paymentName = L10n.getDataCodeName(template.paymentCode);
        MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText("txt_ui_eventshop_notenough"), paymentName));
        return;
      }
      
      MonoSingleton<CommonPayBox>.instance.purchaseItem(template.itemTargetCode, template.paymentCode,
                                                        template.itemCost,
                                                        L10n.getDataCodeName(template.itemTargetCode),
                                                        L10n.getDataCodeDesc(template.itemTargetCode),
      (clickedType) =>
      {
        // Only the PayLeft choice sends the purchase; any other choice does nothing.
        if (clickedType == PaymentMessageBoxAction.PayLeft)
        {
          reqBuyShopItem(template);
        }
      },
      null,
      true,
      template.itemAmount,
      L10n.getText("txt_ui_totalwar_shop_info"));
    }

    void reqBuyShopItem(EventShopTemplate template)
    {
      MonoSingleton<SessionManager>.instance.buySeasonEventShopItem(Singleton<Account>.instance.id, (int)template.shopGroupCode, (int)template.shopItemCode, (RequestResultCode requestResultCode, SeasonEventShopBuyResult value, System.Action retryCallback) => {
        if (SessionManager.isOK(requestResultCode)) {
          MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_post_buy_goods"));

          // Sets the local payment item to the server's remaining count instead of subtracting the
          // cost here; if the inventory has no such item, nothing is changed.
          InventoryItem item = Singleton<Account>.instance.inventory.getItem((DataCode.Value)value.paymentCode);
          if (item != null) {
            item.setAmount(value.remainCount);
          }

          MonoSingleton<DialogMenuManager>.instance.gameInfoUI.updatePost();
          // Shop items are rebuilt only after buy information has been reloaded.
          Singleton<Account>.instance.reqGetShopBuyInfos(updateShopItemList);
        } else {
          MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
        }
      });
    }


    /// <summary>
    /// Closing the popup returns to the shop list, which is rebuilt and reloads its banners.
    /// </summary>
    public void gevShopClose()
    {
      openEventShop();
    }

    public void gevEventDungeonShortCut()
    {
    }
  }
}
