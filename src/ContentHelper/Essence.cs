/*
 * Turns an element into its essence icon sprite name, and a grade into the essence amount read
 * from the property table under a per-grade key.
 */
using Pelteto;

namespace ContentHelper
{
    public static class Essence
    {
        private static string[] essenceIconNames = new string[]
        {
            "Essence_Physics",
            "Essence_Fire",
            "Essence_Water",
            "Essence_Wind",
            "Essence_Earth",
            "Essence_Light",
            "Essence_Dark"
        };

        private static string[] essenceExchangeNames = new string[]
        {
            "Invalid",
            "count.supporter.card.essence.amount.normal",
            "count.supporter.card.essence.amount.masterpiece",
            "count.supporter.card.essence.amount.artifact",
            "count.supporter.card.essence.amount.legend",
            "count.supporter.card.essence.amount.mythic"
        };

        public static string getEssenceIconName(Pelteto.ElementType type)
        {
            // Indexes the seven-entry array by the element's numeric value, so a value outside 0
            // to 6 throws.
            return essenceIconNames[(int)type];
        }

        public static int getEssenceExchangeAmount(Pelteto.ItemGrade.Value grade)
        {
            // Index 0 maps to the Invalid key, and a grade above 5 throws.
            int index = (int)grade;
            return (int)PropertyTable.getUint32(essenceExchangeNames[index]);
        }
    }
}
