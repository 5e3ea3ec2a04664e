/*
 * Opens item and costume tooltips on two roots: one tooltip under singleRoot and a left and right
 * pair under compareRoot. Each tooltip object comes from GUIObject.activate with its cached field
 * passed by ref, and each tooltip is set to disable its root when it closes. The display methods
 * hand the tooltips callbacks for equip updates, item removal and the prefix, enhance and costume
 * enhance popups, which the open methods activate under this object. setTargetController and
 * setTargetPrefixRankup decide which update and removal callbacks the single tooltip receives.
 */
using Pelteto.Protocol;
using System;
using UnityEngine;


namespace Pelteto {
	public class ToolTipController : MonoBehaviour {

		
		[SerializeField]
		private CharacterSlot			characterSlot;
		
		public  GameObject 				singleRoot;
		public  GameObject 				compareRoot;
		
		private GameObject				_singleObj;
		private ItemTooltip		  		_single;
		private GameObject				_compareLeftObj;
		private ItemTooltip   			_compareLeft;
		private GameObject				_compareRightObj;
		private ItemTooltip   			_compareRight;
		private GameObject   			_prefixControllerObj;
		private GameObject   			_itemEnhanceObject;
		private GameObject   			_costumeEnhanceObject;

		/// <summary>
		/// When set, displaySingle uses its slotUpdate and removeItem; displayCompare needs it for
		/// both tooltips.
		/// </summary>
		private InventoryController 	_inventoryController;
		/// <summary>
		/// Fallback update target when no inventory controller is set, and the source of
		/// _selectAttachdata whenever skipSelect is passed.
		/// </summary>
		private PrefixRankUp 			_prefixRankup;

		// 한번 리플레이스 하면 getComponet 최대한 피한다.

		public 	void 		setTargetController( InventoryController controller)
		{
			_inventoryController = controller;
		}
		
		public 	void 		setTargetPrefixRankup( PrefixRankUp controller)
		{
			_prefixRankup = controller;
		}
		
		public void displayCostume( 		CostumeItem 		costume,
		                             		TooltipSource		source,
		                                 	BaseCharacter 		character,
		                                 	AvatarBase 			avatarBase, 
		                                 	Action<bool> 		callbackSlotUpdate)
		{
			// A null costume or item returns before any root is activated, leaving the current
			// tooltip as it is.
			if( costume == null)
				return;

			singleRoot.SetActive(true);
			_single = GUIObject.activate<ItemTooltip>( ref _singleObj, "ItemToolTip", singleRoot.transform);
			
			_single.disableObjectWhenTooltipClose = singleRoot;
			
			// Only x is reset to 0; y keeps its value from the prefab or from an earlier showing.
			_singleObj.transform.localPosition = new Vector3( 0, _singleObj.transform.localPosition.y, 0);
			_single.display(	costume, character, avatarBase, callbackSlotUpdate,
			                        // 프리픽스 컨트롤러 오픈
			                        openPrefixController,
			                        openCostumeEnhance,
			                        source);
			// Costume tooltips are always given null here, whereas displaySingle passes
			// _selectAttachdata only when skipSelect is true.
			_single.skipPrefixAttach( null);
		}
		
		
		public void displayCompose(		InventoryItem		item,  
		                               	EquipSlot.Value 	equipSlot, 
		                               	TooltipSource		source,
		                               	ItemComposeOption   option,
		                               	Action<ItemId>		callbackRegistration, 
		                               	Action<ItemId> 		callbackRelease, 
		                               	Action 				callbackCloseTooltip)
		{
			if( item == null)
				return;

			singleRoot.SetActive(true);
			_single = GUIObject.activate<ItemTooltip>( ref _singleObj, "ItemToolTip", singleRoot.transform);
			
			_single.disableObjectWhenTooltipClose = singleRoot;
			
			_singleObj.transform.localPosition = new Vector3( 0, _singleObj.transform.localPosition.y, 0);
			// Compose tooltips take their registration, release and close callbacks from the
			// caller, and no inventory update callback is chosen.
			_single.displayCompose( 	item, 					equipSlot,				source,				option,
			                            callbackRegistration,	callbackRelease,		callbackCloseTooltip,
			                            // 프리픽스 컨트롤러 오픈
			                            openPrefixController,
			                            // 아이템인첸 오픈
			                            openItemEnhance);
			
		}
		
