/*
 * Groups the guild shop's coin, timer, refresh and title labels for the inspector.
 */
using UnityEngine;
using System;

namespace Pelteto {
    [Serializable]
    public class GuildShopGUI {
        public UILabel coin;
        public UILabel timer;
        public UILabel refreshButton;
        public UILabel titlebar;
    }
}
