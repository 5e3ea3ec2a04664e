using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The publisher's (Four33) services: the UDW check, its notices and terms run on the phone
    /// builds, and elsewhere when the setting PELTETO_UDW is 1.
    /// </summary>
    public static class Ftt
    {
        static public bool shouldUseUdw
        {
            get
            {
                return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer
                    || Environment.GetEnvironmentVariable("PELTETO_UDW") == "1";
            }
        }
    }
}
