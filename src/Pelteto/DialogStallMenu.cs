using Pelteto;
using UnityEngine;

namespace Pelteto
{
    /// <summary>Class DialogStallMenu : StallMenu UI 관리 Script.</summary>
    public class DialogStallMenu : DialogBase
    {
        /// <summary>Called when 'onActivateDialogMenu'.</summary>
        public override void onActivateDialogMenu()
        {
            // The base activation runs first, then the localized title is set and the view
            // refreshed.
            base.onActivateDialogMenu();
            init(L10n.getText("txt_ui_stallmenu"), gameObject);
            uiUpdate();
        }
    }
}
