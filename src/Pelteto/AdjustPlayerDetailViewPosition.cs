/*
 * Scales this object's local position and the close-up camera's local position once, in Awake, by
 * the screen's height-to-width ratio measured against 720:1280.
 */
using UnityEngine;
using Pelteto;

namespace Pelteto
{
	public class AdjustPlayerDetailViewPosition : MonoBehaviour
	{
		[SerializeField]
		private Transform closeUpCam;

		void Awake()
		{
			float diff = Screen.height / (float) Screen.width * 1280 / 720;

			this.transform.localPosition *= diff;
			closeUpCam.localPosition *= diff;
		}
	}
}
