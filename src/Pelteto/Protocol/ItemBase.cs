using System;

namespace Pelteto.Protocol
{
    /// <summary>
    /// An item as the server names it in a result: its id and data code.
    /// </summary>
    [Serializable]
    public class ItemBase
    {
        public ItemId itemId;
        public DataCode.Value itemDataCode;
    }
}
