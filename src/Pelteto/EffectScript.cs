/*
 * Classifies effect types, and treats the script code "0" as the only invalid effect script.
 */
namespace Pelteto
{
    public partial class EffectType
    {
        static public bool isValid(Value type)
        {
            return (type != Value.Invalid);
        }

        static public bool isExpeditionEffect(Value type)
        {
            // Inclusive range covering the eight Expedition values, 3001 to 3008.
            return (Value.Expedition_Time <= type && type <= Value.Expedition_Gold_Percent);
        }

        static public bool isServerOnly(Value type)
        {
            // Covers every value from 3001 up, which includes the Stage, Raid, Shop and Exp_up
            // values.
            return (int)type >= (int)Value.ServerOnly;
        }

        static public bool isMezEffect(Value type)
        {
            return (type == EffectType.Value.Pause || type == EffectType.Value.NoSkill);
        }
    }

    static public class EffectScriptCode
    {
        static public bool isValid(string value)
        {
            return (value != "0");
        }
    }
}
