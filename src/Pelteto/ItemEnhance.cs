namespace Pelteto
{
    using System;
    using UnityEngine;

    /// <summary>
    /// The enchant popup of an equipment opened from its tooltip: enchant level now and next, and
    /// the result once the enchant is done.
    /// </summary>
    public class ItemEnhance : MonoBehaviour
    {
        [SerializeField] private UILabel itemName;
        [SerializeField] private UILabel enchantBefore;
        [SerializeField] private UILabel enchantAfter;
        [SerializeField] private GameObject resultRoot;

        private EquipmentItem _item;
        private Action<bool> _onEnhanced;

        public void open(EquipmentItem item, Action<bool> onEnhanced)
        {
            _item = item;
            _onEnhanced = onEnhanced;
            resultRoot.SetActive(false);
            showLevels();
        }

        /// <summary>
        /// In the enchant tutorial the server does the enchant; this shows it and refreshes the
        /// owner's view.
        /// </summary>
        public void tutorial_showEnhanceResult()
        {
            _item.enchant += 1;
            showLevels();
            resultRoot.SetActive(true);
            if (_onEnhanced != null)
            {
                _onEnhanced(false);
            }
        }

        public void gevClose()
        {
            gameObject.SetActive(false);
        }

        private void showLevels()
        {
            itemName.text = L10n.getDataCodeName(_item.itemCode);
            enchantBefore.text = "+" + L10n.toIntString(_item.enchant);
            enchantAfter.text = "+" + L10n.toIntString(_item.enchant + 1);
        }
    }
}
