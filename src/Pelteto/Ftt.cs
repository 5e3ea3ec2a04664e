using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The publisher's (Four33) services: the UDW notices and update check run on the phone
    /// builds only.
    /// </summary>
    public static class Ftt
    {
        static public bool shouldUseUdw
        {
            get
            {
                return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
            }
        }
    }
}
