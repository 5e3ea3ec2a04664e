/*
 * Scrolls the texture offset on one renderer material every frame while enabled, computing it from
 * total game time rather than accumulating it.
 */
using UnityEngine;
using System.Collections;

using Pelteto;

public class ScrollingUVs : MonoBehaviour {
	[SerializeField]
	private Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	[SerializeField]
	private string textureName = "_MainTex";
	[SerializeField]
	private float speed = 1.0f;
	[SerializeField]
	private int materialIndex = 0;

	private Vector2 _uvOffset = Vector.zero2;
	private Renderer _renderer;
	private Material[] _materials;

	private void Start()
	{
		_renderer = GetComponent<Renderer>();
		_materials = _renderer.materials;
	}

	private void OnEnable()
	{
		StartCoroutine (doScroll ());
	}

	private IEnumerator doScroll()
	{
		while (true) {
			yield return null;

			float delta = Time.time * speed;
			// Offsets wrap through % 1; for example, rate 1 and speed 0.5 at time 3 give 1.5, so
			// the x offset is 0.5.
			_uvOffset.x = uvAnimationRate.x * delta % 1;
			_uvOffset.y = uvAnimationRate.y * delta % 1;

			if (_renderer.enabled) {
				// A materialIndex beyond the renderer's material array is skipped.
				if(_materials.Length >= materialIndex + 1) {
					Material mat = _materials[materialIndex];
					if(mat != null) {
						mat.SetTextureOffset(textureName, _uvOffset);
					}
				}
			}
		}
	}
}
