/*
 * Serializable result carrying a goods amount and a list of supporter experience entries.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
    [Serializable]
    public class MetastasizeResult
    {
        public long goods;
        public List<SupporterExpInfo>    list;
    }
}
