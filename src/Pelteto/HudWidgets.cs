using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The battle HUD's anchored groups, so a mode can hide the ones it does not use.
    /// </summary>
    public class HudWidgets : MonoBehaviour
    {
        public GameObject top;
        public GameObject topLeft;
        public GameObject bottomLeft;
        public GameObject bottomRight;
        public GameObject playTime;
        public GameObject gold;
    }
}
