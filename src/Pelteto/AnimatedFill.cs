/*
 * Each frame, including in edit mode, copies fillAmount onto this object's UIBasicSprite.
 */
using UnityEngine;

namespace Pelteto
{
	[RequireComponent(typeof(UIBasicSprite))]
	[ExecuteInEditMode]
	public class AnimatedFill : MonoBehaviour
	{
		private UIBasicSprite mBasicSprite;
		/// <summary>
		/// The Range attribute keeps the inspector slider between 0 and 1.
		/// </summary>
		[Range(0f, 1f)]
		public float fillAmount = 1f;

		void Awake()
		{
			mBasicSprite = GetComponent<UIBasicSprite>();
		}

		private void Update()
		{
			mBasicSprite.fillAmount = fillAmount;
		}
	}
}
