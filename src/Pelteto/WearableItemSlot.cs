using UnityEngine;
using Pelteto;

namespace Pelteto
{
/// <summary>
/// Holds the widget references for one wearable-item row. It has no behaviour of its own.
/// </summary>
public class WearableItemSlot : MonoBehaviour
{
    // Item grade icon.
    public UISprite itemGrade;
    public UISprite itemImage;
    public UISprite newSymbol;
    // Item name.
    public UILabel itemName;
    // Item ability description
    public UILabel itemAbility;
    // Compare
    public UILabel itemCompare;

    public GameObject selectEffect;
}
}
