/*
 * Serializable UI bundles that are wired in the inspector and driven by CharacterSlot.
 * GuiAvatarInfo groups the battle power label, the pet slots and the equipment slots, the last
 * indexed by EquipSlot value. GuiEquipSlot and GuiPetSlot each hold one item icon under
 * itemIconTransform, obtained through GUIObject.activate with itemIconObject passed by ref, and
 * hidden rather than removed when cleared. GuiEquipSlot also plays the one-shot equip tween, and
 * GuiPetSlot derives its lock state from the account's pet slot level.
 */
using UnityEngine;
using System;

namespace Pelteto
{
[System.Serializable]
public class GuiEquipSlot
{
    //---------------------------------------------------------------------------------------------------
    // Inspector members.
    //---------------------------------------------------------------------------------------------------
    public UISprite equipableIcon;           // Equipable item output.
    public UISprite attachEffect;
    public UISprite weaponType;
    public Transform itemIconTransform;         // Item icon output position.

    // Between state, CharacterSlot Set up for each of the actual supported items.
    [HideInInspector] public GameObject itemIconObject;
    private InventoryItemIcon _itemIcon;
    
    /// <summary>
    /// 아이템 정보를 설정합니다.
    /// </summary>
    public void setItemInfo( EquipmentItem equipment )
    {
        // A null item only hides the icon; the object and _itemIcon are kept for the next item.
        if( null != equipment )
        {
            _itemIcon = GUIObject.activate<InventoryItemIcon>( ref this.itemIconObject, "InventoryItemIcon", this.itemIconTransform );
            _itemIcon.setItemInfo( equipment, true );
            _itemIcon.setItemEquipState( ItemState.Equipable );
        }
        else
        {
            if( null != this.itemIconObject && this.itemIconObject.activeInHierarchy )
                this.itemIconObject.SetActive( false );
        }
    }

    /// <summary>
    /// Must follow setItemInfo with a non-null item, because _itemIcon supplies the tween target.
    /// The flag is cleared on every call, so the tween plays once per fresh equip.
    /// </summary>
    public void playEquipFx( EquipmentItem equipment )
    {
        if( equipment.isEquipNow )
        {
            GameObject target = _itemIcon.itemImage.gameObject;

            // Run TweenScale
            TweenScale tween = target.GetComponent<TweenScale>();
            if( tween == null )
            {
                tween = target.AddComponent<TweenScale>();
            }
            tween.duration = 0.3f;
		    // Starts at 1.5 times the current scale and follows game time scale. The curve keys
		    // rise past 1 to about 1.09, dip to about 0.80 and end at 1, giving an overshoot
		    // before settling within 0.3 seconds.
		    tween.from = target.transform.localScale * 1.5f;
		    tween.ignoreTimeScale = false;
            tween.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), 
                                                      new Keyframe(0.4069866f, 1.094346f), 
                                                      new Keyframe(0.7382281f, 0.8008013f), 
                                                      new Keyframe(1f, 1f));
            tween.ResetToBeginning();
            tween.PlayForward();
        }

        equipment.isEquipNow = false;
    }
}

[System.Serializable]
public class GuiPetSlot
{
    //---------------------------------------------------------------------------------------------------
    // Inspector members.
    //---------------------------------------------------------------------------------------------------
    public GameObject petLock;
    public int slotIndex;
    public Transform itemIconTransform;         // Item icon output position.

    [HideInInspector] public GameObject itemIconObject;
    private InventoryItemIcon _itemIcon;

    /// <summary>
    /// Pet The information is set.
    /// </summary>
    public void setPetInfo(PetData petdata, bool showCautionAP,bool showAP)
    {
        // The first pet creates the icon and sets it up fully. Later pets only refresh the data
        // and reactivate the object, which a null pet may have hidden.
        if (petdata != null)
        {
            if (_itemIcon == null)
            {
                _itemIcon = GUIObject.activate<InventoryItemIcon>(ref this.itemIconObject, "InventoryItemIcon", this.itemIconTransform);
                _itemIcon.setPetInfo(petdata, showCautionAP, showAP);
                _itemIcon.setItemEquipState(ItemState.Equipable);
            }
            else
            {
                updatePetInfo(petdata, showCautionAP, showAP);

                this.itemIconObject.SetActive(true);
            }
        }
        else
        {
            if (null != this.itemIconObject && this.itemIconObject.activeInHierarchy )
                this.itemIconObject.SetActive( false );
        }
    }

    private void updatePetInfo(PetData petdata, bool showCautionAP, bool showAP)
    {
        if (petdata == null || _itemIcon == null)
            return;
        _itemIcon.setPetInfo(petdata, showCautionAP, showAP);
    }

    public bool isOpenSlot() 
    {
        // A slot is open when the account's pet slot level is at least slotIndex; for example,
        // level 1 opens index 0 and 1 and locks index 2.
        return Singleton<Account>.instance.petSlot >= slotIndex;
    }

    public bool isShowLockUI()
    {
        return !isOpenSlot();
    }



}

[System.Serializable]
public class GuiAvatarState
{
    public UILabel battlePower;
}

[System.Serializable]
public class GuiAvatarInfo
{

    public GuiAvatarState state;
    public GuiPetSlot[] petSlots;
    /// <summary>
    /// Ten entries by default, indexed by EquipSlot value; CharacterSlot's equipable check reads
    /// all ten.
    /// </summary>
    public GuiEquipSlot[] slots = new GuiEquipSlot[10];
}
}
