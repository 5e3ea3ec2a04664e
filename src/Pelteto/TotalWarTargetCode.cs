namespace Pelteto
{
    static public class TotalWarTargetCode
    {
        /// <summary>
        /// The minimum code of the type plus the index.
        /// </summary>
        static public DataCode.Value makeCode(int index)
        {
            return DataCode.getMinDataCode(CodeType.Value.TotalWarTarget) + index;
        }
    }
}
