/*
 * Shows a 3D model of a player or NPC beside its equipment and pet slot widgets, and handles their
 * tooltips and click actions. A host first supplies delegates: battle power refresh, current tab
 * and empty-slot click. It then calls apply with an avatar. apply reloads the model only when the
 * avatar changes, and every successful call ends in updateSlot. updateSlot refills each equipment
 * slot from _avatarBase, sets the weapon placeholder icons, marks empty slots for which the
 * account's inventory holds a usable item, recomputes stats and fires the battle power delegate.
 * The gev methods are click handlers: the equipment ones go through setFocusItem, and the pet ones
 * open a purchase popup, pet management or a pet tooltip.
 */
using UnityEngine;

namespace Pelteto
{
/// <summary>
/// 3D character slot.
/// </summary>
public class CharacterSlot : MonoBehaviour
{
    //---------------------------------------------------------------------------------------------------
    // Inspector members.
    //---------------------------------------------------------------------------------------------------
    [SerializeField]
    private GameObject itemSlots;         // 2D cloth slot.

    //---------------------------------------------------------------------------------------------------
    public ShowWindowAvatar showWindowAvatar;           // Display the character.
    public GuiAvatarInfo avatarInfo;                    // Character information.
    [SerializeField]
    private ToolTipController tooltip;
    public delegate void dClickFilledSlot();
    public dClickFilledSlot clickFilledSlot;
    /// <summary>
    /// setFocusItem invokes this without a null check when an empty slot of the own character is
    /// clicked, passing the inventory tab that lists items for that slot, so it must be assigned
    /// before such a click.
    /// </summary>
    public delegate void dClickEmptySlot( InventoryTabType tabType );
    public dClickEmptySlot clickEmptySlot;
    /// <summary>
    /// Set through setBattlePowerLabel and invoked at the end of every updateSlot without a null
    /// check, so it must be assigned before apply or updateSlot runs.
    /// </summary>
    private DialogEquipment.dBattlePowerUpdate _updateLabel;            // Ability to update notifications because of the change of costume.
    /// <summary>
    /// Queried in setFocusItem for the current info tab, and only when _isCommonPopup is false.
    /// </summary>
    private DialogEquipment.dGetInfoTabType _currentTabType;

    /// <summary>
    /// Passed by ref to GUIObject.activate in gevLeftPet and gevRightPet, so both pet handlers
    /// share this one tooltip object field.
    /// </summary>
    private GameObject _petTooltipObject;
    private PetToolTip _petTooltip;

    //---------------------------------------------------------------------------------------------------
    private AvatarBase _avatarBase;
    /// <summary>
    /// Set in apply from the code type of the data code; setWeaponSlotBaseIcon uses it to choose
    /// between player and NPC templates.
    /// </summary>
    private bool isPlayer;
    /// <summary>
    /// When true, setFocusItem uses the avatar-info tooltip and never reads _currentTabType.
    /// </summary>
    private bool _isCommonPopup = false;
    /// <summary>
    /// True when the shown avatar is the local account's own; it gates the equipable markers and
    /// the empty-slot click action.
    /// </summary>
    private bool isMine
    {
        get;
        set;
    }
    //---------------------------------------------------------------------------------------------------
    // public members methods.
    //---------------------------------------------------------------------------------------------------
    public void setBattlePowerLabel( DialogEquipment.dBattlePowerUpdate updateLabel )
    {
        this._updateLabel = updateLabel;
    }
    public void setCurrentTabType(DialogEquipment.dGetInfoTabType tabtype)
    {
        _currentTabType = tabtype;
    }

    public void setCommonPopup(bool isCommonPopup)
    {
        _isCommonPopup = isCommonPopup;
    }

