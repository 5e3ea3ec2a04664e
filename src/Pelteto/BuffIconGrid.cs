/*
 * Shows one pooled icon per active buff group in a UI grid, with a hold area laid over each icon
 * that opens a shared name/description tooltip. Buffs enter through initialize, addBuff and
 * overapBuff, and leave through removeBuff or reset. Icons are taken from and returned to a static
 * pool that every grid shares and that grows five at a time. After each add or remove,
 * updateBuffTooltipBG pairs hold controllers with icons in dictionary order and copies each icon's
 * position, so the hold areas follow the grid layout.
 */
namespace Pelteto
{
	using System;
	using System.Collections.Generic;

	using UnityEngine;

	[RequireComponent(typeof(UIGrid))]
	[RequireComponent(typeof(UIWidget))]
	public class BuffIconGrid : MonoBehaviour
	{
		/// <summary>
		/// Instantiated in batches by populateBuffIcons; whichever grid refills the shared pool
		/// supplies the prefab for that batch, and any grid may later take those icons.
		/// </summary>
		public GameObject buffIconPrefab;
		
		private Transform _transform;
		private UIGrid _grid;
		private UIWidget _widget;
		
		[SerializeField]
		private Vector3 tooltipOffset = new Vector3(144.0f, -20.0f, 0.0f);

		[SerializeField]
		private bool isRightSide;

		[SerializeField]
		private GameObject prefabTooltipBG;

		[SerializeField]
		private string prefabTooltip;
		
		/// <summary>
		/// Keyed by buffGroupCode, so a grid holds at most one icon per buff group, and a newer
		/// buff of the same group replaces the older icon.
		/// </summary>
		private Dictionary<int, BuffIcon> _buffIcons = new Dictionary<int, BuffIcon>(5);

		/// <summary>
		/// Tooltip hit areas made from prefabTooltipBG; entries beyond the icon count are kept with
		/// index 0 rather than destroyed.
		/// </summary>
		private List<UI_HoldController> holdCtrls = new List<UI_HoldController>();
		private NameDescTooltip tooltip;

		private const int chunkSize = 5;
		/// <summary>
		/// Static, so the pooled icons and their holder object are shared by every BuffIconGrid
		/// instance.
		/// </summary>
		private static List<BuffIcon> buffIconPool = new List<BuffIcon>(10);
		private static Transform buffIconParent;

		void Awake()
		{
			_transform = transform;
			_grid = GetComponent<UIGrid>();
			_widget = GetComponent<UIWidget>();

			Unity.setHierarchyCapacity(_transform, 64);
		}

		void OnEnable()
		{
			updateBuffTooltipBG();
		}

		void OnDisable()
		{
			// Hides the tooltip so it does not stay open while the grid is inactive.
			holdCtrl_OnRelease();
		}

		void OnDestroy()
		{
			// Clears the shared pool and holder reference for all grids, so the next acquire
			// builds a new holder and a fresh batch.
			buffIconPool.Clear();
			buffIconParent = null;
			clearForTooltips();
		}		

		public void initialize(BuffController buffController)
		{
			// Each active buff goes through addBuff, so server-only buffs are filtered out here as
			// well.
			var enumer = buffController.activeBuffs;
			while (enumer.MoveNext())
			{
				var buff = enumer.Current.Value;
				addBuff(buff);
			}
		}

		public void addBuff(Buff buff)
		{
			if (gameObject == null)
				return;

			if (buff == null)
				return;

			// Server-only buffs get no icon.
			if (isServerBuff(buff))
				return;

			var buffIcon = acquireBuffIcon();
			if (buffIcon == null)
				return;
			
			if (_grid == null)
				return;
			
			// The icon is sized from the grid cell and drawn at the grid widget's depth, so it
			// matches the grid's layout settings.
			buffIcon.initialize(buff, (int)_grid.cellWidth, (int)_grid.cellHeight, _widget.depth, _grid.pivot);
			
			_grid.AddChild(buffIcon.cachedTransform);
			
			// Deactive/Active 하지 않으면 UIGrid.Resposition() 에서 NullReferenceException 발생..
			buffIcon.gameObject.SetActive(false);
			buffIcon.gameObject.SetActive(true);
			
			// Resets the scale after the icon is reparented under the grid.
			buffIcon.cachedTransform.localScale = Vector.one3;

			// Registering replaces any icon already held for the same group; the tooltip areas are
			// rebuilt only after that, so they see the final set of icons.
			addBuffIcon(buffIcon);

			updateBuffTooltipBG();
		}

