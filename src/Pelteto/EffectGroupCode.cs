/*
 * Tests whether a data code belongs to the EffectGroup code type.
 */
namespace Pelteto
{
    static public class EffectGroupCode
    {
        static public bool isValid(DataCode.Value value)
        {
            return (DataCode.getCodeType(value) == CodeType.Value.EffectGroup);
        }
    }
}
