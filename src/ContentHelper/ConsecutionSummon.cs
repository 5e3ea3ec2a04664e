/*
 * Maps one of five shop item codes to a fixed partner code. Any code outside the table passes
 * through unchanged, so callers can run it on every shop code.
 */
using Pelteto;
namespace ContentHelper
{
  public static class ConsecutionSummon
  {
        /// <summary>
        /// The first five constants are the inputs the switch recognises and the last five are the
        /// codes they map to. The pairing is not in numeric order; for example, 0B0003 maps to
        /// 0B0007.
        /// </summary>
        private const DataCode.Value ShopItem_0B0002 = (DataCode.Value)0x460B0002;
        private const DataCode.Value ShopItem_0B0003 = (DataCode.Value)0x460B0003;
        private const DataCode.Value ShopItem_0B0004 = (DataCode.Value)0x460B0004;
        private const DataCode.Value ShopItem_0B0005 = (DataCode.Value)0x460B0005;
        private const DataCode.Value ShopItem_0B0006 = (DataCode.Value)0x460B0006;
        private const DataCode.Value ShopItem_0B0007 = (DataCode.Value)0x460B0007;
        private const DataCode.Value ShopItem_0B0008 = (DataCode.Value)0x460B0008;
        private const DataCode.Value ShopItem_0B0009 = (DataCode.Value)0x460B0009;
        private const DataCode.Value ShopItem_0B000A = (DataCode.Value)0x460B000A;
        private const DataCode.Value ShopItem_0B000B = (DataCode.Value)0x460B000B;

        public static Pelteto.DataCode.Value getConsecutionSummonCode(Pelteto.DataCode.Value shopcode)
        {
            switch (shopcode)
            {
                case ShopItem_0B0002:
                    return ShopItem_0B0008;
                case ShopItem_0B0003:
                    return ShopItem_0B0007;
                case ShopItem_0B0004:
                    return ShopItem_0B000A;
                case ShopItem_0B0005:
                    return ShopItem_0B000B;
                case ShopItem_0B0006:
                    return ShopItem_0B0009;
            }
            // Unlisted codes come back as given, including the five output codes themselves.
            return shopcode;
        }
    }
}
