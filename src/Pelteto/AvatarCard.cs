/*
 * Fills one avatar card widget from either a player avatar or a supporter. setAvatarCard stores
 * the avatar and its cover options, and refresh redraws from them. The update methods can also be
 * called on their own, as for catalog or friend cards, and then write only the widgets they touch.
 * The party cover asks SupporterManager about the chosen party kind, and the representative mark
 * asks Account.
 */
namespace Pelteto
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The card of a player avatar or a supporter: portrait, grade frame, role and element marks,
    /// level, and the covers for party members, expeditions, blocked and dimmed cards.
    /// </summary>
    public class AvatarCard : MonoBehaviour
    {
        [SerializeField] private UITexture portrait;
        [SerializeField] private UISprite cardFrame;
        [SerializeField] private UISprite roleMark;
        [SerializeField] private UISprite elementMark;
        [SerializeField] private UILabel levelLabel;
        [SerializeField] private UILabel nameLabel;
        [SerializeField] private GameObject longCard;
        [SerializeField] private GameObject partyCover;
        [SerializeField] private GameObject expeditionCover;
        [SerializeField] private GameObject representativeMark;
        [SerializeField] private GameObject blockCover;
        [SerializeField] private GameObject dimCover;
        [SerializeField] private UIDragScrollView dragScrollView;

        /// <summary>
        /// Set only by setAvatarCard; the fields after it keep its options so that refresh can
        /// redraw the same way later.
        /// </summary>
        private AvatarBase _avatarBase;
        private bool _coverImgFlag;
        private PartyType _partyType = PartyType.None;
        private bool _isSlideCard;

        /// <summary>
        /// coverImgFlag covers the card when the avatar is a member of partyType's kind of party;
        /// a slide card drags the scroll view it sits in.
        /// </summary>
        public void setAvatarCard(AvatarBase avatarBase, bool coverImgFlag = false, PartyType partyType = PartyType.None, bool isSlideCard = false)
        {
            _avatarBase = avatarBase;
            _coverImgFlag = coverImgFlag;
            _partyType = partyType;
            _isSlideCard = isSlideCard;
            refresh();
        }

        public void refresh()
        {
            // Before any setAvatarCard, or after a null avatar, refresh leaves every widget as it
            // is.
            if (_avatarBase == null)
            {
                return;
            }

            // A Supporter is drawn from its npc template; anything else is looked up as a player
            // in PlayerTable by its data code.
            Supporter supporter = _avatarBase as Supporter;
            if (supporter != null)
            {
                updateSupporterContents(supporter.npcTemplate, supporter, false, _isSlideCard);
            }
            else
            {
                PlayerTemplate template = BaseDataTable<PlayerTable, PlayerTemplate, DataCode.Value>.instance.getTemplate(_avatarBase.dataCode);
                updatePlayerContents(template, _avatarBase.name, false, _avatarBase.currentLevel);
            }
            // For a supporter this repeats what updateSupporterContents already did; for a player
            // it is the only place the expedition cover and the representative mark are set.
            updateSupporterState(_avatarBase);
            // With coverImgFlag false the cover is always hidden, whatever the party.
            partyCover.SetActive(_coverImgFlag && isPartyMember(_avatarBase.dataCode));
        }

        public void updatePlayerContents(PlayerTemplate template, string name, bool isLongCard, int level)
        {
            // Unlike the supporter path, this leaves cardFrame, the drag scroll setting and the
            // level label's visibility untouched, so a reused card keeps whatever they last held.
            portrait.mainTexture = MonoSingleton<ResourceManager>.instance.loadCardIconTexture(template.portraitName);
            roleMark.spriteName = ContentHelper.Supporter.getMarkByType(template.roleType);
            elementMark.gameObject.SetActive(false);
            nameLabel.text = name;
            longCard.SetActive(isLongCard);
            updateLevel(level);
        }

        /// <summary>
        /// Without a supporter (a catalog or summon card) only the template is shown, with no level.
        /// </summary>
        public void updateSupporterContents(NpcTemplate npcTemplate, Supporter supporter = null, bool isLongCard = false, bool isSlideCard = false)
        {
            portrait.mainTexture = MonoSingleton<ResourceManager>.instance.loadCardIconTexture(npcTemplate.iconName);
            // The frame sprite follows the grade that NpcCode derives from the npc code itself.
            cardFrame.spriteName = NpcCode.getCardNameGrade(NpcCode.getNpcGrade(npcTemplate.npcCode));
            roleMark.spriteName = ContentHelper.Supporter.getMarkByType(npcTemplate.roleType);
            elementMark.gameObject.SetActive(true);
            elementMark.spriteName = Elements.getIconNameAvatarCard(npcTemplate.elementType);
            nameLabel.text = L10n.getDataCodeName(npcTemplate.npcCode);
            longCard.SetActive(isLongCard);
            // The drag component is optional on the prefab; when it is present, only slide cards
            // pass drags on to the scroll view.
            if (dragScrollView != null)
            {
                dragScrollView.enabled = isSlideCard;
            }

            // Catalog and summon cards pass no supporter, so they show no level, and their
            // expedition cover and representative mark stay as they were.
            levelLabel.gameObject.SetActive(supporter != null);
            if (supporter != null)
            {
                updateLevel(supporter.currentLevel);
                updateSupporterState(supporter);
            }
        }

        /// <summary>
        /// A friend's supporter, known only by its code and experience.
        /// </summary>
        public void updateFriendSupporterInfo(DataCode.Value supporterCode, ulong exp, bool isLongCard)
        {
            // Builds a throwaway Supporter from the code and experience alone, with an empty
            // equipment list, so the card can read its template and level like any other
            // supporter's; friend cards always pass drags to the scroll view.
            Protocol.BaseSupporterInfo info = new Protocol.BaseSupporterInfo();
            info.npcCode = (uint)supporterCode;
            info.experience = exp;
            info.equipments = new List<Protocol.ItemInfo>();
            Supporter supporter = new Supporter(info);
            updateSupporterContents(supporter.npcTemplate, supporter, isLongCard, true);
        }

        public void updateLevel(int level)
        {
            // Only sets the text, "Lv" followed by L10n.toIntString(level); the callers decide
            // whether the label is visible.
            levelLabel.text = "Lv" + L10n.toIntString(level);
        }

        public void updateSupporterState(AvatarBase avatarBase)
        {
            expeditionCover.SetActive(avatarBase.isExpedition);
            Supporter supporter = avatarBase as Supporter;
            // The mark shows only for a supporter that Account reports as representative; a player
            // avatar always hides it.
            representativeMark.SetActive(supporter != null && Singleton<Account>.instance.isRepresentativeSupporter(supporter));
        }

        public void enableLevelLabel(bool enable)
        {
            levelLabel.gameObject.SetActive(enable);
        }

        public void setBlock(bool isBlock)
        {
            blockCover.SetActive(isBlock);
        }

        public void setTotalWarParty(bool isDim)
        {
            dimCover.SetActive(isDim);
        }

        public UITexture getAvatarPortrait()
        {
            return portrait;
        }

        private bool isPartyMember(DataCode.Value code)
        {
            SupporterManager manager = Singleton<SupporterManager>.instance;
            // The first party kind that PartyDef reports for _partyType decides which member list
            // is asked; when none matches, the avatar counts as no member.
            if (PartyDef.isNormalParty(_partyType))
            {
                return manager.isNormalPartyMember(code);
            }
            if (PartyDef.isRaidParty(_partyType))
            {
                return manager.isRaidPartyMember(code);
            }
            if (PartyDef.isTotalWarParty(_partyType))
            {
                return manager.isTotalWarPartyMember(code);
            }
            if (PartyDef.isGuildTotalWarParty(_partyType))
            {
                return manager.isGuildTotarWarPartyMember(code);
            }
            return false;
        }
    }
}
