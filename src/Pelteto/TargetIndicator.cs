namespace Pelteto
{
    /// <summary>
    /// The ring under the local player's current target.
    /// </summary>
    public class TargetIndicator : MonoSingleton<TargetIndicator>
    {
        public bool isActivated { get; private set; }

        public void activate(bool on)
        {
            isActivated = on;
            gameObject.SetActive(on);
        }
    }
}
