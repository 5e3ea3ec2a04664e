namespace Pelteto
{
    /// <summary>
    /// Graphics quality switches the game turns at run time.
    /// </summary>
    static public class QualityManager
    {
        static public bool isRealtimeShadowOn { get; private set; }

        static QualityManager()
        {
            isRealtimeShadowOn = true;
        }

        static public void turnOffRealtimeShadow()
        {
            isRealtimeShadowOn = false;
        }
    }
}
