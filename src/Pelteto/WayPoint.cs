using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A point players are led to in a stage.
    /// </summary>
    public class WayPoint : MonoBehaviour
    {
    }
}
