/*
 * Gathers game-wide tuning values as constants: skill slot counts, combat and movement timings,
 * stage, party, pet and shop limits, UI sizes, rates and command strings, plus two arrays of guild
 * message keys. Apart from those two public static arrays every member is a const, which C# copies
 * into each place that uses it at compile time, so a changed value reaches only code that is
 * rebuilt. Some totals are sums of other constants, so change the parts rather than the totals.
 */
using UnityEngine;

namespace Pelteto {
    public static class Common {
        public const string buffPrefix = "buff_";

        // 최대 글자수보다 작아야된다. 1byte까지 코드를 개선할때까지는 3을 넘지 않게 작업해야된다.
        public const int minUserIdLength = 3;
        public const int maxAccountNicknameLength = 8; // 계정닉네임 최대글자수: 8

        // skill
        public const int maxActiveSkillCount = maxBaseActiveSkillCount + maxFirstActiveSkillCount + maxSecondActiveSkillCount + maxThirdActiveSkillCount;
        /// <summary>
        /// These tier counts feed maxActiveSkillCount above: 2 + 2 + 1 + 1 = 6, so raising any of
        /// them raises the total.
        /// </summary>
        public const int maxBaseActiveSkillCount = 2;
        public const int maxFirstActiveSkillCount = 2;
        public const int maxSecondActiveSkillCount = 1;
        public const int maxThirdActiveSkillCount = 1;
        /// <summary>
        /// Sum of the four passive tier counts below, 6 + 6 + 3 + 1 = 16; a C# constant may refer
        /// to constants declared later in the class.
        /// </summary>
        public const int maxPassiveSkillCount = maxBasePassiveSkillCount + maxFirstPassiveSkillCount + maxSecondPassiveSkillCount + maxThirdPassiveSkillCount;
        public const int maxBasePassiveSkillCount = 6;
        public const int maxFirstPassiveSkillCount = 6;
        public const int maxSecondPassiveSkillCount = 3;
        public const int maxThirdPassiveSkillCount = 1;
        public const int maxTransformActiveSkillCount = 6;
        public const int maxSkillNumber = 6;
        public const int grabSkillNumber = 10;
        public const int transformSkillNumber = 20;

        public const int maxComboStep = 5;
        public const float comboInterval = 0.2f;
        public const int supporterIdleCooldownTime = 3;
        /// <summary>
        /// Held as a squared distance, so a limit of 2 would have to be written as 4; 1 squared
        /// stays 1.
        /// </summary>
        public const float moveByTouchMinDistanceSq = 1f; // 마우스 down, up 시 최소 이동 거리(sq), cm 단위 (3m) -- 모션 완료 후에 움직이는 문제 개선을 위해 1m로

        public const float dashDuration = 1f;

        public const int maxPlayers = 9;
        public const int maxTeamMembers = 4; // 입장 가능한 최대 인원수

        public const float keepDistanceToTarget = 2f; // 원거리 유닛이 관련 타겟으로 유지하는 거리(미터)
        public const float parryThreshold = 0.3f; // 막기 동작 중 전격처럼 역회전 할 수 있는 시간. 파라미터로 빼도 될듯. 
        public const float damageAbsorbRateByBlock = 0.7f; // 블럭으로 흡수되는 데미지 량. 

        /// <summary>
        /// blowDamageMultiplier is an int, so multiplying an int damage by it stays in integers:
        /// 150 becomes 300.
        /// </summary>
        public const int blowDamageMultiplier = 2; // 강타 피격 시 데미지 증폭 계수

        /// <summary>
        /// As a coefficient, 0.1 turns 200 damage into a counter of 20.
        /// </summary>
        public const float counterDamageRate = 0.1f; // 타겟이 되미지 겪은 후에 카운터할때 나오는 데미지 계수

        public const float invincibleDurationAfterRevive = 5f; // 엔트리 후 i-blink effect duration

        public const float trapDotInterval = 1f; // n초 마다 데미지
        public const float shoveDotInterval = 0.15f;
        public const float damageInterval = 0.15f;
        public const int exitSeconds = 5;

        public const float grabAnglePerSecond = -720f;
        public const float grabAcceleration = 0.7f;
        public const float grabMaxTime = 2f;
        public const float grabBaseThrowSpeed = 6f;

