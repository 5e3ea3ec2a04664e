/*
 * On Awake, shifts the camera's vanishing point sideways by replacing its projection with an
 * off-center perspective frustum of the same size. adjustCamera scales offsetX by the screen shape
 * relative to 1280x720. setVanishingPoint moves the near-plane rectangle by that amount, and
 * PerspectiveOffCenter builds the matrix from the new bounds.
 */
using UnityEngine;

namespace Pelteto
{
	public class SetVanishPoint : MonoBehaviour 
	{
		[SerializeField] public bool refresh = false;
		public float offsetX = leftAlignOffset;
		public static float leftAlignOffset = -0.0035f;

		void Awake() 
		{
			adjustCamera();
		}

		/// <summary>
		/// 소실점 조작 함수
		/// </summary>
		public void setVanishingPoint(Camera cam, Vector2 perspectiveOffset)
		{
			Matrix4x4 m = cam.projectionMatrix;
			
			// Recovers the near-plane size from the current projection, since m00 is 2·near/width.
			// Both edges then shift by the offset, so width and height are unchanged.
			float width = 2.0f * cam.nearClipPlane / m.m00;
			float height = 2.0f * cam.nearClipPlane / m.m11;

			float l = -width * 0.5f - perspectiveOffset.x;
			float r = l + width;

			float b = -height * 0.5f - perspectiveOffset.y;
			float t = b + height;
			
			cam.projectionMatrix = PerspectiveOffCenter(l, r, b, t, cam.nearClipPlane, cam.farClipPlane);
		}

		public static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far) 
		{
			float two_near = 2.0f * near;

			float width = right - left;
			float height = top - bottom;
			float depth = far - near;

			float a = two_near / width;
			float b = two_near / height;
			float c = (right + left) / width;
			float d = (top + bottom) / height;
			float e = -(far + near) / depth;
			float f = -(2.0f * far * near) / depth;
			float g = -1.0f;

			Matrix4x4 m;
			m = new Matrix4x4();

			m.m00 = a;
			m.m01 = 0;
			m.m02 = c;
			m.m03 = 0;

			m.m01 = 0;
			m.m11 = b;
			m.m12 = d;
			m.m13 = 0;

			m.m20 = 0;
			m.m21 = 0;
			m.m22 = e;
			m.m23 = f;

			m.m30 = 0;
			m.m31 = 0;
			m.m32 = g;
			m.m33 = 0;

			return m;
		}
		
		public void adjustCamera()
		{
			// 가로:세로의 비율(ex: 16:9)
			float asp = (float)Screen.height / (float)(Screen.width) * (float)1280 /(float)720;

			Camera cam = GetComponent<Camera>();
			// asp is 1 on 16:9 screens. On 1920x1440 it is 0.75 × 1280/720 ≈ 1.33, so the default
			// offset becomes about -0.0026.
			setVanishingPoint(cam, new Vector2(offsetX / (float)asp, 0));
		}
	}
}
