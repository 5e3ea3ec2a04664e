/*
 * Drives a reward popup for attendance, continuous attendance, PvP, guild attendance and raid rank
 * rewards. Each update overload sets the title and description, then adds rows to the grid through
 * addItem and fills each row's AttendanceAndPvPRewardItem. OnEnable restarts the scale and bright
 * tweens, shows the "sent to mailbox" label and replays a sound. Closing, either from the
 * GUIDepthObject close event or from gevClose, deactivates the popup and then runs
 * doWhenPopupClose. Nothing in this class removes grid rows, so every update call adds to the rows
 * already there.
 */
using UnityEngine;

using Pelteto;
using Pelteto.Protocol;


namespace Pelteto
{
	public class AttendanceAndPvPReward : MonoBehaviour
	{
		public delegate void dActionWhenPopupClose();
		/// <summary>
		/// Optional callback run after the popup deactivates; a null value is skipped.
		/// </summary>
		public dActionWhenPopupClose doWhenPopupClose;

		[SerializeField]
		private GUIAttendanceAndPvPReward guiLinker;
		
		void Awake()
		{
			// Requires a GUIDepthObject on the same GameObject, whose close event is routed to
			// gevClose.
			GUIDepthObject guiDepth = this.gameObject.GetComponent<GUIDepthObject>();
			guiDepth.closeEvent = delegate
			{
				gevClose();
			};
		}

		void OnEnable()
		{
			guiLinker.scaleFX.ResetToBeginning();
			guiLinker.scaleFX.PlayForward();

			guiLinker.brightFX.ResetToBeginning();
			guiLinker.brightFX.PlayForward();

			// The send label is turned on again at every enable, so anything that hides it, such
			// as the raid rank update, must run after the popup is enabled.
			guiLinker.rewardSend.text = L10n.getText( "txt_msg_attendance_reward_sendpost");
			guiLinker.rewardSend.gameObject.SetActive( true );

			// The sound is stopped before it plays, so it restarts from the beginning when the
			// popup reopens quickly.
			AudioManager.instance.stopEffectSound("UI_Level up_Battle_001");
			AudioManager.instance.playEffectSound("UI_Level up_Battle_001");
		}
				
		public void update(int date, AttendanceRewardTemplate template)
		{
			guiLinker.mainTitle.text = L10n.getText("txt_ui_attendance_reward");
			guiLinker.rewardDesc.text = string.Format( L10n.getText("txt_ui_attendance_reward_day"), date.ToString());

			GameObject gridInst = guiLinker.girdCtrl.addItem();
			AttendanceAndPvPRewardItem item = gridInst.GetComponent<AttendanceAndPvPRewardItem>();
			item.updateContents(template);
		}

		public void updateContinuousAttendance(int date, AttendanceRewardTemplate template)
		{
			guiLinker.mainTitle.text = L10n.getText( "txt_ui_continuous_attendance");
			guiLinker.rewardDesc.text = string.Format(L10n.getText("txt_ui_attendance_reward_day"), date.ToString());

			GameObject gridInst = guiLinker.girdCtrl.addItem();
			AttendanceAndPvPRewardItem item = gridInst.GetComponent<AttendanceAndPvPRewardItem>();
			item.updateContents(template);
		}

		/// <summary>
		/// Looks up the template from the reward code and shows the day count in the
		/// continuous-attendance wording.
		/// </summary>
		public void update(byte continuousAttendanceDays, DataCode.Value contAttendanceReward)
		{
			guiLinker.mainTitle.text = L10n.getText("txt_ui_cont_attendance_reward");
			guiLinker.rewardDesc.text = string.Format(L10n.getText("txt_ui_cont_attendance_reward_day"), continuousAttendanceDays.ToString());

			AttendanceRewardTemplate template = AttendanceRewardTable.instance.getTemplate(contAttendanceReward);
			GameObject gridInst = guiLinker.girdCtrl.addItem();
			AttendanceAndPvPRewardItem item = gridInst.GetComponent<AttendanceAndPvPRewardItem>();
			item.updateContents(template);
		}

		public void update(PvPReward result)
		{
			guiLinker.mainTitle.text = L10n.getText("txt_ui_arean_reward_title");
			guiLinker.rewardDesc.text = L10n.getText("txt_msg_rewarded_immediately");

			// A row is added only for each currency that is above zero, so a result with zero cash
			// and zero subCash adds no rows.
			if (0 < result.cash)
			{
				ConsumableItemTemplate cashTemplate = ConsumableItemTable.instance.getTemplate(PropertyTable.cashCode);
				AttendanceAndPvPRewardItem rewardItem = addRewardItem();
				rewardItem.updateContents(cashTemplate, L10n.toIntString(result.cash));
			}

			if (0 < result.subCash)
			{
				ConsumableItemTemplate subCashTemplate = ConsumableItemTable.instance.getTemplate(PropertyTable.subCashCode);
				AttendanceAndPvPRewardItem rewardItem = addRewardItem();
				rewardItem.updateContents(subCashTemplate, L10n.toIntString(result.subCash));
			}
		}
		
