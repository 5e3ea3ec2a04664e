namespace Pelteto
{
    /// <summary>
    /// Item, supporter and pet grade; values rise with rarity. Invalid doubles as the "all grades"
    /// filter entry and MAX is the number of entries from Invalid on.
    /// </summary>
    static public class ItemGrade
    {
        public enum Value
        {
            Invalid = 0,
            Normal = 1,
            Masterpiece = 2,
            Artifact = 3,
            Legend = 4,
            Mythic = 5,
            MAX,

            Unique = Artifact,
        }

        static public string getText(Value grade)
        {
            switch (grade)
            {
                case Value.Normal: return L10n.getText("txt_itemgrade_normal");
                case Value.Masterpiece: return L10n.getText("txt_itemgrade_masterpiece");
                case Value.Artifact: return L10n.getText("txt_itemgrade_artifact");
                case Value.Legend: return L10n.getText("txt_itemgrade_legend");
                case Value.Mythic: return L10n.getText("txt_itemgrade_mythic");
                default: return L10n.getText("txt_itemgrade_all");
            }
        }
    }
}
