using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Remembers where its scroll view was scrolled to when it was last hidden, so a list that is
    /// rebuilt can be brought back to the same place.
    /// </summary>
    public class SaveScrollAmount : MonoBehaviour
    {
        private Vector2 _savedClipOffset;
        private bool _hasSaved;

        void OnDisable()
        {
            _savedClipOffset = GetComponent<UIPanel>().clipOffset;
            _hasSaved = true;
        }

        public void initSavedScrollAmount()
        {
            _hasSaved = false;
        }

        public void applySavedScrollAmount(bool restrictWithinBounds = false)
        {
            if (!_hasSaved)
            {
                return;
            }
            scrollTo(_savedClipOffset, restrictWithinBounds);
        }

        public void forceScrollPostion(Vector2 clipOffset)
        {
            scrollTo(clipOffset, true);
        }

        private void scrollTo(Vector2 clipOffset, bool restrictWithinBounds)
        {
            UIScrollView scrollView = GetComponent<UIScrollView>();
            Vector2 current = GetComponent<UIPanel>().clipOffset;
            scrollView.MoveRelative(new Vector3(current.x - clipOffset.x, current.y - clipOffset.y, 0f));
            if (restrictWithinBounds)
            {
                scrollView.RestrictWithinBounds(true);
            }
        }
    }
}
