/*
 * Billboard over a square bonfire that shows either a go-to button or the host's name, switched by
 * scaling to zero instead of deactivating. setTarget aims the UIFollowTarget on this object at the
 * bonfire and, when one exists, at the main play camera. setBonfire must be called before the
 * button handler, which re-enables the bonfire's trigger collider and asks SquareManager to go
 * there.
 */
using UnityEngine;

namespace Pelteto
{
	public class SquareBonfireHeadMessageHelper : MonoBehaviour
	{
		[SerializeField] private GameObject	bonfireBtn;
		[SerializeField] private UILabel	hostNameLabel;

		private SquareBonfire				_bonfire;

		public void hideBtn()
		{
			this.bonfireBtn.transform.localScale = Vector.zero3;
			this.hostNameLabel.gameObject.transform.localScale = Vector.zero3;
		}

		public void showBtn()
		{
			this.bonfireBtn.transform.localScale = Vector.one3;
			this.hostNameLabel.gameObject.transform.localScale = Vector.zero3;
		}

		public void showHostName(string name, bool big)
		{
			this.bonfireBtn.transform.localScale = Vector.zero3;
			this.hostNameLabel.gameObject.transform.localScale = Vector.one3;

			string hostName = string.Format(Colors.bonfireHost, name);
			// When big is false, the size word passed to the format is an empty string.
			this.hostNameLabel.text = string.Format(L10n.getText(L10n.Key.txt_msg_campfire_info_2), 
				hostName, big ? L10n.getText(L10n.Key.txt_ui_campfire_big) : string.Empty);
		}

		public void setBonfire(SquareBonfire bonfire)
		{
			this._bonfire = bonfire;
		}

		public void setTarget(Transform target)
		{
			UIFollowTarget	billboard	= GetComponent<UIFollowTarget>();
			billboard.target	= target;
			if (MonoSingleton<MainPlayCamera>.hasInstance() )
			{
				billboard.gameCamera = MonoSingleton<MainPlayCamera>.instance.mainCamera;
			}
		}

		public void gevGotoBonfire()
		{
			_bonfire.enableTriggerCollider(true);
			if (MonoSingleton<SquareManager>.hasInstance())
			{
				MonoSingleton<SquareManager>.instance.tryToGoToBonfire(_bonfire);
			}
		}
	}
}
