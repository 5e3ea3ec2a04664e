/*
 * Reports clicks on a grid item together with the item's position among its siblings. Start
 * computes that index once, so later reordering is not reflected. OnClick passes the index to
 * every subscriber of eventClicked.
 */
using UnityEngine;

namespace Pelteto
{
	public class GridItemClick : MonoBehaviour
	{
		public delegate void CallbackDelegate(int index);

		public int itemIndex
		{
			get;
			private set;
		}

		public event GridItemClick.CallbackDelegate eventClicked;

		private void Start()
		{
			this.itemIndex = 0;
			Transform parent = base.transform.parent;
			int childCount = parent.childCount;
			for (int i = 0; i < childCount; i++)
			{
				Transform child = parent.GetChild(i);
				if (child == base.transform)
				{
					break;
				}
				this.itemIndex = i + 1;
			}
		}

		public void OnClick()
		{
			if (this.eventClicked != null)
			{
				this.eventClicked(this.itemIndex);
			}
		}
	}
}
