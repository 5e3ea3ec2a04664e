/*
 * Drives the world-map dialog: it picks which scene to show, builds the per-nation map views and
 * stage buttons, and opens stage info or a confirmation when a stage is picked. Entry goes through
 * setStageType, which splits into a daily-dungeon path and a scenario path; the scenario path runs
 * initialize, then updateEnableTimeContents, then updateContents, which rebuilds the cleared-stage
 * summaries, nation and difficulty controls and reward progress from _mapConfig. _mapConfig is the
 * shared selection state: most handlers edit its nation, region, stage or difficulty and then call
 * updateContents. On deactivation the scene code is saved and _mapConfig cleared;
 * backFromOtherDialogMenu restores it before running setStageType again. Stage and nation
 * unlocking is judged against _nextStageCode, which comes from the sorted cleared-stage list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
	public class DialogWorldMap : DialogBase
	{
		/// <summary>
		/// Fallback scene code: getFirstScenarioSceneCode returns it when nothing is cleared, and
		/// getLastPlayedSceneInfo takes its nation and region as defaults.
		/// </summary>
		const int				firstSceneCodeValue = 838926609;
		/// <summary>
		/// Used to flatten region and stage into a button index in showBossTooltip and as the stage
		/// loop bound in setDifficultyButtonLock; other methods use a literal 7 for the last stage
		/// of a region.
		/// </summary>
		const byte				stagesPerRegion = 7;

		/// <summary>
		/// Inspector-assigned references to the widgets and prefab names this dialog touches; most
		/// methods dereference it without a null check.
		/// </summary>
		[SerializeField]		GUIWorldMap guiLinker = null;

		/// <summary>
		/// Current selection, read and written through its scene code and its nation, region, stage
		/// and difficulty. It is null from onDeactivateDialogMenu until restoreMapConfig or
		/// updateEnableTimeContents sets it again; a few methods guard against null, the rest
		/// assume it is set.
		/// </summary>
		MapConfig				_mapConfig;
		/// <summary>
		/// True when the map was entered by a retry or next-stage request, so
		/// updateEnableTimeContents opens the stage UI at once.
		/// </summary>
		bool					_isSelected;
		/// <summary>
		/// Stage just after the furthest clear, computed in updateEnableTimeContents;
		/// canPlaySelectedStage, isEnableNation, the nation toggles and gevNextNation compare
		/// against it.
		/// </summary>
		DataCode.Value			_nextStageCode;

		/// <summary>
		/// One nation view per nation, created the first time updateContents visits that nation and
		/// then reused; only the current nation's view is kept active.
		/// </summary>
		Dictionary<StageNation, WorldmapNationController> worldMapNations = new Dictionary<StageNation, WorldmapNationController>(new MapConfig.NationComparer());

		/// <summary>
		/// Filled from the active avatar in updateEnableTimeContents and sorted with compareStages,
		/// so index 0 is the earliest clear and the last entry is the furthest one.
		/// </summary>
		List<ClearedStageInfo>	_avatarClearedStageList;
		/// <summary>
		/// Current nation's clears with one entry per region and stage, holding the highest
		/// difficulty seen; rebuilt by makeClearedStageInfosByNation on every updateContents.
		/// </summary>
		List<ClearedStageInfo>	_clearedStageInfos = new List<ClearedStageInfo>();
		/// <summary>
		/// Regular stage buttons keyed by the index the caller passes to getStageButton;
		/// showBossTooltip looks them up as (region-1)*stagesPerRegion+(stage-1).
		/// </summary>
		Dictionary<int, WorldMapStageButton> _stageButtons = new Dictionary<int, WorldMapStageButton>(); 
		/// <summary>
		/// Hidden-stage buttons live in their own map, so their indices cannot clash with regular
		/// button indices.
		/// </summary>
		Dictionary<int, WorldMapStageButton> _hiddenStageButtons = new Dictionary<int, WorldMapStageButton>();

		WorldMapStageButton		tutorialStageButton = null;

		MonsterInfoTooltip		monsterInfo = null;

		StageType.Value						currStageType;
		DailyDungeonMapPopup				dailyDungeonMapPopup = null;
		StageInfoController					normalStageInfo = null;

		bool onNationButtons = false;
		WorldClearRewardsPopup	clearRewardsPopup = null;

		/// <summary>
		/// Kept so the polling coroutine can be stopped before a restart and on deactivation.
		/// </summary>
		Coroutine				_updateUiForHiddenStageCoroutine = null;

		/// <summary>
		/// Carries only the scene code across deactivation; restoreMapConfig copies it back.
		/// </summary>
		MapConfig				_mapConfigForRestore;

		public MapConfig mapConfig { get { return _mapConfig; } }
		public List<ClearedStageInfo> clearedStageInfos { get { return _clearedStageInfos; } }
		public DataCode.Value nextStageCode { get { return _nextStageCode; } }
		public Dictionary<int, WorldMapStageButton> stageButtons { get { return _stageButtons; } }

		/// <summary>
		/// Restore first: setStageType then finds a non-null _mapConfig, so
		/// updateEnableTimeContents keeps the saved scene instead of choosing a new one.
		/// </summary>
		public override void backFromOtherDialogMenu()
		{
			base.backFromOtherDialogMenu();
			restoreMapConfig();

			setStageType(currStageType);
			
		}

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();
			// Stage-info panels still visible from before are refreshed so they show changes made
			// while another menu was on top.
			this.uiUpdate();
			if( null != normalStageInfo && normalStageInfo.gameObject.activeInHierarchy )
			{
				normalStageInfo.updateConfig();
				// The panel's UI camera is switched off in onDeactivateDialogMenu and turned back
				// on here.
				normalStageInfo.enableStageInfoUIcamera(true);

			}

            if (null != dailyDungeonMapPopup && null != dailyDungeonMapPopup.dailyStageInfo && dailyDungeonMapPopup.dailyStageInfo.gameObject.activeInHierarchy)
            {
                dailyDungeonMapPopup.dailyStageInfo.updateConfig();
            }
		}

		public override void onDeactivateDialogMenu()
		{
			// Save before clearing: the null _mapConfig makes the next entry either restore this
			// scene or pick one from scratch.
			storeMapConfig();

			_mapConfig = null;

			guiLinker.hiddenStageList.SetActive(false); 
			
			// Closes the nation list if it was open; the next statement then hides the popup to
			// match the flag.
			if( onNationButtons )
			{
				onNationButtons = !onNationButtons;
			}
			
			if( null != guiLinker.nationButtonList.listPopup )
				guiLinker.nationButtonList.listPopup.SetActive(onNationButtons);

			if( null != normalStageInfo && normalStageInfo.gameObject.activeInHierarchy )
			{
				normalStageInfo.enableStageInfoUIcamera(false);
			}
			
			HiddenStageListPopup hiddenStageListPopup = guiLinker.hiddenStageList.GetComponent<HiddenStageListPopup>();
			if( null != hiddenStageListPopup )
			{
				// Removes the handler that the scenario branch of setStageType adds.
				hiddenStageListPopup.changeCenter -= hiddenStageChangeCenter;
			}

			// 버프 리스트는 싱글턴이 아니라서 월드맵에서 나가면서 명시적으로 지워줌
			if( MonoSingleton<BuffIconListInLobby>.hasInstance() )
			{
				// Destroys the UIPanel component on the buff list's parent object; the GameObject
				// itself is left in place.
				UIPanel parent = MonoSingleton<BuffIconListInLobby>.instance.getParentObject().GetComponent<UIPanel>();
				GameObject.Destroy( parent );
			}

			if( null != _updateUiForHiddenStageCoroutine )
			{
				// The hidden-stage poller would keep touching guiLinker widgets every half second
				// if left running.
				StopCoroutine( _updateUiForHiddenStageCoroutine );
				_updateUiForHiddenStageCoroutine = null;
			}

			// Base deactivation runs last, after this dialog's own cleanup.
			base.onDeactivateDialogMenu();
		}

		public override void revertPartyInfo()
		{
			// After the base reverts party data, each visible stage-info panel resets its party
			// display to match.
			base.revertPartyInfo();
			if( null != normalStageInfo && normalStageInfo.gameObject.activeInHierarchy )
			{
				normalStageInfo.resetParty();
			}
			if (null != dailyDungeonMapPopup && null != dailyDungeonMapPopup.dailyStageInfo && dailyDungeonMapPopup.dailyStageInfo.gameObject.activeInHierarchy)
            {
                dailyDungeonMapPopup.dailyStageInfo.resetParty();
            }
		}

		public void tutorial_Select_Stage_1()
		{
			// Tutorial hook: selects nation First, region 1, stage 1, Normal through the normal
			// showStageUI path, so the same table dispatch and unlock check apply.
			DataCode.Value sceneCode = SceneCode.makeSceneCode( StageNation.First, 1, 1, StageDifficulty.Normal );
			showStageUI( sceneCode );
		}

		public void tutorial_Select_Stage_2()
		{
			DataCode.Value sceneCode = SceneCode.makeSceneCode( StageNation.First, 1, 2, StageDifficulty.Normal );
			showStageUI( sceneCode );
		}

		public void setStageType(StageType.Value targetStageType)
		{
			// Must be set before setNations, which reads it to decide whether the nation views
			// show.
			currStageType = targetStageType;
			setNations();

			// Daily dungeon path: the scenario nation controls, arrows and hidden-stage button are
			// hidden, and the daily dungeon popup takes over.
			if( currStageType == StageType.Value.DailyDungeon )
			{
				init(L10n.getText("txt_ui_daily_dungeon"), gameObject );
				// The daily dungeon popup is instantiated once and reused; the scenario branch
				// only hides it.
				if( null == dailyDungeonMapPopup )
				{
					GameObject prefabDailyDungeon = ResourceManager.instance.loadGuiPrefab( guiLinker.prefabNameDailyDungeonMap );
    				Transform parent = guiLinker.addRootParent.transform;
    				GameObject dailyDungeonMap = Unity.instantiate( prefabDailyDungeon, parent );
    				dailyDungeonMapPopup = dailyDungeonMap.GetComponent<DailyDungeonMapPopup>();
				}
				dailyDungeonMapPopup.gameObject.SetActive(true);

				// Both branches refresh fatigue and reset the continuous battle count on every
				// entry.
				GameManager.instance.updateFatigue();
				ContinuousBattleManager.instance.resetContinuousBattleCount();

				// Relies on dailyDungeonMapPopup having been created or reused just above.
				initializeDailyDungeon();
				guiLinker.hiddenStageListButton.SetActive(false);
				guiLinker.rewardInfo.infoRoot.SetActive( false );

				guiLinker.nationButtonList.prevNationButton.SetActive(false);
				guiLinker.nationButtonList.nextNationButton.SetActive(false);
			}
			else
			{
				init(L10n.getText("txt_ui_scenario"), gameObject );
				if( null != dailyDungeonMapPopup )
				{
					dailyDungeonMapPopup.gameObject.SetActive(false);
				}
				if( null != guiLinker.nationButtonList.root )
				{
					guiLinker.nationButtonList.root.SetActive(true);
				}

				GameManager.instance.updateFatigue();
				ContinuousBattleManager.instance.resetContinuousBattleCount();

				Account account = Account.instance;
				// Refreshes the hidden-stage data before the poller starts reading
				// hasActiveHiddenStage and newHiddenList.
				account.activeAvatar.updateHiddenStageList();

				// Stops any running poller so that repeated calls never leave two loops running.
				if( null != _updateUiForHiddenStageCoroutine )
				{
					StopCoroutine( _updateUiForHiddenStageCoroutine );
					_updateUiForHiddenStageCoroutine = null;
				}
				_updateUiForHiddenStageCoroutine = StartCoroutine( updateUiForHiddenStage() );

				HiddenStageListPopup hiddenStageListPopup = guiLinker.hiddenStageList.GetComponent<HiddenStageListPopup>();
				if( null != hiddenStageListPopup )
				{
					hiddenStageListPopup.changeCenter += hiddenStageChangeCenter;
				}

				// No list is passed, so the avatar's existing clear list is used as is.
				initialize();
			}
		}

		/// <summary>
		/// Must run after dailyDungeonMapPopup exists. It hands the stage-info root and daily
		/// prefab name to the popup, sets the element-based dungeon title and hides the nation,
		/// region, difficulty and reward controls.
		/// </summary>
		public void initializeDailyDungeon()
		{
			if( null != guiLinker.nationButtonList.root )
			{
				guiLinker.nationButtonList.root.SetActive(false);
			}

			dailyDungeonMapPopup.setStageInfoPopup( guiLinker.stageInfoRoot, guiLinker.prefabDailyStageInfo );
			guiLinker.dailyDungeonNationName.text = ContentHelper.Etc.getDailyDungeonName( Account.instance.dailyDungeonData.elementType );

			if( null != guiLinker.regionName )
				checkAndActive(guiLinker.regionName.gameObject, false);

			checkAndActive(guiLinker.ex.nationRoot, false);
			checkAndActive(guiLinker.ex.difficultyButton, false);
			checkAndActive(guiLinker.ex.rewardButton, false);
		}

		void checkAndActive(GameObject targetObject, bool value)
		{
			// Lets callers hide optional widgets that were not assigned in the inspector.
			if (targetObject == null)
				return;

			targetObject.SetActive(value);
		}

		/// <summary>
		/// Returns the cached button for index if present; region and stage are used only when the
		/// button is first created, so a later call with the same index but another region or stage
		/// gets the old button unchanged.
		/// </summary>
		public WorldMapStageButton getStageButton(int region, int stage, int index)
		{
			if (_stageButtons.ContainsKey(index))
				return _stageButtons[index];
			
			WorldMapStageButton wmstageButton = instantiateStageButton();
			wmstageButton.initialize(region, stage);
			// Handlers are attached only at creation, so a cached button is never subscribed
			// twice.
			wmstageButton.eventSelectStage	+= showStageUI;
			wmstageButton.eventSelectBoss	+= showBossTooltip;
			wmstageButton.eventReleaseBoss	+= hideBossTooltip;

			_stageButtons.Add(index, wmstageButton);

			return _stageButtons[index];
		}

		public WorldMapStageButton getHiddenStageButton(int region, int stage, int hiddenStageIndex)
		{
			if( _hiddenStageButtons.ContainsKey( hiddenStageIndex ) )
				return _hiddenStageButtons[hiddenStageIndex];

			WorldMapStageButton wmStageButton = instantiateStageButton();
			wmStageButton.initialize( region, stage );
			wmStageButton.eventSelectStage += showStageUI;
			wmStageButton.eventSelectBoss += showBossTooltip;
			wmStageButton.eventReleaseBoss += hideBossTooltip;

			_hiddenStageButtons.Add( hiddenStageIndex, wmStageButton );
			// Hidden-stage buttons start inactive; showing them is left to the caller.
			wmStageButton.gameObject.SetActive( false );

			return _hiddenStageButtons[hiddenStageIndex];
		}

		/// <summary>
		/// A single tutorial button, created, subscribed, shown and filled on the first call; later
		/// calls return it as is.
		/// </summary>
		public WorldMapStageButton getTutorialStageButton()
		{
			if( null != tutorialStageButton )
				return tutorialStageButton;

			tutorialStageButton = instantiateStageButton();
			tutorialStageButton.initialize_Tutorial();
			tutorialStageButton.eventSelectStage += showStageUI;
			tutorialStageButton.eventSelectBoss	+= showBossTooltip;
			tutorialStageButton.eventReleaseBoss	+= hideBossTooltip;
			tutorialStageButton.gameObject.SetActive(true);

			tutorialStageButton.updateContents_Tutorial();

			return tutorialStageButton;
		}

		/// <summary>
		/// Sets the region label and decides which nation arrow shows for this region of
		/// _mapConfig.nation. Both arrows are hidden first and can show only in Mission mode:
		/// previous on region 1 unless the nation is First; next only on the nation's last region,
		/// when the nation is below PropertyTable.maxNationCount and that region's stage 7 Normal
		/// is cleared. Example: a nation with 4 regions, region 4, stage 7 Normal cleared gives the
		/// next arrow; region 3 shows neither.
		/// </summary>
		public void updateRegionState(byte region)
		{
			if( null == _mapConfig )
				return;

			setRegionName( ContentHelper.WorldMap.getRegionName( _mapConfig.nation, region ) );
			guiLinker.nationButtonList.prevNationButton.SetActive(false);
			guiLinker.nationButtonList.nextNationButton.SetActive(false);
			if( StageType.Value.Mission != currStageType )
				return;
			if( null == _mapConfig ) return;
			StageNation nation = _mapConfig.nation;
			// 이전 지역으로 보내는 버튼
			if (region == 1 )
			{
				if (nation == StageNation.First ) 
					return;
				guiLinker.nationButtonList.prevNationButton.SetActive(true);
			}
			// 다음 지역으로 보내는 버튼
			else
			{
				if (PropertyTable.maxNationCount == (byte)nation) 
					return;
				short maxRegion = BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getAllRegionCount(nation);
                if (maxRegion != region)
                {
                	return;
                }

                DataCode.Value sceneCode = SceneCode.makeSceneCode(_mapConfig.nation, (byte)maxRegion, 7, StageDifficulty.Normal);
                if( !Account.instance.activeAvatar.isClearedStageBySceneCode(sceneCode) )
                	return;
                guiLinker.nationButtonList.nextNationButton.SetActive(true);
			}
		}

		void initialize( List<ClearedStageInfo> clearList = null )
		{
			// A passed list replaces the avatar's clear list before anything reads it; callers in
			// this class pass none.
			if( null != clearList )
				Account.instance.activeAvatar.setClearedStageList(clearList);

			updateEnableTimeContents( );

			// Advances the world-map tutorial only after the map content is built.
			if (MonoSingleton<TutorialManager>.hasInstance() && MonoSingleton<TutorialManager>.instance.isPlaying(TutorialCategory.worldMap))
			{
				MonoSingleton<TutorialManager>.instance.tryNextStep();
			}
		}

		/// <summary>
		/// Computes _nextStageCode and, only when _mapConfig is null, picks the selection: the
		/// hiding_system tutorial pins region 1 stage 1, extent_skill pins stage 2, a retry keeps
		/// the current scene, next-stage advances one stage and takes its first uncleared
		/// difficulty, otherwise the last played mission is used. Then the map is built and the
		/// stage UI may open.
		/// </summary>
		void updateEnableTimeContents()
		{
			_avatarClearedStageList = Account.instance.activeAvatar.stageClearList;
			if( 0 < _avatarClearedStageList.Count )
			{
				// Sorting makes index 0 the earliest and the last entry the furthest clear, which
				// getFirstScenarioSceneCode, getLastPlayedSceneInfo and
				// makeClearedStageInfosByNation depend on.
				_avatarClearedStageList.Sort( compareStages );
			}

			_nextStageCode = getNextStageCode();
			if (_mapConfig == null) 
			{
				_mapConfig = new MapConfig();
				_isSelected = false;
				if( MonoSingleton<TutorialManager>.hasInstance() && MonoSingleton<TutorialManager>.instance.isPlaying( TutorialCategory.hiding_system ))
				{			
					_mapConfig.sceneCode = SceneCode.makeSceneCode( StageNation.First, 1, 1, StageDifficulty.Normal );
				}
				else if( MonoSingleton<TutorialManager>.hasInstance() && MonoSingleton<TutorialManager>.instance.isPlaying( TutorialCategory.extent_skill ) )
				{
					_mapConfig.sceneCode = SceneCode.makeSceneCode( StageNation.First, 1, 2, StageDifficulty.Normal );
				}
				else if (GameManager.instance.playTryType == PlayTryType.RetryStage) 
				{
					_mapConfig.sceneCode = SceneManager.instance.currentSceneCode;
					_isSelected = true;
				} 
				else if (GameManager.instance.playTryType == PlayTryType.NextStage) 
				{
					_mapConfig.sceneCode = SceneManager.instance.currentSceneCode;
					_mapConfig.nextStage ();
					// If every difficulty is already cleared, getNextEnableDifficulty still
					// returns VeryHard, so the selection lands on that stage's VeryHard.
					DataCode.Value sceneCode = getNextEnableDifficulty (_mapConfig.nation, _mapConfig.region, _mapConfig.stage);
					if (DataCode.Value.Invalid != sceneCode)
						_mapConfig.sceneCode = sceneCode;

					_isSelected = true;
				} 
				else 
				{
					setMapConfigForNormalMission();
				}
			}

			updateContents();
			updateNationToggleButtons();

			// Expedition scenes are never auto-opened here, even on retry.
			if (MapConfig.isInSceneTable(_mapConfig.sceneCode, StageType.Value.ExpeditionBattle) == false
				&& _isSelected)
			{
				showStageUI(_mapConfig.sceneCode);
			}

			// Cleared so the retry or next-stage choice is applied only once.
			GameManager.instance.playTryType = PlayTryType.None;
		}

		void setNations()
		{
			// 노말 스테이지에서는 네이션 업이 활성화됨.
			bool isActive = StageType.Value.Mission == currStageType;

			foreach(var nation in worldMapNations)
			{
				nation.Value.gameObject.SetActive(isActive);
			}
		}
	
		DataCode.Value getFirstScenarioSceneCode()
		{			
			// After sorting, the first entry is the lowest nation, region, stage and difficulty
			// cleared.
			if (0 < _avatarClearedStageList.Count)
				return _avatarClearedStageList[0].sceneCode;
			
			return (DataCode.Value)firstSceneCodeValue;
		}

		/// <summary>
		/// Returns the first uncleared difficulty of the stage, trying Normal, then Hard, then
		/// VeryHard. Example: Normal cleared and Hard not gives the Hard code; all three cleared
		/// gives the VeryHard code anyway.
		/// </summary>
		DataCode.Value getNextEnableDifficulty(StageNation nation, byte region, byte stage)
		{
			Avatar avatar = Account.instance.activeAvatar;
			for (byte dif = (byte)StageDifficulty.Normal; dif < ((byte)StageDifficulty.VeryHard) + 1; ++dif)
			{
				DataCode.Value sceneCode = SceneCode.makeSceneCode(nation, region, stage, (StageDifficulty)dif);
				if (avatar.isClearedStageBySceneCode(sceneCode) == false)
				{
					return sceneCode;
				}
				else if( (byte)StageDifficulty.VeryHard == dif )
				{
					return sceneCode;
				}
			}

			// Reached only if the loop body never runs.
			return DataCode.Value.Invalid;
		}

		/// <summary>
		/// Uses the avatar's last played scene if it is a Mission scene and valid; otherwise falls
		/// back to the first scenario scene and writes that back to the avatar.
		/// </summary>
		void setMapConfigForNormalMission()
		{
			Avatar avatar = Account.instance.activeAvatar;
			DataCode.Value lastPlayScene = avatar.lastPlayScene;
			SceneTemplate lastPlayTemplate = null;
			if (DataCode.Value.Null != lastPlayScene)
				lastPlayTemplate = BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getTemplate(lastPlayScene);

			// A last played scene of another type, such as a daily dungeon, is marked Invalid so
			// the fallback below takes over.
			if (null != lastPlayTemplate && StageType.Value.Mission != lastPlayTemplate.stageType)
				lastPlayScene = DataCode.Value.Invalid;

			if (!SceneCode.isValid (lastPlayScene)) 
			{
				lastPlayScene = getFirstScenarioSceneCode ();
				avatar.lastPlayScene = lastPlayScene;
			}
			
			_mapConfig.sceneCode = lastPlayScene;
		}
		
		void updateContents()
		{
			// Must come first: the reward counts and nation views read the per-nation clear list
			// built here.
			makeClearedStageInfosByNation();

			// 네이션 생성은 현재 스테이지의 네이션과 링크하여 호출
			StageNation currNation = _mapConfig.nation;
			if( !worldMapNations.ContainsKey(currNation) )
			{
				// Nation values are 1-based, so nation 2 loads prefabNationNames[1].
				int nationIndex = (byte)currNation - 1;
				string prefabName = guiLinker.prefabNationNames[nationIndex];
				GameObject worldMapNationPrefab = MonoSingleton<ResourceManager>.instance.loadGuiPrefab( prefabName );

				GameObject worldMapNation = NGUITools.AddChild(guiLinker.addRootParent, worldMapNationPrefab);
				
				WorldmapNationController worldmapNation = worldMapNation.GetComponent<WorldmapNationController>();
				worldMapNations.Add(currNation, worldmapNation);
			}
			
			// Never null after the loop, because the current nation was added above if missing.
			WorldmapNationController currentWorldmapNation = null;
			foreach( var iter in worldMapNations )
			{
				if( iter.Key == currNation )
				{
					iter.Value.gameObject.SetActive(true);
					currentWorldmapNation = iter.Value; 
				}
				else
				{
					iter.Value.gameObject.SetActive(false);
				}
			}

			currentWorldmapNation.setInfomations(this);

			// Refreshes the region label and arrows, the three nation slots and the difficulty
			// display from _mapConfig.
			updateNationRegionDifficultyAndRewards();

			// 컨티뉴 불가 메시지 보여주기
			if( MonoSingleton<ContinuousBattleManager>.hasInstance() )
			{
				MonoSingleton<ContinuousBattleManager>.instance.showStopReason();
			}

			// Must run after makeClearedStageInfosByNation, since it counts from
			// _clearedStageInfos.
			updateRewardInfo();
		}

		/// <summary>
		/// True for the first nation; otherwise true only when the previous nation's last region,
		/// stage 7, VeryHard is cleared.
		/// </summary>
		bool clearAllPreviousStage( StageNation currNationValue )
		{
			StageNation prevNation = currNationValue - 1;

			StageNation firstNation = StageNation.First;
			if( firstNation > prevNation )
			{
				return true;
			}

			int allRegion = BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getAllRegionCount( prevNation );
			DataCode.Value veryHardLastScene = SceneCode.makeSceneCode( prevNation, (byte)allRegion, (byte)7, StageDifficulty.VeryHard );
			bool preNationAllClear = Account.instance.activeAvatar.isClearedStageBySceneCode( veryHardLastScene );
			return preNationAllClear;
		}

		bool isEnableNation( StageNation targetNation )
		{
			// A nation opens when its predecessor is fully cleared on VeryHard or when the next
			// playable stage lies in it.
			return ( ( clearAllPreviousStage( targetNation ) || ( targetNation == SceneCode.getNation(nextStageCode) )));
		}

		void setNationButton( GUINationButtonEx nationButtonEx, StageNation nationValue )
		{
			StageNation firstNation = StageNation.First;
			StageNation lastNation = StageNation.Nacriema;
			
			UISprite nationIconSprite = nationButtonEx.icon;
			// Slots before First or after Nacriema have no nation, so the icon is hidden and
			// nothing else is set.
			if( nationValue < firstNation || nationValue > lastNation )
			{
				// 화살표 숨기기.
				nationIconSprite.gameObject.SetActive(false);
				return;
			}
			nationIconSprite.gameObject.SetActive(true);

			// Enabled only within PropertyTable.maxNationCount and when isEnableNation allows it;
			// the icon name depends on this flag.
			bool enable = PropertyTable.maxNationCount >= (byte)nationValue && isEnableNation( nationValue );
			string currNationIconName = ContentHelper.WorldMap.getNationIconName( nationValue, enable );

			nationIconSprite.spriteName = currNationIconName;

			UIButton button = nationIconSprite.GetComponent<UIButton>();
			if( null != button )
			{
				// Every sprite state is set to the same name, so pressing or disabling the button
				// never swaps the icon.
				button.isEnabled = enable;
				button.normalSprite = currNationIconName;
				button.hoverSprite = currNationIconName;
				button.pressedSprite = currNationIconName;
				button.disabledSprite = currNationIconName;
			}

			if( null != nationButtonEx.lockIcon )
				nationButtonEx.lockIcon.SetActive(!enable);
		}

		void updateNationRegionDifficultyAndRewards()
		{
			updateRegionState( _mapConfig.region );

			StageNation currNation = _mapConfig.nation;			
			if( null != guiLinker.ex.nationName )
			{
				guiLinker.ex.nationName.text = ContentHelper.WorldMap.getNationName( currNation );
			}

			if( null != guiLinker.ex.nationRoot )
			{
				guiLinker.ex.nationRoot.SetActive(true);
				// Fills the three slots in NationButtonExType order: previous, current and next
				// nation; out-of-range neighbours are hidden by setNationButton.
				int buttonCount = 3;
				for( int i = 0; i < (int)buttonCount; ++i )
				{
					StageNation stageNation = StageNation.Nacriema;
					switch( (NationButtonExType)i )
					{
					case NationButtonExType.Previous:
						stageNation = currNation - 1;
						break;
					case NationButtonExType.Current:
						stageNation = currNation;
						break;
					case NationButtonExType.Next:
						stageNation = currNation + 1;
						break;
					}
					setNationButton( guiLinker.ex.nationButtons[i], stageNation );
				}
			}

			if( null != guiLinker.ex.difficultyButton )
			{
				guiLinker.ex.difficultyButton.SetActive(true);
			}

			StageDifficulty diffyculty = _mapConfig.difficulty;
			if( null != guiLinker.ex.difficultyName )
			{
				guiLinker.ex.difficultyName.text = ContentHelper.WorldMap.getDifficultyName( diffyculty );
			}

			int difficultyIconSpriteLength = guiLinker.ex.difficultyButtonIcons.Length;
			// The difficulty value is used as a 1-based index into the icon array; the check keeps
			// the top end in range.
			if( 0 < difficultyIconSpriteLength && (byte)diffyculty <= difficultyIconSpriteLength )
			{
				guiLinker.ex.difficultyIcon.spriteName = guiLinker.ex.difficultyButtonIcons[(byte)diffyculty - 1].spriteName;
			}

			if( null != guiLinker.ex.rewardButton )
			{
				guiLinker.ex.rewardButton.SetActive(true);
			}
		}

		// 국가 정보를 추출해서 속성에 넣어줌.
		void makeClearedStageInfosByNation()
		{
			// Rebuilt from scratch on every call. Entries from other nations are skipped, and a
			// clear of an already listed region and stage with a higher difficulty replaces that
			// entry. Because the source list is sorted ascending, Normal then Hard for region 1
			// stage 2 leaves only the Hard entry.
			_clearedStageInfos.Clear();

			int beforeCount = _avatarClearedStageList.Count;
			for( int i = 0; i < beforeCount; ++i )
			{
				ClearedStageInfo stageInfo = _avatarClearedStageList[i];
				DataCode.Value sceneCode = stageInfo.sceneCode;
				if( _mapConfig.nation != SceneCode.getNation( sceneCode ) ) continue;

				bool allNewSceneCode = true;
				byte region = SceneCode.getRegion(sceneCode);
				byte index = SceneCode.getIndex(sceneCode);
				StageDifficulty difficulty = SceneCode.getDifficulty(sceneCode);
				int clearedCount = _clearedStageInfos.Count;
				for( int j = 0; j < clearedCount; ++j )
				{
					DataCode.Value clearedSceneCode = _clearedStageInfos[j].sceneCode;
					if( region == SceneCode.getRegion(clearedSceneCode)
					 && index == SceneCode.getIndex(clearedSceneCode) 
					 && difficulty > SceneCode.getDifficulty(clearedSceneCode) )
					{
						_clearedStageInfos[j] = stageInfo;
						allNewSceneCode = false;
						break;
					}
				}
				// An entry whose difficulty is not higher than the listed one for that stage,
				// including an exact duplicate, is appended as a separate entry.
				if( allNewSceneCode )
				{
					_clearedStageInfos.Add(stageInfo);
				}
			}
		}

		/// <summary>
		/// Orders by nation, then region, then stage, then difficulty; the values are small bytes
		/// or enum values, so the subtractions cannot overflow.
		/// </summary>
		int compareStages(ClearedStageInfo lhs, ClearedStageInfo rhs)
		{
			DataCode.Value lsceneCode = lhs.sceneCode;
			DataCode.Value rsceneCode = rhs.sceneCode;

			int lnation = (int)SceneCode.getNation(lsceneCode);
			int rnation = (int)SceneCode.getNation(rsceneCode);
			int result = lnation - rnation;
			if (0 != result)
				return result;

			byte lregion = SceneCode.getRegion(lsceneCode);
			byte rregion = SceneCode.getRegion(rsceneCode);
			result = lregion - rregion;
			if (0 != result)
				return result;

			byte lstage = SceneCode.getIndex(lsceneCode);
			byte rstage = SceneCode.getIndex(rsceneCode);
			result = lstage - rstage;
			if (0 != result)
				return result;

			byte ldifficulty = (byte)SceneCode.getDifficulty(lsceneCode);
			byte rdifficulty = (byte)SceneCode.getDifficulty(rsceneCode);
			return ldifficulty - rdifficulty;
		}

		/// <summary>
		/// Despite the name, it reads the last entry of the sorted clear list, the furthest clear.
		/// With no clears it returns the fallback scene's nation and region, stage 0 and Normal.
		/// </summary>
		void getLastPlayedSceneInfo(out StageNation lastNation, out byte lastRegion, out byte lastStage, out StageDifficulty lastDifficulty)
		{
			DataCode.Value tutorialSceneCode = (DataCode.Value)firstSceneCodeValue;
			lastNation		= SceneCode.getNation(tutorialSceneCode);
			lastRegion		= SceneCode.getRegion(tutorialSceneCode);
			lastStage		= 0;
			lastDifficulty	= StageDifficulty.Normal;
			
			if (null != _avatarClearedStageList && 0 < _avatarClearedStageList.Count)
			{
				ClearedStageInfo lastClearedStageInfo = _avatarClearedStageList[_avatarClearedStageList.Count - 1];
				lastNation		= lastClearedStageInfo.getNation();
				lastRegion		= lastClearedStageInfo.getRegion();
				lastStage		= lastClearedStageInfo.getStage();
				lastDifficulty	= lastClearedStageInfo.getDifficulty();
			}
		}

		DataCode.Value getNextStageCode(StageNation vNation, byte vRegion, byte vStage, StageDifficulty vDiff)
		{
			// Advances one stage with nextStage, then selects the first uncleared difficulty of
			// that stage; if none is returned the advanced scene code is kept.
			MapConfig currMapConfig = new MapConfig(vNation, vRegion, vStage, vDiff);

			currMapConfig.nextStage();
			DataCode.Value sceneCode = getNextEnableDifficulty( currMapConfig.nation, currMapConfig.region, currMapConfig.stage );
			if (DataCode.Value.Invalid != sceneCode)
                currMapConfig.sceneCode = sceneCode;
                
            return currMapConfig.sceneCode;
		}

		DataCode.Value getNextStageCode()
		{
			StageNation lastNation;
			byte lastRegion, lastStage;
			StageDifficulty lastDifficulty;

			getLastPlayedSceneInfo(out lastNation, out lastRegion, out lastStage, out lastDifficulty);

            return getNextStageCode(lastNation, lastRegion, lastStage, lastDifficulty);
        }

		/// <summary>
		/// The tutorial scene and any cleared stage may always be played. Otherwise the selection
		/// is compared with _nextStageCode by nation, then region, then stage, then difficulty, and
		/// is refused only if it is later. Example: with next stage nation 1, region 2, stage 3,
		/// Normal, region 2 stage 4 is refused and region 1 stage 7 Hard is allowed.
		/// </summary>
		bool canPlaySelectedStage()
		{
			if( (DataCode.Value)PropertyTable.tutorialSceneCode == _mapConfig.sceneCode )
				return true;

			Avatar avatar = Account.instance.activeAvatar;
			if( avatar.isClearedStageBySceneCode( _mapConfig.sceneCode ) )
				return true;

			StageNation nation = SceneCode.getNation(_nextStageCode);
			byte region = SceneCode.getRegion(_nextStageCode);
			byte stage = SceneCode.getIndex(_nextStageCode);
			StageDifficulty difficulty = SceneCode.getDifficulty(_nextStageCode);

			if( _mapConfig.nation > nation ) return false;
			else if( _mapConfig.nation == nation )
			{
				if( _mapConfig.region > region ) return false;
				else if( _mapConfig.region == region )
				{
					if( _mapConfig.stage > stage ) return false;
					else if( _mapConfig.stage == stage )
					{
						if( _mapConfig.difficulty > difficulty ) return false;
					}
				}
			}
			return true;
		}

		WorldMapStageButton instantiateStageButton()
		{
			// AddChild parents the new button under addRootParent.
			GameObject addButton = NGUITools.AddChild(guiLinker.addRootParent, guiLinker.stageButtonPrefab);
			if (null == addButton) return null;

			return addButton.GetComponent<WorldMapStageButton>();
		}

		void showStageUI(DataCode.Value sceneCode)
		{
			// Dispatches on the scene table the code belongs to: missions open the stage-info
			// panel, expedition scenes open the expedition menu, tutorials ask for confirmation. A
			// code found in none of these is ignored.
			if( MapConfig.isInSceneTable(sceneCode, StageType.Value.Mission) )
			{
				_mapConfig.sceneCode = sceneCode;

				showNormalStageUi();
			}
			else if( MapConfig.isInSceneTable( sceneCode, StageType.Value.ExpeditionBattle ) )
			{
				_mapConfig.sceneCode = sceneCode;

				showHiddenStageUi();
			}
			else if (MapConfig.isInSceneTable(sceneCode, StageType.Value.Tutorial))
			{
				MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_ui_tutorial_retry"), (MessageBoxAction value) =>
				{
					if (value == MessageBoxAction.Yes)
					{
						if( MonoSingleton<TutorialController>.hasInstance() )
						{
							// Shuts down the running tutorial controller before replaying the
							// tutorial scene.
							MonoSingleton<TutorialController>.instance.deinitialize(true);
						}
						MonoSingleton<GameManager>.instance.playGame(sceneCode);
					}
				});
			}
		}

		void showNormalStageUi()
		{
			// The unlock check applies only when online; offline any mission opens.
			if (GameManager.instance.isOnline && canPlaySelectedStage() == false)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_clear_previous_stage"));
				return ;
			}

			// The panel is loaded once under stageInfoRoot and reused for every later stage.
			if( null == normalStageInfo )
			{
				GameObject prefabStageInfo = ResourceManager.instance.loadGuiPrefab( guiLinker.prefabNormalStageInfo );
				GameObject stageInfo = NGUITools.AddChild(guiLinker.stageInfoRoot, prefabStageInfo);
				normalStageInfo = stageInfo.GetComponent<StageInfoController>();
			}
			
			normalStageInfo.gameObject.SetActive(true);
			normalStageInfo.showStageInfo( _mapConfig );
		}

		void showHiddenStageUi()
		{
			MonoSingleton<DialogMenuManager>.instance.openExpeditionBattleInfo( _mapConfig.sceneCode );
		}

		void showBossTooltip(DataCode.Value sceneCode)
		{
			int r, s;
			r = (int)SceneCode.getRegion(sceneCode);
			s = (int)SceneCode.getIndex(sceneCode);
			
			// Region 2 stage 3 gives (2-1)*7+(3-1) = 9.
			int index = (r - 1) * stagesPerRegion + (s - 1);
			
			SceneTemplate sceneTable = BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getTemplate(sceneCode);
			// No tooltip for unknown scenes, for hidden-stage buttons (they are not in
			// _stageButtons) or for scenes without a boss.
			if (null == sceneTable
				|| !_stageButtons.ContainsKey(index)
				|| DataCode.Value.Null == sceneTable.bossNpcCode
				) return;
			
			if(null == monsterInfo)
			{
				monsterInfo = NGUITools.AddChild(gameObject, guiLinker.infoTooltipPrefab).GetComponent<MonsterInfoTooltip>();
			}
				
			monsterInfo.setAndShow(sceneTable.bossNpcCode, sceneTable.levelBossMonster, _stageButtons[index].gameObject.transform, guiLinker.tooltipOffset);
		}
		
		void hideBossTooltip()
		{
			if(null == monsterInfo) return;
			
			monsterInfo.setShow(false);
		}

		void updateNation(StageNation selectedNation)
		{
			// Selecting the current nation again changes nothing.
			if( _mapConfig.nation == selectedNation ) return;
			// Must run before the nation changes, because it targets the current nation's view.
			setActivePreviousRegions(false);

			_mapConfig.nation = selectedNation;
			// A new nation always starts at region 1, stage 1, Normal.
			_mapConfig.region = 1;
			_mapConfig.stage = 1;
			_mapConfig.difficulty = StageDifficulty.Normal;

			updateContents();
		}

		void updateNation(DataCode.Value selectedSceneCode)
		{
			// Moves the selection to any scene code and rebuilds; an unchanged code is ignored.
			if( _mapConfig.sceneCode == selectedSceneCode ) return;

			_mapConfig.sceneCode = selectedSceneCode;

			updateContents();
		}

		void updateNationToggleButtons()
		{
			// Online, nations up to the nation of _nextStageCode and within maxNationCount are
			// unlocked; offline all are. Example: next stage in nation 2 with max 3 leaves nations
			// 1 and 2 open and 3 locked.
			if( null == _mapConfig )
				return;
			byte currNationValue = (byte)_mapConfig.nation;
			byte nextNationValue = (byte)SceneCode.getNation(_nextStageCode);
			bool isOnline = false;
			if( GameManager.instance.isOnline )
			{
				isOnline = true;
			}

			GUINationButtonList nationButtonLinker = guiLinker.nationButtonList;
			GUINationButton[] nationButtons = nationButtonLinker.nationButtons;
			for (int i = 0, count = nationButtons.Length; i < count; ++i) 
			{
				GUINationButton nationButton = nationButtons[i];

				int nationValue = i + 1;
				bool enable = isOnline ? (nationValue <= nextNationValue) && ( PropertyTable.maxNationCount >= nationValue ) : true;

				nationButton.lockIcon.SetActive(!enable);
				nationButton.button.enabled = enable;
				nationButton.selected.SetActive(nationValue == currNationValue);
			}
			// The array is 0-based and nations 1-based, hence the minus one.
			nationButtonLinker.currIcon.spriteName = nationButtons[currNationValue - 1].icon.spriteName;
			nationButtonLinker.currName.text = ContentHelper.WorldMap.getNationName(_mapConfig.nation);
			nationButtonLinker.currNationButton.isEnabled = true;
		}

		void hiddenStageChangeCenter( DataCode.Value hiddenStageCode )
		{
			// The hidden-stage list recentres on a stage: select it, then open its stage UI.
			updateNation( hiddenStageCode );
			showStageUI( _mapConfig.sceneCode );
		}

		IEnumerator updateUiForHiddenStage()
		{
			// Polls every half second, with one reused WaitForSeconds, until StopCoroutine is
			// called.
			Avatar activeAvatar = Account.instance.activeAvatar;
			WaitForSeconds waitForHalfSec = new WaitForSeconds(0.5f); 
			while( true )
			{
				guiLinker.hiddenStageListButton.SetActive( activeAvatar.hasActiveHiddenStage );
				guiLinker.newHiddenStageFlag.SetActive( 0 < activeAvatar.newHiddenList.Count );
				yield return waitForHalfSec;
			}
		}

		void updateRewardInfo()
		{
			StageNation currNation = _mapConfig.nation;

			// Counts VeryHard entries in _clearedStageInfos, which holds the highest difficulty
			// per stage, so this is the number of stages cleared on VeryHard.
			int totalVeryHardCount = 0;
			int totalSGradeCount = 0;
			List<ClearedStageInfo> stageInfos = _clearedStageInfos;
			for( int i = 0, iCount = stageInfos.Count; i < iCount; ++i )
			{
				ClearedStageInfo info = stageInfos[i];

				if( info.getNation() != currNation )
					continue;

				if( info.getDifficulty() == StageDifficulty.VeryHard )
				{
					++totalVeryHardCount;

					// Only VeryHard clears with clearRank equal to 6 add to the S-grade count.
					if( info.clearRank == 6 )
						++totalSGradeCount;
				}
			}

			bool tripleStarActive = updateTripleStarRewardInfo( currNation, totalVeryHardCount );
			bool tripleSGradeActive = updateTripleSGradeRewardInfo( currNation, totalSGradeCount );

			// The gainable marker shows if either reward track can be claimed now.
			setGainableReward( tripleStarActive || tripleSGradeActive );
		}

		bool updateTripleStarRewardInfo(StageNation currNation, int veryHardCount)
		{
			List<WorldRewardTemplate> templates = BaseDataTable<WorldRewardTable, WorldRewardTemplate, DataCode.Value>.instance.getTemplates( WorldRewardTable.RewardType.tripleStar, currNation );
			bool rewardedAll = false;
			// The next unclaimed template follows the last claimed index. Example: 4 templates and
			// claimed index 1 show template 2; claimed index 3 gives 4, which is clamped to 3 and
			// flagged as all claimed.
			int index = Account.instance.activeAvatar.getWorldClearRewardedIndex( WorldRewardTable.RewardType.tripleStar, currNation ) + 1;
			if( templates.Count <= index )
			{
				index = templates.Count - 1;
				rewardedAll = true;
			}

			return updateRewardInfo( templates[index], veryHardCount, rewardedAll, guiLinker.rewardInfo.tripleStar );
		}

		bool updateTripleSGradeRewardInfo(StageNation currNation, int sssRankCount)
		{
			List<WorldRewardTemplate> templates = BaseDataTable<WorldRewardTable, WorldRewardTemplate, DataCode.Value>.instance.getTemplates( WorldRewardTable.RewardType.tripleSGrade, currNation );
			bool rewardedAll = false;
			// Same lookup and clamping as the triple-star track, applied to the S-grade templates.
			int index = Account.instance.activeAvatar.getWorldClearRewardedIndex( WorldRewardTable.RewardType.tripleSGrade, currNation ) + 1;
			if( templates.Count <= index )
			{
				index = templates.Count - 1;
				rewardedAll = true;
			}

			return updateRewardInfo( templates[index], sssRankCount, rewardedAll, guiLinker.rewardInfo.tripleSGrade );
		}

		bool updateRewardInfo(WorldRewardTemplate wrt, int currCount, bool rewardedAll, GUIClearReward rewardLinker )
		{
			rewardLinker.rewardIcon.spriteName = ContentHelper.Item.getIconName( wrt.reward );
			uint targetCount = wrt.targetCount;
			// Progress is the count over the target, for example 5 of 20 gives 0.25.
			float progressValue = (float)currCount / targetCount;
			rewardLinker.starProgress.value = progressValue;

			if( rewardedAll )
			{
				rewardLinker.starCountLabel.text = "Complete";
				rewardLinker.starCountLabel.color = new Color(1f, 0.8980392f, 0.101960786f);
			}
			else
			{
				rewardLinker.starCountLabel.text = string.Format("{0} / {1}", currCount, targetCount);
				rewardLinker.starCountLabel.color = Color.white;
			}
			// The claim button shows only when rewards remain and the count has reached the
			// target.
			bool active = (!rewardedAll && targetCount <= currCount );
			rewardLinker.rewardBtn.SetActive(active);
			return active;
		}

		WorldRewardTemplate getRewardInfo( WorldRewardTable.RewardType rewardType )
		{
			StageNation currNation = _mapConfig.nation;
			List<WorldRewardTemplate> templates = BaseDataTable<WorldRewardTable, WorldRewardTemplate, DataCode.Value>.instance.getTemplates( rewardType, currNation );
			// Same next-unclaimed lookup as the reward display, but null when all are claimed, so
			// the claim handlers do nothing.
			int index = Account.instance.activeAvatar.getWorldClearRewardedIndex( rewardType, currNation ) + 1;
			if( templates.Count <= index )
			{
				return null;
			}

			return templates[index];
		}

		void showClearRewardsPopup()
		{
			// Loaded once, parented under the reward root with local position and scale reset,
			// then reused.
			if( null == clearRewardsPopup )
			{
				GameObject worldClearRewardsPopupObj = MonoSingleton<ResourceManager>.instance.loadGui( guiLinker.rewardInfo.rewardPopupName );
				Transform parent = worldClearRewardsPopupObj.transform;
				parent.parent = guiLinker.rewardInfo.addRoot.transform;
				parent.localPosition = Vector.zero3;
				parent.localScale = Vector.one3;
				clearRewardsPopup = worldClearRewardsPopupObj.GetComponent<WorldClearRewardsPopup>();
			}
			clearRewardsPopup.gameObject.SetActive(true);
			clearRewardsPopup.setNation( _mapConfig.nation );
		}

		/// <summary>
		/// Shows the lock for this difficulty unless every stage of every region in the current
		/// nation is cleared at the next lower difficulty. Normal has no lower difficulty and is
		/// never locked.
		/// </summary>
		void setDifficultyButtonLock(StageDifficulty difficulty)
		{
			StageDifficulty prevDifficulty = difficulty - 1;
			if( StageDifficulty.Normal > prevDifficulty )
				return;

			StageNation currNation = _mapConfig.nation;
			ClearedStagesManager cm = Account.instance.activeAvatar.clearedStagesManager;

			bool isAllPreviousClear = true;
			short veryHardMaxRegion = BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getAllRegionCount( currNation );

			for( byte region = 1; region <= veryHardMaxRegion; ++region )
			{
				for( byte stage = 1; stage <= stagesPerRegion; ++stage )
				{
					DataCode.Value sceneValue = SceneCode.makeSceneCode( currNation, region, stage, prevDifficulty );
					if( !cm.isClearedStageBySceneCode( sceneValue ) )
					{
						isAllPreviousClear = false;
						// Only the inner loop is left; later regions are still checked but cannot
						// set the flag back to true.
						break;
					}
				}
			}
			
			// Difficulty is used as a 1-based index into the lock objects.
			guiLinker.ex.difficultyButtonLocks[(byte)difficulty - 1].SetActive(!isAllPreviousClear);
		}

		/// <summary>
		/// Reads the lock objects' visibility, so it is accurate only after setDifficultyButtonLock
		/// has run, which activateDifficultyButtons(true) does. A difficulty with no lock object
		/// counts as locked.
		/// </summary>
		bool isLockedDifficulty(StageDifficulty difficulty)
		{
			if( StageDifficulty.Normal == difficulty )
				return false;

			int index = (int)(byte)difficulty - 1;
			if( guiLinker.ex.difficultyButtonLocks.Length <= index )
				return true;

			return guiLinker.ex.difficultyButtonLocks[index].activeSelf;
		}

		void setDifficulty(StageDifficulty targetDifficulty)
		{
			// Flips the difficulty popup before anything else, even if the choice below is
			// rejected.
			gevToggleDifficultyButtons();

			if( _mapConfig.difficulty == targetDifficulty ) return;
			if( isLockedDifficulty( targetDifficulty ) )
			{
				// The message names the nation and the difficulty one below the target, the one
				// whose clears unlock it.
				MonoSingleton<CommonMessageBox>.instance.showOk(
					string.Format( L10n.getText( "txt_msg_difficulty_opening_condition"), 
						ContentHelper.WorldMap.getNationName( _mapConfig.nation ), 
						ContentHelper.WorldMap.getDifficultyName( (StageDifficulty)(byte)(targetDifficulty - 1) ) ) );
				return;
			}

			// Hides the current regions before the selection resets to region 1, stage 1.
			setActivePreviousRegions(false);

			_mapConfig.region = 1;
			_mapConfig.stage = 1;
			_mapConfig.difficulty = targetDifficulty;
			
			updateContents();
		}

		void setGainableReward(bool hasReward)
		{
			guiLinker.ex.rewardGainable.SetActive(hasReward);
			// The effect animation is switched on and off together with the marker.
			guiLinker.ex.rewardGainableFx.enabled = hasReward;
		}

		void setRegionName(string regionName)
		{
			if( null != guiLinker.regionName )
			{
				guiLinker.regionName.gameObject.SetActive(true);
				guiLinker.regionName.text = regionName;
			}
		}

		void setActivePreviousRegions(bool value)
		{
			StageNation currNation = _mapConfig.nation;
			// Forwards to the current nation's view if it exists; nothing happens before that view
			// is built.
			if( worldMapNations.ContainsKey( currNation ) )
			{
				worldMapNations[currNation].setActiveAllRegion( value );
			}
		}

		void activateDifficultyButtons(bool value)
		{
			// Returning when already in the requested state keeps the arrow's 180-degree turns
			// paired with the popup state.
			if( null == guiLinker.ex.difficultyPopupRoot || value == guiLinker.ex.difficultyPopupRoot.activeSelf )
				return;

			if (value)
			{
				// Lock states are recomputed each time the popup opens, from the current nation's
				// clears.
				setDifficultyButtonLock(StageDifficulty.Hard);
				setDifficultyButtonLock(StageDifficulty.VeryHard);

				guiLinker.ex.difficultyBtnArrow.transform.Rotate(Vector.forward3, 180.0f);
			}
			else
			{
				guiLinker.ex.difficultyBtnArrow.transform.Rotate(Vector.forward3, -180.0f);
			}

			guiLinker.ex.difficultyPopupRoot.SetActive(value);
		}

		void activateRewardInfo(bool value)
		{
			guiLinker.rewardInfo.infoRoot.SetActive(value);
		}

		void guiChangeNation(StageNation targetnation)
		{
			// Switching nation also flips the nation list, which closes it when it was opened to
			// make the choice.
			updateNation(targetnation);

			gevToggleNationButtons();
		}


		void storeMapConfig()
		{
			// A null selection clears the saved copy, so the next return from a sub-menu restores
			// nothing.
			if( null == _mapConfig )
			{
				_mapConfigForRestore = null;
			}
			else
			{
				if (null == _mapConfigForRestore)
					_mapConfigForRestore = new MapConfig();
				_mapConfigForRestore.sceneCode = _mapConfig.sceneCode;
			}
		}

		void restoreMapConfig()
		{
			if( null != _mapConfigForRestore )
			{
				// Only the scene code is restored; any other fields are left to MapConfig's
				// defaults.
				if( null == _mapConfig ) _mapConfig = new MapConfig();
				_mapConfig.sceneCode = _mapConfigForRestore.sceneCode;
			}
		}

		void reqReceiveTripleClearReward(DataCode.Value rewardTargetCode )
		{
			Account account = Account.instance;
			// Claims a world clear reward from the server; the callback runs when the response
			// arrives.
			SessionManager.instance.recvWorldClearReward( account.id, account.activeAvatar.id, (int) rewardTargetCode, (RequestResultCode result, PostRewardResult value, System.Action retryCallback)=>
			{
				if( SessionManager.isOK( result ) )
				{
					// Recording the claim locally moves the reward index forward, so the refresh
					// after OK shows the next template.
					Account.instance.activeAvatar.addWorldClearRewarded( rewardTargetCode );

					MonoSingleton<CommonMessageBox>.instance.showOk( L10n.getText("txt_msg_post_send_reward"), (MessageBoxAction actionType)=>
					{
						if( MessageBoxAction.Ok == actionType )
						{
							updateRewardInfo();
						}
					});
				}
				else
				{
					// Failures go to the session manager's error handling with the retry callback.
					SessionManager.instance.requestErrorAction( result, retryCallback );
				}
			});
		}

		#region GUI event handlers
		public void gevInfo()
		{
			Account account = Account.instance;
			MonoSingleton<DialogMenuManager>.instance.openInventory( account.activeAvatar.dataCode,
					SupporterManager.instance.selectedNormalPartyType, InfoTabType.InfoTab );
		}

		public void gevInventory()
		{
			Account account = Account.instance;
			MonoSingleton<DialogMenuManager>.instance.openInventory( account.activeAvatar.dataCode,
					SupporterManager.instance.selectedNormalPartyType, InfoTabType.BagTab );
		}

		public void gevSupporter()
		{
			MonoSingleton<DialogMenuManager>.instance.openSupporter( SupporterManager.instance.selectedNormalPartyType );
		}

		public void gevPressedWorldMap()
		{

		}

		public void gevPressedDamel()
		{
			// Nation list entries: each selects a fixed nation through guiChangeNation.
			guiChangeNation( StageNation.First );
		}

		public void gevPressedNakriema()
		{
			guiChangeNation( StageNation.Nacriema );
		}

		public void gevPressedGodom()
		{
			guiChangeNation( StageNation.Godome );
		}

		public void gevPressedSorund()
		{
			guiChangeNation( StageNation.Sorund );
		}

		public void gevPressedSorund2()
		{
			guiChangeNation( StageNation.Sorund_2 );
		}

		public void gevPressedRerinope()
		{
			guiChangeNation( StageNation.Rerinope );
		}

		public void gevShowHiddenStageList()
		{
			guiLinker.hiddenStageList.SetActive( true );
		}


		public void gevHelpTutorial_StageEnter()
		{
			this.openHelpPage(TutorialCategory.stageEnter);
		}

		public void gevToggleNationButtons()
		{
			// The nation list is only available in Mission mode.
			if (currStageType != StageType.Value.Mission)
				return;

			onNationButtons = !onNationButtons;
			GUINationButtonList listLinker = guiLinker.nationButtonList;
			listLinker.listPopup.SetActive(onNationButtons);

			if( onNationButtons )
			{
				// Opening the list refreshes lock and selection states; closing it refreshes only
				// the current nation's icon and name.
				updateNationToggleButtons();
			}
			else if( null != _mapConfig )
			{
				listLinker.currIcon.spriteName = listLinker.nationButtons[(byte)_mapConfig.nation - 1].icon.spriteName;
				listLinker.currName.text = ContentHelper.WorldMap.getNationName(_mapConfig.nation);
			}
			// The arrow is flipped while the list is open.
			listLinker.arrow.flip = onNationButtons ? UIBasicSprite.Flip.Vertically : UIBasicSprite.Flip.Nothing;
		}

		public void gevHelpReward()
		{
			// Opening the rewards popup also closes the nation list.
			this.showClearRewardsPopup();

			if( onNationButtons )
			{
				onNationButtons = !onNationButtons;
			}
			
			if( null != guiLinker.nationButtonList.listPopup )
				guiLinker.nationButtonList.listPopup.SetActive(onNationButtons);
		}

		public void gevReceiveTripleStarReward()
		{
			WorldRewardTemplate wrt = getRewardInfo( WorldRewardTable.RewardType.tripleStar );
			if( null == wrt )
				return;

			DataCode.Value rewardTargetCode = wrt.worldRewardCode;

			reqReceiveTripleClearReward( rewardTargetCode );
		}

		public void gevReceiveTripleSGradeReward()
		{
			WorldRewardTemplate wrt = getRewardInfo( WorldRewardTable.RewardType.tripleSGrade );
			if( null == wrt )
				return;

			DataCode.Value rewardTargetCode = wrt.worldRewardCode;

			reqReceiveTripleClearReward( rewardTargetCode );
		}

		//모험 이전 왕국으로
		public void gevPrevNation()
		{
			// Arrow to the previous nation: closes the popups and hides the regions, builds a
			// config at the current nation's last region, stage 7, Normal and asks it to step back
			// one nation. If prevNation fails the selection is left unchanged; on success
			// _mapConfig is replaced by the new object.
			activateDifficultyButtons(false);
			activateRewardInfo(false);

			setActivePreviousRegions(false);

			StageNation currNation = _mapConfig.nation;
			MapConfig prevConfig
				= new MapConfig(currNation, (byte)BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getAllRegionCount(currNation), (byte)7, StageDifficulty.Normal);

			if (prevConfig.prevNation() == false)
				return ;
			
			_mapConfig = prevConfig;

			updateContents();
			updateNationToggleButtons();
		}
		
		//모험 다음 왕국으로
		public void gevNextNation()
		{
			activateDifficultyButtons(false);
			activateRewardInfo(false);

			setActivePreviousRegions(false);

			// Moves to the next nation only if its starting scene is cleared or is exactly the
			// next playable stage.
			MapConfig nextConfig = new MapConfig(_mapConfig.nation);

			if (nextConfig.nextNation() == false)
				return;

			if (Account.instance.activeAvatar.isClearedStageBySceneCode(nextConfig.sceneCode) == false)
			{
				if (nextConfig.sceneCode != _nextStageCode)
					return;
			}

			updateNation(nextConfig.nation);
			updateNationToggleButtons();
		}

		//난이도 선택 버튼.
		public void gevToggleDifficultyButtons()
		{
			// Closes the reward info, then flips the difficulty popup if it exists.
			activateRewardInfo( false );
			if( null == guiLinker.ex.difficultyPopupRoot )
				return;
			activateDifficultyButtons(!guiLinker.ex.difficultyPopupRoot.activeSelf);
		}

		public void gevSelectDifficultyNormal()
		{
			setDifficulty(StageDifficulty.Normal);
		}

		public void gevSelectDifficultyHard()
		{
			setDifficulty(StageDifficulty.Hard);
		}

		public void gevSelectDifficultyVeryHard()
		{
			setDifficulty(StageDifficulty.VeryHard);
		}

		//보상정보 버튼
		public void gevToggleRewardInfo()
		{
			// Only one of the difficulty popup and reward info is open at a time.
			activateDifficultyButtons(false);
			activateRewardInfo( !guiLinker.rewardInfo.infoRoot.activeSelf );
		}

		//이전 왕국으로
		public void gevSelectPrevNation()
		{
			// Steps the selection back one nation to region 1, stage 1, Normal, with no unlock
			// check; the first nation has nowhere to go.
			activateDifficultyButtons(false);
			activateRewardInfo( false );

			StageNation firstNation = StageNation.First;

			if (firstNation == _mapConfig.nation)
				return;

			--_mapConfig.nation;
			
			_mapConfig.region = 1;
			_mapConfig.stage = 1;
			_mapConfig.difficulty = StageDifficulty.Normal;

			updateContents();
		}
		
		//다음 왕국으로
		public void gevSelectNextNation()
		{
			// Steps forward one nation up to Nacriema, and only when isEnableNation allows it.
			activateDifficultyButtons(false);
			activateRewardInfo( false );
			
			StageNation lastNation = StageNation.Nacriema;

			if (lastNation == _mapConfig.nation)
				return;

			StageNation currNation = _mapConfig.nation;
			StageNation nextNation = currNation + 1;
			bool enable = isEnableNation( nextNation );

			if( !enable )
			{
				// The refusal reuses the difficulty-opening message with the current nation and
				// VeryHard, matching clearAllPreviousStage's requirement of the last stage on
				// VeryHard.
				MonoSingleton<CommonMessageBox>.instance.showOk(
					string.Format( L10n.getText("txt_msg_difficulty_opening_condition"), 
						ContentHelper.WorldMap.getNationName( currNation ), 
						ContentHelper.WorldMap.getDifficultyName(StageDifficulty.VeryHard) ));
				return;
			}
			_mapConfig.nation = currNation + 1;
			_mapConfig.region = 1;
			_mapConfig.stage = 1;
			_mapConfig.difficulty = StageDifficulty.Normal;

			updateContents();
		}
		#endregion

		#region CustomData struct
		/// <summary>
		/// Serialized holder for all inspector references; guiLinker is the only instance.
		/// </summary>
		[System.Serializable] private class GUIWorldMap
		{			
			public GameObject	addRootParent = null;
			public string[] prefabNationNames = null;
			public GameObject	stageInfoRoot = null;
			public string		prefabNormalStageInfo = null;
			public string		prefabDailyStageInfo = null;
			public string		prefabNameDailyDungeonMap = null;
			public GameObject	stageButtonPrefab = null;
			public GameObject	infoTooltipPrefab = null;
			public Vector3		tooltipOffset = Vector3.zero;

			public GameObject		hiddenStageList;
			public GameObject		hiddenStageListButton;
			public GameObject		newHiddenStageFlag;
			
			public GUINationButtonList nationButtonList = new GUINationButtonList();

			public GUIRewardInfo rewardInfo = new GUIRewardInfo();

			public UILabel			dailyDungeonNationName = null;

			public UILabel			regionName = null;

			public GUIWorldMap_EX ex;
		}

		/// <summary>
		/// Widgets of the nation slots, difficulty selector and reward button reached through
		/// guiLinker.ex.
		/// </summary>
		[System.Serializable] private class GUIWorldMap_EX
		{
			public GameObject nationRoot;
			public GUINationButtonEx[]	nationButtons;
			public UILabel nationName;
			public UILabel difficultyName;
			public GameObject difficultyButton;
			public GameObject difficultyPopupRoot;
			public UISprite[]	difficultyButtonIcons;
			public UISprite		difficultyIcon;
			public GameObject difficultyBtnArrow;
			public GameObject[] difficultyButtonLocks;

			public GameObject rewardButton;
			public GameObject rewardGainable;
			public Animation rewardGainableFx;
		}

		/// <summary>
		/// Being a struct, it is copied when assigned to a local; callers use only its
		/// reference-type fields, which still point to the same widgets.
		/// </summary>
		[System.Serializable] private struct GUINationButtonList
		{
			public GameObject root;
			public UISprite currIcon;
			public UILabel currName;
			public UISprite arrow;
			public GameObject listPopup;
			public UIButton currNationButton;
			public GUINationButton[] nationButtons;
			public GameObject prevNationButton;
			public GameObject nextNationButton;
		}

		[System.Serializable] private struct GUINationButton
		{
			public GameObject selected;
			public UISprite icon;
			public GameObject lockIcon;
			public UIButton button;
		}
		
		/// <summary>
		/// Slot for one of the three neighbouring-nation icons set by setNationButton.
		/// </summary>
		[System.Serializable] private struct GUINationButtonEx
		{
			public UISprite icon;
			public GameObject lockIcon;
		}

		[System.Serializable] private struct GUIRewardInfo
		{
			public GUIClearReward tripleStar;			
			public GUIClearReward tripleSGrade;
			public string		  rewardPopupName;
			public GameObject	  addRoot;
			public GameObject	  infoRoot;
		}
		
		/// <summary>
		/// Widgets for one reward track, filled by updateRewardInfo.
		/// </summary>
		[System.Serializable] private struct GUIClearReward
		{
			public GameObject infoRoot;
			public UISprite rewardIcon;
			public UIProgressBar starProgress;
			public UILabel	starCountLabel;
			public GameObject rewardBtn;
		}
		#endregion
		
		/// <summary>
		/// Order matches the slot indices 0 to 2 in guiLinker.ex.nationButtons.
		/// </summary>
		private enum NationButtonExType : int
		{
			Previous = 0,
			Current,
			Next
		}
	}
}
