/*
 * Represents a supporter avatar whose stats, weapons, portrait and active skill come from an NPC
 * template looked up by its data code. Every non-empty constructor calls initialize to bind the
 * template, then one of the update overloads to copy in equipment, experience, skill level and,
 * for the fuller sources, card count and state. Card-count helpers and checks gate the evolution
 * and revert flows. The evolution queries fetch all templates in the current NPC group, sort them
 * by group index and treat the lowest index as the base form.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Pelteto.Protocol;

namespace Pelteto {
[System.Serializable]
public class Supporter : AvatarBase {

    /// <summary>
    /// Set only by initialize; the template-backed overrides and most queries read it, so on a
    /// Supporter built with the parameterless constructor it stays null until initialize has run.
    /// </summary>
    private NpcTemplate _npcTemplate = null;

    public Supporter() {
    }

    public Supporter(BaseSupporterInfo supporterInfo) {
        // initialize runs first so that update finds dataCode equal to npcDataCode, skips the
        // reinitialize branch, sees activeSkill still null and builds the skill at the given
        // level.
        this.initialize(supporterInfo.npcDataCode);
        this.update(supporterInfo);
    }

    public Supporter(SupporterInfo supporterInfo) {
        this.initialize(supporterInfo.npcDataCode);
        this.update(supporterInfo);
    }

    public Supporter(Supporter supporter) {
        // Binds this copy to the same template as the source before update copies equipment,
        // experience, cards, state and skill from it.
        this.initialize(supporter.dataCode);
        this.update(supporter);
    }

    public int cardCount {
        get;
        private set;
    }

    public Skill activeSkill {
        get;
        private set;
    }

    public int supporterId {
        // Derived from dataCode on every read, so it follows a change made by initialize without
        // separate bookkeeping.
        get { return NpcCode.getNpcGroupCode(this.dataCode); }
    }

    public int groupIndex {
        get { return NpcCode.getNpcGroupIndex(this.dataCode); }
    }

    public NpcTemplate npcTemplate {
        get { return _npcTemplate; }
    }

    public override EquipType.Value mainWeaponEquipType {
        get { return _npcTemplate.mainWeaponUseType; }
    }

    public override EquipType.Value subWeaponEquipType {
        get { return _npcTemplate.subWeaponUseType; }
    }

    public override string portaitName {
        get { return _npcTemplate.iconName; }
    }

    private void initialize(DataCode.Value npcCode) {
        this.dataCode = npcCode;
        this.name     = L10n.getDataCodeName(npcCode);

        _npcTemplate = BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.getTemplate(this.dataCode);
    }

    //############################################################################
    // スーパークラスの仮想メソッド.
    //============================================================================
    protected override BaseStats getBaseStats() {
        return _npcTemplate.baseStats;
    }

    protected override DataCode.Value getDefaultMainWeaponCode() {
        return _npcTemplate.mainWeaponCode;
    }

    protected override DataCode.Value getDefaultSubWeaponCode() {
        return _npcTemplate.subWeaponCode;
    }

    protected override AttackPointType getAttackPointType() {
        return _npcTemplate.attackPointType;
    }

    //############################################################################
    // 更新メソッド.
    //============================================================================
    public void update(BaseSupporterInfo supporterInfo) {
        // A different NPC code means a new template and a new skill; the same code only needs a
        // rebuild when no skill exists yet or its level differs.
        bool updateActiveSkill = false;

        // サポーターを切り替えた場合.
        if (this.dataCode != supporterInfo.npcDataCode) {
            // Rebinds name and template to the new code; the skill must be rebuilt afterwards
            // because it is taken from the template.
            this.initialize(supporterInfo.npcDataCode);
            updateActiveSkill = true;
        }

        // スキル情報の更新を確認する.
        else if (this.activeSkill == null || this.activeSkill.level != supporterInfo.skillLevel) {
            updateActiveSkill = true;
        }

        // アクティブスキルの情報を更新する必要がある場合.
        if (updateActiveSkill) {
            this.updateActiveSkill(supporterInfo.skillLevel);
        }
        
        // These run on every update whether or not the skill changed.
        this.setEquipmentList(supporterInfo.equipments);
        this.initExp(supporterInfo.experience);
        this.syncPrevExp();
    }

    public void update(SupporterInfo supporterInfo) {
        // The shared fields go through the base overload first; card count and state exist only on
        // SupporterInfo.
        this.update((BaseSupporterInfo)supporterInfo);

        this.cardCount = supporterInfo.cardCount;

        base.setState(supporterInfo.state);
    }

    /// <summary>
    /// サポーター情報を更新する.
    /// </summary>
    /// <param name="supporter">サポーター情報.</param>
    public void update(Supporter supporter) {
        // 装備アイテム.
        for (int i = 0, indexMax = _equippedItems.Length; i < indexMax; i++) {
            // The array index is cast straight to EquipSlot.Value, so array position i is read as
            // slot value i.
            _equippedItems[i] = supporter.getEquippedItem((EquipSlot.Value)i);
        }

        this.initExp(supporter.currentExperience);
        this.syncPrevExp();

        this.cardCount = supporter.cardCount;

        base.setState(supporter.state);

        // A source without a skill leaves this supporter's current skill in place rather than
        // clearing it.
        if (supporter.activeSkill != null) {
            this.activeSkill = supporter.activeSkill;
        }
    }

    /// <summary>
    /// サポーティストカードを追加したときの処理.
    /// </summary>
    /// <param name="count">追加数.</param>
    public void increaseCardCount(int count) {
        // Clamps at the table maximum: with a maximum of 99, holding 95 and adding 10 stores 99
        // instead of 105.
        if (this.cardCount + count >= PropertyTable.maxConsumableAmount) {
            this.cardCount = (int)PropertyTable.maxConsumableAmount;
        } else {
            this.cardCount += count;
        }
    }
    /// <summary>
    /// サポーティストカードを消費したときの処理.
    /// </summary>
    /// <param name="count">消費数.</param>
    public void decreaseCardCount(int count) {
        this.cardCount -= count;
    }

    /// <summary>
    /// カード枚数を直接指定する.
    /// </summary>
    /// <param name="count">カード枚数.</param>
    public void setCardCount(int count) {
        this.cardCount = count;
    }

    /// <summary>
    /// アクティブ・スキルレベルをセットする.
    /// </summary>
    /// <param name="level">セットするレベル.</param>
    public void setActiveSkillLevel(int level) {
        // Rebuilds only when there is no skill or the level differs; setting the same level again
        // keeps the existing Skill.
        if (this.activeSkill == null || (this.activeSkill != null && this.activeSkill.level != level)) {
            this.updateActiveSkill(level);
        }
    }

    /// <summary>
    /// 進化を行う.
    /// </summary>
    /// <param name="npcCode">進化先のNPCコード.</param>
    public void evolute(DataCode.Value npcCode, BaseCharacter character) {
        // NPC情報を更新する.
        this.initialize(npcCode);

        // 各ステータス情報を更新する.
        base.updateStats(character, true, false);
    }

    /// <summary>
    /// 最初期からスタートしているかを判定する.
    /// - 経験値が入っていない
    /// - カードが 0 枚
    /// - レベルが 1
    /// </summary>
    /// <returns>true:最初期 / false:最初期ではない.</returns>
    public bool isNewbie() {
        // 経験値が入った.
        if (this.currentExperience > 0) { return false; }

        // カードが入った.
        if (this.cardCount  > 0) { return false; }

        // レベルが 2 以上.
        if (this.currentLevel > 1) { return false; }

        // Reached only when experience is at most 0, cards at most 0 and level at most 1.
        return true;
    }

    /// <summary>
    /// [進化ボタン] を表示可能な状態か.
    /// </summary>
    /// <returns>true:表示する / false:表示しない.</returns>
    public bool isEvolutionable() {
        // The evolution button shows once the card count reaches this template's supporter_up;
        // with supporter_up 10, holding 10 cards returns true and 9 returns false.
        if (this.cardCount < _npcTemplate.entry.supporter_up) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 進化済みか.
    /// </summary>
    /// <returns>進化済み情報.</returns>
    public bool isEvolved() {
        // An empty group means there is nothing to compare against, so the supporter counts as not
        // evolved.
        List<NpcTemplate> groupTemplates = BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.getGroupTemplates(_npcTemplate.npcGroupCode);
        if (0 >= groupTemplates.Count) {
            return false;
        }

        // ソート.
        groupTemplates.Sort((NpcTemplate lhs, NpcTemplate rhs) => {
            if (lhs.npcGroupIndex < rhs.npcGroupIndex) { return -1; }
            if (lhs.npcGroupIndex > rhs.npcGroupIndex) { return  1; }
            return 0;
        });

        // groupIndex comes from dataCode, not the template; with group indexes 1, 2 and 3, a
        // supporter at index 2 is evolved and one at index 1 is not.
        return this.groupIndex > groupTemplates[0].npcGroupIndex;
    }

    /// <summary>
    /// 現在装備中のサポーターアバターをカードに戻せるか.
    /// </summary>
    /// <returns>true:戻せる / false:戻せない.</returns>
    public bool exchangableCurrentAvatarToEssence() {
        // Returning to cards needs at least one card held.
        if (0 >= cardCount) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 装備中のアバターを戻した場合にいくつカードが戻ってくる予定か.
    /// </summary>
    /// <returns>戻ってくる枚数.</returns>
    public int getExpectCountEvolvedCardsRevert() {
        // Sums the supporter_up cost of every form ranked below the current one in the group, the
        // cards spent to evolve up to it.
        int groupCode = _npcTemplate.npcGroupCode;
        DataCode.Value npcCode = _npcTemplate.npcCode;

        List<NpcTemplate> groupTemplates = BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.getGroupTemplates(groupCode);
        if (0 >= groupTemplates.Count) {
            return 0;
        }

        // ソート.
        groupTemplates.Sort((NpcTemplate lhs, NpcTemplate rhs) => {
            if (lhs.npcGroupIndex < rhs.npcGroupIndex) {return -1;}
            if (lhs.npcGroupIndex > rhs.npcGroupIndex) {return 1;}
            return  0;
        });

        // With indexes 1, 2 and 3 costing 10, 20 and 30 and the current form at index 3, the loop
        // adds 10 and 20 and stops, giving 30; the current form's own cost is never added.
        int expectCount = 0;
        for (int i = 0; i < groupTemplates.Count; i++) {
            NpcTemplate groupTemplate = groupTemplates[i];

            // 現在の装備中のアバターのコードと一致したら終了.
            if (groupTemplate.npcCode == npcCode) { break; }

            // If the current code is not in the group, the loop never breaks and every form's cost
            // is summed.
            expectCount += (int)groupTemplate.entry.supporter_up;
        }

        return expectCount;
    }

    /// <summary>
    /// アバターメタ情報の先頭のNPCコードを返す.
    /// </summary>
    /// <returns>先頭のNPCコード.</returns>
    public DataCode.Value getBaseNpcCode() {
        // The base form is the group member with the lowest group index; Invalid is returned for
        // an empty group.
        int groupCode = _npcTemplate.npcGroupCode;

        List<NpcTemplate> groupTemplates = BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.getGroupTemplates(groupCode);
        if (0 >= groupTemplates.Count) {
            return DataCode.Value.Invalid;
        }

        // ソート.
        groupTemplates.Sort((NpcTemplate lhs, NpcTemplate rhs) => {
            if (lhs.npcGroupIndex < rhs.npcGroupIndex) {return -1;}
            if (lhs.npcGroupIndex > rhs.npcGroupIndex) {return 1;}
            return  0;
        });

        return groupTemplates[0].npcCode;
    }

    /// <summary>
    /// アクティブ・スキルを更新する.
    /// </summary>
    /// <param name="level">レベル.</param>
    private void updateActiveSkill(int level) {
        // Stays Invalid when no template is bound, which leads to the branch that clears the
        // skill.
        DataCode.Value activeSkillCode = DataCode.Value.Invalid;
        if (_npcTemplate != null) {
            activeSkillCode = _npcTemplate.getSupportersActiveSkill();
        }

        if (DataCode.isValid(activeSkillCode)) {
            // スキルのテンプレート情報.
            SkillGroupTemplate skillGroupTemplate = BaseDataTable<SkillGroupTable, SkillGroupTemplate, DataCode.Value>.instance.getTemplate(activeSkillCode);
            // The group template supplies the skill group code that this call and the new Skill
            // both use.
            SkillTemplate skillTemplate = BaseDataTable<SkillTable, SkillTemplate, DataCode.Value>.instance.updateSupporterTemplate(skillGroupTemplate.skillGroupCode, level);

            // サポーターを切り替えた時にスキル情報再生成.
            this.activeSkill = new Skill(SkillCategory.Value.Active, skillGroupTemplate.skillGroupCode, level);
        } else {
            // A template without a valid active skill leaves the supporter with no skill, which
            // update and setActiveSkillLevel treat as needing a rebuild.
            this.activeSkill = null;
        }
    }
}

} // namespace Pelteto
