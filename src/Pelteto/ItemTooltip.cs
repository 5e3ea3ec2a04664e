/*
 * Fills one item tooltip from whichever display entry point the caller picks. Each entry point
 * first clears the per-open callbacks with reset, then stores its context, and then show writes
 * the texts through updateItemInfo and picks the buttons in updateButtons. The gev handlers are
 * the buttons' targets. The ones that reach the server change local state only in the success
 * callback, and on an error code they hand the code and retry to requestErrorAction instead.
 * Successful actions end in inventorySlotUpdate, updateGameInfo and gevClose, and gevClose runs
 * the close hooks registered through the set and do methods.
 */
namespace Pelteto
{
    using System;
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// The tooltip of one item: name, grade, stats, options and prefixes from the item's templates,
    /// and the buttons its source allows (equip, use, compose, prefix, ring toggle). Closing it
    /// hides its root and calls back whoever opened it.
    /// </summary>
    public class ItemTooltip : MonoBehaviour
    {
        /// <summary>
        /// Set only by the equipment display overload. Base shows the equipped-item label, and
        /// Target on a ring slot shows the ring toggle button.
        /// </summary>
        public enum CompareType
        {
            None,
            Target,
            Base,
        }

        [SerializeField] private GUIItemTooltip guiLinker;
        [SerializeField] private GameObject resultMenuDim;
        [SerializeField] private GameObject optionSuccessFx;
        [SerializeField] private GameObject optionFailFx;

        public GameObject mythEffectDim;
        public Animation mythOptionEffect;
        /// <summary>
        /// gevClose turns this off when it is assigned; nothing here turns it on.
        /// </summary>
        public GameObject disableObjectWhenTooltipClose;
        /// <summary>
        /// Optional; updateGameInfo refreshes it after a use, a sell or an equip.
        /// </summary>
        public DialogGameInfoUI gameInfoUI;

        // Ring compares swap which equipped ring stands on the right by calling the compare again.
        public Action<EquipSlot.Value, InventoryItem, InventoryItem, BaseCharacter, AvatarBase, bool, bool> compareRings;
        /// <summary>
        /// Passed as the third compareRings argument by gevToggleRing. reset clears it, so callers
        /// must set it after display.
        /// </summary>
        public InventoryItem rightItem;

        private InventoryItem _item;
        /// <summary>
        /// Invalid means no slot was given; gevEquip and showEquipment then fall back to the
        /// equipment's own slot.
        /// </summary>
        private EquipSlot.Value _equipSlot = EquipSlot.Value.Invalid;
        private CompareType _compareType;
        private BaseCharacter _character;
        private AvatarBase _avatar;
        /// <summary>
        /// When false, updateButtons hides lock, equip, sell, use and enhance, and gevLock,
        /// gevMythOption and openPrefix do nothing.
        /// </summary>
        private bool _myInfo;
        /// <summary>
        /// Inventory allows sell and use; EquipCompose hides the owner buttons and shows compose
        /// instead.
        /// </summary>
        private TooltipSource _source;
        private ItemComposeOption _composeOption;
        /// <summary>
        /// Set by skipPrefixAttach and passed to every prefix popup opened until the next reset.
        /// </summary>
        private PrefixData _prefixToAttach;
        /// <summary>
        /// Captured in Awake so that tooltipCenterPostion can move the tooltip back after centering
        /// it at x = 0.
        /// </summary>
        private float _defaultPositionX;

        private Action<bool> _slotUpdate;
        /// <summary>
        /// The paired compare tooltip; gevClose closes it as well.
        /// </summary>
        private GameObject _otherTooltip;
        /// <summary>
        /// These factories are called at click time, and the popup each returns gets the current
        /// item.
        /// </summary>
        private Func<PrefixController> _openPrefix;
        private Func<ItemEnhance> _openEnhance;
        private Func<CostumeEnhance> _openCostumeEnhance;
        private Action<ItemId> _composeRegistration;
        private Action<ItemId> _composeRelease;
        private Action _composeClose;
        private Action _characterSlotAction;
        private Action _afterEquip;
        private Action _onClose;
        private Action<string> _itemIconOnClose;
        private ClearResultMenu _clearResultMenu;
        private DialogItemboxGotcha _itemBoxGotcha;
        private GameObject _mythOptionObject;

