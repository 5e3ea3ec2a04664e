namespace Pelteto
{
    /// <summary>
    /// One line of the damage meter: who, with which card icon, and the summed amount.
    /// </summary>
    public class DamageMeterInfo
    {
        public string name;
        public string iconName;
        public ulong damage;

        public DamageMeterInfo(string name, string iconName)
        {
            this.name = name;
            this.iconName = iconName;
        }
    }
}
