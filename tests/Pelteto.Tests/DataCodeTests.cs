/*
 * Checks the DataCode helpers that read the type from a code's top byte, give each type its range
 * of codes and compare types. Also checks the buff code's group and index split and the isValid
 * and overlap rules of the code type and buff enums.
 */
using Pelteto;
using Xunit;

namespace Pelteto.Tests
{
    public class DataCodeTests
    {
        [Fact]
        public void getCodeType_reads_the_top_byte_and_treats_zero_as_invalid()
        {
            // A code of zero has no type and reads as Invalid.
            Assert.Equal(CodeType.Value.ShopItem, DataCode.getCodeType((DataCode.Value)0x460B0002));
            Assert.Equal(CodeType.Value.Invalid, DataCode.getCodeType(DataCode.Value.Invalid));
        }

        [Fact]
        public void min_and_max_data_codes_bound_the_type_range()
        {
            // A type's codes run from the type in the top byte with all-zero lower bytes up to the
            // same top byte with all lower bytes at 0xFF.
            Assert.Equal(0x1B000000, (int)DataCode.getMinDataCode(CodeType.Value.Fish));
            Assert.Equal(0x1BFFFFFF, (int)DataCode.getMaxDataCode(CodeType.Value.Fish));
            Assert.Equal(CodeType.Value.Fish, DataCode.getCodeType(DataCode.getMaxDataCode(CodeType.Value.Fish)));
        }

        [Fact]
        public void compareType_needs_a_valid_code_of_that_type()
        {
            // The range's first code plus one gives a valid code that is not zero, so compareType
            // checks the type alone.
            DataCode.Value buff = DataCode.getMinDataCode(CodeType.Value.Buff) + 1;
            Assert.True(DataCode.compareType(buff, CodeType.Value.Buff));
            Assert.False(DataCode.compareType(buff, CodeType.Value.Skill));
            // An Invalid code matches no type.
            Assert.False(DataCode.compareType(DataCode.Value.Invalid, CodeType.Value.SkillGroup));
        }

        [Theory]
        [InlineData(CodeType.Value.SkillGroup, true)]
        [InlineData(CodeType.Value.Word, true)]
        [InlineData(CodeType.Value.Invalid, false)]
        [InlineData(CodeType.Value.Boundary, false)]
        public void code_type_isValid_excludes_invalid_and_boundary(CodeType.Value type, bool expected)
        {
            // Invalid and Boundary mark the ends of the enum, so only the values between them are
            // valid.
            Assert.Equal(expected, CodeType.isValid(type));
        }

        [Fact]
        public void buff_code_splits_group_and_index_of_buff_codes_only()
        {
            DataCode.Value code = (DataCode.Value)0x10345678;
            Assert.True(BuffCode.isValid(code));
            Assert.Equal(0x3456, BuffCode.getBuffGroup(code));
            Assert.Equal(0x78, BuffCode.getBuffIndex(code));

            DataCode.Value other = (DataCode.Value)0x03345678;
            Assert.False(BuffCode.isValid(other));
            // For a code of another type, both readers return 0 instead of splitting its bytes.
            Assert.Equal(0, BuffCode.getBuffGroup(other));
            Assert.Equal(0, BuffCode.getBuffIndex(other));
        }

        [Fact]
        public void buff_enums_isValid_and_overlap_rules()
        {
            Assert.True(BuffCategory.isValid(BuffCategory.Value.Buff));
            Assert.False(BuffType.isValid(BuffType.Value.Invalid));
            Assert.False(BuffOverlapType.isValid(BuffOverlapType.Value.Boundary));
            // Push is allowed on active buffs but Overlap is not, and Individual is allowed on
            // passive buffs.
            Assert.True(BuffOverlapType.isActiveAllowed(BuffOverlapType.Value.Push));
            Assert.False(BuffOverlapType.isActiveAllowed(BuffOverlapType.Value.Overlap));
            Assert.True(BuffOverlapType.isPassiveAllowed(BuffOverlapType.Value.Individual));
        }
    }
}
