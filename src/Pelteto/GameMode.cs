using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The rules of one kind of stage, made by PlayManager for the stage type it plays.
    /// </summary>
    public class GameMode
    {
        protected PlayManager _playManager;
        protected int _currentRoundIndex;

        public bool isWaveSet { get; private set; }

        public GameMode(PlayManager playManager)
        {
            _playManager = playManager;
        }

        static public GameMode create(StageType.Value stageType, PlayManager playManager)
        {
            if (StageType.isDual(stageType))
            {
                return new DualGameMode(playManager);
            }
            if (StageType.isTotalWar(stageType))
            {
                return new TotalWarGameMode(playManager);
            }
            if (StageType.isGuildTotalWar(stageType))
            {
                return new GuildTotalWarGameMode(playManager);
            }
            return new GameMode(playManager);
        }

        public int getCurrentRoundIndex()
        {
            return _currentRoundIndex;
        }

        /// <summary>
        /// Called by WaveManager once the level's waves are registered; the waves then spawn what
        /// the stage table gives them.
        /// </summary>
        public virtual void setWaveWithTable()
        {
            isWaveSet = true;
        }

        public float getAllyRemainedHpRate()
        {
            return getRemainedHpRate(true);
        }

        public float getEnemyRemainedHpRate()
        {
            return getRemainedHpRate(false);
        }

        // Remaining HP over maximum HP of every living character on one side.
        float getRemainedHpRate(bool ally)
        {
            float hp = 0f;
            float maxHp = 0f;
            foreach (var entity in _playManager.entities.Values)
            {
                var character = entity as BaseCharacter;
                if (character == null || character.isAlly != ally || entity.isPet)
                {
                    continue;
                }
                maxHp += character.avatarStats.maxHp;
                if (!character.isDead())
                {
                    hp += character.avatarStats.currentHp;
                }
            }
            return maxHp <= 0f ? 0f : Mathf.Clamp01(hp / maxHp);
        }
    }
}
