using UnityEngine;
using Xunit;

namespace Pelteto.Tests
{
    // Auto skill as the README runs it: the skill order popup of the stage info, and the auto skill toggle kept in the
    // account settings.
    public class AutoSkillTests : HostRun
    {
        [Fact]
        public void the_auto_skill_order_is_saved_when_its_popup_closes_and_the_toggle_used_in_a_stage_is_kept_for_the_next()
        {
            enterLobby();
            string screen = touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked", "StageInfoController.gevAutoSkillSetting");
            Assert.Contains("number: 1", screen);
            AutoSkillSettingController controller = MonoSingleton<AutoSkillSettingController>.instance;
            Assert.Single(controller.curAutoSkillInfo);

            // The transform tab, then closed: the order of both tabs saved for the avatar.
            touch("UIToggle.OnClick#2", "DialogAutoSkillSetting.gevTransformTab");
            Assert.Equal(DialogAutoSkillSetting.eTab.TRANSFORM_SKILL, controller.dialogSkillSetting._currentTab);
            touch("DialogAutoSkillSetting.gevClose");
            Assert.False(controller.isOpenAutoSkillSetting);
            Assert.Contains("\"transformskillcount\":1", PlayerPrefs.GetString("autoskillsetting" + Account.instance.activeAvatar.avatarId));

            // The stage info's auto skill toggle on, the stage played: kept on for this avatar's stages (the tests share their
            // settings, so the others' stages are left without it).
            Assert.False(Account.instance.isUseAutoSkill(AutoValueType.Scenario));
            try
            {
                touch("UIToggle.OnClick#1", "StageInfoController.gevGameStart", "wait 50", "GuiAnimationEventHandler.gavEvent", "ClearResultMenu.gevLobby");
                Assert.True(Account.instance.isUseAutoSkill(AutoValueType.Scenario));
                Assert.Contains("\"Scenario\":true", Settings.getAutoSkills());
                touch("WorldMapStageButton.gevClicked");
                Assert.True(Object.FindObjectOfType<StageInfoController>().guiLinker.autoSkillToggle.value);
            }
            finally
            {
                Settings.setAutoSkills(string.Empty);
            }
        }

        [Fact]
        public void auto_skill_is_turned_back_off_without_the_gold_it_costs()
        {
            enterLobby();
            touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked");
            Account.instance.setGold(PropertyTable.autoSkillCost - 1);
            string screen = touch("UIToggle.OnClick#1", "StageInfoController.gevUseAutoSkill");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_not_enough_gold"), screen);
            touch("gevOk");
            Assert.False(Object.FindObjectOfType<StageInfoController>().guiLinker.autoSkillToggle.value);
        }
    }
}
