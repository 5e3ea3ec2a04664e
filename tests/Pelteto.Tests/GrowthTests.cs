/*
 * Runs skill, job, party and pet flows from the lobby with HostRun's touch and checks both the
 * screen text and the Avatar, SupporterManager, SquareManager and pet inventory behind it.
 * Supporter codes are packed from numbers into one DataCode, and messages are looked up through
 * L10n so assertions follow the localized text rather than fixed strings. The job and party tests
 * move server state forward, or alter the party directly, before touching the screen.
 */
using System.Linq;
using Xunit;

namespace Pelteto.Tests
{
    // Growth and companions as the README runs them: skills, job change, supporters and party, summons.
    public class GrowthTests : HostRun
    {
        /// <summary>
        /// Each code packs 4 into the top byte, a number shifted left 8 bits and 1 in the low byte;
        /// guard is 67108864 + 332800 + 1 = 67441665.
        /// </summary>
        static readonly DataCode.Value guard = (DataCode.Value)((4 << 24) | (1300 << 8) | 1), healer = (DataCode.Value)((4 << 24) | (1301 << 8) | 1),
            dealer = (DataCode.Value)((4 << 24) | (1405 << 8) | 1);

        /// <summary>
        /// Message codes sit at 20 &lt;&lt; 24 plus an index, so error(1301) reads the description
        /// of 335544320 + 1301 = 335545621.
        /// </summary>
        static string error(int index) => L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + index));

        [Fact]
        public void a_new_avatar_raises_a_passive_and_a_transform_skill_with_its_points_and_resets_its_skills_for_sub_cash()
        {
            enterLobby();
            Avatar hero = Account.instance.activeAvatar;
            Assert.NotNull(hero.passiveSkills[0]);
            // A new avatar starts with a passive skill in slot 0 and 10 skill points.
            Assert.Equal(10, hero.skillPoint);

            // Two presses on the eighth button before learning take level 1 to 3 and spend two
            // points, 10 down to 8.
            string screen = touch("DialogMenuManager.openSkill", "DialogSkillEdit.gevOpenPassiveSkills",
                "SkillEditButton.gevAddPoint#8", "SkillEditButton.gevAddPoint#8", "DialogSkillEdit.gevLearnSkill");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_finish_learn_skill"), screen);
            Assert.Contains("skillLevel: 3 / 10", screen);
            Assert.Equal(3, hero.passiveSkills[0].level);
            Assert.Equal(8, hero.skillPoint);

            // The transform tab's first skill, raised with transform points.
            screen = touch("gevOk", "DialogSkillEdit.gevOpenTransformSkills", "SkillEditButton.gevAddPoint#25", "DialogSkillEdit.gevLearnSkill");
            Assert.Contains("skillLevel: 2 / 20", screen);
            Assert.Equal(8, hero.transSkillPoint);

            // Resetting for sub cash returns the passive to level 1 and leaves sub cash at 900.
            screen = touch("gevOk", "DialogSkillEdit.gevResetSkillPoint", "gevPayment1");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_finish_reset_skill"), screen);
            Assert.Equal(1, hero.passiveSkills[0].level);
            Assert.Equal(900u, Account.instance.subCash);
        }

        [Fact]
        public void a_skill_at_its_top_level_is_not_raised_further()
        {
            enterLobby();
            touch("DialogMenuManager.openSkill", "DialogSkillEdit.gevOpenPassiveSkills");
            // Nine presses take level 1 to the cap of 10 and spend nine of the ten points, leaving
            // 1.
            for (int i = 0; i < 9; i++) touch("SkillEditButton.gevAddPoint#8");
            touch("DialogSkillEdit.gevLearnSkill", "gevOk");
            Assert.Equal(10, Account.instance.activeAvatar.passiveSkills[0].level);

            // The locked add button, pressed all the same.
            string screen = touch("SkillEditButton.gevAddPoint#8", "DialogSkillEdit.gevLearnSkill");
            Assert.Contains("messageLabel: " + error(1301), screen);
            Assert.Equal(10, Account.instance.activeAvatar.passiveSkills[0].level);
            Assert.Equal(1, Account.instance.activeAvatar.skillPoint);
        }

        [Fact]
        public void a_job_changes_to_a_branch_of_its_next_step_once_its_job_quest_is_cleared()
        {
            enterLobby();
            // Without the job quest cleared the change is refused with message 1303 and the job
            // step stays None.
            string screen = touch("DialogMenuManager.openJobChange", "DialogJobChange.gevChange", "gevYes");
            Assert.Contains("messageLabel: " + error(1303), screen);
            Assert.Equal(JobStepType.Value.None, Account.instance.activeAvatar.jobStep);

            // The quest is cleared on the server and on the local avatar alike so the client's
            // check and the server's agree.
            StandIns.GameServerStandIn.ClearJobQuestForTest("Hero", (int)Protocol.JobUnlockState.ClearFirst);
            Account.instance.activeAvatar.setJobLockState(Protocol.JobUnlockState.ClearFirst);
            // Branch B is chosen before changing, so the step becomes FirstB.
            screen = touch("gevOk", "DialogJobChange.gevSelectBranchB", "DialogJobChange.gevChange", "gevYes");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_jobchange_complete"), screen);
            Assert.Contains("currentJob: " + L10n.getDataCodeName((DataCode.Value)16842754), screen);
            Assert.Equal(JobStepType.Value.FirstB, Account.instance.activeAvatar.jobStep);
        }

        [Fact]
        public void the_party_shows_its_main_supporter_and_an_auto_set_party_is_saved_when_the_screen_closes()
        {
            enterLobby();
            // The party screen lists the current main supporter, guard.
            string screen = touch("DialogMenuManager.openSupporter NormalParty1");
            Assert.Contains("nameLabel: " + L10n.getDataCodeName(guard), screen);
            Assert.Equal(guard, Singleton<SupporterManager>.instance.mainSupporter.dataCode);

            // A swordsman, a tanker, takes the healer as main supporter and a dealer (the first of the total war's) as sub.
            touch("DialogPartyManagement.gevAutoSet", "DialogGameInfoUI.gevClose");
            // Auto-set makes the healer main and the dealer sub; closing saves the party, so it is
            // no longer marked changed.
            Assert.Equal(healer, Singleton<SupporterManager>.instance.mainSupporter.dataCode);
            Assert.Equal(dealer, Singleton<SupporterManager>.instance.subSupporter.dataCode);
            Assert.False(Singleton<SupporterManager>.instance.isNormalPartyChanged(PartyType.NormalParty1));
            // The square's followers are the new party's.
            Assert.Equal(new[] { (int)healer, (int)dealer }, MonoSingleton<SquareManager>.instance.entities.OfType<Npc>().Where(n => !(n is PetEntity)).Select(n => n.entityCode));
        }

        [Fact]
        public void a_party_without_its_main_supporter_is_refused()
        {
            enterLobby();
            touch("DialogMenuManager.openSupporter NormalParty1");
            SupporterManager supporters = Singleton<SupporterManager>.instance;
            // Slot 0 is emptied and the healer put in slot 1, so the party has no main supporter.
            supporters.updateNormalParty(0, DataCode.Value.Invalid);
            supporters.updateNormalParty(1, healer);

            // Closing tries to save; the refusal with message 1307 leaves the party marked
            // changed.
            string screen = touch("DialogGameInfoUI.gevClose");
            Assert.Contains("messageLabel: " + error(1307), screen);
            Assert.True(supporters.isNormalPartyChanged(PartyType.NormalParty1));
        }

        [Fact]
        public void the_pets_are_listed_the_main_pet_follows_and_a_locked_pet_is_kept_from_growth()
        {
            enterLobby();
            // Only the main pet follows in the square, so exactly one PetEntity is there.
            Assert.Single(MonoSingleton<SquareManager>.instance.entities.OfType<PetEntity>());
            string screen = touch("DialogMenuManager.openPetManagement", "PetCardGridItem.gevCardPressed");
            // The pet screen counts two pets held.
            Assert.Contains("petCount: 2/", screen);
            Assert.Contains("petName: " + L10n.getDataCodeName((DataCode.Value)((4 << 24) | (1302 << 8) | 1)), screen);

            // Locking the first pet keeps it out of growth; going to growth is refused with the
            // locked-pet message.
            touch("PetToolTip.gevLock");
            Assert.True(Account.instance.petInventory.getPets()[0].isLock);
            screen = touch("PetToolTip.gevGotoGrowth");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_cant_insert_locked_pet"), screen);
        }
    }
}
