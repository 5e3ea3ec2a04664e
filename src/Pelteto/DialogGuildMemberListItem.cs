/*
 * Renders one row of a guild list whose layout is fixed by the serialized show type: a member row
 * for normal, managing, delegation or join-request lists, or a history entry. setMemberInfo or
 * setHistory first calls initialize to blank the icon, time, attendance and buttons, then stores
 * the data and calls updateContent. updateContent fills the portrait and labels, enables the
 * buttons for the show type and writes the time or history text. Button handlers ask for
 * confirmation through the shared message box, then raise the matching event with the stored
 * member's data.
 */
using UnityEngine;
using System;
using Pelteto.Protocol;

namespace Pelteto {
    public class DialogGuildMemberListItem : MonoBehaviour {
        /// <summary>
        /// Each value is used as an index into the buttons array of the linked widgets, so that
        /// array must hold the show-info, deport, accept and refusal objects in this order.
        /// </summary>
        public enum ButtonType {
            ShowInfo = 0,
            Deport,
            Accept,
            Refusal,
        }

        public enum ShowType {
            None = 0,
            Normal,
            History,
            Managing,
            Delegation,
            Acception,
        }

        /// <summary>
        /// Every event starts with an empty handler, so raising it needs no null check even when
        /// nothing has subscribed.
        /// </summary>
        public event Action<AvatarId> eventShowUserInfo = delegate(AvatarId avatarId) { };
        public event Action<AccountId> eventDeport = delegate(AccountId accountId) { };
        public event Action<GuildMemberInfo> eventAccept = delegate(GuildMemberInfo memberInfo) { };
        public event Action<AccountId> eventRefusal = delegate(AccountId accountId) { };

        [SerializeField]
        private ShowType _showType;
        [SerializeField]
        private GUIGuildMemberItem guiLinker;

        private GuildMemberInfo _memberInfo;
        private AccountId _masterId;
        private AccountId _subMasterId;
        private GuildHistory _history;
        private bool _attendanced;
        /// <summary>
        /// Holds the manager sprite name read from the prefab on the first initialize, because
        /// initialize then blanks the sprite and the name would otherwise be lost.
        /// </summary>
        private string managerIconName = string.Empty;
        /// <summary>
        /// Marks that the managing-row width and position shifts in updateButtons have already run
        /// for this object.
        /// </summary>
        private bool _deportLayoutShifted;

        public GuildMemberInfo guildMemberInfo { get { return _memberInfo; } }
        /// <summary>
        /// True only when member info exists, both account ids are nonzero and they match; a zero
        /// id on either side counts as not the manager.
        /// </summary>
        private bool isManager { get { return null != _memberInfo && 0UL < (ulong)_masterId && 0UL < (ulong)_memberInfo.accountId ? _masterId == _memberInfo.accountId : false; } }
        private bool isSubManager {
            get {
                return true == Singleton<Account>.instance.guild.isValid && null != _memberInfo &&
                    0UL < (ulong)_subMasterId && 0UL < (ulong)_memberInfo.accountId ? _subMasterId == _memberInfo.accountId : false;
            }
        }

        /// <summary>
        /// initialize must run before the new data is stored, and updateContent reads the stored
        /// fields, so all four are assigned before it runs.
        /// </summary>
        public void setMemberInfo(GuildMemberInfo memberInfo, AccountId master, AccountId subMaster, bool attendanced) {
            initialize();
            _memberInfo = memberInfo;
            _masterId = master;
            _subMasterId = subMaster;
            _attendanced = attendanced;
            updateContent();
        }

        /// <summary>
        /// Only the history is replaced; member info and master ids keep whatever this row held
        /// before.
        /// </summary>
        public void setHistory(GuildHistory history) {
            initialize();
            _history = history;
            updateContent();
        }

        private void initialize() {
            if (null != guiLinker.managerIcon) {
                // If the prefab sprite name is itself empty, the capture repeats on every call and
                // the cached name stays empty.
                if (string.IsNullOrEmpty(managerIconName))
                    managerIconName = guiLinker.managerIcon.spriteName;
                guiLinker.managerIcon.spriteName = string.Empty;
            }

            if (null != guiLinker.historicTime)
                guiLinker.historicTime.text = string.Empty;

            if (null != guiLinker.attendance)
                guiLinker.attendance.SetActive(false);

            // Hides every button so that updateContent can enable only the ones the current show
            // type needs.
            updateButtons(false);
        }

