// Stand-in for Thread Ninja (namespace CielaSpike): src only imports this namespace (PartyTypeComparer.cs) and uses none
// of its types, so this file only makes the namespace exist.
namespace CielaSpike
{
    internal static class Namespace
    {
    }
}
