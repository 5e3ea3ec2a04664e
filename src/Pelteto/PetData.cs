/*
 * Wraps one pet sent by the server as PetInfo, loading its pet and movement templates and exposing
 * grade, lock, skill and activity-point state. The constructor runs initialize, which fills the
 * scalar fields and clears the five passive slots; the setPassiveSkills overloads fill those slots
 * afterwards. Activity points recharge by whole time terms in updateActivePoint, and the other
 * point methods spend or refill them. toPetInfo and getPetPassiveSkills turn the state back into
 * protocol objects, and isEquip compares the pet's id with the account's main and sub pets.
 */
using Pelteto.Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto {

    public class PetData {

        #region 프로퍼티
        public PetId petId { get; private set; }
        public bool isNew { get; set; }
        public byte grade { get; private set; }
        public byte lockState { get; private set; }
        public DataCode.Value activeSkill { get; private set; }
        public byte skillLevel { get; private set; }
        public DataCode.Value[] passiveSkill { get { return _passiveSkill; } }
        public ushort activePoint { get; private set; }
        public DateTime lastApUpdateTIme;
        public sbyte slot;

        /// <summary>
        /// Only a lockState of 1 counts as locked; any other value reads as unlocked.
        /// </summary>
        public bool isLock { get { return 1 == lockState; } }
        public ushort maxActivePoint { get { return _petTemplate.maxActivePoint; } }

        /// <summary>
        /// 애견 그룹 코드 !변경 될 수 없는 코드
        /// </summary>
        public DataCode.Value petGroupCode {
            // Derived from the template's data code, so it follows the template that
            // updateEvolvedPetData swaps in.
            get { return (DataCode.Value)PetCode.getPetGroupCode(getDataCode()); }
        }

        /// <summary>
        /// 파티에 포함되어 있는 펫인가?
        /// </summary>
        public bool isEquip { get { return isEquipPet(); } }
        
        /// <summary>
        /// 애견 종류를 판단 할 수 있는 정보가 들어 있다.
        /// </summary>
        public PetTemplate petTemplate {
            get {
                if (null == _petTemplate)
                    return null;
                return _petTemplate;
            }
        }

        /// <summary>
        /// 맵상에서의 에니메이션 혹은 이동 속도등이 들어 있는 정보
        /// </summary>
        public PetMovementTemplate petMovementTemplate {
            get {
                if (null == _petMovementTemplate)
                    return null;
                return _petMovementTemplate;
            }
        }

        #endregion

        #region 변수
        private PetTemplate _petTemplate;
        private PetMovementTemplate _petMovementTemplate;

        /// <summary>
        /// Holds five passive slots, where protocol slot n (1 to 5) is stored at index n - 1.
        /// </summary>
        private DataCode.Value[] _passiveSkill = new DataCode.Value[5];
        #endregion 

        /// <summary>
        /// Returns Invalid when the template lookup produced no template.
        /// </summary>
        public DataCode.Value getDataCode() {
            if (null != _petTemplate) {
                return _petTemplate.petCode;
            }
            return DataCode.Value.Invalid;
        }

        /// <summary>
        /// 애견 npc코드
        /// </summary>
        public DataCode.Value getNpcCode() {
            if (null != _petTemplate) {
                return _petTemplate.npcCode;
            }
            return DataCode.Value.Invalid;
        }

        public void setLockState(byte state) {
            lockState = state;
        }

        #region Testing
        /// <summary>
        /// Fills a pet with generated values instead of server data; the grade comes from the
        /// current template's data code.
        /// </summary>
        public void initializeTestData(int index) {
            petId = (PetId)((ulong)index);
            grade = (byte)PetCode.getGradeIndex(getDataCode());
            // Random.Range with int bounds excludes the maximum, so lockState is 0 or 1 and
            // skillLevel is 1 to 9.
            lockState = (byte)UnityEngine.Random.Range(0, 2);
            skillLevel = (byte)UnityEngine.Random.Range(1, 10);
        }
        #endregion

        #region 초기화
        public PetData(PetInfo petInfo) {
            initialize(petInfo);
        }

        private void initialize(PetInfo petInfo) {
            // The pet template is keyed by the pet's data code, while the movement template is
            // keyed by its group code.
            _petTemplate = BaseDataTable<PetTable, PetTemplate, DataCode.Value>.instance.getTemplate(petInfo.petDataCode);
            DataCode.Value petGroupCode = (DataCode.Value)petInfo.petGroupCode;
            _petMovementTemplate = BaseDataTable<PetMovementTable, PetMovementTemplate, DataCode.Value>.instance.getTemplate(petGroupCode);

            petId = (PetId)petInfo.petId;
            grade = petInfo.grade;
            activePoint = petInfo.activePoint;
            lockState = petInfo.lockState;
            skillLevel = petInfo.skillLevel;
            activeSkill = petInfo.activeSkill;
            lastApUpdateTIme = petInfo.lastUseAPTime;

            // An active skill of 0 means the server sent none. The code is then built from the
            // template's active skill group and the sent skill level; group G at level 3 becomes
            // SkillCode.make(G, 3).
            if (0 == activeSkill) {
                activeSkill = (DataCode.Value)SkillCode.make(
                    (DataCode.Value)_petTemplate.activeSkillGroup, petInfo.skillLevel);
            }

            // Every passive slot starts empty here and is filled only by the setPassiveSkills or
            // setPassiveSkill calls.
            for (int i = 0; i < _passiveSkill.Length; i++) {
                _passiveSkill[i] = DataCode.Value.Invalid;
            }

            slot = petInfo.slot;
        }

        public void resetPassiveSkills() {
            for (int i = 0, size = _passiveSkill.Length; i < size; i++) {
                _passiveSkill[i] = DataCode.Value.Invalid;
            }
        }

        /// <summary>
        /// Slots that are not set in the input keep their current values, so call
        /// resetPassiveSkills first for a full replace.
        /// </summary>
        public void setPassiveSkills(List<PetPassiveSkill> skills) {
            if (null == skills) {
                return;
            }
            for (int i = 0, size = skills.Count; i < size; i++) {
                PetPassiveSkill petPassiveSkill = skills[i];
                // Entries outside slots 1 to 5 are ignored.
                if (petPassiveSkill.slot < 1 || petPassiveSkill.slot > 5) {
                    continue;
                }
                // Skips entries that belong to other pets, so a list covering several pets can be
                // passed to each one.
                if (petPassiveSkill.petId != petId) {
                    continue;
                }
                _passiveSkill[petPassiveSkill.slot - 1] = petPassiveSkill.skillCode;
            }
        }

        /// <summary>
        /// Copies by index, so skills[0] goes to slot 1; slots beyond the input's length keep their
        /// values.
        /// </summary>
        public void setPassiveSkills(DataCode.Value[] skills) {
            if (null == skills) {
                return;
            }
            for (int i = 0, size = skills.Length; i < size; i++) {
                _passiveSkill[i] = skills[i];
            }
        }

        /// <summary>
        /// Unlike the list overload, this does not compare the skill's petId with this pet.
        /// </summary>
        public void setPassiveSkill(PetPassiveSkill skill) {
            if (skill.slot < 1 || skill.slot > 5) {
                return;
            }
            //  pet passive skill 번호에 패시브 스킬을 넣어주었다.
            _passiveSkill[skill.slot - 1] = skill.skillCode;
        }

        public void setActivePointInfo(PetInfo info) {
            activePoint = info.activePoint;
            lastApUpdateTIme = info.lastUseAPTime;
        }

        #endregion

        /// <summary>
        /// No cap is applied here, unlike updateActivePoint and chargeActivePoint.
        /// </summary>
        public void addActivePoint(ushort amount) {
            activePoint += amount;
        }

        public void updateActivePoint() {
            // A full pool is left untouched, including its timestamp.
            if (activePoint >= _petTemplate.maxActivePoint)
                return;

            // The stored timestamp is converted to server local time before being subtracted from
            // the server clock.
            DateTime serverLocalTime = TimeManager.toServerLocalTime(lastApUpdateTIme);
            TimeSpan span = TimeManager.serverTime - serverLocalTime;

            // Points are added only for whole elapsed terms. If the term were 300 s and 1000 s had
            // passed, 3 points are added and the timestamp moves forward 900 s.
            if (PropertyTable.petActivePointChargeTerm <= span.TotalSeconds) {
                activePoint += (ushort)(span.TotalSeconds / (double)PropertyTable.petActivePointChargeTerm);
                // The clock advances by whole terms only, so the leftover part of a term carries
                // over; in the example, 100 s is kept.
                lastApUpdateTIme = lastApUpdateTIme.AddSeconds(Math.Floor(span.TotalSeconds / (double)PropertyTable.petActivePointChargeTerm) * (double)PropertyTable.petActivePointChargeTerm);

                // Clamps to the template maximum after a long gap has added more points than the
                // pool holds.
                if (activePoint >= _petTemplate.maxActivePoint)
                    activePoint = _petTemplate.maxActivePoint;
            }
        }

        public void useActivePoint(ushort amount) {
            // The subtraction is done in int, so 3 - 5 gives -2 and the pool is set to 0 instead
            // of wrapping.
            if(activePoint - amount >= 0) {
                activePoint -= amount;
            } else {
                activePoint = 0;
            }
        }

        public void chargeActivePoint() {
            activePoint = maxActivePoint;
        }

        /// <summary>
        /// Raises the grade by one, rebuilds the pet data code from the group code and new grade,
        /// and reloads both templates. It also marks the pet as new.
        /// </summary>
        public void updateEvolvedPetData(DataCode.Value newPassiveSkill) {
            isNew = true;
            grade++;
            DataCode.Value newPetDataCode = PetCode.getDataCode((uint)this.petGroupCode, grade);
            _petTemplate = BaseDataTable<PetTable, PetTemplate, DataCode.Value>.instance.getTemplate(newPetDataCode);
            _petMovementTemplate = BaseDataTable<PetMovementTable, PetMovementTemplate, DataCode.Value>.instance.getTemplate(this.petGroupCode);
            // The new passive goes into the first empty slot; when all five are filled it is not
            // stored.
            for (int i = 0, size = _passiveSkill.Length; i < size; i++) {
                if (DataCode.isValid(_passiveSkill[i])) {
                    continue;
                }

                _passiveSkill[i] = newPassiveSkill;
                break;
            }
        }

        /// <summary>
        /// The skill code is rebuilt from the template's active skill group and the new level.
        /// </summary>
        public void activeSkillLevelUp(int addLevel = 1) {
            skillLevel += (byte)addLevel;
            activeSkill = (DataCode.Value)SkillCode.make((DataCode.Value)_petTemplate.activeSkillGroup, skillLevel);
        }

        /// <summary>
        /// Raises the pool to the new template's maximum and never lowers a pool that is already at
        /// or above it.
        /// </summary>
        public void updateEvolvedActivePoint() {
            if (_petTemplate.maxActivePoint <= activePoint) {
                return;
            }
            activePoint = _petTemplate.maxActivePoint;
        }

        public PetInfo toPetInfo() {
            // The pet code is the template's pet group, and partyNo is always -1 here. Passive
            // skills are not part of PetInfo; getPetPassiveSkills supplies them.
            PetInfo petInfo = new PetInfo() {
                petId = (ulong)this.petId,
                    petCode = (uint)_petTemplate.petGroup,
                    grade = this.grade,
                    lockState = this.lockState,
                    partyNo = -1,
                    slot = this.slot,
                    activeSkill = this.activeSkill,
                    skillLevel = this.skillLevel,
                    activePoint = this.activePoint,
                    lastUseAPTime = this.lastApUpdateTIme
            };
            return petInfo;
        }

        /// <summary>
        /// Only valid slots are returned, each tagged with this pet's id and its 1-based slot
        /// number.
        /// </summary>
        public List<PetPassiveSkill> getPetPassiveSkills() {
            List<PetPassiveSkill> skillList = new List<PetPassiveSkill>();
            for (int i = 0, size = _passiveSkill.Length; i < size; i++) {
                DataCode.Value dataCode = _passiveSkill[i];
                if (DataCode.isValid(dataCode)) {
                    PetPassiveSkill skill = new PetPassiveSkill();
                    skill.petId = this.petId;
                    skill.slot = (byte)(i + 1);
                    skill.skillCode = dataCode;
                    skillList.Add(skill);
                }
            }
            return skillList;
        }

        /// <summary>
        /// Equipped means the pet's id matches the account's main pet or sub pet.
        /// </summary>
        private bool isEquipPet() {
            Account myAccount = Singleton<Account>.instance;
            if (null != myAccount.mainPet && myAccount.mainPet.petId == petId) {
                return true;
            }
            if (null != myAccount.subPet && myAccount.subPet.petId == petId) {
                return true;
            }
            return false;
        }
    }
}
