/*
 * Runs one potion row of a selection list: it holds how many of an owned potion are chosen for an
 * avatar and shows that count. The count is bounded by the owned amount, by a cap on all rows'
 * combined selection read through _totalPotionCount, and by the avatar reaching max level, with
 * _virtualExp giving the experience already chosen. itemSetting and the three setters supply the
 * item, delegates and avatar that the buttons read. Each change goes through updateGUI, which
 * raises eventGUIUpdate, and holding plus or minus repeats the click.
 */
using UnityEngine;
using System.Collections;

namespace Pelteto
{
	public class ExpPotionItem : MonoBehaviour
	{
		#region # Pramaeter

		[SerializeField] private GUIExpPotionItem		guiLinker;
		[SerializeField] private ButtonExpPotionItem	buttonLinker;

		public delegate void CallbackDelegate( );
		public event CallbackDelegate eventGUIUpdate;

		private InventoryItem	inventoryitem;	//인벤정보
		private int				_expValue;		//경험치양
		private int				_selectAmount;	//선택횟수(개수)

		private bool			_isButtonPress;
		private Coroutine		_buttonCoroutine;

		private AvatarBase						_selectAvatar;

		private DialogExpPotion.dGetCurPotionCount	_totalPotionCount;
		private DialogExpPotion.dGetVirtualExp		_virtualExp;
		#endregion

		#region # Property

		public ItemId ItemID			{ get { return inventoryitem.itemId; } }
		public int SelectAmount			{ get { return _selectAmount; } }
		/// <summary>
		/// Total experience of the selection, e.g. 3 potions of 500 give 1500.
		/// </summary>
		public uint ExpValue			{ get { return (uint)( _expValue * _selectAmount); } }
		private int MaxAmount			{ get { return inventoryitem.amount; } }
		#endregion

		#region # Unity API

		void Awake()
		{
			buttonLinker.maximumButton.GetComponentInChildren<UILabel>().text = L10n.getText("txt_ui_max");
			buttonLinker.cancelButton.GetComponentInChildren<UILabel>().text = L10n.getText("txt_ui_cancel");
		}

		public void itemSetting(InventoryItem item)
		{
			// effect_code_2 holds the experience per potion, and int.Parse throws if it is not an
			// integer.
			Schemas.consumable_item_t schema = ((ConsumableItem)(object)item).itemTemplate.entry;
			ConsumableItemTemplate itemTemplates = new ConsumableItemTemplate(schema);

			inventoryitem = item;
			_expValue = int.Parse(schema.effect_code_2);
			guiLinker.image.atlas = MonoSingleton<ResourceManager>.instance.loadAtlas(schema.atlas_name);
			guiLinker.image.spriteName = schema.icon_name;
			guiLinker.grade.spriteName = "C_ItemGrade01";
			guiLinker.name.text = L10n.getDataCodeName(itemTemplates.consumableItemCode);
			guiLinker.quantity.text = item.amount.ToString();							//아이템 소유량(인벤토리 총량)
			guiLinker.description.text = string.Format("{0} + {1:N0}", L10n.getText("txt_ui_exp_gain"), _expValue);
			guiLinker.count.text = "0";													//기본 선택값 0
			buttonLinker.cancelButton.SetActive(false);
			buttonLinker.plusButton.AddComponent<UIEventListener>().onPress = buttonPress;
			buttonLinker.minusButton.AddComponent<UIEventListener>().onPress = buttonPress;
		}

		public void setTotalPostionCount( DialogExpPotion.dGetCurPotionCount potionCount)
		{
			_totalPotionCount = potionCount;
		}

		public void setdVirtualExp( DialogExpPotion.dGetVirtualExp virtualExp)
		{
			_virtualExp = virtualExp;
		}

		public void setAvatar(AvatarBase avatar)
		{
			_selectAvatar = avatar;
		}

		//윈도우가 종료되면, 갯수 초기화.(갯수선택은 현재 윈도우에서만 계산)
		public void resetGUI()
		{
			_selectAmount = 0;
			updateGUI();
		}

