using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// One achievement row of the achievement menu: its name, its progress and the claim button.
	/// </summary>
	public class AchievementItem : MonoBehaviour
	{
		[SerializeField]
		private UILabel nameLabel;
		[SerializeField]
		private UILabel progressLabel;
		[SerializeField]
		private UIButton clearButton;

		public DataCode.Value achievementCode { get; private set; }

		public void setData(DataCode.Value code, AchievementInfo info)
		{
			achievementCode = code;
			AchievementManager manager = Singleton<Account>.instance.achieveMgr;
			bool completed = manager.checkAchievementClearable(info);
			int current = manager.GetAchievementTypeValue((AchievementTargetType)info.targetType, (int)info.target_value);
			// Counting avatars of a level aims at the count; the others at the value.
			int goal = (AchievementTargetType)info.targetType == AchievementTargetType.AvatarsLevelCount ? (int)info.target_count : (int)info.target_value;
			nameLabel.text = L10n.getDataCodeName(code);
			progressLabel.text = info.isRewarded ? L10n.getText("txt_ui_achievement_done") : string.Format("{0}/{1}", Mathf.Min(current, goal), goal);
			clearButton.isEnabled = completed && !info.isRewarded;
		}

		public void gevClear()
		{
			DialogAchievement dialog = MonoSingleton<DialogMenuManager>.instance.getDialogBase(SceneSubType.AchievementMenu) as DialogAchievement;
			dialog.clearAchievement(achievementCode);
		}
	}
}
