using Pelteto;
using System.Collections.Generic;

namespace ContentHelper
{
    public static class Supporter
    {
        /// <summary>
        /// Sprite of the role mark; Invalid and unknown roles give an empty name.
        /// </summary>
        static public string getMarkByType(RoleType.Value roleType)
        {
            switch (roleType)
            {
                case RoleType.Value.tanker: return "Icon_Role_Tanker";
                case RoleType.Value.dealer: return "Icon_Role_Dealer";
                case RoleType.Value.supporter: return "Icon_Role_Supporter";
                default: return string.Empty;
            }
        }

        static public string getTextByType(RoleType.Value roleType)
        {
            return RoleType.getString(roleType);
        }

        /// <summary>
        /// The highest grade step the supporter's npc group has in the table.
        /// </summary>
        static public int getMaxGrade(int supporterId)
        {
            int maxGrade = 0;
            List<NpcTemplate> templates = NpcTable.instance.getGroupTemplates(supporterId);
            for (int i = 0, count = templates.Count; i < count; ++i)
            {
                if (templates[i].npcGroupIndex > maxGrade)
                {
                    maxGrade = templates[i].npcGroupIndex;
                }
            }
            return maxGrade;
        }

        /// <summary>
        /// Reverting an evolved supporter costs the gold of the promotion that reached its grade;
        /// the first grade was never promoted and costs nothing.
        /// </summary>
        static public uint getRevertCostSupporterEvolve(ItemGrade.Value grade)
        {
            switch (grade)
            {
                case ItemGrade.Value.Masterpiece: return PropertyTable.costNpcPromotionMasterpiece;
                case ItemGrade.Value.Artifact: return PropertyTable.costNpcPromotionRelic;
                case ItemGrade.Value.Legend: return PropertyTable.costNpcPromotionLegend;
                case ItemGrade.Value.Mythic: return PropertyTable.costNpcPromotionMythic;
                default: return 0;
            }
        }
    }
}
