/*
 * Round-trips packed data codes through their helper classes: costume, tower, consumable, scene
 * and skill codes. Each helper builds a code from fields and reads the same fields back. Each one
 * returns zero or Invalid for a code of another type. The file also checks the validity and kind
 * rules of the skill category and entity type enums.
 */
using Xunit;

namespace Pelteto.Tests
{
    public class CodeClassTests
    {
        [Fact]
        public void GroupAndLowByteCodesRoundTripAndRejectOtherTypes()
        {
            DataCode.Value costume = CostumeCode.getCostumeCode(300, 2);
            // The expected value holds the group 300 as 0x012C just before the grade byte 2.
            Assert.Equal((DataCode.Value)0x19012C02, costume);
            Assert.Equal(300, CostumeCode.getCostumeGroupCode(costume));
            Assert.Equal((CostumeGrade)2, CostumeCode.getCostumeGrade(costume));

            DataCode.Value tower = TowerCode.makeTowerCode(3, 15);
            Assert.Equal(3, TowerCode.getTowerId(tower));
            Assert.Equal((byte)15, TowerCode.getFloor(tower));

            // Readers given a code of another type return zero instead of misreading its bytes.
            Assert.Equal(0, TowerCode.getTowerId(costume));
            Assert.Equal(0, CostumeCode.getCostumeGroupCode(tower));
        }

        [Fact]
        public void ConsumableCodeCarriesTypeAndIndex()
        {
            DataCode.Value stone = ConsumableItemCode.getDataCode((int)ConsumableItemType.Value.ElementEssence, 201);
            // The index 201 shows up as 0xC9 in the low bytes of the code.
            Assert.Equal((DataCode.Value)0x090500C9, stone);
            Assert.Equal(ConsumableItemType.Value.ElementEssence, ConsumableItemCode.getType(stone));
            Assert.Equal(201, ConsumableItemCode.getIndex(stone));
            // A tower code has no consumable type, so getType returns Invalid.
            Assert.Equal(ConsumableItemType.Value.Invalid, ConsumableItemCode.getType(TowerCode.makeTowerCode(1, 1)));

            Assert.False(ConsumableItemType.haveNoEffectScript(ConsumableItemType.Value.HP));
            Assert.True(ConsumableItemType.haveNoEffectScript(ConsumableItemType.Value.ItemCoupon));
        }

        [Fact]
        public void SceneCodeFieldsHiddenStagesAndOrder()
        {
            DataCode.Value scene = SceneCode.makeSceneCode(StageNation.First, 1, 7, StageDifficulty.Normal);
            Assert.Equal((DataCode.Value)0x32010117, scene);
            Assert.True(SceneCode.isValid(scene));
            Assert.Equal(StageNation.First, SceneCode.getNation(scene));
            Assert.Equal((byte)1, SceneCode.getRegion(scene));
            Assert.Equal((byte)7, SceneCode.getIndex(scene));
            Assert.Equal(StageDifficulty.Normal, SceneCode.getDifficulty(scene));

            DataCode.Value hidden = SceneCode.makeSceneCodeHidden(scene, 2);
            Assert.Equal((byte)11, SceneCode.getIndex(hidden));
            // A hidden number of 0 yields no hidden stage, only Invalid.
            Assert.Equal(DataCode.Value.Invalid, SceneCode.makeSceneCodeHidden(scene, 0));

            DataCode.Value nextRegion = SceneCode.makeSceneCode(StageNation.First, 2, 1, StageDifficulty.Normal);
            // The order is strict: a scene is not before itself, and a later region is not before
            // an earlier one.
            Assert.True(SceneCode.isPrevScenario(scene, nextRegion));
            Assert.False(SceneCode.isPrevScenario(nextRegion, scene));
            Assert.False(SceneCode.isPrevScenario(scene, scene));
        }

        [Fact]
        public void SkillCodeAndCategoryRules()
        {
            DataCode.Value group = (DataCode.Value)0x1234;
            DataCode.Value skill = SkillCode.make(group, 5);
            // The group 0x1234 sits just above the low byte, which holds the index 5.
            Assert.Equal((DataCode.Value)0x03123405, skill);
            Assert.Equal(group, SkillCode.getSkillGroup(skill));

            Assert.True(SkillCategory.isValid(SkillCategory.Value.Combo));
            Assert.True(SkillCategory.isValid(SkillCategory.Value.passive));
            // Boundary is an end marker of the enum, so it is not a valid category.
            Assert.False(SkillCategory.isValid(SkillCategory.Value.Boundary));
        }

        [Fact]
        public void EntityTypeKinds()
        {
            // Monsters and supporters count as NPCs, pets count as summonees, and players and drop
            // items are neither.
            Assert.True(EntityType.isNpc(EntityType.Value.Monster));
            Assert.True(EntityType.isNpc(EntityType.Value.Supporter));
            Assert.True(EntityType.isSummonee(EntityType.Value.Pet));
            Assert.False(EntityType.isNpc(EntityType.Value.Player));
            Assert.False(EntityType.isSummonee(EntityType.Value.DropItem));
        }
    }
}