    /// <summary>
    /// Returns false and changes nothing for a null avatar. Pet slots are filled from the account
    /// only when myInfo is true. The model, _avatarBase and isMine change only when no avatar was
    /// shown before, the data code differs, or needUpdate is set. So re-applying the same avatar
    /// with a different myInfo keeps the earlier isMine unless needUpdate is true.
    /// </summary>
    public bool apply( AvatarBase avatarBase, bool myInfo = true, bool needUpdate = false)
    {
        if( avatarBase == null )
        {
            return false;
        }

        // Displays information on me.
        if (myInfo == true)
        {
            this.syncPetInfo(0, Singleton<Account>.instance.mainPet);
            this.syncPetInfo(1, Singleton<Account>.instance.subPet);
        }

		// If different from the previous display.
		if( (_avatarBase == null) || (_avatarBase.dataCode != avatarBase.dataCode ) || needUpdate )
        {
            _avatarBase = avatarBase;
            isMine = myInfo;
            
            AllowEventType allowEvent = AllowEventType.AllRotation;

            // A code type of 1 is treated as a player; any other type is loaded as an NPC.
            isPlayer = ((sbyte)DataCode.getCodeType(_avatarBase.dataCode) == 1);
            if( isPlayer )
            {
                this.showWindowAvatar.loadPlayer( avatarBase as Avatar, true, allowEvent, false, -1000f );

                // For the own character, while a square scene manager exists, the world player
                // model is refreshed as well. While that player is fishing, a flag defers the
                // refresh until fishing ends.
                if (MonoSingleton<SquareManager>.hasInstance() && myInfo)
                {
                    var squareManager = MonoSingleton<SquareManager>.instance;
                    if (squareManager.localPlayer.currentState.isFishing())
                    {
                        squareManager.localPlayer.setRefreshEquipmentWhenExitFishing(true);
                    }
                    else
                    {
                        squareManager.localPlayer.refreshEquipModel();
                    }
                }
            }
            else
            {
                this.showWindowAvatar.loadNpc(_avatarBase.dataCode, true, allowEvent, false, -1000f, 30, 1);
            }
        }

        updateSlot();
        return true;
    }
    /// <summary>
    /// Showing the appropriate equipment slot.
    /// </summary>
    /// <param name="show"></param>
    public void showEquipmentSlot( bool show )
    {
        this.itemSlots.SetActive( show );
    }

    /// <summary>
    /// When pet content is switched off in PropertyTable, every pet slot is forced hidden whatever
    /// show asks. Each slot is toggled through the parent of its icon transform. Lock overlays are
    /// recomputed only when showing, from the account's pet slot level.
    /// </summary>
    public void showPetSlot( bool show )
    {
        // pet on/off 
        if (!PropertyTable.enablePetContent)
            show = false;

        for (int i = 0; i < avatarInfo.petSlots.Length; ++i)
        {
            avatarInfo.petSlots[i].itemIconTransform.parent.gameObject.SetActive(show);
        }

        if (show)
        {
            foreach (var petslot in avatarInfo.petSlots)
            {
                petslot.petLock.SetActive(petslot.isShowLockUI());
            }
        }
    }
    /// <summary>
    /// Passed as the callback of the pet slot purchase popup; showing the pet slots again
    /// recomputes the lock overlays after the slot level changes.
    /// </summary>
    public void updatePetSlot(PetData petdata)
    {
        showPetSlot(true);
    }
    /// <summary>
    /// Depending on the character item to equip slot.
    /// </summary>
    public void updateSlot()
    {
        // Does nothing until apply has stored an avatar.
        if (_avatarBase == null)
            return;
        // Walks the EquipSlot values upward from MainWeapon while isValid holds; each value is
        // also the index into avatarInfo.slots.
        for (EquipSlot.Value type = EquipSlot.Value.MainWeapon; EquipSlot.isValid(type); ++type)
        {
            this.syncEquipInfo(type, _avatarBase.getEquippedItem(type));
        }
        setWeaponSlotBaseIcon();

        // Equipable markers are computed only for the own character, because the inventory checked
        // is the account's; for anyone else all markers are hidden.
        if (isMine)
        {
            checkEquipableItem();
        }

        else
        {
            for (int i = 0, cacheLength = avatarInfo.slots.Length; i < cacheLength; ++i)
            {
                GuiEquipSlot slot = avatarInfo.slots[i];
                slot.equipableIcon.gameObject.SetActive(false);
            }
        }
        
        // Stats are recomputed against the loaded model after the slots change, and then the
        // host's battle power delegate runs.
        this._avatarBase.updateStats( this.showWindowAvatar.loadedCharacter, true, false );
        this._updateLabel();
    }

    //---------------------------------------------------------------------------------------------------
    // Internal methods.
    //---------------------------------------------------------------------------------------------------

