using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One job icon of the job change screen.
    /// </summary>
    public class GUIJobIcon : MonoBehaviour
    {
    }
}
