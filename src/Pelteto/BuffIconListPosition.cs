/*
 * Selects an entry of BuffIconListInLobby.positions; the declaration order is the array index.
 */
namespace Pelteto
{
    public enum BuffIconListPosition
    {
        Lobby,
        WorldMap,
        AlignLeft,
    }
}
