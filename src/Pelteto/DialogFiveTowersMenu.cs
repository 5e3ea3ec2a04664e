/*
 * Shows a dialog with one grid item per tower template returned by
 * TowerTable.instance.getTowersFirstFloors, along with labels for charged keys, free keys and the
 * floor-reset cooldown. Activation loads the tower list once, and updateContents then builds or
 * refreshes the items and starts the label updaters. Deactivation stops the running coroutines.
 * Item events either open the tower menu or send a floor-reset request, and a successful reset
 * runs updateContents again. The two coroutine handles live in fields, and each start routine
 * stops the previous coroutine first, so at most one of each kind runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
    public class DialogFiveTowersMenu : DialogBase
    {
        /// <summary>
        /// Scene references set in the inspector. scrollAmount is the step passed to
        /// UIScrollView.Scroll, and setScroll negates it for the left button.
        /// </summary>
        [System.Serializable]
        public struct GUIFiveTowers
        {
            public UILabel enterCount;
            public GridController grid;
            public UIScrollView scrollView;
            public float scrollAmount;

            public UILabel freeKeyLabel;
            public UILabel chargedKeyLabel;
            public UILabel floorResetLabel;

            public GameObject prefabConsumableItemsPopup;
        }
        [SerializeField]
        private GUIFiveTowers guiLinker;

        /// <summary>
        /// Filled on the first activation and kept afterwards. tryEnterTower maps tower id n to
        /// index n-1.
        /// </summary>
        private List<TowerTemplate> towerList;
        /// <summary>
        /// Filled only on the first updateContents. Later refreshes reuse the items by index, so
        /// they rely on towerList keeping the same count.
        /// </summary>
        private List<FiveTowerItem> towerItemList = new List<FiveTowerItem>();

        private Coroutine _freeKeyCoroutine;

        /// <summary>
        /// Reference passed to activate, so later calls can reuse the popup object created the
        /// first time.
        /// </summary>
        private GameObject shopConsumableItemsPopupObject;
        private ShopConsumableItemsPopup shopConsumableItemsPopup;

        private Coroutine _resetTimeCoroutine;

        public override void onActivateDialogMenu()
        {
            base.onActivateDialogMenu();

            init(L10n.getText("txt_ui_five_towers"), gameObject);

            // Only the first activation queries TowerTable; later activations reuse the stored
            // list.
            if( null == towerList )
            {
                towerList = TowerTable.instance.getTowersFirstFloors();
            }

            updateContents();

            guiLinker.scrollView.ResetPosition();
        }

        public override void onDeactivateDialogMenu()
        {
            clearFreeKeyCoroutine();
            // The reset-label coroutine is only started when this flag is set, so it is only
            // cleared under the same flag.
            if(PropertyTable.enableInitTower)
            {
                clearResetTimeCoroutine();
            }
            
            base.onDeactivateDialogMenu();
        }

        private void updateContents()
        {
            uiUpdate();

            // 아이템 생성
            if (towerItemList.Count <= 0)
            {
                for (int i = 0; i < towerList.Count; ++i)
                {
                    GameObject towerItemObject = guiLinker.grid.addItem();
                    // Appends the index to the prefab-derived name, so index 2 gets the suffix
                    // "_2".
                    towerItemObject.name = string.Format("{0}_{1}", towerItemObject.name, i);

                    FiveTowerItem item = towerItemObject.GetComponent<FiveTowerItem>();
                    item.eventEnterTower += tryEnterTower;
                    item.eventResetFloor += tryResetFloor;
                    item.setData(towerList[i]);

                    towerItemList.Add(item);
                }
            }
            else
            {
                for (int i = 0; i < towerList.Count; ++i)
                {
                    towerItemList[i].setData(towerList[i]);
                }
            }
            // Runs after the items are added or updated so the grid lays them out again.
            guiLinker.grid.reposition();
            
            updateChargedKeyLabel();
            startUpdateFreeKeyLabel();

            // The floor-reset countdown is optional and depends on the enableInitTower property.
            if(PropertyTable.enableInitTower)
            {
                startUpdateFloorResetLabel();
            }
        }

        private void tryEnterTower(int towerId)
        {
            if( !MonoSingleton<DialogMenuManager>.hasInstance() ){ return; }

            // Assumes tower ids start at 1 and follow list order, so towerId 3 reads towerList[2].
            TowerTemplate towerData = towerList[towerId - 1];
            if( null == towerData ){ return; }

            // Clears any floor selection held by an existing tower menu before it is opened for
            // the new tower.
            if( null != DialogTowerMenu.instance )
            {
                DialogTowerMenu.instance.clearSelectedFloorInfo();
            }
            
            MonoSingleton<DialogMenuManager>.instance.openTowerMenu(towerId);
        }

        private void tryResetFloor(int towerId)
        {
            Debug.LogWarningFormat("DialogFiveTowersMenu : tryResetFloor({0})", towerId);

            // On success, clears the locally recorded cleared floor for the tower and rebuilds the
            // dialog, which also restarts the label coroutines. On failure, the result code and
            // retry callback go to requestErrorAction.
            SessionManager.instance.resetTower( Account.instance.id, towerId,
                ( RequestResultCode resultCode, PublicResult result, Action retryCallback ) =>
                {
                    if( SessionManager.isOK(resultCode) )
                    {
                        Account.instance.clearedTowersManager.resetClearedFloor(towerId);
                        updateContents();
                    }
                    else
                    {
                        SessionManager.instance.requestErrorAction(resultCode, retryCallback, null);
                    }
                } );
        }

        private void setScroll(bool isLeft)
        {
            guiLinker.scrollView.Scroll((isLeft) ? -guiLinker.scrollAmount : guiLinker.scrollAmount);
        }

        private void updateChargedKeyLabel()
        {
            guiLinker.chargedKeyLabel.text = Account.instance.towerChargedKeyCount.ToString();
        }

        private void startUpdateFreeKeyLabel()
        {
            Account account = Account.instance;

            // With full free keys there is nothing to count down, so a static "count/max" label is
            // shown and no coroutine starts.
            if(TowerKeyManager.instance.isFullFreeTowerKey)
            {
                guiLinker.freeKeyLabel.text = string.Format("{0}/{1}", account.towerFreeKeyCount, account.towerMaxFreeKeyCount);
            }
            else
            {
                updateFreeKeyLabelCoroutine();
            }
        }

        private void updateFreeKeyLabelCoroutine()
        {
            // Stops any running countdown before starting a new one.
            clearFreeKeyCoroutine();
            _freeKeyCoroutine = StartCoroutine(updateFreeKeyLabel());
        }

        private void clearFreeKeyCoroutine()
        {
            if(null != _freeKeyCoroutine)
            {
                StopCoroutine(_freeKeyCoroutine);
                _freeKeyCoroutine = null;
            }
        }

        /// <summary>
        /// Every second, shows "count/max(hh:mm:ss)" using only the TimeSpan Hours component, so 1h
        /// 2m 5s shows "(01:02:05)" and whole days are dropped. The zero check after the wait uses
        /// the value read before it. Once that value is zero or less, the routine shows the plain
        /// count, asks TowerKeyManager to refresh the counts with startUpdateFreeKeyLabel as the
        /// callback, and ends.
        /// </summary>
        IEnumerator updateFreeKeyLabel()
        {
            var waitSecond = new WaitForSeconds(1);
            Account account = Account.instance;
            
            while(true)
            {
                TimeSpan ts = TowerKeyManager.instance.getRestTimeToUpdate();
                guiLinker.freeKeyLabel.text = string.Format("{0}/{1}({2:D2}:{3:D2}:{4:D2})", account.towerFreeKeyCount, account.towerMaxFreeKeyCount, ts.Hours, ts.Minutes, ts.Seconds);
                
                yield return waitSecond;
                
                if(0 >= ts.TotalSeconds)
                {
                    guiLinker.freeKeyLabel.text = string.Format("{0}/{1}", account.towerFreeKeyCount, account.towerMaxFreeKeyCount);
                    TowerKeyManager.instance.reqUpdateTowerKeyCounts(startUpdateFreeKeyLabel, false);
                    break;
                }
            }
        }

        private void startUpdateFloorResetLabel()
        {
            clearResetTimeCoroutine();
            // Stops any earlier reset countdown so only one routine writes the label.
            _resetTimeCoroutine = StartCoroutine(updateFloorResetLabel());
        }

        private void clearResetTimeCoroutine()
        {
            if(null != _resetTimeCoroutine)
            {
                StopCoroutine(_resetTimeCoroutine);
                _resetTimeCoroutine = null;
            }
        }

        IEnumerator updateFloorResetLabel()
        {
            // The deadline is fixed when the coroutine starts. Only the server time read each loop
            // moves, so a reset made elsewhere is picked up only by a restart.
            DateTime lastResetTime = Account.instance.clearedTowersManager.resetTowerTime;
            DateTime nextResetableTime = lastResetTime.AddSeconds(PropertyTable.towerFloorResetTermSec);
            var defaultTime = DateTime.MinValue.ToLocalTime();
            var waitTime = new WaitForSeconds(0.25f);
            
            while(true)
            {
                var restTime = nextResetableTime - TimeManager.serverTime;

                // A last reset time equal to DateTime.MinValue.ToLocalTime() counts as never
                // reset. Either that case or an elapsed deadline shows the can-reset text and ends
                // the routine.
                if( defaultTime == lastResetTime || 0 >= restTime.TotalSeconds )
                {
                    guiLinker.floorResetLabel.text = L10n.getText("txt_ui_tower_floor_can_reset");
                    yield break;
                }
                else if( 24 <= restTime.TotalHours )
                {
                    guiLinker.floorResetLabel.text = 
                        string.Format( L10n.getText("txt_ui_tower_floor_reset_remain_time"), 
                            string.Format( L10n.getText("txt_ui_time_type_02"), new object[]{ restTime.Days, restTime.Hours, restTime.Minutes } ) );
                }
                else
                {
                    guiLinker.floorResetLabel.text = 
                        string.Format( L10n.getText("txt_ui_tower_floor_reset_remain_time"), 
                            string.Format( L10n.getText("txt_ui_time_type_03"), new object[]{ restTime.Hours, restTime.Minutes, restTime.Seconds } ) );
                }
                // Refreshes four times a second so the seconds field in the shorter format stays
                // current.
                yield return waitTime;
            }
        }

        private void showBuyTowerKeyPopup()
        {
            // Resolves the RaidTicket item in the Tower category, whose stack limit caps the
            // charged key count.
            DataCode.Value itemCode = ConsumableItemCode.getDataCode((int)ConsumableItemType.Value.RaidTicket, ConsumableItemUsageCategory.Tower);
            ConsumableItemTemplate template = ConsumableItemTable.instance.getTemplate(itemCode);
            // When the held charged keys already reach max_stack_count, shows a message and does
            // not open the shop popup.
            if(template.entry.max_stack_count <= Account.instance.towerChargedKeyCount)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_mxg_cant_buy_have_full"), null);
                return;
            }

            shopConsumableItemsPopup = activate<ShopConsumableItemsPopup>(ref shopConsumableItemsPopupObject, guiLinker.prefabConsumableItemsPopup, transform);
            shopConsumableItemsPopup.gameObject.SetActive(true);
            // Passes updateChargedKeyLabel as the callback for the popup.
            shopConsumableItemsPopup.update(ConsumableItemType.Value.RaidTicket, ConsumableItemUsageCategory.Tower, updateChargedKeyLabel);
        }

        #region Button_Event
            /// <summary>
            /// Left scrolls by the negated scrollAmount and right scrolls by the positive amount.
            /// </summary>
            public void gevPressedLeft()
            {
                setScroll(true);
            }

            public void gevPressedRight()
            {
                setScroll(false);
            }

            public void gevBuyTowerKey()
            {
                showBuyTowerKeyPopup();
            }

            public void gevHelpTowerReset()
            {
                // Opens the help page for the towerReset tutorial category.
                openHelpPage( TutorialCategory.towerReset );
            }
        #endregion
    }
}
