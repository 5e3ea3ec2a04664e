/*
 * Compose screen with a supporter tab and an equipment tab. open redraws the current tab; it runs
 * on returning from another dialog and serves as the compose popup's update callback. The
 * supporter tab draws each row's grade label, stack bar and either a compose or a summon button,
 * plus the essence and summon-stone counts. Compose buttons open ComposePopup for a grade, while
 * summon buttons request a supporter compose for that grade, then redraw and show the summoned
 * supporter. The equipment tab leaves its drawing to UIComposeEquipment.
 */
using System;
using UnityEngine;
using Pelteto;
using Pelteto.Protocol;

namespace Pelteto
{
    public class DialogCompose : DialogBase
    {
        [System.Serializable]
        public struct GUIComposeInfo
        {
            public UILabel gradeComposeLabel;
            public UIProgressBar progress;
            public UILabel stackLabel;

            public GameObject compseButton;

            public GameObject summonButton;
            public UILabel summonAmountLable;

            /// <summary>
            /// Shows the summon button when the stack is full and the compose button otherwise,
            /// never both.
            /// </summary>
            public void isSummonButton(bool overStack)
            {
                compseButton.SetActive(!overStack);
                summonButton.SetActive(overStack);
            }
        }

        [System.Serializable]
        public struct GUIMaterialInfo
        {
            public UISprite icon;
            public UILabel amount;
        }

        [Serializable]
        public struct GUICompose
        {
            public GUIComposeInfo[] composeInfo;

            public GUIMaterialInfo[] essenceInfo;

            public GUIMaterialInfo summonStone;
        }

        private enum ComposeType : int
        {
            Supporter = 0,
            Equipment = 1,
        }

        [SerializeField]
        private GUICompose guiLinker;

        [SerializeField]
        private ComposePopup composePopup;

        [SerializeField]
        private UIComposeEquipment composeEquipment;

        [SerializeField]
        private UIComposeEquipmentPopup composeEquipPopup;

        private GameObject _summonSupporterObject;

        private DialogSummonSupporter _dialogSummonSupporter;

        /// <summary>
        /// Defaults to Supporter, the enum's zero value, so the first open shows the supporter tab.
        /// </summary>
        private ComposeType _currentComposeType;

        public override void onActivateDialogMenu()
        {
            base.onActivateDialogMenu();

            init(L10n.getText("txt_ui_compose"), this.gameObject);

            base.uiUpdate();

            // Assigned only while unset, so after the popup has been used it redraws this dialog
            // through open.
            if (composePopup.updateCallBack == null)
            {
                composePopup.updateCallBack = open;
            }
        }

        public override void backFromOtherDialogMenu()
        {
            base.backFromOtherDialogMenu();

            open();
        }

        public override void onDeactivateDialogMenu()
        {
            base.onDeactivateDialogMenu();
        }

        public override void closeDialogMenu()
        {
            base.closeDialogMenu();
        }

        public void open()
        {
            changeTab(_currentComposeType);

            // The back-button hook and the game info UI are wired only the first time.
            if (composeEquipPopup.onPreventBackButton == null)
            {
                composeEquipPopup.onPreventBackButton = preventBackButton;
                composeEquipPopup.setGameInfoUI(this.getDialogUI());
            }
        }

        void changeTab(ComposeType type)
        {
            _currentComposeType = type;
            switch (type)
            {
                case ComposeType.Supporter:
                    updateSupporterUI();
                    break;
                case ComposeType.Equipment:
                    updateEquipmentUI();
                    break;
            }
        }

        void updateSupporterUI()
        {
            updateCardStack();
            updateComposeButton();
            updateMaterial();
        }

        void updateEquipmentUI()
        {
            composeEquipment.updateContents();
        }

        /// <summary>
        /// Row i labels grade 5-i but reads the stack and maximum for grade 4-i, the same grade
        /// updateComposeButton uses. For example, row 0 is labeled grade 5 and shows grade 4's
        /// stack.
        /// </summary>
        void updateCardStack()
        {
            var account = Singleton<Account>.instance;

            for (int i = 0; i < guiLinker.composeInfo.Length; ++i)
            {
                var grade = (ItemGrade.Value)(5 - i);

                var gradeName = Colors.makeColorNGUIText(ItemGrade.getText(grade), Colors.getGradeColor(grade));
                guiLinker.composeInfo[i].gradeComposeLabel.text = string.Format(L10n.getText("txt_ui_compose_supportergrade"), gradeName);

                var stack = account.getComposeStack(grade - 1);
                var maxStack = ContentHelper.Compose.getGradeMaxStack(grade - 1);

                guiLinker.composeInfo[i].stackLabel.text = string.Format("{0}/{1}", stack, maxStack);

                float progressvalue = 0f;
                // A zero stack gives an empty bar; otherwise, for example, 3 of 10 gives 0.3.
                if (stack > 0)
                    progressvalue = (float)stack / maxStack;

                guiLinker.composeInfo[i].progress.value = progressvalue;
            }
        }

