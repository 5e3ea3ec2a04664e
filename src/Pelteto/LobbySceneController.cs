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
            // The bag (the event shop's coins among it), the shop's goods (the raid shop's among them, asked below), the fish bowl
            // (the fish shop's money) and the open season events, for the shops opened from the lobby.
            Singleton<Account>.instance.reqInventoryInfoEnterLobby(null);
            Singleton<Account>.instance.reqFishBowl(null);
            Singleton<Account>.instance.reqSeasonEventShopInfo();
            // The roulette's use info of the day, then its connected time and the menu bar's new mark (again every 300 s).
            Singleton<Account>.instance.reqRouletteUseInfo(Singleton<Account>.instance.reqRouletteAccrueTimeUpdate);

            DialogMenuManager menuManager = MonoSingleton<DialogMenuManager>.instance;
            if (menuManager.nextMenu != SceneSubType.None)
            {
                SceneSubType nextMenu = menuManager.nextMenu;
                menuManager.setNextMenu(SceneSubType.None);
                // Queued after the square's initialize (lobbySceneReadied): the menu shows the square's local player.
                MainThreadManager.Run(() => menuManager.openDialogMenuInGameScene(nextMenu));
            }
            // With the shop's goods known (at once when they are fresh), the day's sales popups open over the lobby,
            // once the tutorials allow them.
            Singleton<Account>.instance.reqGetShopItemsEnterLobby(() => {
                if (Singleton<Account>.instance.shouldOpenSalesPopup())
                {
                    menuManager.openSalesPopupMenu();
                }
            });
        }
    }
}
