using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One nation's map: a root per region and a stand per stage, seven stands a region in order.
    /// It places the world map's stage buttons on its stands and shows the current region.
    /// </summary>
    public class WorldmapNationController : MonoBehaviour
    {
        const int stagesPerRegion = 7;

        [SerializeField] private GameObject[] regionRoots;
        [SerializeField] private Transform[] stageStands;
        [SerializeField] private Transform tutorialStand;

        private int _currentRegion = 1;

        public void setInfomations(DialogWorldMap worldMap)
        {
            _currentRegion = worldMap.mapConfig.region;

            for (int index = 0; index < stageStands.Length; ++index)
            {
                WorldMapStageButton stageButton = worldMap.getStageButton(index / stagesPerRegion + 1, index % stagesPerRegion + 1, index);
                placeButton(stageButton, stageStands[index]);
                stageButton.updateContents(worldMap);
            }

            if (tutorialStand != null)
            {
                placeButton(worldMap.getTutorialStageButton(), tutorialStand);
            }

            setActiveAllRegion(false);
        }

        /// <summary>
        /// Shows every region, or only the current one.
        /// </summary>
        public void setActiveAllRegion(bool value)
        {
            for (int i = 0; i < regionRoots.Length; ++i)
            {
                regionRoots[i].SetActive(value || i == _currentRegion - 1);
            }
        }

        static void placeButton(WorldMapStageButton stageButton, Transform stand)
        {
            stageButton.transform.parent = stand;
            stageButton.transform.localPosition = Vector.zero3;
            stageButton.gameObject.SetActive(true);
        }
    }
}
