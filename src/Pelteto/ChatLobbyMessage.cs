using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A chat line shown on the lobby; the lobby hands it to the chat dialog manager.
    /// </summary>
    public class ChatLobbyMessage : MonoBehaviour
    {
    }
}
