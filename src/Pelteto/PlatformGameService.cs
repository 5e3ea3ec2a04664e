namespace Pelteto
{
    /// <summary>
    /// The account's link to the store's game service; achievements are unlocked through it.
    /// </summary>
    public class PlatformGameService
    {
        private PlatformAchievementController _achievementController = new PlatformAchievementController();

        public void updateAchievement(params PlatformAchievementType[] types)
        {
            for (int i = 0; i < types.Length; i++)
            {
                _achievementController.updateAchievement(types[i]);
            }
        }
    }
}
