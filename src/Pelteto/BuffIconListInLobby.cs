/*
 * Keeps a reusable set of buff icons under a grid. reqBuffList chains two server requests and ends
 * in refreshBuffList. That method grows the icon set to the buff count, fills in each sprite and
 * name, and hides the spare icons. It shows the root only while showList is in effect and there is
 * at least one buff; showList and hideList set that flag and the root's position.
 */
namespace Pelteto
{
    using System.Collections.Generic;
    using Pelteto.Protocol;
    using UnityEngine;

    /// <summary>
    /// The account and event buffs shown over the lobby and map menus: one icon with its time
    /// left per buff from GameManager.getBuffList, placed by BuffIconListPosition.
    /// </summary>
    public class BuffIconListInLobby : MonoSingleton<BuffIconListInLobby>
    {
        [SerializeField]
        private GameObject listRoot;

        [SerializeField]
        private UIGrid grid;

        [SerializeField]
        private GameObject iconPrefab;

        // Local positions of listRoot, indexed by BuffIconListPosition.
        [SerializeField]
        private Vector3[] positions;

        private List<GameObject> _icons = new List<GameObject>();
        /// <summary>
        /// Set by showList and cleared by hideList, so a refresh that arrives while hidden keeps
        /// the list hidden.
        /// </summary>
        private bool _isShown;

        public GameObject getParentObject()
        {
            // Without listRoot, the singleton's own object is the one that is shown, hidden and
            // moved.
            return listRoot != null ? listRoot : gameObject;
        }

        /// <summary>
        /// First use: asks the server for the account buffs and the game events, then draws them.
        /// </summary>
        public void initBuffList()
        {
            reqBuffList();
        }

        public void reqBuffList()
        {
            Account account = Singleton<Account>.instance;
            // Game events are requested only after the account buffs answer, and the refresh runs
            // only after the events answer.
            account.reqGetAccountBuffs(this, () => account.reqGetGameEvents(this, refreshBuffList));
        }

        public void refreshBuffList()
        {
            // getBuffList answers null when there is no buff.
            List<BuffInfo> buffs = MonoSingleton<GameManager>.instance.getBuffList() ?? new List<BuffInfo>();
            // Icons are only ever added, never destroyed. With three icons and one buff, the first
            // icon is filled and the other two are hidden.
            while (_icons.Count < buffs.Count)
            {
                // The serialized prefab wins; otherwise the GUI prefab is loaded for each icon
                // that is added.
                GameObject prefab = iconPrefab != null ? iconPrefab : MonoSingleton<ResourceManager>.instance.loadGuiPrefab("BuffIconLobby");
                _icons.Add(NGUITools.AddChild(grid != null ? grid.gameObject : getParentObject(), prefab));
            }

            for (int i = 0; i < _icons.Count; ++i)
            {
                bool used = i < buffs.Count;
                _icons[i].SetActive(used);
                if (!used)
                {
                    continue;
                }

                DataCode.Value code = (DataCode.Value)buffs[i].buffCode;
                UISprite sprite = _icons[i].GetComponentInChildren<UISprite>();
                if (sprite != null)
                {
                    sprite.atlas = ContentHelper.Item.getAtlas(code);
                    sprite.spriteName = ContentHelper.Item.getIconName(code);
                }

                UILabel label = _icons[i].GetComponentInChildren<UILabel>();
                if (label != null)
                {
                    label.text = L10n.getDataCodeName(code);
                }
            }

            if (grid != null)
            {
                grid.Reposition();
            }
            getParentObject().SetActive(_isShown && buffs.Count > 0);
        }

        public void showList(BuffIconListPosition position)
        {
            _isShown = true;
            GameObject root = getParentObject();
            // A position outside the array leaves the root where it is.
            if (positions != null && (int)position < positions.Length)
            {
                root.transform.localPosition = positions[(int)position];
            }
            refreshBuffList();
        }

        public void hideList()
        {
            _isShown = false;
            getParentObject().SetActive(false);
        }
    }
}
