using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// Detail view of one supporter: portrait, name, grade, role and description. The arrows step
	/// through the grade stages of the same supporter.
	/// </summary>
	public class DialogSupporterDetail : DialogBase
	{
		[Serializable]
		public struct GUISupporterDetail
		{
			public UITexture portrait;
			public UILabel supporterName;
			public UILabel grade;
			public UISprite roleIcon;
			public UILabel desc;
			public GameObject prevButton;
			public GameObject nextButton;
		}

		public GUISupporterDetail guiLinker;

		private List<NpcTemplate> _grades = new List<NpcTemplate>();
		private int _index;

		/// <summary>
		/// index picks a grade stage of the group; -1 starts on the catalog's grade filter, or on
		/// the lowest stage when the group has none of that grade.
		/// </summary>
		public void openInCatalog(int npcGroupCode, int index, bool isCatalog, ItemGrade.Value filterGrade, RoleType.Value filterRoleType)
		{
			base.init(L10n.getText(isCatalog ? "txt_ui_supporter_catalog" : "txt_ui_supporter"), gameObject);
			_grades = BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.getGroupTemplates(npcGroupCode);
			_index = 0;
			if (0 <= index && index < _grades.Count)
			{
				_index = index;
			}
			else
			{
				for (int i = 0; i < _grades.Count; i++)
				{
					if (_grades[i].npcOriginGrade == filterGrade)
					{
						_index = i;
						break;
					}
				}
			}
			updateContents();
		}

		public void gevPrevGrade()
		{
			_index = Mathf.Max(0, _index - 1);
			updateContents();
		}

		public void gevNextGrade()
		{
			_index = Mathf.Min(_grades.Count - 1, _index + 1);
			updateContents();
		}

		private void updateContents()
		{
			base.uiUpdate();
			if (0 == _grades.Count)
			{
				return;
			}

			NpcTemplate template = _grades[_index];
			guiLinker.portrait.mainTexture = MonoSingleton<ResourceManager>.instance.loadCardIconTexture(template.iconName);
			guiLinker.supporterName.text = L10n.getDataCodeName(template.npcCode);
			guiLinker.grade.text = NpcCode.getGradeText(template.npcCode);
			guiLinker.roleIcon.spriteName = NpcCode.getCardNameRole(template.roleType);
			guiLinker.desc.text = L10n.getDataCodeDesc(template.npcCode);
			guiLinker.prevButton.SetActive(0 < _index);
			guiLinker.nextButton.SetActive(_index < _grades.Count - 1);
		}
	}
}
