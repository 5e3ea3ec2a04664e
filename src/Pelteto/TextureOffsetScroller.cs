/*
 * Scrolls the main texture offset of one material slot on this renderer, at a constant speed on
 * each axis. The speeds use scaled or unscaled frame time.
 */
using UnityEngine;

namespace Pelteto
{
	public class TextureOffsetScroller : MonoBehaviour
	{
		[SerializeField]
		private int targetMaterialSlot;
		[SerializeField]
		private float speedY = 0.5f;
		[SerializeField]
		private float speedX;
		[SerializeField]
		private bool ignoreTimeScale;

		private float timeWentX;
		private float timeWentY;
		private Renderer _renderer;
	
		void Awake()
		{
			_renderer = GetComponent<Renderer>();
		}

		void Update()
		{
			// RealTime.deltaTime keeps the scroll moving when Time.timeScale is changed or set to
			// 0.
			float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;

			// The offsets accumulate without wrapping.
			timeWentY += delta * speedY;
			timeWentX += delta * speedX;

			Vector2 offset = new Vector2(timeWentX, timeWentY);

			// targetMaterialSlot must be a valid index into the renderer's materials.
			_renderer.materials[targetMaterialSlot].SetTextureOffset("_MainTex", offset);
		}
	}
}
