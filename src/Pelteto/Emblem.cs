using System;

namespace Pelteto
{
    /// <summary>
    /// The job emblem of the character creation screen.
    /// </summary>
    [Serializable]
    public class Emblem
    {
        public UISprite jobIcon;
        public UILabel jobNameKor;
    }
}
