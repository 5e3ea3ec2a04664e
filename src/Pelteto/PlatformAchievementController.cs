/*
 * Unlocks platform achievements, on Game Center for iOS and Google Play for Android, when a
 * tracked account value reaches a template's threshold. updateAchievement scans every template of
 * the given type that this instance has not completed yet, reads the current value for each one,
 * and completes those whose checkValue it meets. Completion is remembered only in memory.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
	public class PlatformAchievementController
	{
		/// <summary>
		/// Achievement codes completed by this instance. Each is submitted at most once during the
		/// instance's lifetime.
		/// </summary>
		private HashSet<string> _completedAchievements = new HashSet<string>();
		
		public void updateAchievement(PlatformAchievementType type)
		{
			foreach(PlatformAchievementTemplate template in PlatformAchievementTable.instance.templates)
			{	    
				if(type == template.targetType && false == isCompleted(template))
				{
					uint typeValue = GetPlatformAchievementTypeValue(type);
					// Example: a StageClear template with checkValue 10 completes once the
					// stage-clear count reads 10 or more.
					if(typeValue >= template.checkValue)
					{
						complete(template);
					}
				}
			}
		}
		
		/// <summary>
		/// On Android the float progress is truncated to an int increment. iOS receives the value
		/// unchanged.
		/// </summary>
		private void IncrementAchievement(string achievementid, float percentages) 
		{
			switch(Application.platform)
			{
			case RuntimePlatform.IPhonePlayer :
				GameCenterManager.SubmitAchievement(percentages, achievementid);
				break;
			case RuntimePlatform.Android :
				GooglePlayManager.Instance.IncrementAchievementById(achievementid, (int)percentages);
				break;
			}
		}
		
		private void complete(PlatformAchievementTemplate template)
		{
			// The code is recorded before submission, on every platform, so later updates skip
			// this template even where nothing is submitted.
			_completedAchievements.Add(template.platformAchievementCode);
			
			string achievementId = template.platformAchievementCode;
			switch(Application.platform)
			{
			case RuntimePlatform.IPhonePlayer :			
				GameCenterManager.SubmitAchievement(100, achievementId);
				break;			
			case RuntimePlatform.Android :
				GooglePlayManager.Instance.UnlockAchievementById(achievementId);			
				break;
			}
		}
		
		private bool isCompleted(PlatformAchievementTemplate template)
		{
			return _completedAchievements.Contains(template.platformAchievementCode);
		}

		/// <summary>
		/// A type without a case returns 0, which only meets a checkValue of 0.
		/// </summary>
		private uint GetPlatformAchievementTypeValue(PlatformAchievementType type)
		{
			switch(type)
			{
			case PlatformAchievementType.StageClear:
				return (uint)Singleton<Account>.instance.achieveMgr.GetAchievementTypeValue(AchievementTargetType.StageClearCount, 0);
			case PlatformAchievementType.ExpeditionClear:
				return (uint)Singleton<Account>.instance.achieveMgr.GetAchievementTypeValue(AchievementTargetType.ExpeditionClearCount, 0);
			case PlatformAchievementType.SupporterCount:
				return (uint)Singleton<Account>.instance.supporterCount;
			case PlatformAchievementType.GoldCount:
				return Singleton<Account>.instance.gold;
			case PlatformAchievementType.LevelCount:
				return (uint)Singleton<Account>.instance.activeAvatar.currentLevel;
			}

			return 0;
		}
	}
}