        void Awake()
        {
            _defaultPositionX = transform.localPosition.x;
        }

        public void display(EquipSlot.Value equipSlot, InventoryItem item, CompareType compareType, BaseCharacter character, AvatarBase avatarBase, bool myInfo,
            Action<bool> slotUpdate, Action<ItemId> removeItem, Func<PrefixController> openPrefix, Func<ItemEnhance> openEnhance, TooltipSource source, GameObject otherTooltip)
        {
            // reset must run first. It clears every per-open callback, so anything assigned before
            // it would be wiped.
            reset();
            _equipSlot = equipSlot;
            _compareType = compareType;
            _slotUpdate = slotUpdate;
            _openPrefix = openPrefix;
            _openEnhance = openEnhance;
            _otherTooltip = otherTooltip;
            show(item, character, avatarBase, myInfo, source);
        }

        /// <summary>
        /// myInfo is fixed to true here, so the prefix and enhance paths stay open for costumes.
        /// </summary>
        public void display(CostumeItem costume, BaseCharacter character, AvatarBase avatarBase, Action<bool> slotUpdate,
            Func<PrefixController> openPrefix, Func<CostumeEnhance> openCostumeEnhance, TooltipSource source)
        {
            reset();
            _slotUpdate = slotUpdate;
            _openPrefix = openPrefix;
            _openCostumeEnhance = openCostumeEnhance;
            show(costume, character, avatarBase, true, source);
        }

        /// <summary>
        /// A reward, box or material item: the avatar's own, shown without a slot to compare.
        /// </summary>
        public void display(InventoryItem item, BaseCharacter character, AvatarBase avatarBase, TooltipSource source)
        {
            reset();
            EquipmentItem equipment = item as EquipmentItem;
            // Non-equipment gets Invalid, which also keeps the ring toggle hidden.
            _equipSlot = equipment != null ? equipment.getEquipSlot() : EquipSlot.Value.Invalid;
            show(item, character, avatarBase, true, source);
        }

        public void displayCompose(InventoryItem item, EquipSlot.Value equipSlot, TooltipSource source, ItemComposeOption option,
            Action<ItemId> registration, Action<ItemId> release, Action closeTooltip, Func<PrefixController> openPrefix, Func<ItemEnhance> openEnhance)
        {
            reset();
            _equipSlot = equipSlot;
            _composeOption = option;
            _composeRegistration = registration;
            _composeRelease = release;
            _composeClose = closeTooltip;
            _openPrefix = openPrefix;
            _openEnhance = openEnhance;
            // No character is passed, so showEquipment leaves the battle power line blank. The
            // avatar is the account's active one.
            show(item, null, Singleton<Account>.instance.activeAvatar, true, source);
        }

        /// <summary>
        /// A catalog entry: the equipment's template at level 1, dimmed when not owned.
        /// </summary>
        public void displayCatalog(EquipTemplate template, bool owned)
        {
            reset();
            gameObject.SetActive(template != null);
            if (template == null)
            {
                return;
            }

            // Built only to feed updateItemInfo, with ItemId.invalid, level 1 and the template's
            // own grade.
            EquipmentItem item = new EquipmentItem(ItemId.invalid, template, 1, 0, (byte)template.itemGrade, 0);
            _item = item;
            updateItemInfo(item);
            guiLinker.setCatalogEquipmentnfo(template, owned);
            // show and updateButtons are not called here, so this leaves those actions hidden,
            // including any left from the previous display.
            hideButtons();
        }

