/*
 * Presents one prefix in one of two layouts, with the icon handled by GUIPrefixItem. The inventory
 * layout shows the name with level, an attached label, and either the normal or the blessed buff
 * description. The catalog layout shows the name with its level suffix stripped. updateData and
 * updataDataInCatalog store the prefix, and the gev handlers later pass it to eventSell,
 * eventAttach or the unit forum. Selection and activation are kept apart: selection is the active
 * state of the selectd object, while activation is _isActivated together with the block sprite and
 * the button.
 */
using System;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    public class PrefixItemSlot : MonoBehaviour
    {
        public GUIPrefixItem guiLinker;

        /// <summary>
        /// Unlike eventSell, this event has no empty default handler, so gevAttachPrefix needs at
        /// least one subscriber before it is raised.
        /// </summary>
        public event PrefixItemSlot.CallbackDelegate eventAttach;

        public event Action<PrefixData> eventSell = (PrefixData prefixData) => {};

        private PrefixData _prefixData;
        private bool _isActivated;
        
        public bool isActivated
        {
            get
            {
                return this._isActivated;
            }
        }

        public bool isSelected
        {
            get
            {
                // Reads the marker object's own active flag, so it reflects only the last
                // selectScroll call, not the parents' visibility.
                return guiLinker.selectd.activeSelf;
            }
        }

        public void updateData(PrefixData data)
        {
            this._prefixData = data;
            this.updateContents();
        }

        public void updataDataInCatalog(PrefixData data)
        {
            guiLinker.CatalogInfo.SetActive(true);
            guiLinker.InventoryInfo.SetActive(false);
            this._prefixData = data;
            this.guiLinker.setPrefixInfo(this._prefixData);
			// Only the suffixes " Lv1" through " Lv4" are removed; any other level text stays. For
			// example, a name ending " Lv3" loses that suffix, while one ending " Lv5" keeps it.
			string prefixName = data.getNameWithLevel().Replace(" Lv1", string.Empty);
			prefixName = prefixName.Replace(" Lv2", string.Empty);
			prefixName = prefixName.Replace(" Lv3", string.Empty);
			prefixName = prefixName.Replace(" Lv4", string.Empty);
			this.guiLinker.prefixNameInCatalog.text = prefixName;
        }

        private void updateContents()
        {
            // Null data leaves whatever the slot was showing before.
            if (_prefixData == null)
                return;
            
            guiLinker.InventoryInfo.SetActive(true);
            guiLinker.CatalogInfo.SetActive(false);
            this.guiLinker.setPrefixInfo(this._prefixData);
            this.guiLinker.prefixName.text = this._prefixData.getNameWithLevel();
            if (_prefixData.isEquipped)
            {
                this.guiLinker.enchantedLabel.text = L10n.getText("txt_prefix_attach");
                this.guiLinker.enchantedLabel.gameObject.SetActive(true);
            }
            else
            {
                this.guiLinker.enchantedLabel.gameObject.SetActive(false);
            }
            // Any blessed type other than none switches to the blessed buff description.
            if (_prefixData.blessedType != BlessCard.BlessedType.none)
            {
                this.guiLinker.prefixDesc.text = _prefixData.getBlessedBuffDesc(_prefixData.prefixCode);
            }
            else
            {
                this.guiLinker.prefixDesc.text = _prefixData.getBuffdesc(_prefixData.prefixCode);
            }

        }

        public void selectScroll(bool select)
        {
            this.guiLinker.selectd.SetActive(select);
        }

        /// <summary>
        /// Passing true hides the blocking sprite and enables the button; passing false does the
        /// reverse. The flag is stored for isActivated.
        /// </summary>
        public void activateScroll(bool select)
        {
            _isActivated = select;
            this.guiLinker.spriteBlock.SetActive(!select);
            this.guiLinker.spriteBtn.enabled = select;
        }
        public void gevSellPrefix()
        {
            this.eventSell(this._prefixData);
        }

        public void gevAttachPrefix()
        {
            this.eventAttach(this._prefixData);
        }

        public void gevOpenUnitforum()
        {
            // Opens the unit forum for this prefix's code. This needs data to have been set by
            // updateData or updataDataInCatalog first.
            MonoSingleton<Four33UnitForum>.instance.open(this._prefixData.prefixCode, UnitforumType.Prefix);
        }

        public delegate void CallbackDelegate(PrefixData data);
    }
} // namespace Pelteto
