/*
 * Manages the children of a UIGrid as items cloned from one template object, addressed by their
 * child index. Awake caches the transform and grid, and loads the template by prefab name when
 * none is assigned. Adding clones the template under this transform. Removing destroys children.
 * Both can re-lay out the grid afterwards. Disabling the component clears every item.
 */
using System;
using UnityEngine;

namespace Pelteto
{
	public class GridController : MonoBehaviour
	{
		public GameObject item;

		[SerializeField]
		private string itemPrefabName;

		private Transform _transform;

		public UIGrid grid
		{
			get;
			private set;
		}

		private void Awake()
		{
			this._transform = base.transform;
			this.grid = base.GetComponent<UIGrid>();
			// The named prefab is loaded only when no template was assigned in the Inspector.
			if (this.item == null && !string.IsNullOrEmpty(this.itemPrefabName))
			{
				this.item = MonoSingleton<ResourceManager>.instance.loadGuiPrefab(this.itemPrefabName);
			}
			Unity.setHierarchyCapacity(this._transform, 256);
		}

		private void OnDisable()
		{
			this.removeAllItem();
		}

		public GameObject addItem(bool shouldReposit = true)
		{
			// Re-caches the transform so adding still works if this runs before Awake.
			this._transform = base.transform;
			GameObject gameObject = Unity.instantiate(this.item, this._transform);
			if (shouldReposit)
			{
				this.reposition();
			}
			return gameObject;
		}

		public GameObject getChildObjectInItem(GameObject source, string strName)
		{
			Transform[] componentsInChildren = source.GetComponentsInChildren<Transform>();
			Transform[] array = componentsInChildren;
			for (int i = 0; i < array.Length; i++)
			{
				Transform transform = array[i];
				if (transform.name == strName)
				{
					return transform.gameObject;
				}
			}
			return null;
		}

		public GameObject getItemObject(int index)
		{
			// An out-of-range index yields null, so removeAt then only repositions.
			if (index < 0 || index >= this._transform.childCount)
			{
				return null;
			}
			return this._transform.GetChild(index).gameObject;
		}

		public int getItemCount()
		{
			return this._transform.childCount;
		}

		public void removeAt(int index)
		{
			GameObject itemObject = this.getItemObject(index);
			if (itemObject != null)
			{
				itemObject.SetActive(false);
				// Detaching first drops the child from childCount and the layout at once, since
				// Destroy only takes effect at frame end.
				itemObject.transform.parent = null;
				UnityEngine.Object.Destroy(itemObject);
			}
			this.reposition();
		}

		public void removeAllItem()
		{
			if (null == this._transform || 0 >= this._transform.childCount)
			{
				return;
			}
			// Walking from last to first keeps the remaining indices valid while children are
			// detached in the loop.
			for (int i = this._transform.childCount - 1; i >= 0; i--)
			{
				Transform child = this._transform.GetChild(i);
				// When this object is inactive in the hierarchy, children stay parented until
				// Destroy completes.
				if (base.gameObject.activeInHierarchy)
				{
					child.gameObject.SetActive(false);
					child.parent = null;
				}
				UnityEngine.Object.Destroy(child.gameObject);
			}
			this.reposition();
		}

		public void reposition()
		{
			if (this.grid != null)
			{
				this.grid.Reposition();
			}
		}

		public void sortByName(bool isAscending)
		{
			Unity.sortChildrenByName(this._transform, isAscending);
		}
	}
}