        /// <summary>
        /// The follow distances rise from 2.5 for a supporter to 3.0 for a party supporter and 3.5
        /// for a summonee.
        /// </summary>
        public const float supporterKeepDistanceToLeader = 2.5f; // 서포터가 리더를 팔로윙할 때 리더와 유지하는 거리
        public const float partySupporterKeepDistanceToLeader = 3.0f; // 파티(스튜핏)가 리더를 팔로윙할 때 리더와 유지하는 거리
        public const float summoneeKeepDistanceToSummoner = 3.5f; // 서포터가 리더를 팔로윙할 때 리더와 유지하는 거리
        public const float supporterTeleportTimeout = 2.5f;
        public const float boSensingDistance = 15f;

        // Chapter
        public const byte MAX_REGION_COUNT = 5;
        /// <summary>
        /// These chapter limits are bytes and must stay within 0 to 255, while
        /// MAX_DAILY_STAGE_COUNT and TOWER_TICKET_UPDATE_TERM are ints.
        /// </summary>
        public const byte MAX_STAGE_COUNT = 7;
        public const byte MAX_HIDDEN_STAGE_COUNT = 2;
        public const int MAX_DAILY_STAGE_COUNT = 13;
        public const byte MAX_TOWER_MONSTER_COUNT = 3;
        public const byte MAX_TOWER_TICKET_COUNT = 5;
        public const int TOWER_TICKET_UPDATE_TERM = 30;

        /// <summary>
        /// MAX_SKILL_LEVEL (20) equals the active and transform caps but not the passive cap of 10.
        /// </summary>
        public const int MAX_SKILL_LEVEL = 20;
        public const int maxActiveSkillLevel = 20; // 액티브 최대 레벨 : 20
        public const int maxPassiveSkillLevel = 10; // 패시브 최대 레벨 : 10
        public const int maxTransActiveSkillLevel = 20; // 변신 최대 레벨 : 20 

        // Quest
        public const int activeSkillSp = 2;
        /// <summary>
        /// Active and transform skills cost 2 points here while passive skills cost 1.
        /// </summary>
        public const int passiveSkillSp = 1;
        public const int transActiveSkillSp = 2;

        public const int supporterGradeMax = 25;
        public const int supporterStarCount = 5;

        public const int jobChangeLevelFirst = 20;
        public const int jobChangeLevelSecond = 50;
        public const int jobChangeLevelThird = 200;

        public const int FATIGUE_UPDATE_TERM = 10; // 10분
        public const int SEND_FATIGUE_COUNT_PER_FRIEND = 1; // 친구에게 일정량의 피로도를 회복시키기 위해 지급하는 액수

        // UsableTransformStock
        public const int maxUsableTransformStockCount = 5;

        // Scene
        public const DataCode.Value firstScenarioSceneCode = (DataCode.Value)0x32010111;
        /// <summary>
        /// Casting a hex number to DataCode.Value stores it as an enum constant whether or not the
        /// enum names that value, because a C# enum accepts any value of its underlying type.
        /// </summary>
        public const DataCode.Value secondScenarioSceneCode = (DataCode.Value)0x32010112;
        public const DataCode.Value fifthScenarioSceneCode = (DataCode.Value)0x32010115;
        public const DataCode.Value seventhScenarioSceneCode = (DataCode.Value)0x32010117;
        public const DataCode.Value totalWarSceneCode = (DataCode.Value)0x32D20111;

        /// <summary>
        /// The two public static arrays are the only mutable members of this class, so any code can
        /// replace an element or the whole array. Each key sits between /t markers, index 0 is
        /// None, and this array holds 20 entries.
        /// </summary>
        public static string[] guildGUIMessages = {
            "/tNone/t",
            "/tGuildJoin/t",
            "/tGuildLeave/t",
            "/tGuildDeport/t",
            "/tGuildAppointManager/t",
            "/tGuildAppointSubManager/t",
            "/tGuildReleaseSubManager/t",
            "/tGuildChangeNotice/t",
            "/tGuildChangeIntroduction/t",
            "/tGuildChangeEmblem/t",
            "/tGuildChangeApplyType/t",
            "/tGuildChangePoint/t",
            "/tGuildUpgradeGuildHallComplete/t",
            "/tGuildUpgradeCampfireComplete/t",
            "/tGuildUpgradeFirewoodComplete/t",
            "/tGuildUpgradeOrbComplete/t",
            "/tGuildUpgradeFlagComplete/t",
            "/tGuildUpgradeWeaponHolderComplete/t",
            "/tGuildUpgradeShopComplete/t",
            "/tDissolution/t",
        };

