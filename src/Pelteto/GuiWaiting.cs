/*
 * Controls a waiting overlay made of a dimmed background, a loading animation, a text sprite and
 * an optional message label. It keeps WaitingController.waitingCount in step with its visibility.
 * _isVisible makes show() and hide() repeat-safe, so each visible period adds one to the count and
 * removes it once. OnDestroy hides the overlay so a destroyed overlay does not leave the count
 * raised.
 */
using UnityEngine;

namespace Pelteto
{
public class GuiWaiting : MonoBehaviour
{

	const string loadingSprite = "C_0032_Loading03";
	const string waitingSprite = "C_0032_Loading_Waiting";

	public enum TextType
	{
		loading,
		waiting,
	}
	private bool _isVisible = false;

	[SerializeField]
	private UISprite spriteDim = null;
	[SerializeField]
	private GameObject loadingAnimation = null;
	[SerializeField]
	private UISprite textSprite = null;
	[SerializeField]
	private UILabel text = null;

	void OnDestroy()
	{
		hide();
	}

	public void setTextSprite(TextType type)
	{
		// A value outside the two cases leaves the sprite name empty.
		string spriteName = string.Empty;
		switch (type)
		{
			case TextType.loading:
				spriteName = loadingSprite;
				break;
			case TextType.waiting:
				spriteName = waitingSprite;
				break;
		}
		textSprite.spriteName = spriteName;
	}

	public void show(bool isInvisibleLoading = false)
	{
		if (_isVisible)
			return;
		// With isInvisibleLoading, the dim, animation and text sprite are turned off, but the
		// object is still active and still counted as waiting.
		basicSet(!isInvisibleLoading);
		gameObject.SetActive(true);
		++MonoSingleton<WaitingController>.instance.waitingCount;

		_isVisible = true;
	}

	public void hide()
	{
		if (!_isVisible)
			return;

		gameObject.SetActive(false);
		hideWaitngMsg();
		// The decrement is skipped when no WaitingController instance exists.
		if (MonoSingleton<WaitingController>.hasInstance())
		{
			--MonoSingleton<WaitingController>.instance.waitingCount;
		}
		_isVisible = false;
		// Turns the visible parts back on so the next show() starts from the full overlay.
		basicSet(true);
	}

	public void setBlackBackground()
	{
		spriteDim.color = Color.black;
	}

	public void setWaitingMsg(string msg)
	{
		if (text != null)
		{
			text.text = msg;
			text.gameObject.SetActive(true);
		}
	}
	private void hideWaitngMsg()
	{
		if (text != null)
		{
			text.text = string.Empty;
			text.gameObject.SetActive(false);
		}
	}

	void basicSet(bool isShow)
	{
		spriteDim.enabled = isShow;
		loadingAnimation.SetActive(isShow);
		textSprite.enabled = isShow;
	}
}
}
