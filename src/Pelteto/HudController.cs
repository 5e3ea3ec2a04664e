/*
 * A scene singleton that other code reaches through instance or the static blackOut. Pause and
 * resume go through PlayManager, with the pause panel shown or hidden alongside. The tutorial
 * reward is a two-step flow: updateTutorialReward stores a close callback, credits the gold and
 * shows the panel, and gevCloseTutorialReward hides it and runs the callback once. isGrabbing
 * reflects the grab button between its press and release events.
 */
using System;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// The battle HUD: pause, the supporter and party buttons, the tutorial's anchors and reward
    /// panel, and the flags it shows (new chat, black-out).
    /// </summary>
    public class HudController : MonoSingleton<HudController>
    {
        public GameObject hudRoot;
        public HudWidgets hudWidgets;
        public Transform invitationParent;
        public GameObject tutorialGuiAddRoot;
        public TutorialStepGUI[] tutorialGuiSteps;
        public SupporterPortrait[] supporterButtons;
        public SupporterPortrait[] partyButtons;
        public HudSkillButton[] skillButtons;

        [SerializeField] GameObject pausePanel;
        [SerializeField] GameObject settingPanel;
        [SerializeField] GameObject blackOutPanel;
        [SerializeField] GameObject chatNewFlag;
        [SerializeField] UISprite petCooldown;
        [SerializeField] GameObject tutorialRewardPanel;
        [SerializeField] UILabel tutorialRewardGold;

        /// <summary>
        /// Set by updateTutorialReward and cleared when gevCloseTutorialReward runs it.
        /// </summary>
        Action _tutorialRewardClosed;

        public bool isGrabbing { get; private set; }

        public bool isSettingOpen
        {
            get { return settingPanel != null && settingPanel.activeSelf; }
        }

        /// <summary>
        /// The skill buttons cast the equipped skills from the first slot on; the third is shown only where the game
        /// enables it.
        /// </summary>
        void Start()
        {
            for (int i = 0; i < skillButtons.Length; ++i)
            {
                // Numbers are one-based: the first button casts skill 1, the third skill 3.
                skillButtons[i].skillNumber = i + 1;
            }
            if (skillButtons.Length > 2 && !PropertyTable.enableThirdSkill)
            {
                skillButtons[2].gameObject.SetActive(false);
            }
        }

        static public void blackOut(bool on)
        {
            // Does nothing when no HUD exists yet or no panel is linked.
            if (hasInstance() && instance.blackOutPanel != null)
            {
                instance.blackOutPanel.SetActive(on);
            }
        }

        public void gevPauseClicked()
        {
            // Play is paused before the panel shows; resuming hides it before play continues.
            PlayManager.instance.pausePlay();
            if (pausePanel != null)
            {
                pausePanel.SetActive(true);
            }
        }

        public void gevResumeClicked()
        {
            if (pausePanel != null)
            {
                pausePanel.SetActive(false);
            }
            PlayManager.instance.continuePlay();
        }

        public void togglePauseBtn()
        {
            // Picks resume or pause from PlayManager's state, so it works as a single toggle
            // button.
            if (PlayManager.instance.isPaused)
            {
                gevResumeClicked();
            }
            else
            {
                gevPauseClicked();
            }
        }

        // The job preview stage goes back to character select.
        public void gevQuitToJobChange()
        {
            PlayManager.instance.quit(SceneType.CharacterSelect, SceneSubType.None);
        }

        public void gevOpenChatDialog()
        {
            ChatManager.instance.toggleChatDialog();
        }

        public void updateChatNewFlag()
        {
            if (chatNewFlag != null)
            {
                chatNewFlag.SetActive(ChatManager.instance.hasNewWhisper);
            }
        }

        public void gevGrabPressed()
        {
            isGrabbing = true;
        }

        public void gevGrabReleased()
        {
            isGrabbing = false;
            // The tutorial manager is told of the release only when one exists.
            if (TutorialManager.hasInstance())
            {
                TutorialManager.instance.endCheckGrabInputType();
            }
        }

        public void resetCooldownTime(PetEntity pet)
        {
            if (petCooldown != null)
            {
                // Empties the cooldown fill whatever pet is passed.
                petCooldown.fillAmount = 0f;
            }
        }

        /// <summary>
        /// The supporter group is shown once the tutorial has turned any of its buttons on.
        /// </summary>
        public void tutorialUpdateSupporterState()
        {
            bool any = false;
            for (int i = 0; i < supporterButtons.Length; ++i)
            {
                any |= supporterButtons[i].gameObject.activeSelf;
            }
            for (int i = 0; i < partyButtons.Length; ++i)
            {
                any |= partyButtons[i].gameObject.activeSelf;
            }
            if (hudWidgets != null)
            {
                // e.g. all supporter and party buttons off hides the group; any one on shows it.
                hudWidgets.bottomRight.SetActive(any);
            }
        }

        public void updateTutorialReward(StageClearResult result, Action onClosed)
        {
            _tutorialRewardClosed = onClosed;
            // The server's reward of the first tutorial goes into the account and shows on the panel.
            if (result != null)
            {
                Account.instance.increaseGold(result.gold);
                if (tutorialRewardGold != null)
                {
                    // N0 formats with the current culture's group separators and no decimals, e.g.
                    // 1500 as 1,500 in English.
                    tutorialRewardGold.text = result.gold.ToString("N0");
                }
            }
            // With a null result no gold is credited but the panel still opens.
            if (tutorialRewardPanel != null)
            {
                tutorialRewardPanel.SetActive(true);
            }
            else
            {
                // Without a panel the callback runs at once, so the flow never waits on a panel
                // that does not exist.
                gevCloseTutorialReward();
            }
        }

        public void gevCloseTutorialReward()
        {
            if (tutorialRewardPanel != null)
            {
                tutorialRewardPanel.SetActive(false);
            }
            // The callback is cleared before it runs, so a second close does nothing and a
            // callback that starts a new reward can store its own.
            var closed = _tutorialRewardClosed;
            _tutorialRewardClosed = null;
            if (closed != null)
            {
                closed();
            }
        }
    }
}
