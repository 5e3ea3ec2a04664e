/*
 * Fills a row of skill icons for the active avatar, one per stand, and switches between the normal
 * and the transformed skill set. openPlayerInfo places the icons under their stands, selects the
 * first type toggle and shows the normal skills. Each show handler writes level/max into the slots
 * in skill order, puts the combo skill into the last stand and sets the remaining-point labels.
 * Missing or invalid skills leave their slot locked.
 */
using UnityEngine;

namespace Pelteto
{
	public class PlayerSkillInfoView : MonoBehaviour
	{
		[SerializeField]
		private UIToggle[] skillTypeBtns;
		[SerializeField]
		private Transform[] skillIconStands;
		[SerializeField]
		private UILabel remainSkillPointText;
		[SerializeField]
		private UILabel remainSkillPointLabel;
		[SerializeField]
		private GameObject skillNewIcon;
		[SerializeField]
		private GameObject prefabPlayerSkillIcon;
		private GameObject[] _playerSkillIconObjects;
		private PlayerSkillIcon[] _playerSkillIcons;
		private DialogEquipment _dialogEquipment;

		private void Awake()
		{
			createIcons();
		}

		/// <summary>
		/// The guard makes this run only once; openPlayerInfo also calls it, so the arrays exist
		/// even if it runs before Awake.
		/// </summary>
		private void createIcons()
		{
			if (_playerSkillIconObjects != null) return;

			int skillStandCount = skillIconStands.Length;
			_playerSkillIconObjects = new GameObject[skillStandCount];
			_playerSkillIcons = new PlayerSkillIcon[skillStandCount];
		}

		public void setDialogEquipment(DialogEquipment dialogEquipment)
		{
			_dialogEquipment = dialogEquipment;
		}

		public void openPlayerInfo(AvatarBase avatarBase)
		{
			createIcons();

			for (int loop = 0, count = skillIconStands.Length; loop < count; loop++)
			{
				// The object slot is passed by ref, so the call can store the object it uses back
				// into _playerSkillIconObjects.
				_playerSkillIcons[loop] = GUIObject.activate<PlayerSkillIcon>(ref _playerSkillIconObjects[loop], prefabPlayerSkillIcon, skillIconStands[loop]);
				_playerSkillIcons[loop].setDialogEquipment(_dialogEquipment);
			}

			skillTypeBtns[0].Set(true, true);
			gevShowNormalSkill();

			skillNewIcon.SetActive((avatarBase as Avatar).remainSkillPoint);
		}

		private Skill getActiveSkill(int index)
		{
			return Account.instance.activeAvatar.activeSkills[index];
		}

		private Skill getTransformedActiveSkill(int index)
		{
			return Account.instance.activeAvatar.transformActiveSkills[index];
		}

		public void gevShowNormalSkill()
		{
			Avatar activeAvatar = Account.instance.activeAvatar;
			int skillCount = activeAvatar.activeSkills.Length;

			// Slots are filled by skill position, so activeSkills must not be longer than the
			// stand array. The index passed on is position + 1, so the first skill opens the skill
			// menu at 1, and levels are shown out of a fixed 20.
			for (int loop = 0, count = skillCount; loop < count; loop++)
			{
				Skill skill = getActiveSkill(loop);

				if (skill != null && skill.isValid() == true)
				{
					_playerSkillIcons[loop].setSlot(skill.skillGroupTemplate.getSkillIconInfo(), skill.level, 20, loop + 1);
					_playerSkillIcons[loop].setSkillEditTab(SkillEditTab.Normal);
				}
				else
				{
					_playerSkillIcons[loop].initSlot();
				}
			}

			DataCode.Value comboSkillGroup = (DataCode.Value)(int)Account.instance.activeAvatar.playerTemplate.entry.combo_skill_group;

			// With no combo group the method returns here, which also skips the remaining-point
			// labels below.
			if (comboSkillGroup == DataCode.Value.UNDEFINED) return;

			SkillGroupTemplate template = SkillGroupTable.instance.getTemplate(comboSkillGroup);
			Skill comboSkill = new Skill(SkillCategory.Value.Combo, template.skillGroupCode, 1);

			// The combo skill is built at level 1 only for display; it takes the last stand and
			// shows as 1 / 1 with index 0.
			PlayerSkillIcon playerSkillIcon = _playerSkillIcons[skillIconStands.Length - 1];
			playerSkillIcon.setSlot(comboSkill.skillGroupTemplate.getSkillIconInfo(), comboSkill.level, 1, 0);
			playerSkillIcon.setSkillEditTab(SkillEditTab.Normal);

			remainSkillPointText.text = string.Format(Colors.skillPointColor, L10n.getText("txt_ui_remain_sp"));
			remainSkillPointLabel.text = string.Format(Colors.skillPointColor, Account.instance.activeAvatar.skillPoint.ToString());
		}

		public void gevShowTransformedSkill()
		{
			Avatar activeAvatar = Account.instance.activeAvatar;
			int skillCount = activeAvatar.transformActiveSkills.Length;

			for (int loop = 0, count = skillCount; loop < count; loop++)
			{
				Skill transformedSkill = getTransformedActiveSkill(loop);

				if (transformedSkill != null && transformedSkill.isValid() == true)
				{
					_playerSkillIcons[loop].setSlot(transformedSkill.skillGroupTemplate.getSkillIconInfo(), transformedSkill.level, 20, loop + 1);
					_playerSkillIcons[loop].setSkillEditTab(SkillEditTab.Transform);
				}
				else
				{
					_playerSkillIcons[loop].initSlot();
				}
			}

			// These are the same steps as the normal view, but with the transform combo group, the
			// Transform tab, and the transform skill points and color.
			DataCode.Value transformComboSkillGroup = (DataCode.Value)(int)Account.instance.activeAvatar.playerTemplate.entry.transform_combo_skill_group;

			if (transformComboSkillGroup == DataCode.Value.UNDEFINED) return;

			SkillGroupTemplate template = SkillGroupTable.instance.getTemplate(transformComboSkillGroup);
			Skill transformComboSkill = new Skill(SkillCategory.Value.Combo, template.skillGroupCode, 1);

			_playerSkillIcons[skillIconStands.Length - 1].setSlot(transformComboSkill.skillGroupTemplate.getSkillIconInfo(), transformComboSkill.level, 1, 0);
			_playerSkillIcons[skillIconStands.Length - 1].setSkillEditTab(SkillEditTab.Transform);

			remainSkillPointText.text = string.Format(Colors.transSkillPointColor, L10n.getText("txt_ui_remain_tsp"));
			remainSkillPointLabel.text = string.Format(Colors.transSkillPointColor, Account.instance.activeAvatar.transSkillPoint.ToString());
		}

		public void gevGotoSkillMenu()
		{
			// Index 1 matches the first active skill slot, since slots pass position + 1.
			_dialogEquipment.goToSkillMenu(SkillEditTab.Normal, 1);
		}

		public void gevGotoChangeJobMenu()
		{
			_dialogEquipment.goToJobChange();
		}
	}
}
