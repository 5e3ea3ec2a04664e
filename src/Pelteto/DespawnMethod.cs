/*
 * Defines the despawn method codes None and Normal. Boundary is the exclusive upper limit that
 * isValid checks against, so both None and Normal pass.
 */
namespace Pelteto
{
    public static class DespawnMethod
    {
        public enum Value : byte
        {
            None = 0,
            Normal,
            Boundary
        }
    
        public static bool isValid(Value value)
        {
            return Value.None <= (Value)value && (byte)value < (byte)Value.Boundary;
        }
    }
}
