/*
 * Plays one clip each time the object is enabled. With useTimeScale the Animation component drives
 * playback and the coroutine ends without raising eventFinish. Otherwise the clip is stepped by
 * hand with unscaled time, so it runs even when the game is time-scaled. pause and resume only set
 * a flag that the loop checks each frame.
 */
using UnityEngine;
using System.Collections;

public class AnimationPlayer : MonoBehaviour {
	public AnimationClip animationClip;
	public delegate void FinishDelegate();
	public event FinishDelegate eventFinish;

	private Animation _animation = null;
	private bool _isPaused = false;

	public bool useTimeScale = true;

	private void Awake()
	{
		_animation = GetComponent<Animation> ();
		_animation.playAutomatically = false;

		if (animationClip == null) {
			animationClip = _animation.clip;
		}
	}

	private void OnEnable()
	{
		StartCoroutine (play ());
	}

	public void pause() {
		_isPaused = true;
	}

	public void resume() {
		_isPaused = false;
	}

	private IEnumerator play()
	{
		_animation.Rewind ();
		_isPaused = false;

		WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame ();
		yield return endOfFrame;
		_animation.Play (animationClip.name);

		if (useTimeScale) {
			// With time scale on, eventFinish is never raised.
			yield break;
		}

		AnimationState currentState = _animation [animationClip.name];

		float progressTime = 0.0f;
		bool isPlaying = true;
		while (isPlaying) {
			if (_isPaused) {
				yield return null;
				continue;
			}

			progressTime += Time.unscaledDeltaTime;
			// Example: a clip 2 s long with 0.5 s elapsed gets normalized time 0.25, and Sample
			// applies that pose right away.
			currentState.normalizedTime = progressTime / currentState.length;
			_animation.Sample ();
			
			if (progressTime >= currentState.length) {
				if (currentState.wrapMode == WrapMode.Loop) {
					progressTime = 0f;
				} else {
					isPlaying = false;
				}
			}

			yield return endOfFrame;
		}

		if (eventFinish != null) {
			eventFinish ();
		}
	}
}
