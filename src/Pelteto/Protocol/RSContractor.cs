/*
 * Serializable contractor records with grade, level, experience, expedition and card count, plus a
 * list wrapper for sending several.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
    [Serializable]
    public class ContractorInfo
    {
        public DataCode.Value contractorId;
        public byte grade;
        public ushort level;
        public uint exp;
        public short expedition;
        public ushort cardCount;
    }

    [Serializable]
    public class ContractorInfoList
    {
        public List<ContractorInfo> list;
    }
}
