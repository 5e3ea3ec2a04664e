using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// Exp potion popup of the inventory. Each potion row (ExpPotionItem) asks the popup, through
	/// these delegates, for the count chosen over all rows and the exp that choice adds.
	/// </summary>
	public class DialogExpPotion : MonoBehaviour
	{
		public delegate int dGetCurPotionCount();
		public delegate uint dGetVirtualExp();
	}
}
