/*
 * Serializable carrot farm payloads: the farm's purchase state with its fields, and the cost
 * results of buying a field or a sprinkler.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
    [Serializable]
    public class CarrotFarmInfo
    {
        public CarrotFarmPurchase purchases;
        public List<CarrotFieldInfo> fields;
    }

    [Serializable]
    public class CarrotFarmBuyResult
    {
        public byte fieldNumber;
        public int cost;
    }

    [Serializable]
    public class CarrotFarmSprinklerBuyResult
    {
        public SprinklerBuyType type;
        public int cost;
        public int total;
    }
}