        /// <summary>
        /// Stores the item as the current one and rewrites every text from it; enhancement and
        /// updateDisplayItemID reuse it to refresh the same tooltip.
        /// </summary>
        public void updateItemInfo(InventoryItem item)
        {
            _item = item;
            DataCode.Value code = item.itemCode;
            guiLinker.name.text = ContentHelper.Item.getItemName(code);
            guiLinker.message.text = L10n.getDataCodeDesc(code);
            guiLinker.setItemInfo(item);
            // Options are blanked first because showEquipment fills only as many labels as there
            // are valid options; for example, 2 valid codes leave option[2] onward empty.
            for (int i = 0; i < guiLinker.option.Length; ++i)
            {
                guiLinker.option[i].text = string.Empty;
            }

            EquipmentItem equipment = item as EquipmentItem;
            CostumeItem costume = item as CostumeItem;
            if (equipment != null)
            {
                showEquipment(equipment);
                showPrefixes(equipment.prefixSlot);
            }
            else if (costume != null)
            {
                guiLinker.grade.text = string.Empty;
                guiLinker.equipType.text = string.Empty;
                guiLinker.needLevel.text = string.Empty;
                showPrefixes(costume.prefixSlot);
            }
            else
            {
                guiLinker.grade.text = string.Empty;
                guiLinker.equipType.text = string.Empty;
                guiLinker.needLevel.text = string.Empty;
                guiLinker.attribute.text = string.Empty;
                guiLinker.attributeValue.text = string.Empty;
                guiLinker.battlePower.text = string.Empty;
                // Items without a prefix slot hide both prefix panels; showPrefix turns them back
                // on for equipment and costumes.
                guiLinker.getPrefixFirst().root.SetActive(false);
                guiLinker.getPrefixSecond().root.SetActive(false);
            }
        }

        /// <summary>
        /// The prefix tutorial swaps the shown item for the one the server just gave.
        /// </summary>
        public void updateDisplayItemID(ItemId itemId)
        {
            // An id not found in the account inventory leaves the tooltip unchanged.
            InventoryItem item = Singleton<Account>.instance.inventory.getItemByItemId(itemId);
            if (item != null)
            {
                updateItemInfo(item);
            }
        }

        public void inventorySlotUpdate(bool shouldUpdateAvatar)
        {
            // true asks the opener to refresh the avatar too, which onEquipped always passes.
            if (_slotUpdate != null)
            {
                _slotUpdate(shouldUpdateAvatar);
            }
        }

        public void tooltipCenterPostion(bool center)
        {
            // center true puts x at 0 and false restores the x saved in Awake; y and z are kept.
            Vector3 position = transform.localPosition;
            position.x = center ? 0f : _defaultPositionX;
            transform.localPosition = position;
        }

        /// <summary>
        /// These registrations are not cleared by reset, so they hold for every later display of
        /// this tooltip until they are replaced.
        /// </summary>
        public void setCharacterSlotAction(Action action)
        {
            _characterSlotAction = action;
        }

        public void doSomethingAfterEquip(Action action)
        {
            _afterEquip = action;
        }

        public void doSomethingWhenTooltipClose(Action action)
        {
            _onClose = action;
        }

        public void updateItemIconWhenTooltipClose(Action<string> setItemDesc)
        {
            // gevClose calls this with the shown item's name.
            _itemIconOnClose = setItemDesc;
        }

        public void setResultMenuDim()
        {
            // Stays on until the next reset or gevClose turns it off.
            resultMenuDim.SetActive(true);
        }

        public void setClearResultMenu(ClearResultMenu clearResultMenu)
        {
            _clearResultMenu = clearResultMenu;
        }

        public void setItemBoxGotcha(DialogItemboxGotcha itemBoxGotcha)
        {
            _itemBoxGotcha = itemBoxGotcha;
        }

        /// <summary>
        /// Opened from the prefix screen with a prefix already picked: the prefix popup opens at
        /// once on the first empty slot. null only clears the pick.
        /// </summary>
        public void skipPrefixAttach(PrefixData prefixData)
        {
            // Stored before the checks, so an early return still keeps the pick for the prefix
            // buttons.
            _prefixToAttach = prefixData;
            ItemPrefixSlot prefixSlot = getPrefixSlot();
            if (prefixData == null || prefixSlot == null)
            {
                return;
            }

            // For example, with slot 0 filled and slot 1 empty this opens index 1. When every slot
            // is filled, nothing opens but the pick stays.
            for (int i = 0; i < ItemPrefixSlot.MaxPrefixCount; ++i)
            {
                if (!prefixSlot.isPrefixSlotIsFilled(i))
                {
                    openPrefix(i);
                    return;
                }
            }
        }

