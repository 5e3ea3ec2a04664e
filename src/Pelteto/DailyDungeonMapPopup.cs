/*
 * setStageInfoPopup creates the stage info view once under the given root and reuses it on later
 * calls, hiding it each time. It then rebuilds the grid with one button per template matching the
 * account's daily dungeon element. Each button's click passes its own template to showStageInfo,
 * which shows the shared view for that dungeon.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The daily dungeon map: one button per dungeon of today's element; a click opens the daily
    /// stage info for it.
    /// </summary>
    public class DailyDungeonMapPopup : MonoBehaviour
    {
        [SerializeField] private GridController gridCtrlr;

        public StageInfoController dailyStageInfo { get; private set; }

        public void setStageInfoPopup(GameObject stageInfoRoot, string prefabName)
        {
            // The view is created on the first call only, so later calls ignore the root and
            // prefab name.
            if (dailyStageInfo == null)
            {
                GameObject prefab = MonoSingleton<ResourceManager>.instance.loadGuiPrefab(prefabName);
                dailyStageInfo = NGUITools.AddChild(stageInfoRoot, prefab).GetComponent<StageInfoController>();
            }
            dailyStageInfo.gameObject.SetActive(false);

            gridCtrlr.removeAllItem();
            List<DailyDungeonTemplate> templates = BaseDataTable<DailyDungeonTable, DailyDungeonTemplate, DataCode.Value>.instance
                .getTemplateListByElementType((int)Account.instance.dailyDungeonData.elementType);
            for (int i = 0; i < templates.Count; ++i)
            {
                // Declared inside the loop, so each click handler captures its own template rather
                // than the last one.
                DailyDungeonTemplate template = templates[i];
                GameObject button = gridCtrlr.addItem(false);
                button.GetComponentInChildren<UILabel>().text = L10n.getDataCodeName(template.dailyDungeonCode);
                button.GetComponentInChildren<UIButton>().onClick.Add(new EventDelegate(() => showStageInfo(template)));
            }
            // Runs once, after all buttons exist, to lay out the grid.
            gridCtrlr.reposition();
        }

        void showStageInfo(DailyDungeonTemplate template)
        {
            dailyStageInfo.gameObject.SetActive(true);
            dailyStageInfo.showStageInfo(template);
        }
    }
}
