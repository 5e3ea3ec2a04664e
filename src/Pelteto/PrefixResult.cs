using System;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// Panel with a promoted or rerolled prefix; its buttons hand back to the rank-up field.
	/// </summary>
	public class PrefixResult : MonoBehaviour
	{
		public Action closePrefixResult;
		public Action confirmPromotedPrefix;
		public Action rerollPrefix;

		[SerializeField]
		GUIPrefixItem guiLinker;

		public void updateData(PrefixData data)
		{
			guiLinker.setPrefixInfo(data);
			guiLinker.prefixName.text = data.getNameWithLevel();
			// Blessed prefixes use the blessed buff description, as in the scroll list.
			if (data.blessedType != BlessCard.BlessedType.none)
			{
				guiLinker.prefixDesc.text = data.getBlessedBuffDesc(data.prefixCode);
			}
			else
			{
				guiLinker.prefixDesc.text = data.getBuffdesc(data.prefixCode);
			}
		}

		public void gevClose()
		{
			if (closePrefixResult != null)
				closePrefixResult();
		}

		public void gevConfirm()
		{
			if (confirmPromotedPrefix != null)
				confirmPromotedPrefix();
		}

		public void gevReroll()
		{
			if (rerollPrefix != null)
				rerollPrefix();
		}
	}
}
