using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Confirm popup for a myth upgrade: names the chosen option and raises eventUpgrade on OK.
    /// </summary>
    public class MythUpgradePopup : MonoBehaviour
    {
        [SerializeField] private UILabel optionName;

        public event Action eventUpgrade;

        public void openMythUpgradePopup(MythOptionTemplate template)
        {
            optionName.text = L10n.getDataCodeName((DataCode.Value)template.optionCode);
        }

        public void gevOk()
        {
            gameObject.SetActive(false);
            if (eventUpgrade != null)
            {
                eventUpgrade();
            }
        }

        public void gevClose()
        {
            gameObject.SetActive(false);
        }
    }
}
