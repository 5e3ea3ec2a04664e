using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// One passive skill of a pet; slot is 1-based (1 to 5).
	/// </summary>
	[Serializable]
	public class PetPassiveSkill
	{
		public PetId petId;
		public byte slot;
		public DataCode.Value skillCode;
	}
}
