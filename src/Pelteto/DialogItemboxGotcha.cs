/*
 * Plays the item-box reveal dialog for one reward and then hands off to the next screen. update
 * picks a wood, bronze, silver or gold box from the item grade, books the reward into the account,
 * and starts doCheckItemReward. That coroutine waits for the box animation to finish, then
 * showItemInTheBox branches on _popupMenuTarget: clear-result flow, expedition callback, or an
 * automatic tooltip. gevSkip jumps straight to that branch, and gevClose tears everything down.
 * The coroutine handles are shared so that skip and close can stop whichever timers are still
 * pending.
 */
using UnityEngine;
using System.Collections;

namespace Pelteto
{
    public class DialogItemboxGotcha : MonoBehaviour
    {
        /// <summary>
        /// Created on first use by showItemTooltip and kept for reuse. closeResultItem checks
        /// whether the tooltip is still open before it hides this dialog.
        /// </summary>
        private GameObject tooltipObj;
        private ItemTooltip tooltip;

        [SerializeField]
        private UI2DSpriteAnimation goldAnimation;
        [SerializeField]
        private UI2DSpriteAnimation silverAnimation;
        [SerializeField]
        private UI2DSpriteAnimation bronzeAnimation;
        [SerializeField]
        private UI2DSpriteAnimation woodAnimation;
        [SerializeField]
        private UI2DSprite goldSprite;
        [SerializeField]
        private UI2DSprite silverSprite;
        [SerializeField]
        private UI2DSprite bronzeSprite;
        [SerializeField]
        private UI2DSprite woodSprite;
        [SerializeField]
        private GameObject goldEffect;
        [SerializeField]
        private GameObject silverEffect;
        [SerializeField]
        private GameObject bronzeEffect;
        [SerializeField]
        private GameObject woodEffect;
        [SerializeField]
        private Animation effectAnimation;

        /// <summary>
        /// The box picked by update for the current grade; gevSkip and doCheckItemReward read it
        /// later.
        /// </summary>
        private UI2DSpriteAnimation spriteAnimation;
        private UI2DSprite sprite;
        private GameObject effect;
        [SerializeField]
        private ItemIconManager itemIcon;

        [SerializeField]
        private UILabel cautionLabel;
        [SerializeField]
        private UIButton dimButton;

        [SerializeField]
        private Collider showItemTooltipButtonCollider;
        
        [SerializeField]
        private EquipablePartyMemberList equipablePartyMemberList;

        public DialogGameInfoUI gameInfoUI;

        /// <summary>
        /// The item credited by setItemInfo. It stays null for gold, for prefix scrolls, when the
        /// equip template is missing, or when the tutorial check clears it. A null here makes
        /// showItemInTheBox skip the tooltip and party-member step.
        /// </summary>
        private InventoryItem _rewardItem;

        public InventoryItem rewardItem
        {
            get { return _rewardItem; }
        }

        /// <summary>
        /// update resets this to Default, so setClearResultMenu or setExpeditionRewardPopup must be
        /// called after update to take effect.
        /// </summary>
        private PopupMenuTarget _popupMenuTarget;

        private bool _hasCautionMsg;
        private bool _isTooltipButtonActive;
        /// <summary>
        /// Set only by doNotCheckEquipableMembers and never reset by update, so it stays set for
        /// every later reveal on this instance.
        /// </summary>
        private bool _doNotCheckEquipableMembers;

        private GuiAnimationEventHandler _animationEventHandler;

        /// <summary>
        /// While true, gevClose does nothing, so the dialog cannot be dismissed mid-reveal. It is
        /// cleared by the gold branch, showItemTooltip and showExpeditionReward.
        /// </summary>
        private bool _isPlayingGotchaffect;

        private Coroutine _doCheckItemRewardCoroutine;        
        private Coroutine _showItemTooltipCoroutine;
        private Coroutine _waitAndShowClearReportCoroutine;
        private Coroutine _showExpeditionRewardCoroutine;

        private ClearResultMenu _clearResultMenu;

        /// <summary>
        /// Marks rewards (non-gold consumables, prefix scrolls) that get no tooltip.
        /// showItemTooltip still runs for them, only to stop the effect and allow closing.
        /// </summary>
        private bool _isNotTooltip;

