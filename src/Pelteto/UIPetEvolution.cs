/*
 * Shows the evolution panel: the chosen base pet, the light stones it needs against those held,
 * and a preview of the pet one grade higher. Pressing the base card goes through the inherited
 * tooltip delegate, and the remove and evolve buttons just raise delegates, so the parent screen
 * does the actual work.
 */
namespace Pelteto
{
	public class UIPetEvolution : UIPetBase
	{
        #region declare delegates
        /// <summary>
        /// Raised by the evolve button; the panel itself performs no evolution.
        /// </summary>
        public delegate void onEvolution();
        #endregion

        #region type definitions
        /// <summary>
        /// The release button, light stone row and result preview are shown only while a base pet
        /// is set.
        /// </summary>
        [System.Serializable]
        public struct GUIEvolution
		{
			public UnityEngine.GameObject basePetRoot;
			public PetCardGridItem basePetIcon;
			public UnityEngine.GameObject releaseButton;
            public UnityEngine.GameObject lightStoneRoot;
			public UILabel lightStoneAmount;

            public UnityEngine.GameObject resultPetRoot;
            public InventoryItemIcon resultPetIcon;

		}
		#endregion

		#region fields
		public onEvolution OnEvolution;
		[UnityEngine.SerializeField] private GUIEvolution guiLink;
		#endregion

		#region functions
		/// <summary>
		/// Wiring happens in Awake, so card presses reach showBasePetTooltip from the start.
		/// </summary>
		private void Awake()
		{
			guiLink.basePetIcon.OnCardPressed = showBasePetTooltip;
		}

        /// <summary>
        /// A null pet clears the panel in the same way as removeBasePet.
        /// </summary>
        public void setBasePet(PetData petData, bool isEquiped)
		{
			if(petData == null)
			{
				guiLink.basePetIcon.reset();
                guiLink.releaseButton.SetActive(false);
                guiLink.lightStoneRoot.SetActive(false);
                guiLink.resultPetRoot.SetActive(false);
                return;
			}

			var grade = petData.grade;
			guiLink.basePetIcon.setPetData(petData, isEquiped);
			guiLink.releaseButton.SetActive(true);
			guiLink.lightStoneRoot.SetActive(true);
            var req = 0u;
            var acc = Singleton<Account>.instance.lightStoneAmount;
            // Only grades below 5 have a light stone requirement. From 5 upward, req stays 0 and
            // the label compares held stones against 0.
            if(5 > grade)
            {
                req = PropertyTable.getRequiredLightStone((ItemGrade.Value)petData.grade);
            }
            // Text is "held/required", white when enough and red otherwise, so 3 held against 5
            // needed shows a red "3/5".
            guiLink.lightStoneAmount.text = Colors.makeColorNGUIText(string.Format("{0}/{1}", acc, req), req <= acc ? UnityEngine.Color.white : UnityEngine.Color.red);

            if (5 <= grade)
            {
                guiLink.resultPetRoot.SetActive(false);
            }
            else
            {
                guiLink.resultPetRoot.SetActive(true);
                // The preview keeps the base pet's group, id, lock state and skills, with the
                // grade one higher and the data code for that group and grade. For example, a
                // grade 3 pet previews the grade 4 code.
                var resultGrade = grade + 1;
                var resultPetCode = PetCode.getDataCode((uint)PetCode.getPetGroupCode(petData.getDataCode()), resultGrade);

                var resultPetInfo = new Protocol.PetInfo();
                resultPetInfo.petDataCode = resultPetCode;
                resultPetInfo.petGroupCode = (DataCode.Value)PetCode.getPetGroupCode(resultPetCode);
                resultPetInfo.petId = (ulong)petData.petId;
                resultPetInfo.grade = (byte)resultGrade;
                resultPetInfo.lockState = petData.lockState;
                resultPetInfo.skillLevel = petData.skillLevel;
                resultPetInfo.activeSkill = petData.activeSkill;
                guiLink.resultPetIcon.setPetInfo(new PetData(resultPetInfo), false, false);
            }
		}

		public void removeBasePet()
		{
			guiLink.basePetIcon.reset();
			guiLink.releaseButton.SetActive(false);
			guiLink.lightStoneRoot.SetActive(false);
            guiLink.resultPetRoot.SetActive(false);
        }
		#endregion

		#region UI Event functions
		/// <summary>
		/// Both buttons only raise their delegates, and do nothing when none is set.
		/// </summary>
		public void gevRemoveBasePet()
		{
			if (OnRemoveBasePet == null)
				return;

			OnRemoveBasePet();
		}

		public void gevEvolution()
		{
			if (OnEvolution == null)
				return;

			OnEvolution();
		}
		#endregion

	}

}
