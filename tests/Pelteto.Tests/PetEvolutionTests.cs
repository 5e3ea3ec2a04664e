using Xunit;

namespace Pelteto.Tests
{
    // Pet evolution as the README runs it: the main pet to the next grade of its group, no further than pet_table goes.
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
    }
}
