using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The lobby scene's root: tells the game the lobby is up, starts the header's counters,
    /// spawns the square and opens the menu asked for before the scene changed.
    /// </summary>
    public class LobbySceneController : MonoBehaviour
    {
        [SerializeField]
        private DialogGameInfoLobby gameInfoLobby;

        void Start()
        {
            GameManager gameManager = MonoSingleton<GameManager>.instance;
            gameManager.lobbySceneLoaded();

            gameInfoLobby.enableUIUpdate();
            gameInfoLobby.updateContent();
            Singleton<Account>.instance.reqInventoryInfoEnterLobby(null);

            gameManager.lobbySceneReadied();
            // The account's supporters, parties, representative supporter and pets, for the square and their screens.
            Singleton<Account>.instance.reqSupporters(false, () => {
                Singleton<SupporterManager>.instance.reqGetPartyAll();
                Singleton<Account>.instance.getRepresentative(null);
            });
            Singleton<Account>.instance.reqPetList();

            DialogMenuManager menuManager = MonoSingleton<DialogMenuManager>.instance;
            if (menuManager.nextMenu != SceneSubType.None)
            {
                SceneSubType nextMenu = menuManager.nextMenu;
                menuManager.setNextMenu(SceneSubType.None);
                menuManager.openDialogMenuInGameScene(nextMenu);
            }
        }
    }
}
