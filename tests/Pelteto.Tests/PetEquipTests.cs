/*
 * Equips, moves and releases pets from the pet management screen, and checks the account's main
 * and sub pets, each pet's slot and equip flag, the square's follower pet and the pet taken into
 * battle. A slot of -1 means a pet sits in no slot. petInBattle is the last step of each test
 * because it leaves the lobby for a stage. The server refuses a slot outside the pet party and
 * leaves both slots as they were.
 */
using System.Linq;
using Xunit;

namespace Pelteto.Tests
{
    // A pet equipped from the pet management screen, as the README runs it, and the rules under it.
    public class PetEquipTests : HostRun
    {
        /// <summary>
        /// Closes the info UI, opens the world map on its mission tab and starts the first stage,
        /// then returns the one pet entity in play, or null when none came along. SingleOrDefault
        /// throws if more than one pet entity exists.
        /// </summary>
        static PetEntity petInBattle()
        {
            touch("DialogGameInfoUI.gevClose", "DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked", "StageInfoController.gevGameStart");
            return PlayManager.instance.entities.Values.OfType<PetEntity>().SingleOrDefault();
        }

        [Fact]
        public void a_pet_equipped_as_the_main_pet_shows_in_its_slot_and_goes_along_into_battle()
        {
            lobby();
            PetData first = Account.instance.mainPet;
            // The second card equipped to slot 1 replaces the first pet as main pet. The first
            // drops to slot -1 and the screen's main pet label shows the new one.
            string screen = touch("DialogMenuManager.openPetManagement", "PetCardGridItem.gevCardPressed#2", "DialogPetManagement.gevEquip 1");
            PetData second = Account.instance.mainPet;
            Assert.NotSame(first, second);
            Assert.Equal(1, second.slot);
            Assert.Equal(-1, first.slot);
            Assert.True(second.isEquip);
            Assert.Contains("mainPetName: " + ContentHelper.Pet.getPetName(second), screen);
            // The square's follower is the new main pet.
            Assert.Same(second, MonoSingleton<SquareManager>.instance.entities.OfType<PetEntity>().Single().petData);

            // The stage's start takes the server's equipped pet into battle.
            Assert.Same(second, petInBattle().petData);
            // The account's in-game main pet follows the same pet after the stage starts.
            Assert.Same(second, Account.instance.ingameMainPet);
        }

        [Fact]
        public void a_pet_moved_to_the_other_slot_leaves_its_own_and_a_pet_taken_off_stays_out_of_battle()
        {
            lobby();
            PetData first = Account.instance.mainPet;
            // The second card goes to slot 2 and becomes the sub pet while the first stays main.
            touch("DialogMenuManager.openPetManagement", "PetCardGridItem.gevCardPressed#2", "DialogPetManagement.gevEquip 2");
            PetData second = Account.instance.subPet;
            Assert.Equal(2, second.slot);

            // The main pet into the sub slot: the sub pet leaves it, the main slot is empty.
            touch("PetCardGridItem.gevCardPressed#1", "DialogPetManagement.gevEquip 2");
            Assert.Null(Account.instance.mainPet);
            Assert.Same(first, Account.instance.subPet);
            // The pet pushed out of slot 2 is no longer equipped at all; it does not move into the
            // empty main slot.
            Assert.Equal(-1, second.slot);
            Assert.False(second.isEquip);

            // Releasing slot 2 empties it, so the screen shows no sub pet name, the square has no
            // pet follower and no pet enters battle.
            string screen = touch("DialogPetManagement.gevRelease 2");
            Assert.Null(Account.instance.subPet);
            Assert.DoesNotContain("subPetName: [", screen);
            Assert.Empty(MonoSingleton<SquareManager>.instance.entities.OfType<PetEntity>());
            Assert.Null(petInBattle());
        }

        [Fact]
        public void a_slot_outside_the_pet_party_is_refused_by_the_server()
        {
            lobby();
            PetData first = Account.instance.mainPet;
            // Slot 3 is outside the party. The message is the description of error code (20 << 24)
            // + 3, which is 335544323.
            string screen = touch("DialogMenuManager.openPetManagement", "PetCardGridItem.gevCardPressed#2", "DialogPetManagement.gevEquip 3");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 3)), screen);
            Assert.Same(first, Account.instance.mainPet);
            Assert.Null(Account.instance.subPet);
        }
    }
}
