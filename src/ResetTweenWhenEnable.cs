using UnityEngine;

/// <summary>
/// Resets the state of the attached UITweener when enabled.
/// </summary>

public class ResetTweenWhenEnable : MonoBehaviour
{
	/// <summary>
	/// Must be assigned in the inspector; OnEnable dereferences it with no null check.
	/// </summary>
	[SerializeField] UITweener tweener;
	void OnEnable ()
	{
		tweener.gameObject.SetActive( true);
		tweener.ResetToBeginning();
		tweener.PlayForward();
	}

	/// <summary>
	/// Hides only the tweener's object, which may differ from this one.
	/// </summary>
	public void deactivateObject()
	{
		tweener.gameObject.SetActive( false);
	}
}