		/// <summary>
		/// Returns true if any effect script code of the buff maps to a template marked
		/// server-only; codes with no template in EffectScriptTable are skipped, and a buff with no
		/// codes counts as not server-only.
		/// </summary>
		private bool isServerBuff(Buff buff)
		{
			var effectScriptCodes = buff.buffTemplate.effectScriptCodes;
			if (effectScriptCodes == null || effectScriptCodes.Count <= 0)
				return false;

			for (int i=0, cnt=effectScriptCodes.Count; i < cnt; ++i)
			{
				if (EffectScriptTable.instance.hasTemplate(effectScriptCodes[i]) == false)
					continue;

				var buffTemplate = EffectScriptTable.instance.getTemplate(effectScriptCodes[i]); 
				if (buffTemplate.isServerOnly)
				{
					return true;
				}
			}

			return false;
		}

		public void removeBuff(Buff buff)
		{
			var buffIcon = getBuffIcon(buff);
			if (buffIcon == null)
				return;
			
			// Detaches the icon from the grid before it is moved back under the pool holder.
			_grid.RemoveChild(buffIcon.cachedTransform);
			
			releaseBuffIcon(buffIcon);

			removeBuffIcon(buff);

			updateBuffTooltipBG();
		}

		/// <summary>
		/// Refreshes a buff's icon by removing it and adding it again; a buff whose hasIcon is
		/// false ends up with no icon.
		/// </summary>
		public void overapBuff(Buff buff)
		{
			removeBuff(buff);

			if (buff.hasIcon == true)
				addBuff(buff);
		}
		
		/// <summary>
		/// Returns all icons to the pool and empties the grid's child list without repositioning;
		/// the hold areas are not laid out again here.
		/// </summary>
		public void reset()
		{			
			var enumer = _buffIcons.GetEnumerator();
			while (enumer.MoveNext())
			{
				var buffIcon = enumer.Current.Value;
				releaseBuffIcon(buffIcon);
			}
			_buffIcons.Clear();

			if (null != _grid)
			{
				_grid.GetChildList().Clear();
			}
		}
		
		#region BuffIcon 메모리 풀링
		
		private BuffIcon acquireBuffIcon()
		{
			// An empty pool is refilled with chunkSize new icons before the front entry is taken;
			// removing index 0 shifts the rest of the list.
			if (buffIconPool.Count <= 0)
			{
				populateBuffIcons();
			}
			
			var buffIcon = buffIconPool[0];
			buffIcon.gameObject.SetActive(true);
			buffIconPool.RemoveAt(0);

			return buffIcon;
		}

		/// <summary>
		/// Parks the icon under the shared holder and deactivates it, so it leaves the grid
		/// hierarchy until it is acquired again.
		/// </summary>
		private void releaseBuffIcon(BuffIcon buffIcon)
		{
			buffIcon.cachedTransform.parent = buffIconParent;
			buffIcon.gameObject.SetActive(false);
			buffIconPool.Add(buffIcon);
		}
		
		private void populateBuffIcons()
		{
			// The holder GameObject is created on first need, and again after OnDestroy clears the
			// reference.
			if (buffIconParent == null)
			{
				var parentGo = new GameObject("Buffs");
				buffIconParent = parentGo.transform;
			}

			for (int i = 0; i < chunkSize; ++i)
			{				
				var buffIconGo = Unity.instantiate(buffIconPrefab, buffIconParent);
				var buffIcon = buffIconGo.GetComponent<BuffIcon>();
				
				buffIconGo.SetActive(false);
				buffIconPool.Add(buffIcon);
			}
		}		

		#endregion
		
		/// <summary>
		/// On a group code collision, the older icon is detached and pooled and its key removed
		/// before the new icon is added, so Dictionary.Add does not throw on the duplicate key.
		/// </summary>
		private void addBuffIcon(BuffIcon buffIcon)
		{
			if (_buffIcons.ContainsKey(buffIcon.buff.buffGroupCode) == true)
			{
				var oldBuffIcon = _buffIcons[buffIcon.buff.buffGroupCode];
				_grid.RemoveChild(oldBuffIcon.cachedTransform);
				releaseBuffIcon(oldBuffIcon);
				removeBuffIcon(buffIcon.buff);
			}
			
			_buffIcons.Add(buffIcon.buff.buffGroupCode, buffIcon);
		}
		
		private void removeBuffIcon(Buff buff)
		{						
			if (_buffIcons.ContainsKey(buff.buffGroupCode) == false)
				return;
			
			_buffIcons.Remove(buff.buffGroupCode);
		}
		
