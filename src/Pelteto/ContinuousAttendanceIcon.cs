/*
 * Fills one continuous-attendance reward slot. The slot's day count, read from the template's
 * reward code, is compared with the player's continuous days and the day whose reward is pending.
 */
using UnityEngine;

namespace Pelteto
{
	public class ContinuousAttendanceIcon : MonoBehaviour
	{
		[SerializeField]
		private UISprite presentIcon;

		[SerializeField]
		private UILabel continuousDaysLabel;
		
		[SerializeField]
		private UISprite rewardItemIcon;

		[SerializeField]
		private UILabel rewardItemLabel;

		[SerializeField]
		private GameObject activateIcon;

		[SerializeField]
		private UILabel checkedLabel;

		public void setInfo(AttendanceRewardTemplate template, int continuousDays, int recvDays, bool hasContinuousReward)
		{
			int days = AttendanceRewardCode.getIndex(template.attendanceRewardCode);
			DataCode.Value itemCode = template.itemCode;

			// A slot counts as reached once the continuous days meet its day count. With 5
			// continuous days, a 3-day slot is reached and a 7-day slot is not.
			if (days <= continuousDays)
			{
				presentIcon.spriteName = "A_Reward_D";
				checkedLabel.enabled = true;
			}
			else
			{
				presentIcon.spriteName = "A_Reward_N";
				checkedLabel.enabled = false;
			}

			// The highlight shows only on the slot whose day count equals recvDays, and only when
			// a continuous reward is pending.
			activateIcon.SetActive((recvDays == days) && hasContinuousReward);

			continuousDaysLabel.text = string.Format(L10n.getText("txt_ui_attendance_accumulate_days"), days.ToString());

			ConsumableItemTemplate itemTemplate = ConsumableItemTable.instance.getTemplate(itemCode);
			rewardItemIcon.atlas = ResourceManager.instance.loadAtlas(itemTemplate.entry.atlas_name);
			rewardItemIcon.spriteName = itemTemplate.entry.icon_name;
			
			// Gold rewards show their name with the count, and every other item shows only its
			// name.
			if (ConsumableItemCode.getType(itemCode) == ConsumableItemType.Value.Gold)
			{
				rewardItemLabel.text = string.Format("{0} x {1}", ContentHelper.Item.getItemName(itemCode), template.itemCount);
			}
			else
			{
				rewardItemLabel.text = L10n.getDataCodeName(itemCode);
			}
		}
	}
}