		public void updateGuildAttendanceReward()
		{
			guiLinker.mainTitle.text = L10n.getText("txt_ui_guild_attendance_reward_title");
			guiLinker.rewardDesc.text = L10n.getText("txt_ui_guild_attendance_reward_desc");
			
			DataCode.Value itemCode = PropertyTable.getDataCode("code.guild.attendance.reward.item.1");
			int rewardAmount = (int)PropertyTable.getUint32("amount.guild.attendance.reward.1");
			ConsumableItemTemplate itemTemplate = ConsumableItemTable.instance.getTemplate(itemCode);
			AttendanceAndPvPRewardItem rewardItemUI = addRewardItem();
			rewardItemUI.updateContents(itemTemplate, buffAmount(rewardAmount));
			
			itemCode = PropertyTable.getDataCode("code.guild.attendance.reward.item.2");
			rewardAmount = (int)PropertyTable.getUint32("amount.guild.attendance.reward.2");
			itemTemplate = ConsumableItemTable.instance.getTemplate(itemCode);
			rewardItemUI = addRewardItem();
			rewardItemUI.updateContents(itemTemplate, buffAmount(rewardAmount));
		}
		
		/// <summary>
		/// Adds the guild flag's buff percentage on top of the base amount, rounding the bonus up.
		/// For example, a base of 7 with buff1Value 10 gives ceil(0.7) = 1, shown as "8" followed
		/// by a coloured "(1)" part. The guild's flag entry must exist in guildObjectInfo.
		/// </summary>
		private string buffAmount(int baseAmount)
		{
			GuildObjectInfo guildObjectInfo = Singleton<Account>.instance.guild.guildInfo.guildObjectInfo[GuildHallItemType.Flag];
			DataCode.Value guildFlagBuffCode = GuildHallCode.makeCode(guildObjectInfo.itemType, guildObjectInfo.lv, 0);
			GuildHallTemplate guildHallTemp = GuildHallTable.instance.getTemplate(guildFlagBuffCode);
			float buffRatio = guildHallTemp.buff1Value * 0.01f;
			int rewardAmount = Mathf.CeilToInt(baseAmount * buffRatio);
			if (0 < rewardAmount)
				return string.Format("{0:N0} ({1})", baseAmount + rewardAmount, Colors.makeColorNGUIText(L10n.getUpperArrowNumber(rewardAmount), Colors.itemUpper));

			return L10n.toIntString(baseAmount + rewardAmount);
		}

		public void update(RaidRankReward reward)
		{
			guiLinker.mainTitle.text = L10n.getText("txt_ui_raid_rank_reward");
			// The rank is format argument 0, so it appears only where the localized text contains
			// {0}. The last-week label is argument 1 and the rank ratio is argument 2.
			guiLinker.rewardDesc.text = string.Format("{1}:" + L10n.getText("txt_ui_guild_totalwar_rank_1") + " ({2}%)", reward.rank, L10n.getText("txt_ui_raid_rank_lastweek"), reward.rankRatio);
			guiLinker.rewardSend.gameObject.SetActive(false);

			ConsumableItemTemplate raidCoinTemplate = ConsumableItemTable.instance.getTemplate((DataCode.Value)151519433);
			AttendanceAndPvPRewardItem rewardItem = addRewardItem();
			rewardItem.updateContentsRaidRankReward(raidCoinTemplate, string.Format("{0} X {1}", L10n.getText("txt_ui_raid_raidcoin"), L10n.toIntString(reward.coin)));
		}

		/// <summary>
		/// Each call adds a new grid row and returns its item component.
		/// </summary>
		AttendanceAndPvPRewardItem addRewardItem()
		{
			GameObject gridInst = guiLinker.girdCtrl.addItem();
			return gridInst.GetComponent<AttendanceAndPvPRewardItem>();
		}

		/// <summary>
		/// Deactivates the popup first and runs the callback afterwards.
		/// </summary>
		public void gevClose()
		{
			this.gameObject.SetActive(false);

			if (doWhenPopupClose != null)
				doWhenPopupClose();
		}
	}
}
