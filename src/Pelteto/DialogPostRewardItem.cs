using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// One reward row of the post and reward popups: the item icon with its count, and the item
	/// name when asked for.
	/// </summary>
	public class DialogPostRewardItem : MonoBehaviour
	{
		[SerializeField]
		private Transform iconRoot;
		[SerializeField]
		private UILabel nameLabel;
		[SerializeField]
		private UILabel countLabel;

		private GameObject _iconObject;

		public void setData(DataCode.Value itemCode, int itemCount, bool showName = true)
		{
			InventoryItemIcon icon = GUIObject.activate<InventoryItemIcon>(ref _iconObject, "InventoryItemIcon", iconRoot);
			icon.setItemInfo(itemCode);

			if (null != nameLabel)
			{
				nameLabel.gameObject.SetActive(showName);
				nameLabel.text = L10n.getDataCodeName(itemCode);
			}
			countLabel.text = "x" + itemCount.toIntString();
		}
	}
}
