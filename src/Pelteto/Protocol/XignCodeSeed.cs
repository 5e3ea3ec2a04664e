/*
 * Holds the seed string the client turns into a validation cookie.
 */
using System;

namespace Pelteto.Protocol
{
    [Serializable]
    public class XignCodeSeed
    {
        public string seed;
    }
}
