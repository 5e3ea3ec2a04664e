/*
 * Combines a quest template with a player's progress on that quest: its type, count, accepted and
 * cleared flags, and end time. isRewardable, questState and isExpired derive the quest's status
 * from those flags, from the count or the account's gold, and from the server clock.
 * QuestUpdateInfo carries a target type, a count and an add flag together as one value.
 */
using Pelteto;
using System;

namespace Pelteto
{
    /// <summary>
    /// Player와 QuestTemplate 연동. Player가 가진 Quest 정보
    /// </summary>
    public class QuestInfo : QuestTemplate
    {
        public byte questType = (byte)Pelteto.QuestType.Invalid;       // QuestType
        public uint currentCount = 0;              // 현재 카운트
        public bool isAccepted = false;            // 수행중
        public bool isCleared = false;             // 수행 완료
        public DateTime endTime = DateTime.MinValue;

        public QuestInfo(Schemas.quest_t entry, byte type, uint count, bool accepted, bool cleared, DateTime endTime)
            : base(entry)
        {
            questType = type;
            currentCount = count;
            isAccepted = accepted;
            isCleared = cleared;
            this.endTime = endTime;
            
            // 타입이 없으면 기본 값으로 설정되어 있는 값을 사용한다.
            if(questType == (byte)Pelteto.QuestType.Invalid)
                questType = entry.quest_type;
        }

        public bool isRewardable
        {
            get
            {
                // Only a quest that is accepted and not yet cleared can be rewardable.
                if (!isAccepted || isCleared)
                    return false;

                // Gold targets compare the goal with the account's current gold rather than with
                // currentCount; targetType and entry come from the base class.
                if( QuestTargetType.Golds == (Pelteto.QuestTargetType)targetType || // 수집형, 골드 누적 획득
                    QuestTargetType.SpendGolds == (Pelteto.QuestTargetType)targetType ) // 수집형, 골드 소모
                    return entry.target_value <= Singleton<Account>.instance.gold;
                else
                    return entry.target_value <= currentCount;
            }
        }


        public bool isThisType(Pelteto.QuestType type)
        {
            return questType == (byte)type;
        }
        public bool isThisTargetType(Pelteto.QuestTargetType type)
        {
            return entry.target_type == (short)type;
        }

        public Pelteto.QuestState questState
        {
            get
            {
                // Order matters: Cleared wins over HasReward, and an unaccepted quest is Default
                // whatever its other flags are.
                if (isAccepted)
                {
                    if (isCleared)
                        return Pelteto.QuestState.Cleared;
                    else
                    {
                        if (isRewardable)
                            return Pelteto.QuestState.HasReward;
                        else
                            return Pelteto.QuestState.Accepted;
                    }
                }
                return Pelteto.QuestState.Default;
            }
        }

        // 만료 여부
        public bool isExpired
        {
            get
            {
                // isAccepted == isCleared holds when both flags are false or both are true, and
                // only town quests can expire. ToUniversalTime shifts a Local or Unspecified
                // endTime by the local offset before the comparison.
                return (isAccepted == isCleared) && isThisType(Pelteto.QuestType.TownQuest) && endTime.ToUniversalTime() < TimeManager.serverTimeUTC; // 아직 완료 유무 확인이 안되고 종료 되었을 때
            }
        }
    }

    public struct QuestUpdateInfo
    {
        public Pelteto.QuestTargetType type;
        public uint count;
        public bool isAddType;

        public QuestUpdateInfo(Pelteto.QuestTargetType type, bool isAddType, uint count)
        {
            this.type = type;
            this.count = count;
            this.isAddType = isAddType;
        }
    }
}
