/*
 * Holds a stage position as nation, region, stage and difficulty, packs it to and from a scene
 * code, and steps it through the scene table. Stepping methods move forward or back one stage,
 * region, nation or difficulty level, carrying over into the next larger unit at a boundary.
 * Region counts come from the shared scene table, so those moves need the table loaded. nextStage
 * checks its result against the table and restores the old position when the new scene is not a
 * Mission.
 */
namespace Pelteto {
    using System.Collections.Generic;

    [System.Serializable]
    public class MapConfig {
        public StageNation nation;
        public byte region;
        public byte stage;
        public StageDifficulty difficulty;

        /// <summary>
        /// Chains to nation 1, region 1, stage 1 and difficulty value 1.
        /// </summary>
        public MapConfig() : this((StageNation)(byte)1) {
        }

        public MapConfig(StageNation n) : this(n, (byte)1, (byte)1, (StageDifficulty)(byte)1) {
        }

        public MapConfig(StageNation n, byte r, byte s, StageDifficulty d) {
            nation = n;
            region = r;
            stage = s;
            difficulty = d;
        }

        /// <summary>
        /// Compares nations by value with ==, for use as an equality comparer in dictionaries or
        /// sets keyed by nation.
        /// </summary>
        public class NationComparer : IEqualityComparer<StageNation> {
            public virtual bool Equals(StageNation x, StageNation y) {
                return x == y;
            }

            public virtual int GetHashCode(StageNation obj) {
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// The getter packs the four fields into one scene code, and the setter unpacks a code back
        /// into all four, so both directions round-trip the whole position.
        /// </summary>
        public DataCode.Value sceneCode {
            get { return SceneCode.makeSceneCode(this.nation, this.region, this.stage, this.difficulty); }
            set {
                this.nation = SceneCode.getNation(value);
                this.region = SceneCode.getRegion(value);
                this.stage = SceneCode.getIndex(value);
                this.difficulty = SceneCode.getDifficulty(value);
            }
        }

        public SceneTemplate sceneTemplate {
            get { return BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getTemplate(this.sceneCode); }
        }

        /// <summary>
        /// getTemplate can return null, so a code missing from the table yields false instead of
        /// throwing.
        /// </summary>
        public static bool isInSceneTable(DataCode.Value stageCode, StageType.Value targetStageType) {
            SceneTemplate template = BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getTemplate(stageCode);
            return (template != null && targetStageType == template.stageType);
        }

        /// <summary>
        /// Nations run from 1 to PropertyTable.maxNationCount, and at either end the nation is left
        /// unchanged and false is returned.
        /// </summary>
        public bool nextNation() {
            if ((byte)this.nation >= (byte)PropertyTable.maxNationCount) return false;
            this.nation = (StageNation)(byte)((byte)this.nation + 1);
            return true;
        }

        public bool prevNation() {
            if ((byte)this.nation <= 1) return false;
            this.nation = (StageNation)(byte)((byte)this.nation - 1);
            return true;
        }

        /// <summary>
        /// At the nation's last region this moves to the next nation at region 1, stage 1, Normal.
        /// Otherwise it goes up one region, resets the stage and keeps the difficulty. It returns
        /// false with no change past the last nation.
        /// </summary>
        public bool nextRegion() {
            if (this.region >= BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getAllRegionCount(this.nation)) {
                if (this.nextNation()) {
                    this.region = 1;
                    this.stage = 1;
                    this.difficulty = StageDifficulty.Normal;
                }
                else return false;
            }
            else {
                this.region += 1;
                this.stage = 1;
            }
            return true;
        }

        /// <summary>
        /// At region 1 this moves to the previous nation's last region at stage 1. The difficulty
        /// is kept in both branches.
        /// </summary>
        public bool prevRegion() {
            if (this.region <= 1) {
                if (this.prevNation()) {
                    this.region = (byte)BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getAllRegionCount(this.nation);
                    this.stage = 1;
                }
                else return false;
            }
            else {
                this.region -= 1;
                this.stage = (byte)1;
            }
            return true;
        }

        public void nextStage() {
            byte nation = (byte)this.nation;
            byte region = this.region;
            byte stage = this.stage;
            // Stage 7 is treated as the last stage of a region. For example, region 2 stage 7
            // becomes region 3 stage 1.
            if (this.stage >= 7) {
                if (this.nextRegion()) {
                    this.stage = 1;
                }
                else {
                    this.stage = stage;
                    return;
                }
            }
            else {
                this.stage += 1;
            }

            // If the new code is not a Mission scene, nation, region and stage go back to their
            // saved values, but difficulty does not.
            if (isInSceneTable(this.sceneCode, StageType.Value.Mission) == false) {
                this.nation = (StageNation)nation;
                this.region = region;
                this.stage = stage;
            }
        }

        /// <summary>
        /// Hard or VeryHard steps one difficulty down and jumps to the last region's stage 7. Any
        /// other difficulty moves to the previous nation at VeryHard, or changes nothing at nation
        /// 1.
        /// </summary>
        public void prevDifficulty() {
            if (this.difficulty == StageDifficulty.VeryHard || this.difficulty == StageDifficulty.Hard) {
                this.difficulty -= 1;
                this.region = (byte)BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getAllRegionCount(this.nation);
                this.stage = 7;
            }
            else {
                if (this.prevNation()) {
                    this.region = 1;
                    this.stage = 1;
                    this.difficulty = StageDifficulty.VeryHard;
                }
            }
        }

        /// <summary>
        /// VeryHard moves to the next nation at Normal. Any other difficulty steps up one and
        /// resets to region 1, stage 1.
        /// </summary>
        public void nextDifficulty() {
            if (this.difficulty == StageDifficulty.VeryHard) {
                if (this.nextNation()) {
                    this.region = 1;
                    this.stage = 1;
                    this.difficulty = StageDifficulty.Normal;
                }
            }
            else {
                this.difficulty += 1;
                this.stage = 1;
                this.region = 1;
            }
        }

        /// <summary>
        /// Only an encoded value whose nation and region both match this config counts; stage and
        /// difficulty are ignored.
        /// </summary>
        public bool isValidRegion(DataCode.Value value) {
            if (DataCode.isValid(value) == false) return false;
            return (this.nation == SceneCode.getNation(value) && this.region == SceneCode.getRegion(value));
        }
    }
}
