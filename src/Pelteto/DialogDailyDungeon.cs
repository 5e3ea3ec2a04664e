/*
 * Shows the seven daily dungeon element buttons. On activation it raises its panels above the game
 * info panel and requests fresh dungeon data from the account. When the reply comes, a coroutine
 * walks the buttons over several frames, starting from today's element. It labels each with a
 * weekday and unlocks only today's button, which also gets its particle effect. On deactivation
 * the game info panel's saved sorting order and render queue are restored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    public class DialogDailyDungeon : DialogBase
    {
        [Serializable]
        struct DailyDungeonButton
        {
            public GameObject root;
            public UILabel elementalName;
            public UILabel dayOfWeek;
            public GameObject lockObject;
            public string effectName;
        }
 
        [SerializeField]
        DailyDungeonButton[] dungeonButtons;
        [SerializeField]
        Transform fxRoot;
        [SerializeField]
        UIPanel basePanel;
        [SerializeField]
        UIPanel fxPanel;
        [SerializeField]
        UIPanel uiPanel;

        UIPanel gameInfoUIPanel;
        int defaultGameInfoSortOrder;
        int defaultStartingRenderQueue;

        Coroutine updateCoroutine;

        Dictionary<ElementType, GameObject> elementFxs = new Dictionary<ElementType, GameObject>(new ElementTypeComparer());
        
        public DialogDailyDungeon() : base()
        {

        }
        
        public override void onActivateDialogMenu()
        {
            // Stops a fill still running from an earlier activation so two coroutines don't write
            // the same buttons.
            if(null != updateCoroutine)
            {
                StopCoroutine(updateCoroutine);
                updateCoroutine = null;
            }

            base.onActivateDialogMenu();

            init(L10n.getText("txt_ui_daily_dungeon"), gameObject);

            base.uiUpdate();

            // Must run before the data request so the saved defaults come from the panel's state
            // before any reply arrives.
            adjustSortOrder(true);

            // updateContents runs as the callback once the account has the daily dungeon data.
            Singleton<Account>.instance.reqDailyDungeonData(updateContents);
        }

        public override void onDeactivateDialogMenu()
        {
            if(MonoSingleton<BuffIconListInLobby>.hasInstance())
            {
                var panel = MonoSingleton<BuffIconListInLobby>.instance.getParentObject().GetComponent<UIPanel>();
                UnityEngine.Object.Destroy(panel);
            }
            
            base.onDeactivateDialogMenu();

            adjustSortOrder(false);
        }

        void adjustSortOrder(bool on)
        {
            // Caches the game info panel on first use; if the dialog UI has none, sort orders are
            // left untouched.
            var dialogUi = getDialogUI();
            if (null == gameInfoUIPanel)
            {
                gameInfoUIPanel = dialogUi.GetComponent<UIPanel>();
            }
                
            if (null == gameInfoUIPanel)
            {
                return;
            }

            if (on)
            {
                var dailyDungeonUIPanel = GetComponent<UIPanel>();
                defaultGameInfoSortOrder = gameInfoUIPanel.sortingOrder;
                defaultStartingRenderQueue = gameInfoUIPanel.startingRenderQueue;

                // Stacks the panels upward from basePanel: fx at base + 1, ui at base + 2, game
                // info at base + 3. For example, a base of 10 puts game info at 13.
                var baseOrder = basePanel.sortingOrder;
                fxPanel.sortingOrder = baseOrder + 1;
                uiPanel.sortingOrder = fxPanel.sortingOrder + 1;
                gameInfoUIPanel.sortingOrder = uiPanel.sortingOrder + 1;
            }
            else
            {
                // Restores only what the on branch saved, so it relies on an earlier call with on
                // set to true.
                gameInfoUIPanel.sortingOrder = defaultGameInfoSortOrder;
                gameInfoUIPanel.startingRenderQueue = defaultStartingRenderQueue;
            }
        }
        
        void updateContents()
        {
            updateCoroutine = StartCoroutine(updateContentsCo());
        }

        System.Collections.IEnumerator updateContentsCo()
        {
            var dungeonData = Singleton<Account>.instance.dailyDungeonData;
            int currElementType = (int)dungeonData.elementType;
            int typeIndex = currElementType;
            // Day labels start at today's weekday and advance together with the element index, so
            // today's element gets today's name.
            int dayIndex = (int)dungeonData.today.DayOfWeek;
            // Visits each index 0 to 6 once, wrapping at 7, which needs at least seven entries in
            // dungeonButtons. From element 5 the order is 5, 6, 0, 1, 2, 3, 4.
            do
            {
                var dDungeonBtn = dungeonButtons[typeIndex];
                dDungeonBtn.dayOfWeek.text = ContentHelper.Etc.getDayOfWeekText((DayOfWeek)dayIndex);
                
                bool isEnable = typeIndex == currElementType;
                dDungeonBtn.lockObject.SetActive(!isEnable);
                dDungeonBtn.root.GetComponent<UIButton>().enabled = isEnable;
                dDungeonBtn.root.GetComponent<UIButtonScale>().enabled = isEnable;
                setEffect(isEnable, (ElementType)typeIndex, dDungeonBtn);

                ++typeIndex;
                if (7 <= typeIndex)
                {
                    typeIndex = 0;
                }

                ++dayIndex;
                if(7 <= dayIndex)
                {
                    dayIndex = 0;
                }

                // Stops once the index returns to the starting element, after all seven buttons
                // are done.
                if(currElementType == typeIndex )
                {
                    break;
                }

                // Spreads the button updates over frames, one per frame; the last button skips the
                // wait.
                yield return null;
            } 
            while (true);

            if (MonoSingleton<ContinuousBattleManager>.hasInstance())
            {
                MonoSingleton<ContinuousBattleManager>.instance.showStopReason();
            }
        }

        /// <summary>
        /// Creates each element's effect under its button the first time that element is enabled,
        /// then reuses it from elementFxs. Disabling only hides an effect that was already created.
        /// </summary>
        void setEffect(bool isEnable, ElementType typeIndex, DailyDungeonButton dDungeonBtn)
        {
            if (isEnable)
            {
                if (!elementFxs.ContainsKey(typeIndex))
                {
                    var parent = dDungeonBtn.root.transform;
                    var effect = MonoSingleton<ResourceManager>.instance.loadDailyDungeonParticlePrefab(dDungeonBtn.effectName);
                    var newObj = Unity.instantiate(effect, parent);
                    elementFxs.Add(typeIndex, newObj);
                }

                var fxObj = elementFxs[typeIndex];
                fxObj.SetActive(true);
            }
            else
            {
                if (elementFxs.ContainsKey(typeIndex))
                {
                    elementFxs[typeIndex].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Opens the world map on the daily dungeon stage type.
        /// </summary>
        public void gevPressed()
        {
            MonoSingleton<DialogMenuManager>.instance.openWorldMap(StageType.Value.DailyDungeon);
        }
    }
}
