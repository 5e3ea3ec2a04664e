/*
 * Fills fixed GUI slots from the list AutoSkillSettingController holds, showing each slot's icon,
 * its priority number or a lock mark. Opening activates the popup and selects the normal tab. The
 * tab handlers react only when their toggle turns on, and closing asks the controller to save
 * before hiding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// Auto skill order popup: one slot per active skill, normal or transformed by tab. Slots are
	/// reordered by dragging (AutoSkillDragDropItem).
	/// Closing saves the order through AutoSkillSettingController.
	/// </summary>
	public class DialogAutoSkillSetting : MonoBehaviour
	{
		public enum eTab
		{
			NORMAL_SKILL,
			TRANSFORM_SKILL,
		}

		[Serializable]
		public struct GUISkillSlot
		{
			public GameObject root;
			public UISprite icon;
			public UILabel number;
			public GameObject lockMark;
		}

		public GUISkillSlot[] skillSlots;
		public UIToggle normalTab;
		public UIToggle transformTab;

		public eTab _currentTab = eTab.NORMAL_SKILL;
		/// <summary>
		/// True from openAutoSkillSetting until gevClose, while the popup is showing.
		/// </summary>
		public bool _isSetting;

		public void openAutoSkillSetting()
		{
			_isSetting = true;
			gameObject.SetActive(true);
			normalTab.value = true;
			// Called directly rather than through the toggle handler, so the slots refresh even
			// when the normal toggle was already on.
			changeTab(eTab.NORMAL_SKILL);
		}

		/// <summary>
		/// Shows each skill's priority; locked skills show no number.
		/// </summary>
		public void setSkillNumber()
		{
			List<AutoSkillinfo> infos = MonoSingleton<AutoSkillSettingController>.instance.curAutoSkillInfo;
			for (int i = 0; i < skillSlots.Length; i++)
			{
				// Slots past the end of the list are hidden, and entries past the last slot are
				// not shown. For example, with 6 slots and 4 entries, slots 4 and 5 are hidden.
				bool valid = i < infos.Count;
				skillSlots[i].root.SetActive(valid);
				if (!valid)
				{
					continue;
				}

				AutoSkillinfo info = infos[i];
				KeyValue iconInfo = info.skillInfo.skillGroupTemplate.getSkillIconInfo();
				// The icon info's key names the atlas to load and its value names the sprite
				// within that atlas.
				skillSlots[i].icon.atlas = MonoSingleton<ResourceManager>.instance.loadAtlas(iconInfo.key);
				skillSlots[i].icon.spriteName = iconInfo.value;
				skillSlots[i].number.text = info.isLock ? string.Empty : info.skillIndex.ToString();
				skillSlots[i].lockMark.SetActive(info.isLock);
			}
		}

		public void gevNormalTab()
		{
			if (normalTab.value)
			{
				changeTab(eTab.NORMAL_SKILL);
			}
		}

		public void gevTransformTab()
		{
			if (transformTab.value)
			{
				changeTab(eTab.TRANSFORM_SKILL);
			}
		}

		public void gevClose()
		{
			// The order is saved before the popup hides and _isSetting goes false.
			MonoSingleton<AutoSkillSettingController>.instance.saveSkill();
			_isSetting = false;
			gameObject.SetActive(false);
		}

		private void changeTab(eTab tab)
		{
			_currentTab = tab;
			setSkillNumber();
		}
	}
}
