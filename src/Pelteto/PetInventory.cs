/*
 * Keeps the owned pets, one per non-zero PetId, plus a separate list of pet ids marked as new.
 * addPet skips null, zero-id and duplicate entries, and can register the id as new. updateNewPets
 * copies the new-id list onto the stored PetData flags, and removeNewPetKeys clears both. Capacity
 * comes from a base count plus purchased expansions.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pelteto {
	public class PetInventory {
		List<PetData> _pets = new List<PetData>();

		//New 펫 아이템 추가
		List<PetId> _newPetKeys = new List<PetId>();

		public bool hasNewPet {
			get { return _newPetKeys.Count > 0; }
		}

		public int petCount {
			get { return _pets.Count; }
		}

		/// <summary>
		/// Only the pets are cleared; ids marked as new stay.
		/// </summary>
		public void initPetInventory() {
			_pets.Clear();
		}

		public void addNewId(PetId petId) {
			// Non-positive ids are ignored, and an id is stored at most once.
			if(petId <= 0) {
				return;
			}
			
			for(int i = 0, icount = _newPetKeys.Count; i < icount; ++i) {
				if(_newPetKeys[i] == petId) {
					return;
				}
			}

			_newPetKeys.Add(petId);
		}
		
		public void removeNewId(PetId petId) {
			if(petId <= 0) {
				return;
			}
			
			_newPetKeys.Remove(petId);
		}

		/// <summary>
		/// Only sets flags; pets whose ids are not in the list keep their current isNew value.
		/// </summary>
		public void updateNewPets() {
			for(int i = 0, icount = _newPetKeys.Count; i < icount; ++i) {
				for (int k = 0, kcount = _pets.Count; k < kcount; ++k) {
					if (_pets[k].petId == _newPetKeys [i]) {
						_pets[k].isNew = true;
						break;
					}
				}
			}
		}

		public bool isNewPetKey(PetId petId) {
			for(int i = 0, icount = _newPetKeys.Count; i < icount; ++i) {
				if(_newPetKeys[i] == petId) {
					return true;
				}
			}
			return false;
		}

		public bool hasPet(PetId petId)
		{
			for(int i = 0, icount = _pets.Count; i < icount; ++i) {
				if(_pets[i].petId == petId) {
					return true;
				}
			}
			return false;
		}

		public void removeNewPetKeys() {
			_newPetKeys.Clear();

			for (int i = 0; i < _pets.Count; ++i) {
				_pets[i].isNew = false;
			}
		}

		/// <summary>
		/// Null data and a zero id are ignored, and a pet whose id is already stored is not added
		/// again.
		/// </summary>
		public void addPet(PetData petData, bool isNew = false) {
			if(petData == null) {
				return;
			}
			
			if(petData.petId == 0) {
				return;
			}

			petData.isNew = isNew;

			int index = _pets.FindIndex((PetData entry) => { return entry.petId == petData.petId; });
			if(index >= 0) {
				return;	// 이미 추가되어 있을 경우 무시
			}
			
			_pets.Add(petData);
			
			if(isNew) {
				addNewId(petData.petId);
			}
		}

		/// <summary>
		/// The pet's id stays in the new-id list if it was there.
		/// </summary>
		public void removePet(PetId petId) {
			int index = _pets.FindIndex((PetData entry) => { return entry.petId == petId; });
			if(index >= 0) {
				_pets.RemoveAt(index);
			}
		}

		/// <summary>
		/// Expects the pet to be present, since getPetByPetId returns null for a zero or unknown
		/// id.
		/// </summary>
		public void updateEvolvedPetData(PetId petId, DataCode.Value newPassiveSkill) {
			PetData petData = getPetByPetId (petId);
			petData.updateEvolvedPetData (newPassiveSkill);
			petData.updateEvolvedActivePoint ();
		}

		public PetData getPetByPetId(PetId petId) {
			if(petId == 0) {
				return null;
			}

			int index = _pets.FindIndex((PetData entry) => { return entry.petId == petId; });
			if(index >= 0) {
				return _pets[index];
			}
			
			return null;
		}

		/// <summary>
		/// Only the empty case is handled; any other out-of-range index makes the List indexer
		/// throw.
		/// </summary>
		public PetData getPetByIndex(int index) {
			if(_pets.Count == 0) {
				return null;
			}
			return _pets[index];
		}

		/// <summary>
		/// Returns a copy, so changing the array does not change the inventory.
		/// </summary>
		public PetData[] getPets() {
			return _pets.ToArray();
		}
		
		public int getMaxInvenSlotCount() {
			// For example, a base of 20 and two expansions of 5 each give 30 slots.
			return (int)PropertyTable.inventoryPetMaxCount + Account.instance.petExpandCount * (int)PropertyTable.petExpandAmount;
		}
		
		public bool isFull() {
			int petCount = _pets.Count;
			int petMaxCount = getMaxInvenSlotCount();
			
			// Counts above the maximum also report full.
			if(petCount < petMaxCount) {
				return false;
			}
			
			return true;
		}

	}
}
