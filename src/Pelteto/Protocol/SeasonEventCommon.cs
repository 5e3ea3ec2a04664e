/*
 * Serializable season event data and shop results. The event dates are stored in UTC, with
 * local-time properties that convert in both directions.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
    [Serializable]
    public class SeasonEventCommonInfo
    {
        public int  eventGroup;
        public DateTime startDateUTC;
        public DateTime endDateUTC;

        /// <summary>
        /// The setter converts back to UTC, so a value written through startDate or endDate reads
        /// back as the same instant.
        /// </summary>
        public DateTime startDate   { get { return startDateUTC.ToLocalTime(); } set { startDateUTC = value.ToUniversalTime(); } }
        public DateTime endDate     { get { return endDateUTC.ToLocalTime(); } set { endDateUTC = value.ToUniversalTime(); } }
    }

    [Serializable]
    public class SeasonEventCommonList
    {
        public List<SeasonEventCommonInfo>  list;
    }

    [Serializable]
    public class SeasonEventShopBuyResult
    {
        public int paymentCode;
        public int remainCount;
        public int itemCode;
        public int itemCount;
    }
}
