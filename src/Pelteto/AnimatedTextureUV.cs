/*
 * Plays a sprite-sheet animation on this renderer by moving and scaling the main texture's UV
 * window one cell at a time. Awake hides the renderer, and each enable starts the play coroutine.
 * The coroutine waits for startDelay, shows the renderer and then, every frame, runs increaseIndex
 * and setSpriteAnimation. It hides the renderer again when its loop ends, which depends on
 * loopCount, wrapMode and duration.
 */
using UnityEngine;
using System.Collections;

namespace Pelteto
{
	public class AnimatedTextureUV : MonoBehaviour
	{
		public enum WrapMode
		{
			Once,
			Loop,
			ClampForever,
		}

		public int colCount = 4;
		public int rowCount = 4;
		/// <summary>
		/// Number of cells in one cycle; the cell index wraps modulo this value.
		/// </summary>
		public int totalCells = 4;
		public int fps = 10;
		public WrapMode wrapMode = WrapMode.Loop;

		/// <summary>
		/// Row and column offsets, in cells, that are added to each cell's grid position, so the
		/// cycle can start partway into the sheet.
		/// </summary>
		public int rowNumber;
		public int colNumber;
		public float startDelay;
		public int loopCount;
		public float duration;

		private Renderer _renderer = null;
		private float _currentTime = 0f;
		private int _currentIndex = 0;

		void Awake()
		{
			_renderer = GetComponent<Renderer>();
			_renderer.enabled = false;
		}

		void OnEnable()
		{
			StartCoroutine(play());
		}

		IEnumerator play()
		{
			// The start time is taken before the delay, so duration counts startDelay as well.
			float startTime = Time.timeSinceLevelLoad;

			if (0f < startDelay) {
				yield return new WaitForSeconds(startDelay);
			}

			_renderer.enabled = true;
			_currentIndex = 0;

			// loop forever
			if (loopCount <= 0) {
				// With loopCount zero or less this loop stops only through isExpired; if duration
				// is also zero or less, it never stops by itself.
				_currentTime = 0f;
				while (true) {
					if (isExpired(startTime))
						break;

					// increse index
					increaseIndex();

					// set animation
					setSpriteAnimation();

					yield return null;
				}
			} else {
				for (int i = 0; i < loopCount; ++i) {
					_currentTime = 0f;
					_currentIndex = 0;
					// isCycled is true once the index reaches the last cell, for example index 3
					// when totalCells is 4.
					bool isCycled = false;

					while (true) {
						isCycled = _currentIndex >= (totalCells - 1);

						// Once and ClampForever stop advancing on the last cell, while Loop keeps
						// wrapping; ClampForever then holds that cell until isExpired.
						if (false == isCycled || WrapMode.Loop == wrapMode) {
							increaseIndex();
							setSpriteAnimation();
						}

						yield return null;

						// Once ends a pass after one frame on the last cell. The other modes end
						// it only on expiry, and because startTime is shared by all passes, every
						// pass after the expiry breaks after a single frame.
						if (WrapMode.Once == wrapMode) {
							if (isCycled)
								break;
						} else {
							if (isExpired(startTime))
								break;
						}
					}
				}
			}

			_renderer.enabled = false;
		}

		private bool isExpired(float startTime)
		{
			if (duration <= 0f)
				return false;

			float progressTime = Time.timeSinceLevelLoad - startTime;
			if (progressTime < duration)
				return false;

			return true;
		}

		private void increaseIndex()
		{
			_currentTime += Time.deltaTime;
			// The index comes from the total elapsed time rather than a frame count. For example,
			// with fps 10 and totalCells 4, 0.35 s gives index 3, and 0.45 s gives 4 % 4 = 0.
			int incr = (int)((_currentTime) * fps);
			_currentIndex = incr % totalCells;
		}

		private void setSpriteAnimation()
		{
			Vector2 size = new Vector2(1.0f / colCount, 1.0f / rowCount);
			int x = _currentIndex % colCount;
			int y = _currentIndex / colCount;
			float offX = (x + colNumber) * size.x;
			// Rows are counted from the top while UV y grows upward, so the offset is flipped.
			// With a 4x4 grid, index 5 gives x=1 and y=1, so the offset is (0.25, 0.5).
			float offY = 1.0f - size.y - (y + rowNumber) * size.y;
			Vector2 offset = new Vector2(offX, offY);
			// Reading Renderer.material gives this renderer its own material instance, so other
			// objects that share the asset are not changed.
			Material mat = _renderer.material;

			mat.SetTextureOffset("_MainTex", offset);
			mat.SetTextureScale("_MainTex", size);
		}
	}
}
