/*
 * Binds a pooled icon to a buff, setting its sprite from the buff code along with its width,
 * height, depth and pivot. Width and height are also kept for whatever lays the icons out.
 */
namespace Pelteto
{
    using UnityEngine;

    /// <summary>
    /// One pooled buff icon of a BuffIconGrid: the buff it shows, sized to the grid cell.
    /// </summary>
    public class BuffIcon : MonoBehaviour
    {
        [SerializeField]
        private UISprite icon;

        private Transform _cachedTransform;

        public Buff buff { get; private set; }
        public int width { get; private set; }
        public int height { get; private set; }

        public Transform cachedTransform
        {
            get
            {
                // Looks up transform once and reuses it after that.
                if (_cachedTransform == null)
                {
                    _cachedTransform = transform;
                }
                return _cachedTransform;
            }
        }

        public void initialize(Buff buff, int width, int height, int depth, UIWidget.Pivot pivot)
        {
            this.buff = buff;
            this.width = width;
            this.height = height;

            DataCode.Value code = buff.buffTemplate.buffCode;
            // Both the atlas and the sprite name come from the buff template's buff code.
            icon.atlas = ContentHelper.Item.getAtlas(code);
            icon.spriteName = ContentHelper.Item.getIconName(code);
            icon.width = width;
            icon.height = height;
            icon.depth = depth;
            icon.pivot = pivot;
        }
    }
}
