
/*
 * NPC head billboard showing an exclamation mark whose sprite is picked from an inspector table by
 * event type. The public setTarget attaches the follow target, picks the sprite and starts hidden;
 * showExclamationMark then switches every UISprite under bg and the mark together.
 */
using UnityEngine;

namespace Pelteto
{
	public class SquareNpcHeadMessageHelper : MonoBehaviour
	{
		[SerializeField] private UISprite		bg;
		[SerializeField] private UISprite		exclamationMark;
		[SerializeField] private ExclamationMarkInfo[]	markInfos;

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
		/// The first match wins; an empty string means no entry, and setSprite then keeps the
		/// current sprite.
		/// </summary>
		string getSpriteName(SquareEventType type)
		{
			for (int i = 0; i < markInfos.Length; ++i) {
				if (markInfos[i].eventType == type)
				{
					return markInfos[i].markName;
				}
			}

			return string.Empty;
		}

		void setSprite(SquareEventType type)
		{
			string name = this.getSpriteName(type);
			if ( string.IsNullOrEmpty(name) == true )
			{
				return;
			}
			this.exclamationMark.spriteName = name;
		}

		void enableBehaviours<T>(Component parent, bool on) where T : Behaviour
		{
			T[] sprites = parent.GetComponentsInChildren<T>();
			for (int i = 0, count = sprites.Length; i < count; i++)
			{
				sprites[i].enabled = on;
			}
		}

		public void setTarget(Transform target, SquareEventType type)
		{
			this.setTarget(target);
			this.setSprite(type);
			this.showExclamationMark(false);
		}
		
		public void showExclamationMark(bool value)
		{
			// Only the root sprite's flag decides whether its whole subtree is switched.
			if (this.bg.enabled != value)
			{
				this.enableBehaviours<UISprite>(this.bg, value);
			}
			if (this.exclamationMark.enabled != value)
			{
				this.enableBehaviours<UISprite>(this.exclamationMark, value);
			}
		}
	}
}
