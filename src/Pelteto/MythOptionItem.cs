using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One myth option in the option list; a click selects it and the selected one is highlighted.
    /// </summary>
    public class MythOptionItem : MonoBehaviour
    {
        [SerializeField] private UILabel optionName;
        [SerializeField] private GameObject selectEffect;
        [SerializeField] private GameObject prevOptionMark;

        public event Action<MythOptionTemplate> eventSelected;

        /// <summary>True for an option of the item's current group, which is not picked by default.</summary>
        public bool _prevOption;

        private MythOptionTemplate _template;

        public void setItem(MythOptionTemplate template)
        {
            _template = template;
            optionName.text = L10n.getDataCodeName((DataCode.Value)template.optionCode);
            prevOptionMark.SetActive(_prevOption);
            selectEffect.SetActive(false);
        }

        public void enableSelectEffect(uint code)
        {
            selectEffect.SetActive(_template != null && _template.optionCode == code);
        }

        public void gevClicked()
        {
            if (eventSelected != null)
            {
                eventSelected(_template);
            }
        }
    }
}
