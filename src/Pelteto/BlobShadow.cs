/*
 * Keeps a flat blob shadow under its parent object. The shadow is sized from the parent's collider
 * and placed at the ground below the parent, or directly at the parent's position when static.
 * Awake sizes and places it once. LateUpdate moves it again every frame while it is visible and
 * not static.
 */
using UnityEngine;

namespace Pelteto
{
	public class BlobShadow : MonoBehaviour
	{
		private const float offsetY = 0.02f;

		[SerializeField]
		private bool isStatic;

		private Transform _transform;
		private Transform _parent;
		private Renderer _renderer;

		/// <summary>
		/// The shadow must be a child of its target, because the parent is dereferenced here and in
		/// every placement.
		/// </summary>
		void Awake()
		{
			_transform	= transform;
			_parent		= _transform.parent;
			_renderer	= GetComponent<Renderer>();

			// A shadow on the same layer as its target is treated as static and never raycasts to
			// the ground.
			if (_transform.gameObject.layer == _parent.gameObject.layer) {
				// 타겟과 동일 레이어이면, ground를 검색해서 붙일 필요가 없음.
				isStatic = true;
			}

			setSize();
			placeToGround();
		}

		void LateUpdate()
		{
			if (isStatic == false && _renderer.isVisible)
				placeToGround();
		}

		public void show(bool on)
		{
			_renderer.enabled = on;
		}

		private void setSize()
		{
			// Without a collider on the parent, the current scale is kept.
			Collider collider = _parent.GetComponent<Collider>(); 

			if(collider == null)
				return;

			Vector3 size = collider.bounds.size;
			// The width is 1.5 times the larger horizontal extent, so a 2 by 1 footprint gives a
			// scale of 3.
			float scale = Mathf.Max(size.x, size.z) * 1.5f;

			Vector3 scaleVector = new Vector3(scale, 1.0f, scale);
			_transform.localScale = scaleVector;
		}

		private void placeToGround()
		{
			// Placement is skipped unless a PlayManager or a SquareManager instance exists.
			if (MonoSingleton<PlayManager>.hasInstance() == false && MonoSingleton<SquareManager>.hasInstance() == false) {
				return;
			}

			_transform.rotation = Rotation.identity;
			Vector3 pos = _parent.position;

			if (isStatic == false) {
				pos = Position.raycastToGround(pos, 2048, 2.0f, 100.0f);
			}

			// Lifts the shadow slightly so it sits just above the surface rather than in it.
			pos.y += offsetY;
			_transform.position = pos;
		}
	}
}
