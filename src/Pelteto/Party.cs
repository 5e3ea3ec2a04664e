namespace Pelteto {
    /// <summary>
    /// 파티를 관리합니다.
    /// 파티의 slot 별 멤버 갯수는 2개로 고정하고 있지만 추후 파티 멤버 증가 될 수 있으므로
    /// 슬롯의 멤버수, 슬롯의 수를 유동적으로 설정하려면
    /// 멤버수나 슬롯 수가 다른 파티 객체를 만들도록 하는 것이 좋습니다.
    /// UI코드또한 파티수에 따라 레이아웃을 유동적으로 바뀌어야하지만 현실적으로 어려울 수 있습니다.
    /// 지금의 파티개념은 같은 동료의 id가 파티내에 존재 할 수 없는 조건이 전제 되어 있습니다.
    /// 두명 이상의 dataCode.supporter.kaiser객체가 포함 될 수 없다는 얘기입니다.
    /// </summary>
    public class Party {
        protected DataCode.Value[] _members;

        public Party() {
        }

        public virtual DataCode.Value[] getMemberCodes() {
            return _members;
        }

        /// <summary>
        /// Compares slot by slot up to this party's length. An otherParty with fewer slots throws.
        /// </summary>
        public bool equars(Party otherParty) {
            if (otherParty == null) return false;
            for (int slot = 0, slotSize = _members.Length; slot < slotSize; slot++) {
                if (_members[slot] != otherParty.getMemberCode(slot)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies otherParty's slot count into this party. A longer source throws, and a shorter
        /// one leaves the remaining slots unchanged.
        /// </summary>
        public void copyFrom(Party otherParty) {
            DataCode.Value[] otherMembers = otherParty.getMemberCodes();
            for (int slot = 0, slotSize = otherMembers.Length; slot < slotSize; slot++) {
                _members[slot] = otherMembers[slot];
            }
        }

        /// <summary>
        /// 모든 멤버 제거
        /// </summary>
        public void clearParty() {
            for (int slot = 0; slot < _members.Length; ++slot) {
                _members[slot] = DataCode.Value.Invalid;
            }
        }

        /// <summary>
        /// 파티 혹은 레이드 객체에 supporterCode를 넣습니다.
        /// 단, 같은 동료 코드가 파티에 포함 될 수 없으므로 봉인석 옵션이 다른 동료를 등록해도 이전 동료는 제거됩니다.
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="supporterCode"></param>
        public void setMember(int slot, DataCode.Value supporterCode) {
            // Runs before the assignment, so a same-group member moves here from another slot and
            // the new code replaces the old one rather than sitting beside it.
            removeMember(supporterCode);
            _members[slot] = supporterCode;
        }

        /// <summary>
        /// 파티 혹은 레이드 객체에서 동료를 제거합니다.
        /// </summary>
        /// <param name="supporterCode"></param>
        public void removeMember(DataCode.Value supporterCode) {
            for (int i = 0; i < _members.Length; ++i) {
                DataCode.Value memberCode = _members[i];
                if (false == DataCode.isValid(memberCode)) {
                    continue;
                }
                // Matches by NPC group rather than exact code, so any variant of the same
                // companion matches. Only the first match is cleared.
                if (isSameNpcGroup(memberCode, supporterCode)) {
                    _members[i] = DataCode.Value.Invalid;
                    break;
                }
            }
        }

        /// <summary>
        /// 해당 슬롯의 동료의 DataCode를 반환합니다.
        /// 해당 동료객체가 필요하다면 Account.supporters 리스트에서 코드값을 검색해서 가져와야합니다.
        /// </summary>
        /// <param name="slot"></param>
        /// <returns></returns>
        public DataCode.Value getMemberCode(int slot) {
            return _members[slot];
        }

        public Supporter getMember(int slot) {
            if (false == DataCode.isValid(_members[slot])) {
                return null;
            }
            Supporter supporter = Singleton<Account>.instance.getSupporter(_members[slot]);
            return supporter;
        }

        public Supporter[] getMembers() {
            Supporter[] members = new Supporter[_members.Length];
            for (int i = 0, size = _members.Length; i < size; i++) {
                if (false == DataCode.isValid(_members[i])) {
                    continue;
                }
                Supporter supporter = Singleton<Account>.instance.getSupporter(_members[i]);
                members[i] = supporter;
            }
            return members;
        }

        public bool isMember(DataCode.Value supporterCode) {
            for (int i = 0; i < _members.Length; ++i) {
                DataCode.Value memberCode = _members[i];
                if (false == DataCode.isValid(memberCode)) {
                    continue;
                }
                if (isSameNpcGroup(memberCode, supporterCode)) {
                    return true;
                }
            }
            return false;
        }

        public int indexOf(DataCode.Value supporterCode) {
            for (int i = 0; i < _members.Length; ++i) {
                DataCode.Value memberCode = _members[i];
                if (false == DataCode.isValid(memberCode)) {
                    continue;
                }
                if (isSameNpcGroup(memberCode, supporterCode)) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Unlike the group-based lookups, this matches only the exact previous code.
        /// </summary>
        public void evolveMember(DataCode.Value evolutionDataCode, DataCode.Value prevDataCode) {
            for (int i = 0, size = _members.Length; i < size; i++) {
                if (prevDataCode == _members[i]) {
                    _members[i] = evolutionDataCode;
                }
            }
        }

        /// <summary>
        /// Compares the group codes from NpcCode.getNpcGroupCode.
        /// </summary>
        private bool isSameNpcGroup(DataCode.Value memberCode, DataCode.Value supporterCode) {
            int memberGroupCode = NpcCode.getNpcGroupCode(memberCode);
            int supporterGroupCode = NpcCode.getNpcGroupCode(supporterCode);
            return (supporterGroupCode == memberGroupCode);
        }
    }

    public class NormalParty : Party {
        public NormalParty() {
            _members = new DataCode.Value[2];
            for (int i = 0; i < 2; ++i) {
                _members[i] = DataCode.Value.Invalid;
            }
        }
        /// <summary>
        /// A recreated array starts at default values, not Invalid.
        /// </summary>
        public override DataCode.Value[] getMemberCodes() {
            if (null == _members) {
                _members = new DataCode.Value[2];
            }
            return _members;
        }
    }

    public class RaidParty : Party {
        public RaidParty() {
            _members = new DataCode.Value[5];
            for (int i = 0; i < 5; ++i) {
                _members[i] = DataCode.Value.Invalid;
            }
        }
        public override DataCode.Value[] getMemberCodes() {
            if (null == _members) {
                _members = new DataCode.Value[5];
            }
            return _members;
        }
    }
}
