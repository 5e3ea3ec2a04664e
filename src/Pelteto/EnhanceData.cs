/*
 * Computes enhancement costs: prefix rank-up cost comes from fixed per-grade rates, and item gold
 * and shard costs come from EquipEnhanceTable templates looked up by code. Each result goes
 * through Stats.toInteger, and a missing template or an unlisted grade gives 0.
 */
using UnityEngine;

namespace Pelteto {
    public static class PrefixRankUpCostRate {
        public const int baseCost = 5000; // 10강에 일반 10개, 고급 8개, 영웅 5개, 전설 4개, 신화 3개 정도 필요하다는 계산
        public const float normalCostRate = 0.5f; // 일반 계급당 1회 강화 비용
        public const float masterpieceCostRate = 2f; // 고급 계급당 1회 강화 비용
        public const float artifactCostRate = 8f; // 영웅 계급당 1회 강화 비용
        public const float legendCostRate = 20f; // 전설 계급당 1회 강화 비용

        /// <summary>
        /// Each grade multiplies baseCost by its rate and by 5: Normal 5000 × 0.5 × 5 = 12500,
        /// Masterpiece 50000, Artifact 200000, Legend 500000.
        /// </summary>
        public static int getCost(PrefixData.Grade grade) {
            switch ( grade ) {
            case PrefixData.Grade.Normal:
                return Stats.toInteger(baseCost * normalCostRate * 5);
            case PrefixData.Grade.Masterpiece:
                return Stats.toInteger(baseCost * masterpieceCostRate * 5);
            case PrefixData.Grade.Artifact:
                return Stats.toInteger(baseCost * artifactCostRate * 5);
            case PrefixData.Grade.Legend:
                return Stats.toInteger(baseCost * legendCostRate * 5);
            default:
                return 0;
            }
        }
    }

    public static class ItemEnhanceCostRate {
        /// <summary>
        /// Scans every template on each call and keeps the largest index % 100, the last two
        /// decimal digits, so index 1015 counts as level 15; an empty table returns 0.
        /// </summary>
        public static int getMaxEnhanceLevel() {
            int maxEnhanceLevel = 0;

            foreach ( EquipEnhanceTemplate t in EquipEnhanceTable.instance.templates ) {
                int level = t.index % 100;
                if ( maxEnhanceLevel <= level ) {
                    maxEnhanceLevel = level;
                }
            }

            return maxEnhanceLevel;
        }

        public static int getGoldCost(int enchant, int level, ItemGrade.Value grade) {
            // The enchant int is cast to DataCode.Value to find its template, and no match returns
            // 0 rather than failing.
            EquipEnhanceTemplate t = EquipEnhanceTable.instance.getTemplate(( DataCode.Value )enchant);

            if ( t == null ) {
                return 0;
            }

            int goldCost;

            float goldBase = 0;
            switch ( grade ) {
            case ItemGrade.Value.Normal:
                goldBase = t.goldBaseNormal;
                break;
            case ItemGrade.Value.Masterpiece:
                goldBase = t.goldBaseMasterPiece;
                break;
            case ItemGrade.Value.Artifact:
                goldBase = t.goldBaseArtifact;
                break;
            case ItemGrade.Value.Legend:
                goldBase = t.goldBaseLegend;
                break;
            case ItemGrade.Value.Mythic:
                goldBase = t.goldBaseMythic;
                break;
            default:
                return 0;
            }

            // Cost grows linearly with level and nothing clamps level: a goldBase of 120 at level
            // 3 gives 360, and level 0 gives 0.
            goldCost = Stats.toInteger(goldBase * level);
            return goldCost;
        }

        public static int getShardCost(int enchant, int level) {
            EquipEnhanceTemplate t = EquipEnhanceTable.instance.getTemplate(( DataCode.Value )enchant);

            if ( t == null ) {
                return 0;
            }

            int shardCost;
            // Shard cost ignores grade and is level times shardBase.
            shardCost = Stats.toInteger(level * t.shardBase);
            return shardCost;
        }
    }
}
