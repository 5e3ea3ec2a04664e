/*
 * Card for one tower in the tower list: title, description, artwork, highest cleared floor, level
 * lock, top-floor reward and a floor-reset button. setData stores the template and redraws
 * everything. When tower reset is enabled, a coroutine polls every 0.25 seconds and switches the
 * reset button once the reset cooldown has passed. Enter and reset clicks are reported as tower
 * ids.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Pelteto
{	
	public class FiveTowerItem : MonoBehaviour 
	{		
		[SerializeField] private GUIFiveTower guiLinker;
		TowerTemplate towerTemplate;
		/// <summary>
		/// 타워 포기시 버튼 제어를 위해 사용한다. 따라서 타워를 포기할 수 없는 곳에서는 동작하지 않는다
		/// </summary>
		private Coroutine _resetTimeCoroutine = null;


		/// <summary>
		/// Both events start with empty delegates, so raising them needs no null check.
		/// </summary>
		public event Action<int> eventEnterTower = delegate {};
		public event Action<int> eventResetFloor = delegate {};

		public void setData(TowerTemplate template)
		{
			towerTemplate = template;
			updateContents();
		}

		void updateContents()
		{
			DataCode.Value towerCode = towerTemplate.towerCode;
			guiLinker.towerTitle.text = L10n.getDataCodeName(towerCode);

			guiLinker.objectDesc.SetActive(false);
			// A tower with no scene is shown disabled with no lock. The method returns before the
			// floor, reset button, artwork and reward are updated.
			if (towerTemplate.sceneCode == DataCode.Value.None)
			{
				guiLinker.buttonEnter.isEnabled = false;
				guiLinker.buttonDesc.SetActive(false);
				
				guiLinker.lockRoot.SetActive(false);
				return;
			}

			int maxFloor = Singleton<Account>.instance.clearedTowersManager.getMaxClearedFloor(towerTemplate);
			guiLinker.progressingFloor.text = string.Format(L10n.getText(eTextType.txt_ui_tower_floor_progress), maxFloor);

			if (PropertyTable.enableInitTower)
			{
				startUpdateResetButton(maxFloor);
			}
		
			guiLinker.towerDesc.text = L10n.getDataCodeDesc(towerCode);		
		
			string towerTexFileName = string.Format("FTower_{0}", TowerCode.getTowerId(towerCode));
			guiLinker.towerTexture.mainTexture = MonoSingleton<ResourceManager>.instance.loadTowerTexture(towerTexFileName);

            // 입장 가능 여부
            ushort levelLimit = towerTemplate.levelLimit;
            // Entry needs the active avatar's level to be at least levelLimit. With a limit of 30,
            // level 30 passes and 29 shows the lock.
            bool levelAchieved = Singleton<Account>.instance.activeAvatar.currentLevel >= levelLimit;
            guiLinker.buttonDesc.SetActive(levelAchieved);
            guiLinker.buttonEnter.isEnabled = levelAchieved;

            guiLinker.lockRoot.SetActive(!levelAchieved);
            guiLinker.lockLevel.text = string.Format(L10n.getText(eTextType.txt_ui_open_level_limit), levelLimit);

            guiLinker.rewardRoot.SetActive(levelAchieved);
            if( levelAchieved)
            {
                int towerId = towerTemplate.towerID;
                int maxTowerFloor = BaseDataTable<TowerTable, TowerTemplate, DataCode.Value>.instance.getMaxFloor(towerId);
                // The reward shown is the one for the tower's highest floor, found by building its
                // code from the tower id and the max floor.
                DataCode.Value lastTowerCode = TowerCode.makeTowerCode((ushort)towerId, (byte)maxTowerFloor);
                TowerTemplate lastTower = BaseDataTable<TowerTable, TowerTemplate, DataCode.Value>.instance.getTemplate(lastTowerCode);
                DataCode.Value rewardCode = lastTower.reward_code;
                guiLinker.rewardIcon.atlas = ContentHelper.Item.getAtlas(rewardCode);
                guiLinker.rewardIcon.spriteName = ContentHelper.Item.getIconName(rewardCode);
                guiLinker.rewardTitle.text = L10n.getText(eTextType.txt_ui_top_floor_reward);
                guiLinker.rewardDesc.text = L10n.getDataCodeName(rewardCode); 
            }
		}

        private void clearResetTimeCoroutine()
        {
            if (_resetTimeCoroutine != null)
            {
                StopCoroutine(_resetTimeCoroutine);
                _resetTimeCoroutine = null;
            }
        }

        private void startUpdateResetButton(int maxClearedFloor)
        {
            // Stopping the previous coroutine first keeps a single poller per item when contents
            // are redrawn.
            clearResetTimeCoroutine();
            _resetTimeCoroutine = StartCoroutine(updateResetButton(maxClearedFloor));
        }

        private void showResetButton(bool value)
        {
            // Element 0 is the unavailable look and element 1 the available one; exactly one is
            // active.
            guiLinker.resetButton[0].SetActive(!value);
            guiLinker.resetButton[1].SetActive(value);
        }

		private IEnumerator updateResetButton(int maxClearedFloor)
		{
            // With one floor or none cleared there is nothing to reset, so the button stays
            // unavailable and no polling runs.
            if (maxClearedFloor <= 1)
            {
                showResetButton(false);
                yield break;
            }
                

			var lastResetTime = Singleton<Account>.instance.clearedTowersManager.resetTowerTime;
			var nextResetableTime = lastResetTime.AddSeconds(PropertyTable.towerFloorResetTermSec);
			var minDateTime = DateTime.MinValue.ToLocalTime();
			var waitTime = new WaitForSeconds(0.25f);

			while (true)
			{
				TimeSpan restTime = nextResetableTime - TimeManager.serverTime;
				// A reset time equal to DateTime.MinValue in local time counts as never reset.
				// Otherwise, with a term of 86400 seconds and a reset at 10:00, the button becomes
				// available once server time passes 10:00 the next day, and the loop ends.
				if ((minDateTime == lastResetTime) || (restTime.TotalSeconds <= 0))
				{
					showResetButton(true); 
					break;
				}
                
				showResetButton(false);
				yield return waitTime;
			}

		}
		
		public void gevToggleDesc()
		{
			// The description panel and its open button are always shown opposite each other.
			bool flag = guiLinker.objectDesc.activeSelf;			
			guiLinker.objectDesc.SetActive(!flag);
			guiLinker.buttonDesc.SetActive(flag);
		}

		public void gevEnterTower()
		{
			eventEnterTower(TowerCode.getTowerId(towerTemplate.towerCode));
		}

		public void gevResetFloor()
		{
			if (!PropertyTable.enableInitTower)
			{
				return;
			}

			Account account = Singleton<Account>.instance;
			int maxClearedFloor = account.clearedTowersManager.getMaxClearedFloor(towerTemplate);

			// Checks run in order: feature flag, at least two cleared floors, cooldown, then a
			// yes/no confirmation.
			if (maxClearedFloor < 2)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText(eTextType.txt_msg_tower_floor_can_not_reset_by_min_floor), null);
				return;
			}

			var lastResetTime = account.clearedTowersManager.resetTowerTime;
			var nextResetableTime = lastResetTime.AddSeconds(PropertyTable.towerFloorResetTermSec);
			TimeSpan restTime = nextResetableTime - TimeManager.serverTime;
			if(0 < restTime.TotalSeconds)//휴식시간
			{
				string restString;
				// A wait of 24 hours or more shows as days, hours and minutes, so 30 hours reads
				// as 1 day 6 hours. Shorter waits show as hours, minutes and seconds.
				if (24 <= restTime.TotalHours)
				{
					restString = string.Format(L10n.getText(eTextType.txt_ui_time_type_02), restTime.Days, restTime.Hours, restTime.Minutes);
				}
				else
				{
					restString = string.Format(L10n.getText(eTextType.txt_ui_time_type_03), restTime.Hours, restTime.Minutes, restTime.Seconds);
				}

				MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText(eTextType.txt_msg_tower_floor_cant_reset), restString), null);
				return;
			}

			var towerNameCode = towerTemplate.towerCode;
			MonoSingleton<CommonMessageBox>.instance.showYesNo(string.Format(L10n.getText(eTextType.txt_msg_tower_floor_reset), L10n.getDataCodeName(towerNameCode)),
				actionType =>
				{
					// The reset event fires only on Yes, and the tower id is read from the
					// template when the answer arrives.
					if (MessageBoxAction.Yes == actionType)
					{
						int towerID = TowerCode.getTowerId(towerTemplate.towerCode);
						eventResetFloor(towerID);
					}
				});			
		}
	}
}
