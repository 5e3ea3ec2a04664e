namespace Pelteto
{
    /// <summary>
    /// A scene code holds the nation in bits 16-23, the region in bits 8-15, the difficulty in bits
    /// 4-7 and the stage index in bits 0-3; e.g. 0x32010117 is nation 1, region 1, Normal, stage 7.
    /// Hidden stages of a region use the indexes from 10 up.
    /// </summary>
    static public class SceneCode
    {
        const byte hiddenStageFirstIndex = 10;

        static public bool isValid(DataCode.Value value)
        {
            return DataCode.getCodeType(value) == CodeType.Value.Scene;
        }

        static public DataCode.Value makeSceneCode(StageNation nation, byte region, byte stage, StageDifficulty difficulty)
        {
            return DataCode.getMinDataCode(CodeType.Value.Scene)
                + ((byte)nation << 16) + (region << 8) + (((byte)difficulty & 0x0f) << 4) + (stage & 0x0f);
        }

        /// <summary>
        /// The hidden scene opened by hidden type n (1 and up) from a scene: same nation, region and
        /// difficulty, index 9 + n. Invalid when there is none.
        /// </summary>
        static public DataCode.Value makeSceneCodeHidden(DataCode.Value sceneCode, byte hiddenType)
        {
            int index = hiddenStageFirstIndex + hiddenType - 1;
            if (!isValid(sceneCode) || 0 == hiddenType || 0x0f < index)
                return DataCode.Value.Invalid;
            return makeSceneCode(getNation(sceneCode), getRegion(sceneCode), (byte)index, getDifficulty(sceneCode));
        }

        static public StageNation getNation(DataCode.Value value)
        {
            if (!isValid(value))
                return 0;
            return (StageNation)(((int)value & 0x00ff0000) >> 16);
        }

        static public byte getRegion(DataCode.Value value)
        {
            if (!isValid(value))
                return 0;
            return (byte)(((int)value & 0x0000ff00) >> 8);
        }

        static public StageDifficulty getDifficulty(DataCode.Value value)
        {
            if (!isValid(value))
                return 0;
            return (StageDifficulty)(((int)value & 0xf0) >> 4);
        }

        static public byte getIndex(DataCode.Value value)
        {
            if (!isValid(value))
                return 0;
            return (byte)((int)value & 0x0f);
        }

        static public bool isScenarioMission(DataCode.Value value)
        {
            return hasStageType(value, StageType.Value.Mission);
        }

        static public bool isTutorial(DataCode.Value value)
        {
            return hasStageType(value, StageType.Value.Tutorial);
        }

        /// <summary>
        /// True when the scene comes before the other by nation, region, then stage index.
        /// </summary>
        static public bool isPrevScenario(DataCode.Value value, DataCode.Value other)
        {
            if (!isValid(value) || !isValid(other))
                return false;
            if (getNation(value) != getNation(other))
                return getNation(value) < getNation(other);
            if (getRegion(value) != getRegion(other))
                return getRegion(value) < getRegion(other);
            return getIndex(value) < getIndex(other);
        }

        /// <summary>
        /// True when the scene table holds the following stage of the same region and difficulty.
        /// </summary>
        static public bool hasNextStage(DataCode.Value value)
        {
            int next = getIndex(value) + 1;
            if (!isValid(value) || hiddenStageFirstIndex <= next)
                return false;
            DataCode.Value nextCode = makeSceneCode(getNation(value), getRegion(value), (byte)next, getDifficulty(value));
            return BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.hasTemplate(nextCode);
        }

        static bool hasStageType(DataCode.Value value, StageType.Value stageType)
        {
            if (!isValid(value))
                return false;
            SceneTemplate template = BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getTemplate(value);
            return template != null && template.stageType == stageType;
        }
    }
}
