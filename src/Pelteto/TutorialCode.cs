namespace Pelteto
{
    /// <summary>
    /// A tutorial code holds the order in bits 16-23, the category in bits 8-15 and the step index
    /// in the low byte.
    /// </summary>
    static public class TutorialCode
    {
        static public DataCode.Value makeTutorialCode(int order, byte category, short index)
        {
            return DataCode.getMinDataCode(CodeType.Value.Tutorial) + (order << 16) + (category << 8) + index;
        }
    }
}
