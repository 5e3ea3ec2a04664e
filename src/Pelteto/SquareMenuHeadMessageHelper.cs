/*
 * Billboard icon over a square menu object. A click enters the menu at once when the player is
 * already inside; otherwise it re-enables the object's trigger collider and asks SquareManager to
 * move there.
 */
using UnityEngine;

namespace Pelteto
{
	public class SquareMenuHeadMessageHelper : MonoBehaviour
	{
		[SerializeField] private UISprite	icon;
		[SerializeField] private UISprite	glowIcon;

		private SquareMenuObject			_menuObject;

		public void setMenuObject(SquareMenuObject menuObject)
		{
			this._menuObject = menuObject;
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

		public void setSprite(string name)
		{
			// Sprite names are built by suffix: a name X becomes X_N for the icon and X_G for the
			// glow.
			this.icon.spriteName	= name + "_N";
			this.glowIcon.spriteName = name + "_G";
		}

		public void gevGotoTargetObject()
		{
			if (this._menuObject.isStayIn)
			{
				this._menuObject.enterMenu();
				return;
			}
			this._menuObject.enableTriggerCollider(true);
			if (MonoSingleton<SquareManager>.hasInstance())
			{
				MonoSingleton<SquareManager>.instance.tryToGoToTargetTransform(this._menuObject);
			}
		}
	}
}
