using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A player's movement: on auto move it walks on to the stage's next waypoint.
    /// </summary>
    public class PlayerMovement : CharacterMovement
    {
        public void setWayPoint(Transform wayPoint)
        {
            if (PlayManager.hasInstance() && PlayManager.instance.isAutoMoving)
            {
                follow(wayPoint);
            }
        }
    }
}