    // Match up the information on the equipment slot.
    private void syncEquipInfo( EquipSlot.Value equipSlot, EquipmentItem item )
    {
        // The slot array is indexed by the enum value. An item flagged isEquipNow plays the pop-in
        // tween only once, because playEquipFx clears the flag.
        GuiEquipSlot guiEquipSlot = avatarInfo.slots[(uint)equipSlot];
        guiEquipSlot.setItemInfo(item);

        // Every sync also switches this slot's attach effect off, so no attach effect is left
        // showing after updateSlot.
        if (item != null)
            guiEquipSlot.playEquipFx(item);

        //not used, trail remove
        guiEquipSlot.attachEffect.gameObject.SetActive(false);
    }
    /// <summary>
    /// Index 0 holds the main pet and index 1 the sub pet, as apply passes them.
    /// </summary>
    private void syncPetInfo(int index, PetData petData)
    {
        GuiPetSlot guiPetSlot = avatarInfo.petSlots[index];
        guiPetSlot.setPetInfo(petData, true,true);
    }

    /// <summary>
    /// Set to match equip_type.
    /// </summary>
    private void setWeaponSlotBaseIcon()
    {
        GuiEquipSlot rightHand = avatarInfo.slots[(int)EquipSlot.Value.MainWeapon];
        GuiEquipSlot leftHand = avatarInfo.slots[(int)EquipSlot.Value.SubWeapon];
        EquipType.Value rightEquip = EquipType.Value.Invalid;
        EquipType.Value leftEquip = EquipType.Value.Invalid;

        // Player templates supply main and sub weapon equip types, and NPC templates supply their
        // use types; both come from isPlayer, which apply sets.
        if( isPlayer )
        {
            PlayerTemplate playertTemplate = BaseDataTable<PlayerTable, PlayerTemplate, DataCode.Value>.instance.getTemplate(_avatarBase.dataCode);
            rightEquip = playertTemplate.mainWeaponEquipType;
            leftEquip = playertTemplate.subWeaponEquipType;
        }
        else
        {
            NpcTemplate npcTemplate = BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.getTemplate(_avatarBase.dataCode);
            rightEquip = npcTemplate.mainWeaponUseType;
            leftEquip = npcTemplate.subWeaponUseType;
        }
        
        // A weapon slot without a weaponType sprite keeps no placeholder and is skipped.
        if( rightHand.weaponType != null)
            rightHand.weaponType.spriteName = EquipType.mainWeaponBaseIcon( rightEquip );
        if( leftHand.weaponType != null)
            leftHand.weaponType.spriteName = EquipType.subWeaponBaseIcon( leftEquip );
    }
    /// <summary>
    /// 장비 가능 조건 비교
    /// </summary>
    private void checkEquipableItem()
    {
        // One flag per equipment slot index, filled from the account inventory and then applied to
        // the markers below.
        bool[] checkList = new bool[10];
        
        Inventory inventory = Singleton<Account>.instance.inventory;
        InventoryItem[] items = inventory.getItems();
        
        for( int i = 0, cacheLength = items.Length; i < cacheLength; ++i )
        {
            EquipmentItem equipItem = items[i] as EquipmentItem;
            if( equipItem == null )
                continue;
            
            // An inventory item counts only if this avatar can wear it and it passes the level
            // check against the avatar's current level.
            if( !equipItem.canEquip(_avatarBase) )
                continue;

            if (equipItem.CheckLevel(_avatarBase.currentLevel) == false)
                continue;
            
            EquipSlot.Value slot = equipItem.getEquipSlot();
            
            // A ring item reports LeftRing, but either ring slot can hold it, so both flags are
            // set. Example: one ring in the bag with both ring slots empty lights both markers;
            // with the left slot filled, only the right marker shows.
            if( slot == EquipSlot.Value.LeftRing) {
                checkList[(int) EquipSlot.Value.LeftRing] = true;
                checkList[(int) EquipSlot.Value.RightRing] = true;
            } else {
                checkList[ (int)slot ] = true;
            }
        }

        // Runs over all ten flags, so avatarInfo.slots must hold at least ten entries.
        for( int i = 0, cacheLength = checkList.Length; i < cacheLength; ++i )
        {
            GuiEquipSlot slot = avatarInfo.slots[i];

            // An icon active in the hierarchy means the slot is occupied, and that hides the
            // marker regardless of the flag.
            if( null != slot.itemIconObject && slot.itemIconObject.activeInHierarchy )
                slot.equipableIcon.gameObject.SetActive( false );
            else
                slot.equipableIcon.gameObject.SetActive( checkList[i] );
        }
    }
    private void playEquipFx(EquipmentItem item, GameObject target)
    {
        if (item.isEquipNow)
        {
            // Run TweenScale
            TweenScale tween = target.GetComponent<TweenScale>();
            if (tween == null)
            {
                tween = target.AddComponent<TweenScale>();
            }
            tween.duration = 0.3f;
            tween.from = target.transform.localScale * 1.5f;
            tween.ignoreTimeScale = false;
            tween.animationCurve = new AnimationCurve(new Keyframe(0f, 0f),
                                                      new Keyframe(0.4069866f, 1.094346f),
                                                      new Keyframe(0.7382281f, 0.8008013f),
                                                      new Keyframe(1f, 1f));
            tween.ResetToBeginning();
            tween.PlayForward();
        }

        item.isEquipNow = false;
    }

