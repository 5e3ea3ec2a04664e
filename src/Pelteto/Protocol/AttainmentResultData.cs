/*
 * Serializable result pairing a package code with the item it yielded.
 */
using System;

namespace Pelteto.Protocol
{
    [Serializable]
    public class AttainmentResultData
    {
        public DataCode.Value packageCode;
        public ItemInfo item;
    }
}
