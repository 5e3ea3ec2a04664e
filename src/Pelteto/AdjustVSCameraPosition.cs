/*
 * Scales the left and right cameras' local positions once, in Awake, by the screen's
 * height-to-width ratio over 720:1280; a 1920x1080 screen gives a factor of exactly 1.
 */
using UnityEngine;
using Pelteto;

namespace Pelteto
{
	public class AdjustVSCameraPosition : MonoBehaviour
	{
		[SerializeField]
		private Transform leftCam;
		[SerializeField]
		private Transform rightCam;

		void Awake()
		{
			float diff = Screen.height / (float) Screen.width * 1280 / 720;

			leftCam.localPosition *= diff;
			rightCam.localPosition *= diff;
		}
	}
}
