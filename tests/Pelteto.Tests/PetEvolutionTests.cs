using Xunit;

namespace Pelteto.Tests
{
    // Pet evolution and pet skill level up as the README runs them: the main pet to the next grade of its group, no
    // further than pet_table goes; its active skill raised with the other pet as material.
    public class PetEvolutionTests : HostRun
    {
        [Fact]
        public void the_main_pet_evolves_to_its_next_grade_and_no_further_than_its_table()
        {
            enterLobby();
            touch("DialogMenuManager.openPetManagement", "PetCardGridItem.gevCardPressed", "PetToolTip.gevGotoGrowth", "HelpPage.gevClose");
            string screen = touch("UIPetEvolution.gevEvolution");
            DataCode.Value blaze = (DataCode.Value)((4 << 24) | (1302 << 8) | 2); // its npc, named
            Assert.Contains("name: [1D88DB]" + L10n.getDataCodeName(blaze) + "[-]", screen);
            PetData pet = Account.instance.petInventory.getPets()[0];
            Assert.Equal(2, pet.grade);

            // The fox's group has no third grade: the server refuses.
            screen = touch("UIPetEvolution.gevEvolution");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1375)), screen);
            Assert.Equal(2, pet.grade);
        }

        [Fact]
        public void the_main_pets_skill_is_raised_a_level_with_a_pet_of_its_group_used_up()
        {
            enterLobby();
            touch("DialogMenuManager.openPetManagement", "PetCardGridItem.gevCardPressed", "PetToolTip.gevGotoGrowth", "HelpPage.gevClose",
                "DialogPetGrowth.gevTabSkill", "HelpPage.gevClose", "PetCardGridItem.gevCardPressed#6", "PetToolTip.gevRegistration", "PetCardGridItem.gevSelect#5");
            string screen = touch("UIPetSkill.gevSkillLevelUp");
            Assert.Contains("skillName: " + L10n.getDataCodeName((DataCode.Value)1303), screen);
            Assert.Contains("skillLevel: Lv2", screen);
            Assert.Equal(1, Account.instance.petInventory.petCount);
            Assert.Equal(2, Account.instance.petInventory.getPets()[0].skillLevel);
        }
    }
}
