/*
 * Shows one attendance day with a date, a reward name, a reward icon and a checked mark, and can
 * play the check-mark animation.
 */
using UnityEngine;

namespace Pelteto
{
	public class AttendanceIcon : MonoBehaviour
	{
		[SerializeField] private GUIAttendanceIconInfo iconInfo;

		public void update(int date, AttendanceRewardTemplate template, bool check)
		{
			// The checked mark is only turned on here and never off, so a reused icon stays
			// checked.
			if (check)
			{
				iconInfo.checkedIcon.SetActive(true);
			}

			iconInfo.dateLabel.text = string.Format(L10n.getText("txt_ui_attendance_accumulate_days"), date.ToString());

			// A single item shows just its name, while larger counts add "x" and a grouped number,
			// for example "x1,200".
			if (1 == template.itemCount)	// 보상이 한개일때
			{
				iconInfo.rewardName.text = L10n.getDataCodeName(template.itemCode);
			}
			else
			{
				iconInfo.rewardName.text = string.Format("{0} x{1:N0}", L10n.getDataCodeName(template.itemCode), template.itemCount);
			}

			ConsumableItemTemplate itemTemplate = ConsumableItemTable.instance.getTemplate(template.itemCode);
			iconInfo.iconSprite.atlas = ResourceManager.instance.loadAtlas(itemTemplate.entry.atlas_name);
			iconInfo.iconSprite.spriteName = itemTemplate.entry.icon_name;
		}

		/// <summary>
		/// playAutomatically is true only while the object is being activated, so the Animation
		/// plays as the mark appears. If the mark was already active, no animation starts.
		/// </summary>
		public void playCheckAnimation()
		{
			iconInfo.checkedIcon.GetComponent<Animation>().playAutomatically = true;
			iconInfo.checkedIcon.SetActive(true);
			iconInfo.checkedIcon.GetComponent<Animation>().playAutomatically = false;
		}
	}
}
