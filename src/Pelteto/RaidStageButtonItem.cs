/*
 * Drives one raid button: update fills it from a RaidTemplate and remembers the raid code, and a
 * click raises raidButtonSelected with that code. setToggle lets the selection state be changed
 * from outside without a click.
 */
using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One raid of the raid list: its button art, name and recommended level; a click selects it.
    /// </summary>
    public class RaidStageButtonItem : MonoBehaviour
    {
        [SerializeField] private UISprite buttonSprite;
        [SerializeField] private UILabel raidName;
        [SerializeField] private UILabel recommendLevel;
        [SerializeField] private UIToggle toggle;

        public event Action<DataCode.Value> raidButtonSelected;

        private DataCode.Value _raidCode;

        public void update(int index, RaidTemplate template, bool isSelected)
        {
            _raidCode = template.raidCode;
            // Zero-padded names turn 3 into "03", so name order matches index order for indexes up
            // to 99.
            gameObject.name = index.ToString("D2");
            buttonSprite.spriteName = template.entry.button_sprite;
            raidName.text = L10n.getDataCodeName(template.raidCode);
            recommendLevel.text = string.Format("Lv{0}", template.level_recommand);
            setToggle(isSelected);
        }

        public void setToggle(bool isOn)
        {
            toggle.Set(isOn, false);
        }

        public void gevClicked()
        {
            // With no subscriber a click does nothing, and a click before update sends the default
            // raid code.
            if (raidButtonSelected != null)
            {
                raidButtonSelected(_raidCode);
            }
        }
    }
}
