/*
 * Each menu value is mapped by getSubType to the scene subtype whose level limit applies.
 * Activation runs that level check to show the lock marks. Each button handler passes its menu
 * value and a DialogMenuManager opener to open, which repeats the check and either calls the
 * opener or shows the content's open message.
 */
using System;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// Battle content hub. Each button opens its content through DialogMenuManager once the active
	/// avatar reaches the content's level; below it the button is locked and tells when it opens.
	/// </summary>
	public class DialogBattleMenu : DialogBase
	{
		/// <summary>
		/// ContentHelper.Etc.getBattleContentsOpenMsg indexes its titles by this value.
		/// </summary>
		public enum BattleMenuType
		{
			None = 0,
			FiveTowers,
			PvP,
			Expedition,
			Raid,
			DailyDungeon,
			TotalWar,
		}

		/// <summary>
		/// The lock marks, indexed by BattleMenuType.
		/// </summary>
		public GameObject[] lockMarks;

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();
			base.init(L10n.getText("txt_ui_battle"), gameObject);
			base.uiUpdate();

			// Index 0 (None) has no button, so the loop starts at FiveTowers; lockMarks[i] pairs
			// with BattleMenuType i, e.g. lockMarks[4] is the Raid mark.
			for (int i = (int)BattleMenuType.FiveTowers; i < lockMarks.Length; i++)
			{
				lockMarks[i].SetActive(!ContentHelper.Avatar.enoughLevelLimit(getSubType((BattleMenuType)i)));
			}
		}

		public void gevFiveTowers()
		{
			open(BattleMenuType.FiveTowers, MonoSingleton<DialogMenuManager>.instance.openFiveTowerMenu);
		}

		public void gevPvP()
		{
			open(BattleMenuType.PvP, MonoSingleton<DialogMenuManager>.instance.openPvPMenu);
		}

		public void gevExpedition()
		{
			open(BattleMenuType.Expedition, MonoSingleton<DialogMenuManager>.instance.openExpedition);
		}

		public void gevRaid()
		{
			open(BattleMenuType.Raid, MonoSingleton<DialogMenuManager>.instance.openRaid);
		}

		public void gevDailyDungeon()
		{
			open(BattleMenuType.DailyDungeon, MonoSingleton<DialogMenuManager>.instance.openDailyDungeonsMenu);
		}

		public void gevTotalWar()
		{
			open(BattleMenuType.TotalWar, MonoSingleton<DialogMenuManager>.instance.openTotalWarLobby);
		}

		private void open(BattleMenuType menuType, Action openMenu)
		{
			// A locked button still gets clicks, so the level is checked again here rather than
			// relying on the mark; getBattleContentsOpenMsg picks its title by menuType.
			if (!ContentHelper.Avatar.enoughLevelLimit(getSubType(menuType)))
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(ContentHelper.Etc.getBattleContentsOpenMsg(menuType), null);
				return;
			}

			// The opener delegate was bound to the DialogMenuManager instance when the button
			// handler ran.
			openMenu();
		}

		static private SceneSubType getSubType(BattleMenuType menuType)
		{
			switch (menuType)
			{
				case BattleMenuType.FiveTowers:
					return SceneSubType.FiveTowerMenu;
				case BattleMenuType.PvP:
					return SceneSubType.PvPMenu;
				case BattleMenuType.Expedition:
					return SceneSubType.ExpeditionMenu;
				case BattleMenuType.Raid:
					return SceneSubType.RaidMenu;
				case BattleMenuType.DailyDungeon:
					return SceneSubType.DailyWorldMapMenu;
				case BattleMenuType.TotalWar:
					return SceneSubType.TotalWarLobby;
			}
			// None, and any value not listed above, maps to SceneSubType.None.
			return SceneSubType.None;
		}
	}
}
