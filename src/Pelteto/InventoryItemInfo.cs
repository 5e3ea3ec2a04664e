using UnityEngine;


namespace Pelteto
{
// 인벤 아이템 객체 구조체
[System.Serializable]
public struct InventoryItemInfo
{
    /// <summary>
    /// Serializable so that the NGUI widgets can be assigned in the Unity inspector. Any field left
    /// unassigned stays null at runtime.
    /// </summary>
    public UISprite itemGrade;
    public UISprite itemImage;
    /// <summary>
    /// Shows whether the item can be equipped.
    /// </summary>
    public UISprite itemStateIcon; // 장착 가능 상태 표시
    public UISprite newSimbol; // new 심볼
    public UILabel itemCount;
    public UILabel itemLevel;
    public GameObject itemBlind; // 다른 캐릭터가 장착했을 시 활성화
    public UISprite arrow;
    public UISprite restirct;
    public UISprite blessScroll;
    public UISprite prefix1;
    public UISprite prefix2;
    public UILabel enchantLabel;
    public UISprite itemLockIcon;
    public GameObject mythEffect;
    public GameObject petCautionAP;//펫 장착된 아이템 사이드에 붙는 표시
    public GameObject isEquip;// 착용중 텍스트

}

}