        public void playOptionSuccessEffect(Action onEnd)
        {
            // Both effects play the same mythOptionEffect animation; only the shown object
            // differs.
            StartCoroutine(playOptionEffect(optionSuccessFx, onEnd));
        }

        public void playOptionFailEffect(Action onEnd)
        {
            StartCoroutine(playOptionEffect(optionFailFx, onEnd));
        }

        public void gevToggleRing()
        {
            if (compareRings == null)
            {
                return;
            }

            // Picks the opposite ring: LeftRing goes to RightRing, and any other slot goes to
            // LeftRing.
            EquipSlot.Value otherRing = _equipSlot == EquipSlot.Value.LeftRing ? EquipSlot.Value.RightRing : EquipSlot.Value.LeftRing;
            // Re-runs the compare with the opposite ring's equipped item, rightItem and the
            // current context; reset clears compareRings, so this works only when it is set after
            // the display.
            compareRings(otherRing, _avatar.getEquippedItem(otherRing), rightItem, _character, _avatar, _myInfo, false);
        }

        public void gevToggleDesc()
        {
            // Flips the flag before guiLinker redraws the message.
            guiLinker.toggleOn = !guiLinker.toggleOn;
            guiLinker.toggleMessage();
        }

        /// <summary>
        /// Takes the item off when the avatar wears it, otherwise puts it on in the tooltip's slot.
        /// </summary>
        public void gevEquip()
        {
            EquipmentItem equipment = _item as EquipmentItem;
            // Costumes are handled first and need an avatar; the equipment path below needs both
            // an EquipmentItem and an avatar.
            if (_item is CostumeItem && _avatar != null)
            {
                wearCostume((CostumeItem)_item);
                return;
            }
            if (equipment == null || _avatar == null)
            {
                return;
            }

            // A valid tooltip slot wins, so a ring shown for RightRing is put on there rather than
            // in the item's default slot.
            EquipSlot.Value slot = EquipSlot.isValid(_equipSlot) ? _equipSlot : equipment.getEquipSlot();
            if (_avatar.getEquippedItemByItemId(equipment.itemId) != null)
            {
                // An item this avatar already wears is taken off from the slot it actually
                // occupies, not from the tooltip's slot.
                Singleton<EquipController>.instance.reqUnEquip(_avatar, equipment, _avatar.getItemSlot(equipment.itemId), onEquipped);
            }
            else if (_avatar is Supporter)
            {
                // Supporters use their own equip request; every branch ends in onEquipped.
                Singleton<EquipController>.instance.reqEquipSupporter(_avatar, equipment, slot, onEquipped);
            }
            else
            {
                Singleton<EquipController>.instance.reqEquip(_avatar, equipment, slot, onEquipped);
            }
        }

        public void gevUseItem()
        {
            // Captured now, so the callback works on this item even if the tooltip shows another
            // one before the reply.
            InventoryItem item = _item;
            Account account = Singleton<Account>.instance;
            MonoSingleton<SessionManager>.instance.useItem(account.id, item.itemId, (resultCode, retry) =>
            {
                if (!SessionManager.isOK(resultCode))
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(resultCode, retry);
                    return;
                }

                // The inventory consumes by item code, while the server was sent the item id.
                account.inventory.use(item.itemCode);
                inventorySlotUpdate(false);
                updateGameInfo();
                gevClose();
            });
        }

