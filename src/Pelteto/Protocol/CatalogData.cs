using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// One catalog entry: an equipment (dataCode) or a supporter (supporterId); hasReward is nonzero
	/// while its reward is still to be taken.
	/// </summary>
	[Serializable]
	public class CatalogData
	{
		public DataCode.Value dataCode;
		public int supporterId;
		public byte hasReward;
	}
}
