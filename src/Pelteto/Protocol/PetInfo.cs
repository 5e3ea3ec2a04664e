using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class PetResult
	{
        public List<PetInfo>    pet_list;
        /// <summary>
        /// The passive skill list comes separately from the pet list in the same reply.
        /// </summary>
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
		/// <summary>
		/// Gold balance after combining, sent as a long.
		/// </summary>
		public long			gold;
        public List<PetPassiveSkill>   skills;
	}

}