		public void displaySingle(	EquipSlot.Value 	equipSlot, 
		                             	InventoryItem 		item,
		                                TooltipSource		source,
		                               	BaseCharacter 		character,
		                               	AvatarBase 			avatarBase, 
		                               	bool 				myInfo,
		                                	bool				isInventoryTab = true,
		                                	bool				skipSelect = false)
		{
			if( item == null)
				return;
			
			singleRoot.SetActive(true);
			_single = GUIObject.activate<ItemTooltip>( ref _singleObj, "ItemToolTip", singleRoot.transform);

			_single.disableObjectWhenTooltipClose = singleRoot;
			
			_singleObj.transform.localPosition = new Vector3( 0, _singleObj.transform.localPosition.y, 0);

			// With no inventory controller, the update callback is the prefix rank up view's
			// updateInventory if one is set, otherwise a lambda that ignores its flag and
			// refreshes characterSlot; with a controller it is slotUpdate on the inventory tab,
			// otherwise the prefix rank up callback or null.
			Action<bool> updateInventory = null;
			if (null == _inventoryController) {
				if (_prefixRankup != null) {
					updateInventory = _prefixRankup.updateInventory;
				} else {
					updateInventory = action => characterSlot.updateSlot();
				}
				
				// This branch passes null for item removal; only the controller branch passes
				// removeItem.
				_single.display(
				                equipSlot, item,
				                
				                        // 지금은 비교하지 않아서 비함.비교 포지션에대 대한 정의필요.
				                        ItemTooltip.CompareType.None,
				                
				                        // 착용자 정보
				                        character, avatarBase, myInfo,
				                
				                        // 장착,해제،눌렀을때 업데이트 콜백
				                        updateInventory,
				                        
				                        // 인벤토리 아이템제거- 인챈트 에서만
				                        null,
				                        openPrefixController,
				                        openItemEnhance,
				     					source, null
			                        	);

				// Only this branch gives the tooltip an action that reapplies avatarBase to
				// characterSlot.
				_single.setCharacterSlotAction(() =>
				                               characterSlot.apply(avatarBase, true, true));

				// skipSelect requires setTargetPrefixRankup to have been called, since
				// _selectAttachdata is read from that view.
				if (skipSelect) {
					_single.skipPrefixAttach(_prefixRankup._selectAttachdata);
				}
			} else {
				// If isInventoryTab is false and no prefix rank up view is set, updateInventory
				// stays null.
				if (isInventoryTab) {
					updateInventory = _inventoryController.slotUpdate;
				} else if (_prefixRankup != null) {
					updateInventory = _prefixRankup.updateInventory;
				}
				
				_single.display(
				                equipSlot, item,
				                
				                // 지금은 비교하지 않아서 비함.비교 포지션에대 대한 정의필요.
				                ItemTooltip.CompareType.None,
				                
				                // 착용자 정보
				                character, avatarBase, myInfo,
				                
				                // 장착,해제،눌렀을때 업데이트 콜백
				                updateInventory,
				                
				                // 인벤토리 아이템제거- 인챈트 에서만
				                _inventoryController.removeItem,
				                openPrefixController,
				                openItemEnhance,
				                source, null);
				
				if (skipSelect) {
					_single.skipPrefixAttach(_prefixRankup._selectAttachdata);
				}
			}
			
		}

		public void displaySingle_AvatarInfo(	EquipSlot.Value 	equipSlot,
		                                     	InventoryItem 		item,
		                                    	TooltipSource		source,
		                                     	BaseCharacter 		character,
		                                     	AvatarBase 			avatarBase,
		                                     	bool 				myInfo,
		                                     	bool				isInventoryTab = true,
		                                     	bool				skipSelect = false)
		{
			if( item == null)
				return;


            // 착용샷 팝업에서 툴팁창 호출시에 위치조정
            singleRoot.SetActive(true);
            _single = GUIObject.activate<ItemTooltip>(ref _singleObj, "ItemToolTip", singleRoot.transform);

            _single.disableObjectWhenTooltipClose = singleRoot;

            // Shifted to x 336 for the avatar info popup, with y kept.
            _singleObj.transform.localPosition = new Vector3(336, _singleObj.transform.localPosition.y, 0);

            Action<bool> updateInventory = null;
            // Both singleRoot and the tooltip must carry a UIPanel; the tooltip's panel copies the
            // parent's depth and sorting order.
            UIPanel UIparent = singleRoot.GetComponent<UIPanel>();
            UIPanel UIchild = _singleObj.GetComponent<UIPanel>();
            UIchild.depth = UIparent.depth;

            UIchild.sortingOrder = UIparent.sortingOrder;

            // This variant never uses the inventory controller and passes no removal callback; the
            // update callback follows the same rule as the no-controller branch of displaySingle.
            if (_prefixRankup != null) {
                updateInventory = _prefixRankup.updateInventory;
            } else {
                updateInventory = action => characterSlot.updateSlot();
            }

            _single.display(
                            equipSlot, item,

                                    // 지금은 비교하지 않아서 비함.비교 포지션에대 대한 정의필요.
                                    ItemTooltip.CompareType.None,

                                    // 착용자 정보
                                    character, avatarBase, myInfo,
                            
                                // 장착,해제،눌렀을때 업데이트 콜백
                                updateInventory,
                                        
                                    // 인벤토리 아이템제거- 인챈트 에서만
                                    null,
			                        openPrefixController,
			                        openItemEnhance,
			                        source, null
			);

			_single.setCharacterSlotAction(() =>
			                               characterSlot.apply(avatarBase, true, true));

			if (skipSelect) {
				_single.skipPrefixAttach(_prefixRankup._selectAttachdata);
			}

        }
		
