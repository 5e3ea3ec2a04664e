using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// The item a shop purchase gave.
	/// </summary>
	[Serializable]
	public class ShopItemResult
	{
		public ItemInfo item;
	}
}
