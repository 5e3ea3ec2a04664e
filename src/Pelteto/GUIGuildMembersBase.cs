/*
 * Rebuilds the member list each time updateContents is called: the grid is emptied, one
 * DialogGuildMemberListItem is added per member with its attendance, and each row's four events
 * are hooked to private relay methods. The relays forward to the public eventRelay actions, so the
 * owner can swap those actions at any time without touching the rows. Nothing is drawn until the
 * owner calls updateContents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// The guild member list: one row per member, with the member count against the cap. The
    /// rows' button events are relayed to whoever set the eventRelay actions.
    /// </summary>
    public class GUIGuildMembersBase : MonoBehaviour
    {
        public enum ShowType
        {
            Normal = 0,
            Manager,
        }

        [SerializeField] private GridController gridCtrlr;
        [SerializeField] private UIScrollView scrollView;
        [SerializeField] private UILabel memberCount;

        public Action<AvatarId> eventRelayShowInfo;
        public Action<AccountId> eventRelayDeport;
        public Action<GuildMemberInfo> eventRelayAccept;
        public Action<AccountId> eventRelayRefusal;

        public ShowType showType { get; private set; }

        /// <summary>
        /// members must not be null, while attendanceList may be, which marks everyone as not
        /// attended. The count label puts the member count against the cap, e.g. 12 members with a
        /// cap of 30 gives "12/30"; it is not clamped if the list exceeds the cap.
        /// </summary>
        public void updateContents(ShowType type, List<GuildMemberInfo> members, List<GuildAttendanceInfo> attendanceList,
            AccountId master, AccountId subMaster, int maxUserCount)
        {
            showType = type;
            gridCtrlr.removeAllItem();

            for (int i = 0; i < members.Count; ++i)
            {
                GuildMemberInfo member = members[i];
                DialogGuildMemberListItem item = gridCtrlr.addItem(false).GetComponent<DialogGuildMemberListItem>();
                item.setMemberInfo(member, master, subMaster, hasAttended(attendanceList, member.accountId));
                item.eventShowUserInfo += relayShowInfo;
                item.eventDeport += relayDeport;
                item.eventAccept += relayAccept;
                item.eventRefusal += relayRefusal;
            }

            // The grid is laid out and the scroll view reset only after all rows exist, so the
            // list opens at its top with every row placed.
            gridCtrlr.reposition();
            scrollView.ResetPosition();
            memberCount.text = string.Format("{0}/{1}", members.Count, maxUserCount);
        }

        /// <summary>
        /// A member has attended when the guild reward was received on the current server day.
        /// </summary>
        static bool hasAttended(List<GuildAttendanceInfo> attendanceList, AccountId accountId)
        {
            // Only the first entry for the account decides; a record from an earlier server day
            // gives false, as does an account with no entry.
            if (attendanceList == null)
            {
                return false;
            }
            for (int i = 0; i < attendanceList.Count; ++i)
            {
                if (attendanceList[i].accountId == accountId)
                {
                    return attendanceList[i].rewardRecvDate.Date == TimeManager.serverTime.Date;
                }
            }
            return false;
        }

        void relayShowInfo(AvatarId avatarId)
        {
            // The relays do nothing while no action is set.
            if (eventRelayShowInfo != null) eventRelayShowInfo(avatarId);
        }

        void relayDeport(AccountId accountId)
        {
            if (eventRelayDeport != null) eventRelayDeport(accountId);
        }

        void relayAccept(GuildMemberInfo memberInfo)
        {
            if (eventRelayAccept != null) eventRelayAccept(memberInfo);
        }

        void relayRefusal(AccountId accountId)
        {
            if (eventRelayRefusal != null) eventRelayRefusal(accountId);
        }
    }
}