        /// <summary>
        /// Locks or unlocks the equipment; the local state changes only after the server accepts it.
        /// </summary>
        public void gevLock()
        {
            EquipmentItem equipment = _item as EquipmentItem;
            if (equipment == null || !_myInfo)
            {
                return;
            }

            // Toggles the lock: 1 becomes 0, and any other value becomes 1.
            byte state = (byte)(equipment.lockState == 1 ? 0 : 1);
            MonoSingleton<SessionManager>.instance.lockItem(Singleton<Account>.instance.id, equipment.itemId, state, (resultCode, value, retry) =>
            {
                if (!SessionManager.isOK(resultCode))
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(resultCode, retry);
                    return;
                }

                // Writes the state computed before the request, and only on success, so a failed
                // call leaves the item as it was.
                equipment.lockState = state;
                guiLinker.setItemLockState(state);
                updateButtons();
                inventorySlotUpdate(false);
            });
        }

        /// <summary>
        /// Sells the bag's equipment for the gold the server gives (PublicResult.result) after a yes.
        /// </summary>
        public void gevSell()
        {
            InventoryItem item = _item;
            Account account = Singleton<Account>.instance;
            // The price comes from the local inventory by level and grade. The casts rely on
            // updateButtons showing the sell button only for equipment.
            uint gold = account.inventory.getSellGoldAmount(((EquipmentItem)item).level, ((EquipmentItem)item).grade);
            MonoSingleton<CommonMessageBox>.instance.showYesNo(string.Format(L10n.getText("txt_prefix_sell"), gold), L10n.getText("txt_ui_sell"), string.Empty, (MessageBoxAction action) =>
            {
                if (action != MessageBoxAction.Yes)
                {
                    return;
                }

                MonoSingleton<SessionManager>.instance.sellItem(account.id, item.itemId, (resultCode, value, retry) =>
                {
                    if (!SessionManager.isOK(resultCode))
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(resultCode, retry);
                        return;
                    }

                    MonoSingleton<ContentManager>.instance.pushGameConfig(ConsumableItemType.Gold, (uint)value.result);
                    // The item is removed only after the server accepts; the opener's slots and
                    // the game info then refresh before closing.
                    account.inventory.removeItem(item.itemId);
                    inventorySlotUpdate(false);
                    updateGameInfo();
                    gevClose();
                });
            });
        }

        /// <summary>
        /// Opens the myth option popup of a mythic equipment: its option's steps, a change to another option, and its info.
        /// </summary>
        public void gevMythOption()
        {
            EquipmentItem equipment = _item as EquipmentItem;
            // Only Mythic equipment that belongs to the viewer.
            if (equipment == null || equipment.grade != ItemGrade.Value.Mythic || !_myInfo)
            {
                return;
            }

            // Created under the tooltip's parent rather than the tooltip, so hiding the tooltip
            // does not hide the popup.
            DialogMythOptionPopup popup = GUIObject.activate<DialogMythOptionPopup>(ref _mythOptionObject, "DialogMythOptionPopup", transform.parent);
            // Gets this tooltip along with the item.
            popup.openMythOptionPopup(equipment, this);
        }

        public void gevCompose()
        {
            // Registeration calls the registration callback; any other option calls release.
            Action<ItemId> action = _composeOption == ItemComposeOption.Registeration ? _composeRegistration : _composeRelease;
            if (action != null)
            {
                action(_item.itemId);
            }
            // Closes even when no callback was set; gevClose also runs _composeClose.
            gevClose();
        }

        public void gevEnhance()
        {
            EquipmentItem equipment = _item as EquipmentItem;
            if (equipment != null && _openEnhance != null)
            {
                // Equipment is checked first, and its enhance reports back through onEnhanced with
                // the popup's own flag.
                _openEnhance().open(equipment, onEnhanced);
                return;
            }

            CostumeItem costume = _item as CostumeItem;
            if (costume != null && _openCostumeEnhance != null)
            {
                // A costume enhance replaces _item with the upgraded costume before the refresh,
                // and always asks for an avatar update.
                _openCostumeEnhance().open(costume, upgraded => { _item = upgraded; onEnhanced(true); });
            }
        }

        public void gevPrefixFirst()
        {
            // Indexes 0 and 1 match the two panels filled by showPrefixes.
            openPrefix(0);
        }

        public void gevPrefixSecond()
        {
            openPrefix(1);
        }

        public void gevClose()
        {
            // Hides the tooltip first, then runs the close hooks, and closes the paired tooltip
            // last.
            gameObject.SetActive(false);
            resultMenuDim.SetActive(false);
            if (disableObjectWhenTooltipClose != null)
            {
                disableObjectWhenTooltipClose.SetActive(false);
            }
            if (_clearResultMenu != null)
            {
                _clearResultMenu.hideRewardItemWhenCloseTooltip();
            }
            if (_itemIconOnClose != null && _item != null)
            {
                // Sends the item's name to the registered callback, and only once an item has been
                // shown.
                _itemIconOnClose(ContentHelper.Item.getItemName(_item.itemCode));
            }
            if (_composeClose != null)
            {
                _composeClose();
            }
            if (_onClose != null)
            {
                _onClose();
            }
            // A compared pair closes together.
            if (_otherTooltip != null && _otherTooltip.activeSelf)
            {
                _otherTooltip.GetComponent<ItemTooltip>().gevClose();
            }
        }

        /// <summary>
        /// Clears only per-open state; _item, _avatar, _character, _equipSlot and the set/do
        /// registrations are kept.
        /// </summary>
        private void reset()
        {
            _compareType = CompareType.None;
            _slotUpdate = null;
            _otherTooltip = null;
            _openPrefix = null;
            _openEnhance = null;
            _openCostumeEnhance = null;
            _composeRegistration = null;
            _composeRelease = null;
            _composeClose = null;
            _prefixToAttach = null;
            compareRings = null;
            rightItem = null;
            // A dim set by setResultMenuDim never carries into the next display.
            resultMenuDim.SetActive(false);
        }

        private void show(InventoryItem item, BaseCharacter character, AvatarBase avatarBase, bool myInfo, TooltipSource source)
        {
            _character = character;
            _avatar = avatarBase;
            _myInfo = myInfo;
            _source = source;
            // A null item hides the tooltip and skips the rest; _item keeps its previous value.
            gameObject.SetActive(item != null);
            if (item == null)
            {
                return;
            }

            updateItemInfo(item);
            // updateButtons reads the _item that updateItemInfo just stored, so it must come
            // second.
            updateButtons();
        }

        private void showEquipment(EquipmentItem equipment)
        {
            EquipTemplate template = equipment.itemTemplate;
            guiLinker.grade.text = Colors.makeColorNGUIText(ItemGrade.getText(equipment.grade), Colors.getGradeColor(equipment.grade));
            guiLinker.equipType.text = EquipType.getString(equipment.equipType);
            // With an avatar, the level text is compared against the avatar's current level;
            // otherwise it is plain "Lv" plus the item's level.
            guiLinker.needLevel.text = _avatar != null ? equipment.getComparedLevelText(_avatar.currentLevel) : "Lv" + L10n.toIntString(equipment.level);
            guiLinker.setItemLockState(equipment.lockState);

            // Weapons whose main stat is attack show attack; everything else shows defense. Both
            // are computed from the template by enchant, level and grade.
            bool attack = EquipSlot.isWeaponHasAttackPointAsMainStat(equipment.equipType);
            guiLinker.attribute.text = L10n.getText(attack ? "txt_ui_ability_attack" : "txt_ui_ability_defense");
            int point = attack ? template.getAttackPoint(equipment.enchant, equipment.level, equipment.grade)
                : template.getDefensePoint(equipment.enchant, equipment.level, equipment.grade);
            guiLinker.attributeValue.text = L10n.toIntString(point);

            int optionIndex = 0;
            // Invalid codes are skipped instead of leaving gaps: options [A, invalid, B] fill
            // option[0] with A and option[1] with B. The loop stops when the labels run out.
            for (int i = 0; i < equipment.options.Length && optionIndex < guiLinker.option.Length; ++i)
            {
                if (DataCode.isValid(equipment.options[i]))
                {
                    guiLinker.option[optionIndex++].text = L10n.getDataCodeName(equipment.options[i]);
                }
            }

            // The change in battle power if the shown character wore this item instead.
            guiLinker.battlePower.text = string.Empty;
            // Shown only for an item this avatar doesn't already wear and can equip, and only when
            // there is a character; otherwise the line stays blank.
            if (_avatar != null && _character != null && _avatar.getEquippedItemByItemId(equipment.itemId) == null && equipment.canEquip(_avatar))
            {
                EquipSlot.Value slot = EquipSlot.isValid(_equipSlot) ? _equipSlot : equipment.getEquipSlot();
                guiLinker.battlePower.text = L10n.getUpperArrowNumber(_avatar.compareEquipmentBattlePower(_character, equipment, slot));
            }
        }

        private void showPrefixes(ItemPrefixSlot prefixSlot)
        {
            showPrefix(guiLinker.getPrefixFirst(), prefixSlot, 0);
            showPrefix(guiLinker.getPrefixSecond(), prefixSlot, 1);
            guiLinker.updatePrefixUI(prefixSlot);
        }

        private void showPrefix(GuiItemPrefix gui, ItemPrefixSlot prefixSlot, int index)
        {
            // The panel is always shown for equipment and costumes; an empty slot is cleared
            // rather than hidden.
            gui.root.SetActive(true);
            if (!prefixSlot.isPrefixSlotIsFilled(index))
            {
                gui.clearPrefixInfo();
                return;
            }

            DataCode.Value code = prefixSlot.prefix[index].asDataCode;
            gui.icon.enabled = true;
            gui.icon.atlas = ContentHelper.Item.getAtlas(code);
            gui.icon.spriteName = ContentHelper.Item.getIconName(code);
            gui.grade.spriteName = ContentHelper.Item.getGradeSpriteName(code);
            gui.grade.transform.localScale = Vector.one3;
            gui.name.text = L10n.getDataCodeName(code);
            gui.option.text = L10n.getDataCodeDesc(code);
            // The blessed mark shows for any nonzero blessedType.
            gui.blessedIcon.gameObject.SetActive(prefixSlot.prefix[index].blessedType != 0);
        }

        private void updateButtons()
        {
            hideButtons();
            EquipmentItem equipment = _item as EquipmentItem;
            // own means the viewer's item outside the compose screen, and it gates equip, sell,
            // use and enhance.
            bool own = _myInfo && _source != TooltipSource.EquipCompose;

            // The lock button shows for the viewer's equipment even on the compose screen.
            guiLinker.showLockBtn(_myInfo && equipment != null);
            CostumeItem costume = _item as CostumeItem;
            // Equip needs an avatar plus either equipment the avatar can wear or a costume whose
            // job type matches the avatar's job.
            guiLinker.equipButton.SetActive(own && _avatar != null && ((equipment != null && equipment.canEquip(_avatar))
                || (costume != null && costume.costumeTemplate.jobType == PlayerCode.getJobType(_avatar.dataCode))));
            if (guiLinker.equipButton.activeSelf)
            {
                // Decides between equip and unequip the same way gevEquip and wearCostume choose
                // their action.
                bool worn = costume != null ? _avatar.isCostumeWorn(costume.itemCode) : _avatar.getEquippedItemByItemId(equipment.itemId) != null;
                guiLinker.equipText.text = L10n.getText(worn ? "txt_ui_unequip" : "txt_ui_equip");
            }
            // Sell needs the inventory source, an unlocked item, and no avatar or an avatar that
            // doesn't wear the item.
            guiLinker.sellButton.SetActive(own && equipment != null && _source == TooltipSource.Inventory && equipment.lockState == EquipItemLock.None
                && (_avatar == null || _avatar.getEquippedItemByItemId(equipment.itemId) == null));
            guiLinker.equippedItemLabel.gameObject.SetActive(_compareType == CompareType.Base);
            guiLinker.toggleRingButton.SetActive(_compareType == CompareType.Target && EquipSlot.isSlotRing(_equipSlot));
            guiLinker.ConsumableUseButton.SetActive(own && _source == TooltipSource.Inventory && _item is ConsumableItem);
            guiLinker.enhanceButton.SetActive(own && ((equipment != null && _openEnhance != null) || (_item is CostumeItem && _openCostumeEnhance != null)));
            // Compose shows on the compose screen unless the view is a Result, whatever myInfo is.
            guiLinker.composeButton.SetActive(_source == TooltipSource.EquipCompose && _composeOption != ItemComposeOption.Result);
            guiLinker.toggleMessage();
        }

        private void hideButtons()
        {
            guiLinker.equipButton.SetActive(false);
            guiLinker.sellButton.SetActive(false);
            guiLinker.sellDisassmbelButton.SetActive(false);
            guiLinker.disassembleButton.SetActive(false);
            guiLinker.toggleRingButton.SetActive(false);
            guiLinker.ConsumableUseButton.SetActive(false);
            guiLinker.enhanceButton.SetActive(false);
            guiLinker.unitforumButton.SetActive(false);
            guiLinker.itemLevelUp.SetActive(false);
            guiLinker.composeButton.SetActive(false);
        }

        private ItemPrefixSlot getPrefixSlot()
        {
            // Returns null for items without a prefix slot, which makes skipPrefixAttach and
            // openPrefix do nothing.
            EquipmentItem equipment = _item as EquipmentItem;
            if (equipment != null)
            {
                return equipment.prefixSlot;
            }
            CostumeItem costume = _item as CostumeItem;
            return costume != null ? costume.prefixSlot : null;
        }

        private void openPrefix(int index)
        {
            ItemPrefixSlot prefixSlot = getPrefixSlot();
            // Needs a factory, a prefix slot and an item that belongs to the viewer.
            if (_openPrefix != null && prefixSlot != null && _myInfo)
            {
                _openPrefix().open(_item, prefixSlot, index, _prefixToAttach);
            }
        }

        private void onEquipped()
        {
            // Shared ending of equip, unequip and costume changes: refresh the slots with an
            // avatar update, run the registered hooks in order, then close.
            inventorySlotUpdate(true);
            if (_characterSlotAction != null)
            {
                _characterSlotAction();
            }
            if (_afterEquip != null)
            {
                _afterEquip();
            }
            if (_itemBoxGotcha != null)
            {
                _itemBoxGotcha.doAfterEquipItemDirectly();
            }
            updateGameInfo();
            gevClose();
        }

        /// <summary>
        /// Takes the costume off when the avatar wears it, otherwise puts it on; the avatar changes once the server keeps it.
        /// </summary>
        private void wearCostume(CostumeItem costume)
        {
            AvatarBase avatar = _avatar;
            // Sends Invalid when the costume is already worn, and the costume's own code
            // otherwise.
            DataCode.Value code = avatar.isCostumeWorn(costume.itemCode) ? DataCode.Value.Invalid : costume.itemCode;
            MonoSingleton<SessionManager>.instance.equipCostume(Singleton<Account>.instance.id, avatar.id, code, (resultCode, value, retry) =>
            {
                if (!SessionManager.isOK(resultCode))
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(resultCode, retry);
                    return;
                }

                // The avatar follows the code the server returns, not the one that was sent.
                if (DataCode.isValid(value.costume_code))
                {
                    avatar.wearCostume(value.costume_code);
                }
                else
                {
                    avatar.unwearCostume();
                }
                onEquipped();
            });
        }

        private void onEnhanced(bool shouldUpdateAvatar)
        {
            inventorySlotUpdate(shouldUpdateAvatar);
            // Refreshes from _item, which the costume path has already replaced with the upgraded
            // item.
            updateItemInfo(_item);
        }

        private void updateGameInfo()
        {
            if (gameInfoUI != null)
            {
                gameInfoUI.updateContent();
            }
        }

        private IEnumerator playOptionEffect(GameObject fx, Action onEnd)
        {
            fx.SetActive(true);
            mythOptionEffect.Play();
            // Waits one frame per pass until the animation ends. If the coroutine stops early, for
            // example because this object is deactivated, fx stays on and onEnd is never called.
            while (mythOptionEffect.isPlaying)
            {
                yield return null;
            }
            fx.SetActive(false);
            if (onEnd != null)
            {
                onEnd();
            }
        }
    }
}
