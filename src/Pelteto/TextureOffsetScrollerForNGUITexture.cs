/*
 * Scrolls an NGUI UITexture by moving its uvRect origin each frame, keeping the rect's width and
 * height as they were in Awake.
 */
using UnityEngine;

namespace Pelteto
{
	public class TextureOffsetScrollerForNGUITexture : MonoBehaviour
	{
		[SerializeField]
		private float speedY = 0.5f;
		[SerializeField]
		private float speedX;
		[SerializeField]
		private bool ignoreTimeScale;

		private float timeWentX;
		private float timeWentY;
		private Vector2 _rectWidthHeight;
		private UITexture _uiTexture;
	
		void Awake()
		{
			_uiTexture = GetComponent<UITexture>();
			// The UV width and height are captured once, so later edits to uvRect size are
			// overwritten by Update.
			_rectWidthHeight = new Vector2(_uiTexture.uvRect.width, _uiTexture.uvRect.height);
		}

		void Update()
		{
			float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;

			timeWentX += delta * speedX;
			// Each offset is wrapped by one unit when it passes plus or minus 1, so 1.03 becomes
			// 0.03 and -1.02 becomes -0.02.
			if (1f < timeWentX) {
				timeWentX = timeWentX - 1;
			} else if (timeWentX < -1f) {
				timeWentX = timeWentX + 1;
			}

			timeWentY += delta * speedY;
			if (1f < timeWentY) {
				timeWentY = timeWentY - 1;
			} else if (timeWentY < -1f) {
				timeWentY = timeWentY + 1;
			}

			Vector2 offset = new Vector2(timeWentX, timeWentY);
			_uiTexture.uvRect = new Rect(offset.x, offset.y, _rectWidthHeight.x, _rectWidthHeight.y);
		}
	}
}
