using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// What ChatManager passes on to the lobby square: other avatars in the channel.
    /// </summary>
    public interface IChatManagerCallback
    {
        void onChatError(ChatCode code);
        void onChannelChanged();
        void onDisconnected();
        void onAvatarEntered(OtherUserInfo userInfo, int index);
        void onAvatarLeft(Participant p);
        void onCampfired(Participant p, int slot, bool big);
        void onAvatarMovedTo(AvatarId avatarId, Vector3 position);
        void onAvatarEvaded(AvatarId avatarId, int angle, bool backward);
        void onAvatarTransformSynced(AvatarId avatarId, Vector3 position, Quaternion rotation);
    }
}
