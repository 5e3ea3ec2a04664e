/*
 * Holds one tutorial step as three groups of settings copied from a schema row: common behaviour,
 * popup layout and input indicator. The constructor fills every field except callTarget and
 * targetWidget, which it leaves null; only their paths come from the row.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One step of a tutorial, read from its tutorial_t row. Targets found in the scene at run time
    /// (callTarget, targetWidget) are kept on the step.
    /// </summary>
    public class TutorialStep
    {
        /// <summary>
        /// General step settings: display and input kinds, pause and save flags, timings, and the
        /// names of the objects, functions, waves and gates the step refers to.
        /// </summary>
        public class CommonData
        {
            public string stepName;
            public string guideTextures;
            public TutorialInputType inputType;
            public TutorialDisplayType displayType;
            public bool enablePause;
            public bool savePoint;
            public bool limitedInputToMove;
            public bool limitedInputToGUI;
            public bool showSkipButton;
            public int activateGuiStep;
            public uint eventDialogID;
            public float lifeTime;
            public float messageTime;
            public string requiredObject;
            public string callTargetPath;
            public GameObject callTarget;
            public string function;
            public string lauchTargetWaveName;
            public string openTargetGateName;
        }

        /// <summary>
        /// Where the popup sits and how its arrow looks, with the path of the widget it points at.
        /// </summary>
        public class PopupData
        {
            public byte positionType;
            public byte arrowType;
            public uint arrowSize;
            public string targetWidgetPath;
            public UIWidget targetWidget;
        }

        /// <summary>
        /// Placement and flip of the input indicator, and the delay read from indicator_show_delay.
        /// </summary>
        public class InputData
        {
            public byte indicatorPosType;
            public bool indicatorFlip;
            public float inputDisplayDuration;
        }

        /// <summary>
        /// These are created inline, so the three groups already exist when the constructor writes
        /// into them.
        /// </summary>
        public CommonData commonData = new CommonData();
        public PopupData popupData = new PopupData();
        public InputData inputData = new InputData();

        public TutorialStep(Schemas.tutorial_t entry)
        {
            commonData.stepName = entry.step_name;
            commonData.guideTextures = entry.guide_textures;
            // Numeric codes from the row are cast straight to the enums with no range check, so an
            // unknown code becomes an unnamed enum value.
            commonData.inputType = (TutorialInputType)entry.input_type;
            commonData.displayType = (TutorialDisplayType)entry.display_type;
            // Flags are stored as numbers in the row, and any non-zero value counts as true.
            commonData.enablePause = 0 != entry.pause;
            commonData.savePoint = 0 != entry.save_point;
            commonData.limitedInputToMove = 0 != entry.input_limit_to_move;
            commonData.limitedInputToGUI = 0 != entry.input_limit_to_gui;
            commonData.showSkipButton = 0 != entry.show_skip_btn;
            commonData.activateGuiStep = entry.active_gui_step;
            commonData.eventDialogID = entry.dialog_id;
            commonData.lifeTime = entry.life_time;
            commonData.messageTime = entry.message_time;
            commonData.requiredObject = entry.required_object;
            commonData.callTargetPath = entry.call_target_object;
            commonData.function = entry.call_func;
            commonData.lauchTargetWaveName = entry.target_wave;
            commonData.openTargetGateName = entry.target_gate;

            popupData.positionType = entry.popup_position_type;
            popupData.arrowType = entry.arrow_type;
            popupData.arrowSize = entry.arrow_size;
            popupData.targetWidgetPath = entry.target_widget_name;

            inputData.indicatorPosType = entry.input_indicator_pos_type;
            inputData.indicatorFlip = 0 != entry.input_indicator_flip;
            inputData.inputDisplayDuration = entry.indicator_show_delay;
        }
    }
}
