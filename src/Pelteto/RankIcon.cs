/*
 * Shows a stage clear rank icon with a bronze, silver or gold set chosen by difficulty, and the
 * clear time as hours, minutes and seconds.
 */
using Pelteto;
using UnityEngine;

namespace Pelteto
{
/// <summary>
/// C, B, A, S 랭크 아이콘
/// </summary>
public class RankIcon : MonoBehaviour
{
    [SerializeField] UISprite rankSpriteC;
    [SerializeField] UISprite rankSpriteB;
    [SerializeField] UISprite rankSpriteA;
    [SerializeField] UISprite[] rankSpritesS;

    [SerializeField] GameObject[] rankIcons;
    [SerializeField] UILabel clearTime;

    public void setRank(StageDifficulty difficulty, ClearRank clearRank, int time)
    {
        setDiffidculty(difficulty);

        // A clearRank value of 1 maps to the first icon, 2 to the second, and so on; 0 also maps
        // to the first. Icons turned on earlier are not turned off here.
        int activeNum = ((byte)clearRank) - 1;
        if (activeNum < 0) activeNum = 0;
        rankIcons[activeNum].SetActive(true);

		// time is in seconds: 3725 gives 1, 2 and 5, shown as 01:02:05.
		int hour = time / 3600;
		int minute = time % 3600 / 60;
		int second = time % 60;

		clearTime.text = string.Format("{0:00}:{1:00}:{2:00}", hour, minute, second);
    }

    private void setDiffidculty(StageDifficulty difficulty)
    {
        // A difficulty outside the three cases keeps the current sprite names.
        switch (difficulty)
        {
            case StageDifficulty.Normal:
                rankSpriteC.spriteName = "Result_C_Bronze";
                rankSpriteB.spriteName = "Result_B_Bronze";
                rankSpriteA.spriteName = "Result_A_Bronze";
                setRankSpriteSName("Result_S_Bronze");
                break;
            case StageDifficulty.Hard:
                rankSpriteC.spriteName = "Result_C_Silver";
                rankSpriteB.spriteName = "Result_B_Silver";
                rankSpriteA.spriteName = "Result_A_Silver";
                setRankSpriteSName("Result_S_Silver");
                break;
            case StageDifficulty.VeryHard:
                rankSpriteC.spriteName = "Result_C_Gold";
                rankSpriteB.spriteName = "Result_B_Gold";
                rankSpriteA.spriteName = "Result_A_Gold";
                setRankSpriteSName("Result_S_Gold");
                break;
        }
    }

    /// <summary>
    /// Every S sprite gets the same name, so all the S-rank sprites share one tier.
    /// </summary>
    private void setRankSpriteSName(string name)
    {
        for (int i = 0, n = rankSpritesS.Length; i < n; i++)
        {
            rankSpritesS[i].spriteName = name;
        }
    }
}
}
