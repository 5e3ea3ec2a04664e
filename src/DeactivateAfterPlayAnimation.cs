/*
 * Deactivates its own object once the attached Animation stops playing, waiting one frame first so
 * playback started on enable is seen.
 */
using UnityEngine;
using System.Collections;

public class DeactivateAfterPlayAnimation : MonoBehaviour {
	private Animation _animation = null;

	void Awake()
	{
		_animation = GetComponent<Animation> ();
	}

	void OnEnable()
	{
		if (_animation != null) {
			StartCoroutine (doWaitAnimation ());
		}
	}

	IEnumerator doWaitAnimation()
	{
		// for init
		yield return null;

		while (_animation.isPlaying) {
			yield return null;
		}

		gameObject.SetActive (false);
	}
}