    /// <summary>
    /// Indicates the outline in the area of the selected item.
    /// </summary>
    private void setFocusItem( EquipSlot.Value equipSlot )
    {
		// Clicking a filled slot opens its tooltip. Clicking an empty slot jumps to the matching
		// inventory tab on the own character and does nothing for others.
		EquipmentItem equipmentItem = this._avatarBase.getEquippedItem( equipSlot );
        if( equipmentItem != null )
        {
			bool showingClickInfo = false;

			// Click info in the tooltip is offered only on the bag and info tabs; in the common
			// popup it stays false.
			if( !_isCommonPopup )
			{
				showingClickInfo = (_currentTabType() == InfoTabType.BagTab || 
					_currentTabType() == InfoTabType.InfoTab);

	            this.tooltip.displaySingle(equipSlot, equipmentItem, TooltipSource.CharacterSlot, showWindowAvatar.loadedCharacter, _avatarBase,
	                                         isMine, showingClickInfo, checkIsAttachEffect());
			}
			else
			{
				this.tooltip.displaySingle_AvatarInfo(equipSlot, equipmentItem, TooltipSource.CharacterSlot, showWindowAvatar.loadedCharacter, _avatarBase,
					isMine, showingClickInfo, checkIsAttachEffect());
			}

            // Attach effects are cleared only after checkIsAttachEffect has read their state for
            // the tooltip.
            this.enableAttachEffect(false);
        }
        else
        {
            if (isMine == false)
                return;

            // Weapons map to their own tabs, the four armour pieces share one tab and the four
            // accessories share another; any other slot value does nothing.
            switch( equipSlot )
            {
                case EquipSlot.Value.MainWeapon :
                    clickEmptySlot(InventoryTabType.MainWeapon);
                    break;

                case EquipSlot.Value.SubWeapon :
                    clickEmptySlot(InventoryTabType.SubWeapon);
                    break;

                case EquipSlot.Value.Helmet :
                case EquipSlot.Value.Armor :
                case EquipSlot.Value.Gloves :
                case EquipSlot.Value.Shoes :
                    clickEmptySlot(InventoryTabType.DefenceGear);
                    break;

                case EquipSlot.Value.Earring:
                case EquipSlot.Value.Necklace:
                case EquipSlot.Value.LeftRing:
                case EquipSlot.Value.RightRing:
                    clickEmptySlot(InventoryTabType.Accessory);
                    break;
            }
        }
    }
	    
	/// <summary>
	/// Recomputes stats and writes the localized battle power caption followed by the power in N0
	/// format; for example 12345 becomes 12,345, using the current culture's group separator.
	/// </summary>
	private void updateAbility(AvatarBase avatar)
	{
        avatar.updateStats( this.showWindowAvatar.loadedCharacter, true, false );

        avatarInfo.state.battlePower.text = string.Format( "{0} {1:N0}", L10n.getText( "txt_ui_battlepower" ), MonoSingleton<GameManager>.instance.getAvatarBaseBattlePower(avatar) );
	}

    /// <summary>
    /// Needs _avatarBase from apply. Turning on lights only the slots that hold an item, while
    /// turning off clears every slot. Example: with only a helmet equipped, true shows one effect
    /// and false hides all of them.
    /// </summary>
    public void enableAttachEffect(bool enable)
    {
        for (EquipSlot.Value type = EquipSlot.Value.MainWeapon; EquipSlot.isValid(type); ++type)
        {
            if (_avatarBase.getEquippedItem(type) != null || enable == false)
                avatarInfo.slots[(uint)type].attachEffect.gameObject.SetActive(enable);
        }
    }

