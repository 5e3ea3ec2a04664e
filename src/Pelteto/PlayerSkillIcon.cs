/*
 * Shows one skill slot. initSlot turns it into a locked placeholder with its click collider off,
 * while setSlot fills in the icon, a level/max label and the slot index and makes it clickable
 * again. A click sends the stored tab and index to the equipment dialog, which must first have
 * been given through setDialogEquipment.
 */
using UnityEngine;

namespace Pelteto
{
	public class PlayerSkillIcon : MonoBehaviour
	{
		[SerializeField]
		private SkillIconUI skillIconUI;
		private DialogEquipment _dialogEquipment;
		private int _index;

		private SkillEditTab _skillEditTab = SkillEditTab.Boundary;

		public void setDialogEquipment(DialogEquipment dialogEquipment)
		{
			_dialogEquipment = dialogEquipment;
		}

		public void setSkillEditTab(SkillEditTab skillEditTab)
		{
			_skillEditTab = skillEditTab;
		}

		public void initSlot()
		{
			skillIconUI.skillIcon.atlas = MonoSingleton<ResourceManager>.instance.loadAtlas("Skillicon_Common");
			skillIconUI.skillBtn.normalSprite = "SKL_Lock";
			skillIconUI.skillPointLabel.text = "- / -";
			skillIconUI.skillBtn.enabled = false;
			skillIconUI.skillBtn.GetComponent<Collider>().enabled = false;
		}

		public void setSlot(KeyValue skillIconInfo, int level, int maxLevel, int index)
		{
			_index = index;

			Gui.setSprite(skillIconUI.skillIcon, skillIconInfo);
			skillIconUI.skillBtn.normalSprite = skillIconInfo.value;
			skillIconUI.skillPointLabel.text = string.Format("{0} / {1}", level, maxLevel);
			skillIconUI.skillBtn.enabled = true;
			skillIconUI.skillBtn.GetComponent<Collider>().enabled = true;
		}

		/// <summary>
		/// The tab stays Boundary unless setSkillEditTab has changed it.
		/// </summary>
		public void gevGotoSkillMenu()
		{
			_dialogEquipment.goToSkillMenu(_skillEditTab, _index);
		}
	}
}
