/*
 * Runs a step-by-step tutorial. Steps are loaded from TutorialTable for one order and category and
 * run one at a time, and each step configures the shared dim, arrow, input, popup, guide, skip and
 * message overlays, which are created from prefabs under a UI root. Every advance goes through
 * tryNextStep, which first fires the departing step's SendMessage call and then calls nextStep;
 * nextStep moves stepIndex forward and starts the runTutorialStep coroutine. Advances come from
 * overlay presses gated by enableGuiInput, from scene triggers and dash or grab checks in the
 * Basic category, from event-dialog callbacks, or when a step's lifetime runs out. initialize must
 * run before any step can move, deinitialize undoes its subscriptions and destroys the overlays,
 * and the static _playing flag stays true until the finish or stop path clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pelteto.Protocol;
using Pelteto;
using CinemaDirector;
using HedgehogTeam.EasyTouch;

namespace Pelteto
{
    /// <summary>
    /// Singleton component. Trigger arrays and prefab names come from the inspector, while overlay
    /// instances and step state exist only between initialize and deinitialize.
    /// </summary>
    public class TutorialController : MonoSingleton<TutorialController>
    {
        /// <summary>
        /// Player-entered events from these triggers advance the tutorial, but only when initialize
        /// runs with the Basic category.
        /// </summary>
        [SerializeField]
        private TutorialTriggerNextStep[] nextStepTriggers;
        /// <summary>
        /// Wave-launched events advance the tutorial, subscribed for the Basic category only.
        /// </summary>
        [SerializeField]
        private TutorialWaveTrigger[] waveTriggers;
        /// <summary>
        /// Monster-eliminated events advance the tutorial, subscribed for the Basic category only.
        /// </summary>
        [SerializeField]
        private TutorialTriggerByMonsterPopulation[] populationTriggers;

        /// <summary>
        /// Prefab names that createObject passes to ResourceManager. Each prefab needs a component
        /// whose type name matches the string used in initialize; otherwise the lookup and cast
        /// yield null.
        /// </summary>
        [SerializeField] string prefabNameDim;
        [SerializeField] string prefabNameArrow;
        [SerializeField] string prefabNameInput;
        [SerializeField] string prefabNamePopup;
        [SerializeField] string prefabNameGuide;
        [SerializeField] string prefabNameSkipBtn;
        [SerializeField] string prefabNameMessage;
        /// <summary>
        /// Seconds added to each step's inputDisplayDuration before overlay presses count. The same
        /// value is also handed to the input overlay.
        /// </summary>
        [SerializeField] float defaultInputDelay;

        /// <summary>
        /// Order and category select the template set in TutorialTable and are packed, together
        /// with stepIndex, into the tutorial code.
        /// </summary>
        TutorialOrderType _currOrder;
        TutorialCategory _currCategory;

        TutorialDim dim;
        TutorialArrow arrow;
        TutorialInput input;
        TutorialPopup popup;
        TutorialGuide guide;
        TutorialSkip skipBtn;
        TutorialMessage msg;

        /// <summary>
        /// Per-step HUD object groups. They are fetched once from HudController for the Basic
        /// category and kept across later initialize calls; a step's activateGuiStep picks one
        /// group, counting from 1.
        /// </summary>
        TutorialStepGUI[] guiSteps;


        List<TutorialStep> tutorialSteps;
        TutorialStep currStep;
        /// <summary>
        /// -1 means no step has started yet. nextStep increments before it reads the list, so the
        /// first advance shows step 0.
        /// </summary>
        int stepIndex = -1;
        /// <summary>
        /// Unscaled time at which the current step finished setting up, so paused or slowed play
        /// does not stretch the GUI input delay.
        /// </summary>
        float inputDelayStart;
        // 입력 체크 시작
        // 드레그 또는 대쉬 인식 시작
        bool enableCheckInputType;
        /// <summary>
        /// Latest dash count reported through checkEvadeInputType while a Dash or DoubleDash step
        /// is waiting. clearInputCheckAndNextStep resets it to zero.
        /// </summary>
        int _dashCount;
        /// <summary>
        /// False while runTutorialStep is still resolving targets and configuring overlays, so a
        /// press cannot skip a half-built step.
        /// </summary>
        bool enableCheckNextStep;
        /// <summary>
        /// Pending lifetime timer of the current step. nextStep stops it, so an earlier advance
        /// does not trigger a second advance later.
        /// </summary>
        Coroutine lifeTimeRoutine;

        /// <summary>
        /// Static, so isPlaying can be read without a reference. It is set only at the end of an
        /// initialize that found steps, and cleared by the finish and stop paths.
        /// </summary>
        static bool _playing = false;

        public TutorialOrderType currOrder { get { return _currOrder; } }
        public TutorialCategory currCategory { get { return _currCategory; } }
        public StageClearResult basicClearResult { get; private set; }
        public int currStepIndex { get { return stepIndex; } }
        /// <summary>
        /// False whenever no instance exists, even if _playing was left true.
        /// </summary>
        public static bool isPlaying { get { return hasInstance() && _playing; } }

        /// <summary>
        /// These events repeat InputManager input to other listeners after checkEnable has filtered
        /// it for the current step.
        /// </summary>
        public event TouchDelegate eventTouch;
        public event EvadeDelegate eventEvade;
        public event MoveByTouchDelegate eventMoveByTouch;

        /// <summary>
        /// Runs deinitialize first, so trigger and InputManager subscriptions do not outlive this
        /// component.
        /// </summary>
        protected override void OnDestroy()
        {
            deinitialize(true);
            base.OnDestroy();
        }

        /// <summary>
        /// Returns whether the tutorial is playing. When the table has no steps for the order and
        /// category, nothing is subscribed or created, and the earlier _playing value is returned
        /// unchanged. With proceedNextStep the first step starts at once. Otherwise the overlays
        /// receive a null step and the invalid code, and the first later tryNextStep call starts
        /// step 0.
        /// </summary>
        public bool initialize(TutorialOrderType order,
                               TutorialCategory category,
                               bool proceedNextStep = false)
        {
            _currOrder = order;
            _currCategory = category;
            // Reset before the steps are rebuilt, so a repeated initialize starts again from the
            // first step.
            stepIndex = -1;
            
            var initialized = initializeTutorialSteps();
            if (!initialized)
            {
                return _playing;
            }

            if (TutorialCategory.Basic == _currCategory)
            {
                if (null != nextStepTriggers)
                {
                    for (int i = 0; i < nextStepTriggers.Length; ++i)
                        nextStepTriggers[i].eventPlayerEntered += tryNextStep;
                }

                if (null != waveTriggers)
                {
                    for (int i = 0; i < waveTriggers.Length; ++i)
                        waveTriggers[i].eventWaveLaunched += tryNextStep;
                }

                if (null != populationTriggers)
                {
                    for (int i = 0; i < populationTriggers.Length; ++i)
                        populationTriggers[i].eventMonsterEliminated += tryNextStep;
                }
            }

            // Every overlay is instantiated under the same root that getAddRoot picks.
            dim = createObject(prefabNameDim, "TutorialDim") as TutorialDim;
            arrow = createObject(prefabNameArrow, "TutorialArrow") as TutorialArrow;
            input = createObject(prefabNameInput, "TutorialInput") as TutorialInput;
            popup = createObject(prefabNamePopup, "TutorialPopup") as TutorialPopup;
            guide = createObject(prefabNameGuide, "TutorialGuide") as TutorialGuide;
            skipBtn = createObject(prefabNameSkipBtn, "TutorialSkip") as TutorialSkip;
            msg = createObject(prefabNameMessage, "TutorialMessage") as TutorialMessage;

            var addRoot = getAddRoot();

            // The popup drives the dim and arrow of its step, and the input overlay reaches the
            // popup, so these references must be set before any setStep call.
            dim.addRoot = addRoot;

            popup.dim = dim;
            popup.arrow = arrow;

            input.defaultInputDelay = defaultInputDelay;
            input.addRoot = addRoot;
            input.popup = popup;

            // Every overlay press ends in enableGuiInput, so presses only advance GUITouch steps
            // once the input delay has passed.
            dim.eventDimButtonPressed += pressedDimButton;
            dim.eventDimFieldPressed += pressedDimField;
            popup.eventPopupPressed += pressedPopup;
            popup.eventPopupDimPressed += pressedPopupDim;
            guide.eventGuidePressed += pressedGuide;

            // The HUD step groups are cached on the first Basic initialize and reused afterwards.
            if (_currCategory == TutorialCategory.Basic &&
               (null == guiSteps))
            {
                guiSteps = HudController.instance.tutorialGuiSteps;
            }

            // Starts with every step group hidden, plus the HUD supporter and party buttons in
            // Basic. Steps later switch their own group back on.
            hideAllTutorialStepGUIs();

            // Raw touch, evade and move input reaches this controller only in the Basic category,
            // where checkEnable filters it.
            if (_currCategory == TutorialCategory.Basic)
            {
                var im = InputManager.instance;
                im.eventTouch += onTouchDelegate;
                im.eventEvade += onEvadeDelegate;
                im.eventMoveByTouch += onMoveByTouchDelegate;
            }

            if (proceedNextStep)
            {
                // 튜토리얼 시작할 떄
                tryNextStep();
            }
            else
            {
                // Clears each overlay except the message overlay to an empty state, so none of
                // them shows anything until the first step starts.
                dim.setStep(null, DataCode.Value.Invalid);
                arrow.setStep(null, DataCode.Value.Invalid);
                popup.setStep((TutorialStep)null, DataCode.Value.Invalid);
                guide.setStep(null, DataCode.Value.Invalid);
                skipBtn.setStep(null, DataCode.Value.Invalid);
            }

            // 튜토리얼 GUI가 모두 세팅됨
            
            _playing = true;
            return _playing;
        }

        /// <summary>
        /// Undoes initialize. Trigger and overlay event handlers are removed first, then the
        /// InputManager handlers (only for Basic and only while InputManager exists), and then
        /// every overlay is destroyed and its field nulled, so a second call skips them.
        /// destroyItSelf also destroys the controller's own GameObject. The step list, stepIndex
        /// and _playing are left as they are.
        /// </summary>
        public void deinitialize(bool destroyItSelf)
        {
            // Trigger handlers are removed in every category. Removing a handler that was never
            // added has no effect on a C# event.
            if (null != nextStepTriggers)
            {
                for (int i = 0; i < nextStepTriggers.Length; ++i)
                    nextStepTriggers[i].eventPlayerEntered -= tryNextStep;
            }

            if (null != waveTriggers)
            {
                for (int i = 0; i < waveTriggers.Length; ++i)
                    waveTriggers[i].eventWaveLaunched -= tryNextStep;
            }

            if (null != populationTriggers)
            {
                for (int i = 0; i < populationTriggers.Length; ++i)
                    populationTriggers[i].eventMonsterEliminated -= tryNextStep;
            }

            if (null != dim)
            {
                dim.eventDimButtonPressed -= pressedDimButton;
                dim.eventDimFieldPressed -= pressedDimField;
            }

            if (null != popup)
            {
                popup.eventPopupPressed -= pressedPopup;
                popup.eventPopupDimPressed -= pressedPopupDim;
            }

            if (null != guide)
            {
                guide.eventGuidePressed -= pressedGuide;
            }

            if (_currCategory == TutorialCategory.Basic && InputManager.hasInstance())
            {
                var im = InputManager.instance;
                im.eventTouch -= onTouchDelegate;
                im.eventEvade -= onEvadeDelegate;
                im.eventMoveByTouch -= onMoveByTouchDelegate;
            }

            if (null != dim)
            {
                Destroy(dim.gameObject);
                dim = null;
            }

            if (null != arrow)
            {
                Destroy(arrow.gameObject);
                arrow = null;
            }

            if (null != input)
            {
                Destroy(input.gameObject);
                input = null;
            }

            if (null != popup)
            {
                Destroy(popup.gameObject);
                popup = null;
            }

            if (null != guide)
            {
                Destroy(guide.gameObject);
                guide = null;
            }

            if (null != skipBtn)
            {
                Destroy(skipBtn.gameObject);
                skipBtn = null;
            }

            if (null != msg)
            {
                Destroy(msg.gameObject);
                msg = null;
            }

            if (destroyItSelf)
            {
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Stops the local player and places it at the default spawn point. A missing PlayManager,
        /// local player or spawn point ends the method quietly, and movement is stopped even when
        /// no spawn point is found. Rotation is applied only when the character allows it.
        /// </summary>
        public void repositionPlayer()
        {
            if (!PlayManager.hasInstance())
            {
                return;
            }

            var pc = PlayManager.instance.localPlayer;
            if (null == pc)
            {
                return;
            }

            pc.cachedCharacterMovement.stop();

            var spawnPoint = PlayerSpawnPoints.instance.defaultSpawnPoint;
            if (null == spawnPoint)
            {
                return;
            }

            pc.setPosition(spawnPoint.getSpawnPosition());

            if (pc.canRotate())
            {
                pc.setRotation(spawnPoint.getSpawnRotation());
            }
        }

        /// <summary>
        /// Stores the stage result in basicClearResult, which setFinishTutorial later passes to the
        /// HUD reward display, then advances as usual.
        /// </summary>
        public void tryNextStep(StageClearResult result)
        {
            basicClearResult = result;
            tryNextStep();
        }

        /// <summary>
        /// Single entry point for advancing. The step being left still sits at stepIndex here, so
        /// its pending SendMessage call fires before nextStep moves on. At -1 the tutorial has not
        /// started yet, and all step GUIs are hidden first.
        /// </summary>
        public void tryNextStep()
        {
            var currStep = getCurrentStep();
            if (null != currStep)
            {
                setSendMessage(currStep);
            }

            if (-1 == stepIndex)
            {
                hideAllTutorialStepGUIs();
            }

            nextStep();
        }

        /// <summary>
        /// Records the count only while the current step is waiting for a Dash or DoubleDash;
        /// otherwise the report is ignored.
        /// </summary>
        public void checkEvadeInputType(int dashCount, bool isBackStep)
        {
            if (!isCheckableDashes(TutorialInputType.Dash) &&
               !isCheckableDashes(TutorialInputType.DoubleDash))
            {
                return;
            }

            _dashCount = dashCount;
        }

        /// <summary>
        /// Called when an evade ends. A Dash step needs a count of at least 1 and a DoubleDash step
        /// at least 2; for example, a count of 1 completes a Dash step but leaves a DoubleDash step
        /// waiting.
        /// </summary>
        public void endCheckEvadeInputType()
        {
            if (!isCheckableDashes(TutorialInputType.Dash) &&
               !isCheckableDashes(TutorialInputType.DoubleDash))
            {
                return;
            }

            if (TutorialInputType.Dash == currStep.commonData.inputType)
            {
                if (0 < _dashCount)
                {
                    clearInputCheckAndNextStep();
                }
            }
            else if (TutorialInputType.DoubleDash == currStep.commonData.inputType)
            {
                if (1 < _dashCount)
                {
                    clearInputCheckAndNextStep();
                }
            }
        }

        /// <summary>
        /// A waiting Step_Grab step completes on the first call, with no count required.
        /// </summary>
        public void endCheckGrabInputType()
        {
            if (!isCheckableDashes(TutorialInputType.Step_Grab))
            {
                return;
            }

            clearInputCheckAndNextStep();
        }

        /// <summary>
        /// Moves the dim overlay under the given parent while a supporter card is dragged, or back
        /// under the UI root when it is not. revert re-applies the current step and code to the
        /// dim.
        /// </summary>
        public void setClonedSupporterCardForDrag(Transform parent, bool attach, bool revert)
        {
            if (null == dim)
            {
                return;
            }

            if (attach)
            {
                dim.transform.parent = parent;
            }
            else
            {
                var addRoot = getAddRoot();
                if (null != addRoot)
                {
                    dim.transform.parent = addRoot.transform;
                }
            }

            if (revert)
            {
                dim.setStep(currStep, getTutorialCode());
            }
        }

        /// <summary>
        /// Rebuilds the step list from the templates for the current order and category, one
        /// TutorialStep per template, and reports whether any step exists. The old list is
        /// discarded first, so the list is rebuilt on every call.
        /// </summary>
        bool initializeTutorialSteps()
        {
            if (null != tutorialSteps)
            {
                tutorialSteps.Clear();
                tutorialSteps = null;
            }

            if (null == tutorialSteps)
            {
                tutorialSteps = new List<TutorialStep>();

                var templates = TutorialTable.instance.getTutorialTemplates((int)_currOrder, (byte)_currCategory);
                for (int i = 0; i < templates.Count; ++i)
                {
                    tutorialSteps.Add
                    (
                        templates[i].getTutorialStep()
                    );
                }
            }

            return 0 < tutorialSteps.Count;
        }

        /// <summary>
        /// Loads the named prefab, adds an instance as a child of the UI root, and looks up the
        /// component by its type name string; the result is null if no such component exists.
        /// </summary>
        Component createObject(string prefabName, string componentName)
        {
            GameObject prefab = ResourceManager.instance.loadTutorialPrefab(prefabName);
            var obj = NGUITools.AddChild(getAddRoot(), prefab);
            return obj.GetComponent(componentName);
        }

        /// <summary>
        /// Leaves the current step and enters the next one. The lifetime timer is cancelled, a Hold
        /// step's movement is stopped, and play is resumed in case setPause paused it; only then
        /// does stepIndex move forward. An empty list stops the tutorial, running past the last
        /// step finishes it, and a terminating category clears the list, so the next advance stops
        /// the tutorial.
        /// </summary>
        void nextStep()
        {
            if (null != lifeTimeRoutine)
            {
                StopCoroutine(lifeTimeRoutine);
                lifeTimeRoutine = null;
            }

            if (null != currStep &&
               TutorialInputType.Hold == currStep.commonData.inputType)
            {
                // EasyTouch is disabled only while the local player's movement is stopped, and is
                // enabled again immediately after.
                EasyTouch.SetEnabled(false);
                GameManager.instance.getLocalPlayer().cachedCharacterMovement.stop();
                EasyTouch.SetEnabled(true);
            }

            currStep = null;
            if (PlayManager.hasInstance())
            {
                PlayManager.instance.continuePlay();
            }

            // An emptied list, for example after shouldTerminate cleared it, ends the tutorial
            // through TutorialManager instead of the finish path.
            if (0 == tutorialSteps.Count)
            {
                stopTutorial();
                return;
            }

            ++stepIndex;

            // Example: with 3 steps, advancing from index 2 makes stepIndex 3, so
            // setFinishTutorial runs.
            if (tutorialSteps.Count <= stepIndex)
            {
                setFinishTutorial();
                return;
            }

            currStep = getCurrentStep();
            // The list is cleared without showing the step, so the tutorial ends without its
            // interruption path until the next advance.
            if (shouldTerminate())
            {
                tutorialSteps.Clear();
                return;   // 튜토리얼 중단 없이 끝낸다
            }

            showTutorialStepGUIs();
            StartCoroutine(runTutorialStep(currStep));
        }

        /// <summary>
        /// Only the hiddenStageAndParty category can end early, and only when the active avatar has
        /// no active hidden stage.
        /// </summary>
        bool shouldTerminate()
        {
            // 히든이 없으면 중단
            if (TutorialCategory.hiddenStageAndParty == _currCategory)
            {
                if (!Account.instance.activeAvatar.hasActiveHiddenStage)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null before the start (-1), past the last index, or when no list exists.
        /// </summary>
        TutorialStep getCurrentStep()
        {
            if (null == tutorialSteps ||
               (0 > stepIndex || tutorialSteps.Count <= stepIndex))
            {
                return null;
            }

            return tutorialSteps[stepIndex];
        }

        /// <summary>
        /// Packs order, category and step index into one code for the overlays. The casts narrow
        /// the values to byte, byte and short.
        /// </summary>
        DataCode.Value getTutorialCode()
        {
            if (null == currStep)
            {
                return DataCode.Value.Invalid;
            }

            return TutorialCode.makeTutorialCode((byte)_currOrder, (byte)_currCategory, (short)stepIndex);
        }

        /// <summary>
        /// Saves progress only on steps flagged as a save point.
        /// </summary>
        void saveTutorial(TutorialStep step)
        {
            if ((null == step) || (false == step.commonData.savePoint))
            {
                return;
            }

            TutorialManager.instance.saveTutorial();
        }

        /// <summary>
        /// Pauses play only for steps with enablePause while a PlayManager exists. nextStep calls
        /// continuePlay on every advance to undo the pause.
        /// </summary>
        void setPause(TutorialStep step)
        {
            if (null == step ||
               false == step.commonData.enablePause ||
               false == PlayManager.hasInstance())
            {
                return;
            }

            PlayManager.instance.pausePlay();
        }

        /// <summary>
        /// Only whether objectName is empty matters here; its content is not compared. The menu
        /// opened depends on the category and is skipped when it is already showing.
        /// </summary>
        void checkRequiredObject(string objectName)
        {
            if (string.IsNullOrEmpty(objectName))
            {
                return;
            }

            var account = Account.instance;
            var manager = SupporterManager.instance;

            if (TutorialCategory.equipEnchant == _currCategory ||
               TutorialCategory.prefixAttach == _currCategory)
            {
                if (DialogMenuManager.instance.currnetMenu != SceneSubType.InventoryMenu)
                {
                    DialogMenuManager.instance.openInventory(account.activeAvatar.dataCode, manager.selectedNormalPartyType);
                }
            }
            else if (TutorialCategory.transformSkill == _currCategory)
            {
                // For transformSkill the inventory is opened first, then the skill editor on its
                // Normal tab.
                if (DialogMenuManager.instance.currnetMenu != SceneSubType.SkillEditMenu)
                {
                    DialogMenuManager.instance.openInventory(account.activeAvatar.dataCode, manager.selectedNormalPartyType);
                    DialogMenuManager.instance.openSkill(SkillEditTab.Normal);
                }
            }
        }

        /// <summary>
        /// Sets up one step over one or more frames. Targets are resolved first, then the overlays
        /// receive the step, the input-type and dialog hooks are set, and only at the end does
        /// enableCheckNextStep open GUI input.
        /// </summary>
        IEnumerator runTutorialStep(TutorialStep step)
        {
            enableCheckNextStep = false;

            if (TutorialCategory.Basic == _currCategory)
            {
                // launchWave and openGate read the field currStep, which nextStep set to this same
                // step just before starting the coroutine.
                launchWave();
                openGate();
            }

            saveTutorial(step);
            setPause(step);

            if (null != step && !string.IsNullOrEmpty(step.commonData.requiredObject))
            {
                checkRequiredObject(step.commonData.requiredObject);
            }

            // The code is taken before any waiting, so all overlays get the same value for this
            // step.
            var currCode = getTutorialCode();

            if (null != step)
            {
                // Polls once per frame until the widget path resolves, storing the result on the
                // step data. If the path never resolves, the loop keeps waiting and GUI input
                // stays closed.
                while (!string.IsNullOrEmpty(step.popupData.targetWidgetPath) &&
                      null == step.popupData.targetWidget)
                {
                    step.popupData.targetWidget = getTargetWidget(step.popupData.targetWidgetPath);

                    yield return null;
                    if (null != step.popupData.targetWidget)
                    {
                        break;
                    }
                }
            }

            if (null != step)
            {
                // The SendMessage target is resolved the same way, once per frame. setSendMessage
                // later uses it when this step is left.
                while (!string.IsNullOrEmpty(step.commonData.callTargetPath) &&
                      null == step.commonData.callTarget)
                {
                    step.commonData.callTarget = getTargetObject(step.commonData.callTargetPath);

                    yield return null;
                    if (null != step.commonData.callTarget)
                    {
                        break;
                    }
                }
            }

            // Overlays receive the step only after their targets exist, since the popup reads the
            // widget resolved above.
            if (null != msg)
            {
                msg.setStep(step, currCode);
            }
            if (null != popup)
            {
                popup.setStep(step, currCode);
            }
            if (null != guide)
            {
                guide.setStep(step, currCode);
            }
            if (null != skipBtn)
            {
                skipBtn.setStep(step, currCode);
            }

            if (null != input)
            {
                input.setStep(step, currCode);
            }

            if (null != step)
            {
                var inputType = step.commonData.inputType;
                // These three input types advance through the evade and grab callbacks instead of
                // overlay presses, so those checks are enabled here.
                if (TutorialInputType.Dash == inputType ||
                   TutorialInputType.DoubleDash == inputType ||
                   TutorialInputType.Step_Grab == inputType)
                {
                    enableCheckInputType = true;
                }

                if (TutorialDisplayType.EventDialog == step.commonData.displayType)
                {
                    // tryNextStep is the dialog callback, so finishing the talk advances the
                    // tutorial.
                    DialogEventManager.instance.runTalk((int)step.commonData.eventDialogID, DialogEventType.Tutorial, tryNextStep);
                }
                if (0f < step.commonData.lifeTime)
                {
                    // A positive lifetime schedules an automatic advance, and nextStep cancels it
                    // if the step ends earlier.
                    lifeTimeRoutine = StartCoroutine(tryNextStep(step.commonData.lifeTime));
                }
            }

            // The GUI input delay counts from here, after all waiting is done.
            inputDelayStart = Time.unscaledTime;
            enableCheckNextStep = true;
        }

        /// <summary>
        /// Launches the first wave in the returned array whose name contains the configured text;
        /// an empty name skips the search.
        /// </summary>
        private void launchWave()
        {
            if (null == currStep ||
               string.IsNullOrEmpty(currStep.commonData.lauchTargetWaveName))
            {
                return;
            }

            var waves = FindObjectsOfType(typeof(Wave)) as Wave[];
            if (null == waves || 0 >= waves.Length)
            {
                return;
            }

            for (int i = 0; i < waves.Length; ++i)
            {
                if (waves[i].name.Contains(currStep.commonData.lauchTargetWaveName))
                {
                    waves[i].launch();
                    break;
                }
            }
        }

        /// <summary>
        /// Force-opens the first gate in the returned array whose name contains the configured
        /// text; an empty name skips the search.
        /// </summary>
        private void openGate()
        {
            if (null == currStep ||
               string.IsNullOrEmpty(currStep.commonData.openTargetGateName))
            {
                return;
            }

            var gates = FindObjectsOfType(typeof(Gate)) as Gate[];
            if (null == gates || 0 >= gates.Length)
            {
                return;
            }

            for (int i = 0; i < gates.Length; ++i)
            {
                if (gates[i].name.Contains(currStep.commonData.openTargetGateName))
                {
                    gates[i].openForce();
                    break;
                }
            }
        }

        /// <summary>
        /// Clears the step's call target and function name, so the SendMessage for this step fires
        /// at most once.
        /// </summary>
        void clearSendMessageData()
        {
            if (null == tutorialSteps ||
               tutorialSteps.Count <= stepIndex)
            {
                return;
            }

            tutorialSteps[stepIndex].commonData.callTarget = null;
            tutorialSteps[stepIndex].commonData.function = string.Empty;
        }

        /// <summary>
        /// Both a target and a function name are needed. They are copied and cleared before the
        /// send, so if the called method advances the tutorial again, the same message is not sent
        /// a second time.
        /// </summary>
        void setSendMessage(TutorialStep step)
        {
            if (null == step)
            {
                return;
            }

            var commonData = step.commonData;
            if (null != commonData.callTarget &&
               !string.IsNullOrEmpty(commonData.function))
            {
                var target = commonData.callTarget;
                var function = commonData.function;
                clearSendMessageData();
                target.SendMessage(function);
            }
        }

        /// <summary>
        /// Gate for overlay presses. Example: if setup ended at unscaled time 10, with
        /// defaultInputDelay 0.5 and inputDisplayDuration 1, presses before 11.5 are ignored. Only
        /// GUITouch steps accept presses.
        /// </summary>
        bool enableGuiInput(bool pressedButton = false)
        {
            if (!enableCheckNextStep)
            {
                return false;
            }

            if (null == currStep ||
               TutorialInputType.GUITouch != currStep.commonData.inputType)
            {
                return false;
            }

            if (Time.unscaledTime < (inputDelayStart + defaultInputDelay + currStep.inputData.inputDisplayDuration))
            {
                return false;
            }

            // On steps limited to GUI, only the dim button press (pressedButton true) counts.
            if (true == currStep.commonData.limitedInputToGUI)
            {
                return pressedButton;
            }

            return true;
        }

        void pressedGuiInput()
        {
            tryNextStep();
        }

        /// <summary>
        /// Filters raw input for the current step. Without limitedInputToMove everything passes.
        /// With it, Touch, Dash and DoubleDash steps accept those three types, a Hold step accepts
        /// only Hold, and any other step blocks everything. No step means no input.
        /// </summary>
        bool checkEnable(TutorialInputType type)
        {
            if (null == currStep)
            {
                return false;
            }

            var commonData = currStep.commonData;
            if (true != commonData.limitedInputToMove)
            {
                return true;
            }

            switch (commonData.inputType)
            {
                case TutorialInputType.Touch:
                case TutorialInputType.Dash:
                case TutorialInputType.DoubleDash:
                    {
                        return (TutorialInputType.Touch == type ||
                                TutorialInputType.Dash == type ||
                                TutorialInputType.DoubleDash == type);
                    }

                case TutorialInputType.Hold:
                    {
                        return (TutorialInputType.Hold == type);
                    }
            }

            return false;
        }

        /// <summary>
        /// True only after runTutorialStep has enabled input checks and the current step expects
        /// exactly this type.
        /// </summary>
        bool isCheckableDashes(TutorialInputType type)
        {
            return (true == enableCheckInputType &&
                   type == currStep.commonData.inputType);
        }

        /// <summary>
        /// The flags are cleared before advancing, so a late evade or grab report cannot advance
        /// the next step as well.
        /// </summary>
        void clearInputCheckAndNextStep()
        {
            enableCheckInputType = false;
            _dashCount = 0;

            tryNextStep();
        }

        /// <summary>
        /// For Basic, a cutscene plays first, and on first completion the HUD then shows the reward
        /// built from basicClearResult. Other categories finish at once.
        /// </summary>
        void setFinishTutorial()
        {
            if (TutorialCategory.Basic == _currCategory)
            {
                var account = Account.instance;

                // The reward is shown only the first time. Completion is recorded before the
                // cutscene starts.
                bool showReward = !account.isPlayedTutorial(TutorialCategory.Basic);
                if (showReward)
                {
                    account.completeTutorial(TutorialCategory.Basic);
                }

                // _playing is cleared only inside these callbacks, so isPlaying stays true while
                // the cutscene and reward are showing.
                MonoSingleton<CinemaManager>.instance.playCutScene((object sender, CutsceneEventArgs e) =>
                {
                    if (showReward)
                    {

                        HudController.instance.updateTutorialReward(basicClearResult, () =>
                        {
                            _playing = false;
                            TutorialManager.instance.setFinished();
                        });
                    }
                    else
                    {
                        _playing = false;
                        TutorialManager.instance.setFinished();
                    }
                });
            }
            else
            {
                _playing = false;
                TutorialManager.instance.setFinished();
            }
        }

        /// <summary>
        /// Ends the tutorial without the finish path. _playing is cleared before TutorialManager is
        /// told to stop.
        /// </summary>
        void stopTutorial()
        {
            _playing = false;

            TutorialManager.instance.stopTutorial(true);
        }

        /// <summary>
        /// Picks the UI parent in priority order: an object tagged TutorialCamera, then the HUD
        /// root during play, then the lobby UI camera, and otherwise the first UICamera found.
        /// </summary>
        GameObject getAddRoot()
        {
            var tutorialGo = GameObject.FindWithTag("TutorialCamera");
            if (null != tutorialGo)
            {
                return tutorialGo;
            }

            if (PlayManager.hasInstance() && PlayManager.instance.isPlaying)
            {
                return HudController.instance.tutorialGuiAddRoot;
            }
            else if (SquareManager.hasInstance())
            {
                return GameObject.Find("LobbyMainUICamera");
            }

            var camera = GameObject.FindObjectOfType(typeof(UICamera)) as UICamera;
            return camera.gameObject;
        }

        /// <summary>
        /// Lifetime timer. WaitForSeconds counts scaled time, unlike the unscaled input delay.
        /// </summary>
        IEnumerator tryNextStep(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);

            tryNextStep();
        }

        /// <summary>
        /// Hides every object of every HUD step group. In Basic it also turns off all supporter and
        /// party buttons while the HUD exists.
        /// </summary>
        void hideAllTutorialStepGUIs()
        {
            if (null != guiSteps)
            {
                for (int i = 0; i < guiSteps.Length; ++i)
                {
                    var objs = guiSteps[i].stepObjects;
                    for (int j = 0; j < objs.Length; ++j)
                    {
                        objs[j].SetActive(false);
                    }
                }
            }

            if (TutorialCategory.Basic == _currCategory &&
               HudController.hasInstance())
            {
                var btns = HudController.instance.supporterButtons;
                for (int i = 0; i < btns.Length; ++i)
                {
                    btns[i].setActive(false);
                }

                btns = HudController.instance.partyButtons;
                for (int i = 0; i < btns.Length; ++i)
                {
                    btns[i].setActive(false);
                }
            }
        }

        /// <summary>
        /// Shows the HUD group chosen by the step; 0 means none. Example: activateGuiStep 2 gives
        /// index 1 and turns on guiSteps[1].
        /// </summary>
        void showTutorialStepGUIs()
        {
            if (null != currStep &&
               0 != currStep.commonData.activateGuiStep)
            {
                int index = currStep.commonData.activateGuiStep - 1;

                var objs = guiSteps[index].stepObjects;
                if (null != objs)
                {
                    for (int i = 0; i < objs.Length; ++i)
                    {
                        objs[i].SetActive(true);
                    }
                }

                // The element at index 5 of group 1 is hidden again when the third skill is
                // disabled.
                if (false == PropertyTable.enableThirdSkill && 1 == index)
                {
                    // 히든 튜토리얼 스킬 3번째 버튼 비활성화
                    objs[5].SetActive(false);
                }
                else if (TutorialCategory.Basic == _currCategory && 0 == index)
                {
                    // The supporter layout type is read from PropertyTable, and only the first
                    // Basic group uses it.
                    var type = (TutorialManager.BasicTutorialSupporterType)PropertyTable.getUint32("type.tutorial.supporters");
                    if (TutorialManager.BasicTutorialSupporterType.NormalParty == type)
                    {
                        var account = Account.instance;
                        var btns = HudController.instance.supporterButtons;
                        for (int i = 0; i < btns.Length; ++i)
                        {
                            // 미리 배치된 서브젠더 활성화
                            bool enable =
                                    (0 == i && null != account.mainSupporter) ||
                                    (1 == i && null != account.subSupporter);

                            if (enable)
                            {
                                btns[i].setActive(true);
                            }
                        }
                    }
                    else
                    {
                        // With a raid party, each party button follows the member at the same
                        // index and is switched on or off to match.
                        var manager = SupporterManager.instance;
                        var type2 = manager.selectedRaidPartyType;
                        var party = manager.getRaidParty(type2);
                        var supporters = party.getMembers();

                        var btns = HudController.instance.partyButtons;
                        for (int i = 0; i < btns.Length; ++i)
                        {
                            // 미리 배치된 서브젠더 활성화
                            bool enable = (null != supporters[i]);

                            btns[i].setActive(enable);
                        }
                    }

                    HudController.instance.tutorialUpdateSupporterState();
                }
            }
        }

        /// <summary>
        /// Walks a path stored in reverse order, last element first. With no root, the first
        /// segment is found scene-wide by name; with a root, the first matching name among all its
        /// descendants (including inactive ones and the root itself) is taken. Each match drops one
        /// segment and recurses until one remains, and a segment with no match returns null. The
        /// list is modified.
        /// </summary>
        public static GameObject getTargetObject(GameObject rootObj, List<string> pathes)
        {
            GameObject targetObj = null;
            if (null == rootObj)
            {
                targetObj = GameObject.Find(pathes[pathes.Count - 1]);
                if (null != targetObj && 2 <= pathes.Count)
                {
                    pathes.RemoveAt(pathes.Count - 1);
                    return getTargetObject(targetObj, pathes);
                }
            }
            else
            {
                var children = rootObj.GetComponentsInChildren<Transform>(true);
                string target = pathes[pathes.Count - 1];
                for (int j = 0; j < children.Length; ++j)
                {
                    if (0 == string.Compare(children[j].name, target))
                    {
                        targetObj = children[j].gameObject;

                        if (2 <= pathes.Count)
                        {
                            pathes.RemoveAt(pathes.Count - 1);
                            return getTargetObject(targetObj, pathes);
                        }
                        break;
                    }
                }
            }

            return targetObj;
        }

        /// <summary>
        /// Example: "A/B/C" splits into [A, B, C] and is reversed to [C, B, A], so A is found
        /// first, then B under A, then C under B.
        /// </summary>
        public static GameObject getTargetObject(string targetPath)
        {
            if (string.IsNullOrEmpty(targetPath))
            {
                return null;
            }

            targetPath = checkExExtentions(targetPath);

            var pathes = new List<string>(targetPath.Split('/'));
            pathes.Reverse();

            return getTargetObject(null, pathes);
        }

        /// <summary>
        /// Resolves the path, then returns the UIWidget on the object found, or null when either
        /// lookup fails.
        /// </summary>
        public static UIWidget getTargetWidget(string targetPath)
        {
            if (string.IsNullOrEmpty(targetPath))
            {
                return null;
            }

            targetPath = checkExExtentions(targetPath);

            var targetGo = getTargetObject(targetPath);
            if (null == targetGo)
            {
                return null;
            }

            return targetGo.GetComponent<UIWidget>();
        }

        static string checkExExtentions(string targetPath)
        {
            // no support.
            return targetPath;
        }

        /// <summary>
        /// The subscriber's result is returned to InputManager, and filtered touches report false.
        /// </summary>
        private bool onTouchDelegate(Vector3 position)
        {
            if (!checkEnable(TutorialInputType.Touch))
            {
                return false;
            }

            return eventTouch(position);
        }

        private void onEvadeDelegate(Vector3 position)
        {
            if (!checkEnable(TutorialInputType.Touch))
            {
                return;
            }

            eventEvade(position);
        }

        /// <summary>
        /// Move-by-touch input is repeated only when the current step permits Hold input.
        /// </summary>
        private void onMoveByTouchDelegate(Transform target, Vector3 hitPosition)
        {
            if (!checkEnable(TutorialInputType.Hold))
            {
                return;
            }

            eventMoveByTouch(target, hitPosition);
        }

        #region make_value_for_syncinfo.
        /// <summary>
        /// The dim button is the only press that passes true, so it alone can advance steps limited
        /// to GUI.
        /// </summary>
        public void pressedDimButton()
        {
            if (!enableGuiInput(true))
            {
                return;
            }

            pressedGuiInput();
        }

        /// <summary>
        /// Field presses pass false, so they are ignored on steps limited to GUI.
        /// </summary>
        public void pressedDimField()
        {
            if (!enableGuiInput(false))
            {
                return;
            }

            pressedGuiInput();
        }

        /// <summary>
        /// Popup presses pass false, so they are ignored on steps limited to GUI.
        /// </summary>
        public void pressedPopup()
        {
            if (!enableGuiInput(false))
            {
                return;
            }

            pressedGuiInput();
        }

        /// <summary>
        /// Presses on the popup's dim pass false, so they are ignored on steps limited to GUI.
        /// </summary>
        public void pressedPopupDim()
        {
            if (!enableGuiInput(false))
            {
                return;
            }

            pressedGuiInput();
        }

        /// <summary>
        /// Guide presses pass false, so they are ignored on steps limited to GUI.
        /// </summary>
        public void pressedGuide()
        {
            if (!enableGuiInput(false))
            {
                return;
            }

            pressedGuiInput();
        }
        #endregion make_value_for_syncinfo.

        /// <summary>
        /// Returns whether the touch was handled; onTouchDelegate passes this back to InputManager.
        /// </summary>
        public delegate bool TouchDelegate(Vector3 position);

        public delegate void EvadeDelegate(Vector3 position);

        public delegate void MoveByTouchDelegate(Transform target, Vector3 hitPosition);
    }
}
