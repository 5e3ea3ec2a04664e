
/*
 * NPC head billboard whose icon and size come from an inspector table keyed by event type, and
 * whose click runs an action given by the caller. setTarget attaches the follow target and picks
 * the sprite. showIcon enables or disables every UISprite under bg and icon, skipping either one
 * if it is unassigned.
 */
using System;
using UnityEngine;

namespace Pelteto
{
	[Serializable]
	public class NpcHeadMesageIconInfo
	{
		public SquareEventType eventType;
		public Vector2 size;
		public string iconName;
	}

	public class SquareNpcHeadMessageHelperAlwaysPop : MonoBehaviour
	{
		[SerializeField] private UISprite bg;
		[SerializeField] private UISprite icon;
		[SerializeField] private NpcHeadMesageIconInfo[] iconInfos;

		private Action _doEventAction;

		public void setTarget(Transform target, SquareEventType type)
		{
			this.setTarget(target);
			this.setSprite(type);
		}

		public void setEventAction(System.Action doEventAction)
		{
			this._doEventAction = doEventAction;
		}

		public void showIcon(bool value)
		{
			// Only the root sprite's enabled flag is checked, then every sprite under it is
			// switched together.
			if (null != this.bg && bg.enabled != value)
			{
				this.enableBehaviours<UISprite>(this.bg, value);
			}
			if (null != this.icon && icon.enabled != value)
			{
				this.enableBehaviours<UISprite>(this.icon, value);
			}
		}

		void setTarget(Transform target)
		{
			UIFollowTarget	billboard	= GetComponent<UIFollowTarget>();
			billboard.target					= target;
			if (MonoSingleton<MainPlayCamera>.hasInstance())
			{
				billboard.gameCamera = MonoSingleton<MainPlayCamera>.instance.mainCamera;
			}
		}

		/// <summary>
		/// Returns the first entry that matches the type, or null when the table is missing or has
		/// no match; setSprite then leaves the icon unchanged.
		/// </summary>
		NpcHeadMesageIconInfo getSpriteIconInfo(SquareEventType type)
		{
			if (iconInfos == null)
			{
				return null;
			}

			for (int i = 0; i < iconInfos.Length; ++i)
			{
				if (iconInfos[i].eventType == type)
				{
					return iconInfos[i];
				}
			}

			return null;
		}

		void setSprite(SquareEventType type)
		{
			NpcHeadMesageIconInfo info = this.getSpriteIconInfo(type);
			if (info == null)
			{
				return;
			}

			if (null == icon)
			{
				return;
			}

			icon.spriteName = info.iconName;
			// Sizes are truncated to whole pixels, so 31.7 becomes 31.
			icon.width = (int)info.size.x;
			icon.height = (int)info.size.y;
		}

		void enableBehaviours<T>(Component parent, bool on) where T : Behaviour
		{
			// GetComponentsInChildren also returns the parent's own component, so the root sprite
			// is switched along with its children.
			T[] sprites = parent.GetComponentsInChildren<T>();
			for (int i = 0, count = sprites.Length; i < count; i++)
			{
				sprites[i].enabled = on;
			}
		}

		//------------------------
		//gui events
		//------------------------
		public void gevClickedAction()
		{
			if (null != this._doEventAction)
			{
				this._doEventAction();
			}
		}
	}
}
