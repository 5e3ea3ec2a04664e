using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The job description panel of the job change screen.
    /// </summary>
    public class GUIJobInfo : MonoBehaviour
    {
    }
}
