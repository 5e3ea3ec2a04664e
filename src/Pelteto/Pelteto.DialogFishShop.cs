/*
 * Runs the fish shop dialog. It lists the Fish-category shop items in display order and sends each
 * selection either to an equipment selection popup or to the pay box. After a confirmed payment it
 * checks inventory and stack limits, sends the buy request, deducts the spent currency locally on
 * success and shows the gacha or supporter summon result. It also hosts a fishing net popup that
 * is loaded from a prefab on the first activation and refreshed after each purchase.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using Pelteto;
using Pelteto.Protocol;

namespace Pelteto
{
  public class DialogFishShop : DialogBase
  {
    [SerializeField] private GridController gridCtrlr;
    [SerializeField] private UIScrollView scrollView;
    /// <summary>
    /// Name of the GUI prefab that ResourceManager loads for the fishing net popup; it is placed
    /// under rootFishingNet.
    /// </summary>
    [SerializeField] private string nameFishingNet;
    [SerializeField] private GameObject rootFishingNet;
    private FishingNetPopup fishingNetPopup;
    /// <summary>
    /// Set before the prefab load, so the load and addedToShop are tried once per dialog instance
    /// even if the prefab is missing.
    /// </summary>
    private bool initialized;
    
    /// <summary>
    /// Each object and component pair below is filled by activate through its ref parameter.
    /// </summary>
    private GameObject _itemboxGotchaObject;
    private DialogItemboxGotcha _dialogItemboxGotcha;

    private GameObject _summonSupporterObject;
    private DialogSummonSupporter _dialogSummonSupporter;

    private GameObject _equipSelectionPopupObject;
    private EquipSelectionPopup _equipSelectionPopup;

    /// <summary>
    /// Runs on each activation; the item list is rebuilt every time, then the grid is repositioned
    /// and the scroll view reset.
    /// </summary>
    public override void onActivateDialogMenu()
    {
      base.onActivateDialogMenu();
      init(L10n.getText("txt_ui_fish_shop"), this.gameObject);
      base.uiUpdate();
      
      if( initialized == false )
      {
        initialized = true;
        if ( null == fishingNetPopup ) {
          GameObject prefab = ResourceManager.instance.loadGuiPrefab(nameFishingNet);
          if ( null != prefab ) {
            Transform parent = rootFishingNet.transform;
            GameObject @object = Unity.instantiate(prefab, parent);
            fishingNetPopup = @object.GetComponent<FishingNetPopup>();
          }
        }

        if ( null != fishingNetPopup ) {
          fishingNetPopup.addedToShop();
        }
      }
      
      updateContents();
      gridCtrlr.reposition();
      scrollView.ResetPosition();
    }

    /// <summary>
    /// Subscribed to every FishShopItem's selection event. A null template is ignored. Cost and
    /// payment method come from the passed template, while the item type checks use the template
    /// looked up again by shop code.
    /// </summary>
    public void selectedItem(ShopItemTemplate shopItemTemp)
    {
      if(shopItemTemp == null)
      {
        return;
      }

      DataCode.Value shopItemCode = shopItemTemp.shopItemCode;
      PaymentMethod payMethod = shopItemTemp.paymentMethod;
      uint itemCost = shopItemTemp.itemCost;

      ShopItemTemplate template = ShopItemTable.instance.getTemplate(shopItemCode);

      // Computed once here and used later inside the payment callback.
      ConsumableItemType.Value consumableItemType = ConsumableItemCode.getType(template.targetItemCode);
      if(ConsumableItemCode.getType(template.targetItemCode) == ConsumableItemType.Value.EquipSelelctionCoupon)
      {
        // With a full equipment inventory the user is offered a shortcut to the bag tab instead of
        // the selection popup.
        if(Account.instance.isFullEquip())
        {
          MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_not_enough_inventory"), L10n.getText("txt_ui_shorcut_to_inventory"), string.Empty,
                                                             (MessageBoxAction actionType) => 
                                                             {
                                                               if(actionType == MessageBoxAction.Yes)
                                                               {
                                                                 MonoSingleton<DialogMenuManager>.instance.openInventory(Account.instance.activeAvatar.dataCode, SupporterManager.instance.selectedNormalPartyType, InfoTabType.BagTab);
                                                               }
                                                             });
          return;
        }

        // Equipment selection coupons skip the pay box; the popup gets the cost and payment method
        // and reports back through equipSelectCallBack.
        _equipSelectionPopup = activate<EquipSelectionPopup>(ref _equipSelectionPopupObject, "EquipSummon_Popup", transform);
        _equipSelectionPopup.setSelectionInfo(template.shopItemCode, template.paymentMethod, template.itemCost, equipSelectCallBack);

        return;
      }

      // For all other items the pay box takes the target item code and cost; only the Payment
      // action continues to the checks below.
      MonoSingleton<CommonPayBox>.instance.purchaseItem(shopItemTemp.targetItemCode, payMethod, itemCost,
                                                        L10n.getDataCodeName(shopItemCode), L10n.getDataCodeDesc(shopItemCode), 
                                                        (PaymentMessageBoxAction clickedType) => 
                                                        {
                                                          if(clickedType == PaymentMessageBoxAction.Payment)
                                                          {
                                                            Account account = Account.instance;
                                                            // Item coupons also need equipment inventory space,
                                                            // so they are refused with the same shortcut prompt.
                                                            if(ConsumableItemCode.getType(template.targetItemCode) == ConsumableItemType.Value.ItemCoupon && 
                                                               Account.instance.isFullEquip())
                                                            {
                                                              MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_not_enough_inventory"), L10n.getText("txt_ui_shorcut_to_inventory"), string.Empty,
                                                                                                                 (MessageBoxAction actionType) => 
                                                                                                                 {
                                                                                                                   if(actionType == MessageBoxAction.Yes)
                                                                                                                   {
                                                                                                                     MonoSingleton<DialogMenuManager>.instance.openInventory(Account.instance.activeAvatar.dataCode, SupporterManager.instance.selectedNormalPartyType, InfoTabType.BagTab);
                                                                                                                   }
                                                                                                                 });
                                                              return;
                                                            }
                                                            // 쉐이드 캔디 인 경우 갯수 제한
                                                            else if(consumableItemType == ConsumableItemType.Value.Shoes)
                                                            {     
                                                              ConsumableItemTemplate consumableItemTemplate = ConsumableItemTable.instance.getTemplate(template.targetItemCode);
                                                    
                                                              int myShoesTotalAmount = account.inventory.getItemAmount(template.targetItemCode);
                                                        
                                                              // Example: with max_stack_count 99, owning 99 blocks
                                                              // the purchase, while owning 98 lets it go on.
                                                              if((long)consumableItemTemplate.entry.max_stack_count <= myShoesTotalAmount)
                                                              {
                                                                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_over_maxcandy"), null);
                                                                return;
                                                              }
                                                            }
                
                                                            // Raid tickets and gold go through
                                                            // checkMaxAmountProperty with the item count, which
                                                            // is given reqBuyItem as its continuation;
                                                            // everything else is bought at once.
                                                            if(consumableItemType == ConsumableItemType.Value.RaidTicket || 
                                                               consumableItemType == ConsumableItemType.Value.Gold)
                                                            {
                                                              ContentHelper.Item.checkMaxAmountProperty(consumableItemType, template.itemCount, 
                                                                                                        ()=>
                                                                                                        { 
                                                                                                          reqBuyItem(shopItemCode, payMethod, itemCost); 
                                                                                                        }
                                                              );
                                                            }
                                                            else
                                                            {
                                                              reqBuyItem(shopItemCode, payMethod, itemCost);
                                                            }
                                                          }
                                                        }, 
                                                        null, true);
    }

    /// <summary>
    /// Clears the grid, then adds one entry per Fish-category shop item in sorted order and
    /// subscribes selectedItem to each new entry's event.
    /// </summary>
    private void updateContents()
    {
      gridCtrlr.removeAllItem();
      
      List<ShopItemTemplate> shopItemList = ShopItemTable.instance.getShopItemTemplateByCategory(ShopCategory.Fish);
      shopItemList.Sort(sortByOrderNum);
      
      for(int i=0; i<shopItemList.Count; i++)
      {
        GameObject item = gridCtrlr.addItem(false);
        FishShopItem fishShopItem = item.GetComponent<FishShopItem>();
        fishShopItem.setItem(shopItemList[i]);
        fishShopItem.eventSelectFishShopItem += selectedItem;
      }

      updateFishingNetContents();
    }

    /// <summary>
    /// Ascending by displayOrder. List.Sort is unstable, so items with equal displayOrder can come
    /// out in any order.
    /// </summary>
    private int sortByOrderNum(ShopItemTemplate lhv, ShopItemTemplate rhv)
    {
      if(lhv.displayOrder < rhv.displayOrder)
        return -1;
      else if(lhv.displayOrder > rhv.displayOrder)
        return 1;

      return 0;
    }

    /// <summary>
    /// Deducts the spent currency locally after the server confirms a purchase. Shards are reduced
    /// on the account, while gold, cash and sub-cash are pushed as used amounts.
    /// </summary>
    private void decreasePaymentMethod(PaymentMethod paymentMethod, uint amount)
    {
      switch(paymentMethod)
      {
        case PaymentMethod.WeaponShard:
          Account.instance.decreaseWeaponShard(amount);
          break;
        case PaymentMethod.ArmorShard:
          Account.instance.decreaseArmorShard(amount);
          break;
        case PaymentMethod.AccessoryShard:
          Account.instance.decreaseAccessoryShard(amount);
          break;
        case PaymentMethod.Gold:
          ContentManager.instance.pushGameConfigToUse(ConsumableItemType.Value.Gold, amount);
          break;
        case PaymentMethod.Cash:
          ContentManager.instance.pushGameConfigToUse(ConsumableItemType.Value.Cash, amount);
          break;
        case PaymentMethod.SubCash:
          ContentManager.instance.pushGameConfigToUse(ConsumableItemType.Value.SubCash, amount);
          break;
        default:
          break;
      }

      // Fish
      if(101 <= (int)paymentMethod && (int)paymentMethod <= 499)
      {
        Account.instance.decreaseFish(paymentMethod, amount);
      }
    }
    
    /// <summary>
    /// Opens the equipment gacha result, giving it this dialog's UI through gameInfoUI.
    /// </summary>
    private void showItemboxGotcha(ItemInfo itemInfo)
    {
      _dialogItemboxGotcha = activate<DialogItemboxGotcha>(ref _itemboxGotchaObject, "ItemBoxGotcha_N", transform);
      _dialogItemboxGotcha.gameInfoUI = getDialogUI();
      _dialogItemboxGotcha.update(itemInfo, true);
    }

    private void showSummonSupporter(ItemInfo itemInfo)
    {
      _dialogSummonSupporter = activate<DialogSummonSupporter>(ref _summonSupporterObject, "SummonSupporter", transform);
      _dialogSummonSupporter.update(itemInfo.itemDataCode, false, false, false);
    }

    private void updateFishingNetContents()
    {
      if ( null != fishingNetPopup ) {
        fishingNetPopup.updateContents();
      }
    }
    
    /// <summary>
    /// A null itemInfo leaves everything unchanged; otherwise the result is shown, the cost is
    /// deducted and the net popup refreshed.
    /// </summary>
    private void equipSelectCallBack(ItemInfo itemInfo, PaymentMethod paymentMethod, uint itemCost)
    {
      if(itemInfo != null)
      {
        showItemboxGotcha(itemInfo);
        decreasePaymentMethod(paymentMethod, itemCost);
        updateFishingNetContents();
      }
    }

    /// <summary>
    /// Buys a coupon and, on success, deducts the cost and opens the supporter summon dialog with
    /// the returned item. The roleTypeGatcha flag is not sent with the request.
    /// </summary>
    private void reqBuyCoupon(DataCode.Value shopItemCode, PaymentMethod paymentMethod, uint itemCost, bool roleTypeGatcha)
    {
      SessionManager.instance.buyCoupon(Account.instance.id, shopItemCode, paymentMethod, itemCost, 
                                        (RequestResultCode requestResultCode, ShopItemResult value, System.Action retryCallback) => 
      {
        if(SessionManager.isOK(requestResultCode))
        {
          decreasePaymentMethod(paymentMethod, itemCost);
          showSummonSupporter(value.item);

          updateFishingNetContents();
        }
        else
        {
          SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
        }
      });
    }

    /// <summary>
    /// Sends the buy request for the active avatar. On success the cost is deducted and the net
    /// popup refreshed before the result is shown; on failure the error goes to the session manager
    /// with its retry callback.
    /// </summary>
    private void reqBuyItem(DataCode.Value shopItemCode, PaymentMethod paymentMethod, uint itemCost)
    {
      Account account = Account.instance;
      SessionManager.instance.buyItem(account.id, account.activeAvatar.id, shopItemCode, paymentMethod, itemCost, 
                                      (RequestResultCode requestResultCode, ShopItemResult value, System.Action retryCallback) => 
      {
        if(SessionManager.isOK(requestResultCode))
        {
          decreasePaymentMethod(paymentMethod, itemCost);

          updateFishingNetContents();
          
          // Equipment opens the gacha view and counts toward the equipment summon quest, Npc opens
          // the supporter summon, and any other item is added straight to the inventory.
          CodeType.Value codeType = DataCode.getCodeType(value.item.itemDataCode);

          // 뽑기에 따라 연출을 달리해줍시다. 
          if(codeType == CodeType.Value.Equipment)
          {
            showItemboxGotcha(value.item);
            account.questMgr.addCount(QuestTargetType.SummonEquipCount, 1);
          }
          else if(codeType == CodeType.Value.Npc)
          {
            showSummonSupporter(value.item);
          }
          else
          {
            account.addPurchasedItemToInventory(value.item);
          }
        }
        else
        {
          SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
        }
      });
    }

  }
}
