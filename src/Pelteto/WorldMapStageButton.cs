/*
 * Shows one stage's label and marks, and turns its button events into scene codes. The scene code
 * is rebuilt on each read from the region and stage given to initialize, plus the nation and
 * difficulty of the parent DialogWorldMap's mapConfig. Once initialize_Tutorial has been called,
 * it is the tutorial scene code instead. The gev methods forward clicks, presses and releases to
 * any subscribed listeners.
 */
using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A stage button on the world map. A click selects the stage at the map's nation and
    /// difficulty; pressing and holding shows the boss tooltip until release.
    /// </summary>
    public class WorldMapStageButton : MonoBehaviour
    {
        [SerializeField] private UILabel stageLabel;
        [SerializeField] private GameObject clearMark;
        [SerializeField] private GameObject nextMark;
        [SerializeField] private UIButton button;

        public event Action<DataCode.Value> eventSelectStage;
        public event Action<DataCode.Value> eventSelectBoss;
        public event Action eventReleaseBoss;

        private byte _region;
        private byte _stage;
        private bool _isTutorial;

        public void initialize(int region, int stage)
        {
            // Stored as bytes, so a region of 257 becomes 1 in the scene code, while the label
            // still shows the int given.
            _region = (byte)region;
            _stage = (byte)stage;
            _isTutorial = false;
            stageLabel.text = string.Format("{0}-{1}", region, stage);
        }

        public void initialize_Tutorial()
        {
            // This only sets the flag, and initialize clears it again, so call it after
            // initialize. The label keeps its old text until updateContents_Tutorial runs.
            _isTutorial = true;
        }

        public void updateContents_Tutorial()
        {
            stageLabel.text = L10n.getDataCodeName(sceneCode);
            clearMark.SetActive(false);
            nextMark.SetActive(false);
            button.isEnabled = true;
        }

        /// <summary>
        /// Marks the stage cleared at the map's difficulty, or as the next one to play.
        /// </summary>
        public void updateContents(DialogWorldMap worldMap)
        {
            DataCode.Value code = sceneCode;
            Avatar avatar = Account.instance.activeAvatar;
            clearMark.SetActive(avatar.isClearedStageBySceneCode(code));
            nextMark.SetActive(code == worldMap.nextStageCode);
            // Enabled only when the scene code appears in the Mission scene table.
            button.isEnabled = MapConfig.isInSceneTable(code, StageType.Value.Mission);
        }

        private DataCode.Value sceneCode
        {
            get
            {
                if (_isTutorial)
                {
                    return (DataCode.Value)PropertyTable.tutorialSceneCode;
                }
                // Looked up on every read, so outside tutorial mode the button must sit under a
                // DialogWorldMap.
                MapConfig config = GetComponentInParent<DialogWorldMap>().mapConfig;
                return SceneCode.makeSceneCode(config.nation, _region, _stage, config.difficulty);
            }
        }

        public void gevClicked()
        {
            if (eventSelectStage != null)
            {
                eventSelectStage(sceneCode);
            }
        }

        public void gevPressed()
        {
            if (eventSelectBoss != null)
            {
                eventSelectBoss(sceneCode);
            }
        }

        public void gevReleased()
        {
            if (eventReleaseBoss != null)
            {
                eventReleaseBoss();
            }
        }
    }
}
