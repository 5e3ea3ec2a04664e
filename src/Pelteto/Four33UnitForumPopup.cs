using UnityEngine;

namespace Pelteto
{
	public class Four33UnitForumPopup : MonoBehaviour {

		/// <summary>
		/// Inspector-assigned widget set; updateInfo toggles its job, skill and item icons and
		/// fills its title and name labels.
		/// </summary>
		[SerializeField]
		private UnitforumUI guiUnitForum;
		[SerializeField]
		private WebViewSprite webViewSprite;

		/// <summary>
		/// Starts as Boundary, which neither switch handles, so the popup shows nothing useful
		/// until open sets a real type.
		/// </summary>
		private UnitforumType _unitforumType = UnitforumType.Boundary;

		void Awake()
		{
			// Needs a GUIDepthObject on the same object, so that closing through the depth system
			// hides this popup via gevClose.
			GUIDepthObject depth = gameObject.GetComponent<GUIDepthObject>();
			depth.closeEvent = () => { gevClose(); };
		}

		public void open(DataCode.Value unitCode, UnitforumType type)
		{	
			gameObject.SetActive (true);
			// Must be set before getBasicLevelCode and updateInfo, because both switch on this
			// field rather than on a parameter.
			_unitforumType = type;

			DataCode.Value baseUnitCode = getBasicLevelCode (unitCode);

			updateInfo (baseUnitCode);
		}

		/// <summary>
		/// Maps any code to the entry the forum shows: jobs and equipment as given, skills to level
		/// 1 of their group, supporters to the highest grade of their group, and prefixes to index
		/// 1 of their effect type.
		/// </summary>
		private DataCode.Value getBasicLevelCode(DataCode.Value unitCode)
		{
			switch (_unitforumType) {
			case UnitforumType.Job:
			case UnitforumType.Equip:
				return unitCode;
			case UnitforumType.ActiveSkill:
			case UnitforumType.PassiveSkill:
				DataCode.Value groupCode = SkillCode.getSkillGroup(unitCode);
				return SkillCode.make (groupCode, 1);
			case UnitforumType.Supporter:
				int groupIndex = NpcCode.getNpcGroupCode (unitCode);
				return NpcCode.getDataCode (groupIndex, ContentHelper.Supporter.getMaxGrade (groupIndex));
			case UnitforumType.Prefix:
				int effectType = PrefixCode.getEffectType (unitCode);
				return PrefixCode.getPrefixCode (effectType, 1);
			}

			// Reached for Boundary or any other unhandled type.
			return DataCode.Value.Invalid;
		}

		private void updateInfo(DataCode.Value baseUnitCode)
		{
			// All three icons are hidden first so that, when the popup is reused for another type,
			// only the icon for the current type stays visible.
			guiUnitForum.jobIcon.gameObject.SetActive (false);
			guiUnitForum.skillIcon.gameObject.SetActive (false);
			guiUnitForum.itemIcon.gameObject.SetActive (false);

			switch (_unitforumType) {
			case UnitforumType.Job:
				guiUnitForum.titleLabel.text = L10n.getText ("txt_ui_forum_job");

				guiUnitForum.jobIcon.gameObject.SetActive (true);
				guiUnitForum.jobIcon.spriteName = PlayerTable.instance.getTemplate(baseUnitCode).entry.emblem_name;
				guiUnitForum.nameLabel.text = L10n.getDataCodeName (baseUnitCode);
				break;
			case UnitforumType.ActiveSkill:
				guiUnitForum.titleLabel.text = L10n.getText ("txt_ui_forum_active_skill");
				getSkillInfo (baseUnitCode);
				break;
			case UnitforumType.PassiveSkill:
				guiUnitForum.titleLabel.text = L10n.getText ("txt_ui_forum_passive_skill");
				getSkillInfo (baseUnitCode);
				break;
			case UnitforumType.Supporter:
				guiUnitForum.titleLabel.text = L10n.getText ("txt_ui_forum_supporter");
				getSupporterInfo (baseUnitCode);
				break;
			case UnitforumType.Prefix:
				guiUnitForum.titleLabel.text = L10n.getText ("txt_ui_forum_prefix");
				getPrefixInfo (baseUnitCode);
				break;
			case UnitforumType.Equip:
				guiUnitForum.titleLabel.text = L10n.getText ("txt_ui_forum_equipment");
				getEquipInfo (baseUnitCode);
				break;
			}
		}

		private void getSkillInfo(DataCode.Value baseUnitCode)
		{
			guiUnitForum.skillIcon.gameObject.SetActive (true);
			// The group is derived again because icon and name come from the skill group table,
			// not from the level entry.
			DataCode.Value groupCode = SkillCode.getSkillGroup(baseUnitCode);
			guiUnitForum.skillIcon.spriteName = SkillGroupTable.instance.getTemplate(groupCode).entry.skill_icon;
			guiUnitForum.nameLabel.text = L10n.getDataCodeName (groupCode);
		}

		private void getSupporterInfo(DataCode.Value baseUnitCode)
		{
			guiUnitForum.itemIcon.gameObject.SetActive (true);
			Schemas.npc_t npc = BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.getTemplate (baseUnitCode).entry;
			// Supporters use the item icon, atlas and grade sprite helpers with the NPC code.
			guiUnitForum.itemIcon.atlas = ContentHelper.Item.getAtlas (baseUnitCode);
			guiUnitForum.itemIcon.spriteName = ContentHelper.Item.getIconName (baseUnitCode);
			guiUnitForum.itemGrade.spriteName = ContentHelper.Item.getGradeSpriteName (baseUnitCode);
			guiUnitForum.nameLabel.text = L10n.getDataCodeName (baseUnitCode);
		}

		private void getPrefixInfo(DataCode.Value baseUnitCode)
		{
			guiUnitForum.itemIcon.gameObject.SetActive (true);
			PrefixTemplate template = PrefixTable.instance.getTemplate (baseUnitCode);
			guiUnitForum.itemIcon.atlas = MonoSingleton<ResourceManager>.instance.loadAtlas (template.atlasName);
			guiUnitForum.itemIcon.spriteName = template.spriteName;
			// The grade sprite name is built from the prefix index, e.g. index 3 gives
			// "C_ItemGrade03".
			guiUnitForum.itemGrade.spriteName = string.Format ("C_ItemGrade0{0}", PrefixCode.getIndex (baseUnitCode));
			guiUnitForum.nameLabel.text = L10n.getDataCodeName(baseUnitCode);
		}

		private void getEquipInfo(DataCode.Value baseUnitCode)
		{
			guiUnitForum.itemIcon.gameObject.SetActive (true);
			guiUnitForum.itemIcon.atlas = ContentHelper.Item.getAtlas (baseUnitCode);
			guiUnitForum.itemIcon.spriteName = ContentHelper.Item.getIconName (baseUnitCode);
			guiUnitForum.itemGrade.spriteName = ContentHelper.Item.getGradeSpriteName (baseUnitCode);
			guiUnitForum.nameLabel.text = L10n.getDataCodeName(baseUnitCode);
		}

		public void gevClose()
		{
			gameObject.SetActive (false);
		}
	}
}
