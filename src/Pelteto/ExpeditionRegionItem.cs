/*
 * Shows one expedition region as "Lv{level} {name}", with a block overlay when closed and an
 * optional focus marker. set stores the template that both click handlers pass to their events, so
 * it must run before either handler fires.
 */
using UnityEngine;
using System;

namespace Pelteto
{
	public class ExpeditionRegionItem : MonoBehaviour
	{
		public delegate void CallbackDelegate( ExpeditionTemplate expeditionTemplate );

		public GUIExpeditionRegion guiLinker;

		public event CallbackDelegate eventHelpClicked;
		public event CallbackDelegate eventSelected;

		private ExpeditionTemplate _expeditionTemplate;

		public void set(ExpeditionTemplate expeditionTemplate, bool isOpened, bool select)
		{
			_expeditionTemplate = expeditionTemplate;

			guiLinker.regionName.text = string.Format("Lv{0} {1}", expeditionTemplate.entry.level, L10n.getDataCodeName(expeditionTemplate.expeditionCode));
			guiLinker.block.SetActive(!isOpened);
			setFocus(select);
		}

		public void setFocus(bool focus)
		{
			if( guiLinker.focus != null)
			{
				guiLinker.focus.SetActive(focus);
			}
		}

		/// <summary>
		/// Listeners are told first, then this item turns on its own focus marker. Other items'
		/// markers are not touched here.
		/// </summary>
		public void gevSelected()
		{
			if( eventSelected != null)
			{
				eventSelected(_expeditionTemplate);
			}
			setFocus(true);
		}

		public void gevHelpClicked()
		{
			if( eventHelpClicked != null)
			{
				eventHelpClicked(_expeditionTemplate);
			}
		}

		[Serializable]
		public struct GUIExpeditionRegion
		{
			public UILabel regionName;
			public GameObject block;
			public GameObject focus;
		}
	}
}