		public void displayCompare(	EquipSlot.Value 	equipSlot,
		                           	InventoryItem 		left,
		                           	InventoryItem 		right,
		                           	BaseCharacter 		character,
		                           	AvatarBase 			avatarBase,
		                           	bool 				myInfo,
		                           	bool				isRightRingCompare = false)
		{
			// 둘다 없으면 아무것도 안함
			if( left == null && right == null)
				return;
			
			compareRoot.SetActive(true);
			// Captured before activation so the _left and _right suffixes are appended only to a
			// newly created object; repeated calls would otherwise build names ending in
			// _left_left.
			bool compareLeftIsNull = (null == _compareLeftObj);
			bool compareRightIsNull = (null == _compareRightObj);
			_compareLeft = GUIObject.activate<ItemTooltip>(ref _compareLeftObj, "ItemToolTip", compareRoot.transform);
			_compareRight = GUIObject.activate<ItemTooltip>(ref _compareRightObj, "ItemToolTip", compareRoot.transform);
			
			_compareLeft.disableObjectWhenTooltipClose = compareRoot;
			_compareRight.disableObjectWhenTooltipClose = compareRoot;
			
			// The pair sits 300 units left and right of the root's centre, each keeping its y.
			_compareLeftObj.transform.localPosition = new Vector3( -300, _compareLeftObj.transform.localPosition.y, 0);
			_compareRightObj.transform.localPosition = new Vector3( 300, _compareRightObj.transform.localPosition.y, 0);

			changeTooltipObjectName(compareLeftIsNull, compareRightIsNull);
			
			// The left tooltip shows left as the Target and the right one shows right as the Base;
			// each receives the other's object, and both use the inventory controller's callbacks
			// with the Inventory source.
			_compareLeft.display( 		equipSlot, 			left, 		ItemTooltip.CompareType.Target, character, avatarBase, myInfo,
			                      		_inventoryController.slotUpdate,	_inventoryController.removeItem,
			                      		// 프리픽스 컨트롤러 오픈
			                      		openPrefixController,
			                      		openItemEnhance,
			                      		TooltipSource.Inventory,
			                      		_compareRightObj	);
			
			
			_compareRight.display( 		equipSlot, 			right, 		ItemTooltip.CompareType.Base, character, avatarBase, myInfo,
			                       		_inventoryController.slotUpdate, _inventoryController.removeItem,
			                       		// 프리픽스 컨트롤러 오픈
			                       		openPrefixController,
			                       		openItemEnhance,
			                       		TooltipSource.Inventory,
			                       		_compareLeftObj	);
			
			// 반지 비교기능에만 필요로함.
			if(EquipSlot.isSlotRing(equipSlot))
			{
				// For ring slots the left tooltip holds displayCompare itself and the right item,
				// so it can call this method again.
				_compareLeft.compareRings = displayCompare;
				_compareLeft.rightItem = right;
			}

			if (isRightRingCompare) {
				_compareLeft.gevToggleRing();
			}
		}
		

		
		/// <summary>
		/// Each open method activates its popup under this object and returns that component; the
		/// display methods pass them to tooltips as callbacks.
		/// </summary>
		public PrefixController openPrefixController()
		{
			return GUIObject.activate<PrefixController>( ref _prefixControllerObj, "PrefixUI", transform);
		}	
		
		public ItemEnhance openItemEnhance()
		{
			return GUIObject.activate<ItemEnhance>( ref _itemEnhanceObject, "ItemEnhance", transform);
		}
		
		public CostumeEnhance openCostumeEnhance()
		{
			return GUIObject.activate<CostumeEnhance>( ref _costumeEnhanceObject, "CostumeEnhance_Popup", transform);
		}

		/// <summary>
		/// Each flag is true only when that object was just created, so its suffix is appended
		/// once.
		/// </summary>
		private void changeTooltipObjectName(bool changeNameLeft, bool changeNameRight) {
			if (changeNameLeft) {
				_compareLeftObj.name = $"{_compareLeftObj.name}_left";
			}

			if (changeNameRight) {
				_compareRightObj.name = $"{_compareRightObj.name}_right";
			}
		}
	}
}
