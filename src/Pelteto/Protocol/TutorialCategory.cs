namespace Pelteto.Protocol
{
    /// <summary>
    /// One bit of the account's tutorial mask per value. Basic (0) to bonfire (12) form the chain
    /// that runs in order; None and anything below it count as played.
    /// </summary>
    public enum TutorialCategory
    {
        None = -1,
        NONE = None,

        Basic = 0,
        BattleBasic = 1,
        registerSupperters = 2,
        stageEnter = 3,
        stageClear = 4,
        equipEquipment = 5,
        equipEnchant = 6,
        stageEnter_2 = 7,
        prefixComposite = 8,
        prefixAttach = 9,
        normalSkill = 10,
        transformSkill = 11,
        bonfire = 12,
        hiddenStageAndParty = 13,
        tower = 14,
        arena = 15,
        jobChangeQuest = 16,
        jobChange = 17,
        expedition = 18,
        raid = 19,
        supporterEvolve = 20,
        BattleElite = 21,
        Party = 22,
        Relationship = 23,
        SupporterReformation = 24,
        challengeQuest = 25,
        extent_skill = 26,
        guildShop = 27,
        guildTotalwar = 28,
        hiddenStage = 29,
        hiding_system = 30,
        mythItem = 31,
        petGrowthEvolution = 32,
        petGrowthMixing = 33,
        petGrowthSkill = 34,
        prefixRank = 35,
        subCashPoint = 36,
        supporterExpExChange = 37,
        supporterExpMovement = 38,
        totalWar = 39,
        totalWarShop = 40,
        towerReset = 41,
        townQuest = 42,
        working_equip = 43,
        worldMap = 44,

        NORMAL_TUTORIAL = equipEquipment,
    }
}
