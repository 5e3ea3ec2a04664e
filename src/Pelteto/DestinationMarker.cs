namespace Pelteto
{
    /// <summary>
    /// Marks the point the local player was sent to by a touch.
    /// </summary>
    public class DestinationMarker : MonoSingleton<DestinationMarker>
    {
        public void hideMark()
        {
            gameObject.SetActive(false);
        }
    }
}
