/*
 * Serializable pet payloads. PetInfo keeps the pet group in petCode and the grade separately.
 * petDataCode combines the two through PetCode, and petGroupCode is a plain cast of petCode.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class PetResult
	{
        public List<PetInfo>    pet_list;
        public List<PetPassiveSkill>    skills;
	}

	[Serializable]
	public class EvolutionPetResult
	{
        /// <summary>
        /// 상속된 스킬
        /// </summary>
        public DataCode.Value skillCode;
        /// <summary>
        /// 진화 확률 밝히기
        /// </summary>
        public int brightener;
	}
    
	[Serializable]
	public class CombineSkillPetResult
	{
		public long			gold;
        public List<PetPassiveSkill>   skills;
	}

	/// <summary>
	/// One pet; petCode holds the pet group, petDataCode joins it with the grade.
	/// </summary>
	[Serializable]
	public class PetInfo
	{
		public ulong petId;
		public uint petCode;
		/// <summary>
		/// These defaults hold for an empty PetInfo: grade and skill level start at 1, party number
		/// and slot at -1.
		/// </summary>
		public byte grade = 1;
		public byte lockState;
		public sbyte partyNo = -1;
		public sbyte slot = -1;
		public DataCode.Value activeSkill;
		public byte skillLevel = 1;
		public ushort activePoint;
		public DateTime lastUseAPTime;

		public PetInfo()
		{
		}

		/// <summary>
		/// Copies the fields SimplePetInfo carries. lockState, partyNo and activeSkill keep their
		/// defaults.
		/// </summary>
		public PetInfo(SimplePetInfo info)
		{
			petId = info.petId;
			petCode = info.petCode;
			grade = info.grade;
			slot = info.slot;
			skillLevel = info.skillLevel;
			activePoint = info.activePoint;
			lastUseAPTime = info.lastUseAPTime;
		}

		public DataCode.Value petGroupCode {
			get { return (DataCode.Value)petCode; }
			set { petCode = (uint)value; }
		}

		/// <summary>
		/// The getter combines petCode and grade. The setter keeps only the group part and leaves
		/// grade unchanged, so assigning a code of another grade does not change grade.
		/// </summary>
		public DataCode.Value petDataCode {
			get { return PetCode.getDataCode(petCode, grade); }
			set { petCode = (uint)PetCode.getPetGroupCode(value); }
		}
	}
}
