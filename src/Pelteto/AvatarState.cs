namespace Pelteto
{
    /// <summary>
    /// Values for AvatarBase.setState, which takes the TaskState number.
    /// </summary>
    static public class AvatarState
    {
        public const int Expedition = Value.Expedition;

        static public class Value
        {
            public const int Expedition = (int)TaskState.EXPEDITIOIN;
        }
    }
}
