/*
 * Shows a tower-floor clear message and that floor's reward item. setClearMessage stores the code
 * and names the tower by its floor-1 entrance code. It then formats the localized message with
 * that name and the floor, and fills or hides the reward slot from the tower table.
 * setAnimationEvent binds the sibling GuiAnimationEventHandler to a skippable clip.
 */
namespace Pelteto {

    using UnityEngine;

    public class ClearRankTower : MonoBehaviour {
        [SerializeField]
        private UILabel clearMessage;
        [SerializeField]
        private GameObject rewardItem;
        [SerializeField]
        private Transform itemIcon;

        private InventoryItemIcon _inventoryItemIcon;
        private GameObject _inventoryItemIconObject;

        private GuiAnimationEventHandler _animationEventHandler;

        public DataCode.Value clearTowerCode { get; private set; }

        public void setClearMessage(DataCode.Value towerCode) {
            clearTowerCode = towerCode;

            int towerId = TowerCode.getTowerId(towerCode);
            byte floor = TowerCode.getFloor(towerCode);
            // The name comes from floor 1, so every floor of a tower shows the same tower name in
            // the message.
            DataCode.Value entranceCode = TowerCode.makeTowerCode((ushort)towerId, 1);

            clearMessage.text = string.Format(L10n.getText("txt_msg_five_towers_clearmsg"), 
                L10n.getDataCodeName(entranceCode), floor);

            setItemInfo(towerCode);
        }

        public void setAnimationEvent(GuiAnimationEventHandler.dAnimationFunc animationEvent) {
            _animationEventHandler = GetComponent<GuiAnimationEventHandler>();
            _animationEventHandler.setSkippableClipName("FiveTowerAni");
            _animationEventHandler.animationEvent = animationEvent;
        }

        private void setItemInfo(DataCode.Value towerCode) {
            TowerTemplate template = TowerTable.instance.getTemplate(towerCode);
            if (null != template) {
                rewardItem.SetActive(true);
                _inventoryItemIcon = GUIObject.activate<InventoryItemIcon>(ref _inventoryItemIconObject, "InventoryItemIcon", itemIcon);
                _inventoryItemIcon.setItemInfo(template.reward_code);
            }
            else {
                rewardItem.SetActive(false);
            }
        }
    }
}
