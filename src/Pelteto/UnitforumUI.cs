using System;

namespace Pelteto
{
    /// <summary>
    /// The widgets of the encyclopedia popup; one of the three icons shows at a time.
    /// </summary>
    [Serializable]
    public class UnitforumUI
    {
        public UILabel titleLabel;
        public UILabel nameLabel;
        public UISprite jobIcon;
        public UISprite skillIcon;
        public UISprite itemIcon;
        public UISprite itemGrade;
    }
}
