/*
 * Shows the outcome of a pet skill mix in three pet panels. setResult activates the panel, derives
 * the result pet's lock marks from the count of locked options, and fills the before, material and
 * result panels through setPet. setPet writes each passive skill's grade-coloured description and
 * shows a lock icon only where the skill is valid and marked.
 */
using UnityEngine;

namespace Pelteto {
	/// <summary>
	/// Result panel of a skill mix: the base pet before, the material and the base pet after, with
	/// the skills that were locked marked.
	/// </summary>
	public class UIPetMixingResult : MonoBehaviour {
		[System.Serializable]
		public struct GUIMixResultPet {
			public PetCardGridItem petIcon;
			public UILabel[] descs;
			public GameObject[] locks;
		}
		[System.Serializable]
		public struct GUIMixingResult {
			public GUIMixResultPet before;
			public GUIMixResultPet material;
			public GUIMixResultPet result;
		}

		[SerializeField] private GUIMixingResult guiLink;

		public void setResult(PetData beforePet, bool isBeforeEquiped, PetData materialPet, bool isMaterialEquiped,
			PetData resultPet, bool isResultEquiped, bool[] optionLocks)
		{
			gameObject.SetActive(true);

			// Only the number of locks carries over. With optionLocks {false, true, true},
			// lockCount is 2 and resultLocks becomes {true, true, false}.
			int lockCount = 0;
			bool[] resultLocks = new bool[optionLocks.Length];
			for (int i = 0; i < optionLocks.Length; i++) {
				if (optionLocks[i]) ++lockCount;
			}
			// The locked skills are kept and come first on the mixed pet.
			for (int i = 0; i < lockCount; i++) {
				resultLocks[i] = true;
			}

			setPet(guiLink.before, beforePet, isBeforeEquiped, optionLocks);
			// The material gets null locks, so none of its lock icons show.
			setPet(guiLink.material, materialPet, isMaterialEquiped, null);
			setPet(guiLink.result, resultPet, isResultEquiped, resultLocks);
		}

		public void gevClose()
		{
			gameObject.SetActive(false);
		}

		private void setPet(GUIMixResultPet ui, PetData petData, bool isEquiped, bool[] locks)
		{
			ui.petIcon.setPetData(petData, isEquiped);

			var opts = petData.passiveSkill;
			for (int i = 0; i < ui.descs.Length; i++) {
				// Slots past the end of the pet's skill array, or holding an invalid code, get
				// empty text.
				bool isValidOpt = opts.Length > i && DataCode.isValid(opts[i]);
				if (isValidOpt) {
					EquipOptionTemplate option = EquipOptionTable.instance.getTemplate(opts[i]);
					Color color = Colors.getOptionGradeColor(option.equipOptionGrade);
					ui.descs[i].text = Colors.makeColorNGUIText(L10n.parseDescText(option.getBuffCode(), 0, color), color);
				} else {
					ui.descs[i].text = string.Empty;
				}
				if (ui.locks != null && i < ui.locks.Length) {
					ui.locks[i].SetActive(isValidOpt && locks != null && i < locks.Length && locks[i]);
				}
			}
		}
	}
}
