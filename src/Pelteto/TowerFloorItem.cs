/*
 * Renders one floor of the tower list. setData stores the current and next floor numbers with the
 * floor's template, then redraws from them. A floor's reward icon and amount are only revealed
 * when it is cleared or is the current or next floor; other floors show a lock and only the reward
 * grade. gevSelectFloor raises selectFloor with the floor number taken from the tower code.
 */
using UnityEngine;

namespace Pelteto
{
    public class TowerFloorItem : MonoBehaviour
    {
        /** floor arguments. */
        public event System.Action<int> selectFloor = (floor) => { };

        /** GameObject method's variables. */
        [SerializeField]
        private GUITowerFloor guiLinker;
        private TowerTemplate floorTemplate = null;
        private int currFloor = 0;
        private int nextFloor = 0;


        /// <summary>
        /// Needs a template with a real tower code; otherwise updateContents draws nothing, but the
        /// floor numbers are still stored.
        /// </summary>
        public void setData(
            int current,
            int next,
            int maxFloor,
            TowerTemplate tableValue
        ) {
            currFloor = current;
            nextFloor = next;

            floorTemplate = tableValue;
            updateContents( maxFloor);
        }


        private void updateContents( int maxFloor )
        {
            if( null == floorTemplate || DataCode.Value.None == floorTemplate.towerCode) {
                return;
            }

            int floor = TowerCode.getFloor( floorTemplate.towerCode );
            guiLinker.floorLabel.text = floor.ToString();

            bool isCleared = Singleton<Account>.instance.clearedTowersManager.isClearedFloor( floorTemplate );

            DataCode.Value itemCode = floorTemplate.reward_code;
            uint rewardMin = floorTemplate.reward_amount_min;
            uint rewardMax = floorTemplate.reward_amount_max;

            guiLinker.rewardSprite.atlas = ContentHelper.Item.getAtlas( itemCode );

            // Compares against the floor decoded from the tower code, not against any index in a
            // list.
            bool isNextOrCurrent = ( currFloor == floor || nextFloor == floor );
            bool isSprObscured = true;
            if (isCleared || isNextOrCurrent)
            {
                isSprObscured = false;
            }

            // Hidden floors get only the grade frame, so the reward item itself is not given away.
            if (isCleared || isNextOrCurrent)
            {
                guiLinker.rewardSprite.spriteName = ContentHelper.Item.getIconName(itemCode);
            }
            else
            {
                guiLinker.rewardGrade.spriteName = ContentHelper.Item.getGradeSpriteName(itemCode);
            }

            // Every tenth floor takes the larger base texture and other multiples of five take the
            // middle one; for example, 20 gives Middle3, 15 gives Middle2, and 12 leaves the
            // texture unchanged.
            if (0 == (floor % 10))
            {
                guiLinker.baseTexture.mainTexture = MonoSingleton<ResourceManager>.instance.loadTowerTexture("towerFloor_Middle3");
            }
            else if (0 == (floor % 5))
            {
                guiLinker.baseTexture.mainTexture = MonoSingleton<ResourceManager>.instance.loadTowerTexture("towerFloor_Middle2");
            }

            if (isSprObscured)
            {   guiLinker.rewardAmount.text = string.Empty;
            }
            else
            {
                if (rewardMin == rewardMax)
                {
                    guiLinker.rewardAmount.text = L10n.toIntString(rewardMin);
                }
                else
                {
                    // A reward range is shown with thousands separators, for example 1000 and 2500
                    // give "1,000~2,500".
                    guiLinker.rewardAmount.text = string.Format( "{0:N0}~{1:N0}", 
                                                                 rewardMin, rewardMax);
                }
            }
            guiLinker.lockObject.SetActive(isSprObscured);
            guiLinker.clearObject.SetActive(isCleared);

            // The last-floor effect is only ever switched on here, never off.
            if( maxFloor == floor) {
                guiLinker.lastFloorFx.SetActive(true);
            }
        }


        public void gevSelectFloor()
        {
            if (null == floorTemplate || DataCode.Value.None == floorTemplate.towerCode)
            {
                return;
            }

            // Subscribers receive the floor number, not the template.
            selectFloor(TowerCode.getFloor(floorTemplate.towerCode));
        }
    }
}