        private void updateContent() {
            DataCode.Value dataCode = DataCode.Value.Invalid;
            string nickName = string.Empty;

            // History rows take the class code and nickname from the history record; every other
            // show type reads them from member info.
            if (_showType == ShowType.History) {
                dataCode = _history.playerCode;
                nickName = _history.nickname;
            }
            else {
                dataCode = _memberInfo.playerCode;
                nickName = _memberInfo.nickname;
            }

            PlayerTemplate playerTemplate = null;
            // An invalid code skips the table lookup and leaves the template null, which routes to
            // the guild hall manager placeholder below.
            if (dataCode != DataCode.Value.Invalid) {
                playerTemplate = BaseDataTable<PlayerTable, PlayerTemplate, DataCode.Value>.instance.getTemplate(dataCode);
            }

            if (null != playerTemplate) {
                guiLinker.portrait.mainTexture = ResourceManager.instance.loadCardIconTexture(playerTemplate.portraitName);
                guiLinker.jobName.text = L10n.getDataCodeName(playerTemplate.playerCode);
                guiLinker.accountName.text = nickName;

                if (null != guiLinker.levelAndAvatarName) {
                    guiLinker.levelAndAvatarName.text = string.Format("Lv{0} {1}", _memberInfo.level, _memberInfo.name);
                }

                if (null != guiLinker.managerIcon) {
                    string name = string.Empty;

                    // The master match is tested first, so an account equal to both ids gets the
                    // plain manager sprite, and a regular member gets an empty sprite name. With a
                    // cached name M, the sub-master gets M_Sub.
                    if (_masterId == _memberInfo.accountId)
                        name = managerIconName;
                    else if (_subMasterId == _memberInfo.accountId)
                        name = string.Format("{0}_Sub", managerIconName);

                    guiLinker.managerIcon.spriteName = name;
                }

                //  출석부 활성화
                if (null != guiLinker.attendance)
                    guiLinker.attendance.SetActive(_attendanced);
            }
            else {
                // Used when no player template is found, such as a history entry with an invalid
                // code; the level label, manager icon and attendance stay as initialize left them.
                guiLinker.portrait.mainTexture = ResourceManager.instance.loadCardIconTexture(PropertyTable.assetGuildhallManagerSpriteName);
                guiLinker.jobName.text = L10n.getText("txt_ui_guildhall_manager_job");
                guiLinker.accountName.text = L10n.getText("txt_ui_guildhall_manager_name");
            }

            // For History, Delegation and None rows no button is turned on here, so all stay
            // hidden from initialize.
            updateButtons(true);

            //  참가한 날짜 텍스트
            if (_showType == ShowType.Normal) {
                // Normal, managing and acception rows all show the member's update time in the
                // same fixed 24-hour format.
                guiLinker.historicTime.text = _memberInfo.updateTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            //  간략한 History 정보 보여주는 부분.
            else if (_showType == ShowType.History) {
                string desc = string.Empty;
                // History types not listed here leave desc empty, so the row shows only the time.
                switch(_history.historyType) {
                    //  에스클레트 가입
                    case GuildHistory.HistoryType.Join: {
                        desc = L10n.getText("txt_msg_guild_history_join");
                        break;
                    }
                    //  에스클레트 탈퇴
                    case GuildHistory.HistoryType.Leave: {
                        desc = L10n.getText("txt_msg_guild_history_leave");
                        break;
                    }
                    //  에스클레트 추방
                    case GuildHistory.HistoryType.Deport: {
                        desc = L10n.getText("txt_msg_guild_history_deport");
                        break;
                    }
                    //  길드 매니저 허용
                    case GuildHistory.HistoryType.AppointManager: {
                        desc = L10n.getText("txt_msg_guild_history_appoint_manager");
                        break;
                    }
                    //  부길드 매니저 허용
                    case GuildHistory.HistoryType.AppointSubManager: {
                        desc = L10n.getText("txt_msg_guild_history_appoint_submanager");
                        break;
                    }
                    //  부길드 매니저 해제
                    case GuildHistory.HistoryType.ReleaseSubManager: {
                        desc = L10n.getText("txt_msg_guild_history_release_submanager");
                        break;
                    }
                    //  길드 공지사항 변경
                    case GuildHistory.HistoryType.ChangeNotice: {
                        desc = L10n.getText("txt_msg_guild_history_change_notice");
                        break;
                    }
                    //  길드 소개
                    case GuildHistory.HistoryType.ChangeIntroduction: {
                        desc = L10n.getText("txt_msg_guild_history_change_introduction");
                        break;
                    }
                    //  길드 문장
                    case GuildHistory.HistoryType.ChangeEmblem: {
                        desc = L10n.getText("txt_msg_guild_history_change_emblem");
                        break;
                    }
                    //  길드 홀 레벨 업
                    case GuildHistory.HistoryType.upgradeGuildHallComplete: {
                        // Level-up entries pass the localized facility key and the level stored in
                        // the history value.
                        desc = getLevelHistoryComment("txt_ui_guild_hall", _history.value);
                        break;
                    }
                    //  캠프 파이어 레벨업
                    case GuildHistory.HistoryType.upgradeCampfireComplete: {
                        desc = getLevelHistoryComment("txt_ui_guild_brazier", _history.value);
                        break;
                    }
                    //  화톳불 레벨업
                    case GuildHistory.HistoryType.upgradeFirewoodComplete: {
                        desc = getLevelHistoryComment("txt_ui_guild_wood_pile", _history.value);
                        break;
                    }
                    //  오브 레벨업
                    case GuildHistory.HistoryType.upgradeOrbComplete: {
                        desc = getLevelHistoryComment("txt_ui_guild_orb", _history.value);
                        break;
                    }
                    //  깃발 레벨업
                    case GuildHistory.HistoryType.upgradeFlagComplete: {
                        desc = getLevelHistoryComment("txt_ui_guild_flag", _history.value);
                        break;
                    }
                    //  무기대 레벨업
                    case GuildHistory.HistoryType.upgradeWeaponHolderComplete: {
                        desc = getLevelHistoryComment("txt_ui_guild_weapon_dock", _history.value);
                        break;
                    }
                    //  상점 레벨업
                    case GuildHistory.HistoryType.upgradeShopComplete: {
                        desc = getLevelHistoryComment("txt_ui_guild_shop", _history.value);
                        break;
                    }
                }

                // History rows show the record's registration time rather than a member update
                // time.
                guiLinker.historicTime.text = _history.regtime.ToString("yyyy-MM-dd HH:mm:ss");
                guiLinker.historicDesc.text = desc;
            }
            else if (_showType == ShowType.Managing) {
                guiLinker.historicTime.text = _memberInfo.updateTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            else if (_showType == ShowType.Delegation) {
            }
            else if (_showType == ShowType.Acception) {
                guiLinker.historicTime.text = _memberInfo.updateTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        /// <summary>
        /// Formats a localized template with the localized facility name as argument 0 and the
        /// level as argument 1; for level 3, the second placeholder becomes 3.
        /// </summary>
        private string getLevelHistoryComment(string type, int level) {
            return string.Format(L10n.getText("txt_msg_guild_history_level_change_2"), L10n.getText(type), level);
        }

        private void updateButtons(bool activation) {
            if (activation == true) {
                // Normal rows get only the info button; managing rows add deport for anyone but
                // the guild master; acception rows get accept, refusal and info.
                if (_showType == ShowType.Normal) {
                    setButtonActivation(ButtonType.ShowInfo, true);
                }
                else if (_showType == ShowType.Managing) {
                    setButtonActivation(ButtonType.ShowInfo, true);
                    // isManager is false when member info or either id is missing, so such a row
                    // still gets the deport button.
                    bool isActivation = false == isManager;
                    if (isActivation) {
                        setButtonActivation(ButtonType.Deport, true);
                        // Returning here skips only the layout shifts below, since the deport
                        // button is already enabled.
                        if (_deportLayoutShifted) return;
                        _deportLayoutShifted = true;
                        if (null != guiLinker.deportBaseWidget) {
                            // These width and position changes are added to the current values,
                            // not set, so they are applied only once per row object.
                            guiLinker.deportBaseWidget.width += (58);
                        }
                        // Moves the time log 67.7 units left and narrows it by 68, and moves
                        // attendance 68 left; each step is skipped when its reference is
                        // unassigned.
                        if (null != guiLinker.timeLogTransform) {                            
                            Vector3 pos = guiLinker.timeLogTransform.localPosition;
                            pos.x -= (67.7f);
                            guiLinker.timeLogTransform.localPosition = pos;
                        }
                        if (null != guiLinker.timeLogBaseWidget) {
                            guiLinker.timeLogBaseWidget.width -= (68);
                        }
                        if (null != guiLinker.attendanceTransform) {
                            Vector3 pos = guiLinker.attendanceTransform.localPosition;
                            pos.x -= (68);
                            guiLinker.attendanceTransform.localPosition = pos;
                        }
                    }
                }
                else if (_showType == ShowType.Acception) {
                    setButtonActivation(ButtonType.Accept, true);
                    setButtonActivation(ButtonType.Refusal, true);
                    setButtonActivation(ButtonType.ShowInfo, true);
                }
            } else {
                // Loops over the array length rather than the enum values, so every slot
                // configured in the prefab is hidden.
                for (int i = 0; i < guiLinker.buttons.Length; ++i) {
                    setButtonActivation((ButtonType)i, false);
                }
            }
        }

        private void setButtonActivation(ButtonType type, bool activation) {
            // Unassigned slots are skipped, so a prefab can leave out buttons its show type never
            // uses.
            if (null == guiLinker.buttons[(int)type]) return;
            guiLinker.buttons[(int)type].SetActive(activation);
        }

        public void gevShowInfo()
        {
            // A row that never received member info ignores the click.
            if (null == _memberInfo) return;
            eventShowUserInfo.Invoke(_memberInfo.avatarId);
        }

        public void gevDeport() {
            if (null == _memberInfo) return;

            // The callback reads _memberInfo when the answer arrives, so the id raised is the one
            // stored at that moment; any answer other than Yes does nothing.
            MonoSingleton<CommonMessageBox>.instance.showYesNo(string.Format(L10n.getText("txt_msg_guild_warning_deport_member"), _memberInfo.nickname),
                L10n.getText("txt_ui_guild_deport_memger"), string.Empty, (MessageBoxAction clickType) => {
                    if(clickType == MessageBoxAction.Yes) {
                        eventDeport(_memberInfo.accountId);
                    }
                }
            );
        }

        public void gevAccept() {
            if (null == _memberInfo) return;

            // Passes the whole member info to subscribers, unlike refusal and deport, which pass
            // only the account id.
            MonoSingleton<CommonMessageBox>.instance.showYesNo(
                string.Format(L10n.getText("txt_msg_guild_allow_join"), _memberInfo.nickname),
                L10n.getText("txt_ui_accept"), string.Empty, (MessageBoxAction clickedType) => {
                    if (MessageBoxAction.Yes == clickedType)
                        eventAccept(_memberInfo);
                }
            );
        }

        public void gevRefusal() {
            if (null == _memberInfo) return;

            // Refusal follows the same pattern as deport: a confirmation dialog, then the account
            // id is raised only on Yes.
            MonoSingleton<CommonMessageBox>.instance.showYesNo(
                string.Format(L10n.getText("txt_msg_guild_refuse_join"), _memberInfo.nickname),
                L10n.getText("txt_ui_reject"), string.Empty, (MessageBoxAction clickedType) => {
                    if (MessageBoxAction.Yes == clickedType)
                        eventRefusal(_memberInfo.accountId);
                }
            );
        }
        /// <summary>
        /// Widget references for the row, assigned in the inspector; initialize and updateContent
        /// null-check the optional ones before use.
        /// </summary>
        [Serializable]
        public struct GUIGuildMemberItem {
            public UITexture portrait;
            public UILabel jobName;
            public UILabel accountName;
            public UILabel levelAndAvatarName;
            public UISprite managerIcon;
            public UILabel historicDesc;
            public GameObject[] buttons;
            public UILabel historicTime;
            public GameObject attendance;
            public Transform attendanceTransform;
            public UIWidget deportBaseWidget;
            public Transform timeLogTransform;
            public UIWidget timeLogBaseWidget;
        }
    }
}
