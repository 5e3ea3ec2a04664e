/*
 * Attaches AnimationEvents to a clip that call methods on this component by name. One forwards to
 * the animationEvent delegate, and the other plays a sound effect through AudioManager.
 */
using UnityEngine;

namespace Pelteto
{
	public class DoSomethingOnAnimation : MonoBehaviour
	{
		public delegate void dAnimationFunc();
		public dAnimationFunc animationEvent;
		
		/// <summary>
		/// Each call adds another event to the clip, so adding twice fires the delegate twice. This
		/// overload fires at the clip's last moment.
		/// </summary>
		public void addEvent( AnimationClip clip)
		{
			AnimationEvent evt = new AnimationEvent();
			evt.time = clip.length;
			evt.functionName = "doSomething";
			clip.AddEvent( evt );
		}

		public void addEvent( AnimationClip clip ,float time)
		{
			AnimationEvent evt = new AnimationEvent();
			evt.time = time;
			evt.functionName = "doSomething";
			clip.AddEvent( evt );
		}

		public void addSoundEvent( AnimationClip clip, float time, string effectName)
		{
			AnimationEvent evt = new AnimationEvent();
			evt.time = time;
			evt.functionName = "playEffectSound";
			evt.stringParameter = effectName;
			clip.AddEvent( evt );
		}

		/// <summary>
		/// animationEvent is invoked without a null check, so it must be assigned before any added
		/// event fires.
		/// </summary>
		void doSomething()
		{
			animationEvent();
		}

		void playEffectSound(string effectName)
		{
			MonoSingleton<AudioManager>.instance.playEffectSound(effectName);
		}
	}
}
