/*
 * Shows a popup describing the NPC that a summon effect would call. setNpc looks up an effect
 * script by name and parses the NPC code from its first effect string. It stores the summoner and
 * summon-skill levels, activates the popup and rebuilds it. updateContents works out the summonee
 * level, loads the NPC avatar at that level and fills the name, role and stat labels from the
 * loaded Npc's stats. It then rebuilds the skill grid, where each icon's itemPressed event opens
 * the shared tooltip; the tooltip is closed whenever the popup is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pelteto
{
    public class SummonableNpcInfoPopup : MonoBehaviour
    {
        /// <summary>
        /// Inspector-assigned UI references, grouped so the popup reaches every widget through
        /// guiLink.
        /// </summary>
        [System.Serializable]
        struct GUISummonableNpcInfo
        {
            public UILabel levelName;
            public ShowWindowAvatar showWindowAvatar;

            public UISprite npcTypeIcon;
            public UILabel npcTypeName;
            public UISprite npcAttribute;

            public UILabel[] characterBasicAbility;
            public UILabel[] characterAttackAbility;
            public UILabel[] characterDefenceAbility;
            public UILabel characterEtcAbility;

            public UIScrollView scroll;
            public GridController grid;

            public DialogSkillTooltip skillTooltip;
        }
        [SerializeField] GUISummonableNpcInfo guiLink;

        #region
        /// <summary>
        /// Null when no avatar viewer is linked; otherwise whatever character the viewer currently
        /// holds, which updateContents replaces on each call.
        /// </summary>
        public BaseCharacter baseCharacter
        {
            get
            {
                if (null == guiLink.showWindowAvatar)
                    return null;
                return guiLink.showWindowAvatar.loadedCharacter;
            }
        }
        #endregion

        /// <summary>
        /// Set by setNpc; getSummoneeLevel falls back to the raw summoner level while this is still
        /// null.
        /// </summary>
        EffectScriptTemplate _effectScriptTemp = null;
        DataCode.Value _npcCode = DataCode.Value.Invalid;
        NpcTemplate _npcTemplate = null;

        SkillGroupTemplate _comboTemplate = null;
        SkillGroupTemplate _activeTemplate = null;

        int _summonerLevel = 0;
        int _summonSkillLevel = 0;

        /// <summary>
        /// Created on the first addAllSkillIcons call and reused after that, so it stays null until
        /// the popup has shown an NPC once.
        /// </summary>
        List<SummonableNpcSkillItem> skillItemIcons;

        /// <summary>
        /// Disabling the popup, including through gevClose, also hides any skill tooltip opened
        /// from it.
        /// </summary>
        void OnDisable()
        {
            guiLink.skillTooltip.close();
        }

        public void setNpc(string effectScriptName, int summonerLevel, int summonSkillLevel)
        {
            _effectScriptTemp = BaseDataTable<EffectScriptTable, EffectScriptTemplate, string>.instance.getTemplate(effectScriptName);

            // Only the text before the first '/' of effect string 0 is used; Convert.ToUInt32
            // throws if that text is not an unsigned integer.
            string[] effectStr = _effectScriptTemp.getEffectString(0).Split('/');
            _npcCode = (DataCode.Value)System.Convert.ToUInt32(effectStr[0]);
            _summonerLevel = summonerLevel;
            _summonSkillLevel = summonSkillLevel;
            _npcTemplate = BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.getTemplate(_npcCode);

            // The popup is activated before updateContents, so the avatar load and the grid
            // rebuild run on an active object.
            setActivation(true);

            updateContents();
        }

        /// <summary>
        /// Level = summoner level + effect value 0 + (skill level - 1) * effect value 1, truncated
        /// by the int cast. Example: summoner 10, values 2 and 0.5, skill level 3 gives 10 + 2 + 1
        /// = 13. A negative result becomes 1, while 0 is returned unchanged.
        /// </summary>
        int getSummoneeLevel()
        {
            if (null == _effectScriptTemp)
                return _summonerLevel;

            float minValue = _effectScriptTemp.getEffectValue(0);
            float increaseValue = _effectScriptTemp.getEffectValue(1);

            int level = (int)(_summonerLevel + minValue + ((_summonSkillLevel - 1) * increaseValue));
            if (level < 0)
                level = 1;

            return level;
        }

        /// <summary>
        /// Adds one grid entry and subscribes the tooltip handler. The entry is recorded so
        /// removeAllSkillIcons can later unsubscribe and destroy it.
        /// </summary>
        void addSkillIcon(DataCode.Value skillGroupCode, int index, SummonableNpcSkillItem.SkillType skillType)
        {
            GameObject obj = guiLink.grid.addItem(false);
            SummonableNpcSkillItem skillItem = obj.GetComponent<SummonableNpcSkillItem>();
            skillItem.setSkill(skillGroupCode, index, skillType);
            skillItem.itemPressed += showSkillTooltip;

            this.skillItemIcons.Add(skillItem);
        }

        /// <summary>
        /// The handler is detached before the GameObject is destroyed, so a destroyed icon no
        /// longer calls back into this popup.
        /// </summary>
        void removeSkillIcon(SummonableNpcSkillItem item)
        {
            if (null != item)
            {
                item.itemPressed -= showSkillTooltip;
                GameObject.Destroy(item.gameObject);
            }
        }

        void removeAllSkillIcons()
        {
            for (int i = 0, pos = skillItemIcons.Count; i < pos; ++i)
            {
                removeSkillIcon(skillItemIcons[i]);
            }

            // The list is cleared only after the loop, so indices stay valid while the items are
            // being removed.
            skillItemIcons.Clear();
        }

        /// <summary>
        /// Order is: combo skill with index 0 (only when it is not Invalid), then active skills
        /// numbered from 1, then passive skills numbered from 1. For example, two actives become
        /// labels 1 and 2, and the combo label shows no number.
        /// </summary>
        void addAllSkillIcons()
        {
            if (null != skillItemIcons)
            {
                removeAllSkillIcons();
            }
            else
            {
                skillItemIcons = new List<SummonableNpcSkillItem>();
            }

            DataCode.Value supporterSkill = _npcTemplate.getSupportersComboSkill();
            if (DataCode.Value.Invalid != supporterSkill) { addSkillIcon(supporterSkill, 0, SummonableNpcSkillItem.SkillType.Combo); }

            List<DataCode.Value> activeSkillCodes = _npcTemplate.getAllSupporterActiveSkills();
            for (int i = 0, pos = activeSkillCodes.Count; i < pos; ++i)
            {
                addSkillIcon(activeSkillCodes[i], i + 1, SummonableNpcSkillItem.SkillType.Active);
            }

            List<DataCode.Value> passiveSkillCodes = _npcTemplate.getAllSupportersPassiveSkills();
            for (int i = 0, pos = passiveSkillCodes.Count; i < pos; ++i)
            {
                addSkillIcon(passiveSkillCodes[i], i + 1, SummonableNpcSkillItem.SkillType.Passive);
            }

            // Scroll and grid layout are reset only after every icon exists, so the new items are
            // included.
            guiLink.scroll.ResetPosition();
            guiLink.grid.reposition();
        }

        void updateContents()
        {
            // The level is computed once and shared by the label and the avatar load, so the two
            // always agree.
            int level = this.getSummoneeLevel();
            // The "Lv" prefix and level are wrapped in NGUI colour markup, followed by the
            // localized NPC name.
            guiLink.levelName.text = string.Format("[F8DF35FF]Lv{0}[-] {1}", level, L10n.getDataCodeName(_npcCode));
            guiLink.showWindowAvatar.loadNpc(_npcCode, true, AllowEventType.AllRotation, false, -2000f, 13, level);
            guiLink.showWindowAvatar.setUIViewportSourceCamera();

            // All the stats below come from this loaded Npc, so loadNpc must already have produced
            // an Npc by this point.
            Npc npc = guiLink.showWindowAvatar.loadedCharacter as Npc;

            guiLink.npcTypeIcon.spriteName = ContentHelper.Supporter.getMarkByType(_npcTemplate.roleType);
            guiLink.npcTypeName.text = string.Format("{0} {1}", SubRoleType.getString(_npcTemplate.subRoleType), RoleType.getString(_npcTemplate.roleType));

            // The attribute icon is always the neutral element, whatever the template says.
            guiLink.npcAttribute.spriteName = Elements.getIconName(ElementType.neutral);

            // Each formatter receives both the base avatar stats and their increased form, so it
            // can show the two together.
            BaseStats summonedStats = npc.avatarStats.increasedStats();
            ContentHelper.Avatar.getTextBasicAbility(npc.avatarStats, summonedStats, guiLink.characterBasicAbility);
            ContentHelper.Avatar.getTextAttackAbility(npc.avatarStats, summonedStats, guiLink.characterAttackAbility);
            ContentHelper.Avatar.getTextDefenceAbility(npc.avatarStats, summonedStats, guiLink.characterDefenceAbility);

            guiLink.characterEtcAbility.text = ContentHelper.Avatar.getTextEtcAbility(npc.avatarStats, summonedStats);

            // The skill grid is rebuilt last, after the avatar and labels.
            this.addAllSkillIcons();
        }

        void setActivation(bool activate)
        {
            gameObject.SetActive(activate);
        }

        /// <summary>
        /// A null template is ignored. Otherwise the tooltip always uses the Active category, the
        /// summoner level and a fixed level of 1, whichever type the pressed icon has.
        /// </summary>
        void showSkillTooltip(SkillGroupTemplate skillGroupTemplate)
        {
            if (null == skillGroupTemplate)
                return;

            int level = 1;
            guiLink.skillTooltip.displaySupporterSkill(SkillCategory.Value.Active, skillGroupTemplate, _summonerLevel, level);
            guiLink.skillTooltip.gameObject.SetActive(true);
        }

        // NGUI Call Functions
        public void gevClose()
        {
            // Deactivating fires OnDisable, which closes the tooltip.
            setActivation(false);
        }
    }
}