		//초기선택 및 이벤트에 따른 GUI 업데이트
		private void updateGUI()
		{
			guiLinker.quantity.text = inventoryitem.amount.ToString();
			guiLinker.count.text = _selectAmount.ToString();
			eventGUIUpdate();
			// Cancel shows once the count reaches the smaller of the cap and the owned amount
			// (when any is owned), or when something is selected and the avatar is already at max
			// level.
			buttonLinker.cancelButton.SetActive( _selectAmount >= Mathf.Min( PropertyTable.maxExpPotionAmount, MaxAmount ) && MaxAmount > 0 || (_selectAmount > 0 &&  isMaxExp()) );
		}

		//버튼 롱클릭
		private IEnumerator updateButtonPress( GameObject go )
		{
			UIButton button = go.GetComponent<UIButton>();
			// After a 0.5 s hold, the button's onClick runs every frame until release.
			yield return new WaitForSeconds(0.5f);
			while( _isButtonPress )
			{
				EventDelegate.Execute( button.onClick );
				yield return null;
			}

			yield return null;
		}

		private bool checkPotionCount()
		{
			if( _totalPotionCount() >= PropertyTable.maxExpPotionAmount )
			{
				MonoSingleton<CommonMessageBox>.instance.showOk( L10n.getText("txt_msg_exppotion_max"), null );
				return false;
			}

			return true;
		}

		private bool isMaxExp()
		{
			// Adds the experience chosen so far, as reported through _virtualExp, to the avatar's
			// own.
			ulong exp = ( _selectAvatar.currentExperience + _virtualExp() );
			return isMaxExp( exp );
		}

		private bool isMaxExp( ulong exp )
		{
			ExpTemplate curTemplate = BaseDataTable<ExpTable, ExpTemplate, int>.instance.getTemplateByExp( exp );
			if (curTemplate.level == PropertyTable.maxAvatarLevel)
			{
				return true;
			}
			return false;
		}
		#endregion

		#region # Event
		//빼기버튼
		public void gevMinusButton()
		{
			_selectAmount = Mathf.Max(0, _selectAmount - 1);
			updateGUI();
		}
		//더하기버튼
		public void gevPlusButton()
		{
			if( !checkPotionCount() ) return;

			if (isMaxExp())
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_exppotion_maxlevel"), null);
				return;
			}

			_selectAmount = Mathf.Min(MaxAmount, _selectAmount + 1);
			updateGUI();
		}

		//최대 버튼은 최대 개수 체크에 따른 MaxAmount 체크.
		public void gevMaximumButton()
		{
			if( !checkPotionCount() ) return;

			if (isMaxExp())
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_exppotion_maxlevel"), null);
				return;
			}

			//total count + selectAmount => maxcount
			_selectAmount = Mathf.Min(PropertyTable.maxExpPotionAmount + _selectAmount - _totalPotionCount(), MaxAmount);

			ulong exp = _selectAvatar.currentExperience + _virtualExp() + (uint)(_expValue * _selectAmount);
			if( isMaxExp(exp) )
			{
				// On overshoot the smallest count that reaches max level is kept, since setting
				// _selectAmount to index ends the loop; e.g. at 100 per potion with the max 300
				// away, index 3 is kept.
				for (int index = 0; index <= _selectAmount; ++index)
				{
					exp = _selectAvatar.currentExperience + _virtualExp() + (uint)(_expValue * index);
					if (isMaxExp(exp))
					{
						_selectAmount = index;
					}
				}
			}
			
			updateGUI();
		}

		//취소버튼
		public void gevCancelButton()
		{
			_selectAmount = 0;
			updateGUI();
		}

		//플러스 버튼 롱클람에 따른 이펙트
		public void buttonPress(GameObject go, bool press)
		{
			_isButtonPress = press;

			if( press ) 
			{
				// Stopping the coroutine on release, along with clearing _isButtonPress, ends the
				// repeat even inside the first 0.5 s wait.
				_buttonCoroutine = StartCoroutine( updateButtonPress( go ) );
			}
			else if( _buttonCoroutine != null )
			{
				StopCoroutine( _buttonCoroutine );
				_buttonCoroutine = null;
			}
		}

		#endregion
	}
}