        private System.Action _showExpeditionPopup;

        /// <summary>
        /// Needs a GuiAnimationEventHandler and a GUIDepthObject on the same GameObject; either one
        /// missing throws here. The depth object's close event is sent through gevClose, so it
        /// obeys the same playing-effect guard.
        /// </summary>
        void Awake()
        {
            _animationEventHandler = GetComponent<GuiAnimationEventHandler>();
            _animationEventHandler.setSkippableClipName("ItemBoxGotChaAni");

            GUIDepthObject guiDepthObject = gameObject.GetComponent<GUIDepthObject>();
            guiDepthObject.closeEvent = () => { gevClose(); };

            showItemTooltipButtonCollider.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Resets all per-reveal state first, because the same instance is reused for several
        /// rewards. setItemInfo must run before the coroutine starts, since the coroutine reads the
        /// flags it sets. Example: a Legend item activates goldAnimation, goldSprite and
        /// goldEffect, while deactiveBoxes has already hidden the other three.
        /// </summary>
        public void update(Pelteto.Protocol.ItemInfo itemInfo, bool isTooltipButtonActive) 
        {
            _isPlayingGotchaffect = true;
            _animationEventHandler.enableSkipBtn();

            cautionLabel.enabled = false;
            _hasCautionMsg = false;

            _popupMenuTarget = PopupMenuTarget.Default;

            _isTooltipButtonActive = isTooltipButtonActive;

            _rewardItem = null;

            dimButton.enabled = false;
            showItemTooltipButtonCollider.gameObject.SetActive(false);

            _isNotTooltip = false;

            deactiveBoxes();

            // Normal maps to wood, Masterpiece to bronze, Artifact to silver, and Legend to gold.
            switch ( ContentHelper.Item.getItemGrade(itemInfo) )
            {
                case ItemGrade.Value.Normal:
                    spriteAnimation = woodAnimation;
                    sprite = woodSprite;
                    effect = woodEffect;
                    break;
                case ItemGrade.Value.Masterpiece:
                    spriteAnimation = bronzeAnimation;
                    sprite = bronzeSprite;
                    effect = bronzeEffect;
                    break;
                case ItemGrade.Value.Artifact:
                    spriteAnimation = silverAnimation;
                    sprite = silverSprite;
                    effect = silverEffect;
                    break;
                case ItemGrade.Value.Legend:
                    spriteAnimation = goldAnimation;
                    sprite = goldSprite;
                    effect = goldEffect;
                    break;
            }

            spriteAnimation.gameObject.SetActive(true);
            spriteAnimation.ResetToBeginning();
            spriteAnimation.Play();
            
            setItemInfo(itemInfo);

            effect.SetActive(true);

            setIconName(itemInfo);

            // StartCoroutine runs the coroutine at once up to its first yield, which plays the
            // sound. The handle is kept so gevSkip and gevClose can stop it.
            _doCheckItemRewardCoroutine = StartCoroutine(doCheckItemReward());
        }

        /// <summary>
        /// Stops showItemInTheBox from opening the party member list and from disabling the skip
        /// button on the result menu.
        /// </summary>
        public void doNotCheckEquipableMembers()
        {
            _doNotCheckEquipableMembers = true;
        }

        private void deactiveBoxes()
        {
            goldAnimation.gameObject.SetActive(false);
            silverAnimation.gameObject.SetActive(false);
            bronzeAnimation.gameObject.SetActive(false);
            woodAnimation.gameObject.SetActive(false);

            goldEffect.SetActive(false);
            silverEffect.SetActive(false);
            bronzeEffect.SetActive(false);
            woodEffect.SetActive(false);
        }

        /// <summary>
        /// Stacks above one show a formatted "count + name" text, e.g. itemCount 3 passes
        /// L10n.toIntString(3) and the item name into the localized format. A single item instead
        /// joins enchant level, both prefixes and the name.
        /// </summary>
        private void setIconName(Protocol.ItemInfo itemInfo) 
        {
            int itemCount = itemInfo.itemCount;
            if ( itemCount > 1 )
            {
                itemIcon.setItemDesc(string.Format(L10n.getText("txt_msg_roulette_getreward"), L10n.toIntString(itemCount), ContentHelper.Item.getItemName(itemInfo.itemDataCode)));
            } 
            else 
            {
                string itemName = ContentHelper.Item.getEnchantLevel(itemInfo) + ContentHelper.Item.getFirstPrefix(itemInfo) + ContentHelper.Item.getSecondPrefix(itemInfo) + ContentHelper.Item.getItemName(itemInfo.itemDataCode);
                itemIcon.setItemDesc(itemName);
            }
        }

        /// <summary>
        /// Switches the reveal to the clear-result flow. It also gives the tooltip its result-menu
        /// wiring and gives waitAndShowClearReport a target.
        /// </summary>
        public void setClearResultMenu( ClearResultMenu clearResultMenu )
        {
            _clearResultMenu = clearResultMenu;
            _popupMenuTarget = PopupMenuTarget.ResultMenu;
        }

        /// <summary>
        /// The callback is run once by showExpeditionReward and then dropped.
        /// </summary>
        public void setExpeditionRewardPopup(System.Action showExpeditionPopup)
        {
            _showExpeditionPopup = showExpeditionPopup;
            _popupMenuTarget = PopupMenuTarget.ExpeditionReward;
        }
        
        /// <summary>
        /// Credits the disassembled output as a consumable stack, merging into an existing stack or
        /// adding a new one. Unlike setItemInfo, the checkAmountOver result is not used for a
        /// message here. It overwrites _rewardItem and the caution text, so call it after update,
        /// which clears them. The caution is shown only in the result-menu paths.
        /// </summary>
        public void autoDisassembleReward(Pelteto.Protocol.ItemInfo itemInfo)
        {
            ConsumableItemTemplate consunmableItemTemplate = ConsumableItemTable.instance.getTemplate( itemInfo.itemDataCode );
            _rewardItem = Singleton<Account>.instance.inventory.getItem(itemInfo.itemDataCode);

            if(_rewardItem != null)
            {
                _rewardItem.increaseAmount(itemInfo.itemCount);
                _rewardItem.checkAmountOver();
            }
            else
            {                
                _rewardItem = new ConsumableItem(itemInfo.itemId, consunmableItemTemplate, itemInfo.itemCount);
                Singleton<Account>.instance.inventory.addItem(_rewardItem, false);
            }
            _hasCautionMsg = true;
            cautionLabel.text = string.Format(L10n.getText("txt_msg_iitem_auto_disassembled_result"), itemInfo.itemCount, L10n.getDataCodeName(itemInfo.itemDataCode));
        }

        /// <summary>
        /// Hides the tooltip button so the item cannot be equipped again, and replaces the caution
        /// with an equipped notice.
        /// </summary>
        public void doAfterEquipItemDirectly()
        {
            showItemTooltipButtonCollider.gameObject.SetActive(false);
            showMessageWhenTooltipClose(L10n.getText("txt_msg_item_equipped"));
        }

        /// <summary>
        /// Books the reward into the account inventories according to its data code type and sets
        /// the icon. Gold goes through ContentManager instead of the inventory, and it clears
        /// _isPlayingGotchaffect right away, so a gold box can be closed at once.
        /// </summary>
        private void setItemInfo(Protocol.ItemInfo itemInfo) 
        {
            switch ( DataCode.getCodeType(itemInfo.itemDataCode) )
            {
                case CodeType.Value.CONSUMABLE_ITEM:
                {
                    if (ConsumableItemCode.getType(itemInfo.itemDataCode) == ConsumableItemType.Value.Gold)
                    {
                        _rewardItem = null;
                        _isPlayingGotchaffect = false;
                        dimButton.enabled = true;

                        if (MonoSingleton<ContentManager>.hasInstance())
                            MonoSingleton<ContentManager>.instance.pushGameConfig(ConsumableItemType.Value.Gold, (uint)itemInfo.itemCount);

                        itemIcon.setItemInfo(itemInfo.itemDataCode);
                    }
                    else
                    {
                        // Existing stacks grow in place; checkAmountOver returning true only adds
                        // a full-amount caution, and the stack is still kept as the reward.
                        _rewardItem = Singleton<Account>.instance.inventory.getItem(itemInfo.itemDataCode);

                        if ( _rewardItem != null )
                        {
                            _rewardItem.increaseAmount( itemInfo.itemCount );
                            if (_rewardItem.checkAmountOver())
                            {
                                _hasCautionMsg = true;
                                cautionLabel.text = string.Format(L10n.getText("txt_msg_full_amount_consumable"), L10n.getDataCodeName(itemInfo.itemDataCode));
                            }                        
                        }
                        else
                        {
                            // A new stack is built from the consumable template and added with
                            // false as the second argument.
                            ConsumableItemTemplate consunmableItemTemplate = ConsumableItemTable.instance.getTemplate( itemInfo.itemDataCode );
                            _rewardItem = new ConsumableItem( itemInfo.itemId, consunmableItemTemplate, itemInfo.itemCount );
                            Singleton<Account>.instance.inventory.addItem( _rewardItem, false );
                        }
                        _isNotTooltip = true;
                        dimButton.enabled = true;
                        itemIcon.setItemInfo( _rewardItem, false );
                    }
                    break;
                }
                case CodeType.Value.EQUIP:
                {
                    EquipTemplate template = EquipTable.instance.getTemplate( itemInfo.itemDataCode );
                    
                    if(template != null)
                    {
                        // Prefix slot 0 and slot 1 are filled only for nonzero prefix codes, and
                        // options are set only when optionCode1 is nonzero.
                        EquipmentItem equipItem = new EquipmentItem( itemInfo.itemId, template, itemInfo.level, itemInfo.lockState, itemInfo.getRarity(), itemInfo.revisionPoint, false );

                        if(itemInfo.prefixCode1 != 0)
                        {
                            equipItem.prefixSlot.attachPrefix( 0, new Prefix( itemInfo.prefixCode1, itemInfo.blessed1 ) );
                        }
                        if(itemInfo.prefixCode2 != 0)
                        {
                            equipItem.prefixSlot.attachPrefix( 1, new Prefix( itemInfo.prefixCode2, itemInfo.blessed2 ) );
                        }
                        if(itemInfo.optionCode1 != 0)
                        {
                            equipItem.setOptions( itemInfo );
                        }

                        _rewardItem = equipItem;

                        // A uid of 0 means the item is not added to the inventory. It is still
                        // shown and kept as _rewardItem, and a full-inventory caution is set.
                        if(itemInfo.uid != 0)
                        {
                            Singleton<Account>.instance.inventory.addNewID( _rewardItem.itemId );
                            Singleton<Account>.instance.inventory.addItem( _rewardItem );
                        }
                        else
                        {                            
                            _hasCautionMsg = true;
                            cautionLabel.text = L10n.getText("txt_msg_full_inven_noreward");
                        }

                        itemIcon.setItemInfo(_rewardItem);
                    }
                
                    break;
                }
                // Adds itemCount scrolls, each with the same id and level 0. A count of 0 adds
                // none but still shows the icon. _rewardItem stays null here, so no equipment
                // tooltip follows.
                case CodeType.Value.PREFIX: // 접두
                {
                    Singleton<Account>.instance.prefixInventory.dirty();
                    for (int i = 0; i < itemInfo.itemCount; ++i)
                    {
                        Singleton<Account>.instance.prefixInventory.addNewId((PrefixId)itemInfo.itemId);
                        Singleton<Account>.instance.prefixInventory.addScroll(new PrefixData(itemInfo.itemDataCode, (PrefixId)itemInfo.itemId, 0));
                    }
                    
                    _isNotTooltip = true;
                    dimButton.enabled = true;

                     itemIcon.setPrefixInfo( new PrefixData(itemInfo.itemDataCode, (PrefixId)itemInfo.itemId, 0) );
                    break;
                }
            }
            
            // Runs after the inventory has already been credited, so clearing the reward only
            // affects what the reveal shows next.
            clearRewardItemForTutorial();
        }
        
        /// <summary>
        /// When the tutorial check passes, the reward is cleared, and showItemInTheBox then skips
        /// the tooltip and member list for it.
        /// </summary>
        private void clearRewardItemForTutorial()
        {
            // 마이 아바타에 튜토리얼이 진행 중이고, 최초 1회만 보여줘야하는 부분
            if(ContentHelper.Avatar.hasTutorialStageLimits(StageType.Value.Mission, Protocol.TutorialCategory.equipEnchant))
            {
                _rewardItem = null;
            }
        }

        /// <summary>
        /// Sequences the reveal: play the sound, wait for the box animation, then either start the
        /// tutorial result shortcut or pause 1.5 s and call showItemInTheBox. On the tutorial path
        /// outside the result menu, the coroutine just ends, and nothing after it clears the
        /// effect.
        /// </summary>
        private IEnumerator doCheckItemReward() 
        {
            MonoSingleton<AudioManager>.instance.playEffectSound("UI_Success_001");

            // 애니메이션 이벤트 이슈로 미리 체크하지 않고,
            // 일단 애니메이션이 재생되지 않은 상황을 대비해서 한번 쉬어준다.
            yield return null;

            // Polled every frame instead of relying on an animation event.
            while( spriteAnimation.isPlaying )
                yield return null;

            // 튜토리얼에서는 modal이니까 tooltip 안뜨게 강제로 수정.
            if(MonoSingleton<TutorialManager>.hasInstance() && MonoSingleton<TutorialManager>.instance.isPlaying())
            {
                if (_popupMenuTarget == PopupMenuTarget.ResultMenu)
                {
                    _waitAndShowClearReportCoroutine = StartCoroutine(waitAndShowClearReport());
                    cautionLabel.enabled = _hasCautionMsg;
                }
                yield break;
            }
            yield return new WaitForSeconds(1.5f);
             
            showItemInTheBox();
        }

        /// <summary>
        /// Called after the wait, or directly by gevSkip. The first block handles only
        /// non-consumable rewards with a nonzero itemId, and it runs for equipment in practice. The
        /// second block starts the follow-up timer for the active target. In Default mode only one
        /// of the two blocks starts the tooltip, because _isNotTooltip is never set for equipment.
        /// </summary>
        private void showItemInTheBox()
        {
            effect.SetActive(false);

            if (_rewardItem != null && DataCode.getCodeType(_rewardItem.itemCode) != CodeType.Value.CONSUMABLE_ITEM && _rewardItem.itemId != 0)
            {
                if(_popupMenuTarget == PopupMenuTarget.ResultMenu)
                {
                    showItemTooltipButtonCollider.gameObject.SetActive(_isTooltipButtonActive);

                    // 결과창의 경우 마지막 대기시간에 이 코드가 필요.
                    if ( !_doNotCheckEquipableMembers )
                    {
                        // The returned bool is not used.
                        checkEquipableMembers(_rewardItem as EquipmentItem);
                        // 결과창 뜨기 대략 1초 전엔 보상이니, 스킵 시 아이템 툴팁만 뜨도록=_=                    
                        _animationEventHandler.disableSkipBtn();
                    }
                }
                else if(_popupMenuTarget == PopupMenuTarget.ExpeditionReward)
                {
                    showItemTooltipButtonCollider.gameObject.SetActive(false);
                }
                else
                {
                    _showItemTooltipCoroutine = StartCoroutine( showItemTooltipAutomatically() );
                }
            }            

            if (_popupMenuTarget == PopupMenuTarget.ResultMenu)
            {
                _waitAndShowClearReportCoroutine = StartCoroutine(waitAndShowClearReport());
                cautionLabel.enabled = _hasCautionMsg;
            }
            else if (_popupMenuTarget == PopupMenuTarget.ExpeditionReward)
            {
                _showExpeditionRewardCoroutine = StartCoroutine(showExpeditionReward());
            }
            else if(_isNotTooltip)
            {
                _showItemTooltipCoroutine = StartCoroutine( showItemTooltipAutomatically() );
            }
        }

        /// <summary>
        /// Stops the pending timers except _waitAndShowClearReportCoroutine, because that coroutine
        /// is the one calling this. The dialog stays active while a tooltip is open in the
        /// hierarchy.
        /// </summary>
        private void closeResultItem()
        {
            if (_showItemTooltipCoroutine != null)
            {
                StopCoroutine(_showItemTooltipCoroutine);
                _showItemTooltipCoroutine = null;
            }

            if(_doCheckItemRewardCoroutine != null)
            {
                StopCoroutine(_doCheckItemRewardCoroutine);
                _doCheckItemRewardCoroutine = null;
            }
            
            if(_showExpeditionRewardCoroutine != null)
            {
                StopCoroutine(_showExpeditionRewardCoroutine);
                _showExpeditionRewardCoroutine = null;
            }

            if (tooltip != null && tooltip.gameObject.activeInHierarchy)
            {}
            else
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Gives the player time to look at the reward before the rank report. Example: a normal
        /// item waits 3 s, while an item for which equipablePartyMemberList.isUpperItem() is true
        /// waits 4.5 s. Without a clear result menu it only waits.
        /// </summary>
        private IEnumerator waitAndShowClearReport()
        {
            float waitTime = 3f;
            if(equipablePartyMemberList != null && equipablePartyMemberList.isUpperItem())
            {
                waitTime = 4.5f;
            }
            yield return new WaitForSeconds(waitTime);
            if(null != _clearResultMenu)
            {
                _clearResultMenu.showClearRankReport();

                closeResultItem();
            }
        }

        private IEnumerator showItemTooltipAutomatically()
        {
            yield return new WaitForSeconds(0.5f);

            showItemTooltip();
        }

        /// <summary>
        /// After 1 s the dialog ends its effect and closes itself through gevClose, which now
        /// passes its guard. Then the stored expedition callback is invoked.
        /// </summary>
        private IEnumerator showExpeditionReward()
        {
            yield return new WaitForSeconds(1f);
            effect.SetActive(false);
            _isPlayingGotchaffect = false;
            gevClose();
            
            if (_showExpeditionPopup != null)
            {
                _showExpeditionPopup();
                _showExpeditionPopup = null;
            }
        }

        /// <summary>
        /// Called by the auto timer or by the tooltip button. Clearing the effect flag first lets
        /// gevClose work again, even for rewards that return early without a tooltip.
        /// </summary>
        private void showItemTooltip()
        {
            effect.SetActive(false);
            _isPlayingGotchaffect = false;

            if(_isNotTooltip)
            {
                // 일단 재료는 툴팁 보여주지 않도록
                return;
            }

            // The tooltip is made under this dialog's parent, not under the dialog itself.
            tooltip = GUIObject.activate<ItemTooltip>(ref tooltipObj, "ItemToolTip", this.transform.parent);
            if ( _clearResultMenu != null )
            {
                _clearResultMenu.setTooltip(tooltip);
                tooltip.doSomethingAfterEquip(new System.Action(_clearResultMenu.hideEquippedItem));
                tooltip.setResultMenuDim();
                tooltip.setClearResultMenu( _clearResultMenu );
            }
            // Centers the tooltip horizontally and keeps its current vertical position.
            tooltipObj.transform.localPosition = new Vector3(0, tooltipObj.transform.localPosition.y, 0);
            tooltip.setItemBoxGotcha(this);
            
            // The result menu passes TooltipSource.ClearResult and a setItemDesc callback, so the
            // icon label follows changes made in the tooltip. Other targets pass
            // TooltipSource.ItemBox and forward gameInfoUI.
            if (_popupMenuTarget == PopupMenuTarget.ResultMenu)
            {
                tooltip.display(_rewardItem, MonoSingleton<GameManager>.instance.getLocalPlayer(), MonoSingleton<GameManager>.instance.getLocalPlayer().avatar, TooltipSource.ClearResult);
                tooltip.updateItemIconWhenTooltipClose(new System.Action<string>(itemIcon.setItemDesc));
            }
            else
            {
                tooltip.display(_rewardItem, MonoSingleton<GameManager>.instance.getLocalPlayer(), MonoSingleton<GameManager>.instance.getLocalPlayer().avatar, TooltipSource.ItemBox);
                tooltip.gameInfoUI = gameInfoUI;
            }  
        }

        private void showMessageWhenTooltipClose(string msg)
        {
            this.cautionLabel.enabled = true;
            this.cautionLabel.text = msg;

            this.equipablePartyMemberList.closeMembers();
        }

        /// <summary>
        /// Opens the party member list with the members who can equip the item, along with their
        /// battle-power comparison. It returns true in every case.
        /// </summary>
        private bool checkEquipableMembers(EquipmentItem equipItem)
        {
            Account account = Singleton<Account>.instance;
            var equipableAvatarList = account.getEquipableCurrentMember(equipItem);            

            equipablePartyMemberList.openMembersAndGetItemBattlePower(equipItem, equipableAvatarList, _clearResultMenu);

            return true;
        }

        /// <summary>
        /// Skipping is refused during a tutorial on the result menu, so that forced flow keeps its
        /// timing. Otherwise all four timers are stopped before showItemInTheBox restarts the ones
        /// it needs. On the result menu this starts the clear-report wait again from its full
        /// length.
        /// </summary>
        public void gevSkip()
        {
            if(MonoSingleton<TutorialManager>.hasInstance() && MonoSingleton<TutorialManager>.instance.isPlaying()
                && _popupMenuTarget == PopupMenuTarget.ResultMenu)
            {
                return;
            }

            skipAnimation();

            if (_showItemTooltipCoroutine != null)
            {
                StopCoroutine(_showItemTooltipCoroutine);
                _showItemTooltipCoroutine = null;
            }
            if(_doCheckItemRewardCoroutine != null)
            {
                StopCoroutine(_doCheckItemRewardCoroutine);
                _doCheckItemRewardCoroutine = null;
            }
            if(_showExpeditionRewardCoroutine != null)
            {
                StopCoroutine(_showExpeditionRewardCoroutine);
                _showExpeditionRewardCoroutine = null;
            }

            if(_waitAndShowClearReportCoroutine != null)
            {
                StopCoroutine(_waitAndShowClearReportCoroutine);
                _waitAndShowClearReportCoroutine = null;
            }

            spriteAnimation.Pause();
            // Shows the last frame, so the box looks fully opened once it is paused.
            sprite.sprite2D = spriteAnimation.frames[ spriteAnimation.frames.Length - 1 ];

            showItemInTheBox();
        }

        /// <summary>
        /// Moves the DropBoxAni clip to the time of frame 60. Example: at 30 fps, time becomes 60 /
        /// 30 = 2 s.
        /// </summary>
        private void skipAnimation()
        {
            AnimationState dropBoxAni = effectAnimation["DropBoxAni"];
            float frameRate = dropBoxAni.clip.frameRate;
            dropBoxAni.time = 60f / frameRate;            
        }

        /// <summary>
        /// Public entry for the tooltip button collider; it opens the tooltip without waiting.
        /// </summary>
        public void gevShowItemTooltip()
        {            
            showItemTooltip();
        }

        /// <summary>
        /// Ignored while the reveal effect is still playing. If a clear report was still pending,
        /// it is shown now rather than lost, and then the dialog is hidden.
        /// </summary>
        public void gevClose()
        {
            if ( _isPlayingGotchaffect )
                return;

            if(_showItemTooltipCoroutine != null)
            {
                StopCoroutine(_showItemTooltipCoroutine);
                _showItemTooltipCoroutine = null;
            }                

            if(_doCheckItemRewardCoroutine != null)
            {
                StopCoroutine(_doCheckItemRewardCoroutine);
                _doCheckItemRewardCoroutine = null;
            }

            if(_showExpeditionRewardCoroutine != null)
            {
                StopCoroutine(_showExpeditionRewardCoroutine);
                _showExpeditionRewardCoroutine = null;
            }

            if(_waitAndShowClearReportCoroutine != null)
            {
                StopCoroutine(_waitAndShowClearReportCoroutine);
                _waitAndShowClearReportCoroutine = null;

                if(null != _clearResultMenu)
                {
                    _clearResultMenu.showClearRankReport();
                }
            }

            gameObject.SetActive(false);
        }
    }
}
