// Stand-in for EasyTouch (HedgehogTeam.EasyTouch.EasyTouch): the gesture events and the NGUI camera
// list; a touch the host is given raises the touch events at its screen position.
using System.Collections.Generic;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class EasyTouch : MonoBehaviour
    {
        public enum SwipeDirection { None, Left, Right, Up, Down, UpLeft, UpRight, DownLeft, DownRight, Other, All }

        public delegate void GestureHandler(Gesture gesture);

        public static event GestureHandler On_TouchStart;
        public static event GestureHandler On_TouchDown;
        public static event GestureHandler On_TouchUp;
        public static event GestureHandler On_DragStart;
        public static event GestureHandler On_Drag;
        public static event GestureHandler On_DragEnd;
        public static event GestureHandler On_Pinch;
        public static event GestureHandler On_PinchIn;
        public static event GestureHandler On_PinchOut;
        public static event GestureHandler On_PinchEnd;

        static EasyTouch _instance;
        static bool _enabled = true;

        public List<Camera> nGUICameras = new List<Camera>();
        public int nGUILayers;

        public static EasyTouch instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<EasyTouch>();
                    if (_instance == null)
                        _instance = new GameObject("EasyTouch").AddComponent<EasyTouch>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// In this stub only GetEnabled reads this flag, and the Touch methods below raise their
        /// events even while it is false; EasyTouch itself stops raising gesture events while
        /// disabled.
        /// </summary>
        public static void SetEnabled(bool enable) { _enabled = enable; }

        // A finger on the screen: its start, each frame it is held, its end.
        public static void TouchStart(Vector2 position) => On_TouchStart?.Invoke(new Gesture { touchCount = 1, position = position });
        public static void TouchDown(Vector2 position) => On_TouchDown?.Invoke(new Gesture { touchCount = 1, position = position });
        public static void TouchUp(Vector2 position) => On_TouchUp?.Invoke(new Gesture { touchCount = 1, position = position });

        public static bool GetEnabled() => _enabled;
    }
}
