/*
 * Receives what a chat session reports: connection and channel changes, errors, joins and leaves,
 * chat, whispers, invitations with their dual counterparts, movement and transform syncs, and the
 * same kinds of events for the guild channel. Every member is a notification with no return value
 * except shouldAppear, the one question the session can ask of its implementer.
 */
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// What ChatSession reports from the chat server; ChatManager implements it.
    /// </summary>
    public interface IChatSessionCallback
    {
        void chatError(ChatCode code);
        void chatConnected();
        void chatDisconnected();
        void chatChannelChanged(bool isSucceeded);
        void chatSystemMessage(string msg);
        /// <summary>
        /// Two overloads: a list of participants or a single one.
        /// </summary>
        void chatJoined(List<Participant> ps);
        void chatJoined(Participant p);
        void chatLeft(AccountId accountId);
        void chatted(ChatMessageInfo message);
        void whispered(WhisperMessageInfo message);
        void whisperResponsed(WhisperResponseInfo message);
        void campfired(AccountId accountId, int slot, bool big);
        void invited(InvitationMessageInfo info);
        void inviteCancelled(InvitationMessageInfo info);
        void rejected(RejectMessageInfo info);
        void dualInvited(InvitationMessageInfo info);
        void dualInviteCancelled(InvitationMessageInfo info);
        void dualRejected(RejectMessageInfo info);
        void dualAccepted(AcceptMessageInfo info);
        void movedTo(AvatarId avatarId, Vector3 position);
        void evaded(AvatarId avatarId, int angle, bool backward);
        /// <summary>
        /// Lists of transforms arrive in one call rather than one per account.
        /// </summary>
        void transformSynced(List<AccountChatTransform> transforms);
        void guildJoined(GuildChannelInfo channelInfo);
        void guildLeft();
        void guildMemberJoined(Participant p);
        void guildMemberLeft(AccountId accountId);
        void guildChatted(ChatMessageInfo message);
        void guildMovedTo(AvatarId avatarId, Vector3 position);
        void guildTransformSynced(List<AccountChatTransform> transforms);
        void guildServerDown();
        bool shouldAppear();
    }
}