        void updateComposeButton()
        {
            var account = Singleton<Account>.instance;

            for (int i = 0; i < guiLinker.composeInfo.Length; ++i)
            {
                // Summon replaces compose once the stack reaches that grade's maximum.
                guiLinker.composeInfo[i].isSummonButton(
                    (account.getComposeStack((ItemGrade.Value)(4 - i)) >= ContentHelper.Compose.getGradeMaxStack((ItemGrade.Value)(4 - i)))
                    );

                var templet = BaseDataTable<SupporterComposeTable, SupporterComposeTemplate, ItemGrade.Value>.instance.getTemplate((ItemGrade.Value)(4 - i));
                // The summon cost label comes from the template's needStone.
                guiLinker.composeInfo[i].summonAmountLable.text = L10n.toIntString(templet.needStone);
            }
        }
        void updateMaterial()
        {
            var account = Singleton<Account>.instance;

            //enhance 정수
            for (int i = 0; i < 7; ++i)
            {
                // The loop index is both the ElementType for the icon and the second argument of
                // the essence data code, so essenceInfo needs at least seven entries.
                var dataCode = ConsumableItemCode.getDataCode(5, i);
                guiLinker.essenceInfo[i].icon.spriteName = ContentHelper.Essence.getEssenceIconName((ElementType)i);
                guiLinker.essenceInfo[i].amount.text = L10n.toIntString(account.inventory.getConsumeItemAmount(dataCode));
            }

            var summonStoneDataCode = ConsumableItemCode.getDataCode(5, 201);
            // Summon stones are read through getItemAmount, while essences use
            // getConsumeItemAmount.
            int stoneAmount = account.inventory.getItemAmount(summonStoneDataCode);
            guiLinker.summonStone.amount.text = L10n.toIntString(stoneAmount);

        }

        void showSummonSupporter(DataCode.Value supporterCode)
        {
            // activate fills _summonSupporterObject using the "SummonSupporter" name under this
            // transform, and the returned dialog then shows the given supporter.
            _dialogSummonSupporter = base.activate<DialogSummonSupporter>(ref _summonSupporterObject, "SummonSupporter", this.transform);
            _dialogSummonSupporter.update(supporterCode, false, false, false);
        }

        void summonCompose(ItemGrade.Value grade)
        {
            // The stack, materials and buttons are redrawn only in the callback, once the compose
            // result arrives, and before the summoned supporter is shown.
            MonoSingleton<ContentManager>.instance.reqSupporterCompose(grade, delegate (DataCode.Value dataCode)
            {
                updateCardStack();
                updateMaterial();
                updateComposeButton();
                showSummonSupporter(dataCode);
            });
        }


        /// <summary>
        /// Each compose button opens the popup for a fixed grade; the summon buttons below do the
        /// same through summonCompose.
        /// </summary>
        public void gevLegendCompose()
        {
            composePopup.open(ItemGrade.Value.Legend);
        }

        public void gevArtifactCompose()
        {
            composePopup.open(ItemGrade.Value.Artifact);
        }

        public void gevMasterpieceCompose()
        {
            composePopup.open(ItemGrade.Value.Masterpiece);
        }

        public void gevNormalCompose()
        {
            composePopup.open(ItemGrade.Value.Normal);
        }

        public void gevSupporterTab()
        {
            changeTab(ComposeType.Supporter);
        }

        public void gevEquipmentTab()
        {
            changeTab(ComposeType.Equipment);
        }

        public void gevSummonLegend()
        {
            summonCompose(ItemGrade.Value.Legend);
        }

        public void gevSummonArtifact()
        {
            summonCompose(ItemGrade.Value.Artifact);
        }

        public void gevSummonMasterpiece()
        {
            summonCompose(ItemGrade.Value.Masterpiece);
        }

        public void gevSummonNormal()
        {
            summonCompose(ItemGrade.Value.Normal);
        }
    }
}
