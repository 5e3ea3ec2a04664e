namespace Pelteto
{
    /// <summary>
    /// Values of EquipmentItem.lockState.
    /// </summary>
    public static class EquipItemLock
    {
        public const byte None = 0;
    }
}
