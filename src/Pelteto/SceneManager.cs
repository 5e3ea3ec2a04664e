using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Loads the game's scenes and remembers which one is current. Each SceneType is the name of
    /// its Unity scene; a play scene is named by its scene template's asset_name.
    /// </summary>
    public class SceneManager : MonoSingleton<SceneManager>
    {
        // The game starts in the title scene.
        private SceneType _currentSceneType = SceneType.Title;
        private DataCode.Value _currentSceneCode = DataCode.Value.Invalid;
        private StageType.Value _currentStageType = StageType.Value.Unknown;

        public SceneType currentSceneType { get { return _currentSceneType; } }
        public DataCode.Value currentSceneCode { get { return _currentSceneCode; } }
        public StageType.Value currentStageType { get { return _currentStageType; } }

        public SceneTemplate currentSceneTemplate
        {
            get { return SceneTable.instance.getTemplate(_currentSceneCode); }
        }

        public bool isSquare { get { return _currentSceneType == SceneType.Lobby; } }
        // Character creation counts as selecting an avatar too.
        public bool isSelectAvatar { get { return _currentSceneType == SceneType.CharacterSelect || _currentSceneType == SceneType.CharacterCreate; } }
        public bool isTutorial { get { return StageType.isTutorial(_currentStageType); } }
        public bool isJobPreview { get { return StageType.isJobPreview(_currentStageType); } }
        public bool isMultiPlay { get { return StageType.isMultiPlay(_currentStageType); } }
        public bool isMultiPlayRaid { get { return StageType.isMultiPlayRaid(_currentStageType); } }
        public bool isTotalWar { get { return StageType.isTotalWars(_currentStageType); } }
        public bool isDuals { get { return StageType.isDuals(_currentStageType); } }

        public override void Init()
        {
            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// A sub type other than None is the menu opened once the scene is up; callback runs when
        /// the scene has loaded.
        /// </summary>
        public void ChangeScene(SceneType type, SceneSubType subType = SceneSubType.None, Action callback = null, bool useLoadingScene = false)
        {
            _currentSceneType = type;
            _currentSceneCode = DataCode.Value.Invalid;
            switch (type)
            {
                case SceneType.Lobby:
                    _currentStageType = StageType.Value.Lobby;
                    break;
                case SceneType.GuildHall:
                    _currentStageType = StageType.Value.GuildHall;
                    break;
                case SceneType.gymnasium_1:
                    _currentStageType = StageType.Value.JobExperience;
                    break;
                default:
                    _currentStageType = StageType.Value.Unknown;
                    break;
            }

            if (subType != SceneSubType.None)
            {
                MonoSingleton<DialogMenuManager>.instance.setNextMenu(subType);
            }
            loadScene(type.ToString(), useLoadingScene, callback);
        }

        /// <summary>
        /// Play scenes always go through the loading scene.
        /// </summary>
        public void loadPlayScene(DataCode.Value sceneCode, StageType.Value stageType = StageType.Value.Unknown)
        {
            SceneTemplate template = SceneTable.instance.getTemplate(sceneCode);
            _currentSceneCode = sceneCode;
            // A multiplayer match plays its room's stage type (a friendly duel in the PvP arena).
            _currentStageType = stageType != StageType.Value.Unknown ? stageType : template.stageType;
            _currentSceneType = StageType.isTutorial(template.stageType) ? SceneType.Tutorial : SceneType.ScenarioStage;
            loadScene(template.entry.asset_name, true, null);
        }

        private void loadScene(string sceneName, bool useLoadingScene, Action callback)
        {
            if (callback != null)
            {
                UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> loaded = null;
                loaded = (scene, mode) =>
                {
                    if (scene.name != sceneName)
                    {
                        return;
                    }
                    UnityEngine.SceneManagement.SceneManager.sceneLoaded -= loaded;
                    callback();
                };
                UnityEngine.SceneManagement.SceneManager.sceneLoaded += loaded;
            }

            if (useLoadingScene)
            {
                LoadingSceneController.load(sceneName);
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
            }
        }
    }
}
