/*
 * Plays the pet summon sequence and then reveals the summoned pet. Awake creates the effect once
 * under the gacha parent and routes both the animation event and its skip to showSummonedPet.
 * update loads the pet model and template, fills the info labels and starts the effect. The reveal
 * turns on the entity camera, the result UI and the close button, and gevClose hides the result UI
 * and the whole window.
 */
using System;
using UnityEngine;

namespace Pelteto
{
    public class SummonPet : MonoBehaviour
    {
        public delegate void CallbackEventEnded();

        [Serializable]
        private struct GUISummonPet
        {
            public GameObject summonFx;

            public Transform animGachaParent;

            public UIButton closeButton;

            public ShowWindowAvatar showWindowAvatar;

            public UIWidget anchorBase;

            public Camera entityCamera;
        }

        [Serializable]
        private struct GUISummonPetInfo
        {
            public GameObject itemIcon;

            public GameObject itemIconParent;

            public UILabel activeSkill;

            public UILabel activeDesc;

            public UILabel[] passiveDesc;

            public UILabel petGrade;

            public UILabel petName;
        }

        [Serializable]
        private struct GUIPetSummonResult
        {
            /// <summary>
            /// Objects shown only once the pet is revealed; toggleResult switches all of them
            /// together.
            /// </summary>
            public GameObject[] toggleUIs;
        }

        [SerializeField]
        private GUISummonPet guiLinker;

        [SerializeField]
        private GUISummonPetInfo guiPetInfo;

        [SerializeField]
        private GUIPetSummonResult guiResult;

        private CallbackEventEnded eventEnded;

        private PetData _petData;

        private PetTemplate _petTemplate;

        private InventoryItemIcon _petIcon;

        private GameObject _petIconObject;

        private PetGacha _petGacha;

        private GameObject _summonFx;

        private GuiAnimationEventHandler _animEventHandler;

        private Camera _fxCamera;

        private void Awake()
        {
            // Scale factor relative to a 1280x720 layout: height/width * 1280/720. A 1920x1080
            // screen gives 1.0, while a 1024x768 one gives 0.75*1.78, about 1.33, which enlarges
            // both the position and the scale of the effect parent.
            float reflectionPositionScale = Screen.height / (float) Screen.width * 1280f / 720f;
            guiLinker.animGachaParent.localPosition *= reflectionPositionScale;
            guiLinker.animGachaParent.localScale *= reflectionPositionScale;
            GUIDepthObject gUIDepthObject = gameObject.GetComponent<GUIDepthObject>();
            gUIDepthObject.closeEvent = null;
            // Height follows the screen aspect from the current width, rounded up, so the anchor
            // has the screen's shape.
            guiLinker.anchorBase.height =
                Mathf.CeilToInt(guiLinker.anchorBase.width * (Screen.height / (float) Screen.width));
            _summonFx = Unity.instantiate(guiLinker.summonFx, guiLinker.animGachaParent);
            _petGacha = _summonFx.GetComponent<PetGacha>();
            _animEventHandler = _summonFx.GetComponent<GuiAnimationEventHandler>();
            // Both the animation event and a skip end in showSummonedPet, so the reveal happens
            // either way.
            _animEventHandler.animationEvent = showSummonedPet;
            _animEventHandler.doWhenSkip = showSummonedPet;
            UIButton component = guiLinker.animGachaParent.GetComponent<UIButton>();
            _animEventHandler.setSkipButton(component);
            _fxCamera = _summonFx.GetComponentInChildren<Camera>();
            // Result UI starts hidden until the reveal.
            toggleResult(false);
        }

        /// <summary>
        /// The entity camera is switched off so the model stays hidden during the animation.
        /// loadPet must run before updatePetInfo, because updatePetInfo reads _petTemplate.
        /// </summary>
        public void update(PetData petData)
        {
            _petData = petData;
            gameObject.SetActive(true);
            if (null != _animEventHandler)
            {
                _animEventHandler.enableSkipBtn();
            }

            guiLinker.entityCamera.enabled = false;
            loadPet(_petData.getDataCode());
            updatePetInfo();
            _summonFx.SetActive(true);
            _petGacha.play();
        }