		private BuffIcon getBuffIcon(Buff buff)
		{
			int key = buff.buffGroupCode;
			BuffIcon buffIcon = null;
			_buffIcons.TryGetValue(key, out buffIcon);
			return buffIcon;
		}

		#region Tooltip
		
		/// <summary>
		/// Called from OnDestroy: destroys the hold controllers and the tooltip, then drops the
		/// references to them.
		/// </summary>
		private void clearForTooltips()
		{
			for (int i = 0; i < holdCtrls.Count; ++i)
			{
				Destroy(holdCtrls[i]);
			}
			holdCtrls.Clear();

			if (null != tooltip)
			{
				Destroy(tooltip);
				tooltip = null;
			}
		}
		
		private void updateBuffTooltipBG()
		{
			int buffIconCnt = _buffIcons.Count;
			int holdCtrlsCnt = holdCtrls.Count;

			// Creates more hold controllers from prefabTooltipBG when there are more icons than
			// controllers; each controller's hold and release callbacks route to this grid.
			if (buffIconCnt > holdCtrlsCnt)
			{
				for (int i = 0; i < (buffIconCnt - holdCtrls.Count); ++i)
				{
					var go = UnityEngine.Object.Instantiate(prefabTooltipBG) as GameObject;
					UI_HoldController holdCtrl = go.GetComponent<UI_HoldController>();
					if (null != holdCtrl)
					{
						holdCtrls.Add(holdCtrl);

						holdCtrl.OnHoldEx = holdCtrl_OnHoldEx;
						holdCtrl.OnRelease = holdCtrl_OnRelease;
					}
				}
			}

			// cnt pairs the n-th icon in dictionary order with the n-th hold controller.
			int cnt = 0;
			var enumer = _buffIcons.GetEnumerator();
			while (enumer.MoveNext())
			{
				var buffIcon = enumer.Current.Value;
				var holdCtrl = holdCtrls[cnt++];
				if (null == holdCtrl)
					continue;
				if (null == buffIcon)
					continue;

				// The controller's index carries the group code, so holdCtrl_OnHoldEx can find the
				// buff that was pressed.
				holdCtrl.index = buffIcon.buff.buffGroupCode;
				UISprite sprite = holdCtrl.GetComponent<UISprite>();
				if (null != sprite)
				{
					sprite.width = buffIcon.width;
					sprite.height = buffIcon.height;
				}

				// Parenting under this grid first lets the icon's local position be copied
				// directly. Moving it afterwards to the grid's parent keeps its world placement,
				// because Unity's parent setter preserves world position, so the area sits over
				// the icon without being one of the grid's children.
				Transform trans = holdCtrl.gameObject.transform;

				trans.parent = this.transform;
				trans.localPosition = buffIcon.gameObject.transform.localPosition;
				trans.localRotation = Rotation.identity;
				trans.localScale = Vector.one3;

				trans.parent = _transform.parent;
			}

			// Spare controllers get index 0, which holdCtrl_OnHoldEx ignores.
			for (int i = cnt; i < holdCtrls.Count; ++i)
			{
				holdCtrls[i].index = 0;
			}
		}

		/// <summary>
		/// Opens the tooltip for the pressed buff group, unless the code is 0, the group is
		/// unknown, or the buff has no icon.
		/// </summary>
		private void holdCtrl_OnHoldEx(int bufferGroupCode, UI_HoldController tooltipBG)
		{
			if (0 == bufferGroupCode)
				return;

			if (_buffIcons.ContainsKey(bufferGroupCode) == false)
				return;

			Buff buff = _buffIcons[bufferGroupCode].buff;
			if (false == buff.hasIcon)
				return;
			
			if (null == tooltipBG)
			{
				Debug.LogError("holdCtrl_OnHold() - tooltipBG is blank..!!");
			}			
			
			// The tooltip is loaded from prefabTooltip on first use and reused afterwards.
			if (null == tooltip)
			{
				var prefabGo = MonoSingleton<ResourceManager>.instance.loadGui(prefabTooltip);
				tooltip = prefabGo.GetComponent<NameDescTooltip>();
			}
			
			if (null != tooltip)
			{
				var offset = tooltipOffset;
				// Mirrors the horizontal offset for a right-side grid; for example, the default x
				// of 144 becomes -144.
				offset.x = isRightSide ? (offset.x * -1.0f) : offset.x;

				tooltip.setData(tooltipBG.transform, _transform.parent, offset, buff);
				tooltip.setActive(true);
			}
		}

		/// <summary>
		/// Also called from OnDisable.
		/// </summary>
		private void holdCtrl_OnRelease()
		{
			if (null != tooltip)
			{
				tooltip.setActive(false);
			}
		}

		#endregion
	}
}
