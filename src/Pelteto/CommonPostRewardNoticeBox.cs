/*
 * Wraps a single post-reward notice dialog in a scene-wide singleton so callers can show, hide or
 * go back without holding the dialog themselves. Init loads the dialog's GUI prefab under this
 * object, and every later call forwards to that dialog; until it is loaded, the calls do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelteto
{
	public class CommonPostRewardNoticeBox : MonoSingleton<CommonPostRewardNoticeBox>
	{
		/// <summary>
		/// Reports false until the prefab is loaded, so callers can query it before Init.
		/// </summary>
		public bool	isOpen	{get{ return _postRewardNoticeBox != null && _postRewardNoticeBox.isOpen;}}

		public override void Init()
		{
			loadPrefab();
		}

        public void showOk(String title, string body, DataCode.Value itemCode, System.Action<PostRewardNoticeAction> callback, int amount = 0)
        {
            if( _postRewardNoticeBox != null )
            {
                _postRewardNoticeBox.showOk(title, body, itemCode, callback, amount);
            }
        }
        public void showOk(string title, string body, string ok, DataCode.Value itemCode, System.Action<PostRewardNoticeAction> callback, int amount = 0)
        {
            if( _postRewardNoticeBox != null )       
            {
                _postRewardNoticeBox.showOk(title, body, ok, itemCode, callback, amount);
            }
        }
        public void gotoMenu(string title, string body, string gotoMenuText, DataCode.Value itemCode, System.Action<PostRewardNoticeAction> callback, int amount = 0)
        {
            if( _postRewardNoticeBox != null )
            {
                _postRewardNoticeBox.gotoMenu(title, body, gotoMenuText, itemCode, callback, amount);
            }
        }

		public void hide()
		{
			if( _postRewardNoticeBox != null )
			{
				_postRewardNoticeBox.hide();
			}
		}
		/// <summary>
		/// Runs the dialog's own back-button action rather than hiding it directly.
		/// </summary>
		public void back()
		{
			if( _postRewardNoticeBox != null )
			{
				_postRewardNoticeBox.backBtnAction.Invoke();
			}
		}

		private void loadPrefab()
		{
			// This guard keeps a repeated Init from loading a second copy of the prefab.
			if( _postRewardNoticeBox == null )
			{
				GameObject go = MonoSingleton<ResourceManager>.instance.loadGui("CommonPostRewardNoticeBox");
				go.transform.parent			= gameObject.transform;
				go.transform.localPosition	= Vector.zero3;
				// Searches the children as well, so the component need not sit on the prefab root.
				_postRewardNoticeBox = go.GetComponentInChildren<DialogPostRewardNoticeBox>();
			}
		}
		private DialogPostRewardNoticeBox _postRewardNoticeBox = null;
	}
}