        /// <summary>
        /// Looks up the pet template and loads its NPC model into the show window. The loaded
        /// character is then parented under that window's object.
        /// </summary>
        private void loadPet(DataCode.Value petCode)
        {
            _petTemplate = null;
            _petTemplate = BaseDataTable<PetTable, PetTemplate, DataCode.Value>.instance.getTemplate(petCode);
            guiLinker.showWindowAvatar.loadNpc(_petTemplate.npcCode, true);
            BaseCharacter loadedCharacter = guiLinker.showWindowAvatar.loadedCharacter;
            loadedCharacter.gameObject.transform.parent = guiLinker.showWindowAvatar.gameObject.transform;
        }

        /// <summary>
        /// The icon is created on first use and reused on later updates. The active skill text is
        /// cleared when the skill group code is invalid.
        /// </summary>
        private void updatePetInfo()
        {
            if (null == _petIcon)
            {
                _petIcon = GUIObject.activate<InventoryItemIcon>(ref _petIconObject, "InventoryItemIcon",
                    guiPetInfo.itemIconParent.transform);
            }

            _petIcon.setItemInfo(_petTemplate.petCode);
            DataCode.Value mainSkillCode = (DataCode.Value) _petTemplate.activeSkillGroup;
            if (DataCode.isValid(mainSkillCode))
            {
                guiPetInfo.activeSkill.text = L10n.getDataCodeName(mainSkillCode);
                guiPetInfo.activeDesc.text =
                    L10n.parseSubDescText(mainSkillCode, 1, Colors.normalColor, 1, 4);
            }
            else
            {
                guiPetInfo.activeSkill.text = string.Empty;
                guiPetInfo.activeDesc.text = string.Empty;
            }

            DataCode.Value[] passiveSkill = _petData.passiveSkill;
            int i = 0;
            // One label per slot: slot i shows the i-th passive skill's buff description in its
            // grade color. A slot stays empty when the pet has fewer skills or the code is
            // invalid, and skills beyond the label count are not shown.
            for (int num = guiPetInfo.passiveDesc.Length; i < num; i++)
            {
                if (passiveSkill.Length > i && DataCode.isValid(passiveSkill[i]))
                {
                    EquipOptionTemplate template = BaseDataTable<EquipOptionTable, EquipOptionTemplate, DataCode.Value>
                        .instance.getTemplate(passiveSkill[i]);
                    DataCode.Value buffCode = template.getBuffCode();
                    guiPetInfo.passiveDesc[i].text = Colors.makeColorNGUIText(L10n.getDataCodeDesc(buffCode),
                        Colors.getGradeColor((ItemGrade.Value) template.equipOptionGrade));
                }
                else
                {
                    guiPetInfo.passiveDesc[i].text = string.Empty;
                }
            }

            // Shows the grade name in its grade color, followed by the localized pet word.
            guiPetInfo.petGrade.text = $"{Colors.makeColorNGUIText(ItemGrade.getText((ItemGrade.Value) _petData.grade), Colors.getGradeColor((ItemGrade.Value) _petData.grade))} {L10n.getText("txt_ui_pet")}";
            guiPetInfo.petName.text = L10n.getDataCodeName(_petTemplate.npcCode);
        }

        private void toggleResult(bool on)
        {
            int i = 0;
            for (int num = guiResult.toggleUIs.Length; i < num; i++)
            {
                guiResult.toggleUIs[i].SetActive(on);
            }
        }

        /// <summary>
        /// The reveal shows the model through the entity camera and the result UI. It also disables
        /// the skip button and enables the close button.
        /// </summary>
        private void showSummonedPet()
        {
            guiLinker.entityCamera.enabled = true;
            toggleResult(true);
            _animEventHandler.disableSkipBtn();
            guiLinker.closeButton.enabled = true;
        }

        /// <summary>
        /// Enables the close button right away, without waiting for showSummonedPet.
        /// </summary>
        public void gevSkip()
        {
            _petGacha.skip();
            guiLinker.closeButton.enabled = true;
        }

        /// <summary>
        /// Hides the result UI first, so the next update starts from the pre-reveal state.
        /// </summary>
        public void gevClose()
        {
            toggleResult(false);
            gameObject.SetActive(false);
        }
    }
}
