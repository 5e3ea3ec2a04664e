// Stand-in for EasyTouch (HedgehogTeam.EasyTouch.Gesture): what a touch gesture reports.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public int touchCount;
        public Vector2 position;
        public EasyTouch.SwipeDirection swipe;
        public Vector2 swipeVector;
        public float deltaPinch;
        public Camera pickedCamera;
        public GameObject pickedObject;

        /// <summary>
        /// Returns the stored pickedObject, where EasyTouch picks again under the finger.
        /// </summary>
        public GameObject GetCurrentPickedObject() => pickedObject;
    }
}
