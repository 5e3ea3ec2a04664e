/*
 * Small lookups for supporter card composition: how many cards a grade needs, which card name to
 * show, and which payment sprite to use.
 */
using Pelteto;

namespace ContentHelper
{
    public static class Compose
    {
        public static int getGradeMaxStack(Pelteto.ItemGrade.Value grade)
        {
            // Returns the template's needCard, or 0 when the grade has no row in the table.
            SupporterComposeTemplate template = Pelteto.BaseDataTable<Pelteto.SupporterComposeTable, Pelteto.SupporterComposeTemplate, Pelteto.ItemGrade.Value>.instance.getTemplate(grade);
            if (template != null)
                return template.needCard;

            return 0;
        }

        public static string getCardIconName(Pelteto.ItemGrade.Value grade)
        {
            return Pelteto.NpcCode.getCardNameGrade(grade + 1);
        }

        public static string getPaymentIcon(bool overStack)
        {
            return overStack ? "Summonstone" : "Gold";
        }
    }
}
