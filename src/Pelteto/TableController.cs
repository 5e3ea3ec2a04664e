/*
 * Manages the child items of a UITable: it instantiates prefabs under this transform, finds and
 * destroys children, and repositions the table after changes. Every item is cleared when the
 * object is disabled.
 */
using UnityEngine;

namespace Pelteto {
	public class TableController : MonoBehaviour {
		
		// singleton 를 사용하지 않은 이유는 GUI타입에따라, 하나의 객체가 아니기때문에
		[SerializeField]
		private	GameObject[]	itemPrefabObjects;
		
		private UITable _table;

		private Transform _transform;

		// properties-------------------------------------------
		public GameObject[] prefabObjects { get { return itemPrefabObjects; } }
		public int childCounts { get { return _transform.childCount; } }

		private void Awake()
		{
			_transform = transform;
			// The UITable is optional, and reposition does nothing without one.
			_table = GetComponent<UITable>();

			Unity.setHierarchyCapacity(_transform, 256);
		}

		private void OnDisable()
		{
			removeAllItem( );
		}

		public GameObject	addItem( int index = 0, bool withReposition = true)
		{
			// Re-reads transform so that addItem also works before Awake, which Unity does not run
			// on an inactive object.
			_transform = transform;
			GameObject go = Unity.instantiate(itemPrefabObjects[index], _transform);
			if(withReposition)
				reposition();

			return go;
		}

		public GameObject	getChildObjectInItem(GameObject source, string strName)
		{
			// Searches the source itself and its active descendants; the first name match wins,
			// otherwise the result is null.
			Transform[] children = source.GetComponentsInChildren<Transform>();
			var i = 0;
			var count = children.Length;
			while (i < count) {
				var child = children[i];
				if (child.name == strName) {
					return child.gameObject;
				}
				++i;
			}

			return null;
		}

		public GameObject	getItemObject( int index)
		{
			if( index < 0 || index >= _transform.childCount)
			{
				return null;
			}

			return _transform.GetChild( index).gameObject;
			
		}

		public void	removeAt( int index)
		{
			GameObject item = getItemObject( index);
			if( item != null)
			{
				item.transform.parent = null;
				// 툴팁이 클로즈되면 OnDestroy 함수에서 에러발생한다.
				Destroy( item);
			}

			reposition();
		}

		public void	removeAllItem()
		{
			if( null == _transform || 0 >= _transform.childCount)
			{
				return;
			}

			// Walks from the last child back so that detaching does not shift the indexes still to
			// be visited. Detaching is skipped while inactive because Unity forbids reparenting
			// during deactivation, as happens in the OnDisable call.
			for( int i = _transform.childCount - 1; i >= 0; --i)
			{
				var t = _transform.GetChild(i);
				if (gameObject.activeInHierarchy) {
					t.parent = null;
				}

				Destroy(t.gameObject);
			}

			reposition();
		}

		public void reposition()
		{
			if( _table)
				_table.Reposition();
		}
	}
}