        /// <summary>
        /// Holds 17 keys: None, then a Start key and a Cancel key for each of seven buildings in
        /// the same order the Complete keys use above, then two campfire keys.
        /// </summary>
        public static string[] guildGUIMessagesNonHistoryType = {
            "/tNone/t",
            "/tGuildUpgradeGuildHallStart/t",
            "/tGuildUpgradeCampfireStart/t",
            "/tGuildUpgradeFirewoodStart/t",
            "/tGuildUpgradeOrbStart/t",
            "/tGuildUpgradeFlagStart/t",
            "/tGuildUpgradeWeaponHolderStart/t",
            "/tGuildUpgradeShopStart/t",
            "/tGuildUpgradeGuildHallCancel/t",
            "/tGuildUpgradeCampfireCancel/t",
            "/tGuildUpgradeFirewoodCancel/t",
            "/tGuildUpgradeOrbCancel/t",
            "/tGuildUpgradeFlagCancel/t",
            "/tGuildUpgradeWeaponHolderCancel/t",
            "/tGuildUpgradeShopCancel/t",
            "/tMakeGuildCampfire/t",
            "/tShowGuildCampfireMsg/t",
        };

        // touch point
        public const int prefixMaxLevel = 10;
        public const int maxAttendanceDay = 28; // 한 달 최대 출석일
        public const int normalMileageMax = 100;
        public const int premiumMileageMax = 100;

        // UI
        public const int uiWidth = 1280;
        /// <summary>
        /// Together with uiWidth, 1280 by 720 gives a 16:9 layout size.
        /// </summary>
        public const int uiHeight = 720;

        // Roulette
        public const sbyte maxRouletteDayCount = 5;
        public const int rouletteCoolTime = 600;
        public const int rouletteEndAnimationOffsetX = 3000;
        public const float rouletteWaitingTime = 7f;

        // LocalPush
        public const int MAX_CONTINUOUS_BATTLE_COUNT = 200; // 연속 전투 횟수 최대치를 넘기면 딜레이가 더 이상 줄어들지 않는다.

        // Message
        public const int maxChatMessageWidth = 400;

        public const float lobbyOneLineMessageLifetime = 10f;

        // Battle
        public const float elementalAdvantageRatio = 1.3f;    // 상성우위 배율
        /// <summary>
        /// Advantage and disadvantage sit 0.3 either side of 1, so as multipliers 100 becomes 130
        /// or 70.
        /// </summary>
        public const float elementalDisadvantageRatio = 0.7f;    // 상성열위 배율

        public const float inventoryAvatarCardScale = 0.62f; // 62%
        public const float partyManagementAvatarCardScale = 1f; // 100%
        public const float partyManagementSupporterListPressedScale = 1.4f; // 140%
        public const float partyManagemnetNormalPartyCardScale = 1f; // 100%
        public const float partyManagementRaidPartyCardScale = 1f; // 100%
        public const float partyManagementTotarWarPartyCardScale = 1f; // 100%

        // Buy.
        public const int MAX_CASH_POINT_USE_COUNT = 5;

        // 로비
        public const float waitTimeToSitInLobby = 10f;
        public const float waitTimeToSitInBonfire = 0.5f;

        public const float chargeTimeInBonfire = 10f;

        // 멀파
        public const int pvpEnteranceMinLevel = 15;
        public const float multiPlayRaidIdleTimeout = 10f;
        public const int MAX_PVP_WIN_REWARD_COUNT = 5;
        public const int MAX_PVP_TICKET_COUNT = 5;
        public const int PVP_TICKET_UPDATE_TERM = 30;

        // 인벤토리
        public const int maxPotionCount = 5;
        public const int itemSize = 92;

        // 쿠폰
        public const int couponCodeLetterLength = 16;

        // 코스츔
        public const int costumeWidth = 90;
        public const int costumeHeight = 110;

