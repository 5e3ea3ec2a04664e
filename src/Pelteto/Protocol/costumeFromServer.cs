/*
 * Serializable wrapper around an item-info list that starts empty.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
    [Serializable]
    public class costumeFromServer
    {
        public List<ItemInfo> list = new List<ItemInfo>();
    }
}
