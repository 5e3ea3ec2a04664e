/*
 * Draws the hall from the guild info held by the Account singleton, read afresh on each access.
 * refreshAllItems walks every guild object, setting its model for the level, its level label and
 * state icon, and the level-up popup if it is open on that object, then sets the campfire.
 * _popupItemType is the one piece of state: gevLevelUpPopup sets it and
 * refreshGuildHallLevelUpPopup compares against it, so later refreshes only redraw the popup for
 * the object it was opened on.
 */
using System;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Draws the guild hall's objects from the guild info: each object's model for its level,
    /// its upgrade state mark, the open level-up popup and the guild campfire.
    /// </summary>
    public class GuildHallItemController : MonoBehaviour
    {
        [Serializable]
        public class GuildHallItemObject
        {
            public GuildHallItemType itemType;
            public GameObject[] levelModels;    // index = level - 1
            public UISprite stateIcon;
            public UILabel levelLabel;
        }

        [SerializeField] private GuildHallItemObject[] items;
        /// <summary>
        /// Indexed by the int value of getUpgradeState, so it needs an entry for every value that
        /// can return or the lookup throws.
        /// </summary>
        [SerializeField] private string[] stateSpriteNames;    // by GuildHallIconState
        [SerializeField] private GameObject levelUpPopup;
        [SerializeField] private UILabel levelUpPopupLevel;
        [SerializeField] private UISprite levelUpPopupState;
        [SerializeField] private GameObject campfireEffect;
        [SerializeField] private UILabel campfireHostLabel;
        [SerializeField] private DialogGuildShop guildShop;

        /// <summary>
        /// Invalid until a popup has been opened, so no refresh matches it before then.
        /// </summary>
        private GuildHallItemType _popupItemType = GuildHallItemType.Invalid;

        GuildInfo guildInfo { get { return Singleton<Account>.instance.guild.guildInfo; } }

        public void refreshAllItems()
        {
            // With no object info only the campfire is set.
            if (guildInfo.guildObjectInfo != null)
            {
                foreach (GuildObjectInfo info in guildInfo.guildObjectInfo.Values)
                {
                    levelUpGuildItem(info);
                    refreshGuildHallLevelUpPopup(info);
                }
            }
            makeCampfire();
        }

        public void levelUpGuildItem(GuildObjectInfo info)
        {
            GuildHallItemObject item = findItem(info.itemType);
            // Objects with no entry in items are skipped without error.
            if (item == null)
            {
                return;
            }
            // At most one model shows: level 3 turns on index 2 and the rest off; a level of 0 or
            // above the model count turns them all off.
            for (int i = 0; i < item.levelModels.Length; i++)
            {
                item.levelModels[i].SetActive(i == info.lv - 1);
            }
            refershGuildHallItemHeadMessage(info);
        }

        public void refershGuildHallItemHeadMessage(GuildObjectInfo info)
        {
            GuildHallItemObject item = findItem(info.itemType);
            if (item == null)
            {
                return;
            }
            item.levelLabel.text = string.Format("Lv.{0}", info.lv);
            item.stateIcon.spriteName = stateSpriteNames[(int)guildInfo.getUpgradeState(info)];
        }

        /// <summary>
        /// Only the popup showing this object is redrawn.
        /// </summary>
        public void refreshGuildHallLevelUpPopup(GuildObjectInfo info)
        {
            if (!levelUpPopup.activeSelf || _popupItemType != info.itemType)
            {
                return;
            }
            levelUpPopupLevel.text = string.Format("Lv.{0}", info.lv);
            levelUpPopupState.spriteName = stateSpriteNames[(int)guildInfo.getUpgradeState(info)];
        }

        /// <summary>
        /// Lights the guild campfire while the guild's fire burns.
        /// </summary>
        public void makeCampfire()
        {
            GuildCampfireInfo fireInfo = guildInfo.campfireInfo;
            // A fire whose endTime has passed by server time counts as out, so the effect is
            // hidden and the host label emptied.
            bool burning = fireInfo != null && fireInfo.endTime > TimeManager.serverTime;
            campfireEffect.SetActive(burning);
            campfireHostLabel.text = burning ? fireInfo.nickname : string.Empty;
        }

        /// <summary>
        /// A hall object touched: its level-up popup, with its level and upgrade state.
        /// </summary>
        public void gevLevelUpPopup(GuildHallItemType type)
        {
            // The type is stored and the popup shown before the refresh, since the refresh draws
            // only when the popup is active and on this type. The lookup throws if the guild has
            // no info for type.
            _popupItemType = type;
            levelUpPopup.SetActive(true);
            refreshGuildHallLevelUpPopup(guildInfo.guildObjectInfo[type]);
        }

        public void gevCloseLevelUpPopup()
        {
            levelUpPopup.SetActive(false);
        }

        /// <summary>
        /// The shop stand touched: the guild shop opens over the hall.
        /// </summary>
        public void gevGuildShop()
        {
            guildShop.gameObject.SetActive(true);
            guildShop.openGuildShopPopup();
        }

        public void exitGuildHall()
        {
            // The popup is closed and the lobby type set before the scene changes.
            levelUpPopup.SetActive(false);
            Singleton<Account>.instance.setLobbyType(false);
            MonoSingleton<SceneManager>.instance.ChangeScene(SceneType.Lobby);
        }

        GuildHallItemObject findItem(GuildHallItemType type)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].itemType == type)
                {
                    return items[i];
                }
            }
            return null;
        }
    }
}
