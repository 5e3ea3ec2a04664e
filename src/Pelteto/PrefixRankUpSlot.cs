/*
 * Holds one rank-up slot's state and icons. setIcon stores the caller's index and data and shows
 * the icon, grade and blessed marker. removeSlot returns the slot to empty with index -1 and hides
 * every visual. The field reads isEmpty, prefixIndex and prefixData to count, find and collect its
 * slots.
 */
using Pelteto;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
	public class PrefixRankUpSlot : MonoBehaviour
	{
		[SerializeField]
		UISprite prefixIcon;

		[SerializeField]
		UISprite prefixGrade;

		[SerializeField]
		GameObject rankUpEffect;

		[SerializeField]
		UISprite blessedIcon;

		DialogEquipment _dialogEquipment;

		PrefixData _data;

		bool _isEmpty = true;
		public bool isEmpty
		{
			get
			{
				return _isEmpty;
			}
		}

		/// <summary>
		/// -1 while the slot is empty; removeSlot resets it and setIcon replaces it.
		/// </summary>
		int _index = -1;
		public int prefixIndex
		{
			get
			{
				return _index;
			}
		}

		public PrefixData prefixData
		{
			get
			{
				return _data;
			}
		}

		#region 접두어 승급
		public void setDialoEquipment(DialogEquipment dialogEquipment)
		{
			_dialogEquipment = dialogEquipment;
		}

		// 아이템 제거
		public void removeSlot()
		{
			_index = -1;
			_isEmpty = true;
			_data = null;

			prefixIcon.gameObject.SetActive(false);
			prefixGrade.gameObject.SetActive(false);
			rankUpEffect.SetActive(false);
			blessedIcon.gameObject.SetActive(false);
		}

		// 아이템 세팅
		public void setIcon(int prefixIndex, PrefixData data)
		{
			_index = prefixIndex;
			_isEmpty = false;
			_data = data;

			prefixIcon.gameObject.SetActive(true);
			prefixGrade.gameObject.SetActive(true);

			prefixIcon.atlas = ContentHelper.Item.getAtlas(data.prefixCode);
			prefixIcon.spriteName = ContentHelper.Item.getIconName(data.prefixCode);

			prefixGrade.spriteName = ContentHelper.Item.getGradeSpriteName(data.prefixCode);

			// The blessed marker appears only for a blessed prefix and takes a color from its
			// code.
			if (data.blessedType != BlessedType.None)
			{
				blessedIcon.gameObject.SetActive(true);
				blessedIcon.color = PrefixCode.getBlessedScrollColor(data.prefixCode);
			}
			else
			{
				blessedIcon.gameObject.SetActive(false);
			}
		}

		// 슬롯 이펙트 보여주기
		public void showEffect(bool show)
		{
			rankUpEffect.SetActive(show);
		}

		public void gevRemoveSlot()
		{
			// A filled slot tells the dialog to deselect that index first; an empty slot is just
			// cleared again.
			if(-1 != _index)
			{
				_dialogEquipment.removeSelectScroll(_index);	
			}

			removeSlot();
		}
		#endregion
	}
}
