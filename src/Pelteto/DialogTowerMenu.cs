/*
 * Lists every floor of one tower in a grid and shows the details of the floor the player picks.
 * setTowerByTowerIndex rebuilds the grid from the tower table and the account's cleared floors,
 * and each floor item reports clicks back through selectFloor. selectFloor stores the chosen
 * template in _selectedFloor and fills the info panel. gevEnter reads that same field, checks the
 * active avatar's level and then asks GameManager to start the tower game. So a floor must be
 * selected before entering does anything.
 */
using System;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// Floors of one tower of the five towers. The floor after the highest cleared one is chosen
	/// first; a chosen floor shows its reward and level limit and can be entered.
	/// </summary>
	public class DialogTowerMenu : DialogBase
	{
		[Serializable]
		public struct GUITowerMenu
		{
			public UILabel towerName;
			public GridController floorGrid;
			public UIScrollView scrollView;
			public GameObject floorInfoRoot;
			public UILabel floorName;
			public UILabel floorReward;
			public UILabel levelLimit;
			public UIToggle autoSkillToggle;
		}

		/// <summary>
		/// Set in createDialogMenu. OnDestroy clears it only while it still points to this object,
		/// so destroying an older dialog leaves a newer one's reference in place.
		/// </summary>
		static public DialogTowerMenu instance { get; private set; }

		public GUITowerMenu guiLinker;

		private int _towerId;
		private TowerTemplate _selectedFloor;

		public override void createDialogMenu()
		{
			instance = this;
			base.createDialogMenu();
		}

		private void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();
			base.init(L10n.getText("txt_ui_five_towers"), gameObject);
			guiLinker.autoSkillToggle.value = isUseAutoSkill(AutoValueType.Tower);
		}

		/// <summary>
		/// Index 0 (the game scene reopening the menu) keeps the tower of the last tower played.
		/// </summary>
		public void setTowerByTowerIndex(int towerIndex)
		{
			// Any index of 0 or below falls back to the tower id taken from GameManager's current
			// tower code.
			_towerId = 0 < towerIndex ? towerIndex : TowerCode.getTowerId(MonoSingleton<GameManager>.instance.currentTowerCode);
			guiLinker.towerName.text = L10n.getDataCodeName(TowerCode.makeTowerCode((ushort)_towerId, 1));

			ClearedTowersManager cleared = Singleton<Account>.instance.clearedTowersManager;
			int maxFloor = TowerTable.instance.getMaxFloor(_towerId);
			guiLinker.floorGrid.removeAllItem();
			TowerTemplate first = TowerTable.instance.getTemplate(TowerCode.makeTowerCode((ushort)_towerId, 1));
			// Without a floor 1 template, current is 0 and the first floor is chosen. For example,
			// with 3 of 10 floors cleared, current is 3 and next is 4. With all 10 cleared, next
			// is clamped to 10.
			int current = null == first ? 0 : cleared.getMaxClearedFloor(first);
			int next = Mathf.Min(current + 1, maxFloor);
			for (int floor = 1; floor <= maxFloor; floor++)
			{
				TowerTemplate template = TowerTable.instance.getTemplate(TowerCode.makeTowerCode((ushort)_towerId, (byte)floor));
				TowerFloorItem item = guiLinker.floorGrid.addItem(false).GetComponent<TowerFloorItem>();
				item.setData(current, next, maxFloor, template);
				// Every item reports its floor number back to selectFloor.
				item.selectFloor += selectFloor;
			}
			guiLinker.floorGrid.reposition();
			guiLinker.scrollView.ResetPosition();
			// Preselects the next floor to play, so the info panel is already filled when the
			// dialog opens.
			selectFloor(next);
		}

		public void clearSelectedFloorInfo()
		{
			_selectedFloor = null;
			guiLinker.floorInfoRoot.SetActive(false);
		}

		public void gevEnter()
		{
			if (null == _selectedFloor)
			{
				return;
			}
			// Only the level limit is checked here; the request itself decides the rest.
			if (Singleton<Account>.instance.activeAvatar.currentLevel < _selectedFloor.levelLimit)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText(eTextType.txt_ui_open_level_limit), _selectedFloor.levelLimit), null);
				return;
			}

			// The toggle choice is saved before the start request, so it is kept even if the
			// request fails.
			setAutoSkill(AutoValueType.Tower, guiLinker.autoSkillToggle.value);
			MonoSingleton<GameManager>.instance.reqTowerGameStart(_selectedFloor.towerCode, guiLinker.autoSkillToggle.value);
		}

		public void gevHelp()
		{
			openHelpPage(Protocol.TutorialCategory.tower);
		}

		private void selectFloor(int floor)
		{
			_selectedFloor = TowerTable.instance.getTemplate(TowerCode.makeTowerCode((ushort)_towerId, (byte)floor));
			// A floor with no template hides the panel and leaves nothing selected, so gevEnter
			// then returns at once.
			if (null == _selectedFloor)
			{
				clearSelectedFloorInfo();
				return;
			}

			guiLinker.floorInfoRoot.SetActive(true);
			guiLinker.floorName.text = L10n.getDataCodeName(_selectedFloor.towerCode);
			// Shows the reward name and then its amount range, for example a reward name followed
			// by 10~20.
			guiLinker.floorReward.text = string.Format("{0} {1}~{2}", L10n.getDataCodeName(_selectedFloor.reward_code), _selectedFloor.reward_amount_min, _selectedFloor.reward_amount_max);
			guiLinker.levelLimit.text = string.Format(L10n.getText(eTextType.txt_ui_open_level_limit), _selectedFloor.levelLimit);
		}
	}
}
