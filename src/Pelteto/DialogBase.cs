/*
 * Holds what every menu dialog shares: its menu type, the game info bar, a stack of GUI popups,
 * help pages cached by category, and a lock on backing out. createDialogMenu runs once and hides
 * the dialog, and openDialogMenu pushes it onto DialogBaseOrderController. onActivateDialogMenu
 * hooks the info bar's exit to closeDialogMenu and marks this menu as current, and
 * onDeactivateDialogMenu unhooks it. closeDialogMenu clears the popups and pops the dialog, unless
 * backing out is locked. Subclasses override these virtuals and call the base version.
 */
namespace Pelteto
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Base of the menu dialogs that DialogMenuManager creates: the dialog order controller pushes
    /// and pops it, the shared game info bar shows its title, and its GUI popups stack on it.
    /// </summary>
    public class DialogBase : MonoBehaviour
    {
        [SerializeField]
        protected GUIHelpPage guiHelpPage;

        private SceneSubType _menuType = SceneSubType.None;
        private DialogGameInfoUI _gameInfoUI;
        /// <summary>
        /// Each dialog owns its own popup stack; closePopup backs out the top popup and clearPopups
        /// empties the stack.
        /// </summary>
        private GUIDepthController _popupController = new GUIDepthController();
        /// <summary>
        /// Holds one help page per category, reused on later opens instead of being instantiated
        /// again.
        /// </summary>
        private Dictionary<Protocol.TutorialCategory, HelpPage> _helpPages = new Dictionary<Protocol.TutorialCategory, HelpPage>();
        private bool _isPreventBackButton;
        private Transform _cachedTransform;

        public SceneSubType menuType
        {
            get
            {
                return _menuType;
            }
        }

        public Transform cachedTransform
        {
            get
            {
                // Looked up on first use and cached. A destroyed transform compares equal to null
                // and would be fetched again.
                if (_cachedTransform == null)
                {
                    _cachedTransform = transform;
                }
                return _cachedTransform;
            }
        }

        public void setMenuType(SceneSubType type)
        {
            _menuType = type;
        }

        public void setDialogUI(DialogGameInfoUI gameInfoUI)
        {
            _gameInfoUI = gameInfoUI;
        }

        public DialogGameInfoUI getDialogUI()
        {
            return _gameInfoUI;
        }

        /// <summary>
        /// Runs once after the prefab is made; the dialog stays hidden until it is opened.
        /// </summary>
        public virtual void createDialogMenu()
        {
            gameObject.SetActive(false);
        }

        public virtual void openDialogMenu(bool isOverwritePrevMenu)
        {
            Singleton<DialogBaseOrderController>.instance.push(this, isOverwritePrevMenu);
        }

        /// <summary>
        /// Closing the last dialog also hides the game info bar and leaves the current menu None.
        /// </summary>
        public virtual void closeDialogMenu()
        {
            // When locked, the call is ignored entirely: the popups stay and the dialog stays on
            // the order controller.
            if (_isPreventBackButton)
            {
                return;
            }

            clearPopups();
            Singleton<DialogBaseOrderController>.instance.pop(this);
            // The menu reset runs only when a DialogMenuManager exists and no next menu is queued.
            // When the dialog is closing on the way to another menu, the info bar stays visible.
            if (MonoSingleton<DialogMenuManager>.hasInstance() && MonoSingleton<DialogMenuManager>.instance.nextMenu == SceneSubType.None)
            {
                MonoSingleton<DialogMenuManager>.instance.setCurrentMenu(SceneSubType.None);
                if (_gameInfoUI != null)
                {
                    _gameInfoUI.activate(false);
                }
            }
        }

        public virtual void onActivateDialogMenu()
        {
            if (_gameInfoUI != null)
            {
                // Removing the handler before adding it keeps exactly one subscription even when
                // activation repeats without a deactivation. Otherwise one exit press would run
                // closeDialogMenu more than once.
                _gameInfoUI.doExit -= onExit;
                _gameInfoUI.doExit += onExit;
            }

            if (MonoSingleton<DialogMenuManager>.hasInstance())
            {
                MonoSingleton<DialogMenuManager>.instance.setCurrentMenu(_menuType);
            }
        }

        public virtual void onDeactivateDialogMenu()
        {
            if (_gameInfoUI != null)
            {
                _gameInfoUI.doExit -= onExit;
            }
        }

        public virtual void backFromOtherDialogMenu()
        {
            uiUpdate();
        }

        /// <summary>
        /// A covered dialog drops its popups: they were hidden with it and would otherwise stay on
        /// its stack.
        /// </summary>
        public virtual void closedByOtherMenu()
        {
            clearPopups();
        }

        /// <summary>
        /// Party screens override this to put back party changes that were not saved.
        /// </summary>
        public virtual void revertPartyInfo()
        {
            uiUpdate();
        }

        public void activate(bool enable)
        {
            gameObject.SetActive(enable);
        }

        /// <summary>
        /// Both overloads pass obj by reference, so GUIObject.activate can fill in the field and
        /// the next call can reuse it.
        /// </summary>
        protected T activate<T>(ref GameObject obj, string prefabName, Transform parent) where T : Component
        {
            return GUIObject.activate<T>(ref obj, prefabName, parent);
        }

        protected T activate<T>(ref GameObject obj, GameObject prefab, Transform parent) where T : Component
        {
            return GUIObject.activate<T>(ref obj, prefab, parent);
        }

        /// <summary>
        /// Shows the game info bar with this dialog's title; identityObject is the dialog's root.
        /// </summary>
        protected void init(string title, GameObject identityObject)
        {
            // Dialogs that have no game info bar skip the title setup.
            if (_gameInfoUI == null)
            {
                return;
            }

            _gameInfoUI.activate(true);
            _gameInfoUI.setTitle(title);
            _gameInfoUI.setIdentity(identityObject);
            _gameInfoUI.showButtons(true);
        }

        protected void uiUpdate()
        {
            if (_gameInfoUI != null)
            {
                _gameInfoUI.updateContent();
            }
        }

        protected void updateGameInfoPost()
        {
            if (_gameInfoUI != null)
            {
                _gameInfoUI.updatePost();
            }
        }

        /// <summary>
        /// While prevented, neither the back key nor the exit button closes the dialog or its popups.
        /// </summary>
        public void preventBackButton(bool isPrevent)
        {
            _isPreventBackButton = isPrevent;
        }

        public void changeHelpPageRoot(GameObject root)
        {
            guiHelpPage.addRoot = root;
        }

        public void openHelpPage(Protocol.TutorialCategory category, int startPage = 0)
        {
            HelpPage helpPage;
            // A cached page is reused only if it still exists; a destroyed page compares equal to
            // null and is created again below.
            if (_helpPages.TryGetValue(category, out helpPage) && helpPage != null)
            {
                helpPage.gameObject.SetActive(true);
                helpPage.setStartPage(startPage);
                return;
            }

            GameObject prefab = MonoSingleton<ResourceManager>.instance.loadTutorialPrefab(guiHelpPage.prefabName);
            // NGUITools.AddChild instantiates the prefab under addRoot, which changeHelpPageRoot
            // can move.
            GameObject go = NGUITools.AddChild(guiHelpPage.addRoot, prefab);
            if (go == null)
            {
                return;
            }

            helpPage = go.GetComponent<HelpPage>();
            // A page without a HelpPage component is not cached, so the next open instantiates the
            // prefab again.
            if (helpPage != null)
            {
                helpPage.initialize(category, startPage);
                _helpPages[category] = helpPage;
            }
        }

        protected bool isUseAutoSkill(AutoValueType valueType)
        {
            return Singleton<Account>.instance.isUseAutoSkill(valueType);
        }

        protected void setAutoSkill(AutoValueType valueType, bool value)
        {
            Singleton<Account>.instance.saveAutoSkill(valueType, value);
        }

        protected bool enoughGold(uint cost)
        {
            return Singleton<Account>.instance.hasEnoughGold(cost);
        }

        public bool hasOpendPopup()
        {
            return _popupController.hasOpenedPopup();
        }

        public void closePopup()
        {
            // The back-button lock also blocks closing popups one at a time.
            if (_isPreventBackButton)
            {
                return;
            }

            _popupController.back();
        }

        public void clearPopups()
        {
            _popupController.clear();
        }

        public bool pushGUIPopup(GUIDepthObject obj)
        {
            return _popupController.push(obj);
        }

        public void popGUIPopup(GUIDepthObject obj)
        {
            _popupController.pop(obj);
        }

        public bool checkLastPopup(GUIDepthObject obj)
        {
            return _popupController.checkLastOne(obj);
        }

        /// <summary>
        /// Reorders the top two popups on the stack, which changes which one a later closePopup
        /// backs out.
        /// </summary>
        public void swapLastTwoPopups()
        {
            _popupController.swapLastTwoObject();
        }

        /// <summary>
        /// The handler kept on the info bar's doExit event between activation and deactivation.
        /// </summary>
        private void onExit()
        {
            closeDialogMenu();
        }
    }
}