        // 멀파 매칭
        public const float pvpMatchingTimeout = 20f;

        // 부활석을 사용한 방법으로 부활할 확률, 서포터가 다시 나타날 확률
        public const int useRessurectionRate = 35;
        public const int supporterDiedRate = 25;
        public const int clearLowRankRate = 20;    // C,B 랭크로 길드워 스테이지 클리어할 확률 
        public const int clearHighRankRate = 15;    // A,S 랭크로 길드워 스테이지 클리어할 확률 

        public const int useNoSkillRate = 10;
        public const int transformedRate = 10;
        public const int didNotTransformRate = 10;

        public const float raidInviationTimeout = 60f;

        // 친선대전
        public const float friendlyDualInviationTimeout = 60f;
        /// <summary>
        /// Raid and friendly duel invitations both wait 60, while a duel match times out at 20, the
        /// same as pvpMatchingTimeout.
        /// </summary>
        public const float friendlyDualMatchTimeout = 20f;

        // 아이템
        public const uint maxItemLevelUpCount = 10;

        // 출석부
        public const uint mainAttendanceGroup = 4000;
        /// <summary>
        /// The attendance groups are uint, so C# widens arithmetic that mixes them with an int to
        /// long.
        /// </summary>
        public const uint continuousAttendanceGroup = 5000;

        // 랜덤 시드
        public const int carrotSeeds = 771751947;

        // 오리 트레인
        public const float victoryMaxWaitTime = 5f;

        // 낚시
        public const int fishMaxCount = 99999;

        // guild
        public const int max_guild_name = 8;
        public const int max_guild_introduction = 24;
        public const int max_guild_notice = 48;
        public const int purchaseInitOk = 99;

        // Indun Info
        public const int chatNoticeCount = 3;
        /// <summary>
        /// The waitable chat notice end time has a range of 300 to 3600, and the minimum must stay
        /// at or below the maximum.
        /// </summary>
        public const int minimumWaitableChatNoticeEndTime = 300;
        public const int maximumWaitableChatNoticeEndTime = 3600;

        // chat notice
        public const int maxWhisperTargetCount = 7;
        public const float checkWhisperTargetTimeout = 2.0f;

        // newbiecbt ui
        public const int TEMP_CBT_SURVEY_INDEX = 1;

        // respawn other player
        public const string respawnOtherPlayerEntity = "/trespawn/t";

        // fishing
        public const string fishingIdle = "/tfishingIdle/t";
        /// <summary>
        /// fishingup holds "/tfishingUp/t" with a capital U, so match on the string value, not on
        /// the field name.
        /// </summary>
        public const string fishingup = "/tfishingUp/t";
        public const string fishingBroadcast = "/tfishingBroadcast/t";

        // damage meter
        public const string openDamageMeter = "/dmeter";
        // TotalWar
        public const int totalWarChargeMaxCount = 10;  // 총력전 최대 충전 수
        /// <summary>
        /// totalWarTicketMaxCount is uint while totalWarChargeMaxCount is int, so comparing this
        /// cap with an int counter widens both sides to long.
        /// </summary>
        public const uint totalWarTicketMaxCount = 999999;  // 총력전 최대 티켓 수   

        // Expedition
        public const int MAX_EXPEDITION_REGIST_COUNT = 10;

        // Relationship
        public const int relationshipMaxNpcCount = 5;

        // Portrait
        public const string PortraitBuffFxGUI = "PortraitEffect";

        // Pet
        public const int maxPetPassiveSkillCount = 5;
        /// <summary>
        /// Mixing lock limits are 2 normally and 1 for masterpiece pets, both below the 5 passive
        /// skill slots.
        /// </summary>
        public const int maxPetSkillMixingLockCount = 2;
        public const int maxMasterpiecePetSkillMixingLockCount = 1;
        public const int maxPetSlotCount = 2;
        public const int petCautionAP = 3;
        public const int petActivePointCheckTime = 30;

        /// <summary>
        /// Unlike the scene codes, this is a named DataCode member, so renaming that member breaks
        /// this constant at compile time.
        /// </summary>
        public const DataCode.Value basicStallCode = DataCode.Value.SlotStall_St_B_01_B;
    }
}
