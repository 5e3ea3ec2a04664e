using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A supporter's grade stars: one star per step within its grade (groupIndex 1-5 gives 1-5
    /// stars, 6 gives 1 again), in the grade's colour.
    /// </summary>
    public class SupporterGradeStar : MonoBehaviour
    {
        [SerializeField] private UISprite[] stars;

        /// <summary>
        /// starSize is the width and height of each star; showEmpty keeps the stars past the
        /// count visible but dimmed.
        /// </summary>
        public void setGrade(int starSize, int groupIndex, bool showEmpty)
        {
            int starCount = groupIndex % 5 == 0 ? 5 : groupIndex % 5;
            Color color = Colors.getGradeColor(NpcCode.getNpcGrade(groupIndex));

            for (int i = 0; i < stars.Length; ++i)
            {
                bool filled = i < starCount;
                stars[i].gameObject.SetActive(filled || showEmpty);
                stars[i].width = starSize;
                stars[i].height = starSize;
                stars[i].color = filled ? color : Color.gray;
            }
        }
    }
}
