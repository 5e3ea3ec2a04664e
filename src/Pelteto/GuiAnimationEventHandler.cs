using UnityEngine;

namespace Pelteto
{
	public class GuiAnimationEventHandler : MonoBehaviour
	{
		public delegate void dAnimationFunc();
		
		public dAnimationFunc animationEvent;
		public dAnimationFunc doWhenSkip;
		
		#region Private Fields
		[SerializeField] private int skipDestinationFrame;
		[SerializeField] private UIButton skipBtn;
		[SerializeField] private bool stopSoundWhenSkip;
		
		private Animation _animation;
		private string _clipName;
		#endregion

		#region Unity Callbacks
		void Awake()
		{
			_animation = this.GetComponent<Animation>();
		}
		#endregion

		#region Recieve Animation Event
		public void gavEvent()
		{
			if (animationEvent != null)
				animationEvent();
		}

		public void setSkippableClipName(string clipName)
		{
			_clipName = clipName;
		}

		public void setSkipButton(UIButton btn)
		{
			skipBtn = btn;
		}

		public void gavPlaySound(string groupName)
		{
			// Stopping the group before playing restarts the effect instead of layering a second
			// copy when the cue fires again.
			AudioManager.instance.stopEffectSound(groupName);
			AudioManager.instance.playEffectSound(groupName);
		}

		public void enableSkipBtn()
		{
			if (null == skipBtn)
				return;
			
			skipBtn.gameObject.SetActive(true);
			skipBtn.enabled = true;
		}

		public void disableSkipBtn()
		{
			if (null == skipBtn)
				return;
			
			// Both disable steps return early without a button, so skipping works with none
			// assigned.
			skipBtn.enabled = false;
			skipBtn.gameObject.SetActive(false);
		}

		public void playClip(string clipName)
		{
			_animation.Play(clipName);
		}

		public void rewindClip(string clipName)
		{
			_animation.Rewind(clipName);
		}
		#endregion

		#region Skip Logic
		void skipAnimation()
		{
			AnimationState state = _animation[_clipName];
			float rate = state.clip.frameRate;

			// Seconds = frame / clip frame rate; at 30 fps, destination frame 45 puts the clip at
			// 1.5 s. The frame is read against the clip named by setSkippableClipName, so that
			// must be called before a skip.
			state.time = (skipDestinationFrame / rate);

			if (stopSoundWhenSkip)
				AudioManager.instance.stopCurrentEffectSound();
		}

		public void gevSkip()
		{
			if (doWhenSkip != null)
				doWhenSkip ();

			skipAnimation();
			disableSkipBtn();
		}
		#endregion
	}
}
