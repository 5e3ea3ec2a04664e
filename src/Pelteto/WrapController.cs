/*
 * Supports a UIWrapContent under a scroll view. Awake resolves the item prefab, the parent panel
 * and the scroll view, and records the visible length along the scroll axis. addItem counts each
 * logical item in a signed index, negative for vertical and positive for horizontal, but
 * instantiates children only until they would overflow the view. reposition turns that count into
 * the wrap's index range, and disabling destroys all children and resets the count.
 */
using UnityEngine;

namespace Pelteto
{
	public class WrapController : MonoBehaviour {
		public UnityEngine.GameObject item;
		[SerializeField]
		private string itemPrefabName = "";
		private Transform _transform;
		private float _scrollAreaSize = 0;
		private UIScrollView.Movement _scrollMovement;
		private int _countIndex = 0;
		public UIWrapContent wrap{ get; private set; }
		public UIPanel scrollPanel{ get; private set; }
		public UIScrollView scrollView{ get; private set; }

		void Awake()
		{
			_transform = transform;

			wrap = GetComponent<UIWrapContent>();
			if (wrap == null) {
			}

			if (item == null 
				&& string.IsNullOrEmpty (itemPrefabName) == false) {
				item = MonoSingleton<ResourceManager>.instance.loadGuiPrefab (itemPrefabName);
			}

			scrollPanel = transform.parent.GetComponent<UIPanel>();
			if (scrollPanel == null) {
				Debug.LogError(this.name + " :: is not exist UIPanel component in parent.");
			}

			scrollView = transform.parent.GetComponent<UIScrollView>();
			if (scrollView == null) {
				Debug.LogError(this.name + " :: is not exist UIScrollView component in parent.");
			}

			_scrollMovement = scrollView.movement;
			// Movement that is neither vertical nor horizontal leaves the area size at 0.
			if (_scrollMovement == UIScrollView.Movement.Vertical) {
				_scrollAreaSize = scrollPanel.GetViewSize().y;
			}
			else if(_scrollMovement == UIScrollView.Movement.Horizontal) {
				_scrollAreaSize = scrollPanel.GetViewSize().x;
			}

			_countIndex = 0;
		}

		void OnDisable()
		{
			removeAllItem ();
		}

		public void OnInitializeItem(UIWrapContent.OnInitializeItem onInitializeItem)
		{
			wrap.onInitializeItem = onInitializeItem;
		}

		public void addItem()
		{
			_transform = transform;

			if (_scrollMovement == UIScrollView.Movement.Vertical) {
				--_countIndex;
			}
			else if (_scrollMovement == UIScrollView.Movement.Horizontal) {
				++_countIndex;
			}

			// Not overflow
			if((_transform.childCount - 1) * wrap.itemSize > _scrollAreaSize) {
				return;
			}

			Unity.instantiate (item, _transform);
		}

		public void removeAllItem()
		{
			if (null == _transform 
				|| 0 >= _transform.childCount) {
				return;
			}

			for (int i = _transform.childCount - 1; i >= 0; --i) {
				Transform trans = _transform.GetChild (i);
				if (gameObject.activeInHierarchy) {
					// Detaching first keeps objects that are pending destruction out of the child
					// list; this is skipped while the object is inactive.
					trans.parent = null;
				}
				Destroy(trans.gameObject);
			}

			_countIndex = 0;
		}

		public void reposition()
		{
			if (wrap != null) {
				if (_scrollMovement == UIScrollView.Movement.Vertical) {
					// After 3 vertical adds the count is -3, giving the range -2 to 0; 3
					// horizontal adds give 0 to 2.
					wrap.minIndex = _countIndex + 1;
					wrap.maxIndex = 0;
				}
				else if (_scrollMovement == UIScrollView.Movement.Horizontal) {
					wrap.minIndex = 0;
					wrap.maxIndex = _countIndex - 1;
				}

				wrap.SortBasedOnScrollMovement ();
				wrap.WrapContent ();
			}
		}
	}
}
