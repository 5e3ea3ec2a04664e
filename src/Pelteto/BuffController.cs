/*
 * Keeps the buffs on one entity: active buffs keyed by group code, at most one per group, and
 * passive buffs in a list that can hold several entries of one group. Each public apply method
 * runs its own eligibility check and then calls applyBuff, which filters by caster state,
 * hostility and element, creates or merges the buff in addBuff, starts it, can ask the character
 * network to sync it, and passes an act of type Buff to MainThreadManager.Run. Buffs leave through
 * stop followed by removeBuff, which reports active removals to the owner, while reset clears both
 * collections at once. Loops that stop or act on buffs first copy them into a separate list,
 * because those calls can lead back into this controller.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pelteto
{
    /// <summary>
    /// 버프를 컨트롤하는 클래스
    /// <para>특정 엔티티가 버프를 추가했을 때 
    /// 추가된 버프효과의 적용과 해지하는 부분을 처리함</para>
    /// </summary>
    public class BuffController : IBuffCallback
    {
        /// <summary>
        /// The entity whose buffs these are; every Buff built by newBuff gets it as its target, and
        /// it receives buffAdded, buffOverapped and buffRemoved notices.
        /// </summary>
        BaseEntity _owner;

        // buff callback 을 호출하게 될 수 있어서 iterate 하는 도중 collection 에 영향을 끼쳐서는 안됨
        Dictionary<int, Buff> _activeBuffMap = new Dictionary<int, Buff>(10);
        // buff callback 을 호출하게 될 수 있어서 iterate 하는 도중 collection 에 영향을 끼쳐서는 안됨
        List<Buff> _passiveBuffs = new List<Buff>(10);

        // 이하 임시 보관용 buff(Act 과 Reset 내에서 collection 변경을 방지하기 위해서)
        List<Buff> _actBuffs;
        List<Buff> _resetBuffs;

        public BuffController(BaseEntity owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Returns a struct enumerator over the live dictionary, so the dictionary must not be
        /// changed while a caller walks it; a change after MoveNext makes the next MoveNext throw.
        /// </summary>
        public Dictionary<int, Buff>.Enumerator activeBuffs
        {
            get { return _activeBuffMap.GetEnumerator(); }
        }

        /// <summary>
        /// Same as activeBuffs: an enumerator over the live list, so adding or removing during the
        /// walk makes it throw.
        /// </summary>
        public List<Buff>.Enumerator passiveBuffs
        {
            get { return _passiveBuffs.GetEnumerator(); }
        }

        // castee 에게 하나 이상의 버프를 적용함
        // p.s. 액티브 버프는 다른 캐릭터에게 적용될 수 있음
        // p.s.2 시전자 버프는 owner 에게, 시전대상 버프는 castee 에게 적용됨.
        // p.s.3 주의! _owner == caster 과는 의미가 다름
        public void applyActiveSkillBuffTo(BaseEntity castee, SkillTemplate skillTemplate,
                                           SkillStepTemplate skillStepTemplate, int scrollCount = 0)
        {
            // canApplyBuff(true) requires the owner to be a living character that shouldControl,
            // so only the controlling side applies active skill buffs.
            bool isActive = true;
            if (!canApplyBuff(isActive))
            {
                return;
            }

            ScrollSkillEffect scrollEffect = null;
            // The same ScrollSkillEffect object goes to both the caster buffs and the castee
            // buffs; skills that need no scroll pass null, and applyBuff then skips
            // setScrollSkillEffect.
            if (skillTemplate.isSkillNeedScroll())
            {
                scrollEffect = new ScrollSkillEffect();
                scrollEffect.effectType = skillTemplate.scrollSkillEffectType;
                scrollEffect.usedScrollCount = scrollCount;   
                scrollEffect.scrollEffectRate = skillTemplate.scrollSkillEffectRate;
            }

            int skillLevel = skillTemplate.skillLevel;

            // 시전자가 얻는 버프는 이 시점에서 적용
            applyBuffs(_owner, skillStepTemplate.casterBuffs, skillLevel, scrollEffect, isActive);

            // 시전대상이 얻는 버프는 at castee
            if (castee.cachedSkill != null)
            {
                // Castee buffs are added in the castee's own controller but with this owner as
                // caster, so that controller's hostility and element checks run against the
                // castee. A castee without cachedSkill gets nothing. isActive is passed into the
                // shouldSynchonize slot, so these buffs are sent to the network.
                castee.cachedSkill.buffController.applyBuffs(_owner, skillStepTemplate.casteeBuffs,
                                                             skillLevel, scrollEffect, isActive);
            }
        }

        public void applyPassiveSkillBuffFrom(BaseEntity caster, PassiveSkillTemplate skillTemplate, bool shouldSynchronize = false)
        {
            bool isActive = false;
            // The passive path does not require shouldControl; any living character owner gets its
            // passive buffs on every client.
            if (!canApplyBuff(isActive))
            {
                return;
            }

            BuffTemplate buffTemplate = skillTemplate.buffTemplate;
            if (buffTemplate == null)
            {
                return;
            }

            // 원정에서는 패시브스킬 버프가 효력을 발휘하지 않으므로 무시한다
            if (buffTemplate.isExpedition)
            {
                return;
            }

            // Passive skill buffs always use the neutral element, so canApplyBuffFrom's element
            // rule never rejects them.
            applyBuff(caster, buffTemplate, ElementType.neutral, skillTemplate.skillLevel, null, 
                shouldSynchronize);
        }

        public void applyCostumeBuffFrom(BaseEntity caster, CostumeTemplate costumeTemplate)
        {
            bool isActive = false;
            if (!canApplyBuff(isActive))
            {
                return;
            }

            // Repeats canApplyBuff's character test; the costume buffs below are applied with the
            // owner as their own caster at level 1 and are not synced.
            if (!_owner.isCharacter)
            {
                return;
            }

            int skillLevel = 1;
            applyBuffs(_owner, costumeTemplate.optionBuffs, skillLevel, null, false);
        }

        public void applyEquipOptionBuffFrom(BaseEntity caster, EquipOptionTemplate equipOptionTemplate)
        {
            bool isActive = false;
            if (!canApplyBuff(isActive))
            {
                return;
            }

            if (!_owner.isCharacter)
            {
                return;
            }

            int skillLevel = 1;
            // Equip option buffs come from a single template; a null buff is dropped by
            // applyBuff's null check.
            applyBuff(_owner, equipOptionTemplate.buff, ElementType.neutral, skillLevel,
                      null, false);
        }

        public void applyPrefixBuffFrom(BaseEntity caster, PrefixTemplate prefixTemplate, byte blessedType)
        {
            bool isActive = false;
            if (!canApplyBuff(isActive))
            {
                return;
            }

            if (!_owner.isCharacter)
            {
                return;
            }

            // Any nonzero blessedType picks exBuffs and zero picks buffs; for example, blessedType
            // 2 applies exBuffs.
            if (blessedType != 0)
            {
                applyBuffs(_owner, prefixTemplate.exBuffs, 1, null, false);
            }
            else
            {
                applyBuffs(_owner, prefixTemplate.buffs, 1, null, false);
            }
        }

        public void applyConsumableItemBuffFrom(BaseEntity caster, ConsumableItemTemplate itemTemplate)
        {
            // Consumables go through the active check, so only the controlling client applies
            // them, and they sync because isActive is also passed as the sync flag.
            bool isActive = true;
            if (!canApplyBuff(isActive))
            {
                return;
            }

            int skillLevel = 1;
            // Unlike the costume, equip and prefix paths, the caster here is the entity passed in,
            // so hostility is judged between it and the owner.
            applyBuffs(caster, itemTemplate.buffs, skillLevel, null, isActive);
        }

        public void applyExtraBuffs(List<BuffTemplate> buffs)
        {
            // 엔드리스/챌린지 보상의 버프는 active 없이 일괄적으로 들어옴
            for (int i = 0, count = buffs.Count; i < count; ++i)
            {
                BuffTemplate buff = buffs[i];
                applyExtraBuff(buff);
            }
        }

        // P.S. active/passive 구분없이 일단 적용(Buff.start())함 - boss Device skill 이 active 버프인데
        // 커맨드필드에 전체 버프 걸리고 이에 대해서 deactive action 이 spawn 될 때
        // deactivate 되어야하는데 이럴 방법이 없음
        public void applyExtraBuff(BuffTemplate buffTemplate)
        {
            // The owner casts onto itself at level 1 with no scroll effect, and with the default
            // false sync flag nothing is sent to the network.
            applyBuff(_owner, buffTemplate, ElementType.neutral, 1, null);
        }

        // owner 를 caster 로 하여 target 에게 버프 적용
        public void applyBuffTo(BaseEntity caster, BaseEntity target, 
                                BuffTemplate buffTemplate, ElementType elementType, int skillLevel)
        {
            // Throws if the target has no cachedSkill. The element check runs in the target's
            // controller, so a non-neutral elementType must fit the target, and the sync flag is
            // true.
            target.cachedSkill.buffController.applyBuff(_owner, buffTemplate, elementType, skillLevel, null,
                                                        true);
        }

        public void unapplyBuffsFrom(BaseEntity entity)
        {
            // Buffs are copied first because stop and removeBuff change _passiveBuffs and
            // _activeBuffMap, which would break the enumerators below.
            List<Buff> buffs = new List<Buff>(_passiveBuffs.Count + _activeBuffMap.Count);

            //해당 entity 가 제공한 버프들만 해지하기 위해 특정 caster 의 버프만 검색해서 list 에 추가한다.
            List<Buff>.Enumerator epassive = _passiveBuffs.GetEnumerator();
            while (epassive.MoveNext())
            {
                Buff buff = epassive.Current;
                // Matching is by reference to the caster entity; buffs applied by the owner to
                // itself match only when the owner is passed.
                if (buff.caster == entity)
                {
                    buffs.Add(buff);
                }
            }
            Dictionary<int, Buff>.Enumerator eactive = _activeBuffMap.GetEnumerator();
            while (eactive.MoveNext())
            {
                Buff buff = eactive.Current.Value;
                if (buff.caster == entity)
                {
                    buffs.Add(buff);
                }
            }

            for (int i = 0, count = buffs.Count; i < count; ++i)
            {
                Buff buff = buffs[i];

                // buff 이 종료되는 시점에 controller 의 stop 이 호출되어서 여기서 remove 시키지 
                // 않게 owner 의 BuffStoped 전달과는 타이밍상 다름.
                buff.stop(true); // stop 과 remove 한번에 호출해줘야되서 유틸 method 호출
                // removeBuff drops active entries by group code and notifies the owner; passive
                // entries are removed as the exact instance.
                removeBuff(buff);
            }
        }

        public void unapplyBuff(BuffTemplate buffTemplate)
        {
            // Only the active map is searched, keyed by the template's group code, so whichever
            // active buff holds that group is stopped, whether or not it was built from this
            // template.
            Buff activeBuff = getActiveBuff(buffTemplate.buffGroupCode);
            if (activeBuff != null)
            {
                activeBuff.stop(true);  // unapply 시점을 전달하기 위해 stop 에게 controler 에게 돌아가라고 시키지 않음
                removeBuff(activeBuff);
            }
        }

        public void applyRemoteBuff(BaseEntity caster, DataCode.Value buffCode, int skillLevel,
                                    ScrollSkillEffect scrollSkillEffect)
        {
            // A skill level of zero or below drops the remote buff before the template lookup.
            if (skillLevel <= 0)
            {
                return;
            }

            BuffTemplate buffTemplate = BuffTable.instance.getTemplate(buffCode);
            if (buffTemplate == null)
            {
                return;
            }

            bool shouldSynchronize = false;
            // The sync flag is false, so a buff received from another client is applied locally
            // without calling reqSyncCasterBuff or reqSyncCasteeBuff.
            applyBuff(caster, buffTemplate, ElementType.neutral, skillLevel, scrollSkillEffect,
                shouldSynchronize);
        }

        public void actRemoteBuff(BaseEntity target, int buffGroupCode, EffectResult effectResult)
        {
            // The lookup is in the passive list by group code, and it returns the first entry of
            // that group.
            Buff activeBuff = getPassiveBuff(buffGroupCode);
            if (activeBuff != null)
            {
                activeBuff.forceAct(target, effectResult);
            }
        }

        public void reset(bool shouldUnapply = true)
        {
            int buffCount = _activeBuffMap.Count + _passiveBuffs.Count;
            if (buffCount <= 0)
            {
                return;
            }

            // Created on the first reset that has buffs and reused afterwards; it is cleared at
            // the end of each call.
            if (_resetBuffs == null)
            {
                _resetBuffs = new List<Buff>(buffCount);
            }

            // buff 정지 과정에서 다른 BuffController 함수들을 호출할 수 있으므로 임시 리스트 사용
            Dictionary<int, Buff>.Enumerator e = _activeBuffMap.GetEnumerator();
            while (e.MoveNext())
                _resetBuffs.Add(e.Current.Value);
            _resetBuffs.AddRange(_passiveBuffs);

            for (int i = 0, count = _resetBuffs.Count; i < count; ++i)
            {
                Buff buff = _resetBuffs[i];
                // reset does not call removeBuff; instead it reports active buffs to the owner
                // here and empties both collections after the loop, and passive buffs get no
                // notice.
                buff.stop(shouldUnapply);
                if (shouldUnapply && buff.isActive)
                {
                    _owner.buffRemoved(buff);
                }
            }
            _resetBuffs.Clear();

            // Emptying both collections after all stops also drops any entry that was added back
            // during a stop.
            _activeBuffMap.Clear();
            _passiveBuffs.Clear();
        }

        public void releaseDebuff()
        {
            bool isReleaseBuff = false;
            releaseBuffOrDebuff(isReleaseBuff);
        }

        public void releaseBuff()
        {
            bool isReleaseBuff = true;
            releaseBuffOrDebuff(isReleaseBuff);
        }

        public void act(BuffActType.Value actType, BaseEntity target, EffectResult effectResult = null,
                        BuffTemplate actBuffTemplate = null)
        {
            // Only the controlling client runs buff acts, and none run when no PlayManager exists
            // or the play is finished.
            if (!_owner.shouldControl())
            {
                return;
            }

            if (!PlayManager.hasInstance() || PlayManager.instance.isFinished)
            {
                return;
            }

            // Allocated once with room for the current buff count and reused; it is cleared after
            // each act pass.
            if (_actBuffs == null)
            {
                _actBuffs = new List<Buff>(_passiveBuffs.Count + _activeBuffMap.Count);
            }

            // act 시키고 제거시키는 버프에 대해서는 list 에서 제외시켜 버려야하고 
            // 이러한 과정에서 list 의 변경이 일어날 수 있으므로 임시 리스트 이용함
            Dictionary<int, Buff>.Enumerator activeEnum = _activeBuffMap.GetEnumerator();
            while (activeEnum.MoveNext())
            {
                Buff activeBuff = activeEnum.Current.Value;
                // Active buffs are gathered before passive ones, so for one actType active buffs
                // act first.
                if (activeBuff.buffTemplate.buffActType == actType)
                {
                    _actBuffs.Add(activeBuff);
                }
            }

            List<Buff>.Enumerator passiveEnum = _passiveBuffs.GetEnumerator();
            while (passiveEnum.MoveNext())
            {
                Buff passiveBuff = passiveEnum.Current;
                if (passiveBuff.buffTemplate.buffActType == actType)
                {
                    _actBuffs.Add(passiveBuff);
                }
            }

            for (int i = 0, count = _actBuffs.Count; i < count; ++i)
            {
                Buff buff = _actBuffs[i];
                // An earlier act in this loop may have removed a buff, so the group is checked
                // again. The check is by group code, so a removed passive entry still acts if
                // another entry of its group remains.
                if (isApplyingBuff(buff.buffTemplate))
                {
                    buff.act(actType, target, effectResult, actBuffTemplate);
                }
            }
            _actBuffs.Clear();
        }

        public bool isApplyingBuff(BuffTemplate buffTemplate)
        {
            int buffGroupCode = buffTemplate.buffGroupCode;
            // Active templates are looked up by key; passive ones scan the list for any entry with
            // the same group code.
            if (buffTemplate.isActive)
            {
                return _activeBuffMap.ContainsKey(buffGroupCode);
            }
            else
            {
                return _passiveBuffs.Find(b => b.buffGroupCode == buffGroupCode) != null;
            }
        }

        public bool isApplyingBuff(List<int> buffGroupCodes)
        {
            // Returns true on the first code found in either collection; an empty list returns
            // false.
            for (int i = 0, count = buffGroupCodes.Count; i < count; ++i)
            {
                int groupCode = buffGroupCodes[i];
                if (_activeBuffMap.ContainsKey(groupCode))
                {
                    return true;
                }
                if (_passiveBuffs.Find(b => b.buffGroupCode == groupCode) != null)
                {
                    return true;
                }
            }
            return false;
        }

        void applyBuffs(BaseEntity caster, List<BuffTemplate> buffs, int skillLevel,
                        ScrollSkillEffect scrollEffect, bool shouldSynchonize = false)
        {
            // Every template gets the neutral element, so element filtering never rejects buffs
            // applied through this helper.
            for (int i = 0, count = buffs.Count; i < count; ++i)
            {
                BuffTemplate buff = buffs[i];
                applyBuff(caster, buff, ElementType.neutral, skillLevel, scrollEffect, shouldSynchonize);
            }
        }

        void applyBuff(BaseEntity caster, BuffTemplate buffTemplate, ElementType elementType, int skillLevel,
                       ScrollSkillEffect scrollSkillEffect, bool shouldSynchonize = false)
        {
            if (buffTemplate == null)
            {
                return;
            }

            // Rejects a dead caster, a debuff from a non-hostile caster or onto an invincible
            // owner, a buff from a hostile caster, and an element mismatch.
            if (!canApplyBuffFrom(caster, buffTemplate, elementType))
            {
                return;
            }

            // Null means nothing new was created: a failed rate roll, an active buff of the same
            // group that is not Push, an Overlap passive merged into an existing entry, or a
            // template that is neither active nor passive. In these cases start, sync and the Buff
            // act are all skipped.
            Buff buff = addBuff(caster, buffTemplate, skillLevel);
            if (buff == null)
            {
                return;
            }

            if (scrollSkillEffect != null)
            {
                buff.setScrollSkillEffect(scrollSkillEffect);
            }

            buff.start();

            // When the owner cast on itself, the owner's network sends it as a caster buff;
            // otherwise the caster's network sends it as a castee buff aimed at this owner. Both
            // casts to BaseCharacter assume a character.
            if (shouldSynchonize && caster.shouldSynchronize())
            {
                if (caster == _owner)
                {   // 자신의 버프를 다른 클라이언트로 전달
                    BaseCharacter owner = _owner as BaseCharacter;
                    owner.cachedCharacterNetwork.reqSyncCasterBuff(buffTemplate, skillLevel, scrollSkillEffect);
                }
                else
                {   // 다른 클라이언트(owner)의 버프를 같은 캐릭터가 있는 다른 클라이언트로 전달
                    BaseCharacter remoteCaster = caster as BaseCharacter;
                    remoteCaster.cachedCharacterNetwork.reqSyncCasteeBuff(_owner, buffTemplate, skillLevel, scrollSkillEffect);
                }
            }

            // The owner and caster are checked again inside the lambda, because either may have
            // died between the apply and the time the lambda runs; the act then fires Buff-type
            // reactions, with the new template passed as actBuffTemplate.
            MainThreadManager.Run(() =>
            {
                if (_owner == null || _owner.isDead())
                {
                    return;
                }

                if (caster == null || caster.isDead())
                {
                    return;
                }

                act(BuffActType.Value.Buff, caster, actBuffTemplate: buffTemplate);
            });
        }

        void releaseBuffOrDebuff(bool isBuff)
        {
            // A dead owner keeps its buffs; only the active map is searched, so passive buffs are
            // never released here.
            if (_owner.isDead())
            {
                return;
            }

            // buff 정지 과정에서 다른 BuffController 함수를 호출할 수 있으므로 임시 리스트 사용
            List<Buff> _releaseBuffs = new List<Buff>(_activeBuffMap.Count);
            Dictionary<int, Buff>.Enumerator e = _activeBuffMap.GetEnumerator();
            while (e.MoveNext())
            {
                Buff activeBuff = e.Current.Value;
                if (isBuff)
                {
                    // Releasing buffs skips anything that is not a buff or is marked unreleasable;
                    // releasing debuffs skips only what is not a debuff.
                    if (!activeBuff.isBuff || activeBuff.isBuffUnreleasable)
                    {
                        continue;
                    }
                }
                else
                {
                    if (!activeBuff.isDebuff)
                    {
                        continue;
                    }
                }

                _releaseBuffs.Add(activeBuff);
            }

            for (int i = 0, count = _releaseBuffs.Count; i < count; ++i)
            {
                Buff releaseBuff = _releaseBuffs[i];
                releaseBuff.stop(true);
                removeBuff(releaseBuff);
            }
        }

        Buff addBuff(BaseEntity caster, BuffTemplate buffTemplate, int skillLevel)
        {
            Buff buff = null;
            int groupCode = buffTemplate.buffGroupCode;
            if (buffTemplate.isActive)
            {
                Buff activeBuff = getActiveBuff(groupCode);
                if (activeBuff != null)
                {
                    // With an active buff already in the group, only Push replaces it, and even
                    // then only after the rate roll passes; any other overlap type keeps the old
                    // buff and returns null.
                    if (buffTemplate.overlapType == BuffOverlapType.Value.Push)
                    {
                        if (!canApplyActiveBuff(buffTemplate, skillLevel))
                        {
                            return null;
                        }

                        buff = newBuff(caster, buffTemplate, skillLevel);
                        activeBuff.stop(true);
                        // The old buff is stopped before the map is set, so the new buff ends up
                        // in the group even if stopping the old one leads to removeBuff for this
                        // group code.
                        _activeBuffMap[groupCode] = buff;

                        _owner.buffOverapped(buff);
                    }
                }
                else
                {
                    // An empty group needs the same rate roll; on success the buff is added and
                    // the owner gets buffAdded, not buffOverapped.
                    if (!canApplyActiveBuff(buffTemplate, skillLevel))
                    {
                        return null;
                    }

                    buff = newBuff(caster, buffTemplate, skillLevel);
                    _activeBuffMap.Add(groupCode, buff);

                    _owner.buffAdded(buff);
                }
            }
            else if (buffTemplate.isPassive)
            {
                bool overlaped = false;
                // Overlap merges level and caster into the first passive entry of the group and
                // returns null; other overlap types always add another entry, so one group can
                // appear several times.
                if (buffTemplate.overlapType == BuffOverlapType.Value.Overlap)
                {
                    Buff passiveBuff = getPassiveBuff(groupCode);
                    if (passiveBuff != null)
                    {
                        passiveBuff.overlapPassiveBuff(buffTemplate, skillLevel, caster);
                        overlaped = true;
                    }
                }

                if (!overlaped)
                {
                    buff = newBuff(caster, buffTemplate, skillLevel);
                    _passiveBuffs.Add(buff);
                }
            }
            else
            {
                // 없는 버프인 경우..
            }

            return buff;
        }

        void removeBuff(Buff buff)
        {
            // With no owner nothing is removed and no notice is sent.
            if (_owner == null)
            {
                return;
            }

            if (buff.isActive)
            {
                // Removal is by group code, so it drops whatever buff currently holds that key.
                _activeBuffMap.Remove(buff.buffGroupCode);
                _owner.buffRemoved(buff);
            }
            else
            {
                // Only the passive entry passed in is removed; other entries of the same group
                // stay; no buffRemoved is sent for them.
                _passiveBuffs.Remove(buff);
                // hitToBuff 같은 경우 actionStop 후 오게 됨. 그러므로, buffRemoved 하는 이유도 없음
            }
        }

        Buff newBuff(BaseEntity caster, BuffTemplate buffTemplate, int skillLevel)
        {
            // Passing this as the IBuffCallback lets the buff reach buffStopped on this
            // controller.
            return new Buff(_owner, caster, buffTemplate, skillLevel, this);
        }

        bool canApplyActiveBuff(BuffTemplate buffTemplate, int skillLevel)
        {
            // Once buffs roll their rate unless they act Always; Keep buffs roll only when they
            // act Always, so that roll happens once at add time. Any other apply type always
            // passes.
            if (buffTemplate.effectApplyType == EffectApplyType.Value.Once)
            {
                if (buffTemplate.buffActType != BuffActType.Value.Always)
                {
                    float buffRate = buffTemplate.getActRate(skillLevel);
                    // getActRate depends on the skill level, so the same template can pass more
                    // often at higher levels.
                    if (!RandomUtil.isHit(buffRate))
                    {
                        return false;
                    }
                }
            }
            else if (buffTemplate.effectApplyType == EffectApplyType.Value.Keep)
            {   // 주의! Keep 인 Always 버프가 act 마다 확률 체크되면, 버프가 add 되지 않을 수 있음.
                if (buffTemplate.buffActType == BuffActType.Value.Always)
                {
                    float buffRate = buffTemplate.getActRate(skillLevel);
                    if (!RandomUtil.isHit(buffRate))
                    {
                        return false;
                    }
                }
            }
            
            return true;
        }

        Buff getActiveBuff(int buffGroupCode)
        {
            Buff activeBuff = null;
            _activeBuffMap.TryGetValue(buffGroupCode, out activeBuff);
            return activeBuff;
        }

        Buff getPassiveBuff(int buffGroupCode)
        {
            Buff passiveBuff = _passiveBuffs.Find(b => b.buffGroupCode == buffGroupCode);
            return passiveBuff;
        }

        bool canApplyBuffFrom(BaseEntity caster, BuffTemplate buffTemplate, ElementType elementType)
        {
            if (caster.isDead())
            {
                return false;
            }

            bool isDebuff = buffTemplate.isDebuff;
            bool isHostile = caster.isHostileTo(_owner);
            if (isDebuff)
            {   // 버프에 비해, 진영에 대한 의미가 강함(적일 때만! )
                // Debuffs need a hostile caster and an owner that is not invincible; buffs need a
                // caster that is not hostile.
                if (!isHostile)
                    return false;

                if (_owner.isInvincible())
                {
                    return false;
                }
            }
            // 버프는 아군에게만.
            else if (isHostile)
                return false;

            // 해택의 전제조건: 'elementType'이 아군 'element'와 일치하는 경우
            if (elementType == ElementType.neutral)
            {
                return true;
            }
            else
            {   
                if (_owner.isPlayer)
                {
                    return elementType == ElementType.none;
                }
                else
                {
                    return _owner.elementType == elementType;
                }
            }
        }

        bool canApplyBuff(bool isActive)
        {
            if (!_owner.isCharacter)
            {
                return false;
            }

            if (_owner.isDead())
            {
                return false;
            }

            if (isActive)
            {   // 액티브 버프는 특정 캐릭터만 적용
                // Active buffs need a controlling owner; passive buffs apply on any living
                // character.
                return _owner.shouldControl();
            }
            else
            {   // 패시브 버프는 모두
                return true;
            }
        }

        // 효과 받는 쪽의 버프 적용 가능 여부 체크(한 쪽의 일처리가 아닌 양쪽간의 일처리여서 이렇게 구분함)
        bool canApplyBuffEffect()
        {
            return _owner.shouldControl();
        }

        public void buffStopped(Buff buff)
        {
            // IBuffCallback entry point for a buff that ends on its own; it takes the same removal
            // path as the other removals, including the owner notice for active buffs.
            removeBuff(buff);
        }
    }
}