    /// <summary>
    /// True as soon as any slot's attach effect object is itself active.
    /// </summary>
    private bool checkIsAttachEffect()
    {
        foreach(GuiEquipSlot slot in avatarInfo.slots)
        {
            if (slot.attachEffect.gameObject.activeSelf)
                return true;
        }

        return false;
    }


    //---------------------------------------------------------------------------------------------------
    // Event methods.
    //---------------------------------------------------------------------------------------------------

    public void gevRightHand()
    {
        this.setFocusItem( EquipSlot.Value.MainWeapon );
    }

    public void gevLeftHand()
    {
        this.setFocusItem( EquipSlot.Value.SubWeapon );
    }


    public void gevHelmet()
    {
        this.setFocusItem( EquipSlot.Value.Helmet );
    }

    public void gevArmor()
    {
        this.setFocusItem( EquipSlot.Value.Armor );
    }

    public void gevGloves()
    {
        this.setFocusItem( EquipSlot.Value.Gloves );
    }

    public void gevShoes()
    {
        this.setFocusItem( EquipSlot.Value.Shoes );
    }
    

    public void gevEarring()
    {
        this.setFocusItem( EquipSlot.Value.Earring );
    }

    public void gevNecklace()
    {
        this.setFocusItem( EquipSlot.Value.Necklace );
    }

    public void gevLeftRing()
    {
        this.setFocusItem( EquipSlot.Value.LeftRing );
    }

    public void gevRightRing()
    {
        this.setFocusItem( EquipSlot.Value.RightRing );
    }

    /// <summary>
    /// The left slot holds the main pet and counts as unlocked from pet slot level 1. With no main
    /// pet below that level, the purchase popup offers the next level; for example, level 0 offers
    /// level 1. With no pet but the slot unlocked, pet management opens. With a pet, its tooltip
    /// opens.
    /// </summary>
    public void gevLeftPet()
    {
        int petSlotLevel = Singleton<Account>.instance.petSlot;

        if( null == Singleton<Account>.instance.mainPet && petSlotLevel < 1)
        {
            MonoSingleton<ContentManager>.instance.petSlotBuyPopup(petSlotLevel+1,updatePetSlot);
        }
        else if (null == Singleton<Account>.instance.mainPet)
        {
            MonoSingleton<DialogMenuManager>.instance.openPetManagement(null);
        }
        else
        {
            _petTooltip = GUIObject.activate<PetToolTip>(ref this._petTooltipObject, "PetToolTip", this.transform);
            _petTooltip.openTooltip(Singleton<Account>.instance.mainPet, PetToolTipType.CharacterSlot);
            
        }
        
    }

    /// <summary>
    /// Same flow for the sub pet, which needs slot level 2; for example, at level 1 with no sub pet
    /// the popup offers level 2.
    /// </summary>
    public void gevRightPet()
    {
        int petSlotLevel = Singleton<Account>.instance.petSlot;

        if( null == Singleton<Account>.instance.subPet && petSlotLevel < 2)
        {
            MonoSingleton<ContentManager>.instance.petSlotBuyPopup(petSlotLevel+1,updatePetSlot);
        }
        else if (null == Singleton<Account>.instance.subPet)
        {
            MonoSingleton<DialogMenuManager>.instance.openPetManagement(null);
        }
        else
        {
            _petTooltip = GUIObject.activate<PetToolTip>(ref this._petTooltipObject, "PetToolTip", this.transform);
            _petTooltip.openTooltip(Singleton<Account>.instance.subPet, PetToolTipType.CharacterSlot);
        }
        
    }

    /// <summary>
    /// Players open the forum on the job page and NPCs on the supporter page, keyed by the avatar's
    /// data code.
    /// </summary>
    public void gevOpenUnitforum()
    {
        var type = UnitforumType.Job;
        if( _avatarBase.isPlayer == false )
        {
            type = UnitforumType.Supporter;
        }
        MonoSingleton<Four33UnitForum>.instance.open(_avatarBase.dataCode, type);

    }
}
}
