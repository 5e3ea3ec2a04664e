/*
 * Row showing one fish the account holds: the item icon, a "grade + fish" label in the grade
 * color, "name x amount", and the fish's small icon.
 */
using UnityEngine;
using System;

namespace Pelteto
{
    public class FishingNetItem : MonoBehaviour
    {
        [SerializeField]
        GUIFishingNetItem guiLinker;

        DataCode.Value _dataCode;

        public void setItem(FishTemplate fishTemp, int amount)
        {
            //유효한 데이타인지 체크.
            if (fishTemp == null)
                return;

            // A null template returns above without touching the row.
            _dataCode = fishTemp.fishCode;

            guiLinker.itemIcon.setItemInfo(_dataCode);

            //예 : 일반 생선
            ItemGrade.Value grade = (ItemGrade.Value)fishTemp.grade;
            string tempString = string.Format("{0} {1}", ItemGrade.getText(grade), L10n.getText( eTextType.txt_ui_fish ));
            guiLinker.itemGrade.text = Colors.makeColorNGUIText(tempString, Colors.getGradeColor(grade));

            // N0 groups digits, so 12345 shows as 12,345 under an English culture.
            tempString = string.Format("{0} x {1:N0}", L10n.getDataCodeName(_dataCode), amount);
            guiLinker.itemNameAndAmount.text = tempString;

            //대표 축약 생선 이미지.
            if (fishTemp.atlasNameSmall.CompareTo(guiLinker.itemIconSmall.atlas.name) != 0)
            {
                // The small-icon atlas is reloaded only when this fish uses a different one than
                // the sprite has now.
                guiLinker.itemIconSmall.atlas = MonoSingleton<ResourceManager>.instance.loadAtlas(fishTemp.atlasNameSmall);
            }

            guiLinker.itemIconSmall.spriteName = fishTemp.iconNameSmall;
        }

        [Serializable]
        public struct GUIFishingNetItem
        {
           public ItemIconManager itemIcon;
           public UILabel itemGrade;
           public UILabel itemNameAndAmount;
		   public UISprite itemIconSmall;
        }
    }
}
